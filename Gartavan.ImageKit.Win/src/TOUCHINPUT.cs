/*
 * Mirrors the Win32 touch input record. Without StructLayout it is still laid out sequentially,
 * which is the C# default for structs.
 */
using System;

namespace Gartavan.ImageKit.Win
{
    //===========================================================================
	//
	//	TOUCHINPUT 構造体
	//
	//===========================================================================
    struct TOUCHINPUT
    {
        /// <summary>
        /// Win32 reports touch positions in hundredths of a physical screen pixel.
        /// </summary>
        internal int x;
        internal int y;
        internal IntPtr hSource;
        internal int dwID;
        internal int dwFlags;
        internal int dwMask;
        internal int dwTime;
        internal IntPtr dwExtraInfo;
        internal int cxContact;
        internal int cyContact;
    }
}
