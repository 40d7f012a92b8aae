/*
 * Hands each IQ block that the host passes to Process straight to IQReady subscribers as the same
 * pointer and length. Enabled and SampleRate only store what is set on them.
 */
using SDRSharp.Radio;

namespace SDRSharp.AuxVFO
{
    public class IQProcessor : IIQProcessor, IStreamProcessor, IBaseProcessor
    {
        public unsafe delegate void IQReadyDelegate(Complex* buffer, int length);
        public event IQReadyDelegate IQReady;

        private volatile bool _enabled;
        private double _sampleRate;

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

        public unsafe void Process(Complex* buffer, int length)
        {
            // With no subscriber the block is simply dropped.
            IQReady?.Invoke(buffer, length);
        }
    }
}
