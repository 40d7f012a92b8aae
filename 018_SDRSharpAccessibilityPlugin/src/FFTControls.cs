/*
 * Keeps the host's FFT display settings (zoom, peak marking and time markers) in sync with a track
 * bar and two check boxes, in both directions. User changes are written to ISharpControl and
 * announced through the OSD engine. Host PropertyChanged notifications write the new values back
 * into the controls. The suppressText flag keeps syncing during construction, Load and radio start
 * from being announced; SetInitialValues clears it once syncing is done. Text colors follow the
 * background brightness.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SDRSharp.Common;

namespace SDRSharp.AccessibilityPlugin
{
    public partial class FFTControls : UserControl
    {
        private readonly ISharpControl sharpControl;
        private readonly OSDEngine osdControl;
        /// <summary>
        /// While true, the change handlers still update the host but say nothing; CheckedChanged
        /// also fires when Checked is set from code.
        /// </summary>
        private bool suppressText;

        public FFTControls(ISharpControl control, OSDEngine osd)
        {
            // Starts true so nothing is spoken until SetInitialValues runs from Load.
            suppressText = true;
            InitializeComponent();

            sharpControl = control;
            osdControl = osd;

            // Replaces the designer's minimum of 10 and widens the zoom range to 0..60.
            trackBar1.Minimum = 0;
            trackBar1.Maximum = 60;

            sharpControl.PropertyChanged += SharpControl_PropertyChanged;
        }

        private void SharpControl_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Zoom":
                    // A zoom outside 0..60 makes the TrackBar setter throw; it is swallowed and
                    // the slider keeps its old position.
                    try
                    {
                        trackBar1.Value = sharpControl.Zoom;
                    }
                    catch (Exception)
                    {
                    }
                    break;

                case "StartRadio":
                    try
                    {
                        // Silences the re-sync after a radio start; SetInitialValues clears the
                        // flag on success, and the catch clears it if syncing fails.
                        suppressText = true;
                        SetInitialValues();
                    }
                    catch (Exception)
                    {
                        suppressText = false;
                    }
                    break;

                case "MarkPeaks":
                    try
                    {
                        checkBox2.Checked = sharpControl.MarkPeaks;
                    }
                    catch (Exception)
                    {
                    }
                    break;

                case "UseTimeMarkers":
                    try
                    {
                        checkBox1.Checked = sharpControl.UseTimeMarkers;
                    }
                    catch (Exception)
                    {
                    }
                    break;
            }
        }

        private void FFTControls_Load(object sender, EventArgs e)
        {
            trackBar1.Value = sharpControl.Zoom;
            toolTip1.SetToolTip(trackBar1, "Zoom Level: " + trackBar1.Value.ToString());

            // Subscribes, then applies the colors once so they match the current background.
            BackColorChanged += FFTControls_BackColorChanged;
            UpdateControls();

            SetInitialValues();
        }

        private void FFTControls_BackColorChanged(object sender, EventArgs e)
        {
            UpdateControls();
        }

        private void TrackBar1_Scroll(object sender, EventArgs e)
        {
            try
            {
                // Scroll fires only on user interaction, not when Value is set in code, so zoom
                // values coming from the host are not written back or announced.
                sharpControl.Zoom = trackBar1.Value;
                toolTip1.SetToolTip(trackBar1, "Zoom Level: " + trackBar1.Value.ToString());

                if (!suppressText)
                {
                    osdControl.WriteText("Zoom Level: " + sharpControl.Zoom.ToString());
                }
            }
            catch (Exception)
            {
            }
        }

        private void CheckBox1_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                sharpControl.UseTimeMarkers = checkBox1.Checked;

                if (!suppressText)
                {
                    if (sharpControl.UseTimeMarkers)
                    {
                        osdControl.WriteText("Time Markers On");
                    }
                    else
                    {
                        osdControl.WriteText("Time Markers Off");
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private void CheckBox2_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                sharpControl.MarkPeaks = checkBox2.Checked;

                if (!suppressText)
                {
                    if (sharpControl.MarkPeaks)
                    {
                        osdControl.WriteText("Mark Peaks On");
                    }
                    else
                    {
                        osdControl.WriteText("Mark Peaks Off");
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private void UpdateControls()
        {
            // Light text is used only when all three channels are at most 100. For example,
            // (30,30,30) gives white, while (120,40,40) gives black because R exceeds 100.
            if (BackColor.R <= 100 && BackColor.G <= 100 && BackColor.B <= 100)
            {
                label1.ForeColor = Color.White;
                checkBox1.ForeColor = Color.White;
                checkBox2.ForeColor = Color.White;
            }
            else
            {
                label1.ForeColor = Color.Black;
                checkBox1.ForeColor = Color.Black;
                checkBox2.ForeColor = Color.Black;
            }
        }

        /// <summary>
        /// Setting Checked here fires CheckedChanged, which writes the same values back to the host
        /// while suppressText is still true. The flag must therefore be cleared last.
        /// </summary>
        private void SetInitialValues()
        {
            trackBar1.Value = sharpControl.Zoom;
            checkBox2.Checked = sharpControl.MarkPeaks;
            checkBox1.Checked = sharpControl.UseTimeMarkers;

            suppressText = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                // Detaches from the host so it stops calling into a disposed control.
                sharpControl.PropertyChanged -= SharpControl_PropertyChanged;
                components.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
