/*
 * The values 0 to 7 run clockwise from UpLeft, so adding 4 modulo 8 gives the opposite direction:
 * Up (1) becomes Down (5).
 */
using System.Windows.Forms;

namespace Gartavan.ImageKit.Win
{
    //===========================================================================
	//
	//	ScrollDirection 列挙型
	//
	//===========================================================================
    public enum ScrollDirection
    {
        UpLeft,
        Up,
        UpRight,
        Right,
        DownRight,
        Down,
        DownLeft,
        Left,
    }
}
