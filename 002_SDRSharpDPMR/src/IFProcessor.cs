/*
 * Hooks the decimated and filtered IQ stream and forwards each block of complex samples, with the
 * last assigned sample rate, to IQReady subscribers.
 */
using SDRSharp.Common;
using SDRSharp.Radio;

namespace SDRSharp.DPMR
{
    public class IFProcessor : IIQProcessor
    {
        private volatile bool _enabled;
        private double _sampleRate;

        public unsafe delegate void IQReadyDelegate(Complex* iq, double samplerate, int length);
        public event IQReadyDelegate IQReady;

        public IFProcessor(ISharpControl control)
        {
            // Taps IQ at the decimated, filtered stage, unlike AudioProcessor, which hooks
            // demodulator output.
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

        public unsafe void Process(Complex* buffer, int length)
        {
            // Passes the host's buffer pointer itself. The null-conditional call skips invocation
            // when nobody has subscribed.
            IQReady?.Invoke(buffer, _sampleRate, length);
        }
    }
}
