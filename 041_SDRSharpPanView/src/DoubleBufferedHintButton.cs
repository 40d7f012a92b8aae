/*
 * Paints a Button as usual and, when Hint is set, overlays the hint text in its bottom-right
 * corner on a mostly opaque patch of the back colour.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SDRSharp.PanView;

public class DoubleBufferedHintButton : Button, IInvalidable
{
    private string _hint = string.Empty;

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool InvalidateEnabled { get; set; } = true;

    public DoubleBufferedHintButton()
    {
    }

    [DefaultValue("")]
    public string Hint
    {
        get
        {
            return _hint;
        }
        set
        {
            _hint = value;
            if (InvalidateEnabled)
            {
                Invalidate();
            }
        }
    }

    protected override void OnPaint(PaintEventArgs pevent)
    {
        // With InvalidateEnabled false, even the base button painting is skipped.
        if (!InvalidateEnabled)
        {
            return;
        }
        base.OnPaint(pevent);
        // A null or empty hint draws no overlay.
        if (!string.IsNullOrEmpty(_hint))
        {
            using Font font = new Font("Segoe UI", 8f);
            using SolidBrush brush = new SolidBrush(ForeColor);
            using SolidBrush brush2 = new SolidBrush(Color.FromArgb(200, BackColor));
            SizeF sizeF = pevent.Graphics.MeasureString(_hint, font);
            // The box sits 2 pixels past the right and bottom edges. On an 80x30 button, a 20x14
            // hint spans (62,18) to (82,32).
            RectangleF rectangleF = new RectangleF((float)base.Width - sizeF.Width + 2f, (float)base.Height - sizeF.Height + 2f, sizeF.Width, sizeF.Height);
            pevent.Graphics.FillRectangle(brush2, rectangleF);
            pevent.Graphics.DrawString(_hint, font, brush, rectangleF);
        }
    }
}
