using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

using SDRSharp.Common;
using SDRSharp.Radio;

namespace SDRSharp.WAVPlayer
{
    /// <summary>
    /// The WAV file player front-end: plays an IQ file (WAV, RF64, BW64, DSD-IQ or RAW) through
    /// FileReader in real time at the file's sample rate. Joined to the host's control, it shows a
    /// picture of the whole file beside the spectrum (FileImage).
    /// </summary>
    public unsafe class WAVFileIO : IFrontendController, IIQStreamController, IConfigurationPanelProvider, IControlAwareObject
    {
        /// <summary>
        /// One block is this part of a second: 50 ms, so that a stream hook gets a few thousand
        /// samples at a time, as the DCS decoder needs.
        /// </summary>
        private const int BlocksPerSecond = 20;

        /// <summary>
        /// The picture of the file: one row from each of ImageRows blocks spread evenly over it
        /// (its start at the top), the file's band across ImageColumns (lowest frequency left).
        /// </summary>
        internal const int ImageRows = 512;
        internal const int ImageColumns = 200;

        private const string FileFilter = "IQ files (*.wav;*.rf64;*.iq;*.raw;*.bin)|*.wav;*.rf64;*.iq;*.raw;*.bin|All files (*.*)|*.*";

        private FileReader _fileReader;
        private string _fileName;

        private SamplesAvailableDelegate _callback;
        private Thread _worker;
        private readonly ManualResetEvent _stopEvent = new ManualResetEvent(false);

        private UserControl _gui;
        private PlayerSettings _playerSettings;

        private ISharpControl _control;
        private FileImage _image;
        private Thread _imageThread;
        private volatile bool _imageStop;
        private volatile bool _imageCalculate;
        private float[] _imageLevels;
        private volatile int _imageRowsDone;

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
            CalculateImage();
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
            StopImage();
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
                    // a loop back to the start; after a seek (a click on the picture) the block is
                    // read whole.
                    int count = (int)Math.Min(blockLength, after >= before ? after - before : after);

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

        #region Picture of the file

        /// <summary>
        /// Calculates the picture of the open file again in the background, at the FFT resolution;
        /// ImageCalculate is true meanwhile. There is none before the host's control is joined,
        /// nor for a file shorter than one block.
        /// </summary>
        private void CalculateImage()
        {
            StopImage();
            _imageRowsDone = 0;
            _imageLevels = null;

            if (_image == null || _fileReader == null || _fileReader.Length < _fftResolution)
            {
                return;
            }

            _imageLevels = new float[ImageRows * ImageColumns];
            _imageStop = false;
            _imageCalculate = true;
            _imageThread = new Thread(ImageWorker);
            _imageThread.Name = "WAV Player image";
            _imageThread.IsBackground = true;
            _imageThread.Start(_fileReader);
        }

        private void StopImage()
        {
            if (_imageThread != null)
            {
                _imageStop = true;
                _imageThread.Join();
                _imageThread = null;
            }
        }

        /// <summary>
        /// Each row is the power spectrum (dB) of one block read with CustomRead, which leaves
        /// playback where it is; a column keeps the highest level of the bins it covers.
        /// </summary>
        private void ImageWorker(object state)
        {
            FileReader reader = (FileReader)state;
            int length = _fftResolution;
            float[] window = FilterBuilder.MakeWindow(WindowType.BlackmanHarris4, length);

            UnsafeBuffer buffer = UnsafeBuffer.Create(length, sizeof(Complex));
            UnsafeBuffer power = UnsafeBuffer.Create(length, sizeof(float));
            Complex* iqPtr = (Complex*)buffer;
            float* powerPtr = (float*)power;

            try
            {
                fixed (float* windowPtr = window, levelsPtr = _imageLevels)
                {
                    for (int row = 0; row < ImageRows && !_imageStop; row++)
                    {
                        reader.CustomRead(iqPtr, length, row * reader.Length / ImageRows, false);
                        Fourier.ApplyFFTWindow(iqPtr, windowPtr, length);
                        Fourier.ForwardTransform(iqPtr, length, true);
                        Fourier.SpectrumPower(iqPtr, powerPtr, length, 0);
                        Fourier.SmoothCopy(powerPtr, levelsPtr + row * ImageColumns, length, ImageColumns, 1, 0);
                        _imageRowsDone = row + 1;
                    }
                }
            }
            finally
            {
                buffer.Dispose();
                power.Dispose();
                _imageCalculate = false;
            }
        }

        /// <summary>
        /// The levels (dB) of the picture, row after row, and how many rows are calculated.
        /// </summary>
        internal float[] ImageLevels
        {
            get
            {
                return _imageLevels;
            }
        }

        internal int ImageRowsDone
        {
            get
            {
                return _imageRowsDone;
            }
        }

        internal FileReader Reader
        {
            get
            {
                return _fileReader;
            }
        }

        #endregion

        #region IControlAwareObject

        /// <summary>
        /// The host's control: the picture docks beside its spectrum, on the side Position names.
        /// </summary>
        public void SetControl(object control)
        {
            _control = (ISharpControl)control;
            _image = new FileImage(this, _control);
            _control.RegisterFrontControl(_image, (PluginPosition)_waterfallPosition);
            CalculateImage();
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
        /// Where the picture of the file goes, as a PluginPosition: 2 left, 3 right.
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

                if (_image != null)
                {
                    _control.RegisterFrontControl(_image, (PluginPosition)value);
                }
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
                bool changed = _fftResolution != value;
                _fftResolution = value;
                Utils.SaveSetting("wavPlayerFFTResolution", value);

                if (changed)
                {
                    CalculateImage();
                }
            }
        }

        /// <summary>
        /// True while the picture of the file is being calculated.
        /// </summary>
        public bool ImageCalculate
        {
            get
            {
                return _imageCalculate;
            }
        }

        #endregion
    }
}
