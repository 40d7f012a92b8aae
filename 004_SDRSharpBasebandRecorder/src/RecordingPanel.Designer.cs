namespace SDRSharp.BasebandRecorder
{
    partial class RecordingPanel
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.recBtn = new System.Windows.Forms.Button();
            this.recDisplayTimer = new System.Windows.Forms.Timer(this.components);
            this.sizeAllLbl = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.mainPanel = new System.Windows.Forms.Panel();
            this.openFolderButton = new System.Windows.Forms.Button();
            this.configureButton = new System.Windows.Forms.Button();
            this.dropLabel = new System.Windows.Forms.Label();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.scheduleLabel = new System.Windows.Forms.Label();
            this.timerButton = new System.Windows.Forms.Button();
            this.sheduleTimer = new System.Windows.Forms.Timer(this.components);
            this.mainPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // recBtn
            // 
            this.recBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.recBtn.Enabled = false;
            this.recBtn.Location = new System.Drawing.Point(133, 4);
            this.recBtn.Name = "recBtn";
            this.recBtn.Size = new System.Drawing.Size(83, 27);
            this.recBtn.TabIndex = 0;
            this.recBtn.Text = "Record";
            this.recBtn.UseVisualStyleBackColor = true;
            this.recBtn.Click += new System.EventHandler(this.RecBtn_Click);
            // 
            // recDisplayTimer
            // 
            this.recDisplayTimer.Tick += new System.EventHandler(this.RecDisplayTimer_Tick);
            // 
            // sizeAllLbl
            // 
            this.sizeAllLbl.AutoSize = true;
            this.sizeAllLbl.Location = new System.Drawing.Point(50, 10);
            this.sizeAllLbl.Name = "sizeAllLbl";
            this.sizeAllLbl.Size = new System.Drawing.Size(34, 15);
            this.sizeAllLbl.TabIndex = 3;
            this.sizeAllLbl.Text = "0 MB";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 10);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(38, 15);
            this.label2.TabIndex = 4;
            this.label2.Text = "Write:";
            // 
            // mainPanel
            // 
            this.mainPanel.AutoSize = true;
            this.mainPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.mainPanel.Controls.Add(this.openFolderButton);
            this.mainPanel.Controls.Add(this.configureButton);
            this.mainPanel.Controls.Add(this.dropLabel);
            this.mainPanel.Controls.Add(this.progressBar);
            this.mainPanel.Controls.Add(this.scheduleLabel);
            this.mainPanel.Controls.Add(this.timerButton);
            this.mainPanel.Controls.Add(this.label2);
            this.mainPanel.Controls.Add(this.sizeAllLbl);
            this.mainPanel.Controls.Add(this.recBtn);
            this.mainPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.mainPanel.Location = new System.Drawing.Point(0, 0);
            this.mainPanel.Name = "mainPanel";
            this.mainPanel.Size = new System.Drawing.Size(220, 133);
            this.mainPanel.TabIndex = 7;
            // 
            // openFolderButton
            // 
            this.openFolderButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.openFolderButton.Location = new System.Drawing.Point(133, 37);
            this.openFolderButton.Name = "openFolderButton";
            this.openFolderButton.Size = new System.Drawing.Size(83, 27);
            this.openFolderButton.TabIndex = 20;
            this.openFolderButton.Text = "Open folder";
            this.openFolderButton.UseVisualStyleBackColor = true;
            this.openFolderButton.Click += new System.EventHandler(this.OpenFolderButton_Click);
            // 
            // configureButton
            // 
            this.configureButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.configureButton.Location = new System.Drawing.Point(133, 103);
            this.configureButton.Name = "configureButton";
            this.configureButton.Size = new System.Drawing.Size(83, 27);
            this.configureButton.TabIndex = 24;
            this.configureButton.Text = "Configure";
            this.configureButton.UseVisualStyleBackColor = true;
            this.configureButton.Click += new System.EventHandler(this.ConfigureButton_Click);
            // 
            // dropLabel
            // 
            this.dropLabel.AutoSize = true;
            this.dropLabel.Location = new System.Drawing.Point(6, 43);
            this.dropLabel.Name = "dropLabel";
            this.dropLabel.Size = new System.Drawing.Size(105, 15);
            this.dropLabel.TabIndex = 23;
            this.dropLabel.Text = "Dropped buffers: 0";
            // 
            // progressBar
            // 
            this.progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)  | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBar.Location = new System.Drawing.Point(6, 70);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(121, 27);
            this.progressBar.TabIndex = 22;
            // 
            // scheduleLabel
            // 
            this.scheduleLabel.AutoSize = true;
            this.scheduleLabel.ForeColor = System.Drawing.Color.Red;
            this.scheduleLabel.Location = new System.Drawing.Point(6, 109);
            this.scheduleLabel.Name = "scheduleLabel";
            this.scheduleLabel.Size = new System.Drawing.Size(109, 15);
            this.scheduleLabel.TabIndex = 8;
            this.scheduleLabel.Text = "Schedule recording";
            this.scheduleLabel.Visible = false;
            // 
            // timerButton
            // 
            this.timerButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.timerButton.Location = new System.Drawing.Point(133, 70);
            this.timerButton.Name = "timerButton";
            this.timerButton.Size = new System.Drawing.Size(83, 27);
            this.timerButton.TabIndex = 21;
            this.timerButton.Text = "Schedule";
            this.timerButton.UseVisualStyleBackColor = true;
            this.timerButton.Click += new System.EventHandler(this.TimerButton_Click);
            // 
            // sheduleTimer
            // 
            this.sheduleTimer.Enabled = true;
            this.sheduleTimer.Interval = 1000;
            this.sheduleTimer.Tick += new System.EventHandler(this.SheduleTimer_Tick);
            // 
            // RecordingPanel
            // 
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.mainPanel);
            this.Dock = System.Windows.Forms.DockStyle.Top;
            this.MinimumSize = new System.Drawing.Size(220, 133);
            this.Name = "RecordingPanel";
            this.Size = new System.Drawing.Size(220, 133);
            this.mainPanel.ResumeLayout(false);
            this.mainPanel.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.Label scheduleLabel;
        private System.Windows.Forms.Button recBtn;
        private System.Windows.Forms.Timer recDisplayTimer;
        private System.Windows.Forms.Label sizeAllLbl;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Panel mainPanel;
        private System.Windows.Forms.Button openFolderButton;
        private System.Windows.Forms.Button timerButton;
        private System.Windows.Forms.Timer sheduleTimer;
        private System.Windows.Forms.Label dropLabel;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.Button configureButton;
    }
}
