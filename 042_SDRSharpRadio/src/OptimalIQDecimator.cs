/*
 * Same staged decimation as the float version but on complex samples, exposed through
 * IIQDecimator; the filter chain comes from the configuration for the stage count and
 * dynamic-range flag.
 */
namespace SDRSharp.Radio
{
    public sealed class OptimalIQDecimator : IIQDecimator
    {
        private readonly IQFirFilter[] _filters = new IQFirFilter[0];
        private readonly int _stageCount;
        
        public OptimalIQDecimator(int stageCount,
                                  bool highDynamicRange = true)
        {
            // Reported as given even if no configuration matched and no filters were built.
            _stageCount = stageCount;
            var config = OptimalDecimationConfigurator.FindConfiguration(stageCount, highDynamicRange);
            if (config != null)
            {
                _filters = new IQFirFilter[config.Kernels.Length];
                for (var i = 0; i < _filters.Length; i++)
                {
                    var kernel = config.Kernels[i];
                    _filters[i] = new IQFirFilter(kernel.Kernel, kernel.Ratio);
                }
            }
        }

        #region IIQDecimator Members
        
        public int StageCount
        {
            get
            {
                return _stageCount;
            }
        }

        public unsafe void Process(Complex* buffer, int length)
        {
            for (var i = 0; i < _filters.Length; i++)
            {
                _filters[i].Process(buffer, length);
                // The next stage receives the length divided by this stage's ratio; any remainder
                // is dropped.
                length /= _filters[i].DecimationRatio;
            }
        }
        
        #endregion
    }
}
