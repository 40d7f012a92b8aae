/*
 * Defines the value sets the plugin shares: actions a button can trigger, named bands, device
 * kinds and slots, SDK result codes, and shuttle and jog directions. ButtonMapping and Band live
 * in SDRSharp.ShuttlePlugin; the other enums are declared after that namespace closes, in the
 * global namespace.
 */
namespace SDRSharp.ShuttlePlugin
{
    public enum ButtonMapping
    {
        /// <summary>
        /// Zero is None, so a ButtonMapping field left at its default means no assignment.
        /// </summary>
        None = 0,
        ToggleRadio = 1,
        ToggleSnapToGrid = 2,
        ToggleFMStereo = 3,
        ToggleSwapIQ = 4,
        ToggleMute = 5,
        ToggleMarkPeaks = 6,
        ToggleTimeMarkers = 7,
        ToggleSquelch = 8,
        ToggleAGC = 9,
        NFMDetector = 10,
        AMDetector = 11,
        LSBDetector = 12,
        USBDetector = 13,
        WFMDetector = 14,
        DSBDetector = 15,
        CWDetector = 16,
        RAWDetector = 17,
        FFTZoomIn = 18,
        FFTZoomOut = 19,
        ContrastUp = 20,
        ContrastDown = 21,
        RangeUp = 22,
        RangeDown = 23,
        OffsetUp = 24,
        OffsetDown = 25,
        SquelchLevelUp = 26,
        SquelchLevelDown = 27,
        FilterBandwidthUp = 28,
        FilterBandWidthDown = 29,
        IncreaseVolume = 30,
        DecreaseVolume = 31,
        IncreaseFrequencyStep = 32,
        DecreaseFrequencyStep = 33,
        IncreaseFilterStep = 34,
        DecreaseFilterStep = 35,
        ShuttleAssignmentUp = 36,
        ShuttleAssignmentDown = 37,
        JogAssignmentUp = 38,
        JogAssignmentDown = 39,
        /// <summary>
        /// Tune actions 40 to 49 list the bands in the same order as Band 0 to 9, a fixed offset of
        /// 40.
        /// </summary>
        TuneAirBand = 40,
        TuneFMBroadcast = 41,
        TuneAMBroadcast = 42,
        Tune160m = 43,
        Tune80m = 44,
        Tune40m = 45,
        Tune20m = 46,
        Tune10m = 47,
        Tune2m = 48,
        Tune70cm = 49,
    }

    public enum Band
    {
        AirBand = 0,
        FMBroadcast = 1,
        AMBroadcast = 2,
        _160m = 3,
        _80m = 4,
        _40m = 5,
        _20m = 6,
        _10m = 7,
        _2m = 8,
        _70cm = 9,
    }
}

public enum DeviceType : ushort
{
    NONE = (ushort)0x00,
    /// <summary>
    /// StatusMinder labels only SHUTTLEXPRESS and SHUTTLEPRO2; events from the other kinds give an
    /// empty status.
    /// </summary>
    SHUTTLEXPRESS = (ushort)0x01,
    SHUTTLEPRO = (ushort)0x02,
    SHUTTLEPRO2 = (ushort)0x03
}

public enum DeviceNo : ushort
{
    SHUTTLEPRIMARY = (ushort)0x01,
    /// <summary>
    /// Implicitly 2, one above SHUTTLEPRIMARY; the enum has no zero member.
    /// </summary>
    SHUTTLESECONDARY
}

public enum ErrorCode
{
    SHUTTLESDK_OK = 0,
    SHUTTLESDK_ERRPARAM = 1,
    SHUTTLESDK_ERRDRVNOTFOUND = 2,
    SHUTTLESDK_ERRALREADYREGISTERED = 3,
    SHUTTLESDK_ERRREGNOTFOUND = 4,
    SHUTTLESDK_ERRUNKNOWN = 5
}

public enum ShuttleDirection
{
    /// <summary>
    /// In StatusMinder only Left and Right add arrows; Center switches the shuttle label to the
    /// ready text.
    /// </summary>
    Center = 0,
    Left = 1,
    Right = 2
}

public enum JogDirection
{
    Left,
    Right
}
