/*
 * Gives the base block processor a strided entry point: samples spaced step floats apart are
 * copied into a contiguous scratch array, processed there, and copied back. The two subclasses
 * only pass their settings to the base, and OverlapAddProcessor always uses an overlap of one
 * half.
 */
namespace SDRSharp.Radio
{
    /// <summary>
    /// The overlapped FFT block processor of OverlapMixProcessor, also for real samples taken
    /// step floats apart (step 2: one channel of interleaved stereo).
    /// </summary>
    public abstract unsafe class OverlapCrossfadeProcessor : OverlapMixProcessor
    {
        /// <summary>
        /// The scratch array grows only when a longer block arrives and is reused after that, so it
        /// never shrinks.
        /// </summary>
        private float[] _gather = new float[0];

        protected OverlapCrossfadeProcessor(int fftSize, float overlapRatio) : base(fftSize, overlapRatio)
        {
        }

        public void Process(float* buffer, int length, int step)
        {
            if (step == 1)
            {
                // With step 1 the samples are already contiguous, so the base processes the buffer
                // directly with no copying.
                Process(buffer, length);
                return;
            }
            if (_gather.Length < length)
            {
                _gather = new float[length];
            }
            fixed (float* gather = _gather)
            {
                for (var i = 0; i < length; i++)
                {
                    // For length 4 and step 2 this reads buffer[0], [2], [4] and [6].
                    gather[i] = buffer[i * step];
                }
                Process(gather, length);
                for (var i = 0; i < length; i++)
                {
                    // Results go back to the same strided slots, so the interleaved channel in
                    // between is left untouched.
                    buffer[i * step] = gather[i];
                }
            }
        }
    }

    public abstract class FftProcessor : OverlapCrossfadeProcessor
    {
        protected FftProcessor(int fftSize, float overlapRatio) : base(fftSize, overlapRatio)
        {
        }
    }

    /// <summary>
    /// Blocks overlapping by half.
    /// </summary>
    public abstract class OverlapAddProcessor : OverlapMixProcessor
    {
        protected OverlapAddProcessor(int fftSize) : base(fftSize, 0.5f)
        {
        }
    }
}
