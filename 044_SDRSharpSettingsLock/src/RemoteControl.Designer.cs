namespace SDRSharp.SettingsLock
{
    partial class RemoteControl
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
            this.lockFilterBandwidthCheckBox = new System.Windows.Forms.CheckBox();
            this.lockTuningStyleCheckBox = new System.Windows.Forms.CheckBox();
            this.lockAudioGainCheckBox = new System.Windows.Forms.CheckBox();
            this.lockFrequencyCheckBox = new System.Windows.Forms.CheckBox();
            this.lockDetectorCheckBox = new System.Windows.Forms.CheckBox();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.button3 = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // lockFilterBandwidthCheckBox
            // 
            this.lockFilterBandwidthCheckBox.AutoSize = true;
            this.lockFilterBandwidthCheckBox.Location = new System.Drawing.Point(12, 104);
            this.lockFilterBandwidthCheckBox.Name = "lockFilterBandwidthCheckBox";
            this.lockFilterBandwidthCheckBox.Size = new System.Drawing.Size(128, 17);
            this.lockFilterBandwidthCheckBox.TabIndex = 10;
            this.lockFilterBandwidthCheckBox.Text = "锁定滤波器带宽";
            this.toolTip1.SetToolTip(this.lockFilterBandwidthCheckBox, "lock the filter to the current set bandwidth");
            this.lockFilterBandwidthCheckBox.UseVisualStyleBackColor = true;
            this.lockFilterBandwidthCheckBox.CheckedChanged += new System.EventHandler(this.LockFilterBandwidthCheckBox_CheckedChanged);
            // 
            // lockTuningStyleCheckBox
            // 
            this.lockTuningStyleCheckBox.AutoSize = true;
            this.lockTuningStyleCheckBox.Location = new System.Drawing.Point(12, 81);
            this.lockTuningStyleCheckBox.Name = "lockTuningStyleCheckBox";
            this.lockTuningStyleCheckBox.Size = new System.Drawing.Size(112, 17);
            this.lockTuningStyleCheckBox.TabIndex = 9;
            this.lockTuningStyleCheckBox.Text = "锁定调谐样式";
            this.toolTip1.SetToolTip(this.lockTuningStyleCheckBox, "Lock the current tuning style");
            this.lockTuningStyleCheckBox.UseVisualStyleBackColor = true;
            this.lockTuningStyleCheckBox.CheckedChanged += new System.EventHandler(this.LockTuningStyleCheckBox_CheckedChanged);
            // 
            // lockAudioGainCheckBox
            // 
            this.lockAudioGainCheckBox.AutoSize = true;
            this.lockAudioGainCheckBox.Location = new System.Drawing.Point(12, 58);
            this.lockAudioGainCheckBox.Name = "lockAudioGainCheckBox";
            this.lockAudioGainCheckBox.Size = new System.Drawing.Size(105, 17);
            this.lockAudioGainCheckBox.TabIndex = 8;
            this.lockAudioGainCheckBox.Text = "锁定音频增益";
            this.toolTip1.SetToolTip(this.lockAudioGainCheckBox, "Lock the volume to the current level");
            this.lockAudioGainCheckBox.UseVisualStyleBackColor = true;
            this.lockAudioGainCheckBox.CheckedChanged += new System.EventHandler(this.LockAudioGainCheckBox_CheckedChanged);
            // 
            // lockFrequencyCheckBox
            // 
            this.lockFrequencyCheckBox.AutoSize = true;
            this.lockFrequencyCheckBox.Location = new System.Drawing.Point(12, 35);
            this.lockFrequencyCheckBox.Name = "lockFrequencyCheckBox";
            this.lockFrequencyCheckBox.Size = new System.Drawing.Size(103, 17);
            this.lockFrequencyCheckBox.TabIndex = 7;
            this.lockFrequencyCheckBox.Text = "锁定频率";
            this.toolTip1.SetToolTip(this.lockFrequencyCheckBox, "Lock the VFO to the current frequency");
            this.lockFrequencyCheckBox.UseVisualStyleBackColor = true;
            this.lockFrequencyCheckBox.CheckedChanged += new System.EventHandler(this.LockFrequencyCheckBox_CheckedChanged);
            // 
            // lockDetectorCheckBox
            // 
            this.lockDetectorCheckBox.AutoSize = true;
            this.lockDetectorCheckBox.Location = new System.Drawing.Point(12, 12);
            this.lockDetectorCheckBox.Name = "lockDetectorCheckBox";
            this.lockDetectorCheckBox.Size = new System.Drawing.Size(94, 17);
            this.lockDetectorCheckBox.TabIndex = 6;
            this.lockDetectorCheckBox.Text = "锁定检波器";
            this.toolTip1.SetToolTip(this.lockDetectorCheckBox, "Lock the current detector type");
            this.lockDetectorCheckBox.UseVisualStyleBackColor = true;
            this.lockDetectorCheckBox.CheckedChanged += new System.EventHandler(this.LockDetectorCheckBox_CheckedChanged);
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(187, 100);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 12;
            this.button1.Text = "关闭";
            this.toolTip1.SetToolTip(this.button1, "Close aux window");
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.Button1_Click);
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(189, 12);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(75, 23);
            this.button2.TabIndex = 13;
            this.button2.Text = "锁定全部";
            this.toolTip1.SetToolTip(this.button2, "Lock all items");
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.Button2_Click);
            // 
            // button3
            // 
            this.button3.Location = new System.Drawing.Point(189, 41);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(75, 23);
            this.button3.TabIndex = 14;
            this.button3.Text = "解锁全部";
            this.toolTip1.SetToolTip(this.button3, "Unlock all items");
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new System.EventHandler(this.Button3_Click);
            // 
            // RemoteControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(274, 138);
            this.ControlBox = false;
            this.Controls.Add(this.button3);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.lockFilterBandwidthCheckBox);
            this.Controls.Add(this.lockTuningStyleCheckBox);
            this.Controls.Add(this.lockAudioGainCheckBox);
            this.Controls.Add(this.lockFrequencyCheckBox);
            this.Controls.Add(this.lockDetectorCheckBox);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RemoteControl";
            this.ShowIcon = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "设置锁定-辅助窗口";
            this.Load += new System.EventHandler(this.RemoteControl_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.CheckBox lockFilterBandwidthCheckBox;
        private System.Windows.Forms.CheckBox lockTuningStyleCheckBox;
        private System.Windows.Forms.CheckBox lockAudioGainCheckBox;
        private System.Windows.Forms.CheckBox lockFrequencyCheckBox;
        private System.Windows.Forms.CheckBox lockDetectorCheckBox;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Button button3;
        private System.Windows.Forms.ToolTip toolTip1;
    }
}
