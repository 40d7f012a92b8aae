/*
 * Tests the IF recorder plugin inside a form on a host control fed by TestSource. The checks cover
 * the WAV files it writes (folder, name, format, size), splitting by size, recording only while
 * the squelch is open, the status labels, the schedule dialog, remote commands, stopping with the
 * radio, the open-folder button and saved settings. Recorder saves the write folder and sample
 * format before Initialize, starts the radio and pushes one 480-sample block; tests then press
 * recBtn and push more blocks. Dispose closes every plugin and form made, resets changed settings
 * and deletes the test's folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SDRSharp.Host;
using SDRSharp.IFRecorder;
using SDRSharp.PluginsCom;
using SDRSharp.Radio;
using Xunit;

namespace SDRSharp.Tests
{
    /// <summary>
    /// The IF recorder (036) joined to the host's control, its panel shown in a window as the
    /// host shows it.
    /// </summary>
    public class IFRecorderTests : IDisposable
    {
        private readonly List<Form> _forms = new List<Form>();
        private readonly List<IFRecorderPlugin> _plugins = new List<IFRecorderPlugin>();
        /// <summary>
        /// A new GUID per test instance keeps each test's files apart, so Files sees only its own.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "ifrecorder-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            foreach (var plugin in _plugins)
            {
                plugin.Close();
                plugin.Gui.Dispose();
            }
            foreach (var form in _forms)
            {
                form.Dispose();
            }
            // Settings persist between tests, so these are put back to the values the other tests
            // start from.
            Utils.SaveSetting("IFRecorder.Schedule", string.Empty);
            Utils.SaveSetting("IFRecorder.debugForceMaxFileSizeMB", 2000);
            Utils.SaveSetting("IFRecorder.RecordOnlyActivity", false);
            if (Directory.Exists(_folder))
            {
                Directory.Delete(_folder, true);
            }
        }

        /// <summary>
        /// The recorder on a playing radio that has passed one block (the IF at 48 kHz); with
        /// timers, after a tick of the panel's schedule timer, which finds the free disk space
        /// that its display timer checks while recording.
        /// </summary>
        private Control Recorder(out SharpControl control, out TestSource source, int sampleFormat = 1, bool timers = false)
        {
            Directory.CreateDirectory(_folder);
            Utils.SaveSetting("IFRecorder.WriteFolder", _folder);
            Utils.SaveSetting("IFRecorder.RecordSampleFormat", sampleFormat);
            control = HostTests.StartedControl(out source);
            control.DetectorType = DetectorType.USB;
            var plugin = new IFRecorderPlugin();
            plugin.Initialize(control);
            _plugins.Add(plugin);
            var form = new Form { Width = 300, Height = 300 };
            form.Controls.Add(plugin.Gui);
            form.Show();
            _forms.Add(form);
            control.StartRadio();
            // 480 samples, 10 ms at 48 kHz.
            source.Push(BasebandRecorderTests.Tone(0, 480));
            if (timers)
            {
                BasebandRecorderTests.Pump(400);
            }
            return plugin.Gui;
        }

        private static T Find<T>(Control gui, string name) where T : Control
        {
            return BasebandRecorderTests.Find<T>(gui, name);
        }

        private string[] Files()
        {
            // Searches subfolders, since recordings go into IF and day folders; sorting keeps the
            // order stable.
            return Directory.GetFiles(_folder, "*.wav", SearchOption.AllDirectories).OrderBy(f => f).ToArray();
        }

        [Theory]
        [InlineData(0, 8)]
        [InlineData(1, 16)]
        [InlineData(2, 32)]
        public void RecordButtonWritesTheIFToAFileNamedByTimeAndFrequency(int sampleFormat, int bits)
        {
            var gui = Recorder(out var control, out var source, sampleFormat);
            var tap = new IQRecordingHook();
            // Taps the decimated and filtered IQ so the file can be compared with it sample by
            // sample.
            control.RegisterStreamHook(tap, ProcessorType.DecimatedAndFilteredIQ);
            var before = DateTime.Now;
            BasebandRecorderTests.MouseUp(Find<Button>(gui, "recBtn"), MouseButtons.Left);
            source.Push(BasebandRecorderTests.Tone(480, 9600));
            BasebandRecorderTests.MouseUp(Find<Button>(gui, "recBtn"), MouseButtons.Left);

            var file = Files().Single();
            var expected = Path.Combine(_folder, "IF", before.ToString("yyyy_MM_dd"), before.ToString("HH-mm-ss") + "_100000kHz.wav");
            // The name is the start's HH-mm-ss plus the frequency in kHz, inside IF/yyyy_MM_dd. If
            // the clock's second changed during the test the name may be a second later, so the
            // check is skipped then.
            Assert.True(file == expected || before.Second != DateTime.Now.Second, file);
            var wav = BasebandRecorderTests.ReadWav(file);
            Assert.Equal(new[] { bits == 32 ? 3 : 1, 2, 48000, bits }, new[] { wav.FormatTag, wav.Channels, (int)wav.SampleRate, wav.BitsPerSample });
            // The RIFF size leaves out the 8-byte RIFF header.
            Assert.Equal(wav.Length - 8, wav.RiffSize);
            // 9600 samples × 2 channels × bytes per sample, e.g. 38400 bytes at 16 bits; the
            // 480-sample block pushed before Record is not in the file.
            Assert.Equal(9600 * 2 * bits / 8, (int)wav.DataSize);
            var samples = wav.Samples();
            // Tolerance of one quantisation step: 8-bit spans 255 steps over -1 to 1, giving
            // 1/127.5, and 16-bit spans 65535, giving 1/32767.5.
            var step = bits == 8 ? 1 / 127.5 : bits == 16 ? 1 / 32767.5 : 1e-7;
            for (var i = 0; i < 9600; i++)
            {
                Assert.InRange(samples[2 * i] - tap.Samples[i].Real, -step, step);
                Assert.InRange(samples[2 * i + 1] - tap.Samples[i].Imag, -step, step);
            }
        }

        /// <summary>
        /// Blocks of 4800 samples, as a source sends them.
        /// </summary>
        private static void PushBlocks(TestSource source, int count)
        {
            for (var i = 0; i < count; i++)
            {
                source.Push(BasebandRecorderTests.Tone(0, 4800));
            }
        }

        [Fact]
        public void SizeSettingSplitsTheRecordingAndARightClickRecordsOneFile()
        {
            // A 1 MB cap: 57 blocks × 4800 × 4 bytes = 1 094 400 bytes, just over 1 048 576, so
            // the recording runs into a second file.
            Utils.SaveSetting("IFRecorder.debugForceMaxFileSizeMB", 1);
            var gui = Recorder(out _, out var source, timers: true);
            var recBtn = Find<Button>(gui, "recBtn");
            BasebandRecorderTests.MouseUp(recBtn, MouseButtons.Left);
            BasebandRecorderTests.NextSecond();
            PushBlocks(source, 57);
            BasebandRecorderTests.Pump(300);
            Assert.Equal(2, Files().Length);
            Assert.Equal("  Stop  ", recBtn.Text);

            BasebandRecorderTests.MouseUp(recBtn, MouseButtons.Left);
            BasebandRecorderTests.NextSecond();
            // After a right click, the same 57 blocks produce one more file rather than two, and
            // the button is back to Record.
            BasebandRecorderTests.MouseUp(recBtn, MouseButtons.Right);
            PushBlocks(source, 57);
            BasebandRecorderTests.Pump(300);
            Assert.Equal("Record", recBtn.Text);
            Assert.Equal(3, Files().Length);
        }

        [Fact]
        public void RecordOnlyActivityLeavesOutWhatComesWhileTheSquelchIsClosed()
        {
            var gui = Recorder(out var control, out var source, timers: true);
            Find<CheckBox>(gui, "recordOnlyActivityCheckBox").Checked = true;
            // Threshold 100 keeps the squelch closed for these blocks while it is enabled.
            control.SquelchThreshold = 100;
            control.SquelchEnabled = true;
            BasebandRecorderTests.MouseUp(Find<Button>(gui, "recBtn"), MouseButtons.Left);
            Assert.False(Find<CheckBox>(gui, "recordOnlyActivityCheckBox").Enabled);
            source.Push(new Complex[4800]);
            var waiting = Find<Label>(gui, "waitingLabel");
            var seen = false;
            // Polls for up to 12 × 50 ms for the waiting label to show.
            for (var i = 0; i < 12 && !seen; i++)
            {
                BasebandRecorderTests.Pump(50);
                seen = waiting.Visible;
            }
            Assert.True(seen);
            control.SquelchEnabled = false;
            source.Push(BasebandRecorderTests.Tone(0, 2400));
            BasebandRecorderTests.MouseUp(Find<Button>(gui, "recBtn"), MouseButtons.Left);

            // Only the 2400 samples pushed with the squelch off are in the file, at 4 bytes each;
            // the silent block was left out.
            Assert.Equal(2400 * 4, (int)BasebandRecorderTests.ReadWav(Files().Single()).DataSize);
            Assert.False(waiting.Visible);
        }

        [Fact]
        public void StatusShowsTheRateAndBandwidthTheSizeWrittenAndTheTime()
        {
            var gui = Recorder(out var control, out var source, timers: true);
            BasebandRecorderTests.MouseUp(Find<Button>(gui, "recBtn"), MouseButtons.Left);
            for (var i = 0; i < 10; i++)
            {
                source.Push(BasebandRecorderTests.Tone(0, 4800));
            }
            BasebandRecorderTests.Pump(400);

            Assert.Equal("IF: 48000 Hz  -  BW: 12500 Hz", Find<Label>(gui, "ifLabel").Text);
            // Ten blocks × 4800 × 4 bytes = 192000 bytes, shown in MB of 1048576 bytes; the total
            // time is about 1 s.
            Assert.Equal("Write:  " + string.Format("{0:f2} MB ", 192000 / 1048576.0), Find<Label>(gui, "sizeAllLbl").Text);
            Assert.Equal("Total: 00h:00m.01s", Find<Label>(gui, "lastRecTimeLabel").Text);
            Assert.StartsWith("Max file REC time: ", Find<Label>(gui, "recTimeMaxLabel").Text);
            Assert.Equal("Dropped buffers: 0", Find<Label>(gui, "dropLabel").Text);
            Assert.False(Find<ComboBox>(gui, "sampleFormatCombo").Enabled);
        }

        [Fact]
        public void ScheduledEntryRecordsFromItsStartToItsEnd()
        {
            var gui = Recorder(out _, out var source, timers: true);
            var panel = (RecordingPanel)gui;
            using (var dialog = new DialogEditTimer(panel))
            {
                dialog.Show();
                Find<Button>(dialog, "addButton").PerformClick();
                var grid = Find<DataGridView>(dialog, "entriesGridView");
                // An entry that started a second ago and ends half a second from now; the panel's
                // timer should start recording on a tick and stop after the end.
                grid.Rows[0].Cells["StartTime"].Value = DateTime.Now.AddSeconds(-1);
                grid.Rows[0].Cells["EndTime"].Value = DateTime.Now.AddSeconds(0.5);
                Find<Button>(dialog, "okButton").PerformClick();
            }
            BasebandRecorderTests.Pump(400);
            Assert.Equal("  Stop  ", Find<Button>(gui, "recBtn").Text);
            source.Push(BasebandRecorderTests.Tone(0, 4800));
            var watch = Stopwatch.StartNew();
            while (Find<Button>(gui, "recBtn").Text != "Record" && watch.ElapsedMilliseconds < 2000)
            {
                BasebandRecorderTests.Pump(50);
            }
            Assert.Equal("Record", Find<Button>(gui, "recBtn").Text);
            Assert.Equal("Schedule - 0", Find<Button>(gui, "timerButton").Text);
            // One 4800-sample block at 4 bytes each reached the file before the entry ended.
            Assert.Equal(4800 * 4, (int)BasebandRecorderTests.ReadWav(Files().Single()).DataSize);
        }

        [Fact]
        public void RemoteCommandsStartAndStopTheRecordingOnce()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            var gui = Recorder(out _, out var source);
            var recBtn = Find<Button>(gui, "recBtn");
            // The proxy is given a callback that ignores what it receives.
            var remote = new PluginsComProxy(command => { });
            Assert.Contains("IF_recorder_Stop", remote.GetAvailableCommands());

            remote.SetCommand("IF_recorder_Start");
            // Each command is sent twice; the repeat must not start or stop a second time, so one
            // file holding one block results.
            remote.SetCommand("IF_recorder_Start");
            Assert.Equal("  Stop  ", recBtn.Text);
            source.Push(BasebandRecorderTests.Tone(0, 4800));
            remote.SetCommand("IF_recorder_Stop");
            remote.SetCommand("IF_recorder_Stop");
            Assert.Equal("Record", recBtn.Text);
            Assert.Equal(4800 * 4, (int)BasebandRecorderTests.ReadWav(Files().Single()).DataSize);
        }

        [Fact]
        public void StoppingTheRadioClosesTheRecordingAndARightDoubleClickStillEnablesRecord()
        {
            var gui = Recorder(out var control, out var source);
            var recBtn = Find<Button>(gui, "recBtn");
            BasebandRecorderTests.MouseUp(recBtn, MouseButtons.Left);
            source.Push(BasebandRecorderTests.Tone(0, 4800));
            control.StopRadio();

            // Stopping the radio ends the recording: the button is disabled and reset, the option
            // is enabled again, and the file is complete.
            Assert.False(recBtn.Enabled);
            Assert.Equal("Record", recBtn.Text);
            Assert.True(Find<CheckBox>(gui, "recordOnlyActivityCheckBox").Enabled);
            Assert.Equal(4800 * 4, (int)BasebandRecorderTests.ReadWav(Files().Single()).DataSize);

            var drop = Find<Label>(gui, "dropLabel");
            // A right double-click on the drop label, sent through the protected handler, enables
            // the record button again although the radio is stopped.
            typeof(Control).GetMethod("OnMouseDoubleClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(drop, new object[] { new MouseEventArgs(MouseButtons.Right, 2, 0, 0, 0) });
            Assert.True(recBtn.Enabled);
        }

        [Fact]
        public void OpenFolderShowsTheDayFolderOfTheLastRecording()
        {
            var bin = Path.Combine(_folder, "bin");
            Directory.CreateDirectory(bin);
            var log = Path.Combine(_folder, "explorer.log");
            var explorer = Path.Combine(bin, "explorer.exe");
            // A script named explorer.exe, placed first on PATH, appends its arguments to a log,
            // so the test sees what the button launches.
            File.WriteAllText(explorer, "#!/bin/sh\necho \"$@\" >> '" + log + "'\n");
            // The script needs the execute bit to be run by name on a Unix-like system.
            Process.Start("chmod", "+x " + explorer).WaitForExit();
            var path = Environment.GetEnvironmentVariable("PATH");
            Environment.SetEnvironmentVariable("PATH", bin + Path.PathSeparator + path);
            try
            {
                var gui = Recorder(out _, out _);
                BasebandRecorderTests.MouseUp(Find<Button>(gui, "recBtn"), MouseButtons.Left);
                BasebandRecorderTests.MouseUp(Find<Button>(gui, "recBtn"), MouseButtons.Left);
                Find<Button>(gui, "openFolderButton").PerformClick();
                BasebandRecorderTests.WaitForLines(log, 1);
                // The only argument passed is the folder that holds the recording.
                Assert.Equal(new[] { Path.GetDirectoryName(Files().Single()) }, File.ReadAllLines(log));
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
            }
        }

        [Fact]
        public void SettingsAreKept()
        {
            var gui = Recorder(out _, out _);
            Find<ComboBox>(gui, "sampleFormatCombo").SelectedIndex = 2;
            Find<CheckBox>(gui, "recordOnlyActivityCheckBox").Checked = true;
            // Close is expected to save the settings; a new plugin on another control must load
            // them.
            _plugins.Single().Close();

            var again = new IFRecorderPlugin();
            again.Initialize(HostTests.StartedControl(out _));
            _plugins.Add(again);
            Assert.Equal(2, Find<ComboBox>(again.Gui, "sampleFormatCombo").SelectedIndex);
            Assert.True(Find<CheckBox>(again.Gui, "recordOnlyActivityCheckBox").Checked);
            // The write folder saved by Recorder is read back unchanged.
            Assert.Equal(_folder, Utils.GetStringSetting("IFRecorder.WriteFolder", null));
        }
    }
}
