/*
 * Connects the decoder to the host: it hooks an AudioProcessor into the demodulator output stream,
 * builds the panel around it and reacts to host property changes. Start, stop and detector changes
 * enable or disable the panel, a frequency change resets it, and a theme change recolours it.
 * Settings are saved when the host closes the plugin.
 */
using System.ComponentModel;
using SDRSharp.Common;

namespace SDRSharp.DCSDecoder
{
    public class DCSDecoderPlugin : ISharpPlugin
    {
        private const string _displayName = "DCS Decoder";

        private ISharpControl _control;
        private AudioProcessor _audioProcessor;
        private DCSDecoderPanel _guiControl;

        public string DisplayName { get { return _displayName; } }

        public System.Windows.Forms.UserControl Gui { get { return _guiControl; } }

        public void Initialize(ISharpControl control)
        {
            _control = control;
            // The handler is subscribed before the panel exists, so each case checks for a null
            // panel and returns.
            _control.PropertyChanged += PropertyChangedHandler;

            _audioProcessor = new AudioProcessor();
            // The hook receives demodulated audio, which is where the low-frequency DCS subtone is
            // present.
            _control.RegisterStreamHook(_audioProcessor, Radio.ProcessorType.DemodulatorOutput);

            _guiControl = new DCSDecoderPanel(_audioProcessor, _control);
        }

        public void Close()
        {
            // Close relies on Initialize having run; otherwise the panel is null.
            _guiControl.StoreSettings();
        }

        private void PropertyChangedHandler(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "StartRadio":
                    {
                        if (_guiControl == null) { return; }
                        _guiControl.EnableControls();
                        break;
                    }

                case "StopRadio":
                    {
                        if (_guiControl == null) { return; }
                        _guiControl.DisableControls();
                        break;
                    }

                case "DetectorType":
                    {
                        if (_guiControl == null) { return; }

                        // Gain is applied again whenever the detector changes, before the enabled
                        // state is chosen.
                        _guiControl.SetGain();
                        // Decoding is offered only for NFM and only while the radio is running;
                        // any other mode disables it.
                        if (_control.DetectorType == Radio.DetectorType.NFM && _control.IsPlaying)
                        {
                            _guiControl.EnableControls();
                        }
                        else
                        {
                            _guiControl.DisableControls();
                        }                       
                        break;
                    }

                case "Frequency":
                    {
                        if (_guiControl == null) { return; }
                        // A retune drops whatever the panel was showing for the previous
                        // frequency.
                        _guiControl.Reset();
                        break;
                    }

                case "ThemeIsDark":
                    {
                        if (_guiControl == null) { return; }
                        _guiControl.ChangeColors();
                        break;
                    }

                default: { break; }
            }
        }
    }
}
