/*
 * Positions for placing content inside a rectangle. None is zero, so a default Align means no
 * alignment has been chosen.
 */
using System.Windows.Forms;

namespace Gartavan.ImageKit.Win
{
    //===========================================================================
	//
	//	Align 列挙型
	//
	//===========================================================================
    public enum Align
    {
        None,
    	Center,
    	TopLeft,
    	MiddleLeft,
    	BottomLeft,
    	TopCenter,
    	BottomCenter,
        TopRight,
        MiddleRight,
        BottomRight,
    };
}
