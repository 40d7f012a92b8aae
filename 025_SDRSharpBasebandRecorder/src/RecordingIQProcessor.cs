using SDRSharp.Radio;

namespace SDRSharp.BasebandRecorder
{
    /// <summary>
    /// The hook on the raw IQ stream: hands each block to the recorder while enabled.
    /// </summary>
    public unsafe class RecordingIQProcessor : IIQProcessor
    {
        public delegate void IQReadyDelegate(Complex* buffer, int length);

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

        public void Process(Complex* buffer, int length)
        {
            IQReady?.Invoke(buffer, length);
        }
    }
}
