/*
 * Event argument types that carry a tuned frequency, a filter bandwidth with its offset and side,
 * a paint surface with the cursor position, or a raw pixel buffer. Each class has an empty
 * constructor and an Init method that sets its values, so one instance can be refilled, and the
 * value-taking constructors go through Init. The frequency and bandwidth values are stored as
 * doubles, with rounded integer views on top.
 */
namespace SDRSharp.PanView
{
    using System;
    using System.Drawing;

    public class FrequencyEventArgs : EventArgs
    {
        public long Frequency
        {
            // Math.Round rounds halves to the even neighbour, so 100.5 gives 100 and 101.5 gives
            // 102, before the cast to long.
            get { return (long)Math.Round(FrequencyEx); }
            // A long is stored as a double, so values above 2^53 can lose their lowest digits.
            set { FrequencyEx = value; }
        }

        public double FrequencyEx { get; set; }

        public FrequencyChangeSource Source { get; set; }

        public bool Cancel { get; set; }

        public FrequencyEventArgs()
        {
        }

        public FrequencyEventArgs(double frequency, FrequencyChangeSource source)
        {
            Init(frequency, source);
        }

        /// <summary>
        /// Widens to double and chains to the double constructor, so both paths end in Init.
        /// </summary>
        public FrequencyEventArgs(long frequency, FrequencyChangeSource source)
            : this((double)frequency, source)
        {
        }

        public void Init(double frequency, FrequencyChangeSource source)
        {
            FrequencyEx = frequency;
            Source = source;
        }
    }

    public class BandwidthEventArgs : EventArgs
    {
        public int Bandwidth
        {
            // Halves round to even here too, so 2500.5 gives 2500.
            get { return (int)Math.Round(BandwidthEx); }
            set { BandwidthEx = value; }
        }

        public double BandwidthEx { get; set; }

        public int Offset
        {
            get { return (int)Math.Round(OffsetEx); }
            set { OffsetEx = value; }
        }

        public double OffsetEx { get; set; }

        public bool Cancel { get; set; }

        /// <summary>
        /// Set only through Init, so after the empty constructor it stays Lower, the enum's zero
        /// value.
        /// </summary>
        public BandType Side { get; private set; }

        public BandwidthEventArgs()
        {
        }

        public BandwidthEventArgs(int bandwidth, int offset, BandType side)
            : this((double)bandwidth, (double)offset, side)
        {
        }

        public BandwidthEventArgs(double bandwidth, double offset, BandType side)
        {
            Init(bandwidth, offset, side);
        }

        public void Init(double bandwidth, double offset, BandType side)
        {
            BandwidthEx = bandwidth;
            OffsetEx = offset;
            Side = side;
        }
    }

    public class CustomPaintEventArgs : EventArgs
    {
        /// <summary>
        /// Graphics and CursorPosition have private setters and are filled only by Init.
        /// </summary>
        public Graphics Graphics { get; private set; }

        public Point CursorPosition { get; private set; }

        public string CustomTitle { get; set; }

        public bool Cancel { get; set; }

        public CustomPaintEventArgs()
        {
        }

        public CustomPaintEventArgs(Graphics graphics, Point cursorPosition)
        {
            Init(graphics, cursorPosition);
        }

        public void Init(Graphics graphics, Point cursorPosition)
        {
            Graphics = graphics;
            CursorPosition = cursorPosition;
        }
    }

    /// <summary>
    /// Holds a raw int pointer, so the class must be unsafe; Init stores the pointer as given and
    /// copies no pixels.
    /// </summary>
    public unsafe class LineInsertEventArgs : EventArgs
    {
        public int* RgbBuffer { get; private set; }

        public int Length { get; private set; }

        public LineInsertEventArgs()
        {
        }

        public LineInsertEventArgs(int* rgbBuffer, int length)
        {
            Init(rgbBuffer, length);
        }

        public void Init(int* rgbBuffer, int length)
        {
            RgbBuffer = rgbBuffer;
            Length = length;
        }
    }
}
