using System.Windows.Forms;
using SDRSharp.Common;
using SDRSharp.Radio;

namespace SDRSharp.BasebandRecorder
{
    /// <summary>
    /// The plug-in: hooks the recorder's processor on the raw IQ stream and shows the panel.
    /// </summary>
    public class BasebandRecorderPlugin : ISharpPlugin
    {
        private const string _displayName = "Baseband Recorder";
        private RecordingIQProcessor _iqProcessor;
        private RecordingPanel _guiControl;

        public string DisplayName
        {
            get { return _displayName; }
        }

        public UserControl Gui
        {
            get { return _guiControl; }
        }

        public void Initialize(ISharpControl control)
        {
            // Hooked at once, disabled until the recorder turns it on.
            _iqProcessor = new RecordingIQProcessor();
            _iqProcessor.Enabled = false;
            control.RegisterStreamHook(_iqProcessor, ProcessorType.RawIQ);

            _guiControl = new RecordingPanel(control, _iqProcessor);
        }

        public void Close()
        {
            if (_guiControl == null)
                return;
            _guiControl.AbortRecording();
            _guiControl.SaveSettings();
        }
    }
}
