/*
 * Remaps each colour channel through its own table built from three double values and writes the
 * result into a clone of effect.sourceImage held in effect.destinationImage. ApplyColorBalance
 * locks the source, gets the selection area and optional mask from AreaSelector, clones and locks
 * the target, and has ColorSpaceConverter.BuildGammaTables fill the tables before either rewriting
 * the palette or walking the selected pixels. Lookups are rounded with RoundToInt and clamped to
 * 0..255. Progress and cancellation go through effect.ReportProgress, and the unlock calls at the
 * end run on every path.
 */
namespace ImageEffects {
   using System;
   using System.Drawing;
   using System.Drawing.Imaging;
   using Gartavan.ImageKit;

   internal class ColorBalanceEffect {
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
      /// LockFlagsAll is LockFlagsLow (1|2|4) combined with LockFlagsHigh (8|16|32|64).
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

      internal ColorBalanceEffect(Effect owner) {
         effect = owner;
         pixelAccessor = new BitmapPixelAccessor(effect);
         areaSelector = new AreaSelector(effect);
         colorSpaceConverter = new ColorSpaceConverter(effect);

         return;
      }

      /// <summary>
      /// Returns true only when all palette entries or all selected rows were processed. On failure
      /// or cancel the clone in effect.destinationImage is disposed and set to null.
      /// </summary>
      internal Boolean ApplyColorBalance(Double redValue, Double greenValue, Double blueValue) {
         Bitmap source = null;
         Bitmap target = null;
         Bitmap mask = null;
         BMPINFO sourceInfo = new BMPINFO();
         BMPINFO targetInfo = new BMPINFO();
         BMPINFO maskInfo = new BMPINFO();
         Rectangle area = new Rectangle();
         Boolean succeeded = false;
         Boolean canceled = false;
         // Starts at 1 so that, with no mask, every pixel in the area is processed.
         Byte selected = 1;
         Byte red, green, blue;
         Int32 index, column, row, newRed, newGreen, newBlue;
         // One 256-entry table per channel, indexed by the source channel value, so every possible
         // byte has an entry.
         Double[] redTable = new Double[256];
         Double[] greenTable = new Double[256];
         Double[] blueTable = new Double[256];

         source = (Bitmap)effect.sourceImage;

         // Short-circuit: a failed source lock skips the selector and leaves mask null; a
         // successful call may also return a null mask, meaning no per-pixel selection.
         if (pixelAccessor.LockBitmapData(source, ref sourceInfo, LockFlagsAll) && areaSelector.CreateSelectionMask(ref mask, ref area)) {
            if ((mask == null) || pixelAccessor.LockBitmapData(mask, ref maskInfo, LockFlag01)) {
               // Assigned before the target lock so the cleanup below can dispose the clone if
               // that lock fails.
               effect.destinationImage = (Image)effect.sourceImage.Clone();
               target = (Bitmap)effect.destinationImage;

               if (pixelAccessor.LockBitmapData(target, ref targetInfo, LockFlagsAll)) {
                  // The tables are filled only once the target is locked; the three values are
                  // passed on as given.
                  colorSpaceConverter.BuildGammaTables(ref redTable, ref greenTable, ref blueTable, redValue, greenValue, blueValue);

                  // Indexed images of 8 bits or fewer have only the clone's palette remapped; area
                  // and mask play no part in this branch.
                  if (sourceInfo.iPixBit <= 8) {
                     for (index = 0; index < sourceInfo.iPalCnt; index++) {
                        red = sourceInfo.rgbPal[index].byRed;
                        green = sourceInfo.rgbPal[index].byGre;
                        blue = sourceInfo.rgbPal[index].byBlu;

                        newRed = pixelAccessor.RoundToInt(redTable[red]);
                        newGreen = pixelAccessor.RoundToInt(greenTable[green]);
                        newBlue = pixelAccessor.RoundToInt(blueTable[blue]);
                        // Table values are not bounded in this method, so the rounded lookup is
                        // clamped here; 262 becomes 255 and -3 becomes 0.
                        newRed = newRed > ChannelMax ? ChannelMax : newRed < ChannelMin ? ChannelMin : newRed;
                        newGreen = newGreen > ChannelMax ? ChannelMax : newGreen < ChannelMin ? ChannelMin : newGreen;
                        newBlue = newBlue > ChannelMax ? ChannelMax : newBlue < ChannelMin ? ChannelMin : newBlue;

                        targetInfo.rgbPal[index].byRed = (Byte)newRed;
                        targetInfo.rgbPal[index].byGre = (Byte)newGreen;
                        targetInfo.rgbPal[index].byBlu = (Byte)newBlue;

                        // Reports against the last palette index; a false return marks the effect
                        // cancelled and stops the loop.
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
                              // The mask is indexed relative to the area's top-left, so area
                              // origin (10, 5) and pixel (12, 7) read mask (2, 2).
                              pixelAccessor.ReadPixelIndex(column - area.Left, row - area.Top, ref maskInfo);
                              selected = maskInfo.PaletteIndex;
                           }

                           if (selected != 0) {
                              pixelAccessor.ReadPixelIndex(column, row, ref sourceInfo);

                              red = sourceInfo.byRed;
                              green = sourceInfo.GreenValue;
                              blue = sourceInfo.BlueValue;

                              newRed = pixelAccessor.RoundToInt(redTable[red]);
                              newGreen = pixelAccessor.RoundToInt(greenTable[green]);
                              newBlue = pixelAccessor.RoundToInt(blueTable[blue]);
                              newRed = newRed > ChannelMax ? ChannelMax : newRed < ChannelMin ? ChannelMin : newRed;
                              newGreen = newGreen > ChannelMax ? ChannelMax : newGreen < ChannelMin ? ChannelMin : newGreen;
                              newBlue = newBlue > ChannelMax ? ChannelMax : newBlue < ChannelMin ? ChannelMin : newBlue;

                              targetInfo.byRed = (Byte)newRed;
                              targetInfo.GreenValue = (Byte)newGreen;
                              targetInfo.BlueValue = (Byte)newBlue;

                              // Only selected pixels are written; the rest keep the cloned values.
                              pixelAccessor.WritePixel(column, row, ref targetInfo);
                           }
                        }

                        // Progress is reported once per finished row, counted from the area's top.
                        if (!effect.ReportProgress(row - area.Top, area.Height - 1, 0, 100)) {
                           effect.errorStatus = Error.Cancelled;
                           canceled = true;
                           break;
                        }
                     }
                  }

                  // Only reachable after the target lock and table build, so earlier failures
                  // leave succeeded false.
                  succeeded = !canceled;
               }
            }
         }

         pixelAccessor.UnlockBitmapData(target, ref targetInfo);
         pixelAccessor.UnlockBitmapData(source, ref sourceInfo);

         if (mask != null) {
            pixelAccessor.UnlockBitmapData(mask, ref maskInfo);
            // The per-call mask is released only after its unlock.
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
