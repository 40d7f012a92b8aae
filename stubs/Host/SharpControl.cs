// Stand-in for the host program's control interface: holds the radio's state, raises
// PropertyChanged on every change, and runs the IQ stream through the registered hooks.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using SDRSharp.Common;
using SDRSharp.PanView;
using SDRSharp.Radio;

namespace SDRSharp.Host
{
    public class SharpControl : ISharpControl
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        private readonly StreamPipeline _pipeline;

        private readonly Timer _hangWatch = new Timer { Interval = 500 };

        public SharpControl()
        {
            _pipeline = new StreamPipeline(this);
            _hangWatch.Tick += (s, e) => StopIfHung();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public event CustomPaintEventHandler SpectrumAnalyzerCustomPaint;

        public event CustomPaintEventHandler SpectrumAnalyzerBackgroundCustomPaint;

        /// <summary>
        /// The IQ source; set by the window before StartRadio.
        /// </summary>
        public IFrontendController Source { get; set; }

        /// <summary>
        /// Where RegisterFrontControl docks a control; set by the window.
        /// </summary>
        public Action<UserControl, PluginPosition> FrontControlHost { get; set; }

        public SpectrumAnalyzer Analyzer { get; private set; }

        internal StreamPipeline Pipeline => _pipeline;

        /// <summary>
        /// With a tunable source, a frequency outside its band moves the centre there first.
        /// </summary>
        public long Frequency
        {
            get => Get(100000000L);
            set
            {
                if (SourceIsTunable && Math.Abs(value - CenterFrequency) > RFBandwidth / 2)
                {
                    CenterFrequency = value;
                }
                Set(value);
            }
        }

        /// <summary>
        /// The frequency a tunable source is tuned to; each set sends it (as PropertyChanged's
        /// handlers leave it) to the source.
        /// </summary>
        public long CenterFrequency
        {
            get => Get(100000000L);
            set
            {
                Set(value);
                if (Source is ITunableSource tunable)
                {
                    tunable.Frequency = CenterFrequency;
                }
            }
        }
        public bool CenterFrequencyIsLocked { get => Get(false); set => Set(value); }
        public long FrequencyShift { get => Get(0L); set => Set(value); }
        public bool FrequencyShiftEnabled { get => Get(false); set => Set(value); }
        public int StepSize { get => Get(1000); set => Set(value); }
        public bool SnapToGrid { get => Get(false); set => Set(value); }
        public bool SourceIsTunable => Source is ITunableSource;
        public bool SourceIsComplex => true;
        public int IFOffset => Source is IFrontendOffset offset ? offset.Offset : 0;
        public int RFBandwidth => (int)((Source as IIQStreamController)?.Samplerate ?? 0);
        public int RFDisplayBandwidth => RFBandwidth;

        public DetectorType DetectorType { get => Get(DetectorType.NFM); set => Set(value); }
        public int FilterBandwidth { get => Get(12500); set => Set(value); }
        public int FilterOrder { get => Get(400); set => Set(value); }
        public WindowType FilterType { get => Get(WindowType.BlackmanHarris4); set => Set(value); }
        public int CWShift { get => Get(600); set => Set(value); }
        public bool FmStereo { get => Get(false); set => Set(value); }
        public bool BypassDemodulation => false;
        public bool FilterAudio { get => Get(true); set => Set(value); }
        public bool UnityGain { get => Get(false); set => Set(value); }
        public bool UseAgc { get => Get(true); set => Set(value); }
        public bool AgcHang { get => Get(false); set => Set(value); }
        public int AgcThreshold { get => Get(-100); set => Set(value); }
        public int AgcDecay { get => Get(100); set => Set(value); }
        public int AgcSlope { get => Get(0); set => Set(value); }
        public bool SquelchEnabled { get => Get(false); set => Set(value); }
        public int SquelchThreshold { get => Get(50); set => Set(value); }
        public bool IsSquelchOpen => !SquelchEnabled || VisualSNR >= SquelchThreshold;

        public int AudioGain { get => Get(30); set => Set(value); }
        public bool AudioIsMuted { get => Get(false); set => Set(value); }
        public double AudioSampleRate => StreamPipeline.AudioRate;
        public bool SwapIq { get => Get(false); set => Set(value); }
        public bool IsPlaying { get => Get(false); private set => Set(value); }

        public int Zoom { get => Get(0); set => Set(value); }
        public bool MarkPeaks { get => Get(false); set => Set(value); }
        public bool UseTimeMarkers { get => Get(false); set => Set(value); }
        public int FFTResolution => StreamPipeline.FftSize;
        public float WAttack => 0.9f;
        public float WDecay => 0.6f;
        public float SAttack => 0.9f;
        public float SDecay => 0.6f;
        public float VisualSNR => _pipeline.Snr;
        public bool ThemeIsDark { get => Get(false); set => Set(value); }
        public bool TuningStyleFreezed { get => Get(false); set => Set(value); }

        public string SourceName { get => Get(""); set => Set(value); }

        /// <summary>
        /// Makes the front-end the IQ source, as the host does when one is chosen: hands it this
        /// control, gives it the IQ file where one is named, opens it, and tunes to the frequency
        /// it opened at. A file or source that fails throws; the source stays chosen.
        /// </summary>
        public void OpenSource(IFrontendController source, string iqFile = null)
        {
            (source as IControlAwareObject)?.SetControl(this);
            Source = source;
            if (iqFile != null)
            {
                IQFile.Open(source, iqFile);
            }
            source.Open();
            if (source is ITunableSource tunable)
            {
                var frequency = tunable.Frequency;
                CenterFrequency = frequency;
                Frequency = frequency;
            }
        }

        public unsafe void StartRadio()
        {
            if (IsPlaying || Source == null)
            {
                return;
            }
            _pipeline.Start((Source as IIQStreamController)?.Samplerate ?? 0);
            Source.Start(_pipeline.ProcessIQ);
            IsPlaying = true;
            _hangWatch.Start();
            OnPropertyChanged("StartRadio");
        }

        public void StopRadio()
        {
            if (!IsPlaying)
            {
                return;
            }
            _hangWatch.Stop();
            Source.Stop();
            _pipeline.Stop();
            IsPlaying = false;
            OnPropertyChanged("StopRadio");
        }

        /// <summary>
        /// Stops the radio once a source that reports its device hung (IsDeviceHung) does so.
        /// </summary>
        private void StopIfHung()
        {
            var hung = Source?.GetType().GetProperty("IsDeviceHung");
            if (hung != null && (bool)hung.GetValue(Source))
            {
                StopRadio();
            }
        }

        /// <summary>
        /// Tunes to the frequency; with the flag set the centre frequency moves with it.
        /// </summary>
        public void SetFrequency(long frequency, bool moveCenter)
        {
            if (moveCenter)
            {
                CenterFrequency += frequency - Frequency;
            }
            Frequency = frequency;
        }

        public void Perform()
        {
            Analyzer?.Invalidate();
        }

        public void InvalidateSpectrumGraphics()
        {
            Analyzer?.Invalidate();
        }

        public void RegisterStreamHook(object hook, ProcessorType processorType)
        {
            _pipeline.Register(hook, processorType);
        }

        public void UnregisterStreamHook(object hook)
        {
            _pipeline.Unregister(hook);
        }

        public void RegisterFrontControl(UserControl control, PluginPosition position)
        {
            FrontControlHost?.Invoke(control, position);
        }

        /// <summary>
        /// Joins the window's spectrum analyzer: its paint events become this control's.
        /// </summary>
        public void AttachAnalyzer(SpectrumAnalyzer analyzer)
        {
            Analyzer = analyzer;
            analyzer.BackgroundCustomPaint += (s, e) => SpectrumAnalyzerBackgroundCustomPaint?.Invoke(s, e);
            analyzer.CustomPaint += (s, e) => SpectrumAnalyzerCustomPaint?.Invoke(s, e);
        }

        private T Get<T>(T defaultValue, [CallerMemberName] string name = null)
        {
            lock (_values)
            {
                return _values.TryGetValue(name, out var value) ? (T)value : defaultValue;
            }
        }

        /// <summary>
        /// Raises PropertyChanged when the value changes, so a handler that sets it back ends.
        /// </summary>
        private void Set<T>(T value, [CallerMemberName] string name = null)
        {
            lock (_values)
            {
                if (_values.TryGetValue(name, out var old) && Equals(old, value))
                {
                    return;
                }
                _values[name] = value;
            }
            OnPropertyChanged(name);
        }

        private void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
