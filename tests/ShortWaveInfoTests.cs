/*
 * Runs the short-wave info plug-in end to end on a started host control, with its panel shown in a
 * form. A class fixture launches the schedule program once, on a free loopback port, with a
 * generated station list. Each test's constructor points the plug-in's settings at that program
 * and resets the search width and list choice. Tests tick the scan checkbox, retune or change
 * panel controls, then pump window messages until the station text or a label shows what is
 * expected. Local-list tests write small .xlsx files into a per-test folder, which Dispose removes
 * along with the plug-ins and forms.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using SDRSharp.Host;
using SDRSharp.Radio;
using SDRSharp.ShortWaveInfo;
using Xunit;

namespace SDRSharp.Tests
{
    /// <summary>
    /// The schedule web service stand-in, started once for the Short-wave Info tests with a list
    /// of stations on air now (from an hour ago to two hours on) and one off air.
    /// </summary>
    public sealed class ScheduleService : IDisposable
    {
        private readonly Process _process;
        /// <summary>
        /// Path.GetTempFileName creates an empty file at once; the constructor fills it and Dispose
        /// deletes it.
        /// </summary>
        private readonly string _list = Path.GetTempFileName();

        public ScheduleService()
        {
            // Worked: at 14 UTC the on-air window is 1300 to 1600; at 0 UTC, (0 + 23) % 24 gives
            // 23, so 2300 to 0200, a range crossing midnight.
            var hour = DateTime.UtcNow.Hour;
            var start = ((hour + 23) % 24).ToString("00") + "00";
            var end = ((hour + 2) % 24).ToString("00") + "00";
            // Each line holds frequency in kHz, name, start, end, languages split by '/', power,
            // site and an optional jammed flag, separated by semicolons; the third line swaps
            // start and end so its window is the rest of the day and it is off air now.
            File.WriteAllLines(_list, new[]
            {
                "9410;BBC World Service;" + start + ";" + end + ";English;250;Woofferton",
                "9415;Radio Stand-in;" + start + ";" + end + ";French/Spanish;100;Nauen;jammed",
                "9420;Night Radio;" + end + ";" + start + ";German;50;Kall"
            });
            // Port 0 lets the system pick a free port; the listener is stopped at once so the
            // schedule program can bind that same port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Url = "http://127.0.0.1:" + port + "/index.php";
            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ShortWaveSchedule.exe");
            // Reading standard output needs it redirected, which in turn needs UseShellExecute
            // false.
            _process = Process.Start(new ProcessStartInfo(exe, "--port " + port + " --stations \"" + _list + "\"") { UseShellExecute = false, RedirectStandardOutput = true });
            // Holds the constructor until the program prints its first line, so no test sends a
            // query before that point.
            _process.StandardOutput.ReadLine();
        }

        public string Url { get; }

        public void Dispose()
        {
            // The process is killed rather than asked to exit, then the station list file is
            // removed.
            _process.Kill();
            _process.Dispose();
            File.Delete(_list);
        }
    }

    /// <summary>
    /// Short-wave Info (045) joined to the host's control, its panel shown in a window as the host
    /// shows it; the online lookups go to the schedule service stand-in.
    /// </summary>
    public class ShortWaveInfoTests : IClassFixture<ScheduleService>, IDisposable
    {
        // The panel looks for the xlsx reader beside the program's exe (Application.ExecutablePath,
        // the process's first argument), which for the test host is elsewhere. While a test runs
        // the first argument names the host stand-in beside the tests, as when the program is started.
        [DllImport("__Internal")]
        private static extern int mono_runtime_set_main_args(int argc, string[] argv);

        /// <summary>
        /// Captured before the constructor changes the runtime's arguments, so Dispose can put the
        /// real ones back.
        /// </summary>
        private readonly string[] _args = Environment.GetCommandLineArgs();
        private readonly ScheduleService _service;
        private readonly List<Form> _forms = new List<Form>();
        private readonly List<ShortWaveInfoPlugin> _plugins = new List<ShortWaveInfoPlugin>();
        /// <summary>
        /// A fresh folder per test instance for generated spreadsheets; Dispose deletes it with
        /// everything in it.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "swinfo-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// xUnit builds a new instance for every test but shares the fixture, while saved settings
        /// persist in the config file between tests, so these four are reset here to undo what the
        /// local-list tests store.
        /// </summary>
        public ShortWaveInfoTests(ScheduleService service)
        {
            _service = service;
            Directory.CreateDirectory(_folder);
            // The clone keeps _args untouched for the restore in Dispose; only the first argument
            // is replaced.
            var args = (string[])_args.Clone();
            args[0] = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Host.exe");
            mono_runtime_set_main_args(args.Length, args);
            Utils.SaveSetting("ShortWaveInfoUrl", service.Url);
            Utils.SaveSetting("SearchWidth", 2);
            Utils.SaveSetting("UseLocalFrequencyList", false);
            Utils.SaveSetting("AokiFilePath", string.Empty);
        }

        public void Dispose()
        {
            // Plug-ins are closed before their forms are disposed, and the runtime's arguments are
            // restored last.
            foreach (var plugin in _plugins)
            {
                plugin.Close();
            }
            foreach (var form in _forms)
            {
                form.Dispose();
            }
            Directory.Delete(_folder, true);
            mono_runtime_set_main_args(_args.Length, _args);
        }

        /// <summary>
        /// The plug-in on a host tuned to this frequency, playing if asked, its panel shown in a
        /// window of this colour.
        /// </summary>
        private Control Panel(out SharpControl control, long frequency, bool playing = true, Color? back = null)
        {
            // Order: tune the control, join the plug-in, show the form, pump messages, then start
            // the radio if asked; tests passing playing false drive the lookups by retuning alone.
            control = HostTests.StartedControl(out _);
            control.Frequency = frequency;
            var plugin = new ShortWaveInfoPlugin();
            plugin.Initialize(control);
            _plugins.Add(plugin);
            var form = new Form { Width = 300, Height = 250 };
            if (back != null)
            {
                form.BackColor = back.Value;
            }
            form.Controls.Add(plugin.Gui);
            form.Show();
            _forms.Add(form);
            Application.DoEvents();
            if (playing)
            {
                control.StartRadio();
            }
            return plugin.Gui;
        }

        private static T Find<T>(Control panel, string name) where T : Control
        {
            // Controls.Find with true searches nested controls; indexing [0] throws when no
            // control has that name.
            return (T)panel.Controls.Find(name, true)[0];
        }

        private static string Stations(Control panel)
        {
            return Find<TextBox>(panel, "stationInfoTextBox").Text;
        }

        /// <summary>
        /// Runs the window messages until the condition holds or the seconds pass (a retune waits
        /// two seconds before its lookup).
        /// </summary>
        private static bool Until(Func<bool> condition, double seconds = 4)
        {
            // The condition is checked once more after the loop, so the result is its state at
            // return whether it held early or the time ran out.
            var end = DateTime.UtcNow.AddSeconds(seconds);
            while (!condition() && DateTime.UtcNow < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return condition();
        }

        [Fact]
        public void OnlineLookupListsTheStationOnAirOnTheTunedFrequency()
        {
            // 9410000 Hz is 9410 kHz; with the search width of 2 set in the constructor, the
            // station on 9415 kHz, 5 kHz away, stays out of the result.
            var panel = Panel(out _, 9410000);
            Find<CheckBox>(panel, "scanButton").Checked = true;

            // The current text is passed as the assert message, so a failure shows what the panel
            // printed instead.
            Assert.True(Until(() => Stations(panel).Contains("BBC World Service")), Stations(panel));
            var text = Stations(panel);
            Assert.Contains(" - Station frequency: 9410 KHz", text);
            Assert.Contains(" - Language: English", text);
            Assert.Contains(" - TX site: Woofferton", text);
            Assert.Contains(" - Power: 250 Kilowatts", text);
            Assert.DoesNotContain("Radio Stand-in", text);
        }

        [Fact]
        public void SearchWidthWidensTheLookupAndIsKept()
        {
            var panel = Panel(out _, 9410000);
            Find<CheckBox>(panel, "scanButton").Checked = true;
            Assert.True(Until(() => Stations(panel).Contains("BBC World Service")), Stations(panel));

            // Width 9 reaches the station 5 kHz away; the third station is on 9420 kHz, 10 kHz
            // away and off air, so it stays out.
            Find<NumericUpDown>(panel, "searchWidthNumericUpDown").Value = 9;
            Assert.True(Until(() => Stations(panel).Contains("Radio Stand-in")), Stations(panel));
            var text = Stations(panel);
            Assert.Contains("BBC World Service", text);
            Assert.Contains(" - Jammed: Yes", text);
            // A slash-separated language field comes out as one line per language, in the order
            // given.
            Assert.Contains(" - Language: French" + Environment.NewLine + " - Language: Spanish", text);
            Assert.DoesNotContain("Night Radio", text);
            // The new width is stored as soon as it changes, not only on close.
            Assert.Equal(9, Utils.GetIntSetting("SearchWidth", 2));
        }

        [Fact]
        public void LookupsThatFindNoStation()
        {
            var panel = Panel(out var control, 9500000);
            Find<CheckBox>(panel, "scanButton").Checked = true;
            // 9500 kHz matches no station in the list, so the text names the frequency instead.
            Assert.True(Until(() => Stations(panel) == "9500 KHz is a unknown station"), Stations(panel));

            control.Frequency = 100000000;
            // 100 MHz lies outside the short-wave range and gives this message instead of a
            // station list.
            Assert.True(Until(() => Stations(panel) == "Frequency not in shortwave band"), Stations(panel));

            // A service that does not answer.
            Utils.SaveSetting("ShortWaveInfoUrl", "http://127.0.0.1:1/index.php");
            // The address saved just before names port 1 on the loopback address; this second
            // panel is built after that save, and its lookup must end in the error text.
            var down = Panel(out _, 9410000);
            Find<CheckBox>(down, "scanButton").Checked = true;
            Assert.True(Until(() => Stations(down).StartsWith("Error: TMR: start query")), Stations(down));
        }

        [Fact]
        public void LocalAokiListGivesTheStationsOnAirToday()
        {
            var now = DateTime.UtcNow;
            // Worked: at 14:37 UTC the start is 1300 and the end "1537"; during hour 0 Math.Max
            // keeps the start at 0, and during hour 23 the end is fixed at "2359" so the window
            // never passes midnight.
            var start = Math.Max(0, now.Hour - 1) * 100;
            var end = now.Hour == 23 ? "2359" : ((now.Hour + 1) * 100 + now.Minute).ToString("0000");
            // DayOfWeek counts Sunday as 0, so today is "1" on Sunday through "7" on Saturday;
            // otherDays holds every other digit of 1 to 7, so its row is never on air today.
            var today = ((int)DateTime.Now.DayOfWeek + 1).ToString();
            var otherDays = string.Concat("1234567".Where(d => d.ToString() != today));
            var path = Path.Combine(_folder, "aoki.xlsx");
            // Row 1 is a title, row 2 the headings, then data; the second data row gives its start
            // as zero-padded text where the others use numbers, its "*" flag must show as jammed,
            // and the 9600 kHz row lies outside the width.
            Xlsx(path,
                new object[] { "Shortwave Frequency List (test)" },
                new object[] { "kHz", "UTC start", "UTC end", "Days", "AM/Stereo/Jammed/Off-air", "Station ID", "Language", "TX location", "Power" },
                new object[] { 9410, start, end, "1234567", "", "Radio Aoki", "Japanese", "Yamata", 100 },
                new object[] { 9415, start.ToString("0000"), end, today, "*", "Jammed Radio", "Korean/English", "Kimjae", 250 },
                new object[] { 9410, start, end, otherDays, "", "Other Days Radio", "Thai", "Udorn", 500 },
                new object[] { 9600, start, end, "1234567", "", "Far Radio", "Hindi", "Delhi", 50 });
            Utils.SaveSetting("AokiFilePath", path);
            Utils.SaveSetting("UseLocalFrequencyList", true);
            // Width 5 from 9410 kHz takes in 9415 kHz but not 9600 kHz.
            Utils.SaveSetting("SearchWidth", 5);

            // The radio stays stopped and the text is read right after the retune, with no Until,
            // so the local-list lookup must finish during the frequency change itself.
            var panel = Panel(out var control, 9405000, playing: false);
            Assert.Equal("AOKI List", Find<LinkLabel>(panel, "gotoWebLinkLabel").Text);
            Find<CheckBox>(panel, "scanButton").Checked = true;
            control.Frequency = 9410000;

            var text = Stations(panel);
            Assert.Contains("Radio Aoki" + Environment.NewLine + " - Station frequency: 9410 KHz", text);
            // start is a whole hour, so it shows as hours then ":00"; end is split into hours and
            // minutes, e.g. "1537" shows as 15:37.
            Assert.Contains(" - Start: " + (start / 100).ToString("00") + ":00 - End: " + end.Substring(0, 2) + ":" + end.Substring(2) + " GMT", text);
            Assert.Contains(" - TX site: Yamata" + Environment.NewLine + " - Power: 100 Kilowatts", text);
            Assert.Contains("Jammed Radio" + Environment.NewLine + " - Jammed: Yes", text);
            Assert.Contains(" - Language: Korean" + Environment.NewLine + " - Language: English", text);
            Assert.DoesNotContain("Other Days Radio", text);
            Assert.DoesNotContain("Far Radio", text);
        }

        [Fact]
        public void AokiListColumnsAreFoundByHeadingAndAFileWithoutThemIsAnError()
        {
            var path = Path.Combine(_folder, "list.xlsx");
            Xlsx(path,
                new object[] { "Shortwave Frequency List" },
                new object[] { "Station", "kHz", "Time (UTC)", "Lng", "kW", "Location" },
                new object[] { "Time Radio", 5000, "2300-0100", "English", 10, "Fort Collins" },
                new object[] { "no frequency here" });
            // These headings differ in name and order from the other list, one time column holds
            // both start and end, and there is no days column.
            var list = new ParseAoki(path).AokiList;
            Assert.False(list.Status.IsListError);
            Assert.Equal(1, list.Status.StationCount);
            var station = list.StationList[5000].Stations.Single();
            // "2300-0100" splits at the dash into start and end, the missing days column gives
            // every day, "1234567", and the row without a frequency is not counted.
            Assert.Equal(new[] { "Time Radio", "2300", "0100", "1234567", "English", "Fort Collins", "10" },
                new[] { station.stationid, station.utcstart, station.utcend, station.days, station.language, station.txlocation, station.power });
            // ListInfo is the text of the first row.
            Assert.Equal("Shortwave Frequency List", list.Status.ListInfo);

            // A sheet whose headings are only Station and MHz is rejected as a list.
            Xlsx(path, new object[] { "Frequency list" }, new object[] { "Station", "MHz" });
            Assert.True(new ParseAoki(path).AokiList.Status.IsListError);
            // Plain text is not a zip package, so reading fails and ListError carries the message.
            File.WriteAllText(path, "not a spreadsheet");
            var broken = new ParseAoki(path).AokiList.Status;
            Assert.True(broken.IsListError);
            Assert.StartsWith("The AOKI list could not be read", broken.ListError);
        }

        [Fact]
        public void BandLabelNamesTheTunedBand()
        {
            var panel = Panel(out var control, 100000000, playing: false);
            Find<CheckBox>(panel, "scanButton").Checked = true;
            var label = Find<Label>(panel, "swBandLabel");
            // Worked: 9410 kHz falls in 31m and 7150 kHz in 41m; 8 MHz shows HF, 1 MHz MW, 200 kHz
            // LW, and 50 MHz gives "?m".
            var bands = new Dictionary<long, string>
            {
                { 9410000, "31m" }, { 7150000, "41m" }, { 14200000, "20m" }, { 8000000, "HF" }, { 1000000, "MW" }, { 200000, "LW" }, { 50000000, "?m" }
            };
            foreach (var band in bands)
            {
                // Each label check follows the retune with no message pump, so the label is set
                // during the frequency change.
                control.Frequency = band.Key;
                Assert.Equal(band.Value, label.Text);
            }
        }

        [Fact]
        public void ClockShowsUtcAndItsColourTheState()
        {
            var panel = Panel(out _, 9410000);
            var clock = Find<Label>(panel, "labelUTCTime");
            Assert.True(Until(() => clock.Text.EndsWith(" GMT"), 2));
            // The label shows hours and minutes only, so it trails the real time by up to a
            // minute; 1.1 minutes leaves room for the seconds between drawing and this check.
            var shown = DateTime.ParseExact(clock.Text.Replace(" GMT", ""), "HH:mm", CultureInfo.InvariantCulture).TimeOfDay;
            Assert.InRange((DateTime.UtcNow.TimeOfDay - shown).TotalMinutes, 0, 1.1);
            // Red while scanning is off; dark orange right after the scan is ticked; then the
            // normal text colour within the wait.
            Assert.Equal(Color.Red, clock.ForeColor);

            Find<CheckBox>(panel, "scanButton").Checked = true;
            Assert.Equal(Color.DarkOrange, clock.ForeColor);
            Assert.True(Until(() => clock.ForeColor == SystemColors.ControlText));
        }

        [Fact]
        public void StoppingTheRadioStopsTheLookups()
        {
            var panel = Panel(out var control, 9410000);
            var enable = Find<CheckBox>(panel, "scanButton");
            enable.Checked = true;
            Assert.True(Until(() => Stations(panel).Contains("BBC World Service")), Stations(panel));

            control.StopRadio();
            // Stopping the radio unticks the scan checkbox itself, and the clock goes back to red.
            Assert.False(enable.Checked);
            Assert.Equal(Color.Red, Find<Label>(panel, "labelUTCTime").ForeColor);
        }

        [Fact]
        public void ColoursFollowTheHostsDarkTheme()
        {
            // The form is made dark before the control reports a dark theme, which then switches
            // the panel's text and link colours.
            var panel = Panel(out var control, 9410000, back: Color.FromArgb(32, 32, 32));
            control.ThemeIsDark = true;
            Assert.Equal(Color.Gainsboro, Find<TextBox>(panel, "stationInfoTextBox").ForeColor);
            Assert.Equal(Color.YellowGreen, Find<LinkLabel>(panel, "gotoWebLinkLabel").LinkColor);

            // The host themes its panels light again.
            panel.BackColor = SystemColors.Control;
            control.ThemeIsDark = false;
            // Back on a light theme the text box returns to the system text colour.
            Assert.Equal(SystemColors.ControlText, Find<TextBox>(panel, "stationInfoTextBox").ForeColor);
        }

        /// <summary>
        /// Writes a one-sheet .xlsx: numbers as numbers, the rest as text.
        /// </summary>
        private static void Xlsx(string path, params object[][] rows)
        {
            // The spreadsheet namespace, the package relationships namespace, and the document
            // relationships namespace whose "/officeDocument" and "/worksheet" suffixes form the
            // relationship types.
            const string main = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
            const string rels = "http://schemas.openxmlformats.org/package/2006/relationships";
            const string doc = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
            var sheet = new StringBuilder("<worksheet xmlns=\"" + main + "\"><sheetData>");
            for (var r = 0; r < rows.Length; r++)
            {
                sheet.Append("<row r=\"" + (r + 1) + "\">");
                for (var c = 0; c < rows[r].Length; c++)
                {
                    // Column letters come from 'A' plus the index, enough for the nine columns
                    // these tests write.
                    var cell = (char)('A' + c) + (r + 1).ToString();
                    // Only int values become numeric <v> cells; everything else, zero-padded text
                    // included, becomes an inline string escaped with SecurityElement.Escape.
                    sheet.Append(rows[r][c] is int number
                        ? "<c r=\"" + cell + "\"><v>" + number + "</v></c>"
                        : "<c r=\"" + cell + "\" t=\"inlineStr\"><is><t>" + SecurityElement.Escape(rows[r][c].ToString()) + "</t></is></c>");
                }
                sheet.Append("</row>");
            }
            sheet.Append("</sheetData></worksheet>");
            File.Delete(path);
            using (var zip = new ZipArchive(File.Create(path), ZipArchiveMode.Create))
            {
                // In create mode ZipArchive allows one open entry at a time, so each entry's
                // stream is closed by the using before the next is created.
                void Part(string name, string xml)
                {
                    using (var writer = new StreamWriter(zip.CreateEntry(name).Open()))
                    {
                        writer.Write("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>" + xml);
                    }
                }
                // Content types first, then the package relationship to the workbook, the workbook
                // listing one sheet named List, the workbook's relationship to that sheet, and the
                // sheet data; each rId1 is local to its own relationships part.
                Part("[Content_Types].xml", "<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\">"
                    + "<Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/>"
                    + "<Default Extension=\"xml\" ContentType=\"application/xml\"/>"
                    + "<Override PartName=\"/xl/workbook.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml\"/>"
                    + "<Override PartName=\"/xl/worksheets/sheet1.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml\"/></Types>");
                Part("_rels/.rels", "<Relationships xmlns=\"" + rels + "\"><Relationship Id=\"rId1\" Type=\"" + doc + "/officeDocument\" Target=\"xl/workbook.xml\"/></Relationships>");
                Part("xl/workbook.xml", "<workbook xmlns=\"" + main + "\" xmlns:r=\"" + doc + "\"><sheets><sheet name=\"List\" sheetId=\"1\" r:id=\"rId1\"/></sheets></workbook>");
                Part("xl/_rels/workbook.xml.rels", "<Relationships xmlns=\"" + rels + "\"><Relationship Id=\"rId1\" Type=\"" + doc + "/worksheet\" Target=\"worksheets/sheet1.xml\"/></Relationships>");
                Part("xl/worksheets/sheet1.xml", sheet.ToString());
            }
        }
    }
}
