/*
 * Runs the native dPMR decoder on IQ samples from SDR# and feeds the decoded audio back into the
 * host's audio chain. The IQ callback resamples IQ to 19200 Hz and queues it. A background thread
 * takes 384-sample blocks, applies the scrambler, and calls the native Process. Decoded 8000 Hz
 * audio is resampled to the host audio rate and queued. The audio callback then replaces host
 * audio with that queue, or mutes it. Start and Stop control the thread and the two processors,
 * and Dispose frees the native instance and unmanaged buffers.
 */
using System;
using System.Threading;
using System.Runtime.InteropServices;
using SDRSharp.Radio;

namespace SDRSharp.DPMR
{
    public unsafe class Player : IDisposable
    {
        /// <summary>
        /// Exports of the native dpmr_full library, each working on the instance pointer returned
        /// by Create.
        /// </summary>
        [DllImport("dpmr_full", CallingConvention = CallingConvention.Cdecl)]
        private static extern void* Create();

        [DllImport("dpmr_full", CallingConvention = CallingConvention.Cdecl)]
        private static extern void Delete(void* instancePtr);

        [DllImport("dpmr_full", CallingConvention = CallingConvention.Cdecl)]
        private static extern void Reset(void* instancePtr);

        [DllImport("dpmr_full", CallingConvention = CallingConvention.Cdecl)]
        private static extern int Process(void* instancePtr, float* audioSmp, float* inBuffer);

        public bool IsDpmr { get; private set; }

        public bool IsVoice { get; private set; }

        /// <summary>
        /// When set, host audio is zeroed whenever no decoded voice is ready, even without dPMR.
        /// </summary>
        public bool AlwaysMute { get; set; }

        private readonly IFProcessor _ifProcessor;
        private readonly AudioProcessor _audioProcessor;
        private readonly Scrambler _scrambler = new Scrambler();

        /// <summary>
        /// 384 samples at 19200 Hz is exactly one 20 ms slot.
        /// </summary>
        private const int ModemInDataSize = 384;  // 20mS*19200Hz IQ samples

        private const int ModemOutDataSize = 640; // 20mS*32000Hz audio samples
        private const int ModemTsSizeMs = 20; // time in milliseconds of time slot

        private const int ModemInSamplerate = 19200;
        private const int ModemOutSamplerate = 8000;

        /// <summary>
        /// Native decoder handle, created in the constructor and released in Dispose.
        /// </summary>
        private readonly void* _mdmInstance;
        private readonly ComplexFifoStream _iqStream;
        private readonly FloatFifoStream _audioStream;

        private readonly UnsafeBuffer _resampledIqBuffer;
        private readonly Complex* _resampledIqBufferPtr;

        private readonly UnsafeBuffer _resampledAudioBuffer;
        private readonly float* _resampledAudioBufferPtr;

        private readonly UnsafeBuffer _modemOutBuffer;
        private readonly float* _modemOutBufferPtr;

        private readonly UnsafeBuffer _modemInBuffer;
        private readonly Complex* _modemInBufferPtr;

        private Resampler _resamplerReal;
        private Resampler _resamplerImag;
        private Resampler _resamplerAudio;

        private double _iqSampleRate;
        private int _maxIqBufferSize;
        private int _maxAudioBufferSize;
        private double _audioSampleRate;

        /// <summary>
        /// Polled by the worker thread as its loop condition, so clearing it ends the loop.
        /// </summary>
        private bool _playerEnabled;
        private Thread _playerThread;
        private bool _needAudioConfigure;
        private bool _disposed;

        public float Gain { get; set; }

        public int LostBuffers { get; set; }

        public int IqBufferSize { get; set; }

        /// <summary>
        /// Creates the native instance, subscribes to the IQ and audio callbacks, and keeps both
        /// processors disabled until Start.
        /// </summary>
        public Player(IFProcessor ifProcessor, AudioProcessor audioProcessor)
        {
            _mdmInstance = Create();

            _ifProcessor = ifProcessor;
            _ifProcessor.IQReady += IfProcessor_IqReady;
            _ifProcessor.Enabled = false;

            _audioProcessor = audioProcessor;
            _audioProcessor.AudioReady += AudioSamplesIn;
            _audioProcessor.Enabled = false;

            // The IQ FIFO is capped at 19200 samples, one second at the modem rate.
            _maxIqBufferSize = ModemInSamplerate;
            _iqStream = new ComplexFifoStream(BlockMode.None, _maxIqBufferSize);
            _audioStream = new FloatFifoStream(BlockMode.None);

            _modemInBuffer = UnsafeBuffer.Create(ModemInDataSize, sizeof(Complex));
            _modemInBufferPtr = (Complex*)_modemInBuffer;

            // Resampling output buffers hold 19200 elements each, and one callback's output must
            // fit within that.
            _resampledIqBuffer = UnsafeBuffer.Create(ModemInSamplerate, sizeof(Complex));
            _resampledIqBufferPtr = (Complex*)_resampledIqBuffer;

            _modemOutBuffer = UnsafeBuffer.Create(ModemOutDataSize, sizeof(float));
            _modemOutBufferPtr = (float*)_modemOutBuffer;

            _resampledAudioBuffer = UnsafeBuffer.Create(ModemInSamplerate, sizeof(float));
            _resampledAudioBufferPtr = (float*)_resampledAudioBuffer;
        }

        /// <summary>
        /// Finalizer calls Dispose, which does nothing if it already ran.
        /// </summary>
        ~Player()
        {
            Dispose();
        }

        /// <summary>
        /// Runs on the host's IQ path for each block; it resamples the block, appends it to the
        /// FIFO, and updates the buffer statistics.
        /// </summary>
        private void IfProcessor_IqReady(Complex* iq, double samplerate, int length)
        {
            if (samplerate <= 0.0)
            {
                return;
            }

            // A new or first rate (Start sets it to 0) rebuilds both resamplers for rate to 19200
            // Hz.
            if (samplerate != _iqSampleRate)
            {
                _iqSampleRate = samplerate;
                _maxIqBufferSize = ModemInSamplerate;
                _resamplerReal = new Resampler(_iqSampleRate, ModemInSamplerate, 160, 0.45);
                _resamplerImag = new Resampler(_iqSampleRate, ModemInSamplerate, 160, 0.45);
            }

            _resamplerReal.ProcessInterleaved((float*)iq, (float*)_resampledIqBufferPtr, length);
            var q = _resamplerImag.ProcessInterleaved((float*)iq + 1, (float*)_resampledIqBufferPtr + 1, length);

            // A block that would overflow the one-second cap is dropped whole and counted in
            // LostBuffers.
            if ((_iqStream.Length + q) > _maxIqBufferSize)
            {
                ++LostBuffers;
            }
            else
            {
                _iqStream.Write(_resampledIqBufferPtr, q);
            }

            // Fill percentage, e.g. 9600 queued samples out of 19200 gives 50.
            IqBufferSize = (int)((double)_iqStream.Length / _maxIqBufferSize * 100.0);
        }

        /// <summary>
        /// Runs on the host's audio path and edits the buffer in place: decoded audio with gain
        /// when enough is queued, else silence if dPMR or AlwaysMute, else the host audio
        /// unchanged.
        /// </summary>
        private void AudioSamplesIn(float* buffer, double samplerate, int length)
        {
            // A rate change flags the worker thread to rebuild the audio resampler, and
            // non-positive rates are ignored.
            if (samplerate != _audioSampleRate)
            {
                if (samplerate <= 0.0)
                {
                    return;
                }
                _audioSampleRate = samplerate;
                _needAudioConfigure = true;
            }

            // Voice counts only when a full host block is queued, e.g. 900 queued samples for a
            // 1024-sample block is not voice.
            IsVoice = (_audioStream.Length >= length);

            if (IsVoice)
            {
                _audioStream.Read(buffer, length);

                for (var i = 0; i < length; i++)
                {
                    *(buffer++) *= Gain;
                }
            }
            else if (IsDpmr || AlwaysMute)
            {
                // Silences FM noise or non-dPMR audio while dPMR is present without voice, or when
                // AlwaysMute is set.
                for (var i = 0; i < length; i++)
                {
                    *(buffer++) = 0;
                }
            }
        }

        /// <summary>
        /// Ignored while already running; zeroing both rates forces resampler setup on the first
        /// callbacks.
        /// </summary>
        public void Start()
        {
            if (_playerEnabled)
            {
                return;
            }

            _iqSampleRate = 0.0;
            _audioSampleRate = 0.0;

            _ifProcessor.Enabled = true;
            _audioProcessor.Enabled = true;
            _playerEnabled = true;

            _playerThread = new Thread(PlayerThread);
            _playerThread.Start();
        }

        /// <summary>
        /// The flag is cleared before Join so the worker's loop exits, and Join waits for it before
        /// the state is reset.
        /// </summary>
        public void Stop()
        {
            _ifProcessor.Enabled = false;
            _audioProcessor.Enabled = false;
            _playerEnabled = false;

            if (_playerThread != null)
            {
                _playerThread.Join(); // wait playerThread stop
                _playerThread = null;
            }

            _iqSampleRate = 0.0;
            _audioSampleRate = 0.0;

            IqBufferSize = 0;
            IsDpmr = false;
            IsVoice = false;
        }

        /// <summary>
        /// The worker loop ends when _playerEnabled becomes false.
        /// </summary>
        private void PlayerThread()
        {
            _needAudioConfigure = true;

            while (_playerEnabled)
            {
                // Waits one slot time until a full 384-sample block is queued and the audio rate
                // is known from the audio callback.
                if ((_iqStream.Length < ModemInDataSize) || (_audioSampleRate <= 0))
                {
                    Thread.Sleep(ModemTsSizeMs);
                }
                else
                {
                    if (_needAudioConfigure)
                    {
                        // Resets the native decoder and scrambler, and sizes the audio FIFO cap to
                        // one second of host audio.
                        Reset(_mdmInstance);
                        _scrambler.Init((uint)_mdmInstance);
                        _maxAudioBufferSize = (int)_audioSampleRate;
                        _resamplerAudio = new Resampler(ModemOutSamplerate, _audioSampleRate, 160, 0.45);
                        _needAudioConfigure = false;
                    }

                    _iqStream.Read(_modemInBufferPtr, ModemInDataSize);
                    // we should invert spectrum at input
                    _scrambler.MpyScrm_p((float*)_modemInBufferPtr, 2 * ModemInDataSize);

                    // Process reads the input block and writes any decoded samples into the modem
                    // output buffer.
                    var modOut = Process(_mdmInstance, _modemOutBufferPtr, (float*)_modemInBufferPtr);

                    // A result of 0 still marks dPMR but adds no audio.
                    IsDpmr = (modOut >= 0);

                    if (modOut > 0)
                    {
                        var q = _resamplerAudio.Process(_modemOutBufferPtr, _resampledAudioBufferPtr, modOut);
                        // Decoded audio is dropped and counted when the FIFO would reach one
                        // second.
                        if ((_audioStream.Length + q) < _maxAudioBufferSize)
                        {
                            _audioStream.Write(_resampledAudioBufferPtr, q);
                        }
                        else
                        {
                            ++LostBuffers;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Guarded so the finalizer or a second call cannot free the native instance or buffers
        /// twice.
        /// </summary>
        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }
            _disposed = true;
            // Frees native and unmanaged memory here, so the finalizer is suppressed.
            GC.SuppressFinalize(this);

            Delete(_mdmInstance);
            _iqStream.Dispose();
            _audioStream.Dispose();
            _modemInBuffer.Dispose();
            _resampledIqBuffer.Dispose();
            _modemOutBuffer.Dispose();
            _resampledAudioBuffer.Dispose();
        }
    }
}
