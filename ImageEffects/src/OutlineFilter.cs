using System;
using Gartavan.ImageKit;

namespace ImageEffects
{
	/// <summary>
	///  Traces the outlines of the selected area with a 3x3 Sobel gradient on one plane and draws
	///  the pixels whose gradient passes the level's threshold as black lines.
	/// </summary>
	internal class OutlineFilter : AreaFilter
	{
		private int plane;
		private bool overImage;
		private int threshold;

		internal OutlineFilter(Effect owner) : base(owner)
		{
		}

		//   plane 0: brightness, 1: red, 2: green, 3: blue
		//   mode 0: black lines on white, 1: black lines over the image
		//   level 0-100: the higher, the weaker the edges that still make a line
		internal bool ApplyOutline(int plane, int mode, int level)
		{
			if (plane < 0 || plane > 3 || mode < 0 || mode > 1)
			{
				this.effect.errorStatus = Error.Target;
				return false;
			}
			this.plane = plane;
			this.overImage = (mode == 1);
			level = (level > 100) ? 100 : ((level < 0) ? 0 : level);
			// The gradient below runs 0-255, so level 0 keeps only the hardest edges and level
			// 100 turns every change into a line.
			this.threshold = (100 - level) * ChannelMax / 100;

			return Run();
		}

		protected override bool FilterPixel(int x, int y, ref BMPINFO source, ref BMPINFO result)
		{
			int i, j, value, gx = 0, gy = 0;

			//	 Sobel gradient of the plane
			for (j = -1; j <= 1; j++)
			{
				for (i = -1; i <= 1; i++)
				{
					if (i == 0 && j == 0)
						continue;

					ReadClamped(x + i, y + j, ref source);

					switch (plane)
					{
						case 1: value = source.byRed; break;
						case 2: value = source.GreenValue; break;
						case 3: value = source.BlueValue; break;
						default: value = (source.byRed * 299 + source.GreenValue * 587 + source.BlueValue * 114) / 1000; break;
					}

					// Weights 1-2-1 across the row or column; the centre row and column weigh 2.
					gx += i * value * ((j == 0) ? 2 : 1);
					gy += j * value * ((i == 0) ? 2 : 1);
				}
			}

			// A full black-to-white step gives 4 x 255 on one axis.
			value = (Math.Abs(gx) + Math.Abs(gy)) / 4;
			value = (value > ChannelMax) ? ChannelMax : value;

			if (value > threshold)
			{
				result.byRed = result.GreenValue = result.BlueValue = ChannelMin;
				return true;
			}
			result.byRed = result.GreenValue = result.BlueValue = ChannelMax;
			return !overImage;
		}
	}
}
