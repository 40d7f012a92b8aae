using SDRSharp.Radio;

namespace SDRSharp.FreqMan
{
    /// <summary>
    /// The Scanner's tap on the host's IQ stream: hands each block to the IQReady subscribers.
    /// </summary>
    public class IFProcessor : IIQProcessor
    {
        public unsafe delegate void IQReadyDelegate(Complex* buffer, int length);
        public event IQReadyDelegate IQReady;

        public bool Enabled { get; set; }

        public double SampleRate { get; set; }

        public unsafe void Process(Complex* buffer, int length)
        {
            IQReady?.Invoke(buffer, length);
        }
    }
}
