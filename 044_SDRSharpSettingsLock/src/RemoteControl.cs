/*
 * Separate window with the same five lock checkboxes as the panel, plus lock-all, unlock-all and
 * close buttons, all acting on a shared SettingsLockPlugin. Checkbox handlers copy each new state
 * into the plugin. The setters let the plugin push state back into the boxes, which raises
 * CheckedChanged again when the value changes. The designer hides the control box and the minimise
 * and maximise buttons. The close button clears the plugin's ShowAuyxillaryControl flag rather
 * than closing the form directly. Whenever the back colour changes, the checkbox text colour is
 * reset to stay readable against it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SDRSharp.SettingsLock
{
    public partial class RemoteControl : Form
    {
        private readonly SettingsLockPlugin syncroniser;

        public RemoteControl(SettingsLockPlugin parentObject)
        {
            InitializeComponent();
            syncroniser = parentObject;
        }

        private void RemoteControl_Load(object sender, EventArgs e)
        {

        }
        
        /// <summary>
        /// Calls the base first so BackColorChanged subscribers are notified, then recolours the
        /// checkbox text for the new background.
        /// </summary>
        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);

            SetBackColors();
        }

        private void SetBackColors()
        {
            // A Transparent back colour skips recolouring and leaves the checkboxes' current text
            // colour as it was.
            if (this.BackColor != Color.Transparent)
            {
                // Uses white text only when all three channels are 100 or less, otherwise black.
                // For example, (100, 100, 100) gives white, while (101, 0, 0) and (40, 40, 200)
                // give black. Only the five checkboxes are recoloured; the buttons keep their
                // colours.
                if (this.BackColor.R <= 100 && this.BackColor.G <= 100 && this.BackColor.B <= 100)
                {
                    lockAudioGainCheckBox.ForeColor = Color.White;
                    lockDetectorCheckBox.ForeColor = Color.White;
                    lockFilterBandwidthCheckBox.ForeColor = Color.White;
                    lockFrequencyCheckBox.ForeColor = Color.White;                    
                    lockTuningStyleCheckBox.ForeColor = Color.White;                    
                }
                else
                {
                    lockAudioGainCheckBox.ForeColor = Color.Black;
                    lockDetectorCheckBox.ForeColor = Color.Black;
                    lockFilterBandwidthCheckBox.ForeColor = Color.Black;
                    lockFrequencyCheckBox.ForeColor = Color.Black;                    
                    lockTuningStyleCheckBox.ForeColor = Color.Black;                    
                }
            }
        }

        public bool FrequencyLocked { set { lockFrequencyCheckBox.Checked = value; } }

        public bool DetectorLocked { set { lockDetectorCheckBox.Checked = value; } }

        public bool TuningLocked
        {
            // Reads the plugin's flag rather than the checkbox state.
            get { return syncroniser.LockTuningStyle; }
            set { lockTuningStyleCheckBox.Checked = value; }
        }

        public bool FilterLocked { set { lockFilterBandwidthCheckBox.Checked = value;
            } }

        public bool DisplayedBandwidthLocked { get; set; }        

        public bool AudioGainLocked
        {
            get { return syncroniser.LockAudioGain; }
            // Assigns without comparing first; a WinForms CheckBox raises CheckedChanged only on a
            // real change, so an equal value still writes nothing back.
            set { lockAudioGainCheckBox.Checked = value; }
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

        private void LockFilterBandwidthCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            syncroniser.LockFilterBandwidth = lockFilterBandwidthCheckBox.Checked;
        }        

        private void LockFrequencyCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            syncroniser.LockFrequency = lockFrequencyCheckBox.Checked;
        }        

        private void Button1_Click(object sender, EventArgs e)
        {
            // Clears the plugin flag instead of calling Close on this form.
            syncroniser.ShowAuyxillaryControl = false;
        }

        private void Button2_Click(object sender, EventArgs e)
        {
            syncroniser.LockAll();
        }

        private void Button3_Click(object sender, EventArgs e)
        {
            syncroniser.UnlockAll();
        }
    }
}
