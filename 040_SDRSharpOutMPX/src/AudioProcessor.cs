/*
 * Passes each demodulator block given to Process on to AudioReady subscribers together with the
 * stored sample rate, or drops it when nobody is subscribed.
 */
using SDRSharp.Radio;

namespace SDRSharp.OutMPX
{
    public class AudioProcessor : IRealProcessor
    {
        public unsafe delegate void AudioReadyDelegate(float* audio, double samplerate, int length);
	public event AudioReadyDelegate AudioReady;

        private double _sampleRate;
        public double SampleRate
        {
            get { return _sampleRate; }
	    set { _sampleRate = value; }
        }

	private bool _enabled;
        public bool Enabled
        {
            get { return _enabled; }
	    set { _enabled = value; }
        }

	public unsafe void Process(float* buffer, int length)
        {
             // The local copy keeps the null check and the call on the same delegate even if a
             // subscriber detaches in between.
             var handler = AudioReady;
             if (handler == null) return;
             handler(buffer, _sampleRate, length);
        }
    }
}
