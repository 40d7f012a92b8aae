using SDRSharp.Radio;

namespace SDRSharp.DNR
{
    /// <summary>
    /// Noise reduction on the filtered audio, whose two channels are interleaved.
    /// </summary>
    public class AudioDNRPlugin : BaseDNR
    {
        public AudioDNRPlugin() : base("Audio DNR", "audio", ProcessorType.FilteredAudioOutput)
        {
            Resampler.Interleaved = true;
        }
    }

    /// <summary>
    /// Noise reduction on the demodulator's output, before the audio filter.
    /// </summary>
    public class DemodulatorDNRPlugin : BaseDNR
    {
        public DemodulatorDNRPlugin() : base("Demodulator DNR", "demodulator", ProcessorType.DemodulatorOutput)
        {
        }
    }
}
