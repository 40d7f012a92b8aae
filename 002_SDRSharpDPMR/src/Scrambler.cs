namespace SDRSharp.DPMR
{
    /*
       Implements dpmr scrambler function.
     */
    internal class Scrambler
    {
        /// <summary>
        /// The register holds 31 bits. Each step shifts right, so bit 31 is always clear
        /// afterwards.
        /// </summary>
        private const int GEN_POLY_SZ = 31;           // scrambler register length
        private const uint GEN_POLY = 9;              // feedback taps mask
        private uint reg;                             // scrambler register

        public void Init(uint initVal)
        {
            reg = initVal;
        }

        /* Scrambling of sequence of bits using set multiplication operator.
           pIn - soft bit sequence for scrambling, pOut - output sbit sequence
         */
        public unsafe void MpyScrm(float *pOut, float *pIn, int seqSz)
        {
            // Continues from the current register, so splitting a sequence across calls gives the
            // same output as one call.
            for (int i = 0; i < seqSz; ++i)
            {
                *pOut++ = *pIn++ * Bit2sbit(GenBit());
            }
        }

        /* Scrambling of sequence of soft bits in place. */
        public unsafe void MpyScrm_p(float* pSbit, int seqSz)
        {
            for (int i = 0; i < seqSz; ++i)
            {
                *pSbit++ *= Bit2sbit(GenBit());
            }
        }

        /* Generates next bit of the scrambler sequence. */
        private uint GenBit()
        {
            // With reg = 1, this emits 1, parity(1 & 9) = 1 lands in bit 30, and reg becomes
            // 0x40000000. A zero register emits only zeros.
            uint bit = reg & 1;
            reg = (reg | GenPar(reg & GEN_POLY) << GEN_POLY_SZ) >> 1;

            return bit;
        }

        /* Converts 0 to 1.0 and any other value to -1.0 */
        private float Bit2sbit(uint bit)
        {
            // A 1 bit flips the sign, so scrambling again from the same Init value restores the
            // input.
            if (0 != bit) return -1.0f;

            return 1.0f;
        }

        private uint GenPar(uint a)
        {
            uint par = 0;
            while (a > 0)
            {
                par += a & 1;
                a >>= 1;
            }

            return par & 1;
        }
    }
}
