/*
 * Tracks the carrier of an interfering AM station with a phase-locked loop and cancels that
 * station from each IQ block. Process first rebuilds the loop limits, the band-pass filter and the
 * translator when a setter has set _rebuildNeeded. It then steers the loop from a filtered copy,
 * while a delayed raw copy is mixed by the loop oscillator so the tracked carrier lands at DC.
 * When the loop is locked, AMCoChannelCanceller processes that mixed copy, the stored oscillator
 * values undo the mix, and the result is shifted by -IFOffset into the caller's buffer.
 */
using System;
using SDRSharp.Radio;
namespace SDRSharp.CoChannelCanceller
{
    public unsafe class AMCoChannelProcessor : IIQProcessor, IExtendedCoChannelProcessor
    {
        #region Private Constants
        const double Zeta                  = 0.707;     // PLL damping factor
        const double PllBandwidth          = 20.0;      // Loop BW in Hz
        /// <summary>
        /// Limits how far the loop frequency may move from -CoChannelOffset; also passed to the
        /// band-pass kernel.
        /// </summary>
        const double PllRange              = 500.0;      // Tuning range in Hz
        const double PllLockTime           = 0.5;       // Time in seconds to lock onto co-channel
        /// <summary>
        /// Lock needs the mean absolute phase error per sample over a block to be below this many
        /// radians.
        /// </summary>
        const double PllLockThreshold      = 1.0;       // Max load
        const double DefaultChannelBandwidth = 12000;   // Default signal bandwidth in Hz
        const int    FilterOrder           = 511;
        #endregion

        #region Private Fields
        /// <summary>
        /// Its Delay sets the length of _cccDelay, which is created once in the constructor and not
        /// rebuilt.
        /// </summary>
        private AMCoChannelCanceller _coChannelCanceller;
        private FrequencyTranslator  _translator;
        /// <summary>
        /// Oscillator value for each sample of the current block, kept so the mix can be undone
        /// after cancellation.
        /// </summary>
        private UnsafeBuffer         _oscBuffer;
        /// <summary>
        /// First the filtered copy that steers the loop, then overwritten with the mixed raw signal
        /// fed to the canceller.
        /// </summary>
        private UnsafeBuffer         _workBuffer;

        private ComplexFilter        _filter;
        private ComplexDelay         _filterDelay;
        /// <summary>
        /// Delays the conjugated oscillator by the canceller's latency, so each output sample is
        /// unmixed with the value that mixed it.
        /// </summary>
        private ComplexDelay         _cccDelay;

        private double _sampleRate;
        private double _coChannelOffset;
        private double _ifOffset;
        private double _freq;
        private double _freq_min;
        private double _freq_max;
        /// <summary>
        /// Carried across blocks so the oscillator stays continuous between calls.
        /// </summary>
        private double _phase;
        private double _alpha;
        private double _beta;
        private double _errAlpha;
        private bool   _isLocked;
        private bool   _enabled;
        private double _coChannelBandwidth = DefaultChannelBandwidth;
        /// <summary>
        /// Starts true so the first Process call builds the chains before using them.
        /// </summary>
        private bool   _rebuildNeeded = true;
        #endregion

        #region Public Methods
        public AMCoChannelProcessor()
        {
            _coChannelCanceller = new AMCoChannelCanceller();
            _cccDelay = new ComplexDelay(_coChannelCanceller.Delay);
        }

        /// <summary>
        /// The next Process call rebuilds everything, and IsLocked stays false until a later block
        /// passes the lock test.
        /// </summary>
        public void Reset()
        {
            _rebuildNeeded = true;
            _isLocked = false;
        }

        public void Process(Complex* buffer, int length)
        {
            #region Rebuild DSP chains

            // Cleared as it is read, so a change made while this block runs rebuilds the next one.
            var rebuilt = _rebuildNeeded;
            if (rebuilt)
            {
                _rebuildNeeded = false;
                // scale turns Hz into radians per sample. At 48 kHz with a 1000 Hz offset, _freq
                // starts near -0.131 and is clamped between about -0.196 and -0.065 (offset ± 500
                // Hz).
                var scale = 2.0 * Math.PI / _sampleRate;
                _freq     = -_coChannelOffset * scale;
                _freq_min = (-_coChannelOffset - PllRange) * scale;
                _freq_max = (-_coChannelOffset + PllRange) * scale;
                // Proportional and integral loop gains; at 48 kHz, alpha = 2 * 0.707 * 20 * scale
                // ≈ 0.0037 and beta ≈ 6.9e-6.
                _alpha    = 2.0 * Zeta * PllBandwidth * scale;
                _beta     = _alpha * _alpha / (4.0 * Zeta * Zeta);
                _errAlpha = 1.0 - Math.Exp(-1.0 / (_sampleRate * PllLockTime));

                _translator = new FrequencyTranslator(_sampleRate);
                _translator.Frequency = -_ifOffset;

                _phase = 0.0;

                // The kernel is built from PllRange and the co-channel offset. _filterDelay holds
                // raw samples back by the filter latency so both paths line up.
                _filter = new ComplexFilter(FilterBuilder.MakeComplexKernel(_sampleRate, FilterOrder, PllRange, _coChannelOffset, WindowType.Youssef));
                _filterDelay = new ComplexDelay(_filter.Delay);
                // Half the channel bandwidth on each side of DC, in bins; with a 4096-point FFT at
                // 48 kHz, 0.5 * 12000 * 4096 / 48000 = 512.
                _coChannelCanceller.MaxIndex = (int)(0.5 * _coChannelBandwidth * _coChannelCanceller.FFTSize / _sampleRate);
                _coChannelCanceller.Reset();

                _isLocked = false;
            }

            #endregion

            // Scratch buffers are reallocated only when the block length changes.
            if (_oscBuffer == null || _oscBuffer.Length != length)
            {
                _oscBuffer = UnsafeBuffer.Create(length, sizeof(Complex));
            }

            if (_workBuffer == null || _workBuffer.Length != length)
            {
                _workBuffer = UnsafeBuffer.Create(length, sizeof(Complex));
            }

            var oscPtr = (Complex*)_oscBuffer;
            var workPtr = (Complex*)_workBuffer;

            // The caller's buffer stays raw until the locked branch writes back into it.
            Utils.Memcpy(workPtr, buffer, length * sizeof(Complex));
            
            // Filter the buffer, and leave the original buffer for further processing
            _filter.Process(workPtr, length);

            // Get the local NCO phase
            var osc = Complex.FromAngle(_phase);

            double phaseError = 0.0;

            #region Main processing loop

            for (var i = 0; i < length; i++)
            {
                // Phase error detection
                var e = -(workPtr[i] * osc).ArgumentDouble();
                phaseError += Math.Abs(e);

                // PPL
                _freq += _beta * e;
                // Clamping keeps the integrated frequency inside the window computed in the
                // rebuild.
                if (_freq < _freq_min)
                {
                    _freq = _freq_min;
                }
                else if (_freq > _freq_max)
                {
                    _freq = _freq_max;
                }
                // C# % keeps the dividend's sign, so the phase stays within (-2π, 2π) rather than
                // growing without bound.
                _phase = (_phase + _freq + _alpha * e) % (2.0 * Math.PI);

                // Create local carrier
                osc = Complex.FromAngle(_phase);

                // Save it for later use
                oscPtr[i] = osc;

                // Delay the original signal and create a co-channel signal
                workPtr[i] = _filterDelay.Push(buffer[i]) * osc;

            }

            #endregion

            // Check the PLL state
            _isLocked = phaseError > 0.0 && phaseError < PllLockThreshold * length;

            // The block that performed a rebuild is never cancelled. A phase error sum of exactly
            // zero, as from an all-zero block, counts as unlocked. When this branch is skipped,
            // the buffer returns undelayed, while processed blocks carry the filter and canceller
            // latencies.
            if (_isLocked && !rebuilt)
            {
                // Anti-fading is used only when CoChannelOffset is zero.
                _coChannelCanceller.AntiFadingEnabled = _coChannelOffset == 0;
                _coChannelCanceller.Process(workPtr, length);

                for (var i = 0; i < length; i++)
                {
                    // Multiplying by the delayed conjugate oscillator restores the original
                    // frequency placement after cancellation.
                    buffer[i] = workPtr[i] * _cccDelay.Push(oscPtr[i].Conjugate());
                }
                // Shifts by -IFOffset, set on the translator during the rebuild.
                _translator.Process(buffer, length);
            }
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// This setter and the other chain setters only set _rebuildNeeded; the work happens at the
        /// start of the next Process call.
        /// </summary>
        public double SampleRate
        {
            get { return _sampleRate; }
            set
            {
                _sampleRate    = value;
                _rebuildNeeded = true;
            }
        }

        public double IFOffset
        {
            get { return _ifOffset; }
            set
            {
                _ifOffset      = value;
                _rebuildNeeded = true;
            }
        }

        public double CoChannelOffset
        {
            get { return _coChannelOffset; }
            set
            {
                _coChannelOffset = value;
                _rebuildNeeded   = true;
            }
        }

        public double CoChannelBandwidth
        {
            get { return _coChannelBandwidth; }
            set
            {
                _coChannelBandwidth = value;
                _rebuildNeeded      = true;
            }
        }

        /// <summary>
        /// The pass-through properties reach the canceller directly and take effect without a
        /// rebuild.
        /// </summary>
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

        /// <summary>
        /// Changing it forces a rebuild like the chain settings do.
        /// </summary>
        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                _enabled       = value;
                _rebuildNeeded = true;
            }
        }

        /// <summary>
        /// Result of the most recent block's lock test.
        /// </summary>
        public bool IsLocked
        {
            get { return _isLocked; }
        }

        public float AntiFading
        {
            get { return _coChannelCanceller.AntiFading; }
            set { _coChannelCanceller.AntiFading = value; }
        }
        #endregion
    }
}
