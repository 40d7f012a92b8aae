namespace SDRSharp.Average
{
    /// <summary>
    /// The base Calculate derives from. The radio library's transform class, DFT, needs its size
    /// at construction and Calculate calls a parameterless base constructor, so it cannot serve;
    /// nothing calls any other member.
    /// </summary>
    public class FFT
    {
        public FFT()
        {
        }
    }
}
