/*
 * Runs an edge-detection convolution over the selected area: a 3×3 kernel chosen by direction is
 * applied to the source around each masked pixel, the sum is divided by a factor derived from
 * depth, offset is added, and the clamped result is written into a clone held in destinationImage.
 * Source, selection mask and clone are locked in that order, and EmbossMatrixExit unlocks them,
 * disposes the mask and, if the pass did not finish, disposes and clears destinationImage. A
 * direction outside 0 to 7 sets Error.Target and returns false.
 */
using System.Drawing;
using System.Drawing.Imaging;
using Gartavan.ImageKit;

namespace ImageEffects
{
	/// <summary>
	///  Applies a directional 3x3 edge kernel to the selected area.
	/// </summary>
	internal class DirectionalEdgeFilter
	{
		private Effect effect;
		private BitmapPixelAccessor accessor;
		private AreaSelector selector;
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

		internal DirectionalEdgeFilter(Effect owner)
		{
			this.effect = owner;
			this.accessor = new BitmapPixelAccessor(this.effect);
			this.selector = new AreaSelector(this.effect);
		}
		//   Directional edge filtering
		internal bool ApplyDirectionalEdge(int direction, int depth, int offset)
		{
			Bitmap bmBmp = null;			
			Bitmap bmMywBmp = null;			
			Bitmap bmDynWin = null;			
			BMPINFO MyBInf = new BMPINFO();	
			BMPINFO DynBInf = new BMPINFO();
			BMPINFO WinBInf = new BMPINFO();	
			Rectangle DyWinLR = new Rectangle();				
			Point[] matrixPoint = new Point[9];

			bool bComplete = false;
			sbyte[,] matrix = new sbyte[3, 3];

			//	 Fill up the required objects
			if (accessor.LockBitmapData(bmBmp = (Bitmap)(this.effect.sourceImage), ref MyBInf, HighFlags))
			{
				if (selector.CreateSelectionMask(ref bmDynWin, ref DyWinLR))
				{
					//	 Clone the image
					if (bmDynWin == null || accessor.LockBitmapData(bmDynWin, ref WinBInf, Flag1))
					{
						this.effect.destinationImage = (Image)this.effect.sourceImage.Clone();

						if (accessor.LockBitmapData(bmMywBmp = (Bitmap)(this.effect.destinationImage), ref DynBInf, HighFlags))
						{
							//	 Compute the matrix
							switch(direction)
							{
								// Case 0 subtracts the left column from the right; each following
								// case turns the kernel by 45 degrees, and cases 4 to 7 are the
								// negatives of 0 to 3. Each kernel's weights sum to zero, so a
								// flat region yields 0 before the offset.
								case 0:
									matrix[0, 0] =-2; matrix[0, 1] = 0; matrix[0, 2] = 2;
									matrix[1, 0] =-2; matrix[1, 1] = 0; matrix[1, 2] = 2;
									matrix[2, 0] =-2; matrix[2, 1] = 0; matrix[2, 2] = 2;
									break;
								case 1:
									matrix[0, 0] =-2; matrix[0, 1] =-1; matrix[0, 2] = 0;
									matrix[1, 0] =-1; matrix[1, 1] = 0; matrix[1, 2] = 1;
									matrix[2, 0] = 0; matrix[2, 1] = 1; matrix[2, 2] = 2;
									break;
								case 2:
									matrix[0, 0] =-2; matrix[0, 1] =-2; matrix[0, 2] =-2;
									matrix[1, 0] = 0; matrix[1, 1] = 0; matrix[1, 2] = 0;
									matrix[2, 0] = 2; matrix[2, 1] = 2; matrix[2, 2] = 2;
									break;
								case 3:
									matrix[0, 0] = 0; matrix[0, 1] =-1; matrix[0, 2] =-2;

									matrix[1, 0] = 1; matrix[1, 1] = 0; matrix[1, 2] =-1;
									matrix[2, 0] = 2; matrix[2, 1] = 1; matrix[2, 2] = 0;
									break;
								case 4:
									matrix[0, 0] = 2; matrix[0, 1] = 0; matrix[0, 2] =-2;
									matrix[1, 0] = 2; matrix[1, 1] = 0; matrix[1, 2] =-2;
									matrix[2, 0] = 2; matrix[2, 1] = 0; matrix[2, 2] =-2;
									break;
								case 5:
									matrix[0, 0] = 2; matrix[0, 1] = 1; matrix[0, 2] = 0;
									matrix[1, 0] = 1; matrix[1, 1] = 0; matrix[1, 2] =-1;
									matrix[2, 0] = 0; matrix[2, 1] =-1; matrix[2, 2] =-2;
									break;
								case 6:
									matrix[0, 0] = 2; matrix[0, 1] = 2; matrix[0, 2] = 2;

									matrix[1, 0] = 0; matrix[1, 1] = 0; matrix[1, 2] = 0;
									matrix[2, 0] =-2; matrix[2, 1] =-2; matrix[2, 2] =-2;
									break;
								case 7:
									matrix[0, 0] = 0; matrix[0, 1] = 1; matrix[0, 2] = 2;
									matrix[1, 0] =-1; matrix[1, 1] = 0; matrix[1, 2] = 1;
									matrix[2, 0] =-2; matrix[2, 1] =-1; matrix[2, 2] = 0;
									break;
								default:
									this.effect.errorStatus = Error.Target;
									goto EmbossMatrixExit;
							}

							//	 Embossed degree adjustment
							depth = (depth > 5) ? 5 : ((depth < 1) ? 1 : depth);
							// Depth is clamped to 1..5 and inverted into the divisor, so depth 5
							// divides by 1, the strongest result, and depth 1 divides by 5.
							depth = 6 - depth;

							// Current matrix
							int i,j,pi = 0;
							// Only nonzero weights are listed, as offsets -1..1 from the center;
							// every kernel here has six, so pi ends at 6 and zero weights cost no
							// reads.
							for (i=0; i<3; i++)
								for (j=0; j<3; j++)
								{
									if(matrix[i,j]!=0)
									{
										matrixPoint[pi].X = j-1;
										matrixPoint[pi].Y = i-1;
										pi++;
									}
								}

							// Starts at 1 so that without a mask every pixel in the rectangle is
							// filtered.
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
										//	 Matrix type computation
										int red = 0, green = 0, blue = 0;

										for (i = 0; i < pi; i++)
										{
											dx = x + matrixPoint[i].X;	//	 X-axis offset
											dy = y + matrixPoint[i].Y;	//	 Y-axis offset

											// Converts the offset back into the kernel column and
											// row to fetch its weight.
											int k = matrixPoint[i].X + 1;
											int kk = matrixPoint[i].Y + 1;

											// Neighbours are clamped to the image, not to the
											// selected area, so border pixels repeat the edge row
											// or column and samples may come from outside the
											// selection.
											dx = (dx < 0) ? 0 : ((dx > MyBInf.cxPixMax) ? (MyBInf.cxPixMax) : dx);
											dy = (dy < 0) ? 0 : ((dy > MyBInf.cyPixMax) ? (MyBInf.cyPixMax) : dy);

											accessor.ReadPixelIndex(dx, dy, ref MyBInf);

											// Example, direction 0 and depth 5: a left column of
											// 100 and a right column of 200 give 3 × (-200) + 3 ×
											// 400 = 600, which after the offset clamps to 255.
											red += MyBInf.byRed * matrix[kk, k];
											green += MyBInf.GreenValue * matrix[kk, k];
											blue += MyBInf.BlueValue * matrix[kk, k];
										}
										
										//	 Average
										red /= depth;
										// Division truncates toward zero before the offset is
										// added, so offset sets the level flat areas take; 128
										// puts them at 128 in every channel.
										red += offset;
										green /= depth;
										green += offset;
										blue /= depth;
										blue += offset;

										// Results are clamped to 0..255 because weighted sums can
										// be negative or exceed a byte.
										DynBInf.byRed = (byte)((red > ChannelMax) ? ChannelMax : ((red < ChannelMin) ? ChannelMin : red));
										DynBInf.GreenValue = (byte)((green > ChannelMax) ? ChannelMax : ((green < ChannelMin) ? ChannelMin : green));
										DynBInf.BlueValue = (byte)((blue > ChannelMax) ? ChannelMax : ((blue < ChannelMin) ? ChannelMin : blue));

										//	 Assign the computed values
										accessor.WritePixel(x, y, ref DynBInf);
									}
								}

								//	 Cancel the effect
								if (!this.effect.ReportProgress(y - DyWinLR.Top, DyWinLR.Height - 1, 0, 100))
								{
									this.effect.errorStatus = Error.UserBreak;
									goto EmbossMatrixExit;
								}
							}
							// Set only after every row finished; it decides whether
							// destinationImage is kept.
							bComplete = true;
						}
					}
				}

			}

			EmbossMatrixExit:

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
