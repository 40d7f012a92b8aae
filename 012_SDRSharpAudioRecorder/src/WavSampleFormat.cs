namespace SDRSharp.AudioRecorder
{
    /// <summary>
    /// The sample format of a recorded audio file, in the order of the panel's list.
    /// </summary>
    public enum WavSampleFormat
    {
        PCM8,
        PCM16,
        Float32
    }
}
