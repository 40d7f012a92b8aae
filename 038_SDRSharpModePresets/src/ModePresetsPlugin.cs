using System.Windows.Forms;
using SDRSharp.Common;
namespace SDRSharp.ModePresets
{
    /// <summary>
    ///  A User controlled button plugin with memory fuctions for the following settings:
    ///  * Detector [FM, NFM, AM, SAM, CW, USB, LSB, DSB, Raw]
    ///  * Filter BW
    ///  * Filter Order
    ///  * Squelch Enable
    ///  * Squelch Threshold
    ///  * Step Size
    /// </summary>
    public class ModePresetsPlugin : ISharpPlugin
    {
        private const string _displayName = "Mode Presets";
        
        private ModePresetsPanel _guiControl;

        public string DisplayName
        {
            get { return _displayName; }
        }

        public UserControl Gui
        {
            get { return _guiControl; }
        }

        /// <summary>
        /// The panel exists only after Initialize, so Gui returns null before then.
        /// </summary>
        public void Initialize(ISharpControl control)
        {
            _guiControl = new ModePresetsPanel(control);
        }

        /// <summary>
        /// Saves layout, font, overlay flag and presets on shutdown. Nothing is saved if Initialize
        /// never ran.
        /// </summary>
        public void Close()
        {
            if (_guiControl != null)
            {
                _guiControl.StoreSettings();
            }
        }
    }
}
