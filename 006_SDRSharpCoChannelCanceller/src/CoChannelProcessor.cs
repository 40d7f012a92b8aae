/*
 * Locks a PLL onto a carrier at the co-channel offset and mixes the IQ block so that carrier sits
 * at 0 Hz. While the PLL is locked, it runs the FFT canceller there, shifts back and applies the
 * IF offset. Setters only flag a rebuild, and the next Process call recomputes gains, filter and
 * bin limit from the sample rate, so SampleRate must be set before blocks arrive. The PLL tracks a
 * filtered copy of the block while the block itself is delayed to line up with the oscillator.
 */
using System;
using SDRSharp.Radio;

namespace SDRSharp.CoChannelCanceller
{
    public class CoChannelProcessor : IIQProcessor
    {
        #region PLL parameters
        const double Zeta = 0.707;                      // PLL damping factor 
        const double PllBandwidth = 20;                 // PLL half bandwidth in hertz
        const double PllRange = 500;                    // PLL search range in hertz
        const double PllLockTime = 0.5;                 // time constant for lock detect filter in seconds
        const double PllLockThreshold = 0.5;            // PLL frequency lock threshold in radians per sample
        const int PllDelay = 1;                         // delay for local oscillator output in samples
        #endregion

        const int FilterOrder = 511;
        const double DefaultChannelBandwidth = 12000;

        private readonly CoChannelCanceller _coChannelCanceller;
        /// <summary>
        /// Delays the oscillator by the canceller's own latency, so the shift back matches the
        /// samples the canceller returns.
        /// </summary>
        private readonly ComplexDelay _cccDelay;

        private double _sampleRate;
        private double _coChannelOffset;
        private double _ifOffset;

        private double _freq;
        private double _freq_min;
        private double _freq_max;
        private double _phase;
        private double _alpha;
        private double _beta;
        private double _errAlpha;

        private double _coChannelBandwidth = DefaultChannelBandwidth;

        /// <summary>
        /// Running mean of the absolute phase error in radians; starting at 1.0 keeps IsLocked
        /// false until it decays below 0.5.
        /// </summary>
        private double _errAvg = 1.0;
        private bool _enabled;

        private FrequencyTranslator _translator;
        private bool _rebuildNeeded = true;

        private UnsafeBuffer _oscBuffer;
        private UnsafeBuffer _workBuffer;

        private ComplexFilter _filter;
        private ComplexDelay _filterDelay;

        public double SampleRate
        {
            get { return _sampleRate; }
            set
            {
                _sampleRate = value;
                _rebuildNeeded = true;
            }
        }

        public double IFOffset
        {
            get { return _ifOffset; }
            set {
                _ifOffset = value;
                _rebuildNeeded = true;
            }
        }

        public double CoChannelOffset
        {
            get { return _coChannelOffset; }
            set
            {
                _coChannelOffset = value;
                _rebuildNeeded = true;
            }
        }

        public double CoChannelBandwidth
        {
            get { return _coChannelBandwidth; }
            set
            {
                _coChannelBandwidth = value;
                _rebuildNeeded = true;
            }
        }

        public bool RemoveCarrier
        {
            get { return _coChannelCanceller.RemoveCarrier; }
            set { _coChannelCanceller.RemoveCarrier = value; }
        }

        public float Sensitivity
        {
            get { return _coChannelCanceller.Sensitivity; }
            set { _coChannelCanceller.Sensitivity = value; }
        }

        public float Integration
        {
            get { return _coChannelCanceller.Integration; }
            set { _coChannelCanceller.Integration = value; }
        }



        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                _enabled = value;
                _rebuildNeeded = true;
            }
        }

        public bool IsLocked
        {
            get { return (_errAvg < PllLockThreshold); }
        }

        public CoChannelProcessor()
        {
            _coChannelCanceller = new CoChannelCanceller();
            _cccDelay = new ComplexDelay(_coChannelCanceller.Delay);
        }

        public void Reset()
        {
            _rebuildNeeded = true;
        }

        #region IIQProcessor Members

        public unsafe void Process(Complex* buffer, int length)
        {
            if (_rebuildNeeded)
            {
                var pi2 = 2.0 * Math.PI;
                // Radians per sample: an offset of -1000 Hz at 48 kHz gives 1000·2π/48000 ≈ 0.131,
                // clamped to 0.065…0.196 by the ±500 Hz range.
                _freq = -_coChannelOffset * pi2 / _sampleRate;
                _freq_min = (-_coChannelOffset - PllRange) * pi2 / _sampleRate;
                _freq_max = (-_coChannelOffset + PllRange) * pi2 / _sampleRate;
                // At 48 kHz this gives _alpha ≈ 0.0037 and _beta = alpha²/(4ζ²) ≈ 6.9e-6.
                _alpha = 2.0 * Zeta * PllBandwidth * pi2 / _sampleRate;
                _beta = _alpha * _alpha / (4.0 * Zeta * Zeta);
                // About 1/24000 at 48 kHz, giving the lock detector its 0.5 s time constant.
                _errAlpha = 1.0 - Math.Exp(-1.0 / (_sampleRate * PllLockTime));
                _errAvg = 1.0;

                _translator = new FrequencyTranslator(_sampleRate);
                _translator.Frequency = -_ifOffset;

                _phase = 0.0;
                // This filter only feeds the PLL; the signal path gets a matching delay plus
                // PllDelay instead.
                _filter = new ComplexFilter(FilterBuilder.MakeComplexKernel(_sampleRate, FilterOrder, PllRange, _coChannelOffset, WindowType.Youssef));
                _filterDelay = new ComplexDelay(_filter.Delay + PllDelay);

                // Half the bandwidth in FFT bins: 0.5·12000·4096/48000 = 512 at 48 kHz.
                _coChannelCanceller.MaxIndex = (int)(0.5 * _coChannelBandwidth * _coChannelCanceller.FFTSize / _sampleRate);
                _coChannelCanceller.Reset();
                _rebuildNeeded = false;
            }

            if (_oscBuffer == null || _oscBuffer.Length != length)
            {
                _oscBuffer = UnsafeBuffer.Create(length, sizeof(Complex));
            }

            if (_workBuffer == null || _workBuffer.Length != length)
            {
                _workBuffer = UnsafeBuffer.Create(length, sizeof(Complex));
            }

            var osc = (Complex*)_oscBuffer;
            var work = (Complex*)_workBuffer;

            // The PLL tracks a filtered copy, so the output path is not band-limited by this
            // filter.
            Utils.Memcpy(work, buffer, length * sizeof(Complex));
            _filter.Process(work, length);

            for (var i = 0; i < length; i++)
            {
                var lo = Complex.FromAngle(_phase);
                // Each mixed sample's oscillator value is kept so the mix can be undone later.
                buffer[i] = _filterDelay.Push(buffer[i]) * lo;
                osc[i] = lo;

                // The angle of the mixed, filtered carrier; driving it to zero holds the carrier
                // at 0 Hz.
                var err = -(work[i] * lo).ArgumentDouble();
                _freq += _beta * err;

                // Limit PLL range
                if (_freq < _freq_min)
                    _freq = _freq_min;
                else if (_freq > _freq_max)
                    _freq = _freq_max;

                // _freq carries the integral term, and _alpha·err adds a direct phase correction;
                // % on doubles keeps the sign, so phase stays within ±2π.
                _phase += _freq + _alpha * err;
                _phase %= 2.0 * Math.PI;

                _errAvg += _errAlpha * (Math.Abs(err) - _errAvg);
            }

            if (IsLocked)
            {
                _coChannelCanceller.Process(buffer, length);

                for (int i = 0; i < length; i++)
                {
                    // Undoes the mix with the oscillator delayed by the canceller's latency, then
                    // the translator shifts by -IFOffset.
                    buffer[i] *= _cccDelay.Push(osc[i].Conjugate());
                }
                _translator.Process(buffer, length);
            }
            else
            {
                // In case PLL isn't locked, just shift down co-channel region.
                for (int i = 0; i < length; i++)
                {
                    // Each sample is multiplied by the conjugate of the same oscillator value it
                    // was mixed with, so the translator is not applied.
                    buffer[i] *= osc[i].Conjugate();
                }
            }
        }
        #endregion
    }
}
