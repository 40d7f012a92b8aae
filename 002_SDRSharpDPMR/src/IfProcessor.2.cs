/*
 * Hands each complex sample buffer it receives, unchanged, to IqReady subscribers together with
 * the stored sample rate.
 */
using SDRSharp.Radio;

namespace SDRSharp.DPMR
{
    public class IfProcessor : IIQProcessor
    {
        public unsafe delegate void IqReadyDelegate(Complex* iq, double samplerate, int length);

        /// <summary>
        /// Stays 0.0 until SampleRate is set, and that value accompanies every forwarded buffer.
        /// </summary>
        private double _sampleRate = 0.0;
        private bool _enabled;

        public event IqReadyDelegate IqReady;

        public double SampleRate
        {
            get { return _sampleRate; }
            set { _sampleRate = value; }
        }

        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        public unsafe void Process(Complex* buffer, int length)
        {
            // With no subscriber the buffer is simply not forwarded.
            IqReady?.Invoke(buffer, _sampleRate, length);
        }
    }
}
