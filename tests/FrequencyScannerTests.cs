/*
 * Drives the frequency scanner plugin through its own controls on a host control fed by
 * hand-pushed IQ, and checks where the radio is tuned as carriers appear and vanish. The
 * constructor saves the scanner settings before Initialize so the plugin loads them, adds channels
 * C, A and B, and starts the radio. Dispose stops the radio and closes the plugin and any pan-view
 * windows. Play builds 100 ms blocks of 4800 samples at 48 kHz and continues the time base across
 * calls through _pushed. Controls are found by name and clicked with PerformClick, or by calling
 * protected mouse handlers through reflection.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using SDRSharp.FrequencyScanner;
using SDRSharp.Host;
using SDRSharp.Radio;
using Xunit;

namespace SDRSharp.Tests
{
    /// <summary>
    /// 015 Frequency Scanner joined to the host's control, scanning channels 12.5 kHz apart around
    /// the centre (100 MHz, 48 kHz of IQ) while carriers come and go.
    /// </summary>
    public class FrequencyScannerTests : IDisposable
    {
        /// <summary>
        /// A, B and C are adjacent channels 12.5 kHz apart with B on the centre, so all three lie
        /// inside one 48 kHz screen.
        /// </summary>
        private const long Centre = 100000000;
        private const long A = Centre - 12500;
        private const long B = Centre;
        private const long C = Centre + 12500;

        private readonly SharpControl _control;
        private readonly TestSource _source;
        private readonly FrequencyScannerPlugin _plugin = new FrequencyScannerPlugin();
        /// <summary>
        /// A fixed seed makes the noise, and with it every measured level, the same on each run.
        /// </summary>
        private readonly Random _random = new Random(1);
        /// <summary>
        /// Counts blocks pushed over all Play calls; it sets each sample's absolute time so a
        /// carrier keeps its phase from one call to the next.
        /// </summary>
        private int _pushed;

        public FrequencyScannerTests()
        {
            // Saved before Initialize so the plugin reads them as it loads; the empty Channels
            // setting starts each test with no stored channel list.
            Utils.SaveSetting("FrequencyScanner.ScanLevel", 15);
            Utils.SaveSetting("FrequencyScanner.Hysteresis", 5);
            Utils.SaveSetting("FrequencyScanner.PauseToNextScreen", 500);
            Utils.SaveSetting("FrequencyScanner.Detect", 0);
            Utils.SaveSetting("FrequencyScanner.Channels", "");
            _control = HostTests.StartedControl(out _source);
            _plugin.Initialize(_control);
            // Each channel is entered through the plugin's own frequency box and Add button, as a
            // user would.
            foreach (var frequency in new[] { C, A, B })
            {
                Find<NumericUpDown>(_plugin.Gui, "frequencyNumericUpDown").Value = frequency;
                Find<Button>(_plugin.Gui, "addButton").PerformClick();
            }
            _control.StartRadio();
        }

        public void Dispose()
        {
            _control.StopRadio();
            _plugin.Close();
            foreach (var form in Application.OpenForms.OfType<ScanPanView>().ToArray())
            {
                form.Close();
            }
        }

        private static T Find<T>(Control parent, string name) where T : Control
        {
            // Searches all descendants and demands exactly one match, so a renamed or duplicated
            // control fails at once.
            return (T)parent.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// Pushes the seconds of IQ: faint noise and a carrier at each frequency with its
        /// amplitude.
        /// </summary>
        private void Play(double seconds, params (long frequency, double amplitude)[] carriers)
        {
            // Math.Round(seconds * 10) blocks of 100 ms; for example, 0.3 s gives 3 blocks of 4800
            // samples.
            for (var b = 0; b < Math.Round(seconds * 10); b++, _pushed++)
            {
                var iq = new Complex[4800];
                for (var i = 0; i < iq.Length; i++)
                {
                    // Time of this sample since the first block ever pushed, at 48000 samples per
                    // second.
                    var t = (_pushed * iq.Length + i) / 48000.0;
                    iq[i] = new Complex((float)(0.003 * Gauss()), (float)(0.003 * Gauss()));
                    foreach (var (frequency, amplitude) in carriers)
                    {
                        // Each carrier is a complex tone at its offset from the current centre,
                        // which is read per sample. After the scanner moves the centre, the same
                        // absolute frequency therefore lands at its new offset.
                        iq[i] += Complex.FromAngle(2 * Math.PI * (frequency - _control.CenterFrequency) * t) * (float)amplitude;
                    }
                }
                _source.Push(iq);
            }
        }

        private double Gauss()
        {
            // Box–Muller: one standard normal value from two uniform draws; 1 - NextDouble keeps
            // the log's argument in (0, 1] and away from zero.
            return Math.Sqrt(-2 * Math.Log(1 - _random.NextDouble())) * Math.Cos(2 * Math.PI * _random.NextDouble());
        }

        private void Scan()
        {
            Find<Button>(_plugin.Gui, "scanButton").PerformClick();
        }

        private ScanPanView OpenPanView()
        {
            Find<Button>(_plugin.Gui, "panViewButton").PerformClick();
            // The graph gets the channel list on the window's timer.
            Pump(300);
            return Application.OpenForms.OfType<ScanPanView>().Single();
        }

        private static void Click(ScanPanView view, string button)
        {
            Find<Button>(view, button).PerformClick();
        }

        /// <summary>
        /// Clicks the channel's bar in the graph (the channels A, B, C side by side).
        /// </summary>
        private static void Select(ScanPanView view, long frequency)
        {
            var graph = Find<ChannelAnalyzer>(view, "channelAnalyzer");
            // Bar centres are at 1/6, 3/6 and 5/6 of the width. (frequency - A) / 12500 is 0, 1 or
            // 2 for A, B or C, giving x = (2k + 1) · width / 6; for C on a 600-pixel graph, 5 ·
            // 600 / 6 = 500.
            var x = (int)((frequency - A) / 12500 * 2 + 1) * graph.ClientSize.Width / 6;
            // OnMouseDown is protected, so it is invoked through reflection to deliver a left
            // click at x, as the user's click would.
            typeof(Control).GetMethod("OnMouseDown", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(graph, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, 10, 0) });
        }

        private static void Pump(int milliseconds)
        {
            // Keeps processing window messages, and so the plugin's timers, for the given time in
            // 10 ms steps.
            var end = DateTime.Now.AddMilliseconds(milliseconds);
            while (DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        [Fact]
        public void StopsOnAChannelAboveTheScanLevelAndMovesOnAfterThePause()
        {
            Scan();
            Play(0.3, (C, 0.3));
            // Three blocks with a carrier on C are enough for the scan to stop there.
            Assert.Equal(C, _control.Frequency);

            // Held while it lasts, though another channel is active.
            Play(0.5, (C, 0.3), (A, 0.3));
            Assert.Equal(C, _control.Frequency);
            // With C gone the scan still holds C after 0.3 s, and has moved to A once a further
            // 0.6 s has passed.
            Play(0.3, (A, 0.3));
            Assert.Equal(C, _control.Frequency);
            Play(0.6, (A, 0.3));
            Assert.Equal(A, _control.Frequency);
        }

        [Fact]
        public void HysteresisHoldsAChannelThatFallsBelowTheScanLevel()
        {
            // In a channel a carrier of 0.3 measures about 43 dB over the noise, 0.03 about 23 dB.
            var view = OpenPanView();
            // At level 35 the 0.03 carrier (about 23 dB) cannot start a stop, but with hysteresis
            // 20 it keeps a channel already held. At 0.001, about 30 dB weaker still, the channel
            // is let go.
            Find<NumericUpDown>(view, "ScanLevelNumericUpDown").Value = 35;
            Find<NumericUpDown>(view, "hysteresisNumericUpDown").Value = 20;
            Scan();
            Play(0.3, (C, 0.03));
            // Nothing is above the level yet, so the radio is still on B, the frequency the
            // control started with.
            Assert.Equal(B, _control.Frequency);
            Play(0.3, (C, 0.3));
            Assert.Equal(C, _control.Frequency);

            Play(1.0, (C, 0.03), (A, 0.3));
            Assert.Equal(C, _control.Frequency);
            Play(1.0, (C, 0.001), (A, 0.3));
            Assert.Equal(A, _control.Frequency);
        }

        [Fact]
        public void ALockedChannelIsLeftAndPassedOverUntilUnlocked()
        {
            var view = OpenPanView();
            Scan();
            Play(0.3, (C, 0.3));
            // Selects and locks C while the scan is holding it.
            Select(view, C);
            Click(view, "lockButton");
            Play(0.3, (C, 0.3), (A, 0.3));
            // The locked C is left for A even though its carrier is still on.
            Assert.Equal(A, _control.Frequency);
            Play(1.0, (C, 0.3));
            // With only C active for a full second, the scan passes over it and stays on A.
            Assert.Equal(A, _control.Frequency);

            Click(view, "unLockButton");
            Play(0.3, (C, 0.3));
            Assert.Equal(C, _control.Frequency);
        }

        [Fact]
        public void PauseHoldsTheScanUntilResumed()
        {
            var view = OpenPanView();
            Scan();
            Play(0.3, (C, 0.3));
            // PauseButton toggles: the first click holds the scan on C, the second resumes it.
            Click(view, "PauseButton");
            Play(1.0, (A, 0.3));
            Assert.Equal(C, _control.Frequency);

            Click(view, "PauseButton");
            Play(0.3, (A, 0.3));
            Assert.Equal(A, _control.Frequency);
        }

        [Fact]
        public void StepsForwardAndBackThroughTheListRoundItsEnds()
        {
            var view = OpenPanView();
            // Paused before scanning starts, so only the forward and back buttons move the
            // frequency.
            Click(view, "PauseButton");
            Scan();
            var visited = new List<long>();
            foreach (var button in new[] { "forwardButton", "backButton", "backButton", "backButton" })
            {
                Click(view, button);
                Play(0.1);
                visited.Add(_control.Frequency);
            }
            // The last back step goes from A round to C.
            Assert.Equal(new[] { C, B, A, C }, visited);
        }

        [Fact]
        public void ScanningDelaysTheDemodulatedAudio()
        {
            var audio = new RecordingHook();
            _control.RegisterStreamHook(audio, ProcessorType.DemodulatorOutput);
            Func<int> onset = () =>
            {
                // Audio accumulates over both calls; start marks where this call's output begins.
                var start = audio.Samples.Count;
                // A carrier on B over faint noise: 0.5 s unmodulated, then 0.5 s of a 1 kHz tone
                // (2.5 kHz deviation).
                for (var b = 0; b < 10; b++)
                {
                    var iq = new Complex[4800];
                    for (var i = 0; i < iq.Length; i++)
                    {
                        iq[i] = Complex.FromAngle(b < 5 ? 0 : 2.5 * Math.Sin(2 * Math.PI * 1000 * i / 48000.0)) * 0.3f
                            + new Complex((float)(0.003 * Gauss()), (float)(0.003 * Gauss()));
                    }
                    _source.Push(iq);
                }
                // Past the receiver's own start (its filters settling).
                return audio.Samples.Skip(start).ToList().FindIndex(9600, x => Math.Abs(x) > 0.05f);
            };
            // Without scanning, the tone appears 24000 samples in, right after the 0.5 s
            // unmodulated half at 48 kHz, with 240 samples of slack.
            Assert.InRange(onset(), 24000, 24000 + 240);
            Scan();
            // While scanning, the same onset is expected 4800 samples later, i.e. 100 ms of added
            // delay.
            Assert.InRange(onset(), 28800, 28800 + 240);
        }

        [Fact]
        public void TheGraphShowsTheActiveChannelAndTheScanState()
        {
            var view = OpenPanView();
            Scan();
            Play(0.3, (C, 0.3));
            Pump(400);

            var graph = Find<ChannelAnalyzer>(view, "channelAnalyzer");
            using (var bitmap = new Bitmap(graph.Width, graph.Height))
            {
                graph.DrawToBitmap(bitmap, new Rectangle(0, 0, bitmap.Width, bitmap.Height));
                // True if any pixel in columns from to to - 1 is exactly LimeGreen.
                Func<int, int, bool> green = (from, to) => Enumerable.Range(from, to - from).Any(x =>
                    Enumerable.Range(0, bitmap.Height).Any(y => bitmap.GetPixel(x, y).ToArgb() == Color.LimeGreen.ToArgb()));
                // C's bar is the right-hand third (see Select), so only that third should carry
                // green.
                Assert.False(green(0, bitmap.Width * 2 / 3));
                Assert.True(green(bitmap.Width * 2 / 3, bitmap.Width));
            }
            Assert.Contains("Listening", view.Text);
        }

        [Fact]
        public void AQuietScreenIsLeftForTheNextAfterThePause()
        {
            // D is 100 kHz above the centre, outside the screen holding A, B and C, so reaching it
            // means moving the centre.
            const long D = Centre + 100000;
            Find<NumericUpDown>(_plugin.Gui, "frequencyNumericUpDown").Value = D;
            Find<Button>(_plugin.Gui, "addButton").PerformClick();
            Scan();
            // With nothing active, the centre stays for the first 0.3 s and has moved to D by 0.6
            // s.
            Play(0.3);
            Assert.Equal(Centre, _control.CenterFrequency);
            Play(0.3);
            Assert.Equal(D, _control.CenterFrequency);

            Play(0.3, (D, 0.3));
            Assert.Equal(D, _control.Frequency);
            Play(0.8);
            // After D's carrier stops the scan and then has been gone for 0.8 s, the scan moves
            // on, and the test expects the new centre at A.
            Assert.Equal(A, _control.CenterFrequency);
        }

        [Fact]
        public void ChannelsLocksAndLevelsSurviveARestart()
        {
            var view = OpenPanView();
            Find<NumericUpDown>(view, "ScanLevelNumericUpDown").Value = 40;
            Select(view, C);
            Click(view, "lockButton");
            // Closing the plugin is expected to save its state; a new plugin on a new control must
            // read it back.
            _plugin.Close();
            view.Close();

            var again = new FrequencyScannerPlugin();
            var control = HostTests.StartedControl(out var source);
            again.Initialize(control);
            try
            {
                Assert.Equal(3, Find<ListBox>(again.Gui, "channelListBox").Items.Count);
                Find<Button>(again.Gui, "panViewButton").PerformClick();
                Assert.Equal(40, Find<NumericUpDown>(Application.OpenForms.OfType<ScanPanView>().Single(), "ScanLevelNumericUpDown").Value);
                control.StartRadio();
                Find<Button>(again.Gui, "scanButton").PerformClick();
                // One block of a tone 12.5 kHz above the centre, i.e. on C; because C is locked,
                // the radio must stay on B.
                var iq = Enumerable.Range(0, 4800).Select(i => Complex.FromAngle(2 * Math.PI * 12500 * i / 48000.0) * 0.3f).ToArray();
                source.Push(iq);
                Assert.Equal(B, control.Frequency);
            }
            finally
            {
                control.StopRadio();
                again.Close();
            }
        }
    }
}
