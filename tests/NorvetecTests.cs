/*
 * Tests the favourites plug-in on a started host control: adding an entry through its dialog,
 * importing the host's favourites once, scanning the checked entries with squelch holds, drawing
 * the signal meter and branding the main window. Each test points XDG_DATA_HOME at a folder of its
 * own, which is where Store looks, and deletes the host's frequencies.xml beside the test binaries
 * before and after. Start records every plug-in it builds in _started, so Dispose can close them
 * before it restores the variable and deletes the folder. The helpers walk the panel's control
 * tree to find widgets by type, text or font size, and Pump runs the message loop for a set time
 * so the plug-in's timers get to fire.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Norvetec.SdrSharp;
using SDRSharp.Host;
using SDRSharp.PanView;
using SDRSharp.Radio;
using Xunit;

namespace SDRSharp.Tests
{
    /// <summary>
    /// 009: the favourites list and scanner, its signal meter and window branding. Its files
    /// live under the user's local data folder, here a folder of the test's own.
    /// </summary>
    public class NorvetecTests : IDisposable
    {
        /// <summary>
        /// Unique for each test class instance, and xUnit builds a new instance for each test, so
        /// no two tests share a store; the "N" format gives the GUID as 32 hex digits with no
        /// dashes.
        /// </summary>
        private readonly string _data = Path.Combine(Path.GetTempPath(), "norvetec-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Kept so Dispose can put the variable back; if it was unset this is null, and setting
        /// null removes the variable again.
        /// </summary>
        private readonly string _oldData = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
        /// <summary>
        /// The host's own favourites file beside the test binaries; only the import test writes it,
        /// and deleting it here means the other tests start with nothing to import.
        /// </summary>
        private readonly string _hostFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "frequencies.xml");
        private readonly List<LandeTecPlugin> _started = new List<LandeTecPlugin>();

        public NorvetecTests()
        {
            // Set before any plug-in is made in the test, so every store written during the test
            // lands under _data.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _data);
            File.Delete(_hostFile);
        }

        public void Dispose()
        {
            // A started plug-in's timer would go on renaming the first open window.
            _started.ForEach(p => p.Close());
            // Restored only after the plug-ins are closed, so none of them writes under the test
            // folder once it is gone.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _oldData);
            File.Delete(_hostFile);
            Directory.Delete(_data, true);
        }

        /// <summary>
        /// The file the plug-in writes its entries to; the tests read it back to check the saved
        /// attributes.
        /// </summary>
        private string Store => Path.Combine(_data, "NORVETEC SDR", "norvetec-frequencies.xml");

        /// <summary>
        /// Gives the panel a fixed size and creates its handle, so its layout and child controls
        /// exist before a test clicks them; the plug-in is recorded for closing in Dispose.
        /// </summary>
        private LandeTecPlugin Start(SharpControl control)
        {
            var plugin = new LandeTecPlugin();
            _started.Add(plugin);
            plugin.Initialize(control);
            plugin.Gui.Size = new Size(285, 430);
            plugin.Gui.CreateControl();
            return plugin;
        }

        /// <summary>
        /// Depth-first walk yielding each match before its own descendants; the parent itself is
        /// never yielded, and matches nested inside other matches are still found.
        /// </summary>
        private static IEnumerable<T> All<T>(Control parent) where T : Control
        {
            foreach (Control c in parent.Controls)
            {
                if (c is T t)
                {
                    yield return t;
                }
                foreach (var child in All<T>(c))
                {
                    yield return child;
                }
            }
        }

        /// <summary>
        /// Single throws unless the panel holds exactly one list, so a second list would fail every
        /// test that uses this.
        /// </summary>
        private static CheckedListBox List(LandeTecPlugin plugin) => All<CheckedListBox>(plugin.Gui).Single();

        private static Button Button(LandeTecPlugin plugin, string text) => All<Button>(plugin.Gui).Single(b => b.Text.Contains(text));

        /// <summary>
        /// The status line is the only label with an 8-point font; if another such label appeared,
        /// Single would throw.
        /// </summary>
        private static string Status(LandeTecPlugin plugin) => All<Label>(plugin.Gui).Single(l => l.Font.Size == 8f).Text;

        /// <summary>
        /// Items as shown, for example "Relais   145.60000 MHz   AM".
        /// </summary>
        private static string[] Items(LandeTecPlugin plugin) => List(plugin).Items.Cast<object>().Select(i => i.ToString()).ToArray();

        /// <summary>
        /// A plain Thread.Sleep would block the message loop; calling DoEvents every 10 ms lets
        /// WinForms timers tick and posted messages run on the test thread until the time is up.
        /// </summary>
        private static void Pump(int milliseconds)
        {
            var watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < milliseconds)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Wraps the given Frequency elements in the store's root element, creating the folder
        /// first because nothing else has made it yet.
        /// </summary>
        private void WriteStore(string frequencies)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Store));
            File.WriteAllText(Store, "<NorvetecFrequencies>" + frequencies + "</NorvetecFrequencies>");
        }

        [Fact]
        public void AddedFavouriteStartsFromTheTuningAndIsKeptWithItsCheck()
        {
            // Tunes the host to 100.025 MHz, AM, 8000 Hz, so the add dialog should open prefilled
            // with these values.
            var control = HostTests.StartedControl(out _);
            control.Frequency = 100025000;
            control.DetectorType = DetectorType.AM;
            control.FilterBandwidth = 8000;
            var plugin = Start(control);
            string prefilled = null;
            // The add dialog is modal, so the click below only returns once it closes; this
            // WinForms timer ticks inside the modal loop, finds the dialog by type name, records
            // what it was prefilled with, fills in the fields and accepts it.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                var dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "EntryDialog");
                if (dialog == null)
                {
                    return;
                }
                timer.Stop();
                var boxes = All<TextBox>(dialog).ToArray();
                // The third text box holds the frequency: 100025000 Hz shows as "100.025000", and
                // the 8000 Hz bandwidth shows as 8.
                prefilled = boxes[2].Text + " " + All<ComboBox>(dialog).Single().SelectedItem + " " + All<NumericUpDown>(dialog).Single().Value;
                boxes[0].Text = "Relais";
                // A comma decimal is accepted: "145,6" is saved as 145600000 Hz.
                boxes[2].Text = "145,6";
                ((Button)dialog.AcceptButton).PerformClick();
            };
            timer.Start();
            Button(plugin, "AJOUTER").PerformClick();
            // Once the click returns, the dialog has closed and the timer has already been
            // stopped.
            timer.Dispose();

            Assert.Equal("100.025000 AM 8", prefilled);
            Assert.Equal(new[] { "Relais   145.60000 MHz   AM" }, Items(plugin));
            Assert.Contains("hz=\"145600000\" mode=\"AM\" bandwidth=\"8000\"", File.ReadAllText(Store));

            // An unchecked entry is stored so, and a new start (the panel built with no window yet)
            // shows it as stored.
            List(plugin).SetItemChecked(0, false);
            // Gives the check change time to reach the file before it is read back.
            Pump(100);
            Assert.Contains("enabled=\"false\"", File.ReadAllText(Store));
            List(plugin).SetItemChecked(0, true);
            Pump(100);
            plugin.Close();
            // Built without Initialize, so its list can only come from the stored file; the entry
            // was checked again before closing, so it must load checked.
            var again = new LandeTecPlugin();
            Assert.Equal(new[] { "Relais   145.60000 MHz   AM" }, Items(again));
            Assert.True(List(again).GetItemChecked(0));
        }

        [Fact]
        public void FirstStartImportsTheHostsFavouritesOnce()
        {
            // Of the three host entries, only the first should come across: the second is not a
            // favourite and the third has frequency 0.
            File.WriteAllText(_hostFile, "<ArrayOfMemoryEntry>" +
                "<MemoryEntry><IsFavourite>true</IsFavourite><Name>Tour</Name><GroupName>Air</GroupName><Frequency>118100000</Frequency><DetectorType>AM</DetectorType><FilterBandwidth>8000</FilterBandwidth></MemoryEntry>" +
                "<MemoryEntry><IsFavourite>false</IsFavourite><Name>Autre</Name><Frequency>120000000</Frequency></MemoryEntry>" +
                "<MemoryEntry><IsFavourite>true</IsFavourite><Name>Vide</Name><Frequency>0</Frequency></MemoryEntry>" +
                "</ArrayOfMemoryEntry>");
            var plugin = Start(HostTests.StartedControl(out _));
            Assert.Equal(new[] { "Tour   118.10000 MHz   AM" }, Items(plugin));
            // The host's group name is kept as the entry's category.
            Assert.Contains("category=\"Air\"", File.ReadAllText(Store));

            // A new favourite in the host file is ignored now that the plug-in's own store exists,
            // so the import runs only once.
            File.WriteAllText(_hostFile, "<ArrayOfMemoryEntry><MemoryEntry><IsFavourite>true</IsFavourite><Name>Neuve</Name><Frequency>130000000</Frequency></MemoryEntry></ArrayOfMemoryEntry>");
            Assert.Equal(new[] { "Tour   118.10000 MHz   AM" }, Items(new LandeTecPlugin()));
        }

        [Fact]
        public void ScanTunesTheCheckedEntriesInTurnAndHoldsWhileTheSquelchIsOpen()
        {
            // B is unchecked and must be skipped; C's bandwidth is 50.
            WriteStore(
                "<Frequency enabled=\"true\" name=\"A\" hz=\"101000000\" mode=\"AM\" bandwidth=\"8000\"/>" +
                "<Frequency enabled=\"false\" name=\"B\" hz=\"102000000\" mode=\"USB\" bandwidth=\"2700\"/>" +
                "<Frequency enabled=\"true\" name=\"C\" hz=\"103000000\" mode=\"NFM\" bandwidth=\"50\"/>");
            var control = HostTests.StartedControl(out _);
            var plugin = Start(control);
            // Starting the scan tunes the first checked entry straight away, setting both the
            // tuned frequency and the centre frequency.
            Button(plugin, "LANCER").PerformClick();
            Assert.Equal(101000000, control.Frequency);
            Assert.Equal(101000000, control.CenterFrequency);
            Assert.Equal(DetectorType.AM, control.DetectorType);
            Assert.Equal(8000, control.FilterBandwidth);
            Assert.StartsWith("Scan : A", Status(plugin));

            // Within about a second the scan moves from A to C, passing over the unchecked B; C's
            // stored 50 is read back from the host as 100.
            Pump(1000);
            Assert.Equal(103000000, control.Frequency);
            Assert.Equal(DetectorType.NFM, control.DetectorType);
            Assert.Equal(100, control.FilterBandwidth);

            // The stand-in's squelch is open at a threshold of 0.
            control.SquelchEnabled = true;
            control.SquelchThreshold = 0;
            Pump(900);
            Assert.Equal(103000000, control.Frequency);
            Assert.Equal("Signal reçu — écoute en cours", Status(plugin));

            // Closed, it holds 1400 ms more, then steps.
            control.SquelchThreshold = 100;
            Pump(1900);
            Assert.Equal(101000000, control.Frequency);

            // After stopping, 900 ms passes without a step and the status says the scan has
            // stopped.
            Button(plugin, "ARRÊTER").PerformClick();
            Pump(900);
            Assert.Equal(101000000, control.Frequency);
            Assert.Equal("Scan arrêté", Status(plugin));
        }

        [Fact]
        public void SignalMeterShowsTheHostsSignalToNoise()
        {
            // The source is kept so the test can push IQ samples into the running host.
            var control = HostTests.StartedControl(out var source);
            using (var analyzer = new SpectrumAnalyzer { Width = 400, Height = 100 })
            {
                analyzer.CreateControl();
                control.AttachAnalyzer(analyzer);
                var plugin = Start(control);
                var meter = All<Control>(plugin.Gui).Single(c => c.GetType().Name == "SignalMeter");
                control.StartRadio();
                var noise = AudioPath.Noise(9600, 0.3);
                var iq = Signal.ComplexTone(5000, 48000, 9600).Select((x, i) => x * 0.1f + new Complex(noise[i], noise[(i + 4800) % 9600])).ToArray();
                source.Push(iq);
                Pump(900);
                var snr = control.VisualSNR;
                // The meter is checked against the host's own SNR value, so only a loose range is
                // asserted here.
                Assert.InRange(snr, 10, 50);

                using (var bitmap = new Bitmap(meter.Width, meter.Height))
                {
                    meter.DrawToBitmap(bitmap, new Rectangle(0, 0, meter.Width, meter.Height));
                    // Sampled 5 pixels above the bottom edge, a row inside the bar.
                    var row = meter.Height - 5;
                    // The bar's border and fill are blue; the fill starts inside the left border.
                    var blue = Enumerable.Range(1, meter.Width - 3).Count(x => bitmap.GetPixel(x, row).ToArgb() == Color.FromArgb(0, 140, 255).ToArgb());
                    // The fill width is SNR over a 60 full scale across the inner width Width-2;
                    // for example a 100-pixel meter at SNR 30 gives 98 * 30 / 60 = 49 blue pixels,
                    // give or take 2.
                    Assert.InRange(blue, (meter.Width - 2) * snr / 60 - 2, (meter.Width - 2) * snr / 60 + 2);
                }
                plugin.Close();
            }
        }

        [Fact]
        public void HostLoadsItAndItsWindowTakesTheBrand()
        {
            // With an IQ file, the WAV player's settings form, held in the Source tab, is an open
            // form too, opened after the window.
            var iq = Path.Combine(_data, "iq.wav");
            // Builds a minimal WAV: 16-bit stereo PCM at 48000 Hz, byte rate 48000 * 4, block
            // align 4, then 4800 frames of silence (0.1 s); the RIFF size is 36 plus the data
            // length.
            Directory.CreateDirectory(_data);
            using (var writer = new BinaryWriter(File.Create(iq)))
            {
                writer.Write(System.Text.Encoding.ASCII.GetBytes("RIFF"));
                writer.Write(36 + 4800 * 4);
                writer.Write(System.Text.Encoding.ASCII.GetBytes("WAVEfmt "));
                writer.Write(16);
                writer.Write((short)1);
                writer.Write((short)2);
                writer.Write(48000);
                writer.Write(48000 * 4);
                writer.Write((short)4);
                writer.Write((short)16);
                writer.Write(System.Text.Encoding.ASCII.GetBytes("data"));
                writer.Write(4800 * 4);
                writer.Write(new byte[4800 * 4]);
            }
            // The host window built with the plug-in name and the IQ file.
            using (var form = new MainForm(new[] { "LandeTec" }, null, iq))
            {
                form.Show();
                // The plug-in adds its own tab with this title.
                Assert.Contains(All<TabControl>(form).Single().TabPages.Cast<TabPage>(), p => p.Text == "MES FAVORIS — MES FRÉQUENCES");
                Pump(900);
                // After 900 ms the window title has changed to the brand title with version and
                // device.
                Assert.Equal("NORVETEC SDR v1777 — RTL-SDR", form.Text);

                // A title set afterwards that already starts with the brand name is left as it is.
                form.Text = "NORVETEC SDR maison";
                Pump(900);
                Assert.Equal("NORVETEC SDR maison", form.Text);
                form.Close();
            }
        }
    }
}
