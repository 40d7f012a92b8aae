/*
 * Holds named gradients, each a comma-separated list of six-digit hex entries, plus name and value
 * arrays for choosing one.
 */
namespace SDRSharp.Referential;

public static class Gradients
{
    public static readonly string MoroccanSunset = "FFFFFF,FFFFFF,FFFFEE,FBFFCA,F4FE78,FDED24,FACA27,F4B92D,E4A03A,A85E3E,804000,6C3600,422100,2F1700,201000,170C00,000000,000000,000000";

    public static readonly string SharpSpy = "FF0000,FF0000,FF0000,FF1100,FF2200,FF4400,FF8800,FFBB22,FFFF44,FFFFFF,77FFEE,00A6CC,000099,000055,000022,000011,000000";

    public static readonly string SharpArctic = "FFFFFF,ADDFEE,1190FF,000050,000000";

    public static readonly string SharpClassic = "440000,770000,990000,CC0000,FF0000,FE6611,FFFF00,FFFFFF,1190FF,000099,000050,000030,000020";

    public static readonly string Twente = "FFFFFF,FFFFFF,FFFFE8,FFFFBF,FF55FF,610275,000059,000037,00002D,000000,000000";

    /// <summary>
    /// Parallel to GradientValues: the name at index i labels the value at the same index, so both
    /// arrays must keep the same order and their length of five.
    /// </summary>
    public static readonly string[] GradientNames = ["Sharp Classic", "Sharp Spy", "Sharp Arctic", "Moroccan Sunset", "Twente"];

    public static readonly string[] GradientValues = [SharpClassic, SharpSpy, SharpArctic, MoroccanSunset, Twente];
}
