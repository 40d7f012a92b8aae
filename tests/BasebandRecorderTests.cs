/*
 * Checks the baseband recorder plug-in, which writes the host's raw IQ to WAV or RF64 files.
 * Recorder saves the plug-in's settings, starts a control, initializes the plug-in, shows its
 * panel in a form, starts the radio and pushes a first short block. Every plug-in and form it
 * makes is kept so that Dispose can close them, clear the saved schedule and delete the temporary
 * folder. Recording is started and stopped by simulated mouse-ups on the record button, by remote
 * commands through PluginsComProxy, or by schedule entries. ReadWav walks a file's chunks so tests
 * can check header fields and sample values. Pump and NextSecond keep the message loop running so
 * the panel's timers fire.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using SDRSharp.BasebandRecorder;
using SDRSharp.Host;
using SDRSharp.PluginsCom;
using SDRSharp.Radio;
using Xunit;

namespace SDRSharp.Tests
{
    /// <summary>
    /// The baseband recorder (025 with 004) joined to the host's control, its panel shown in a
    /// window as the host shows it.
    /// </summary>
    public class BasebandRecorderTests : IDisposable
    {
        /// <summary>
        /// The sample rate of the pushed tones and the expected header rate; the test at the end
        /// sets the source to 96000 to show the file follows the stream instead.
        /// </summary>
        private const int Rate = 48000;

        private readonly List<Form> _forms = new List<Form>();
        /// <summary>
        /// Each one is closed and has its panel disposed in Dispose, including ones a test has
        /// already closed itself.
        /// </summary>
        private readonly List<BasebandRecorderPlugin> _plugins = new List<BasebandRecorderPlugin>();
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "baseband-" + Guid.NewGuid().ToString("N"));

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
            // Clears any schedule a test left saved, so the next recorder starts with an empty
            // schedule.
            Utils.SaveSetting("BasebandRecorder.Schedule", string.Empty);
            if (Directory.Exists(_folder))
            {
                Directory.Delete(_folder, true);
            }
        }

        /// <summary>
        /// The recorder with these settings on a playing radio that has passed one block; with
        /// timers, after a tick of the panel's schedule timer, which finds the free disk space
        /// that its display timer checks while recording.
        /// </summary>
        private Control Recorder(out SharpControl control, out TestSource source, WavSampleFormat sampleFormat = WavSampleFormat.PCM16,
            WaveFileFormat fileFormat = WaveFileFormat.WAV32Compatible, long fileLimit = 0, bool timers = false)
        {
            // Saved before Initialize, so the plug-in starts with them. With no limit, the limiter
            // is off and the stored limit is 2147483648 (2^31 bytes).
            Utils.SaveSetting("BasebandRecorder.WriteFolder", _folder);
            Utils.SaveSetting("BasebandRecorder.SampleFormat", (int)sampleFormat);
            Utils.SaveSetting("BasebandRecorder.FileFormat", (int)fileFormat);
            Utils.SaveSetting("BasebandRecorder.FileLimiterEnable", fileLimit > 0);
            Utils.SaveSetting("BasebandRecorder.FileLimit", fileLimit > 0 ? fileLimit : 2147483648L);
            control = HostTests.StartedControl(out source);
            var plugin = new BasebandRecorderPlugin();
            plugin.Initialize(control);
            _plugins.Add(plugin);
            var form = new Form { Width = 300, Height = 300 };
            form.Controls.Add(plugin.Gui);
            form.Show();
            _forms.Add(form);
            control.StartRadio();
            // 480 samples (10 ms) pass through before any test starts recording; none of them are
            // expected in the recorded data.
            source.Push(Tone(0, 480));
            if (timers)
            {
                Pump(400);
            }
            return plugin.Gui;
        }

        internal static Complex[] Tone(int start, int length)
        {
            var x = new Complex[length];
            for (var i = 0; i < length; i++)
            {
                // A complex 1500 Hz tone of amplitude 0.8. start sets where its phase begins, so
                // consecutive blocks could join seamlessly; every call here passes 0.
                x[i] = Complex.FromAngle(2 * Math.PI * 1500 * (start + i) / Rate) * 0.8f;
            }
            return x;
        }

        internal static void Pump(int milliseconds)
        {
            // Pumps the message loop every 10 ms for the given time, so timers and posted work run
            // on this thread.
            var watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < milliseconds)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        internal static T Find<T>(Control gui, string name) where T : Control
        {
            return (T)gui.Controls.Find(name, true)[0];
        }

        /// <summary>
        /// A mouse button released on the control, as a click with that button ends.
        /// </summary>
        internal static void MouseUp(Control control, MouseButtons button)
        {
            // Calls the protected OnMouseUp through reflection. Unlike PerformClick, this carries
            // the mouse button, which the record button uses to tell a left click from a right
            // click.
            typeof(Control).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(control, new object[] { new MouseEventArgs(button, 1, 0, 0, 0) });
        }

        private string[] Files()
        {
            // Every WAV under the folder, at any depth, sorted by full path. Names start with the
            // date folder and time, so within a day the order is the order of recording. Returns
            // an empty array if nothing was written yet.
            return Directory.Exists(_folder) ? Directory.GetFiles(_folder, "*.wav", SearchOption.AllDirectories).OrderBy(f => f).ToArray() : new string[0];
        }

        /// <summary>
        /// Reads a WAV or RF64 file: its format fields and the data chunk.
        /// </summary>
        internal static WavFile ReadWav(string path)
        {
            var bytes = File.ReadAllBytes(path);
            var reader = new BinaryReader(new MemoryStream(bytes));
            // Reads the 4-byte RIFF or RF64 id and its 32-bit size; the next 4 bytes (the form
            // type) are skipped unchecked.
            var wav = new WavFile { Riff = Encoding.ASCII.GetString(reader.ReadBytes(4)), RiffSize = reader.ReadUInt32() };
            reader.ReadBytes(4);
            while (reader.BaseStream.Position < bytes.Length)
            {
                var id = Encoding.ASCII.GetString(reader.ReadBytes(4));
                var size = reader.ReadUInt32();
                // The end of the chunk is worked out before reading its fields, so the read can
                // jump past any chunk, known or not, whatever it consumed.
                var next = reader.BaseStream.Position + size;
                switch (id)
                {
                    // RF64's ds64 chunk holds the 64-bit sizes that do not fit the 32-bit fields.
                    case "ds64":
                        wav.Riff64Size = reader.ReadInt64();
                        wav.Data64Size = reader.ReadInt64();
                        break;
                    case "fmt ":
                        wav.FormatTag = reader.ReadUInt16();
                        wav.Channels = reader.ReadUInt16();
                        wav.SampleRate = reader.ReadUInt32();
                        wav.ByteRate = reader.ReadUInt32();
                        wav.BlockAlign = reader.ReadUInt16();
                        wav.BitsPerSample = reader.ReadUInt16();
                        break;
                    case "data":
                        // Takes every byte after the data chunk's header as data, whatever its
                        // size field says, and then ends the walk at the end of the file.
                        wav.DataSize = size;
                        wav.Data = bytes.Skip((int)reader.BaseStream.Position).ToArray();
                        next = bytes.Length;
                        break;
                }
                reader.BaseStream.Position = next;
            }
            wav.Length = bytes.Length;
            return wav;
        }

        internal class WavFile
        {
            public string Riff;
            public uint RiffSize;
            public long Riff64Size;
            public long Data64Size;
            public int FormatTag;
            public int Channels;
            public uint SampleRate;
            public uint ByteRate;
            public int BlockAlign;
            public int BitsPerSample;
            public uint DataSize;
            public byte[] Data;
            public long Length;

            /// <summary>
            /// The samples of the data as floats of -1..1, in the scale the WAV player reads.
            /// </summary>
            public float[] Samples()
            {
                switch (BitsPerSample)
                {
                    case 8:
                        // 8-bit samples are unsigned around 128 and 16-bit ones signed; both are
                        // divided by half their full range (127.5, 32767.5). Float samples are
                        // used as they are.
                        return Data.Select(b => (b - 128) / 127.5f).ToArray();
                    case 16:
                        return Enumerable.Range(0, Data.Length / 2).Select(i => BitConverter.ToInt16(Data, 2 * i) / 32767.5f).ToArray();
                    default:
                        return Enumerable.Range(0, Data.Length / 4).Select(i => BitConverter.ToSingle(Data, 4 * i)).ToArray();
                }
            }
        }

        [Theory]
        [InlineData(WavSampleFormat.PCM16, WaveFileFormat.WAV32Compatible, "RIFF", 1, 16)]
        [InlineData(WavSampleFormat.PCM8, WaveFileFormat.WAV32Full, "RIFF", 1, 8)]
        [InlineData(WavSampleFormat.Float32, WaveFileFormat.RF64, "RF64", 3, 32)]
        public void RecordButtonWritesTheRawIQToAFileNamedByTimeAndFrequency(WavSampleFormat sampleFormat, WaveFileFormat fileFormat, string riff, int formatTag, int bits)
        {
            var gui = Recorder(out var control, out var source, sampleFormat, fileFormat);
            // Tuned off the centre; the file name below is still expected to carry 100000000 Hz.
            control.Frequency = 100012000;
            var before = DateTime.Now;
            // Starts recording; the tone pushed next is the only data expected in the file.
            MouseUp(Find<Button>(gui, "recBtn"), MouseButtons.Left);
            var tone = Tone(0, 9600);
            source.Push(tone);
            MouseUp(Find<Button>(gui, "recBtn"), MouseButtons.Left);

            var file = Files().Single();
            // The expected path is the base folder, then IQ, then a yyyy_MM_dd day folder, then
            // HH-mm-ss and the frequency in Hz.
            var expected = Path.Combine(_folder, "IQ", before.ToString("yyyy_MM_dd"), before.ToString("HH-mm-ss") + "_100000000Hz.wav");
            // The name is only checked when the clock is still in the same second as before, since
            // the file takes the second it started in.
            Assert.True(file == expected || before.Second != DateTime.Now.Second, file);
            var wav = ReadWav(file);
            Assert.Equal(riff, wav.Riff);
            Assert.Equal(new[] { formatTag, 2, Rate, bits }, new[] { wav.FormatTag, wav.Channels, (int)wav.SampleRate, wav.BitsPerSample });
            Assert.Equal(Rate * 2 * bits / 8, (int)wav.ByteRate);
            // Only the 9600 frames pushed while recording: 38400 bytes for PCM16, 19200 for PCM8,
            // 76800 for Float32.
            Assert.Equal(9600 * 2 * bits / 8, wav.Data.Length);
            if (riff == "RF64")
            {
                // RF64 puts 0xFFFFFFFF in the 32-bit RIFF size and the real sizes in the ds64
                // chunk.
                Assert.Equal(uint.MaxValue, wav.RiffSize);
                Assert.Equal(wav.Data.Length, wav.Data64Size);
                Assert.Equal(wav.Length - 8, wav.Riff64Size);
            }
            else
            {
                Assert.Equal(wav.Length - 8, wav.RiffSize);
                Assert.Equal(wav.Data.Length, (int)wav.DataSize);
            }
            var samples = wav.Samples();
            // The allowed error is one quantization step for PCM, or a small margin for float.
            var step = bits == 8 ? 1 / 127.5 : bits == 16 ? 1 / 32767.5 : 1e-7;
            for (var i = 0; i < tone.Length; i++)
            {
                Assert.InRange(samples[2 * i] - tone[i].Real, -step, step);
                Assert.InRange(samples[2 * i + 1] - tone[i].Imag, -step, step);
            }
        }

        [Fact]
        public void SizeLimitStartsANewFileAndARightClickRecordsOneFile()
        {
            var gui = Recorder(out var control, out var source, fileLimit: 100000, timers: true);
            var recBtn = Find<Button>(gui, "recBtn");
            MouseUp(recBtn, MouseButtons.Left);
            NextSecond();
            // 30000 frames of PCM16 stereo are 120000 bytes, more than the 100000-byte limit,
            // which forces a new file.
            source.Push(Tone(0, 30000));
            Pump(300);
            source.Push(Tone(0, 4800));
            Pump(300);
            Assert.Equal("Stop", recBtn.Text);
            MouseUp(recBtn, MouseButtons.Left);

            var files = Files();
            Assert.Equal(2, files.Length);
            // The first file stops at exactly the 100000-byte limit, header included, and the
            // second holds just the 4800 frames pushed after it.
            Assert.Equal(100000, new FileInfo(files[0]).Length);
            Assert.Equal(4800 * 4, ReadWav(files[1]).Data.Length);
            // The size label counts the files in this recording.
            Assert.Contains("(2)", Find<Label>(gui, "sizeAllLbl").Text);

            // A right click records one file of the limit, then stops.
            NextSecond();
            MouseUp(recBtn, MouseButtons.Right);
            source.Push(Tone(0, 30000));
            Pump(300);
            // A right click writes one full file of the limit and then returns the button to
            // Record on its own.
            Assert.Equal("Record", recBtn.Text);
            Assert.Equal(3, Files().Length);
            Assert.Equal(100000, new FileInfo(Files()[2]).Length);
        }

        /// <summary>
        /// Files are named by the second they start in: lets the clock pass to the next.
        /// </summary>
        internal static void NextSecond()
        {
            var second = DateTime.Now.Second;
            // Busy-waits, pumping the UI, until the wall clock's second changes.
            while (DateTime.Now.Second == second)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        [Fact]
        public void StatusShowsTheRateTheSizeWrittenAndTheTime()
        {
            var gui = Recorder(out var control, out var source, timers: true);
            MouseUp(Find<Button>(gui, "recBtn"), MouseButtons.Left);
            for (var i = 0; i < 10; i++)
            {
                // 10 × 4800 frames is one second at 48000 S/s, or 192000 bytes of PCM16 stereo.
                source.Push(Tone(0, 4800));
            }
            Pump(400);

            Assert.Equal("IQ: 48,000 Hz", Find<Label>(gui, "ifLabel").Text);
            // 192000 bytes is 0.18 MB of 1048576 bytes, shown with two decimals after two spaces.
            Assert.Equal("Write:  " + string.Format("{0:f2} MB ", 192000 / 1048576.0), Find<Label>(gui, "sizeAllLbl").Text);
            // One second of data reads as 01s; the total is expected to follow the data written,
            // not the wall time spent pumping.
            Assert.Equal("Total: 00h:00m.01s", Find<Label>(gui, "lastRecTimeLabel").Text);
            Assert.StartsWith("Max file REC time: ", Find<Label>(gui, "recTimeMaxLabel").Text);
            Assert.Equal("Dropped buffers: 0", Find<Label>(gui, "dropLabel").Text);
            // Configuration is locked while a recording is running.
            Assert.False(Find<Button>(gui, "configureButton").Enabled);
        }

        [Fact]
        public void ScheduledEntryRecordsFromItsStartToItsEndAndOneDueWhileStoppedIsDropped()
        {
            var gui = Recorder(out var control, out var source, timers: true);
            var panel = (RecordingPanel)gui;
            // Uses the schedule editor on the recorder's own panel; OK is expected to hand its
            // entries to the panel.
            using (var dialog = new DialogEditTimer(panel))
            {
                dialog.Show();
                Find<Button>(dialog, "addButton").PerformClick();
                var grid = Find<DataGridView>(dialog, "entriesGridView");
                // The start is already past, so the entry is due on the schedule timer's next
                // tick, and it ends half a second from now.
                grid.Rows[0].Cells["StartTime"].Value = DateTime.Now.AddSeconds(-1);
                grid.Rows[0].Cells["EndTime"].Value = DateTime.Now.AddSeconds(0.5);
                Find<Button>(dialog, "okButton").PerformClick();
            }
            Pump(400);
            // A tick of the schedule timer inside the 400 ms has started the recording.
            Assert.Equal("Stop", Find<Button>(gui, "recBtn").Text);
            source.Push(Tone(0, 4800));
            var watch = Stopwatch.StartNew();
            // Waits up to 2 s for the entry's end to stop recording.
            while (Find<Button>(gui, "recBtn").Text != "Record" && watch.ElapsedMilliseconds < 2000)
            {
                Pump(50);
            }
            Assert.Equal("Record", Find<Button>(gui, "recBtn").Text);
            // The finished entry is removed, leaving a count of 0.
            Assert.Equal("Schedule - 0", Find<Button>(gui, "timerButton").Text);
            // The file holds only the block pushed while recording.
            Assert.Equal(4800 * 4, ReadWav(Files().Single()).Data.Length);

            control.StopRadio();
            // Added straight to the panel's list while the radio is stopped, and due right away.
            panel.TimerEntry.Add(new StartTimerEntry { StartTime = DateTime.Now, EndTime = DateTime.Now.AddHours(1) });
            Pump(400);
            // The due entry is removed without recording; no second file appears.
            Assert.Empty(panel.TimerEntry);
            Assert.Single(Files());
        }

        [Fact]
        public void OpenFolderShowsTheDayFolderOfTheLastRecordingElseTheBaseFolder()
        {
            var bin = Path.Combine(_folder, "bin");
            Directory.CreateDirectory(bin);
            var log = Path.Combine(_folder, "explorer.log");
            var explorer = Path.Combine(bin, "explorer.exe");
            // A shell script named explorer.exe that appends its arguments to the log. With bin
            // first on PATH, the panel's open-folder action is expected to run it with the folder
            // to show.
            File.WriteAllText(explorer, "#!/bin/sh\necho \"$@\" >> '" + log + "'\n");
            // The script must be executable to run, so this test needs a Unix-like system with sh
            // and chmod.
            Process.Start("chmod", "+x " + explorer).WaitForExit();
            var path = Environment.GetEnvironmentVariable("PATH");
            Environment.SetEnvironmentVariable("PATH", bin + Path.PathSeparator + path);
            try
            {
                var gui = Recorder(out _, out var source);
                var open = Find<Button>(gui, "openFolderButton");
                open.PerformClick();
                // The process runs on its own, so the log is polled instead of read at once.
                WaitForLines(log, 1);
                MouseUp(Find<Button>(gui, "recBtn"), MouseButtons.Left);
                // Two clicks write an empty recording, creating the day folder that the next open
                // should show.
                MouseUp(Find<Button>(gui, "recBtn"), MouseButtons.Left);
                open.PerformClick();
                WaitForLines(log, 2);
                var day = Path.GetDirectoryName(Files().Single());
                // The first open shows the base folder, since nothing had been recorded yet; the
                // second shows the day folder of the file just written.
                Assert.Equal(new[] { _folder, day }, File.ReadAllLines(log));
            }
            finally
            {
                // PATH is restored even if an assertion fails, so later tests find the real
                // programs.
                Environment.SetEnvironmentVariable("PATH", path);
            }
        }

        internal static void WaitForLines(string log, int count)
        {
            var watch = Stopwatch.StartNew();
            // Polls every 20 ms until the log has enough lines or 5 s pass. It returns quietly on
            // timeout and leaves the failure to the assertion that follows.
            while ((!File.Exists(log) || File.ReadAllLines(log).Length < count) && watch.ElapsedMilliseconds < 5000)
            {
                Thread.Sleep(20);
            }
        }

        [Fact]
        public void RemoteCommandsStartAndStopTheRecordingOnce()
        {
            // Panels of earlier tests, closed, no longer take commands.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            var gui = Recorder(out _, out var source);
            var recBtn = Find<Button>(gui, "recBtn");
            // A proxy with an empty callback, used only to send commands and list them.
            var remote = new PluginsComProxy(command => { });
            Assert.Contains("baseband_recorder_Start", remote.GetAvailableCommands());

            remote.SetCommand("baseband_recorder_Start");
            // Sent twice: the second Start must not open another file.
            remote.SetCommand("baseband_recorder_Start");
            Assert.Equal("Stop", recBtn.Text);
            source.Push(Tone(0, 4800));
            remote.SetCommand("baseband_recorder_Stop");
            // The second Stop must leave the closed file as it is, with a single file of 4800
            // frames (19200 bytes).
            remote.SetCommand("baseband_recorder_Stop");
            Assert.Equal("Record", recBtn.Text);
            Assert.Equal(4800 * 4, ReadWav(Files().Single()).Data.Length);
        }

        [Fact]
        public void ARecordingStartedByCommandAtRadioStartHasTheStreamsRate()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            Utils.SaveSetting("BasebandRecorder.WriteFolder", _folder);
            var control = HostTests.StartedControl(out var source);
            // Set before the radio starts, so the stream runs at 96000 instead of 48000.
            source.Samplerate = 96000;
            var plugin = new BasebandRecorderPlugin();
            plugin.Initialize(control);
            _plugins.Add(plugin);
            var remote = new PluginsComProxy(command => { });
            control.PropertyChanged += (s, e) =>
            {
                // Starting the recording from the StartRadio notification tests that a recording
                // begun at that moment already sees the stream's rate.
                if (e.PropertyName == "StartRadio")
                {
                    remote.SetCommand("baseband_recorder_Start");
                }
            };

            control.StartRadio();
            source.Push(Tone(0, 4800));
            remote.SetCommand("baseband_recorder_Stop");

            // The header carries 96000, the rate of the stream just started.
            Assert.Equal(96000u, ReadWav(Files().Single()).SampleRate);
        }

        [Fact]
        public void StoppingTheRadioClosesTheRecording()
        {
            var gui = Recorder(out var control, out var source);
            MouseUp(Find<Button>(gui, "recBtn"), MouseButtons.Left);
            source.Push(Tone(0, 4800));
            // Stops the radio while recording.
            control.StopRadio();

            // The button is disabled while the radio is stopped, and back to Record.
            Assert.False(Find<Button>(gui, "recBtn").Enabled);
            Assert.Equal("Record", Find<Button>(gui, "recBtn").Text);
            var wav = ReadWav(Files().Single());
            // The header's data size was completed to the 19200 bytes written, so the file was
            // closed properly when the radio stopped.
            Assert.Equal(4800 * 4, (int)wav.DataSize);
            Assert.Equal(4800 * 4, wav.Data.Length);
        }

        [Fact]
        public void ConfigureDialogSettingsAreUsedAndKept()
        {
            var gui = Recorder(out var control, out var source);
            // Inside the temporary folder, so Dispose removes it too.
            var other = Path.Combine(_folder, "other");
            using (var dialog = new DialogConfigure((RecordingPanel)gui))
            {
                dialog.Show();
                Find<TextBox>(dialog, "folderTextBox").Text = other;
                Find<ComboBox>(dialog, "sampleFormatComboBox").SelectedIndex = (int)WavSampleFormat.PCM8;
                Find<ComboBox>(dialog, "fileFormatComboBox").SelectedIndex = (int)WaveFileFormat.RF64;
                Find<CheckBox>(dialog, "limitCheckBox").Checked = true;
                // Sets the limit to 3 in the dialog's own units; this test only checks that the
                // value is kept.
                Find<NumericUpDown>(dialog, "limitNumericUpDown").Value = 3;
                Find<Button>(dialog, "okButton").PerformClick();
            }
            MouseUp(Find<Button>(gui, "recBtn"), MouseButtons.Left);
            source.Push(Tone(0, 4800));
            MouseUp(Find<Button>(gui, "recBtn"), MouseButtons.Left);
            // The recording lands under the new folder's IQ subfolder in the chosen formats: RF64
            // with 8-bit samples.
            var wav = ReadWav(Directory.GetFiles(Path.Combine(other, "IQ"), "*.wav", SearchOption.AllDirectories).Single());
            Assert.Equal("RF64", wav.Riff);
            Assert.Equal(8, wav.BitsPerSample);

            // Closing the plug-in first means the new instance loads the settings the dialog
            // saved.
            _plugins.Single().Close();
            var again = new BasebandRecorderPlugin();
            again.Initialize(HostTests.StartedControl(out _));
            _plugins.Add(again);
            using (var dialog = new DialogConfigure((RecordingPanel)again.Gui))
            {
                // Every value chosen in the dialog is shown again by a new instance on a new
                // control.
                Assert.Equal(other, Find<TextBox>(dialog, "folderTextBox").Text);
                Assert.Equal((int)WavSampleFormat.PCM8, Find<ComboBox>(dialog, "sampleFormatComboBox").SelectedIndex);
                Assert.Equal((int)WaveFileFormat.RF64, Find<ComboBox>(dialog, "fileFormatComboBox").SelectedIndex);
                Assert.True(Find<CheckBox>(dialog, "limitCheckBox").Checked);
                Assert.Equal(3, Find<NumericUpDown>(dialog, "limitNumericUpDown").Value);
            }
        }
    }
}
