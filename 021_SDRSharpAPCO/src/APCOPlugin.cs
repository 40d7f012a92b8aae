/*
 * Connects a decoder panel to the SDR host's sample stream. Initialize registers two hooks with
 * the host, one on decimated and filtered IQ and one on demodulator audio, and hands both to an
 * APCOPanel, which can subscribe to their events. Each hook's Process passes the host's buffer
 * pointer, the stored sample rate and the length to its subscribers. Close saves the panel's
 * settings and stops it.
 */
using SDRSharp.Common;
using SDRSharp.Radio;
using System.Windows.Forms;

namespace SDRSharp.APCO
{
    public class IFProcessor : IIQProcessor
    {
        /// <summary>
        /// Subscribers receive the same pointer that Process was given, not a copy, so any write
        /// through it changes that buffer.
        /// </summary>
        public unsafe delegate void IQReadyDelegate(Complex* iq, double samplerate, int length);
        public event IQReadyDelegate IQReady;
        private volatile bool _enabled = false;
        private double _sampleRate;
        public IFProcessor(ISharpControl control)
        {
            // Registration happens in the constructor, so each IFProcessor is hooked into the IQ
            // stream as soon as it is built.
            control.RegisterStreamHook(this, ProcessorType.DecimatedAndFilteredIQ);
        }
        public bool Enabled
        {
            get
            {
                return _enabled;
            }
            set
            {
                _enabled = value;
            }
        }
        public double SampleRate
        {
            get
            {
                return _sampleRate;
            }
            set
            {
                _sampleRate = value;
            }
        }
        /// <summary>
        /// With no subscriber the block passes through untouched; otherwise the value last assigned
        /// to SampleRate is sent along with it.
        /// </summary>
        public unsafe void Process(Complex* buffer, int length)
        {
            if (IQReady != null)
            {
                IQReady(buffer, _sampleRate, length);
            }
        }
    }

    public class AudioProcessor : IRealProcessor
    {
        public unsafe delegate void AudioReadyDelegate(float* audio, double samplerate, int length);
        public event AudioReadyDelegate AudioReady;
        private volatile bool _enabled = false;
        private double _sampleRate;
        public AudioProcessor(ISharpControl control)
        {
            control.RegisterStreamHook(this, ProcessorType.DemodulatorOutput);
        }

        public bool Enabled
        {
            get
            {
                return _enabled;
            }
            set
            {
                _enabled = value;
            }
        }
        public double SampleRate
        {
            get
            {
                return _sampleRate;
            }
            set
            {
                _sampleRate = value;
            }
        }

        /// <summary>
        /// Mirrors the IQ path, but carries real float samples from the demodulator output.
        /// </summary>
        public unsafe void Process(float* buffer, int length)
        {
            if(AudioReady != null)
            {
                AudioReady(buffer, _sampleRate, length);
            }
        }
    }

    public class APCOPlugin : ISharpPlugin
    {
        private const string _displayName = "Simple APCO";


        private AudioProcessor _audioProcessor;
        private IFProcessor _ifProcessor;

        private APCOPanel _guiControl;

        public UserControl Gui
        {
            get
            {
                return _guiControl;
            }
        }

        public string DisplayName
        {
            get
            {
                return _displayName;
            }
        }

        public void Initialize(ISharpControl control)
        {
            // Both processors must exist before the panel is built, because the panel's
            // constructor takes them.
            _ifProcessor = new IFProcessor(control);
            _audioProcessor = new AudioProcessor(control);
            _guiControl = new APCOPanel(_audioProcessor, _ifProcessor, control);
        }

        public void Close()
        {
            // _guiControl is null if Initialize never ran, and then Close does nothing; otherwise
            // settings are stored before the panel is stopped.
            if( _guiControl != null )
            {
                _guiControl.StoreSettings();
                _guiControl.Stop();
            }
        }
    }
}
