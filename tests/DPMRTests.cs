/*
 * Tests the dPMR plug-in through a generic test class that joins a plug-in to a started host
 * control, drives its panel's controls by name and checks the audio, status labels, install check,
 * voice-marker file and saved settings. Each test instance owns one DigitalVoiceRig. On
 * construction the rig resets the plug-in's three settings and points the process's first argument
 * at Host.exe in the test folder. On Dispose it closes every joined plug-in, disposes shown forms,
 * resets the settings and restores the real arguments. Push keeps a running block count, so
 * successive calls continue one unbroken tone, and Tick pumps the message loop so the panel's
 * timer can update its labels.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using SDRSharp.Common;
using SDRSharp.DPMR;
using SDRSharp.Host;
using SDRSharp.Radio;
using Xunit;

namespace SDRSharp.Tests
{
    /// <summary>
    /// The dPMR plug-in joined to the host's control, with the plain decoder stand-in (no voice).
    /// </summary>
    public class DPMRTests : DigitalVoiceTests<DPMRPlugin>
    {
        /// <summary>
        /// The settings key prefix, the name of the mode's own status label, the plug-in's file
        /// name and the decoder library's file name; the status and install-check tests build their
        /// expected names and messages from these.
        /// </summary>
        public DPMRTests() : base("dpmr", "isDpmrLabel", "SDRSharp.DPMR.dll", "dpmr_full.dll")
        {
        }
    }

    /// <summary>
    /// The tests of a digital voice plug-in (dPMR, APCO): the two are built alike and differ in
    /// their names, their settings' prefix and their decoder library.
    /// </summary>
    public abstract class DigitalVoiceTests<TPlugin> : IDisposable where TPlugin : ISharpPlugin, new()
    {
        /// <summary>
        /// xUnit builds a new class instance for every test, so each test gets a fresh rig and its
        /// Dispose runs after every test.
        /// </summary>
        private readonly DigitalVoiceRig _rig;
        private readonly string _voiceLabel;
        private readonly string _assembly;
        private readonly string _decoder;

        protected DigitalVoiceTests(string settings, string voiceLabel, string assembly, string decoder)
        {
            _rig = new DigitalVoiceRig(settings);
            _voiceLabel = voiceLabel;
            _assembly = assembly;
            _decoder = decoder;
        }

        public void Dispose()
        {
            _rig.Dispose();
        }

        private TPlugin Join(SharpControl control)
        {
            return _rig.Join(new TPlugin(), control);
        }

        [Fact]
        public void EnabledTheDecoderTakesTheIqAndNonDigitalAudioPasses()
        {
            var control = HostTests.StartedControl(out var source);
            var plugin = Join(control);
            var audio = _rig.Listen(control);
            DigitalVoiceRig.Find<CheckBox>(plugin, "enableCheckBox").Checked = true;
            control.StartRadio();
            // Two seconds of IQ: more than the decoder's one-second FIFO holds unless it is read.
            _rig.Push(source, 20);
            _rig.Tick();

            // The pushed tone is 1 kHz at a 48000 Hz sample rate, and 4800 is one pushed block's
            // length; the range checks the host's demodulated tone still comes through while
            // decoding is on.
            Assert.InRange(Signal.Amplitude(audio.Samples.ToArray(), 1000, 48000, 4800), 0.08, 0.13);
            // The percentage has one or two whole digits and always ".0"; "lost 0" means the
            // decoder read all 20 blocks without overflowing its FIFO.
            Assert.Matches(@"^Buffer: use \d{1,2}\.0% lost 0$", DigitalVoiceRig.Find<Label>(plugin, "bufferLabel").Text);
        }

        [Fact]
        public void AlwaysMuteSilencesNonDigitalAudioOnlyWhileDecodingInNfm()
        {
            var control = HostTests.StartedControl(out var source);
            var plugin = Join(control);
            var audio = _rig.Listen(control);
            var enable = DigitalVoiceRig.Find<CheckBox>(plugin, "enableCheckBox");
            enable.Checked = true;
            DigitalVoiceRig.Find<CheckBox>(plugin, "muteAudioCheckBox").Checked = true;
            control.StartRadio();
            _rig.Push(source, 3);
            // The listener was registered after the plug-in joined, so it hears the plug-in's
            // output; with decoding on and always-mute set, every sample is zero.
            Assert.All(audio.Samples, x => Assert.Equal(0f, x));

            // Outside NFM the box greys and decoding stops, so the host's audio passes.
            control.DetectorType = DetectorType.AM;
            Assert.False(enable.Enabled);
            // Cleared so the next assertion sees only audio pushed after the switch to AM.
            audio.Samples.Clear();
            // An AM carrier, so the AM detector produces a tone rather than silence.
            _rig.Push(source, 3, am: true);
            Assert.Contains(audio.Samples, x => x != 0f);

            // Back in NFM the enable box is still checked, so decoding resumes; with mute off the
            // tone must pass again.
            control.DetectorType = DetectorType.NFM;
            DigitalVoiceRig.Find<CheckBox>(plugin, "muteAudioCheckBox").Checked = false;
            audio.Samples.Clear();
            _rig.Push(source, 3);
            Assert.Contains(audio.Samples, x => x != 0f);
        }

        [Fact]
        public void StatusShowsNoDigitalModeNoVoiceAndTheBufferUseWhilePlaying()
        {
            var control = HostTests.StartedControl(out var source);
            var plugin = Join(control);
            // WinForms reports Visible as true only when the control and all its parents are
            // shown, so the panel must sit on a shown form for these Visible checks to mean
            // anything.
            _rig.Show(plugin);
            DigitalVoiceRig.Find<CheckBox>(plugin, "enableCheckBox").Checked = true;
            control.StartRadio();
            _rig.Push(source, 5);
            _rig.Tick();
            Assert.True(DigitalVoiceRig.Find<Label>(plugin, "bufferLabel").Visible);
            // The pushed FM tone carries no digital mode, so neither the mode label nor the voice
            // label shows.
            Assert.False(DigitalVoiceRig.Find<Label>(plugin, _voiceLabel).Visible);
            Assert.False(DigitalVoiceRig.Find<Label>(plugin, "voiceLabel").Visible);
            Assert.StartsWith("Buffer: use ", DigitalVoiceRig.Find<Label>(plugin, "bufferLabel").Text);

            DigitalVoiceRig.Find<CheckBox>(plugin, "enableCheckBox").Checked = false;
            _rig.Tick();
            // Disabling the decoder resets the buffer status to zero use once the timer comes
            // round.
            Assert.Equal("Buffer: use 0.0% lost 0", DigitalVoiceRig.Find<Label>(plugin, "bufferLabel").Text);
        }

        [Fact]
        public void InstallCheckWantsThePlugInAndTheDecoderInOneFolder()
        {
            // Only the plug-in's file is present, so the decoder library is missing.
            Assert.Equal("ERROR: Did not find '" + _decoder + "'",
                _rig.CheckInstall(new TPlugin(), _assembly));
            // The plug-in sits in a Plugins subfolder while the decoder sits at the top.
            Assert.Equal("ERROR: '" + _assembly + "' and '" + _decoder + "' are not in same folder",
                _rig.CheckInstall(new TPlugin(), "Plugins/" + _assembly, _decoder));
            // A second copy of the decoder under old/ makes the check fail even though one copy is
            // beside the plug-in.
            Assert.Equal("ERROR: Should only be one copy of '" + _decoder + "'",
                _rig.CheckInstall(new TPlugin(), _assembly, _decoder, "old/" + _decoder));
        }

        [Fact]
        public void VoiceMarkerLeftByAnEarlierRunGoesAndAnotherProgramsStays()
        {
            _rig.InTemporaryFolder(() =>
            {
                // A marker that exists before the plug-in joins counts as stale, and joining
                // removes it.
                File.Create("DSD.VoiceActive").Dispose();
                var control = HostTests.StartedControl(out var source);
                var plugin = Join(control);
                Assert.False(File.Exists("DSD.VoiceActive"));

                DigitalVoiceRig.Find<CheckBox>(plugin, "enableCheckBox").Checked = true;
                control.StartRadio();
                // Created while the plug-in runs, this marker is not the plug-in's own, and
                // disabling leaves it in place.
                File.Create("DSD.VoiceActive").Dispose();
                _rig.Push(source, 3);
                _rig.Tick();
                DigitalVoiceRig.Find<CheckBox>(plugin, "enableCheckBox").Checked = false;
                Assert.True(File.Exists("DSD.VoiceActive"));
            });
        }

        [Fact]
        public void SettingsSavedOnCloseComeBackAndAct()
        {
            var plugin = Join(HostTests.StartedControl(out _));
            DigitalVoiceRig.Find<TrackBar>(plugin, "volumeTrackBar").Value = 70;
            DigitalVoiceRig.Find<CheckBox>(plugin, "enableCheckBox").Checked = true;
            DigitalVoiceRig.Find<CheckBox>(plugin, "muteAudioCheckBox").Checked = true;
            // The second plug-in below must bring back what this Close stores.
            plugin.Close();

            var control = HostTests.StartedControl(out var source);
            var again = Join(control);
            var audio = _rig.Listen(control);
            Assert.Equal(70, DigitalVoiceRig.Find<TrackBar>(again, "volumeTrackBar").Value);
            // Gain reads the panel's private player, which checks that the restored slider value
            // reached the player and not just the control.
            Assert.Equal(1.4f, DigitalVoiceRig.Gain(again), 3);
            control.StartRadio();
            _rig.Push(source, 2);
            // Enabled and always-mute both came back, so nothing is heard.
            Assert.All(audio.Samples, x => Assert.Equal(0f, x));
        }
    }

    /// <summary>
    /// What the digital voice plug-ins' tests share: the program's folder for their install check,
    /// an FM-modulated IQ source, a listener after the plug-in, and the panel's timer.
    /// </summary>
    internal sealed class DigitalVoiceRig : IDisposable
    {
        // The install check looks beside the program's exe (Application.ExecutablePath, the
        // process's first argument), which for the test host is elsewhere. While a test runs the
        // first argument names the host stand-in beside the tests, as when the program is started.
        [DllImport("__Internal")]
        private static extern int mono_runtime_set_main_args(int argc, string[] argv);

        /// <summary>
        /// Captured once; StartedFrom clones it, so this array always holds the real arguments for
        /// Dispose to restore.
        /// </summary>
        private readonly string[] _args = Environment.GetCommandLineArgs();
        private readonly List<ISharpPlugin> _plugins = new List<ISharpPlugin>();
        private readonly List<Form> _forms = new List<Form>();
        private readonly string _settings;
        /// <summary>
        /// Blocks pushed so far, across all Push calls, so the tone's phase carries on from one
        /// call to the next.
        /// </summary>
        private int _pushed;

        /// <summary>
        /// Each test starts from the plug-in's default settings (keys settings.*).
        /// </summary>
        public DigitalVoiceRig(string settings)
        {
            _settings = settings;
            // Reset runs here and in Dispose, so a test starts from defaults even if an earlier
            // run left other values.
            Reset();
            StartedFrom(AppDomain.CurrentDomain.BaseDirectory);
        }

        public void Dispose()
        {
            foreach (var plugin in _plugins)
            {
                plugin.Close();
            }
            _forms.ForEach(f => f.Dispose());
            Reset();
            mono_runtime_set_main_args(_args.Length, _args);
        }

        private void Reset()
        {
            // The defaults: gain 50, decoding off, always-mute off.
            Utils.SaveSetting(_settings + ".gain", 50);
            Utils.SaveSetting(_settings + ".enabled", false);
            Utils.SaveSetting(_settings + ".alwaysmute", false);
        }

        private void StartedFrom(string folder)
        {
            var args = (string[])_args.Clone();
            // Only the first argument changes; the rest stay as the test host passed them.
            args[0] = Path.Combine(folder, "Host.exe");
            mono_runtime_set_main_args(args.Length, args);
        }

        public T Join<T>(T plugin, ISharpControl control) where T : ISharpPlugin
        {
            plugin.Initialize(control);
            _plugins.Add(plugin);
            return plugin;
        }

        public static T Find<T>(ISharpPlugin plugin, string name) where T : Control
        {
            // Searches all nested controls; a missing name throws on the [0] index, and a control
            // of another type throws on the cast.
            return (T)plugin.Gui.Controls.Find(name, true)[0];
        }

        public static float Gain(ISharpPlugin plugin)
        {
            // Reflection on the private _player field and its Gain property; renaming either
            // breaks this helper.
            var player = plugin.Gui.GetType().GetField("_player", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(plugin.Gui);
            return (float)player.GetType().GetProperty("Gain").GetValue(player);
        }

        /// <summary>
        /// Records the demodulated audio after the plug-in's hook.
        /// </summary>
        public RecordingHook Listen(SharpControl control)
        {
            var audio = new RecordingHook();
            control.RegisterStreamHook(audio, ProcessorType.DemodulatorOutput);
            return audio;
        }

        /// <summary>
        /// Blocks of 0.1 s of a carrier FM-modulated with 1 kHz (2.5 kHz deviation), or AM-modulated,
        /// each followed by a pause that lets the decoder thread read them.
        /// </summary>
        public void Push(TestSource source, int blocks, bool am = false)
        {
            for (var b = 0; b < blocks; b++, _pushed++)
            {
                var iq = new Complex[4800];
                for (var i = 0; i < iq.Length; i++)
                {
                    // The sample index runs across blocks: with _pushed = 1 and i = 0 the angle is
                    // 2π·1000·4800/48000 = 2π·100, so each block holds exactly 100 cycles and the
                    // next block starts in phase.
                    var a = 2 * Math.PI * 1000 * (_pushed * iq.Length + i) / 48000.0;
                    // FM: a phase of 2.5·sin(a) is a modulation index of 2.5 on a 1 kHz tone,
                    // which is 2.5 kHz deviation; AM: a real magnitude of 0.5 ± 0.25.
                    iq[i] = am ? new Complex((float)(0.5 + 0.25 * Math.Sin(a)), 0) : Complex.FromAngle(2.5 * Math.Sin(a));
                }
                source.Push(iq);
                // Each 0.1 s block is followed by only 30 ms, so 20 blocks arrive in about 0.6 s,
                // faster than real time.
                Thread.Sleep(30);
            }
        }

        /// <summary>
        /// Lets the panel's 500 ms timer come round once.
        /// </summary>
        public void Tick()
        {
            // 600 ms is 100 ms longer than the timer's period, so at least one tick falls inside
            // the window; DoEvents dispatches it on this thread.
            var end = DateTime.Now.AddMilliseconds(600);
            while (DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        public void Show(ISharpPlugin plugin)
        {
            var form = new Form();
            form.Controls.Add(plugin.Gui);
            form.Show();
            _forms.Add(form);
        }

        /// <summary>
        /// Lays out a program folder with the named files (copies of the built ones), starts the
        /// plug-in from there and returns what its status line says.
        /// </summary>
        public string CheckInstall(ISharpPlugin plugin, params string[] files)
        {
            // A fresh folder per call, so calls never see each other's files.
            var folder = Path.Combine(Path.GetTempPath(), "install-" + Guid.NewGuid().ToString("N"));
            try
            {
                foreach (var file in files)
                {
                    var path = Path.Combine(folder, file);
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    // The copy source is the bare file name in the test folder, so "Plugins/x" and
                    // "old/x" both take the built file x and place it in a subfolder.
                    File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Path.GetFileName(file)), path);
                }
                // The plug-in now takes this folder as the program's folder for its install check.
                StartedFrom(folder);
                Join(plugin, HostTests.StartedControl(out _));
                var enable = Find<CheckBox>(plugin, "enableCheckBox");
                // A failed install check leaves the enable box disabled.
                Assert.False(enable.Enabled);
                return Find<Label>(plugin, "bufferLabel").Text;
            }
            finally
            {
                // Runs even when an assertion fails, so later tests start from the test folder and
                // no temporary folder is left behind.
                StartedFrom(AppDomain.CurrentDomain.BaseDirectory);
                Directory.Delete(folder, true);
            }
        }

        public void InTemporaryFolder(Action action)
        {
            // Kept so the current directory is restored afterwards; the marker test creates its
            // files relative to it.
            var before = Directory.GetCurrentDirectory();
            var folder = Path.Combine(Path.GetTempPath(), "cwd-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                Directory.SetCurrentDirectory(folder);
                action();
            }
            finally
            {
                Directory.SetCurrentDirectory(before);
                Directory.Delete(folder, true);
            }
        }
    }
}
