/*
 * Turns an AOKI schedule workbook into a table of transmissions keyed by whole kHz. The
 * constructor opens the file and hands the reader to Read, which walks the rows once. Rows before
 * the header are gathered as title text. HeaderColumns maps the header's headings to column
 * indexes. Each later row with a numeric frequency and two four-digit times becomes a StationEntry
 * under its rounded frequency. Failures and skipped rows are written to a log, which ends up in
 * Status.Log together with the final count or the error.
 */
using ExcelDataReader;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace SDRSharp.ShortWaveInfo
{
    /// <summary>
    /// Loads an AOKI short-wave schedule (.xlsx) with ExcelDataReader. On the first sheet the
    /// header row is the first with a "kHz" column; the lines above it are the list's title
    /// ("Shortwave Frequency List ..."). Each row below with a frequency is one transmission.
    /// Columns are found by their heading, read without case, spaces or signs: kHz, UTC start,
    /// UTC end (or a "Time (UTC)" column "hhmm-hhmm"), Days, AM/Stereo/Jammed/Off-air,
    /// Language, Station ID (or Station), TX location (or Location), Power (or kW).
    /// </summary>
    public class ParseAoki
    {
        /// <summary>
        /// Maps a normalised heading (lower case, letters and digits only) to the field it fills,
        /// so several spellings of one heading reach the same field; "timeutc" is the combined
        /// "hhmm-hhmm" column.
        /// </summary>
        private static readonly Dictionary<string, string> Headings = new Dictionary<string, string>
        {
            { "khz", "khz" }, { "frequency", "khz" }, { "utcstart", "utcstart" }, { "start", "utcstart" },
            { "utcend", "utcend" }, { "end", "utcend" }, { "stop", "utcend" }, { "timeutc", "time" },
            { "days", "days" }, { "amstereojammedoffair", "amstereojammedoffair" }, { "language", "language" },
            { "lng", "language" }, { "stationid", "stationid" }, { "station", "stationid" },
            { "txlocation", "txlocation" }, { "location", "txlocation" }, { "power", "power" }, { "kw", "power" }
        };

        public ParseAoki(string path)
        {
            AokiList = new AokiList();
            var log = new StringBuilder();
            log.AppendLine("AOKI list: " + path);
            try
            {
                // FileShare.ReadWrite lets the workbook be read while another program has it open
                // for writing.
                using (var stream = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (var reader = ExcelReaderFactory.CreateOpenXmlReader(stream))
                {
                    Read(reader, log);
                }
            }
            catch (Exception e)
            {
                // Any exception, including one thrown partway through Read, ends here; rows
                // already added stay in StationList.
                AokiList.Status.IsListError = true;
                AokiList.Status.ListError = "The AOKI list could not be read: " + e.Message;
            }
            // Also true when Read found no header, because Read sets the error itself at the end.
            if (AokiList.Status.IsListError)
            {
                log.AppendLine(AokiList.Status.ListError);
            }
            else
            {
                // StationCount counts entries, while StationList.Count counts distinct rounded
                // frequencies; two transmissions on 9410 kHz add 2 and 1.
                log.AppendLine("Loaded " + AokiList.Status.StationCount + " stations on " + AokiList.StationList.Count + " frequencies");
            }
            AokiList.Status.Log = log.ToString();
        }

        public AokiList AokiList { get; }

        private void Read(IExcelDataReader reader, StringBuilder log)
        {
            var info = new List<string>();
            Dictionary<string, int> columns = null;
            var row = 0;
            while (reader.Read())
            {
                row++;
                // Cells keep their raw types, so a time cell can reach Hhmm as a DateTime or
                // TimeSpan rather than as text.
                var cells = Enumerable.Range(0, reader.FieldCount).Select(reader.GetValue).ToArray();
                if (columns == null)
                {
                    columns = HeaderColumns(cells);
                    if (columns == null)
                    {
                        // Non-empty cells of a pre-header row are joined with spaces, and blank
                        // rows add nothing to the title.
                        var line = string.Join(" ", cells.Select(c => Text(c)).Where(t => t.Length != 0));
                        if (line.Length != 0)
                        {
                            info.Add(line);
                        }
                    }
                    else
                    {
                        log.AppendLine("Header in row " + row);
                    }
                    // The header row itself is never read as data.
                    continue;
                }
                var frequencyText = Cell(cells, columns, "khz");
                if (!double.TryParse(frequencyText, NumberStyles.Float, CultureInfo.InvariantCulture, out var frequency))
                {
                    // Rows with an empty kHz cell are skipped without a log line; only text that
                    // fails to parse is logged.
                    if (frequencyText.Length != 0)
                    {
                        log.AppendLine("Row " + row + " skipped: no frequency (" + frequencyText + ")");
                    }
                    continue;
                }
                // Without a "Time (UTC)" column this is [""], so the start and end become ""
                // unless their own columns exist.
                var times = Cell(cells, columns, "time").Split('-');
                var entry = new StationEntry
                {
                    utcstart = Hhmm(columns.ContainsKey("utcstart") ? Field(cells, columns, "utcstart") : times[0]),
                    utcend = Hhmm(columns.ContainsKey("utcend") ? Field(cells, columns, "utcend") : times.Length > 1 ? times[1] : ""),
                    days = Cell(cells, columns, "days"),
                    amstereojammedoffair = Cell(cells, columns, "amstereojammedoffair"),
                    language = Cell(cells, columns, "language"),
                    stationid = Cell(cells, columns, "stationid"),
                    txlocation = Cell(cells, columns, "txlocation"),
                    power = Cell(cells, columns, "power")
                };
                // An empty Days cell means the transmission is on every day.
                if (entry.days.Length == 0)
                {
                    entry.days = "1234567";
                }
                // Both times must be exactly four digits after Hhmm; "05:00:00" yields "050000"
                // and the row is dropped.
                if (entry.utcstart.Length != 4 || entry.utcend.Length != 4)
                {
                    log.AppendLine("Row " + row + " skipped: no start and end time");
                    continue;
                }
                // Math.Round rounds a midpoint to the even neighbour, so 6070.5 kHz is filed under
                // 6070.
                var key = (int)Math.Round(frequency);
                if (!AokiList.StationList.TryGetValue(key, out var stations))
                {
                    stations = new AokiFrequency();
                    AokiList.StationList.Add(key, stations);
                }
                stations.Stations.Add(entry);
                AokiList.Status.StationCount++;
            }
            AokiList.Status.ListInfo = string.Join(Environment.NewLine, info);
            if (columns == null)
            {
                AokiList.Status.IsListError = true;
                AokiList.Status.ListError = "No kHz column: the file is not an AOKI list";
            }
        }

        /// <summary>
        /// The columns of a header row by field name, or null when the row has no kHz column.
        /// </summary>
        private static Dictionary<string, int> HeaderColumns(object[] cells)
        {
            var columns = new Dictionary<string, int>();
            for (var i = 0; i < cells.Length; i++)
            {
                // "UTC Start" becomes "utcstart", "Time (UTC)" becomes "timeutc", and
                // "AM/Stereo/Jammed/Off-air" becomes "amstereojammedoffair".
                var heading = new string(Text(cells[i]).ToLowerInvariant().Where(char.IsLetterOrDigit).ToArray());
                // When two columns map to one field, such as "Station ID" and "Station", the
                // leftmost one wins.
                if (Headings.TryGetValue(heading, out var field) && !columns.ContainsKey(field))
                {
                    columns.Add(field, i);
                }
            }
            // With no kHz column the row is not a header, and Read keeps it as a title line.
            return columns.ContainsKey("khz") ? columns : null;
        }

        private static object Field(object[] cells, Dictionary<string, int> columns, string field)
        {
            // A missing field or a short row yields null, which Text turns into "".
            return columns.TryGetValue(field, out var i) && i < cells.Length ? cells[i] : null;
        }

        private static string Cell(object[] cells, Dictionary<string, int> columns, string field)
        {
            return Text(Field(cells, columns, field));
        }

        private static string Text(object value)
        {
            // Numeric cells arrive as doubles and print in invariant form, so 9410 gives "9410"
            // and 6070.5 gives "6070.5".
            return (value is double number ? number.ToString(CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture) ?? "").Trim();
        }

        /// <summary>
        /// A time cell as "hhmm": a number or text such as 500, "0500" or "05:00", or a time.
        /// </summary>
        private static string Hhmm(object value)
        {
            if (value is DateTime time)
            {
                // "HH" is the 24-hour clock, so 17:30 gives "1730".
                return time.ToString("HHmm", CultureInfo.InvariantCulture);
            }
            if (value is TimeSpan span)
            {
                return span.ToString("hhmm", CultureInfo.InvariantCulture);
            }
            var digits = new string(Text(value).Where(char.IsDigit).ToArray());
            // Only the digits are kept and padded on the left: 500 gives "0500", "5:00" gives
            // "0500".
            return digits.Length == 0 ? "" : digits.PadLeft(4, '0');
        }
    }

    /// <summary>
    /// The loaded list: its transmissions by frequency (kHz) and how the load went.
    /// </summary>
    public class AokiList
    {
        public AokiListStatus Status { get; } = new AokiListStatus();

        public Dictionary<int, AokiFrequency> StationList { get; } = new Dictionary<int, AokiFrequency>();
    }

    public class AokiListStatus
    {
        public bool IsListError { get; set; }

        public string ListError { get; set; } = "";

        /// <summary>
        /// The list's title lines.
        /// </summary>
        public string ListInfo { get; set; } = "";

        public int StationCount { get; set; }

        public string Log { get; set; } = "";
    }

    /// <summary>
    /// The transmissions on one frequency.
    /// </summary>
    public class AokiFrequency
    {
        public List<StationEntry> Stations { get; } = new List<StationEntry>();
    }
}
