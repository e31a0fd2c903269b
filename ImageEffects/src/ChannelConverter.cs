/*
 * Converts one color picture into four gray channel images that each hold an amount taken away
 * from white, and converts such four images back again. SplitChannels uses the largest of red,
 * green and blue as the black level and stores each color's gap to that maximum. MergeChannels
 * subtracts black and the channel value from 255, so a split followed by a merge gives back the
 * same red, green and blue values. Both methods lock every bitmap through the shared
 * BitmapPixelAccessor and walk the pixels row by row. They release every lock at one label and
 * dispose their output when they fail.
 */
using System.Drawing;
using Gartavan.ImageKit;


namespace ImageEffects
{
    /// <summary>
    /// Splits a 32-bit picture into four 8-bit gray channel images and merges four such images back
    /// into one 24-bit picture. Both directions report progress per row through effect.ReportProgress and stop
    /// with Error.break_ when it returns false.
    /// </summary>
    class ChannelConverter
    {
        /// <summary>
        /// Bit flags handed to LockBitmapData. ModeLow is 1|2|4, ModeHigh is 8|16|32|64, and
        /// ModeAll (0x7f) is all seven together. This class passes Mode8 for the gray channel
        /// images and Mode32 for the color picture.
        /// </summary>
        private const byte Mode1 = 1, Mode2 = 2, Mode4 = 4, Mode8 = 8, Mode16 = 16, Mode32 = 32, Mode64 = 64;
        private const byte ModeLow = 0x07, ModeHigh = 0x78, ModeAll = 0x7f;
        private const double RedWeight = 0.299, GreenWeight = 0.587, BlueWeight = 0.114;

        const byte ByteMin = 0x00, ByteMax = 0xFF;
        /// <summary>
        /// The owning effect receives errorStatus and the ReportProgress calls, and the pixel
        /// accessor below is created for the same effect.
        /// </summary>
        Effect effect;
        BitmapPixelAccessor pixels;
        AreaSelector areaSelector;

        /// <summary>
        /// The constructor sets this progress range, and nothing else in this class reads it.
        /// </summary>
        internal PROGRESS progress;

        internal ChannelConverter(Effect owner)
        {
            effect = owner;
            pixels = new BitmapPixelAccessor(effect);
            areaSelector = new AreaSelector(effect);
            // Progress runs from 0 to 100, the same range passed to effect.ReportProgress in both loops.
            progress.Start = 0;
            progress.iEnd = 100;
        }

        /// <summary>
        /// Fills the four ref images with new 8-bit indexed bitmaps the size of source and returns
        /// true only when every pixel has been written. When it returns false, each of the four ref
        /// images that is non-null at the end is disposed and set to null. That includes an image
        /// the caller passed in, if it was not replaced.
        /// </summary>
        internal bool SplitChannels(Image source, ref Image cyan, ref Image magenta, ref Image yellow, ref Image black)
        {
            Bitmap sourceBitmap = null;
            Bitmap cyanBitmap = null;
            Bitmap magentaBitmap = null;
            Bitmap yellowBitmap = null;
            Bitmap blackBitmap = null;
            BMPINFO sourceInfo = new BMPINFO();
            BMPINFO cyanInfo = new BMPINFO();
            BMPINFO magentaInfo = new BMPINFO();
            BMPINFO yellowInfo = new BMPINFO();
            BMPINFO blackInfo = new BMPINFO();
            byte maxValue;
            bool result;
            
            result = false;
            

            // Every later step sits inside this lock. If the lock fails, nothing is allocated and
            // control falls to L0 with result false.
            if (pixels.LockBitmapData(sourceBitmap = (Bitmap)source, ref sourceInfo, Mode32))
            {
                // The catch takes any exception from the four constructors and reports it as
                // Error.memory. Images created before the failing one are disposed at L0, because
                // result stays false.
                try
                {
                    
                    cyan = new Bitmap(source.Width, source.Height, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);
                    magenta = new Bitmap(source.Width, source.Height, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);
                    yellow = new Bitmap(source.Width, source.Height, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);
                    black = new Bitmap(source.Width, source.Height, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);
                }
                catch
                {
                    effect.errorStatus = Error.memory;
                    goto L0;
                }

                int index, x, y;
                System.Drawing.Imaging.ColorPalette palette;
                System.Drawing.Imaging.ColorPalette shared;
                // Image.Palette returns a copy, so the gray ramp is built in this copy and then
                // assigned back to each image. Changing cyan.Palette.Entries directly would not
                // change the bitmap.
                palette = cyan.Palette;
                
                index = 0;
                while (index < palette.Entries.Length)
                {
                    // Entry i becomes the gray (i, i, i). Across the 256 entries of an 8-bit
                    // palette, index 0 is black and index 255 is white.
                    palette.Entries[index] = Color.FromArgb(index, index, index);
                    index++;
                }
                shared = yellow.Palette = black.Palette = palette;
                magenta.Palette = shared;
                cyan.Palette = shared;


                
                // The channel images are locked one inside the other. If any lock fails, the inner
                // work is skipped, result stays false, and all four images are disposed after L0.
                if (pixels.LockBitmapData(cyanBitmap = (Bitmap)cyan, ref cyanInfo, Mode8))
                {
                    if (pixels.LockBitmapData(magentaBitmap = (Bitmap)magenta, ref magentaInfo, Mode8))
                    {
                        if (pixels.LockBitmapData(yellowBitmap = (Bitmap)yellow, ref yellowInfo, Mode8))
                        {
                            if (pixels.LockBitmapData(blackBitmap = (Bitmap)black, ref blackInfo, Mode8))
                            {
                                cyanBitmap.SetResolution(sourceBitmap.HorizontalResolution, sourceBitmap.VerticalResolution);
                                magentaBitmap.SetResolution(sourceBitmap.HorizontalResolution, sourceBitmap.VerticalResolution);
                                yellowBitmap.SetResolution(sourceBitmap.HorizontalResolution, sourceBitmap.VerticalResolution);
                                blackBitmap.SetResolution(sourceBitmap.HorizontalResolution, sourceBitmap.VerticalResolution);
                                
                                
                                
                                // The same ramp is written into each lock record's rgbPal, up to
                                // cyanInfo.iPalCnt entries, so that the record's palette matches
                                // the palette set on the images above.
                                index = 0;
                                while (index < cyanInfo.iPalCnt)
                                {
                                    cyanInfo.rgbPal[index].byRed = cyanInfo.rgbPal[index].byGre = cyanInfo.rgbPal[index].byBlu = (byte)index;
                                    magentaInfo.rgbPal[index].byRed = magentaInfo.rgbPal[index].byGre = magentaInfo.rgbPal[index].byBlu = (byte)index;
                                    yellowInfo.rgbPal[index].byRed = yellowInfo.rgbPal[index].byGre = yellowInfo.rgbPal[index].byBlu = (byte)index;
                                    blackInfo.rgbPal[index].byRed = blackInfo.rgbPal[index].byGre = blackInfo.rgbPal[index].byBlu = (byte)index;
                                    

                                    index++;
                                }
                                
                                

                                // Cleared on all four channel records before the loop, which sets
                                // only PaletteIndex on them before each WritePixel.
                                cyanInfo.bPalRgb = magentaInfo.bPalRgb = yellowInfo.bPalRgb = blackInfo.bPalRgb = false;
                                
                                
                                y = 0;
                                while (y < sourceInfo.PixelHeight)
                                {

                                    x = 0;
                                    while (x < sourceInfo.PixelWidth)
                                    {
                                        
                                        
                                        // Loads the source pixel's components into sourceInfo, and
                                        // the two lines below take the largest of red, green and
                                        // blue.
                                        pixels.ReadPixelIndex(x, y, ref sourceInfo);
                                        maxValue = sourceInfo.byRed < sourceInfo.GreenValue ? sourceInfo.GreenValue : sourceInfo.byRed;
                                        maxValue = maxValue < sourceInfo.BlueValue ? sourceInfo.BlueValue : maxValue;
                                        
                                        // Black is 255 minus the brightest component, and each
                                        // color channel is that maximum minus its own component,
                                        // so no value drops below 0. Example: red 200, green 100
                                        // and blue 50 give max 200, so black is 55, cyan 0,
                                        // magenta 100 and yellow 150.
                                        blackInfo.PaletteIndex = (byte)(0xFF - maxValue);
                                        cyanInfo.PaletteIndex = (byte)(0xFF - sourceInfo.byRed - blackInfo.PaletteIndex);
                                        magentaInfo.PaletteIndex = (byte)(0xFF - sourceInfo.GreenValue - blackInfo.PaletteIndex);
                                        yellowInfo.PaletteIndex = (byte)(0xFF - sourceInfo.BlueValue - blackInfo.PaletteIndex);

                                        // All four writes use the same x and y, because the
                                        // channel images were created with the source's width and
                                        // height.
                                        pixels.WritePixel(x, y, ref cyanInfo);
                                        pixels.WritePixel(x, y, ref magentaInfo);
                                        pixels.WritePixel(x, y, ref yellowInfo);
                                        pixels.WritePixel(x, y, ref blackInfo);


                                        x++;
                                    }
                                    // Called once per finished row with the row index and
                                    // cyPixMax, mapped onto 0..100. A false return sets
                                    // Error.break_ and jumps to L0, and the partly filled channels
                                    // are disposed after it.
                                    if (!effect.ReportProgress(y, sourceInfo.cyPixMax, 0, 100))
                                    {
                                        effect.errorStatus = Error.break_;
                                        goto L0;
                                    }
                                    y++;
                                    
                                }

                                result = true;
                            }
                        }
                    }
                }

            }

            // Single exit for success, allocation failure, lock failure and cancellation. All five
            // locks are released here before result is checked.
            L0:
            pixels.UnlockBitmapData(sourceBitmap, ref sourceInfo);
            pixels.UnlockBitmapData(cyanBitmap, ref cyanInfo);
            pixels.UnlockBitmapData(magentaBitmap, ref magentaInfo);
            pixels.UnlockBitmapData(yellowBitmap, ref yellowInfo);
            pixels.UnlockBitmapData(blackBitmap, ref blackInfo);

            if (result == false)
            {
                if (cyan != null)
                {
                    cyan.Dispose();
                    cyan = null;
                }
                if (magenta != null)
                {
                    magenta.Dispose();
                    magenta = null;
                }
                if (yellow != null)
                {
                    yellow.Dispose();
                    yellow = null;
                }
                if (black != null)
                {
                    black.Dispose();
                    black = null;
                }
            }

            
            return result;
        }

        /// <summary>
        /// Creates target as a new 24-bit RGB bitmap from four 8-bit channel images of equal size
        /// and returns true only when every pixel has been written. When it returns false and
        /// target is non-null, target is disposed and set to null, whether it was created here or
        /// passed in.
        /// </summary>
        internal bool MergeChannels(Image cyan, Image magenta, Image yellow, Image black, ref Image target)
        {

            Bitmap targetBitmap = null;
            Bitmap cyanBitmap = null;
            Bitmap magentaBitmap = null;
            Bitmap yellowBitmap = null;
            Bitmap blackBitmap = null;
            BMPINFO targetInfo = new BMPINFO();
            BMPINFO cyanInfo = new BMPINFO();
            BMPINFO magentaInfo = new BMPINFO();
            BMPINFO yellowInfo = new BMPINFO();
            BMPINFO blackInfo = new BMPINFO();
           
            bool result;
            
            result = false;

            if (pixels.LockBitmapData(cyanBitmap = (Bitmap)cyan, ref cyanInfo, Mode8))
            {
                if (pixels.LockBitmapData(magentaBitmap = (Bitmap)magenta, ref magentaInfo, Mode8))
                {
                    
                    if (pixels.LockBitmapData(yellowBitmap = (Bitmap)yellow, ref yellowInfo, Mode8))
                    {
                        if (pixels.LockBitmapData(blackBitmap = (Bitmap)black, ref blackInfo, Mode8))
                        {
                            // All four channels must match cyan's width and height. Otherwise
                            // Error.cmsg_comb is set, no target is created, and the method returns
                            // false after releasing the locks.
                            if ((cyan.Width != magenta.Width) || (cyan.Width != yellow.Width) || (cyan.Width != black.Width) ||
                                (cyan.Height != magenta.Height) || (cyan.Height != yellow.Height) || (cyan.Height != black.Height))
                            {
                                effect.errorStatus = Error.cmsg_comb;
                            }
                            else
                            {
                                // Any exception from the constructor is reported as Error.memory.
                                try
                                {
                                    target = new Bitmap(cyan.Width, cyan.Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                                }
                                catch
                                {
                                    effect.errorStatus = Error.memory;
                                    goto L0;
                                }


                                // The 24-bit target is locked with Mode32, the flag SplitChannels
                                // uses for its color source, and its resolution is copied from the
                                // cyan image.
                                if (pixels.LockBitmapData(targetBitmap = (Bitmap)target, ref targetInfo, Mode32))
                                {
                                    targetBitmap.SetResolution(cyanBitmap.HorizontalResolution, cyanBitmap.VerticalResolution);

                                    int x, y;




                                    // Cleared on the channel records before the loop, which reads
                                    // only their PaletteIndex.
                                    cyanInfo.bPalRgb = magentaInfo.bPalRgb = yellowInfo.bPalRgb = blackInfo.bPalRgb = false;
                                    



                                    y = 0;
                                    // The loop bounds come from the target, which has cyan's size,
                                    // and the size check above makes all four channels that size
                                    // too.
                                    while (y < targetInfo.PixelHeight)
                                    {

                                        x = 0;
                                        while (x < targetInfo.PixelWidth)
                                        {

                                            pixels.ReadPixelIndex(x, y, ref cyanInfo);
                                            pixels.ReadPixelIndex(x, y, ref magentaInfo);
                                            pixels.ReadPixelIndex(x, y, ref yellowInfo);
                                            pixels.ReadPixelIndex(x, y, ref blackInfo);
                                            // Each component is 255 minus black minus its channel,
                                            // the reverse of SplitChannels. Example: black 55 with
                                            // cyan 0, magenta 100 and yellow 150 gives red 200,
                                            // green 100 and blue 50. When black plus a channel
                                            // exceeds 255, the int result is negative, and in an
                                            // unchecked context the byte cast keeps only the low
                                            // eight bits. Example: black 200 with cyan 100 gives
                                            // -45, which becomes 211.
                                            targetInfo.byRed = (byte) (0xff - blackInfo.PaletteIndex - cyanInfo.PaletteIndex);
                                            targetInfo.GreenValue = (byte) (0xff - blackInfo.PaletteIndex - magentaInfo.PaletteIndex);
                                            targetInfo.BlueValue = (byte) (0xff - blackInfo.PaletteIndex - yellowInfo.PaletteIndex);
                                            pixels.WritePixel(x, y, ref targetInfo);
                                            x++;

                                        }
                                        // Per-row progress and cancellation work as in
                                        // SplitChannels. On cancel, the partly written target is
                                        // disposed after L0.
                                        if (!effect.ReportProgress(y, targetInfo.cyPixMax, 0, 100))
                                        {
                                            effect.errorStatus = Error.break_;
                                            goto L0;
                                        }

                                        y++;
                                    }

                                    result = true;
                                }
                            }
                            
                        }
                    }
                }
            }


                                // Shared exit: all four channel locks and the target lock are
                                // released here on every path, before a failed target is disposed.
                                L0:
                                pixels.UnlockBitmapData(cyanBitmap, ref cyanInfo);
                                pixels.UnlockBitmapData(magentaBitmap, ref magentaInfo);
                                pixels.UnlockBitmapData(yellowBitmap, ref yellowInfo);
                                pixels.UnlockBitmapData(blackBitmap, ref blackInfo);
                                pixels.UnlockBitmapData(targetBitmap, ref targetInfo);
            


            if ((result == false) && (target != null))
            {
                target.Dispose();
                target = null;
            }
            return result;
        }



    }


}
