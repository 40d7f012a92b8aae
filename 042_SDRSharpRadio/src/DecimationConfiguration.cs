/*
 * Holds a chain of decimation kernels and the overall ratio they apply together.
 */
namespace SDRSharp.Radio
{
    internal class DecimationConfiguration
    {
		public int Ratio
		{
			get
			{
				// Multiplies the stage ratios: 2 and 4 give 8, and an empty array gives 1.
				int num = 1;
				for (int i = 0; i < Kernels.Length; i++)
				{
					num *= Kernels[i].Ratio;
				}
				return num;
			}
		}

		public DecimationKernel[] Kernels { get; set; }
    }
}
