/*
 * Builds a two-row dashboard inside the host main form and keeps it laid out and refreshed. It
 * creates a CW frame and a translation strip on the main form. It takes host controls found by
 * name and moves them into dashboard cards and the second row. It hides or closes older top panels
 * and windows, and it pushes large content panels down below the dashboard.
 * LayoutIntegratedDashboard scales the eight first-row cards to the row width, then lays out each
 * card's children and the eleven second-row slots. The fields it works on (_mainForm,
 * _dashboardHost, the card panels, the moved controls) are shared across these methods; most
 * methods return early when they are null and swallow exceptions.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Management;
using System.Reflection;
using System.Windows.Forms;
using NAudio.CoreAudioApi;
using NAudio.Wave;
using SDRSharp.Common;
using SDRSharp.Radio;

namespace SDRSharp.TortaNix
{
    internal sealed partial class TortaNixPanel : UserControl
    {
        /// <summary>
        /// Creates the CW frame at most once per live instance. It returns without change when the
        /// main form is missing or disposed, or when a frame that is not disposed already exists,
        /// so repeated calls never stack duplicate frames.
        /// </summary>
        private void EnsureCwFrame()
        {
            if (_mainForm == null || _mainForm.IsDisposed)
            {
                return;
            }

            if (_cwFrame != null && !_cwFrame.IsDisposed)
            {
                return;
            }

            _cwFrame = new Panel();
            _cwFrame.Name = "NorvetecCwFrame";
            _cwFrame.BackColor = Color.FromArgb(3, 23, 40);
            _cwFrame.Visible = false;
            // Draws a one-pixel border just inside the client area. Width-1 and Height-1 keep the
            // right and bottom edges visible, and Math.Max avoids negative sizes when the frame is
            // collapsed to zero.
            _cwFrame.Paint += delegate(object sender, PaintEventArgs e)
            {
                using (Pen pen = new Pen(Color.FromArgb(12, 185, 225), 1.0f))
                {
                    e.Graphics.DrawRectangle(pen, 0, 0, Math.Max(0, _cwFrame.Width - 1), Math.Max(0, _cwFrame.Height - 1));
                }
            };

            _cwHeader = new Label();
            _cwHeader.AutoSize = false;
            _cwHeader.Text = "DÉCODEUR CW LOCAL";
            _cwHeader.ForeColor = Color.FromArgb(70, 220, 250);
            // Keeps this panel's font family but sets its own size, so the header and info labels
            // differ only in size.
            _cwHeader.Font = new Font(Font.FontFamily, 10.5f, FontStyle.Regular);
            _cwHeader.BackColor = _cwFrame.BackColor;

            _cwInfo = new Label();
            _cwInfo.AutoSize = false;
            _cwInfo.ForeColor = Color.FromArgb(210, 233, 246);
            _cwInfo.Font = new Font(Font.FontFamily, 9.0f, FontStyle.Regular);
            _cwInfo.BackColor = _cwFrame.BackColor;

            // Les boutons et l'affichage CW sont ajoutés dans le cadre
            // quand le composant est installé dans le tableau de bord.
            _cwFrame.Controls.Add(_cwHeader);
            _cwFrame.Controls.Add(_cwInfo);
            // The frame is parented to the main form, not to this panel, so it can sit anywhere
            // over the host window.
            _mainForm.Controls.Add(_cwFrame);
        }

        /// <summary>
        /// Lazily builds the CW text view and the translation strip, each only when its field is
        /// null or disposed. EnsureCwFrame runs first because the CW text view is added to
        /// _cwFrame.
        /// </summary>
        private void EnsureAuxStripsForDashboard()
        {
            EnsureCwFrame();

            // If EnsureCwFrame bailed out for lack of a main form, this stops here too, so
            // _cwFrame is never dereferenced while null on that path.
            if (_mainForm == null || _mainForm.IsDisposed)
            {
                return;
            }

            try
            {
                if (_cwStrip == null || _cwStrip.IsDisposed)
                {
                    // The action buttons are ensured only when the text view is newly created, so
                    // they are added alongside a fresh strip.
                    _cwStrip = CreateCwTextView();
                    _cwFrame.Controls.Add(_cwStrip);
                    EnsureCwActionButtons();
                }

                if (_tradStrip == null || _tradStrip.IsDisposed)
                {
                    _tradStrip = new Label();
                    _tradStrip.Name = "NorvetecTradStrip";
                    // Fixed height of 26 px; only the height is set here, not the position.
                    _tradStrip.Height = 26;
                    _tradStrip.BackColor = Deep;
                    _tradStrip.ForeColor = TradColor;
                    _tradStrip.TextAlign = ContentAlignment.MiddleLeft;
                    _tradStrip.Padding = new Padding(8, 0, 4, 0);
                    _tradStrip.Text = "TRAD  •  prêt — fonction suspendue";
                    // Starts hidden, like the CW frame.
                    _tradStrip.Visible = false;
                    _tradStrip.Paint += delegate(object sender, PaintEventArgs e)
                    {
                        using (Pen pen = new Pen(TradColor, 1.0f))
                        {
                            // Same inset-border technique as the CW frame, drawn in the
                            // translation color.
                            e.Graphics.DrawRectangle(pen, 0, 0, Math.Max(0, _tradStrip.Width - 1), Math.Max(0, _tradStrip.Height - 1));
                        }
                    };
                    // Added straight to the main form rather than to the CW frame.
                    _mainForm.Controls.Add(_tradStrip);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reparents host controls, looked up by name, into the dashboard. It needs _dashboardRow2
        /// to exist. The card targets may still be null, because MoveNativeControl then does
        /// nothing.
        /// </summary>
        private void MoveNativeControlsIntoDashboard()
        {
            if (_mainForm == null || _dashboardRow2 == null)
            {
                return;
            }

            try
            {
                // The six references are kept in fields so the layout methods can position them
                // later. Any lookup may give null, and every later use checks for it.
                _nativeMenuButton = FindByName(_mainForm, "toggleMenuButton");
                _nativePlayStopButton = FindByName(_mainForm, "playStopButton");
                _nativeAddButton = FindByName(_mainForm, "addSliceButton");
                _nativeConfigureButton = FindByName(_mainForm, "configureSourceButton");
                _nativeMuteButton = FindByName(_mainForm, "muteButton");
                _nativeVolumeControl = FindByName(_mainForm, "audioGainTrackBar");

                // The frequency control goes into its card. AutoSize is turned off so the explicit
                // bounds set in LayoutFrequencyCard are not overridden. Each property set has its
                // own try, so one failure does not skip the other.
                MoveNativeControl(_frequencyControl, _dashFrequencyCard);
                try { if (_frequencyControl != null) { _frequencyControl.AutoSize = false; } } catch { }
                try { if (_frequencyControl != null) { _frequencyControl.BackColor = PanelMidnight; } } catch { }
                MoveNativeControl(_nativeConfigureButton, _dashActionsCard);
                // The restyling runs only when the configure control really is a Button. Its text
                // is cleared, and its face is drawn by the DrawDashboardSettingsButton paint
                // handler.
                Button nativeSettings = _nativeConfigureButton as Button;
                if (nativeSettings != null)
                {
                    nativeSettings.Text = string.Empty;
                    nativeSettings.TextAlign = ContentAlignment.MiddleCenter;
                    nativeSettings.Font = new Font(nativeSettings.Font.FontFamily, 6.4f, FontStyle.Bold);
                    nativeSettings.FlatStyle = FlatStyle.Flat;
                    nativeSettings.UseVisualStyleBackColor = false;
                    nativeSettings.BackColor = AppBackground;
                    nativeSettings.ForeColor = Color.White;
                    nativeSettings.FlatAppearance.BorderSize = 0;
                    ApplyRoundedRegion(nativeSettings, 8);
                    nativeSettings.Paint += DrawDashboardSettingsButton;
                }

                MoveNativeControl(_nativeMenuButton, _dashboardRow2);
                MoveNativeControl(_nativePlayStopButton, _dashboardRow2);
                // The add-slice button is not moved. It is hidden, disabled and taken out of the
                // tab order where it already sits.
                if (_nativeAddButton != null && !_nativeAddButton.IsDisposed)
                {
                    _nativeAddButton.Visible = false;
                    _nativeAddButton.Enabled = false;
                    _nativeAddButton.TabStop = false;
                }
                // Mute and volume are moved into the second row. LayoutReservedNativeRow2 then
                // sets their bounds inside that row.
                MoveNativeControl(_nativeMuteButton, _dashboardRow2);
                MoveNativeControl(_nativeVolumeControl, _dashboardRow2);

                // On retire visuellement l'ancien libellé Volume, mais on garde le
                // contrôle natif audioGainTrackBar pour que SDR# sauvegarde le
                // volume comme dans son interface d'origine.
                Control volumeLabel = FindByName(_mainForm, "label2");
                if (volumeLabel != null)
                {
                    volumeLabel.Visible = false;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Moves c under newParent only if it is not already there. It then clears Dock and Anchor
        /// so that later SetBounds calls alone decide position and size. It also forces the control
        /// visible, enabled and in front of its siblings. It does nothing for null or disposed
        /// arguments and ignores any exception.
        /// </summary>
        private static void MoveNativeControl(Control c, Control newParent)
        {
            if (c == null || c.IsDisposed || newParent == null || newParent.IsDisposed)
            {
                return;
            }

            try
            {
                if (c.Parent != newParent)
                {
                    Control oldParent = c.Parent;
                    if (oldParent != null)
                    {
                        oldParent.Controls.Remove(c);
                    }
                    newParent.Controls.Add(c);
                }

                // A docked control takes its bounds from the dock, so Dock must be None for the
                // manual layout to take effect.
                c.Dock = DockStyle.None;
                c.Anchor = AnchorStyles.None;
                c.Visible = true;
                c.Enabled = true;
                c.BringToFront();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Hides two named top host panels. If a lookup returns the dashboard host itself, that
        /// host is skipped so the dashboard is not hidden with them.
        /// </summary>
        private void HideLegacyTopPluginHosts()
        {
            if (_mainForm == null)
            {
                return;
            }

            string[] hosts = new string[] { "toolBarPluginPanel", "topPluginPanel" };
            foreach (string name in hosts)
            {
                try
                {
                    Control host = FindByName(_mainForm, name);
                    if (host == null || host == _dashboardHost || host.IsDisposed)
                    {
                        continue;
                    }

                    host.Visible = false;
                    host.Enabled = false;
                    // Besides hiding, the height is set to zero so the panel takes no vertical
                    // space.
                    host.Height = 0;
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Closes other open forms that have one of three specific names, never the main form.
        /// </summary>
        private void CloseLegacyTopWindows()
        {
            try
            {
                // Matching forms are gathered into a list first, because closing a form while
                // enumerating Application.OpenForms would change that collection during the loop.
                List<Form> forms = new List<Form>();
                foreach (Form f in Application.OpenForms)
                {
                    if (f == null || f.IsDisposed || f == _mainForm)
                    {
                        continue;
                    }

                    string name = f.Name ?? string.Empty;
                    if (name == "NorvetecQuickToolsWindow" ||
                        name == "NorvetecTopSMeterWindow" ||
                        name == "NorvetecFavoriteInfoWindow")
                    {
                        forms.Add(f);
                    }
                }

                foreach (Form f in forms)
                {
                    try
                    {
                        f.Close();
                    }
                    catch
                    {
                        // If Close throws, the form is at least hidden; a failure there is ignored
                        // as well.
                        try { f.Hide(); } catch { }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Collects the main form's large content panels and moves any that start too high down to
        /// just below the dashboard. Candidates come from two places: a list of known control
        /// names, and any direct child at least 180 px tall whose bottom edge is past y=300. Each
        /// candidate is reduced to its top-level ancestor by AddDashboardContentRoot.
        /// </summary>
        private void ReserveMainContentForDashboard()
        {
            if (_mainForm == null || _dashboardHost == null)
            {
                return;
            }

            try
            {
                // The list is rebuilt on each call, so roots that were disposed or have changed do
                // not linger.
                _dashboardContentRoots.Clear();

                string[] names = new string[]
                {
                    "scrollPanel",
                    "controlPanel",
                    "centerPanel",
                    "spectrumPanel",
                    "panSplitContainer",
                    "fftRangeTableLayoutPanel",
                    "leftPluginPanel",
                    "rightPluginPanel",
                    "bottomPluginPanel",
                    "spectrumAnalyzer",
                    "waterfall"
                };

                foreach (string name in names)
                {
                    Control c = FindByName(_mainForm, name);
                    AddDashboardContentRoot(c);
                }

                foreach (Control c in _mainForm.Controls)
                {
                    if (c == _dashboardHost || c == null || c.IsDisposed)
                    {
                        continue;
                    }

                    if (c.Height >= 180 && c.Bottom > 300)
                    {
                        AddDashboardContentRoot(c);
                    }
                }

                // The target top is three pixels under the dashboard host; for example, a host 160
                // px tall gives top=163.
                int top = _dashboardHost.Height + 3;

                foreach (Control c in _dashboardContentRoots)
                {
                    // Only direct children of the main form are moved, since the bounds are
                    // computed against the form's client size.
                    if (c == null || c.IsDisposed || c.Parent != _mainForm)
                    {
                        continue;
                    }

                    // Roots already at or below the target top are left alone, so repeated calls
                    // do not keep shifting them.
                    if (c.Top >= top)
                    {
                        continue;
                    }

                    try
                    {
                        // Keeps the left edge and the existing right and bottom margins, and fills
                        // the rest. Example: client 1200x800, control at Left 0, Right 1200,
                        // Bottom 800, top 163 gives width 1200 and height 637. The minimums are
                        // 120x80.
                        int left = c.Left;
                        int rightMargin = Math.Max(0, _mainForm.ClientSize.Width - c.Right);
                        int bottomMargin = Math.Max(0, _mainForm.ClientSize.Height - c.Bottom);
                        int width = Math.Max(120, _mainForm.ClientSize.Width - left - rightMargin);
                        int height = Math.Max(80, _mainForm.ClientSize.Height - top - bottomMargin);
                        AnchorStyles oldAnchor = c.Anchor;

                        if (c.Dock != DockStyle.None)
                        {
                            c.Dock = DockStyle.None;
                        }

                        c.SetBounds(left, top, width, height);
                        // Keeps the previous anchor. When it was None, the control is anchored to
                        // all four sides so it follows later resizes of the form.
                        c.Anchor = oldAnchor == AnchorStyles.None ? (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom) : oldAnchor;
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Walks up the parent chain to the ancestor that sits directly on the main form. Nothing
        /// is added when the chain never reaches the form, when that ancestor is the dashboard
        /// host, when it is under 120 px tall, or when it is already listed.
        /// </summary>
        private void AddDashboardContentRoot(Control c)
        {
            if (c == null || c.IsDisposed || _mainForm == null)
            {
                return;
            }

            try
            {
                Control cur = c;
                while (cur.Parent != null && cur.Parent != _mainForm)
                {
                    cur = cur.Parent;
                }

                // If the loop ended because Parent became null, the control is not under the main
                // form and is rejected here.
                if (cur.Parent != _mainForm || cur == _dashboardHost)
                {
                    return;
                }

                if (cur.Height < 120)
                {
                    return;
                }

                if (!_dashboardContentRoots.Contains(cur))
                {
                    _dashboardContentRoots.Add(cur);
                }
            }
            catch
            {
            }
        }


        /// <summary>
        /// Sizes the host to the form width (at least 640), places row one at y=3 with height 94
        /// and row two at y=101 with height 56, then sizes the eight first-row cards.
        /// </summary>
        private void LayoutIntegratedDashboard()
        {
            if (_dashboardHost == null || _dashboardHost.IsDisposed || _mainForm == null)
            {
                return;
            }

            try
            {
                int hostW = Math.Max(640, _mainForm.ClientSize.Width);
                if (_dashboardHost.Width != hostW)
                {
                    _dashboardHost.Width = hostW;
                }

                _dashboardRow1.SetBounds(4, 3, Math.Max(100, hostW - 8), 94);
                _dashboardRow2.SetBounds(4, 101, Math.Max(100, hostW - 8), 56);

                int gap = 4;
                int outer = 3;
                int baselineWidth = 1310; // 200+310+185+155+220+90+80+70
                // The row width minus two outer margins and seven gaps between eight cards, at
                // least 720. Example: client width 1192 gives 1192-6-28=1158.
                int availableW = Math.Max(720, _dashboardRow1.ClientSize.Width - outer * 2 - gap * 7);

                // The scale is clamped to the range 0.72 to 1.04. Example: 1158/1310 is about
                // 0.884, which is inside the range and used as is.
                double widthScale = (double)availableW / (double)baselineWidth;
                if (widthScale > 1.04)
                {
                    widthScale = 1.04;
                }
                if (widthScale < 0.72)
                {
                    widthScale = 0.72;
                }

                int[] baseWidths = new int[]
                {
                    200, // identité
                    310, // fréquence
                    185, // S-mètre
                    155, // favori
                    220, // accès rapides
                    90,  // bande
                    80,  // horloge
                    70   // réglages
                };

                Panel[] top = new Panel[]
                {
                    _dashIdentityCard,
                    _dashFrequencyCard,
                    _dashMeterCard,
                    _dashFavoriteCard,
                    _dashQuickCard,
                    _dashBandCard,
                    _dashClockCard,
                    _dashActionsCard
                };

                int x = outer;
                for (int i = 0; i < top.Length; i++)
                {
                    // Every card except the last is its baseline width times the scale, at least
                    // 55 px; with scale 0.884 the frequency card becomes round(274.0)=274. The
                    // last card takes whatever remains up to the right margin, at least 70 px.
                    int cardW = i == top.Length - 1
                        ? Math.Max(70, _dashboardRow1.ClientSize.Width - outer - x)
                        : Math.Max(55, (int)Math.Round(baseWidths[i] * widthScale));

                    // Each card spans the full row height at y=0 inside row one.
                    top[i].SetBounds(x, 0, cardW, _dashboardRow1.Height);
                    ApplyRoundedRegion(top[i], 8);
                    x += cardW + gap;
                }

                // Card contents are laid out only after the cards are sized, because each child
                // layout reads its card's width or height.
                LayoutIdentityCard();
                LayoutFrequencyCard();
                LayoutMeterCard();
                LayoutFavoriteCard();
                LayoutQuickCard();
                LayoutBandCard();
                LayoutClockCard();
                LayoutActionsCard();
                LayoutReservedNativeRow2();

                // Applied after the host width is final for this pass.
                ApplyRoundedRegion(_dashboardHost, 9);
                _dashboardHost.Invalidate();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Moves the splitter between the spectrum and waterfall panels step by step until the two
        /// heights are close to equal; it is meant to be called repeatedly. It does nothing when
        /// any of the three controls is missing or when their parent is under 260 px tall.
        /// </summary>
        private void BalanceSpectrumWaterfallHeight()
        {
            if (_mainForm == null || _mainForm.IsDisposed)
            {
                return;
            }

            try
            {
                Splitter c = FindByName(_mainForm, "spectrumSplitter") as Splitter;
                Control topPanel = FindByName(_mainForm, "spectrumAnalyzer");
                Control bottomPanel = FindByName(_mainForm, "waterfall");
                if (c == null || topPanel == null || bottomPanel == null)
                {
                    return;
                }

                Control parent = c.Parent;
                if (parent == null || parent.ClientSize.Height < 260)
                {
                    return;
                }

                // A change in parent height restarts the balancing, clearing the stable count and
                // the attempt count.
                if (_waterfallLastHostHeight != parent.ClientSize.Height)
                {
                    _waterfallLastHostHeight = parent.ClientSize.Height;
                    _waterfallBalanced = false;
                    _waterfallStableSamples = 0;
                    _waterfallBalanceAttempts = 0;
                }

                int currentDelta = topPanel.Height - bottomPanel.Height;
                // A difference of 4 px or less counts as a stable sample, and four stable calls in
                // a row mark the pair as balanced. Example: heights 300 and 200 give a difference
                // of 100, which is not stable, so a correction follows.
                if (Math.Abs(currentDelta) <= 4)
                {
                    _waterfallStableSamples++;
                    if (_waterfallStableSamples >= 4)
                    {
                        _waterfallBalanced = true;
                    }
                    return;
                }

                _waterfallBalanced = false;
                _waterfallStableSamples = 0;
                _waterfallBalanceAttempts++;

                int splitPos;
                try
                {
                    splitPos = c.SplitPosition;
                }
                catch
                {
                    return;
                }

                // These show which panel SplitPosition measures. If the split position is more
                // than 5 px closer to the bottom panel's height, it is taken to measure the bottom
                // panel, and the correction is added; otherwise it is subtracted.
                int delta = Math.Abs(splitPos - topPanel.Height);
                int deltaBottom = Math.Abs(splitPos - bottomPanel.Height);

                // On ne change que la moitié de l'écart.
                bool growTop = deltaBottom + 5 < delta;
                // Example: top 300, bottom 200 and split 300. Then delta=0 and deltaBottom=100, so
                // the correction of 50 is subtracted, newPos=250, and both panels end near 250.
                // With split 200, the 50 is added instead, also giving 250.
                int correction = (int)Math.Round(currentDelta / 2.0);
                int newPos = growTop ? splitPos + correction : splitPos - correction;

                try
                {
                    int minTop = Math.Max(1, c.MinSize);
                    // The upper limit leaves room for MinExtra and the splitter's own thickness,
                    // and it is always at least minTop+1.
                    int maxTop = Math.Max(minTop + 1, parent.ClientSize.Height - Math.Max(1, c.MinExtra) - c.Height);
                    if (newPos < minTop)
                    {
                        newPos = minTop;
                    }
                    if (newPos > maxTop)
                    {
                        newPos = maxTop;
                    }

                    if (newPos != splitPos)
                    {
                        c.SplitPosition = newPos;
                    }

                    // Forces a layout so the panel heights match the new position by the next
                    // call.
                    parent.PerformLayout();
                }
                catch
                {
                }
            }
            catch
            {
            }
        }

        private void FitDashboardContentWidth()
        {
        }

        /// <summary>
        /// The logo width is a quarter of the card width, clamped to 50–58 px, and the text starts
        /// 5 px after it. Example: a 180 px card gives 45, which is raised to 50, so textLeft=60.
        /// </summary>
        private void LayoutIdentityCard()
        {
            if (_dashIdentityCard == null)
            {
                return;
            }

            int w = _dashIdentityCard.ClientSize.Width;
            int logoWidth = Math.Min(58, Math.Max(50, _dashIdentityCard.ClientSize.Width / 4));
            if (_dashBrandPicture != null)
            {
                _dashBrandPicture.SetBounds(5, 8, logoWidth, 50);
            }

            int textLeft = 5 + logoWidth + 5;
            _dashBrandTitle.SetBounds(textLeft, 8, Math.Max(40, w - textLeft - 3), 24);
            _dashBrandVersion.SetBounds(textLeft, 32, Math.Max(40, w - textLeft - 4), 18);
            // The receiver line spans the card under the logo at y=64.
            _dashReceiver.SetBounds(10, 64, Math.Max(40, w - 16), 21);
        }


        /// <summary>
        /// The header is found by name inside the card. The frequency control fills the band from
        /// y=20 to 63, and the step label sits below it at y=65.
        /// </summary>
        private void LayoutFrequencyCard()
        {
            if (_dashFrequencyCard == null || _frequencyControl == null)
            {
                return;
            }

            Control header = FindByName(_dashFrequencyCard, "NorvetecDashboardFrequencyHeader");
            if (header != null)
            {
                header.SetBounds(4, 2, Math.Max(40, _dashFrequencyCard.Width - 8), 17);
            }

            try
            {
                _frequencyControl.SetBounds(6, 20, Math.Max(70, _dashFrequencyCard.Width - 12), 43);
                _frequencyControl.BringToFront();
            }
            catch
            {
            }

            _dashStep.SetBounds(4, 65, Math.Max(40, _dashFrequencyCard.Width - 8), 22);
        }

        /// <summary>
        /// The meter fills the card with a 3 px inset on every side.
        /// </summary>
        private void LayoutMeterCard()
        {
            if (_dashMeterCard == null || _topMeter == null)
            {
                return;
            }

            // Les libellés créés par l'ancien plugin ne doivent plus être visibles dans le tableau de bord.
            if (_topTitle != null)
            {
                _topTitle.Visible = false;
            }
            if (_topValue != null)
            {
                _topValue.Visible = false;
            }

            _topMeter.SetBounds(3, 3, Math.Max(40, _dashMeterCard.Width - 6), Math.Max(40, _dashMeterCard.Height - 6));
            _topMeter.BringToFront();
        }

        /// <summary>
        /// Fixed rows: a 27 px icon column on the left, with the name and mode labels starting at
        /// x=32 and stretching to the card's right edge.
        /// </summary>
        private void LayoutFavoriteCard()
        {
            if (_dashFavoriteCard == null)
            {
                return;
            }

            _dashFavoriteHeader.SetBounds(4, 2, Math.Max(40, _dashFavoriteCard.Width - 8), 17);
            _favoriteInfoIcon.SetBounds(5, 27, 27, 42);
            _favoriteInfoName.SetBounds(32, 22, Math.Max(40, _dashFavoriteCard.Width - 35), 32);
            _favoriteInfoMode.SetBounds(32, 55, Math.Max(40, _dashFavoriteCard.Width - 35), 28);
        }

        /// <summary>
        /// Four equal buttons with 4 px gaps and 1 px outer margins. Example: a 194 px card gives
        /// (194-2-12)/4=45, so the buttons sit at x=1, 50, 99 and 148.
        /// </summary>
        private void LayoutQuickCard()
        {
            if (_dashQuickCard == null || _quickFav == null)
            {
                return;
            }

            Button[] buttons = new Button[] { _quickFav, _quickCw, _quickTrad, _quickDx };
            int gap = 4;
            int outer = 1;
            int btnW = Math.Max(28, (_dashQuickCard.Width - outer * 2 - gap * 3) / 4);
            int btnH = Math.Max(40, _dashQuickCard.Height - 6);
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i].SetBounds(outer + i * (btnW + gap), 3, btnW, btnH);
            }
        }

        private void LayoutBandCard()
        {
            if (_dashBandCard == null)
            {
                return;
            }

            // The header is taken as the card's third child (index 2), and only when the card has
            // at least three children.
            Control header = _dashBandCard.Controls.Count > 2 ? _dashBandCard.Controls[2] : null;
            if (header != null)
            {
                header.SetBounds(4, 2, Math.Max(30, _dashBandCard.Width - 8), 17);
            }

            _dashBandValue.SetBounds(4, 23, Math.Max(30, _dashBandCard.Width - 8), 34);
            _dashBandRange.SetBounds(4, 61, Math.Max(30, _dashBandCard.Width - 8), 23);
        }

        private void LayoutClockCard()
        {
            if (_dashClockCard == null)
            {
                return;
            }

            // Two fixed rows: the time at y=20 and the date at y=54.
            _dashClockTime.SetBounds(4, 20, Math.Max(30, _dashClockCard.Width - 8), 31);
            _dashClockDate.SetBounds(4, 54, Math.Max(30, _dashClockCard.Width - 8), 24);
        }

        private void LayoutActionsCard()
        {
            if (_dashActionsCard == null)
            {
                return;
            }

            // The configure button fills the card apart from 1 px side margins and 3 px top and
            // bottom margins. The rounded region is reapplied because the size may have changed.
            int w = Math.Max(44, _dashActionsCard.Width - 2);

            if (_nativeConfigureButton != null && !_nativeConfigureButton.IsDisposed)
            {
                _nativeConfigureButton.SetBounds(1, 3, w, Math.Max(40, _dashActionsCard.Height - 6));
                ApplyRoundedRegion(_nativeConfigureButton, 8);
            }
        }

        /// <summary>
        /// Places eleven slots in row two from a table of baseline widths. It shrinks them when the
        /// row is narrow and hands out the extra space when it is wide.
        /// </summary>
        private void LayoutReservedNativeRow2()
        {
            if (_dashboardRow2 == null || _dashboardRow2.IsDisposed)
            {
                return;
            }

            int outer = 5;
            int gap = 4;
            int top = 3;
            int h = Math.Max(28, _dashboardRow2.Height - 6);

            // The baseline widths add up to 1238 px, and index i gives the width of slot i in the
            // control array below.
            int[] widths = new int[] { 64, 104, 72, 124, 138, 96, 148, 96, 134, 112, 150 };
            int baseTotal = 0;
            for (int wi = 0; wi < widths.Length; wi++)
            {
                baseTotal += widths[wi];
            }

            // The row width minus two outer margins and ten gaps, at least 480.
            int availableRow = Math.Max(480, _dashboardRow2.ClientSize.Width - outer * 2 - gap * (widths.Length - 1));
            if (availableRow < baseTotal)
            {
                // The shrink factor never goes below 0.68, and each width stays at least 42 px.
                // Example: 1000 px available gives 1000/1238 ≈ 0.808, so the first slot becomes
                // round(51.7)=52.
                double shrink = Math.Max(0.68, (double)availableRow / (double)baseTotal);
                for (int sx = 0; sx < widths.Length; sx++)
                {
                    widths[sx] = Math.Max(42, (int)Math.Round(widths[sx] * shrink));
                }
            }
            else
            {
                // Le reste horizontal est réparti entre les cinq premières cartes.
                int extra = availableRow - baseTotal;
                // The surplus is split in sixths: slots 0, 2 and 3 get one sixth each, slot 1 gets
                // two, and slot 4 gets the rest, rounding leftovers included. Example: extra 100
                // gives 16, 33, 16, 16 and 19.
                int audioExtra = extra / 6;
                int endExtra = (extra * 2) / 6;
                int speakerExtra = extra / 6;
                int band2Extra = extra / 6;
                int mode2Extra = extra - audioExtra - endExtra - speakerExtra - band2Extra;
                widths[0] += audioExtra;
                widths[1] += endExtra;
                widths[2] += speakerExtra;
                widths[3] += band2Extra;
                widths[4] += mode2Extra;
            }

            Control[] buttons = new Control[]
            {
                _nativeMenuButton,
                _nativePlayStopButton,
                _nativeMuteButton,           // bouton haut-parleur / mute
                _bar2VolumeCard,
                _bar2ScanPlayButton,
                _bar2ScanPauseButton,
                _bar2BandButton,
                _bar2ModeButton,
                _bar2BandwidthButton,
                _bar2GainButton,
                _bar2RecordCard              // enregistrer/lire + dossier
            };

            int x = outer;
            for (int i = 0; i < buttons.Length; i++)
            {
                Control c = buttons[i];
                if (c != null && !c.IsDisposed)
                {
                    try
                    {
                        c.SetBounds(x, top, widths[i], h);
                        c.Visible = true;
                        c.BringToFront();
                        ApplyRoundedRegion(c, 8);
                    }
                    catch
                    {
                    }
                }
                // x advances even for a missing or disposed control, so every later slot keeps its
                // position.
                x += widths[i] + gap;
            }

            if (_bar2RecordCard != null && !_bar2RecordCard.IsDisposed)
            {
                try
                {
                    int childGap = 3;
                    // The folder button takes 36% of the record card, at least 50 px; the record
                    // button takes the rest, at least 58 px. Example: a 150 px card gives a folder
                    // width of 54, a record width of 93, and the folder button at x=96 with width
                    // 54.
                    int folderW = Math.Max(50, (int)Math.Round(_bar2RecordCard.Width * 0.36));
                    int recordW = Math.Max(58, _bar2RecordCard.Width - folderW - childGap);
                    if (_bar2RecordButton != null)
                    {
                        _bar2RecordButton.SetBounds(0, 0, recordW, _bar2RecordCard.Height);
                    }
                    if (_bar2RecordFolderButton != null)
                    {
                        _bar2RecordFolderButton.SetBounds(recordW + childGap, 0, Math.Max(40, _bar2RecordCard.Width - recordW - childGap), _bar2RecordCard.Height);
                    }
                }
                catch
                {
                }
            }

            if (_bar2VolumeCard != null && !_bar2VolumeCard.IsDisposed &&
                _nativeVolumeControl != null && !_nativeVolumeControl.IsDisposed)
            {
                try
                {
                    // Insets the volume control 7 px on each side, 15 px at the top and 4 px at
                    // the bottom, using the volume card's size.
                    _nativeVolumeControl.SetBounds(7, 15, Math.Max(40, _bar2VolumeCard.Width - 14), Math.Max(20, _bar2VolumeCard.Height - 19));
                    _nativeVolumeControl.Visible = true;
                    _nativeVolumeControl.BringToFront();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Places a control at x, then moves the caller's x past it by the width plus the gap. A
        /// null or disposed control leaves x unchanged, while a failed SetBounds still advances it.
        /// </summary>
        private static void LayoutNativeControl(Control c, ref int x, int y, int width, int height, int gap)
        {
            if (c == null || c.IsDisposed)
            {
                return;
            }

            try
            {
                c.SetBounds(x, y, width, height);
                c.Visible = true;
            }
            catch
            {
            }
            x = x + width + gap;
        }

        /// <summary>
        /// Each call adds one to the tick counter. The clock, step, band and receiver text are
        /// refreshed only when the counter modulo 10 equals 1, so on the 1st, 11th, 21st call and
        /// so on. The time uses 24-hour HH:mm:ss and the date day/month/year.
        /// </summary>
        private void UpdateDashboardFrame1(double snr)
        {
            if (!_dashboardInitialized || _dashboardHost == null || _dashboardHost.IsDisposed)
            {
                return;
            }

            try
            {
                _dashboardClockTicks++;
                if (_dashboardClockTicks % 10 == 1)
                {
                    DateTime now = DateTime.Now;
                    _dashClockTime.Text = now.ToString("HH:mm:ss");
                    _dashClockDate.Text = now.ToString("dd/MM/yyyy");
                    UpdateDashboardStaticValues();
                    RefreshDashboardReceiver(false);
                }
            }
            catch
            {
            }

            // Runs on every call, outside the try, so it still runs when the throttled refresh
            // above fails.
            UpdateDashboardFrame2Values(false);
        }

        /// <summary>
        /// The step text comes from the StepSize value; null or zero shows "--". The frequency is
        /// read through reflection from a Frequency property, public or not, on the frequency
        /// control.
        /// </summary>
        private void UpdateDashboardStaticValues()
        {
            try
            {
                object sv = GetControlProperty("StepSize");
                int step = sv == null ? 0 : Convert.ToInt32(sv);
                _dashStep.Text = step > 0 ? "Pas : " + FormatHz(step) : "Pas : --";

                // If that read fails, freq stays 0, which GetDashboardBand maps to HF.
                long freq = 0;
                try
                {
                    PropertyInfo p = _frequencyControl == null ? null : _frequencyControl.GetType().GetProperty("Frequency", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                    if (p != null && p.CanRead)
                    {
                        freq = Convert.ToInt64(p.GetValue(_frequencyControl, null));
                    }
                }
                catch
                {
                }

                string band;
                string range;
                GetDashboardBand(freq, out band, out range);
                _dashBandValue.Text = band;
                _dashBandRange.Text = range;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Maps a frequency in Hz to a band label and range by plain thresholds. Anything under 30
        /// MHz, below 3 MHz included, is reported as HF. Example: 145000000 is at least 30 MHz and
        /// under 300 MHz, so it gives VHF.
        /// </summary>
        private static void GetDashboardBand(long hz, out string band, out string range)
        {
            if (hz < 30000000L)
            {
                band = "HF"; range = "3 – 30 MHz"; return;
            }
            if (hz < 300000000L)
            {
                band = "VHF"; range = "30 – 300 MHz"; return;
            }
            // The limit is a long literal because 3000000000 is larger than Int32 can hold.
            if (hz < 3000000000L)
            {
                band = "UHF"; range = "300 – 3000 MHz"; return;
            }
            band = "SHF"; range = "> 3 GHz";
        }

        /// <summary>
        /// Reads an instance field by name, public or not. It returns null for a null object, an
        /// unknown field name or any exception.
        /// </summary>
        private static object ReadReceiverField(object obj, string name)
        {
            if (obj == null)
            {
                return null;
            }

            try
            {
                FieldInfo f = obj.GetType().GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                return f == null ? null : f.GetValue(obj);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Joins maker and product with a space, trims them, and matches on a lowercase copy. Two
        /// specific model strings map to fixed names. A blank or generic name gets a default label,
        /// and anything else goes through CleanUsbName.
        /// </summary>
        internal static string ReceiverDisplayName(string maker, string product)
        {
            string raw = ((maker ?? string.Empty) + " " + (product ?? string.Empty)).Trim();
            string low = raw.ToLowerInvariant();

            if (low.Contains("blog") && low.Contains("v4"))
            {
                return "RTL-SDR Blog V4";
            }

            // A match on these words without "v5" does not return here; it falls through to the
            // generic-name check below.
            if (low.Contains("nooelec") || low.Contains("nesdr"))
            {
                if (low.Contains("v5"))
                {
                    return "Nooelec NESDR SMArt V5";
                }
            }

            // Example: a null maker and null product give an empty raw string, so the default
            // label is returned.
            if (string.IsNullOrWhiteSpace(raw) || IsGenericReceiverName(raw))
            {
                return "Clé RTL-SDR";
            }

            // Pour le matériel non identifié, on n'affiche plus le nom USB brut.
            // Le tableau de bord garde uniquement le nom utile à l'opérateur.
            return CleanUsbName(raw);
        }
    }
}
