/*
 * Adapts the frequency scanner panel to the host's plug-in interface. Initialize builds the panel
 * around the host control, Gui exposes it, and Close shuts it down.
 */
using System.Windows.Forms;
using SDRSharp.Common;

namespace SDRSharp.FrequencyScanner
{
    public class FrequencyScannerPlugin : ISharpPlugin
    {
        private const string _displayName = "Frequency Scanner";

        private FrequencyScannerPanel _panel;

        public string DisplayName
        {
            get { return _displayName; }
        }

        public UserControl Gui
        {
            get { return _panel; }
        }

        public void Initialize(ISharpControl control)
        {
            _panel = new FrequencyScannerPanel(control);
        }

        public void Close()
        {
            // Scanning is stopped before the settings are saved.
            _panel.StopScan();
            _panel.SaveSettings();
        }
    }
}
