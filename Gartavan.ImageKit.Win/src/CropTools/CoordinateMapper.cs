/*
 * Converts control pixels to image pixels and back through the owning ImageKit's ImageOrigin and
 * drawn zoom ratios, read afresh on each call, and turns pixel counts into millimetres or inches.
 */
using System;
using System.Drawing;

namespace CropTools
{
	/// <summary>
	/// 控件显示区坐标与图像坐标的换算。图像在屏幕上的原点是 Panel_rect 减去滚动量，
	/// 比例是实际绘制的比例 fZoomRatioX/fZoomRatioY。
	/// </summary>
	internal partial class CoordinateMapper : IDisposable
	{
		private Gartavan.ImageKit.Win.ImageKit imageKit;

		internal CoordinateMapper(Gartavan.ImageKit.Win.ImageKit ik)
		{
			this.imageKit = ik;
		}

		public void Dispose()
		{
			imageKit = null;
		}

		/// <summary>
		/// A zoom ratio of zero or below counts as 1, so the screen-to-image divisions never divide
		/// by zero.
		/// </summary>
		private double ScaleX { get { return imageKit.fZoomRatioX > 0 ? imageKit.fZoomRatioX : 1; } }
		private double ScaleY { get { return imageKit.fZoomRatioY > 0 ? imageKit.fZoomRatioY : 1; } }

		/// <summary>
		/// 函数：屏幕x → 图像x
		/// </summary>
		internal int bu(int x) { return (int)Math.Floor((x - imageKit.ImageOrigin.X) / ScaleX); }
		/// <summary>
		/// Math.Floor rather than a cast keeps points just before the origin negative: origin 50,
		/// scale 2, screen 49 → −0.5 → −1, not 0.
		/// </summary>
		internal int bv(int y) { return (int)Math.Floor((y - imageKit.ImageOrigin.Y) / ScaleY); }
		internal float bu(float x) { return (float)((x - imageKit.ImageOrigin.X) / ScaleX); }
		internal float bv(float y) { return (float)((y - imageKit.ImageOrigin.Y) / ScaleY); }

		/// <summary>
		/// 函数：图像x → 屏幕x
		/// </summary>
		internal int bw(int x) { return (int)Math.Round(x * ScaleX) + imageKit.ImageOrigin.X; }
		internal int bx(int y) { return (int)Math.Round(y * ScaleY) + imageKit.ImageOrigin.Y; }
		/// <summary>
		/// Scales and rounds first, then zooms: x 10, scale 1.5, zoom 2, origin 0 → 15 → 30.
		/// </summary>
		internal int bw(int x, double scale) { return bw((int)Math.Round(x * scale)); }
		internal int bx(int y, double scale) { return bx((int)Math.Round(y * scale)); }

		/// <summary>
		/// 函数：像素 → 毫米 / 英寸（dpi 为 0 时按 96）
		/// </summary>
		internal double PixelsToMillimetres(int x, double dpi) { return x * 25.4 / (dpi > 0 ? dpi : 96); }
		/// <summary>
		/// At dpi 0, 96 pixels give 1 inch or 25.4 mm.
		/// </summary>
		internal double PixelsToInches(int x, double dpi) { return x / (dpi > 0 ? dpi : 96); }

		internal int ToImageX(int x) { return bu(x); }
		internal int ToImageY(int y) { return bv(y); }
		internal int ConvertScreenXposToXpos(int x) { return bu(x); }
		internal int ConvertScreenYposToYpos(int y) { return bv(y); }
		internal int ConvertXposToScreenXpos(int x) { return bw(x); }
		internal int ConvertYposToScreenYpos(int y) { return bx(y); }
	}
}
