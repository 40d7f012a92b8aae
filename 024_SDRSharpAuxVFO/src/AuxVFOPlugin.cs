/*
 * Hooks an auxiliary VFO panel into the host. Initialize increments a counter shared by all
 * instances and builds the panel with the new count. Gui exposes that panel, and Close asks it to
 * save its settings.
 */
using SDRSharp.Common;
using System.Windows.Forms;

namespace SDRSharp.AuxVFO
{
    /// <summary>
    /// Plugin inherits from ISharpPlugin
    /// </summary>

    public class AuxVFOPlugin : ISharpPlugin
    {
        private const string DefaultDisplayName = "Aux VFO";

        private VFOPanel _guiControl;

        public static int VFOPluginsCounter = 0;

        #region ISharpPlugin Members

        public UserControl Gui
        {
            get { return _guiControl; }
        }

        public string DisplayName
        {
            get { return "Aux VFO-" + VFOPluginsCounter; }
        }

        public void Initialize(ISharpControl control)
        {
            VFOPluginsCounter++;
            _guiControl = new VFOPanel(control, VFOPluginsCounter);
        }

        public void Close()
        {
            // Close can run before Initialize, when no panel exists yet; then nothing is saved.
            if (_guiControl != null)
            {
                _guiControl.SaveSettings();
            }
        }
        #endregion
    }
}
