/*
 * Acts as the plugin entry point: Initialize builds the IQ hook and the audio hook, each
 * registering itself with the host, then hands both to the panel. Close saves the panel's settings
 * and stops it.
 */
using SDRSharp.Common;
using System.Windows.Forms;

namespace SDRSharp.DPMR
{
    public class DPMRPlugin : ISharpPlugin
    {
        private const string _displayName = "Simple dPMR";
        private AudioProcessor _audioProcessor;
        private IFProcessor _ifProcessor;
        private DPMRPanel _guiControl;

        public UserControl Gui
        {
            get { return _guiControl; }
        }

        public string DisplayName
        {
            get { return _displayName; }
        }

        public void Initialize(ISharpControl control)
        {
            _ifProcessor = new IFProcessor(control);
            _audioProcessor = new AudioProcessor(control);
            // The panel takes both processors, so they must be constructed before it.
            _guiControl = new DPMRPanel(_audioProcessor, _ifProcessor, control);
        }

        public void Close()
        {
            // Close before Initialize finds no panel and does nothing.
            if (_guiControl != null)
            {
                _guiControl.StoreSettings();
                _guiControl.Stop();
            }
        }
    }
}
