/*
 * Runs the shuttle controller plug-in against a started host control. Each test clears the
 * plug-in's stored settings and builds the plug-in by type name through PluginLoader inside an
 * open window. It chooses device types for the primary and secondary slots in the panel's combo
 * boxes, then injects button presses, jog clicks and shuttle ring moves through the device class's
 * static Press, Turn, Move and Zone calls. Results come from host control properties, the status
 * label and the timing of FilterBandwidth change notifications. Mapping editors are driven through
 * two timers, and saved settings are checked by joining again.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using SDRSharp.Common;
using SDRSharp.Host;
using SDRSharp.Radio;
using SDRSharp.ShuttlePlugin;
using Xunit;

namespace SDRSharp.Tests
{
    /// <summary>
    /// The shuttle controller plug-in (046) joined to the host's control as the host joins it, with
    /// the host's window open; device events come through the Contour device stand-in.
    /// </summary>
    public class ShuttleTests
    {
        /// <summary>
        /// The two device slots; an event sent to one slot acts only through that slot's own
        /// mapping.
        /// </summary>
        private const DeviceNo Primary = DeviceNo.SHUTTLEPRIMARY;
        private const DeviceNo Secondary = DeviceNo.SHUTTLESECONDARY;
        /// <summary>
        /// Indices in the device combo boxes, where 0 leaves the slot with no device.
        /// </summary>
        private const int Xpress = 1;
        private const int Pro = 2;

        private sealed class Joined : IDisposable
        {
            public Form Window;
            public SharpControl Control;
            public ISharpPlugin Plugin;
            /// <summary>
            /// Set by Close so that Dispose closes the plug-in only when the test has not already
            /// done so.
            /// </summary>
            public bool Closed;

            public T Find<T>(string name) where T : Control
            {
                // Single throws unless exactly one control in the panel has the name.
                return (T)Plugin.Gui.Controls.Find(name, true).Single();
            }

            /// <summary>
            /// The panel's status label, where each handled event writes its text.
            /// </summary>
            public string Status => Find<Label>("statusLabel").Text;

            public void Close()
            {
                Closed = true;
                Plugin.Close();
            }

            /// <summary>
            /// Closing the plug-in is what stores its settings; the window is disposed after.
            /// </summary>
            public void Dispose()
            {
                if (!Closed)
                {
                    Close();
                }
                Window.Dispose();
            }
        }

        /// <summary>
        /// The settings as on a first start (an empty value reads as the default).
        /// </summary>
        private static void FreshSettings()
        {
            // Empty strings are written rather than keys removed, so every key exists and reads as
            // its default.
            foreach (var key in new[] { "PrimaryProMap", "PrimaryExpressMap", "SecondaryProMap", "SecondaryExpressMap", "PrimaryDevice", "SecondaryDevice", "CustomFrequencyStep", "FrequencyStep", "CustomFilterStep", "FilterStep" })
            {
                Utils.SaveSetting("ShuttlePlugin." + key, "");
            }
        }

        /// <summary>
        /// A Pro mapping stored for the slot: buttons 0 on, the rest None; jog Frequency, shuttle
        /// FilterBandwidth.
        /// </summary>
        private static void ProMap(string slot, params ButtonMapping[] buttons)
        {
            // Worked: 17 slots, 0 to 14 for buttons, 15 for the jog and 16 for the shuttle ring;
            // passing nine mappings fills 0 to 8 and leaves 9 to 14 at 0.
            var map = new int[17];
            for (var i = 0; i < buttons.Length; i++)
            {
                map[i] = (int)buttons[i];
            }
            map[15] = (int)JogMapping.Frequency;
            map[16] = (int)ShuttleMapping.FilterBandwidth;
            // Stored as the comma list IntArrayToString writes, under ShuttlePlugin.<slot>ProMap;
            // it must be saved before Join for the plug-in to start with it.
            Utils.SaveSetting("ShuttlePlugin." + slot + "ProMap", Utils.IntArrayToString(map));
        }

        /// <summary>
        /// The host's window opened, the plug-in created and initialized on the host's control as
        /// the host does, its panel in the window.
        /// </summary>
        private static Joined Join()
        {
            // Shown first, so it is the open form that the ring test later deactivates.
            var joined = new Joined { Window = new Form { Text = "host" } };
            joined.Window.Show();
            joined.Control = HostTests.StartedControl(out _);
            var type = typeof(ControlPanel).Assembly.GetType("SDRSharp.ShuttlePlugin.ShuttlePlugin");
            joined.Plugin = PluginLoader.Create<ISharpPlugin>(type);
            joined.Plugin.Initialize(joined.Control);
            // The panel is added to the window only after Initialize has run on the host control.
            joined.Window.Controls.Add(joined.Plugin.Gui);
            return joined;
        }

        /// <summary>
        /// Primary is selected before secondary, each as 0, Xpress or Pro.
        /// </summary>
        private static Joined Join(int primary, int secondary)
        {
            var joined = Join();
            // Selecting an index registers that device for the slot and writes the outcome to the
            // status label.
            joined.Find<ComboBox>("primaryDeviceComboBox").SelectedIndex = primary;
            joined.Find<ComboBox>("secondaryDeviceComboBox").SelectedIndex = secondary;
            return joined;
        }

        private static void Pump(int milliseconds)
        {
            // Window messages are pumped for the given time so the plug-in's timers can fire; the
            // 2 ms sleep keeps the loop from spinning.
            var clock = Stopwatch.StartNew();
            while (clock.ElapsedMilliseconds < milliseconds)
            {
                Application.DoEvents();
                Thread.Sleep(2);
            }
        }

        /// <summary>
        /// Runs the action; the first dialog of type T it shows is handed to the edit, then closed
        /// with its close button. Message boxes shown meanwhile get the answer.
        /// </summary>
        private static void WithDialog<T>(Action open, Action<T> edit, DialogResult answer = DialogResult.Yes) where T : Form
        {
            // The timers are disposed as soon as open() returns, so handled becomes true only if
            // the dialog appears while open() is still running, inside its own message loop.
            ExceptionDispatchInfo error = null;
            var handled = false;
            // Two timers: the dialog's edit runs in one's tick while a message box it shows is
            // answered by the other's.
            using (var boxes = new System.Windows.Forms.Timer { Interval = 20 })
            using (var dialogs = new System.Windows.Forms.Timer { Interval = 20 })
            {
                boxes.Tick += (s, e) =>
                {
                    // Message boxes are picked out by a non-public msgbox_text field on their form
                    // type; setting DialogResult closes each with the chosen answer.
                    foreach (var box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic) != null).ToArray())
                    {
                        box.DialogResult = answer;
                    }
                };
                dialogs.Tick += (s, e) =>
                {
                    // Only a visible dialog of type T counts; handled and Stop keep the edit from
                    // running twice.
                    var dialog = Application.OpenForms.OfType<T>().FirstOrDefault(d => d.Visible);
                    if (dialog == null || handled)
                    {
                        return;
                    }
                    handled = true;
                    dialogs.Stop();
                    try
                    {
                        edit(dialog);
                    }
                    catch (Exception ex)
                    {
                        // An exception from the edit is kept and rethrown with its own stack after
                        // the dialog has closed, so a failed assert does not leave the dialog
                        // open.
                        error = ExceptionDispatchInfo.Capture(ex);
                    }
                    ((Button)dialog.Controls.Find("button2", false).Single()).PerformClick();
                };
                boxes.Start();
                // Both timers start before open() so their ticks can reach a dialog shown inside
                // it.
                dialogs.Start();
                open();
            }
            // Checked before the rethrow, so a dialog that never opened is reported first.
            Assert.True(handled, typeof(T).Name + " did not open");
            error?.Throw();
        }

        private static ComboBox Combo(Form dialog, string name)
        {
            // Searches only the dialog's direct children, unlike the panel lookups.
            return (ComboBox)dialog.Controls.Find(name, false).Single();
        }

        [Fact]
        public void ChoosingADeviceRegistersItsSlotAndTheEventsComeAsThatDevice()
        {
            FreshSettings();
            using (var joined = Join())
            {
                joined.Find<ComboBox>("primaryDeviceComboBox").SelectedIndex = Xpress;
                Assert.Equal("Primary 设备注册正常", joined.Status);
                joined.Find<ComboBox>("secondaryDeviceComboBox").SelectedIndex = Pro;
                Assert.Equal("Secondary 设备注册正常", joined.Status);

                // Express button 6 and Pro button 8 both toggle the radio by default.
                ContourShuttle.Press(Primary, 6);
                // The radio starts stopped, so the first press turns it on and the secondary
                // slot's press turns it off again.
                Assert.True(joined.Control.IsPlaying);
                Assert.Equal("切换电台 关/开", joined.Status);
                ContourShuttle.Press(Secondary, 8);
                Assert.False(joined.Control.IsPlaying);

                // Index 0 drops the primary device, so its next press changes nothing.
                joined.Find<ComboBox>("primaryDeviceComboBox").SelectedIndex = 0;
                ContourShuttle.Press(Primary, 6);
                Assert.False(joined.Control.IsPlaying);
            }
        }

        [Fact]
        public void WithoutTheDriverOnlyTheFailedSlotIsClearedAndSaved()
        {
            FreshSettings();
            using (var joined = Join(Xpress, 0))
            {
                // This variable makes the device class report that no driver is present; finally
                // clears it so later tests register normally.
                Environment.SetEnvironmentVariable("SHUTTLE_STANDIN_NODRIVER", "1");
                try
                {
                    joined.Find<ComboBox>("secondaryDeviceComboBox").SelectedIndex = Pro;
                }
                finally
                {
                    Environment.SetEnvironmentVariable("SHUTTLE_STANDIN_NODRIVER", null);
                }
                Assert.Equal("驱动程序未安装！", joined.Status);
                // Only the failed slot goes back to 0; the primary Express keeps working.
                Assert.Equal(0, joined.Find<ComboBox>("secondaryDeviceComboBox").SelectedIndex);
                Assert.Equal(Xpress, joined.Find<ComboBox>("primaryDeviceComboBox").SelectedIndex);
                ContourShuttle.Press(Primary, 6);
                Assert.True(joined.Control.IsPlaying);

                // Close writes the settings: the primary is saved as 1, Express, and the failed
                // secondary as 0.
                joined.Close();
                Assert.Equal(1, Utils.GetIntSetting("ShuttlePlugin.PrimaryDevice", -1));
                Assert.Equal(0, Utils.GetIntSetting("ShuttlePlugin.SecondaryDevice", -1));
            }
        }

        [Fact]
        public void ProButtonsSetTheDetectorsAndShowIt()
        {
            FreshSettings();
            using (var joined = Join(Pro, 0))
            {
                // Buttons 0-7 default to NFM, AM, LSB, USB, WFM, DSB, CW, RAW.
                var seen = new List<DetectorType>();
                // Buttons run from 7 down to 0 so every press changes the detector and the last
                // status names NFM, button 0's mapping.
                for (var button = 7; button >= 0; button--)
                {
                    ContourShuttle.Press(Primary, button);
                    seen.Add(joined.Control.DetectorType);
                }
                Assert.Equal(new[] { DetectorType.RAW, DetectorType.CW, DetectorType.DSB, DetectorType.WFM, DetectorType.USB, DetectorType.LSB, DetectorType.AM, DetectorType.NFM }, seen.ToArray());
                Assert.Equal("设NFM检波器", joined.Status);
            }
        }

        [Fact]
        public void ToggleButtonsFlipTheHostsSwitches()
        {
            FreshSettings();
            ProMap("Primary", ButtonMapping.ToggleRadio, ButtonMapping.ToggleSnapToGrid, ButtonMapping.ToggleFMStereo, ButtonMapping.ToggleSwapIQ,
                ButtonMapping.ToggleMute, ButtonMapping.ToggleMarkPeaks, ButtonMapping.ToggleTimeMarkers, ButtonMapping.ToggleSquelch, ButtonMapping.ToggleAGC);
            using (var joined = Join(Pro, 0))
            {
                var control = joined.Control;
                // The nine flags in the same order as the mappings on buttons 0 to 8.
                Func<bool[]> state = () => new[] { control.IsPlaying, control.SnapToGrid, control.FmStereo, control.SwapIq, control.AudioIsMuted, control.MarkPeaks, control.UseTimeMarkers, control.SquelchEnabled, control.UseAgc };
                var before = state();
                for (var button = 0; button < 9; button++)
                {
                    ContourShuttle.Press(Primary, button);
                }
                // One press each inverts all nine; a second round restores the starting state.
                Assert.Equal(before.Select(x => !x), state());
                for (var button = 0; button < 9; button++)
                {
                    ContourShuttle.Press(Primary, button);
                }
                Assert.Equal(before, state());
            }
        }

        [Fact]
        public void ZoomSquelchAndGainButtonsStayInTheirRangesAndModes()
        {
            FreshSettings();
            ProMap("Primary", ButtonMapping.FFTZoomIn, ButtonMapping.FFTZoomOut, ButtonMapping.SquelchLevelUp, ButtonMapping.SquelchLevelDown,
                ButtonMapping.IncreaseVolume, ButtonMapping.DecreaseVolume);
            using (var joined = Join(Pro, 0))
            {
                var control = joined.Control;
                // Worked: 49 plus two zoom-in presses stops at 50, and zoom-out from 0 stays at 0.
                control.Zoom = 49;
                ContourShuttle.Press(Primary, 0);
                ContourShuttle.Press(Primary, 0);
                Assert.Equal(50, control.Zoom);
                // The status is the text of the last handled button.
                Assert.Equal("放大FFT", joined.Status);
                control.Zoom = 0;
                ContourShuttle.Press(Primary, 1);
                Assert.Equal(0, control.Zoom);
                Assert.Equal("缩小FFT", joined.Status);

                // Squelch steps only in AM and NFM, within 0-100.
                control.SquelchThreshold = 99;
                // In USB the press is ignored; in AM, 99 plus two presses stops at 100; in NFM, 0
                // minus one stays at 0.
                control.DetectorType = DetectorType.USB;
                ContourShuttle.Press(Primary, 2);
                Assert.Equal(99, control.SquelchThreshold);
                control.DetectorType = DetectorType.AM;
                ContourShuttle.Press(Primary, 2);
                ContourShuttle.Press(Primary, 2);
                Assert.Equal(100, control.SquelchThreshold);
                control.SquelchThreshold = 0;
                control.DetectorType = DetectorType.NFM;
                ContourShuttle.Press(Primary, 3);
                Assert.Equal(0, control.SquelchThreshold);

                // Gain within 20-60, never in RAW.
                control.AudioGain = 59;
                // Worked: 59 plus two presses stops at 60, 21 minus two stops at 20, and in RAW
                // the press leaves 20 as it is.
                ContourShuttle.Press(Primary, 4);
                ContourShuttle.Press(Primary, 4);
                Assert.Equal(60, control.AudioGain);
                control.AudioGain = 21;
                ContourShuttle.Press(Primary, 5);
                ContourShuttle.Press(Primary, 5);
                Assert.Equal(20, control.AudioGain);
                control.DetectorType = DetectorType.RAW;
                ContourShuttle.Press(Primary, 4);
                Assert.Equal(20, control.AudioGain);
            }
        }

        [Fact]
        public void BandwidthButtonsUseTheFilterStepWhichStepButtonsChangeWithinThePanelsList()
        {
            FreshSettings();
            ProMap("Primary", ButtonMapping.FilterBandwidthUp, ButtonMapping.FilterBandWidthDown, ButtonMapping.IncreaseFrequencyStep,
                ButtonMapping.DecreaseFrequencyStep, ButtonMapping.IncreaseFilterStep, ButtonMapping.DecreaseFilterStep);
            using (var joined = Join(Pro, 0))
            {
                var control = joined.Control;
                var filterStep = joined.Find<ComboBox>("filterStepComboBox");
                var frequencyStep = joined.Find<ComboBox>("frequencyStepComboBox");
                // Worked: 12500 plus the 1 kHz step gives 13500; once the filter step moves up to
                // 10 kHz, one press down gives 13500 minus 10000, 3500.
                control.FilterBandwidth = 12500;
                filterStep.SelectedIndex = (int)StepType.OneKiloHertz;
                ContourShuttle.Press(Primary, 0);
                Assert.Equal(13500, control.FilterBandwidth);
                ContourShuttle.Press(Primary, 4);
                // Step buttons move the combo box's selected entry by one place.
                Assert.Equal((int)StepType.TenKiloHertz, filterStep.SelectedIndex);
                ContourShuttle.Press(Primary, 1);
                Assert.Equal(3500, control.FilterBandwidth);

                // The lists end at Custom (filter) and the host's step (frequency); 0 is the floor.
                filterStep.SelectedIndex = (int)StepType.Custom;
                ContourShuttle.Press(Primary, 4);
                Assert.Equal((int)StepType.Custom, filterStep.SelectedIndex);
                filterStep.SelectedIndex = 0;
                ContourShuttle.Press(Primary, 5);
                Assert.Equal(0, filterStep.SelectedIndex);
                frequencyStep.SelectedIndex = (int)StepType.UseSDRSharp;
                ContourShuttle.Press(Primary, 2);
                Assert.Equal((int)StepType.UseSDRSharp, frequencyStep.SelectedIndex);
                frequencyStep.SelectedIndex = 0;
                ContourShuttle.Press(Primary, 3);
                Assert.Equal(0, frequencyStep.SelectedIndex);
            }
        }

        [Fact]
        public void BandButtonsTuneToTheStartOfTheirBand()
        {
            FreshSettings();
            ProMap("Primary", ButtonMapping.TuneAirBand, ButtonMapping.TuneFMBroadcast, ButtonMapping.TuneAMBroadcast, ButtonMapping.Tune160m,
                ButtonMapping.Tune80m, ButtonMapping.Tune40m, ButtonMapping.Tune20m, ButtonMapping.Tune10m, ButtonMapping.Tune2m, ButtonMapping.Tune70cm);
            using (var joined = Join(Pro, 0))
            {
                var tuned = new List<long>();
                // The frequency is read after each press, before the next, and only the last
                // status is checked.
                for (var button = 0; button < 10; button++)
                {
                    ContourShuttle.Press(Primary, button);
                    tuned.Add(joined.Control.Frequency);
                }
                Assert.Equal(new long[] { 108000000, 88000000, 540000, 1800000, 3500000, 7000000, 14000000, 28000000, 144000000, 430000000 }, tuned);
                Assert.Equal("调谐70厘米波段", joined.Status);
            }
        }

        [Fact]
        public void AssignmentButtonsCycleOnlyTheCallingSlotsMappingAndWrap()
        {
            FreshSettings();
            // Express button 4: jog assignment up; button 5: shuttle assignment up (shuttle at Zoom).
            Utils.SaveSetting("ShuttlePlugin.SecondaryExpressMap", "38,36,1,26,27,3,8");
            // The secondary Express slot reads the mapping saved just before, while the primary
            // Express keeps its defaults.
            using (var joined = Join(Xpress, Xpress))
            {
                // A 1 kHz frequency step makes each primary jog click add 1000 Hz.
                joined.Find<ComboBox>("frequencyStepComboBox").SelectedIndex = (int)StepType.OneKiloHertz;
                ContourShuttle.Press(Secondary, 4);
                Assert.Equal("Secondary Jog Function: Offset", joined.Status);
                ContourShuttle.Press(Secondary, 5);
                Assert.Equal("Secondary Shuttle Function: Contrast", joined.Status);

                // The primary jog still tunes; the secondary one no longer does.
                var frequency = joined.Control.Frequency;
                ContourShuttle.Turn(Primary, JogDirection.Right);
                Assert.Equal(frequency + 1000, joined.Control.Frequency);
                // After the assignment change the secondary jog click leaves the frequency where
                // it was.
                ContourShuttle.Turn(Secondary, JogDirection.Right);
                Assert.Equal(frequency + 1000, joined.Control.Frequency);
            }
        }

        [Fact]
        public void AJogClickWithFrequencyMappedMovesByTheChosenStep()
        {
            FreshSettings();
            using (var joined = Join(Pro, 0))
            {
                // Worked: the host is at 100000000 Hz here, so one click right with the 10 kHz
                // step gives 100010000 and one click left returns.
                joined.Find<ComboBox>("frequencyStepComboBox").SelectedIndex = (int)StepType.TenKiloHertz;
                ContourShuttle.Turn(Primary, JogDirection.Right);
                Assert.Equal(100010000, joined.Control.Frequency);
                Assert.Equal("增加频率", joined.Status);
                ContourShuttle.Turn(Primary, JogDirection.Left);
                Assert.Equal(100000000, joined.Control.Frequency);
            }
        }

        [Fact]
        public void TheJogStepCanBeCustomOrTheHostsStep()
        {
            FreshSettings();
            using (var joined = Join(Pro, 0))
            {
                var control = joined.Control;
                joined.Find<ComboBox>("frequencyStepComboBox").SelectedIndex = (int)StepType.Custom;
                // Worked: 100000000 minus the custom 2500 gives 99997500; then, with the host's
                // step of 8330, 99997500 plus 8330 gives 100005830.
                joined.Find<NumericUpDown>("customFrequencyStepNumericUpDown").Value = 2500;
                ContourShuttle.Turn(Primary, JogDirection.Left);
                Assert.Equal(99997500, control.Frequency);

                joined.Find<ComboBox>("frequencyStepComboBox").SelectedIndex = (int)StepType.UseSDRSharp;
                control.StepSize = 8330;
                ContourShuttle.Turn(Primary, JogDirection.Right);
                Assert.Equal(100005830, control.Frequency);
            }
        }

        /// <summary>
        /// Times of the host's FilterBandwidth changes while the messages are pumped.
        /// </summary>
        private static List<long> BandwidthSteps(Joined joined, int milliseconds)
        {
            // The stopwatch starts before subscribing, so times count from this call; the handler
            // is removed once the pump ends.
            var clock = Stopwatch.StartNew();
            var steps = new List<long>();
            System.ComponentModel.PropertyChangedEventHandler handler = (s, e) =>
            {
                if (e.PropertyName == "FilterBandwidth")
                {
                    steps.Add(clock.ElapsedMilliseconds);
                }
            };
            joined.Control.PropertyChanged += handler;
            Pump(milliseconds);
            joined.Control.PropertyChanged -= handler;
            return steps;
        }

        private static double MeanGap(List<long> times)
        {
            // Pairs each time with the next and averages the gaps; it needs at least two times,
            // since Average throws on an empty sequence.
            return times.Zip(times.Skip(1), (a, b) => (double)(b - a)).Average();
        }

        [Fact]
        public void TheShuttleRingRepeatsAtItsZonesIntervalUntilBackAtRest()
        {
            FreshSettings();
            using (var joined = Join(Pro, 0))
            {
                // Worked: a 100 Hz step from 10000 with three or four repeats, about 300 ms apart
                // in one second, leaves 10300 or 10400; Move sets the direction and Zone how far
                // the ring is turned.
                joined.Find<ComboBox>("filterStepComboBox").SelectedIndex = (int)StepType.HundredHertz;
                joined.Control.FilterBandwidth = 10000;
                ContourShuttle.Move(Primary, ShuttleDirection.Right);
                ContourShuttle.Zone(Primary, 3);
                var steps = BandwidthSteps(joined, 1000);
                Assert.InRange(steps.Count, 3, 4);
                Assert.InRange(MeanGap(steps), 270, 360);
                Assert.Equal(10000 + 100 * steps.Count, joined.Control.FilterBandwidth);

                ContourShuttle.Zone(Primary, 6);
                ContourShuttle.Move(Primary, ShuttleDirection.Left);
                steps = BandwidthSteps(joined, 400);
                Assert.InRange(MeanGap(steps), 50, 90);
                Assert.Equal("减少滤波器带宽 <<<<<", joined.Status);

                // Zone 0 is the ring at rest, so no change arrives in 350 ms.
                ContourShuttle.Zone(Primary, 0);
                Assert.Empty(BandwidthSteps(joined, 350));

                // Leaving the host's window stops the repeats too.
                ContourShuttle.Zone(Primary, 5);
                // OnDeactivate is protected, so it is called by reflection on the first open form,
                // the window shown in Join.
                typeof(Form).GetMethod("OnDeactivate", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Application.OpenForms[0], new object[] { EventArgs.Empty });
                Assert.Empty(BandwidthSteps(joined, 350));
            }
        }

        [Fact]
        public void ThePanelsDebugButtonTurnsThePrimaryExpressRingLeftInZone3()
        {
            FreshSettings();
            using (var joined = Join(Xpress, 0))
            {
                // Worked: a 1 kHz filter step from 10000 with two changes in 750 ms leaves 8000;
                // zone 0 then ends the repeats.
                joined.Find<ComboBox>("filterStepComboBox").SelectedIndex = (int)StepType.OneKiloHertz;
                joined.Control.FilterBandwidth = 10000;
                joined.Find<Button>("debugButton").PerformClick();
                Assert.Equal("减少滤波器带宽", joined.Status);
                var steps = BandwidthSteps(joined, 750);
                Assert.Equal(2, steps.Count);
                Assert.Equal(8000, joined.Control.FilterBandwidth);
                ContourShuttle.Zone(Primary, 0);
                Assert.Empty(BandwidthSteps(joined, 350));
            }
        }

        [Fact]
        public void TheProEditorOpensForItsSlotChangesTheMappingAtOnceAndResetsToTheDefaults()
        {
            FreshSettings();
            using (var joined = Join(Pro, 0))
            {
                var control = joined.Control;
                // The edit runs while the primary editor is open; closing it applies the mapping
                // at once, so button 0 then gives AM and the jog raises zoom to 1.
                WithDialog<frmProMap>(() => joined.Find<Button>("primaryMapButton").PerformClick(), dialog =>
                {
                    Assert.Contains("编辑主设备映射", dialog.Text);
                    Assert.Equal((int)ButtonMapping.NFMDetector, Combo(dialog, "buttonMapCombo0").SelectedIndex);
                    Combo(dialog, "buttonMapCombo0").SelectedIndex = (int)ButtonMapping.AMDetector;
                    Combo(dialog, "jogMapCombo").SelectedIndex = (int)JogMapping.Zoom;
                });
                ContourShuttle.Press(Primary, 0);
                Assert.Equal(DetectorType.AM, control.DetectorType);
                ContourShuttle.Turn(Primary, JogDirection.Right);
                Assert.Equal(1, control.Zoom);

                WithDialog<frmProMap>(() => joined.Find<Button>("primaryMapButton").PerformClick(), dialog =>
                {
                    ((Button)dialog.Controls.Find("button1", false).Single()).PerformClick();
                    // button1 resets the combo boxes to their defaults while the editor is still
                    // open.
                    Assert.Equal((int)ButtonMapping.NFMDetector, Combo(dialog, "buttonMapCombo0").SelectedIndex);
                });
                ContourShuttle.Press(Primary, 0);
                Assert.Equal(DetectorType.NFM, control.DetectorType);
                // Reset gives the jog back its first-start assignment: the frequency.
                var frequency = control.Frequency;
                ContourShuttle.Turn(Primary, JogDirection.Right);
                // With first-start settings each jog click moves the frequency by 1 Hz.
                Assert.Equal(frequency + 1, control.Frequency);
            }
        }

        [Fact]
        public void TheExpressEditorEditsTheSecondarySlotAndResetsOnlyOnYes()
        {
            FreshSettings();
            using (var joined = Join(0, Xpress))
            {
                var control = joined.Control;
                // Answering No to the reset's question leaves the edited combo box as it is;
                // button 4 of the Express device is what reads combo 0's mapping here.
                WithDialog<frmExpressMap>(() => joined.Find<Button>("secondaryMapButton").PerformClick(), dialog =>
                {
                    Assert.Contains("编辑从设备映射", dialog.Text);
                    Combo(dialog, "buttonMapCombo0").SelectedIndex = (int)ButtonMapping.AMDetector;
                    ((Button)dialog.Controls.Find("button1", false).Single()).PerformClick();
                }, DialogResult.No);
                ContourShuttle.Press(Secondary, 4);
                Assert.Equal(DetectorType.AM, control.DetectorType);

                // This time the box gets Yes, so the reset happens, and button 4 then raises the
                // bandwidth by 1 Hz, the first-start filter step.
                WithDialog<frmExpressMap>(() => joined.Find<Button>("secondaryMapButton").PerformClick(), dialog =>
                {
                    Assert.Equal((int)ButtonMapping.AMDetector, Combo(dialog, "buttonMapCombo0").SelectedIndex);
                    ((Button)dialog.Controls.Find("button1", false).Single()).PerformClick();
                });
                var bandwidth = control.FilterBandwidth;
                ContourShuttle.Press(Secondary, 4);
                Assert.Equal(bandwidth + 1, control.FilterBandwidth);
            }
        }

        [Fact]
        public void DevicesStepsAndMappingsAreSavedOnCloseAndComeBack()
        {
            FreshSettings();
            // Button 0 moves the jog's assignment down, which from Frequency lands on
            // FilterBandwidth.
            ProMap("Primary", ButtonMapping.JogAssignmentDown);
            using (var joined = Join(Pro, Xpress))
            {
                joined.Find<ComboBox>("frequencyStepComboBox").SelectedIndex = (int)StepType.Custom;
                joined.Find<NumericUpDown>("customFrequencyStepNumericUpDown").Value = 2500;
                joined.Find<ComboBox>("filterStepComboBox").SelectedIndex = (int)StepType.OneKiloHertz;
                // The custom filter value is stored even while the 1 kHz entry is selected.
                joined.Find<NumericUpDown>("customFilterStepNumericUpDown").Value = 50;
                ContourShuttle.Press(Primary, 0);
                Assert.Equal("Primary Jog Function: FilterBandwidth", joined.Status);
            }

            // Join with no device indices: devices, steps and mappings all come from what the
            // first plug-in saved when Dispose closed it.
            using (var again = Join())
            {
                Assert.Equal(Pro, again.Find<ComboBox>("primaryDeviceComboBox").SelectedIndex);
                Assert.Equal(Xpress, again.Find<ComboBox>("secondaryDeviceComboBox").SelectedIndex);
                Assert.Equal((int)StepType.Custom, again.Find<ComboBox>("frequencyStepComboBox").SelectedIndex);
                Assert.Equal(2500, again.Find<NumericUpDown>("customFrequencyStepNumericUpDown").Value);
                Assert.Equal((int)StepType.OneKiloHertz, again.Find<ComboBox>("filterStepComboBox").SelectedIndex);
                Assert.Equal(50, again.Find<NumericUpDown>("customFilterStepNumericUpDown").Value);
                var bandwidth = again.Control.FilterBandwidth;
                ContourShuttle.Turn(Primary, JogDirection.Right);
                // The saved jog assignment now moves the bandwidth by the saved 1 kHz filter step.
                Assert.Equal(bandwidth + 1000, again.Control.FilterBandwidth);
            }
        }
    }
}
