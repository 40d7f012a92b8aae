/*
 * Adapts the receiver to the host's frontend interfaces. The device is opened lazily by Start, or
 * directly by Open, and closed by Close or Dispose. One controller panel lives for the whole life
 * of this object and is pointed at each new device. Samples raised by the device are forwarded to
 * the callback passed to Start. Frequency is kept here as a long and pushed to the device whenever
 * one is open, while the sample rate is fixed.
 */
using System;
using System.Windows.Forms;
using SDRSharp.Common;
using SDRSharp.Radio;

namespace SDRSharp.FrontEnds.HFSpy
{
    public class HFSpyIO : IFrontendController, IIQStreamController, ITunableSource, IControlAwareObject, ISpectrumProvider, IConfigurationPanelProvider, IDisposable
    {
        private const double DefaultSampleRate = 650000.0;

        /// <summary>
        /// The setting is clamped to [0.1, 1.0], with 0.8 as the fallback; for example, 1.5 becomes
        /// 1.0 and 0.05 becomes 0.1.
        /// </summary>
        private static readonly float _aliasFreeRatio = (float)Math.Min(Math.Max(Utils.GetDoubleSetting("hfspy.aliasFreeRatio", 0.8), 0.1), 1.0);

        private bool _disposed;
        private ControllerPanel _gui;
        private long _frequency = HFSpyDevice.DefaultFrequency;
        private HFSpyDevice _device;
        private ISharpControl _control;
        private SamplesAvailableDelegate _callback;

        public HFSpyIO()
        {
            // The panel gets this object as its owner and is reused across device opens.
            _gui = new ControllerPanel(this);
        }

        ~HFSpyIO()
        {
            Dispose();
        }

        public void Dispose()
        {
            if (!_disposed)
            {
                // The flag is set first, so a repeat call, such as from the finalizer, does
                // nothing.
                _disposed = true;
                Close();
                GC.SuppressFinalize(this);
            }
        }

        public void Open()
        {
            // The frequency is set before the panel attaches, and attaching the panel pushes the
            // slider's attenuation.
            _device = new HFSpyDevice();
            _device.Frequency = (uint)_frequency;
            _gui.Device = _device;
            _device.SamplesAvailable += HFSpyDevice_SamplesAvailable;
        }

        public void Close()
        {
            if (_device != null)
            {
                // The panel is detached first so slider moves cannot reach a disposed device.
                _gui.Device = null;
                _device.SamplesAvailable -= HFSpyDevice_SamplesAvailable;
                _device.Dispose();
                _device = null;
            }
        }

        public unsafe void Start(SamplesAvailableDelegate callback)
        {
            // The callback is stored before the device starts, so forwarded samples find it set.
            _callback = callback;

            try
            {
                if (_device == null)
                {
                    Open();
                }
                _device.Start();
                // Pushes the current frequency again once the device is streaming.
                SetDeviceFrequency();
            }
            catch
            {
                // Closing on failure drops the device, so the next Start opens a fresh one; the
                // exception is still passed on.
                Close();
                throw;
            }
        }

        public void Stop()
        {
            // Stop leaves the device open, so the next Start reuses it.
            if (_device != null)
            {
                _device.Stop();
            }
        }

        public bool IsSoundCardBased
        {
            get
            {
                return false;
            }
        }

        public string SoundCardHint
        {
            get
            {
                return string.Empty;
            }
        }

        public void ShowSettingGUI(IWin32Window parent)
        {
        }

        public void HideSettingGUI()
        {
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

        public double Samplerate
        {
            get
            {
                return DefaultSampleRate;
            }
        }

        public long Frequency
        {
            set
            {
                _frequency = value;
                SetDeviceFrequency();
            }
            get
            {
                return _frequency;
            }
        }

        private void SetDeviceFrequency()
        {
            if (_device != null)
            {
                // The device takes a uint, so the long frequency is narrowed here; the stored long
                // keeps the value the host set.
                _device.Frequency = (uint)_frequency;
            }
        }

        public float UsableSpectrumRatio
        {
            get
            {
                return _aliasFreeRatio;
            }
        }

        public UserControl Gui
        {
            get
            {
                return _gui;
            }
        }

        public bool IsDeviceHung
        {
            get
            {
                // False whenever no device is open.
                return _device != null && _device.IsHung;
            }
        }

        private unsafe void HFSpyDevice_SamplesAvailable(object sender, ComplexSamplesEventArgs e)
        {
            // Only the buffer pointer and length reach the host; the dropped-sample count is not
            // passed on.
            _callback(this, e.Buffer, e.Length);
        }
    }
}
