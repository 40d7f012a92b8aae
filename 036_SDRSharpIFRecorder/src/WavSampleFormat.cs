namespace SDRSharp.IFRecorder
{
    /// <summary>
    /// The sample format of a recorded IF file, in the order of the panel's list.
    /// </summary>
    public enum WavSampleFormat
    {
        PCM8,
        PCM16,
        Float32
    }
}
