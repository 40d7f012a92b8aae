/*
 * Drives the CW decoding bridge and the panel's periodic UI refresh. StartFldigiBridge points the
 * receiver's audio output at a virtual cable, starts a CableAudioMonitor on it and launches fldigi
 * with a loopback XML-RPC server. TimerTick then repeatedly hides fldigi's windows and queues
 * QueueFldigiPoll. Each poll first configures fldigi for CW receive, then passes decoded text
 * through a gate based on detector mode, filter width and the monitor's CW verdict. Tone reports
 * from the monitor retune fldigi's carrier on a thread-pool thread. StopFldigiBridge and
 * RestoreSdrOutputFallback undo the output routing using the saved combo index.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using SDRSharp.Common;

namespace SDRSharp.TortaNix
{
    internal sealed partial class TortaNixPanel : UserControl
    {
        private string BuildCwRollingDisplay()
        {
            // Uses the same prefix as PostCwStatus. When a status message is on screen, the
            // decoded display therefore never starts with the current text, which forces a full
            // replacement in RefreshCwTextView.
            return "CW  •  " + _cwDecoded;
        }

        private void RefreshCwTextView()
        {
            // EnsureAuxStripsForDashboard may create or recreate the strip, so the disposed check
            // comes after it.
            if (!_cwVisible || _mainForm == null || _mainForm.IsDisposed) return;
            EnsureAuxStripsForDashboard();
            if (_cwStrip == null || _cwStrip.IsDisposed) return;
            _cwStrip.Visible = true;
            _cwFrame.Visible = true;
            object shift = GetControlProperty("CWShift");
            object bw = GetControlProperty("FilterBandwidth");
            // Missing receiver properties are shown as a dash instead of throwing.
            _cwInfo.Text = "Actif   •   Ton : " + (shift == null ? "—" : Convert.ToString(shift)) + " Hz   •   Filtre : " + (bw == null ? "—" : Convert.ToString(bw)) + " Hz   •   Vitesse automatique   •   Seuil automatique";
            if (_cwDecoded.Length > 0)
            {
                string display = BuildCwRollingDisplay();
                if (_cwStrip.Text != display)
                {
                    string current = _cwStrip.Text;
                    // When the new display only extends the current text, just the suffix is
                    // appended. For example, "CW  •  AB" becoming "CW  •  ABC" appends "C".
                    // Anything else, such as status text being replaced by decoded text, rewrites
                    // the whole box.
                    if (display.StartsWith(current, StringComparison.Ordinal))
                    {
                        _cwStrip.AppendText(display.Substring(current.Length));
                    }
                    else
                    {
                        _cwStrip.Text = display;
                    }
                    // Moves the caret to the end so the newest decoded characters stay scrolled
                    // into view.
                    _cwStrip.SelectionStart = _cwStrip.TextLength;
                    _cwStrip.SelectionLength = 0;
                    _cwStrip.ScrollToCaret();
                }
            }
        }

        internal void PostCwStatus(string status)
        {
            // These guards are checked again in the call marshalled through BeginInvoke, because
            // the strip may be disposed before that call runs.
            if (_cwStrip == null || _cwStrip.IsDisposed || !_cwVisible) return;
            try
            {
                // Called from thread-pool work in QueueFldigiPoll and OnFldigiToneDetected, so the
                // update is posted to the UI thread without blocking the caller.
                if (_cwStrip.InvokeRequired)
                {
                    _cwStrip.BeginInvoke(new MethodInvoker(delegate { PostCwStatus(status); }));
                    return;
                }
                // Ne jamais remplacer une session CW déjà commencée par un message technique.
                if (_cwDecoded.Length == 0)
                {
                    _cwStrip.Text = "CW  •  " + status;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns false without launching anything when the executable is missing, no virtual
        /// cable output can be selected, or the monitor fails to start. Every failure path restores
        /// the previously selected audio output.
        /// </summary>
        private bool StartFldigiBridge()
        {
            try
            {
                // Clears any earlier session first, so repeated starts never leave two processes
                // or two monitors running.
                StopFldigiBridge();
                _fldigiExePath = FindFldigiExecutable();
                if (string.IsNullOrEmpty(_fldigiExePath) || !File.Exists(_fldigiExePath)) return false;
                _fldigiConfigDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "NORVETEC_SDR", "FldigiCW");
                Directory.CreateDirectory(_fldigiConfigDir);
                // The config is written before launch so fldigi starts already capturing from the
                // cable output.
                EnsureFldigiSoundConfig(_fldigiConfigDir);
                if (!RouteSdrOutputToVirtualCableDirect())
                {
                    RestoreSdrOutputFallback();
                    return false;
                }
                _fldigiCableMonitor = new CableAudioMonitor();
                _fldigiCableMonitor.ToneDetected += OnFldigiToneDetected;
                // The monitor receives the display name of the output device that was selected
                // before rerouting.
                if (!_fldigiCableMonitor.Start(_fldigiFallbackSavedOutputText))
                {
                    try { _fldigiCableMonitor.Dispose(); } catch { }
                    _fldigiCableMonitor = null;
                    RestoreSdrOutputFallback();
                    return false;
                }
                ProcessStartInfo psi = new ProcessStartInfo();
                psi.FileName = _fldigiExePath;
                // The XML-RPC server binds to loopback on the port that FldigiRpc calls, and the
                // transmit, tune and macro methods matching the deny pattern are refused.
                psi.Arguments = "--config-dir \"" + _fldigiConfigDir + "\" --xmlrpc-server-address 127.0.0.1 --xmlrpc-server-port " + FldigiXmlRpcPort + " --xmlrpc-deny \"main\\.(tx|tune|run_macro)\" -i";
                psi.UseShellExecute = false;
                psi.CreateNoWindow = true;
                psi.WindowStyle = ProcessWindowStyle.Minimized;
                _fldigiProcess = Process.Start(psi);
                _fldigiActive = true;
                // Resets the per-session counters so QueueFldigiPoll starts again with the
                // configuration phase.
                _fldigiConfigured = false;
                _fldigiGateWasOpen = false;
                _fldigiGateStatusTicks = 0;
                _fldigiConnectAttempts = 0;
                _fldigiPollTicks = 0;
                _fldigiHideTicks = 0;
                // Called once right away. TimerTick repeats it for the first 80 ticks because the
                // windows may not exist yet.
                HideFldigiWindows();
                return true;
            }
            catch
            {
                try { if (_fldigiCableMonitor != null) _fldigiCableMonitor.Dispose(); } catch { }
                _fldigiCableMonitor = null;
                RestoreSdrOutputFallback();
                _fldigiActive = false;
                return false;
            }
        }

        private void StopFldigiBridge()
        {
            // Clearing these flags first makes in-flight thread-pool polls and carrier updates
            // return without issuing RPCs.
            _fldigiActive = false;
            _fldigiConfigured = false;
            _fldigiPollBusy = false;
            try { if (_fldigiCableMonitor != null) _fldigiCableMonitor.Dispose(); } catch { }
            _fldigiCableMonitor = null;
            RestoreSdrOutputFallback();
            try
            {
                if (_fldigiProcess != null && !_fldigiProcess.HasExited)
                {
                    try { _fldigiProcess.Kill(); } catch { }
                    // Waits at most 800 ms so stopping does not hang the UI thread on a slow exit.
                    try { _fldigiProcess.WaitForExit(800); } catch { }
                }
            }
            catch
            {
            }
            _fldigiProcess = null;
        }

        private bool RouteSdrOutputToVirtualCableDirect()
        {
            try
            {
                if (_mainForm == null) return false;
                // Looks for the combo by control name first and falls back to a tree search for
                // one that lists a cable input.
                ComboBox combo = FindByName(_mainForm, "outputDeviceComboBox") as ComboBox;
                if (combo == null) combo = FindComboWithCableInput(_mainForm);
                if (combo == null) return false;
                // The combo, its index and its text are saved before any change so
                // RestoreSdrOutputFallback can put the selection back.
                _fldigiFallbackOutputCombo = combo;
                _fldigiFallbackSavedOutputIndex = combo.SelectedIndex;
                _fldigiFallbackSavedOutputText = Convert.ToString(combo.SelectedItem) ?? combo.Text ?? string.Empty;
                int target = -1;
                for (int i = 0; i < combo.Items.Count; i++)
                {
                    string item = Convert.ToString(combo.Items[i]) ?? string.Empty;
                    // Accepts either a "CABLE Input" entry or any entry containing both "VB-Audio"
                    // and "Input". The first match in list order wins.
                    if (item.IndexOf("CABLE Input", StringComparison.OrdinalIgnoreCase) >= 0
                        || (item.IndexOf("VB-Audio", StringComparison.OrdinalIgnoreCase) >= 0 && item.IndexOf("Input", StringComparison.OrdinalIgnoreCase) >= 0))
                    {
                        target = i;
                        break;
                    }
                }
                if (target < 0)
                {
                    RestoreSdrOutputFallback();
                    return false;
                }
                combo.SelectedIndex = target;
                // Reports success only if the selection actually stuck, for example when a handler
                // does not veto or reset it.
                return combo.SelectedIndex == target;
            }
            catch
            {
                RestoreSdrOutputFallback();
                return false;
            }
        }

        /// <summary>
        /// Depth-first search that returns the first combo, in control order, that contains a
        /// "CABLE Input" item. Unlike the caller's matching, it does not accept the "VB-Audio"
        /// variant.
        /// </summary>
        private ComboBox FindComboWithCableInput(Control root)
        {
            if (root == null) return null;
            ComboBox direct = root as ComboBox;
            if (direct != null)
            {
                for (int i = 0; i < direct.Items.Count; i++)
                {
                    string item = Convert.ToString(direct.Items[i]) ?? string.Empty;
                    if (item.IndexOf("CABLE Input", StringComparison.OrdinalIgnoreCase) >= 0) return direct;
                }
            }
            foreach (Control child in root.Controls)
            {
                ComboBox found = FindComboWithCableInput(child);
                if (found != null) return found;
            }
            return null;
        }
        /// <summary>
        /// Enumerates all top-level windows and hides those owned by the fldigi process ID
        /// (ShowWindow with 0 is SW_HIDE). The callback returns true so enumeration continues past
        /// the first match.
        /// </summary>
        private void HideFldigiWindows()
        {
            try
            {
                // Takes a local copy so the process field can be cleared by StopFldigiBridge
                // without affecting this check.
                Process p = _fldigiProcess;
                if (p == null || p.HasExited) return;
                int pid = p.Id;
                EnumWindows(delegate(IntPtr hWnd, IntPtr lParam) {
                    uint procId;
                    GetWindowThreadProcessId(hWnd, out procId);
                    if ((int)procId == pid) ShowWindow(hWnd, 0);
                    return true;
                }, IntPtr.Zero);
            }
            catch
            {
            }
        }

        /// <summary>
        /// A path stored in a text file under the parent of the application's base directory takes
        /// priority. After that, fixed candidate locations are tried in order. An empty string
        /// means nothing was found, which makes StartFldigiBridge return false.
        /// </summary>
        private string FindFldigiExecutable()
        {
            try
            {
                string pluginDir = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                string dshDir = Directory.GetParent(pluginDir) == null ? pluginDir : Directory.GetParent(pluginDir).FullName;
                string pathFile = Path.Combine(dshDir, "OUTILS-FLDIGI", "fldigi.path");
                if (File.Exists(pathFile))
                {
                    // Surrounding whitespace and quotes are stripped so a path saved with quotes
                    // still resolves.
                    string configuredPath = File.ReadAllText(pathFile).Trim().Trim('"');
                    if (File.Exists(configuredPath)) return configuredPath;
                }
                List<string> candidates = new List<string>();
                candidates.Add(Path.Combine(dshDir, "OUTILS-FLDIGI", "fldigi.exe"));
                candidates.Add(Path.Combine(pluginDir, "fldigi.exe"));
                string pf = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
                string pf86 = Environment.GetEnvironmentVariable("ProgramFiles(x86)") ?? string.Empty;
                if (!string.IsNullOrEmpty(pf))
                {
                    candidates.Add(Path.Combine(pf, "fldigi-4.2.13", "fldigi.exe"));
                    candidates.Add(Path.Combine(pf, "Fldigi", "fldigi.exe"));
                }
                if (!string.IsNullOrEmpty(pf86))
                {
                    candidates.Add(Path.Combine(pf86, "fldigi-4.2.13", "fldigi.exe"));
                    candidates.Add(Path.Combine(pf86, "Fldigi", "fldigi.exe"));
                }
                foreach (string candidate in candidates)
                    if (!string.IsNullOrEmpty(candidate) && File.Exists(candidate)) return candidate;
            }
            catch
            {
            }
            return string.Empty;
        }

        /// <summary>
        /// Merges the required audio and CW settings into the existing defaults file and keeps any
        /// other keys. An unreadable file or one with the wrong root element is rebuilt from
        /// scratch. All errors are swallowed, so the launch goes ahead with whatever config exists.
        /// </summary>
        private void EnsureFldigiSoundConfig(string configDir)
        {
            string xmlPath = Path.Combine(configDir, "fldigi_def.xml");
            try
            {
                XmlDocument doc = new XmlDocument();
                if (File.Exists(xmlPath))
                {
                    try { doc.Load(xmlPath); }
                    catch { doc.RemoveAll(); }
                }
                XmlElement root;
                if (doc.DocumentElement == null || !string.Equals(doc.DocumentElement.Name, "FLDIGI_DEFS", StringComparison.OrdinalIgnoreCase))
                {
                    doc.RemoveAll();
                    XmlDeclaration decl = doc.CreateXmlDeclaration("1.0", "UTF-8", null);
                    doc.AppendChild(decl);
                    root = doc.CreateElement("FLDIGI_DEFS");
                    doc.AppendChild(root);
                }
                else
                {
                    root = doc.DocumentElement;
                }
                // Sets the capture device by name with index -1, and turns off rig-control
                // integrations inside fldigi's own settings.
                SetFldigiXmlValue(doc, root, "AUDIOIO", "1");
                SetFldigiXmlValue(doc, root, "PORTINDEVICE", "CABLE Output (VB-Audio Virtual Cable)");
                SetFldigiXmlValue(doc, root, "PORTININDEX", "-1");
                SetFldigiXmlValue(doc, root, "PORTOUTINDEX", "-1");
                SetFldigiXmlValue(doc, root, "CWSWEETSPOT", "700");
                SetFldigiXmlValue(doc, root, "STARTATSWEETSPOT", "0");
                SetFldigiXmlValue(doc, root, "CWBANDWIDTH", "150");
                SetFldigiXmlValue(doc, root, "CWTRACK", "1");
                SetFldigiXmlValue(doc, root, "CWRANGE", "120");
                SetFldigiXmlValue(doc, root, "CWMFILT", "1");
                SetFldigiXmlValue(doc, root, "CWUSEFFTFILTER", "1");
                SetFldigiXmlValue(doc, root, "CWUSESOMDECODING", "1");
                SetFldigiXmlValue(doc, root, "CHKUSEHAMLIBIS", "0");
                SetFldigiXmlValue(doc, root, "CHKUSERIGCATIS", "0");
                SetFldigiXmlValue(doc, root, "CHKUSEXMLRPCIS", "0");
                doc.Save(xmlPath);
                string sidecar = Path.Combine(configDir, "NORVETEC_FLDIGI_AUDIO.txt");
                // A separate plain-text summary of the intended audio setup is written next to the
                // XML. It is overwritten on every start.
                File.WriteAllText(sidecar, "FLDIGI_CONFIG\r\nFLDIGI.MODEM:CW\r\nFLDIGI.WFHZ:AUTO\r\nFLDIGI.AFC:ENABLE\r\nFLDIGI.SQL:DISABLE\r\nAUDIO DEVICE.PA:ENABLE\r\nAUDIO DEVICE.PA CAPTURE:-1,\"CABLE Output (VB-Audio Virtual Cable)\"\r\n", Encoding.UTF8);
            }
            catch
            {
            }
        }

        /// <summary>
        /// root[name] returns the first child element with that name. A missing key is appended,
        /// and an existing one has its text replaced, so calling this twice leaves one element.
        /// </summary>
        private static void SetFldigiXmlValue(XmlDocument doc, XmlElement root, string name, string value)
        {
            XmlElement child = root[name];
            if (child == null)
            {
                child = doc.CreateElement(name);
                root.AppendChild(child);
            }
            child.InnerText = value;
        }


        /// <summary>
        /// Tracks a stable tone candidate and retunes fldigi only once it has repeated and differs
        /// enough from the current carrier. Out-of-band or low-confidence reports only count toward
        /// _fldigiCarrierLostTicks.
        /// </summary>
        private void OnFldigiToneDetected(int hz, double confidence)
        {
            try
            {
                if (!_fldigiActive || !_fldigiConfigured) return;
                if (hz < 300 || hz > 1900 || confidence < 2.8)
                {
                    _fldigiCarrierLostTicks++;
                    return;
                }
                _fldigiCarrierLostTicks = 0;
                // Reports within 35 Hz of the candidate are blended 65/35 into it. For example,
                // candidate 700 and report 720 give round(455 + 252) = 707, and the hit count
                // rises.
                if (Math.Abs(hz - _fldigiCarrierCandidateHz) <= 35)
                {
                    _fldigiCarrierCandidateHz = (int)Math.Round(_fldigiCarrierCandidateHz * 0.65 + hz * 0.35);
                    _fldigiCarrierCandidateHits++;
                }
                else
                {
                    _fldigiCarrierCandidateHz = hz;
                    _fldigiCarrierCandidateHits = 1;
                }
                int diff = Math.Abs(_fldigiCarrierCandidateHz - _fldigiCarrierHz);
                // Nearby moves of 80 Hz or less need 2 hits, larger jumps need 4, and moves under
                // 18 Hz are ignored. For example, with the carrier at 700 and reports at 800: the
                // first report resets the candidate to 800 with 1 hit, the diff is 100 so 4 hits
                // are needed, and the fourth report retunes.
                int required = diff <= 80 ? 2 : 4;
                if (_fldigiCarrierCandidateHits >= required && diff >= 18)
                {
                    int target = _fldigiCarrierCandidateHz;
                    _fldigiCarrierHz = target;
                    _fldigiCarrierCandidateHits = 0;
                    // The RPC runs off the calling thread, and the flags are rechecked because the
                    // bridge may have stopped by the time the work item runs.
                    ThreadPool.QueueUserWorkItem(delegate(object state) {
                        try
                        {
                            if (_fldigiActive && _fldigiConfigured)
                            {
                                FldigiRpc("modem.set_carrier", target);
                                PostCwStatus("DECO • CW verrouille automatiquement vers " + target + " Hz");
                            }
                        }
                        catch
                        {
                        }
                    });
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// _fldigiPollBusy keeps at most one poll in flight. It is cleared in the finally block, so
        /// a poll that fails or times out does not block later ones.
        /// </summary>
        private void QueueFldigiPoll()
        {
            if (!_fldigiActive || _fldigiPollBusy) return;
            _fldigiPollBusy = true;
            ThreadPool.QueueUserWorkItem(delegate(object state) {
                try
                {
                    if (!_fldigiActive) return;
                    if (!_fldigiConfigured)
                    {
                        _fldigiConnectAttempts++;
                        // A non-null reply means the XML-RPC server answered. Until then, each
                        // poll counts one connection attempt and stops here.
                        string mode = FldigiRpc("modem.set_by_name", "CW");
                        if (mode != null)
                        {
                            try { FldigiRpc("main.rx_only"); } catch { }
                            try { FldigiRpc("main.set_afc", true); } catch { }
                            try { FldigiRpc("main.set_squelch", false); } catch { }
                            // The starting carrier is the monitor's suggestion if it lies within
                            // 300–1900 Hz, otherwise 700 Hz.
                            int suggested = _fldigiCableMonitor == null ? 700 : _fldigiCableMonitor.SuggestedCarrierHz;
                            if (suggested < 300 || suggested > 1900) suggested = 700;
                            _fldigiCarrierHz = suggested;
                            try { FldigiRpc("modem.set_carrier", _fldigiCarrierHz); } catch { }
                            try { FldigiRpc("modem.set_afc_search_range", 120); } catch { }
                            try { FldigiRpc("text.clear_rx"); } catch { }
                            _fldigiConfigured = true;
                            PostCwStatus("DECO • FLDIGI CW connecté • AFC actif • texte en direct");
                        }
                        else if (_fldigiConnectAttempts == 15)
                            PostCwStatus("DECO • FLDIGI démarre mais XML-RPC ne répond pas encore");
                        return;
                    }
                    string radioMode = CurrentDetectorName();
                    int filterWidth = 0;
                    try
                    {
                        object fw = GetControlProperty("FilterBandwidth");
                        if (fw != null) filterWidth = Math.Abs(Convert.ToInt32(fw));
                    }
                    catch
                    {
                        filterWidth = 0;
                    }
                    // Text passes only when the detector is LSB, USB or CW, the filter is at most
                    // 3200 Hz (or unknown as 0), and the monitor reports CW as likely.
                    bool cwReceiverMode = radioMode == "LSB" || radioMode == "USB" || radioMode == "CW";
                    bool modeCompatible = filterWidth <= 0 || filterWidth <= 3200;
                    bool cwLikely = _fldigiCableMonitor != null && _fldigiCableMonitor.CwLikely;
                    bool gateOpen = cwReceiverMode && modeCompatible && cwLikely;
                    if (!gateOpen)
                    {
                        // While the gate is closed, decoded data is still fetched and discarded so
                        // stale text cannot appear later when the gate opens.
                        try { FldigiRpc("rx.get_data"); } catch { }
                        if (_fldigiGateWasOpen)
                        {
                            _fldigiGateWasOpen = false;
                            try { FldigiRpc("text.clear_rx"); } catch { }
                            PostCwStatus("DECO • attente d'un vrai signal CW…");
                        }
                        else if (++_fldigiGateStatusTicks % 18 == 0)
                        {
                            if (!cwReceiverMode || !modeCompatible) PostCwStatus("DECO • signal non CW / bande trop large — aucun texte transmis");
                        }
                        return;
                    }
                    // On opening, the poll clears and drains fldigi's buffer and returns, so only
                    // text decoded after the gate opened is shown.
                    if (!_fldigiGateWasOpen)
                    {
                        _fldigiGateWasOpen = true;
                        _fldigiGateStatusTicks = 0;
                        try { FldigiRpc("text.clear_rx"); } catch { }
                        try { FldigiRpc("rx.get_data"); } catch { }
                        PostCwStatus("DECO • CW confirme • FLDIGI en decodage");
                        return;
                    }
                    string data = FldigiRpc("rx.get_data");
                    if (!string.IsNullOrEmpty(data))
                    {
                        // Line breaks are folded into spaces so the rolling strip stays a single
                        // line.
                        data = data.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ");
                        PostCwDecoded(data);
                    }
                }
                catch
                {
                }
                finally
                {
                    _fldigiPollBusy = false;
                }
            });
        }

        /// <summary>
        /// Sends one XML-RPC call over HTTP to the local server. bool, int and double arguments map
        /// to their XML-RPC types, and everything else becomes an escaped string. Returns null on a
        /// fault or any error, including the 500 ms timeout. An empty string means a reply that
        /// carried no usable value.
        /// </summary>
        private string FldigiRpc(string method, params object[] args)
        {
            try
            {
                StringBuilder request = new StringBuilder();
                request.Append("<?xml version=\"1.0\"?><methodCall><methodName>");
                request.Append(XmlEscape(method));
                request.Append("</methodName><params>");
                if (args != null)
                {
                    foreach (object arg in args)
                    {
                        request.Append("<param><value>");
                        if (arg is bool) request.Append("<boolean>").Append(((bool)arg) ? "1" : "0").Append("</boolean>");
                        else if (arg is int) request.Append("<int>").Append(Convert.ToString(arg, CultureInfo.InvariantCulture)).Append("</int>");
                        else if (arg is double) request.Append("<double>").Append(((double)arg).ToString(CultureInfo.InvariantCulture)).Append("</double>");
                        else request.Append("<string>").Append(XmlEscape(Convert.ToString(arg) ?? string.Empty)).Append("</string>");
                        request.Append("</value></param>");
                    }
                }
                request.Append("</params></methodCall>");
                byte[] bytes = Encoding.UTF8.GetBytes(request.ToString());
                HttpWebRequest web = (HttpWebRequest)WebRequest.Create("http://127.0.0.1:" + FldigiXmlRpcPort + "/RPC2");
                web.Method = "POST";
                web.ContentType = "text/xml";
                web.ContentLength = bytes.Length;
                web.Timeout = 500;
                web.ReadWriteTimeout = 500;
                using (Stream stream = web.GetRequestStream())
                    stream.Write(bytes, 0, bytes.Length);
                string text;
                using (HttpWebResponse response = (HttpWebResponse)web.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                    text = reader.ReadToEnd();
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(text);
                XmlNode fault = doc.SelectSingleNode("//fault");
                if (fault != null) return null;
                // Base64 replies, such as decoded receive text, are turned back into UTF-8. A
                // malformed payload yields an empty string instead of null.
                XmlNode base64 = doc.SelectSingleNode("//base64");
                if (base64 != null)
                {
                    try { return Encoding.UTF8.GetString(Convert.FromBase64String((base64.InnerText ?? string.Empty).Trim())); }
                    catch { return string.Empty; }
                }
                // A typed value element is read from its child. An untyped value falls back to the
                // value node's own text.
                XmlNode scalar = doc.SelectSingleNode("//params/param/value/*");
                if (scalar != null) return scalar.InnerText ?? string.Empty;
                XmlNode value = doc.SelectSingleNode("//params/param/value");
                return value == null ? string.Empty : (value.InnerText ?? string.Empty);
            }
            catch
            {
                return null;
            }
        }

        private static string XmlEscape(string text)
        {
            if (string.IsNullOrEmpty(text)) return string.Empty;
            // & is replaced first so the entities added by the later replacements are not escaped
            // again.
            return text.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;").Replace("'", "&apos;");
        }

        private void RestoreSdrOutputFallback()
        {
            try
            {
                // The saved index is applied only while it is still within the combo's current
                // item count.
                if (_fldigiFallbackOutputCombo != null && !_fldigiFallbackOutputCombo.IsDisposed && _fldigiFallbackSavedOutputIndex >= 0 && _fldigiFallbackSavedOutputIndex < _fldigiFallbackOutputCombo.Items.Count)
                {
                    _fldigiFallbackOutputCombo.SelectedIndex = _fldigiFallbackSavedOutputIndex;
                }
            }
            catch
            {
            }
            // The saved state is always cleared, so a second call, for example from both the
            // failure path and StopFldigiBridge, does nothing.
            _fldigiFallbackOutputCombo = null;
            _fldigiFallbackSavedOutputIndex = -1;
            _fldigiFallbackSavedOutputText = string.Empty;
        }

        private void TimerTick(object sender, EventArgs e)
        {
            RefreshCwTextView();
            // Probe status is shown at most once per second, and not while a missing-input message
            // is on screen, so it does not overwrite that message.
            if (_cwVisible && !_cwMissingReported && DateTime.UtcNow.Ticks - _cwProbeUiTicks > TimeSpan.FromSeconds(1).Ticks)
            {
                _cwProbeUiTicks = DateTime.UtcNow.Ticks;
                PostCwStatus(CwProbe.Status());
            }
            if (_cwVisible && !CwScanIsRunning)
            {
                // Read with Interlocked so the 64-bit timestamp is never seen half-written.
                long lastInput = Interlocked.Read(ref CwLastInputTicks);
                // Taking the later of the last input and the opening time gives 3 seconds of grace
                // after opening. With no input since opening, the message appears once 3 s have
                // passed.
                bool noInput = DateTime.UtcNow.Ticks - Math.Max(lastInput, _cwOpenedTicks) > TimeSpan.FromSeconds(3).Ticks;
                if (noInput && !_cwMissingReported)
                {
                    _cwMissingReported = true;
                    PostCwStatus(string.IsNullOrEmpty(CwInputFailure) ? "CW : aucun flux IQ reçu — vérifier que la réception est démarrée" : "ERREUR CW : " + CwInputFailure);
                }
                else if (!noInput && _cwMissingReported)
                {
                    _cwMissingReported = false;
                    PostCwStatus("CW : flux IQ rétabli • moteur HF 0.5.5");
                }
            }
            try
            {
                if (_fldigiActive)
                {
                    // Windows are hidden on each of the first 80 ticks only, because fldigi may
                    // create them some time after launch.
                    if (_fldigiHideTicks < 80) { _fldigiHideTicks++; HideFldigiWindows(); }
                    // Polls on every third tick. QueueFldigiPoll itself skips a tick if the
                    // previous poll is still running.
                    if (++_fldigiPollTicks % 3 == 0) QueueFldigiPoll();
                }
                if (_control != null && _control.SnapToGrid) _control.SnapToGrid = false;
                if (_styleTicks % 10 == 0)
                {
                    if (this.BackColor != FavoritesPanelDeep) this.BackColor = FavoritesPanelDeep;
                    ApplyFavoritesHostTheme();
                }
                if (_scanStateLabel != null) _scanStateLabel.BackColor = FavoritesPanelDeep;
                if (_scanCurrentLabel != null) _scanCurrentLabel.BackColor = FavoritesPanelDeep;
                if (_valueLabel != null) _valueLabel.BackColor = FavoritesPanelDeep;
                _styleTicks++;
                _receiverProbeTicks++;
                EnsureIntegratedDashboardFrame1();
                EnsureModeButtonOverlay();
                // Walking the whole control tree is limited to every 20th tick, and restyling
                // happens only before the first styling or when the control count has changed.
                if (!_styled || _styleTicks % 20 == 0)
                {
                    int count = CountControlTree(_mainForm);
                    if (!_styled || count != _lastControlCount)
                    {
                        TryStyleMainUi();
                        _lastControlCount = count;
                    }
                }
                if (!_menusFrenchApplied) ApplyFrenchMenus();
                EnsureModernRightSliders();
                PositionModernRightSliders();
                // Spectrum and waterfall heights are rebalanced every 5 ticks until balanced, then
                // only every 50.
                if ((!_waterfallBalanced && _styleTicks % 5 == 0) || (_waterfallBalanced && _styleTicks % 50 == 0)) BalanceSpectrumWaterfallHeight();
                if (_styleTicks % 50 == 1) ApplyNorvetecIcon();
                SyncModeButtonOverlay(_scannerForm != null && !_scannerForm.IsDisposed && _scannerForm.IsScanning ? _scannerForm.ScanMode : null);
                double snr = Convert.ToDouble(_control.VisualSNR);
                // SNR is clamped to 0–90 dB with NaN and infinity treated as 0, which keeps the
                // smoothing and meters finite.
                if (double.IsNaN(snr) || double.IsInfinity(snr)) snr = 0;
                if (snr < 0) snr = 0;
                if (snr > 90) snr = 90;
                UpdateFrequencyActivity(snr);
                if (_styleTicks % 5 == 0) UpdateQuickFavoriteState();
                // Exponential smoothing that keeps 72% of the previous value. For example,
                // smoothed 10 and new 20 give 7.2 + 5.6 = 12.8.
                _smoothed = _smoothed * 0.72 + snr * 0.28;
                string text = FormatS(_smoothed) + "   SNR " + _smoothed.ToString("0.0") + " dB";
                if (_topMeter != null) _topMeter.SignalDb = _smoothed;
                if (_scannerForm != null && !_scannerForm.IsDisposed)
                {
                    _scanStateLabel.Text = _scannerForm.ScannerState;
                    _scanStateLabel.ForeColor = _scannerForm.StateColor;
                    _scanCurrentLabel.Text = _scannerForm.ScannerCurrent;
                    EnsureMainTimeline();
                    if (_mainTimeline != null && !_mainTimeline.IsDisposed)
                    {
                        _mainTimeline.Position = _scannerForm.ScanPosition;
                        _mainTimeline.Count = _scannerForm.ScanCount;
                        _mainTimeline.Signal = _scannerForm.ScanSignal;
                        _mainTimeline.Active = _scannerForm.IsScanning;
                        _mainTimeline.Receiving = _scannerForm.HasSignal;
                        _mainTimeline.StatusText = _scannerForm.ScannerState + "   " + _scannerForm.ScannerCurrent;
                        _mainTimeline.Visible = _scannerForm.IsScanning;
                        PositionMainTimeline();
                        _mainTimeline.Invalidate();
                    }
                }
                _textTicks++;
                // Labels are rewritten every third tick and only when their text changed, which
                // avoids redrawing unchanged labels.
                if (_textTicks % 3 == 0)
                {
                    string side = "Signal : " + text;
                    if (_lastSideText != side) { _valueLabel.Text = side; _lastSideText = side; }
                    if (_topValue != null && _lastTopText != text) { _topValue.Text = text; _lastTopText = text; }
                }
                UpdateFavoriteInfo();
                UpdateDashboardFrame1(snr);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Classifies the caption case-insensitively into one of four buttons. Checks run in order,
        /// so "FAV" wins over "CW", and any unrecognised text becomes the DX button. For example,
        /// "Morse" gives DECO with key "cw".
        /// </summary>
        private Button QuickButton(string text, Color accent)
        {
            string label;
            string key;
            string upper = (text ?? string.Empty).ToUpperInvariant();
            if (upper.Contains("FAV")) { label = "FAV"; key = "fav"; }
            else if (upper.Contains("DECO") || upper.Contains("CW") || upper.Contains("MORSE")) { label = "DECO"; key = "cw"; }
            else if (upper.Contains("TRAD")) { label = "TRAD"; key = "trad"; }
            else { label = "DX"; key = "dx"; }
            DashboardQuickButton button = new DashboardQuickButton(key, label, accent);
            button.AutoSize = false;
            button.Size = new Size(84, 27);
            button.Font = new Font(button.Font.FontFamily, 8F, FontStyle.Bold);
            return button;
        }
    }
}
