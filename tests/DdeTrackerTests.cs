/*
 * Runs the DDE tracking plug-in end to end against a separate tracker process. TrackerRig starts
 * that process under mono and tells it which satellite to report through a text file that is
 * swapped in whole. It also pumps the WinForms message loop until a condition holds, or fails the
 * test on timeout. DdeTrackerTests writes the tracker settings and clears the schedule file before
 * each test, joins the plug-in to a started host control, and then waits on the panel's labels,
 * the host's tuning or the PluginsCom bus. Disposal turns the scheduler off, stops every tracker
 * and pumps until the panel shows the disconnection, and only then closes the plug-in.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using SDRSharp.DDETracker;
using SDRSharp.Host;
using SDRSharp.PluginsCom;
using SDRSharp.Radio;
using Xunit;

namespace SDRSharp.Tests
{
    /// <summary>
    /// The tracker stand-in (bin/DdeTracker.exe) serving one service and topic on 127.0.0.1
    /// through the NDde stand-in, sending the satellite the test sets (through its file) every
    /// 0.1 s. The tests' DDE services are named in a folder of their own.
    /// </summary>
    internal sealed class TrackerRig : IDisposable
    {
        /// <summary>
        /// GetFullPath resolves the two ".." steps, so the path quoted to mono is absolute whatever
        /// the working directory.
        /// </summary>
        private static readonly string TrackerPath = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "bin", "DdeTracker.exe"));
        private static readonly string ServiceFolder = Path.Combine(Path.GetTempPath(), "ndde-loopback-tests");

        private readonly string _service;
        private readonly string _topic;
        /// <summary>
        /// GetTempFileName creates an empty file, so each rig owns a distinct satellite file.
        /// </summary>
        private readonly string _file = Path.GetTempFileName();
        private Process _process;

        static TrackerRig()
        {
            // Set in the static constructor, so it is in place before the first rig starts a
            // process; processes started later inherit it.
            Environment.SetEnvironmentVariable("NDDE_LOOPBACK_DIR", ServiceFolder);
        }

        public TrackerRig(string service, string topic, string name, long downlink, double azimuth, double elevation)
        {
            _service = service;
            _topic = topic;
            // The first line is written before Start, so the tracker finds a satellite at its
            // first step.
            Set(name, downlink, azimuth, elevation);
            Start();
        }

        /// <summary>
        /// The satellite the tracker sends from its next step on.
        /// </summary>
        public void Set(string name, long downlink, double azimuth, double elevation)
        {
            var next = _file + ".next";
            // Invariant culture keeps the decimal point whatever the machine's locale, e.g. "NOAA
            // 19;145800000;123.4;12.3" followed by a newline.
            File.WriteAllText(next, string.Format(CultureInfo.InvariantCulture, "{0};{1};{2};{3}\n", name, downlink, azimuth, elevation));
            // The whole line goes into a side file first, so a reader never picks up a
            // half-written line. File.Move throws when the target exists, hence the Delete before
            // it.
            File.Delete(_file);
            File.Move(next, _file);
        }

        public void Start()
        {
            var started = new ManualResetEventSlim();
            _process = new Process
            {
                StartInfo = new ProcessStartInfo("mono", string.Format("\"{0}\" --service {1} --topic {2} --interval 100 --file \"{3}\"", TrackerPath, _service, _topic, _file))
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                },
            };
            // Output lines arrive on a pool thread, hence the event object; e.Data is null once
            // the stream ends.
            _process.OutputDataReceived += (s, e) =>
            {
                if (e.Data != null && e.Data.StartsWith("serving"))
                {
                    started.Set();
                }
            };
            _process.Start();
            // Must follow Start; without it no OutputDataReceived events are raised.
            _process.BeginOutputReadLine();
            // Blocks up to 10 s for the "serving" line, so callers can rely on the service
            // existing once Start returns.
            Assert.True(started.Wait(10000), "the tracker stand-in did not start");
        }

        /// <summary>
        /// Ends the tracker as a closed program ends: its conversations end from its side.
        /// </summary>
        public void Stop()
        {
            // Makes Stop callable twice: the test's Dispose stops every tracker, and each rig's
            // own Dispose stops it again.
            if (_process == null)
            {
                return;
            }
            // WaitForExit after Kill ensures the process is gone before its port file is removed.
            _process.Kill();
            _process.WaitForExit();
            _process.Dispose();
            _process = null;
            // Kill ends the process without its own shutdown, so the file named after the
            // lower-cased service, e.g. orbitron.port, is removed here.
            File.Delete(Path.Combine(ServiceFolder, _service.ToLowerInvariant() + ".port"));
        }

        public void Dispose()
        {
            Stop();
            // The satellite file is removed only after the process reading it has ended.
            File.Delete(_file);
        }

        /// <summary>
        /// Runs the panel's thread (its timers, and the DDE events it is handed) until the
        /// condition holds.
        /// </summary>
        public static void Pump(Func<bool> condition, string what, int timeout = 5000)
        {
            var clock = Stopwatch.StartNew();
            // The condition is tested first, so the loop returns at once when it already holds.
            // DoEvents runs queued messages on this thread, which is the panel's: its Forms timers
            // and the Invoke'd DDE events.
            while (!condition())
            {
                // The timeout is checked before each pumping round, so a condition that never
                // holds fails after about timeout milliseconds and names what was awaited.
                Assert.True(clock.ElapsedMilliseconds < timeout, "timed out waiting for " + what);
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            // Searches all nested children; Single throws when the name matches no control or
            // several.
            return (T)parent.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// Opens a dialog by the click and hands it to the action once it shows; the dialog is
        /// closed after it.
        /// </summary>
        public static void InDialog<T>(Action click, Action<T> action) where T : Form
        {
            ExceptionDispatchInfo error = null;
            // A Forms timer ticks only while this thread pumps messages. While click opens a
            // dialog modally, the dialog's own loop does that pumping, so the tick finds the
            // dialog from inside click.
            using (var timer = new System.Windows.Forms.Timer { Interval = 20 })
            {
                timer.Tick += (s, e) =>
                {
                    var dialog = Application.OpenForms.OfType<T>().FirstOrDefault(d => d.Visible);
                    if (dialog == null)
                    {
                        return;
                    }
                    // Stopped before the action runs, because an action that pumps itself (the
                    // editor test calls Pump) would otherwise re-enter this tick and run the
                    // action a second time.
                    timer.Stop();
                    try
                    {
                        action(dialog);
                    }
                    catch (Exception ex)
                    {
                        // An exception thrown from a tick would go to WinForms' thread-exception
                        // handling, not to the test. It is captured here and rethrown with its
                        // original stack once the dialog has closed.
                        error = ExceptionDispatchInfo.Capture(ex);
                    }
                    // Closed even when the action fails, so the modal call inside click returns
                    // and the test does not hang.
                    dialog.Close();
                };
                timer.Start();
                click();
            }
            error?.Throw();
        }
    }

    /// <summary>
    /// 010 Tracking DDE Client joined to the host's control, reading the tracker stand-in:
    /// connection and display, Doppler tuning, the scheduler's rise and set commands on the
    /// PluginsCom bus, its editor, the DDE options and the kept settings.
    /// </summary>
    public class DdeTrackerTests : IDisposable
    {
        /// <summary>
        /// Lies beside the test executable; deleted before and after each test, so no schedule
        /// carries over from one test to the next.
        /// </summary>
        private static readonly string ScheduleFile = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "DDESchedule.xml");

        private readonly List<TrackerRig> _trackers = new List<TrackerRig>();
        private DdeTrackingPlugin _plugin;
        private Form _window;

        public DdeTrackerTests()
        {
            // xUnit makes a new instance per test, so every test starts with Orbitron selected,
            // both trackers' names, topics and items stored, the scheduler on and a minimum
            // elevation of 5°.
            Utils.SaveSetting("DDESelectedTracker", "Orbitron");
            Utils.SaveSetting("DDEOrbitronName", "Orbitron");
            Utils.SaveSetting("DDEOrbitronTopic", "Tracking");
            Utils.SaveSetting("DDEOrbitronItem", "TrackingData");
            Utils.SaveSetting("DDEWXTrackName", "WxTrack");
            Utils.SaveSetting("DDEWXTrackTopic", "Tracking");
            Utils.SaveSetting("DDEWXTrackItem", "Tracking");
            Utils.SaveSetting("DDESchedulerEnable", true);
            Utils.SaveSetting("DDEMinElevation", 5);
            File.Delete(ScheduleFile);
        }

        public void Dispose()
        {
            if (_plugin != null)
            {
                // No more connecting; the trackers' end reaches the panel while its thread runs.
                Find<CheckBox>("shedulerEnableCheckBox").Checked = false;
                // Stop, not Dispose, so the plug-in still sees each tracker's end as its
                // conversation closing.
                _trackers.ForEach(t => t.Stop());
                // The panel must reach "not connected" before Close, so the disconnection is
                // handled while the plug-in is still open.
                TrackerRig.Pump(() => Find<GroupBox>("trackerGroupBox").Text.EndsWith("not connected"), "the end of the conversation");
                _plugin.Close();
            }
            // Only the options test creates a window.
            _window?.Dispose();
            // Each rig's Stop already ran above when a plug-in was joined, so this only deletes
            // the satellite files.
            _trackers.ForEach(t => t.Dispose());
            File.Delete(ScheduleFile);
        }

        private TrackerRig Tracker(string service, string name, long downlink, double azimuth, double elevation)
        {
            var tracker = new TrackerRig(service, "Tracking", name, downlink, azimuth, elevation);
            _trackers.Add(tracker);
            return tracker;
        }

        private static void Schedule(params SchedulerEntry[] entries)
        {
            // Written where the plug-in reads its schedule; the editor test reads the same store
            // back through ReadStoredSettings.
            new SettingsPersister().PersistStoredSettings(entries.ToList());
        }

        private static SchedulerEntry Entry(string name, string[] on, string[] off)
        {
            return new SchedulerEntry { SatName = name, OnCommands = on.ToList(), OffComands = off.ToList() };
        }

        /// <summary>
        /// The plug-in as the host joins it, its panel's window made (DDE events reach it through
        /// Invoke). Its watchdog looks for the tracker every 0.2 s instead of 5 s, to keep the
        /// tests short.
        /// </summary>
        private DdeTrackingPanel Join(SharpControl control)
        {
            _plugin = new DdeTrackingPlugin();
            // Initialize comes before Gui is read, so the panel is built against this control.
            _plugin.Initialize(control);
            var panel = (DdeTrackingPanel)_plugin.Gui;
            // Creating the handle lets DDE events reach the panel through Invoke, which needs one
            // even when the panel is not shown.
            panel.CreateControl();
            // Read by reflection from the private field _watchDogTimer; if that field is renamed,
            // GetValue's null result breaks the cast chain here.
            var watchdog = (System.Timers.Timer)typeof(DdeTrackingPanel).GetField("_watchDogTimer", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(panel);
            watchdog.Interval = 200;
            return panel;
        }

        private T Find<T>(string name) where T : Control
        {
            // Reads _plugin at each call, so after a second Join it searches the new panel.
            return TrackerRig.Find<T>(_plugin.Gui, name);
        }

        private void WaitForElevation(string elevation)
        {
            // Exact text match, e.g. "2" waits for "2°", so the value must be written as the label
            // shows it.
            TrackerRig.Pump(() => Find<Label>("eleValueLbl").Text == elevation + "°", "elevation " + elevation);
        }

        [Fact]
        public void ConnectsToTheChosenTrackerShowsItsValuesAndConnectsAgainAfterItCloses()
        {
            // The test source is not needed here, so it is discarded.
            var control = HostTests.StartedControl(out _);
            var tracker = Tracker("Orbitron", "NOAA 19", 145800000, 123.4, 12.3);
            Join(control);

            TrackerRig.Pump(() => Find<GroupBox>("trackerGroupBox").Text == "Orbitron connected", "the connection");
            // The tracker sends "NOAA 19", and the test expects the panel to show it without the
            // space.
            TrackerRig.Pump(() => Find<Label>("nameValueLbl").Text == "NOAA19", "the satellite");
            Assert.Equal("123.4°", Find<Label>("aziValueLbl").Text);
            Assert.Equal("12.3°", Find<Label>("eleValueLbl").Text);
            Assert.Equal("145800000 Hz", Find<Label>("frequencyValueLbl").Text);

            tracker.Stop();
            TrackerRig.Pump(() => Find<GroupBox>("trackerGroupBox").Text == "Orbitron not connected", "the disconnection");
            // The test expects the shown values to reset once the conversation ends.
            Assert.Equal("None", Find<Label>("nameValueLbl").Text);
            Assert.Equal("0 Hz", Find<Label>("frequencyValueLbl").Text);

            // Set before Start, so the restarted tracker reports ISS from its first step.
            tracker.Set("ISS", 145801500, 200.5, 30.1);
            tracker.Start();
            TrackerRig.Pump(() => Find<GroupBox>("trackerGroupBox").Text == "Orbitron connected", "the connection after the tracker's restart");
            TrackerRig.Pump(() => Find<Label>("nameValueLbl").Text == "ISS", "the satellite after the tracker's restart");
            Assert.Equal("145801500 Hz", Find<Label>("frequencyValueLbl").Text);
        }

        [Fact]
        public void DopplerTuningFollowsTheDownlinkOfTheActiveSatelliteOnly()
        {
            var control = HostTests.StartedControl(out _);
            // The entry is named without a space, matching the name the panel shows for "NOAA 19".
            Schedule(Entry("NOAA19", new[] { "radio_tracking_frequency_On" }, new string[0]));
            var tracker = Tracker("Orbitron", "NOAA 19", 145800000, 123.4, 12.3);
            Join(control);

            TrackerRig.Pump(() => control.Frequency == 145800000, "the downlink on the host");
            // 3500 Hz below the first downlink, so the host must retune rather than keep its first
            // value.
            tracker.Set("NOAA 19", 145796500, 124.0, 13.0);
            TrackerRig.Pump(() => control.Frequency == 145796500, "the Doppler-shifted downlink on the host");

            // Set (below the minimal elevation): tuning stops with the satellite.
            tracker.Set("NOAA 19", 145790000, 150.0, 2.0);
            // Waiting for two readings below the 5° minimum ensures the panel has handled both
            // before the check. The host must stay at 145796500 rather than follow 145790000 or
            // 145789000.
            WaitForElevation("2");
            tracker.Set("NOAA 19", 145789000, 151.0, 1.0);
            WaitForElevation("1");
            Assert.Equal(145796500, control.Frequency);
        }

        [Fact]
        public void TheSchedulerSendsRiseAndSetCommandsOnTheBusAroundTheMinimalElevation()
        {
            var control = HostTests.StartedControl(out _);
            Schedule(Entry("NOAA19", new[] { "test_rise", "test_record" }, new[] { "test_set" }));
            var bus = new List<string>();
            // Only commands starting with "test_" are kept, so other traffic on the bus does not
            // disturb the counts.
            var listener = new PluginsComProxy(command =>
            {
                if (command.StartsWith("test_"))
                {
                    bus.Add(command);
                }
            });
            // Starts at 3°, below the 5° minimum, so nothing may rise at first.
            var tracker = Tracker("Orbitron", "NOAA 19", 137100000, 10, 3);
            var panel = Join(control);

            WaitForElevation("3");
            tracker.Set("NOAA 19", 137100000, 10, 5);
            // Exactly at the minimum still counts as below: the bus stays empty at 5°.
            WaitForElevation("5");
            Assert.Empty(bus);

            tracker.Set("NOAA 19", 137100000, 10, 5.5);
            // At 5.5°, above the minimum, both on-commands are sent in their listed order.
            TrackerRig.Pump(() => bus.Count == 2, "the rise commands");
            Assert.Equal(new[] { "test_rise", "test_record" }, bus);
            Assert.True(Find<Label>("activeLabel").Visible);
            Assert.Equal("Active NOAA19", Find<Label>("activeLabel").Text);

            tracker.Set("NOAA 19", 137100000, 10, 5);
            // Falling back to 5° sends the single off-command, making three in all.
            TrackerRig.Pump(() => bus.Count == 3, "the set command");
            Assert.Equal("test_set", bus[2]);

            // Another satellite in view ends the active one; one not in the schedule starts nothing.
            tracker.Set("NOAA 19", 137100000, 10, 20);
            // The rise at 20° adds two more, making five.
            TrackerRig.Pump(() => bus.Count == 5, "the rise commands again");
            tracker.Set("METEOR M2", 137900000, 90, 40);
            // METEOR M2 is not in the schedule: NOAA19 gets its set command (the sixth), and
            // nothing rises.
            TrackerRig.Pump(() => bus.Count == 6, "the set command for the other satellite");
            Assert.Equal("test_set", bus[5]);
            // The 40° reading shows the panel has handled the new satellite, so the count of six
            // is final.
            WaitForElevation("40");
            TrackerRig.Pump(() => !Find<Label>("activeLabel").Visible, "no active satellite");
            Assert.Equal(6, bus.Count);
            // Keeps the listener reachable until here; otherwise the collector could reclaim it
            // once its last use has passed.
            GC.KeepAlive(listener);
        }

        [Fact]
        public void RadioCommandsOnTheBusSetTheHost()
        {
            var control = HostTests.StartedControl(out var source);
            // At 2.4 MHz the span is ±1.2 MHz around the center, which holds 137.1 MHz, 100 kHz
            // off 137 MHz.
            source.Samplerate = 2400000;
            Utils.SaveSetting("DDESchedulerEnable", false);
            Join(control);
            // The handler ignores everything; this proxy only sends.
            var bus = new PluginsComProxy(command => { });

            bus.SetCommand("radio_center_frequency_Hz<137000000>");
            bus.SetCommand("radio_frequency_Hz<137100000>");
            bus.SetCommand("radio_modulation_type<wfm>");
            bus.SetCommand("radio_bandwidth_Hz<40000>");
            bus.SetCommand("radio_squelch_On");
            // The test expects 150 to come back as 100, and -5 below as 0, so the threshold is
            // held within 0..100.
            bus.SetCommand("radio_squelch_threshold<150>");
            bus.SetCommand("radio_Start");

            // The asserts follow with no pumping, so each command must take effect before
            // SetCommand returns.
            Assert.Equal(137000000, control.CenterFrequency);
            Assert.Equal(137100000, control.Frequency);
            Assert.Equal(DetectorType.WFM, control.DetectorType);
            Assert.Equal(40000, control.FilterBandwidth);
            Assert.True(control.SquelchEnabled);
            Assert.Equal(100, control.SquelchThreshold);
            Assert.True(control.IsPlaying);

            bus.SetCommand("radio_squelch_threshold<-5>");
            bus.SetCommand("radio_squelch_Off");
            bus.SetCommand("radio_Stop");
            Assert.Equal(0, control.SquelchThreshold);
            Assert.False(control.SquelchEnabled);
            Assert.False(control.IsPlaying);
        }

        [Fact]
        public void TheSchedulerEditorKeepsItsSatellitesAndCommandsInTheScheduleFile()
        {
            var control = HostTests.StartedControl(out _);
            Schedule(Entry("OLD", new[] { "test_old" }, new string[0]));
            Join(control);

            // Opened from the panel's button, spelled "sheduler" as the control is named.
            TrackerRig.InDialog<Scheduler>(() => Find<Button>("shedulerConfigButton").PerformClick(), dialog =>
            {
                var satellites = TrackerRig.Find<ListBox>(dialog, "satelliteListBox");
                Assert.Equal(new object[] { "OLD" }, satellites.Items.Cast<object>());
                Assert.Equal(new[] { "test_old" }, TrackerRig.Find<TextBox>(dialog, "onCommandsTextBox").Lines);
                var available = TrackerRig.Find<ListBox>(dialog, "availableListBox");
                // Commands that take a value are listed with empty angle brackets.
                Assert.Contains("radio_frequency_Hz<>", available.Items.Cast<string>());
                Assert.Contains("radio_Start", available.Items.Cast<string>());

                // OLD is the only entry, so a delete leaves the satellite list empty.
                TrackerRig.Find<Button>(dialog, "deleteButton").PerformClick();
                Assert.Empty(satellites.Items);
                TrackerRig.Find<Button>(dialog, "addSatelliteButton").PerformClick();
                TrackerRig.Find<TextBox>(dialog, "newSatNameTextBox").Text = "NOAA19";
                available.SelectedItem = "radio_Start";
                // The add button becomes enabled only after the selection is handled, hence the
                // pumping inside the dialog.
                TrackerRig.Pump(() => TrackerRig.Find<Button>(dialog, "satOnCommandAddButton").Enabled, "the add buttons");
                TrackerRig.Find<Button>(dialog, "satOnCommandAddButton").PerformClick();
                available.SelectedItem = "radio_Stop";
                TrackerRig.Find<Button>(dialog, "satOffCommandAddButton").PerformClick();
                // The stored on-commands expect this text on its own line after radio_Start.
                TrackerRig.Find<TextBox>(dialog, "onCommandsTextBox").AppendText("radio_frequency_Hz<137100000>");
            });

            // Read after the dialog closed: exactly one entry must remain, the new one, with OLD
            // gone.
            var stored = new SettingsPersister().ReadStoredSettings().Single();
            Assert.Equal("NOAA19", stored.SatName);
            Assert.Equal(new[] { "radio_Start", "radio_frequency_Hz<137100000>" }, stored.OnCommands);
            Assert.Equal("radio_Stop", stored.OffComands[0]);
        }

        [Fact]
        public void TheOptionsDialogChoosesTheTrackerTheClientConnectsToAndKeepsTheChoice()
        {
            var control = HostTests.StartedControl(out _);
            // Only a WxTrack service runs, so with Orbitron selected the panel must stay
            // unconnected at first.
            Tracker("WxTrack", "NOAA 18", 137912500, 45.6, 7.8);
            _window = new Form();
            // A shown owner window lets the test check that closing the dialog enables it again.
            _window.Controls.Add(Join(control));
            _window.Show();
            TrackerRig.Pump(() => Find<GroupBox>("trackerGroupBox").Text == "Orbitron not connected", "the panel's state");

            TrackerRig.InDialog<DdeTrackingConfigForm>(() => Find<Button>("optionBtn").PerformClick(), dialog =>
            {
                Assert.Equal("Orbitron", TrackerRig.Find<TextBox>(dialog, "appNameTb").Text);
                Assert.Equal("TrackingData", TrackerRig.Find<TextBox>(dialog, "itemTb").Text);
                // The fields refill from the settings written in the constructor, WxTrack's item
                // being "Tracking".
                TrackerRig.Find<RadioButton>(dialog, "wxTrackRadioBtn").PerformClick();
                Assert.Equal("WxTrack", TrackerRig.Find<TextBox>(dialog, "appNameTb").Text);
                Assert.Equal("Tracking", TrackerRig.Find<TextBox>(dialog, "topicTb").Text);
                Assert.Equal("Tracking", TrackerRig.Find<TextBox>(dialog, "itemTb").Text);
            });

            Assert.True(_window.Enabled);
            TrackerRig.Pump(() => Find<GroupBox>("trackerGroupBox").Text == "WxTrack connected", "the chosen tracker");
            TrackerRig.Pump(() => Find<Label>("nameValueLbl").Text == "NOAA18", "the satellite of the chosen tracker");
            Assert.Equal("137912500 Hz", Find<Label>("frequencyValueLbl").Text);
            // The stored choice is "WXTrack", differing in case from the service name "WxTrack".
            Assert.Equal("WXTrack", Utils.GetStringSetting("DDESelectedTracker", null));

            // The dialog opens again with the choice, and a typed item is kept across a switch and
            // stored on close.
            TrackerRig.InDialog<DdeTrackingConfigForm>(() => Find<Button>("optionBtn").PerformClick(), dialog =>
            {
                Assert.True(TrackerRig.Find<RadioButton>(dialog, "wxTrackRadioBtn").Checked);
                // A typed item must survive a switch to Orbitron and back, and be stored on close.
                TrackerRig.Find<TextBox>(dialog, "itemTb").Text = "Tracking2";
                TrackerRig.Find<RadioButton>(dialog, "orbitronRadioBtn").PerformClick();
                Assert.Equal("TrackingData", TrackerRig.Find<TextBox>(dialog, "itemTb").Text);
                TrackerRig.Find<RadioButton>(dialog, "wxTrackRadioBtn").PerformClick();
                Assert.Equal("Tracking2", TrackerRig.Find<TextBox>(dialog, "itemTb").Text);
            });
            Assert.True(_window.Enabled);
            Assert.Equal("Tracking2", Utils.GetStringSetting("DDEWXTrackItem", null));
            Assert.Equal("TrackingData", Utils.GetStringSetting("DDEOrbitronItem", null));
        }

        [Fact]
        public void TheMinimalElevationAndTheSchedulerSwitchAreKeptOnClose()
        {
            var control = HostTests.StartedControl(out _);
            Join(control);
            // 12.5 keeps a fraction, so restoring it as a whole number would fail the check.
            Find<NumericUpDown>("minimalElevNumericUpDown").Value = 12.5m;
            Find<CheckBox>("shedulerEnableCheckBox").Checked = false;
            // Closing stores the values; the second Join builds a new plug-in that must read them
            // back.
            _plugin.Close();

            Join(control);
            Assert.Equal(12.5m, Find<NumericUpDown>("minimalElevNumericUpDown").Value);
            Assert.False(Find<CheckBox>("shedulerEnableCheckBox").Checked);
        }
    }
}
