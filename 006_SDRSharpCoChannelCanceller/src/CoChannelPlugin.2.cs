/*
 * Connects the co-channel processor to the host. Initialize builds the processor from saved
 * settings, using defaults for missing keys, and registers it as a hook on the decimated and
 * filtered IQ stream. Close writes the same seven values back under the same keys. The settings
 * panel is built lazily and wraps the processor and the control, so Initialize has to run before
 * Gui or LoadGui.
 */
using System.Windows.Forms;
using SDRSharp.Common;
using SDRSharp.Radio;

namespace SDRSharp.CoChannelCanceller
{
    public class CoChannelPlugin : ISharpPlugin, ICanLazyLoadGui
    {
        private const string _displayName = "AM Co-Channel Canceller";
        private ISharpControl _control;
        private CoChannelProcessor _processor;
        private ProcessorPanel _configGui;

        #region ISharpPlugin Members

        public string DisplayName
        {
            get { return _displayName; }
        }

        public UserControl Gui
        {
            get
            {
                // Builds the panel on first access, so the host can read the property before
                // LoadGui is called.
                LoadGui();
                return _configGui;
            }
        }

        public void Initialize(ISharpControl control)
        {
            _control = control;
            _processor = new CoChannelProcessor();
            _processor.Enabled = Utils.GetBooleanSetting("plugin.cochannel.enabled", false);
            _processor.RemoveCarrier = Utils.GetBooleanSetting("plugin.cochannel.removeCarrier", true);
            // Offset and bandwidth are in hertz; the processor rebuilds its PLL, filter and bin
            // limit from them on its next block.
            _processor.CoChannelOffset = Utils.GetIntSetting("plugin.cochannel.offset", -1000);
            _processor.CoChannelBandwidth = Utils.GetIntSetting("plugin.cochannel.bandwidth", 12000);
            _processor.IFOffset = Utils.GetIntSetting("plugin.cochannel.ifOffset", 0);
            _processor.Sensitivity = (float)Utils.GetDoubleSetting("plugin.cochannel.sensitivity", 5);
            _processor.Integration = (float)Utils.GetDoubleSetting("plugin.cochannel.integration", 5);

            // From here on the host calls the processor with every decimated, filtered IQ block.
            _control.RegisterStreamHook(_processor, ProcessorType.DecimatedAndFilteredIQ);
        }

        #endregion

        #region ICanLazyLoadGui Members

        public void LoadGui()
        {
            // The null check lets repeated calls reuse the one panel instead of building a new
            // one.
            if (_configGui == null)
            {
                _configGui = new ProcessorPanel(_processor, _control);
            }
        }

        #endregion
        public void Close()
        {
            // Keys and types must match those read in Initialize, or a saved value is not found on
            // the next start.
            Utils.SaveSetting("plugin.cochannel.enabled", _processor.Enabled);
            Utils.SaveSetting("plugin.cochannel.removeCarrier", _processor.RemoveCarrier);
            Utils.SaveSetting("plugin.cochannel.offset", _processor.CoChannelOffset);
            Utils.SaveSetting("plugin.cochannel.bandwidth", _processor.CoChannelBandwidth);
            Utils.SaveSetting("plugin.cochannel.ifOffset", _processor.IFOffset);
            Utils.SaveSetting("plugin.cochannel.sensitivity", _processor.Sensitivity);
            Utils.SaveSetting("plugin.cochannel.integration", _processor.Integration);
        }
    }
}
