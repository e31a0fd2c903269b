/*
 * Rearranges each block of the selected area so that both halves of a block, across and down, show
 * the block's pixels taken at every second position, reading from the source and writing into a
 * clone held in destinationImage. Locking, mask sampling, per-row progress and the FuzzExit
 * cleanup follow the same order as the other filters, and only a finished pass keeps
 * destinationImage.
 */
using System.Drawing;
using System.Drawing.Imaging;
using Gartavan.ImageKit;

namespace ImageEffects
{
	/// <summary>
	///  Resamples the selected area block by block.
	/// </summary>
	internal class ResampleFilter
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

		internal ResampleFilter(Effect owner)
		{
			this.effect = owner;
			this.accessor = new BitmapPixelAccessor(this.effect);
			this.selector = new AreaSelector(this.effect);
		}

		//  Resample the image in blocks
		internal bool ApplyResample(int blockWidth, int blockHeight)
		{
			Bitmap bmBmp = null;			
			Bitmap bmMywBmp = null;			
			Bitmap bmDynWin = null;			
			BMPINFO MyBInf = new BMPINFO();	
			BMPINFO DynBInf = new BMPINFO();	
			BMPINFO WinBInf = new BMPINFO();	
			Rectangle DyWinLR = new Rectangle();				

			bool bComplete = false;
			byte memAlpha = 1;

			//	 Fill up the required objects
			if (accessor.LockBitmapData(bmBmp = (Bitmap)(this.effect.sourceImage), ref MyBInf, HighFlags))
			{
				if (selector.CreateSelectionMask(ref bmDynWin, ref DyWinLR))
				{
					//	 Use this to clone the image
					if (bmDynWin == null || accessor.LockBitmapData(bmDynWin, ref WinBInf, Flag1))
					{
						this.effect.destinationImage = (Image)this.effect.sourceImage.Clone();

						if (accessor.LockBitmapData(bmMywBmp = (Bitmap)(this.effect.destinationImage), ref DynBInf, HighFlags))
						{
							int i, j, dx, dy, blockLeft, blockTop;
							// Trace for blockWidth 4 from Left L: columns L to L+3 read L, L+2, L,
							// L+2, and the next block starts at L+4.
							int halfWidth = blockWidth / 2;
							int halfHeight = blockHeight / 2;
							int colOffset, rowOffset;

							// For an odd size the remainder lengthens the second half by one step,
							// so each block still spans its full width.
							int dXoff = blockWidth % 2;
							int dYoff = blockHeight % 2;

							rowOffset = 0;
							for (j = blockTop = DyWinLR.Top; j < DyWinLR.Bottom; j++)
							{
								dy = blockTop + rowOffset * 2;

								// Reads are clamped only at the image's far edges.
								if (dy > MyBInf.cyPixMax)
									dy = MyBInf.cyPixMax;

								colOffset = 0;
								for (i = blockLeft = DyWinLR.Left; i < DyWinLR.Right; i++)
								{
									// The read position steps by two while the write position
									// blockLeft + colOffset always equals i.
									dx = blockLeft + colOffset * 2;

									if (dx > MyBInf.cxPixMax)
										dx = MyBInf.cxPixMax;

									//	 Retrieve the current color
									if (bmDynWin != null)
									{
										accessor.ReadPixelIndex(i - DyWinLR.Left, j - DyWinLR.Top, ref WinBInf);
										memAlpha = WinBInf.PaletteIndex;
									}

									if (memAlpha != 0)
									{
										accessor.ReadPixelIndex(dx, dy, ref MyBInf);

										//	 Assign the color values
										DynBInf.byRed = MyBInf.byRed;
										DynBInf.GreenValue = MyBInf.GreenValue;
										DynBInf.BlueValue = MyBInf.BlueValue;
										accessor.WritePixel(blockLeft + colOffset, j, ref DynBInf);
									}
								
									//	 Block processing
									if (++colOffset == halfWidth)
									{
										// Once the first half is done, blockLeft moves to the next
										// block and colOffset turns negative, so the second half
										// reads from the start of the block again while writes
										// continue at i; the counter advances whether or not the
										// pixel was masked, keeping the block position in step
										// with i.
										blockLeft += blockWidth;
										colOffset = -halfWidth;
										colOffset -= dXoff;
									}
								}
								// Rows use the same scheme, so a block of height 4 shows source
								// rows 0, 2, 0, 2 of the block.
								if (++rowOffset == halfHeight)
								{
									blockTop += blockHeight;
									rowOffset = -halfHeight;
									rowOffset -= dYoff;
								}

								//	 Cancel the effect
								if (!this.effect.ReportProgress(j - DyWinLR.Top, DyWinLR.Height - 1, 0, 100))
								{
									this.effect.errorStatus = Error.UserBreak;
									goto FuzzExit;
								}
							}
							bComplete = true;
						}
					}
				}
			}

			FuzzExit:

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
