/*
 * Checks the float and complex sample FIFOs the radio code uses. The tests cover three behaviours:
 * samples come back in write order across split writes and reads, a capped FIFO drops its oldest
 * samples when a write goes past the cap, and a blocking read waits for data and returns zero once
 * the stream is closed. Arrays are pinned with fixed so raw pointers can be handed to the FIFO,
 * hence the unsafe class.
 */
using System.Threading.Tasks;
using SDRSharp.Radio;
using Xunit;

namespace SDRSharp.Tests
{
    public unsafe class FifoStreamTests
    {
        [Fact]
        public void ReturnsWhatWasWrittenInOrderAndReportsItsLength()
        {
            // BlockMode.None means reads are expected to return at once with whatever is queued.
            var fifo = new FloatFifoStream(BlockMode.None);
            var input = new float[10000];
            for (var i = 0; i < input.Length; i++)
            {
                input[i] = i;
            }
            fixed (float* p = input)
            {
                // Two writes of 6000 and 4000 samples; a length of 10000 shows the second write is
                // appended, not put in place of the first.
                fifo.Write(p, 6000);
                fifo.Write(p + 6000, 4000);
            }
            Assert.Equal(10000, fifo.Length);

            var output = new float[10000];
            fixed (float* p = output)
            {
                // Read 3 (values 0, 1, 2), then Advance skips 2 (values 3, 4), then ask for 20000
                // at output[5]. Only 9995 remain, so Read returns 9995 and places value 5 at
                // output[5] through 9999 at output[9999].
                Assert.Equal(3, fifo.Read(p, 3));
                fifo.Advance(2);
                Assert.Equal(9995, fifo.Read(p, 5, 20000));
            }
            Assert.Equal(0, fifo.Length);
            Assert.Equal(new float[] { 0, 1, 2 }, new[] { output[0], output[1], output[2] });
            Assert.Equal(5, output[5]);
            Assert.Equal(9999, output[9999]);
        }

        [Fact]
        public void WritePastTheMaximumDropsTheOldestSamples()
        {
            // Cap of 4 samples: writing 3 and then 3 makes 6, so the oldest two (1 and 2) should
            // go, leaving 3 to 6.
            var fifo = new ComplexFifoStream(BlockMode.None, 4);
            var input = new Complex[] { 1, 2, 3, 4, 5, 6 };
            var output = new Complex[4];
            fixed (Complex* i = input)
            fixed (Complex* o = output)
            {
                fifo.Write(i, 3);
                fifo.Write(i + 3, 3);
                Assert.Equal(4, fifo.Length);
                fifo.Read(o, 4);
            }
            Assert.Equal(new Complex[] { 3, 4, 5, 6 }, output);
        }

        [Fact]
        public void BlockingReadWaitsForDataAndCloseReleasesIt()
        {
            var fifo = new FloatFifoStream(BlockMode.BlockingRead);
            var read = Task.Run(() =>
            {
                var buffer = new float[4];
                fixed (float* p = buffer)
                {
                    return fifo.Read(p, 4);
                }
            });
            // Still running after 200 ms shows the read is waiting on the empty FIFO.
            Assert.False(read.Wait(200));
            var one = 1f;
            // One sample releases a read that asked for 4; it returns 1 rather than waiting to
            // fill its buffer.
            fifo.Write(&one, 1);
            Assert.True(read.Wait(2000));
            Assert.Equal(1, read.Result);

            var blocked = Task.Run(() =>
            {
                var x = 0f;
                return fifo.Read(&x, 1);
            });
            Assert.False(blocked.Wait(200));
            // Close wakes the second waiting read, which then returns 0 samples.
            fifo.Close();
            Assert.True(blocked.Wait(2000));
            Assert.Equal(0, blocked.Result);
        }
    }
}
