/*
 * Maps colour channels of effect.sourceImage through a 256-entry byte table built from curve
 * points and writes the result into a clone stored in effect.destinationImage. ApplyLevels locks
 * the source, gets the area and optional mask from AreaSelector, clones and locks the target, then
 * has ColorSpaceConverter.BuildSplineCurveLut fill the table from curvePoints. Indexed images get
 * their palette remapped; others are remapped pixel by pixel through BitmapPixelAccessor. Channels
 * whose flag is false pass through unchanged, and the unlock calls at the end run on every path.
 */
namespace ImageEffects {
   using System;
   using System.Drawing;
   using System.Drawing.Imaging;
   using Gartavan.ImageKit;

   internal class LevelsEffect {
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
      /// LockFlagsAll is the union of LockFlagsLow (1|2|4) and LockFlagsHigh (8|16|32|64).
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

      internal LevelsEffect(Effect owner) {
         effect = owner;
         pixelAccessor = new BitmapPixelAccessor(effect);
         areaSelector = new AreaSelector(effect);
         colorSpaceConverter = new ColorSpaceConverter(effect);

         return;
      }

      /// <summary>
      /// One table is shared by all enabled channels, so the same curve applies to each. Returns
      /// true only when the table was built and the pass completed; otherwise effect.destinationImage is disposed
      /// and set to null.
      /// </summary>
      internal Boolean ApplyLevels(Point[] curvePoints, Boolean applyRed, Boolean applyGreen, Boolean applyBlue) {
         Bitmap source = null;
         Bitmap target = null;
         Bitmap mask = null;
         BMPINFO sourceInfo = new BMPINFO();
         BMPINFO targetInfo = new BMPINFO();
         BMPINFO maskInfo = new BMPINFO();
         Rectangle area = new Rectangle();
         Boolean succeeded = false;
         Boolean canceled = false;
         // Byte entries indexed by channel value, so lookups need no rounding or clamping.
         Byte[] lut = new Byte[256];
         // Starts at 1 so that, with no mask, every pixel in the area is remapped.
         Byte selected = 1;
         Byte red, green, blue;
         Byte newRed, newGreen, newBlue;
         Int32 index, row, column;

         source = (Bitmap)effect.sourceImage;

         // Short-circuit: a failed source lock skips the selector and leaves mask null.
         if (pixelAccessor.LockBitmapData(source, ref sourceInfo, LockFlagsAll) && areaSelector.CreateSelectionMask(ref mask, ref area)) {
            if ((mask == null) || pixelAccessor.LockBitmapData(mask, ref maskInfo, LockFlag01)) {
               // Stored before the target lock so the cleanup can dispose the clone if the lock or
               // table build fails.
               effect.destinationImage = (Image)effect.sourceImage.Clone();
               target = (Bitmap)effect.destinationImage;

               // The table is built only after the target lock succeeds; a false return from the
               // builder skips processing and leaves succeeded false, so the clone is discarded
               // below.
               if (pixelAccessor.LockBitmapData(target, ref targetInfo, LockFlagsAll) && colorSpaceConverter.BuildSplineCurveLut(ref lut, curvePoints)) {
                  // At 8 bits or fewer only palette entries are remapped; area and mask are not
                  // consulted here.
                  if (sourceInfo.iPixBit <= 8) {
                     for (index = 0; index < sourceInfo.iPalCnt; index++) {
                        red = sourceInfo.rgbPal[index].byRed;
                        green = sourceInfo.rgbPal[index].byGre;
                        blue = sourceInfo.rgbPal[index].byBlu;

                        // With applyRed true, red 100 becomes lut[100]; with it false, red stays
                        // 100.
                        newRed = applyRed ? lut[red] : red;
                        newGreen = applyGreen ? lut[green] : green;
                        newBlue = applyBlue ? lut[blue] : blue;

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
                     for (row = area.Top; row < area.Bottom; row++) {
                        for (column = area.Left; column < area.Right; column++) {
                           if (mask != null) {
                              // The mask is read relative to the area origin: origin (10, 5) and
                              // pixel (12, 7) read mask (2, 2).
                              pixelAccessor.ReadPixelIndex(column - area.Left, row - area.Top, ref maskInfo);
                              selected = maskInfo.PaletteIndex;
                           }

                           if (selected != 0) {
                              pixelAccessor.ReadPixelIndex(column, row, ref sourceInfo);

                              red = sourceInfo.byRed;
                              green = sourceInfo.GreenValue;
                              blue = sourceInfo.BlueValue;

                              targetInfo.byRed = applyRed ? lut[red] : red;
                              targetInfo.GreenValue = applyGreen ? lut[green] : green;
                              targetInfo.BlueValue = applyBlue ? lut[blue] : blue;

                              pixelAccessor.WritePixel(column, row, ref targetInfo);
                           }
                        }

                        // One report per finished row; cancelling leaves the later rows as cloned.
                        if (!effect.ReportProgress(row - area.Top, area.Height - 1, 0, 100)) {
                           effect.errorStatus = Error.Cancelled;
                           canceled = true;
                           break;
                        }
                     }
                  }

                  succeeded = !canceled;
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
