/*
 * Pairs a System.Drawing Image with a double. Copying the struct copies the Image reference, so
 * the copies share one image object.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Gartavan.ImageKit.Win
{
    //===========================================================================
	//
	//	IMAGE_ARRAY 構造体
	//
	//===========================================================================
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct IMAGE_ARRAY
    {
        internal Image Image;
        internal Double AspectRatio;
    }
}
