/*
 * Builds a floating quick-tools window with FAV, DECO, TRAD and DX buttons, and drives the host
 * receiver's demodulation settings by reading and writing named properties of _control through
 * reflection. GetControlProperty and SetControlProperty return null or false instead of throwing.
 * The CW and DX toggles use them to capture the current settings once, apply their own profile,
 * and write the captured values back when switched off. CW decoding also offers text export and a
 * 16-bit mono WAV recorder; the recorder's file, byte count and rate are shared with RecordCwAudio
 * under _cwAudioRecordSync. UpdateAuxStrips re-syncs button colours, labels and strip visibility
 * after each state change.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

namespace SDRSharp.TortaNix
{
    internal sealed partial class TortaNixPanel : UserControl
    {
        /// <summary>
        /// Creates the quick-tools window only once. It returns early when the main form or
        /// frequency control is unavailable, or when a live bar already exists, so repeated calls
        /// do nothing. Any exception during construction is swallowed.
        /// </summary>
        private void EnsureQuickControls()
        {
            if (_mainForm == null || _mainForm.IsDisposed || _frequencyControl == null)
                return;
            if (_quickBar != null && !_quickBar.IsDisposed)
                return;
            try
            {
                _quickWindow = new QuickToolsForm();
                _quickWindow.Name = "NorvetecQuickToolsWindow";
                _quickWindow.BackColor = AppBackground;
                _quickWindow.ClientSize = new Size(366, 31);
                _quickBar = new FlickerFreePanel();
                _quickBar.Name = "NorvetecQuickTools";
                _quickBar.Dock = DockStyle.Fill;
                _quickBar.BackColor = AppBackground;
                _quickFav = QuickButton("★ FAV", FavColor);
                _quickCw = QuickButton("••• DECO", Cyan);
                _quickTrad = QuickButton("▣ TRAD", TradColor);
                _quickDx = QuickButton("⌁ DX", DxColor);

                // Le bouton DX étant trop étroit, le réglage fin intégral
                // est porté par un menu contextuel rapide.
                ContextMenuStrip dxMenu = new ContextMenuStrip();
                ToolStripMenuItem m1 = new ToolStripMenuItem("DX léger");
                ToolStripMenuItem m2 = new ToolStripMenuItem("DX normal");
                ToolStripMenuItem m3 = new ToolStripMenuItem("DX fort");
                // Each item stores a level from 1 to 3. The profile is reapplied only while DX
                // assist is on, so picking a level while it is off just records it for the next
                // EnableDxProfile.
                m1.Click += delegate { _dxLevel = 1; if (_dxAssist) ApplyDxProfile(); UpdateAuxStrips(); };
                m2.Click += delegate { _dxLevel = 2; if (_dxAssist) ApplyDxProfile(); UpdateAuxStrips(); };
                m3.Click += delegate { _dxLevel = 3; if (_dxAssist) ApplyDxProfile(); UpdateAuxStrips(); };
                dxMenu.Items.Add(m1); dxMenu.Items.Add(m2); dxMenu.Items.Add(m3);
                dxMenu.BackColor = Color.FromArgb(5, 21, 39); dxMenu.ForeColor = DxColor;
                dxMenu.ShowImageMargin = false;
                foreach (ToolStripItem mi in dxMenu.Items)
                {
                    mi.BackColor = Color.FromArgb(5, 21, 39); mi.ForeColor = DxColor;
                    mi.Font = new Font(mi.Font.FontFamily, 9f, FontStyle.Bold);
                }
                // A right click opens the level menu anchored at the button's right edge and
                // growing up and to the left. Left clicks are handled by the Click delegate below.
                _quickDx.MouseUp += delegate(object sender, MouseEventArgs e)
                {
                    if (e.Button == MouseButtons.Right)
                        dxMenu.Show(_quickDx, new Point(_quickDx.Width, 0), ToolStripDropDownDirection.AboveLeft);
                };

                // QuickAddCurrentFavorite is called only if EnsureScannerForm left a scanner
                // window in _scannerForm.
                _quickFav.Click += delegate { EnsureScannerForm(); if (_scannerForm != null) _scannerForm.QuickAddCurrentFavorite(); };
                _quickCw.Click += delegate { ToggleCwModeAndDecoder(); };
                // TRAD only flips the flag; UpdateAuxStrips turns it into the strip's visibility
                // and the button's colour and label.
                _quickTrad.Click += delegate { _tradVisible = !_tradVisible; UpdateAuxStrips(); };
                _quickDx.Click += delegate
                {
                    // Clic simple : activation / désactivation du profil DX automatique.
                    if (!_dxAssist) EnableDxProfile(); else DisableDxProfile();
                    UpdateAuxStrips();
                };
                _quickBar.Controls.AddRange(new Control[] { _quickFav, _quickCw, _quickTrad, _quickDx });
                // While this label is null, UpdateActiveProfile returns without doing anything.
                _activeProfileLabel = null;
                _quickWindow.ClientSize = new Size(376, 31);
                int w = 84, gap = 10;
                Control[] quickButtons = new Control[] { _quickFav, _quickCw, _quickTrad, _quickDx };
                // Buttons are placed at a 94-pixel pitch (84 + 10), giving x = 0, 94, 188 and 282
                // at y = 2.
                for (int qi = 0; qi < quickButtons.Length; qi++) quickButtons[qi].Location = new Point(qi * (w + gap), 2);
                _quickWindow.Controls.Add(_quickBar);
                // Comme la vraie fenetre FavoriteScanner, la fenetre flottante
                // ne dépend pas du repère FFT : elle se place par coordonnées
                // d'écran et doit rester déplaçable n'importe où.
                if (_control != null) _control.SnapToGrid = false;
                // Showing the window with the main form as owner is tried first. If that throws,
                // an unowned Show is tried, and a second failure is ignored.
                try { _quickWindow.Show(_mainForm); }
                catch { try { _quickWindow.Show(); } catch { } }
                _quickWindow.BringToFront();
                EnsureAuxStripsForDashboard();
                // The TRAD strip starts hidden and is added straight to the main form. From then
                // on, UpdateAuxStrips sets its visibility from _tradVisible.
                _tradStrip = new Label();
                _tradStrip.Name = "NorvetecTradStrip";
                _tradStrip.Height = 26; _tradStrip.BackColor = Deep; _tradStrip.ForeColor = TradColor; _tradStrip.BorderStyle = BorderStyle.None;
                _tradStrip.TextAlign = ContentAlignment.MiddleLeft; _tradStrip.Padding = new Padding(8, 0, 4, 0);
                _tradStrip.Text = "TRAD  •  prêt — transcription/traduction locale à intégrer";
                _tradStrip.Visible = false;
                _tradStrip.Paint += delegate(object sender, PaintEventArgs e)
                {
                    // The border is drawn one pixel inside the bounds, and Math.Max keeps the
                    // rectangle size from going negative when the strip has zero width or height.
                    using (Pen pen = new Pen(TradColor, 1f)) e.Graphics.DrawRectangle(pen, 0, 0, Math.Max(0, _tradStrip.Width - 1), Math.Max(0, _tradStrip.Height - 1));
                };
                _mainForm.Controls.Add(_tradStrip);
                // Called last, so every control created above gets its initial colours, labels and
                // positions.
                UpdateAuxStrips(); PositionQuickControls();
            }
            catch { }
        }

        /// <summary>
        /// Looks up a public property by name on the runtime type of _control. It returns null when
        /// _control is null, the property is missing or has no getter, or the getter throws, so
        /// callers cannot tell a null value from an absent property.
        /// </summary>
        private object GetControlProperty(string name)
        {
            try { if (_control == null) return null; PropertyInfo p = _control.GetType().GetProperty(name); return p != null && p.CanRead ? p.GetValue(_control, null) : null; }
            catch { return null; }
        }

        /// <summary>
        /// Returns true only when the property exists, is writable, and the value converted by
        /// ConvertPropertyValue to the property's declared type was assigned without throwing.
        /// </summary>
        private bool SetControlProperty(string name, object value)
        {
            try
            {
                if (_control == null) return false;
                PropertyInfo p = _control.GetType().GetProperty(name);
                if (p == null || !p.CanWrite) return false;
                p.SetValue(_control, ConvertPropertyValue(p.PropertyType, value), null);
                return true;
            }
            catch { return false; }
        }

        /// <summary>
        /// Returns the upper-cased detector name, or an empty string when it can't be read. Callers
        /// compare it with literals such as "CW", "USB" or "AM".
        /// </summary>
        private string CurrentDetectorName()
        {
            object dv = GetControlProperty("DetectorType");
            return dv == null ? string.Empty : Convert.ToString(dv).ToUpperInvariant();
        }

        private void ToggleCwModeAndDecoder()
        {
            try
            {
                if (!_cwVisible)
                {
                    // The current settings are captured before the listening profile overwrites
                    // them, so closing DECO can put them back.
                    CaptureCwProfile();
                    _cwVisible = true;
                    // On every opening, the decoder session counter is bumped and both text
                    // buffers are emptied, with the open time taken in UTC ticks.
                    _cwOpenedTicks = DateTime.UtcNow.Ticks;
                    _cwMissingReported = false;
                    _cwDecoderSession++;
                    _cwDecoded.Length = 0; _cwCurrentWord.Length = 0;
                    EnsureAuxStripsForDashboard();
                    ApplyCwListeningProfile();
                    // The profile is queued once more through BeginInvoke, so it runs again after
                    // pending UI messages. That second run is skipped if DECO was closed first.
                    try { if (_mainForm != null && !_mainForm.IsDisposed) _mainForm.BeginInvoke((MethodInvoker)delegate { if (_cwVisible) ApplyCwListeningProfile(); }); } catch { }
                    UpdateAuxStrips();
                    _fldigiActive = false;
                    // The status shows either the waiting message or the input failure text,
                    // depending on whether CwInputFailure is empty.
                    PostCwStatus(string.IsNullOrEmpty(CwInputFailure) ? "DECO : attente du signal IQ • HF 0.5.5" : "ERREUR CW : " + CwInputFailure);
                }
                else
                {
                    // The flag is cleared before restoring, so a queued BeginInvoke callback no
                    // longer reapplies the CW profile.
                    _cwVisible = false;
                    RestoreCwProfile();
                    UpdateAuxStrips();
                }
            }
            catch { }
        }

        // Profil recommandé pour la réception CW : émission miroir audio sous
        // typique 500 à 700 Hz ; on remet toujours le profil initial en sortie.
        private void CaptureCwProfile()
        {
            // This guard matters because, without it, a second capture before a restore would save
            // the CW profile itself as the "original" settings.
            if (_cwProfileCaptured) return;
            _cwSavedDetectorType = GetControlProperty("DetectorType");
            _cwSavedBandwidth = GetControlProperty("FilterBandwidth");
            _cwSavedShift = GetControlProperty("CWShift");
            _cwSavedSquelchEnabled = GetControlProperty("SquelchEnabled");
            _cwProfileCaptured = true;
        }

        /// <summary>
        /// Fixed values are used: CW detector, 500 Hz bandwidth, 700 Hz shift, squelch off. A write
        /// that fails just returns false and is not reported.
        /// </summary>
        private void ApplyCwListeningProfile()
        {
            _cwDecodeInputMode = "CW";
            SetControlProperty("DetectorType", "CW");
            SetControlProperty("FilterBandwidth", 500);
            SetControlProperty("CWShift", 700);
            SetControlProperty("SquelchEnabled", false);
        }

        private void RestoreCwProfile()
        {
            // Only properties that were read successfully (non-null) are written back. The capture
            // is then cleared so the next opening captures afresh.
            if (!_cwProfileCaptured) return;
            try { if (_cwSavedDetectorType != null) SetControlProperty("DetectorType", _cwSavedDetectorType); } catch { }
            try { if (_cwSavedBandwidth != null) SetControlProperty("FilterBandwidth", _cwSavedBandwidth); } catch { }
            try { if (_cwSavedShift != null) SetControlProperty("CWShift", _cwSavedShift); } catch { }
            try { if (_cwSavedSquelchEnabled != null) SetControlProperty("SquelchEnabled", _cwSavedSquelchEnabled); } catch { }
            _cwProfileCaptured = false;
            _cwSavedDetectorType = _cwSavedBandwidth = _cwSavedShift = _cwSavedSquelchEnabled = null;
        }

        // Correspondances Q/SOTA usuelles du trafic amateur francophone.
        private static string CwFrenchMeaning(string word)
        {
            // The word is trimmed and upper-cased before lookup, so " qsl " matches "QSL". Null,
            // empty and unknown words all give an empty string.
            if (string.IsNullOrEmpty(word)) return string.Empty;
            switch (word.Trim().ToUpperInvariant())
            {
                case "CQ": return "APPEL GENERAL"; case "SOS": return "DETRESSE"; case "73": return "SALUTATIONS";
                case "88": return "AMITIES"; case "QTH": return "POSITION / LIEU"; case "QRZ": return "QUI M APPELLE ?";
                case "QSL": return "RECU / CONFIRME"; case "QRM": return "BROUILLAGE"; case "QRN": return "PARASITES";
                case "QSY": return "CHANGEZ DE FREQUENCE"; case "QRT": return "ARRET DES EMISSIONS";
                case "AR": return "FIN DU MESSAGE"; case "SK": return "FIN DU CONTACT"; case "BT": return "SEPARATION";
                case "DE": return "DE / ICI"; case "PSE": return "S IL VOUS PLAIT"; case "TU": return "MERCI";
                case "TNX": return "MERCI"; case "GM": return "BONJOUR"; case "GA": return "BON APRES-MIDI";
                case "GE": return "BONSOIR"; case "WX": return "METEO"; case "RST": return "RAPPORT SIGNAL";
                case "ANT": return "ANTENNE"; case "RIG": return "STATION / EMETTEUR"; case "NAME": return "NOM";
                case "HR": return "ICI"; case "AGN": return "ENCORE / REPETEZ"; case "FER": return "POUR";
                case "ES": return "ET"; case "OM": return "OPERATEUR RADIO"; case "YL": return "OPERATRICE RADIO";
                default: return string.Empty;
            }
        }

        private void CaptureDxSettings()
        {
            // A bandwidth or filter order that can't be read is stored as 0, which
            // DisableDxProfile treats as "leave unchanged".
            if (_dxSettingsCaptured) return;
            object bw = GetControlProperty("FilterBandwidth");
            object ord = GetControlProperty("FilterOrder");
            _dxSavedBandwidth = bw == null ? 0 : Convert.ToInt32(bw);
            _dxSavedOrder = ord == null ? 0 : Convert.ToInt32(ord);
            _dxSavedFilterType = GetControlProperty("FilterType");
            _dxSettingsCaptured = true;
        }

        private void EnableDxProfile()
        {
            // Settings are captured before the flag is set, because ApplyDxProfile does nothing
            // unless _dxAssist is true.
            CaptureDxSettings();
            _dxAssist = true;
            ApplyDxProfile();
        }

        private void DisableDxProfile()
        {
            _dxAssist = false;
            if (_dxSettingsCaptured)
            {
                // Saved values of zero are skipped, and so is a null filter type. Whatever SDR#
                // holds for those settings stays in place.
                if (_dxSavedBandwidth > 0) SetControlProperty("FilterBandwidth", _dxSavedBandwidth);
                if (_dxSavedOrder > 0) SetControlProperty("FilterOrder", _dxSavedOrder);
                if (_dxSavedFilterType != null) SetControlProperty("FilterType", _dxSavedFilterType);
            }
            // Le bouton DX ne l'ayant pas mémorisé, il peut reprendre les
            // réglages courants SDR# après fermeture.
            _dxSettingsCaptured = false;
        }

        // Réglage automatique SDR# selon le mode et le niveau choisi.
        // Le niveau peut être changé même sans réactiver le profil.
        private void ApplyDxProfile()
        {
            if (!_dxAssist) return;
            string det = CurrentDetectorName();
            int bw = 0;
            // Example: detector "USB" at level 3 gives 1800 Hz, at level 1 gives 2600 Hz, and at
            // level 2 or any other value gives 2200 Hz. Detectors other than CW, USB, LSB, AM and
            // NFM leave the bandwidth untouched.
            if (det == "CW") bw = _dxLevel == 1 ? 900 : (_dxLevel == 3 ? 400 : 600);
            else if (det == "USB" || det == "LSB") bw = _dxLevel == 1 ? 2600 : (_dxLevel == 3 ? 1800 : 2200);
            else if (det == "AM") bw = _dxLevel == 1 ? 7000 : (_dxLevel == 3 ? 4500 : 5500);
            else if (det == "NFM") bw = _dxLevel == 1 ? 9000 : (_dxLevel == 3 ? 6000 : 7500);
            if (bw > 0) SetControlProperty("FilterBandwidth", bw);
            object ord = GetControlProperty("FilterOrder");
            if (ord != null)
            {
                int current = Convert.ToInt32(ord);
                int wanted = _dxLevel == 1 ? 800 : (_dxLevel == 3 ? 1400 : 1000);
                // The filter order is only ever raised. A current order of 1200 stays at 1200 at
                // level 2 (wanted 1000), but becomes 1400 at level 3.
                if (current < wanted) SetControlProperty("FilterOrder", wanted);
            }
            // Le B4 est le FFT le plus utile pour sortir un CW fort du bruit.
            PropertyInfo prop = _control == null ? null : _control.GetType().GetProperty("FilterType");
            // Only a writable enum-typed FilterType is touched. Each candidate name is parsed
            // case-insensitively with hyphens removed; the first one that parses and sets ends the
            // loop. If none match, the filter type is left as it was.
            if (prop != null && prop.CanWrite && prop.PropertyType.IsEnum)
            {
                string[] names = new string[] { "BlackmanHarris4", "BlackmanHarris", "Blackman-Harris 4" };
                foreach (string n in names)
                {
                    try { object val = Enum.Parse(prop.PropertyType, n.Replace("-", ""), true); prop.SetValue(_control, val, null); break; }
                    catch { }
                }
            }
        }

        private void UpdateActiveProfile()
        {
            // Does nothing while _activeProfileLabel is null or there is no control to read from.
            if (_activeProfileLabel == null || _control == null) return;
            try
            {
                string det = CurrentDetectorName();
                object bwObj = GetControlProperty("FilterBandwidth");
                object stepObj = GetControlProperty("StepSize");
                int bw = bwObj == null ? 0 : Convert.ToInt32(bwObj);
                int step = stepObj == null ? 0 : Convert.ToInt32(stepObj);
                // Levels 1 and 3 have their own labels, and any other level is shown as NORMAL.
                string dx = _dxAssist ? " · DX " + (_dxLevel == 1 ? "LÉGER" : (_dxLevel == 3 ? "FORT" : "NORMAL")) : string.Empty;
                string fav = string.Empty;
                // EnsureScannerForm runs on every refresh just to read the current favourite's
                // name. A failure leaves the name empty.
                try { EnsureScannerForm(); fav = _scannerForm == null ? string.Empty : _scannerForm.CurrentFavoriteName(); } catch { }
                // Example: no favourite, detector USB, step 100, bandwidth 2200 and DX level 3
                // give "USB · PAS 100 Hz · BW 2.2 kHz · DX FORT".
                _activeProfileLabel.Text = (string.IsNullOrEmpty(fav) ? string.Empty : fav + " · ") + det + " · PAS " + FormatHz(step) + " · BW " + FormatHz(bw) + dx;
            }
            catch { }
        }

        private static string FormatHz(int hz)
        {
            // Whole kilohertz drop the decimals, so 5000 becomes "5 kHz" and 12500 becomes "12.5
            // kHz". The decimal separator follows the current culture, and values below 1000,
            // including 0, stay in Hz.
            if (hz >= 1000) { double k = hz / 1000.0; return k.ToString(Math.Abs(k - Math.Round(k)) < 0.0001 ? "0" : "0.###") + " kHz"; }
            return hz + " Hz";
        }

        private void EnsureCwActionButtons()
        {
            // The CW action panel is built once and starts hidden; UpdateAuxStrips then shows it
            // together with DECO.
            if (_mainForm == null || _mainForm.IsDisposed) return;
            if (_cwActionsPanel != null && !_cwActionsPanel.IsDisposed) return;
            try
            {
                _cwActionsPanel = new Panel();
                _cwActionsPanel.Name = "NorvetecCwActions";
                _cwActionsPanel.BackColor = Color.FromArgb(3, 23, 40);
                _cwActionsPanel.Visible = false;
                _cwClearButton = CreateCwActionButton("Effacer");
                _cwSaveTextButton = CreateCwActionButton("Enregistrer le texte");
                _cwRecordAudioButton = CreateCwActionButton("Enregistrer l’audio");
                _cwActionsPanel.Controls.Add(_cwClearButton);
                _cwActionsPanel.Controls.Add(_cwSaveTextButton);
                _cwActionsPanel.Controls.Add(_cwRecordAudioButton);
                EnsureCwFrame();
                // EnsureCwFrame runs first so that _cwFrame exists before the panel is added into
                // it.
                _cwFrame.Controls.Add(_cwActionsPanel);
                // Clear empties both the decoded text and the word being assembled, then resets
                // the strip to its ready text.
                _cwClearButton.Click += delegate { _cwDecoded.Length = 0; _cwCurrentWord.Length = 0; if (_cwStrip != null && !_cwStrip.IsDisposed) _cwStrip.Text = "CW  •  prêt — moteur HF exact IQ"; };
                _cwSaveTextButton.Click += delegate { SaveCwText(); };
                _cwRecordAudioButton.Click += delegate { ToggleCwAudioRecording(); };
            }
            catch { }
        }

        private Button CreateCwActionButton(string text)
        {
            return new Button { Text = text, FlatStyle = FlatStyle.Flat, FlatAppearance = { BorderSize = 1, BorderColor = Cyan, MouseOverBackColor = ButtonHover, MouseDownBackColor = ButtonDown }, BackColor = ButtonBlue, ForeColor = Color.White, Font = new Font(Font.FontFamily, 8f, FontStyle.Bold), TabStop = false };
        }

        /// <summary>
        /// The export is a decoded-text section, a blank line, then a diagnostic section holding
        /// the display line and the probe report, with CRLF line breaks. A null decoded string
        /// becomes empty.
        /// </summary>
        internal static string BuildCwExport(string decoded, string diagnostic, string display)
        {
            return "TEXTE MORSE\r\n" + (decoded ?? string.Empty) + "\r\n\r\nDIAGNOSTIC CW R73\r\nAffichage: " + display + "\r\n" + diagnostic;
        }

        private void SaveCwText()
        {
            try
            {
                using (SaveFileDialog dialog = new SaveFileDialog())
                {
                    dialog.Title = "Enregistrer le texte Morse";
                    dialog.Filter = "Texte UTF-8 (*.txt)|*.txt";
                    dialog.DefaultExt = "txt";
                    dialog.FileName = "NORVETEC_CW_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".txt";
                    if (dialog.ShowDialog(_mainForm) != DialogResult.OK) return;
                    // The text view is refreshed before export, and the diagnostic is built from
                    // the control's Frequency and current detector.
                    RefreshCwTextView();
                    string diag = CwProbe.Report(Convert.ToString(GetControlProperty("Frequency")), CurrentDetectorName());
                    string display = _cwStrip == null ? "absent" : "Visible=" + _cwStrip.Visible + "; Bounds=" + _cwStrip.Bounds +
                        "; TextLength=" + _cwStrip.TextLength + "; Parent=" + (_cwStrip.Parent == null ? "aucun" : _cwStrip.Parent.Name);
                    string content = BuildCwExport(_cwDecoded.ToString(), diag, display);
                    // UTF8Encoding(true) writes a byte order mark at the start of the file. Any
                    // failure from the dialog onward is caught and reported as a status message.
                    System.IO.File.WriteAllText(dialog.FileName, content, new UTF8Encoding(true));
                    PostCwStatus("texte CW enregistré");
                }
            }
            catch { PostCwStatus("enregistrement texte impossible"); }
        }

        private void ToggleCwAudioRecording()
        {
            // A second press stops the running recording. Cancelling the dialog leaves recording
            // off.
            if (_cwAudioRecording) { StopCwAudioRecording(); return; }
            try
            {
                using (SaveFileDialog dialog = new SaveFileDialog())
                {
                dialog.Title = "Enregistrer l'audio CW";
                dialog.Filter = "Audio WAV (*.wav)|*.wav";
                dialog.DefaultExt = "wav";
                dialog.FileName = "NORVETEC_CW_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".wav";
                if (dialog.ShowDialog(_mainForm) != DialogResult.OK) return;
                lock (_cwAudioRecordSync)
                {
                    // Forty-four zero bytes reserve space for the WAV header, which
                    // StopCwAudioRecording fills in once the data length is known. The rate
                    // defaults to 48000 until the first buffer arrives.
                    _cwAudioFile = new System.IO.FileStream(dialog.FileName, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite, System.IO.FileShare.Read);
                    _cwAudioFile.Write(new byte[44], 0, 44);
                    _cwAudioDataBytes = 0L; _cwAudioSampleRate = 48000; _cwAudioRecording = true;
                }
                if (_cwRecordAudioButton != null) _cwRecordAudioButton.Text = "STOP AUDIO";
                PostCwStatus("enregistrement audio CW en cours");
            }
            }
            catch { StopCwAudioRecording(); PostCwStatus("enregistrement audio impossible"); }
        }

        private void StopCwAudioRecording()
        {
            // Holding the lock means RecordCwAudio cannot write while the header is being written
            // and the file closed.
            lock (_cwAudioRecordSync)
            {
                try
                {
                    if (_cwAudioFile != null)
                    {
                        // Example: at 48000 Hz the header gets a byte rate of 96000 and a block
                        // align of 2, since samples are 16-bit mono. The rate never goes below
                        // 8000.
                        long dataLength = _cwAudioDataBytes; int rate = Math.Max(8000, _cwAudioSampleRate);
                        _cwAudioFile.Flush(); _cwAudioFile.Position = 0L;
                        // The writer is created with leaveOpen set to true, so disposing it does
                        // not close the stream before the explicit Dispose below.
                        using (System.IO.BinaryWriter w = new System.IO.BinaryWriter(_cwAudioFile, Encoding.ASCII, true))
                        {
                            // The RIFF size is 36 plus the data length, and both sizes are clamped
                            // to int.MaxValue. The fields are PCM format 1, one channel, the rate,
                            // the byte rate, block align 2 and 16 bits per sample.
                            w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write((int)Math.Min(int.MaxValue, 36L + dataLength));
                            w.Write(Encoding.ASCII.GetBytes("WAVE")); w.Write(Encoding.ASCII.GetBytes("fmt ")); w.Write(16);
                            w.Write((short)1); w.Write((short)1); w.Write(rate); w.Write(rate * 2); w.Write((short)2); w.Write((short)16);
                            w.Write(Encoding.ASCII.GetBytes("data")); w.Write((int)Math.Min(int.MaxValue, dataLength));
                        }
                        _cwAudioFile.Dispose();
                    }
                }
                catch { try { if (_cwAudioFile != null) _cwAudioFile.Dispose(); } catch { } }
                // State is reset even when writing the header failed, so a new recording can
                // always be started.
                _cwAudioFile = null; _cwAudioDataBytes = 0L; _cwAudioRecording = false;
            }
            // The button label is restored outside the lock, and only if the button still exists
            // and isn't disposed.
            try { if (_cwRecordAudioButton != null && !_cwRecordAudioButton.IsDisposed) _cwRecordAudioButton.Text = "Enregistrer l’audio"; } catch { }
        }

        internal unsafe void RecordCwAudio(float* audioBuffer, int length, double sampleRate)
        {
            // A cheap check is made without the lock, and it is repeated under the lock in case
            // StopCwAudioRecording ran in between.
            if (!_cwAudioRecording || audioBuffer == null || length <= 0) return;
            lock (_cwAudioRecordSync)
            {
                if (!_cwAudioRecording || _cwAudioFile == null) return;
                try
                {
                    // The rate is rounded and clamped to 8000–192000 on every buffer. Only the
                    // last buffer's rate ends up in the header.
                    _cwAudioSampleRate = (int)Math.Max(8000.0, Math.Min(192000.0, Math.Round(sampleRate)));
                    byte[] samples = new byte[length * 2]; int source = 0, target = 0;
                    while (source < length)
                    {
                        // Samples are clipped to ±1, scaled by 32767 and stored little-endian.
                        // Example: 0.5 becomes 16384, written as 0x00 0x40, and −1 becomes −32767,
                        // written as 0x01 0x80.
                        float value = audioBuffer[source]; if (value > 1f) value = 1f; else if (value < -1f) value = -1f;
                        short pcm = (short)Math.Round(value * 32767f);
                        samples[target] = (byte)(pcm & 0xFF); samples[target + 1] = (byte)((pcm >> 8) & 0xFF);
                        source++; target += 2;
                    }
                    // The running byte count becomes the data size that StopCwAudioRecording
                    // writes into the header. Write errors are ignored, and that buffer is
                    // dropped.
                    _cwAudioFile.Write(samples, 0, samples.Length); _cwAudioDataBytes += samples.Length;
                }
                catch { }
            }
        }

        // Met à jour couleurs, libellés et visibilité des boutons et bandeaux
        // créés par le plugin.
        private void UpdateAuxStrips()
        {
            try
            {
                if (_quickCw != null)
                {
                    _quickCw.BackColor = _cwVisible ? Color.FromArgb(8, 55, 70) : Deep;
                    _quickCw.ForeColor = Cyan;
                    _quickCw.FlatAppearance.BorderColor = Cyan;
                    // Once the dashboard is initialized, each quick button gets a two-line label
                    // with the symbol above the name. Before that, the label stays on a single
                    // line.
                    _quickCw.Text = _dashboardInitialized ? (_cwVisible ? "• – •\r\nDECO ON" : "• – •\r\nDECO") : (_cwVisible ? "• – • DECO ON" : "• – • DECO");
                }
                if (_quickTrad != null)
                {
                    _quickTrad.BackColor = _tradVisible ? Color.FromArgb(48, 24, 60) : Deep;
                    _quickTrad.ForeColor = TradColor;
                    _quickTrad.FlatAppearance.BorderColor = Cyan;
                    _quickTrad.Text = _dashboardInitialized ? (_tradVisible ? "▣\r\nTRAD ON" : "▣\r\nTRAD") : (_tradVisible ? "▣ TRAD ON" : "▣ TRAD");
                }
                if (_quickDx != null)
                {
                    _quickDx.BackColor = _dxAssist ? Color.FromArgb(62, 44, 14) : Deep;
                    _quickDx.ForeColor = DxColor;
                    _quickDx.FlatAppearance.BorderColor = Cyan;
                    _quickDx.Text = _dashboardInitialized ? (_dxAssist ? "⌁\r\nDX ON" : "⌁\r\nDX") : (_dxAssist ? "⌁ DX ON" : "⌁ DX");
                }
                if (_quickFav != null) { _quickFav.ForeColor = FavColor; _quickFav.FlatAppearance.BorderColor = Cyan; }
                // The CW frame, strip and action panel all follow _cwVisible, so they appear and
                // disappear together.
                if (_cwFrame != null) _cwFrame.Visible = _cwVisible;
                if (_cwStrip != null) { _cwStrip.Visible = _cwVisible; _cwStrip.ForeColor = Color.FromArgb(98, 232, 137); _cwStrip.Invalidate(); }
                if (_cwActionsPanel != null) _cwActionsPanel.Visible = _cwVisible;
                // Les actions vivent désormais dans le cadre DECO complet.
                if (_tradStrip != null) { _tradStrip.Visible = _tradVisible; _tradStrip.ForeColor = TradColor; _tradStrip.Invalidate(); }
                // The profile label and window position are refreshed last, after all the flags
                // have been reflected.
                UpdateActiveProfile(); PositionQuickControls();
            }
            catch { }
        }
    }
}
