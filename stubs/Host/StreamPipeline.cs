// Stand-in for the host program's DSP chain: IQ from the front-end through the stream hooks in
// the host's order, demodulation by DetectorType, and audio out through PortAudio.
using System;
using System.Collections.Generic;
using System.Linq;
using SDRSharp.Radio;
using SDRSharp.Radio.PortAudio;

namespace SDRSharp.Host
{
    internal unsafe class StreamPipeline
    {
        public const int AudioRate = 48000;
        public const int FftSize = 2048;
        private const double WfmRate = 250000;
        private const double SpectrumInterval = 0.05;
        private const int SpectrumSpan = 2 * FftSize;

        private readonly SharpControl _control;
        private readonly List<KeyValuePair<object, ProcessorType>> _hooks = new List<KeyValuePair<object, ProcessorType>>();
        private readonly float[] _fftWindow = FilterBuilder.MakeWindow(WindowType.BlackmanHarris4, FftSize);
        private readonly Complex[] _fft = new Complex[FftSize];
        private readonly Complex[] _latest = new Complex[SpectrumSpan];
        private readonly double[] _sum = new double[FftSize];
        private readonly float[] _power = new float[FftSize];
        private readonly float[] _sorted = new float[FftSize];

        private double _rate;
        private FrequencyTranslator _translator;
        private DownConverter _downConverter;
        private IQFirFilter _bandFilter;
        private int _bandFilterWidth;
        private Resampler _resampler;
        private double _demodRate;
        private Complex _last;
        private float _dc;
        private double _sinceSpectrum;
        private Complex[] _iq = new Complex[0];
        private float[] _audio = new float[0];
        private float[] _mono = new float[0];
        private float[] _stereo = new float[0];
        private FloatFifoStream _output;
        private WavePlayer _player;

        public StreamPipeline(SharpControl control)
        {
            _control = control;
        }

        public float Snr { get; private set; }

        public void Register(object hook, ProcessorType type)
        {
            lock (_hooks)
            {
                _hooks.Add(new KeyValuePair<object, ProcessorType>(hook, type));
            }
        }

        public void Unregister(object hook)
        {
            lock (_hooks)
            {
                _hooks.RemoveAll(h => h.Key == hook);
            }
        }

        /// <summary>
        /// Gives every hook the stream's rate at its place in the chain, then opens the default
        /// sound output, where there is one.
        /// </summary>
        public void Start(double rate)
        {
            _rate = 0;
            if (rate > 0)
            {
                Configure(rate);
                lock (_hooks)
                {
                    foreach (var hook in _hooks)
                    {
                        SetRate(hook.Key, hook.Value == ProcessorType.RawIQ ? rate : hook.Value == ProcessorType.FilteredAudioOutput ? AudioRate : _demodRate);
                    }
                }
            }
            var device = AudioDevice.GetDevices(DeviceDirection.Output).FirstOrDefault(d => d.IsDefault);
            if (device == null)
            {
                return;
            }
            _output = new FloatFifoStream(BlockMode.None, AudioRate * 2);
            try
            {
                _player = new WavePlayer(device.Index, AudioRate, AudioRate / 10, PlayerProcess);
            }
            catch (ApplicationException)
            {
                _player = null;
            }
        }

        public void Stop()
        {
            _player?.Dispose();
            _player = null;
            _output = null;
        }

        private void PlayerProcess(float* buffer, int length)
        {
            var output = _output;
            var read = output == null ? 0 : output.Read(buffer, length);
            for (var i = read; i < length; i++)
            {
                buffer[i] = 0;
            }
        }

        public void ProcessIQ(IFrontendController sender, Complex* data, int length)
        {
            var rate = (sender as IIQStreamController)?.Samplerate ?? AudioRate;
            if (rate != _rate)
            {
                Configure(rate);
            }
            Run(ProcessorType.RawIQ, data, length, rate);
            Spectrum(data, length, rate);

            Grow(ref _iq, length);
            fixed (Complex* iq = _iq)
            {
                Utils.Memcpy(iq, data, length * sizeof(Complex));
                _translator.Frequency = _control.CenterFrequency - _control.Frequency;
                _translator.Process(iq, length);
                var n = _downConverter.Process(iq, length);
                var bandwidth = Math.Max(100, Math.Min(_control.FilterBandwidth, (int)_demodRate));
                if (bandwidth != _bandFilterWidth)
                {
                    _bandFilterWidth = bandwidth;
                    // The band filter here always uses a fixed 127-tap Blackman-Harris kernel and
                    // ignores FilterOrder and FilterType, which the host uses to shape its channel
                    // filter.
                    _bandFilter = new IQFirFilter(FilterBuilder.MakeLowPassKernel(_demodRate, 127, bandwidth / 2.0, WindowType.BlackmanHarris4), 1);
                }
                _bandFilter.Process(iq, n);
                Run(ProcessorType.DecimatedAndFilteredIQ, iq, n, _demodRate);
                Demodulate(iq, n);
            }
        }

        private void Configure(double rate)
        {
            _rate = rate;
            _translator = new FrequencyTranslator(rate);
            var target = _control.DetectorType == DetectorType.WFM ? WfmRate : AudioRate;
            var ratio = Math.Max(1, (int)(rate / target));
            _downConverter = new DownConverter(rate, ratio);
            _demodRate = rate / ratio;
            _bandFilterWidth = 0;
            _resampler = new Resampler(_demodRate, AudioRate, 160, 0.45);
        }

        private void Demodulate(Complex* iq, int n)
        {
            Grow(ref _audio, n);
            var detector = _control.DetectorType;
            for (var i = 0; i < n; i++)
            {
                float value;
                switch (detector)
                {
                    case DetectorType.AM:
                    case DetectorType.SAM:
                        var m = iq[i].Modulus();
                        _dc += 0.001f * (m - _dc);
                        value = m - _dc;
                        break;
                    case DetectorType.NFM:
                    case DetectorType.WFM:
                        value = (float)((iq[i] * _last.Conjugate()).ArgumentDouble() / Math.PI);
                        _last = iq[i];
                        break;
                    default:
                        value = iq[i].Real;
                        break;
                }
                _audio[i] = value;
            }
            Grow(ref _mono, (int)(n * (AudioRate / _demodRate)) + 16);
            int count;
            fixed (float* audio = _audio)
            fixed (float* mono = _mono)
            {
                if (detector == DetectorType.WFM)
                {
                    Run(ProcessorType.FMMPX, audio, n, _demodRate);
                }
                Run(ProcessorType.DemodulatorOutput, audio, n, _demodRate);
                count = _resampler.Process(audio, mono, n);
            }
            // Unlike the host, this stub applies no AGC or squelch to the audio: UseAgc and
            // SquelchEnabled are never read, so a closed squelch does not silence it.
            var gain = _control.AudioIsMuted ? 0f : (float)Math.Pow(10, (_control.AudioGain - 40) / 20.0);
            Grow(ref _stereo, count * 2);
            for (var i = 0; i < count; i++)
            {
                // The mono audio is copied to both channels; FmStereo is never read, so WFM is not
                // decoded in stereo here, unlike the host.
                _stereo[2 * i] = _stereo[2 * i + 1] = _mono[i] * gain;
            }
            fixed (float* stereo = _stereo)
            {
                Run(ProcessorType.FilteredAudioOutput, stereo, count * 2, AudioRate);
                _output?.Write(stereo, count * 2);
            }
        }

        /// <summary>
        /// The IQ power spectrum of each block, which gives the tuned channel's level, and for the
        /// analyzer a few times a second. A block shorter than SpectrumSpan is topped up with the
        /// samples before it.
        /// </summary>
        private void Spectrum(Complex* data, int length, double rate)
        {
            _sinceSpectrum += length / rate;
            var kept = Math.Min(length, SpectrumSpan);
            Array.Copy(_latest, kept, _latest, 0, SpectrumSpan - kept);
            fixed (Complex* latest = _latest)
            {
                Utils.Memcpy(latest + SpectrumSpan - kept, data + length - kept, kept * sizeof(Complex));
                AveragePower(length < SpectrumSpan ? latest : data, Math.Max(length, SpectrumSpan));
            }
            Snr = ChannelLevel(rate);
            var analyzer = _control.Analyzer;
            if (_sinceSpectrum < SpectrumInterval || analyzer == null || !analyzer.IsHandleCreated)
            {
                return;
            }
            _sinceSpectrum = 0;
            var spectrum = (float[])_power.Clone();
            analyzer.BeginInvoke(new Action(() =>
            {
                fixed (float* p = spectrum)
                {
                    analyzer.Render(p, spectrum.Length);
                }
            }));
        }

        /// <summary>
        /// The power spectrum (dB) of the samples' FFT-size parts, each half over the last,
        /// averaged.
        /// </summary>
        private void AveragePower(Complex* data, int length)
        {
            var parts = (length - FftSize) / (FftSize / 2) + 1;
            Array.Clear(_sum, 0, FftSize);
            fixed (Complex* fft = _fft)
            fixed (float* window = _fftWindow)
            {
                for (var part = 0; part < parts; part++)
                {
                    Utils.Memcpy(fft, data + part * FftSize / 2, FftSize * sizeof(Complex));
                    Fourier.ApplyFFTWindow(fft, window, FftSize);
                    Fourier.ForwardTransform(fft, FftSize, true);
                    for (var i = 0; i < FftSize; i++)
                    {
                        _sum[i] += fft[i].Real * (double)fft[i].Real + fft[i].Imag * (double)fft[i].Imag;
                    }
                }
                // The parts' mean power, as the magnitude of one spectrum, in dB.
                for (var i = 0; i < FftSize; i++)
                {
                    fft[i] = new Complex((float)Math.Sqrt(_sum[i] / parts), 0);
                }
                fixed (float* power = _power)
                {
                    Fourier.SpectrumPower(fft, power, FftSize, 0);
                }
            }
        }

        /// <summary>
        /// The tuned channel's level: its highest bin within Frequency ± FilterBandwidth/2 over
        /// the band's noise (the median bin); 0 with the channel outside the band.
        /// </summary>
        private float ChannelLevel(double rate)
        {
            var binWidth = rate / FftSize;
            var offset = _control.Frequency - _control.CenterFrequency;
            var half = _control.FilterBandwidth / 2.0;
            var first = Math.Max(0, (int)Math.Round((offset - half) / binWidth) + FftSize / 2);
            var last = Math.Min(FftSize - 1, (int)Math.Round((offset + half) / binWidth) + FftSize / 2);
            if (first > last)
            {
                return 0;
            }
            var peak = float.MinValue;
            for (var i = first; i <= last; i++)
            {
                peak = Math.Max(peak, _power[i]);
            }
            Array.Copy(_power, _sorted, FftSize);
            Array.Sort(_sorted);
            return peak - _sorted[FftSize / 2];
        }

        /// <summary>
        /// Set only when it changes: a hook may rebuild its filters when it is set.
        /// </summary>
        private static void SetRate(object hook, double rate)
        {
            if (hook is IIQProcessor iq && iq.SampleRate != rate)
            {
                iq.SampleRate = rate;
            }
            else if (hook is IRealProcessor real && real.SampleRate != rate)
            {
                real.SampleRate = rate;
            }
        }

        private void Run(ProcessorType type, Complex* buffer, int length, double rate)
        {
            foreach (var hook in Hooks(type))
            {
                if (hook is IIQProcessor processor)
                {
                    SetRate(processor, rate);
                    if (processor.Enabled)
                    {
                        processor.Process(buffer, length);
                    }
                }
            }
        }

        private void Run(ProcessorType type, float* buffer, int length, double rate)
        {
            foreach (var hook in Hooks(type))
            {
                if (hook is IRealProcessor processor)
                {
                    SetRate(processor, rate);
                    if (processor.Enabled)
                    {
                        processor.Process(buffer, length);
                    }
                }
            }
        }

        private object[] Hooks(ProcessorType type)
        {
            lock (_hooks)
            {
                return _hooks.Where(h => h.Value == type).Select(h => h.Key).ToArray();
            }
        }

        private static void Grow<T>(ref T[] buffer, int length)
        {
            if (buffer.Length < length)
            {
                buffer = new T[length];
            }
        }
    }
}
