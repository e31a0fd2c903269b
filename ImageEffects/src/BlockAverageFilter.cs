using System.Drawing;
using System.Drawing.Imaging;
using Gartavan.ImageKit;

namespace ImageEffects
{
	/// <summary> 
	///  Replaces each block of the selected area with its average color.
	/// </summary>
	internal class BlockAverageFilter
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
 
		internal BlockAverageFilter(Effect owner)
		{
			this.effect = owner;
			this.accessor = new BitmapPixelAccessor(this.effect);
			this.selector = new AreaSelector(this.effect);
		}

		//	 Mosaic the image
		internal bool ApplyBlockAverage(int blockWidth, int blockHeight)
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

			// The filter is refused when a side is below 1 or both sides are below 2; a 1xN block
			// still averages along one axis.
			if ((blockWidth < 2 && blockHeight < 2) || blockWidth < 1 || blockHeight < 1)
			{
				this.effect.errorStatus = Error.Target;
				goto MosaicExit;
			}

			//	 Fill up the required objects
			if (accessor.LockBitmapData(bmBmp = (Bitmap)(this.effect.sourceImage), ref MyBInf, AllFlags))
			{
				if (selector.CreateSelectionMask(ref bmDynWin, ref DyWinLR))
				{

					//	 Use this to clone the image
					if (bmDynWin == null || accessor.LockBitmapData(bmDynWin, ref WinBInf, Flag1))
					{
						this.effect.destinationImage = (Image)this.effect.sourceImage.Clone();

						if (accessor.LockBitmapData(bmMywBmp = (Bitmap)(this.effect.destinationImage), ref DynBInf, AllFlags))
						{
							int x, y, i, j, npixels, width, height;

							for (y = DyWinLR.Top; y < DyWinLR.Bottom; y += blockHeight)
							{
								for (x = DyWinLR.Left; x < DyWinLR.Right; x += blockWidth)
								{
									//	 Specify the length of each processing chunk
									width = ((x + blockWidth) > MyBInf.PixelWidth) ? MyBInf.PixelWidth - x : blockWidth;
									height = ((y + blockHeight) > MyBInf.PixelHeight) ? MyBInf.PixelHeight - y : blockHeight;
					
									int red = 0, green = 0, blue = 0;

									for (i = 0; i < height; i++)
									{
										 //	 Every pixel in a block must be processed
										for (j = 0; j < width; j++)
										{
											accessor.ReadPixelIndex((x + j), (y + i), ref MyBInf);
											red += MyBInf.byRed;
											green += MyBInf.GreenValue;
											blue += MyBInf.BlueValue;
										}
									}

									//	 Add to the total pixel count
									npixels = width * height;
					
									// An average of bytes cannot exceed 255, so no clamping is
									// needed.
									DynBInf.byRed = (byte)(red / npixels);
									DynBInf.GreenValue = (byte)(green / npixels);
									DynBInf.BlueValue = (byte)(blue / npixels);
					
									//	 Set color
									for (i = 0; i < height; i++)
									{
										for (j = 0; j < width; j++)
										{
											if (bmDynWin != null)
											{
												// The mask is sampled at each pixel, so only
												// selected pixels of a block are written.
												accessor.ReadPixelIndex(x + j - DyWinLR.Left, y + i - DyWinLR.Top, ref WinBInf);
												memAlpha = WinBInf.PaletteIndex;
											}

											if (memAlpha != 0)
											{
												accessor.WritePixel(x + j, y + i, ref DynBInf);
											}
										}
									}
								}

                                //	 Cancel the effect
								if (!this.effect.ReportProgress(y - DyWinLR.Top, DyWinLR.Height - blockHeight - 1, 0, 100))
								{
									this.effect.errorStatus = Error.UserBreak;
									goto MosaicExit;
								}
							}
							bComplete = true;

						}
					}
				}
			}

			MosaicExit:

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
