/*
 * Mirrors a Win32 DIB colour-table entry: blue, green and red, then a reserved byte, giving four
 * bytes per entry.
 */
using System.Runtime.InteropServices;

namespace Gartavan.ImageKit.Win
{
    //===========================================================================
	//
	//	RGBQUAD 構造体
	//
	//===========================================================================
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct RGBQUAD
    {
        internal byte rgbBlue;
        internal byte rgbGreen;
        internal byte rgbRed;
        internal byte rgbReserved;
    }
}
