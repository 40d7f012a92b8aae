/*
 * Provides an SDR# plugin panel that keeps a list of favourite frequencies, lets the user add,
 * edit, delete and check them, and scans the checked ones by retuning the radio through
 * ISharpControl. The plugin builds the panel in its constructor, and Initialize then hands it the
 * control, which starts a UI timer that feeds the signal meter and restyles the host window;
 * scanning refuses to start until that control is attached. Entries live in a list whose order
 * mirrors the checked list box, and each change rewrites an XML store under local application
 * data. On a first load with no stored entries, favourites are imported from the host's
 * frequencies.xml. EntryDialog edits one FavoriteEntry in place, converting between MHz and kHz in
 * the form and hertz in the entry.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using SDRSharp.Common;
using SDRSharp.Radio;

namespace Norvetec.SdrSharp
{
    /// <summary>
    /// Appends timestamped lines to a log file in the same local application data folder that the
    /// panel uses for its store.
    /// </summary>
    internal static class PluginLog
    {
        public static void Write(string text)
        {
            // Every failure is swallowed, so logging can never throw into the plugin's
            // constructor, Initialize or their catch blocks.
            try
            {
                string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "NORVETEC SDR");
                Directory.CreateDirectory(dir);
                File.AppendAllText(Path.Combine(dir, "norvetec-plugin.log"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "  " + text + Environment.NewLine);
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Plugin entry point for the host: it exposes the panel as Gui, passes the radio control to it
    /// in Initialize and asks it to stop and save in Close.
    /// </summary>
    public sealed class LandeTecPlugin : ISharpPlugin
    {
        private FavoritesPanel _panel;

        public string DisplayName { get { return "MES FAVORIS — MES FRÉQUENCES"; } }
        public UserControl Gui { get { return _panel; } }

        /// <summary>
        /// The panel is created here rather than in Initialize, so Gui is non-null as soon as the
        /// plugin exists.
        /// </summary>
        public LandeTecPlugin()
        {
            try
            {
                PluginLog.Write("Constructeur du plugin");
                _panel = new FavoritesPanel();
                PluginLog.Write("Interface créée avant Initialize");
            }
            catch (Exception ex)
            {
                PluginLog.Write("ERREUR constructeur : " + ex);
                // A constructor failure is logged and then rethrown, so the host still sees the
                // exception.
                throw;
            }
        }

        public void Initialize(ISharpControl control)
        {
            try
            {
                PluginLog.Write("Initialize appelé");
                _panel.AttachControl(control);
                PluginLog.Write("Initialize terminé");
            }
            catch (Exception ex)
            {
                // Initialize failures are logged but swallowed; the panel then has no control, so
                // StartScan reports that the engine is not ready.
                PluginLog.Write("ERREUR Initialize : " + ex);
            }
        }

        public void Close()
        {
            // Stops both timers and saves the entries, so the check states in effect at close are
            // persisted.
            if (_panel != null) _panel.Shutdown();
        }
    }

    /// <summary>
    /// One favourite. Frequency and Bandwidth are in hertz; Mode starts at the enum's default value
    /// until it is set from the radio, the dialog or a file.
    /// </summary>
    internal sealed class FavoriteEntry
    {
        public bool Enabled = true;
        public string Name = "Nouvelle fréquence";
        public string Category = "MES FAVORIS";
        public long Frequency = 446181250L;
        public DetectorType Mode;
        public int Bandwidth = 12500;
        /// <summary>
        /// Supplies the text shown for each item in the checked list box, e.g. 446181250 Hz shows
        /// as 446.18125 MHz with five decimals, formatted with the invariant culture so a dot is
        /// used.
        /// </summary>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}   {1:0.00000} MHz   {2}", Name, Frequency / 1000000.0, Mode);
        }
    }

    /// <summary>
    /// Main panel. _entries is the model and _list shows the same objects in the same order, so a
    /// list index is also an index into _entries in every handler below.
    /// </summary>
    internal sealed class FavoritesPanel : UserControl
    {
        private static readonly Color Blue = Color.FromArgb(0, 140, 255);
        private static readonly Color Cyan = Color.FromArgb(0, 205, 255);
        private static readonly Color Dark = Color.FromArgb(4, 12, 23);
        private static readonly Color Dark2 = Color.FromArgb(7, 21, 38);
        private ISharpControl _control;
        private readonly CheckedListBox _list;
        private readonly Label _status;
        private readonly SignalMeter _meter;
        private readonly Timer _scanTimer;
        private readonly Timer _uiTimer;
        private readonly List<FavoriteEntry> _entries = new List<FavoriteEntry>();
        /// <summary>
        /// Controls already visited by StyleControlTree, so each one gets its Paint handler at most
        /// once even though styling reruns on every UI tick.
        /// </summary>
        private readonly HashSet<Control> _styled = new HashSet<Control>();
        /// <summary>
        /// Position within the list of enabled entries, not within _entries; -1 means the next
        /// TuneNext starts at the first enabled entry.
        /// </summary>
        private int _scanIndex = -1;
        private DateTime _lastTune;
        /// <summary>
        /// Time the squelch was last seen open during a scan, or DateTime.MinValue when no signal
        /// has been heard since the last retune.
        /// </summary>
        private DateTime _lastSignal;
        private bool _scanning;
        private bool _iconApplied;
        private string _storePath;

        public FavoritesPanel()
        {
            Dock = DockStyle.Fill;
            AutoScroll = true;
            BackColor = Dark;
            ForeColor = Color.White;
            MinimumSize = new Size(285, 430);

            TableLayoutPanel root = new TableLayoutPanel();
            root.Dock = DockStyle.Fill;
            root.AutoSize = true;
            root.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            root.BackColor = Dark;
            root.Padding = new Padding(7);
            root.ColumnCount = 1;
            // Eight rows: fixed heights for title, meter, edit buttons, scan buttons, status and
            // info, one percent row for the list, which takes all remaining height, and a final
            // 8-pixel row left empty as bottom spacing.
            root.RowCount = 8;
            root.RowStyles.Add(new RowStyle(SizeType.Absolute, 34));
            root.RowStyles.Add(new RowStyle(SizeType.Absolute, 48));
            root.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            root.RowStyles.Add(new RowStyle(SizeType.Absolute, 38));
            root.RowStyles.Add(new RowStyle(SizeType.Absolute, 45));
            root.RowStyles.Add(new RowStyle(SizeType.Absolute, 30));
            root.RowStyles.Add(new RowStyle(SizeType.Absolute, 24));
            root.RowStyles.Add(new RowStyle(SizeType.Absolute, 8));
            Controls.Add(root);

            Label title = new Label();
            title.Text = "MES FAVORIS — MES FRÉQUENCES";
            title.Dock = DockStyle.Fill;
            title.TextAlign = ContentAlignment.MiddleLeft;
            title.ForeColor = Cyan;
            title.Font = new Font("Segoe UI", 9.5f, FontStyle.Bold);
            title.Padding = new Padding(8, 0, 0, 0);
            title.Paint += DrawBlueBorder;
            root.Controls.Add(title, 0, 0);

            _meter = new SignalMeter();
            _meter.Dock = DockStyle.Fill;
            _meter.Margin = new Padding(0, 6, 0, 6);
            root.Controls.Add(_meter, 0, 1);

            _list = new CheckedListBox();
            _list.Dock = DockStyle.Fill;
            _list.BackColor = Color.FromArgb(2, 9, 18);
            _list.ForeColor = Color.White;
            _list.BorderStyle = BorderStyle.FixedSingle;
            _list.CheckOnClick = true;
            _list.Font = new Font("Segoe UI", 8.25f, FontStyle.Regular);
            _list.HorizontalScrollbar = true;
            _list.ItemCheck += ListItemCheck;
            root.Controls.Add(_list, 0, 2);

            TableLayoutPanel buttons = MakeButtonRow(3);
            Button add = MakeButton("AJOUTER");
            Button edit = MakeButton("MODIFIER");
            Button remove = MakeButton("SUPPRIMER");
            add.Click += delegate { AddEntry(); };
            edit.Click += delegate { EditEntry(); };
            remove.Click += delegate { DeleteEntry(); };
            buttons.Controls.Add(add, 0, 0);
            buttons.Controls.Add(edit, 1, 0);
            buttons.Controls.Add(remove, 2, 0);
            root.Controls.Add(buttons, 0, 3);

            TableLayoutPanel scan = MakeButtonRow(2);
            Button start = MakeButton("▶  LANCER LE SCAN");
            Button stop = MakeButton("■  ARRÊTER");
            start.Font = new Font("Segoe UI", 8.5f, FontStyle.Bold);
            stop.Font = new Font("Segoe UI", 8.5f, FontStyle.Bold);
            start.Click += delegate { StartScan(); };
            stop.Click += delegate { StopScan("Scan arrêté"); };
            scan.Controls.Add(start, 0, 0);
            scan.Controls.Add(stop, 1, 0);
            root.Controls.Add(scan, 0, 4);

            _status = new Label();
            _status.Dock = DockStyle.Fill;
            _status.TextAlign = ContentAlignment.MiddleLeft;
            _status.ForeColor = Cyan;
            _status.Font = new Font("Segoe UI", 8f, FontStyle.Regular);
            _status.Text = "Prêt — cochez les fréquences à scanner";
            _status.Padding = new Padding(5, 0, 0, 0);
            root.Controls.Add(_status, 0, 5);

            Label info = new Label();
            info.Dock = DockStyle.Fill;
            info.TextAlign = ContentAlignment.MiddleLeft;
            info.ForeColor = Color.Silver;
            info.Font = new Font("Segoe UI", 7.5f, FontStyle.Regular);
            info.Text = "Scan individuel multibande • mode et largeur mémorisés";
            info.Padding = new Padding(5, 0, 0, 0);
            root.Controls.Add(info, 0, 6);

            // At 180 ms per tick the scan checks the squelch roughly five times a second; the 850
            // ms dwell and 1400 ms hold in ScanTick are measured against real time, not counted in
            // ticks.
            _scanTimer = new Timer();
            _scanTimer.Interval = 180;
            _scanTimer.Tick += ScanTick;
            // The UI timer does not start here; AttachControl starts it, because each tick reads
            // from the radio control.
            _uiTimer = new Timer();
            _uiTimer.Interval = 750;
            _uiTimer.Tick += UiTick;

            // The store folder is created first so that SaveEntries, which LoadEntries may call
            // while seeding, can open the file for writing.
            string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "NORVETEC SDR");
            Directory.CreateDirectory(dir);
            _storePath = Path.Combine(dir, "norvetec-frequencies.xml");
            // The status label already exists at this point, so a load error can be shown in it.
            LoadEntries();
            RefreshList();
        }

        /// <summary>
        /// Must be called before scanning: StartScan, TuneNext and UiTick all return or stop while
        /// _control is null.
        /// </summary>
        public void AttachControl(ISharpControl control)
        {
            _control = control;
            _uiTimer.Start();
            PluginLog.Write("Contrôle SDR attaché");
        }

        public void Shutdown()
        {
            _scanTimer.Stop();
            _uiTimer.Stop();
            SaveEntries();
        }

        /// <summary>
        /// Builds a one-row table with equal percentage columns, e.g. count 3 gives three columns
        /// of about 33.3% each.
        /// </summary>
        private static TableLayoutPanel MakeButtonRow(int count)
        {
            TableLayoutPanel t = new TableLayoutPanel();
            t.Dock = DockStyle.Fill;
            t.ColumnCount = count;
            t.RowCount = 1;
            t.Padding = new Padding(0, 4, 0, 2);
            t.BackColor = Dark;
            for (int i = 0; i < count; i++) t.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f / count));
            return t;
        }

        private static Button MakeButton(string text)
        {
            return new Button
            {
                Text = text,
                Dock = DockStyle.Fill,
                Margin = new Padding(3, 0, 3, 0),
                FlatStyle = FlatStyle.Flat,
                FlatAppearance = { BorderColor = Blue, BorderSize = 1, MouseOverBackColor = Color.FromArgb(15, 62, 105), MouseDownBackColor = Color.FromArgb(12, 82, 140) },
                BackColor = Dark2,
                ForeColor = Color.White,
                Font = new Font("Segoe UI", 7.5f, FontStyle.Regular)
            };
        }

        /// <summary>
        /// Shared Paint handler for the title and for host panels. One pixel is subtracted because
        /// DrawRectangle includes its right and bottom edges, and Math.Max keeps the size at zero
        /// or above for a control with no area.
        /// </summary>
        private static void DrawBlueBorder(object sender, PaintEventArgs e)
        {
            Control c = (Control)sender;
            using (Pen pen = new Pen(Blue, 1))
            {
                e.Graphics.DrawRectangle(pen, 0, 0, Math.Max(0, c.Width - 1), Math.Max(0, c.Height - 1));
            }
        }

        /// <summary>
        /// Runs every 750 ms once attached: it clamps the radio's visual SNR into the meter's 0 to
        /// 60 range and reapplies window styling; any exception is ignored so the timer keeps
        /// running.
        /// </summary>
        private void UiTick(object sender, EventArgs e)
        {
            if (_control == null) return;
            try
            {
                float signal = _control.VisualSNR;
                // NaN or infinity would survive Math.Min and Math.Max unchanged, so they are
                // mapped to 0 before clamping; for example 75 becomes 60 and -3 becomes 0.
                if (float.IsNaN(signal) || float.IsInfinity(signal)) signal = 0;
                _meter.Signal = Math.Max(0, Math.Min(60, signal));
                ApplyNorvetecWindowAndBorders();
            }
            catch
            {
            }
        }

        private void ApplyNorvetecWindowAndBorders()
        {
            if (Application.OpenForms.Count == 0) return;
            // Uses the first open form of the application as the host main window.
            Form f = Application.OpenForms[0];
            // The title is only rewritten when it lacks the prefix, so a matching title is left
            // untouched on later ticks.
            if (!f.Text.StartsWith("NORVETEC SDR", StringComparison.Ordinal)) f.Text = "NORVETEC SDR v1777 — RTL-SDR";

            try
            {
                string ico = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "assets", "norvetec-sdr.ico");
                // The icon file is loaded only once; _iconApplied blocks later reloads, while a
                // missing file is checked again on every tick.
                if (File.Exists(ico) && !_iconApplied)
                {
                    // A clone is assigned because the Icon loaded from the file is disposed when
                    // the using block ends.
                    using (Icon icon = new Icon(ico)) f.Icon = (Icon)icon.Clone();
                    _iconApplied = true;
                }
            }
            catch
            {
            }

            StyleControlTree(f);
        }

        /// <summary>
        /// Walks the whole control tree of the host window on each call. New controls of a type
        /// whose full name contains CollapsiblePanel get the blue border and white text, and every
        /// control visited is recorded so no Paint handler is added twice.
        /// </summary>
        private void StyleControlTree(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                if (!_styled.Contains(c))
                {
                    string type = c.GetType().FullName ?? string.Empty;
                    if (type.Contains("CollapsiblePanel"))
                    {
                        c.Paint += DrawBlueBorder;
                        c.ForeColor = Color.White;
                        c.Invalidate();
                    }
                    _styled.Add(c);
                }
                // Recursion continues into already styled controls too, so children added to them
                // later are still reached.
                if (c.HasChildren) StyleControlTree(c);
            }
        }

        /// <summary>
        /// ItemCheck fires before the box changes its check state, so the update is deferred with
        /// BeginInvoke; by then GetItemChecked returns the new state, which is copied into the
        /// entry and saved.
        /// </summary>
        private void ListItemCheck(object sender, ItemCheckEventArgs e)
        {
            BeginInvoke((MethodInvoker)delegate
            {
                // The index is checked again inside the deferred call because the list may have
                // been rebuilt or shortened before the call runs.
                if (e.Index >= 0 && e.Index < _entries.Count)
                {
                    _entries[e.Index].Enabled = _list.GetItemChecked(e.Index);
                    SaveEntries();
                }
            });
        }

        private void RefreshList()
        {
            // The checks raised while the list is filled from the entries carry nothing to write
            // back, and the constructor fills it before the panel has a window handle.
            _list.ItemCheck -= ListItemCheck;
            _list.Items.Clear();
            foreach (FavoriteEntry entry in _entries) _list.Items.Add(entry, entry.Enabled);
            _list.ItemCheck += ListItemCheck;
        }

        /// <summary>
        /// New entries start from the radio's current frequency, detector and filter bandwidth when
        /// a control is attached, and otherwise keep FavoriteEntry's defaults; a failing read
        /// leaves whatever values were already set.
        /// </summary>
        private void AddEntry()
        {
            FavoriteEntry entry = new FavoriteEntry();
            try
            {
                if (_control != null)
                {
                    entry.Frequency = _control.Frequency;
                    entry.Mode = _control.DetectorType;
                    entry.Bandwidth = _control.FilterBandwidth;
                }
            }
            catch
            {
            }
            using (EntryDialog dialog = new EntryDialog(entry, "Ajouter une fréquence"))
            {
                // The dialog writes into the entry only when it is confirmed, so on cancel the
                // unsaved entry is simply dropped.
                if (dialog.ShowDialog(this) != DialogResult.OK) return;
            }
            _entries.Add(entry);
            SaveEntries();
            RefreshList();
        }

        private void EditEntry()
        {
            if (_list.SelectedIndex < 0)
            {
                MessageBox.Show(this, "Sélectionnez une fréquence.", "NORVETEC SDR");
                return;
            }
            // The dialog edits the selected entry object in place; after OK the store is saved and
            // the list rebuilt so the item text reflects the new values.
            using (EntryDialog dialog = new EntryDialog(_entries[_list.SelectedIndex], "Modifier la fréquence"))
            {
                if (dialog.ShowDialog(this) != DialogResult.OK) return;
            }
            SaveEntries();
            RefreshList();
        }

        private void DeleteEntry()
        {
            if (_list.SelectedIndex < 0)
            {
                MessageBox.Show(this, "Sélectionnez une fréquence.", "NORVETEC SDR");
                return;
            }
            // The index is taken before the confirmation box so that the prompt and the removal
            // refer to the same entry.
            int index = _list.SelectedIndex;
            if (MessageBox.Show(this, "Supprimer « " + _entries[index].Name + " » ?", "NORVETEC SDR", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
            _entries.RemoveAt(index);
            SaveEntries();
            RefreshList();
        }

        private void StartScan()
        {
            if (_control == null)
            {
                MessageBox.Show(this, "Le moteur SDR n'est pas encore prêt.", "NORVETEC SDR");
                return;
            }
            // Copies the visible check states into the entries first, so the enabled count below
            // does not depend on deferred ItemCheck updates that have not run yet.
            CommitChecks();
            if (_entries.Count(x => x.Enabled) == 0)
            {
                MessageBox.Show(this, "Cochez au moins une fréquence.", "NORVETEC SDR");
                return;
            }
            // The timer starts before the first tune, and TuneNext immediately tunes the first
            // enabled entry and records the tune time that the 850 ms dwell is measured from.
            _scanning = true;
            _scanIndex = -1;
            _lastSignal = DateTime.MinValue;
            _scanTimer.Start();
            TuneNext();
        }

        /// <summary>
        /// Stops scanning and shows the given reason; it is used by the stop button, by TuneNext
        /// when nothing can be tuned and by ScanTick when an exception is caught.
        /// </summary>
        private void StopScan(string text)
        {
            _scanning = false;
            _scanTimer.Stop();
            _status.Text = text;
        }

        /// <summary>
        /// Per-tick scan decision: an open squelch holds the current frequency, a signal heard less
        /// than 1400 ms ago also holds it, and otherwise the scan moves on once 850 ms have passed
        /// since the last tune. For example, tuned at 0 ms with no signal, the first tick at or
        /// past 850 ms, near 900 ms, advances.
        /// </summary>
        private void ScanTick(object sender, EventArgs e)
        {
            if (!_scanning) return;
            try
            {
                double elapsed = (DateTime.UtcNow - _lastTune).TotalMilliseconds;
                // With squelch disabled this branch never applies, so each frequency gets only the
                // 850 ms dwell.
                if (_control.SquelchEnabled && _control.IsSquelchOpen)
                {
                    _lastSignal = DateTime.UtcNow;
                    _status.Text = "Signal reçu — écoute en cours";
                    return;
                }
                // After the signal drops, the scan stays for 1400 ms from the last open tick, even
                // if more than 850 ms have already passed since tuning.
                if (_lastSignal != DateTime.MinValue && (DateTime.UtcNow - _lastSignal).TotalMilliseconds < 1400) return;
                if (elapsed >= 850) TuneNext();
            }
            catch (Exception ex)
            {
                StopScan("Scan arrêté : " + ex.Message);
            }
        }

        /// <summary>
        /// The enabled list is rebuilt on every call, so entries checked or unchecked during a scan
        /// take effect at the next step; the index wraps, e.g. with three enabled entries it goes
        /// 0, 1, 2, 0.
        /// </summary>
        private void TuneNext()
        {
            if (_control == null)
            {
                StopScan("Moteur SDR indisponible");
                return;
            }
            List<FavoriteEntry> enabled = _entries.Where(x => x.Enabled).ToList();
            if (enabled.Count == 0)
            {
                StopScan("Aucune fréquence cochée");
                return;
            }
            // If entries were unchecked mid-scan, the modulo keeps the index inside the shorter
            // list.
            _scanIndex = (_scanIndex + 1) % enabled.Count;
            FavoriteEntry entry = enabled[_scanIndex];
            _control.DetectorType = entry.Mode;
            // Bandwidth is floored at 100 Hz, which also covers entries loaded with a bandwidth of
            // 0.
            _control.FilterBandwidth = Math.Max(100, entry.Bandwidth);
            // Center and tuned frequency are set to the same value, so the chosen frequency sits
            // at the center of the band shown by the host.
            _control.CenterFrequency = entry.Frequency;
            _control.Frequency = entry.Frequency;
            _lastTune = DateTime.UtcNow;
            // Clearing the last signal time means a signal heard on the previous frequency does
            // not hold this one.
            _lastSignal = DateTime.MinValue;
            _status.Text = string.Format(CultureInfo.InvariantCulture, "Scan : {0} — {1:0.00000} MHz — {2}", entry.Name, entry.Frequency / 1000000.0, entry.Mode);
        }

        /// <summary>
        /// Relies on _list and _entries having the same length and order, which RefreshList keeps
        /// by rebuilding the list from the entries.
        /// </summary>
        private void CommitChecks()
        {
            for (int i = 0; i < _entries.Count; i++) _entries[i].Enabled = _list.GetItemChecked(i);
            SaveEntries();
        }

        /// <summary>
        /// Loads the panel's own store first. Only when it yields no entries, whether the file is
        /// missing, empty or all its frequencies are invalid, are favourites imported from the
        /// host's frequencies.xml next to the executable, and the result is written straight back
        /// so later loads use the store.
        /// </summary>
        private void LoadEntries()
        {
            try
            {
                if (File.Exists(_storePath)) LoadCustomXml(_storePath);
                if (_entries.Count == 0)
                {
                    string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "frequencies.xml");
                    ImportSdrSharpFavorites(path);
                    SaveEntries();
                }
            }
            catch (Exception ex)
            {
                // Any load failure is shown in the status label instead of being thrown out of the
                // panel constructor.
                _status.Text = "Erreur favoris : " + ex.Message;
            }
        }

        /// <summary>
        /// Reads every MemoryEntry element at any depth and keeps only those whose IsFavourite
        /// child reads true, ignoring case. Missing child elements fall back to defaults, and
        /// entries whose frequency is missing, unparsable or not positive are skipped.
        /// </summary>
        private void ImportSdrSharpFavorites(string path)
        {
            if (!File.Exists(path)) return;
            XmlDocument doc = new XmlDocument();
            // A null XmlResolver stops the document from resolving external DTDs or entities while
            // loading.
            doc.XmlResolver = null;
            doc.Load(path);
            foreach (XmlNode node in doc.SelectNodes("//MemoryEntry"))
            {
                if (!Read(node, "IsFavourite", "false").Equals("true", StringComparison.OrdinalIgnoreCase)) continue;
                FavoriteEntry entry = new FavoriteEntry();
                entry.Name = Read(node, "Name", "Fréquence");
                entry.Category = Read(node, "GroupName", "MES FAVORIS");
                long.TryParse(Read(node, "Frequency", "0"), out entry.Frequency);
                // If the text does not parse, TryParse sets the out field to 0, overwriting the
                // 12500 default; TuneNext later raises such a bandwidth to 100 Hz.
                int.TryParse(Read(node, "FilterBandwidth", "12500"), out entry.Bandwidth);
                DetectorType mode;
                // An unknown mode name leaves Mode at its default value; matching ignores case.
                if (Enum.TryParse(Read(node, "DetectorType", "NFM"), true, out mode)) entry.Mode = mode;
                if (entry.Frequency > 0) _entries.Add(entry);
            }
        }

        /// <summary>
        /// Returns the inner text of the first child element with that name, or the fallback when
        /// there is none; an element that exists but is empty gives an empty string, not the
        /// fallback.
        /// </summary>
        private static string Read(XmlNode parent, string name, string fallback)
        {
            XmlNode node = parent.SelectSingleNode(name);
            return node != null ? node.InnerText : fallback;
        }

        /// <summary>
        /// Reads the format written by SaveEntries: one Frequency element per entry with its values
        /// in attributes, found at any depth. Entries are appended in file order, which becomes the
        /// list order.
        /// </summary>
        private void LoadCustomXml(string path)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(path);
            foreach (XmlNode node in doc.SelectNodes("//Frequency"))
            {
                FavoriteEntry entry = new FavoriteEntry();
                // Only the exact lowercase text true enables an entry once the attribute is
                // present; any other value leaves it unchecked.
                entry.Enabled = ReadAttribute(node, "enabled", "true") == "true";
                entry.Name = ReadAttribute(node, "name", "Fréquence");
                entry.Category = ReadAttribute(node, "category", "MES FAVORIS");
                // Same parsing rules as the import: an unparsable hz gives 0 and the entry is
                // dropped, while an unparsable bandwidth becomes 0.
                long.TryParse(ReadAttribute(node, "hz", "0"), out entry.Frequency);
                int.TryParse(ReadAttribute(node, "bandwidth", "12500"), out entry.Bandwidth);
                DetectorType mode;
                if (Enum.TryParse(ReadAttribute(node, "mode", "NFM"), true, out mode)) entry.Mode = mode;
                if (entry.Frequency > 0) _entries.Add(entry);
            }
        }

        private static string ReadAttribute(XmlNode node, string name, string fallback)
        {
            return node.Attributes[name] != null ? node.Attributes[name].Value : fallback;
        }

        /// <summary>
        /// Rewrites the whole store from _entries on every call, as indented UTF-8 without a byte
        /// order mark. Write errors are swallowed, so a failed save leaves the previous file, or a
        /// partly written one, with no message.
        /// </summary>
        private void SaveEntries()
        {
            try
            {
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = true;
                settings.Encoding = new System.Text.UTF8Encoding(false);
                using (XmlWriter writer = XmlWriter.Create(_storePath, settings))
                {
                    writer.WriteStartDocument();
                    writer.WriteStartElement("NorvetecFrequencies");
                    foreach (FavoriteEntry entry in _entries)
                    {
                        writer.WriteStartElement("Frequency");
                        writer.WriteAttributeString("enabled", entry.Enabled ? "true" : "false");
                        writer.WriteAttributeString("name", entry.Name);
                        writer.WriteAttributeString("category", entry.Category);
                        // Values are written with the invariant culture so LoadCustomXml can parse
                        // them back regardless of the user's locale.
                        writer.WriteAttributeString("hz", entry.Frequency.ToString(CultureInfo.InvariantCulture));
                        // The mode is stored by enum name, which the case-insensitive
                        // Enum.TryParse in LoadCustomXml reads back.
                        writer.WriteAttributeString("mode", entry.Mode.ToString());
                        writer.WriteAttributeString("bandwidth", entry.Bandwidth.ToString(CultureInfo.InvariantCulture));
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Modal editor for one FavoriteEntry. The fields are filled from the entry when the dialog is
    /// built, and the entry is changed only by ValidateAndSave when the save button is clicked with
    /// a valid frequency.
    /// </summary>
    internal sealed class EntryDialog : Form
    {
        private readonly FavoriteEntry _entry;
        private readonly TextBox _name = new TextBox();
        private readonly TextBox _category = new TextBox();
        private readonly TextBox _frequency = new TextBox();
        private readonly ComboBox _mode = new ComboBox();
        private readonly NumericUpDown _bandwidth = new NumericUpDown();

        public EntryDialog(FavoriteEntry entry, string title)
        {
            _entry = entry;
            Text = "NORVETEC SDR — " + title;
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(390, 260);
            BackColor = Color.FromArgb(4, 12, 23);
            ForeColor = Color.White;
            Font = new Font("Segoe UI", 9f);
            TableLayoutPanel table = new TableLayoutPanel { Dock = DockStyle.Fill, Padding = new Padding(12), ColumnCount = 2, RowCount = 6 };
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 115));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            for (int i = 0; i < 5; i++) table.RowStyles.Add(new RowStyle(SizeType.Absolute, 36));
            table.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            Controls.Add(table);
            AddRow(table, 0, "Nom", _name);
            AddRow(table, 1, "Catégorie", _category);
            AddRow(table, 2, "Fréquence (MHz)", _frequency);
            _mode.DropDownStyle = ComboBoxStyle.DropDownList;
            // The mode list holds the enum names as strings, so selection and parsing both go
            // through names rather than enum values.
            _mode.Items.AddRange(Enum.GetNames(typeof(DetectorType)));
            AddRow(table, 3, "Mode", _mode);
            // Bandwidth is edited in kHz from 0.1 to 500 with two decimals, i.e. 100 Hz to 500000
            // Hz once converted.
            _bandwidth.Minimum = 0.1M;
            _bandwidth.Maximum = 500M;
            _bandwidth.DecimalPlaces = 2;
            _bandwidth.Increment = 0.25M;
            AddRow(table, 4, "Largeur (kHz)", _bandwidth);
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.RightToLeft };
            Button save = MakeDialogButton("ENREGISTRER", DialogResult.OK);
            Button cancel = MakeDialogButton("ANNULER", DialogResult.Cancel);
            save.Click += ValidateAndSave;
            buttons.Controls.Add(save);
            buttons.Controls.Add(cancel);
            table.SetColumnSpan(buttons, 2);
            table.Controls.Add(buttons, 0, 5);
            _name.Text = entry.Name;
            _category.Text = entry.Category;
            // Hertz are shown as MHz with six decimals, e.g. 446181250 shows as 446.181250.
            _frequency.Text = (entry.Frequency / 1000000.0).ToString("0.000000", CultureInfo.InvariantCulture);
            // If the entry's mode name is not one of the listed items, no mode is selected.
            _mode.SelectedItem = entry.Mode.ToString();
            // The stored Hz value is clamped into the control's range before it is assigned, so
            // 12500 Hz shows as 12.50 kHz, 0 Hz as 0.10 and anything above 500000 Hz as 500.00.
            _bandwidth.Value = Math.Max(_bandwidth.Minimum, Math.Min(_bandwidth.Maximum, entry.Bandwidth / 1000M));
            AcceptButton = save;
            CancelButton = cancel;
        }

        /// <summary>
        /// Places a caption in column 0 and the input in column 1 of the given row, with both
        /// docked to fill their cells.
        /// </summary>
        private static void AddRow(TableLayoutPanel table, int row, string labelText, Control input)
        {
            Label label = new Label { Text = labelText, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft, ForeColor = Color.White };
            input.Dock = DockStyle.Fill;
            input.Margin = new Padding(3, 5, 3, 5);
            table.Controls.Add(label, 0, row);
            table.Controls.Add(input, 1, row);
        }

        /// <summary>
        /// The DialogResult set here closes the dialog when the button is clicked unless a Click
        /// handler resets it to None.
        /// </summary>
        private static Button MakeDialogButton(string text, DialogResult result)
        {
            return new Button
            {
                Text = text,
                DialogResult = result,
                Width = 115,
                Height = 30,
                FlatStyle = FlatStyle.Flat,
                ForeColor = Color.White,
                BackColor = Color.FromArgb(7, 21, 38),
                FlatAppearance = { BorderColor = Color.FromArgb(0, 140, 255) }
            };
        }
        
        /// <summary>
        /// Runs before the dialog closes with OK. A comma is accepted as the decimal separator,
        /// e.g. 446,18125 is read as 446.18125 MHz and stored as 446181250 Hz after rounding.
        /// </summary>
        private void ValidateAndSave(object sender, EventArgs e)
        {
            double mhz;
            if (!double.TryParse(_frequency.Text.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out mhz) || mhz <= 0)
            {
                // Setting None cancels the close that the button's OK result would cause, so the
                // user can correct the value.
                DialogResult = DialogResult.None;
                MessageBox.Show(this, "Fréquence incorrecte.", "NORVETEC SDR");
                return;
            }
            // Blank name or category fall back to the same defaults as the XML readers; other text
            // is trimmed.
            _entry.Name = string.IsNullOrWhiteSpace(_name.Text) ? "Fréquence" : _name.Text.Trim();
            _entry.Category = string.IsNullOrWhiteSpace(_category.Text) ? "MES FAVORIS" : _category.Text.Trim();
            _entry.Frequency = (long)Math.Round(mhz * 1000000.0);
            _entry.Mode = (DetectorType)Enum.Parse(typeof(DetectorType), Convert.ToString(_mode.SelectedItem), true);
            // kHz are converted back to hertz with rounding, e.g. 12.50 gives 12500 and 0.10 gives
            // 100.
            _entry.Bandwidth = (int)Math.Round(_bandwidth.Value * 1000M);
        }
    }
}
