/*
 * Helpers of the scanning class that turn what a TWAIN source delivers into usable sizes, settings
 * and bitmaps. They cover paper sizes in scan units, film light-path capabilities, and
 * device-independent bitmaps (DIBs) held in global memory. GetBmpHandle reads the current units
 * and bit order through co and derives a pixels-per-metre resolution. It then either patches the
 * DIB header in place or passes 16-bit gray and 48-bit RGB data to GetBmpHead1 or GetBmpHead2,
 * which build a new 24-bit DIB. ReversalBmp flips rows and swaps red and blue in place, and
 * DIB_To_Bitmap copies a DIB into a System.Drawing Bitmap with its resolution and palette.
 * GetLineBytes and GetNumPaletteColors are shared by all of these to find the padded row size and
 * where pixel data starts after the header.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Imaging;

namespace Gartavan.ImageKit
{
	/// <summary>
	/// 扫描操作类
	/// </summary>
	public partial class Scan
	{
		/// <summary>
		/// 获取指定扫描区域和分辨率所需的纸张尺寸
		/// </summary>
		/// <param name="Unit"></param>
		/// <param name="XRes"></param>
		/// <param name="YRes"></param>
		/// <param name="XResolution"></param>
		/// <param name="YResolution"></param>
		/// <param name="ScanPaperType"></param>
		/// <returns></returns>
		private SizeF GetScanPaperSize(ScanUnit Unit, int XRes, int YRes, float XResolution, float YResolution, ScanPaperSize ScanPaperType)
		{
			// pszCount holds the paper size in tenths of a millimetre (A4 is 2100 by 2970), and
			// pszInch holds the exact inch size for the US formats only. pszCountX is the result
			// in the requested unit. A paper type not in the switch leaves both empty, so every
			// unit yields 0 by 0.
			SizeF pszCount = new SizeF();
			SizeF pszInch = new SizeF();
			SizeF pszCountX = new SizeF();

			int nScanPaperType;

			// Negative enum values are folded onto their positive counterpart, so a paper type and
			// its negated value give the same size.
			nScanPaperType = (int)ScanPaperType;
			if (nScanPaperType < 0) { nScanPaperType *= -1; }
			ScanPaperType = (ScanPaperSize)nScanPaperType;

			switch (ScanPaperType)
			{
				case ScanPaperSize.A4Letter:
					pszCount.Width = 2100;
					pszCount.Height = 2970;
					break;

				case ScanPaperSize.B5Letter:
					pszCount.Width = 1820;
					pszCount.Height = 2570;
					break;

				case ScanPaperSize.USLetter:
					pszCount.Width = 2160;
					pszCount.Height = 2800;
					pszInch.Width = 8.5F;
					pszInch.Height = 11.0F;
					break;

				case ScanPaperSize.USLegal:
					pszCount.Width = 2160;
					pszCount.Height = 3560;
					pszInch.Width = 8.5F;
					pszInch.Height = 14.0F;
					break;

				case ScanPaperSize.A5:
					pszCount.Width = 1480;
					pszCount.Height = 2100;
					break;

				case ScanPaperSize.B4:
					pszCount.Width = 2500;
					pszCount.Height = 3530;
					break;

				case ScanPaperSize.ISOB5:
					pszCount.Width = 1760;
					pszCount.Height = 2500;
					break;

				case ScanPaperSize.B6:
					pszCount.Width = 1250;
					pszCount.Height = 1760;
					break;

				case ScanPaperSize.USLedger:
					pszCount.Width = 2800;
					pszCount.Height = 4320;
					pszInch.Width = 11.0F;
					pszInch.Height = 17.0F;
					break;

				case ScanPaperSize.USExecutive:
					pszCount.Width = 1840;
					pszCount.Height = 2670;
					pszInch.Width = 7.25F;
					pszInch.Height = 10.5F;
					break;

				case ScanPaperSize.A3:
					pszCount.Width = 2970;
					pszCount.Height = 4200;
					break;

				case ScanPaperSize.A6:
					pszCount.Width = 1050;
					pszCount.Height = 1480;
					break;

				case ScanPaperSize.C4:
					pszCount.Width = 2290;
					pszCount.Height = 3240;
					break;

				case ScanPaperSize.C5:
					pszCount.Width = 1620;
					pszCount.Height = 2290;
					break;

				case ScanPaperSize.C6:
					pszCount.Width = 1140;
					pszCount.Height = 1620;
					break;

				case ScanPaperSize.A7:
					pszCount.Width = 740;
					pszCount.Height = 1050;
					break;

				case ScanPaperSize.A8:
					pszCount.Width = 520;
					pszCount.Height = 740;
					break;

				case ScanPaperSize.JISB4:
					pszCount.Width = 2570;
					pszCount.Height = 3640;
					break;

				case ScanPaperSize.JISB6:
					pszCount.Width = 1280;
					pszCount.Height = 1820;
					break;

				case ScanPaperSize.JISB7:
					pszCount.Width = 910;
					pszCount.Height = 1280;
					break;

				case ScanPaperSize.JISB8:
					pszCount.Width = 640;
					pszCount.Height = 910;
					break;

				case ScanPaperSize.USStatement:
					pszCount.Width = 1400;
					pszCount.Height = 2160;
					pszInch.Width = 5.5F;
					pszInch.Height = 8.5F;
					break;

				case ScanPaperSize.BusinessCard:
					pszCount.Width = 900;
					pszCount.Height = 550;
					break;

			}

			// Units other than Inch, Centimeter, Pixel and Millimeter match no case and return an
			// empty SizeF.
			switch (Unit)
			{
				case ScanUnit.Inch:
					// US formats return their exact inch size. Metric ones are converted from
					// tenths of a millimetre, e.g. A4 width 2100 / 100 / 2.54 = 8.27 in.
					if (pszInch.IsEmpty)
					{
						pszCountX.Width = (float)(pszCount.Width / 100F / 2.54);
						pszCountX.Height = (float)(pszCount.Height / 100F / 2.54);
					}
					else
					{
						pszCountX = pszInch;
					}
					break;

				case ScanUnit.Centimeter:
					pszCountX.Width = pszCount.Width / 100F;
					pszCountX.Height = pszCount.Height / 100F;
					break;

				// Pixel size is inches times the dots per inch in XRes/YRes, scaled again by
				// XResolution/YResolution when that is not 1. The inch value here always comes
				// from the metric counts, so US Letter width is 2160 / 254 = 8.504 in rather than
				// 8.5.
				case ScanUnit.Pixel:
					if (XResolution != 1.0)
						pszCountX.Width = XResolution * XRes * (float)(pszCount.Width / 100F / 2.54);
					else
						pszCountX.Width = XRes * (float)(pszCount.Width / 100F / 2.54);

					if (YResolution != 1.0)
						pszCountX.Height = YResolution * YRes * (float)(pszCount.Height / 100F / 2.54);
					else
						pszCountX.Height = YRes * (float)(pszCount.Height / 100F / 2.54);


					// Rounds half up to whole pixels: A4 width at 300 dpi is 8.2677 x 300 =
					// 2480.3, giving 2480.
					pszCountX.Width = (float)Math.Floor(pszCountX.Width + 0.5);
					pszCountX.Height = (float)Math.Floor(pszCountX.Height + 0.5);
					break;

				case ScanUnit.Millimeter:
					pszCountX.Width = pszCount.Width / 10F;
					pszCountX.Height = pszCount.Height / 10F;
					break;
			}

			return pszCountX;
		}

		/// <summary>
		/// 设置胶片扫描所用的光路
		/// </summary>
		/// <param name="iScanMode"></param>
		/// <returns></returns>
		private bool GetFirstPixelBlack(ScanMode iScanMode)
		{
			int nScanMode;

			// Film modes turn the light path capability on, then set capability 0x803D to 0 for
			// PositiveFilm1 and to 1 for PositiveFilm2. Either failed set returns false.
			if (iScanMode == ScanMode.PositiveFilm1 || iScanMode == ScanMode.PositiveFilm2)
			{
				nScanMode = 1;
				// ICAP_LIGHTPATH
				if (!co.SetCapability((ushort)TwICap.LightPath, TwTy.TWTY_UINT16, nScanMode))
					return false;

				if (iScanMode == ScanMode.PositiveFilm1)
					nScanMode = 0;
				else
					nScanMode = 1;

				if (!co.SetCapability((ushort)0x803D, TwTy.TWTY_UINT16, nScanMode))
					return false;
			}
			else
			{

				// Any other mode sets the light path to 0 and ignores whether that succeeded, so
				// this branch always ends in true.
				nScanMode = 0;
				co.SetCapability((ushort)TwICap.LightPath, TwTy.TWTY_UINT16, nScanMode);
			}

			return true;
		}

		/// <summary>
		/// 获取BmpHandle
		/// </summary>
		/// <param name="BmpHandle"></param>
		/// <param name="ImageInfo"></param>
		/// <param name="BitOrder"></param>
		/// <param name="Settings"></param>
		/// <returns></returns>
		private IntPtr GetBmpHandle(IntPtr BmpHandle, TW_IMAGEINFO ImageInfo, out int BitOrder, ScanSettings Settings)
		{
			uint Bpfx, Size;
			IntPtr CopyBmpHandle;
			int nXResolution, nYResolution;
			int nValue = 0;
			ScanUnit uniValue;
			// ICAP_UNITS
			co.GetCapability((ushort)0x0102, TwMsg.MSG_GETCURRENT, ref nValue);
			// nValue starts at 0, so if the unit query leaves it unchanged the unit is taken as
			// enum value 0.
			uniValue = (ScanUnit)nValue;
			// The starting resolution is the reported value truncated to an integer, treated as
			// dots per inch.
			nXResolution = (int)ImageInfo.XResolution.ToFloat();
			nYResolution = (int)ImageInfo.YResolution.ToFloat();

			// Resolution is only corrected when the driver UI is suppressed; with the UI shown the
			// reported value is used as is.
			if (Settings.UserInterface == ScanUserInterface.Suppress)
			{
				// For ScanMode values 3 to 6, thumbnail modes get resolution 0, which stays 0 pels
				// per metre and is later skipped by DIB_To_Bitmap. The other modes in that range
				// convert only when the reported value has a fractional part.
				if ((int)Settings.ScanMode >= 3 && (int)Settings.ScanMode <= 6)
				{
					if (Settings.ScanMode == ScanMode.CameraThumbnail || Settings.ScanMode == ScanMode.CameraThumbnailArray)
					{
						nXResolution = nYResolution = 0;
					}
					else
					{
						if (ImageInfo.XResolution.Frac != 0)
							nXResolution = ConvertToInch(ImageInfo.XResolution.ToFloat(), uniValue);

						if (ImageInfo.YResolution.Frac != 0)
							nYResolution = ConvertToInch(ImageInfo.YResolution.ToFloat(), uniValue);
					}
				}
				else
				{
					// In other modes the reported value is converted to per inch only when the
					// settings ask for a resolution (not -1) that differs from the whole part the
					// device reports.
					if (Settings.XResolution != -1 && Settings.XResolution != ImageInfo.XResolution.Whole)
					{
						nXResolution = ConvertToInch(ImageInfo.XResolution.ToFloat(), uniValue);
					}

					if (Settings.YResolution != -1 && Settings.YResolution != ImageInfo.YResolution.Whole)
					{
						nYResolution = ConvertToInch(ImageInfo.YResolution.ToFloat(), uniValue);
					}
				}
			}

			// Both axes end in pixels per metre, the unit of the BITMAPINFOHEADER fields, e.g. 300
			// becomes 11811.
			nXResolution = DpiToPelsPerMeter(nXResolution);
			nYResolution = DpiToPelsPerMeter(nYResolution);

			// The default of 1 stands if the bit-order query writes nothing. The value goes out
			// through BitOrder and is passed to the converters.
			nValue = 1;
			// ICAP_BITORDER
			co.GetCapability((ushort)TwICap.BitOrder, TwMsg.MSG_GETCURRENT, ref nValue);
			BitOrder = nValue;

			// Compressed transfers are not touched, and the caller gets IntPtr.Zero.
			if (ImageInfo.Compression != 0)
			{
				return IntPtr.Zero;
			}

			// In TWAIN, pixel type 1 is gray and 2 is RGB. These two deep formats are converted
			// into a new 24-bit DIB whose handle is returned, and the original block stays with
			// the caller.
			if (ImageInfo.BitsPerPixel == 16 && ImageInfo.PixelType == 1)
			{
				return GetBmpHead1(BmpHandle, nXResolution, nYResolution, (TwBO)BitOrder);
			}

			if (ImageInfo.BitsPerPixel == 48 && ImageInfo.PixelType == 2)
			{
				return GetBmpHead2(BmpHandle, nXResolution, nYResolution, (TwBO)BitOrder);
			}

			// Every other format is patched in place, and IntPtr.Zero tells the caller no new
			// handle was made.
			CopyBmpHandle = co.GlobalLock(BmpHandle);
			if (CopyBmpHandle == IntPtr.Zero)
				return IntPtr.Zero;

			NativeMethods.BITMAPINFOHEADER BmpHeader = (NativeMethods.BITMAPINFOHEADER)Marshal.PtrToStructure(CopyBmpHandle, typeof(NativeMethods.BITMAPINFOHEADER));

			// biSizeImage is recomputed from the padded row size and biHeight. For example, 100
			// pixels at 24 bits give 300-byte rows, and 100 rows give 30000 bytes.
			Bpfx = (uint)(GetLineBytes(BmpHeader.biWidth * BmpHeader.biBitCount));
			Size = (uint)(BmpHeader.biHeight * Bpfx);

			BmpHeader.biSizeImage = Size;
			// Resolution already in the header wins; only zero fields take the value derived
			// above.
			if (BmpHeader.biXPelsPerMeter == 0)
				BmpHeader.biXPelsPerMeter = nXResolution;

			if (BmpHeader.biYPelsPerMeter == 0)
				BmpHeader.biYPelsPerMeter = nYResolution;

			// Writes the patched header back into the locked block before unlocking it.
			Marshal.StructureToPtr(BmpHeader, CopyBmpHandle, false);

			co.GlobalUnlock(BmpHandle);

			return IntPtr.Zero;
		}

		/// <summary>
		/// 将分辨率换算为每英寸的值
		/// </summary>
		/// <param name="X"></param>
		/// <param name="Y"></param>
		/// <returns></returns>
		private int ConvertToInch(float X, ScanUnit Y)
		{
			// Turns a resolution in the current units into dots per inch by multiplying by that
			// unit's count per inch and rounding half up: 118.11 per centimetre x 2.54 = 300. Inch
			// and Pixel values are only truncated, and an unknown unit gives 0.
			int nResult = 0;

			switch (Y)
			{
				case ScanUnit.Inch:
					{
						nResult = (int)X;
						break;
					}
				case ScanUnit.Centimeter:
					{
						nResult = (int)Math.Floor(X * 2.54 + 0.5);
						break;
					}
				case ScanUnit.Pica:
					{
						nResult = (int)Math.Floor(X * 6f + 0.5);
						break;
					}
				case ScanUnit.Point:
					{
						nResult = (int)Math.Floor(X * 72f + 0.5);
						break;
					}
				case ScanUnit.Twip:
					{
						nResult = (int)Math.Floor(X * 1440f + 0.5);
						break;
					}
				case ScanUnit.Pixel:
					{
						nResult = (int)X;
						break;
					}
				case ScanUnit.Millimeter:
					{
						nResult = (int)Math.Floor(X * 25.4 + 0.5);
						break;
					}
			}

			return nResult;
		}

		/// <summary>
		/// 将16位灰度数据转换为24位RGB数据
		/// </summary>
		/// <param name="hDIB"></param>
		/// <param name="XResolution"></param>
		/// <param name="YResolution"></param>
		/// <param name="Order"></param>
		/// <returns></returns>
		private IntPtr GetBmpHead1(IntPtr hDIB, int XResolution, int YResolution, TwBO Order)
		{
			// Builds a new 24-bit DIB from a 16-bit-per-sample gray DIB. If the source cannot be
			// locked it returns IntPtr.Zero. On allocation or lock failure of the new block it
			// returns the original hDIB unchanged.
			NativeMethods.BITMAPINFOHEADER HeaderNew = new NativeMethods.BITMAPINFOHEADER(), Header, HeaderRest;
			IntPtr hNewDIB, ToSource, Target;
			int BmpInfoHeaderSize, Offset, SourcePixelBits, TargetPixelBits;
			int TargetLineByteCount, TargetOffset, i, j, k;
			ushort shortTemp;
			byte[] wPixelTemp = new byte[3];

			ToSource = co.GlobalLock(hDIB);
			if (ToSource == IntPtr.Zero)
				return IntPtr.Zero;

			Header = (NativeMethods.BITMAPINFOHEADER)Marshal.PtrToStructure(ToSource, typeof(NativeMethods.BITMAPINFOHEADER));

			BmpInfoHeaderSize = Marshal.SizeOf(typeof(NativeMethods.BITMAPINFOHEADER));
			// Offset skips the header and any palette or bit masks, so it points at the first
			// source row.
			Offset = BmpInfoHeaderSize + GetNumPaletteColors(ToSource);
			// SourcePixelBits is a row size in bytes, not bits: width 100 at 16 bits gives 200
			// bytes, while the 24-bit target row below gives 300.
			SourcePixelBits = GetLineBytes(Header.biWidth * Header.biBitCount);
			HeaderNew.biSize = (uint)BmpInfoHeaderSize;
			HeaderNew.biWidth = Header.biWidth;
			HeaderNew.biHeight = Header.biHeight;
			HeaderNew.biPlanes = 1;
			HeaderNew.biBitCount = 24;
			HeaderNew.biCompression = 0;
			HeaderNew.biSizeImage = (uint)(GetLineBytes(HeaderNew.biWidth * HeaderNew.biBitCount) * HeaderNew.biHeight);
			HeaderNew.biXPelsPerMeter = 0;
			HeaderNew.biYPelsPerMeter = 0;
			HeaderNew.biClrUsed = 0;
			HeaderNew.biClrImportant = 0;
			TargetOffset = BmpInfoHeaderSize;    // Since is no color, not add
			TargetPixelBits = GetLineBytes(Header.biWidth * 24);
			TargetLineByteCount = TargetPixelBits * Header.biHeight;

			// The new block holds only the header and the pixel rows, matching TargetOffset; no
			// palette is written.
			hNewDIB = co.GlobalAlloc((uint)TargetLineByteCount + (uint)TargetOffset);
			if (hNewDIB == IntPtr.Zero)
			{
				co.GlobalUnlock(hDIB);
				return hDIB;
			}

			Target = co.GlobalLock(hNewDIB);
			if (Target == IntPtr.Zero)
			{
				co.GlobalUnlock(hDIB);
				co.GlobalFree(hNewDIB);
				return hDIB;
			}

			int i_Copy = 0;
			int i_Offset = 0;
			int nByteWritten = 0;      // Keeps track of bytes read in the source row
			int nTargetWritten = 0;    // Keeps track of bytes written in the target row
			int iToSourceNum = 0, iTargetNum = 0;
			byte[] TargetBmp = new byte[3];

			// HeaderRest is a copy of the new header, so its resolution fields can be filled after
			// the pixel loop and the header written last.
			HeaderRest = HeaderNew;
			// Rows are walked in stored order, so the output keeps the source's row orientation.
			// i_Copy and i_Offset are the starts of the current source and target rows.
			for (i = 0; i < Header.biHeight; i++)
			{
				for (j = 0; j < Header.biWidth; j++)
				{
					iToSourceNum = Offset + i_Copy + nByteWritten;

					iTargetNum = TargetOffset + i_Offset + nTargetWritten;

					// Each 16-bit sample (low byte first, as in a DIB) is reduced to 8 bits using
					// its high byte, whatever the bit order. The byte is copied into all three
					// channels to give gray as RGB.
					shortTemp = (ushort)Marshal.ReadInt16(ToSource, iToSourceNum);

					if (Order == TwBO.MSBFirst)
						wPixelTemp[0] = (byte)(shortTemp >> 8);
					else
						wPixelTemp[0] = (byte)(shortTemp >> 8);

					for (k = 0; k < 3; k++)
					{
						TargetBmp[k] = wPixelTemp[0];
					}

					Marshal.Copy(TargetBmp, 0, System.IntPtr.Add(Target, iTargetNum), 3);

					// Each pixel consumes 2 source bytes and writes 3 target bytes. Padding at the
					// row end is skipped by jumping to the next row start.
					nByteWritten += 2;
					nTargetWritten += 3;
				}

				i_Copy += SourcePixelBits;
				i_Offset += TargetPixelBits;

				nByteWritten = nTargetWritten = 0;
			}


			// A zero source resolution is filled in from the argument on both headers; otherwise
			// the source's own value is carried over to the new one.
			if (Header.biXPelsPerMeter == 0)
				Header.biXPelsPerMeter = HeaderRest.biXPelsPerMeter = (int)XResolution;
			else
				HeaderRest.biXPelsPerMeter = Header.biXPelsPerMeter;

			if (Header.biYPelsPerMeter == 0)
				Header.biYPelsPerMeter = HeaderRest.biYPelsPerMeter = (int)YResolution;
			else
				HeaderRest.biYPelsPerMeter = Header.biYPelsPerMeter;


			// Both headers are written back. The source keeps its updated resolution, and the new
			// block gets its header at offset 0, ahead of the pixels written from TargetOffset.
			Marshal.StructureToPtr(Header, ToSource, false);
			Marshal.StructureToPtr(HeaderRest, Target, false);


			// The source block is only unlocked here, not freed, so the caller holds both handles
			// afterwards.
			co.GlobalUnlock(hDIB);
			co.GlobalUnlock(hNewDIB);

			return hNewDIB;
		}

		/// <summary>
		/// 生成新的数据，原数据强制转为RGB模式
		/// </summary>
		/// <param name="hDIB"></param>
		/// <param name="XResolution"></param>
		/// <param name="YResolution"></param>
		/// <param name="Order"></param>
		/// <returns></returns>
		private IntPtr GetBmpHead2(IntPtr hDIB, int XResolution, int YResolution, TwBO Order)
		{
			NativeMethods.BITMAPINFOHEADER HeaderNew = new NativeMethods.BITMAPINFOHEADER(), Header, HeaderRest;
			IntPtr hNewDIB, ToSource, Target;
			int BmpInfoHeaderSize, Offset, SourcePixelBits, TargetPixelBits;
			int TargetLineByteCount, TargetOffset, i, j, k;

			// Same flow as GetBmpHead1, but for three 16-bit samples per pixel, giving one 8-bit
			// sample per channel in the new 24-bit DIB.
			ToSource = co.GlobalLock(hDIB);
			if (ToSource == IntPtr.Zero)
			{
				return IntPtr.Zero;
			}

			Header = (NativeMethods.BITMAPINFOHEADER)Marshal.PtrToStructure(ToSource, typeof(NativeMethods.BITMAPINFOHEADER));

			BmpInfoHeaderSize = Marshal.SizeOf(typeof(NativeMethods.BITMAPINFOHEADER));
			Offset = BmpInfoHeaderSize + GetNumPaletteColors(ToSource);
			// Width 100 at 48 bits gives 600-byte source rows against 300-byte target rows.
			SourcePixelBits = GetLineBytes(Header.biWidth * Header.biBitCount);
			HeaderNew.biSize = (uint)BmpInfoHeaderSize;
			HeaderNew.biWidth = Header.biWidth;
			HeaderNew.biHeight = Header.biHeight;
			HeaderNew.biPlanes = 1;
			HeaderNew.biBitCount = 24;
			HeaderNew.biCompression = 0;
			HeaderNew.biSizeImage = (uint)(GetLineBytes(HeaderNew.biWidth * HeaderNew.biBitCount) * HeaderNew.biHeight);
			HeaderNew.biXPelsPerMeter = 0;
			HeaderNew.biYPelsPerMeter = 0;
			HeaderNew.biClrUsed = 0;
			HeaderNew.biClrImportant = 0;
			TargetOffset = BmpInfoHeaderSize;    // Since is no color, not add
			TargetPixelBits = GetLineBytes(Header.biWidth * 24);
			TargetLineByteCount = TargetPixelBits * Header.biHeight;

			// On allocation or lock failure below, the source handle itself is returned after
			// unlocking.
			hNewDIB = co.GlobalAlloc((uint)(TargetLineByteCount + TargetOffset));

			if (hNewDIB == IntPtr.Zero)
			{
				co.GlobalUnlock(hDIB);
				return hDIB;
			}

			Target = co.GlobalLock(hNewDIB);
			if (Target == IntPtr.Zero)
			{
				co.GlobalUnlock(hDIB);
				co.GlobalFree(hNewDIB);
				return hDIB;
			}


			int i_Copy = 0;
			int i_Offset = 0;
			int nByteWritten = 0;      // Keeps track of bytes read in the source row
			int nTargetWritten = 0;    // Keeps track of bytes written in the target row
			int iToSourceNum = 0, iTargetNum = 0;
			byte[] TargetBmp = new byte[3];
			short[] SourceBmp = new short[3];

			HeaderRest = HeaderNew;
			for (i = 0; i < Header.biHeight; i++)
			{
				for (j = 0; j < Header.biWidth; j++)
				{
					iToSourceNum = Offset + i_Copy + nByteWritten;
					iTargetNum = TargetOffset + i_Offset + nTargetWritten;

					// Reads three 16-bit samples, which is 6 bytes per pixel. Each is cut to its
					// high byte whatever the bit order, and channel order is kept.
					Marshal.Copy(IntPtr.Add(ToSource, iToSourceNum), SourceBmp, 0, 3);

					if (Order == TwBO.MSBFirst)
					{
						for (k = 0; k < 3; k++)
							TargetBmp[k] = (byte)((ushort)SourceBmp[k] >> 8);
					}
					else
					{
						for (k = 0; k < 3; k++)
							TargetBmp[k] = (byte)((ushort)SourceBmp[k] >> 8);
					}

					Marshal.Copy(TargetBmp, 0, IntPtr.Add(Target, iTargetNum), 3);

					// Six source bytes per pixel go in and three target bytes come out.
					nByteWritten += 6;
					nTargetWritten += 3;
				}

				i_Copy += SourcePixelBits;
				i_Offset += TargetPixelBits;

				nByteWritten = nTargetWritten = 0;
			}

			//--以下具为转换相关信息修改
			if (Header.biXPelsPerMeter == 0)
				Header.biXPelsPerMeter = HeaderRest.biXPelsPerMeter = (int)XResolution;
			else
				HeaderRest.biXPelsPerMeter = Header.biXPelsPerMeter;

			if (Header.biYPelsPerMeter == 0)
				Header.biYPelsPerMeter = HeaderRest.biYPelsPerMeter = (int)YResolution;
			else
				HeaderRest.biYPelsPerMeter = Header.biYPelsPerMeter;

			// Writes the resolution-updated header back into the source and the new header into
			// the new block, ahead of its pixel rows.
			Marshal.StructureToPtr(Header, ToSource, false);
			Marshal.StructureToPtr(HeaderRest, Target, false);

			co.GlobalUnlock(hDIB);
			co.GlobalUnlock(hNewDIB);

			return hNewDIB;
		}

		/// <summary>
		/// 反转图像
		/// </summary>
		/// <param name="hDIB">原图的句柄</param>
		/// <param name="iPixelTypes">像素的像素性举整型</param>
		/// <param name="iPixelValue">当图像像素为整型是的个赋值</param>
		/// <param name="iTransfer"></param>
		/// <returns></returns>
		private void ReversalBmp(IntPtr hDIB, ScanPixelType iPixelTypes, short iPixelValue, ScanTransfer iTransfer)
		{
			// Works in place on a DIB handle: it swaps rows top to bottom, swaps red and blue for
			// RGB images, and stores a positive height.
			IntPtr pDIB = co.GlobalLock(hDIB);
			if (pDIB == IntPtr.Zero)
			{
				return;
			}

			NativeMethods.BITMAPINFOHEADER pInfo = (NativeMethods.BITMAPINFOHEADER)Marshal.PtrToStructure(pDIB, typeof(NativeMethods.BITMAPINFOHEADER));

			#region " Flip "

			// With transfer mode 0 and a bottom-up (non-negative height) DIB there is nothing to
			// do, so it returns at once.
			if ((int)iTransfer == 0 && pInfo.biHeight >= 0)
			{
				co.GlobalUnlock(hDIB);
				return;
			}
			#endregion

			IntPtr lpTemp, pStart1, pStart2;
			int nMoveToDx, nHeight, i, nOffset, nPixelWidth;
			int nOffset1, nOffset2, nOffset3, HeaderSize, nNewPixelCounter;
			uint lpwRead;

			HeaderSize = Marshal.SizeOf(typeof(NativeMethods.BITMAPINFOHEADER));
			// nOffset1 is where pixel data starts, after the header and any palette or masks.
			nOffset1 = HeaderSize + GetNumPaletteColors(pDIB);

			nNewPixelCounter = GetLineBytes(pInfo.biWidth * pInfo.biBitCount);
			nHeight = System.Math.Abs(pInfo.biHeight);

			pStart1 = IntPtr.Add(pDIB, nOffset1);
			// pStart1 points at the first stored row and pStart2 at the last. The absolute height
			// is used, so a negative (top-down) height gives the right range.
			pStart2 = IntPtr.Add(pStart1, nNewPixelCounter * (nHeight - 1));

			// One row of scratch memory holds a row during each swap and is freed at the end.
			lpTemp = co.GlobalAlloc((uint)(nNewPixelCounter + 1));
			if (lpTemp == IntPtr.Zero)
			{
				co.GlobalUnlock(hDIB);
				return;
			}

			IntPtr lpread = co.GlobalLock(lpTemp);
			if (lpread == IntPtr.Zero)
			{
				co.GlobalUnlock(hDIB);
				co.GlobalFree(lpTemp);
				return;
			}

			// Only half the rows are swapped, pairing first with last and moving inward. With an
			// odd height the middle row stays put; e.g. 5 rows swap 0 with 4 and 1 with 3.
			nMoveToDx = nHeight / 2;

			for (i = 0; i < nMoveToDx; i++)
			{

				NativeMethods.CopyMemory(lpread, pStart1, (uint)nNewPixelCounter);
				NativeMethods.CopyMemory(pStart1, pStart2, (uint)nNewPixelCounter);
				NativeMethods.CopyMemory(pStart2, lpread, (uint)nNewPixelCounter);

				pStart1 = IntPtr.Add(pStart1, nNewPixelCounter);
				pStart2 = IntPtr.Subtract(pStart2, nNewPixelCounter);
			}

			// For RGB, the first and third sample of every pixel in each row are exchanged,
			// turning BGR into RGB or back.
			if (iPixelTypes == ScanPixelType.RGB)
			{
				nOffset = HeaderSize;
				//应该调色板的大小
				nOffset += (int)pInfo.biClrUsed * Marshal.SizeOf(typeof(NativeMethods.RGBQUAD));

				nPixelWidth = (ushort)pInfo.biWidth;

				short[] m_BmpPos = new short[3];
				byte[] m_BmpPos1 = new byte[3];

				for (nOffset3 = 0; nOffset3 < nHeight; nOffset3++)
				{
					nOffset2 = nOffset;

					for (lpwRead = 0; lpwRead < nPixelWidth; lpwRead++)
					{
						// iPixelValue 48 means 16-bit samples, so a pixel is 6 bytes and whole
						// shorts are swapped; any other value treats a pixel as 3 bytes.
						if (iPixelValue == 48)
						{
							Marshal.Copy(IntPtr.Add(pDIB, nOffset2), m_BmpPos, 0, 3);
							short uwTemp = m_BmpPos[0];
							m_BmpPos[0] = m_BmpPos[2];
							m_BmpPos[2] = uwTemp;
							Marshal.Copy(m_BmpPos, 0, IntPtr.Add(pDIB, nOffset2), 3);
							nOffset2 += 6;
						}
						else
						{
							Marshal.Copy(IntPtr.Add(pDIB, nOffset2), m_BmpPos1, 0, 3);
							byte uwTemp = m_BmpPos1[0];
							m_BmpPos1[0] = m_BmpPos1[2];
							m_BmpPos1[2] = uwTemp;
							Marshal.Copy(m_BmpPos1, 0, IntPtr.Add(pDIB, nOffset2), 3);
							nOffset2 += 3;
						}

					}

					// The next row begins one padded stride later, so row padding is never
					// touched.
					nOffset += nNewPixelCounter;

				}// for (nOffset3)

			}//in RGB

			// Height is stored as positive. A top-down source that was just reversed becomes a
			// bottom-up DIB showing the same picture.
			pInfo.biHeight = nHeight;
			Marshal.StructureToPtr(pInfo, pDIB, false);

			co.GlobalUnlock(hDIB);
			co.GlobalUnlock(lpTemp);
			co.GlobalFree(lpTemp);
		}
		/// <summary>
		/// 拆分文件名称和扩展名
		/// </summary>
		/// <param name="strFileName"></param>
		/// <param name="strResultPath"></param>
		/// <param name="strResultExtName"></param>
		/// <param name="Dot"></param>
		private void IsolatePathnameAndExt(string strFileName, out string strResultPath, out string strResultExtName, bool Dot)
		{
			// Splits at the last dot: "scan.01.bmp" gives "scan.01" and ".bmp" when Dot is true,
			// or "bmp" when false. A name with no dot keeps the whole name and takes the default
			// extension from ScanText.
			int iLen = strFileName.Length;
			int i = strFileName.LastIndexOf('.');
			if (i == -1)
			{
				strResultPath = strFileName;
				strResultExtName = ScanText.DefaultExtension();
			}
			else
			{
				strResultPath = strFileName.Substring(0, i);

				if (Dot)
					strResultExtName = strFileName.Substring(i, iLen - i);
				else
					strResultExtName = strFileName.Substring(i + 1, iLen - i - 1);
			}
		}

		/// <summary>
		/// 每米像素数转换为每英寸像素数
		/// </summary>
		/// <param name="iTemp"></param>
		/// <returns></returns>
		private int PelsPerMeterToDpi(int iTemp)
		{
			// Reverses DpiToPelsPerMeter by turning pixels per metre back into dots per inch. Example: 11811
			// becomes 300. The result feeds Bitmap.SetResolution; a header value of 0 gives 0, and
			// the callers then leave the bitmap's own resolution.
			int nRetValue = (int)(((double)iTemp * 25.4 / 1000.0) + 0.5);
			return nRetValue;
		}

		/// <summary>
		/// 转换为每米像素点
		/// </summary>
		/// <param name="iTemp"></param>
		/// <returns></returns>
		private int DpiToPelsPerMeter(int iTemp)
		{
			// 39.37007874015748 is 1000 / 25.4, the inches in a metre. Rounding half up, 300 dpi
			// gives 11811.5 and so 11811.
			int nRetValue = (int)(39.37007874015748 * iTemp + 0.5);
			return nRetValue;
		}

		/// <summary>
		/// 判断图像颜色的个数
		/// </summary>
		/// <param name="hDIB"></param>
		/// <returns></returns>
		private int GetPaletteColorCount(IntPtr hDIB)
		{
			// Reads the block as both header kinds and picks by biSize; bcBitCount is used when
			// biSize equals the core header size. For an info header, a non-zero biClrUsed is
			// returned directly; otherwise the count is 2 to the bit depth, e.g. 256 for 8 bits,
			// and depths over 8 have none. hDIB must be a locked pointer, since it is read with
			// PtrToStructure.
			int nBitCount;

			NativeMethods.BITMAPINFOHEADER Header = (NativeMethods.BITMAPINFOHEADER)Marshal.PtrToStructure(hDIB, typeof(NativeMethods.BITMAPINFOHEADER));
			NativeMethods.BITMAPCOREHEADER HeaderCore = (NativeMethods.BITMAPCOREHEADER)Marshal.PtrToStructure(hDIB, typeof(NativeMethods.BITMAPCOREHEADER));

			if (Header.biSize != Marshal.SizeOf(typeof(NativeMethods.BITMAPCOREHEADER)))
			{
				if (Header.biClrUsed != 0)
				{
					return (int)Header.biClrUsed;
				}

				nBitCount = Header.biBitCount;
			}
			else
			{
				nBitCount = HeaderCore.bcBitCount;
			}

			if (nBitCount > 8)
				return 0;   // 16, 24, and 32 bitmaps don't have color tables

			else
				return 1 << nBitCount;
		}

		/// <summary>
		/// 判断调色板的大小
		/// </summary>
		/// <param name="hDIB"></param>
		/// <returns></returns>
		private int GetNumPaletteColors(IntPtr hDIB)
		{
			// Returns the byte size of what sits between the header and the pixels: palette
			// entries times 4 bytes, e.g. 1024 for a full 8-bit palette.
			int nNumPaletteColors = 0;
			NativeMethods.BITMAPINFOHEADER Header = (NativeMethods.BITMAPINFOHEADER)Marshal.PtrToStructure(hDIB, typeof(NativeMethods.BITMAPINFOHEADER));

			nNumPaletteColors = GetPaletteColorCount(hDIB);

			nNumPaletteColors = nNumPaletteColors * Marshal.SizeOf(typeof(NativeMethods.RGBQUAD));
			// For 16 and 32 bits, BI_BITFIELDS (3) adds three 4-byte masks, which is 12 bytes when
			// there is no palette. A core header uses 3-byte RGBTRIPLE entries instead.
			if (Header.biBitCount == 16 || Header.biBitCount == 32)
			{
				if (Header.biSize != Marshal.SizeOf(typeof(NativeMethods.BITMAPCOREHEADER)))
				{
					// BI_BITFIELDS
					if (Header.biCompression == 3u)
					{
						nNumPaletteColors = Marshal.SizeOf(typeof(uint)) * 3 + GetPaletteColorCount(hDIB) * Marshal.SizeOf(typeof(NativeMethods.RGBQUAD));
					}
					else
						nNumPaletteColors = GetPaletteColorCount(hDIB) * Marshal.SizeOf(typeof(NativeMethods.RGBQUAD));
				}
				else
					nNumPaletteColors = GetPaletteColorCount(hDIB) * Marshal.SizeOf(typeof(NativeMethods.RGBTRIPLE));
			}

			return nNumPaletteColors;
		}

		/// <summary>
		/// 判断是否为555格式或565格式
		/// </summary>
		/// <param name="hDIB"></param>
		/// <param name="Header16"></param>
		/// <returns></returns>
		private int Is16bpp(IntPtr hDIB, NativeMethods.BITMAPINFOHEADER Header16)
		{
			// Returns 1 for 5-5-5 bit masks, 2 for 5-6-5 masks, 3 for 16 bits without bit fields,
			// and -1 for other masks or other bit depths. DIB_To_Bitmap maps 1 and 3 to RGB555 and
			// 2 to RGB565.
			if (Header16.biBitCount == 16)
			{
				// BI_BITFIELDS
				if (Header16.biCompression == 3u)
				{
					uint[] mask = new uint[3];
					int size = Marshal.SizeOf(typeof(NativeMethods.BITMAPINFOHEADER));
					int[] temp = new int[3];
					// The three masks sit right after BITMAPINFOHEADER; they are read as ints and
					// reinterpreted as uint for the comparisons.
					Marshal.Copy(IntPtr.Add(hDIB, size), temp, 0, 3);					
					for (int i = 0; i < 3; i++)
						mask[i] =(uint)temp[i];
					if (mask[0] == 0x7C00 && mask[1] == 0x3e0 && mask[2] == 0x1F)
						return 1;
					if (mask[0] == 0xf800 && mask[1] == 0x7E0 && mask[2] == 0x1F)
						return 2;
					return -1;
				}
				else
					return 3;
			}
			return -1;
		}

		/// <summary>
		/// 判断32位图像是否为888格式
		/// </summary>
		/// <param name="hDIB"></param>
		/// <param name="Header32"></param>
		/// <returns></returns>
		private int Is32bpp(IntPtr hDIB, NativeMethods.BITMAPINFOHEADER Header32)
		{
			// Returns 1 when the bit fields hold the usual 8-8-8 red, green and blue masks, 3 for
			// 32 bits without bit fields, and -1 otherwise.
			if (Header32.biBitCount == 32)
			{
				// BI_BITFIELDS
				if (Header32.biCompression == 3u)
				{
					uint[] mask = new uint[3];
					int size = Marshal.SizeOf(typeof(NativeMethods.BITMAPINFOHEADER));
					int[] temp = new int[3];
					Marshal.Copy(IntPtr.Add(hDIB, size), temp, 0, 3);
					for (int i = 0; i < 3; i++)
						mask[i] = (uint)temp[i];
					if (mask[0] == 0x00ff0000 && mask[1] == 0xff00 && mask[2] == 0xff)
						return 1;
					return -1;
				}
				else
					return 3;
			}
			return -1;
		}


		/// <summary>
		/// 计算行内的像素所占的字节，以4的倍数递增
		/// </summary>
		/// <param name="nNewPixelCounter"></param>
		/// <returns></returns>
		private int GetLineBytes(int nNewPixelCounter)
		{
			// Takes a row length in bits, rounds it up to whole 32-bit words and returns bytes.
			// For example, 2400 bits gives 300 bytes, and 2424 bits needs 76 words, so 304 bytes;
			// 0 gives 0.
			int doublesize = nNewPixelCounter / 32 * 32;
			if (nNewPixelCounter == doublesize)
				return nNewPixelCounter / 32 * 4;
			else
				return ((nNewPixelCounter / 32) + 1) * 4;
		}
		/// <summary>
		/// 生成装Bitmap格式图像
		/// </summary>
		/// <param name="hDIB"></param>
		/// <param name="iPixelTypes"></param>
		/// <returns></returns>
		private Bitmap DIB_To_Bitmap(IntPtr hDIB, ScanPixelType iPixelTypes)
		{
			// Returns null for a zero handle, a failed lock or a Bitmap that cannot be created.
			// hDIB itself is left allocated.
			if (hDIB == IntPtr.Zero) return null;
			IntPtr pDIB = co.GlobalLock(hDIB);
			if (pDIB == IntPtr.Zero) return null;
			//头
			NativeMethods.BITMAPINFOHEADER pInfo = (NativeMethods.BITMAPINFOHEADER)Marshal.PtrToStructure(pDIB, typeof(NativeMethods.BITMAPINFOHEADER));
			int PixelBits = GetLineBytes(pInfo.biWidth * pInfo.biBitCount);
			IntPtr pStart;
			// A positive height is a bottom-up DIB, so copying starts at the last stored row and
			// steps backwards, marked by negating the stride. A negative height is already
			// top-down, like Bitmap memory.
			if (pInfo.biHeight > 0)
			{
				pStart = IntPtr.Add(pDIB, (int)pInfo.biSize + GetNumPaletteColors(pDIB) + PixelBits * (pInfo.biHeight - 1));
				PixelBits = PixelBits * -1;
			}
			else
				pStart = IntPtr.Add(pDIB, (int)pInfo.biSize + GetNumPaletteColors(pDIB));

			// PixelFormat.Gdi stays for bit depths not listed and for 16-bit masks Is16bpp
			// rejects; the Bitmap constructor then accepts it or throws into the catch below.
			PixelFormat PFormat = PixelFormat.Gdi;
			//根据图像像素数来判断像素格式
			switch (pInfo.biBitCount)
			{
				case 1:
					PFormat = PixelFormat.Format1bppIndexed; break;
				case 4:
					PFormat = PixelFormat.Format4bppIndexed; break;
				case 8:
					PFormat = PixelFormat.Format8bppIndexed; break;
				case 16:
					// 16-bit gray data maps to Format16bppGrayScale without looking at masks.
					if (iPixelTypes == ScanPixelType.Gray)
						PFormat = PixelFormat.Format16bppGrayScale;
					else
					{
						int _Result = Is16bpp(pDIB, pInfo);
						if (_Result == 1 || _Result == 3)
							PFormat = PixelFormat.Format16bppRgb555;
						else if (_Result == 2)
							PFormat = PixelFormat.Format16bppRgb565;
					}
					break;
				case 24:
					PFormat = PixelFormat.Format24bppRgb; break;
				case 32:
					PFormat = PixelFormat.Format32bppRgb; break;
				case 48:
					PFormat = PixelFormat.Format48bppRgb; break;
			}
			//生成Bipmap图像
			Bitmap bmp = null;
			try
			{
				bmp = new Bitmap(pInfo.biWidth, Math.Abs(pInfo.biHeight), PFormat);
			}
			catch
			{
				co.GlobalUnlock(hDIB);
				return null;
			}
			// Resolution is set only when both axes are positive; otherwise the Bitmap keeps its
			// default.
			int nDpiX = PelsPerMeterToDpi(pInfo.biXPelsPerMeter);
			int nDpiY = PelsPerMeterToDpi(pInfo.biYPelsPerMeter);
			if (nDpiX > 0 && nDpiY > 0)
				bmp.SetResolution(nDpiX, nDpiY);
			BitmapData pData = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.WriteOnly, bmp.PixelFormat);

			// Top-down data is copied in one block of biSizeImage bytes. Bottom-up data is copied
			// row by row from pStart - Count, so the last stored row lands first.
			if (PixelBits > 0)
				NativeMethods.CopyMemory(pData.Scan0, pStart, pInfo.biSizeImage);
			else
			{
				int Count = 0;
				for (int i = 0; i < pData.Height; i++)
				{
					NativeMethods.CopyMemory(IntPtr.Add(pData.Scan0, Count), IntPtr.Subtract(pStart, Count), (uint)pData.Stride);
					Count += pData.Stride;
				}
			}

			//--将图像复制到图像对象实体
			bmp.UnlockBits(pData);

			//--调色板的大小
			short ColorCont = (short)pInfo.biClrUsed;
			// A biClrUsed of 0 means a full palette of 2 to the bit depth: 2, 16 or 256 for the
			// indexed formats. For 16, 24 and 48 bits the shifted value does not fit a short and
			// becomes 0, so the palette step is skipped.
			if (ColorCont == 0)
				ColorCont = (short)(1 << pInfo.biBitCount);

			if (ColorCont != 0)
			{
				//--获取调色板的值
				IntPtr pPaletteSize = IntPtr.Add(pDIB, Marshal.SizeOf(typeof(NativeMethods.BITMAPINFOHEADER)));

				NativeMethods.RGBQUAD pBltColor;
				pBltColor = new NativeMethods.RGBQUAD();
				int Size = Marshal.SizeOf(typeof(NativeMethods.RGBQUAD));

				ColorPalette cp = bmp.Palette;
				byte[] temp = new byte[3];
				int TempPos = 0;
				// Palette entries are read from right after BITMAPINFOHEADER as blue, green and
				// red in 4-byte steps. They are copied up to the smaller of the Bitmap's palette
				// size and ColorCont.
				for (int i = 0; i < cp.Entries.Length; i++)
				{
					if (i >= ColorCont) break;

					Marshal.Copy(IntPtr.Add(pPaletteSize, TempPos), temp, 0, 3);
					pBltColor.rgbBlue = temp[0];
					pBltColor.rgbGreen = temp[1];
					pBltColor.rgbRed = temp[2];

					cp.Entries[i] = Color.FromArgb((int)pBltColor.rgbRed, (int)pBltColor.rgbGreen, (int)pBltColor.rgbBlue);
					TempPos += Size;
				}
				bmp.Palette = cp;
			}

			// Only the lock is released; the Bitmap holds its own copy of the pixels.
			co.GlobalUnlock(hDIB);

			return bmp;
		}

		/// <summary>
		/// 获取BmpHandle
		/// </summary>
		/// <param name="Session"></param>
		/// <param name="BmpHandle"></param>
		/// <param name="DataHandle"></param>
		/// <param name="ImageInfo"></param>
		/// <param name="BitOrder"></param>
		/// <param name="Settings"></param>
		/// <returns></returns>
		private IntPtr GetBmpHandle(WiaTwain Session, IntPtr BmpHandle, IntPtr DataHandle, TW_IMAGEINFO ImageInfo, out int BitOrder, ScanSettings Settings)
		{
			// Overload taking separate header and data handles. Resolution handling matches the
			// other GetBmpHandle. Here, though, the header's width and height are replaced from
			// the image info before the size is recomputed, and the header is written before any
			// conversion.
			uint Bpfx, Size;
			IntPtr CopyBmpHandle;
			int nXResolution, nYResolution;
			int nValue = 0;
			ScanUnit uniValue;
			// ICAP_UNITS
			co.GetCapability((ushort)0x0102, TwMsg.MSG_GETCURRENT, ref nValue);
			uniValue = (ScanUnit)nValue;
			nXResolution = (int)ImageInfo.XResolution.ToFloat();
			nYResolution = (int)ImageInfo.YResolution.ToFloat();

			if (Settings.UserInterface == ScanUserInterface.Suppress)
			{
				if ((int)Settings.ScanMode >= 3 && (int)Settings.ScanMode <= 6)
				{
					if (Settings.ScanMode == ScanMode.CameraThumbnail || Settings.ScanMode == ScanMode.CameraThumbnailArray)
					{
						nXResolution = nYResolution = 0;
					}
					else
					{
						if (ImageInfo.XResolution.Frac != 0)
							nXResolution = ConvertToInch(ImageInfo.XResolution.ToFloat(), uniValue);

						if (ImageInfo.YResolution.Frac != 0)
							nYResolution = ConvertToInch(ImageInfo.YResolution.ToFloat(), uniValue);
					}
				}
				else
				{
					if (Settings.XResolution != -1 && Settings.XResolution != ImageInfo.XResolution.Whole)
					{
						nXResolution = ConvertToInch(ImageInfo.XResolution.ToFloat(), uniValue);
					}

					if (Settings.YResolution != -1 && Settings.YResolution != ImageInfo.YResolution.Whole)
					{
						nYResolution = ConvertToInch(ImageInfo.YResolution.ToFloat(), uniValue);
					}
				}
			}

			nXResolution = DpiToPelsPerMeter(nXResolution);
			nYResolution = DpiToPelsPerMeter(nYResolution);

			nValue = 1;
			// ICAP_BITORDER
			co.GetCapability((ushort)TwICap.BitOrder, TwMsg.MSG_GETCURRENT, ref nValue);
			BitOrder = nValue;

			// A compressed transfer returns before the header is patched.
			if (ImageInfo.Compression != 0)
			{
				return IntPtr.Zero;
			}

			CopyBmpHandle = co.GlobalLock(BmpHandle);
			if (CopyBmpHandle == IntPtr.Zero)
				return IntPtr.Zero;

			NativeMethods.BITMAPINFOHEADER BmpHeader = (NativeMethods.BITMAPINFOHEADER)Marshal.PtrToStructure(CopyBmpHandle, typeof(NativeMethods.BITMAPINFOHEADER));

			// Width and height come from the transfer's image info, not from what the header block
			// held.
			BmpHeader.biWidth = ImageInfo.ImageWidth;
			BmpHeader.biHeight = ImageInfo.ImageLength;
			Bpfx = (uint)(GetLineBytes(BmpHeader.biWidth * BmpHeader.biBitCount));
			Size = (uint)(BmpHeader.biHeight * Bpfx);

			BmpHeader.biSizeImage = Size;
			if (BmpHeader.biXPelsPerMeter == 0)
				BmpHeader.biXPelsPerMeter = nXResolution;

			if (BmpHeader.biYPelsPerMeter == 0)
				BmpHeader.biYPelsPerMeter = nYResolution;

			Marshal.StructureToPtr(BmpHeader, CopyBmpHandle, false);

			co.GlobalUnlock(BmpHandle);

			// The deep gray and RGB formats are converted from DataHandle with ImageInfo, and that
			// result is returned. All other formats return IntPtr.Zero after the header patch.
			if (ImageInfo.BitsPerPixel == 16 && ImageInfo.PixelType == 1)
			{
				return GetBmpHead1(DataHandle, ImageInfo, (TwBO)BitOrder);
			}

			if (ImageInfo.BitsPerPixel == 48 && ImageInfo.PixelType == 2)
			{
				return GetBmpHead2(DataHandle, ImageInfo, (TwBO)BitOrder);
			}

			return IntPtr.Zero;
		}
	}
}
