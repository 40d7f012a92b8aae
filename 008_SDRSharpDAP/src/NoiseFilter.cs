/*
 * Shapes audio in the frequency domain: FftProcessor hands each FFT block to ProcessFft, which
 * measures the block's power. It then applies, in order, squelch, sideband inversion, de-emphasis
 * and a band-pass mask, each by scaling or swapping bins. A squelch gain of zero mutes the block
 * and skips the other stages. Enabling the inverter overwrites LowCutoff, HighCutoff and
 * BandPassEnabled, so from then on the band-pass follows the inverter.
 */
using SDRSharp.Radio;
using System;

namespace SDRSharp.DAP
{
    public class NoiseFilter : FftProcessor
    {
        private const int WindowSize = 8;
        private const int FftSize = 4096;
        private const float OverlapRatio = 0.2f;
        /// <summary>
        /// Half the default FFT size; the loops over i and length-1-i with i below this reach every
        /// bin only when length is 4096.
        /// </summary>
        private const int SmallLength = 2048;

        private readonly UnsafeBuffer _gainBuffer;
        private readonly unsafe float* _gainPtr;

        private readonly UnsafeBuffer _smoothedGainBuffer;
        private readonly unsafe float* _smoothedGainPtr;

        private readonly UnsafeBuffer _powerBuffer;
        private readonly unsafe float* _powerPtr;

        private readonly UnsafeBuffer _smoothedPowerBuffer;
        private readonly unsafe float* _smoothedPowerPtr;

        public float NoiseThreshold { get; set; }

        public bool SquelchEnabled { get; set; }

        public int InverterCenter { get; set; }

        public bool InverterEnabled { get; set; }

        public int InverterLowCutoff { get; set; }

        public bool BandPassEnabled { get; set; }

        public int LowCutoff { get; set; }

        public int HighCutoff { get; set; }

        public bool DeemphasisEnabled { get; set; }

        public float Max { get; set; }

        public float Min { get; set; }

        public unsafe NoiseFilter(int fftSize = FftSize)
            : base(fftSize, OverlapRatio)
        {
            _gainBuffer = UnsafeBuffer.Create(SmallLength, sizeof(float));
            _gainPtr = (float*)_gainBuffer;
            _smoothedGainBuffer = UnsafeBuffer.Create(SmallLength, sizeof(float));
            _smoothedGainPtr = (float*)_smoothedGainBuffer;
            _powerBuffer = UnsafeBuffer.Create(fftSize, sizeof(float));
            _powerPtr = (float*)_powerBuffer;
            // Holds the 32 smoothed power values that the squelch scans.
            _smoothedPowerBuffer = UnsafeBuffer.Create(32, sizeof(float));
            _smoothedPowerPtr = (float*)_smoothedPowerBuffer;
        }

        protected override unsafe void ProcessFft(Complex* buffer, int length)
        {
            *buffer = 0;
            // Zeroes the first and last bins before power is measured, so they neither count
            // toward the squelch nor pass to the output.
            buffer[length - 1] = 0;
            Fourier.SpectrumPower(buffer, _powerPtr, length, 0.0f);
            // Condenses the length-point power spectrum into the 32-entry smoothed buffer used for
            // the squelch decision.
            Fourier.SmoothCopy(_powerPtr, _smoothedPowerPtr, length / WindowSize, _smoothedPowerBuffer.Length, 1, 0);
            float agc = 1;
            if (SquelchEnabled)
            {
                // Because max starts at -120 and min at 0, Max is never below -120 and Min never
                // above 0; smoothed bin 0 is skipped.
                float max = -120;
                float min = 0;
                for (int i = 1; i < _smoothedPowerBuffer.Length; i++)
                {
                    max = Math.Max(max, _smoothedPowerPtr[i]);
                    min = Math.Min(min, _smoothedPowerPtr[i]);
                }
                Max = max;
                Min = min;
                // Example: smoothed levels from -80 to -50 give a spread of 30, so with
                // NoiseThreshold 10 the block passes and with 40 it is muted.
                if (max - min < NoiseThreshold)
                {
                    agc = 0;
                }
            }
            if (InverterEnabled && agc != 0)
            {
                // invert wanted portion of sideband
                for (int i = InverterLowCutoff; i < InverterCenter; i++)
                {
                    Complex temp = buffer[i];
                    // Example with length 4096, InverterCenter 2000 and InverterLowCutoff 0: i = 0
                    // swaps bin 0 with bin 96 and bin 4095 with bin 3999, mirroring the swap in
                    // both halves.
                    buffer[i] = buffer[length - InverterCenter * 2 + i];
                    buffer[length - InverterCenter * 2 + i] = temp;
                    temp = buffer[length - 1 - i];
                    buffer[length - 1 - i] = buffer[InverterCenter * 2 - 1 - i];
                    buffer[InverterCenter * 2 - 1 - i] = temp;
                }
                LowCutoff = InverterLowCutoff;
                // With cutoff 0 and center 2000 the band-pass becomes 0–4000, and it stays on
                // after the inverter is disabled.
                HighCutoff = InverterCenter * 2 - InverterLowCutoff;
                BandPassEnabled = true;
            }
            if (DeemphasisEnabled && agc != 0)
            {
                // decay sideband power over frequency
                float gain = 1;
                for (int i = 1; i < SmallLength; i++)
                {
                    float gainf = gain;
                    buffer[i] = buffer[i] * gainf;
                    buffer[length - 1 - i] = buffer[length - 1 - i] * gainf;
                    // Gain falls by 0.2% per bin, from 1 at bin 1 to about 0.017 at bin 2047.
                    gain *= 0.998F;
                }
            }
            if (BandPassEnabled && agc != 0)
            {
                // delete noise not in wanted bandwidth
                for (int i = 0; i < SmallLength; i++)
                {
                    if (i < LowCutoff || i > HighCutoff)
                    {
                        _gainPtr[i] = 0;
                    }
                    else
                    {
                        _gainPtr[i] = 1;
                    }
                }
                for (int i = 0; i < SmallLength; i++)
                {
                    float sum = 0;
                    int j;
                    // Eight taps from i-4 to i+3, with indices clamped at the ends. For example,
                    // LowCutoff 300 gives 0 at bin 296, 0.5 at bin 300 and 1 from bin 304, which
                    // softens the edge.
                    for (j = -4; j < 4; j++)
                    {
                        int idx = i + j;
                        if (idx >= SmallLength)
                        {
                            idx = SmallLength - 1;
                        }
                        if (idx < 0)
                        {
                            idx = 0;
                        }
                        sum += _gainPtr[idx];
                    }
                    float avg = sum / (float)WindowSize;
                    _smoothedGainPtr[i] = avg;
                }
            }
            for (int i = 0; i < SmallLength; i++)
            {
                // Runs even with every stage off: agc 0 silences every bin, and the smoothed mask
                // built for this block is applied only when BandPassEnabled.
                float gainf = agc;
                if (BandPassEnabled)
                {
                    gainf = gainf * _smoothedGainPtr[i];
                }
                buffer[i] = buffer[i] * gainf;
                buffer[length - 1 - i] = buffer[length - 1 - i] * gainf;
            }
        }
    }
}
