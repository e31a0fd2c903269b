/*
 * Mirrors the Win32 gesture record. Default alignment pads the IntPtr and ulong fields, so the
 * size of the record differs between 32-bit and 64-bit processes.
 */
using System;
using System.Runtime.InteropServices;

namespace Gartavan.ImageKit.Win
{
    //===========================================================================
	//
	//	GESTUREINFO 構造体
	//
	//===========================================================================
    [StructLayout(LayoutKind.Sequential)]
    struct GESTUREINFO
    {
        /// <summary>
        /// Win32 expects the structure size in this field.
        /// </summary>
        internal int cbSize;
        internal int dwFlags;
        internal int dwID;
        internal IntPtr hwndTarget;
        internal POINTS ptsLocation;
        internal int dwInstanceID;
        internal int dwSequenceID;
        internal ulong ullArguments;
        internal uint cbExtraArgs;
    }
}
