using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using SDRSharp.Common;
using SDRSharp.Radio;

namespace SDRSharp.DCSDecoder
{
    /// <summary>
    /// Shows the DCS words the processor receives, as bits and as the code they carry, and sets
    /// whether the processor mutes the audio.
    /// </summary>
    public class DCSDecoderPanel : UserControl
    {
        private const string MuteSetting = "DCSDecoder.Mute";
        private const int BitPerWord = 23;
        // Generator of the (23,12) Golay code that protects a DCS word.
        private const int GolayPolynomial = 0xC75;
        // The 104 standard DCS codes, in octal.
        private const string StandardCodes =
            "023 025 026 031 032 036 043 047 051 053 054 065 071 072 073 074 114 115 116 122 125 131 132 134 143 145 " +
            "152 155 156 162 165 172 174 205 212 223 225 226 243 244 245 246 251 252 255 261 263 265 266 271 274 306 " +
            "311 315 325 331 332 343 346 351 356 364 365 371 411 412 413 423 431 432 445 446 452 454 455 462 464 465 " +
            "466 503 506 516 523 526 532 546 565 606 612 624 627 631 632 654 662 664 703 712 723 731 732 734 743 754";

        private readonly AudioProcessor _audioProcessor;
        private readonly ISharpControl _control;
        private IContainer components;
        private GroupBox decoderGroupBox;
        private Label codeTitleLabel;
        private Label codeLabel;
        private Label bitsLabel;
        private CheckBox muteCheckBox;
        private Timer displayUpdateTimer;

        /// <summary>
        /// The stored Mute is restored and handed to the processor; the controls stay disabled
        /// until the radio starts.
        /// </summary>
        public DCSDecoderPanel(AudioProcessor audioProcessor, ISharpControl control)
        {
            InitializeComponent();
            _audioProcessor = audioProcessor;
            _control = control;
            muteCheckBox.Checked = Utils.GetBooleanSetting(MuteSetting);
            muteCheckBox.CheckedChanged += muteCheckBox_CheckedChanged;
            SetGain();
            ChangeColors();
            DisableControls();
        }

        public void StoreSettings()
        {
            Utils.SaveSetting(MuteSetting, muteCheckBox.Checked);
        }

        /// <summary>
        /// The processor decodes, and may mute, only while the controls are enabled.
        /// </summary>
        public void EnableControls()
        {
            muteCheckBox.Enabled = true;
            _audioProcessor.Enabled = true;
            displayUpdateTimer.Enabled = true;
        }

        public void DisableControls()
        {
            muteCheckBox.Enabled = false;
            _audioProcessor.Enabled = false;
            displayUpdateTimer.Enabled = false;
            Reset();
        }

        /// <summary>
        /// Sets what the processor lets through: Mute silences NFM audio only, other detectors
        /// pass at full gain.
        /// </summary>
        public void SetGain()
        {
            _audioProcessor.Mute = muteCheckBox.Checked && _control.DetectorType == DetectorType.NFM;
        }

        /// <summary>
        /// Clears the shown word until one is received on the new frequency.
        /// </summary>
        public void Reset()
        {
            codeLabel.Text = "---";
            bitsLabel.Text = string.Empty;
        }

        public void ChangeColors()
        {
            if (_control.ThemeIsDark)
            {
                BackColor = Color.FromArgb(45, 45, 48);
                ForeColor = Color.Gainsboro;
            }
            else
            {
                BackColor = SystemColors.Control;
                ForeColor = SystemColors.ControlText;
            }
        }

        private void muteCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            SetGain();
        }

        private void displayUpdateTimer_Tick(object sender, EventArgs e)
        {
            if (!_audioProcessor.CodeAvailable)
            {
                return;
            }
            var bits = (byte[])_audioProcessor.ReceivedCode.Clone();
            var text = new StringBuilder(BitPerWord);
            foreach (var bit in bits)
            {
                text.Append(bit != 0 ? '1' : '0');
            }
            bitsLabel.Text = text.ToString();
            var code = CodeName(bits);
            if (code != null)
            {
                codeLabel.Text = code;
            }
        }

        /// <summary>
        /// The word is sent again and again from no fixed start, so each of its 23 rotations is
        /// tried, first as sent (N) then inverted (I). A DCS word, first bit first, is the code's
        /// nine bits, the marker bits 0 0 1 and the eleven Golay check bits. Several rotations can
        /// be DCS words: the one that is a standard code is named, else the lowest. Null when no
        /// rotation is a DCS word.
        /// </summary>
        private static string CodeName(byte[] bits)
        {
            for (var inverted = 0; inverted < 2; inverted++)
            {
                var lowest = -1;
                for (var start = 0; start < BitPerWord; start++)
                {
                    var word = 0;
                    for (var k = 0; k < BitPerWord; k++)
                    {
                        if ((bits[(start + k) % BitPerWord] != 0) != (inverted == 1))
                        {
                            word |= 1 << k;
                        }
                    }
                    var data = word & 0xFFF;
                    if ((data & 0xE00) == 0x800 && (word >> 12) == GolayCheckBits(data) && (lowest < 0 || IsStandard(data & 0x1FF) || (data & 0x1FF) < lowest && !IsStandard(lowest)))
                    {
                        lowest = data & 0x1FF;
                    }
                }
                if (lowest >= 0)
                {
                    return "D" + Convert.ToString(lowest, 8).PadLeft(3, '0') + (inverted == 1 ? "I" : "N");
                }
            }
            return null;
        }

        private static bool IsStandard(int code)
        {
            return StandardCodes.Contains(Convert.ToString(code, 8).PadLeft(3, '0'));
        }

        private static int GolayCheckBits(int data)
        {
            var remainder = data << 11;
            for (var i = 22; i >= 11; i--)
            {
                if ((remainder >> i & 1) != 0)
                {
                    remainder ^= GolayPolynomial << (i - 11);
                }
            }
            return remainder;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            decoderGroupBox = new GroupBox();
            codeTitleLabel = new Label();
            codeLabel = new Label();
            bitsLabel = new Label();
            muteCheckBox = new CheckBox();
            displayUpdateTimer = new Timer(components);
            decoderGroupBox.SuspendLayout();
            SuspendLayout();
            // 
            // decoderGroupBox
            // 
            decoderGroupBox.Controls.Add(codeTitleLabel);
            decoderGroupBox.Controls.Add(codeLabel);
            decoderGroupBox.Controls.Add(bitsLabel);
            decoderGroupBox.Controls.Add(muteCheckBox);
            decoderGroupBox.Dock = DockStyle.Fill;
            decoderGroupBox.Name = "decoderGroupBox";
            decoderGroupBox.TabStop = false;
            decoderGroupBox.Text = "DCS";
            // 
            // codeTitleLabel
            // 
            codeTitleLabel.AutoSize = true;
            codeTitleLabel.Location = new Point(8, 22);
            codeTitleLabel.Name = "codeTitleLabel";
            codeTitleLabel.Text = "Code";
            // 
            // codeLabel
            // 
            codeLabel.Font = new Font(Font.FontFamily, 12f, FontStyle.Bold);
            codeLabel.Location = new Point(60, 17);
            codeLabel.Name = "codeLabel";
            codeLabel.Size = new Size(100, 22);
            codeLabel.Text = "---";
            // 
            // bitsLabel
            // 
            bitsLabel.AutoSize = true;
            bitsLabel.Font = new Font(FontFamily.GenericMonospace, 8f);
            bitsLabel.Location = new Point(8, 44);
            bitsLabel.Name = "bitsLabel";
            // 
            // muteCheckBox
            // 
            muteCheckBox.AutoSize = true;
            muteCheckBox.Location = new Point(10, 66);
            muteCheckBox.Name = "muteCheckBox";
            muteCheckBox.Text = "Mute";
            muteCheckBox.UseVisualStyleBackColor = true;
            // 
            // displayUpdateTimer
            // 
            displayUpdateTimer.Interval = 200;
            displayUpdateTimer.Tick += displayUpdateTimer_Tick;
            // 
            // DCSDecoderPanel
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(decoderGroupBox);
            Name = "DCSDecoderPanel";
            Size = new Size(230, 100);
            decoderGroupBox.ResumeLayout(false);
            decoderGroupBox.PerformLayout();
            ResumeLayout(false);
        }
    }
}
