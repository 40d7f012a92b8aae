/*
 * Exposes DdeTrackingPanel to SDR# as a plugin: Initialize builds the panel around the host's
 * control, Gui returns it, and Close saves its settings.
 */
using SDRSharp.Common;
using System.Windows.Forms;

namespace SDRSharp.DDETracker
{
    ///<summary>
    /// User plugin class
    ///</summary> 

    public class DdeTrackingPlugin : ISharpPlugin
    {
        #region Constants

        private const string _displayName = "Tracking DDE Client v1.0"; // Name displayed into Plugins menu

        #endregion

        #region Fields
        private DdeTrackingPanel _gui;
        #endregion
        #region SDRSharp plugin implementation
        public string DisplayName
        {
            get { return _displayName; }
        }

        public UserControl Gui
        {
            get { return _gui; }
        }

        public void Initialize(ISharpControl control)
        {
            _gui = new DdeTrackingPanel(control);
        }

        public void Close()
        {
            // If Close runs before Initialize, _gui is null and nothing is saved.
            if (_gui != null)
            {     // Save all settings here
                  _gui.SaveSettings();
            }
        }
        #endregion
    }
}
