using System;

namespace SDRSharp.Radio
{
    /// <summary>
    /// A real FIR filter working in place, with the samples of the last block kept for the next.
    /// With a decimation ratio above one it keeps every ratio-th output, written from the start
    /// of the buffer.
    /// </summary>
    public sealed unsafe class FirFilter : IDisposable
    {
        private readonly float[] _kernel;
        private readonly float[] _history;
        private readonly int _decimationRatio;
        private int _historyPos;
        private int _phase;

        public FirFilter(float[] kernel) : this(kernel, 1)
        {
        }

        public FirFilter(float[] kernel, int decimationRatio)
        {
            _kernel = (float[])kernel.Clone();
            _history = new float[kernel.Length * 2];
            _decimationRatio = Math.Max(1, decimationRatio);
        }

        public int DecimationRatio => _decimationRatio;

        public void Process(float* buffer, int length)
        {
            Process(buffer, length, 1);
        }

        /// <summary>
        /// Filters every other float, for one channel of interleaved data.
        /// </summary>
        public void ProcessInterleaved(float* buffer, int length)
        {
            Process(buffer, length, 2);
        }

        public void Dispose()
        {
        }

        private void Process(float* buffer, int length, int stride)
        {
            var taps = _kernel.Length;
            var output = 0;
            for (var i = 0; i < length; i++)
            {
                // The history holds each sample twice, taps apart, so the newest taps samples are
                // always in one run.
                _history[_historyPos] = _history[_historyPos + taps] = buffer[i * stride];
                _historyPos = (_historyPos + 1) % taps;
                if (++_phase < _decimationRatio)
                {
                    continue;
                }
                _phase = 0;
                var sum = 0.0f;
                for (var k = 0; k < taps; k++)
                {
                    sum += _kernel[k] * _history[_historyPos + taps - 1 - k];
                }
                buffer[output++ * stride] = sum;
            }
        }
    }

    /// <summary>
    /// A real FIR filter on complex samples: one FirFilter on I and one on Q.
    /// </summary>
    public sealed unsafe class IQFirFilter
    {
        private readonly FirFilter _real;
        private readonly FirFilter _imag;

        public IQFirFilter(float[] kernel, int decimationRatio)
        {
            _real = new FirFilter(kernel, decimationRatio);
            _imag = new FirFilter(kernel, decimationRatio);
        }

        public int DecimationRatio => _real.DecimationRatio;

        public void Process(Complex* buffer, int length)
        {
            _real.ProcessInterleaved((float*)buffer, length);
            _imag.ProcessInterleaved((float*)buffer + 1, length);
        }
    }

    /// <summary>
    /// A FIR filter with a complex kernel, in place; Delay is its group delay in samples.
    /// </summary>
    public sealed unsafe class ComplexFilter
    {
        private readonly Complex[] _kernel;
        private readonly Complex[] _history;
        private int _historyPos;

        public ComplexFilter(Complex[] kernel)
        {
            _kernel = (Complex[])kernel.Clone();
            _history = new Complex[kernel.Length * 2];
        }

        public int Delay => (_kernel.Length - 1) / 2;

        public void Process(Complex* buffer, int length)
        {
            var taps = _kernel.Length;
            for (var i = 0; i < length; i++)
            {
                _history[_historyPos] = _history[_historyPos + taps] = buffer[i];
                _historyPos = (_historyPos + 1) % taps;
                var sum = Complex.Zero;
                for (var k = 0; k < taps; k++)
                {
                    sum += _kernel[k] * _history[_historyPos + taps - 1 - k];
                }
                buffer[i] = sum;
            }
        }
    }

    /// <summary>
    /// A delay line: each pushed value comes back delay pushes later.
    /// </summary>
    public sealed class ComplexDelay
    {
        private readonly Complex[] _line;
        private int _pos;

        public ComplexDelay(int delay)
        {
            _line = new Complex[Math.Max(0, delay)];
        }

        public Complex Push(Complex value)
        {
            if (_line.Length == 0)
            {
                return value;
            }
            var result = _line[_pos];
            _line[_pos] = value;
            _pos = (_pos + 1) % _line.Length;
            return result;
        }
    }
}
