/*
 * Lets a TextBox keep its native painting, then draws a one-pixel frame in BorderColor over the
 * client area after each paint message. The frame is skipped when BorderStyle is None or
 * InvalidateEnabled is false.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SDRSharp.PanView;

public class DoubleBufferedTextBox : TextBox, IInvalidable
{
    private const int WM_PAINT = 15;

    private Color _borderColor = Color.FromArgb(50, 50, 50);

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool InvalidateEnabled { get; set; } = true;

    public DoubleBufferedTextBox()
    {
    }

    /// <summary>
    /// #323232 is the same 50, 50, 50 as the field initializer, so the default is not serialized.
    /// </summary>
    [DefaultValue(typeof(Color), "#323232")]
    public Color BorderColor
    {
        get
        {
            return _borderColor;
        }
        set
        {
            _borderColor = value;
            if (InvalidateEnabled)
            {
                Invalidate();
            }
        }
    }

    protected override void WndProc(ref Message m)
    {
        // The base handler runs first, so the frame lands on top of the native drawing. It is
        // drawn through a Graphics on the window handle, not the paint context.
        base.WndProc(ref m);
        if (m.Msg == WM_PAINT && base.BorderStyle != BorderStyle.None)
        {
            if (!InvalidateEnabled)
            {
                return;
            }
            using Graphics graphics = Graphics.FromHwnd(base.Handle);
            using Pen pen = new Pen(_borderColor);
            graphics.DrawRectangle(pen, base.ClientRectangle.Left, base.ClientRectangle.Top, base.ClientRectangle.Width - 1, base.ClientRectangle.Height - 1);
        }
    }
}
