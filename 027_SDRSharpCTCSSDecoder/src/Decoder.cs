/*
 * Estimates a sub-audible tone by band-pass filtering audio blocks and timing their
 * positive-to-negative zero crossings. Process copies each block, filters the copy in place to
 * 60–260 Hz and measures the tone. When a squelch tone above zero is set, it then runs the narrow
 * squelch filter over that already filtered block and measures again. The squelch opens only when
 * this second reading is valid and lies within 2 Hz of the set tone. Both filters are built in the
 * constructor, so a new sample rate or squelch tone requires a new Decoder.
 */
using System;
using SDRSharp.Radio;

namespace SDRSharp.CTCSSDecoder
{
    public unsafe class Decoder
    {
        /// <summary>
        /// Kernel length shared by both band-pass filters.
        /// </summary>
        private const int SubToneFilterOrder = 1000;
        private const int SubToneLow = 60;
        private const int SubToneHigh = 260;

        private FirFilter _subToneFilter;
        private FirFilter _squelchToneFilter;

        private float* _filteredBufferPtr;
        private UnsafeBuffer _filteredBuffer;

        private float _samplerate;
        private float _squelchTone;

        private bool _isSquelchOpen;
        private float _tone;
        private bool _toneIsDetected;

        public bool IsSquelchOpen
        {
            get { return _isSquelchOpen; }
        }

        public float DetectedTone
        {
            get { return _tone; }
        }

        public bool ToneIsDetected
        {
            get { return _toneIsDetected; }
        }

        public Decoder(double sampleRate, float squelchTone)
        {
            if (_squelchToneFilter != null)
            {
                _squelchToneFilter.Dispose();
            }

            // The pass band is ±2% of the squelch tone: for 100 Hz, that is 98 to 102 Hz.
            _squelchToneFilter = new FirFilter(
                FilterBuilder.MakeBandPassKernel(sampleRate, 
                SubToneFilterOrder, 
                squelchTone-(squelchTone*2)/100, squelchTone+(squelchTone*2)/100, WindowType.BlackmanHarris4));

            if (_subToneFilter != null)
            {
                _subToneFilter.Dispose();
            }

            _subToneFilter = new FirFilter(
                FilterBuilder.MakeBandPassKernel(sampleRate, SubToneFilterOrder, SubToneLow, SubToneHigh, WindowType.BlackmanHarris4));

            _squelchTone = squelchTone;
            _samplerate = (float)sampleRate;
        }

        public void Process(float* buffer, int length)
        {
            // The scratch buffer is reallocated only when the block length changes.
            if (_filteredBuffer == null || _filteredBuffer.Length != length)
            {
                if (_filteredBuffer != null)
                {
                    _filteredBuffer.Dispose();
                }
                _filteredBuffer = UnsafeBuffer.Create(length, sizeof(float));
                _filteredBufferPtr = (float*) _filteredBuffer;
            }
            // Filtering is done on this copy, so the caller's samples stay unchanged.
            Utils.Memcpy((void*)_filteredBufferPtr, (void*)buffer, length * sizeof(float));

            DetectSubTone(_filteredBufferPtr, length);
            // With no squelch tone, _isSquelchOpen keeps its last value, which is false for a new
            // decoder.
            if (_squelchTone <= 0)
            {
                return;
            }
            ProcessSquelch(_filteredBufferPtr, length);
        }

        private void DetectSubTone(float* filteredBuffer, int length)
        { 
            _subToneFilter.Process(filteredBuffer, length);
            ToneDetect(filteredBuffer, length, out _tone, out _toneIsDetected);
        }

        private void ProcessSquelch(float* filteredBuffer, int length)
        {
            float squelchingTone = 0;
            bool squelchToneIsDetected = false;

            _squelchToneFilter.Process(filteredBuffer, length);
            ToneDetect(filteredBuffer, length, out squelchingTone, out squelchToneIsDetected);
            // Example: with a set tone of 100 Hz and a reading of 101.5 Hz, the difference is 1.5,
            // under 2, so the squelch opens if the reading passed detection.
            _isSquelchOpen = Math.Abs(squelchingTone - _squelchTone) < 2f && squelchToneIsDetected;
        }

        /// <summary>
        /// The first crossing only marks a start point. Each later crossing adds the number of
        /// samples since the previous one, so n_intervals ends as the count of whole periods.
        /// </summary>
        private void ToneDetect(float* buffer, int length, out float tone, out bool toneIsDetected)
        { 
            int intervalsum = 0;
            int count = 0;
            int n_intervals = -1;
            int intervaldeltasum = 0;
            int lastinterval = 0;
            float peak = 0;
            float sumabs = 0;

            tone = 0;
            toneIsDetected = false;

            for (int i = 0; i < length - 1; i++)
			{
				peak = Math.Max(peak, Math.Abs(buffer[i]));
				sumabs += Math.Abs(buffer[i]);
				// A positive sample followed by a zero or negative one marks one downward crossing
				// per cycle.
				if (buffer[i] > 0 && buffer[i+1] <= 0)
                {
					if (n_intervals > -1)
					{
						int interval = i - count;
                        intervalsum += interval;
						if (n_intervals > 0)
                        {
							// This adds the change between consecutive periods, which serves below
							// as a measure of jitter.
							intervaldeltasum += Math.Abs(lastinterval-interval);
                        }
						lastinterval = interval;
					}
					count = i;
					n_intervals++;
				}
			}

			float aAvg = sumabs/(length-1);

			// Fewer than three periods gives tone 0 with no detection. This return also prevents
			// the division by zero below.
			if (n_intervals < 3) return;

			int intervalAvg = intervalsum/n_intervals;
			int intervalDeltaAvg = intervaldeltasum/(n_intervals-1);

			if (intervalAvg <= 0 || aAvg <= 0) return;

			// Keeps average periods between 67 Hz and 255 Hz, widened by 15 samples each way: at
			// 48000 Hz, that is 174 to 731 samples.
			if ((intervalAvg < (_samplerate/255)-15) || (intervalAvg > (_samplerate/67)+15)) return;

			// The tone comes from a whole-sample average period: 48000 / 480 = 100 Hz.
			tone = _samplerate/intervalAvg;

			float intervalstd = intervalDeltaAvg;

			if (!(tone >= 64 && tone <= 257)) return;

			// Detection requires jitter below 20% of the period and a peak under five times the
			// mean absolute level. A clean sine has a peak-to-mean ratio of about 1.57.
			toneIsDetected = (intervalstd < intervalAvg*0.2 && peak/aAvg < 5);
        }
    }
}
