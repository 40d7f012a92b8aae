/*
 * Multiplies samples by a ±1 sequence drawn from two 31-bit shift registers. Init must run first
 * to seed them; each sample uses one bit, so successive calls continue the same sequence.
 */
namespace SDRSharp.APCO
{
    class Scrambler
    {
        //scrambler gen poly
        private const int GEN_POLY_SZ = 31;
        private const uint GEN_POLY_1 = 9; //b 0000 1001
        private const uint GEN_POLY_2 = 15;//b 0000 1111

        //initial val of reg1
        private const uint INIT_VAL_1 = 1;

        //regs
        private uint reg1;
        private uint reg2;

        public void Init(uint initVal2)
        {
            //init
            reg1 = INIT_VAL_1;
            reg2 = initVal2;
        }

        public unsafe void MpyScrm(float* pOut, float* pIn, int seqSz)
        {
            for (int i = 0; i < seqSz; i++)
                *pOut++ = *pIn++ * Bit2sbit(genBit());
        }

        public unsafe void MpyScrm_p(float* pSbit, int seqSz)
        {
            for (int i = 0; i < seqSz; i++)
            {
                double ps = (double)(*pSbit) * (double)Bit2sbit(genBit());
                *pSbit++ = (float)ps;
            }
        }

        private uint genBit()
        {
            // The output bit is the XOR of both low bits; after Init(4) it is (1 ^ 4) & 1 = 1,
            // which Bit2sbit turns into -1.
            uint ret = (reg1 ^ reg2) & 1;

            // The parity of the tapped bits is placed at bit 31 and the shift leaves it at bit 30;
            // from reg1 = 1, the parity of 1 & 9 is 1, which gives 0x40000000.
            reg1 = (reg1 | GenPar(reg1 & GEN_POLY_1) << GEN_POLY_SZ) >> 1;

            reg2 = (reg2 | GenPar(reg2 & GEN_POLY_2) << GEN_POLY_SZ) >> 1;
            return ret;
        }

        private float Bit2sbit(uint bit)
        {
            if (bit != 0)
                return -1.0f;
            return 1.0f;
        }

        private uint GenPar(uint a)
        {
            uint par = 0;
            for (; a > 0; a >>= 1)
                par += a & 1;
            return par & 1;
        }

    }
}
