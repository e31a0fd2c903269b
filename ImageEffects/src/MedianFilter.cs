using System;
using Gartavan.ImageKit;

namespace ImageEffects
{
	/// <summary>
	///  Removes noise from the selected area with a median filter: a pixel that stands out from
	///  the median of its window by more than the level allows is replaced by that median.
	/// </summary>
	internal class MedianFilter : AreaFilter
	{
		private int radius;
		private int threshold;
		private byte[] reds, greens, blues;

		internal MedianFilter(Effect owner) : base(owner)
		{
		}

		//   mode 0: 3x3 window, 1: 5x5 window
		//   level 0-100: 100 replaces every pixel by its median, 0 none
		internal bool ApplyMedian(int mode, int level)
		{
			if (mode != 0 && mode != 1)
			{
				this.effect.errorStatus = Error.Target;
				return false;
			}
			level = (level > 100) ? 100 : ((level < 0) ? 0 : level);
			this.threshold = (100 - level) * ChannelMax / 100;
			this.radius = mode + 1;
			int size = (radius * 2 + 1) * (radius * 2 + 1);
			reds = new byte[size];
			greens = new byte[size];
			blues = new byte[size];

			return Run();
		}

		protected override bool FilterPixel(int x, int y, ref BMPINFO source, ref BMPINFO result)
		{
			int i, j, n = 0, middle = reds.Length / 2;

			//	 Gather the window
			for (j = -radius; j <= radius; j++)
			{
				for (i = -radius; i <= radius; i++)
				{
					ReadClamped(x + i, y + j, ref source);
					reds[n] = source.byRed;
					greens[n] = source.GreenValue;
					blues[n] = source.BlueValue;
					n++;
				}
			}

			//	 Median of each channel
			Array.Sort(reds);
			Array.Sort(greens);
			Array.Sort(blues);

			accessor.ReadPixelIndex(x, y, ref source);
			if (Math.Abs(source.byRed - reds[middle]) <= threshold &&
				Math.Abs(source.GreenValue - greens[middle]) <= threshold &&
				Math.Abs(source.BlueValue - blues[middle]) <= threshold)
			{
				return false;
			}

			result.byRed = reds[middle];
			result.GreenValue = greens[middle];
			result.BlueValue = blues[middle];
			return true;
		}
	}
}
