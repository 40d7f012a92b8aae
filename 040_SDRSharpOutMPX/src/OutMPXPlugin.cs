/*
 * Registers an MPX output plugin with the host: Initialize creates one AudioProcessor, hooks it
 * into the demodulator output stream, and builds the panel around that processor and the host
 * control. Close saves the panel's settings, then stops its auxiliary output.
 */
using System.Windows.Forms;
using SDRSharp.Common;
using SDRSharp.Radio;

namespace SDRSharp.OutMPX
{
    public class OutMPXPlugin : ISharpPlugin
    {
        private const string _displayName = "MPX Output";

        private ISharpControl _control;
        private AudioProcessor _audioProcessor;
        private OutMPXPanel _guiControl;

        #region ISharpPlugin Members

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
            _control = control;
            _audioProcessor = new AudioProcessor();
            _control.RegisterStreamHook(_audioProcessor, ProcessorType.DemodulatorOutput);
            _guiControl = new OutMPXPanel(_audioProcessor, _control);
        }

        public void Close()
        {
            // Initialize must have run first, because before that the panel is null.
            _guiControl.StoreSettings();
            _guiControl.StopAux();
        }

        #endregion
    }
}
