using System.Windows.Forms;

using SDRSharp.Common;
using SDRSharp.Radio;

namespace SDRSharp.CoChannelCanceller
{
    /// <summary>
    /// Generic co-channel plugin
    /// </summary>
    /// <typeparam name="T">Co-channel processor type</typeparam>
    public abstract class CoChannelPlugin<T> : ISharpPlugin, ICanLazyLoadGui, IMustLoadGui, ISupportSettings, ISupportStatus where T : ICoChannelProcessor, new()
    {
        private ISharpControl  _control;
        private ProcessorPanel _configGui;
        private T              _processor;
        private string         _settingKey;
        private int            _defaultBandwidth;

        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="settingKey">Label of this co-channel kind</param>
        /// <param name="defaultBandwidth">Default bandwidth for this kind of channel</param>
        public CoChannelPlugin(string settingKey, int defaultBandwidth)
        {
            _settingKey = settingKey;
            _defaultBandwidth = defaultBandwidth;
            _processor = new T();
        }

        /// <summary>
        /// Plugin Initializer
        /// </summary>
        /// <param name="control"></param>
        public void Initialize(ISharpControl control)
        {
            _control = control;
            // Hooks onto decimated, filtered IQ, so SampleRate is the channel rate and not the
            // full receiver rate.
            _control.RegisterStreamHook(_processor, ProcessorType.DecimatedAndFilteredIQ);
        }

        /// <summary>
        /// Called when closing the plugin
        /// </summary>
        public void Close()
        {
        }

        #region Public Properties

        /// <summary>
        /// User control for the plugin GUI
        /// </summary>
        public UserControl Gui
        {
            get
            {
                // The GUI is built on first access, so hosts reading Gui do not need to call
                // LoadGui first.
                LoadGui();
                return _configGui;
            }
        }

        /// <summary>
        /// Plugin name to be displayed in the list
        /// </summary>
        public abstract string DisplayName
        {
            get;
        }

        /// <summary>
        /// Plugin active status
        /// </summary>
        public bool IsActive
        {
            get
            {
                return _processor.Enabled;
            }
        }

        /// <summary>
        /// If plugin is enabled at the application start, then GUI is loaded
        /// </summary>
        public bool LoadNeeded
        {
            get
            {
                // An enabled plugin needs its GUI at startup; a disabled one defers it until it is
                // opened.
                return Utils.GetBooleanSetting("plugin.cochannel." + _settingKey + ".enabled", false);
            }
        }

        #endregion

        #region Public Methods and Event Handlers

        /// <summary>
        /// Called whenever the GUI is required (deferred loading)
        /// </summary>
        public void LoadGui()
        {
            if (_configGui == null)
            {
                // One panel per plugin instance, bound to the shared processor.
                _configGui = new ProcessorPanel(_processor, _control);
            }
        }

        /// <summary>
        /// Called whenever the plugin shall load its settings
        /// </summary>
        public void LoadSettings()
        {
            // Each setter below marks the processor for a rebuild, so its DSP chain is recreated
            // on the next block.
            _processor.Enabled             = LoadNeeded;
            // Offsets and bandwidth are read as integers and saved as doubles; fractional Hz are
            // truncated on reload.
            _processor.CoChannelOffset     = Utils.GetIntSetting("plugin.cochannel." + _settingKey + ".offset", 0);
            _processor.CoChannelBandwidth  = Utils.GetIntSetting("plugin.cochannel." + _settingKey + ".bandwidth", _defaultBandwidth);
            _processor.IFOffset            = Utils.GetIntSetting("plugin.cochannel." + _settingKey + ".ifOffset", 0);
            _processor.Sensitivity         = (float)Utils.GetDoubleSetting("plugin.cochannel." + _settingKey + ".sensitivity", 5.0);

            // Carrier removal, anti-fading and integration are only persisted for processors that
            // expose them.
            if (_processor is IExtendedCoChannelProcessor)
            {
                var ext = _processor as IExtendedCoChannelProcessor;
                ext.RemoveCarrier = Utils.GetBooleanSetting("plugin.cochannel." + _settingKey + ".removeCarrier", true);
                ext.AntiFading    = (float)Utils.GetDoubleSetting("plugin.cochannel." + _settingKey + ".antiFading", 10.0);
                ext.Integration   = (float)Utils.GetDoubleSetting("plugin.cochannel." + _settingKey + ".integration", 5.0);
            }
        }

        /// <summary>
        /// Called whenever the plugin shall save its settings
        /// </summary>
        public void SaveSettings()
        {
            Utils.SaveSetting("plugin.cochannel." + _settingKey + ".enabled", _processor.Enabled);
            Utils.SaveSetting("plugin.cochannel." + _settingKey + ".offset", _processor.CoChannelOffset);
            Utils.SaveSetting("plugin.cochannel." + _settingKey + ".bandwidth", _processor.CoChannelBandwidth);
            Utils.SaveSetting("plugin.cochannel." + _settingKey + ".ifOffset", _processor.IFOffset);
            Utils.SaveSetting("plugin.cochannel." + _settingKey + ".sensitivity", _processor.Sensitivity);
            if (_processor is IExtendedCoChannelProcessor)
            {
                var ext = _processor as IExtendedCoChannelProcessor;
                Utils.SaveSetting("plugin.cochannel." + _settingKey + ".removeCarrier", ext.RemoveCarrier);
                Utils.SaveSetting("plugin.cochannel." + _settingKey + ".integration", ext.Integration);
                Utils.SaveSetting("plugin.cochannel." + _settingKey + ".antiFading", ext.AntiFading);
            }
        }

        #endregion
    }

    /// <summary>
    /// AM Co-Channel Canceller plugin
    /// </summary>
    public class AMCoChannelPlugin : CoChannelPlugin<AMCoChannelProcessor>
    {
        private const string _displayName = "AM Co-Channel Canceller";

        /// <summary>
        /// Plugin name to be displayed in the list
        /// </summary>
        public override string DisplayName
        {
            get
            {
                return _displayName;
            }
        }

        /// <summary>
        /// A 12 kHz default bandwidth for AM channels; keys are stored under the "am" prefix.
        /// </summary>
        public AMCoChannelPlugin() : base("am", 12000)
        { }
    }

    /// <summary>
    /// FM Co-Channel plugin
    /// </summary>
    public class FMCoChannelPlugin : CoChannelPlugin<FMCoChannelProcessor>
    {
        private const string _displayName = "FM Co-Channel Canceller";

        /// <summary>
        /// Plugin name to be displayed in the list
        /// </summary>
        public override string DisplayName
        {
            get
            {
                return _displayName;
            }
        }

        /// <summary>
        /// 250 kHz default for FM, stored under the "fm" prefix.
        /// </summary>
        public FMCoChannelPlugin() : base("fm", 250000)
        { }
    }
}
