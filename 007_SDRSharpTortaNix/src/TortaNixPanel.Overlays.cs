/*
 * Builds overlay windows and controls over the receiver's main form and keeps them in place: a
 * quick-controls window, a separate S-meter window with a favorite-info window beside it, CW and
 * trad strips near the bottom, a scan timeline, and a colored layer over the frequency display.
 * EnsureTopMeter finds the main form and the frequency control by control name and stores them in
 * _mainForm and _frequencyControl; most other methods return early while either is null. The
 * Position methods derive bounds from the frequency control's screen position and the form's size,
 * and write bounds only when they changed. The Update methods decide whether a signal is being
 * received, from the scanner, then the squelch, then an SNR of at least 10, and recolor text to
 * match. Nearly every method catches and ignores all exceptions.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms;
using SDRSharp.Common;
using SDRSharp.Radio;

namespace SDRSharp.TortaNix
{
    internal sealed partial class TortaNixPanel : UserControl
    {
        /// <summary>
        /// Places the quick window in screen coordinates, then stacks the bottom strips in
        /// main-form client coordinates. y2 tracks the top of that stack. It starts 32 above the
        /// bottom, the CW frame replaces it when shown, and the trad strip goes 27 above that.
        /// Example: client height 700 gives bottom 690. With CW shown, y2 becomes 472, and with
        /// trad shown it becomes 445.
        /// </summary>
        private void PositionQuickControls()
        {
            if (_mainForm == null || _frequencyControl == null) return;

            try
            {
                Point anchor = _mainForm.PointToClient(_frequencyControl.PointToScreen(Point.Empty));

                if (_quickWindow != null && !_quickWindow.IsDisposed)
                {
                    // The quick window is a separate top-level window, so it is placed from the
                    // frequency control's screen point rather than from a client-coordinate point.
                    Point screen = _frequencyControl.PointToScreen(Point.Empty);
                    int quickX = screen.X;
                    int quickWidth = 376;
                    // The window sits 35 pixels above the frequency control and is 31 high, which
                    // leaves a 4-pixel gap. It is never raised above the form's top edge plus 6.
                    int quickY = screen.Y - 35;
                    int minY = _mainForm.Bounds.Top + 6;
                    if (quickY < minY) quickY = minY;

                    Rectangle quickBounds = new Rectangle(quickX, quickY, quickWidth, 31);
                    // Bounds are assigned only when they differ, so repeated calls do not move or
                    // resize the window again.
                    if (_quickWindow.Bounds != quickBounds)
                        _quickWindow.Bounds = quickBounds;

                    if (!_quickWindow.Visible)
                    {
                        try { _quickWindow.Show(_mainForm); _quickWindow.BringToFront(); } catch { }
                    }
                }

                int stripX = 260;
                int stripRight = 80;
                // The strip width is the client width minus a 260-pixel left margin and an
                // 80-pixel right margin, with a floor of 420. Example: width 1200 gives 860, and
                // width 600 gives 260, which is raised to 420.
                int stripWidth = Math.Max(420, _mainForm.ClientSize.Width - stripX - stripRight);
                int bottom = _mainForm.ClientSize.Height - 10;
                int y2 = bottom - 32;

                if (_cwStrip != null)
                {
                    int cwFrameHeight = 218;
                    if (_cwVisible)
                    {
                        // Both Ensure calls run before any CW child control below is used.
                        EnsureCwFrame();
                        EnsureCwActionButtons();
                        // The 218-pixel frame ends at `bottom`. On a very short form its top is
                        // clamped to 0.
                        y2 = Math.Max(0, bottom - cwFrameHeight);
                        _cwFrame.SetBounds(stripX, y2, stripWidth, cwFrameHeight);
                        _cwHeader.SetBounds(8, 5, stripWidth - 16, 22);
                        _cwInfo.SetBounds(8, 27, stripWidth - 16, 20);
                        int ww = 166;
                        int gap = 8;
                        // The text strip takes whatever remains after a 16-pixel inner margin, the
                        // 166-pixel action column and an 8-pixel gap, and is never narrower than
                        // 120. Example: a strip width of 860 gives sw = 670 and puts the action
                        // panel at x = 686.
                        int sw = Math.Max(120, stripWidth - 16 - ww - gap);
                        _cwStrip.SetBounds(8, 48, sw, 162);
                        _cwActionsPanel.SetBounds(8 + sw + gap, 48, ww, 162);
                        // The three 34-pixel buttons are spaced 41 apart, so they fill rows 0 to
                        // 116 of the 162-pixel action panel.
                        _cwClearButton.SetBounds(0, 0, ww, 34);
                        _cwSaveTextButton.SetBounds(0, 41, ww, 34);
                        _cwRecordAudioButton.SetBounds(0, 82, ww, 34);
                        _cwActionsPanel.Visible = true;
                        _cwFrame.Visible = true;
                        _cwFrame.BringToFront();
                    }
                }

                if (_tradStrip != null)
                {
                    // The 26-high trad strip goes 27 above the current y2, which leaves a 1-pixel
                    // gap. y2 moves only when the strip is visible.
                    y2 = y2 - (_tradVisible ? 27 : 0);
                    if (_tradVisible)
                    {
                        _tradStrip.SetBounds(stripX, y2, stripWidth, 26);
                        _tradStrip.BringToFront();
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Decides the receiving state in priority order: while the scanner is scanning, its
        /// HasSignal; otherwise, when the squelch is enabled, the squelch state; otherwise snr
        /// &gt;= 10. If any of these throws, the SNR test is used instead. The result picks the
        /// reception color or Cyan for the overlay digits.
        /// </summary>
        private void UpdateFrequencyActivity(double snr)
        {
            try
            {
                if (_frequencyControl == null) return;
                bool receiving = false;
                try
                {
                    if (_scannerForm != null && !_scannerForm.IsDisposed && _scannerForm.IsScanning)
                        receiving = _scannerForm.HasSignal;
                    else if (_control.SquelchEnabled)
                        receiving = _control.IsSquelchOpen;
                    else
                        receiving = snr >= 10.0;
                }
                catch { receiving = snr >= 10.0; }

                Color bandColor = receiving ? CategoryVisual.ReceptionColor : Cyan;

                // On ne touche jamais à la fréquence d'origine ni à ses couleurs internes.
                // On pose seulement une couche par-dessus qui recopie les chiffres natifs
                // et les repeint.
                EnsureFrequencyOverlay();
                // The overlay can still be null here if EnsureFrequencyOverlay returned early or
                // failed.
                if (_frequencyOverlay != null)
                {
                    _frequencyOverlay.Visible = true;
                    _frequencyOverlay.SourceControl = _frequencyControl;
                    _frequencyOverlay.DigitColor = bandColor;
                    // The overlay is repositioned before RefreshSnapshot, so the refresh uses the
                    // frequency control's current place and size.
                    PositionFrequencyOverlay();
                    _frequencyOverlay.RefreshSnapshot();
                }
            }
            catch
            {
            }
        }

        private static string FormatFrequencyDigits(long hz)
        {
            if (hz < 0) hz = 0;
            string digits = hz.ToString("000000000000");
            if (digits.Length > 12) digits = digits.Substring(digits.Length - 12);

            return digits.Substring(0, 3) + "." +
                   digits.Substring(3, 3) + "." +
                   digits.Substring(6, 3) + "." +
                   digits.Substring(9, 3);
        }

        /// <summary>
        /// Tints the whole subtree, then Invalidate(true) repaints the root and all its children.
        /// </summary>
        private void ApplyNativeFrequencyTint(Control root, Color color)
        {
            if (root == null || root.IsDisposed) return;
            try
            {
                TintFrequencyControlRecursive(root, color);
                root.Invalidate(true);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Uses reflection on each control. If the control has a readable and writable ImageList or
        /// Image property, that value is replaced with a tinted copy. The method then recurses into
        /// the children and invalidates the control.
        /// </summary>
        private void TintFrequencyControlRecursive(Control c, Color color)
        {
            if (c == null || c.IsDisposed) return;

            try
            {
                Type type = c.GetType();
                PropertyInfo listProp = type.GetProperty("ImageList", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                if (listProp != null && listProp.CanRead && listProp.CanWrite && typeof(ImageList).IsAssignableFrom(listProp.PropertyType))
                {
                    ImageList original;
                    // The untinted list is cached per control the first time it is seen. Later
                    // tints always start from this cached original, so colors never compound. A
                    // null list is not cached, so it is looked up again on the next call.
                    if (!_frequencyOriginalImageLists.TryGetValue(c, out original))
                    {
                        original = listProp.GetValue(c, null) as ImageList;
                        if (original != null) _frequencyOriginalImageLists[c] = original;
                    }

                    if (original != null)
                    {
                        ImageList tinted = TintImageList(original, color);
                        ImageList oldTinted;
                        // The previous tinted list is fetched first and disposed only after the
                        // new one is installed. The control is therefore never left holding a
                        // disposed list. TintImageList always returns a new object, so the
                        // reference check always passes.
                        _frequencyTintedImageLists.TryGetValue(c, out oldTinted);
                        listProp.SetValue(c, tinted, null);
                        _frequencyTintedImageLists[c] = tinted;
                        if (oldTinted != null && !object.ReferenceEquals(oldTinted, tinted))
                        {
                            try { oldTinted.Dispose(); } catch { }
                        }

                        // Force le redessin natif sur un widget déjà créé
                        try
                        {
                            PropertyInfo digitProp = type.GetProperty("DisplayedDigit", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                            if (digitProp != null && digitProp.CanRead && digitProp.CanWrite)
                            {
                                object value = digitProp.GetValue(c, null);
                                digitProp.SetValue(c, value, null);
                            }
                        }
                        catch { }
                    }
                }

                // This branch runs independently of the ImageList branch, so a control with both
                // properties gets both tinted. It uses the same cache-original, install, then
                // dispose-old order.
                PropertyInfo imageProp = type.GetProperty("Image", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                if (imageProp != null && imageProp.CanRead && imageProp.CanWrite && typeof(Image).IsAssignableFrom(imageProp.PropertyType))
                {
                    Image original;
                    if (!_frequencyOriginalImages.TryGetValue(c, out original))
                    {
                        original = imageProp.GetValue(c, null) as Image;
                        if (original != null) _frequencyOriginalImages[c] = original;
                    }

                    if (original != null)
                    {
                        Image tinted = TintFrequencyImage(original, color);
                        Image oldTinted;
                        _frequencyTintedImages.TryGetValue(c, out oldTinted);
                        imageProp.SetValue(c, tinted, null);
                        _frequencyTintedImages[c] = tinted;
                        if (oldTinted != null && !object.ReferenceEquals(oldTinted, tinted))
                        {
                            try { oldTinted.Dispose(); } catch { }
                        }
                    }
                }
            }
            catch
            {
            }

            // The recursion sits outside the try, so children are still processed when reflection
            // on their parent throws.
            foreach (Control ch in c.Controls)
                TintFrequencyControlRecursive(ch, color);

            try { c.Invalidate(); } catch { }
        }

        /// <summary>
        /// Builds a new list with the source's color depth, image size and transparent color, and
        /// leaves the source untouched. Images are appended in source order, so every index keeps
        /// pointing at the same digit glyph.
        /// </summary>
        private static ImageList TintImageList(ImageList source, Color color)
        {
            ImageList tinted = new ImageList();
            tinted.ColorDepth = source.ColorDepth;
            tinted.ImageSize = source.ImageSize;
            tinted.TransparentColor = source.TransparentColor;

            foreach (Image image in source.Images)
                tinted.Images.Add(TintFrequencyImage(image, color));

            return tinted;
        }

        /// <summary>
        /// Draws the source onto a new 32bpp ARGB bitmap and then recolors its pixels in place.
        /// Transparent and very dark pixels are kept. Every other pixel takes the target color,
        /// scaled by its brightness, and keeps its alpha.
        /// </summary>
        private static Bitmap TintFrequencyImage(Image source, Color color)
        {
            Bitmap bmp = new Bitmap(source.Width, source.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.Transparent);
                g.DrawImage(source, new Rectangle(0, 0, bmp.Width, bmp.Height));
            }

            Rectangle rect = new Rectangle(0, 0, bmp.Width, bmp.Height);
            System.Drawing.Imaging.BitmapData data = bmp.LockBits(rect,
                System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            try
            {
                // Stride is in bytes, so dividing by 4 gives ints per row, including any row
                // padding. Abs guards against a negative stride on bottom-up bitmaps.
                int stride = Math.Abs(data.Stride) / 4;
                int len = stride * bmp.Height;
                int[] pixels = new int[len];
                Marshal.Copy(data.Scan0, pixels, 0, len);

                for (int y = 0; y < bmp.Height; y++)
                {
                    int row = y * stride;
                    for (int x = 0; x < bmp.Width; x++)
                    {
                        int idx = row + x;
                        int p = pixels[idx];
                        // In Format32bppArgb the int holds blue in the low byte, then green, then
                        // red, with alpha in the high byte.
                        int a = (p >> 24) & 0xff;
                        if (a == 0) continue;

                        int b = p & 0xff;
                        int gg = (p >> 8) & 0xff;
                        int r = (p >> 16) & 0xff;

                        // Integer weights of 30, 59 and 11 per 100. Example: pure white gives 255,
                        // and pure red gives 76.
                        int luminance = (r * 30 + gg * 59 + b * 11) / 100;

                        if (luminance < 18) continue; // pixel trop sombre : laissé tel quel

                        // The factor is luminance/220, clamped to the range 0.34 to 1. Any pixel
                        // at 220 or above gets the full target color, and dim pixels keep at least
                        // 34 percent. Example: luminance 110 gives 0.5, which turns target
                        // (0,255,255) into (0,127,127). Luminance 20 is raised to 0.34.
                        float factor = Math.Min(1.0f, Math.Max(0.34f, luminance / 220.0f));
                        int nr = Math.Min(255, (int)(color.R * factor));
                        int ng = Math.Min(255, (int)(color.G * factor));
                        int nb = Math.Min(255, (int)(color.B * factor));
                        // Alpha is shifted back unchanged. For alpha at or above 128 the int is
                        // negative, but the bit pattern is still correct.
                        pixels[idx] = (a << 24) | (nr << 16) | (ng << 8) | nb;
                    }
                }

                // The modified buffer is written back before UnlockBits runs in the finally block.
                // UnlockBits runs even if the loop throws.
                Marshal.Copy(pixels, 0, data.Scan0, len);
            }
            finally
            {
                bmp.UnlockBits(data);
            }

            return bmp;
        }
        /// <summary>
        /// Creates the overlay only once, or again after it has been disposed. It becomes a child
        /// of the main form above the frequency display, and the quick window is raised afterwards.
        /// </summary>
        private void EnsureFrequencyOverlay()
        {
            if (_mainForm == null || _frequencyControl == null) return;
            if (_frequencyOverlay != null && !_frequencyOverlay.IsDisposed) return;

            try
            {
                _frequencyOverlay = new FrequencyColorOverlay();
                _frequencyOverlay.Name = "NorvetecFrequencyColorOverlay";
                _frequencyOverlay.BackColor = AppBackground;
                _frequencyOverlay.SourceControl = _frequencyControl;
                _frequencyOverlay.DigitColor = Cyan;
                _mainForm.Controls.Add(_frequencyOverlay);
                PositionFrequencyOverlay();
                _frequencyOverlay.BringToFront();
                if (_quickWindow != null && !_quickWindow.IsDisposed) _quickWindow.BringToFront();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Converts the frequency control's origin into main-form client coordinates and covers
        /// exactly its width and height. BringToFront runs only when the bounds actually change.
        /// </summary>
        private void PositionFrequencyOverlay()
        {
            if (_frequencyOverlay == null || _frequencyControl == null || _mainForm == null) return;
            try
            {
                Point p = _mainForm.PointToClient(_frequencyControl.PointToScreen(Point.Empty));
                Rectangle rect = new Rectangle(p.X, p.Y, _frequencyControl.Width, _frequencyControl.Height);
                if (_frequencyOverlay.Bounds != rect)
                {
                    _frequencyOverlay.Bounds = rect;
                    _frequencyOverlay.BringToFront();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Sets ForeColor, then tries a fixed list of property names and then of field names. Both
        /// are matched case-insensitively and written only when typed as Color. Each attempt has
        /// its own try, so one failure does not stop the others.
        /// </summary>
        private static void ApplyFrequencyDisplayColor(Control root, Color color)
        {
            if (root == null) return;

            try { root.ForeColor = color; } catch { }

            try
            {
                string[] propNames = new string[] { "ForeColor", "TextColor", "DigitColor", "DigitsColor", "FrequencyColor", "DisplayColor", "NumberColor" };
                Type type = root.GetType();
                foreach (string propName in propNames)
                {
                    try
                    {
                        PropertyInfo prop = type.GetProperty(propName, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                        if (prop != null && prop.CanWrite && prop.PropertyType == typeof(Color))
                            prop.SetValue(root, color, null);
                    }
                    catch { }
                }

                string[] fieldNames = new string[] { "foreColor", "textColor", "digitColor", "digitsColor", "frequencyColor", "displayColor", "numberColor", "_foreColor", "_textColor", "_digitColor", "_digitsColor", "_frequencyColor", "_displayColor", "_numberColor" };
                foreach (string fieldName in fieldNames)
                {
                    try
                    {
                        FieldInfo field = type.GetField(fieldName, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                        if (field != null && field.FieldType == typeof(Color)) field.SetValue(root, color);
                    }
                    catch { }
                }

                foreach (Control child in root.Controls)
                {
                    try { child.ForeColor = color; } catch { }
                    // Only children that have children of their own get the reflection pass
                    // through recursion. Leaf children get only ForeColor and an invalidate.
                    if (child.HasChildren) ApplyFrequencyDisplayColor(child, color);
                    try { child.Invalidate(); } catch { }
                }
                root.Invalidate(true);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reduces the favorite state to 1 or 0. Once the dashboard is initialized, an unchanged
        /// state returns early. Before initialization, the button is rewritten on every call. A
        /// DashboardQuickButton only gets ActiveState, while any other button gets text and colors.
        /// </summary>
        private void UpdateQuickFavoriteState()
        {
            try
            {
                if (_quickFav == null) return;

                EnsureScannerForm();
                bool isFav = _scannerForm != null && _scannerForm.CurrentFrequencyIsFavorite();
                int signature = isFav ? 1 : 0;

                // Le bouton n'est réécrit que si son état a changé, pour éviter le scintillement.
                if (_dashboardInitialized && signature == _lastQuickFavoriteState)
                    return;

                _lastQuickFavoriteState = signature;

                DashboardQuickButton dq = _quickFav as DashboardQuickButton;
                if (dq != null)
                {
                    dq.ActiveState = isFav;
                    return;
                }

                // Once the dashboard is initialized, the text is the two-line label whatever the
                // state. Before that, a check mark is appended when the current frequency is a
                // favorite.
                _quickFav.Text = _dashboardInitialized ? "★\r\nFAV" : (isFav ? "★ FAV ✓" : "★ FAV");
                _quickFav.BackColor = isFav ? Color.FromArgb(34, 31, 10) : Deep;
                _quickFav.ForeColor = FavColor;
                _quickFav.FlatAppearance.BorderColor = Cyan;
            }
            catch
            {
            }
        }
        /// <summary>
        /// Creates the timeline once, or again after disposal, as a hidden 32-pixel-high child of
        /// the main form, and positions it right away.
        /// </summary>
        private void EnsureMainTimeline()
        {
            if (_mainForm == null || _mainForm.IsDisposed) return;
            if (_mainTimeline != null && !_mainTimeline.IsDisposed) return;
            try
            {
                _mainTimeline = new ScanTimeline();
                _mainTimeline.Name = "NorvetecMainScanTimeline";
                _mainTimeline.Height = 32;
                _mainTimeline.Visible = false;
                _mainTimeline.BackColor = Deep;
                _mainForm.Controls.Add(_mainTimeline);
                _mainTimeline.BringToFront();
                PositionMainTimeline();
            }
            catch
            {
            }
        }
        private void PositionMainTimeline()
        {
            if (_mainTimeline == null || _mainTimeline.IsDisposed || _mainForm == null || _mainForm.IsDisposed) return;

            try
            {
                // Uses the same 260 left margin, 80 right margin and 420 minimum width as the
                // bottom strips in PositionQuickControls.
                int x = 260;
                int right = 80;
                int w = Math.Max(420, _mainForm.ClientSize.Width - x - right);

                // Même emplacement et même largeur que le bandeau CW.
                int cwWidth = w;
                // The top is the client height minus 32 minus 10. That equals the starting y2 in
                // PositionQuickControls when no CW frame is shown. Example: height 700 gives 658.
                int cwY = Math.Max(0, _mainForm.ClientSize.Height - _mainTimeline.Height - 10);
                _mainTimeline.SetBounds(x, cwY, cwWidth, _mainTimeline.Height);
                _mainTimeline.Anchor = AnchorStyles.Bottom;
                _mainTimeline.BringToFront();
            }
            catch
            {
            }
        }
        /// <summary>
        /// Returns at once if the S-meter panel already exists. Otherwise it searches the open
        /// forms for the first one containing a control named "vfoFrequencyEdit", matched
        /// case-insensitively. That form and control become _mainForm and _frequencyControl. The
        /// S-meter and favorite-info windows are then built as separate windows owned by it. If no
        /// form matches, nothing changes, so a later call tries again.
        /// </summary>
        private void EnsureTopMeter()
        {
            if (_topPanel != null && !_topPanel.IsDisposed) return;

            foreach (Form form in Application.OpenForms)
            {
                Control c = FindByName(form, "vfoFrequencyEdit");
                if (c == null) continue;

                _mainForm = form;
                _frequencyControl = c;

                try
                {
                    _mainForm.Text = BuildReceiverTitle();
                    // The title actually held by the form is recorded, which may differ from the
                    // string that was assigned.
                    _lastReceiverTitle = _mainForm.Text;
                }
                catch { }

                _topPanel = new FlickerFreePanel();
                _topPanel.Name = "NorvetecTopSMeter";
                _topPanel.Size = new Size(330, 52);
                _topPanel.BackColor = PanelMidnight;
                _topPanel.Padding = new Padding(7, 1, 7, 3);
                _topPanel.Paint += DrawPremiumPanel;

                Panel labels = new FlickerFreePanel();
                labels.Dock = DockStyle.Top;
                labels.Height = 16;
                labels.BackColor = Color.Transparent;

                _topTitle = new Label();
                _topTitle.Text = "S-METER";
                _topTitle.ForeColor = Color.White;
                _topTitle.BackColor = Color.Transparent;
                _topTitle.Dock = DockStyle.Left;
                _topTitle.Width = 80;
                _topTitle.TextAlign = ContentAlignment.MiddleLeft;
                _topTitle.Font = new Font(Font.FontFamily, 8.3f, FontStyle.Bold);

                _topValue = new Label();
                _topValue.Text = "S1   SNR 0.0 dB";
                _topValue.ForeColor = Color.White;
                _topValue.BackColor = Color.Transparent;
                _topValue.Dock = DockStyle.Fill;
                _topValue.TextAlign = ContentAlignment.MiddleRight;
                _topValue.Font = new Font(Font.FontFamily, 8f, FontStyle.Bold);

                // The Fill control is added before the docked one. The Left label therefore claims
                // its edge first, and the value label fills the rest. The meter and label row
                // follow the same pattern below.
                labels.Controls.Add(_topValue);
                labels.Controls.Add(_topTitle);

                _topMeter = new MeterBar();
                _topMeter.Dock = DockStyle.Fill;

                _topPanel.Controls.Add(_topMeter);
                _topPanel.Controls.Add(labels);

                // The window's client size is taken from the panel's 330 by 52 size before the
                // panel is docked to fill it.
                _topMeterWindow = new QuickToolsForm();
                _topMeterWindow.Name = "NorvetecTopSMeterWindow";
                _topMeterWindow.BackColor = AppBackground;
                _topMeterWindow.ClientSize = _topPanel.Size;
                _topPanel.Dock = DockStyle.Fill;
                _topMeterWindow.Controls.Add(_topPanel);

                // The window is positioned before its first Show, so it does not appear at a
                // default location.
                PositionTopMeter();
                try
                {
                    _topMeterWindow.Show(_mainForm);
                    _topMeterWindow.BringToFront();
                }
                catch { }

                // A second 210 by 52 window shows the current entry's icon, name and mode.
                // PositionFavoriteInfo places it to the right of the S-meter.
                _favoriteInfoWindow = new QuickToolsForm();
                _favoriteInfoWindow.Name = "NorvetecFavoriteInfoWindow";
                _favoriteInfoWindow.BackColor = PanelMidnight;
                _favoriteInfoWindow.ClientSize = new Size(210, 52);
                _favoriteInfoWindow.Padding = new Padding(2);
                _favoriteInfoWindow.Paint += DrawFavoriteInfoPanel;

                _favoriteInfoIcon = new CategoryIconControl();
                _favoriteInfoIcon.Dock = DockStyle.Left;
                _favoriteInfoIcon.Width = 30;
                _favoriteInfoIcon.BackColor = PanelMidnight;

                Panel infoText = new Panel();
                infoText.Dock = DockStyle.Fill;
                infoText.BackColor = PanelMidnight;

                _favoriteInfoName = new Label();
                _favoriteInfoName.Dock = DockStyle.Top;
                _favoriteInfoName.Height = 29;
                _favoriteInfoName.BackColor = PanelMidnight;
                _favoriteInfoName.ForeColor = Color.FromArgb(225, 235, 245);
                _favoriteInfoName.TextAlign = ContentAlignment.MiddleCenter;
                _favoriteInfoName.AutoEllipsis = true;
                _favoriteInfoName.Font = new Font(Font.FontFamily, 10.2f, FontStyle.Bold);

                _favoriteInfoMode = new Label();
                _favoriteInfoMode.Dock = DockStyle.Fill;
                _favoriteInfoMode.BackColor = PanelMidnight;
                _favoriteInfoMode.ForeColor = Color.FromArgb(225, 235, 245);
                _favoriteInfoMode.TextAlign = ContentAlignment.MiddleCenter;
                _favoriteInfoMode.Font = new Font(Font.FontFamily, 9.0f, FontStyle.Bold);

                infoText.Controls.Add(_favoriteInfoMode);
                infoText.Controls.Add(_favoriteInfoName);

                _favoriteInfoWindow.Controls.Add(infoText);
                _favoriteInfoWindow.Controls.Add(_favoriteInfoIcon);
                try { _favoriteInfoWindow.Show(_mainForm); } catch { }
                // The window is positioned after Show, and this call may hide it again at once
                // when there is too little room.
                PositionFavoriteInfo();

                break;
            }
        }
        /// <summary>
        /// x is 165 pixels right of the frequency control's right edge, and y is 33 above its top,
        /// but no higher than the form's top plus 2. If the 330-wide window would pass the form's
        /// right edge minus 90, it is shifted left, but never past the left edge plus 5. Example:
        /// form right 1200 and a computed x of 865 give maxX 1110, so x becomes 780.
        /// </summary>
        private void PositionTopMeter()
        {
            if (_topPanel == null || _topMeterWindow == null || _frequencyControl == null || _mainForm == null) return;

            try
            {
                Point p = _frequencyControl.PointToScreen(Point.Empty);
                int rightOffset = 165;
                int x = p.X + _frequencyControl.Width + rightOffset;
                int y = p.Y - 33;
                int minY = _mainForm.Bounds.Top + 2;
                if (y < minY) y = minY;

                int mw = 330;
                int minX = _mainForm.Bounds.Left + 5;
                int maxX = _mainForm.Bounds.Right - 90;
                if (x + mw > maxX) x = Math.Max(minX, maxX - mw);

                // Le S-Mètre est une fenêtre à part, pas un panel attaché au formulaire principal.
                Rectangle wrectTop = new Rectangle(x, y, 330, 52);
                // The rounded region is reapplied whenever the bounds change, or when the region
                // is missing.
                if (_topMeterWindow.Bounds != wrectTop)
                {
                    _topMeterWindow.Bounds = wrectTop;
                    ApplyRoundedRegion(_topMeterWindow, 9);
                }
                else if (_topMeterWindow.Region == null)
                {
                    ApplyRoundedRegion(_topMeterWindow, 9);
                }
                if (!_topMeterWindow.Visible)
                {
                    try { _topMeterWindow.Show(_mainForm); _topMeterWindow.BringToFront(); } catch { }
                }

                // The favorite-info window follows the S-meter every time it is placed.
                PositionFavoriteInfo();
            }
            catch
            {
            }
        }
        /// <summary>
        /// Places the window 8 pixels right of the S-meter at the same top. Its width is the
        /// smaller of 210 and the room up to the form's right edge minus 105. Under 100 pixels it
        /// is hidden. Example: meter right 1195 and form right 1600 give 292 of room and a width of
        /// 210. With form right 1395, the room is 87 and the window is hidden. It shows again once
        /// there is room.
        /// </summary>
        private void PositionFavoriteInfo()
        {
            if (_favoriteInfoWindow == null || _favoriteInfoWindow.IsDisposed || _topMeterWindow == null || _mainForm == null) return;
            try
            {
                int gap = 8;
                int x = _topMeterWindow.Right + gap;
                int y = _topMeterWindow.Top;
                int maxX = _mainForm.Bounds.Right - 105;
                int available = maxX - x;
                int w = Math.Min(210, available);
                if (w < 100)
                {
                    _favoriteInfoWindow.Visible = false;
                    return;
                }

                Rectangle wrect = new Rectangle(x, y, w, 52);
                if (_favoriteInfoWindow.Bounds != wrect)
                {
                    _favoriteInfoWindow.Bounds = wrect;
                    ApplyRoundedRegion(_favoriteInfoWindow, 9);
                }
                else if (_favoriteInfoWindow.Region == null)
                {
                    ApplyRoundedRegion(_favoriteInfoWindow, 9);
                }
                if (!_favoriteInfoWindow.Visible)
                {
                    try { _favoriteInfoWindow.Show(_mainForm); } catch { }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// While scanning, takes name, category, frequency and scan mode from the scan state, and
        /// the scan mode replaces the detector name only when it is non-empty. Otherwise it takes
        /// them from the displayed entry. A blank name becomes "Nouveau". Without a scanner form,
        /// the name and category stay empty and the frequency is 0.
        /// </summary>
        private void UpdateFavoriteInfo()
        {
            if (_favoriteInfoName == null || _favoriteInfoMode == null) return;
            try
            {
                EnsureScannerForm();
                string name = string.Empty;
                string cat = string.Empty;
                long hz = 0;
                string mode = CurrentDetectorName();

                if (_scannerForm != null && !_scannerForm.IsDisposed && _scannerForm.IsScanning)
                {
                    name = _scannerForm.CurrentScanFavoriteName;
                    cat = _scannerForm.CurrentScanCategory;
                    hz = _scannerForm.CurrentScanFrequency;
                    string mm = _scannerForm.ScanMode;
                    if (!string.IsNullOrEmpty(mm)) mode = mm;
                    if (string.IsNullOrEmpty(name)) name = "Nouveau";
                }
                else if (_scannerForm != null && !_scannerForm.IsDisposed)
                {
                    name = _scannerForm.CurrentDisplayName();
                    cat = _scannerForm.CurrentDisplayCategory();
                    hz = _scannerForm.CurrentDisplayFrequency();
                    if (string.IsNullOrEmpty(name)) name = "Nouveau";
                }

                _favoriteInfoName.Text = name;
                _favoriteInfoMode.Text = mode;

                // Uses the same priority as UpdateFrequencyActivity but reads VisualSNR. On an
                // exception receiving stays false rather than falling back to the SNR test.
                bool receiving = false;
                try
                {
                    if (_scannerForm != null && !_scannerForm.IsDisposed && _scannerForm.IsScanning)
                        receiving = _scannerForm.HasSignal;
                    else if (_control.SquelchEnabled)
                        receiving = _control.IsSquelchOpen;
                    else
                        receiving = Convert.ToDouble(_control.VisualSNR) >= 10.0;
                }
                catch { }

                // While receiving, the reception color overrides the category color for both
                // labels.
                Color catCol = receiving ? CategoryVisual.ReceptionColor : CategoryVisual.ColorFor(cat, hz, name);

                _favoriteInfoName.ForeColor = catCol;
                _favoriteInfoMode.ForeColor = catCol;

                if (_favoriteInfoIcon != null)
                {
                    _favoriteInfoIcon.Category = cat;
                    _favoriteInfoIcon.Hz = hz;
                    _favoriteInfoIcon.EntryName = name;
                    _favoriteInfoIcon.Invalidate();
                }

                PositionFavoriteInfo();
            }
            catch
            {
            }
        }
        /// <summary>
        /// Loads the icon from an assets folder under the startup path. The flag is set only after
        /// success, so a missing file is checked again on every call.
        /// </summary>
        private void ApplyNorvetecIcon()
        {
            if (_iconApplied || _mainForm == null) return;
            try
            {
                string iconPath = Path.Combine(Application.StartupPath, "assets", "norvetec-sdr.ico");
                if (File.Exists(iconPath))
                {
                    _mainForm.Icon = new Icon(iconPath);
                    _iconApplied = true;
                }
            }
            catch { }
        }
        /// <summary>
        /// Depth-first search that checks the root first and returns the first case-insensitive
        /// match, or null. The root must not be null.
        /// </summary>
        private static Control FindByName(Control root, string name)
        {
            if (string.Equals(root.Name, name, StringComparison.OrdinalIgnoreCase)) return root;
            foreach (Control child in root.Controls)
            {
                Control found = FindByName(child, name);
                if (found != null) return found;
            }
            return null;
        }
        /// <summary>
        /// Counts the root plus all its descendants, and returns 0 for null. Example: a form with
        /// two children, one of which has three children, gives 6.
        /// </summary>
        private static int CountControlTree(Control root)
        {
            if (root == null) return 0;
            int count = 1;
            try
            {
                foreach (Control child in root.Controls)
                    count += CountControlTree(child);
            }
            catch { }
            return count;
        }
        /// <summary>
        /// BackColor is written only when it differs. _styled is set only when StyleTree finishes
        /// without throwing.
        /// </summary>
        private void TryStyleMainUi()
        {
            if (_mainForm == null) return;
            try
            {
                if (_mainForm.BackColor != AppBackground) _mainForm.BackColor = AppBackground;
                StyleTree(_mainForm);
                _styled = true;
            }
            catch
            {
            }
        }
    }
}
