/*
 * Gathers demodulator settings into one contract of read-write properties: AGC, detector, filter,
 * frequency and shift, squelch, CW shift and unity gain, plus an IsInitialized flag.
 */
using System;
using SDRSharp.Common;
using SDRSharp.Radio;
using SDRSharp.AccessibilityPlugin;
namespace SDRSharp.AccessibilityPlugin
{
    interface IModeControl
    {
        Boolean IsInitialized { get; set; }
        Int32 AgcDecay { get; set; }
        Boolean AgcHang { get; set; }
        Int32 AgcSlope { get; set; }
        Int32 AgcThreshold { get; set; }
        Boolean BypassDemodulation { get; set; }
        Int32 CwShift { get; set; }
        DetectorType Detector { get; set; }
        Boolean FilterAudio { get; set; }
        Int32 FilterBandwidth { get; set; }
        Int32 FilterOrder { get; set; }
        WindowType FilterType { get; set; }
        /// <summary>
        /// Frequency and FrequencyShift are Int64 because Int32 stops near 2.1 billion, so a 2.4
        /// GHz value would not fit.
        /// </summary>
        Int64 Frequency { get; set; }
        Int64 FrequencyShift { get; set; }
        Boolean FrequencyShiftenabled { get; set; }
        Boolean SquelchEnabled { get; set; }
        Int32 SquelchThreshold { get; set; }
        Boolean UnityGain { get; set; }
        Boolean UseAgc { get; set; }
    }
}
