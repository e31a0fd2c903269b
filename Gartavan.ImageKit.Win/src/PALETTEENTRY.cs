/*
 * Mirrors a Win32 palette entry: four bytes in red, green, blue, flags order, the reverse of the
 * colour order in RGBQUAD.
 */
using System.Runtime.InteropServices;

namespace Gartavan.ImageKit.Win
{
    //===========================================================================
	//
	//	PALETTEENTRY 構造体
	//
	//===========================================================================
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct PALETTEENTRY
    {
        internal byte peRed;
        internal byte peGreen;
        internal byte peBlue;
        internal byte peFlags;
    }
}
