/*
 * A settings window bound to one WAVFileIO owner: the constructor copies the owner's options into
 * the controls, and each change handler writes one control straight back to the owner. Closing is
 * cancelled and the form is only hidden, so the same instance keeps its state. Its refresh timer
 * runs only while the form is visible.
 */
using System;
using System.Windows.Forms;

namespace SDRSharp.WAVPlayer
{
    public partial class PlayerSettings : Form
    {
        private readonly WAVFileIO _owner;

        public PlayerSettings(WAVFileIO owner)
        {
            _owner = owner;
            InitializeComponent();

            loopCheckBox.Checked = _owner.LoopEnable;
            // Owner positions 2 and 3 map to list indices 0 (Left) and 1 (Right); the change
            // handler adds 2 back.
            pluginPositionComboBox.SelectedIndex = _owner.WaterfallPosition - 2;
            showFrequencyCheckBox.Checked = _owner.FrequencyControlEnabled;
            hideCursorsCheckBox.Checked = _owner.HideFrequencyCursors;
            realTimeCheckBox.Checked = _owner.RealTime;
            contrastNumericUpDown.Value = (decimal)_owner.Contrast;

            // Selects the entry equal to FFTResolution; a value missing from the list leaves
            // nothing selected.
            foreach (object strItem in resolutionComboBox.Items)
            {
                if (Convert.ToInt32(strItem) == _owner.FFTResolution)
                {
                    resolutionComboBox.SelectedItem = strItem;
                    break;
                }
            }
        }

        private void refreshTimer_Tick(object sender, EventArgs e)
        {
            // Runs every 250 ms while the form is visible. Resolution changes are blocked while
            // ImageCalculate is true, and the cursor option works only with frequency control on.
            resolutionComboBox.Enabled = _owner.ImageCalculate == false;
            hideCursorsCheckBox.Enabled = showFrequencyCheckBox.Checked;
        }

        private void PlayerSettings_VisibleChanged(object sender, EventArgs e)
        {
            refreshTimer.Enabled = Visible;
        }

        private void PlayerSettings_FormClosing(object sender, FormClosingEventArgs e)
        {
            e.Cancel = true;
            Hide();
        }

        private void loopCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            _owner.LoopEnable = loopCheckBox.Checked;
        }

        private void pluginPositionComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
             _owner.WaterfallPosition = pluginPositionComboBox.SelectedIndex + 2;
        }

        private void resolutionComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            _owner.FFTResolution = Convert.ToInt32(resolutionComboBox.SelectedItem);
        }

        private void showFrequencyCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            _owner.FrequencyControlEnabled = showFrequencyCheckBox.Checked;
        }

        private void changeFrequencyEnableCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            _owner.RealTime = realTimeCheckBox.Checked;
        }

        private void contrastNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            _owner.Contrast = (int)contrastNumericUpDown.Value;
        }

        private void hideCursorsCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            _owner.HideFrequencyCursors = hideCursorsCheckBox.Checked;
        }
    }
}
