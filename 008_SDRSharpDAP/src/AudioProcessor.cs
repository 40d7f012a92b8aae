/*
 * Connects SDR# real-sample processing to a NoiseFilter. Each Process call copies the public
 * settings onto the filter, converting Hz to FFT bins, then runs it over the buffer and reads Max
 * and Min back. Setting SampleRate marks the filter stale, and the next Process call builds a
 * fresh 4096-point filter, so SampleRate must be set before the first Process call.
 */
using System.Diagnostics;
using SDRSharp.Radio;

namespace SDRSharp.DAP
{
    public class AudioProcessor : IRealProcessor
    {
        private const int InvertorLowCutoff = 300;
        private const int FFTSize = 4096;

        #region Private members

        private double _sampleRate;
        private bool _enabled;
        private NoiseFilter _filter;
        private bool _needNewFilters;
        private Stopwatch _timer;
        #endregion

        #region Public properties

        public double SampleRate
        {
            get { return _sampleRate; }
            set
            {
                _sampleRate = value;
                // The rebuild waits for the next Process call, which also redoes the bin
                // conversions that depend on the rate.
                _needNewFilters = true;
            }
        }

        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        public bool SquelchEnabled { get; set; }
        public int NoiseThreshold { get; set; }
        public int InverterCenter { get; set; }
        public bool InverterEnabled { get; set; }
        public bool BandPassEnabled { get; set; }
        public int LowCutoff { get; set; }
        public int HighCutoff { get; set; }
        public bool DeemphasisEnabled { get; set; }
        public float Max { get; set; }
        public float Min { get; set; }
        public float Time { get; set; }
        public bool DebugTime { get; set; }
        #endregion

        unsafe public void Process(float* buffer, int length)
        {
            // DebugTime is read once so that Start and Stop below agree even if it changes during
            // the call. The Stopwatch is only created the first time timing is turned on.
            bool debugTime = DebugTime;
            if (_timer == null && debugTime)
                _timer = new Stopwatch();

            if (debugTime) _timer.Start();

            if (_needNewFilters)
            {
                _filter = new NoiseFilter(FFTSize);
                // The fixed 300 Hz cutoff changes only with the sample rate, so it is set once per
                // rebuild. At 48000 Hz it becomes 4096 / 96000 * 300 = 12.8, which truncates to 12
                // bins.
                _filter.InverterLowCutoff = FrequencyToBins(InvertorLowCutoff);
                _needNewFilters = false;
            }
            // The other settings are copied on every buffer, so a change takes effect on the next
            // call without a rebuild.
            _filter.SquelchEnabled = SquelchEnabled;
            _filter.NoiseThreshold = NoiseThreshold;
            _filter.InverterCenter = FrequencyToBins(InverterCenter);
            _filter.InverterEnabled = InverterEnabled;
            _filter.BandPassEnabled = BandPassEnabled;
            _filter.LowCutoff = FrequencyToBins(LowCutoff);
            _filter.HighCutoff = FrequencyToBins(HighCutoff);
            _filter.DeemphasisEnabled = DeemphasisEnabled;

            _filter.Process(buffer, length, 1);

            Max = _filter.Max;
            Min = _filter.Min;

            if (debugTime)
            {
                _timer.Stop();
                Time = _timer.ElapsedMilliseconds;
                // Resetting makes each Time value cover only this call instead of adding up across
                // calls.
                _timer.Reset();
            }
        }

        /// <summary>
        /// Converts Hz to FFT bins, truncated toward zero. The filtered audio interleaves two
        /// channels, so a frame spans twice the sample rate: at 48000 Hz, 1000 Hz gives 4096 / 96000
        /// * 1000 = 42.7, which becomes 42.
        /// </summary>
        public int FrequencyToBins(int frequency)
        {
            // Until a sample rate is set, every frequency maps to bin 0 instead of dividing by
            // zero.
            if (_sampleRate == 0)
                return 0;

            return (int) (FFTSize / (2 * _sampleRate) * frequency );
        }
    }
}
