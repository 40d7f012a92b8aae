/*
 * Declares a two-member enum with explicit underlying values 0 and 1.
 */
namespace SDRSharp.BelveZa
{
    public enum belveza_samplerate
    {
        BELVEZA_SAMPLERATE_10MSPS = 0,
        BELVEZA_SAMPLERATE_2_5MSPS = 1
    }
}
