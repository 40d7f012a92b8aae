/*
 * Pairs one stage's decimation ratio with its float filter coefficients.
 */
namespace SDRSharp.Radio
{
	internal class DecimationKernel
	{
		public int Ratio { get; set; }

		public float[] Kernel { get; set; }
	}
}
