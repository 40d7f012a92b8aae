/*
 * Checks auxiliary VFO plug-in instances that each take a channel around their own frequency from
 * the host's IQ and record it to a WAV file. Vfo creates and sets up an instance through its panel
 * controls, and Record clicks its record button, once to start and once to stop around a Push.
 * Push feeds one second of complex tones in 4000-sample blocks. Read parses a 44-byte-header WAV
 * into complex samples, and Amplitude measures one tone's strength by correlating against it. The
 * constructor resets the static VFOPluginsCounter so instance numbering starts fresh in every
 * test, and Dispose deletes the temporary folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SDRSharp.AuxVFO;
using SDRSharp.Host;
using SDRSharp.Radio;
using Xunit;

namespace SDRSharp.Tests
{
    /// <summary>
    /// 024: auxiliary VFOs on the host's IQ, each recording its channel to a WAV file.
    /// </summary>
    public class AuxVFOTests : IDisposable
    {
        /// <summary>
        /// VFO frequencies are set relative to this value; the status text "Offset +9,000 Hz" for
        /// Centre + 9000 shows the host is tuned here.
        /// </summary>
        private const long Centre = 100000000;
        /// <summary>
        /// A unique folder per test instance, so no test sees another's files.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "auxvfo-" + Guid.NewGuid().ToString("N"));

        public AuxVFOTests()
        {
            // The counter is static and so shared by all instances; without the reset, numbering
            // would carry over from earlier tests and the saved settings would be looked up under
            // other numbers.
            AuxVFOPlugin.VFOPluginsCounter = 0;
        }

        public void Dispose()
        {
            if (Directory.Exists(_folder))
            {
                Directory.Delete(_folder, true);
            }
        }

        private static T Find<T>(Control gui, string name) where T : Control
        {
            return (T)gui.Controls.Find(name, true)[0];
        }

        /// <summary>
        /// A VFO of the plug-in set to the frequency and a 6 kHz band (6000 S/s from 48000).
        /// </summary>
        private AuxVFOPlugin Vfo(SharpControl control, long frequency, WavSampleFormat format = WavSampleFormat.PCM16Stereo, string folder = null)
        {
            var plugin = new AuxVFOPlugin();
            plugin.Initialize(control);
            // Set after Initialize so these values replace whatever the instance loaded from its
            // saved settings.
            Find<NumericUpDown>(plugin.Gui, "frequencyNumericUpDown").Value = frequency;
            Find<NumericUpDown>(plugin.Gui, "bandwidthNumericUpDown").Value = 6000;
            // Selects by the enum's value, so this relies on the combo box listing the formats in
            // enum order.
            Find<ComboBox>(plugin.Gui, "formatComboBox").SelectedIndex = (int)format;
            Find<TextBox>(plugin.Gui, "folderTextBox").Text = folder ?? _folder;
            return plugin;
        }

        private static void Record(AuxVFOPlugin plugin)
        {
            // The same button starts and stops, so calls come in pairs around the data to record.
            Find<Button>(plugin.Gui, "recordButton").PerformClick();
        }

        /// <summary>
        /// One second of IQ: a tone of amplitude 0.5 at each offset from the centre.
        /// </summary>
        private static void Push(TestSource source, params double[] offsets)
        {
            var iq = new Complex[48000];
            for (var i = 0; i < iq.Length; i++)
            {
                foreach (var offset in offsets)
                {
                    // Each offset adds a complex exponential of amplitude 0.5, so two offsets sum
                    // to a magnitude of up to 1.
                    iq[i] += Complex.FromAngle(2 * Math.PI * offset * i / 48000) * 0.5f;
                }
            }
            // Pushed as 12 blocks of 4000 samples, in the block sizes a live stream would deliver.
            for (var i = 0; i < iq.Length; i += 4000)
            {
                source.Push(iq.Skip(i).Take(4000).ToArray());
            }
        }

        private sealed class Wav
        {
            public int Tag;
            public int Channels;
            public int Rate;
            public int Bits;
            public int DataBytes;
            public int FileBytes;
            public Complex[] Samples;
        }

        private static Wav Read(string file)
        {
            // Reads fixed offsets of a plain 44-byte header: format tag at 20 (1 for PCM, 3 for
            // float), channels at 22, rate at 24, bits at 34, data size at 40, samples from 44.
            var bytes = File.ReadAllBytes(file);
            var wav = new Wav
            {
                Tag = BitConverter.ToInt16(bytes, 20),
                Channels = BitConverter.ToInt16(bytes, 22),
                Rate = BitConverter.ToInt32(bytes, 24),
                Bits = BitConverter.ToInt16(bytes, 34),
                DataBytes = BitConverter.ToInt32(bytes, 40),
                FileBytes = bytes.Length
            };
            var size = wav.Bits / 8;
            var count = wav.DataBytes / size;
            var values = new float[count];
            for (var i = 0; i < count; i++)
            {
                var at = 44 + i * size;
                // Float samples pass through unchanged, 16-bit ones are divided by 32767, and
                // 8-bit ones are unsigned around 128 and divided by 127.
                values[i] = size == 4 ? BitConverter.ToSingle(bytes, at) : size == 2 ? BitConverter.ToInt16(bytes, at) / 32767f : (bytes[at] - 128) / 127f;
            }
            wav.Samples = Enumerable.Range(0, count / wav.Channels).Select(i => new Complex(values[i * wav.Channels], wav.Channels == 2 ? values[i * 2 + 1] : 0)).ToArray();
            return wav;
        }

        /// <summary>
        /// The amplitude of the complex tone at the frequency (negative: below the VFO), over the
        /// second half.
        /// </summary>
        private static double Amplitude(Complex[] x, double frequency, double rate)
        {
            double re = 0, im = 0;
            // Only the second half is used, skipping the channel filter's start-up. At 6000 S/s
            // the last 3000 samples hold exactly 500 cycles of 1000 Hz.
            var start = x.Length / 2;
            for (var i = start; i < x.Length; i++)
            {
                var a = -2 * Math.PI * frequency * i / rate;
                re += x[i].Real * Math.Cos(a) - x[i].Imag * Math.Sin(a);
                im += x[i].Real * Math.Sin(a) + x[i].Imag * Math.Cos(a);
            }
            return Math.Sqrt(re * re + im * im) / (x.Length - start);
        }

        private Wav Recorded()
        {
            // Single throws if the folder holds no WAV or more than one, so each test must produce
            // exactly one file there.
            return Read(Directory.GetFiles(_folder, "*.wav").Single());
        }

        [Fact]
        public void RecordsTheChannelAtTheVfoToWavAtBaseband()
        {
            var control = HostTests.StartedControl(out var source);
            var plugin = Vfo(control, Centre + 9000);
            var status = Find<Label>(plugin.Gui, "statusLabel");
            Assert.Equal("Offset +9,000 Hz", status.Text);

            control.StartRadio();
            Record(plugin);
            // The channel's tone 1 kHz above the VFO, and one 12 kHz above it that the 6000 S/s
            // file would hold at 0 Hz if it were not filtered out.
            Push(source, 10000, 21000);
            Record(plugin);

            var wav = Recorded();
            // PCM format tag 1, two channels for I/Q, 6000 S/s and 16 bits, as PCM16Stereo
            // implies.
            Assert.Equal(new[] { 1, 2, 6000, 16 }, new[] { wav.Tag, wav.Channels, wav.Rate, wav.Bits });
            // The data size in the header matches the bytes actually written, which shows the
            // header was completed when recording stopped.
            Assert.Equal(wav.FileBytes - 44, wav.DataBytes);
            // One second at 6000 S/s gives at most 6000 frames; the slack of 10 allows for samples
            // held back by the filter.
            Assert.InRange(wav.Samples.Length, 5990, 6000);
            Assert.InRange(Amplitude(wav.Samples, 1000, 6000), 0.45, 0.52);
            Assert.True(Amplitude(wav.Samples, -1000, 6000) < 0.01);
            // Nothing at 0 Hz shows the 12 kHz tone was filtered out rather than aliased.
            Assert.True(Amplitude(wav.Samples, 0, 6000) < 0.01);
        }

        [Fact]
        public void EachFormatWritesItsSampleTypeAndChannels()
        {
            var control = HostTests.StartedControl(out var source);
            control.StartRadio();
            foreach (WavSampleFormat format in Enum.GetValues(typeof(WavSampleFormat)))
            {
                var folder = Path.Combine(_folder, format.ToString());
                // The VFO is 9 kHz below centre and the tone 8 kHz below, so the tone lands at +1
                // kHz in the channel.
                var plugin = Vfo(control, Centre - 9000, format, folder);
                Record(plugin);
                Push(source, -8000);
                Record(plugin);
                var wav = Read(Directory.GetFiles(folder).Single());
                var mono = format == WavSampleFormat.PCM8Mono || format == WavSampleFormat.PCM16Mono;
                // Float32 has 32 bits, PCM16 formats 16, and the rest 8. The format tag is 3 for
                // float and 1 for PCM.
                var bits = format == WavSampleFormat.Float32 ? 32 : format.ToString().StartsWith("PCM16") ? 16 : 8;
                Assert.Equal(new[] { format == WavSampleFormat.Float32 ? 3 : 1, mono ? 1 : 2, bits }, new[] { wav.Tag, wav.Channels, wav.Bits });
                // Data bytes equal frames × channels × bytes per sample; for PCM16Stereo, 6000
                // frames give 24000 bytes.
                Assert.Equal(wav.Samples.Length * wav.Channels * bits / 8, wav.DataBytes);
                // Mono holds I alone: the real cosine is half the tone at +1 kHz, half at -1 kHz.
                Assert.InRange(Amplitude(wav.Samples, 1000, 6000), mono ? 0.22 : 0.45, mono ? 0.27 : 0.52);
                // For stereo the lower bound is 0 and the upper 0.01, so there must be no mirror
                // at −1 kHz.
                Assert.InRange(Amplitude(wav.Samples, -1000, 6000), mono ? 0.22 : 0, mono ? 0.27 : 0.01);
            }
        }

        [Fact]
        public void EachInstanceRecordsItsOwnChannel()
        {
            var control = HostTests.StartedControl(out var source);
            var first = Vfo(control, Centre + 4000, folder: Path.Combine(_folder, "1"));
            var second = Vfo(control, Centre - 12000, folder: Path.Combine(_folder, "2"));
            control.StartRadio();
            Record(first);
            Record(second);
            // The tone at +5000 is 1 kHz above the first VFO (+4000), and the tone at −14000 is 2
            // kHz below the second (−12000). Each lies far outside the other's 6 kHz band.
            Push(source, 5000, -14000);
            // The first stops after one second; the second keeps recording through the next push,
            // so its file holds about two seconds (12000 frames).
            Record(first);
            Push(source, 5000, -14000);
            Record(second);

            var one = Read(Directory.GetFiles(Path.Combine(_folder, "1")).Single());
            var two = Read(Directory.GetFiles(Path.Combine(_folder, "2")).Single());
            Assert.InRange(one.Samples.Length, 5990, 6000);
            Assert.InRange(two.Samples.Length, 11990, 12000);
            Assert.True(Amplitude(one.Samples, 1000, 6000) > 0.45);
            Assert.True(Amplitude(one.Samples, -2000, 6000) < 0.01);
            Assert.True(Amplitude(two.Samples, -2000, 6000) > 0.45);
            Assert.True(Amplitude(two.Samples, 1000, 6000) < 0.01);
        }

        [Fact]
        public void EachInstanceKeepsItsSettingsUnderItsNumber()
        {
            var control = HostTests.StartedControl(out _);
            var first = Vfo(control, Centre + 30000, WavSampleFormat.PCM8Mono, "/tmp/one");
            var second = Vfo(control, Centre - 5000, WavSampleFormat.Float32, "/tmp/two");
            Find<NumericUpDown>(second.Gui, "bandwidthNumericUpDown").Value = 25000;
            // An offset of 30 kHz gives a status that flags the VFO as outside the received band.
            Assert.Equal("Offset +30,000 Hz (outside the received band)", Find<Label>(first.Gui, "statusLabel").Text);
            first.Close();
            second.Close();

            // The host's next start counts its instances from one again.
            AuxVFOPlugin.VFOPluginsCounter = 0;
            // Created and initialized in the same order as before, so each gets the number of the
            // one it replaces and loads that one's settings.
            var again = new[] { new AuxVFOPlugin(), new AuxVFOPlugin() };
            foreach (var plugin in again)
            {
                plugin.Initialize(control);
            }
            var shown = again.Select(p => string.Join(" ", Find<NumericUpDown>(p.Gui, "frequencyNumericUpDown").Value, Find<NumericUpDown>(p.Gui, "bandwidthNumericUpDown").Value,
                Find<ComboBox>(p.Gui, "formatComboBox").SelectedItem, Find<TextBox>(p.Gui, "folderTextBox").Text));
            // The second keeps its 25000 Hz bandwidth, set after Vfo, showing that every change is
            // saved and not only the first values.
            Assert.Equal(new[] { "100030000 6000 PCM8Mono /tmp/one", "99995000 25000 Float32 /tmp/two" }, shown);
        }
    }
}
