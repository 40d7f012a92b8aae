namespace SDRSharp.WAVPlayer
{
    /// <summary>
    /// The file kinds FileReader.ReadHeader tells apart by the first four bytes
    /// </summary>
    public enum FileFormat
    {
        /// <summary>
        /// No RIFF-like tag and no ".IQ" extension: headerless samples, format asked with RawConfigForm
        /// </summary>
        RAW,
        /// <summary>
        /// "RIFF": a WAVE file with 32-bit sizes
        /// </summary>
        WAV32,
        /// <summary>
        /// "RF64": the sizes are in the ds64 chunk
        /// </summary>
        RF64,
        /// <summary>
        /// "BW64": as RF64
        /// </summary>
        BW64,
        /// <summary>
        /// "FMP\0", "FMPA", "FMPP": a DSD-IQ file with its own 16-byte header
        /// </summary>
        DSDIQ,
        /// <summary>
        /// A headerless ".IQ" file, format asked with RawConfigForm
        /// </summary>
        DSDIQRAW
    }
}
