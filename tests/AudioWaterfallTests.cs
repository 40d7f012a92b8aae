/*
 * Checks a plug-in that shows demodulated audio as a waterfall on the host's control. The
 * constructor saves the plug-in's settings, starts a control in WFM mode and sets its
 * FrontControlHost callback to catch the waterfall the plug-in hands over. It then shows the form
 * and initializes the plug-in. Play feeds FM-modulated IQ in 100 ms blocks while pumping the
 * message loop so the waterfall's timer can draw, and Shown renders the waterfall to a bitmap and
 * measures what is lit. _pushed carries the sample position from one Play call to the next.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using SDRSharp.AudioWaterfall;
using SDRSharp.Common;
using SDRSharp.Host;
using SDRSharp.PanView;
using SDRSharp.Radio;
using Xunit;

namespace SDRSharp.Tests
{
    /// <summary>
    /// 023 Audio Waterfall joined to the host's control: its waterfall docked where the host puts
    /// front controls, the demodulated FM multiplex through its hook.
    /// </summary>
    public class AudioWaterfallTests : IDisposable
    {
        private readonly SharpControl _control;
        private readonly TestSource _source;
        private readonly Form _form = new Form { Width = 700, Height = 300 };
        private readonly AudioWaterfallPlugin _plugin = new AudioWaterfallPlugin();
        /// <summary>
        /// Null until Initialize calls the FrontControlHost callback; every test body reads it, so
        /// the plug-in must hand over its control during Initialize.
        /// </summary>
        private Waterfall _waterfall;
        /// <summary>
        /// Counts the 4800-sample blocks pushed so far, so each new block continues the phase of
        /// the last, even across Play calls.
        /// </summary>
        private int _pushed;

        public AudioWaterfallTests()
        {
            // Saved before Initialize so the plug-in starts from these known values: enabled,
            // offset 30, contrast 0, range 40, position 1.
            Utils.SaveSetting("enableAudioWaterfall", true);
            Utils.SaveSetting("AudioWaterfallOffset", 30);
            Utils.SaveSetting("AudioWaterfallContrast", 0);
            Utils.SaveSetting("AudioWaterfallRange", 40);
            Utils.SaveSetting("AudioWaterfallPosition", 1);
            _control = HostTests.StartedControl(out _source);
            _control.DetectorType = DetectorType.WFM;
            // The cast throws unless the control passed in is a Waterfall; docking it and adding
            // it to the form gives it a size to draw into.
            _control.FrontControlHost = (c, p) =>
            {
                _waterfall = (Waterfall)c;
                c.Dock = DockStyle.Bottom;
                _form.Controls.Add(c);
            };
            // As the host joins it: once its window is open.
            _form.Show();
            _plugin.Initialize(_control);
        }

        public void Dispose()
        {
            _control.StopRadio();
            _plugin.Close();
            _form.Dispose();
        }

        /// <summary>
        /// Searches the plug-in's panel and all its children by control name; throws if no control
        /// has that name.
        /// </summary>
        private T Find<T>(string name) where T : Control
        {
            return (T)_plugin.Gui.Controls.Find(name, true)[0];
        }

        /// <summary>
        /// Plays an FM carrier modulated with the tone (1 kHz deviation) for the time given, letting
        /// the waterfall's timer draw.
        /// </summary>
        private void Play(double tone, double seconds)
        {
            // Each pass is one 100 ms block (4800 samples at 48000 S/s), so 1.5 seconds gives 15
            // blocks.
            for (var b = 0; b < seconds * 10; b++, _pushed++)
            {
                var iq = new Complex[4800];
                for (var i = 0; i < iq.Length; i++)
                {
                    // The phase is (1000 / tone) · sin(2π·tone·t), a modulation index whose peak
                    // frequency deviation is always 1000 Hz; for a 1000 Hz tone the index is 1.
                    iq[i] = Complex.FromAngle(1000.0 / tone * Math.Sin(2 * Math.PI * tone * (_pushed * iq.Length + i) / 48000.0));
                }
                _source.Push(iq);
                // Pumping the UI for the block's own 100 ms keeps playback near real time and lets
                // the waterfall's timer fire between blocks.
                var end = DateTime.Now.AddMilliseconds(100);
                while (DateTime.Now < end)
                {
                    Application.DoEvents();
                    Thread.Sleep(5);
                }
            }
        }

        /// <summary>
        /// The columns of the newest line that show something, and how many lines show something.
        /// </summary>
        private (double centre, int lines) Shown()
        {
            using (var bitmap = new Bitmap(_waterfall.Width, _waterfall.Height))
            {
                _waterfall.DrawToBitmap(bitmap, new Rectangle(0, 0, bitmap.Width, bitmap.Height));
                // Any non-black pixel counts as lit.
                Func<int, int, bool> lit = (x, y) => bitmap.GetPixel(x, y).ToArgb() != Color.Black.ToArgb();
                // Row 0 is taken as the newest line; the average of its lit columns marks where
                // the tone sits, or -1 if nothing in that row is lit.
                var columns = Enumerable.Range(0, bitmap.Width).Where(x => lit(x, 0)).ToArray();
                var lines = Enumerable.Range(0, bitmap.Height).Count(y => Enumerable.Range(0, bitmap.Width).Any(x => lit(x, y)));
                return (columns.Length == 0 ? -1 : columns.Average(), lines);
            }
        }

        [Fact]
        public void DemodulatedToneShowsAtItsAudioFrequency()
        {
            _control.StartRadio();
            Play(1000, 1.5);

            // The axis runs from 0 Hz to half the filter bandwidth (6250 Hz).
            var (centre, lines) = Shown();
            // The tone should sit at 1000/6250 of the width, within 4 pixels either way; for a
            // 625-pixel waterfall that is column 100.
            Assert.InRange(centre, _waterfall.Width * 1000.0 / 6250 - 4, _waterfall.Width * 1000.0 / 6250 + 4);
            // 1.5 seconds of drawing should fill some lines but not the whole height; 10 to 60 is
            // the window the timer's rate is expected to land in.
            Assert.InRange(lines, 10, 60);
        }

        [Fact]
        public void PanelSetsTheDisplayAndEnableStopsAndResumesIt()
        {
            Find<TrackBar>("ContrastAudioWaterfall").Value = 12;
            Find<TrackBar>("OffsetAudioWaterfall").Value = 25;
            Find<TrackBar>("RangeAudioWaterfall").Value = 90;
            // Moving the track bars updates the waterfall's contrast, offset and range at once,
            // with no radio running.
            Assert.Equal(new[] { 12, 25, 90 }, new[] { _waterfall.Contrast, _waterfall.DisplayOffset, _waterfall.DisplayRange });

            _control.StartRadio();
            Play(1000, 0.5);
            var enable = Find<CheckBox>("enableAudioWaterfallCheckBox");
            enable.Checked = false;
            Assert.False(_waterfall.Visible);
            var before = Shown().lines;
            Play(1000, 0.5);
            enable.Checked = true;
            // While disabled, the waterfall drew no new lines, even though 0.5 s more audio was
            // played.
            Assert.Equal(before, Shown().lines);

            // Shown again while the radio plays, it draws again.
            Play(1000, 0.5);
            Assert.True(Shown().lines > before);
        }

        [Fact]
        public void FollowsTheHostsFilterBandwidthAndWaterfallSettings()
        {
            _control.FilterBandwidth = 20000;
            // With a 20000 Hz filter, the span is half of it (10000 Hz). Frequency is 10000 and
            // the centre is 5000, so the axis runs from 0 to 10000 Hz.
            Assert.Equal(new long[] { 10000, 10000, 5000 }, new long[] { _waterfall.SpectrumWidth, _waterfall.Frequency, _waterfall.CenterFrequency });
            Assert.Equal(new[] { _control.WAttack, _control.WDecay }, new[] { _waterfall.Attack, _waterfall.Decay });
        }

        [Fact]
        public void RefusesTuningFromTheWaterfall()
        {
            _control.FilterBandwidth = 10000;
            // Calls the protected OnMouseDown through reflection to simulate a left click at a
            // quarter of the width.
            typeof(Control).GetMethod("OnMouseDown", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(_waterfall, new object[] { new MouseEventArgs(MouseButtons.Left, 1, _waterfall.Width / 4, 10, 0) });
            // Neither the waterfall's frequency (half of 10000) nor the host's tuning moves in
            // response to the click.
            Assert.Equal(5000, _waterfall.Frequency);
            Assert.Equal(100000000, _control.Frequency);
        }

        [Fact]
        public void SettingsSurviveARestart()
        {
            Find<TrackBar>("ContrastAudioWaterfall").Value = 7;
            Find<TrackBar>("OffsetAudioWaterfall").Value = 33;
            Find<TrackBar>("RangeAudioWaterfall").Value = 120;
            Find<ComboBox>("PositioncomboBox").SelectedIndex = (int)PluginPosition.Top;
            _plugin.Close();

            var control = HostTests.StartedControl(out _);
            // Starts at Bottom, so the assertion below shows that the callback really passed the
            // saved Top position.
            var placed = PluginPosition.Bottom;
            control.FrontControlHost = (c, p) => placed = p;
            var again = new AudioWaterfallPlugin();
            // The plug-in was closed above, so this new instance on a new control reads only what
            // that closing saved.
            again.Initialize(control);
            Assert.Equal(PluginPosition.Top, placed);
            Assert.True(((CheckBox)again.Gui.Controls.Find("enableAudioWaterfallCheckBox", true)[0]).Checked);
            Assert.Equal(new[] { 7, 33, 120 }, new[] { "ContrastAudioWaterfall", "OffsetAudioWaterfall", "RangeAudioWaterfall" }
                .Select(n => ((TrackBar)again.Gui.Controls.Find(n, true)[0]).Value));
            again.Close();
        }
    }
}
