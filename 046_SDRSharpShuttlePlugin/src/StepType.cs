/*
 * Enumerates decade step sizes from 1 Hz (0) to 1 GHz (9), followed by Custom (10) and UseSDRSharp
 * (11).
 */
namespace SDRSharp.ShuttlePlugin
{
    public enum StepType
    {
        OneHertz = 0,
        TenHertz = 1,
        HundredHertz = 2,
        OneKiloHertz = 3,
        TenKiloHertz = 4,
        HundredKiloHertz = 5,
        OneMegaHertz = 6,
        TenMegaHertz = 7,
        HundredMegaHertz = 8,
        OneGigaHertz = 9,
        Custom = 10,
        UseSDRSharp = 11,
    }
}
