/*
 * Builds the two rows of dashboard tiles for the panel and wires their buttons to scanner,
 * recording, DX and radio settings. The first row holds labeled cards for identity and logo,
 * frequency, S-meter, favorite and mode, a quick-button strip, band and clock. The second row
 * holds the native volume control, scan play and pause buttons, four drop-down selector buttons
 * and a recording tile. Each drop-down button owns a ContextMenuStrip whose items push values
 * through SetControlProperty and change the button text only when that call reports success. Two
 * fields, _bar2LastAppClosedMenu and _bar2LastAppCloseTick, are shared by the menus' Closed
 * handler and ToggleBar2Menu so that a click which dismissed a menu does not immediately reopen
 * it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Windows.Forms;
using SDRSharp.Common;
using SDRSharp.Radio;

namespace SDRSharp.TortaNix
{
    internal sealed partial class TortaNixPanel : UserControl
    {
/// <summary>
/// Creates every first-row card through CreateDashboardCard and fills it with labels holding
/// initial placeholder text such as "--:--:--" or "Pas : --"; the quick buttons of the fifth column
/// are delegated to CreateDashboardQuickButtons.
/// </summary>
private void CreateDashboardFrame1Cards()
        {
            _dashIdentityCard = CreateDashboardCard("NorvetecDashboardIdentity");
            _dashFrequencyCard = CreateDashboardCard("NorvetecDashboardFrequency");
            _dashMeterCard = CreateDashboardCard("NorvetecDashboardMeter");
            _dashFavoriteCard = CreateDashboardCard("NorvetecDashboardFavorite");
            _dashQuickCard = CreateDashboardCard("NorvetecDashboardQuick");
            _dashBandCard = CreateDashboardCard("NorvetecDashboardBand");
            _dashClockCard = CreateDashboardCard("NorvetecDashboardClock");
            _dashActionsCard = CreateDashboardCard("NorvetecDashboardActions");

            // Les cartes rapide et actions ne dessinent pas de cadre : elles restent
            // transparentes sur le fond de l'application.
            _dashQuickCard.Paint -= DrawDashboardCard;
            _dashQuickCard.BackColor = AppBackground;
            _dashActionsCard.Paint -= DrawDashboardCard;
            _dashActionsCard.BackColor = AppBackground;

            // Colonne 1 : logo. Si le fichier est absent, la carte reste lisible.
            _dashBrandPicture = new PictureBox();
            _dashBrandPicture.Name = "NorvetecDashboardBrandPicture";
            _dashBrandPicture.BackColor = Color.Transparent;
            _dashBrandPicture.SizeMode = PictureBoxSizeMode.Zoom;
            try
            {
                // The logo is looked up in the application base directory, not the current working
                // directory.
                var logoPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "norvetec_dashboard_logo.png");
                if (File.Exists(logoPath))
                {
                    // Image.FromFile keeps the file locked while the image lives, so a Bitmap copy
                    // is kept and the original is disposed; an unreadable or corrupt file falls
                    // into the empty catch and leaves the picture blank.
                    using (var tmp = Image.FromFile(logoPath))
                        _dashBrandPicture.Image = new Bitmap(tmp);
                }
            }
            catch { }
            _dashIdentityCard.Controls.Add(_dashBrandPicture);
            _dashBrandTitle = DashboardLabel("NORVETEC SDR", 10.8f, FontStyle.Bold, Color.White, ContentAlignment.MiddleLeft);
            _dashBrandVersion = DashboardLabel("Version 3.0", 7.8f, FontStyle.Bold, Cyan, ContentAlignment.MiddleLeft);
            _dashReceiver = DashboardLabel("● Clé RTL-SDR", 7.4f, FontStyle.Bold, Color.FromArgb(60, 230, 105), ContentAlignment.MiddleLeft);
            _dashIdentityCard.Controls.Add(_dashBrandTitle);
            _dashIdentityCard.Controls.Add(_dashBrandVersion);
            _dashIdentityCard.Controls.Add(_dashReceiver);

            // Colonne 2
            var freqHeader = DashboardLabel("FRÉQUENCE", 7.4f, FontStyle.Bold, Color.FromArgb(220, 235, 245), ContentAlignment.MiddleCenter);
            freqHeader.Name = "NorvetecDashboardFrequencyHeader";
            _dashFrequencyCard.Controls.Add(freqHeader);
            _dashStep = DashboardLabel("Pas : --", 7.6f, FontStyle.Bold, Cyan, ContentAlignment.MiddleCenter);
            _dashFrequencyCard.Controls.Add(_dashStep);

            // Colonne 3
            _topTitle = DashboardLabel("S-MÈTRE", 6.9f, FontStyle.Bold, Color.White, ContentAlignment.MiddleLeft);
            _topValue = DashboardLabel("S1   SNR 0.0 dB", 6.5f, FontStyle.Bold, Color.White, ContentAlignment.MiddleRight);
            _topMeter = new MeterBar();
            _topMeter.BackColor = PanelMidnight;
            _dashMeterCard.Controls.Add(_topMeter);
            _dashMeterCard.Controls.Add(_topValue);
            _dashMeterCard.Controls.Add(_topTitle);

            // Colonne 4
            _dashFavoriteHeader = DashboardLabel("FAVORI / MODE", 7.3f, FontStyle.Bold, Color.White, ContentAlignment.MiddleCenter);
            _favoriteInfoIcon = new CategoryIconControl();
            _favoriteInfoIcon.BackColor = PanelMidnight;
            _favoriteInfoName = DashboardLabel("Nouveau", 9.1f, FontStyle.Bold, Color.FromArgb(70, 235, 120), ContentAlignment.MiddleCenter);
            _favoriteInfoMode = DashboardLabel("NFM", 8.3f, FontStyle.Bold, Cyan, ContentAlignment.MiddleCenter);
            _dashFavoriteCard.Controls.Add(_favoriteInfoIcon);
            _dashFavoriteCard.Controls.Add(_favoriteInfoName);
            _dashFavoriteCard.Controls.Add(_favoriteInfoMode);
            _dashFavoriteCard.Controls.Add(_dashFavoriteHeader);

            // Column 5 comes from CreateDashboardQuickButtons, which adds its buttons to
            // _dashQuickCard and returns early if they already exist.
            CreateDashboardQuickButtons();

            // Colonne 6
            var bandHeader = DashboardLabel("BANDE", 7.2f, FontStyle.Bold, Color.White, ContentAlignment.MiddleCenter);
            _dashBandValue = DashboardLabel("UHF", 12.0f, FontStyle.Bold, Cyan, ContentAlignment.MiddleCenter);
            _dashBandRange = DashboardLabel("300 – 3000 MHz", 7.0f, FontStyle.Regular, Color.FromArgb(220, 230, 240), ContentAlignment.MiddleCenter);
            _dashBandCard.Controls.Add(_dashBandRange);
            _dashBandCard.Controls.Add(_dashBandValue);
            _dashBandCard.Controls.Add(bandHeader);

            // Colonne 8
            _dashClockTime = DashboardLabel("--:--:--", 10.2f, FontStyle.Bold, Color.White, ContentAlignment.MiddleCenter);
            _dashClockDate = DashboardLabel("--/--/----", 7.5f, FontStyle.Regular, Color.FromArgb(220, 230, 240), ContentAlignment.MiddleCenter);
            _dashClockCard.Controls.Add(_dashClockDate);
            _dashClockCard.Controls.Add(_dashClockTime);
        }
/// <summary>
/// Only _quickFav is tested by the guard, so the four buttons and their handlers are created
/// together once; a second call while it is alive adds nothing.
/// </summary>
private void CreateDashboardQuickButtons()
        {
            if (_quickFav != null && !_quickFav.IsDisposed) return;

            _quickFav = QuickButton("★\r\nFAV", FavColor);
            _quickCw = QuickButton("• – •\r\nDECO", Cyan);
            _quickTrad = QuickButton("▣\r\nTRAD", TradColor);
            _quickDx = QuickButton("⌁\r\nDX", DxColor);

            var actionButtons = new[] { _quickFav, _quickCw, _quickTrad, _quickDx };
            foreach (var b in actionButtons)
            {
                // Each button gets its own 7.6 pt bold Font built from the panel's font family;
                // the "\r\n" in the texts puts the symbol above the short label.
                b.Font = new Font(Font.FontFamily, 7.6F, FontStyle.Bold);
                b.TextAlign = ContentAlignment.MiddleCenter;
                _dashQuickCard.Controls.Add(b);
            }

            // Le clic droit sur DX ouvre le choix du niveau DX.
            var dxMenu = new ContextMenuStrip();
            var dxLight = new ToolStripMenuItem("DX léger");
            var dxNormal = new ToolStripMenuItem("DX normal");
            var dxStrong = new ToolStripMenuItem("DX fort");
            dxLight.Click += delegate { _dxLevel = 1; if (_dxAssist) ApplyDxProfile(); UpdateAuxStrips(); };
            dxNormal.Click += delegate { _dxLevel = 2; if (_dxAssist) ApplyDxProfile(); UpdateAuxStrips(); };
            dxStrong.Click += delegate { _dxLevel = 3; if (_dxAssist) ApplyDxProfile(); UpdateAuxStrips(); };
            dxMenu.Items.Add(dxLight);
            dxMenu.Items.Add(dxNormal);
            dxMenu.Items.Add(dxStrong);
            dxMenu.BackColor = Color.FromArgb(5, 21, 39);
            dxMenu.ForeColor = DxColor;
            dxMenu.ShowImageMargin = false;
            // Only the right button opens the menu, anchored at the button's top-right corner and
            // unfolding above and to the left; a left click goes to the Click handler instead.
            _quickDx.MouseUp += (sender, e) =>
            {
                if (e.Button == System.Windows.Forms.MouseButtons.Right)
                    dxMenu.Show(_quickDx, new Point(_quickDx.Width, 0), ToolStripDropDownDirection.AboveLeft);
            };

            // EnsureScannerForm can leave _scannerForm null, in which case nothing is added but
            // the favorite state is still reset and refreshed.
            _quickFav.Click += delegate
            {
                EnsureScannerForm();
                if (_scannerForm != null) _scannerForm.QuickAddCurrentFavorite();
                _lastQuickFavoriteState = -1;
                UpdateQuickFavoriteState();
            };
            _quickCw.Click += delegate { ToggleCwModeAndDecoder(); };
            // The strips are made sure to exist before UpdateAuxStrips redraws them with the new
            // visibility flag.
            _quickTrad.Click += delegate { _tradVisible = !_tradVisible; EnsureAuxStripsForDashboard(); UpdateAuxStrips(); };
            _quickDx.Click += delegate { if (!_dxAssist) EnableDxProfile(); else DisableDxProfile(); UpdateAuxStrips(); };
        }
/// <summary>
/// Requires _dashboardRow2 to exist; the check on _bar2ScanPlayButton makes any later call return
/// before anything is added twice.
/// </summary>
private void CreateDashboardFrame2Controls()
        {
            if (_dashboardRow2 == null || _dashboardRow2.IsDisposed) return;
            if (_bar2ScanPlayButton != null && !_bar2ScanPlayButton.IsDisposed) return;

            _dashboardRow2.Name = "NorvetecDashboardRow2";

            // Colonne 1 : volume. On récupère directement le contrôle natif SDR#.
            _bar2VolumeCard = new FlickerFreePanel();
            _bar2VolumeCard.Name = "NorvetecDashboardVolume";
            _bar2VolumeCard.BackColor = AppBackground;
            _bar2VolumeCard.Paint += DrawBar2VolumeCard;
            _dashboardRow2.Controls.Add(_bar2VolumeCard);
            // The native SDR# volume control is reparented into the tile; its color change sits in
            // its own try because the control may be null.
            MoveNativeControl(_nativeVolumeControl, _bar2VolumeCard);
            try { if (_nativeVolumeControl != null) _nativeVolumeControl.BackColor = AppBackground; } catch { }

            // Action buttons carry their kind string in Tag ("scanplay", "scanpause", "record",
            // "folder"), which is the only thing telling them apart when painted.
            _bar2ScanPlayButton = CreateBar2ActionButton("PLAY / SCAN", "scanplay");
            _bar2ScanPauseButton = CreateBar2ActionButton("PAUSE", "scanpause");
            _bar2BandButton = CreateBar2DropButton("BANDE", "VHF (30–300 MHz)");
            _bar2ModeButton = CreateBar2DropButton("MODE", "NFM");
            _bar2BandwidthButton = CreateBar2DropButton("BANDE PASSANTE", "-- kHz");
            _bar2GainButton = CreateBar2DropButton("GAIN", "RF source");

            // Colonne 7 : une seule tuile. Le gros bouton lance ou arrête l'enregistrement,
            // le petit bouton ouvre le dossier des enregistrements.
            _bar2RecordCard = new FlickerFreePanel();
            _bar2RecordCard.Name = "NorvetecRecordSplit";
            _bar2RecordCard.BackColor = AppBackground;
            _bar2RecordButton = CreateBar2ActionButton("REC", "record");
            // The folder button has no text; its "folder" kind is what identifies it.
            _bar2RecordFolderButton = CreateBar2ActionButton(string.Empty, "folder");
            _bar2RecordCard.Controls.Add(_bar2RecordButton);
            _bar2RecordCard.Controls.Add(_bar2RecordFolderButton);

            // The order of this array is the order in which the controls join
            // _dashboardRow2.Controls.
            foreach (var c in new Control[] { _bar2ScanPlayButton, _bar2ScanPauseButton, _bar2BandButton, _bar2ModeButton, _bar2BandwidthButton, _bar2GainButton, _bar2RecordCard })
                _dashboardRow2.Controls.Add(c);

            // One button both starts and stops: if the scanner is scanning it is stopped from the
            // panel, otherwise started from the dashboard; both scan buttons are invalidated so
            // they repaint after the change, and any exception is swallowed.
            _bar2ScanPlayButton.Click += delegate
            {
                try
                {
                    EnsureScannerForm();
                    if (_scannerForm != null && !_scannerForm.IsDisposed)
                    {
                        if (_scannerForm.IsScanning)
                            _scannerForm.StopFromPanel();
                        else
                            _scannerForm.StartFromDashboard();
                    }
                    _bar2ScanPlayButton.Invalidate();
                    _bar2ScanPauseButton.Invalidate();
                }
                catch { }
            };
            // Pause toggles the scanner's hold state and repaints only the pause button.
            _bar2ScanPauseButton.Click += delegate
            {
                try
                {
                    EnsureScannerForm();
                    if (_scannerForm != null && !_scannerForm.IsDisposed)
                        _scannerForm.ToggleHoldFromDashboard();
                    _bar2ScanPauseButton.Invalidate();
                }
                catch { }
            };

            // The four menus are built before the toggle handlers are attached; ToggleBar2Menu
            // returns without action if its menu is null.
            BuildBar2BandMenu();
            BuildBar2ModeMenu();
            BuildBar2BandwidthMenu();
            BuildBar2GainMenu();

            // Un deuxième clic sur le même bouton referme son menu.
            _bar2BandButton.Click += delegate { ToggleBar2Menu(_bar2BandButton, _bar2BandMenu); };
            _bar2ModeButton.Click += delegate { ToggleBar2Menu(_bar2ModeButton, _bar2ModeMenu); };
            _bar2BandwidthButton.Click += delegate { ToggleBar2Menu(_bar2BandwidthButton, _bar2BandwidthMenu); };
            _bar2GainButton.Click += delegate { ToggleBar2Menu(_bar2GainButton, _bar2GainMenu); };
            // The record tile splits into two targets: the large button toggles recording, the
            // small one opens the recording folder.
            _bar2RecordButton.Click += delegate { ToggleDashboardRecording(); };
            _bar2RecordFolderButton.Click += delegate { OpenRecordingFolder(); };

            // Called once every control exists so the buttons show current radio values instead of
            // their construction text.
            UpdateDashboardFrame2Values(true);
        }
        /// <summary>
        /// Flat, borderless, non-focusable button drawn by DrawBar2ActionButton, with Text as
        /// caption and Tag as kind.
        /// </summary>
        private Button CreateBar2ActionButton(string text, string kind)
        {
            var b = new Button();
            b.AutoSize = false;
            b.Text = text;
            b.Tag = kind;
            b.FlatStyle = FlatStyle.Flat;
            b.FlatAppearance.BorderSize = 0;
            b.UseVisualStyleBackColor = false;
            b.BackColor = AppBackground;
            b.ForeColor = Color.White;
            b.Font = new Font(Font.FontFamily, 7.6F, FontStyle.Bold);
            b.TabStop = false;
            b.Paint += DrawBar2ActionButton;
            return b;
        }
        /// <summary>
        /// Unlike action buttons, Text holds the current value and Tag the title; for example title
        /// "MODE" with value "NFM", and menu handlers later overwrite only Text.
        /// </summary>
        private Button CreateBar2DropButton(string title, string value)
        {
            var b = new Button();
            b.AutoSize = false;
            b.Text = value;
            b.Tag = title;
            b.FlatStyle = FlatStyle.Flat;
            b.FlatAppearance.BorderSize = 0;
            b.UseVisualStyleBackColor = false;
            b.BackColor = AppBackground;
            b.ForeColor = Color.White;
            b.Font = new Font(Font.FontFamily, 7.4F, FontStyle.Bold);
            b.TabStop = false;
            b.Paint += DrawBar2DropButton;
            return b;
        }
        /// <summary>
        /// Every menu gets its own Bar2MenuRenderer and font; the Opening handler restyles all
        /// items each time the menu opens, so items added after creation, such as the separator,
        /// share the same colors and padding.
        /// </summary>
        private ContextMenuStrip CreateBar2Menu()
        {
            var m = new ContextMenuStrip();
            m.BackColor = Color.FromArgb(4, 18, 35);
            m.ForeColor = Color.White;
            m.ShowImageMargin = false;
            m.ShowCheckMargin = false;
            m.Font = new Font(Font.FontFamily, 8.5F, FontStyle.Regular);
            m.Padding = new Padding(2);
            m.Renderer = new Bar2MenuRenderer();
            m.Opening += delegate
            {
                foreach (ToolStripItem item in m.Items)
                {
                    item.BackColor = Color.FromArgb(4, 18, 35);
                    item.ForeColor = Color.FromArgb(225, 240, 248);
                    item.Padding = new Padding(7, 3, 7, 3);
                }
            };
            // The Closed handler is what lets ToggleBar2Menu tell a dismiss-by-click apart from a
            // fresh request to open.
            m.Closed += (sender, e) =>
            {
                // Une fermeture par clic hors du menu est mémorisée : ce clic peut
                // être celui du bouton propriétaire.
                if (e.CloseReason == ToolStripDropDownCloseReason.AppClicked)
                {
                    _bar2LastAppClosedMenu = m;
                    _bar2LastAppCloseTick = Environment.TickCount;
                }
            };
            return m;
        }
        /// <summary>
        /// A null click handler is allowed and yields an inert item.
        /// </summary>
        private ToolStripMenuItem AddBar2MenuItem(ContextMenuStrip menu, string text, EventHandler click)
        {
            var item = new ToolStripMenuItem(text);
            item.BackColor = Color.FromArgb(4, 18, 35);
            item.ForeColor = Color.FromArgb(225, 240, 248);
            if (click != null) item.Click += click;
            menu.Items.Add(item);
            return item;
        }
        private void BuildBar2BandMenu()
        {
            _bar2BandMenu = CreateBar2Menu();
            // Each range is given as inclusive minimum and exclusive maximum in hertz; the UHF
            // bound needs a long literal because 3,000,000,000 exceeds int.MaxValue
            // (2,147,483,647).
            AddBar2MenuItem(_bar2BandMenu, "HF (0–30 MHz)", delegate { SelectDashboardBand("HF (0–30 MHz)", 0, 30000000); });
            AddBar2MenuItem(_bar2BandMenu, "VHF (30–300 MHz)", delegate { SelectDashboardBand("VHF (30–300 MHz)", 30000000, 300000000); });
            AddBar2MenuItem(_bar2BandMenu, "UHF (300–3000 MHz)", delegate { SelectDashboardBand("UHF (300–3000 MHz)", 300000000, 3000000000L); });
        }
        private void BuildBar2ModeMenu()
        {
            _bar2ModeMenu = CreateBar2Menu();
            // The mode names are passed unchanged as DetectorType values; each item captures its
            // own copy of the name.
            foreach (var mode in new[] { "NFM", "AM", "LSB", "USB", "WFM", "DSB", "CW", "RAW" })
            {
                var m = mode;
                AddBar2MenuItem(_bar2ModeMenu, m, delegate
                {
                    // The button text, DX profile and mode overlay are updated only when the
                    // property was set, so a refused mode leaves the display on the previous one.
                    if (SetControlProperty("DetectorType", m))
                    {
                        _bar2ModeButton.Text = m;
                        if (_dxAssist) ApplyDxProfile();
                        SyncModeButtonOverlay(m);
                    }
                });
            }
        }
        private void BuildBar2BandwidthMenu()
        {
            _bar2BandwidthMenu = CreateBar2Menu();
            // Widths are in hertz and each label is formatted once at build time; the same label
            // string becomes the button text after a successful set.
            foreach (var bw in new[] { 3000, 6000, 8000, 9000, 10000, 12500, 15000, 20000, 24000, 25000, 50000, 100000, 180000, 200000 })
            {
                var hz = bw;
                var label = FormatBandwidthForBar2(hz);
                AddBar2MenuItem(_bar2BandwidthMenu, label, delegate
                {
                    if (SetControlProperty("FilterBandwidth", hz)) _bar2BandwidthButton.Text = label;
                });
            }
        }
        private void BuildBar2GainMenu()
        {
            _bar2GainMenu = CreateBar2Menu();
            // Each gain preset moves the tuner gain TrackBar to a fraction of its range; if no
            // TrackBar is found or setting fails, the source settings open instead, and the label
            // is refreshed in every case.
            AddBar2MenuItem(_bar2GainMenu, "Gain RF maximum", delegate
            {
                if (!SetDashboardRtlTunerGainFraction(1.00)) OpenDashboardSourceSettings();
                UpdateDashboardGainText();
            });
            AddBar2MenuItem(_bar2GainMenu, "Gain RF 75 %", delegate
            {
                if (!SetDashboardRtlTunerGainFraction(0.75)) OpenDashboardSourceSettings();
                UpdateDashboardGainText();
            });
            AddBar2MenuItem(_bar2GainMenu, "Gain RF 50 %", delegate
            {
                if (!SetDashboardRtlTunerGainFraction(0.50)) OpenDashboardSourceSettings();
                UpdateDashboardGainText();
            });
            _bar2GainMenu.Items.Add(new ToolStripSeparator());
            AddBar2MenuItem(_bar2GainMenu, "Réglages source…", delegate { OpenDashboardSourceSettings(); });
        }
        /// <summary>
        /// Opens source settings by clicking the native configure button; if that field is not a
        /// Button, nothing happens.
        /// </summary>
        private void OpenDashboardSourceSettings()
        {
            try
            {
                var b = _nativeConfigureButton as Button;
                if (b != null) b.PerformClick();
            }
            catch { }
        }
        /// <summary>
        /// Searches the main form first, then every open form, returning the first control named
        /// tunerGainTrackBar that is a TrackBar, or null if none is found or a lookup throws.
        /// </summary>
        private TrackBar FindDashboardRtlTunerGainTrackBar()
        {
            // Le bouton « Gain » du dashboard agit sur le bargraphe de gain
            // du tuner, nommé tunerGainTrackBar.
            try
            {
                var main = _mainForm == null ? null : FindByName(_mainForm, "tunerGainTrackBar");
                var tb = main as TrackBar;
                if (tb != null) return tb;

                foreach (Form form in Application.OpenForms)
                {
                    var c = FindByName(form, "tunerGainTrackBar");
                    tb = c as TrackBar;
                    if (tb != null) return tb;
                }
            }
            catch { }
            return null;
        }
        /// <summary>
        /// Clamps the fraction to 0..1 and maps it linearly onto the TrackBar range; with Minimum 0
        /// and Maximum 28, 0.75 gives 21 and 0.5 gives 14, while a range of 29 at 0.5 gives
        /// Math.Round(14.5) = 14 because the default rounding goes to even.
        /// </summary>
        private bool SetDashboardRtlTunerGainFraction(double fraction)
        {
            try
            {
                var tb = FindDashboardRtlTunerGainTrackBar();
                if (tb == null) return false;
                if (fraction < 0) fraction = 0;
                if (fraction > 1) fraction = 1;
                int value = tb.Minimum + (int)Math.Round((tb.Maximum - tb.Minimum) * fraction);
                if (value < tb.Minimum) value = tb.Minimum;
                if (value > tb.Maximum) value = tb.Maximum;

                tb.Value = value;
                return true;
            }
            catch { return false; }
        }
        /// <summary>
        /// Derives the label from the TrackBar position: with Minimum 0 and Maximum 28, Value 21
        /// gives round(2100 / 28) = 75 and "RF 75 %", while Value 28 gives "RF MAX"; the Maximum
        /// &gt; Minimum test keeps the division from dividing by zero.
        /// </summary>
        private void UpdateDashboardGainText()
        {
            // Le libellé est purement indicatif.
            if (_bar2GainButton == null || _bar2GainButton.IsDisposed) return;
            try
            {
                var tb = FindDashboardRtlTunerGainTrackBar();
                if (tb != null && tb.Maximum > tb.Minimum)
                {
                    if (tb.Value >= tb.Maximum)
                    {
                        _bar2GainButton.Text = "RF MAX";
                    }
                    else
                    {
                        int pct = (int)Math.Round(((tb.Value - tb.Minimum) * 100.0) / (tb.Maximum - tb.Minimum));
                        _bar2GainButton.Text = "RF " + pct.ToString() + " %";
                    }
                }
                else if (string.IsNullOrWhiteSpace(_bar2GainButton.Text) ||
                         _bar2GainButton.Text == "Auto" || _bar2GainButton.Text == "Manuel")
                {
                    // Repli visible si aucun TrackBar n'est accessible.
                    _bar2GainButton.Text = "RF source";
                }
            }
            catch { }
        }
        /// <summary>
        /// Three cases: an open menu is closed; a menu just dismissed by a click outside it stays
        /// closed; otherwise it opens under its button.
        /// </summary>
        private void ToggleBar2Menu(Button owner, ContextMenuStrip menu)
        {
            if (owner == null || owner.IsDisposed || menu == null || menu.IsDisposed) return;
            try
            {
                // État ouvert : fermeture immédiate.
                if (menu.Visible)
                {
                    // Closing with AppClicked also runs the menu's Closed handler, which records
                    // this menu and tick, so a further click on the button within 450 ms is
                    // swallowed once.
                    menu.Close(ToolStripDropDownCloseReason.AppClicked);
                    return;
                }

                // Le menu vient d'être fermé par ce même clic sur le bouton :
                // on ne le rouvre pas.
                if (ReferenceEquals(_bar2LastAppClosedMenu, menu))
                {
                    // unchecked subtraction keeps the age correct across Environment.TickCount
                    // wrap-around; closed at tick 1000, a click at 1200 (age 200) is ignored while
                    // one at 1600 (age 600) reopens, and the record is cleared either way so it
                    // suppresses at most one click.
                    int age = unchecked(Environment.TickCount - _bar2LastAppCloseTick);
                    _bar2LastAppClosedMenu = null;
                    if (age >= 0 && age < 450) return;
                }

                // État fermé : ouverture propre.
                menu.Show(owner, new Point(0, owner.Height - 1), ToolStripDropDownDirection.BelowRight);
            }
            catch { }
        }
        /// <summary>
        /// The button text changes even when tuning fails; the current frequency is pulled into the
        /// band, so 145 MHz with HF chosen becomes 30,000,000 − 1000 = 29,999,000 Hz, the same
        /// frequency with UHF chosen becomes 300,000,000 Hz, and a frequency already inside the
        /// band is not touched.
        /// </summary>
        private void SelectDashboardBand(string label, long minHz, long maxHzExclusive)
        {
            if (_bar2BandButton != null) _bar2BandButton.Text = label;
            try
            {
                long currentHz = GetCurrentDashboardFrequencyHz();
                long target = currentHz;
                if (currentHz < minHz) target = minHz;
                else if (maxHzExclusive > 0 && currentHz >= maxHzExclusive) target = Math.Max(minHz, maxHzExclusive - 1000);
                if (target != currentHz) SetControlProperty("Frequency", target);
            }
            catch { }
        }
    }
}
