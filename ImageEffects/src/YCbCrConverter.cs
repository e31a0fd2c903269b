/*
 * Converts a 24-bit RGB image into three 8-bit gray planes holding Y, U and V components, and
 * converts such planes back into a 24-bit RGB image. The forward direction adds up per-channel
 * contributions from nine 256-entry lookup tables filled by the ColorSpaceConverter. The reverse
 * direction applies fixed coefficients to chroma values centered on 128. Images are passed through
 * ref parameters, while the shared Effect carries error codes and per-row progress and cancel
 * through Process. Both directions round each result and clamp it to 0 to 255 before storing it.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

using Gartavan.ImageKit;

namespace ImageEffects
{
    internal class YCbCrConverter
    {
        private const byte _NULL = 0x00;
        private const byte _MASK = 0xFF;
        private Effect _ImageKitEffect;
        private BitmapPixelAccessor _ImageKitColor;
        private AreaSelector _ImageKitCoder;
        /// <summary>
        /// Fills the forward conversion tables used by ConvertRgbToYCbCr.
        /// </summary>
        private ColorSpaceConverter _ImageKitTable;
        internal PROGRESS Progress;

        internal YCbCrConverter(Effect effect)
        {
            _ImageKitEffect = effect;
            _ImageKitColor = new BitmapPixelAccessor(_ImageKitEffect);
            _ImageKitCoder = new AreaSelector(_ImageKitEffect);
            _ImageKitTable = new ColorSpaceConverter(_ImageKitEffect);

            Progress.Start = 0;
            Progress.iEnd = 100;
        }

        /// <summary>
        /// On success mapY, mapU and mapV hold new planes of the source's size. On failure, each
        /// non-null one is disposed and set to null.
        /// </summary>
        internal bool ConvertRgbToYCbCr(Image mapSource,
                                        ref Image mapY, 
                                        ref Image mapU, 
                                        ref Image mapV)
        {
            System.Drawing.Bitmap bmpSource = null;
            System.Drawing.Bitmap bmpY = null;
            System.Drawing.Bitmap bmpU = null;
            System.Drawing.Bitmap bmpV = null;
            BMPINFO bmiSource = new BMPINFO();
            BMPINFO bmiY = new BMPINFO();
            BMPINFO bmiU = new BMPINFO();
            BMPINFO bmiV = new BMPINFO();
            bool bSuccess = false;
            bool bAbort = false;
            Int32 iY, iU, iV;
            // Nine tables, one per pair of output component and input channel, each indexed by a
            // channel value from 0 to 255.
            double[] nYR, nYG, nYB;
            double[] nUR, nUG, nUB;
            double[] nVR, nVG, nVB;
            nYR = new double[256];
            nYG = new double[256];
            nYB = new double[256];
            nUR = new double[256];
            nUG = new double[256];
            nUB = new double[256];
            nVR = new double[256];
            nVG = new double[256];
            nVB = new double[256];

            for (;;)
            {
                // bmpSource is assigned inside the call, before locking, so the cleanup below has
                // it on every path after this point.
                if (_ImageKitColor.LockBitmapData(bmpSource = (System.Drawing.Bitmap)mapSource, ref bmiSource, BitmapPixelAccessor.Accept24Bpp) == false)
                    break;

                try
                {
                    mapY = new Bitmap(mapSource.Width, 
                                      mapSource.Height,
                                      PixelFormat.Format8bppIndexed);
                    mapU = new Bitmap(mapSource.Width,
                                      mapSource.Height,
                                      PixelFormat.Format8bppIndexed);
                    mapV = new Bitmap(mapSource.Width,
                                      mapSource.Height,
                                      PixelFormat.Format8bppIndexed);
                }
                catch
                {
                    _ImageKitEffect.Error = Error.MEMORY_CREATE;
                    break;
                }
                // Bitmap.Palette returns a copy, so the gray ramp is built on the copy and
                // assigned back to all three planes.
                ColorPalette palGray = mapY.Palette;
                for (Int32 i = 0; i < palGray.Entries.Length; i++)
                {
                    palGray.Entries[i] = 
                        System.Drawing.Color.FromArgb((byte)i, (byte)i, (byte)i);
                }
                mapU.Palette =
                    mapV.Palette = palGray;
                mapY.Palette = palGray;

                bmpY = (System.Drawing.Bitmap)mapY;
                if (_ImageKitColor.LockBitmapData(bmpY, ref bmiY, BitmapPixelAccessor.Accept8BppGray) == false)
                    break;
                bmpU = (System.Drawing.Bitmap)mapU;
                if (_ImageKitColor.LockBitmapData(bmpU, ref bmiU, BitmapPixelAccessor.Accept8BppGray) == false)
                    break;
                bmpV = (System.Drawing.Bitmap)mapV;
                if (_ImageKitColor.LockBitmapData(bmpV, ref bmiV, BitmapPixelAccessor.Accept8BppGray) == false)
                    break;

                bmpY.SetResolution(bmpSource.HorizontalResolution, bmpSource.VerticalResolution);
                bmpU.SetResolution(bmpSource.HorizontalResolution, bmpSource.VerticalResolution);
                bmpV.SetResolution(bmpSource.HorizontalResolution, bmpSource.VerticalResolution);

                // The locked descriptors receive the same gray ramp, so each stored index shows as
                // the gray of that value.
                for (Int32 i = 0; i < bmiY.iPalCnt; i++)
                {
                    bmiY.rgbPal[i].byRed =
                    bmiY.rgbPal[i].byGre =
                    bmiY.rgbPal[i].byBlu = (byte)(i);

                    bmiU.rgbPal[i].byRed =
                    bmiU.rgbPal[i].byGre =
                    bmiU.rgbPal[i].byBlu = (byte)(i);

                    bmiV.rgbPal[i].byRed =
                    bmiV.rgbPal[i].byGre =
                    bmiV.rgbPal[i].byBlu = (byte)(i);
                }
                bmiY.bPalRgb =
                bmiU.bPalRgb =
                bmiV.bPalRgb = false;

                // The tables are filled once per call, before the pixel loop, so each pixel needs
                // only nine lookups and their sums.
                _ImageKitTable.BuildYCbCrTables(ref nYR, ref nYG, ref nYB,
                                                ref nUR, ref nUG, ref nUB,
                                                ref nVR, ref nVG, ref nVB);

                for (Int32 y = 0; y < bmiSource.PixelHeight; y++)
                {
                    for (Int32 x = 0; x < bmiSource.PixelWidth; x++)
                    {
                        _ImageKitColor.ReadPixelIndex(x, y, ref bmiSource);
                        // Y is the sum of the three table entries for the pixel's red, green and
                        // blue values, rounded to the nearest integer.
                        iY = _ImageKitColor.RoundToInt(
                                 nYR[bmiSource.byRed] +
                                 nYG[bmiSource.GreenValue] +
                                 nYB[bmiSource.BlueValue]
                             );
                        // 512.0 / 4 adds an offset of 128 to the chroma sum, so a sum of 0 is
                        // stored as index 128 and a sum of -20 as index 108.
                        iU = _ImageKitColor.RoundToInt(
                                 nUR[bmiSource.byRed] +
                                 nUG[bmiSource.GreenValue] +
                                 nUB[bmiSource.BlueValue] + 512.0 / 4
                             );
                        iV = _ImageKitColor.RoundToInt(
                                 nVR[bmiSource.byRed] +
                                 nVG[bmiSource.GreenValue] +
                                 nVB[bmiSource.BlueValue] + 512.0 / 4
                             );
                        // Values are clamped to 0 to 255 before the byte cast: 260 becomes 255 and
                        // -3 becomes 0, where a bare cast would wrap instead.
                        bmiY.PaletteIndex = (byte)((iY > 0xFF) ? 0xFF : ((iY < 0x00) ? 0x00 : iY));
                        bmiU.PaletteIndex = (byte)((iU > 0xFF) ? 0xFF : ((iU < 0x00) ? 0x00 : iU));
                        bmiV.PaletteIndex = (byte)((iV > 0xFF) ? 0xFF : ((iV < 0x00) ? 0x00 : iV));
                        _ImageKitColor.WritePixel(x, y, ref bmiY);
                        _ImageKitColor.WritePixel(x, y, ref bmiU);
                        _ImageKitColor.WritePixel(x, y, ref bmiV);
                    }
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
            _ImageKitColor.UnlockBitmapData(bmpY, ref bmiY);
            _ImageKitColor.UnlockBitmapData(bmpU, ref bmiU);
            _ImageKitColor.UnlockBitmapData(bmpV, ref bmiV);

            if (bSuccess == false)
            {
                if (mapY != null)
                {
                    mapY.Dispose();
                    mapY = null;
                }
                if (mapU != null)
                {
                    mapU.Dispose();
                    mapU = null;
                }
                if (mapV != null)
                {
                    mapV.Dispose();
                    mapV = null;
                }
            }
            return (bSuccess);
        }

        /// <summary>
        /// Rebuilds a 24-bit RGB image from three equal-size 8-bit planes into mapTarget. On
        /// failure, mapTarget is disposed and set to null if it is non-null.
        /// </summary>
        internal bool ConvertYCbCrToRgb(Image mapY,
                                        Image mapU,
                                        Image mapV,
                                        ref Image mapTarget)
        {
            System.Drawing.Bitmap bmpTarget = null;
            System.Drawing.Bitmap bmpY = null;
            System.Drawing.Bitmap bmpU = null;
            System.Drawing.Bitmap bmpV = null;
            BMPINFO bmiTarget = new BMPINFO();
            BMPINFO bmiY = new BMPINFO();
            BMPINFO bmiU = new BMPINFO();
            BMPINFO bmiV = new BMPINFO();
            bool bSuccess = false;
            bool bAbort = false;
            Int32 iR, iG, iB;

            for (;;)
            {
                bmpY = (System.Drawing.Bitmap)mapY;
                if (_ImageKitColor.LockBitmapData(bmpY, ref bmiY, BitmapPixelAccessor.Accept8BppGray) == false)
                    break;
                bmpU = (System.Drawing.Bitmap)mapU;
                if (_ImageKitColor.LockBitmapData(bmpU, ref bmiU, BitmapPixelAccessor.Accept8BppGray) == false)
                    break;
                bmpV = (System.Drawing.Bitmap)mapV;
                if (_ImageKitColor.LockBitmapData(bmpV, ref bmiV, BitmapPixelAccessor.Accept8BppGray) == false)
                    break;
                // A size mismatch among the planes fails with EFFECT_SIZE, after all three planes
                // are locked and before the target is created.
                if ((mapY.Width != mapU.Width) ||
                    (mapY.Width != mapV.Width) ||
                    (mapY.Height != mapU.Height) ||
                    (mapY.Height != mapV.Height))
                {
                    _ImageKitEffect.Error = Error.EFFECT_SIZE;
                    break;
                }

                mapTarget = new Bitmap(mapY.Width,
                                       mapY.Height,
                                       PixelFormat.Format24bppRgb);

                bmpTarget = (System.Drawing.Bitmap)mapTarget;
                if (_ImageKitColor.LockBitmapData(bmpTarget, ref bmiTarget, BitmapPixelAccessor.Accept24Bpp) == false)
                    break;
                
                // DPI is taken from the Y plane.
                bmpTarget.SetResolution(bmpY.HorizontalResolution, bmpY.VerticalResolution);

                bmiY.bPalRgb = false;
                bmiU.bPalRgb = false;
                bmiV.bPalRgb = false;
                for (Int32 y = 0; y < bmiTarget.PixelHeight; y++)
                {
                    for (Int32 x = 0; x < bmiTarget.PixelWidth; x++)
                    {
                        _ImageKitColor.ReadPixelIndex(x, y, ref bmiY);
                        _ImageKitColor.ReadPixelIndex(x, y, ref bmiU);
                        _ImageKitColor.ReadPixelIndex(x, y, ref bmiV);

                        // Chroma indices are recentered by subtracting 128, so with U = V = 128
                        // all three channels equal Y. With Y = 100, U = 200 and V = 128: R = 100 +
                        // 1.402 * 72 = 200.944, rounded to 201; G = 100 - 0.71414 * 72 = 48.58,
                        // rounded to 49; B = 100.
                        iR = _ImageKitColor.RoundToInt(bmiY.PaletteIndex +           1.402   * (bmiU.PaletteIndex - 128));
                        iG = _ImageKitColor.RoundToInt(bmiY.PaletteIndex - 0.34414 * (bmiV.PaletteIndex - 128) - 0.71414 * (bmiU.PaletteIndex - 128));
                        iB = _ImageKitColor.RoundToInt(bmiY.PaletteIndex +           1.772   * (bmiV.PaletteIndex - 128));
                        // Values are clamped before the byte cast. With Y = 250 and U = 255, R =
                        // 250 + 1.402 * 127, about 428, which is stored as 255.
                        iR = (iR > 0xFF) ? 0xFF : ((iR < 0x00) ? 0x00 : iR);
                        iG = (iG > 0xFF) ? 0xFF : ((iG < 0x00) ? 0x00 : iG);
                        iB = (iB > 0xFF) ? 0xFF : ((iB < 0x00) ? 0x00 : iB);

                        bmiTarget.byRed = (byte)iR;
                        bmiTarget.GreenValue = (byte)iG;
                        bmiTarget.BlueValue = (byte)iB;

                        _ImageKitColor.WritePixel(x, y, ref bmiTarget);
                    }
                    // Progress is reported per target row; a false return cancels with
                    // EFFECT_ABORT and leads to disposal of mapTarget.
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

            _ImageKitColor.UnlockBitmapData(bmpY, ref bmiY);
            _ImageKitColor.UnlockBitmapData(bmpU, ref bmiU);
            _ImageKitColor.UnlockBitmapData(bmpV, ref bmiV);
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
