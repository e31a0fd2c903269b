/*
 * Groups three Int32 values and two flags. Boolean fields without an attribute marshal as 4-byte
 * BOOL, so the native record is 20 bytes.
 */
using System;
using System.Runtime.InteropServices;

namespace Gartavan.ImageKit.Win
{
    //===========================================================================
	//
	//	GRAD 構造体
	//
	//===========================================================================
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct GRAD
    {
        internal Int32 lGridnum;
        internal Int32 lImgnum;
        internal Boolean bGrad;
        internal Boolean bText;
        internal Int32 iGradlen;
    }
}
