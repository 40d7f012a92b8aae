/*
 * Wraps a native PRISATRO receiver handle. The constructor opens the device, reads its model,
 * sample rates and frequency range, and sets the preamp/attenuator and the antenna to 1. Tuning
 * and option setters pass their values to native calls. Start registers a static native callback
 * with a GCHandle to this object as its context. For each transfer, the callback resolves the
 * object, optionally decimates the samples by 2^DecimationStages through a DownConverter that
 * works on the same buffer, and raises SamplesAvailable. Dispose stops streaming, closes the
 * handle and frees the GCHandle.
 */
using System;
using System.Runtime.InteropServices;
using CS.RLog;
using SDRSharp.Common;
using SDRSharp.Radio;

namespace SDRSharp.FrontEnds.PRISATRO
{
    public unsafe partial class PRISATRODevice : IDisposable
    {
        public const string DeviceName = "PRISATRO IQ";
        /// <summary>
        /// These defaults are what AORIO reports when no device exists; DefaultSampleRate is also
        /// the only rate used when the device reports none.
        /// </summary>
        public const ulong DefaultFrequency = 7200000UL;
        public const uint DefaultSampleRate = 1125000U;
        public const long DefaultMinimumTunableFrequency = 40000L;
        public const long DefaultMaximumTunableFrequency = 3150000000L;
        public const float DefaultUsableSpectrumRatio = 0.8f;

        /// <summary>
        /// Dispose sets this native handle to IntPtr.Zero, and that is how Dispose recognises a
        /// second call.
        /// </summary>
        private IntPtr _dev;
        private string _modelName;

        private uint[] _nativeSampleRates;

        private uint[] _selectableAntennas;
        private uint _antenna;

        private uint[] _selectablePreampAttenuators;
        private uint _preampAttenuator;

        private uint _nativeSampleRate;
        private int _decimationStages;

        private ulong _centerFrequency;

        private ulong _minimumFrequency;
        private ulong _maximumFrequency;

        private bool _isStreaming;

        /// <summary>
        /// Gives the native side an IntPtr context that the static callback turns back into this
        /// instance.
        /// </summary>
        private GCHandle _gcHandle;

        private DownConverter _ddc;
        /// <summary>
        /// Kept in a static field so that the delegate passed to native code stays referenced for
        /// the life of the process.
        /// </summary>
        private static readonly prisatro_sample_cb _prisatroCallback = PRISATROSamplesAvailable;

        /// <summary>
        /// A per-model fraction of the spectrum, read from settings with 0.8 as the default.
        /// </summary>
        private float _aliasFreeRatio;

        #region Public methods

        public event SamplesAvailableDelegate<ComplexSamplesEventArgs> SamplesAvailable;

        public event EventHandler FrequecyChanged;

        public PRISATRODevice()
        {
            RLog.WriteLog(RLog.ZONE_DEV,"[DEV]+PRISATRODevice constructor");
            if (NativeMethods.prisatro_open(out _dev) != 0)
            {
                throw new ApplicationException("Cannot open '" + DeviceName + "' device");
            }

            _modelName = NativeMethods.prisatro_get_modelname(_dev);

            uint length;
            // The first call passes a zero capacity and uses the length it writes as the count;
            // the second call fills the array. If the query fails or reports zero rates, the list
            // becomes the single default rate, so the array is never empty and index 0 below is
            // valid.
            if (NativeMethods.prisatro_get_samplerates(_dev, &length, 0) == 0 && length > 0)
            {
                _nativeSampleRates = new uint[length];
                fixed (uint* pSampleRates = _nativeSampleRates)
                {
                    NativeMethods.prisatro_get_samplerates(_dev, pSampleRates, length);
                }
            }
            else
            {
                _nativeSampleRates = [DefaultSampleRate];
            }

            // The first rate the device reports becomes the initial rate, without a call to
            // prisatro_set_samplerate.
            _nativeSampleRate = _nativeSampleRates[0];

            ulong minFreq;
            ulong maxFreq;
            NativeMethods.prisatro_get_frequency_range(_dev, &minFreq, &maxFreq);
            _minimumFrequency = minFreq;
            _maximumFrequency = maxFreq;

            _aliasFreeRatio = (float)ControllerPanel.GetDoubleSettingPerModel(_modelName, "aliasFreeRatio", DefaultUsableSpectrumRatio);

            _preampAttenuator = 1;
            NativeMethods.prisatro_set_amp_attenuator(_dev, _preampAttenuator);

            _antenna = 1;
            NativeMethods.prisatro_set_antenna(_dev, _antenna);

            // Allocated after prisatro_open has succeeded, so a constructor that throws on open
            // leaves no handle to free.
            _gcHandle = GCHandle.Alloc(this);
            RLog.WriteLog(RLog.ZONE_DEV,"[DEV]-PRISATRODevice constructor");
        }

        /// <summary>
        /// Reached only when Dispose was never called, because Dispose suppresses finalization.
        /// </summary>
        ~PRISATRODevice() // destructor
        {
            RLog.WriteLog(RLog.ZONE_DEV,"[DEV] ~PRISATRODevice destructor");
            Dispose();
        }

        public string ModelName
        {
            get { return _modelName; }
        }

        public ulong MinimumFrequency
        {
            get { RLog.WriteLog(RLog.ZONE_DEV,"[DEV] Get MinimumFrequency=" + _minimumFrequency); return _minimumFrequency; }
        }

        public ulong MaximumFrequency
        {
            get { RLog.WriteLog(RLog.ZONE_DEV,"[DEV] Get MaximumFrequency=" + _maximumFrequency); return _maximumFrequency; }
        }

        public float UsableSpectrumRatio
        {
            get { return _aliasFreeRatio; }
        }

        public uint[] PreampAttenuators
        {
            get { return _selectablePreampAttenuators; }
        }

        public uint PreampAttenuator
        {
            get { return _preampAttenuator; }
            set
            {
                RLog.WriteLog(RLog.ZONE_DEV,"[DEV] Set PreampAttenuator=" + value);
                if (_preampAttenuator != value)
                {
                    // While the list of choices is null, any value is accepted and sent to the
                    // device; otherwise only listed values are. A repeated value sends nothing.
                    if (_selectablePreampAttenuators is null || Array.IndexOf(_selectablePreampAttenuators, value) >= 0)
                    {
                        _preampAttenuator = value;
                        NativeMethods.prisatro_set_amp_attenuator(_dev, _preampAttenuator);
                    }
                    else
                    {
                        RLog.WriteLog(RLog.ZONE_DEV,"[DEV] Set PreampAttenuator: ## Invalid value ##");
                    }
                }
            }
        }

        public uint[] Antennas
        {
            get { return _selectableAntennas; }
        }

        public uint Antenna
        {
            get { RLog.WriteLog(RLog.ZONE_DEV,"[DEV] Get Antenna=" + _antenna); return _antenna; }
            set
            {
                RLog.WriteLog(RLog.ZONE_DEV,"[DEV] Set Antenna=" + value);
                if (_antenna != value)
                {
                    // While the list of choices is null, any value is accepted and sent to the
                    // device; otherwise only listed values are. A repeated value sends nothing.
                    if (_selectableAntennas is null || Array.IndexOf(_selectableAntennas, value) >= 0)
                    {
                        _antenna = value;
                        NativeMethods.prisatro_set_antenna(_dev, _antenna);
                    }
                    else
                    {
                        RLog.WriteLog(RLog.ZONE_DEV,"[DEV] Set Antenna: ## Invalid value ##");
                    }
                }
            }
        }

        public uint[] NativeSampleRates
        {
            get { return _nativeSampleRates; }
        }

        public int DecimationStages
        {
            get { return _decimationStages; }
            set { _decimationStages = value; }
        }

        public uint NativeSampleRate
        {
            get { return _nativeSampleRate; }
            set
            {
                // A rate the device did not report is ignored without any message. The sample
                // callback notices the new rate and rebuilds _ddc on the next buffer.
                if (Array.IndexOf(_nativeSampleRates, value) >= 0)
                {
                    _nativeSampleRate = value;
                    NativeMethods.prisatro_set_samplerate(_dev, value);
                }
            }
        }

        public double SampleRate
        {
            // Each decimation stage halves the rate. For example, 1125000 with three stages gives
            // 1125000 / 8 = 140625.
            get { return (double)_nativeSampleRate / (1 << _decimationStages); }
        }

        public void Dispose()
        {
            RLog.WriteLog(RLog.ZONE_DEV,"[DEV]+Dispose");
            // The check on _dev makes a second call, including the finalizer's, do nothing. Stop
            // runs before the handle is closed and before the GCHandle, which the callback uses as
            // its context, is freed.
            if (_dev != IntPtr.Zero)
            {
                Stop();
                NativeMethods.prisatro_close(_dev);
                if (_gcHandle.IsAllocated)
                {
                    _gcHandle.Free();
                }

                _dev = IntPtr.Zero;
                GC.SuppressFinalize(this);
            }
            RLog.WriteLog(RLog.ZONE_DEV,"[DEV]-Dispose");
        }

        public void Start()
        {
            RLog.WriteLog(RLog.ZONE_DEV,"[DEV]+Start");
            // Calling Start while already streaming returns without calling the native library
            // again.
            if (_isStreaming)
            {
                RLog.WriteLog(RLog.ZONE_DEV,"[DEV]-Start: Already streaming!");
                return;
            }

            // The GCHandle is passed as an IntPtr so PRISATROSamplesAvailable can find this
            // instance. _isStreaming is set only when the native start returns 0.
            if (NativeMethods.prisatro_start(_dev, _prisatroCallback, (IntPtr)_gcHandle) != 0)
            {
                throw new ApplicationException("prisatro_start() error");
            }
            _isStreaming = true;
            RLog.WriteLog(RLog.ZONE_DEV,"[DEV]-Start");
        }

        public void Stop()
        {
            RLog.WriteLog(RLog.ZONE_DEV,"[DEV]+Stop");
            // Stop without streaming returns early, so Dispose can always call it.
            if (!_isStreaming)
            {
                RLog.WriteLog(RLog.ZONE_DEV,"[DEV]-Stop: Not streaming!");
                return;
            }
            NativeMethods.prisatro_stop(_dev);
            _isStreaming = false;
            RLog.WriteLog(RLog.ZONE_DEV,"[DEV]-Stop");
        }

        public ulong Frequency
        {
            get { RLog.WriteLog(RLog.ZONE_DEV,"[DEV] Get Frequency=" + _centerFrequency); return _centerFrequency; }
            set
            {
                RLog.WriteLog(RLog.ZONE_DEV,"[DEV] Set Frequency=" + value);
                // The value is cached, the hardware is tuned, the device configuration is read
                // again, and then FrequecyChanged is raised on the caller's thread.
                _centerFrequency = value;
                NativeMethods.prisatro_set_frequency(_dev, value);
                ReadDeviceConfig();
                if (FrequecyChanged != null)
                {
                    RLog.WriteLog(RLog.ZONE_DEV,"[DEV] Set Frequency >FrequecyChanged handler");
                    FrequecyChanged(this, EventArgs.Empty);
                    RLog.WriteLog(RLog.ZONE_DEV,"[DEV] Set Frequency <FrequecyChanged handler");
                }

            }
        }

        public void GetCurrentPreampAttenuator(out uint autoAtt, out uint attenuator)
        {
            // Both values come straight from the native library, which fills the two out
            // parameters.
            NativeMethods.prisatro_get_current_amp_attenuator(_dev, out autoAtt, out attenuator);
        }

        public bool IsStreaming
        {
            get { return _isStreaming; }
        }

        public bool IsHung
        {
            get
            {
                return _isStreaming && !NativeMethods.prisatro_is_streaming(_dev);
            }
        }

        protected virtual unsafe void OnComplexSamplesAvailable(Complex* buffer, int length)
        {
            // The handler is copied to a local so an unsubscribe between the null check and the
            // call cannot leave it null. A new args object is created for each buffer.
            SamplesAvailableDelegate<ComplexSamplesEventArgs> handler = SamplesAvailable;
            if (handler != null)
            {
                ComplexSamplesEventArgs e = new();
                e.Buffer = buffer;
                e.Length = length;
                handler(this, e);
            }
        }

        #endregion

        #region Interop

#region Native Callback
        private static unsafe int PRISATROSamplesAvailable(prisatro_transfer* data)
        {
            var len = data->sample_count;
            var buf = data->samples;

            // When the context handle reports IsAllocated false, the callback returns -1 and
            // delivers nothing.
            if (GCHandle.FromIntPtr(data->ctx) is { IsAllocated: false })
            {
                return -1;
            }

            var context = (PRISATRODevice)GCHandle.FromIntPtr(data->ctx).Target;

            // The ratio is 2^stages. The converter is rebuilt whenever the ratio or the native
            // rate differs from the one it was built for. Process returns the new sample count,
            // which replaces len. For example, a ratio of 4 with 4096 input samples would give
            // about 1024.
            if (context._decimationStages > 0)
            {
                var ratio = 1 << context._decimationStages;
                if (context._ddc == null || context._ddc.DecimationRatio != ratio || context._ddc.SampleRate != context._nativeSampleRate)
                {
                    context._ddc = new DownConverter(context._nativeSampleRate, ratio);
                }
                len = context._ddc.Process(buf, len);
            }
            // Buffers are raised undecimated when DecimationStages is 0 or less.
            context.OnComplexSamplesAvailable(buf, len);
            return 0;
        }

#endregion //Native Callback

#endregion
    }
}
