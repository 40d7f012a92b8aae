/*
 * Tests the Magic Eye plug-in as drawn onto a spectrum analyzer attached to a started host
 * control. The constructor saves the plug-in's settings before the control starts, so each Join
 * creates a plug-in that reads the same type, size, beam and panel choices. Push sends a generated
 * 3 kHz tone with seeded noise through the test source. Each Paint call renders one analyzer frame
 * into a bitmap, so repeated calls step any animation forward. Count, PaintNeedle and
 * NextFrameDiffers read pixels from the left part of that bitmap.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SDRSharp.Host;
using SDRSharp.MagicEye;
using SDRSharp.PanView;
using SDRSharp.Radio;
using Xunit;

namespace SDRSharp.Tests
{
    /// <summary>
    /// 037 Magic Eye joined to the host's control: its indicator drawn on the host's spectrum
    /// from the SNR of the IQ pushed through the host.
    /// </summary>
    public class MagicEyeTests
    {
        /// <summary>
        /// The bitmap has the analyzer's own size, so DrawToBitmap captures the whole control.
        /// </summary>
        private const int Width = 600;
        private const int Height = 400;

        private readonly SharpControl _control;
        private readonly TestSource _source;
        /// <summary>
        /// Centre and VFO are both 100 MHz with a 48 kHz span, the same rate Push generates its
        /// samples at.
        /// </summary>
        private readonly SpectrumAnalyzer _analyzer = new SpectrumAnalyzer { Width = Width, Height = Height, CenterFrequency = 100000000, SpectrumWidth = 48000, Frequency = 100000000 };

        public MagicEyeTests()
        {
            // Type 1, size 7 and transparency 190 are also the values the out-of-range theory
            // expects after a reset, and PaintNeedle's geometry assumes size 7.
            Utils.SaveSetting("plugin.magiceye.debug", false);
            Utils.SaveSetting("plugin.magiceye.type", 1);
            Utils.SaveSetting("plugin.magiceye.size", 7);
            Utils.SaveSetting("plugin.magiceye.transparency", 190);
            Utils.SaveSetting("plugin.magiceye.sensitivity", false);
            Utils.SaveSetting("plugin.magiceye.snrpanel", true);
            _control = HostTests.StartedControl(out _source);
            _control.AttachAnalyzer(_analyzer);
            // The host measures the SNR only for an analyzer on screen.
            Assert.NotEqual(IntPtr.Zero, _analyzer.Handle);
        }

        /// <summary>
        /// Each call builds a new plug-in on the same control, so a second Join reads back whatever
        /// the first one saved.
        /// </summary>
        private ControlPanel Join()
        {
            var plugin = new MagicEyePlugin();
            plugin.Initialize(_control);
            return (ControlPanel)plugin.Gui;
        }

        /// <summary>
        /// The search includes nested controls; a name that matches nothing makes the [0] index
        /// throw.
        /// </summary>
        private static T Find<T>(Control panel, string name) where T : Control
        {
            return (T)panel.Controls.Find(name, true)[0];
        }

        /// <summary>
        /// A 3 kHz carrier of the amplitude over noise of the given level.
        /// </summary>
        private void Push(double amplitude, double noise = 0.01)
        {
            // Seed 1 gives the same noise on every push, so pixel counts are repeatable between
            // runs.
            var random = new Random(1);
            // 4800 samples at 48 kHz are 100 ms of the tone, or 300 cycles of 3 kHz.
            var iq = Signal.ComplexTone(3000, 48000, 4800);
            for (var i = 0; i < iq.Length; i++)
            {
                iq[i] = iq[i] * (float)amplitude + new Complex((float)(noise * (random.NextDouble() - 0.5)), (float)(noise * (random.NextDouble() - 0.5)));
            }
            _source.Push(iq);
        }

        private Bitmap Paint()
        {
            var bitmap = new Bitmap(Width, Height);
            _analyzer.DrawToBitmap(bitmap, new Rectangle(0, 0, Width, Height));
            return bitmap;
        }

        /// <summary>
        /// The pixels of the indicator's corner that match, left of the spectrum's centre line.
        /// </summary>
        private int Count(Func<Color, bool> match)
        {
            using (var bitmap = Paint())
            {
                var count = 0;
                // Width / 2 - 10 = 290 columns, which stops 10 px short of the centre line at x =
                // 300.
                for (var x = 0; x < Width / 2 - 10; x++)
                {
                    for (var y = 0; y < Height; y++)
                    {
                        count += match(bitmap.GetPixel(x, y)) ? 1 : 0;
                    }
                }
                return count;
            }
        }

        /// <summary>
        /// Any pixel that is not pure black counts as drawn.
        /// </summary>
        private static bool Lit(Color c) => c.R + c.G + c.B > 0;

        /// <summary>
        /// Green must lead red by over 60 and blue by over 20: (40, 200, 100) passes, (150, 200,
        /// 190) fails.
        /// </summary>
        private static bool Green(Color c) => c.G > c.R + 60 && c.G > c.B + 20;

        /// <summary>
        /// After the frames, the meter needle's angle (GDI+ degrees, y down) about its pivot, from
        /// its red pixels; the meter at the size 7 the tests use.
        /// </summary>
        private double PaintNeedle(int frames)
        {
            // The loop draws frames - 1 frames and the bitmap below draws the last one, so frames
            // frames are drawn in all.
            for (var i = 1; i < frames; i++)
            {
                Paint().Dispose();
            }
            // At size 7 the diameter is 32 + 98 = 130, giving a pivot at (97, 129) after integer
            // division (130 / 4 = 32).
            const int diameter = 32 + 14 * 7;
            double px = 32 + diameter / 2, py = 32 + diameter / 2 + diameter / 4;
            using (var bitmap = Paint())
            {
                // Only rows above py - 4 = 125 are searched, so every red pixel lies above the
                // pivot and Atan2 gives -180 to 0 degrees; adding 360 maps these to 180–360, e.g.
                // a pixel straight above the pivot gives 270.
                return (from x in Enumerable.Range(0, Width / 2 - 10)
                        from y in Enumerable.Range(0, (int)py - 4)
                        let c = bitmap.GetPixel(x, y)
                        where c.R > 150 && c.G < 100 && c.B < 100
                        select Math.Atan2(y - py, x - px) * 180 / Math.PI + 360).Average();
            }
        }

        /// <summary>
        /// Draws two frames in a row and compares them over the same region; true means the
        /// indicator is still moving.
        /// </summary>
        private bool NextFrameDiffers()
        {
            using (var a = Paint())
            using (var b = Paint())
            {
                for (var x = 0; x < Width / 2 - 10; x++)
                {
                    for (var y = 0; y < Height; y++)
                    {
                        if (a.GetPixel(x, y) != b.GetPixel(x, y))
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        [Fact]
        public void TheEyeOnTheSpectrumOpensWithTheSignal()
        {
            var panel = Join();
            var version = typeof(ControlPanel).Assembly.GetName().Version;
            // The label shows the major and minor parts of the plug-in assembly's version.
            Assert.Equal("Ver. " + version.Major + "." + version.Minor, Find<LinkLabel>(panel, "VersionlinkLabel1").Text);
            _control.StartRadio();

            Push(0.001);
            var weak = Count(Green);
            // The strong push is 100 times the weak one's amplitude over the same noise.
            Push(0.1);
            var strong = Count(Green);
            Assert.InRange(_control.VisualSNR, 50, 70);
            Assert.True(strong > 2 * weak, weak + " green pixels with a weak signal, " + strong + " with a strong one");

            _control.StopRadio();
            // With the radio stopped the indicator region has no non-black pixel.
            Assert.Equal(0, Count(Lit));
        }

        [Fact]
        public void EachTypeTheComboOffersIsDrawnAtItsSizeAndBeam()
        {
            var panel = Join();
            var type = Find<ComboBox>(panel, "MagicEyeTypecomboBox1");
            var size = Find<TrackBar>(panel, "MagicEyeSizetrackBar1");
            var beam = Find<TrackBar>(panel, "TransparencytrackBar");
            _control.StartRadio();
            Push(0.01);

            // Index 0 must draw nothing and every other index at least 1001 pixels.
            Assert.Equal(16, type.Items.Count);
            for (var i = 0; i < type.Items.Count; i++)
            {
                type.SelectedIndex = i;
                var lit = Count(Lit);
                Assert.True(i == 0 ? lit == 0 : lit > 1000, type.Items[i] + ": " + lit + " pixels drawn");
            }

            type.SelectedIndex = 1;
            // Size 16 must light more than three times the pixels of size 3.
            size.Value = 3;
            var small = Count(Lit);
            size.Value = 16;
            Assert.True(Count(Lit) > 3 * small);

            // A beam of 25 against 255 must less than halve the count of bright green pixels.
            beam.Value = 25;
            var faint = Count(c => c.G > 100);
            beam.Value = 255;
            Assert.True(Count(c => c.G > 100) > 2 * faint);

            // The meters' side panels darken the lower dial.
            type.SelectedIndex = 14;
            var panelBox = Find<CheckBox>(panel, "checkBoxSNRPanel");
            // The side panels' exact colour is (10, 20, 40), which no other part is assumed to
            // use.
            bool Blue(Color c) => c.R == 10 && c.G == 20 && c.B == 40;
            panelBox.Checked = false;
            Assert.Equal(0, Count(Blue));
            panelBox.Checked = true;
            Assert.True(Count(Blue) > 500);
            _control.StopRadio();
        }

        [Fact]
        public void TheMeterNeedleStepsTowardTheSignalAndRestsAtTheScaleEnd()
        {
            var panel = Join();
            Find<ComboBox>(panel, "MagicEyeTypecomboBox1").SelectedIndex = 14;
            _control.StartRadio();
            Push(0.01);
            // The SNR is read once after the push and used as the target of the needle checks
            // below.
            var snr = _control.VisualSNR;

            // At most a degree a frame from the rest position at 218 degrees.
            Assert.InRange(PaintNeedle(4), 218.5, 222.5);
            // Then it settles 1.06 degrees a dB of SNR above rest (read from its pixels to 1.5
            // degrees) and stays there.
            Assert.InRange(PaintNeedle(70), 218 + 1.06 * snr - 1.5, 218 + 1.06 * snr + 1.5);
            Assert.False(NextFrameDiffers());
            // Sensitivity follows the SNR to the last unit: the needle keeps stepping about it.
            Find<CheckBox>(panel, "checkBoxSensitivity").Checked = true;
            Assert.True(NextFrameDiffers());
            Find<CheckBox>(panel, "checkBoxSensitivity").Checked = false;

            // A signal past the scale's end holds the needle at 322 degrees.
            Push(1, 0);
            Assert.InRange(PaintNeedle(120), 320.5, 323.5);
            Assert.False(NextFrameDiffers());
            _control.StopRadio();
        }

        [Fact]
        public void EachChoiceRepaintsTheSpectrumAndIsRestoredNextTime()
        {
            var panel = Join();
            var repaints = 0;
            // Counts each invalidation of the analyzer, which is how the plug-in asks for a
            // repaint.
            _analyzer.Invalidated += (s, e) => repaints++;
            void Scroll(TrackBar bar, int value)
            {
                bar.Value = value;
                // Setting Value alone does not raise TrackBar.Scroll, which WinForms raises only
                // on user action, so the protected OnScroll is invoked directly.
                typeof(TrackBar).GetMethod("OnScroll", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(bar, new object[] { EventArgs.Empty });
            }

            Find<ComboBox>(panel, "MagicEyeTypecomboBox1").SelectedIndex = 3;
            Scroll(Find<TrackBar>(panel, "MagicEyeSizetrackBar1"), 12);
            Scroll(Find<TrackBar>(panel, "TransparencytrackBar"), 255);
            Find<CheckBox>(panel, "checkBoxSensitivity").Checked = true;
            Find<CheckBox>(panel, "checkBoxSNRPanel").Checked = false;
            // Five choices made, five repaints: one for each.
            Assert.Equal(5, repaints);
            Assert.Equal(3, Utils.GetIntSetting("plugin.magiceye.type", 0));

            // A new plug-in on the same control reads every choice back from the saved settings.
            var again = Join();
            Assert.Equal(3, Find<ComboBox>(again, "MagicEyeTypecomboBox1").SelectedIndex);
            Assert.Equal(12, Find<TrackBar>(again, "MagicEyeSizetrackBar1").Value);
            Assert.Equal(255, Find<TrackBar>(again, "TransparencytrackBar").Value);
            Assert.True(Find<CheckBox>(again, "checkBoxSensitivity").Checked);
            Assert.False(Find<CheckBox>(again, "checkBoxSNRPanel").Checked);
            // In WinForms a control reports Visible only while its parents are shown, so the panel
            // is placed in a shown form before those checks.
            using (var form = new Form())
            {
                form.Controls.Add(again);
                form.Show();
                // The type's own controls: an eye offers the Beam, a meter Sensitivity and Panel.
                Assert.True(Find<TrackBar>(again, "TransparencytrackBar").Visible);
                Assert.False(Find<CheckBox>(again, "checkBoxSensitivity").Visible);
                // Type 15 is a meter, so the beam trackbar hides and the sensitivity checkbox
                // appears.
                Find<ComboBox>(again, "MagicEyeTypecomboBox1").SelectedIndex = 15;
                Assert.False(Find<TrackBar>(again, "TransparencytrackBar").Visible);
                Assert.True(Find<CheckBox>(again, "checkBoxSensitivity").Visible);
            }
        }

        [Theory]
        [InlineData("plugin.magiceye.type", 16, 1)]
        [InlineData("plugin.magiceye.size", 17, 7)]
        [InlineData("plugin.magiceye.transparency", 24, 190)]
        public void AStoredValueOutOfRangeIsResetAndSaved(string name, int stored, int reset)
        {
            // Each row stores a value just past its range (type index 16 past the last, 15;
            // transparency 24 just below the 25 the beam test sets), and the plug-in must replace
            // it with the default and save that.
            Utils.SaveSetting(name, stored);
            var panel = Join();
            Assert.Equal(reset, Utils.GetIntSetting(name, 0));
            // Index 1 holds in every row: either type itself was reset to 1 or it still has the 1
            // the constructor saved.
            Assert.Equal(1, Find<ComboBox>(panel, "MagicEyeTypecomboBox1").SelectedIndex);
        }
    }
}
