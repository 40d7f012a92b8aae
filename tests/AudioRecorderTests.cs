/*
 * Tests the audio recorder plugin on a started host control. Each test saves the recorder settings
 * first, then builds the plugin, loads those settings and shows its panel in a form. A
 * RecordingHook on the filtered audio output sees the same audio the recorder gets. Tests click
 * the record button, push FM IQ blocks through the TestSource, then read the WAV files back from a
 * per-instance temp folder and check header fields and samples against that tap.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SDRSharp.AudioRecorder;
using SDRSharp.Host;
using SDRSharp.Radio;
using Telerik.WinControls.UI;
using Xunit;

namespace SDRSharp.Tests
{
    /// <summary>
    /// The audio recorder (012) joined to the host's control as the host joins it (settings
    /// loaded, panel shown in a window).
    /// </summary>
    public class AudioRecorderTests : IDisposable
    {
        private readonly List<Form> _forms = new List<Form>();
        private readonly List<SimpleAudioRecorderPlugin> _plugins = new List<SimpleAudioRecorderPlugin>();
        /// <summary>
        /// A fresh folder for each test instance, so no test sees another's files; Dispose deletes
        /// it with everything under it.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "audiorecorder-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Every plugin is closed and its panel disposed before the forms that held the panels are
        /// disposed, and the folder is removed last.
        /// </summary>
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
            if (Directory.Exists(_folder))
            {
                Directory.Delete(_folder, true);
            }
        }

        /// <summary>
        /// The recorder on a playing NFM radio; the tap sees the audio it records.
        /// </summary>
        private Control Recorder(out SharpControl control, out TestSource source, out RecordingHook tap, int sampleFormat = 1, int channels = 0)
        {
            // These settings are saved before LoadSettings runs below, so the new plugin starts
            // with this folder, format and channel choice.
            Utils.SaveSetting("plugin.audio.recorder.targetFolder", _folder);
            Utils.SaveSetting("plugin.audio.recorder.sampleFormat", sampleFormat);
            Utils.SaveSetting("plugin.audio.recorder.channels", channels);
            control = HostTests.StartedControl(out source);
            control.DetectorType = DetectorType.NFM;
            var plugin = new SimpleAudioRecorderPlugin();
            plugin.Initialize(control);
            plugin.LoadSettings();
            _plugins.Add(plugin);
            var form = new Form { Width = 300, Height = 250 };
            form.Controls.Add(plugin.Gui);
            form.Show();
            _forms.Add(form);
            tap = new RecordingHook();
            // The tap is registered before StartRadio, so it gets the same audio blocks as the
            // recorder from the first one on.
            control.RegisterStreamHook(tap, ProcessorType.FilteredAudioOutput);
            control.StartRadio();
            return plugin.Gui;
        }

        /// <summary>
        /// A carrier frequency-modulated with 1 kHz.
        /// </summary>
        private static Complex[] Fm(int start, int length)
        {
            var x = new Complex[length];
            for (var i = 0; i < length; i++)
            {
                // Phase is 3·sin(2π·1000·n/48000): 1 kHz FM with a peak deviation of 3 radians.
                // Passing start keeps the phase continuous across blocks, so Fm(4800, 4800) goes
                // on where Fm(0, 4800) stopped.
                x[i] = Complex.FromAngle(3 * Math.Sin(2 * Math.PI * 1000 * (start + i) / 48000.0));
            }
            return x;
        }

        private static T Find<T>(Control gui, string name) where T : Control
        {
            return BasebandRecorderTests.Find<T>(gui, name);
        }

        private string[] Files()
        {
            // Searches subfolders as well, because recordings land in "Audio" or similar. Sorting
            // gives a fixed order.
            return Directory.GetFiles(_folder, "*.wav", SearchOption.AllDirectories).OrderBy(f => f).ToArray();
        }

        [Theory]
        [InlineData(1, 0, 16, 2)]
        [InlineData(0, 1, 8, 1)]
        [InlineData(2, 0, 32, 2)]
        public void RecordButtonWritesTheAudioIntoTheChosenFolder(int sampleFormat, int channels, int bits, int channelCount)
        {
            var gui = Recorder(out var control, out var source, out var tap, sampleFormat, channels);
            var plugin = _plugins.Single();
            // Taken before the click so it can match the time stamp in the file name.
            var before = DateTime.UtcNow;
            Find<RadButton>(gui, "recButton").PerformClick();
            Assert.True(plugin.IsActive);
            source.Push(Fm(0, 4800));
            source.Push(Fm(4800, 4800));
            Find<RadButton>(gui, "recButton").PerformClick();
            Assert.False(plugin.IsActive);

            var file = Files().Single();
            // The name holds the UTC date, the time with a Z, the frequency and the _AF suffix,
            // inside an "Audio" subfolder.
            var expected = Path.Combine(_folder, "Audio", "SDRSharp_" + before.ToString("yyyyMMdd") + "_" + before.ToString("HHmmss") + "Z_100000000Hz_AF.wav");
            // A different name is only accepted if the clock's second has rolled over since the
            // start, because then the stamp may be one second later.
            Assert.True(file == expected || before.Second != DateTime.UtcNow.Second, file);
            var wav = BasebandRecorderTests.ReadWav(file);
            // WAV format tag 3 (IEEE float) goes with 32 bits and 1 (PCM) with 8 or 16 bits;
            // formats 0, 1 and 2 give 8, 16 and 32 bits.
            Assert.Equal(new[] { bits == 32 ? 3 : 1, channelCount, 48000, bits }, new[] { wav.FormatTag, wav.Channels, (int)wav.SampleRate, wav.BitsPerSample });
            // The RIFF size field excludes the 8 bytes of "RIFF" plus the size itself.
            Assert.Equal(wav.Length - 8, wav.RiffSize);
            var samples = wav.Samples();
            // The tap holds interleaved left/right pairs, so half its count is the number of
            // frames.
            var frames = tap.Samples.Count / 2;
            Assert.Equal(frames * channelCount, samples.Length);
            // Allows one quantisation step: 1/127.5 for 8-bit, 1/32767.5 for 16-bit, and 1e-7 for
            // float, which should match closely.
            var step = bits == 8 ? 1 / 127.5 : bits == 16 ? 1 / 32767.5 : 1e-7;
            for (var i = 0; i < samples.Length; i++)
            {
                // In mono, each written sample is the average of the tap's left and right.
                var expectedSample = channelCount == 2 ? tap.Samples[i] : 0.5f * (tap.Samples[2 * i] + tap.Samples[2 * i + 1]);
                Assert.InRange(samples[i] - expectedSample, -step, step);
            }
            var left = samples.Where((x, i) => i % channelCount == 0).ToArray();
            // The written left channel must still carry the 1 kHz modulation tone.
            Assert.True(Signal.Amplitude(left, 1000, 48000) > 0.01);
        }

        [Fact]
        public void ChangingToTheRawDetectorStartsATwoChannelIQFile()
        {
            var gui = Recorder(out var control, out var source, out var tap, channels: 1);
            Find<RadButton>(gui, "recButton").PerformClick();
            source.Push(Fm(0, 4800));
            // Switching to RAW in the middle of the recording closes the audio file and starts an
            // IQ file.
            control.DetectorType = DetectorType.RAW;
            source.Push(Fm(4800, 4800));
            Find<RadButton>(gui, "recButton").PerformClick();

            var files = Files();
            Assert.Equal(2, files.Length);
            var audio = BasebandRecorderTests.ReadWav(files.Single(f => f.EndsWith("_AF.wav")));
            var iq = BasebandRecorderTests.ReadWav(files.Single(f => f.EndsWith("_IQ.wav")));
            Assert.Equal(1, audio.Channels);
            Assert.Equal(2, iq.Channels);
            // At 16 bits a mono frame is 2 bytes and an IQ frame 4 bytes, so the frames in both
            // files must add up to every frame the tap saw.
            Assert.Equal(tap.Samples.Count / 2, audio.Data.Length / 2 + iq.Data.Length / 4);
        }

        [Fact]
        public void StatusLabelsShowTheRecordingAndStoppingTheRadioEndsItAndClearsThem()
        {
            var gui = Recorder(out var control, out var source, out _);
            Find<RadButton>(gui, "recButton").PerformClick();
            for (var i = 0; i < 10; i++)
            {
                source.Push(Fm(4800 * i, 4800));
            }
            // Gives the panel's timer time to refresh the labels.
            BasebandRecorderTests.Pump(1100);
            Assert.Equal("00:00:01", Find<RadLabel>(gui, "durationLbl").Text);
            // Ten 4800-sample blocks make 48000 frames; × 2 channels × 2 bytes gives 192000 bytes,
            // shown as 0.18 MB.
            Assert.Equal(string.Format("{0:f2} MB", 192000 / 1048576.0), Find<RadLabel>(gui, "sizeLbl").Text);
            Assert.Equal("0", Find<RadLabel>(gui, "skippedBufferCountLbl").Text);
            // The format cannot be changed while a recording runs.
            Assert.False(Find<RadDropDownList>(gui, "sampleFormatCombo").Enabled);

            // Stopping the radio alone must end the recording and reset the button and labels.
            control.StopRadio();
            Assert.Equal("Record", Find<RadButton>(gui, "recButton").Text);
            Assert.Equal("00:00:00", Find<RadLabel>(gui, "durationLbl").Text);
            Assert.Equal("0 MB", Find<RadLabel>(gui, "sizeLbl").Text);
            var wav = BasebandRecorderTests.ReadWav(Files().Single());
            // Both the header's data size and the bytes actually read must match.
            Assert.Equal(192000, (int)wav.DataSize);
            Assert.Equal(192000, wav.Data.Length);
        }

        [Fact]
        public unsafe void RecordingStopsWhenTheFileIsFull()
        {
            var gui = Recorder(out _, out _, out _, sampleFormat: 2);
            var button = Find<RadButton>(gui, "recButton");
            button.PerformClick();
            // The hook the panel registered, fed 2 GiB of float audio in large blocks.
            var hook = (RecordingAudioProcessor)typeof(RecordingPanel).GetField("_audioProcessor", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(gui);
            // 1 << 20 floats, 4 MiB per call, so the 2 GiB limit is reached in a few hundred
            // calls.
            var block = new float[1 << 20];
            var watch = Stopwatch.StartNew();
            fixed (float* p = block)
            {
                // Runs until the panel puts the button back to "Record", with 30 seconds as the
                // upper bound.
                for (var i = 0; button.Text == "Stop" && watch.ElapsedMilliseconds < 30000; i++)
                {
                    if (hook.Enabled)
                    {
                        hook.Process(p, block.Length);
                    }
                    if (i % 64 == 0)
                    {
                        // Every 64 blocks the message loop runs so the panel can process its stop
                        // and update the button.
                        Application.DoEvents();
                    }
                }
            }
            Assert.Equal("Record", button.Text);
            var file = new FileInfo(Files().Single());
            // The file must end within 8 bytes below 2 GiB.
            Assert.InRange(file.Length, 2147483648L - 8, 2147483648L);
            // Deletes the large file at once instead of waiting for Dispose.
            File.Delete(file.FullName);
        }

        [Fact]
        public void SettingsAreKept()
        {
            var gui = Recorder(out _, out _, out _);
            Find<RadDropDownList>(gui, "sampleFormatCombo").SelectedIndex = 2;
            Find<RadDropDownList>(gui, "monoStereoCombo").SelectedIndex = 1;
            // Writes the changed indices to the shared settings store that the second plugin
            // reads.
            _plugins.Single().SaveSettings();

            var again = new SimpleAudioRecorderPlugin();
            // A second plugin on a separate control must show the saved choices after
            // LoadSettings.
            again.Initialize(HostTests.StartedControl(out _));
            again.LoadSettings();
            _plugins.Add(again);
            Assert.Equal(2, Find<RadDropDownList>(again.Gui, "sampleFormatCombo").SelectedIndex);
            Assert.Equal(1, Find<RadDropDownList>(again.Gui, "monoStereoCombo").SelectedIndex);
            Assert.Equal(_folder, Utils.GetStringSetting("plugin.audio.recorder.targetFolder", null));
            // The "Audio" subfolder exists even though nothing was recorded in this test.
            Assert.True(Directory.Exists(Path.Combine(_folder, "Audio")));
        }
    }
}
