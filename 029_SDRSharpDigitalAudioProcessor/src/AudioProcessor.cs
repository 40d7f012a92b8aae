using System;
using SDRSharp.Radio;

namespace SDRSharp.DigitalAudioProcessor
{
    /// <summary>
    /// The hook on the filtered audio. Each channel of the interleaved stereo runs through its own
    /// DigitalProcessor; the per-bin gains are rebuilt from Low, Hi and the de-emphasis settings
    /// when one of them or the sample rate changes.
    /// </summary>
    public unsafe class AudioProcessor : IRealProcessor
    {
        private const int FftSize = 8192;

        /// <summary>
        /// The de-emphasis time constants a DeemphForm selects, in seconds.
        /// </summary>
        public static readonly double[] DeemphasisTimeConstants = { 50e-6, 75e-6, 750e-6 };

        private readonly DigitalProcessor _left = new DigitalProcessor(FftSize);
        private readonly DigitalProcessor _right = new DigitalProcessor(FftSize);
        private readonly float[] _gains = new float[FftSize];
        private float[] _channel = new float[0];
        private double _sampleRate;
        private int _low;
        private int _hi;
        private bool _deemphasis;
        private int _deemphForm;
        private volatile bool _needNewFilter = true;

        public bool Enabled { get; set; } = true;

        public double SampleRate
        {
            get { return _sampleRate; }
            set { _sampleRate = value; _needNewFilter = true; }
        }

        public bool FilterEnable
        {
            get { return _left.FilterEnable; }
            set { _left.FilterEnable = _right.FilterEnable = value; }
        }

        public int Low
        {
            get { return _low; }
            set { _low = value; _needNewFilter = true; }
        }

        public int Hi
        {
            get { return _hi; }
            set { _hi = value; _needNewFilter = true; }
        }

        public bool Deemphasis
        {
            get { return _deemphasis; }
            set { _deemphasis = value; _needNewFilter = true; }
        }

        public int DeemphForm
        {
            get { return _deemphForm; }
            set { _deemphForm = value; _needNewFilter = true; }
        }

        public bool ShowSpectrumAfterProcess
        {
            get { return _left.ShowSpectrumAfterProcess; }
            set { _left.ShowSpectrumAfterProcess = value; }
        }

        public int FFTSize => FftSize;

        /// <summary>
        /// The left channel's spectrum, on the audio thread.
        /// </summary>
        public event DigitalProcessor.FFTReadyDelegate FFTReady
        {
            add { _left.FFTReady += value; }
            remove { _left.FFTReady -= value; }
        }

        public void Process(float* buffer, int length)
        {
            if (_needNewFilter)
            {
                _needNewFilter = false;
                BuildGains();
                fixed (float* gains = _gains)
                {
                    _left.BuildFilter(gains);
                    _right.BuildFilter(gains);
                }
            }
            var count = length / 2;
            if (_channel.Length < count)
            {
                _channel = new float[count];
            }
            fixed (float* channel = _channel)
            {
                Run(_left, buffer, channel, count);
                Run(_right, buffer + 1, channel, count);
            }
        }

        private static void Run(DigitalProcessor processor, float* buffer, float* channel, int count)
        {
            for (var i = 0; i < count; i++)
            {
                channel[i] = buffer[2 * i];
            }
            processor.Process(channel, count);
            for (var i = 0; i < count; i++)
            {
                buffer[2 * i] = channel[i];
            }
        }

        /// <summary>
        /// 1 inside Low..Hi and 0 outside, times a first-order de-emphasis when it is on; bin i
        /// and its mirror FftSize - i get the same gain.
        /// </summary>
        private void BuildGains()
        {
            var tau = DeemphasisTimeConstants[Math.Max(0, Math.Min(_deemphForm, DeemphasisTimeConstants.Length - 1))];
            for (var i = 0; i < FftSize; i++)
            {
                var frequency = Math.Min(i, FftSize - i) * _sampleRate / FftSize;
                var gain = frequency >= _low && frequency <= _hi ? 1.0 : 0.0;
                if (_deemphasis)
                {
                    var x = 2 * Math.PI * frequency * tau;
                    gain /= Math.Sqrt(1 + x * x);
                }
                _gains[i] = (float)gain;
            }
        }
    }
}
