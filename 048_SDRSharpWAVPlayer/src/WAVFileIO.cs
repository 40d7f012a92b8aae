using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

using SDRSharp.Radio;

namespace SDRSharp.WAVPlayer
{
    /// <summary>
    /// The WAV file player front-end: plays an IQ file (WAV, RF64, BW64, DSD-IQ or RAW) through
    /// FileReader in real time at the file's sample rate.
    /// </summary>
    public unsafe class WAVFileIO : IFrontendController, IIQStreamController, IConfigurationPanelProvider
    {
        /// <summary>
        /// One block is this part of a second: 50 ms, so that a stream hook gets a few thousand
        /// samples at a time, as the DCS decoder needs.
        /// </summary>
        private const int BlocksPerSecond = 20;

        private const string FileFilter = "IQ files (*.wav;*.rf64;*.iq;*.raw;*.bin)|*.wav;*.rf64;*.iq;*.raw;*.bin|All files (*.*)|*.*";

        private FileReader _fileReader;
        private string _fileName;

        private SamplesAvailableDelegate _callback;
        private Thread _worker;
        private readonly ManualResetEvent _stopEvent = new ManualResetEvent(false);

        private UserControl _gui;
        private PlayerSettings _playerSettings;

        private bool _loopEnable;
        private int _waterfallPosition;
        private bool _frequencyControlEnabled;
        private bool _hideFrequencyCursors;
        private bool _realTime;
        private int _contrast;
        private int _fftResolution;

        public WAVFileIO()
        {
            _loopEnable = Utils.GetBooleanSetting("wavPlayerLoop", false);
            // PlayerSettings shows 2 and 3 only (Left, Right) and Contrast in -24..24.
            _waterfallPosition = Math.Max(2, Math.Min(3, Utils.GetIntSetting("wavPlayerPosition", 2)));
            _frequencyControlEnabled = Utils.GetBooleanSetting("wavPlayerFrequencyControl", false);
            _hideFrequencyCursors = Utils.GetBooleanSetting("wavPlayerHideCursors", false);
            _realTime = Utils.GetBooleanSetting("wavPlayerRealTime", false);
            _contrast = Math.Max(-24, Math.Min(24, Utils.GetIntSetting("wavPlayerContrast", 0)));
            _fftResolution = Utils.GetIntSetting("wavPlayerFFTResolution", 4096);
        }

        #region Opening a file

        /// <summary>
        /// Opens the file and reads its header, so Samplerate is known at once. A file that is not
        /// understood throws with FileReader's message. Playing stops first.
        /// </summary>
        public void OpenFile(string fileName)
        {
            Close();

            FileReader reader = new FileReader();

            // False: a large file the user chose not to load. A zero rate: the RAW format dialog
            // was cancelled.
            if (!reader.Open(fileName) || reader.SampleRate <= 0 || reader.BlockAlign <= 0)
            {
                return;
            }

            reader.LoopEnabled = _loopEnable;
            // The header of a RAW file is read past its first four bytes; playing starts at the
            // data start.
            reader.SetPosition = 0;

            _fileReader = reader;
            _fileName = fileName;
        }

        #endregion

        #region IFrontendController

        /// <summary>
        /// Opens the file given to OpenFile again after Close, or asks for one if none was given.
        /// </summary>
        public void Open()
        {
            if (_fileReader != null)
            {
                return;
            }

            if (_fileName != null)
            {
                OpenFile(_fileName);
                return;
            }

            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = FileFilter;
                dialog.Title = "Open IQ file";

                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    OpenFile(dialog.FileName);
                }
            }
        }

        public void Close()
        {
            Stop();
            _fileReader = null;
        }

        /// <summary>
        /// Plays from where the last Stop left off, or from the start once the file has ended.
        /// </summary>
        public void Start(SamplesAvailableDelegate callback)
        {
            Stop();
            Open();

            if (_fileReader == null)
            {
                throw new InvalidOperationException("WAVFilePlayer: No file is open");
            }

            if (_fileReader.EndOfFile && _fileReader.GetPlayPosition >= _fileReader.Length)
            {
                _fileReader.SetPosition = 0;
            }

            _callback = callback;
            _stopEvent.Reset();
            _worker = new Thread(Worker);
            _worker.Name = "WAV Player";
            _worker.IsBackground = true;
            _worker.Start(_fileReader);
        }

        public void Stop()
        {
            Thread worker = _worker;

            if (worker == null)
            {
                return;
            }

            _stopEvent.Set();

            // Stop called from the callback leaves the thread to end on its own.
            if (worker != Thread.CurrentThread)
            {
                worker.Join();
            }

            _worker = null;
        }

        #endregion

        #region Playing

        /// <summary>
        /// Reads the file block by block and hands each block to the callback once its time has
        /// come, so the samples arrive at the file's rate.
        /// </summary>
        private void Worker(object state)
        {
            FileReader reader = (FileReader)state;
            double sampleRate = reader.SampleRate;
            int blockLength = Math.Max(1, (int)(sampleRate / BlocksPerSecond));

            UnsafeBuffer buffer = UnsafeBuffer.Create(blockLength, sizeof(Complex));
            Complex* iqPtr = (Complex*)buffer;

            Stopwatch clock = Stopwatch.StartNew();
            long delivered = 0;

            try
            {
                while (!_stopEvent.WaitOne(0))
                {
                    long before = reader.GetPlayPosition;
                    reader.Read(iqPtr, blockLength, false);
                    long after = reader.GetPlayPosition;

                    // Only the frames read from the file count: the last read of a file fills the
                    // rest of the block with what the previous read left. A smaller position means
                    // a loop back to the start.
                    int count = (int)(after >= before ? after - before : after);

                    if (count > 0)
                    {
                        delivered += count;
                        int wait = (int)(delivered * 1000.0 / sampleRate - clock.ElapsedMilliseconds);

                        if (wait > 0 && _stopEvent.WaitOne(wait))
                        {
                            break;
                        }

                        _callback(this, iqPtr, count);
                    }

                    // EndOfFile: the file has ended, or it is shorter than one block and the
                    // reader gives nothing.
                    if (reader.EndOfFile)
                    {
                        break;
                    }

                    if (_loopEnable || reader.GetPlayPosition < reader.Length)
                    {
                        continue;
                    }

                    // The end without a loop. The reader then gives its padding before EndOfFile;
                    // it is read through, so that the next Start plays the file again from its start.
                    while (!reader.EndOfFile && reader.GetPlayPosition >= reader.Length)
                    {
                        reader.Read(iqPtr, blockLength, false);
                    }

                    if (reader.EndOfFile)
                    {
                        break;
                    }
                }
            }
            finally
            {
                buffer.Dispose();
            }
        }

        #endregion

        #region IIQStreamController

        public double Samplerate
        {
            get
            {
                return _fileReader != null ? _fileReader.SampleRate : 0;
            }
        }

        #endregion

        #region IConfigurationPanelProvider

        /// <summary>
        /// PlayerSettings is a Form; the panel holds it as a child window.
        /// </summary>
        public UserControl Gui
        {
            get
            {
                if (_gui == null)
                {
                    _playerSettings = new PlayerSettings(this);
                    _playerSettings.TopMost = false;
                    _playerSettings.TopLevel = false;
                    _playerSettings.FormBorderStyle = FormBorderStyle.None;
                    _playerSettings.Location = new System.Drawing.Point(0, 0);

                    _gui = new UserControl();
                    _gui.Name = "wavPlayerPanel";
                    _gui.Size = _playerSettings.Size;
                    _gui.Controls.Add(_playerSettings);
                    _playerSettings.Show();
                }

                return _gui;
            }
        }

        #endregion

        #region Player settings

        public bool LoopEnable
        {
            get
            {
                return _loopEnable;
            }
            set
            {
                _loopEnable = value;

                if (_fileReader != null)
                {
                    _fileReader.LoopEnabled = value;
                }

                Utils.SaveSetting("wavPlayerLoop", value);
            }
        }

        /// <summary>
        /// Where the player's panel goes: 2 left, 3 right.
        /// </summary>
        public int WaterfallPosition
        {
            get
            {
                return _waterfallPosition;
            }
            set
            {
                _waterfallPosition = value;
                Utils.SaveSetting("wavPlayerPosition", value);
            }
        }

        public bool FrequencyControlEnabled
        {
            get
            {
                return _frequencyControlEnabled;
            }
            set
            {
                _frequencyControlEnabled = value;
                Utils.SaveSetting("wavPlayerFrequencyControl", value);
            }
        }

        public bool HideFrequencyCursors
        {
            get
            {
                return _hideFrequencyCursors;
            }
            set
            {
                _hideFrequencyCursors = value;
                Utils.SaveSetting("wavPlayerHideCursors", value);
            }
        }

        public bool RealTime
        {
            get
            {
                return _realTime;
            }
            set
            {
                _realTime = value;
                Utils.SaveSetting("wavPlayerRealTime", value);
            }
        }

        public int Contrast
        {
            get
            {
                return _contrast;
            }
            set
            {
                _contrast = value;
                Utils.SaveSetting("wavPlayerContrast", value);
            }
        }

        public int FFTResolution
        {
            get
            {
                return _fftResolution;
            }
            set
            {
                _fftResolution = value;
                Utils.SaveSetting("wavPlayerFFTResolution", value);
            }
        }

        /// <summary>
        /// True while a picture of the file is being calculated. This player calculates none.
        /// </summary>
        public bool ImageCalculate
        {
            get
            {
                return false;
            }
        }

        #endregion
    }
}
