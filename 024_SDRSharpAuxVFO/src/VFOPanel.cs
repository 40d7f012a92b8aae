/*
 * Builds one auxiliary VFO panel and, while recording, turns each raw IQ block of the host into a
 * narrow baseband channel written to a WAV file. The UI thread owns the controls and starts or
 * stops recordings. The host's stream thread calls IQSamplesAvailable, which opens the file on the
 * first block, once the rate is known, and then shifts, filters, decimates and writes. The
 * recording flag, file name, bandwidth, format, file and filter state are shared under _sync. A
 * 500 ms timer refreshes the status line from them.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;
using SDRSharp.Common;
using SDRSharp.Radio;

namespace SDRSharp.AuxVFO
{
    /// <summary>
    /// An auxiliary VFO: a channel of its own frequency and bandwidth inside the band the host
    /// receives, taken from the host's raw IQ through an IQProcessor, moved to baseband and
    /// recorded to a WAV file in the chosen sample format. Each instance keeps its settings under
    /// its own number.
    /// </summary>
    public class VFOPanel : UserControl
    {
        private readonly ISharpControl _control;
        private readonly IQProcessor _iqProcessor = new IQProcessor();
        private readonly string _settingsPrefix;
        /// <summary>
        /// Taken by the UI handlers and by IQSamplesAvailable, so a block is never processed while
        /// the file or its settings are being swapped.
        /// </summary>
        private readonly object _sync = new object();

        private readonly NumericUpDown frequencyNumericUpDown = new NumericUpDown();
        private readonly NumericUpDown bandwidthNumericUpDown = new NumericUpDown();
        private readonly ComboBox formatComboBox = new ComboBox();
        private readonly TextBox folderTextBox = new TextBox();
        private readonly Button folderButton = new Button();
        private readonly Button recordButton = new Button();
        private readonly Label statusLabel = new Label();
        /// <summary>
        /// A Windows Forms timer, so its Tick and ShowStatus run on the UI thread.
        /// </summary>
        private readonly Timer statusTimer = new Timer();

        private long _frequency;
        private int _bandwidth;
        private WavSampleFormat _format;
        private bool _recording;
        private string _fileName;
        private WavFile _wavFile;
        /// <summary>
        /// The translator, filter and ratio are built anew with each file, from the rate of the
        /// stream's first block.
        /// </summary>
        private FrequencyTranslator _translator;
        private IQFirFilter _filter;
        private int _decimation;
        /// <summary>
        /// Samples of the filtered stream not yet used up by the ratio, carried from one block to
        /// the next.
        /// </summary>
        private int _phase;
        /// <summary>
        /// A scratch copy of the block that only grows, reused across blocks.
        /// </summary>
        private Complex[] _iq = new Complex[0];

        public unsafe VFOPanel(ISharpControl control, int index)
        {
            _control = control;
            // For example, index 2 gives keys such as "auxVFO.2.frequency", so several panels keep
            // separate settings.
            _settingsPrefix = "auxVFO." + index + ".";
            InitializeComponent(index);

            // Stored values are clamped into each control's range; a missing frequency falls back
            // to the host's current one and a stale format index to the last item.
            frequencyNumericUpDown.Value = Math.Max(0, Math.Min(frequencyNumericUpDown.Maximum, Utils.GetLongSetting(_settingsPrefix + "frequency", _control.Frequency)));
            bandwidthNumericUpDown.Value = Math.Max(bandwidthNumericUpDown.Minimum, Math.Min(bandwidthNumericUpDown.Maximum, Utils.GetIntSetting(_settingsPrefix + "bandwidth", 12500)));
            formatComboBox.SelectedIndex = Math.Max(0, Math.Min(formatComboBox.Items.Count - 1, Utils.GetIntSetting(_settingsPrefix + "format", (int)WavSampleFormat.PCM16Stereo)));
            folderTextBox.Text = Utils.GetStringSetting(_settingsPrefix + "folder", Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments));
            // Set here as well because setting a NumericUpDown to the value it already holds
            // raises no ValueChanged, which would leave the field at its default.
            _frequency = (long)frequencyNumericUpDown.Value;
            _bandwidth = (int)bandwidthNumericUpDown.Value;
            _format = (WavSampleFormat)formatComboBox.SelectedIndex;

            // The tap stays on the host's raw IQ and is enabled only while recording.
            _iqProcessor.IQReady += IQSamplesAvailable;
            _control.RegisterStreamHook(_iqProcessor, ProcessorType.RawIQ);
            ShowStatus();
            statusTimer.Start();
        }

        private void InitializeComponent(int index)
        {
            TableLayoutPanel table = new TableLayoutPanel();
            table.Dock = DockStyle.Fill;
            table.ColumnCount = 3;
            table.RowCount = 7;
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 75));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 32));

            Label title = new Label { Text = "VFO " + index, AutoSize = true, Font = new Font(Font, FontStyle.Bold), Margin = new Padding(3, 6, 3, 3) };
            table.Controls.Add(title, 0, 0);
            table.SetColumnSpan(title, 3);

            frequencyNumericUpDown.Name = "frequencyNumericUpDown";
            frequencyNumericUpDown.Maximum = 10000000000;
            frequencyNumericUpDown.Increment = 1000;
            frequencyNumericUpDown.ThousandsSeparator = true;
            frequencyNumericUpDown.ValueChanged += frequencyNumericUpDown_ValueChanged;
            AddRow(table, 1, "Frequency", frequencyNumericUpDown);

            bandwidthNumericUpDown.Name = "bandwidthNumericUpDown";
            bandwidthNumericUpDown.Minimum = 100;
            bandwidthNumericUpDown.Maximum = 1000000;
            bandwidthNumericUpDown.Increment = 100;
            bandwidthNumericUpDown.ThousandsSeparator = true;
            bandwidthNumericUpDown.ValueChanged += bandwidthNumericUpDown_ValueChanged;
            AddRow(table, 2, "Bandwidth", bandwidthNumericUpDown);

            formatComboBox.Name = "formatComboBox";
            formatComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            // The item order is WavSampleFormat's, so the index is the format.
            formatComboBox.Items.AddRange(Enum.GetNames(typeof(WavSampleFormat)));
            formatComboBox.SelectedIndexChanged += formatComboBox_SelectedIndexChanged;
            AddRow(table, 3, "Format", formatComboBox);

            folderTextBox.Name = "folderTextBox";
            AddRow(table, 4, "Folder", folderTextBox);
            folderButton.Name = "folderButton";
            folderButton.Text = "...";
            folderButton.Dock = DockStyle.Fill;
            folderButton.Click += folderButton_Click;
            table.Controls.Add(folderButton, 2, 4);

            recordButton.Name = "recordButton";
            recordButton.Text = "Record";
            recordButton.Width = 90;
            recordButton.Click += recordButton_Click;
            table.Controls.Add(recordButton, 1, 5);

            statusLabel.Name = "statusLabel";
            statusLabel.AutoSize = true;
            statusLabel.Margin = new Padding(3, 6, 3, 3);
            table.Controls.Add(statusLabel, 0, 6);
            table.SetColumnSpan(statusLabel, 3);

            statusTimer.Interval = 500;
            statusTimer.Tick += (sender, e) => ShowStatus();

            Controls.Add(table);
            Size = new Size(300, 210);
        }

        private static void AddRow(TableLayoutPanel table, int row, string text, Control control)
        {
            // Column 0 holds the label and column 1 the docked control, leaving column 2 for the
            // folder button.
            table.Controls.Add(new Label { Text = text, AutoSize = true, Margin = new Padding(3, 6, 3, 3) }, 0, row);
            control.Dock = DockStyle.Fill;
            table.Controls.Add(control, 1, row);
        }

        public void SaveSettings()
        {
            // Written under the per-instance prefix that the constructor reads back.
            Utils.SaveSetting(_settingsPrefix + "frequency", (long)frequencyNumericUpDown.Value);
            Utils.SaveSetting(_settingsPrefix + "bandwidth", (int)bandwidthNumericUpDown.Value);
            Utils.SaveSetting(_settingsPrefix + "format", formatComboBox.SelectedIndex);
            Utils.SaveSetting(_settingsPrefix + "folder", folderTextBox.Text);
        }

        private void frequencyNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            // Not locked and not disabled while recording: each block reads it afresh, so the
            // channel can be retuned mid-recording while the file name keeps the starting
            // frequency.
            _frequency = (long)frequencyNumericUpDown.Value;
            ShowStatus();
        }

        private void bandwidthNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            lock (_sync)
            {
                // Locked because the stream thread reads it when it sizes the filter and the ratio
                // for a new file.
                _bandwidth = (int)bandwidthNumericUpDown.Value;
            }
        }

        private void formatComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            lock (_sync)
            {
                _format = (WavSampleFormat)formatComboBox.SelectedIndex;
            }
        }

        private void folderButton_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                dialog.SelectedPath = folderTextBox.Text;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    folderTextBox.Text = dialog.SelectedPath;
                }
            }
        }

        private void recordButton_Click(object sender, EventArgs e)
        {
            if (_recording)
            {
                StopRecording();
            }
            else
            {
                StartRecording();
            }
        }

        private void StartRecording()
        {
            try
            {
                // Does nothing for a folder that exists; an empty or invalid path throws and the
                // recording does not start.
                Directory.CreateDirectory(folderTextBox.Text);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "Cannot use the folder: " + ex.Message, "Aux VFO", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // The timestamp is to the second, so two starts in the same second at the same
            // frequency and format get the same name, and FileMode.Create in WavFile replaces the
            // earlier file.
            lock (_sync)
            {
                // The file is opened with the first block, when the stream's rate is known.
                _fileName = Path.Combine(folderTextBox.Text, string.Format(CultureInfo.InvariantCulture, "AuxVFO_{0:yyyyMMdd_HHmmss}_{1}Hz_{2}.wav", DateTime.Now, _frequency, _format));
                _recording = true;
            }
            // Enabled only after _recording is set, so the first block that arrives already sees
            // the recording on.
            _iqProcessor.Enabled = true;
            // Bandwidth, format and folder are fixed at the file's opening, so their controls stay
            // off until the recording stops.
            bandwidthNumericUpDown.Enabled = false;
            formatComboBox.Enabled = false;
            folderTextBox.Enabled = false;
            folderButton.Enabled = false;
            recordButton.Text = "Stop";
            ShowStatus();
        }

        private void StopRecording()
        {
            // Stops new blocks first; the lock then waits out any block still inside
            // IQSamplesAvailable, so the file is never closed in the middle of a write.
            _iqProcessor.Enabled = false;
            lock (_sync)
            {
                _recording = false;
                if (_wavFile != null)
                {
                    _wavFile.Close();
                    _wavFile = null;
                }
            }
            bandwidthNumericUpDown.Enabled = true;
            formatComboBox.Enabled = true;
            folderTextBox.Enabled = true;
            folderButton.Enabled = true;
            recordButton.Text = "Record";
            ShowStatus();
        }

        /// <summary>
        /// The channel of each raw IQ block, on the stream's thread: moved from its offset to
        /// baseband, low-passed to half the bandwidth on each side and decimated to the lowest
        /// whole fraction of the rate that holds the bandwidth, then written to the file.
        /// </summary>
        private unsafe void IQSamplesAvailable(Complex* buffer, int length)
        {
            lock (_sync)
            {
                double rate = _iqProcessor.SampleRate;
                // Blocks that come before the rate is known, or after a stop, are dropped.
                if (!_recording || rate <= 0)
                {
                    return;
                }
                if (_wavFile == null)
                {
                    // For example, 2,048,000 S/s and 12,500 Hz give 163.84, truncated to 163; a
                    // bandwidth at or above the rate gives 1, with no decimation.
                    _decimation = Math.Max(1, (int)(rate / _bandwidth));
                    // Taps grow with the ratio, so the transition stays a quarter of the bandwidth.
                    int taps = Math.Max(63, 32 * _decimation + 1);
                    // With ratio 163, taps = max(63, 32 × 163 + 1) = 5217; the cutoff is 6,250 Hz,
                    // half of 12,500.
                    _filter = new IQFirFilter(FilterBuilder.MakeLowPassKernel(rate, taps, _bandwidth / 2.0, WindowType.BlackmanHarris4), _decimation);
                    _translator = new FrequencyTranslator(rate);
                    _phase = 0;
                    try
                    {
                        // The output rate is rounded: 2,048,000 / 163 = 12,564.4 gives 12,564 S/s
                        // in the header.
                        _wavFile = new WavFile(_fileName, _format, (int)Math.Round(rate / _decimation));
                    }
                    catch (Exception)
                    {
                        // If the file cannot be created, the recording turns off here, and the
                        // status line shows the offset again at the next tick.
                        _recording = false;
                        return;
                    }
                }
                if (_iq.Length < length)
                {
                    _iq = new Complex[length];
                }
                fixed (Complex* iq = _iq)
                {
                    // The copy leaves the host's buffer untouched; translation and filtering then
                    // work in place on the copy.
                    Utils.Memcpy(iq, buffer, length * sizeof(Complex));
                    // Set on every block, so a retune of either the host or this VFO takes effect
                    // at the next block.
                    _translator.Frequency = _control.CenterFrequency - _frequency;
                    _translator.Process(iq, length);
                    _filter.Process(iq, length);
                    // The filter keeps every ratio-th sample, counting on from the last block.
                    int count = (_phase + length) / _decimation;
                    _phase = (_phase + length) % _decimation;
                    _wavFile.Write(iq, count);
                }
            }
        }

        private void ShowStatus()
        {
            string text;
            lock (_sync)
            {
                if (_recording)
                {
                    // The file is still null between pressing Record and the stream's first block.
                    text = _wavFile == null
                        ? "Recording: waiting for the stream"
                        : string.Format(CultureInfo.InvariantCulture, "Recording {0}: {1:0.0} s at {2} S/s", Path.GetFileName(_fileName), _wavFile.Seconds, _wavFile.SampleRate);
                }
                else
                {
                    // Shows the offset as +12,500, -3,000 or 0.
                    long offset = _frequency - _control.CenterFrequency;
                    text = string.Format(CultureInfo.InvariantCulture, "Offset {0:+#,0;-#,0;0} Hz", offset);
                    // For example, with a received bandwidth of 2,000,000 Hz, offsets beyond
                    // ±1,000,000 Hz are flagged.
                    if (Math.Abs(offset) > _control.RFBandwidth / 2)
                    {
                        text += " (outside the received band)";
                    }
                }
            }
            // Set outside the lock, once the text is built.
            statusLabel.Text = text;
        }

        /// <summary>
        /// A WAV file being written: its header is brought up to date with every block, so the
        /// file is whole even if it is never closed.
        /// </summary>
        private sealed class WavFile
        {
            private readonly FileStream _stream;
            private readonly BinaryWriter _writer;
            private readonly WavSampleFormat _format;
            private readonly int _channels;
            private readonly int _bytesPerSample;
            private long _frames;

            public WavFile(string fileName, WavSampleFormat format, int sampleRate)
            {
                _format = format;
                SampleRate = sampleRate;
                // Only the two mono formats take one channel; every other format takes two.
                _channels = format == WavSampleFormat.PCM8Mono || format == WavSampleFormat.PCM16Mono ? 1 : 2;
                // Float32 takes 4 bytes, the PCM16 formats 2, and all others 1.
                _bytesPerSample = format == WavSampleFormat.Float32 ? 4 : format == WavSampleFormat.PCM16Stereo || format == WavSampleFormat.PCM16Mono ? 2 : 1;
                // FileMode.Create replaces an existing file of that name; FileShare.Read lets
                // other programs read it while it grows.
                _stream = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.Read);
                _writer = new BinaryWriter(_stream, Encoding.ASCII);
                _writer.Write(Encoding.ASCII.GetBytes("RIFF"));
                // 36 is the RIFF size with no data yet: the 44-byte header minus the 8 bytes of
                // "RIFF" and this field.
                _writer.Write(36);
                _writer.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
                _writer.Write(16);
                // In the WAV format field, 3 marks IEEE float and 1 marks integer PCM.
                _writer.Write((short)(format == WavSampleFormat.Float32 ? 3 : 1));
                _writer.Write((short)_channels);
                _writer.Write(sampleRate);
                // The byte rate: PCM16Stereo at 12,564 S/s gives 12,564 × 2 × 2 = 50,256.
                _writer.Write(sampleRate * _channels * _bytesPerSample);
                _writer.Write((short)(_channels * _bytesPerSample));
                _writer.Write((short)(8 * _bytesPerSample));
                _writer.Write(Encoding.ASCII.GetBytes("data"));
                // The data size stays 0 until the first Write patches it.
                _writer.Write(0);
                _writer.Flush();
            }

            public int SampleRate { get; private set; }

            public double Seconds
            {
                // Played length so far: frames divided by the output rate.
                get { return (double)_frames / SampleRate; }
            }

            /// <summary>
            /// Stereo formats take I left and Q right; mono ones take I.
            /// </summary>
            public unsafe void Write(Complex* samples, int length)
            {
                for (int i = 0; i < length; i++)
                {
                    WriteSample(samples[i].Real);
                    if (_channels == 2)
                    {
                        WriteSample(samples[i].Imag);
                    }
                }
                _frames += length;
                // For example, 1,000 frames of PCM16Stereo give 4,000 data bytes and a RIFF size
                // of 4,036.
                long dataBytes = _frames * _channels * _bytesPerSample;
                // Offsets 4 and 40 hold the RIFF size and the data size in the 44-byte header
                // written by the constructor.
                _writer.Seek(4, SeekOrigin.Begin);
                _writer.Write((int)(36 + dataBytes));
                _writer.Seek(40, SeekOrigin.Begin);
                _writer.Write((int)dataBytes);
                // Back to the end, so the next block appends after the data.
                _writer.Seek(0, SeekOrigin.End);
                _writer.Flush();
            }

            private void WriteSample(float value)
            {
                // Only the PCM cases use the clamped value; Float32 writes the sample as it is.
                float x = Math.Max(-1f, Math.Min(1f, value));
                switch (_format)
                {
                    case WavSampleFormat.Float32:
                        _writer.Write(value);
                        break;
                    case WavSampleFormat.PCM16Stereo:
                    case WavSampleFormat.PCM16Mono:
                        // Full scale maps to ±32767, so -1 and 1 give -32767 and 32767.
                        _writer.Write((short)Math.Round(x * 32767));
                        break;
                    default:
                        // 8-bit WAV samples are unsigned, silence at 128.
                        _writer.Write((byte)Math.Round(128 + x * 127));
                        break;
                }
            }

            public void Close()
            {
                // Closing the writer also closes its FileStream.
                _writer.Close();
            }
        }
    }
}
