/*
 * Plays demodulator audio on an output device: AudioProcessor's AudioReady raises blocks that are
 * queued in a FIFO, and each device callback pulls one 100 ms block, resamples it to 192 kHz and
 * writes it to both stereo channels scaled by Gain. The device, resampler and staging buffer are
 * built on the first block and rebuilt when the input rate changes. Start must run before blocks
 * arrive, since it creates the FIFO, and Stop releases everything.
 */
using System;
using SDRSharp.Radio;
using SDRSharp.Radio.PortAudio;

namespace SDRSharp.OutMPX
{
    public class Player
    {
        /// <summary>
        /// This is read only when the device is built, so a change applies after the next rate
        /// change or Stop.
        /// </summary>
        public int DeviceIndex { set { _deviceIndex = value; } }
        public float Gain { set { _gain = value; } }
        public int LostBuffers { get { return _lostBuffers; } }
        public int BufferSize { get { return _bufferSize; } }

        /// <summary>
        /// Sets both block sizes: at 48 kHz input, each callback takes 4800 samples in and gives
        /// 19200 out.
        /// </summary>
        private const float OutputLatency = 100e-3f;

        private FloatFifoStream _audioStream;
        private AudioProcessor _audioProcessor;
        private WavePlayer _wavePlayer;
        private Resampler _resampler;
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

        public unsafe Player(AudioProcessor audioProcessor)
        {
            _audioProcessor = audioProcessor;
            _audioProcessor.AudioReady += AudioSamplesIn;
            _audioProcessor.Enabled = false;
        }

        public void Start()
        {
            _lostBuffers = 0;
            _audioStream = new FloatFifoStream(BlockMode.None);
            _audioProcessor.Enabled = true;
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
            _sampleRate = 0;
            _sampleRateOut = 0;
            _bufferSize = 0;
        }

        private unsafe void AudioSamplesIn(float* buffer, double samplerate, int length)
        {
            // A block with a nonpositive rate is discarded before any state changes.
            if (_wavePlayer == null || (samplerate != _sampleRate))
            {
                if (samplerate <= 0)
                    return;
                _sampleRate = samplerate;
                _sampleRateOut = 192e+3f;
                // This is one second of input, e.g. 250000 at 250 kHz, and the check below lets
                // the FIFO exceed it by at most one block.
                _maxBufferSize = (int)_sampleRate; // 1 second buffer
                _inputLength = (int)(_sampleRate * OutputLatency);
                _outputLength = (int)(_sampleRateOut * OutputLatency);
                _resampler = new Resampler(_sampleRate, _sampleRateOut, 160, 0.45);
                _resampleBuffer = UnsafeBuffer.Create(_inputLength, sizeof(float));
                _resampleBufferPtr = (float*)_resampleBuffer;
                if (_wavePlayer != null)
                {
                    _wavePlayer.Dispose();
                    _wavePlayer = null;
                }
                _wavePlayer = new WavePlayer(_deviceIndex, _sampleRateOut, _outputLength, PlayerProcess);
            }
            // Blocks that arrive while the FIFO is full are dropped whole and counted in
            // LostBuffers.
            if (_audioStream.Length >= _maxBufferSize)
            {
                _lostBuffers++;
                return;
            }
            _audioStream.Write(buffer, length);
        }

        private unsafe void PlayerProcess(float* buffer, int length)
        {
            if (_audioStream == null)
                return;
            // Fill percentage, e.g. 24000 queued of 48000 gives 50.
            _bufferSize = (int)Math.Min(_audioStream.Length / (double)_maxBufferSize * 100, 100);
            // On underrun the callback buffer is zeroed and counted as lost, and the queued
            // samples stay for the next callback.
            if (_audioStream.Length < _inputLength)
            {
                _lostBuffers++;
                for (int i = 0; i < length; i++)
                   buffer[i] = 0.0f;
                return;
            }
            _audioStream.Read(_resampleBufferPtr, _inputLength);
            // resample mono input to mono output
            _resampler.Process(_resampleBufferPtr, buffer, _inputLength);
            // fill right channel buffer
            BufferMonoToStereo(buffer, _outputLength);
        }
                
        // mono to dual mono
        private unsafe void BufferMonoToStereo(float* buffer, int length)
        {
            // Expands in place from the end: mono sample i goes to slots 2i and 2i+1, never below
            // i, so it is read before it is overwritten. For length 3, i=2 fills slots 4 and 5,
            // then slots 2 and 3, then slots 0 and 1.
            int j = (length - 1) << 1;
            for (int i = (length - 1); i >= 0; i--)
            {
                buffer[j] = buffer[j + 1] = buffer[i] * _gain;
                j -= 2;
            }
        }
    }
}
