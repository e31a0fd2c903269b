/*
 * Axes that a mouse wheel can scroll. Disable is zero, so a default value is Disable.
 */
using System.Windows.Forms;

namespace Gartavan.ImageKit.Win
{
    //===========================================================================
	//
	//	WheelDirection 列挙型
	//
	//===========================================================================
    public enum WheelDirection
    {
        Disable,
        Vertical,
        Horizontal,
    }
}
