/*
 * Hosts the APCO decoder's controls inside the radio host and drives a Player from them. The
 * constructor first checks for a 64-bit OS and the two plugin DLLs; if either check fails it
 * returns before _player and _control are assigned, and every later handler that guards on _player
 * does nothing. When the checks pass it loads the saved settings and calls the change handlers
 * directly so the Player gets them. A 500 ms timer then polls the Player's flags to update the
 * labels and to create or delete the DSD.VoiceActive marker file. Stop deletes the marker only if
 * this panel created it.
 */
using SDRSharp.Common;
using SDRSharp.Radio;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace SDRSharp.APCO
{
    public class APCOPanel : UserControl
    {
        private IContainer components;
        private CheckBox enableCheckBox;
        private Timer displayTimer;
        private Label bufferLabel;
        private TrackBar volumeTrackBar;
        private Label label2;
        private Label label1;
        private Label isApcoLabel;
        private Label voiceLabel;
        private Label label3;
        private CheckBox muteAudioCheckBox;
        private Label toLabel;
        /// <summary>
        /// The host control; it is only assigned once the OS and DLL checks have passed.
        /// </summary>
        private ISharpControl _control;
        private AudioProcessor _audioProcessor;
        private IFProcessor _ifProcessor;
        private Player _player;
        private const int DEFAULT_DELAY_VOICE_END = 2;
        private const int DEFAULT_DELAY_VOICE_END_MAX = 10;
        /// <summary>
        /// How long, in timer ticks, non-voice activity must last before the marker file is
        /// deleted. It is read from seconds in the constructor and doubled there.
        /// </summary>
        private int _defaultDelayVoiceEnd;
        /// <summary>
        /// Counts timer ticks without APCO voice while the marker file this panel created still
        /// exists.
        /// </summary>
        private int _delayVoiceEnd;
        /// <summary>
        /// True only while the marker file was created by this panel, so Stop and the timer never
        /// delete a file they did not create.
        /// </summary>
        private bool _isActiveFileSetup;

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
            this.enableCheckBox = new CheckBox();
            this.displayTimer = new Timer(this.components);
            this.bufferLabel = new Label();
            this.label2 = new Label();
            this.label1 = new Label();
            this.volumeTrackBar = new TrackBar();
            this.isApcoLabel = new Label();
            this.voiceLabel = new Label();
            this.label3 = new Label();
            this.muteAudioCheckBox = new CheckBox();
            this.toLabel = new Label();
            ((ISupportInitialize)this.volumeTrackBar).BeginInit();
            base.SuspendLayout();
            this.enableCheckBox.AutoSize = true;
            this.enableCheckBox.Location = new Point(3, 7);
            this.enableCheckBox.Name = "enableCheckBox";
            this.enableCheckBox.Size = new Size(15, 14);
            this.enableCheckBox.TabIndex = 2;
            this.enableCheckBox.UseVisualStyleBackColor = true;
            this.enableCheckBox.CheckedChanged += new EventHandler(this.enableCheckBox_CheckedChanged);
            this.displayTimer.Enabled = true;
            this.displayTimer.Interval = 500;
            this.displayTimer.Tick += new EventHandler(this.DisplayTimer_Tick);
            this.bufferLabel.AutoSize = true;
            this.bufferLabel.Location = new Point(3, 104);
            this.bufferLabel.Name = "bufferLabel";
            this.bufferLabel.Size = new Size(38, 13);
            this.bufferLabel.TabIndex = 9;
            this.bufferLabel.Text = "Buffer:";
            this.label2.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
            this.label2.AutoSize = true;
            this.label2.Location = new Point(148, 80);
            this.label2.Name = "label2";
            this.label2.Size = new Size(27, 13);
            this.label2.TabIndex = 13;
            this.label2.Text = "Max";
            this.label1.AutoSize = true;
            this.label1.Location = new Point(3, 80);
            this.label1.Name = "label1";
            this.label1.Size = new Size(24, 13);
            this.label1.TabIndex = 12;
            this.label1.Text = "Min";
            this.volumeTrackBar.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            this.volumeTrackBar.AutoSize = false;
            this.volumeTrackBar.Location = new Point(6, 55);
            this.volumeTrackBar.Maximum = 100;
            this.volumeTrackBar.Name = "volumeTrackBar";
            this.volumeTrackBar.Size = new Size(169, 34);
            this.volumeTrackBar.TabIndex = 11;
            this.volumeTrackBar.TickFrequency = 10;
            this.volumeTrackBar.Value = 50;
            this.volumeTrackBar.Scroll += new EventHandler(this.VolumeTrackBar_Scroll);
            this.isApcoLabel.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
            this.isApcoLabel.AutoSize = true;
            this.isApcoLabel.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.isApcoLabel.Location = new Point(93, 8);
            this.isApcoLabel.Name = "isApcoLabel";
            this.isApcoLabel.Size = new Size(40, 13);
            this.isApcoLabel.TabIndex = 14;
            this.isApcoLabel.Text = "APCO";
            this.isApcoLabel.Visible = false;
            this.voiceLabel.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
            this.voiceLabel.AutoSize = true;
            this.voiceLabel.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.voiceLabel.Location = new Point(139, 8);
            this.voiceLabel.Name = "voiceLabel";
            this.voiceLabel.Size = new Size(39, 13);
            this.voiceLabel.TabIndex = 15;
            this.voiceLabel.Text = "Voice";
            this.voiceLabel.Visible = false;
            this.label3.AutoSize = true;
            this.label3.Location = new Point(20, 7);
            this.label3.Name = "label3";
            this.label3.Size = new Size(46, 13);
            this.label3.TabIndex = 16;
            this.label3.Text = "Enabled";
            this.muteAudioCheckBox.AutoSize = true;
            this.muteAudioCheckBox.Location = new Point(3, 30);
            this.muteAudioCheckBox.Name = "muteAudioCheckBox";
            this.muteAudioCheckBox.Size = new Size(176, 17);
            this.muteAudioCheckBox.TabIndex = 17;
            this.muteAudioCheckBox.Text = "Always mute Non-APCO activity";
            this.muteAudioCheckBox.UseVisualStyleBackColor = true;
            this.muteAudioCheckBox.CheckedChanged += new EventHandler(this.muteAudioCheckBox_CheckedChanged);
            this.toLabel.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
            this.toLabel.AutoSize = true;
            this.toLabel.Font = new Font("Microsoft Sans Serif", 6f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.toLabel.Location = new Point(142, 23);
            this.toLabel.Name = "toLabel";
            this.toLabel.Size = new Size(24, 9);
            this.toLabel.TabIndex = 19;
            this.toLabel.Text = "TO: 0";
            this.toLabel.Visible = false;
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.Controls.Add(this.toLabel);
            base.Controls.Add(this.muteAudioCheckBox);
            base.Controls.Add(this.label3);
            base.Controls.Add(this.voiceLabel);
            base.Controls.Add(this.enableCheckBox);
            base.Controls.Add(this.label2);
            base.Controls.Add(this.isApcoLabel);
            base.Controls.Add(this.label1);
            base.Controls.Add(this.volumeTrackBar);
            base.Controls.Add(this.bufferLabel);
            base.Name = "APCOPanel";
            base.Size = new Size(204, 150);
            base.Load += new EventHandler(this.APCOPanel_Load);
            ((ISupportInitialize)this.volumeTrackBar).EndInit();
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        public APCOPanel(AudioProcessor audioProcessor, IFProcessor ifProcessor, ISharpControl control)
        {
            this.InitializeComponent();
            if (!System.Environment.Is64BitOperatingSystem)
            {
                this.SetErrorMessage("ERROR: APCO only works with 64 bit OS");
                return;
            }
            // DetectDllPath has already shown its own error, so the constructor leaves the panel
            // unwired.
            if (!this.DetectDllPath())
            {
                return;
            }
            this._audioProcessor = audioProcessor;
            this._ifProcessor = ifProcessor;
            this._control = control;
            this._control.PropertyChanged += new PropertyChangedEventHandler(this.PropertyChangedHandler);
            this._player = new Player(this._ifProcessor, this._audioProcessor);
            // Calling the handlers directly pushes the loaded values into the Player, because
            // setting them in code before this point did not reach it.
            this.volumeTrackBar.Value = Utils.GetIntSetting("apco.gain", 50);
            this.VolumeTrackBar_Scroll(null, null);
            this.enableCheckBox.Checked = Utils.GetBooleanSetting("apco.enabled");
            this.enableCheckBox_CheckedChanged(null, null);
            this.muteAudioCheckBox.Checked = Utils.GetBooleanSetting("apco.alwaysmute");
            this.muteAudioCheckBox_CheckedChanged(null, null);
            // The setting is in seconds and must be 2..10, otherwise it falls back to 2. Doubling
            // turns it into 500 ms ticks: 3 becomes 6 ticks, or 3000 ms.
            this._defaultDelayVoiceEnd = Utils.GetIntSetting("apco.delayvoiceend", 2);
            if (this._defaultDelayVoiceEnd < 2 || this._defaultDelayVoiceEnd > 10)
            {
                this._defaultDelayVoiceEnd = 2;
            }
            this._defaultDelayVoiceEnd *= 2;
            // Removes a marker file left over from an earlier run, so voice is not reported before
            // any is decoded.
            if (File.Exists("DSD.VoiceActive"))
            {
                try
                {
                    File.Delete("DSD.VoiceActive");
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Searches the executable's folder and all subfolders. It requires exactly one copy of
        /// each DLL, and the path of apco_full.dll must contain the plugin DLL's folder. This is a
        /// substring test, so a subfolder of that folder also passes.
        /// </summary>
        private bool DetectDllPath()
        {
            string directoryName = Path.GetDirectoryName(Application.ExecutablePath);
            string[] source = Directory.GetFiles(directoryName, "SDRSharp.APCO.dll", SearchOption.AllDirectories);
            string[] files = Directory.GetFiles(directoryName, "apco_full.dll", SearchOption.AllDirectories);
            if (source.Length == 0)
            {
                this.SetErrorMessage("ERROR: Did not find 'SDRSharp.APCO.dll'");
                return false;
            }
            if (source.Length > 1)
            {
                this.SetErrorMessage("ERROR: Should only be one copy of 'SDRSharp.APCO.dll'");
                return false;
            }
            string text = Path.GetDirectoryName(source[0]);
            // Trims a trailing backslash so the substring test does not depend on it.
            if (text.EndsWith("\\"))
            {
                text = text.Substring(0, text.Length - 1);
            }
            if (files.Length == 0)
            {
                this.SetErrorMessage("ERROR: Did not find 'apco_full.dll'");
                return false;
            }
            if (files.Length > 1)
            {
                this.SetErrorMessage("ERROR: Should only be one copy of 'apco_full.dll'");
                return false;
            }
            if (!files[0].Contains(text))
            {
                this.SetErrorMessage("ERROR: 'SDRSharp.APCO.dll' and 'apco_full.dll' are not in same folder");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Stops the timer first, so its next tick cannot overwrite the error text with the buffer
        /// statistics. It also disables the checkbox so decoding cannot be turned on.
        /// </summary>
        private void SetErrorMessage(string ErrMessage)
        {
            this.displayTimer.Stop();
            this.enableCheckBox.Checked = false;
            this.enableCheckBox.Enabled = false;
            this.bufferLabel.Text = ErrMessage;
            this.bufferLabel.ForeColor = Color.Red;
        }

        private void PropertyChangedHandler(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "StartRadio":
                    // When the radio starts while decoding is enabled, audio is unmuted so the
                    // decoded voice can be heard.
                    if (this.enableCheckBox.Checked)
                    {
                        this._control.AudioIsMuted = false;
                    }
                    break;
                case "DetectorType":
                    // A detector change re-runs the enable logic, which stops decoding when the
                    // detector is no longer NFM.
                    this.enableCheckBox_CheckedChanged(null, null);
                    break;
            }
        }

        public void StoreSettings()
        {
            Utils.SaveSetting("apco.gain", this.volumeTrackBar.Value);
            Utils.SaveSetting("apco.enabled", this.enableCheckBox.Checked);
            Utils.SaveSetting("apco.alwaysmute", this.muteAudioCheckBox.Checked);
        }

        private void enableCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Decoding is only allowed in NFM. A checked box under any other detector stops the
            // Player, and checking it again is blocked.
            this.enableCheckBox.Enabled = (this._control.DetectorType == DetectorType.NFM);
            if (this.enableCheckBox.Checked && this.enableCheckBox.Enabled)
            {
                this.Start();
            }
            else
            {
                this.Stop();
            }
            // This is cleared after Stop has run, so Stop can still delete a marker created before
            // this change.
            this._isActiveFileSetup = false;
        }

        public void Start()
        {
            if (this._player == null)
            {
                this.bufferLabel.Text = "ERROR: Unexpected player NULL";
                this.bufferLabel.ForeColor = Color.Red;
                return;
            }
            this._delayVoiceEnd = 0;
            try
            {
                this._player.Start();
                this._control.AudioIsMuted = false;
            }
            catch (Exception exception)
            {
                // Unchecking the box raises CheckedChanged, which calls Stop again. The explicit
                // Stop call covers the case where the box was already unchecked.
                this.enableCheckBox.Checked = false;
                this._player.Stop();
                MessageBox.Show(exception.Message);
            }
        }

        public void Stop()
        {
            if (this._player != null)
            {
                this._player.Stop();
                // Clearing the statistics makes the next timer tick show zero for use and lost
                // blocks.
                this._player.IqBufferSize = 0;
                this._player.LostBuffers = 0;
            }
            this.isApcoLabel.Visible = false;
            this.voiceLabel.Visible = false;
            if (File.Exists("DSD.VoiceActive") && this._isActiveFileSetup)
            {
                try
                {
                    File.Delete("DSD.VoiceActive");
                }
                catch (Exception)
                {
                }
            }
            this._delayVoiceEnd = 0;
        }

        private void DisplayTimer_Tick(object sender, EventArgs e)
        {
            // Shows the elapsed non-voice time in ms: the tick count times the 500 ms interval, so
            // 4 ticks show "TO: 2000".
            this.toLabel.Text = "TO: " + this._delayVoiceEnd * this.displayTimer.Interval;
            if (this._player == null)
            {
                return;
            }
            if (this._control.IsPlaying)
            {
                this.isApcoLabel.Visible = this._player.IsApco;
                this.voiceLabel.Visible = this._player.IsVoice;
                this.voiceLabel.ForeColor = Color.LimeGreen;
                // While APCO voice is decoded the silence counter stays at zero and the marker
                // file exists.
                if (this._player.IsApco && this._player.IsVoice)
                {
                    this._delayVoiceEnd = 0;
                    if (!File.Exists("DSD.VoiceActive"))
                    {
                        try
                        {
                            File.Create("DSD.VoiceActive").Dispose();
                            this._isActiveFileSetup = true;
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                else
                {
                    // With the default of 2 seconds (4 ticks), the counter reaches 4 on the fourth
                    // quiet tick. The file is then deleted on the fifth, about 2.5 s after voice
                    // ended. If the delete fails, the counter keeps growing and the delete is
                    // tried again on each tick.
                    if (this._delayVoiceEnd >= this._defaultDelayVoiceEnd && File.Exists("DSD.VoiceActive") && this._isActiveFileSetup)
                    {
                        try
                        {
                            File.Delete("DSD.VoiceActive");
                            this._delayVoiceEnd = 0;
                            this._isActiveFileSetup = false;
                        }
                        catch (Exception)
                        {
                        }
                    }
                    if (File.Exists("DSD.VoiceActive") && this._isActiveFileSetup)
                    {
                        this._delayVoiceEnd++;
                    }
                }
            }
            else
            {
                this.isApcoLabel.Visible = false;
                this.voiceLabel.Visible = false;
            }
            // IqBufferSize is a whole-number percent of the IQ queue, and LostBuffers counts
            // blocks that were dropped.
            this.bufferLabel.Text = string.Format("Buffer: use {0:f1}% lost {1:f0}", this._player.IqBufferSize, this._player.LostBuffers);
        }

        private void VolumeTrackBar_Scroll(object sender, EventArgs e)
        {
            if (this._player == null)
            {
                return;
            }
            // Maps the 0..100 slider to a gain of 0..2, so the default 50 gives 1.0.
            this._player.Gain = (float)this.volumeTrackBar.Value * 0.02f;
        }

        private void muteAudioCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (this._player == null)
            {
                return;
            }
            this._player.AlwaysMute = this.muteAudioCheckBox.Checked;
        }

        private void APCOPanel_Load(object sender, EventArgs e)
        {
            // Applies red text again when loading, for an error message that was set during
            // construction.
            if (this.bufferLabel.Text.StartsWith("ERROR:"))
            {
                this.bufferLabel.ForeColor = Color.Red;
            }
        }
    }
}
