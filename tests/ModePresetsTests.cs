/*
 * Tests the Mode Presets plug-in through its panel and its editor dialog, driving both as a user
 * would. The constructor saves a 2 × 4 grid, button, font and overlay settings and a step list, so
 * each test starts from the same layout. Show initializes the plug-in, points its settings
 * persister at a per-test temporary folder by reflection and loads presets from there, then docks
 * the panel in a shown form. Protected mouse handlers are invoked by reflection. Edit and
 * MessageBoxes poll open forms from a WinForms timer, because the dialogs they reach are modal and
 * hold the calling line until closed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using SDRSharp.Host;
using SDRSharp.ModePresets;
using SDRSharp.PanView;
using SDRSharp.Radio;
using Xunit;

namespace SDRSharp.Tests
{
    /// <summary>
    /// A source that cannot tune: the host then only moves the VFO inside the displayed band.
    /// </summary>
    internal unsafe class FixedSource : IFrontendController, IIQStreamController
    {
        public double Samplerate => 48000;

        public void Open()
        {
        }

        public void Close()
        {
        }

        /// <summary>
        /// The callback is never called, so no samples flow from this source.
        /// </summary>
        public void Start(SamplesAvailableDelegate callback)
        {
        }

        public void Stop()
        {
        }
    }

    /// <summary>
    /// 038 Mode Presets joined to the host's control: its panel in a window, its buttons clicked
    /// and its editor filled in as a user would.
    /// </summary>
    public class ModePresetsTests : IDisposable
    {
        /// <summary>
        /// A new GUID per test instance keeps each test's preset file apart from every other run.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "ModePresetsTests-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Show leaves its forms open; they are collected here so Dispose can release them.
        /// </summary>
        private readonly List<Form> _forms = new List<Form>();

        public ModePresetsTests()
        {
            Directory.CreateDirectory(_folder);
            // Two rows of four columns give buttons 1 to 8, so slot 4 exists but is empty in the
            // recall test.
            Utils.SaveSetting("ModePresets.NumberPresetRows", 2);
            Utils.SaveSetting("ModePresets.NumberPresetColumns", 4);
            Utils.SaveSetting("ModePresets.ButtonHeight", 26);
            Utils.SaveSetting("ModePresets.UseButtonBorder", true);
            Utils.SaveSetting("ModePresets.FontSize", 8.25);
            Utils.SaveSetting("ModePresets.FontStyle", 0);
            Utils.SaveSetting("ModePresets.ShowInfoOnSpectrum", false);
            Utils.SaveSetting("plugin.bandPlan.autoUpdateSettings", false);
            // A comma-separated list; the editor's step combo shows these three entries in the
            // step-size test.
            Utils.SaveSetting("stepSizes", "1 kHz,12.5 kHz,25 kHz");
        }

        public void Dispose()
        {
            foreach (var form in _forms)
            {
                form.Dispose();
            }
            // The recursive delete also removes the preset file the editor and Close write into
            // the folder.
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Joins the plug-in to the control and shows its panel in a window, as the host does.
        /// The preset file is kept in this test's folder rather than beside the test runner, which
        /// every checkout shares; the panel starts with what that folder holds.
        /// </summary>
        private ModePresetsPanel Show(SharpControl control, out ModePresetsPlugin plugin)
        {
            plugin = new ModePresetsPlugin();
            plugin.Initialize(control);
            var panel = (ModePresetsPanel)plugin.Gui;
            // The folder must be redirected before ReadStoredPresets, or the presets would be read
            // from the persister's default folder.
            var persister = Persister(panel);
            // Keyed by preset number; two stored presets with the same number would make
            // ToDictionary throw.
            panel.Presets = persister.ReadStoredPresets().ToDictionary(p => p.presetNumber);
            var form = new Form { Width = 400, Height = 300 };
            _forms.Add(form);
            panel.Dock = DockStyle.Top;
            form.Controls.Add(panel);
            form.Show();
            // Handles the messages queued by showing the form, so the buttons are laid out before
            // a test clicks them.
            Application.DoEvents();
            return panel;
        }

        private SettingsPersister Persister(ModePresetsPanel panel)
        {
            // Reads and writes private fields by name; if either field is not found GetField
            // returns null and the chained call throws NullReferenceException.
            var persister = (SettingsPersister)typeof(ModePresetsPanel).GetField("_settingsPersister", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(panel);
            typeof(SettingsPersister).GetField("_settingsFolder", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(persister, _folder);
            return persister;
        }

        private static Button PresetButton(ModePresetsPanel panel, int number)
        {
            // Buttons are named preset{n}Button; Single throws if none or several match, e.g. a
            // slot past the grid.
            return (Button)panel.Controls.Find("preset" + number + "Button", true).Single();
        }

        private static void MouseUp(Control control, MouseButtons button, int x = 5, int y = 5)
        {
            // Calls the protected handler with one click at (x, y) in client coordinates, without
            // moving the real mouse.
            typeof(Control).GetMethod("OnMouseUp", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { new MouseEventArgs(button, 1, x, y, 0) });
        }

        private static void DoubleClick(Control control)
        {
            typeof(Control).GetMethod("OnDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { EventArgs.Empty });
        }

        private static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// Right-clicks the preset's button and hands the editor it opens to the action, which
        /// ends it (Save or close); an editor the action leaves open is closed.
        /// </summary>
        private static void Edit(ModePresetsPanel panel, int number, Action<OpenSetPresetDialog> action)
        {
            // An exception thrown inside the tick would surface in the modal message loop rather
            // than here, so it is captured and rethrown after the dialog closes, keeping its
            // original stack trace.
            ExceptionDispatchInfo error = null;
            using (var timer = new Timer { Interval = 20 })
            {
                timer.Tick += (s, e) =>
                {
                    // Ticks every 20 ms until a visible editor exists; earlier ticks return
                    // without doing anything.
                    var dialog = Application.OpenForms.OfType<OpenSetPresetDialog>().FirstOrDefault(d => d.Visible);
                    if (dialog == null)
                    {
                        return;
                    }
                    // Stopped before the action runs so a later tick cannot hand the same dialog
                    // to the action twice while it is still open, e.g. during a nested message
                    // box.
                    timer.Stop();
                    try
                    {
                        action(dialog);
                    }
                    catch (Exception ex)
                    {
                        error = ExceptionDispatchInfo.Capture(ex);
                    }
                    if (dialog.Visible)
                    {
                        dialog.Close();
                    }
                };
                timer.Start();
                // The right click opens the editor modally, so this call returns only after the
                // tick has run the action and the dialog has closed.
                MouseUp(PresetButton(panel, number), MouseButtons.Right);
            }
            // Rethrows the first failure from the action, if any, once the timer is gone.
            error?.Throw();
        }

        private static void Save(OpenSetPresetDialog dialog)
        {
            Find<Button>(dialog, "okButton").PerformClick();
        }

        /// <summary>
        /// The text of each message box the action shows (Mono's message box form), closing each.
        /// </summary>
        private static List<string> MessageBoxes(Action action)
        {
            // The timer keeps running while the action runs, so every box shown is recorded and
            // closed in turn.
            var shown = new List<string>();
            using (var timer = new Timer { Interval = 20 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (var form in Application.OpenForms.Cast<Form>().ToArray())
                    {
                        // Only Mono's message box form has this private field; for any other open
                        // form GetField returns null and the form is left alone.
                        var text = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                        if (text != null)
                        {
                            shown.Add((string)text.GetValue(form));
                            form.Close();
                        }
                    }
                };
                timer.Start();
                action();
            }
            return shown;
        }

        [Fact]
        public void RecallingAStoredPresetSetsItsValuesOnTheHost()
        {
            var control = HostTests.StartedControl(out _);
            var panel = Show(control, out _);
            panel.Presets[3] = new SDRSharpSettings
            {
                presetNumber = 3, Name = "Air",
                UseDetector = true, Detector = (int)DetectorType.AM,
                UseFilterBandwidth = true, FilterBandwidth = 8000,
                UseFilterOrder = true, FilterOrder = 300,
                UseSquelch = true, SquelchEnable = true, SquelchThreshold = 40,
                UseStepSize = true, Stepsize = 8330,
                UseFrequency = true, Frequency = 118100000, FrequencyAsCenter = true,
                UseSnap = true, SnapEnabled = true,
                UseAgc = true, AgcEnabled = true, AgcHang = true, AgcThreshold = -80, AgcDecay = 300, AgcSlope = 2,
                UseZoom = true, Zoom = 5
            };

            // A left click recalls the preset in that slot onto the control.
            MouseUp(PresetButton(panel, 3), MouseButtons.Left);

            Assert.Equal(DetectorType.AM, control.DetectorType);
            Assert.Equal(8000, control.FilterBandwidth);
            Assert.Equal(300, control.FilterOrder);
            Assert.True(control.SquelchEnabled);
            Assert.Equal(40, control.SquelchThreshold);
            Assert.Equal(8330, control.StepSize);
            // FrequencyAsCenter puts 118.1 MHz into both the centre and the VFO.
            Assert.Equal(118100000, control.CenterFrequency);
            Assert.Equal(118100000, control.Frequency);
            Assert.True(control.SnapToGrid);
            Assert.True(control.UseAgc);
            Assert.True(control.AgcHang);
            Assert.Equal(-80, control.AgcThreshold);
            Assert.Equal(300, control.AgcDecay);
            Assert.Equal(2, control.AgcSlope);
            Assert.Equal(5, control.Zoom);
        }

        [Fact]
        public void RecallAppliesSquelchStereoCwShiftAndAgcOnlyInTheModesThatUseThem()
        {
            var control = HostTests.StartedControl(out _);
            control.SquelchEnabled = false;
            control.UseAgc = false;
            var panel = Show(control, out _);
            // Every preset carries the same squelch, stereo, CW shift and AGC values, so only the
            // detector decides which ones take effect.
            SDRSharpSettings Preset(int number, DetectorType detector)
            {
                return new SDRSharpSettings
                {
                    presetNumber = number, Name = detector.ToString(), UseDetector = true, Detector = (int)detector,
                    UseSquelch = true, SquelchEnable = true, SquelchThreshold = 20,
                    UseFmStereo = true, FmStereoEnabled = true, UseCwShift = true, CwShift = 700,
                    UseAgc = true, AgcEnabled = true
                };
            }
            panel.Presets[1] = Preset(1, DetectorType.WFM);
            panel.Presets[2] = Preset(2, DetectorType.CW);
            // Slot 3 has an empty name and only a USB detector, and slot 4 is never set.
            panel.Presets[3] = new SDRSharpSettings { presetNumber = 3, Name = "", UseDetector = true, Detector = (int)DetectorType.USB };

            // WFM on this host (it has a theme): squelch and stereo apply, CW shift and AGC do not.
            MouseUp(PresetButton(panel, 1), MouseButtons.Left);
            Assert.Equal(DetectorType.WFM, control.DetectorType);
            Assert.True(control.SquelchEnabled);
            Assert.Equal(20, control.SquelchThreshold);
            Assert.True(control.FmStereo);
            // The shift stays at 600 rather than the preset's 700, and AGC stays off as set above.
            Assert.Equal(600, control.CWShift);
            Assert.False(control.UseAgc);

            // CW: the shift and AGC apply, squelch does not.
            control.SquelchEnabled = false;
            MouseUp(PresetButton(panel, 2), MouseButtons.Left);
            Assert.Equal(DetectorType.CW, control.DetectorType);
            Assert.Equal(700, control.CWShift);
            Assert.True(control.UseAgc);
            Assert.False(control.SquelchEnabled);

            // An unnamed slot and an empty one change nothing.
            MouseUp(PresetButton(panel, 3), MouseButtons.Left);
            MouseUp(PresetButton(panel, 4), MouseButtons.Left);
            // The detector is still CW: neither click changed it to USB or anything else.
            Assert.Equal(DetectorType.CW, control.DetectorType);
        }

        [Fact]
        public void AFixedSourceIsOnlyTunedInsideItsDisplayedBand()
        {
            // Built directly rather than through StartedControl, so the source is the fixed one.
            var control = new SharpControl { Source = new FixedSource(), CenterFrequency = 100000000, Frequency = 100000000 };
            var panel = Show(control, out _);
            // 100.02 MHz lies 20 kHz above centre, inside the ±24 kHz of a 48 kHz band, so the VFO
            // moves there and the centre stays at 100 MHz despite FrequencyAsCenter.
            panel.Presets[1] = new SDRSharpSettings { presetNumber = 1, Name = "In", UseFrequency = true, Frequency = 100020000, FrequencyAsCenter = true };
            // 100.03 MHz is 30 kHz from centre, past the 24 kHz edge, so its recall leaves the VFO
            // at 100.02 MHz.
            panel.Presets[2] = new SDRSharpSettings { presetNumber = 2, Name = "Out", UseFrequency = true, Frequency = 100030000 };

            MouseUp(PresetButton(panel, 1), MouseButtons.Left);
            Assert.Equal(100020000, control.Frequency);
            Assert.Equal(100000000, control.CenterFrequency);

            MouseUp(PresetButton(panel, 2), MouseButtons.Left);
            Assert.Equal(100020000, control.Frequency);
        }

        [Fact]
        public void TheEditorStoresWhatIsSetOnItsTabsAndKeepsTheFilterOrder()
        {
            var control = HostTests.StartedControl(out _);
            var panel = Show(control, out _);

            Edit(panel, 2, dialog =>
            {
                Find<TextBox>(dialog, "presetNameTextBox").Text = "NFM";
                Find<CheckBox>(dialog, "useDetectorCheckBox").Checked = true;
                Find<ComboBox>(dialog, "detectorComboBox").SelectedIndex = (int)DetectorType.NFM;
                Find<CheckBox>(dialog, "useFilterBandWidthCheckBox").Checked = true;
                Find<NumericUpDown>(dialog, "filterBandwidthNumericUpDown").Value = 12000;
                Find<CheckBox>(dialog, "useFilterOrderCheckBox").Checked = true;
                Find<NumericUpDown>(dialog, "filterOrderNumericUpDown").Value = 250;
                Find<CheckBox>(dialog, "useSquelchCheckBox").Checked = true;
                Find<CheckBox>(dialog, "squelchEnableCheckBox").Checked = true;
                Find<NumericUpDown>(dialog, "squelchThresholdNumericUpDown").Value = 30;
                Find<CheckBox>(dialog, "useFrequencyCheckBox").Checked = true;
                Find<NumericUpDown>(dialog, "frequencyNumericUpDown").Value = 145500000;
                Find<CheckBox>(dialog, "useZoomCheckBox").Checked = true;
                Find<NumericUpDown>(dialog, "zoomNumericUpDown").Value = 3;
                Find<CheckBox>(dialog, "useAgcCheckBox").Checked = true;
                Find<NumericUpDown>(dialog, "agcDecayNumericUpDown").Value = 200;
                // Three rows are set along with the preset; with four columns that makes 12
                // buttons.
                Find<NumericUpDown>(dialog, "numberPresetRowsNumericUpDown").Value = 3;
                Save(dialog);
            });

            var preset = panel.Presets[2];
            Assert.Equal("NFM", preset.Name);
            Assert.True(preset.UseDetector && preset.Detector == (int)DetectorType.NFM);
            Assert.True(preset.UseFilterBandwidth && preset.FilterBandwidth == 12000);
            Assert.True(preset.UseFilterOrder && preset.FilterOrder == 250);
            Assert.True(preset.UseSquelch && preset.SquelchEnable && preset.SquelchThreshold == 30);
            Assert.True(preset.UseFrequency && preset.Frequency == 145500000);
            Assert.True(preset.UseZoom && preset.Zoom == 3);
            Assert.True(preset.UseAgc && preset.AgcDecay == 200);
            // Button 12 exists once, showing the new row count took effect on save.
            Assert.Single(panel.Controls.Find("preset12Button", true));

            // Opened again and saved unchanged, the preset keeps its filter order.
            Edit(panel, 2, dialog =>
            {
                // The reopened editor shows the stored order of 250 instead of any default.
                Assert.Equal(250, Find<NumericUpDown>(dialog, "filterOrderNumericUpDown").Value);
                Save(dialog);
            });
            Assert.True(panel.Presets[2].UseFilterOrder);
            Assert.Equal(250, panel.Presets[2].FilterOrder);
        }

        [Fact]
        public void PresetsMoveToAFreeOrTakenSlotAndAreDeleted()
        {
            var control = HostTests.StartedControl(out _);
            var panel = Show(control, out _);
            panel.Presets[1] = new SDRSharpSettings { presetNumber = 1, Name = "A" };
            panel.Presets[2] = new SDRSharpSettings { presetNumber = 2, Name = "B" };
            panel.Presets[4] = new SDRSharpSettings { presetNumber = 4, Name = "C" };

            Edit(panel, 1, dialog =>
            {
                // The move controls are on the editor's third tab.
                Find<TabControl>(dialog, "tabControl1").SelectedIndex = 2;
                var from = Find<ComboBox>(dialog, "moveFromComboBox");
                var to = Find<ComboBox>(dialog, "moveToComboBox");
                var move = Find<Button>(dialog, "moveButton");
                void Move(string preset, int slot)
                {
                    // Items start with the preset number as #00n, and the target combo is indexed
                    // from slot 1, so slot 5 is index 4.
                    from.SelectedIndex = from.Items.Cast<string>().ToList().FindIndex(i => i.StartsWith(preset));
                    to.SelectedIndex = slot - 1;
                    move.PerformClick();
                }

                Move("#002", 5);
                // The target still points at slot 5, which now holds B, so C is moved onto a taken
                // slot.
                from.SelectedIndex = from.Items.Cast<string>().ToList().FindIndex(i => i.StartsWith("#004"));
                move.PerformClick();
                // The preset being edited moves onto B's slot, and the editor follows it.
                Move("#001", 5);
                Assert.Equal("Pre-set button: 5", dialog.Text);
                Save(dialog);
            });

            // B and C were replaced by later moves onto slot 5, so only A remains, renumbered to
            // 5, and the panel's current preset follows it.
            Assert.Equal(new[] { 5 }, panel.Presets.Keys.ToArray());
            Assert.Equal("A", panel.Presets[5].Name);
            Assert.Equal(5, panel.Presets[5].presetNumber);
            Assert.Equal(5, panel.CurrentPreset);
        }

        [Fact]
        public void ResetGivesThePresetItsDefaults()
        {
            var control = HostTests.StartedControl(out _);
            var panel = Show(control, out _);
            panel.Presets[1] = new SDRSharpSettings { presetNumber = 1, Name = "Old", UseFilterBandwidth = true, FilterBandwidth = 3000, UseZoom = true, Zoom = 4 };

            Edit(panel, 1, dialog =>
            {
                // A double click on this label resets the editor: the name empties and the
                // bandwidth returns to 12500 Hz.
                DoubleClick(Find<Label>(dialog, "resetToDefaultLabel"));
                Assert.Equal("", Find<TextBox>(dialog, "presetNameTextBox").Text);
                Assert.Equal(12500, Find<NumericUpDown>(dialog, "filterBandwidthNumericUpDown").Value);
                Find<TextBox>(dialog, "presetNameTextBox").Text = "New";
                Save(dialog);
            });

            var preset = panel.Presets[1];
            Assert.Equal("New", preset.Name);
            // The reset also cleared the Use flags, so bandwidth and zoom are stored with their
            // defaults but switched off.
            Assert.False(preset.UseFilterBandwidth);
            Assert.Equal(12500, preset.FilterBandwidth);
            Assert.False(preset.UseZoom);
            Assert.Equal(0, preset.Zoom);
        }

        [Fact]
        public void TheStepSizeListIsTheHostsAndAStepIsStoredInHertz()
        {
            var control = HostTests.StartedControl(out _);
            var panel = Show(control, out _);
            panel.Presets[1] = new SDRSharpSettings { presetNumber = 1, Name = "S", UseStepSize = true, Stepsize = 25000 };

            Edit(panel, 1, dialog =>
            {
                var steps = Find<ComboBox>(dialog, "stepSizeComboBox");
                // The combo lists exactly the host's stepSizes setting saved in the constructor.
                Assert.Equal(new[] { "1 kHz", "12.5 kHz", "25 kHz" }, steps.Items.Cast<string>());
                // The stored 25000 Hz is shown as "25 kHz", the third entry.
                Assert.Equal(2, steps.SelectedIndex);
                var shown = MessageBoxes(() => DoubleClick(Find<Label>(dialog, "sdrsharpStepsizesLabel")));
                // A double click on the label shows one message box whose text lists the steps
                // joined by ", ".
                Assert.Contains("1 kHz, 12.5 kHz, 25 kHz", Assert.Single(shown));
                steps.SelectedIndex = 1;
                Save(dialog);
            });

            // "12.5 kHz" is stored as 12500 Hz.
            Assert.Equal(12500, panel.Presets[1].Stepsize);
        }

        [Fact]
        public void ARightClickOnTheSpinButtonsCopiesTheVfoOrTheCentre()
        {
            var control = HostTests.StartedControl(out _);
            control.CenterFrequency = 145000000;
            control.Frequency = 145010000;
            var panel = Show(control, out _);

            Edit(panel, 1, dialog =>
            {
                var frequency = Find<NumericUpDown>(dialog, "frequencyNumericUpDown");
                MouseUp(frequency, MouseButtons.Right, frequency.Width - 40);
                Assert.Equal(415000000, frequency.Value);
                // Eight pixels from the right edge lands on the spin buttons; a right click there
                // copies the VFO, 145.01 MHz.
                MouseUp(frequency, MouseButtons.Right, frequency.Width - 8);
                Assert.Equal(145010000, frequency.Value);
                Find<CheckBox>(dialog, "frequencyAsCenterCheckBox").Checked = true;
                // With "as centre" ticked the same click copies the centre, 145 MHz, instead.
                MouseUp(frequency, MouseButtons.Right, frequency.Width - 8);
                Assert.Equal(145000000, frequency.Value);
            });
        }

        [Fact]
        public void TheOverlayShowsTheModeOnTheSpectrumWhilePlaying()
        {
            var control = HostTests.StartedControl(out _);
            control.DetectorType = DetectorType.NFM;
            control.UseAgc = true;
            var panel = Show(control, out _);
            var analyzer = new SpectrumAnalyzer { Width = 600, Height = 100, CenterFrequency = 100000000, SpectrumWidth = 48000, Frequency = 100000000 };
            control.AttachAnalyzer(analyzer);
            int TextPixels()
            {
                using (var bitmap = new Bitmap(600, 100))
                {
                    analyzer.DrawToBitmap(bitmap, new Rectangle(0, 0, 600, 100));
                    var count = 0;
                    // Counts near-white pixels in a strip of the right half near the top, x
                    // 300–569 and y 8–23, where the overlay text is drawn.
                    for (var x = 300; x < 570; x++)
                    {
                        for (var y = 8; y < 24; y++)
                        {
                            count += bitmap.GetPixel(x, y).GetBrightness() > 0.9f ? 1 : 0;
                        }
                    }
                    return count;
                }
            }

            Edit(panel, 1, dialog => Find<CheckBox>(dialog, "showInfoOnSpectrumCheckBox").Checked = true);
            Assert.True(panel.ShowInfoOnSpectrum);
            // The option is on, but nothing is drawn while the radio is stopped.
            Assert.Equal(0, TextPixels());
            control.StartRadio();
            Assert.True(TextPixels() > 20);

            // Turning the property off removes the text from the next frame, with the radio still
            // playing.
            panel.ShowInfoOnSpectrum = false;
            Assert.Equal(0, TextPixels());
            control.StopRadio();
        }

        [Fact]
        public void TheGridHasTheChosenRowsAndColumnsNumberedRowByRowWithPresetNames()
        {
            // Overrides the constructor's layout before the panel is built: 3 × 5 = 15 buttons.
            Utils.SaveSetting("ModePresets.NumberPresetRows", 3);
            Utils.SaveSetting("ModePresets.NumberPresetColumns", 5);
            var control = HostTests.StartedControl(out _);
            var panel = Show(control, out _);
            panel.Presets[7] = new SDRSharpSettings { presetNumber = 7, Name = "Seven" };

            var table = (TableLayoutPanel)panel.Controls.Find("tableLayoutPanel1", true).Single();
            Assert.Equal(15, table.Controls.OfType<Button>().Count());
            var seven = PresetButton(panel, 7);
            // Numbered row by row from 1: slot 7 is index 6, which is row 6 / 5 = 1 and column 6 %
            // 5 = 1.
            Assert.Equal(new TableLayoutPanelCellPosition(1, 1), table.GetPositionFromControl(seven));
            // The name reaches the button later, so the loop pumps messages for up to 20 × 20 ms.
            for (var i = 0; i < 20 && seven.Text != "Seven"; i++)
            {
                System.Threading.Thread.Sleep(20);
                Application.DoEvents();
            }
            Assert.Equal("Seven", seven.Text);
            // Slot 8 has no preset, so its button has no text.
            Assert.Equal("", PresetButton(panel, 8).Text);
        }

        [Fact]
        public void LayoutFontOverlayAndPresetsAreSavedAndReadBack()
        {
            var control = HostTests.StartedControl(out _);
            var panel = Show(control, out var plugin);
            Edit(panel, 1, dialog =>
            {
                Find<TextBox>(dialog, "presetNameTextBox").Text = "Kept";
                Find<NumericUpDown>(dialog, "numberPresetRowsNumericUpDown").Value = 4;
                Find<NumericUpDown>(dialog, "buttonFontSizeNumericUpDown").Value = 10;
                Find<CheckBox>(dialog, "useButtonBorderCheckBox").Checked = false;
                Find<CheckBox>(dialog, "showInfoOnSpectrumCheckBox").Checked = true;
                Save(dialog);
            });
            // Closing the plug-in writes its presets and layout; the next Show redirects a new
            // persister to the same folder and reads them back.
            plugin.Close();

            var again = Show(HostTests.StartedControl(out _), out _);
            Assert.Equal(4, again.NumberPresetRows);
            Assert.Equal(10f, again.ButtonFont.Size);
            Assert.False(again.UseButtonBorder);
            Assert.True(again.ShowInfoOnSpectrum);
            Assert.Equal("Kept", again.Presets[1].Name);
        }
    }
}
