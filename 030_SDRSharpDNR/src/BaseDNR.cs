/*
 * Inserts a noise filter into the host's audio stream at a stage chosen per instance, and keeps a
 * fixed table of preset profiles for it. Initialize wraps the filter in a resampler, registers
 * that resampler as a stream hook, and listens for detector changes. The settings panel is created
 * lazily on first request and saves its settings when the plugin closes. Filter, resampler and
 * profile table are exposed so the panel can drive them.
 */
using SDRSharp.Common;
using SDRSharp.Radio;
using System.ComponentModel;
using System.Windows.Forms;

namespace SDRSharp.DNR
{
    /// <summary>
    ///  Digital Noise Reduction (DNR) Implementation
    /// </summary>
    public class BaseDNR : ISharpPlugin, ICanLazyLoadGui, IMustLoadGui, ISupportStatus
    {
        /// <summary>
        /// The four bandwidth constants are shared by the profile table, so profiles in the same
        /// family always get identical values.
        /// </summary>
        private const float SpeechNarrowBandwidth = 3000f;
        private const float SpeechWideBandwidth = 5000f;
        private const float BroadcastNarrowBandwidth = 6000f;
        private const float BroadcastWideBandwidth = 15000f;

        private string _displayName;
        /// <summary>
        /// Combined with a fixed pattern, for example prefix "x" gives the key
        /// "plugin.dnr.x.enabled", so each instance reads its own flag.
        /// </summary>
        private string _configPrefix;                       // Unique prefix for saving per-plugin settings
        /// <summary>
        /// Set once at construction, it picks both where the hook is registered and whether the
        /// SkipDC logic runs.
        /// </summary>
        private ProcessorType _stage;                       // The stage of the lock chain to attach too

        private ISharpControl _control;
        private ProcessorPanel _configGui;
        /// <summary>
        /// Filter and resampler exist from construction, so Filter and Resampler never return null,
        /// but they are not linked until Initialize.
        /// </summary>
        private NoiseFilter _filter = new NoiseFilter();
        private RealtimeResampler _resampler = new RealtimeResampler();

        // Combined manufacturer-defined and user-defined profiles
        private readonly DNRProfile[] _profiles =
        [
            // Manufacturer profiles
            new DNRProfile() {   Name = "BC Hi-Fi",                       BoostSNR = false,   UseVAD = false, Depth = 60, Slope = 45, FrequencySmoothing = 80, TimeSmoothing = 50, FFTSize = 2, Bandwidth = 0  },
            new DNRProfile() {   Name = "BC Lo-Fi",                       BoostSNR = false,   UseVAD = false, Depth = 80, Slope = 50, FrequencySmoothing = 70, TimeSmoothing = 40, FFTSize = 2, Bandwidth = BroadcastWideBandwidth  },
            new DNRProfile() {   Name = "BC DX",                          BoostSNR = false,   UseVAD = false, Depth = 100,Slope = 60, FrequencySmoothing = 60, TimeSmoothing = 40, FFTSize = 2, Bandwidth = BroadcastNarrowBandwidth  },
            new DNRProfile() {   Name = "BC Weak",                        BoostSNR = false,   UseVAD = false, Depth = 100,Slope = 70, FrequencySmoothing = 50, TimeSmoothing = 40, FFTSize = 2, Bandwidth = BroadcastNarrowBandwidth  },
            new DNRProfile() {   Name = "BC Extreme",                     BoostSNR = false,   UseVAD = false, Depth = 100,Slope = 80, FrequencySmoothing = 30, TimeSmoothing = 40, FFTSize = 2, Bandwidth = BroadcastNarrowBandwidth  },
            new DNRProfile() {   Name = "Speech (Narrow)",                BoostSNR = false,   UseVAD = true,  Depth = 100,Slope = 85, FrequencySmoothing = 50, TimeSmoothing = 20, FFTSize = 1, Bandwidth = SpeechNarrowBandwidth  },
            new DNRProfile() {   Name = "Speech Boost (Narrow)",          BoostSNR = true,    UseVAD = true,  Depth = 100,Slope = 85, FrequencySmoothing = 50, TimeSmoothing = 20, FFTSize = 1, Bandwidth = SpeechNarrowBandwidth  },
            new DNRProfile() {   Name = "Speech (Wide)",                  BoostSNR = false,   UseVAD = true,  Depth = 100,Slope = 80, FrequencySmoothing = 50, TimeSmoothing = 25, FFTSize = 2, Bandwidth = SpeechWideBandwidth  },
            new DNRProfile() {   Name = "Speech Boost (Wide)",            BoostSNR = true,    UseVAD = true,  Depth = 100,Slope = 80, FrequencySmoothing = 50, TimeSmoothing = 25, FFTSize = 2, Bandwidth = SpeechWideBandwidth  },
            new DNRProfile() {   Name = "Data",                           BoostSNR = false,   UseVAD = false, Depth = 100,Slope = 75, FrequencySmoothing = 0,  TimeSmoothing = 0,  FFTSize = 3  },

            // User-defined profiles
            new DNRProfile() {   Name = "Listener A SW Soft",             BoostSNR = false,   UseVAD = false, Depth = 82.5f,  Slope = 47.1f,  FrequencySmoothing = 45, TimeSmoothing = 67.2f, FFTSize = 2, Bandwidth = BroadcastWideBandwidth  },
            new DNRProfile() {   Name = "Listener A SW Hard",             BoostSNR = false,   UseVAD = false, Depth = 82.5f,  Slope = 60f,    FrequencySmoothing = 55, TimeSmoothing = 72.5f, FFTSize = 2, Bandwidth = BroadcastWideBandwidth  },
            new DNRProfile() {   Name = "Listener B Profile",             BoostSNR = false,   UseVAD = false, Depth = 50,     Slope = 35f,    FrequencySmoothing = 80, TimeSmoothing = 50,    FFTSize = 2, Bandwidth = BroadcastWideBandwidth  },
        ];

        /// <summary>
        /// Only stores values; nothing is hooked into the stream until Initialize is called.
        /// </summary>
        public BaseDNR(string displayName, string configPrefix, ProcessorType stage)
        {
            _displayName = displayName;
            _configPrefix = configPrefix;
            _stage = stage;
        }

        public ProcessorType Stage => _stage;

        /// <summary>
        /// Returns the array field itself, so callers share and can change the same profile
        /// objects. Quality is set in no entry and stays 0; "Data" omits Bandwidth, so it is 0 like
        /// "BC Hi-Fi".
        /// </summary>
        public DNRProfile[] Profiles => _profiles;

        public string DisplayName => _displayName;

        public string ConfigPrefix => _configPrefix;

        /// <summary>
        /// The first read creates the panel through LoadGui, and every later read returns that same
        /// panel.
        /// </summary>
        public UserControl Gui
        {
            get
            {
                LoadGui();
                return _configGui;
            }
        }

        public NoiseFilter Filter => _filter;

        public RealtimeResampler Resampler => _resampler;

        /// <summary>
        /// True only when the filter is enabled.
        /// </summary>
        public bool IsActive => (_filter != null && _filter.Enabled);

        public bool LoadNeeded => (Utils.GetBooleanSetting($"plugin.dnr.{_configPrefix}.enabled"));

        public void Initialize(ISharpControl control)
        {
            _control = control;

            // The resampler gets its processor before it is registered, so it is already linked to
            // the filter once the host holds the hook.
            _resampler.Processor = _filter;
            _control.RegisterStreamHook(_resampler, _stage);
            _control.PropertyChanged += control_PropertyChanged;

            // Only the demodulator-output stage adjusts SkipDC. WFM or RAW detection sets it true,
            // any other detector sets it false, and other stages keep the filter's default.
            if (_stage == ProcessorType.DemodulatorOutput)
            {
                _filter.SkipDC = (_control.DetectorType == DetectorType.WFM || _control.DetectorType == DetectorType.RAW);
            }
        }

        /// <summary>
        /// Repeats the SkipDC rule from Initialize whenever the host reports a new detector type.
        /// Other property names are ignored.
        /// </summary>
        private void control_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "DetectorType" && _stage == ProcessorType.DemodulatorOutput)
            {
                _filter.SkipDC = (_control.DetectorType == DetectorType.WFM || _control.DetectorType == DetectorType.RAW);
            }
        }

        /// <summary>
        /// If the panel was never created, nothing is saved.
        /// </summary>
        public void Close()
        {
            if (_configGui != null)
            {
                _configGui.SaveSettings();
            }
        }

        /// <summary>
        /// Safe to call repeatedly: the panel is built once, with this plugin passed in so it can
        /// reach the filter and profiles.
        /// </summary>
        public void LoadGui()
        {
            if (_configGui == null)
            {
                _configGui = new ProcessorPanel(this);
            }
        }
    }

    /// <summary>
    /// Plain settings bag for one preset. ToString returns Name, so controls that show objects as
    /// text display the profile name.
    /// </summary>
    public class DNRProfile
    {
        public string Name { get; set; }
        public bool BoostSNR { get; set; }
        public bool UseVAD { get; set; }
        public float Depth { get; set; }
        public float Slope { get; set; }
        public float FrequencySmoothing { get; set; }
        public float TimeSmoothing { get; set; }
        public float Quality { get; set; }
        public float Bandwidth { get; set; }
        public int FFTSize { get; set; }

        public override string ToString() => Name;
    }
}
