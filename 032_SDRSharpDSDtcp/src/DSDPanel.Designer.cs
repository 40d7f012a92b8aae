namespace SDRSharp.DSDtcp
{
    partial class DSDPanel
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
            this.muteCheckBox = new System.Windows.Forms.CheckBox();
            this.startDSDButton = new System.Windows.Forms.Button();
            this.configureButton = new System.Windows.Forms.Button();
            this.disbalanceLabel = new System.Windows.Forms.Label();
            this.displayTimer = new System.Windows.Forms.Timer(this.components);
            this.bufferProgressBar = new System.Windows.Forms.ProgressBar();
            this.label3 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.alwaysMuteCheckBox = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.volumeTrackBar = new System.Windows.Forms.TrackBar();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.volumeTrackBar)).BeginInit();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // muteCheckBox
            // 
            this.muteCheckBox.AutoSize = true;
            this.muteCheckBox.Location = new System.Drawing.Point(9, 16);
            this.muteCheckBox.Name = "muteCheckBox";
            this.muteCheckBox.Size = new System.Drawing.Size(119, 17);
            this.muteCheckBox.TabIndex = 2;
            this.muteCheckBox.Text = "Mute this frequency";
            this.muteCheckBox.UseVisualStyleBackColor = true;
            this.muteCheckBox.CheckedChanged += new System.EventHandler(this.MuteCheckBox_CheckedChanged);
            this.muteCheckBox.Paint += new System.Windows.Forms.PaintEventHandler(this.muteCheckBox_Paint);
            // 
            // startDSDButton
            // 
            this.startDSDButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.startDSDButton.Location = new System.Drawing.Point(6, 19);
            this.startDSDButton.Name = "startDSDButton";
            this.startDSDButton.Size = new System.Drawing.Size(90, 23);
            this.startDSDButton.TabIndex = 3;
            this.startDSDButton.Text = "Start DSD";
            this.startDSDButton.UseVisualStyleBackColor = true;
            this.startDSDButton.Click += new System.EventHandler(this.StartDSDButton_Click);
            // 
            // configureButton
            // 
            this.configureButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.configureButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.configureButton.Location = new System.Drawing.Point(132, 19);
            this.configureButton.Name = "configureButton";
            this.configureButton.Size = new System.Drawing.Size(80, 23);
            this.configureButton.TabIndex = 4;
            this.configureButton.Text = "Configure";
            this.configureButton.UseVisualStyleBackColor = true;
            this.configureButton.Click += new System.EventHandler(this.ConfigureButton_Click);
            this.configureButton.Paint += new System.Windows.Forms.PaintEventHandler(this.configureButton_Paint);
            // 
            // disbalanceLabel
            // 
            this.disbalanceLabel.AutoSize = true;
            this.disbalanceLabel.Location = new System.Drawing.Point(123, 124);
            this.disbalanceLabel.Name = "disbalanceLabel";
            this.disbalanceLabel.Size = new System.Drawing.Size(71, 13);
            this.disbalanceLabel.TabIndex = 7;
            this.disbalanceLabel.Text = "Lost buffers 0";
            // 
            // displayTimer
            // 
            this.displayTimer.Enabled = true;
            this.displayTimer.Interval = 500;
            this.displayTimer.Tick += new System.EventHandler(this.DisplayTimer_Tick);
            // 
            // bufferProgressBar
            // 
            this.bufferProgressBar.Location = new System.Drawing.Point(67, 124);
            this.bufferProgressBar.Name = "bufferProgressBar";
            this.bufferProgressBar.Size = new System.Drawing.Size(50, 12);
            this.bufferProgressBar.TabIndex = 8;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(5, 124);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(56, 13);
            this.label3.TabIndex = 9;
            this.label3.Text = "Use buffer";
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.bufferProgressBar);
            this.groupBox1.Controls.Add(this.alwaysMuteCheckBox);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.volumeTrackBar);
            this.groupBox1.Controls.Add(this.linkLabel1);
            this.groupBox1.Controls.Add(this.muteCheckBox);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.disbalanceLabel);
            this.groupBox1.Location = new System.Drawing.Point(3, 3);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(218, 148);
            this.groupBox1.TabIndex = 10;
            this.groupBox1.TabStop = false;
            this.groupBox1.Paint += new System.Windows.Forms.PaintEventHandler(this.groupBox1_Paint);
            // 
            // alwaysMuteCheckBox
            // 
            this.alwaysMuteCheckBox.AutoSize = true;
            this.alwaysMuteCheckBox.Location = new System.Drawing.Point(9, 39);
            this.alwaysMuteCheckBox.Name = "alwaysMuteCheckBox";
            this.alwaysMuteCheckBox.Size = new System.Drawing.Size(85, 17);
            this.alwaysMuteCheckBox.TabIndex = 14;
            this.alwaysMuteCheckBox.Text = "Always mute";
            this.alwaysMuteCheckBox.UseVisualStyleBackColor = true;
            this.alwaysMuteCheckBox.CheckedChanged += new System.EventHandler(this.alwaysMuteCheckBox_CheckedChanged);
            this.alwaysMuteCheckBox.Paint += new System.Windows.Forms.PaintEventHandler(this.alwaysMuteCheckBox_Paint);
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(186, 94);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(27, 13);
            this.label2.TabIndex = 13;
            this.label2.Text = "Max";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 94);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(40, 13);
            this.label1.TabIndex = 12;
            this.label1.Text = "0(auto)";
            // 
            // volumeTrackBar
            // 
            this.volumeTrackBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.volumeTrackBar.AutoSize = false;
            this.volumeTrackBar.Location = new System.Drawing.Point(8, 66);
            this.volumeTrackBar.Maximum = 100;
            this.volumeTrackBar.Name = "volumeTrackBar";
            this.volumeTrackBar.Size = new System.Drawing.Size(203, 34);
            this.volumeTrackBar.TabIndex = 11;
            this.volumeTrackBar.TickFrequency = 10;
            this.volumeTrackBar.Scroll += new System.EventHandler(this.VolumeTrackBar_Scroll);
            // 
            // linkLabel1
            // 
            this.linkLabel1.AutoSize = true;
            this.linkLabel1.Location = new System.Drawing.Point(134, 17);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new System.Drawing.Size(48, 13);
            this.linkLabel1.TabIndex = 10;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "Open list";
            this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkLabel1_LinkClicked);
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.Controls.Add(this.startDSDButton);
            this.groupBox2.Controls.Add(this.configureButton);
            this.groupBox2.Location = new System.Drawing.Point(3, 157);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(218, 55);
            this.groupBox2.TabIndex = 0;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "DSD";
            this.groupBox2.Paint += new System.Windows.Forms.PaintEventHandler(this.groupBox2_Paint);
            // 
            // DSDPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Name = "DSDPanel";
            this.Size = new System.Drawing.Size(224, 241);
            this.Load += new System.EventHandler(this.DSDPanel_Load);
            this.VisibleChanged += new System.EventHandler(this.DSDPanel_VisibleChanged);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.volumeTrackBar)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.CheckBox muteCheckBox;
        private System.Windows.Forms.Button startDSDButton;
        private System.Windows.Forms.Button configureButton;
        private System.Windows.Forms.Label disbalanceLabel;
        private System.Windows.Forms.Timer displayTimer;
        private System.Windows.Forms.ProgressBar bufferProgressBar;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.LinkLabel linkLabel1;
        private System.Windows.Forms.TrackBar volumeTrackBar;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox alwaysMuteCheckBox;
    }
}
