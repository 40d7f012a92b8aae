/*
 * Repaints a NumericUpDown with a BorderColor frame and flat arrow buttons. The constructor
 * attaches UpDownButtonRenderer to the first child control (the up-down buttons) by taking over
 * that window's messages. For FixedSingle borders the renderer paints a background in the parent's
 * colour and two triangles, and for message 20 it fills the background itself. OnPaint draws the
 * outer frame, and InvalidateEnabled on the outer control gates drawing in both places.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SDRSharp.PanView;

public class DoubleBufferedNumericUpDown : NumericUpDown, IInvalidable
{
    /// <summary>
    /// Hooks the child's native window through NativeWindow. The cast in WndProc requires the
    /// child's Parent to be a DoubleBufferedNumericUpDown.
    /// </summary>
    private class UpDownButtonRenderer : NativeWindow
    {
        private Control _updown;

        public UpDownButtonRenderer(Control c)
        {
            _updown = c;
            // If the handle already exists, it is hooked at once; otherwise hooking waits for
            // HandleCreated.
            if (_updown.IsHandleCreated)
            {
                base.AssignHandle(_updown.Handle);
                return;
            }
            _updown.HandleCreated += delegate
            {
                AssignHandle(_updown.Handle);
            };
        }

        /// <summary>
        /// Fixed-size triangle centred in the given half. A 16x11 half at y 10 has centre (8,15),
        /// which gives the points (5,13), (12,13) and (8,17).
        /// </summary>
        private Point[] GetDownArrow(Rectangle r)
        {
            Point point = new Point(r.Left + r.Width / 2, r.Top + r.Height / 2);
            return new Point[3]
            {
                new Point(point.X - 3, point.Y - 2),
                new Point(point.X + 4, point.Y - 2),
                new Point(point.X, point.Y + 2)
            };
        }

        /// <summary>
        /// The 16x10 top half has centre (8,5), which gives the points (4,7), (12,7) and (8,2).
        /// </summary>
        private Point[] GetUpArrow(Rectangle r)
        {
            Point point = new Point(r.Left + r.Width / 2, r.Top + r.Height / 2);
            return new Point[3]
            {
                new Point(point.X - 4, point.Y + 2),
                new Point(point.X + 4, point.Y + 2),
                new Point(point.X, point.Y - 3)
            };
        }

        protected override void WndProc(ref Message m)
        {
            DoubleBufferedNumericUpDown doubleBufferedNumericUpDown = (DoubleBufferedNumericUpDown)_updown.Parent;
            // Custom button drawing happens only with a FixedSingle border. Other styles fall
            // through to the message 20 branch or to native handling.
            if (m.Msg == 15 && doubleBufferedNumericUpDown.BorderStyle == BorderStyle.FixedSingle)
            {
                if (!doubleBufferedNumericUpDown.InvalidateEnabled)
                {
                    return;
                }
                IntPtr intPtr = BitmapHelper.BeginPaint(_updown.Handle, out var paintStruct);
                // A zero device context handle returns without native painting.
                if (intPtr == IntPtr.Zero)
                {
                    return;
                }
                Color color = (doubleBufferedNumericUpDown.Enabled ? doubleBufferedNumericUpDown.ForeColor : ((!(doubleBufferedNumericUpDown.ForeColor.GetBrightness() > 0.5f)) ? ControlPaint.LightLight(doubleBufferedNumericUpDown.ForeColor) : ControlPaint.Dark(doubleBufferedNumericUpDown.ForeColor)));
                using Graphics graphics = Graphics.FromHdc(intPtr);
                using (SolidBrush solidBrush = new SolidBrush(color))
                {
                    using (SolidBrush brush = new SolidBrush(_updown.Parent.BackColor))
                    {
                        // The buttons take the parent's BackColor. The lower half is one pixel
                        // taller, so an odd height such as 21 is fully covered (10 + 11).
                        graphics.FillRectangle(brush, _updown.ClientRectangle);
                        Rectangle r = new Rectangle(0, 0, _updown.Width, _updown.Height / 2);
                        Rectangle r2 = new Rectangle(0, _updown.Height / 2, _updown.Width, _updown.Height / 2 + 1);
                        graphics.FillPolygon(solidBrush, GetUpArrow(r));
                        graphics.FillPolygon(solidBrush, GetDownArrow(r2));
                        m.Result = (IntPtr)1;
                        // The native handler runs after the arrows are drawn, with Result already
                        // set to 1, and EndPaint then closes the paint cycle.
                        base.WndProc(ref m);
                        BitmapHelper.EndPaint(_updown.Handle, in paintStruct);
                    }
                }
                return;
            }
            // Message 20 is answered by filling with the outer control's BackColor, whatever the
            // border style.
            if (m.Msg == 20)
            {
                if (!doubleBufferedNumericUpDown.InvalidateEnabled)
                {
                    return;
                }
                using (Graphics graphics2 = Graphics.FromHdcInternal(m.WParam))
                {
                    using SolidBrush solidBrush2 = new SolidBrush(doubleBufferedNumericUpDown.BackColor);
                    graphics2.FillRectangle(solidBrush2, _updown.ClientRectangle);
                }
                m.Result = (IntPtr)1;
            }
            else
            {
                base.WndProc(ref m);
            }
        }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool InvalidateEnabled { get; set; } = true;

    private Color borderColor = Color.Gray;

    public DoubleBufferedNumericUpDown()
    {
        // ResizeRedraw repaints the whole control on resize, so the frame follows the new size.
        base.SetStyle(ControlStyles.ResizeRedraw, true);
        UpdateStyles();
        // The renderer is not stored; its constructor attaches it to Controls[0].
        _ = new UpDownButtonRenderer(base.Controls[0]);
    }

    [DefaultValue(typeof(Color), "Gray")]
    public Color BorderColor
    {
        get
        {
            return borderColor;
        }
        set
        {
            // Only an actual change invalidates.
            if (borderColor != value)
            {
                borderColor = value;
                if (InvalidateEnabled)
                {
                    Invalidate();
                }
            }
        }
    }

    protected override CreateParams CreateParams
    {
        get
        {
            CreateParams createParams = base.CreateParams;
            // Adds extended-style bit 33554432 to the window's creation parameters.
            createParams.ExStyle |= 33554432;
            return createParams;
        }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        if (!InvalidateEnabled)
        {
            return;
        }
        base.OnPaint(e);
        if (base.BorderStyle == BorderStyle.FixedSingle)
        {
            using Pen pen = new Pen(BorderColor);
            // Width - 1 and Height - 1 keep the one-pixel frame inside the client area.
            e.Graphics.DrawRectangle(pen, base.ClientRectangle.Left, base.ClientRectangle.Top, base.ClientRectangle.Width - 1, base.ClientRectangle.Height - 1);
        }
    }
}
