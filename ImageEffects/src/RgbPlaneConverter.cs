/*
 * Splits a 24-bit RGB image into three 8-bit gray images, one per color channel, and merges three
 * such planes back into a 24-bit image. Images are passed in and returned through ref parameters.
 * The shared Effect is used only for error codes and for per-row progress and cancel through
 * Process. Each plane uses a gray ramp palette where index i is (i, i, i), so a channel value is
 * stored directly as the pixel index. A split followed by a merge of the same planes gives back
 * each pixel's red, green and blue values.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

using Gartavan.ImageKit;

namespace ImageEffects
{
    internal class RgbPlaneConverter
    {
        private const byte _NULL = 0x00;
        private const byte _MASK = 0xFF;
        private Effect _ImageKitEffect;
        private BitmapPixelAccessor _ImageKitColor;
        private AreaSelector _ImageKitCoder;
        internal PROGRESS Progress;

        /// <summary>
        /// Both helpers share the Effect passed in, and Progress is initialized to the span 0 to
        /// 100.
        /// </summary>
        internal RgbPlaneConverter(Effect effect)
        {
            _ImageKitEffect = effect;
            _ImageKitColor = new BitmapPixelAccessor(_ImageKitEffect);
            _ImageKitCoder = new AreaSelector(_ImageKitEffect);

            Progress.Start = 0;
            Progress.iEnd = 100;
        }

        /// <summary>
        /// On success mapRed, mapGreen and mapBlue hold new images of the source's size. On
        /// failure, each of them that is non-null is disposed and set to null.
        /// </summary>
        internal bool SplitRgbToPlanes(Image mapSource, 
                                       ref Image mapRed,
                                       ref Image mapGreen,
                                       ref Image mapBlue)
        {
            System.Drawing.Bitmap bmpSource = null;
            System.Drawing.Bitmap bmpRed = null;
            System.Drawing.Bitmap bmpGreen = null;
            System.Drawing.Bitmap bmpBlue = null;
            BMPINFO bmiSource = new BMPINFO();
            BMPINFO bmiRed = new BMPINFO();
            BMPINFO bmiGreen = new BMPINFO();
            BMPINFO bmiBlue = new BMPINFO();
            bool bSuccess = false;
            bool bAbort = false;

            for (;;)
            {
                bmpSource = (System.Drawing.Bitmap)mapSource;
                // The source must pass the 24-bit acceptance check; otherwise the method fails
                // before any plane is created.
                if (_ImageKitColor.LockBitmapData(bmpSource, ref bmiSource, BitmapPixelAccessor.Accept24Bpp) == false)
                    break;
                // If one allocation throws, the planes created before it stay assigned and are
                // disposed by the failure path below.
                try
                {
                    mapRed = new Bitmap(mapSource.Width,
                                      mapSource.Height,
                                      PixelFormat.Format8bppIndexed);
                    mapGreen = new Bitmap(mapSource.Width,
                                      mapSource.Height,
                                      PixelFormat.Format8bppIndexed);
                    mapBlue = new Bitmap(mapSource.Width,
                                      mapSource.Height,
                                      PixelFormat.Format8bppIndexed);
                }
                catch
                {
                    _ImageKitEffect.Error = Error.MEMORY_CREATE;
                    break;
                }

                // Bitmap.Palette returns a copy, so the ramp is built on that copy and then
                // assigned back to each plane.
                ColorPalette palGray = mapRed.Palette;
                for (Int32 i = 0; i < palGray.Entries.Length; i++)
                {
                    palGray.Entries[i] =
                        System.Drawing.Color.FromArgb((byte)i, (byte)i, (byte)i);
                }
                mapGreen.Palette =
                    mapBlue.Palette = palGray;
                mapRed.Palette = palGray;

                bmpRed = (System.Drawing.Bitmap)mapRed;
                if (_ImageKitColor.LockBitmapData(bmpRed, ref bmiRed, BitmapPixelAccessor.Accept8BppGray) == false)
                    break;
                bmpGreen = (System.Drawing.Bitmap)mapGreen;
                if (_ImageKitColor.LockBitmapData(bmpGreen, ref bmiGreen, BitmapPixelAccessor.Accept8BppGray) == false)
                    break;
                bmpBlue = (System.Drawing.Bitmap)mapBlue;
                if (_ImageKitColor.LockBitmapData(bmpBlue, ref bmiBlue, BitmapPixelAccessor.Accept8BppGray) == false)
                    break;

                // All three planes take the source's DPI.
                bmpRed.SetResolution(bmpSource.HorizontalResolution, bmpSource.VerticalResolution);
                bmpGreen.SetResolution(bmpSource.HorizontalResolution, bmpSource.VerticalResolution);
                bmpBlue.SetResolution(bmpSource.HorizontalResolution, bmpSource.VerticalResolution);

                // The locked descriptors get the same gray ramp, one entry per palette slot,
                // matching the bitmap palettes set above.
                for (Int32 i = 0; i < bmiRed.iPalCnt; i++)
                {
                    bmiRed.rgbPal[i].byRed =
                    bmiRed.rgbPal[i].byGre =
                    bmiRed.rgbPal[i].byBlu = (byte)(i);

                    bmiGreen.rgbPal[i].byRed =
                    bmiGreen.rgbPal[i].byGre =
                    bmiGreen.rgbPal[i].byBlu = (byte)(i);

                    bmiBlue.rgbPal[i].byRed =
                    bmiBlue.rgbPal[i].byGre =
                    bmiBlue.rgbPal[i].byBlu = (byte)(i);
                }
                bmiRed.bPalRgb =
                bmiGreen.bPalRgb =
                bmiBlue.bPalRgb = false;

                for (Int32 y = 0; y < bmiSource.PixelHeight; y++)
                {
                    for (Int32 x = 0; x < bmiSource.PixelWidth; x++)
                    {
                        _ImageKitColor.ReadPixelIndex(x, y, ref bmiSource);
                        // Each channel becomes an index: pixel (200, 50, 10) writes index 200 to
                        // the red plane, 50 to green and 10 to blue.
                        bmiRed.PaletteIndex = bmiSource.byRed;
                        bmiGreen.PaletteIndex = bmiSource.GreenValue;
                        bmiBlue.PaletteIndex = bmiSource.BlueValue;

                        _ImageKitColor.WritePixel(x, y, ref bmiRed);
                        _ImageKitColor.WritePixel(x, y, ref bmiGreen);
                        _ImageKitColor.WritePixel(x, y, ref bmiBlue);
                    }
                    // There is one progress step per row. A false return cancels with
                    // EFFECT_ABORT, and the failure path then disposes all three planes.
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

            _ImageKitColor.UnlockBitmapData(bmpSource, ref bmiSource);
            _ImageKitColor.UnlockBitmapData(bmpRed, ref bmiRed);
            _ImageKitColor.UnlockBitmapData(bmpGreen, ref bmiGreen);
            _ImageKitColor.UnlockBitmapData(bmpBlue, ref bmiBlue);

            if (bSuccess == false)
            {
                if (mapRed != null)
                {
                    mapRed.Dispose();
                    mapRed = null;
                }
                if (mapGreen != null)
                {
                    mapGreen.Dispose();
                    mapGreen = null;
                }
                if (mapBlue != null)
                {
                    mapBlue.Dispose();
                    mapBlue = null;
                }
            }
            return (bSuccess);
        }

        /// <summary>
        /// Merges three 8-bit planes into a new 24-bit image in mapTarget. On failure, mapTarget is
        /// disposed and set to null if it is non-null.
        /// </summary>
        internal bool MergePlanesToRgb(Image mapRed,
                                       Image mapGreen,
                                       Image mapBlue,
                                       ref Image mapTarget)
        {
            System.Drawing.Bitmap bmpTarget = null;
            System.Drawing.Bitmap bmpRed = null;
            System.Drawing.Bitmap bmpGreen = null;
            System.Drawing.Bitmap bmpBlue = null;
            BMPINFO bmiTarget = new BMPINFO();
            BMPINFO bmiRed = new BMPINFO();
            BMPINFO bmiGreen = new BMPINFO();
            BMPINFO bmiBlue = new BMPINFO();
            bool bSuccess = false;
            bool bAbort = false;

            for (;;)
            {
                bmpRed = (System.Drawing.Bitmap)mapRed;
                if (_ImageKitColor.LockBitmapData(bmpRed, ref bmiRed, BitmapPixelAccessor.Accept8BppGray) == false)
                    break;
                bmpGreen = (System.Drawing.Bitmap)mapGreen;
                if (_ImageKitColor.LockBitmapData(bmpGreen, ref bmiGreen, BitmapPixelAccessor.Accept8BppGray) == false)
                    break;
                bmpBlue = (System.Drawing.Bitmap)mapBlue;
                if (_ImageKitColor.LockBitmapData(bmpBlue, ref bmiBlue, BitmapPixelAccessor.Accept8BppGray) == false)
                    break;
                // The size is checked after all three locks succeed. Any mismatch in width or
                // height fails with EFFECT_SIZE before the target is created.
                if ((mapRed.Width != mapGreen.Width) ||
                    (mapRed.Width != mapBlue.Width) ||
                    (mapRed.Height != mapGreen.Height) ||
                    (mapRed.Height != mapBlue.Height))
                {
                    _ImageKitEffect.Error = Error.EFFECT_SIZE;
                    break;
                }

                // The target has the red plane's size, which the check above makes equal to the
                // size of all three planes.
                mapTarget = new Bitmap(mapRed.Width,
                                       mapRed.Height,
                                       PixelFormat.Format24bppRgb);
                bmpTarget = (System.Drawing.Bitmap)mapTarget;
                if (_ImageKitColor.LockBitmapData(bmpTarget, ref bmiTarget, BitmapPixelAccessor.Accept24Bpp) == false)
                    break;

                // DPI is taken from the red plane only.
                bmpTarget.SetResolution(bmpRed.HorizontalResolution, bmpRed.VerticalResolution);

                bmiRed.bPalRgb = false;
                bmiGreen.bPalRgb = false;
                bmiBlue.bPalRgb = false;
                for (Int32 y = 0; y < bmiTarget.PixelHeight; y++)
                {
                    for (Int32 x = 0; x < bmiTarget.PixelWidth; x++)
                    {
                        // Indices from each plane are used directly as channel values, the inverse
                        // of SplitRgbToPlanes: indices 200, 50 and 10 give pixel (200, 50, 10).
                        _ImageKitColor.ReadPixelIndex(x, y, ref bmiRed);
                        _ImageKitColor.ReadPixelIndex(x, y, ref bmiGreen);
                        _ImageKitColor.ReadPixelIndex(x, y, ref bmiBlue);

                        bmiTarget.byRed = bmiRed.PaletteIndex;
                        bmiTarget.GreenValue = bmiGreen.PaletteIndex;
                        bmiTarget.BlueValue = bmiBlue.PaletteIndex;

                        _ImageKitColor.WritePixel(x, y, ref bmiTarget);
                    }
                    // One progress step is reported per target row, and a false return cancels
                    // with EFFECT_ABORT and disposes mapTarget.
                    if (_ImageKitEffect.Process(y, bmiTarget.cyPixMax, 0, 100) == false)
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

            _ImageKitColor.UnlockBitmapData(bmpRed, ref bmiRed);
            _ImageKitColor.UnlockBitmapData(bmpGreen, ref bmiGreen);
            _ImageKitColor.UnlockBitmapData(bmpBlue, ref bmiBlue);
            _ImageKitColor.UnlockBitmapData(bmpTarget, ref bmiTarget);

            if (bSuccess == false)
            {
                if (mapTarget != null)
                {
                    mapTarget.Dispose();
                    mapTarget = null;
                }
            }
            return (bSuccess);
        }
    }
}
