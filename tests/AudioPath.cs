using System;
using System.Linq;
using SDRSharp.Host;
using SDRSharp.Radio;

namespace SDRSharp.Tests
{
    /// <summary>
    /// Audio through the host's pipeline: with the USB detector and the VFO on the centre, the IQ
    /// real part is the demodulated audio, so a real signal pushed as IQ reaches the audio hooks.
    /// </summary>
    internal static class AudioPath
    {
        public const int Rate = 48000;

        public static SharpControl Control(out TestSource source, out RecordingHook output)
        {
            var control = HostTests.StartedControl(out source);
            control.DetectorType = DetectorType.USB;
            control.FilterBandwidth = 40000;
            output = new RecordingHook();
            return control;
        }

        /// <summary>
        /// Pushes the audio in 100 ms blocks and returns the left channel of what the hook saw.
        /// </summary>
        public static float[] Play(TestSource source, RecordingHook output, float[] audio)
        {
            output.Samples.Clear();
            for (var i = 0; i < audio.Length; i += Rate / 10)
            {
                source.Push(audio.Skip(i).Take(Rate / 10).Select(x => new Complex(x, 0)).ToArray());
            }
            return output.Samples.Where((x, i) => i % 2 == 0).ToArray();
        }

        /// <summary>
        /// The mean amplitude of the frequency over 20 ms windows of the second half.
        /// </summary>
        public static double Level(float[] x, double frequency)
        {
            var windows = Enumerable.Range(0, x.Length / 2 / 960).Select(w => x.Skip(x.Length / 2 + w * 960).Take(960).ToArray());
            return windows.Average(w => Signal.Amplitude(w, frequency, Rate));
        }

        public static float[] Noise(int length, double amplitude)
        {
            var random = new Random(1);
            return Enumerable.Range(0, length).Select(i => (float)(amplitude * (2 * random.NextDouble() - 1))).ToArray();
        }

        public static float[] Add(float[] a, float[] b)
        {
            return a.Zip(b, (x, y) => x + y).ToArray();
        }
    }
}
