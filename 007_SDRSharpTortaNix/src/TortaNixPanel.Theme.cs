using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using SDRSharp.Common;

namespace SDRSharp.TortaNix
{
    internal sealed partial class TortaNixPanel : UserControl
    {
        // Recursively style all child controls navy with
        // deep blue buttons so the panel reads as a single cohesive look.
        private static void StyleTree(Control root)
        {
            // Only direct children are handled here; descendants are reached by the recursive call
            // at the bottom of the loop, which the continue branches below skip on purpose.
            foreach (Control c in root.Controls)
            {
                // Each control is styled inside its own try so an exception from a property setter
                // or a reflection lookup is swallowed and the remaining siblings and their
                // subtrees are still styled.
                try
                {
                    // The NorvetecSDR dashboard is dynamically rebuilt inside SDR# and
                    // must keep its own colours/tooltips. Do not let the generic border
                    // rules below touch it or the SMeter/Spectra values inside the
                    // dashboard can look like invisible dots on the LO line.
                    if (!string.IsNullOrEmpty(c.Name) && c.Name.StartsWith("NorvetecDashboard", StringComparison.OrdinalIgnoreCase))
                        continue;

                    // Favorites tab: custom owner-draw surface must stay dark,
                    // high contrast and use better rounded borders.
                    if (c is TortaNixPanel || string.Equals(c.Name, "LandeTecSurface", StringComparison.OrdinalIgnoreCase))
                    {
                        // These surfaces get only their colours and a repaint, and the continue
                        // that follows also skips recursion, so their children are not restyled by
                        // this walk.
                        c.BackColor = FavoritesPanelDeep;
                        c.ForeColor = Color.White;
                        c.Invalidate();
                        continue;
                    }
                    // Left SDR# collapsibles that we merge into NORVETEC MENUS
                    // must keep their own theme. Otherwise this recursive styler
                    // reaches their cloned children and overwrites the dark theme.
                    if (IsMainLeftCollapsibleOwnedByMenus(c))
                    {
                        // Only the subtree that FindByName returns for "contentPanel" is styled,
                        // so the collapsible's own header keeps its theme while its body still
                        // gets the palette; if no such child exists, nothing under this control is
                        // touched.
                        Control clonedContent = FindByName(c, "contentPanel");
                        if (clonedContent != null && clonedContent.HasChildren)
                            StyleTree(clonedContent);
                        continue;
                    }

                    // The lower-cased runtime type name is matched by substring below, so any type
                    // whose name contains "collapsiblepanel" or "button" takes those branches
                    // regardless of its base class.
                    string tn = c.GetType().Name.ToLowerInvariant();

                    // Native SDR# button-style mode RadioButtons: NFM/AM/LSB/USB/WFM/DSB/CW/RAW.
                    // Important: SDR# owns the real DetectorType. Do not style them as native RadioButtons,
                    // because SDR# repaints the checked one red and breaks continuity.
                    if (c is RadioButton rb && IsModeRadioButton(rb))
                    {
                        // RadioButton is not a Button subclass, so without this branch a mode
                        // radio button would fall through to the type-name checks, where the
                        // "radiobutton" exclusion would leave it unstyled.
                        StyleModeRadioButton(rb);
                    }
                    else if (c is Button)
                    {
                        var b = (Button)c;
                        b.BackColor = ButtonBlue;
                        b.ForeColor = Color.White;
                        b.FlatStyle = FlatStyle.Flat;
                        b.FlatAppearance.BorderColor = Cyan;
                        // A zero border size suppresses the native flat frame; the visible outline
                        // comes only from ApplySoftButtonTheme, which receives the same Cyan
                        // colour.
                        b.FlatAppearance.BorderSize = 0;
                        b.FlatAppearance.MouseOverBackColor = ButtonHover;
                        b.FlatAppearance.MouseDownBackColor = ButtonDown;
                        b.UseVisualStyleBackColor = false;
                        ApplySoftButtonTheme(b, Cyan, 6);
                    }
                    else if (tn.Contains("collapsiblepanel") || tn == "collapsiblepanel" ||
                             (IsSectionHeader(c) && !(c is Label)))
                    {
                        // Any type whose name contains "collapsiblepanel" lands here, as does any
                        // non-Label whose text IsSectionHeader accepts; Labels are excluded so
                        // header titles are not recoloured as whole panels.
                        c.BackColor = AppBackground;
                        c.ForeColor = Color.White;

                        // Collapsible section header: keep the text legible,
                        // hide the old fat square border line. The V2 header
                        // gets a thin, rounded border instead of the native
                        // rectangular frame.
                        c.Paint -= DrawSoftPanelBorder;
                        // Removing before adding keeps exactly one DrawSoftPanelBorder handler
                        // even when StyleTree runs over the same control many times; removing a
                        // handler that was never attached does nothing.
                        c.Paint += DrawSoftPanelBorder;

                        // Several property spellings are tried, so whichever of them the control's
                        // type exposes gets the header colours.
                        TrySetColorProperty(c, "TitleBackColor", ButtonBlue);
                        TrySetColorProperty(c, "HeaderBackColor", ButtonBlue);
                        TrySetColorProperty(c, "titleBackground", ButtonBlue);
                        TrySetColorProperty(c, "TitleColor", Color.White);
                        TrySetColorProperty(c, "HeaderForeColor", Color.White);
                        TrySetColorProperty(c, "BorderColor", Cyan);

                        // Order matters: the internals are recoloured first, then redundant header
                        // controls are hidden, and MakeHeaderLabelsBlue runs last so its label
                        // colouring comes after StyleCollapsibleInternals has set a white
                        // ForeColor on lblPanelTitle.
                        StyleCollapsibleInternals(c);
                        HideRedundantHeaderControlsFromPanel(c);
                        MakeHeaderLabelsBlue(c); // assure le titre lisible en bleu
                    }
                    else if (tn.Contains("button") && !tn.Contains("radiobutton") && !tn.Contains("checkbox"))
                    {
                        // This catches button-like types that do not derive from Button but have
                        // "button" in their type name; radio button and checkbox types are
                        // excluded so they keep their native look.
                        c.BackColor = ButtonBlue;
                        c.ForeColor = Color.White;
                        // Reduce visible native frame and draw only a soft rounded ring.
                        c.Paint -= DrawSoftPanelBorder;
                        c.Paint += DrawSoftPanelBorder;
                    }
                }
                catch
                {
                }

                // Recurse into children so every nested panel/collapsible gets
                // the same navy background.
                if (c.HasChildren)
                    StyleTree(c);
            }
        }
        /// <summary>
        /// Translates every control under the main form once; because TranslateTree catches every
        /// per-control failure itself, _menusFrenchApplied ends up true whenever _mainForm is
        /// non-null.
        /// </summary>
        private void ApplyFrenchMenus()
        {
            if (_mainForm == null)
                return;

            try
            {
                TranslateTree(_mainForm);
                _menusFrenchApplied = true;
            }
            catch
            {
            }
        }

        private static void TranslateTree(Control root)
        {
            foreach (Control c in root.Controls)
            {
                try
                {
                    // Text is trimmed before lookup, so " Filter " matches "Filter", but the
                    // translated value replaces the whole Text without the surrounding spaces;
                    // null Text becomes empty and therefore maps to no translation.
                    string raw = (c.Text ?? string.Empty).Trim();
                    string translated = TranslateUiText(raw);
                    // Text is written only for a real change, so entries that map to themselves,
                    // such as "Gain" and "Zoom", are left alone, and a second pass over already
                    // translated text finds no key and changes nothing.
                    if (translated != null && translated != raw)
                        c.Text = translated;
                }
                catch
                {
                }

                // Recursion sits in a separate try so a control whose Text cannot be read or
                // written still has its children translated.
                try
                {
                    if (c.HasChildren)
                        TranslateTree(c);
                }
                catch
                {
                }
            }
        }


        /// <summary>
        /// Exact, case-sensitive match on already trimmed text; null means "leave unchanged",
        /// returned both for empty input and for any string not listed. Several keys share a
        /// result, for example "Offset" and "Shift" both become "Décalage".
        /// </summary>
        private static string TranslateUiText(string t)
        {
            if (string.IsNullOrEmpty(t))
                return null;

            switch (t)
            {
                case "Samplerate":
                    return "Échantillonnage";
                case "Sampling Mode":
                    return "Mode d’échantillonnage";
                case "Quadrature sampling":
                    return "Échantillonnage quadrature";
                case "Direct sampling (I branch)":
                    return "Échantillonnage direct (I)";
                case "Direct sampling (Q branch)":
                    return "Échantillonnage direct (Q)";
                case "Offset Tuning":
                    return "Accord décalé";

                case "Decimation":
                    return "Décimation";
                case "Filter":
                    return "Filtre";
                case "Bandwidth":
                    return "Largeur de bande";
                case "Filter Order":
                    return "Ordre du filtre";
                case "Step Size":
                    return "Pas";
                case "Snap to grid":
                    return "Accrocher à la grille";
                case "Correct IQ":
                    return "Correction IQ";
                case "Swap I & Q":
                    return "Inverser I / Q";

                case "Use AGC":
                    return "Activer AGC";
                case "AGC Hang":
                    return "Maintien AGC";
                case "Threshold":
                    return "Seuil";
                case "Decay":
                    return "Décroissance";
                case "Slope":
                    return "Pente";
                case "Gain":
                    return "Gain";

                case "Contrast":
                    return "Contraste";
                case "Range":
                    return "Plage";
                case "Offset":
                    return "Décalage";
                case "Zoom":
                    return "Zoom";
                case "Mark Peaks":
                    return "Marquer les pics";
                case "FM Stereo":
                    return "FM stéréo";
                case "CW Shift":
                    return "Décalage CW";
                case "Frequency Shift":
                    return "Décalage fréquence";
                case "Shift":
                    return "Décalage";
                case "Mute":
                    return "Muet";
                case "Unity Gain":
                    return "Gain unitaire";
                case "Noise Reduction":
                    return "Réduction du bruit";
                case "Noise Blanker":
                    return "Suppresseur de bruit";
                case "Co-Channel Canceller":
                    return "Annulation co-canal";
                case "Anti-Fading":
                    return "Anti-fading";
                case "Invert Spectrum":
                    return "Inverser le spectre";
                case "Recording":
                    return "Enregistrement";
                case "File Player":
                    return "Lecteur de fichiers";
                case "Frequency Manager":
                    return "Gestionnaire de fréquences";
            }

            return null;
        }


        /// <summary>
        /// Builds the slider sidebar only once: it returns early while a live window exists, and it
        /// needs all four named track bars, because one missing or disposed slider aborts before
        /// anything is created. labels is read in parallel with sliderNames by index.
        /// </summary>
        private void EnsureModernRightSliders()
        {
            if (_mainForm == null || _mainForm.IsDisposed)
                return;

            if (_rightControlsWindow != null && !_rightControlsWindow.IsDisposed)
                return;

            try
            {
                string[] sliderNames = { "fftZoomTrackBar", "fftContrastTrackBar", "fftRangeTrackBar", "fftOffsetTrackBar" };
                string[] labels = { "Zoom", "Contraste", "Plage", "Décalage" };
                // Filled in the same order as sliderNames so targets[i] and labels[i] describe the
                // same slider when they are handed to the window.
                Control[] targets = new Control[sliderNames.Length];

                for (int i = 0; i < sliderNames.Length; i++)
                {
                    targets[i] = FindByName(_mainForm, sliderNames[i]);
                    if (targets[i] == null || targets[i].IsDisposed)
                        return;
                }

                // The window gets the original track bars themselves, not copies of their values,
                // together with the palette colours.
                _rightControlsWindow = new RightControlsForm(targets, labels, Cyan, AppBackground);
                _rightControlsWindow.Name = "NorvetecRightControlsWindow";

                // Showing with _mainForm as owner is tried first; if that throws, an unowned Show
                // is tried, and a second failure is ignored.
                try { _rightControlsWindow.Show(_mainForm); }
                catch { try { _rightControlsWindow.Show(); } catch { } }

                for (int i = 0; i < targets.Length; i++)
                {
                    // The original track bars are hidden only after the sidebar exists, each in
                    // its own try so one failure does not leave the others visible.
                    try { targets[i].Visible = false; } catch { }
                }

                // Positioning runs immediately so the new window does not first appear at its
                // default location.
                PositionModernRightSliders();
                _rightControlsWindow.BringToFront();
            }
            catch
            {
            }
        }

        /// <summary>
        /// All geometry is computed in screen coordinates because the sidebar is a separate
        /// top-level window whose Bounds are in screen space; it does nothing until
        /// EnsureModernRightSliders has created the window.
        /// </summary>
        private void PositionModernRightSliders()
        {
            if (_mainForm == null || _mainForm.IsDisposed || _rightControlsWindow == null || _rightControlsWindow.IsDisposed)
                return;

            try
            {
                Control referenceSlider = FindByName(_mainForm, "fftZoomTrackBar");
                if (referenceSlider == null || referenceSlider.IsDisposed)
                    return;

                // Only fftZoomTrackBar is used as the reference for the column; if it has gone or
                // been disposed, the sidebar keeps its previous bounds.
                Rectangle sr = referenceSlider.RectangleToScreen(referenceSlider.ClientRectangle);
                Rectangle mr = _mainForm.RectangleToScreen(_mainForm.ClientRectangle);

                int width = 82;
                int left = sr.Left + sr.Width / 2 - width / 2;
                int labelH = 23;
                // The column top is the reference slider's top minus the label height, but never
                // above mr.Top + 74. Example: mr.Top = 100, mr.Bottom = 900, slider top = 300
                // gives top = max(174, 277) = 277, bottom = 874 and height = max(380, 597) = 597.
                int top = Math.Max(mr.Top + 74, sr.Top - labelH);
                int bottom = mr.Bottom - 26;
                int height = Math.Max(380, bottom - top);

                // The right edge reserved in SDR# used to leave the old sliders floating
                // inside the SDR# canvas, below the topbar. Put the sidebar window on the
                // real right edge instead, from just below the Estéphil dashboard to the
                // bottom of the SDR# window. Keep the original column geometry: labels at
                // the top, sliders vertically centred in the same column.
                const int sidebarWidth = 77;
                int sidebarLeft = mr.Right - sidebarWidth - 3;
                // With the dashboard host present, its height plus 3 is used; otherwise a fixed
                // 63. Continuing the example without a dashboard: sidebarTop = 163, sidebarBottom
                // = 898, and with mr.Right = 1600, sidebarLeft = 1600 - 77 - 3 = 1520.
                int dashH = (_dashboardHost != null && !_dashboardHost.IsDisposed) ? _dashboardHost.Height + 3 : 63;
                int sidebarTop = mr.Top + dashH;
                int sidebarBottom = mr.Bottom - 2;
                // The sidebar never gets shorter than the column height. In the example it is
                // max(597, 735) = 735.
                int sidebarHeight = Math.Max(height, sidebarBottom - sidebarTop);

                // The last argument places the column inside the sidebar at the reference slider's
                // label position. In the example this is 277 - 163 = 114 pixels below the
                // sidebar's top edge.
                _rightControlsWindow.SetLayoutGeometry(width, height, -5, top - sidebarTop);
                Rectangle rightWindowBounds = new Rectangle(sidebarLeft, sidebarTop, sidebarWidth, sidebarHeight);
                // Bounds are assigned only when they differ, so calling this often does not cause
                // repeated moves and resizes.
                if (_rightControlsWindow.Bounds != rightWindowBounds)
                    _rightControlsWindow.Bounds = rightWindowBounds;
                _rightControlsWindow.SyncFromTargets();
                // A sidebar that has been hidden is shown again with _mainForm as owner; a failure
                // here is ignored and retried on the next positioning call.
                if (!_rightControlsWindow.Visible)
                {
                    try { _rightControlsWindow.Show(_mainForm); }
                    catch { }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// When a live overlay with all eight links already exists, this only repositions it;
        /// otherwise it rebuilds the overlay from scratch.
        /// </summary>
        private void EnsureModeButtonOverlay()
        {
            if (_mainForm == null)
                return;

            if (_modeOverlay != null && !_modeOverlay.IsDisposed && _modeLinks.Count == 8)
            {
                PositionModeButtonOverlay();
                return;
            }

            try
            {
                string[] names = { "NFM", "AM", "LSB", "USB", "WFM", "DSB", "CW", "RAW" };
                // Candidates are grouped by parent control. Each inner dictionary maps the
                // upper-cased mode text to the first matching control under that parent, so a
                // complete set is one parent holding all eight.
                Dictionary<Control, Dictionary<string, Control>> groups = new Dictionary<Control, Dictionary<string, Control>>();
                CollectModeControls(_mainForm, names, groups);

                Control bestParent = null;
                Dictionary<string, Control> bestGroup = null;
                // The first group with all eight modes wins at once; otherwise the largest group
                // seen so far is kept, and on equal counts the earlier one stays. Example: groups
                // of 3 and then 8 pick the second. Because of the check that follows, only a
                // complete group is ever used.
                foreach (KeyValuePair<Control, Dictionary<string, Control>> kv in groups)
                {
                    if (kv.Value.Count == 8)
                    {
                        bestParent = kv.Key;
                        bestGroup = kv.Value;
                        break;
                    }

                    if (bestGroup == null || kv.Value.Count > bestGroup.Count)
                    {
                        bestParent = kv.Key;
                        bestGroup = kv.Value;
                    }
                }

                if (bestParent == null || bestGroup == null || bestGroup.Count < 8)
                    return;

                _modeHost = bestParent;

                // Starts from Rectangle.Empty and assigns the first rectangle directly, because
                // Union with an empty rectangle at (0,0) would stretch the result to the screen
                // origin.
                Rectangle group = Rectangle.Empty;
                foreach (string name in names)
                {
                    Control orig = bestGroup[name];
                    Rectangle r = orig.RectangleToScreen(orig.ClientRectangle);
                    if (group.IsEmpty)
                        group = r;
                    else
                        group = Rectangle.Union(group, r);
                }

                // Converted to the main form's client coordinates because the overlay is added to
                // _mainForm.Controls and its Bounds are relative to that client area.
                Point client = _mainForm.PointToClient(group.Location);

                int overlayW = Math.Max(190, group.Width);
                int overlayH = Math.Max(38, group.Height);

                // Any previous overlay is removed and disposed, and the links are cleared, so only
                // one overlay exists and _modeLinks describes only the new buttons.
                if (_modeOverlay != null && !_modeOverlay.IsDisposed)
                {
                    _mainForm.Controls.Remove(_modeOverlay);
                    _modeOverlay.Dispose();
                }
                _modeLinks.Clear();

                _modeOverlay = new FlickerFreePanel();
                _modeOverlay.Name = "NorvetecModeButtons";
                _modeOverlay.BackColor = AppBackground;
                _modeOverlay.Bounds = new Rectangle(client.X, client.Y, overlayW, overlayH);
                _modeOverlay.Padding = new Padding(0);

                // A real 4 x 2 mode grid. The previous 8-column strip looked
                // like a small list and was not obvious in the SDR# mode area.
                int gap = 3;
                // Example with overlayW = 190 and overlayH = 38: cellW = max(36, (190 - 9) / 4) =
                // 45 and cellH = max(17, (38 - 3) / 2) = 17. Column 3 starts at 3 * 48 = 144 and
                // takes width 190 - 144 = 46, absorbing the remainder.
                int cellW = Math.Max(36, (overlayW - gap * 3) / 4);
                int cellH = Math.Max(17, (overlayH - gap) / 2);

                for (int i = 0; i < names.Length; i++)
                {
                    string mode = names[i];
                    Control orig = bestGroup[mode];

                    Button visual = new Button();
                    visual.Name = "NorvetecMode_" + mode;
                    visual.Text = mode;
                    // Tag keeps the native control that this button stands for; the click handler
                    // itself works from the button's Text.
                    visual.Tag = orig;
                    visual.FlatStyle = FlatStyle.Flat;
                    visual.UseVisualStyleBackColor = false;
                    visual.ForeColor = Color.White;
                    visual.BackColor = Deep;
                    visual.FlatAppearance.BorderColor = Cyan;
                    visual.FlatAppearance.BorderSize = 1;
                    visual.FlatAppearance.MouseOverBackColor = ButtonHover;
                    visual.FlatAppearance.MouseDownBackColor = ButtonDown;
                    visual.TextAlign = ContentAlignment.MiddleCenter;
                    // Each button gets a new bold 7.5 pt font in the panel's own font family.
                    visual.Font = new Font(Font.FontFamily, 7.5f, FontStyle.Bold);

                    // Matrix layout: row 0 = NFM/AM/LSB/USB, row 1 = WFM/DSB/CW/RAW.
                    int col = i % 4;
                    int row = i / 4;
                    int left = col * (cellW + gap);
                    int top = row * (cellH + gap);
                    int width = col == 3 ? overlayW - left : cellW;
                    visual.Bounds = new Rectangle(left, top, Math.Max(30, width), cellH);
                    visual.Click += ModeVisualClick;

                    _modeOverlay.Controls.Add(visual);

                    ModeLink link = new ModeLink();
                    link.Mode = mode;
                    link.Original = orig;
                    link.Visual = visual;
                    _modeLinks.Add(link);
                }

                // The overlay is added last and brought to the front so it is drawn above the
                // native buttons it covers.
                _mainForm.Controls.Add(_modeOverlay);
                _modeOverlay.BringToFront();

                // SDR# mode RadioButtons stay as functional source/state, but are not drawn.
                foreach (ModeLink link in _modeLinks)
                    link.Original.Visible = false;

                // Positioning first applies clipping against the native host, then syncing colours
                // the button that matches the current detector.
                PositionModeButtonOverlay();
                SyncModeButtonOverlay();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Gathers every non-Label control whose trimmed, upper-cased text equals one of the modes,
        /// grouped by parent. The overlay's own buttons are skipped by their name prefix, so a
        /// rebuild never picks its visuals as originals; the continue also skips their children.
        /// </summary>
        private static void CollectModeControls(Control root, string[] modes, Dictionary<Control, Dictionary<string, Control>> groups)
        {
            foreach (Control child in root.Controls)
            {
                try
                {
                    if (!string.IsNullOrEmpty(child.Name) && child.Name.StartsWith("NorvetecMode_", StringComparison.OrdinalIgnoreCase))
                        continue;

                    // Exact match after trimming and upper-casing, so " am " matches AM but
                    // "AM/FM" does not.
                    string text = (child.Text ?? string.Empty).Trim().ToUpperInvariant();
                    bool isMode = false;
                    foreach (string mode in modes)
                    {
                        if (text == mode)
                        {
                            isMode = true;
                            break;
                        }
                    }

                    if (isMode && child.Parent != null && !(child is Label))
                    {
                        Dictionary<string, Control> item;
                        if (!groups.TryGetValue(child.Parent, out item))
                        {
                            item = new Dictionary<string, Control>(StringComparer.OrdinalIgnoreCase);
                            groups[child.Parent] = item;
                        }

                        // When one parent holds two controls with the same mode text, the first in
                        // Controls order is kept.
                        if (!item.ContainsKey(text))
                            item[text] = child;
                    }
                }
                catch
                {
                }

                // Recursion happens even for controls that matched, so mode controls nested deeper
                // are also found and grouped under their own parents.
                if (child.HasChildren)
                    CollectModeControls(child, modes, groups);
            }
        }

        /// <summary>
        /// Re-aligns the overlay with the current union of the native mode controls, then clips it
        /// to the visible part of their host; if any original is null or disposed, it returns
        /// without touching the overlay.
        /// </summary>
        private void PositionModeButtonOverlay()
        {
            if (_modeOverlay == null || _modeOverlay.IsDisposed || _mainForm == null || _modeLinks.Count == 0)
                return;

            try
            {
                Rectangle group = Rectangle.Empty;

                foreach (ModeLink link in _modeLinks)
                {
                    Control orig = link.Original;
                    if (orig == null || orig.IsDisposed)
                        return;

                    Rectangle r = orig.RectangleToScreen(orig.ClientRectangle);
                    if (group.IsEmpty)
                        group = r;
                    else
                        group = Rectangle.Union(group, r);
                }

                Point client = _mainForm.PointToClient(group.Location);
                Rectangle want = new Rectangle(client.X, client.Y, Math.Max(190, group.Width), Math.Max(38, group.Height));

                if (_modeOverlay.Bounds != want)
                    _modeOverlay.Bounds = want;

                // SDR# sometimes places the native mode buttons in a child panel.
                // Clip the overlay to that native mode-button parent, otherwise the
                // red DX colours can bleed outside the panel at the bottom edge.
                Rectangle clipRect = _modeHost != null && !_modeHost.IsDisposed
                    ? _modeHost.RectangleToScreen(_modeHost.ClientRectangle)
                    : _mainForm.RectangleToScreen(_mainForm.ClientRectangle);

                // The walk starts at the host's parent because the host's own rectangle is already
                // the starting value; the main form's client area is intersected separately after
                // the loop. With no host the loop is skipped.
                Control p = _modeHost == null ? null : _modeHost.Parent;
                while (p != null && p != _mainForm)
                {
                    Rectangle pr = p.RectangleToScreen(p.ClientRectangle);
                    clipRect = Rectangle.Intersect(clipRect, pr);
                    p = p.Parent;
                }

                clipRect = Rectangle.Intersect(clipRect, _mainForm.RectangleToScreen(_mainForm.ClientRectangle));

                // Make the mode buttons honour the parent/panel bounds as well.
                Rectangle overlayScreen = _modeOverlay.RectangleToScreen(_modeOverlay.ClientRectangle);
                // Uses the overlay bounds just assigned above, so the clip reflects the new
                // position rather than the old one.
                Rectangle visible = Rectangle.Intersect(overlayScreen, clipRect);

                // A fully clipped overlay is hidden rather than given an empty Region.
                if (visible.Width <= 0 || visible.Height <= 0)
                {
                    _modeOverlay.Visible = false;
                    return;
                }

                _modeOverlay.Visible = true;
                Point visibleClient = _modeOverlay.PointToClient(visible.Location);
                // The Region is set in the overlay's own client coordinates. Example: overlay on
                // screen at (500, 700, 190, 38) with the clip ending at y = 725 gives visible =
                // (500, 700, 190, 25) and Region (0, 0, 190, 25), hiding the lower 13 pixels.
                _modeOverlay.Region = new Region(new Rectangle(visibleClient.X, visibleClient.Y, visible.Width, visible.Height));
                _modeOverlay.BringToFront();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Turns a click on an overlay button into a DetectorType write on _control, found by
        /// reflection. The button text is upper-cased and Enum.Parse ignores case; text with no
        /// matching enum member makes Parse throw, which is caught, so nothing is set.
        /// </summary>
        private void ModeVisualClick(object sender, EventArgs e)
        {
            Button b = sender as Button;
            if (b == null || _control == null)
                return;

            string mode = ((b.Text ?? string.Empty).Trim()).ToUpperInvariant();
            if (mode.Length == 0)
                return;

            // Important: SDR# owns the real detector mode (`DetectorType` + `RadioButton.Checked`).
            // The legacy Estéphil/DX settings polling changes SelectedDemodulator and can reset SDR#
            // back to AM. Never write SDR#'s internal settings table from the mode buttons.

            try
            {
                PropertyInfo p = _control.GetType().GetProperty("DetectorType");
                if (p != null && p.CanWrite)
                {
                    object val = Enum.Parse(p.PropertyType, mode, true);
                    p.SetValue(_control, val, null);
                }
            }
            catch
            {
                // No legacy detector fallback on purpose: it would fight SDR#.
            }

            // The DX profile is applied whenever _dxAssist is set, even if the DetectorType write
            // above failed.
            if (_dxAssist)
                ApplyDxProfile();

            // Syncing with no forced mode reads DetectorType back, so the highlight shows what the
            // control reports after the write, not simply the text that was clicked.
            SyncModeButtonOverlay();
        }

        private void SyncModeButtonOverlay()
        {
            SyncModeButtonOverlay(null);
        }

        /// <summary>
        /// A non-blank forcedMode decides the active button. Otherwise DetectorType is read by
        /// reflection, and if that yields nothing, including when _control is null and GetType
        /// throws, each link falls back to the Checked state of its original control.
        /// </summary>
        private void SyncModeButtonOverlay(string forcedMode)
        {
            if (_modeOverlay == null || _modeOverlay.IsDisposed)
                return;

            try
            {
                string current = forcedMode == null ? string.Empty : forcedMode.Trim();
                if (current.Length == 0)
                {
                    try
                    {
                        PropertyInfo p = _control.GetType().GetProperty("DetectorType");
                        object val = p == null ? null : p.GetValue(_control, null);
                        if (val != null)
                            current = val.ToString();
                    }
                    catch
                    {
                    }
                }

                foreach (ModeLink link in _modeLinks)
                {
                    bool active;

                    // DetectorType's ToString is compared case-insensitively with the mode text,
                    // so an enum member spelled in mixed case still matches the upper-case name.
                    if (current.Length > 0)
                        active = string.Equals(current, link.Mode, StringComparison.OrdinalIgnoreCase);
                    else
                        active = IsControlChecked(link.Original);

                    // BackColor is written only when it changes, to avoid needless repaints;
                    // ForeColor is always reset to white.
                    Color want = active ? ModeActive : Deep;
                    if (link.Visual.BackColor != want)
                        link.Visual.BackColor = want;
                    link.Visual.ForeColor = Color.White;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Tries a bool Checked, then a bool IsChecked, then a ToggleState whose text is "On"; a
        /// missing property, a wrong type or any exception gives false.
        /// </summary>
        private static bool IsControlChecked(Control c)
        {
            if (c == null)
                return false;

            try
            {
                PropertyInfo pi = c.GetType().GetProperty("Checked");
                if (pi != null && pi.CanRead && pi.PropertyType == typeof(bool))
                    return (bool)pi.GetValue(c, null);

                pi = c.GetType().GetProperty("IsChecked");
                if (pi != null && pi.CanRead && pi.PropertyType == typeof(bool))
                    return (bool)pi.GetValue(c, null);

                pi = c.GetType().GetProperty("ToggleState");
                if (pi != null && pi.CanRead)
                {
                    object val = pi.GetValue(c, null);
                    if (val != null)
                        return string.Equals(val.ToString(), "On", StringComparison.OrdinalIgnoreCase);
                }
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// Only public instance properties of exact type bool that can be written are set; returns
        /// true only after a successful write. A null object or an ambiguous property name throws
        /// inside the try and gives false.
        /// </summary>
        private static bool TrySetBoolProperty(object obj, string propertyName, bool value)
        {
            try
            {
                PropertyInfo pi = obj.GetType().GetProperty(propertyName);
                if (pi != null && pi.CanWrite && pi.PropertyType == typeof(bool))
                {
                    pi.SetValue(obj, value, null);
                    return true;
                }
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// ToggleState must be writable and enum-typed; "On" is parsed case-insensitively, and an
        /// enum without that member throws inside the try and gives false.
        /// </summary>
        private static bool TrySetToggleOn(object obj)
        {
            try
            {
                PropertyInfo pi = obj.GetType().GetProperty("ToggleState");
                if (pi == null || !pi.CanWrite || !pi.PropertyType.IsEnum)
                    return false;

                object val = Enum.Parse(pi.PropertyType, "On", true);
                pi.SetValue(obj, val, null);
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Makes every native mode radio button visible again and restyles it, which reverses the
        /// hiding done when the overlay is built. Recursion sits outside the try so children are
        /// still visited when one control fails.
        /// </summary>
        private static void RestyleNativeModeButtons(Control root)
        {
            if (root == null || root.IsDisposed)
                return;

            foreach (Control child in root.Controls)
            {
                try
                {
                    RadioButton rb = child as RadioButton;
                    if (rb != null && IsModeRadioButton(rb))
                    {
                        rb.Visible = true;
                        StyleModeRadioButton(rb);
                    }
                }
                catch
                {
                }

                if (child.HasChildren)
                    RestyleNativeModeButtons(child);
            }
        }

        /// <summary>
        /// The mode list here must stay the same as the names used by EnsureModeButtonOverlay and
        /// CollectModeControls, so all three recognise the same controls; matching is exact after
        /// trimming and upper-casing.
        /// </summary>
        private static bool IsModeRadioButton(RadioButton rb)
        {
            try
            {
                string text = (rb.Text ?? string.Empty).Trim().ToUpperInvariant();
                string[] modes = new string[] { "NFM", "AM", "LSB", "USB", "WFM", "DSB", "CW", "RAW" };
                for (int i = 0; i < modes.Length; i++)
                {
                    if (text == modes[i])
                        return true;
                }
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Appearance.Button draws the radio button as a toggle button, and CheckedBackColor makes
        /// the native Checked state drive the ModeActive highlight without any extra event
        /// handling.
        /// </summary>
        private static void StyleModeRadioButton(RadioButton rb)
        {
            try
            {
                rb.Appearance = Appearance.Button;
                rb.FlatStyle = FlatStyle.Flat;
                rb.UseVisualStyleBackColor = false;
                rb.TextAlign = ContentAlignment.MiddleCenter;
                rb.ForeColor = Color.White;
                rb.BackColor = Deep;
                rb.FlatAppearance.BorderColor = Cyan;
                rb.FlatAppearance.BorderSize = 1;
                rb.FlatAppearance.MouseOverBackColor = ButtonHover;
                rb.FlatAppearance.MouseDownBackColor = ButtonDown;
                rb.FlatAppearance.CheckedBackColor = ModeActive;
                rb.Padding = new Padding(1, 0, 1, 0);
            }
            catch
            {
            }
        }


        /// <summary>
        /// True only for collapsible panel types that are not content panels, on a form at least
        /// 850 wide, with a width from 1 to 380, whose left edge lies from -4 to 300 pixels from
        /// the form's client origin. Example: client origin at x = 10 and panel at x = 310 gives
        /// relX = 300, true; x = 311 gives false.
        /// </summary>
        private static bool IsMainLeftCollapsibleOwnedByMenus(Control c)
        {
            if (c == null || c.IsDisposed)
                return false;

            try
            {
                string typeName = (c.GetType().Name ?? string.Empty).ToLowerInvariant();
                if (!typeName.Contains("collapsiblepanel") || typeName.Contains("contentpanel"))
                    return false;

                Form f = c.FindForm();
                if (f == null || f.IsDisposed || f.Width < 850)
                    return false;

                // A right-side RX toolbox can contain collapsible panels too. Only the
                // left NORVETEC MENUS source panels are owned by the menu merge.
                if (c.Width <= 0 || c.Width > 380)
                    return false;

                Point p = c.PointToScreen(Point.Empty);
                Point formP = f.PointToScreen(Point.Empty);
                int relX = p.X - formP.X;

                return relX >= -4 && relX <= 300;
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// Text is trimmed and lower-cased; the Contains test already covers the equality and
        /// StartsWith tests, so any text containing a listed word matches. Example: "Use AGC"
        /// becomes "use agc", which contains "agc", so it returns true. Text ending with "*" also
        /// counts.
        /// </summary>
        private static bool IsSectionHeader(Control c)
        {
            try
            {
                string txt = (c.Text ?? string.Empty).Trim().ToLowerInvariant();
                if (txt.Length == 0)
                    return false;
                string[] headers = new string[]
                {
                    "source", "radio", "audio", "agc", "display", "noise blanker",
                    "recording", "zoom fft", "mes favoris", "favoris", "tetra",
                    "trunk", "band plan", "bandplan", "frequency scanner", "frequency manager",
                    "dcs decoder", "ctcss decoder", "signal diagnostics", "simple apco", "simple dmr", "simple dpmr",
                    "am co-channel canceller", "fm co-channel canceller", "audio noise reduction",
                    "if noise reduction", "baseband noise blanker", "if noise blanker",
                    "demodulator noise blanker"
                };
                foreach (string h in headers)
                    if (txt == h || txt.StartsWith(h + " ") || txt.Contains(h))
                        return true;
                if (txt.EndsWith("*"))
                    return true;
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Reaches the panel's inner header parts by field and by property name, including
        /// non-public members and ignoring case. The label field is only recoloured, while
        /// container parts also get the border painter, descendant styling and hiding of small
        /// right-hand toggles. A part reached by both routes still ends up with one paint handler
        /// because each add is preceded by a remove.
        /// </summary>
        private static void StyleCollapsibleInternals(Control panel)
        {
            // CollapsiblePanel: titlePanel, titleTableLayoutPanel, lblPanelTitle.
            // Keep the original layout, only recolour + borderless.
            string[] fieldNames = new string[] { "titlePanel", "titleTableLayoutPanel", "lblPanelTitle" };
            foreach (string fieldName in fieldNames)
            {
                try
                {
                    FieldInfo fi = panel.GetType().GetField(fieldName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.IgnoreCase);
                    if (fi == null)
                        continue;
                    Control c = fi.GetValue(panel) as Control;
                    if (c == null)
                        continue;
                    // The "lbl" substring separates the title label from the two container fields,
                    // which need the border and child handling.
                    if (fieldName.IndexOf("lbl", StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        c.ForeColor = Color.White;
                        c.BackColor = ButtonBlue;
                    }
                    else
                    {
                        c.BackColor = ButtonBlue;
                        c.ForeColor = Color.White;
                        c.Paint -= DrawSoftPanelBorder;
                        c.Paint += DrawSoftPanelBorder;
                        StyleHeaderDescendants(c);
                        HideRedundantRightHeaderToggle(c);
                    }
                }
                catch
                {
                }
            }

            string[] propNames = new string[] { "TitlePanel", "HeaderPanel", "TitleControl" };
            foreach (string propName in propNames)
            {
                try
                {
                    PropertyInfo pi = panel.GetType().GetProperty(propName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.IgnoreCase);
                    if (pi == null || !pi.CanRead)
                        continue;
                    Control c = pi.GetValue(panel, null) as Control;
                    if (c == null)
                        continue;
                    c.BackColor = ButtonBlue;
                    c.ForeColor = Color.White;
                    c.Paint -= DrawSoftPanelBorder;
                    c.Paint += DrawSoftPanelBorder;
                    StyleHeaderDescendants(c);
                    HideRedundantRightHeaderToggle(c);
                }
                catch
                {
                }
            }
        }


        /// <summary>
        /// Hides children that are at most 32 x 32, start at or right of max(36, header width - 48)
        /// and carry no text or one of the listed glyphs; every other child is searched
        /// recursively. Example: a 300-wide header gives a threshold of 252, so an empty 16 x 16
        /// child at Left 270 is hidden and one at Left 200 is kept.
        /// </summary>
        private static void HideRedundantRightHeaderToggle(Control header)
        {
            try
            {
                foreach (Control child in header.Controls)
                {
                    string text = (child.Text ?? string.Empty).Trim();
                    bool small = child.Width <= 32 && child.Height <= 32;
                    bool rightSide = child.Left >= Math.Max(36, header.ClientSize.Width - 48);
                    bool unlabeled = text.Length == 0 || text == "□" || text == "■" || text == "+" || text == "-";

                    // Keep the visible small Estéphil accordion arrow/label on the left.
                    bool leftSide = child.Left < 36;
                    if (small && rightSide && unlabeled && !leftSide)
                    {
                        // Disabled and removed from tab order as well as hidden, so the control
                        // can be neither clicked nor reached with the keyboard.
                        child.Visible = false;
                        child.Enabled = false;
                        child.TabStop = false;
                    }
                    else
                    {
                        if (child.HasChildren)
                            HideRedundantRightHeaderToggle(child);
                    }
                }
            }
            catch
            {
            }
        }
    }
}
