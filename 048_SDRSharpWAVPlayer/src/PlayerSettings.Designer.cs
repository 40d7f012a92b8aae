using System.Windows.Forms;

namespace SDRSharp.WAVPlayer
{
    public partial class PlayerSettings : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Timer refreshTimer;
        private ComboBox resolutionComboBox;
        private Label label1;
        private CheckBox showFrequencyCheckBox;
        private CheckBox realTimeCheckBox;
        private Label label2;
        private NumericUpDown contrastNumericUpDown;
        private CheckBox loopCheckBox;
        private Label label3;
        private ComboBox pluginPositionComboBox;
        private CheckBox hideCursorsCheckBox;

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
            this.components = new System.ComponentModel.Container();
            this.refreshTimer = new System.Windows.Forms.Timer(this.components);
            this.resolutionComboBox = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.showFrequencyCheckBox = new System.Windows.Forms.CheckBox();
            this.realTimeCheckBox = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.contrastNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.loopCheckBox = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.pluginPositionComboBox = new System.Windows.Forms.ComboBox();
            this.hideCursorsCheckBox = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.contrastNumericUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // refreshTimer
            // 
            this.refreshTimer.Interval = 250;
            this.refreshTimer.Tick += new System.EventHandler(this.refreshTimer_Tick);
            // 
            // resolutionComboBox
            // 
            this.resolutionComboBox.FormattingEnabled = true;
            this.resolutionComboBox.Items.AddRange(new object[] {
            "512",
            "1024",
            "2048",
            "4096",
            "8192",
            "16384",
            "32768",
            "65536"});
            this.resolutionComboBox.Location = new System.Drawing.Point(101, 108);
            this.resolutionComboBox.Name = "resolutionComboBox";
            this.resolutionComboBox.Size = new System.Drawing.Size(102, 21);
            this.resolutionComboBox.TabIndex = 3;
            this.resolutionComboBox.SelectedIndexChanged += new System.EventHandler(this.resolutionComboBox_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 111);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(74, 13);
            this.label1.TabIndex = 4;
            this.label1.Text = "FFT resolution";
            // 
            // showFrequencyCheckBox
            // 
            this.showFrequencyCheckBox.AutoSize = true;
            this.showFrequencyCheckBox.Location = new System.Drawing.Point(12, 58);
            this.showFrequencyCheckBox.Name = "showFrequencyCheckBox";
            this.showFrequencyCheckBox.Size = new System.Drawing.Size(144, 17);
            this.showFrequencyCheckBox.TabIndex = 5;
            this.showFrequencyCheckBox.Text = "Enable frequency control";
            this.showFrequencyCheckBox.UseVisualStyleBackColor = true;
            this.showFrequencyCheckBox.CheckedChanged += new System.EventHandler(this.showFrequencyCheckBox_CheckedChanged);
            // 
            // realTimeCheckBox
            // 
            this.realTimeCheckBox.AutoSize = true;
            this.realTimeCheckBox.Location = new System.Drawing.Point(12, 35);
            this.realTimeCheckBox.Name = "realTimeCheckBox";
            this.realTimeCheckBox.Size = new System.Drawing.Size(95, 17);
            this.realTimeCheckBox.TabIndex = 6;
            this.realTimeCheckBox.Text = "Show real time";
            this.realTimeCheckBox.UseVisualStyleBackColor = true;
            this.realTimeCheckBox.CheckedChanged += new System.EventHandler(this.changeFrequencyEnableCheckBox_CheckedChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(9, 137);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(46, 13);
            this.label2.TabIndex = 7;
            this.label2.Text = "Contrast";
            // 
            // contrastNumericUpDown
            // 
            this.contrastNumericUpDown.Location = new System.Drawing.Point(101, 135);
            this.contrastNumericUpDown.Maximum = new decimal(new int[] {
            24,
            0,
            0,
            0});
            this.contrastNumericUpDown.Minimum = new decimal(new int[] {
            24,
            0,
            0,
            -2147483648});
            this.contrastNumericUpDown.Name = "contrastNumericUpDown";
            this.contrastNumericUpDown.Size = new System.Drawing.Size(102, 20);
            this.contrastNumericUpDown.TabIndex = 8;
            this.contrastNumericUpDown.ValueChanged += new System.EventHandler(this.contrastNumericUpDown_ValueChanged);
            // 
            // loopCheckBox
            // 
            this.loopCheckBox.AutoSize = true;
            this.loopCheckBox.Location = new System.Drawing.Point(12, 12);
            this.loopCheckBox.Name = "loopCheckBox";
            this.loopCheckBox.Size = new System.Drawing.Size(50, 17);
            this.loopCheckBox.TabIndex = 9;
            this.loopCheckBox.Text = "Loop";
            this.loopCheckBox.UseVisualStyleBackColor = true;
            this.loopCheckBox.CheckedChanged += new System.EventHandler(this.loopCheckBox_CheckedChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(9, 164);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(44, 13);
            this.label3.TabIndex = 10;
            this.label3.Text = "Position";
            // 
            // pluginPositionComboBox
            // 
            this.pluginPositionComboBox.FormattingEnabled = true;
            this.pluginPositionComboBox.Items.AddRange(new object[] {
            "Left",
            "Right"});
            this.pluginPositionComboBox.Location = new System.Drawing.Point(101, 161);
            this.pluginPositionComboBox.Name = "pluginPositionComboBox";
            this.pluginPositionComboBox.Size = new System.Drawing.Size(102, 21);
            this.pluginPositionComboBox.TabIndex = 11;
            this.pluginPositionComboBox.SelectedIndexChanged += new System.EventHandler(this.pluginPositionComboBox_SelectedIndexChanged);
            // 
            // hideCursorsCheckBox
            // 
            this.hideCursorsCheckBox.AutoSize = true;
            this.hideCursorsCheckBox.Location = new System.Drawing.Point(30, 81);
            this.hideCursorsCheckBox.Name = "hideCursorsCheckBox";
            this.hideCursorsCheckBox.Size = new System.Drawing.Size(135, 17);
            this.hideCursorsCheckBox.TabIndex = 13;
            this.hideCursorsCheckBox.Text = "Hide frequency cursors";
            this.hideCursorsCheckBox.UseVisualStyleBackColor = true;
            this.hideCursorsCheckBox.CheckedChanged += new System.EventHandler(this.hideCursorsCheckBox_CheckedChanged);
            // 
            // PlayerSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(218, 198);
            this.Controls.Add(this.hideCursorsCheckBox);
            this.Controls.Add(this.pluginPositionComboBox);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.loopCheckBox);
            this.Controls.Add(this.contrastNumericUpDown);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.realTimeCheckBox);
            this.Controls.Add(this.showFrequencyCheckBox);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.resolutionComboBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PlayerSettings";
            this.ShowInTaskbar = false;
            this.Text = "WAV Player";
            this.TopMost = true;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.PlayerSettings_FormClosing);
            this.VisibleChanged += new System.EventHandler(this.PlayerSettings_VisibleChanged);
            ((System.ComponentModel.ISupportInitialize)(this.contrastNumericUpDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
