/*
 * Three hatch display choices. NonHatch is zero and therefore the default.
 */
using System.Windows.Forms;

namespace Gartavan.ImageKit.Win
{
    //===========================================================================
	//
	//	HatchPattern 列挙型
	//
	//===========================================================================
    public enum HatchPattern
    {
        NonHatch,
        ShowHatch,
        TransparentHatch,
        /// <summary>
        /// Alias of NonHatch. Both are zero and compare equal.
        /// </summary>
        None = NonHatch,
    }
}
