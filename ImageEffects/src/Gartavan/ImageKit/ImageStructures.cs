/*
 * Plain data structs shared by the filters. AreaSelectMode lists the selection shapes. BMPINFO
 * holds a locked bitmap together with the pixel most recently read or about to be written: the
 * pixel accessor fills its colour and index fields, and the filters read those fields back or set
 * them before a write. The smaller structs group colour boxes, palette ranges, processing extents,
 * progress bounds and palette entries.
 */
using System;
using System.Drawing.Imaging;

namespace Gartavan.ImageKit
{
		public enum AreaSelectMode : int
		{
				EffectMask = 0,
				EffectAll = 1,
				EffectPolygon = 2,
				EffectEllipse = 3,
				/// <summary>
				/// Rectangle has the same value, 2, as EffectPolygon, so the two cannot be told
				/// apart once converted to int.
				/// </summary>
				Rectangle = EffectPolygon,
		}

		internal struct BMPINFO
		{
				public BitmapData BmpData;
				public byte byRed;
				public byte GreenValue;
				public byte BlueValue;
				public byte PaletteIndex;
				public byte AlphaValue;
				public bool bPalRgb;
				public IntPtr PixelPointer;
				public int ByteOffset;
				public int RowStartByte;
				public int RowEndByte;
				public byte PixelByte;
				public ushort PixelUShort;
				public uint PixelUInt;
				public bool bGray;
				public int iPixBit;
				public int PixelWidth;
				public int PixelHeight;
				public int cxPixMax;
				public int cyPixMax;
				public int iWidByte;
				public int iPalCnt;
				public RGB[] rgbPal;
		}

		internal struct BOXINFO
		{
				public byte byRed1;
				public byte byRed2;
				public byte GreenMin;
				public byte GreenMax;
				public byte BlueMin;
				public byte BlueMax;
				public uint uiPixel;
		}

		internal struct PALINFO
		{
				public int[] StartIndices;
				public int[] iEnd;
				public int iPalUse;
		}

		internal struct PROCEXT
		{
				public int StartX;
				public int EndX;
				public int StartY;
				public int EndY;
		}

		internal struct PROGRESS
		{
				public int Start;
				public int iEnd;
		}

		internal struct RGB
		{
				public byte byRed;
				public byte byGre;
				public byte byBlu;
				public byte byRev;
		}
}
