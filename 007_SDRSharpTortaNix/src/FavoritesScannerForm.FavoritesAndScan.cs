/*
 * Keeps a list of favorite frequencies, scans through them on the radio, and logs signal hits. The
 * radio's frequency and mode are read by reflection from ctl. Hits go into an in-memory history
 * that is capped at 120 items and shown in historyList. TrackExternalUnknown also logs strong
 * signals heard on frequencies that are not favorites. The add, edit and delete dialogs keep
 * entries, checkedKeys and deletedKeys in step, then deduplicate and save. Advance chooses the
 * next checked, non-ignored list item and brings in a priority entry on every fifth step, and Tune
 * applies that item to the radio and the display.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Management;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using SDRSharp.Common;
using SDRSharp.Radio;


namespace SDRSharp.TortaNix
{
    internal sealed partial class FavoritesScannerForm : Form
    {
        /// <summary>
        /// Builds a new XML document from the current form state and saves it to ScannerStatePath,
        /// replacing what was there. Nothing is saved while loadingState is set. Any error is
        /// swallowed, and stateDirty is cleared only after Save succeeds, so a failed write leaves
        /// it as it was.
        /// </summary>
        private void SaveScannerState()
        {
            if (loadingState) return;
            try
            {
                XmlDocument sd = new XmlDocument();
                XmlElement root = sd.CreateElement("NorvetecScannerState");
                sd.AppendChild(root);
                // Numbers are written with the invariant culture so the file reads the same under
                // any regional settings.
                root.SetAttribute("Version", "13");
                root.SetAttribute("Width", Width.ToString(CultureInfo.InvariantCulture));
                root.SetAttribute("Height", Height.ToString(CultureInfo.InvariantCulture));
                root.SetAttribute("ResumeSeconds", resumeSeconds.ToString(CultureInfo.InvariantCulture));
                root.SetAttribute("Listen", listenSetting ?? "AUTO");
                root.SetAttribute("Search", search.Text ?? "");
                // The French default labels are written when no item is selected in the combo.
                root.SetAttribute("Sort", sort.SelectedItem != null ? sort.SelectedItem.ToString() : "Fréquence");
                root.SetAttribute("ActiveFilter", activeFilter.SelectedItem != null ? activeFilter.SelectedItem.ToString() : "Toutes");
                root.SetAttribute("AutoRecord", autoRecord.Checked ? "true" : "false");

                XmlElement selected = sd.CreateElement("SelectedCategories");
                root.AppendChild(selected);
                // Copying and sorting the set keeps the category order the same from one save to
                // the next.
                List<string> cats = new List<string>(selectedCategories);
                cats.Sort(StringComparer.CurrentCultureIgnoreCase);
                foreach (string cat in cats)
                {
                    XmlElement n = sd.CreateElement("Category");
                    n.SetAttribute("Name", cat);
                    selected.AppendChild(n);
                }

                XmlElement th = sd.CreateElement("Thresholds");
                root.AppendChild(th);
                foreach (KeyValuePair<string, double> kv in categoryThresholds)
                {
                    XmlElement t = sd.CreateElement("Category");
                    t.SetAttribute("Name", kv.Key);
                    t.SetAttribute("Snr", kv.Value.ToString("0.0", CultureInfo.InvariantCulture));
                    th.AppendChild(t);
                }

                XmlElement prof = sd.CreateElement("Profiles");
                root.AppendChild(prof);
                foreach (KeyValuePair<string, List<string>> p in customProfiles)
                {
                    XmlElement el = sd.CreateElement("Profile");
                    el.SetAttribute("Name", p.Key);
                    prof.AppendChild(el);
                    foreach (string cat in p.Value)
                    {
                        XmlElement c = sd.CreateElement("Category");
                        c.SetAttribute("Name", cat);
                        el.AppendChild(c);
                    }
                }

                XmlElement es = sd.CreateElement("EntryStates");
                root.AppendChild(es);
                foreach (ScanEntry e in entries)
                {
                    // An entry is left out only when it has no hits, is not priority and is
                    // checked. Any entry that is unchecked, priority or has been heard gets a
                    // record.
                    if (e.HeardCount <= 0 && !e.Priority && checkedKeys.Contains(e.Key)) continue;
                    XmlElement x = sd.CreateElement("Entry");
                    x.SetAttribute("Key", e.Key);
                    x.SetAttribute("HeardCount", e.HeardCount.ToString(CultureInfo.InvariantCulture));
                    // LastHeard equal to DateTime.MinValue means never heard and is written as
                    // "0". Other times are stored as raw ticks.
                    x.SetAttribute("LastHeard", e.LastHeard == DateTime.MinValue ? "0" : e.LastHeard.Ticks.ToString(CultureInfo.InvariantCulture));
                    x.SetAttribute("LastSnr", e.LastSnr.ToString("0.0", CultureInfo.InvariantCulture));
                    x.SetAttribute("Priority", e.Priority ? "true" : "false");
                    x.SetAttribute("Checked", checkedKeys.Contains(e.Key) ? "true" : "false");
                    es.AppendChild(x);
                }

                XmlElement hist = sd.CreateElement("History");
                root.AppendChild(hist);
                // History is kept newest first and can hold up to 120 items, but only the first
                // 100 (the newest) are saved.
                int maxHistory = Math.Min(100, history.Count);
                for (int i = 0; i < maxHistory; i++)
                {
                    ScanHistoryItem h = history[i];
                    XmlElement x = sd.CreateElement("Hit");
                    x.SetAttribute("Time", h.Time.Ticks.ToString(CultureInfo.InvariantCulture));
                    x.SetAttribute("Frequency", h.Hz.ToString(CultureInfo.InvariantCulture));
                    x.SetAttribute("Name", h.Name ?? "");
                    x.SetAttribute("Category", h.Category ?? "");
                    x.SetAttribute("Mode", h.Mode ?? "");
                    x.SetAttribute("Snr", h.Snr.ToString("0.0", CultureInfo.InvariantCulture));
                    x.SetAttribute("IsNew", h.IsNew ? "true" : "false");
                    hist.AppendChild(x);
                }

                sd.Save(ScannerStatePath());
                stateDirty = false;
            }
            catch
            {
            }
        }
        /// <summary>
        /// Rebuilds historyList from history, newest first. Items have no text: the ScanHistoryItem
        /// sits in Tag, where AddSelectedHistoryFavorite reads it back. Errors are swallowed.
        /// </summary>
        private void RefreshHistoryView()
        {
            try
            {
                historyList.BeginUpdate();
                historyList.Items.Clear();
                foreach (ScanHistoryItem h in history)
                {
                    // Le filtre n'efface pas les mémoires : il change seulement l'affichage.
                    if (historyNewOnly.Checked && !h.IsNew) continue;

                    ListViewItem i = new ListViewItem("");
                    i.Tag = h;
                    i.ImageIndex = 0;
                    // Each row's color comes from its category, frequency and name.
                    i.ForeColor = CategoryVisual.ColorFor(h.Category, h.Hz, h.Name);
                    historyList.Items.Add(i);
                }
                historyList.EndUpdate();
                // Column sizes, the reception highlight and a repaint follow the rebuild, because
                // the item set has changed.
                ResizeScannerColumns();
                UpdateReceptionHighlight();
                historyList.Invalidate();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Records one hit at the front of history. For a known entry (isNew false) it also bumps
        /// HeardCount and stores the time and SNR. Guesses from TrackExternalUnknown are passed
        /// with isNew true, so their counters stay zero. The state is only marked dirty here, not
        /// saved. While scanning, only the stats are refreshed; the list and categories are not
        /// rebuilt.
        /// </summary>
        private void RegisterActivity(ScanEntry e, double snr, bool isNew)
        {
            if (e == null) return;
            DateTime now = DateTime.Now;
            if (!isNew)
            {
                e.HeardCount++;
                e.LastHeard = now;
                e.LastSnr = snr;
            }
            history.Insert(0, new ScanHistoryItem
            {
                Time = now,
                Hz = e.Hz,
                Name = e.Name,
                Category = NormalizeCategory(e.Category),
                Mode = e.Mode,
                Snr = snr,
                IsNew = isNew
            });
            while (history.Count > 120) history.RemoveAt(history.Count - 1);
            stateDirty = true;
            if (Visible)
            {
                RefreshHistoryView();
                if (!scanning) { RefreshList(); FillCategories(); }
                else UpdateStats();
            }
        }
        /// <summary>
        /// Decides whether the current signal on a non-favorite frequency is worth logging as new.
        /// The SNR must be at least 9.0 for two consecutive calls within 1500 Hz of the first one.
        /// Example: 145500000 Hz at 12 sets the candidate with count 1; 145501000 Hz at 12 on the
        /// next call (1000 Hz off) reaches 2 and is logged. The same spot is then not logged again
        /// for 30 seconds.
        /// </summary>
        private void TrackExternalUnknown(double snr)
        {
            // One weak reading resets the candidate, so the two readings must come one right after
            // the other.
            if (snr < 9.0)
            {
                unknownCandidateTicks = 0;
                lastUnknownCandidateHz = 0;
                return;
            }

            long hz = CurrentFrequency();
            // Values below 1 MHz include the 0 that CurrentFrequency returns when it can't read
            // the radio.
            if (hz < 1000000L) return;

            // Une mémoire connue ne doit jamais être ajoutée comme "Nouveau".
            ScanEntry known = FindFavoriteAtFrequency(hz);
            if (known != null) return;

            // The candidate frequency is not moved while it holds, so drift is always measured
            // from where the candidate started.
            if (lastUnknownCandidateHz == 0 || Math.Abs(lastUnknownCandidateHz - hz) > 1500L)
            {
                lastUnknownCandidateHz = hz;
                unknownCandidateTicks = 1;
                return;
            }

            unknownCandidateTicks++;
            // Un parasite isolé ne doit pas polluer l'historique. Un vrai trafic
            // inconnu tient quelques cycles sur la même fréquence.
            if (unknownCandidateTicks < 2) return;

            DateTime nowCandidate = DateTime.Now;
            // Keeps one ongoing signal from filling the history: a repeat within 1500 Hz of the
            // last logged hit waits 30 seconds.
            if (lastUnknownLoggedHz != 0 && Math.Abs(lastUnknownLoggedHz - hz) <= 1500L)
            {
                if ((nowCandidate - lastUnknownLoggedTime).TotalSeconds < 30) return;
            }

            string mode = CurrentMode();
            ScanEntry guess = new ScanEntry
            {
                Hz = hz,
                Mode = mode,
                Category = CategoryVisual.SuggestedCategory(hz, mode),
                Name = CategoryVisual.SuggestedName(hz, mode)
            };
            // Bandwidth and step are set after Category because they are derived from it.
            guess.Bandwidth = DefaultBandwidth(guess.Category, guess.Mode, guess.Hz);
            guess.StepSize = DefaultStep(guess.Category, guess.Mode, guess.Hz);
            // The guess is only logged to history. It is not added to entries until the user adds
            // it from the history.
            RegisterActivity(guess, snr, true);
            lastUnknownLoggedHz = hz;
            lastUnknownLoggedTime = nowCandidate;
        }
        /// <summary>
        /// Reads the Frequency property of ctl's runtime type by reflection. Convert.ToInt64
        /// accepts any numeric type. Returns 0 when the property is missing, unreadable or throws.
        /// </summary>
        private long CurrentFrequency()
        {
            try
            {
                PropertyInfo p = ctl.GetType().GetProperty("Frequency");
                if (p != null && p.CanRead) return Convert.ToInt64(p.GetValue(ctl, null));
            }
            catch
            {
            }
            return 0L;
        }


        /// <summary>
        /// Returns the ToString of ctl's DetectorType property, such as an enum name. Falls back to
        /// "NFM" when it can't be read.
        /// </summary>
        private string CurrentMode()
        {
            try
            {
                PropertyInfo p = ctl.GetType().GetProperty("DetectorType");
                if (p != null && p.CanRead)
                {
                    object v = p.GetValue(ctl, null);
                    if (v != null) return v.ToString();
                }
            }
            catch
            {
            }
            return "NFM";
        }
        /// <summary>
        /// Returns the favorite nearest to hz within ±1500 Hz, or null. Example: entries at
        /// 145500000 and 145501200 with hz 145501000 give diffs of 1000 and 200, so the second
        /// wins. On equal distance the earlier entry is kept, because the test is strict. Below 1
        /// MHz it returns null, so a failed read (0) never matches.
        /// </summary>
        private ScanEntry FindFavoriteAtFrequency(long hz)
        {
            if (hz < 1000000L) return null;
            ScanEntry found = null;
            long best = long.MaxValue;
            foreach (ScanEntry e in entries)
            {
                long diff = Math.Abs(e.Hz - hz);
                if (diff <= 1500L && diff < best)
                {
                    found = e;
                    best = diff;
                }
            }
            return found;
        }

        public string CurrentFavoriteName()
        {
            ScanEntry e = FindFavoriteAtFrequency(CurrentFrequency());
            return e == null ? "" : (e.Name ?? "").Trim();
        }

        /// <summary>
        /// Name shown for the current frequency: the favorite's name, "Nouveau" when the frequency
        /// can't be read, or else a suggested name from frequency and mode.
        /// </summary>
        public string CurrentDisplayName()
        {
            long hz = CurrentFrequency();
            ScanEntry e = FindFavoriteAtFrequency(hz);
            if (e != null) return (e.Name ?? "").Trim();
            if (hz < 1000000L) return "Nouveau";
            return CategoryVisual.SuggestedName(hz, CurrentMode());
        }

        /// <summary>
        /// Follows the same fallback order as CurrentDisplayName, but for the category.
        /// </summary>
        public string CurrentDisplayCategory()
        {
            long hz = CurrentFrequency();
            ScanEntry e = FindFavoriteAtFrequency(hz);
            if (e != null) return NormalizeCategory(e.Category);
            if (hz < 1000000L) return "Nouveau / autre";
            return CategoryVisual.SuggestedCategory(hz, CurrentMode());
        }

        public long CurrentDisplayFrequency()
        {
            return CurrentFrequency();
        }

        public bool CurrentFrequencyIsFavorite()
        {
            return FindFavoriteAtFrequency(CurrentFrequency()) != null;
        }

        /// <summary>
        /// Only tells the user when the frequency is already a favorite. Otherwise
        /// AddCurrentFavorite checks again, since it may choose a different frequency.
        /// </summary>
        public void QuickAddCurrentFavorite()
        {
            long hz = CurrentFrequency();
            ScanEntry existing = FindFavoriteAtFrequency(hz);
            if (hz >= 1000000L && existing != null)
            {
                // Using the active form as owner puts the message box over whichever window has
                // focus.
                MessageBox.Show(ActiveForm ?? (IWin32Window)this, "Cette fréquence est déjà présente dans Mes favoris :\n\n" + existing.Name,
                    "NORVETEC SDR", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            AddCurrentFavorite();
        }

        /// <summary>
        /// Shows a modal dialog and edits e in place, but only after OK and a valid frequency;
        /// otherwise it returns false and leaves e unchanged. Callers pass a new or cloned entry,
        /// so a cancel never touches entries. The category box lists the normalized categories of
        /// every entry and still accepts free text.
        /// </summary>
        private bool EditFavoriteDialog(ScanEntry e, string caption)
        {
            using (Form f = new Form())
            {
                f.Text = caption;
                f.StartPosition = FormStartPosition.CenterParent;
                f.FormBorderStyle = FormBorderStyle.FixedDialog;
                f.MaximizeBox = false;
                f.MinimizeBox = false;
                f.ShowInTaskbar = false;
                f.BackColor = Bg;
                f.ForeColor = Color.White;
                f.ClientSize = new Size(450, 250);

                Label l1 = new Label();
                l1.Text = "Nom";
                l1.SetBounds(14, 16, 90, 22);
                TextBox tName = new TextBox();
                tName.SetBounds(110, 14, 320, 27);
                tName.Text = e.Name ?? "";

                Label l2 = new Label();
                l2.Text = "Fréquence MHz";
                l2.SetBounds(14, 56, 90, 22);
                TextBox tFreq = new TextBox();
                tFreq.SetBounds(110, 54, 150, 27);
                // The text is formatted with the current culture, and the parse below accepts
                // either a comma or a dot. Example: "145,500000" becomes 145.5 MHz.
                tFreq.Text = (e.Hz / 1000000.0).ToString("0.000000");

                Label l3 = new Label();
                l3.Text = "Mode";
                l3.SetBounds(275, 56, 45, 22);
                ComboBox modeBox = new ComboBox();
                modeBox.SetBounds(320, 54, 110, 27);
                modeBox.DropDownStyle = ComboBoxStyle.DropDownList;
                string[] modes = new string[] { "NFM", "AM", "LSB", "USB", "WFM", "DSB", "CW", "RAW" };
                modeBox.Items.AddRange(modes);
                // Mode matching ignores case through ToUpperInvariant. A mode not in the list
                // selects index 0 (NFM).
                int modeIndex = Array.IndexOf(modes, (e.Mode ?? "NFM").ToUpperInvariant());
                modeBox.SelectedIndex = modeIndex >= 0 ? modeIndex : 0;

                Label l4 = new Label();
                l4.Text = "Catégorie";
                l4.SetBounds(14, 96, 90, 22);
                ComboBox catBox = new ComboBox();
                catBox.SetBounds(110, 94, 320, 27);
                catBox.DropDownStyle = ComboBoxStyle.DropDown;
                SortedSet<string> cats = new SortedSet<string>(StringComparer.OrdinalIgnoreCase);
                foreach (ScanEntry x in entries) cats.Add(NormalizeCategory(x.Category));
                foreach (string cat in cats) catBox.Items.Add(cat);
                catBox.Text = NormalizeCategory(e.Category);

                Label hint = new Label();
                hint.Text = "Mode, BW, pas, filtre et squelch sont mémorisés quand disponibles.";
                hint.ForeColor = Color.FromArgb(170, 200, 220);
                hint.SetBounds(110, 126, 320, 22);

                Button ok = B("Enregistrer");
                ok.SetBounds(230, 190, 96, 32);
                ok.DialogResult = DialogResult.OK;
                Button cancel = B("Annuler");
                cancel.SetBounds(334, 190, 96, 32);
                cancel.DialogResult = DialogResult.Cancel;

                f.Controls.AddRange(new Control[] { l1, tName, l2, tFreq, l3, modeBox, l4, catBox, hint, ok, cancel });
                f.AcceptButton = ok;
                f.CancelButton = cancel;

                if (f.ShowDialog(ActiveForm ?? (IWin32Window)this) != DialogResult.OK) return false;

                double mhz;
                // Rejects text that isn't a number and values at or below zero. NumberStyles.Float
                // does not allow thousands separators.
                if (!double.TryParse(tFreq.Text.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out mhz) || mhz <= 0)
                {
                    MessageBox.Show(this, "Fréquence invalide.", "NORVETEC SDR", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }

                long oldHz = e.Hz;
                string oldMode = e.Mode ?? "NFM";
                // Rounded to the nearest hertz: 145.5000004 MHz gives 145500000.
                e.Hz = (long)Math.Round(mhz * 1000000.0);
                e.Mode = modeBox.SelectedItem != null ? modeBox.SelectedItem.ToString() : "NFM";
                e.Category = NormalizeCategory(catBox.Text);
                // A blank name is replaced by the suggested name for the new frequency and mode.
                e.Name = string.IsNullOrWhiteSpace(tName.Text) ? CategoryVisual.SuggestedName(e.Hz, e.Mode) : tName.Text.Trim();
                // Bandwidth and step are reset to defaults when they are missing or when frequency
                // or mode changed. Otherwise the stored values, which may have been captured from
                // the radio, are kept.
                if (e.Bandwidth <= 0 || e.StepSize <= 0 || oldHz != e.Hz || !string.Equals(oldMode, e.Mode, StringComparison.OrdinalIgnoreCase))
                {
                    e.Bandwidth = DefaultBandwidth(e.Category, e.Mode, e.Hz);
                    e.StepSize = DefaultStep(e.Category, e.Mode, e.Hz);
                }
                // Custom entries are kept by Deduplicate over built-in ones with the same key, and
                // deletedKeys does not filter them out.
                e.Custom = true;
                return true;
            }
        }

        /// <summary>
        /// Picks a frequency in this order: the radio's; if that can't be read and a scan item is
        /// current, that entry's frequency; otherwise a fixed 145500000 Hz default. It refuses
        /// duplicates, fills in suggested values and the current radio preset, then opens the edit
        /// dialog.
        /// </summary>
        private void AddCurrentFavorite()
        {
            long hz = CurrentFrequency();
            if (hz < 1000000L && index >= 0)
            {
                ScanEntry cur = CurrentScanEntry();
                if (cur != null) hz = cur.Hz;
            }
            if (hz < 1000000L) hz = 145500000L;
            ScanEntry existing = FindFavoriteAtFrequency(hz);
            if (existing != null)
            {
                MessageBox.Show(ActiveForm ?? (IWin32Window)this, "Cette fréquence existe déjà :\n\n" + existing.Name, "NORVETEC SDR", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            string mode = CurrentMode();
            ScanEntry e = new ScanEntry
            {
                Hz = hz,
                Mode = mode,
                Category = CategoryVisual.SuggestedCategory(hz, mode),
                Name = CategoryVisual.SuggestedName(hz, mode)
            };
            e.Bandwidth = DefaultBandwidth(e.Category, e.Mode, e.Hz);
            e.StepSize = DefaultStep(e.Category, e.Mode, e.Hz);
            CaptureCurrentPreset(e);

            // The user may change the frequency in the dialog to one that is already present.
            // AddFavoriteEntry's Deduplicate then keeps a single entry for that key.
            if (!EditFavoriteDialog(e, "Ajouter aux favoris")) return;
            AddFavoriteEntry(e);
        }
        /// <summary>
        /// Turns the selected history row into a new favorite. It uses the row's logged frequency,
        /// mode, category and name, with "NFM" when no mode was logged.
        /// </summary>
        private void AddSelectedHistoryFavorite()
        {
            if (historyList.SelectedItems.Count == 0)
            {
                MessageBox.Show(this, "Sélectionne d'abord une ligne de l'historique.", "NORVETEC SDR", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            ScanHistoryItem h = historyList.SelectedItems[0].Tag as ScanHistoryItem;
            if (h == null) return;
            ScanEntry existing = FindFavoriteAtFrequency(h.Hz);
            if (existing != null)
            {
                MessageBox.Show(this, "Cette fréquence existe déjà :\n\n" + existing.Name, "NORVETEC SDR", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            ScanEntry e = new ScanEntry
            {
                Hz = h.Hz,
                Mode = string.IsNullOrWhiteSpace(h.Mode) ? "NFM" : h.Mode,
                Category = h.Category,
                Name = h.Name
            };
            e.Bandwidth = DefaultBandwidth(e.Category, e.Mode, e.Hz);
            e.StepSize = DefaultStep(e.Category, e.Mode, e.Hz);
            if (!EditFavoriteDialog(e, "Ajouter le Nouveau aux favoris")) return;
            AddFavoriteEntry(e);
        }

        /// <summary>
        /// Removes any tombstone for the key, adds the entry checked so it is scanned, and
        /// deduplicates. Favorites and scanner state are then saved right away. Deduplicate runs
        /// before saving so the saved favorites hold one entry per key.
        /// </summary>
        private void AddFavoriteEntry(ScanEntry e)
        {
            string key = e.Key;
            deletedKeys.Remove(key);
            entries.Add(e);
            checkedKeys.Add(key);
            Deduplicate();
            SaveCustomFavorites();
            FillCategories();
            RefreshList();
            stateDirty = true;
            SaveScannerState();
        }

        /// <summary>
        /// Returns the entry of the first selected list row, or null when nothing is selected or
        /// the Tag is not a ScanEntry.
        /// </summary>
        private ScanEntry SelectedEntry()
        {
            try
            {
                if (list.SelectedItems.Count > 0) return list.SelectedItems[0].Tag as ScanEntry;
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Edits a copy of the selected entry, so a cancel leaves the original untouched. On OK the
        /// copy replaces it and always ends up checked under its possibly new key, whatever the
        /// original's checked state.
        /// </summary>
        private void EditSelectedFavorite()
        {
            ScanEntry old = SelectedEntry();
            if (old == null)
            {
                MessageBox.Show(this, "Sélectionne d'abord une fréquence.", "NORVETEC SDR");
                return;
            }
            string oldKey = old.Key;
            ScanEntry clone = new ScanEntry
            {
                Category = old.Category,
                Name = old.Name,
                Hz = old.Hz,
                Mode = old.Mode,
                Bandwidth = old.Bandwidth,
                StepSize = old.StepSize,
                FilterOrder = old.FilterOrder,
                FilterTypeName = old.FilterTypeName,
                HasSquelchPreset = old.HasSquelchPreset,
                SquelchEnabled = old.SquelchEnabled,
                SquelchThreshold = old.SquelchThreshold,
                Custom = true,
                Priority = old.Priority,
                HeardCount = old.HeardCount,
                LastHeard = old.LastHeard,
                LastSnr = old.LastSnr
            };
            if (!EditFavoriteDialog(clone, "Modifier le favori")) return;
            // A built-in entry's old key is tombstoned so Deduplicate does not bring the built-in
            // version back.
            if (!old.Custom) deletedKeys.Add(oldKey);
            entries.Remove(old);
            entries.Add(clone);
            checkedKeys.Remove(oldKey);
            checkedKeys.Add(clone.Key);
            // If the new key was tombstoned before, the tombstone is cleared.
            deletedKeys.Remove(clone.Key);
            Deduplicate();
            SaveCustomFavorites();
            FillCategories();
            RefreshList();
            stateDirty = true;
            SaveScannerState();
        }

        /// <summary>
        /// Deletes the selected entry after a Yes/No confirmation. Built-in entries are tombstoned
        /// in deletedKeys; custom ones are simply removed. Deduplicate is not needed here, because
        /// removing one entry cannot create a duplicate.
        /// </summary>
        private void DeleteSelectedFavorite()
        {
            ScanEntry old = SelectedEntry();
            if (old == null)
            {
                MessageBox.Show(this, "Sélectionne d'abord une fréquence.", "NORVETEC SDR");
                return;
            }
            if (MessageBox.Show(this, "Supprimer cette fréquence de Mes favoris ?\n\n" + old.ToString(), "NORVETEC SDR", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;
            string key = old.Key;
            if (!old.Custom) deletedKeys.Add(key);
            entries.Remove(old);
            checkedKeys.Remove(key);
            SaveCustomFavorites();
            FillCategories();
            RefreshList();
            stateDirty = true;
            SaveScannerState();
        }

        /// <summary>
        /// Returns the attribute k of n when it exists, otherwise the inner text of a child node
        /// selected by k, otherwise "". Any exception, including one from SelectSingleNode on an
        /// odd k, also gives "".
        /// </summary>
        private static string A(XmlNode n, string k)
        {
            try
            {
                if (n.Attributes != null && n.Attributes[k] != null) return n.Attributes[k].Value;
                XmlNode x = n.SelectSingleNode(k);
                return x == null ? "" : x.InnerText;
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Normalizes every category in place, then keeps one entry per key, comparing keys without
        /// case. Built-in entries whose key is tombstoned are dropped. Of several built-ins, the
        /// first is kept; a custom entry replaces whatever is there, so the last custom one wins.
        /// Example: a built-in and a custom entry with the same key leave only the custom one. The
        /// result is sorted by frequency, then by mode without case, so the Dictionary's order does
        /// not matter.
        /// </summary>
        private void Deduplicate()
        {
            Dictionary<string, ScanEntry> map = new Dictionary<string, ScanEntry>(StringComparer.OrdinalIgnoreCase);
            foreach (ScanEntry e in entries)
            {
                e.Category = NormalizeCategory(e.Category);
                string key = e.Key;
                if (deletedKeys.Contains(key) && !e.Custom) continue;
                if (!map.ContainsKey(key) || e.Custom) map[key] = e;
            }
            entries.Clear();
            entries.AddRange(map.Values);
            entries.Sort(delegate(ScanEntry a, ScanEntry b)
            {
                int c = a.Hz.CompareTo(b.Hz);
                return c != 0 ? c : string.Compare(a.Mode, b.Mode, StringComparison.OrdinalIgnoreCase);
            });
        }

        /// <summary>
        /// index is a position in the displayed list, not in entries. An out-of-range index gives
        /// null.
        /// </summary>
        private ScanEntry CurrentScanEntry()
        {
            try
            {
                if (index >= 0 && index < list.Items.Count) return list.Items[index].Tag as ScanEntry;
            }
            catch
            {
            }
            return null;
        }
        /// <summary>
        /// Ignored while a scan is already running, so a second start does not reset the position.
        /// </summary>
        public void StartFromDashboard()
        {
            if (scanning) return;
            StartScan();
        }

        public void ToggleHoldFromDashboard()
        {
            ToggleHold();
        }

        public void NextFromPanel()
        {
            hold = false;
            Advance();
        }

        /// <summary>
        /// Clears hold and the reception state and stops any auto recording, then moves to the next
        /// frequency.
        /// </summary>
        public void ResumeFromPanel()
        {
            hold = false;
            listening = false;
            signalPresent = false;
            quietTicks = 0;
            continuousTicks = 0;
            EndAutoRecording();
            Advance();
        }



        /// <summary>
        /// Stops scanning from any state and notifies listeners with an empty mode. It restores the
        /// radio settings captured by StartScan and saves the scanner state.
        /// </summary>
        public void StopFromPanel()
        {
            EndAutoRecording();
            scanning = false;
            listening = false;
            signalPresent = false;
            hold = false;
            quietTicks = 0;
            continuousTicks = 0;
            scanMode = "";
            current.ForeColor = Color.White;
            UpdateReceptionHighlight();
            state.Text = "STOP";
            state.ForeColor = Color.FromArgb(180, 190, 200);
            timeline.Active = false;
            timeline.Receiving = false;
            timeline.Invalidate();
            if (ScanModeChanged != null) ScanModeChanged("");
            RestoreManualState();
            stateDirty = true;
            SaveScannerState();
        }

        /// <summary>
        /// Does nothing unless scanning. Turning hold on only changes the label, which keeps the
        /// radio on the current frequency. Turning it off resets reception and moves on right away.
        /// </summary>
        private void ToggleHold()
        {
            if (!scanning) return;
            hold = !hold;
            if (hold)
            {
                state.Text = "HOLD — fréquence verrouillée";
                state.ForeColor = Color.FromArgb(255, 210, 60);
            }
            else
            {
                listening = false;
                quietTicks = 0;
                continuousTicks = 0;
                EndAutoRecording();
                state.Text = "SCAN";
                state.ForeColor = Cyan;
                Advance();
            }
        }
        /// <summary>
        /// Needs at least one displayed item that is also checked. Manual radio state is captured
        /// before any tuning, so StopFromPanel can restore it. index and priorityCursor start at -1
        /// so the first step lands on item 0. ignoredThisScan is cleared for each scan, but timed
        /// ignores in ignoredUntil are kept.
        /// </summary>
        private void StartScan()
        {
            if (list.Items.Count == 0)
            {
                MessageBox.Show(this, "Aucune fréquence n'est affichée avec cette sélection.", "NORVETEC SDR", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            bool any = false;
            foreach (ListViewItem it in list.Items)
            {
                ScanEntry e = it.Tag as ScanEntry;
                if (e != null && checkedKeys.Contains(e.Key)) { any = true; break; }
            }
            if (!any)
            {
                MessageBox.Show(this, "Coche au moins une fréquence à scanner.", "NORVETEC SDR", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            CaptureManualState();
            scanning = true;
            listening = false;
            signalPresent = false;
            hold = false;
            quietTicks = 0;
            continuousTicks = 0;
            index = -1;
            advanceCounter = 0;
            priorityCursor = -1;
            resumeIndex = -1;
            ignoredThisScan.Clear();
            state.Text = "SCAN";
            state.ForeColor = Cyan;
            timeline.Active = true;
            Advance();
        }
        /// <summary>
        /// A null entry counts as ignored. Timed ignores are removed here once they have expired.
        /// </summary>
        private bool IsIgnored(ScanEntry e)
        {
            if (e == null) return true;
            if (ignoredThisScan.Contains(e.Key)) return true;
            DateTime until;
            if (ignoredUntil.TryGetValue(e.Key, out until))
            {
                if (DateTime.Now < until) return true;
                ignoredUntil.Remove(e.Key);
            }
            return false;
        }
        /// <summary>
        /// A list position can be scanned if it is in range, holds a ScanEntry, is checked and is
        /// not ignored.
        /// </summary>
        private bool CanScanItem(int i)
        {
            if (i < 0 || i >= list.Items.Count) return false;
            ListViewItem it = list.Items[i];
            ScanEntry e = it.Tag as ScanEntry;
            return e != null && checkedKeys.Contains(e.Key) && !IsIgnored(e);
        }
        /// <summary>
        /// Moves to the next scannable list item and tunes it. Advance itself sets scanning, so the
        /// panel and hold calls also restart a stopped scan. Every fifth call first looks for a
        /// priority entry and, if one is found, remembers the normal position in resumeIndex.
        /// Example: on call 5 with index 3 and priority item 7, it tunes 7; call 6 restores 3 and
        /// then steps to 4.
        /// </summary>
        private void Advance()
        {
            if (!scanning) scanning = true;
            hold = false;
            EndAutoRecording();
            if (list.Items.Count == 0) return;

            advanceCounter++;
            if (advanceCounter % 5 == 0)
            {
                for (int attempt = 0; attempt < list.Items.Count; attempt++)
                {
                    // The priority cursor keeps rotating, so several priority entries take turns.
                    // Each search covers at most one full lap.
                    priorityCursor = (priorityCursor + 1) % list.Items.Count;
                    ScanEntry e = list.Items[priorityCursor].Tag as ScanEntry;
                    if (e != null && e.Priority && CanScanItem(priorityCursor))
                    {
                        resumeIndex = index;
                        index = priorityCursor;
                        Tune(e);
                        return;
                    }
                }
            }

            if (resumeIndex >= 0)
            {
                index = resumeIndex;
                resumeIndex = -1;
            }

            // Tries each position at most once, wrapping to 0 after the last.
            for (int attempt = 0; attempt < list.Items.Count; attempt++)
            {
                index = (index + 1) % list.Items.Count;
                if (CanScanItem(index))
                {
                    Tune((ScanEntry)list.Items[index].Tag);
                    return;
                }
            }

            // Si toutes les fréquences cochées sont ignorées, ne pas boucler indéfiniment.
            scanning = false;
            signalPresent = false;
            UpdateReceptionHighlight();
            state.Text = "AUCUNE FRÉQUENCE DISPONIBLE";
            state.ForeColor = Color.FromArgb(255, 130, 100);
            timeline.Active = false;
            timeline.Invalidate();
        }
        /// <summary>
        /// Applies the entry's preset to the radio, tells listeners the uppercase mode, and shows
        /// the entry, for example "★ Name   145.500000 MHz   [NFM]" for a priority entry. The
        /// reception state and counters are reset for the new frequency, and the timeline is moved
        /// to the current list position.
        /// </summary>
        private void Tune(ScanEntry e)
        {
            if (e == null) return;
            scanMode = (e.Mode ?? "NFM").ToUpperInvariant();
            ApplyEntryPreset(e);
            if (ScanModeChanged != null) ScanModeChanged(scanMode);
            current.Text = (e.Priority ? "★ " : "") + e.Name + "   " + (e.Hz / 1000000.0).ToString("0.000000") + " MHz   [" + scanMode + "]";
            current.ForeColor = CategoryVisual.ColorFor(e.Category, e.Hz, e.Name);
            state.Text = "SCAN";
            state.ForeColor = Cyan;
            listening = false;
            signalPresent = false;
            quietTicks = 0;
            continuousTicks = 0;
            timeline.Position = index;
            timeline.Count = list.Items.Count;
            timeline.Signal = 0;
            timeline.Active = true;
            timeline.Receiving = false;
            timeline.Invalidate();
            UpdateReceptionHighlight();
        }
    }

}
