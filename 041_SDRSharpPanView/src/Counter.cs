using System.Diagnostics;

namespace SDRSharp.PanView
{
    /// <summary>
    /// A stopwatch for timing the drawing.
    /// </summary>
    public class Counter : Stopwatch
    {
    }
}
