using System;

namespace SDRSharp.Radio
{
    /// <summary>
    /// The managed FFT and the spectrum helpers around it.
    /// </summary>
    public static unsafe class Fourier
    {
        public static float DecibelToRatio(float db)
        {
            return (float)Math.Pow(10.0, db / 10.0);
        }

        public static float DecibelToVoltageRatio(float db)
        {
            return (float)Math.Pow(10.0, db / 20.0);
        }

        /// <summary>
        /// Swaps the two halves, so the zero frequency moves to the middle.
        /// </summary>
        public static void Rearrange(Complex* buffer, int length)
        {
            var half = length / 2;
            for (var i = 0; i < half; i++)
            {
                var temp = buffer[i];
                buffer[i] = buffer[i + half];
                buffer[i + half] = temp;
            }
        }

        public static void ApplyFFTWindow(Complex* buffer, float* window, int length)
        {
            for (var i = 0; i < length; i++)
            {
                buffer[i].Real *= window[i];
                buffer[i].Imag *= window[i];
            }
        }

        /// <summary>
        /// An in-place radix-2 transform; length must be a power of two.
        /// </summary>
        public static void ForwardTransform(Complex* buffer, int length, bool rearrange)
        {
            for (int i = 1, j = 0; i < length; i++)
            {
                var bit = length >> 1;
                for (; (j & bit) != 0; bit >>= 1)
                {
                    j ^= bit;
                }
                j ^= bit;
                if (i < j)
                {
                    var temp = buffer[i];
                    buffer[i] = buffer[j];
                    buffer[j] = temp;
                }
            }
            for (var size = 2; size <= length; size <<= 1)
            {
                var step = Complex.FromAngle(-2.0 * Math.PI / size);
                for (var start = 0; start < length; start += size)
                {
                    var w = new Complex(1.0f, 0.0f);
                    for (var k = 0; k < size / 2; k++)
                    {
                        var even = buffer[start + k];
                        var odd = buffer[start + k + size / 2] * w;
                        buffer[start + k] = even + odd;
                        buffer[start + k + size / 2] = even - odd;
                        w *= step;
                    }
                }
            }
            if (rearrange)
            {
                Rearrange(buffer, length);
            }
        }

        /// <summary>
        /// The power of each bin in dB, 0 dB for a full-scale tone, plus offset.
        /// </summary>
        public static void SpectrumPower(Complex* buffer, float* power, int length, float offset)
        {
            var norm = 1.0 / ((double)length * length);
            for (var i = 0; i < length; i++)
            {
                var m = buffer[i].Real * (double)buffer[i].Real + buffer[i].Imag * (double)buffer[i].Imag;
                power[i] = (float)(10.0 * Math.Log10(m * norm + 1e-30)) + offset;
            }
        }

        /// <summary>
        /// Fits the part of the source that a zoom of scale shows, starting at source index
        /// offset, into the destination; each point keeps the highest source value it covers.
        /// </summary>
        public static void SmoothCopy(float* source, float* destination, int sourceLength, int destinationLength, float scale, int offset)
        {
            var ratio = sourceLength / scale / destinationLength;
            for (var i = 0; i < destinationLength; i++)
            {
                var first = offset + (int)(i * ratio);
                var last = Math.Max(first + 1, offset + (int)((i + 1) * ratio));
                var max = float.MinValue;
                for (var j = first; j < last; j++)
                {
                    var k = Math.Min(Math.Max(j, 0), sourceLength - 1);
                    max = Math.Max(max, source[k]);
                }
                destination[i] = max;
            }
        }
    }
}
