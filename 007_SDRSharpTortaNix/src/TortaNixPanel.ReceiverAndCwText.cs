/*
 * Identifies the attached RTL-SDR receiver and shows that identity on the dashboard and in the
 * main window title. It reads the host's frontend controller by reflection, queries librtlsdr, and
 * falls back to WMI. The receiver label is reduced to a kind, which picks a sampling mode for the
 * tuned frequency. That mode is applied through a reflected property or the host's sampling-mode
 * combo box. The rest covers static paint handlers for dashboard surfaces, moving native host
 * controls off the dashboard before it is disposed, favorites theming, lazy scanner-form creation,
 * and a decoded CW text buffer that accepts tokens from any thread. Almost every entry point
 * swallows exceptions, so a failure leaves fallback text in place instead of reaching the host UI.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using SDRSharp.Common;
using SDRSharp.Radio;

namespace SDRSharp.TortaNix
{
    internal sealed partial class TortaNixPanel : UserControl
    {
        /// <summary>
        /// Updates the dashboard receiver label. For an RTL frontend it probes again only when
        /// forceProbe is set, the device object or native handle differs from the cached
        /// _receiverIdentityDevice/_receiverIdentityHandle, or the text is empty. Repeated
        /// refreshes therefore do not repeat native USB queries.
        /// </summary>
        private void RefreshDashboardReceiver(bool forceProbe)
        {
            // Both the label and the main form are needed; without them it returns and leaves all
            // cached state untouched.
            if ((object)_dashReceiver == null || (object)_mainForm == null) return;
            try
            {
                // The frontend is read from a private field by name, and its type's full name is
                // the only signal used to detect an RTL frontend.
                object fe = ReadReceiverField(_mainForm, "_frontendController");
                string feType = fe == null ? string.Empty : fe.GetType().FullName;
                // A case-insensitive match on either substring marks the frontend as RTL. A null
                // controller gives an empty name and takes the non-RTL branch.
                bool isRtl = feType.IndexOf("RTLSDR", StringComparison.OrdinalIgnoreCase) >= 0 ||
                             feType.IndexOf("R820T", StringComparison.OrdinalIgnoreCase) >= 0;
                if (!isRtl)
                {
                    // Clearing the cached identity means a later RTL frontend that exposes a
                    // device object compares as changed and gets probed.
                    _receiverIdentityDevice = null;
                    _receiverIdentityHandle = IntPtr.Zero;
                    ComboBox src = FindByName(_mainForm, "iqSourceComboBox") as ComboBox;
                    string raw = src == null ? string.Empty : (src.Text ?? string.Empty).Trim();
                    // Example: combo text "RTL-SDR (USB)" gives the generic RTL label, empty text
                    // gives "Source radio", and any other text is shown unchanged.
                    _dashboardReceiverText = raw.IndexOf("RTL", StringComparison.OrdinalIgnoreCase) >= 0
                        ? "Clé RTL-SDR"
                        : (string.IsNullOrEmpty(raw) ? "Source radio" : raw);
                }
                else
                {
                    // The device comes from a "Device" property or a private "_rtlDevice" field,
                    // and the handle from its "_dev" field. Any value that is not an IntPtr counts
                    // as IntPtr.Zero.
                    object radioDevice = TryGetObjectProperty(fe, "Device") ?? ReadReceiverField(fe, "_rtlDevice");
                    object rawHandle = ReadReceiverField(radioDevice, "_dev");
                    IntPtr handleForIdentity = rawHandle is IntPtr ? (IntPtr)rawHandle : IntPtr.Zero;
                    if (forceProbe || !object.ReferenceEquals(radioDevice, _receiverIdentityDevice) || handleForIdentity != _receiverIdentityHandle || string.IsNullOrEmpty(_dashboardReceiverText))
                    {
                        _receiverIdentityDevice = radioDevice; _receiverIdentityHandle = handleForIdentity;
                        // A baseline label is set first, so each later step overrides it only when
                        // it finds something: first the device Name, then the USB strings.
                        _dashboardReceiverText = "Clé RTL-SDR";
                        string candidate = Convert.ToString(TryGetObjectProperty(radioDevice, "Name"));
                        if (!string.IsNullOrWhiteSpace(candidate)) _dashboardReceiverText = ReceiverDisplayName(string.Empty, candidate);
                        if (handleForIdentity != IntPtr.Zero)
                        {
                            try
                            {
                                StringBuilder manufact = new StringBuilder(256);
                                StringBuilder product = new StringBuilder(256);
                                StringBuilder serial = new StringBuilder(256);
                                // The native call returns 0 on success and fills the three
                                // 256-capacity buffers. Any other result, or a thrown exception,
                                // keeps the Name-based text.
                                if (rtlsdr_get_usb_strings(handleForIdentity, manufact, product, serial) == 0)
                                    _dashboardReceiverText = ReceiverDisplayName(manufact.ToString(), product.ToString());
                            }
                            catch { }
                        }
                    }
                }
                // Both branches end here, so the label always shows the bullet prefix followed by
                // the current cached text.
                _dashReceiver.Text = "● " + _dashboardReceiverText;
            }
            catch { _dashboardReceiverText = "Clé RTL-SDR"; _dashReceiver.Text = "● " + _dashboardReceiverText; }
        }

        /// <summary>
        /// Reduces the lowercased label to a kind. The label "RTL-SDR Blog V4" contains "blog" and
        /// "v4" and gives "blogv4". The second kind needs one of two maker tokens plus any "v5",
        /// which also covers the longer spellings. Everything else gives an empty string, which
        /// turns off sampling-mode management.
        /// </summary>
        private string DashboardReceiverKind()
        {
            string t = (_dashboardReceiverText ?? string.Empty).Trim().ToLowerInvariant();
            if (t.Contains("blog") && t.Contains("v4")) return "blogv4";
            if ((t.Contains("nesdr") || t.Contains("nooelec")) && (t.Contains("smart v5") || t.Contains("smartv5") || t.Contains("smartee v5") || t.Contains("v5"))) return "nooelecv5";
            return string.Empty;
        }

        /// <summary>
        /// Null passes through, and values already of the target type are returned as is. For enum
        /// targets, strings are parsed case-insensitively and numbers go through Int32; for
        /// example, 2 becomes Enum.ToObject(type, 2). Other targets use Convert.ChangeType, which
        /// may throw; callers catch that.
        /// </summary>
        private static object ConvertPropertyValue(Type propertyType, object value) { if (value == null) return null; if (propertyType.IsInstanceOfType(value)) return value; if (propertyType.IsEnum) { if (value is string) return Enum.Parse(propertyType, Convert.ToString(value), true); return Enum.ToObject(propertyType, Convert.ToInt32(value)); } return Convert.ChangeType(value, propertyType); }
        /// <summary>
        /// Looks up public or non-public instance properties. It returns false for a null target, a
        /// missing or read-only property, or any conversion or setter exception.
        /// </summary>
        private static bool TrySetObjectProperty(object target, string propertyName, object value) { if (target == null) return false; try { PropertyInfo p = target.GetType().GetProperty(propertyName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic); if (p == null || !p.CanWrite) return false; p.SetValue(target, ConvertPropertyValue(p.PropertyType, value), null); return true; } catch { return false; } }
        /// <summary>
        /// Returns null for a null target, a missing or unreadable property, or a throwing getter,
        /// so null cannot be told apart from a property whose value is null.
        /// </summary>
        private static object TryGetObjectProperty(object target, string propertyName) { if (target == null) return null; try { PropertyInfo p = target.GetType().GetProperty(propertyName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic); return p != null && p.CanRead ? p.GetValue(target, null) : null; } catch { return null; } }
        /// <summary>
        /// Tries the RTLSamplingMode property on _control, then on the main form, then the
        /// samplingModeComboBox on the main form, then on any open form.
        /// </summary>
        private bool TrySetRtlSamplingMode(int mode)
        {
            if (TrySetObjectProperty(_control, "RTLSamplingMode", mode)) return true;
            if (TrySetObjectProperty(_mainForm, "RTLSamplingMode", mode)) return true;
            // The combo route is accepted only when mode is a valid item index. It writes
            // SelectedIndex only when the value differs, but still reports true when it already
            // matched.
            try { ComboBox c = _mainForm == null ? null : FindByName(_mainForm, "samplingModeComboBox") as ComboBox; if (c == null) { foreach (Form f in Application.OpenForms) { c = FindByName(f, "samplingModeComboBox") as ComboBox; if (c != null) break; } } if (c != null && mode >= 0 && mode < c.Items.Count) { if (c.SelectedIndex != mode) c.SelectedIndex = mode; return true; } } catch { }
            return false;
        }
        /// <summary>
        /// Reads in the same order as the setter: property first, then the main form's combo box
        /// only, not other open forms. It returns -1 when nothing is found, on failure, or when the
        /// combo has no selection.
        /// </summary>
        private int ReadRtlSamplingMode() { try { object value = TryGetObjectProperty(_control, "RTLSamplingMode") ?? TryGetObjectProperty(_mainForm, "RTLSamplingMode"); if (value != null) return Convert.ToInt32(value); ComboBox c = _mainForm == null ? null : FindByName(_mainForm, "samplingModeComboBox") as ComboBox; if (c != null) return c.SelectedIndex; } catch { } return -1; }
        /// <summary>
        /// With an unknown kind it forgets previous requests and does nothing. "blogv4" always
        /// wants 0. The other kind wants 2 for 0 &lt; hz &lt; 25,000,000 and 0 otherwise: 7,100,000
        /// Hz gives 2, while 145,000,000 Hz and 0 Hz give 0. A kind change resets the remembered
        /// request. A matching current mode is just recorded. If the same mode was already
        /// requested but the current mode reads -1, it does not retry, which avoids setting the
        /// mode on every call.
        /// </summary>
        private void EnsureReceiverSamplingModeForFrequency(long hz) { try { string kind = DashboardReceiverKind(); if (string.IsNullOrEmpty(kind)) { _lastSamplingReceiverKind = string.Empty; _lastRequestedSamplingMode = -1; return; } int wanted = kind == "blogv4" ? 0 : ((hz > 0 && hz < 25000000L) ? 2 : 0); if (!string.Equals(_lastSamplingReceiverKind, kind, StringComparison.Ordinal)) { _lastSamplingReceiverKind = kind; _lastRequestedSamplingMode = -1; } int current = ReadRtlSamplingMode(); if (current == wanted) { _lastRequestedSamplingMode = wanted; return; } if (_lastRequestedSamplingMode == wanted && current < 0) return; if (TrySetRtlSamplingMode(wanted)) _lastRequestedSamplingMode = wanted; } catch { } }

        /// <summary>
        /// Paint handler for the dashboard host that skips controls under 4 pixels. The rectangle
        /// is one pixel smaller than the control so the right and bottom border lines land inside
        /// the client area.
        /// </summary>
        private static void DrawDashboardHost(object sender, PaintEventArgs e) { Control c = sender as Control; if (c == null || c.Width < 4 || c.Height < 4) return; e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias; Rectangle r = new Rectangle(0, 0, c.Width - 1, c.Height - 1); using (System.Drawing.Drawing2D.LinearGradientBrush fill = new System.Drawing.Drawing2D.LinearGradientBrush(r, Color.FromArgb(4,18,34), Color.FromArgb(2,11,23), System.Drawing.Drawing2D.LinearGradientMode.Vertical)) e.Graphics.FillRectangle(fill, r); using (Pen line = new Pen(Color.FromArgb(0,145,205), 1.0f)) e.Graphics.DrawRectangle(line, r); }
        /// <summary>
        /// Same drawing as the host handler, with a lighter gradient and brighter border for
        /// reserved rows.
        /// </summary>
        private static void DrawDashboardReservedRow(object sender, PaintEventArgs e) { Control c = sender as Control; if (c == null || c.Width < 4 || c.Height < 4) return; e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias; Rectangle r = new Rectangle(0, 0, c.Width - 1, c.Height - 1); using (System.Drawing.Drawing2D.LinearGradientBrush fill = new System.Drawing.Drawing2D.LinearGradientBrush(r, Color.FromArgb(7,29,51), Color.FromArgb(3,15,29), System.Drawing.Drawing2D.LinearGradientMode.Vertical)) e.Graphics.FillRectangle(fill, r); using (Pen line = new Pen(Color.FromArgb(0,175,230), 1.0f)) e.Graphics.DrawRectangle(line, r); }
        private static void DrawDashboardCard(object sender, PaintEventArgs e) { Control c = sender as Control; if (c == null || c.Width < 8 || c.Height < 8) return; try { Graphics g = e.Graphics; g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias; g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality; g.Clear(AppBackground); Rectangle shadow = new Rectangle(3,5,Math.Max(3,c.Width-7),Math.Max(3,c.Height-8)); using (System.Drawing.Drawing2D.GraphicsPath shadowPath = ThemeRoundedPath(shadow, 11)) using (SolidBrush darkness = new SolidBrush(Color.FromArgb(225,0,2,10))) g.FillPath(darkness, shadowPath); Rectangle card = new Rectangle(1,1,Math.Max(3,c.Width-3),Math.Max(3,c.Height-4)); using (System.Drawing.Drawing2D.GraphicsPath outer = ThemeRoundedPath(card, 11)) { using (System.Drawing.Drawing2D.LinearGradientBrush fill = new System.Drawing.Drawing2D.LinearGradientBrush(card, Color.FromArgb(17,65,108), Color.FromArgb(1,8,23), System.Drawing.Drawing2D.LinearGradientMode.Vertical)) { System.Drawing.Drawing2D.ColorBlend blend = new System.Drawing.Drawing2D.ColorBlend(); blend.Colors = new Color[] { Color.FromArgb(18,72,116), Color.FromArgb(8,43,76), Color.FromArgb(3,23,46), Color.FromArgb(1,8,23) }; blend.Positions = new float[] { 0f,0.24f,0.66f,1f }; fill.InterpolationColors = blend; g.FillPath(fill, outer); using (Pen glow = new Pen(Color.FromArgb(115,0,198,255), 4.2f)) g.DrawPath(glow, outer); using (Pen cyan = new Pen(Color.FromArgb(255,0,220,255), 1.55f)) g.DrawPath(cyan, outer); } } Rectangle inner = new Rectangle(4,4,Math.Max(3,c.Width-9),Math.Max(3,c.Height-10)); using (System.Drawing.Drawing2D.GraphicsPath innerPath = ThemeRoundedPath(inner, 8)) { using (Pen inkEdge = new Pen(Color.FromArgb(225,0,8,24), 2.0f)) g.DrawPath(inkEdge, innerPath); using (Pen innerCyan = new Pen(Color.FromArgb(185,24,165,222), 1.0f)) g.DrawPath(innerCyan, innerPath); } Rectangle deep = new Rectangle(6,7,Math.Max(3,c.Width-13),Math.Max(3,c.Height-15)); using (System.Drawing.Drawing2D.GraphicsPath deepPath = ThemeRoundedPath(deep, 7)) using (System.Drawing.Drawing2D.LinearGradientBrush deepFill = new System.Drawing.Drawing2D.LinearGradientBrush(deep, Color.FromArgb(9,47,80), Color.FromArgb(1,10,27), System.Drawing.Drawing2D.LinearGradientMode.Vertical)) { g.FillPath(deepFill, deepPath); using (Pen deepCyan = new Pen(Color.FromArgb(145,0,121,176), 0.9f)) g.DrawPath(deepCyan, deepPath); } using (Pen topGlow = new Pen(Color.FromArgb(135,78,219,255), 2.2f)) g.DrawLine(topGlow, 10, 5, Math.Max(10, c.Width - 11), 5); using (Pen topCore = new Pen(Color.FromArgb(235,188,244,255), 0.9f)) g.DrawLine(topCore, 11, 6, Math.Max(11, c.Width - 12), 6); using (Pen bottomDepth = new Pen(Color.FromArgb(245,0,2,12), 2.7f)) g.DrawLine(bottomDepth, 10, c.Height - 7, Math.Max(10, c.Width - 11), c.Height - 7); } catch { } }
        /// <summary>
        /// Uses the card's shadow, body and inner edge without the deep inset or top glow line. It
        /// then draws a gear glyph in a 34-pixel band starting at y=10 and a label in a 20-pixel
        /// band 29 pixels above the bottom edge. The height check of 20 keeps that label rectangle
        /// on the button. Fonts are created and disposed on each paint.
        /// </summary>
        private static void DrawDashboardSettingsButton(object sender, PaintEventArgs e) { Button b = sender as Button; if (b == null || b.Width < 10 || b.Height < 20) return; try { Graphics g = e.Graphics; g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias; g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality; g.Clear(AppBackground); Rectangle shadow = new Rectangle(3,5,Math.Max(3,b.Width-7),Math.Max(3,b.Height-8)); using (System.Drawing.Drawing2D.GraphicsPath sp = ThemeRoundedPath(shadow, 11)) using (SolidBrush darkness = new SolidBrush(Color.FromArgb(225,0,2,10))) g.FillPath(darkness, sp); Rectangle card = new Rectangle(1,1,Math.Max(3,b.Width-3),Math.Max(3,b.Height-4)); using (System.Drawing.Drawing2D.GraphicsPath outer = ThemeRoundedPath(card, 11)) { using (System.Drawing.Drawing2D.LinearGradientBrush fill = new System.Drawing.Drawing2D.LinearGradientBrush(card, Color.FromArgb(18,72,116), Color.FromArgb(1,8,23), System.Drawing.Drawing2D.LinearGradientMode.Vertical)) { System.Drawing.Drawing2D.ColorBlend blend = new System.Drawing.Drawing2D.ColorBlend(); blend.Colors = new Color[] { Color.FromArgb(18,72,116), Color.FromArgb(8,43,76), Color.FromArgb(3,23,46), Color.FromArgb(1,8,23) }; blend.Positions = new float[] { 0f,0.24f,0.66f,1f }; fill.InterpolationColors = blend; g.FillPath(fill, outer); using (Pen glow = new Pen(Color.FromArgb(115,0,198,255), 4.2f)) g.DrawPath(glow, outer); using (Pen cyan = new Pen(Color.FromArgb(255,0,220,255), 1.55f)) g.DrawPath(cyan, outer); } } Rectangle inner = new Rectangle(4,4,Math.Max(3,b.Width-9),Math.Max(3,b.Height-10)); using (System.Drawing.Drawing2D.GraphicsPath innerPath = ThemeRoundedPath(inner, 8)) { using (Pen inkEdge = new Pen(Color.FromArgb(225,0,8,24), 2.0f)) g.DrawPath(inkEdge, innerPath); using (Pen innerCyan = new Pen(Color.FromArgb(185,24,165,222), 1.0f)) g.DrawPath(innerCyan, innerPath); } using (Pen topCore = new Pen(Color.FromArgb(235,188,244,255), 0.9f)) g.DrawLine(topCore, 11, 6, Math.Max(11, b.Width - 12), 6); using (Pen bottomDepth = new Pen(Color.FromArgb(245,0,2,12), 2.7f)) g.DrawLine(bottomDepth, 10, b.Height - 7, Math.Max(10, b.Width - 11), b.Height - 7); Rectangle gearRect = new Rectangle(0,10,b.Width,34); using (Font gear = new Font(b.Font.FontFamily, 18f, FontStyle.Bold)) TextRenderer.DrawText(g, "⚙", gear, gearRect, Color.FromArgb(224,240,248), TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding); Rectangle textRect = new Rectangle(1,b.Height-29,b.Width-2,20); using (Font small = new Font(b.Font.FontFamily, 6.2f, FontStyle.Bold)) TextRenderer.DrawText(g, "PARAMÈTRES", small, textRect, Color.White, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding); } catch { } }

        /// <summary>
        /// Disposing a WinForms parent disposes its children, so host-owned native controls placed
        /// inside the dashboard are moved back onto the main form and hidden first. Controls not
        /// under _dashboardHost are left where they are. Nothing happens when the main form is
        /// gone.
        /// </summary>
        private void DetachNativeControlsBeforeDashboardDispose()
        {
            if (_mainForm == null || _mainForm.IsDisposed) return;
            Control[] all = new Control[] { _frequencyControl, _nativeMenuButton, _nativePlayStopButton, _nativeAddButton, _nativeConfigureButton, _nativeMuteButton, _nativeVolumeControl };
            foreach (Control c in all)
            {
                if (c == null || c.IsDisposed) continue;
                try
                {
                    Control p = c.Parent; bool inDashboard = false;
                    // Walks the whole ancestor chain, not just the direct parent, so controls
                    // nested in dashboard sub-panels are found too.
                    while (p != null) { if (object.ReferenceEquals(p, _dashboardHost)) { inDashboard = true; break; } p = p.Parent; }
                    if (!inDashboard) continue;
                    // The control is removed from its actual parent, which may be a nested panel,
                    // before being added to the main form. A failure on one control is swallowed
                    // so the rest are still moved.
                    c.Parent.Controls.Remove(c); _mainForm.Controls.Add(c); c.Visible = false;
                }
                catch { }
            }
        }

        /// <summary>
        /// Fills this panel's whole client area regardless of sender, using a vertical
        /// PanelHighlight-to-FavoritesPanelDeep gradient and a soft cyan frame of radius 8.
        /// </summary>
        private void DrawFavoritesPanel(object sender, PaintEventArgs e)
        {
            try
            {
                e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                Rectangle r=base.ClientRectangle;
                if(r.Width<2 || r.Height<2) return;
                using(System.Drawing.Drawing2D.LinearGradientBrush fill=new System.Drawing.Drawing2D.LinearGradientBrush(r,PanelHighlight,FavoritesPanelDeep,System.Drawing.Drawing2D.LinearGradientMode.Vertical))
                    e.Graphics.FillRectangle(fill,r);
                DrawSoftPanelFrame(e.Graphics,r,Cyan,8);
            }
            catch { }
        }


        /// <summary>
        /// Each color is compared before it is assigned, so repeated calls do not reassign
        /// BackColor when nothing changed.
        /// </summary>
        private void ApplyFavoritesHostTheme()
        {
            // Synchronise la couleur du fond et de la surface des favoris.
            try { if (BackColor != FavoritesPanelDeep) BackColor = FavoritesPanelDeep; if (_favoritesSurface != null && !_favoritesSurface.IsDisposed && _favoritesSurface.BackColor != FavoritesPanelDeep) _favoritesSurface.BackColor = FavoritesPanelDeep; }
            catch { }
        }

        /// <summary>
        /// Builds a fixed 27-pixel-high, non-autosizing flat button; the caller sets its width.
        /// ApplySoftButtonTheme with radius 7 is applied last, after the flat-style settings.
        /// </summary>
        private Button ScannerButton(string text)
        {
            Button b=new Button();
            b.Text=text;
            b.AutoSize=false;
            b.Height=27;
            b.FlatStyle=FlatStyle.Flat;
            b.ForeColor=Color.White;
            b.BackColor=ButtonBlue;
            b.FlatAppearance.BorderColor=Cyan;
            b.FlatAppearance.BorderSize=1;
            b.FlatAppearance.MouseOverBackColor=ButtonHover;
            b.FlatAppearance.MouseDownBackColor=ButtonDown;
            b.FlatAppearance.BorderSize=0;
            b.TextAlign=ContentAlignment.MiddleCenter;
            b.UseVisualStyleBackColor=false;
            ApplySoftButtonTheme(b,Cyan,7);
            return b;
        }


        /// <summary>
        /// Null or blank input counts as generic, and so does any name containing one of the listed
        /// tokens. Example: "RTL2838UHIDIR" lowercases to a name containing "rtl2838" and is
        /// generic, while "Blog V4" is not.
        /// </summary>
        private static bool IsGenericReceiverName(string value)
        {
            string s = (value ?? string.Empty).Trim().ToLowerInvariant();
            if (s.Length == 0) return true;
            string[] generic = new string[] { "rtl2838", "rtl2832", "bulk-in", "bulk in", "rtl-sdr usb", "rtl-sdr", "realtek", "dvb-t", "usb receiver", "interface 0", "interface 1" };
            foreach (string g in generic) if (s == g || s.Contains(g)) return true;
            return false;
        }

        /// <summary>
        /// Trims the input, maps null to empty, and caps the result at 90 characters so long USB
        /// strings cannot flood a title.
        /// </summary>
        private static string CleanUsbName(string value)
        {
            string s = (value ?? string.Empty).Trim();
            if (s.Length > 90) s = s.Substring(0, 90);
            return s;
        }

        /// <summary>
        /// Falls back to a WMI Win32_PnPEntity query. It keeps only entries whose PNP ID contains
        /// VID_0BDA together with PID_2838 or PID_2832.
        /// </summary>
        private string TryWindowsUsbIdentity()
        {
            try
            {
                string found = string.Empty;
                using(System.Management.ManagementObjectSearcher searcher=new System.Management.ManagementObjectSearcher("SELECT Name,Description,Manufacturer,PNPDeviceID FROM Win32_PnPEntity WHERE PNPDeviceID IS NOT NULL"))
                {
                    foreach(System.Management.ManagementObject obj in searcher.Get())
                    {
                        string pnp=Convert.ToString(obj["PNPDeviceID"]);
                        if(string.IsNullOrEmpty(pnp)) continue;
                        string upper=pnp.ToUpperInvariant();
                        bool rtl = upper.Contains("VID_0BDA") && (upper.Contains("PID_2838") || upper.Contains("PID_2832"));
                        if(!rtl) continue;
                        string name = CleanUsbName(Convert.ToString(obj["Name"]));
                        string desc = CleanUsbName(Convert.ToString(obj["Description"]));
                        string maker = CleanUsbName(Convert.ToString(obj["Manufacturer"]));
                        // A non-generic Name ends the search at once; otherwise Description, then
                        // Manufacturer, is tried. The first entry yielding any non-generic value
                        // wins. The result is empty if none qualifies or WMI throws.
                        if(!IsGenericReceiverName(name)) { found = name; break; }
                        if(!IsGenericReceiverName(desc)) { found = desc; }
                        else if(!IsGenericReceiverName(maker)) { found = maker; }
                        if(found.Length>0) break;
                    }
                }
                return found;
            }
            catch { return string.Empty; }
        }

        /// <summary>
        /// Builds the window title. A device count of zero or more than one is reported without
        /// per-device queries, while exactly one queries device 0's USB strings. If those are
        /// generic or unreadable it tries WMI, then a fixed default. Any exception goes to the
        /// catch block, which still tries WMI.
        /// </summary>
        private string BuildReceiverTitle()
        {
            try
            {
                uint count = rtlsdr_get_device_count();
                if(count==0) return "NORVETEC SDR 1.0 — aucun RTL-SDR détecté";
                if(count>1) return "NORVETEC SDR 1.0 — " + count.ToString() + " récepteurs RTL-SDR détectés";
                StringBuilder manufact=new StringBuilder(256), product=new StringBuilder(256), serial=new StringBuilder(256);
                if(rtlsdr_get_device_usb_strings(0,manufact,product,serial)==0)
                {
                    string p = CleanUsbName(product.ToString());
                    string m = CleanUsbName(manufact.ToString());
                    // The combined maker-plus-product string is tested, so a generic token in
                    // either part rejects both.
                    string device = (m + " " + p).Trim();
                    if(!IsGenericReceiverName(device))
                    {
                        // Exemple libusb/rtl-sdr : Manufact="Blog" / Product="V4".
                        // On garde les deux informations dans le titre pour savoir quelle clé est utilisée.
                        string shown = p;
                        // Example: maker "Blog" and product "V4" give "Blog V4". If the product
                        // already contains the maker, the product is shown alone. An empty product
                        // shows the maker alone.
                        if(m.Length>0 && p.Length>0 && p.IndexOf(m,StringComparison.OrdinalIgnoreCase)<0) shown = m + " " + p;
                        else if(m.Length>0 && p.Length==0) shown = m;
                        if(shown.Length>0) return "NORVETEC SDR 1.0 — " + shown;
                    }
                }
                string fallback=TryWindowsUsbIdentity();
                if(!string.IsNullOrWhiteSpace(fallback)) return "NORVETEC SDR 1.0 — " + fallback;
                return "NORVETEC SDR 1.0 — RTL2832U / RTL-SDR";
            }
            catch
            {
                try
                {
                    string fallback=TryWindowsUsbIdentity();
                    if(!string.IsNullOrWhiteSpace(fallback)) return "NORVETEC SDR 1.0 — " + fallback;
                }
                catch { }
                return "NORVETEC SDR 1.0 — RTL2832U / RTL-SDR";
            }
        }

        /// <summary>
        /// Writes the main form title only when it differs from the cached _lastReceiverTitle. Each
        /// call still runs the native query and possibly WMI.
        /// </summary>
        private void RefreshReceiverTitle()
        {
            if(_mainForm==null || _mainForm.IsDisposed) return;
            try
            {
                string title=BuildReceiverTitle();
                if(title!=_lastReceiverTitle)
                {
                    _mainForm.Text=title;
                    _lastReceiverTitle=title;
                }
            }
            catch { }
        }

        /// <summary>
        /// Creates the scanner form lazily and again after disposal. The handler is attached once
        /// per new instance, so each scan-mode change reaches SyncModeButtonOverlay.
        /// </summary>
        private void EnsureScannerForm()
        {
            if(_scannerForm==null || _scannerForm.IsDisposed)
            {
                _scannerForm=new FavoritesScannerForm(_control);
                _scannerForm.ScanModeChanged += delegate(string mode)
                {
                    // Rafraîchit l’overlay visuel des boutons de mode.
                    SyncModeButtonOverlay(mode);
                };
            }
        }

        internal bool CwDecoderEnabled { get { return _cwVisible; } }
        /// <summary>
        /// True only while a live scanner form is scanning and not held.
        /// </summary>
        internal bool CwScanIsRunning
        {
            get { return _scannerForm != null && !_scannerForm.IsDisposed && _scannerForm.IsScanning && !_scannerForm.IsHeld; }
        }
        internal int CwDecoderSession { get { return _cwDecoderSession; } }
        /// <summary>
        /// May be called from any thread. Off the UI thread it re-posts itself with BeginInvoke and
        /// returns, so the guard checks run again on the UI thread.
        /// </summary>
        internal void PostCwDecoded(string token)
        {
            if (string.IsNullOrEmpty(token) || _cwStrip == null || _cwStrip.IsDisposed) return;
            try
            {
                if (_cwStrip.InvokeRequired) { _cwStrip.BeginInvoke((MethodInvoker)delegate(){ PostCwDecoded(token); }); return; }
                // A space token is dropped when the buffer is empty or already ends in whitespace,
                // so spaces never pile up. An accepted space also ends the current word.
                if (token == " ")
                {
                    if (_cwDecoded.Length == 0 || char.IsWhiteSpace(_cwDecoded[_cwDecoded.Length - 1])) return;
                    _cwDecoded.Append(" "); _cwCurrentWord.Length = 0;
                }
                else
                {
                    _cwDecoded.Append(token);
                    // Only single letter-or-digit tokens extend _cwCurrentWord; multi-character or
                    // punctuation tokens reset it.
                    if (token.Length==1 && (char.IsLetterOrDigit(token[0]))) _cwCurrentWord.Append(token); else _cwCurrentWord.Length = 0;
                }
                // Trims from the front once the buffer passes 20,000 characters, keeping the
                // newest 15,000. Example: at 20,001 characters it removes 5,001.
                if (_cwDecoded.Length > 20000) _cwDecoded.Remove(0, _cwDecoded.Length - 15000);
                RefreshCwTextView();
            }
            catch { }
        }

        /// <summary>
        /// Creates the read-only, word-wrapped, monospace CW text box at a fixed height of 162 with
        /// a placeholder text. It starts hidden, so the caller must add it to a layout and show it.
        /// </summary>
        private RichTextBox CreateCwTextView()
        {
            RichTextBox strip = new RichTextBox();
            strip.Name = "NorvetecCwStrip";
            strip.Height = 162;
            strip.AutoSize = false;
            strip.ReadOnly = true;
            strip.Multiline = true;
            strip.WordWrap = true;
            strip.DetectUrls = false;
            strip.ScrollBars = RichTextBoxScrollBars.Vertical;
            strip.BorderStyle = BorderStyle.FixedSingle;
            strip.BackColor = Color.FromArgb(6, 28, 46);
            strip.ForeColor = Color.FromArgb(98, 232, 137);
            strip.Font = new Font(FontFamily.GenericMonospace, 11f, FontStyle.Regular);
            strip.TabStop = false;
            strip.Text = "CW  •  prêt — moteur HF 0.5.5";
            strip.Visible = false;
            return strip;
        }
    }
}
