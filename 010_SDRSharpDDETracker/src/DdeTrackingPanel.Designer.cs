using System;
using System.Windows.Forms;

namespace SDRSharp.DDETracker
{
    public partial class DdeTrackingPanel : System.Windows.Forms.UserControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private Panel panel1;
        private Button optionBtn;
        private GroupBox trackerGroupBox;
        private Label azimuthLbl;
        private Label elevationLbl;
        private Label nameLbl;
        private Label frequencyLbl;
        private Label eleValueLbl;
        private Label frequencyValueLbl;
        private Label nameValueLbl;
        private Label aziValueLbl;
        private GroupBox groupBox2;
        private CheckBox shedulerEnableCheckBox;
        private Button shedulerConfigButton;
        private Label activeLabel;
        private NumericUpDown minimalElevNumericUpDown;
        private Label label1;
        private System.Windows.Forms.Timer sheduleTimer;

        private System.Windows.Forms.Timer displayTimer;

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
            this.panel1 = new Panel();
            this.groupBox2 = new GroupBox();
            this.minimalElevNumericUpDown = new NumericUpDown();
            this.activeLabel = new Label();
            this.label1 = new Label();
            this.shedulerEnableCheckBox = new CheckBox();
            this.shedulerConfigButton = new Button();
            this.trackerGroupBox = new GroupBox();
            this.aziValueLbl = new Label();
            this.optionBtn = new Button();
            this.eleValueLbl = new Label();
            this.frequencyValueLbl = new Label();
            this.nameValueLbl = new Label();
            this.frequencyLbl = new Label();
            this.azimuthLbl = new Label();
            this.elevationLbl = new Label();
            this.nameLbl = new Label();
            this.sheduleTimer = new System.Windows.Forms.Timer(components);
            this.displayTimer = new System.Windows.Forms.Timer(components);
            this.panel1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.minimalElevNumericUpDown)).BeginInit();
            this.trackerGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.groupBox2);
            this.panel1.Controls.Add(this.trackerGroupBox);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(211, 196);
            this.panel1.TabIndex = 0;
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.groupBox2.Controls.Add(this.minimalElevNumericUpDown);
            this.groupBox2.Controls.Add(this.activeLabel);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Controls.Add(this.shedulerEnableCheckBox);
            this.groupBox2.Controls.Add(this.shedulerConfigButton);
            this.groupBox2.Location = new System.Drawing.Point(3, 3);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(205, 69);
            this.groupBox2.TabIndex = 10;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "groupBox2";
            // 
            // minimalElevNumericUpDown
            // 
            this.minimalElevNumericUpDown.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.minimalElevNumericUpDown.DecimalPlaces = 1;
            this.minimalElevNumericUpDown.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.minimalElevNumericUpDown.Location = new System.Drawing.Point(137, 17);
            this.minimalElevNumericUpDown.Maximum = new decimal(new int[] {
            90,
            0,
            0,
            0});
            this.minimalElevNumericUpDown.Name = "minimalElevNumericUpDown";
            this.minimalElevNumericUpDown.Size = new System.Drawing.Size(62, 20);
            this.minimalElevNumericUpDown.TabIndex = 11;
            // 
            // activeLabel
            // 
            this.activeLabel.AutoSize = true;
            this.activeLabel.ForeColor = System.Drawing.Color.Red;
            this.activeLabel.Location = new System.Drawing.Point(6, 48);
            this.activeLabel.Name = "activeLabel";
            this.activeLabel.Size = new System.Drawing.Size(37, 13);
            this.activeLabel.TabIndex = 3;
            this.activeLabel.Text = "Active";
            this.activeLabel.Visible = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 19);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(88, 13);
            this.label1.TabIndex = 10;
            this.label1.Text = "Minimal elevation";
            // 
            // shedulerEnableCheckBox
            // 
            this.shedulerEnableCheckBox.AutoSize = true;
            this.shedulerEnableCheckBox.Location = new System.Drawing.Point(9, 0);
            this.shedulerEnableCheckBox.Name = "shedulerEnableCheckBox";
            this.shedulerEnableCheckBox.Size = new System.Drawing.Size(74, 17);
            this.shedulerEnableCheckBox.TabIndex = 2;
            this.shedulerEnableCheckBox.Text = "Scheduler";
            this.shedulerEnableCheckBox.UseVisualStyleBackColor = true;
            this.shedulerEnableCheckBox.CheckedChanged += new System.EventHandler(this.shedulerEnableCheckBox_CheckedChanged);
            // 
            // shedulerConfigButton
            // 
            this.shedulerConfigButton.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.shedulerConfigButton.Location = new System.Drawing.Point(137, 43);
            this.shedulerConfigButton.Name = "shedulerConfigButton";
            this.shedulerConfigButton.Size = new System.Drawing.Size(62, 23);
            this.shedulerConfigButton.TabIndex = 0;
            this.shedulerConfigButton.Text = "Config";
            this.shedulerConfigButton.UseVisualStyleBackColor = true;
            this.shedulerConfigButton.Click += new System.EventHandler(this.shedulerConfigButton_Click);
            // 
            // trackerGroupBox
            // 
            this.trackerGroupBox.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.trackerGroupBox.Controls.Add(this.aziValueLbl);
            this.trackerGroupBox.Controls.Add(this.optionBtn);
            this.trackerGroupBox.Controls.Add(this.eleValueLbl);
            this.trackerGroupBox.Controls.Add(this.frequencyValueLbl);
            this.trackerGroupBox.Controls.Add(this.nameValueLbl);
            this.trackerGroupBox.Controls.Add(this.frequencyLbl);
            this.trackerGroupBox.Controls.Add(this.azimuthLbl);
            this.trackerGroupBox.Controls.Add(this.elevationLbl);
            this.trackerGroupBox.Controls.Add(this.nameLbl);
            this.trackerGroupBox.Location = new System.Drawing.Point(3, 78);
            this.trackerGroupBox.Name = "trackerGroupBox";
            this.trackerGroupBox.Size = new System.Drawing.Size(205, 92);
            this.trackerGroupBox.TabIndex = 1;
            this.trackerGroupBox.TabStop = false;
            this.trackerGroupBox.Text = "Tracking";
            // 
            // aziValueLbl
            // 
            this.aziValueLbl.AutoSize = true;
            this.aziValueLbl.Location = new System.Drawing.Point(84, 52);
            this.aziValueLbl.Name = "aziValueLbl";
            this.aziValueLbl.Size = new System.Drawing.Size(13, 13);
            this.aziValueLbl.TabIndex = 9;
            this.aziValueLbl.Text = "0";
            // 
            // optionBtn
            // 
            this.optionBtn.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.optionBtn.Location = new System.Drawing.Point(137, 60);
            this.optionBtn.Name = "optionBtn";
            this.optionBtn.Size = new System.Drawing.Size(62, 23);
            this.optionBtn.TabIndex = 2;
            this.optionBtn.Text = "Options";
            this.optionBtn.UseVisualStyleBackColor = true;
            this.optionBtn.Click += new System.EventHandler(this.optionsBtn_Click);
            // 
            // eleValueLbl
            // 
            this.eleValueLbl.AutoSize = true;
            this.eleValueLbl.Location = new System.Drawing.Point(84, 71);
            this.eleValueLbl.Name = "eleValueLbl";
            this.eleValueLbl.Size = new System.Drawing.Size(13, 13);
            this.eleValueLbl.TabIndex = 8;
            this.eleValueLbl.Text = "0";
            // 
            // frequencyValueLbl
            // 
            this.frequencyValueLbl.AutoSize = true;
            this.frequencyValueLbl.Location = new System.Drawing.Point(84, 34);
            this.frequencyValueLbl.Name = "frequencyValueLbl";
            this.frequencyValueLbl.Size = new System.Drawing.Size(29, 13);
            this.frequencyValueLbl.TabIndex = 6;
            this.frequencyValueLbl.Text = "0 Hz";
            // 
            // nameValueLbl
            // 
            this.nameValueLbl.AutoSize = true;
            this.nameValueLbl.Location = new System.Drawing.Point(84, 16);
            this.nameValueLbl.Name = "nameValueLbl";
            this.nameValueLbl.Size = new System.Drawing.Size(33, 13);
            this.nameValueLbl.TabIndex = 5;
            this.nameValueLbl.Text = "None";
            // 
            // frequencyLbl
            // 
            this.frequencyLbl.AutoSize = true;
            this.frequencyLbl.Location = new System.Drawing.Point(6, 34);
            this.frequencyLbl.Name = "frequencyLbl";
            this.frequencyLbl.Size = new System.Drawing.Size(51, 13);
            this.frequencyLbl.TabIndex = 4;
            this.frequencyLbl.Text = "Downlink";
            // 
            // azimuthLbl
            // 
            this.azimuthLbl.AutoSize = true;
            this.azimuthLbl.Location = new System.Drawing.Point(6, 52);
            this.azimuthLbl.Name = "azimuthLbl";
            this.azimuthLbl.Size = new System.Drawing.Size(44, 13);
            this.azimuthLbl.TabIndex = 3;
            this.azimuthLbl.Text = "Azimuth";
            // 
            // elevationLbl
            // 
            this.elevationLbl.AutoSize = true;
            this.elevationLbl.Location = new System.Drawing.Point(6, 70);
            this.elevationLbl.Name = "elevationLbl";
            this.elevationLbl.Size = new System.Drawing.Size(51, 13);
            this.elevationLbl.TabIndex = 2;
            this.elevationLbl.Text = "Elevation";
            // 
            // nameLbl
            // 
            this.nameLbl.AutoSize = true;
            this.nameLbl.Location = new System.Drawing.Point(6, 16);
            this.nameLbl.Name = "nameLbl";
            this.nameLbl.Size = new System.Drawing.Size(35, 13);
            this.nameLbl.TabIndex = 0;
            this.nameLbl.Text = "Name";
            // 
            // sheduleTimer
            // 
            this.sheduleTimer.Interval = 50;
            this.sheduleTimer.Tick += new System.EventHandler(this.sheduleTimer_Tick);
            // 
            // displayTimer
            // 
            this.displayTimer.Enabled = true;
            this.displayTimer.Interval = 500;
            this.displayTimer.Tick += new System.EventHandler(this.displayTimer_Tick);
            // 
            // DdeTrackingPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Name = "DdeTrackingPanel";
            this.Size = new System.Drawing.Size(211, 196);
            this.panel1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.minimalElevNumericUpDown)).EndInit();
            this.trackerGroupBox.ResumeLayout(false);
            this.trackerGroupBox.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
   }
}
