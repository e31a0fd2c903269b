/*
 * Copies a rectangle of effect.sourceImage pixel by pixel, carrying over palette, color, index and
 * alpha. CopyRegion locks the source, allocates and locks the target, and copies the palette for
 * formats up to 8 bits. It then copies rows with per-row progress and releases both locks at a
 * shared label.
 */
using System.Drawing;
using Gartavan.ImageKit;


namespace ImageEffects
{
    /// <summary>
    /// Copies the rectangle effect.selectionRect from effect.sourceImage into a new bitmap effect.destinationImage of the same pixel
    /// format. The copy's origin is the rectangle's top-left corner.
    /// </summary>
    class RegionCopier2
    {
        private const byte Mode1 = 1, Mode2 = 2, Mode4 = 4, Mode8 = 8, Mode16 = 16, Mode32 = 32, Mode64 = 64;
        private const byte ModeLow = 0x07, ModeHigh = 0x78, ModeAll = 0x7f;

        const byte ByteMin = 0x00, ByteMax = 0xFF;
        Effect effect;
        BitmapPixelAccessor pixels;
        AreaSelector areaSelector;

        internal RegionCopier2(Effect owner)
        {
            effect = owner;
            pixels = new BitmapPixelAccessor(effect);
            areaSelector = new AreaSelector(effect);
        }

        internal bool CopyRegion()
        {
            Bitmap sourceBitmap = null;
            Bitmap targetBitmap = null;
            BMPINFO sourceInfo = new BMPINFO();
            BMPINFO targetInfo = new BMPINFO();
            bool result;
            
            result = false;



            if (pixels.LockBitmapData(sourceBitmap = (Bitmap)effect.sourceImage, ref sourceInfo, ModeAll))
            {
                // The bare catch turns any constructor exception into Error.memory, including the
                // ArgumentException that Bitmap throws for a zero width or height.
                try
                {
                    // The target takes only the rectangle's size. Source coordinates are shifted
                    // by selectionRect.Left and selectionRect.Top on write.
                    effect.destinationImage = new Bitmap(effect.selectionRect.Width, effect.selectionRect.Height, sourceBitmap.PixelFormat);
                }
                catch
                {
                    effect.errorStatus = Error.memory;
                    goto L0;
                }
                if (pixels.LockBitmapData(targetBitmap = (Bitmap)effect.destinationImage, ref targetInfo, ModeAll))
                {
                    int index;
                    targetBitmap.SetResolution(sourceBitmap.HorizontalResolution, sourceBitmap.VerticalResolution);



                    // Palette copy for indexed targets. Entries missing from the source are set to
                    // black, so a target palette longer than the source's still has defined
                    // entries.
                    if (targetInfo.iPixBit <= 8)
                    {
                        index = 0;
                        while (index < targetInfo.iPalCnt)
                        {
                            if (index < sourceInfo.iPalCnt)
                            {
                                targetInfo.rgbPal[index].byRed = sourceInfo.rgbPal[index].byRed;
                                targetInfo.rgbPal[index].byGre = sourceInfo.rgbPal[index].byGre;
                                targetInfo.rgbPal[index].byBlu = sourceInfo.rgbPal[index].byBlu;
                            }
                            else
                            {
                                targetInfo.rgbPal[index].byRed = 0x00;
                                targetInfo.rgbPal[index].byGre = 0x00;
                                targetInfo.rgbPal[index].byBlu = 0x00;
                            }
                            index++;
                        }
                    }
                    {
                        int x, y;
                        // Rows and columns run from Top and Left up to, but not including, Bottom
                        // and Right.
                        y = effect.selectionRect.Top;
                        while (y < effect.selectionRect.Bottom)
                        {
                            x = effect.selectionRect.Left;
                            while (x < effect.selectionRect.Right)
                            {
                                pixels.ReadPixelIndex(x, y, ref sourceInfo);
                                targetInfo.AlphaValue = sourceInfo.AlphaValue;
                                targetInfo.byRed = sourceInfo.byRed;
                                targetInfo.GreenValue = sourceInfo.GreenValue;
                                targetInfo.BlueValue = sourceInfo.BlueValue;
                                targetInfo.PaletteIndex = sourceInfo.PaletteIndex;
                                // KeepAlpha is set on the shared accessor before every write, and
                                // this method never resets it.
                                pixels.KeepAlpha = true;
                                pixels.WritePixel(x - effect.selectionRect.Left, y - effect.selectionRect.Top, ref targetInfo);
                                


                                x++;
                            }
                            // Progress is the row offset against Height - 1. Example: Top 10 and
                            // Height 5 visit rows 10..14 and report 0 through 4 out of 4.
                            if (!effect.ReportProgress(y - effect.selectionRect.Top, effect.selectionRect.Height - 1, 0, 100))
                            {
                                effect.errorStatus = Error.break_;
                                goto L0;
                            }
                            y++;
                        }
                    }
                    result = true;
                }
            }


            L0:
            pixels.UnlockBitmapData(targetBitmap, ref targetInfo);
            pixels.UnlockBitmapData(sourceBitmap, ref sourceInfo);
            // On failure or cancellation, the partial copy is dropped and effect.destinationImage is set to
            // null.
            if ((result == false) && (effect.destinationImage != null))
            {
                effect.destinationImage.Dispose();
                effect.destinationImage = null;
            }

            return result;
        }


    }
}
