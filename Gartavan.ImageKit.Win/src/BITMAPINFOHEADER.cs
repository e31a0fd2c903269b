/*
 * Mirrors the Win32 40-byte bitmap info header. Pack = 1 keeps every offset identical to the
 * native DIB layout.
 */
using System.Runtime.InteropServices;

namespace Gartavan.ImageKit.Win
{
    //===========================================================================
	//
	//	BITMAPINFOHEADER 構造体
	//
	//===========================================================================
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct BITMAPINFOHEADER
    {
        internal uint biSize;
        internal int biWidth;
        /// <summary>
        /// A positive height means rows are stored bottom-up and a negative one means top-down. The
        /// row count is the absolute value.
        /// </summary>
        internal int biHeight;
        internal ushort biPlanes;
        internal ushort biBitCount;
        internal uint biCompression;
        internal uint biSizeImage;
        internal int biXPelsPerMeter;
        internal int biYPelsPerMeter;
        internal uint biClrUsed;
        internal uint biClrImportant;
    }
}
