/*
 * Decimates complex samples as two float streams, real and imaginary, each through its own float
 * decimator; the real stream runs on a pool thread while the caller's thread handles the imaginary
 * one.
 */
namespace SDRSharp.Radio
{
    public sealed class ThreadedOptimalIQDecimator : IIQDecimator
    {
        private readonly OptimalFloatDecimator _rDecimator;
        private readonly OptimalFloatDecimator _iDecimator;
        private readonly SharpEvent _event = new SharpEvent(false);
        
        public ThreadedOptimalIQDecimator(int stageCount,
                                          bool highDynamicRange = true)
        {
            _rDecimator = new OptimalFloatDecimator(stageCount, highDynamicRange);
            _iDecimator = new OptimalFloatDecimator(stageCount, highDynamicRange);
        }
        
        #region IIQDecimator Members
        
        public unsafe void Process(Complex* buffer, int length)
        {
            var pBuffer = (float*) buffer;
            // Imaginary parts follow each real part by one float, so both decimators share the
            // interleaved buffer.
            var iBuffer = pBuffer + 1;
            DSPThreadPool.QueueUserWorkItem((state) =>
            {
               _rDecimator.ProcessInterleaved(pBuffer, length);
               _event.Set();
            });
            _iDecimator.ProcessInterleaved(iBuffer, length);
            // Blocks until the pool work signals, so the buffer is fully decimated on return.
            _event.WaitOne();
        }
        
        public int StageCount
        {
            get
            {
                return _rDecimator.StageCount;
            }
        }
        
        #endregion
    }
}
