/*
 * Enums, handler delegates and an interface shared by the pan view events. Each delegate pairs
 * with one argument class from the event types, and FrequencyChangeSource tags how a frequency
 * change arose.
 */
namespace SDRSharp.PanView
{
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    public enum FrequencyChangeSource
    {
        Scroll,
        Drag,
        Click,
        Code
    }

    public enum SpectrumStyle
    {
        Dots,
        SimpleCurve,
        SolidFill,
        StaticGradient,
        DynamicGradient,
        MinMax
    }

    /// <summary>
    /// The attribute names Center as the default for property tools, but default(BandType) is still
    /// Lower.
    /// </summary>
    [DefaultValue(BandType.Center)]
    public enum BandType
    {
        Lower,
        Upper,
        Center
    }

    public delegate void ManualFrequencyChangeEventHandler(object sender, FrequencyEventArgs e);
    public delegate void ManualBandwidthChangeEventHandler(object sender, BandwidthEventArgs e);
    public delegate void LineInsertEventHandler(object sender, LineInsertEventArgs e);
    public delegate void CustomPaintEventHandler(object sender, CustomPaintEventArgs e);

    public interface IInvalidable
    {
        bool InvalidateEnabled { get; set; }
    }
}
