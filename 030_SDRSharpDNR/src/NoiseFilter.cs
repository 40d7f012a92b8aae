using System;
using SDRSharp.Radio;

namespace SDRSharp.DNR
{
    /// <summary>
    /// Spectral noise reduction: each bin's noise floor is tracked as the minimum of its smoothed
    /// power, and each bin is scaled by a gain that falls with its signal-to-noise ratio, down to
    /// the floor that Depth sets. The settings take the 0..100 scale of the profiles.
    /// </summary>
    public unsafe class NoiseFilter : IRealProcessor
    {
        /// <summary>
        /// Depth 100 attenuates a noise-only bin by this much.
        /// </summary>
        private const float MaxAttenuationDb = 40f;
        private const float NoiseRiseDbPerSecond = 3f;
        private const float NoiseOverestimate = 3f;
        private const float PowerSmoothing = 0.7f;
        private const int NoiseBins = 16;
        private const int MaxSmoothingBins = 4;

        private Spectral _spectral;
        private int _fftSize;
        private float[] _power;
        private float[] _noise;
        private float[] _gain;
        private float[] _lastGain;
        private readonly float[] _window = new float[2 * NoiseBins + 1];
        private bool _first;

        public bool Enabled { get; set; }

        public double SampleRate { get; set; }

        /// <summary>
        /// Leaves the DC bin untouched.
        /// </summary>
        public bool SkipDC { get; set; }

        public float Depth { get; set; } = 60;

        public float Slope { get; set; } = 50;

        public float FrequencySmoothing { get; set; } = 50;

        public float TimeSmoothing { get; set; } = 50;

        /// <summary>
        /// 1, 2 or 3: blocks of 512, 1024 or 2048 samples.
        /// </summary>
        public int FFTSize { get; set; } = 2;

        /// <summary>
        /// Hz above which everything is taken for noise; 0 keeps the whole band.
        /// </summary>
        public float Bandwidth { get; set; }

        public void Process(float* buffer, int length)
        {
            var size = 256 << Math.Max(1, Math.Min(3, FFTSize));
            if (_spectral == null || size != _fftSize)
            {
                _spectral?.Dispose();
                _fftSize = size;
                _spectral = new Spectral(this, size);
                _power = new float[size / 2 + 1];
                _noise = new float[size / 2 + 1];
                _gain = new float[size / 2 + 1];
                _lastGain = new float[size / 2 + 1];
                _first = true;
            }
            _spectral.Process(buffer, length);
        }

        private void ProcessFft(Complex* buffer, int length)
        {
            var half = length / 2;
            var hop = length / 2 / SampleRate;
            var rise = (float)Math.Pow(10, NoiseRiseDbPerSecond * hop / 10);
            var floor = (float)Math.Pow(10, -Math.Max(0, Math.Min(100, Depth)) / 100 * MaxAttenuationDb / 20);
            var slope = Math.Max(0.05f, Slope / 20);
            var width = (int)Math.Round(Math.Max(0, Math.Min(100, FrequencySmoothing)) / 100 * MaxSmoothingBins);
            var topBin = Bandwidth > 0 ? (int)(Bandwidth * length / SampleRate) : half;
            for (var k = 0; k <= half; k++)
            {
                var p = buffer[k].Real * buffer[k].Real + buffer[k].Imag * buffer[k].Imag;
                _power[k] = _first ? p : PowerSmoothing * _power[k] + (1 - PowerSmoothing) * p;
            }
            for (var k = 0; k <= half; k++)
            {
                // The noise is the median of the neighbouring bins, which a tone or a harmonic
                // does not lift, held at its minimum and let rise slowly; a floor of 0 (silence)
                // cannot rise by a factor, so it takes the median again.
                var first = Math.Max(0, Math.Min(half + 1 - _window.Length, k - NoiseBins));
                Array.Copy(_power, first, _window, 0, _window.Length);
                Array.Sort(_window);
                var local = _window[_window.Length / 2];
                _noise[k] = _first || _noise[k] == 0 ? local : Math.Min(local, _noise[k] * rise);
                // Frequency smoothing averages the power over neighbouring bins before the SNR is
                // taken, so single noise bins no longer stand out.
                var sum = 0f;
                var from = Math.Max(0, k - width);
                var to = Math.Min(half, k + width);
                for (var j = from; j <= to; j++)
                {
                    sum += _power[j];
                }
                var snr = sum / (to - from + 1) / (NoiseOverestimate * _noise[k] + 1e-20f);
                // s / (s + 1), written so that an s overflowed to infinity gives 1, not NaN.
                var s = (float)Math.Pow(snr, slope);
                _gain[k] = k > topBin ? floor : Math.Max(floor, 1 / (1 + 1 / s));
            }
            var b = Math.Max(0, Math.Min(100, TimeSmoothing)) / 100 * 0.9f;
            for (var k = 0; k <= half; k++)
            {
                var g = _first ? _gain[k] : b * _lastGain[k] + (1 - b) * _gain[k];
                _lastGain[k] = g;
                if (k == 0 && SkipDC)
                {
                    continue;
                }
                buffer[k] = buffer[k] * g;
                if (k > 0 && k < half)
                {
                    buffer[length - k] = buffer[length - k] * g;
                }
            }
            _first = false;
        }

        /// <summary>
        /// The overlapped block processor that hands each spectrum back to the filter.
        /// </summary>
        private sealed class Spectral : OverlapMixProcessor
        {
            private readonly NoiseFilter _owner;

            public Spectral(NoiseFilter owner, int fftSize) : base(fftSize, 0.5f)
            {
                _owner = owner;
            }

            protected override void ProcessFft(Complex* buffer, int length)
            {
                _owner.ProcessFft(buffer, length);
            }
        }
    }
}
