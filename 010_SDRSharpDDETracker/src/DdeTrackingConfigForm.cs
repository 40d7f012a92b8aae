/*
 * Lets the user pick one of three DDE trackers and edit the application name, topic and item used
 * for it, keeping a separate set of three strings per tracker in fields. The constructor loads all
 * nine strings and the chosen tracker from settings, checks the matching button and fills the
 * boxes. Switching buttons refills the boxes from the fields, and typing in a box writes back into
 * the checked tracker's fields. Closing the form saves all nine strings and the selection, and the
 * public properties read the boxes directly.
 */
using System;
using System.Windows.Forms;
using SDRSharp.Radio;

namespace SDRSharp.DDETracker
{
    public partial class DdeTrackingConfigForm : Form
    {
        /// <summary>
        /// Stored under DDESelectedTracker and matched case-sensitively by the constructor's
        /// switch. These are selection keys, not application names; the WxTrack default name
        /// differs in case from wxTrack.
        /// </summary>
        const string orbitron = "Orbitron";
        const string wxTrack = "WXTrack";
        const string satPC = "SatPC";

        private readonly DdeTrackingPanel _owner;

        public DdeTrackingConfigForm(DdeTrackingPanel owner)
        {
            InitializeComponent();
            _owner = owner;
            // Each tracker keeps its own three strings, and these defaults apply only when no
            // setting was saved.
            _wxAppName = Utils.GetStringSetting("DDEWXTrackName", "WxTrack");
            _wxTopic = Utils.GetStringSetting("DDEWXTrackTopic", "Tracking");
            _wxItem = Utils.GetStringSetting("DDEWXTrackItem", "Tracking");
            _orbAppName = Utils.GetStringSetting("DDEOrbitronName", orbitron);
            _orbTopic = Utils.GetStringSetting("DDEOrbitronTopic", "Tracking");
            _orbItem = Utils.GetStringSetting("DDEOrbitronItem", "TrackingData");
            _satAppName = Utils.GetStringSetting("DDESatPCName", "SatPC32");
            _satTopic = Utils.GetStringSetting("DDESatPCTopic", "SatPcDdeConv");
            _satItem = Utils.GetStringSetting("DDESatPCItem", "SatPcDdeItem");
            // With no saved setting Orbitron is chosen, so the boxes show Orbitron, Tracking and
            // TrackingData. A value matching no case, such as the empty string SaveSettings writes
            // when no button is checked, leaves every button unchecked.
            var selTracker = Utils.GetStringSetting("DDESelectedTracker", orbitron);
            switch (selTracker)
            {
                case orbitron:
                    orbitronRadioBtn.Checked = true;
                    break;
                case wxTrack:
                    wxTrackRadioBtn.Checked = true;
                    break;
                case satPC:
                    satPc32RadioBtn.Checked = true;
                    break;
            }
            // Fills the boxes for whichever button is now checked. Checking a button above may
            // already have done so, but the WxTrack button has no CheckedChanged handler wired, so
            // this call covers that case. With no button checked it changes nothing.
            RadioBtn_CheckedChanged(null, null);
        }


        /// <summary>
        /// Returns what the box shows. Typing here changes the checked tracker's field, which
        /// SaveSettings writes and a switch back to that tracker shows again.
        /// </summary>
        public string ApplicationName
        {
            get { return appNameTb.Text; }
        }

        public string LinkTopic
        {
            get { return topicTb.Text; }
        }

        public string LinkItem
        {
            get { return itemTb.Text; }
        }

        private void DdeTrackingConfig_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Runs on every close, so the fields edited through the boxes are written whether or
            // not the owner reads the properties.
            SaveSettings();
            // Shown with ShowDialog, the form is only hidden on close, so the owner can show it
            // again. (Cancelling the close and hiding it instead left the host's window disabled
            // under Mono.)
        }

        private void SaveSettings()
        {
            Utils.SaveSetting("DDEWXTrackName", _wxAppName);
            Utils.SaveSetting("DDEWXTrackTopic", _wxTopic);
            Utils.SaveSetting("DDEWXTrackItem", _wxItem);

            Utils.SaveSetting("DDEOrbitronName", _orbAppName);
            Utils.SaveSetting("DDEOrbitronTopic", _orbTopic);
            Utils.SaveSetting("DDEOrbitronItem", _orbItem);

            Utils.SaveSetting("DDESatPCName", _satAppName);
            Utils.SaveSetting("DDESatPCTopic", _satTopic);
            Utils.SaveSetting("DDESatPCItem", _satItem);

            // Stays empty if no button is checked.
            var selTracker = string.Empty;
            if (wxTrackRadioBtn.Checked)
            {
                selTracker = wxTrack;
            }
            else if (orbitronRadioBtn.Checked)
            {
                selTracker = orbitron;
            }
            else if (satPc32RadioBtn.Checked)
            {
                selTracker = satPC;
            }
            Utils.SaveSetting("DDESelectedTracker", selTracker);
        }

        /// <summary>
        /// The three strings per tracker. Only these fields, not the boxes, are saved, and the
        /// boxes show just the checked tracker's set.
        /// </summary>
        private string _wxAppName;
        private string _wxItem;
        private string _wxTopic;

        private string _orbAppName;
        private string _orbItem;
        private string _orbTopic;

        private string _satAppName;
        private string _satTopic;
        private string _satItem;


        /// <summary>
        /// Setting the three Text values raises Box_TextChanged once per box. That handler must
        /// find the same button checked, so that each value lands back in the tracker it came from.
        /// </summary>
        private void RadioBtn_CheckedChanged(object sender, EventArgs e)
        {
            if (wxTrackRadioBtn.Checked)
            {
                appNameTb.Text = _wxAppName;
                topicTb.Text = _wxTopic;
                itemTb.Text = _wxItem;
            }
            else if (orbitronRadioBtn.Checked)
            {
                appNameTb.Text = _orbAppName;
                topicTb.Text = _orbTopic;
                itemTb.Text = _orbItem;
            }
            else if (satPc32RadioBtn.Checked)
            {
                appNameTb.Text = _satAppName;
                topicTb.Text = _satTopic;
                itemTb.Text = _satItem;
            }
        }

        /// <summary>
        /// Raised by all three boxes. Filling the boxes on a switch writes back the values they
        /// came from, as the switch's handler and this one read the buttons in the same order.
        /// </summary>
        private void Box_TextChanged(object sender, EventArgs e)
        {
            if (wxTrackRadioBtn.Checked)
            {
                KeepBox(sender, ref _wxAppName, ref _wxTopic, ref _wxItem);
            }
            else if (orbitronRadioBtn.Checked)
            {
                KeepBox(sender, ref _orbAppName, ref _orbTopic, ref _orbItem);
            }
            else if (satPc32RadioBtn.Checked)
            {
                KeepBox(sender, ref _satAppName, ref _satTopic, ref _satItem);
            }
        }

        /// <summary>
        /// Matches the sender by reference against the three boxes and updates only the matching
        /// field through its ref; any other sender changes nothing. For example, typing in topicTb
        /// while Orbitron is checked sets only _orbTopic.
        /// </summary>
        private void KeepBox(object box, ref string appName, ref string topic, ref string item)
        {
            if (box == appNameTb)
            {
                appName = appNameTb.Text;
            }
            else if (box == topicTb)
            {
                topic = topicTb.Text;
            }
            else if (box == itemTb)
            {
                item = itemTb.Text;
            }
        }

        
    }
}
