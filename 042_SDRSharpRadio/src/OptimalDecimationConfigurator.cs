namespace SDRSharp.Radio
{
    /// <summary>
    /// Builds the stages of a decimation by two to the power stageCount: one half-band low-pass
    /// each, longer for a high dynamic range.
    /// </summary>
    internal static class OptimalDecimationConfigurator
    {
        private const int ShortKernel = 31;
        private const int LongKernel = 63;

        /// <summary>
        /// Null for a negative stage count.
        /// </summary>
        public static DecimationConfiguration FindConfiguration(int stageCount, bool highDynamicRange)
        {
            if (stageCount < 0)
            {
                return null;
            }
            var kernels = new DecimationKernel[stageCount];
            for (var i = 0; i < stageCount; i++)
            {
                kernels[i] = new DecimationKernel
                {
                    Ratio = 2,
                    Kernel = FilterBuilder.MakeLowPassKernel(1.0, highDynamicRange ? LongKernel : ShortKernel, 0.22, WindowType.BlackmanHarris4)
                };
            }
            return new DecimationConfiguration { Kernels = kernels };
        }
    }
}
