/*
 * Enumerates the targets a shuttle can drive; values 0 to 8 match JogMapping name for name.
 */
namespace SDRSharp.ShuttlePlugin
{
    public enum ShuttleMapping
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
