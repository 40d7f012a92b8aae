// Stand-in for Telerik.WinControls.UI.RadTrackBar (Telerik UI for WinForms, which no registry
// serves): a Windows Forms track bar holding a float value, with the members the plug-ins call.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Telerik.WinControls.UI
{
    public enum TrackBarLabelStyle
    {
        None,
        TopLeft,
        BottomRight,
        Both
    }

    public enum TrackBarSnapModes
    {
        None,
        SnapToTicks
    }

    /// <summary>
    /// A track bar from 0 to Maximum; Value is a float, moved by whole steps with the mouse or
    /// the keys, and set to any value in range by code.
    /// </summary>
    public class RadTrackBar : Control, ISupportInitialize
    {
        private readonly TrackBar _bar = new TrackBar { Dock = DockStyle.Fill, TickStyle = TickStyle.None, AutoSize = false };
        private float _value;
        private float _maximum = 20;
        private TrackBarLabelStyle _labelStyle;

        public RadTrackBar()
        {
            _bar.Maximum = (int)_maximum;
            _bar.ValueChanged += (s, e) =>
            {
                if ((int)Math.Round(_value) != _bar.Value)
                {
                    Value = _bar.Value;
                }
            };
            Controls.Add(_bar);
        }

        public event EventHandler ValueChanged;

        public float Value
        {
            get => _value;
            set
            {
                value = Math.Max(0, Math.Min(_maximum, value));
                if (value == _value)
                {
                    return;
                }
                _value = value;
                _bar.Value = (int)Math.Round(value);
                ValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public float Maximum
        {
            get => _maximum;
            set
            {
                _maximum = value;
                _bar.Maximum = (int)Math.Ceiling(value);
                Value = Math.Min(_value, value);
            }
        }

        /// <summary>
        /// Where the scale's ticks are drawn.
        /// </summary>
        public TrackBarLabelStyle LabelStyle
        {
            get => _labelStyle;
            set
            {
                _labelStyle = value;
                _bar.TickStyle = value == TrackBarLabelStyle.None ? TickStyle.None : value == TrackBarLabelStyle.TopLeft ? TickStyle.TopLeft : value == TrackBarLabelStyle.Both ? TickStyle.Both : TickStyle.BottomRight;
            }
        }

        public TrackBarSnapModes SnapMode { get; set; }

        public bool AllowKeyNavigation { get; set; } = true;

        public bool AllowShowFocusCues { get; set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}
