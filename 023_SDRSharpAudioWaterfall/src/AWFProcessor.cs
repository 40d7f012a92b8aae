/*
 * Shows a scrolling spectrum of the FM multiplex signal in a waterfall control placed on the
 * host's main form. The host's stream hook pushes real samples into a blocking fifo through
 * Process. A background thread reads frames from that fifo, sums adjacent sample pairs, windows
 * and transforms them, and leaves a power spectrum in a shared buffer. A 40 ms UI timer renders
 * that spectrum, clears a flag so the thread may build the next one, and signals the event the
 * thread waits on when the fifo backlog is small. Radio start and stop notifications and the
 * control's visibility start and stop the thread and the timer.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using SDRSharp.Common;
using SDRSharp.PanView;
using SDRSharp.Radio;

namespace SDRSharp.AudioWaterfall
{
    public class AWFProcessor : IRealProcessor
    {        
        /// <summary>
        /// Period of the UI timer in milliseconds; ProcessFFT also uses it to size each frame so
        /// that roughly one frame is consumed per tick.
        /// </summary>
        private const int FFTTimerInterval = 40;

        private readonly ISharpControl _control;

        /// <summary>
        /// Read from saved settings with 1 as the default and cast to the host's position enum; the
        /// constructor uses it to place the waterfall.
        /// </summary>
        private PluginPosition _pluginposition = (PluginPosition)Utils.GetIntSetting("AudioWaterfallPosition", 1);

        /// <summary>
        /// Fifo length at or below which the FFT thread pauses until the next tick; ProcessFFT
        /// recomputes it on each pass from the frame size.
        /// </summary>
        private int _maxIQSamples;
        private int _fftSamplesPerFrame;
        /// <summary>
        /// Sample rate divided by the rate that replaces _fftBins samples every tick. Below 1,
        /// consecutive frames overlap; above 1, surplus samples are skipped.
        /// </summary>
        private double _fftOverlapRatio;
        private int _fftBins;
        /// <summary>
        /// Handoff flag: the FFT thread fills _fftSpectrum only while it is false and then sets it,
        /// and the timer renders only while it is true and then clears it.
        /// </summary>
        private bool _fftSpectrumAvailable;
        /// <summary>
        /// Set by the thread just before it blocks on _fftEvent, so the tick signals the event only
        /// when the thread is waiting.
        /// </summary>
        private bool _fftBufferIsWaiting;

        /// <summary>
        /// These are unmanaged buffers, sized from _fftBins once in InitFFTBuffers and reached
        /// through the matching raw pointers.
        /// </summary>
        private UnsafeBuffer _inputBuffer;
        private unsafe float* _inputPtr;
        private UnsafeBuffer _fftBuffer;
        private unsafe Complex* _fftPtr;
        private UnsafeBuffer _fftWindow;
        private unsafe float* _fftWindowPtr;
        private UnsafeBuffer _fftSpectrum;
        private unsafe float* _fftSpectrumPtr;
        private UnsafeBuffer _scaledFFTSpectrum;
        private unsafe byte* _scaledFFTSpectrumPtr;

        private double _sampleRate;
        private readonly SharpEvent _fftEvent = new SharpEvent(false);

        private System.Threading.Thread _fftThread;
        private bool _fftThreadRunning;
        /// <summary>
        /// Samples from Process cross to the FFT thread here; in blocking-read mode, Read waits for
        /// data.
        /// </summary>
        private readonly FloatFifoStream _floatStream = new FloatFifoStream(BlockMode.BlockingRead);
        private Timer _fftTimer;

        private Waterfall _Waterfall;

        public AWFProcessor(ISharpControl control)
        {
            _control = control;
            _control.PropertyChanged += this.NotifyPropertyChangedHandler;

            this.Enabled = true;

            _fftTimer = new Timer();
            _fftTimer.Tick += fftTimer_Tick;
            _fftTimer.Interval = FFTTimerInterval;

            // _fftBins must be set before the buffers and the window are built, because both are
            // sized from it; an FFT resolution of 4096 gives 2048 bins.
            _fftBins = _control.FFTResolution / 2;
            InitFFTBuffers();
            BuildFFTWindow();

            _Waterfall = new Waterfall();
            _Waterfall.Dock = DockStyle.Fill;
            _Waterfall.EnableFilter = false;
            _Waterfall.EnableHotTracking = true;
            _Waterfall.EnableFrequencyMarker = false;
            _Waterfall.StepSize = 500;
            _Waterfall.UseSmoothing = false;
            // Centring at half the spectrum width makes the shown span run from 0 Hz up to
            // SpectrumWidth.
            _Waterfall.Frequency = _Waterfall.SpectrumWidth;
            _Waterfall.CenterFrequency = _Waterfall.SpectrumWidth / 2;
            _Waterfall.Attack = 0.9f;
            _Waterfall.Decay = 0.6f;

            _Waterfall.FrequencyChanged += Waterfall_FrequencyChanged;
            _Waterfall.CenterFrequencyChanged += Waterfall_CenterFrequencyChanged;
            _Waterfall.VisibleChanged += Waterfall_VisibleChanged;

            // Hooking the FM multiplex stream makes the host call Process with real samples; the
            // waterfall is then added to the main form at the saved position.
            _control.RegisterStreamHook(this, ProcessorType.FMMPX);
            _control.RegisterFrontControl(_Waterfall, _pluginposition);
        }

        private void Waterfall_VisibleChanged(object sender, EventArgs e)
        {
            // Showing the waterfall starts the thread and timer only while the radio plays; hiding
            // it always stops them.
            if (_Waterfall.Visible)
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

        private void Waterfall_FrequencyChanged(object sender, FrequencyEventArgs e)
        {
            // Cancelling vetoes retuning from interaction with the waterfall, so its frequency
            // axis is set only by ConfigureAudioWaterfall.
            e.Cancel = true;
        }

        private void Waterfall_CenterFrequencyChanged(object sender, FrequencyEventArgs e)
        {
            e.Cancel = true;
        }

        public double SampleRate
        {
            get
            {
                return _sampleRate;
            }
            set 
            {
                // Only a real change reconfigures the display; BeginInvoke queues the update on
                // the control's UI thread without blocking the caller.
                if (_sampleRate != value)
                {
                    _sampleRate = value;

                    _Waterfall.BeginInvoke((Action)(() =>
                        {
                            ConfigureAudioWaterfall();
                        }));
                }
            }
        }

        public PluginPosition pluginposition
        {

            get
            {
                return _pluginposition;
            }
            set
            {
                _pluginposition = value;
            }
        }


       

        public int Contrast
        {
            get
            {
                return _Waterfall.Contrast;
            }
            set
            {
                _Waterfall.Contrast = value;
            }
        }


        public int Offset
        {
            get
            {
                return _Waterfall.DisplayOffset;
            }
            set
            {
                _Waterfall.DisplayOffset = value;
            }
        }


        public int Range
        {
            get
            {
                return _Waterfall.DisplayRange;
            }
            set
            {
                _Waterfall.DisplayRange = value;
            }
        }

        #region FFT

        /// <summary>
        /// Changes _fftBins only; the buffers and window keep the size set in the constructor.
        /// </summary>
        public int FFTBinsChanged
        {
            get
            {
                return _fftBins;
            }
            set
            {
                _fftBins = value;
            }
        }

        #endregion

        #region IRealProcessor implementation

        public UserControl Control
        {
            get { return _Waterfall; }
        }

        public bool Enabled { get; set; }

        public unsafe void Process(float* buffer, int length)
        {
            // While the waterfall is hidden, incoming samples are dropped and nothing is queued.
            if (!_Waterfall.Visible)
            {
                return;
            }

            // Writes only while the fifo's Length is below length * sizeof(float), so when the FFT
            // thread falls behind, whole blocks are dropped rather than queued.
            if (_floatStream.Length < length * sizeof(float))
            {
                _floatStream.Write(buffer, length);
            }
            
        }

        #endregion

        #region Process

        private void NotifyPropertyChangedHandler(object sender, PropertyChangedEventArgs e)
        {
            // StartRadio and StopRadio drive the thread and timer; display-related changes reapply
            // the waterfall settings directly.
            switch (e.PropertyName)
            {
                case "StartRadio":
                    Start();
                    break;
                case "StopRadio":
                    Stop();
                    break;
                case "FFTResolution":
                case "SpectrumWidth":
                case "FilterBandwidth":
                case "WAttack":
                case "WDecay":
                    ConfigureAudioWaterfall();
                    break;
            }
        }

        private void Start()
        {
            // The flag is set before the thread starts so that its loop condition holds; if a
            // thread already exists it is reused and only the timer is re-enabled.
            _fftThreadRunning = true;
            if (_fftThread == null)
            {
                _fftThread = new System.Threading.Thread(ProcessFFT);
                _fftThread.Name = "Audio Waterfall";
                _fftThread.Start();
                _floatStream.Open();
            }
            _fftTimer.Enabled = true;
        }

        public void Stop()
        {
            // The timer goes off first so no tick fires during shutdown. Set wakes the thread if
            // it waits on _fftEvent so it can see the cleared flag, and Join waits for it to exit
            // before the reference is dropped.
            _fftTimer.Enabled = false;
            _fftThreadRunning = false;
            if (_fftThread != null)
            {
                _floatStream.Close();
                _fftEvent.Set();
                _fftThread.Join();
                _fftThread = null;
            }
        }

        private unsafe void ProcessFFT(object parameter)
        {
            // Each pass recomputes the framing from the current sample rate and bin count, so a
            // rate change takes effect on the next frame.
            while (_control.IsPlaying && _fftThreadRunning)
            {
                // Example: 2048 bins at 40 ms give 51200 per second. At 48000 Hz the ratio is
                // 0.9375, giving 1920 new samples per frame, none skipped, and _maxIQSamples =
                // 1920 / 40 * 100 * 1.5 = 7200.
                var fftTimerFrequency = (double)_fftBins / (_fftTimer.Interval * 0.001);
                _fftOverlapRatio = _sampleRate / fftTimerFrequency;
                var newSamples = (int)(_fftBins * _fftOverlapRatio);
                _fftSamplesPerFrame = Math.Min(newSamples, _fftBins);
                var samplesToSkip = newSamples - _fftSamplesPerFrame;
                _maxIQSamples = (int)((double)newSamples / _fftTimer.Interval * 100 * 1.5);

                // Slides the newest _fftBins - _fftSamplesPerFrame samples to the front so they
                // overlap with the next frame; with 1920 new samples out of 2048, 128 are kept.
                if (_fftSamplesPerFrame < _fftBins)
                {
                    Utils.Memcpy(
                        _inputPtr,
                        _inputPtr + _fftSamplesPerFrame,
                        (_fftBins - _fftSamplesPerFrame) * sizeof(float));
                }

                var leftOver = _fftSamplesPerFrame;
                var count = 0;
                // Read can return fewer samples than asked, so the loop keeps filling the buffer's
                // tail from index _fftBins - leftOver until the frame is complete or playback
                // stops.
                while (_control.IsPlaying && count < leftOver && _fftThreadRunning)
                {
                    var fill = leftOver - count;
                    count += _floatStream.Read(_inputPtr, (_fftBins - leftOver) + count, fill);
                }
                // When the sample rate exceeds _fftBins per tick, this discards the excess; at
                // 96000 Hz, 3840 new samples leave 1792 skipped.
                _floatStream.Advance(samplesToSkip);

                // A new spectrum is built only after the timer has rendered the last one; frames
                // read in the meantime only refresh the input buffer.
                if (!_fftSpectrumAvailable)
                {
                    // Level scaling passed to SpectrumPower: 2048 bins give 10 * log10(1024),
                    // about 30.1, so the range argument is about 48.9.
                    var spectrumOffset = (float)(10 * Math.Log10((double)_fftBins / 2));
                    var spectrumRange = 24f - spectrumOffset + 55f;

                    // Adding adjacent samples turns _fftBins real samples into _fftBins / 2
                    // inputs, and the upper half is zero-padded to the full transform size.
                    for (var i = 0; i < _fftBins / 2; i++)
                    {
                        _fftPtr[i] = _inputPtr[i * 2] + _inputPtr[(i * 2) + 1];
                    }

                    for (var i = _fftBins / 2; i < _fftBins; i++)
                    {
                        _fftPtr[i] = 0.0f;
                    }

                    // Only the filled half is windowed; the transform runs over all _fftBins
                    // points, and power is taken from the second half, starting at _fftBins / 2.
                    Fourier.ApplyFFTWindow(_fftPtr, _fftWindowPtr, _fftBins / 2);
                    Fourier.ForwardTransform(_fftPtr, _fftBins, true);
                    Fourier.SpectrumPower(_fftPtr + _fftBins / 2, _fftSpectrumPtr, _fftBins / 2, spectrumRange);
                    _fftSpectrumAvailable = true;
                }

                // When the backlog is at or below _maxIQSamples, the thread sleeps until the next
                // tick; a larger backlog skips the wait so the thread can catch up.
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
            // The window length is half the bins because only the first _fftBins / 2 entries of
            // the transform buffer hold samples.
            float[] window = FilterBuilder.MakeWindow(WindowType.BlackmanHarris7, _fftBins / 2);
            fixed (float* windowPtr = window)
            {
                Utils.Memcpy(_fftWindow, windowPtr, _fftBins / 2 * sizeof(float));
            }
            FilterBuilder.Normalize(window);
        }

        /// <summary>
        /// Runs on the UI thread every 40 ms, rendering the latest spectrum and then releasing a
        /// waiting FFT thread.
        /// </summary>
        private unsafe void fftTimer_Tick(object sender, EventArgs e)
        {
            if (_control.IsPlaying)
            {
                // The pair sums halve the rate, so the bins span half the sample rate.
                var zoomFactor = _Waterfall.SpectrumWidth / (_sampleRate / 2);
                // Rendering covers only the bins up to the panel's width, capped at half the bins.
                // Example: width 6000 Hz at 48000 Hz over 2048 bins gives 512.
                var realBins = Math.Min(_fftBins / 2, (int)(_fftBins * zoomFactor));

                if (_fftSpectrumAvailable)
                {
                    _Waterfall.Render(_fftSpectrumPtr, realBins);
                    _fftSpectrumAvailable = false;
                }

                if (_fftBufferIsWaiting)
                {
                    _fftBufferIsWaiting = false;
                    _fftEvent.Set();
                }
            }
        }

        private unsafe void InitFFTBuffers()
        {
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

        private void ConfigureAudioWaterfall()
        {
            // Example: a 12000 Hz filter bandwidth gives a 6000 Hz width centred at 3000, so 0 to
            // 6000 Hz is shown.
            _Waterfall.Attack = _control.WAttack;
            _Waterfall.Decay = _control.WDecay;
            _Waterfall.SpectrumWidth = _control.FilterBandwidth / 2;
            _Waterfall.Frequency = _Waterfall.SpectrumWidth;
            _Waterfall.CenterFrequency = _Waterfall.SpectrumWidth / 2;
        }

        #endregion
    }
}
