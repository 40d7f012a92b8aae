/*
 * Manages the scanner form's category tree and frequency list, along with selection import, scan
 * profiles and the default bandwidth and step given to new entries. NormalizeCategory is the
 * shared key throughout, so aliases group, filter and match as one category. State is shared
 * across methods: entries is the full catalogue, selectedCategories drives which parents are
 * checked and which entries are listed, and checkedKeys drives the per-frequency check boxes. Code
 * that edits the tree or list sets refreshing for the duration and clears it in a finally block.
 * Callers usually rebuild the tree with FillCategories, filter the list with RefreshList, then set
 * stateDirty and save.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace SDRSharp.TortaNix
{
    internal sealed partial class FavoritesScannerForm : Form
    {
        /// <summary>
        /// Lines starting with "C|" name a category and lines starting with "F|" give an entry Key;
        /// everything else is ignored. The import replaces the current category selection and check
        /// set rather than merging into them. A frequency key that matches no loaded entry is
        /// dropped silently.
        /// </summary>
        private void ImportScanSelection()
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Title = "Importer une sélection NORVETEC SDR";
                dlg.Filter = "Sélection NORVETEC (*.scan.txt;*.txt)|*.scan.txt;*.txt|Tous les fichiers (*.*)|*.*";
                if (dlg.ShowDialog(this) != DialogResult.OK) return;
                try
                {
                    // Both sets are case-insensitive, so repeated lines differing only in case
                    // collapse into one. Categories are normalized before they are stored, so "pmr
                    // 446" and "PMR446" end up as the same selection.
                    HashSet<string> cats = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                    HashSet<string> freqs = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                    foreach (string raw in File.ReadAllLines(dlg.FileName, Encoding.UTF8))
                    {
                        // Trimming lets indented lines still match the two-character prefixes.
                        string line = (raw ?? string.Empty).Trim();
                        if (line.StartsWith("C|")) cats.Add(NormalizeCategory(line.Substring(2)));
                        else if (line.StartsWith("F|")) freqs.Add(line.Substring(2));
                    }
                    // This check runs before anything is cleared, and the exception lands in the
                    // catch below. A file with no recognized line therefore leaves the current
                    // selection untouched and only shows the error.
                    if (cats.Count == 0 && freqs.Count == 0) throw new InvalidDataException("Aucune sélection NORVETEC reconnue dans ce fichier.");
                    selectedCategories.Clear();
                    foreach (string c in cats) selectedCategories.Add(c);
                    checkedKeys.Clear();
                    foreach (ScanEntry e in entries) if (freqs.Contains(e.Key)) checkedKeys.Add(e.Key);
                    // Marking the selection explicit stops FillCategories from treating an empty
                    // import as a first load and reselecting every category.
                    categorySelectionExplicit = true;
                    // The tree is rebuilt first so its check marks reflect the imported selection,
                    // then the list is filtered by it. Only after that is the state marked dirty
                    // and saved.
                    FillCategories(); RefreshList(); stateDirty = true; SaveScannerState();
                }
                catch (Exception ex) { MessageBox.Show(this, "Import impossible : " + ex.Message, "NORVETEC SDR", MessageBoxButtons.OK, MessageBoxIcon.Error); }
            }
        }

        /// <summary>
        /// Builds a fixed 27-pixel-high label with left-middle alignment and the form's dark
        /// background, for use in toolbars.
        /// </summary>
        private Label L(string t, int w)
        {
            return new Label { Text = t, Width = w, Height = 27, TextAlign = ContentAlignment.MiddleLeft, ForeColor = Color.FromArgb(190, 210, 225),
                BackColor = Deep, Margin = new Padding(2, 1, 2, 0) };
        }

        /// <summary>
        /// Builds a flat auto-sized button with no native border. A rounded clip region is
        /// reapplied at every resize, and two rounded outlines are painted on each repaint.
        /// </summary>
        private Button B(string t)
        {
            Button b = new Button();
            b.Text = t;
            b.AutoSize = true;
            b.FlatStyle = FlatStyle.Flat;
            b.ForeColor = Color.White;
            b.BackColor = Color.FromArgb(9, 38, 64);
            b.Font = new Font(Font.FontFamily, 9F, FontStyle.Bold);
            b.FlatAppearance.BorderSize = 0;
            b.FlatAppearance.MouseOverBackColor = Color.FromArgb(15, 67, 103);
            b.FlatAppearance.MouseDownBackColor = Color.FromArgb(19, 84, 125);
            b.UseVisualStyleBackColor = false;
            // The rounded region depends on the current size, so it is rebuilt whenever the button
            // resizes, including when AutoSize changes it.
            b.Resize += delegate { ApplyRoundedRegion(b, 8); };
            b.Paint += delegate(object sender, PaintEventArgs e)
            {
                e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                // One pixel is subtracted so the outline stays inside the client area. Math.Max(1,
                // …) keeps the rectangle valid even on a zero-sized button.
                Rectangle outer = new Rectangle(0, 0, Math.Max(1, b.ClientSize.Width - 1), Math.Max(1, b.ClientSize.Height - 1));
                using (Pen border = new Pen(Color.FromArgb(0, 205, 245), 1.15F))
                    DrawRoundedRectangle(e.Graphics, border, outer, 8);
                // The second outline is inset by 2 pixels and drawn with a pen at alpha 55, giving
                // a faint inner line just inside the border.
                Rectangle inner = new Rectangle(2, 2, Math.Max(1, b.ClientSize.Width - 5), Math.Max(1, b.ClientSize.Height - 5));
                using (Pen glow = new Pen(Color.FromArgb(55, 240, 250, 255), 1F))
                    DrawRoundedRectangle(e.Graphics, glow, inner, 7);
            };
            return b;
        }

        /// <summary>
        /// Fills the shared image list with eleven 20×20 icons, stored by string key so tree nodes
        /// can refer to them through ImageKey. The 32-bit depth keeps the bitmaps' alpha channel.
        /// </summary>
        private void BuildIcons()
        {
            icons.ColorDepth = ColorDepth.Depth32Bit;
            icons.ImageSize = new Size(20, 20);
            icons.TransparentColor = Color.Transparent;
            AddIcon("generic", 0, Color.FromArgb(225, 235, 245));
            AddIcon("aviation", 1, Color.FromArgb(80, 220, 255));
            AddIcon("military", 2, Color.FromArgb(214, 178, 104));
            AddIcon("maritime", 3, Color.FromArgb(105, 170, 255));
            AddIcon("digital", 4, Color.FromArgb(255, 166, 72));
            AddIcon("tetra", 5, Color.FromArgb(202, 128, 255));
            AddIcon("rescue", 6, Color.FromArgb(255, 105, 115));
            AddIcon("dx", 7, Color.FromArgb(255, 202, 72));
            AddIcon("emergency", 8, Color.FromArgb(255, 125, 72));
            AddIcon("amateur", 9, Color.FromArgb(245, 135, 220));
            AddIcon("cellular", 10, Color.FromArgb(188, 210, 222));
        }

        /// <summary>
        /// Passes the kind number and tint to CategoryVisual.CreateIcon and stores the resulting
        /// bitmap under the given key.
        /// </summary>
        private void AddIcon(string key, int kind, Color color)
        {
            Bitmap bmp = CategoryVisual.CreateIcon(kind, color);
            icons.Images.Add(key, bmp);
        }

        /// <summary>
        /// Rebuilds the whole tree, with one parent node per normalized category and its entries as
        /// children sorted by frequency. A parent's check comes from selectedCategories and a
        /// child's from checkedKeys. Expanded parents stay expanded across the rebuild.
        /// </summary>
        private void FillCategories()
        {
            refreshing = true;
            try
            {
                // Expansion state is read before the nodes are cleared, because the rebuilt nodes
                // are new objects. It is remembered by category name, case-insensitively, so it
                // matches the group keys.
                HashSet<string> expanded = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                foreach (TreeNode old in categories.Nodes)
                {
                    CategoryScanItem scanCat = old.Tag as CategoryScanItem;
                    if (scanCat != null && old.IsExpanded) expanded.Add(scanCat.Name);
                }
                // When nothing is selected and no explicit choice was ever made, every category
                // present in entries is selected. The flag then stays true, so a later rebuild
                // with an empty selection keeps it empty.
                bool firstLoad = !categorySelectionExplicit && selectedCategories.Count == 0;
                if (firstLoad)
                {
                    foreach (ScanEntry e in entries) selectedCategories.Add(NormalizeCategory(e.Category));
                    categorySelectionExplicit = true;
                }
                // Groups by normalized name, case-insensitively. For example, entries tagged "dmr"
                // and "DMR RADIO" both land under "DMR RADIO".
                Dictionary<string, List<ScanEntry>> groups = new Dictionary<string, List<ScanEntry>>(StringComparer.OrdinalIgnoreCase);
                foreach (ScanEntry e in entries)
                {
                    string cat = NormalizeCategory(e.Category);
                    List<ScanEntry> items;
                    if (!groups.TryGetValue(cat, out items)) { items = new List<ScanEntry>(); groups[cat] = items; }
                    items.Add(e);
                }
                List<string> names = new List<string>(groups.Keys);
                // Category names are sorted alphabetically in the current culture.
                names.Sort(StringComparer.CurrentCultureIgnoreCase);
                categories.BeginUpdate();
                categories.Nodes.Clear();
                foreach (string cat in names)
                {
                    List<ScanEntry> items = groups[cat];
                    // Only the per-group list is sorted; the order of entries itself is unchanged.
                    items.Sort(delegate(ScanEntry a, ScanEntry b) { return a.Hz.CompareTo(b.Hz); });
                    int todayCount = 0;
                    // Counts entries heard on today's local calendar date. DateTime.MinValue marks
                    // an entry that was never heard, so it is excluded.
                    foreach (ScanEntry e in items) if (e.LastHeard != DateTime.MinValue && e.LastHeard.Date == DateTime.Now.Date) todayCount++;
                    CategoryScanItem parent = new CategoryScanItem { Name = cat, Count = items.Count, ActiveToday = todayCount };
                    // The node text is a single space; the category data is carried in Tag as a
                    // CategoryScanItem.
                    TreeNode catNode = new TreeNode(" ");
                    catNode.Tag = parent;
                    catNode.ForeColor = CategoryVisual.ColorFor(cat, 0, string.Empty);
                    catNode.ImageKey = CategoryVisual.IconKeyFor(cat, 0, string.Empty);
                    catNode.SelectedImageKey = catNode.ImageKey;
                    catNode.Checked = selectedCategories.Contains(cat);
                    catNode.ToolTipText = parent.Count + " fréquences • " + parent.ActiveToday + " actives aujourd'hui";
                    foreach (ScanEntry e in items)
                    {
                        TreeNode child = new TreeNode(" ");
                        child.Tag = e;
                        child.ForeColor = CategoryVisual.ColorFor(e.Category, e.Hz, e.Name);
                        child.ImageKey = CategoryVisual.IconKeyFor(e.Category, e.Hz, e.Name);
                        child.SelectedImageKey = child.ImageKey;
                        child.Checked = checkedKeys.Contains(e.Key);
                        child.ToolTipText = "Mode " + (e.Mode ?? "NFM") + " • pas " + e.StepSize + " Hz • BW " + e.Bandwidth + " Hz";
                        catNode.Nodes.Add(child);
                    }
                    categories.Nodes.Add(catNode);
                    // Expand is called after the node has been added to the tree.
                    if (expanded.Contains(cat)) catNode.Expand();
                }
                categories.EndUpdate();
            }
            finally { refreshing = false; }
            // This runs after refreshing is cleared so the threshold editor reflects the rebuilt
            // tree.
            UpdateThresholdEditor();
        }


        /// <summary>
        /// Checking all selects every category node and adds every child Key to checkedKeys.
        /// Unchecking clears the category selection and removes the children's keys. The flag is
        /// set explicit either way, so an empty result is not refilled on the next rebuild.
        /// </summary>
        private void SetAllCategories(bool on)
        {
            categorySelectionExplicit = true;
            refreshing = true;
            try
            {
                selectedCategories.Clear();
                foreach (TreeNode catNode in categories.Nodes)
                {
                    CategoryScanItem cat = catNode.Tag as CategoryScanItem;
                    catNode.Checked = on;
                    // Nodes whose Tag is not a CategoryScanItem still get their check box set but
                    // add nothing to the selection.
                    if (on && cat != null) selectedCategories.Add(cat.Name);
                    foreach (TreeNode child in catNode.Nodes)
                    {
                        child.Checked = on;
                        ScanEntry e = child.Tag as ScanEntry;
                        if (e == null) continue;
                        if (on) checkedKeys.Add(e.Key);
                        else checkedKeys.Remove(e.Key);
                    }
                }
            }
            finally { refreshing = false; }
            stateDirty = true;
            RefreshList();
        }

        /// <summary>
        /// Returns the category of the selected node, climbing one level when a frequency child is
        /// selected. It returns an empty string when nothing is selected or the Tag is not a
        /// category.
        /// </summary>
        private string SelectedCategoryName()
        {
            TreeNode tn = categories.SelectedNode;
            if (tn == null) return string.Empty;
            if (tn.Level > 0) tn = tn.Parent;
            CategoryScanItem cat = tn == null ? null : tn.Tag as CategoryScanItem;
            return cat == null ? string.Empty : cat.Name;
        }

        /// <summary>
        /// Copies checkedKeys onto the frequency children's check boxes only; parent checks are
        /// left as they are. The IsDisposed guard makes calls that arrive after the tree is
        /// disposed do nothing.
        /// </summary>
        private void SyncTreeFrequencyChecks()
        {
            if (categories.IsDisposed) return;
            refreshing = true;
            try
            {
                foreach (TreeNode catNode in categories.Nodes)
                    foreach (TreeNode child in catNode.Nodes)
                    {
                        ScanEntry e = child.Tag as ScanEntry;
                        if (e != null) child.Checked = checkedKeys.Contains(e.Key);
                    }
            }
            finally { refreshing = false; }
        }

        /// <summary>
        /// A null entry is ignored. Otherwise the entry's preset is applied first, then its text is
        /// shown as the current channel.
        /// </summary>
        private void TuneEntryNow(ScanEntry e)
        {
            if (e == null) return;
            ApplyEntryPreset(e);
            current.Text = e.ToString();
        }

        /// <summary>
        /// Lists the entries that pass three filters: the category is selected, the search text
        /// matches, and the activity filter allows it. The result is sorted by the chosen mode and
        /// the ListView is rebuilt. The title, column widths, reception highlight and stats are
        /// then updated.
        /// </summary>
        private void RefreshList()
        {
            refreshing = true;
            try
            {
                // The query is trimmed and lowercased invariantly. An empty query skips the text
                // filter entirely.
                string q = (search.Text ?? string.Empty).Trim().ToLowerInvariant();
                string act = activeFilter.SelectedItem == null ? "Toutes" : activeFilter.SelectedItem.ToString();
                DateTime now = DateTime.Now;
                List<ScanEntry> shown = new List<ScanEntry>();
                foreach (ScanEntry e in entries)
                {
                    string cat = NormalizeCategory(e.Category);
                    if (!selectedCategories.Contains(cat)) continue;
                    if (q.Length > 0)
                    {
                        // The searched text joins the name, category, mode and the frequency in
                        // MHz with six decimals. For example, 118.1 MHz becomes "118.100000", or
                        // "118,100000" under a comma-decimal culture. The second test turns commas
                        // into dots on both sides, so typing "118,1" or "118.1" matches either
                        // way.
                        string hay = ((e.Name ?? string.Empty) + " " + cat + " " + (e.Mode ?? string.Empty) + " " + (e.Hz / 1000000.0).ToString("0.000000")).ToLowerInvariant();
                        string qq = q.Replace(',', '.');
                        if (hay.IndexOf(q) < 0 && hay.Replace(',', '.').IndexOf(qq) < 0) continue;
                    }
                    // These filter texts must match the combo items exactly; any other value,
                    // including "Toutes", lets every entry through. Entries never heard fail both
                    // time windows. For example, an entry last heard 25 hours ago fails "Actives
                    // 24 h" but passes "Actives 7 j".
                    if (act == "Actives 24 h" && (e.LastHeard == DateTime.MinValue || (now - e.LastHeard).TotalHours > 24)) continue;
                    if (act == "Actives 7 j" && (e.LastHeard == DateTime.MinValue || (now - e.LastHeard).TotalDays > 7)) continue;
                    if (act == "Jamais entendues" && e.LastHeard != DateTime.MinValue) continue;
                    shown.Add(e);
                }
                string mode = sort.SelectedItem == null ? "Fréquence" : sort.SelectedItem.ToString();
                // Sorting by category, last activity or count breaks ties by ascending frequency,
                // while "Nom" has no tiebreak. Both activity modes put the newest or most-heard
                // entries first, and an unknown mode sorts by frequency.
                shown.Sort(delegate(ScanEntry a, ScanEntry b)
                {
                    if (mode == "Nom") return string.Compare(a.Name, b.Name, StringComparison.CurrentCultureIgnoreCase);
                    if (mode == "Catégorie") { int c0 = string.Compare(a.Category, b.Category, StringComparison.CurrentCultureIgnoreCase); return c0 != 0 ? c0 : a.Hz.CompareTo(b.Hz); }
                    if (mode == "Dernière activité") { int c1 = b.LastHeard.CompareTo(a.LastHeard); return c1 != 0 ? c1 : a.Hz.CompareTo(b.Hz); }
                    if (mode == "Activité") { int c2 = b.HeardCount.CompareTo(a.HeardCount); return c2 != 0 ? c2 : a.Hz.CompareTo(b.Hz); }
                    return a.Hz.CompareTo(b.Hz);
                });
                // The selection is captured by Key before the list is cleared and restored on the
                // matching rebuilt item. If that entry is filtered out, nothing ends up selected.
                ScanEntry selected = SelectedEntry();
                string selectedKey = selected == null ? string.Empty : selected.Key;
                list.BeginUpdate();
                list.Items.Clear();
                foreach (ScanEntry e in shown)
                {
                    Color c = CategoryVisual.ColorFor(e.Category, e.Hz, e.Name);
                    ListViewItem item = new ListViewItem(string.Empty);
                    item.Tag = e;
                    item.ForeColor = c;
                    item.ImageIndex = 0;
                    item.SubItems.Add(FormatFrequencyVisual(e.Hz));
                    item.SubItems.Add((e.Priority ? "★ " : string.Empty) + (e.Name ?? string.Empty));
                    item.SubItems.Add((e.Mode ?? "NFM").ToUpperInvariant());
                    item.SubItems.Add(NormalizeCategory(e.Category));
                    // A count of zero or less shows "Jamais" even if LastHeard is set. Otherwise
                    // the text is the count followed by "×" and the last-heard time as day/month
                    // hour:minute. Ignored entries get a prefix.
                    string activity = e.HeardCount <= 0 ? "Jamais" : e.HeardCount + "×  " + e.LastHeard.ToString("dd/MM HH:mm");
                    if (IsIgnored(e)) activity = "IGNORÉ  " + activity;
                    item.SubItems.Add(activity);
                    item.ToolTipText = "Mode " + (e.Mode ?? "NFM") + " • pas " + e.StepSize + " Hz • BW " + e.Bandwidth + " Hz" + (e.FilterOrder > 0 ? " • ordre filtre " + e.FilterOrder : string.Empty) + (e.HasSquelchPreset ? " • squelch " + (e.SquelchEnabled ? e.SquelchThreshold.ToString() : "OFF") : string.Empty);
                    item.Checked = checkedKeys.Contains(e.Key);
                    if (e.Key == selectedKey) item.Selected = true;
                    list.Items.Add(item);
                }
                list.EndUpdate();
                if (freqTitle != null)
                {
                    // When exactly one category is selected, its name is shown uppercased in the
                    // title; otherwise a multi-category label is used. Either way, the count is
                    // the number of entries that passed the filters.
                    if (selectedCategories.Count == 1)
                    {
                        string only = string.Empty;
                        foreach (string sc in selectedCategories) { only = sc; break; }
                        freqTitle.Text = "✈  FRÉQUENCES — " + only.ToUpperInvariant() + " (" + shown.Count + ")";
                    }
                    else freqTitle.Text = "✈  FRÉQUENCES — MULTI-CATÉGORIES (" + shown.Count + ")";
                }
                ResizeScannerColumns();
                UpdateReceptionHighlight();
                // The 45-pixel minimum is applied after ResizeScannerColumns, so an automatic
                // resize cannot squeeze a column out of sight.
                foreach (ColumnHeader col in list.Columns) if (col.Width < 45) col.Width = 45;
            }
            finally { refreshing = false; }
            // This reads list.Items.Count, so it must run after the list has been rebuilt.
            UpdateStats();
        }

        /// <summary>
        /// Checked, heard-today, priority and ignored counts are taken over all entries, not just
        /// the displayed ones. Any exception is swallowed so a failed stats line never interrupts a
        /// refresh.
        /// </summary>
        private void UpdateStats()
        {
            try
            {
                int checkedCount = 0, today = 0, priority = 0, ignored = 0;
                foreach (ScanEntry e in entries)
                {
                    if (checkedKeys.Contains(e.Key)) checkedCount++;
                    if (e.LastHeard != DateTime.MinValue && e.LastHeard.Date == DateTime.Now.Date) today++;
                    if (e.Priority) priority++;
                    if (IsIgnored(e)) ignored++;
                }
                stats.Text = "  NORVETEC SDR — Scanner & Favoris V14   •   " + selectedCategories.Count + " catégories   •   " + list.Items.Count + " affichées   •   " + checkedCount + " cochées   •   " + today + " actives aujourd'hui   •   " + priority + " prioritaires" + (ignored > 0 ? "   •   " + ignored + " ignorées" : string.Empty);
            }
            catch { }
        }

        /// <summary>
        /// With no category selected, only the label changes, to the 7,0 default; the control keeps
        /// its value. The control value is clamped to 2–30 while the label shows the raw threshold,
        /// so 35 shows as 30 in the control and "35.0" in the label. updatingThreshold marks this
        /// change as programmatic.
        /// </summary>
        private void UpdateThresholdEditor()
        {
            string cat = SelectedCategoryName();
            if (string.IsNullOrEmpty(cat)) { thresholdLabel.Text = "Seuil SNR catégorie : 7,0"; return; }
            double v = GetTriggerSnr(cat);
            updatingThreshold = true;
            try
            {
                decimal d = (decimal)Math.Max(2, Math.Min(30, v));
                threshold.Value = d;
                thresholdLabel.Text = "Seuil SNR " + cat + " : " + v.ToString("0.0");
            }
            finally { updatingThreshold = false; }
        }

        /// <summary>
        /// Thresholds are looked up by normalized name. Categories with no stored value fall back
        /// to 7.0.
        /// </summary>
        private double GetTriggerSnr(string category)
        {
            double v;
            if (categoryThresholds.TryGetValue(NormalizeCategory(category), out v)) return v;
            return 7.0;
        }

        /// <summary>
        /// Uses two ticks per second of resume delay, with a floor of one tick. For example, 3 s
        /// gives 6 ticks, and 0 s still gives 1.
        /// </summary>
        private int ResumeTicks { get { return Math.Max(1, resumeSeconds * 2); } }
        /// <summary>
        /// Follows the same two-ticks-per-second scale: "5 s" is 10 ticks and "30 s" is 60. "HOLD"
        /// never reaches the limit in practice, and any unrecognized setting falls back to 20
        /// ticks, the same as "10 s".
        /// </summary>
        private int MaxContinuousTicks
        {
            get
            {
                if (listenSetting == "5 s") return 10;
                if (listenSetting == "10 s") return 20;
                if (listenSetting == "30 s") return 60;
                if (listenSetting == "HOLD") return int.MaxValue;
                return 20;
            }
        }

        /// <summary>
        /// The list holds a placeholder, then six built-in profiles, then the custom profiles
        /// sorted by name. loadingState is held while filling, and the placeholder is reselected at
        /// the end.
        /// </summary>
        private void PopulateProfiles()
        {
            loadingState = true;
            try
            {
                profile.Items.Clear();
                profile.Items.Add("— PROFIL DE SCAN —");
                profile.Items.Add("TOUT");
                profile.Items.Add("AVIATION");
                profile.Items.Add("MILITAIRE");
                profile.Items.Add("NUMÉRIQUE");
                profile.Items.Add("FLUVIAL / MARITIME");
                profile.Items.Add("PMR / LOCAL");
                List<string> names = new List<string>(customProfiles.Keys);
                names.Sort(StringComparer.CurrentCultureIgnoreCase);
                foreach (string name in names) profile.Items.Add(name);
                profile.SelectedIndex = 0;
            }
            finally { loadingState = false; }
        }

        /// <summary>
        /// Blank names and the placeholder, which starts with an em dash, are ignored, and a
        /// running scan is stopped first. Built-in profiles pick categories by lowercase
        /// substrings; for example, "AVIATION" selects any category containing "aero" or "aéro".
        /// Custom profiles match stored names exactly, ignoring case. Only categories currently in
        /// the tree can be selected, and frequency checks are left unchanged.
        /// </summary>
        private void ApplyProfile(string name)
        {
            if (string.IsNullOrWhiteSpace(name) || name.StartsWith("—")) return;
            if (scanning) StopFromPanel();
            categorySelectionExplicit = true;
            selectedCategories.Clear();
            foreach (TreeNode catNode in categories.Nodes)
            {
                CategoryScanItem scanCat = catNode.Tag as CategoryScanItem;
                if (scanCat == null) continue;
                string cat = scanCat.Name.ToLowerInvariant();
                bool take = false;
                if (name == "TOUT") take = true;
                else if (name == "AVIATION") take = cat.IndexOf("aviation") >= 0 || cat.IndexOf("aéro") >= 0 || cat.IndexOf("aero") >= 0;
                else if (name == "MILITAIRE") take = cat.IndexOf("milit") >= 0;
                else if (name == "NUMÉRIQUE") take = cat.IndexOf("tetra") >= 0 || cat.IndexOf("astrid") >= 0 || cat.IndexOf("dmr") >= 0 || cat.IndexOf("dpmr") >= 0 || cat.IndexOf("mpt") >= 0;
                else if (name == "FLUVIAL / MARITIME") take = cat.IndexOf("fluvial") >= 0 || cat.IndexOf("marine") >= 0 || cat.IndexOf("sambre") >= 0;
                else if (name == "PMR / LOCAL") take = cat.IndexOf("pmr") >= 0 || cat.IndexOf("dmr") >= 0 || cat.IndexOf("dpmr") >= 0;
                else
                {
                    List<string> custom;
                    if (customProfiles.TryGetValue(name, out custom)) foreach (string c in custom) if (string.Equals(c, scanCat.Name, StringComparison.OrdinalIgnoreCase)) { take = true; break; }
                }
                if (take) selectedCategories.Add(scanCat.Name);
            }
            // This updates only the parent check boxes to match the new selection; children keep
            // their own checks.
            ApplyCategoryChecks();
            stateDirty = true;
            RefreshList();
        }

        private void ApplyCategoryChecks()
        {
            refreshing = true;
            try
            {
                foreach (TreeNode n in categories.Nodes)
                {
                    CategoryScanItem cat = n.Tag as CategoryScanItem;
                    n.Checked = cat != null && selectedCategories.Contains(cat.Name);
                }
            }
            finally { refreshing = false; }
        }

        /// <summary>
        /// Saves the current category selection under a typed name. A cancelled or blank entry does
        /// nothing. Built-in names are refused, and an existing custom profile with the same name
        /// is overwritten.
        /// </summary>
        private void SaveCurrentProfile()
        {
            string name = AskText("Nom du profil", "Nouveau profil");
            if (string.IsNullOrWhiteSpace(name)) return;
            name = name.Trim();
            if (name == "TOUT" || name == "AVIATION" || name == "MILITAIRE" || name == "NUMÉRIQUE" || name == "FLUVIAL / MARITIME" || name == "PMR / LOCAL")
            {
                MessageBox.Show(this, "Ce nom est réservé à un profil intégré.", "NORVETEC SDR", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            List<string> cats = new List<string>(selectedCategories);
            cats.Sort(StringComparer.CurrentCultureIgnoreCase);
            customProfiles[name] = cats;
            stateDirty = true;
            PopulateProfiles();
            // PopulateProfiles resets the selection to the placeholder, so the saved profile is
            // searched for and reselected afterwards.
            for (int i = 0; i < profile.Items.Count; i++) if (string.Equals(profile.Items[i].ToString(), name, StringComparison.OrdinalIgnoreCase)) { profile.SelectedIndex = i; break; }
            SaveScannerState();
        }

        /// <summary>
        /// Shows a small modal text prompt. It returns the typed text on OK and an empty string
        /// otherwise, which callers treat as cancellation.
        /// </summary>
        private string AskText(string caption, string initial)
        {
            using (Form f = new Form())
            {
                f.Text = caption; f.StartPosition = FormStartPosition.CenterParent; f.FormBorderStyle = FormBorderStyle.FixedDialog;
                f.MaximizeBox = false; f.MinimizeBox = false; f.ShowInTaskbar = false; f.BackColor = Bg; f.ForeColor = Color.White;
                f.ClientSize = new Size(390, 120);
                TextBox tb = new TextBox(); tb.SetBounds(14, 18, 360, 27); tb.Text = initial; tb.Font = new Font(Font.FontFamily, 10F);
                Button ok = B("OK"); ok.SetBounds(194, 68, 86, 31); ok.DialogResult = DialogResult.OK;
                Button cancel = B("Annuler"); cancel.SetBounds(288, 68, 86, 31); cancel.DialogResult = DialogResult.Cancel;
                f.Controls.Add(tb); f.Controls.Add(ok); f.Controls.Add(cancel); f.AcceptButton = ok; f.CancelButton = cancel;
                return f.ShowDialog(this) == DialogResult.OK ? tb.Text : string.Empty;
            }
        }


        /// <summary>
        /// The mode is tested before the category, so an AM entry in a DMR category gets 8000.
        /// Category substrings are then tested in order, and the first match wins; "DMR RADIO" in
        /// NFM gives 12000. Any frequency within 1500 Hz of 169.625 MHz gets 24190 whatever its
        /// category. Everything else gets 10000.
        /// </summary>
        private static int DefaultBandwidth(string category, string mode, long hz)
        {
            string m = (mode ?? "NFM").ToUpperInvariant();
            string c = NormalizeCategory(category);
            if (m == "CW") return 700;
            if (m == "USB" || m == "LSB") return 2400;
            if (m == "AM") return 8000;
            if (string.Equals(c, "dPMR — 32 canaux", StringComparison.OrdinalIgnoreCase) || c.IndexOf("dPMR", StringComparison.OrdinalIgnoreCase) >= 0) return 5000;
            if (c.IndexOf("DMR", StringComparison.OrdinalIgnoreCase) >= 0) return 12000;
            if (c.IndexOf("PMR446", StringComparison.OrdinalIgnoreCase) >= 0) return 10000;
            if (c.IndexOf("TETRA", StringComparison.OrdinalIgnoreCase) >= 0 || c.IndexOf("ASTRID", StringComparison.OrdinalIgnoreCase) >= 0) return 24190;
            if (c.IndexOf("PDW", StringComparison.OrdinalIgnoreCase) >= 0 || Math.Abs(hz - 169625000L) <= 1500) return 24190;
            return 10000;
        }
        /// <summary>
        /// Category rules come before mode rules here, so CW gets 100 and USB/LSB get 1000 only
        /// when no category rule matched. Aviation gets 8333 only from 117.975 to 137 MHz
        /// inclusive; for example, 118.1 MHz gives 8333. Categories containing "Relais RA Belgique"
        /// get 12500 below 500 MHz and 25000 from there up.
        /// </summary>
        private static int DefaultStep(string category, string mode, long hz)
        {
            string c = NormalizeCategory(category);
            string m = (mode ?? "NFM").ToUpperInvariant();
            double mhz = hz / 1000000.0;
            if (c.IndexOf("dPMR", StringComparison.OrdinalIgnoreCase) >= 0) return 6250;
            if (c.IndexOf("PMR446", StringComparison.OrdinalIgnoreCase) >= 0) return 12500;
            if (c.IndexOf("DMR", StringComparison.OrdinalIgnoreCase) >= 0) return 12500;
            if (c.IndexOf("TETRA", StringComparison.OrdinalIgnoreCase) >= 0 || c.IndexOf("ASTRID", StringComparison.OrdinalIgnoreCase) >= 0) return 25000;
            if (c.IndexOf("Marine", StringComparison.OrdinalIgnoreCase) >= 0 || c.IndexOf("fluv", StringComparison.OrdinalIgnoreCase) >= 0) return 25000;
            if (c.IndexOf("Aviation", StringComparison.OrdinalIgnoreCase) >= 0 && mhz >= 117.975 && mhz <= 137.0) return 8333;
            if (c.IndexOf("mil", StringComparison.OrdinalIgnoreCase) >= 0 && mhz >= 225.0 && mhz <= 400.0) return 25000;
            if (c.IndexOf("CB", StringComparison.OrdinalIgnoreCase) >= 0 || Math.Abs(hz - 27555000L) <= 1500) return 10000;
            if (m == "CW") return 100;
            if (m == "USB" || m == "LSB") return 1000;
            if (c.IndexOf("Relais RA Belgique", StringComparison.OrdinalIgnoreCase) >= 0) return mhz < 500 ? 12500 : 25000;
            if (c.IndexOf("ISS", StringComparison.OrdinalIgnoreCase) >= 0) return 5000;
            return 12500;
        }

        /// <summary>
        /// MHz is converted to Hz by rounding to the nearest hertz, so 145.5 becomes 145500000. The
        /// mode is stored as given, while the HF test uses its uppercased form. CW and SSB entries
        /// below 30 MHz get a squelch preset that starts disabled with threshold 0.
        /// </summary>
        private void Add(string c, string n, double mhz, string m)
        {
            string cat = NormalizeCategory(c);
            long hz = (long)Math.Round(mhz * 1000000.0);
            string mode = (m ?? "NFM").ToUpperInvariant();
            bool isHf = hz < 30000000L && (mode == "CW" || mode == "USB" || mode == "LSB");
            entries.Add(new ScanEntry { Category = cat, Name = n, Hz = hz, Mode = m,
                Bandwidth = DefaultBandwidth(cat, m, hz), StepSize = DefaultStep(cat, m, hz),
                HasSquelchPreset = isHf, SquelchEnabled = false, SquelchThreshold = 0 });
        }

        /// <summary>
        /// Blank input and "Misc" both map to the saved-frequencies category. Known aliases are
        /// collapsed case-insensitively, but only when they match the whole trimmed string, so
        /// "PMR446 Belgique" is returned unchanged. Any other name comes back trimmed.
        /// </summary>
        private static string NormalizeCategory(string c)
        {
            if (string.IsNullOrWhiteSpace(c)) return "Mes fréquences enregistrées";
            string trimmed = c.Trim();
            if (string.Equals(trimmed, "pmr446", StringComparison.OrdinalIgnoreCase) || string.Equals(trimmed, "pmr 446", StringComparison.OrdinalIgnoreCase)) return "PMR446";
            if (string.Equals(trimmed, "dmr", StringComparison.OrdinalIgnoreCase) || string.Equals(trimmed, "dmr radio", StringComparison.OrdinalIgnoreCase) || string.Equals(trimmed, "Dmr YL", StringComparison.OrdinalIgnoreCase)) return "DMR RADIO";
            if (string.Equals(trimmed, "dpmr", StringComparison.OrdinalIgnoreCase) || string.Equals(trimmed, "dPMR446", StringComparison.OrdinalIgnoreCase)) return "dPMR — 32 canaux";
            if (string.Equals(trimmed, "tetra", StringComparison.OrdinalIgnoreCase)) return "TETRA";
            if (string.Equals(trimmed, "Misc", StringComparison.OrdinalIgnoreCase)) return "Mes fréquences enregistrées";
            return trimmed;
        }
    }
}
