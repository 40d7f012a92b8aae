using SDRSharp.Common;
using System.Windows.Forms;

namespace SDRSharp.ShortWaveInfo
{
    /// <summary>
    /// Shows the broadcast stations on air on the tuned frequency, from the short-wave schedule
    /// service or a local AOKI list.
    /// </summary>
    public class ShortWaveInfoPlugin : ISharpPlugin
    {
        private MyPluginCollapsiblePanel _panel;

        public string DisplayName => "Short-wave Info";

        public UserControl Gui => _panel;

        public void Initialize(ISharpControl control)
        {
            _panel = new MyPluginCollapsiblePanel(control);
        }

        public void Close()
        {
            _panel?.Shutdown();
        }
    }
}
