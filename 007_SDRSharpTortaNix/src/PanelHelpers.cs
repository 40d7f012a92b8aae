/*
 * Provides the helpers behind an SDR# plugin panel. ModernTrackBarSkin is a vertical slider that
 * draws and drives an existing SDR# trackbar only through reflection. CableAudioMonitor relays a
 * virtual-cable capture device to a chosen playback device and looks for a steady CW tone.
 * VirtualCableAudioFeeder and DirectAudioRecorder are IRealProcessor hooks: their Process runs on
 * the audio path, while UI calls such as Enabled, StartRecording or StopRecording change the
 * NAudio or file state under each class's private lock. CwBridgeProbe gathers CW decoding counters
 * and an envelope capture into a text report.
 */
using System;
using System.Drawing;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Reflection;
using System.Diagnostics;
using SDRSharp.Common;
using SDRSharp.Radio;
using System.Text.RegularExpressions;
using NAudio.Wave;

namespace SDRSharp.TortaNix
{
    /// <summary>
    /// Skin compact pour les TrackBar SDR# existantes (SmoothTrackBar / NoCueTrackbar).
    /// Le contrôle d'origine n'est PAS remplacé : ses propriétés sont lues et écrites
    /// par réflexion.
    /// </summary>
    internal sealed class ModernTrackBarSkin : Control
    {
        /// <summary>
        /// The skin keeps no value of its own: every paint, drag and wheel step reads Minimum,
        /// Maximum and Value back from this control.
        /// </summary>
        public readonly Control Target;
        private readonly Color _accent;
        private readonly Color _background;
        private bool _dragging;
        /// <summary>
        /// Environment.TickCount of the last FFT offset notification, used to allow at most one
        /// notification per 75 ms while dragging.
        /// </summary>
        private int _lastOffsetNotifyTick;

        public ModernTrackBarSkin(Control target, Color accent, Color background)
        {
            Target = target;
            _accent = accent;
            _background = background;
            // The scale is laid out from the current Height, so a resize must repaint everything.
            // Double buffering avoids flicker while dragging.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            Cursor = Cursors.Hand;
            TabStop = false;
        }

        /// <summary>
        /// Looks up a public property by name and converts its value to int. A missing or
        /// write-only property, or any conversion error, returns fallback, so painting does not
        /// throw for targets that lack a member.
        /// </summary>
        private int GetInt(string name, int fallback)
        {
            try
            {
                PropertyInfo p = Target.GetType().GetProperty(name);
                if (p != null && p.CanRead) return Convert.ToInt32(p.GetValue(Target, null));
            }
            catch { }
            return fallback;
        }

        /// <summary>
        /// Converts to the property's own type before setting it, for example int or decimal. If
        /// anything fails, the exception is swallowed and the target keeps its old value.
        /// </summary>
        private void SetInt(string name, int value)
        {
            try
            {
                PropertyInfo p = Target.GetType().GetProperty(name);
                if (p != null && p.CanWrite)
                {
                    object converted = Convert.ChangeType(value, p.PropertyType);
                    p.SetValue(Target, converted, null);
                }
            }
            catch { }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Piste ultra-fine, échelle à graduations intégrées.
            base.OnPaint(e);
            // The background is cleared before the Target check, so a disposed target leaves a
            // blank control instead of a stale knob.
            e.Graphics.Clear(Color.FromArgb(5, 20, 37));
            if (Target == null || Target.IsDisposed) return;

            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            int minimum = GetInt("Minimum", 0);
            int maximum = GetInt("Maximum", 100);
            int current = GetInt("Value", minimum);
            // A zero range gives 0 rather than a division by zero. The clamp pins out-of-range
            // values to an end of the scale.
            float norm = maximum == minimum ? 0f : (float)(current - minimum) / (float)(maximum - minimum);
            norm = Math.Max(0f, Math.Min(1f, norm));

            // Axe vertical : les valeurs hautes sont en haut.
            int left = 14;
            int top = 8;
            int bottom = Math.Max(top + 1, Height - 8);
            // Example: with Height 100, top is 8 and bottom is 92. Minimum 0, Maximum 100 and
            // Value 25 give norm 0.25, so cursorY = 92 - 0.25*84 = 71.
            int cursorY = (int)Math.Round(bottom - norm * (bottom - top));

            using (Pen axis = new Pen(Color.FromArgb(55, 100, 122), 2.0f))
            using (Pen active = new Pen(_accent, 2.6f))
            using (Pen tickMinor = new Pen(Color.FromArgb(72, 138, 162), 1.0f))
            using (Pen tickReference = new Pen(_accent, 2.0f))
            using (SolidBrush knob = new SolidBrush(Color.FromArgb(9, 45, 66)))
            using (SolidBrush mark = new SolidBrush(Color.FromArgb(228, 252, 255)))
            {
                int divisions = 10;
                for (int i = 0; i <= divisions; i++)
                {
                    // Eleven ticks are spread evenly from top to bottom. Indices 0, 5 and 10 (the
                    // ends and the middle) are 8 px long; the others are 5 px.
                    int y = top + (int)Math.Round((bottom - top) * i / (double)divisions);
                    int w = (i % 5 == 0) ? 8 : 5;
                    e.Graphics.DrawLine(tickMinor, left + 10, y, left + 10 + w, y);
                }
                e.Graphics.DrawLine(axis, left, top, left, bottom);
                // The accent segment runs from the knob down to the bottom, so the filled part
                // grows upward as the value rises.
                e.Graphics.DrawLine(active, left, cursorY, left, bottom);
                // A 16 px knob and a 6 px inner mark, both centred on the axis at cursorY.
                Rectangle knobBound = new Rectangle(left - 8, cursorY - 8, 16, 16);
                Rectangle markBound = new Rectangle(left - 3, cursorY - 3, 6, 6);
                e.Graphics.FillEllipse(knob, knobBound);
                e.Graphics.DrawEllipse(tickReference, knobBound);
                e.Graphics.FillEllipse(mark, markBound);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left || !Enabled) return;
            _dragging = true;
            // Mouse capture keeps move and release events coming here even after the pointer
            // leaves the control during a drag.
            Capture = true;
            SetFromY(e.Y);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (_dragging && Enabled) SetFromY(e.Y);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button == MouseButtons.Left)
            {
                _dragging = false;
                Capture = false;
                // A forced notification on release makes sure the final position reaches SDR# even
                // if the last drag update was throttled.
                if (IsFftOffsetTarget()) NotifyFftOffsetChanged(true);
            }
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (Target == null || Target.IsDisposed || !Enabled) return;
            // The step is SmallChange, but at least 1. Only the sign of Delta is used, so each
            // wheel event moves the value by exactly one step.
            int step = Math.Max(1, GetInt("SmallChange", 1));
            SetNativeValue(GetInt("Value", 0) + (e.Delta > 0 ? step : -step));
            if (IsFftOffsetTarget()) NotifyFftOffsetChanged(true);
        }

        private void SetFromY(int mouseY)
        {
            if (Target == null || Target.IsDisposed) return;
            int minimum = GetInt("Minimum", 0);
            int maximum = GetInt("Maximum", 100);
            int top = 8;
            int bottom = Math.Max(top + 1, Height - 8);
            // This is the inverse of the paint mapping. With Height 100, y = 50 gives normalized
            // (92-50)/84 = 0.5, and Minimum 0, Maximum 100 give value 50. Clicks above top or
            // below bottom select Maximum or Minimum.
            int boundedY = Math.Max(top, Math.Min(bottom, mouseY));
            double normalized = (bottom - boundedY) / (double)(bottom - top);
            int value = minimum + (int)Math.Round(normalized * (maximum - minimum));
            SetNativeValue(value);
        }

        private void SetNativeValue(int value)
        {
            if (Target == null || Target.IsDisposed) return;
            int minimum = GetInt("Minimum", 0);
            int maximum = GetInt("Maximum", 100);
            // The range is read again here, because wheel steps arrive without the clamp that
            // SetFromY applies.
            value = Math.Max(minimum, Math.Min(maximum, value));
            SetInt("Value", value);

            // Pour le décalage FFT, il faut invoquer directement le gestionnaire
            // SDR# correspondant au curseur. Sinon le skin déplace bien le bouton
            // vertical, mais il ne met pas à jour fftOffsetValueLabel ni la vue.
            if (IsFftOffsetTarget())
            {
                NotifyFftOffsetChanged(false);
            }
            else
            {
                try
                {
                    // Other targets get their protected OnScroll invoked, so they raise their
                    // Scroll event as if the user had moved them.
                    MethodInfo onScroll = Target.GetType().GetMethod("OnScroll", BindingFlags.Instance | BindingFlags.NonPublic);
                    if (onScroll != null) onScroll.Invoke(Target, new object[] { EventArgs.Empty });
                }
                catch { }
            }
            // Invalidate repaints the knob at the new value.
            Invalidate();
        }

        private bool IsFftOffsetTarget()
        {
            // The FFT offset slider is recognised only by its control Name, compared without
            // regard to case.
            try { return Target != null && String.Equals(Target.Name, "fftOffsetTrackBar", StringComparison.OrdinalIgnoreCase); }
            catch { return false; }
        }

        private void NotifyFftOffsetChanged(bool force)
        {
            if (!IsFftOffsetTarget() || Target.IsDisposed) return;

            // Rafraîchissement limité pendant le glissement.
            int tick = Environment.TickCount;
            // The unchecked subtraction keeps the interval correct when TickCount wraps from
            // positive to negative. Forced calls and calls made outside a drag are never
            // throttled.
            if (!force && _dragging && unchecked(tick - _lastOffsetNotifyTick) < 75) return;
            _lastOffsetNotifyTick = tick;

            // Chemin prioritaire : appeler exactement la logique interne SDR#.
            try
            {
                Form form = Target.FindForm();
                if (form != null && !form.IsDisposed)
                {
                    // This is the form's private Scroll handler for the slider. After it succeeds
                    // the method returns, so OnScroll is not raised as well.
                    MethodInfo original = form.GetType().GetMethod("fftOffsetTrackBar_Scroll", BindingFlags.Instance | BindingFlags.NonPublic);
                    if (original != null)
                    {
                        original.Invoke(form, new object[] { Target, EventArgs.Empty });
                        return;
                    }
                }
            }
            catch { }

            // Fallback : événement standard du contrôle cible.
            try
            {
                // Used only when the form or its handler cannot be found or fails.
                MethodInfo onScroll = Target.GetType().GetMethod("OnScroll", BindingFlags.Instance | BindingFlags.NonPublic);
                if (onScroll != null) onScroll.Invoke(Target, new object[] { EventArgs.Empty });
            }
            catch { }
        }
    }

    /// <summary>
    /// Relaie CABLE Output vers la sortie audio choisie et y détecte une porteuse CW.
    /// </summary>
    internal sealed class CableAudioMonitor : IDisposable
    {
        /// <summary>
        /// Counts incoming stereo frames so that only one frame in four is kept for analysis, which
        /// turns 48 kHz into 12 kHz.
        /// </summary>
        private int _toneDecimateCounter;
        private readonly object _toneSync = new object();
        /// <summary>
        /// A rolling window of decimated mono samples. Like all the tone state below, it is touched
        /// only under _toneSync.
        /// </summary>
        private readonly List<float> _toneSamples = new List<float>(16384);
        private int _suggestedCarrierHz = 700;
        private double _suggestedConfidence;
        private bool _cwLikely;
        /// <summary>
        /// Consecutive candidate detections near _cwLastHz. Three of them set the lock.
        /// </summary>
        private int _cwStableHits;
        /// <summary>
        /// Consecutive analyses with no candidate. Sixteen of them clear the lock.
        /// </summary>
        private int _cwMissHits;
        /// <summary>
        /// Smoothed carrier frequency being tracked. 0 means no track.
        /// </summary>
        private int _cwLastHz;

        /// <summary>
        /// Raised with the smoothed frequency and the confidence on every analysis while the lock
        /// holds. It runs on the capture callback with _toneSync held.
        /// </summary>
        public event Action<int, double> ToneDetected;
        public int SuggestedCarrierHz { get { lock (_toneSync) return _suggestedCarrierHz; } }
        public bool CwLikely { get { lock (_toneSync) return _cwLikely; } }
        private NAudio.Wave.WaveInEvent _waveIn;
        private NAudio.Wave.WaveOutEvent _waveOut;
        private NAudio.Wave.BufferedWaveProvider _buffer;

        public bool Start(string savedOutputText)
        {
            // Releases any devices from an earlier Start, then clears the detection state so
            // readers do not see a lock left over from the last session.
            Dispose();
            lock (_toneSync)
            {
                _cwLikely = false;
                _cwStableHits = 0;
                _cwMissHits = 0;
                _cwLastHz = 0;
                _suggestedCarrierHz = 700;
                _suggestedConfidence = 0.0;
            }
            try
            {
                int captureIndex = FindCableOutputCapture();
                int playbackIndex = FindPlaybackDevice(savedOutputText);
                // Both devices must exist; otherwise nothing is opened and the method returns
                // false.
                if (captureIndex < 0 || playbackIndex < 0) return false;

                _waveIn = new NAudio.Wave.WaveInEvent();
                _waveIn.DeviceNumber = captureIndex;
                // 48 kHz, 16-bit stereo. This matches the 4-byte frames parsed in OnDataAvailable
                // and the 12 kHz rate assumed by the analysis.
                _waveIn.WaveFormat = new NAudio.Wave.WaveFormat(48000, 16, 2);
                _waveIn.BufferMilliseconds = 60;
                _waveIn.NumberOfBuffers = 3;

                _buffer = new NAudio.Wave.BufferedWaveProvider(_waveIn.WaveFormat);
                // A 500 ms buffer that discards overflow: if playback stalls, new capture data is
                // dropped instead of growing the buffer or throwing.
                _buffer.BufferDuration = TimeSpan.FromMilliseconds(500);
                _buffer.DiscardOnBufferOverflow = true;

                _waveOut = new NAudio.Wave.WaveOutEvent();
                _waveOut.DeviceNumber = playbackIndex;
                _waveOut.DesiredLatency = 100;
                _waveOut.Init(_buffer);

                _waveIn.DataAvailable += OnDataAvailable;
                // Playback starts before capture, so the buffer is already being drained when the
                // first block arrives.
                _waveOut.Play();
                _waveIn.StartRecording();
                return true;
            }
            catch
            {
                Dispose();
                return false;
            }
        }

        private void OnDataAvailable(object sender, NAudio.Wave.WaveInEventArgs e)
        {
            try
            {
                // The raw bytes are relayed to playback unchanged before any analysis, so
                // detection never delays the audio.
                if (_buffer != null && e != null && e.BytesRecorded > 0) _buffer.AddSamples(e.Buffer, 0, e.BytesRecorded);
                if (e == null || e.BytesRecorded < 4) return;
                lock (_toneSync)
                {
                    for (int i = 0; i + 3 < e.BytesRecorded; i += 4)
                    {
                        short left = (short)(e.Buffer[i] | (e.Buffer[i + 1] << 8));
                        short right = (short)(e.Buffer[i + 2] | (e.Buffer[i + 3] << 8));
                        // The sum of both channels over 65536 equals their average scaled to about
                        // ±1.
                        float m = ((float)left + right) / 65536.0f;
                        // 12 kHz suffit largement pour 300-1900 Hz.
                        if ((_toneDecimateCounter++ & 3) != 0) continue;
                        _toneSamples.Add(m);
                    }
                    // Analysis starts once 4096 samples are stored, then the window is cut to its
                    // last 2048. Consecutive windows therefore overlap by half, and an analysis
                    // runs after each 2048 new samples, about 171 ms at 12 kHz.
                    if (_toneSamples.Count >= 4096)
                    {
                        AnalyzeToneLocked();
                        if (_toneSamples.Count > 2048) _toneSamples.RemoveRange(0, _toneSamples.Count - 2048);
                    }
                }
            }
            catch { }
        }

        private void AnalyzeToneLocked()
        {
            // Goertzel 300–1900 Hz avec hystérésis temporelle et rejet de mesures isolées.
            try
            {
                int n = Math.Min(4096, _toneSamples.Count);
                int start = _toneSamples.Count - n;
                double energy = 1e-12;
                for (int i = 0; i < n; i++) { double v = _toneSamples[start + i]; energy += v * v; }
                // A mean square below 1e-8 (RMS 1e-4) counts as silence and returns without
                // touching the hit or miss counters.
                if (energy / n < 1e-8) return;
                double best = 0.0;
                int bestHz = 0;
                double noise = 0.0;
                int fine = 0;
                // Scans 161 frequencies, 10 Hz apart, over the same 4096-sample window.
                for (int hz = 300; hz <= 1900; hz += 10)
                {
                    double p = GoertzelPower(_toneSamples, start, n, 12000.0, hz);
                    noise += p;
                    fine++;
                    if (p > best) { best = p; bestHz = hz; }
                }
                // Confidence is the peak power over the mean of the other bins. Example: a best of
                // 50, with the other 160 bins summing to 1600, gives a mean of 10 and a confidence
                // of 5.0, which passes the 3.6 threshold.
                double noiseMean = fine > 1 ? (noise - best) / (fine - 1) : 0.0;
                double confidence = best / Math.Max(noiseMean, 1e-12);

                // Comparaison du pic aux puissances mesurées à ±60 Hz (peakiness).
                double pLow = GoertzelPower(_toneSamples, start, n, 12000.0, Math.Max(300, bestHz - 60));
                double pHigh = GoertzelPower(_toneSamples, start, n, 12000.0, Math.Min(1900, bestHz + 60));
                // Peakiness compares the peak with the average power 60 Hz on each side. This
                // rejects broad humps, which score high against the whole band but not against
                // their neighbours. Near 300 Hz or 1900 Hz the offsets are clamped to the band
                // edge.
                double peakiness = best / Math.Max((pLow + pHigh) * 0.5, 1e-12);

                // Hystérésis : la porteuse doit être présente et stable sur plusieurs mesures.
                bool candidate = bestHz > 0 && confidence >= 3.6 && peakiness >= 1.35;
                if (candidate)
                {
                    // A candidate within 55 Hz of the track counts as the same carrier. The track
                    // is smoothed by 0.7/0.3, so 700 followed by 720 gives 706. A jump larger than
                    // 55 Hz restarts the count at 1.
                    if (_cwLastHz == 0 || Math.Abs(bestHz - _cwLastHz) <= 55)
                    {
                        _cwStableHits++;
                        _cwLastHz = _cwLastHz == 0 ? bestHz : (int)Math.Round(_cwLastHz * 0.7 + bestHz * 0.3);
                    }
                    else
                    {
                        _cwStableHits = 1;
                        _cwLastHz = bestHz;
                    }
                    _cwMissHits = 0;
                    // The lock needs three consecutive hits, about half a second. Each later hit
                    // refreshes the suggestion and raises ToneDetected.
                    if (_cwStableHits >= 3)
                    {
                        _cwLikely = true;
                        _suggestedCarrierHz = _cwLastHz;
                        _suggestedConfidence = confidence;
                        if (ToneDetected != null) ToneDetected(_suggestedCarrierHz, confidence);
                    }
                }
                else
                {
                    // One miss breaks the run of hits, but the lock clears only after 16
                    // consecutive misses, about 2.7 s. SuggestedCarrierHz keeps its last value
                    // after that.
                    _cwStableHits = 0;
                    _cwMissHits++;
                    // Ne perdre le verrou qu'après une absence nette.
                    if (_cwMissHits >= 16)
                    {
                        _cwLikely = false;
                        _cwLastHz = 0;
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Goertzel filter with a Hann window applied to each sample. It returns the squared
        /// magnitude at hz for sample rate fs. The Max with 0 hides small negative results caused
        /// by rounding.
        /// </summary>
        private static double GoertzelPower(List<float> x, int start, int count, double fs, double hz)
        {
            double w = 2.0 * Math.PI * hz / fs;
            double coeff = 2.0 * Math.Cos(w);
            double s0 = 0.0, s1 = 0.0, s2 = 0.0;
            for (int i = 0; i < count; i++)
            {
                double window = 0.5 - 0.5 * Math.Cos(2.0 * Math.PI * i / Math.Max(1, count - 1));
                s0 = x[start + i] * window + coeff * s1 - s2;
                s2 = s1;
                s1 = s0;
            }
            return Math.Max(0.0, s1 * s1 + s2 * s2 - coeff * s1 * s2);
        }
        /// <summary>
        /// Returns the index of the first capture device whose name matches the cable-output
        /// patterns, or -1 if there is none or enumeration fails.
        /// </summary>
        private static int FindCableOutputCapture()
        {
            try
            {
                for (int i = 0; i < NAudio.Wave.WaveIn.DeviceCount; i++)
                {
                    NAudio.Wave.WaveInCapabilities c = NAudio.Wave.WaveIn.GetCapabilities(i);
                    string name = (c.ProductName ?? string.Empty).Trim();
                    if (name.IndexOf("CABLE Output", StringComparison.OrdinalIgnoreCase) >= 0 ||
                        (name.IndexOf("VB-Audio", StringComparison.OrdinalIgnoreCase) >= 0 && name.IndexOf("Output", StringComparison.OrdinalIgnoreCase) >= 0))
                        return i;
                }
            }
            catch { }
            return -1;
        }

        /// <summary>
        /// Picks the playback device whose name best fits the saved setting. If none fits, it falls
        /// back to the first device that is not the cable's input side. It returns -1 only when
        /// enumeration throws or no device qualifies.
        /// </summary>
        private static int FindPlaybackDevice(string savedOutputText)
        {
            string saved = Normalize(savedOutputText);
            try
            {
                int fallback = -1;
                for (int i = 0; i < NAudio.Wave.WaveOut.DeviceCount; i++)
                {
                    NAudio.Wave.WaveOutCapabilities c = NAudio.Wave.WaveOut.GetCapabilities(i);
                    string name = (c.ProductName ?? string.Empty).Trim();
                    string candidate = Normalize(name);
                    // Excluded devices are never taken as the fallback, but a saved name can still
                    // select them through the matches below.
                    bool excluded = candidate.Contains("CABLEINPUT") || (candidate.Contains("VBAUDIO") && candidate.Contains("INPUT"));
                    if (!excluded && fallback < 0) fallback = i;
                    // After normalizing, either name may contain the other. Names of 2 characters
                    // or fewer are skipped, so very short names do not match everything.
                    if (saved.Length > 0 && candidate.Length > 2 && (saved.Contains(candidate) || candidate.Contains(saved))) return i;
                    // A second test, used when both names are longer than 10 characters: one must
                    // start with the first 18 characters of the other. This catches names that
                    // differ only in how they end.
                    if (saved.Length > 10 && candidate.Length > 10 &&
                        (saved.StartsWith(candidate.Substring(0, Math.Min(candidate.Length, 18))) || candidate.StartsWith(saved.Substring(0, Math.Min(saved.Length, 18))))) return i;
                }
                return fallback;
            }
            catch { return -1; }
        }

        private static string Normalize(string value)
        {
            // Example: "MME: Speakers (USB)" becomes "SPEAKERSUSB". The three API tags are removed
            // wherever they appear, even inside another word.
            if (String.IsNullOrEmpty(value)) return String.Empty;
            StringBuilder sb = new StringBuilder(value.Length);
            foreach (char c0 in value.ToUpperInvariant())
                if (Char.IsLetterOrDigit(c0)) sb.Append(c0);
            return sb.ToString().Replace("MME", string.Empty).Replace("DIRECTSOUND", string.Empty).Replace("WINDOWSWASAPI", string.Empty);
        }

        public void Dispose()
        {
            // Recording stops before disposal so no further DataAvailable calls feed the buffer.
            // Each step is guarded on its own, so Dispose can be called repeatedly, including from
            // Start.
            try { if (_waveIn != null) _waveIn.StopRecording(); } catch { }
            try { if (_waveIn != null) _waveIn.Dispose(); } catch { }
            try { if (_waveOut != null) _waveOut.Stop(); } catch { }
            try { if (_waveOut != null) _waveOut.Dispose(); } catch { }
            _waveIn = null;
            _waveOut = null;
            _buffer = null;
        }
    }

    /// <summary>
    /// Envoie l'audio SDR# vers CABLE Input, rééchantillonné à 48 kHz avec gain automatique.
    /// </summary>
    internal sealed class VirtualCableAudioFeeder : IRealProcessor
    {
        private NAudio.Wave.WaveOutEvent _waveOut;
        private NAudio.Wave.BufferedWaveProvider _buffered;
        /// <summary>
        /// Volatile because Process reads it on the audio path while the UI writes it.
        /// </summary>
        private volatile bool _enabled;
        private double _sampleRate;
        private int _activeRate;
        private readonly object _sync = new object();

        public bool Enabled
        {
            get { return _enabled; }
            // Disabling closes the device at once. Enabling only sets the flag, and the next
            // Process call reopens the device.
            set { _enabled = value; if (!value) CloseOutput(); }
        }

        public double SampleRate { get { return _sampleRate; } set { _sampleRate = value; } }
        public bool Bypass { get; set; }

        // Gain automatique lissé, appliqué avant l'envoi vers le câble virtuel.
        private double _gain = 1.0;

        public unsafe void Process(float* audioBuffer, int length)
        {
            // The method only reads audioBuffer, so SDR#'s own audio is never altered, whatever
            // happens here.
            if (!_enabled || Bypass || audioBuffer == null || length <= 0) return;

            // Sortie toujours à 48 kHz.
            int sourceRate = (int)Math.Round(_sampleRate); if (sourceRate < 8000) sourceRate = 48000;
            // When no cable device is found, this buffer is skipped, and each later call searches
            // the devices again.
            if (!EnsureOutput(48000)) return;

            // Suiveur de crête : gain lissé qui ramène le niveau crête vers 0.5,
            // borné entre 0.25 et 800.
            double peak = 0.0;
            for (int i = 0; i < length; i++)
            {
                double v = Math.Abs(audioBuffer[i]);
                if (v > peak) peak = v;
            }
            if (peak > 0.000001)
            {
                // Example: a peak of 0.01 gives a target of 50. Starting from gain 1, one buffer
                // moves the gain to 0.9 + 5 = 5.9, so large jumps take several buffers.
                double target = 0.5 / peak;
                if (target < 0.25) target = 0.25;
                if (target > 800.0) target = 800.0;
                _gain = _gain * 0.90 + target * 0.10;
            }

            // Resampling linéaire vers 48 kHz, gain et écrêtage.
            int output = Math.Max(1, (int)Math.Round(length * 48000.0 / sourceRate));
            byte[] pcm = new byte[output * 2];
            for (int i = 0; i < output; i++)
            {
                double srcPos = i * (double)sourceRate / 48000.0;
                int i0 = (int)srcPos;
                // These guards keep both interpolation indices inside the buffer at its last
                // sample.
                if (i0 >= length) i0 = length - 1;
                int i1 = Math.Min(length - 1, i0 + 1);
                double frac = srcPos - i0;
                double sample = audioBuffer[i0] + (audioBuffer[i1] - audioBuffer[i0]) * frac;
                sample = sample * _gain;
                // The clip at ±0.92 caps output at ±30146 of 32767, leaving some headroom.
                if (sample > 0.92) sample = 0.92;
                if (sample < -0.92) sample = -0.92;
                short s16 = (short)Math.Round(sample * 32767.0);
                // 16-bit PCM is written low byte first, as the mono WaveFormat expects.
                pcm[i * 2] = (byte)(s16 & 0xff);
                pcm[i * 2 + 1] = (byte)((s16 >> 8) & 0xff);
            }
            lock (_sync)
            {
                // Adding under _sync keeps CloseOutput from nulling the buffer mid-write. Data
                // beyond 750 ms is discarded.
                try { if (_buffered != null) _buffered.AddSamples(pcm, 0, pcm.Length); }
                catch { }
            }
        }

        private bool EnsureOutput(int rate)
        {
            lock (_sync)
            {
                // If the device is already open at the requested rate, this returns at once, which
                // is the path taken on every buffer after the first.
                if (_waveOut != null && _buffered != null && _activeRate == rate) return true;

                // Anything partly open is released first, so a failed search or a failed init
                // leaves no device behind.
                CloseOutputLocked();
                try
                {
                    int index = -1;
                    for (int i = 0; i < NAudio.Wave.WaveOut.DeviceCount; i++)
                    {
                        NAudio.Wave.WaveOutCapabilities caps = NAudio.Wave.WaveOut.GetCapabilities(i);
                        string name = caps.ProductName == null ? String.Empty : caps.ProductName;
                        // Périphérique CABLE Input, ou VB-Audio portant « Input ».
                        if (name.IndexOf("CABLE Input", StringComparison.OrdinalIgnoreCase) >= 0 ||
                            (name.IndexOf("VB-Audio", StringComparison.OrdinalIgnoreCase) >= 0 &&
                             name.IndexOf("Input", StringComparison.OrdinalIgnoreCase) >= 0))
                        {
                            index = i; break;
                        }
                    }
                    if (index < 0) return false;

                    // Mono 16-bit at rate, matching the byte layout built in Process.
                    _buffered = new NAudio.Wave.BufferedWaveProvider(new NAudio.Wave.WaveFormat(rate, 16, 1));
                    _buffered.BufferDuration = TimeSpan.FromMilliseconds(750);
                    _buffered.DiscardOnBufferOverflow = true;
                    _waveOut = new NAudio.Wave.WaveOutEvent();
                    _waveOut.DeviceNumber = index;
                    _waveOut.DesiredLatency = 120;
                    _waveOut.Init(_buffered);
                    _waveOut.Play();
                    _activeRate = rate;
                    return true;
                }
                catch
                {
                    CloseOutputLocked();
                    return false;
                }
            }
        }

        private void CloseOutput() { lock (_sync) CloseOutputLocked(); }
        private void CloseOutputLocked()
        {
            try { if (_waveOut != null) _waveOut.Stop(); } catch { }
            try { if (_waveOut != null) _waveOut.Dispose(); } catch { }
            _waveOut = null;
            _buffered = null;
            _activeRate = 0;
            // The gain starts again from unity when the output is reopened.
            _gain = 1.0;
        }

    }

    internal sealed class DirectAudioRecorder : IRealProcessor
    {
        private bool _bypass;
        private System.IO.FileStream _stream;
        private long _dataBytes;
        private readonly object _sync = new object();
        private bool _enabled = true;
        private double _sampleRate = 48000.0;
        /// <summary>
        /// Scratch buffer reused between calls. It grows by doubling and never shrinks.
        /// </summary>
        private byte[] _pcm = new byte[8192];
        private int _recordSampleRate = 48000;
        private string _path = String.Empty;

        public bool Enabled { get { return _enabled; } set { _enabled = value; } }
        public bool Bypass { get { return _bypass; } set { _bypass = value; } }
        /// <summary>
        /// Values of 1000 or less are ignored, so the last valid rate is kept.
        /// </summary>
        public double SampleRate { get { return _sampleRate; } set { if (value > 1000) _sampleRate = value; } }
        public bool IsRecording { get { lock (_sync) return _stream != null; } }
        public string CurrentPath { get { lock (_sync) return _path; } }

        public bool StartRecording(string path)
        {
            if (String.IsNullOrEmpty(path)) return false;
            lock (_sync)
            {
                try
                {
                    // Any earlier recording is finalized first, with its header rewritten.
                    StopRecordingLocked();
                    string directory = System.IO.Path.GetDirectoryName(path);
                    if (!String.IsNullOrEmpty(directory)) System.IO.Directory.CreateDirectory(directory);
                    // The rate is fixed at start and used for both header writes. Later SampleRate
                    // changes do not affect this file. The range is 8000 to 384000, and lower
                    // values fall back to 48000.
                    _recordSampleRate = (int)Math.Round(_sampleRate);
                    if (_recordSampleRate < 8000) _recordSampleRate = 48000;
                    if (_recordSampleRate > 384000) _recordSampleRate = 384000;
                    // CreateNew makes an existing file an error, so StartRecording returns false
                    // instead of overwriting. FileShare.Read lets other programs read the file
                    // while it grows.
                    _stream = new System.IO.FileStream(path, System.IO.FileMode.CreateNew, System.IO.FileAccess.Write, System.IO.FileShare.Read, 1 << 16, System.IO.FileOptions.SequentialScan);
                    _dataBytes = 0;
                    _path = path;
                    // The header is written with zero sizes until StopRecording writes the real
                    // ones.
                    WriteWaveHeader(_stream, _recordSampleRate, 0);
                    _stream.Flush();
                    return true;
                }
                catch
                {
                    try { if (_stream != null) _stream.Close(); } catch { }
                    _stream = null;
                    _dataBytes = 0;
                    _path = String.Empty;
                    return false;
                }
            }
        }

        public void StopRecording()
        {
            lock (_sync) StopRecordingLocked();
        }

        /// <summary>
        /// Seeks back and rewrites the header with the byte count, then closes. A header failure
        /// still lets the stream close and the state reset.
        /// </summary>
        private void StopRecordingLocked()
        {
            if (_stream == null) return;
            try
            {
                long total = _dataBytes;
                _stream.Seek(0, System.IO.SeekOrigin.Begin);
                WriteWaveHeader(_stream, _recordSampleRate, total);
                _stream.Flush();
            }
            catch { }
            try { _stream.Close(); } catch { }
            _stream = null;
            _dataBytes = 0;
            _path = String.Empty;
        }

        public unsafe void Process(float* audioBuffer, int length)
        {
            // Audio is only copied to the file. The samples in audioBuffer are left as they are.
            if (!_enabled || audioBuffer == null || length <= 0) return;
            lock (_sync)
            {
                if (_stream == null) return;
                try
                {
                    // Overflow throws here and lands in the catch, which ends the recording.
                    int bytes = checked(length * 2);
                    if (_pcm.Length < bytes)
                    {
                        int next = _pcm.Length;
                        while (next < bytes) next = next << 1;
                        _pcm = new byte[next];
                    }

                    int o = 0;
                    for (int i = 0; i < length; i++)
                    {
                        double v = audioBuffer[i];
                        // Clamping to ±1 keeps v*32767 inside the short range.
                        if (v > 1.0) v = 1.0;
                        else if (v < -1.0) v = -1.0;
                        short s = (short)Math.Round(v * 32767.0);
                        _pcm[o++] = (byte)(s & 0xff);
                        _pcm[o++] = (byte)((s >> 8) & 0xff);
                    }
                    _stream.Write(_pcm, 0, bytes);
                    _dataBytes += bytes;
                }
                catch
                {
                    // Ne jamais bloquer le thread DSP à cause de l'enregistrement.
                    StopRecordingLocked();
                }
            }
        }

        /// <summary>
        /// Builds the 44-byte header for 16-bit mono PCM WAV and writes it at the stream's current
        /// position.
        /// </summary>
        private static void WriteWaveHeader(System.IO.Stream s, int sampleRate, long dataBytes)
        {
            if (dataBytes < 0) dataBytes = 0;
            // The data size is saturated to the 32-bit limit of the field.
            if (dataBytes > 0xffffffffL) dataBytes = 0xffffffffL;
            uint data = (uint)dataBytes;
            // The RIFF size is the data size plus the 36 header bytes after the size field. It
            // saturates instead of wrapping.
            uint riff = data > (uint.MaxValue - 36) ? uint.MaxValue : (uint)(data + 36);
            byte[] h = new byte[44];
            PutAscii(h, 0, "RIFF");
            PutUInt32(h, 4, riff);
            PutAscii(h, 8, "WAVE");
            PutAscii(h, 12, "fmt ");
            // From offset 16: fmt chunk size 16, format 1 (PCM), 1 channel, sample rate, byte rate
            // rate*2, block align 2, 16 bits.
            PutUInt32(h, 16, 16);
            PutUInt16(h, 20, 1);
            PutUInt16(h, 22, 1);
            PutUInt32(h, 24, (uint)sampleRate);
            PutUInt32(h, 28, (uint)(sampleRate * 2));
            PutUInt16(h, 32, 2);
            PutUInt16(h, 34, 16);
            PutAscii(h, 36, "data");
            PutUInt32(h, 40, data);
            s.Write(h, 0, h.Length);
        }
        private static void PutAscii(byte[] b, int offset, string value) { for (int i = 0; i < value.Length; i++) b[offset + i] = (byte)value[i]; }
        private static void PutUInt16(byte[] b, int offset, ushort value) { b[offset] = (byte)(value & 0xff); b[offset + 1] = (byte)((value >> 8) & 0xff); }
        private static void PutUInt32(byte[] b, int offset, uint value) { b[offset] = (byte)(value & 0xff); b[offset + 1] = (byte)((value >> 8) & 0xff); b[offset + 2] = (byte)((value >> 16) & 0xff); b[offset + 3] = (byte)((value >> 24) & 0xff); }
    }

    /// <summary>
    /// Collects counters and an envelope capture from the CW decoding path for status lines and
    /// reports. Every member locks _sync, so producer and UI threads can call it concurrently.
    /// </summary>
    internal sealed class CwBridgeProbe
    {
        private readonly object _sync = new object();
        /// <summary>
        /// Holds at most 60000 envelope values.
        /// </summary>
        private readonly float[] _envelope = new float[60000];
        private int _count;
        private string _state = "attente IQ";
        private string _decoded = string.Empty;
        private int _letters;
        private int _edges;
        private bool _key;
        private double _rate;
        private double _iqPeak;
        private double _filteredPeak;
        private float _threshold;
        public CwBridgeProbe() { }
        public void Reset()
        {
            lock (_sync)
            {
                // Clears all counters and the capture before a new session.
                _count = _letters = _edges = 0; _key = false; _rate = _iqPeak = _filteredPeak = 0; _threshold = 0;
                _state = "acquisition"; _decoded = string.Empty;
            }
        }
        public void State(string state) { lock (_sync) _state = state; }
        public void Input(double rate, double peak)
        {
            // Keeps the latest rate and the highest peak seen since Reset.
            lock (_sync) { _rate = rate; if (peak > _iqPeak) _iqPeak = peak; }
        }
        public void Tick(float envelope, bool keyed, float threshold)
        {
            lock (_sync)
            {
                // Once the array is full, new values are dropped, but peak, threshold and the edge
                // count keep updating.
                if (_count < _envelope.Length) _envelope[_count++] = envelope;
                if (envelope > _filteredPeak) _filteredPeak = envelope;
                _threshold = threshold;
                // Counts each change of key state, in either direction.
                if (keyed != _key) { _edges++; _key = keyed; }
                _state = "analyse IQ";
            }
        }
        /// <summary>
        /// The cap is checked before appending and the whole value is appended, so the text can end
        /// just past 4096 characters. _letters counts every character, including those not stored.
        /// </summary>
        public void Text(string value) { lock (_sync) { _letters += value.Length; if (_decoded.Length < 4096) _decoded += value; } }
        public string Status() { lock (_sync) return "R73 • " + _state + " • " + _rate.ToString("0") + " éch/s • " + _edges + " transitions • " + _letters + " caractères"; }
        public string Report(string frequency, string mode)
        {
            lock (_sync)
            {
                // BlockCopy copies the captured floats in memory byte order; only the first _count
                // values are taken.
                byte[] raw = new byte[_count * 4];
                Buffer.BlockCopy(_envelope, 0, raw, 0, raw.Length);
                // Status is called with _sync already held, which works because lock is reentrant
                // on the same thread. "R" with the invariant culture gives round-trip values with
                // a dot as the decimal separator.
                return "NORVETEC SDR R73 — diagnostic de liaison CW\r\n" +
                    "Moteur HF 0.5.5 conserve. Application HF non modifiee.\r\n" +
                    "Frequence Hz: " + frequency + "\r\nMode: " + mode + "\r\n" + Status() + "\r\n" +
                    "Pic IQ: " + _iqPeak.ToString("R", System.Globalization.CultureInfo.InvariantCulture) + "\r\n" +
                    "Pic enveloppe: " + _filteredPeak.ToString("R", System.Globalization.CultureInfo.InvariantCulture) + "\r\n" +
                    "Seuil moteur: " + _threshold.ToString("R", System.Globalization.CultureInfo.InvariantCulture) + "\r\n" +
                    "Texte produit: " + _decoded + "\r\n" +
                    "Capture: " + _count + " valeurs float32 little-endian, une par milliseconde, avant Morse.Tick.\r\n" +
                    "ENVELOPE_BASE64=" + Convert.ToBase64String(raw) + "\r\n";
            }
        }
    }

}
