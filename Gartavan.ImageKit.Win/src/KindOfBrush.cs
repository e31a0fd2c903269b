/*
 * Brush kinds for filling shapes. Solid is zero and so is the default, while None comes last with
 * the value 4.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Gartavan.ImageKit.Win
{
    //===========================================================================
	//
	//	KindOfBrush 列挙型
	//
	//===========================================================================
    public enum KindOfBrush
    {
        Solid,
        HatchBrush,
        LinearGradientBrush,
        TextureBrush,
        None,
    }
}
