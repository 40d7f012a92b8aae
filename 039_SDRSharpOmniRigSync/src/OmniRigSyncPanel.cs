/*
 * Builds the OmniRig sync controls, loads their saved values from the host's settings, and writes
 * each later change back under the OmniRigSync keys. The plug-in reads the sync choices through
 * the read-only properties and fills the rig type, status and frequency labels through the set
 * methods. Choosing a rig calls the plug-in's SelectRig. Once a change on the rig-to-receiver side
 * or to the offset is saved, the panel calls ShowRigParams(true). The _loading flag stops the
 * constructor's own loading from saving settings or calling the plug-in.
 */
using SDRSharp.Radio;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SDRSharp.OmniRigSync
{
    /// <summary>
    /// The plug-in's panel: the rig choice, the rig's type, status, frequency and mode, and the
    /// sync settings (receiver to rig, rig to receiver, each for frequency and mode, and a Hz
    /// offset between the two), kept in the host's settings.
    /// </summary>
    public class OmniRigSyncPanel : UserControl
    {
        private readonly OmniRigSyncPlugin _plugin;
        /// <summary>
        /// True only while the constructor loads settings. Setting a checkbox there fires its
        /// change handler, which must not save or call the plug-in yet.
        /// </summary>
        private bool _loading;

        public ComboBox RigName;
        private Panel settingsPanel;
        private Label rigLabel;
        private Label rigTypeLabel;
        private Label rigStatusLabel;
        private Label rigFreqModeLabel;
        private CheckBox syncToCheckBox;
        private CheckBox toFreqCheckBox;
        private CheckBox toModeCheckBox;
        private CheckBox syncFromCheckBox;
        private CheckBox fromFreqCheckBox;
        private CheckBox fromModeCheckBox;
        private CheckBox offsetCheckBox;
        private NumericUpDown offsetNumericUpDown;

        public OmniRigSyncPanel(OmniRigSyncPlugin plugin)
        {
            _plugin = plugin;
            InitializeComponent();

            _loading = true;
            // Sets only RigSelection. RigName's selection is left as it is and SelectRig is not
            // called here.
            RigSelection = Utils.GetIntSetting("OmniRigSync.Rig", 0);
            syncToCheckBox.Checked = Utils.GetBooleanSetting("OmniRigSync.SyncTo", true);
            toFreqCheckBox.Checked = Utils.GetBooleanSetting("OmniRigSync.ToFreq", true);
            toModeCheckBox.Checked = Utils.GetBooleanSetting("OmniRigSync.ToMode", true);
            syncFromCheckBox.Checked = Utils.GetBooleanSetting("OmniRigSync.SyncFrom", true);
            fromFreqCheckBox.Checked = Utils.GetBooleanSetting("OmniRigSync.FromFreq", true);
            fromModeCheckBox.Checked = Utils.GetBooleanSetting("OmniRigSync.FromMode", true);
            offsetCheckBox.Checked = Utils.GetBooleanSetting("OmniRigSync.OffsetEnable", false);
            // A saved value outside ±10,000,000,000 would make the Value setter throw, since
            // Minimum and Maximum are already set in InitializeComponent.
            offsetNumericUpDown.Value = Utils.GetLongSetting("OmniRigSync.Offset", 0);
            _loading = false;
            // A box loaded as unchecked fires no CheckedChanged, so its dependent controls would
            // keep their default state. For example, with OffsetEnable false the offset field
            // would stay enabled without this call.
            ShowEnabledOptions();
        }

        public bool SyncTo => syncToCheckBox.Checked;

        public bool ToFreq => toFreqCheckBox.Checked;

        public bool ToMode => toModeCheckBox.Checked;

        public bool SyncFrom => syncFromCheckBox.Checked;

        public bool FromFreq => fromFreqCheckBox.Checked;

        public bool FromMode => fromModeCheckBox.Checked;

        public bool OffsetHzEnable => offsetCheckBox.Checked;

        public long OffsetHzLong => (long)offsetNumericUpDown.Value;

        /// <summary>
        /// The chosen rig: 0 none, 1 or 2 OmniRig's rigs.
        /// </summary>
        public int RigSelection { get; private set; }

        public void setRigStatus(string status)
        {
            rigStatusLabel.Text = status;
        }

        public void setRigType(string rigType)
        {
            rigTypeLabel.Text = rigType;
        }

        public void setRigFreqMode(string freqMode)
        {
            rigFreqModeLabel.Text = freqMode;
        }

        /// <summary>
        /// The rig choice and sync settings can be used only with OmniRig running.
        /// </summary>
        public void setOmniRigSettings_Enable(bool enable)
        {
            settingsPanel.Enabled = enable;
        }

        private void RigName_SelectedIndexChanged(object sender, EventArgs e)
        {
            // An index of -1 means no item is chosen. Re-selecting the current rig is ignored, so
            // the save and SelectRig run only on a real change.
            if (RigName.SelectedIndex < 0 || RigName.SelectedIndex == RigSelection)
            {
                return;
            }
            RigSelection = RigName.SelectedIndex;
            Utils.SaveSetting("OmniRigSync.Rig", RigSelection);
            _plugin.SelectRig(RigSelection);
        }

        private void SyncToSetting_CheckedChanged(object sender, EventArgs e)
        {
            SaveSyncSettings();
        }

        /// <summary>
        /// A change to the rig-to-receiver side applies the rig's present state at once.
        /// </summary>
        private void SyncFromSetting_Changed(object sender, EventArgs e)
        {
            // ShowRigParams runs only when SaveSyncSettings returns true, so the constructor's
            // loading never calls into the plug-in.
            if (SaveSyncSettings())
            {
                _plugin.ShowRigParams(true);
            }
        }

        private bool SaveSyncSettings()
        {
            ShowEnabledOptions();
            // Enabled states are refreshed even while loading; only the saves are skipped.
            if (_loading)
            {
                return false;
            }
            // All eight keys are written on any single change, which lets every handler share this
            // method.
            Utils.SaveSetting("OmniRigSync.SyncTo", SyncTo);
            Utils.SaveSetting("OmniRigSync.ToFreq", ToFreq);
            Utils.SaveSetting("OmniRigSync.ToMode", ToMode);
            Utils.SaveSetting("OmniRigSync.SyncFrom", SyncFrom);
            Utils.SaveSetting("OmniRigSync.FromFreq", FromFreq);
            Utils.SaveSetting("OmniRigSync.FromMode", FromMode);
            Utils.SaveSetting("OmniRigSync.OffsetEnable", OffsetHzEnable);
            Utils.SaveSetting("OmniRigSync.Offset", OffsetHzLong);
            return true;
        }

        private void ShowEnabledOptions()
        {
            // The sub-options follow their parent box, and the offset value is editable only while
            // the offset is enabled.
            toFreqCheckBox.Enabled = syncToCheckBox.Checked;
            toModeCheckBox.Enabled = syncToCheckBox.Checked;
            fromFreqCheckBox.Enabled = syncFromCheckBox.Checked;
            fromModeCheckBox.Enabled = syncFromCheckBox.Checked;
            offsetNumericUpDown.Enabled = offsetCheckBox.Checked;
        }

        private void InitializeComponent()
        {
            settingsPanel = new Panel();
            rigLabel = new Label();
            RigName = new ComboBox();
            rigTypeLabel = new Label();
            rigStatusLabel = new Label();
            rigFreqModeLabel = new Label();
            syncToCheckBox = new CheckBox();
            toFreqCheckBox = new CheckBox();
            toModeCheckBox = new CheckBox();
            syncFromCheckBox = new CheckBox();
            fromFreqCheckBox = new CheckBox();
            fromModeCheckBox = new CheckBox();
            offsetCheckBox = new CheckBox();
            offsetNumericUpDown = new NumericUpDown();
            ((System.ComponentModel.ISupportInitialize)offsetNumericUpDown).BeginInit();
            settingsPanel.SuspendLayout();
            SuspendLayout();

            rigLabel.AutoSize = true;
            rigLabel.Location = new Point(3, 8);
            rigLabel.Name = "rigLabel";
            rigLabel.Text = "电台:";

            RigName.DropDownStyle = ComboBoxStyle.DropDownList;
            RigName.Items.AddRange(new object[] { "无", "Rig 1", "Rig 2" });
            RigName.Location = new Point(50, 4);
            RigName.Name = "RigName";
            RigName.Size = new Size(90, 21);
            RigName.SelectedIndexChanged += RigName_SelectedIndexChanged;

            syncToCheckBox.AutoSize = true;
            syncToCheckBox.Location = new Point(3, 34);
            syncToCheckBox.Name = "syncToCheckBox";
            syncToCheckBox.Text = "SDR → 电台";
            syncToCheckBox.CheckedChanged += SyncToSetting_CheckedChanged;

            toFreqCheckBox.AutoSize = true;
            toFreqCheckBox.Location = new Point(20, 56);
            toFreqCheckBox.Name = "toFreqCheckBox";
            toFreqCheckBox.Text = "频率";
            toFreqCheckBox.CheckedChanged += SyncToSetting_CheckedChanged;

            toModeCheckBox.AutoSize = true;
            toModeCheckBox.Location = new Point(100, 56);
            toModeCheckBox.Name = "toModeCheckBox";
            toModeCheckBox.Text = "模式";
            toModeCheckBox.CheckedChanged += SyncToSetting_CheckedChanged;

            syncFromCheckBox.AutoSize = true;
            syncFromCheckBox.Location = new Point(3, 80);
            syncFromCheckBox.Name = "syncFromCheckBox";
            syncFromCheckBox.Text = "电台 → SDR";
            syncFromCheckBox.CheckedChanged += SyncFromSetting_Changed;

            fromFreqCheckBox.AutoSize = true;
            fromFreqCheckBox.Location = new Point(20, 102);
            fromFreqCheckBox.Name = "fromFreqCheckBox";
            fromFreqCheckBox.Text = "频率";
            fromFreqCheckBox.CheckedChanged += SyncFromSetting_Changed;

            fromModeCheckBox.AutoSize = true;
            fromModeCheckBox.Location = new Point(100, 102);
            fromModeCheckBox.Name = "fromModeCheckBox";
            fromModeCheckBox.Text = "模式";
            fromModeCheckBox.CheckedChanged += SyncFromSetting_Changed;

            offsetCheckBox.AutoSize = true;
            offsetCheckBox.Location = new Point(3, 128);
            offsetCheckBox.Name = "offsetCheckBox";
            offsetCheckBox.Text = "偏移 (Hz)";
            offsetCheckBox.CheckedChanged += SyncFromSetting_Changed;

            offsetNumericUpDown.Location = new Point(100, 126);
            offsetNumericUpDown.Maximum = 10000000000;
            offsetNumericUpDown.Minimum = -10000000000;
            offsetNumericUpDown.Increment = 1000;
            offsetNumericUpDown.ThousandsSeparator = true;
            offsetNumericUpDown.Name = "offsetNumericUpDown";
            offsetNumericUpDown.Size = new Size(120, 20);
            offsetNumericUpDown.ValueChanged += SyncFromSetting_Changed;

            settingsPanel.Controls.AddRange(new Control[]
            {
                rigLabel, RigName, syncToCheckBox, toFreqCheckBox, toModeCheckBox, syncFromCheckBox,
                fromFreqCheckBox, fromModeCheckBox, offsetCheckBox, offsetNumericUpDown
            });
            settingsPanel.Location = new Point(0, 0);
            settingsPanel.Name = "settingsPanel";
            settingsPanel.Size = new Size(230, 152);

            rigTypeLabel.AutoSize = true;
            rigTypeLabel.Location = new Point(3, 158);
            rigTypeLabel.Name = "rigTypeLabel";

            rigStatusLabel.AutoSize = true;
            rigStatusLabel.Location = new Point(3, 176);
            rigStatusLabel.Name = "rigStatusLabel";

            rigFreqModeLabel.AutoSize = true;
            rigFreqModeLabel.Font = new Font(Font, FontStyle.Bold);
            rigFreqModeLabel.Location = new Point(3, 194);
            rigFreqModeLabel.Name = "rigFreqModeLabel";

            Controls.Add(settingsPanel);
            Controls.Add(rigTypeLabel);
            Controls.Add(rigStatusLabel);
            Controls.Add(rigFreqModeLabel);
            Name = "OmniRigSyncPanel";
            Size = new Size(230, 216);
            ((System.ComponentModel.ISupportInitialize)offsetNumericUpDown).EndInit();
            settingsPanel.ResumeLayout(false);
            settingsPanel.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
