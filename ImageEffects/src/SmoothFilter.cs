/*
 * Softens the selected part of the source image with a fixed five-point kernel: each output pixel
 * is half its own colour plus one eighth of each of its four direct neighbours. It locks the
 * source, builds an optional selection mask over an area rectangle, and writes into a clone of the
 * source that becomes the effect's destination image. Neighbours are read from the source, never
 * the destination, so already smoothed pixels do not feed into later ones.
 */
using System;
using System.Drawing;
using System.Runtime;
using Gartavan.ImageKit;

namespace ImageEffects
{
	internal class SmoothFilter
	{
		private Effect effect;
		private BitmapPixelAccessor pixels;
		private AreaSelector selector;

		/// <summary>
		/// Progress bounds, set to 0..100 by the constructor.
		/// </summary>
		internal PROGRESS Progress = new PROGRESS();

		internal SmoothFilter(Effect e)
		{
			this.effect = e;
			this.pixels = new BitmapPixelAccessor(this.effect);
			this.selector = new AreaSelector(this.effect);
			this.Progress.Start = 0;
			this.Progress.iEnd = 100;
		}

		/// <summary>
		/// Returns true only when every area row was processed; any lock or mask failure, or a
		/// cancelled progress report, disposes and clears the destination image.
		/// </summary>
		internal bool Smooth()
		{
			Bitmap source = null;
			Bitmap result = null;
			Bitmap mask = null;
			BMPINFO sourceInfo = new BMPINFO();
			BMPINFO resultInfo = new BMPINFO();
			BMPINFO maskInfo = new BMPINFO();
			Rectangle area = new Rectangle();

			bool success = false;
			// Stays 1 without a mask, so every pixel in the area is processed.
			byte selected = 0x01;

			if (this.pixels.LockBitmapData(source = (Bitmap) this.effect.sourceImage, ref sourceInfo, LockData) && this.selector.CreateSelectionMask(ref mask, ref area))
			{
				if (mask == null || this.pixels.LockBitmapData(mask, ref maskInfo, LockReadPixels))
				{
					// The clone keeps pixels outside the area, and masked-out pixels skipped
					// below, at their source colours.
					this.effect.destinationImage = (Image) this.effect.sourceImage.Clone();
					if (this.pixels.LockBitmapData(result = (Bitmap) this.effect.destinationImage, ref resultInfo, LockData))
					{
						byte averageRed = 0x00;
						byte centerRed = 0x00;
						byte centerGreen = 0x00;
						byte centerBlue = 0x00;
						byte topRed = 0x00;
						byte leftRed = 0x00;
						byte topGreen = 0x00;
						byte leftGreen = 0x00;
						byte topBlue = 0x00;
						byte leftBlue = 0x00;
						byte averageGreen = 0x00;
						byte averageBlue = 0x00;
						byte rightRed = 0x00;
						byte bottomRed = 0x00;
						byte rightGreen = 0x00;
						byte bottomGreen = 0x00;
						byte rightBlue = 0x00;
						byte bottomBlue = 0x00;

						bool interrupted = false;

						for (int y = area.Top; y < area.Bottom; y++)
						{
							for (int x = area.Left; x < area.Right; x++)
							{
								// Mask coordinates are relative to the area's top-left corner.
								if (mask != null)
								{
									this.pixels.ReadPixelIndex(x - area.Left, y - area.Top, ref maskInfo);
									selected = maskInfo.PaletteIndex;
								}

								// Unselected pixels are skipped before any source read, since the
								// clone already holds their original value.
								if (selected == 0x00)
								{
									continue;
								}

								this.pixels.ReadPixelIndex(x, y, ref sourceInfo);

								// Every neighbour starts as the centre colour, so a neighbour
								// whose read returns false contributes the centre value instead.
								// The centre is copied out first because each neighbour read
								// overwrites sourceInfo.
								centerRed = sourceInfo.byRed;
								bottomRed = sourceInfo.byRed;
								topRed = sourceInfo.byRed;
								leftRed = sourceInfo.byRed;
								rightRed = sourceInfo.byRed;
								centerGreen = sourceInfo.GreenValue;
								rightGreen = sourceInfo.GreenValue;
								topGreen = sourceInfo.GreenValue;
								leftGreen = sourceInfo.GreenValue;
								bottomGreen = sourceInfo.GreenValue;
								centerBlue = sourceInfo.BlueValue;
								rightBlue = sourceInfo.BlueValue;
								topBlue = sourceInfo.BlueValue;
								leftBlue = sourceInfo.BlueValue;
								bottomBlue = sourceInfo.BlueValue;

								if (this.pixels.ReadPixelIndex(x - 0x01, y, ref sourceInfo))
								{
									leftRed = sourceInfo.byRed;
									leftGreen = sourceInfo.GreenValue;
									leftBlue = sourceInfo.BlueValue;
								}

								if (this.pixels.ReadPixelIndex(x, y - 0x01, ref sourceInfo))
								{
									topRed = sourceInfo.byRed;
									topGreen = sourceInfo.GreenValue;
									topBlue = sourceInfo.BlueValue;
								}

								if (this.pixels.ReadPixelIndex(x + 0x01, y, ref sourceInfo))
								{
									rightRed = sourceInfo.byRed;
									rightGreen = sourceInfo.GreenValue;
									rightBlue = sourceInfo.BlueValue;
								}

								if (this.pixels.ReadPixelIndex(x, y + 0x01, ref sourceInfo))
								{
									bottomRed = sourceInfo.byRed;
									bottomGreen = sourceInfo.GreenValue;
									bottomBlue = sourceInfo.BlueValue;
								}

								// Addition binds tighter than >>, so this is ((L+T)/2 +
								// (R+B)/2)/2, truncating at each step; the result stays within
								// 0..255.
								averageRed = (byte) (((leftRed + topRed >> 0x01) + (rightRed + bottomRed >> 0x01) >> 0x01));
								averageGreen = (byte) (((leftGreen + topGreen >> 0x01) + (rightGreen + bottomGreen >> 0x01) >> 0x01));
								averageBlue = (byte) (((leftBlue + topBlue >> 0x01) + (rightBlue + bottomBlue >> 0x01) >> 0x01));

								// Blends centre and neighbour mean equally. Example: centre 100,
								// left 40, top 60, right 80, bottom 120 gives (50+100)>>1 = 75,
								// then (100+75)>>1 = 87.
								resultInfo.byRed = (byte) (centerRed + averageRed >> 0x01);
								resultInfo.GreenValue = (byte) (centerGreen + averageGreen >> 0x01);
								resultInfo.BlueValue = (byte) (centerBlue + averageBlue >> 0x01);

								this.pixels.WritePixel(x, y, ref resultInfo);
							}

							// A false return from progress reporting stops the loop and records
							// the interruption, so Smooth then returns false.
							if (!this.effect.ReportProgress(y - area.Top, area.Height - 0x01, 0x00, 0x64))
							{
								this.effect.errorStatus = Error.ERR_OP_INTERRUPTED;
								interrupted = true;
								break;
							}
						}

						success = !interrupted;
					}
				}
			}

			// Locks are released on every path; the mask from CreateSelectionMask is unlocked and
			// disposed here.
			this.pixels.UnlockBitmapData(result, ref resultInfo);
			this.pixels.UnlockBitmapData(source, ref sourceInfo);
			if (mask != null)
			{
				this.pixels.UnlockBitmapData(mask, ref maskInfo);
				mask.Dispose();
			}

			if (!success && this.effect.destinationImage != null)
			{
				this.effect.destinationImage.Dispose();
				this.effect.destinationImage = null;
			}

			return (success);
		}

		/// <summary>
		/// Lock mode bit flags, each a distinct bit, so the sums below equal bitwise ORs:
		/// LockPixels is 0x07, LockData 0x78 and LockAll 0x7F.
		/// </summary>
		private const byte LockReadPixels = 0x01;
		private const byte LockWritePixels = 0x02;
		private const byte LockReadAlpha = 0x04;
		private const byte LockReadData = 0x08;
		private const byte LockWriteData = 0x10;
		private const byte LockReadPalette = 0x20;
		private const byte LockWritePalette = 0x40;

		private const byte LockPixels = LockReadPixels + LockWritePixels + LockReadAlpha;
		private const byte LockData = LockReadData + LockWriteData + LockReadPalette + LockWritePalette;
		private const byte LockAll = LockReadPixels + LockWritePixels + LockReadAlpha + LockReadData + LockWriteData + LockReadPalette + LockWritePalette;

		private const byte MinLevel = 0x00;
		private const byte MaxLevel = 0xFF;
	}
}
