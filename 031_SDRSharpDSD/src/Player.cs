/*
 * Plays demodulated mono audio from an AudioProcessor on an output device. AudioSamplesIn handles
 * the processor's AudioReady event: on the first block or a rate change it sets up the device,
 * then it queues samples in a FIFO. PlayerProcess, the WavePlayer callback, drains that FIFO in
 * fixed chunks, halves the rate when it is at least 200 kHz and widens mono to stereo with gain.
 * Start must run first, because it creates the FIFO. Stop releases the device, FIFO and resampler
 * and clears the rate, so the next block rebuilds them.
 */
using System;
using SDRSharp.Radio;
using SDRSharp.Common;
using System.IO.Ports;
using System.Windows.Forms;
using SDRSharp.Radio.PortAudio;

namespace SDRSharp.DSD
{
    unsafe public class Player
    {
        #region Constructor
        public unsafe Player(AudioProcessor audioProcessor)
        {
            _audioProcessor = audioProcessor;
            // From here on every processed block reaches AudioSamplesIn; the processor itself
            // stays disabled until Start.
            _audioProcessor.AudioReady += AudioSamplesIn;
            _audioProcessor.Enabled = false;
        }
        #endregion

        #region Public methods
        public void Start()
        {
            _lostBuffers = 0;
            // Start creates the FIFO that AudioSamplesIn writes to and PlayerProcess reads from;
            // until then incoming blocks are not queued.
            _audioStream = new FloatFifoStream(BlockMode.None);
            _audioProcessor.Enabled = true;
            _invalidDevice = false;
        }

        public unsafe void Stop()
        {
            _audioProcessor.Enabled = false;
            
            if (_wavePlayer != null)
            {
                _wavePlayer.Dispose();
                _wavePlayer = null;
            }

            if (_audioStream != null)
            {
                _audioStream.Close();
                _audioStream = null;
            }

            if (_resampler != null)
            {
                _resampler = null;
                _resampleBuffer.Dispose();
                _resampleBuffer = null;
                _resampleBufferPtr = null;
            }

            // With the rate zeroed, the next block's rate differs from _sampleRate, so
            // AudioSamplesIn rebuilds the device and resampler after a restart.
            _sampleRate = 0.0;
            _sampleRateOut = 0.0;
            _bufferSize = 0;
        }
        #endregion

        #region Private methods
        private unsafe void AudioSamplesIn(float* buffer, double samplerate, int length)
        {
            // Setup runs when no device exists or the rate changed. After a device failure,
            // _invalidDevice skips setup until Start clears it, so a bad device is not reopened on
            // every block.
            if (_wavePlayer == null || samplerate != _sampleRate)
            {
                if (!_invalidDevice)
                {
                    // A rate outside (0, 400000] returns before any state changes, so that block
                    // is neither queued nor muted.
                    if (samplerate <= 0.0 || samplerate > 400000.0) { return; }

                    _sampleRate = samplerate;

                    // Example: 250000 Hz input is resampled to 125000 Hz output, while 48000 Hz
                    // passes through unchanged.
                    if (_sampleRate >= 200000.0)
                    {
                        _needResample = true;
                        _sampleRateOut = _sampleRate / 2.0;
                    }
                    else
                    {
                        _needResample = false;
                        _sampleRateOut = _sampleRate;
                    }

                    // The FIFO cap is one second of input. With 0.1 s latency, 250000 Hz gives
                    // 25000 input samples and 12500 output samples per callback.
                    _maxBufferSize = (int)_sampleRate;
                    _inputLength = (int)(_sampleRate * OutputLatency);
                    _outputLength = (int)(_sampleRateOut * OutputLatency);

                    if (_needResample)
                    {
                        _resampler = new Resampler(_sampleRate, _sampleRateOut, 160, 0.45);
                        // The staging buffer holds one callback's worth of input before it is
                        // resampled into the device buffer.
                        _resampleBuffer = UnsafeBuffer.Create(_inputLength, sizeof(float));
                        _resampleBufferPtr = (float*)_resampleBuffer;
                    }

                    if (_wavePlayer != null)
                    {
                        _wavePlayer.Dispose();
                        _wavePlayer = null;
                    }
                    // A negative device index marks the device invalid without trying to open it.
                    if (_deviceIndex < 0)
                    {
                        _invalidDevice = true;
                    }
                    else
                    {
                        try
                        {
                            // The device opens at the output rate with one latency period of
                            // frames, and PlayerProcess fills each buffer it requests.
                            _wavePlayer = new WavePlayer(_deviceIndex,
                                                         _sampleRateOut,
                                                         _outputLength,
                                                         PlayerProcess);
                        }
                        catch (Exception)
                        {
                            _invalidDevice = true;
                            Console.Beep();
                        }
                    }
                }
            }

            // Reading the field once means both checks and the write use the same FIFO, even if
            // Stop clears the field in between.
            var audioStream = _audioStream;
            // When a full second of input is already queued, the block is counted as lost instead
            // of written, which bounds the FIFO's size.
            if (audioStream != null && audioStream.Length >= _maxBufferSize)
            {
                _lostBuffers++;
            }
            else if (audioStream != null && !_invalidDevice)
            {
                audioStream.Write(buffer, length);
            }

            // Muting happens after queuing, so the FIFO copy still plays; only the caller's buffer
            // is cleared.
            if (!_mute)
            {
                return;
            }
            for (var i = 0; i < length; i++)
            {
                buffer[i] = 0.0f;
            }
        }

        unsafe private void PlayerProcess(float* buffer, int length)
        {
            if (_audioStream == null)
            {
                return;
            }

            // Fill level is a percentage of the one-second cap, clamped to 100; for example, 12500
            // queued of 25000 gives 50.
            _bufferSize = (int)Math.Min((float)(_audioStream.Length / (double)_maxBufferSize * 100.0), 100.0f); 
            
            // On underrun the callback outputs silence and counts a lost buffer rather than
            // reading a partial chunk.
            if (_audioStream.Length < _inputLength)
            {
                _lostBuffers++;
                for (var i = 0; i < length; i++)
                {
                    buffer[i] = 0.0f;
                }
                return;
            }

            // Resampling turns _inputLength samples into _outputLength samples in buffer, which is
            // the count the stereo step expects.
            if (_needResample)
            {
                _audioStream.Read(_resampleBufferPtr, _inputLength);
                _resampler.Process(_resampleBufferPtr, buffer, _inputLength);
            }
            else
            {
                _audioStream.Read(buffer, _inputLength);
            }

            BufferMonoToStereo(buffer, _outputLength);
        }

        //Audio: Wrote this method to bypass the WaveOut Device not support 1-Ch input issue.
        unsafe private void BufferMonoToStereo(float* buffer, int length)
        {
            // The last mono sample's pair starts at (length-1)*2; for length 4 that is index 6,
            // filling 6 and 7.
            var dst = ((length - 1) * 2);

            var max_tmp = 0.0f;
            for (var i = length - 1; i >= 0; i--)
            {
                buffer[dst] = buffer[dst + 1] = buffer[i] * _gain;

                var tmp = Math.Abs(buffer[dst]);
                if (tmp > max_tmp)
                {
                    max_tmp = tmp;
                }

                dst -= 2;
            }

            // Peaks of eight blocks are averaged and converted to dB; an average peak of 0.1 gives
            // -20 dB.
            _max_tmp += max_tmp;
            _dbCount++;
            if (_dbCount > 7)
            {
                _decibels = 20.0 * Math.Log10(_max_tmp / _dbCount);
                _max_tmp = 0.0;
                _dbCount = 0;
            }
        }
        #endregion

        #region Public properties
        /// <summary>
        /// Write-only settings: the index is read at the next device setup, while gain and mute are
        /// read on every block.
        /// </summary>
        public int DeviceIndex
        {
            set { _deviceIndex = value; }
        }
        public float Gain
        {
            set { _gain = value; }
        }
        public bool Mute
        {
            set { _mute = value; }
        }

        /// <summary>
        /// Counts both overflow drops and underruns since the last Start.
        /// </summary>
        public int LostBuffers
        {
            get { return _lostBuffers; }
        }

        public int BufferSize
        {
            get { return _bufferSize; }
        }

        public double Decibels
        {
            get { return _decibels; }
        }
        #endregion

        #region Private fields
        private AudioProcessor _audioProcessor;         // Input stream object references
        private WavePlayer _wavePlayer;
        private Resampler _resampler;
        private FloatFifoStream _audioStream;           // Internal stream objects
        private UnsafeBuffer _resampleBuffer;
        private unsafe float* _resampleBufferPtr;
        private int _deviceIndex;
        private double _sampleRateOut;
        private int _outputLength;
        private float _gain;
        private int _lostBuffers;
        private int _bufferSize;
        private int _maxBufferSize;
        private double _sampleRate;
        private int _inputLength;
        private bool _needResample;
        private bool _mute;
        private bool _invalidDevice;
        private double _decibels;
        private double _max_tmp;
        private int _dbCount;

        /// <summary>
        /// Seconds of audio per output callback; this sets both the input and the output chunk
        /// sizes.
        /// </summary>
        private const float OutputLatency = 0.10f;
        #endregion
    }
}
