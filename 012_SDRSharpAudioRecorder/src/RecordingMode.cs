namespace SDRSharp.AudioRecorder
{
    /// <summary>
    /// What a file holds: the demodulated audio, or the two channels of the RAW detector (IQ).
    /// </summary>
    public enum RecordingMode
    {
        Audio,
        RAW
    }
}
