/*
 * Raw IQ comes in on the stream thread through IQTap into ProcessIQ, which fills a ring of the
 * last FftSize samples. Every MeasureInterval of sample time it runs Measure and then, while
 * scanning, Scan, both under the lock on _channels. Scan picks channels through Next and tunes
 * through Tune, which sends the tuning to the window's thread. The Add, Remove and Scan handlers
 * take the same lock, because the list, _current and _listening are shared with the stream thread.
 * Settings are read in the constructor and written by SaveSettings.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using SDRSharp.Common;
using SDRSharp.Radio;

namespace SDRSharp.FrequencyScanner
{
    /// <summary>
    /// The scanner's panel: the listed channels, Scan and Pan View. While scanning, the levels of
    /// the channels inside the received band (the screen) are measured from the raw IQ spectrum
    /// as SNR in dB; the scanner tunes to the next channel whose level reaches ScanLevel (for
    /// Detect ms), stays while it holds above ScanLevel - Hysteresis, and goes on PauseToNextScreen
    /// ms after it falls quiet. A quiet screen is left for the next one after the same pause when
    /// the source can be tuned. The demodulated audio is delayed meanwhile (AudioProcessor).
    /// </summary>
    public unsafe class FrequencyScannerPanel : UserControl
    {
        /// <summary>
        /// The spectrum covers the last 4096 samples, so a bin spans rate/4096 Hz; at 2,048,000
        /// samples/s that is 500 Hz.
        /// </summary>
        private const int FftSize = 4096;
        /// <summary>
        /// Seconds of sample time, not wall-clock time, so there are at most 20 measurements per
        /// second of stream.
        /// </summary>
        private const double MeasureInterval = 0.05;

        private readonly ISharpControl _control;
        private readonly AudioProcessor _audioProcessor;
        private readonly IQTap _iqTap;
        private readonly List<ChannelAnalizerMemoryEntry> _channels = new List<ChannelAnalizerMemoryEntry>();
        /// <summary>
        /// The channels whose whole band fit inside the received band at the last Measure; it is
        /// rebuilt on each measurement.
        /// </summary>
        private readonly HashSet<ChannelAnalizerMemoryEntry> _inScreen = new HashSet<ChannelAnalizerMemoryEntry>();
        /// <summary>
        /// The sample time at which each channel began its current run at or above ScanLevel;
        /// Detect is timed from this value.
        /// </summary>
        private readonly Dictionary<ChannelAnalizerMemoryEntry, double> _aboveSince = new Dictionary<ChannelAnalizerMemoryEntry, double>();
        /// <summary>
        /// A ring buffer where _historyPos is the next slot to write, which also makes it the
        /// oldest sample.
        /// </summary>
        private readonly Complex[] _history = new Complex[FftSize];
        private readonly Complex[] _fft = new Complex[FftSize];
        private readonly float[] _power = new float[FftSize];
        private readonly float[] _sorted = new float[FftSize];
        private readonly float[] _window = FilterBuilder.MakeWindow(WindowType.BlackmanHarris4, FftSize);
        private ScanPanView _panView;

        /// <summary>
        /// _filled counts the samples since the last retune, and _time is a clock in seconds that
        /// advances with the samples.
        /// </summary>
        private int _historyPos;
        private int _filled;
        private long _centre;
        private double _rate;
        private double _time;
        /// <summary>
        /// It starts at MinValue so the first full buffer is measured without waiting out an
        /// interval.
        /// </summary>
        private double _measuredAt = double.MinValue;

        /// <summary>
        /// Written on the window's thread and read on the stream thread.
        /// </summary>
        private volatile bool _scanning;
        private ChannelAnalizerMemoryEntry _current;
        private bool _listening;
        /// <summary>
        /// _quietSince is the last time the current channel still held, and _screenSince is when
        /// the wait on the current screen began.
        /// </summary>
        private double _quietSince;
        private double _screenSince;

        private Button scanButton;
        private Button panViewButton;
        private Label statusLabel;
        private ListBox channelListBox;
        private NumericUpDown frequencyNumericUpDown;
        private Button addButton;
        private Button removeButton;
        private Timer statusTimer;

        public FrequencyScannerPanel(ISharpControl control)
        {
            _control = control;
            InitializeComponent();
            ScanLevel = Utils.GetIntSetting("FrequencyScanner.ScanLevel", 15);
            Hysteresis = Utils.GetIntSetting("FrequencyScanner.Hysteresis", 5);
            PauseToNextScreen = Utils.GetIntSetting("FrequencyScanner.PauseToNextScreen", 1000);
            Detect = Utils.GetIntSetting("FrequencyScanner.Detect", 0);
            // Each item has the form "frequency" or "frequency:1" for a locked channel. Items that
            // do not parse are skipped, and AddChannel merges duplicates.
            foreach (var item in Utils.GetStringSetting("FrequencyScanner.Channels", "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = item.Split(':');
                if (long.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out var frequency))
                {
                    AddChannel(frequency).Skipped = parts.Length > 1 && parts[1] == "1";
                }
            }
            // Clamped because setting a NumericUpDown value outside its range throws.
            frequencyNumericUpDown.Value = Math.Max(0, Math.Min(frequencyNumericUpDown.Maximum, _control.Frequency));
            _audioProcessor = new AudioProcessor(_control);
            _iqTap = new IQTap(this);
            // The hook is registered only after the list is loaded, so ProcessIQ never sees a
            // half-built list.
            _control.RegisterStreamHook(_iqTap, ProcessorType.RawIQ);
        }

        /// <summary>
        /// How long a quiet channel or screen is kept before the scan goes on, in ms.
        /// </summary>
        public int PauseToNextScreen { get; set; }

        public int Hysteresis { get; set; }

        /// <summary>
        /// The SNR in dB a channel must reach for the scan to stop on it.
        /// </summary>
        public int ScanLevel { get; set; }

        /// <summary>
        /// How long a channel must stay at ScanLevel before the scan stops on it, in ms.
        /// </summary>
        public int Detect { get; set; }

        /// <summary>
        /// Holds the scan where it is; the step buttons still move it.
        /// </summary>
        public bool PauseScan { get; set; }

        /// <summary>
        /// Set by the step buttons: the scan moves to the next listed channel (in the direction
        /// DirectionReverse gives) and the flag clears.
        /// </summary>
        public bool NextButtonPress { get; set; }

        /// <summary>
        /// Scans down the list instead of up.
        /// </summary>
        public bool DirectionReverse { get; set; }

        public void SaveSettings()
        {
            Utils.SaveSetting("FrequencyScanner.ScanLevel", ScanLevel);
            Utils.SaveSetting("FrequencyScanner.Hysteresis", Hysteresis);
            Utils.SaveSetting("FrequencyScanner.PauseToNextScreen", PauseToNextScreen);
            Utils.SaveSetting("FrequencyScanner.Detect", Detect);
            lock (_channels)
            {
                // For example "145500000,145525000:1", where the second channel is locked.
                Utils.SaveSetting("FrequencyScanner.Channels", string.Join(",", _channels.Select(c => c.Frequency.ToString(CultureInfo.InvariantCulture) + (c.Skipped ? ":1" : ""))));
            }
        }

        public void StopScan()
        {
            // This runs without the lock; Scan stops being called at the next measurement, when
            // the stream thread reads the flag.
            _scanning = false;
            _audioProcessor.Enabled = false;
            scanButton.Text = "Scan";
        }

        private void StartScan()
        {
            lock (_channels)
            {
                // It resumes from the tuned channel if that channel is listed. Otherwise it is
                // null, and Next starts from an end of the list.
                _current = _channels.FirstOrDefault(c => c.Frequency == _control.Frequency);
                _listening = false;
                // The screen pause is counted from the start of the scan.
                _screenSince = _time;
                _aboveSince.Clear();
            }
            _audioProcessor.Enabled = true;
            _scanning = true;
            scanButton.Text = "Stop";
        }

        /// <summary>
        /// Adds the channel in frequency order, unless it is listed already.
        /// </summary>
        private ChannelAnalizerMemoryEntry AddChannel(long frequency)
        {
            ChannelAnalizerMemoryEntry entry;
            lock (_channels)
            {
                entry = _channels.FirstOrDefault(c => c.Frequency == frequency);
                if (entry == null)
                {
                    entry = new ChannelAnalizerMemoryEntry(frequency);
                    // The insert index is the number of lower frequencies, which keeps the list
                    // sorted. The list box gets the same index, so its indexes stay equal to those
                    // of _channels, which removeButton_Click relies on.
                    var index = _channels.Count(c => c.Frequency < frequency);
                    _channels.Insert(index, entry);
                    channelListBox.Items.Insert(index, Utils.GetFrequencyDisplay(frequency));
                }
            }
            return entry;
        }

        private void scanButton_Click(object sender, EventArgs e)
        {
            if (_scanning)
            {
                StopScan();
            }
            else
            {
                StartScan();
            }
        }

        private void panViewButton_Click(object sender, EventArgs e)
        {
            if (_panView == null)
            {
                _panView = new ScanPanView(this);
                // The pan view gets the same list object, so it sees later adds and removes.
                _panView.Init(_channels);
                // Clearing the field on close makes the next click build a new view.
                _panView.FormClosed += (s, args) => _panView = null;
                ShowStatus();
                _panView.Show();
            }
            _panView.Activate();
        }

        private void addButton_Click(object sender, EventArgs e)
        {
            AddChannel((long)frequencyNumericUpDown.Value);
        }

        private void removeButton_Click(object sender, EventArgs e)
        {
            var index = channelListBox.SelectedIndex;
            if (index < 0)
            {
                return;
            }
            lock (_channels)
            {
                // If the current channel is removed, it is dropped, so Scan never holds a channel
                // that is no longer listed.
                if (_current == _channels[index])
                {
                    _current = null;
                    _listening = false;
                }
                _channels.RemoveAt(index);
                // Both collections are removed at the same index to keep them in step.
                channelListBox.Items.RemoveAt(index);
            }
        }

        private void statusTimer_Tick(object sender, EventArgs e)
        {
            ShowStatus();
        }

        private void ShowStatus()
        {
            // Stopped outranks Paused, which outranks Listening and Searching.
            var state = !_scanning ? "Stopped" : PauseScan ? "Paused" : _listening ? "Listening" : "Searching";
            statusLabel.Text = state + "  " + Utils.GetFrequencyDisplay(_control.Frequency);
            if (_panView != null)
            {
                _panView.Frequency = _control.Frequency;
                _panView.HeaderText = "Pan View - " + statusLabel.Text;
            }
        }

        /// <summary>
        /// Each raw IQ block: kept for the spectrum, whose channel levels drive the scan.
        /// </summary>
        private void ProcessIQ(Complex* buffer, int length, double sampleRate)
        {
            var centre = _control.CenterFrequency;
            if (centre != _centre || sampleRate != _rate)
            {
                // Samples from before a retune belong to another screen.
                _centre = centre;
                _rate = sampleRate;
                // After a retune or a rate change, nothing is measured until 4096 samples from the
                // new screen have come in.
                _filled = 0;
            }
            for (var i = 0; i < length; i++)
            {
                _history[_historyPos] = buffer[i];
                _historyPos = (_historyPos + 1) % FftSize;
            }
            _filled += length;
            // For example, a block of 16384 samples at 2,048,000 samples/s advances the clock by 8
            // ms.
            _time += length / sampleRate;
            if (_filled < FftSize || _time - _measuredAt < MeasureInterval)
            {
                return;
            }
            _measuredAt = _time;
            // The lock keeps the Add and Remove handlers from changing the list in the middle of a
            // measurement or a scan step.
            lock (_channels)
            {
                Measure();
                if (_scanning)
                {
                    Scan();
                }
            }
        }

        /// <summary>
        /// The level of each channel in the screen: the power within its filter (or half the way
        /// to its neighbours, where they are closer) over the noise in as many bins, the noise per
        /// bin taken from the median bin (the median of noise power is ln 2 of its mean).
        /// </summary>
        private void Measure()
        {
            fixed (Complex* fft = _fft)
            fixed (float* window = _window)
            fixed (float* power = _power)
            {
                for (var i = 0; i < FftSize; i++)
                {
                    // The ring is unrolled oldest sample first.
                    fft[i] = _history[(_historyPos + i) % FftSize];
                }
                Fourier.ApplyFFTWindow(fft, window, FftSize);
                Fourier.ForwardTransform(fft, FftSize, true);
                Fourier.SpectrumPower(fft, power, FftSize, 0);
            }
            Array.Copy(_power, _sorted, FftSize);
            Array.Sort(_sorted);
            // A floor of -120 dB a bin, so digital silence does not make every channel loud.
            var noise = Math.Max(1e-12, Fourier.DecibelToRatio(_sorted[FftSize / 2]) / Math.Log(2));
            _inScreen.Clear();
            for (var i = 0; i < _channels.Count; i++)
            {
                var channel = _channels[i];
                // With a 12.5 kHz filter the half width is 6250 Hz, but neighbours 5 kHz away cut
                // it to 2500 Hz, so adjacent channels do not share bins.
                var half = _control.FilterBandwidth / 2.0;
                if (i > 0)
                {
                    half = Math.Min(half, (channel.Frequency - _channels[i - 1].Frequency) / 2.0);
                }
                if (i < _channels.Count - 1)
                {
                    half = Math.Min(half, (_channels[i + 1].Frequency - channel.Frequency) / 2.0);
                }
                var offset = channel.Frequency - _centre;
                // A channel whose band crosses an edge of the received band counts as off screen.
                if (Math.Abs(offset) + half > _rate / 2)
                {
                    channel.Level = 0;
                    continue;
                }
                _inScreen.Add(channel);
                // The centre frequency maps to bin FftSize/2. For example, at 2,048,000 samples/s
                // with an offset of +100 kHz and a half width of 6250 Hz, first is 2048 + 187.5,
                // which truncates to 2235, and last is 2048 + 212.5, which truncates to 2260,
                // giving 26 bins.
                var first = Math.Max(0, (int)(FftSize / 2 + (offset - half) * FftSize / _rate));
                var last = Math.Min(FftSize - 1, (int)(FftSize / 2 + (offset + half) * FftSize / _rate));
                var sum = 0.0;
                for (var k = first; k <= last; k++)
                {
                    sum += Fourier.DecibelToRatio(_power[k]);
                }
                // The level is the mean bin power over the noise in dB, clamped at 0 so that
                // weaker-than-noise channels read 0.
                channel.Level = (float)Math.Max(0, 10 * Math.Log10(sum / ((last - first + 1) * noise)));
            }
        }

        private void Scan()
        {
            // A step is taken even when the scan is paused, and it moves to the next unlocked
            // channel whatever its level.
            if (NextButtonPress)
            {
                NextButtonPress = false;
                var next = Next(c => true);
                if (next != null)
                {
                    Listen(next);
                }
                return;
            }
            if (PauseScan)
            {
                return;
            }
            // A run is restarted whenever a channel drops below ScanLevel or leaves the screen.
            foreach (var channel in _channels)
            {
                if (!_inScreen.Contains(channel) || channel.Level < ScanLevel)
                {
                    _aboveSince.Remove(channel);
                }
                else if (!_aboveSince.ContainsKey(channel))
                {
                    _aboveSince[channel] = _time;
                }
            }
            var pause = PauseToNextScreen / 1000.0;
            if (_listening)
            {
                // With ScanLevel 15 and Hysteresis 5, a channel holds down to 10 dB, and each
                // measurement where it holds refreshes _quietSince.
                if (!_current.Skipped && _inScreen.Contains(_current) && _current.Level >= ScanLevel - Hysteresis)
                {
                    _quietSince = _time;
                    return;
                }
                // A quiet channel is kept until the pause runs out, but a locked channel is left
                // at once.
                if (!_current.Skipped && _time - _quietSince < pause)
                {
                    return;
                }
                _listening = false;
                // The screen wait is dated from when the channel fell quiet, and that pause has
                // already run out, so a quiet screen can be left right away.
                _screenSince = _quietSince;
            }
            // With Detect at 0, any channel at or above ScanLevel in this measurement qualifies.
            var active = Next(c => _aboveSince.TryGetValue(c, out var since) && _time - since >= Detect / 1000.0);
            if (active != null)
            {
                Listen(active);
            }
            else if (_control.SourceIsTunable && _time - _screenSince >= pause)
            {
                // Only on a tunable source: the next off-screen channel becomes the new centre.
                // Since it is not listened to, the search goes on from there.
                var away = Next(c => !_inScreen.Contains(c));
                if (away != null)
                {
                    _current = away;
                    _screenSince = _time;
                    Tune(away.Frequency, true);
                }
            }
        }

        /// <summary>
        /// The first channel after the current one, in the scan's direction and round the list,
        /// that is not locked out and matches.
        /// </summary>
        private ChannelAnalizerMemoryEntry Next(Func<ChannelAnalizerMemoryEntry, bool> match)
        {
            var count = _channels.Count;
            var step = DirectionReverse ? -1 : 1;
            var start = _channels.IndexOf(_current);
            if (start < 0)
            {
                // With no current channel, the start is just past one end, so the first step lands
                // on the first channel, or the last one in reverse.
                start = DirectionReverse ? count : -1;
            }
            // Each channel is tried at most once, and the current channel is tried last.
            for (var n = 1; n <= count; n++)
            {
                // The double modulo keeps the index non-negative; with count 5, start 0 and step
                // -1, (-1 % 5 + 5) % 5 is 4.
                var channel = _channels[((start + n * step) % count + count) % count];
                if (!channel.Skipped && match(channel))
                {
                    return channel;
                }
            }
            // An empty list never enters the loop and also returns null.
            return null;
        }

        private void Listen(ChannelAnalizerMemoryEntry channel)
        {
            _current = channel;
            _listening = true;
            _quietSince = _time;
            // The centre moves only when the channel is off the screen and the source can be
            // tuned.
            Tune(channel.Frequency, !_inScreen.Contains(channel) && _control.SourceIsTunable);
        }

        /// <summary>
        /// Tunes on the window's thread where there is one; a channel off the screen moves the
        /// centre to it.
        /// </summary>
        private void Tune(long frequency, bool moveCentre)
        {
            Action tune = () =>
            {
                if (moveCentre)
                {
                    _control.CenterFrequency = frequency;
                }
                _control.Frequency = frequency;
            };
            if (IsHandleCreated)
            {
                // Scan runs on the stream thread while holding the lock, so the tuning is queued
                // to the window's thread instead of waiting for it.
                BeginInvoke(tune);
            }
            else
            {
                tune();
            }
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            scanButton = new Button();
            panViewButton = new Button();
            statusLabel = new Label();
            channelListBox = new ListBox();
            frequencyNumericUpDown = new NumericUpDown();
            addButton = new Button();
            removeButton = new Button();
            statusTimer = new Timer(components);
            ((System.ComponentModel.ISupportInitialize)frequencyNumericUpDown).BeginInit();
            SuspendLayout();
            scanButton.Location = new System.Drawing.Point(3, 3);
            scanButton.Name = "scanButton";
            scanButton.Size = new System.Drawing.Size(75, 23);
            scanButton.TabIndex = 0;
            scanButton.Text = "Scan";
            scanButton.UseVisualStyleBackColor = true;
            scanButton.Click += scanButton_Click;
            panViewButton.Location = new System.Drawing.Point(84, 3);
            panViewButton.Name = "panViewButton";
            panViewButton.Size = new System.Drawing.Size(75, 23);
            panViewButton.TabIndex = 1;
            panViewButton.Text = "Pan View";
            panViewButton.UseVisualStyleBackColor = true;
            panViewButton.Click += panViewButton_Click;
            statusLabel.AutoSize = true;
            statusLabel.Location = new System.Drawing.Point(3, 33);
            statusLabel.Name = "statusLabel";
            statusLabel.Size = new System.Drawing.Size(47, 13);
            statusLabel.TabIndex = 2;
            statusLabel.Text = "Stopped";
            channelListBox.Location = new System.Drawing.Point(3, 52);
            channelListBox.Name = "channelListBox";
            channelListBox.Size = new System.Drawing.Size(220, 121);
            channelListBox.TabIndex = 3;
            frequencyNumericUpDown.Location = new System.Drawing.Point(3, 181);
            frequencyNumericUpDown.Maximum = 10000000000;
            frequencyNumericUpDown.Increment = 1000;
            frequencyNumericUpDown.Name = "frequencyNumericUpDown";
            frequencyNumericUpDown.Size = new System.Drawing.Size(100, 20);
            frequencyNumericUpDown.TabIndex = 4;
            frequencyNumericUpDown.ThousandsSeparator = true;
            addButton.Location = new System.Drawing.Point(109, 179);
            addButton.Name = "addButton";
            addButton.Size = new System.Drawing.Size(55, 23);
            addButton.TabIndex = 5;
            addButton.Text = "Add";
            addButton.UseVisualStyleBackColor = true;
            addButton.Click += addButton_Click;
            removeButton.Location = new System.Drawing.Point(168, 179);
            removeButton.Name = "removeButton";
            removeButton.Size = new System.Drawing.Size(55, 23);
            removeButton.TabIndex = 6;
            removeButton.Text = "Remove";
            removeButton.UseVisualStyleBackColor = true;
            removeButton.Click += removeButton_Click;
            statusTimer.Enabled = true;
            statusTimer.Interval = 250;
            statusTimer.Tick += statusTimer_Tick;
            Controls.Add(scanButton);
            Controls.Add(panViewButton);
            Controls.Add(statusLabel);
            Controls.Add(channelListBox);
            Controls.Add(frequencyNumericUpDown);
            Controls.Add(addButton);
            Controls.Add(removeButton);
            Name = "FrequencyScannerPanel";
            Size = new System.Drawing.Size(228, 208);
            ((System.ComponentModel.ISupportInitialize)frequencyNumericUpDown).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The raw IQ stream hook; a UserControl's own Enabled would clash with the processor's.
        /// </summary>
        private sealed class IQTap : IIQProcessor
        {
            private readonly FrequencyScannerPanel _owner;

            public IQTap(FrequencyScannerPanel owner)
            {
                _owner = owner;
            }

            /// <summary>
            /// It is true from the start, so the hook feeds ProcessIQ as soon as it is registered.
            /// </summary>
            public bool Enabled { get; set; } = true;

            /// <summary>
            /// ProcessIQ takes whatever rate this holds for each block, and a change of it restarts
            /// the buffer fill.
            /// </summary>
            public double SampleRate { get; set; }

            public void Process(Complex* buffer, int length)
            {
                // This runs on the stream thread.
                _owner.ProcessIQ(buffer, length, SampleRate);
            }
        }
    }
}
