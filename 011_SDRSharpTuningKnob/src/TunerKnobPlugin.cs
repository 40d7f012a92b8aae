/*
 * Connects the tuning knob to the host through ISharpPlugin: Initialize keeps the host control and
 * builds a TunerKnoblPanel from it, and Gui returns that panel.
 */
using SDRSharp.Common;
using SDRSharp.Radio;
using System.Windows.Forms;

namespace SDRSharp.TuningKnob
{
    public class TunerKnobPlugin : ISharpPlugin
    {
        private UserControl _GUI;
        private ISharpControl _Control;

        public TunerKnobPlugin()
        {

        }

        /// <summary>
        /// Returns null until Initialize has created the panel.
        /// </summary>
        public System.Windows.Forms.UserControl Gui { get { return _GUI; } }
        public string DisplayName { get { return "Tuner Knob"; } }

        public void Initialize(ISharpControl control)
        {
            _Control = control;
            _GUI = new TunerKnoblPanel(_Control);
        }
        public void Close()
        {
        }
    }
}
