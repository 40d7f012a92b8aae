/*
 * Declares a TableLayoutPanel subclass with an empty constructor, so TableLayoutPanel does all the
 * work.
 */
using System.Windows.Forms;

namespace SDRSharp.PanView;

public class DoubleBufferedTableLayoutPanel : TableLayoutPanel
{
    public DoubleBufferedTableLayoutPanel()
    {
    }
}
