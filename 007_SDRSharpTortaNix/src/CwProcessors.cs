using System;
using System.Collections.Generic;
using System.Text;
using SDRSharp.Radio;

namespace SDRSharp.TortaNix
{
    /// <summary>
    /// The DECO Morse decoder, on the host's filtered IQ (DecimatedAndFilteredIQ): the carrier
    /// envelope, one value per millisecond, is keyed against a threshold that follows the signal
    /// and noise levels; mark and space lengths give dots, dashes and letter and word gaps, at the
    /// speed the dots show. Each IQ block marks the input as alive (CwLastInputTicks); decoding
    /// runs while DECO is on, and starts again with each DECO session.
    /// </summary>
    internal sealed unsafe class CwIqProcessor : IIQProcessor
    {
        private static readonly Dictionary<string, string> Morse = new Dictionary<string, string>
        {
            { ".-", "A" }, { "-...", "B" }, { "-.-.", "C" }, { "-..", "D" }, { ".", "E" }, { "..-.", "F" },
            { "--.", "G" }, { "....", "H" }, { "..", "I" }, { ".---", "J" }, { "-.-", "K" }, { ".-..", "L" },
            { "--", "M" }, { "-.", "N" }, { "---", "O" }, { ".--.", "P" }, { "--.-", "Q" }, { ".-.", "R" },
            { "...", "S" }, { "-", "T" }, { "..-", "U" }, { "...-", "V" }, { ".--", "W" }, { "-..-", "X" },
            { "-.--", "Y" }, { "--..", "Z" }, { "-----", "0" }, { ".----", "1" }, { "..---", "2" },
            { "...--", "3" }, { "....-", "4" }, { ".....", "5" }, { "-....", "6" }, { "--...", "7" },
            { "---..", "8" }, { "----.", "9" }, { ".-.-.-", "." }, { "--..--", "," }, { "..--..", "?" },
            { "-..-.", "/" }, { "-...-", "=" }, { ".-.-.", "+" }, { "-....-", "-" }, { ".--.-.", "@" }
        };

        private readonly TortaNixPanel _panel;
        private readonly StringBuilder _symbol = new StringBuilder();
        private double _sampleRate = 48000;
        private int _session = -1;
        private double _sum;
        private int _count;
        private double _peak;
        private double _noise = -1;
        private bool _keyed;
        private int _markMs;
        private int _gapMs;
        private double _dotMs = 60;
        private bool _letterSinceSpace;

        public CwIqProcessor(TortaNixPanel panel)
        {
            _panel = panel;
            Enabled = true;
        }

        public bool Enabled { get; set; }

        public double SampleRate
        {
            get { return _sampleRate; }
            set { _sampleRate = value; }
        }

        /// <summary>
        /// Forgets the levels, the speed and the letter being received.
        /// </summary>
        public void Reset()
        {
            _sum = 0;
            _count = 0;
            _peak = 0;
            _noise = -1;
            _keyed = false;
            _markMs = 0;
            _gapMs = 0;
            _dotMs = 60;
            _letterSinceSpace = false;
            _symbol.Length = 0;
        }

        public void Process(Complex* buffer, int length)
        {
            _panel.CwLastInputTicks = DateTime.UtcNow.Ticks;
            if (!_panel.CwDecoderEnabled || _panel.CwScanIsRunning) return;
            int session = _panel.CwDecoderSession;
            if (session != _session)
            {
                _session = session;
                Reset();
                _panel.CwProbe.Reset();
            }
            int perMs = Math.Max(1, (int)Math.Round(_sampleRate / 1000.0));
            double blockPeak = 0;
            for (int i = 0; i < length; i++)
            {
                double magnitude = buffer[i].Modulus();
                if (magnitude > blockPeak) blockPeak = magnitude;
                _sum += magnitude;
                if (++_count >= perMs)
                {
                    Millisecond((float)(_sum / _count));
                    _sum = 0;
                    _count = 0;
                }
            }
            _panel.CwProbe.Input(_sampleRate, blockPeak);
        }

        private void Millisecond(float envelope)
        {
            // The peak falls back in about 2 s; the noise floor follows a falling envelope at once
            // and a rising one slowly, so key-down time does not lift it.
            if (envelope > _peak) _peak = envelope; else _peak *= 0.9995;
            if (_noise < 0) _noise = envelope;
            else if (envelope < _noise) _noise = 0.9 * _noise + 0.1 * envelope;
            else _noise = 0.9995 * _noise + 0.0005 * envelope;
            double threshold = _noise + 0.5 * (_peak - _noise);
            // A signal counts only 10 dB (in amplitude, x3) over the noise.
            bool signal = _peak > 3 * _noise + 1e-9;
            bool keyed = signal && (_keyed ? envelope > threshold * 0.9 : envelope > threshold * 1.1);
            _panel.CwProbe.Tick(envelope, keyed, (float)threshold);

            if (keyed)
            {
                if (!_keyed) _markMs = 0;
                _markMs++;
                _gapMs = 0;
            }
            else
            {
                if (_keyed) EndMark();
                _gapMs++;
                if (_symbol.Length > 0 && _gapMs >= 2 * _dotMs) EndLetter();
                if (_letterSinceSpace && _gapMs >= 5 * _dotMs)
                {
                    _letterSinceSpace = false;
                    Emit(" ");
                }
            }
            _keyed = keyed;
        }

        private void EndMark()
        {
            // Marks shorter than 8 ms are clicks, not elements.
            if (_markMs < 8) return;
            if (_markMs < 2 * _dotMs)
            {
                _symbol.Append('.');
                _dotMs = 0.7 * _dotMs + 0.3 * _markMs;
            }
            else
            {
                _symbol.Append('-');
                _dotMs = 0.7 * _dotMs + 0.3 * (_markMs / 3.0);
            }
            _dotMs = Math.Max(20, Math.Min(300, _dotMs));
        }

        private void EndLetter()
        {
            string letter;
            if (Morse.TryGetValue(_symbol.ToString(), out letter))
            {
                Emit(letter);
                _letterSinceSpace = true;
            }
            _symbol.Length = 0;
        }

        private void Emit(string token)
        {
            _panel.CwProbe.Text(token);
            _panel.PostCwDecoded(token);
        }
    }

    /// <summary>
    /// The DECO audio tap on the host's audio output (FilteredAudioOutput, interleaved stereo):
    /// while DECO is on, the left channel goes to the panel's CW audio recording.
    /// </summary>
    internal sealed unsafe class CwAudioProcessor : IRealProcessor
    {
        private readonly TortaNixPanel _panel;
        private float[] _mono = new float[0];
        private volatile bool _shutdown;

        public CwAudioProcessor(TortaNixPanel panel)
        {
            _panel = panel;
            Enabled = true;
        }

        public bool Enabled { get; set; }

        public double SampleRate { get; set; }

        public void Process(float* buffer, int length)
        {
            if (_shutdown || !_panel.CwDecoderEnabled || length < 2) return;
            int frames = length / 2;
            if (_mono.Length < frames) _mono = new float[frames];
            for (int i = 0; i < frames; i++) _mono[i] = buffer[2 * i];
            fixed (float* mono = _mono)
            {
                _panel.RecordCwAudio(mono, frames, SampleRate);
            }
        }

        /// <summary>
        /// Stops passing audio on; called once the hook is removed.
        /// </summary>
        public void Shutdown()
        {
            _shutdown = true;
            Enabled = false;
        }
    }
}
