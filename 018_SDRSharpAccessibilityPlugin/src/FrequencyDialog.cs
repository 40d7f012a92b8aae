/*
 * Shows a fixed-size dialog holding a single DirectFrequencyControl that is bound to the given
 * radio control.
 */
using SDRSharp.Common;

namespace SDRSharp.AccessibilityPlugin
{
    public partial class FrequencyDialog : System.Windows.Forms.Form
    {
        private DirectFrequencyControl frequencyControl;
        private ISharpControl sharpControl;

        public FrequencyDialog(ISharpControl control)
        {
            this.sharpControl = control;

            InitializeComponent();
            this.frequencyControl = new DirectFrequencyControl(this.sharpControl);
            // The negative x places the control's first 150 pixels outside the dialog's left edge.
            // With a width of 597 it reaches 447, past the 435-pixel client width.
            this.frequencyControl.Location = new System.Drawing.Point(-150, 10);
            this.frequencyControl.Size = new System.Drawing.Size(597, 52);
            this.frequencyControl.Visible = true;
            this.Controls.Add(this.frequencyControl);
           
        }
    }
}
