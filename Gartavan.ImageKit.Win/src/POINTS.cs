/*
 * A pair of 16-bit coordinates taking 4 bytes. C# structs use sequential layout by default.
 */
namespace Gartavan.ImageKit.Win
{
    //===========================================================================
	//
	//	POINTS 構造体
	//
	//===========================================================================
    struct POINTS
    {
        internal short x;
        internal short y;
    }
}
