using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using SDRSharp.Radio;

namespace SDRSharp.FrequencyScanner
{
    /// <summary>
    /// The channel graph: a bar for each listed channel at its level (SNR dB), the scan level as a
    /// red line and the level the hysteresis lets a held channel fall to as a dashed one. The
    /// tuned channel is framed yellow, locked channels are grey; a click selects a channel (framed
    /// white) for locking, else the tuned one is meant.
    /// </summary>
    public class ChannelAnalyzer : UserControl
    {
        private List<ChannelAnalizerMemoryEntry> _channels;
        private ChannelAnalizerMemoryEntry _selected;

        public ChannelAnalyzer()
        {
            DoubleBuffered = true;
            BackColor = Color.Black;
            ForeColor = Color.White;
        }

        public int Hyst { get; set; }

        public int ScanLevel { get; set; }

        /// <summary>
        /// The frequency the radio is tuned to.
        /// </summary>
        public long Frequency { get; set; }

        public void Perform(List<ChannelAnalizerMemoryEntry> channels)
        {
            _channels = channels;
            Invalidate();
        }

        /// <summary>
        /// Locks the selected channel out of the scan, or lets it back in.
        /// </summary>
        public void SetSkipSelectedChannel(bool skip)
        {
            var channel = _selected;
            if (channel == null)
            {
                foreach (var entry in Channels())
                {
                    if (entry.Frequency == Frequency)
                    {
                        channel = entry;
                    }
                }
            }
            if (channel != null)
            {
                channel.Skipped = skip;
                Invalidate();
            }
        }

        private ChannelAnalizerMemoryEntry[] Channels()
        {
            var channels = _channels;
            if (channels == null)
            {
                return new ChannelAnalizerMemoryEntry[0];
            }
            lock (channels)
            {
                return channels.ToArray();
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            var channels = Channels();
            if (channels.Length > 0 && ClientSize.Width > 0)
            {
                var index = Math.Max(0, Math.Min(channels.Length - 1, e.X * channels.Length / ClientSize.Width));
                _selected = channels[index];
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            g.Clear(BackColor);
            var width = ClientSize.Width;
            var height = ClientSize.Height;
            var channels = Channels();
            if (channels.Length == 0 || width <= 0 || height <= 0)
            {
                return;
            }
            // The scale runs from 0 dB at the bottom to 10 dB over the scan level or the strongest
            // channel.
            var top = ScanLevel + 10f;
            foreach (var channel in channels)
            {
                top = Math.Max(top, channel.Level + 10f);
            }
            Func<float, float> y = level => height - 1 - Math.Max(0f, level) / top * (height - 1);
            var barWidth = (float)width / channels.Length;
            ChannelAnalizerMemoryEntry tuned = null;
            for (var i = 0; i < channels.Length; i++)
            {
                var channel = channels[i];
                var x = i * barWidth;
                var barTop = y(channel.Level);
                var color = channel.Skipped ? Color.DimGray : channel.Level >= ScanLevel ? Color.LimeGreen : Color.SteelBlue;
                using (var brush = new SolidBrush(color))
                {
                    g.FillRectangle(brush, x + 1, barTop, Math.Max(1f, barWidth - 2), height - barTop);
                }
                if (channel.Frequency == Frequency)
                {
                    tuned = channel;
                    g.DrawRectangle(Pens.Yellow, x, 0, Math.Max(1f, barWidth - 1), height - 1);
                }
                if (channel == _selected)
                {
                    g.DrawRectangle(Pens.White, x + 2, 2, Math.Max(1f, barWidth - 5), height - 5);
                }
            }
            using (var scan = new Pen(Color.Red))
            using (var hold = new Pen(Color.Red) { DashStyle = DashStyle.Dash })
            {
                g.DrawLine(scan, 0, y(ScanLevel), width, y(ScanLevel));
                g.DrawLine(hold, 0, y(ScanLevel - Hyst), width, y(ScanLevel - Hyst));
            }
            if (tuned != null)
            {
                var text = Utils.GetFrequencyDisplay(tuned.Frequency) + "  " + tuned.Level.ToString("0") + " dB" + (tuned.Skipped ? "  locked" : "");
                using (var brush = new SolidBrush(ForeColor))
                {
                    g.DrawString(text, Font, brush, 4, 4);
                }
            }
        }
    }
}
