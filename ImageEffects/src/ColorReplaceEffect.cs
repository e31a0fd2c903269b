/*
 * Replaces pixels whose colour lies inside a tolerance box around a given RGB colour and writes
 * the result into a clone of effect.sourceImage held in effect.destinationImage. ApplyColorReplace
 * locks the source, gets the selection area and optional mask from AreaSelector, clones and locks
 * the target, and walks every selected pixel through BitmapPixelAccessor. There is no palette
 * branch, so every bit depth goes through the pixel loop. A false return from
 * effect.ReportProgress ends the pass early, and the unlock calls at the end run on every path.
 */
namespace ImageEffects {
   using System;
   using System.Drawing;
   using System.Drawing.Imaging;
   using Gartavan.ImageKit;

   internal class ColorReplaceEffect {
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
      /// LockFlagsHigh is 8|16|32|64 and LockFlagsAll is that plus LockFlagsLow, 1|2|4.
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

      internal ColorReplaceEffect(Effect owner) {
         effect = owner;
         pixelAccessor = new BitmapPixelAccessor(effect);
         areaSelector = new AreaSelector(effect);
         colorSpaceConverter = new ColorSpaceConverter(effect);

         return;
      }

      /// <summary>
      /// Returns true only on a complete pass. On failure or cancel the clone in effect.destinationImage is
      /// disposed and set to null. A tolerance of 0 matches only exact colours.
      /// </summary>
      internal Boolean ApplyColorReplace(Byte red, Byte green, Byte blue, Int32 tolerance) {
         Bitmap source = null;
         Bitmap target = null;
         Bitmap mask = null;
         BMPINFO sourceInfo = new BMPINFO();
         BMPINFO targetInfo = new BMPINFO();
         BMPINFO maskInfo = new BMPINFO();
         Rectangle area = new Rectangle();
         Boolean succeeded = false;
         Boolean canceled = false;
         // Starts at 1 so every pixel in the area is selected when no mask exists.
         Byte selected = 1;
         Int32 row, redLow, redHigh, column, greenLow, greenHigh, blueLow, blueHigh;
         Double[] redTable = new Double[256];
         Double[] greenTable = new Double[256];
         Double[] blueTable = new Double[256];

         source = (Bitmap)effect.sourceImage;

         // Source and target are locked with LockFlagsHigh rather than LockFlagsAll; if the source
         // lock fails the selector is not called.
         if (pixelAccessor.LockBitmapData(source, ref sourceInfo, LockFlagsHigh) && areaSelector.CreateSelectionMask(ref mask, ref area)) {
            if ((mask == null) || pixelAccessor.LockBitmapData(mask, ref maskInfo, LockFlag01)) {
               // Stored on the effect before the target lock so a failed lock still lets the
               // cleanup dispose the clone.
               effect.destinationImage = (Image)effect.sourceImage.Clone();
               target = (Bitmap)effect.destinationImage;

               if (pixelAccessor.LockBitmapData(target, ref targetInfo, LockFlagsHigh)) {
                  colorSpaceConverter.BuildLumaComponentTables(ref redTable, ref greenTable, ref blueTable);

                  for (row = area.Top; row < area.Bottom; row++) {
                     for (column = area.Left; column < area.Right; column++) {
                        if (mask != null) {
                           // Mask coordinates are offset by the area origin: origin (10, 5) and
                           // pixel (12, 7) read mask (2, 2).
                           pixelAccessor.ReadPixelIndex(column - area.Left, row - area.Top, ref maskInfo);
                           selected = maskInfo.PaletteIndex;
                        }

                        if (selected != 0) {
                           pixelAccessor.ReadPixelIndex(column, row, ref sourceInfo);

                           // The window is inclusive per channel: red 100 with tolerance 10
                           // matches 90..110. The bounds are Int32, so they can fall outside
                           // 0..255 without wrapping, and a negative tolerance gives an empty
                           // window.
                           redLow = red - tolerance;
                           redHigh = red + tolerance;
                           greenLow = green - tolerance;
                           greenHigh = green + tolerance;
                           blueLow = blue - tolerance;
                           blueHigh = blue + tolerance;

                           // All three channels must be inside; (95, 40, 200) against (100, 40,
                           // 210) with tolerance 10 matches, while one channel outside leaves the
                           // colour as read.
                           if ((sourceInfo.byRed >= redLow) && (sourceInfo.byRed <= redHigh) && (sourceInfo.GreenValue >= greenLow) && (sourceInfo.GreenValue <= greenHigh) && (sourceInfo.BlueValue >= blueLow) && (sourceInfo.BlueValue <= blueHigh)) {
                              targetInfo.byRed = red;
                              targetInfo.GreenValue = green;
                              targetInfo.BlueValue = blue;
                           }
                           else {
                              targetInfo.byRed = sourceInfo.byRed;
                              targetInfo.GreenValue = sourceInfo.GreenValue;
                              targetInfo.BlueValue = sourceInfo.BlueValue;
                           }

                           // Every selected pixel is written, matched or not; unselected pixels
                           // keep the cloned values.
                           pixelAccessor.WritePixel(column, row, ref targetInfo);
                        }
                     }

                     // One report per row; a false return sets the cancelled status and leaves the
                     // remaining rows as cloned.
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
            // The mask belongs to this call and is disposed after it is unlocked.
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
