/*
 * Declares a header pairing a compression type with an uncompressed size, with type codes stored
 * as unsigned 32-bit values.
 */
using System;

namespace SDRSharp.FrontEnds.SpyServer
{
    internal struct CompressionHeader
    {
        public CompressionType CompressionType;
        public UInt32 UncompressedSize;
    }

    internal enum CompressionType : UInt32
    {
        COMPRESSION_TYPE_NONE = 0,
        COMPRESSION_TYPE_ARITHMETIC = 1
    }
}
