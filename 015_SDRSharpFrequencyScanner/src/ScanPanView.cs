/*
 * Shows a scanner pan window: a ChannelAnalyzer control that is redrawn on a timer, plus number
 * boxes and buttons that write their values back to the owning FrequencyScannerPanel. Each tick
 * copies the current Frequency into the analyzer and hands it the channel list given to Init. Scan
 * level and hysteresis go to both the panel and the analyzer, while pause, detect and the step
 * buttons change only panel state. InitializeComponent must run before any control is touched, and
 * nothing is analyzed until Init supplies a list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SDRSharp.FrequencyScanner
{
    public class ScanPanView : System.Windows.Forms.Form
    {
        private FrequencyScannerPanel _freqScannerPannel;

        private List<ChannelAnalizerMemoryEntry> _channellArray;

        /// <summary>
        /// Set from outside and only pushed to the analyzer on the next timer tick.
        /// </summary>
        private long _frequency;

        private System.ComponentModel.IContainer components;

        private ChannelAnalyzer channelAnalyzer;

        private NumericUpDown NextScreenPauseNumericUpDown;

        private NumericUpDown ScanLevelNumericUpDown;

        private Label pauseNextLabel;

        private System.Windows.Forms.Label label2;

        private System.Windows.Forms.Timer PerformTimer;

        private System.Windows.Forms.Button unLockButton;

        private System.Windows.Forms.Button lockButton;

        private System.Windows.Forms.Label label4;

        private NumericUpDown hysteresisNumericUpDown;

        private System.Windows.Forms.Button PauseButton;

        private System.Windows.Forms.Button forwardButton;

        private System.Windows.Forms.Button backButton;

        private System.Windows.Forms.Label detectLabel;

        private System.Windows.Forms.NumericUpDown detectNumericUpDown;

        public string HeaderText { get; set; }

        public long Frequency
        {
            get
            {
                return this._frequency;
            }
            set
            {
                this._frequency = value;
            }
        }

        /// <summary>
        /// Write-only; the detect box and its label start hidden in InitializeComponent.
        /// </summary>
        public bool ShowDetect
        {
            set
            {
                this.detectNumericUpDown.Visible = value;
                this.detectLabel.Visible = value;
            }
        }

        /// <summary>
        /// The owner must be a FrequencyScannerPanel, or the cast throws. Values outside a box's
        /// Minimum and Maximum throw when assigned, for example hysteresis above the default
        /// maximum of 100.
        /// </summary>
        public ScanPanView(object owner)
        {
            this._freqScannerPannel = (FrequencyScannerPanel)owner;
            this.InitializeComponent();

            // The panel keeps this pause in milliseconds and the box shows seconds, so 2500
            // becomes 2.5.
            this.NextScreenPauseNumericUpDown.Value = (decimal)(this._freqScannerPannel.PauseToNextScreen / 1000.0);

            this.hysteresisNumericUpDown.Value = (decimal)this._freqScannerPannel.Hysteresis;
            // Called by hand because assigning an unchanged Value raises no ValueChanged event.
            // For example, a panel ScanLevel of 15 equals the designer value, so without the next
            // explicit call the analyzer would keep its designer ScanLevel of 30.
            this.hysteresysNumericUpDown_ValueChanged(null, null);
            this.ScanLevelNumericUpDown.Value = (decimal)this._freqScannerPannel.ScanLevel;
            this.ScanLevelNumericUpDown_ValueChanged(null, null);
            this.detectNumericUpDown.Value = (decimal)this._freqScannerPannel.Detect;
        }

        public void Init(System.Collections.Generic.List<ChannelAnalizerMemoryEntry> channelArray)
        {
            this._channellArray = channelArray;
        }

        /// <summary>
        /// Lets the owner trigger the same skip as the lock button.
        /// </summary>
        public void Lock()
        {
            this.lockButton_Click(null, null);
        }

        private void ScanLevelNumericUpDown_ValueChanged(object sender, System.EventArgs e)
        {
            this._freqScannerPannel.ScanLevel = (int)this.ScanLevelNumericUpDown.Value;
            this.channelAnalyzer.ScanLevel = (int)this.ScanLevelNumericUpDown.Value;
        }

        private void NextScreenPauseNumericUpDown_ValueChanged(object sender, System.EventArgs e)
        {
            // Converts seconds back to milliseconds: 1.5 becomes 1500.
            this._freqScannerPannel.PauseToNextScreen = (int)(this.NextScreenPauseNumericUpDown.Value * 1000);
        }

        /// <summary>
        /// The timer runs from construction with the default interval, so the title updates even
        /// before Init is called.
        /// </summary>
        private void PerformTimer_Tick(object sender, System.EventArgs e)
        {
            this.Text = HeaderText;

            if (this._channellArray == null)
                return;

            // Analysis is skipped while minimized.
            if (this.WindowState != FormWindowState.Minimized)
            {
                this.channelAnalyzer.Frequency = this._frequency;
                this.channelAnalyzer.Perform(this._channellArray);
            }
        }

        private void lockButton_Click(object sender, System.EventArgs e)
        {
            this.channelAnalyzer.SetSkipSelectedChannel(true);
        }

        private void unLockButton_Click(object sender, System.EventArgs e)
        {
            this.channelAnalyzer.SetSkipSelectedChannel(false);
        }

        private void hysteresysNumericUpDown_ValueChanged(object sender, System.EventArgs e)
        {
            this._freqScannerPannel.Hysteresis = (int)hysteresisNumericUpDown.Value;
            this.channelAnalyzer.Hyst = (int)this.hysteresisNumericUpDown.Value;
        }

        private void detectNumericUpDown_ValueChanged(object sender, System.EventArgs e)
        {
            this._freqScannerPannel.Detect = (int)this.detectNumericUpDown.Value;
        }

        private void PauseButton_Click(object sender, System.EventArgs e)
        {
            // Toggles the panel flag, and the button text switches between two Webdings glyphs to
            // match.
            this._freqScannerPannel.PauseScan = !this._freqScannerPannel.PauseScan;
            if (this._freqScannerPannel.PauseScan)
            {
                PauseButton.Text = "4";
            }
            else
            {
                PauseButton.Text = ";";
            }
        }

        private void forwardButton_Click(object sender, System.EventArgs e)
        {
            // Raises the panel's step request together with the step direction.
            this._freqScannerPannel.NextButtonPress = true;
            this._freqScannerPannel.DirectionReverse = false;
        }

        private void backButton_Click(object sender, System.EventArgs e)
        {
            this._freqScannerPannel.NextButtonPress = true;
            this._freqScannerPannel.DirectionReverse = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.NextScreenPauseNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.ScanLevelNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.pauseNextLabel = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.PerformTimer = new System.Windows.Forms.Timer(this.components);
            this.unLockButton = new System.Windows.Forms.Button();
            this.lockButton = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.hysteresisNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.PauseButton = new System.Windows.Forms.Button();
            this.forwardButton = new System.Windows.Forms.Button();
            this.backButton = new System.Windows.Forms.Button();
            this.detectLabel = new System.Windows.Forms.Label();
            this.detectNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.channelAnalyzer = new SDRSharp.FrequencyScanner.ChannelAnalyzer();
            ((System.ComponentModel.ISupportInitialize)(this.NextScreenPauseNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ScanLevelNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.hysteresisNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.detectNumericUpDown)).BeginInit();
            this.SuspendLayout();
            //
            // NextScreenPauseNumericUpDown
            //
            this.NextScreenPauseNumericUpDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.NextScreenPauseNumericUpDown.DecimalPlaces = 1;
            this.NextScreenPauseNumericUpDown.Location = new System.Drawing.Point(120, 171);
            this.NextScreenPauseNumericUpDown.Name = "NextScreenPauseNumericUpDown";
            this.NextScreenPauseNumericUpDown.Size = new System.Drawing.Size(47, 20);
            this.NextScreenPauseNumericUpDown.TabIndex = 1;
            this.NextScreenPauseNumericUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.NextScreenPauseNumericUpDown.ValueChanged += new System.EventHandler(this.NextScreenPauseNumericUpDown_ValueChanged);
            //
            // ScanLevelNumericUpDown
            //
            this.ScanLevelNumericUpDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ScanLevelNumericUpDown.Location = new System.Drawing.Point(3, 171);
            this.ScanLevelNumericUpDown.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.ScanLevelNumericUpDown.Name = "ScanLevelNumericUpDown";
            this.ScanLevelNumericUpDown.Size = new System.Drawing.Size(47, 20);
            this.ScanLevelNumericUpDown.TabIndex = 2;
            this.ScanLevelNumericUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.ScanLevelNumericUpDown.Value = new decimal(new int[] {
            15,
            0,
            0,
            0});
            this.ScanLevelNumericUpDown.ValueChanged += new System.EventHandler(this.ScanLevelNumericUpDown_ValueChanged);
            //
            // pauseNextLabel
            //
            this.pauseNextLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pauseNextLabel.AutoSize = true;
            this.pauseNextLabel.Location = new System.Drawing.Point(124, 153);
            this.pauseNextLabel.Name = "pauseNextLabel";
            this.pauseNextLabel.Size = new System.Drawing.Size(37, 13);
            this.pauseNextLabel.TabIndex = 4;
            this.pauseNextLabel.Text = "Next s";
            //
            // label2
            //
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 153);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(46, 13);
            this.label2.TabIndex = 5;
            this.label2.Text = "SNR dB";
            //
            // PerformTimer
            //
            this.PerformTimer.Enabled = true;
            this.PerformTimer.Tick += new System.EventHandler(this.PerformTimer_Tick);
            //
            // unLockButton
            //
            this.unLockButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.unLockButton.Font = new System.Drawing.Font("Webdings", 24F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
            this.unLockButton.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(0)))));
            this.unLockButton.Location = new System.Drawing.Point(497, 152);
            this.unLockButton.Name = "unLockButton";
            this.unLockButton.Size = new System.Drawing.Size(57, 39);
            this.unLockButton.TabIndex = 12;
            this.unLockButton.Text = "q";
            this.unLockButton.UseCompatibleTextRendering = true;
            this.unLockButton.UseVisualStyleBackColor = true;
            this.unLockButton.Click += new System.EventHandler(this.unLockButton_Click);
            //
            // lockButton
            //
            this.lockButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lockButton.Font = new System.Drawing.Font("Webdings", 24F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
            this.lockButton.ForeColor = System.Drawing.Color.Red;
            this.lockButton.Location = new System.Drawing.Point(434, 152);
            this.lockButton.Name = "lockButton";
            this.lockButton.Size = new System.Drawing.Size(57, 39);
            this.lockButton.TabIndex = 13;
            this.lockButton.Text = "r";
            this.lockButton.UseCompatibleTextRendering = true;
            this.lockButton.UseVisualStyleBackColor = true;
            this.lockButton.Click += new System.EventHandler(this.lockButton_Click);
            //
            // label4
            //
            this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(56, 153);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(55, 13);
            this.label4.TabIndex = 15;
            this.label4.Text = "Hysteresis";
            //
            // hysteresisNumericUpDown
            //
            this.hysteresisNumericUpDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.hysteresisNumericUpDown.Location = new System.Drawing.Point(60, 171);
            this.hysteresisNumericUpDown.Name = "hysteresisNumericUpDown";
            this.hysteresisNumericUpDown.Size = new System.Drawing.Size(47, 20);
            this.hysteresisNumericUpDown.TabIndex = 14;
            this.hysteresisNumericUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.hysteresisNumericUpDown.ValueChanged += new System.EventHandler(this.hysteresysNumericUpDown_ValueChanged);
            //
            // PauseButton
            //
            this.PauseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.PauseButton.Font = new System.Drawing.Font("Webdings", 24F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
            this.PauseButton.Location = new System.Drawing.Point(371, 152);
            this.PauseButton.Name = "PauseButton";
            this.PauseButton.Size = new System.Drawing.Size(57, 39);
            this.PauseButton.TabIndex = 18;
            this.PauseButton.Text = ";";
            this.PauseButton.UseCompatibleTextRendering = true;
            this.PauseButton.UseVisualStyleBackColor = true;
            this.PauseButton.Click += new System.EventHandler(this.PauseButton_Click);
            //
            // forwardButton
            //
            this.forwardButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.forwardButton.Font = new System.Drawing.Font("Webdings", 24F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
            this.forwardButton.Location = new System.Drawing.Point(308, 152);
            this.forwardButton.Name = "forwardButton";
            this.forwardButton.Size = new System.Drawing.Size(57, 39);
            this.forwardButton.TabIndex = 19;
            this.forwardButton.Text = "8";
            this.forwardButton.UseCompatibleTextRendering = true;
            this.forwardButton.UseVisualStyleBackColor = true;
            this.forwardButton.Click += new System.EventHandler(this.forwardButton_Click);
            //
            // backButton
            //
            this.backButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.backButton.Font = new System.Drawing.Font("Webdings", 24F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
            this.backButton.Location = new System.Drawing.Point(248, 152);
            this.backButton.Name = "backButton";
            this.backButton.Size = new System.Drawing.Size(57, 39);
            this.backButton.TabIndex = 20;
            this.backButton.Text = "7";
            this.backButton.UseCompatibleTextRendering = true;
            this.backButton.UseVisualStyleBackColor = true;
            this.backButton.Click += new System.EventHandler(this.backButton_Click);
            //
            // detectLabel
            //
            this.detectLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.detectLabel.AutoSize = true;
            this.detectLabel.Location = new System.Drawing.Point(178, 153);
            this.detectLabel.Name = "detectLabel";
            this.detectLabel.Size = new System.Drawing.Size(55, 13);
            this.detectLabel.TabIndex = 22;
            this.detectLabel.Text = "Detect ms";
            this.detectLabel.Visible = false;
            //
            // detectNumericUpDown
            //
            this.detectNumericUpDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.detectNumericUpDown.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.detectNumericUpDown.Location = new System.Drawing.Point(180, 171);
            this.detectNumericUpDown.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.detectNumericUpDown.Name = "detectNumericUpDown";
            this.detectNumericUpDown.Size = new System.Drawing.Size(47, 20);
            this.detectNumericUpDown.TabIndex = 21;
            this.detectNumericUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.detectNumericUpDown.Visible = false;
            this.detectNumericUpDown.ValueChanged += new System.EventHandler(this.detectNumericUpDown_ValueChanged);
            //
            // channelAnalyzer
            //
            this.channelAnalyzer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.channelAnalyzer.AutoSize = true;
            this.channelAnalyzer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.channelAnalyzer.Hyst = 10;
            this.channelAnalyzer.Location = new System.Drawing.Point(3, 4);
            this.channelAnalyzer.Name = "channelAnalyzer";
            this.channelAnalyzer.ScanLevel = 30;
            this.channelAnalyzer.Size = new System.Drawing.Size(550, 142);
            this.channelAnalyzer.TabIndex = 11;
            //
            // ScanPanView
            //
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
            this.ClientSize = new System.Drawing.Size(564, 200);
            this.Controls.Add(this.detectLabel);
            this.Controls.Add(this.detectNumericUpDown);
            this.Controls.Add(this.backButton);
            this.Controls.Add(this.forwardButton);
            this.Controls.Add(this.PauseButton);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.hysteresisNumericUpDown);
            this.Controls.Add(this.lockButton);
            this.Controls.Add(this.unLockButton);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.pauseNextLabel);
            this.Controls.Add(this.ScanLevelNumericUpDown);
            this.Controls.Add(this.NextScreenPauseNumericUpDown);
            this.Controls.Add(this.channelAnalyzer);
            this.DoubleBuffered = true;
            this.Margin = new System.Windows.Forms.Padding(2);
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(1900, 300);
            this.MinimumSize = new System.Drawing.Size(580, 200);
            this.Name = "ScanPanView";
            this.ShowIcon = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Pan View";
            this.TopMost = true;
            ((System.ComponentModel.ISupportInitialize)(this.NextScreenPauseNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ScanLevelNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.hysteresisNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.detectNumericUpDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
