/*
 * Plugin panel that shows the lock flags of a SettingsLockPlugin as checkboxes, with two buttons
 * that lock or unlock everything. Each CheckedChanged handler copies the box's new state into the
 * matching plugin property. The setters below let the plugin push state back into the boxes.
 * Setting Checked to a different value raises CheckedChanged, so a value pushed in through a
 * setter is also written back to the plugin. An unchanged value raises no event.
 */
using System;
using System.Windows.Forms;

namespace SDRSharp.SettingsLock
{
    public partial class ControlPanel : UserControl
    {

        /// <summary>
        /// Plugin that holds the lock state; the handlers write to it and the two getters read from
        /// it.
        /// </summary>
        private readonly SettingsLockPlugin syncroniser;               

        public ControlPanel(SettingsLockPlugin parentObject)
        {
            InitializeComponent();
            syncroniser = parentObject;
        }

        private void ControlPanel_Load(object sender, EventArgs e)
        {

        }

        public bool ShowAuxControl { set { auxCheckBox.Checked = value; } }
        
        public bool FrequencyLocked { set { lockFrequencyCheckBox.Checked = value; } }

        public bool DetectorLocked { set { lockDetectorCheckBox.Checked = value; } }

        public bool TuningLocked
        {
            // Reads the plugin's flag, not the checkbox, so it reports the plugin's value even if
            // the box differs.
            get { return syncroniser.LockTuningStyle; }
            set { lockTuningStyleCheckBox.Checked = value; }
        }

        public bool FilterLocked { set { lockFilterBandwidthCheckBox.Checked = value; } }

        /// <summary>
        /// Plain stored flag; no checkbox or plugin property is attached to it here.
        /// </summary>
        public bool DisplayedBandwidthLocked { get; set; }        

        public bool AudioGainLocked
        {
            get { return syncroniser.LockAudioGain; }
            // Assigns only when the value differs, so an equal value leaves the box alone and
            // causes no write back to the plugin.
            set { if(lockAudioGainCheckBox.Checked != value) lockAudioGainCheckBox.Checked = value; }
        }

        private void LockFilterBandwidthCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            syncroniser.LockFilterBandwidth = lockFilterBandwidthCheckBox.Checked;
        }        

        private void LockAudioGainCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            syncroniser.LockAudioGain = lockAudioGainCheckBox.Checked;
        }

        private void LockTuningStyleCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            syncroniser.LockTuningStyle = lockTuningStyleCheckBox.Checked;
        }

        private void LockDetectorCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            syncroniser.LockDetectorType = lockDetectorCheckBox.Checked;
        }

        private void LockFrequencyCheckBox_CheckedChanged(object sender, EventArgs e)
        {           
            syncroniser.LockFrequency = lockFrequencyCheckBox.Checked;
        }        

        private void AuxCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            syncroniser.ShowAuyxillaryControl = auxCheckBox.Checked;
        }
         
        private void Button1_Click(object sender, EventArgs e)
        {
            syncroniser.LockAll();
        }

        private void Button2_Click(object sender, EventArgs e)
        {
            syncroniser.UnlockAll();
        }
    }
}
