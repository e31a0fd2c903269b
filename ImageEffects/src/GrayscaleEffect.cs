/*
 * Turns the selected part of effect.sourceImage gray by summing three per-channel table lookups
 * and writing that value to red, green and blue in a clone stored in effect.destinationImage.
 * ApplyGrayscale locks the source, seeds the area with the full image bounds before asking
 * AreaSelector for the selection and optional mask, clones and locks the target, and fills the
 * tables through ColorSpaceConverter. Indexed images get a gray palette; others are processed
 * pixel by pixel. An unfinished pass discards the clone.
 */
namespace ImageEffects {
   using System;
   using System.Drawing;
   using System.Drawing.Imaging;
   using Gartavan.ImageKit;

   internal class GrayscaleEffect {
      private const byte LockFlag01 = 1;
      private const byte LockFlag02 = 2;
      private const byte LockFlag04 = 4;
      private const byte LockFlag08 = 8;
      private const byte LockFlag10 = 16;
      private const byte LockFlag20 = 32;
      private const byte LockFlag40 = 64;
      private const byte LockFlagsLow = 7;
      private const byte LockFlagsHigh = 120;
      /// <summary>
      /// LockFlagsAll equals LockFlagsLow (1|2|4) together with LockFlagsHigh (8|16|32|64).
      /// </summary>
      private const byte LockFlagsAll = 127;
      private const Double LumaRed = 0.299;
      private const Double LumaGreen = 0.587;
      private const Double LumaBlue = 0.114;
      private const Double CrRed = 0.5;
      private const Double CrGreen = -0.41869;
      private const Double CrBlue = -0.08131;
      private const Double CbRed = -0.16874;
      private const Double CbGreen = -0.33126;
      private const Double CbBlue = 0.5;
      private const Double RedFromCr = 1.402;
      private const Double GreenFromCb = 0.34414;
      private const Double GreenFromCr = 0.71414;
      private const Double BlueFromCb = 1.772;
      private const Byte ChannelMin = 0;
      private const Byte ChannelMax = 255;
      private Effect effect = null;
      private BitmapPixelAccessor pixelAccessor = null;
      private AreaSelector areaSelector = null;
      private ColorSpaceConverter colorSpaceConverter = null;

      internal GrayscaleEffect(Effect owner) {
         effect = owner;
         pixelAccessor = new BitmapPixelAccessor(effect);
         areaSelector = new AreaSelector(effect);
         colorSpaceConverter = new ColorSpaceConverter(effect);

         return;
      }

      /// <summary>
      /// Returns true only on a complete pass. On failure or cancel the clone in effect.destinationImage is
      /// disposed and set to null.
      /// </summary>
      internal Boolean ApplyGrayscale() {
         Bitmap source = null;
         Bitmap target = null;
         Bitmap mask = null;
         BMPINFO sourceInfo = new BMPINFO();
         BMPINFO targetInfo = new BMPINFO();
         BMPINFO maskInfo = new BMPINFO();
         Boolean succeeded = false;
         Boolean canceled = false;
         // Starts at 1 so every pixel in the area is processed when there is no mask.
         Byte selected = 1;
         Byte red, green, blue, gray;
         Int32 index, column, row;
         Double[] redTable = new Double[256];
         Double[] greenTable = new Double[256];
         Double[] blueTable = new Double[256];

         source = (Bitmap)effect.sourceImage;

         if (pixelAccessor.LockBitmapData(source, ref sourceInfo, LockFlagsAll)) {
            // Unlike the other effects, the area starts as the whole image, from (0, 0) to Width
            // by Height, rather than an empty rectangle; it is passed by reference, so the
            // selector can replace it.
            Rectangle area = new Rectangle(0, 0, effect.sourceImage.Width, effect.sourceImage.Height);

            if (areaSelector.CreateSelectionMask(ref mask, ref area)) {
               if ((mask == null) || pixelAccessor.LockBitmapData(mask, ref maskInfo, LockFlag01)) {
                  // Stored before the target lock so the cleanup below can dispose the clone if
                  // that lock fails.
                  effect.destinationImage = (Image)effect.sourceImage.Clone();
                  target = (Bitmap)effect.destinationImage;

                  if (pixelAccessor.LockBitmapData(target, ref targetInfo, LockFlagsAll)) {
                     // The tables are filled only after the target lock succeeds.
                     colorSpaceConverter.BuildLumaComponentTables(ref redTable, ref greenTable, ref blueTable);

                     // At 8 bits or fewer only the clone's palette changes, so each pixel's index
                     // now points at a gray entry; area and mask are not used here.
                     if (sourceInfo.iPixBit <= 8) {
                        for (index = 0; index < sourceInfo.iPalCnt; index++) {
                           red = sourceInfo.rgbPal[index].byRed;
                           green = sourceInfo.rgbPal[index].byGre;
                           blue = sourceInfo.rgbPal[index].byBlu;
                           // The three lookups are summed, rounded and cast with no clamp; in C#'s
                           // default unchecked context a rounded sum outside 0..255 keeps only its
                           // low byte, so the tables must keep the sum in range.
                           gray = (Byte)pixelAccessor.RoundToInt(redTable[red] + greenTable[green] + blueTable[blue]);

                           targetInfo.rgbPal[index].byRed = gray;
                           targetInfo.rgbPal[index].byGre = gray;
                           targetInfo.rgbPal[index].byBlu = gray;

                           // Reports against the last palette index; a false return sets the
                           // cancelled status and stops the loop.
                           if (!effect.ReportProgress(index, sourceInfo.iPalCnt - 1, 0, 100)) {
                              effect.errorStatus = Error.Cancelled;
                              canceled = true;
                              break;
                           }
                        }
                     }
                     else {
                        for (row = area.Top; row < area.Bottom; row++) {
                           for (column = area.Left; column < area.Right; column++) {
                              if (mask != null) {
                                 // Mask coordinates are relative to the area origin, so origin
                                 // (10, 5) and pixel (12, 7) read mask (2, 2).
                                 pixelAccessor.ReadPixelIndex(column - area.Left, row - area.Top, ref maskInfo);
                                 selected = maskInfo.PaletteIndex;
                              }

                              if (selected != 0) {
                                 pixelAccessor.ReadPixelIndex(column, row, ref sourceInfo);

                                 red = sourceInfo.byRed;
                                 green = sourceInfo.GreenValue;
                                 blue = sourceInfo.BlueValue;
                                 gray = (Byte)pixelAccessor.RoundToInt(redTable[red] + greenTable[green] + blueTable[blue]);

                                 targetInfo.byRed = gray;
                                 targetInfo.GreenValue = gray;
                                 targetInfo.BlueValue = gray;

                                 // Only selected pixels are written; the others keep their cloned
                                 // colour.
                                 pixelAccessor.WritePixel(column, row, ref targetInfo);
                              }
                           }

                           if (!effect.ReportProgress(row - area.Top, area.Height - 1, 0, 100)) {
                              effect.errorStatus = Error.Cancelled;
                              canceled = true;
                              break;
                           }
                        }
                     }

                     // Only reached after the target lock, so a failed lock or selector call
                     // leaves succeeded false.
                     succeeded = !canceled;
                  }
               }
            }
         }

         pixelAccessor.UnlockBitmapData(target, ref targetInfo);
         pixelAccessor.UnlockBitmapData(source, ref sourceInfo);

         if (mask != null) {
            pixelAccessor.UnlockBitmapData(mask, ref maskInfo);
            // The per-call mask is disposed after its unlock.
            mask.Dispose();
         }

         if (!succeeded && (effect.destinationImage != null)) {
            effect.destinationImage.Dispose();
            effect.destinationImage = null;
         }

         return succeeded;
      }
   }
}
