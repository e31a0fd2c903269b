/*
 * Scales down pixels whose red exceeds the mean of green and blue by more than a threshold,
 * writing the result into a clone of effect.sourceImage held in effect.destinationImage.
 * ApplySaturation locks source and target with bits 16|32|64, gets the area and optional mask from
 * AreaSelector, and fills per-channel tables through ColorSpaceConverter before walking the
 * selected pixels. There is no palette branch, so every bit depth goes through the pixel loop. A
 * cancel through effect.ReportProgress ends the pass early, and the unlock calls at the end run on
 * every path.
 */
namespace ImageEffects {
   using System;
   using System.Drawing;
   using System.Drawing.Imaging;
   using Gartavan.ImageKit;

   internal class SaturationEffect2 {
      private const byte LockFlag01 = 1;
      private const byte LockFlag02 = 2;
      private const byte LockFlag04 = 4;
      private const byte LockFlag08 = 8;
      private const byte LockFlag10 = 16;
      private const byte LockFlag20 = 32;
      private const byte LockFlag40 = 64;
      private const byte LockFlagsLow = 7;
      private const byte LockFlagsHigh = 120;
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

      internal SaturationEffect2(Effect owner) {
         effect = owner;
         pixelAccessor = new BitmapPixelAccessor(effect);
         areaSelector = new AreaSelector(effect);
         colorSpaceConverter = new ColorSpaceConverter(effect);

         return;
      }

      /// <summary>
      /// Returns true only when every selected row was processed. On failure or cancel the clone in
      /// effect.destinationImage is disposed and set to null, leaving effect.sourceImage untouched.
      /// </summary>
      internal Boolean ApplySaturation(Byte red, Byte green, Byte blue, Int32 threshold) {
         Bitmap source = null;
         Bitmap target = null;
         Bitmap mask = null;
         BMPINFO sourceInfo = new BMPINFO();
         BMPINFO targetInfo = new BMPINFO();
         BMPINFO maskInfo = new BMPINFO();
         Rectangle area = new Rectangle();
         Boolean succeeded = false;
         Boolean canceled = false;
         // Starts at 1 so every pixel in the area is examined when there is no mask.
         Byte selected = 1;
         Int32 column, row, average;
         Double factor;
         Double[] redTable = new Double[256];
         Double[] greenTable = new Double[256];
         Double[] blueTable = new Double[256];

         source = (Bitmap)effect.sourceImage;

         // The lock flags are 16|32|64, that is 112, which is LockFlagsHigh without its 8 bit; a
         // failed lock skips the selector.
         if (pixelAccessor.LockBitmapData(source, ref sourceInfo, (Byte)(LockFlag10 | LockFlag20 | LockFlag40)) && areaSelector.CreateSelectionMask(ref mask, ref area)) {
            if ((mask == null) || pixelAccessor.LockBitmapData(mask, ref maskInfo, LockFlag01)) {
               // Stored before the target lock so the cleanup below can dispose the clone if that
               // lock fails.
               effect.destinationImage = (Image)effect.sourceImage.Clone();
               target = (Bitmap)effect.destinationImage;

               if (pixelAccessor.LockBitmapData(target, ref targetInfo, (Byte)(LockFlag10 | LockFlag20 | LockFlag40))) {
                  colorSpaceConverter.BuildLumaComponentTables(ref redTable, ref greenTable, ref blueTable);

                  for (row = area.Top; row < area.Bottom; row++) {
                     for (column = area.Left; column < area.Right; column++) {
                        if (mask != null) {
                           // Mask coordinates are relative to the area origin: origin (10, 5) and
                           // pixel (12, 7) read mask (2, 2).
                           pixelAccessor.ReadPixelIndex(column - area.Left, row - area.Top, ref maskInfo);
                           selected = maskInfo.PaletteIndex;
                        }

                        if (selected != 0) {
                           pixelAccessor.ReadPixelIndex(column, row, ref sourceInfo);

                           // Integer mean, truncated: (100 + 61) / 2 gives 80.
                           average = (sourceInfo.GreenValue + sourceInfo.BlueValue) / 2;

                           // Changed only when red minus the mean is strictly greater than
                           // threshold; for (200, 100, 60) the difference is 120.
                           if (sourceInfo.byRed - average > threshold) {
                              // The factor is the rounded table sum divided by 255; if the sum
                              // rounds to 128 the factor is about 0.502, and (200, 100, 60)
                              // becomes (100, 50, 30) because the byte casts truncate.
                              factor = pixelAccessor.RoundToInt(redTable[sourceInfo.byRed] + greenTable[sourceInfo.GreenValue] + blueTable[sourceInfo.BlueValue]) * 1.0 / ChannelMax;
                              targetInfo.byRed = (Byte)(sourceInfo.byRed * factor);
                              targetInfo.GreenValue = (Byte)(sourceInfo.GreenValue * factor);
                              targetInfo.BlueValue = (Byte)(sourceInfo.BlueValue * factor);
                           }
                           else {
                              // Pixels at or below the threshold are written back as read.
                              targetInfo.byRed = sourceInfo.byRed;
                              targetInfo.GreenValue = sourceInfo.GreenValue;
                              targetInfo.BlueValue = sourceInfo.BlueValue;
                           }

                           pixelAccessor.WritePixel(column, row, ref targetInfo);
                        }
                     }

                     // One report per finished row; a false return marks the effect cancelled and
                     // leaves later rows as cloned.
                     if (!effect.ReportProgress(row - area.Top, area.Height - 1, 0, 100)) {
                        effect.errorStatus = Error.Cancelled;
                        canceled = true;
                        break;
                     }
                  }

                  // Only reached after the target lock, so earlier failures leave succeeded false.
                  succeeded = !canceled;
               }
            }
         }

         pixelAccessor.UnlockBitmapData(target, ref targetInfo);
         pixelAccessor.UnlockBitmapData(source, ref sourceInfo);

         if (mask != null) {
            pixelAccessor.UnlockBitmapData(mask, ref maskInfo);
            // The mask belongs to this call and is disposed after its unlock.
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
