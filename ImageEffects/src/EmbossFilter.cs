using System;
using Gartavan.ImageKit;

namespace ImageEffects
{
	/// <summary>
	///  Embosses the selected area: the brightness, softened by the blur level, is read as a
	///  height, and each pixel becomes mid grey lightened or darkened by the slope towards the
	///  light.
	/// </summary>
	internal class EmbossFilter : AreaFilter
	{
		const byte ChannelMid = 128;

		private int radius;
		private int edge;
		private double lightX, lightY;
		private float[,] heights;

		internal EmbossFilter(Effect owner) : base(owner)
		{
		}

		//   pattern 0-15: where the light comes from, 0 from the right, then anticlockwise in
		//                 22.5-degree steps (4 from above, 8 from the left)
		//   edge 0-100: relief strength (25 = the slope as it is, 0 = flat grey)
		//   level 0-100: blur, a box of radius level/20 around each height
		internal bool ApplyEmboss(int pattern, int edge, int level)
		{
			if (pattern < 0 || pattern > 15)
			{
				this.effect.errorStatus = Error.Target;
				return false;
			}
			this.edge = (edge > 100) ? 100 : ((edge < 0) ? 0 : edge);
			level = (level > 100) ? 100 : ((level < 0) ? 0 : level);
			this.radius = level / 20;
			double angle = pattern * Math.PI / 8;
			// Image rows run downwards, so "up" is a negative y step.
			this.lightX = Math.Cos(angle);
			this.lightY = -Math.Sin(angle);

			return Run();
		}

		//	 The height map: brightness averaged over the blur box, first along rows, then columns
		protected override void Prepare(ref BMPINFO source)
		{
			int width = source.PixelWidth, height = source.PixelHeight;
			float[,] rows = new float[height, width];
			int x, y, i;
			float sum;

			heights = new float[height, width];
			for (y = 0; y < height; y++)
			{
				for (x = 0; x < width; x++)
				{
					accessor.ReadPixelIndex(x, y, ref source);
					rows[y, x] = (source.byRed * 299 + source.GreenValue * 587 + source.BlueValue * 114) / 1000f;
				}
			}
			for (y = 0; y < height; y++)
			{
				for (x = 0; x < width; x++)
				{
					sum = 0;
					for (i = Math.Max(0, x - radius); i <= Math.Min(width - 1, x + radius); i++)
						sum += rows[y, i];
					heights[y, x] = sum / (Math.Min(width - 1, x + radius) - Math.Max(0, x - radius) + 1);
				}
			}
			Array.Copy(heights, rows, heights.Length);
			for (y = 0; y < height; y++)
			{
				for (x = 0; x < width; x++)
				{
					sum = 0;
					for (i = Math.Max(0, y - radius); i <= Math.Min(height - 1, y + radius); i++)
						sum += rows[i, x];
					heights[y, x] = sum / (Math.Min(height - 1, y + radius) - Math.Max(0, y - radius) + 1);
				}
			}
		}

		protected override bool FilterPixel(int x, int y, ref BMPINFO source, ref BMPINFO result)
		{
			//	 Height one pixel towards the light less one pixel away from it
			double relief = HeightAt(x + lightX, y + lightY) - HeightAt(x - lightX, y - lightY);
			int value = (int)Math.Round(ChannelMid + relief * edge / 25);

			result.byRed = result.GreenValue = result.BlueValue =
				(byte)((value > ChannelMax) ? ChannelMax : ((value < ChannelMin) ? ChannelMin : value));
			return true;
		}

		//	 Bilinear height between the four nearest pixels, the edges repeated outward
		private double HeightAt(double x, double y)
		{
			int maxX = heights.GetLength(1) - 1, maxY = heights.GetLength(0) - 1;
			x = (x < 0) ? 0 : ((x > maxX) ? maxX : x);
			y = (y < 0) ? 0 : ((y > maxY) ? maxY : y);
			int x0 = (int)x, y0 = (int)y;
			int x1 = Math.Min(x0 + 1, maxX), y1 = Math.Min(y0 + 1, maxY);
			double fx = x - x0, fy = y - y0;
			return (1 - fy) * ((1 - fx) * heights[y0, x0] + fx * heights[y0, x1]) + fy * ((1 - fx) * heights[y1, x0] + fx * heights[y1, x1]);
		}
	}
}
