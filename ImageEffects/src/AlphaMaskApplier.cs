/*
 * Combines a source image with a separate mask into a 32-bit ARGB result, and splits a 32-bit
 * image back into a 24-bit color image plus an 8-bit gray alpha plane. Both methods read their
 * inputs from the shared Effect (Source, and Mask for the combine). They publish results by
 * assigning Effect.Target and, for the split, Effect.TargetAlpha. Each method locks its bitmaps
 * through the pixel accessor, walks the pixels row by row, reports each finished row to
 * Effect.Process so the host can cancel, and then unlocks. Errors detected here set Effect.Error,
 * and a failed call disposes and clears Effect.Target before returning false.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

using Gartavan.ImageKit;

namespace ImageEffects
{
    internal class AlphaMaskApplier
    {
        private const byte _NULL = 0x00;
        private const byte _MASK = 0xFF;
        /// <summary>
        /// Shared effect that supplies Source and Mask, receives Target, TargetAlpha and Error, and
        /// takes per-row progress through Process.
        /// </summary>
        private Effect _ImageKitEffect;
        private BitmapPixelAccessor _ImageKitColor;
        private AreaSelector _ImageKitCoder;
        internal PROGRESS Progress;

        /// <summary>
        /// Both helpers are built around the same Effect passed in here, and Progress is
        /// initialized to the span 0 to 100.
        /// </summary>
        internal AlphaMaskApplier(Effect effect)
        {
            _ImageKitEffect = effect;
            _ImageKitColor = new BitmapPixelAccessor(_ImageKitEffect);
            _ImageKitCoder = new AreaSelector(_ImageKitEffect);

            Progress.Start = 0;
            Progress.iEnd = 100;
        }

        /// <summary>
        /// Builds Effect.Target as a 32-bit ARGB bitmap the size of Source, taking color from
        /// Source and alpha from Mask at the same coordinates. Returns true only when every row was
        /// written without a cancel.
        /// </summary>
        internal bool ApplyAlphaMask()
        {
            System.Drawing.Bitmap bmpSource = null;
            System.Drawing.Bitmap bmpTarget = null;
            System.Drawing.Bitmap bmpYIQ = null;
            BMPINFO bmiSource = new BMPINFO();
            BMPINFO bmiTarget = new BMPINFO();
            BMPINFO bmiYIQ = new BMPINFO();
            bool bSuccess = false;
            bool bAbort = false;
            bool bGray = false;
            // Alpha values for palette indices 0 and 1 of a non-gray mask; only those two indices
            // are covered by this table.
            byte[] by_YiqGray = new byte[2];

            // Single-pass loop: each failing step breaks out to the shared unlock and cleanup
            // below, and the final break ends it on success.
            for (;;)
            {
                bmpSource = (System.Drawing.Bitmap)_ImageKitEffect.Source;
                if (_ImageKitColor.LockBitmapData(bmpSource, ref bmiSource, 0x7F) == false)
                    break;
                bmpTarget = (System.Drawing.Bitmap)_ImageKitEffect.Mask;
                // The mask is locked with a different acceptance set than the source. If it is
                // rejected, the method fails without setting an error at this point.
                if (_ImageKitColor.LockBitmapData(bmpTarget, ref bmiTarget, 0x01 + 0x08) == false)
                    break;

                bmiTarget.bPalRgb = false;
                // Mask and source are both read at the same (x, y), so their pixel sizes must
                // match. A mismatch fails with EFFECT_INCAPABLE before any target is allocated.
                if ((bmiSource.PixelWidth != bmiTarget.PixelWidth) ||
                    (bmiSource.PixelHeight != bmiTarget.PixelHeight))
                {
                    _ImageKitEffect.Error = Error.EFFECT_INCAPABLE;
                    break;
                }
                // An 8-bit gray mask already holds the alpha as its palette index, so index 128
                // becomes alpha 128.
                if ((bmiTarget.iPixBit == 8) && (bmiTarget.bGray == true))
                {
                    bGray = true;
                }
                else
                {
                    // For other masks, palette entries 0 and 1 are turned into luma with the
                    // 0.299/0.587/0.114 weights and rounded. A white entry (255,255,255) gives
                    // 255, which is opaque, and a black entry gives 0, which is transparent.
                    by_YiqGray[0] = (byte)_ImageKitColor.RoundToInt(bmiTarget.rgbPal[0].byRed * 0.299 +
                                                                    bmiTarget.rgbPal[0].byGre * 0.587 +
                                                                    bmiTarget.rgbPal[0].byBlu * 0.114);
                    by_YiqGray[1] = (byte)_ImageKitColor.RoundToInt(bmiTarget.rgbPal[1].byRed * 0.299 +
                                                                    bmiTarget.rgbPal[1].byGre * 0.587 +
                                                                    bmiTarget.rgbPal[1].byBlu * 0.114);
                }

                // A failed allocation of the result is caught and reported as MEMORY_CREATE.
                try
                {
                    _ImageKitEffect.Target = new Bitmap(bmiSource.PixelWidth,
                                                        bmiSource.PixelHeight,
                                                        PixelFormat.Format32bppArgb);
                }
                catch
                {
                    _ImageKitEffect.Error = Error.MEMORY_CREATE;
                    break;
                }
                bmpYIQ = (System.Drawing.Bitmap)_ImageKitEffect.Target;
                if (_ImageKitColor.LockBitmapData(bmpYIQ, ref bmiYIQ, BitmapPixelAccessor.Accept32Bpp) == false)
                    break;

                // The result takes the source's DPI so it keeps the same physical size.
                bmpYIQ.SetResolution(bmpSource.HorizontalResolution, bmpSource.VerticalResolution);
                for (Int32 y = 0; y < bmiYIQ.PixelHeight; y++)
                {
                    for (Int32 x = 0; x < bmiYIQ.PixelWidth; x++)
                    {
                        // Source and mask are read at the same (x, y), which the size check above
                        // keeps in range.
                        _ImageKitColor.ReadPixelIndex(x, y, ref bmiSource);
                        _ImageKitColor.ReadPixelIndex(x, y, ref bmiTarget);

                        bmiYIQ.byRed = bmiSource.byRed;
                        bmiYIQ.GreenValue = bmiSource.GreenValue;
                        bmiYIQ.BlueValue = bmiSource.BlueValue;
                        // Color comes from the source unchanged. Only alpha is taken from the
                        // mask, either directly or through the two-entry luma table.
                        bmiYIQ.AlphaValue = ((bGray == true) ?
                                                bmiTarget.PaletteIndex : by_YiqGray[bmiTarget.PaletteIndex]);

                        _ImageKitColor.KeepAlpha = true;
                        _ImageKitColor.WritePixel(x, y, ref bmiYIQ);
                    }
                    // Progress is reported once per row, with the row index against cyPixMax on a
                    // 0 to 100 scale. A false return is treated as a cancel and ends the method
                    // with EFFECT_ABORT.
                    if (_ImageKitEffect.Process(y, bmiYIQ.cyPixMax, 0, 100) == false)
                    {
                        _ImageKitEffect.Error = Error.EFFECT_ABORT;
                        bAbort = true;
                        break;
                    }
                }
                if (bAbort == true)
                    break;
                bSuccess = true;

                break;
            }

            // Unlocking runs on every path, including early breaks where some bitmaps were never
            // locked.
            _ImageKitColor.UnlockBitmapData(bmpYIQ, ref bmiYIQ);
            _ImageKitColor.UnlockBitmapData(bmpSource, ref bmiSource);
            _ImageKitColor.UnlockBitmapData(bmpTarget, ref bmiTarget);

            // On failure the partly built Target is disposed and cleared, so callers do not
            // receive a half-written image.
            if (bSuccess == false)
            {
                if (_ImageKitEffect.Target != null)
                {
                    _ImageKitEffect.Target.Dispose();
                    _ImageKitEffect.Target = null;
                }
            }
            return (bSuccess);
        }

        /// <summary>
        /// Splits the 32-bit Source into Effect.Target (24-bit RGB, same size) and
        /// Effect.TargetAlpha (8-bit indexed), where each alpha value becomes a palette index.
        /// </summary>
        internal bool SplitAlphaChannel()
        {
            System.Drawing.Bitmap bmpSource = null;
            System.Drawing.Bitmap bmpTarget = null;
            System.Drawing.Bitmap bmpYIQ = null;
            BMPINFO bmiSource = new BMPINFO();
            BMPINFO bmiTarget = new BMPINFO();
            BMPINFO bmiYIQ = new BMPINFO();
            bool bSuccess = false;
            bool bAbort = false;

            for (;;)
            {
                bmpSource = (System.Drawing.Bitmap)_ImageKitEffect.Source;
                if (_ImageKitColor.LockBitmapData(bmpSource, ref bmiSource, BitmapPixelAccessor.Accept32Bpp) == false)
                    break;
                try
                {
                    _ImageKitEffect.Target = new Bitmap(bmiSource.PixelWidth,
                                                        bmiSource.PixelHeight,
                                                        PixelFormat.Format24bppRgb);
                }
                catch
                {
                    _ImageKitEffect.Error = Error.MEMORY_CREATE;
                    break;
                }
                bmpTarget = (System.Drawing.Bitmap)_ImageKitEffect.Target;
                if (_ImageKitColor.LockBitmapData(bmpTarget, ref bmiTarget, BitmapPixelAccessor.Accept24Bpp) == false)
                    break;
                try
                {
                    _ImageKitEffect.TargetAlpha = new Bitmap(bmiSource.PixelWidth,
                                                             bmiSource.PixelHeight,
                                                             PixelFormat.Format8bppIndexed);
                }
                catch
                {
                    _ImageKitEffect.Error = Error.MEMORY_CREATE;
                    break;
                }
                bmpYIQ = (System.Drawing.Bitmap)_ImageKitEffect.TargetAlpha;
                if (_ImageKitColor.LockBitmapData(bmpYIQ, ref bmiYIQ, BitmapPixelAccessor.Accept8Bpp) == false)
                    break;

                // The alpha plane's palette descriptor is set to a gray ramp with entry i = (i, i,
                // i), so alpha 200 stored as index 200 shows as gray 200.
                bmiYIQ.bPalRgb = false;
                for (Int32 i = 0; i < bmiYIQ.iPalCnt; i++)
                {
                    bmiYIQ.rgbPal[i].byRed = 
                    bmiYIQ.rgbPal[i].byGre = 
                    bmiYIQ.rgbPal[i].byBlu = (byte)(i);
                }

                bmpTarget.SetResolution(bmpSource.HorizontalResolution, bmpSource.VerticalResolution);
                bmpYIQ.SetResolution(bmpSource.HorizontalResolution, bmpSource.VerticalResolution);
                for (Int32 y = 0; y < bmiSource.PixelHeight; y++)
                {
                    for (Int32 x = 0; x < bmiSource.PixelWidth; x++)
                    {
                        _ImageKitColor.ReadPixelIndex(x, y, ref bmiSource);
                        bmiTarget.byRed = bmiSource.byRed;
                        bmiTarget.GreenValue = bmiSource.GreenValue;
                        bmiTarget.BlueValue = bmiSource.BlueValue;
                        // Alpha is stored as a raw index, so the plane's pixel values equal the
                        // source alpha exactly; the color channels go to the 24-bit target.
                        bmiYIQ.PaletteIndex = bmiSource.AlphaValue;

                        _ImageKitColor.WritePixel(x, y, ref bmiTarget);
                        _ImageKitColor.WritePixel(x, y, ref bmiYIQ);
                    }
                    // The same per-row progress and cancel check as in ApplyAlphaMask applies
                    // here.
                    if (_ImageKitEffect.Process(y, bmiSource.cyPixMax, 0, 100) == false)
                    {
                        _ImageKitEffect.Error = Error.EFFECT_ABORT;
                        bAbort = true;
                        break;
                    }
                }
                if (bAbort == true)
                    break;
                bSuccess = true;
                
                break;
            }

            _ImageKitColor.UnlockBitmapData(bmpYIQ, ref bmiYIQ);
            _ImageKitColor.UnlockBitmapData(bmpTarget, ref bmiTarget);
            _ImageKitColor.UnlockBitmapData(bmpSource, ref bmiSource);

            if (bSuccess == false)
            {
                if (_ImageKitEffect.Target != null)
                {
                    _ImageKitEffect.Target.Dispose();
                    _ImageKitEffect.Target = null;
                }
            }
            return (bSuccess);
        }
    }
}
