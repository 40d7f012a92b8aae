namespace SDRSharp.FreqMan
{
    /// <summary>
    /// A stored frequency of the frequency manager, as MemoryInfoEventArgs carries it to RadioInfo
    /// handlers. The manager that fills it is not in the folder, so it holds no fields.
    /// </summary>
    public class MemoryEntry
    {
    }
}
