/*
 * Sequential, unpadded layout pairing a bitmap info header with an optional colour table array,
 * which starts out null.
 */
using System.Runtime.InteropServices;
using Gartavan.ImageKit.Win;

namespace CropTools
{
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal class BitmapInfoBlock
	{
		internal BITMAPINFOHEADER Header;
		internal RGBQUAD[] ColorTable;
		internal BitmapInfoBlock()
		{
			Header = new BITMAPINFOHEADER();
			ColorTable = null;
		}

	}
}
