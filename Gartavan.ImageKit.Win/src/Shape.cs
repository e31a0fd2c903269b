/*
 * Outline shapes, used by EDIT_OBJECT.BorderShape. Rectangle is zero and so is the default.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Gartavan.ImageKit.Win
{
    //===========================================================================
	//
	//	Shape 列挙型
	//
	//===========================================================================
    public enum Shape
    {
        Rectangle,
        RoundRectangle,
        Ellipse,
    }
}
