namespace SDRSharp.BasebandRecorder
{
    partial class RecordingPanel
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.recBtn = new System.Windows.Forms.Button();
            this.recDisplayTimer = new System.Windows.Forms.Timer(this.components);
            this.sizeAllLbl = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lastRecTimeLabel = new System.Windows.Forms.Label();
            this.recTimeMaxLabel = new System.Windows.Forms.Label();
            this.ifLabel = new System.Windows.Forms.Label();
            this.telerikTestLabel = new System.Windows.Forms.Label();
            this.configureButton = new System.Windows.Forms.Button();
            this.dropLabel = new System.Windows.Forms.Label();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.scheduleLabel = new System.Windows.Forms.Label();
            this.timerButton = new System.Windows.Forms.Button();
            this.openFolderButton = new System.Windows.Forms.Button();
            this.sheduleTimer = new System.Windows.Forms.Timer(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // recBtn
            // 
            this.recBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.recBtn.Enabled = false;
            this.recBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.recBtn.Location = new System.Drawing.Point(111, 67);
            this.recBtn.Name = "recBtn";
            this.recBtn.Size = new System.Drawing.Size(103, 23);
            this.recBtn.TabIndex = 0;
            this.recBtn.Text = "Record";
            this.recBtn.UseVisualStyleBackColor = true;
            this.recBtn.Click += new System.EventHandler(this.RecBtn_Click);
            this.recBtn.Paint += new System.Windows.Forms.PaintEventHandler(this.recBtn_Paint);
            this.recBtn.MouseEnter += new System.EventHandler(this.recBtn_MouseEnter);
            this.recBtn.MouseLeave += new System.EventHandler(this.recBtn_MouseLeave);
            this.recBtn.MouseUp += new System.Windows.Forms.MouseEventHandler(this.recBtn_MouseUp);
            // 
            // recDisplayTimer
            // 
            this.recDisplayTimer.Tick += new System.EventHandler(this.RecDisplayTimer_Tick);
            // 
            // sizeAllLbl
            // 
            this.sizeAllLbl.AutoSize = true;
            this.sizeAllLbl.Location = new System.Drawing.Point(6, 72);
            this.sizeAllLbl.Name = "sizeAllLbl";
            this.sizeAllLbl.Size = new System.Drawing.Size(63, 13);
            this.sizeAllLbl.TabIndex = 3;
            this.sizeAllLbl.Text = "Write: 0 MB";
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.Controls.Add(this.lastRecTimeLabel);
            this.panel1.Controls.Add(this.recTimeMaxLabel);
            this.panel1.Controls.Add(this.ifLabel);
            this.panel1.Controls.Add(this.telerikTestLabel);
            this.panel1.Controls.Add(this.configureButton);
            this.panel1.Controls.Add(this.dropLabel);
            this.panel1.Controls.Add(this.progressBar);
            this.panel1.Controls.Add(this.scheduleLabel);
            this.panel1.Controls.Add(this.timerButton);
            this.panel1.Controls.Add(this.openFolderButton);
            this.panel1.Controls.Add(this.sizeAllLbl);
            this.panel1.Controls.Add(this.recBtn);
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(217, 206);
            this.panel1.TabIndex = 7;
            // 
            // lastRecTimeLabel
            // 
            this.lastRecTimeLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lastRecTimeLabel.Location = new System.Drawing.Point(6, 42);
            this.lastRecTimeLabel.Name = "lastRecTimeLabel";
            this.lastRecTimeLabel.Size = new System.Drawing.Size(205, 13);
            this.lastRecTimeLabel.TabIndex = 31;
            this.lastRecTimeLabel.Text = "Total: 00h:00m.00s";
            this.lastRecTimeLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.lastRecTimeLabel.Click += new System.EventHandler(this.lastRecTimeLabel_Click);
            // 
            // recTimeMaxLabel
            // 
            this.recTimeMaxLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.recTimeMaxLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.recTimeMaxLabel.Location = new System.Drawing.Point(6, 26);
            this.recTimeMaxLabel.Name = "recTimeMaxLabel";
            this.recTimeMaxLabel.Size = new System.Drawing.Size(205, 13);
            this.recTimeMaxLabel.TabIndex = 30;
            this.recTimeMaxLabel.Text = "Max file REC time: 0";
            this.recTimeMaxLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.recTimeMaxLabel.MouseEnter += new System.EventHandler(this.recTimeMaxLabel_MouseEnter);
            this.recTimeMaxLabel.MouseLeave += new System.EventHandler(this.recTimeMaxLabel_MouseLeave);
            // 
            // ifLabel
            // 
            this.ifLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.ifLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ifLabel.Location = new System.Drawing.Point(6, 10);
            this.ifLabel.Name = "ifLabel";
            this.ifLabel.Size = new System.Drawing.Size(205, 13);
            this.ifLabel.TabIndex = 29;
            this.ifLabel.Text = "IF: 0";
            this.ifLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // telerikTestLabel
            // 
            this.telerikTestLabel.AutoSize = true;
            this.telerikTestLabel.Location = new System.Drawing.Point(190, 110);
            this.telerikTestLabel.Name = "telerikTestLabel";
            this.telerikTestLabel.Size = new System.Drawing.Size(0, 13);
            this.telerikTestLabel.TabIndex = 28;
            // 
            // configureButton
            // 
            this.configureButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.configureButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.configureButton.Location = new System.Drawing.Point(111, 154);
            this.configureButton.Name = "configureButton";
            this.configureButton.Size = new System.Drawing.Size(103, 23);
            this.configureButton.TabIndex = 24;
            this.configureButton.Text = "Configure";
            this.configureButton.UseVisualStyleBackColor = true;
            this.configureButton.Click += new System.EventHandler(this.ConfigureButton_Click);
            this.configureButton.Paint += new System.Windows.Forms.PaintEventHandler(this.ConfigureButton_Paint);
            // 
            // dropLabel
            // 
            this.dropLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.dropLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dropLabel.Location = new System.Drawing.Point(6, 120);
            this.dropLabel.Name = "dropLabel";
            this.dropLabel.Size = new System.Drawing.Size(95, 13);
            this.dropLabel.TabIndex = 23;
            this.dropLabel.Text = "Dropped buffers: 0";
            this.dropLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // progressBar
            // 
            this.progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBar.Location = new System.Drawing.Point(5, 134);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(100, 12);
            this.progressBar.TabIndex = 22;
            // 
            // scheduleLabel
            // 
            this.scheduleLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.scheduleLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.scheduleLabel.ForeColor = System.Drawing.Color.Red;
            this.scheduleLabel.Location = new System.Drawing.Point(6, 159);
            this.scheduleLabel.Name = "scheduleLabel";
            this.scheduleLabel.Size = new System.Drawing.Size(99, 13);
            this.scheduleLabel.TabIndex = 8;
            this.scheduleLabel.Text = "Schedule recording";
            this.scheduleLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.scheduleLabel.Visible = false;
            // 
            // timerButton
            // 
            this.timerButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.timerButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.timerButton.Location = new System.Drawing.Point(111, 125);
            this.timerButton.Name = "timerButton";
            this.timerButton.Size = new System.Drawing.Size(103, 23);
            this.timerButton.TabIndex = 21;
            this.timerButton.Text = "Schedule - 0";
            this.timerButton.UseVisualStyleBackColor = true;
            this.timerButton.Click += new System.EventHandler(this.TimerButton_Click);
            this.timerButton.Paint += new System.Windows.Forms.PaintEventHandler(this.timerButton_Paint);
            // 
            // openFolderButton
            // 
            this.openFolderButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.openFolderButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.openFolderButton.Location = new System.Drawing.Point(111, 96);
            this.openFolderButton.Name = "openFolderButton";
            this.openFolderButton.Size = new System.Drawing.Size(103, 23);
            this.openFolderButton.TabIndex = 20;
            this.openFolderButton.Text = "Open folder";
            this.openFolderButton.UseVisualStyleBackColor = true;
            this.openFolderButton.Click += new System.EventHandler(this.OpenFolderButton_Click);
            this.openFolderButton.Paint += new System.Windows.Forms.PaintEventHandler(this.openFolderButton_Paint);
            this.openFolderButton.MouseEnter += new System.EventHandler(this.openFolderButton_MouseEnter);
            this.openFolderButton.MouseLeave += new System.EventHandler(this.openFolderButton_MouseLeave);
            // 
            // sheduleTimer
            // 
            this.sheduleTimer.Enabled = true;
            this.sheduleTimer.Interval = 333;
            this.sheduleTimer.Tick += new System.EventHandler(this.SheduleTimer_Tick);
            // 
            // RecordingPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Name = "RecordingPanel";
            this.Size = new System.Drawing.Size(217, 206);
            this.Load += new System.EventHandler(this.RecordingPanel_Load);
            this.VisibleChanged += new System.EventHandler(this.RecordingPanel_VisibleChanged);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button recBtn;
        private System.Windows.Forms.Timer recDisplayTimer;
        private System.Windows.Forms.Label sizeAllLbl;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button openFolderButton;
        private System.Windows.Forms.Button timerButton;
        private System.Windows.Forms.Timer sheduleTimer;
        private System.Windows.Forms.Label scheduleLabel;
        private System.Windows.Forms.Label dropLabel;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.Button configureButton;
        private System.Windows.Forms.Label telerikTestLabel;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Label lastRecTimeLabel;
        private System.Windows.Forms.Label recTimeMaxLabel;
        private System.Windows.Forms.Label ifLabel;
    }
}
