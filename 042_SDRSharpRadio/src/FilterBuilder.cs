using System;

namespace SDRSharp.Radio
{
    /// <summary>
    /// Windows and windowed-sinc filter kernels.
    /// </summary>
    public static class FilterBuilder
    {
        private static readonly double[] BlackmanHarris4Terms = { 0.35875, 0.48829, 0.14128, 0.01168 };
        private static readonly double[] BlackmanHarris7Terms = { 0.27105140069342, 0.43329793923448, 0.21812299954311, 0.06592544638803, 0.01081174209837, 0.00077658482522, 0.00001388721735 };

        /// <summary>
        /// A cosine-sum window. Youssef is taken as the seven-term window too: the lowest side lobes,
        /// for the narrow complex kernels it is used for.
        /// </summary>
        public static float[] MakeWindow(WindowType type, int length)
        {
            var terms = type == WindowType.BlackmanHarris4 ? BlackmanHarris4Terms : BlackmanHarris7Terms;
            var window = new float[length];
            for (var n = 0; n < length; n++)
            {
                var x = length > 1 ? 2.0 * Math.PI * n / (length - 1) : 0.0;
                var w = 0.0;
                for (var k = 0; k < terms.Length; k++)
                {
                    w += (k % 2 == 0 ? 1 : -1) * terms[k] * Math.Cos(k * x);
                }
                window[n] = (float)w;
            }
            return window;
        }

        /// <summary>
        /// Scales the kernel so its taps add up to one: unity gain at DC.
        /// </summary>
        public static void Normalize(float[] h)
        {
            var sum = 0.0;
            for (var i = 0; i < h.Length; i++)
            {
                sum += h[i];
            }
            if (sum == 0.0)
            {
                return;
            }
            for (var i = 0; i < h.Length; i++)
            {
                h[i] = (float)(h[i] / sum);
            }
        }

        public static float[] MakeLowPassKernel(double sampleRate, int length, double cutoffFrequency, WindowType window)
        {
            var h = MakeSinc(sampleRate, length, cutoffFrequency, window);
            Normalize(h);
            return h;
        }

        /// <summary>
        /// A low-pass of half the band's width moved up to its centre: unity gain there.
        /// </summary>
        public static float[] MakeBandPassKernel(double sampleRate, int length, double lowCutoff, double highCutoff, WindowType window)
        {
            var h = MakeLowPassKernel(sampleRate, length, (highCutoff - lowCutoff) / 2.0, window);
            var center = 2.0 * Math.PI * (lowCutoff + highCutoff) / 2.0 / sampleRate;
            var middle = (length - 1) / 2.0;
            for (var n = 0; n < length; n++)
            {
                h[n] = (float)(2.0 * h[n] * Math.Cos(center * (n - middle)));
            }
            return h;
        }

        /// <summary>
        /// A complex band-pass of the given width centred on offset (negative offsets too).
        /// </summary>
        public static Complex[] MakeComplexKernel(double sampleRate, int length, double bandwidth, double offset, WindowType window)
        {
            var h = MakeLowPassKernel(sampleRate, length, bandwidth / 2.0, window);
            var shift = 2.0 * Math.PI * offset / sampleRate;
            var middle = (length - 1) / 2.0;
            var kernel = new Complex[length];
            for (var n = 0; n < length; n++)
            {
                kernel[n] = Complex.FromAngle(shift * (n - middle)) * h[n];
            }
            return kernel;
        }

        private static float[] MakeSinc(double sampleRate, int length, double cutoffFrequency, WindowType window)
        {
            var w = MakeWindow(window, length);
            var fc = cutoffFrequency / sampleRate;
            var middle = (length - 1) / 2.0;
            var h = new float[length];
            for (var n = 0; n < length; n++)
            {
                var x = n - middle;
                var sinc = x == 0.0 ? 2.0 * fc : Math.Sin(2.0 * Math.PI * fc * x) / (Math.PI * x);
                h[n] = (float)(sinc * w[n]);
            }
            return h;
        }
    }
}
