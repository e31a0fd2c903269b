/*
 * Composites an overlay onto a base image, writing the result into a new or cloned bitmap. Blend
 * locks both inputs, then sets the output rectangle either to the base alone or to the union of
 * the base and the shifted overlay. It also picks the output bit depth from the two formats. When
 * the formats match and either clipping is requested or the overlay fits inside the base, it
 * clones the base and rewrites only the covered pixels. Otherwise it allocates a new bitmap and
 * visits every output pixel, choosing between the base color, the background color and the overlay
 * for each one, then keeping, replacing or mixing by alpha.
 */
using System;
using System.Drawing;
using Gartavan.ImageKit;


namespace ImageEffects
{
    /// <summary>
    /// Blends an overlay onto a base image with a given opacity, an optional transparent key color,
    /// an offset and a background fill. The result is stored in effect.destinationImage.
    /// </summary>
    class ImageBlender
    {
        /// <summary>
        /// Bit flags for LockBitmapData. ModeAll (0x7f) combines all seven, and it is the only flag
        /// this class passes, for the base, the overlay and the result.
        /// </summary>
        private const byte Mode1 = 1, Mode2 = 2, Mode4 = 4, Mode8 = 8, Mode16 = 16, Mode32 = 32, Mode64 = 64;
        private const byte ModeLow = 0x07, ModeHigh = 0x78, ModeAll = 0x7f;

        const byte ByteMin = 0x00, ByteMax = 0xFF;
        Effect effect;
        BitmapPixelAccessor pixels;
        AreaSelector areaSelector;

        internal ImageBlender(Effect owner)
        {
            effect = owner;
            pixels = new BitmapPixelAccessor(effect);
            areaSelector = new AreaSelector(effect);
        }

        /// <summary>
        /// alpha runs from 0 (keep the base) to 255 (take the overlay), and values in between mix
        /// the two. The offsets place the overlay's top-left pixel at (offsetX, offsetY) in base
        /// coordinates. Returns true with the composite in effect.destinationImage, or false with
        /// effect.destinationImage set to null.
        /// </summary>
        internal bool Blend(Image baseImage, Image overlayImage, int alpha, bool useTransparentColor, byte transparentRed, byte transparentGreen, byte transparentBlue, byte backgroundRed, byte backgroundGreen, byte backgroundBlue, int offsetX, int offsetY, bool clipToBase, bool useOverlayAlpha)
        {
            Bitmap baseBitmap = null;
            Bitmap overlayBitmap = null;
            Bitmap resultBitmap = null;
            BMPINFO baseInfo = new BMPINFO();
            BMPINFO overlayInfo = new BMPINFO();
            BMPINFO resultInfo = new BMPINFO();
            PROCEXT baseExtent = new PROCEXT(), overlayExtent = new PROCEXT(), resultExtent = new PROCEXT();
            bool result, sameFormat, cloned, trueColor, grayBlend, perPixelAlpha;
            bool transparent, insideOverlay;
            byte transparentIndex, backgroundIndex;
            int x, y, overlayX, overlayY, bitCount;
            int width, height;




            result = false;
            sameFormat = false;
            cloned = false;
            trueColor = false;
            grayBlend = false;
            perPixelAlpha = false;

            // Default output depth. It stays 24 when both inputs have at most 8 bits but cannot
            // share a palette or need a partial alpha.
            bitCount = 24;


            if (pixels.LockBitmapData(baseBitmap = (Bitmap)baseImage, ref baseInfo, ModeAll))
            {
                if (pixels.LockBitmapData(overlayBitmap = (Bitmap)overlayImage, ref overlayInfo, ModeAll))
                {
                    // Per-pixel alpha is used only when the overlay has 32 bits per pixel. For
                    // other overlays, useOverlayAlpha still sets the output alpha below, but the
                    // alpha argument applies to every pixel.
                    if ((overlayInfo.iPixBit == 32) & (useOverlayAlpha == true))
                    {
                        perPixelAlpha = true;
                    }

                    // Extents are inclusive pixel coordinates in the base's frame. The base spans
                    // 0..cxPixMax and 0..cyPixMax, and the overlay spans its own maxima shifted by
                    // the offset.
                    baseExtent.StartX = 0;
                    baseExtent.StartY = 0;
                    baseExtent.EndX = baseInfo.cxPixMax;
                    baseExtent.EndY = baseInfo.cyPixMax;

                    overlayExtent.StartX = offsetX;
                    overlayExtent.StartY = offsetY;
                    overlayExtent.EndX = offsetX + overlayInfo.cxPixMax;
                    overlayExtent.EndY = offsetY + overlayInfo.cyPixMax;



                    if (clipToBase == false)
                    {
                        // Without clipping, the output covers the bounding box of both extents and
                        // can start at negative coordinates. Example: base EndX 99, offsetX -10
                        // and overlay cxPixMax 49 put the overlay at -10..39, so the output spans
                        // -10..99 and width is 99 - (-10) + 1 = 110.
                        resultExtent.StartX = System.Math.Min(baseExtent.StartX, overlayExtent.StartX);
                        resultExtent.StartY = System.Math.Min(baseExtent.StartY, overlayExtent.StartY);
                        resultExtent.EndX = System.Math.Max(baseExtent.EndX, overlayExtent.EndX);
                        resultExtent.EndY = System.Math.Max(baseExtent.EndY, overlayExtent.EndY);
                        width = System.Math.Abs(resultExtent.EndX - resultExtent.StartX) + 1;
                        height = System.Math.Abs(resultExtent.EndY - resultExtent.StartY) + 1;
                    }
                    else
                    {
                        // With clipping, the output has exactly the base's extent and size, and
                        // overlay pixels outside it are dropped.
                        resultExtent = baseExtent;
                        width = baseInfo.PixelWidth;
                        height = baseInfo.PixelHeight;
                    }



                    // Two 8-bit gray inputs give an 8-bit output, and their palette indices are
                    // blended as gray levels.
                    if ((baseInfo.bGray) && (baseInfo.iPixBit == 8) && (overlayInfo.bGray) && (overlayInfo.iPixBit == 8))
                    {
                        bitCount = 8;
                        grayBlend = true;
                        sameFormat = true;
                    }
                    else if ((baseInfo.iPixBit <= 8) && (overlayInfo.iPixBit <= 8))
                    {
                        // Two paletted inputs keep the base's depth only when their palettes are
                        // identical and alpha is 0 or 255, because a partial mix yields RGB values
                        // that need not be in the palette. Otherwise bitCount stays 24.
                        if (pixels.HasSamePalette(ref baseInfo, ref overlayInfo) && ((alpha == 0x00) || (alpha == 0xFF)))
                        {
                            bitCount = baseInfo.iPixBit;
                            sameFormat = true;
                        }
                    }
                    else
                    {

                        // With at least one input above 8 bits, the deeper input sets the output
                        // depth. Example: a 24-bit base and a 32-bit overlay give 32 bits.
                        // sameFormat is true only when both depths are equal.
                        bitCount = System.Math.Max(baseInfo.iPixBit, overlayInfo.iPixBit);
                        sameFormat = baseInfo.iPixBit == overlayInfo.iPixBit;
                    }

                    if (sameFormat == true)
                    {
                        // The clone shortcut needs clipping or an overlay whose whole extent lies
                        // inside the base, so that the clone's size already equals the output
                        // size. The jump to L0 skips the allocation and the gray marking below.
                        if ((clipToBase == true) ||
                            (((offsetX >= 0) && ((offsetX + overlayInfo.cxPixMax) <= baseInfo.cxPixMax)) &&
                            ((offsetY >= 0) && ((offsetY + overlayInfo.cyPixMax) <= baseInfo.cyPixMax))))
                        {
                            effect.destinationImage = (Image)baseImage.Clone();
                            cloned = true;
                            goto L0;
                        }
                    }

                    // Any exception from the constructor is reported as Error.memory and ends the
                    // call through L1.
                    try
                    {
                        effect.destinationImage = new Bitmap(width, height, pixels.PixelFormatForBitCount(bitCount));

                    }
                    catch
                    {
                        effect.errorStatus = Error.memory;
                        goto L1;
                    }


                    // Marks the output record as gray before it is locked, when both inputs are
                    // gray at the same depth.
                    if ((baseInfo.bGray == true) && (overlayInfo.bGray == true) && (baseInfo.iPixBit == overlayInfo.iPixBit))
	                {
		                resultInfo.bGray = true ;
                    }



                    // The clone path and the new-bitmap path both reach this point to lock the
                    // output.
                    L0:
                    if (pixels.LockBitmapData(resultBitmap = (Bitmap)(effect.destinationImage), ref resultInfo, ModeAll))
                    {
                        int index;


                        // When neither input is gray, their palettes match, and both are 4-bit or
                        // both are 8-bit, the base palette is copied into the output record. The
                        // copy covers as many entries as the output image's palette has. && binds
                        // tighter than ||, so the test reads (4 and 4) or (8 and 8).
                        if ((baseInfo.bGray == false) && (overlayInfo.bGray == false) && (pixels.HasSamePalette(ref baseInfo, ref overlayInfo) == true))
                        {
                            if ((baseInfo.iPixBit == 4) && (overlayInfo.iPixBit == 4) ||
                                (baseInfo.iPixBit == 8) && (overlayInfo.iPixBit == 8))
                            {

                                index = 0;
                                while (index < (effect.destinationImage.Palette.Entries.Length))
                                {
                                    resultInfo.rgbPal[index].byRed = baseInfo.rgbPal[index].byRed;
                                    resultInfo.rgbPal[index].byGre = baseInfo.rgbPal[index].byGre;
                                    resultInfo.rgbPal[index].byBlu = baseInfo.rgbPal[index].byBlu;
                                    index++;
                                }

                            }
                        }



                        resultBitmap.SetResolution(baseBitmap.HorizontalResolution, baseBitmap.VerticalResolution);

                        // Nearest palette entries for the key color and the background color. Only
                        // the paletted path compares or writes these indices, and the true-color
                        // path uses the RGB values directly.
                        transparentIndex = pixels.FindNearestPaletteIndexRgb(ref overlayInfo, transparentRed, transparentGreen, transparentBlue);
                        backgroundIndex = pixels.FindNearestPaletteIndexRgb(ref resultInfo, backgroundRed, backgroundGreen, backgroundBlue);

                        // An output above 8 bits switches every pixel step to RGB: transparency
                        // becomes an exact match on all three components, and PaletteIndex is no
                        // longer written.
                        if (resultInfo.iPixBit > 8)
                        {
                            trueColor = true;
                            baseInfo.bPalRgb = true;
                            overlayInfo.bPalRgb = true;
                        }

                        // AlphaValue is set once here and nothing below changes it, so with
                        // useOverlayAlpha every written pixel carries alpha 255.
                        if (useOverlayAlpha == true)
                        {
                            resultInfo.AlphaValue = 255;
                        }


                        // On the clone path, only pixels under the overlay are visited. Pixels
                        // whose offsetX+x or offsetY+y falls outside the base are skipped.
                        if (cloned == true)
                        {

                            // Coordinates here are overlay pixels. Each is written to the clone at
                            // the same position shifted by the offset, and every other clone pixel
                            // keeps its base value.
                            y = 0;
                            while (y < overlayInfo.PixelHeight)
                            {

                                x = 0;
                                while (x < overlayInfo.PixelWidth)
                                {
                                    transparent = false;
                                    insideOverlay = false;

                                    if ((offsetX + x < 0) || (offsetX + x >= baseInfo.PixelWidth) ||
                                        (offsetY + y < 0) || (offsetY + y >= baseInfo.PixelHeight))
                                    {
                                        x++;
                                        continue;
                                    }

                                    pixels.ReadPixelIndex(x, y, ref overlayInfo);

                                    // Transparency test: in true color the overlay pixel must
                                    // match the key color exactly. In paletted mode its index must
                                    // equal transparentIndex, which is the nearest entry and may
                                    // hold a color different from the key.
                                    if (useTransparentColor == true)
                                    {
                                        if (trueColor == true)
                                        {
                                            if ((overlayInfo.byRed == transparentRed) &&
                                                (overlayInfo.GreenValue == transparentGreen) &&
                                                (overlayInfo.BlueValue == transparentBlue))
                                            {
                                                transparent = true;
                                            }
                                        }
                                        else if (overlayInfo.PaletteIndex == transparentIndex)
                                        {
                                            transparent = true;
                                        }
                                    }

                                    insideOverlay = true;
                                    pixels.ReadPixelIndex(offsetX + x, offsetY + y, ref baseInfo);

                                    // With per-pixel alpha, the alpha parameter itself is
                                    // overwritten from each overlay pixel, so the opacity passed
                                    // in no longer applies once a pixel has been read.
                                    if (perPixelAlpha == true)
                                    {
                                        alpha = overlayInfo.AlphaValue;
                                    }

                                    // The order of the tests matters: alpha 0 or a transparent
                                    // pixel keeps the base, alpha 255 takes the overlay, and only
                                    // values in between are mixed.
                                    if ((alpha == 0x00) | (transparent == true))
                                    {
                                        resultInfo.byRed = baseInfo.byRed;
                                        resultInfo.GreenValue = baseInfo.GreenValue;
                                        resultInfo.BlueValue = baseInfo.BlueValue;
                                        if (trueColor == false)
                                        {
                                            resultInfo.PaletteIndex = baseInfo.PaletteIndex;
                                        }
                                    }
                                    else if (alpha == 0xff)
                                    {
                                        resultInfo.byRed = overlayInfo.byRed;
                                        resultInfo.GreenValue = overlayInfo.GreenValue;
                                        resultInfo.BlueValue = overlayInfo.BlueValue;

                                        if (trueColor == false)
                                        {
                                            resultInfo.PaletteIndex = overlayInfo.PaletteIndex;
                                        }
                                    }
                                    else if (grayBlend == true)
                                    {
                                        byte gray;
                                        if (baseInfo.PaletteIndex != overlayInfo.PaletteIndex)
                                        {
                                            // The palette index serves as the gray level. It is
                                            // mixed with the alpha formula and copied into all
                                            // three components.
                                            resultInfo.PaletteIndex = gray = (byte) ((alpha * overlayInfo.PaletteIndex + ((255 - alpha) * baseInfo.PaletteIndex)) / 255);
                                            resultInfo.BlueValue = gray = gray;
                                            resultInfo.GreenValue = gray = gray;
                                            resultInfo.byRed = gray;
                                        }
                                        else
                                        {
                                            resultInfo.PaletteIndex = gray = baseInfo.PaletteIndex;
                                            resultInfo.BlueValue = gray = gray;
                                            resultInfo.GreenValue = gray = gray;
                                            resultInfo.byRed = gray;
                                        }
                                    }
                                    else
                                    {
                                        if (baseInfo.byRed != overlayInfo.byRed)
                                        {
                                            // Each component is mixed as (alpha*overlay +
                                            // (255-alpha)*base)/255, and integer division
                                            // truncates. Example: alpha 128, overlay 200 and base
                                            // 100 give 38300/255 = 150. Equal components skip the
                                            // math, which would return the same value anyway.
                                            resultInfo.byRed = (byte)((alpha * overlayInfo.byRed + ((255 - alpha) * baseInfo.byRed)) / 255);
                                        }
                                        else
                                        {
                                            resultInfo.byRed = baseInfo.byRed;
                                        }

                                        if (baseInfo.GreenValue != overlayInfo.GreenValue)
                                        {
                                            resultInfo.GreenValue = (byte)((alpha * overlayInfo.GreenValue + ((255 - alpha) * baseInfo.GreenValue)) / 255);
                                        }
                                        else
                                        {
                                            resultInfo.GreenValue = baseInfo.GreenValue;
                                        }


                                        if (baseInfo.BlueValue != overlayInfo.BlueValue)
                                        {
                                            resultInfo.BlueValue = (byte)((alpha * overlayInfo.BlueValue + ((255 - alpha) * baseInfo.BlueValue)) / 255);
                                        }
                                        else
                                        {
                                            resultInfo.BlueValue = baseInfo.BlueValue;
                                        }
                                    }

                                    // Written at base coordinates, because the clone has the
                                    // base's size.
                                    pixels.WritePixel(offsetX + x, offsetY + y, ref resultInfo);

                                    x++;
                                }

                                // Progress passes the overlay row y against the base's cyPixMax. A
                                // false return cancels with Error.break_, and the clone is
                                // disposed after L1.
                                if (effect.ReportProgress(y, baseInfo.cyPixMax, 0, 100) == false)
                                {
                                    effect.errorStatus = Error.break_;
                                    goto L1;
                                }
                                y++;
                            }

                        }
                        else
                        {

                            // This path visits every output pixel in base coordinates, from the
                            // extent's start to its inclusive end. Each pixel maps to overlay
                            // coordinates by subtracting the overlay's start.
                            y = resultExtent.StartY;
                            while (y <= resultExtent.EndY)
                            {

                                x = resultExtent.StartX;
                                while (x <= resultExtent.EndX)
                                {

                                    transparent = false;
                                    insideOverlay = false;

                                    overlayX = x - overlayExtent.StartX;
                                    overlayY = y - overlayExtent.StartY;


                                    // Pixels outside the overlay count as transparent, so the base
                                    // or the background shows there whatever alpha is.
                                    if ((overlayX >= 0) && (overlayX < overlayInfo.PixelWidth) &&
                                    (overlayY >= 0) && (overlayY < overlayInfo.PixelHeight))
                                    {

                                        pixels.ReadPixelIndex(overlayX, overlayY, ref overlayInfo);

                                        if (useTransparentColor == true)
                                        {
                                            if (trueColor == true)
                                            {
                                                if ((overlayInfo.byRed == transparentRed) &&
                                                    (overlayInfo.GreenValue == transparentGreen) &&
                                                    (overlayInfo.BlueValue == transparentBlue))
                                                {
                                                    transparent = true;
                                                }
                                            }
                                            else if (overlayInfo.PaletteIndex == transparentIndex)
                                            {
                                                transparent = true;
                                            }
                                        }
                                        insideOverlay = true;
                                    }
                                    else
                                    {
                                        transparent = true;
                                    }



                                    // Inside the base, the underlying color comes from the base.
                                    // Outside it, an opaque overlay pixel is copied into baseInfo,
                                    // so any mix of two equal values returns the overlay color; at
                                    // alpha 128, for example, the overlay still shows at full
                                    // strength. Elsewhere the background color fills in.
                                    if ((x >= 0) && (x < baseInfo.PixelWidth) &&
                                    (y >= 0) && (y < baseInfo.PixelHeight))
                                    {
                                        pixels.ReadPixelIndex(x, y, ref baseInfo);
                                    }
                                    else if ((insideOverlay == true) && (transparent == false))
                                    {

                                        baseInfo.byRed = overlayInfo.byRed;
                                        baseInfo.GreenValue = overlayInfo.GreenValue;
                                        baseInfo.BlueValue = overlayInfo.BlueValue;
                                        if (trueColor == false)
                                        {
                                            baseInfo.PaletteIndex = overlayInfo.PaletteIndex;
                                        }
                                    }
                                    else
                                    {

                                        // Background fill for output pixels covered by neither
                                        // image, or covered only by a transparent overlay pixel.
                                        // Paletted outputs use backgroundIndex.
                                        baseInfo.byRed = backgroundRed;
                                        baseInfo.GreenValue = backgroundGreen;
                                        baseInfo.BlueValue = backgroundBlue;
                                        if (trueColor == false)
                                        {
                                            baseInfo.PaletteIndex = backgroundIndex;
                                        }
                                    }

                                    // Outside the overlay, overlayInfo still holds the last pixel
                                    // read, but transparent is already true there, so that
                                    // leftover alpha does not change the result.
                                    if (perPixelAlpha == true)
                                    {
                                        alpha = overlayInfo.AlphaValue;
                                    }

                                    if ((alpha == 0x00) | (transparent == true))
                                    {
                                        resultInfo.byRed = baseInfo.byRed;
                                        resultInfo.GreenValue = baseInfo.GreenValue;
                                        resultInfo.BlueValue = baseInfo.BlueValue;
                                        if (trueColor == false)
                                        {
                                            resultInfo.PaletteIndex = baseInfo.PaletteIndex;
                                        }
                                    }
                                    else if (alpha == 0xff)
                                    {
                                        resultInfo.byRed = overlayInfo.byRed;
                                        resultInfo.GreenValue = overlayInfo.GreenValue;
                                        resultInfo.BlueValue = overlayInfo.BlueValue;
                                        if (trueColor == false)
                                        {
                                            resultInfo.PaletteIndex = overlayInfo.PaletteIndex;
                                        }
                                    }
                                    else if (grayBlend == true)
                                    {
                                        byte gray;
                                        if (baseInfo.PaletteIndex != overlayInfo.PaletteIndex)
                                        {
                                            resultInfo.PaletteIndex = gray = (byte)((alpha * overlayInfo.PaletteIndex + ((255 - alpha) * baseInfo.PaletteIndex)) / 255);
                                            resultInfo.BlueValue = gray = gray;
                                            resultInfo.GreenValue = gray = gray;
                                            resultInfo.byRed = gray;
                                        }
                                        else
                                        {
                                            resultInfo.PaletteIndex = gray = baseInfo.PaletteIndex;
                                            resultInfo.BlueValue = gray = gray;
                                            resultInfo.GreenValue = gray = gray;
                                            resultInfo.byRed = gray;
                                        }
                                    }
                                    else
                                    {
                                        if (baseInfo.byRed != overlayInfo.byRed)
                                        {
                                            resultInfo.byRed = (byte)((alpha * overlayInfo.byRed + ((255 - alpha) * baseInfo.byRed)) / 255);
                                        }
                                        else
                                        {
                                            resultInfo.byRed = baseInfo.byRed;
                                        }

                                        if (baseInfo.GreenValue != overlayInfo.GreenValue)
                                        {
                                            resultInfo.GreenValue = (byte)((alpha * overlayInfo.GreenValue + ((255 - alpha) * baseInfo.GreenValue)) / 255);
                                        }
                                        else
                                        {
                                            resultInfo.GreenValue = baseInfo.GreenValue;
                                        }

                                        if (baseInfo.BlueValue != overlayInfo.BlueValue)
                                        {
                                            resultInfo.BlueValue = (byte)((alpha * overlayInfo.BlueValue + ((255 - alpha) * baseInfo.BlueValue)) / 255);
                                        }
                                        else
                                        {
                                            resultInfo.BlueValue = baseInfo.BlueValue;
                                        }
                                    }

                                    // Output coordinates are shifted by the extent's start.
                                    // Example: a StartX of -10 sends base column -10 to output
                                    // column 0.
                                    pixels.WritePixel(x - resultExtent.StartX, y - resultExtent.StartY, ref resultInfo);

                                    x++;
                                }

                                // Progress is the row offset within the extent against EndY -
                                // StartY, which is the height minus one, so the last row reports
                                // the full span.
                                if (effect.ReportProgress(y - resultExtent.StartY, resultExtent.EndY - resultExtent.StartY, 0, 100) == false)
                                {
                                    effect.errorStatus = Error.break_;
                                    goto L1;
                                }
                                y++;
                            }


                        }
                        // Reached only after the whole loop has finished, and cancellation jumps
                        // past it to L1.
                        result = true;
                    }
                }
            }


            // Common exit path. Every lock is released, and on failure or cancellation any result,
            // including a clone, is disposed and effect.destinationImage is set to null.
            L1:
            pixels.UnlockBitmapData(resultBitmap, ref resultInfo);
            pixels.UnlockBitmapData(overlayBitmap, ref overlayInfo);
            pixels.UnlockBitmapData(baseBitmap, ref baseInfo);

            // This also applies when locking an input fails before anything is created here. In
            // that case, the image effect.destinationImage held on entry is disposed.
            if (result == false)
            {
                if (effect.destinationImage != null)
                {
                    effect.destinationImage.Dispose();
                    effect.destinationImage = null;
                }
            }

            return result;


        }



    }
}
