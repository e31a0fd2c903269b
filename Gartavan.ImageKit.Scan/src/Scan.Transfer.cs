/*
 * Moves scanned pages from the data source into the application, one page per pass of an outer
 * loop that runs until the pending-transfer count reported by EndXfer or Reset reaches zero.
 * ScanByMemory and ScanByFile share the same per-page sequence: getImageInfo, then checkTiff, then
 * RaiseBeforeScan, then the transfer, then EndXfer and RaiseAfterScan. The memory path builds a
 * DIB header and palette in a global block and collects uncompressed strips in a growable buffer,
 * using addPixel and reallocMemSlide, or collects compressed bytes in a list. The file path has
 * the source write each page to a file. Both paths update sessionStatus and scannedPages, and both
 * end with storeParameters, which writes the last page's image info back into sessionSettings.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;

namespace Gartavan.ImageKit
{
	public partial class Scan
	{

		#region Implemantation of native methods


		/// <summary>
		/// Uses buffered memory transfer. For each page it reserves one block for the header and
		/// palette (hNewDIB) and one strip buffer (hMem) that the source fills again and again.
		/// Strips are copied into pBuf at their reported offsets until XferDone. The header, pBuf
		/// and a possible converted DIB then become the bitmaps passed to RaiseAfterScan. Each exit
		/// path sets hNewDIB back to zero, and the code after the strip loop relies on this to tell
		/// a completed page from a cancelled or failed one.
		/// </summary>
		void ScanByMemory()
		{
			// 転送待ち枚数
			TW_PENDINGXFERS twPending;
			TwRC twRC = TwRC.Failure;

			// BITMAPINFOHEADER構造体とパレットを格納するメモリブロックのハンドル取得用
			IntPtr hNewDIB;

			TW_IMAGEMEMXFER twMemXfer;

			// 転送方法確認用
			TW_SETUPMEMXFER twSetup;

			TW_PALETTE8 twPalette;

			// BITMAPINFOHEADER構造体へのポインタ取得用
			IntPtr hDIBInf = IntPtr.Zero;
			IntPtr VariableMem = IntPtr.Zero;
			ushort i = 0;
			uint lImageSize = 0;
			TW_CAPABILITY twCap;

			// 二値のイメージの判定用
			ushort nTrueOne = 0;
			bool bCancel = false;

			// デバイス情報
			TW_IMAGEINFO twImgInf = new TW_IMAGEINFO();

			// クリーンアップルーチン用ハンドル記憶変数
			IntPtr hMem;

			// メモリブロックポインタ変数宣言
			IntPtr pMem;

			int tiffWidth;
			TW_FRAME twFrame = default(TW_FRAME);
			uint nColors = 0;
			uint lWrittenBytes;
			uint lRows;
			uint lColumns;
			Bitmap bitmap0;
			Bitmap bitmap1;
			byte[] byListData = null;
			List<byte> listData = new List<byte>();

			// バッファポインタ変数宣言
			IntPtr pBuf;
			uint lAllocSize = 0;
			int lWidthBytes;

			int capValue = 0;
			bool isMutiXfer = false;
			// With tiles enabled (current value 1), rows and columns come from ImageInfo, and
			// addPixel leaves them unchanged.
			if (co.getCapability((ushort)TwICap.Tiles, TwMsg.GetCurrent, ref capValue) && capValue == 1)
			{
				isMutiXfer = true;
			}

			bool isForceRgb = false;
			// The capability is read only for IsDrScanner devices. A non-zero current value makes
			// every page be treated as 24-bit colour, whatever pixel type the source reports.
			if (co.IsDrScanner && co.getCapability(0x806C, TwMsg.GetCurrent, ref capValue) && capValue != 0)
			{
				isForceRgb = true;
			}

			sessionStatus = Error.Ok;

			NativeMethods.BITMAPINFOHEADER biHed;
			NativeMethods.RGBQUAD[] rgbquad = new NativeMethods.RGBQUAD[1];
			int headerSize = Marshal.SizeOf(typeof(NativeMethods.BITMAPINFOHEADER));
			int quadSize = Marshal.SizeOf(typeof(NativeMethods.RGBQUAD));

			twPending = new TW_PENDINGXFERS();
			twMemXfer = new TW_IMAGEMEMXFER();
			twSetup = new TW_SETUPMEMXFER();
			twPalette = new TW_PALETTE8();
			twCap = new TW_CAPABILITY();
			hNewDIB = IntPtr.Zero;

			do
			{
				sessionStatus = getImageInfo(twImgInf, ref twFrame);
				if (sessionStatus != Error.Ok)
				{
					break;
				}

				sessionStatus = checkTiff(twImgInf);
				if (sessionStatus != Error.Ok)
				{
					break;
				}

				#region 取得イメージ情報初期化

				lColumns = 0;
				lRows = 0;
				lWrittenBytes = 0;
				lImageSize = 0;
				pBuf = IntPtr.Zero;
				lAllocSize = 0;

				// A width or height of -1 means the page size is unknown in advance. In that case
				// no buffer is allocated here, lImageSize stays 0, and reallocMemSlide allocates
				// pBuf once the first strip arrives.
				if (twImgInf.nWidth != -1 && twImgInf.nHeight != -1)
				{
					// Only the local copy of the image info changes, so the header, the palette
					// choice and the stride below all use 24 bits per pixel.
					if (isForceRgb && twImgInf.nPixelType != (int)ScanPixelType.RGB)
					{
						twImgInf.nPixelType = 2;
						twImgInf.nDepth = 24;
					}

					// Each row is rounded up to whole 32-bit words. Example: width 2550 at depth 1
					// gives (2550+31)/32 = 80 words, which is 320 bytes per row. At a height of
					// 3300 that is 1,056,000 bytes.
					lImageSize = (uint)((twImgInf.nWidth * twImgInf.nDepth + 31) / 32 * 4 * twImgInf.nHeight);
					// Only uncompressed pages get a preallocated pixel buffer. Compressed pages
					// collect their bytes in listData.
					if (twImgInf.nCompression == 0)
					{
						lColumns = (uint)twImgInf.nWidth;
						if (isMutiXfer)
						{
							lRows = (uint)twImgInf.nHeight;
						}
						try
						{
							pBuf = Marshal.AllocHGlobal((int)lImageSize);
							lAllocSize = lImageSize;
						}
						catch
						{
							sessionStatus = Error.LowMemory;
							pBuf = IntPtr.Zero;
							break;
						}
					}
				}

				#endregion

				/* 転送開始 */

				#region ピクセル情報取得

				twRC = co.dsEntry(TwDG.Control, TwDAT.SetupMemXfer, TwMsg.Get, twSetup);
				// nColors gives the palette length. Gray at 8 bits has 256 entries, gray at 16
				// bits and RGB have none, and gray at any other depth has 16 entries.
				switch ((ScanPixelType)twImgInf.nPixelType)
				{
				case ScanPixelType.BW:
					nColors = 2;
					break;
				case ScanPixelType.Gray:
					if (twImgInf.nDepth == 16)
					{
						nColors = 0;
					}
					else if (twImgInf.nDepth == 8)
					{
						nColors = 256;
					}
					else
					{
						nColors = 16;
					}
					break;
				case ScanPixelType.RGB:
					nColors = 0;
					break;
				default:
					// まずはパレットを取得で試して
					twRC = co.dsEntry(TwDG.Image, TwDAT.Palette8, TwMsg.Get, twPalette);
					// If the palette cannot be read, a 256-entry grey ramp is used in its place.
					// twRC keeps this result until the second switch reads it.
					if (twRC != TwRC.Success)
					{
						nColors = 256;
					}
					else
					{
						nColors = twPalette.NumColors;
					}
					break;
				}

				// メモリ確保
				hNewDIB = co.GlobalAlloc((uint)(headerSize + (long)nColors * quadSize));
				// The block holds headerSize bytes followed by nColors RGBQUAD entries. For 8-bit
				// gray that is headerSize + 256 × quadSize.
				if (hNewDIB == IntPtr.Zero)
				{
					// DIB の作成に失敗
					sessionStatus = Error.LowMemory;
					break;
				}
				hDIBInf = co.GlobalLock(hNewDIB);
				if (hDIBInf == IntPtr.Zero)
				{
					co.GlobalFree(hNewDIB);

					// DIB の作成に失敗
					sessionStatus = Error.LowMemory;
					break;
				}

				// BITMAPINFOHEADER 作成
				biHed = new NativeMethods.BITMAPINFOHEADER();

				// rgbquad starts with a single element. It is replaced only when there is a
				// palette, so for RGB and 16-bit gray the one-element array is never copied.
				if (nColors > 0)
				{
					rgbquad = new NativeMethods.RGBQUAD[(int)nColors];
				}

				biHed.biSize = (uint)headerSize;
				if (twImgInf.nWidth != -1)
				{
					biHed.biWidth = twImgInf.nWidth;
				}
				if (twImgInf.nHeight != -1)
				{
					biHed.biHeight = twImgInf.nHeight;
				}
				biHed.biPlanes = 1;
				biHed.biBitCount = (ushort)twImgInf.nDepth;
				biHed.biCompression = 0;
				biHed.biSizeImage = lImageSize;

				// The header's biClrUsed always equals nColors. The palette entries are filled per
				// pixel type in the same array that is later copied after the header.
				switch ((ScanPixelType)twImgInf.nPixelType)
				{
				case ScanPixelType.BW:
					biHed.biClrUsed = nColors;
					biHed.biClrImportant = 0;
					twCap.Cap = CapabilityId.PixelFlavor;
					twCap.ConType = 0xFFFF;
					twCap.hContainer = IntPtr.Zero;
					// This queries the pixel flavor to learn whether a zero bit is black or white.
					// If the query fails, or the container type is not 5, nTrueOne stays 0.
					twRC = co.dsEntry(TwDG.Control, TwDAT.Capability, TwMsg.GetCurrent, twCap);
					if (twRC != TwRC.Success)
					{
						nTrueOne = 0;
					}
					else
					{
						if (twCap.ConType != 5)
						{
							nTrueOne = 0;
						}
						else
						{
							// The returned container is locked, read, unlocked and freed here, so
							// it is not held past this point.
							nTrueOne = (ushort)Marshal.ReadInt32(co.GlobalLock(twCap.hContainer), 2);
							co.GlobalUnlock(twCap.hContainer);
						}
						co.GlobalFree(twCap.hContainer);
						twCap.hContainer = IntPtr.Zero;
					}
					// nTrueOne == 0 gives index 0 black and index 1 white. Any other value swaps
					// the two.
					if (nTrueOne == 0)
					{
						rgbquad[0].rgbRed = 0;
						rgbquad[0].rgbGreen = 0;
						rgbquad[0].rgbBlue = 0;
						rgbquad[0].rgbReserved = 0;
						rgbquad[1].rgbRed = 255;
						rgbquad[1].rgbGreen = 255;
						rgbquad[1].rgbBlue = 255;
						rgbquad[1].rgbReserved = 0;
					}
					else
					{
						rgbquad[0].rgbRed = 255;
						rgbquad[0].rgbGreen = 255;
						rgbquad[0].rgbBlue = 255;
						rgbquad[0].rgbReserved = 0;
						rgbquad[1].rgbRed = 0;
						rgbquad[1].rgbGreen = 0;
						rgbquad[1].rgbBlue = 0;
						rgbquad[1].rgbReserved = 0;
					}
					break;
				case ScanPixelType.Gray:
					if (twImgInf.nDepth == 16)
					{
						biHed.biClrUsed = nColors;
					}
					else if (twImgInf.nDepth == 8)
					{
						biHed.biClrUsed = nColors;
						for (i = 0; i < nColors; i++)
						{
							rgbquad[i].rgbRed = (byte)(i);
							rgbquad[i].rgbGreen = (byte)(i);
							rgbquad[i].rgbBlue = (byte)(i);
							rgbquad[i].rgbReserved = 0;
						}
					}
					else
					{
						biHed.biClrUsed = nColors;
						// A 4-bit ramp steps by 17 so that index 15 maps to 15 × 17 = 255, full
						// white.
						for (i = 0; i < nColors; i++)
						{
							rgbquad[i].rgbRed = (byte)(i * 17);
							rgbquad[i].rgbGreen = (byte)(i * 17);
							rgbquad[i].rgbBlue = (byte)(i * 17);
							rgbquad[i].rgbReserved = 0;
						}
					}
					break;
				case ScanPixelType.RGB:
					biHed.biClrUsed = nColors;
					break;
				default:
					// twRC still holds the Palette8 result from the first switch. No other dsEntry
					// call runs on this path in between.
					if (twRC != TwRC.Success)
					{
						biHed.biClrUsed = nColors;
						biHed.biClrImportant = 0;
						for (i = 0; i < nColors; i++)
						{
							rgbquad[i].rgbRed = (byte)(i);
							rgbquad[i].rgbGreen = (byte)(i);
							rgbquad[i].rgbBlue = (byte)(i);
							rgbquad[i].rgbReserved = 0;
						}
					}
					else
					{
						biHed.biClrUsed = nColors;
						biHed.biClrImportant = 0;
						for (i = 0; i < twPalette.NumColors; i++)
						{
							rgbquad[i].rgbRed = twPalette.Colors[i].Channel1;
							rgbquad[i].rgbGreen = twPalette.Colors[i].Channel2;
							rgbquad[i].rgbBlue = twPalette.Colors[i].Channel3;
							rgbquad[i].rgbReserved = 0;
						}
					}
					break;
				}


				// The header is written at the start of the locked block, and the palette entries
				// follow it one quadSize apart.
				Marshal.StructureToPtr(biHed, hDIBInf, false);

				// Palette が必要な場合は、コピーする
				if (nColors > 0)
				{
					IntPtr lpDIBits = IntPtr.Add(hDIBInf, headerSize);
					for (i = 0; i < nColors; i++)
					{
						Marshal.StructureToPtr(rgbquad[i], lpDIBits, false);
						lpDIBits = IntPtr.Add(lpDIBits, quadSize);
					}
				}

				#endregion

				#region 転送方法再設定

				// twSetup.Preferred, read here, sets the size of the strip buffer. If the call
				// fails, the header block is released and the page is abandoned.
				twRC = co.dsEntry(TwDG.Control, TwDAT.SetupMemXfer, TwMsg.Get, twSetup);
				if (twRC != TwRC.Success)
				{
					co.GlobalUnlock(hNewDIB);
					co.GlobalFree(hNewDIB);
					hNewDIB = IntPtr.Zero;
					sessionStatus = co.toError(twRC);
					break;
				}

				#endregion

				// A true result from RaiseBeforeScan means the caller asked to stop; buffers are
				// released and the pending pages are reset, the first page's too (state 6 to 5).
				if (RaiseBeforeScan(twImgInf.nXResolution.ToFloat(), twImgInf.nYResolution.ToFloat(), twImgInf.nWidth, twImgInf.nHeight, (int)twImgInf.nDepth, (ScanPixelType)(int)twImgInf.nPixelType, (ScanCompression)(int)twImgInf.nCompression, scannedPages + 1))
				{
					// Cancelling here happens before any pixel buffer is handed to the source, so
					// only pBuf and the header block need releasing.
					if (pBuf != IntPtr.Zero)
					{
						Marshal.FreeHGlobal(pBuf);
						pBuf = IntPtr.Zero;
					}
					co.GlobalUnlock(hNewDIB);
					co.GlobalFree(hNewDIB);
					hNewDIB = IntPtr.Zero;
					bCancel = true;
					sessionStatus = Error.Cancel;
					co.dsEntry(TwDG.Control, TwDAT.PendingXfers, TwMsg.Reset, twPending);
					break;
				}

				#region 転送開始

				// The buffer has one spare byte, while the transfer structure reports only
				// Preferred as its length.
				hMem = co.GlobalAlloc(twSetup.Preferred + 1u);
				if (hMem == IntPtr.Zero)
				{
					co.GlobalUnlock(hNewDIB);
					co.GlobalFree(hNewDIB);
					hNewDIB = IntPtr.Zero;
					sessionStatus = Error.LowMemory;
					break;
				}

				pMem = co.GlobalLock(hMem);
				if (pMem == IntPtr.Zero)
				{
					co.GlobalFree(hMem);
					co.GlobalUnlock(hNewDIB);
					co.GlobalFree(hNewDIB);
					hNewDIB = IntPtr.Zero;
					sessionStatus = Error.LowMemory;
					break;
				}

				// The stride for an unknown width starts at 0. reallocMemSlide replaces it once
				// addPixel has counted the strip columns.
				if (twImgInf.nWidth != -1)
				{
					tiffWidth = GetLineBytes(twImgInf.nWidth * twImgInf.nDepth);
				}
				else
				{
					tiffWidth = 0;
				}

				lWidthBytes = tiffWidth;

				// The same memory block is offered for every strip of this page. Each strip is
				// copied out before the next call overwrites it.
				twMemXfer.Memory.Flags = 9u;
				twMemXfer.Memory.Length = twSetup.Preferred;
				twMemXfer.Memory.TheMem = pMem;

				// The loop keeps requesting strips while dsEntry returns Success. XferDone
				// completes the page, and every other result leaves the loop after cleanup.
				do
				{
					// Success carries one strip with more to follow, and XferDone carries the
					// final strip. Both copy the strip the same way, but only XferDone finalises
					// the page.
					twRC = co.dsEntry(TwDG.Image, TwDAT.ImageMemXfer, TwMsg.Get, twMemXfer);
					switch (twRC)
					{
					case TwRC.Success:
						// RaiseScanning returning true cancels the page: the DIB is released and
						// EndXfer is sent, then Reset if more pages are pending, and twRC is
						// forced to Cancel to leave the strip loop.
						if ((twMemXfer.Compression == 0) && RaiseScanning(twMemXfer.Rows, twMemXfer.YOffset, twImgInf.nHeight))
						{
							if (pBuf != IntPtr.Zero)
							{
								Marshal.FreeHGlobal(pBuf);
								pBuf = IntPtr.Zero;
							}
							co.GlobalUnlock(hNewDIB);
							co.GlobalFree(hNewDIB);
							bCancel = true;
							hNewDIB = IntPtr.Zero;
							sessionStatus = Error.Cancel;
							co.dsEntry(TwDG.Control, TwDAT.PendingXfers, TwMsg.EndXfer, twPending);
							if (twPending.Count != 0)
							{
								co.dsEntry(TwDG.Control, TwDAT.PendingXfers, TwMsg.Reset, twPending);
							}
							twRC = TwRC.Cancel;
						}
						else
						{
							// Counting must come before the buffer is resized, because
							// reallocMemSlide uses the updated lWidthBytes and lRows.
							addPixel(isMutiXfer, twMemXfer, twImgInf.nDepth, ref lColumns, ref lRows, ref lWidthBytes);
							lWrittenBytes += twMemXfer.BytesWritten;
							try
							{
								if (twMemXfer.Compression == 0)
								{
									pBuf = reallocMemSlide(pBuf, isMutiXfer, ref tiffWidth, lWidthBytes, ref lImageSize, lWrittenBytes, ref lAllocSize, twImgInf.nHeight, (int)lRows);

									IntPtr srcMem = twMemXfer.Memory.TheMem;
									// The destination is YOffset rows down plus XOffset bytes
									// across. Example: YOffset 100, stride 320, XOffset 0 gives
									// byte 32,000. Rows are then copied BytesPerRow at a time
									// while stepping by the full stride.
									VariableMem = IntPtr.Add(pBuf, (int)((long)twMemXfer.YOffset * tiffWidth + twMemXfer.XOffset));

									for (int lLoop = 0; lLoop < twMemXfer.Rows; lLoop++)
									{
										NativeMethods.CopyMemory(VariableMem, srcMem, twMemXfer.BytesPerRow);
										srcMem = IntPtr.Add(srcMem, (int)twMemXfer.BytesPerRow);
										VariableMem = IntPtr.Add(VariableMem, tiffWidth);
									}
								}
								else
								{
									// Compressed strips are appended to listData unchanged, with
									// no row layout.
									byte[] var = new byte[(int)twMemXfer.BytesWritten];
									Marshal.Copy(twMemXfer.Memory.TheMem, var, 0, (int)twMemXfer.BytesWritten);
									listData.AddRange(var);
								}
							}
							catch
							{
								if (pBuf != IntPtr.Zero)
								{
									Marshal.FreeHGlobal(pBuf);
									pBuf = IntPtr.Zero;
								}
								co.GlobalUnlock(hNewDIB);
								co.GlobalFree(hNewDIB);
								hNewDIB = IntPtr.Zero;
								co.dsEntry(TwDG.Control, TwDAT.PendingXfers, TwMsg.EndXfer, twPending);
								if (twPending.Count != 0)
								{
									co.dsEntry(TwDG.Control, TwDAT.PendingXfers, TwMsg.Reset, twPending);
								}
								twRC = TwRC.Cancel;
								bCancel = true;
								break;
							}
							// TheMem is set back to the shared strip buffer before the next
							// request.
							twMemXfer.Memory.TheMem = pMem;
						}
						break;
					case TwRC.XferDone:
						if ((twMemXfer.Compression == 0) && RaiseScanning(twMemXfer.Rows, twMemXfer.YOffset, twImgInf.nHeight))
						{
							if (pBuf != IntPtr.Zero)
							{
								Marshal.FreeHGlobal(pBuf);
								pBuf = IntPtr.Zero;
							}
							co.GlobalUnlock(hNewDIB);
							co.GlobalFree(hNewDIB);
							bCancel = true;
							hNewDIB = IntPtr.Zero;
							sessionStatus = Error.Cancel;
							co.dsEntry(TwDG.Control, TwDAT.PendingXfers, TwMsg.EndXfer, twPending);
							if (twPending.Count != 0)
							{
								co.dsEntry(TwDG.Control, TwDAT.PendingXfers, TwMsg.Reset, twPending);
							}
							twRC = TwRC.Cancel;
						}
						else
						{
							addPixel(isMutiXfer, twMemXfer, twImgInf.nDepth, ref lColumns, ref lRows, ref lWidthBytes);
							lWrittenBytes += twMemXfer.BytesWritten;
							try
							{
								if (twMemXfer.Compression == 0)
								{
									pBuf = reallocMemSlide(pBuf, isMutiXfer, ref tiffWidth, lWidthBytes, ref lImageSize, lWrittenBytes, ref lAllocSize, twImgInf.nHeight, (int)lRows);

									IntPtr srcMem = twMemXfer.Memory.TheMem;
									VariableMem = IntPtr.Add(pBuf, (int)((long)twMemXfer.YOffset * tiffWidth + twMemXfer.XOffset));

									for (int lLoop = 0; lLoop < twMemXfer.Rows; lLoop++)
									{
										NativeMethods.CopyMemory(VariableMem, srcMem, twMemXfer.BytesPerRow);
										srcMem = IntPtr.Add(srcMem, (int)twMemXfer.BytesPerRow);
										VariableMem = IntPtr.Add(VariableMem, tiffWidth);
									}
								}
								else
								{
									byte[] var = new byte[(int)twMemXfer.BytesWritten];
									Marshal.Copy(twMemXfer.Memory.TheMem, var, 0, (int)twMemXfer.BytesWritten);
									listData.AddRange(var);
								}
							}
							catch
							{
								if (pBuf != IntPtr.Zero)
								{
									Marshal.FreeHGlobal(pBuf);
									pBuf = IntPtr.Zero;
								}
								co.GlobalUnlock(hNewDIB);
								co.GlobalFree(hNewDIB);
								hNewDIB = IntPtr.Zero;
								co.dsEntry(TwDG.Control, TwDAT.PendingXfers, TwMsg.EndXfer, twPending);
								if (twPending.Count != 0)
								{
									co.dsEntry(TwDG.Control, TwDAT.PendingXfers, TwMsg.Reset, twPending);
								}
								twRC = TwRC.Cancel;
								bCancel = true;
								sessionStatus = Error.LowMemory;
								break;
							}
							twMemXfer.Memory.TheMem = pMem;

							// The header block is unlocked before any resizing, because
							// reallocHeader may replace hNewDIB.
							sessionStatus = Error.Ok;
							co.GlobalUnlock(hNewDIB);
							if (twMemXfer.Compression == 0)
							{
								TW_IMAGEINFO twInfomation = new TW_IMAGEINFO();
								TwRC ret = TwRC.Failure;
								// Image info is asked for again, except on one maker's devices
								// that are not IsDrScanner. For those, ret stays Failure and the
								// counted sizes are used.
								if (co.ManufacturerNumber != ManufacturerNumber.Canon || co.IsDrScanner)
								{
									ret = co.dsEntry(TwDG.Image, TwDAT.ImageInfo, TwMsg.Get, twInfomation);
								}
								uint iMemSize;
								if (ret == TwRC.Success)
								{
									// Without tiles, the rows and columns counted across the
									// strips override the reported size. This matters for pages
									// whose length was -1 or differs from the estimate.
									if (isMutiXfer == false)
									{
										if (twInfomation.nWidth != lColumns)
										{
											twInfomation.nWidth = (int)lColumns;
										}
										if (twInfomation.nHeight != lRows)
										{
											twInfomation.nHeight = (int)lRows;
										}
									}
									iMemSize = (uint)(GetLineBytes(twInfomation.nWidth * twInfomation.nDepth) * twInfomation.nHeight);
									// If the final pixel type or depth differs from what the
									// header was built for, the header and palette are rebuilt for
									// the new values.
									if ((twImgInf.nPixelType != twInfomation.nPixelType) || (twImgInf.nDepth != twInfomation.nDepth))
									{
										hNewDIB = reallocHeader(hNewDIB, twInfomation, iMemSize);
									}
								}
								else
								{
									// This is the fallback size, the counted stride times the
									// counted rows. Example: 320-byte rows × 3400 rows gives
									// 1,088,000 bytes.
									iMemSize = (uint)GetLineBytes((int)((long)lColumns * twImgInf.nDepth)) * lRows;
									if (isMutiXfer == false)
									{
										if (twImgInf.nWidth != lColumns)
										{
											twInfomation.nWidth = (int)lColumns;
										}
										if (twImgInf.nHeight != lRows)
										{
											twInfomation.nHeight = (int)lRows;
										}
									}
									twInfomation.nDepth = twImgInf.nDepth;
								}
								// If the buffer grew beyond what the final image needs, it is
								// trimmed to iMemSize.
								if (lAllocSize > iMemSize)
								{
									pBuf = reallocMemFix(pBuf, twImgInf, twInfomation, twInfomation.nWidth, iMemSize);
								}

								if (ret == TwRC.Success)
								{
									twImgInf = twInfomation;
								}

								// twImgInf holds the final size here, so the bitmaps,
								// storeParameters and VReverse all see the same dimensions.
								VReverse(pBuf, twImgInf);
							}
							else
							{
								// Compressed data is turned into a byte array here, using the save
								// path and the next page number. The array is passed to
								// RaiseAfterScan.
								byListData = FlushListData(ref listData, sessionSettings.SavePath, scannedPages + 1);
							}

							// EndXfer updates twPending.Count, which decides whether the outer
							// loop fetches another page.
							co.dsEntry(TwDG.Control, TwDAT.PendingXfers, TwMsg.EndXfer, twPending);
						}
						break;
					// If the source cancels, the page is dropped and bCancel stops the outer loop.
					// EndXfer still runs, so pending pages are counted correctly.
					case TwRC.Cancel:
						sessionStatus = co.toError(twRC);
						if (pBuf != IntPtr.Zero)
						{
							Marshal.FreeHGlobal(pBuf);
							pBuf = IntPtr.Zero;
						}
						co.dsEntry(TwDG.Control, TwDAT.PendingXfers, TwMsg.EndXfer, twPending);
						co.GlobalUnlock(hNewDIB);
						co.GlobalFree(hNewDIB);
						bCancel = true;
						hNewDIB = IntPtr.Zero;
						break;
					// Any other result also drops the page but leaves bCancel unset. The outer
					// loop then goes on to the next page if one is still pending.
					default:
						sessionStatus = co.toError(twRC);
						if (pBuf != IntPtr.Zero)
						{
							Marshal.FreeHGlobal(pBuf);
							pBuf = IntPtr.Zero;
						}
						co.dsEntry(TwDG.Control, TwDAT.PendingXfers, TwMsg.EndXfer, twPending);
						co.GlobalUnlock(hNewDIB);
						co.GlobalFree(hNewDIB);
						hNewDIB = IntPtr.Zero;
						break;
					}
				}
				while (twRC == TwRC.Success);
				#endregion

				// The strip buffer is released on every path out of the strip loop, whether the
				// page completed or not.
				co.GlobalUnlock(hMem);
				co.GlobalFree(hMem);

				// hNewDIB is non-zero only after a completed XferDone. Every cancel and failure
				// path above set it back to zero.
				if (hNewDIB != IntPtr.Zero)
				{
					int nSize;
					// When createDIBSection returns a converted block, bitmap0 is a 24-bit bitmap
					// made from it and bitmap1 is made from the raw pixels at the original depth.
					// Otherwise only bitmap0 exists, at the original depth.
					IntPtr hDIB = createDIBSection(co, hNewDIB, pBuf, twImgInf, out nSize, sessionSettings);
					if (twImgInf.nCompression == 0)
					{
						if (hDIB == IntPtr.Zero)
						{
							bitmap0 = CreateBitmap(hNewDIB, pBuf, (ScanPixelType)(int)twImgInf.nPixelType, (int)twImgInf.nDepth);
							bitmap1 = null;
						}
						else
						{
							bitmap0 = CreateBitmap(hNewDIB, hDIB, (ScanPixelType)(int)twImgInf.nPixelType, 24);
							bitmap1 = CreateBitmap(hNewDIB, pBuf, (ScanPixelType)(int)twImgInf.nPixelType, (int)twImgInf.nDepth);
						}

						// If no bitmap could be made, the page is treated as out of memory. Any
						// pending pages are reset, and the outer loop ends either way.
						if (bitmap0 == null && bitmap1 == null)
						{
							co.GlobalFree(hNewDIB);
							hNewDIB = IntPtr.Zero;

							if (pBuf != IntPtr.Zero)
							{
								Marshal.FreeHGlobal(pBuf);
								pBuf = IntPtr.Zero;
							}
							if (hDIB != IntPtr.Zero)
							{
								Marshal.FreeHGlobal(hDIB);
							}
							sessionStatus = Error.LowMemory;
							if (twPending.Count == 0)
							{
								break;
							}
							co.dsEntry(TwDG.Control, TwDAT.PendingXfers, TwMsg.Reset, twPending);
							break;
						}
					}
					else
					{
						bitmap1 = null;
						bitmap0 = null;
					}

					// The header block is freed once the bitmaps have been made from it.
					co.GlobalFree(hNewDIB);
					hNewDIB = IntPtr.Zero;

					// The page counts as scanned before RaiseAfterScan, so the callback sees the
					// number of the current page.
					scannedPages++;
					bool bLowMem;
					// A true result from RaiseAfterScan means stop scanning. The bitmaps are
					// disposed here only when bLowMem is set.
					if (RaiseAfterScan(bitmap0, bitmap1, byListData, scannedPages, nSize, "", out bLowMem))
					{
						if (bLowMem)
						{
							if (bitmap0 != null)
							{
								bitmap0.Dispose();
							}
							if (bitmap1 != null)
							{
								bitmap1.Dispose();
							}
						}
						if (pBuf != IntPtr.Zero)
						{
							Marshal.FreeHGlobal(pBuf);
							pBuf = IntPtr.Zero;
						}
						if (hDIB != IntPtr.Zero)
						{
							Marshal.FreeHGlobal(hDIB);
						}
						bCancel = true;
						sessionStatus = Error.Cancel;
						if (twPending.Count == 0)
						{
							break;
						}
						co.dsEntry(TwDG.Control, TwDAT.PendingXfers, TwMsg.Reset, twPending);
						break;
					}
					// When RaiseAfterScan does not stop the scan, the bitmaps are likewise
					// disposed only when it reports low memory.
					if (bLowMem)
					{
						if (bitmap0 != null)
						{
							bitmap0.Dispose();
						}
						if (bitmap1 != null)
						{
							bitmap1.Dispose();
						}
					}
					if (pBuf != IntPtr.Zero)
					{
						Marshal.FreeHGlobal(pBuf);
						pBuf = IntPtr.Zero;
					}
					if (hDIB != IntPtr.Zero)
					{
						Marshal.FreeHGlobal(hDIB);
					}
					// With the UI suppressed, the scan stops once PageCount pages are done, even
					// if the source still has pages pending. The Reset sets the count to zero, so
					// the loop ends.
					if (twPending.Count != 0 && sessionSettings.UserInterface == ScanUserInterface.Suppress && scannedPages == sessionSettings.PageCount)
					{
						co.dsEntry(TwDG.Control, TwDAT.PendingXfers, TwMsg.Reset, twPending);
					}
				}
				else if (bCancel)
				{
					break;
				}
			}
			while (twPending.Count != 0);

			// Passing 1000 tells storeParameters to leave the saved file format unchanged.
			storeParameters(twImgInf, twFrame, 1000);
		}

		/// <summary>
		/// ストリップ転送で受け取った列数・行数を集計する
		/// </summary>
		void addPixel(bool isMutiXfer, TW_IMAGEMEMXFER twMemXfer, short nDepth, ref uint lColumns, ref uint lRows, ref int lWidthBytes)
		{
			// When tiles are used, the size comes from ImageInfo and is not counted strip by
			// strip.
			if (isMutiXfer)
			{
				return;
			}

			if (twMemXfer.Columns != lColumns)
			{
				lColumns = twMemXfer.Columns;
				lWidthBytes = GetLineBytes((int)lColumns * nDepth);
			}
			lRows = lRows + twMemXfer.Rows;
		}

		/// <summary>
		/// 受信データに合わせてイメージバッファを確保・拡張する
		/// </summary>
		IntPtr reallocMemSlide(IntPtr pBuf, bool isMutiXfer, ref int tiffWidth, int lWidthBytes, ref uint lImageSize, uint lWrittenBytes, ref uint lAllocSize, int nHeight, int nRows)
		{
			// There are two modes. In the first, no tiles are used and either the counted stride
			// differs from the current one or the rows have passed the expected height; the buffer
			// is then sized from the stride and the larger of the height and the row count.
			// Example: stride rising from 320 to 400 at height 3300 needs 1,320,000 bytes. In the
			// second mode, the buffer grows only by however much the written bytes exceed it.
			// Example: 1,056,000 allocated with 1,100,000 written grows by 44,000. Either mode
			// allocates fresh when pBuf is zero.
			bool isOverHeight = nRows > nHeight;
			if (!isMutiXfer && ((tiffWidth != lWidthBytes) | isOverHeight))
			{
				bool isGrow = false;
				if (lImageSize < lWrittenBytes)
				{
					lImageSize = lWrittenBytes;
					isGrow = true;
				}
				else
				{
					uint lNeedSize;
					if (isOverHeight)
					{
						lNeedSize = (uint)(lWidthBytes * nRows);
					}
					else
					{
						lNeedSize = (uint)(lWidthBytes * nHeight);
					}
					if (lNeedSize > lImageSize)
					{
						lImageSize = lNeedSize;
						isGrow = true;
					}
				}

				if (pBuf == IntPtr.Zero)
				{
					pBuf = Marshal.AllocHGlobal((int)lImageSize);
					lAllocSize = lImageSize;
				}
				else if (isGrow)
				{
					pBuf = Marshal.ReAllocHGlobal(pBuf, new IntPtr((long)lImageSize));
					lAllocSize = lImageSize;
				}
				tiffWidth = lWidthBytes;
			}
			else
			{
				// A negative shortage means more bytes have arrived than the buffer holds, so the
				// buffer is extended by exactly that amount.
				int lShortage = (int)(lImageSize - lWrittenBytes);
				if (lShortage < 0)
				{
					lImageSize = lImageSize + (uint)Math.Abs(lShortage);
					if (pBuf == IntPtr.Zero)
					{
						pBuf = Marshal.AllocHGlobal((int)lImageSize);
						lAllocSize = lImageSize;
					}
					else
					{
						pBuf = Marshal.ReAllocHGlobal(pBuf, new IntPtr((long)lImageSize));
						lAllocSize = lImageSize;
					}
				}
			}
			return pBuf;
		}



		/// <summary>
		/// Uses file transfer. For each page it sets the file name and format with SetupFileXfer
		/// Set, then requests ImageFileXfer, so the source writes the file and nothing passes
		/// through memory. Multi-page formats (TiffMulti, Pdf, PdfA, PdfA2) write every page to
		/// SavePath. Other formats get one file per page, unless the UI is suppressed and PageCount
		/// is 1.
		/// </summary>
		void ScanByFile()
		{
			TW_PENDINGXFERS twPending = new TW_PENDINGXFERS();
			TwRC twRC;

			TW_SETUPFILEXFER twSetup = new TW_SETUPFILEXFER();
			bool bCancel;

			TW_IMAGEINFO twImgInf = new TW_IMAGEINFO();
			TW_FRAME twFrame = default(TW_FRAME);

			string path;
			string path2;
			string str;
			StringBuilder sb = new StringBuilder();

			sessionStatus = Error.Ok;

			// path2 and str from IsolatePathnameAndExt surround the page number in per-page names.
			// Example: for page 3 the name is path2 + "3" + str.
			path = sessionSettings.SavePath;
			IsolatePathnameAndExt(sessionSettings.SavePath, out path2, out str, true);

			bCancel = false;
			bool lowFatal = false;

			do
			{
				#region 転送方法確認

				sessionStatus = getImageInfo(twImgInf, ref twFrame);
				if (sessionStatus != Error.Ok)
				{
					break;
				}

				sessionStatus = checkTiff(twImgInf);
				if (sessionStatus != Error.Ok)
				{
					break;
				}

				#endregion

				#region イメージファイル転送項目設定
				if (RaiseBeforeScan(twImgInf.nXResolution.ToFloat(), twImgInf.nYResolution.ToFloat(), twImgInf.nWidth, twImgInf.nHeight, (int)twImgInf.nDepth, (ScanPixelType)(int)twImgInf.nPixelType, (ScanCompression)(int)twImgInf.nCompression, scannedPages + 1))
				{
					bCancel = true;
					sessionStatus = Error.Cancel;
					co.dsEntry(TwDG.Control, TwDAT.PendingXfers, TwMsg.Reset, twPending);
					break;
				}

				#region 保存先ファイル名整形
				if (sessionSettings.UserInterface != ScanUserInterface.Suppress || sessionSettings.PageCount != 1)
				{
					if ((sessionSettings.ImgFormat != ScanFileFormat.TiffMulti) && (sessionSettings.ImgFormat != ScanFileFormat.Pdf) && (sessionSettings.ImgFormat != ScanFileFormat.PdfA) && (sessionSettings.ImgFormat != ScanFileFormat.PdfA2))
					{
						sb.Length = 0;
						sb.Append(path2);
						sb.Append((scannedPages + 1).ToString(CultureHelper.GetCulture()));
						sb.Append(str);
						path = sb.ToString();
					}
				}
				#endregion

				// The current setup is read first, so only the name, format and VRefNum are
				// changed before it is sent back.
				twRC = co.dsEntry(TwDG.Control, TwDAT.SetupFileXfer, TwMsg.Get, twSetup);

				#region ファイルオープン
				// Opening the file in advance checks that it can be written. A failure returns at
				// once, without EndXfer or storeParameters. A file that turns out empty sets
				// lowFatal.
				if (((sessionSettings.ImgFormat != ScanFileFormat.TiffMulti) && (sessionSettings.ImgFormat != ScanFileFormat.Pdf) && (sessionSettings.ImgFormat != ScanFileFormat.PdfA) && (sessionSettings.ImgFormat != ScanFileFormat.PdfA2)) || (scannedPages == 0))
				{
					System.IO.FileStream fs = null;
					try
					{
						if ((sessionSettings.ImgFormat == ScanFileFormat.TiffMulti) || (sessionSettings.ImgFormat == ScanFileFormat.Pdf) || (sessionSettings.ImgFormat == ScanFileFormat.PdfA) || (sessionSettings.ImgFormat == ScanFileFormat.PdfA2))
						{
							fs = new System.IO.FileStream(path, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Write, System.IO.FileShare.Write);
						}
						else
						{
							fs = new System.IO.FileStream(path, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.Write);
						}
					}
					catch
					{
						sessionStatus = Error.FileOpen;
						return;
					}

					if (fs.Length < 1)
					{
						lowFatal = true;
					}

					fs.Close();
				}
				#endregion

				if (twRC == TwRC.Success)
				{
					twSetup.FileName = path;
					// An empty target on an IsDrScanner multi-page TIFF switches the format to 0
					// for this one page. lowFatal is then cleared so later pages use the chosen
					// format.
					if ((co.IsDrScanner && (sessionSettings.ImgFormat == ScanFileFormat.TiffMulti)) & lowFatal)
					{
						twSetup.Format = 0;
						lowFatal = false;
					}
					else
					{
						twSetup.Format = (ushort)sessionSettings.ImgFormat;
					}

					#region 機器毎機能独自対応

					// Uncompressed pages fall back to format 2 when the chosen format cannot hold
					// their depth. JPEG-family formats accept depth 8 or 24 only, Xbm accepts
					// depth 1 only, and unlisted formats always fall back.
					if (twImgInf.nCompression == 0)
					{
						switch (sessionSettings.ImgFormat)
						{
						case ScanFileFormat.Tiff:
						case ScanFileFormat.Bmp:
						case ScanFileFormat.TiffMulti:
						case ScanFileFormat.Png:
						case ScanFileFormat.Pdf:
						case ScanFileFormat.Dejavu:
						case ScanFileFormat.PdfA:
						case ScanFileFormat.PdfA2:
							break;
						case ScanFileFormat.Jfif:
						case ScanFileFormat.Fpx:
						case ScanFileFormat.Spiff:
						case ScanFileFormat.Exif:
						case ScanFileFormat.Jp2:
						case ScanFileFormat.Jpx:
							if ((twImgInf.nDepth != 8) && (twImgInf.nDepth != 24))
							{
								twSetup.Format = 2;
							}
							break;
						case ScanFileFormat.Xbm:
							if (twImgInf.nDepth != 1)
							{
								twSetup.Format = 2;
							}
							break;
						default:
							twSetup.Format = 2;
							break;
						}
					}

					#endregion

					twSetup.VRefNum = 0;
					twRC = co.dsEntry(TwDG.Control, TwDAT.SetupFileXfer, TwMsg.Set, twSetup);
				}

				#endregion

				// If either setup call fails, no transfer is requested, and the failing result
				// goes to the switch below.
				if (twRC == TwRC.Success)
				{
					IntPtr twHandle = IntPtr.Zero;
					twRC = co.dsEntry(TwDG.Image, TwDAT.ImageFileXfer, TwMsg.Get, ref twHandle);
				}

				switch (twRC)
				{
				case TwRC.Cancel:
					bCancel = true;
					sessionStatus = co.toError(twRC);
					break;
				case TwRC.XferDone:
					break;
				default:
					sessionStatus = co.toError(twRC);
					break;
				}

				// EndXfer is sent after every attempt, successful or not, so twPending.Count is
				// always updated for the loop test.
				co.dsEntry(TwDG.Control, TwDAT.PendingXfers, TwMsg.EndXfer, twPending);

				if (twRC == TwRC.XferDone)
				{
					// The page count read from capability 0x111C goes to RaiseAfterScan. It stays
					// 1 if the capability cannot be read.
					int tiffPageCnt = 1;
					co.getCapability(0x111C, TwMsg.GetCurrent, ref tiffPageCnt);
					scannedPages++;

					bool bLowMem;
					if (RaiseAfterScan(null, null, null, scannedPages, tiffPageCnt, path, out bLowMem))
					{
						bCancel = true;
						sessionStatus = Error.Cancel;
						if (twPending.Count == 0)
						{
							break;
						}
						co.dsEntry(TwDG.Control, TwDAT.PendingXfers, TwMsg.Reset, twPending);
						break;
					}
					if (twPending.Count != 0 && sessionSettings.UserInterface == ScanUserInterface.Suppress && scannedPages == sessionSettings.PageCount)
					{
						co.dsEntry(TwDG.Control, TwDAT.PendingXfers, TwMsg.Reset, twPending);
					}
				}
				else
				{
					// A file from a failed or cancelled transfer is deleted so no partial page
					// remains on disk; a multi-page file that already holds earlier pages is kept.
					if (((sessionSettings.ImgFormat != ScanFileFormat.TiffMulti) && (sessionSettings.ImgFormat != ScanFileFormat.Pdf) && (sessionSettings.ImgFormat != ScanFileFormat.PdfA) && (sessionSettings.ImgFormat != ScanFileFormat.PdfA2)) || (scannedPages == 0))
					{
						System.IO.File.Delete(path);
					}
					// A failure without cancellation moves on to the next pending page.
					if (bCancel)
					{
						break;
					}
				}
			}
			while (twPending.Count != 0);

			// Unlike the memory path, the file path records the format that was last set on the
			// source.
			storeParameters(twImgInf, twFrame, twSetup.Format);
		}



		/// <summary>
		/// イメージ情報とフレームを取得し、必要であれば指定フレームに戻す
		/// </summary>
		Error getImageInfo([In, Out] TW_IMAGEINFO twImgInformation, ref TW_FRAME twFrame)
		{
			// Both twFrame and twImgInformation are cleared first. A failed ImageInfo call
			// therefore returns its error while leaving both structures cleared.
			TwRC scriptRes;
			bool isChanged = false;

			twFrame.Reset();
			twImgInformation.reset();

			scriptRes = co.dsEntry(TwDG.Image, TwDAT.ImageInfo, TwMsg.Get, twImgInformation);
			if (scriptRes != TwRC.Success)
			{
				// イメージ情報を取得できない時点で中断
				return co.toError(scriptRes);
			}

			// The result of the layout query is not checked, so twFrame may still hold its reset
			// values.
			scriptRes = co.getImageLayout(ref twFrame);

			// The frame is restored only when the UI is suppressed, the feeder is in use, no paper
			// size is set and hasArea is true.
			if (sessionSettings.UserInterface != ScanUserInterface.Suppress)
			{
				return Error.Ok;
			}
			if (sessionSettings.ADF != ScanMode.ADFOneSide && sessionSettings.ADF != ScanMode.ADFBothSide)
			{
				return Error.Ok;
			}
			if ((int)sessionSettings.PaperSize != 0)
			{
				return Error.Ok;
			}
			if (!hasArea)
			{
				return Error.Ok;
			}

			// Values are truncated to whole units before comparing. Example: a requested Left of
			// 0.5 and a frame Left of 0.0 both become 0, so they count as equal.
			int left = (int)sessionSettings.Left;
			int frameLeft = (int)twFrame.Left.ToFloat();
			int top = (int)sessionSettings.Top;
			int frameTop = (int)twFrame.Top.ToFloat();
			int right = (int)sessionSettings.Right;
			int frameRight = (int)twFrame.Right.ToFloat();
			int bottom = (int)sessionSettings.Bottom;
			int frameBottom = (int)twFrame.Bottom.ToFloat();

			// The requested area is restored only if it lies inside the current frame. An area
			// that extends past any edge leaves the frame unchanged.
			if (left < frameLeft)
			{
				return Error.Ok;
			}
			if (top < frameTop)
			{
				return Error.Ok;
			}
			if (right > frameRight)
			{
				return Error.Ok;
			}
			if (bottom > frameBottom)
			{
				return Error.Ok;
			}

			if (left != frameLeft)
			{
				isChanged = true;
			}
			if (top != frameTop)
			{
				isChanged = true;
			}
			if (right != frameRight)
			{
				isChanged = true;
			}
			if (bottom != frameBottom)
			{
				isChanged = true;
			}

			// After the layout is set again, both the image info and the frame are queried once
			// more, so the caller gets the values for the restored area.
			if (isChanged)
			{
				co.setImageLayout(sessionSettings.Left, sessionSettings.Top, sessionSettings.Right, sessionSettings.Bottom, hasArea);
				scriptRes = co.dsEntry(TwDG.Image, TwDAT.ImageInfo, TwMsg.Get, twImgInformation);
				scriptRes = co.getImageLayout(ref twFrame);
			}

			return Error.Ok;
		}

		/// <summary>
		/// 読み取った結果を設定内容へ反映する
		/// </summary>
		void storeParameters(TW_IMAGEINFO twImgInf, TW_FRAME twFrame, ushort fileFormat)
		{
			// Copies the image's pixel type, resolutions (truncated to int), frame, compression
			// and unit into sessionSettings. depth starts as nDepth, so a failed capability query
			// keeps the image depth.
			int depth = twImgInf.nDepth;
			sessionSettings.Pix = (ScanPixelType)twImgInf.nPixelType;
			sessionSettings.XResolution = (int)twImgInf.nXResolution.ToFloat();
			sessionSettings.YResolution = (int)twImgInf.nYResolution.ToFloat();
			sessionSettings.Left = twFrame.Left.ToFloat();
			sessionSettings.Top = twFrame.Top.ToFloat();
			sessionSettings.Right = twFrame.Right.ToFloat();
			sessionSettings.Bottom = twFrame.Bottom.ToFloat();

			// For 16-bit gray and 48-bit RGB, iBit comes from the BitDepth capability instead of
			// the image depth.
			if (twImgInf.nDepth == 16 && twImgInf.nPixelType == (int)ScanPixelType.Gray)
			{
				co.getCapability((ushort)TwICap.BitDepth, TwMsg.GetCurrent, ref depth);
				sessionSettings.iBit = depth;
			}
			else if (twImgInf.nDepth == 48 && twImgInf.nPixelType == (int)ScanPixelType.RGB)
			{
				// A value below 24 is taken as per channel and multiplied by 3. Example: 12 gives
				// 36 and 16 gives 48, while values of 24 or more are stored as they are.
				co.getCapability((ushort)TwICap.BitDepth, TwMsg.GetCurrent, ref depth);
				if (depth < 24)
				{
					sessionSettings.iBit = depth * 3;
				}
				else
				{
					sessionSettings.iBit = depth;
				}
			}
			else
			{
				sessionSettings.iBit = twImgInf.nDepth;
			}

			// The unit comes from capability 0x0102. It is 0 if the query fails.
			int unit = 0;
			co.getCapability(0x0102, TwMsg.GetCurrent, ref unit);
			sessionSettings.Unit = (ScanUnit)unit;
			sessionSettings.Compression = (ScanCompression)twImgInf.nCompression;
			if (fileFormat != 1000)
			{
				sessionSettings.ImgFormat = (ScanFileFormat)fileFormat;
			}
		}

		/// <summary>
		/// ピクセルタイプと圧縮方式の組み合わせを確認する
		/// </summary>
		Error checkTiff(TW_IMAGEINFO twImgInf)
		{
			// Returns NotSupportedData in two cases: Group3 through Group4 compression on a page
			// that is not black and white, or JPEG on a page that is neither gray nor RGB. Any
			// other compression passes.
			Error err = Error.Ok;
			ScanCompression yCompType = (ScanCompression)twImgInf.nCompression;

			if (yCompType >= ScanCompression.Group3 && yCompType <= ScanCompression.Group4)
			{
				if (twImgInf.nPixelType != (int)ScanPixelType.BW)
				{
					// 他ドライバのサポート外
					err = Error.NotSupportedData;
				}
			}
			else if (yCompType == ScanCompression.Jpeg)
			{
				if ((twImgInf.nPixelType != (int)ScanPixelType.Gray) && (twImgInf.nPixelType != (int)ScanPixelType.RGB))
				{
					// 他ドライバのサポート外
					err = Error.NotSupportedData;
				}
			}

			return err;
		}

		#endregion
	}
}
