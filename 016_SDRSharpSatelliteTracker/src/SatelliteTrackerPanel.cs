/*
 * Lets the user pick a tracking program, connect to it and, while Enable is checked, poll it on a
 * timer to show the latest satellite data and retune the radio. The combo box creates the tracker,
 * the button toggles its connection, and each timer tick reads whatever satellite the tracker last
 * parsed. Nothing is tuned until a tracker exists, has delivered a satellite, and the radio is
 * playing.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using SDRSharp.Common;

namespace SDRSharp.SatelliteTracker
{
    [Description("Satellite Tracker Panel"), Category("SDRSharp"), DesignTimeVisible(true)]
    public partial class SatelliteTrackerPanel : UserControl
    {
        public SatelliteTrackerPanel(ISharpControl control)
        {
            InitializeComponent();
            _controlInterface = control;
        }
    

        /// <summary>
        /// Only the Orbitron entry creates a tracker; any other entry just disables the Connect
        /// button.
        /// </summary>
        private void trackerAppCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            string selected = trackerAppCombo.SelectedItem.ToString();
            if (selected.Equals("Orbitron"))
            {
                _tracker = new Orbitron();
                connectBtn.Enabled = true;
            }
            else
            {
                connectBtn.Enabled = false;
            }
        }

        /// <summary>
        /// Toggles the connection from the tracker's own state and labels the button with the
        /// action the next click will take.
        /// </summary>
        private void connectBtn_Click(object sender, EventArgs e)
        {
            if (_tracker != null)
            {
                if (!_tracker.IsConnected())
                {
                    _tracker.Connect();
                    connectBtn.Text = "Disconnect"; ;
                }
                else if (_tracker.IsConnected())
                {
                    _tracker.Disconnect();
                    connectBtn.Text = "Connect";
                }
                
            }
        }

        /// <summary>
        /// Example: with RFBandwidth 2,400,000 Hz the limit is 800,000 Hz; center 137,000,000 and
        /// target 137,900,000 differ by 900,000, so the center moves to 137,850,000. Within the
        /// limit, only the tuned frequency changes.
        /// </summary>
        private void tuneToFrequency(Satellite sat)
        {
            if (_controlInterface.IsPlaying)
            {
                // Center tune on signal of interest - 50khz so that we can see a little band edge on display
                if (Math.Abs(_controlInterface.CenterFrequency - sat.DownlinkCorrectedHz)> (_controlInterface.RFBandwidth/3))
                {
                    _controlInterface.CenterFrequency = sat.DownlinkCorrectedHz - 50000;

                }
                _controlInterface.Frequency = sat.DownlinkCorrectedHz;
            }
        }

        /// <summary>
        /// Runs only while the checkbox keeps the timer enabled; a null satellite, meaning nothing
        /// was received or it could not be parsed, leaves the display unchanged.
        /// </summary>
        private void updateTimer_Tick(object sender, EventArgs e)
        {
            if (_tracker != null)
            {
                Satellite sat = _tracker.GetCurrentSatellite();
                if (sat != null)
                {
                    nameTxt.Text = sat.Name;
                    elevationTxt.Text = sat.Elevation.ToString();
                    azimuthTxt.Text = sat.Azimuth.ToString();
                    correctedFrequencyTxt.Text = sat.DownlinkCorrectedHz.ToString();
                    rawResponseTxt.Text = sat.RawData;
                    // manages initial tuning in on play
                    if (sat.DownlinkCorrectedHz != _controlInterface.Frequency)
                    {
                        tuneToFrequency(sat);
                    }
                }

            }
        }

        private void satelliteTrackerEnabled_CheckedChanged(object sender, EventArgs e)
        {
            updateTimer.Enabled = satelliteTrackerEnabled.Checked;
        }
    }
}
