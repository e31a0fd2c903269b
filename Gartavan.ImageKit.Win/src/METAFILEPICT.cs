/*
 * Mirrors the Win32 metafile picture record. With default alignment, hMF sits at offset 12 in a
 * 32-bit process and at offset 16 in a 64-bit one.
 */
using System;
using System.Runtime.InteropServices;

namespace Gartavan.ImageKit.Win
{
    //===========================================================================
	//
	//	METAFILEPICT 構造体
	//
	//===========================================================================
    [StructLayout(LayoutKind.Sequential)]
    internal struct METAFILEPICT
    {
        internal int mm;
        internal int xExt;
        internal int yExt;
        internal IntPtr hMF;
    }
}
