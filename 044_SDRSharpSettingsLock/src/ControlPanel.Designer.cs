namespace SDRSharp.SettingsLock
{
    partial class ControlPanel
    {
        private System.ComponentModel.IContainer components = null;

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
            this.components = new System.ComponentModel.Container();
            this.lockDetectorCheckBox = new System.Windows.Forms.CheckBox();
            this.lockFrequencyCheckBox = new System.Windows.Forms.CheckBox();
            this.lockAudioGainCheckBox = new System.Windows.Forms.CheckBox();
            this.lockTuningStyleCheckBox = new System.Windows.Forms.CheckBox();
            this.lockFilterBandwidthCheckBox = new System.Windows.Forms.CheckBox();
            this.auxCheckBox = new System.Windows.Forms.CheckBox();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // lockDetectorCheckBox
            // 
            this.lockDetectorCheckBox.AutoSize = true;
            this.lockDetectorCheckBox.Location = new System.Drawing.Point(26, 22);
            this.lockDetectorCheckBox.Name = "lockDetectorCheckBox";
            this.lockDetectorCheckBox.Size = new System.Drawing.Size(94, 17);
            this.lockDetectorCheckBox.TabIndex = 0;
            this.lockDetectorCheckBox.Text = "锁定检波器";
            this.toolTip1.SetToolTip(this.lockDetectorCheckBox, "Lock the current detector type");
            this.lockDetectorCheckBox.UseVisualStyleBackColor = true;
            this.lockDetectorCheckBox.CheckedChanged += new System.EventHandler(this.LockDetectorCheckBox_CheckedChanged);
            // 
            // lockFrequencyCheckBox
            // 
            this.lockFrequencyCheckBox.AutoSize = true;
            this.lockFrequencyCheckBox.Location = new System.Drawing.Point(26, 45);
            this.lockFrequencyCheckBox.Name = "lockFrequencyCheckBox";
            this.lockFrequencyCheckBox.Size = new System.Drawing.Size(103, 17);
            this.lockFrequencyCheckBox.TabIndex = 1;
            this.lockFrequencyCheckBox.Text = "锁定频率";
            this.toolTip1.SetToolTip(this.lockFrequencyCheckBox, "Lock the VFO to the current frequency");
            this.lockFrequencyCheckBox.UseVisualStyleBackColor = true;
            this.lockFrequencyCheckBox.CheckedChanged += new System.EventHandler(this.LockFrequencyCheckBox_CheckedChanged);
            // 
            // lockAudioGainCheckBox
            // 
            this.lockAudioGainCheckBox.AutoSize = true;
            this.lockAudioGainCheckBox.Location = new System.Drawing.Point(26, 68);
            this.lockAudioGainCheckBox.Name = "lockAudioGainCheckBox";
            this.lockAudioGainCheckBox.Size = new System.Drawing.Size(105, 17);
            this.lockAudioGainCheckBox.TabIndex = 2;
            this.lockAudioGainCheckBox.Text = "锁定音频增益";
            this.toolTip1.SetToolTip(this.lockAudioGainCheckBox, "Lock the volume to the current level");
            this.lockAudioGainCheckBox.UseVisualStyleBackColor = true;
            this.lockAudioGainCheckBox.CheckedChanged += new System.EventHandler(this.LockAudioGainCheckBox_CheckedChanged);
            // 
            // lockTuningStyleCheckBox
            // 
            this.lockTuningStyleCheckBox.AutoSize = true;
            this.lockTuningStyleCheckBox.Location = new System.Drawing.Point(26, 91);
            this.lockTuningStyleCheckBox.Name = "lockTuningStyleCheckBox";
            this.lockTuningStyleCheckBox.Size = new System.Drawing.Size(112, 17);
            this.lockTuningStyleCheckBox.TabIndex = 3;
            this.lockTuningStyleCheckBox.Text = "锁定调谐样式";
            this.toolTip1.SetToolTip(this.lockTuningStyleCheckBox, "Lock the current tuning style");
            this.lockTuningStyleCheckBox.UseVisualStyleBackColor = true;
            this.lockTuningStyleCheckBox.CheckedChanged += new System.EventHandler(this.LockTuningStyleCheckBox_CheckedChanged);
            // 
            // lockFilterBandwidthCheckBox
            // 
            this.lockFilterBandwidthCheckBox.AutoSize = true;
            this.lockFilterBandwidthCheckBox.Location = new System.Drawing.Point(26, 114);
            this.lockFilterBandwidthCheckBox.Name = "lockFilterBandwidthCheckBox";
            this.lockFilterBandwidthCheckBox.Size = new System.Drawing.Size(128, 17);
            this.lockFilterBandwidthCheckBox.TabIndex = 4;
            this.lockFilterBandwidthCheckBox.Text = "锁定滤波器带宽";
            this.toolTip1.SetToolTip(this.lockFilterBandwidthCheckBox, "lock the filter to the current set bandwidth");
            this.lockFilterBandwidthCheckBox.UseVisualStyleBackColor = true;
            this.lockFilterBandwidthCheckBox.CheckedChanged += new System.EventHandler(this.LockFilterBandwidthCheckBox_CheckedChanged);
            // 
            // auxCheckBox
            // 
            this.auxCheckBox.AutoSize = true;
            this.auxCheckBox.Location = new System.Drawing.Point(26, 196);
            this.auxCheckBox.Name = "auxCheckBox";
            this.auxCheckBox.Size = new System.Drawing.Size(116, 17);
            this.auxCheckBox.TabIndex = 6;
            this.auxCheckBox.Text = "显示辅助窗口";
            this.auxCheckBox.UseVisualStyleBackColor = true;
            this.auxCheckBox.CheckedChanged += new System.EventHandler(this.AuxCheckBox_CheckedChanged);
            // 
            // button1
            // 
            this.button1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.button1.Location = new System.Drawing.Point(26, 151);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 7;
            this.button1.Text = "锁定全部";
            this.toolTip1.SetToolTip(this.button1, "Lock all items");
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.Button1_Click);
            // 
            // button2
            // 
            this.button2.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.button2.Location = new System.Drawing.Point(107, 151);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(75, 23);
            this.button2.TabIndex = 8;
            this.button2.Text = "解锁全部";
            this.toolTip1.SetToolTip(this.button2, "Unlock all items");
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.Button2_Click);
            // 
            // ControlPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.auxCheckBox);
            this.Controls.Add(this.lockFilterBandwidthCheckBox);
            this.Controls.Add(this.lockTuningStyleCheckBox);
            this.Controls.Add(this.lockAudioGainCheckBox);
            this.Controls.Add(this.lockFrequencyCheckBox);
            this.Controls.Add(this.lockDetectorCheckBox);
            this.Name = "ControlPanel";
            this.Size = new System.Drawing.Size(240, 249);
            this.Load += new System.EventHandler(this.ControlPanel_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.CheckBox lockDetectorCheckBox;
        private System.Windows.Forms.CheckBox lockFrequencyCheckBox;
        private System.Windows.Forms.CheckBox lockAudioGainCheckBox;
        private System.Windows.Forms.CheckBox lockTuningStyleCheckBox;
        private System.Windows.Forms.CheckBox lockFilterBandwidthCheckBox;
        private System.Windows.Forms.CheckBox auxCheckBox;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.ToolTip toolTip1;
    }
}
