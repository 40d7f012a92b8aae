using SDRSharp.Radio;
using Xunit;

namespace SDRSharp.Tests
{
    public unsafe class NativeProcessorTests
    {
        private sealed class LowPass : OverlapCrossfadeProcessor
        {
            public int Blocks;

            public LowPass() : base(256, 0.2f)
            {
            }

            /// <summary>
            /// Keeps the lowest 16 bins each way, the rest silenced.
            /// </summary>
            protected override void ProcessFft(Complex* buffer, int length)
            {
                Blocks++;
                for (var i = 16; i < length - 16; i++)
                {
                    buffer[i] = Complex.Zero;
                }
            }
        }

        [Fact]
        public void OverlapProcessorFiltersInTheSpectrumAndDelaysByOneBlock()
        {
            using (var filter = new LowPass())
            {
                var low = Signal.Tone(48000.0 * 4 / 256, 48000, 4096);
                var high = Signal.Tone(48000.0 * 64 / 256, 48000, 4096);
                var x = new float[4096];
                for (var i = 0; i < x.Length; i++)
                {
                    x[i] = low[i] + high[i];
                }
                fixed (float* p = x)
                {
                    filter.Process(p, 1000, 1);
                    filter.Process(p + 1000, x.Length - 1000, 1);
                }
                Assert.Equal((4096 - 51) / 205, filter.Blocks);
                for (var i = 1024; i < x.Length; i++)
                {
                    Assert.InRange(x[i] - low[i - 256], -0.02f, 0.02f);
                }
            }
        }

        [Fact]
        public void StepProcessesOneChannelOfInterleavedSamples()
        {
            using (var filter = new LowPass())
            {
                var x = new float[8192];
                var high = Signal.Tone(48000.0 * 64 / 256, 48000, 4096);
                for (var i = 0; i < 4096; i++)
                {
                    x[2 * i] = high[i];
                    x[2 * i + 1] = 0.5f;
                }
                fixed (float* p = x)
                {
                    filter.Process(p, 4096, 2);
                }
                for (var i = 1024; i < 4096; i++)
                {
                    Assert.InRange(x[2 * i], -0.02f, 0.02f);
                    Assert.Equal(0.5f, x[2 * i + 1]);
                }
            }
        }
    }
}
