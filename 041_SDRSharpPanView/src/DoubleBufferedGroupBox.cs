/*
 * Declares a GroupBox subclass whose empty constructor adds no behaviour, so GroupBox does all the
 * drawing.
 */
using System.Windows.Forms;

namespace SDRSharp.PanView;

public class DoubleBufferedGroupBox : GroupBox
{
	public DoubleBufferedGroupBox()
	{
	}
}
