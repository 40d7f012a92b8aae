/*
 * Names five sample layouts: 8-bit and 16-bit PCM, stereo or mono, plus 32-bit float.
 */
using SDRSharp.Radio;

namespace SDRSharp.AuxVFO
{
    public enum WavSampleFormat
    {
        PCM8Stereo,
        PCM16Stereo,
        Float32,
        PCM8Mono,
        PCM16Mono
    }
}
