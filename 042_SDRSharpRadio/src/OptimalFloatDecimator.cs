/*
 * Builds a chain of FIR decimating filters from a configuration chosen by stage count and
 * dynamic-range flag, then runs a float buffer through them in order, each stage working on the
 * length the previous one left.
 */
namespace SDRSharp.Radio
{
    public sealed class OptimalFloatDecimator
    {
        private readonly int _stageCount;
        /// <summary>
        /// Stays empty when no configuration is found, so both Process methods then leave the
        /// buffer untouched.
        /// </summary>
        private readonly FirFilter[] _filters = new FirFilter[0];
        
        public OptimalFloatDecimator(int stageCount,
                                     bool highDynamicRange)
        {
            _stageCount = stageCount;
            var config = OptimalDecimationConfigurator.FindConfiguration(stageCount, highDynamicRange);
            if (config != null)
            {
                _filters = new FirFilter[config.Kernels.Length];
                for (var i = 0; i < _filters.Length; i++)
                {
                    var kernel = config.Kernels[i];
                    _filters[i] = new FirFilter(kernel.Kernel, kernel.Ratio);
                }
            }
        }

        #region Public methods

        public int StageCount
        {
            get
            {
                return _stageCount;
            }
        }

        public unsafe void Process(float* buffer, int length)
        {
            for (var i = 0; i < _filters.Length; i++)
            {
                _filters[i].Process(buffer, length);
                // Integer division: with length 4096 and ratios 2 then 4, stages see 4096 and 2048
                // samples, ending at 512.
                length /= _filters[i].DecimationRatio;
            }
        }

        public unsafe void ProcessInterleaved(float* buffer, int length)
        {
            for (var i = 0; i < _filters.Length; i++)
            {
                _filters[i].ProcessInterleaved(buffer, length);
                length /= _filters[i].DecimationRatio;
            }
        }
        #endregion
    }
}
