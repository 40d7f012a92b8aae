/*
 * Opens the AORIO front-end into a host control through IQRecorder and checks it from both sides:
 * the panel's controls and the IQ blocks it delivers. Fresh resets the model's saved settings
 * first, because each Close stores them. Most checks tune near the station carrier and measure its
 * amplitude at the offset in baseband. Nominal level is 0.5, so a 20 dB cut shows as 0.05 and a 10
 * dB cut as about 0.158. Environment variables choose the model and limit streaming, and each test
 * clears the variable it set even when it fails.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using SDRSharp.FrontEnds.PRISATRO;
using SDRSharp.PanView;
using SDRSharp.Radio;
using Xunit;

namespace SDRSharp.Tests
{
    /// <summary>
    /// The PRISATRO front-end as the host uses it, on the device stand-in (the air's carrier at
    /// 7 202 000 Hz; native rates 1 125 000 and 750 000 S/s; antenna 2 20 dB weaker; preamp +10,
    /// 0, -10, -20 dB, Auto applying -10 dB).
    /// </summary>
    public class PrisatroTests
    {
        /// <summary>
        /// Model name the front-end shows in LB_Model by default.
        /// </summary>
        private const string Model = "PRISATRO stand-in";
        /// <summary>
        /// The station's carrier, 2000 Hz above the default tuning of 7 200 000 Hz.
        /// </summary>
        private const double Station = 7202000;
        private const double Rate = 1125000;

        /// <summary>
        /// Starts the model from the defaults: each test's close saves its settings.
        /// </summary>
        private static void Fresh(string model)
        {
            // Index 1 of both antenna and preamp is a default: the slider's scale runs 0 = +10 dB,
            // 1 = 0 dB, 2 = -10 dB, 3 = -20 dB.
            ControllerPanel.SaveSettingPerModel(model, "frequency", 7200000);
            ControllerPanel.SaveSettingPerModel(model, "sampleRate", 1125000);
            ControllerPanel.SaveSettingPerModel(model, "antenna", 1);
            ControllerPanel.SaveSettingPerModel(model, "preampAttenuator", 1);
        }

        private static T Find<T>(AORIO io, string name) where T : Control
        {
            return (T)io.Gui.Controls.Find(name, true)[0];
        }

        /// <summary>
        /// The carrier shows in baseband at Station minus the tuning, for example 7 202 000 - 7 200
        /// 000 = 2000 Hz.
        /// </summary>
        private static double Carrier(IQRecorder raw, double frequency)
        {
            var block = raw.Fresh(out var rate);
            return IQRecorder.Amplitude(block, Station - frequency, rate);
        }

        [Fact]
        public void OpensShowingTheModelStreamsUntilStoppedAndFreesTheDeviceOnClose()
        {
            Fresh(Model);
            var io = new AORIO();
            var control = IQRecorder.Open(io, out var raw);
            var model = Find<Label>(io, "LB_Model").Text;
            control.StartRadio();
            var block = raw.Fresh(out var rate);
            control.StopRadio();
            var count = raw.Count;
            System.Threading.Thread.Sleep(100);
            // The block count read 100 ms after StopRadio must equal the count at stop, so no
            // blocks arrive once stopped.
            var afterStop = raw.Count;
            io.Close();
            // Opening a second front-end after Close works only if the first one freed the device.
            var other = new AORIO();
            IQRecorder.Open(other, out _);
            other.Close();

            Assert.Equal(Model, model);
            Assert.Equal(7200000, control.CenterFrequency);
            Assert.Equal(Rate, rate);
            Assert.Equal(16384, block.Length);
            Assert.InRange(IQRecorder.Amplitude(block, 2000, Rate), 0.45, 0.55);
            Assert.Equal(count, afterStop);
            // Close also drops the panel.
            Assert.Null(io.Gui);
        }

        [Fact]
        public void TheHostsFrequencyTunesTheDeviceAndItsOfferedLevels()
        {
            Fresh(Model);
            var io = new AORIO();
            var control = IQRecorder.Open(io, out var raw);
            var preampLabel = Find<Label>(io, "LB_PreampOn");
            var atHF = preampLabel.Enabled;
            control.StartRadio();
            // Retuning to 7 210 000 Hz puts the carrier at -8000 Hz, and it must still measure 0.5
            // there.
            control.CenterFrequency = 7210000;
            var retuned = Carrier(raw, 7210000);
            // 145 MHz is far outside the current span, so setting the frequency also moves the
            // centre. It also moves to VHF, where the preamp label becomes enabled.
            control.Frequency = 145000000;
            var atVHF = preampLabel.Enabled;
            control.StopRadio();
            io.Close();

            Assert.InRange(retuned, 0.45, 0.55);
            Assert.Equal(145000000, control.CenterFrequency);
            Assert.False(atHF);
            Assert.True(atVHF);
        }

        [Fact]
        public void ARateChoiceSetsTheNativeRateAndDecimatesInSoftware()
        {
            Fresh(Model);
            var io = new AORIO();
            var control = IQRecorder.Open(io, out var raw);
            var rates = Find<DoubleBufferedComboBox>(io, "spanComboBox");
            var changes = 0;
            io.SampleRateChanged += (s, e) => changes++;
            control.StartRadio();

            // 1 125 000 / 64 = 17 578 S/s, listed as 17 ksps. This rate is reached by decimating
            // the native rate in software.
            rates.SelectedIndex = rates.Items.Cast<object>().Select(x => x.ToString()).ToList().IndexOf("17 ksps");
            var decimated = raw.Fresh(out var decimatedRate);
            var bandwidth = Find<Label>(io, "displayLabel").Text;
            // 750 ksps is itself a native rate, so blocks keep their full 16384 samples.
            rates.SelectedIndex = rates.Items.Cast<object>().Select(x => x.ToString()).ToList().IndexOf("750 ksps");
            var native = raw.Fresh(out var nativeRate);
            control.StopRadio();
            io.Close();

            Assert.Equal(new[] { "1125 ksps", "750 ksps", "562 ksps", "375 ksps", "281 ksps", "187 ksps", "140 ksps", "93 ksps", "70 ksps", "46 ksps", "35 ksps", "23 ksps", "17 ksps" },
                rates.Items.Cast<object>().Select(x => x.ToString()));
            // Each of the two rate choices raises SampleRateChanged once.
            Assert.Equal(2, changes);
            Assert.Equal(Rate / 64, decimatedRate);
            // Decimation by 64 shortens each 16384-sample block to 256 samples.
            Assert.Equal(16384 / 64, decimated.Length);
            Assert.InRange(IQRecorder.Amplitude(decimated, 2000, decimatedRate), 0.4, 0.55);
            Assert.Equal("10 kHz", bandwidth);
            Assert.Equal(750000, nativeRate);
            Assert.Equal(16384, native.Length);
            Assert.InRange(IQRecorder.Amplitude(native, 2000, nativeRate), 0.45, 0.55);
        }

        [Fact]
        public void TheAntennaButtonsSwitchTheDevicesAntenna()
        {
            Fresh(Model);
            var io = new AORIO();
            var control = IQRecorder.Open(io, out var raw);
            control.StartRadio();
            // Antenna 2 is 20 dB weaker: 0.5 × 0.1 = 0.05.
            Find<RadioButton>(io, "RB_Ant2").Checked = true;
            var second = Carrier(raw, 7200000);
            Find<RadioButton>(io, "RB_Ant1").Checked = true;
            var first = Carrier(raw, 7200000);
            control.StopRadio();
            io.Close();

            Assert.InRange(second, 0.045, 0.055);
            Assert.InRange(first, 0.45, 0.55);
        }

        [Fact]
        public void ThePreampAttenuatorSliderSetsTheLevelAndAutoLetsTheDeviceChoose()
        {
            Fresh(Model);
            var io = new AORIO();
            var control = IQRecorder.Open(io, out var raw);
            var slider = Find<DoubleBufferedTrackBar>(io, "TBAR_PreampAtt");
            control.StartRadio();
            // Position 3 is -20 dB, giving 0.05.
            slider.Value = 3;
            var minus20 = Carrier(raw, 7200000);
            // No preamp on HF: the slider snaps back to 0 dB.
            slider.Value = 0;
            var snapped = slider.Value;
            var zero = Carrier(raw, 7200000);
            Find<RadioButton>(io, "RB_Auto").Checked = true;
            var auto = Carrier(raw, 7200000);
            // The slider is expected to move to the level Auto chose, position 2 (-10 dB), once
            // pending messages are handled.
            var shown = IQRecorder.PumpUntil(() => slider.Value == 2);
            control.StopRadio();
            io.Close();

            Assert.InRange(minus20, 0.045, 0.055);
            // Asking for +10 dB on HF leaves the slider at 1, which is 0 dB.
            Assert.Equal(1, snapped);
            Assert.InRange(zero, 0.45, 0.55);
            // Auto applies -10 dB: 0.5 × 10^(-10/20) ≈ 0.158, inside 0.15 to 0.17.
            Assert.InRange(auto, 0.5 * 0.3, 0.5 * 0.34);
            Assert.True(shown);
        }

        [Fact]
        public void EachModelKeepsItsOwnSettings()
        {
            const string other = "second model";
            Fresh(Model);
            Fresh(other);
            var io = new AORIO();
            IQRecorder.Open(io, out _);
            // Antenna 2, 281 ksps (1 125 000 / 4 = 281 250) and 2.4 GHz are stored under the first
            // model when it closes.
            Find<RadioButton>(io, "RB_Ant2").Checked = true;
            var rates = Find<DoubleBufferedComboBox>(io, "spanComboBox");
            rates.SelectedIndex = rates.Items.Cast<object>().Select(x => x.ToString()).ToList().IndexOf("281 ksps");
            io.SharpControl.Frequency = 2400000000;
            io.Close();

            AORIO second;
            // The variable makes the next front-end open as the second model, and is cleared at
            // once so that later opens get the first model again.
            Environment.SetEnvironmentVariable("PRISATRO_STANDIN_MODEL", other);
            try
            {
                second = new AORIO();
                IQRecorder.Open(second, out _);
            }
            finally
            {
                Environment.SetEnvironmentVariable("PRISATRO_STANDIN_MODEL", null);
            }
            var secondModel = new[] { Find<Label>(second, "LB_Model").Text, Find<RadioButton>(second, "RB_Ant2").Checked.ToString(), second.Samplerate.ToString(), second.Frequency.ToString() };
            second.Close();

            var again = new AORIO();
            var control = IQRecorder.Open(again, out _);
            var firstModel = new[] { Find<Label>(again, "LB_Model").Text, Find<RadioButton>(again, "RB_Ant2").Checked.ToString(), again.Samplerate.ToString(), again.Frequency.ToString() };
            again.Close();

            // The second model shows only its own defaults, none of the first model's changes.
            Assert.Equal(new[] { other, "False", "1125000", "7200000" }, secondModel);
            Assert.Equal(new[] { Model, "True", "281250", "2400000000" }, firstModel);
            // On reopening, the first model's saved frequency is also pushed to the host's centre.
            Assert.Equal(2400000000, control.CenterFrequency);
        }

        [Fact]
        public void TheWatchdogStopsTheRadioWhenTheDeviceStopsStreaming()
        {
            Fresh(Model);
            // Limits the device to three blocks, after which it stops streaming while the radio
            // still runs.
            Environment.SetEnvironmentVariable("PRISATRO_STANDIN_BLOCKS", "3");
            var io = new AORIO();
            try
            {
                var control = IQRecorder.Open(io, out _);
                var stopped = false;
                // The watchdog is expected to stop the radio through the control, which raises a
                // StopRadio property change.
                control.PropertyChanged += (s, e) => stopped |= e.PropertyName == "StopRadio";
                control.StartRadio();
                Assert.True(IQRecorder.PumpUntil(() => !control.IsPlaying));
                Assert.True(stopped);
            }
            finally
            {
                Environment.SetEnvironmentVariable("PRISATRO_STANDIN_BLOCKS", null);
                io.Close();
            }
        }
    }
}
