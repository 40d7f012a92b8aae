/*
 * Applies automatic gain control in place to a float sample buffer. Each sample passes through a
 * delay ring buffer while a second ring buffer of magnitudes tracks the peak over a sliding
 * window. That peak is smoothed with separate attack and decay rates, with an optional hang before
 * decay. The delayed sample is then scaled by the inverse of the smoothed peak, or by a fixed gain
 * below the threshold. SampleRate must be set to a positive value before Process, because only
 * then are the ring buffers allocated.
 */
using System;

namespace SDRSharp.Radio
{
    public sealed class AutomaticGainControl
    {
        /// <summary>
        /// Time constants are in seconds; at 48000 Hz the delay and peak windows are each 4800
        /// samples.
        /// </summary>
        private const float DelayTimeconst       = 0.1f;
        private const float PeakWindowTimeconst  = 0.1f;
        private const float AttackTimeconst      = 0.025f;
        private const float OutputScale          = 0.7f;

        private UnsafeBuffer _sigBuffer;
        private UnsafeBuffer _magBuffer;
        private float _peak;
        private float _peakAverage;
        private float _attackAlpha;
        private float _decayAlpha;
        private int _delayPos;
        private int _magPos;
        private int _delaySamples;
        private int _peakSamples;
        private int _hangTicks;
        private int _hangTimer;
        private float _fixedGain;

        private float _threshold;
        private float _thresholdFactor;
        private float _decay;
        private bool _useHang;
        private double _sampleRate;

        public double SampleRate
        {
            get => _sampleRate;
            set
            {
                if (_sampleRate != value)
                {
                    _sampleRate = value;
                    // A new rate changes the window lengths, so the buffers and detector state are
                    // rebuilt; the other setters keep the running state.
                    Configure(true);
                }
            }
        }

        public bool UseHang
        {
            get => _useHang;
            set
            {
                if (_useHang != value)
                {
                    _useHang = value;
                    Configure(false);
                }
            }
        }

        public float Threshold
        {
            get => _threshold;

            set
            {
                if (_threshold != value)
                {
                    _threshold = value;
                    Configure(false);
                }
            }
        }

        public float Decay
        {
            get => _decay;

            set
            {
                if (_decay != value)
                {
                    _decay = value;
                    Configure(false);
                }
            }
        }

        /// <summary>
        /// Sets the threshold from the current smoothed peak, clamped between the -100 dB ratio and
        /// 1. For example, a peak average of 0.1 gives a fixed gain of 10 and a threshold of -20
        /// dB.
        /// </summary>
        public void Learn()
        {
            _thresholdFactor = Math.Min(1.0f, Math.Max(Fourier.DecibelToVoltageRatio(-100), _peakAverage));
            _fixedGain = 1.0f / _thresholdFactor;
            _threshold = 20.0f * (float)Math.Log10(_thresholdFactor);
        }

        private void Configure(bool resetBuffers)
        {
            if (resetBuffers)
            {
                _delayPos = 0;
                _hangTimer = 0;
                _peak = 0;
                _peakAverage = 0;
                _magPos = 0;
                if (_sampleRate > 0)
                {
                    // The buffers are sized only when the rate is positive; with a zero rate they
                    // stay unallocated.
                    _delaySamples = (int)(_sampleRate * DelayTimeconst);
                    _sigBuffer = UnsafeBuffer.Create(_delaySamples, sizeof(float));
                    _peakSamples = (int)(_sampleRate * PeakWindowTimeconst);
                    _magBuffer = UnsafeBuffer.Create(_peakSamples, sizeof(float));
                }
            }

            _thresholdFactor = Fourier.DecibelToVoltageRatio(_threshold);
            _fixedGain = 1.0f / _thresholdFactor;
            _attackAlpha = (float)Utils.GetAlphaFactor(_sampleRate, AttackTimeconst);
            // Decay is in milliseconds. For example, 500 ms at 48000 Hz gives 24000 hang ticks.
            _decayAlpha = (float)Utils.GetAlphaFactor(_sampleRate, _decay * 0.001);
            _hangTicks = (int)(_sampleRate * _decay * 0.001);
        }

        public unsafe void Process(float* buffer, int length)
        {
            for (var i = 0; i < length; i++)
            {
                var sigValue = buffer[i];
                var magValue = Math.Abs(sigValue);

                var sigBuffer = (float*)_sigBuffer;
                var magBuffer = (float*)_magBuffer;

                // RUN DELAY LINE
                var delayedValue = sigBuffer[_delayPos];
                // The oldest sample is read before its slot is overwritten, so output lags input
                // by _delaySamples.
                sigBuffer[_delayPos++] = sigValue;
                if (_delayPos >= _delaySamples)
                {
                    _delayPos = 0;
                }
                
                // CONTROL DETECTOR WINDOW
                var magOut = magBuffer[_magPos];
                // magOut is the magnitude leaving the window, and it was read before this write.
                magBuffer[_magPos++] = magValue;
                if (_magPos >= _peakSamples)
                {
                    _magPos = 0;
                }
                if (_peak < magValue)
                {
                    _peak = magValue;
                }
                else if (_peak == magOut)
                {
                    // The departing sample was the peak, so the whole window is rescanned; the
                    // scan includes the value just written.
                    _peak = 0.0f;
                    for (var j = 0; j < _peakSamples; j++)
                    {
                        if (_peak < magBuffer[j])
                        {
                            _peak = magBuffer[j];
                        }
                    }
                }

                // CONTROL DETECTOR DYNAMICS
                if (_useHang)
                {
                    // A rising peak is attacked and restarts the hang; a falling one waits
                    // _hangTicks samples before decaying.
                    if (_peak > _peakAverage)
                    {
                        _peakAverage += _attackAlpha * (_peak - _peakAverage);
                        _hangTimer = 0;
                    }
                    else if (_hangTimer < _hangTicks)
                    {
                        _hangTimer++;
                    }
                    else
                    {
                        _peakAverage += _decayAlpha * (_peak - _peakAverage);
                    }
                }
                else
                {
                    // Without hang, the attack or decay rate is chosen by the sign of the
                    // difference.
                    var diff = _peak - _peakAverage;
                    var alpha = diff > 0.0f ? _attackAlpha : _decayAlpha;
                    _peakAverage += alpha * diff;
                }

                // COMPUTE GAIN
                float gain;
                // At _thresholdFactor both branches give the same gain, so the gain is continuous.
                // Above it, output peaks settle near OutputScale.
                if (_peakAverage > _thresholdFactor)
                {
                    gain = 1.0f / _peakAverage;
                }
                else
                {
                    gain = _fixedGain;
                }

                // AGC OUT
                buffer[i] = OutputScale * delayedValue * gain;
            }
        }
    }
}
