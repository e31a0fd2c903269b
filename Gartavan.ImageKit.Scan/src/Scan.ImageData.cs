/*
 * Converts scanner image buffers between bit depths, flips and reorders them, wraps them in bitmap
 * headers and turns them into GDI+ Bitmaps, alongside the public members of the Scan class. The
 * private helpers work on unmanaged memory. The converters and CopyImageData hand back a fresh
 * AllocHGlobal block, VReverse rewrites a block in place, CreateDIB builds a
 * header-and-color-table handle and frees the one it was given, and CreateBitmap copies rows and
 * palette into a Bitmap. The public methods share private fields: cq holds the result read through
 * ErrorStatus, dsmLoaded records whether the DLL loaded, and most operations check ez(), then
 * dsmLoaded, then co.AppId before they touch a data source. Terminate refuses to run while a
 * source is still open, so CloseDataSource must come before it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.IO;
using System.Text;
using System.Drawing.Imaging;
using Gartavan.ImageKit;

namespace Gartavan.ImageKit
{
    public partial class Scan
    {
        #region プライベートメソッド

        /// <summary>
        /// 16ビットのイメージデータを24ビットに変換する
        /// </summary>
        /// <param name="source">変換対象のイメージデータ</param>
        /// <param name="info">イメージ情報</param>
        /// <param name="order">バイト順序</param>
        private IntPtr To24bit16(IntPtr source, TW_IMAGEINFO info, TwBO order)
        {
            // Source stride in bytes for one row, from width times source bit depth (BitsPerPixel) through
            // GetLineBytes. If GetLineBytes pads to a 4-byte boundary, as DIB rows are, a width of 3 at 16 bits gives 48
            // bits, which is 6 bytes padded to 8.
            int lineByte16 = GetLineBytes(info.ImageWidth * info.BitsPerPixel);
            // The destination stride is worked out for 3 bytes per pixel. Each output row starts
            // at a multiple of lineByte24, whatever padding GetLineBytes adds.
            int lineByte24 = GetLineBytes(info.ImageWidth * 24);
            IntPtr dest;
            try
            {
                // One block holds every output row and comes from AllocHGlobal, so the caller
                // releases it with Marshal.FreeHGlobal. The source block is only read here and
                // stays owned by the caller.
                dest = Marshal.AllocHGlobal(lineByte24 * info.ImageLength);

                // srcLineTop and destLineTop hold the byte offset of the current row in each
                // buffer. Each advances by its own stride, since the two rows differ in length.
                int srcLineTop = 0;
                int destLineTop = 0;

                ushort data16;
                byte data8;
                byte[] data24 = new byte[3];
                int i16, i24, w, h, c;
                for (h = 0; h < info.ImageLength; h++)
                {
                    // i16 and i24 walk across one row, 2 bytes per pixel in and 3 bytes per pixel
                    // out. They are reset from the row tops at every row, so padding at the end of
                    // a row is never read as a pixel.
                    i16 = srcLineTop;
                    i24 = destLineTop;
                    for (w = 0; w < info.ImageWidth; w++)
                    {
                        // Each gray sample is 2 bytes, low byte first as in a DIB, which ReadInt16
                        // reads in machine order.
                        data16 = (ushort)Marshal.ReadInt16(source, i16);
                        // The 16-bit value is cut to 8 bits by keeping its upper byte. The bit
                        // order (order) only tells how bits fill a byte, so both branches keep
                        // the upper byte.
                        if (order == TwBO.MSBFirst)
                        {
                            data8 = (byte)(data16 >> 8);
                        }
                        else
                        {
                            data8 = (byte)(data16 >> 8);
                        }
                        // The single gray byte goes into all three channels, so the image stays
                        // gray. For example, a sample of 0x1234 keeps 0x12 and becomes the 24-bit
                        // pixel 12 12 12.
                        for (c = 0; c < 3; c++)
                        {
                            data24[c] = data8;
                        }
                        // Marshal.Copy writes the three bytes from the managed array into
                        // unmanaged memory at dest plus i24.
                        Marshal.Copy(data24, 0, dest + i24, 3);
                        i16 += 2;
                        i24 += 3;
                    }
                    // Row tops advance by whole strides rather than by pixel counts, so the inner
                    // offsets never carry over from one row to the next.
                    srcLineTop += lineByte16;
                    destLineTop += lineByte24;
                }
            }
            catch
            {
                // Any exception during allocation or copying lands here. The method then returns
                // IntPtr.Zero, which is its only failure signal.
                dest = IntPtr.Zero;
            }
            return dest;
        }

        /// <summary>
        /// 48ビットのイメージデータを24ビットに変換する
        /// </summary>
        /// <param name="source">変換対象のイメージデータ</param>
        /// <param name="info">イメージ情報</param>
        /// <param name="order">バイト順序</param>
        private IntPtr To16bit(IntPtr source, TW_IMAGEINFO info, TwBO order)
        {
            // Pixels are read as three 16-bit samples (6 bytes) and written as three bytes, so
            // channel order is unchanged. The source stride comes from info.BitsPerPixel and the
            // destination stride from 24 bits.
            int lineByte48 = GetLineBytes(info.ImageWidth * info.BitsPerPixel);
            int lineByte24 = GetLineBytes(info.ImageWidth * 24);
            IntPtr dest;
            try
            {
                // As in To24bit16, the output is one AllocHGlobal block of stride times row count,
                // owned by the caller. The source is not freed here.
                dest = Marshal.AllocHGlobal(lineByte24 * info.ImageLength);

                int srcLineTop = 0;
                int destLineTop = 0;

                byte[] data8 = new byte[3];
                short[] data16 = new short[3];
                int i16, i24, w, h;
                for (h = 0; h < info.ImageLength; h++)
                {
                    i16 = srcLineTop;
                    i24 = destLineTop;
                    for (w = 0; w < info.ImageWidth; w++)
                    {
                        // The three shorts of one pixel are read together from source plus i16, in
                        // the order they lie in memory.
                        Marshal.Copy(source + i16, data16, 0, 3);
                        int c;
                        if (order == TwBO.MSBFirst)
                        {
                            // Samples 0x1234, 0x5678 and 0x9ABC come out as the bytes 0x12, 0x56
                            // and 0x9A.
                            for (c = 0; c < 3; c++)
                            {
                                // The upper byte is kept whatever the bit order. The cast to
                                // ushort comes first so the shift is not sign-extended.
                                data8[c] = (byte)((ushort)data16[c] >> 8);
                            }
                        }
                        else
                        {
                            for (c = 0; c < 3; c++)
                            {
                                data8[c] = (byte)((ushort)data16[c] >> 8);
                            }
                        }
                        Marshal.Copy(data8, 0, dest + i24, 3);

                        // The source offset steps 6 bytes per pixel and the destination offset 3,
                        // so after w pixels they sit 6w and 3w bytes from their row tops.
                        i16 += 3 * 2;
                        i24 += 3;
                    }
                    srcLineTop += lineByte48;
                    destLineTop += lineByte24;
                }
            }
            catch
            {
                // Failure is signalled with IntPtr.Zero, the same value To24bit16 returns on
                // failure.
                dest = IntPtr.Zero;
            }
            return dest;
        }

        /// <summary>
        /// 縦（上下）反転画像の生成
        /// </summary>
        /// <param name="source">変換対象のイメージデータ</param>
        /// <param name="info">イメージ情報</param>
        private void VReverse(IntPtr source, TW_IMAGEINFO info)
        {
            IntPtr p, s;
            IntPtr dummy = IntPtr.Zero;
            int w = info.ImageWidth;
            // The absolute height is used, so a negative ImageLength still gives a positive row
            // count for both the swap loop and the channel loop.
            int h = Math.Abs(info.ImageLength);
            int times;
            // lineByte is the stride at the image's own bit depth, and the flip moves whole
            // strides, padding included.
            int lineByte = GetLineBytes(w * info.BitsPerPixel);

            p = source;
            // p starts at the first row and s at the last. They move toward each other one stride
            // per swap.
            s = source + lineByte * (h - 1);
            try
            {
                // A one-row scratch block is needed because each CopyMemory moves data one way
                // only. Each swap goes p to scratch, then s to p, then scratch to s.
                dummy = Marshal.AllocHGlobal(lineByte + 1);

                // Only half the rows are swapped, rounded down. With h of 5, rows 0 and 4 and then
                // rows 1 and 3 trade places, and the middle row 2 stays put. Swapping all h rows
                // would undo the flip.
                times = h / 2;
                for (int line = 0; line < times; line++)
                {
                    NativeMethods.CopyMemory(dummy, p, (uint)lineByte);
                    NativeMethods.CopyMemory(p, s, (uint)lineByte);
                    NativeMethods.CopyMemory(s, dummy, (uint)lineByte);

                    p += lineByte;
                    s -= lineByte;
                }
            }
            catch
            {
            }
            finally
            {
                // The scratch block is released whether or not the swap loop threw. An exception
                // inside the loop is swallowed, and the method goes on to the channel step.
                if (dummy != IntPtr.Zero) Marshal.FreeHGlobal(dummy);
            }

            // For RGB images the first and third sample of every pixel are exchanged after the
            // flip, turning R,G,B order into B,G,R and back. Other pixel types keep their byte
            // order.
            if ((ScanPixelType)info.PixelType == ScanPixelType.RGB)
            {
                int c, j;
                int top = 0, pos = 0;
                short[] data16 = new short[3];
                byte[] data8 = new byte[3];
                for (j = 0; j < h; j++)
                {
                    pos = top;
                    for (c = 0; c < w; c++)
                    {
                        // 48-bit pixels are swapped as three 16-bit values, 6 bytes per pixel. Any
                        // other RGB depth is handled as 3 bytes per pixel.
                        if (info.BitsPerPixel == 48)
                        {
                            Marshal.Copy(source + pos, data16, 0, 3);
                            short wk = data16[0];
                            data16[0] = data16[2];
                            data16[2] = wk;
                            Marshal.Copy(data16, 0, source + pos, 3);
                            pos += 3 * 2;
                        }
                        else
                        {
                            Marshal.Copy(source + pos, data8, 0, 3);
                            byte wk = data8[0];
                            data8[0] = data8[2];
                            data8[2] = wk;
                            Marshal.Copy(data8, 0, source + pos, 3);
                            pos += 3;
                        }
                    }
                    // Each row restarts at its stride boundary, so padding bytes at the end of a
                    // row are never swapped.
                    top += lineByte;
                }
            }
        }

        /// <summary>
        /// イメージデータを新しい領域に複写する（ビット深度が異なる場合はライン単位で詰めて複写する）
        /// </summary>
        /// <param name="source">複写元のイメージデータ（複写後に解放する）</param>
        /// <param name="srcInfo">複写元のイメージ情報</param>
        /// <param name="destInfo">複写先のイメージ情報</param>
        /// <param name="width">イメージの幅</param>
        /// <param name="size">複写先のデータサイズ</param>
        /// <returns>複写先のイメージデータ</returns>
        private IntPtr CopyImageData(IntPtr source, TW_IMAGEINFO srcInfo, TW_IMAGEINFO destInfo, int width, uint size)
        {
            IntPtr dest;
            try
            {
                // If allocation fails, Zero is returned and source is not freed, so in that case
                // the caller still owns source and must release it.
                dest = Marshal.AllocHGlobal((int)size);
            }
            catch
            {
                return IntPtr.Zero;
            }

            // When the depths match, size bytes are copied in one go. When they differ, rows are
            // copied one at a time, so each source row, read at its own stride, lands at the start
            // of a destination row.
            if (srcInfo.BitsPerPixel != destInfo.BitsPerPixel)
            {
                IntPtr src, dst;
                uint line;
                int destLineByte = GetLineBytes(width * destInfo.BitsPerPixel);
                int srcLineByte = GetLineBytes(width * srcInfo.BitsPerPixel);

                src = source;
                dst = dest;
                // The loop runs for destInfo.ImageLength rows, so the destination height is assumed to be
                // positive.
                for (line = 0; line < destInfo.ImageLength; line++)
                {
                    // Only destLineByte bytes are taken from each source row. With a destination
                    // stride of 300 and a source stride of 400, each pass copies the first 300
                    // bytes, then moves the source 400 bytes and the destination 300.
                    NativeMethods.CopyMemory(dst, src, (uint)destLineByte);
                    src += srcLineByte;
                    dst += destLineByte;
                }
            }
            else
            {
                NativeMethods.CopyMemory(dest, source, size);
            }

            // On success source is released with Marshal.FreeHGlobal, so it must have come from
            // AllocHGlobal, and the caller must not use or free it after this call.
            Marshal.FreeHGlobal(source);
            return dest;
        }

        /// <summary>
        /// イメージ情報からビットマップ情報ヘッダとカラーテーブルを持つ DIB を生成する
        /// </summary>
        /// <param name="hdib">元の DIB ハンドル（生成後に解放する）</param>
        /// <param name="info">イメージ情報</param>
        /// <param name="imageSize">イメージデータのサイズ</param>
        /// <returns>生成した DIB ハンドル</returns>
        private IntPtr CreateDIB(IntPtr hdib, TW_IMAGEINFO info, uint imageSize)
        {
            IntPtr hNew, pSrc;
            // co.GlobalLock is used as the lock step that gives a pointer for the handle. If it fails,
            // hdib is left untouched.
            if ((pSrc = co.GlobalLock(hdib)) == IntPtr.Zero)
            {
                return IntPtr.Zero;
            }

            IntPtr pNew;
            // From the source header only biSize is used. Every other header field is taken from
            // info.
            NativeMethods.BITMAPINFOHEADER srcHeader = (NativeMethods.BITMAPINFOHEADER)Marshal.PtrToStructure(pSrc, typeof(NativeMethods.BITMAPINFOHEADER));
            NativeMethods.BITMAPINFOHEADER header;
            uint size, i;
            // quadLength is the byte size of one color table entry. It is used both to size the
            // new block and to step through the table.
            int quadLength = Marshal.SizeOf(typeof(NativeMethods.RGBQUAD));

            // カラーテーブルのエントリ数を決める
            uint entries = 0;
            switch ((ScanPixelType)info.PixelType)
            {
                case ScanPixelType.BW:
                    entries = 2;
                    break;
                case ScanPixelType.Gray:
                    // For Gray this gives no table at 16 bits, 256 entries at 8 bits and 16
                    // entries at any other depth. RGB gets no table, so its block holds only the
                    // header.
                    if (info.BitsPerPixel == 16)
                    {
                        entries = 0;
                    }
                    else if (info.BitsPerPixel == 8)
                    {
                        entries = 256;
                    }
                    else
                    {
                        entries = 16;
                    }
                    break;
                case ScanPixelType.RGB:
                    entries = 0;
                    break;
                // Pixel types not listed fall to 256 entries, which are filled below with the same
                // gray ramp as 8-bit gray.
                default:
                    entries = 256;
                    break;
            }

            // The new block holds only the header, as long as the source's, and the color table.
            // The pixel data is kept apart and its size is recorded in biSizeImage.
            size = (uint)(srcHeader.biSize + entries * quadLength);
            // If the new block can't be allocated, the source handle is unlocked and freed anyway.
            // After this point hdib is gone on every return, and only the first lock failure above
            // leaves it with the caller.
            if ((hNew = co.GlobalAlloc(size)) == IntPtr.Zero)
            {
                co.GlobalUnlock(hdib);
                co.GlobalFree(hdib);
                return IntPtr.Zero;
            }
            // If the new block won't lock, both handles are freed before Zero is returned.
            if ((pNew = co.GlobalLock(hNew)) == IntPtr.Zero)
            {
                co.GlobalUnlock(hdib);
                co.GlobalFree(hdib);
                co.GlobalFree(hNew);
                return IntPtr.Zero;
            }

            // The header struct is read from the fresh block and then overwritten field by field.
            // Fields not set below keep whatever that read returned.
            header = (NativeMethods.BITMAPINFOHEADER)Marshal.PtrToStructure(pNew, typeof(NativeMethods.BITMAPINFOHEADER));
            header.biClrUsed = entries;
            header.biSize = srcHeader.biSize;
            header.biWidth = info.ImageWidth;
            // The height is passed through with its sign, so a negative ImageLength keeps top-down order.
            header.biHeight = info.ImageLength;
            // biPlanes of 1 and biCompression of 0 describe one plane of uncompressed pixels, as
            // DIB headers require.
            header.biPlanes = 1;
            header.biBitCount = (ushort)info.BitsPerPixel;
            header.biCompression = 0;
            header.biSizeImage = imageSize;

            // カラーテーブルの作成
            NativeMethods.RGBQUAD[] quads = null;
            // quads stays null only when entries is 0, that is for 16-bit gray and for RGB. No
            // branch below indexes it in those two cases.
            if (entries > 0)
            {
                quads = new NativeMethods.RGBQUAD[entries];
            }
            switch ((ScanPixelType)info.PixelType)
            {
                // Entry 0 stays all zero from array creation, which is black, and entry 1 becomes
                // white. A bit value of 0 therefore shows as black and 1 as white.
                case ScanPixelType.BW:
                    quads[0].rgbGreen = 0;
                    quads[0].rgbBlue = 0;
                    quads[0].rgbReserved = 0;
                    quads[1].rgbRed = 255;
                    quads[1].rgbGreen = 255;
                    quads[1].rgbBlue = 255;
                    quads[1].rgbReserved = 0;
                    break;
                case ScanPixelType.Gray:
                    if (info.BitsPerPixel == 8)
                    {
                        // 8-bit gray maps index i to gray level i, running from 0 to 255.
                        for (i = 0; i < entries; i++)
                        {
                            quads[i].rgbRed = (byte)i;
                            quads[i].rgbGreen = (byte)i;
                            quads[i].rgbBlue = (byte)i;
                            quads[i].rgbReserved = 0;
                        }
                    }
                    else if (info.BitsPerPixel == 4)
                    {
                        for (i = 0; i < entries; i++)
                        {
                            // 4-bit gray spreads 16 levels over 0 to 255 in steps of 17: index 0
                            // gives 0, index 8 gives 136 and index 15 gives 255.
                            quads[i].rgbRed = (byte)(i * 17);
                            quads[i].rgbGreen = (byte)(i * 17);
                            quads[i].rgbBlue = (byte)(i * 17);
                            quads[i].rgbReserved = 0;
                        }
                    }
                    break;
                case ScanPixelType.RGB:
                    break;
                default:
                    for (i = 0; i < entries; i++)
                    {
                        quads[i].rgbRed = (byte)i;
                        quads[i].rgbGreen = (byte)i;
                        quads[i].rgbBlue = (byte)i;
                        quads[i].rgbReserved = 0;
                    }
                    break;
            }

            Marshal.StructureToPtr(header, pNew, false);
            // The color table starts right after the header, at the biSize copied from the source.
            // Each later entry is written quadLength bytes after the one before.
            IntPtr pQuad = pNew + (int)header.biSize;
            // With entries at 0 this loop does not run, so the null quads array is never touched.
            for (i = 0; i < entries; i++)
            {
                Marshal.StructureToPtr(quads[i], pQuad, false);
                pQuad += quadLength;
            }

            // On success the source handle is unlocked and freed, and the new handle is returned
            // unlocked. The caller owns it and must lock it again to read it.
            co.GlobalUnlock(hdib);
            co.GlobalFree(hdib);
            co.GlobalUnlock(hNew);
            return hNew;
        }

        /// <summary>
        /// バッファの内容を配列にし、ファイル名が指定されていればページ番号付きのファイルに保存する
        /// </summary>
        /// <param name="data">イメージデータ（処理後に空にする）</param>
        /// <param name="fileName">保存先のファイル名</param>
        /// <param name="page">ページ番号</param>
        private byte[] FlushListData(ref List<byte> data, string fileName, int page)
        {
            // The array copy is taken before the list is cleared, so the returned bytes survive
            // the Clear below.
            byte[] buff = data.ToArray();
            if (!string.IsNullOrEmpty(fileName))
            {
                string path, ext;
                // The file name is split into a stem and an extension, and the page number goes
                // between them. For example, with a stem of scan and an extension of .tif, page 3
                // gives scan3.tif, with digits formatted by CultureHelper.GetCulture().
                IsolatePathnameAndExt(fileName, out path, out ext, true);
                StringBuilder sb = new StringBuilder() { Length = 0 };
                sb.Append(path);
                sb.Append(page.ToString(CultureHelper.GetCulture()));
                sb.Append(ext);
                // FileMode.Create replaces an existing file of the same name. An empty list still
                // writes a zero-length file when a name is given. An exception while opening or
                // writing leaves the method before the list is cleared.
                using (FileStream f = new FileStream(sb.ToString(), FileMode.Create, FileAccess.Write, FileShare.Write))
                {
                    f.Write(buff, 0, buff.Length);
                }
            }

            // TrimExcess after Clear releases the list's capacity as well as its contents, so a
            // large page buffer is not held for the next page. Because the list is passed by ref,
            // this empties the caller's own list.
            if (data.Count > 0)
            {
                data.Clear();
                data.TrimExcess();
            }
            return buff;
        }

        /// <summary>
        /// ビットマップハンドルと元イメージデータよりビットマップを生成
        /// </summary>
        /// <param name="hbmp">TWAIN から得た DIB</param>
        /// <param name="bits">イメージポインタ</param>
        /// <param name="pixelType">イメージの色</param>
        /// <param name="bitDepth">実際のビット深度</param>
        /// <returns>元イメージハンドルから生成したビットマップ</returns>
        private Bitmap CreateBitmap(IntPtr hbmp, IntPtr bits, ScanPixelType pixelType, int bitDepth)
        {
            // hbmp is locked to read the header and palette. Every return after a successful lock
            // unlocks it, but the handle is never freed here, so the caller keeps ownership.
            if (hbmp == IntPtr.Zero)
            {
                return null;
            }

            IntPtr hdib = co.GlobalLock(hbmp);
            if (hdib == IntPtr.Zero)
            {
                return null;
            }

            // Only the header is read from the locked block. The pixels come from bits, a separate
            // pointer.
            NativeMethods.BITMAPINFOHEADER bmih = (NativeMethods.BITMAPINFOHEADER)Marshal.PtrToStructure(hdib, typeof(NativeMethods.BITMAPINFOHEADER));
            // イメージデータは伏せてるので１ラインの byte 数はサイズから算出
            int lineByte = GetLineBytes(bmih.biWidth * bitDepth);

            IntPtr top;
            // A positive biHeight means rows are stored bottom-up. Then top points at the last
            // stored row, which is the top of the picture, and the stride is made negative so that
            // the test on lineByte below picks the row-by-row copy.
            if (bmih.biHeight > 0)
            {
                // 上下反転
                top = bits + lineByte * (bmih.biHeight - 1);
                lineByte *= -1;
            }
            else
            {
                top = bits;
            }

            // ビットカウントから GDI+のピクセルフォーマットを検出
            PixelFormat format = PixelFormat.Gdi;
            // The format is chosen from bitDepth, the caller's actual depth, and not from
            // biBitCount. A depth not listed here leaves PixelFormat.Gdi.
            switch (bitDepth)
            {
                case 1:
                    format = PixelFormat.Format1bppIndexed;
                    break;
                case 4:
                    format = PixelFormat.Format4bppIndexed;
                    break;
                case 8:
                    format = PixelFormat.Format8bppIndexed;
                    break;
                case 16:
                    if (pixelType == ScanPixelType.Gray)
                    {
                        format = PixelFormat.Format16bppGrayScale;
                    }
                    else
                    {
                        // For 16-bit color, Is16bpp reads the DIB color masks. Types 1 and 3 map to
                        // 555, and 2 maps to 565. Any other value leaves PixelFormat.Gdi, which
                        // the Bitmap constructor may reject.
                        int maskType = Is16bpp(hdib, bmih);
                        if (maskType == 1 || maskType == 3)
                        {
                            format = PixelFormat.Format16bppRgb555;
                        }
                        else if (maskType == 2)
                        {
                            format = PixelFormat.Format16bppRgb565;
                        }
                    }
                    break;
                case 24:
                    format = PixelFormat.Format24bppRgb;
                    break;
                case 32:
                    format = PixelFormat.Format32bppRgb;
                    break;
                case 48:
                    format = PixelFormat.Format48bppRgb;
                    break;
            }

            Bitmap bmp = null;
            try
            {
                // The Bitmap gets its own pixel memory at the absolute height. If GDI+ refuses the
                // size or format, hbmp is unlocked and null is returned.
                bmp = new Bitmap(bmih.biWidth, Math.Abs(bmih.biHeight), format);
            }
            catch
            {
                co.GlobalUnlock(hbmp);
                return null;
            }
            // DIB resolution is given in pixels per meter; PelsPerMeterToDpi converts it to the dots per inch that
            // SetResolution expects.
            if (PelsPerMeterToDpi(bmih.biXPelsPerMeter) > 0 && PelsPerMeterToDpi(bmih.biYPelsPerMeter) > 0)
            {
                bmp.SetResolution((float)PelsPerMeterToDpi(bmih.biXPelsPerMeter), (float)PelsPerMeterToDpi(bmih.biYPelsPerMeter));
            }
            // Locking the whole bitmap WriteOnly gives Scan0 and Stride in GDI+'s row layout,
            // which for this new bitmap runs from the top row down.
            BitmapData bd = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.WriteOnly, bmp.PixelFormat);
            if (lineByte > 0)
            {
                // A top-down DIB already has its rows in order, so biSizeImage bytes are moved in
                // one copy. This needs the DIB stride to equal bd.Stride.
                NativeMethods.CopyMemory(bd.Scan0, top, bmih.biSizeImage);
            }
            else
            {
                int i;
                int pos = 0;
                for (i = 0; i < bd.Height; i++)
                {
                    // Bottom-up rows are taken from the last stored row backward. With a stride of
                    // 12 and three rows, destination offsets 0, 12 and 24 are filled from top, top
                    // minus 12 and top minus 24.
                    NativeMethods.CopyMemory(bd.Scan0 + pos, top - pos, (uint)bd.Stride);
                    pos += bd.Stride;
                }
            }
            bmp.UnlockBits(bd);

            // A biClrUsed of 0 lets the table size follow the depth through 1 << bitDepth: 2 for 1
            // bit, 16 for 4 bits and 256 for 8 bits. At 24 bits the shift gives 16777216, whose
            // low 16 bits are 0, so the short cast yields 0 and the palette step is skipped.
            short entry = (short)bmih.biClrUsed;
            if (entry == 0)
            {
                entry = (short)(1 << bitDepth);
            }

            if (entry != 0)
            {
                // The table is read starting right after the marshaled size of the
                // BITMAPINFOHEADER struct.
                IntPtr pQuad = hdib + Marshal.SizeOf(typeof(NativeMethods.BITMAPINFOHEADER));
                NativeMethods.RGBQUAD quad = new NativeMethods.RGBQUAD();
                int quadLength = Marshal.SizeOf(typeof(NativeMethods.RGBQUAD));
                ColorPalette pal = bmp.Palette;

                byte[] temp = new byte[3];
                int offset = 0;
                int pos;
                // The loop stops at the smaller of entry and the palette GDI+ created. For formats
                // without a palette Entries is empty, and nothing is copied.
                for (pos = 0; pos < pal.Entries.Length; pos++)
                {
                    if (pos >= entry)
                    {
                        break;
                    }

                    // Each RGBQUAD is stored blue, green, red, reserved, so the three bytes read
                    // are put back in red, green, blue order. The reserved byte is skipped, and
                    // every color comes out opaque.
                    Marshal.Copy(pQuad + offset, temp, 0, 3);
                    quad.rgbBlue = temp[0];
                    quad.rgbGreen = temp[1];
                    quad.rgbRed = temp[2];
                    pal.Entries[pos] = Color.FromArgb(quad.rgbRed, quad.rgbGreen, quad.rgbBlue);

                    offset += quadLength;
                }
                // bmp.Palette returns a copy, so the edited entries only take effect once the
                // palette is assigned back.
                bmp.Palette = pal;
            }

            co.GlobalUnlock(hbmp);
            return bmp;
        }

        #endregion

        public Scan()
        {
            // co is assigned first, because the finalizer and the public methods all call through
            // it.
            co = new WiaTwain();
            ClearProperty();
        }

        /// <summary>
        /// Teardown follows a fixed order: an open source is closed before the DSM, and co.Unload
        /// runs last. The DllFileName setter follows the same order, and Terminate runs the last
        /// two steps.
        /// </summary>
        ~Scan()
        {
            // データソースがいれば閉じる
            if (co.SrcId.IsIdUsed)
            {
                co.CloseSrc(false);
            }
            // アプリケーションがいれば切る
            if (co.AppId.IsIdUsed)
            {
                co.CloseDsm();
            }
            // OS 固有の後片付け
            co.Unload();
        }

        #region プロパティ

        /// <summary>
        /// エラー状態を取得する
        /// </summary>
        public Error ErrorStatus
        {
            // The public methods below write cq, so ErrorStatus reports the result left by the
            // most recent one that set it.
            get { return cq; }
        }

        /// <summary>
        /// コンテナの種類を取得する
        /// </summary>
        public int ContainerType
        {
            // cr is reset to 0 and then filled by GetCapabilityRange, GetCapabilityEnumToSingle
            // and GetCapabilityEnumToString.
            get { return cr; }
        }
        /// <summary>
        /// データソースの名称もしくは、データソースを利用するコンピュータの名称
        /// </summary>
        public string DataSourceName
        {
            // cs is the name passed to co.OpenSrc and to OpenDataSourceIfClosed, so it chooses the
            // source those calls open.
            get { return cs; }
            set { cs = value;}
        }
        /// <summary>
        /// 現在の数値の列挙体の選択された列挙子の位置
        /// </summary>
        public int CurrentIndex
        {
            // ct is set to -1 at the start of GetDataSources and of the two enum getters, then
            // filled through the call each of them makes. It stays -1 if they return early.
            get { return ct; }
        }
        /// <summary>
        /// 現在の数値の列挙体のデフォルトの列挙子位置
        /// </summary>
        public int DefaultIndex
        {
            // cu is reset together with ct in the two enum getters and filled by the same calls.
            get { return cu; }
        }
        /// <summary>
        /// 現在の長整数の値
        /// </summary>
        public int Value
        {
            // cv is set to -1 by IsCapabilitySupported and then filled through GetBoolCapability.
            get { return cv; }
        }
        /// <summary>
        /// イメージデータのデータソースから転送モードを取得／設定する
        /// </summary>
        public ScanTransfer Transfer
        {
            // cw is passed to GetSupportedBitDepths and GetCapabilityValues, so the lists they
            // return depend on this setting.
            get { return cw; }
            set { cw = value;}
        }
        /// <summary>
        /// 圧縮の形式
        /// </summary>
        public ScanCompression Compression
        {
            get { return cx; }
            set { cx = value;}
        }
        /// <summary>
        /// 転送先の画像ファイル名
        /// </summary>
        public string FileName
        {
            set { cy = value;}
        }
        /// <summary>
        /// 画像ファイルの形式
        /// </summary>
        public ScanFileFormat FileFormat
        {
            get { return cz; }
            set { cz = value;}
        }
        /// <summary>
        /// データソースで使われている長さの単位
        /// </summary>
        public ScanUnit Unit
        {
            // da is handed to the two size queries together with db.
            get { return da; }
            set { da = value;}
        }
        /// <summary>
        /// データソースの転送モードを取得／設定する
        /// </summary>
        public ScanMode Mode
        {
            // GetPhysicalSize and GetMinimumSize reject a db below 0, or above Manual unless it is
            // PositiveFilm1 or PositiveFilm2.
            get { return db; }
            set { db = value;}
        }
        /// <summary>
        /// データソースのユーザーインターフェースを取得／設定する
        /// </summary>
        public ScanUserInterface UserInterface
        {
            get { return dc; }
            set { dc = value;}
        }
        /// <summary>
        /// 画像の色
        /// </summary>
        public ScanPixelType PixelType
        {
            // GetBitDepth requires dd to lie between 0 and Palette. The capability getters pass dd
            // on as an int.
            get { return dd; }
            set { dd = value;}
        }
        /// <summary>
        /// コンテナの要素の数
        /// </summary>
        public int Count
        {
            get { return de; }
        }
        /// <summary>
        /// ビット深度
        /// </summary>
        public int BitDepth
        {
            get { return df; }
            set { df = value;}
        }
        /// <summary>
        /// ビット深度の縮減方法
        /// </summary>
        public ScanBitDepthReduction BitDepthReduction
        {
            set { dh = value;}
        }
        /// <summary>
        /// 枠検出の有無
        /// </summary>
        public bool BorderDetection
        {
            set { di = value;}
        }
        /// <summary>
        /// 明度の設定を行う
        /// </summary>
        public int Brightness
        {
            set { dj = value;}
        }
        /// <summary>
        /// 白黒変換の敷居値を設定する
        /// </summary>
        public float ColorBWRatio
        {
            set { dk = value;}
        }
        /// <summary>
        /// コントラストを設定する
        /// </summary>
        public int Contrast
        {
            set { dl = value;}
        }
        /// <summary>
        /// 傾き補正を設定する
        /// </summary>
        public int Deskew
        {
            set { dm = value;}
        }
        /// <summary>
        /// 消色の色を設定する
        /// </summary>
        public ScanDropoutColor DropoutColor
        {
            set { dn = value;}
        }
        /// <summary>
        /// 2値化の際のダイナミック敷居値を設定する
        /// </summary>
        public int DynamicThreshold
        {
            set { dp = value;}
        }
        /// <summary>
        /// データソースの拡張ユーザーインターフェースの可変長配列番号
        /// </summary>
        public int ExtendedUserInterface
        {
            set { dq = value;}
        }
        /// <summary>
        /// ガンマ係数を設定する
        /// </summary>
        public float Gamma
        {
            set { dr = value;}
        }
        /// <summary>
        /// ハーフトーンパターン識別子を設定する
        /// </summary>
        public string Halftone
        {
            set { ds = value;}
        }
        /// <summary>
        /// ハイライトを設定する
        /// </summary>
        public int Highlight
        {
            set { A = value;}
        }
        /// <summary>
        /// 基調色の削除
        /// </summary>
        public bool IgnoreBackColor
        {
            set { dt = value;}
        }
        /// <summary>
        /// 画像のフィルタを設定する
        /// </summary>
        public ScanImageFilter ImageFilter
        {
            set { du = value;}
        }
        /// <summary>
        /// ダイアログのインジケータの使用有無を設定する
        /// </summary>
        public bool Indicator
        {
            set { dv = value;}
        }
        /// <summary>
        /// JPEG 圧縮の品質を設定する
        /// </summary>
        public int JpegQuality
        {
            set { b = value;}
        }
        /// <summary>
        /// モアレフィルターを設定する
        /// </summary>
        public int MoireFilter
        {
            set { B = value;}
        }
        /// <summary>
        /// ノイズフィルターを設定する
        /// </summary>
        public ScanNoiseFilter NoiseFilter
        {
            set { dw = value;}
        }
        /// <summary>
        /// 画像の向きを取得／設定する
        /// </summary>
        public ScanOrientation Orientation
        {
            get { return dx; }
            set { dx = value;}
        }
        /// <summary>
        /// スキャンする総ページ数を設定する
        /// </summary>
        public int PageCount
        {
            set { c =  value;}
        }
        /// <summary>
        /// 用紙サイズ
        /// </summary>
        public ScanPaperSize PaperSize
        {
            set { dy = value;}
        }
        /// <summary>
        /// 矩形領域の情報
        /// </summary>
        public RectangleF Rect
        {
            get { return dz; }
            set { dz = value;}
        }
        /// <summary>
        /// 回転の補正値
        /// </summary>
        public int RotateBack
        {
            set { C =  value;}
        }
        /// <summary>
        /// スキャン速度
        /// </summary>
        public int ScanningSpeed
        {
            set { d = value;}
        }
        /// <summary>
        /// 暗部調整の値
        /// </summary>
        public int Shadow
        {
            set { ea = value;}
        }
        /// <summary>
        /// シャープネスの値
        /// </summary>
        public int Sharpness
        {
            set { eb = value;}
        }
        /// <summary>
        /// 2値化する際の敷居値
        /// </summary>
        public int Threshold
        {
            set { ec =  value;}
        }
        /// <summary>
        /// X 方向の解像度(dpi)
        /// </summary>
        public int XResolution
        {
            get { return f; }
            set { f = value;}
        }
        /// <summary>
        /// Y 方向の解像度(dpi)
        /// </summary>
        public int YResolution
        {
            get { return F; }
            set { F = value;}
        }
        /// <summary>
        /// X 方向の拡大率(%)
        /// </summary>
        public float XScaling
        {
            set { ed = value;}
        }
        /// <summary>
        /// Y 方向の拡大率(%)
        /// </summary>
        public float YScaling
        {
            set { ee = value;}
        }
        /// <summary>
        /// オーバースキャンの設定
        /// </summary>
        public ScanOverScan OverScan
        {
            set { ef = value;}
        }
        /// <summary>
        /// 空白ページをスキップするか否か
        /// </summary>
        public int SkipBlankPage
        {
            set { g = value;}
        }
        /// <summary>
        /// 空白ページの判定の敷居値
        /// </summary>
        public float SkipBlankThreshold
        {
            set { eg = value;}
        }
        /// <summary>
        /// 穴補正
        /// </summary>
        public int RemoveHole
        {
            set { G = value;}
        }
        /// <summary>
        /// 調整ガンマ値
        /// </summary>
        public int AdjustGamma
        {
            set { h = value;}
        }
        /// <summary>
        /// フォーカス位置
        /// </summary>
        public int FocusPosition
        {
            set { H = value;}
        }
        /// <summary>
        /// スキャンデータの回転補正値
        /// </summary>
        public int Rotation
        {
            set { i = value;}
        }
        /// <summary>
        /// DLL ファイル名を取得／設定する
        /// </summary>
        public string DllFileName
        {
            get { return eh; }
            set
            {
                // A changed name first tears down the current library: source, then DSM, then
                // Unload, so nothing stays bound to the old DLL. Setting the same name again
                // reloads nothing and only stores it.
                if (eh != value)
                {
                    if (co.ValidateDsmLibHandle())
                    {
                        if (co.SrcId.IsIdUsed)
                        {
                            co.CloseSrc(false);
                        }
                        if (co.AppId.IsIdUsed)
                        {
                            co.CloseDsm();
                        }
                        co.Unload();
                    }

                    // Loading a new DLL updates dsmLoaded. The entry points are resolved only if the load
                    // succeeded.
                    dsmLoaded = co.LoadDsmLibrary(value);
                    if (dsmLoaded)
                    {
                        co.LoadDsm();
                    }
                }
                // The new name is stored even if the load failed. dsmLoaded then records the failure.
                eh = value;
            }
        }
        /// <summary>
        /// インフォメーションを作成するファイル名
        /// </summary>
        public string InformationFileName
        {
            get { return ei; }
            set { ei = value;}
        }
        /// <summary>
        /// テキスト強調を取得／設定する
        /// </summary>
        public int TextEnhancement
        {
            get { return I; }
            set { I = value;}
        }

        /// <summary>
        /// 枠の有無を取得／設定する
        /// </summary>
        public int Border
        {
            get { return j; }
            set { j = value; }
        }

        /// <summary>
        /// 枠の色を取得／設定する
        /// </summary>
        public int BorderColor
        {
            get { return J; }
            set { J = value; }
        }

        /// <summary>
        /// Dual 原稿を結合するかどうかを取得／設定する
        /// </summary>
        public ScanImageMerge ImageMerge
        {
            get { return ej; }
            set { ej = value; }
        }

        /// <summary>
        /// 自動輝度調整
        /// </summary>
        public bool AutoBright
        {
            get { return ek;}
            set { ek = value;}
        }
        #endregion

        #region イベント ハンドラ定義

        /// <summary>
        /// スキャン処理を開始する前に発生するイベント
        /// </summary>
        public event BeforeScanEventHandler BeforeScan;

        protected virtual void OnBeforeScan(BeforeScanEventArgs e)
        {
            // BeforeScan is raised only when at least one handler is attached. The method is
            // virtual, so a subclass can override it.
            if (BeforeScan != null)
            {
                BeforeScan(this, e);
            }
        }

        /// <summary>
        /// スキャン中に発生するイベント
        /// </summary>
        public event ProgressEventHandler Scanning;
        protected virtual void OnScanning(ProgressEventArgs e)
        {
            // Scanning is raised the same way, only when at least one handler is attached.
            if (Scanning != null)
            {
                Scanning(this, e);
            }
        }

        /// <summary>
        /// スキャンが完了したときに発生するイベント
        /// </summary>
        public event AfterScanEventHandler AfterScan;
        protected virtual void OnAfterScan(AfterScanEventArgs e)
        {
            // AfterScan is raised the same way, only when at least one handler is attached.
            if (AfterScan != null)
            {
                AfterScan(this, e);
            }
        }
        #endregion

        /// <summary>
        /// DLL をロードし、アプリケーションを TWAIN DSM に登録する
        /// </summary>
        public bool Initialize(IntPtr hWnd, int majorNumber, int minorNumber, string versionInfomation, string manufacturer, string productFamily, string productName)
        {
            // 必須事項のチェック
            if (!ez())
            {
                // A false result from ez() ends the call before any loading or registration is
                // tried.
                return false;
            }

            // DLL がロードできていなければ
            if (!co.ValidateDsmLibHandle())
            {
                // The DLL named by eh is loaded only when no library handle is valid. A load
                // failure and a missing entry point both report StillImageDllMissing.
                dsmLoaded = co.LoadDsmLibrary(eh);
                // 取り敢えず、DLL のロードだけは行っておく
                if (dsmLoaded)
                {
                    if (!co.LoadDsm())
                    {
                        // DLL のエントリ・ポイントが見付からなかった
                        cq = Error.StillImageDllMissing;
                        return false;
                    }
                }
                else
                {
                    // DLL のロードに失敗した
                    cq = Error.StillImageDllMissing;
                    return false;
                }
            }

            // アプリケーションは初期化済みかどうか
            if (co.AppId.IsIdUsed)
            {
                // A later call after successful registration does nothing more and reports
                // Success, so Initialize can be called again.
                cq = Error.Success;
                return true;
            }

            // アプリケーションを TWAIN DSM に登録する
            co.OpenDsm(hWnd, (ushort)majorNumber, (ushort)minorNumber, versionInfomation, manufacturer, productFamily, productName);
            // The version numbers were cast to ushort, which keeps the low 16 bits, so 65537 would
            // be sent as 1. The method's result is read from co.AppId, while cq carries the detail
            // from co.ErrorStatus.
            cq = co.ErrorStatus;

            // アプリケーションが登録できたかどうか
            return co.AppId.IsIdUsed;
        }

        /// <summary>
        /// データソースの選択ダイアログを表示して、選択されたデータソースの情報を返す
        /// </summary>
        /// <returns>選択したデータソースの情報</returns>
        public DataSourceInformation SelectDataSource()
        {
            if (!ez())
            {
                return null;
            }
            // Each entry point checks in the same order: the state from ez, the DLL loaded (dsmLoaded),
            // then the application registered. Calling out of order sets OperationSequenceError.
            if (!dsmLoaded)
            {
                cq = Error.StillImageDllMissing;
                return null;
            }
            if (!co.AppId.IsIdUsed)
            {
                cq = Error.OperationSequenceError;
                return null;
            }

            // データソースの選択を開始する
            DataSourceInformation info = co.SelectSrcId();
            // co's error state is copied into cq whatever SelectSrcId returned, so the reason for
            // a null result can be read through ErrorStatus.
            cq = co.ErrorStatus;

            // 呼び出し元で値がわかるようにして返す
            return info;
        }

        /// <summary>
        /// 利用可能なデータソースの一覧を取得する
        /// </summary>
        /// <returns>利用可能なデータソース一覧</returns>
        public DataSourceInformation[] GetDataSources()
        {
            if (!ez())
            {
                return null;
            }
            // ct is reset before the checks so that an early return leaves no earlier index in
            // place. co.GetSources then fills in the current source index.
            ct = -1;
            if (!dsmLoaded)
            {
                cq = Error.StillImageDllMissing;
                return null;
            }
            if (!co.AppId.IsIdUsed)
            {
                cq = Error.OperationSequenceError;
                return null;
            }

            // データソースの一覧取得開始する
            DataSourceInformation[] info = co.GetSources(ref ct);
            // cq takes co.ErrorStatus whether the array came back or not.
            cq = co.ErrorStatus;

            // 呼び出し元で値がわかるようにして返す
            return info;
        }

        /// <summary>
        /// 現在利用中のデータソースと情報を取得する
        /// </summary>
        /// <returns>データソース情報</returns>
        public DataSourceInformation GetCurrentDataSource()
        {
            if (!ez())
            {
                return null;
            }
            // DLL がロードされていなければ
            if (!dsmLoaded)
            {
                cq = Error.StillImageDllMissing;
                return null;
            }

            // Unlike the other queries this one skips the co.AppId check. It runs once the DLL is
            // loaded, including when the load came from the DllFileName setter without Initialize.
            DataSourceInformation info = co.GetDefaultSrcId();
            cq = co.ErrorStatus;
            return info;
        }

        /// <summary>
        /// データソースを開く
        /// </summary>
        public bool OpenDataSource()
        {
            if (!ez())
            {
                return false;
            }
            if (!dsmLoaded)
            {
                cq = Error.StillImageDllMissing;
                return false;
            }
            if (!co.AppId.IsIdUsed)
            {
                cq = Error.OperationSequenceError;
                return false;
            }

            // 既に開いていたら
            if (co.SrcId.IsIdUsed)
            {
                // An already open source counts as success, so OpenDataSource can be called again.
                cq = Error.Success;
                return true;
            }

            // co.OpenSrc opens the source named by cs, and its result is passed straight back. cq
            // is not written by this method on this path.
            return co.OpenSrc(cs);
        }

        /// <summary>
        /// データソースが開かれているかどうかを取得する
        /// </summary>
        /// <returns>開かれていれば true</returns>
        public bool IsOpenDataSource()
        {
            if (!ez())
            {
                return false;
            }
            if (!dsmLoaded)
            {
                cq = Error.StillImageDllMissing;
                return false;
            }
            if (!co.AppId.IsIdUsed)
            {
                cq = Error.OperationSequenceError;
                return false;
            }

            // The checks above only confirm call order. The answer itself comes from co.SrcId.
            cq = Error.Success;
            return co.SrcId.IsIdUsed;
        }

        /// <summary>
        /// データソースを閉じる
        /// </summary>
        public bool CloseDataSource()
        {
            // This method and Terminate skip the ez() check that the other public operations start
            // with.
            if (!dsmLoaded)
            {
                cq = Error.StillImageDllMissing;
                return false;
            }
            if (!co.AppId.IsIdUsed)
            {
                cq = Error.OperationSequenceError;
                return false;
            }

            // CloseSrc is called with true here, while the finalizer and the DllFileName setter
            // pass false.
            bool ret = co.CloseSrc(true);
            cq = co.ErrorStatus;
            return ret;
        }

        /// <summary>
        /// TWAIN 処理を終了する
        /// </summary>
        public bool Terminate()
        {
            if (!dsmLoaded)
            {
                cq = Error.StillImageDllMissing;
                return false;
            }
            if (!co.AppId.IsIdUsed)
            {
                cq = Error.OperationSequenceError;
                return false;
            }

            // The DSM is not closed while a source is still open. That case returns SequenceError,
            // so CloseDataSource has to run first.
            if (co.SrcId.IsIdUsed)
            {
                cq = Error.SequenceError;
                return false;
            }

            bool ret = co.CloseDsm();
            cq = co.ErrorStatus;
            // Unload runs after CloseDsm whatever CloseDsm returned, and cq keeps CloseDsm's error
            // state.
            co.Unload();
            return ret;
        }

        /// <summary>
        /// Passing 0 for both resolutions lets SetDisplayWidthAndHeight choose the resolution.
        /// </summary>
        public SizeF GetPhysicalSize()
        {
            return GetPhysicalSize(0, 0);
        }

        /// <summary>
        /// スキャンできる最大サイズを取得する
        /// </summary>
        public SizeF GetPhysicalSize(int dpiX, int dpiY)
        {
            bool retDs;
            SizeF retVal = SizeF.Empty;

            if (!ez())
            {
                return retVal;
            }
            if (!dsmLoaded)
            {
                cq = Error.StillImageDllMissing;
                return retVal;
            }
            if (!co.AppId.IsIdUsed)
            {
                cq = Error.OperationSequenceError;
                return retVal;
            }

            // PositiveFilm1 and PositiveFilm2 pass this check even if their values lie above
            // Manual. Any other value above Manual, or any negative value, gives ParameterError
            // before the source is touched.
            if (db < 0
                || (db > ScanMode.Manual
                && db != ScanMode.PositiveFilm1
                && db != ScanMode.PositiveFilm2))
            {
                cq = Error.ParameterError;
                return retVal;
            }

            retDs = false;
            // OpenDataSourceIfClosed opens the source if it is not already open. retDs records that, and CloseDataSourceIf(retDs)
            // closes only a source opened here, keeping the caller's open state.
            if (!OpenDataSourceIfClosed(cs, ref retDs))
            {
                return retVal;
            }
            // SetDisplayWidthAndHeight fills retVal by ref. On failure cq gets the error that co
            // maps from TwRC.Failure.
            if (SetDisplayWidthAndHeight(db, da, dpiX, dpiY, ref retVal))
            {
                cq = Error.Success;
            }
            else
            {
                cq = co.GetErrorByTwainReturnCode(TwRC.Failure);
            }
            // This runs on both outcomes, so a source opened only for this query is closed again.
            CloseDataSourceIf(retDs);

            return retVal;
        }

        public SizeF GetMinimumSize()
        {
            // Both resolutions are passed as 0, as in the parameterless GetPhysicalSize.
            return GetMinimumSize(0, 0);
        }

        /// <summary>
        /// スキャンできる最小サイズを取得する
        /// </summary>
        public SizeF GetMinimumSize(int dpiX, int dpiY)
        {
            bool retDs;
            SizeF retVal = SizeF.Empty;

            if (!ez())
            {
                return retVal;
            }
            if (!dsmLoaded)
            {
                cq = Error.StillImageDllMissing;
                return retVal;
            }
            if (!co.AppId.IsIdUsed)
            {
                cq = Error.OperationSequenceError;
                return retVal;
            }

            if (db < 0
                || (db > ScanMode.Manual
                && db != ScanMode.PositiveFilm1
                && db != ScanMode.PositiveFilm2))
            {
                cq = Error.ParameterError;
                return retVal;
            }

            retDs = false;
            if (!OpenDataSourceIfClosed(cs, ref retDs))
            {
                return retVal;
            }
            // This calls the five-argument private overload, which returns bool and fills retVal
            // by ref. The public method wraps it with the checks and the open and close pair.
            if (GetMinimumSize(db, da, dpiX, dpiY, ref retVal))
            {
                cq = Error.Success;
            }
            else
            {
                cq = co.GetErrorByTwainReturnCode(TwRC.Failure);
            }

            CloseDataSourceIf(retDs);

            return retVal;
        }

        /// <summary>
        /// ビット深度のリストを取得する
        /// </summary>
        public int[] GetBitDepth()
        {
            if (!ez())
            {
                return null;
            }
            if (!dsmLoaded)
            {
                cq = Error.StillImageDllMissing;
                return null;
            }
            if (!co.AppId.IsIdUsed)
            {
                cq = Error.OperationSequenceError;
                return null;
            }

            // A dd outside the range 0 to Palette is a ParameterError, raised before any source is
            // opened.
            if (dd < 0
                || dd > ScanPixelType.Palette)
            {
                cq = Error.ParameterError;
                return null;
            }

            bool retDs = false;
            if (!OpenDataSourceIfClosed(cs, ref retDs))
            {
                return null;
            }

            // A null array counts as failure. Any non-null array, even an empty one, is reported
            // as Success.
            int[] array = GetSupportedBitDepths(dd, cw);
            if (array != null)
            {
                cq = Error.Success;
            }
            else
            {
                cq = co.GetErrorByTwainReturnCode(TwRC.Failure);
            }

            CloseDataSourceIf(retDs);

            return array;
        }

        /// <summary>
        /// ケーパビリティの情報を取得する
        /// </summary>
        public CapabilityRange GetCapabilityRange(ScanCapability capability)
        {
            // cr is cleared before the checks, so ContainerType reads 0 after any early return.
            cr = 0;
            if (!ez())
            {
                return null;
            }
            if (!dsmLoaded)
            {
                cq = Error.StillImageDllMissing;
                return null;
            }
            if (!co.AppId.IsIdUsed)
            {
                cq = Error.OperationSequenceError;
                return null;
            }
            // Only capabilities that IsRangeCapability accepts go on to the source. Any other
            // gives ParameterError.
            if (!IsRangeCapability(capability))
            {
                cq = Error.ParameterError;
                return null;
            }

            bool retDs = false;
            if (!OpenDataSourceIfClosed(cs, ref retDs))
            {
                return null;
            }
            // cr is filled by ref and dd is passed as an int. This method does not set cq from the
            // result.
            CapabilityRange range = GetCapabilityRange((ushort)capability, ref cr, (int)dd);
            CloseDataSourceIf(retDs);

            return range;
        }

        /// <summary>
        /// ケパビリティでサポートされているかどうかを確認する
        /// </summary>
        /// <param name="capability">ケイパビリティ</param>
        /// <returns>サポートされていれば true、そうでなければ false を返す。</returns>
        public bool IsCapabilitySupported(ScanCapability capability)
        {
            // cv is reset first, so Value reads -1 if the method returns early.
            cv = -1;
            if (!ez())
            {
                return false;
            }
            if (!dsmLoaded)
            {
                cq = Error.StillImageDllMissing;
                return false;
            }
            if (!co.AppId.IsIdUsed)
            {
                cq = Error.OperationSequenceError;
                return false;
            }
            if (!IsBoolCapability(capability))
            {
                cq = Error.ParameterError;
                return false;
            }

            bool retDs = false;
            if (!OpenDataSourceIfClosed(cs, ref retDs))
            {
                return false;
            }
            // The bool from GetBoolCapability is returned, and cv, read through Value, holds what
            // it filled in.
            bool flag = GetBoolCapability(capability, ref cv);
            CloseDataSourceIf(retDs);

            return flag;
        }

        /// <summary>
        /// ケイパビリティの配列を取得する
        /// </summary>
        public float[] GetCapabilityEnumToSingle(ScanCapability capability)
        {
            cr = 0;
            // cr is set to 0, and ct and cu to -1, so the index properties keep no earlier
            // capability's state after an early return.
            ct = cu = -1;
            if (!ez())
            {
                return null;
            }
            if (!dsmLoaded)
            {
                cq = Error.StillImageDllMissing;
                return null;
            }
            if (!co.AppId.IsIdUsed)
            {
                cq = Error.OperationSequenceError;
                return null;
            }
            // IsListCapability is asked with true here and with false in
            // GetCapabilityEnumToString.
            if (!IsListCapability(capability, true))
            {
                cq = Error.ParameterError;
                return null;
            }

            bool retDs = false;
            if (!OpenDataSourceIfClosed(cs, ref retDs))
            {
                return null;
            }
            // One call fills cr, ct and cu by ref and returns the values. dd and cw go in as ints.
            float[] retVal = GetCapabilityValues(capability, ref cr, ref ct, ref cu, (int)dd, (int)cw);
            CloseDataSourceIf(retDs);

            return retVal;
        }

        /// <summary>
        /// ケイパビリティから文字配列値を取得する
        /// </summary>
        public string[] GetCapabilityEnumToString(ScanCapability capability)
        {
            cr = 0;
            ct = cu = -1;
            if (!ez())
            {
                return null;
            }
            if (!dsmLoaded)
            {
                cq = Error.StillImageDllMissing;
                return null;
            }
            if (!co.AppId.IsIdUsed)
            {
                cq = Error.OperationSequenceError;
                return null;
            }
            if (!IsListCapability(capability, false))
            {
                cq = Error.ParameterError;
                return null;
            }

            bool retDs = false;
            if (!OpenDataSourceIfClosed(cs, ref retDs))
            {
                return null;
            }
            // GetHalftoneValues fills the same three fields as the numeric getter but returns
            // strings.
            string[] retVal = GetHalftoneValues(capability, ref cr, ref ct, ref cu);
            CloseDataSourceIf(retDs);

            return retVal;
        }

        /// <summary>
        /// スキャナを起動する
        /// </summary>
        public bool Execute()
        {
            // The cast to int[] selects the Execute overload that takes an int array, and null is
            // passed to it. The scan itself runs in that overload.
            return Execute((int[])null);
        }
    }
}
