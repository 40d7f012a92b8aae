/*
 * Forwards each audio buffer passed to Process, unchanged, to any AudioReady subscribers. Its
 * Enabled flag and sample rate are only stored here for other code to read and set.
 */
using SDRSharp.Radio;

namespace SDRSharp.AudioRecorder
{
    public class RecordingAudioProcessor : IRealProcessor
    {
        #region Fields

        public unsafe delegate void AudioReadyDelegate(float* audio, int length);

        public event AudioReadyDelegate AudioReady;

        private double _sampleRate;
        private bool _enabled;

        #endregion

        #region Properties

        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        public double SampleRate
        {
            get { return _sampleRate; }
            set { _sampleRate = value; }
        }

        #endregion

        #region Methods

        public unsafe void Process(float* audio, int length)
        {
            // Reading the event into a local once means the null check and the call use the same
            // handler list, even if handlers change in between.
            var eventHandler = AudioReady;
            eventHandler?.Invoke(audio, length);
        }

        #endregion
    }
}
