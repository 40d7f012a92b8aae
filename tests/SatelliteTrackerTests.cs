/*
 * Joins the satellite tracker plug-in to a started host control and feeds it from a TrackerRig
 * that serves one satellite's name, downlink, azimuth and elevation as text. Connect chooses the
 * tracker, connects and enables the panel. The tests check when connecting is allowed, how the raw
 * text is parsed into labels, and how the host is retuned. Dispose stops the rig, then unticks
 * Enable and closes the plug-in, but only for tests that joined one.
 */
using System;
using System.Windows.Forms;
using SDRSharp.Host;
using SDRSharp.SatelliteTracker;
using Xunit;

namespace SDRSharp.Tests
{
    /// <summary>
    /// 016 Satellite Tracker joined to the host's control, reading the tracker stand-in as
    /// Orbitron: choosing it, connecting and disconnecting, the parsed data shown, and the host
    /// retuned to the downlink.
    /// </summary>
    public class SatelliteTrackerTests : IDisposable
    {
        /// <summary>
        /// The rig starts with NOAA 19 at 137 100 000 Hz, azimuth 123.4 and elevation 12.3, which
        /// the parsing test reads back.
        /// </summary>
        private readonly TrackerRig _tracker = new TrackerRig("Orbitron", "Tracking", "NOAA 19", 137100000, 123.4, 12.3);
        private SatelliteTrackerPlugin _plugin;

        public void Dispose()
        {
            _tracker.Dispose();
            if (_plugin != null)
            {
                Find<CheckBox>("satelliteTrackerEnabled").Checked = false;
                _plugin.Close();
            }
        }

        private SatelliteTrackerPanel Join(SharpControl control)
        {
            _plugin = new SatelliteTrackerPlugin();
            _plugin.Initialize(control);
            return (SatelliteTrackerPanel)_plugin.Gui;
        }

        private T Find<T>(string name) where T : Control
        {
            return TrackerRig.Find<T>(_plugin.Gui, name);
        }

        /// <summary>
        /// Chooses Orbitron, connects, and shows the panel's values (Enable).
        /// </summary>
        private void Connect()
        {
            Find<ComboBox>("trackerAppCombo").SelectedItem = "Orbitron";
            Find<Button>("connectBtn").PerformClick();
            // Enable is what lets the received values be shown and applied to the host.
            Find<CheckBox>("satelliteTrackerEnabled").Checked = true;
        }

        [Fact]
        public void ChoosingOrbitronAllowsConnectingAndTheButtonConnectsAndDisconnects()
        {
            Join(HostTests.StartedControl(out _));
            var connect = Find<Button>("connectBtn");
            var combo = Find<ComboBox>("trackerAppCombo");
            // Connecting is allowed only while a tracker is chosen, and choosing "Select One"
            // disallows it again.
            Assert.False(connect.Enabled);
            combo.SelectedItem = "Orbitron";
            Assert.True(connect.Enabled);
            combo.SelectedItem = "Select One";
            Assert.False(connect.Enabled);

            Connect();
            Assert.Equal("Disconnect", connect.Text);
            TrackerRig.Pump(() => Find<Label>("nameTxt").Text == "NOAA 19", "the satellite");

            connect.PerformClick();
            Assert.Equal("Connect", connect.Text);
            // The values change while disconnected, so the ISS must appear only after the next
            // connect.
            _tracker.Set("ISS", 145800000, 200, 30);
            connect.PerformClick();
            Assert.Equal("Disconnect", connect.Text);
            TrackerRig.Pump(() => Find<Label>("nameTxt").Text == "ISS", "the satellite after connecting again");
        }

        [Fact]
        public void ShowsTheTrackersSatelliteParsedFromItsText()
        {
            Join(HostTests.StartedControl(out _));
            Connect();

            TrackerRig.Pump(() => Find<Label>("nameTxt").Text == "NOAA 19", "the satellite");
            Assert.Equal("123.4", Find<Label>("azimuthTxt").Text);
            Assert.Equal("12.3", Find<Label>("elevationTxt").Text);
            Assert.Equal("137100000", Find<Label>("correctedFrequencyTxt").Text);
            // The raw line carries SN for the quoted name, AZ, EL and DN for the downlink in Hz,
            // each parsed into its own label.
            Assert.Equal("SN\"NOAA 19\" AZ123.4 EL12.3 DN137100000", Find<TextBox>("rawResponseTxt").Text);
        }

        [Fact]
        public void RetunesTheHostToTheDownlinkWhilePlayingMovingTheCentreOnlyWhenFarFromIt()
        {
            var control = HostTests.StartedControl(out var source);
            // A 2.4 MS/s span lets small Doppler steps stay inside the displayed band.
            source.Samplerate = 2400000;
            Join(control);
            _tracker.Set("ISS", 145800000, 200, 30);
            Connect();
            TrackerRig.Pump(() => Find<Label>("nameTxt").Text == "ISS", "the satellite");
            // Connected but not playing: the host stays at 100 MHz.
            Assert.Equal(100000000, control.Frequency);

            control.StartRadio();
            TrackerRig.Pump(() => control.Frequency == 145800000, "the downlink on the host");
            // Once playing, the downlink is tuned and the centre is placed at 145 750 000 Hz, 50
            // kHz below it.
            Assert.Equal(145750000, control.CenterFrequency);

            _tracker.Set("ISS", 145803500, 201, 31);
            TrackerRig.Pump(() => control.Frequency == 145803500, "the Doppler-shifted downlink on the host");
            // A 3.5 kHz Doppler shift moves only the tuned frequency, because the new downlink is
            // still near the centre.
            Assert.Equal(145750000, control.CenterFrequency);
            control.StopRadio();
        }
    }
}
