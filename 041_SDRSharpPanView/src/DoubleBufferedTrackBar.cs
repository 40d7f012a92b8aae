/*
 * Declares a ColorSlider subclass that adds nothing; its behaviour comes from ColorSlider.
 */
using System.Windows.Forms;

namespace SDRSharp.PanView;

public class DoubleBufferedTrackBar : ColorSlider
{
	public DoubleBufferedTrackBar()
	{
	}
}
