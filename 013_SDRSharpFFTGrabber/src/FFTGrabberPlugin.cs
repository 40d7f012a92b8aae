/*
 * Registers the screenshot tool with the SDR# host: Initialize keeps the host control and builds
 * the MainPanel that Gui then returns, so Gui is null until the host calls Initialize. DisplayName
 * gives a fixed label, and Close does nothing.
 */
using Microsoft.VisualBasic;


using System.Windows.Forms;
using System.Drawing.Imaging;
using SDRSharp.Common;
using SDRSharp.Radio;



namespace SDRSharp.FFTGrabber
{
    public class FFTGrabberPlugin : ISharpPlugin
    {

        private UserControl _Gui;
        private ISharpControl _control;

        public FFTGrabberPlugin()
        {
        }
        public UserControl Gui
        {
            get
            {
                return _Gui;
            }
        }

        public string DisplayName
        {
            get
            {
                return "FFT抓取器";
            }
        }

        public void Initialize(ISharpControl control)
        {
            _control = control;
            _Gui = new MainPanel(_control);
        }

        public void Close()
        {
        }
    }
}
