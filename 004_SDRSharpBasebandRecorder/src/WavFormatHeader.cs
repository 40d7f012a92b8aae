/*
 * Holds the fields of a WAV "fmt " chunk in file order for stereo IQ samples. Pack = 1 keeps the
 * layout at exactly 16 bytes with no padding.
 */
using System.Runtime.InteropServices;

namespace SDRSharp.BasebandRecorder
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct WavFormatHeader
    {
        public ushort FormatTag;
        public ushort Channels;
        public uint SamplesPerSec;
        public uint AvgBytesPerSec;
        public ushort BlockAlign;
        public ushort BitsPerSample;

        public WavFormatHeader(WavSampleFormat format, uint sampleRate)
        {
            BitsPerSample = 0;
            FormatTag = 0;
            Channels = 0;
            switch (format)
            {
                case WavSampleFormat.PCM8:
                    FormatTag = 1;
                    BitsPerSample = 8;
                    Channels = 2;
                    break;
                case WavSampleFormat.PCM16:
                    FormatTag = 1;
                    BitsPerSample = 16;
                    Channels = 2;
                    break;
                case WavSampleFormat.Float32:
                    FormatTag = 3; //WAVE_FORMAT_IEEE_FLOAT
                    BitsPerSample = 32;
                    Channels = 2;
                    break;
            }
            // Bytes per stereo frame; for example PCM16 gives 2 * 2 = 4, so at 2048000 Hz
            // AvgBytesPerSec is 8192000.
            BlockAlign = (ushort)(Channels * (BitsPerSample / 8));
            SamplesPerSec = sampleRate;
            AvgBytesPerSec = (uint)(sampleRate * BlockAlign);
        }
    }
}
