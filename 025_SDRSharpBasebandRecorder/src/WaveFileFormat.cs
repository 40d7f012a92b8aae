namespace SDRSharp.BasebandRecorder
{
    /// <summary>
    /// The file format of a recording, stored as an int in the settings: a WAV file up to 2 GiB
    /// (which readers with signed 32-bit sizes take), a WAV file up to 4 GiB, or an RF64 file
    /// (64-bit sizes).
    /// </summary>
    public enum WaveFileFormat
    {
        WAV32Compatible,
        WAV32Full,
        RF64
    }
}
