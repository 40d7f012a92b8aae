using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using SDRSharp.DSD;
using SDRSharp.Radio;

namespace SDRSharp.DSDtcp
{
    /// <summary>
    /// Streams the audio of the AudioProcessor hook to the decoder over TCP. Start listens on
    /// 127.0.0.1 at the port; the client connected (one at a time) gets the audio as 16-bit signed
    /// little-endian mono samples at 48 kHz. Up to a second is queued while no client reads; later
    /// blocks are dropped and counted. Gain 0 is automatic: the recent peak is brought to half of
    /// full scale. Mute silences the host's own audio while the decoder still gets it.
    /// </summary>
    public unsafe class Player
    {
        public const int SampleRate = 48000;
        private const int BlockLength = SampleRate / 50;
        private const float AutoLevel = 0.5f;
        private const float AutoDecay = 0.95f;

        private readonly AudioProcessor _audioProcessor;
        private FloatFifoStream _audioStream;
        private TcpListener _listener;
        private TcpClient _client;
        private Thread _sender;
        private Resampler _resampler;
        private float[] _resampled = new float[0];
        private double _sampleRate;
        private float _gain;
        private float _peak;
        private bool _mute;
        private int _lostBuffers;

        public Player(AudioProcessor audioProcessor)
        {
            _audioProcessor = audioProcessor;
            _audioProcessor.AudioReady += AudioSamplesIn;
            // The hook stays disabled until Start.
            _audioProcessor.Enabled = false;
        }

        public void Start(int tcpPort)
        {
            _lostBuffers = 0;
            _sampleRate = 0;
            var audioStream = new FloatFifoStream(BlockMode.BlockingRead);
            var listener = new TcpListener(IPAddress.Loopback, tcpPort);
            listener.Start();
            _audioStream = audioStream;
            _listener = listener;
            _sender = new Thread(() => Send(listener, audioStream)) { IsBackground = true, Name = "DSDtcp sender" };
            _sender.Start();
            _audioProcessor.Enabled = true;
        }

        /// <summary>
        /// Stops listening, closes the client and ends the sender; nothing happens when not started.
        /// </summary>
        public void Stop()
        {
            _audioProcessor.Enabled = false;
            if (_listener == null)
            {
                return;
            }
            _listener.Stop();
            _client?.Close();
            _audioStream.Close();
            _sender.Join(1000);
            _listener = null;
            _client = null;
            _audioStream = null;
            _sender = null;
        }

        private void AudioSamplesIn(float* buffer, double samplerate, int length)
        {
            var audioStream = _audioStream;
            if (audioStream != null)
            {
                if (samplerate != _sampleRate)
                {
                    _sampleRate = samplerate;
                    _resampler = samplerate == SampleRate ? null : new Resampler(samplerate, SampleRate, 160, 0.45);
                }
                if (audioStream.Length >= SampleRate)
                {
                    _lostBuffers++;
                }
                else if (_resampler == null)
                {
                    audioStream.Write(buffer, length);
                }
                else
                {
                    var needed = (int)(length * SampleRate / samplerate) + 16;
                    if (_resampled.Length < needed)
                    {
                        _resampled = new float[needed];
                    }
                    fixed (float* resampled = _resampled)
                    {
                        audioStream.Write(resampled, _resampler.Process(buffer, resampled, length));
                    }
                }
            }

            // As in the aux player: the block is queued for the decoder before it is silenced.
            if (!_mute)
            {
                return;
            }
            for (var i = 0; i < length; i++)
            {
                buffer[i] = 0.0f;
            }
        }

        /// <summary>
        /// The sender thread: takes one client after another until the listener is stopped.
        /// </summary>
        private void Send(TcpListener listener, FloatFifoStream audioStream)
        {
            var samples = new float[BlockLength];
            var bytes = new byte[BlockLength * sizeof(short)];
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception e) when (e is SocketException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    return;
                }
                _client = client;
                try
                {
                    var stream = client.GetStream();
                    while (true)
                    {
                        int count;
                        fixed (float* p = samples)
                        {
                            count = audioStream.Read(p, BlockLength);
                        }
                        if (count == 0)
                        {
                            return;
                        }
                        ToPcm(samples, count, bytes);
                        stream.Write(bytes, 0, count * sizeof(short));
                    }
                }
                catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    // The client went away: wait for the next.
                }
                finally
                {
                    client.Close();
                }
            }
        }

        private void ToPcm(float[] samples, int count, byte[] bytes)
        {
            var scale = _gain;
            if (scale == 0.0f)
            {
                var peak = 0.0f;
                for (var i = 0; i < count; i++)
                {
                    peak = Math.Max(peak, Math.Abs(samples[i]));
                }
                _peak = Math.Max(peak, _peak * AutoDecay);
                scale = _peak > 0.0f ? AutoLevel / _peak : 0.0f;
            }
            for (var i = 0; i < count; i++)
            {
                var value = (short)(Math.Max(-1.0f, Math.Min(1.0f, samples[i] * scale)) * short.MaxValue);
                bytes[2 * i] = (byte)value;
                bytes[2 * i + 1] = (byte)(value >> 8);
            }
        }

        public float Gain
        {
            set { _gain = value; }
        }

        public bool Mute
        {
            set { _mute = value; }
        }

        public int LostBuffers
        {
            get { return _lostBuffers; }
        }

        /// <summary>
        /// How full the queue is, in percent of a second.
        /// </summary>
        public int BufferSize
        {
            get
            {
                var audioStream = _audioStream;
                return audioStream == null ? 0 : Math.Min(100, audioStream.Length * 100 / SampleRate);
            }
        }
    }
}
