namespace SDRSharp.BasebandRecorder
{
    /// <summary>
    /// The sample format of a recorded IQ file; stored as an int in the settings: keep this order.
    /// </summary>
    public enum WavSampleFormat
    {
        PCM8,
        PCM16,
        Float32
    }
}
