/*
 * Removes an interfering signal by locking a phase-locked loop onto a band-passed copy of each IQ
 * block, then subtracting a reconstruction of the tracked component from the delayed raw signal.
 * Process rebuilds the frequency window, the filter, the matching delay and the translator when a
 * setter has set _rebuildNeeded. It recomputes the loop gains from Sensitivity on every call and
 * then runs the loop sample by sample. The caller's buffer is replaced and shifted by -IFOffset
 * only when the block passes the lock test and was not the rebuild block.
 */
using System;

using SDRSharp.Radio;

namespace SDRSharp.CoChannelCanceller
{
    public unsafe class FMCoChannelProcessor : IIQProcessor, ICoChannelProcessor
    {
        #region Private Constants
        const double Zeta = 0.707;                       // PLL damping factor
        const double PllBandwidthFactor = 0.20;          // 20% of Channel BW
        const double PllLockTime = 0.5;                  // Time in seconds to lock onto co-channel
        /// <summary>
        /// Mean absolute phase error per sample, in radians, below which the loop counts as locked.
        /// </summary>
        const double PllLockThreshold = 0.8;
        const double DefaultChannelBandwidth = 150e3;    // Default signal bandwidth in Hz
        const int    FilterOrder = 63;
        #endregion

        #region Private Fields
        private FrequencyTranslator _translator;
        /// <summary>
        /// First the filtered copy that steers the loop, then overwritten with the component to
        /// subtract.
        /// </summary>
        UnsafeBuffer _workBuffer;

        ComplexFilter _preFilter;
        /// <summary>
        /// Holds raw samples back by the filter latency so the subtraction lines up with the
        /// filtered path.
        /// </summary>
        ComplexDelay _processingDelay;

        double _sampleRate, _coChannelOffset, _ifOffset;
        double _freq;
        double _freq_min;
        double _freq_max;
        /// <summary>
        /// Carried across blocks so the oscillator stays continuous.
        /// </summary>
        double _phase;
        double _alpha;
        double _beta;
        double _errAlpha;

        double _coChannelBandwidth = DefaultChannelBandwidth;

        bool   _isLocked;
        bool   _enabled;
        /// <summary>
        /// Starts true so the first Process call builds the chains before use.
        /// </summary>
        bool   _rebuildNeeded = true;
        #endregion

        #region Public Methods
        public FMCoChannelProcessor()
        {
        }

        /// <summary>
        /// The next Process call rebuilds the chains and resets the phase, and IsLocked stays false
        /// until a later block passes the test.
        /// </summary>
        public void Reset()
        {
            _rebuildNeeded = true;
            _isLocked = false;
        }

        public void Process(Complex* buffer, int length)
        {
            // Radians per sample per Hz, used both by the rebuild and by the gains below.
            var scale = 2.0 * Math.PI / _sampleRate;

            #region Rebuild DSP chains

            // Cleared as it is read, so a change made while this block runs rebuilds the next one.
            var rebuilt = _rebuildNeeded;
            if (rebuilt)
            {
                _rebuildNeeded = false;
                _freq     = -_coChannelOffset * scale;
                // The loop may move over the whole channel bandwidth centred on -CoChannelOffset;
                // with 150 kHz that is ±75 kHz.
                _freq_min = (-_coChannelOffset - _coChannelBandwidth / 2) * scale;
                _freq_max = (-_coChannelOffset + _coChannelBandwidth / 2) * scale;
                _errAlpha = 1.0 - Math.Exp(-1.0 / (_sampleRate * PllLockTime));

                _translator = new FrequencyTranslator(_sampleRate);
                _translator.Frequency = -_ifOffset;

                _phase = 0.0;

                // The band-pass kernel is built from the channel bandwidth and the co-channel
                // offset.
                Complex[] kernel = FilterBuilder.MakeComplexKernel(_sampleRate, FilterOrder, _coChannelBandwidth, _coChannelOffset, WindowType.Youssef);
                _preFilter = new ComplexFilter(kernel);
                _processingDelay = new ComplexDelay(_preFilter.Delay);

                _isLocked = false;
            }

            // Calculate PLL parameters from the current sensitivity
            _alpha = 1.414 * (0.05 + Sensitivity * 0.35 / 15) * _coChannelBandwidth * scale;
            // The gains follow Sensitivity on each block without a rebuild, so the loop state
            // survives a sensitivity change. The factor 0.05 + S * 0.35 / 15 runs from 0.05 at S =
            // 0 to 0.4 at S = 15. At S = 5, 150 kHz and 250 kS/s, alpha ≈ 1.414 * 0.1667 * 150000
            // * 2.513e-5 ≈ 0.889 and beta ≈ 0.395.
            _beta = _alpha * _alpha / (4.0 * Zeta * Zeta);

            #endregion

            // Reallocated only when the block length changes.
            if (_workBuffer == null || _workBuffer.Length != length)
            {
                _workBuffer = UnsafeBuffer.Create(length, sizeof(Complex));
            }

            var workPtr = (Complex*)_workBuffer;

            // The caller's buffer stays raw for the delayed subtraction.
            Utils.Memcpy(workPtr, buffer, length * sizeof(Complex));

            // Filter the buffer, and leave the original buffer for further processing
            _preFilter.Process(workPtr, length);

            // Get the local NCO phase
            var osc = Complex.FromAngle(_phase);

            double phaseError = 0.0;

            #region Main processing loop

            for (var i = 0; i < length; i++)
            {
                // Create an iso-frequency wavelet
                var z = workPtr[i] * osc;

                // Phase error detection
                var e = -z.ArgumentDouble();
                // Summed for the lock test after the loop.
                phaseError += Math.Abs(e);

                // PPL
                _freq += _beta * e;
                // Clamping keeps the integrated frequency inside the rebuild window.
                if (_freq < _freq_min)
                {
                    _freq = _freq_min;
                }
                else if (_freq > _freq_max)
                {
                    _freq = _freq_max;
                }
                // C# % keeps the dividend's sign, so the phase stays within (-2π, 2π). The newly
                // advanced osc then rotates Re(z), the in-phase part of the mixed sample, into
                // workPtr.
                _phase = (_phase + _freq + _alpha * e) % (2.0 * Math.PI);

                // Create local carrier
                osc = Complex.FromAngle(_phase);

                // This is iso-frequency wavelet with reversed phase
                workPtr[i] = (osc.Conjugate() * z.Real);
            }

            #endregion

            // Check the PLL state
            _isLocked = phaseError > 0.0 && phaseError < PllLockThreshold * length;

            // A phase error sum of exactly zero, as from an all-zero block, counts as unlocked,
            // and the rebuild block is never processed. Skipped blocks return undelayed, while
            // processed ones carry the filter latency.
            if (_isLocked && !rebuilt)
            {
                for (var i = 0; i < length; i++)
                {
                    // The raw sample delayed by the filter latency, aligned with workPtr[i].
                    var prevSignal = _processingDelay.Push(buffer[i]);
                    // Remove the cochannel (and possibly other broadcasting on the same frequency) with a simple complex substraction
                    buffer[i] = prevSignal - workPtr[i];
                }

                // Move cochannel to NCO's offset
                _translator.Process(buffer, length);
            }
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// This setter and the other chain setters only set _rebuildNeeded; the rebuild runs at the
        /// start of the next Process call.
        /// </summary>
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
            set
            {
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
            get;
            set;
        }

        /// <summary>
        /// Read on every Process call to set the loop gains; unlike the chain settings, it does not
        /// force a rebuild.
        /// </summary>
        public float Sensitivity
        {
            get;
            set;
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

        /// <summary>
        /// Result of the most recent block's lock test.
        /// </summary>
        public bool IsLocked
        {
            get { return _isLocked; }
        }
        #endregion
    }
}
