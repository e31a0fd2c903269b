/*
 * Rescales the effect's source image, and its optional transparency mask, to a requested pixel
 * size, and stores the results in the effect's destination image and destination mask. Resize
 * locks each bitmap and copies palettes, then hands the pixel work to ResizeNearest or
 * ResizeSmooth; the mask is always scaled by nearest neighbour. Each BMPINFO is both a
 * locked-bitmap handle and a one-pixel register: ReadPixelIndex or InterpolatePixel fill its
 * colour fields, and WritePixel writes them out, so every pixel's channels are copied from one
 * BMPINFO to another. ResizeSmooth averages source blocks when an axis shrinks and interpolates
 * when an axis grows, going through an intermediate bitmap when one axis does each. Progress is
 * reported once per row, and a false return from ReportProgress ends the work as a cancel.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using Gartavan.ImageKit;

namespace ImageEffects
{
    /// <summary>Resampling interpolation bilinear class.</summary>
    internal class ImageResizer
    {
        /// <summary>BIT0</summary>
        private const byte Bit0 = 0x01;
        /// <summary>BIT1</summary>
        private const byte Bit1 = 0x02;
        /// <summary>BIT2</summary>
        private const byte Bit2 = 0x04;
        /// <summary>BIT3</summary>
        private const byte Bit3 = 0x08;
        /// <summary>BIT4</summary>
        private const byte Bit4 = 0x10;
        /// <summary>BIT5</summary>
        private const byte Bit5 = 0x20;
        /// <summary>BIT6</summary>
        private const byte Bit6 = 0x40;
        /// <summary>BIT2+BIT1+BIT0</summary>
        private const byte Bits0To2 = 0x07;
        /// <summary>BIT6+BIT5+BIT4+BIT3</summary>
        private const byte Bits3To6 = 0x78;
        /// <summary>BIT6+BIT5+BIT4+BIT3+BIT2+BIT1+BIT0</summary>
        private const byte Bits0To6 = 0x7F;
        /// <summary>0</summary>
        private const byte MinByte = 0;
        /// <summary>255</summary>
        private const byte MaxByte = 255;
        /// <summary>Effect class objects.</summary>
        private Effect effect = null;
        /// <summary>Bitmap processing functions.</summary>
        private BitmapPixelAccessor bitmapAccessor = null;
        /// <summary>Pixel processing functions.</summary>
        private AreaSelector areaSelector = null;
        /// <summary>Default progress information during the process.</summary>
        internal PROGRESS progress;

        /// <summary>Initializes a new instance of the <see cref="ImageResizer"/> class.</summary>
        /// <param name="effect"><see cref="Effect"/> Class object..</param>
        internal ImageResizer(Effect effect)
        {
            this.effect = effect;
            this.bitmapAccessor = new BitmapPixelAccessor(this.effect);

            this.areaSelector = new AreaSelector(this.effect);

            // The default progress span is 0 to 100. When a mask is present, Resize splits this
            // span between the mask pass and the image pass.
            this.progress.Start = 0;
            this.progress.iEnd = 100;
        }

        /// <summary>[Image resampling] Processing.</summary>
        /// <param name="width">New image width (Pixel).</param>
        /// <param name="height">New image height (Pixel).</param>
        /// <param name="smooth">Whether the calculation smoothly.</param>
        /// <returns>True is completed successfully, otherwise false.</returns>
        internal bool Resize(int width, int height, bool smooth)
        {
            Bitmap sourceBitmap = null;
            Bitmap destBitmap = null;
            Bitmap alphaSourceBitmap = null;
            Bitmap alphaDestBitmap = null;
            BMPINFO sourceInfo = new BMPINFO();
            BMPINFO destInfo = new BMPINFO();
            BMPINFO alphaSourceInfo = new BMPINFO();
            BMPINFO alphaDestInfo = new BMPINFO();
            PROGRESS alphaProgress = new PROGRESS();
            PROGRESS imageProgress = new PROGRESS();
            bool result = false;

            // Sizes below one pixel are rejected before anything is locked. The jump to L0 still
            // runs the unlock calls, with every bitmap still null and result false.
            if (width < 1 || height < 1)
            {
                this.effect.errorStatus = Error.ERR_CMD_ARG;
                goto L0;
            }

            // Both spans start as the full range. They are narrowed only when a mask is present;
            // otherwise the image pass keeps the whole range.
            alphaProgress = imageProgress = this.progress;

            // Get bitmap information.
            if (!this.bitmapAccessor.LockBitmapData(sourceBitmap = (Bitmap)this.effect.sourceImage, ref sourceInfo, Bits0To6))
            {
                goto L0;
            }

            // If you have transparent color information, the image to be processed convert to add the Alfa 8bit channel.
            if (this.effect.sourceMask != null)
            {
                // The mask gets the first half of the span and the image gets the rest. With the
                // default 0 to 100, alphaProgress ends at 0 + (int)(100 * 0.5) = 50, and
                // imageProgress starts at 51.
                alphaProgress.iEnd = alphaProgress.Start + (int)(Math.Abs(this.progress.Start - this.progress.iEnd) * 0.5);
                imageProgress.Start = alphaProgress.iEnd + 1;

                // Get a bitmap information.
                if (!this.bitmapAccessor.LockBitmapData(alphaSourceBitmap = (Bitmap)this.effect.sourceMask, ref alphaSourceInfo, Bit0))
                {
                    goto L0;
                }

                // If image sizes are different set an error.
                if (sourceInfo.PixelWidth != alphaSourceInfo.PixelWidth || sourceInfo.PixelHeight != alphaSourceInfo.PixelHeight)
                {
                    // A mask whose size differs from the source is treated as a bad argument.
                    // Nothing has been allocated yet, so only the locks taken so far are released
                    // at L0.
                    this.effect.errorStatus = Error.ERR_CMD_ARG;
                    goto L0;
                }

                // Create copy destination bitmap.
                try
                {
                    // The new mask keeps the source mask's pixel format. Any exception from the
                    // constructor is reported as a memory error.
                    this.effect.destinationMask = new Bitmap(width, height, this.effect.sourceMask.PixelFormat);
                }
                catch
                {
                    this.effect.errorStatus = Error.ERR_MEM_ALLOC;
                    goto L0;
                }

                // Get a bitmap information.
                if (!this.bitmapAccessor.LockBitmapData(alphaDestBitmap = (Bitmap)this.effect.destinationMask, ref alphaDestInfo, Bit0))
                {
                    goto L0;
                }

                // Copy the palette information.
                for (int index = 0; index < alphaDestInfo.iPalCnt; index++)
                {
                    if (index < alphaSourceInfo.iPalCnt)
                    {
                        alphaDestInfo.rgbPal[index].byRed = alphaSourceInfo.rgbPal[index].byRed;
                        alphaDestInfo.rgbPal[index].byGre = alphaSourceInfo.rgbPal[index].byGre;
                        alphaDestInfo.rgbPal[index].byBlu = alphaSourceInfo.rgbPal[index].byBlu;
                    }
                    else
                    {
                        alphaDestInfo.rgbPal[index].byRed = 0;
                        alphaDestInfo.rgbPal[index].byGre = 0;
                        alphaDestInfo.rgbPal[index].byBlu = 0;
                    }
                }

                // Processed only to alpha channel.
                if (!this.ResizeNearest(ref alphaSourceInfo, ref alphaDestInfo, alphaProgress))
                {
                    goto L0;
                }
            }

            // Of the following conditions involves a smooth treatment.
            if (sourceInfo.iPixBit <= 8 && !sourceInfo.bGray)
            {
                // For images of 8 bits or fewer, ResizeSmooth averages palette indices directly,
                // which only makes sense for a grayscale palette. Colour-palette images therefore
                // fall back to nearest neighbour.
                smooth = false;
            }
            if (sourceInfo.PixelWidth == width && sourceInfo.PixelHeight == height)
            {
                // At equal size the scale is 1, so nearest neighbour maps each pixel onto itself
                // and smoothing has nothing to do.
                smooth = false;
            }
            if (sourceInfo.PixelWidth == 1 && sourceInfo.PixelHeight == 1)
            {
                // A 1×1 source has no neighbouring pixels to average or blend with.
                smooth = false;
            }

            // Create copy destination bitmap.
            try
            {
                // The destination keeps the source's pixel format, so its bit depth and palette
                // handling match the source.
                this.effect.destinationImage = new Bitmap(width, height, this.effect.sourceImage.PixelFormat);
            }
            catch
            {
                this.effect.errorStatus = Error.ERR_MEM_ALLOC;
                goto L0;
            }
            // Get a bitmap information.
            if (this.bitmapAccessor.LockBitmapData(destBitmap = (Bitmap)this.effect.destinationImage, ref destInfo, Bits0To6))
            {
                // Independent grayscale images, because the ARGB is created.
                destInfo.bPalRgb = false;

                // Copy the resolution information.
                destBitmap.SetResolution(sourceBitmap.HorizontalResolution, sourceBitmap.VerticalResolution);

                #region Copy the palette information.
                // Only formats of 8 bits or fewer carry a palette to copy.
                if (destInfo.iPixBit <= 8)
                {
                    for (int index = 0; index < destInfo.iPalCnt; index++)
                    {
                        if (index < sourceInfo.iPalCnt)
                        {
                            destInfo.rgbPal[index].byRed = sourceInfo.rgbPal[index].byRed;
                            destInfo.rgbPal[index].byGre = sourceInfo.rgbPal[index].byGre;
                            destInfo.rgbPal[index].byBlu = sourceInfo.rgbPal[index].byBlu;
                        }
                        else
                        {
                            destInfo.rgbPal[index].byRed = 0;
                            destInfo.rgbPal[index].byGre = 0;
                            destInfo.rgbPal[index].byBlu = 0;
                        }
                    }
                }
                #endregion

                // Both branches return false only on cancel or on a failed allocation or lock.
                // Either way, the outputs are discarded below.
                if (smooth)
                {
                    result = this.ResizeSmooth(ref sourceInfo, ref destInfo, imageProgress);
                }
                else
                {
                    result = this.ResizeNearest(ref sourceInfo, ref destInfo, imageProgress);
                }
            }

        // Every path ends here. Bitmaps are unlocked in the reverse order of locking, the mask
        // pair first.
        L0:
            this.bitmapAccessor.UnlockBitmapData(alphaDestBitmap, ref alphaDestInfo);
            this.bitmapAccessor.UnlockBitmapData(alphaSourceBitmap, ref alphaSourceInfo);

            this.bitmapAccessor.UnlockBitmapData(destBitmap, ref destInfo);
            this.bitmapAccessor.UnlockBitmapData(sourceBitmap, ref sourceInfo);

            // When an error occurs, release the memory.
            if (!result)
            {
                // On any failure, including a cancel, both outputs are disposed and cleared, so
                // the effect never keeps a partial image or a mask without its image.
                if (this.effect.destinationMask != null) { this.effect.destinationMask.Dispose(); this.effect.destinationMask = null; }
                if (this.effect.destinationImage != null) { this.effect.destinationImage.Dispose(); this.effect.destinationImage = null; }
            }

            return result;
        }

        /// <summary>Image zooming nearest neighbor.</summary>
        /// <param name="source">Handles of the source image bitmap information.</param>
        /// <param name="dest">Handles of the destination image bitmap information.</param>
        /// <param name="range">Default progress.</param>
        /// <returns>True is completed successfully, otherwise false.</returns>
        private bool ResizeNearest(ref BMPINFO source, ref BMPINFO dest, PROGRESS range)
        {
            bool result = false;
            int x;
            int y;
            int sourceX;
            int sourceY;
            // Each scale maps a destination coordinate back to the source. For example, a source 2
            // wide resized to a destination 5 wide gives 0.4 source columns per destination
            // column.
            double scaleX = source.PixelWidth / (double)dest.PixelWidth;
            double scaleY = source.PixelHeight / (double)dest.PixelHeight;

            // Support only 32bit image is enlarged.
            source.bPalRgb = false;

            for (y = 0; y < dest.PixelHeight; y++)
            {
                for (x = 0; x < dest.PixelWidth; x++)
                {
                    // Sets the coordinates of the source image.
                    sourceX = this.bitmapAccessor.RoundToInt(x * scaleX); sourceY = this.bitmapAccessor.RoundToInt(y * scaleY);
                    // Rounding can overshoot the last column when enlarging. In the 2-to-5
                    // example, x = 4 gives 1.6, which rounds to 2; that lies past the last column
                    // of the 2-pixel source, so it is clamped to cxPixMax.
                    sourceX = sourceX < 0 ? 0 : sourceX > source.cxPixMax ? source.cxPixMax : sourceX;
                    sourceY = sourceY < 0 ? 0 : sourceY > source.cyPixMax ? source.cyPixMax : sourceY;

                    // Gets the pixels of the source image.
                    this.bitmapAccessor.KeepAlpha = true; this.bitmapAccessor.ReadPixelIndex(sourceX, sourceY, ref source);

                    // Sets the coordinates of the destination image.
                    dest.AlphaValue = source.AlphaValue;
                    // Every channel and the palette index are copied, so the same loop serves both
                    // the mask pass and the image pass, whatever their formats.
                    dest.byRed = source.byRed;
                    dest.GreenValue = source.GreenValue;
                    dest.BlueValue = source.BlueValue;
                    dest.PaletteIndex = source.PaletteIndex;
                    dest.bPalRgb = source.bPalRgb;
                    this.bitmapAccessor.WritePixel(x, y, ref dest);
                }

                // Callback.
                if (!this.effect.ReportProgress(y, dest.cyPixMax, 0, 100))
                {
                    // A cancel returns false with the destination partly written. Resize then
                    // disposes it.
                    this.effect.errorStatus = Error.ERR_CANCEL;
                    goto L0;
                }
            }

            // This is reached only after every destination row has been written.
            result = true;
        L0:
            return result;
        }

        /// <summary>Image zooming antialias.</summary>
        /// <param name="source">Handles of the source image bitmap information.</param>
        /// <param name="dest">Handles of the destination image bitmap information.</param>
        /// <param name="range">Default progress.</param>
        /// <returns>True is completed successfully, otherwise false.</returns>
        private bool ResizeSmooth(ref BMPINFO source, ref BMPINFO dest, PROGRESS range)
        {
            Bitmap tempBitmap = null;
            BMPINFO tempInfo = new BMPINFO();
            BMPINFO workInfo = new BMPINFO();
            PROGRESS firstProgress = new PROGRESS();
            PROGRESS secondProgress = new PROGRESS();
            bool result = false;

            // Both stages start with the whole range. The range is split only when both the
            // averaging stage and the interpolation stage run.
            firstProgress = secondProgress = range;

            // Size of the reduced image.
            int reducedWidth = source.PixelWidth;
            // On an axis that does not shrink, the reduced size stays equal to the source size.
            // Its scale is then exactly 1, so averaging on that axis covers one source pixel per
            // output pixel.
            int reducedHeight = source.PixelHeight;

            // Destination of the reduction.
            workInfo = dest;

            // The averaging stage runs only when at least one axis shrinks.
            if (dest.PixelWidth < source.PixelWidth || dest.PixelHeight < source.PixelHeight)
            {
                if (dest.PixelWidth < source.PixelWidth) reducedWidth = dest.PixelWidth;
                if (dest.PixelHeight < source.PixelHeight) reducedHeight = dest.PixelHeight;

                int destX, destY;
                // These scales are at least 1, because the reduced size never exceeds the source
                // size. For example, 9 source columns reduced to 3 give 3.0.
                double scaleX = (source.PixelWidth / (double)reducedWidth);
                double scaleY = (source.PixelHeight / (double)reducedHeight);

                // In the case of source image smaller than the destination image.
                if (dest.PixelWidth >= source.PixelWidth || dest.PixelHeight >= source.PixelHeight)
                {
                    // Create half of the progress bar.
                    firstProgress.iEnd = firstProgress.Start + (byte)(Math.Abs(range.iEnd - range.Start) * 0.5);
                    // Example: if Resize passed 51 to 100, (byte)(49 * 0.5) is 24, so the first
                    // stage covers 51 to 75 and the second covers 76 to 100.
                    secondProgress.Start = firstProgress.iEnd + 1;

                    // Create copy destination bitmap.
                    try
                    {
                        // The temporary bitmap holds the reduced image that the interpolation
                        // stage then enlarges. It uses the source's pixel format.
                        tempBitmap = new Bitmap(reducedWidth, reducedHeight, source.BmpData.PixelFormat);
                    }
                    catch
                    {
                        this.effect.errorStatus = Error.ERR_MEM_ALLOC;
                        goto L0;
                    }

                    // Get a bitmap information.
                    if (!this.bitmapAccessor.LockBitmapData(tempBitmap, ref tempInfo, Bits0To6))
                    {
                        goto L0;
                    }

                    // For use in gray scale.
                    if (source.bGray && source.iPixBit == 8) tempInfo.bGray = true;
                    tempInfo.bPalRgb = false;

                    // Averaging is redirected into the temporary bitmap. When both axes shrink,
                    // workInfo stays dest, the reduction is the final result, and the second stage
                    // is skipped.
                    workInfo = tempInfo;
                }

                for (destY = 0; destY < reducedHeight; destY++)
                {
                    for (destX = 0; destX < reducedWidth; destX++)
                    {
                        // Set the destination coordinates.
                        int left = this.bitmapAccessor.RoundToInt(destX * scaleX); int top = this.bitmapAccessor.RoundToInt(destY * scaleY);

                        // Sets the area of the source image antialias region from the destination image.
                        int right = this.bitmapAccessor.RoundToInt((destX + 1) * scaleX); int bottom = this.bitmapAccessor.RoundToInt((destY + 1) * scaleY);
                        // Each output pixel averages the source block from left and top up to, but
                        // not including, right and bottom. For example, reducing 9 columns to 3,
                        // destX = 1 covers columns 3 to 5. The clamps keep left and top on a real
                        // pixel and limit the exclusive ends to the image size.
                        left = left > source.cxPixMax ? source.cxPixMax : left;
                        top = top > source.cyPixMax  ? source.cyPixMax : top;
                        right = right > source.PixelWidth  ? source.PixelWidth : right;
                        bottom = bottom > source.PixelHeight  ? source.PixelHeight : bottom;

                        // Acquisition to make full use of the source image.
                        int sourceY; int sourceX; int greenSum; int blueSum; int redSum; int pixelCount;
                        int alphaSum; int paletteSum;
                        // The sums restart for every output pixel. They are ints, so a block's
                        // total must fit in an int.
                        sourceY = greenSum = sourceX = paletteSum = alphaSum = blueSum = redSum = 0;
                        for (sourceY = top; sourceY < bottom; sourceY++)
                        {
                            for (sourceX = left; sourceX < right; sourceX++)
                            {
                                this.bitmapAccessor.ReadPixelIndex(sourceX, sourceY, ref source);
                                // The branch follows the bit depth of the bitmap being written,
                                // not the source. Deep formats average ARGB, and indexed formats
                                // average palette indices.
                                if (workInfo.iPixBit > 8)
                                {
                                    alphaSum += source.AlphaValue;
                                    redSum += source.byRed;
                                    greenSum += source.GreenValue;
                                    blueSum += source.BlueValue;
                                }
                                else
                                {
                                    paletteSum += source.PaletteIndex;
                                }
                            }
                        }
                        // To find the average color.
                        pixelCount = (right - left) * (bottom - top);
                        if (workInfo.iPixBit > 8)
                        {
                            // Integer division truncates. Red values 10 and 11 sum to 21, and 21 /
                            // 2 gives 10.
                            workInfo.AlphaValue = (byte)(alphaSum / pixelCount);
                            workInfo.byRed = (byte)(redSum / pixelCount);
                            workInfo.GreenValue = (byte)(greenSum / pixelCount);
                            workInfo.BlueValue = (byte)(blueSum / pixelCount);
                        }
                        else
                        {
                            // Palette indices are averaged like intensities. Resize sends
                            // 8-bit-or-lower images here only when they are grayscale.
                            workInfo.PaletteIndex = (byte)(paletteSum / pixelCount);
                        }

                        // Sets the coordinates of the destination image.
                        this.bitmapAccessor.KeepAlpha = true; this.bitmapAccessor.WritePixel(destX, destY, ref workInfo);
                    }

                    // Callback.
                    if (!this.effect.ReportProgress(destY, reducedHeight - 1, firstProgress.Start, firstProgress.iEnd))
                    {
                        // A cancel stops the averaging stage. The temporary bitmap is still
                        // released at L0.
                        this.effect.errorStatus = Error.ERR_CANCEL;
                        goto L0;
                    }
                }
            }

            // In the case of source image smaller than the destination image.
            if (dest.PixelWidth >= source.PixelWidth || dest.PixelHeight >= source.PixelHeight)
            {
                // In the mixed case, sampling reads the reduced temporary bitmap. When neither
                // axis shrinks, no temporary bitmap exists and sampling reads the source directly.
                // InterpolatePixel fills this copy's colour fields for each position.
                BMPINFO sampleInfo = tempBitmap != null ? tempInfo : source;
                int sampleWidth = sampleInfo.PixelWidth;
                int sampleHeight = sampleInfo.PixelHeight;
                // For example, a sample 4 wide and a destination 8 wide give a step of 0.5, so x =
                // 3 samples at 1.5, between columns 1 and 2.
                double stepX = (sampleWidth / (double)dest.PixelWidth);
                double stepY = (sampleHeight / (double)dest.PixelHeight);

                for (int y = 0; y < dest.PixelHeight; y++)
                {
                    for (int x = 0; x < dest.PixelWidth; x++)
                    {
                        // Gets the pixels of the source image.
                        this.bitmapAccessor.InterpolatePixel((float)(x * stepX), (float)(y * stepY), ref sampleInfo);

                        // Sets the coordinates of the destination image.
                        dest.AlphaValue = sampleInfo.AlphaValue;
                        dest.byRed = sampleInfo.byRed;
                        dest.GreenValue = sampleInfo.GreenValue;
                        dest.BlueValue = sampleInfo.BlueValue;
                        // The palette index is only meaningful for an indexed destination. Deeper
                        // formats take the interpolated ARGB values.
                        if (dest.iPixBit <= 8) { dest.PaletteIndex = sampleInfo.PaletteIndex; }

                        this.bitmapAccessor.KeepAlpha = true; this.bitmapAccessor.WritePixel(x, y, ref dest);
                    }

                    // Callback.
                    if (!this.effect.ReportProgress(y, dest.cyPixMax, secondProgress.Start, secondProgress.iEnd))
                    {
                        // A cancel leaves dest partly written. Resize disposes it when this
                        // returns false.
                        this.effect.errorStatus = Error.ERR_CANCEL;
                        goto L0;
                    }
                }
            }

            // This is reached when both applicable stages have finished every row.
            result = true;

        // Only the temporary bitmap is released here. dest and source were locked by Resize, which
        // unlocks them itself.
        L0:
            // If you have created a bitmap, and then releases it.
            this.bitmapAccessor.UnlockBitmapData(tempBitmap, ref tempInfo);
            // The temporary bitmap is disposed on every exit, including cancel, so no intermediate
            // image outlives this call.
            if (tempBitmap != null) { tempBitmap.Dispose(); tempBitmap = null; }

            return result;
        }
    }
}
