/*
 * Collects demodulated audio into a fixed native buffer and hands it to a DCS decoder in larger
 * blocks than the host may deliver. Setting SampleRate only raises a flag; the next Process call
 * then creates a new Decoder, picks the block size from that call's length and empties the buffer.
 * Mute silences the host's audio only after it has been copied, so decoding is unaffected.
 * ReceivedCode and CodeAvailable read through to the current decoder and give null and false
 * before the first Process call.
 */
using System;
using SDRSharp.Radio;

namespace SDRSharp.DCSDecoder
{
    public class AudioProcessor : IRealProcessor
    {
        private Decoder _decoder;
        private double _sampleRate;
        private bool _enabled;
        private bool _needNewDecoder;
        private UnsafeBuffer _audioBuffer;
        unsafe private float* _audioBufferPtr;
        private const int MaxAudioBufferSize = 4096;
        /// <summary>
        /// 4096 - 1536 = 2560 samples, the block size used when the host delivers small buffers.
        /// </summary>
        private const int UpperAudioBufferSize = MaxAudioBufferSize - 1536;
        private int _writePos;
        /// <summary>
        /// Block size that triggers decoding; it is set again each time a decoder is created.
        /// </summary>
        private int _maxAudioBufferSize = UpperAudioBufferSize;

        unsafe public AudioProcessor()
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
                // Rebuilding is deferred to the audio thread so the filter kernel is made with the
                // new rate.
                _needNewDecoder = true;
            }
        }

        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        public bool Mute { get; set; }

        public byte[] ReceivedCode
        {
            get
            {
                if (_decoder != null)
                {
                    return _decoder.ReceivedCode;
                }
                else
                {
                    return null;
                }
            }
        }

        public bool CodeAvailable
        {
            get
            {
                return _decoder != null && _decoder.CodeAvailable;
            }
        }

        unsafe public void Process(float* buffer, Int32 length)
        {
            if (_needNewDecoder || _decoder == null)
            {      
                // For example, 128-sample calls give a 2560-sample block filled in 20 calls, while
                // 1024-sample calls give one decode per call.
                if (length < 257) 
                {
                    // bigger buffers for small buffer sizes
                    _maxAudioBufferSize = UpperAudioBufferSize;
                }
                else if (length > MaxAudioBufferSize)
                {
                    // clamp to buffer size
                    _maxAudioBufferSize = MaxAudioBufferSize;
                }
                else
                {
                    _maxAudioBufferSize = length;
                }
                _decoder = new Decoder(_sampleRate);
                _needNewDecoder = false;
                _writePos = 0;
            }

            // Samples beyond the free space are dropped rather than carried into the next block.
            int toCopy = Math.Min(length, _maxAudioBufferSize - _writePos);
            Utils.Memcpy(_audioBufferPtr + _writePos, buffer, toCopy * sizeof(float));
            _writePos += toCopy;

            // Runs after the copy so the decoder still receives the original samples.
            if (Mute) 
            {
                MuteBuffer(buffer, length);
            }

            if (_writePos < _maxAudioBufferSize)
            {
                return;
            }

            // Decodes exactly one full block, then the buffer starts over from the beginning.
            _decoder.Process(_audioBufferPtr, _writePos);
            _writePos = 0;
        }

        unsafe private void MuteBuffer(float* buffer, int length)
        {
            for (int i = 0; i < length; i++)
            {
                buffer[i] = 0;
            }
        }
    }
}
