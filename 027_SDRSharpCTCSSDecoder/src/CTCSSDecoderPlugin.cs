/*
 * Connects the CTCSS decoder to the host. Initialize keeps the host control, subscribes to its
 * property changes, hooks an AudioProcessor onto the demodulator output and builds the panel
 * around that same processor. Host property events then drive the panel. Radio start and stop
 * enable or disable its controls, a detector change reapplies gain and a frequency change resets
 * it. A theme change recolors it. Close turns the processor off and saves the panel settings.
 */
using System.Windows.Forms;
using System.ComponentModel;
using SDRSharp.Common;
using SDRSharp.PanView;
using SDRSharp.Radio;

namespace SDRSharp.CTCSSDecoder
{
    public unsafe class CTCSSDecoderPlugin : ISharpPlugin
    {
        private const string _displayName = "CTCSS Decoder";

        private ISharpControl _control;
        private AudioProcessor _audioProcessor;
        private CTCSSDecoderPanel _guiControl;

        #region ISharpPlugin Methods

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
            _control = control;

            // The handler is subscribed before the panel exists, and it checks _guiControl for
            // null, so events that arrive during Initialize are ignored.
            _control.PropertyChanged += new PropertyChangedEventHandler(PropertyChangedHandler);

            _audioProcessor = new AudioProcessor();

            // From this point, demodulated audio flows into the processor's Process method.
            _control.RegisterStreamHook(_audioProcessor, ProcessorType.DemodulatorOutput);

            _guiControl = new CTCSSDecoderPanel(_audioProcessor, _control);
        }

        public void Close()
        {
            // These null checks let Close run without error even if Initialize never ran.
            if (_audioProcessor != null)
            {
                _audioProcessor.Enabled = false;
            }
            if (_guiControl != null)
            {
                _guiControl.StoreSettings();
            }
        }

        private void PropertyChangedHandler(object sender, PropertyChangedEventArgs e)
        {
            // Property names are matched as plain strings, and any name not listed here is
            // ignored.
            switch (e.PropertyName)
            {
                case "StartRadio":
                    {
                        if (_guiControl != null)
                        {
                            _guiControl.EnableControls();
                        }
                        break;
                    }
                case "StopRadio":
                    {
                        if (_guiControl != null)
                        {
                            _guiControl.DisableControls();
                        }
                        break;
                    }
                case "DetectorType":
                    {
                        if (_guiControl != null)
                        {
                            // Gain is reapplied on every detector change, before the controls are
                            // enabled or disabled.
                            _guiControl.SetGain();
                            // Decoding is offered only for narrow FM while the radio is playing.
                            // Any other detector, or a stopped radio, disables the controls.
                            if (_control.DetectorType == DetectorType.NFM && _control.IsPlaying)
                            {
                                _guiControl.EnableControls();
                            }
                            else
                            {
                                _guiControl.DisableControls();
                            }
                        }
                        break;
                    }
                case "Frequency":
                    {
                        if (_guiControl != null)
                        {
                            // The panel is reset on a frequency change, so a tone shown for the
                            // previous channel is not carried over.
                            _guiControl.Reset();
                        }
                        break;
                    }
                case "ThemeIsDark":
                    {
                        if (_guiControl != null)
                        {
                            _guiControl.ChangeColors();
                        }
                        break;
                    }
            }
        }
        #endregion
    }
}
