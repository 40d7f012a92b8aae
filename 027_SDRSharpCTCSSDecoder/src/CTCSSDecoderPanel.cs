/*
 * Lists the CTCSS tones in a drop-down, restores the stored wanted tone, and turns the choice into
 * the processor's SquelchLevel through SetGain, which runs at construction, on each selection
 * change and on Reset. EnableControls and DisableControls switch the drop-down, the processor and
 * a 200 ms timer together. While the timer runs, each tick reads DecodeTone, ToneIsDetected and
 * IsSquelchOpen from the shared processor and shows them. StoreSettings saves the wanted tone in
 * Hz, 0 for Off.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using SDRSharp.Common;
using SDRSharp.Radio;

namespace SDRSharp.CTCSSDecoder
{
    /// <summary>
    /// Shows the sub-audible tone the processor decodes and sets the tone its squelch waits for.
    /// </summary>
    public class CTCSSDecoderPanel : UserControl
    {
        private const string SquelchToneSetting = "CTCSSDecoder.SquelchTone";

        // The standard CTCSS tones in Hz; "Off" (no wanted tone) comes first in the list.
        private static readonly float[] Tones =
        {
            67.0f, 69.3f, 71.9f, 74.4f, 77.0f, 79.7f, 82.5f, 85.4f, 88.5f, 91.5f, 94.8f, 97.4f,
            100.0f, 103.5f, 107.2f, 110.9f, 114.8f, 118.8f, 123.0f, 127.3f, 131.8f, 136.5f, 141.3f,
            146.2f, 151.4f, 156.7f, 159.8f, 162.2f, 165.5f, 167.9f, 171.3f, 173.8f, 177.3f, 179.9f,
            183.5f, 186.2f, 189.9f, 192.8f, 196.6f, 199.5f, 203.5f, 206.5f, 210.7f, 218.1f, 225.7f,
            229.1f, 233.6f, 241.8f, 250.3f, 254.1f
        };

        /// <summary>
        /// Shared with the audio stream: the panel writes Enabled and SquelchLevel and reads the
        /// decoder's state back on each timer tick.
        /// </summary>
        private readonly AudioProcessor _audioProcessor;
        private readonly ISharpControl _control;
        /// <summary>
        /// Owns the timer, so Dispose frees it with the panel.
        /// </summary>
        private IContainer components;
        private GroupBox decoderGroupBox;
        private Label toneTitleLabel;
        private Label toneLabel;
        private Label detectedLabel;
        private Label squelchToneTitleLabel;
        private ComboBox squelchToneComboBox;
        private Label squelchLabel;
        private Timer displayUpdateTimer;

        /// <summary>
        /// The stored tone is restored and handed to the processor; the controls stay disabled
        /// until the radio starts.
        /// </summary>
        public CTCSSDecoderPanel(AudioProcessor audioProcessor, ISharpControl control)
        {
            InitializeComponent();
            _audioProcessor = audioProcessor;
            _control = control;
            // "Off" sits at index 0, so a drop-down index is always the tone's index in Tones plus
            // one.
            squelchToneComboBox.Items.Add("Off");
            foreach (var tone in Tones)
            {
                squelchToneComboBox.Items.Add(tone.ToString("0.0", CultureInfo.InvariantCulture));
            }
            var stored = (float)Utils.GetDoubleSetting(SquelchToneSetting, 0);
            // Array.IndexOf gives -1 for a value not in Tones, including the stored 0 for Off, so
            // the index becomes 0 (Off); a stored 100.0 gives 12 + 1 = 13.
            squelchToneComboBox.SelectedIndex = Array.IndexOf(Tones, stored) + 1;
            // Subscribed only after the restore, so setting SelectedIndex above does not call the
            // handler; SetGain is called directly on the next line.
            squelchToneComboBox.SelectedIndexChanged += squelchToneComboBox_SelectedIndexChanged;
            SetGain();
            ChangeColors();
            DisableControls();
        }

        /// <summary>
        /// The wanted tone in Hz, 0 when the tone squelch is off.
        /// </summary>
        private float SquelchTone
        {
            // Index 1 gives Tones[0], 67.0 Hz; index 0 gives 0.
            get { return squelchToneComboBox.SelectedIndex > 0 ? Tones[squelchToneComboBox.SelectedIndex - 1] : 0f; }
        }

        public void StoreSettings()
        {
            Utils.SaveSetting(SquelchToneSetting, SquelchTone);
        }

        /// <summary>
        /// The processor decodes, and may mute, only while the controls are enabled.
        /// </summary>
        public void EnableControls()
        {
            squelchToneComboBox.Enabled = true;
            _audioProcessor.Enabled = true;
            displayUpdateTimer.Enabled = true;
        }

        public void DisableControls()
        {
            squelchToneComboBox.Enabled = false;
            _audioProcessor.Enabled = false;
            displayUpdateTimer.Enabled = false;
            // Clears the labels so no stale tone stays shown while the timer is stopped.
            ShowNoTone();
        }

        /// <summary>
        /// Sets what the processor lets through: the tone squelch applies to NFM audio only, other
        /// detectors pass at full gain. The processor builds a new decoder for it.
        /// </summary>
        public void SetGain()
        {
            // The panel does not watch DetectorType itself, so SetGain must run again when the
            // detector changes; with AM selected the level stays 0 whatever tone is chosen.
            _audioProcessor.SquelchLevel = _control.DetectorType == DetectorType.NFM ? SquelchTone : 0f;
        }

        /// <summary>
        /// Clears the shown tone; the new decoder starts with a closed squelch until the wanted
        /// tone is heard on the new frequency.
        /// </summary>
        public void Reset()
        {
            ShowNoTone();
            SetGain();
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

        private void ShowNoTone()
        {
            toneLabel.Text = "---";
            detectedLabel.Text = "No tone";
            // Undoes the LimeGreen a tick may have set, using the current theme colour.
            detectedLabel.ForeColor = ForeColor;
            squelchLabel.Text = string.Empty;
        }

        private void squelchToneComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetGain();
        }

        private void displayUpdateTimer_Tick(object sender, EventArgs e)
        {
            var tone = _audioProcessor.DecodeTone;
            // A tone of 0 or less means nothing decoded and shows as "---".
            toneLabel.Text = tone > 0 ? tone.ToString("0.0", CultureInfo.InvariantCulture) + " Hz" : "---";
            var detected = _audioProcessor.ToneIsDetected;
            detectedLabel.Text = detected ? "Tone detected" : "No tone";
            detectedLabel.ForeColor = detected ? Color.LimeGreen : ForeColor;
            // Shown only under the same condition SetGain uses (a tone chosen and NFM), so the
            // label matches whether the squelch can act at all.
            squelchLabel.Text = SquelchTone > 0 && _control.DetectorType == DetectorType.NFM
                ? (_audioProcessor.IsSquelchOpen ? "Squelch open" : "Squelch closed")
                : string.Empty;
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
            toneTitleLabel = new Label();
            toneLabel = new Label();
            detectedLabel = new Label();
            squelchToneTitleLabel = new Label();
            squelchToneComboBox = new ComboBox();
            squelchLabel = new Label();
            displayUpdateTimer = new Timer(components);
            decoderGroupBox.SuspendLayout();
            SuspendLayout();
            // 
            // decoderGroupBox
            // 
            decoderGroupBox.Controls.Add(toneTitleLabel);
            decoderGroupBox.Controls.Add(toneLabel);
            decoderGroupBox.Controls.Add(detectedLabel);
            decoderGroupBox.Controls.Add(squelchToneTitleLabel);
            decoderGroupBox.Controls.Add(squelchToneComboBox);
            decoderGroupBox.Controls.Add(squelchLabel);
            decoderGroupBox.Dock = DockStyle.Fill;
            decoderGroupBox.Name = "decoderGroupBox";
            decoderGroupBox.TabStop = false;
            decoderGroupBox.Text = "CTCSS";
            // 
            // toneTitleLabel
            // 
            toneTitleLabel.AutoSize = true;
            toneTitleLabel.Location = new Point(8, 22);
            toneTitleLabel.Name = "toneTitleLabel";
            toneTitleLabel.Text = "Tone";
            // 
            // toneLabel
            // 
            toneLabel.Font = new Font(Font.FontFamily, 12f, FontStyle.Bold);
            toneLabel.Location = new Point(60, 17);
            toneLabel.Name = "toneLabel";
            toneLabel.Size = new Size(100, 22);
            toneLabel.Text = "---";
            // 
            // detectedLabel
            // 
            detectedLabel.AutoSize = true;
            detectedLabel.Location = new Point(60, 42);
            detectedLabel.Name = "detectedLabel";
            detectedLabel.Text = "No tone";
            // 
            // squelchToneTitleLabel
            // 
            squelchToneTitleLabel.AutoSize = true;
            squelchToneTitleLabel.Location = new Point(8, 68);
            squelchToneTitleLabel.Name = "squelchToneTitleLabel";
            squelchToneTitleLabel.Text = "Squelch";
            // 
            // squelchToneComboBox
            // 
            squelchToneComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            squelchToneComboBox.Location = new Point(60, 64);
            squelchToneComboBox.Name = "squelchToneComboBox";
            squelchToneComboBox.Size = new Size(70, 21);
            // 
            // squelchLabel
            // 
            squelchLabel.AutoSize = true;
            squelchLabel.Location = new Point(136, 68);
            squelchLabel.Name = "squelchLabel";
            // 
            // displayUpdateTimer
            // 
            displayUpdateTimer.Interval = 200;
            displayUpdateTimer.Tick += displayUpdateTimer_Tick;
            // 
            // CTCSSDecoderPanel
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(decoderGroupBox);
            Name = "CTCSSDecoderPanel";
            Size = new Size(230, 100);
            decoderGroupBox.ResumeLayout(false);
            decoderGroupBox.PerformLayout();
            ResumeLayout(false);
        }
    }
}
