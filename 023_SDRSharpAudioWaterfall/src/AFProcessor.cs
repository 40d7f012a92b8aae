/*
 * Draws a scrolling audio-frequency waterfall from the radio's filtered audio output. Process,
 * called by the host with audio blocks, queues samples into a blocking FIFO while the waterfall is
 * visible. A background thread reads those samples into a sliding window, computes a power
 * spectrum and raises _fftSpectrumAvailable. A Windows Forms timer on the UI thread renders that
 * spectrum, clears the flag and releases the thread through _fftEvent. Start and Stop create and
 * tear down the thread and timer together; they are driven by the radio's start and stop events
 * and by the waterfall's visibility.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using SDRSharp.PanView;
using SDRSharp.Radio;
using SDRSharp.Common;
using System.Threading;

namespace SDRSharp.AudioWaterfall
{
    public class AFProcessor : IRealProcessor
    {
        private const int FFTBins = 4096;
        private const int FFTTimerInterval = 40;
        private const Int32 DefaultFilterOrder = 510;

        /// <summary>
        /// Backlog threshold, in samples, below which the FFT thread waits for the next timer tick
        /// instead of computing another frame straight away.
        /// </summary>
        private int _maxIQSamples;
        /// <summary>
        /// New samples shifted into the sliding window per frame, capped at _fftBins.
        /// </summary>
        private int _fftSamplesPerFrame;
        private double _fftOverlapRatio;
        private int _fftBins;
        /// <summary>
        /// Handshake flag: the FFT thread fills the spectrum only while this is false, and the
        /// timer tick clears it after rendering, so one side never overwrites a spectrum the other
        /// is still using.
        /// </summary>
        private bool _fftSpectrumAvailable;
        /// <summary>
        /// Set by the FFT thread before it blocks on _fftEvent, so the timer tick knows whether a
        /// Set is needed.
        /// </summary>
        private bool _fftBufferIsWaiting;
        private UnsafeBuffer _inputBuffer;
        private unsafe float* _inputPtr = null;
        private UnsafeBuffer _fftBuffer;
        private unsafe Complex* _fftPtr = null;
        private UnsafeBuffer _fftWindow;
        private unsafe float* _fftWindowPtr = null;
        private UnsafeBuffer _fftSpectrum;
        private unsafe float* _fftSpectrumPtr = null;
        private UnsafeBuffer _scaledFFTSpectrum;
        private unsafe byte* _scaledFFTSpectrumPtr = null;

        private Double _sampleRate;
        private readonly ISharpControl _control;
        private readonly SharpEvent _fftEvent = new SharpEvent(false);
        /// <summary>
        /// Reads block until data arrives; the host's audio thread writes and the FFT thread reads.
        /// </summary>
        private readonly FloatFifoStream _floatStream = new FloatFifoStream(BlockMode.BlockingRead);
        private bool _enableTimestamps;

        private Thread _fftThread;
        private Boolean _fftThreadRunning;
        private System.Windows.Forms.Timer _fftTimer;

        private Waterfall _waterfall;

        public AFProcessor(ISharpControl control)
        {
            _control = control;
            _control.PropertyChanged += NotifyPropertyChangedHandler;
            Enabled = true;

            // Init FFT timer.
            _fftTimer = new System.Windows.Forms.Timer();
            _fftTimer.Tick += new EventHandler(fftTimer_Tick);
            _fftTimer.Interval = FFTTimerInterval;

            _fftBins = FFTBins;
            InitFFTBuffers();
            BuildFFTWindow();

            _waterfall = new Waterfall();
            _waterfall.Dock = DockStyle.Fill;
            _waterfall.Margin = new Padding(0, 0, 0, 0);
            _waterfall.DisplayRange = 90;
            _waterfall.EnableFilter = false;
            _waterfall.EnableHotTracking = true;
            _waterfall.EnableFrequencyMarker = false;
            _waterfall.StepSize = 5000;
            _waterfall.UseSmoothing = true;
            // With the default of 32000 the width is 16000 Hz, and the next two lines put the
            // frequency and the centre at 8000 Hz, the middle of the displayed band.
            _waterfall.SpectrumWidth = Utils.GetIntSetting("minOutputSampleRate", 32000) / 2;
            _waterfall.Frequency = _waterfall.SpectrumWidth / 2;
            _waterfall.CenterFrequency = _waterfall.SpectrumWidth / 2;
            _waterfall.Attack = 0.9f;
            _waterfall.Decay = 0.6f;
            _waterfall.FrequencyChanged += waterfall_FrequencyChanged;
            _waterfall.CenterFrequencyChanged += waterfall_CenterFrequencyChanged;
            _waterfall.VisibleChanged += waterfall_VisibleChanged;

            _waterfall.TimestampInterval = 100;

            // Hooks this processor into the filtered audio stream, so Process receives post-filter
            // audio samples.
            control.RegisterStreamHook(this, ProcessorType.FilteredAudioOutput);
            control.RegisterFrontControl(_waterfall, (PluginPosition)Utils.GetIntSetting("zoomPosition", 1));
        }

        private void waterfall_VisibleChanged(object sender, EventArgs e)
        {
            if (_waterfall.Visible)
            {
                if (_control.IsPlaying)
                {
                    Start();
                }
            }
            else
            {
                Stop();
            }
        }

        private void waterfall_FrequencyChanged(object sender, FrequencyEventArgs e)
        {
            // Cancelling every tuning request keeps the waterfall's frequency axis fixed, so
            // clicks and drags on it never retune the view.
            e.Cancel = true;
        }

        private void waterfall_CenterFrequencyChanged(object sender, FrequencyEventArgs e)
        {
            e.Cancel = true;
        }

        #region IRealProcessor Members

        public Double SampleRate
        {
            get
            {
                return _sampleRate;
            }
            set
            {
                // The early return avoids queuing a UI update when an unchanged rate is assigned
                // again.
                if (_sampleRate == value)
                {
                    return;
                }
                _sampleRate = value;
                // BeginInvoke runs ConfigureWaterfall on the control's UI thread without blocking
                // the caller.
                _waterfall.BeginInvoke(new Action(() =>
                {
                    ConfigureWaterfall();
                }));
            }
        }

        public UserControl Control
        {
            get
            {
                return _waterfall;
            }
        }

        public Boolean Enabled { get; set; }

        public bool EnableTimestamps
        {
            get
            {
                return _enableTimestamps;
            }
            set
            {
                _enableTimestamps = value;
                _waterfall.UseTimestamps = value;
            }
        }

        public int FFTspeed
        {
            get { return _fftTimer.Interval; }
            set { _fftTimer.Interval = value; }
        }

        public int FFTcontrast
        {
            get { return _waterfall.Contrast; }
            set { _waterfall.Contrast = value; }
        }

        public unsafe void Process(float* buffer, int length)
        {
            if (!_waterfall.Visible)
            {
                return;
            }

            // New audio is queued only while the backlog is below this block's size in bytes.
            // Otherwise the block is dropped, which bounds how far the display can lag.
            if (_floatStream.Length < length * sizeof(float))
            {
                _floatStream.Write(buffer, length);
            }
        }

        #endregion

        void NotifyPropertyChangedHandler(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "StartRadio":
                    Start();
                    break;
                case "StopRadio":
                    Stop();
                    break;
                case "SAttack":
                case "SDecay":
                    ConfigureWaterfall();
                    break;
            }
        }

        private void Start()
        {
            // The flag is set before the null check, so restarting with a live thread keeps that
            // thread looping.
            _fftThreadRunning = true;

            if (_fftThread == null)
            {
                _fftThread = new Thread(new ParameterizedThreadStart(ProcessFFT));
                _fftThread.Name = "Audio Waterfall";
                _fftThread.Start();
                // The stream is opened after the thread starts; the thread's first Read then
                // blocks until Process writes data.
                _floatStream.Open();
            }

            _fftTimer.Enabled = true;
        }

        public void Stop()
        {
            _fftTimer.Enabled = false;

            _fftThreadRunning = false;

            if (_fftThread != null)
            {
                // Closing the stream and setting the event give a thread blocked in Read or
                // WaitOne a way out. Once it sees _fftThreadRunning false it exits, and Join can
                // return.
                _floatStream.Close();
                _fftEvent.Set();
                _fftThread.Join();
                _fftThread = null;
            }
        }

        private unsafe void ProcessFFT(object parameter)
        {
            while (_control.IsPlaying && _fftThreadRunning)
            {
                // Frame geometry is recomputed each pass, so changes to FFTspeed or SampleRate
                // take effect on the next frame. Example: 4096 bins at 40 ms gives 102400 frames
                // per second. At 32000 Hz the ratio is 0.3125, 1280 samples are consumed per
                // frame, none are discarded, and _maxIQSamples is 1280/40*100*1.5 = 4800.
                double iqFPS = (double)_fftBins / ((double)(_fftTimer.Interval * 0.001));
                _fftOverlapRatio = _sampleRate / iqFPS;
                int samplesConsumed = (int)(_fftBins * _fftOverlapRatio);
                _fftSamplesPerFrame = Math.Min(samplesConsumed, _fftBins);
                // Only nonzero when more samples arrive per frame than the window holds; the
                // surplus is skipped rather than analysed.
                int samplesToDiscard = samplesConsumed - _fftSamplesPerFrame;
                _maxIQSamples = (int)((double)samplesConsumed / (double)_fftTimer.Interval * 100.0 * 1.5);

                if (_fftSamplesPerFrame < _fftBins)
                {
                    // Shifts the window left by the new-sample count, e.g. moving the last 2816
                    // samples to the front so that 1280 new ones can fill the tail.
                    Utils.Memcpy(_inputPtr, _inputPtr + _fftSamplesPerFrame, (_fftBins - _fftSamplesPerFrame) * sizeof(float));
                }

                int requiredSamples = _fftSamplesPerFrame;

                // Read data
                int readSamples = 0;
                while (_control.IsPlaying && readSamples < requiredSamples && _fftThreadRunning)
                {
                    var numSamples = requiredSamples - readSamples;
                    // The offset writes each chunk after the retained history and any samples
                    // already read in this pass. The loop repeats because a Read can return fewer
                    // samples than requested.
                    readSamples += _floatStream.Read(_inputPtr, _fftBins - requiredSamples + readSamples, numSamples);
                }

                _floatStream.Advance(samplesToDiscard);

                if (_fftSpectrumAvailable == false)
                {
                    // Example: 10*log10(2048) is about 33.1 dB, so fftOffset is about 24 - 33.1 +
                    // 55 = 45.9.
                    var fftGain = (float)(10.0 * Math.Log10((float)_fftBins / 2.0));
                    var fftOffset = 24 - fftGain + 55;

                    for (int i = 0; i < _fftBins / 2; i++)
                    {
                        // Each output value is the sum of two adjacent input samples, turning 4096
                        // window samples into 2048 real FFT inputs.
                        _fftPtr[i].Real = _inputPtr[i * 2] + _inputPtr[i * 2 + 1];
                        _fftPtr[i].Imag = 0;
                    }
                                        // The upper half is zeroed so that the 4096-point
                                        // transform runs over 2048 real samples followed by zero
                                        // padding.
                                        for (int i = _fftBins / 2; i < _fftBins; i++)
                    {
                        _fftPtr[i].Real = 0;
                        _fftPtr[i].Imag = 0;
                    }


                    // The window covers only the 2048 filled entries, matching the length built in
                    // BuildFFTWindow.
                    Fourier.ApplyFFTWindow(_fftPtr, _fftWindowPtr, _fftBins / 2);
                    Fourier.ForwardTransform(_fftPtr, _fftBins, true);

                    // Power is taken from the upper 2048 transform outputs, offset by fftOffset,
                    // into the buffer the timer tick renders.
                    Fourier.SpectrumPower(_fftPtr + _fftBins / 2, _fftSpectrumPtr, (int)(_fftBins / 2), (float)fftOffset);
                    _fftSpectrumAvailable = true;
                }

                // With a small backlog the thread paces itself to the timer. With a larger one it
                // loops again without waiting, draining the FIFO faster.
                if (_floatStream.Length <= _maxIQSamples)
                {
                    _fftBufferIsWaiting = true;
                    _fftEvent.WaitOne();
                }
            }

            _floatStream.Flush();
        }

        private unsafe void BuildFFTWindow()
        {
            // Only the first half of _fftWindow is filled, because the window is applied to the
            // 2048 decimated samples.
            fixed (float* pWindowFunc = FilterBuilder.MakeWindow(WindowType.BlackmanHarris7, _fftBins / 2))
            {
                Utils.Memcpy(_fftWindowPtr, pWindowFunc, (_fftBins / 2) * sizeof(float));
            }
        }

        private unsafe void fftTimer_Tick(object sender, EventArgs e)
        {
            if (_control.IsPlaying)
            {
                // Example: a 16000 Hz width at a 32000 Hz rate gives 0.5, so 2048 bins are drawn.
                // At 48000 Hz the same width gives 1365 bins.
                double relativeSpanwidth = ((double)_waterfall.SpectrumWidth / _sampleRate);
                int visibleBins = Math.Min(_fftBins/2, (int)((double)(_fftBins) * relativeSpanwidth));
                if (_fftSpectrumAvailable)
                {
                    _waterfall.Render(_fftSpectrumPtr, visibleBins);

                    _fftSpectrumAvailable = false;
                }
                // The event is set only when the FFT thread announced that it is waiting, so no
                // extra signal is left pending.
                if (_fftBufferIsWaiting)
                {
                    _fftBufferIsWaiting = false;
                    _fftEvent.Set();
                }
            }
        }

        private unsafe void InitFFTBuffers()
        {
            // Every buffer holds _fftBins elements and is created once. The raw pointers taken
            // below stay valid for the processor's lifetime.
            _inputBuffer = UnsafeBuffer.Create(_fftBins, sizeof(float));
            _fftBuffer = UnsafeBuffer.Create(_fftBins, sizeof(Complex));
            _fftWindow = UnsafeBuffer.Create(_fftBins, sizeof(float));
            _fftSpectrum = UnsafeBuffer.Create(_fftBins, sizeof(float));
            _scaledFFTSpectrum = UnsafeBuffer.Create(_fftBins, sizeof(byte));

            _inputPtr = (float*)_inputBuffer;
            _fftPtr = (Complex*)_fftBuffer;
            _fftWindowPtr = (float*)_fftWindow;
            _fftSpectrumPtr = (float*)_fftSpectrum;
            _scaledFFTSpectrumPtr = (byte*)_scaledFFTSpectrum;
        }

        private void ConfigureWaterfall()
        {
            // Copies the host's spectrum smoothing settings, overriding the fixed Attack and Decay
            // values set in the constructor.
            _waterfall.Attack = _control.SAttack;
            _waterfall.Decay = _control.SDecay;
        }
    }
}
