/*
 * Presents a modal editor that assigns an action to each of fifteen buttons and to the jog and
 * shuttle controls of one of two devices, reading from and writing straight into a shared
 * MappingPersister. ShowMap records which device is being edited and which settings object to use,
 * then LoadSettings copies the stored enum values into the combo boxes as selected indices before
 * the dialog opens. Each combo's SelectedIndexChanged handler passes the new index to the matching
 * property setter. That setter writes it into the primary or secondary map, chosen by
 * CurrentDevice, so every change lands in the settings object at once, including a reset. Enum
 * values and combo item positions are treated as the same numbers, so the item lists built in
 * InitializeComponent must stay in enum order.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SDRSharp.ShuttlePlugin
{
    public class frmProMap : Form, IProMapControl
    {
        /// <summary>
        /// Selects which of the two maps in settings LoadSettings reads and the setters write. A
        /// value other than SHUTTLEPRIMARY or SHUTTLESECONDARY makes both do nothing.
        /// </summary>
        private DeviceNo CurrentDevice;

        public frmProMap()
        {
            // Builds the controls and wires every SelectedIndexChanged handler. No SelectedIndex
            // is assigned here, so the combos start at -1 and no handler runs before settings is
            // assigned.
            InitializeComponent();
        }

        /// <summary>
        /// The settings object that every property setter writes into. It must be non-null before
        /// any combo selection changes, because the change handlers reach it through the setters.
        /// </summary>
        public MappingPersister settings { get; set; }

        private void frmProMap_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// CurrentDevice and settings must be assigned before LoadSettings. Loading raises the
        /// change handlers, which branch on CurrentDevice and dereference settings.
        /// </summary>
        public void ShowMap(DeviceNo Device, MappingPersister mapSettings)
        {
            CurrentDevice = Device;
            settings = mapSettings;

            // The title combines the product name and version with a device-specific caption. For
            // any other device value, the designer title is left in place.
            if (Device == DeviceNo.SHUTTLEPRIMARY)
                this.Text = Application.ProductName + " v" + Application.ProductVersion + " - 编辑主设备映射 (Shuttle V2)";

            if (Device == DeviceNo.SHUTTLESECONDARY)
                this.Text = Application.ProductName + " v" + Application.ProductVersion + " - 编辑从设备映射 (Shuttle V2)";

            LoadSettings();
            // ShowDialog blocks until the user closes the form. By then any edits are already in
            // mapSettings, because each selection change wrote through immediately.
            ShowDialog();
        }

        /// <summary>
        /// Copies each stored mapping into its combo by casting the enum to an int index; for
        /// example, a stored ProJog of 3 selects the fourth jog item. A stored value below -1, or
        /// at or beyond the combo's item count (50 for buttons, 9 for jog and shuttle), makes the
        /// SelectedIndex assignment throw ArgumentOutOfRangeException.
        /// </summary>
        private void LoadSettings()
        {
            if (CurrentDevice == DeviceNo.SHUTTLEPRIMARY)
            {
                // An assignment that changes the index raises SelectedIndexChanged, and its
                // handler writes the same value back into this map. The round trip leaves the
                // stored value unchanged.
                this.buttonMapCombo0.SelectedIndex = (int)settings.PrimaryMapSettings.ProButton0;
                this.buttonMapCombo1.SelectedIndex = (int)settings.PrimaryMapSettings.ProButton1;
                this.buttonMapCombo2.SelectedIndex = (int)settings.PrimaryMapSettings.ProButton2;
                this.buttonMapCombo3.SelectedIndex = (int)settings.PrimaryMapSettings.ProButton3;
                this.buttonMapCombo4.SelectedIndex = (int)settings.PrimaryMapSettings.ProButton4;
                this.buttonMapCombo5.SelectedIndex = (int)settings.PrimaryMapSettings.ProButton5;
                this.buttonMapCombo6.SelectedIndex = (int)settings.PrimaryMapSettings.ProButton6;
                this.buttonMapCombo7.SelectedIndex = (int)settings.PrimaryMapSettings.ProButton7;
                this.buttonMapCombo8.SelectedIndex = (int)settings.PrimaryMapSettings.ProButton8;
                this.buttonMapCombo9.SelectedIndex = (int)settings.PrimaryMapSettings.ProButton9;
                this.buttonMapCombo10.SelectedIndex = (int)settings.PrimaryMapSettings.ProButton10;
                this.buttonMapCombo11.SelectedIndex = (int)settings.PrimaryMapSettings.ProButton11;
                this.buttonMapCombo12.SelectedIndex = (int)settings.PrimaryMapSettings.ProButton12;
                this.buttonMapCombo13.SelectedIndex = (int)settings.PrimaryMapSettings.ProButton13;
                this.buttonMapCombo14.SelectedIndex = (int)settings.PrimaryMapSettings.ProButton14;

                this.jogMapCombo.SelectedIndex = (int)settings.PrimaryMapSettings.ProJog;
                this.shuttleMapCombo.SelectedIndex = (int)settings.PrimaryMapSettings.ProShuttle;
            }

            // This is a separate if rather than an else. Because the two device values are
            // distinct, at most one block runs.
            if (CurrentDevice == DeviceNo.SHUTTLESECONDARY)
            {
                this.buttonMapCombo0.SelectedIndex = (int)settings.SecondaryMapSettings.ProButton0;
                this.buttonMapCombo1.SelectedIndex = (int)settings.SecondaryMapSettings.ProButton1;
                this.buttonMapCombo2.SelectedIndex = (int)settings.SecondaryMapSettings.ProButton2;
                this.buttonMapCombo3.SelectedIndex = (int)settings.SecondaryMapSettings.ProButton3;
                this.buttonMapCombo4.SelectedIndex = (int)settings.SecondaryMapSettings.ProButton4;
                this.buttonMapCombo5.SelectedIndex = (int)settings.SecondaryMapSettings.ProButton5;
                this.buttonMapCombo6.SelectedIndex = (int)settings.SecondaryMapSettings.ProButton6;
                this.buttonMapCombo7.SelectedIndex = (int)settings.SecondaryMapSettings.ProButton7;
                this.buttonMapCombo8.SelectedIndex = (int)settings.SecondaryMapSettings.ProButton8;
                this.buttonMapCombo9.SelectedIndex = (int)settings.SecondaryMapSettings.ProButton9;
                this.buttonMapCombo10.SelectedIndex = (int)settings.SecondaryMapSettings.ProButton10;
                this.buttonMapCombo11.SelectedIndex = (int)settings.SecondaryMapSettings.ProButton11;
                this.buttonMapCombo12.SelectedIndex = (int)settings.SecondaryMapSettings.ProButton12;
                this.buttonMapCombo13.SelectedIndex = (int)settings.SecondaryMapSettings.ProButton13;
                this.buttonMapCombo14.SelectedIndex = (int)settings.SecondaryMapSettings.ProButton14;

                this.jogMapCombo.SelectedIndex = (int)settings.SecondaryMapSettings.ProJog;
                this.shuttleMapCombo.SelectedIndex = (int)settings.SecondaryMapSettings.ProShuttle;
            }
        }

        /// <summary>
        /// Public so it can be called directly as well as from the reset button. Only a Yes answer
        /// applies the defaults; No, Cancel or dismissing the box leaves every mapping untouched.
        /// </summary>
        public void ResetMap()
        {
            DialogResult result = MessageBox.Show("是否确定要将飞梭设备映射重置为默认？ 将清除所有自定义映射", "重置映射？", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation);

            if (result == DialogResult.Yes)
            {
                // These indices are positions in the 50-item button list built in
                // InitializeComponent, so reordering that list changes which action each default
                // refers to. Every assignment passes through the change handlers and so overwrites
                // the current device's stored map immediately, with no way to undo it in this
                // form.
                this.buttonMapCombo0.SelectedIndex = 10;
                this.buttonMapCombo1.SelectedIndex = 11;
                this.buttonMapCombo2.SelectedIndex = 12;
                this.buttonMapCombo3.SelectedIndex = 13;
                this.buttonMapCombo4.SelectedIndex = 14;
                this.buttonMapCombo5.SelectedIndex = 15;
                this.buttonMapCombo6.SelectedIndex = 16;
                this.buttonMapCombo7.SelectedIndex = 17;

                this.buttonMapCombo8.SelectedIndex = 1;

                this.buttonMapCombo9.SelectedIndex = 28;
                this.buttonMapCombo10.SelectedIndex = 26;
                this.buttonMapCombo11.SelectedIndex = 29;
                this.buttonMapCombo12.SelectedIndex = 27;
                this.buttonMapCombo13.SelectedIndex = 31;
                this.buttonMapCombo14.SelectedIndex = 30;

                // Jog and shuttle defaults index the nine-item lists, so they must stay below 9.
                this.jogMapCombo.SelectedIndex = 3;
                this.shuttleMapCombo.SelectedIndex = 2;
            }
        }

        /// <summary>
        /// Wired to button1, the reset button, in InitializeComponent.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            ResetMap();
        }

        private void button2_Click(object sender, EventArgs e)
        {
            // Closes without reverting anything, since prior selections are already in settings.
            // Because the form is shown with ShowDialog, Close hides it rather than disposing it,
            // so ShowMap can show the same instance again.
            this.Close();
        }

        /// <summary>
        /// Every handler below follows this pattern: it converts the new index to the enum and
        /// hands it to the property setter, which does the write-back into settings.
        /// </summary>
        private void buttonMapCombo0_SelectedIndexChanged(object sender, EventArgs e)
        {
            Button0Map = (ButtonMapping)buttonMapCombo0.SelectedIndex;
        }

        private void buttonMapCombo1_SelectedIndexChanged(object sender, EventArgs e)
        {
            Button1Map = (ButtonMapping)buttonMapCombo1.SelectedIndex;
        }

        private void buttonMapCombo2_SelectedIndexChanged(object sender, EventArgs e)
        {
            Button2Map = (ButtonMapping)buttonMapCombo2.SelectedIndex;
        }

        private void buttonMapCombo3_SelectedIndexChanged(object sender, EventArgs e)
        {
            Button3Map = (ButtonMapping)buttonMapCombo3.SelectedIndex;
        }

        private void buttonMapCombo4_SelectedIndexChanged(object sender, EventArgs e)
        {
            Button4Map = (ButtonMapping)buttonMapCombo4.SelectedIndex;
        }

        private void buttonMapCombo5_SelectedIndexChanged(object sender, EventArgs e)
        {
            Button5Map = (ButtonMapping)buttonMapCombo5.SelectedIndex;
        }

        private void buttonMapCombo6_SelectedIndexChanged(object sender, EventArgs e)
        {
            Button6Map = (ButtonMapping)buttonMapCombo6.SelectedIndex;
        }

        private void buttonMapCombo7_SelectedIndexChanged(object sender, EventArgs e)
        {
            Button7Map = (ButtonMapping)buttonMapCombo7.SelectedIndex;
        }

        private void buttonMapCombo8_SelectedIndexChanged(object sender, EventArgs e)
        {
            Button8Map = (ButtonMapping)buttonMapCombo8.SelectedIndex;
        }

        private void buttonMapCombo9_SelectedIndexChanged(object sender, EventArgs e)
        {
            Button9Map = (ButtonMapping)buttonMapCombo9.SelectedIndex;
        }

        private void buttonMapCombo10_SelectedIndexChanged(object sender, EventArgs e)
        {
            Button10Map = (ButtonMapping)buttonMapCombo10.SelectedIndex;
        }

        private void buttonMapCombo11_SelectedIndexChanged(object sender, EventArgs e)
        {
            Button11Map = (ButtonMapping)buttonMapCombo11.SelectedIndex;
        }

        private void buttonMapCombo12_SelectedIndexChanged(object sender, EventArgs e)
        {
            Button12Map = (ButtonMapping)buttonMapCombo12.SelectedIndex;
        }

        private void buttonMapCombo13_SelectedIndexChanged(object sender, EventArgs e)
        {
            Button13Map = (ButtonMapping)buttonMapCombo13.SelectedIndex;
        }

        private void buttonMapCombo14_SelectedIndexChanged(object sender, EventArgs e)
        {
            Button14Map = (ButtonMapping)buttonMapCombo14.SelectedIndex;
        }

        /// <summary>
        /// Jog and shuttle use their own enums, so their item lists are indexed independently of
        /// the button list.
        /// </summary>
        private void jogMapCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            JogMap = (JogMapping)jogMapCombo.SelectedIndex;
        }

        private void shuttleMapCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            ShuttleMap = (ShuttleMapping)shuttleMapCombo.SelectedIndex;
        }

        /// <summary>
        /// The getter reads the combo rather than settings, so it reflects what is on screen. The
        /// setter first moves the combo, then stores the combo's resulting index rather than the
        /// incoming value. If moving the combo changed the index, the combo raises
        /// SelectedIndexChanged and this setter runs again with the same value. The nested call
        /// assigns an unchanged index, so the recursion stops after one level.
        /// </summary>
        public ButtonMapping Button0Map
        {
            get { return (ButtonMapping)buttonMapCombo0.SelectedIndex; }
            set
            {
                // Throws ArgumentOutOfRangeException for values below -1 or at or above the item
                // count. Because this comes first, nothing is written to settings in that case.
                buttonMapCombo0.SelectedIndex = (int)value;

                // If CurrentDevice holds neither device value, the combo moves but nothing is
                // stored.
                if (this.CurrentDevice == DeviceNo.SHUTTLEPRIMARY)
                    settings.PrimaryMapSettings.ProButton0 = (ButtonMapping)(this.buttonMapCombo0.SelectedIndex);

                if (this.CurrentDevice == DeviceNo.SHUTTLESECONDARY)
                    settings.SecondaryMapSettings.ProButton0 = (ButtonMapping)(this.buttonMapCombo0.SelectedIndex);
            }
        }

        /// <summary>
        /// Uses the same write-through pattern as Button0Map, targeting ProButton1 of the current
        /// device's map.
        /// </summary>
        public ButtonMapping Button1Map
        {
            get { return (ButtonMapping)buttonMapCombo1.SelectedIndex; }
            set
            {
                buttonMapCombo1.SelectedIndex = (int)value;

                if (this.CurrentDevice == DeviceNo.SHUTTLEPRIMARY)
                    settings.PrimaryMapSettings.ProButton1 = (ButtonMapping)(this.buttonMapCombo1.SelectedIndex);

                if (this.CurrentDevice == DeviceNo.SHUTTLESECONDARY)
                    settings.SecondaryMapSettings.ProButton1 = (ButtonMapping)(this.buttonMapCombo1.SelectedIndex);

            }
        }

        /// <summary>
        /// Uses the same pattern as Button0Map for ProButton2. Each of these setters dereferences
        /// settings whenever CurrentDevice matches a device, so settings must be assigned first.
        /// </summary>
        public ButtonMapping Button2Map
        {
            get { return (ButtonMapping)buttonMapCombo2.SelectedIndex; }
            set
            {
                buttonMapCombo2.SelectedIndex = (int)value;

                if (this.CurrentDevice == DeviceNo.SHUTTLEPRIMARY)
                    settings.PrimaryMapSettings.ProButton2 = (ButtonMapping)(this.buttonMapCombo2.SelectedIndex);

                if (this.CurrentDevice == DeviceNo.SHUTTLESECONDARY)
                    settings.SecondaryMapSettings.ProButton2 = (ButtonMapping)(this.buttonMapCombo2.SelectedIndex);

            }
        }

        public ButtonMapping Button3Map
        {
            get { return (ButtonMapping)buttonMapCombo3.SelectedIndex; }
            set
            {
                buttonMapCombo3.SelectedIndex = (int)value;

                if (this.CurrentDevice == DeviceNo.SHUTTLEPRIMARY)
                    settings.PrimaryMapSettings.ProButton3 = (ButtonMapping)(this.buttonMapCombo3.SelectedIndex);

                if (this.CurrentDevice == DeviceNo.SHUTTLESECONDARY)
                    settings.SecondaryMapSettings.ProButton3 = (ButtonMapping)(this.buttonMapCombo3.SelectedIndex);

            }
        }

        public ButtonMapping Button4Map
        {
            get { return (ButtonMapping)buttonMapCombo4.SelectedIndex; }
            set
            {
                buttonMapCombo4.SelectedIndex = (int)value;

                if (this.CurrentDevice == DeviceNo.SHUTTLEPRIMARY)
                    settings.PrimaryMapSettings.ProButton4 = (ButtonMapping)(this.buttonMapCombo4.SelectedIndex);

                if (this.CurrentDevice == DeviceNo.SHUTTLESECONDARY)
                    settings.SecondaryMapSettings.ProButton4 = (ButtonMapping)(this.buttonMapCombo4.SelectedIndex);

            }
        }

        public ButtonMapping Button5Map
        {
            get { return (ButtonMapping)buttonMapCombo5.SelectedIndex; }
            set
            {
                buttonMapCombo5.SelectedIndex = (int)value;

                if (this.CurrentDevice == DeviceNo.SHUTTLEPRIMARY)
                    settings.PrimaryMapSettings.ProButton5 = (ButtonMapping)(this.buttonMapCombo5.SelectedIndex);

                if (this.CurrentDevice == DeviceNo.SHUTTLESECONDARY)
                    settings.SecondaryMapSettings.ProButton5 = (ButtonMapping)(this.buttonMapCombo5.SelectedIndex);

            }
        }

        public ButtonMapping Button6Map
        {
            get { return (ButtonMapping)buttonMapCombo6.SelectedIndex; }
            set
            {
                buttonMapCombo6.SelectedIndex = (int)value;

                if (this.CurrentDevice == DeviceNo.SHUTTLEPRIMARY)
                    settings.PrimaryMapSettings.ProButton6 = (ButtonMapping)(this.buttonMapCombo6.SelectedIndex);

                if (this.CurrentDevice == DeviceNo.SHUTTLESECONDARY)
                    settings.SecondaryMapSettings.ProButton6 = (ButtonMapping)(this.buttonMapCombo6.SelectedIndex);

            }
        }

        public ButtonMapping Button7Map
        {
            get { return (ButtonMapping)buttonMapCombo7.SelectedIndex; }
            set
            {
                buttonMapCombo7.SelectedIndex = (int)value;

                if (this.CurrentDevice == DeviceNo.SHUTTLEPRIMARY)
                    settings.PrimaryMapSettings.ProButton7 = (ButtonMapping)(this.buttonMapCombo7.SelectedIndex);

                if (this.CurrentDevice == DeviceNo.SHUTTLESECONDARY)
                    settings.SecondaryMapSettings.ProButton7 = (ButtonMapping)(this.buttonMapCombo7.SelectedIndex);

            }
        }

        /// <summary>
        /// Uses the same pattern for ProButton8. The reset default for this button is index 1, the
        /// only button default outside the runs of consecutive indices.
        /// </summary>
        public ButtonMapping Button8Map
        {
            get { return (ButtonMapping)buttonMapCombo8.SelectedIndex; }
            set
            {
                buttonMapCombo8.SelectedIndex = (int)value;

                if (this.CurrentDevice == DeviceNo.SHUTTLEPRIMARY)
                    settings.PrimaryMapSettings.ProButton8 = (ButtonMapping)(this.buttonMapCombo8.SelectedIndex);

                if (this.CurrentDevice == DeviceNo.SHUTTLESECONDARY)
                    settings.SecondaryMapSettings.ProButton8 = (ButtonMapping)(this.buttonMapCombo8.SelectedIndex);

            }
        }

        public ButtonMapping Button9Map
        {
            get { return (ButtonMapping)buttonMapCombo9.SelectedIndex; }
            set
            {
                buttonMapCombo9.SelectedIndex = (int)value;

                if (this.CurrentDevice == DeviceNo.SHUTTLEPRIMARY)
                    settings.PrimaryMapSettings.ProButton9 = (ButtonMapping)(this.buttonMapCombo9.SelectedIndex);

                if (this.CurrentDevice == DeviceNo.SHUTTLESECONDARY)
                    settings.SecondaryMapSettings.ProButton9 = (ButtonMapping)(this.buttonMapCombo9.SelectedIndex);

            }
        }

        public ButtonMapping Button10Map
        {
            get { return (ButtonMapping)buttonMapCombo10.SelectedIndex; }
            set
            {
                buttonMapCombo10.SelectedIndex = (int)value;

                if (this.CurrentDevice == DeviceNo.SHUTTLEPRIMARY)
                    settings.PrimaryMapSettings.ProButton10 = (ButtonMapping)(this.buttonMapCombo10.SelectedIndex);

                if (this.CurrentDevice == DeviceNo.SHUTTLESECONDARY)
                    settings.SecondaryMapSettings.ProButton10 = (ButtonMapping)(this.buttonMapCombo10.SelectedIndex);

            }
        }

        public ButtonMapping Button11Map
        {
            get { return (ButtonMapping)buttonMapCombo11.SelectedIndex; }
            set
            {
                buttonMapCombo11.SelectedIndex = (int)value;

                if (this.CurrentDevice == DeviceNo.SHUTTLEPRIMARY)
                    settings.PrimaryMapSettings.ProButton11 = (ButtonMapping)(this.buttonMapCombo11.SelectedIndex);

                if (this.CurrentDevice == DeviceNo.SHUTTLESECONDARY)
                    settings.SecondaryMapSettings.ProButton11 = (ButtonMapping)(this.buttonMapCombo11.SelectedIndex);

            }
        }

        public ButtonMapping Button12Map
        {
            get { return (ButtonMapping)buttonMapCombo12.SelectedIndex; }
            set
            {
                buttonMapCombo12.SelectedIndex = (int)value;

                if (this.CurrentDevice == DeviceNo.SHUTTLEPRIMARY)
                    settings.PrimaryMapSettings.ProButton12 = (ButtonMapping)(this.buttonMapCombo12.SelectedIndex);

                if (this.CurrentDevice == DeviceNo.SHUTTLESECONDARY)
                    settings.SecondaryMapSettings.ProButton12 = (ButtonMapping)(this.buttonMapCombo12.SelectedIndex);

            }
        }

        public ButtonMapping Button13Map
        {
            get { return (ButtonMapping)buttonMapCombo13.SelectedIndex; }
            set
            {
                buttonMapCombo13.SelectedIndex = (int)value;

                if (this.CurrentDevice == DeviceNo.SHUTTLEPRIMARY)
                    settings.PrimaryMapSettings.ProButton13 = (ButtonMapping)(this.buttonMapCombo13.SelectedIndex);

                if (this.CurrentDevice == DeviceNo.SHUTTLESECONDARY)
                    settings.SecondaryMapSettings.ProButton13 = (ButtonMapping)(this.buttonMapCombo13.SelectedIndex);

            }
        }

        /// <summary>
        /// Uses the same pattern for ProButton14, the last of the fifteen button combos.
        /// </summary>
        public ButtonMapping Button14Map
        {
            get { return (ButtonMapping)buttonMapCombo14.SelectedIndex; }
            set
            {
                buttonMapCombo14.SelectedIndex = (int)value;

                if (this.CurrentDevice == DeviceNo.SHUTTLEPRIMARY)
                    settings.PrimaryMapSettings.ProButton14 = (ButtonMapping)(this.buttonMapCombo14.SelectedIndex);

                if (this.CurrentDevice == DeviceNo.SHUTTLESECONDARY)
                    settings.SecondaryMapSettings.ProButton14 = (ButtonMapping)(this.buttonMapCombo14.SelectedIndex);

            }
        }

        /// <summary>
        /// Uses the same write-through pattern as the button properties, applied to the nine-item
        /// jog list and ProJog.
        /// </summary>
        public JogMapping JogMap
        {
            get { return (JogMapping)jogMapCombo.SelectedIndex; }
            set
            {
                jogMapCombo.SelectedIndex = (int)value;

                if (this.CurrentDevice == DeviceNo.SHUTTLEPRIMARY)
                    settings.PrimaryMapSettings.ProJog = (JogMapping)(this.jogMapCombo.SelectedIndex);

                if (this.CurrentDevice == DeviceNo.SHUTTLESECONDARY)
                    settings.SecondaryMapSettings.ProJog = (JogMapping)(this.jogMapCombo.SelectedIndex);

            }
        }

        /// <summary>
        /// Uses the same pattern for the shuttle control. Its nine-item list mirrors the jog list
        /// but is cast to ShuttleMapping.
        /// </summary>
        public ShuttleMapping ShuttleMap
        {
            get { return (ShuttleMapping)shuttleMapCombo.SelectedIndex; }
            set
            {
                shuttleMapCombo.SelectedIndex = (int)value;

                if (this.CurrentDevice == DeviceNo.SHUTTLEPRIMARY)
                    settings.PrimaryMapSettings.ProShuttle = (ShuttleMapping)(this.shuttleMapCombo.SelectedIndex);

                if (this.CurrentDevice == DeviceNo.SHUTTLESECONDARY)
                    settings.SecondaryMapSettings.ProShuttle = (ShuttleMapping)(this.shuttleMapCombo.SelectedIndex);
            }
        }

        /// <summary>
        /// Changing the device here does not reload the combos. They keep the previous device's
        /// values until ShowMap runs LoadSettings again, while later edits go to the newly chosen
        /// device's map.
        /// </summary>
        public DeviceNo DeviceNumber
        {
            set{ this.CurrentDevice = value; }
            get { return this.CurrentDevice; }
        }
 

        #region Windows Form Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// button2 is the close button and button1 is the reset button, as wired in
        /// InitializeComponent.
        /// </summary>
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.ComboBox buttonMapCombo6;
        private System.Windows.Forms.ComboBox buttonMapCombo1;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label9;
        /// <summary>
        /// The jog and shuttle combos carry the nine-entry list, unlike the 50-entry lists of the
        /// button combos.
        /// </summary>
        private System.Windows.Forms.ComboBox jogMapCombo;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.ComboBox shuttleMapCombo;
        private System.Windows.Forms.ComboBox buttonMapCombo11;
        private System.Windows.Forms.ComboBox buttonMapCombo9;
        private System.Windows.Forms.ComboBox buttonMapCombo13;
        private System.Windows.Forms.ComboBox buttonMapCombo4;
        private System.Windows.Forms.ComboBox buttonMapCombo5;
        private System.Windows.Forms.ComboBox buttonMapCombo0;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox buttonMapCombo12;
        private System.Windows.Forms.ComboBox buttonMapCombo10;
        private System.Windows.Forms.ComboBox buttonMapCombo14;
        private System.Windows.Forms.ComboBox buttonMapCombo8;
        private System.Windows.Forms.ComboBox buttonMapCombo7;
        private System.Windows.Forms.ComboBox buttonMapCombo3;
        private System.Windows.Forms.ComboBox buttonMapCombo2;
        private System.Windows.Forms.Label label1;
        /// <summary>
        /// Background image loaded from the form's resources. Because it is added to Controls last,
        /// it sits behind the combos and labels in z-order.
        /// </summary>
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.ToolTip toolTip1;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components holds the tooltip. It is disposed only on an explicit Dispose, and the
            // base call disposes the child controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-generated layout: each button combo gets the same 50 action strings in the same
        /// order, and the jog and shuttle combos each get the same nine strings. All combos use
        /// DropDownList, so only listed items can be picked, and each combo's SelectedIndexChanged
        /// is wired to its handler above.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmProMap));
            this.button2 = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.label17 = new System.Windows.Forms.Label();
            this.buttonMapCombo6 = new System.Windows.Forms.ComboBox();
            this.buttonMapCombo1 = new System.Windows.Forms.ComboBox();
            this.label16 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.jogMapCombo = new System.Windows.Forms.ComboBox();
            this.label8 = new System.Windows.Forms.Label();
            this.shuttleMapCombo = new System.Windows.Forms.ComboBox();
            this.buttonMapCombo11 = new System.Windows.Forms.ComboBox();
            this.buttonMapCombo9 = new System.Windows.Forms.ComboBox();
            this.buttonMapCombo13 = new System.Windows.Forms.ComboBox();
            this.buttonMapCombo4 = new System.Windows.Forms.ComboBox();
            this.buttonMapCombo5 = new System.Windows.Forms.ComboBox();
            this.buttonMapCombo0 = new System.Windows.Forms.ComboBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.buttonMapCombo12 = new System.Windows.Forms.ComboBox();
            this.buttonMapCombo10 = new System.Windows.Forms.ComboBox();
            this.buttonMapCombo14 = new System.Windows.Forms.ComboBox();
            this.buttonMapCombo8 = new System.Windows.Forms.ComboBox();
            this.buttonMapCombo7 = new System.Windows.Forms.ComboBox();
            this.buttonMapCombo3 = new System.Windows.Forms.ComboBox();
            this.buttonMapCombo2 = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(700, 488);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(75, 26);
            this.button2.TabIndex = 73;
            this.button2.Text = "关闭";
            this.toolTip1.SetToolTip(this.button2, "关闭");
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(619, 488);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 26);
            this.button1.TabIndex = 72;
            this.button1.Text = "重置";
            this.toolTip1.SetToolTip(this.button1, "重置全部按钮映射到默认");
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(276, 10);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(47, 13);
            this.label17.TabIndex = 71;
            this.label17.Text = "按钮 6";
            // 
            // buttonMapCombo6
            // 
            this.buttonMapCombo6.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.buttonMapCombo6.FormattingEnabled = true;
            this.buttonMapCombo6.Items.AddRange(new object[] {
            "无动作", "电台 关/开", "切换对齐网格", "切换FM立体声", "切换交换IQ", "切换静音", "切换标记峰值", "切换时间标记", "切换静噪", "切换AGC",
            "NFM检波器", "AM检波器", "LSB检波器", "USB检波器", "WFM检波器", "DSB检波器", "CW检波器", "RAW检波器", "FFT放大", "FFT缩小",
            "增加反差", "减少反差", "增加量程", "减少量程", "增加补偿", "减少补偿", "增加静噪", "减少静噪", "增加滤波器带宽", "减少滤波器带宽",
            "增加音量", "减少音量", "增加频率步进", "减少频率步进", "增加滤波器步进", "减少滤波器步进", "飞梭功能上", "飞梭功能下", "缓动盘功能上", "缓动盘功能下",
            "Air波段", "FM波段", "AM波段", "160米波段", "80米波段", "40米波段", "20米波段", "10米波段", "2米波段", "70厘米波段"});
            this.buttonMapCombo6.Location = new System.Drawing.Point(329, 7);
            this.buttonMapCombo6.Name = "buttonMapCombo6";
            this.buttonMapCombo6.Size = new System.Drawing.Size(144, 21);
            this.buttonMapCombo6.TabIndex = 70;
            this.toolTip1.SetToolTip(this.buttonMapCombo6, "单击以选择按钮映射...");
            this.buttonMapCombo6.SelectedIndexChanged += new System.EventHandler(this.buttonMapCombo6_SelectedIndexChanged);
            // 
            // buttonMapCombo1
            // 
            this.buttonMapCombo1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.buttonMapCombo1.FormattingEnabled = true;
            this.buttonMapCombo1.Items.AddRange(new object[] {
            "无动作", "电台 关/开", "切换对齐网格", "切换FM立体声", "切换交换IQ", "切换静音", "切换标记峰值", "切换时间标记", "切换静噪", "切换AGC",
            "NFM检波器", "AM检波器", "LSB检波器", "USB检波器", "WFM检波器", "DSB检波器", "CW检波器", "RAW检波器", "FFT放大", "FFT缩小",
            "增加反差", "减少反差", "增加量程", "减少量程", "增加补偿", "减少补偿", "增加静噪", "减少静噪", "增加滤波器带宽", "减少滤波器带宽",
            "增加音量", "减少音量", "增加频率步进", "减少频率步进", "增加滤波器步进", "减少滤波器步进", "飞梭功能上", "飞梭功能下", "缓动盘功能上", "缓动盘功能下",
            "Air波段", "FM波段", "AM波段", "160米波段", "80米波段", "40米波段", "20米波段", "10米波段", "2米波段", "70厘米波段"});
            this.buttonMapCombo1.Location = new System.Drawing.Point(8, 51);
            this.buttonMapCombo1.Name = "buttonMapCombo1";
            this.buttonMapCombo1.Size = new System.Drawing.Size(144, 21);
            this.buttonMapCombo1.TabIndex = 69;
            this.toolTip1.SetToolTip(this.buttonMapCombo1, "单击以选择按钮映射...");
            this.buttonMapCombo1.SelectedIndexChanged += new System.EventHandler(this.buttonMapCombo1_SelectedIndexChanged);
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(158, 362);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(40, 13);
            this.label16.TabIndex = 68;
            this.label16.Text = "飞梭";
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(158, 307);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(53, 13);
            this.label15.TabIndex = 67;
            this.label15.Text = "按钮 11";
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(158, 275);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(47, 13);
            this.label14.TabIndex = 66;
            this.label14.Text = "按钮 9";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(158, 223);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(53, 13);
            this.label13.TabIndex = 65;
            this.label13.Text = "按钮 13";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(158, 167);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(47, 13);
            this.label12.TabIndex = 64;
            this.label12.Text = "按钮 4";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(158, 125);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(47, 13);
            this.label11.TabIndex = 63;
            this.label11.Text = "按钮 5";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(158, 84);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(47, 13);
            this.label10.TabIndex = 62;
            this.label10.Text = "按钮 0";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(157, 54);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(47, 13);
            this.label9.TabIndex = 61;
            this.label9.Text = "按钮 1";
            // 
            // jogMapCombo
            // 
            this.jogMapCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.jogMapCombo.FormattingEnabled = true;
            this.jogMapCombo.Items.AddRange(new object[] {
            "无动作", "反差", "滤波器带宽", "频率", "补偿", "量程", "静噪", "音量", "缩放"});
            this.jogMapCombo.Location = new System.Drawing.Point(630, 357);
            this.jogMapCombo.Name = "jogMapCombo";
            this.jogMapCombo.Size = new System.Drawing.Size(144, 21);
            this.jogMapCombo.TabIndex = 60;
            this.toolTip1.SetToolTip(this.jogMapCombo, "单击以选择缓动盘映射...");
            this.jogMapCombo.SelectedIndexChanged += new System.EventHandler(this.jogMapCombo_SelectedIndexChanged);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(571, 362);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(58, 13);
            this.label8.TabIndex = 59;
            this.label8.Text = "缓动盘";
            // 
            // shuttleMapCombo
            // 
            this.shuttleMapCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.shuttleMapCombo.FormattingEnabled = true;
            this.shuttleMapCombo.Items.AddRange(new object[] {
            "无动作", "反差", "滤波器带宽", "频率", "补偿", "量程", "静噪", "音量", "缩放"});
            this.shuttleMapCombo.Location = new System.Drawing.Point(8, 359);
            this.shuttleMapCombo.Name = "shuttleMapCombo";
            this.shuttleMapCombo.Size = new System.Drawing.Size(144, 21);
            this.shuttleMapCombo.TabIndex = 58;
            this.toolTip1.SetToolTip(this.shuttleMapCombo, "单击以选择缓动盘映射...");
            this.shuttleMapCombo.SelectedIndexChanged += new System.EventHandler(this.shuttleMapCombo_SelectedIndexChanged);
            // 
            // buttonMapCombo11
            // 
            this.buttonMapCombo11.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.buttonMapCombo11.FormattingEnabled = true;
            this.buttonMapCombo11.Items.AddRange(new object[] {
            "无动作", "电台 关/开", "切换对齐网格", "切换FM立体声", "切换交换IQ", "切换静音", "切换标记峰值", "切换时间标记", "切换静噪", "切换AGC",
            "NFM检波器", "AM检波器", "LSB检波器", "USB检波器", "WFM检波器", "DSB检波器", "CW检波器", "RAW检波器", "FFT放大", "FFT缩小",
            "增加反差", "减少反差", "增加量程", "减少量程", "增加补偿", "减少补偿", "增加静噪", "减少静噪", "增加滤波器带宽", "减少滤波器带宽",
            "增加音量", "减少音量", "增加频率步进", "减少频率步进", "增加滤波器步进", "减少滤波器步进", "飞梭功能上", "飞梭功能下", "缓动盘功能上", "缓动盘功能下",
            "Air波段", "FM波段", "AM波段", "160米波段", "80米波段", "40米波段", "20米波段", "10米波段", "2米波段", "70厘米波段"});
            this.buttonMapCombo11.Location = new System.Drawing.Point(8, 304);
            this.buttonMapCombo11.Name = "buttonMapCombo11";
            this.buttonMapCombo11.Size = new System.Drawing.Size(144, 21);
            this.buttonMapCombo11.TabIndex = 57;
            this.toolTip1.SetToolTip(this.buttonMapCombo11, "单击以选择按钮映射...");
            this.buttonMapCombo11.SelectedIndexChanged += new System.EventHandler(this.buttonMapCombo11_SelectedIndexChanged);
            // 
            // buttonMapCombo9
            // 
            this.buttonMapCombo9.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.buttonMapCombo9.FormattingEnabled = true;
            this.buttonMapCombo9.Items.AddRange(new object[] {
            "无动作", "电台 关/开", "切换对齐网格", "切换FM立体声", "切换交换IQ", "切换静音", "切换标记峰值", "切换时间标记", "切换静噪", "切换AGC",
            "NFM检波器", "AM检波器", "LSB检波器", "USB检波器", "WFM检波器", "DSB检波器", "CW检波器", "RAW检波器", "FFT放大", "FFT缩小",
            "增加反差", "减少反差", "增加量程", "减少量程", "增加补偿", "减少补偿", "增加静噪", "减少静噪", "增加滤波器带宽", "减少滤波器带宽",
            "增加音量", "减少音量", "增加频率步进", "减少频率步进", "增加滤波器步进", "减少滤波器步进", "飞梭功能上", "飞梭功能下", "缓动盘功能上", "缓动盘功能下",
            "Air波段", "FM波段", "AM波段", "160米波段", "80米波段", "40米波段", "20米波段", "10米波段", "2米波段", "70厘米波段"});
            this.buttonMapCombo9.Location = new System.Drawing.Point(8, 272);
            this.buttonMapCombo9.Name = "buttonMapCombo9";
            this.buttonMapCombo9.Size = new System.Drawing.Size(144, 21);
            this.buttonMapCombo9.TabIndex = 56;
            this.toolTip1.SetToolTip(this.buttonMapCombo9, "单击以选择按钮映射...");
            this.buttonMapCombo9.SelectedIndexChanged += new System.EventHandler(this.buttonMapCombo9_SelectedIndexChanged);
            // 
            // buttonMapCombo13
            // 
            this.buttonMapCombo13.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.buttonMapCombo13.FormattingEnabled = true;
            this.buttonMapCombo13.Items.AddRange(new object[] {
            "无动作", "电台 关/开", "切换对齐网格", "切换FM立体声", "切换交换IQ", "切换静音", "切换标记峰值", "切换时间标记", "切换静噪", "切换AGC",
            "NFM检波器", "AM检波器", "LSB检波器", "USB检波器", "WFM检波器", "DSB检波器", "CW检波器", "RAW检波器", "FFT放大", "FFT缩小",
            "增加反差", "减少反差", "增加量程", "减少量程", "增加补偿", "减少补偿", "增加静噪", "减少静噪", "增加滤波器带宽", "减少滤波器带宽",
            "增加音量", "减少音量", "增加频率步进", "减少频率步进", "增加滤波器步进", "减少滤波器步进", "飞梭功能上", "飞梭功能下", "缓动盘功能上", "缓动盘功能下",
            "Air波段", "FM波段", "AM波段", "160米波段", "80米波段", "40米波段", "20米波段", "10米波段", "2米波段", "70厘米波段"});
            this.buttonMapCombo13.Location = new System.Drawing.Point(8, 220);
            this.buttonMapCombo13.Name = "buttonMapCombo13";
            this.buttonMapCombo13.Size = new System.Drawing.Size(144, 21);
            this.buttonMapCombo13.TabIndex = 55;
            this.toolTip1.SetToolTip(this.buttonMapCombo13, "单击以选择按钮映射...");
            this.buttonMapCombo13.SelectedIndexChanged += new System.EventHandler(this.buttonMapCombo13_SelectedIndexChanged);
            // 
            // buttonMapCombo4
            // 
            this.buttonMapCombo4.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.buttonMapCombo4.FormattingEnabled = true;
            this.buttonMapCombo4.Items.AddRange(new object[] {
            "无动作", "电台 关/开", "切换对齐网格", "切换FM立体声", "切换交换IQ", "切换静音", "切换标记峰值", "切换时间标记", "切换静噪", "切换AGC",
            "NFM检波器", "AM检波器", "LSB检波器", "USB检波器", "WFM检波器", "DSB检波器", "CW检波器", "RAW检波器", "FFT放大", "FFT缩小",
            "增加反差", "减少反差", "增加量程", "减少量程", "增加补偿", "减少补偿", "增加静噪", "减少静噪", "增加滤波器带宽", "减少滤波器带宽",
            "增加音量", "减少音量", "增加频率步进", "减少频率步进", "增加滤波器步进", "减少滤波器步进", "飞梭功能上", "飞梭功能下", "缓动盘功能上", "缓动盘功能下",
            "Air波段", "FM波段", "AM波段", "160米波段", "80米波段", "40米波段", "20米波段", "10米波段", "2米波段", "70厘米波段"});
            this.buttonMapCombo4.Location = new System.Drawing.Point(8, 163);
            this.buttonMapCombo4.Name = "buttonMapCombo4";
            this.buttonMapCombo4.Size = new System.Drawing.Size(144, 21);
            this.buttonMapCombo4.TabIndex = 54;
            this.toolTip1.SetToolTip(this.buttonMapCombo4, "单击以选择按钮映射...");
            this.buttonMapCombo4.SelectedIndexChanged += new System.EventHandler(this.buttonMapCombo4_SelectedIndexChanged);
            // 
            // buttonMapCombo5
            // 
            this.buttonMapCombo5.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.buttonMapCombo5.FormattingEnabled = true;
            this.buttonMapCombo5.Items.AddRange(new object[] {
            "无动作", "电台 关/开", "切换对齐网格", "切换FM立体声", "切换交换IQ", "切换静音", "切换标记峰值", "切换时间标记", "切换静噪", "切换AGC",
            "NFM检波器", "AM检波器", "LSB检波器", "USB检波器", "WFM检波器", "DSB检波器", "CW检波器", "RAW检波器", "FFT放大", "FFT缩小",
            "增加反差", "减少反差", "增加量程", "减少量程", "增加补偿", "减少补偿", "增加静噪", "减少静噪", "增加滤波器带宽", "减少滤波器带宽",
            "增加音量", "减少音量", "增加频率步进", "减少频率步进", "增加滤波器步进", "减少滤波器步进", "飞梭功能上", "飞梭功能下", "缓动盘功能上", "缓动盘功能下",
            "Air波段", "FM波段", "AM波段", "160米波段", "80米波段", "40米波段", "20米波段", "10米波段", "2米波段", "70厘米波段"});
            this.buttonMapCombo5.Location = new System.Drawing.Point(8, 122);
            this.buttonMapCombo5.Name = "buttonMapCombo5";
            this.buttonMapCombo5.Size = new System.Drawing.Size(144, 21);
            this.buttonMapCombo5.TabIndex = 53;
            this.toolTip1.SetToolTip(this.buttonMapCombo5, "单击以选择按钮映射...");
            this.buttonMapCombo5.SelectedIndexChanged += new System.EventHandler(this.buttonMapCombo5_SelectedIndexChanged);
            // 
            // buttonMapCombo0
            // 
            this.buttonMapCombo0.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.buttonMapCombo0.FormattingEnabled = true;
            this.buttonMapCombo0.Items.AddRange(new object[] {
            "无动作", "电台 关/开", "切换对齐网格", "切换FM立体声", "切换交换IQ", "切换静音", "切换标记峰值", "切换时间标记", "切换静噪", "切换AGC",
            "NFM检波器", "AM检波器", "LSB检波器", "USB检波器", "WFM检波器", "DSB检波器", "CW检波器", "RAW检波器", "FFT放大", "FFT缩小",
            "增加反差", "减少反差", "增加量程", "减少量程", "增加补偿", "减少补偿", "增加静噪", "减少静噪", "增加滤波器带宽", "减少滤波器带宽",
            "增加音量", "减少音量", "增加频率步进", "减少频率步进", "增加滤波器步进", "减少滤波器步进", "飞梭功能上", "飞梭功能下", "缓动盘功能上", "缓动盘功能下",
            "Air波段", "FM波段", "AM波段", "160米波段", "80米波段", "40米波段", "20米波段", "10米波段", "2米波段", "70厘米波段"});
            this.buttonMapCombo0.Location = new System.Drawing.Point(8, 82);
            this.buttonMapCombo0.Name = "buttonMapCombo0";
            this.buttonMapCombo0.Size = new System.Drawing.Size(144, 21);
            this.buttonMapCombo0.TabIndex = 52;
            this.toolTip1.SetToolTip(this.buttonMapCombo0, "单击以选择按钮映射...\r\n");
            this.buttonMapCombo0.SelectedIndexChanged += new System.EventHandler(this.buttonMapCombo0_SelectedIndexChanged);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(571, 307);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(53, 13);
            this.label7.TabIndex = 51;
            this.label7.Text = "按钮 12";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(571, 275);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(53, 13);
            this.label6.TabIndex = 50;
            this.label6.Text = "按钮 10";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(571, 223);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(53, 13);
            this.label5.TabIndex = 49;
            this.label5.Text = "按钮 14";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(571, 166);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(47, 13);
            this.label4.TabIndex = 48;
            this.label4.Text = "按钮 8";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(571, 125);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(47, 13);
            this.label3.TabIndex = 47;
            this.label3.Text = "按钮 7";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(571, 82);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(47, 13);
            this.label2.TabIndex = 46;
            this.label2.Text = "按钮 3";
            // 
            // buttonMapCombo12
            // 
            this.buttonMapCombo12.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.buttonMapCombo12.FormattingEnabled = true;
            this.buttonMapCombo12.Items.AddRange(new object[] {
            "无动作", "电台 关/开", "切换对齐网格", "切换FM立体声", "切换交换IQ", "切换静音", "切换标记峰值", "切换时间标记", "切换静噪", "切换AGC",
            "NFM检波器", "AM检波器", "LSB检波器", "USB检波器", "WFM检波器", "DSB检波器", "CW检波器", "RAW检波器", "FFT放大", "FFT缩小",
            "增加反差", "减少反差", "增加量程", "减少量程", "增加补偿", "减少补偿", "增加静噪", "减少静噪", "增加滤波器带宽", "减少滤波器带宽",
            "增加音量", "减少音量", "增加频率步进", "减少频率步进", "增加滤波器步进", "减少滤波器步进", "飞梭功能上", "飞梭功能下", "缓动盘功能上", "缓动盘功能下",
            "Air波段", "FM波段", "AM波段", "160米波段", "80米波段", "40米波段", "20米波段", "10米波段", "2米波段", "70厘米波段"});
            this.buttonMapCombo12.Location = new System.Drawing.Point(630, 304);
            this.buttonMapCombo12.Name = "buttonMapCombo12";
            this.buttonMapCombo12.Size = new System.Drawing.Size(144, 21);
            this.buttonMapCombo12.TabIndex = 45;
            this.toolTip1.SetToolTip(this.buttonMapCombo12, "单击以选择按钮映射...");
            this.buttonMapCombo12.SelectedIndexChanged += new System.EventHandler(this.buttonMapCombo12_SelectedIndexChanged);
            // 
            // buttonMapCombo10
            // 
            this.buttonMapCombo10.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.buttonMapCombo10.FormattingEnabled = true;
            this.buttonMapCombo10.Items.AddRange(new object[] {
            "无动作", "电台 关/开", "切换对齐网格", "切换FM立体声", "切换交换IQ", "切换静音", "切换标记峰值", "切换时间标记", "切换静噪", "切换AGC",
            "NFM检波器", "AM检波器", "LSB检波器", "USB检波器", "WFM检波器", "DSB检波器", "CW检波器", "RAW检波器", "FFT放大", "FFT缩小",
            "增加反差", "减少反差", "增加量程", "减少量程", "增加补偿", "减少补偿", "增加静噪", "减少静噪", "增加滤波器带宽", "减少滤波器带宽",
            "增加音量", "减少音量", "增加频率步进", "减少频率步进", "增加滤波器步进", "减少滤波器步进", "飞梭功能上", "飞梭功能下", "缓动盘功能上", "缓动盘功能下",
            "Air波段", "FM波段", "AM波段", "160米波段", "80米波段", "40米波段", "20米波段", "10米波段", "2米波段", "70厘米波段"});
            this.buttonMapCombo10.Location = new System.Drawing.Point(630, 272);
            this.buttonMapCombo10.Name = "buttonMapCombo10";
            this.buttonMapCombo10.Size = new System.Drawing.Size(144, 21);
            this.buttonMapCombo10.TabIndex = 44;
            this.toolTip1.SetToolTip(this.buttonMapCombo10, "单击以选择按钮映射...");
            this.buttonMapCombo10.SelectedIndexChanged += new System.EventHandler(this.buttonMapCombo10_SelectedIndexChanged);
            // 
            // buttonMapCombo14
            // 
            this.buttonMapCombo14.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.buttonMapCombo14.FormattingEnabled = true;
            this.buttonMapCombo14.Items.AddRange(new object[] {
            "无动作", "电台 关/开", "切换对齐网格", "切换FM立体声", "切换交换IQ", "切换静音", "切换标记峰值", "切换时间标记", "切换静噪", "切换AGC",
            "NFM检波器", "AM检波器", "LSB检波器", "USB检波器", "WFM检波器", "DSB检波器", "CW检波器", "RAW检波器", "FFT放大", "FFT缩小",
            "增加反差", "减少反差", "增加量程", "减少量程", "增加补偿", "减少补偿", "增加静噪", "减少静噪", "增加滤波器带宽", "减少滤波器带宽",
            "增加音量", "减少音量", "增加频率步进", "减少频率步进", "增加滤波器步进", "减少滤波器步进", "飞梭功能上", "飞梭功能下", "缓动盘功能上", "缓动盘功能下",
            "Air波段", "FM波段", "AM波段", "160米波段", "80米波段", "40米波段", "20米波段", "10米波段", "2米波段", "70厘米波段"});
            this.buttonMapCombo14.Location = new System.Drawing.Point(630, 220);
            this.buttonMapCombo14.Name = "buttonMapCombo14";
            this.buttonMapCombo14.Size = new System.Drawing.Size(144, 21);
            this.buttonMapCombo14.TabIndex = 43;
            this.toolTip1.SetToolTip(this.buttonMapCombo14, "单击以选择按钮映射...");
            this.buttonMapCombo14.SelectedIndexChanged += new System.EventHandler(this.buttonMapCombo14_SelectedIndexChanged);
            // 
            // buttonMapCombo8
            // 
            this.buttonMapCombo8.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.buttonMapCombo8.FormattingEnabled = true;
            this.buttonMapCombo8.Items.AddRange(new object[] {
            "无动作", "电台 关/开", "切换对齐网格", "切换FM立体声", "切换交换IQ", "切换静音", "切换标记峰值", "切换时间标记", "切换静噪", "切换AGC",
            "NFM检波器", "AM检波器", "LSB检波器", "USB检波器", "WFM检波器", "DSB检波器", "CW检波器", "RAW检波器", "FFT放大", "FFT缩小",
            "增加反差", "减少反差", "增加量程", "减少量程", "增加补偿", "减少补偿", "增加静噪", "减少静噪", "增加滤波器带宽", "减少滤波器带宽",
            "增加音量", "减少音量", "增加频率步进", "减少频率步进", "增加滤波器步进", "减少滤波器步进", "飞梭功能上", "飞梭功能下", "缓动盘功能上", "缓动盘功能下",
            "Air波段", "FM波段", "AM波段", "160米波段", "80米波段", "40米波段", "20米波段", "10米波段", "2米波段", "70厘米波段"});
            this.buttonMapCombo8.Location = new System.Drawing.Point(630, 163);
            this.buttonMapCombo8.Name = "buttonMapCombo8";
            this.buttonMapCombo8.Size = new System.Drawing.Size(144, 21);
            this.buttonMapCombo8.TabIndex = 42;
            this.toolTip1.SetToolTip(this.buttonMapCombo8, "单击以选择按钮映射...");
            this.buttonMapCombo8.SelectedIndexChanged += new System.EventHandler(this.buttonMapCombo8_SelectedIndexChanged);
            // 
            // buttonMapCombo7
            // 
            this.buttonMapCombo7.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.buttonMapCombo7.FormattingEnabled = true;
            this.buttonMapCombo7.Items.AddRange(new object[] {
            "无动作", "电台 关/开", "切换对齐网格", "切换FM立体声", "切换交换IQ", "切换静音", "切换标记峰值", "切换时间标记", "切换静噪", "切换AGC",
            "NFM检波器", "AM检波器", "LSB检波器", "USB检波器", "WFM检波器", "DSB检波器", "CW检波器", "RAW检波器", "FFT放大", "FFT缩小",
            "增加反差", "减少反差", "增加量程", "减少量程", "增加补偿", "减少补偿", "增加静噪", "减少静噪", "增加滤波器带宽", "减少滤波器带宽",
            "增加音量", "减少音量", "增加频率步进", "减少频率步进", "增加滤波器步进", "减少滤波器步进", "飞梭功能上", "飞梭功能下", "缓动盘功能上", "缓动盘功能下",
            "Air波段", "FM波段", "AM波段", "160米波段", "80米波段", "40米波段", "20米波段", "10米波段", "2米波段", "70厘米波段"});
            this.buttonMapCombo7.Location = new System.Drawing.Point(630, 122);
            this.buttonMapCombo7.Name = "buttonMapCombo7";
            this.buttonMapCombo7.Size = new System.Drawing.Size(144, 21);
            this.buttonMapCombo7.TabIndex = 41;
            this.toolTip1.SetToolTip(this.buttonMapCombo7, "单击以选择按钮映射...");
            this.buttonMapCombo7.SelectedIndexChanged += new System.EventHandler(this.buttonMapCombo7_SelectedIndexChanged);
            // 
            // buttonMapCombo3
            // 
            this.buttonMapCombo3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.buttonMapCombo3.FormattingEnabled = true;
            this.buttonMapCombo3.Items.AddRange(new object[] {
            "无动作", "电台 关/开", "切换对齐网格", "切换FM立体声", "切换交换IQ", "切换静音", "切换标记峰值", "切换时间标记", "切换静噪", "切换AGC",
            "NFM检波器", "AM检波器", "LSB检波器", "USB检波器", "WFM检波器", "DSB检波器", "CW检波器", "RAW检波器", "FFT放大", "FFT缩小",
            "增加反差", "减少反差", "增加量程", "减少量程", "增加补偿", "减少补偿", "增加静噪", "减少静噪", "增加滤波器带宽", "减少滤波器带宽",
            "增加音量", "减少音量", "增加频率步进", "减少频率步进", "增加滤波器步进", "减少滤波器步进", "飞梭功能上", "飞梭功能下", "缓动盘功能上", "缓动盘功能下",
            "Air波段", "FM波段", "AM波段", "160米波段", "80米波段", "40米波段", "20米波段", "10米波段", "2米波段", "70厘米波段"});
            this.buttonMapCombo3.Location = new System.Drawing.Point(629, 79);
            this.buttonMapCombo3.Name = "buttonMapCombo3";
            this.buttonMapCombo3.Size = new System.Drawing.Size(144, 21);
            this.buttonMapCombo3.TabIndex = 40;
            this.toolTip1.SetToolTip(this.buttonMapCombo3, "单击以选择按钮映射...");
            this.buttonMapCombo3.SelectedIndexChanged += new System.EventHandler(this.buttonMapCombo3_SelectedIndexChanged);
            // 
            // buttonMapCombo2
            // 
            this.buttonMapCombo2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.buttonMapCombo2.FormattingEnabled = true;
            this.buttonMapCombo2.Items.AddRange(new object[] {
            "无动作", "电台 关/开", "切换对齐网格", "切换FM立体声", "切换交换IQ", "切换静音", "切换标记峰值", "切换时间标记", "切换静噪", "切换AGC",
            "NFM检波器", "AM检波器", "LSB检波器", "USB检波器", "WFM检波器", "DSB检波器", "CW检波器", "RAW检波器", "FFT放大", "FFT缩小",
            "增加反差", "减少反差", "增加量程", "减少量程", "增加补偿", "减少补偿", "增加静噪", "减少静噪", "增加滤波器带宽", "减少滤波器带宽",
            "增加音量", "减少音量", "增加频率步进", "减少频率步进", "增加滤波器步进", "减少滤波器步进", "飞梭功能上", "飞梭功能下", "缓动盘功能上", "缓动盘功能下",
            "Air波段", "FM波段", "AM波段", "160米波段", "80米波段", "40米波段", "20米波段", "10米波段", "2米波段", "70厘米波段"});
            this.buttonMapCombo2.Location = new System.Drawing.Point(629, 50);
            this.buttonMapCombo2.Name = "buttonMapCombo2";
            this.buttonMapCombo2.Size = new System.Drawing.Size(144, 21);
            this.buttonMapCombo2.TabIndex = 39;
            this.toolTip1.SetToolTip(this.buttonMapCombo2, "单击以选择按钮映射...");
            this.buttonMapCombo2.SelectedIndexChanged += new System.EventHandler(this.buttonMapCombo2_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(571, 53);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(47, 13);
            this.label1.TabIndex = 38;
            this.label1.Text = "按钮 2";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(-130, 10);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(1048, 508);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 37;
            this.pictureBox1.TabStop = false;
            // 
            // frmProMap
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(789, 525);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.label17);
            this.Controls.Add(this.buttonMapCombo6);
            this.Controls.Add(this.buttonMapCombo1);
            this.Controls.Add(this.label16);
            this.Controls.Add(this.label15);
            this.Controls.Add(this.label14);
            this.Controls.Add(this.label13);
            this.Controls.Add(this.label12);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.jogMapCombo);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.shuttleMapCombo);
            this.Controls.Add(this.buttonMapCombo11);
            this.Controls.Add(this.buttonMapCombo9);
            this.Controls.Add(this.buttonMapCombo13);
            this.Controls.Add(this.buttonMapCombo4);
            this.Controls.Add(this.buttonMapCombo5);
            this.Controls.Add(this.buttonMapCombo0);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.buttonMapCombo12);
            this.Controls.Add(this.buttonMapCombo10);
            this.Controls.Add(this.buttonMapCombo14);
            this.Controls.Add(this.buttonMapCombo8);
            this.Controls.Add(this.buttonMapCombo7);
            this.Controls.Add(this.buttonMapCombo3);
            this.Controls.Add(this.buttonMapCombo2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.pictureBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmProMap";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "frmProMap";
            this.Load += new System.EventHandler(this.frmProMap_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
