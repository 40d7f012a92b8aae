/*
 * Generates real and complex test tones and measures results: one frequency's amplitude by
 * correlation, and the index of the element with the largest modulus.
 */
using System;
using SDRSharp.Radio;

namespace SDRSharp.Tests
{
    /// <summary>
    /// Test signals and their measurement.
    /// </summary>
    internal static unsafe class Signal
    {
        public static float[] Tone(double frequency, double sampleRate, int length, double amplitude = 1.0)
        {
            var x = new float[length];
            for (var i = 0; i < length; i++)
            {
                x[i] = (float)(amplitude * Math.Sin(2 * Math.PI * frequency * i / sampleRate));
            }
            return x;
        }

        public static Complex[] ComplexTone(double frequency, double sampleRate, int length)
        {
            var x = new Complex[length];
            for (var i = 0; i < length; i++)
            {
                x[i] = Complex.FromAngle(2 * Math.PI * frequency * i / sampleRate);
            }
            return x;
        }

        /// <summary>
        /// The amplitude of the frequency in x[start..] (Goertzel).
        /// </summary>
        public static double Amplitude(float[] x, double frequency, double sampleRate, int start = 0)
        {
            // Correlates with cos and sin of the frequency. Over whole cycles of a sine of peak A,
            // re ≈ 0 and im ≈ A·N/2, so the result is A: A = 0.6 and N = 4096 give im ≈ 1228.8,
            // and 2·1228.8/4096 = 0.6. The phase counts from index 0, not from start, which leaves
            // the magnitude unchanged.
            double re = 0, im = 0;
            for (var i = start; i < x.Length; i++)
            {
                var a = 2 * Math.PI * frequency * i / sampleRate;
                re += x[i] * Math.Cos(a);
                im += x[i] * Math.Sin(a);
            }
            return 2 * Math.Sqrt(re * re + im * im) / (x.Length - start);
        }

        public static int PeakBin(Complex[] x)
        {
            // Strict > keeps the first of equal peaks; an empty array returns 0.
            var peak = 0;
            for (var i = 1; i < x.Length; i++)
            {
                if (x[i].Modulus() > x[peak].Modulus())
                {
                    peak = i;
                }
            }
            return peak;
        }
    }
}
