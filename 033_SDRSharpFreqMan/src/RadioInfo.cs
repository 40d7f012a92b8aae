/*
 * Declares the handler signature for events that carry a MemoryInfoEventArgs.
 */
namespace SDRSharp.FreqMan
{
    public delegate void RadioInfo(object sender, MemoryInfoEventArgs e);
}
