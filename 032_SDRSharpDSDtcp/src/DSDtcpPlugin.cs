using SDRSharp.Common;
using SDRSharp.DSD;

namespace SDRSharp.DSDtcp
{
    /// <summary>
    /// Plug-in entry point. It creates the audio hook and the panel, which owns the TCP player.
    /// </summary>
    public class DSDtcpPlugin : ISharpPlugin
    {
        const string _displayName = "DSD TCP";

        AudioProcessor _audioProcessor;
        DSDPanel _guiControl;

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
            // Kept disabled until the panel starts the decoder.
            _audioProcessor.Enabled = false;

            _guiControl = new DSDPanel(_audioProcessor, control);
        }

        public void Close()
        {
            if (_guiControl != null)
            {
                _guiControl.StoreSettings();
                _guiControl.StopDSD();
            }
        }
    }
}
