using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using SDRSharp.Common;
using SDRSharp.DSD;
using SDRSharp.Host;
using SDRSharp.Radio;
using Xunit;

namespace SDRSharp.Tests
{
    /// <summary>
    /// 031 DSD Interface joined to the host: the mute list, the decoder it starts and its settings.
    /// </summary>
    public class DSDTests : IDisposable
    {
        private readonly DecoderRig _rig = new DecoderRig();

        public void Dispose()
        {
            _rig.Dispose();
        }

        private DSDPlugin Join(SharpControl control)
        {
            Utils.SaveSetting("DSDInterface.AlwaysMute", false);
            return _rig.Join(new DSDPlugin(), control);
        }

        [Fact]
        public void AListedFrequencyIsMutedThereAndNowhereElse()
        {
            var list = Path.Combine(DecoderRig.Folder, "digital_frequencies.xml");
            File.Delete(list);
            var control = HostTests.StartedControl(out var source);
            var plugin = Join(control);
            var heard = new RecordingHook();
            control.RegisterStreamHook(heard, ProcessorType.DemodulatorOutput);
            control.StartRadio();
            DecoderRig.Find<CheckBox>(plugin.Gui, "auxAudioEnableCheckBox").Checked = true;
            DecoderRig.Find<CheckBox>(plugin.Gui, "muteCheckBox").Checked = true;
            Assert.Contains("<Frequency>100000000</Frequency>", File.ReadAllText(list));

            Assert.True(_rig.Heard(source, heard).TrueForAll(x => x == 0f));
            control.Frequency = 100012500;
            Assert.Contains(_rig.Heard(source, heard), x => x != 0f);
            control.Frequency = 100000000;
            Assert.True(_rig.Heard(source, heard).TrueForAll(x => x == 0f));

            // Always mute silences every frequency; turned off, only the listed one stays muted.
            var always = DecoderRig.Find<CheckBox>(plugin.Gui, "alwaysMuteCheckBox");
            always.Checked = true;
            control.Frequency = 100025000;
            Assert.True(_rig.Heard(source, heard).TrueForAll(x => x == 0f));
            always.Checked = false;
            Assert.Contains(_rig.Heard(source, heard), x => x != 0f);
        }

        [Fact]
        public void StartDSDRunsTheDecoderWithItsArgumentsAndStopEndsIt()
        {
            Utils.SaveSetting("DSDInterface.Path", DecoderRig.DecoderPath);
            Utils.SaveSetting("DSDInterface.Arguments", " -i1 -o2");
            Utils.SaveSetting("DSDInterface.AuxArguments", "-wsl10.10");
            var control = HostTests.StartedControl(out _);
            var plugin = Join(control);
            control.StartRadio();
            var start = DecoderRig.Find<Button>(plugin.Gui, "startDSDButton");

            start.PerformClick();
            var decoder = _rig.StartedDecoder();
            Assert.EndsWith("with arguments: -i1 -o2 -wsl10.10", _rig.WaitForLog("started"));
            Assert.Equal("Stop DSD", start.Text);
            Assert.False(DecoderRig.Find<Button>(plugin.Gui, "configureButton").Enabled);
            // Starting the decoder also turns the aux output on.
            Assert.True(DecoderRig.Find<CheckBox>(plugin.Gui, "auxAudioEnableCheckBox").Checked);

            start.PerformClick();
            Assert.True(decoder.HasExited);
            Assert.Equal("Start DSD", start.Text);
            Assert.True(DecoderRig.Find<Button>(plugin.Gui, "configureButton").Enabled);
        }

        [Fact]
        public void TheConfigurationAndTheControlsAreKeptAcrossARestart()
        {
            var plugin = Join(HostTests.StartedControl(out _));
            var panel = (DSDPanel)plugin.Gui;
            using (var dialog = new DialogConfigure(panel))
            {
                dialog.Show();
                DecoderRig.Find<TextBox>(dialog, "pathTextBox").Text = "/opt/dsd/DSDPlus.exe";
                DecoderRig.Find<Button>(dialog, "defaultsButton").PerformClick();
                // What a double click in the device list sets: the decoder's input and output device.
                dialog.InputAudioDeviceIndex = 3;
                dialog.OutputAudioDeviceIndex = 4;
                DecoderRig.Find<CheckBox>(dialog, "fastlaneCheckBox").Checked = true;
                DecoderRig.Find<Button>(dialog, "okButton").PerformClick();
            }
            DecoderRig.Find<TrackBar>(plugin.Gui, "volumeTrackBar").Value = 20;
            DecoderRig.Find<CheckBox>(plugin.Gui, "alwaysMuteCheckBox").Checked = true;
            plugin.Close();

            var again = (DSDPanel)_rig.Join(new DSDPlugin(), HostTests.StartedControl(out _)).Gui;
            Assert.Equal("/opt/dsd/DSDPlus.exe", again.DsdPath);
            Assert.Equal(panel.DefaultArguments.Replace("-i1", "-i3").Replace("-o2", "-o4"), again.DsdArguments);
            Assert.Equal(panel.DefaultAuxArguments, again.DsdAuxArguments);
            Assert.True(again.DsdplusIsFastlane);
            Assert.True(again.AlwaysMute);
            Assert.True(DecoderRig.Find<CheckBox>(again, "alwaysMuteCheckBox").Checked);
            Assert.Equal(20, DecoderRig.Find<TrackBar>(again, "volumeTrackBar").Value);
        }
    }

    /// <summary>
    /// What the tests of the two DSD plug-ins share: the program's folder, the decoder stand-in
    /// and its log, an FM-modulated tone pushed through the host, and the panels' controls.
    /// </summary>
    internal sealed class DecoderRig : IDisposable
    {
        // Application.ExecutablePath is the process's first argument, which for the test host
        // names a folder elsewhere. While a test runs it names the host stand-in beside the tests,
        // so the plug-ins keep their lists, and look for Pack.dll, there.
        [DllImport("__Internal")]
        private static extern int mono_runtime_set_main_args(int argc, string[] argv);

        public static readonly string Folder = AppDomain.CurrentDomain.BaseDirectory;
        public static readonly string DecoderPath = Path.GetFullPath(Path.Combine(Folder, "..", "..", "bin", "dsd", "DSDPlus.exe"));
        private static readonly string DecoderLog = Path.Combine(Path.GetDirectoryName(DecoderPath), "DSDPlus.log");

        private readonly string[] _args = Environment.GetCommandLineArgs();
        private readonly List<ISharpPlugin> _plugins = new List<ISharpPlugin>();
        private long _pushed;

        public DecoderRig()
        {
            var args = (string[])_args.Clone();
            args[0] = Path.Combine(Folder, "Host.exe");
            mono_runtime_set_main_args(args.Length, args);
            File.Delete(DecoderLog);
        }

        public void Dispose()
        {
            _plugins.ForEach(p => p.Close());
            mono_runtime_set_main_args(_args.Length, _args);
        }

        public T Join<T>(T plugin, ISharpControl control) where T : ISharpPlugin
        {
            plugin.Initialize(control);
            _plugins.Add(plugin);
            return plugin;
        }

        public static T Find<T>(Control gui, string name) where T : Control
        {
            return (T)gui.Controls.Find(name, true)[0];
        }

        /// <summary>
        /// Moves the slider as the user does: its Scroll event follows.
        /// </summary>
        public static void Scroll(TrackBar trackBar, int value)
        {
            trackBar.Value = value;
            typeof(TrackBar).GetMethod("OnScroll", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(trackBar, new object[] { EventArgs.Empty });
        }

        /// <summary>
        /// Pushes the next blocks (0.1 s each) of a 1 kHz tone, FM-modulated with 2.4 kHz deviation
        /// on the tuned frequency, which NFM demodulates to an amplitude of 0.1.
        /// </summary>
        public void Push(TestSource source, int blocks)
        {
            for (var b = 0; b < blocks; b++)
            {
                var iq = new Complex[4800];
                for (var i = 0; i < iq.Length; i++, _pushed++)
                {
                    iq[i] = Complex.FromAngle(2.4 * Math.Sin(2 * Math.PI * 1000 * _pushed / 48000.0));
                }
                source.Push(iq);
            }
        }

        /// <summary>
        /// What the hook gets of the next two blocks.
        /// </summary>
        public List<float> Heard(TestSource source, RecordingHook hook)
        {
            hook.Samples.Clear();
            Push(source, 2);
            return new List<float>(hook.Samples);
        }

        /// <summary>
        /// The decoder process the plug-in has just started.
        /// </summary>
        public Process StartedDecoder()
        {
            var id = Regex.Match(WaitForLog("started"), @"process (\d+)").Groups[1].Value;
            return Process.GetProcessById(int.Parse(id));
        }

        /// <summary>
        /// The decoder's first log line that matches, waiting up to 10 s for it while meanwhile runs.
        /// </summary>
        public string WaitForLog(string pattern, Action meanwhile = null)
        {
            for (var watch = Stopwatch.StartNew(); watch.ElapsedMilliseconds < 10000; Thread.Sleep(50))
            {
                meanwhile?.Invoke();
                if (!File.Exists(DecoderLog))
                {
                    continue;
                }
                using (var reader = new StreamReader(new FileStream(DecoderLog, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        if (Regex.IsMatch(line, pattern))
                        {
                            return line;
                        }
                    }
                }
            }
            throw new TimeoutException("The decoder wrote no line matching " + pattern);
        }
    }
}
