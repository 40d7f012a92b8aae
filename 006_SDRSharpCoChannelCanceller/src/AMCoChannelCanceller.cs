/*
 * Cancels an interfering AM signal in the frequency domain. For each pair of FFT bins mirrored
 * around DC, it keeps running averages of the two magnitudes and of their product. It then
 * subtracts from each bin the part that is correlated with its mirror. The averages in _mag and
 * _corr carry over from one FFT block to the next until Reset clears them.
 */
using System;
using SDRSharp.Radio;

namespace SDRSharp.CoChannelCanceller
{
    public unsafe class AMCoChannelCanceller : OverlapMixProcessor
    {
        #region Private Fields

        /// <summary>
        /// Smoothed magnitude per bin, indexed over the whole FFT.
        /// </summary>
        private UnsafeBuffer _mag;
        /// <summary>
        /// Smoothed product of bin i with bin length - i, indexed by i, so half the FFT size
        /// suffices.
        /// </summary>
        private UnsafeBuffer _corr;

        #endregion

        #region Public Properties

        public bool RemoveCarrier { get; set; }

        public int MaxIndex { get; set; }

        public float Sensitivity { get; set; }

        public float Integration { get; set; }

        public float AntiFading { get; set; }

        public bool AntiFadingEnabled { get; set; }

        #endregion

        #region Public Methods

        public AMCoChannelCanceller() : base(4096, 0.05f)
        {
            _mag = UnsafeBuffer.Create(FFTSize, sizeof(float));
            _corr = UnsafeBuffer.Create(FFTSize / 2, sizeof(Complex));
            MaxIndex = FFTSize / 2;
            Sensitivity = 3; // 3dB
            Integration = 5; // 2^5
            AntiFading = 0; // -infinite dB
        }

        /// <summary>
        /// AMCoChannelProcessor calls this after changing MaxIndex, so averages built for an old
        /// bin layout are not reused.
        /// </summary>
        public void Reset()
        {
            // Initialize autocorrelation buffer
            Utils.Memset(_mag, 0, _mag.Length * sizeof(float));
            Utils.Memset(_corr, 0, _corr.Length * sizeof(Complex));
        }
        #endregion

        #region Protected Methods

        #region Process FFT

        protected override unsafe void ProcessFft(Complex* buffer, int length)
        {
            // Initialize work pointers
            var mag = (float*)_mag;
            var corr = (Complex*)_corr;
            int start;
            // Bins from maxIndex up, and their mirrors, pass through unchanged; capping at length
            // / 2 - 1 keeps j and k from meeting.
            var maxIndex = Math.Min(length / 2 - 1, MaxIndex);
            var sense = Fourier.DecibelToRatio(Sensitivity);
            var antiFading = Fourier.DecibelToRatio(AntiFading);
            // Integration factor
            var beta = (float)(1.0 / (0.1 + Math.Pow(2, Integration)));

            if (RemoveCarrier)
            {
                // Equivalent to 5kHz at 192kS/s
                start = 3;
                // Bins 1 and 2 and their mirrors length - 1 and length - 2 are also zeroed, and
                // the loop below then starts at bin 3.
                buffer[0] = Complex.Zero;

                for (var i = 1; i < start; i++)
                {
                    var j = i;
                    var k = length - i;
                    buffer[j] = Complex.Zero;
                    buffer[k] = Complex.Zero;
                }
            }
            else
            {
                // Include DC
                start = 1;
            }

            for (var i = start; i < maxIndex; i++)
            {
                // Magnitude squared estimation
                int j = i;
                int k = length - i;
                var val_j = buffer[j];
                var val_k = buffer[k];
                // The offset keeps the averaged magnitudes above zero, so the ratios below never
                // divide by zero.
                var val_j_mag = val_j.Modulus() + 1E-14f;
                var val_k_mag = val_k.Modulus() + 1E-14f;
                mag[j] += beta * (val_j_mag - mag[j]);
                mag[k] += beta * (val_k_mag - mag[k]);
                val_j_mag = mag[j];
                val_k_mag = mag[k];

                // Autocorrelation
                corr[i] += beta * (val_j * val_k - corr[i]);

                //                
                // To cancel, you have to remove the complex amplitude/phase
                //                
               
                if (corr[i] == Complex.Zero)
                {
                    // A zero average, as from all-zero input, leaves the pair untouched and avoids
                    // normalising zero.
                    continue;
                }

                var norm = corr[i].Normalize();

				// Conjugating the mirror bin and rotating it by the averaged phase rebuilds the
				// mirror-symmetric part of the other bin, which is what gets subtracted.
				var iVal = val_k.Conjugate() * norm;
				var qVal = val_j.Conjugate() * norm;

				// Each estimate is rescaled to its target bin's magnitude unless the target is
				// more than sense times stronger. With a sense ratio of 3 and magnitudes 2 and 1,
				// iVal is doubled and qVal halved.
				if (val_k_mag * sense > val_j_mag)
                {
                    iVal *= val_j_mag / val_k_mag;
                }
                if (val_j_mag * sense > val_k_mag)
                {
                    qVal *= val_k_mag / val_j_mag;
                }

                val_j -= iVal;
                val_k -= qVal;

                // If one side's smoothed magnitude exceeds the other's by more than the antiFading
                // ratio, that side is replaced by the other side's conjugate times the ratio.
                // val_k_old keeps the second test on the original val_k.
                if (AntiFadingEnabled)
                {
                    var val_k_old = val_k;
                    if (val_k_mag > val_j_mag * antiFading)
                    {
                        val_k = val_j.Conjugate() * antiFading;
                    }
                    if (val_j_mag > val_k_mag * antiFading)
                    {
                        val_j = val_k_old.Conjugate() * antiFading;
                    }
                }

                buffer[j] = val_j;
                buffer[k] = val_k;

                
            }
        }
        #endregion
        #endregion
    }
}
