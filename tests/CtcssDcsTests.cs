/*
 * Runs the CTCSS and DCS decoder plugins end to end on a host control set to NFM. Tests build
 * audio from Tone, SpeechNoise, Dcs and Add, and Push frequency-modulates it into IQ blocks for
 * the test source. Results come from the panel's labels after Pump lets its display timer run.
 * Squelch and mute behaviour is read from a hook that records the demodulated audio. Chosen tones
 * and the mute setting carry over to a new plugin, so several tests set them back before closing.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using SDRSharp.CTCSSDecoder;
using SDRSharp.DCSDecoder;
using SDRSharp.Host;
using SDRSharp.Radio;
using Xunit;

namespace SDRSharp.Tests
{
    /// <summary>
    /// The CTCSS (027) and DCS (028) decoders joined to the host's control, fed NFM IQ.
    /// </summary>
    public class CtcssDcsTests
    {
        private const double Rate = 48000;
        // The blocks the WAV player gives: 50 ms.
        private const int Block = 2400;

        // D023 as sent, first bit first: the code 023, the marker bits and the Golay check bits.
        private const int D023Word = 0x763813;
        // D754 as sent; turned round, the same word is also D076's and D203's, codes of no standard list.
        private const int D754Word = 0x20F9EC;

        [Fact]
        public void CtcssShowsTheToneUnderSpeech()
        {
            var control = Started(out var source);
            var plugin = new CTCSSDecoderPlugin();
            plugin.Initialize(control);
            control.StartRadio();

            // A 100 Hz tone at 0.15 under speech noise; with 1 meaning 5 kHz, the tone deviates
            // 0.15 × 5000 = 750 Hz.
            Push(source, Add(Tone(100, 1.0, 0.15), SpeechNoise(1.0, 0.5)));
            Pump();

            // The decoder counts whole samples between crossings: within 2 Hz, as its squelch.
            Assert.InRange(float.Parse(Text(plugin.Gui, "toneLabel").Split(' ')[0], CultureInfo.InvariantCulture), 98f, 102f);
            Assert.Equal("Tone detected", Text(plugin.Gui, "detectedLabel"));

            // Speech alone carries no tone.
            Push(source, SpeechNoise(1.0, 0.5));
            Pump();
            Assert.Equal("No tone", Text(plugin.Gui, "detectedLabel"));
        }

        [Fact]
        public void ToneSquelchPassesOnlyTheChosenTone()
        {
            var control = Started(out var source);
            var plugin = new CTCSSDecoderPlugin();
            plugin.Initialize(control);
            var audio = new RecordingHook();
            control.RegisterStreamHook(audio, ProcessorType.DemodulatorOutput);
            var tones = (ComboBox)Find(plugin.Gui, "squelchToneComboBox");
            control.StartRadio();
            var signal = Add(Tone(100, 1.0, 0.15), Tone(1000, 1.0, 0.5));

            // With 88.5 chosen and 100 Hz sent, the squelch stays shut, so every recorded sample
            // must be exactly 0.
            tones.SelectedItem = "88.5";
            Push(source, signal);
            Assert.All(audio.Samples, x => Assert.Equal(0f, x));

            tones.SelectedItem = "100.0";
            audio.Samples.Clear();
            Push(source, signal);
            // Muted until the first block is decoded, then open.
            var tail = audio.Samples.Skip(audio.Samples.Count / 2).ToArray();
            Assert.True(Signal.Amplitude(tail, 1000, Rate) > 0.01);

            // A retune closes the squelch again until the tone is heard there.
            control.Frequency += 25000;
            audio.Samples.Clear();
            // The 1000 Hz tone carries no CTCSS and sits 25000 Hz above Push's default 100 MHz,
            // following the retune; 0.05 s is 2400 samples, a single block.
            Push(source, Tone(1000, 0.05, 0.5), 100025000);
            Assert.All(audio.Samples, x => Assert.Equal(0f, x));
        }

        [Fact]
        public void CtcssControlsFollowTheRadioAndTheDetector()
        {
            var control = Started(out var source);
            var plugin = new CTCSSDecoderPlugin();
            plugin.Initialize(control);
            var tones = Find(plugin.Gui, "squelchToneComboBox");
            ((ComboBox)tones).SelectedItem = "88.5";
            var audio = new RecordingHook();
            control.RegisterStreamHook(audio, ProcessorType.DemodulatorOutput);
            // The combo box is enabled only while the radio runs and the detector is NFM.
            Assert.False(tones.Enabled);

            control.StartRadio();
            Assert.True(tones.Enabled);

            // Off NFM the controls are disabled and the tone squelch mutes nothing.
            control.DetectorType = DetectorType.AM;
            Assert.False(tones.Enabled);
            Push(source, Tone(1000, 0.1, 0.5));
            // Off NFM, audio gets through even though 88.5 is chosen and no tone is sent.
            Assert.Contains(audio.Samples, x => x != 0f);

            control.DetectorType = DetectorType.NFM;
            Assert.True(tones.Enabled);
            control.StopRadio();
            Assert.False(tones.Enabled);
        }

        [Fact]
        public void ChosenToneSurvivesARestart()
        {
            var plugin = new CTCSSDecoderPlugin();
            // The first plugin chooses 123.0 and is closed; a second plugin on a fresh control
            // must show that choice and mute a signal with no tone.
            plugin.Initialize(Started(out _));
            ((ComboBox)Find(plugin.Gui, "squelchToneComboBox")).SelectedItem = "123.0";
            plugin.Close();

            var control = Started(out var source);
            var again = new CTCSSDecoderPlugin();
            again.Initialize(control);
            var audio = new RecordingHook();
            control.RegisterStreamHook(audio, ProcessorType.DemodulatorOutput);
            control.StartRadio();
            Assert.Equal("123.0", ((ComboBox)Find(again.Gui, "squelchToneComboBox")).SelectedItem);
            Push(source, Tone(1000, 0.2, 0.5));
            Assert.All(audio.Samples, x => Assert.Equal(0f, x));
            ((ComboBox)Find(again.Gui, "squelchToneComboBox")).SelectedItem = "Off";
            // The choice is set back to Off just before closing so that 123.0 does not carry into
            // later tests.
            again.Close();
        }

        [Fact]
        public void DcsShowsTheReceivedCode()
        {
            var control = Started(out var source);
            var plugin = new DCSDecoderPlugin();
            plugin.Initialize(control);
            control.StartRadio();

            // 1.5 s is 72000 samples, about 201.6 bits or 8.8 repeats of the 23-bit word, at 0.15
            // under speech noise at 0.3.
            Push(source, Add(Dcs(D023Word, 1.5, 0.15), SpeechNoise(1.5, 0.3)));
            Pump();

            Assert.Equal("D023N", Text(plugin.Gui, "codeLabel"));
            // The bits label holds one character for each of the word's 23 bits.
            Assert.Equal(23, Text(plugin.Gui, "bitsLabel").Length);

            // A retune clears it.
            control.Frequency += 25000;
            // The label clears right after the frequency change, with no pump needed.
            Assert.Equal("---", Text(plugin.Gui, "codeLabel"));
        }

        [Fact]
        public void DcsNamesTheStandardCodeAmongItsRotations()
        {
            var control = Started(out var source);
            var plugin = new DCSDecoderPlugin();
            plugin.Initialize(control);
            control.StartRadio();

            Push(source, Dcs(D754Word, 1.5, 0.15));
            Pump();

            Assert.Equal("D754N", Text(plugin.Gui, "codeLabel"));
        }

        [Fact]
        public void DcsMuteSilencesTheAudioAndSurvivesARestart()
        {
            var control = Started(out var source);
            var plugin = new DCSDecoderPlugin();
            plugin.Initialize(control);
            var audio = new RecordingHook();
            control.RegisterStreamHook(audio, ProcessorType.DemodulatorOutput);
            control.StartRadio();
            var mute = (CheckBox)Find(plugin.Gui, "muteCheckBox");
            mute.Checked = true;

            Push(source, Add(Dcs(D023Word, 1.0, 0.15), Tone(1000, 1.0, 0.5)));
            Pump();
            // With mute set, every recorded sample must be exactly 0, even though a 1000 Hz tone
            // rides on the code.
            Assert.All(audio.Samples, x => Assert.Equal(0f, x));
            // The decoder still hears what the listener does not.
            Assert.Equal("D023N", Text(plugin.Gui, "codeLabel"));
            plugin.Close();

            var again = new DCSDecoderPlugin();
            control = Started(out source);
            again.Initialize(control);
            // A new plugin on a fresh control must start with mute set, as the closed one left it.
            Assert.True(((CheckBox)Find(again.Gui, "muteCheckBox")).Checked);
            ((CheckBox)Find(again.Gui, "muteCheckBox")).Checked = false;
            again.Close();
        }

        [Fact]
        public void DcsControlsFollowTheRadioAndTheDetector()
        {
            var control = Started(out var source);
            var plugin = new DCSDecoderPlugin();
            plugin.Initialize(control);
            var mute = (CheckBox)Find(plugin.Gui, "muteCheckBox");
            mute.Checked = true;
            var audio = new RecordingHook();
            control.RegisterStreamHook(audio, ProcessorType.DemodulatorOutput);
            // The mute box is enabled only while the radio runs and the detector is NFM.
            Assert.False(mute.Enabled);

            control.StartRadio();
            Assert.True(mute.Enabled);

            control.DetectorType = DetectorType.USB;
            Assert.False(mute.Enabled);
            Push(source, Tone(1000, 0.1, 0.5));
            Assert.Contains(audio.Samples, x => x != 0f);

            control.DetectorType = DetectorType.NFM;
            Assert.True(mute.Enabled);
            audio.Samples.Clear();
            Push(source, Tone(1000, 0.1, 0.5));
            // Back on NFM the mute applies again: a tone with no DCS code still gives only zeros.
            Assert.All(audio.Samples, x => Assert.Equal(0f, x));

            control.StopRadio();
            Assert.False(mute.Enabled);
            mute.Checked = false;
            plugin.Close();
        }

        private static SharpControl Started(out TestSource source)
        {
            var control = HostTests.StartedControl(out source);
            control.DetectorType = DetectorType.NFM;
            return control;
        }

        /// <summary>
        /// FM-modulates the audio (1 = 5 kHz deviation) on the tuned frequency and pushes it in the
        /// blocks a file source gives.
        /// </summary>
        private static void Push(TestSource source, float[] audio, long frequency = 100000000)
        {
            // offset is the carrier's distance from 100 MHz in Hz; the default frequency puts it
            // at 0.
            var offset = frequency - 100000000;
            var iq = new Complex[audio.Length];
            var phase = 0.0;
            for (var i = 0; i < audio.Length; i++)
            {
                // Adding the instantaneous frequency offset + 5000·audio to the phase each sample
                // keeps the phase continuous; an audio value of 1 advances it by 2π·5000/48000 per
                // sample.
                phase += 2 * Math.PI * (offset + 5000 * audio[i]) / Rate;
                iq[i] = Complex.FromAngle(phase);
            }
            // Only whole 2400-sample blocks are pushed and any shorter tail is dropped, so 0.05 s
            // gives one push and 1.0 s gives 20.
            for (var i = 0; i + Block <= iq.Length; i += Block)
            {
                source.Push(iq.Skip(i).Take(Block).ToArray());
            }
        }

        private static float[] Tone(double frequency, double seconds, double amplitude)
        {
            // seconds × 48000 is truncated to a sample count, for example 0.1 s gives 4800.
            return Signal.Tone(frequency, Rate, (int)(seconds * Rate), amplitude);
        }

        /// <summary>
        /// Noise in the speech band: many tones of random phase between 300 and 3000 Hz.
        /// </summary>
        private static float[] SpeechNoise(double seconds, double amplitude)
        {
            // The fixed seed makes every call return the same noise.
            var random = new Random(4);
            var x = new float[(int)(seconds * Rate)];
            const int count = 60;
            for (var k = 0; k < count; k++)
            {
                var f = 300 + random.NextDouble() * 2700;
                var p = random.NextDouble() * 2 * Math.PI;
                for (var i = 0; i < x.Length; i++)
                {
                    // Each of the 60 tones gets amplitude 2a/√60, about 0.129 for a = 0.5, so the
                    // total RMS is a·√2 whatever the count.
                    x[i] += (float)(amplitude * 2 / Math.Sqrt(count) * Math.Sin(2 * Math.PI * f * i / Rate + p));
                }
            }
            return x;
        }

        /// <summary>
        /// The word sent again and again at 134.4 bit/s, first bit first: a one is +amplitude.
        /// </summary>
        private static float[] Dcs(int word, double seconds, double amplitude)
        {
            var x = new float[(int)(seconds * Rate)];
            for (var i = 0; i < x.Length; i++)
            {
                // Each bit lasts about 357 samples (48000 / 134.4), taken from bit 0 upward; % 23
                // repeats the word with no gap.
                var bit = (int)(i * 134.4 / Rate) % 23;
                // word >> bit & 1 groups as (word >> bit) & 1, since shift binds tighter than &.
                x[i] = (float)((word >> bit & 1) != 0 ? amplitude : -amplitude);
            }
            return x;
        }

        private static float[] Add(float[] a, float[] b)
        {
            // Zip stops at the shorter array, so the sum has the length of the shorter input.
            return a.Zip(b, (x, y) => x + y).ToArray();
        }

        /// <summary>
        /// Lets the panel's display timer come round.
        /// </summary>
        private static void Pump()
        {
            var clock = Stopwatch.StartNew();
            // 300 ms of DoEvents lets WinForms timers on the test thread tick; the sleep keeps the
            // loop from spinning.
            while (clock.ElapsedMilliseconds < 300)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        private static Control Find(Control gui, string name)
        {
            // Searches all descendants; [0] throws IndexOutOfRangeException when no control has
            // the name.
            return gui.Controls.Find(name, true)[0];
        }

        private static string Text(Control gui, string name)
        {
            return Find(gui, name).Text;
        }
    }
}
