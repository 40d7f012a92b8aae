/*
 * Modal settings dialog for the frequency manager panel. The panel-taking constructor copies each
 * panel setting into a control, the user edits them, and the OK handler writes every control's
 * value back to the panel. The chosen font stays in the FontDialog until OK. The panel is not
 * changed unless OK is clicked.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using SDRSharp.FreqMan;
using System.Windows.Forms;

namespace SDRSharp.FreqMan
{
    public class DialogConfigure : System.Windows.Forms.Form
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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnOk = new System.Windows.Forms.Button();
            this.outToPanViewCheckBox = new System.Windows.Forms.CheckBox();
            this.toSpectrumRadioButton = new System.Windows.Forms.RadioButton();
            this.toWaterfallRadioButton = new System.Windows.Forms.RadioButton();
            this.selectFontDialog = new System.Windows.Forms.FontDialog();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.currentGroupCheckBox = new System.Windows.Forms.CheckBox();
            this.onlyActiveCheckBox = new System.Windows.Forms.CheckBox();
            this.fontSelectButton = new System.Windows.Forms.Button();
            this.addRowsNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.trackingFrequencyCheckBox = new System.Windows.Forms.CheckBox();
            this.pluginPositionComboBox = new System.Windows.Forms.ComboBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.ignoreShiftCheckBox = new System.Windows.Forms.CheckBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.trackingCurrentGroupCheckBox = new System.Windows.Forms.CheckBox();
            this.setSquelchOnScanCheckBox = new System.Windows.Forms.CheckBox();
            this.autoHideScrollbarCheckBox = new System.Windows.Forms.CheckBox();
            this.label26 = new System.Windows.Forms.Label();
            this.useGenericThemeColoursCheckBox = new System.Windows.Forms.CheckBox();
            this.pluginVersionLabel = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.addRowsNumericUpDown)).BeginInit();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(143, 380);
            this.btnOk.Margin = new System.Windows.Forms.Padding(2);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(56, 23);
            this.btnOk.TabIndex = 7;
            this.btnOk.Text = "O&K";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // outToPanViewCheckBox
            // 
            this.outToPanViewCheckBox.AutoSize = true;
            this.outToPanViewCheckBox.Location = new System.Drawing.Point(6, 0);
            this.outToPanViewCheckBox.Name = "outToPanViewCheckBox";
            this.outToPanViewCheckBox.Size = new System.Drawing.Size(89, 17);
            this.outToPanViewCheckBox.TabIndex = 9;
            this.outToPanViewCheckBox.Text = "Show Names";
            this.outToPanViewCheckBox.UseVisualStyleBackColor = true;
            // 
            // toSpectrumRadioButton
            // 
            this.toSpectrumRadioButton.AutoSize = true;
            this.toSpectrumRadioButton.Location = new System.Drawing.Point(6, 23);
            this.toSpectrumRadioButton.Name = "toSpectrumRadioButton";
            this.toSpectrumRadioButton.Size = new System.Drawing.Size(70, 17);
            this.toSpectrumRadioButton.TabIndex = 10;
            this.toSpectrumRadioButton.TabStop = true;
            this.toSpectrumRadioButton.Text = "Spectrum";
            this.toSpectrumRadioButton.UseVisualStyleBackColor = true;
            // 
            // toWaterfallRadioButton
            // 
            this.toWaterfallRadioButton.AutoSize = true;
            this.toWaterfallRadioButton.Location = new System.Drawing.Point(112, 23);
            this.toWaterfallRadioButton.Name = "toWaterfallRadioButton";
            this.toWaterfallRadioButton.Size = new System.Drawing.Size(67, 17);
            this.toWaterfallRadioButton.TabIndex = 11;
            this.toWaterfallRadioButton.TabStop = true;
            this.toWaterfallRadioButton.Text = "Waterfall";
            this.toWaterfallRadioButton.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.currentGroupCheckBox);
            this.groupBox1.Controls.Add(this.onlyActiveCheckBox);
            this.groupBox1.Controls.Add(this.fontSelectButton);
            this.groupBox1.Controls.Add(this.outToPanViewCheckBox);
            this.groupBox1.Controls.Add(this.toSpectrumRadioButton);
            this.groupBox1.Controls.Add(this.toWaterfallRadioButton);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(193, 101);
            this.groupBox1.TabIndex = 12;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "groupBox1";
            // 
            // currentGroupCheckBox
            // 
            this.currentGroupCheckBox.AutoSize = true;
            this.currentGroupCheckBox.Location = new System.Drawing.Point(6, 73);
            this.currentGroupCheckBox.Name = "currentGroupCheckBox";
            this.currentGroupCheckBox.Size = new System.Drawing.Size(113, 17);
            this.currentGroupCheckBox.TabIndex = 14;
            this.currentGroupCheckBox.Text = "Only current group";
            this.currentGroupCheckBox.UseVisualStyleBackColor = true;
            // 
            // onlyActiveCheckBox
            // 
            this.onlyActiveCheckBox.AutoSize = true;
            this.onlyActiveCheckBox.Location = new System.Drawing.Point(6, 50);
            this.onlyActiveCheckBox.Name = "onlyActiveCheckBox";
            this.onlyActiveCheckBox.Size = new System.Drawing.Size(79, 17);
            this.onlyActiveCheckBox.TabIndex = 13;
            this.onlyActiveCheckBox.Text = "Only active";
            this.onlyActiveCheckBox.UseVisualStyleBackColor = true;
            // 
            // fontSelectButton
            // 
            this.fontSelectButton.Location = new System.Drawing.Point(112, 46);
            this.fontSelectButton.Name = "fontSelectButton";
            this.fontSelectButton.Size = new System.Drawing.Size(75, 23);
            this.fontSelectButton.TabIndex = 12;
            this.fontSelectButton.Text = "Select Font";
            this.fontSelectButton.UseVisualStyleBackColor = true;
            this.fontSelectButton.Click += new System.EventHandler(this.fontSelectButton_Click);
            // 
            // addRowsNumericUpDown
            // 
            this.addRowsNumericUpDown.Location = new System.Drawing.Point(146, 52);
            this.addRowsNumericUpDown.Maximum = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.addRowsNumericUpDown.Minimum = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.addRowsNumericUpDown.Name = "addRowsNumericUpDown";
            this.addRowsNumericUpDown.Size = new System.Drawing.Size(41, 20);
            this.addRowsNumericUpDown.TabIndex = 13;
            this.addRowsNumericUpDown.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 54);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(71, 13);
            this.label1.TabIndex = 14;
            this.label1.Text = "Rows in table";
            // 
            // trackingFrequencyCheckBox
            // 
            this.trackingFrequencyCheckBox.AutoSize = true;
            this.trackingFrequencyCheckBox.Location = new System.Drawing.Point(6, 0);
            this.trackingFrequencyCheckBox.Name = "trackingFrequencyCheckBox";
            this.trackingFrequencyCheckBox.Size = new System.Drawing.Size(128, 17);
            this.trackingFrequencyCheckBox.TabIndex = 15;
            this.trackingFrequencyCheckBox.Text = "Track VFO frequency";
            this.trackingFrequencyCheckBox.UseVisualStyleBackColor = true;
            // 
            // pluginPositionComboBox
            // 
            this.pluginPositionComboBox.AutoCompleteCustomSource.AddRange(new string[] {
            "Plugin panel",
            "Main screen left",
            "Main screen right"});
            this.pluginPositionComboBox.FormattingEnabled = true;
            this.pluginPositionComboBox.Items.AddRange(new object[] {
            "Plugin panel",
            "Main screen up",
            "Main screen down",
            "Main screen left",
            "Main screen right"});
            this.pluginPositionComboBox.Location = new System.Drawing.Point(6, 19);
            this.pluginPositionComboBox.Name = "pluginPositionComboBox";
            this.pluginPositionComboBox.Size = new System.Drawing.Size(181, 21);
            this.pluginPositionComboBox.TabIndex = 17;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.pluginPositionComboBox);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Controls.Add(this.addRowsNumericUpDown);
            this.groupBox2.Location = new System.Drawing.Point(12, 119);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(193, 84);
            this.groupBox2.TabIndex = 18;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Plugin position (restart needed)";
            // 
            // ignoreShiftCheckBox
            // 
            this.ignoreShiftCheckBox.AutoSize = true;
            this.ignoreShiftCheckBox.Location = new System.Drawing.Point(18, 261);
            this.ignoreShiftCheckBox.Name = "ignoreShiftCheckBox";
            this.ignoreShiftCheckBox.Size = new System.Drawing.Size(80, 17);
            this.ignoreShiftCheckBox.TabIndex = 19;
            this.ignoreShiftCheckBox.Text = "Ignore Shift";
            this.ignoreShiftCheckBox.UseVisualStyleBackColor = true;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.trackingCurrentGroupCheckBox);
            this.groupBox3.Controls.Add(this.trackingFrequencyCheckBox);
            this.groupBox3.Location = new System.Drawing.Point(12, 209);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(193, 46);
            this.groupBox3.TabIndex = 20;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "groupBox3";
            // 
            // trackingCurrentGroupCheckBox
            // 
            this.trackingCurrentGroupCheckBox.AutoSize = true;
            this.trackingCurrentGroupCheckBox.Location = new System.Drawing.Point(6, 23);
            this.trackingCurrentGroupCheckBox.Name = "trackingCurrentGroupCheckBox";
            this.trackingCurrentGroupCheckBox.Size = new System.Drawing.Size(113, 17);
            this.trackingCurrentGroupCheckBox.TabIndex = 20;
            this.trackingCurrentGroupCheckBox.Text = "Only current group";
            this.trackingCurrentGroupCheckBox.UseVisualStyleBackColor = true;
            // 
            // setSquelchOnScanCheckBox
            // 
            this.setSquelchOnScanCheckBox.AutoSize = true;
            this.setSquelchOnScanCheckBox.Location = new System.Drawing.Point(18, 283);
            this.setSquelchOnScanCheckBox.Name = "setSquelchOnScanCheckBox";
            this.setSquelchOnScanCheckBox.Size = new System.Drawing.Size(123, 17);
            this.setSquelchOnScanCheckBox.TabIndex = 21;
            this.setSquelchOnScanCheckBox.Text = "Set squelch on scan";
            this.setSquelchOnScanCheckBox.UseVisualStyleBackColor = true;
            // 
            // autoHideScrollbarCheckBox
            // 
            this.autoHideScrollbarCheckBox.AutoSize = true;
            this.autoHideScrollbarCheckBox.Location = new System.Drawing.Point(18, 306);
            this.autoHideScrollbarCheckBox.Name = "autoHideScrollbarCheckBox";
            this.autoHideScrollbarCheckBox.Size = new System.Drawing.Size(178, 17);
            this.autoHideScrollbarCheckBox.TabIndex = 22;
            this.autoHideScrollbarCheckBox.Text = "Auto hide frequency list scrollbar";
            this.autoHideScrollbarCheckBox.UseVisualStyleBackColor = true;
            // 
            // label26
            // 
            this.label26.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(128)))));
            this.label26.Location = new System.Drawing.Point(9, 349);
            this.label26.Name = "label26";
            this.label26.Size = new System.Drawing.Size(206, 29);
            this.label26.TabIndex = 59;
            this.label26.Text = "NOTE: Theme changes require a SDR# restart to take affect.";
            // 
            // useGenericThemeColoursCheckBox
            // 
            this.useGenericThemeColoursCheckBox.AutoSize = true;
            this.useGenericThemeColoursCheckBox.Location = new System.Drawing.Point(18, 329);
            this.useGenericThemeColoursCheckBox.Name = "useGenericThemeColoursCheckBox";
            this.useGenericThemeColoursCheckBox.Size = new System.Drawing.Size(152, 17);
            this.useGenericThemeColoursCheckBox.TabIndex = 58;
            this.useGenericThemeColoursCheckBox.Text = "Use generic theme colours";
            this.useGenericThemeColoursCheckBox.UseVisualStyleBackColor = true;
            this.useGenericThemeColoursCheckBox.CheckedChanged += new System.EventHandler(this.useGenericThemeColoursCheckBox_CheckedChanged);
            // 
            // pluginVersionLabel
            // 
            this.pluginVersionLabel.AutoSize = true;
            this.pluginVersionLabel.Location = new System.Drawing.Point(9, 385);
            this.pluginVersionLabel.Name = "pluginVersionLabel";
            this.pluginVersionLabel.Size = new System.Drawing.Size(95, 13);
            this.pluginVersionLabel.TabIndex = 60;
            this.pluginVersionLabel.Text = "FreqMan vX.X.X.X";
            // 
            // DialogConfigure
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(214, 414);
            this.Controls.Add(this.pluginVersionLabel);
            this.Controls.Add(this.label26);
            this.Controls.Add(this.useGenericThemeColoursCheckBox);
            this.Controls.Add(this.autoHideScrollbarCheckBox);
            this.Controls.Add(this.setSquelchOnScanCheckBox);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.ignoreShiftCheckBox);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Margin = new System.Windows.Forms.Padding(2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DialogConfigure";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Configure Frequency Manager";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.addRowsNumericUpDown)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private Button btnOk;
        private CheckBox outToPanViewCheckBox;
        private RadioButton toSpectrumRadioButton;
        private RadioButton toWaterfallRadioButton;
        private FontDialog selectFontDialog;
        private GroupBox groupBox1;
        private Button fontSelectButton;
        private NumericUpDown addRowsNumericUpDown;
        private Label label1;
        private CheckBox trackingFrequencyCheckBox;
        private ComboBox pluginPositionComboBox;
        private GroupBox groupBox2;
        private CheckBox onlyActiveCheckBox;
        private CheckBox currentGroupCheckBox;
        private CheckBox ignoreShiftCheckBox;
        private GroupBox groupBox3;
        private CheckBox trackingCurrentGroupCheckBox;
        private CheckBox setSquelchOnScanCheckBox;
        private CheckBox autoHideScrollbarCheckBox;
        private Label label26;
        private CheckBox useGenericThemeColoursCheckBox;
        private Label pluginVersionLabel;

        private FrequencyManagerPanel _managerPanel;

        /// <summary>
        /// Leaves _managerPanel null and only builds the layout, so the OK handler needs the
        /// panel-taking constructor.
        /// </summary>
        public DialogConfigure()
        {
            InitializeComponent();
        }

        public DialogConfigure(FrequencyManagerPanel managerPanel)
        {
            _managerPanel = managerPanel;

            // Must run before the assignments below, because the controls are not created until
            // this call.
            InitializeComponent();

            outToPanViewCheckBox.Checked = _managerPanel.EnableOutToPanView;
            toSpectrumRadioButton.Checked = _managerPanel.ToSpectrumOrWaterfall;
            // The two buttons are set opposite each other so exactly one is checked. True means
            // spectrum.
            toWaterfallRadioButton.Checked = !_managerPanel.ToSpectrumOrWaterfall;
            selectFontDialog.Font = _managerPanel.TextFont;
            // The control only accepts 5 to 50, so a RowsNumber outside that range makes this
            // assignment throw ArgumentOutOfRangeException.
            addRowsNumericUpDown.Value = _managerPanel.RowsNumber;
            trackingFrequencyCheckBox.Checked = _managerPanel.TrackingFrequency;
            trackingCurrentGroupCheckBox.Checked = _managerPanel.TrackingOnlyCurrentGroup;
            // Five items give valid indexes 0 to 4, and -1 clears the selection. For example, 3
            // selects "Main screen left", while any other value throws.
            pluginPositionComboBox.SelectedIndex = _managerPanel.ManagerPluginPosition;
            onlyActiveCheckBox.Checked = _managerPanel.ShowOnlyActive;
            currentGroupCheckBox.Checked = _managerPanel.ShowCurrentGroup;
            ignoreShiftCheckBox.Checked = _managerPanel.IgnoreShift;
            setSquelchOnScanCheckBox.Checked = _managerPanel.SetSquelchOnScan;
            autoHideScrollbarCheckBox.Checked = _managerPanel.AutoHideScrollbar;
            // Setting true raises CheckedChanged, which hides the restart note. Setting false
            // leaves the note visible, because it starts visible.
            useGenericThemeColoursCheckBox.Checked = _managerPanel.UseGenericThemeColours;
            pluginVersionLabel.Text = _managerPanel.PluginVersion;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            _managerPanel.TextFont = selectFontDialog.Font;
            _managerPanel.ToSpectrumOrWaterfall = toSpectrumRadioButton.Checked;
            _managerPanel.ShowOnlyActive = onlyActiveCheckBox.Checked;
            _managerPanel.EnableOutToPanView = outToPanViewCheckBox.Checked;
            _managerPanel.TrackingFrequency = trackingFrequencyCheckBox.Checked;
            _managerPanel.TrackingOnlyCurrentGroup = trackingCurrentGroupCheckBox.Checked;
            // The cast drops no digits, because the control keeps no decimal places.
            _managerPanel.RowsNumber = (int)addRowsNumericUpDown.Value;
            _managerPanel.ManagerPluginPosition = pluginPositionComboBox.SelectedIndex;
            _managerPanel.IgnoreShift = ignoreShiftCheckBox.Checked;
            _managerPanel.ShowCurrentGroup = currentGroupCheckBox.Checked;
            _managerPanel.SetSquelchOnScan = setSquelchOnScanCheckBox.Checked;
            _managerPanel.AutoHideScrollbar = autoHideScrollbarCheckBox.Checked;
            _managerPanel.UseGenericThemeColours = useGenericThemeColoursCheckBox.Checked;
            // Setting DialogResult closes the form when it is shown modally.
            DialogResult = DialogResult.OK;
        }

        private void fontSelectButton_Click(object sender, EventArgs e)
        {
            // The result is ignored. FontDialog changes Font only when OK is chosen, so a cancel
            // keeps the previous font for btnOk_Click to copy.
            selectFontDialog.ShowDialog();
        }

        private void useGenericThemeColoursCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // The restart note is shown only while generic theme colours are off.
            label26.Visible = !useGenericThemeColoursCheckBox.Checked;
        }
    }
}
