/*
 * Lets the user choose, in a modal dialog, which action each of five buttons, the jog wheel and
 * the shuttle ring trigger for either the primary or the secondary device. ShowMap stores the
 * device and the MappingPersister, titles the window, copies the stored mappings into the combo
 * boxes and shows the form. Each selection change runs a handler that assigns the matching
 * property, and that property's setter writes the value into the current device's settings block,
 * so edits take effect with no save step. A combo's selected index is cast directly to the mapping
 * enum, so the order of the items must match the enum's numbering.
 */
using System;
using System.Windows.Forms;
using System.IO.Ports;

namespace SDRSharp.ShuttlePlugin
{
    public partial class frmExpressMap : Form, IExpressMapControl
    {
        /// <summary>
        /// Chooses which settings block, primary or secondary, the setters and LoadSettings read
        /// and write; any other value makes them touch no settings at all.
        /// </summary>
        private DeviceNo CurrentDevice;

        public frmExpressMap()
        {
            InitializeComponent();
        }

        #region Properties

        /// <summary>
        /// Backs buttonMapCombo0 and the ExpressButton4 field. Setting SelectedIndex to a new value
        /// raises SelectedIndexChanged, whose handler calls this setter again with the same value;
        /// that second assignment changes nothing and raises no event, so the loop stops after one
        /// round. A value outside the 50 items makes SelectedIndex throw, and with no selection the
        /// getter yields the cast of -1.
        /// </summary>
        public ButtonMapping Button4Map
        {
            get
            {
                return (ButtonMapping)buttonMapCombo0.SelectedIndex;
            }
            set
            {
                buttonMapCombo0.SelectedIndex = (int)value;
                // settings must be assigned before this runs, or it throws NullReferenceException
                // once the device matches.
                if (DeviceNumber == DeviceNo.SHUTTLEPRIMARY) settings.PrimaryMapSettings.ExpressButton4 = value;
                if (DeviceNumber == DeviceNo.SHUTTLESECONDARY) settings.SecondaryMapSettings.ExpressButton4 = value;
             }
        }

        /// <summary>
        /// Same pattern as Button4Map, pairing buttonMapCombo1 with ExpressButton5; the next three
        /// properties do the same for combos 2 to 4 and buttons 6 to 8.
        /// </summary>
        public ButtonMapping Button5Map
        {
            get
            {
                return (ButtonMapping)buttonMapCombo1.SelectedIndex;
            }
            set
            {
                buttonMapCombo1.SelectedIndex = (int)value;
                if (DeviceNumber == DeviceNo.SHUTTLEPRIMARY) settings.PrimaryMapSettings.ExpressButton5 = value;
                if (DeviceNumber == DeviceNo.SHUTTLESECONDARY) settings.SecondaryMapSettings.ExpressButton5 = value;
            }
        }

        public ButtonMapping Button6Map
        {
            get
            {
                return (ButtonMapping)buttonMapCombo2.SelectedIndex;
            }
            set
            {
                buttonMapCombo2.SelectedIndex = (int)value;
                if (DeviceNumber == DeviceNo.SHUTTLEPRIMARY) settings.PrimaryMapSettings.ExpressButton6 = value;
                if (DeviceNumber == DeviceNo.SHUTTLESECONDARY) settings.SecondaryMapSettings.ExpressButton6 = value;
            }
        }

        public ButtonMapping Button7Map
        {
            get
            {
                return (ButtonMapping)buttonMapCombo3.SelectedIndex;
            }
            set
            {
                buttonMapCombo3.SelectedIndex = (int)value;
                if (DeviceNumber == DeviceNo.SHUTTLEPRIMARY) settings.PrimaryMapSettings.ExpressButton7 = value;
                if (DeviceNumber == DeviceNo.SHUTTLESECONDARY) settings.SecondaryMapSettings.ExpressButton7 = value;
            }
        }

        public ButtonMapping Button8Map
        {
            get
            {
                return (ButtonMapping)buttonMapCombo4.SelectedIndex;
            }
            set
            {
                buttonMapCombo4.SelectedIndex = (int)value;
                if (DeviceNumber == DeviceNo.SHUTTLEPRIMARY) settings.PrimaryMapSettings.ExpressButton8 = value;
                if (DeviceNumber == DeviceNo.SHUTTLESECONDARY) settings.SecondaryMapSettings.ExpressButton8 = value;
            }
        }

        /// <summary>
        /// The jog and shuttle lists hold nine items each, so valid values run from 0 to 8.
        /// </summary>
        public JogMapping JogMap
        {
            get
            {
                return (JogMapping)jogMapCombo.SelectedIndex;
            }
            set
            {
                jogMapCombo.SelectedIndex = (int)value;
                if (DeviceNumber == DeviceNo.SHUTTLEPRIMARY) settings.PrimaryMapSettings.ExpressJog = value;
                if (DeviceNumber == DeviceNo.SHUTTLESECONDARY) settings.SecondaryMapSettings.ExpressJog = value;
            }
        }

        public ShuttleMapping ShuttleMap
        {
            get
            {
                return (ShuttleMapping)shuttleMapCombo.SelectedIndex;
            }
            set
            {
                shuttleMapCombo.SelectedIndex = (int)value;
                if (DeviceNumber == DeviceNo.SHUTTLEPRIMARY) settings.PrimaryMapSettings.ExpressShuttle = value;
                if (DeviceNumber == DeviceNo.SHUTTLESECONDARY) settings.SecondaryMapSettings.ExpressShuttle = value;
            }
        }

        /// <summary>
        /// Changing this alone does not reload the combos; ShowMap sets the field and then calls
        /// LoadSettings.
        /// </summary>
        public DeviceNo DeviceNumber
        {
            set
            {
                CurrentDevice = value;
            }

            get
            {
                return CurrentDevice;
            }
        }
        /// <summary>
        /// The object passed to ShowMap; every property setter writes into it.
        /// </summary>
        public MappingPersister settings { get; set; }
        #endregion

        #region Setup

        private void frmExpressMap_Load(object sender, EventArgs e)
        {
            LoadSettings();
        }

        /// <summary>
        /// Order matters: the device and settings must be set before LoadSettings, because loading
        /// raises change events whose setters write into settings for the current device.
        /// ShowDialog blocks until the form closes, and every edit has already been written to
        /// mapSettings by the time it returns.
        /// </summary>
        public void ShowMap(DeviceNo device, MappingPersister mapSettings)
        {
            this.CurrentDevice = device;
            settings = mapSettings;
            switch (this.CurrentDevice)
            {
                case DeviceNo.SHUTTLEPRIMARY:
                    this.Text = Application.ProductName + " v" + Application.ProductVersion + " - 编辑主设备映射 (Shuttle Express)";
                    break;

                case DeviceNo.SHUTTLESECONDARY:
                    this.Text = Application.ProductName + " v" + Application.ProductVersion + " - 编辑从设备映射 (Shuttle Express)";
                    break;
            }
            LoadSettings();
            this.ShowDialog();
        }

        /// <summary>
        /// Each assignment that changes a combo's index fires its handler, which writes the same
        /// value back into settings, so loading leaves settings unchanged. Enum values serve as
        /// indices; for example, an ExpressJog of 3 selects the fourth jog item.
        /// </summary>
        private void LoadSettings()
        {
            if (DeviceNumber == DeviceNo.SHUTTLEPRIMARY)
            {
                buttonMapCombo0.SelectedIndex = (int)settings.PrimaryMapSettings.ExpressButton4;
                buttonMapCombo1.SelectedIndex = (int)settings.PrimaryMapSettings.ExpressButton5;
                buttonMapCombo2.SelectedIndex = (int)settings.PrimaryMapSettings.ExpressButton6;
                buttonMapCombo3.SelectedIndex = (int)settings.PrimaryMapSettings.ExpressButton7;
                buttonMapCombo4.SelectedIndex = (int)settings.PrimaryMapSettings.ExpressButton8;
                jogMapCombo.SelectedIndex = (int)settings.PrimaryMapSettings.ExpressJog;
                shuttleMapCombo.SelectedIndex = (int)settings.PrimaryMapSettings.ExpressShuttle;
            }
            if (DeviceNumber == DeviceNo.SHUTTLESECONDARY)
            {
                buttonMapCombo0.SelectedIndex = (int)settings.SecondaryMapSettings.ExpressButton4;
                buttonMapCombo1.SelectedIndex = (int)settings.SecondaryMapSettings.ExpressButton5;
                buttonMapCombo2.SelectedIndex = (int)settings.SecondaryMapSettings.ExpressButton6;
                buttonMapCombo3.SelectedIndex = (int)settings.SecondaryMapSettings.ExpressButton7;
                buttonMapCombo4.SelectedIndex = (int)settings.SecondaryMapSettings.ExpressButton8;
                jogMapCombo.SelectedIndex = (int)settings.SecondaryMapSettings.ExpressJog;
                shuttleMapCombo.SelectedIndex = (int)settings.SecondaryMapSettings.ExpressShuttle;
            }
        }

        #endregion

        private void button1_Click(object sender, EventArgs e)
        {
            ResetMap();
        }

        /// <summary>
        /// Only closes the form; nothing needs saving, since every selection was already written to
        /// settings.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Sends the user's pick through the property, so the value reaches the current device's
        /// settings.
        /// </summary>
        private void buttonMapCombo0_SelectedIndexChanged(object sender, EventArgs e)
        {
            Button4Map = (ButtonMapping)buttonMapCombo0.SelectedIndex;
        }

        private void buttonMapCombo1_SelectedIndexChanged(object sender, EventArgs e)
        {
            Button5Map = (ButtonMapping)buttonMapCombo1.SelectedIndex;
        }

        private void buttonMapCombo2_SelectedIndexChanged(object sender, EventArgs e)
        {
            Button6Map = (ButtonMapping)buttonMapCombo2.SelectedIndex;
        }

        private void buttonMapCombo3_SelectedIndexChanged(object sender, EventArgs e)
        {
            Button7Map = (ButtonMapping)buttonMapCombo3.SelectedIndex;
        }

        private void buttonMapCombo4_SelectedIndexChanged(object sender, EventArgs e)
        {
            Button8Map = (ButtonMapping)buttonMapCombo4.SelectedIndex;
        }

        private void shuttleMapCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            ShuttleMap = (ShuttleMapping)shuttleMapCombo.SelectedIndex;
        }

        private void jogMapCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            JogMap = (JogMapping)jogMapCombo.SelectedIndex;
        }

        /// <summary>
        /// Only Yes resets; No and Cancel leave every mapping as it is. The defaults are applied
        /// through the combos, so the change handlers store them. In the button list, 28 and 29 are
        /// the increase and decrease filter bandwidth items, 1 is radio off/on, and 26 and 27 raise
        /// and lower squelch; jog 3 is frequency and shuttle 2 is filter bandwidth.
        /// </summary>
        private void ResetMap()
        {
            if (MessageBox.Show("是否确实要将穿梭设备映射重置为默认？将清除所有自定义映射", "重置映射？", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                buttonMapCombo0.SelectedIndex = (int)28; // default mappings
                buttonMapCombo1.SelectedIndex = (int)29;
                buttonMapCombo2.SelectedIndex = (int)1;
                buttonMapCombo3.SelectedIndex = (int)26;
                buttonMapCombo4.SelectedIndex = (int)27;
                jogMapCombo.SelectedIndex = (int)3;
                shuttleMapCombo.SelectedIndex = (int)2;
            }
        }
    }
}
