using System;

namespace SDRSharp.Radio
{
    /// <summary>
    /// Converts a stream from one sample rate to another with a windowed-sinc interpolator of
    /// filterLength taps, cut off at ratio times the lower of the two rates. It keeps its state from
    /// block to block.
    /// </summary>
    public sealed unsafe class Resampler
    {
        private const int Phases = 512;

        private readonly int _taps;
        private readonly double _step;
        private readonly float[] _table;
        private readonly float[] _history;
        private double _position;

        public Resampler(double inputSampleRate, double outputSampleRate, int filterLength, double ratio)
        {
            _taps = filterLength;
            _step = inputSampleRate / outputSampleRate;
            _history = new float[filterLength];
            _position = filterLength / 2.0;
            var cutoff = ratio * Math.Min(1.0, outputSampleRate / inputSampleRate);
            // The kernel sampled at Phases + 1 fractional positions between two input samples.
            _table = new float[(Phases + 1) * filterLength];
            for (var p = 0; p <= Phases; p++)
            {
                for (var k = 0; k < filterLength; k++)
                {
                    var x = k - filterLength / 2 + 1 - (double)p / Phases;
                    var sinc = x == 0.0 ? 2.0 * cutoff : Math.Sin(2.0 * Math.PI * cutoff * x) / (Math.PI * x);
                    var w = 0.42 + 0.5 * Math.Cos(2.0 * Math.PI * x / filterLength) + 0.08 * Math.Cos(4.0 * Math.PI * x / filterLength);
                    _table[p * filterLength + k] = (float)(sinc * w);
                }
            }
        }

        /// <summary>
        /// Returns the number of samples written to output.
        /// </summary>
        public int Process(float* input, float* output, int length)
        {
            return Process(input, output, length, 1);
        }

        /// <summary>
        /// The same on every other float of input and output, for one channel of interleaved IQ.
        /// </summary>
        public int ProcessInterleaved(float* input, float* output, int length)
        {
            return Process(input, output, length, 2);
        }

        private int Process(float* input, float* output, int length, int stride)
        {
            var count = 0;
            var half = _taps / 2;
            // Positions count from the start of the history, which is followed by this block.
            while ((int)_position + half < _taps + length)
            {
                var index = (int)_position;
                var frac = _position - index;
                var p = (int)(frac * Phases);
                var mix = (float)(frac * Phases - p);
                var row0 = p * _taps;
                var row1 = row0 + _taps;
                var sum = 0.0f;
                for (var k = 0; k < _taps; k++)
                {
                    var n = index - half + 1 + k;
                    var sample = n < _taps ? _history[n] : input[(n - _taps) * stride];
                    sum += sample * (_table[row0 + k] + mix * (_table[row1 + k] - _table[row0 + k]));
                }
                output[count++ * stride] = sum;
                _position += _step;
            }
            // Keeps the last _taps input samples for the next block.
            for (var n = 0; n < _taps; n++)
            {
                var src = n + length;
                _history[n] = src < _taps ? _history[src] : input[(src - _taps) * stride];
            }
            _position -= length;
            return count;
        }
    }
}
