/*
 * Hooks the radio's demodulated audio stream and passes each block, unchanged and with the last
 * assigned sample rate, to AudioReady subscribers.
 */
using SDRSharp.Common;
using SDRSharp.Radio;

namespace SDRSharp.DPMR
{
    public class AudioProcessor : IRealProcessor
    {
        private volatile bool _enabled;
        private double _sampleRate;

        public unsafe delegate void AudioReadyDelegate(float* audio, double samplerate, int length);
        public event AudioReadyDelegate AudioReady;

        public AudioProcessor(ISharpControl control)
        {
            // Registration happens in the constructor, so the hook is attached as soon as the
            // object exists.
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

        public unsafe void Process(float* buffer, int length)
        {
            // Subscribers get the same pointer Process received, not a copy. With no subscribers,
            // the block is simply dropped.
            AudioReady?.Invoke(buffer, _sampleRate, length);
        }
    }
}
