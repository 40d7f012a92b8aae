/*
 * Decodes APCO audio by tapping IQ samples from the host and replacing or silencing the host's
 * audio output. The IQ callback resamples both components to 19200 Hz and queues them. A worker
 * thread started by Start takes fixed blocks of 288 complex samples from that queue and applies
 * the scrambler to them. It passes each block to the native Process call and resamples the 8000 Hz
 * output to the host audio rate into a second queue. The audio callback plays from that queue,
 * scaled by Gain, when a whole block is available, and otherwise may mute. Start and Stop enable
 * both host processors and run or join the thread.
 */
using SDRSharp.Radio;
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace SDRSharp.APCO
{
    public class Player : IDisposable
    {
        private IFProcessor _ifProcessor;
        private AudioProcessor _audioProcessor;
        private const int ModemInDataSize = 288;
        private const int ModemOutDataSize = 1440;
        private const int ModemTsSizeMs = 10;
        private const int ModemInSamplerate = 19200;
        private const int ModemOutSamplerate = 8000;
        private ComplexFifoStream _iqStream;
        private FloatFifoStream _audioStream;
        private UnsafeBuffer _resampledIqBuffer;
        private unsafe Complex* _resampledIqBufferPtr;
        private UnsafeBuffer _resampledAudioBuffer;
        private unsafe float* _resampledAudioBufferPtr;
        private UnsafeBuffer _modemOutBuffer;
        private unsafe float* _modemOutBufferPtr;
        private UnsafeBuffer _modemInBuffer;
        private unsafe Complex* _modemInBufferPtr;
        private Resampler _resamplerReal;
        private Resampler _resamplerImag;
        private Resampler _resamplerAudio;
        private double _iqSampleRate;
        /// <summary>
        /// Capacity of the IQ queue in samples: 19200, or one second at the 19200 Hz modem input
        /// rate.
        /// </summary>
        private int _maxIqBufferSize;
        /// <summary>
        /// Capacity of the audio queue: one second of audio at the host rate, set when the thread
        /// configures itself.
        /// </summary>
        private int _maxAudioBufferSize;
        private double _audioSampleRate;
        private bool _playerEnabled;
        private Thread _playerThread;
        /// <summary>
        /// Set whenever the host audio rate changes, so the thread rebuilds the audio resampler and
        /// reinitialises the native decoder before its next block.
        /// </summary>
        private bool _needAudioConfigure;
        private Scrambler _scrambler = new Scrambler();

        public bool IsApco { get; private set; }

        public bool IsVoice { get; private set; }

        public bool AlwaysMute { get; set; }

        public float Gain { get; set; }

        public int LostBuffers { get; set; }

        public int IqBufferSize { get; set; }

        [DllImport("apco_full", EntryPoint="Init", CallingConvention = CallingConvention.Cdecl)]
        private static extern int Init();

        [DllImport("apco_full", EntryPoint = "Process", CallingConvention = CallingConvention.Cdecl)]
        private unsafe static extern int Process(float* audioSmp, float* inBuffer);

        public unsafe Player(IFProcessor ifProcessor, AudioProcessor audioProcessor)
        {
            this._ifProcessor = ifProcessor;
            this._ifProcessor.IQReady += new IFProcessor.IQReadyDelegate(this.IfProcessor_IqReady);
            // Both processors stay disabled until Start, so no callbacks arrive before the Player
            // is running.
            this._ifProcessor.Enabled = false;
            this._audioProcessor = audioProcessor;
            this._audioProcessor.AudioReady += new AudioProcessor.AudioReadyDelegate(this.AudioSamplesIn);
            this._audioProcessor.Enabled = false;
            this._maxIqBufferSize = 19200;
            this._iqStream = new ComplexFifoStream(BlockMode.BlockingRead, this._maxIqBufferSize);
            this._audioStream = new FloatFifoStream(BlockMode.BlockingRead);
            this._modemInBuffer = UnsafeBuffer.Create(288, sizeof(Complex));
            this._modemInBufferPtr = (Complex*)this._modemInBuffer;
            this._resampledIqBuffer = UnsafeBuffer.Create(19200, sizeof(Complex));
            this._resampledIqBufferPtr = (Complex*)this._resampledIqBuffer;
            this._modemOutBuffer = UnsafeBuffer.Create(1440, 4);
            this._modemOutBufferPtr = (float*)this._modemOutBuffer;
            this._resampledAudioBuffer = UnsafeBuffer.Create(19200, 4);
            this._resampledAudioBufferPtr = (float*)this._resampledAudioBuffer;
        }

        ~Player()
        {
            this.Dispose();
        }

        private unsafe void IfProcessor_IqReady(Complex* iq, double samplerate, int length)
        {
            if (samplerate <= 0.0)
            {
                return;
            }
            // A new input rate, including the first block after Start reset the rate to 0,
            // rebuilds both resamplers for the new rate-to-19200 ratio.
            if (samplerate != this._iqSampleRate)
            {
                this._iqSampleRate = samplerate;
                this._maxIqBufferSize = 19200;
                this._resamplerReal = new Resampler(this._iqSampleRate, 19200.0, 160, 0.45);
                this._resamplerImag = new Resampler(this._iqSampleRate, 19200.0, 160, 0.45);
            }
            this._resamplerReal.ProcessInterleaved((float*)iq, (float*)this._resampledIqBufferPtr, length);
            // The imaginary component is resampled separately by moving both pointers forward one
            // float, 4 bytes, past the real part. The count returned here is used as the number of
            // complex samples produced.
            int count = this._resamplerImag.ProcessInterleaved((float*)((byte*)iq + 4), (float*)((byte*)this._resampledIqBufferPtr + 4), length);
            // A block that would overfill the queue is dropped whole and counted, rather than
            // partly written.
            if ((long)this._iqStream.Length + (long)count > (long)this._maxIqBufferSize)
            {
                this.LostBuffers++;
            }
            else
            {
                this._iqStream.Write(this._resampledIqBufferPtr, count);
            }
            // Queue fill as a percent truncated to an integer: 9600 queued samples of 19200 give
            // 50.
            this.IqBufferSize = (int)((double)this._iqStream.Length / (double)this._maxIqBufferSize * 100.0);
        }

        private unsafe void AudioSamplesIn(float* buffer, double samplerate, int length)
        {
            if (samplerate != this._audioSampleRate)
            {
                if (samplerate <= 0.0)
                {
                    return;
                }
                this._audioSampleRate = samplerate;
                this._needAudioConfigure = true;
            }
            // Decoded audio is played only when the queue holds enough to fill the entire host
            // block. With length 1024, at least 1024 samples must be queued, otherwise the block
            // is not read.
            this.IsVoice = (this._audioStream.Length >= (long)length);
            if (this.IsVoice)
            {
                this._audioStream.Read(buffer, length);
                for (int i = 0; i < length; i++)
                {
                    *buffer = (float)((double)(*buffer) * (double)this.Gain);
                    buffer++;
                }
                return;
            }
            // Without decoded voice, the host audio is zeroed while an APCO signal is present or
            // AlwaysMute is set. In every other case it passes through unchanged.
            if (this.IsApco || this.AlwaysMute)
            {
                for (int j = 0; j < length; j++)
                {
                    *(buffer++) = 0f;
                }
            }
        }

        /// <summary>
        /// A second Start while running does nothing. Resetting both rates makes the first
        /// callbacks rebuild the resamplers.
        /// </summary>
        public void Start()
        {
            if (this._playerEnabled)
            {
                return;
            }
            this._iqSampleRate = 0.0;
            this._audioSampleRate = 0.0;
            this._ifProcessor.Enabled = true;
            this._audioProcessor.Enabled = true;
            this._playerEnabled = true;
            this._playerThread = new Thread(new ThreadStart(this.PlayerThread));
            this._playerThread.Start();
        }

        public void Stop()
        {
            this._ifProcessor.Enabled = false;
            this._audioProcessor.Enabled = false;
            // Clearing the flag ends the thread's loop, and Join waits for its current block to
            // finish before the state is reset.
            this._playerEnabled = false;
            if (this._playerThread != null)
            {
                this._playerThread.Join();
                this._playerThread = null;
            }
            this._iqSampleRate = 0.0;
            this._audioSampleRate = 0.0;
            this.IqBufferSize = 0;
            this.IsApco = false;
            this.IsVoice = false;
        }

        unsafe private void PlayerThread()
        {
            this._needAudioConfigure = true;
            while (this._playerEnabled)
            {
                // Works only once a full 288-sample block is queued and the host audio rate is
                // known. Otherwise it sleeps 10 ms and checks again.
                if (this._iqStream.Length >= 288L && this._audioSampleRate > 0.0)
                {
                    if (this._needAudioConfigure)
                    {
                        Player.Init();
                        this._scrambler.Init(2754985512u);
                        this._maxAudioBufferSize = (int)this._audioSampleRate;
                        this._resamplerAudio = new Resampler(8000.0, this._audioSampleRate, 160, 0.45);
                        this._needAudioConfigure = false;
                    }
                    this._iqStream.Read(this._modemInBufferPtr, 288);
                    // 576 is the float count of 288 interleaved complex samples.
                    this._scrambler.MpyScrm_p((float*)this._modemInBufferPtr, 576);
                    // The native call fills the output buffer and returns its sample count. A
                    // negative result is treated as no APCO signal, and zero as a signal with no
                    // audio to queue.
                    int num = Player.Process(this._modemOutBufferPtr, (float*)this._modemInBufferPtr);
                    for (int i = 0; i < num; i++)
                    {
                        this._modemOutBufferPtr[i] *= 50000f;
                    }
                    this.IsApco = (num >= 0);
                    if (num > 0)
                    {
                        int num2 = this._resamplerAudio.Process(this._modemOutBufferPtr, this._resampledAudioBufferPtr, num);
                        // Decoded audio that would reach one second of queued samples is dropped
                        // and counted in the same LostBuffers as dropped IQ blocks.
                        if ((long)this._audioStream.Length + (long)num2 < (long)this._maxAudioBufferSize)
                        {
                            this._audioStream.Write(this._resampledAudioBufferPtr, num2);
                        }
                        else
                        {
                            this.LostBuffers++;
                        }
                    }
                }
                else
                {
                    Thread.Sleep(10);
                }
            }
        }

        /// <summary>
        /// Releases both queues and all four native buffers. It does not stop the thread, so Stop
        /// should run first.
        /// </summary>
        public void Dispose()
        {
            this._iqStream.Dispose();
            this._audioStream.Dispose();
            this._modemInBuffer.Dispose();
            this._resampledIqBuffer.Dispose();
            this._modemOutBuffer.Dispose();
            this._resampledAudioBuffer.Dispose();
        }
    }
}
