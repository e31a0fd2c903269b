/*
 * Bends the pixels inside the ellipse inscribed in the selection rectangle as if they were seen
 * through a curved refracting surface. ApplyCircularWarp locks effect.sourceImage and gets the
 * rectangle and an optional mask from AreaSelector. It then clones the source into
 * effect.destinationImage, locks the clone, and maps each selected pixel of the rectangle back to
 * a fractional source position that BitmapPixelAccessor samples. The output starts as a clone, so
 * any pixel that is not written keeps its source value. The finally block unlocks every bitmap
 * and, when the run failed or was cancelled, disposes the clone.
 */
using System;
using System.Drawing;
using Gartavan.ImageKit;

namespace ImageEffects
{
    /// <summary>
    /// 图像凹陷功能
    /// </summary>
    internal class CircleWarper
    {
        /// <summary>
        /// 不透明原色
        /// </summary>
        private const byte AVALUE_RED = 0x01;

        /// <summary>
        /// 不透明绿色
        /// </summary>
        private const byte AVALUE_GREEN = 0x02;

        /// <summary>
        /// 不透明蓝色
        /// </summary>
        private const byte AVALUE_BLUE = 0x04;

        /// <summary>
        /// 半透明原色
        /// </summary>
        private const byte APIECE_RED = 0x08;

        /// <summary>
        /// 半透明绿色
        /// </summary>
        private const byte APIECE_GREEN = 0x10;

        /// <summary>
        /// 半透明蓝色
        /// </summary>
        private const byte APIECE_BLUE = 0x20;

        /// <summary>
        /// 半透明透明色
        /// </summary>
        private const byte APIECE_PREP = 0x40;

        /// <summary>
        /// 不透明颜色
        /// </summary>
        private const byte AVALUE_COLORS = (AVALUE_RED | AVALUE_GREEN | AVALUE_BLUE);

        /// <summary>
        /// 半透明颜色
        /// </summary>
        private const byte APIECE_COLORS = (APIECE_RED | APIECE_GREEN | APIECE_BLUE | APIECE_PREP);

        /// <summary>
        /// 原色
        /// </summary>
        private const byte ALL_COLORS = (AVALUE_COLORS | APIECE_COLORS);

        /// <summary>
        /// 完全透明
        /// </summary>
        private const byte ALPHA_CLEAR = 0x00;

        /// <summary>
        /// 完全不透
        /// </summary>
        private const byte ALPHA_SOLID = 0xFF;

        /// <summary>
        /// Π
        /// </summary>
        private const double PI = 3.141592653589793;

        /// <summary>
        /// 1/2Π
        /// </summary>
        private const double HALF_PI = 1.5707963267948966;

        /// <summary>
        /// 2Π
        /// </summary>
        private const double DOUBLE_PI = 6.283185307179586;

        /// <summary>
        /// 图像处理指针
        /// </summary>
        private Effect effect;

        /// <summary>
        /// 位图调色板功能
        /// </summary>
        private BitmapPixelAccessor pixelAccessor;

        /// <summary>
        /// 位图像素功能
        /// </summary>
        private AreaSelector areaSelector;

        /// <summary>
        /// 图像处理方法
        /// </summary>
        /// <param name="effect">图像处理指针</param>
        internal CircleWarper(Effect effect)
        {
            // The accessor and the selector are built on the same Effect, so they work on the same
            // source image, destination image and error status as this class.
            this.effect = effect;
            this.pixelAccessor = new BitmapPixelAccessor(this.effect);
            this.areaSelector = new AreaSelector(this.effect);
        }

        /// <summary>
        /// 过象素凹陷位图
        /// </summary>
        /// <param name="refract">强度</param>
        /// <param name="backColor">是否替换</param>
        /// <param name="red">填充颜色红</param>
        /// <param name="green">填充颜色绿</param>
        /// <param name="blue">填充颜色蓝</param>
        /// <returns>凹陷位图结果</returns>
        internal bool ApplyCircularWarp(double refract, bool backColor, byte red, byte green, byte blue)
        {
            // ApplyCircularWarp warps effect.sourceImage inside the ellipse that fills the selection
            // rectangle and writes the result into effect.destinationImage; refract is the strength and is used
            // as a divisor.
            Bitmap bmpStart = null;
            Bitmap bmpDest = null;
            Bitmap bmpSpot = null;
            // Each BMPINFO is passed by ref to the accessor calls for one bitmap: ciInf for the
            // source, cdInf for the destination and cpInf for the mask. The warp reads sampled
            // channels from ciInf and stages the values to write in cdInf.
            BMPINFO ciInf = new BMPINFO();
            BMPINFO cdInf = new BMPINFO();
            BMPINFO cpInf = new BMPINFO();
            Rectangle rcArea = new Rectangle();

            bool bResult = false;
            // Starts at 1 so that, when there is no mask, every pixel of the rectangle counts as
            // selected; when there is a mask it is overwritten for each pixel.
            byte byLj = 1;

            try
            {
                // 取得对象信息
                if (!pixelAccessor.LockBitmapData(bmpStart = (Bitmap)effect.sourceImage, ref ciInf, APIECE_COLORS))
                    return bResult;

                // rcArea bounds both loops below; bmpSpot, when not null, is indexed with
                // coordinates relative to the top-left corner of rcArea.
                if (!areaSelector.CreateSelectionMask(ref bmpSpot, ref rcArea))
                    return bResult;

                // 没有指定区域
                if (bmpSpot == null || pixelAccessor.LockBitmapData(bmpSpot, ref cpInf, BitmapPixelAccessor.Accept1Bpp))
                {
                    // 新建和原图相同的对象
                    effect.destinationImage = (Image)effect.sourceImage.Clone();

                    // 取得对象信息
                    if (!pixelAccessor.LockBitmapData(bmpDest = (Bitmap)effect.destinationImage, ref cdInf, APIECE_COLORS))
                        return bResult;

                    int x, y;
                    double cxScale, cyScale;
                    double imin, jmin, aaElpoar;

                    // These are the semi-axes of the ellipse: a 200×100 rectangle gives cxScale
                    // 100 and cyScale 50, so imin is 10000 and jmin is 2500.
                    cxScale = rcArea.Width / 2.0;
                    cyScale = rcArea.Height / 2.0;
                    imin = cxScale * cxScale;
                    jmin = cyScale * cyScale;
                    // After each row, progress is reported as the row index within the rectangle
                    // against the last row index; a false return sets Error.CANCEL and returns
                    // false.
                    for (y = rcArea.Top; y < rcArea.Bottom; y++)
                    {
                        double kdDiis, psi, aaRad, omega, sourceX, sourceY, cdDiis, rowDiis;

                        // Vertical offset of the pixel centre from the ellipse centre, positive
                        // upward: with cyScale 50, the top row gives 49.5 and the bottom row gives
                        // −49.5.
                        rowDiis = -(y - rcArea.Top - cyScale) - 0.5;
                        psi = rowDiis * rowDiis;
                        for (x = rcArea.Left; x < rcArea.Right; x++)
                        {
                            // Horizontal offset of the pixel centre from the ellipse centre,
                            // positive to the right, so the left column of a 200-wide rectangle
                            // gives −99.5.
                            cdDiis = x - rcArea.Left - cxScale + 0.5;
                            // kdDiis and psi feed the ellipse test below, psi < b² − b²·x²/a²,
                            // which is x²/a² + y²/b² < 1. With a = b = 5, the corner pixel (−4.5,
                            // 4.5) gives 20.25 against 4.75, so it falls outside.
                            kdDiis = cdDiis * cdDiis;

                            // 指定原图没有选区
                            if (bmpSpot != null)
                            {
                                // Mask coordinates are relative to rcArea; when the index read
                                // back is zero, the pixel is left untouched in the clone.
                                pixelAccessor.ReadPixelIndex(x - rcArea.Left, y - rcArea.Top, ref cpInf);
                                byLj = cpInf.PaletteIndex;
                            }

                            // 判断象素点，计算指针
                            if (byLj != 0)
                            {
                                // 在椭圆内，变换
                                if (psi < jmin - jmin * kdDiis / imin)
                                {
                                    // The surface depth is scaled to the shorter semi-axis, so an
                                    // elongated ellipse still gets a round profile.
                                    aaElpoar = Math.Min(cxScale, cyScale);
                                    double daabelt, pxs;
                                    // Height of the surface above this pixel is r·√(1 − x²/a² −
                                    // y²/b²), where r is the shorter semi-axis. It is 0 on the
                                    // ellipse edge and r at the centre, and the radicand is
                                    // positive inside the ellipse.
                                    pxs = Math.Sqrt((1.0 - cdDiis * cdDiis / (cxScale * cxScale) - rowDiis * rowDiis / (cyScale * cyScale)) * (aaElpoar * aaElpoar));
                                    // omega is the angle of the vector (cdDiis, pxs) from the
                                    // horizontal axis and serves as the incident angle for the X
                                    // shift; near the centre column cdDiis is close to 0, so omega
                                    // is close to 90°.
                                    omega = Math.Acos(cdDiis / Math.Sqrt(cdDiis * cdDiis + pxs * pxs));
                                    // The angles follow a refraction rule with refract as the
                                    // index: sin(refracted) = sin(incident)/refract. When refract is
                                    // 1 the offset is zero and the pixel maps to itself; values
                                    // above 1 keep Asin in range.
                                    daabelt = Math.Asin(Math.Sin(HALF_PI - omega) * 1 / refract);
                                    // The angle left after refraction sets how far the sample
                                    // moves: its tangent times the surface height is the shift in
                                    // pixels.
                                    daabelt = HALF_PI - omega - daabelt;
                                    // Adding the semi-axis and the left edge of the rectangle
                                    // turns the shifted centre-relative offset back into an image
                                    // column.
                                    sourceX = cdDiis - Math.Tan(daabelt) * pxs + cxScale + rcArea.Left;
                                    // The Y shift repeats the X steps with rowDiis; the final
                                    // negation turns the upward offset back into image rows before
                                    // cyScale and the top edge are added.
                                    aaRad = Math.Acos(rowDiis / Math.Sqrt(rowDiis * rowDiis + pxs * pxs));
                                    daabelt = Math.Asin(Math.Sin(HALF_PI - aaRad) * 1 / refract);
                                    daabelt = HALF_PI - aaRad - daabelt;
                                    sourceY = -(rowDiis - Math.Tan(daabelt) * pxs) + cyScale + rcArea.Top;
                                    // The fractional position is sampled by interpolation. For
                                    // 8-bit grayscale sources the sampled level is taken from
                                    // PaletteIndex and copied into all three channels; otherwise
                                    // the three channels are copied one by one.
                                    pixelAccessor.InterpolatePixel((float)sourceX, (float)sourceY, ref ciInf);

                                    // 取得起始图像
                                    if (ciInf.bGray && ciInf.iPixBit == 8)
                                        cdInf.byRed = cdInf.GreenValue = cdInf.BlueValue = ciInf.PaletteIndex;
                                    else
                                    {
                                        cdInf.byRed = ciInf.byRed;
                                        cdInf.GreenValue = ciInf.GreenValue;
                                        cdInf.BlueValue = ciInf.BlueValue;
                                    }
                                }

                                // 在椭圆外，设置填充颜色
                                else
                                {
                                    // With backColor false, pixels outside the ellipse keep the
                                    // original values of the cloned image; with it true they are
                                    // painted with the fill colour.
                                    if (!backColor)
                                        continue;

                                    // The fill colour goes straight into cdInf, so with backColor
                                    // true every selected pixel of the rectangle that lies outside
                                    // the ellipse gets these red, green and blue values.
                                    cdInf.byRed = red;
                                    cdInf.GreenValue = green;
                                    cdInf.BlueValue = blue;
                                }

                                // 写入位图新的象素值
                                pixelAccessor.WritePixel(x, y, ref cdInf);
                            }
                        }

                        // 报告进度
                        if (!effect.ReportProgress(y - rcArea.Top, rcArea.Height - 1, 0, 100))
                            { effect.errorStatus = Error.CANCEL; return bResult; }
                    }

                    // Reached only after every row has been processed without cancellation; the
                    // finally block uses this flag to decide whether to keep the destination.
                    bResult = true;
                }
            }
            finally
            {
                // 提交修改
                pixelAccessor.UnlockBitmapData(bmpDest, ref cdInf);
                // Runs on every exit, including the early returns, so the bitmaps locked above are
                // released.
                pixelAccessor.UnlockBitmapData(bmpStart, ref ciInf);
                if (bmpSpot != null)
                {
                    pixelAccessor.UnlockBitmapData(bmpSpot, ref cpInf);
                    // The mask bitmap was created by CreateSelectionMask and is disposed here once
                    // it has been unlocked.
                    bmpSpot.Dispose();
                }

                // 失败时释放目的图片
                if (!bResult && effect.destinationImage != null)
                    { effect.destinationImage.Dispose(); effect.destinationImage = null; }
            }

            return bResult;
        }
    }
}
