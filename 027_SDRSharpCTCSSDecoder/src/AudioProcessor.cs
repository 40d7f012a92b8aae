/*
 * Takes demodulated audio, buffers it in a FIFO and passes fixed-size blocks to a Decoder. When a
 * squelch tone is set and the decoder reports the squelch closed, it also mutes the caller's
 * buffer. Setting SampleRate or SquelchLevel only raises a flag, and the next Process call then
 * builds a new Decoder, sizes the block again and empties the FIFO. The tone and squelch
 * properties return defaults until that first decoder exists.
 */
using SDRSharp.Radio;

namespace SDRSharp.CTCSSDecoder
{
    public unsafe class AudioProcessor : IRealProcessor
    {
        /// <summary>
        /// Process reads from the stream only after Length shows a full block, so the blocking read
        /// does not wait.
        /// </summary>
        private readonly FloatFifoStream _floatStream = new FloatFifoStream(BlockMode.BlockingRead);

        private Decoder _decoder;
        private double _sampleRate;
        private bool _enabled;
        private float _squelchLevel;
        private bool _needNewDecoder;

        private UnsafeBuffer _audioBuffer;
        private float* _audioBufferPtr;
        /// <summary>
        /// _audioBuffer is allocated at this size, so any block read into it fits.
        /// </summary>
        private const int MaxAudioBufferSize = 65536;
        /// <summary>
        /// Number of samples per decoder block; it is set only when a decoder is built.
        /// </summary>
        private int _maxAudioBufferSize;

        public AudioProcessor()
        {
            _audioBuffer = UnsafeBuffer.Create(MaxAudioBufferSize, sizeof(float));
            _audioBufferPtr = (float*)_audioBuffer;
        }

        public double SampleRate
        {
            get { return _sampleRate; }
            set
            {
                _sampleRate = value;
                _needNewDecoder = true;
            }
        }

        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        public float SquelchLevel
        {
            set
            {
                _squelchLevel = value;
                _needNewDecoder = true;
            }
        }

        public float DecodeTone
        {
            get
            {
                if (_decoder != null)
                {
                    return _decoder.DetectedTone;
                }
                return 0;
            }
        }

        public bool ToneIsDetected
        {
            get { return (_decoder != null) && _decoder.ToneIsDetected; }
        }

        public bool IsSquelchOpen
        {
            // With no decoder yet, the squelch reads as open.
            get { return (_decoder == null) || _decoder.IsSquelchOpen; }
        }

        public void Process(float* buffer, int length)
        {
            if (_needNewDecoder || (_decoder == null))
            {
                // Five periods of the lowest tone, 67 Hz: at 48000 Hz this is 48000 / 67 * 5 ≈
                // 3582 samples.
                var bufferSize = (_sampleRate / 67) * 5;
                _maxAudioBufferSize = (int)bufferSize;
                // Closing, flushing and reopening drops the samples queued under the old rate or
                // tone.
                _floatStream.Close();
                _floatStream.Flush();
                _floatStream.Open();
                // The block is raised to at least one incoming buffer, but never above
                // MaxAudioBufferSize.
                if (length > _maxAudioBufferSize)
                {
                    _maxAudioBufferSize = length;
                    if (_maxAudioBufferSize > MaxAudioBufferSize)
                    {
                        _maxAudioBufferSize = MaxAudioBufferSize;
                    }
                }
                _decoder = new Decoder(_sampleRate, _squelchLevel);
                _needNewDecoder = false;
            }
            _floatStream.Write(buffer, length);

            // The samples are queued before muting, so the decoder still gets the unmuted audio.
            // With a squelch level of zero or below, audio passes through.
            if (!_decoder.IsSquelchOpen && _squelchLevel > 0)
            {
                MuteBuffer(buffer, length);
            }

            if (_floatStream.Length >= _maxAudioBufferSize)
            {
                _floatStream.Read(_audioBufferPtr, 0, _maxAudioBufferSize);
                // Samples beyond one block are dropped, so the decoder keeps up with live audio
                // instead of falling behind.
                if (_floatStream.Length > _maxAudioBufferSize)
                {
                    _floatStream.Flush();
                }
                _decoder.Process(_audioBufferPtr, _maxAudioBufferSize);
            }
        }

        private void MuteBuffer(float* buffer, int lengthbuffer)
        {
            for (var i = 0; i < lengthbuffer; i++)
            {
                buffer[i] = 0;
            }
        }
    }
}
