/*
 * Enumerates the targets a jog can drive, with explicit values 0 to 8.
 */
namespace SDRSharp.ShuttlePlugin
{
    public enum JogMapping
    {
        None = 0,
        Contrast = 1,
        FilterBandwidth = 2,
        Frequency = 3,
        Offset = 4,
        Range = 5,
        Squelch = 6,
        Volume = 7,
        Zoom = 8,
    }
}
