/*
 * Connects the DSD interface to the SDR# host. Initialize builds an AudioProcessor, left disabled,
 * and hands it with the host control to the DSDPanel. Close saves the panel's settings and stops
 * its DSD and auxiliary work.
 */
using SDRSharp.Common;
using System.IO.Ports;
using SDRSharp.Radio;

namespace SDRSharp.DSD
{
    public class DSDPlugin : ISharpPlugin
    {
        const string _displayName = "DSD Interface";

        AudioProcessor _audioProcessor;
        DSDPanel _guiControl;

        #region ISharpPlugin methods

        public string DisplayName
        {
            get { return _displayName; }
        }

        public System.Windows.Forms.UserControl Gui
        {
            get { return _guiControl; }
        }

        public void Initialize(ISharpControl control)
        {
            _audioProcessor = new AudioProcessor(control);
            _audioProcessor.Enabled = false;

            _guiControl = new DSDPanel(_audioProcessor, control);
        }

        public void Close()
        {
            // If Close runs before Initialize, no panel exists, so nothing is saved or stopped.
            if (_guiControl != null)
            {
                _guiControl.StoreSettings();

                _guiControl.StopDSD();
                _guiControl.StopAux();
            }
        }
        #endregion
    }
}
