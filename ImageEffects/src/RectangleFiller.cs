/*
 * Copies the selected area of the source into a new image sized to the selection's bounding
 * rectangle, and paints the pixels outside the selection with a given color. The AreaSelector
 * supplies the rectangle and an optional 1-bit selection mask. The result goes to Effect.Target,
 * and a 1-bit map marking the copied pixels goes to Effect.TargetAlpha. Source pixels are read at
 * absolute coordinates and written at coordinates relative to the rectangle. A failed call
 * releases the locks and disposes both outputs.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

using Gartavan.ImageKit;

namespace ImageEffects
{
    internal class RectangleFiller
    {
        private const byte _NULL = 0x00;
        private const byte _MASK = 0xFF;
        private Effect _ImageKitEffect;
        private BitmapPixelAccessor _ImageKitColor;
        private AreaSelector _ImageKitCoder;

        internal RectangleFiller(Effect effect)
        {
            _ImageKitEffect = effect;
            _ImageKitColor = new BitmapPixelAccessor(_ImageKitEffect);
            _ImageKitCoder = new AreaSelector(_ImageKitEffect);
        }

        /// <summary>
        /// byR, byG and byB give the fill color; for indexed targets this color is mapped to the
        /// nearest palette entry. Returns true only if every row of the rectangle was processed
        /// without a cancel.
        /// </summary>
        internal bool FillRectangle(byte byR, byte byG, byte byB)
        {
            System.Drawing.Bitmap bmpSource = null;
            System.Drawing.Bitmap bmpTarget = null;
            System.Drawing.Bitmap bmpAlpha = null;
            System.Drawing.Bitmap bmpRegion = null;
            BMPINFO bmiSource = new BMPINFO();
            BMPINFO bmiTarget = new BMPINFO();
            BMPINFO bmiAlpha = new BMPINFO();
            BMPINFO bmiRegion = new BMPINFO();
            System.Drawing.Rectangle rRegion = new Rectangle();
            bool bSuccess = false;
            bool bAbort = false;
            // Starts at 1, so when there is no selection mask, every pixel of the rectangle counts
            // as selected and is copied.
            byte byReg = 0x01;
            byte byFill = 0x00;

            for (;;)
            {
                // A Tone of 0 is rejected with EFFECT_INCAPABLE before anything is locked or
                // allocated.
                if (_ImageKitEffect.Tone == 0)
                {
                    _ImageKitEffect.Error = Error.EFFECT_INCAPABLE;
                    break;
                }

                bmpSource = (System.Drawing.Bitmap)_ImageKitEffect.Source;
                if (_ImageKitColor.LockBitmapData(bmpSource, ref bmiSource, 0x01 + 0x02 + 0x04 + 0x08 + 0x10 + 0x20 + 0x40) == false)
                    break;
                // Fills rRegion with the bounds to process, and may leave bmpAlpha null, meaning
                // there is no per-pixel mask.
                if (_ImageKitCoder.CreateSelectionMask(ref bmpAlpha, ref rRegion) == false)
                    break;
                if ((bmpAlpha != null) && (_ImageKitColor.LockBitmapData(bmpAlpha, ref bmiAlpha, BitmapPixelAccessor.Accept1Bpp) == false))
                    break;

                try
                {
                    // Target has the rectangle's size and the source's pixel format, so palette
                    // indices copied from the source remain meaningful.
                    _ImageKitEffect.Target = new Bitmap(rRegion.Width,
                                                        rRegion.Height,
                                                        _ImageKitEffect.Source.PixelFormat);
                }
                catch
                {
                    _ImageKitEffect.Error = Error.MEMORY_CREATE;
                    break;
                }

                bmpTarget = (System.Drawing.Bitmap)_ImageKitEffect.Target;
                if (_ImageKitColor.LockBitmapData(bmpTarget, ref bmiTarget, 0x01 + 0x02 + 0x04 + 0x08 + 0x10 + 0x20 + 0x40) == false)
                    break;

                try
                {
                    // The 1-bit region map also has the rectangle's size.
                    _ImageKitEffect.TargetAlpha = new Bitmap(rRegion.Width,
                                                             rRegion.Height,
                                                             PixelFormat.Format1bppIndexed);
                }
                catch
                {
                    _ImageKitEffect.Error = Error.MEMORY_CREATE;
                    break;
                }

                bmpRegion = (System.Drawing.Bitmap)_ImageKitEffect.TargetAlpha;
                if (_ImageKitColor.LockBitmapData(bmpRegion, ref bmiRegion, BitmapPixelAccessor.Accept1Bpp) == false)
                    break;

                bmpTarget.SetResolution(bmpSource.HorizontalResolution, bmpSource.VerticalResolution);

                bmiTarget.bPalRgb = false;
                // For indexed targets the source palette is copied entry by entry, and entries
                // beyond the source's count are set to black.
                if (bmiTarget.iPixBit <= 8)
                {
                    for (Int32 i = 0; i < bmiTarget.iPalCnt; i++)
                    {
                        if (i < bmiSource.iPalCnt)
                        {
                            bmiTarget.rgbPal[i].byRed = bmiSource.rgbPal[i].byRed;
                            bmiTarget.rgbPal[i].byGre = bmiSource.rgbPal[i].byGre;
                            bmiTarget.rgbPal[i].byBlu = bmiSource.rgbPal[i].byBlu;
                        }
                        else
                        {
                            bmiTarget.rgbPal[i].byRed = 0x00;
                            bmiTarget.rgbPal[i].byGre = 0x00;
                            bmiTarget.rgbPal[i].byBlu = 0x00;
                        }
                    }
                }

                bmiRegion.bPalRgb = false;
                // The region map's palette is copied from the selection mask's palette in the same
                // way.
                if (bmiRegion.iPixBit <= 8)
                {
                    for (Int32 i = 0; i < bmiRegion.iPalCnt; i++)
                    {
                        if (i < bmiAlpha.iPalCnt)
                        {
                            bmiRegion.rgbPal[i].byRed = bmiAlpha.rgbPal[i].byRed;
                            bmiRegion.rgbPal[i].byGre = bmiAlpha.rgbPal[i].byGre;
                            bmiRegion.rgbPal[i].byBlu = bmiAlpha.rgbPal[i].byBlu;
                        }
                        else
                        {
                            bmiRegion.rgbPal[i].byRed = 0x00;
                            bmiRegion.rgbPal[i].byGre = 0x00;
                            bmiRegion.rgbPal[i].byBlu = 0x00;
                        }
                    }
                }

                // Every write to the region map uses index 1.
                bmiRegion.PaletteIndex = (byte)0x01;
                // Chosen once before the loop and used as the palette index of fill pixels in
                // indexed formats.
                byFill = _ImageKitColor.FindNearestPaletteIndexRgb(ref bmiTarget, byR, byG, byB);

                // The loops run in source coordinates over the rectangle. With Left = 10 and Top =
                // 5, source pixel (12, 7) lands at target pixel (2, 2).
                for (Int32 y = rRegion.Top; y < rRegion.Bottom; y++)
                {
                    for (Int32 x = rRegion.Left; x < rRegion.Right; x++)
                    {
                        if (bmpAlpha != null)
                        {
                            // The mask is read at rectangle-relative coordinates, so it is laid
                            // out like the target.
                            _ImageKitColor.ReadPixelIndex(x - rRegion.Left, y - rRegion.Top, ref bmiAlpha);
                            byReg = bmiAlpha.PaletteIndex;
                        }
                        // Selected pixels copy the source color and index and are marked in the
                        // region map. Unselected pixels get the fill color and are not written to
                        // the region map.
                        if (byReg != 0)
                        {
                            _ImageKitColor.ReadPixelIndex(x, y, ref bmiSource);
                            bmiTarget.byRed = bmiSource.byRed;
                            bmiTarget.GreenValue = bmiSource.GreenValue;
                            bmiTarget.BlueValue = bmiSource.BlueValue;
                            bmiTarget.PaletteIndex = bmiSource.PaletteIndex;
                            _ImageKitColor.WritePixel(x - rRegion.Left, y - rRegion.Top, ref bmiRegion);
                        }
                        else
                        {
                            bmiTarget.byRed = byR;
                            bmiTarget.GreenValue = byG;
                            bmiTarget.BlueValue = byB;
                            bmiTarget.PaletteIndex = byFill;
                        }
                        _ImageKitColor.WritePixel(x - rRegion.Left, y - rRegion.Top, ref bmiTarget);
                    }
                    // Progress uses the row offset within the rectangle against Height - 1, so for
                    // Height 50 the last row reports 49 of 49. A false return cancels with
                    // EFFECT_ABORT.
                    if (_ImageKitEffect.Process(y - rRegion.Top, rRegion.Height - 1, 0, 100) == false)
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

            _ImageKitColor.UnlockBitmapData(bmpRegion, ref bmiRegion);
            _ImageKitColor.UnlockBitmapData(bmpAlpha, ref bmiAlpha);
            _ImageKitColor.UnlockBitmapData(bmpTarget, ref bmiTarget);
            _ImageKitColor.UnlockBitmapData(bmpSource, ref bmiSource);

            // On failure both outputs are disposed and cleared.
            if (bSuccess == false)
            {
                if (_ImageKitEffect.TargetAlpha != null)
                {
                    _ImageKitEffect.TargetAlpha.Dispose();
                    _ImageKitEffect.TargetAlpha = null;
                }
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
