namespace SDRSharp.DDETracker
{
    partial class DdeTrackingConfigForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.appNameTb = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.topicTb = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.itemTb = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.satPc32RadioBtn = new System.Windows.Forms.RadioButton();
            this.orbitronRadioBtn = new System.Windows.Forms.RadioButton();
            this.wxTrackRadioBtn = new System.Windows.Forms.RadioButton();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 64);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(90, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Application Name";
            // 
            // appNameTb
            // 
            this.appNameTb.Location = new System.Drawing.Point(9, 84);
            this.appNameTb.Name = "appNameTb";
            this.appNameTb.Size = new System.Drawing.Size(154, 20);
            this.appNameTb.TabIndex = 3;
            this.appNameTb.Text = "WxTrack";
            this.appNameTb.TextChanged += new System.EventHandler(this.Box_TextChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 107);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(57, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "Link Topic";
            // 
            // topicTb
            // 
            this.topicTb.Location = new System.Drawing.Point(9, 123);
            this.topicTb.Name = "topicTb";
            this.topicTb.Size = new System.Drawing.Size(154, 20);
            this.topicTb.TabIndex = 5;
            this.topicTb.Text = "Tracking";
            this.topicTb.TextChanged += new System.EventHandler(this.Box_TextChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(6, 146);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(50, 13);
            this.label3.TabIndex = 6;
            this.label3.Text = "Link Item";
            // 
            // itemTb
            // 
            this.itemTb.Location = new System.Drawing.Point(9, 162);
            this.itemTb.Name = "itemTb";
            this.itemTb.Size = new System.Drawing.Size(154, 20);
            this.itemTb.TabIndex = 7;
            this.itemTb.Text = "Tracking";
            this.itemTb.TextChanged += new System.EventHandler(this.Box_TextChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.satPc32RadioBtn);
            this.groupBox1.Controls.Add(this.orbitronRadioBtn);
            this.groupBox1.Controls.Add(this.wxTrackRadioBtn);
            this.groupBox1.Controls.Add(this.itemTb);
            this.groupBox1.Controls.Add(this.topicTb);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.appNameTb);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(183, 195);
            this.groupBox1.TabIndex = 8;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "DDE Options";
            // 
            // satPc32RadioBtn
            // 
            this.satPc32RadioBtn.AutoSize = true;
            this.satPc32RadioBtn.Location = new System.Drawing.Point(94, 19);
            this.satPc32RadioBtn.Name = "satPc32RadioBtn";
            this.satPc32RadioBtn.Size = new System.Drawing.Size(67, 17);
            this.satPc32RadioBtn.TabIndex = 10;
            this.satPc32RadioBtn.TabStop = true;
            this.satPc32RadioBtn.Text = "SatPC32";
            this.satPc32RadioBtn.UseVisualStyleBackColor = true;
            this.satPc32RadioBtn.CheckedChanged += new System.EventHandler(this.RadioBtn_CheckedChanged);
            // 
            // orbitronRadioBtn
            // 
            this.orbitronRadioBtn.AutoSize = true;
            this.orbitronRadioBtn.Location = new System.Drawing.Point(9, 42);
            this.orbitronRadioBtn.Name = "orbitronRadioBtn";
            this.orbitronRadioBtn.Size = new System.Drawing.Size(62, 17);
            this.orbitronRadioBtn.TabIndex = 9;
            this.orbitronRadioBtn.TabStop = true;
            this.orbitronRadioBtn.Text = "Orbitron";
            this.orbitronRadioBtn.UseVisualStyleBackColor = true;
            this.orbitronRadioBtn.CheckedChanged += new System.EventHandler(this.RadioBtn_CheckedChanged);
            // 
            // wxTrackRadioBtn
            // 
            this.wxTrackRadioBtn.AutoSize = true;
            this.wxTrackRadioBtn.Location = new System.Drawing.Point(9, 19);
            this.wxTrackRadioBtn.Name = "wxTrackRadioBtn";
            this.wxTrackRadioBtn.Size = new System.Drawing.Size(69, 17);
            this.wxTrackRadioBtn.TabIndex = 0;
            this.wxTrackRadioBtn.TabStop = true;
            this.wxTrackRadioBtn.Text = "WxTrack";
            this.wxTrackRadioBtn.UseVisualStyleBackColor = true;
            // 
            // DdeTrackingConfigForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(204, 215);
            this.Controls.Add(this.groupBox1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DdeTrackingConfigForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "WiSP DDE Configuration";
            this.TopMost = true;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DdeTrackingConfig_FormClosing);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox appNameTb;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox topicTb;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox itemTb;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton wxTrackRadioBtn;
        private System.Windows.Forms.RadioButton orbitronRadioBtn;
        private System.Windows.Forms.RadioButton satPc32RadioBtn;
    }
}
