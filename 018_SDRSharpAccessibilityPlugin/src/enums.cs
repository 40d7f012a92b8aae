/*
 * Defines the plugin's shared enums and the property-change delegate types that its control
 * interfaces use for their events.
 */
namespace SDRSharp.AccessibilityPlugin
{
    public enum ModeType
    {
        Analog,
        Digital,
        /// <summary>
        /// Analog and Digital take the implicit values 0 and 1, while Both is set to 3, so no
        /// member has the value 2.
        /// </summary>
        Both = 3
    }
    public enum TextPosistion
    {
        TopLeft, BottomLeft,CenterTop,Center,CenterBottom, TopRight, BottomRight
    }
    public delegate void OnScreenDisplayPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e);
    public enum Band
    {
        /// <summary>
        /// Leading underscores let band names start with a digit, which C# identifiers cannot.
        /// </summary>
        AirBand, FMBroadcast, AMBroadcast, _160m, _80m, _60m, _40m, _20m, _12m, _15m, _17m, _10m, _2m, _70cm
    }
    public enum ButtonSet
    {
        /// <summary>
        /// Each value is pinned, so a stored integer keeps mapping to the same set even if members
        /// are reordered.
        /// </summary>
        DetectorButtons = 0,
        BandSelector = 1,
        MemoryButtons = 2,
        ModeControl = 3,
        BandwidthControl = 4,
        BandwidthStepper = 5,
        SquelchControl = 6,
        FFTControls = 7,
        AGCControls = 8,
        FrequencyStepper=9,
        FrequencyEntry=10,
        ResourceMonitor=11,
        SpectrumStepper=12,
        SNRMeters=13
    }
    public delegate void ShortcutsPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e);    
    public delegate void ToolbarButtonsPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e);
    public delegate void FloatingToolbarPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e);
    public enum MeterColor
    {
        Green,Blue,Red,Amber,Orange,Silver
    }
    public enum MeterType
    {
        Needle, Histogram
    }
}
