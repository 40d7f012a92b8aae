using System;
using System.Runtime.InteropServices;

namespace SDRSharp.Radio
{
    /// <summary>
    /// A pinned block of memory handed out as a raw pointer; it stays at one address until disposed.
    /// </summary>
    public sealed unsafe class UnsafeBuffer : IDisposable
    {
        private GCHandle _handle;
        private void* _ptr;
        private int _length;

        private UnsafeBuffer(Array buffer, int length)
        {
            _handle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            _ptr = (void*)_handle.AddrOfPinnedObject();
            _length = length;
        }

        ~UnsafeBuffer()
        {
            Dispose();
        }

        /// <summary>
        /// The number of elements.
        /// </summary>
        public int Length => _length;

        public void Dispose()
        {
            if (_handle.IsAllocated)
            {
                _handle.Free();
            }
            _ptr = null;
            _length = 0;
            GC.SuppressFinalize(this);
        }

        public static UnsafeBuffer Create(int length, int sizeOfElement)
        {
            return new UnsafeBuffer(new byte[length * sizeOfElement], length);
        }

        /// <summary>
        /// Pins the given array itself, so writes through the pointer show in the array.
        /// </summary>
        public static UnsafeBuffer Create(Array buffer)
        {
            return new UnsafeBuffer(buffer, buffer.Length);
        }

        public static implicit operator void*(UnsafeBuffer buffer)
        {
            return buffer._ptr;
        }

        public static explicit operator float*(UnsafeBuffer buffer)
        {
            return (float*)buffer._ptr;
        }

        public static explicit operator Complex*(UnsafeBuffer buffer)
        {
            return (Complex*)buffer._ptr;
        }

        public static explicit operator byte*(UnsafeBuffer buffer)
        {
            return (byte*)buffer._ptr;
        }
    }
}
