/*
 * Describes an image for native code. Default packing gives a 20-byte record.
 */
using System;
using System.Runtime.InteropServices;

namespace Gartavan.ImageKit.Win
{
    //===========================================================================
	//
	//	IKIMAGE_INFO 構造体
	//
	//===========================================================================
    [StructLayout(LayoutKind.Sequential)]
    internal struct IKIMAGE_INFO
    {
        internal short BitCount;
        internal short PalCount;
        internal int WidthByte;
        /// <summary>
        /// Marshals as a 4-byte BOOL at offset 8, which places ImageSize at 12 and ImageType at 16.
        /// </summary>
        [MarshalAs(UnmanagedType.Bool)]
        internal Boolean Gray;
        internal int ImageSize;
        internal short ImageType;
    }
}
