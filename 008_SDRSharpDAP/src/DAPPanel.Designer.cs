namespace SDRSharp.DAP
{
    partial class DAPPanel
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
            this.squelchEnableCheckBox = new System.Windows.Forms.CheckBox();
            this.squelchGroupBox = new System.Windows.Forms.GroupBox();
            this.snrProgressBar = new System.Windows.Forms.ProgressBar();
            this.thresholdLabel = new System.Windows.Forms.Label();
            this.thresholdTrackBar = new System.Windows.Forms.TrackBar();
            this.displayUpdateTimer = new System.Windows.Forms.Timer(this.components);
            this.inverterGroupBox = new System.Windows.Forms.GroupBox();
            this.toneLabel = new System.Windows.Forms.Label();
            this.inverterCheckBox = new System.Windows.Forms.CheckBox();
            this.inverterTrackBar = new System.Windows.Forms.TrackBar();
            this.demphasisCheckBox = new System.Windows.Forms.CheckBox();
            this.bandPassFilterCheckBox = new System.Windows.Forms.CheckBox();
            this.HighCutoffNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.lowCutoffNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.filterGroupBox = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.squelchGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.thresholdTrackBar)).BeginInit();
            this.inverterGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.inverterTrackBar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.HighCutoffNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lowCutoffNumericUpDown)).BeginInit();
            this.filterGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // squelchEnableCheckBox
            // 
            this.squelchEnableCheckBox.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.squelchEnableCheckBox.AutoSize = true;
            this.squelchEnableCheckBox.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.squelchEnableCheckBox.Location = new System.Drawing.Point(5, 17);
            this.squelchEnableCheckBox.Name = "squelchEnableCheckBox";
            this.squelchEnableCheckBox.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.squelchEnableCheckBox.Size = new System.Drawing.Size(65, 17);
            this.squelchEnableCheckBox.TabIndex = 4;
            this.squelchEnableCheckBox.Text = "Enabled";
            this.squelchEnableCheckBox.UseVisualStyleBackColor = true;
            this.squelchEnableCheckBox.CheckedChanged += new System.EventHandler(this.squelchEnableCheckBox_CheckedChanged);
            // 
            // squelchGroupBox
            // 
            this.squelchGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.squelchGroupBox.Controls.Add(this.snrProgressBar);
            this.squelchGroupBox.Controls.Add(this.thresholdLabel);
            this.squelchGroupBox.Controls.Add(this.thresholdTrackBar);
            this.squelchGroupBox.Controls.Add(this.squelchEnableCheckBox);
            this.squelchGroupBox.Location = new System.Drawing.Point(2, 3);
            this.squelchGroupBox.Name = "squelchGroupBox";
            this.squelchGroupBox.Size = new System.Drawing.Size(200, 102);
            this.squelchGroupBox.TabIndex = 7;
            this.squelchGroupBox.TabStop = false;
            this.squelchGroupBox.Text = "Squelch";
            // 
            // snrProgressBar
            // 
            this.snrProgressBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.snrProgressBar.Location = new System.Drawing.Point(9, 70);
            this.snrProgressBar.MarqueeAnimationSpeed = 1000;
            this.snrProgressBar.Maximum = 40;
            this.snrProgressBar.Name = "snrProgressBar";
            this.snrProgressBar.Size = new System.Drawing.Size(183, 23);
            this.snrProgressBar.TabIndex = 7;
            // 
            // thresholdLabel
            // 
            this.thresholdLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.thresholdLabel.Location = new System.Drawing.Point(107, 15);
            this.thresholdLabel.Name = "thresholdLabel";
            this.thresholdLabel.Size = new System.Drawing.Size(87, 23);
            this.thresholdLabel.TabIndex = 6;
            this.thresholdLabel.Text = "-5 dB";
            this.thresholdLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // thresholdTrackBar
            // 
            this.thresholdTrackBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.thresholdTrackBar.AutoSize = false;
            this.thresholdTrackBar.Location = new System.Drawing.Point(3, 40);
            this.thresholdTrackBar.Maximum = 40;
            this.thresholdTrackBar.Name = "thresholdTrackBar";
            this.thresholdTrackBar.Size = new System.Drawing.Size(194, 24);
            this.thresholdTrackBar.TabIndex = 5;
            this.thresholdTrackBar.TickFrequency = 5;
            this.thresholdTrackBar.Value = 10;
            this.thresholdTrackBar.Scroll += new System.EventHandler(this.thresholdTrackBar_Scroll);
            // 
            // displayUpdateTimer
            // 
            this.displayUpdateTimer.Tick += new System.EventHandler(this.displayUpdateTimer_Tick);
            // 
            // inverterGroupBox
            // 
            this.inverterGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.inverterGroupBox.Controls.Add(this.toneLabel);
            this.inverterGroupBox.Controls.Add(this.inverterCheckBox);
            this.inverterGroupBox.Controls.Add(this.inverterTrackBar);
            this.inverterGroupBox.Location = new System.Drawing.Point(2, 111);
            this.inverterGroupBox.Name = "inverterGroupBox";
            this.inverterGroupBox.Size = new System.Drawing.Size(200, 85);
            this.inverterGroupBox.TabIndex = 7;
            this.inverterGroupBox.TabStop = false;
            this.inverterGroupBox.Text = "Inverter";
            // 
            // toneLabel
            // 
            this.toneLabel.Location = new System.Drawing.Point(85, 16);
            this.toneLabel.Name = "toneLabel";
            this.toneLabel.Size = new System.Drawing.Size(108, 21);
            this.toneLabel.TabIndex = 2;
            this.toneLabel.Text = "Center  2000 Hz";
            this.toneLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // inverterCheckBox
            // 
            this.inverterCheckBox.AutoSize = true;
            this.inverterCheckBox.Location = new System.Drawing.Point(6, 19);
            this.inverterCheckBox.Name = "inverterCheckBox";
            this.inverterCheckBox.Size = new System.Drawing.Size(65, 17);
            this.inverterCheckBox.TabIndex = 0;
            this.inverterCheckBox.Text = "Enabled";
            this.inverterCheckBox.UseVisualStyleBackColor = true;
            this.inverterCheckBox.CheckedChanged += new System.EventHandler(this.inverterCheckBox_CheckedChanged);
            // 
            // inverterTrackBar
            // 
            this.inverterTrackBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.inverterTrackBar.AutoSize = false;
            this.inverterTrackBar.Location = new System.Drawing.Point(6, 42);
            this.inverterTrackBar.Maximum = 3000;
            this.inverterTrackBar.Minimum = 1000;
            this.inverterTrackBar.Name = "inverterTrackBar";
            this.inverterTrackBar.Size = new System.Drawing.Size(188, 37);
            this.inverterTrackBar.TabIndex = 1;
            this.inverterTrackBar.TickFrequency = 100;
            this.inverterTrackBar.Value = 2000;
            this.inverterTrackBar.Scroll += new System.EventHandler(this.inverterTrackBar_Scroll);
            // 
            // demphasisCheckBox
            // 
            this.demphasisCheckBox.AutoSize = true;
            this.demphasisCheckBox.Location = new System.Drawing.Point(9, 47);
            this.demphasisCheckBox.Name = "demphasisCheckBox";
            this.demphasisCheckBox.Size = new System.Drawing.Size(87, 17);
            this.demphasisCheckBox.TabIndex = 0;
            this.demphasisCheckBox.Text = "De-emphasis";
            this.demphasisCheckBox.UseVisualStyleBackColor = true;
            this.demphasisCheckBox.CheckedChanged += new System.EventHandler(this.demphasisCheckBox_CheckedChanged);
            // 
            // bandPassFilterCheckBox
            // 
            this.bandPassFilterCheckBox.AutoSize = true;
            this.bandPassFilterCheckBox.Location = new System.Drawing.Point(9, 19);
            this.bandPassFilterCheckBox.Name = "bandPassFilterCheckBox";
            this.bandPassFilterCheckBox.Size = new System.Drawing.Size(98, 17);
            this.bandPassFilterCheckBox.TabIndex = 1;
            this.bandPassFilterCheckBox.Text = "Band-pass filter";
            this.bandPassFilterCheckBox.UseVisualStyleBackColor = true;
            this.bandPassFilterCheckBox.CheckedChanged += new System.EventHandler(this.bandPassFilterCheckBox_CheckedChanged);
            // 
            // HighCutoffNumericUpDown
            // 
            this.HighCutoffNumericUpDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.HighCutoffNumericUpDown.Increment = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.HighCutoffNumericUpDown.Location = new System.Drawing.Point(145, 44);
            this.HighCutoffNumericUpDown.Maximum = new decimal(new int[] {
            16000,
            0,
            0,
            0});
            this.HighCutoffNumericUpDown.Minimum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.HighCutoffNumericUpDown.Name = "HighCutoffNumericUpDown";
            this.HighCutoffNumericUpDown.Size = new System.Drawing.Size(47, 20);
            this.HighCutoffNumericUpDown.TabIndex = 2;
            this.HighCutoffNumericUpDown.Value = new decimal(new int[] {
            3500,
            0,
            0,
            0});
            this.HighCutoffNumericUpDown.ValueChanged += new System.EventHandler(this.HighCutoffNumericUpDown_ValueChanged);
            // 
            // lowCutoffNumericUpDown
            // 
            this.lowCutoffNumericUpDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lowCutoffNumericUpDown.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.lowCutoffNumericUpDown.Location = new System.Drawing.Point(145, 18);
            this.lowCutoffNumericUpDown.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.lowCutoffNumericUpDown.Name = "lowCutoffNumericUpDown";
            this.lowCutoffNumericUpDown.Size = new System.Drawing.Size(47, 20);
            this.lowCutoffNumericUpDown.TabIndex = 3;
            this.lowCutoffNumericUpDown.Value = new decimal(new int[] {
            300,
            0,
            0,
            0});
            this.lowCutoffNumericUpDown.ValueChanged += new System.EventHandler(this.lowCutoffNumericUpDown_ValueChanged);
            // 
            // filterGroupBox
            // 
            this.filterGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.filterGroupBox.Controls.Add(this.label2);
            this.filterGroupBox.Controls.Add(this.label1);
            this.filterGroupBox.Controls.Add(this.lowCutoffNumericUpDown);
            this.filterGroupBox.Controls.Add(this.HighCutoffNumericUpDown);
            this.filterGroupBox.Controls.Add(this.demphasisCheckBox);
            this.filterGroupBox.Controls.Add(this.bandPassFilterCheckBox);
            this.filterGroupBox.Location = new System.Drawing.Point(2, 202);
            this.filterGroupBox.Name = "filterGroupBox";
            this.filterGroupBox.Size = new System.Drawing.Size(200, 75);
            this.filterGroupBox.TabIndex = 0;
            this.filterGroupBox.TabStop = false;
            this.filterGroupBox.Text = "Filter";
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(124, 20);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(15, 13);
            this.label1.TabIndex = 4;
            this.label1.Text = "lo";
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(124, 46);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(15, 13);
            this.label2.TabIndex = 5;
            this.label2.Text = "hi";
            // 
            // DAPPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.filterGroupBox);
            this.Controls.Add(this.inverterGroupBox);
            this.Controls.Add(this.squelchGroupBox);
            this.Name = "DAPPanel";
            this.Size = new System.Drawing.Size(204, 305);
            this.squelchGroupBox.ResumeLayout(false);
            this.squelchGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.thresholdTrackBar)).EndInit();
            this.inverterGroupBox.ResumeLayout(false);
            this.inverterGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.inverterTrackBar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.HighCutoffNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lowCutoffNumericUpDown)).EndInit();
            this.filterGroupBox.ResumeLayout(false);
            this.filterGroupBox.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.CheckBox squelchEnableCheckBox;
        private System.Windows.Forms.GroupBox squelchGroupBox;
        private System.Windows.Forms.Label thresholdLabel;
        private System.Windows.Forms.TrackBar thresholdTrackBar;
        private System.Windows.Forms.Timer displayUpdateTimer;
        private System.Windows.Forms.GroupBox inverterGroupBox;
        private System.Windows.Forms.Label toneLabel;
        private System.Windows.Forms.CheckBox inverterCheckBox;
        private System.Windows.Forms.TrackBar inverterTrackBar;
        private System.Windows.Forms.ProgressBar snrProgressBar;
        private System.Windows.Forms.CheckBox demphasisCheckBox;
        private System.Windows.Forms.CheckBox bandPassFilterCheckBox;
        private System.Windows.Forms.NumericUpDown HighCutoffNumericUpDown;
        private System.Windows.Forms.NumericUpDown lowCutoffNumericUpDown;
        private System.Windows.Forms.GroupBox filterGroupBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
    }
}
