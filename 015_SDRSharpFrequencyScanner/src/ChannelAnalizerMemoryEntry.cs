namespace SDRSharp.FrequencyScanner
{
    /// <summary>
    /// One listed channel of the scan: its frequency, its last measured level (SNR in dB, 0 while
    /// it lies outside the band the radio receives) and whether it is locked out of the scan.
    /// </summary>
    public class ChannelAnalizerMemoryEntry
    {
        public ChannelAnalizerMemoryEntry(long frequency)
        {
            Frequency = frequency;
        }

        public long Frequency { get; }

        public float Level { get; set; }

        public bool Skipped { get; set; }
    }
}
