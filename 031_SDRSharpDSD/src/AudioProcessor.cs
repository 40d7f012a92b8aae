/*
 * Hooks into the radio's demodulator output stream and passes each audio buffer, with the current
 * sample rate, to any AudioReady subscribers.
 */
using SDRSharp.Common;
using SDRSharp.Radio;

namespace SDRSharp.DSD
{
    public class AudioProcessor : IRealProcessor
    {
        private double _sampleRate;
        private bool _enabled;
        private ISharpControl _control;

        public unsafe delegate void AudioReadyDelegate(float* audio, double samplerate, int length);

        public event AudioReadyDelegate AudioReady;

        public AudioProcessor(ISharpControl control)
        {
            _control = control;
            // Registration happens in the constructor, so the hook is in place as soon as the
            // object exists.
            _control.RegisterStreamHook(this, ProcessorType.DemodulatorOutput);
        }

        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        public double SampleRate
        {
            get { return _sampleRate; }
            set { _sampleRate = value; }
        }

        public unsafe void Process(float* buffer, int length)
        {
            // Forwards only when a handler is attached, passing the same buffer pointer with the
            // rate last assigned to SampleRate.
            if (AudioReady != null)
            {
                AudioReady.Invoke(buffer, _sampleRate, length);
            }
        }
    }
}
