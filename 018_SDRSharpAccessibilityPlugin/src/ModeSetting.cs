/*
 * A plain data holder that implements IModeControl with auto-properties and no logic of its own.
 * It stores one snapshot of receiver settings: AGC, filter, squelch, detector, frequency and
 * frequency-shift values, a unity-gain flag, an IsInitialized flag and three free strings. Any
 * validation or applying of these values to the radio happens outside this class.
 */
using SDRSharp.Common;
using SDRSharp.PanView;
using SDRSharp.Radio;

namespace SDRSharp.AccessibilityPlugin
{
    public class ModeSetting : IModeControl
    {
        public bool IsInitialized { get; set; }

        public int AgcDecay { get; set; }

        public bool AgcHang { get; set; }

        public int AgcSlope { get; set; }

        public int AgcThreshold { get; set; }

        public bool BypassDemodulation { get; set; }

        public int CwShift { get; set; }

        public DetectorType Detector { get; set; }

        public bool FilterAudio { get; set; }

        public int FilterBandwidth { get; set; }

        public int FilterOrder { get; set; }

        public WindowType FilterType { get; set; }

        public long Frequency { get; set; }

        public long FrequencyShift { get; set; }

        public bool FrequencyShiftenabled { get; set; }

        public bool SquelchEnabled { get; set; }

        public int SquelchThreshold { get; set; }

        public bool UnityGain { get; set; }

        public bool UseAgc { get; set; }

        public string App1 { get; set; }

        public string App2 { get; set; }

        public string App3 { get; set; }

    }


}
