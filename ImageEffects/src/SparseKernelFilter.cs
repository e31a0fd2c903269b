/*
 * Applies a caller-supplied 9×9 convolution kernel to the selected area: for each masked pixel,
 * the source neighbours under nonzero weights are summed per enabled channel, divided by divisor,
 * shifted by offset, clamped and written into a clone held in destinationImage. Locking, mask
 * sampling, per-row progress and the AvgMatrixExit cleanup follow the same order as the other
 * filters. A matrix whose element count is not 81 sets Error.Target and fails.
 */
using System.Drawing;
using System.Drawing.Imaging;
using Gartavan.ImageKit;

namespace ImageEffects
{
	/// <summary>
	///  This class is used to perform effect
	/// </summary>
	internal class SparseKernelFilter
	{
		const byte ChannelMax = 255, ChannelMin = 0;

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

		private Effect effect;
		private BitmapPixelAccessor accessor;
		private AreaSelector selector;

		internal SparseKernelFilter(Effect owner)
		{
			this.effect = owner;
			this.accessor = new BitmapPixelAccessor(this.effect);
			this.selector = new AreaSelector(this.effect);
		}
		//   Custom 9x9 convolution filtering
		internal bool ApplySparseKernel(int[,] matrix, int divisor, int offset, bool applyRed, bool applyGreen, bool applyBlue)
		{
			Bitmap bmBmp = null;			
			Bitmap bmMywBmp = null;			
			Bitmap bmDynWin = null;			
			BMPINFO MyBInf = new BMPINFO();	
			BMPINFO DynBInf = new BMPINFO();
			BMPINFO WinBInf = new BMPINFO();	
			Rectangle DyWinLR = new Rectangle();				
			// Holds up to 81 neighbour offsets, one per nonzero kernel entry.
			Point[] matrixPoint = new Point[81];
			bool bComplete = false;

			//	 Fill up the required objects
			if (accessor.LockBitmapData(bmBmp = (Bitmap)(this.effect.sourceImage), ref MyBInf, HighFlags))
			{
				if (selector.CreateSelectionMask(ref bmDynWin, ref DyWinLR))
				{
					//	 Clone the image
					if (bmDynWin == null || accessor.LockBitmapData(bmDynWin, ref WinBInf, Flag1))
					{
						//	 Clone
						this.effect.destinationImage = (Image)this.effect.sourceImage.Clone();

						if (accessor.LockBitmapData(bmMywBmp = (Bitmap)(this.effect.destinationImage), ref DynBInf, HighFlags))
						{
							// The check runs after the clone exists, so the rejection path still
							// disposes it at AvgMatrixExit.
							if (matrix.Length != 81)
							{
								this.effect.errorStatus = Error.Target;
								goto AvgMatrixExit;
							}

							// Current matrix
							int i,j,pi = 0;

							for (i=0; i<9; i++)
							{
								for (j=0; j<9; j++)
								{
									if(matrix[i,j]!=0)
									{
										// Offsets run -4..4 around the center entry [4, 4]; only
										// nonzero weights are kept, so a sparse kernel costs fewer
										// reads per pixel.
										matrixPoint[pi].X = j-4;
										matrixPoint[pi].Y = i-4;
										pi++;
									}
								}
							}

							byte memAlpheMore = 1;
							int x,y,dx,dy;

							for (y = DyWinLR.Top; y < DyWinLR.Bottom; y++)
							{
								for (x = DyWinLR.Left; x < DyWinLR.Right; x++)
								{
									if (bmDynWin != null)
									{
										accessor.ReadPixelIndex(x - DyWinLR.Left, y - DyWinLR.Top, ref WinBInf);
										memAlpheMore = WinBInf.PaletteIndex;
									}

									if (memAlpheMore != 0)
									{
										// Channels left out keep the pixel's own value.
										accessor.ReadPixelIndex(x, y, ref DynBInf);
										//	 Matrix type computation
										int red = 0, green = 0, blue = 0;

										for (i = 0; i < pi; i++)
										{
											dx = x + matrixPoint[i].X;	//	 X-axis displacement
											dy = y + matrixPoint[i].Y;	//	 Y-axis displacement

                                            // Recovers column j and row kk of the weight; j is
                                            // reused here as the column index.
                                            j = matrixPoint[i].X + 4;
                                            int kk = matrixPoint[i].Y + 4;

											// Neighbours are clamped to the image bounds, so near
											// the border the edge pixels are repeated.
											dx = (dx < 0) ? 0 : ((dx > MyBInf.cxPixMax) ? (MyBInf.cxPixMax) : dx);
											dy = (dy < 0) ? 0 : ((dy > MyBInf.cyPixMax) ? (MyBInf.cyPixMax) : dy);

											accessor.ReadPixelIndex(dx, dy, ref MyBInf);

											// Disabled channels accumulate nothing and are skipped
											// below.
											if (applyRed)
												red += (MyBInf.byRed * matrix[kk, j]);
											if (applyGreen)
												green += (MyBInf.GreenValue * matrix[kk, j]);
											if (applyBlue)
												blue += (MyBInf.BlueValue * matrix[kk, j]);
										}

										//	 Average
										if (applyRed)
										{
											// Example: a 3×3 block of ones around the center with
											// divisor 9 and offset 0 gives the mean of the nine
											// neighbours; integer division truncates toward zero.
											red /= divisor;
											red += offset;

											// Clamping keeps negative weights or large sums within
											// a byte.
											DynBInf.byRed = (byte)((red > ChannelMax) ? ChannelMax : ((red < ChannelMin) ? ChannelMin : red));
										}

										if (applyGreen)
										{
											green /= divisor;
											green += offset;

											DynBInf.GreenValue = (byte)((green > ChannelMax) ? ChannelMax : ((green < ChannelMin) ? ChannelMin : green));
										}
										if (applyBlue)
										{
											blue /= divisor;
											blue += offset;

											DynBInf.BlueValue = (byte)((blue > ChannelMax) ? ChannelMax : ((blue < ChannelMin) ? ChannelMin : blue));
										}

										//	 Assign the computed values
										accessor.WritePixel(x, y, ref DynBInf);
									}
								}

								//	 Cancel the effect
								if (!this.effect.ReportProgress(y - DyWinLR.Top, DyWinLR.Height - 1, 0, 100))
								{
									this.effect.errorStatus = Error.UserBreak;
									goto AvgMatrixExit;
								}
							}
							// Set only when every row finished; otherwise the clone is discarded.
							bComplete = true;
						}
					}
				}
			}

			AvgMatrixExit:

			accessor.UnlockBitmapData(bmMywBmp, ref DynBInf);
			accessor.UnlockBitmapData(bmBmp, ref MyBInf);

			if (bmDynWin != null)
			{
				accessor.UnlockBitmapData(bmDynWin, ref WinBInf);
				bmDynWin.Dispose();
			}

			if (!bComplete && this.effect.destinationImage != null)
			{
				this.effect.destinationImage.Dispose();
				this.effect.destinationImage = null;
			}

			return bComplete;
		}
	}
}
