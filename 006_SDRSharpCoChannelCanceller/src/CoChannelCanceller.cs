/*
 * Removes spectral content that is conjugate-symmetric around 0 Hz, working on FFT blocks supplied
 * by the OverlapMixProcessor base. For each pair of bins mirrored around 0 Hz, ProcessFft keeps
 * running averages of both magnitudes and of their product. It then subtracts from each bin an
 * estimate built from the other bin's conjugate. The co-channel processor sets MaxIndex and then
 * calls Reset to clear these averages.
 */
using System;
using SDRSharp.Radio;

namespace SDRSharp.CoChannelCanceller
{
    public unsafe class CoChannelCanceller : OverlapMixProcessor
    {
        public bool RemoveCarrier { get; set; }
        public int MaxIndex { get; set; }
        public float Sensitivity { get; set; }
        public float Integration { get; set; }

        private UnsafeBuffer _mag;
        /// <summary>
        /// Indexed by the lower bin only, so half the FFT size covers every pair the loop can
        /// reach.
        /// </summary>
        private UnsafeBuffer _corr;

        public CoChannelCanceller()
            : base(4096, 0.05f)
        {
            _mag = UnsafeBuffer.Create(FFTSize, sizeof(float));
            _corr = UnsafeBuffer.Create((int)(FFTSize * 0.5), sizeof(Complex));

            MaxIndex = FFTSize >> 1;
            Sensitivity = 3.0f;
            Integration = 5.0f;
        }

        public void Reset()
        {
            Utils.Memset(_mag, 0, _mag.Length * sizeof(float));
            Utils.Memset(_corr, 0, _corr.Length * sizeof(Complex));
        }

        protected override void ProcessFft(Complex* buffer, int length)
        {
            var mag = (float*)_mag;
            var corr = (Complex*)_corr;

            var max = Math.Min(length / 2 - 1, MaxIndex);
            var sense = Fourier.DecibelToRatio(Sensitivity);
            // Integration 5 gives 1 / (0.1 + 32) ≈ 0.031 per block, so larger values average over
            // more blocks.
            var coef = (float)(1.0 / (0.1 + Math.Pow(2, Integration)));
            var min = 1;

            // Zeroes the 0 Hz bin and the two bins on each side of it, and starts the pair loop
            // past them.
            if (RemoveCarrier)
            {
                min = 3;
                buffer[0] = 0;
                for (var i = 1; i < min; i++)
                {
                    buffer[i] = 0;
                    buffer[length - i] = 0;
                }
            }

            for (var i = min; i < max; i++)
            {
                int i1 = i, i2 = length - i;

                var z1 = buffer[i1];
                var z2 = buffer[i2];

                // The tiny offset keeps the averaged magnitudes above zero, so the ratios below
                // never divide by zero.
                var m1 = z1.Modulus() + 1e-14f;
                var m2 = z2.Modulus() + 1e-14f;
                mag[i1] += coef * (m1 - mag[i1]);
                mag[i2] += coef * (m2 - mag[i2]);
                m1 = mag[i1];
                m2 = mag[i2];

                // For conjugate-symmetric content the phase of this product is steady, and its
                // unit-length average rotates each mirror estimate onto its own bin.
                corr[i] += coef * (z1 * z2 - corr[i]);
                var c = corr[i].Normalize();
                var u1 = z2.Conjugate() * c;
                var u2 = z1.Conjugate() * c;

                // Unless the mirror bin is weaker by more than the sensitivity ratio, its estimate
                // is scaled to this bin's own averaged magnitude.
                if (m2 * sense > m1)
                    u1 *= m1 / m2;
                if (m1 * sense > m2)
                    u2 *= m2 / m1;

                buffer[i1] -= u1;
                buffer[i2] -= u2;
            }
        }
    }
}
