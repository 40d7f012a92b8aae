using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SDRSharp.AccessibilityPlugin
{
    /// <summary>
    /// The list of keyboard shortcuts, in the host window's colour. H (through the plug-in) or
    /// Close ends it.
    /// </summary>
    public class KeyLegend : Form
    {
        /// <summary>
        /// The columns line up only because the label uses a monospace font. Changing the font or
        /// tab spacing breaks the alignment.
        /// </summary>
        internal const string LegendText =
            "Hold a key and press Left/Right (or -/=):\r\n" +
            "  Z  Zoom\r\n" +
            "  F  Frequency (by the tuning step)\r\n" +
            "  B  Filter bandwidth\r\n" +
            "  S  Squelch level (AM, NFM)\r\n" +
            "  V  Audio gain\r\n" +
            "\r\n" +
            "Bands:\r\n" +
            "  F1  AM broadcast    Shift+F1  80 m\r\n" +
            "  F2  FM broadcast    Shift+F2  160 m\r\n" +
            "  F3  Air band        F4  70 cm        F5  2 m\r\n" +
            "  F6  10 m            F7  12 m         F8  15 m\r\n" +
            "  F9  17 m            F10  20 m        F11  40 m\r\n" +
            "  F12  60 m\r\n" +
            "\r\n" +
            "Detectors:\r\n" +
            "  A  AM    C  CW    D  DSB    N  NFM\r\n" +
            "  L  LSB   R  RAW   U  USB    W  WFM\r\n" +
            "\r\n" +
            "Toggles:\r\n" +
            "  T  Time markers    Q  Squelch     P  Mark peaks\r\n" +
            "  M  Mute            G  Snap to grid\r\n" +
            "\r\n" +
            "  Space   Start / stop the radio\r\n" +
            "  Ctrl+X  Suspend / resume the shortcuts\r\n" +
            "  H       This key legend\r\n" +
            "  K       Direct frequency entry";

        private IContainer components;
        internal Label LegendLabel;
        internal Button CloseButton;

        public KeyLegend(Color backColor)
        {
            this.InitializeComponent();
            this.BackColor = backColor;
            // This uses the same darkness rule as the other panels. Only the label is recoloured;
            // the Close button keeps its system colours.
            this.LegendLabel.ForeColor = (backColor.R <= 100 && backColor.G <= 100 && backColor.B <= 100) ? Color.White : Color.Black;
        }

        private void CloseButton_Click(object sender, EventArgs e)
        {
            // Escape reaches this handler too, because CloseButton is also the form's
            // CancelButton.
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this.LegendLabel = new Label();
            this.CloseButton = new Button();
            this.SuspendLayout();
            this.LegendLabel.AutoSize = true;
            this.LegendLabel.Font = new Font(FontFamily.GenericMonospace, 10F);
            this.LegendLabel.Location = new Point(12, 12);
            this.LegendLabel.Name = "LegendLabel";
            this.LegendLabel.Text = LegendText;
            this.CloseButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.CloseButton.DialogResult = DialogResult.Cancel;
            this.CloseButton.Location = new Point(392, 452);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new Size(75, 26);
            this.CloseButton.Text = "Close";
            this.CloseButton.Click += new EventHandler(this.CloseButton_Click);
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.CloseButton;
            this.ClientSize = new Size(480, 490);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.LegendLabel);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "KeyLegend";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Keyboard Shortcuts";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
