/*
 * Rotates the owner Effect's source image by an angle given in hundredths of a degree and stores
 * the result in the owner's destinationImage, with optional horizontal and vertical mirroring
 * applied before the turn. RotateImage draws through a GDI+ Graphics transform onto a freshly
 * filled canvas, while RotatePixelData locks the bitmaps through BitmapPixelAccessor and rotates
 * pixel by pixel, also rotating the optional sourceMask into destinationMask. RotatePixelData
 * normalises the angle and sizes the output, then hands each buffer to RotateBuffer. RotateBuffer
 * picks an exact routine for 0, 90, 180 and 270 degrees and a nearest-neighbour or bilinear
 * inverse mapping for any other angle. Both public methods return success as a bool and, on
 * failure, dispose and clear what they left in the destination fields; the pixel path also records
 * a cause in errorStatus for some failures.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using Gartavan.ImageKit;

namespace ImageEffects
{
	/// <summary>
	/// 图像旋转类。
	/// </summary>
	internal class RotationEffect
	{
		#region - 私有常量 -

		/// <summary>图像旋转标志。</summary>
		/// <remarks>忽略原始图像水平方向镜像。</remarks>
		private const byte FlagIgnoreFlipX = 0x01;

		/// <summary>图像旋转标志。</summary>
		/// <remarks>忽略原始图像垂直方向镜像。</remarks>
		private const byte FlagIgnoreFlipY = 0x02;

		/// <summary>图像旋转标志。</summary>
		/// <remarks>两点内插法快速旋转。</remarks>
		private const byte FlagFastInterpolation = 0x04;

		/// <summary>图像旋转标志。</summary>
		/// <remarks>尺寸大小不变量，不考虑旋转后不同角度出现的图像差值余量。</remarks>
		private const byte FlagKeepSize = 0x08;

		/// <summary>图像旋转标志。</summary>
		/// <remarks>原始图像水平方向镜像。</remarks>
		private const byte FlagFlipX = 0x10;

		/// <summary>图像旋转标志。</summary>
		/// <remarks>原始图像垂直方向镜像。</remarks>
		private const byte FlagFlipY = 0x20;

		/// <summary>图像旋转标志。</summary>
		/// <remarks>旋转结果透明显示。</remarks>
		private const byte FlagTransparent = 0x40;

		/// <summary>图像旋转初始设置标志。</summary>
		private const byte FlagDefault = 0x07;

		/// <summary>图像旋转扩展标志的集合。</summary>
		private const byte FlagExtendedSet = FlagKeepSize | FlagFlipX | FlagFlipY | FlagTransparent;

		/// <summary>图像旋转所有标志的集合。</summary>
		private const byte FlagAll = FlagIgnoreFlipX | FlagIgnoreFlipY | FlagFastInterpolation | FlagKeepSize | FlagFlipX | FlagFlipY | FlagTransparent;

		/// <summary>背景颜色分量的最小值。</summary>
		private const byte BackgroundMin = 0x00;

		/// <summary>背景颜色分量的最大值。</summary>
		private const byte BackgroundMax = 0xFF;

		/// <summary>PI。</summary>
		private const double Pi = 3.14159265358979323846;

		/// <summary>弧度为90度。</summary>
		private const double HalfPi = 1.5707963267948966;

		/// <summary>弧度为360度。</summary>
		private const double TwoPi = 6.2831853071795862;

		#endregion


		#region - 私有域 -

		/// <summary>图像效果功能类。</summary>
		/// <remarks>直接访问Effect类成员。</remarks>
		private Effect effect;

		/// <summary>图像效果公用基础功能类。</summary>
		/// <remarks>直接访问BitmapPixelAccessor类成员。</remarks>
		private BitmapPixelAccessor pixelAccessor;

		/// <summary>图像效果公用补足功能类。</summary>
		/// <remarks>直接访问AreaSelector类成员。</remarks>
		private AreaSelector areaSelector;

		#endregion


		#region - 构造类 -

		/// <summary>图像旋转类的构造器。</summary>
		/// <param name="owner">图像效果功能类Effect。</param>
		internal RotationEffect(Effect owner)
		{
			// The owner is kept so both rotation methods can read sourceImage and sourceMask from
			// it and publish their results into destinationImage and destinationMask; both helpers
			// are constructed from this same owner.
			effect = owner;
			pixelAccessor = new BitmapPixelAccessor(effect);
			areaSelector = new AreaSelector(effect);
		}

		#endregion


		#region - 图像旋转功能（GDI+） -

		/// <summary>实行图像旋转操作。</summary>
		/// <param name="angle">旋转角度，以0.01度为单位(0-35999)。</param>
		/// <param name="flipHorizontal">图像是否需要水平方向的镜像。</param>
		/// <param name="flipVertical">图像是否需要垂直方向的镜像。</param>
		/// <param name="antiAlias">是否开启旋转抗锯齿功能。</param>
		/// <param name="alpha">旋转后背景Alpha分量（仅在透明显示时使用）。</param>
		/// <param name="red">旋转后背景R红色分量。</param>
		/// <param name="green">旋转后背景G绿色分量。</param>
		/// <param name="blue">旋转后背景B蓝色分量。</param>
		/// <param name="keepSize">是否保持原始图像尺寸（不扩展画布）。</param>
		/// <param name="transparent">旋转后是否带Alpha通道（透明）显示。</param>
		/// <returns>true(成功) 或者 false(失败)。</returns>
		internal bool RotateImage(int angle, bool flipHorizontal, bool flipVertical, bool antiAlias, byte alpha, byte red, byte green, byte blue, bool keepSize, bool transparent)
		{
			#region 引用变量

			// 调用操作是否返回成功。
			bool succeeded = false;

			#endregion


			// Any exception inside this block ends in the catch below. The angle is negated
			// because a GDI+ matrix turns positive angles clockwise on a y-down surface; angle %
			// 36000 keeps the sign, so -4500 becomes +45 degrees and 40500 becomes -45 degrees.
			try
			{   // 图像旋转实行。

				#region 旋转角度

				// 旋转角度。取值范围(0-35999)。
				float rotationDegrees = -(angle % 36000) / 100f;

				#endregion


				#region 使用GDI+来实现运算

				// 获取原始图像。
				Image source = (flipHorizontal || flipVertical) ? (Image)effect.sourceImage.Clone() : effect.sourceImage;
				// 使用Image库存储图像宽度。
				int sourceWidth = source.Width;
				// 使用Image库存储图像高度。
				int sourceHeight = source.Height;

				// 判断是否需要执行镜像处理。
				if (flipHorizontal & flipVertical)
				{
					// Rotate180FlipNone equals mirroring both ways at once. RotateFlip changes the
					// image in place, so only the copy taken above is flipped.
					source.RotateFlip(RotateFlipType.Rotate180FlipNone);
				}
				else if (flipHorizontal)
				{
					// A plain mirror about the vertical axis, applied to the clone so
					// effect.sourceImage stays untouched.
					source.RotateFlip(RotateFlipType.RotateNoneFlipX);
				}
				else if (flipVertical)
				{
					// Rotate180FlipX is a horizontal mirror followed by a half turn, which
					// together mirror top to bottom only.
					source.RotateFlip(RotateFlipType.Rotate180FlipX);
				}

				// 创建需要重新输出的图像。
				Bitmap result = new Bitmap(source.Width, source.Height, PixelFormat.Format24bppRgb);
				// The default canvas is opaque 24-bit RGB at the source size; this is the canvas
				// keepSize ends up with, since the expansion branch below replaces it.
				if (transparent)
				{
					// Without an explicit format, new Bitmap(w, h) is 32-bit ARGB, which lets the
					// alpha of the background fill survive.
					result = new Bitmap(source.Width, source.Height);
				}

				// -根据旋转角度以及原始边界。计算自动扩充大小-

				// 画布在X轴方向的偏移量。
				// 画布在Y轴方向的偏移量。
				int offsetX = 0;
				// Both offsets stay zero when keepSize is set, so the source is drawn over the
				// whole canvas and the rotated corners are clipped.
				int offsetY = 0;

				// -计算根据以上角度画布需要扩展的大小-

				if (!keepSize)
				{   // 需要自动计算画布大小。

					#region 计算扩展画布大小

					// Expansion works from the half-diagonal: each rotated corner lies at
					// halfDiagonal from the centre, at the rotation angle plus or minus the
					// diagonal angle, so the larger cos and sin projections give the half-width
					// and half-height of the bounding box.
					double aspectRatio = 1;
					// 原始图像对角线与水平方向的夹角（度）。
					double diagonalAngle = 90;
					// 原始图像对角线长度的一半。
					double halfDiagonal = 0;
					float halfWidth = 0, negativeExtentX = 0, halfHeight = 0, negativeExtentY = 0;

					// -根据图像的高宽比例计算出旋转后应该扩展的四个方向的尺寸-

					// 计算高宽比。
					if (sourceWidth != 0)
					{
						// A zero-width image keeps aspectRatio at 1 instead of dividing by zero.
						aspectRatio = sourceHeight * 1d / sourceWidth;
					}

					// 获取对角线的角度。
					// 弧度转换为角度需要乘以(180/π)。
					diagonalAngle = (float)(Math.Atan(aspectRatio) * (180.0 / Pi));
					// 获取对角线长度的一半。
					halfDiagonal = Math.Abs(sourceWidth / 2.0 / Math.Cos(diagonalAngle * (Pi / 180.0)));

					// -根据角度计算画布的扩展尺寸-

					// 计算X轴正方向扩展尺寸。
					float positiveExtentX = Math.Abs((float)(Math.Cos((rotationDegrees + diagonalAngle) * (Pi / 180.0)) * halfDiagonal));
					// 计算X轴负方向扩展尺寸。
					negativeExtentX = Math.Abs((float)(Math.Cos((rotationDegrees - diagonalAngle) * (Pi / 180.0)) * halfDiagonal));
					// X轴需要最大扩展尺寸。
					halfWidth = Math.Max(positiveExtentX, negativeExtentX);

					// 计算Y轴正方向扩展尺寸。
					float positiveExtentY = Math.Abs((float)(Math.Sin((rotationDegrees + diagonalAngle) * (Pi / 180.0)) * halfDiagonal));
					// 计算Y轴负方向扩展尺寸。
					negativeExtentY = Math.Abs((float)(Math.Sin((rotationDegrees - diagonalAngle) * (Pi / 180.0)) * halfDiagonal));
					// Y轴需要最大扩展尺寸。
					halfHeight = Math.Max(positiveExtentY, negativeExtentY);

					// -根据扩展需要获取新的扩展画布大小-

					// 设置自动扩展X轴方向需要的偏移量。
					offsetX = Convert.ToInt32((halfWidth * 2 - sourceWidth) / 2.0);
					// 设置自动扩展Y轴方向需要的偏移量。
					offsetY = Convert.ToInt32((halfHeight * 2 - sourceHeight) / 2.0);

					// For a 200x100 source at angle 9000 (rotation -90) the diagonal angle is
					// 26.565 degrees and halfDiagonal 111.8, giving halfWidth 50 and halfHeight
					// 100, so the canvas is 100x200 with offsetX -50 and offsetY 50. The pixel
					// formats mirror the choice made above.
					if (transparent)
					{
						result = new Bitmap(Convert.ToInt32(halfWidth * 2), Convert.ToInt32(halfHeight * 2));
					}
					else
					{
						result = new Bitmap(Convert.ToInt32(halfWidth * 2), Convert.ToInt32(halfHeight * 2), PixelFormat.Format24bppRgb);
					}

					#endregion
				}

				// 获取新图像的宽度。
				int resultWidth = result.Width;
				// 获取新图像的高度。
				int resultHeight = result.Height;

				// 根据Bitmap实例获取Graphics实例。
				Graphics graphics = Graphics.FromImage(result);
				// 是否带Alpha通道进行背景填充。
				if (transparent)
				{
					// The whole canvas is filled before the transform is set, so the areas the
					// rotated image does not cover show this colour with the caller's alpha.
					graphics.FillRectangle(new SolidBrush(Color.FromArgb(alpha, red, green, blue)), new Rectangle(0, 0, result.Width, result.Height));
				}
				else
				{
					// Opaque output ignores the alpha argument and fills at full opacity.
					graphics.FillRectangle(new SolidBrush(Color.FromArgb(255, red, green, blue)), new Rectangle(0, 0, result.Width, result.Height));
				}

				// 保存Graphic的原始的转换结果。
				Matrix originalTransform = graphics.Transform;

				// 创建一个新的转换矩阵。
				Matrix matrix = new Matrix();
				// 求出中心点。
				PointF center = new PointF(resultWidth / 2f, resultHeight / 2f);

				// 重置旋转变换矩阵。
				graphics.ResetTransform();
				// Rotating about the canvas centre keeps the image centred, because destRect below
				// is placed so that its own centre matches this point, up to integer rounding.
				matrix.RotateAt(rotationDegrees, center, MatrixOrder.Append);
				// Assigning the matrix applies it to every later drawing call on this Graphics.
				graphics.Transform = matrix;

				// -判断是否需要抗锯齿功能-

				// 设置Graphics对象的InterpolationMode属性为高质量双三次插值。
				if (antiAlias)
				{
					// Only the interpolation mode changes; without antiAlias the Graphics keeps
					// its default mode.
					graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
				}

				// In the 200x100, angle 9000 example the rectangle is (-50, 50, 200, 100), whose
				// centre (50, 100) is the canvas centre, so the quarter turn about that point
				// lands it inside the 100x200 canvas.
				Rectangle destRect = new Rectangle(offsetX, offsetY, sourceWidth, sourceHeight);
				graphics.DrawImage(source, destRect);
				// Only the mirrored clone is disposed; when no flip was asked for, source is the
				// owner's own image and must stay alive.
				if (!ReferenceEquals(source, effect.sourceImage))
				{
					source.Dispose();
				}

				matrix.Dispose();
				graphics.Transform = originalTransform;

				// 给内部公共结果图像赋值。
				effect.destinationImage = result;

				// The result bitmap now belongs to the owner, so only the Graphics is disposed
				// here.
				graphics.Dispose();

				// 实例化旋转结果是合法的。
				succeeded = true;

				#endregion
			}
			catch
			{   // 内部没有定义异常情况。

				#region 释放资源

				// 清理内部公共结果图像操作所发生的存储缓冲区。
				if (effect.destinationImage != null)
				{
					// Whatever destinationImage holds when an exception arrives is disposed;
					// because the new bitmap is only assigned near the end, this can be the result
					// of an earlier call.
					effect.destinationImage.Dispose();
				}

				// Clearing the reference leaves the owner without a result, matching the false
				// return.
				effect.destinationImage = null;

				#endregion
			}

			// 返回操作结果。
			return succeeded;
		}

		#endregion


		#region - 图像旋转功能（逐像素） -

		/// <summary>实行图像旋转操作。</summary>
		/// <param name="angle">回转角度，以0.01度为单位，正值为逆时针转，负值为顺时针转。</param>
		/// <param name="flipHorizontal">是否水平翻转(注:进行水平翻转后，角度参数仍是以变换前的方向为准)。</param>
		/// <param name="flipVertical">是否垂直翻转(注:进行垂直翻转后，角度参数仍是以变换前的方向为准)。</param>
		/// <param name="antiAlias">是否抗锯齿(注:4位以下或非灰度的8位调色板图像，该参数始终视为假 false )。</param>
		/// <param name="red">旋转后背景的 R 值。</param>
		/// <param name="green">旋转后背景的 G 值。</param>
		/// <param name="blue">旋转后背景的 B 值。</param>
		/// <param name="keepSize">运算结果是否保持原始图像尺寸(为假时自动扩大变换后图像尺寸使所有的象素都可以显示)。</param>
		/// <returns>true(成功) 或者 false(失败)。</returns>
		internal bool RotatePixelData(int angle, bool flipHorizontal, bool flipVertical, bool antiAlias, byte red, byte green, byte blue, bool keepSize)
		{
			#region 引用变量

			// 原始图像的图像块。
			Bitmap sourceBitmap = null;
			// 原始图像的透明图像块。
			Bitmap maskBitmap = null;

			// 结果图像块。
			Bitmap resultBitmap = null;
			// 结果图像孔积块。
			Bitmap resultMaskBitmap = null;

			// 镜像图像块。
			Bitmap flippedBitmap = null;
			// 镜像图像孔积块。
			Bitmap flippedMaskBitmap = null;

			// 原始图像内部集合。
			BMPINFO sourceInfo = new BMPINFO();
			// 原始图像孔积内部集合。
			BMPINFO maskInfo = new BMPINFO();

			// 结果图像内部集合。
			BMPINFO resultInfo = new BMPINFO();
			// 结果图像孔积内部集合。
			BMPINFO resultMaskInfo = new BMPINFO();

			// 镜像图像内部集合。
			BMPINFO flippedInfo = new BMPINFO();
			// 镜像图像孔积内部集合。
			BMPINFO flippedMaskInfo = new BMPINFO();

			// 旋转输入图像内部集合。
			BMPINFO inputInfo = new BMPINFO();
			// 旋转输入图像孔积内部集合。
			BMPINFO inputMaskInfo = new BMPINFO();

			// 孔积旋转时的进度条。
			PROGRESS maskProgress = new PROGRESS();
			// 图像旋转时的进度条。
			PROGRESS imageProgress = new PROGRESS();

			// 原始图像范围区域。
			PROCEXT sourceExtent = new PROCEXT();
			// 旋转后的图像范围区域。
			PROCEXT resultExtent = new PROCEXT();

			// 旋转后四个顶点位置的组合。
			PointF[] corners = new PointF[4];

			// 旋转后背景颜色RGB状态的集合。
			RGB background = new RGB();
			// 孔积的背景色的集合。
			RGB maskBackground = new RGB();

			// 存储需要调用操作是否返回成功。
			bool succeeded = false;

			#endregion


			#region 旋转用各变量初始化操作

			// index walks the four corners and the palette entries; resultWidth and resultHeight
			// start at the source size and change only for expanding output.
			int index, resultWidth, resultHeight;
			// The bounds start at 0 rather than at the first corner; for any non-empty image the
			// source extent contains the centre, so the rotated corners straddle zero and the
			// bounds come out the same.
			float minX = 0, minY = 0, maxX = 0, maxY = 0;

			// 设置旋转进度条状态。
			maskProgress.Start = imageProgress.Start = 0;
			// Without a mask the image pass reports over the whole 0 to 100 range; the mask branch
			// later splits the range.
			maskProgress.iEnd = imageProgress.iEnd = 100;

			// 负度转换。
			if ((angle = angle % 36000) < 0)
			{
				// C# % keeps the dividend's sign, so -4500 % 36000 is -4500 and the addition gives
				// 31500; afterwards angle is within 0 to 35999, which the 0/90/180/270 dispatch
				// relies on.
				angle += 36000;
			}

			// 获取正弦和余弦的取值。
			double sinValue = Math.Sin(-(angle / 100.0) * Pi / 180.0);
			// The corner rotation below uses the negated angle; the per-pixel routines use the
			// positive angle, its inverse, to map each output pixel back to the source.
			double cosValue = Math.Cos(-(angle / 100.0) * Pi / 180.0);

			#endregion


			// do ... while (false) runs once; each break jumps straight to the unlock-and-cleanup
			// section below, whatever was already locked or created.
			do
			{
				// The source stays locked until the end, because its info supplies the sizes and
				// palette and, when no flip is asked for, the pixels read by the rotation.
				if (pixelAccessor.LockBitmapData(sourceBitmap = (Bitmap)effect.sourceImage, ref sourceInfo, FlagAll))
				{   // 取得源亮度信息。
					// Without a sourceMask, maskInfo keeps its default value and only the image is
					// rotated.
					if (effect.sourceMask != null)
					{   // 取得源孔积信息。
						// A mask that cannot be locked with the Accept1Bpp flag stops the whole
						// rotation.
						if (!pixelAccessor.LockBitmapData(maskBitmap = (Bitmap)effect.sourceMask, ref maskInfo, BitmapPixelAccessor.Accept1Bpp))
						{
							break;
						}

						// Mask and image are rotated with the same extents and output size, so
						// their pixel sizes must match; otherwise Error.Nmb is recorded and
						// nothing is produced.
						if (sourceInfo.PixelWidth != maskInfo.PixelWidth || sourceInfo.PixelHeight != maskInfo.PixelHeight)
						{
							effect.errorStatus = Error.Nmb;
							break;
						}
					}

					#region 旋转用各变量初始化操作

					// 结果图像的实际高宽。
					resultWidth = sourceInfo.PixelWidth;
					// These starting values cover keepSize and the 0 and 180 degree cases, where
					// the output keeps the source size.
					resultHeight = sourceInfo.PixelHeight;

					// 旋转输入图像内部集合初始化。
					inputInfo = sourceInfo;
					// 旋转输入图像孔积内部集合初始化。
					inputMaskInfo = maskInfo;

					#endregion


					#region 图形旋转之前进行镜像对称

					// Mirroring works on clones so the owner's images stay unchanged; a flip does
					// not change the size, so sourceInfo still describes the extents used below.
					if (flipHorizontal || flipVertical)
					{
						flippedBitmap = (Bitmap)effect.sourceImage.Clone();
						if (effect.sourceMask != null)
						{
							flippedMaskBitmap = (Bitmap)effect.sourceMask.Clone();
						}

						// 水平镜像。
						if (flipHorizontal && !flipVertical)
						{
							// Left-right mirror of the image and, if present, the mask.
							flippedBitmap.RotateFlip(RotateFlipType.RotateNoneFlipX);
							if (flippedMaskBitmap != null)
							{
								flippedMaskBitmap.RotateFlip(RotateFlipType.RotateNoneFlipX);
							}
						}

						// 垂直镜像。
						if (!flipHorizontal && flipVertical)
						{
							// Rotate180FlipX mirrors top to bottom.
							flippedBitmap.RotateFlip(RotateFlipType.Rotate180FlipX);
							if (flippedMaskBitmap != null)
							{
								flippedMaskBitmap.RotateFlip(RotateFlipType.Rotate180FlipX);
							}
						}

						// 水平及垂直镜像。
						if (flipHorizontal && flipVertical)
						{
							// Rotate180FlipNone mirrors both ways at once.
							flippedBitmap.RotateFlip(RotateFlipType.Rotate180FlipNone);
							if (flippedMaskBitmap != null)
							{
								flippedMaskBitmap.RotateFlip(RotateFlipType.Rotate180FlipNone);
							}
						}

						// 转换图像。
						if (!pixelAccessor.LockBitmapData(flippedBitmap, ref flippedInfo, FlagAll))
						{
							// A failed lock of the flipped copy ends the rotation; sourceInfo is
							// already locked and is released in the cleanup section.
							break;
						}

						if (effect.sourceMask != null && !pixelAccessor.LockBitmapData(flippedMaskBitmap, ref flippedMaskInfo, BitmapPixelAccessor.Accept1Bpp))
						{
							break;
						}

						// 传值一致。
						inputInfo = flippedInfo;
						// From here the rotation reads the mirrored copies; without a mask
						// flippedMaskInfo is still at its default, as maskInfo was.
						inputMaskInfo = flippedMaskInfo;
					}

					#endregion


					#region 获取基于中心轴的旋转基础信息

					// 计算原始图像区域。
					// 原始图像基于中心轴范围X（根据实际宽取左右边界）。
					sourceExtent.StartX = (sourceInfo.PixelWidth % 2 != 0) ? -(sourceInfo.PixelWidth / 2) : -(sourceInfo.PixelWidth / 2);
					// Extents are centred on the pixel grid: width 5 gives -2 to 2 and width 4
					// gives -2 to 1, so an even size has one more column on the negative side; the
					// Y range follows the same rule.
					sourceExtent.EndX = (sourceInfo.PixelWidth % 2 != 0) ? (sourceInfo.PixelWidth / 2) : (sourceInfo.PixelWidth / 2 - 1);
					// 原始图像基于中心轴范围Y（根据实际高取上下边界）。
					sourceExtent.StartY = (sourceInfo.PixelHeight % 2 != 0) ? -(sourceInfo.PixelHeight / 2) : -(sourceInfo.PixelHeight / 2);
					sourceExtent.EndY = (sourceInfo.PixelHeight % 2 != 0) ? (sourceInfo.PixelHeight / 2) : (sourceInfo.PixelHeight / 2 - 1);

					// 旋转后的图像范围初始与原始图像范围相同。
					resultExtent = sourceExtent;

					#endregion


					#region 判断是否保持原始尺寸

					// 根据是否保持原始尺寸,重新设置结果图像尺寸。
					if (!keepSize)
					{   // 实际尺寸重置。

						#region 计算旋转后新的图像尺寸大小

						// 获取旋转后四个点坐标。
						corners[0].X = (float)(cosValue * sourceExtent.StartX - sinValue * sourceExtent.StartY);
						// Each corner is turned by the negated angle with the standard 2D rotation
						// (x cos - y sin, x sin + y cos); corners 0 to 3 are (StartX, StartY),
						// (StartX, EndY), (EndX, EndY) and (EndX, StartY).
						corners[0].Y = (float)(sinValue * sourceExtent.StartX + cosValue * sourceExtent.StartY);
						corners[1].X = (float)(cosValue * sourceExtent.StartX - sinValue * sourceExtent.EndY);
						corners[1].Y = (float)(sinValue * sourceExtent.StartX + cosValue * sourceExtent.EndY);
						corners[2].X = (float)(cosValue * sourceExtent.EndX - sinValue * sourceExtent.EndY);
						corners[2].Y = (float)(sinValue * sourceExtent.EndX + cosValue * sourceExtent.EndY);
						corners[3].X = (float)(cosValue * sourceExtent.EndX - sinValue * sourceExtent.StartY);
						corners[3].Y = (float)(sinValue * sourceExtent.EndX + cosValue * sourceExtent.StartY);
						for (index = 0; index < 4; index++)
						{
							// The loop keeps the smallest and largest rotated X and Y across the
							// four corners.
							minX = (minX > corners[index].X) ? (corners[index].X) : (minX);
							maxX = (maxX < corners[index].X) ? (corners[index].X) : (maxX);
							minY = (minY > corners[index].Y) ? (corners[index].Y) : (minY);
							maxY = (maxY < corners[index].Y) ? (corners[index].Y) : (maxY);
						}

						// 计算旋转后图像长度X区域。
						resultExtent.StartX = (minX < 0) ? (int)(minX - 1) : (int)(minX + 1);
						// Bounds are pushed one pixel outward, away from zero, and then truncated,
						// so a fraction never cuts off an edge pixel: for a 4x4 image at angle
						// 4500 X spans -2.83 to 1.41 and Y -2.12 to 2.12, giving -3 to 2 and -3 to
						// 3.
						resultExtent.EndX = (maxX < 0) ? (int)(maxX - 1) : (int)(maxX + 1);
						// 计算旋转后图像宽度Y区域。
						resultExtent.StartY = (minY < 0) ? (int)(minY - 1) : (int)(minY + 1);
						resultExtent.EndY = (maxY < 0) ? (int)(maxY - 1) : (int)(maxY + 1);

						// Only arbitrary angles take the corner-based size; in the 4x4 example the
						// output is 2 - (-3) + 1 = 6 wide and 3 - (-3) + 1 = 7 high.
						if (angle != 0 && angle != 9000 && angle != 18000 && angle != 27000)
						{   // 任意角度旋转。
							resultWidth = resultExtent.EndX - resultExtent.StartX + 1;
							resultHeight = resultExtent.EndY - resultExtent.StartY + 1;
						}
						else if (angle == 9000 || angle == 27000)
						{   // 90度及270度旋转时高宽互换。
							// A quarter turn swaps the axes exactly, so the source height becomes
							// the width; 0 and 180 degrees keep the starting size. resultExtent is
							// still expanded for these angles, but the dedicated routines do not
							// read it.
							resultWidth = sourceInfo.PixelHeight;
							resultHeight = sourceInfo.PixelWidth;
						}

						#endregion
					}

					#endregion


					#region 创建旋转图像内部操作

					// 修正操作-尺寸为0的情况下。
					try
					{
						// The output uses the source's pixel format; a zero or oversized dimension
						// makes the constructor throw, which is recorded as Error.Mem.
						effect.destinationImage = new Bitmap(resultWidth, resultHeight, effect.sourceImage.PixelFormat);
					}
					catch
					{
						effect.errorStatus = Error.Mem;
						break;
					}

					// 锁定旋转图像结果图像亮度信息。
					if (pixelAccessor.LockBitmapData(resultBitmap = (Bitmap)effect.destinationImage, ref resultInfo, FlagAll))
					{   // 设置图像旋转实行的基本状态。
						resultInfo.bPalRgb = false;

						// 生成结果图像后，分辨率与原图像相同。
						resultBitmap.SetResolution(sourceBitmap.HorizontalResolution, sourceBitmap.VerticalResolution);

						// 调色板存在的场合。
						if (resultInfo.iPixBit <= 8)
						{   // 复制原始图像的调色板。
							// For 8-bit or smaller formats the source palette is copied entry by
							// entry and any extra entries are set to black, so the copied indices
							// keep their colours.
							for (index = 0; index < resultInfo.iPalCnt; index++)
							{
								if (index < sourceInfo.iPalCnt)
								{
									resultInfo.rgbPal[index].byRed = sourceInfo.rgbPal[index].byRed;
									resultInfo.rgbPal[index].byGre = sourceInfo.rgbPal[index].byGre;
									resultInfo.rgbPal[index].byBlu = sourceInfo.rgbPal[index].byBlu;
								}
								else
								{
									resultInfo.rgbPal[index].byRed = 0;
									resultInfo.rgbPal[index].byGre = 0;
									resultInfo.rgbPal[index].byBlu = 0;
								}
							}
						}


						// The mask output is created only when a source mask exists, with the
						// mask's own pixel format and the same size as the image output.
						if (effect.sourceMask != null)
						{   // 修正操作-尺寸为0的情况下。
							try
							{
								effect.destinationMask = new Bitmap(resultWidth, resultHeight, effect.sourceMask.PixelFormat);
							}
							catch
							{
								effect.errorStatus = Error.Mem;
								break;
							}

							// 锁定透明结果图像孔积信息。
							if (!pixelAccessor.LockBitmapData(resultMaskBitmap = (Bitmap)effect.destinationMask, ref resultMaskInfo, BitmapPixelAccessor.Accept1Bpp))
							{
								break;
							}

							// 复制原始孔积的调色板。
							for (index = 0; index < resultMaskInfo.iPalCnt; index++)
							{
								// Same palette copy as for the image, so mask indices keep their
								// meaning.
								if (index < maskInfo.iPalCnt)
								{
									resultMaskInfo.rgbPal[index].byRed = maskInfo.rgbPal[index].byRed;
									resultMaskInfo.rgbPal[index].byGre = maskInfo.rgbPal[index].byGre;
									resultMaskInfo.rgbPal[index].byBlu = maskInfo.rgbPal[index].byBlu;
								}
								else
								{
									resultMaskInfo.rgbPal[index].byRed = 0;
									resultMaskInfo.rgbPal[index].byGre = 0;
									resultMaskInfo.rgbPal[index].byBlu = 0;
								}
							}
						}

						#region 旋转孔积

						// With a mask the progress bar is shared, mask pass over 0 to 40 and image
						// pass over 41 to 100. The mask background is the mask palette index
						// FindNearestPaletteIndexRgb returns for the requested colour, and a
						// failed or cancelled mask pass skips the image pass.
						if (effect.sourceMask != null)
						{
							// 孔积旋转进度条的范围设置为 0 至 40%
							maskProgress.iEnd = maskProgress.Start + 40;
							// 图像旋转进度条的范围设置为 41% 至 100%。
							imageProgress.Start = maskProgress.iEnd + 1;

							// 获取孔积背景的调色板索引值
							maskBackground.byRev = pixelAccessor.FindNearestPaletteIndexRgb(ref resultMaskInfo, red, green, blue);

							// 旋转孔积
							if (!RotateBuffer(ref inputMaskInfo, ref resultMaskInfo, sourceExtent, resultExtent, angle, antiAlias, maskBackground, keepSize, maskProgress))
							{
								break;
							}
						}

						#endregion


						// background carries the fill colour both as RGB values and, in byRev, as
						// an index into the output palette; the routines set both on the target
						// before each write.
						background.byRed = red;
						background.byGre = green;
						background.byBlu = blue;
						background.byRev = pixelAccessor.FindNearestPaletteIndexRgb(ref resultInfo, red, green, blue);

						// 旋转图像
						if (RotateBuffer(ref inputInfo, ref resultInfo, sourceExtent, resultExtent, angle, antiAlias, background, keepSize, imageProgress))
						{   // 实例化旋转结果是合法的。
							// Success is set only after the image pass; a mask pass, if any, has
							// already succeeded or the loop would have broken out.
							succeeded = true;
						}
					}

					#endregion
				}
			}
			while (false);


			#region 释放资源

			// All six unlock calls run on every path, including ones where some bitmaps were never
			// assigned and are still null.
			pixelAccessor.UnlockBitmapData(flippedMaskBitmap, ref flippedMaskInfo);
			pixelAccessor.UnlockBitmapData(resultMaskBitmap, ref resultMaskInfo);
			pixelAccessor.UnlockBitmapData(maskBitmap, ref maskInfo);
			pixelAccessor.UnlockBitmapData(flippedBitmap, ref flippedInfo);
			pixelAccessor.UnlockBitmapData(resultBitmap, ref resultInfo);
			pixelAccessor.UnlockBitmapData(sourceBitmap, ref sourceInfo);

			// 操作失败时释放结果图像所占用的系统资源。
			if (!succeeded)
			{   // 清理内部公共结果图像操作所发生的存储缓冲区。
				// On failure, including a cancel, the partly written mask and image are disposed
				// and cleared so the owner holds no half-rotated result.
				if (effect.destinationMask != null)
				{
					effect.destinationMask.Dispose();
					effect.destinationMask = null;
				}

				if (effect.destinationImage != null)
				{
					effect.destinationImage.Dispose();
					effect.destinationImage = null;
				}
			}

			#endregion


			// 返回操作结果。
			return succeeded;
		}

		#endregion


		#region - 图像旋转功能的私有函数 -

		/// <summary>实行图像旋转操作。</summary>
		/// <param name="source">图像内部集合（INPUT）。</param>
		/// <param name="target">图像内部集合（OUTPUT）。</param>
		/// <param name="sourceExtent">原始图像区域（INPUT）。</param>
		/// <param name="targetExtent">旋转后的图像范围（INPUT）。</param>
		/// <param name="angle">旋转角度，以0.01度为单位。</param>
		/// <param name="antiAlias">是否抗锯齿。</param>
		/// <param name="background">旋转后用来填充的RGB颜色。</param>
		/// <param name="keepSize">保持原始尺寸标志。</param>
		/// <param name="progress">进度条。</param>
		/// <returns>true(成功) 或者 false(失败)。</returns>
		private bool RotateBuffer(ref BMPINFO source, ref BMPINFO target, PROCEXT sourceExtent, PROCEXT targetExtent,
			int angle, bool antiAlias, RGB background, bool keepSize, PROGRESS progress)
		{
			// 存储需要调用操作是否返回成功。
			bool succeeded = false;

			// 4位以下或非灰度的8位调色板图像不进行抗锯齿。
			if (source.iPixBit <= 4 || (source.iPixBit == 8 && !source.bGray))
			{
				// The bilinear routine blends palette indices numerically for 8-bit and smaller
				// targets, which only yields an in-between shade on a gray palette, so 4-bit and
				// smaller images and colour-palette 8-bit images are rotated by nearest neighbour.
				antiAlias = false;
			}

			// angle is already within 0 to 35999; 0x2328, 0x4650 and 0x6978 are 9000, 18000 and
			// 27000, that is 90, 180 and 270 degrees, which get exact index mappings with no
			// trigonometry.
			switch (angle)
			{
				case 0x0000:
					succeeded = RotateBy0(ref source, ref target, progress);
					break;
				case 0x2328:
					succeeded = RotateBy90(ref source, ref target, background, keepSize, progress);
					break;
				case 0x4650:
					succeeded = RotateBy180(ref source, ref target, progress);
					break;
				case 0x6978:
					succeeded = RotateBy270(ref source, ref target, background, keepSize, progress);
					break;
				default:
					// Every other angle goes through an inverse mapping over targetExtent.
					if (antiAlias)
					{   // 是否抗锯齿。
						succeeded = RotateArbitraryBilinear(ref source, ref target, sourceExtent, targetExtent, angle, background, progress);
					}
					else
					{
						succeeded = RotateArbitrary(ref source, ref target, sourceExtent, targetExtent, angle, background, progress);
					}
					break;
			}

			// 返回操作结果。
			return succeeded;
		}

		/// <summary>实行图像旋转操作。（CCW0度）不需要旋转。</summary>
		/// <param name="source">图像内部集合(INPUT)。</param>
		/// <param name="target">图像内部集合(OUTPUT)。</param>
		/// <param name="progress">进度条。</param>
		/// <returns>true(成功) 或者 false(失败)。</returns>
		private bool RotateBy0(ref BMPINFO source, ref BMPINFO target, PROGRESS progress)
		{
			// 存储需要调用操作是否返回成功。
			bool succeeded = false;

			// Input and output have the same size here, so each pixel is copied to the same
			// coordinates.
			target.bPalRgb = false;

			#region 源图像->目标图像的转换

			int x, y;

			for (y = 0; y < target.PixelHeight; y++)
			{
				for (x = 0; x < target.PixelWidth; x++)
				{
					pixelAccessor.ReadPixelIndex(x, y, ref source);

					target.byRed = source.byRed;
					target.GreenValue = source.GreenValue;
					target.BlueValue = source.BlueValue;
					target.PaletteIndex = source.PaletteIndex;

					pixelAccessor.WritePixel(x, y, ref target);
				}

				// 进度条指示值更新。
				if (!effect.ReportProgress(y, target.cyPixMax, progress.Start, progress.iEnd))
				{	// 操作被强行中断。
					// ReportProgress gets the current row and cyPixMax, scaled into the Start to
					// iEnd share; a false return means the operation was cancelled, recorded as
					// Error.How, and the false result makes RotatePixelData discard the output.
					effect.errorStatus = Error.How;
					return succeeded;
				}
			}

			#endregion


			// 实例化旋转结果是合法的。
			succeeded = true;

			// 返回操作结果。
			return succeeded;
		}

		/// <summary>实行图像旋转操作。（CCW90度）</summary>
		/// <param name="source">图像内部集合(INPUT)。</param>
		/// <param name="target">图像内部集合(OUTPUT)。</param>
		/// <param name="background">旋转后用来填充的RGB颜色。</param>
		/// <param name="keepSize">保持原始尺寸标志。</param>
		/// <param name="progress">进度条。</param>
		/// <returns>true(成功) 或者 false(失败)。</returns>
		private bool RotateBy90(ref BMPINFO source, ref BMPINFO target, RGB background, bool keepSize, PROGRESS progress)
		{
			// 存储需要调用操作是否返回成功。
			bool succeeded = false;

			int x, y;
			int columnOffset = 0;
			int rowOffset = 0;

			target.bPalRgb = false;

			#region 源图像->目标图像的转换

			// Normally the output is the source turned on its side. With keepSize it keeps the
			// source's width and height, and the offsets shift the sampled window so the turned
			// image sits centred: for width 6 and height 4 both offsets are -1, so output columns
			// 0 and 5 fall outside the source's four rows and get the background.
			if (keepSize)
			{	// 保持原始尺寸时，使旋转结果居中的偏移量。
				columnOffset = (target.PixelHeight - target.PixelWidth) / 2;
				// Integer division truncates, so an odd difference leaves the extra pixel to
				// rowOffset: a difference of -3 gives columnOffset -1 and rowOffset -2.
				rowOffset = target.PixelHeight - target.PixelWidth - columnOffset;
			}

			for (y = 0; y < target.PixelHeight; y++)
			{
				for (x = 0; x < target.PixelWidth; x++)
				{
					// Output row y takes source column cxPixMax - y and output column x takes
					// source row x, so the source's right edge becomes the top row: a
					// counterclockwise quarter turn. When ReadPixelIndex returns false the
					// background is written instead.
					if (pixelAccessor.ReadPixelIndex(source.cxPixMax - y + rowOffset, x + columnOffset, ref source))
					{
						target.byRed = source.byRed;
						target.GreenValue = source.GreenValue;
						target.BlueValue = source.BlueValue;
						target.PaletteIndex = source.PaletteIndex;
					}
					else
					{
						target.byRed = background.byRed;
						target.GreenValue = background.byGre;
						target.BlueValue = background.byBlu;
						target.PaletteIndex = background.byRev;
					}

					pixelAccessor.WritePixel(x, y, ref target);
				}

				// 进度条指示值更新。
				if (!effect.ReportProgress(y, target.cyPixMax, progress.Start, progress.iEnd))
				{	// 操作被强行中断。
					effect.errorStatus = Error.How;
					return succeeded;
				}
			}

			#endregion


			// 实例化旋转结果是合法的。
			succeeded = true;

			// 返回操作结果。
			return succeeded;
		}

		/// <summary>实行图像旋转操作。（CCW180度）</summary>
		/// <param name="source">图像内部集合(INPUT)。</param>
		/// <param name="target">图像内部集合(OUTPUT)。</param>
		/// <param name="progress">进度条。</param>
		/// <returns>true(成功) 或者 false(失败)。</returns>
		private bool RotateBy180(ref BMPINFO source, ref BMPINFO target, PROGRESS progress)
		{
			// 存储需要调用操作是否返回成功。
			bool succeeded = false;

			target.bPalRgb = false;

			#region 源图像->目标图像的转换

			int x, y;

			for (y = 0; y < target.PixelHeight; y++)
			{
				for (x = 0; x < target.PixelWidth; x++)
				{
					// Reversing both coordinates gives the half turn; the output has the source
					// size here.
					pixelAccessor.ReadPixelIndex(source.cxPixMax - x, source.cyPixMax - y, ref source);

					target.byRed = source.byRed;
					target.GreenValue = source.GreenValue;
					target.BlueValue = source.BlueValue;
					target.PaletteIndex = source.PaletteIndex;

					pixelAccessor.WritePixel(x, y, ref target);
				}

				// 进度条指示值更新。
				if (!effect.ReportProgress(y, target.cyPixMax, progress.Start, progress.iEnd))
				{	// 操作被强行中断。
					effect.errorStatus = Error.How;
					return succeeded;
				}
			}

			#endregion


			// 实例化旋转结果是合法的。
			succeeded = true;

			// 返回操作结果。
			return succeeded;
		}

		/// <summary>实行图像旋转操作。（CCW270度）</summary>
		/// <param name="source">图像内部集合(INPUT)。</param>
		/// <param name="target">图像内部集合(OUTPUT)。</param>
		/// <param name="background">旋转后用来填充的RGB颜色。</param>
		/// <param name="keepSize">保持原始尺寸标志。</param>
		/// <param name="progress">进度条。</param>
		/// <returns>true(成功) 或者 false(失败)。</returns>
		private bool RotateBy270(ref BMPINFO source, ref BMPINFO target, RGB background, bool keepSize, PROGRESS progress)
		{
			// 存储需要调用操作是否返回成功。
			bool succeeded = false;

			int x, y;
			int columnOffset = 0;
			int rowOffset = 0;

			target.bPalRgb = false;

			#region 源图像->目标图像的转换

			// Same centring offsets as in the 90-degree routine.
			if (keepSize)
			{	// 保持原始尺寸时，使旋转结果居中的偏移量。
				columnOffset = (target.PixelHeight - target.PixelWidth) / 2;
				rowOffset = target.PixelHeight - target.PixelWidth - columnOffset;
			}

			for (y = 0; y < target.PixelHeight; y++)
			{
				for (x = 0; x < target.PixelWidth; x++)
				{
					// Output row y takes source column y and output column x takes source row
					// cyPixMax - x, so the source's left edge becomes the top row: a clockwise
					// quarter turn, which is 270 degrees counterclockwise. The offsets are
					// subtracted because both axes run the other way.
					if (pixelAccessor.ReadPixelIndex(y - rowOffset, source.cyPixMax - x - columnOffset, ref source))
					{
						target.byRed = source.byRed;
						target.GreenValue = source.GreenValue;
						target.BlueValue = source.BlueValue;
						target.PaletteIndex = source.PaletteIndex;
					}
					else
					{
						target.byRed = background.byRed;
						target.GreenValue = background.byGre;
						target.BlueValue = background.byBlu;
						target.PaletteIndex = background.byRev;
					}

					pixelAccessor.WritePixel(x, y, ref target);
				}

				// 进度条指示值更新。
				if (!effect.ReportProgress(y, target.cyPixMax, progress.Start, progress.iEnd))
				{	// 操作被强行中断。
					effect.errorStatus = Error.How;
					return succeeded;
				}
			}

			#endregion


			// 实例化旋转结果是合法的。
			succeeded = true;

			// 返回操作结果。
			return succeeded;
		}

		/// <summary>实行图像旋转操作。（CCW任意）</summary>
		/// <param name="source">图像内部集合(INPUT)。</param>
		/// <param name="target">图像内部集合(OUTPUT)。</param>
		/// <param name="sourceExtent">原始图像区域(INPUT)。</param>
		/// <param name="targetExtent">旋转后的图像范围(INPUT)。</param>
		/// <param name="angle">需要旋转的角度，以0.01度为单位。</param>
		/// <param name="background">旋转后用来填充的RGB颜色。</param>
		/// <param name="progress">进度条。</param>
		/// <returns>true(成功) 或者 false(失败)。</returns>
		private bool RotateArbitrary(ref BMPINFO source, ref BMPINFO target, PROCEXT sourceExtent, PROCEXT targetExtent, int angle, RGB background, PROGRESS progress)
		{
			// 存储需要调用操作是否返回成功。
			bool succeeded = false;

			// Works backwards from the output: each pixel of targetExtent, in centred coordinates,
			// is turned by the positive angle, undoing the negated rotation used to size the
			// output, and takes the colour of the source pixel it lands on.
			int x, y, sourceX, sourceY, offsetX, offsetY, targetX, targetY;
			// 正弦和余弦
			double sinValue = Math.Sin(angle / 100.0 * Pi / 180.0);
			double cosValue = Math.Cos(angle / 100.0 * Pi / 180.0);

			#region 最近邻取样旋转

			// Both loops include EndY and EndX, so they cover EndX - StartX + 1 columns, the width
			// RotatePixelData allocated for arbitrary angles or the source width under keepSize.
			for (y = targetExtent.StartY; y <= targetExtent.EndY; y++)
			{
				for (x = targetExtent.StartX; x <= targetExtent.EndX; x++)
				{
					// At angle 4500, output point (2, 0) maps to about (1.41, 1.41), which
					// truncates to source point (1, 1).
					double mappedX = cosValue * x - sinValue * y;
					double mappedY = sinValue * x + cosValue * y;

					// 向零取整得到源图像坐标。
					sourceX = (int)mappedX;
					// Casting truncates toward zero, so both -0.7 and 0.7 select 0.
					sourceY = (int)mappedY;

					// Subtracting StartX and StartY turns centred coordinates into 0-based output
					// positions.
					targetX = x - targetExtent.StartX;
					targetY = y - targetExtent.StartY;

					// Positions outside sourceExtent get the background; this fills the corners of
					// an expanded output and clips the rotated image when the output kept its
					// size.
					if (sourceX < sourceExtent.StartX || sourceX > sourceExtent.EndX || sourceY < sourceExtent.StartY || sourceY > sourceExtent.EndY)
					{
						// 超出源图像范围时使用背景色。
						target.byRed = background.byRed;
						target.GreenValue = background.byGre;
						target.BlueValue = background.byBlu;

						target.PaletteIndex = background.byRev;
					}
					else
					{
						// 源图像偏移量。
						offsetX = sourceX - sourceExtent.StartX;
						// The offsets turn the centred source coordinate back into a 0-based
						// pixel: with StartX -2, sourceX 1 reads column 3.
						offsetY = sourceY - sourceExtent.StartY;

						// 基准源图像移动到该位置。
						pixelAccessor.ReadPixelIndex(offsetX, offsetY, ref source);

						// 给结果位图的分量赋值。
						target.byRed = source.byRed;
						target.GreenValue = source.GreenValue;
						target.BlueValue = source.BlueValue;
						target.PaletteIndex = source.PaletteIndex;
					}

					// 即为旋转后的图像。
					pixelAccessor.WritePixel(targetX, targetY, ref target);
				}

				// 进度条指示值更新。
				if (!effect.ReportProgress(y - targetExtent.StartY, targetExtent.EndY - targetExtent.StartY, progress.Start, progress.iEnd))
				{	// 操作被强行中断。
					// Progress counts rows of the extent rather than of the bitmap, since y runs
					// over centred coordinates.
					effect.errorStatus = Error.How;
					return succeeded;
				}
			}

			#endregion


			// 实例化旋转结果是合法的。
			succeeded = true;

			// 返回操作结果。
			return succeeded;
		}

		/// <summary>实行图像旋转操作。（CCW任意）（双线性插值）</summary>
		/// <param name="source">图像内部集合(INPUT)。</param>
		/// <param name="target">图像内部集合(OUTPUT)。</param>
		/// <param name="sourceExtent">原始图像区域(INPUT)。</param>
		/// <param name="targetExtent">旋转后的图像范围(INPUT)。</param>
		/// <param name="angle">需要旋转的角度，以0.01度为单位。</param>
		/// <param name="background">旋转后用来填充的RGB颜色。</param>
		/// <param name="progress">进度条。</param>
		/// <returns>true(成功) 或者 false(失败)。</returns>
		private bool RotateArbitraryBilinear(ref BMPINFO source, ref BMPINFO target, PROCEXT sourceExtent, PROCEXT targetExtent, int angle, RGB background, PROGRESS progress)
		{
			// 存储需要调用操作是否返回成功。
			bool succeeded = false;

			// Suffix 00 is the truncated base pixel, 10 the next pixel along X, 01 the next along
			// Y and 11 the diagonal one; each keeps red, green, blue and palette index.
			byte red00, red10, red01, red11, green00;
			byte green10, green01, green11, blue00, blue10;
			byte blue01, blue11, pal00, pal10, pal01, pal11;

			int x, y, sourceX, sourceY, offsetX, offsetY;

			// 正弦和余弦。
			double sinValue = Math.Sin(angle / 100.0 * Pi / 180.0);
			double cosValue = Math.Cos(angle / 100.0 * Pi / 180.0);

			#region 双线性插值旋转

			for (y = targetExtent.StartY; y <= targetExtent.EndY; y++)
			{
				for (x = targetExtent.StartX; x <= targetExtent.EndX; x++)
				{
					// 计算对应的源图像坐标。
					double mappedX = cosValue * x - sinValue * y;
					// Same inverse mapping as the nearest-neighbour routine; the fractional part
					// left by truncation becomes the blend weight.
					double mappedY = sinValue * x + cosValue * y;

					// 向零取整得到基准点坐标。
					sourceX = (int)mappedX;
					sourceY = (int)mappedY;

					// Only the base pixel must lie inside the source; neighbours are checked
					// separately below.
					if (sourceX < sourceExtent.StartX || sourceX > sourceExtent.EndX || sourceY < sourceExtent.StartY || sourceY > sourceExtent.EndY)
					{	// 超出源图像范围的场合。

						// 给结果位图的分量赋值。
						target.byRed = background.byRed;
						target.GreenValue = background.byGre;
						target.BlueValue = background.byBlu;

						target.PaletteIndex = background.byRev;
					}
					else
					{	// 运算显示效果初始化。

						// 源图像偏移量。
						offsetX = sourceX - sourceExtent.StartX;
						offsetY = sourceY - sourceExtent.StartY;

						// 基准源图像移动到该位置。
						pixelAccessor.ReadPixelIndex(offsetX, offsetY, ref source);

						// 基准点及相邻点的颜色初始化。
						red00 = source.byRed;
						green00 = source.GreenValue;
						blue00 = source.BlueValue;
						pal00 = source.PaletteIndex;

						// Neighbours default to the background, so at the source's edges the
						// missing side blends with the fill colour rather than repeating an edge
						// pixel.
						red11 = red01 = red10 = background.byRed;
						green11 = green01 = green10 = background.byGre;
						blue11 = blue01 = blue10 = background.byBlu;
						pal11 = pal01 = pal10 = background.byRev;

						// 设置偏移量(差值)。
						double fractionX = Math.Abs(mappedX - sourceX);
						// 设置偏移量(差值)。
						double fractionY = Math.Abs(mappedY - sourceY);

						// Truncation moves toward zero, so the second sample sits one step further
						// from the centre: +1 on X when mappedX is positive and -1 otherwise, and
						// likewise on Y. The four branches are these sign combinations, and
						// fractionX and fractionY are the distances from the base pixel in that
						// outward direction.
						if (mappedX > 0 && mappedY <= 0)
						{	// 第一象限

							// A neighbour is read only when it lies inside the source, with
							// cxPixMax bounding the + side on X here.
							if (offsetX < source.cxPixMax)
							{	// +x, 0y

								// 设置基准点右边。
								pixelAccessor.ReadPixelIndex(offsetX + 1, offsetY, ref source);

								red10 = source.byRed;
								green10 = source.GreenValue;
								blue10 = source.BlueValue;
								pal10 = source.PaletteIndex;
							}

							if (offsetY > 0)
							{	// 0x, -y

								// 设置基准点下边。
								pixelAccessor.ReadPixelIndex(offsetX, offsetY - 1, ref source);

								red01 = source.byRed;
								green01 = source.GreenValue;
								blue01 = source.BlueValue;
								pal01 = source.PaletteIndex;
							}

							if (offsetX < source.cxPixMax && offsetY > 0)
							{	// +x, -y

								// 设置基准点右下边。
								pixelAccessor.ReadPixelIndex(offsetX + 1, offsetY - 1, ref source);

								red11 = source.byRed;
								green11 = source.GreenValue;
								blue11 = source.BlueValue;
								pal11 = source.PaletteIndex;
							}
						}
						else if (mappedX <= 0 && mappedY <= 0)
						{	// 第二象限

							// With mappedX not positive, the X neighbour is the pixel to the left,
							// which needs offsetX above 0.
							if (offsetX > 0)
							{	// -x, 0y

								// 设置基准点左边。
								pixelAccessor.ReadPixelIndex(offsetX - 1, offsetY, ref source);

								red10 = source.byRed;
								green10 = source.GreenValue;
								blue10 = source.BlueValue;
								pal10 = source.PaletteIndex;
							}

							if (offsetY > 0)
							{	// 0x, -y

								// 设置基准点下边。
								pixelAccessor.ReadPixelIndex(offsetX, offsetY - 1, ref source);

								red01 = source.byRed;
								green01 = source.GreenValue;
								blue01 = source.BlueValue;
								pal01 = source.PaletteIndex;
							}

							if (offsetX > 0 && offsetY > 0)
							{	// -x, -y

								// 设置基准点左下边。
								pixelAccessor.ReadPixelIndex(offsetX - 1, offsetY - 1, ref source);

								red11 = source.byRed;
								green11 = source.GreenValue;
								blue11 = source.BlueValue;
								pal11 = source.PaletteIndex;
							}
						}
						else if (mappedX <= 0 && mappedY > 0)
						{	// 第三象限

							if (offsetX > 0)
							{	// -x, 0y

								// 设置基准点左边。
								pixelAccessor.ReadPixelIndex(offsetX - 1, offsetY, ref source);

								red10 = source.byRed;
								green10 = source.GreenValue;
								blue10 = source.BlueValue;
								pal10 = source.PaletteIndex;
							}

							// With mappedY positive, the Y neighbour is the next row, which needs
							// offsetY below cyPixMax.
							if (offsetY < source.cyPixMax)
							{	// 0x, +y

								// 设置基准点上边。
								pixelAccessor.ReadPixelIndex(offsetX, offsetY + 1, ref source);

								red01 = source.byRed;
								green01 = source.GreenValue;
								blue01 = source.BlueValue;
								pal01 = source.PaletteIndex;
							}

							if (offsetX > 0 && offsetY < source.cyPixMax)
							{	// -x, +y

								// 设置基准点左上边。
								pixelAccessor.ReadPixelIndex(offsetX - 1, offsetY + 1, ref source);

								red11 = source.byRed;
								green11 = source.GreenValue;
								blue11 = source.BlueValue;
								pal11 = source.PaletteIndex;
							}
						}
						else if (mappedX > 0 && mappedY > 0)
						{	// 第四象限

							if (offsetX < source.cxPixMax)
							{	// +x, 0y

								// 设置基准点右边。
								pixelAccessor.ReadPixelIndex(offsetX + 1, offsetY, ref source);

								red10 = source.byRed;
								green10 = source.GreenValue;
								blue10 = source.BlueValue;
								pal10 = source.PaletteIndex;
							}

							if (offsetY < source.cyPixMax)
							{	// 0x, +y

								// 设置基准点上边。
								pixelAccessor.ReadPixelIndex(offsetX, offsetY + 1, ref source);

								red01 = source.byRed;
								green01 = source.GreenValue;
								blue01 = source.BlueValue;
								pal01 = source.PaletteIndex;
							}

							if (offsetX < source.cxPixMax && offsetY < source.cyPixMax)
							{	// +x, +y

								// 设置基准点右上边。
								pixelAccessor.ReadPixelIndex(offsetX + 1, offsetY + 1, ref source);

								red11 = source.byRed;
								green11 = source.GreenValue;
								blue11 = source.BlueValue;
								pal11 = source.PaletteIndex;
							}
						}

						// 给结果位图的分量赋值。
						if (target.iPixBit > 8)
						{
							// Bilinear blend: interpolate along X on both rows, then along Y, and
							// add 0.5 so the cast rounds. With fractionX 0.25, fractionY 0, red00
							// 100 and red10 200 the result is 0.75 x 100 + 0.25 x 200 = 125.
							target.byRed = (byte)((1 - fractionY) * ((1 - fractionX) * red00 + fractionX * red10) + fractionY * ((1 - fractionX) * red01 + fractionX * red11) + 0.5);
							target.GreenValue = (byte)((1 - fractionY) * ((1 - fractionX) * green00 + fractionX * green10) + fractionY * ((1 - fractionX) * green01 + fractionX * green11) + 0.5);
							target.BlueValue = (byte)((1 - fractionY) * ((1 - fractionX) * blue00 + fractionX * blue10) + fractionY * ((1 - fractionX) * blue01 + fractionX * blue11) + 0.5);
						}
						else
						{
							// Palette targets blend the indices themselves, which RotateBuffer
							// only allows for gray 8-bit images.
							target.PaletteIndex = (byte)((1 - fractionY) * ((1 - fractionX) * pal00 + fractionX * pal10) + fractionY * ((1 - fractionX) * pal01 + fractionX * pal11) + 0.5);
						}
					}

					// 即为旋转后的图像。
					pixelAccessor.WritePixel(x - targetExtent.StartX, y - targetExtent.StartY, ref target);
				}

				// 进度条指示值更新。
				if (!effect.ReportProgress(y - targetExtent.StartY, targetExtent.EndY - targetExtent.StartY, progress.Start, progress.iEnd))
				{	// 操作被强行中断。
					// A cancel leaves the rows already written; RotatePixelData then discards the
					// whole output because of the false return.
					effect.errorStatus = Error.How;
					return succeeded;
				}
			}

			#endregion


			// 实例化旋转结果是合法的。
			succeeded = true;

			// 返回操作结果。
			return succeeded;
		}

		#endregion
	}
}
