/*
 * Inverts the chosen colour channels of effect.sourceImage, replacing a value v with 255 - v, and
 * writes the result into a clone stored in effect.destinationImage. ApplyInvert locks the source,
 * gets the selection area and optional mask from AreaSelector, clones and locks the target, then
 * either rewrites the clone's palette or walks the selected pixels through BitmapPixelAccessor.
 * Each channel is flipped only when its flag is set. Cancellation through effect.ReportProgress
 * ends the pass early, and the unlock calls at the end run on every path.
 */
namespace ImageEffects {
   using System;
   using System.Drawing;
   using System.Drawing.Imaging;
   using Gartavan.ImageKit;

   internal class InvertEffect {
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
      /// LockFlagsAll is LockFlagsLow (1|2|4) joined with LockFlagsHigh (8|16|32|64).
      /// </summary>
      private const byte LockFlagsAll = 127;
      private const Byte ChannelMin = 0;
      private const Byte ChannelMax = 255;
      private Effect effect = null;
      private BitmapPixelAccessor pixelAccessor = null;
      private AreaSelector areaSelector = null;

      internal InvertEffect(Effect owner) {
         effect = owner;
         pixelAccessor = new BitmapPixelAccessor(effect);
         areaSelector = new AreaSelector(effect);

         return;
      }

      /// <summary>
      /// Returns true only on a complete pass. On failure or cancel the clone in effect.destinationImage is
      /// disposed and set to null. Passing false for all three flags still writes an unchanged
      /// copy.
      /// </summary>
      internal Boolean ApplyInvert(Boolean invertRed, Boolean invertGreen, Boolean invertBlue) {
         Bitmap source = null;
         Bitmap target = null;
         Bitmap mask = null;
         BMPINFO sourceInfo = new BMPINFO();
         BMPINFO targetInfo = new BMPINFO();
         BMPINFO maskInfo = new BMPINFO();
         Rectangle area = new Rectangle();
         Boolean succeeded = false;
         Boolean canceled = false;
         // Starts at 1 so every pixel in the area counts as selected when there is no mask.
         Byte selected = 1;
         Byte red, green, blue;

         source = (Bitmap)effect.sourceImage;

         // Short-circuit: a failed source lock skips the selector; a null mask after success means
         // the whole area is processed.
         if (pixelAccessor.LockBitmapData(source, ref sourceInfo, LockFlagsAll) && areaSelector.CreateSelectionMask(ref mask, ref area)) {
            if ((mask == null) || pixelAccessor.LockBitmapData(mask, ref maskInfo, LockFlag01)) {
               // Assigned before the target lock so a failed lock still leaves the clone for the
               // cleanup to dispose.
               effect.destinationImage = (Image)effect.sourceImage.Clone();
               target = (Bitmap)effect.destinationImage;

               if (pixelAccessor.LockBitmapData(target, ref targetInfo, LockFlagsAll)) {
                  // Indexed images of 8 bits or fewer are handled by rewriting only the palette;
                  // area and mask are not used in this branch.
                  if (sourceInfo.iPixBit <= 8) {
                     for (Int32 index = 0; index < sourceInfo.iPalCnt; index++) {
                        red = sourceInfo.rgbPal[index].byRed;
                        green = sourceInfo.rgbPal[index].byGre;
                        blue = sourceInfo.rgbPal[index].byBlu;

                        // Red 200 becomes 55 and 0 becomes 255; the result of 255 minus a byte
                        // always fits a byte, so no clamp is needed.
                        Byte newRed = invertRed ? (Byte)(ChannelMax - red) : red;
                        Byte newGreen = invertGreen ? (Byte)(ChannelMax - green) : green;
                        Byte newBlue = invertBlue ? (Byte)(ChannelMax - blue) : blue;

                        targetInfo.rgbPal[index].byRed = newRed;
                        targetInfo.rgbPal[index].byGre = newGreen;
                        targetInfo.rgbPal[index].byBlu = newBlue;

                        // Reports against the last palette index; a false return marks the effect
                        // cancelled.
                        if (!effect.ReportProgress(index, sourceInfo.iPalCnt - 1, 0, 100)) {
                           effect.errorStatus = Error.Cancelled;
                           canceled = true;
                           break;
                        }
                     }
                  }
                  else {
                     for (Int32 row = area.Top; row < area.Bottom; row++) {
                        for (Int32 column = area.Left; column < area.Right; column++) {
                           if (mask != null) {
                              // Mask coordinates are offset by the area origin: origin (10, 5) and
                              // pixel (12, 7) read mask (2, 2).
                              pixelAccessor.ReadPixelIndex(column - area.Left, row - area.Top, ref maskInfo);
                              selected = maskInfo.PaletteIndex;
                           }

                           if (selected != 0) {
                              pixelAccessor.ReadPixelIndex(column, row, ref sourceInfo);

                              red = sourceInfo.byRed;
                              green = sourceInfo.GreenValue;
                              blue = sourceInfo.BlueValue;

                              targetInfo.byRed = invertRed ? (Byte)(ChannelMax - red) : red;
                              targetInfo.GreenValue = invertGreen ? (Byte)(ChannelMax - green) : green;
                              targetInfo.BlueValue = invertBlue ? (Byte)(ChannelMax - blue) : blue;

                              // Unselected pixels are skipped and keep their cloned values.
                              pixelAccessor.WritePixel(column, row, ref targetInfo);
                           }
                        }

                        // Progress is reported per finished row, counted from the area's top.
                        if (!effect.ReportProgress(row - area.Top, area.Height - 1, 0, 100)) {
                           effect.errorStatus = Error.Cancelled;
                           canceled = true;
                           break;
                        }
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
            // The mask is created for this call and disposed after its unlock.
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
