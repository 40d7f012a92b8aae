/*
 * Drives the favourites and scanner plug-in from test code. IQ goes in through a TestSource,
 * timers are ticked by invoking their private handlers, and private fields are read by reflection
 * to reach windows, lists and state, while a WinForms timer answers the modal dialogs that buttons
 * open. Tests build a started control with Radio or a whole main window with Dashboard. Join
 * records each plug-in, and Dashboard its form, for Dispose to close. The constructor and Dispose
 * both delete the plug-in's files and folders beside the test binaries, so no test sees another's
 * favourites, scan state or recordings.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using SDRSharp.Common;
using SDRSharp.Host;
using SDRSharp.PanView;
using SDRSharp.Radio;
using SDRSharp.TortaNix;
using Xunit;

namespace SDRSharp.Tests
{
    /// <summary>
    /// 007 "Mes favoris" joined to the host's control as the host joins it: its side panel, its
    /// scanner window and, with the host's main window open, its dashboard buttons. The plug-in
    /// keeps its files beside the exe (here the test folder); each test starts without them.
    /// </summary>
    public class TortaNixTests : IDisposable
    {
        /// <summary>
        /// Covers instance, static, public and non-public members, so every reflection lookup below
        /// reaches private fields and methods.
        /// </summary>
        private const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
        private static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// Everything Join creates and Dashboard opens, closed and disposed in Dispose.
        /// </summary>
        private readonly List<ISharpPlugin> _plugins = new List<ISharpPlugin>();
        private readonly List<Form> _forms = new List<Form>();
        /// <summary>
        /// A fixed seed makes the noise in Iq the same on every run, so thresholds and SNR checks
        /// see repeatable numbers.
        /// </summary>
        private readonly Random _random = new Random(7);

        public TortaNixTests()
        {
            // Clears anything a previous run may have left before this test starts.
            DeleteFiles();
            // Mono's file dialogs open on the desktop folder when they remember no other, and show
            // an error box where it is missing.
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory));
        }

        public void Dispose()
        {
            // Plug-ins are closed before the forms hosting them are disposed, and only then are
            // the files removed.
            foreach (var plugin in _plugins)
            {
                plugin.Close();
            }
            foreach (var form in _forms)
            {
                form.Dispose();
            }
            DeleteFiles();
        }

        private static void DeleteFiles()
        {
            // File.Delete does nothing for a missing file, while Directory.Delete throws for a
            // missing folder, hence the Exists check only on folders.
            foreach (var name in new[] { "norvetec-favorites.xml", "norvetec-scan-state.xml" })
            {
                File.Delete(Path.Combine(Bin, name));
            }
            foreach (var folder in new[] { "TortaNixReceiver", "Enregistrements", "TortaNixFiles" })
            {
                if (Directory.Exists(Path.Combine(Bin, folder)))
                {
                    Directory.Delete(Path.Combine(Bin, folder), true);
                }
            }
        }

        // ----- the host, the signals and the plug-in's parts -----

        /// <summary>
        /// The host's control, started on a test source, with a spectrum analyzer so it measures
        /// VisualSNR as the host does.
        /// </summary>
        private static SharpControl Radio(out TestSource source)
        {
            var control = HostTests.StartedControl(out source);
            var analyzer = new SpectrumAnalyzer();
            // Reading Handle makes WinForms create the analyzer's window handle before it is
            // attached to the control.
            var handle = analyzer.Handle;
            control.AttachAnalyzer(analyzer);
            control.StartRadio();
            return control;
        }

        /// <summary>
        /// The host's main window (the stand-in) with the plug-in joined to its control; the
        /// plug-in's timer has built its dashboard in it.
        /// </summary>
        private Control Dashboard(out SharpControl control, out TestSource source)
        {
            // The window opens its WAV player on a short IQ file; the test then feeds the IQ.
            Directory.CreateDirectory(Path.Combine(Bin, "TortaNixFiles"));
            // A 44-byte PCM WAV header follows: the RIFF size is 36 + data bytes, then a 16-byte
            // fmt chunk with format 1, 2 channels, 48000 Hz, 48000·4 bytes per second and 4-byte
            // frames of 16 bits. Then come 4800·4 = 19200 zero bytes, which are 4800 frames or 0.1
            // s of silence.
            var iq = Path.Combine(Bin, "TortaNixFiles", "silence.wav");
            using (var writer = new BinaryWriter(File.Create(iq)))
            {
                writer.Write(Encoding.ASCII.GetBytes("RIFF"));
                writer.Write(36 + 4800 * 4);
                writer.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
                writer.Write(16);
                writer.Write((short)1);
                writer.Write((short)2);
                writer.Write(48000);
                writer.Write(48000 * 4);
                writer.Write((short)4);
                writer.Write((short)16);
                writer.Write(Encoding.ASCII.GetBytes("data"));
                writer.Write(4800 * 4);
                writer.Write(new byte[4800 * 4]);
            }
            var form = new MainForm(new List<string> { "NoSuchPlugin" }, null, iq);
            _forms.Add(form);
            control = form.Control;
            // The window's source is replaced by a TestSource. Tuned and centre frequency are both
            // 100 MHz, so tests that tune to 100.005 MHz use carriers at a 5000 Hz offset.
            source = new TestSource();
            control.Source = source;
            control.Frequency = 100000000;
            control.CenterFrequency = 100000000;
            // The form is shown and its messages run before the plug-in joins. One tick of the
            // panel timer then builds the dashboard, which the NotNull check confirms, and the
            // radio starts last.
            form.Show();
            Application.DoEvents();
            var panel = Join(control);
            Tick(panel);
            Assert.NotNull(Field<Panel>(panel, "_dashboardHost"));
            control.StartRadio();
            return panel;
        }

        private Control Join(ISharpControl control)
        {
            var plugin = new TortaNixPlugin();
            // Initialize joins the plug-in to the control; the plug-in is kept for Dispose and its
            // side panel is returned.
            plugin.Initialize(control);
            _plugins.Add(plugin);
            return plugin.Gui;
        }

        /// <summary>
        /// Noise, with a carrier at the offset from the centre when amplitude is not 0.
        /// </summary>
        private Complex[] Iq(double offset, double amplitude, int length = 4800)
        {
            var x = new Complex[length];
            for (var i = 0; i < length; i++)
            {
                // A unit carrier at offset Hz, at 48000 samples per second, scaled by amplitude,
                // plus complex Gaussian noise of 0.001 per component. With amplitude 0.3, the
                // carrier power 0.09 over the noise power 2·10⁻⁶ is 45000, about 46.5 dB; with
                // amplitude 0 only the noise remains. The default 4800 samples are 0.1 s.
                x[i] = Complex.FromAngle(2 * Math.PI * offset * i / 48000) * (float)amplitude
                    + new Complex((float)(0.001 * Gaussian()), (float)(0.001 * Gaussian()));
            }
            return x;
        }

        private double Gaussian()
        {
            // Box–Muller: 1 − NextDouble lies in (0, 1], so Log never sees 0, and the result is a
            // standard normal value.
            return Math.Sqrt(-2 * Math.Log(1 - _random.NextDouble())) * Math.Cos(2 * Math.PI * _random.NextDouble());
        }

        private static T Field<T>(object owner, string name)
        {
            // A name that is not a field makes GetField return null, and the call then throws
            // NullReferenceException.
            return (T)owner.GetType().GetField(name, Any).GetValue(owner);
        }

        private static object Call(object owner, string name, params object[] args)
        {
            return owner.GetType().GetMethod(name, Any).Invoke(owner, args);
        }

        /// <summary>
        /// One tick of the panel's 100 ms timer.
        /// </summary>
        private static void Tick(Control panel)
        {
            // A Control-typed argument picks this overload, while a Form-typed one picks the
            // scanner overload below, so the static type of the variable decides which timer runs.
            // The handler gets a null sender.
            Call(panel, "TimerTick", null, EventArgs.Empty);
        }

        /// <summary>
        /// One tick of the scanner's 500 ms timer.
        /// </summary>
        private static void Tick(Form scanner)
        {
            // Tick counts in the tests stand for half-seconds of this timer: 10 quiet ticks are 5
            // s, and 20 listening ticks are 10 s.
            Call(scanner, "Tick", null, EventArgs.Empty);
        }

        private static void MouseDown(Control control)
        {
            // Calls the protected OnMouseDown with a left click at (5, 5). Buttons that react to
            // MouseDown are pressed this way, since PerformClick raises only Click.
            typeof(Control).GetMethod("OnMouseDown", Any).Invoke(control, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) });
        }

        private static IEnumerable<Control> All(Control root)
        {
            // Depth-first, each control before its children, so First picks the earliest match in
            // that order.
            foreach (Control c in root.Controls)
            {
                yield return c;
                foreach (var d in All(c))
                {
                    yield return d;
                }
            }
        }

        private static Button Button(Control root, string text)
        {
            // Matches the first button whose text contains the given text, case-sensitively; a
            // null Text counts as empty, and First throws if no button matches.
            return All(root).OfType<Button>().First(b => (b.Text ?? "").Contains(text));
        }

        /// <summary>
        /// The panel's OPEN button, as a user presses it: the scanner window it shows.
        /// </summary>
        private Form Open(Control panel)
        {
            // After the press, the scanner window is read from the panel's private field; DoEvents
            // lets the newly shown window process its messages.
            MouseDown(Button(panel, "OUVRIR MES FAVORIS"));
            var scanner = Field<Form>(panel, "_scannerForm");
            Application.DoEvents();
            return scanner;
        }

        /// <summary>
        /// A field or property of one of the plug-in's objects.
        /// </summary>
        private static T V<T>(object owner, string name)
        {
            var field = owner.GetType().GetField(name, Any);
            // Falls back to a property when there is no field of that name, so one helper reads
            // the fields and properties of entries, nodes and windows alike.
            return (T)(field != null ? field.GetValue(owner) : owner.GetType().GetProperty(name, Any).GetValue(owner));
        }

        /// <summary>
        /// The entries of the scanner's list as shown.
        /// </summary>
        private static List<object> Shown(Form scanner)
        {
            // Returns each row's Tag in display order, so sorting and filtering show up in the
            // order of this list.
            return Field<ListView>(scanner, "list").Items.Cast<ListViewItem>().Select(i => i.Tag).ToList();
        }

        private static List<object> Entries(Form scanner)
        {
            // The scanner's whole entry collection, unlike Shown, which holds only the rows
            // currently displayed.
            return Field<System.Collections.IEnumerable>(scanner, "entries").Cast<object>().ToList();
        }

        private static List<object> History(Form scanner)
        {
            return Field<System.Collections.IEnumerable>(scanner, "history").Cast<object>().ToList();
        }

        private static Color ReceptionColor => (Color)typeof(TortaNixPlugin).Assembly.GetType("SDRSharp.TortaNix.CategoryVisual").GetField("ReceptionColor").GetValue(null);

        private static void WriteFavorites(params string[] entries)
        {
            // Wraps the given entry elements in one root element and writes the favourites file
            // the plug-in reads when its scanner opens.
            File.WriteAllText(Path.Combine(Bin, "norvetec-favorites.xml"), "<LandeTec>" + string.Concat(entries) + "</LandeTec>");
        }

        /// <summary>
        /// Alpha and Bravo sit 10 kHz and 20 kHz above 100 MHz, in separate categories with their
        /// own modes and bandwidths. A test can therefore tell which one the scan tuned to by
        /// frequency, mode and filter.
        /// </summary>
        private const string Alpha = "<Entry Category=\"Test A\" Name=\"Alpha\" Frequency=\"100010000\" Mode=\"NFM\" Bandwidth=\"12500\" StepSize=\"12500\" />";
        private const string Bravo = "<Entry Category=\"Test B\" Name=\"Bravo\" Frequency=\"100020000\" Mode=\"AM\" Bandwidth=\"8000\" StepSize=\"5000\" />";

        /// <summary>
        /// Leaves only these categories checked in the tree, as a user does with "Aucune" and
        /// the category check boxes.
        /// </summary>
        private static void SelectOnly(Form scanner, params string[] names)
        {
            // Unchecks every category first, then checks nodes by the Name of their Tag object.
            Button(scanner, "Aucune").PerformClick();
            foreach (TreeNode node in Field<TreeView>(scanner, "categories").Nodes)
            {
                if (names.Contains(V<string>(node.Tag, "Name")))
                {
                    node.Checked = true;
                }
            }
        }

        private static void SetThreshold(Form scanner, string category, decimal value)
        {
            // The threshold box edits the selected category, so the node must be selected before
            // the value is set.
            var tree = Field<TreeView>(scanner, "categories");
            tree.SelectedNode = tree.Nodes.Cast<TreeNode>().First(n => V<string>(n.Tag, "Name") == category);
            Field<NumericUpDown>(scanner, "threshold").Value = value;
        }

        private static void Select(Form scanner, string name)
        {
            var list = Field<ListView>(scanner, "list");
            // Clearing first leaves exactly one selected row: the first one whose entry has that
            // name.
            list.SelectedItems.Clear();
            list.Items.Cast<ListViewItem>().First(i => V<string>(i.Tag, "Name") == name).Selected = true;
        }

        /// <summary>
        /// Runs the action while a timer answers the dialogs it opens: each file dialog gets the
        /// next path and is confirmed, each message box is answered Yes (or its only button), and
        /// each other dialog goes to the handler, which fills it in and closes it. Returns the
        /// message boxes' texts.
        /// </summary>
        private static List<string> Answer(Action action, Queue<string> paths, Action<Form> dialog = null)
        {
            var messages = new List<string>();
            // The action runs on this thread and blocks inside each modal dialog's message loop.
            // The WinForms timer keeps firing within that loop, which is how the handler reaches
            // dialogs the action opened. The timer is disposed once the action returns.
            using (var timer = new Timer { Interval = 30 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (var form in Application.OpenForms.Cast<Form>().ToArray())
                    {
                        // Only visible modal forms are handled; the scanner window and other
                        // modeless forms are skipped.
                        if (!form.Visible || !form.Modal)
                        {
                            continue;
                        }
                        // File dialogs and message boxes are recognised by private fields of the
                        // WinForms implementation in use: a form with an owner FileDialog is a
                        // file dialog, and a form with a buttons array is a message box.
                        var owner = form.GetType().GetField("owner", Any)?.GetValue(form) as FileDialog;
                        var buttons = form.GetType().GetField("buttons", Any)?.GetValue(form) as Button[];
                        // Each file dialog takes the next queued path and presses its open or save
                        // button; Dequeue throws on an empty queue, so the queue needs one path
                        // per file dialog.
                        if (owner != null)
                        {
                            ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", Any).GetValue(owner)).Text = paths.Dequeue();
                            ((Button)typeof(FileDialog).GetField("openSaveButton", Any).GetValue(owner)).PerformClick();
                        }
                        else if (buttons != null)
                        {
                            messages.Add((string)form.GetType().GetField("msgbox_text", Any).GetValue(form));
                            // The message box's text is recorded. Ordering puts Yes first, so a
                            // box with Yes answers Yes, and any other box presses its first
                            // non-null button.
                            buttons.Where(b => b != null).OrderBy(b => b.DialogResult == DialogResult.Yes ? 0 : 1).First().PerformClick();
                        }
                        else if (dialog != null)
                        {
                            dialog(form);
                        }
                    }
                };
                timer.Start();
                action();
            }
            return messages;
        }

        // ----- the jobs -----

        [Fact]
        public void HostLoadsItWithItsFourHooksAndItsPanelShowsSignalAndScanState()
        {
            var control = Radio(out var source);
            // The error callback rethrows, so a plug-in that fails to load fails the test, and
            // Single requires exactly one plug-in from the list.
            var plugin = PluginLoader.LoadPlugins(Bin, control, new List<string> { "TortaNixPlugin" }, (n, e) => throw e).Single();
            _plugins.Add(plugin);
            var pipeline = typeof(SharpControl).GetProperty("Pipeline", Any).GetValue(control);
            // The pipeline's private hook list must hold the plug-in's four processors in this
            // order of types.
            var hooks = Field<List<KeyValuePair<object, ProcessorType>>>(pipeline, "_hooks");
            Assert.Equal(new[] { ProcessorType.FilteredAudioOutput, ProcessorType.DecimatedAndFilteredIQ, ProcessorType.FilteredAudioOutput, ProcessorType.DemodulatorOutput },
                hooks.Select(h => h.Value).ToArray());
            var panel = plugin.Gui;

            // Six blocks, each with a 2 kHz carrier at 0.3 and followed by a panel tick; the SNR
            // part of the label, parsed in the current culture, must pass 20 dB.
            for (var i = 0; i < 6; i++)
            {
                source.Push(Iq(2000, 0.3));
                Tick(panel);
            }
            var signal = Field<Label>(panel, "_valueLabel").Text;
            Assert.StartsWith("Signal : S", signal);
            Assert.True(double.Parse(signal.Split(new[] { "SNR " }, StringSplitOptions.None)[1].Replace(" dB", ""), System.Globalization.CultureInfo.CurrentCulture) > 20);

            WriteFavorites(Alpha);
            var scanner = Open(panel);
            SelectOnly(scanner, "Test A");
            // A scan started with only Test A selected shows on the panel at its next tick, with
            // the state and the current entry.
            MouseDown(Button(scanner, "LANCER LE SCAN"));
            Tick(panel);
            Assert.Equal("SCAN", Field<Label>(panel, "_scanStateLabel").Text);
            Assert.Contains("Alpha", Field<Label>(panel, "_scanCurrentLabel").Text);
        }

        [Fact]
        public void OpenButtonShowsTheScannerWindowAndItsCloseButtonOnlyHidesIt()
        {
            var panel = Join(Radio(out _));
            var scanner = Open(panel);
            Assert.True(scanner.Visible);
            // FERMER only hides the window, so a second OPEN brings back the same instance, and by
            // then the scan-state file has been written.
            Button(scanner, "FERMER").PerformClick();
            Assert.False(scanner.Visible);
            Assert.Same(scanner, Open(panel));
            Assert.True(scanner.Visible);
            Assert.True(File.Exists(Path.Combine(Bin, "norvetec-scan-state.xml")));
        }

        [Fact]
        public void ScanListJoinsTheBuiltInTablesTheSavedFavouritesAndTheReceiversFile()
        {
            // The Deleted element's key, frequency in Hz and mode joined by '|', removes a
            // built-in channel from the list.
            WriteFavorites(Alpha, "<Deleted Key=\"121500000|AM\" />");
            Directory.CreateDirectory(Path.Combine(Bin, "TortaNixReceiver"));
            // The receivers' memory file holds three entries: one with name and group, one at
            // Alpha's frequency and mode, and one with only frequency and mode.
            File.WriteAllText(Path.Combine(Bin, "TortaNixReceiver", "frequencies.xml"),
                "<ArrayOfMemoryEntry><MemoryEntry><Name>Tour</Name><GroupName>Aéroport</GroupName><Frequency>118700000</Frequency><DetectorType>AM</DetectorType><FilterBandwidth>9000</FilterBandwidth></MemoryEntry>" +
                "<MemoryEntry><Name>Dup</Name><Frequency>100010000</Frequency><DetectorType>NFM</DetectorType></MemoryEntry>" +
                "<MemoryEntry><Frequency>156800000</Frequency><DetectorType>NFM</DetectorType></MemoryEntry></ArrayOfMemoryEntry>");
            var scanner = Open(Join(Radio(out _)));
            var entries = Entries(scanner);

            Assert.Equal(80, entries.Count(e => V<string>(e, "Category") == "CB 27 MHz"));
            Assert.Equal(32, entries.Count(e => V<string>(e, "Category") == "dPMR — 32 canaux"));
            // Single shows that the receivers' copy of Alpha adds no second entry: the saved
            // favourite keeps its Custom flag and name.
            var alpha = entries.Single(e => V<long>(e, "Hz") == 100010000);
            Assert.True(V<bool>(alpha, "Custom"));
            Assert.Equal("Alpha", V<string>(alpha, "Name"));
            var tower = entries.Single(e => V<long>(e, "Hz") == 118700000);
            Assert.Equal(("Tour", "Aéroport", 9000), (V<string>(tower, "Name"), V<string>(tower, "Category"), V<int>(tower, "Bandwidth")));
            var marine = entries.Single(e => V<long>(e, "Hz") == 156800000);
            // A memory entry without name or group gets the category Marine and a generated name;
            // Replace turns a culture-dependent decimal comma into a point.
            Assert.Equal(("Marine", "MARINE 156.800000 MHz"), (V<string>(marine, "Category"), V<string>(marine, "Name").Replace(',', '.')));
            Assert.DoesNotContain(entries, e => V<string>(e, "Key") == "121500000|AM");
            // Nothing filters a freshly opened window, so every entry is shown.
            Assert.Equal(entries.Count, Shown(scanner).Count);
        }

        [Fact]
        public void TreeSearchSortAndFiltersNarrowTheList()
        {
            var scanner = Open(Join(Radio(out _)));
            var search = Field<TextBox>(scanner, "search");
            // Search matches names, and also frequencies written in MHz with a decimal comma,
            // which narrows the list to one channel.
            search.Text = "iss";
            Assert.Equal(new[] { 145800000L, 145825000, 437800000, 437825000 }, Shown(scanner).Select(e => V<long>(e, "Hz")));
            search.Text = "446,00625";
            Assert.Equal("PMR446 1", V<string>(Shown(scanner).Single(), "Name"));

            search.Text = "";
            SelectOnly(scanner, "Aviation");
            // Aviation holds three channels. The Nom sort orders them by name, and the activity
            // filters split them by whether they were ever heard; none has been yet.
            Assert.Equal(3, Shown(scanner).Count);
            Field<ComboBox>(scanner, "sort").SelectedItem = "Nom";
            Assert.Equal(new[] { "Aéroport / trafic local", "Air-to-air", "Urgence aéronautique" }, Shown(scanner).Select(e => V<string>(e, "Name")));
            Field<ComboBox>(scanner, "activeFilter").SelectedItem = "Actives 24 h";
            Assert.Empty(Shown(scanner));
            Field<ComboBox>(scanner, "activeFilter").SelectedItem = "Jamais entendues";
            Assert.Equal(3, Shown(scanner).Count);
            Assert.Contains("AVIATION (3)", Field<Label>(scanner, "freqTitle").Text);
        }

        [Fact]
        public void ScanStopsOnTheFavouriteWhoseCategoryThresholdTheSignalPassesAndLogsIt()
        {
            WriteFavorites(Alpha, Bravo);
            var control = Radio(out var source);
            control.DetectorType = DetectorType.USB;
            var scanner = Open(Join(control));
            SelectOnly(scanner, "Test A", "Test B");
            SetThreshold(scanner, "Test A", 30);
            SetThreshold(scanner, "Test B", 2);

            MouseDown(Button(scanner, "LANCER LE SCAN"));
            // Starting the scan tunes to the first favourite at once and takes its mode in place
            // of the user's USB.
            Assert.Equal((100010000L, DetectorType.NFM), (control.Frequency, control.DetectorType));
            // Noise alone: about 6 dB over the median, under A's 30 dB and over B's 2 dB.
            source.Push(Iq(0, 0));
            Tick(scanner);
            // Noise under A's threshold moves the scan to Bravo, with Bravo's mode and bandwidth,
            // after one tick.
            Assert.Equal((100020000L, DetectorType.AM, 8000), (control.Frequency, control.DetectorType, control.FilterBandwidth));
            source.Push(Iq(0, 0));
            Tick(scanner);

            Assert.Equal(100020000L, control.Frequency);
            // The second tick, still noise, passes B's threshold: the scan stays to listen and the
            // state label says so.
            Assert.True(V<bool>(scanner, "HasSignal"));
            Assert.StartsWith("SIGNAL → ÉCOUTE", Field<Label>(scanner, "state").Text);
            // Bravo is already a favourite, so its history entry is not new, and its heard count
            // rises to 1.
            var hit = History(scanner).Single();
            Assert.Equal(("Bravo", false), (V<string>(hit, "Name"), V<bool>(hit, "IsNew")));
            Assert.Equal(1, V<int>(Entries(scanner).Single(e => V<string>(e, "Name") == "Bravo"), "HeardCount"));
        }

        [Fact]
        public void ScanPassesAnEmptyFavouriteBesideACarrierAndStopsOnTheCarrier()
        {
            WriteFavorites(Alpha, Bravo);
            var control = Radio(out var source);
            var scanner = Open(Join(control));
            SelectOnly(scanner, "Test A", "Test B");
            SetThreshold(scanner, "Test A", 30);
            SetThreshold(scanner, "Test B", 30);

            MouseDown(Button(scanner, "LANCER LE SCAN"));
            // Bravo's carrier, 10 kHz from Alpha, is in the band but not in Alpha's channel.
            source.Push(Iq(20000, 0.3));
            Tick(scanner);
            // One tick on Alpha with the carrier off-channel moves the scan on; a further tick
            // with the carrier keeps it on Bravo.
            Assert.Equal(100020000L, control.Frequency);
            source.Push(Iq(20000, 0.3));
            Tick(scanner);

            Assert.Equal(100020000L, control.Frequency);
            Assert.True(V<bool>(scanner, "HasSignal"));
        }

        [Fact]
        public void HoldNextResumeAndStopDriveTheScanAndStopRestoresTheUsersSettings()
        {
            WriteFavorites(Alpha, Bravo);
            var control = Radio(out var source);
            control.DetectorType = DetectorType.USB;
            control.FilterBandwidth = 2700;
            var scanner = Open(Join(control));
            SelectOnly(scanner, "Test A", "Test B");
            SetThreshold(scanner, "Test A", 30);
            SetThreshold(scanner, "Test B", 30);
            MouseDown(Button(scanner, "LANCER LE SCAN"));

            // HOLD keeps Alpha however quiet it is; NEXT moves on.
            MouseDown(Button(scanner, "HOLD"));
            source.Push(Iq(0, 0));
            Tick(scanner);
            Assert.Equal(100010000L, control.Frequency);
            Assert.True(V<bool>(scanner, "IsHeld"));
            MouseDown(Button(scanner, "SUIVANT"));
            Assert.Equal(100020000L, control.Frequency);
            Assert.False(V<bool>(scanner, "IsHeld"));

            // A carrier over 30 dB on Bravo: listening; it lasts the listen limit (AUTO: 20
            // ticks), then the scan moves on.
            source.Push(Iq(20000, 0.3));
            Tick(scanner);
            Assert.True(V<bool>(scanner, "HasSignal"));
            // The first tick plus these 19 make the 20 ticks of the listen limit, after which the
            // scan wraps round to Alpha.
            for (var i = 1; i < 20; i++)
            {
                source.Push(Iq(20000, 0.3));
                Tick(scanner);
            }
            Assert.Equal(100010000L, control.Frequency);

            // Listening on Alpha, the signal drops: the scan resumes after 5 s (10 quiet ticks).
            source.Push(Iq(5000, 0.3));
            // A carrier 5 kHz above centre starts listening on Alpha. After 9 quiet ticks the scan
            // still holds, and the 10th moves it on.
            Tick(scanner);
            for (var i = 0; i < 9; i++)
            {
                source.Push(Iq(0, 0));
                Tick(scanner);
            }
            Assert.Equal(100010000L, control.Frequency);
            source.Push(Iq(0, 0));
            Tick(scanner);
            Assert.Equal(100020000L, control.Frequency);

            // REPRENDRE moves on at once; STOP ends the scan and gives the user's mode back.
            MouseDown(Button(scanner, "REPRENDRE"));
            // From Bravo, the next entry wraps round to Alpha.
            Assert.Equal(100010000L, control.Frequency);
            MouseDown(Button(scanner, "STOP"));
            Assert.False(V<bool>(scanner, "IsScanning"));
            Assert.Equal((DetectorType.USB, 2700), (control.DetectorType, control.FilterBandwidth));
        }

        [Fact]
        public void AnUnknownSignalHeardTwiceGoesToTheHistoryAndCanBeAddedAsAFavourite()
        {
            var control = Radio(out var source);
            control.Frequency = 100500000;
            var scanner = Open(Join(control));
            // With no favourite at 100.5 MHz, one tick with a carrier logs nothing, and the second
            // logs a new hit at the tuned frequency.
            source.Push(Iq(0, 0.3));
            Tick(scanner);
            Assert.Empty(History(scanner));
            source.Push(Iq(0, 0.3));
            Tick(scanner);
            var hit = History(scanner).Single();
            Assert.True(V<bool>(hit, "IsNew"));
            Assert.Equal(100500000L, V<long>(hit, "Hz"));
            // Within 30 s the same signal is not logged again.
            source.Push(Iq(0, 0.3));
            Tick(scanner);
            Assert.Single(History(scanner));

            var history = Field<ListView>(scanner, "historyList");
            history.Items[0].Selected = true;
            // No file dialog is expected, so the path queue is empty; the handler names the entry
            // in the dialog's first text box and saves it.
            Answer(() => Button(scanner, "Ajouter Nouveau").PerformClick(), new Queue<string>(), form =>
            {
                All(form).OfType<TextBox>().First().Text = "Relais local";
                Button(form, "Enregistrer").PerformClick();
            });
            var added = Entries(scanner).Single(e => V<long>(e, "Hz") == 100500000);
            Assert.Equal("Relais local", V<string>(added, "Name"));
            Assert.Contains("Relais local", File.ReadAllText(Path.Combine(Bin, "norvetec-favorites.xml")));
        }

        [Fact]
        public void FavouritesAreAddedEditedAndDeletedInTheFavouritesFile()
        {
            var control = Radio(out _);
            control.Frequency = 100300000;
            control.DetectorType = DetectorType.AM;
            control.FilterBandwidth = 9000;
            var scanner = Open(Join(control));
            var file = Path.Combine(Bin, "norvetec-favorites.xml");

            // The new favourite takes the tuned frequency, mode and bandwidth; the last combo box
            // sets its category.
            Answer(() => Button(scanner, "AJOUTER AUX FAV.").PerformClick(), new Queue<string>(), form =>
            {
                All(form).OfType<TextBox>().First().Text = "Balise";
                All(form).OfType<ComboBox>().Last().Text = "Mes balises";
                Button(form, "Enregistrer").PerformClick();
            });
            Assert.Contains("Name=\"Balise\" Frequency=\"100300000\" Mode=\"AM\" Bandwidth=\"9000\"", File.ReadAllText(file));
            Assert.Contains("Category=\"Mes balises\"", File.ReadAllText(file));

            SelectOnly(scanner, "Mes balises");
            Select(scanner, "Balise");
            // The second text box holds the frequency in MHz with a decimal comma. No message box
            // may appear, and the old frequency must be gone from the file.
            var told = Answer(() => Button(scanner, "MODIFIER").PerformClick(), new Queue<string>(), form =>
            {
                All(form).OfType<TextBox>().ElementAt(1).Text = "100,325";
                Button(form, "Enregistrer").PerformClick();
            });
            Assert.Empty(told);
            Assert.Contains("Frequency=\"100325000\"", File.ReadAllText(file));
            Assert.DoesNotContain("100300000", File.ReadAllText(file));

            // A built-in channel that is deleted stays deleted: its key is kept in the file.
            SelectOnly(scanner, "Aviation");
            Select(scanner, "Air-to-air");
            // Answer presses Yes on the confirmation box, whose text is then checked.
            var asked = Answer(() => Button(scanner, "SUPPRIMER").PerformClick(), new Queue<string>());
            Assert.StartsWith("Supprimer cette fréquence", asked.Single());
            Assert.DoesNotContain(Shown(scanner), e => V<string>(e, "Name") == "Air-to-air");
            Assert.Contains("<Deleted Key=\"123450000|AM\" />", File.ReadAllText(file));
        }

        [Fact]
        public void RowMenuMarksPriorityIgnoresAndTunesTheEntry()
        {
            var control = Radio(out _);
            var scanner = Open(Join(control));
            SelectOnly(scanner, "Aviation");
            var list = Field<ListView>(scanner, "list");
            var menu = list.ContextMenuStrip;
            // Looks up a context-menu item by part of its text; each item acts on the row selected
            // just before it.
            ToolStripItem Item(string text) => menu.Items.Cast<ToolStripItem>().First(i => i.Text.Contains(text));

            Select(scanner, "Air-to-air");
            Item("Marquer prioritaire").PerformClick();
            // Column 2 shows the name, starred for priority; column 5 shows the ignored or heard
            // state.
            Assert.Contains("★ Air-to-air", list.Items.Cast<ListViewItem>().Select(i => i.SubItems[2].Text));
            Select(scanner, "Air-to-air");
            Item("Ignorer 10 minutes").PerformClick();
            Assert.StartsWith("IGNORÉ", list.Items.Cast<ListViewItem>().First(i => V<string>(i.Tag, "Name") == "Air-to-air").SubItems[5].Text);
            Select(scanner, "Air-to-air");
            Item("Réactiver").PerformClick();
            Assert.Equal("Jamais", list.Items.Cast<ListViewItem>().First(i => V<string>(i.Tag, "Name") == "Air-to-air").SubItems[5].Text);
            Select(scanner, "Urgence aéronautique");
            Item("Écouter").PerformClick();
            // Listening tunes the control to the entry's frequency, mode and bandwidth.
            Assert.Equal((121500000L, DetectorType.AM, 8000), (control.Frequency, control.DetectorType, control.FilterBandwidth));
        }

        [Fact]
        public void ProfilesPickTheirCategoriesAndASavedProfileComesBack()
        {
            var panel = Join(Radio(out _));
            var scanner = Open(panel);
            var profile = Field<ComboBox>(scanner, "profile");
            var selected = Field<HashSet<string>>(scanner, "selectedCategories");
            // A profile replaces the selected categories; the set is compared sorted because a
            // HashSet has no defined order.
            profile.SelectedItem = "PMR / LOCAL";
            Assert.Equal(new[] { "dPMR — 32 canaux", "PMR446" }, selected.OrderBy(c => c));
            profile.SelectedItem = "AVIATION";
            Assert.Equal(new[] { "Aviation" }, selected);

            // Saving the profile under a name writes it to the scan-state file; choosing it after
            // TOUT has selected many categories restores just Aviation.
            Answer(() => Button(scanner, "Sauver profil").PerformClick(), new Queue<string>(), form =>
            {
                All(form).OfType<TextBox>().First().Text = "Mon ciel";
                Button(form, "OK").PerformClick();
            });
            Assert.Contains("Name=\"Mon ciel\"", File.ReadAllText(Path.Combine(Bin, "norvetec-scan-state.xml")));
            profile.SelectedItem = "TOUT";
            Assert.True(selected.Count > 5);
            profile.SelectedItem = "Mon ciel";
            Assert.Equal(new[] { "Aviation" }, selected);
        }

        [Fact]
        public void AnExportedSelectionImportedAgainGivesTheSameSelection()
        {
            var scanner = Open(Join(Radio(out _)));
            SelectOnly(scanner, "ISS / ARISS", "PMR446");
            // A click in the check column of a row unticks it.
            var list = Field<ListView>(scanner, "list");
            // A left click at x = 10, inside the row's check column, unticks PMR446 3 and removes
            // its key.
            var row = list.Items.Cast<ListViewItem>().First(i => V<string>(i.Tag, "Name") == "PMR446 3").Bounds;
            typeof(Control).GetMethod("OnMouseDown", Any).Invoke(list, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 10, row.Y + row.Height / 2, 0) });
            var categories = Field<HashSet<string>>(scanner, "selectedCategories").OrderBy(c => c).ToList();
            var keys = Field<HashSet<string>>(scanner, "checkedKeys").OrderBy(k => k).ToList();
            Assert.DoesNotContain("446031250|NFM", keys);
            Directory.CreateDirectory(Path.Combine(Bin, "TortaNixFiles"));
            var path = Path.Combine(Bin, "TortaNixFiles", "choix.scan.txt");
            // The export file holds C| lines for categories and F| lines with frequency and mode.
            Answer(() => Button(scanner, "EXPORTER").PerformClick(), new Queue<string>(new[] { path }));
            Assert.Contains("C|ISS / ARISS", File.ReadAllLines(path));
            Assert.Contains("F|145800000|NFM", File.ReadAllLines(path));

            // Selecting all categories changes the checked keys, so the import has something to
            // restore; both sets must then match the sorted copies taken before export.
            Button(scanner, "Toutes catégories").PerformClick();
            Assert.NotEqual(keys.Count, Field<HashSet<string>>(scanner, "checkedKeys").Count);
            Answer(() => Button(scanner, "IMPORTER").PerformClick(), new Queue<string>(new[] { path }));
            Assert.Equal(categories, Field<HashSet<string>>(scanner, "selectedCategories").OrderBy(c => c));
            Assert.Equal(keys, Field<HashSet<string>>(scanner, "checkedKeys").OrderBy(k => k));
        }

        [Fact]
        public void ScannerStateIsSavedAndTheNextWindowRestoresIt()
        {
            var control = Radio(out var source);
            var scanner = Open(Join(control));
            SelectOnly(scanner, "Aviation");
            // 12.5 checks that a fractional threshold survives the save and the load.
            SetThreshold(scanner, "Aviation", 12.5m);
            Field<TextBox>(scanner, "search").Text = "a";
            Field<ComboBox>(scanner, "sort").SelectedItem = "Nom";
            Select(scanner, "Air-to-air");
            Field<ListView>(scanner, "list").ContextMenuStrip.Items.Cast<ToolStripItem>().First(i => i.Text.Contains("prioritaire")).PerformClick();
            // Two ticks with a carrier at 100.5 MHz put one hit in the history before FERMER saves
            // the state.
            control.Frequency = 100500000;
            source.Push(Iq(0, 0.3));
            Tick(scanner);
            source.Push(Iq(0, 0.3));
            Tick(scanner);
            Button(scanner, "FERMER").PerformClick();

            // A new plug-in on a new control reads the saved file and restores categories,
            // threshold, search, sort, priority and history.
            var again = Open(Join(Radio(out _)));
            Assert.Equal(new[] { "Aviation" }, Field<HashSet<string>>(again, "selectedCategories"));
            Assert.Equal(12.5, Field<Dictionary<string, double>>(again, "categoryThresholds")["Aviation"]);
            Assert.Equal("a", Field<TextBox>(again, "search").Text);
            Assert.Equal("Nom", Field<ComboBox>(again, "sort").SelectedItem);
            Assert.True(V<bool>(Entries(again).Single(e => V<string>(e, "Name") == "Air-to-air"), "Priority"));
            Assert.Equal(100500000L, V<long>(History(again).Single(), "Hz"));
        }

        [Fact]
        public void DecoTunesForCwDecodesTheKeyedCarrierAndGivesTheSettingsBack()
        {
            var panel = Dashboard(out var control, out var source);
            control.Frequency = 100005000;
            control.FilterBandwidth = 12500;
            // Quick CW sets CW with a 500 Hz filter, a 700 Hz shift and squelch off. With tuning
            // at 100.005 MHz and centre at 100 MHz, the Morse carrier at a 5000 Hz offset lands on
            // the tuned frequency.
            Field<Button>(panel, "_quickCw").PerformClick();
            Assert.Equal((DetectorType.CW, 500, 700, false), (control.DetectorType, control.FilterBandwidth, control.CWShift, control.SquelchEnabled));

            foreach (var block in Morse("CQ CQ", 5000))
            {
                source.Push(block);
            }
            var strip = Field<RichTextBox>(panel, "_cwStrip");
            Assert.True(strip.Visible);
            Assert.Contains("CQ CQ", strip.Text);
            Assert.True(Field<Panel>(panel, "_cwFrame").Visible);

            // A second press gives back the detector and bandwidth held before and hides the CW
            // frame.
            Field<Button>(panel, "_quickCw").PerformClick();
            Assert.Equal((DetectorType.NFM, 12500), (control.DetectorType, control.FilterBandwidth));
            Assert.False(Field<Panel>(panel, "_cwFrame").Visible);
        }

        /// <summary>
        /// The text keyed at 20 WPM on a carrier at the offset, then a second of silence, in
        /// 0.1 s blocks.
        /// </summary>
        private IEnumerable<Complex[]> Morse(string text, double offset)
        {
            // Only these four letters can be keyed; any other letter throws KeyNotFoundException,
            // and spaces split words.
            var codes = new Dictionary<char, string> { { 'C', "-.-." }, { 'Q', "--.-" }, { 'E', "." }, { 'T', "-" } };
            // At 48 kHz, a dot of 2880 samples is 60 ms, the 20 WPM dot of the standard PARIS
            // timing.
            var dot = 2880;
            var keys = new List<bool>();
            foreach (var word in text.Split(' '))
            {
                foreach (var letter in word)
                {
                    foreach (var element in codes[letter])
                    {
                        // A dash is 3 dots, and each element is followed by a 1-dot gap; the 2
                        // extra dots after a letter make a 3-dot letter gap, and 4 more after a
                        // word make 7.
                        keys.AddRange(Enumerable.Repeat(true, element == '.' ? dot : 3 * dot));
                        keys.AddRange(Enumerable.Repeat(false, dot));
                    }
                    keys.AddRange(Enumerable.Repeat(false, 2 * dot));
                }
                keys.AddRange(Enumerable.Repeat(false, 4 * dot));
            }
            keys.AddRange(Enumerable.Repeat(false, 48000));
            // Carrier and noise are drawn at full length and picked sample by sample, so key-up
            // samples carry only noise; the 48000 trailing samples are the second of silence.
            var carrier = Iq(offset, 0.3, keys.Count);
            var noise = Iq(0, 0, keys.Count);
            var iq = keys.Select((on, i) => on ? carrier[i] : noise[i]).ToArray();
            for (var i = 0; i < iq.Length; i += 4800)
            {
                // Blocks of 4800 samples; the last one is shorter when the total is not a multiple
                // of 4800.
                yield return iq.Skip(i).Take(4800).ToArray();
            }
        }

        [Fact]
        public void CwTextAndCwAudioAreSavedToTheChosenFiles()
        {
            var panel = Dashboard(out var control, out var source);
            control.Frequency = 100005000;
            Field<Button>(panel, "_quickCw").PerformClick();
            Directory.CreateDirectory(Path.Combine(Bin, "TortaNixFiles"));
            var text = Path.Combine(Bin, "TortaNixFiles", "cw.txt");
            var audio = Path.Combine(Bin, "TortaNixFiles", "cw.wav");

            // The first press of the audio button asks for the WAV path, taken from the queue; the
            // second press ends the recording.
            Answer(() => Field<Button>(panel, "_cwRecordAudioButton").PerformClick(), new Queue<string>(new[] { audio }));
            foreach (var block in Morse("TEE", 5000))
            {
                source.Push(block);
            }
            Field<Button>(panel, "_cwRecordAudioButton").PerformClick();
            Answer(() => Field<Button>(panel, "_cwSaveTextButton").PerformClick(), new Queue<string>(new[] { text }));

            var saved = File.ReadAllText(text, Encoding.UTF8);
            // The text file starts with a heading line and the decoded text, and carries an
            // envelope field.
            Assert.StartsWith("TEXTE MORSE\r\nTEE", saved);
            Assert.Contains("ENVELOPE_BASE64=", saved);
            var wav = File.ReadAllBytes(audio);
            Assert.Equal("RIFF", Encoding.ASCII.GetString(wav, 0, 4));
            // In the 44-byte header, offset 24 holds the sample rate and offset 40 the data size,
            // which must cover every byte after the header; more than 96000 data bytes means over
            // 48000 two-byte samples.
            Assert.Equal(48000, BitConverter.ToInt32(wav, 24));
            Assert.Equal(wav.Length - 44, BitConverter.ToInt32(wav, 40));
            Assert.True(wav.Length - 44 > 48000 * 2);
        }

        [Fact]
        public void DxAssistNarrowsTheFilterByModeAndLevelAndGivesItBack()
        {
            var panel = Dashboard(out var control, out _);
            control.DetectorType = DetectorType.NFM;
            control.FilterBandwidth = 12500;
            control.FilterOrder = 400;
            control.FilterType = WindowType.Youssef;
            var dx = Field<Button>(panel, "_quickDx");
            dx.PerformClick();
            // DX from NFM at 12500 Hz narrows the filter to 7500 Hz, with order 1000 and a
            // Blackman-Harris window.
            Assert.Equal((7500, 1000, WindowType.BlackmanHarris4), (control.FilterBandwidth, control.FilterOrder, control.FilterType));

            // A right click opens the level menu.
            typeof(Control).GetMethod("OnMouseUp", Any).Invoke(dx, new object[] { new MouseEventArgs(MouseButtons.Right, 1, 5, 5, 0) });
            // The right-button MouseUp is raised directly, and the menu it shows is found through
            // the handler. Choosing DX fort narrows the filter further, to 6000 Hz, and raises the
            // order from 1000 to 1400.
            var levels = MenuOpenedBy(dx);
            Assert.True(levels.Visible);
            levels.Items.Cast<ToolStripItem>().First(i => i.Text == "DX fort").PerformClick();
            levels.Close();
            Assert.Equal((6000, 1400), (control.FilterBandwidth, control.FilterOrder));

            dx.PerformClick();
            // Turning DX off restores bandwidth, order and window as they were before the first
            // press.
            Assert.Equal((12500, 400, WindowType.Youssef), (control.FilterBandwidth, control.FilterOrder, control.FilterType));
        }

        /// <summary>
        /// The menu a control's MouseUp handler shows (the handler's captured ContextMenuStrip).
        /// </summary>
        private static ContextMenuStrip MenuOpenedBy(Control owner)
        {
            // Control events live in Component's private Events list under the static MouseUpEvent
            // key. Each MouseUp handler's target object is searched for a ContextMenuStrip field,
            // and the first one found is returned.
            var events = (System.ComponentModel.EventHandlerList)typeof(System.ComponentModel.Component).GetProperty("Events", Any).GetValue(owner);
            var handler = events[typeof(Control).GetField("MouseUpEvent", Any).GetValue(null)];
            return handler.GetInvocationList().Select(d => d.Target).Where(t => t != null)
                .SelectMany(t => t.GetType().GetFields(Any).Where(f => f.FieldType == typeof(ContextMenuStrip)).Select(f => (ContextMenuStrip)f.GetValue(t)))
                .First();
        }

        [Fact]
        public void RecButtonRecordsTheDemodulatedAudioToAWavFile()
        {
            var panel = Dashboard(out var control, out var source);
            control.DetectorType = DetectorType.AM;
            var rec = Field<Button>(panel, "_bar2RecordButton");
            // Ten 0.1 s blocks of carrier between the two presses are 48000 samples, so the data
            // size must be exactly 96000 bytes at 2 bytes each, which is also the file length
            // minus 44.
            rec.PerformClick();
            for (var i = 0; i < 10; i++)
            {
                source.Push(Iq(0, 0.3));
            }
            rec.PerformClick();

            // Single requires that exactly one recording was written to the recordings folder.
            var file = Directory.GetFiles(Path.Combine(Bin, "Enregistrements"), "NORVETEC_*.wav").Single();
            var wav = File.ReadAllBytes(file);
            Assert.Equal(48000, BitConverter.ToInt32(wav, 24));
            Assert.Equal(48000 * 2, BitConverter.ToInt32(wav, 40));
            Assert.Equal(wav.Length - 44, BitConverter.ToInt32(wav, 40));
        }

        [Fact]
        public void FrequencyColourFollowsTheScanTheSquelchOrTheSnr()
        {
            var panel = Dashboard(out var control, out var source);
            // Each call ticks the panel once and reads the overlay's digit colour.
            Color Colour()
            {
                Tick(panel);
                return V<Color>(Field<object>(panel, "_frequencyOverlay"), "DigitColor");
            }
            var reception = ReceptionColor;

            source.Push(Iq(0, 0.3));
            Assert.Equal(reception, Colour());
            // An all-zero block carries no signal, so the digits leave the reception colour.
            source.Push(new Complex[4800]);
            Assert.NotEqual(reception, Colour());

            source.Push(Iq(0, 0.3));
            // With the carrier back, a squelch threshold of 90 keeps the reception colour off, and
            // a threshold of 20 lets it show.
            control.SquelchThreshold = 90;
            control.SquelchEnabled = true;
            Assert.NotEqual(reception, Colour());
            control.SquelchThreshold = 20;
            Assert.Equal(reception, Colour());
        }
    }
}
