using SDRSharp.Radio;

namespace SDRSharp.DNR
{
    /// <summary>
    /// The stream hook that runs its Processor at WorkingRate whatever the stage's rate: a block is
    /// resampled to WorkingRate, processed and resampled back, and a FIFO hands out as many samples
    /// as came in. Interleaved stereo is processed as one channel, the mean of the two.
    /// </summary>
    public unsafe class RealtimeResampler : IRealProcessor
    {
        public const double WorkingRate = 48000;

        private double _sampleRate;
        private bool _needConfigure = true;
        private Resampler _down;
        private Resampler _up;
        private FloatFifoStream _fifo;
        private float[] _mono = new float[0];
        private float[] _work = new float[0];
        private float[] _back = new float[0];
        private float[] _zeros = new float[0];

        public IRealProcessor Processor { get; set; }

        /// <summary>
        /// The stage carries two interleaved channels (the filtered audio).
        /// </summary>
        public bool Interleaved { get; set; }

        public bool Enabled
        {
            get { return Processor != null && Processor.Enabled; }
            set { Processor.Enabled = value; }
        }

        public double SampleRate
        {
            get { return _sampleRate; }
            set { _sampleRate = value; _needConfigure = true; }
        }

        public void Process(float* buffer, int length)
        {
            if (_needConfigure)
            {
                _needConfigure = false;
                var resample = _sampleRate != WorkingRate;
                _down = resample ? new Resampler(_sampleRate, WorkingRate, 160, 0.45) : null;
                _up = resample ? new Resampler(WorkingRate, _sampleRate, 160, 0.45) : null;
                _fifo = resample ? new FloatFifoStream(BlockMode.None) : null;
                Processor.SampleRate = WorkingRate;
            }
            var count = Interleaved ? length / 2 : length;
            Grow(ref _mono, count);
            fixed (float* mono = _mono)
            {
                for (var i = 0; i < count; i++)
                {
                    mono[i] = Interleaved ? (buffer[2 * i] + buffer[2 * i + 1]) / 2 : buffer[i];
                }
                if (_down == null)
                {
                    Processor.Process(mono, count);
                }
                else
                {
                    Resample(mono, count);
                }
                for (var i = 0; i < count; i++)
                {
                    if (Interleaved)
                    {
                        buffer[2 * i] = buffer[2 * i + 1] = mono[i];
                    }
                    else
                    {
                        buffer[i] = mono[i];
                    }
                }
            }
        }

        /// <summary>
        /// Down to WorkingRate, the processor, back up. Zeros go into the FIFO ahead of a block that
        /// would leave it short, so every block comes out whole.
        /// </summary>
        private void Resample(float* mono, int count)
        {
            Grow(ref _work, (int)(count * WorkingRate / _sampleRate) + 16);
            fixed (float* work = _work)
            {
                var n = _down.Process(mono, work, count);
                Processor.Process(work, n);
                Grow(ref _back, (int)(n * _sampleRate / WorkingRate) + 16);
                fixed (float* back = _back)
                {
                    var m = _up.Process(work, back, n);
                    var missing = count - _fifo.Length - m;
                    if (missing > 0)
                    {
                        Grow(ref _zeros, missing);
                        fixed (float* zeros = _zeros)
                        {
                            _fifo.Write(zeros, missing);
                        }
                    }
                    _fifo.Write(back, m);
                }
            }
            _fifo.Read(mono, count);
        }

        private static void Grow(ref float[] buffer, int length)
        {
            if (buffer.Length < length)
            {
                buffer = new float[length];
            }
        }
    }
}
