/*
 * Shows which short-wave stations are on air near the tuned frequency, in a docked SDR# panel,
 * while Enable is checked and the radio is playing. The stations come either from the
 * short-wave.info site or from a local AOKI spreadsheet parsed by ParseAoki. Host PropertyChanged
 * events drive the panel: a frequency or start change either restarts the 100 ms web timer, which
 * waits for the tuning to settle, posts a query and scrapes the returned HTML table, or calls
 * getStationInfo, which filters the local list by day and UTC time. Web results are cached per
 * rounded kHz in _frequencyList and expire by age, and choices are persisted through Utils
 * settings. The clock label's color shows state: red when disabled, dark orange while a lookup is
 * pending, the normal foreground once done.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SDRSharp.Common;
using System.ComponentModel;
using SDRSharp.Radio;
using System.Net;
using System.Timers;
using System.Drawing;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using System.Linq;
using SDRSharp.BasebandRecorder;

namespace SDRSharp.ShortWaveInfo
{
    /// <summary>
    /// The ISharpControl passed to the constructor is this control's only link to the radio: it is
    /// read for Frequency and IsPlaying and listened to through PropertyChanged. Two lookup paths
    /// share the text box and band label: the web path driven by _srTimer1 and the local AOKI path
    /// driven by localListRefreshTimer, with _useLocalFrequencyList choosing between them.
    /// </summary>
    [Description("Short-wave.info plugin")]
    [DesignTimeVisible(true)]
    [Category("SDRSharp")]
    public class MyPluginCollapsiblePanel : UserControl
    {
        /// <summary>
        /// Cache record for one web lookup, stored in _frequencyList under the rounded kHz
        /// frequency; an entry is created just before the HTTP request so later ticks at the same
        /// frequency reuse it instead of querying again.
        /// </summary>
        public class FrequencyEntry
        {
            /// <summary>
            /// Creation time in UTC; the expiry loop in timer1Proc compares it against now minus 2,
            /// 60 or 600 seconds depending on the cached text.
            /// </summary>
            public DateTime GmtTime { get; set; }
            public DateTime StationEndGmtTime { get; set; }
            /// <summary>
            /// Text shown in stationInfoTextBox for this frequency; it starts empty, becomes the
            /// unknown-station message or the formatted station list, and whether it contains
            /// "Station frequency" decides how long the entry lives.
            /// </summary>
            public String StationIDlist { get; set; }
        }

        private readonly ISharpControl _controlInterface;
        /// <summary>
        /// Web lookup timer; its interval, AutoReset, UI-thread SynchronizingObject and Elapsed
        /// handler are set in the Load handler, not here, so it has no handler until the control
        /// has loaded.
        /// </summary>
        private readonly System.Timers.Timer _srTimer1 = new System.Timers.Timer();
        /// <summary>
        /// Keys are kHz values already rounded to a multiple of 5, e.g. 9580.
        /// </summary>
        private Dictionary<int, FrequencyEntry> _frequencyList = new Dictionary<int, FrequencyEntry>(); //!< Temporary frequency list filled and cleared by the contents of stations on air
        private ParseAoki _parse;                    //!< Main parse class for local frequency data
        public SortableBindingList<ScheduleEntry> Schedules = new SortableBindingList<ScheduleEntry>();
        /// <summary>
        /// Last frequency handled by the web path; a tick whose rounded frequency equals it does
        /// nothing, and writing 0 forces the next tick to look again, which is how expiry, width
        /// changes and out-of-band tuning reset it.
        /// </summary>
        private long _oldFrequency;                  //!< Provides a delayed update for the on-air list.
        /// <summary>
        /// ±kHz window; the web path sends it as the porm form field, and the local path scans 2 ×
        /// width + 1 neighbouring kHz values with it.
        /// </summary>
        private int _searchWidthKHz;                 //!< Search width (+/-) for the on-air list
        private bool _useLocalFrequencyList;         //!< Use the loaded frequency list
        private string _aokiFilePath;                //!< Stores a valid path for the loaded AOKI file
        /// <summary>
        /// Counts 100 ms ticks while an uncached, changed frequency stays tuned; a query is sent
        /// only once it exceeds 19, about 2 seconds of steady tuning, and setting it to 50 skips
        /// that wait.
        /// </summary>
        private int _delayCounter;                   //!< Simple frequency delay counter
        /// <summary>
        /// Band code set by getCurrentFrequencyBand: the metre value for most bands, -1 above 30000
        /// kHz, 1 for other HF, 180 for medium wave, 1000 for long wave; the link label also builds
        /// its band URL from it.
        /// </summary>
        private int _currentFrequencyBand = -1;      //!< Current frequency band (EG: 19 = 19m)
        /// <summary>
        /// While true, localListRefreshTimer leaves the text box alone so the parser log stays
        /// visible; tuning or starting the radio clears it.
        /// </summary>
        private bool _showAokiLog;                   //!< Show log status window for the local AOKI loader
        /// <summary>
        /// Set when the host exposes a ThemeIsDark property; only then do changeColors and the
        /// layout part of uiTimer_Tick run.
        /// </summary>
        private bool _isTelerikSDRSharp = false;      //!< Improve appearance when using the Telerik SDR# dll's
        /// <summary>
        /// Also gates the local-list paths in the link label, tooltip and double-click handlers.
        /// </summary>
        private bool _seenExcelDll = true;           //!< Set to false if ExcelDataReader.dll is not found in the application folder
        private Color _foreColor = SystemColors.ControlText; //!< Foreground color
        private Color _backColor = SystemColors.Control;     //!< Backround color

        public int PreviousSelectedSchedule = 0;

        private string _startTheme;

        private IContainer components;
        private Panel panel1;
        private LinkLabel gotoWebLinkLabel;
        private Label labelUTCTime;
        private TextBox stationInfoTextBox;
        private Label label1;
        private NumericUpDown searchWidthNumericUpDown;
        private CheckBox scanButton;
        private System.Windows.Forms.Timer uiTimer;
        private Label telerikTestLabel;
        private Label scheduleShowLabel;
        private Label swBandLabel;
        private OpenFileDialog openFreqFileDialog;
        private System.Windows.Forms.Timer localListRefreshTimer;
        private System.Windows.Forms.Timer uiColourTimer;
        private ToolTip toolTip1;

        /// <summary>
        /// InitializeComponent must run first because the NumericUpDown and link label are used
        /// below. The handler is subscribed before the settings are read, so a ValueChanged raised
        /// by the width assignment already finds _controlInterface set. Any exception is reported
        /// in a message box and the rest of the setup is skipped, leaving the fields at their
        /// declared defaults.
        /// </summary>
        public MyPluginCollapsiblePanel(ISharpControl control)
        {
            try
            {
                this.InitializeComponent();

                _controlInterface = control;
                _controlInterface.PropertyChanged += new PropertyChangedEventHandler(_controlInterface_PropertyChanged);
  
                PropertyInfo propInfo;
                // Reflection probe: a host with a ThemeIsDark property is treated as the themed
                // variant; the property's value is not read here.
                propInfo = _controlInterface.GetType().GetProperty("ThemeIsDark");
                if (propInfo != null) _isTelerikSDRSharp = true;

                _startTheme = "";

                // The default width is 2 kHz. The NumericUpDown accepts 0 to 9, so the stored
                // value has to lie in that range for the assignment below to succeed; assigning a
                // value that differs from the current one raises ValueChanged, which saves it
                // back.
                _searchWidthKHz = Utils.GetIntSetting("SearchWidth", 2);
                searchWidthNumericUpDown.Value = _searchWidthKHz;

                // The local AOKI feature needs ExcelDataReader.dll, looked for first next to the
                // executable and then in its Plugins subfolder; the saved path and mode are
                // restored and checked only when one is found.
                String path = System.IO.Path.GetDirectoryName(Application.ExecutablePath);
                if (System.IO.File.Exists(Path.Combine(path, "ExcelDataReader.dll")) == true)
                {
                    _aokiFilePath = Utils.GetStringSetting("AokiFilePath", string.Empty);
                    _useLocalFrequencyList = Utils.GetBooleanSetting("UseLocalFrequencyList", false);
                    // Clears the saved path and mode if the file no longer exists, or loads the
                    // spreadsheet right away if local mode was saved as on.
                    checkFrequecyListExist();
                }
                else
                {
                    if (System.IO.File.Exists(Path.Combine(path, "Plugins", "ExcelDataReader.dll")) == true)
                    {
                        _aokiFilePath = Utils.GetStringSetting("AokiFilePath", string.Empty);
                        _useLocalFrequencyList = Utils.GetBooleanSetting("UseLocalFrequencyList", false);
                        checkFrequecyListExist();
                    }
                    else
                    {
                        // ExcelDataReader.dll not found in application folder!
                        _seenExcelDll = false;
                        // Without the library the plugin uses the web path, whatever was saved.
                        _aokiFilePath = String.Empty;
                        _useLocalFrequencyList = false;
                    }
                }
            }
            catch (Exception ex)
            {
                 MessageBox.Show(String.Format("ShortwaveInfo: An error occurred.  The error was: \n\r{0}", ex.Message + "\n\r" + ex.StackTrace.Trim()), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Stops the web timer, retrying while Enabled still reads true, with at most 101 Stop
        /// calls; the local refresh and UI timers are not touched here.
        /// </summary>
        public void Shutdown()
        {
            int count = 0;
            while (_srTimer1.Enabled == true)
            {
                _srTimer1.Stop();
                if (count == 100)
                {
                    return;
                }
                count++;
            }
        }

        // Main status button
        private void ScanButton_CheckedChanged(object sender, EventArgs e)
        {
            // Unchecking only stops the web timer and paints the clock red; localListRefreshTimer
            // keeps ticking, but its handler checks scanButton and does nothing.
            if (scanButton.Checked == false)
            {
                _srTimer1.Stop();
                labelUTCTime.ForeColor = Color.Red;
                return;
            }

            // Web mode: 50 is above the 19-tick threshold, so the first tick queries at once
            // instead of waiting for the settle delay.
            if (_useLocalFrequencyList == false)
            {
                _delayCounter = 50;
                _srTimer1.Start();
            }
            else
            {
                // Local mode: restart with a 500 ms interval so the list is read almost at once;
                // getStationInfo switches the interval to 5000 ms after that first run.
                localListRefreshTimer.Stop();
                localListRefreshTimer.Interval = 500;
                localListRefreshTimer.Start();
            }

            // Dark orange marks a lookup in progress; each path sets the clock back to _foreColor
            // when it finishes.
            labelUTCTime.ForeColor = Color.DarkOrange;
        }

        /// <summary>
        /// StartRadio and Frequency run the same sequence, and both refresh the band label
        /// afterwards whichever source is active; the band function's return value is ignored here.
        /// </summary>
        private void _controlInterface_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "ThemeIsDark":
                    changeColors();
                    return;

                case "StartRadio":
                    if (scanButton.Checked == false)
                    {
                        return;
                    }
                    // Any retune or start hides the AOKI log so station text can replace it.
                    _showAokiLog = false;
                    // With a local list and no load error the list is read immediately. Otherwise
                    // the web timer is restarted and the counter zeroed, so the query waits until
                    // the frequency has stayed put for 20 ticks.
                    if ((_useLocalFrequencyList == true) && (_parse.AokiList.Status.IsListError == false))
                    {
                        if (_parse != null)
                        {
                            getStationInfo();
                        }
                    }
                    else
                    {
                        if (_controlInterface.IsPlaying == true)
                        {
                            labelUTCTime.ForeColor = Color.DarkOrange;
                            _srTimer1.Stop();
                            _srTimer1.Start();
                            _delayCounter = 0;
                        }
                    }
                    // Hz to kHz by integer division, without the 5 kHz rounding of the lookup
                    // paths, e.g. 15,399,600 Hz gives 15399, which is the 19m band.
                    getCurrentFrequencyBand((int)(_controlInterface.Frequency / 1000));
                    return;

                case "StopRadio":
                    // Unchecking Enable here also raises CheckedChanged if it was checked, which
                    // turns the clock red.
                    scanButton.Checked = false;
                    _srTimer1.Stop();
                    return;

                case "Frequency":
                    if (scanButton.Checked == false)
                    {
                        return;
                    }
                    _showAokiLog = false;
                    if ((_useLocalFrequencyList == true) && (_parse.AokiList.Status.IsListError == false))
                    {
                        if (_parse != null)
                        {
                            getStationInfo();
                        }
                    }
                    else
                    {
                        if (_controlInterface.IsPlaying == true)
                        {
                            labelUTCTime.ForeColor = Color.DarkOrange;
                            _srTimer1.Stop();
                            _srTimer1.Start();
                            _delayCounter = 0;
                        }
                    }
                    getCurrentFrequencyBand((int)(_controlInterface.Frequency / 1000));
                    return;
            }
        }

        /// <summary>
        /// Maps a kHz frequency to a band code and label text, and returns true only for the
        /// broadcast bands listed first, the only ones the web lookup accepts. Broadcast ranges
        /// take precedence over overlapping amateur ones because the amateur checks run only when
        /// no broadcast band matched: 3900 gives 75, 7050 gives 40, 7150 gives 41. In the fallback
        /// block later checks overwrite earlier ones, so the catch-all 1 for up to 30000 kHz gets
        /// refined, and values up to 300, negatives included, end as 1000.
        /// </summary>
        private bool getCurrentFrequencyBand(int frequency)
        {
            bool shortwaveBand = false;
            _currentFrequencyBand = -1;

            // Shortwave broadcast bands
            // Band name [E] = Extra, [T] = Tropical

            // FREQ: 2300 - 2500 = 120 tropical
            if ((frequency >= 2300) && (frequency <= 2500)) { _currentFrequencyBand = 120; shortwaveBand = true; }
            // FREQ: 3200 - 3400 = 90 [E]
            if ((frequency >= 3200) && (frequency <= 3400)) { _currentFrequencyBand = 90; shortwaveBand = true; }
            // FREQ: 3900 - 4050 = 75 tropical
            if ((frequency >= 3900) && (frequency <= 4050)) { _currentFrequencyBand = 75; shortwaveBand = true; }
            // FREQ: 4700 - 5100 = 60 tropical
            if ((frequency >= 4700) && (frequency <= 5100)) { _currentFrequencyBand = 60; shortwaveBand = true; }
            // FREQ: 5800 - 6600 = 49
            if ((frequency >= 5800) && (frequency <= 6600)) { _currentFrequencyBand = 49; shortwaveBand = true; }
            // FREQ: 7100 - 7800 = 41 [E]
            if ((frequency >= 7100) && (frequency <= 7800)) { _currentFrequencyBand = 41; shortwaveBand = true; }
            // FREQ: 9200 - 10060 = 31
            if ((frequency >= 9200) && (frequency <= 10060)) { _currentFrequencyBand = 31; shortwaveBand = true; }
            // FREQ: 11500 - 12200 = 25
            if ((frequency >= 11500) && (frequency <= 12200)) { _currentFrequencyBand = 25; shortwaveBand = true; }
            // FREQ: 13500 - 13900 = 22
            if ((frequency >= 13500) && (frequency <= 13900)) { _currentFrequencyBand = 22; shortwaveBand = true; }
            // FREQ: 15000 - 15900 = 19
            if ((frequency >= 15000) && (frequency <= 15900)) { _currentFrequencyBand = 19; shortwaveBand = true; }
            // FREQ: 17400 - 17995 = 16
            if ((frequency >= 17400) && (frequency <= 17995)) { _currentFrequencyBand = 16; shortwaveBand = true; }
            // FREQ: 18800 - 19100 = 15 [E]
            if ((frequency >= 18800) && (frequency <= 19100)) { _currentFrequencyBand = 15; shortwaveBand = true; }
            // FREQ: 21450 - 21995 = 13
            if ((frequency >= 21450) && (frequency <= 21995)) { _currentFrequencyBand = 13; shortwaveBand = true; }
            // FREQ: 25500 - 26200 = 11
            if ((frequency >= 25500) && (frequency <= 26200)) { _currentFrequencyBand = 11; shortwaveBand = true; }

            // Active shortwave broadcast bands

            // FREQ: 20000 = 15
            if (frequency == 20000) { _currentFrequencyBand = 15; shortwaveBand = true; }

            // Amateur radio bands

            if ((_currentFrequencyBand == -1) && (shortwaveBand == false))
            {

                // HF broadcast bands below 30000kHz
                if (frequency <= 30000) _currentFrequencyBand = 1;

                // 10 meter amateur band
                // FREQ: 28000 - 29700 kHz 10 meter
                if ((frequency >= 28000) && (frequency <= 29700)) _currentFrequencyBand = 10;

                // 12 meter amateur band
                // FREQ: 24890 - 24990 kHz 12 meter
                if ((frequency >= 24890) && (frequency <= 24990)) _currentFrequencyBand = 12;

                // 15 meter amateur band
                // FREQ: 21000 - 21450 kHz 15 meter
                if ((frequency >= 21000) && (frequency <= 21450)) _currentFrequencyBand = 15;

                // 17 meter amateur band
                // FREQ: 18068 - 18168 kHz 17 meter
                if ((frequency >= 18068) && (frequency <= 18168)) _currentFrequencyBand = 17;

                // 20 meter amateur band
                // FREQ: 14000 - 14350 kHz 20 meter
                if ((frequency >= 14000) && (frequency <= 14350)) _currentFrequencyBand = 20;

                // 30 meter amateur band
                // FREQ: 10100 - 10150 kHz 30 meter
                if ((frequency >= 10100) && (frequency <= 10150)) _currentFrequencyBand = 30;

                // 40 meter amateur band
                // FREQ: 7000 - 7300 kHz 40 meter
                if ((frequency >= 7000) && (frequency <= 7300)) _currentFrequencyBand = 40;

                // 60 meter amateur band
                // FREQ: 5351 - 5367 kHz 60 meter
                if ((frequency >= 5351) && (frequency <= 5367)) _currentFrequencyBand = 60;

                // 80 meter amateur band
                // FREQ: 3500 - 3900 kHz 80 meter
                if ((frequency >= 3500) && (frequency <= 3900)) _currentFrequencyBand = 80;

                // 160 meter amateur band
                // FREQ: 1800 - 2000 kHz 160 meter
                if ((frequency >= 1800) && (frequency <= 2000)) _currentFrequencyBand = 160;

                // Medium wave broadcast band
                // FREQ: 530 - 1701 kHz
                if ((frequency >= 530) && (frequency <= 1701)) _currentFrequencyBand = 180;

                // Longwave broadcast band
                // FREQ: up to 300 kHz
                if (frequency <= 300) _currentFrequencyBand = 1000;

            }

            // Examples: 9580 gives 31 and "31m"; 14200 gives 20 and "20m" with false returned;
            // 1000 gives "MW"; 45000 stays -1 and shows "?m".
            switch (_currentFrequencyBand)
            {
                case -1:
                    swBandLabel.Text = "?m";
                    break;
                case 1:
                    swBandLabel.Text = "HF";
                    break;
                case 180:
                    swBandLabel.Text = "MW";
                    break;
                case 1000:
                    swBandLabel.Text = "LW";
                    break;
                default:
                    swBandLabel.Text = _currentFrequencyBand.ToString() + "m";
                    break;
            }

            return shortwaveBand;
        }

        /// <summary>
        /// Elapsed handler of _srTimer1, raised every 100 ms on the UI thread through
        /// SynchronizingObject, so the control updates and the blocking HTTP call below all run
        /// there. Each tick rounds the frequency, drops at most one expired cache entry, and stops
        /// if the frequency is out of band or already handled. It serves a cached frequency at once
        /// and otherwise waits out the settle delay, then posts the query and scrapes the reply.
        /// stageName tracks progress for the error text, and finally zeroes the counter on every
        /// path except the settle wait.
        /// </summary>
        private void timer1Proc(object sender, ElapsedEventArgs e)
        {
            String stageName = "TMR: start";
            // Incremented before any check; only the settle-wait return keeps the count, so it
            // grows only while an uncached frequency stays tuned.
            _delayCounter++;
            bool resetDelayCounter = true;
            try
            {
                // Radio stopped: nothing to look up; the clock goes back to the normal color and
                // finally resets the counter.
                if (_controlInterface.IsPlaying == false)
                {
                    labelUTCTime.ForeColor = _foreColor;
                    return;
                }

                stageName = "TMR: calc freq";
                int frequency;
                frequency = (int)(_controlInterface.Frequency / 1000);
                // kHz rounded to the nearest 5: 9,582,000 Hz gives 9582, then 1916.4, then 9580;
                // 9583 gives 1916.6 and 9585. An integer divided by 5.0 never ends in .5, so
                // Math.Round's midpoint rule never applies.
                frequency = (int)Math.Round(frequency / 5.0) * 5;
                if (frequency < 0) { return; }

                stageName = "TMR: is shortwave band";
                bool isFrequencyValid;
                isFrequencyValid = getCurrentFrequencyBand(frequency);

                stageName = "TMR: test expired temporary frequency list";
                // Cache expiry. Entries whose text has no "Station frequency" line, which covers
                // empty placeholders and unknown-station results, live 60 s, or only 2 s while the
                // text box shows a timeout message, so a timed-out query is retried soon; entries
                // with station data live 600 s.
                foreach (KeyValuePair<int, FrequencyEntry> entry in _frequencyList)
                {
                    DateTime tmpTime;
                    tmpTime = new DateTime();
                    if (entry.Value.StationIDlist.Contains("Station frequency") == false)
                    {
                        if (stationInfoTextBox.Text.Contains("The operation has timed out") == true)
                        {
                            tmpTime = DateTime.UtcNow.AddSeconds(-2);
                        }
                        else
                        {
                            tmpTime = DateTime.UtcNow.AddSeconds(-60);
                        }
                    }
                    else
                    {
                        tmpTime = DateTime.UtcNow.AddSeconds(-600);
                    }
                    if (tmpTime > entry.Value.GmtTime)
                    {
                        // The break follows the removal at once, so the enumerator is never
                        // advanced after the dictionary changed; as a result at most one entry
                        // expires per tick.
                        _frequencyList.Remove(entry.Key);
                        // Clears _oldFrequency if it equals the current frequency, whichever key
                        // expired, so the tuned frequency gets looked up again.
                        if (_oldFrequency == frequency)
                        {
                            _oldFrequency = 0;
                        }
                        break;
                    }
                }


                stageName = "TMR: test is shortwave band";
                // Out of band, the text box says so and _oldFrequency is cleared, so coming back
                // into a band counts as a new frequency.
                if (isFrequencyValid == false)
                {
                    stationInfoTextBox.Text = "Frequency not in shortwave band";
                    labelUTCTime.ForeColor = _foreColor;
                    _oldFrequency = 0;
                    return;
                }

                // Already handled: nothing changes on screen until the frequency moves, its cache
                // entry expires or the width changes.
                if (_oldFrequency == frequency)
                {
                    labelUTCTime.ForeColor = _foreColor;
                    return;
                }

                // Once the delay has passed, the frequency is marked handled before the lookup, so
                // a failing query is not repeated on each later tick; it becomes eligible again
                // when its placeholder expires.
                if (_delayCounter > 19)
                {
                    _oldFrequency = frequency;
                }

                stageName = "TMR: test exist frequency in list";
                // A cached frequency is shown at once without the delay; an uncached one returns
                // here, keeping the count, until the counter passes 19.
                if (_frequencyList.ContainsKey(frequency) == true)
                {
                    stageName += " - Yes";
                    stationInfoTextBox.Text = _frequencyList[frequency].StationIDlist;
                    labelUTCTime.ForeColor = _foreColor;
                    _oldFrequency = frequency;
                    return;
                }
                else
                {
                    if (_delayCounter < 20) { resetDelayCounter = false; return; }
                }

                stageName = "TMR: test exist frequency in list_2";
                // Both conditions always hold here because the cached case returned above; the
                // placeholder stamps the query time, so even a failed request waits for expiry
                // before being retried.
                if (_frequencyList.ContainsKey(frequency) == false)
                {
                    stageName += " - No";
                    if (_delayCounter > 19)
                    {
                        FrequencyEntry newEntry = new FrequencyEntry();
                        newEntry.GmtTime = DateTime.UtcNow;
                        newEntry.StationEndGmtTime = DateTime.UtcNow;
                        newEntry.StationIDlist = string.Empty;
                        _frequencyList.Add(frequency, newEntry);
                    }
                }

                stationInfoTextBox.Text = "Searching for " + frequency.ToString() + " kHz...";

                stageName = "TMR: create query string";
                // The base URL can be overridden through the ShortWaveInfoUrl setting. The body
                // carries freq (rounded kHz), porm (the ± width) and timbus=NOW, e.g.
                // "?&freq=9580&porm=2&timbus=NOW".
                string url = Utils.GetStringSetting("ShortWaveInfoUrl", "https://www.short-wave.info/index.php");
                string formData =
                  "?&freq=" + frequency.ToString() + "&porm=" + _searchWidthKHz.ToString() + "&timbus=NOW";

                stageName = "TMR: start query";
                // MyWebClient limits each request to 4 seconds. UploadString sends the body with
                // POST and returns the whole page as a string; a timeout or HTTP error throws and
                // lands in the catch below.
                using (var client = new MyWebClient())
                {
                    client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                    var html = client.UploadString(url, formData);

                    stageName = "TMR: Init test if any stations onair";
                    // No onair or jammed marker anywhere in the page: the result is cached as an
                    // unknown station, which expires after 60 s because it has no "Station
                    // frequency" text.
                    if ((html.Contains("class=\"onair\"") == false) && (html.Contains("class=\"jammed\"") == false))
                    {
                        stationInfoTextBox.Text = frequency.ToString() + " KHz is a unknown station";
                        if (_frequencyList.ContainsKey(frequency))
                        {
                            _frequencyList[frequency].StationIDlist = frequency.ToString() + " KHz is a unknown station";
                        }
                        labelUTCTime.ForeColor = _foreColor;
                        return;
                    }

                    stageName = "TMR: get station list";
                    int station_start, station_end, station_length;
                    // The result table body is cut out from the first row marker through
                    // "</tbody>", which is 8 characters long, hence the + 8. If either marker is
                    // missing the tick ends with the placeholder and the "Searching" text left in
                    // place.
                    station_start = html.IndexOf("<tbody><tr id=\"row0\"");
                    if (station_start < 0)
                    {
                        return;
                    }
                    station_end = html.IndexOf("</tbody>", station_start);
                    if (station_end < 0)
                    {
                        return;
                    }
                    station_length = (station_end + 8) - station_start;
                    string stationList = html.Substring(station_start, station_length);

                    stageName = "TMR: process station list";
                    bool loop = false;
                    stationInfoTextBox.Text = string.Empty;
                    int stations = 0;
                    String sbuilder = String.Empty;
                    // 7 is the length of "<tbody>", so the first row starts at the row0 tag; each
                    // later row is found by searching for the next "<tr id=\"row" after the
                    // previous row end.
                    station_start = 7;
                    do
                    {
                        stageName = "TMR: get row from station list";
                        // A row runs from its start through "</td></tr>", 10 characters, hence the
                        // + 10.
                        station_end = stationList.IndexOf("</td></tr>", station_start + 1);
                        if (station_end > 0)
                        {
                            station_length = (station_end - station_start) + 10;
                            String stationInfo = stationList.Substring(station_start, station_length);
                            stageName = "TMR: get working string";

                            // Only rows marked onair or jammed are formatted; other rows are
                            // passed over.
                            if ((stationInfo.IndexOf("class=\"onair\"") > 0) || (stationInfo.IndexOf("class=\"jammed\"") > 0))
                            {
                                // Station is onair for the current time
                                stageName = stageName + ": jammed element";
                                string isJammed = String.Empty;
                                if (stationInfo.IndexOf("class=\"jammed\"") > 0)
                                {
                                    // Station(s) are jammed
                                    isJammed = " - Jammed: Yes" + Environment.NewLine;
                                }

                                stageName = stageName + ": frequency element";
                                // Each field is pulled the same way: find a link marker, skip to
                                // the text after the next '">', and cut up to a terminator. The
                                // frequency text ends at "&#"; a value that does not parse as an
                                // integer adds no station block for the row.
                                int index1 = stationInfo.IndexOf("index.php?freq=");
                                if (index1 > 0)
                                {
                                    int stationItem = 0;
                                    string isStartStop = string.Empty;
                                    string isTxSite = string.Empty;
                                    string isFrequency = string.Empty;
                                    // Blank line between station blocks, added before the row's
                                    // fields are parsed.
                                    if (stations > 0)
                                    {
                                        sbuilder = sbuilder + Environment.NewLine;
                                    }
                                    stageName = stageName + " extraction";
                                    string itemString = stationInfo.Substring(index1 + ("index.php?freq=").Length, stationInfo.Length - index1 - ("index.php?freq=").Length);
                                    int index2 = itemString.IndexOf("\">");
                                    string itemString2 = itemString.Substring(index2 + 2, itemString.Length - index2 - 2);
                                    int index3 = itemString2.IndexOf("&#");
                                    string frequency_value = itemString2.Substring(0, index3);
                                    if (frequency_value != string.Empty)
                                    {
                                        isFrequency = " - Station frequency: " + frequency_value + " KHz" + Environment.NewLine;
                                    }

                                    stageName = stageName + " isFreqValid";
                                    int parsedFrequencyValue;
                                    bool isFreqValid = Int32.TryParse(frequency_value, out parsedFrequencyValue);
                                    if (isFreqValid == true)
                                    {
                                        stageName = stageName + ": stationid element";
                                        // stationItem is 0 here, so the search covers the whole
                                        // row. The station name ends at the next '<', and the
                                        // start and stop times are the 5 characters after each of
                                        // the next two "<td>" tags that follow the name.
                                        index1 = stationInfo.IndexOf("index.php?station=", stationItem);
                                        if (index1 > 0)
                                        {
                                            stageName = stageName + " extraction";
                                            itemString = stationInfo.Substring(index1 + ("index.php?station=").Length, stationInfo.Length - index1 - ("index.php?station=").Length);
                                            index2 = itemString.IndexOf("\">");
                                            itemString2 = itemString.Substring(index2 + 2, itemString.Length - index2 - 2);
                                            int index4 = itemString2.IndexOf("<");
                                            string stationID_value = itemString2.Substring(0, index4);
                                            stageName = stageName + " extract start-stop";
                                            int index5 = itemString2.IndexOf("<td>");
                                            String utcStart = itemString2.Substring(index5 + 4, 5);
                                            int index6 = itemString2.IndexOf("<td>", index5 + 1);
                                            String utcEnd = itemString2.Substring(index6 + 4, 5);
                                            isStartStop = " - Start: " + utcStart + " - Stop: " + utcEnd + " GMT" + Environment.NewLine;

                                            stageName = stageName + ": txsite element";
                                            // The transmitter site is optional; when absent
                                            // isTxSite stays empty and no site line is written.
                                            int index8 = itemString2.IndexOf("index.php?txsite=");
                                            string txSites = string.Empty;
                                            if (index8 > 0)
                                            {
                                                stageName = stageName + " extraction";
                                                itemString = itemString2.Substring(index8 + ("index.php?txsite=").Length, itemString2.Length - index8 - ("index.php?txsite=").Length);
                                                int index13 = itemString.IndexOf("\">");
                                                string itemString5 = itemString.Substring(index13 + 2, itemString.Length - index13 - 2);
                                                int index10 = itemString5.IndexOf("<");
                                                txSites = itemString5.Substring(0, index10);
                                            }
                                            if (txSites != string.Empty)
                                            {
                                                isTxSite = " - TX site: " + ((txSites == string.Empty) ? "Unknown" + Environment.NewLine : txSites + Environment.NewLine);
                                            }

                                            stageName = stageName + ": language element";
                                            string language = string.Empty;
                                            string itemString4 = string.Empty;
                                            string power = string.Empty;
                                            int index9 = 0;
                                            int index_loop = 0;
                                            index1 = 1;
                                            // Collects every language link after the station name,
                                            // one line each, and stops at the first search that
                                            // finds none; index1 starts at 1, so the first search
                                            // begins at position 2. itemString4 keeps the text
                                            // after the last language name, which the power lookup
                                            // reads next.
                                            while (index1 > 0)
                                            {
                                                index1 = itemString2.IndexOf("index.php?language=", index1 + 1);
                                                if ((index1 < 0) && (index_loop == 0))
                                                {
                                                    break;
                                                }
                                                stageName = stageName + " extraction";
                                                itemString = itemString2.Substring(index1 + ("index.php?language=").Length, itemString2.Length - index1 - ("index.php?language=").Length);
                                                int index11 = itemString.IndexOf("\">");
                                                itemString4 = itemString.Substring(index11 + 2, itemString.Length - index11 - 2);
                                                index9 = itemString4.IndexOf("<");
                                                string itemString3 = itemString4.Substring(0, index9);
                                                language = language + " - Language: " + itemString3 + Environment.NewLine;
                                            }
                                            // The power value starts 13 characters past the '<'
                                            // ending the last language name and runs to the next
                                            // "</td><td>"; text that parses as a number is shown
                                            // in kilowatts, anything else as ERR.
                                            int indexPower = itemString4.IndexOf("</td><td>", index9 + 13);
                                            power = itemString4.Substring(index9 + 13, indexPower - (index9 + 13));
                                            String powerInfo = String.Empty;
                                            if (double.TryParse(power, out double val))
                                            {
                                                powerInfo = " - Power: " + ((power == string.Empty) ? "Unknown" + Environment.NewLine : power + " Kilowatts" + Environment.NewLine);
                                            }
                                            else
                                            {
                                                powerInfo = " - Power: ERR" + Environment.NewLine;
                                            }
                                            // Build text string
                                            stageName = stageName + ": build string for UI";
                                            // One block per station: name, optional jammed line,
                                            // frequency, start and stop, languages, site and
                                            // power.
                                            sbuilder = sbuilder + stationID_value.ToString() + Environment.NewLine
                                                + isJammed + isFrequency
                                                + isStartStop + language + isTxSite + powerInfo;
                                            stationItem = index1 + 1;
                                            stations++;
                                        }
                                    }
                                }
                            }
                        }

                        // The next row is searched from the end of this one; when there is none
                        // the loop ends.
                        station_start = stationList.IndexOf("<tr id=\"row", station_end);
                        if (station_start < 0)
                        {
                            loop = false;
                        }
                        else
                        {
                            loop = true;
                        }
                    } while (loop == true);

                    stageName = "TMR: UI output";
                    // Replaces the "Searching" text and the placeholder text; the cache entry gets
                    // the 600 s lifetime when at least one station block was built.
                    stationInfoTextBox.Text = sbuilder;

                    stageName = "TMR: Temp list output";
                    if (_frequencyList.ContainsKey(frequency))
                    {
                        _frequencyList[frequency].StationIDlist = sbuilder;
                    }

                    labelUTCTime.ForeColor = _foreColor;
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a timeout from the web client, is shown with the stage
                // reached, and the clock stays dark orange. A timeout message here cuts the
                // placeholder's lifetime to 2 s in the expiry loop.
                stationInfoTextBox.Text = "Error: " + stageName + Environment.NewLine + Environment.NewLine + ex.Message;
            }
            finally
            {
                if (resetDelayCounter)
                {
                    _delayCounter = 0;
                }
            }
        }

        /// <summary>
        /// Local-list lookup for the tuned frequency, called from the Frequency and StartRadio
        /// events and from localListRefreshTimer. The refresh timer is stopped and restarted around
        /// the work, so the next refresh comes a full interval after this lookup. The 500 ms first
        /// interval set by the Enable button becomes 5000 ms after its first run.
        /// </summary>
        private void getStationInfo()
        {            
            if (_parse.AokiList.StationList.Count == 0)
            {
                stationInfoTextBox.Text = "The AOKI list has no entries";
                return;
            }
            localListRefreshTimer.Stop();
            if (localListRefreshTimer.Interval == 500)
            {
                localListRefreshTimer.Interval = 5000;
            }
            int frequency = (int)(_controlInterface.Frequency / 1000);
            // Same 5 kHz rounding as the web path, so the scan window is centred on a multiple of
            // 5.
            frequency = (int)Math.Round(frequency / 5.0) * 5;
            getCurrentFrequencyBand(frequency);
            stationInfoTextBox.Text = GetStationsOnAir(Convert.ToInt32(frequency));
            labelUTCTime.ForeColor = _foreColor;
            localListRefreshTimer.Start();
        }

        /// <summary>
        /// Builds the on-air text from the AOKI list for each kHz value in frequency ±
        /// _searchWidthKHz, e.g. 9578 to 9582 for 9580 with width 2. A station is listed when its
        /// days include today and the current UTC time lies strictly between its start and end,
        /// both four-digit HHMM strings. Returns the unknown-station message when nothing matched.
        /// </summary>
        public string GetStationsOnAir(int frequency)
        {
            string text = "";
            int freqValue = frequency - _searchWidthKHz;
            for (int f = 0; f < ((_searchWidthKHz * 2) + 1); f++)
            {
                if (_parse.AokiList.StationList.ContainsKey(freqValue) == true)
                {
                    // Day numbers run 1 to 7 from Sunday (DayOfWeek 0) to Saturday; bit is the
                    // previous day, wrapping Sunday (1) to Saturday (7). The day comes from
                    // DateTime.Now, while the time-of-day test below uses DateTime.UtcNow.
                    int d = (int)DateTime.Now.DayOfWeek + 1;
                    int bit = ((d - 1) == 0) ? 7 : (d - 1);
                    foreach (StationEntry item in _parse.AokiList.StationList[freqValue].Stations)
                    {
                        // HHMM strings as numbers, e.g. "2330" is 2330 and "0130" is 130, so e < s
                        // means the slot crosses midnight.
                        int s = Convert.ToInt16(item.utcstart);
                        int e = Convert.ToInt16(item.utcend);
                        String tmpStart = String.Empty;
                        String tmpStop = String.Empty;

                        // Crossing midnight: if yesterday is in days, only the part after
                        // midnight, 00:00 to the end, is tested; otherwise, if today is, the part
                        // from the start to 24:00. When both days are listed only the
                        // after-midnight part is checked. Example on a Tuesday (d 3, bit 2) with
                        // "2300" to "0100": days containing "2" gives 00:00 to 01:00.
                        if (e < s)
                        {
                            // Test transition midnight
                            if (item.days.Contains(bit.ToString()) == true)
                            {
                                // Yesterday block 
                                tmpStart = "00:00";
                                tmpStop = item.utcend.Substring(0, 2) + ":" + item.utcend.Substring(2);
                            }
                            else
                            {
                                // days is matched as a substring, so the digit anywhere in the
                                // string counts.
                                if (item.days.Contains(d.ToString()) == true)
                                {
                                    // Today block
                                    tmpStart = item.utcstart.Substring(0, 2) + ":" + item.utcstart.Substring(2);
                                    tmpStop = "24:00";
                                }
                                else
                                {
                                    // Skip block
                                    continue;
                                }
                            }
                        }
                        else
                        {
                            if (e > s)
                            {
                                if (item.days.Contains(d.ToString()) == true)
                                {
                                    // Today block
                                    tmpStart = item.utcstart.Substring(0, 2) + ":" + item.utcstart.Substring(2);
                                    tmpStop = item.utcend.Substring(0, 2) + ":" + item.utcend.Substring(2);
                                }
                                else
                                {
                                    // Skip block
                                    continue;
                                }
                            }
                            else
                            {
                                // Equal start and end are skipped.
                                if (e == s)
                                {
                                    continue;
                                }
                            }
                        }
                        
                        // Times are parsed as times of day and only TimeOfDay is compared. Both
                        // comparisons are strict, and 24:00, which DateTime.Parse rejects, becomes
                        // 23:59, so the last minute before midnight never falls inside a window.
                        DateTime starttransmission = DateTime.Parse(tmpStart);
                        DateTime endtransmission = ((tmpStop == "24:00") ? DateTime.Parse("23:59") : DateTime.Parse(tmpStop));
                        DateTime dTimeNow = DateTime.UtcNow;
                        if ((dTimeNow.TimeOfDay > starttransmission.TimeOfDay) && (dTimeNow.TimeOfDay < endtransmission.TimeOfDay))
                        {
                            if (text.Length != 0)
                            {
                                text += Environment.NewLine;
                            }

                            // The display shows the list's own start and end, not the 00:00 or
                            // 24:00 bounds used for the test.
                            tmpStart = item.utcstart.Substring(0, 2) + ":" + item.utcstart.Substring(2);
                            tmpStop = item.utcend.Substring(0, 2) + ":" + item.utcend.Substring(2);
                            string isJammed = string.Empty;
                            // A "*" in this column marks the entry as jammed.
                            if (item.amstereojammedoffair == "*")
                            {
                                // Station(s) are jammed
                                isJammed = " - Jammed: Yes" + Environment.NewLine;
                            }

                            string language = string.Empty;
                            // Languages separated by '/' get one line each; an empty part shows
                            // Unknown.
                            string[] list = item.language.Split('/');
                            for (int a = 0; a < list.Length; a++)
                            {
                                language += " - Language: " + ((list[a] != string.Empty) ? list[a] : "Unknown") + Environment.NewLine;
                            }

                            // The frequency shown is the scanned kHz value that matched, not the
                            // rounded tuning frequency.
                            text = text + item.stationid + Environment.NewLine
                                    + isJammed + " - Station frequency: " + freqValue + " KHz" + Environment.NewLine
                                       + " - Start: " + tmpStart + " - End: " + tmpStop + " GMT" + Environment.NewLine + language
                                            + " - TX site: " + ((item.txlocation == string.Empty) ? "Unknown" + Environment.NewLine : item.txlocation + Environment.NewLine)
                                                + " - Power: " + ((item.power == string.Empty) ? "Unknown" + Environment.NewLine : item.power + " Kilowatts" + Environment.NewLine);

                        }
                    }
                }
                freqValue++;
            }
            if (text == String.Empty)
            {
                text = frequency.ToString() + " KHz is a unknown station";
            }
            return text;
        }

        /// <summary>
        /// Replaces _parse with a fresh parse of _aokiFilePath, stopping the web timer first
        /// because the local path takes over. On a parse error the message is shown, and local mode
        /// and the path are dropped in memory; no setting is saved here. If Enable is checked, the
        /// web path then resumes with an immediate query.
        /// </summary>
        private void loadLocalFrequencyList()
        {
            _srTimer1.Stop();
            _parse = new ParseAoki(_aokiFilePath);
            if (_parse.AokiList.Status.IsListError == true)
            {
                MessageBox.Show(_parse.AokiList.Status.ListError);
                _useLocalFrequencyList = false;
                _aokiFilePath = String.Empty;
                gotoWebLinkLabel.Text = "Short-wave.info";
                stationInfoTextBox.Text = "The AOKI list is not valid";
                if (scanButton.Checked == true)
                {
                    _delayCounter = 50;
                    _srTimer1.Start();
                }
                return;
            }
            if (_parse.AokiList.StationList.Count == 0)
            {
                stationInfoTextBox.Text = "The AOKI list has no entries";
            }
        }

        /// <summary>
        /// Startup check: a saved path whose file is gone switches to the web source; an existing
        /// file is loaded only when local mode was saved as on.
        /// </summary>
        private void checkFrequecyListExist()
        {
            if (File.Exists(_aokiFilePath) == false)
            {
                _aokiFilePath = String.Empty;
                _useLocalFrequencyList = false;
                gotoWebLinkLabel.Text = "Short-wave.info";
            }
            else
            {
                if (_useLocalFrequencyList == true)
                {
                    gotoWebLinkLabel.Text = "AOKI List";
                    loadLocalFrequencyList();
                }
            }
        }

        /// <summary>
        /// Lets the user pick an .xlsx list, only in local mode, with a new dialog made on each
        /// call rather than the designer's openFreqFileDialog field. It starts in the current
        /// list's folder or the program folder. Cancelling with no valid path falls back to the web
        /// source; picking the file already set keeps the current parse without reloading it.
        /// </summary>
        private void setFrequencyList()
        {
            if (_useLocalFrequencyList == true)
            {
                OpenFileDialog openFreqFileDialog = new OpenFileDialog();
                openFreqFileDialog.Filter = "Excel Files (.xlsx)|*.xlsx";
                if (_aokiFilePath == String.Empty)
                {
                    openFreqFileDialog.InitialDirectory = System.IO.Path.GetDirectoryName(Application.ExecutablePath);
                }
                else
                {
                    if (File.Exists(_aokiFilePath) == true)
                    {
                        openFreqFileDialog.InitialDirectory = System.IO.Path.GetDirectoryName(_aokiFilePath);
                    }
                    else
                    {
                        // A stale path is cleared, so a cancel below counts as having no list.
                        _aokiFilePath = String.Empty;
                        openFreqFileDialog.InitialDirectory = System.IO.Path.GetDirectoryName(Application.ExecutablePath);
                    }
                }
                if (openFreqFileDialog.ShowDialog() != DialogResult.OK)
                {
                    if (_aokiFilePath == String.Empty)
                    {
                        gotoWebLinkLabel.Text = "Short-wave.info";
                        _useLocalFrequencyList = false;
                        _srTimer1.Stop();
                        if (scanButton.Checked == true)
                        {
                            _delayCounter = 50;
                            _srTimer1.Start();
                        }
                    }
                    return;
                }
                gotoWebLinkLabel.Text = "AOKI List";
                if (_aokiFilePath != openFreqFileDialog.FileName)
                {
                    _aokiFilePath = openFreqFileDialog.FileName;
                    Utils.SaveSetting("AokiFilePath", _aokiFilePath);
                    loadLocalFrequencyList();
                }
                _srTimer1.Stop();
            }
        }

        /// <summary>
        /// Adjusts colors to the host theme, only for the themed host and only when the control is
        /// visible with a nonzero size, since the background is read by rendering the control. A
        /// background with brightness under 0.5 counts as dark: text becomes Gainsboro, the link
        /// YellowGreen and the sampled color is kept as background. Otherwise system control colors
        /// are restored. stage records the step reached for the error message.
        /// </summary>
        private void changeColors()
        {
            if (_isTelerikSDRSharp == false) return;
            int stage = 0;
            if ((ParentForm == null) || (!ParentForm.Visible) || (!this.Visible) || (Width == 0) || (Height == 0)) { return; }
            try
            {
                stage = 1;
                Color bgColor = getBgColor(0, 0);
                stage = 2;
                if (bgColor.GetBrightness() < 0.5)
                {
                    _foreColor = Color.Gainsboro;
                    gotoWebLinkLabel.LinkColor = Color.YellowGreen;
                    _backColor = bgColor;
                }
                else
                {
                    _foreColor = SystemColors.ControlText;
                    gotoWebLinkLabel.LinkColor = Color.Blue;
                    _backColor = SystemColors.Control;
                }
                gotoWebLinkLabel.BackColor = _backColor;

                stage = 3;
                BackColor = _backColor;
                panel1.BackColor = _backColor;

                scanButton.ForeColor = _foreColor;
                scanButton.BackColor = _backColor;

                labelUTCTime.BackColor = _backColor;

                swBandLabel.ForeColor = _foreColor;
                swBandLabel.BackColor = _backColor;

                searchWidthNumericUpDown.ForeColor = _foreColor;
                searchWidthNumericUpDown.BackColor = _backColor;
                label1.ForeColor = _foreColor;
                label1.BackColor = _backColor;

                stationInfoTextBox.ForeColor = _foreColor;
                stationInfoTextBox.BackColor = _backColor;
                // Fits the text box to the panel, leaving 25 px below and 5 px on the right.
                stationInfoTextBox.Height = (panel1.Height - stationInfoTextBox.Top) - 25;
                stationInfoTextBox.Width = panel1.Width - stationInfoTextBox.Left - 5;
            }
            catch (Exception e)
            {
                MessageBox.Show("ShortwaveInfo: Looks like there is a problem figuring out the plug-in colors [" + stage + "]\n\n " + e.Message, "ALERT", MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// Reads one pixel of the control's own rendering: DrawToBitmap draws into a 1×1 bitmap,
        /// and for (0, 0), the only call, that pixel is the top-left corner. A control too small to
        /// contain the point gives Black, which changeColors then treats as dark.
        /// </summary>
        private Color getBgColor(int x, int y)
        {
            int dim = 1;
            if ((Width < x + dim) || (Height < y + dim)) { return Color.Black; }
            var bmp = new Bitmap(dim, dim);

            DrawToBitmap(bmp, new Rectangle(x, y, dim, dim));
            return bmp.GetPixel(0, 0);
        }

        /// <summary>
        /// WebClient whose requests time out after 4 seconds; the resulting exception message is
        /// what timer1Proc's catch shows.
        /// </summary>
        private class MyWebClient : WebClient
        {
            protected override WebRequest GetWebRequest(Uri uri)
            {
                WebRequest w = base.GetWebRequest(uri);
                w.Timeout = 4 * 1000;  // milliseconds
                return w;
            }
        }

        /// <summary>
        /// While the radio plays and Enable is checked, the cache entry for the current rounded
        /// frequency is dropped and _oldFrequency cleared, so the next web tick queries again with
        /// the new width. Other cached frequencies keep results made with the old width until they
        /// expire, and the local path uses the new width at its next refresh. The width is stored
        /// and saved, except for a negative frequency, where it is stored without saving.
        /// </summary>
        private void searchWidthNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if ((_controlInterface.IsPlaying == true) && (scanButton.Checked == true))
            {
                _oldFrequency = 0;
                int frequency = (int)(_controlInterface.Frequency / 1000);
                frequency = (int)Math.Round(frequency / 5.0) * 5;
                if (frequency < 0)
                {
                    _searchWidthKHz = (int)searchWidthNumericUpDown.Value;
                    return;
                }

                // The break follows the removal, so the enumeration is not resumed after the
                // dictionary changed.
                foreach (KeyValuePair<int, FrequencyEntry> entry in _frequencyList)
                {
                    if (entry.Key == frequency)
                    {
                        _frequencyList.Remove(entry.Key);
                        _oldFrequency = 0;
                        break;
                    }
                }
                labelUTCTime.ForeColor = Color.DarkOrange;
            }
            _searchWidthKHz = (int)searchWidthNumericUpDown.Value;
            Utils.SaveSetting("SearchWidth", _searchWidthKHz);
        }

        /// <summary>
        /// A right click toggles the data source and saves the choice; switching to local loads the
        /// saved list or asks for one. A left click in local mode opens the file picker. Otherwise
        /// it opens short-wave.info, going to the band page when Enable is checked and the band
        /// code is neither -1 nor 1, e.g. band=31m for 9580 kHz.
        /// </summary>
        private void gotoWebLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                if (_seenExcelDll == false)
                {
                    MessageBox.Show(String.Format("'ExcelDataReader.dll' file has not been installed\n\nThe local AOKI list feature is disabled"));
                    return;
                }

                if (_useLocalFrequencyList == true)
                {
                    _useLocalFrequencyList = false;
                    gotoWebLinkLabel.Text = "Short-wave.info";
                    _srTimer1.Stop();
                    if (scanButton.Checked == true)
                    {
                        _delayCounter = 50;
                        _srTimer1.Start();
                    }
                }
                else
                {
                    _useLocalFrequencyList = true;
                    if (File.Exists(_aokiFilePath) == false)
                    {
                        setFrequencyList();
                    }
                    else
                    {
                        gotoWebLinkLabel.Text = "AOKI list";
                        loadLocalFrequencyList();
                    }
                }
                // Saved after either branch, so if the load just failed and reset the flag, false
                // is what gets stored.
                Utils.SaveSetting("UseLocalFrequencyList", _useLocalFrequencyList);
                labelUTCTime.ForeColor = Color.DarkOrange;
                return;
            }
            if (e.Button == MouseButtons.Left)
            {
                if ((_useLocalFrequencyList == true) && (_seenExcelDll == true))
                {
                    setFrequencyList();
                    labelUTCTime.ForeColor = Color.DarkOrange;
                    return;
                }
                try
                {
                    if (scanButton.Checked == false)
                    {
                        e.Link.LinkData = "https://Short-wave.info";
                    }
                    else
                    {
                        if ((_currentFrequencyBand != -1) && (_currentFrequencyBand != 1))
                        {
                            e.Link.LinkData = "https://www.short-wave.info/index.php?&band=" + _currentFrequencyBand + "m" + "&timbus=NOW";
                        }
                        else
                        {
                            e.Link.LinkData = "https://Short-wave.info";
                        }
                    }
                    // The URL string is handed to Process.Start to open it.
                    System.Diagnostics.Process.Start(e.Link.LinkData as string);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Error: WebLink -" + Environment.NewLine + Environment.NewLine + ex.Message);
                }
            }
        }

        /// <summary>
        /// Runs every 500 ms to update the UTC clock. In the themed host it stretches the panel to
        /// the parent's height less 3 px and anchors the text box on all sides; a text box still at
        /// its designer height of 90 is sized to the panel once. Scrollbars appear only when the
        /// text has more lines than fit: a 90 px box with an 11 px measured line fits 90 / 12 = 7
        /// lines, so an eighth line shows them.
        /// </summary>
        private void uiTimer_Tick(object sender, EventArgs e)
        {
            labelUTCTime.Text = DateTime.UtcNow.ToString("HH:mm") + " GMT";

            if ((Parent != null) && (_isTelerikSDRSharp == true) && (panel1.Visible == true))
            {
                if (panel1.Height != (this.Parent.Height - panel1.Top - 3)) panel1.Height = (this.Parent.Height - panel1.Top - 3);
                if (stationInfoTextBox.Height == 90)
                    stationInfoTextBox.Height = (panel1.Height - stationInfoTextBox.Top) - 5;
                if (stationInfoTextBox.Anchor != (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right))
                    stationInfoTextBox.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            }

            int lineCount = stationInfoTextBox.Lines.Count();
            Font font = stationInfoTextBox.Font;
            SizeF size = Graphics.FromImage(new Bitmap(1, 1)).MeasureString("Hello", font);
            int height = stationInfoTextBox.Height;
            int lineHeight = (int)size.Height;
            int lines = height / (lineHeight + 1);

            if (lineCount > lines)
            {
                stationInfoTextBox.ScrollBars = ScrollBars.Both;
            }
            else
            {
                stationInfoTextBox.ScrollBars = ScrollBars.None;
            }
        }

        private void scheduleShowLabel_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Local refresh every 5000 ms once running, so the on-air list follows the schedule as
        /// time passes without retuning. It does nothing before a list exists, while the parser log
        /// is shown, with Enable off, in web mode or after a list error.
        /// </summary>
        private void localListRefreshTimer_Tick(object sender, EventArgs e)
        {
            if (_parse == null)
            {
                return;
            }
            if (_showAokiLog == true)
            {
                return;
            }
            if ((scanButton.Checked == true) && (_useLocalFrequencyList == true) && (_parse.AokiList.Status.IsListError == false))
            {
                getStationInfo();
            }
        }

        private void uiColourTimer_Tick(object sender, EventArgs e)
        {
            uiColourTimer.Enabled = false;
        }

        /// <summary>
        /// Finishes the web timer setup: SynchronizingObject raises Elapsed on the UI thread, ticks
        /// come every 100 ms with AutoReset, and the counter is set to 50 so the first tick after
        /// Enable queries at once.
        /// </summary>
        private void MyPluginCollapsiblePanel_Load(object sender, EventArgs e)
        {
            changeColors();

            try
            {
                _srTimer1.SynchronizingObject = this;
                _srTimer1.Interval = 100;
                _srTimer1.AutoReset = true;
                _srTimer1.Elapsed += new ElapsedEventHandler(timer1Proc);
                _delayCounter = 50;
            }
            catch (Exception ex)
            {
                MessageBox.Show(String.Format("ShortwaveInfo: An error occurred.  The error was: \n\r{0}", ex.Message + "\n\r" + ex.StackTrace.Trim()), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Visibility changes re-sample the theme, since changeColors does nothing while the
        /// control is hidden.
        /// </summary>
        private void MyPluginCollapsiblePanel_VisibleChanged(object sender, EventArgs e)
        {
            changeColors();           
        }

        /// <summary>
        /// In local mode the tooltip shows the list's info text and loaded station count, but only
        /// when that info contains the "Shortwave Frequency List" header; otherwise it is cleared.
        /// </summary>
        private void gotoWebLinkLabel_MouseEnter(object sender, EventArgs e)
        {
            if ((_useLocalFrequencyList == true) && (_seenExcelDll == true))
            {
                string text = _parse.AokiList.Status.ListInfo + Environment.NewLine
                    + "Number of loaded stations: " + _parse.AokiList.Status.StationCount;
                if (text.Contains("Shortwave Frequency List"))
                {
                    toolTip1.SetToolTip(gotoWebLinkLabel, text);
                    return;
                }
                toolTip1.SetToolTip(gotoWebLinkLabel, string.Empty);
            }
        }

        private void gotoWebLinkLabel_MouseLeave(object sender, EventArgs e)
        {            
            toolTip1.SetToolTip(gotoWebLinkLabel, string.Empty);
        }

        /// <summary>
        /// A left double-click in local mode toggles between the station text and the parser log.
        /// Hiding the log leaves a placeholder until the next refresh tick or retune rewrites the
        /// text; in web mode the flag is simply kept false.
        /// </summary>
        private void stationInfoTextBox_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if ((_useLocalFrequencyList == true) && (_seenExcelDll == true))
                {
                    _showAokiLog = (_showAokiLog == false);
                    if (_showAokiLog == false)
                    {
                        stationInfoTextBox.Text = "Wait for TMR to update...";
                        labelUTCTime.ForeColor = Color.DarkOrange;
                        return;
                    }
                    stationInfoTextBox.Text = _parse.AokiList.Status.Log;
                    return;
                }
                else
                {
                    _showAokiLog = false;
                }
            }
        }

        /// <summary>
        /// components owns the forms timers and the tooltip, so disposing it stops and releases
        /// them along with the control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: places the controls in panel1, limits the search width to 0 to 9 kHz
        /// with a default of 2, starts uiTimer at 500 ms and localListRefreshTimer at 5000 ms right
        /// away, and attaches the control event handlers. The text box height of 90 set here is the
        /// value uiTimer_Tick checks before resizing it once.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.panel1 = new Panel();
            this.swBandLabel = new Label();
            this.scheduleShowLabel = new Label();
            this.telerikTestLabel = new Label();
            this.gotoWebLinkLabel = new LinkLabel();
            this.labelUTCTime = new Label();
            this.stationInfoTextBox = new TextBox();
            this.label1 = new Label();
            this.searchWidthNumericUpDown = new NumericUpDown();
            this.scanButton = new CheckBox();
            this.uiTimer = new System.Windows.Forms.Timer(this.components);
            this.openFreqFileDialog = new OpenFileDialog();
            this.localListRefreshTimer = new System.Windows.Forms.Timer(this.components);
            this.uiColourTimer = new System.Windows.Forms.Timer(this.components);
            this.toolTip1 = new ToolTip(this.components);
            this.panel1.SuspendLayout();
            ((ISupportInitialize)(this.searchWidthNumericUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            this.panel1.Controls.Add(this.swBandLabel);
            this.panel1.Controls.Add(this.scheduleShowLabel);
            this.panel1.Controls.Add(this.telerikTestLabel);
            this.panel1.Controls.Add(this.gotoWebLinkLabel);
            this.panel1.Controls.Add(this.labelUTCTime);
            this.panel1.Controls.Add(this.stationInfoTextBox);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.searchWidthNumericUpDown);
            this.panel1.Controls.Add(this.scanButton);
            this.panel1.Location = new Point(3, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(223, 166);
            this.panel1.TabIndex = 0;
            // 
            // swBandLabel
            // 
            this.swBandLabel.AutoSize = true;
            this.swBandLabel.Location = new Point(107, 29);
            this.swBandLabel.Name = "swBandLabel";
            this.swBandLabel.Size = new Size(21, 13);
            this.swBandLabel.TabIndex = 33;
            this.swBandLabel.Text = "?m";
            // 
            // scheduleShowLabel
            // 
            this.scheduleShowLabel.AutoSize = true;
            this.scheduleShowLabel.FlatStyle = FlatStyle.System;
            this.scheduleShowLabel.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.scheduleShowLabel.Location = new Point(158, 5);
            this.scheduleShowLabel.Name = "scheduleShowLabel";
            this.scheduleShowLabel.Size = new Size(60, 13);
            this.scheduleShowLabel.TabIndex = 32;
            this.scheduleShowLabel.Text = "Schedule";
            this.scheduleShowLabel.Visible = false;
            this.scheduleShowLabel.Click += new EventHandler(this.scheduleShowLabel_Click);
            // 
            // telerikTestLabel
            // 
            this.telerikTestLabel.AutoSize = true;
            this.telerikTestLabel.Location = new Point(217, 5);
            this.telerikTestLabel.Name = "telerikTestLabel";
            this.telerikTestLabel.Size = new Size(0, 13);
            this.telerikTestLabel.TabIndex = 31;
            // 
            // gotoWebLinkLabel
            // 
            this.gotoWebLinkLabel.AutoSize = true;
            this.gotoWebLinkLabel.Location = new Point(64, 4);
            this.gotoWebLinkLabel.Name = "gotoWebLinkLabel";
            this.gotoWebLinkLabel.Size = new Size(81, 13);
            this.gotoWebLinkLabel.TabIndex = 30;
            this.gotoWebLinkLabel.TabStop = true;
            this.gotoWebLinkLabel.Text = "Short-wave.info";
            this.gotoWebLinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(this.gotoWebLinkLabel_LinkClicked);
            this.gotoWebLinkLabel.MouseEnter += new EventHandler(this.gotoWebLinkLabel_MouseEnter);
            this.gotoWebLinkLabel.MouseLeave += new EventHandler(this.gotoWebLinkLabel_MouseLeave);
            // 
            // labelUTCTime
            // 
            this.labelUTCTime.AutoSize = true;
            this.labelUTCTime.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.labelUTCTime.ForeColor = Color.Red;
            this.labelUTCTime.Location = new Point(6, 24);
            this.labelUTCTime.Name = "labelUTCTime";
            this.labelUTCTime.Size = new Size(107, 20);
            this.labelUTCTime.TabIndex = 29;
            this.labelUTCTime.Text = "<UTC Time>";
            // 
            // stationInfoTextBox
            // 
            this.stationInfoTextBox.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            this.stationInfoTextBox.BackColor = SystemColors.Control;
            this.stationInfoTextBox.BorderStyle = BorderStyle.None;
            this.stationInfoTextBox.Font = new Font("Microsoft Sans Serif", 6.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.stationInfoTextBox.Location = new Point(4, 51);
            this.stationInfoTextBox.Multiline = true;
            this.stationInfoTextBox.Name = "stationInfoTextBox";
            this.stationInfoTextBox.Size = new Size(214, 90);
            this.stationInfoTextBox.TabIndex = 28;
            this.stationInfoTextBox.Text = "Tune to desired station";
            this.stationInfoTextBox.MouseDoubleClick += new MouseEventHandler(this.stationInfoTextBox_MouseDoubleClick);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(184, 27);
            this.label1.Name = "label1";
            this.label1.Size = new Size(33, 13);
            this.label1.TabIndex = 27;
            this.label1.Text = "±KHz";
            // 
            // searchWidthNumericUpDown
            // 
            this.searchWidthNumericUpDown.Location = new Point(140, 25);
            this.searchWidthNumericUpDown.Maximum = new decimal(new int[] { 9, 0, 0, 0 });
            this.searchWidthNumericUpDown.Name = "searchWidthNumericUpDown";
            this.searchWidthNumericUpDown.Size = new Size(38, 20);
            this.searchWidthNumericUpDown.TabIndex = 26;
            this.searchWidthNumericUpDown.Value = new decimal(new int[] { 2, 0, 0, 0 });
            this.searchWidthNumericUpDown.ValueChanged += new EventHandler(this.searchWidthNumericUpDown_ValueChanged);
            // 
            // scanButton
            // 
            this.scanButton.AutoSize = true;
            this.scanButton.FlatStyle = FlatStyle.Flat;
            this.scanButton.Location = new Point(4, 4);
            this.scanButton.Name = "scanButton";
            this.scanButton.Size = new Size(56, 17);
            this.scanButton.TabIndex = 25;
            this.scanButton.Text = "Enable";
            this.scanButton.UseVisualStyleBackColor = true;
            this.scanButton.CheckedChanged += new EventHandler(this.ScanButton_CheckedChanged);
            // 
            // uiTimer
            // 
            this.uiTimer.Enabled = true;
            this.uiTimer.Interval = 500;
            this.uiTimer.Tick += new EventHandler(this.uiTimer_Tick);
            // 
            // openFreqFileDialog
            // 
            this.openFreqFileDialog.FileName = "openFileDialog1";
            // 
            // localListRefreshTimer
            // 
            this.localListRefreshTimer.Enabled = true;
            this.localListRefreshTimer.Interval = 5000;
            this.localListRefreshTimer.Tick += new EventHandler(this.localListRefreshTimer_Tick);
            // 
            // uiColourTimer
            // 
            this.uiColourTimer.Interval = 1;
            // 
            // MyPluginCollapsiblePanel
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Name = "MyPluginCollapsiblePanel";
            this.Size = new Size(229, 172);
            this.Load += new EventHandler(this.MyPluginCollapsiblePanel_Load);
            this.VisibleChanged += new EventHandler(this.MyPluginCollapsiblePanel_VisibleChanged);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((ISupportInitialize)(this.searchWidthNumericUpDown)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
