/*
 * Unit tests for the radio's DSP building blocks on generated tones. They cover the resampler, FIR
 * and complex filters, decimators, the down converter, the frequency translator, the delay line,
 * the managed and native transforms, spectrum power and the AGC. Buffers are pinned with fixed and
 * handed to the pointer-based Process methods, which work in place or write into a second buffer.
 * Several tests split the input across two calls so that state carried between calls affects the
 * result. Amplitudes and peak bins from the Signal helper decide each pass or fail.
 */
using System;
using SDRSharp.Radio;
using Xunit;

namespace SDRSharp.Tests
{
    public unsafe class DspTests
    {
        [Theory]
        [InlineData(32000)]
        [InlineData(96000)]
        public void ResamplerKeepsAToneAtTheNewRate(double outRate)
        {
            var resampler = new Resampler(48000, outRate, 160, 0.45);
            var input = Signal.Tone(1000, 48000, 4800);
            // Three times the input length leaves room for the largest case, 96000 / 48000 = 2×.
            var output = new float[input.Length * 3];
            var count = 0;
            fixed (float* i = input)
            fixed (float* o = output)
            {
                // In two blocks, so the state carried between blocks is used.
                count += resampler.Process(i, o, 2400);
                // The second block writes straight after the first block's output, so the results
                // form one continuous buffer.
                count += resampler.Process(i + 2400, o + count, 2400);
            }
            // Expects 4800 × outRate / 48000 samples: 3200 at 32000 and 9600 at 96000, with two
            // fewer or one more allowed.
            Assert.InRange(count, 4800 * outRate / 48000 - 2, 4800 * outRate / 48000 + 1);
            var result = new float[count];
            Array.Copy(output, result, count);
            Assert.InRange(Signal.Amplitude(result, 1000, outRate, 200), 0.95, 1.05);
            Assert.True(Signal.Amplitude(result, 1500, outRate, 200) < 0.02);
        }

        [Fact]
        public void ResamplerInterleavedKeepsIAndQApart()
        {
            var real = new Resampler(48000, 24000, 160, 0.45);
            var imag = new Resampler(48000, 24000, 160, 0.45);
            var iq = Signal.ComplexTone(1000, 48000, 4800);
            var output = new Complex[2400];
            int count;
            fixed (Complex* i = iq)
            fixed (Complex* o = output)
            {
                real.ProcessInterleaved((float*)i, (float*)o, iq.Length);
                count = imag.ProcessInterleaved((float*)i + 1, (float*)o + 1, iq.Length);
            }
            Assert.Equal(2400, count);
            // A positive frequency stays positive: Q lags I by a quarter turn.
            var z = output[1200] * output[1201].Conjugate();
            // The expected angle is 2π × 1000 / 24000 ≈ 0.262 rad per output sample, within ±10 %.
            Assert.InRange(-z.ArgumentDouble(), 2 * Math.PI * 1000 / 24000 * 0.9, 2 * Math.PI * 1000 / 24000 * 1.1);
        }

        [Fact]
        public void FirLowPassPassesAToneBelowItsCutoffAndAttenuatesOneAbove()
        {
            var kernel = FilterBuilder.MakeLowPassKernel(48000, 101, 3000, WindowType.BlackmanHarris4);
            Assert.InRange(Filtered(kernel, 1000), 0.97, 1.03);
            Assert.True(Filtered(kernel, 8000) < 0.01);
        }

        [Fact]
        public void FirBandPassKeepsItsBand()
        {
            var kernel = FilterBuilder.MakeBandPassKernel(8000, 255, 300, 3000, WindowType.BlackmanHarris7);
            Assert.InRange(Filtered(kernel, 1500, 8000), 0.95, 1.05);
            Assert.True(Filtered(kernel, 100, 8000) < 0.05);
            Assert.True(Filtered(kernel, 3600, 8000) < 0.05);
        }

        /// <summary>
        /// Filters in two calls, first 1000 samples and then the remaining 3096, so the filter's
        /// carried state is exercised.
        /// </summary>
        private static double Filtered(float[] kernel, double frequency, double sampleRate = 48000)
        {
            var filter = new FirFilter(kernel);
            var x = Signal.Tone(frequency, sampleRate, 4096);
            fixed (float* p = x)
            {
                filter.Process(p, 1000);
                filter.Process(p + 1000, x.Length - 1000);
            }
            return Signal.Amplitude(x, frequency, sampleRate, 500);
        }

        [Fact]
        public void DecimatingFilterKeepsEveryRatioThOutput()
        {
            // A single unit tap passes each sample unchanged, so only the decimation by 4 shows.
            // The kept outputs are the 4th and 8th inputs, 3 and 7, packed at the start of the
            // buffer.
            var filter = new FirFilter(new float[] { 1 }, 4);
            var x = new float[] { 0, 1, 2, 3, 4, 5, 6, 7 };
            fixed (float* p = x)
            {
                filter.Process(p, x.Length);
            }
            Assert.Equal(new float[] { 3, 7 }, new[] { x[0], x[1] });
        }

        [Fact]
        public void IQDecimatorLowersTheRateAndKeepsALowTone()
        {
            var decimator = new OptimalIQDecimator(2);
            var x = Signal.ComplexTone(1000, 48000, 8192);
            // The −20000 Hz tone must be filtered out. Otherwise it would fold to −20000 + 2 ×
            // 12000 = 4000 Hz at the 12 kHz output rate, which is why 4000 Hz is checked.
            var noise = Signal.ComplexTone(-20000, 48000, 8192);
            for (var i = 0; i < x.Length; i++)
            {
                x[i] += noise[i];
            }
            fixed (Complex* p = x)
            {
                decimator.Process(p, x.Length);
            }
            Assert.Equal(2, decimator.StageCount);
            // 8192 inputs decimated by 4 leave 2048 samples at 12000 Hz.
            var real = new float[2048];
            for (var i = 0; i < real.Length; i++)
            {
                real[i] = x[i].Real;
            }
            Assert.InRange(Signal.Amplitude(real, 1000, 12000, 200), 0.95, 1.05);
            Assert.True(Signal.Amplitude(real, 4000, 12000, 200) < 0.01);
        }

        [Fact]
        public void DownConverterDecimatesInPlace()
        {
            var ddc = new DownConverter(48000, 4);
            var x = Signal.ComplexTone(2000, 48000, 4096);
            int length;
            fixed (Complex* p = x)
            {
                // Returns the decimated length and writes the result over the input, so 4096 / 4 =
                // 1024 samples remain in x.
                length = ddc.Process(p, x.Length);
            }
            Assert.Equal(1024, length);
            Assert.InRange(x[800].Modulus(), 0.95, 1.05);
        }

        [Fact]
        public void FrequencyTranslatorMovesAToneByTheOffset()
        {
            // A shift of −3000 moves 5000 Hz to 2000 Hz. Processing in two halves checks that the
            // oscillator phase carries over between calls.
            var translator = new FrequencyTranslator(48000) { Frequency = -3000 };
            var x = Signal.ComplexTone(5000, 48000, 1024);
            fixed (Complex* p = x)
            {
                translator.Process(p, 512);
                translator.Process(p + 512, 512);
                Fourier.ForwardTransform(p, 1024, false);
            }
            // The expected bin is round(2000 × 1024 / 48000) = round(42.67) = 43, with no shift
            // applied by the false argument.
            Assert.Equal((int)Math.Round(2000 * 1024 / 48000.0), Signal.PeakBin(x));
        }

        [Fact]
        public void ComplexFilterPassesItsOffsetBandOnly()
        {
            var filter = new ComplexFilter(FilterBuilder.MakeComplexKernel(48000, 127, 4000, 6000, WindowType.Youssef));
            // 127 taps give a delay of (127 − 1) / 2 = 63 samples.
            Assert.Equal(63, filter.Delay);
            // The band 4000 to 6000 is positive only, so +6000 Hz passes while its mirror at −6000
            // Hz is blocked.
            foreach (var (frequency, low, high) in new[] { (6000.0, 0.95f, 1.05f), (-6000.0, 0f, 0.01f) })
            {
                var x = Signal.ComplexTone(frequency, 48000, 1024);
                fixed (Complex* p = x)
                {
                    filter.Process(p, x.Length);
                }
                Assert.InRange(x[800].Modulus(), low, high);
            }
        }

        [Fact]
        public void ComplexDelayReturnsTheValueDelayPushesLater()
        {
            var delay = new ComplexDelay(2);
            // With a length of 2, two zeros come out before the first pushed value.
            Assert.Equal(Complex.Zero, delay.Push(1));
            Assert.Equal(Complex.Zero, delay.Push(2));
            Assert.Equal((Complex)1, delay.Push(3));
        }

        [Fact]
        public void ManagedAndNativeForwardTransformsPeakAtTheToneBin()
        {
            // The tone sits exactly on bin 100 of a 1024-point transform.
            var managed = Signal.ComplexTone(48000.0 * 100 / 1024, 48000, 1024);
            var native = (Complex[])managed.Clone();
            fixed (Complex* p = managed)
            {
                Fourier.ForwardTransform(p, managed.Length, true);
            }
            using (var dft = new DFT(1024))
            fixed (Complex* p = native)
            {
                dft.ForwardTransform(p);
            }
            // Both transforms put zero frequency at index 512, so the tone lands at 512 + 100. Its
            // modulus is about N = 1024 for a unit tone.
            Assert.Equal(512 + 100, Signal.PeakBin(managed));
            Assert.Equal(512 + 100, Signal.PeakBin(native));
            Assert.InRange(managed[612].Modulus(), 1023, 1025);
            Assert.InRange(native[612].Modulus(), 1023, 1025);
        }

        [Fact]
        public void NativeBackwardTransformGivesBackTheInput()
        {
            var x = Signal.ComplexTone(1234, 48000, 256);
            var y = new Complex[256];
            using (var dft = new DFT(256))
            fixed (Complex* px = x)
            fixed (Complex* py = y)
            {
                // Forward into y without shifting, then backward in place in y. Matching x within
                // 1e-4 shows that the forward and backward pair gives the input back at the same
                // scale.
                dft.ForwardTransform(px, py, false);
                dft.BackwardTransform(py);
            }
            for (var i = 0; i < x.Length; i++)
            {
                Assert.InRange((x[i] - y[i]).Modulus(), 0, 1e-4f);
            }
        }

        [Fact]
        public void SpectrumPowerGivesZeroDbForAFullScaleTone()
        {
            // The tone sits exactly on bin 10 of 64.
            var x = Signal.ComplexTone(48000.0 * 10 / 64, 48000, 64);
            var power = new float[64];
            var smooth = new float[8];
            fixed (Complex* p = x)
            fixed (float* pw = power)
            fixed (float* s = smooth)
            {
                Fourier.ForwardTransform(p, 64, false);
                Fourier.SpectrumPower(p, pw, 64, 0);
                // Reduces 64 power bins to 8, so bin 10 falls in output 1 (covering bins 8 to 15)
                // and output 3 holds only noise-free bins.
                Fourier.SmoothCopy(pw, s, 64, 8, 1, 0);
            }
            Assert.InRange(power[10], -0.01f, 0.01f);
            Assert.True(power[20] < -100);
            Assert.InRange(smooth[1], -0.01f, 0.01f);
            Assert.True(smooth[3] < -100);
        }

        [Fact]
        public void AgcBringsALoudSignalToItsOutputLevel()
        {
            var agc = new AutomaticGainControl { SampleRate = 8000, Threshold = -60, Decay = 100 };
            // A 0.05 amplitude input must come out between 0.6 and 0.75.
            var x = Signal.Tone(440, 8000, 8000, 0.05);
            fixed (float* p = x)
            {
                agc.Process(p, x.Length);
            }
            Assert.InRange(Signal.Amplitude(x, 440, 8000, 4000), 0.6, 0.75);
        }
    }
}
