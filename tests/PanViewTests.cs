/*
 * Checks the panorama controls without a screen. The spectrum analyzer raises its background paint
 * before its foreground paint, and passes itself as sender to both. A left click on the waterfall
 * retunes to the frequency under the pointer, reported through FrequencyChanged and kept in
 * Frequency.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SDRSharp.PanView;
using Xunit;

namespace SDRSharp.Tests
{
    public unsafe class PanViewTests
    {
        [Fact]
        public void SpectrumAnalyzerRaisesBackgroundThenForegroundPaint()
        {
            var calls = new List<string>();
            using (var analyzer = new SpectrumAnalyzer { Width = 400, Height = 200, CenterFrequency = 100000000, SpectrumWidth = 200000, Frequency = 100050000 })
            using (var bitmap = new Bitmap(400, 200))
            {
                analyzer.BackgroundCustomPaint += (s, e) => calls.Add("background " + (s == analyzer));
                analyzer.CustomPaint += (s, e) => calls.Add("spectrum " + (s == analyzer));
                var spectrum = new float[256];
                // Render takes a raw pointer, so the array is pinned for the length of the call.
                fixed (float* p = spectrum)
                {
                    analyzer.Render(p, spectrum.Length);
                }
                // Drawing to a bitmap runs the paint without a visible window, and that paint is
                // what raises both events.
                analyzer.DrawToBitmap(bitmap, new Rectangle(0, 0, 400, 200));
                // A 200 kHz span over 400 pixels, centred on 100 MHz: 100 050 000 Hz lies 50 kHz
                // right of centre, at 200 + 50000 × 400 / 200000 = 300 pixels.
                Assert.Equal(300f, analyzer.FrequencyToPoint(100050000L));
            }
            Assert.Equal(new[] { "background True", "spectrum True" }, calls);
        }

        [Fact]
        public void WaterfallClickTunesToTheFrequencyUnderTheCursor()
        {
            using (var waterfall = new Waterfall { Width = 400, Height = 100, CenterFrequency = 8000, SpectrumWidth = 16000, StepSize = 500 })
            {
                long tuned = 0;
                waterfall.FrequencyChanged += (s, e) => tuned = e.Frequency;
                var spectrum = new float[64];
                fixed (float* p = spectrum)
                {
                    waterfall.Render(p, spectrum.Length);
                }
                // OnMouseDown is protected, so the click at x = 300 is raised through reflection.
                var click = typeof(Control).GetMethod("OnMouseDown", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                click.Invoke(waterfall, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 300, 50, 0) });
                // The view spans 0 to 16 000 Hz over 400 pixels, so x = 300 maps to 300 × 16000 /
                // 400 = 12 000 Hz, which is already a multiple of the 500 Hz step.
                Assert.Equal(12000, tuned);
                Assert.Equal(12000, waterfall.Frequency);
            }
        }
    }
}
