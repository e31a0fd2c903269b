/*
 * Blurs the selected part of the source image by setting each pixel to the mean of a
 * (2·radius+1)-square window, clipped to the selection rectangle, and stores the result as the
 * effect's destination image. The source is locked for reading, an optional selection mask decides
 * which pixels are written, and the destination starts as a clone so unwritten pixels keep their
 * source colour. Source rows are cached in a rolling buffer of 2·radius+1 rows, and a running sum
 * slides across each row so each output pixel costs one column removed and one added per window
 * row.
 */
using System.Drawing;
using System.Runtime;
using Gartavan.ImageKit;

namespace ImageEffects
{
	internal class BoxBlurFilter
	{
		private Effect effect;
		private BitmapPixelAccessor pixels;
		private AreaSelector selector;

		internal BoxBlurFilter(Effect e)
		{
			this.effect = e;
			this.pixels = new BitmapPixelAccessor(this.effect);
			this.selector = new AreaSelector(this.effect);
		}

		/// <summary>
		/// Returns true only when every row of the area was processed; a lock or mask failure, or a
		/// progress callback returning false, disposes and clears the destination image.
		/// </summary>
		internal bool BoxBlur(int radius)
		{
			Bitmap source = null;
			Bitmap result = null;
			Bitmap mask = null;
			BMPINFO sourceInfo = new BMPINFO();
			BMPINFO resultInfo = new BMPINFO();
			BMPINFO maskInfo = new BMPINFO();
			Rectangle area = new Rectangle();

			bool success = false;

			byte[,] reds, greens, blues;
			// Stays 1 when there is no mask, so every pixel in the area is written.
			byte selected = 1;

			if (this.pixels.LockBitmapData(source = (Bitmap) this.effect.sourceImage, ref sourceInfo, LockData) && this.selector.CreateSelectionMask(ref mask, ref area))
			{
				// A null mask means no selection shape, so only a non-null mask has to be locked
				// for pixel reads.
				if (mask == null || this.pixels.LockBitmapData(mask, ref maskInfo, LockReadPixels))
				{
					// Cloning first means pixels outside the area, or with a zero mask entry, keep
					// their source value in the output.
					this.effect.destinationImage = (Image) this.effect.sourceImage.Clone();
					if (this.pixels.LockBitmapData(result = (Bitmap) this.effect.destinationImage, ref resultInfo, LockData))
					{
						int column, coordinate, ringRow, sumRed, sumGreen, row, sumBlue, count;
						int width = area.Width;
						// Window height and ring buffer row count: radius 2 gives 5 rows, and
						// source row r always lives in slot r % 5.
						int ringSize = radius * 0x02 + 0x01;

						reds = new byte[ringSize, width];
						greens = new byte[ringSize, width];
						blues = new byte[ringSize, width];

						bool interrupted = false;

						// Preloads the first radius rows so that, once the main loop adds row
						// Top+radius, the buffer holds every row the first output row's window can
						// reach.
						for (coordinate = area.Top; coordinate < area.Top + radius; coordinate++)
						{
							column = 0x00;
							ringRow = coordinate % ringSize;

							for (; column < width; column++)
							{
								this.pixels.ReadPixelIndex(area.Left + column, coordinate, ref sourceInfo);

								reds[ringRow, column] = sourceInfo.byRed;
								greens[ringRow, column] = sourceInfo.GreenValue;
								blues[ringRow, column] = sourceInfo.BlueValue;
							}
						}

						for (row = area.Top; row < area.Bottom; row++)
						{
							column = 0x00;
							// Loads the row the window's bottom edge needs; its slot held
							// row-radius-1, which no window from this row on reaches. Rows at or
							// past area.Bottom land in slots too, but the clamped windowBottom
							// keeps them out of every sum.
							ringRow = (row + radius) % ringSize;

							for (; column < width; column++)
							{
								this.pixels.ReadPixelIndex(area.Left + column, row + radius, ref sourceInfo);

								reds[ringRow, column] = sourceInfo.byRed;
								greens[ringRow, column] = sourceInfo.GreenValue;
								blues[ringRow, column] = sourceInfo.BlueValue;
							}

							// The starting window spans buffer columns 0..radius-1, one short on
							// the right, because the column loop adds column coordinate+radius
							// before using the sum.
							int bufferColumn, windowRow, windowLeft = area.Left - radius - 0x01;
							int windowTop, windowBottom, windowRight = area.Left + radius - 0x01;
							windowTop = row - radius;
							windowBottom = row + radius;

							if (windowLeft < area.Left)
							{
								windowLeft = area.Left;
							}
							if (windowRight > area.Right - 0x01)
							{
								windowRight = area.Right - 0x01;
							}
							if (windowTop < area.Top)
							{
								windowTop = area.Top;
							}
							if (windowBottom > area.Bottom - 0x01)
							{
								windowBottom = area.Bottom - 0x01;
							}

							// Builds the first column's sum from scratch; with radius 1 and area
							// top-left at 0,0 this adds rows 0..1 of column 0 only.
							windowRow = windowTop;
							sumBlue = sumGreen = sumRed = 0x00;

							for (; windowRow <= windowBottom; windowRow++)
							{
								bufferColumn = windowLeft - area.Left;
								ringRow = windowRow % ringSize;

								for (; bufferColumn <= windowRight - area.Left; bufferColumn++)
								{
									sumRed += reds[ringRow, bufferColumn];
									sumGreen += greens[ringRow, bufferColumn];
									sumBlue += blues[ringRow, bufferColumn];
								}
							}

							// Slides the window one column right per pixel: the column leaving on
							// the left is subtracted and the new right column added, each only
							// when it lies inside the area, for every row of the vertically
							// clamped window.
							for (coordinate = area.Left; coordinate < area.Right; coordinate++)
							{
								windowLeft = coordinate - radius;
								windowRight = coordinate + radius;
								windowRow = windowTop;

								for (; windowRow <= windowBottom; windowRow++)
								{
									ringRow = windowRow % ringSize;

									if (windowLeft > area.Left)
									{
										sumRed -= reds[ringRow, windowLeft - area.Left - 0x01];
										sumGreen -= greens[ringRow, windowLeft - area.Left - 0x01];
										sumBlue -= blues[ringRow, windowLeft - area.Left - 0x01];
									}
									if (windowRight <= area.Right - 0x01)
									{
										sumRed += reds[ringRow, windowRight - area.Left];
										sumGreen += greens[ringRow, windowRight - area.Left];
										sumBlue += blues[ringRow, windowRight - area.Left];
									}
								}

								// Clamping comes after the add/remove step so the unclamped edges
								// decide which columns move, while the clamped edges give the
								// pixel count. Example: radius 1 at the area's top-left corner
								// gives 2 columns × 2 rows, so count is 4.
								if (windowLeft < area.Left)
								{
									windowLeft = area.Left;
								}
								if (windowRight > area.Right - 0x01)
								{
									windowRight = area.Right - 0x01;
								}

								count = (windowRight - windowLeft + 0x01) * (windowBottom - windowTop + 0x01);

								resultInfo.byRed = (byte) (sumRed / count);
								resultInfo.GreenValue = (byte) (sumGreen / count);
								resultInfo.BlueValue = (byte) (sumBlue / count);

								// The mask is indexed relative to the area, and it is checked only
								// after the sums are updated, because the running sums must
								// advance across every column whether or not that pixel is
								// written.
								if (mask != null)
								{
									this.pixels.ReadPixelIndex(coordinate - area.Left, row - area.Top, ref maskInfo);
									selected = maskInfo.PaletteIndex;
								}
								if (selected != 0x00)
								{
									this.pixels.WritePixel(coordinate, row, ref resultInfo);
								}
							}

							// Reports rows done out of Height-1 on a 0..100 scale; a false return
							// stops the loop and marks the operation interrupted.
							if (!this.effect.ReportProgress(row - area.Top, area.Height - 0x01, 0x00, 0x64))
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

			// Unlocking runs on every path, including after an early failure; the mask that
			// CreateSelectionMask filled in is also unlocked and disposed here.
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
