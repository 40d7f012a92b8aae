/*
 * Loads the Accessibility Control plug-in into a shown Windows Forms window joined to a started
 * host control, then checks what its keys, panel, toolbars and dialogs change on that control. The
 * constructor writes the plug-in's settings to fixed values, starts the control, sets
 * FrontControlHost so the registered toolbar lands in the form, and attaches a spectrum analyzer;
 * only after that does it load the plug-in, so the plug-in starts from that state inside this
 * form. Keys enter as key-down and key-up messages through Application.FilterMessage. Clicks,
 * mouse-ups and scrolls go in by invoking protected On... methods through reflection, and Field
 * reads private state. Modal windows are handled by WhileOpen, whose timer fires inside the
 * window's own message loop. Dispose closes each plug-in still listed, disposes open forms and
 * deletes the temp folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using SDRSharp.AccessibilityPlugin;
using SDRSharp.Common;
using SDRSharp.Host;
using SDRSharp.PanView;
using SDRSharp.Radio;
using Xunit;

namespace SDRSharp.Tests
{
    /// <summary>
    /// 018 Accessibility Control joined to the host's control as the host joins it: its panel in a
    /// window, its docked toolbar where RegisterFrontControl puts it, keys sent through the
    /// application's message filters as the message loop sends them.
    /// </summary>
    public class AccessibilityTests : IDisposable
    {
        /// <summary>
        /// Windows message numbers for a key going down and going up; Key puts the virtual-key code
        /// in wParam.
        /// </summary>
        private const int WM_KEYDOWN = 0x100;
        private const int WM_KEYUP = 0x101;
        /// <summary>
        /// Instance non-public members: the plug-in's private fields that Field reads, and the
        /// protected On... methods of Control and TrackBar.
        /// </summary>
        private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

        /// <summary>
        /// Holds the plug-in panel, the docked toolbar and the analyzer. It is shown before Load,
        /// so DoEvents can lay the controls out and TextPixels can paint the analyzer.
        /// </summary>
        private readonly Form _form = new Form { Width = 1000, Height = 700 };
        private readonly SpectrumAnalyzer _analyzer = new SpectrumAnalyzer { Dock = DockStyle.Fill };
        private readonly SharpControl _control;
        private readonly TestSource _source;
        /// <summary>
        /// Every plug-in that Load creates. Dispose closes each one that Unload has not already
        /// removed. The persistence test loads a second instance after unloading the first.
        /// </summary>
        private readonly List<ISharpPlugin> _plugins = new List<ISharpPlugin>();
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own temp folder. The
        /// mode-preset test keeps its companion script there, and Dispose deletes the folder
        /// recursively.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "AccessibilityTests-" + Guid.NewGuid().ToString("N"));
        private ISharpPlugin _plugin;
        /// <summary>
        /// The toolbar and position passed to FrontControlHost. They are reassigned on every Load,
        /// so after a reload they refer to the new instance's toolbar.
        /// </summary>
        private UserControl _docked;
        private PluginPosition _position;

        public AccessibilityTests()
        {
            // Load runs after these writes, so every test starts from the same saved state: the
            // docked toolbar on with button set 0, the floating toolbar off, shortcuts and OSD on,
            // text size 32, and empty mode presets.
            Utils.SaveSetting("accessibilityControl.toolbarButtonsEnabled", true);
            Utils.SaveSetting("accessibilityControl.currentToolbarButtonSet", 0);
            Utils.SaveSetting("accessibilityControl.floatingToolbarEnabled", false);
            Utils.SaveSetting("accessibilityControl.floatingToolbarTopMost", false);
            Utils.SaveSetting("accessibilityControl.fhideFloatingToolbarBorder", true);
            Utils.SaveSetting("accessibilityControl.shortcutsEnabled", true);
            Utils.SaveSetting("accessibilityControl.alpha", 255);
            Utils.SaveSetting("accessibilityControl.textSize", 32);
            Utils.SaveSetting("accessibilityControl.fadeoutDelay", 200);
            Utils.SaveSetting("accessibilityControl.showDetector", true);
            Utils.SaveSetting("accessibilityControl.textPosistion", 3);
            Utils.SaveSetting("accessibilityControl.osdEnabled", true);
            Utils.SaveSetting("accessibilityControl.modeSettings.analogSettings", "");
            Utils.SaveSetting("accessibilityControl.modeSettings.digitalSettings", "");
            // All ten memory slots are emptied, so a slot stored by an earlier test is never
            // recalled.
            for (var i = 1; i <= 10; i++)
            {
                Utils.SaveSetting("accessibilityControl.memorySlot" + i, "");
            }
            Directory.CreateDirectory(_folder);
            // The test source comes back with the control. The button-set test uses it to set the
            // sample rate and to push IQ blocks.
            _control = HostTests.StartedControl(out _source);
            // This is set before the plug-in loads, so the toolbar it registers during Initialize
            // is captured here and docked along the top of the form.
            _control.FrontControlHost = (control, position) =>
            {
                _docked = control;
                _position = position;
                control.Dock = DockStyle.Top;
                _form.Controls.Add(control);
            };
            // AttachAnalyzer joins the analyzer to the control, so OSD text drawn on the spectrum
            // can be read back by TextPixels.
            _form.Controls.Add(_analyzer);
            _control.AttachAnalyzer(_analyzer);
            _form.Show();
            _plugin = Load();
        }

        public void Dispose()
        {
            // The radio is stopped before any plug-in is closed. Plug-ins that Unload already
            // removed are not closed a second time.
            _control.StopRadio();
            foreach (var plugin in _plugins)
            {
                plugin.Close();
                ((IDisposable)plugin).Dispose();
            }
            // ToList copies the forms first, because disposing a form removes it from
            // Application.OpenForms and would change the collection while it is being enumerated.
            foreach (var form in Application.OpenForms.Cast<Form>().ToList())
            {
                form.Dispose();
            }
            _form.Dispose();
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Creates and initializes the plug-in as the host's loader does and shows its panel.
        /// </summary>
        private ISharpPlugin Load()
        {
            // The plug-in type is looked up by name in the assembly that holds OSDEngine and
            // created through PluginLoader. Initialize runs before Gui is read.
            var type = typeof(OSDEngine).Assembly.GetType("SDRSharp.AccessibilityPlugin.AccessibilityPlugin");
            var plugin = PluginLoader.Create<ISharpPlugin>(type);
            plugin.Initialize(_control);
            plugin.Gui.Dock = DockStyle.Left;
            _form.Controls.Add(plugin.Gui);
            _plugins.Add(plugin);
            // Lets pending layout and handle creation run before the test reads or clicks any
            // control.
            Application.DoEvents();
            return plugin;
        }

        /// <summary>
        /// Closes and disposes the plug-in, then drops it from _plugins so Dispose does not close
        /// it again.
        /// </summary>
        private void Unload(ISharpPlugin plugin)
        {
            plugin.Close();
            ((IDisposable)plugin).Dispose();
            _plugins.Remove(plugin);
        }

        private AccessibilityControlPanel Panel => (AccessibilityControlPanel)_plugin.Gui;

        /// <summary>
        /// Reads a private instance field by name, from owner or from the plug-in when owner is
        /// null. If the name does not match, GetField returns null and the GetValue call throws
        /// NullReferenceException.
        /// </summary>
        private T Field<T>(string name, object owner = null)
        {
            owner = owner ?? _plugin;
            return (T)owner.GetType().GetField(name, Private).GetValue(owner);
        }

        private OSDEngine Osd => Field<OSDEngine>("osd");

        /// <summary>
        /// The OSD's current message. Tests compare it with the expected announcement, and with an
        /// empty string once the message has faded.
        /// </summary>
        private string OsdText => Field<string>("_customText", Osd);

        private FloatingToolbar Floating => Field<FloatingToolbar>("floatingToolBar");

        /// <summary>
        /// Builds a message with no window handle and passes it to Application.FilterMessage, which
        /// offers it to the registered message filters. The message is never dispatched, so no
        /// focused control receives the key.
        /// </summary>
        private static void Key(int key, bool up = false)
        {
            var message = Message.Create(IntPtr.Zero, up ? WM_KEYUP : WM_KEYDOWN, (IntPtr)key, IntPtr.Zero);
            Application.FilterMessage(ref message);
        }

        /// <summary>
        /// A full key stroke, down then up. Char arguments such as 'N' work because a letter's
        /// virtual-key code equals its uppercase ASCII code.
        /// </summary>
        private static void Press(int key)
        {
            Key(key);
            Key(key, true);
        }

        /// <summary>
        /// Holds the first key while pressing the second.
        /// </summary>
        private static void Hold(int key, int other)
        {
            // The first key goes down first and comes up last, so the second key's whole stroke
            // arrives while the first key is held.
            Key(key);
            Press(other);
            Key(key, true);
        }

        /// <summary>
        /// Raises a control's event by calling its protected On... method through reflection, so no
        /// real mouse input or focus is needed.
        /// </summary>
        private static void Invoke(Control control, string method, EventArgs e)
        {
            typeof(Control).GetMethod(method, Private).Invoke(control, new object[] { e });
        }

        private static void Click(Control control)
        {
            // On a CheckBox, OnClick toggles Checked just as a mouse click would. The tests use
            // this to flip the panel's options.
            Invoke(control, "OnClick", EventArgs.Empty);
        }

        private static void MouseUp(Control control, MouseButtons button)
        {
            // Raises MouseUp with the given button at (5, 5). The memory tests use Right to store
            // a slot and Left to recall it.
            Invoke(control, "OnMouseUp", new MouseEventArgs(button, 1, 5, 5, 0));
        }

        private static void Scroll(TrackBar bar, int value)
        {
            // Setting Value raises ValueChanged but not Scroll, so OnScroll is invoked afterwards
            // to act like a user drag for handlers that listen only to Scroll.
            bar.Value = value;
            typeof(TrackBar).GetMethod("OnScroll", Private).Invoke(bar, new object[] { EventArgs.Empty });
        }

        private static T Find<T>(Control parent, string name) where T : Control
        {
            // Searches every level below parent by Name. Single throws if the name is missing or
            // used more than once, so a renamed control fails the test at once.
            return (T)parent.Controls.Find(name, true).Single();
        }

        private static T Find<T>(Control parent, Func<T, bool> match) where T : Control
        {
            // Single needs exactly one descendant of type T that matches, so a predicate of c =>
            // true asserts that only one such control exists.
            return All(parent).OfType<T>().Single(match);
        }

        private static IEnumerable<Control> All(Control parent)
        {
            // A depth-first walk that yields each child before its own descendants. Unlike
            // Controls.Find, it needs no name.
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (var grandChild in All(child))
                {
                    yield return grandChild;
                }
            }
        }

        /// <summary>
        /// The button set the docked toolbar shows.
        /// </summary>
        private UserControl DockedSet()
        {
            // The docked toolbar holds the current set as the only control inside panel1. Single
            // fails if the old set is still there beside the new one.
            return (UserControl)Find<Panel>(_docked, "panel1").Controls.Cast<Control>().Single();
        }

        private T ShowSet<T>(ButtonSet set) where T : UserControl
        {
            // The ButtonSet value is used as the combo box index, so the combo's items must be in
            // ButtonSet order. DoEvents lets the docked toolbar swap its content, and the cast
            // fails if the set shown is not T.
            Find<ComboBox>(Panel, "ButtonSetComboBox").SelectedIndex = (int)set;
            Application.DoEvents();
            return (T)DockedSet();
        }

        /// <summary>
        /// Runs the action that opens a modal window of type T, hands the window to the check,
        /// then closes it if the check left it open.
        /// </summary>
        private static void WhileOpen<T>(Action open, Action<T> check, string typeName = null) where T : Form
        {
            // A failure inside check is captured with its stack and rethrown after open returns.
            // Thrown from the timer handler, it would surface inside the window's message loop
            // instead of in this method.
            ExceptionDispatchInfo error = null;
            var seen = false;
            // A Windows Forms timer ticks only while a message loop runs. While open() is blocked
            // on a modal window, the ticks come from that window's loop and poll every 20 ms until
            // a visible T appears.
            using (var timer = new Timer { Interval = 20 })
            {
                timer.Tick += (s, e) =>
                {
                    // typeName narrows the search when T is only Form, as for the display settings
                    // dialog, which is matched by its class name.
                    var window = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && (typeName == null || f.GetType().Name == typeName));
                    if (window == null)
                    {
                        return;
                    }
                    // The timer is stopped first, so the handler runs only once even if check
                    // pumps messages, for instance by pressing a key.
                    timer.Stop();
                    seen = true;
                    try
                    {
                        check(window);
                    }
                    catch (Exception ex)
                    {
                        error = ExceptionDispatchInfo.Capture(ex);
                    }
                    // Closing a window that check left open ends its modal loop, which lets open()
                    // return.
                    if (window.Visible)
                    {
                        window.Close();
                    }
                };
                timer.Start();
                open();
            }
            // The error is rethrown only after the using block has disposed the timer. The
            // assertion after it fails the test if no matching window ever appeared, including
            // when open() returned without showing one.
            error?.Throw();
            Assert.True(seen, (typeName ?? typeof(T).Name) + " did not open");
        }

        private static void Wait(Func<bool> condition, int milliseconds = 3000)
        {
            // Pumps messages and polls every 5 ms until the condition holds or the time runs out
            // (3000 ms by default). A timeout is not a failure here, so callers assert afterwards.
            var watch = Stopwatch.StartNew();
            while (!condition() && watch.ElapsedMilliseconds < milliseconds)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(5);
            }
        }

        /// <summary>
        /// Paints the spectrum as the host does and counts the OSD text's bright pixels in its
        /// middle (the message's place at the Center position).
        /// </summary>
        private int TextPixels()
        {
            using (var bitmap = new Bitmap(_analyzer.Width, _analyzer.Height))
            {
                _analyzer.DrawToBitmap(bitmap, new Rectangle(0, 0, bitmap.Width, bitmap.Height));
                var count = 0;
                // Samples a band 40 rows high around the vertical middle, across the middle half
                // of the width. For an 800-pixel-wide bitmap that is x 200 to 599: 400 columns ×
                // 40 rows = 16000 pixels. A pixel counts only if all three channels are above 150.
                for (var y = bitmap.Height / 2 - 20; y < bitmap.Height / 2 + 20; y++)
                {
                    for (var x = bitmap.Width / 4; x < bitmap.Width * 3 / 4; x++)
                    {
                        var pixel = bitmap.GetPixel(x, y);
                        if (pixel.R > 150 && pixel.G > 150 && pixel.B > 150)
                        {
                            count++;
                        }
                    }
                }
                return count;
            }
        }

        [Fact]
        public void KeyNThroughTheShortcutEngineSetsNfmAndAnnouncesIt()
        {
            // Starting from AM makes the switch to NFM visible. The announcement is read from the
            // OSD engine's private text.
            _control.DetectorType = DetectorType.AM;
            Press('N');
            Assert.Equal(DetectorType.NFM, _control.DetectorType);
            Assert.Equal("NFM DETECTOR", OsdText);
        }

        [Fact]
        public void HeldModeKeysStepTheirSettingWithinItsRangeOnlyWhileHeld()
        {
            // Virtual-key codes: 37 and 39 are the Left and Right arrows, and 189 and 187 are the
            // main keyboard's minus and plus.
            const int Left = 37, Right = 39, Minus = 189, Plus = 187;
            _control.Zoom = 60;
            // Zoom takes minus and plus but not arrows: Z with Right leaves 60, and Z with Minus
            // gives 59. Right pressed alone after that changes nothing, because no mode key is
            // held.
            Hold('Z', Right);
            Assert.Equal(60, _control.Zoom);
            Hold('Z', Minus);
            Assert.Equal(59, _control.Zoom);
            Press(Right);
            Assert.Equal(59, _control.Zoom);

            _control.Frequency = 7000000;
            _control.StepSize = 500;
            // With a 500 Hz step, F with Right adds one step: 7000000 + 500 = 7000500.
            Hold('F', Right);
            Assert.Equal(7000500, _control.Frequency);
            Assert.StartsWith("FREQUENCY:", OsdText);

            _control.FilterBandwidth = 2400;
            // Bandwidth moves by 1 Hz: B with Left turns 2400 into 2399.
            Hold('B', Left);
            Assert.Equal(2399, _control.FilterBandwidth);

            // Squelch moves only for AM and NFM with squelch on, and never past 100.
            _control.DetectorType = DetectorType.USB;
            _control.SquelchEnabled = true;
            _control.SquelchThreshold = 100;
            Hold('S', Minus);
            Assert.Equal(100, _control.SquelchThreshold);
            _control.DetectorType = DetectorType.NFM;
            Hold('S', Plus);
            Assert.Equal(100, _control.SquelchThreshold);
            Hold('S', Left);
            Assert.Equal(99, _control.SquelchThreshold);

            // Gain stays in 20..60 dB and is left alone for RAW.
            _control.AudioGain = 20;
            Hold('V', Left);
            Assert.Equal(20, _control.AudioGain);
            Hold('V', Right);
            Assert.Equal(21, _control.AudioGain);
            _control.DetectorType = DetectorType.RAW;
            Hold('V', Right);
            Assert.Equal(21, _control.AudioGain);
        }

        [Fact]
        public void BandKeysTuneToTheirBandAndShiftPicksTheLowerBands()
        {
            // Function keys by virtual-key code: 112 is F1, 113 is F2, 121 is F10 and 123 is F12.
            // 16 is Shift, and holding it with F1 or F2 gives the lower band.
            Press(112);
            Assert.Equal(527000, _control.Frequency);
            Assert.Equal("AM BROADCAST BAND", OsdText);
            Hold(16, 112);
            Assert.Equal(3500000, _control.Frequency);
            Hold(16, 113);
            Assert.Equal(1800000, _control.Frequency);
            Press(113);
            Assert.Equal(87500000, _control.Frequency);
            Press(121);
            Assert.Equal(14000000, _control.Frequency);
            Press(123);
            Assert.Equal(5351500, _control.Frequency);
        }

        [Fact]
        public void ToggleKeysFlipTheirHostSettings()
        {
            // One press is expected to turn each of these on, so the test relies on these host
            // settings starting off.
            Press('T');
            Assert.True(_control.UseTimeMarkers);
            Press('P');
            Assert.True(_control.MarkPeaks);
            Press('G');
            Assert.True(_control.SnapToGrid);
            Assert.Equal("SNAP TO GRID ON", OsdText);

            // Squelch toggles only for AM and NFM.
            _control.DetectorType = DetectorType.WFM;
            Press('Q');
            Assert.False(_control.SquelchEnabled);
            _control.DetectorType = DetectorType.AM;
            Press('Q');
            Assert.True(_control.SquelchEnabled);

            // Unmuting at the 20 dB floor lifts the gain to 30 dB.
            _control.AudioGain = 20;
            Press('M');
            Assert.True(_control.AudioIsMuted);
            Press('M');
            Assert.False(_control.AudioIsMuted);
            Assert.Equal(30, _control.AudioGain);
        }

        [Fact]
        public void SpaceStartsAndStopsAndCtrlXSuspendsTheShortcuts()
        {
            // 32 is the Space key's virtual-key code, and 17 below is Ctrl.
            Press(32);
            Assert.True(_control.IsPlaying);
            Press(32);
            Assert.False(_control.IsPlaying);

            Hold(17, 'X');
            Assert.True(Osd.Suppress);
            _control.DetectorType = DetectorType.AM;
            // While the shortcuts are suspended, U (which gives USB at the end of this test) and
            // Space are both ignored: the detector stays AM and the radio stays stopped.
            Press('U');
            Press(32);
            Assert.Equal(DetectorType.AM, _control.DetectorType);
            Assert.False(_control.IsPlaying);
            // X alone does not resume; Ctrl+X does.
            Press('X');
            Press('U');
            Assert.Equal(DetectorType.AM, _control.DetectorType);
            Hold(17, 'X');
            Assert.False(Osd.Suppress);
            Press('U');
            Assert.Equal(DetectorType.USB, _control.DetectorType);
        }

        [Fact]
        public void ShortcutsStopWhenDisabledInThePanel()
        {
            // Clicking toggles the check box off. DoEvents lets the change go through before the
            // panel is read, and the engine's own flag is checked as well.
            Click(Find<CheckBox>(Panel, "ShortcutsEnabledCheckBox"));
            Application.DoEvents();
            Assert.False(Panel.ShortCutsEnabled);
            _control.DetectorType = DetectorType.AM;
            Press('W');
            Assert.Equal(DetectorType.AM, _control.DetectorType);
            Assert.False(Osd.ShortcutsEnabled);
        }

        [Fact]
        public void KeyHShowsTheKeyLegendAndASecondHClosesIt()
        {
            // The second H is pressed inside check, while the legend is open and the timer has
            // stopped, so this checks that the same key closes it. Afterwards no visible legend
            // may remain.
            WhileOpen<KeyLegend>(() => Press('H'), legend =>
            {
                Assert.Contains("Ctrl+X", Find<Label>(legend, "LegendLabel").Text);
                Press('H');
                Assert.False(legend.Visible);
            });
            Assert.DoesNotContain(Application.OpenForms.OfType<KeyLegend>(), f => f.Visible);
        }

        [Fact]
        public void KeyKOpensTheFrequencyDialogWhichTunesToTheEnteredFrequency()
        {
            // Three entries in one dialog. Text that does not parse leaves 100000000. "7,055" with
            // unit index 2 gives 7055000. 14250 with unit index 1 gives 14250000, and that last
            // result is checked after WhileOpen returns.
            WhileOpen<FrequencyDialog>(() => Press('K'), dialog =>
            {
                var entry = Find<DirectFrequencyControl>(dialog, c => true);
                Find<TextBox>(entry, "FrequencyTextBox").Text = "not a frequency";
                Click(Find<Button>(entry, "SetButton"));
                Assert.Equal(100000000, _control.Frequency);
                Find<TextBox>(entry, "FrequencyTextBox").Text = "7,055";
                Find<ComboBox>(entry, "UnitComboBox").SelectedIndex = 2;
                Click(Find<Button>(entry, "SetButton"));
                Assert.Equal(7055000, _control.Frequency);
                Find<TextBox>(entry, "FrequencyTextBox").Text = "14250";
                Find<ComboBox>(entry, "UnitComboBox").SelectedIndex = 1;
                Click(Find<Button>(entry, "SetButton"));
            });
            Assert.Equal(14250000, _control.Frequency);
        }

        [Fact]
        public void OsdTextIsDrawnOnTheSpectrumWhilePlayingAndFadesOut()
        {
            // While the radio is stopped, W draws nothing in the sampled band. Once it plays, the
            // same key lights more than 50 bright pixels.
            Press('W');
            Assert.Equal(0, TextPixels());
            _control.StartRadio();
            Press('W');
            Assert.True(TextPixels() > 50);

            // Suppressed, the message is not drawn.
            Panel.Suppress = true;
            Press('W');
            Assert.Equal(0, TextPixels());
            Panel.Suppress = false;

            // Polls until the fade-out delay of 200, set in the constructor, has emptied the text.
            // After that, nothing may be drawn.
            Wait(() => OsdText == string.Empty);
            Assert.Equal(string.Empty, OsdText);
            Assert.Equal(0, TextPixels());
        }

        [Fact]
        public void SettingsPanelPushesIntoTheEnginesAndIsKeptForTheNextStart()
        {
            // The constructor's settings turn the docked toolbar on, so Initialize registered it
            // as a ToolBar control.
            Assert.Equal(PluginPosition.ToolBar, _position);
            Assert.IsType<ToolbarButtonsHost>(_docked);

            WhileOpen<Form>(() => Click(Find<Button>(Panel, "DisplaySettingsButton")), dialog =>
            {
                Assert.Equal("On Screen Display Settings", dialog.Text);
                var bars = All(dialog).OfType<TrackBar>().ToList();
                // The dialog's track bars are told apart by their Maximum. The 50 bar feeds
                // TextSize (40) and the 200 bar feeds FadeOutDelay (150), as the asserts below
                // show. The 255 bar is moved but not checked.
                Scroll(bars.Single(b => b.Maximum == 50), 40);
                Scroll(bars.Single(b => b.Maximum == 255), 180);
                Scroll(bars.Single(b => b.Maximum == 200), 150);
                All(dialog).OfType<ComboBox>().Single().SelectedIndex = (int)TextPosistion.TopRight;
                // The dialog's only check box is cleared, and the engine then reports
                // ShowDetectorType off.
                All(dialog).OfType<CheckBox>().Single().Checked = false;
            }, "DisplaySettings");
            Assert.Equal(40, Osd.TextSize);
            Assert.Equal(150, Osd.FadeOutDelay);
            Assert.Equal(TextPosistion.TopRight, Osd.Posistion);
            Assert.False(Osd.ShowDetectorType);
            Assert.False(Osd.Suppress);

            // Each click flips its option from the constructor's value: OSD off, floating on,
            // topmost on, and hide-border off, which gives the floating toolbar a FixedSingle
            // border.
            Click(Find<CheckBox>(Panel, "OsdEnabledCheckBox"));
            Assert.False(Osd.Enabled);
            Find<ComboBox>(Panel, "ButtonSetComboBox").SelectedIndex = (int)ButtonSet.SquelchControl;
            Assert.IsType<SquelchControl>(DockedSet());
            Click(Find<CheckBox>(Panel, "FloatingCheckBox"));
            Click(Find<CheckBox>(Panel, "TopMostCheckBox"));
            Click(Find<CheckBox>(Panel, "HideBorderCheckBox"));
            Application.DoEvents();
            Assert.True(Floating.Visible);
            Assert.True(Floating.TopMost);
            Assert.Equal(FormBorderStyle.FixedSingle, Floating.FormBorderStyle);

            // Unload then Load creates a second instance that reads the saved settings, so
            // everything set above must come back. The new docked toolbar stays hidden while the
            // floating one shows.
            Unload(_plugin);
            _plugin = Load();
            Assert.False(Panel.OnScreenDisplayEnabled);
            Assert.False(Osd.Enabled);
            Assert.Equal(40, Osd.TextSize);
            Assert.Equal(TextPosistion.TopRight, Panel.OSDPosistion);
            Assert.Equal(ButtonSet.SquelchControl, Panel.CurrentButtonSet);
            Assert.True(Panel.FloatingToolbarEnabled);
            Assert.True(Floating.Visible);
            Assert.False(_docked.Visible);
            Assert.Equal(FormBorderStyle.FixedSingle, Floating.FormBorderStyle);
        }

        [Fact]
        public void TheDockedAndFloatingToolbarsAreNeverShownTogether()
        {
            // Checks that the docked toolbar shows only with toolbars on and floating off, and the
            // floating toolbar only with both on. Turning floating off while toolbars are disabled
            // still shows neither.
            Assert.True(_docked.Visible);
            Assert.False(Floating.Visible);
            Click(Find<CheckBox>(Panel, "FloatingCheckBox"));
            Assert.False(_docked.Visible);
            Assert.True(Floating.Visible);
            Click(Find<CheckBox>(Panel, "ToolbarEnabledCheckBox"));
            Assert.False(_docked.Visible);
            Assert.False(Floating.Visible);
            Click(Find<CheckBox>(Panel, "FloatingCheckBox"));
            Assert.False(_docked.Visible);
            Click(Find<CheckBox>(Panel, "ToolbarEnabledCheckBox"));
            Assert.True(_docked.Visible);
            Assert.False(Floating.Visible);
        }

        [Fact]
        public void TheFloatingToolbarPlaysAndShowsTheChosenButtonSet()
        {
            Click(Find<CheckBox>(Panel, "FloatingCheckBox"));
            Application.DoEvents();
            // The test treats button1 as the floating toolbar's play/stop button. Its text and the
            // window title follow the radio's state.
            var play = Find<Button>(Floating, "button1");
            Click(play);
            Assert.True(_control.IsPlaying);
            Assert.Equal("Stop", play.Text);
            Assert.EndsWith("Playing...", Floating.Text);

            // Its context button's menu picks the set for both toolbars.
            var menu = Panel.Menu;
            // The Band Selector menu item changes the set for both toolbars. The floating
            // toolbar's 2 M button tunes 144000000, and the docked toolbar then holds a
            // BandSelector too.
            menu.Items.Cast<ToolStripMenuItem>().Single(i => i.Text == "Band Selector").PerformClick();
            Assert.Equal(ButtonSet.BandSelector, Panel.CurrentButtonSet);
            var bands = Find<BandSelector>(Floating, b => true);
            Click(Find<Button>(bands, b => b.Text == "2 M"));
            Assert.Equal(144000000, _control.Frequency);
            Assert.IsType<BandSelector>(DockedSet());
            Click(play);
            Assert.False(_control.IsPlaying);
        }

        [Fact]
        public unsafe void EachButtonSetChangesWhatItNames()
        {
            Click(Find<Button>(ShowSet<DetectorSet>(ButtonSet.DetectorButtons), "WFMButton"));
            Assert.Equal(DetectorType.WFM, _control.DetectorType);
            Assert.Equal("WFM DETECTOR", OsdText);

            Click(Find<Button>(ShowSet<BandSelector>(ButtonSet.BandSelector), b => b.Text == "20 M"));
            Assert.Equal(14000000, _control.Frequency);

            // The bandwidth follows the slider's value directly: 6000 on the bar gives 6000 Hz.
            Scroll(Find<TrackBar>(ShowSet<BandwidthControl>(ButtonSet.BandwidthControl), "TrackBar1"), 6000);
            Assert.Equal(6000, _control.FilterBandwidth);

            var stepper = ShowSet<BandwidthStepper>(ButtonSet.BandwidthStepper);
            // Up adds the default step, 6000 → 7000. After step index 0 is chosen, Down takes 10,
            // 7000 → 6990.
            Click(Find<Button>(stepper, "UpButton"));
            Assert.Equal(7000, _control.FilterBandwidth);
            Find<ComboBox>(stepper, "StepComboBox").SelectedIndex = 0;
            Click(Find<Button>(stepper, "DownButton"));
            Assert.Equal(6990, _control.FilterBandwidth);

            _control.DetectorType = DetectorType.NFM;
            var squelch = ShowSet<SquelchControl>(ButtonSet.SquelchControl);
            var squelchBox = Find<CheckBox>(squelch, "CheckBox1");
            // The test sets Checked and then raises MouseUp, and the host's squelch follows. Space
            // down and up then clear the box, and the host's squelch with it.
            squelchBox.Checked = true;
            MouseUp(squelchBox, MouseButtons.Left);
            Assert.True(_control.SquelchEnabled);
            Invoke(squelchBox, "OnKeyDown", new KeyEventArgs(Keys.Space));
            Invoke(squelchBox, "OnKeyUp", new KeyEventArgs(Keys.Space));
            Assert.False(squelchBox.Checked);
            Assert.False(_control.SquelchEnabled);
            squelchBox.Checked = true;
            MouseUp(squelchBox, MouseButtons.Left);
            Scroll(Find<TrackBar>(squelch, "TrackBar1"), 35);
            Assert.Equal(35, _control.SquelchThreshold);

            var fft = ShowSet<FFTControls>(ButtonSet.FFTControls);
            Scroll(Find<TrackBar>(fft, "trackBar1"), 12);
            Assert.Equal(12, _control.Zoom);
            // For FFT and AGC, setting Checked is enough: no mouse event is raised before the host
            // is checked.
            Find<CheckBox>(fft, "checkBox2").Checked = true;
            Assert.True(_control.MarkPeaks);

            _control.UseAgc = false;
            var agc = ShowSet<AgcControl>(ButtonSet.AGCControls);
            Find<CheckBox>(agc, "checkBox1").Checked = true;
            Assert.True(_control.UseAgc);
            Find<NumericUpDown>(agc, "decayUpDown").Value = 500;
            Assert.Equal(500, _control.AgcDecay);
            // It also works the other way: setting AgcHang on the host ticks checkBox2.
            _control.AgcHang = true;
            Assert.True(Find<CheckBox>(agc, "checkBox2").Checked);

            _control.StepSize = 1000;
            var frequencyStepper = ShowSet<FrequencyStepper>(ButtonSet.FrequencyStepper);
            // From 14000000 with a 1000 Hz step, Up Ten then Down gives 14000000 + 10000 − 1000 =
            // 14009000.
            Click(Find<Button>(frequencyStepper, "UpTenButton"));
            Click(Find<Button>(frequencyStepper, "DownButton"));
            Assert.Equal(14009000, _control.Frequency);

            var entry = ShowSet<DirectFrequencyControl>(ButtonSet.FrequencyEntry);
            // With the unit left as it is, 145.5 gives 145500000.
            Find<TextBox>(entry, "FrequencyTextBox").Text = "145.5";
            Click(Find<Button>(entry, "SetButton"));
            Assert.Equal(145500000, _control.Frequency);

            // At 48000 samples a second the span is 48000 Hz. Up Span moves the center and the
            // tuned frequency from 145500000 to 145548000, and Down Half then moves the center
            // back 24000 to 145524000.
            _source.Samplerate = 48000;
            _control.CenterFrequency = 145500000;
            var spectrum = ShowSet<SpectrumStepper>(ButtonSet.SpectrumStepper);
            Click(Find<Button>(spectrum, "UpSpanButton"));
            Assert.Equal(145548000, _control.CenterFrequency);
            Assert.Equal(145548000, _control.Frequency);
            Click(Find<Button>(spectrum, "DownHalfButton"));
            Assert.Equal(145524000, _control.CenterFrequency);

            var monitor = ShowSet<ResourceMonitor>(ButtonSet.ResourceMonitor);
            Assert.Matches(@"^CPU: \d+ %$", Find<Label>(monitor, "CpuLabel").Text);
            Assert.Matches(@"^Memory: [1-9]\d* MB$", Find<Label>(monitor, "MemoryLabel").Text);

            // The meter shows the host's SNR of the signal being received.
            var meter = ShowSet<SNRMeter>(ButtonSet.SNRMeters);
            _control.StartRadio();
            // 4096 samples of a unit-amplitude tone 5000 Hz above the center at 48000 samples a
            // second (phase step 2π·5000/48000). The block is pushed twenty times so the host's
            // SNR rises above 10.
            var iq = new Complex[4096];
            for (var i = 0; i < iq.Length; i++)
            {
                iq[i] = Complex.FromAngle(2 * Math.PI * 5000 * i / 48000.0);
            }
            for (var i = 0; i < 20; i++)
            {
                _source.Push(iq);
            }
            Assert.True(_control.VisualSNR > 10);
            Wait(() => Find<Guage>(meter, "Meter").Value > 0);
            // The meter is polled until it moves and must then match VisualSNR to three decimal
            // places. After StopRadio it must fall back to 0.
            Assert.Equal(_control.VisualSNR, Find<Guage>(meter, "Meter").Value, 3);
            _control.StopRadio();
            Wait(() => Find<Guage>(meter, "Meter").Value == 0);
            Assert.Equal(0, Find<Guage>(meter, "Meter").Value);
        }

        [Fact]
        public void AStoredMemorySlotRecalledRestoresAllItsFields()
        {
            var memory = ShowSet<MemoryButtons>(ButtonSet.MemoryButtons);
            _control.Frequency = 145500000;
            _control.DetectorType = DetectorType.NFM;
            _control.FilterBandwidth = 12500;
            _control.SquelchEnabled = true;
            _control.SquelchThreshold = 42;
            _control.FrequencyShift = -600000;
            // Right button stores the current radio in M3. Every field is then changed, so the
            // recall can be checked field by field.
            MouseUp(Find<Button>(memory, "M3"), MouseButtons.Right);
            Assert.Equal("MEMORY SLOT 3 SET", OsdText);

            _control.Frequency = 7100000;
            _control.DetectorType = DetectorType.LSB;
            _control.FilterBandwidth = 2400;
            _control.SquelchEnabled = false;
            _control.SquelchThreshold = 0;
            _control.FrequencyShift = 0;
            // An empty slot leaves the radio as it is.
            MouseUp(Find<Button>(memory, "M4"), MouseButtons.Left);
            Assert.Equal(7100000, _control.Frequency);

            // The slot is kept: a new set of memory buttons recalls it.
            ShowSet<DetectorSet>(ButtonSet.DetectorButtons);
            memory = ShowSet<MemoryButtons>(ButtonSet.MemoryButtons);
            MouseUp(Find<Button>(memory, "M3"), MouseButtons.Left);
            Assert.Equal(145500000, _control.Frequency);
            Assert.Equal(DetectorType.NFM, _control.DetectorType);
            Assert.Equal(12500, _control.FilterBandwidth);
            Assert.True(_control.SquelchEnabled);
            Assert.Equal(42, _control.SquelchThreshold);
            Assert.Equal(-600000, _control.FrequencyShift);
            Assert.Equal("RECALL MEMORY SLOT 3", OsdText);
        }

        [Fact]
        public void MemorySlotsStoredOnTheFloatingToolbarSurviveTheDockedToolbarsCopy()
        {
            ShowSet<MemoryButtons>(ButtonSet.MemoryButtons);
            Click(Find<CheckBox>(Panel, "FloatingCheckBox"));
            Application.DoEvents();
            var floating = Find<MemoryButtons>(Floating, m => true);
            _control.Frequency = 50100000;
            MouseUp(Find<Button>(floating, "M1"), MouseButtons.Right);
            // Changing the set disposes both toolbars' memory buttons, each saving its bank.
            ShowSet<DetectorSet>(ButtonSet.DetectorButtons);
            // A fresh MemoryBank loads the saved slots. Slot 0 is M1 and still holds the floating
            // toolbar's 50100000, even though the docked toolbar's memory buttons were disposed
            // too.
            var bank = new MemoryBank();
            bank.LoadSlots();
            Assert.False(bank.Slot[0].IsEmpty);
            Assert.Equal(50100000, bank.Slot[0].Frequency);
        }

        [Fact]
        public void ModePresetsStoreTheRadioAndApplyItWithTheirPrograms()
        {
            // The companion program is a shell script that creates a marker file, and chmod makes
            // it runnable. The test therefore needs a system with /bin/sh and chmod.
            var marker = Path.Combine(_folder, "started");
            var program = Path.Combine(_folder, "companion.sh");
            File.WriteAllText(program, "#!/bin/sh\ntouch '" + marker + "'\n");
            Process.Start("chmod", "+x " + program).WaitForExit();

            var modes = ShowSet<ModeControl>(ButtonSet.ModeControl);
            _control.Frequency = 446006250;
            _control.DetectorType = DetectorType.NFM;
            _control.FilterBandwidth = 8000;
            _control.SquelchEnabled = true;
            _control.SquelchThreshold = 25;
            _control.UseAgc = false;
            // button3 configures the digital preset, whose App1 is read back from DigitalSettings
            // at the end. Storing it records the radio as set above along with the script path.
            WhileOpen<ModeConfiguration>(() => Click(Find<Button>(modes, "button3")), dialog =>
            {
                Assert.EndsWith("not set", Find<Label>(dialog, "SummaryLabel").Text);
                Find<TextBox>(dialog, "App1TextBox").Text = program;
                Click(Find<Button>(dialog, "StoreButton"));
                // Replacing ',' with '.' makes the check independent of the culture's decimal
                // separator.
                Assert.Contains("446.00625 MHz", Find<Label>(dialog, "SummaryLabel").Text.Replace(',', '.'));
            });
            WhileOpen<ModeConfiguration>(() => Click(Find<Button>(modes, "button4")), dialog =>
            {
                Click(Find<Button>(dialog, "StoreButton"));
            });

            _control.Frequency = 100000000;
            _control.DetectorType = DetectorType.WFM;
            _control.FilterBandwidth = 200000;
            _control.SquelchEnabled = false;
            _control.UseAgc = true;
            // button1 applies the digital preset. Every stored field comes back and the script
            // runs, and Wait gives the process time to create the marker. The radio stays stopped,
            // whereas analog (button2) starts it.
            Click(Find<Button>(modes, "button1"));
            Assert.Equal(446006250, _control.Frequency);
            Assert.Equal(DetectorType.NFM, _control.DetectorType);
            Assert.Equal(8000, _control.FilterBandwidth);
            Assert.True(_control.SquelchEnabled);
            Assert.Equal(25, _control.SquelchThreshold);
            Assert.False(_control.UseAgc);
            Assert.Equal("DIGITAL MODE ACTIVE", OsdText);
            Wait(() => File.Exists(marker));
            Assert.True(File.Exists(marker));
            Assert.False(_control.IsPlaying);

            // Analog also starts the radio; the presets are kept for the next start.
            Click(Find<Button>(modes, "button2"));
            Assert.True(_control.IsPlaying);
            // A new ModeEngine reads the saved presets, which shows they were written to the
            // settings.
            var engine = new ModeEngine(_control);
            engine.Load();
            Assert.True(engine.DigitalSettings.IsInitialized);
            Assert.Equal(446006250, engine.DigitalSettings.Frequency);
            Assert.Equal(program, engine.DigitalSettings.App1);
        }

        [Fact]
        public void ClearingAModePresetLeavesItUnset()
        {
            var engine = new ModeEngine(_control);
            // The analog preset is first set through AutoSetAnalogMode. The dialog is shown with
            // Show instead of ShowDialog, so no WhileOpen is needed, and using disposes it.
            engine.AutoSetAnalogMode();
            using (var dialog = new ModeConfiguration(engine, ModeType.Analog))
            {
                dialog.Show();
                Click(Find<Button>(dialog, "ClearButton"));
                Assert.EndsWith("not set", Find<Label>(dialog, "SummaryLabel").Text);
            }
            // After Clear, a fresh engine loads the analog preset as not initialized.
            engine = new ModeEngine(_control);
            engine.Load();
            Assert.False(engine.AnalogSettings.IsInitialized);
        }
    }
}
