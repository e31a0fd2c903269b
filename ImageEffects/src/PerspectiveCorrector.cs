/*
 * Straightens a four-cornered region picked on the source image into an upright rectangle.
 * WarpQuadrilateral clamps the corners taken from effect.selectionPoints and orders them with
 * SortPoints: the two corners with the smallest X come first, the lower one at index 0, then the
 * two with the largest X, the upper one at index 2. The output size comes from the inner left,
 * right, top and bottom corner coordinates. It then walks every source pixel of the region's
 * bounding box, inverts the bilinear map from the unit square onto the region to find that pixel's
 * output position, and writes it there. SiftPoints and SwapPoints carry out the heap sort used by
 * SortPoints.
 */
using System;
using System.Drawing;
using Gartavan.ImageKit;

namespace ImageEffects
{
    /// <summary>
    /// 图像校正功能
    /// </summary>
    internal class PerspectiveCorrector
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
        internal PerspectiveCorrector(Effect effect)
        {
            // Both helpers share this Effect, which carries the source image, the selection
            // points, the output image and the error status.
            this.effect = effect;
            this.pixelAccessor = new BitmapPixelAccessor(this.effect);
            this.areaSelector = new AreaSelector(this.effect);
        }

        /// <summary>
        /// 校正位图
        /// </summary>
        /// <returns>校正结果</returns>
        internal bool WarpQuadrilateral()
        {
            // WarpQuadrilateral reads the source from effect.sourceImage and the four picked corners from
            // effect.selectionPoints, and leaves the upright result in effect.destinationImage; on any failure it returns
            // false, sets effect.errorStatus where the check is made here, and disposes and clears
            // effect.destinationImage.
            Bitmap bmpStart = null;
            Bitmap bmpDest = null;
            BMPINFO ciInf = new BMPINFO();
            BMPINFO cdInf = new BMPINFO();

            // Holds a local copy of the four corners; Point is a value type, so clamping and
            // sorting here leave effect.selectionPoints unchanged.
            Point[] ptsXY = new Point[4];

            // Stays false until the last row has been processed; while it is false, the finally
            // block disposes the output.
            bool bResult = false;

            try
            {
                // 取得原图像信息
                if (!pixelAccessor.LockBitmapData(bmpStart = (Bitmap)effect.sourceImage, ref ciInf, ALL_COLORS))
                    return bResult;

                // 校验四边形顶点
                if (effect.selectionPoints.Length < 4 || effect.selectionPoints.Length < 4)
                    { effect.errorStatus = Error.PAR_ERR; return bResult; }

                // 校正四边形顶点坐标
                for (int iArr = 0; iArr < 4; iArr++)
                {
                    // Each corner is copied and clamped into 0..cxPixMax and 0..cyPixMax; for
                    // example, with cyPixMax 479, a Y of 900 becomes 479.
                    ptsXY[iArr] = effect.selectionPoints[iArr];
                    ptsXY[iArr].X = ptsXY[iArr].X < 0 ? 0 : ptsXY[iArr].X > ciInf.cxPixMax ? ciInf.cxPixMax : ptsXY[iArr].X;
                    ptsXY[iArr].Y = ptsXY[iArr].Y < 0 ? 0 : ptsXY[iArr].Y > ciInf.cyPixMax ? ciInf.cyPixMax : ptsXY[iArr].Y;
                }

                // 按顶点 X 值升序排列顶点坐标
                this.SortPoints(ref ptsXY);

                // 使 1-2 点 Y 坐标相同为左上角
                if(ptsXY[0].Y < ptsXY[1].Y)
                    this.SwapPoints(ref ptsXY[0], ref ptsXY[1]);

                // 使 3-4 点 Y 坐标相同为左上角
                if (ptsXY[3].Y < ptsXY[2].Y)
                    this.SwapPoints(ref ptsXY[3], ref ptsXY[2]);

                int xDes, yDes;
                int cxCopy, cyCopy;

                // 取得矩形边框
                int xMin = Math.Max(ptsXY[0].X, ptsXY[1].X);    // 左边界
                // Inner edges of the region: the larger left X, the smaller right X, the larger
                // top Y and the smaller bottom Y. For example, the corners (10,100), (20,10),
                // (200,15) and (190,110), once sorted, give 20, 190, 15 and 100.
                int xMax = Math.Min(ptsXY[2].X, ptsXY[3].X);    // 右边界
                int yMin = Math.Max(ptsXY[1].Y, ptsXY[2].Y);    // 上边界
                int yMax = Math.Min(ptsXY[0].Y, ptsXY[3].Y);    // 下边界

                // 取得边框象素
                cxCopy = xMax - xMin;
                // The inner rectangle sets the output size, which is 170×85 pixels in that
                // example; the check below requires both sides to be larger than 2.
                cyCopy = yMax - yMin;

                // 四边形范围错误
                if (cxCopy <= 2 || cyCopy <= 2)
                    { effect.errorStatus = Error.PAR_ERR; return bResult; }

                // 建立图像对象
                try { effect.destinationImage = new Bitmap(cxCopy, cyCopy, effect.sourceImage.PixelFormat); }
                catch { effect.errorStatus = Error.LOW_MEM; return bResult; }

                // 取得目的图像信息
                if (!pixelAccessor.LockBitmapData(bmpDest = (Bitmap)effect.destinationImage, ref cdInf, ALL_COLORS))
                    return bResult;

                // 原图像精度
                bmpDest.SetResolution(bmpStart.HorizontalResolution, bmpStart.VerticalResolution);

                // 8位图调色板
                if (cdInf.iPixBit <= 8)
                {
                    // For indexed formats, the destination palette takes the source entries, and
                    // any entries beyond the source's count are set to black.
                    for (int iArr = 0; iArr < cdInf.iPalCnt; iArr++)
                    {
                        if (iArr < ciInf.iPalCnt)
                        {
                            cdInf.rgbPal[iArr].byRed = ciInf.rgbPal[iArr].byRed;
                            cdInf.rgbPal[iArr].byGre = ciInf.rgbPal[iArr].byGre;
                            cdInf.rgbPal[iArr].byBlu = ciInf.rgbPal[iArr].byBlu;
                        }
                        else
                        {
                            cdInf.rgbPal[iArr].byRed = 0;
                            cdInf.rgbPal[iArr].byGre = 0;
                            cdInf.rgbPal[iArr].byBlu = 0;
                        }
                    }
                }

                int cx, cy, xMint, xMaxt;

                double fAreaAll;
                // fAreaAll is the cross product of the edges from corner 0 to corner 3 and from
                // corner 0 to corner 1. It is zero when those three corners are collinear, and
                // every coordinate below is divided by it, so that case is rejected.
                if ((fAreaAll = (ptsXY[3].X - ptsXY[0].X) * (ptsXY[1].Y - ptsXY[0].Y)
                              - (ptsXY[3].Y - ptsXY[0].Y) * (ptsXY[1].X - ptsXY[0].X)) == 0)
                    { effect.errorStatus = Error.PAR_ERR; return bResult; }

                // fAreaDx and fAreaDy place corner 2 in the skewed frame whose axes are edge 0→3
                // and edge 0→1. For a parallelogram, corner 2 sits at (1, 1) in that frame and the
                // bilinear correction below vanishes.
                double fAreaDx = ((ptsXY[1].Y - ptsXY[0].Y) * (ptsXY[2].X - ptsXY[0].X) - (ptsXY[1].X - ptsXY[0].X) * (ptsXY[2].Y - ptsXY[0].Y)) / fAreaAll;
                double fAreaDy = (-(ptsXY[3].Y - ptsXY[0].Y) * (ptsXY[2].X - ptsXY[0].X) + (ptsXY[3].X - ptsXY[0].X) * (ptsXY[2].Y - ptsXY[0].Y)) / fAreaAll;

                // 读取 1-2 和 4-3 两点坐标
                xMint = Math.Min(ptsXY[0].X, ptsXY[1].X);
                xMaxt = Math.Max(ptsXY[2].X, ptsXY[3].X);
                // yMin and yMax are reused for the outer bounding box, so the scan covers every
                // pixel the region can touch; the upper bounds are exclusive.
                yMin = Math.Min(ptsXY[1].Y, ptsXY[2].Y);
                yMax = Math.Max(ptsXY[0].Y, ptsXY[3].Y);

                // After each row, progress is reported as the row index within the box against the
                // last row index; a false return sets Error.CANCEL and returns false.
                for (cy = yMin; cy < yMax; cy++)
                {
                    for (cx = xMint; cx < xMaxt; cx++)
                    {

                        // Each source pixel is read once, and its channels and palette index are
                        // copied into cdInf, so a single write path serves both RGB and indexed
                        // formats.
                        pixelAccessor.ReadPixelIndex(cx, cy, ref ciInf);

                        // 取得起始图像
                        cdInf.byRed = ciInf.byRed;
                        cdInf.GreenValue = ciInf.GreenValue;
                        cdInf.BlueValue = ciInf.BlueValue;
                        cdInf.PaletteIndex = ciInf.PaletteIndex;

                        // pu and pv are this pixel's coordinates in the same skewed frame: pu runs
                        // along edge 0→3, pv along edge 0→1, and both are 0 at corner 0.
                        double pu = ((ptsXY[1].Y - ptsXY[0].Y) * (cx - ptsXY[0].X) - (ptsXY[1].X - ptsXY[0].X) * (cy - ptsXY[0].Y)) / fAreaAll;
                        double pv = (-(ptsXY[3].Y - ptsXY[0].Y) * (cx - ptsXY[0].X) + (ptsXY[3].X - ptsXY[0].X) * (cy - ptsXY[0].Y)) / fAreaAll;
                        // Solving u = s(1 + (Dx−1)t) and v = t(1 + (Dy−1)s) for the unit-square
                        // coordinates s and t gives a quadratic whose discriminant is ga, and 1 +
                        // az is its linear coefficient. When the discriminant is negative there is
                        // no real solution, so the pixel is skipped.
                        double az = pv * (fAreaDx - 1) - pu * (fAreaDy - 1);
                        double ga, ga0, ga1;
                        if ((ga = (1.0 + az) * (1.0 + az) + 4.0 * pu * (fAreaDy - 1)) < 0)
                            continue;

                        // Both roots use the rationalised form 2c/(B + √disc), which stays finite
                        // when the quadratic term is zero. ga1 is the denominator for s and ga0
                        // the denominator for t; a denominator below 0.0001 skips the pixel.
                        ga = Math.Sqrt(ga);
                        if ((ga0 = 1.0 - az + ga) < 0.0001
                              || (ga1 = 1.0 + az + ga) < 0.0001)
                            continue;

                        double xt;
                        // s runs left to right across the output, and t runs from the bottom edge
                        // (t = 0, row cyCopy) up to the top. For a parallelogram with cxCopy 170
                        // and cyCopy 85, u = 0.5 and v = 0.25 give xDes 85 and yDes (int)63.75 =
                        // 63.
                        xt = 2.0 * pv / ga0;
                        xDes = (int)((2.0 * pu / ga1) * cxCopy);
                        yDes = (int)(cyCopy - xt * cyCopy);

                        // Positions that fall outside the output are dropped. A kept value is then
                        // also written one pixel to the right and one pixel down, when those
                        // pixels exist, so gaps left by truncation between neighbouring source
                        // pixels are covered.
                        if (xDes >= cxCopy || xDes < 0 || yDes >= cyCopy || yDes < 0)
                            continue;

                        // 进行多重写入校验，避免因位移小数点的原因而造成的多点失真
                        // 校正左上角象素
                        if (xDes >= 0 && xDes < cdInf.PixelWidth
                              && yDes >= 0 && yDes < cdInf.PixelHeight)
                            this.pixelAccessor.WritePixel(xDes, yDes, ref cdInf);

                        // 校正右上角象素，可能存在，需检测
                        if (xDes < cdInf.PixelWidth - 1 && xDes >= -1
                              && yDes < cdInf.PixelHeight && yDes >= 0)
                            this.pixelAccessor.WritePixel(xDes + 1, yDes, ref cdInf);

                        // 校正左下角象素，可能存在，需检测
                        if (xDes < cdInf.PixelWidth && xDes >= 0
                              && yDes < cdInf.PixelHeight - 1 && yDes >= -1)
                            this.pixelAccessor.WritePixel(xDes, yDes + 1, ref cdInf);

                        // 仅复制右下角象素，会造成裂缝，不复制
                    }

                    // 报告进度
                    if (!effect.ReportProgress(cy - yMin, yMax - yMin - 1, 0, 100))
                        { effect.errorStatus = Error.CANCEL; return bResult; }
                }

                // 完成操作
                bResult = true;
            }
            finally
            {
                // 提交修改
                pixelAccessor.UnlockBitmapData(bmpDest, ref cdInf);
                // Runs on every exit, so both bitmaps are unlocked; on failure or cancellation the
                // output is disposed and effect.destinationImage is left null.
                pixelAccessor.UnlockBitmapData(bmpStart, ref ciInf);

                // 失败时释放目的图片
                if (!bResult && effect.destinationImage != null)
                    { effect.destinationImage.Dispose(); effect.destinationImage = null; }
            }

            return bResult;
        }

        /// <summary>
        /// 交换两点点坐标
        /// </summary>
        /// <param name="pt1">点1</param>
        /// <param name="pt2">点2</param>
        private void SwapPoints(ref Point pt1, ref Point pt2)
        {
            Point ptTmp = new Point();

            ptTmp = pt1;
            pt1 = pt2;
            pt2 = ptTmp;
        }

        /// <summary>
        /// 对给定范围的点排序
        /// </summary>
        /// <param name="iStart">起始下标</param>
        /// <param name="iEnd">最后下标</param>
        /// <param name="pts">排序点列</param>
        private void SiftPoints(int iStart, int iEnd, ref Point[] pts)
        {
            // Moves pts[iStart] down a max-heap on X over indices iStart..iEnd. The children of
            // node i are read at 2i and 2i+1, so for the root the first candidate is the root
            // itself and only pts[1] can be swapped up; node 1 has children 2 and 3.
            for (int j = iStart * 2; j <= iEnd; j = iStart * 2)
            {
                // Picks the child with the larger X; on a tie, the left child is kept.
                if (j < iEnd && pts[j + 1].X > pts[j].X) j++;
                // The sift stops once the parent's X is at least the larger child's X, so equal X
                // values are never swapped.
                if (pts[iStart].X >= pts[j].X)
                    break;

                this.SwapPoints(ref pts[iStart], ref pts[j]);
                // Continues from the slot the parent moved into; the loop ends when 2·iStart
                // passes iEnd.
                iStart = j;
            }
        }

        /// <summary>
        /// 按顶点 X 值升序排列顶点坐标
        /// </summary>
        /// <param name="pts">顶点坐标</param>
        private void SortPoints(ref Point[] pts)
        {
            Point ptTmp = new Point();

            // m is the last index of the four corners. Building runs from index 1 down to 0 so
            // that node 1 is already a heap when the root is sifted.
            int j, m = 3;
            for (j = m / 2; j >= 0; j--)
                this.SiftPoints(j, m, ref pts);

            // Each pass swaps the largest remaining X into slot j and re-sifts the rest, which
            // leaves the corners in ascending X; for example, X values 200, 10, 190, 20 end as 10,
            // 20, 190, 200.
            for (j = m; j > 0; j--)
            {
                this.SwapPoints(ref pts[0], ref pts[j]);
                this.SiftPoints(0, j - 1, ref pts);
            }

            //使第二点Y值大于或等于第一点Y值
            if (pts[1].Y > pts[0].Y)
            {
                // Of the two smallest-X corners, the one with the larger Y (the lower one in the
                // image) goes to index 0.
                ptTmp = pts[0];
                pts[0] = pts[1];
                pts[1] = ptTmp;
            }

            //使第三点Y值大于或等于第四点Y值
            if (pts[2].Y > pts[3].Y)
            {
                // Of the two largest-X corners, the one with the larger Y ends at index 3, so
                // index 2 holds the upper one.
                ptTmp = pts[2];
                pts[2] = pts[3];
                pts[3] = ptTmp;
            }
        }
    }
}
