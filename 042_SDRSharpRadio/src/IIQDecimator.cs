/*
 * Defines decimating a complex sample buffer and reporting its stage count.
 */
namespace SDRSharp.Radio
{
    public interface IIQDecimator
    {
        unsafe void Process(Complex* buffer, int length);
        int StageCount { get; }
    }
}
