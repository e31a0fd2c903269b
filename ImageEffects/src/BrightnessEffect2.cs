/*
 * Shifts the red, green and blue channels of effect.sourceImage by fixed offsets and writes the
 * result into a clone stored in effect.destinationImage. ApplyBrightness locks the source, asks
 * AreaSelector for a selection rectangle and an optional mask, clones and locks the target, then
 * either rewrites the clone's palette or walks the selected pixels through BitmapPixelAccessor.
 * Both helpers are built from the same Effect, which also receives progress reports and the
 * cancelled status. The unlock calls at the end run whether or not the pass finished.
 */
namespace ImageEffects {
   using System;
   using System.Drawing;
   using System.Drawing.Imaging;
   using Gartavan.ImageKit;

   internal class BrightnessEffect2 {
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
      /// LockFlagsLow is 1|2|4 and LockFlagsHigh is 8|16|32|64, so LockFlagsAll sets all seven
      /// bits.
      /// </summary>
      private const byte LockFlagsAll = 127;
      private const Byte ChannelMin = 0;
      private const Byte ChannelMax = 255;
      private Effect effect = null;
      private BitmapPixelAccessor pixelAccessor = null;
      private AreaSelector areaSelector = null;

      internal BrightnessEffect2(Effect owner) {
         effect = owner;
         pixelAccessor = new BitmapPixelAccessor(effect);
         areaSelector = new AreaSelector(effect);

         return;
      }

      /// <summary>
      /// Returns true only on a complete pass. On failure or cancel the clone in effect.destinationImage is
      /// disposed and set to null.
      /// </summary>
      internal Boolean ApplyBrightness(Int32 redOffset, Int32 greenOffset, Int32 blueOffset) {
         Bitmap source = null;
         Bitmap target = null;
         Bitmap mask = null;
         BMPINFO sourceInfo = new BMPINFO();
         BMPINFO targetInfo = new BMPINFO();
         BMPINFO maskInfo = new BMPINFO();
         Rectangle area = new Rectangle();
         Boolean succeeded = false;
         Boolean canceled = false;
         // Starts at 1 so that, when no mask is created, every pixel inside the area counts as
         // selected.
         Byte selected = 1;
         Byte red, green, blue;
         Int32 index, column, row, newBlue, newRed, newGreen;

         // Offsets are clamped to -255..255 first; 300 becomes 255 and -400 becomes -255, and any
         // offset of that size already drives a channel to its limit.
         redOffset = redOffset > ChannelMax ? ChannelMax : redOffset < -ChannelMax ? -ChannelMax : redOffset;
         greenOffset = greenOffset > ChannelMax ? ChannelMax : greenOffset < -ChannelMax ? -ChannelMax : greenOffset;
         blueOffset = blueOffset > ChannelMax ? ChannelMax : blueOffset < -ChannelMax ? -ChannelMax : blueOffset;

         source = (Bitmap)effect.sourceImage;

         // Short-circuit: if the source lock fails the selector is never called and mask stays
         // null. A true result with a null mask means the whole area is processed.
         if (pixelAccessor.LockBitmapData(source, ref sourceInfo, LockFlagsAll) && areaSelector.CreateSelectionMask(ref mask, ref area)) {
            if ((mask == null) || pixelAccessor.LockBitmapData(mask, ref maskInfo, LockFlag01)) {
               // The clone is stored on the effect before the target lock so the cleanup below can
               // dispose it if that lock fails.
               effect.destinationImage = (Image)effect.sourceImage.Clone();
               target = (Bitmap)effect.destinationImage;

               if (pixelAccessor.LockBitmapData(target, ref targetInfo, LockFlagsAll)) {
                  // Images of 8 bits or fewer per pixel are changed by rewriting only the clone's
                  // palette; pixel indices stay as cloned, and area and mask are not consulted in
                  // this branch.
                  if (sourceInfo.iPixBit <= 8) {
                     for (index = 0; index < sourceInfo.iPalCnt; index++) {
                        red = sourceInfo.rgbPal[index].byRed;
                        green = sourceInfo.rgbPal[index].byGre;
                        blue = sourceInfo.rgbPal[index].byBlu;

                        newRed = red + redOffset;
                        newGreen = green + greenOffset;
                        newBlue = blue + blueOffset;
                        // Each sum is clamped to 0..255; 200 + 80 = 280 gives 255 and 30 - 50 =
                        // -20 gives 0.
                        newRed = newRed > ChannelMax ? ChannelMax : newRed < ChannelMin ? ChannelMin : newRed;
                        newGreen = newGreen > ChannelMax ? ChannelMax : newGreen < ChannelMin ? ChannelMin : newGreen;
                        newBlue = newBlue > ChannelMax ? ChannelMax : newBlue < ChannelMin ? ChannelMin : newBlue;

                        targetInfo.rgbPal[index].byRed = (Byte)newRed;
                        targetInfo.rgbPal[index].byGre = (Byte)newGreen;
                        targetInfo.rgbPal[index].byBlu = (Byte)newBlue;

                        // The second argument is the last index, so a 256-entry palette reports 0
                        // through 255 against 255. A false return cancels the pass.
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
                              // Mask coordinates are relative to the area's top-left corner: with
                              // the area at (10, 5), image pixel (12, 7) reads mask pixel (2, 2).
                              // A nonzero index marks the pixel as selected.
                              pixelAccessor.ReadPixelIndex(column - area.Left, row - area.Top, ref maskInfo);
                              selected = maskInfo.PaletteIndex;
                           }

                           if (selected != 0) {
                              pixelAccessor.ReadPixelIndex(column, row, ref sourceInfo);

                              red = sourceInfo.byRed;
                              green = sourceInfo.GreenValue;
                              blue = sourceInfo.BlueValue;

                              newRed = red + redOffset;
                              newGreen = green + greenOffset;
                              newBlue = blue + blueOffset;
                              newRed = newRed > ChannelMax ? ChannelMax : newRed < ChannelMin ? ChannelMin : newRed;
                              newGreen = newGreen > ChannelMax ? ChannelMax : newGreen < ChannelMin ? ChannelMin : newGreen;
                              newBlue = newBlue > ChannelMax ? ChannelMax : newBlue < ChannelMin ? ChannelMin : newBlue;

                              targetInfo.byRed = (Byte)newRed;
                              targetInfo.GreenValue = (Byte)newGreen;
                              targetInfo.BlueValue = (Byte)newBlue;

                              // Unselected pixels are never written, so they keep the values
                              // copied by Clone.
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

                  // Reached only after the target lock succeeded, so any earlier failure leaves
                  // succeeded false.
                  succeeded = !canceled;
               }
            }
         }

         pixelAccessor.UnlockBitmapData(target, ref targetInfo);
         pixelAccessor.UnlockBitmapData(source, ref sourceInfo);

         if (mask != null) {
            pixelAccessor.UnlockBitmapData(mask, ref maskInfo);
            // The mask comes from CreateSelectionMask for this call and is disposed here after its
            // unlock.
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
