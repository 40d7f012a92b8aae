/*
 * Loads the last RAW format from settings into the controls, clamping the rate to the spin box
 * range and falling back to 16 bits and 2 channels when a saved value is not in a list. OK saves
 * the choices to settings and then gives them to the reader, with one channel turned into two at
 * half the rate. Cancel closes through the button's DialogResult, so the settings are left as they
 * were too.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using SDRSharp.Radio;

namespace SDRSharp.WAVPlayer
{
    /// <summary>
    /// Asks the sample format of a file with no header (RAW and ".IQ"). OK writes it into the
    /// reader's RAWSamplerate, RAWBitPerSample, RAWChannels and RAWFloat; Cancel leaves them.
    /// </summary>
    internal class RawConfigForm : Form
    {
        private readonly FileReader _reader;

        private Label sampleRateLabel;
        private NumericUpDown sampleRateNumericUpDown;
        private Label bitsLabel;
        private ComboBox bitsComboBox;
        private Label channelsLabel;
        private ComboBox channelsComboBox;
        private CheckBox floatCheckBox;
        private Button okButton;
        private Button cancelButton;

        public RawConfigForm(FileReader reader)
        {
            _reader = reader;
            InitializeComponent();

            // NumericUpDown.Value throws outside Minimum..Maximum, so a saved 500 Hz shows as 1000
            // here instead of failing.
            sampleRateNumericUpDown.Value = Math.Max(sampleRateNumericUpDown.Minimum, Math.Min(sampleRateNumericUpDown.Maximum,
                (decimal)Utils.GetDoubleSetting("wavPlayerRawSampleRate", 2048000)));
            bitsComboBox.SelectedItem = Utils.GetIntSetting("wavPlayerRawBits", 16).ToString();
            // A saved value that is not in the list, such as 12, leaves no selection (index -1).
            // The fallback makes sure OK always finds an item to convert.
            if (bitsComboBox.SelectedIndex < 0)
            {
                bitsComboBox.SelectedItem = "16";
            }
            channelsComboBox.SelectedItem = Utils.GetIntSetting("wavPlayerRawChannels", 2).ToString();
            if (channelsComboBox.SelectedIndex < 0)
            {
                channelsComboBox.SelectedItem = "2";
            }
            floatCheckBox.Checked = Utils.GetBooleanSetting("wavPlayerRawFloat", false);
        }

        private void floatCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Float samples are 32 bits each.
            if (floatCheckBox.Checked)
            {
                bitsComboBox.SelectedItem = "32";
            }
            // Unchecking leaves 32 selected, and the user may then change it.
            bitsComboBox.Enabled = !floatCheckBox.Checked;
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            double sampleRate = (double)sampleRateNumericUpDown.Value;
            int bits = Convert.ToInt32(bitsComboBox.SelectedItem);
            int channels = Convert.ToInt32(channelsComboBox.SelectedItem);

            // Saved before the mono halving below, so the next dialog shows the rate as it was
            // entered.
            Utils.SaveSetting("wavPlayerRawSampleRate", sampleRate);
            Utils.SaveSetting("wavPlayerRawBits", bits);
            Utils.SaveSetting("wavPlayerRawChannels", channels);
            Utils.SaveSetting("wavPlayerRawFloat", floatCheckBox.Checked);

            // The reader takes every frame as one I/Q pair. One channel is read as a mono WAV file
            // is: two samples make a pair, at half the rate.
            if (channels == 1)
            {
                // For example, 2,048,000 Hz mono reaches the reader as 1,024,000 Hz with 2
                // channels.
                sampleRate /= 2;
                channels = 2;
            }

            _reader.RAWSamplerate = sampleRate;
            _reader.RAWBitPerSample = bits;
            _reader.RAWChannels = channels;
            _reader.RAWFloat = floatCheckBox.Checked;

            DialogResult = DialogResult.OK;
            Close();
        }

        private void InitializeComponent()
        {
            sampleRateLabel = new Label();
            sampleRateNumericUpDown = new NumericUpDown();
            bitsLabel = new Label();
            bitsComboBox = new ComboBox();
            channelsLabel = new Label();
            channelsComboBox = new ComboBox();
            floatCheckBox = new CheckBox();
            okButton = new Button();
            cancelButton = new Button();
            ((System.ComponentModel.ISupportInitialize)(sampleRateNumericUpDown)).BeginInit();
            SuspendLayout();
            // 
            // sampleRateLabel
            // 
            sampleRateLabel.AutoSize = true;
            sampleRateLabel.Location = new Point(9, 14);
            sampleRateLabel.Name = "sampleRateLabel";
            sampleRateLabel.Text = "Sample rate, Hz";
            // 
            // sampleRateNumericUpDown
            // 
            sampleRateNumericUpDown.Location = new Point(101, 12);
            sampleRateNumericUpDown.Minimum = 1000;
            sampleRateNumericUpDown.Maximum = 100000000;
            sampleRateNumericUpDown.Increment = 1000;
            sampleRateNumericUpDown.ThousandsSeparator = true;
            sampleRateNumericUpDown.Name = "sampleRateNumericUpDown";
            sampleRateNumericUpDown.Size = new Size(102, 20);
            sampleRateNumericUpDown.TabIndex = 0;
            // 
            // bitsLabel
            // 
            bitsLabel.AutoSize = true;
            bitsLabel.Location = new Point(9, 41);
            bitsLabel.Name = "bitsLabel";
            bitsLabel.Text = "Bits per sample";
            // 
            // bitsComboBox
            // 
            bitsComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            bitsComboBox.Items.AddRange(new object[] { "8", "16", "24", "32" });
            bitsComboBox.Location = new Point(101, 38);
            bitsComboBox.Name = "bitsComboBox";
            bitsComboBox.Size = new Size(102, 21);
            bitsComboBox.TabIndex = 1;
            // 
            // channelsLabel
            // 
            channelsLabel.AutoSize = true;
            channelsLabel.Location = new Point(9, 68);
            channelsLabel.Name = "channelsLabel";
            channelsLabel.Text = "Channels";
            // 
            // channelsComboBox
            // 
            channelsComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            channelsComboBox.Items.AddRange(new object[] { "1", "2" });
            channelsComboBox.Location = new Point(101, 65);
            channelsComboBox.Name = "channelsComboBox";
            channelsComboBox.Size = new Size(102, 21);
            channelsComboBox.TabIndex = 2;
            // 
            // floatCheckBox
            // 
            floatCheckBox.AutoSize = true;
            floatCheckBox.Location = new Point(12, 93);
            floatCheckBox.Name = "floatCheckBox";
            floatCheckBox.Text = "IEEE float";
            floatCheckBox.TabIndex = 3;
            floatCheckBox.UseVisualStyleBackColor = true;
            floatCheckBox.CheckedChanged += new EventHandler(floatCheckBox_CheckedChanged);
            // 
            // okButton
            // 
            okButton.Location = new Point(47, 122);
            okButton.Name = "okButton";
            okButton.Size = new Size(75, 23);
            okButton.TabIndex = 4;
            okButton.Text = "OK";
            okButton.UseVisualStyleBackColor = true;
            okButton.Click += new EventHandler(okButton_Click);
            // 
            // cancelButton
            // 
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new Point(128, 122);
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new Size(75, 23);
            cancelButton.TabIndex = 5;
            cancelButton.Text = "Cancel";
            cancelButton.UseVisualStyleBackColor = true;
            // 
            // RawConfigForm
            // 
            AcceptButton = okButton;
            CancelButton = cancelButton;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(218, 157);
            Controls.Add(sampleRateLabel);
            Controls.Add(sampleRateNumericUpDown);
            Controls.Add(bitsLabel);
            Controls.Add(bitsComboBox);
            Controls.Add(channelsLabel);
            Controls.Add(channelsComboBox);
            Controls.Add(floatCheckBox);
            Controls.Add(okButton);
            Controls.Add(cancelButton);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "RawConfigForm";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "RAW file format";
            ((System.ComponentModel.ISupportInitialize)(sampleRateNumericUpDown)).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
