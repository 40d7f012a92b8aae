/*
 * Wraps one MemoryEntry in EventArgs so events can pass it to their handlers through a read-only
 * property.
 */
using System;

namespace SDRSharp.FreqMan
{
    public class MemoryInfoEventArgs : EventArgs
    {
        private readonly MemoryEntry _memoryEntry;
        public  MemoryInfoEventArgs(MemoryEntry entry)
        {
            this._memoryEntry = entry;
        }
        public MemoryEntry MemoryEntry
        {
            get { return _memoryEntry; }
        }
    }
}
