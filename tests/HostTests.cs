/*
 * Shared helpers for the other test classes: a source the tests feed by hand, a real-sample hook
 * that keeps all its output, and a factory for a host control tuned to 100 MHz with that source.
 */
using System.Collections.Generic;
using SDRSharp.Host;
using SDRSharp.Radio;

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
            // Push calls this callback, so it needs Start to have been called and Stop not called
            // since.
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
                // Calls the host's callback directly on the caller's thread with the pinned array.
                _callback(this, p, samples.Length);
            }
        }
    }

    internal unsafe class RecordingHook : IRealProcessor
    {
        /// <summary>
        /// Grows with every block; tests index into it from a marked start.
        /// </summary>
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
            // Frequency and centre are both 100 MHz; the radio is not started here, so callers
            // call StartRadio themselves.
            var control = new SharpControl { Source = source, Frequency = 100000000, CenterFrequency = 100000000 };
            return control;
        }
    }
}
