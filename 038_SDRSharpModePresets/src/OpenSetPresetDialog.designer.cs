using System.Windows.Forms;

namespace SDRSharp.ModePresets
{
    partial class OpenSetPresetDialog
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
            this.components = new System.ComponentModel.Container();
            this.okButton = new System.Windows.Forms.Button();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.fmStereoCheckBox = new System.Windows.Forms.CheckBox();
            this.useFmStereoCheckBox = new System.Windows.Forms.CheckBox();
            this.useCwShiftCheckBox = new System.Windows.Forms.CheckBox();
            this.cwShiftNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.stepSizeComboBox = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.frequencyAsCenterCheckBox = new System.Windows.Forms.CheckBox();
            this.sdrsharpStepsizesLabel = new System.Windows.Forms.Label();
            this.filterOrderNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.useFilterOrderCheckBox = new System.Windows.Forms.CheckBox();
            this.useSnapToGridCheckBox = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.snapToGridCheckBox = new System.Windows.Forms.CheckBox();
            this.resetToDefaultLabel = new System.Windows.Forms.Label();
            this.presetNameTextBox = new System.Windows.Forms.TextBox();
            this.frequencyNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.squelchEnableCheckBox = new System.Windows.Forms.CheckBox();
            this.squelchThresholdNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.filterBandwidthNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.detectorComboBox = new System.Windows.Forms.ComboBox();
            this.useFrequencyCheckBox = new System.Windows.Forms.CheckBox();
            this.useStepSizeCheckBox = new System.Windows.Forms.CheckBox();
            this.useSquelchCheckBox = new System.Windows.Forms.CheckBox();
            this.useFilterBandWidthCheckBox = new System.Windows.Forms.CheckBox();
            this.useDetectorCheckBox = new System.Windows.Forms.CheckBox();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.showInfoOnSpectrumCheckBox = new System.Windows.Forms.CheckBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.zoomNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.agcSlopeNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.agcDecayNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.agcThresholdNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.agcEnableCheckBox = new System.Windows.Forms.CheckBox();
            this.agcUseHangCheckBox = new System.Windows.Forms.CheckBox();
            this.useAgcCheckBox = new System.Windows.Forms.CheckBox();
            this.useZoomCheckBox = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.label17 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.moveButton = new System.Windows.Forms.Button();
            this.moveToComboBox = new System.Windows.Forms.ComboBox();
            this.moveFromComboBox = new System.Windows.Forms.ComboBox();
            this.tabPage4 = new System.Windows.Forms.TabPage();
            this.label18 = new System.Windows.Forms.Label();
            this.sampleButton = new System.Windows.Forms.Button();
            this.boldForceOnLabel = new System.Windows.Forms.Label();
            this.useButtonBorderCheckBox = new System.Windows.Forms.CheckBox();
            this.useBoldCheckBox = new System.Windows.Forms.CheckBox();
            this.label16 = new System.Windows.Forms.Label();
            this.fontsComboBox = new System.Windows.Forms.ComboBox();
            this.label15 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.buttonFontSizeNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.numberPresetColumnsNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.label7 = new System.Windows.Forms.Label();
            this.numberPresetRowsNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.pluginVersionLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cwShiftNumericUpDown)).BeginInit();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.filterOrderNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.frequencyNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.squelchThresholdNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.filterBandwidthNumericUpDown)).BeginInit();
            this.tabPage2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.zoomNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.agcSlopeNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.agcDecayNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.agcThresholdNumericUpDown)).BeginInit();
            this.tabPage3.SuspendLayout();
            this.tabPage4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.buttonFontSizeNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numberPresetColumnsNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numberPresetRowsNumericUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // okButton
            // 
            this.okButton.Location = new System.Drawing.Point(182, 289);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 0;
            this.okButton.Text = "Save";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.OkButton_Click);
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // fmStereoCheckBox
            // 
            this.fmStereoCheckBox.AutoSize = true;
            this.fmStereoCheckBox.Enabled = false;
            this.fmStereoCheckBox.Location = new System.Drawing.Point(109, 23);
            this.fmStereoCheckBox.Name = "fmStereoCheckBox";
            this.fmStereoCheckBox.Size = new System.Drawing.Size(110, 17);
            this.fmStereoCheckBox.TabIndex = 20;
            this.fmStereoCheckBox.Text = "FM Stereo enable";
            this.fmStereoCheckBox.UseVisualStyleBackColor = true;
            // 
            // useFmStereoCheckBox
            // 
            this.useFmStereoCheckBox.AutoSize = true;
            this.useFmStereoCheckBox.Location = new System.Drawing.Point(7, 23);
            this.useFmStereoCheckBox.Name = "useFmStereoCheckBox";
            this.useFmStereoCheckBox.Size = new System.Drawing.Size(75, 17);
            this.useFmStereoCheckBox.TabIndex = 21;
            this.useFmStereoCheckBox.Text = "FM Stereo";
            this.useFmStereoCheckBox.UseVisualStyleBackColor = true;
            this.useFmStereoCheckBox.CheckedChanged += new System.EventHandler(this.useFmStereoCheckBox_CheckedChanged);
            // 
            // useCwShiftCheckBox
            // 
            this.useCwShiftCheckBox.AutoSize = true;
            this.useCwShiftCheckBox.Location = new System.Drawing.Point(7, 46);
            this.useCwShiftCheckBox.Name = "useCwShiftCheckBox";
            this.useCwShiftCheckBox.Size = new System.Drawing.Size(68, 17);
            this.useCwShiftCheckBox.TabIndex = 22;
            this.useCwShiftCheckBox.Text = "CW Shift";
            this.useCwShiftCheckBox.UseVisualStyleBackColor = true;
            this.useCwShiftCheckBox.CheckedChanged += new System.EventHandler(this.useCwShiftCheckBox_CheckedChanged);
            // 
            // cwShiftNumericUpDown
            // 
            this.cwShiftNumericUpDown.Enabled = false;
            this.cwShiftNumericUpDown.Location = new System.Drawing.Point(108, 45);
            this.cwShiftNumericUpDown.Maximum = new decimal(new int[] {
            2000,
            0,
            0,
            0});
            this.cwShiftNumericUpDown.Minimum = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.cwShiftNumericUpDown.Name = "cwShiftNumericUpDown";
            this.cwShiftNumericUpDown.Size = new System.Drawing.Size(120, 20);
            this.cwShiftNumericUpDown.TabIndex = 23;
            this.cwShiftNumericUpDown.ThousandsSeparator = true;
            this.cwShiftNumericUpDown.Value = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Controls.Add(this.tabPage3);
            this.tabControl1.Controls.Add(this.tabPage4);
            this.tabControl1.Location = new System.Drawing.Point(3, 3);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(265, 280);
            this.tabControl1.TabIndex = 25;
            // 
            // tabPage1
            // 
            this.tabPage1.BackColor = System.Drawing.SystemColors.Control;
            this.tabPage1.Controls.Add(this.stepSizeComboBox);
            this.tabPage1.Controls.Add(this.label3);
            this.tabPage1.Controls.Add(this.frequencyAsCenterCheckBox);
            this.tabPage1.Controls.Add(this.sdrsharpStepsizesLabel);
            this.tabPage1.Controls.Add(this.filterOrderNumericUpDown);
            this.tabPage1.Controls.Add(this.useFilterOrderCheckBox);
            this.tabPage1.Controls.Add(this.useSnapToGridCheckBox);
            this.tabPage1.Controls.Add(this.label2);
            this.tabPage1.Controls.Add(this.snapToGridCheckBox);
            this.tabPage1.Controls.Add(this.resetToDefaultLabel);
            this.tabPage1.Controls.Add(this.presetNameTextBox);
            this.tabPage1.Controls.Add(this.frequencyNumericUpDown);
            this.tabPage1.Controls.Add(this.squelchEnableCheckBox);
            this.tabPage1.Controls.Add(this.squelchThresholdNumericUpDown);
            this.tabPage1.Controls.Add(this.filterBandwidthNumericUpDown);
            this.tabPage1.Controls.Add(this.detectorComboBox);
            this.tabPage1.Controls.Add(this.useFrequencyCheckBox);
            this.tabPage1.Controls.Add(this.useStepSizeCheckBox);
            this.tabPage1.Controls.Add(this.useSquelchCheckBox);
            this.tabPage1.Controls.Add(this.useFilterBandWidthCheckBox);
            this.tabPage1.Controls.Add(this.useDetectorCheckBox);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(257, 254);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Main";
            // 
            // stepSizeComboBox
            // 
            this.stepSizeComboBox.Enabled = false;
            this.stepSizeComboBox.FormattingEnabled = true;
            this.stepSizeComboBox.Location = new System.Drawing.Point(109, 161);
            this.stepSizeComboBox.Name = "stepSizeComboBox";
            this.stepSizeComboBox.Size = new System.Drawing.Size(121, 21);
            this.stepSizeComboBox.TabIndex = 13;
            this.stepSizeComboBox.SelectedIndexChanged += new System.EventHandler(this.stepSizeComboBox_SelectedIndexChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.ForeColor = System.Drawing.Color.LimeGreen;
            this.label3.Location = new System.Drawing.Point(9, 28);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(88, 13);
            this.label3.TabIndex = 41;
            this.label3.Text = "v - Use option - v";
            // 
            // frequencyAsCenterCheckBox
            // 
            this.frequencyAsCenterCheckBox.AutoSize = true;
            this.frequencyAsCenterCheckBox.Enabled = false;
            this.frequencyAsCenterCheckBox.Location = new System.Drawing.Point(110, 210);
            this.frequencyAsCenterCheckBox.Name = "frequencyAsCenterCheckBox";
            this.frequencyAsCenterCheckBox.Size = new System.Drawing.Size(139, 17);
            this.frequencyAsCenterCheckBox.TabIndex = 40;
            this.frequencyAsCenterCheckBox.Text = "Set frequency as center";
            this.frequencyAsCenterCheckBox.UseVisualStyleBackColor = true;
            // 
            // sdrsharpStepsizesLabel
            // 
            this.sdrsharpStepsizesLabel.AutoSize = true;
            this.sdrsharpStepsizesLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sdrsharpStepsizesLabel.ForeColor = System.Drawing.Color.Lime;
            this.sdrsharpStepsizesLabel.Location = new System.Drawing.Point(233, 166);
            this.sdrsharpStepsizesLabel.Name = "sdrsharpStepsizesLabel";
            this.sdrsharpStepsizesLabel.Size = new System.Drawing.Size(14, 16);
            this.sdrsharpStepsizesLabel.TabIndex = 39;
            this.sdrsharpStepsizesLabel.Text = "*";
            this.sdrsharpStepsizesLabel.DoubleClick += new System.EventHandler(this.sdrsharpStepsizesLabel_DoubleClick);
            // 
            // filterOrderNumericUpDown
            // 
            this.filterOrderNumericUpDown.Enabled = false;
            this.filterOrderNumericUpDown.Location = new System.Drawing.Point(109, 91);
            this.filterOrderNumericUpDown.Maximum = new decimal(new int[] {
            9999,
            0,
            0,
            0});
            this.filterOrderNumericUpDown.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.filterOrderNumericUpDown.Name = "filterOrderNumericUpDown";
            this.filterOrderNumericUpDown.Size = new System.Drawing.Size(120, 20);
            this.filterOrderNumericUpDown.TabIndex = 44;
            this.filterOrderNumericUpDown.ThousandsSeparator = true;
            this.filterOrderNumericUpDown.Value = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            // 
            // useFilterOrderCheckBox
            // 
            this.useFilterOrderCheckBox.AutoSize = true;
            this.useFilterOrderCheckBox.Location = new System.Drawing.Point(7, 92);
            this.useFilterOrderCheckBox.Name = "useFilterOrderCheckBox";
            this.useFilterOrderCheckBox.Size = new System.Drawing.Size(75, 17);
            this.useFilterOrderCheckBox.TabIndex = 46;
            this.useFilterOrderCheckBox.Text = "Filter order";
            this.useFilterOrderCheckBox.UseVisualStyleBackColor = true;
            this.useFilterOrderCheckBox.CheckedChanged += new System.EventHandler(this.useFilterOrderCheckBox_CheckedChanged);
            // 
            // useSnapToGridCheckBox
            // 
            this.useSnapToGridCheckBox.AutoSize = true;
            this.useSnapToGridCheckBox.Location = new System.Drawing.Point(7, 233);
            this.useSnapToGridCheckBox.Name = "useSnapToGridCheckBox";
            this.useSnapToGridCheckBox.Size = new System.Drawing.Size(85, 17);
            this.useSnapToGridCheckBox.TabIndex = 7;
            this.useSnapToGridCheckBox.Text = "Snap to Grid";
            this.useSnapToGridCheckBox.UseVisualStyleBackColor = true;
            this.useSnapToGridCheckBox.CheckedChanged += new System.EventHandler(this.useSnapToGridCheckBox_CheckedChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(10, 140);
            this.label2.Name = "label2";
            this.label2.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label2.Size = new System.Drawing.Size(95, 13);
            this.label2.TabIndex = 38;
            this.label2.Text = "Squelch threshold ";
            // 
            // snapToGridCheckBox
            // 
            this.snapToGridCheckBox.AutoSize = true;
            this.snapToGridCheckBox.Enabled = false;
            this.snapToGridCheckBox.Location = new System.Drawing.Point(110, 233);
            this.snapToGridCheckBox.Name = "snapToGridCheckBox";
            this.snapToGridCheckBox.Size = new System.Drawing.Size(120, 17);
            this.snapToGridCheckBox.TabIndex = 13;
            this.snapToGridCheckBox.Text = "Snap to Grid enable";
            this.snapToGridCheckBox.UseVisualStyleBackColor = true;
            // 
            // resetToDefaultLabel
            // 
            this.resetToDefaultLabel.AutoSize = true;
            this.resetToDefaultLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.resetToDefaultLabel.Location = new System.Drawing.Point(25, 11);
            this.resetToDefaultLabel.Name = "resetToDefaultLabel";
            this.resetToDefaultLabel.Size = new System.Drawing.Size(78, 13);
            this.resetToDefaultLabel.TabIndex = 37;
            this.resetToDefaultLabel.Text = "Pre-set label";
            this.resetToDefaultLabel.DoubleClick += new System.EventHandler(this.resetToDefaultLabel_DoubleClick);
            // 
            // presetNameTextBox
            // 
            this.presetNameTextBox.Location = new System.Drawing.Point(109, 8);
            this.presetNameTextBox.Name = "presetNameTextBox";
            this.presetNameTextBox.Size = new System.Drawing.Size(120, 20);
            this.presetNameTextBox.TabIndex = 36;
            this.presetNameTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.presetNameTextBox_Validating);
            // 
            // frequencyNumericUpDown
            // 
            this.frequencyNumericUpDown.Enabled = false;
            this.frequencyNumericUpDown.Increment = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.frequencyNumericUpDown.Location = new System.Drawing.Point(109, 185);
            this.frequencyNumericUpDown.Maximum = new decimal(new int[] {
            2000000000,
            0,
            0,
            0});
            this.frequencyNumericUpDown.Minimum = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.frequencyNumericUpDown.Name = "frequencyNumericUpDown";
            this.frequencyNumericUpDown.Size = new System.Drawing.Size(120, 20);
            this.frequencyNumericUpDown.TabIndex = 35;
            this.frequencyNumericUpDown.ThousandsSeparator = true;
            this.frequencyNumericUpDown.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.frequencyNumericUpDown.MouseUp += new System.Windows.Forms.MouseEventHandler(this.frequencyNumericUpDown_MouseUp);
            // 
            // squelchEnableCheckBox
            // 
            this.squelchEnableCheckBox.AutoSize = true;
            this.squelchEnableCheckBox.Enabled = false;
            this.squelchEnableCheckBox.Location = new System.Drawing.Point(110, 116);
            this.squelchEnableCheckBox.Name = "squelchEnableCheckBox";
            this.squelchEnableCheckBox.Size = new System.Drawing.Size(100, 17);
            this.squelchEnableCheckBox.TabIndex = 34;
            this.squelchEnableCheckBox.Text = "Squelch enable";
            this.squelchEnableCheckBox.UseVisualStyleBackColor = true;
            this.squelchEnableCheckBox.CheckedChanged += new System.EventHandler(this.squelchEnableCheckBox_CheckedChanged);
            // 
            // squelchThresholdNumericUpDown
            // 
            this.squelchThresholdNumericUpDown.Enabled = false;
            this.squelchThresholdNumericUpDown.Location = new System.Drawing.Point(109, 138);
            this.squelchThresholdNumericUpDown.Name = "squelchThresholdNumericUpDown";
            this.squelchThresholdNumericUpDown.Size = new System.Drawing.Size(120, 20);
            this.squelchThresholdNumericUpDown.TabIndex = 32;
            // 
            // filterBandwidthNumericUpDown
            // 
            this.filterBandwidthNumericUpDown.Enabled = false;
            this.filterBandwidthNumericUpDown.Increment = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.filterBandwidthNumericUpDown.Location = new System.Drawing.Point(109, 67);
            this.filterBandwidthNumericUpDown.Maximum = new decimal(new int[] {
            250000,
            0,
            0,
            0});
            this.filterBandwidthNumericUpDown.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.filterBandwidthNumericUpDown.Name = "filterBandwidthNumericUpDown";
            this.filterBandwidthNumericUpDown.Size = new System.Drawing.Size(120, 20);
            this.filterBandwidthNumericUpDown.TabIndex = 31;
            this.filterBandwidthNumericUpDown.ThousandsSeparator = true;
            this.filterBandwidthNumericUpDown.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            // 
            // detectorComboBox
            // 
            this.detectorComboBox.Enabled = false;
            this.detectorComboBox.FormattingEnabled = true;
            this.detectorComboBox.Location = new System.Drawing.Point(109, 43);
            this.detectorComboBox.Name = "detectorComboBox";
            this.detectorComboBox.Size = new System.Drawing.Size(121, 21);
            this.detectorComboBox.TabIndex = 30;
            // 
            // useFrequencyCheckBox
            // 
            this.useFrequencyCheckBox.AutoSize = true;
            this.useFrequencyCheckBox.Location = new System.Drawing.Point(7, 186);
            this.useFrequencyCheckBox.Name = "useFrequencyCheckBox";
            this.useFrequencyCheckBox.Size = new System.Drawing.Size(76, 17);
            this.useFrequencyCheckBox.TabIndex = 29;
            this.useFrequencyCheckBox.Text = "Frequency";
            this.useFrequencyCheckBox.UseVisualStyleBackColor = true;
            this.useFrequencyCheckBox.CheckedChanged += new System.EventHandler(this.useFrequencyCheckBox_CheckedChanged);
            // 
            // useStepSizeCheckBox
            // 
            this.useStepSizeCheckBox.AutoSize = true;
            this.useStepSizeCheckBox.Location = new System.Drawing.Point(7, 162);
            this.useStepSizeCheckBox.Name = "useStepSizeCheckBox";
            this.useStepSizeCheckBox.Size = new System.Drawing.Size(69, 17);
            this.useStepSizeCheckBox.TabIndex = 28;
            this.useStepSizeCheckBox.Text = "Step size";
            this.useStepSizeCheckBox.UseVisualStyleBackColor = true;
            this.useStepSizeCheckBox.CheckedChanged += new System.EventHandler(this.useStepSizeCheckBox_CheckedChanged);
            // 
            // useSquelchCheckBox
            // 
            this.useSquelchCheckBox.AutoSize = true;
            this.useSquelchCheckBox.Location = new System.Drawing.Point(7, 116);
            this.useSquelchCheckBox.Name = "useSquelchCheckBox";
            this.useSquelchCheckBox.Size = new System.Drawing.Size(65, 17);
            this.useSquelchCheckBox.TabIndex = 27;
            this.useSquelchCheckBox.Text = "Squelch";
            this.useSquelchCheckBox.UseVisualStyleBackColor = true;
            this.useSquelchCheckBox.CheckedChanged += new System.EventHandler(this.useSquelchCheckBox_CheckedChanged);
            // 
            // useFilterBandWidthCheckBox
            // 
            this.useFilterBandWidthCheckBox.AutoSize = true;
            this.useFilterBandWidthCheckBox.Location = new System.Drawing.Point(7, 68);
            this.useFilterBandWidthCheckBox.Name = "useFilterBandWidthCheckBox";
            this.useFilterBandWidthCheckBox.Size = new System.Drawing.Size(76, 17);
            this.useFilterBandWidthCheckBox.TabIndex = 26;
            this.useFilterBandWidthCheckBox.Text = "Bandwidth";
            this.useFilterBandWidthCheckBox.UseVisualStyleBackColor = true;
            this.useFilterBandWidthCheckBox.CheckedChanged += new System.EventHandler(this.useFilterBandWidthCheckBox_CheckedChanged);
            // 
            // useDetectorCheckBox
            // 
            this.useDetectorCheckBox.AutoSize = true;
            this.useDetectorCheckBox.Location = new System.Drawing.Point(7, 45);
            this.useDetectorCheckBox.Name = "useDetectorCheckBox";
            this.useDetectorCheckBox.Size = new System.Drawing.Size(67, 17);
            this.useDetectorCheckBox.TabIndex = 25;
            this.useDetectorCheckBox.Text = "Detector";
            this.useDetectorCheckBox.UseVisualStyleBackColor = true;
            this.useDetectorCheckBox.CheckedChanged += new System.EventHandler(this.useDetectorCheckBox_CheckedChanged);
            // 
            // tabPage2
            // 
            this.tabPage2.BackColor = System.Drawing.SystemColors.Control;
            this.tabPage2.Controls.Add(this.showInfoOnSpectrumCheckBox);
            this.tabPage2.Controls.Add(this.label6);
            this.tabPage2.Controls.Add(this.label5);
            this.tabPage2.Controls.Add(this.label4);
            this.tabPage2.Controls.Add(this.zoomNumericUpDown);
            this.tabPage2.Controls.Add(this.agcSlopeNumericUpDown);
            this.tabPage2.Controls.Add(this.agcDecayNumericUpDown);
            this.tabPage2.Controls.Add(this.agcThresholdNumericUpDown);
            this.tabPage2.Controls.Add(this.agcEnableCheckBox);
            this.tabPage2.Controls.Add(this.agcUseHangCheckBox);
            this.tabPage2.Controls.Add(this.useAgcCheckBox);
            this.tabPage2.Controls.Add(this.useZoomCheckBox);
            this.tabPage2.Controls.Add(this.label1);
            this.tabPage2.Controls.Add(this.cwShiftNumericUpDown);
            this.tabPage2.Controls.Add(this.useCwShiftCheckBox);
            this.tabPage2.Controls.Add(this.fmStereoCheckBox);
            this.tabPage2.Controls.Add(this.useFmStereoCheckBox);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(257, 254);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Additional";
            // 
            // showInfoOnSpectrumCheckBox
            // 
            this.showInfoOnSpectrumCheckBox.AutoSize = true;
            this.showInfoOnSpectrumCheckBox.Location = new System.Drawing.Point(6, 231);
            this.showInfoOnSpectrumCheckBox.Name = "showInfoOnSpectrumCheckBox";
            this.showInfoOnSpectrumCheckBox.Size = new System.Drawing.Size(170, 17);
            this.showInfoOnSpectrumCheckBox.TabIndex = 58;
            this.showInfoOnSpectrumCheckBox.Text = "Global: Show info on spectrum";
            this.showInfoOnSpectrumCheckBox.UseVisualStyleBackColor = true;
            this.showInfoOnSpectrumCheckBox.CheckedChanged += new System.EventHandler(this.showInfoOnSpectrumCheckBox_CheckedChanged);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(182, 114);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(56, 13);
            this.label6.TabIndex = 57;
            this.label6.Text = "Slope (dB)";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(116, 115);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(60, 13);
            this.label5.TabIndex = 56;
            this.label5.Text = "Decay (ms)";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(34, 115);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(76, 13);
            this.label4.TabIndex = 55;
            this.label4.Text = "Threshold (dB)";
            // 
            // zoomNumericUpDown
            // 
            this.zoomNumericUpDown.Enabled = false;
            this.zoomNumericUpDown.Location = new System.Drawing.Point(108, 158);
            this.zoomNumericUpDown.Maximum = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.zoomNumericUpDown.Name = "zoomNumericUpDown";
            this.zoomNumericUpDown.Size = new System.Drawing.Size(121, 20);
            this.zoomNumericUpDown.TabIndex = 54;
            // 
            // agcSlopeNumericUpDown
            // 
            this.agcSlopeNumericUpDown.Enabled = false;
            this.agcSlopeNumericUpDown.Location = new System.Drawing.Point(179, 134);
            this.agcSlopeNumericUpDown.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.agcSlopeNumericUpDown.Name = "agcSlopeNumericUpDown";
            this.agcSlopeNumericUpDown.Size = new System.Drawing.Size(70, 20);
            this.agcSlopeNumericUpDown.TabIndex = 53;
            // 
            // agcDecayNumericUpDown
            // 
            this.agcDecayNumericUpDown.Enabled = false;
            this.agcDecayNumericUpDown.Location = new System.Drawing.Point(113, 134);
            this.agcDecayNumericUpDown.Maximum = new decimal(new int[] {
            2000,
            0,
            0,
            0});
            this.agcDecayNumericUpDown.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.agcDecayNumericUpDown.Name = "agcDecayNumericUpDown";
            this.agcDecayNumericUpDown.Size = new System.Drawing.Size(58, 20);
            this.agcDecayNumericUpDown.TabIndex = 52;
            this.agcDecayNumericUpDown.Value = new decimal(new int[] {
            500,
            0,
            0,
            0});
            // 
            // agcThresholdNumericUpDown
            // 
            this.agcThresholdNumericUpDown.Enabled = false;
            this.agcThresholdNumericUpDown.Location = new System.Drawing.Point(31, 134);
            this.agcThresholdNumericUpDown.Maximum = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.agcThresholdNumericUpDown.Minimum = new decimal(new int[] {
            160,
            0,
            0,
            -2147483648});
            this.agcThresholdNumericUpDown.Name = "agcThresholdNumericUpDown";
            this.agcThresholdNumericUpDown.Size = new System.Drawing.Size(65, 20);
            this.agcThresholdNumericUpDown.TabIndex = 51;
            this.agcThresholdNumericUpDown.Value = new decimal(new int[] {
            65,
            0,
            0,
            -2147483648});
            // 
            // agcEnableCheckBox
            // 
            this.agcEnableCheckBox.AutoSize = true;
            this.agcEnableCheckBox.Enabled = false;
            this.agcEnableCheckBox.Location = new System.Drawing.Point(108, 70);
            this.agcEnableCheckBox.Name = "agcEnableCheckBox";
            this.agcEnableCheckBox.Size = new System.Drawing.Size(83, 17);
            this.agcEnableCheckBox.TabIndex = 50;
            this.agcEnableCheckBox.Text = "AGC enable";
            this.agcEnableCheckBox.UseVisualStyleBackColor = true;
            // 
            // agcUseHangCheckBox
            // 
            this.agcUseHangCheckBox.AutoSize = true;
            this.agcUseHangCheckBox.Enabled = false;
            this.agcUseHangCheckBox.Location = new System.Drawing.Point(108, 92);
            this.agcUseHangCheckBox.Name = "agcUseHangCheckBox";
            this.agcUseHangCheckBox.Size = new System.Drawing.Size(74, 17);
            this.agcUseHangCheckBox.TabIndex = 49;
            this.agcUseHangCheckBox.Text = "Use Hang";
            this.agcUseHangCheckBox.UseVisualStyleBackColor = true;
            // 
            // useAgcCheckBox
            // 
            this.useAgcCheckBox.AutoSize = true;
            this.useAgcCheckBox.Location = new System.Drawing.Point(7, 69);
            this.useAgcCheckBox.Name = "useAgcCheckBox";
            this.useAgcCheckBox.Size = new System.Drawing.Size(48, 17);
            this.useAgcCheckBox.TabIndex = 48;
            this.useAgcCheckBox.Text = "AGC";
            this.useAgcCheckBox.UseVisualStyleBackColor = true;
            this.useAgcCheckBox.CheckedChanged += new System.EventHandler(this.useAgcCheckBox_CheckedChanged);
            // 
            // useZoomCheckBox
            // 
            this.useZoomCheckBox.AutoSize = true;
            this.useZoomCheckBox.Location = new System.Drawing.Point(6, 159);
            this.useZoomCheckBox.Name = "useZoomCheckBox";
            this.useZoomCheckBox.Size = new System.Drawing.Size(53, 17);
            this.useZoomCheckBox.TabIndex = 47;
            this.useZoomCheckBox.Text = "Zoom";
            this.useZoomCheckBox.UseVisualStyleBackColor = true;
            this.useZoomCheckBox.CheckedChanged += new System.EventHandler(this.useZoomCheckBox_CheckedChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.ForeColor = System.Drawing.Color.LimeGreen;
            this.label1.Location = new System.Drawing.Point(6, 6);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(88, 13);
            this.label1.TabIndex = 42;
            this.label1.Text = "v - Use option - v";
            // 
            // tabPage3
            // 
            this.tabPage3.BackColor = System.Drawing.SystemColors.Control;
            this.tabPage3.Controls.Add(this.label17);
            this.tabPage3.Controls.Add(this.label14);
            this.tabPage3.Controls.Add(this.label13);
            this.tabPage3.Controls.Add(this.label12);
            this.tabPage3.Controls.Add(this.label11);
            this.tabPage3.Controls.Add(this.label10);
            this.tabPage3.Controls.Add(this.label9);
            this.tabPage3.Controls.Add(this.moveButton);
            this.tabPage3.Controls.Add(this.moveToComboBox);
            this.tabPage3.Controls.Add(this.moveFromComboBox);
            this.tabPage3.Location = new System.Drawing.Point(4, 22);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage3.Size = new System.Drawing.Size(257, 254);
            this.tabPage3.TabIndex = 2;
            this.tabPage3.Text = "Move/Delete";
            // 
            // label17
            // 
            this.label17.Location = new System.Drawing.Point(8, 43);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(224, 32);
            this.label17.TabIndex = 14;
            this.label17.Text = "Delete: Select \'From\' only (\'To\' must be blank) then click \'--->\'";
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(8, 20);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(212, 13);
            this.label14.TabIndex = 13;
            this.label14.Text = "Move: Select \'From\' and \'To\' then click \'--->\'";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(26, 199);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(206, 13);
            this.label13.TabIndex = 12;
            this.label13.Text = "Any preset changes need to be saved first";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(77, 178);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(102, 13);
            this.label12.TabIndex = 11;
            this.label12.Text = "Moving is immediate";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.ForeColor = System.Drawing.Color.OrangeRed;
            this.label11.Location = new System.Drawing.Point(3, 230);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(240, 13);
            this.label11.TabIndex = 10;
            this.label11.Text = "Presets  #41-100 are not accessible in this SDR#";
            this.label11.Visible = false;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(159, 103);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(20, 13);
            this.label10.TabIndex = 9;
            this.label10.Text = "To";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(9, 103);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(57, 13);
            this.label9.TabIndex = 8;
            this.label9.Text = "Move from";
            // 
            // moveButton
            // 
            this.moveButton.Location = new System.Drawing.Point(107, 148);
            this.moveButton.Name = "moveButton";
            this.moveButton.Size = new System.Drawing.Size(41, 23);
            this.moveButton.TabIndex = 7;
            this.moveButton.Text = "--->";
            this.moveButton.UseVisualStyleBackColor = true;
            this.moveButton.Click += new System.EventHandler(this.moveButton_Click);
            // 
            // moveToComboBox
            // 
            this.moveToComboBox.FormattingEnabled = true;
            this.moveToComboBox.Location = new System.Drawing.Point(131, 121);
            this.moveToComboBox.Name = "moveToComboBox";
            this.moveToComboBox.Size = new System.Drawing.Size(123, 21);
            this.moveToComboBox.Sorted = true;
            this.moveToComboBox.TabIndex = 5;
            // 
            // moveFromComboBox
            // 
            this.moveFromComboBox.FormattingEnabled = true;
            this.moveFromComboBox.Location = new System.Drawing.Point(3, 121);
            this.moveFromComboBox.Name = "moveFromComboBox";
            this.moveFromComboBox.Size = new System.Drawing.Size(123, 21);
            this.moveFromComboBox.Sorted = true;
            this.moveFromComboBox.TabIndex = 4;
            // 
            // tabPage4
            // 
            this.tabPage4.BackColor = System.Drawing.SystemColors.Control;
            this.tabPage4.Controls.Add(this.label18);
            this.tabPage4.Controls.Add(this.sampleButton);
            this.tabPage4.Controls.Add(this.boldForceOnLabel);
            this.tabPage4.Controls.Add(this.useButtonBorderCheckBox);
            this.tabPage4.Controls.Add(this.useBoldCheckBox);
            this.tabPage4.Controls.Add(this.label16);
            this.tabPage4.Controls.Add(this.fontsComboBox);
            this.tabPage4.Controls.Add(this.label15);
            this.tabPage4.Controls.Add(this.label8);
            this.tabPage4.Controls.Add(this.buttonFontSizeNumericUpDown);
            this.tabPage4.Controls.Add(this.numberPresetColumnsNumericUpDown);
            this.tabPage4.Controls.Add(this.label7);
            this.tabPage4.Controls.Add(this.numberPresetRowsNumericUpDown);
            this.tabPage4.Location = new System.Drawing.Point(4, 22);
            this.tabPage4.Name = "tabPage4";
            this.tabPage4.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage4.Size = new System.Drawing.Size(257, 254);
            this.tabPage4.TabIndex = 3;
            this.tabPage4.Text = "Button Config";
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(22, 236);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(214, 13);
            this.label18.TabIndex = 31;
            this.label18.Text = "NOTE: Some fonts can only be used in bold";
            // 
            // sampleButton
            // 
            this.sampleButton.AutoSize = true;
            this.sampleButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.sampleButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.sampleButton.Location = new System.Drawing.Point(92, 158);
            this.sampleButton.Name = "sampleButton";
            this.sampleButton.Size = new System.Drawing.Size(89, 25);
            this.sampleButton.TabIndex = 27;
            this.sampleButton.Text = " 0 / Sample - 2";
            this.sampleButton.UseVisualStyleBackColor = true;
            this.sampleButton.Click += new System.EventHandler(this.sampleButton_Click);
            // 
            // boldForceOnLabel
            // 
            this.boldForceOnLabel.AutoSize = true;
            this.boldForceOnLabel.ForeColor = System.Drawing.Color.OrangeRed;
            this.boldForceOnLabel.Location = new System.Drawing.Point(123, 113);
            this.boldForceOnLabel.Name = "boldForceOnLabel";
            this.boldForceOnLabel.Size = new System.Drawing.Size(59, 13);
            this.boldForceOnLabel.TabIndex = 30;
            this.boldForceOnLabel.Text = "Forced ON";
            this.boldForceOnLabel.Visible = false;
            // 
            // useButtonBorderCheckBox
            // 
            this.useButtonBorderCheckBox.AutoSize = true;
            this.useButtonBorderCheckBox.Checked = true;
            this.useButtonBorderCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.useButtonBorderCheckBox.Location = new System.Drawing.Point(12, 135);
            this.useButtonBorderCheckBox.Name = "useButtonBorderCheckBox";
            this.useButtonBorderCheckBox.Size = new System.Drawing.Size(111, 17);
            this.useButtonBorderCheckBox.TabIndex = 29;
            this.useButtonBorderCheckBox.Text = "Use button border";
            this.useButtonBorderCheckBox.UseVisualStyleBackColor = true;
            this.useButtonBorderCheckBox.CheckedChanged += new System.EventHandler(this.useButtonBorderCheckBox_CheckedChanged);
            // 
            // useBoldCheckBox
            // 
            this.useBoldCheckBox.AutoSize = true;
            this.useBoldCheckBox.Location = new System.Drawing.Point(12, 112);
            this.useBoldCheckBox.Name = "useBoldCheckBox";
            this.useBoldCheckBox.Size = new System.Drawing.Size(89, 17);
            this.useBoldCheckBox.TabIndex = 27;
            this.useBoldCheckBox.Text = "Use bold font";
            this.useBoldCheckBox.UseVisualStyleBackColor = true;
            this.useBoldCheckBox.CheckedChanged += new System.EventHandler(this.useBoldCheckBox_CheckedChanged);
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(9, 71);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(59, 13);
            this.label16.TabIndex = 28;
            this.label16.Text = "Button font";
            // 
            // fontsComboBox
            // 
            this.fontsComboBox.FormattingEnabled = true;
            this.fontsComboBox.Location = new System.Drawing.Point(92, 68);
            this.fontsComboBox.Name = "fontsComboBox";
            this.fontsComboBox.Size = new System.Drawing.Size(153, 21);
            this.fontsComboBox.TabIndex = 27;
            this.fontsComboBox.SelectedIndexChanged += new System.EventHandler(this.fontsComboBox_SelectedIndexChanged);
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(9, 95);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(80, 13);
            this.label15.TabIndex = 16;
            this.label15.Text = "Button font size";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(9, 33);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(131, 13);
            this.label8.TabIndex = 3;
            this.label8.Text = "Number of button columns";
            // 
            // buttonFontSizeNumericUpDown
            // 
            this.buttonFontSizeNumericUpDown.DecimalPlaces = 2;
            this.buttonFontSizeNumericUpDown.Increment = new decimal(new int[] {
            25,
            0,
            0,
            131072});
            this.buttonFontSizeNumericUpDown.Location = new System.Drawing.Point(195, 95);
            this.buttonFontSizeNumericUpDown.Maximum = new decimal(new int[] {
            24,
            0,
            0,
            0});
            this.buttonFontSizeNumericUpDown.Minimum = new decimal(new int[] {
            6,
            0,
            0,
            0});
            this.buttonFontSizeNumericUpDown.Name = "buttonFontSizeNumericUpDown";
            this.buttonFontSizeNumericUpDown.Size = new System.Drawing.Size(50, 20);
            this.buttonFontSizeNumericUpDown.TabIndex = 15;
            this.buttonFontSizeNumericUpDown.Value = new decimal(new int[] {
            825,
            0,
            0,
            131072});
            this.buttonFontSizeNumericUpDown.ValueChanged += new System.EventHandler(this.buttonFontSizeNumericUpDown_ValueChanged);
            // 
            // numberPresetColumnsNumericUpDown
            // 
            this.numberPresetColumnsNumericUpDown.Enabled = false;
            this.numberPresetColumnsNumericUpDown.Location = new System.Drawing.Point(202, 31);
            this.numberPresetColumnsNumericUpDown.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numberPresetColumnsNumericUpDown.Minimum = new decimal(new int[] {
            4,
            0,
            0,
            0});
            this.numberPresetColumnsNumericUpDown.Name = "numberPresetColumnsNumericUpDown";
            this.numberPresetColumnsNumericUpDown.Size = new System.Drawing.Size(43, 20);
            this.numberPresetColumnsNumericUpDown.TabIndex = 2;
            this.numberPresetColumnsNumericUpDown.Value = new decimal(new int[] {
            4,
            0,
            0,
            0});
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(9, 13);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(114, 13);
            this.label7.TabIndex = 1;
            this.label7.Text = "Number of button rows";
            // 
            // numberPresetRowsNumericUpDown
            // 
            this.numberPresetRowsNumericUpDown.Location = new System.Drawing.Point(202, 11);
            this.numberPresetRowsNumericUpDown.Maximum = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.numberPresetRowsNumericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numberPresetRowsNumericUpDown.Name = "numberPresetRowsNumericUpDown";
            this.numberPresetRowsNumericUpDown.Size = new System.Drawing.Size(43, 20);
            this.numberPresetRowsNumericUpDown.TabIndex = 0;
            this.numberPresetRowsNumericUpDown.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            // 
            // pluginVersionLabel
            // 
            this.pluginVersionLabel.AutoSize = true;
            this.pluginVersionLabel.Location = new System.Drawing.Point(16, 294);
            this.pluginVersionLabel.Name = "pluginVersionLabel";
            this.pluginVersionLabel.Size = new System.Drawing.Size(72, 13);
            this.pluginVersionLabel.TabIndex = 26;
            this.pluginVersionLabel.Text = "Mode Presets";
            // 
            // OpenSetPresetDialog
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(269, 319);
            this.Controls.Add(this.pluginVersionLabel);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.okButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OpenSetPresetDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Pre-set button";
            this.Load += new System.EventHandler(this.OpenSetPresetDialog_Load);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cwShiftNumericUpDown)).EndInit();
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.filterOrderNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.frequencyNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.squelchThresholdNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.filterBandwidthNumericUpDown)).EndInit();
            this.tabPage2.ResumeLayout(false);
            this.tabPage2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.zoomNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.agcSlopeNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.agcDecayNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.agcThresholdNumericUpDown)).EndInit();
            this.tabPage3.ResumeLayout(false);
            this.tabPage3.PerformLayout();
            this.tabPage4.ResumeLayout(false);
            this.tabPage4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.buttonFontSizeNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numberPresetColumnsNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numberPresetRowsNumericUpDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        private CheckBox useFmStereoCheckBox;
        private CheckBox fmStereoCheckBox;
        private NumericUpDown cwShiftNumericUpDown;
        private CheckBox useCwShiftCheckBox;
        private TabControl tabControl1;
        private TabPage tabPage1;
        private Label label3;
        private CheckBox frequencyAsCenterCheckBox;
        private Label sdrsharpStepsizesLabel;
        private Label label2;
        private Label resetToDefaultLabel;
        private TextBox presetNameTextBox;
        private NumericUpDown frequencyNumericUpDown;
        private CheckBox squelchEnableCheckBox;
        private NumericUpDown squelchThresholdNumericUpDown;
        private NumericUpDown filterBandwidthNumericUpDown;
        private ComboBox detectorComboBox;
        private CheckBox useFrequencyCheckBox;
        private CheckBox useStepSizeCheckBox;
        private CheckBox useSquelchCheckBox;
        private CheckBox useFilterBandWidthCheckBox;
        private CheckBox useDetectorCheckBox;
        private TabPage tabPage2;
        private Label label1;
        private NumericUpDown filterOrderNumericUpDown;
        private NumericUpDown agcSlopeNumericUpDown;
        private NumericUpDown agcDecayNumericUpDown;
        private NumericUpDown agcThresholdNumericUpDown;
        private CheckBox agcEnableCheckBox;
        private CheckBox agcUseHangCheckBox;
        private CheckBox useAgcCheckBox;
        private CheckBox useZoomCheckBox;
        private CheckBox useFilterOrderCheckBox;
        private NumericUpDown zoomNumericUpDown;
        private Label pluginVersionLabel;
        private Label label6;
        private Label label5;
        private Label label4;
        private CheckBox useSnapToGridCheckBox;
        private CheckBox snapToGridCheckBox;
        private TabPage tabPage3;
        private Label label7;
        private NumericUpDown numberPresetRowsNumericUpDown;
        private Label label8;
        private NumericUpDown numberPresetColumnsNumericUpDown;
        private ComboBox moveToComboBox;
        private ComboBox moveFromComboBox;
        private Button moveButton;
        private Label label10;
        private Label label9;
        private Label label11;
        private Label label12;
        private Label label13;
        private int _stepSize = 12500;
        private ComboBox stepSizeComboBox;
        private Label label15;
        private NumericUpDown buttonFontSizeNumericUpDown;
        private TabPage tabPage4;
        private Label label16;
        private ComboBox fontsComboBox;
        private CheckBox useButtonBorderCheckBox;
        private Button sampleButton;
        private CheckBox useBoldCheckBox;
        private Label boldForceOnLabel;
        private Label label17;
        private Label label14;
        private Label label18;
        private CheckBox showInfoOnSpectrumCheckBox;
    }
}
