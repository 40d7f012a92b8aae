/*
 * Gives a ComboBox flat custom drawing: a background fill, a one-pixel border in BorderColor and a
 * filled triangle for the drop arrow. DropDownList style is switched to user painting, so OnPaint
 * draws the closed box and OnDrawItem draws the list rows. DropDown style keeps native painting,
 * and WndProc draws over it between BeginPaint and EndPaint. InvalidateEnabled gates every repaint
 * path, and the Select(0, 0) calls keep the edit text from showing a highlighted selection.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SDRSharp.PanView;

public class DoubleBufferedComboBox : ComboBox, IInvalidable
{
    /// <summary>
    /// Width reserved on the right for the arrow. It is read once from system metrics and shared by
    /// all instances.
    /// </summary>
    private static int _buttonWidth = SystemInformation.HorizontalScrollBarArrowWidth;
    private Color _borderColor = Color.Gray;

    /// <summary>
    /// When false, the property setters and resize skip Invalidate, and the paint and draw-item
    /// handlers return without drawing.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool InvalidateEnabled { get; set; } = true;

    public DoubleBufferedComboBox()
    {
    }

    /// <summary>
    /// The designer default matches the field initializer, so Gray is not serialized.
    /// </summary>
    [DefaultValue(typeof(Color), "Gray")]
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

    protected override void OnEnabledChanged(EventArgs e)
    {
        base.OnEnabledChanged(e);
        // Select(0, 0) puts the caret at the start with zero length, which clears any highlighted
        // text. The same call is repeated on focus changes, on resize and on text changes while
        // disabled.
        Select(0, 0);
    }

    protected override void OnGotFocus(EventArgs e)
    {
        base.OnGotFocus(e);
        Select(0, 0);
    }

    protected override void OnLostFocus(EventArgs e)
    {
        base.OnLostFocus(e);
        Select(0, 0);
    }

    protected override void OnResize(EventArgs e)
    {
        base.OnResize(e);
        if (InvalidateEnabled)
        {
            // Resize both clears the selection and invalidates, because the positions of the arrow
            // and the border depend on the client size.
            Select(0, 0);
            Invalidate();
        }
    }

    protected override void OnTextChanged(EventArgs e)
    {
        base.OnTextChanged(e);
        // This runs only while the box is disabled, so an enabled box keeps its caret position as
        // text changes.
        if (!Enabled)
        {
            Select(0, 0);
        }
    }

    protected override void OnDropDownStyleChanged(EventArgs e)
    {
        // DropDownList switches to owner-drawn rows and double-buffered user painting. Other
        // styles restore native drawing, which WndProc then overlays for DropDown.
        if (base.DropDownStyle == ComboBoxStyle.DropDownList)
        {
            DrawMode = DrawMode.OwnerDrawFixed;
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            UpdateStyles();
        }
        else
        {
            DrawMode = DrawMode.Normal;
            SetStyle(ControlStyles.UserPaint, false);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, false);
            SetStyle(ControlStyles.DoubleBuffer, false);
            SetStyle(ControlStyles.AllPaintingInWmPaint, false);
            UpdateStyles();
        }
        // The base call raises DropDownStyleChanged after the styles are switched, so handlers see
        // the new DrawMode.
        base.OnDropDownStyleChanged(e);
    }

    protected override void OnDrawItem(DrawItemEventArgs e)
    {
        if (!InvalidateEnabled)
        {
            return;
        }
        // The edit portion of a DropDownList is drawn by OnPaint, so only list rows are drawn
        // here. Index -1 means no item, and nothing is drawn for it.
        if ((e.State & DrawItemState.ComboBoxEdit) == DrawItemState.ComboBoxEdit)
        {
            return;
        }
        if (e.Index >= 0)
        {
            // Selected rows get a tint derived from BackColor: a light background (brightness over
            // 0.5) is darkened by 0.1, and a dark one is lightened by 0.3. Unselected rows use
            // BackColor unchanged.
            Color color = ((((e.State & DrawItemState.Selected) != DrawItemState.Selected) ? base.BackColor : ((!(base.BackColor.GetBrightness() > 0.5f)) ? ControlPaint.Light(base.BackColor, 0.3f) : ControlPaint.Dark(base.BackColor, 0.1f))));
            using SolidBrush solidBrush = new SolidBrush(color);
            e.Graphics.FillRectangle(solidBrush, e.Bounds);
            TextRenderer.DrawText(e.Graphics, base.Items[e.Index].ToString(), Font, e.Bounds, ForeColor, TextFormatFlags.Default);
            // DrawItem is raised after the default drawing, so subscribers can paint over the row.
            base.OnDrawItem(e);
        }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        // Only DropDownList uses UserPaint (see OnDropDownStyleChanged); DropDown is painted in
        // WndProc instead.
        if (!InvalidateEnabled || base.DropDownStyle != ComboBoxStyle.DropDownList)
        {
            return;
        }
        // Disabled text and arrow use a muted ForeColor: a bright foreground is darkened, and a
        // dark one is made very light.
        Color color = (base.Enabled ? ForeColor : ((!(ForeColor.GetBrightness() > 0.5f)) ? ControlPaint.LightLight(ForeColor) : ControlPaint.Dark(ForeColor)));
        using Pen pen = new Pen(_borderColor);
        using SolidBrush solidBrush = new SolidBrush(color);
        using SolidBrush solidBrush2 = new SolidBrush(BackColor);
        // Flat style shifts the arrow one pixel further left.
        int num = ((base.FlatStyle == FlatStyle.Flat) ? 1 : 0);
        e.Graphics.FillRectangle(solidBrush2, base.ClientRectangle);
        // The size is Width - 1 and Height - 1 because DrawRectangle covers one pixel beyond its
        // size. A 120x21 box gets a border from (0,0) to (119,20).
        e.Graphics.DrawRectangle(pen, 0, 0, base.ClientRectangle.Width - 1, base.ClientRectangle.Height - 1);
        // Example: a client width of 120, a button width of 17 and Flat style give an arrow from x
        // 108 to x 115 at mid-height, with its tip at x 111, four pixels lower.
        Point[] points = new Point[3]
        {
            new Point(base.ClientRectangle.Width - _buttonWidth - num + 6, base.ClientRectangle.Height / 2),
            new Point(base.ClientRectangle.Width - _buttonWidth - num + 13, base.ClientRectangle.Height / 2),
            new Point(base.ClientRectangle.Width - _buttonWidth - num + 9, base.ClientRectangle.Height / 2 + 4)
        };
        e.Graphics.FillPolygon(solidBrush, points);
        // Text starts 3 pixels in, is centred vertically and stops before the arrow area. A height
        // of 21 with a 15-pixel font gives y 2.
        Rectangle bounds = new Rectangle(3, (base.Height - Font.Height) / 2 - 1, base.ClientRectangle.Width - _buttonWidth - num - 3, base.ClientRectangle.Height - 4);
        TextRenderer.DrawText(e.Graphics, Text, Font, bounds, color);
    }

    protected override void WndProc(ref Message m)
    {
        // DropDownList and Simple styles go straight to the native handler; only DropDown is drawn
        // over here.
        if (base.DropDownStyle != ComboBoxStyle.DropDown)
        {
            base.WndProc(ref m);
        }
        else if (m.Msg == 15)
        {
            // While InvalidateEnabled is false, the paint message is not passed on, so nothing is
            // drawn for it.
            if (!InvalidateEnabled)
            {
                return;
            }
            IntPtr intPtr = BitmapHelper.BeginPaint(base.Handle, out var paintStruct);
            // A zero device context handle skips both the native handling and the overlay.
            if (!(intPtr == IntPtr.Zero))
            {
                m.Result = (IntPtr)1;
                // The native handler runs first. The background, border and arrow are then drawn
                // on the same device context before EndPaint.
                base.WndProc(ref m);
                Color color = (base.Enabled ? ForeColor : ((!(ForeColor.GetBrightness() > 0.5f)) ? ControlPaint.LightLight(ForeColor) : ControlPaint.Dark(ForeColor)));
                using Graphics graphics = Graphics.FromHdc(intPtr);
                using Pen pen = new Pen(_borderColor);
                using SolidBrush solidBrush = new SolidBrush(color);
                using SolidBrush solidBrush2 = new SolidBrush(BackColor);
                int num = ((base.FlatStyle == FlatStyle.Flat) ? 1 : 0);
                graphics.FillRectangle(solidBrush2, base.ClientRectangle);
                graphics.DrawRectangle(pen, 0, 0, base.ClientRectangle.Width - 1, base.ClientRectangle.Height - 1);
                Point[] points = new Point[3]
                {
                    new Point(base.ClientRectangle.Width - _buttonWidth - num + 6, base.ClientRectangle.Height / 2),
                    new Point(base.ClientRectangle.Width - _buttonWidth - num + 13, base.ClientRectangle.Height / 2),
                    new Point(base.ClientRectangle.Width - _buttonWidth - num + 9, base.ClientRectangle.Height / 2 + 4)
                };
                graphics.FillPolygon(solidBrush, points);
                BitmapHelper.EndPaint(base.Handle, in paintStruct);
            }
        }
        else if (m.Msg == 20)
        {
            // Message 20 carries a device context in WParam. The area is filled with BackColor,
            // and Result 1 marks the message handled without calling the native handler.
            if (!InvalidateEnabled)
            {
                return;
            }
            using (Graphics graphics2 = Graphics.FromHdcInternal(m.WParam))
            {
                using SolidBrush solidBrush3 = new SolidBrush(BackColor);
                graphics2.FillRectangle(solidBrush3, base.ClientRectangle);
            }
            m.Result = (IntPtr)1;
        }
        else
        {
            base.WndProc(ref m);
        }
    }
}
