using Gartavan.ImageKit;

namespace ImageEffects
{
	/// <summary>
	///  Paints each pixel of the selected area with the commonest brightness of its brush: the
	///  brush pixels are sorted into brightness levels, and the pixel takes the mean colour of
	///  the fullest level.
	/// </summary>
	internal class OilPaintFilter : AreaFilter
	{
		// Brightness levels a brush is sorted into.
		const int Levels = 20;
		const int MaxSize = 20;

		private bool round;
		private int size;
		private int[] count = new int[Levels];
		private int[] sumRed = new int[Levels];
		private int[] sumGreen = new int[Levels];
		private int[] sumBlue = new int[Levels];

		internal OilPaintFilter(Effect owner) : base(owner)
		{
		}

		//   mode 0: square brush, 1: round brush; size: brush radius (1-20)
		internal bool ApplyOilPaint(int mode, int size)
		{
			if (mode != 0 && mode != 1)
			{
				this.effect.errorStatus = Error.Target;
				return false;
			}
			this.round = (mode == 1);
			this.size = (size > MaxSize) ? MaxSize : ((size < 1) ? 1 : size);

			return Run();
		}

		protected override bool FilterPixel(int x, int y, ref BMPINFO source, ref BMPINFO result)
		{
			int i, j, level, best;

			for (i = 0; i < Levels; i++)
			{
				count[i] = sumRed[i] = sumGreen[i] = sumBlue[i] = 0;
			}

			//	 Sort the brush into brightness levels
			for (j = -size; j <= size; j++)
			{
				for (i = -size; i <= size; i++)
				{
					// The round brush leaves out the corners beyond the radius.
					if (round && i * i + j * j > size * size)
						continue;

					ReadClamped(x + i, y + j, ref source);

					level = (source.byRed * 299 + source.GreenValue * 587 + source.BlueValue * 114) * (Levels - 1) / 255000;
					count[level]++;
					sumRed[level] += source.byRed;
					sumGreen[level] += source.GreenValue;
					sumBlue[level] += source.BlueValue;
				}
			}

			//	 The fullest level; a tie goes to the darker one
			best = 0;
			for (i = 1; i < Levels; i++)
			{
				if (count[i] > count[best])
					best = i;
			}

			result.byRed = (byte)(sumRed[best] / count[best]);
			result.GreenValue = (byte)(sumGreen[best] / count[best]);
			result.BlueValue = (byte)(sumBlue[best] / count[best]);
			return true;
		}
	}
}
