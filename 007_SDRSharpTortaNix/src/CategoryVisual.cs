using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace SDRSharp.TortaNix
{
    /// <summary>
    /// Colours, icons and suggested names of the scan categories. The icon keys and their colours
    /// are those of the scanner's icon list (FavoritesScannerForm.BuildIcons).
    /// </summary>
    internal static class CategoryVisual
    {
        /// <summary>
        /// Colour of a channel while a signal is received on it.
        /// </summary>
        public static readonly Color ReceptionColor = Color.FromArgb(70, 235, 120);

        private static readonly string[] Keys = { "generic", "aviation", "military", "maritime", "digital", "tetra", "rescue", "dx", "emergency", "amateur", "cellular" };
        private static readonly Color[] Colors =
        {
            Color.FromArgb(225, 235, 245), Color.FromArgb(80, 220, 255), Color.FromArgb(214, 178, 104), Color.FromArgb(105, 170, 255),
            Color.FromArgb(255, 166, 72), Color.FromArgb(202, 128, 255), Color.FromArgb(255, 105, 115), Color.FromArgb(255, 202, 72),
            Color.FromArgb(255, 125, 72), Color.FromArgb(245, 135, 220), Color.FromArgb(188, 210, 222)
        };

        /// <summary>
        /// The icon key of a category (or of one channel in it): the category name decides, then
        /// the name, then the band of the frequency.
        /// </summary>
        public static string IconKeyFor(string category, long hz, string name)
        {
            string c = (category ?? string.Empty).ToLowerInvariant();
            string n = (name ?? string.Empty).ToLowerInvariant();
            double mhz = hz / 1000000.0;
            if (n.Contains("urgence") || c.Contains("urgence")) return "emergency";
            if (c.Contains("milit")) return "military";
            if (c.Contains("aviation") || c.Contains("aéro") || c.Contains("aero")) return "aviation";
            if (c.Contains("marine") || c.Contains("maritime") || c.Contains("fluvial") || c.Contains("sambre")) return "maritime";
            if (c.Contains("tetra") || c.Contains("astrid")) return "tetra";
            if (c.Contains("secours") || c.Contains("pdw")) return "rescue";
            if (c.Contains("dmr") || c.Contains("numérique") || c.Contains("mpt")) return "digital";
            if (c.Contains("cb 27") || c.Contains("blu") || c.Contains("dx")) return "dx";
            if (c.Contains("relais ra") || c.Contains("ra hf") || c.Contains("iss") || c.Contains("morse")) return "amateur";
            if (c.Contains("gsm") || c.Contains("cellul")) return "cellular";
            if (hz > 0)
            {
                if (mhz >= 225.0 && mhz <= 400.0) return "military";
                if (mhz >= 118.0 && mhz <= 137.0) return "aviation";
                if (mhz >= 156.0 && mhz <= 162.5) return "maritime";
            }
            return "generic";
        }

        public static Color ColorFor(string category, long hz, string name)
        {
            return Colors[Array.IndexOf(Keys, IconKeyFor(category, hz, name))];
        }

        /// <summary>
        /// The category an unknown frequency is filed under, from its band and mode.
        /// </summary>
        public static string SuggestedCategory(long hz, string mode)
        {
            double mhz = hz / 1000000.0;
            string m = (mode ?? "NFM").ToUpperInvariant();
            if (m == "CW") return "CW / Morse";
            if (mhz >= 26.96 && mhz <= 27.41) return "CB 27 MHz";
            if (mhz >= 118.0 && mhz <= 137.0) return "Aviation";
            if (mhz >= 225.0 && mhz <= 400.0 && m == "AM") return "Aviation militaire";
            if (mhz >= 156.0 && mhz <= 162.5) return "Marine";
            if (mhz >= 446.0 && mhz <= 446.2) return "PMR446";
            if (mhz < 30.0 && (m == "USB" || m == "LSB")) return "RA HF / 6 m";
            return "Nouveau / autre";
        }

        /// <summary>
        /// The name an unknown frequency gets, for example "Nouveau 145.612500 MHz".
        /// </summary>
        public static string SuggestedName(long hz, string mode)
        {
            return "Nouveau " + (hz / 1000000.0).ToString("0.000000") + " MHz";
        }

        /// <summary>
        /// A 20 x 20 icon of a category kind (0 generic, 1 aviation, 2 military, 3 maritime,
        /// 4 digital, 5 tetra, 6 rescue, 7 dx, 8 emergency, 9 amateur, 10 cellular) in the colour.
        /// </summary>
        public static Bitmap CreateIcon(int kind, Color color)
        {
            Bitmap bmp = new Bitmap(20, 20);
            using (Graphics g = Graphics.FromImage(bmp))
            using (Pen pen = new Pen(color, 1.6f))
            using (SolidBrush brush = new SolidBrush(color))
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.Clear(Color.Transparent);
                switch (kind)
                {
                    case 1:
                        g.FillPolygon(brush, new[] { new PointF(10, 1), new PointF(12, 8), new PointF(19, 12), new PointF(12, 12), new PointF(11, 17), new PointF(14, 19), new PointF(6, 19), new PointF(9, 17), new PointF(8, 12), new PointF(1, 12), new PointF(8, 8) });
                        break;
                    case 2:
                        g.FillPolygon(brush, new[] { new PointF(10, 1), new PointF(12.5f, 7.5f), new PointF(19, 7.5f), new PointF(14, 12), new PointF(16, 19), new PointF(10, 15), new PointF(4, 19), new PointF(6, 12), new PointF(1, 7.5f), new PointF(7.5f, 7.5f) });
                        break;
                    case 3:
                        g.DrawEllipse(pen, 7, 1, 6, 5);
                        g.DrawLine(pen, 10, 6, 10, 18);
                        g.DrawLine(pen, 6, 9, 14, 9);
                        g.DrawArc(pen, 3, 8, 14, 10, 20, 140);
                        break;
                    case 4:
                        for (int x = 0; x < 3; x++)
                            for (int y = 0; y < 3; y++)
                                g.FillRectangle(brush, 2 + x * 6, 2 + y * 6, 4, 4);
                        break;
                    case 5:
                        g.DrawPolygon(pen, new[] { new PointF(10, 1), new PointF(19, 10), new PointF(10, 19), new PointF(1, 10) });
                        g.FillEllipse(brush, 7, 7, 6, 6);
                        break;
                    case 6:
                        g.FillRectangle(brush, 8, 2, 4, 16);
                        g.FillRectangle(brush, 2, 8, 16, 4);
                        break;
                    case 7:
                        g.DrawLine(pen, 10, 19, 10, 6);
                        g.DrawArc(pen, 5, 1, 10, 10, 200, 140);
                        g.DrawArc(pen, 1, -3, 18, 18, 205, 130);
                        break;
                    case 8:
                        g.DrawPolygon(pen, new[] { new PointF(10, 1), new PointF(19, 18), new PointF(1, 18) });
                        g.DrawLine(pen, 10, 7, 10, 12);
                        g.FillEllipse(brush, 9, 14, 2.5f, 2.5f);
                        break;
                    case 9:
                        g.DrawLine(pen, 10, 4, 10, 19);
                        g.DrawLine(pen, 4, 4, 10, 10);
                        g.DrawLine(pen, 16, 4, 10, 10);
                        g.DrawLine(pen, 4, 4, 16, 4);
                        break;
                    case 10:
                        for (int i = 0; i < 4; i++)
                            g.FillRectangle(brush, 2 + i * 4.5f, 16 - i * 4, 3, 3 + i * 4);
                        break;
                    default:
                        g.DrawEllipse(pen, 2, 2, 16, 16);
                        g.FillEllipse(brush, 7, 7, 6, 6);
                        break;
                }
            }
            return bmp;
        }
    }
}
