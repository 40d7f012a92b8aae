/*
 * Runs the HFSpy front end under the host control and checks the IQ it delivers. The tests cover
 * the rate and centre it reports, the level of the carrier at 7 120 000 Hz, retuning, the
 * attenuation slider, the host stopping when the device's stream ends, and a failed open followed
 * by a good one. IQRecorder is a RawIQ hook that copies and counts blocks under one lock. Fresh
 * waits on that lock until two more blocks have come, so a test reads IQ produced after its last
 * change. Amplitude measures one tone by correlation.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using SDRSharp.FrontEnds.HFSpy;
using SDRSharp.Host;
using SDRSharp.Radio;
using Xunit;

namespace SDRSharp.Tests
{
    /// <summary>
    /// Keeps the last IQ block a stage saw, with its rate.
    /// </summary>
    internal unsafe class IQRecorder : IIQProcessor
    {
        /// <summary>
        /// Guards _last, _lastRate and _count and is the monitor Fresh waits on; Process runs on
        /// the streaming thread, the tests on another.
        /// </summary>
        private readonly object _lock = new object();
        private Complex[] _last;
        private double _lastRate;
        private int _count;

        public double SampleRate { get; set; }

        public bool Enabled { get; set; } = true;

        public int Count
        {
            get
            {
                lock (_lock)
                {
                    return _count;
                }
            }
        }

        public void Process(Complex* buffer, int length)
        {
            // Copies the samples out of the pointer into a managed array so the block can be kept
            // after this call returns.
            var block = new Complex[length];
            for (var i = 0; i < length; i++)
            {
                block[i] = buffer[i];
            }
            lock (_lock)
            {
                _last = block;
                _lastRate = SampleRate;
                _count++;
                // Wakes every waiting Fresh so each rechecks the count.
                Monitor.PulseAll(_lock);
            }
        }

        /// <summary>
        /// The second block from now (the first may have been made before the last change).
        /// </summary>
        public Complex[] Fresh(out double rate)
        {
            lock (_lock)
            {
                // Two blocks past the count on entry; for example, at 10 it waits for block 12.
                var wanted = _count + 2;
                while (_count < wanted)
                {
                    // Monitor.Wait gives up the lock while waiting; a wait longer than 3 s throws
                    // rather than hanging the test.
                    if (!Monitor.Wait(_lock, 3000))
                    {
                        throw new TimeoutException("no IQ block");
                    }
                }
                rate = _lastRate;
                return _last;
            }
        }

        public Complex[] Fresh()
        {
            return Fresh(out _);
        }

        /// <summary>
        /// The amplitude of the complex tone at the frequency.
        /// </summary>
        public static double Amplitude(Complex[] x, double frequency, double sampleRate)
        {
            double re = 0, im = 0;
            for (var i = 0; i < x.Length; i++)
            {
                // Single-bin DFT: multiply each sample by e^(-j2πfi/fs) and sum. Dividing the
                // magnitude by the length gives the tone's amplitude, so a pure tone of 0.5 at
                // this frequency measures about 0.5.
                var a = -2 * Math.PI * frequency * i / sampleRate;
                re += x[i].Real * Math.Cos(a) - x[i].Imag * Math.Sin(a);
                im += x[i].Real * Math.Sin(a) + x[i].Imag * Math.Cos(a);
            }
            return Math.Sqrt(re * re + im * im) / x.Length;
        }

        /// <summary>
        /// The host's control with the front-end opened as its source and this recorder on RawIQ.
        /// </summary>
        public static SharpControl Open(IFrontendController source, out IQRecorder raw)
        {
            var control = new SharpControl();
            control.OpenSource(source);
            raw = new IQRecorder();
            control.RegisterStreamHook(raw, ProcessorType.RawIQ);
            return control;
        }

        /// <summary>
        /// Runs the window messages (timers) until the condition holds or two seconds pass.
        /// </summary>
        public static bool PumpUntil(Func<bool> condition)
        {
            // The condition is checked once more after the loop, so it counts even if it became
            // true during the last sleep.
            var end = DateTime.UtcNow.AddSeconds(2);
            while (!condition() && DateTime.UtcNow < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return condition();
        }
    }

    /// <summary>
    /// The HFSpy front-end as the host uses it, on the device stand-in (the air's carrier at
    /// 7 120 000 Hz, 650 kS/s).
    /// </summary>
    public class HFSpyTests
    {
        private const double Rate = 650000;
        private const double Station = 7120000;

        [Fact]
        public void StreamsTheCarrierToTheHostUntilStoppedAndFreesTheDeviceOnClose()
        {
            var io = new HFSpyIO();
            var control = IQRecorder.Open(io, out var raw);
            control.StartRadio();
            var block = raw.Fresh(out var rate);
            control.StopRadio();
            // Counts taken at the stop and 100 ms later; equal counts show no block arrived after
            // StopRadio.
            var count = raw.Count;
            Thread.Sleep(100);
            var afterStop = raw.Count;
            io.Close();
            // A second instance opening and closing the device shows the first Close freed it.
            var other = new HFSpyIO();
            other.Open();
            other.Close();

            Assert.Equal(7100000, control.CenterFrequency);
            Assert.Equal(Rate, rate);
            // With the centre at 7100000 the carrier is 20 kHz above it, and its amplitude should
            // be near 0.5.
            Assert.InRange(IQRecorder.Amplitude(block, Station - 7100000, Rate), 0.45, 0.55);
            Assert.Equal(count, afterStop);
        }

        [Fact]
        public void TheHostsFrequencyTunesTheDevice()
        {
            var io = new HFSpyIO();
            var control = IQRecorder.Open(io, out var raw);
            control.StartRadio();
            control.CenterFrequency = 7130000;
            var retuned = raw.Fresh();
            // Outside the band the centre follows.
            control.Frequency = 7500000;
            var away = raw.Fresh();
            control.StopRadio();
            io.Close();

            Assert.InRange(IQRecorder.Amplitude(retuned, Station - 7130000, Rate), 0.45, 0.55);
            Assert.Equal(7500000, control.CenterFrequency);
            Assert.Equal(7500000, io.Frequency);
            // After the move to 7.5 MHz nothing is left at the old offset (amplitude under 0.01).
            Assert.InRange(IQRecorder.Amplitude(away, Station - 7100000, Rate), 0, 0.01);
        }

        [Fact]
        public void TheAttenuationSliderTakesSixDecibelsAStepOffTheSignal()
        {
            var io = new HFSpyIO();
            var control = IQRecorder.Open(io, out var raw);
            control.StartRadio();
            var slider = (TrackBar)io.Gui.Controls.Find("attenuationTrackBar", true)[0];
            slider.Value = 3;
            // OnScroll is protected; calling it through reflection runs the slider's scroll
            // handling as a user's drag would.
            typeof(TrackBar).GetMethod("OnScroll", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(slider, new object[] { EventArgs.Empty });
            var block = raw.Fresh();
            control.StopRadio();
            io.Close();

            Assert.Equal("18 dB", io.Gui.Controls.Find("attenuationLabel", true)[0].Text);
            // Step 3 is 18 dB: 10^(-18/20) ≈ 0.126, so 0.5 falls to about 0.063, inside 0.06 to
            // 0.065.
            Assert.InRange(IQRecorder.Amplitude(block, Station - 7100000, Rate), 0.5 * 0.12, 0.5 * 0.13);
        }

        [Fact]
        public void TheHostStopsTheRadioWhenTheDeviceStopsStreaming()
        {
            // Set for this test only, and cleared in finally so later HFSpyIO instances do not see
            // it.
            Environment.SetEnvironmentVariable("HFSPY_STANDIN_BLOCKS", "2");
            var io = new HFSpyIO();
            try
            {
                var control = IQRecorder.Open(io, out _);
                var stopped = false;
                // Records whether a StopRadio property change was raised at any point.
                control.PropertyChanged += (s, e) => stopped |= e.PropertyName == "StopRadio";
                control.StartRadio();
                // Waits up to 2 s, running window messages, for the host to stop playing.
                Assert.True(IQRecorder.PumpUntil(() => !control.IsPlaying));
                Assert.True(stopped);
                Assert.False(io.IsDeviceHung);
            }
            finally
            {
                Environment.SetEnvironmentVariable("HFSPY_STANDIN_BLOCKS", null);
                io.Close();
            }
        }

        [Fact]
        public unsafe void AStartThatCannotOpenTheDeviceReleasesItAndTheNextStartOpensAfresh()
        {
            var first = new HFSpyIO();
            first.Open();
            var second = new HFSpyIO();
            var blocks = 0;
            SamplesAvailableDelegate callback = (sender, data, length) => Interlocked.Increment(ref blocks);

            // first still holds the device, so second's Start is expected to throw.
            var error = Assert.Throws<ApplicationException>(() => second.Start(callback));
            first.Close();
            // Once first has closed, the same second instance starts and streams. blocks is
            // counted from the callback's thread, hence Interlocked and Volatile.
            second.Start(callback);
            var streamed = IQRecorder.PumpUntil(() => Volatile.Read(ref blocks) > 0);
            second.Close();

            Assert.Equal("Cannot open HFSpy device", error.Message);
            Assert.True(streamed);
        }
    }
}
