/*
 * Three-byte little-endian signed sample; float conversion shifts it into an int's top bits and
 * back, sign-extending.
 */
using System.Runtime.InteropServices;

namespace SDRSharp.WAVPlayer
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct Int24
    {
        public byte C;
        public byte B;
        public sbyte A;

        public static implicit operator float(Int24 i) {
            return (i.C << 8 | i.B << 16 | i.A << 24) >> 8;
        }
    }
}
