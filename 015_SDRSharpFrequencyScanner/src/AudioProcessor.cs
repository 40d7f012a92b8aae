/*
 * Delays demodulated audio by a set latency. The processor hooks the demodulator output and pushes
 * each block into a FIFO. Once the FIFO holds a full block beyond the latency, it overwrites that
 * block in place with older samples. Changing the latency, or enabling the processor, flushes the
 * FIFO on the next block.
 */
using SDRSharp.Common;
using SDRSharp.Radio;

namespace SDRSharp.FrequencyScanner
{
    public unsafe class AudioProcessor : IRealProcessor
    {
        private FloatFifoStream _audioStream;
        private bool _enabled;
        private  double _sampleRate;
        private double _outputLatency = 0.1;
        private readonly ISharpControl _control;
        private bool _update;
        private int _outputLen;
        
        public double OutputLatency
        {
            get => _outputLatency;
            set
            {
                _outputLatency = value;
                _update = true;
            }
        }

        public bool Enabled
        {
            get => _enabled;
            set
            {
                _enabled = value;
                if (_enabled)
                {
                    _update = true;
                }
            }
        }

        public double SampleRate
        {
            get => _sampleRate;
            set => _sampleRate = value;
        }
        
        public AudioProcessor(ISharpControl control)
        {
            _control = control;
            _control.RegisterStreamHook(this, ProcessorType.DemodulatorOutput);
            _audioStream = new FloatFifoStream(BlockMode.None);
            _outputLen = (int) (_sampleRate * _outputLatency);
        }

        public void Process(float* audio, int length)
        {
            // Blocks pass through untouched until a sample rate is set, because the delay length
            // cannot be computed without one.
            if (_audioStream == null ||  _sampleRate == 0)
            {
                return;
            }
            
            if (_update)
            {
                // For example, 48000 Hz × 0.1 s gives 4800 samples of delay.
                _outputLen = (int) (_sampleRate * _outputLatency);
                _audioStream.Flush();
                _update = false;
            }
            _audioStream.Write(audio, length);

            // With a delay of 4800 and blocks of 1024, the audio stays unchanged until the FIFO
            // reaches 5824 samples. After each read, at least 4800 samples remain.
            if (_audioStream.Length < _outputLen + length)
            {
                return;
            }
            
            _audioStream.Read(audio, length);

        }
    }

}
