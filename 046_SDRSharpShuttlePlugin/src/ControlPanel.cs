/*
 * A WinForms panel that maps its controls to the IShuttleControl properties and raises a named
 * change event for each user action. Each device combo's selected index indexes the Devices array.
 * The step combos expose their raw index as a StepType value. The numeric boxes are read as whole
 * numbers. No combo has an initial selection, so device getters return NONE and step getters
 * return -1 until the plug-in sets them.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace SDRSharp.ShuttlePlugin
{
    /// <summary>
    /// The plug-in's panel: the device in each slot with its mapping button, the frequency and
    /// filter steps, the status line and a button that fakes one shuttle move. Every change is
    /// reported through ShuttleControlPropertyChanged with the name the plug-in reads.
    /// </summary>
    public class ControlPanel : UserControl, IShuttleControl
    {
        /// <summary>
        /// The device combos' items in order: none, ShuttleXpress, ShuttlePRO v2.
        /// </summary>
        private static readonly DeviceType[] Devices = { DeviceType.NONE, DeviceType.SHUTTLEXPRESS, DeviceType.SHUTTLEPRO2 };

        public ControlPanel()
        {
            InitializeComponent();
        }

        public event PropertyChangedEventHandler ShuttleControlPropertyChanged;

        /// <summary>
        /// Clears the slot's device choice, which reports "PrimaryDeviceChanged".
        /// </summary>
        public void UnregisterPrimaryDevice()
        {
            PrimaryShuttleDevice = DeviceType.NONE;
        }

        public void UnregisterSecondaryDevice()
        {
            SecondaryShuttleDevice = DeviceType.NONE;
        }

        /// <summary>
        /// A type the combo doesn't offer shows no choice and reads back as NONE.
        /// </summary>
        public DeviceType PrimaryShuttleDevice
        {
            get { return primaryDeviceComboBox.SelectedIndex < 0 ? DeviceType.NONE : Devices[primaryDeviceComboBox.SelectedIndex]; }
            // Array.IndexOf returns -1 for a type not in Devices, and SelectedIndex -1 clears the
            // combo.
            set { primaryDeviceComboBox.SelectedIndex = Array.IndexOf(Devices, value); }
        }

        public DeviceType SecondaryShuttleDevice
        {
            get { return secondaryDeviceComboBox.SelectedIndex < 0 ? DeviceType.NONE : Devices[secondaryDeviceComboBox.SelectedIndex]; }
            set { secondaryDeviceComboBox.SelectedIndex = Array.IndexOf(Devices, value); }
        }

        public int CustomFrequencyStep
        {
            // The box's range is 0 to 1,000,000,000 with no decimals, so the cast always fits an
            // int.
            get { return (int)customFrequencyStepNumericUpDown.Value; }
            // NumericUpDown throws ArgumentOutOfRangeException for a value outside 0 to
            // 1,000,000,000; setting it raises "CustomFrequencyStep" only when the value changes.
            set { customFrequencyStepNumericUpDown.Value = value; }
        }

        /// <summary>
        /// A StepType value, the index in the list (1 Hz to 1 GHz, custom, the host's step); a
        /// value past the list throws.
        /// </summary>
        public int FrequencyStep
        {
            get { return frequencyStepComboBox.SelectedIndex; }
            set { frequencyStepComboBox.SelectedIndex = value; }
        }

        public int CustomFilterStep
        {
            get { return (int)customFilterStepNumericUpDown.Value; }
            set { customFilterStepNumericUpDown.Value = value; }
        }

        /// <summary>
        /// A StepType value up to Custom: the host has no filter step to follow.
        /// </summary>
        public int FilterStep
        {
            get { return filterStepComboBox.SelectedIndex; }
            // The filter combo has 11 items, so index 11 (following the host) throws here.
            set { filterStepComboBox.SelectedIndex = value; }
        }

        public string Status
        {
            get { return statusLabel.Text; }
            set { statusLabel.Text = value; }
        }

        /// <summary>
        /// Handlers run on the calling thread, which for these control events is the UI thread;
        /// with no subscriber nothing happens.
        /// </summary>
        private void OnShuttleControlPropertyChanged(string name)
        {
            ShuttleControlPropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        private void primaryDeviceComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            OnShuttleControlPropertyChanged("PrimaryDeviceChanged");
        }

        private void secondaryDeviceComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            OnShuttleControlPropertyChanged("SecondaryDeviceChanged");
        }

        private void primaryMapButton_Click(object sender, EventArgs e)
        {
            OnShuttleControlPropertyChanged("PrimaryMappingRequested");
        }

        private void secondaryMapButton_Click(object sender, EventArgs e)
        {
            OnShuttleControlPropertyChanged("SecondaryMappingRequested");
        }

        private void frequencyStepComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            OnShuttleControlPropertyChanged("FrequencyStep");
        }

        private void customFrequencyStepNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            OnShuttleControlPropertyChanged("CustomFrequencyStep");
        }

        private void filterStepComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            OnShuttleControlPropertyChanged("FilterStep");
        }

        private void customFilterStepNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            OnShuttleControlPropertyChanged("CustomFilterStep");
        }

        /// <summary>
        /// The plug-in decides what a "DebugEvent" does; the panel only reports the click.
        /// </summary>
        private void debugButton_Click(object sender, EventArgs e)
        {
            OnShuttleControlPropertyChanged("DebugEvent");
        }

        #region Component layout

        /// <summary>
        /// Created in InitializeComponent; the event handlers are attached there as well.
        /// </summary>
        private Label primaryDeviceLabel;
        private ComboBox primaryDeviceComboBox;
        private Button primaryMapButton;
        private Label secondaryDeviceLabel;
        private ComboBox secondaryDeviceComboBox;
        private Button secondaryMapButton;
        private Label frequencyStepLabel;
        private ComboBox frequencyStepComboBox;
        private Label customFrequencyStepLabel;
        private NumericUpDown customFrequencyStepNumericUpDown;
        private Label filterStepLabel;
        private ComboBox filterStepComboBox;
        private Label customFilterStepLabel;
        private NumericUpDown customFilterStepNumericUpDown;
        private Label statusLabel;
        private Button debugButton;

        /// <summary>
        /// Each NumericUpDown gets its Value before its ValueChanged handler is attached, so
        /// building the panel raises no events. The device items are listed in the same order as
        /// Devices.
        /// </summary>
        private void InitializeComponent()
        {
            this.primaryDeviceLabel = new Label();
            this.primaryDeviceComboBox = new ComboBox();
            this.primaryMapButton = new Button();
            this.secondaryDeviceLabel = new Label();
            this.secondaryDeviceComboBox = new ComboBox();
            this.secondaryMapButton = new Button();
            this.frequencyStepLabel = new Label();
            this.frequencyStepComboBox = new ComboBox();
            this.customFrequencyStepLabel = new Label();
            this.customFrequencyStepNumericUpDown = new NumericUpDown();
            this.filterStepLabel = new Label();
            this.filterStepComboBox = new ComboBox();
            this.customFilterStepLabel = new Label();
            this.customFilterStepNumericUpDown = new NumericUpDown();
            this.statusLabel = new Label();
            this.debugButton = new Button();
            ((ISupportInitialize)(this.customFrequencyStepNumericUpDown)).BeginInit();
            ((ISupportInitialize)(this.customFilterStepNumericUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // primaryDeviceLabel
            // 
            this.primaryDeviceLabel.AutoSize = true;
            this.primaryDeviceLabel.Location = new System.Drawing.Point(3, 9);
            this.primaryDeviceLabel.Name = "primaryDeviceLabel";
            this.primaryDeviceLabel.Text = "主设备";
            // 
            // primaryDeviceComboBox
            // 
            this.primaryDeviceComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.primaryDeviceComboBox.Items.AddRange(new object[] { "无", "Shuttle Express", "Shuttle Pro V2" });
            this.primaryDeviceComboBox.Location = new System.Drawing.Point(80, 5);
            this.primaryDeviceComboBox.Name = "primaryDeviceComboBox";
            this.primaryDeviceComboBox.Size = new System.Drawing.Size(140, 21);
            this.primaryDeviceComboBox.SelectedIndexChanged += new EventHandler(this.primaryDeviceComboBox_SelectedIndexChanged);
            // 
            // primaryMapButton
            // 
            this.primaryMapButton.Location = new System.Drawing.Point(226, 4);
            this.primaryMapButton.Name = "primaryMapButton";
            this.primaryMapButton.Size = new System.Drawing.Size(75, 23);
            this.primaryMapButton.Text = "映射...";
            this.primaryMapButton.Click += new EventHandler(this.primaryMapButton_Click);
            // 
            // secondaryDeviceLabel
            // 
            this.secondaryDeviceLabel.AutoSize = true;
            this.secondaryDeviceLabel.Location = new System.Drawing.Point(3, 38);
            this.secondaryDeviceLabel.Name = "secondaryDeviceLabel";
            this.secondaryDeviceLabel.Text = "从设备";
            // 
            // secondaryDeviceComboBox
            // 
            this.secondaryDeviceComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.secondaryDeviceComboBox.Items.AddRange(new object[] { "无", "Shuttle Express", "Shuttle Pro V2" });
            this.secondaryDeviceComboBox.Location = new System.Drawing.Point(80, 34);
            this.secondaryDeviceComboBox.Name = "secondaryDeviceComboBox";
            this.secondaryDeviceComboBox.Size = new System.Drawing.Size(140, 21);
            this.secondaryDeviceComboBox.SelectedIndexChanged += new EventHandler(this.secondaryDeviceComboBox_SelectedIndexChanged);
            // 
            // secondaryMapButton
            // 
            this.secondaryMapButton.Location = new System.Drawing.Point(226, 33);
            this.secondaryMapButton.Name = "secondaryMapButton";
            this.secondaryMapButton.Size = new System.Drawing.Size(75, 23);
            this.secondaryMapButton.Text = "映射...";
            this.secondaryMapButton.Click += new EventHandler(this.secondaryMapButton_Click);
            // 
            // frequencyStepLabel
            // 
            this.frequencyStepLabel.AutoSize = true;
            this.frequencyStepLabel.Location = new System.Drawing.Point(3, 71);
            this.frequencyStepLabel.Name = "frequencyStepLabel";
            this.frequencyStepLabel.Text = "频率步进";
            // 
            // frequencyStepComboBox
            // 
            this.frequencyStepComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.frequencyStepComboBox.Items.AddRange(new object[] {
            "1 Hz", "10 Hz", "100 Hz", "1 kHz", "10 kHz", "100 kHz", "1 MHz", "10 MHz", "100 MHz", "1 GHz", "自定义", "跟随主程序"});
            this.frequencyStepComboBox.Location = new System.Drawing.Point(80, 67);
            this.frequencyStepComboBox.Name = "frequencyStepComboBox";
            this.frequencyStepComboBox.Size = new System.Drawing.Size(140, 21);
            this.frequencyStepComboBox.SelectedIndexChanged += new EventHandler(this.frequencyStepComboBox_SelectedIndexChanged);
            // 
            // customFrequencyStepLabel
            // 
            this.customFrequencyStepLabel.AutoSize = true;
            this.customFrequencyStepLabel.Location = new System.Drawing.Point(3, 100);
            this.customFrequencyStepLabel.Name = "customFrequencyStepLabel";
            this.customFrequencyStepLabel.Text = "自定义 (Hz)";
            // 
            // customFrequencyStepNumericUpDown
            // 
            this.customFrequencyStepNumericUpDown.Location = new System.Drawing.Point(80, 96);
            this.customFrequencyStepNumericUpDown.Maximum = new decimal(1000000000);
            this.customFrequencyStepNumericUpDown.Name = "customFrequencyStepNumericUpDown";
            this.customFrequencyStepNumericUpDown.Size = new System.Drawing.Size(140, 20);
            this.customFrequencyStepNumericUpDown.ThousandsSeparator = true;
            this.customFrequencyStepNumericUpDown.Value = new decimal(1);
            this.customFrequencyStepNumericUpDown.ValueChanged += new EventHandler(this.customFrequencyStepNumericUpDown_ValueChanged);
            // 
            // filterStepLabel
            // 
            this.filterStepLabel.AutoSize = true;
            this.filterStepLabel.Location = new System.Drawing.Point(3, 133);
            this.filterStepLabel.Name = "filterStepLabel";
            this.filterStepLabel.Text = "滤波器步进";
            // 
            // filterStepComboBox
            // 
            this.filterStepComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.filterStepComboBox.Items.AddRange(new object[] {
            "1 Hz", "10 Hz", "100 Hz", "1 kHz", "10 kHz", "100 kHz", "1 MHz", "10 MHz", "100 MHz", "1 GHz", "自定义"});
            this.filterStepComboBox.Location = new System.Drawing.Point(80, 129);
            this.filterStepComboBox.Name = "filterStepComboBox";
            this.filterStepComboBox.Size = new System.Drawing.Size(140, 21);
            this.filterStepComboBox.SelectedIndexChanged += new EventHandler(this.filterStepComboBox_SelectedIndexChanged);
            // 
            // customFilterStepLabel
            // 
            this.customFilterStepLabel.AutoSize = true;
            this.customFilterStepLabel.Location = new System.Drawing.Point(3, 162);
            this.customFilterStepLabel.Name = "customFilterStepLabel";
            this.customFilterStepLabel.Text = "自定义 (Hz)";
            // 
            // customFilterStepNumericUpDown
            // 
            this.customFilterStepNumericUpDown.Location = new System.Drawing.Point(80, 158);
            this.customFilterStepNumericUpDown.Maximum = new decimal(1000000000);
            this.customFilterStepNumericUpDown.Name = "customFilterStepNumericUpDown";
            this.customFilterStepNumericUpDown.Size = new System.Drawing.Size(140, 20);
            this.customFilterStepNumericUpDown.ThousandsSeparator = true;
            this.customFilterStepNumericUpDown.Value = new decimal(1);
            this.customFilterStepNumericUpDown.ValueChanged += new EventHandler(this.customFilterStepNumericUpDown_ValueChanged);
            // 
            // statusLabel
            // 
            this.statusLabel.BorderStyle = BorderStyle.Fixed3D;
            this.statusLabel.Location = new System.Drawing.Point(3, 192);
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new System.Drawing.Size(217, 23);
            this.statusLabel.Text = "准备好...";
            this.statusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // debugButton
            // 
            this.debugButton.Location = new System.Drawing.Point(226, 192);
            this.debugButton.Name = "debugButton";
            this.debugButton.Size = new System.Drawing.Size(75, 23);
            this.debugButton.Text = "调试";
            this.debugButton.Click += new EventHandler(this.debugButton_Click);
            // 
            // ControlPanel
            // 
            this.Controls.Add(this.primaryDeviceLabel);
            this.Controls.Add(this.primaryDeviceComboBox);
            this.Controls.Add(this.primaryMapButton);
            this.Controls.Add(this.secondaryDeviceLabel);
            this.Controls.Add(this.secondaryDeviceComboBox);
            this.Controls.Add(this.secondaryMapButton);
            this.Controls.Add(this.frequencyStepLabel);
            this.Controls.Add(this.frequencyStepComboBox);
            this.Controls.Add(this.customFrequencyStepLabel);
            this.Controls.Add(this.customFrequencyStepNumericUpDown);
            this.Controls.Add(this.filterStepLabel);
            this.Controls.Add(this.filterStepComboBox);
            this.Controls.Add(this.customFilterStepLabel);
            this.Controls.Add(this.customFilterStepNumericUpDown);
            this.Controls.Add(this.statusLabel);
            this.Controls.Add(this.debugButton);
            this.Name = "ControlPanel";
            this.Size = new System.Drawing.Size(306, 222);
            ((ISupportInitialize)(this.customFrequencyStepNumericUpDown)).EndInit();
            ((ISupportInitialize)(this.customFilterStepNumericUpDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
