// Stand-in for Telerik.WinControls.UI's RadLabel, RadCheckBox, RadButton and RadSpinEditor (Telerik
// UI for WinForms, which no registry serves): the Windows Forms label, check box, button and
// numeric up-down with the members the plug-ins call.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Telerik.WinControls.UI
{
    public class RadLabel : Label, ISupportInitialize
    {
        public RadLabel()
        {
            AutoSize = true;
        }

        public ContentAlignment TextAlignment
        {
            get => TextAlign;
            set => TextAlign = value;
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public class RadCheckBox : CheckBox, ISupportInitialize
    {
        public RadCheckBox()
        {
            AutoSize = true;
        }

        /// <summary>
        /// Set through CheckState, so CheckStateChanged follows (Mono's CheckBox raises only
        /// CheckedChanged when Checked is set).
        /// </summary>
        public new bool Checked
        {
            get => base.Checked;
            set => CheckState = value ? CheckState.Checked : CheckState.Unchecked;
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public class RadButton : Button, ISupportInitialize
    {
        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    /// <summary>
    /// A numeric up-down; NullableValue is its Value.
    /// </summary>
    public class RadSpinEditor : NumericUpDown
    {
        /// <summary>
        /// Kept only: the number stays left-aligned, as Mono draws right-aligned text under the
        /// up-down buttons.
        /// </summary>
        public HorizontalAlignment TextAlignment { get; set; }

        public decimal? NullableValue
        {
            get => Value;
            set => Value = value ?? Minimum;
        }
    }

    /// <summary>
    /// A table layout panel drawn double-buffered.
    /// </summary>
    public class DoubleBufferedTableLayoutPanel : TableLayoutPanel
    {
        public DoubleBufferedTableLayoutPanel()
        {
            DoubleBuffered = true;
        }
    }
}
