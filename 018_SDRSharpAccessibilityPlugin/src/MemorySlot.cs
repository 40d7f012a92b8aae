using SDRSharp.Radio;

namespace SDRSharp.AccessibilityPlugin
{
    /// <summary>
    /// One memory button's stored receiver state. A new slot is empty until something stores into
    /// it.
    /// </summary>
    public class MemorySlot
    {
        public bool IsEmpty { get; set; } = true;

        public DetectorType Detector { get; set; }

        public int FilterBandwidth { get; set; }

        public long Frequency { get; set; }

        public bool SquelchEnabled { get; set; }

        public int SquelchLevel { get; set; }

        public long Shift { get; set; }
    }
}
