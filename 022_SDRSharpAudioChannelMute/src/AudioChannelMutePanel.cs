/*
 * Shows a three-option radio group that mirrors and sets the UseChannel mode of a shared
 * AudioProcessor. The constructor builds the controls, then checks the button matching the
 * processor's current mode. From then on, each button's CheckedChanged handler writes its own
 * Channel value back to the processor.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace SDRSharp.AudioChannelMute
{
    public class AudioChannelMutePanel : UserControl
    {
        private AudioProcessor _audioProcessor;
        private IContainer components;
        private System.Windows.Forms.RadioButton noMuteChRadioButton;
        private System.Windows.Forms.RadioButton muteLeftChRadioButton;
        private System.Windows.Forms.RadioButton muteRightChRadioButton;
        public AudioChannelMutePanel(AudioProcessor audioprocessor)
        {
            // Must run first, because the buttons the switch below touches are created here.
            InitializeComponent();
            _audioProcessor = audioprocessor;
            // Any value other than MuteLeft or MuteRight leaves the designer default, No mute,
            // checked.
            switch (_audioProcessor.UseChannel)
            {
                case Channel.MuteLeft:
                    muteLeftChRadioButton.Checked = true;
                    break;
                case Channel.MuteRight:
                    muteRightChRadioButton.Checked = true;
                    break;
                default:
                    break;
            }
        }

        private void noMuteChRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            _audioProcessor.UseChannel = Channel.NoMute;
        }

        private void muteLeftChRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            _audioProcessor.UseChannel = Channel.MuteLeft;
        }

        private void muteRightChRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            _audioProcessor.UseChannel = Channel.MuteRight;
        }

        /// <summary>
        /// Disposes the designer container only when disposing is true, as from Dispose(), then
        /// lets the base control clean up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.noMuteChRadioButton = new System.Windows.Forms.RadioButton();
            this.muteLeftChRadioButton = new System.Windows.Forms.RadioButton();
            this.muteRightChRadioButton = new System.Windows.Forms.RadioButton();
            this.SuspendLayout();
            // 
            // noMuteChRadioButton
            // 
            this.noMuteChRadioButton.AutoSize = true;
            this.noMuteChRadioButton.Checked = true;
            this.noMuteChRadioButton.Location = new System.Drawing.Point(18, 7);
            this.noMuteChRadioButton.Name = "noMuteChRadioButton";
            this.noMuteChRadioButton.Size = new System.Drawing.Size(65, 17);
            this.noMuteChRadioButton.TabIndex = 0;
            this.noMuteChRadioButton.TabStop = true;
            this.noMuteChRadioButton.Text = "No mute";
            this.noMuteChRadioButton.UseVisualStyleBackColor = true;
            this.noMuteChRadioButton.CheckedChanged += new System.EventHandler(this.noMuteChRadioButton_CheckedChanged);
            // 
            // muteLeftChRadioButton
            // 
            this.muteLeftChRadioButton.AutoSize = true;
            this.muteLeftChRadioButton.Location = new System.Drawing.Point(18, 27);
            this.muteLeftChRadioButton.Name = "muteLeftChRadioButton";
            this.muteLeftChRadioButton.Size = new System.Drawing.Size(107, 17);
            this.muteLeftChRadioButton.TabIndex = 1;
            this.muteLeftChRadioButton.TabStop = true;
            this.muteLeftChRadioButton.Text = "Mute left channel";
            this.muteLeftChRadioButton.UseVisualStyleBackColor = true;
            this.muteLeftChRadioButton.CheckedChanged += new System.EventHandler(this.muteLeftChRadioButton_CheckedChanged);
            // 
            // muteRightChRadioButton
            // 
            this.muteRightChRadioButton.AutoSize = true;
            this.muteRightChRadioButton.Location = new System.Drawing.Point(18, 47);
            this.muteRightChRadioButton.Name = "muteRightChRadioButton";
            this.muteRightChRadioButton.Size = new System.Drawing.Size(113, 17);
            this.muteRightChRadioButton.TabIndex = 2;
            this.muteRightChRadioButton.TabStop = true;
            this.muteRightChRadioButton.Text = "Mute right channel";
            this.muteRightChRadioButton.UseVisualStyleBackColor = true;
            this.muteRightChRadioButton.CheckedChanged += new System.EventHandler(this.muteRightChRadioButton_CheckedChanged);
            // 
            // AudioChannelMutePanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.muteRightChRadioButton);
            this.Controls.Add(this.muteLeftChRadioButton);
            this.Controls.Add(this.noMuteChRadioButton);
            this.Name = "AudioChannelMutePanel";
            this.Size = new System.Drawing.Size(150, 95);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
