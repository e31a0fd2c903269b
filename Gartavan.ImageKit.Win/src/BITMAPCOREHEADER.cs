/*
 * Mirrors the Win32 12-byte core bitmap header, whose width and height are 16-bit. Pack = 1 keeps
 * the fields unpadded, so bcSize reads 12 rather than the 40 of BITMAPINFOHEADER.
 */
using System.Runtime.InteropServices;

namespace Gartavan.ImageKit.Win
{
    //===========================================================================
	//
	//	BITMAPCOREHEADER 構造体
	//
	//===========================================================================
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct BITMAPCOREHEADER
    {
        public uint bcSize;
        public ushort bcWidth;
        public ushort bcHeight;
        public ushort bcPlanes;
        public ushort bcBitCount;
    }
}
