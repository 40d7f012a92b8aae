/*
 * Cleans audio in the frequency domain: the base processor hands each FFT frame to ProcessFft,
 * which edits the spectrum in place. Each frame, the spread of a 32-point smoothed power spectrum
 * decides squelch. Then optional steps swap bands around InverterCenter, apply a falling
 * deemphasis slope and build a smoothed band-pass mask. A final pass scales each bin and its
 * mirror by the squelch level and mask. Enabling the inverter overwrites LowCutoff, HighCutoff and
 * BandPassEnabled, so those values remain after it is switched off.
 */
using System;
using System.Linq;
using SDRSharp.Radio;

namespace SDRSharp.DAP
{
    public unsafe class NoiseFilter : OverlapCrossfadeProcessor
    {
        private const Int32 WindowSize = 8;
        private const Int32 FftSize = 4096;
        private const Single OverlapRatio = 0.10f;
        /// <summary>
        /// Half-spectrum bin count, fixed at 2048 from the default size rather than from the
        /// constructor's fftSize.
        /// </summary>
        private const Int32 SmallLength = FftSize / 2;

        /// <summary>
        /// Raw 0/1 band-pass mask per half-spectrum bin, rebuilt each frame before being smoothed
        /// into _smoothedGainBuffer.
        /// </summary>
        private readonly UnsafeBuffer _gainBuffer;
        private readonly Single* _gainPtr;

        private readonly UnsafeBuffer _smoothedGainBuffer;
        private readonly Single* _smoothedGainPtr;

        private readonly UnsafeBuffer _powerBuffer;
        private readonly Single* _powerPtr;

        private readonly UnsafeBuffer _smoothedPowerBuffer;
        private readonly Single* _smoothedPowerPtr;

        public Single NoiseThreshold { get; set; }
        public Boolean SquelchEnabled { get; set; }
        public Int32 InverterCenter { get; set; }
        public Boolean InverterEnabled { get; set; }
        public Int32 InverterLowCutoff { get; set; }
        public Boolean BandPassEnabled { get; set; }
        public Int32 LowCutoff { get; set; }
        public Int32 HighCutoff { get; set; }
        public Boolean DeemphasisEnabled { get; set; }
        /// <summary>
        /// Updated only while squelch is enabled, exposing the last measured power range.
        /// </summary>
        public Single Max { get; set; }
        public Single Min { get; set; }

        public NoiseFilter(Int32 fftSize = FftSize)
            : base(fftSize, OverlapRatio)
        {
            _gainBuffer = UnsafeBuffer.Create(SmallLength, sizeof(Single));
            _gainPtr = (Single*)_gainBuffer;

            _smoothedGainBuffer = UnsafeBuffer.Create(SmallLength, sizeof(Single));
            _smoothedGainPtr = (Single*)_smoothedGainBuffer;

            _powerBuffer = UnsafeBuffer.Create(fftSize, sizeof(Single));
            _powerPtr = (Single*)_powerBuffer;

            // Power is reduced to 32 coarse points for the squelch measurement.
            _smoothedPowerBuffer = UnsafeBuffer.Create(32, sizeof(Single));
            _smoothedPowerPtr = (Single*)_smoothedPowerBuffer;
        }

        protected override void ProcessFft(Complex* buffer, Int32 length)
        {
            // Zeroing the end bins keeps them out of both the power measurement and the output.
            buffer[0] = 0;
            buffer[length - 1] = 0;
      
            Fourier.SpectrumPower(buffer, _powerPtr, length, 0.0f);
            Fourier.SmoothCopy(_powerPtr, _smoothedPowerPtr, length / 8, _smoothedPowerBuffer.Length, 1, 0);

            var squelchLevel = 1f;

            if (SquelchEnabled)
            {
                // Max starts at -120 and min at 0, so these act as floors when every value lies on
                // one side of them.
                var maxSquelch = -120.0f;
                var minSquelch = 0.0f;

                // Entry 0 is skipped, so the lowest coarse point never affects squelch.
                for (var j = 1; j < _smoothedPowerBuffer.Length; j++)
                {
                    maxSquelch = Math.Max(maxSquelch, _smoothedPowerPtr[j]);
                    minSquelch = Math.Min(minSquelch, _smoothedPowerPtr[j]);
                }

                Max = maxSquelch;
                Min = minSquelch;

                // A flat spectrum, e.g. max -60 and min -70 giving 10 against a threshold of 15,
                // counts as noise and mutes the frame.
                if ((maxSquelch - minSquelch) < NoiseThreshold)
                {
                    squelchLevel = 0f;
                }
            }

            if (InverterEnabled && squelchLevel != 0f)
            {
                // Each bin in [InverterLowCutoff, InverterCenter) trades places with the bin
                // offset by length - 2*InverterCenter, and the mirrored half is swapped the same
                // way.
                for (var i = InverterLowCutoff; i < InverterCenter; i++)
                {
                    var t = buffer[i];
                    buffer[i] = buffer[length - InverterCenter * 2 + i];
                    buffer[length - InverterCenter * 2 + i] = t;

                    t = buffer[length - 1 - i];
                    buffer[length - 1 - i] = buffer[InverterCenter * 2 - 1 - i];
                    buffer[InverterCenter * 2 - 1 - i] = t;
                }

                // The swapped band spans low to 2*center - low, e.g. center 100 and low 10 give
                // 10..190; band-pass is forced on to cut everything outside it.
                LowCutoff = InverterLowCutoff;
                HighCutoff = InverterCenter * 2 - InverterLowCutoff;
                BandPassEnabled = true;
            }

            if (DeemphasisEnabled && squelchLevel != 0f)
            {
                var attenuation = 1f;
                // Gain falls 0.2 percent per bin from 1 at bin 1, reaching about 0.5 near bin 347.
                for (var j = 1; j < SmallLength; j++)
                {
                    var fftGain = attenuation;
                    buffer[j] *= fftGain;
                    buffer[length - 1 - j] *= fftGain;
                    attenuation *= 0.998f;
                }
            }

            if (BandPassEnabled && squelchLevel != 0f)
            {
                for (var j = 0; j < SmallLength; j++)
                {
                    if (j < LowCutoff || j > HighCutoff)
                    {
                        _gainPtr[j] = 0;
                    }
                    else
                    {
                        _gainPtr[j] = 1;
                    }
                }

                for (var j = 0; j < SmallLength; j++)
                {
                    var sum = 0f;
                    // Eight-tap box average over j-4..j+3 with indices clamped to the ends turns
                    // hard edges into ramps: with LowCutoff 10, bin 7 gets 1/8, bin 10 gets 1/2
                    // and bin 14 reaches 1.
                    for (var k = -WindowSize / 2; k < WindowSize / 2; k++)
                    {
                        var index = j + k;
                        if (index >= SmallLength)
                        {
                            index = SmallLength - 1;
                        }
                        if (index < 0)
                        {
                            index = 0;
                        }
                        sum += _gainPtr[index];
                    }

                    var value = sum / WindowSize;
                    _smoothedGainPtr[j] = value;
                }
            }

            // Runs even when squelched: a zero level silences every bin of a full-size frame, also
            // cancelling any mask left over from an earlier frame.
            for (var j = 0; j < SmallLength; j++)
            {
                var fftGain = (Single)squelchLevel;
                if (BandPassEnabled)
                {
                    fftGain *= _smoothedGainPtr[j];
                }
                buffer[j] *= fftGain;
                // length - 1 - j pairs each bin with its mirror in the upper half, so both halves
                // get the same gain.
                buffer[length - 1 - j] *= fftGain;
            }
        }
    }
}
