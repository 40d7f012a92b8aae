using System;

namespace SDRSharp.Radio
{
    /// <summary>
    /// Moves complex samples up by Frequency hertz (down for a negative one), keeping the phase
    /// from block to block.
    /// </summary>
    public sealed unsafe class FrequencyTranslator
    {
        private readonly double _sampleRate;
        private double _frequency;
        private double _phase;

        public FrequencyTranslator(double sampleRate)
        {
            _sampleRate = sampleRate;
        }

        public double Frequency
        {
            get => _frequency;
            set => _frequency = value;
        }

        public void Process(Complex* buffer, int length)
        {
            var step = 2.0 * Math.PI * _frequency / _sampleRate;
            for (var i = 0; i < length; i++)
            {
                buffer[i] *= Complex.FromAngle(_phase);
                _phase += step;
                if (_phase > Math.PI)
                {
                    _phase -= 2.0 * Math.PI;
                }
                else if (_phase < -Math.PI)
                {
                    _phase += 2.0 * Math.PI;
                }
            }
        }
    }

    /// <summary>
    /// Lowers the rate of complex samples by a whole ratio, in place, after a low-pass that keeps
    /// the new band.
    /// </summary>
    public sealed unsafe class DownConverter
    {
        private const int FilterLength = 63;

        private readonly double _sampleRate;
        private readonly IQFirFilter _filter;

        public DownConverter(double sampleRate, int decimationRatio)
        {
            _sampleRate = sampleRate;
            var kernel = FilterBuilder.MakeLowPassKernel(sampleRate, FilterLength, 0.4 * sampleRate / decimationRatio, WindowType.BlackmanHarris4);
            _filter = new IQFirFilter(kernel, decimationRatio);
        }

        public double SampleRate => _sampleRate;

        public int DecimationRatio => _filter.DecimationRatio;

        /// <summary>
        /// Returns the number of samples left at the lower rate.
        /// </summary>
        public int Process(Complex* buffer, int length)
        {
            _filter.Process(buffer, length);
            return length / DecimationRatio;
        }
    }
}
