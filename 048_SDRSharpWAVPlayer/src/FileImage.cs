using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

using SDRSharp.Common;
using SDRSharp.Radio;

namespace SDRSharp.WAVPlayer
{
    /// <summary>
    /// The picture of the whole file beside the spectrum: time runs down from the file's start,
    /// its band across, each level coloured from -130 dB (black) to 0 dB (red) after the Contrast
    /// is added. It marks the play position with its time (the recording's clock time with Show
    /// real time) and, where frequency control is on, the tuned frequency and its filter unless
    /// the cursors are hidden. A click moves playback to that time, or, where frequency control
    /// is on, tunes to that frequency.
    /// </summary>
    public unsafe class FileImage : UserControl
    {
        private const float LevelRange = 130f;

        private readonly WAVFileIO _owner;
        private readonly ISharpControl _control;
        private readonly Bitmap _bitmap = new Bitmap(WAVFileIO.ImageColumns, WAVFileIO.ImageRows, PixelFormat.Format32bppArgb);
        private readonly Timer _refreshTimer = new Timer();
        private float[] _paintedLevels;
        private int _paintedRows;
        private float _paintedShift;

        public FileImage(WAVFileIO owner, ISharpControl control)
        {
            _owner = owner;
            _control = control;
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
            Name = "wavPlayerImage";
            Width = WAVFileIO.ImageColumns;
            BackColor = Color.Black;
            ForeColor = Color.White;

            // The picture grows while it is calculated and the play position moves: both are
            // shown four times a second.
            _refreshTimer.Interval = 250;
            _refreshTimer.Tick += (sender, e) => Invalidate();
            _refreshTimer.Enabled = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _refreshTimer.Dispose();
                _bitmap.Dispose();
            }

            base.Dispose(disposing);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(BackColor);

            FileReader reader = _owner.Reader;
            float[] levels = _owner.ImageLevels;

            if (reader == null || levels == null)
            {
                return;
            }

            int rowsDone = _owner.ImageRowsDone;
            float shift = _owner.Contrast + LevelRange;

            // The picture is coloured again only when its levels, rows or contrast have changed;
            // between, only the marks move.
            if (levels != _paintedLevels || rowsDone != _paintedRows || shift != _paintedShift)
            {
                BitmapData data = _bitmap.LockBits(new Rectangle(0, 0, _bitmap.Width, _bitmap.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);

                for (int y = 0; y < WAVFileIO.ImageRows; y++)
                {
                    int* pixels = (int*)(data.Scan0 + y * data.Stride);

                    for (int x = 0; x < WAVFileIO.ImageColumns; x++)
                    {
                        float v = y < rowsDone ? (levels[y * WAVFileIO.ImageColumns + x] + shift) / LevelRange : 0f;
                        pixels[x] = Colour(Math.Max(0f, Math.Min(1f, v)));
                    }
                }

                _bitmap.UnlockBits(data);
                _paintedLevels = levels;
                _paintedRows = rowsDone;
                _paintedShift = shift;
            }

            e.Graphics.InterpolationMode = InterpolationMode.NearestNeighbor;
            e.Graphics.PixelOffsetMode = PixelOffsetMode.Half;
            e.Graphics.DrawImage(_bitmap, ClientRectangle);

            int width = ClientSize.Width;
            int height = ClientSize.Height;

            if (_owner.FrequencyControlEnabled && !_owner.HideFrequencyCursors)
            {
                long frequency = _control.Frequency;
                int bandwidth = _control.FilterBandwidth;
                long low = _control.DetectorType == DetectorType.USB ? frequency : _control.DetectorType == DetectorType.LSB ? frequency - bandwidth : frequency - bandwidth / 2;
                int left = FrequencyToPoint(low, reader);
                int right = FrequencyToPoint(low + bandwidth, reader);

                using (Brush filter = new SolidBrush(Color.FromArgb(80, Color.White)))
                {
                    e.Graphics.FillRectangle(filter, left, 0, Math.Max(1, right - left), height);
                }

                int x = FrequencyToPoint(frequency, reader);
                e.Graphics.DrawLine(Pens.Red, x, 0, x, height);
            }

            long position = reader.GetPlayPosition;
            int row = (int)Math.Min(height - 1, position * height / Math.Max(1, reader.Length));
            TimeSpan time = TimeSpan.FromSeconds(position / reader.SampleRate);
            // The file was last written when the recording ended.
            string text = _owner.RealTime ? (reader.FileModified - TimeSpan.FromSeconds(reader.Length / reader.SampleRate) + time).ToString("HH:mm:ss") : time.ToString(@"hh\:mm\:ss");

            e.Graphics.DrawLine(Pens.White, 0, row, width, row);

            using (Brush brush = new SolidBrush(ForeColor))
            {
                e.Graphics.DrawString(text, Font, brush, 2, row + Font.Height < height ? row + 1 : row - Font.Height);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            FileReader reader = _owner.Reader;

            if (e.Button != MouseButtons.Left || reader == null || ClientSize.Width <= 0 || ClientSize.Height <= 0)
            {
                return;
            }

            if (_owner.FrequencyControlEnabled)
            {
                _control.Frequency = _control.CenterFrequency + (long)((e.X + 0.5 - ClientSize.Width / 2.0) * reader.SampleRate / ClientSize.Width);
            }
            else
            {
                reader.SetPosition = (long)(e.Y * reader.Length / ClientSize.Height);
            }

            Invalidate();
        }

        /// <summary>
        /// The column of a frequency: the file's band, centred on the host's centre frequency,
        /// spans the width.
        /// </summary>
        private int FrequencyToPoint(long frequency, FileReader reader)
        {
            return (int)((frequency - _control.CenterFrequency) * ClientSize.Width / reader.SampleRate + ClientSize.Width / 2.0);
        }

        /// <summary>
        /// Black, blue, cyan, yellow, red: the brighter, the stronger.
        /// </summary>
        private static int Colour(float v)
        {
            int r = (int)(255 * Math.Max(0f, Math.Min(1f, v * 3 - 1.5f)));
            int g = (int)(255 * Math.Max(0f, Math.Min(1f, v < 0.75f ? v * 3 - 0.5f : (1 - v) * 4)));
            int b = (int)(255 * Math.Max(0f, Math.Min(1f, v < 0.5f ? v * 3 : 1.5f - v * 2)));
            return unchecked((int)0xff000000) | r << 16 | g << 8 | b;
        }
    }
}
