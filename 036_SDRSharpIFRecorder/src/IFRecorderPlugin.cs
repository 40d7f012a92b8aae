using System.Windows.Forms;
using SDRSharp.Common;
using SDRSharp.Radio;

namespace SDRSharp.IFRecorder
{
    /// <summary>
    /// The plug-in: hooks the recorder's processor on the decimated and filtered IQ and shows
    /// the panel.
    /// </summary>
    public class IFRecorderPlugin : ISharpPlugin
    {
        private const string _displayName = "IF Recorder";
        private IFProcessor _ifProcessor;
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
            _ifProcessor = new IFProcessor();
            _ifProcessor.Enabled = false;
            control.RegisterStreamHook(_ifProcessor, ProcessorType.DecimatedAndFilteredIQ);

            _guiControl = new RecordingPanel(_ifProcessor, control);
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
