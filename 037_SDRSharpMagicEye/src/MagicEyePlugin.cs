/*
 * Registers the Magic Eye plug-in with the host. Initialize builds the ControlPanel from the host
 * control and Gui returns it, so Gui is null until Initialize has run.
 */
using System.Windows.Forms;
using SDRSharp.Common;

namespace SDRSharp.MagicEye
{
    public class MagicEyePlugin : ISharpPlugin
    {
        private const string _displayName = "Magic Eye";
        private ControlPanel _controlPanel;

        public string DisplayName
        {
            get { return _displayName; }
        }

        public UserControl Gui
        {
            get { return _controlPanel; }
        }

        public void Initialize(ISharpControl control)
        {
            _controlPanel = new ControlPanel(control);
        }

        public void Close()
        {
        }
    }
}
