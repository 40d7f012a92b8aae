using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using SDRSharp.Common;

namespace SDRSharp.AccessibilityPlugin
{
    /// <summary>
    /// Direct frequency entry: a number, its unit and "Set" (or Enter) tune the host there. The
    /// caption takes the left 150 pixels, which the frequency dialog places outside its edge.
    /// </summary>
    public class DirectFrequencyControl : UserControl
    {
        /// <summary>
        /// Parallel to Multipliers: the selected unit index picks the multiplier, so a new unit
        /// needs an entry in both.
        /// </summary>
        private static readonly string[] Units = { "Hz", "kHz", "MHz", "GHz" };
        private static readonly long[] Multipliers = { 1L, 1000L, 1000000L, 1000000000L };

        private readonly ISharpControl sharpControl;
        private IContainer components;
        internal TextBox FrequencyTextBox;
        internal ComboBox UnitComboBox;
        internal Button SetButton;
        private Label label1;
        private ToolTip toolTip1;

        public DirectFrequencyControl(ISharpControl control)
        {
            this.InitializeComponent();
            this.sharpControl = control;
            this.UnitComboBox.Items.AddRange(Units);
            // Index 2 is MHz, which matches the text below: the frequency divided by 1e6.
            this.UnitComboBox.SelectedIndex = 2;
            // 145500000 Hz shows as "145.5". Six decimals keep whole hertz. Invariant culture
            // writes a point, which SetFrequency reads back.
            this.FrequencyTextBox.Text = (this.sharpControl.Frequency / 1000000.0).ToString("0.######", CultureInfo.InvariantCulture);
            this.BackColorChanged += this.DirectFrequencyControl_BackColorChanged;
        }

        /// <summary>
        /// Tunes to the entered value; text that is not a positive number leaves the radio as it
        /// is. A comma is read as the decimal point.
        /// </summary>
        public bool SetFrequency()
        {
            double value;
            // A comma becomes a point, so "1,000.5" turns into "1.000.5" and fails to parse.
            // Thousands separators are not accepted.
            string text = this.FrequencyTextBox.Text.Trim().Replace(',', '.');
            // NumberStyles.Float also accepts an exponent such as "1e3". Zero, negatives and bad
            // text select the text for retyping.
            if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) || value <= 0)
            {
                this.FrequencyTextBox.SelectAll();
                return false;
            }
            try
            {
                // Example: 145.5 in MHz gives 145500000. Rounding stops floating error from
                // dropping a hertz in the cast.
                this.sharpControl.Frequency = (long)Math.Round(value * Multipliers[this.UnitComboBox.SelectedIndex]);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        private void SetButton_Click(object sender, EventArgs e)
        {
            this.SetFrequency();
        }

        private void FrequencyTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                this.SetFrequency();
                e.Handled = true;
                // Keeps the Enter key press from reaching the text box.
                e.SuppressKeyPress = true;
            }
        }

        private void DirectFrequencyControl_BackColorChanged(object sender, EventArgs e)
        {
            this.label1.ForeColor = (this.BackColor.R <= 100 && this.BackColor.G <= 100 && this.BackColor.B <= 100) ? Color.White : Color.Black;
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
            this.label1 = new Label();
            this.FrequencyTextBox = new TextBox();
            this.UnitComboBox = new ComboBox();
            this.SetButton = new Button();
            this.toolTip1 = new ToolTip(this.components);
            this.SuspendLayout();
            this.label1.AutoSize = true;
            this.label1.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Pixel, 0);
            this.label1.Location = new Point(12, 14);
            this.label1.Name = "label1";
            this.label1.Text = "Frequency Entry";
            this.FrequencyTextBox.Font = new Font("Microsoft Sans Serif", 15F, FontStyle.Regular, GraphicsUnit.Pixel, 0);
            this.FrequencyTextBox.Location = new Point(160, 10);
            this.FrequencyTextBox.Name = "FrequencyTextBox";
            this.FrequencyTextBox.Size = new Size(170, 24);
            this.FrequencyTextBox.TabIndex = 0;
            this.FrequencyTextBox.TextAlign = HorizontalAlignment.Right;
            this.toolTip1.SetToolTip(this.FrequencyTextBox, "Type the frequency, then press Enter");
            this.FrequencyTextBox.KeyDown += new KeyEventHandler(this.FrequencyTextBox_KeyDown);
            this.UnitComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.UnitComboBox.Location = new Point(340, 11);
            this.UnitComboBox.Name = "UnitComboBox";
            this.UnitComboBox.Size = new Size(70, 21);
            this.UnitComboBox.TabIndex = 1;
            this.toolTip1.SetToolTip(this.UnitComboBox, "Frequency Unit");
            this.SetButton.FlatStyle = FlatStyle.System;
            this.SetButton.Location = new Point(420, 9);
            this.SetButton.Name = "SetButton";
            this.SetButton.Size = new Size(60, 26);
            this.SetButton.TabIndex = 2;
            this.SetButton.Text = "Set";
            this.toolTip1.SetToolTip(this.SetButton, "Tune to the entered frequency");
            this.SetButton.Click += new EventHandler(this.SetButton_Click);
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.SetButton);
            this.Controls.Add(this.UnitComboBox);
            this.Controls.Add(this.FrequencyTextBox);
            this.Controls.Add(this.label1);
            this.Name = "DirectFrequencyControl";
            this.Size = new Size(597, 52);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
