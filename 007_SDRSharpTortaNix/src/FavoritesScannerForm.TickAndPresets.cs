/*
 * Draws a compact scan timeline and runs the favorites scanner's step-by-step state machine, along
 * with list actions, automatic recording and preset handling for the radio control object `ctl`.
 * Tick reads the SNR on each call and feeds the timeline. It then moves between idle, scanning,
 * listening and hold, and calls Advance when there is no signal, when a carrier lasts too long, or
 * after enough quiet calls. Whenever the reception state changes, UpdateReceptionHighlight
 * recolours the entry list, the category tree and the history. All reads and writes to `ctl` go
 * through reflection helpers that swallow errors, so a missing property is simply skipped.
 */
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Windows.Forms;
using SDRSharp.Common;

namespace SDRSharp.TortaNix
{
    /// <summary>
    /// Custom-painted strip that shows one bar per sampled scan position. The bar at Position is
    /// raised in proportion to Signal and turns to the reception colour when Receiving is set.
    /// </summary>
    internal sealed class ScanTimeline : Control
    {
        public int Count;
        public double Signal;
        public bool Active;
        public bool Receiving;
        public int Position = -1;
        public string StatusText = string.Empty;

        public ScanTimeline()
        {
            // Because UserPaint is set, OnPaint draws the whole control; double buffering keeps
            // the repaints on each call from flickering.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint, true);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            using (Pen pen = new Pen(Color.FromArgb(0, 170, 210)))
                g.DrawRectangle(pen, 0, 0, Math.Max(0, Width - 1), Math.Max(0, Height - 1));

            // When the scanner is inactive or has no entries, only a placeholder label is drawn
            // and no bars.
            if (!Active || Count <= 0)
            {
                using (Brush brush = new SolidBrush(Color.FromArgb(120, 150, 170)))
                    g.DrawString("SCANNER INACTIF", Font, brush, 8, 14);
                return;
            }

            string status = string.IsNullOrEmpty(StatusText) ? "SCAN" : StatusText;
            using (Font statusFont = new Font(Font.FontFamily, 7.5f, FontStyle.Bold))
            using (Brush statusBrush = new SolidBrush(Color.White))
                g.DrawString(status, statusFont, statusBrush, 8, 2);

            int bottom = Height - 5;
            int maxBar = 16;
            int plotWidth = Math.Max(1, Width - 16);
            // At most 96 bars are drawn. When Count is larger, each bar stands for a sampled
            // index, and Position is highlighted only when it equals one of those indices.
            int ticks = Math.Min(96, Count);
            for (int i = 0; i < ticks; i++)
            {
                // Bars spread from x=8 to x=8+plotWidth. Math.Max keeps a single bar from dividing
                // by zero and places it at x=8.
                float x = 8f + plotWidth * ((float)i / (float)Math.Max(1, ticks - 1));
                // Maps bar i onto the entry range. With Count=200, ticks=96 and i=1, this gives
                // round(1*199/95)=round(2.09)=2.
                int index = (int)Math.Round(i * (Count - 1) / (double)Math.Max(1, ticks - 1));
                bool active = index == Position;
                // The active bar is 10 px plus the SNR clamped to 0..22, capped at bottom-16. For
                // example, SNR 15 gives 25 px, and at Height 40 the cap is 19 px. Inactive bars
                // are 7 px.
                int h = active ? Math.Min(bottom - maxBar, 10 + (int)Math.Min(22, Math.Max(0, Signal))) : 7;
                Color c = active ? Color.FromArgb(0, 210, 245) : Color.FromArgb(35, 95, 125);
                if (active && Receiving) c = CategoryVisual.ReceptionColor;
                using (Pen pen = new Pen(c, active ? 3 : 1))
                    g.DrawLine(pen, x, bottom, x, bottom - h);
            }
        }
    }

    internal sealed partial class FavoritesScannerForm : Form
    {
        private static readonly Color Bg = Color.FromArgb(5, 19, 36);
        private static readonly Color Deep = Color.FromArgb(4, 13, 26);
        private static readonly Color Blue = Color.FromArgb(13, 58, 98);
        private static readonly Color Cyan = Color.FromArgb(0, 210, 245);

        /// <summary>
        /// Called repeatedly to drive the scanner. When not scanning it only tracks external
        /// activity and saves. In hold it only refreshes colours. While searching it starts
        /// listening on a signal or advances. While listening it counts carrier and quiet calls and
        /// advances at their limits.
        /// </summary>
        private void Tick(object s, EventArgs a)
        {
            double snr = 0.0;
            // If VisualSNR cannot be read or converted, snr stays 0.0, which counts as no signal
            // unless the trigger is at or below zero.
            try { snr = Convert.ToDouble(ctl.VisualSNR); } catch { }
            timeline.Signal = snr;
            // This is set from the previous call's state; the branches below overwrite it once
            // signalPresent has been recomputed.
            timeline.Receiving = signalPresent;

            if (!scanning)
            {
                signalPresent = false;
                TrackExternalUnknown(snr);
                saveTicks++;
                // State is written at most once every 30 calls, and only when something marked it
                // dirty.
                if (stateDirty && saveTicks >= 30) { saveTicks = 0; SaveScannerState(); }
                return;
            }

            if (index < 0) return;
            ScanEntry cur = CurrentScanEntry();
            if (cur == null) return;

            double triggerSnr = GetTriggerSnr(cur.Category);

            // Hold never calls Advance, so the scanner stays on this entry until hold is cleared
            // elsewhere. Only the signal flag and the colours follow the SNR.
            if (hold)
            {
                signalPresent = snr >= triggerSnr;
                state.Text = "HOLD  •  " + cur.Name;
                state.ForeColor = signalPresent ? CategoryVisual.ReceptionColor : Color.FromArgb(255, 210, 60);
                current.ForeColor = signalPresent ? CategoryVisual.ReceptionColor : CategoryVisual.ColorFor(cur.Category, cur.Hz, cur.Name);
                UpdateReceptionHighlight();
                timeline.Receiving = signalPresent;
                timeline.Invalidate();
                return;
            }

            if (!listening)
            {
                // Crossing the category trigger switches to listening. It logs the activity once
                // and starts auto recording if that is enabled.
                if (snr >= triggerSnr)
                {
                    listening = true;
                    signalPresent = true;
                    quietTicks = 0;
                    continuousTicks = 1;
                    state.Text = "SIGNAL → ÉCOUTE  •  SNR " + snr.ToString("0.0");
                    state.ForeColor = CategoryVisual.ReceptionColor;
                    current.ForeColor = CategoryVisual.ReceptionColor;
                    UpdateReceptionHighlight();
                    timeline.Receiving = signalPresent;
                    RegisterActivity(cur, snr, false);
                    BeginAutoRecording();
                    // With the "HOLD" listen setting, the first hit locks the scanner onto the
                    // entry.
                    if (listenSetting == "HOLD") hold = true;
                    timeline.Invalidate();
                }
                else
                {
                    signalPresent = false;
                    // Without a signal the scanner moves to the next entry on the same call.
                    Advance();
                }
            }
            else
            {
                if (snr >= triggerSnr)
                {
                    signalPresent = true;
                    quietTicks = 0;
                    continuousTicks++;
                    // int.MaxValue is used as the marker for no carrier time limit.
                    if (MaxContinuousTicks == int.MaxValue)
                    {
                        state.Text = "ÉCOUTE  •  HOLD";
                    }
                    else
                    {
                        // Converts remaining calls to seconds, halving and rounding up. For
                        // example, with MaxContinuousTicks=20 and continuousTicks=5, (15+1)/2
                        // gives 8 s.
                        int remaining = Math.Max(0, ((MaxContinuousTicks - continuousTicks) + 1) / 2);
                        state.Text = "ÉCOUTE  •  porteuse max " + remaining + " s";
                    }
                    state.ForeColor = CategoryVisual.ReceptionColor;
                    current.ForeColor = CategoryVisual.ReceptionColor;
                    UpdateReceptionHighlight();
                    timeline.Receiving = signalPresent;
                    timeline.Invalidate();

                    // When the carrier limit is reached, the scanner moves on even though the
                    // signal is still present.
                    if (MaxContinuousTicks != int.MaxValue && continuousTicks >= MaxContinuousTicks)
                    {
                        Advance();
                    }
                }
                else
                {
                    signalPresent = false;
                    // Resetting the carrier count means a signal that returns later starts a fresh
                    // limit instead of continuing the old one.
                    continuousTicks = 0;
                    quietTicks++;
                    // For example, with ResumeTicks=6 after the first quiet call, (5+1)/2 shows 3
                    // s.
                    state.Text = "ÉCOUTE  •  reprise " + Math.Max(0, ((ResumeTicks - quietTicks) + 1) / 2) + " s";
                    state.ForeColor = Color.FromArgb(255, 210, 60);
                    current.ForeColor = CategoryVisual.ColorFor(cur.Category, cur.Hz, cur.Name);
                    UpdateReceptionHighlight();
                    timeline.Receiving = signalPresent;
                    timeline.Invalidate();
                    if (quietTicks >= ResumeTicks)
                    {
                        Advance();
                    }
                }
            }

            saveTicks++;
            if (stateDirty && saveTicks >= 30) { saveTicks = 0; SaveScannerState(); }
        }

        /// <summary>
        /// Flips the priority flag and saves at once rather than waiting for the periodic save in
        /// Tick.
        /// </summary>
        private void TogglePrioritySelected()
        {
            ScanEntry e = SelectedEntry();
            if (e == null) return;
            e.Priority = !e.Priority;
            stateDirty = true;
            RefreshList();
            SaveScannerState();
        }

        /// <summary>
        /// Stores a local-time expiry keyed by the entry Key, replacing any earlier expiry for that
        /// entry.
        /// </summary>
        private void IgnoreSelectedMinutes(int minutes)
        {
            ScanEntry e = SelectedEntry();
            if (e == null) return;
            ignoredUntil[e.Key] = DateTime.Now.AddMinutes(minutes);
            RefreshList();
        }

        private void IgnoreSelectedThisScan()
        {
            ScanEntry e = SelectedEntry();
            if (e == null) return;
            // Marks the entry to be skipped for the current scan only; ReactivateSelected removes
            // the mark.
            ignoredThisScan.Add(e.Key);
            RefreshList();
        }

        /// <summary>
        /// Clears both the per-scan mark and the timed ignore for the selected entry.
        /// </summary>
        private void ReactivateSelected()
        {
            ScanEntry e = SelectedEntry();
            if (e == null) return;
            ignoredThisScan.Remove(e.Key);
            ignoredUntil.Remove(e.Key);
            RefreshList();
        }

        /// <summary>
        /// Tunes the radio to the selected entry and updates the label without changing the scan
        /// position.
        /// </summary>
        private void TuneSelectedNow()
        {
            ScanEntry e = SelectedEntry();
            if (e == null) return;
            ApplyEntryPreset(e);
            current.Text = e.ToString();
            current.ForeColor = CategoryVisual.ColorFor(e.Category, e.Hz, e.Name);
        }

        private void TuneSelectedHistory()
        {
            if (historyList.SelectedItems.Count == 0) return;
            ScanHistoryItem item = historyList.SelectedItems[0].Tag as ScanHistoryItem;
            if (item == null) return;
            TrySet("Frequency", item.Hz);
            // History items without a mode are tuned as NFM.
            TryMode(string.IsNullOrWhiteSpace(item.Mode) ? "NFM" : item.Mode);
        }

        private void BeginAutoRecording()
        {
            // Auto recording starts only when the checkbox is on and no auto recording is already
            // active. The flag is set only if a start method was actually invoked.
            if (!autoRecord.Checked || autoRecordingActive) return;
            if (TryInvokeRecorder("StartRecording"))
            {
                autoRecordingActive = true;
                stateDirty = true;
            }
        }

        private void EndAutoRecording()
        {
            // The active flag is cleared even when no stop method is found, so a later signal can
            // try to start recording again.
            if (!autoRecordingActive) return;
            TryInvokeRecorder("StopRecording");
            autoRecordingActive = false;
        }

        /// <summary>
        /// Searches each open form for the first control whose type name contains "RecordingPanel".
        /// It tries the method on that panel first, then on any instance field whose runtime type
        /// name contains "Recorder". It returns false if nothing ran or anything threw.
        /// </summary>
        private bool TryInvokeRecorder(string methodName)
        {
            try
            {
                foreach (Form form in Application.OpenForms)
                {
                    object panel = FindObjectByTypeName(form, "RecordingPanel");
                    if (panel == null) continue;
                    if (TryInvokeZeroArg(panel, methodName)) return true;
                    System.Reflection.FieldInfo[] fields = panel.GetType().GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                    foreach (System.Reflection.FieldInfo field in fields)
                    {
                        object v = null;
                        try { v = field.GetValue(panel); } catch { }
                        if (v == null) continue;
                        string name = v.GetType().FullName ?? v.GetType().Name;
                        if (name.IndexOf("Recorder", StringComparison.OrdinalIgnoreCase) >= 0 && TryInvokeZeroArg(v, methodName))
                            return true;
                    }
                }
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Depth-first search that tests the root before its children and returns the first control
        /// whose type name contains the fragment, ignoring case.
        /// </summary>
        private object FindObjectByTypeName(Control root, string fragment)
        {
            if (root == null) return null;
            string name = root.GetType().FullName ?? root.GetType().Name;
            if (name.IndexOf(fragment, StringComparison.OrdinalIgnoreCase) >= 0) return root;
            foreach (Control c in root.Controls)
            {
                object found = FindObjectByTypeName(c, fragment);
                if (found != null) return found;
            }
            return null;
        }

        private bool TryInvokeZeroArg(object target, string methodName)
        {
            try
            {
                // Only a parameterless overload, public or non-public, matches. An exception
                // thrown by the invoked method also turns into false.
                System.Reflection.MethodInfo mi = target.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, Type.EmptyTypes, null);
                if (mi == null) return false;
                mi.Invoke(target, null);
                return true;
            }
            catch { return false; }
        }

        /// <summary>
        /// Frequency and mode are always applied, with a null mode defaulting to NFM. Bandwidth,
        /// step, filter order and filter type are applied only when set to positive or non-blank
        /// values, and squelch only when a squelch preset was captured.
        /// </summary>
        private void ApplyEntryPreset(ScanEntry e)
        {
            if (e == null) return;
            TrySet("Frequency", e.Hz);
            TryMode(e.Mode ?? "NFM");
            if (e.Bandwidth > 0) TrySet("FilterBandwidth", e.Bandwidth);
            if (e.StepSize > 0) TrySet("StepSize", e.StepSize);
            if (e.FilterOrder > 0) TrySet("FilterOrder", e.FilterOrder);
            if (!string.IsNullOrWhiteSpace(e.FilterTypeName)) TrySetEnumByName("FilterType", e.FilterTypeName);
            if (e.HasSquelchPreset)
            {
                TrySet("SquelchThreshold", e.SquelchThreshold);
                TrySetBool("SquelchEnabled", e.SquelchEnabled);
            }
        }

        /// <summary>
        /// Copies the radio's current filter and squelch settings into the entry. Squelch counts as
        /// captured only if both of its values can be read. A failed conversion stops the remaining
        /// copies but keeps the ones already made.
        /// </summary>
        private void CaptureCurrentPreset(ScanEntry e)
        {
            if (e == null) return;
            try
            {
                object bw = TryGet("FilterBandwidth");
                if (bw != null) e.Bandwidth = Convert.ToInt32(bw);
                object step = TryGet("StepSize");
                if (step != null) e.StepSize = Convert.ToInt32(step);
                object order = TryGet("FilterOrder");
                if (order != null) e.FilterOrder = Convert.ToInt32(order);
                object filterType = TryGet("FilterType");
                if (filterType != null) e.FilterTypeName = filterType.ToString();
                object sqTh = TryGet("SquelchThreshold");
                object sqEn = TryGet("SquelchEnabled");
                if (sqTh != null && sqEn != null)
                {
                    e.SquelchThreshold = Convert.ToInt32(sqTh);
                    e.SquelchEnabled = Convert.ToBoolean(sqEn);
                    e.HasSquelchPreset = true;
                }
            }
            catch { }
        }

        private void UpdateReceptionHighlight()
        {
            try
            {
                string activeKey = string.Empty;
                long activeHz = 0;
                string activeMode = string.Empty;
                // An entry is highlighted only while scanning with a signal present; otherwise
                // every item goes back to its category colour.
                ScanEntry active = scanning && signalPresent ? CurrentScanEntry() : null;
                if (active != null)
                {
                    activeKey = active.Key;
                    activeHz = active.Hz;
                    activeMode = (active.Mode ?? string.Empty).ToUpperInvariant();
                }

                highlightedEntryKey = activeKey;

                foreach (ListViewItem item in list.Items)
                {
                    ScanEntry e = item.Tag as ScanEntry;
                    if (e == null) continue;
                    item.ForeColor = !string.IsNullOrEmpty(activeKey) && e.Key == activeKey
                        ? CategoryVisual.ReceptionColor
                        : CategoryVisual.ColorFor(e.Category, e.Hz, e.Name);
                }

                foreach (TreeNode node in categories.Nodes)
                {
                    CategoryScanItem cat = node.Tag as CategoryScanItem;
                    if (cat != null)
                        node.ForeColor = CategoryVisual.ColorFor(cat.Name, 0, string.Empty);
                    foreach (TreeNode child in node.Nodes)
                    {
                        ScanEntry e = child.Tag as ScanEntry;
                        if (e == null) continue;
                        child.ForeColor = !string.IsNullOrEmpty(activeKey) && e.Key == activeKey
                            ? CategoryVisual.ReceptionColor
                            : CategoryVisual.ColorFor(e.Category, e.Hz, e.Name);
                    }
                }

                bool highlighted = false;
                foreach (ListViewItem item in historyList.Items)
                {
                    ScanHistoryItem h = item.Tag as ScanHistoryItem;
                    if (h == null) continue;
                    // Only the first history row within 1500 Hz of the active frequency and with
                    // the same mode is highlighted. For example, with 145500000 active, a
                    // 145501000 NFM row differs by 1000 and matches when the mode is also NFM.
                    bool isActive = !highlighted && activeHz > 0 &&
                        Math.Abs(h.Hz - activeHz) <= 1500 &&
                        string.Equals((h.Mode ?? string.Empty).ToUpperInvariant(), activeMode, StringComparison.OrdinalIgnoreCase);
                    if (isActive) highlighted = true;
                    item.ForeColor = isActive
                        ? CategoryVisual.ReceptionColor
                        : CategoryVisual.ColorFor(h.Category, h.Hz, h.Name);
                }

                list.Invalidate();
                categories.Invalidate();
                historyList.Invalidate();
            }
            catch { }
        }

        private void TrySetBool(string propertyName, bool value)
        {
            try
            {
                System.Reflection.PropertyInfo p = ctl.GetType().GetProperty(propertyName);
                if (p != null && p.CanWrite) p.SetValue(ctl, value, null);
            }
            catch { }
        }

        private void TrySetEnumByName(string propertyName, string value)
        {
            try
            {
                System.Reflection.PropertyInfo p = ctl.GetType().GetProperty(propertyName);
                if (p == null || !p.CanWrite || !p.PropertyType.IsEnum) return;
                // Parses the stored name into the property's enum type, ignoring case. An unknown
                // name throws and leaves the setting unchanged.
                object e = Enum.Parse(p.PropertyType, value, true);
                p.SetValue(ctl, e, null);
            }
            catch { }
        }
        /// <summary>
        /// Takes a snapshot of the user's detector and filter settings only once. Further calls are
        /// ignored until RestoreManualState clears the flag.
        /// </summary>
        private void CaptureManualState()
        {
            if (manualStateCaptured) return;
            savedDetectorType = TryGet("DetectorType");
            savedFilterType = TryGet("FilterType");
            object bw = TryGet("FilterBandwidth");
            object step = TryGet("StepSize");
            object order = TryGet("FilterOrder");
            savedBandwidth = bw == null ? 0 : Convert.ToInt32(bw);
            savedStep = step == null ? 0 : Convert.ToInt32(step);
            savedFilterOrder = order == null ? 0 : Convert.ToInt32(order);
            manualStateCaptured = true;
        }

        private void RestoreManualState()
        {
            // Zero or null snapshot values are not written back, and the flag is cleared so the
            // next capture takes a fresh snapshot.
            if (!manualStateCaptured) return;
            try
            {
                if (savedDetectorType != null) TrySetObject("DetectorType", savedDetectorType);
                if (savedFilterType != null) TrySetObject("FilterType", savedFilterType);
                if (savedBandwidth > 0) TrySet("FilterBandwidth", savedBandwidth);
                if (savedStep > 0) TrySet("StepSize", savedStep);
                if (savedFilterOrder > 0) TrySet("FilterOrder", savedFilterOrder);
            }
            catch { }
            manualStateCaptured = false;
        }

        /// <summary>
        /// Returns null for a missing property, an unreadable one, a getter that throws, or a real
        /// null value; callers cannot tell these cases apart.
        /// </summary>
        private object TryGet(string propertyName)
        {
            try
            {
                System.Reflection.PropertyInfo p = ctl.GetType().GetProperty(propertyName);
                if (p != null && p.CanRead) return p.GetValue(ctl, null);
            }
            catch { }
            return null;
        }

        private void TrySetObject(string propertyName, object value)
        {
            try
            {
                System.Reflection.PropertyInfo p = ctl.GetType().GetProperty(propertyName);
                if (p != null && p.CanWrite) p.SetValue(ctl, value, null);
            }
            catch { }
        }

        private void TrySet(string p, long v)
        {
            try
            {
                System.Reflection.PropertyInfo pr = ctl.GetType().GetProperty(p);
                if (pr != null && pr.CanWrite)
                {
                    // The long is converted to the property's own type. A value outside that
                    // type's range throws and is swallowed, leaving the setting unchanged.
                    object cv = Convert.ChangeType(v, pr.PropertyType);
                    pr.SetValue(ctl, cv, null);
                }
            }
            catch { }
        }

        /// <summary>
        /// Maps a mode name onto the DetectorType enum, ignoring case. An unknown name leaves the
        /// detector as it is.
        /// </summary>
        private void TryMode(string m)
        {
            try
            {
                System.Reflection.PropertyInfo pr = ctl.GetType().GetProperty("DetectorType");
                if (pr == null || !pr.CanWrite) return;
                object mv = Enum.Parse(pr.PropertyType, m, true);
                pr.SetValue(ctl, mv, null);
            }
            catch { }
        }
    }
}
