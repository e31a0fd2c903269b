/*
 * Gives effects per-pixel read and write access to a GDI+ bitmap whose pixels are locked in
 * memory. It covers indexed 1, 4 and 8 bit images, 16 bit 555, 565 and 1555, 24 bit RGB and the
 * three 32 bit layouts. A caller first calls LockBitmapData, which fills a BMPINFO with the scan
 * pointer, stride, bounds and a palette copy. Every later read, bilinear sample and write works
 * through that same BMPINFO, passing colours and indices in its byRed, GreenValue, BlueValue,
 * AlphaValue and PaletteIndex fields. UnlockBitmapData then writes the palette copy back and
 * releases the lock. Failures the checks detect go into the owning effect's errorStatus while the
 * method returns false, and palette helpers map a colour to its nearest entry by a full scan or
 * through a 32-bucket brightness index.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using Gartavan.ImageKit;
namespace ImageEffects
{
    /// <summary>
    /// Keeps no pixel state of its own apart from KeepAlpha. Everything about a locked image lives
    /// in the BMPINFO passed by ref, so each locked bitmap needs its own BMPINFO, and that BMPINFO
    /// must stay unchanged between the lock, the pixel calls and the unlock.
    /// </summary>
    internal class BitmapPixelAccessor
    {
        /// <summary>
        /// Bit flags for the acceptedFormats mask of LockBitmapData. Each is a distinct power of
        /// two so they combine with |, for example Accept24Bpp | Accept32Bpp is 96 and admits only
        /// 24 and 32 bit images.
        /// </summary>
        internal const byte Accept1Bpp = 1;
        internal const byte Accept4Bpp = 2;
        internal const byte Accept8Bpp = 4;
        /// <summary>
        /// Admits 8 bit indexed images only when the palette is the 256-entry ramp where entry i is
        /// (i, i, i). Accept8Bpp alone admits any 8 bit palette, and with both flags set the ramp
        /// test is skipped.
        /// </summary>
        internal const byte Accept8BppGray = 8;
        internal const byte Accept16Bpp = 16;
        internal const byte Accept24Bpp = 32;
        internal const byte Accept32Bpp = 64;
        /// <summary>
        /// Owning effect. Every error found in this class is reported by assigning its errorStatus,
        /// not by throwing.
        /// </summary>
        private Effect effect;
        /// <summary>
        /// When true, the next successful 32 bit WritePixel stores info.AlphaValue instead of
        /// forcing 255. WritePixel clears it after each successful write, so it must be set again
        /// before every write that should keep alpha.
        /// </summary>
        internal bool KeepAlpha;
        internal BitmapPixelAccessor(Effect owner)
        {
            effect = owner;
        }
        /// <summary>
        /// Locks the whole bitmap for reading and writing and fills info with its geometry, pixel
        /// bits and a palette copy. It returns false, and effect.errorStatus holds an error, when the image
        /// is invalid, the format is not in acceptedFormats, or GDI+ fails. A successful call must
        /// be paired with UnlockBitmapData.
        /// </summary>
        internal bool LockBitmapData(Bitmap bitmap, ref BMPINFO info, byte acceptedFormats)
        {
            bool result = false;
            // A width and height of at least 1 keep cxPixMax and cyPixMax below non-negative,
            // which the range checks of every pixel method rely on.
            if (IsImageValid(bitmap) && bitmap.Width >= 1 && bitmap.Height >= 1)
            {
                bool supported = true;
                // Reading the palette and calling LockBits can throw GDI+ exceptions. The catch
                // turns any of them into ERR_INVALID_BITMAP and a false result.
                try
                {
                    // Maps the bitmap's actual pixel format to a bit depth in info.iPixBit and
                    // rejects formats whose flag is missing from acceptedFormats. The break inside
                    // each rejecting if leaves the whole switch with supported false, so iPixBit
                    // is set only on the accepted path.
                    switch (bitmap.PixelFormat)
                    {
                        case PixelFormat.Format1bppIndexed:
                            if ((acceptedFormats & Accept1Bpp) == 0)
                            {
                                supported = false;
                                break;
                            }
                            info.iPixBit = 1;
                            break;
                        case PixelFormat.Format4bppIndexed:
                            if ((acceptedFormats & Accept4Bpp) == 0)
                            {
                                supported = false;
                                break;
                            }
                            info.iPixBit = 4;
                            break;
                        case PixelFormat.Format8bppIndexed:
                            // The first test rejects 8 bit images when neither 8 bit flag is set.
                            // The second applies only when the gray flag is the sole 8 bit flag.
                            if ((acceptedFormats & Accept8Bpp) == 0 && (acceptedFormats & Accept8BppGray) == 0)
                            {
                                supported = false;
                                break;
                            }
                            // With only Accept8BppGray set, the palette must be exactly the 0..255
                            // gray ramp checked by IsLinearGrayPalette. Any other 8 bit palette is
                            // rejected.
                            if ((acceptedFormats & Accept8Bpp) == 0 && (acceptedFormats & Accept8BppGray) != 0 && !IsLinearGrayPalette(bitmap))
                            {
                                supported = false;
                                break;
                            }
                            info.iPixBit = 8;
                            break;
                        // All three 16 bit layouts share iPixBit 16. The read and write methods
                        // tell them apart later by BmpData.PixelFormat.
                        case PixelFormat.Format16bppRgb555:
                        case PixelFormat.Format16bppRgb565:
                        case PixelFormat.Format16bppArgb1555:
                            if ((acceptedFormats & Accept16Bpp) == 0)
                            {
                                supported = false;
                                break;
                            }
                            info.iPixBit = 16;
                            break;
                        case PixelFormat.Format24bppRgb:
                            if ((acceptedFormats & Accept24Bpp) == 0)
                            {
                                supported = false;
                                break;
                            }
                            info.iPixBit = 24;
                            break;
                        // The three 32 bit layouts share one in-memory order, blue, green, red,
                        // alpha, and the read and write code handles them alike.
                        case PixelFormat.Format32bppRgb:
                        case PixelFormat.Format32bppPArgb:
                        case PixelFormat.Format32bppArgb:
                            if ((acceptedFormats & Accept32Bpp) == 0)
                            {
                                supported = false;
                                break;
                            }
                            info.iPixBit = 32;
                            break;
                        default:
                            supported = false;
                            break;
                    }
                    // A rejected format skips both the palette copy and the lock, so a failed call
                    // leaves nothing to unlock.
                    if (supported)
                    {
                        // An empty palette skips this block, leaving info.rgbPal and info.iPalCnt
                        // as the caller set them.
                        if (bitmap.Palette.Entries.Length != 0)
                        {
                            info.iPalCnt = bitmap.Palette.Entries.Length;
                            info.rgbPal = new RGB[info.iPalCnt];
                            // step is the expected gap between neighbouring entries of a linear
                            // gray ramp. It is 17 for 16-entry 4 bit palettes, since 15 * 17 =
                            // 255, and 1 for 256-entry palettes.
                            int step = (info.iPixBit == 4) ? 17 : 1;
                            bool linearGray = true;
                            for (int i = 0; i < bitmap.Palette.Entries.Length; i++)
                            {
                                // If the caller passes info.bGray already set, the copy ignores
                                // the bitmap's colours and builds a gray palette instead. That is
                                // black then white for 1 bit, i * 17 (written as (i << 4) + i) for
                                // 4 bit and i for 8 bit; other depths leave the fresh entry at
                                // zero.
                                if (info.bGray)
                                {
                                    switch (info.iPixBit)
                                    {
                                        case 1:
                                            info.rgbPal[i].byRed = info.rgbPal[i].byGre = info.rgbPal[i].byBlu = (byte)((i == 0) ? 0 : 255);
                                            break;
                                        case 4:
                                            info.rgbPal[i].byRed = info.rgbPal[i].byGre = info.rgbPal[i].byBlu = (byte)((i << 4) + i);
                                            break;
                                        case 8:
                                            info.rgbPal[i].byRed = info.rgbPal[i].byGre = info.rgbPal[i].byBlu = (byte)i;
                                            break;
                                        default:
                                            break;
                                    }
                                }
                                else
                                {
                                    info.rgbPal[i].byRed = bitmap.Palette.Entries[i].R;
                                    info.rgbPal[i].byGre = bitmap.Palette.Entries[i].G;
                                    info.rgbPal[i].byBlu = bitmap.Palette.Entries[i].B;
                                }
                                // byRev is cleared for every entry. The distance searches and
                                // HasSamePalette never read it.
                                info.rgbPal[i].byRev = 0;
                                // Any entry off the ramp i * step clears linearGray. For example,
                                // entry 3 of a 16-entry 4 bit palette must be (51, 51, 51).
                                if (info.rgbPal[i].byRed != i * step || info.rgbPal[i].byGre != i * step || info.rgbPal[i].byBlu != i * step)
                                {
                                    linearGray = false;
                                }
                            }
                            // A 16-entry 4 bit or 256-entry 8 bit ramp sets bGray. That later
                            // makes 8 bit writes store the channel average as the index and 8 bit
                            // InterpolatePixel blend indices directly; bGray is never cleared
                            // here, so a value passed in stays set.
                            if (info.iPixBit == 4 && info.iPalCnt == 16 && linearGray)
                            {
                                info.bGray = true;
                            }
                            if (info.iPixBit == 8 && info.iPalCnt == 256 && linearGray)
                            {
                                info.bGray = true;
                            }
                        }
                        // Locks the full image for reading and writing in its own pixel format, so
                        // the raw bytes keep the layout the format cases below expect. The lock is
                        // held until UnlockBitmapData.
                        info.BmpData = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadWrite, bitmap.PixelFormat);
                    }
                }
                catch
                {
                    effect.errorStatus = Error.ERR_INVALID_BITMAP;
                    supported = false;
                }
                // Success records the pointer to row 0, the size, the largest valid coordinates
                // and the stride in iWidByte. A 10 by 4 image gives cxPixMax 9 and cyPixMax 3, and
                // the stride, which includes any row padding, is what every offset multiplies by
                // y.
                if (supported)
                {
                    info.PixelPointer = info.BmpData.Scan0;
                    info.PixelWidth = bitmap.Width;
                    info.PixelHeight = bitmap.Height;
                    info.cxPixMax = bitmap.Width - 1;
                    info.cyPixMax = bitmap.Height - 1;
                    info.iWidByte = info.BmpData.Stride;
                    // bPalRgb makes the read methods translate indexed pixels to RGB through
                    // rgbPal and makes WritePixel search the palette for the colour in byRed,
                    // GreenValue and BlueValue. A caller that clears it afterwards works with raw
                    // indices in PaletteIndex instead.
                    info.bPalRgb = true;
                    result = true;
                }
            }
            // A more specific error recorded earlier, such as ERR_INVALID_BITMAP from the catch,
            // is kept. Only an otherwise silent failure, such as a rejected format, becomes
            // ERR_INVALID_INPUT.
            if (!result && effect.errorStatus == Error.ERR_OK)
            {
                effect.errorStatus = Error.ERR_INVALID_INPUT;
            }
            return result;
        }

        /// <summary>
        /// Writes info.rgbPal back as the bitmap palette for depths up to 8 bits, then releases the
        /// lock and clears info.BmpData. It returns false only when IsImageValid rejects the
        /// bitmap, and in that case the lock is not released.
        /// </summary>
        internal bool UnlockBitmapData(Bitmap bitmap, ref BMPINFO info)
        {
            bool result = false;
            if (IsImageValid(bitmap))
            {
                // Any change made to rgbPal while the bitmap was locked becomes the bitmap's
                // palette here. That includes the reordering done by BuildPaletteIndex.
                if (info.iPixBit <= 8 && info.rgbPal != null)
                {
                    byte red, green, blue;
                    // Bitmap.Palette returns a copy, so the entries are edited on that copy and
                    // the whole palette is assigned back. Editing bitmap.Palette.Entries directly
                    // would not reach the bitmap.
                    ColorPalette palette = bitmap.Palette;
                    // The loop runs to iPalCnt, so rgbPal and the bitmap palette must both have at
                    // least that many entries. Color.FromArgb with three arguments makes every
                    // entry fully opaque.
                    for (int i = 0; i < info.iPalCnt; i++)
                    {
                        red = info.rgbPal[i].byRed;
                        green = info.rgbPal[i].byGre;
                        blue = info.rgbPal[i].byBlu;
                        palette.Entries[i] = Color.FromArgb((int)red, (int)green, (int)blue);
                    }
                    bitmap.Palette = palette;
                }
                // Clearing BmpData after UnlockBits makes a repeated call, or a call after a
                // failed lock, skip the unlock.
                if (info.BmpData != null)
                {
                    bitmap.UnlockBits(info.BmpData);
                    info.BmpData = null;
                }
                result = true;
            }
            return result;
        }
        /// <summary>
        /// Reads pixel (x, y) into info: the palette index for indexed formats and red, green and
        /// blue for every format, plus AlphaValue for 32 bit. RowStartByte, RowEndByte, ByteOffset
        /// and the PixelByte, PixelUShort and PixelUInt fields are overwritten as scratch. An
        /// unknown format returns true with the colour fields unchanged.
        /// </summary>
        internal bool ReadPixelIndex(int x, int y, ref BMPINFO info)
        {
            bool result = false;
            // The bounds come from a successful LockBitmapData. Outside them the colour and index
            // become 0, ERR_X_OVER_RANGE is recorded and the call returns false.
            if (x < 0 || x > info.cxPixMax || y < 0 || y > info.cyPixMax)
            {
                info.byRed = 0;
                info.GreenValue = 0;
                info.BlueValue = 0;
                info.PaletteIndex = 0;
                effect.errorStatus = Error.ERR_X_OVER_RANGE;
            }
            else
            {
                switch (info.BmpData.PixelFormat)
                {
                    // 1 bit packs eight pixels per byte with the leftmost in the most significant
                    // bit. For x = 10, RowStartByte is 1 and RowEndByte is 2, so the byte is
                    // shifted right by 5 and masked to one bit.
                    case PixelFormat.Format1bppIndexed:
                        info.RowStartByte = x >> 3;
                        info.RowEndByte = x & 7;
                        info.ByteOffset = info.iWidByte * y + info.RowStartByte;
                        info.PixelByte = Marshal.ReadByte(info.PixelPointer, info.ByteOffset);
                        // Minus binds tighter than >> and & binds looser, so this reads as
                        // (PixelByte >> (7 - bit)) & 1.
                        info.PaletteIndex = (byte)(info.PixelByte >> 7 - info.RowEndByte & 1);
                        // With bPalRgb cleared only PaletteIndex is set, and the RGB fields keep
                        // whatever they held before.
                        if (info.bPalRgb)
                        {
                            info.byRed = info.rgbPal[info.PaletteIndex].byRed;
                            info.GreenValue = info.rgbPal[info.PaletteIndex].byGre;
                            info.BlueValue = info.rgbPal[info.PaletteIndex].byBlu;
                        }
                        break;
                    // 4 bit packs two pixels per byte, with even x in the high nibble and odd x in
                    // the low nibble. For example, x = 5 reads byte 2, low nibble.
                    case PixelFormat.Format4bppIndexed:
                        info.RowStartByte = x >> 1;
                        info.RowEndByte = x & 1;
                        info.ByteOffset = info.iWidByte * y + info.RowStartByte;
                        info.PixelByte = Marshal.ReadByte(info.PixelPointer, info.ByteOffset);
                        info.PaletteIndex = (byte)((info.RowEndByte != 0) ? (info.PixelByte & 15) : (info.PixelByte >> 4));
                        if (info.bPalRgb)
                        {
                            info.byRed = info.rgbPal[info.PaletteIndex].byRed;
                            info.GreenValue = info.rgbPal[info.PaletteIndex].byGre;
                            info.BlueValue = info.rgbPal[info.PaletteIndex].byBlu;
                        }
                        break;
                    case PixelFormat.Format8bppIndexed:
                        // 8 bit stores one index byte per pixel at stride * y + x.
                        info.ByteOffset = info.iWidByte * y + x;
                        info.PixelByte = Marshal.ReadByte(info.PixelPointer, info.ByteOffset);
                        info.PaletteIndex = info.PixelByte;
                        if (info.bPalRgb)
                        {
                            info.byRed = info.rgbPal[info.PaletteIndex].byRed;
                            info.GreenValue = info.rgbPal[info.PaletteIndex].byGre;
                            info.BlueValue = info.rgbPal[info.PaletteIndex].byBlu;
                        }
                        break;
                    // 555 and 1555 share a layout: red in bits 10 to 14, green in 5 to 9 and blue
                    // in 0 to 4; the 1555 alpha bit is ignored. Each 5 bit value v becomes 255 * v
                    // / 31 rounded, so 31 gives 255 and 16 gives 132.
                    case PixelFormat.Format16bppRgb555:
                    case PixelFormat.Format16bppArgb1555:
                        info.ByteOffset = info.iWidByte * y + (x << 1);
                        // Casting to ushort keeps a value with bit 15 set positive for the masks
                        // and shifts that follow.
                        info.PixelUShort = (ushort)Marshal.ReadInt16(info.PixelPointer, info.ByteOffset);
                        info.byRed = (byte)(255.0 * ((info.PixelUShort & 31744) >> 10) / 31.0 + 0.5);
                        info.GreenValue = (byte)(255.0 * ((info.PixelUShort & 992) >> 5) / 31.0 + 0.5);
                        info.BlueValue = (byte)(255.0 * (info.PixelUShort & 31) / 31.0 + 0.5);
                        break;
                    // 565 puts red in bits 11 to 15, green in 5 to 10 and blue in 0 to 4, with the
                    // six green bits scaled by 255 / 63. Green 32 becomes 255 * 32 / 63 + 0.5,
                    // which truncates to 130.
                    case PixelFormat.Format16bppRgb565:
                        info.ByteOffset = info.iWidByte * y + (x << 1);
                        info.PixelUShort = (ushort)Marshal.ReadInt16(info.PixelPointer, info.ByteOffset);
                        info.byRed = (byte)(255.0 * ((info.PixelUShort & 63488) >> 11) / 31.0 + 0.5);
                        info.GreenValue = (byte)(255.0 * ((info.PixelUShort & 2016) >> 5) / 63.0 + 0.5);
                        info.BlueValue = (byte)(255.0 * (info.PixelUShort & 31) / 31.0 + 0.5);
                        break;
                    // 24 bit stores blue, green and red at byte 3 * x, computed as (x << 1) + x.
                    // The 4 byte read also picks up the next byte, which lands in the top 8 bits
                    // and is dropped by the masks below.
                    case PixelFormat.Format24bppRgb:
                        info.ByteOffset = info.iWidByte * y + (x << 1) + x;
                        // For the last column the read starts one byte earlier and is shifted
                        // right by 8, so its four bytes end at the pixel's red byte. Starting at
                        // the pixel itself would touch the byte after the row's last pixel, which
                        // on the last row can lie past the locked buffer when the stride has no
                        // padding, as with width 4 and a stride of 12.
                        if (x != info.cxPixMax)
                        {
                            info.PixelUInt = (uint)Marshal.ReadInt32(info.PixelPointer, info.ByteOffset);
                        }
                        else
                        {
                            info.PixelUInt = (uint)Marshal.ReadInt32(info.PixelPointer, info.ByteOffset - 1) >> 8;
                        }
                        info.byRed = (byte)(info.PixelUInt >> 16 & 255u);
                        info.GreenValue = (byte)(info.PixelUInt >> 8 & 255u);
                        info.BlueValue = (byte)(info.PixelUInt & 255u);
                        break;
                    // Read as an int on a little-endian machine, a 32 bit pixel is 0xAARRGGBB:
                    // alpha is the top byte and blue the lowest.
                    case PixelFormat.Format32bppRgb:
                    case PixelFormat.Format32bppPArgb:
                    case PixelFormat.Format32bppArgb:
                        info.ByteOffset = info.iWidByte * y + (x << 2);
                        info.PixelUInt = (uint)Marshal.ReadInt32(info.PixelPointer, info.ByteOffset);
                        info.AlphaValue = (byte)(info.PixelUInt >> 24 & 255u);
                        info.byRed = (byte)(info.PixelUInt >> 16 & 255u);
                        info.GreenValue = (byte)(info.PixelUInt >> 8 & 255u);
                        info.BlueValue = (byte)(info.PixelUInt & 255u);
                        break;
                    default:
                        break;
                }
                // An unknown format falls through the switch and still returns true.
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Decodes pixels exactly as ReadPixelIndex does and differs only outside the image. There
        /// info takes fallback's channels, and fallback.byRev as PaletteIndex, so a caller sampling
        /// past the edges gets a chosen border colour, though the call still returns false with
        /// ERR_X_OVER_RANGE.
        /// </summary>
        internal bool ReadPixelColor(int x, int y, ref RGB fallback, ref BMPINFO info)
        {
            bool result = false;
            if (x < 0 || x > info.cxPixMax || y < 0 || y > info.cyPixMax)
            {
                info.byRed = fallback.byRed;
                info.GreenValue = fallback.byGre;
                info.BlueValue = fallback.byBlu;
                info.PaletteIndex = fallback.byRev;
                effect.errorStatus = Error.ERR_X_OVER_RANGE;
            }
            else
            {
                // Same per-format decoding as ReadPixelIndex. A change to one decoder has to be
                // made in both.
                switch (info.BmpData.PixelFormat)
                {
                    case PixelFormat.Format1bppIndexed:
                        // Byte x / 8, bit x % 8 counted from the top bit, as in the 1 bit read of
                        // ReadPixelIndex.
                        info.RowStartByte = x >> 3;
                        info.RowEndByte = x & 7;
                        info.ByteOffset = info.iWidByte * y + info.RowStartByte;
                        info.PixelByte = Marshal.ReadByte(info.PixelPointer, info.ByteOffset);
                        info.PaletteIndex = (byte)(info.PixelByte >> 7 - info.RowEndByte & 1);
                        if (info.bPalRgb)
                        {
                            info.byRed = info.rgbPal[info.PaletteIndex].byRed;
                            info.GreenValue = info.rgbPal[info.PaletteIndex].byGre;
                            info.BlueValue = info.rgbPal[info.PaletteIndex].byBlu;
                        }
                        break;
                    case PixelFormat.Format4bppIndexed:
                        // Even x takes the high nibble and odd x the low one.
                        info.RowStartByte = x >> 1;
                        info.RowEndByte = x & 1;
                        info.ByteOffset = info.iWidByte * y + info.RowStartByte;
                        info.PixelByte = Marshal.ReadByte(info.PixelPointer, info.ByteOffset);
                        info.PaletteIndex = (byte)((info.RowEndByte != 0) ? (info.PixelByte & 15) : (info.PixelByte >> 4));
                        if (info.bPalRgb)
                        {
                            info.byRed = info.rgbPal[info.PaletteIndex].byRed;
                            info.GreenValue = info.rgbPal[info.PaletteIndex].byGre;
                            info.BlueValue = info.rgbPal[info.PaletteIndex].byBlu;
                        }
                        break;
                    case PixelFormat.Format8bppIndexed:
                        info.ByteOffset = info.iWidByte * y + x;
                        info.PixelByte = Marshal.ReadByte(info.PixelPointer, info.ByteOffset);
                        info.PaletteIndex = info.PixelByte;
                        if (info.bPalRgb)
                        {
                            info.byRed = info.rgbPal[info.PaletteIndex].byRed;
                            info.GreenValue = info.rgbPal[info.PaletteIndex].byGre;
                            info.BlueValue = info.rgbPal[info.PaletteIndex].byBlu;
                        }
                        break;
                    case PixelFormat.Format16bppRgb555:
                    case PixelFormat.Format16bppArgb1555:
                        // 5 bit channels are widened to 0..255 with rounding; a raw 0 stays 0 and
                        // 31 becomes 255.
                        info.ByteOffset = info.iWidByte * y + (x << 1);
                        info.PixelUShort = (ushort)Marshal.ReadInt16(info.PixelPointer, info.ByteOffset);
                        info.byRed = (byte)(255.0 * ((info.PixelUShort & 31744) >> 10) / 31.0 + 0.5);
                        info.GreenValue = (byte)(255.0 * ((info.PixelUShort & 992) >> 5) / 31.0 + 0.5);
                        info.BlueValue = (byte)(255.0 * (info.PixelUShort & 31) / 31.0 + 0.5);
                        break;
                    case PixelFormat.Format16bppRgb565:
                        info.ByteOffset = info.iWidByte * y + (x << 1);
                        info.PixelUShort = (ushort)Marshal.ReadInt16(info.PixelPointer, info.ByteOffset);
                        info.byRed = (byte)(255.0 * ((info.PixelUShort & 63488) >> 11) / 31.0 + 0.5);
                        info.GreenValue = (byte)(255.0 * ((info.PixelUShort & 2016) >> 5) / 63.0 + 0.5);
                        info.BlueValue = (byte)(255.0 * (info.PixelUShort & 31) / 31.0 + 0.5);
                        break;
                    case PixelFormat.Format24bppRgb:
                        info.ByteOffset = info.iWidByte * y + (x << 1) + x;
                        // The last column reads from one byte earlier and shifts right by 8, so
                        // the read never extends past the pixel's own three bytes.
                        if (x != info.cxPixMax)
                        {
                            info.PixelUInt = (uint)Marshal.ReadInt32(info.PixelPointer, info.ByteOffset);
                        }
                        else
                        {
                            info.PixelUInt = (uint)Marshal.ReadInt32(info.PixelPointer, info.ByteOffset - 1) >> 8;
                        }
                        info.byRed = (byte)(info.PixelUInt >> 16 & 255u);
                        info.GreenValue = (byte)(info.PixelUInt >> 8 & 255u);
                        info.BlueValue = (byte)(info.PixelUInt & 255u);
                        break;
                    case PixelFormat.Format32bppRgb:
                    case PixelFormat.Format32bppPArgb:
                    case PixelFormat.Format32bppArgb:
                        // Alpha is only read here; the 32bppPArgb layout is returned as stored,
                        // without undoing premultiplication.
                        info.ByteOffset = info.iWidByte * y + (x << 2);
                        info.PixelUInt = (uint)Marshal.ReadInt32(info.PixelPointer, info.ByteOffset);
                        info.AlphaValue = (byte)(info.PixelUInt >> 24 & 255u);
                        info.byRed = (byte)(info.PixelUInt >> 16 & 255u);
                        info.GreenValue = (byte)(info.PixelUInt >> 8 & 255u);
                        info.BlueValue = (byte)(info.PixelUInt & 255u);
                        break;
                    default:
                        break;
                }
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Bilinear sample at a fractional (x, y) from the 2x2 block whose top-left pixel is (floor
        /// x, floor y). Corners past the right or bottom edge copy the top-left value, so the last
        /// column or row blends along one axis only. For 8 bit gray images the result is a blended
        /// index in PaletteIndex; otherwise it goes to byRed, GreenValue and BlueValue. Only the
        /// floor is range-checked, so x may reach just below cxPixMax + 1.
        /// </summary>
        internal bool InterpolatePixel(float x, float y, ref BMPINFO info)
        {
            bool result = false;
            byte redTL, redTR, redBL, redBR;
            byte greenTL, greenTR, greenBL, greenBR;
            byte blueTL, blueTR, blueBL, blueBR;
            byte grayTL, grayTR, grayBL, grayBR;
            byte neighbourByte, neighbourIndex;
            ushort neighbourShort;
            // Math.Floor matters for negative input. A cast truncates toward zero, so -0.5 would
            // become 0 and pass the range check, while floor gives -1 and the sample is rejected.
            int x0 = (int)Math.Floor(x);
            int y0 = (int)Math.Floor(y);
            // The corners start at zero and each format case overwrites them, so an unknown format
            // yields black.
            redTL = redTR = redBL = redBR = 0;
            greenTL = greenTR = greenBL = greenBR = 0;
            blueTL = blueTR = blueBL = blueBR = 0;
            grayTL = grayTR = grayBL = grayBR = 0;
            if (x0 < 0 || x0 > info.cxPixMax || y0 < 0 || y0 > info.cyPixMax)
            {
                info.byRed = 0;
                info.GreenValue = 0;
                info.BlueValue = 0;
                info.PaletteIndex = 0;
                effect.errorStatus = Error.ERR_X_OVER_RANGE;
            }
            else
            {
                int neighbourBit;
                uint neighbourPixel;
                switch (info.BmpData.PixelFormat)
                {
                    // 1 bit: every corner starts as the top-left colour, and each neighbour that
                    // exists replaces its copy. That replacement is how edge pixels are clamped.
                    case PixelFormat.Format1bppIndexed:
                        info.RowStartByte = x0 >> 3;
                        info.RowEndByte = x0 & 7;
                        info.ByteOffset = info.iWidByte * y0 + info.RowStartByte;
                        info.PixelByte = Marshal.ReadByte(info.PixelPointer, info.ByteOffset);
                        info.PaletteIndex = (byte)(info.PixelByte >> 7 - info.RowEndByte & 1);
                        redTL = redTR = redBL = redBR = info.rgbPal[info.PaletteIndex].byRed;
                        greenTL = greenTR = greenBL = greenBR = info.rgbPal[info.PaletteIndex].byGre;
                        blueTL = blueTR = blueBL = blueBR = info.rgbPal[info.PaletteIndex].byBlu;
                        // The right neighbour is the next bit of the same byte unless the top-left
                        // is the byte's last pixel (RowEndByte 7). In that case it is bit 0 of the
                        // following byte, so x0 = 7 takes bit 0 of byte 1.
                        if (x0 < info.cxPixMax)
                        {
                            neighbourBit = info.RowEndByte + 1;
                            neighbourByte = info.PixelByte;
                            if (neighbourBit > 7)
                            {
                                neighbourByte = Marshal.ReadByte(info.PixelPointer, info.ByteOffset + 1);
                                neighbourBit = 0;
                            }
                            neighbourIndex = (byte)(neighbourByte >> 7 - neighbourBit & 1);
                            redTR = info.rgbPal[neighbourIndex].byRed;
                            greenTR = info.rgbPal[neighbourIndex].byGre;
                            blueTR = info.rgbPal[neighbourIndex].byBlu;
                        }
                        // The pixel below sits at the same bit of the byte one stride further on.
                        if (y0 < info.cyPixMax)
                        {
                            neighbourByte = Marshal.ReadByte(info.PixelPointer, info.ByteOffset + info.iWidByte);
                            neighbourIndex = (byte)(neighbourByte >> 7 - info.RowEndByte & 1);
                            redBL = info.rgbPal[neighbourIndex].byRed;
                            greenBL = info.rgbPal[neighbourIndex].byGre;
                            blueBL = info.rgbPal[neighbourIndex].byBlu;
                        }
                        // The bottom-right corner combines both steps: the next bit in the row
                        // below, moving into the next byte after bit 7.
                        if (x0 < info.cxPixMax && y0 < info.cyPixMax)
                        {
                            neighbourBit = info.RowEndByte + 1;
                            neighbourByte = Marshal.ReadByte(info.PixelPointer, info.ByteOffset + info.iWidByte);
                            if (neighbourBit > 7)
                            {
                                neighbourByte = Marshal.ReadByte(info.PixelPointer, info.ByteOffset + info.iWidByte + 1);
                                neighbourBit = 0;
                            }
                            neighbourIndex = (byte)(neighbourByte >> 7 - neighbourBit & 1);
                            redBR = info.rgbPal[neighbourIndex].byRed;
                            greenBR = info.rgbPal[neighbourIndex].byGre;
                            blueBR = info.rgbPal[neighbourIndex].byBlu;
                        }
                        break;
                    // 4 bit follows the same clamping scheme, with nibbles instead of bits.
                    case PixelFormat.Format4bppIndexed:
                        info.RowStartByte = x0 >> 1;
                        info.RowEndByte = x0 & 1;
                        info.ByteOffset = info.iWidByte * y0 + info.RowStartByte;
                        info.PixelByte = Marshal.ReadByte(info.PixelPointer, info.ByteOffset);
                        info.PaletteIndex = (byte)((info.RowEndByte != 0) ? (info.PixelByte & 15) : (info.PixelByte >> 4));
                        redTL = redTR = redBL = redBR = info.rgbPal[info.PaletteIndex].byRed;
                        greenTL = greenTR = greenBL = greenBR = info.rgbPal[info.PaletteIndex].byGre;
                        blueTL = blueTR = blueBL = blueBR = info.rgbPal[info.PaletteIndex].byBlu;
                        // The right neighbour of an even x0 is the low nibble of the same byte;
                        // that of an odd x0 is the high nibble of the next byte. So x0 = 3 reads
                        // the high nibble of byte 2.
                        if (x0 < info.cxPixMax)
                        {
                            neighbourBit = info.RowEndByte + 1;
                            neighbourByte = info.PixelByte;
                            if (neighbourBit > 1)
                            {
                                neighbourByte = Marshal.ReadByte(info.PixelPointer, info.ByteOffset + 1);
                                neighbourBit = 0;
                            }
                            neighbourIndex = (byte)((neighbourBit != 0) ? (neighbourByte & 15) : (neighbourByte >> 4));
                            redTR = info.rgbPal[neighbourIndex].byRed;
                            greenTR = info.rgbPal[neighbourIndex].byGre;
                            blueTR = info.rgbPal[neighbourIndex].byBlu;
                        }
                        if (y0 < info.cyPixMax)
                        {
                            neighbourByte = Marshal.ReadByte(info.PixelPointer, info.ByteOffset + info.iWidByte);
                            neighbourIndex = (byte)((info.RowEndByte != 0) ? (neighbourByte & 15) : (neighbourByte >> 4));
                            redBL = info.rgbPal[neighbourIndex].byRed;
                            greenBL = info.rgbPal[neighbourIndex].byGre;
                            blueBL = info.rgbPal[neighbourIndex].byBlu;
                        }
                        if (x0 < info.cxPixMax && y0 < info.cyPixMax)
                        {
                            neighbourBit = info.RowEndByte + 1;
                            neighbourByte = Marshal.ReadByte(info.PixelPointer, info.ByteOffset + info.iWidByte);
                            if (neighbourBit > 1)
                            {
                                neighbourByte = Marshal.ReadByte(info.PixelPointer, info.ByteOffset + info.iWidByte + 1);
                                neighbourBit = 0;
                            }
                            neighbourIndex = (byte)((neighbourBit != 0) ? (neighbourByte & 15) : (neighbourByte >> 4));
                            redBR = info.rgbPal[neighbourIndex].byRed;
                            greenBR = info.rgbPal[neighbourIndex].byGre;
                            blueBR = info.rgbPal[neighbourIndex].byBlu;
                        }
                        break;
                    // 8 bit: for a gray image the raw indices are the gray levels and are blended
                    // directly. Otherwise each index read is looked up in rgbPal.
                    case PixelFormat.Format8bppIndexed:
                        info.ByteOffset = info.iWidByte * y0 + x0;
                        info.PixelByte = Marshal.ReadByte(info.PixelPointer, info.ByteOffset);
                        info.PaletteIndex = info.PixelByte;
                        if (!info.bGray)
                        {
                            redTL = redTR = redBL = redBR = info.rgbPal[info.PaletteIndex].byRed;
                            greenTL = greenTR = greenBL = greenBR = info.rgbPal[info.PaletteIndex].byGre;
                            blueTL = blueTR = blueBL = blueBR = info.rgbPal[info.PaletteIndex].byBlu;
                        }
                        else
                        {
                            grayTL = grayTR = grayBL = grayBR = info.PaletteIndex;
                        }
                        if (x0 < info.cxPixMax)
                        {
                            // grayTR, grayBL and grayBR hold the raw neighbour index in both
                            // cases. For a colour palette they only serve as the lookup key.
                            grayTR = Marshal.ReadByte(info.PixelPointer, info.ByteOffset + 1);
                            if (!info.bGray)
                            {
                                redTR = info.rgbPal[grayTR].byRed;
                                greenTR = info.rgbPal[grayTR].byGre;
                                blueTR = info.rgbPal[grayTR].byBlu;
                            }
                        }
                        if (y0 < info.cyPixMax)
                        {
                            grayBL = Marshal.ReadByte(info.PixelPointer, info.ByteOffset + info.iWidByte);
                            if (!info.bGray)
                            {
                                redBL = info.rgbPal[grayBL].byRed;
                                greenBL = info.rgbPal[grayBL].byGre;
                                blueBL = info.rgbPal[grayBL].byBlu;
                            }
                        }
                        if (x0 < info.cxPixMax && y0 < info.cyPixMax)
                        {
                            grayBR = Marshal.ReadByte(info.PixelPointer, info.ByteOffset + info.iWidByte + 1);
                            if (!info.bGray)
                            {
                                redBR = info.rgbPal[grayBR].byRed;
                                greenBR = info.rgbPal[grayBR].byGre;
                                blueBR = info.rgbPal[grayBR].byBlu;
                            }
                        }
                        break;
                    // 16 bit neighbours lie 2 bytes to the right and one stride down, and are
                    // decoded like the top-left pixel.
                    case PixelFormat.Format16bppRgb555:
                    case PixelFormat.Format16bppArgb1555:
                        info.ByteOffset = info.iWidByte * y0 + (x0 << 1);
                        info.PixelUShort = (ushort)Marshal.ReadInt16(info.PixelPointer, info.ByteOffset);
                        redTL = redTR = redBL = redBR = (byte)(255.0 * ((info.PixelUShort & 31744) >> 10) / 31.0 + 0.5);
                        greenTL = greenTR = greenBL = greenBR = (byte)(255.0 * ((info.PixelUShort & 992) >> 5) / 31.0 + 0.5);
                        blueTL = blueTR = blueBL = blueBR = (byte)(255.0 * (info.PixelUShort & 31) / 31.0 + 0.5);
                        if (x0 < info.cxPixMax)
                        {
                            neighbourShort = (ushort)Marshal.ReadInt16(info.PixelPointer, info.ByteOffset + 2);
                            redTR = (byte)(255.0 * ((neighbourShort & 31744) >> 10) / 31.0 + 0.5);
                            greenTR = (byte)(255.0 * ((neighbourShort & 992) >> 5) / 31.0 + 0.5);
                            blueTR = (byte)(255.0 * (neighbourShort & 31) / 31.0 + 0.5);
                        }
                        if (y0 < info.cyPixMax)
                        {
                            neighbourShort = (ushort)Marshal.ReadInt16(info.PixelPointer, info.ByteOffset + info.iWidByte);
                            redBL = (byte)(255.0 * ((neighbourShort & 31744) >> 10) / 31.0 + 0.5);
                            greenBL = (byte)(255.0 * ((neighbourShort & 992) >> 5) / 31.0 + 0.5);
                            blueBL = (byte)(255.0 * (neighbourShort & 31) / 31.0 + 0.5);
                        }
                        if (x0 < info.cxPixMax && y0 < info.cyPixMax)
                        {
                            neighbourShort = (ushort)Marshal.ReadInt16(info.PixelPointer, info.ByteOffset + info.iWidByte + 2);
                            redBR = (byte)(255.0 * ((neighbourShort & 31744) >> 10) / 31.0 + 0.5);
                            greenBR = (byte)(255.0 * ((neighbourShort & 992) >> 5) / 31.0 + 0.5);
                            blueBR = (byte)(255.0 * (neighbourShort & 31) / 31.0 + 0.5);
                        }
                        break;
                    // 565 differs from 555 only in its masks and in the 63 divisor for the six
                    // green bits.
                    case PixelFormat.Format16bppRgb565:
                        info.ByteOffset = info.iWidByte * y0 + (x0 << 1);
                        info.PixelUShort = (ushort)Marshal.ReadInt16(info.PixelPointer, info.ByteOffset);
                        redTL = redTR = redBL = redBR = (byte)(255.0 * ((info.PixelUShort & 63488) >> 11) / 31.0 + 0.5);
                        greenTL = greenTR = greenBL = greenBR = (byte)(255.0 * ((info.PixelUShort & 2016) >> 5) / 63.0 + 0.5);
                        blueTL = blueTR = blueBL = blueBR = (byte)(255.0 * (info.PixelUShort & 31) / 31.0 + 0.5);
                        if (x0 < info.cxPixMax)
                        {
                            neighbourShort = (ushort)Marshal.ReadInt16(info.PixelPointer, info.ByteOffset + 2);
                            redTR = (byte)(255.0 * ((neighbourShort & 63488) >> 11) / 31.0 + 0.5);
                            greenTR = (byte)(255.0 * ((neighbourShort & 2016) >> 5) / 63.0 + 0.5);
                            blueTR = (byte)(255.0 * (neighbourShort & 31) / 31.0 + 0.5);
                        }
                        if (y0 < info.cyPixMax)
                        {
                            neighbourShort = (ushort)Marshal.ReadInt16(info.PixelPointer, info.ByteOffset + info.iWidByte);
                            redBL = (byte)(255.0 * ((neighbourShort & 63488) >> 11) / 31.0 + 0.5);
                            greenBL = (byte)(255.0 * ((neighbourShort & 2016) >> 5) / 63.0 + 0.5);
                            blueBL = (byte)(255.0 * (neighbourShort & 31) / 31.0 + 0.5);
                        }
                        if (x0 < info.cxPixMax && y0 < info.cyPixMax)
                        {
                            neighbourShort = (ushort)Marshal.ReadInt16(info.PixelPointer, info.ByteOffset + info.iWidByte + 2);
                            redBR = (byte)(255.0 * ((neighbourShort & 63488) >> 11) / 31.0 + 0.5);
                            greenBR = (byte)(255.0 * ((neighbourShort & 2016) >> 5) / 63.0 + 0.5);
                            blueBR = (byte)(255.0 * (neighbourShort & 31) / 31.0 + 0.5);
                        }
                        break;
                    // The top-left pixel is read with the same last-column rule as ReadPixelIndex.
                    case PixelFormat.Format24bppRgb:
                        info.ByteOffset = info.iWidByte * y0 + (x0 << 1) + x0;
                        if (x0 != info.cxPixMax)
                        {
                            info.PixelUInt = (uint)Marshal.ReadInt32(info.PixelPointer, info.ByteOffset);
                        }
                        else
                        {
                            info.PixelUInt = (uint)Marshal.ReadInt32(info.PixelPointer, info.ByteOffset - 1) >> 8;
                        }
                        redTL = redTR = redBL = redBR = (byte)(info.PixelUInt >> 16 & 255u);
                        greenTL = greenTR = greenBL = greenBR = (byte)(info.PixelUInt >> 8 & 255u);
                        blueTL = blueTR = blueBL = blueBR = (byte)(info.PixelUInt & 255u);
                        if (x0 < info.cxPixMax)
                        {
                            // The right neighbour at ByteOffset + 3 gets the same treatment when
                            // it is itself the last pixel. The read then starts at ByteOffset + 2
                            // and the extra low byte is dropped with >> 8.
                            if (x0 + 1 != info.cxPixMax)
                            {
                                neighbourPixel = (uint)Marshal.ReadInt32(info.PixelPointer, info.ByteOffset + 3);
                            }
                            else
                            {
                                neighbourPixel = (uint)Marshal.ReadInt32(info.PixelPointer, info.ByteOffset + 2) >> 8;
                            }
                            redTR = (byte)(neighbourPixel >> 16 & 255u);
                            greenTR = (byte)(neighbourPixel >> 8 & 255u);
                            blueTR = (byte)(neighbourPixel & 255u);
                        }
                        if (y0 < info.cyPixMax)
                        {
                            // The pixel below shares the top-left's column, so this test is on x0
                            // itself.
                            if (x0 != info.cxPixMax)
                            {
                                neighbourPixel = (uint)Marshal.ReadInt32(info.PixelPointer, info.ByteOffset + info.iWidByte);
                            }
                            else
                            {
                                neighbourPixel = (uint)Marshal.ReadInt32(info.PixelPointer, info.ByteOffset + info.iWidByte - 1) >> 8;
                            }
                            redBL = (byte)(neighbourPixel >> 16 & 255u);
                            greenBL = (byte)(neighbourPixel >> 8 & 255u);
                            blueBL = (byte)(neighbourPixel & 255u);
                        }
                        if (x0 < info.cxPixMax && y0 < info.cyPixMax)
                        {
                            // The bottom-right pixel is in column x0 + 1, so it uses the same test
                            // as the right neighbour.
                            if (x0 + 1 != info.cxPixMax)
                            {
                                neighbourPixel = (uint)Marshal.ReadInt32(info.PixelPointer, info.ByteOffset + info.iWidByte + 3);
                            }
                            else
                            {
                                neighbourPixel = (uint)Marshal.ReadInt32(info.PixelPointer, info.ByteOffset + info.iWidByte + 2) >> 8;
                            }
                            redBR = (byte)(neighbourPixel >> 16 & 255u);
                            greenBR = (byte)(neighbourPixel >> 8 & 255u);
                            blueBR = (byte)(neighbourPixel & 255u);
                        }
                        break;
                    case PixelFormat.Format32bppRgb:
                    case PixelFormat.Format32bppPArgb:
                    case PixelFormat.Format32bppArgb:
                        // Only the top-left pixel's alpha is kept, in AlphaValue; alpha is not
                        // blended.
                        info.ByteOffset = info.iWidByte * y0 + (x0 << 2);
                        info.PixelUInt = (uint)Marshal.ReadInt32(info.PixelPointer, info.ByteOffset);
                        info.AlphaValue = (byte)(info.PixelUInt >> 24 & 255u);
                        redTL = redTR = redBL = redBR = (byte)(info.PixelUInt >> 16 & 255u);
                        greenTL = greenTR = greenBL = greenBR = (byte)(info.PixelUInt >> 8 & 255u);
                        blueTL = blueTR = blueBL = blueBR = (byte)(info.PixelUInt & 255u);
                        if (x0 < info.cxPixMax)
                        {
                            neighbourPixel = (uint)Marshal.ReadInt32(info.PixelPointer, info.ByteOffset + 4);
                            redTR = (byte)(neighbourPixel >> 16 & 255u);
                            greenTR = (byte)(neighbourPixel >> 8 & 255u);
                            blueTR = (byte)(neighbourPixel & 255u);
                        }
                        if (y0 < info.cyPixMax)
                        {
                            neighbourPixel = (uint)Marshal.ReadInt32(info.PixelPointer, info.ByteOffset + info.iWidByte);
                            redBL = (byte)(neighbourPixel >> 16 & 255u);
                            greenBL = (byte)(neighbourPixel >> 8 & 255u);
                            blueBL = (byte)(neighbourPixel & 255u);
                        }
                        if (x0 < info.cxPixMax && y0 < info.cyPixMax)
                        {
                            neighbourPixel = (uint)Marshal.ReadInt32(info.PixelPointer, info.ByteOffset + info.iWidByte + 4);
                            redBR = (byte)(neighbourPixel >> 16 & 255u);
                            greenBR = (byte)(neighbourPixel >> 8 & 255u);
                            blueBR = (byte)(neighbourPixel & 255u);
                        }
                        break;
                    default:
                        break;
                }
                // These are the fractional offsets inside the 2x2 cell, and x0 and y0 above are
                // rounded down, so both offsets lie in 0..1. With x = 3.25, x0 is 3 and fx is 0.25. TL = 100 and TR =
                // 200 then blend to 125 when fy is 0.
                float fx = x - x0;
                float fy = y - y0;
                // The gray path blends indices and leaves byRed, GreenValue and BlueValue
                // untouched. It also requires iPixBit 8, so a gray 4 bit image goes through the
                // RGB path with its palette colours.
                if (info.bGray && info.iPixBit == 8)
                {
                    // Each row pair is blended across x, then the two results across y, and adding
                    // 0.5 before the byte cast rounds to nearest. TL 100, TR 200, BL 0 and BR 0
                    // with fx and fy both 0.5 give 0.5 * 150 + 0.5 * 0 = 75.
                    info.PaletteIndex = (byte)((1.0 - fy) * ((1.0 - fx) * grayTL + fx * grayTR) + fy * ((1.0 - fx) * grayBL + fx * grayBR) + 0.5);
                }
                else
                {
                    info.byRed = (byte)((1.0 - fy) * ((1.0 - fx) * redTL + fx * redTR) + fy * ((1.0 - fx) * redBL + fx * redBR) + 0.5);
                    info.GreenValue = (byte)((1.0 - fy) * ((1.0 - fx) * greenTL + fx * greenTR) + fy * ((1.0 - fx) * greenBL + fx * greenBR) + 0.5);
                    info.BlueValue = (byte)((1.0 - fy) * ((1.0 - fx) * blueTL + fx * blueTR) + fy * ((1.0 - fx) * blueBL + fx * blueBR) + 0.5);
                }
                // True even for an unknown format, which yields zeros.
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Bilinear sample like InterpolatePixel, except that corners past the right or bottom edge
        /// take the supplied red, green and blue instead of a copy of the top-left. Samples near
        /// those edges therefore fade toward that colour, and the result is always RGB, even for 8
        /// bit gray images. With cxPixMax 9, x = 9.5 and a whole y, a top-left red of 100 and a
        /// supplied red of 0 give 50.
        /// </summary>
        internal bool InterpolateRgbPixel(float x, float y, byte red, byte green, byte blue, ref BMPINFO info)
        {
            bool result = false;
            byte redTL, redTR, redBL, redBR;
            byte greenTL, greenTR, greenBL, greenBR;
            byte blueTL, blueTR, blueBL, blueBR;
            byte indexTR, indexBL, indexBR;
            byte neighbourByte, neighbourIndex;
            ushort neighbourShort;
            int x0 = (int)Math.Floor(x);
            int y0 = (int)Math.Floor(y);
            // Every corner starts as the supplied colour. The format case always overwrites TL,
            // and the other corners only when their pixel exists.
            redTL = redTR = redBL = redBR = red;
            greenTL = greenTR = greenBL = greenBR = green;
            blueTL = blueTR = blueBL = blueBR = blue;
            indexTR = indexBL = indexBR = (byte)((red + green + blue) / 3);
            // Only the floor is tested, as in InterpolatePixel, so -0.5 is rejected while 9.5 on a
            // width of 10 is accepted.
            if (x0 < 0 || x0 > info.cxPixMax || y0 < 0 || y0 > info.cyPixMax)
            {
                info.byRed = 0;
                info.GreenValue = 0;
                info.BlueValue = 0;
                info.PaletteIndex = 0;
                effect.errorStatus = Error.ERR_X_OVER_RANGE;
            }
            else
            {
                int neighbourBit;
                uint neighbourPixel;
                switch (info.BmpData.PixelFormat)
                {
                    // 1 bit neighbour addressing is the same as in InterpolatePixel; only the
                    // fallback for missing corners differs.
                    case PixelFormat.Format1bppIndexed:
                        info.RowStartByte = x0 >> 3;
                        info.RowEndByte = x0 & 7;
                        info.ByteOffset = info.iWidByte * y0 + info.RowStartByte;
                        info.PixelByte = Marshal.ReadByte(info.PixelPointer, info.ByteOffset);
                        info.PaletteIndex = (byte)(info.PixelByte >> 7 - info.RowEndByte & 1);
                        redTL = info.rgbPal[info.PaletteIndex].byRed;
                        greenTL = info.rgbPal[info.PaletteIndex].byGre;
                        blueTL = info.rgbPal[info.PaletteIndex].byBlu;
                        // The right neighbour moves to bit 0 of the next byte after bit 7.
                        if (x0 < info.cxPixMax)
                        {
                            neighbourBit = info.RowEndByte + 1;
                            neighbourByte = info.PixelByte;
                            if (neighbourBit > 7)
                            {
                                neighbourByte = Marshal.ReadByte(info.PixelPointer, info.ByteOffset + 1);
                                neighbourBit = 0;
                            }
                            neighbourIndex = (byte)(neighbourByte >> 7 - neighbourBit & 1);
                            redTR = info.rgbPal[neighbourIndex].byRed;
                            greenTR = info.rgbPal[neighbourIndex].byGre;
                            blueTR = info.rgbPal[neighbourIndex].byBlu;
                        }
                        // The pixel below sits at the same bit one stride further on.
                        if (y0 < info.cyPixMax)
                        {
                            neighbourByte = Marshal.ReadByte(info.PixelPointer, info.ByteOffset + info.iWidByte);
                            neighbourIndex = (byte)(neighbourByte >> 7 - info.RowEndByte & 1);
                            redBL = info.rgbPal[neighbourIndex].byRed;
                            greenBL = info.rgbPal[neighbourIndex].byGre;
                            blueBL = info.rgbPal[neighbourIndex].byBlu;
                        }
                        if (x0 < info.cxPixMax && y0 < info.cyPixMax)
                        {
                            neighbourBit = info.RowEndByte + 1;
                            neighbourByte = Marshal.ReadByte(info.PixelPointer, info.ByteOffset + info.iWidByte);
                            if (neighbourBit > 7)
                            {
                                neighbourByte = Marshal.ReadByte(info.PixelPointer, info.ByteOffset + info.iWidByte + 1);
                                neighbourBit = 0;
                            }
                            neighbourIndex = (byte)(neighbourByte >> 7 - neighbourBit & 1);
                            redBR = info.rgbPal[neighbourIndex].byRed;
                            greenBR = info.rgbPal[neighbourIndex].byGre;
                            blueBR = info.rgbPal[neighbourIndex].byBlu;
                        }
                        break;
                    // 4 bit: nibble addressing matches InterpolatePixel, with the high nibble for
                    // even columns.
                    case PixelFormat.Format4bppIndexed:
                        info.RowStartByte = x0 >> 1;
                        info.RowEndByte = x0 & 1;
                        info.ByteOffset = info.iWidByte * y0 + info.RowStartByte;
                        info.PixelByte = Marshal.ReadByte(info.PixelPointer, info.ByteOffset);
                        info.PaletteIndex = (byte)((info.RowEndByte != 0) ? (info.PixelByte & 15) : (info.PixelByte >> 4));
                        redTL = info.rgbPal[info.PaletteIndex].byRed;
                        greenTL = info.rgbPal[info.PaletteIndex].byGre;
                        blueTL = info.rgbPal[info.PaletteIndex].byBlu;
                        // An odd x0 moves to the high nibble of the next byte.
                        if (x0 < info.cxPixMax)
                        {
                            neighbourBit = info.RowEndByte + 1;
                            neighbourByte = info.PixelByte;
                            if (neighbourBit > 1)
                            {
                                neighbourByte = Marshal.ReadByte(info.PixelPointer, info.ByteOffset + 1);
                                neighbourBit = 0;
                            }
                            neighbourIndex = (byte)((neighbourBit != 0) ? (neighbourByte & 15) : (neighbourByte >> 4));
                            redTR = info.rgbPal[neighbourIndex].byRed;
                            greenTR = info.rgbPal[neighbourIndex].byGre;
                            blueTR = info.rgbPal[neighbourIndex].byBlu;
                        }
                        if (y0 < info.cyPixMax)
                        {
                            neighbourByte = Marshal.ReadByte(info.PixelPointer, info.ByteOffset + info.iWidByte);
                            neighbourIndex = (byte)((info.RowEndByte != 0) ? (neighbourByte & 15) : (neighbourByte >> 4));
                            redBL = info.rgbPal[neighbourIndex].byRed;
                            greenBL = info.rgbPal[neighbourIndex].byGre;
                            blueBL = info.rgbPal[neighbourIndex].byBlu;
                        }
                        if (x0 < info.cxPixMax && y0 < info.cyPixMax)
                        {
                            neighbourBit = info.RowEndByte + 1;
                            neighbourByte = Marshal.ReadByte(info.PixelPointer, info.ByteOffset + info.iWidByte);
                            if (neighbourBit > 1)
                            {
                                neighbourByte = Marshal.ReadByte(info.PixelPointer, info.ByteOffset + info.iWidByte + 1);
                                neighbourBit = 0;
                            }
                            neighbourIndex = (byte)((neighbourBit != 0) ? (neighbourByte & 15) : (neighbourByte >> 4));
                            redBR = info.rgbPal[neighbourIndex].byRed;
                            greenBR = info.rgbPal[neighbourIndex].byGre;
                            blueBR = info.rgbPal[neighbourIndex].byBlu;
                        }
                        break;
                    case PixelFormat.Format8bppIndexed:
                        info.ByteOffset = info.iWidByte * y0 + x0;
                        info.PixelByte = Marshal.ReadByte(info.PixelPointer, info.ByteOffset);
                        info.PaletteIndex = info.PixelByte;
                        // With a gray palette, the index itself is the gray level, so every RGB
                        // corner that exists takes the index read for it.
                        if (!info.bGray)
                        {
                            redTL = info.rgbPal[info.PaletteIndex].byRed;
                            greenTL = info.rgbPal[info.PaletteIndex].byGre;
                            blueTL = info.rgbPal[info.PaletteIndex].byBlu;
                        }
                        else
                        {
                            redTL = greenTL = blueTL = info.PaletteIndex;
                        }
                        // In the gray case the index itself fills all three channels of the
                        // neighbour.
                        if (x0 < info.cxPixMax)
                        {
                            indexTR = Marshal.ReadByte(info.PixelPointer, info.ByteOffset + 1);
                            if (!info.bGray)
                            {
                                redTR = info.rgbPal[indexTR].byRed;
                                greenTR = info.rgbPal[indexTR].byGre;
                                blueTR = info.rgbPal[indexTR].byBlu;
                            }
                            else
                            {
                                redTR = greenTR = blueTR = indexTR;
                            }
                        }
                        if (y0 < info.cyPixMax)
                        {
                            indexBL = Marshal.ReadByte(info.PixelPointer, info.ByteOffset + info.iWidByte);
                            if (!info.bGray)
                            {
                                redBL = info.rgbPal[indexBL].byRed;
                                greenBL = info.rgbPal[indexBL].byGre;
                                blueBL = info.rgbPal[indexBL].byBlu;
                            }
                            else
                            {
                                redBL = greenBL = blueBL = indexBL;
                            }
                        }
                        if (x0 < info.cxPixMax && y0 < info.cyPixMax)
                        {
                            indexBR = Marshal.ReadByte(info.PixelPointer, info.ByteOffset + info.iWidByte + 1);
                            if (!info.bGray)
                            {
                                redBR = info.rgbPal[indexBR].byRed;
                                greenBR = info.rgbPal[indexBR].byGre;
                                blueBR = info.rgbPal[indexBR].byBlu;
                            }
                            else
                            {
                                redBR = greenBR = blueBR = indexBR;
                            }
                        }
                        break;
                    case PixelFormat.Format16bppRgb555:
                    case PixelFormat.Format16bppArgb1555:
                        // 555 and 1555 neighbours are decoded with the same 5 bit scaling as the
                        // top-left.
                        info.ByteOffset = info.iWidByte * y0 + (x0 << 1);
                        info.PixelUShort = (ushort)Marshal.ReadInt16(info.PixelPointer, info.ByteOffset);
                        redTL = (byte)(255.0 * ((info.PixelUShort & 31744) >> 10) / 31.0 + 0.5);
                        greenTL = (byte)(255.0 * ((info.PixelUShort & 992) >> 5) / 31.0 + 0.5);
                        blueTL = (byte)(255.0 * (info.PixelUShort & 31) / 31.0 + 0.5);
                        if (x0 < info.cxPixMax)
                        {
                            neighbourShort = (ushort)Marshal.ReadInt16(info.PixelPointer, info.ByteOffset + 2);
                            redTR = (byte)(255.0 * ((neighbourShort & 31744) >> 10) / 31.0 + 0.5);
                            greenTR = (byte)(255.0 * ((neighbourShort & 992) >> 5) / 31.0 + 0.5);
                            blueTR = (byte)(255.0 * (neighbourShort & 31) / 31.0 + 0.5);
                        }
                        if (y0 < info.cyPixMax)
                        {
                            neighbourShort = (ushort)Marshal.ReadInt16(info.PixelPointer, info.ByteOffset + info.iWidByte);
                            redBL = (byte)(255.0 * ((neighbourShort & 31744) >> 10) / 31.0 + 0.5);
                            greenBL = (byte)(255.0 * ((neighbourShort & 992) >> 5) / 31.0 + 0.5);
                            blueBL = (byte)(255.0 * (neighbourShort & 31) / 31.0 + 0.5);
                        }
                        if (x0 < info.cxPixMax && y0 < info.cyPixMax)
                        {
                            neighbourShort = (ushort)Marshal.ReadInt16(info.PixelPointer, info.ByteOffset + info.iWidByte + 2);
                            redBR = (byte)(255.0 * ((neighbourShort & 31744) >> 10) / 31.0 + 0.5);
                            greenBR = (byte)(255.0 * ((neighbourShort & 992) >> 5) / 31.0 + 0.5);
                            blueBR = (byte)(255.0 * (neighbourShort & 31) / 31.0 + 0.5);
                        }
                        break;
                    case PixelFormat.Format16bppRgb565:
                        // 565 neighbours use six bits for green, scaled by 63.
                        info.ByteOffset = info.iWidByte * y0 + (x0 << 1);
                        info.PixelUShort = (ushort)Marshal.ReadInt16(info.PixelPointer, info.ByteOffset);
                        redTL = (byte)(255.0 * ((info.PixelUShort & 63488) >> 11) / 31.0 + 0.5);
                        greenTL = (byte)(255.0 * ((info.PixelUShort & 2016) >> 5) / 63.0 + 0.5);
                        blueTL = (byte)(255.0 * (info.PixelUShort & 31) / 31.0 + 0.5);
                        if (x0 < info.cxPixMax)
                        {
                            neighbourShort = (ushort)Marshal.ReadInt16(info.PixelPointer, info.ByteOffset + 2);
                            redTR = (byte)(255.0 * ((neighbourShort & 63488) >> 11) / 31.0 + 0.5);
                            greenTR = (byte)(255.0 * ((neighbourShort & 2016) >> 5) / 63.0 + 0.5);
                            blueTR = (byte)(255.0 * (neighbourShort & 31) / 31.0 + 0.5);
                        }
                        if (y0 < info.cyPixMax)
                        {
                            neighbourShort = (ushort)Marshal.ReadInt16(info.PixelPointer, info.ByteOffset + info.iWidByte);
                            redBL = (byte)(255.0 * ((neighbourShort & 63488) >> 11) / 31.0 + 0.5);
                            greenBL = (byte)(255.0 * ((neighbourShort & 2016) >> 5) / 63.0 + 0.5);
                            blueBL = (byte)(255.0 * (neighbourShort & 31) / 31.0 + 0.5);
                        }
                        if (x0 < info.cxPixMax && y0 < info.cyPixMax)
                        {
                            neighbourShort = (ushort)Marshal.ReadInt16(info.PixelPointer, info.ByteOffset + info.iWidByte + 2);
                            redBR = (byte)(255.0 * ((neighbourShort & 63488) >> 11) / 31.0 + 0.5);
                            greenBR = (byte)(255.0 * ((neighbourShort & 2016) >> 5) / 63.0 + 0.5);
                            blueBR = (byte)(255.0 * (neighbourShort & 31) / 31.0 + 0.5);
                        }
                        break;
                    // 24 bit reads use the last-column rule of ReadPixelIndex.
                    case PixelFormat.Format24bppRgb:
                        info.ByteOffset = info.iWidByte * y0 + (x0 << 1) + x0;
                        if (x0 != info.cxPixMax)
                        {
                            info.PixelUInt = (uint)Marshal.ReadInt32(info.PixelPointer, info.ByteOffset);
                        }
                        else
                        {
                            info.PixelUInt = (uint)Marshal.ReadInt32(info.PixelPointer, info.ByteOffset - 1) >> 8;
                        }
                        redTL = (byte)(info.PixelUInt >> 16 & 255u);
                        greenTL = (byte)(info.PixelUInt >> 8 & 255u);
                        blueTL = (byte)(info.PixelUInt & 255u);
                        if (x0 < info.cxPixMax)
                        {
                            // When the right neighbour is the last pixel, the read starts one byte
                            // earlier and shifts right by 8.
                            if (x0 + 1 != info.cxPixMax)
                            {
                                neighbourPixel = (uint)Marshal.ReadInt32(info.PixelPointer, info.ByteOffset + 3);
                            }
                            else
                            {
                                neighbourPixel = (uint)Marshal.ReadInt32(info.PixelPointer, info.ByteOffset + 2) >> 8;
                            }
                            redTR = (byte)(neighbourPixel >> 16 & 255u);
                            greenTR = (byte)(neighbourPixel >> 8 & 255u);
                            blueTR = (byte)(neighbourPixel & 255u);
                        }
                        if (y0 < info.cyPixMax)
                        {
                            // The pixel below is in column x0, so the last-column test uses x0.
                            if (x0 != info.cxPixMax)
                            {
                                neighbourPixel = (uint)Marshal.ReadInt32(info.PixelPointer, info.ByteOffset + info.iWidByte);
                            }
                            else
                            {
                                neighbourPixel = (uint)Marshal.ReadInt32(info.PixelPointer, info.ByteOffset + info.iWidByte - 1) >> 8;
                            }
                            redBL = (byte)(neighbourPixel >> 16 & 255u);
                            greenBL = (byte)(neighbourPixel >> 8 & 255u);
                            blueBL = (byte)(neighbourPixel & 255u);
                        }
                        if (x0 < info.cxPixMax && y0 < info.cyPixMax)
                        {
                            if (x0 + 1 != info.cxPixMax)
                            {
                                neighbourPixel = (uint)Marshal.ReadInt32(info.PixelPointer, info.ByteOffset + info.iWidByte + 3);
                            }
                            else
                            {
                                neighbourPixel = (uint)Marshal.ReadInt32(info.PixelPointer, info.ByteOffset + info.iWidByte + 2) >> 8;
                            }
                            redBR = (byte)(neighbourPixel >> 16 & 255u);
                            greenBR = (byte)(neighbourPixel >> 8 & 255u);
                            blueBR = (byte)(neighbourPixel & 255u);
                        }
                        break;
                    // 32 bit: the top-left alpha goes to AlphaValue and is not blended.
                    case PixelFormat.Format32bppRgb:
                    case PixelFormat.Format32bppPArgb:
                    case PixelFormat.Format32bppArgb:
                        info.ByteOffset = info.iWidByte * y0 + (x0 << 2);
                        info.PixelUInt = (uint)Marshal.ReadInt32(info.PixelPointer, info.ByteOffset);
                        info.AlphaValue = (byte)(info.PixelUInt >> 24 & 255u);
                        redTL = (byte)(info.PixelUInt >> 16 & 255u);
                        greenTL = (byte)(info.PixelUInt >> 8 & 255u);
                        blueTL = (byte)(info.PixelUInt & 255u);
                        if (x0 < info.cxPixMax)
                        {
                            neighbourPixel = (uint)Marshal.ReadInt32(info.PixelPointer, info.ByteOffset + 4);
                            redTR = (byte)(neighbourPixel >> 16 & 255u);
                            greenTR = (byte)(neighbourPixel >> 8 & 255u);
                            blueTR = (byte)(neighbourPixel & 255u);
                        }
                        if (y0 < info.cyPixMax)
                        {
                            neighbourPixel = (uint)Marshal.ReadInt32(info.PixelPointer, info.ByteOffset + info.iWidByte);
                            redBL = (byte)(neighbourPixel >> 16 & 255u);
                            greenBL = (byte)(neighbourPixel >> 8 & 255u);
                            blueBL = (byte)(neighbourPixel & 255u);
                        }
                        if (x0 < info.cxPixMax && y0 < info.cyPixMax)
                        {
                            neighbourPixel = (uint)Marshal.ReadInt32(info.PixelPointer, info.ByteOffset + info.iWidByte + 4);
                            redBR = (byte)(neighbourPixel >> 16 & 255u);
                            greenBR = (byte)(neighbourPixel >> 8 & 255u);
                            blueBR = (byte)(neighbourPixel & 255u);
                        }
                        break;
                    default:
                        break;
                }
                float fx = x - x0;
                float fy = y - y0;
                // Same rounded two-step blend as InterpolatePixel, applied to all three channels
                // whatever the format.
                info.byRed = (byte)((1.0 - fy) * ((1.0 - fx) * redTL + fx * redTR) + fy * ((1.0 - fx) * redBL + fx * redBR) + 0.5);
                info.GreenValue = (byte)((1.0 - fy) * ((1.0 - fx) * greenTL + fx * greenTR) + fy * ((1.0 - fx) * greenBL + fx * greenBR) + 0.5);
                info.BlueValue = (byte)((1.0 - fy) * ((1.0 - fx) * blueTL + fx * blueTR) + fy * ((1.0 - fx) * blueBL + fx * blueBR) + 0.5);
                result = true;
            }
            return result;
        }
        /// <summary>
        /// Writes to (x, y) the colour in byRed, GreenValue, BlueValue and, for 32 bit, AlphaValue.
        /// For indexed formats with bPalRgb cleared it writes the raw PaletteIndex instead. Out of
        /// range, it records ERR_X_OVER_RANGE, returns false and leaves KeepAlpha set; indexed
        /// writes change only the target pixel's bits and keep the neighbours in the same byte.
        /// </summary>
        internal bool WritePixel(int x, int y, ref BMPINFO info)
        {
            bool result = false;
            if (x < 0 || x > info.cxPixMax || y < 0 || y > info.cyPixMax)
            {
                effect.errorStatus = Error.ERR_X_OVER_RANGE;
            }
            else
            {
                switch (info.BmpData.PixelFormat)
                {
                    case PixelFormat.Format1bppIndexed:
                        info.RowStartByte = x >> 3;
                        info.RowEndByte = x & 7;
                        info.ByteOffset = info.iWidByte * y + info.RowStartByte;
                        // With bPalRgb set, the colour is mapped to the closest palette entry by
                        // the full scan of FindNearestPaletteIndex, and the result stays in
                        // info.PaletteIndex.
                        if (info.bPalRgb)
                        {
                            info.PaletteIndex = FindNearestPaletteIndex(ref info);
                        }
                        info.PixelByte = Marshal.ReadByte(info.PixelPointer, info.ByteOffset);
                        // Any nonzero index sets the bit, and 128 >> bit selects the pixel; x = 10
                        // changes mask 32 in byte 1.
                        if (info.PaletteIndex != 0)
                        {
                            info.PixelByte |= (byte)(128 >> info.RowEndByte);
                        }
                        else
                        {
                            info.PixelByte &= (byte)~(128 >> info.RowEndByte);
                        }
                        Marshal.WriteByte(info.PixelPointer, info.ByteOffset, info.PixelByte);
                        break;
                    case PixelFormat.Format4bppIndexed:
                        info.RowStartByte = x >> 1;
                        info.RowEndByte = x & 1;
                        info.ByteOffset = info.iWidByte * y + info.RowStartByte;
                        if (info.bPalRgb)
                        {
                            info.PaletteIndex = FindNearestPaletteIndex(ref info);
                        }
                        info.PixelByte = Marshal.ReadByte(info.PixelPointer, info.ByteOffset);
                        // Odd x replaces the low nibble and even x the high one. PaletteIndex is
                        // not masked, so it must be below 16 or it spills into the other pixel's
                        // nibble; the palette search gives that for a 16-entry palette.
                        if (info.RowEndByte != 0)
                        {
                            info.PixelByte = (byte)((info.PixelByte & 240) + info.PaletteIndex);
                        }
                        else
                        {
                            info.PixelByte = (byte)((info.PaletteIndex << 4) + (info.PixelByte & 15));
                        }
                        Marshal.WriteByte(info.PixelPointer, info.ByteOffset, info.PixelByte);
                        break;
                    case PixelFormat.Format8bppIndexed:
                        info.ByteOffset = info.iWidByte * y + x;
                        if (info.bPalRgb)
                        {
                            // For a gray palette the index is the channel average, so (30, 60, 90)
                            // stores 60, which on the 0..255 ramp is the entry (60, 60, 60). No
                            // palette search is needed.
                            if (info.bGray)
                            {
                                info.PaletteIndex = (byte)(((int)info.byRed + (int)info.GreenValue + (int)info.BlueValue) / 3);
                            }
                            else
                            {
                                info.PaletteIndex = FindNearestPaletteIndex(ref info);
                            }
                        }
                        // With bPalRgb cleared, the caller's PaletteIndex is written unchanged.
                        Marshal.WriteByte(info.PixelPointer, info.ByteOffset, info.PaletteIndex);
                        break;
                    case PixelFormat.Format16bppRgb555:
                    case PixelFormat.Format16bppArgb1555:
                        info.ByteOffset = info.iWidByte * y + (x << 1);
                        // Each channel is reduced to 5 bits with rounding before it is packed. 255
                        // becomes 31, and 128 becomes 31*128/255 + 0.5, which is 16. Bit 15 stays
                        // 0, except in 1555, where it is set to mark the pixel opaque.
                        info.PixelUShort = (ushort)(31.0 * (double)info.BlueValue / 255.0 + 0.5);
                        info.PixelUShort |= (ushort)((byte)(31.0 * (double)info.GreenValue / 255.0 + 0.5) << 5);
                        info.PixelUShort |= (ushort)((byte)(31.0 * (double)info.byRed / 255.0 + 0.5) << 10);
                        if (info.BmpData.PixelFormat == PixelFormat.Format16bppArgb1555)
                        {
                            info.PixelUShort |= 32768;
                        }
                        Marshal.WriteInt16(info.PixelPointer, info.ByteOffset, (short)info.PixelUShort);
                        break;
                    // 565 keeps six green bits scaled by 63, so green 255 becomes 63 and 128
                    // becomes 32, since 63 * 128 / 255 + 0.5 truncates to 32. Red is shifted by 11
                    // instead of 10.
                    case PixelFormat.Format16bppRgb565:
                        info.ByteOffset = info.iWidByte * y + (x << 1);
                        info.PixelUShort = (ushort)(31.0 * (double)info.BlueValue / 255.0 + 0.5);
                        info.PixelUShort |= (ushort)((byte)(63.0 * (double)info.GreenValue / 255.0 + 0.5) << 5);
                        info.PixelUShort |= (ushort)((byte)(31.0 * (double)info.byRed / 255.0 + 0.5) << 11);
                        Marshal.WriteInt16(info.PixelPointer, info.ByteOffset, (short)info.PixelUShort);
                        break;
                    // 24 bit writes three separate bytes: blue at 3 * x, then green, then red.
                    // Unlike the reads there is no wide access and no last-column special case.
                    case PixelFormat.Format24bppRgb:
                        info.ByteOffset = info.iWidByte * y + (x << 1) + x;
                        Marshal.WriteByte(info.PixelPointer, info.ByteOffset + 2, info.byRed);
                        Marshal.WriteByte(info.PixelPointer, info.ByteOffset + 1, info.GreenValue);
                        Marshal.WriteByte(info.PixelPointer, info.ByteOffset, info.BlueValue);
                        break;
                    case PixelFormat.Format32bppRgb:
                    case PixelFormat.Format32bppPArgb:
                    case PixelFormat.Format32bppArgb:
                        info.ByteOffset = info.iWidByte * y + (x << 2);
                        // Forcing alpha also overwrites info.AlphaValue, so a later write with
                        // KeepAlpha set stores 255 unless the caller loads a new alpha first.
                        if (!KeepAlpha)
                        {
                            info.AlphaValue = 255;
                        }
                        // The word is assembled as 0xAARRGGBB, the same layout the 32 bit reads
                        // take apart.
                        info.PixelUInt = (uint)info.AlphaValue << 24;
                        info.PixelUInt |= (uint)info.byRed << 16;
                        info.PixelUInt |= (uint)info.GreenValue << 8;
                        info.PixelUInt |= (uint)info.BlueValue;
                        Marshal.WriteInt32(info.PixelPointer, info.ByteOffset, (int)info.PixelUInt);
                        break;
                    default:
                        break;
                }
                result = true;
                // KeepAlpha applies to one successful write only. Every call that should keep
                // alpha has to set it again.
                KeepAlpha = false;
            }
            return result;
        }
        /// <summary>
        /// Sorts info.rgbPal in place by brightness, the integer average of R, G and B, and fills
        /// index with 32 buckets of width 8 on that scale. Each bucket gives the range of sorted
        /// entries that FindNearestInBucket scans. More than 256 entries fail with
        /// ERR_PAL_CNT_OVER, and after the sort, palette indices read before this call no longer
        /// name the same colours.
        /// </summary>
        internal bool BuildPaletteIndex(ref BMPINFO info, ref PALINFO index)
        {
            RGB swap = default(RGB);
            bool result = false;
            byte[] levels = new byte[256];
            byte level;
            int i;
            int j;
            int bucketLow;
            int bucketHigh;
            int position = 0;
            // iPalUse takes the count even when the count is rejected.
            if ((index.iPalUse = info.iPalCnt) > 256)
            {
                effect.errorStatus = Error.ERR_PAL_CNT_OVER;
            }
            else
            {
                // One brightness value per entry, so (10, 20, 60) gives 30.
                for (i = 0; i < info.iPalCnt; i++)
                {
                    levels[i] = (byte)(((int)info.rgbPal[i].byRed + (int)info.rgbPal[i].byGre + (int)info.rgbPal[i].byBlu) / 3);
                }
                // Bubble sort. Each pass moves the smallest remaining level down to position i,
                // swapping levels and palette entries together so the two arrays stay aligned, and
                // the strict < keeps equal levels in their original order.
                for (i = 0; i < info.iPalCnt - 1; i++)
                {
                    for (j = info.iPalCnt - 1; j > i; j--)
                    {
                        if (levels[j] < levels[j - 1])
                        {
                            level = levels[j];
                            levels[j] = levels[j - 1];
                            levels[j - 1] = level;
                            swap = info.rgbPal[j];
                            info.rgbPal[j] = info.rgbPal[j - 1];
                            info.rgbPal[j - 1] = swap;
                        }
                    }
                }
                // level starts as the darkest entry's brightness. position then walks forward
                // through the sorted palette across all buckets, so each bucket holding entries
                // gets one contiguous range.
                level = (byte)(((int)info.rgbPal[0].byRed + (int)info.rgbPal[0].byGre + (int)info.rgbPal[0].byBlu) / 3);
                for (i = 0; i < 32; i++)
                {
                    bucketLow = i * 8;
                    bucketHigh = (i + 1) * 8;
                    // For sorted levels 3, 5 and 20, bucket 0 (0 to 7) holds 3: it starts at 0,
                    // and position moves past 5 and stops at 20, so it ends at 2. Bucket 1 (8 to
                    // 15) does not hold 20 and takes the else branch, and bucket 2 (16 to 23)
                    // starts at 2 and ends at 3, the palette size.
                    if (level >= bucketLow && level < bucketHigh)
                    {
                        index.StartIndices[i] = position;
                        while (level < bucketHigh)
                        {
                            // Reaching the end of the palette leaves level unchanged, and it is
                            // below every later bucket's lower bound. All remaining buckets
                            // therefore take the else branch.
                            if (++position >= info.iPalCnt)
                            {
                                break;
                            }
                            level = (byte)(((int)info.rgbPal[position].byRed + (int)info.rgbPal[position].byGre + (int)info.rgbPal[position].byBlu) / 3);
                        }
                        index.iEnd[i] = position;
                    }
                    else
                    {
                        // A bucket with no entries of its own gets the whole palette, 0 to
                        // iPalCnt, so a search for it scans every entry.
                        index.StartIndices[i] = 0;
                        index.iEnd[i] = info.iPalCnt;
                    }
                }
                result = true;
            }
            return result;
        }
        /// <summary>
        /// Full scan for the entry closest to info's colour, measured as the sum of absolute
        /// channel differences; ties go to the lowest index because only a strictly smaller
        /// distance wins. The largest possible distance, 3 * 255 = 765, is below the starting 768,
        /// so entry 0 always sets a first best, and an empty palette returns 0. For (100, 100,
        /// 100), entry (90, 110, 100) at distance 20 beats (100, 100, 130) at distance 30.
        /// </summary>
        internal byte FindNearestPaletteIndex(ref BMPINFO info)
        {
            byte best = 0;
            int bestDistance = 768;
            for (int i = 0; i < info.iPalCnt; i++)
            {
                int redDiff = Math.Abs(info.rgbPal[i].byRed - info.byRed);
                int distance;
                int greenDiff = Math.Abs(info.rgbPal[i].byGre - info.GreenValue);
                int blueDiff = Math.Abs(info.rgbPal[i].byBlu - info.BlueValue);
                distance = redDiff + greenDiff + blueDiff;
                // Strict < keeps the earlier entry when two are equally close.
                if (distance < bestDistance)
                {
                    bestDistance = distance;
                    best = (byte)i;
                }
            }
            return best;
        }
        /// <summary>
        /// Same search on explicit channels instead of info's colour fields, which are left
        /// untouched.
        /// </summary>
        internal byte FindNearestPaletteIndexRgb(ref BMPINFO info, byte red, byte green, byte blue)
        {
            byte best = 0;
            int bestDistance = 768;
            for (int i = 0; i < info.iPalCnt; i++)
            {
                int redDiff = Math.Abs(info.rgbPal[i].byRed - red);
                int distance;
                int greenDiff = Math.Abs(info.rgbPal[i].byGre - green);
                int blueDiff = Math.Abs(info.rgbPal[i].byBlu - blue);
                distance = redDiff + greenDiff + blueDiff;
                if (distance < bestDistance)
                {
                    bestDistance = distance;
                    best = (byte)i;
                }
            }
            return best;
        }
        /// <summary>
        /// Palette search limited by the index from BuildPaletteIndex, which must have run on this
        /// same palette so that rgbPal is sorted and the ranges match. The result is an index into
        /// the sorted palette. Because the scan is limited, it can differ from the full scan's
        /// answer.
        /// </summary>
        internal byte FindNearestInBucket(ref BMPINFO info, ref PALINFO index)
        {
            byte best = 0;
            int i, bestDistance, distance;
            // Brightness 0 to 255 shifted right by 3 gives 0 to 31, always one of the 32 buckets;
            // (120, 130, 140) has brightness 130 and falls in bucket 16.
            int bucket = ((int)info.byRed + (int)info.GreenValue + (int)info.BlueValue) / 3 >> 3;
            int greenDiff;
            int blueDiff;
            // The range is widened by 8 entries on each side, so near matches just across a bucket
            // boundary can still be found.
            int start = index.StartIndices[bucket] - 8;
            int end = index.iEnd[bucket] + 8;
            if (start < 0)
            {
                start = 0;
            }
            // The clamps keep the widened range within 0 to iPalUse. A bucket that already spans
            // the whole palette stays 0 to iPalUse.
            if (end > index.iPalUse)
            {
                end = index.iPalUse;
            }
            i = start;
            bestDistance = 768;
            // Same distance measure and tie rule as FindNearestPaletteIndex, over the narrowed
            // range only.
            for (; i < end; i++)
            {
                int redDiff = Math.Abs(info.rgbPal[i].byRed - info.byRed);
                greenDiff = Math.Abs(info.rgbPal[i].byGre - info.GreenValue);
                blueDiff = Math.Abs(info.rgbPal[i].byBlu - info.BlueValue);
                distance = redDiff + greenDiff + blueDiff;
                if (distance < bestDistance)
                {
                    bestDistance = distance;
                    best = (byte)i;
                }
            }
            return best;
        }
        /// <summary>
        /// Maps a bit depth to the GDI+ format used for it: 16 bits to Rgb555 and 32 bits to Rgb
        /// without alpha. Any other count, including 0, gives 24 bit RGB.
        /// </summary>
        internal PixelFormat PixelFormatForBitCount(int bitCount)
        {
            switch (bitCount)
            {
                case 1:
                    return PixelFormat.Format1bppIndexed;
                case 4:
                    return PixelFormat.Format4bppIndexed;
                case 8:
                    return PixelFormat.Format8bppIndexed;
                case 16:
                    return PixelFormat.Format16bppRgb555;
                case 24:
                    return PixelFormat.Format24bppRgb;
                case 32:
                    return PixelFormat.Format32bppRgb;
                default:
                    return PixelFormat.Format24bppRgb;
            }
        }
        /// <summary>
        /// Checks an image before use and records ERR_INVALID_INPUT in effect.errorStatus on rejection. Null
        /// and zero-size images are rejected. The catch also covers a Width or Height read that
        /// throws, for example on an image whose handle is gone, and turns it into the same error.
        /// </summary>
        internal bool IsImageValid(System.Drawing.Image image)
        {
            bool valid = true;
            try
            {
                // Either null test records ERR_INVALID_INPUT and returns false, whatever
                // errorStatus held before.
                if (image == null && effect.errorStatus == Error.ERR_OK)
                {
                    effect.errorStatus = Error.ERR_INVALID_INPUT;
                    return false;
                }
                if (image == null)
                {
                    effect.errorStatus = Error.ERR_INVALID_INPUT;
                    return false;
                }
                if (image.Width == 0 || image.Height == 0)
                {
                    effect.errorStatus = Error.ERR_INVALID_INPUT;
                    return false;
                }
            }
            catch
            {
                effect.errorStatus = Error.ERR_INVALID_INPUT;
                valid = false;
            }
            return valid;
        }
        /// <summary>
        /// True when both infos have the same bit depth, the same count and the same RGB entries in
        /// the same order; byRev is not compared. Equal depths with zero entries compare equal, and
        /// each rgbPal must hold at least iPalCnt entries.
        /// </summary>
        internal bool HasSamePalette(ref BMPINFO first, ref BMPINFO second)
        {
            bool same = false;
            if (first.iPixBit == second.iPixBit && first.iPalCnt == second.iPalCnt)
            {
                same = true;
                for (int i = 0; i < first.iPalCnt; i++)
                {
                    if (first.rgbPal[i].byRed != second.rgbPal[i].byRed || first.rgbPal[i].byGre != second.rgbPal[i].byGre || first.rgbPal[i].byBlu != second.rgbPal[i].byBlu)
                    {
                        same = false;
                        break;
                    }
                }
            }
            return same;
        }
        /// <summary>
        /// True only for an 8 bit indexed bitmap whose palette has exactly 256 entries, each entry
        /// i equal to (i, i, i); alpha is not checked. An exception while reading the palette
        /// counts as false.
        /// </summary>
        internal bool IsLinearGrayPalette(Bitmap bitmap)
        {
            if (bitmap.PixelFormat != PixelFormat.Format8bppIndexed)
            {
                return false;
            }
            try
            {
                if (bitmap.Palette.Entries.Length != 256)
                {
                    return false;
                }
                for (int i = 0; i < bitmap.Palette.Entries.Length; i++)
                {
                    if (bitmap.Palette.Entries[i].R != i || bitmap.Palette.Entries[i].G != i || bitmap.Palette.Entries[i].B != i)
                    {
                        return false;
                    }
                }
            }
            catch
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Rounds half away from zero: 2.5 gives 3 and -2.5 gives -3. For -2.4 the sum is -2.9,
        /// which the cast truncates toward zero to -2.
        /// </summary>
        internal int RoundToInt(double value)
        {
            return (int)((value < 0.0) ? (value - 0.5) : (value + 0.5));
        }
    }
}
