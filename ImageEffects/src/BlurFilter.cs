/*
 * Blurs the selected area by replacing each masked pixel with the average of samples read from the
 * source bitmap, while writes go to a clone held in destinationImage, so blurred pixels never feed
 * later ones. The mode picks the sampling path: mode 0 steps along a line at the given angle, mode
 * 1 sweeps an arc of the given angle around the area's center, and mode 2 steps outward along the
 * ray from the center. Locking happens in a fixed nest of source, selection mask and rectangle,
 * mask, then clone, and every exit ends at SwingExit, which unlocks, disposes the mask and, unless
 * the pass finished, disposes and clears destinationImage. A mode outside 0 to 2 runs no pass and
 * returns the unchanged clone as complete.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using Gartavan.ImageKit;

namespace ImageEffects
{
	/// <summary>
	///   Applies a motion, rotational or zoom blur to the selected area.
	/// </summary>
	internal class BlurFilter
	{
		/// <summary>
		/// Owner whose sourceImage, destinationImage, errorStatus and ReportProgress the filter
		/// reads and sets.
		/// </summary>
		private Effect effect;
		private BitmapPixelAccessor accessor;
		private AreaSelector selector;
		const byte ChannelMax = 255, ChannelMin = 0;
		const double Pi = Math.PI, HalfPi = Math.PI / 2, TwoPi = 2 * Math.PI;

		/// <summary>
		/// Bit masks passed to LockBitmapData; here the source and the clone are locked with
		/// HighFlags and the mask with Flag1.
		/// </summary>
		const byte Flag1 = 1,
			Flag2 = 2,
			Flag4 = 4,
			Flag8 = 8,
			Flag16 = 16,
			Flag32 = 32,
			Flag64 = 64,
			LowFlags = Flag1 | Flag2 | Flag4,
			HighFlags = Flag8 | Flag16 | Flag32 | Flag64,
			AllFlags = LowFlags | HighFlags;

		internal BlurFilter(Effect owner)
		{
			this.effect = owner;
			this.accessor = new BitmapPixelAccessor(this.effect);
			this.selector = new AreaSelector(this.effect);
		}
		//  Fuzz the image
		internal bool ApplyBlur(int mode, int distance, int angle)
		{
			Bitmap bmBmp = null;			
			Bitmap bmMywBmp = null;			
			Bitmap bmDynWin = null;			
			BMPINFO MyBInf = new BMPINFO();	
			BMPINFO DynBInf = new BMPINFO();	
			BMPINFO WinBInf = new BMPINFO();	
			Rectangle DyWinLR = new Rectangle();				

			bool bComplete = false;
			// Stays 1 when there is no mask, so every pixel of the rectangle is processed;
			// otherwise it takes each pixel's mask value.
			byte memAlpha = 1;

			//	 Fill up the required objects
			if (accessor.LockBitmapData(bmBmp = (Bitmap)(this.effect.sourceImage), ref MyBInf, HighFlags))
			{
				// CreateSelectionMask yields the rectangle to process and may leave the mask null,
				// in which case the whole rectangle is treated as selected.
				if (selector.CreateSelectionMask(ref bmDynWin, ref DyWinLR))
				{
					if (bmDynWin == null || accessor.LockBitmapData(bmDynWin, ref WinBInf, Flag1))
					{
						// The clone starts as an exact copy, so pixels outside the mask or
						// rectangle keep their source colors.
						this.effect.destinationImage = (Image)this.effect.sourceImage.Clone();

						if (accessor.LockBitmapData(bmMywBmp = (Bitmap)(this.effect.destinationImage), ref DynBInf, HighFlags))
						{
							//	 Motion along the angle
							if (mode == 0)
							{
								//	 Obtain the sine and cosine used frequently
								double fSin = Math.Sin(angle / 180.0 * Pi);
								// Angle is in degrees; the unit step (fCos, fSin) points along it,
								// so 90 steps straight down in y.
								double fCos = Math.Cos(angle / 180.0 * Pi);
								int x, y, i, k, sampleX, sampleY;

								for (y = DyWinLR.Top; y < DyWinLR.Bottom; y++)
								{
									for (x = DyWinLR.Left; x < DyWinLR.Right; x++)
									{
										if (bmDynWin != null)
										{
											// Mask coordinates are relative to the rectangle's
											// top-left, while image reads use absolute
											// coordinates.
											accessor.ReadPixelIndex(x - DyWinLR.Left, y - DyWinLR.Top, ref WinBInf);
											memAlpha = WinBInf.PaletteIndex;
										}

										if (memAlpha != 0)
										{
											sampleX = x; sampleY = y;	//	 X and Y coordinates
											i = 0;
											k = 0;			//	 Computes the average color
											int red = 0, green = 0, blue = 0;

											// The first read is the pixel itself, and the next
											// position uses the current i, so i = 0 gives (x, y)
											// again and the pixel is counted twice; with distance
											// 3 and angle 0 the reads are (x, y), (x, y), (x + 1,
											// y) and k = 3.
											for (i = 0; i < distance; i++)
											{
												accessor.ReadPixelIndex(sampleX, sampleY, ref MyBInf);
												red += MyBInf.byRed;
												green += MyBInf.GreenValue;
												blue += MyBInf.BlueValue;
												k++;

												sampleX = (int)(i * fCos + x);
												sampleY = (int)(i * fSin + y);

												// A step leaving the rectangle ends the run before
												// it is read, so samples never come from outside the
												// area.
												if (sampleX < DyWinLR.Left || sampleX >= DyWinLR.Right
													|| sampleY < DyWinLR.Top || sampleY >= DyWinLR.Bottom)
													break;
											}
											// k is 0 only when distance is below 1; the pixel's
											// own color is then kept.
											if (k < 1)
											{
												accessor.ReadPixelIndex(x, y, ref MyBInf);
												red = MyBInf.byRed;
												green = MyBInf.GreenValue;
												blue = MyBInf.BlueValue;
											}
											else
											{
												// Integer division truncates, and a mean of byte
												// channels stays within 0 to 255, so no clamp is
												// needed.
												red /= k;
												green /= k;
												blue /= k;
											}

											//	 Assign the computed color
											DynBInf.byRed = (byte)red;
											DynBInf.GreenValue = (byte)green;
											DynBInf.BlueValue = (byte)blue;
											accessor.WritePixel(x, y, ref DynBInf);
										}
									}

									//	 Cancel the effect
									if (!this.effect.ReportProgress(y - DyWinLR.Top, DyWinLR.Height - 1, 0, 100))
									{
										// A false return from ReportProgress, checked after each
										// row, cancels the pass: errorStatus becomes UserBreak and
										// the partial clone is discarded at SwingExit.
										this.effect.errorStatus = Error.UserBreak;
										goto SwingExit;
									}
								}
							}

							//  Eddy rotation
							if (mode == 1)
							{
								// Center is the middle pixel rounded down: Left 0 and Right 10
								// give (0 + 9) / 2 = 4.
								int centerX = (DyWinLR.Left + DyWinLR.Right - 1) / 2;
								int centerY = (DyWinLR.Top + DyWinLR.Bottom - 1) / 2;

								int w = DyWinLR.Right - centerX;
								int h = DyWinLR.Bottom - centerY;

								// w and h become the larger distance from the center to either
								// edge, so hypLen is the radius to the farthest corner; with the
								// center at 4 in a 10-wide area, w is max(6, 4) = 6.
								if (w < centerX - DyWinLR.Left)
									w = centerX - DyWinLR.Left;
								
								if (h < centerY - DyWinLR.Top)
									h = centerY - DyWinLR.Top;

								double hypLen = Math.Sqrt(w * w + h * h);

								int memPointCount;

								// Sample count grows with the sweep and with the square root of
								// that radius: for 10 degrees and hypLen 100, 4 × 0.1745 × 10 + 2
								// = 8.98 truncates to 8. A count of 1 is rejected because the step
								// below divides by memPointCount - 1.
								if ((memPointCount = (int)(4 * (angle / 180.0 * Pi) * Math.Sqrt(hypLen) + 2)) == 1)
								{
									this.effect.errorStatus = Error.Target;
									goto SwingExit;
								}

								// With 8 points over 10 degrees the step is about 0.0249 radians.
								double angStep = (angle / 180.0 * Pi) / (memPointCount - 1);

								//	 Set the step
								int skipPoint = 1;

								//	 Array of pixel points
								double[] sinArr = new double[memPointCount];
								double[] cosArr = new double[memPointCount];
								int i;

								// Sine and cosine tables are built once per call and shared by
								// every pixel.
								for (i = 0; i < memPointCount; i++)
								{
									// The start is shifted back by half the sweep so samples lie
									// on both sides of the pixel.
									sinArr[i] = Math.Sin(angStep * i - (angStep * (memPointCount - 1) / 2.0));
									cosArr[i] = Math.Cos(angStep * i - (angStep * (memPointCount - 1) / 2.0));
								}

								int x, y, offsetX, offsetY, sampleX, sampleY;
								double curDist;

								for (y = DyWinLR.Top; y < DyWinLR.Bottom; y++)
								{
									for (x = DyWinLR.Left; x < DyWinLR.Right; x++)
									{
										if (bmDynWin != null)
										{
											accessor.ReadPixelIndex(x - DyWinLR.Left, y - DyWinLR.Top, ref WinBInf);
											memAlpha = WinBInf.PaletteIndex;
										}

										if (memAlpha != 0)
										{
											// Distance from current point to the center point
											offsetX = x - centerX;
											offsetY = y - centerY;
											curDist = Math.Sqrt(offsetX * offsetX + offsetY * offsetY);

											// At the exact center skipPoint is not recomputed and
											// keeps the previous pixel's value, but there every
											// sample lands on the center itself.
											if (curDist != 0)
											{
												// Pixels nearer the center, whose arcs are shorter,
												// skip more table entries: hypLen 100 and curDist 25
												// give skipPoint 4, so with 8 points only entries 0
												// and 4 are read. The stride stays between 1 and
												// memPointCount - 1, so entry 0 is always read.
												skipPoint = (int)(hypLen / curDist);
												if (skipPoint == 0)
													skipPoint = 1;
												else if (skipPoint > memPointCount - 1)
													skipPoint = memPointCount - 1;
											}

											//	 Compute the average color
											i = 0;
											int red = 0, green = 0, blue = 0, k = 0;

											while (i < memPointCount)
											{
												// Rotates the pixel's offset about the center by
												// each table angle and truncates to a pixel
												// position.
												sampleX = (int)(centerX + offsetX * cosArr[i] - offsetY * sinArr[i]);
												sampleY = (int)(centerY + offsetX * sinArr[i] + offsetY * cosArr[i]);

												// Only add pixels inside the area
												if (sampleX >= DyWinLR.Left && sampleX < DyWinLR.Right
													&& sampleY >= DyWinLR.Top && sampleY < DyWinLR.Bottom)
												{
													accessor.ReadPixelIndex(sampleX, sampleY, ref MyBInf);
													red += MyBInf.byRed;
													green += MyBInf.GreenValue;
													blue += MyBInf.BlueValue;
													k++;
												}
												i += skipPoint;
											}
											if (k < 1)
											{
												accessor.ReadPixelIndex(x, y, ref MyBInf);
												red = MyBInf.byRed;
												green = MyBInf.GreenValue;
												blue = MyBInf.BlueValue;
											}
											else
											{
												red /= k;
												green /= k;
												blue /= k;
											}

											//	 Assign the computed color
											DynBInf.byRed = (byte)red;
											DynBInf.GreenValue = (byte)green;
											DynBInf.BlueValue = (byte)blue;
											accessor.WritePixel(x, y, ref DynBInf);
										}
									}
									//	 Cancel the effect
									if (!this.effect.ReportProgress(y - DyWinLR.Top, DyWinLR.Height - 1, 0, 100))
									{
										this.effect.errorStatus = Error.UserBreak;
										goto SwingExit;
									}
								}
							}

							//  Scaling
							if (mode == 2)
							{
								int centerX = (DyWinLR.Left + DyWinLR.Right - 1) / 2;
								int centerY = (DyWinLR.Top + DyWinLR.Bottom - 1) / 2;
								// Each step scales the offset from the center by a further 2
								// percent: a pixel 50 to the right samples at offsets 50, 51, 52
								// and so on.
								double Amt = 0.02;

								int x, y, i, sampleX, sampleY;

								for (y = DyWinLR.Top; y < DyWinLR.Bottom; y++)
								{
									for (x = DyWinLR.Left; x < DyWinLR.Right; x++)
									{
										if (bmDynWin != null)
										{
											accessor.ReadPixelIndex(x - DyWinLR.Left, y - DyWinLR.Top, ref WinBInf);
											memAlpha = WinBInf.PaletteIndex;
										}

										if (memAlpha != 0)
										{
											//	 Compute the average color
											i = 0;
											int red = 0, green = 0, blue = 0, k = 0;

											// Step 0 lands on the pixel itself, so k is at least 1
											// whenever distance is 1 or more.
											for (i = 0; i < distance; i++)
											{
												// Zoom out
												sampleX = (int)(centerX + (x - centerX) * (1 + Amt * i));
												sampleY = (int)(centerY + (y - centerY) * (1 + Amt * i));

												// Exits when an outlier is encountered
												if (sampleX < DyWinLR.Left || sampleX >= DyWinLR.Right
													|| sampleY < DyWinLR.Top || sampleY >= DyWinLR.Bottom)
													break;

												// Retrieve the new point
												accessor.ReadPixelIndex(sampleX, sampleY, ref MyBInf);
												red += MyBInf.byRed;
												green += MyBInf.GreenValue;
												blue += MyBInf.BlueValue;
												k++;
											}
											if (k < 1)
											{
												accessor.ReadPixelIndex(x, y, ref MyBInf);
												red = MyBInf.byRed;
												green = MyBInf.GreenValue;
												blue = MyBInf.BlueValue;
											}
											else
											{
												red /= k;
												green /= k;
												blue /= k;
											}

											//	 Assign the computed color
											DynBInf.byRed = (byte)red;
											DynBInf.GreenValue = (byte)green;
											DynBInf.BlueValue = (byte)blue;
											accessor.WritePixel(x, y, ref DynBInf);
										}
									}
									//	 Cancel the effect
									if (!this.effect.ReportProgress(y - DyWinLR.Top, DyWinLR.Height - 1, 0, 100))
									{
										this.effect.errorStatus = Error.UserBreak;
										goto SwingExit;
									}
								}
							}
							// Reached only when no mode pass was cancelled; this flag alone
							// decides whether destinationImage survives.
							bComplete = true;
						}
					}
				}
			}

			SwingExit:

			accessor.UnlockBitmapData(bmMywBmp, ref DynBInf);
			accessor.UnlockBitmapData(bmBmp, ref MyBInf);

			if (bmDynWin != null)
			{
				accessor.UnlockBitmapData(bmDynWin, ref WinBInf);
				bmDynWin.Dispose();
			}

			// On failure or cancellation destinationImage is disposed and set to null.
			if (!bComplete && this.effect.destinationImage != null)
			{
				this.effect.destinationImage.Dispose();
				this.effect.destinationImage = null;
			}

			return bComplete;
		}
	}
}
