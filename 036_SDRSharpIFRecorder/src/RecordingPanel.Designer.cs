namespace SDRSharp.IFRecorder
{
    partial class RecordingPanel
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button recBtn;
        private System.Windows.Forms.Timer recDisplayTimer;
        private System.Windows.Forms.Label sizeAllLbl;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ComboBox sampleFormatCombo;
        private System.Windows.Forms.FolderBrowserDialog writeFolderBrowserDialog;
        private System.Windows.Forms.Button SelectFolderDialog;
        private System.Windows.Forms.Button openFolderButton;
        private System.Windows.Forms.Button timerButton;
        private System.Windows.Forms.Timer sheduleTimer;
        private System.Windows.Forms.Label scheduleLabel;
        private System.Windows.Forms.Label dropLabel;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.Label ifLabel;
        private System.Windows.Forms.Label recTimeMaxLabel;
        private System.Windows.Forms.Label lastRecTimeLabel;
        private System.Windows.Forms.Label telerikTestLabel;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Timer uiColourTimer;
        private System.Windows.Forms.CheckBox recordOnlyActivityCheckBox;
        private System.Windows.Forms.Label waitingLabel;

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
            this.recordOnlyActivityCheckBox = new System.Windows.Forms.CheckBox();
            this.telerikTestLabel = new System.Windows.Forms.Label();
            this.lastRecTimeLabel = new System.Windows.Forms.Label();
            this.recTimeMaxLabel = new System.Windows.Forms.Label();
            this.ifLabel = new System.Windows.Forms.Label();
            this.dropLabel = new System.Windows.Forms.Label();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.timerButton = new System.Windows.Forms.Button();
            this.openFolderButton = new System.Windows.Forms.Button();
            this.SelectFolderDialog = new System.Windows.Forms.Button();
            this.sampleFormatCombo = new System.Windows.Forms.ComboBox();
            this.scheduleLabel = new System.Windows.Forms.Label();
            this.writeFolderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.sheduleTimer = new System.Windows.Forms.Timer(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.uiColourTimer = new System.Windows.Forms.Timer(this.components);
            this.waitingLabel = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // recBtn
            // 
            this.recBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.recBtn.AutoSize = true;
            this.recBtn.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.recBtn.Enabled = false;
            this.recBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.recBtn.Location = new System.Drawing.Point(153, 76);
            this.recBtn.Name = "recBtn";
            this.recBtn.Size = new System.Drawing.Size(54, 25);
            this.recBtn.TabIndex = 0;
            this.recBtn.Text = "Record";
            this.recBtn.UseVisualStyleBackColor = true;
            this.recBtn.Click += new System.EventHandler(this.recBtn_Click);
            this.recBtn.Paint += new System.Windows.Forms.PaintEventHandler(this.recBtn_Paint);
            this.recBtn.MouseEnter += new System.EventHandler(this.recBtn_MouseEnter);
            this.recBtn.MouseLeave += new System.EventHandler(this.recBtn_MouseLeave);
            this.recBtn.MouseUp += new System.Windows.Forms.MouseEventHandler(this.recBtn_MouseUp);
            // 
            // recDisplayTimer
            // 
            this.recDisplayTimer.Tick += new System.EventHandler(this.recDisplayTimer_Tick);
            // 
            // sizeAllLbl
            // 
            this.sizeAllLbl.AutoSize = true;
            this.sizeAllLbl.Location = new System.Drawing.Point(10, 61);
            this.sizeAllLbl.Name = "sizeAllLbl";
            this.sizeAllLbl.Size = new System.Drawing.Size(63, 13);
            this.sizeAllLbl.TabIndex = 3;
            this.sizeAllLbl.Text = "Write: 0 MB";
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.Controls.Add(this.waitingLabel);
            this.panel1.Controls.Add(this.recordOnlyActivityCheckBox);
            this.panel1.Controls.Add(this.telerikTestLabel);
            this.panel1.Controls.Add(this.lastRecTimeLabel);
            this.panel1.Controls.Add(this.recTimeMaxLabel);
            this.panel1.Controls.Add(this.ifLabel);
            this.panel1.Controls.Add(this.dropLabel);
            this.panel1.Controls.Add(this.progressBar);
            this.panel1.Controls.Add(this.timerButton);
            this.panel1.Controls.Add(this.openFolderButton);
            this.panel1.Controls.Add(this.SelectFolderDialog);
            this.panel1.Controls.Add(this.sampleFormatCombo);
            this.panel1.Controls.Add(this.recBtn);
            this.panel1.Controls.Add(this.scheduleLabel);
            this.panel1.Controls.Add(this.sizeAllLbl);
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(217, 230);
            this.panel1.TabIndex = 7;
            // 
            // recordOnlyActivityCheckBox
            // 
            this.recordOnlyActivityCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.recordOnlyActivityCheckBox.AutoSize = true;
            this.recordOnlyActivityCheckBox.Location = new System.Drawing.Point(133, 81);
            this.recordOnlyActivityCheckBox.Name = "recordOnlyActivityCheckBox";
            this.recordOnlyActivityCheckBox.Size = new System.Drawing.Size(15, 14);
            this.recordOnlyActivityCheckBox.TabIndex = 28;
            this.recordOnlyActivityCheckBox.UseVisualStyleBackColor = true;
            this.recordOnlyActivityCheckBox.CheckedChanged += new System.EventHandler(this.recordOnlyActivityCheckBox_CheckedChanged);
            this.recordOnlyActivityCheckBox.MouseEnter += new System.EventHandler(this.recordOnlyActivityCheckBox_MouseEnter);
            this.recordOnlyActivityCheckBox.MouseLeave += new System.EventHandler(this.recordOnlyActivityCheckBox_MouseLeave);
            // 
            // telerikTestLabel
            // 
            this.telerikTestLabel.AutoSize = true;
            this.telerikTestLabel.Location = new System.Drawing.Point(176, 200);
            this.telerikTestLabel.Name = "telerikTestLabel";
            this.telerikTestLabel.Size = new System.Drawing.Size(0, 13);
            this.telerikTestLabel.TabIndex = 27;
            // 
            // lastRecTimeLabel
            // 
            this.lastRecTimeLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lastRecTimeLabel.Location = new System.Drawing.Point(6, 42);
            this.lastRecTimeLabel.Name = "lastRecTimeLabel";
            this.lastRecTimeLabel.Size = new System.Drawing.Size(205, 13);
            this.lastRecTimeLabel.TabIndex = 26;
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
            this.recTimeMaxLabel.TabIndex = 25;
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
            this.ifLabel.TabIndex = 24;
            this.ifLabel.Text = "IF: 0 - BW: 0";
            this.ifLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // dropLabel
            // 
            this.dropLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.dropLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dropLabel.Location = new System.Drawing.Point(13, 108);
            this.dropLabel.Name = "dropLabel";
            this.dropLabel.Size = new System.Drawing.Size(191, 13);
            this.dropLabel.TabIndex = 23;
            this.dropLabel.Text = "Dropped buffers: 0";
            this.dropLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.dropLabel.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.dropLabel_MouseDoubleClick);
            // 
            // progressBar
            // 
            this.progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBar.Location = new System.Drawing.Point(13, 124);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(194, 12);
            this.progressBar.TabIndex = 22;
            // 
            // timerButton
            // 
            this.timerButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.timerButton.AutoSize = true;
            this.timerButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.timerButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.timerButton.Location = new System.Drawing.Point(128, 179);
            this.timerButton.Name = "timerButton";
            this.timerButton.Size = new System.Drawing.Size(79, 25);
            this.timerButton.TabIndex = 21;
            this.timerButton.Text = "Schedule - 0";
            this.timerButton.UseVisualStyleBackColor = true;
            this.timerButton.Click += new System.EventHandler(this.timerButton_Click);
            this.timerButton.Paint += new System.Windows.Forms.PaintEventHandler(this.timerButton_Paint);
            // 
            // openFolderButton
            // 
            this.openFolderButton.AutoSize = true;
            this.openFolderButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.openFolderButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.openFolderButton.Location = new System.Drawing.Point(15, 146);
            this.openFolderButton.Name = "openFolderButton";
            this.openFolderButton.Size = new System.Drawing.Size(74, 25);
            this.openFolderButton.TabIndex = 20;
            this.openFolderButton.Text = "Open folder";
            this.openFolderButton.UseVisualStyleBackColor = true;
            this.openFolderButton.Click += new System.EventHandler(this.openFolderButton_Click);
            this.openFolderButton.Paint += new System.Windows.Forms.PaintEventHandler(this.openFolderButton_Paint);
            this.openFolderButton.MouseEnter += new System.EventHandler(this.openFolderButton_MouseEnter);
            this.openFolderButton.MouseLeave += new System.EventHandler(this.openFolderButton_MouseLeave);
            // 
            // SelectFolderDialog
            // 
            this.SelectFolderDialog.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.SelectFolderDialog.AutoSize = true;
            this.SelectFolderDialog.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.SelectFolderDialog.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.SelectFolderDialog.Location = new System.Drawing.Point(128, 146);
            this.SelectFolderDialog.Name = "SelectFolderDialog";
            this.SelectFolderDialog.Size = new System.Drawing.Size(79, 25);
            this.SelectFolderDialog.TabIndex = 12;
            this.SelectFolderDialog.Text = "Folder select";
            this.SelectFolderDialog.UseVisualStyleBackColor = true;
            this.SelectFolderDialog.Click += new System.EventHandler(this.SelectFolderDialog_Click);
            this.SelectFolderDialog.Paint += new System.Windows.Forms.PaintEventHandler(this.SelectFolderDialog_Paint);
            this.SelectFolderDialog.MouseEnter += new System.EventHandler(this.SelectFolderDialog_MouseEnter);
            this.SelectFolderDialog.MouseLeave += new System.EventHandler(this.SelectFolderDialog_MouseLeave);
            // 
            // sampleFormatCombo
            // 
            this.sampleFormatCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.sampleFormatCombo.DropDownWidth = 120;
            this.sampleFormatCombo.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.sampleFormatCombo.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sampleFormatCombo.FormattingEnabled = true;
            this.sampleFormatCombo.Location = new System.Drawing.Point(15, 80);
            this.sampleFormatCombo.Name = "sampleFormatCombo";
            this.sampleFormatCombo.Size = new System.Drawing.Size(110, 20);
            this.sampleFormatCombo.TabIndex = 4;
            this.sampleFormatCombo.SelectedIndexChanged += new System.EventHandler(this.sampleFormatCombo_SelectedIndexChanged);
            // 
            // scheduleLabel
            // 
            this.scheduleLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.scheduleLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.scheduleLabel.ForeColor = System.Drawing.Color.Red;
            this.scheduleLabel.Location = new System.Drawing.Point(17, 186);
            this.scheduleLabel.Name = "scheduleLabel";
            this.scheduleLabel.Size = new System.Drawing.Size(99, 13);
            this.scheduleLabel.TabIndex = 8;
            this.scheduleLabel.Text = "Schedule recording";
            this.scheduleLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.scheduleLabel.Visible = false;
            // 
            // sheduleTimer
            // 
            this.sheduleTimer.Interval = 333;
            this.sheduleTimer.Tick += new System.EventHandler(this.sheduleTimer_Tick);
            // 
            // uiColourTimer
            // 
            this.uiColourTimer.Interval = 1;
            this.uiColourTimer.Tick += new System.EventHandler(this.uiColourTimer_Tick);
            // 
            // waitingLabel
            // 
            this.waitingLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.waitingLabel.AutoSize = true;
            this.waitingLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.waitingLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(0)))));
            this.waitingLabel.Location = new System.Drawing.Point(134, 96);
            this.waitingLabel.Name = "waitingLabel";
            this.waitingLabel.Size = new System.Drawing.Size(11, 9);
            this.waitingLabel.TabIndex = 29;
            this.waitingLabel.Text = "| |";
            this.waitingLabel.Visible = false;
            // 
            // RecordingPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Name = "RecordingPanel";
            this.Size = new System.Drawing.Size(217, 233);
            this.Load += new System.EventHandler(this.RecordingPanel_Load);
            this.VisibleChanged += new System.EventHandler(this.RecordingPanel_VisibleChanged);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
