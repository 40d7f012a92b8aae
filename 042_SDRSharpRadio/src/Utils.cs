using System;
using System.Configuration;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Globalization;
using System.Linq;

namespace SDRSharp.Radio
{
    /// <summary>
    /// Settings kept in the running exe's config file (appSettings), memory helpers and the
    /// formatting and drawing helpers the panels share.
    /// </summary>
    public static unsafe class Utils
    {
        private const float SUnitDb = 6.0f;
        private const float S9Level = -73.0f;

        private static readonly object ConfigLock = new object();
        private static Configuration _config;

        #region Settings

        public static bool GetBooleanSetting(string key)
        {
            return GetBooleanSetting(key, false);
        }

        public static bool GetBooleanSetting(string key, bool defaultValue)
        {
            return bool.TryParse(GetStringSetting(key, null), out var result) ? result : defaultValue;
        }

        public static int GetIntSetting(string key, int defaultValue)
        {
            return int.TryParse(GetStringSetting(key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out var result) ? result : defaultValue;
        }

        public static long GetLongSetting(string key, long defaultValue)
        {
            return long.TryParse(GetStringSetting(key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out var result) ? result : defaultValue;
        }

        public static double GetDoubleSetting(string key, double defaultValue)
        {
            return double.TryParse(GetStringSetting(key, null), NumberStyles.Float, CultureInfo.InvariantCulture, out var result) ? result : defaultValue;
        }

        public static string GetStringSetting(string key, string defaultValue)
        {
            lock (ConfigLock)
            {
                return Config.AppSettings.Settings[key]?.Value ?? defaultValue;
            }
        }

        /// <summary>
        /// A comma-separated list of ints; the default when the key is missing or a value is not a number.
        /// </summary>
        public static int[] GetIntArraySetting(string key, int[] defaultValue)
        {
            var text = GetStringSetting(key, null);
            if (string.IsNullOrEmpty(text))
            {
                return defaultValue;
            }
            var parts = text.Split(',');
            var result = new int[parts.Length];
            for (var i = 0; i < parts.Length; i++)
            {
                if (!int.TryParse(parts[i], NumberStyles.Integer, CultureInfo.InvariantCulture, out result[i]))
                {
                    return defaultValue;
                }
            }
            return result;
        }

        public static string IntArrayToString(int[] values)
        {
            return string.Join(",", values.Select(v => v.ToString(CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// Writes the value to the exe's config file at once, so it survives a restart.
        /// </summary>
        public static void SaveSetting(string key, object value)
        {
            var text = Convert.ToString(value, CultureInfo.InvariantCulture);
            lock (ConfigLock)
            {
                var settings = Config.AppSettings.Settings;
                if (settings[key] == null)
                {
                    settings.Add(key, text);
                }
                else
                {
                    settings[key].Value = text;
                }
                Config.Save(ConfigurationSaveMode.Modified);
            }
        }

        /// <summary>
        /// The running program's config file, read once and kept.
        /// </summary>
        private static Configuration Config
        {
            get
            {
                if (_config == null)
                {
                    var map = new ExeConfigurationFileMap { ExeConfigFilename = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile };
                    _config = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);
                }
                return _config;
            }
        }

        #endregion

        #region Memory

        /// <summary>
        /// Copies bytes; overlapping ranges are copied as if through a temporary buffer.
        /// </summary>
        public static void Memcpy(void* dest, void* src, int len)
        {
            Buffer.MemoryCopy(src, dest, len, len);
        }

        public static void Memset(void* dest, int value, int len)
        {
            var p = (byte*)dest;
            for (var i = 0; i < len; i++)
            {
                p[i] = (byte)value;
            }
        }

        #endregion

        #region DSP

        /// <summary>
        /// The smoothing factor of a one-pole filter with the given time constant in seconds.
        /// </summary>
        public static double GetAlphaFactor(double sampleRate, double timeConstant)
        {
            return 1.0 - Math.Exp(-1.0 / (sampleRate * timeConstant));
        }

        #endregion

        #region Formatting

        /// <summary>
        /// Thresholds use the absolute value, and the sign is kept in the output. Separators follow
        /// the current culture, so in en-US 12,500 gives "12.5 KHz" and 145,500,000 gives "145.500
        /// MHz", or "145.5 MHz" with isRange. Exactly 1,500,000,000 still shows in MHz. Values
        /// below 1000 are bare digits with no unit.
        /// </summary>
        public static string GetFrequencyDisplay(long frequency, bool isRange = false)
        {
            string toReturn;
            long absFrequency = Math.Abs(frequency);
            if (absFrequency == 0)
            {
                toReturn = "DC";
            }
            else if (absFrequency > 1500000000)
            {
                toReturn = string.Format("{0:#,0.000 000} GHz", frequency / 1000000000.0);
            }
            else if (absFrequency >= 30000000)
            {
                if (!isRange)
                {
                    toReturn = string.Format("{0:0,0.000###} MHz", frequency / 1000000.0);
                }
                else
                {
                    toReturn = string.Format("{0:0,0.######} MHz", frequency / 1000000.0);
                }
            }
            else if (absFrequency >= 1000)
            {
                toReturn = string.Format("{0:#,#.###} KHz", frequency / 1000.0);
            }
            else
            {
                toReturn = frequency.ToString();
            }
            return toReturn;
        }

        /// <summary>
        /// Shortens a path to at most maxLength characters by keeping its last parts behind "...".
        /// </summary>
        public static string EllipsisString(string text, int maxLength, char separator)
        {
            if (text == null || text.Length <= maxLength)
            {
                return text;
            }
            var parts = text.Split(separator);
            var result = parts[parts.Length - 1];
            for (var i = parts.Length - 2; i > 0 && parts[i].Length + result.Length + 5 <= maxLength; i--)
            {
                result = parts[i] + separator + result;
            }
            result = "..." + separator + result;
            return result.Length <= maxLength ? result : "..." + result.Substring(result.Length - Math.Max(0, maxLength - 3));
        }

        /// <summary>
        /// A level in dB as the meters show it. showDbm: 0 dB, 1 dBFS, 2 and 3 S-units (S9 at -73
        /// dB, 6 dB a unit), 4 dB above the noise level.
        /// </summary>
        public static string Signal(float value, float noise, int showDbm, bool withUnit)
        {
            switch (showDbm)
            {
                case 2:
                case 3:
                    var units = (int)Math.Round((value - S9Level) / SUnitDb) + 9;
                    if (value > S9Level)
                    {
                        return string.Format(CultureInfo.InvariantCulture, withUnit ? "S9+{0:0} dB" : "S9+{0:0}", value - S9Level);
                    }
                    return "S" + Math.Max(0, units);
                case 4:
                    return string.Format(CultureInfo.InvariantCulture, withUnit ? "{0:0} dB" : "{0:0}", value - noise);
                default:
                    return string.Format(CultureInfo.InvariantCulture, withUnit ? "{0:0} " + SigLabel(showDbm) : "{0:0}", value);
            }
        }

        /// <summary>
        /// The unit of the meter scale for the showDbm mode.
        /// </summary>
        public static string SigLabel(int showDbm)
        {
            switch (showDbm)
            {
                case 1:
                    return "dBFS";
                case 2:
                case 3:
                    return "S";
                case 4:
                    return "SNR";
                default:
                    return "dB";
            }
        }

        /// <summary>
        /// The time between two timestamps: interval scan lines of scanLineMsec each.
        /// </summary>
        public static int GetTimestapIntervalInMsec(int interval, float scanLineMsec)
        {
            return (int)Math.Abs(interval * scanLineMsec);
        }

        /// <summary>
        /// Whether the spectrum is refreshed often (setting "fastFFT"), so the panels may repaint less often.
        /// </summary>
        public static bool FastFFT => GetBooleanSetting("fastFFT", true);

        #endregion

        #region Drawing

        public static void ConfigureGraphics(Graphics graphics, bool highQuality)
        {
            graphics.CompositingMode = CompositingMode.SourceOver;
            graphics.CompositingQuality = highQuality ? CompositingQuality.HighQuality : CompositingQuality.HighSpeed;
            graphics.SmoothingMode = highQuality ? SmoothingMode.AntiAlias : SmoothingMode.None;
            graphics.PixelOffsetMode = highQuality ? PixelOffsetMode.HighQuality : PixelOffsetMode.HighSpeed;
            graphics.InterpolationMode = highQuality ? InterpolationMode.HighQualityBicubic : InterpolationMode.NearestNeighbor;
            graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
        }

        /// <summary>
        /// A background that runs from the colour at the centre to a darker edge; null for an empty area.
        /// </summary>
        public static PathGradientBrush BackgroundBrush(string name, Color color, Rectangle rect)
        {
            if (rect.Width <= 0 || rect.Height <= 0)
            {
                return null;
            }
            var edge = Color.FromArgb(color.A, color.R / 2, color.G / 2, color.B / 2);
            return new PathGradientBrush(new[] { new Point(rect.Left, rect.Top), new Point(rect.Right, rect.Top), new Point(rect.Right, rect.Bottom), new Point(rect.Left, rect.Bottom) })
            {
                CenterColor = color,
                SurroundColors = new[] { edge }
            };
        }

        public static void AddString(GraphicsPath path, string text, float fontSize, int x, int y)
        {
            path.AddString(text, FontFamily.GenericSansSerif, (int)FontStyle.Regular, fontSize, new Point(x, y), StringFormat.GenericTypographic);
        }

        /// <summary>
        /// Draws the path with a dark outline of the given width, then fills it, so text stays
        /// readable over any background.
        /// </summary>
        public static void DrawPath(Graphics graphics, GraphicsPath path, Brush brush, int width)
        {
            using (var pen = new Pen(Color.Black, width) { LineJoin = LineJoin.Round })
            {
                graphics.DrawPath(pen, path);
            }
            graphics.FillPath(brush, path);
        }

        #endregion
    }
}
