using System.Drawing;
using System.Drawing.Imaging;
using Gartavan.ImageKit;

namespace ImageEffects
{
	/// <summary>
	///  The common run of the neighbourhood filters (oil paint, outline, noise removal, emboss):
	///  lock the source, build the selection mask, clone the source into effect.destinationImage and let the
	///  filter compute each selected pixel of the clone from the untouched source.
	/// </summary>
	internal abstract class AreaFilter
	{
		protected Effect effect;
		protected BitmapPixelAccessor accessor;
		private AreaSelector selector;
		protected const byte ChannelMax = 255, ChannelMin = 0;

		const byte Flag1 = 1,
			Flag8 = 8,
			Flag16 = 16,
			Flag32 = 32,
			Flag64 = 64,
			HighFlags = Flag8 | Flag16 | Flag32 | Flag64;

		protected AreaFilter(Effect owner)
		{
			this.effect = owner;
			this.accessor = new BitmapPixelAccessor(this.effect);
			this.selector = new AreaSelector(this.effect);
		}

		//	 Called once, with the source locked, before the first pixel
		protected virtual void Prepare(ref BMPINFO source)
		{
		}

		//	 Sets the colour of pixel x, y in result; false leaves the pixel as it is
		protected abstract bool FilterPixel(int x, int y, ref BMPINFO source, ref BMPINFO result);

		//	 Reads pixel x, y of the source, out-of-range pixels clamped to the nearest edge pixel
		protected void ReadClamped(int x, int y, ref BMPINFO source)
		{
			x = (x < 0) ? 0 : ((x > source.cxPixMax) ? (source.cxPixMax) : x);
			y = (y < 0) ? 0 : ((y > source.cyPixMax) ? (source.cyPixMax) : y);
			accessor.ReadPixelIndex(x, y, ref source);
		}

		protected bool Run()
		{
			Bitmap bmBmp = null;
			Bitmap bmMywBmp = null;
			Bitmap bmDynWin = null;
			BMPINFO MyBInf = new BMPINFO();
			BMPINFO DynBInf = new BMPINFO();
			BMPINFO WinBInf = new BMPINFO();
			Rectangle DyWinLR = new Rectangle();
			bool bComplete = false;

			//	 Fill up the required objects
			if (accessor.LockBitmapData(bmBmp = (Bitmap)(this.effect.sourceImage), ref MyBInf, HighFlags))
			{
				if (selector.CreateSelectionMask(ref bmDynWin, ref DyWinLR))
				{
					if (bmDynWin == null || accessor.LockBitmapData(bmDynWin, ref WinBInf, Flag1))
					{
						//	 Clone the image
						this.effect.destinationImage = (Image)this.effect.sourceImage.Clone();

						if (accessor.LockBitmapData(bmMywBmp = (Bitmap)(this.effect.destinationImage), ref DynBInf, HighFlags))
						{
							Prepare(ref MyBInf);

							// With no mask bitmap every pixel in the bounding rectangle is selected.
							byte memAlpheMore = 1;
							int x, y;

							for (y = DyWinLR.Top; y < DyWinLR.Bottom; y++)
							{
								for (x = DyWinLR.Left; x < DyWinLR.Right; x++)
								{
									if (bmDynWin != null)
									{
										accessor.ReadPixelIndex(x - DyWinLR.Left, y - DyWinLR.Top, ref WinBInf);
										memAlpheMore = WinBInf.PaletteIndex;
									}

									if (memAlpheMore != 0 && FilterPixel(x, y, ref MyBInf, ref DynBInf))
									{
										accessor.WritePixel(x, y, ref DynBInf);
									}
								}

								//	 Cancel the effect
								if (!this.effect.ReportProgress(y - DyWinLR.Top, DyWinLR.Height - 1, 0, 100))
								{
									this.effect.errorStatus = Error.UserBreak;
									goto AreaFilterExit;
								}
							}
							bComplete = true;
						}
					}
				}
			}

			AreaFilterExit:

			accessor.UnlockBitmapData(bmMywBmp, ref DynBInf);
			accessor.UnlockBitmapData(bmBmp, ref MyBInf);

			if (bmDynWin != null)
			{
				accessor.UnlockBitmapData(bmDynWin, ref WinBInf);
				bmDynWin.Dispose();
			}

			// On failure or cancel the caller is left with no result image.
			if (!bComplete && this.effect.destinationImage != null)
			{
				this.effect.destinationImage.Dispose();
				this.effect.destinationImage = null;
			}

			return bComplete;
		}
	}
}
