using System;
using System.Collections.Generic;
using System.Linq;
using SDRSharp.Host;
using SDRSharp.Radio;
using Xunit;

namespace SDRSharp.Tests
{
    /// <summary>
    /// An IQ source the test feeds by hand.
    /// </summary>
    internal unsafe class TestSource : IFrontendController, IIQStreamController, ITunableSource
    {
        private SamplesAvailableDelegate _callback;

        public double Samplerate { get; set; } = 48000;

        public long Frequency { get; set; }

        public void Open()
        {
        }

        public void Close()
        {
        }

        public void Start(SamplesAvailableDelegate callback)
        {
            _callback = callback;
        }

        public void Stop()
        {
            _callback = null;
        }

        public void Push(Complex[] samples)
        {
            fixed (Complex* p = samples)
            {
                _callback(this, p, samples.Length);
            }
        }
    }

    internal unsafe class RecordingHook : IRealProcessor
    {
        public readonly List<float> Samples = new List<float>();

        public double SampleRate { get; set; }

        public bool Enabled { get; set; } = true;

        public void Process(float* buffer, int length)
        {
            for (var i = 0; i < length; i++)
            {
                Samples.Add(buffer[i]);
            }
        }
    }

    public class HostTests
    {
        internal static SharpControl StartedControl(out TestSource source)
        {
            source = new TestSource();
            var control = new SharpControl { Source = source, Frequency = 100000000, CenterFrequency = 100000000 };
            return control;
        }

        [Fact]
        public void StreamHooksSeeTheTunedSignalDemodulated()
        {
            var control = StartedControl(out var source);
            var events = new List<string>();
            control.PropertyChanged += (s, e) => events.Add(e.PropertyName);
            var demodulated = new RecordingHook();
            var audio = new RecordingHook();
            var disabled = new RecordingHook { Enabled = false };
            control.RegisterStreamHook(demodulated, ProcessorType.DemodulatorOutput);
            control.RegisterStreamHook(audio, ProcessorType.FilteredAudioOutput);
            control.RegisterStreamHook(disabled, ProcessorType.FilteredAudioOutput);
            control.DetectorType = DetectorType.AM;
            control.FilterBandwidth = 8000;
            control.Frequency = 100010000;
            control.StartRadio();

            // An AM carrier 10 kHz above the centre, modulated with 1 kHz, and a strong tone elsewhere.
            var iq = new Complex[48000];
            for (var i = 0; i < iq.Length; i++)
            {
                var t = i / 48000.0;
                iq[i] = Complex.FromAngle(2 * Math.PI * 10000 * t) * (float)(0.5 + 0.25 * Math.Sin(2 * Math.PI * 1000 * t))
                    + Complex.FromAngle(-2 * Math.PI * 15000 * t);
            }
            for (var i = 0; i < iq.Length; i += 4800)
            {
                source.Push(iq.Skip(i).Take(4800).ToArray());
            }
            control.StopRadio();

            Assert.Equal(new[] { "StartRadio" }, events.Where(e => e == "StartRadio"));
            Assert.Contains("StopRadio", events);
            Assert.Equal(48000, demodulated.SampleRate);
            Assert.InRange(Signal.Amplitude(demodulated.Samples.ToArray(), 1000, 48000, 4800), 0.2, 0.3);
            var left = audio.Samples.Where((x, i) => i % 2 == 0).ToArray();
            Assert.True(Signal.Amplitude(left, 1000, 48000, 4800) > 0.01);
            Assert.Empty(disabled.Samples);
        }

        [Fact]
        public void SettingAValueRaisesPropertyChangedOnlyWhenItChanges()
        {
            var control = new SharpControl();
            var events = new List<string>();
            control.PropertyChanged += (s, e) => events.Add(e.PropertyName);
            control.FilterBandwidth = 5000;
            control.FilterBandwidth = 5000;
            control.DetectorType = DetectorType.USB;
            Assert.Equal(new[] { "FilterBandwidth", "DetectorType" }, events);
            Assert.Equal(5000, control.FilterBandwidth);
        }
    }
}
