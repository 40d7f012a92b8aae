/*
 * Connects a PRISATRO receiver to the host's front-end interfaces through a ControllerPanel, which
 * holds the device and is also the configuration GUI. Open builds the panel, throws if it has no
 * device, and attaches the sample handler. Start then stores the host callback and starts
 * streaming, and each device buffer is passed on to that callback. Property getters read from the
 * device when the panel and device exist, and fall back to PRISATRODevice defaults when they do
 * not. Close detaches the handler, closes the device and disposes the panel; Dispose runs Close
 * only once.
 */
using System;
using CS.RLog;
using SDRSharp.Common;
using SDRSharp.Radio;

namespace SDRSharp.FrontEnds.PRISATRO
{
    public class   AORIO : IFrontendController, IIQStreamController, ITunableSource, IFrontendOffset, IControlAwareObject, ISpectrumProvider, IConfigurationPanelProvider, ISampleRateChangeSource, ISupportSettings, IDisposable
    {
        private bool _disposed;
        /// <summary>
        /// The tuned frequency is cached here so the getter works before Open and after Close.
        /// </summary>
        private ulong _frequency = PRISATRODevice.DefaultFrequency;
        private ControllerPanel _gui;
        private ISharpControl _control;
        /// <summary>
        /// Set by Start and invoked for each buffer by Device_SamplesAvailable, so it must be set
        /// before the device starts streaming.
        /// </summary>
        private SamplesAvailableDelegate _callback;

        public event EventHandler SampleRateChanged;

        public AORIO()
        {
            RLog.InitRLog();
            RLog.WriteLog(RLog.ZONE_AORIQ,"[AORIQ] AORIO constructor");
        }

        /// <summary>
        /// Reached only when Dispose was never called, because Dispose suppresses finalization.
        /// </summary>
        ~AORIO() // destructor
        {
            RLog.WriteLog(RLog.ZONE_AORIQ,"[AORIQ] ~AORIO destructor");
            Dispose();
        }

        public void Dispose()
        {
            RLog.WriteLog(RLog.ZONE_AORIQ,"[AORIQ]+Dispose");
            // The _disposed flag makes repeated calls, including the one from the finalizer, run
            // Close only once.
            if (!_disposed)
            {
                _disposed = true;
                Close();
                GC.SuppressFinalize(this);
            }
            RLog.WriteLog(RLog.ZONE_AORIQ,"[AORIQ]-Dispose");
        }

        public void Open()
        {
            RLog.WriteLog(RLog.ZONE_AORIQ,"[AORIQ]+Open");
            // A panel left over from an earlier Open is disposed, so each Open starts from a new
            // panel.
            if (_gui is not null && !_gui.IsDisposed)
            {
                _gui.Dispose();
            }

            _gui = new ControllerPanel(this);

            // When the panel has no device, Open throws here and InitializeDevice is never
            // reached, so no handler is attached.
            if (_gui.Device is null)
            {
                throw new ApplicationException("No Device Available");
            }
            InitializeDevice();
            _gui.RefreshTimerEnabled = true;
            RLog.WriteLog(RLog.ZONE_AORIQ,"[AORIQ]-Open");
        }

        public void Close()
        {
            RLog.WriteLog(RLog.ZONE_AORIQ,"[AORIQ]+Close");
            if (_gui is not null)
            {
                // The handler is detached before the device is closed and the panel disposed.
                if (_gui.Device is not null)
                {
                    _gui.Device.SamplesAvailable -= Device_SamplesAvailable;
                }
                _gui.CloseDevice();
                _gui.RefreshTimerEnabled = false;
                _gui.Dispose();
                // With _gui cleared, every getter returns the defaults and Stop does nothing until
                // the next Open.
                _gui = null;
            }
            RLog.WriteLog(RLog.ZONE_AORIQ,"[AORIQ]-Close");
        }

        public void Start(SamplesAvailableDelegate callback)
        {
            RLog.WriteLog(RLog.ZONE_AORIQ,"[AORIQ]+Start");
            // The callback is stored before Device.Start, so it is already in place when the first
            // buffer arrives.
            _callback = callback;
            if (_gui is null || _gui.Device is null)
            {
                throw new ApplicationException("No Device Available");
            }
            try
            {
                _gui.Device.Start();
            }
            catch
            {
                Close();
                throw;
            }
            RLog.WriteLog(RLog.ZONE_AORIQ,"[AORIQ]-Start");
        }

        public void Stop()
        {
            RLog.WriteLog(RLog.ZONE_AORIQ,"[AORIQ]+Stop");
            if (_gui is not null && _gui.Device is not null)
            {
                _gui.Device.Stop();
            }
            RLog.WriteLog(RLog.ZONE_AORIQ,"[AORIQ]-Stop");
        }

        public bool CanTune
        {
            get { return true; }
        }

        /// <summary>
        /// The device reports its limits as ulong, and they are cast to long. Without a device, the
        /// range runs from 40000 to 3150000000.
        /// </summary>
        public long MinimumTunableFrequency
        {
            get
            {
                if (_gui is not null && _gui.Device is not null)
                {
                    var val = _gui.Device.MinimumFrequency;
                    RLog.WriteLog(RLog.ZONE_AORIQ,"[AORIQ] Get MinimumTunableFrequency=" + val);
                    return (long)val;
                }
                else
                {
                    RLog.WriteLog(RLog.ZONE_AORIQ,"[AORIQ] Get MinimumTunableFrequency=" + PRISATRODevice.DefaultMinimumTunableFrequency);
                    return PRISATRODevice.DefaultMinimumTunableFrequency;
                }
            }
        }

        public long MaximumTunableFrequency
        {
            get
            {
                if (_gui is not null && _gui.Device is not null)
                {
                    var val = _gui.Device.MaximumFrequency;
                    RLog.WriteLog(RLog.ZONE_AORIQ,"[AORIQ] Get MaximumTunableFrequency=" + val);
                    return (long)val;
                }
                else
                {
                    RLog.WriteLog(RLog.ZONE_AORIQ,"[AORIQ] Get MaximumTunableFrequency=" + PRISATRODevice.DefaultMaximumTunableFrequency);
                    return PRISATRODevice.DefaultMaximumTunableFrequency;
                }
            }
        }

        public void SetControl(object control)
        {
            _control = (ISharpControl)control;
        }

        public ISharpControl SharpControl
        {
            get
            {
                return _control;
            }
        }

        /// <summary>
        /// This is the rate after decimation, taken from the device's SampleRate. For example, a
        /// native rate of 1125000 with two decimation stages gives 281250.
        /// </summary>
        public double Samplerate
        {
            get
            {
                if (_gui is not null && _gui.Device is not null)
                {
                    var val = _gui.Device.SampleRate;
                    RLog.WriteLog(RLog.ZONE_AORIQ,"[AORIQ] Get Samplerate=" + val);
                    return val;
                }
                else
                {
                    RLog.WriteLog(RLog.ZONE_AORIQ,"[AORIQ] Get Samplerate=" + PRISATRODevice.DefaultSampleRate);
                    return PRISATRODevice.DefaultSampleRate;
                }
            }
        }

        public long Frequency
        {
            // Returns only the cached value and never reads it back from the device.
            get
            {
                var val = _frequency;
                RLog.WriteLog(RLog.ZONE_AORIQ,"[AORIQ] Get Frequency=" + val);
                return (long)val;
            }
            set
            {
                RLog.WriteLog(RLog.ZONE_AORIQ,"[AORIQ] Set Frequency=" + value);
                // The value is cached even when no device is open, and it is pushed to the device
                // only when one exists.
                _frequency = (ulong)value;
                if ((_gui is not null) && (_gui.Device is not null))
                {
                    _gui.Device.Frequency = _frequency;
                }
            }
        }
        /// <summary>
        /// The device supplies its per-model ratio; without a device the value is 0.8.
        /// </summary>
        public float UsableSpectrumRatio
        {
            get
            {
                float val;
                if (_gui is not null && _gui.Device is not null)
                {
                    val = _gui.Device.UsableSpectrumRatio;
                }
                else
                {
                    val = PRISATRODevice.DefaultUsableSpectrumRatio;
                }
                RLog.WriteLog(RLog.ZONE_AORIQ,"[AORIQ] Get UsableSpectrumRatio=" + val);
                return val;
            }
        }

        public System.Windows.Forms.UserControl Gui
        {
            get { return _gui; }
        }

        /// <summary>
        /// True only while the device thinks it is streaming but the native library reports that it
        /// is not; false without a panel or device.
        /// </summary>
        public bool IsDeviceHung
        {
            get { return _gui is not null && _gui.Device is not null && _gui.Device.IsHung; }
        }

        public int Offset
        {
            get { return 0; }
        }

        /// <summary>
        /// Passes the device's unmanaged buffer pointer and sample count unchanged to the host
        /// callback.
        /// </summary>
        private unsafe void Device_SamplesAvailable(object sender, ComplexSamplesEventArgs e)
        {
            _callback.Invoke(this, e.Buffer, e.Length);
        }

        #region Interop

        /// <summary>
        /// Called by Open after the panel is built, and reads _gui without a null check, so it
        /// needs an open panel.
        /// </summary>
        public void InitializeDevice()
        {
            RLog.WriteLog(RLog.ZONE_AORIQ,"[AORIQ]+InitializeDevice");
            if (_gui.Device is not null)
            {
                _gui.Device.SamplesAvailable += Device_SamplesAvailable;
            }
            RLog.WriteLog(RLog.ZONE_AORIQ,"[AORIQ]-InitializeDevice");
        }

        /// <summary>
        /// Raises SampleRateChanged only if a handler is attached, so subscribers can read
        /// Samplerate again.
        /// </summary>
        public void NotifySampleRateChanged()
        {
            if (SampleRateChanged is not null)
            {
                SampleRateChanged(this, EventArgs.Empty);
            }
        }

        #endregion

        public void LoadSettings()
        {
        }

        /// <summary>
        /// Hands saving over to the panel; without an open panel nothing is saved.
        /// </summary>
        public void SaveSettings()
        {
            RLog.WriteLog(RLog.ZONE_AORIQ,"[AORIQ]+SaveSettings");
            if (_gui is not null)
            {
                _gui.SaveSettings();
            }
            RLog.WriteLog(RLog.ZONE_AORIQ,"[AORIQ]-SaveSettings");
        }
    }
}
