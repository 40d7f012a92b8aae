/*
 * A WinForms panel for the dPMR plugin that checks where the decoder DLLs sit, creates the Player,
 * and maps the UI controls onto the player's gain, mute and run state. Stored settings are applied
 * in the constructor and written back by StoreSettings. Changes in the host's radio properties
 * re-run the enable logic. A 500 ms timer shows the decoder's dPMR and voice flags and buffer
 * statistics. It also creates the file "DSD.VoiceActive" while dPMR voice is heard, and deletes it
 * after a configurable hold time.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using SDRSharp.Common;
using SDRSharp.Radio;

namespace SDRSharp.DPMR
{
    public class DPMRPanel : UserControl
    {
        private IContainer components;
        private CheckBox enableCheckBox;
        private Timer displayTimer;
        private Label bufferLabel;
        private TrackBar volumeTrackBar;
        private Label label2;
        private Label label1;
        private Label isDpmrLabel;
        private Label voiceLabel;
        private Label label3;
        private CheckBox muteAudioCheckBox;
        private Label toLabel;

        private ISharpControl _control;
        private readonly AudioProcessor _audioProcessor;
        private readonly IFProcessor _ifProcessor;
        private readonly Player _player;

        /// <summary>
        /// The voice-end hold setting is in seconds, and only values from DEFAULT_DELAY_VOICE_END
        /// to DEFAULT_DELAY_VOICE_END_MAX (2 to 10) are accepted.
        /// </summary>
        private const int DEFAULT_DELAY_VOICE_END = 2;
        private const int DEFAULT_DELAY_VOICE_END_MAX = 10;
        /// <summary>
        /// Hold limit in timer ticks, not seconds, once the constructor has doubled it.
        /// </summary>
        private int _defaultDelayVoiceEnd;
        /// <summary>
        /// Ticks counted since voice stopped while this panel owns the voice file, reset to 0
        /// whenever voice is seen again or the file is removed.
        /// </summary>
        private int _delayVoiceEnd;
        /// <summary>
        /// True only after this panel has created the voice file, so deletion and counting never
        /// act on a file made by something else.
        /// </summary>
        private bool _isActiveFileSetup;

        // Support voice jog using File existance

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code        
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.enableCheckBox = new System.Windows.Forms.CheckBox();
            this.displayTimer = new System.Windows.Forms.Timer(this.components);
            this.bufferLabel = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.volumeTrackBar = new System.Windows.Forms.TrackBar();
            this.isDpmrLabel = new System.Windows.Forms.Label();
            this.voiceLabel = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.muteAudioCheckBox = new System.Windows.Forms.CheckBox();
            this.toLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.volumeTrackBar)).BeginInit();
            this.SuspendLayout();
            // 
            // enableCheckBox
            // 
            this.enableCheckBox.AutoSize = true;
            this.enableCheckBox.Location = new System.Drawing.Point(3, 7);
            this.enableCheckBox.Name = "enableCheckBox";
            this.enableCheckBox.Size = new System.Drawing.Size(15, 14);
            this.enableCheckBox.TabIndex = 2;
            this.enableCheckBox.UseVisualStyleBackColor = true;
            this.enableCheckBox.CheckedChanged += new System.EventHandler(this.enableCheckBox_CheckedChanged);
            // 
            // displayTimer
            // 
            this.displayTimer.Enabled = true;
            this.displayTimer.Interval = 500;
            this.displayTimer.Tick += new System.EventHandler(this.DisplayTimer_Tick);
            // 
            // bufferLabel
            // 
            this.bufferLabel.AutoSize = true;
            this.bufferLabel.Location = new System.Drawing.Point(3, 104);
            this.bufferLabel.Name = "bufferLabel";
            this.bufferLabel.Size = new System.Drawing.Size(38, 13);
            this.bufferLabel.TabIndex = 9;
            this.bufferLabel.Text = "Buffer:";
            // 
            // label2
            // 
            this.label2.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(168, 80);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(27, 13);
            this.label2.TabIndex = 13;
            this.label2.Text = "Max";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 80);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(24, 13);
            this.label1.TabIndex = 12;
            this.label1.Text = "Min";
            // 
            // volumeTrackBar
            // 
            this.volumeTrackBar.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right)));
            this.volumeTrackBar.AutoSize = false;
            this.volumeTrackBar.Location = new System.Drawing.Point(6, 55);
            this.volumeTrackBar.Maximum = 100;
            this.volumeTrackBar.Name = "volumeTrackBar";
            this.volumeTrackBar.Size = new System.Drawing.Size(189, 34);
            this.volumeTrackBar.TabIndex = 11;
            this.volumeTrackBar.TickFrequency = 10;
            this.volumeTrackBar.Value = 50;
            this.volumeTrackBar.Scroll += new System.EventHandler(this.VolumeTrackBar_Scroll);
            // 
            // isDpmrLabel
            // 
            this.isDpmrLabel.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.isDpmrLabel.AutoSize = true;
            this.isDpmrLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, ((FontStyle)(System.Drawing.FontStyle.Bold)), ((GraphicsUnit)(System.Drawing.GraphicsUnit.Point)), ((Byte)(0)));
            this.isDpmrLabel.Location = new System.Drawing.Point(113, 8);
            this.isDpmrLabel.Name = "isDpmrLabel";
            this.isDpmrLabel.Size = new System.Drawing.Size(41, 13);
            this.isDpmrLabel.TabIndex = 14;
            this.isDpmrLabel.Text = "dPMR";
            this.isDpmrLabel.Visible = false;
            // 
            // voiceLabel
            // 
            this.voiceLabel.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.voiceLabel.AutoSize = true;
            this.voiceLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, ((FontStyle)(System.Drawing.FontStyle.Bold)), ((GraphicsUnit)(System.Drawing.GraphicsUnit.Point)), ((Byte)(0)));
            this.voiceLabel.Location = new System.Drawing.Point(159, 8);
            this.voiceLabel.Name = "voiceLabel";
            this.voiceLabel.Size = new System.Drawing.Size(39, 13);
            this.voiceLabel.TabIndex = 15;
            this.voiceLabel.Text = "Voice";
            this.voiceLabel.Visible = false;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(20, 7);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(46, 13);
            this.label3.TabIndex = 16;
            this.label3.Text = "Enabled";
            // 
            // muteAudioCheckBox
            // 
            this.muteAudioCheckBox.AutoSize = true;
            this.muteAudioCheckBox.Location = new System.Drawing.Point(3, 30);
            this.muteAudioCheckBox.Name = "muteAudioCheckBox";
            this.muteAudioCheckBox.Size = new System.Drawing.Size(177, 17);
            this.muteAudioCheckBox.TabIndex = 17;
            this.muteAudioCheckBox.Text = "Always mute Non-dPMR activity";
            this.muteAudioCheckBox.UseVisualStyleBackColor = true;
            this.muteAudioCheckBox.CheckedChanged += new System.EventHandler(this.muteAudioCheckBox_CheckedChanged);
            // 
            // toLabel
            // 
            this.toLabel.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.toLabel.AutoSize = true;
            this.toLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, ((GraphicsUnit)(System.Drawing.GraphicsUnit.Point)), ((Byte)(0)));
            this.toLabel.Location = new System.Drawing.Point(162, 23);
            this.toLabel.Name = "toLabel";
            this.toLabel.Size = new System.Drawing.Size(24, 9);
            this.toLabel.TabIndex = 19;
            this.toLabel.Text = "TO: 0";
            this.toLabel.Visible = false;
            // 
            // DPMRPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.toLabel);
            this.Controls.Add(this.muteAudioCheckBox);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.voiceLabel);
            this.Controls.Add(this.enableCheckBox);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.isDpmrLabel);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.volumeTrackBar);
            this.Controls.Add(this.bufferLabel);
            this.Name = "DPMRPanel";
            this.Size = new System.Drawing.Size(204, 150);
            ((System.ComponentModel.ISupportInitialize)(this.volumeTrackBar)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        public DPMRPanel(AudioProcessor audioProcessor, IFProcessor ifProcessor, ISharpControl control)
        {
            InitializeComponent();

            // When the DLL check fails, the constructor returns with _player and _control unset,
            // and SetErrorMessage has already disabled the panel; handlers that test _player for
            // null then do nothing.
            if (!DetectDllPath()) return;

            _audioProcessor = audioProcessor;
            _ifProcessor = ifProcessor;
            _control = control;
            _control.PropertyChanged += PropertyChangedHandler;

            _player = new Player(_ifProcessor, _audioProcessor);

            volumeTrackBar.Value = Utils.GetIntSetting("dpmr.gain", 50);
            // Setting TrackBar.Value from code does not raise Scroll, so the handler is called
            // directly to push the restored gain into the player.
            VolumeTrackBar_Scroll(null, null);
            enableCheckBox.Checked = Utils.GetBooleanSetting("dpmr.enabled");
            // CheckedChanged fires only when the value actually changes, so the handler is called
            // explicitly to apply the NFM check and start or stop the player in every case.
            enableCheckBox_CheckedChanged(null, null);
            muteAudioCheckBox.Checked = Utils.GetBooleanSetting("dpmr.alwaysmute");
            muteAudioCheckBox_CheckedChanged(null, null);
            _defaultDelayVoiceEnd = Utils.GetIntSetting("dpmr.delayvoiceend", DEFAULT_DELAY_VOICE_END);
            // Out-of-range stored values fall back to the default, e.g. 15 becomes 2.
            if ((_defaultDelayVoiceEnd < DEFAULT_DELAY_VOICE_END) || (_defaultDelayVoiceEnd > DEFAULT_DELAY_VOICE_END_MAX))
            {
                _defaultDelayVoiceEnd = DEFAULT_DELAY_VOICE_END;
            }
            // The limit becomes ticks: a setting of 3 seconds gives 6 ticks, and the default 2
            // gives 4.
            _defaultDelayVoiceEnd *= 2;   // Time is 500mS

            // Removes a voice file left over from an earlier run; a failed delete is ignored.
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
        /// Searches the executable folder and all its subfolders, and returns true only if exactly
        /// one copy of each DLL exists and the dpmr_full.dll path contains the folder of
        /// SDRSharp.DPMR.dll; otherwise it shows the reason and returns false.
        /// </summary>
        private bool DetectDllPath()
        {
            string exeFolder = Path.GetDirectoryName(Application.ExecutablePath);
            string[] sharpDpmrFiles = Directory.GetFiles(exeFolder, "SDRSharp.DPMR.dll", SearchOption.AllDirectories);
            string[] dpmrFiles = Directory.GetFiles(exeFolder, "dpmr_full.dll", SearchOption.AllDirectories);

            // Find 'SDRSharp.DPMR.dll'
            if (sharpDpmrFiles.Length == 0)
            {
                SetErrorMessage("ERROR: Did not find 'SDRSharp.DPMR.dll'");
                return false;
            }
            if (sharpDpmrFiles.Length > 1)
            {
                SetErrorMessage("ERROR: Should only be one copy of 'SDRSharp.DPMR.dll'");
                return false;
            }

            // 'SDRSharp.DPMR.dll' and 'dpmr_full.dll' must be in same folder

            // Extract folder
            string dpmrFolder = Path.GetDirectoryName(sharpDpmrFiles[0]);
            // Drops a trailing backslash so the folder string can be matched inside the other
            // file's full path.
            if (dpmrFolder.EndsWith("\\"))
            {
                dpmrFolder = dpmrFolder.Substring(0, dpmrFolder.Length - 1);
            }

            // Find 'dpmr_full.dll'
            if (dpmrFiles.Length == 0)
            {
                SetErrorMessage("ERROR: Did not find 'dpmr_full.dll'");
                return false;
            }
            if (dpmrFiles.Length > 1)
            {
                SetErrorMessage("ERROR: Should only be one copy of 'dpmr_full.dll'");
                return false;
            }

            // Identify the DPMR DLL folders
            if (!(dpmrFiles[0].Contains(dpmrFolder)))
            {
                // Reached when the folder string of SDRSharp.DPMR.dll does not occur as a
                // substring of the dpmr_full.dll path.
                SetErrorMessage("ERROR: 'SDRSharp.DPMR.dll' and 'dpmr_full.dll' are not in same folder");
                return false;
            };

            return true;
        }

        /// <summary>
        /// Stops the timer first, so the next tick cannot overwrite the red error text with buffer
        /// statistics, and disables the checkbox so the decoder cannot be switched on.
        /// </summary>
        private void SetErrorMessage(string ErrMessage)
        {
            displayTimer.Stop();
            enableCheckBox.Checked = false;
            enableCheckBox.Enabled = false;
            bufferLabel.Text = ErrMessage;
            bufferLabel.ForeColor = Color.Red;
        }

        /// <summary>
        /// Reacts to two host properties: starting the radio and changing the demodulator type.
        /// </summary>
        private void PropertyChangedHandler(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "StartRadio":
                    if (enableCheckBox.Checked)
                    {
                        // Clears the host mute when the radio starts with decoding enabled.
                        _control.AudioIsMuted = false;
                    }
                    break;

                case "DetectorType":
                    // A new detector type can make the checkbox usable or unusable, so the enable
                    // logic is re-run.
                    enableCheckBox_CheckedChanged(null, null);
                    break;
            }
        }

        /// <summary>
        /// Writes the same keys the constructor reads, so gain, enable and mute survive a restart.
        /// </summary>
        public void StoreSettings()
        {
            Utils.SaveSetting("dpmr.gain", volumeTrackBar.Value);
            Utils.SaveSetting("dpmr.enabled", enableCheckBox.Checked);
            Utils.SaveSetting("dpmr.alwaysmute", muteAudioCheckBox.Checked);
        }

        private void enableCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // The checkbox is only usable in NFM mode, and the player runs only when it is both
            // ticked and usable.
            enableCheckBox.Enabled = (_control.DetectorType == DetectorType.NFM);
            if (enableCheckBox.Checked && enableCheckBox.Enabled)
            {
                Start();
            }
            else
            {
                Stop();
            }
            // Cleared after Stop so the timer neither counts nor deletes until it creates the
            // voice file again.
            _isActiveFileSetup = false;
        }

        /// <summary>
        /// Resets the hold counter, starts the player and unmutes the host; on failure it unticks
        /// the box and shows the exception text.
        /// </summary>
        public void Start()
        {
            if (_player == null)
            {
                bufferLabel.Text = "ERROR: Unexpected player NULL";
                bufferLabel.ForeColor = Color.Red;
                return;
            }
            _delayVoiceEnd = 0;
            try
            {
                _player.Start();
                _control.AudioIsMuted = false;
            }
            catch (Exception ex)
            {
                // Unticking raises CheckedChanged, which calls Stop as well.
                enableCheckBox.Checked = false;
                _player.Stop();
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Stops the player, zeroes its statistics, hides the status labels and resets the hold
        /// counter.
        /// </summary>
        public void Stop()
        {
            if (_player != null)
            {
                _player.Stop();
                _player.IqBufferSize = 0;
                _player.LostBuffers = 0;
            }

            isDpmrLabel.Visible = false;
            voiceLabel.Visible = false;

            // Delete the voice active File
            if (File.Exists("DSD.VoiceActive") && _isActiveFileSetup)
            {
                // Deletion happens only if this panel created the file, and a failed delete is
                // ignored.
                try
                {
                    File.Delete("DSD.VoiceActive");
                }
                catch (Exception)
                {
                }
            }
            _delayVoiceEnd = 0;
        }

        /// <summary>
        /// The shown timeout is ticks times the 500 ms interval, e.g. 3 ticks show "TO: 1500".
        /// </summary>
        private void DisplayTimer_Tick(object sender, EventArgs e)
        {
            // Update voice LED status message
            toLabel.Text = "TO: "+(_delayVoiceEnd*displayTimer.Interval);

            // Update status message
            if (_player == null)
            {
                return;
            }

            // While the host is not playing, both status labels are hidden.
            if (_control.IsPlaying)
            {
                isDpmrLabel.Visible = _player.IsDpmr;
                voiceLabel.Visible = _player.IsVoice;
                voiceLabel.ForeColor = Color.LimeGreen;
                // Support Voice Jog actions...
                if (_player.IsDpmr && _player.IsVoice)
                {
                    // Ensure voice timeout is reset
                    _delayVoiceEnd = 0;
                    // File.Create opens a handle, and the using block closes it at once, leaving
                    // an empty marker file.
                    if (!File.Exists("DSD.VoiceActive"))
                    {
                        try
                        {
                            using (File.Create("DSD.VoiceActive")) { };
                            _isActiveFileSetup = true;
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                else 
                {
                    // Only delete if we set the file AND timeout has expired...
                    if ((_delayVoiceEnd >= _defaultDelayVoiceEnd) && File.Exists("DSD.VoiceActive") && _isActiveFileSetup)
                    {
                        // Trace with a limit of 4 ticks: after voice ends, ticks 1 to 4 raise the
                        // counter from 0 to 4, and on tick 5 the file is deleted, so it goes after
                        // about 2.5 s.
                        try
                        {
                            File.Delete("DSD.VoiceActive");
                            // Ensure voice timeout is reset
                            _delayVoiceEnd = 0;
                            _isActiveFileSetup = false;
                        }
                        catch (Exception)
                        {
                        }
                    }
                    // Increment timeout counter if we set the file
                    if (File.Exists("DSD.VoiceActive") && _isActiveFileSetup)
                    {
                        // The counter only runs while the owned file still exists, so it stops
                        // once the file is gone.
                        _delayVoiceEnd++;
                    }
                }
            }
            else
            {
                isDpmrLabel.Visible = false;
                voiceLabel.Visible = false;
            }
            
            // Shows IQ FIFO fill as a percentage and the count of dropped blocks.
            bufferLabel.Text = string.Format("Buffer: use {0:f1}% lost {1:f0}", _player.IqBufferSize, _player.LostBuffers);
        }

        private void VolumeTrackBar_Scroll(object sender, EventArgs e)
        {
            if (_player == null)
            {
                return;
            }

            // Maps the 0 to 100 slider onto a gain of 0.0 to 2.0, so the default 50 gives 1.0.
            _player.Gain = volumeTrackBar.Value * 0.02f;
        }

        private void muteAudioCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (_player == null)
            {
                return;
            }

            // Passed straight to the player, which then zeroes non-dPMR host audio as well.
            _player.AlwaysMute = muteAudioCheckBox.Checked;
        }
    }
}
