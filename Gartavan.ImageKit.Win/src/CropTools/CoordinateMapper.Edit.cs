/*
 * Adds float conversions that multiply a coordinate by ScaleX or ScaleY and add
 * imageKit.ImageOrigin, plus longer names that only forward to bu, bv, bw and bx.
 */
using System;

namespace CropTools
{
	/// <summary>
	/// 注释编辑器使用的换算：浮点版本，以及 CEdit.ContinueDraw 的名字（GetWidthX/GetHeightY = 屏幕→图像，
	/// GetLeftX/GetTopY = 图像→屏幕）。
	/// </summary>
	internal partial class CoordinateMapper
	{
		/// <summary>
		/// With ScaleX 0.5 and ImageOrigin.X 20, bw(100) gives 100 * 0.5 + 20 = 70, and bw(100, 2)
		/// first makes 200 and so gives 120. The sum is cast to float at the end.
		/// </summary>
		internal float bw(float x) { return (float)(x * ScaleX + imageKit.ImageOrigin.X); }
		internal float bx(float y) { return (float)(y * ScaleY + imageKit.ImageOrigin.Y); }
		internal float bw(float x, double scale) { return bw((float)(x * scale)); }
		internal float bx(float y, double scale) { return bx((float)(y * scale)); }

		internal int GetWidthX(int x) { return bu(x); }
		internal int GetHeightY(int y) { return bv(y); }
		internal float GetWidthX(float x) { return bu(x); }
		internal float GetHeightY(float y) { return bv(y); }
		internal float GetLeftX(float x) { return bw(x); }
		internal float GetTopY(float y) { return bx(y); }
		internal float GetLeftX(float x, double scale) { return bw(x, scale); }
		internal float GetTopY(float y, double scale) { return bx(y, scale); }
	}
}
