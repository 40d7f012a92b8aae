/*
 * Declares a Panel subclass with an empty constructor, so Panel does all the layout and drawing.
 */
using System.Windows.Forms;

namespace SDRSharp.PanView;

public class DoubleBufferedPanel : Panel
{
	public DoubleBufferedPanel()
	{
	}
}
