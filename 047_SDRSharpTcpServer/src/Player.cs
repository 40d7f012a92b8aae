/*
 * Streams demodulated audio to TCP clients. The audio processor's callback resamples each incoming
 * block to 48 kHz, applies a fixed or automatic gain, and queues the result in a float FIFO. A
 * separate thread drains the FIFO in 4096-sample chunks, converts them to 16-bit little-endian
 * PCM, and hands each 8192-byte packet to the TCP server. Start creates the server and the thread
 * before enabling the processor, and Stop tears these down.
 */
using System;
using System.Threading;
using SDRSharp.Radio;

namespace SDRSharp.TcpServer {
    public class Player {
        /// <summary>
        /// Each packet holds 4096 samples at two bytes each, which gives the 8192-byte packet size.
        /// </summary>
        private const int SamplesInPacket = 4096;
        /// <summary>
        /// The automatic gain control uses a 10 ms time constant.
        /// </summary>
        private const float TimeConst = 0.01f;
        private const int PacketSyzeInByte = 8192;
        private const int MaxValue = 0x7fff;
        private const int MinValue = -0x8000;
        private const int OutputSamplerate = 48000;

        private FloatFifoStream _audioStream;
        private AudioProcessor _audioProcessor;
        private TcpServer _tcpServer;
        private float _alpha;
        private float _beta;
        private float _gain;
        private float _maximum;
        private Resampler _resampler;
        private UnsafeBuffer _resampleBuffer;
        private unsafe float* _resampleBufferPtr;
        private bool _tcpEnabled;
        private int _lostBuffers;
        private int _bufferSizeInPercent;
        private int _maxBufferSize;
        private double _sampleRate;
        private bool _mute;
        private byte[] _outputBuffer;
        private UnsafeBuffer _samplesBuffer;
        private unsafe float* _samplesBufferPtr;
        private Thread _tcpPlayerThread;

        /// <summary>
        /// A value of zero selects automatic gain. Any other value is applied as a fixed
        /// multiplier.
        /// </summary>
        public float Gain;

        public bool Mute {
            set { _mute = value; }
        }

        public int LostBuffers {
            get { return _lostBuffers; }
        }

        public int BufferSize {
            get { return _bufferSizeInPercent; }
        }

        private int _connectedClients;
        public int ConnectedClients {
            get { return _connectedClients; }
        }

        public unsafe Player(AudioProcessor audioProcessor) {
            _audioProcessor = audioProcessor;
            _audioProcessor.AudioReady += AudioSamplesIn;
            _audioProcessor.Enabled = false;

            // With 48000 × 0.01 = 480 samples, alpha = 1 − e^(−1/480) ≈ 0.00208 per sample, and
            // beta is its complement.
            _alpha = (float)(1.0 - Math.Exp(-1.0f / (OutputSamplerate * TimeConst)));
            _beta = 1.0f - _alpha;
            _audioStream = new FloatFifoStream(BlockMode.None, OutputSamplerate);
            _resampleBuffer = UnsafeBuffer.Create(OutputSamplerate, sizeof(float));
            _resampleBufferPtr = (float*)_resampleBuffer;
        }

        public void Start(int port) {
            _tcpEnabled = true;
            _lostBuffers = 0;
            _tcpServer = new TcpServer();
            // The server listens only on localhost.
            _tcpServer.Start("localhost", port);
            _tcpPlayerThread = new Thread(TcpPlayerThread);
            _tcpPlayerThread.Start();
            // The processor is enabled last, so audio callbacks arrive only once the server and
            // the sender thread exist.
            _audioProcessor.Enabled = true;
        }

        public void Stop() {
            // The flag is cleared before Join so that the sender loop can exit.
            _tcpEnabled = false;
            _audioProcessor.Enabled = false;
            if (_resampler != null) {
                _resampler = null;
            }
            if (_tcpPlayerThread != null) {
                // The thread is joined before the server is stopped, because the loop calls
                // FrameReady on the server.
                _tcpPlayerThread.Join();
                _tcpPlayerThread = null;
            }
            if (_tcpServer != null) {
                _tcpServer.Stop();
                _tcpServer = null;
            }
            _sampleRate = 0;
            _bufferSizeInPercent = 0;
            _connectedClients = 0;
        }

        private unsafe void TcpPlayerThread() {
            while (_tcpEnabled) {
                // The loop polls every 10 ms until a full packet of samples is queued.
                if (_audioStream.Length < SamplesInPacket) {
                    Thread.Sleep(10);
                    continue;
                }
                if (_outputBuffer == null) {
                    _outputBuffer = new byte[PacketSyzeInByte];
                }
                if (_samplesBuffer == null) {
                    _samplesBuffer = UnsafeBuffer.Create(SamplesInPacket, sizeof(float));
                    _samplesBufferPtr = (float*)_samplesBuffer;
                }
                _audioStream.Read(_samplesBufferPtr, SamplesInPacket);
                fixed (byte* d = _outputBuffer) {
                    CreateTcpPacket(_samplesBufferPtr, d, SamplesInPacket);
                }
                _tcpServer.FrameReady(_outputBuffer, _outputBuffer.Length);
                _connectedClients = _tcpServer.ConnectedClients;
            }
        }

        private unsafe void AudioSamplesIn(float* buffer, double samplerate, int length) {
            var resampler = _resampler;
            // The resampler is rebuilt when none exists, when the server is null, or when the
            // input rate changes.
            if (_tcpServer == null || resampler == null || samplerate != _sampleRate) {
                // Rates outside the range (0, 400000] are ignored, and the block is dropped.
                if (samplerate <= 0 || samplerate > 400000.0) {
                    return;
                }
                _sampleRate = samplerate;
                _maxBufferSize = OutputSamplerate;
                resampler = new Resampler(_sampleRate, OutputSamplerate, 160, 0.45);
                _resampler = resampler;
            }
            var l = resampler.Process(buffer, _resampleBufferPtr, length);
            // If the block would push the FIFO past 48000 samples, the whole block is discarded
            // and counted as lost.
            if (_audioStream.Length > _maxBufferSize - l) {
                _lostBuffers++;
            } else {
                BufferGain(_resampleBufferPtr, l, Gain);
                _audioStream.Write(_resampleBufferPtr, l);
            }
            // For example, 24000 queued samples out of 48000 gives 50.
            _bufferSizeInPercent = (int)(((float)_audioStream.Length / (float)_maxBufferSize) * 100);
        }

        private unsafe void BufferGain(float* buffer, int length, float gain) {
            float a = 0.0f;
            for (int i = 0; i < length; i++) {
                // In automatic mode, a peak tracker decays by beta each sample and jumps to any
                // larger magnitude. The gain then glides toward 0.6 / peak.
                if (gain == 0.0f) {
                    a = buffer[i];
                    a = (a >= 0) ? a : -a;
                    _maximum *= _beta;
                    _maximum = (_maximum > a) ? _maximum : a;
                    if (_maximum > 0.0f) {
                        _gain = _gain * _beta + (0.6f / _maximum) * _alpha;
                    }
                }
                else {
                    _gain = gain;
                }
                buffer[i] *= _gain;
            }
        }

        private unsafe void CreateTcpPacket(float* source, byte* dest, int sourceLength) {
            int sample32 = 0;
            int sample16 = 0;
            for (int i = 0; i < sourceLength; i++) {
                // For example, 0.5 becomes 16383 and 1.5 is clipped to 32767.
                sample32 = (int)(source[i] * MaxValue);
                if (sample32 > MaxValue) sample32 = MaxValue;
                if (sample32 < MinValue) sample32 = MinValue;
                // The low byte is written first, so the output is little-endian.
                dest[sample16++] = (byte)(sample32);
                dest[sample16++] = (byte)(sample32 >> 8);
            }
        }
    }
}
