/*
 * Shows and edits the host's squelch state as a checkbox plus a 0–100 slider, kept in step with
 * ISharpControl. Host PropertyChanged notifications come in through SharpControl_PropertyChanged
 * and SetMainValues, which only mirror values into the controls. User clicks, Space releases and
 * slider scrolls write back to the host and announce through the OSDEngine. Squelch is editable
 * only for AM and NFM detectors. suppressText keeps announcements off until Load or SetMainValues
 * has run.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SDRSharp.Radio;
using SDRSharp.Common;


namespace SDRSharp.AccessibilityPlugin
{
    public partial class SquelchControl : UserControl
    {
        private ISharpControl sharpControl;
        private OSDEngine osdControl;
        /// <summary>
        /// Starts true so nothing is announced before the control is loaded. SetMainValues and Load
        /// set it false.
        /// </summary>
        private bool suppressText = true;

        public SquelchControl(ISharpControl control,OSDEngine osd)
        {
            InitializeComponent();
            osdControl = osd;
            sharpControl = control;
            sharpControl.PropertyChanged += SharpControl_PropertyChanged;
            CheckBox1.EnabledChanged += CheckBox1_EnabledChanged;
            CheckBox1.CheckedChanged += CheckBox1_CheckedChanged;
            // The radio is updated from MouseUp and KeyUp, not CheckedChanged. Programmatic Checked changes
            // made while mirroring the host state therefore never write back to the radio or
            // trigger speech.
            CheckBox1.MouseUp += CheckBox1_MouseUp;
            CheckBox1.KeyUp += CheckBox1_KeyUp;
            label2.MouseUp += Label2_MouseUp;
            // The tooltip is seeded with the slider value at construction, and MouseEnter and
            // threshold changes refresh it.
            toolTip1.SetToolTip(TrackBar1, "Squelch Level: " + TrackBar1.Value.ToString());
            TrackBar1.MouseEnter += TrackBar1_MouseEnter;
            this.BackColorChanged += SquelchControl_BackColorChanged;
        }

        /// <summary>
        /// For AM/NFM, writes whatever CheckBox1.Checked holds to the host and lets the slider
        /// follow. The label's Click handler is what flips that box.
        /// </summary>
        private void Label2_MouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                var detector = sharpControl.DetectorType;
                if ((detector == DetectorType.AM) || (detector == DetectorType.NFM))
                {
                    sharpControl.SquelchEnabled = CheckBox1.Checked;
                    TrackBar1.Enabled = CheckBox1.Checked;

                    if (suppressText == false)
                    {
                        if (sharpControl.SquelchEnabled)
                        {
                            osdControl.WriteText("Squelch Enabled");
                        }
                        else
                        {
                            osdControl.WriteText("Squelch Disabled");
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// For AM/NFM, the box state is written to SquelchEnabled and the slider follows. The
        /// announcement reads SquelchEnabled back from the host. Other detectors leave the host
        /// untouched.
        /// </summary>
        private void CheckBox1_MouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                var detector = sharpControl.DetectorType;
                if ((detector == DetectorType.AM) || (detector == DetectorType.NFM))
                {
                    sharpControl.SquelchEnabled = CheckBox1.Checked;
                    TrackBar1.Enabled = CheckBox1.Checked;

                    if (suppressText == false)
                    {
                        if (sharpControl.SquelchEnabled)
                        {
                            osdControl.WriteText("Squelch Enabled");
                        }
                        else
                        {
                            osdControl.WriteText("Squelch Disabled");
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Routes a Space release on the focused box to the click handler. The null event args are
        /// harmless because that handler never reads them.
        /// </summary>
        private void CheckBox1_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Space)
            {
                CheckBox1_MouseUp(sender, null);
            }
        }

        private void SquelchControl_ForeColorChanged(object sender, EventArgs e)
        {
            UpdateControls();
        }

        private void SquelchControl_BackColorChanged(object sender, EventArgs e)
        {
            UpdateControls();
        }

        private void TrackBar1_MouseEnter(object sender, EventArgs e)
        {
            toolTip1.SetToolTip(TrackBar1, "Squelch Level: " + TrackBar1.Value.ToString());
        }

        /// <summary>
        /// The slider's enabled state follows the box here and in CheckBox1_CheckedChanged, and
        /// whichever event fired last decides it.
        /// </summary>
        private void CheckBox1_EnabledChanged(object sender, EventArgs e)
        {
            TrackBar1.Enabled = CheckBox1.Enabled;
        }

        private void SharpControl_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "DetectorType":
                    SetMainValues();
                    break;

                case "SquelchThreshold":
                    try
                    {
                        // TrackBar.Value throws for values outside 0–100, and that exception is
                        // swallowed, leaving the slider unchanged. Setting Value from code does
                        // not raise Scroll, so this does not echo back to the host.
                        TrackBar1.Value = sharpControl.SquelchThreshold;
                        toolTip1.SetToolTip(TrackBar1, "Squelch Threshold: " + TrackBar1.Value.ToString());
                    }
                    catch (Exception)
                    {
                    }
                    
                    break;

                  
                case "StartRadio":
                    // Silences announcements during the resync. SetMainValues clears the flag
                    // again at its end.
                    suppressText = true;
                    SetMainValues();
                   
                    break;

                case "SquelchEnabled":
                    if (sharpControl.SquelchEnabled == true)
                    {
                        CheckBox1.Checked = true;
                    }
                    else
                    {
                        CheckBox1.Checked = false;
                    }
                    break;
            }

            

        }

        /// <summary>
        /// Rebuilds the control state from the host. For AM/NFM the box is enabled and the slider
        /// shows the threshold. For any other detector the box is disabled and unchecked and the
        /// slider is reset to 0. For example, switching to WFM greys squelch out even if the host
        /// still reports it enabled. suppressText is cleared only if nothing threw.
        /// </summary>
        private void SetMainValues()
        {
            try
            {
                if (sharpControl.SquelchEnabled == true)
                {
                    CheckBox1.Checked = true;
                }
                else
                {
                    CheckBox1.Checked = false;
                }
                if ((sharpControl.DetectorType == DetectorType.AM) || (sharpControl.DetectorType == DetectorType.NFM))
                {

                    CheckBox1.Enabled = true;
                    TrackBar1.Value = sharpControl.SquelchThreshold;
                    CheckBox1.Checked = sharpControl.SquelchEnabled;

                }
                else
                {
                    CheckBox1.Enabled = false;
                    CheckBox1.Checked = false;
                    TrackBar1.Value = 0;
                }

                suppressText = false;

            }
            catch (Exception)
            {
            }
        }

        private void SquelchControl_Load(object sender, EventArgs e)
        {
            // Label colours are set before values are mirrored. suppressText is cleared here as
            // well, so announcements start even if SetMainValues threw before its own reset.
            UpdateControls();
            SetMainValues();
            this.suppressText = false;

        }

        private void CheckBox1_CheckedChanged(object sender, EventArgs e)
        {
            TrackBar1.Enabled = CheckBox1.Checked;

        }

        private void TrackBar1_Scroll(object sender, EventArgs e)
        {
            // A disabled slider never writes to the host.
            if (!TrackBar1.Enabled)
            {
                return;
            }
            try

            {

                var detector = sharpControl.DetectorType;
                // Scroll is raised by user interaction, so this is the path by which the slider
                // sets SquelchThreshold.
                if ((detector == DetectorType.AM) || (detector == DetectorType.NFM))
                {

                    sharpControl.SquelchThreshold = TrackBar1.Value;
                    toolTip1.SetToolTip(TrackBar1, "Squelch Threshold: " + TrackBar1.Value.ToString());

                    if (suppressText == false)
                    {
                        osdControl.WriteText("Squelch Threshold: " + sharpControl.SquelchThreshold.ToString());
                    }
                }
            }

            catch (Exception)
            {

            }

           

        }

        /// <summary>
        /// Labels turn white only when every colour channel of the background is at most 100. For
        /// example, (40, 40, 40) gives white text, while (40, 40, 180) gives black.
        /// </summary>
        private void UpdateControls()
        {
            if (this.BackColor.R <= 100)
            {
                if (this.BackColor.G <= 100)
                {
                    if (this.BackColor.B <= 100)
                    {
                        label2.ForeColor = Color.White;
                        label1.ForeColor = Color.White;

                        return;
                    }

                }
            }


            label2.ForeColor = Color.Black;
            label1.ForeColor = Color.Black;


        }

        /// <summary>
        /// Clicking the label flips the checkbox only while the box is enabled, which SetMainValues
        /// allows only for AM/NFM.
        /// </summary>
        private void Label2_Click(object sender, EventArgs e)
        {
            if (CheckBox1.Enabled == true)
            {
                if (CheckBox1.Checked == true)
                {
                    CheckBox1.Checked = false;
                }
                else
                {
                    CheckBox1.Checked = true;
                }
            }
        }

        private void CheckBox1_CheckedChanged_1(object sender, EventArgs e)
        {

        }
    }
}
