/*
 * Pastes a template image onto a base image so that a chosen segment of the template lands on a
 * chosen segment of the base. The template is scaled by the ratio of the segment lengths and
 * rotated by the difference of their angles. CopyRegionWithMask validates and clamps both
 * segments, works out the scale, the rotation in hundredths of a degree and the landing offset,
 * and for modes 1 and 2 rasterises a polygon into a one-bit mask. It then passes the work to
 * ImageResizer and ImageRotator through the shared Effect's sourceImage, sourceMask,
 * destinationImage and destinationMask. GetLineAngle supplies the segment angles, and
 * GetPointDistance pairs the polygon corners.
 */
using System;
using System.Drawing;
using Gartavan.ImageKit;

namespace ImageEffects
{
    /// <summary>
    /// 图像图像缩放功能
    /// </summary>
    internal class RegionCopier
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
        /// 位图缩放处理功能
        /// </summary>
        private ImageResizer imageResizer;

        /// <summary>
        /// 位图调整处理功能
        /// </summary>
        private ImageRotator imageRotator;

        /// <summary>
        /// 进度信息
        /// </summary>
        internal PROGRESS progress;

        /// <summary>
        /// 图像图像缩放功能
        /// </summary>
        /// <param name="effect">图像处理指针</param>
        internal RegionCopier(Effect effect)
        {
            // The resizer and rotator share this Effect, which is how the template, the mask and
            // the intermediate results reach them below.
            this.effect = effect;
            this.pixelAccessor = new BitmapPixelAccessor(this.effect);
            this.imageResizer = new ImageResizer(this.effect);
            this.imageRotator = new ImageRotator(this.effect);
            // This instance's own progress range defaults to the full 0–100 span.
            this.progress.Start = 0;
            this.progress.iEnd = 100;
        }

        /// <summary>
        /// 过象素还原位图
        /// </summary>
        /// <param name="bottomImage">原图象</param>
        /// <param name="topImage">模板图象</param>
        /// <param name="cutMode">返回模式</param>
        /// <param name="x11">原点 X </param>
        /// <param name="y11">原点 Y </param>
        /// <param name="x12">决定终点 X </param>
        /// <param name="y12">决定终点 Y </param>
        /// <param name="x21">模板原点X </param>
        /// <param name="y21">模板原点Y </param>
        /// <param name="x22">模板第二点X </param>
        /// <param name="y22">模板第二点Y </param>
        /// <param name="red">填充颜色红</param>
        /// <param name="green">填充颜色绿</param>
        /// <param name="blue">填充颜色蓝</param>
        /// <returns>还原位图结果</returns>
        internal bool CopyRegionWithMask(Image bottomImage, Image topImage, int cutMode, int x11, int y11, int x12, int y12, int x21, int y21, int x22, int y22, byte red, byte green, byte blue)
        {
            // CopyRegionWithMask scales and rotates the template topImage so that its line from
            // (x21,y21) to (x22,y22) matches the source line from (x11,y11) to
            // (x12,y12), then pastes it onto bottomImage. Mode 0 pastes the whole template;
            // modes 1 and 2 keep only one side of the template line.
            Bitmap bmpOldBit = null;
            // bmpOldBit is the base image, bmpModBit the template, bmpModInvs a 24-bit scratch
            // bitmap that the mask polygon is drawn into, and bmpModifed the one-bit mask built
            // from it.
            Bitmap bmpModBit = null;
            Bitmap bmpModifed = null;
            Bitmap bmpModInvs = null;
            BMPINFO ciInf = new BMPINFO();
            BMPINFO cdInf = new BMPINFO();
            BMPINFO cpInf = new BMPINFO();
            BMPINFO cqInf = new BMPINFO();
            // Holds the five vertices of the mask polygon: the two ends of the extended template
            // line, two corners paired with those ends, and one corner chosen by cutMode.
            Point[] cdPnts = new Point[5];

            // 参数错误
            bool bResult = false;

            // Both lock calls pass Accept24Bpp, and a failed lock returns false; the checks that
            // follow set Error.PAR_ERR for coincident points or an unknown mode.
            try
            {
                // 获取原图象文件的相关信息
                if (!pixelAccessor.LockBitmapData(bmpOldBit = (Bitmap)bottomImage, ref ciInf, BitmapPixelAccessor.Accept24Bpp))
                    return bResult;

                // 获取模板图象文件的相关信息
                if (!pixelAccessor.LockBitmapData(bmpModBit = (Bitmap)topImage, ref cdInf, BitmapPixelAccessor.Accept24Bpp))
                    return bResult;

                // 起终点相同
                if ((x11 == x12 && y11 == y12) || (x21 == x22 && y21 == y22))
                    { effect.errorStatus = Error.PAR_ERR; return bResult; }

                // 校验给定模式
                if (cutMode != 0
                      && cutMode != 1
                      && cutMode != 2)
                    { effect.errorStatus = Error.PAR_ERR; return bResult; }

                // 防止位置越界
                x11 = x11 < 0 ? 0 : x11 > ciInf.cxPixMax ? ciInf.cxPixMax : x11;
                // Base points are clamped to the base image and template points to the template,
                // each within 0..cxPixMax and 0..cyPixMax.
                y11 = y11 < 0 ? 0 : y11 > ciInf.cyPixMax ? ciInf.cyPixMax : y11;
                x12 = x12 < 0 ? 0 : x12 > ciInf.cxPixMax ? ciInf.cxPixMax : x12;
                y12 = y12 < 0 ? 0 : y12 > ciInf.cyPixMax ? ciInf.cyPixMax : y12;
                x21 = x21 < 0 ? 0 : x21 > cdInf.cxPixMax ? cdInf.cxPixMax : x21;
                y21 = y21 < 0 ? 0 : y21 > cdInf.cyPixMax ? cdInf.cyPixMax : y21;
                x22 = x22 < 0 ? 0 : x22 > cdInf.cxPixMax ? cdInf.cxPixMax : x22;
                y22 = y22 < 0 ? 0 : y22 > cdInf.cyPixMax ? cdInf.cyPixMax : y22;

                // 目的象指针
                y11 = ciInf.cyPixMax - y11;
                // Y is flipped so it counts upward from the bottom row; for example, with cyPixMax
                // 99, a Y of 10 becomes 89. This lets GetLineAngle measure angles
                // counter-clockwise as on a plotted graph.
                y12 = ciInf.cyPixMax - y12;

                // 模板象指针
                y21 = cdInf.cyPixMax - y21;
                y22 = cdInf.cyPixMax - y22;

                // 计算图象方向对角线
                double fOldX = Math.Sqrt((x12 - x11) * (x12 - x11) + (y12 - y11) * (y12 - y11));
                // Segment lengths: a base segment of length 200 and a template segment of length
                // 50 give a scale of 4, and a 60×40 template is then resized to 240×160.
                double fModX = Math.Sqrt((x22 - x21) * (x22 - x21) + (y22 - y21) * (y22 - y21));
                // fScale is the source line length divided by the template line length; the two
                // points of each line were checked to differ above.
                double fScale = fOldX / fModX;

                int ccOffsetX, ccOffsetY, cdMatchX, cdMatchY;

                // 还原图象的渲染象素
                int cdDesCX = (int)(cdInf.PixelWidth * fScale);
                // The size is truncated toward zero, so a scaled width of 49.5 becomes 49.
                int cdDesCY = (int)(cdInf.PixelHeight * fScale);

                // 计算模板图象的方向与修复图象的方向夹角
                double cdOldAngel = this.GetLineAngle(x11, y11, x12, y12);
                double cdModAngel;

                cdModAngel = this.GetLineAngle(x21, y21, x22, y22);
                // The rotation is kept in hundredths of a degree, truncated toward zero: a
                // difference of 30.456° becomes 3045, cdModAngel is reused for 30.45° in radians,
                // and the same 3045 is passed to Rotate.
                int cdRotAngle = (int)((cdOldAngel - cdModAngel) * 100);
                cdModAngel = cdRotAngle / 100.0 * PI / 180.0;


                // 计算覆盖偏移值
                ccOffsetX = (int)(x21 * fScale);
                // Position of the template anchor (x21, y21) in the scaled template, with Y
                // counted upward.
                ccOffsetY = (int)(y21 * fScale);
                int ccOffsetCX = cdDesCX / 2;
                // Centre of the scaled template.
                int ccOffsetCY = cdDesCY / 2;
                // Rotates the anchor's offset from the centre by the rotation angle, giving where
                // the anchor lies relative to the centre after rotation.
                cdMatchX = (int)(Math.Cos(cdModAngel) * (ccOffsetX - ccOffsetCX) - Math.Sin(cdModAngel) * (ccOffsetY - ccOffsetCY));
                cdMatchY = (int)(Math.Sin(cdModAngel) * (ccOffsetX - ccOffsetCX) + Math.Cos(cdModAngel) * (ccOffsetY - ccOffsetCY));
                // Subtracting that offset from the base point gives the centre position, with Y
                // flipped back to top-down rows. With no rotation, a scale of 2, x21 = 10 and a
                // 40-wide template give anchor 20, centre 40 and offset −20, so x11 = 100 yields
                // cdOffsetX = 120.
                int cdOffsetX = x11 - cdMatchX;
                int cdOffsetY = ciInf.cyPixMax - (y11 - cdMatchY);

                // 新建模板图象遮罩
                if (cutMode != 0)
                {
                    // Template corners pushed 50 pixels outside, in top-down coordinates: A
                    // top-left, B top-right, C bottom-right, D bottom-left. A fill through them
                    // reaches past every edge of the template.
                    Point ptsA = new Point(-50, -50);
                    Point ptsB = new Point(cdInf.cxPixMax + 50, -50);
                    Point ptsC = new Point(cdInf.cxPixMax + 50, cdInf.cyPixMax + 50);
                    Point ptsD = new Point(-50, cdInf.cyPixMax + 50);

                    // 建立临时的 24 位位图
                    try { bmpModInvs = new Bitmap(cdInf.PixelWidth, cdInf.PixelHeight, System.Drawing.Imaging.PixelFormat.Format24bppRgb); }
                    catch { effect.errorStatus = Error.LOW_MEM; return bResult; }

                    // 取得渲染图象方向勾股线
                    if (x21 == x22)
                    {
                        // 绝对垂直方向
                        cdPnts[0].X = x21;
                        // A vertical template line runs from 10 rows past the last row (cyPixMax
                        // minus −10) to 10 rows above row 0.
                        cdPnts[0].Y = cdInf.cyPixMax - -10;
                        cdPnts[1].X = x21;
                        cdPnts[1].Y = cdInf.cyPixMax - (cdInf.cyPixMax + 10);
                    }
                    else if (y21 == y22)
                    {
                        // 绝对水平方向
                        cdPnts[0].X = -10;
                        // A horizontal line runs from 10 columns left of column 0 to 10 columns
                        // past the last column, with its Y flipped back to top-down rows.
                        cdPnts[0].Y = cdInf.cyPixMax - y21;
                        cdPnts[1].X = cdInf.cxPixMax + 10;
                        cdPnts[1].Y = cdInf.cyPixMax - y21;
                    }
                    else
                    {
                        double gb, gc;
                        int paa, pab, pac, pad, cegz, cez, egz, ez;
                        // gc and gb are the slope and intercept of the template line in upward
                        // coordinates. pab and pad are its Y at the left and right edges, and cegz
                        // and egz are its X at the bottom and top rows.
                        gc = (y22 - y21) * 1.0 / (x22 - x21);
                        gb = y21 - gc * x21;
                        paa = 0;
                        pab = pixelAccessor.RoundToInt(gb);
                        pac = cdInf.cxPixMax;
                        pad = pixelAccessor.RoundToInt(gc * cdInf.cxPixMax + gb);
                        cegz = pixelAccessor.RoundToInt(-gb / gc);
                        cez = 0;
                        egz = pixelAccessor.RoundToInt((cdInf.cyPixMax - gb) / gc);
                        ez = cdInf.cyPixMax;

                        // 斜线两端和矩形边线的交点坐标
                        if (pab >= 0 && pab <= cdInf.cyPixMax && pad >= 0 && pad <= cdInf.cyPixMax)
                        {
                            // When the line meets both side edges inside the template, its ends
                            // are placed one pixel beyond them. On a template with cxPixMax and
                            // cyPixMax of 100, a line through (0,20) and (100,80) gives ends
                            // (−1,80) and (101,20) in top-down rows.
                            cdPnts[0].X = paa - 1;
                            cdPnts[0].Y = cdInf.cyPixMax - pab;
                            cdPnts[1].X = pac + 1;
                            cdPnts[1].Y = cdInf.cyPixMax - pad;
                        }
                        else
                        {
                            // Otherwise the ends come from the bottom and top crossings, one row
                            // in from each edge: a line through (40,0) and (60,100) gives ends
                            // (40,99) and (60,1).
                            cdPnts[0].X = cegz;
                            cdPnts[0].Y = cdInf.cyPixMax - cez - 1;
                            cdPnts[1].X = egz;
                            cdPnts[1].Y = cdInf.cyPixMax - ez + 1;
                        }
                    }

                    int egy, egx;

                    // 计算四边形模板图象的方向与
                    // 存储半重叠区的整幅矩形模板图象的最近顶点
                    if (y21 < y22)
                    {
                        // In upward coordinates, y21 < y22 means the line rises from the first
                        // point to the second.
                        if (x21 < x22)
                        {
                            // 右下刺向
                            egy = this.GetPointDistance(ptsB, cdPnts[0]) + this.GetPointDistance(ptsD, cdPnts[1]);
                            // Each line end is paired with whichever of the two corners lying
                            // along the line's direction gives the shorter total distance, so the
                            // polygon's sides do not cross. For a line rising to the right, these
                            // corners are B and D.
                            egx = this.GetPointDistance(ptsB, cdPnts[1]) + this.GetPointDistance(ptsD, cdPnts[0]);
                            cdPnts[2] = egy < egx ? ptsD : ptsB;
                            cdPnts[4] = egy < egx ? ptsB : ptsD;
                            // The middle vertex decides which side is covered: for a line rising
                            // to the right, mode 1 closes the polygon through top-left A and mode
                            // 2 through bottom-right C.
                            cdPnts[3] = cutMode == 1 ? ptsA : ptsC;
                        }
                        else
                        {
                            // 左下刺向
                            egy = this.GetPointDistance(ptsA, cdPnts[0]) + this.GetPointDistance(ptsC, cdPnts[1]);
                            // For a line rising to the left, the pairing uses A and C; mode 1
                            // closes through D and mode 2 through B.
                            egx = this.GetPointDistance(ptsA, cdPnts[1]) + this.GetPointDistance(ptsC, cdPnts[0]);
                            cdPnts[2] = egy < egx ? ptsC : ptsA;
                            cdPnts[4] = egy < egx ? ptsA : ptsC;
                            cdPnts[3] = cutMode == 1 ? ptsD : ptsB;
                        }
                    }
                    else
                    {
                        if (x21 < x22)
                        {
                            // 右上刺向
                            egy = this.GetPointDistance(ptsA, cdPnts[0]) + this.GetPointDistance(ptsC, cdPnts[1]);
                            // For a line that falls or stays level toward the right, the pairing
                            // uses A and C; mode 1 closes through B and mode 2 through D.
                            egx = this.GetPointDistance(ptsA, cdPnts[1]) + this.GetPointDistance(ptsC, cdPnts[0]);
                            cdPnts[2] = egy < egx ? ptsC : ptsA;
                            cdPnts[4] = egy < egx ? ptsA : ptsC;
                            cdPnts[3] = cutMode == 1 ? ptsB : ptsD;
                        }
                        else
                        {
                            // 左上刺向
                            egy = this.GetPointDistance(ptsB, cdPnts[0]) + this.GetPointDistance(ptsD, cdPnts[1]);
                            // For a line that falls or stays level toward the left, the pairing
                            // uses B and D; mode 1 closes through C and mode 2 through A.
                            egx = this.GetPointDistance(ptsB, cdPnts[1]) + this.GetPointDistance(ptsD, cdPnts[0]);
                            cdPnts[2] = egy < egx ? ptsD : ptsB;
                            cdPnts[4] = egy < egx ? ptsB : ptsD;
                            cdPnts[3] = cutMode == 1 ? ptsC : ptsA;
                        }
                    }


                    // 提取模板图象遮罩和属性覆盖填充模式
                    System.Drawing.Graphics gh = System.Drawing.Graphics.FromImage(bmpModInvs);
                    System.Drawing.Brush br = new System.Drawing.SolidBrush(System.Drawing.Color.White);
                    // The polygon (line end, line end, corner, side corner, corner) is filled in
                    // white on the 24-bit scratch bitmap.
                    gh.FillPolygon(br, cdPnts);

                    // 强制更新所有的图形
                    gh.Dispose();

                    // 建立临时的 1 位位图作为覆盖模板
                    try { bmpModifed = new Bitmap(cdInf.PixelWidth, cdInf.PixelHeight, System.Drawing.Imaging.PixelFormat.Format1bppIndexed); }
                    catch { effect.errorStatus = Error.LOW_MEM; return bResult; }

                    int y, x;

                    // 取得临时 24 位位图和临时 1 位位图的指针
                    bool polygonLocked, maskLocked;
                    // Both locks are tried before either result is checked, and the unlocks after
                    // the loop are called for both bitmaps.
                    polygonLocked = pixelAccessor.LockBitmapData(bmpModInvs, ref cpInf, BitmapPixelAccessor.Accept24Bpp);
                    maskLocked = pixelAccessor.LockBitmapData(bmpModifed, ref cqInf, BitmapPixelAccessor.Accept1Bpp);

                    // 提取模板图象遮罩和属性覆盖填充模式
                    if (polygonLocked && maskLocked)
                    {
                        cpInf.bPalRgb = cqInf.bPalRgb = false;
                        for (y = 0; y < bmpModifed.Height; y++)
                        {
                            for (x = 0; x < bmpModifed.Width; x++)
                            {
                                // 读取覆盖模板图象遮罩指针
                                pixelAccessor.ReadPixelIndex(x, y, ref cpInf);

                                // 复制提取到的模板图象遮罩指针到修改过的遮罩层
                                cqInf.PaletteIndex = (byte)(cpInf.byRed != 0 ? 1 : 0);
                                // A mask bit is 1 where the scratch pixel's red channel is
                                // non-zero and 0 elsewhere, so the white polygon becomes index 1.
                                pixelAccessor.WritePixel(x, y, ref cqInf);
                            }
                        }
                    }

                    // 提交遮罩
                    pixelAccessor.UnlockBitmapData(bmpModifed, ref cqInf);
                    // The unlocks come before the lock check, so whatever was locked is released
                    // before Error.NOT_SUPPORT is set.
                    pixelAccessor.UnlockBitmapData(bmpModInvs, ref cpInf);

                    // 没有效地取得图像指针
                    if (!polygonLocked || !maskLocked)
                        { effect.errorStatus = Error.NOT_SUPPORT; return bResult; }
                }

                // 释放原图象和模板图象
                pixelAccessor.UnlockBitmapData(bmpOldBit, ref ciInf);
                // The base image and the template are unlocked here, before they are passed to
                // ImageResizer and ImageRotator.
                pixelAccessor.UnlockBitmapData(bmpModBit, ref cdInf);

                // 计算变换项目占总进度的大小
                this.imageResizer.progress.Start = 0;
                this.imageResizer.progress.iEnd = 50;
                this.imageRotator.progress.Start = 51;
                // The template then becomes effect.sourceImage and the mask (null in mode 0)
                // becomes effect.sourceMask. After a successful resize, both are replaced by
                // effect.destinationImage and, in modes 1 and 2, by effect.destinationMask, and
                // they keep those values when this method returns.
                this.imageRotator.progress.iEnd = 100;

                // 以模板图象作为缩放的原图
                effect.sourceImage = topImage;

                // 设置模板图象遮罩
                effect.sourceMask = bmpModifed;

                // 缩放模板图像
                if (this.imageResizer.Resize(cdDesCX, cdDesCY, true))
                {
                    // 缩放成功后读取缩放图象，然后写入到修改过的
                    // 位图中以便用来覆盖原图进行显示
                    effect.sourceImage = effect.destinationImage;

                    // 修改遮罩
                    if (cutMode != 0)
                        effect.sourceMask = effect.destinationMask;

                    // 旋转位图
                    bResult = imageRotator.Rotate(bottomImage, cdRotAngle, false, false, 255, false, 0, 0, 0, red, green, blue, cdOffsetX, cdOffsetY, false);
                }
            }
            finally
            {
                // 释放中间对象
                pixelAccessor.UnlockBitmapData(bmpOldBit, ref ciInf);
                // Runs on every exit, including the returns between the lock calls above, so each
                // bitmap is unlocked whatever path was taken.
                pixelAccessor.UnlockBitmapData(bmpModBit, ref cdInf);
                pixelAccessor.UnlockBitmapData(bmpModifed, ref cqInf);
                pixelAccessor.UnlockBitmapData(bmpModInvs, ref cpInf);
            }

            // True only when Resize succeeded and Rotate returned true.
            return bResult;
        }

        /// <summary>
        /// 计算线段倾角
        /// </summary>
        /// <param name="sx">起点 X</param>
        /// <param name="sy">起点 Y</param>
        /// <param name="dx">终点 X</param>
        /// <param name="dy">终点 Y</param>
        /// <returns>点阵方向</returns>
        private double GetLineAngle(int sx, int sy, int dx, int dy)
        {
            // Quadrant of the end point relative to the start, in upward coordinates: 0 for right
            // and up, 1 for left and up, 2 for left and down, 3 for right and down. An equal X
            // counts as right and an equal Y counts as up.
            int cosin;
            if (dx >= sx)
                cosin = dy >= sy ? 0 : 3;
            else
                cosin = dy >= sy ? 1 : 2;

            double operng;
            // In quadrants 0 and 2 the angle is measured from the X axis and in 1 and 3 from the Y
            // axis, so adding 90° per quadrant gives the counter-clockwise angle. For example,
            // (0,0) to (−3,4) is quadrant 1: atan2(3,4) is 36.87°, plus 90° gives 126.87°.
            if (cosin == 0 || cosin == 2)
                operng = Math.Abs(dx - sx) == 0 ? Math.PI / 2 : Math.Atan2(Math.Abs(dy - sy), Math.Abs(dx - sx));
            else
                operng = Math.Abs(dy - sy) == 0 ? Math.PI / 2 : Math.Atan2(Math.Abs(dx - sx), Math.Abs(dy - sy));

            operng += cosin * Math.PI / 2;
            operng = operng / Math.PI * 180;
            // The two loops keep the result within [0, 360) degrees.
            while (operng < 0)
                operng += 360;
            while (operng >= 360)
                operng -= 360;
            return operng;
        }

        /// <summary>
        /// 计算两点间距离
        /// </summary>
        /// <param name="pt1">点一</param>
        /// <param name="pt2">点二</param>
        /// <returns>两点距离</returns>
        private int GetPointDistance(Point pt1, Point pt2)
        {
            // 水平方向差值
            int w = pt1.X - pt2.X;

            // 垂直方向差值
            int h = pt1.Y - pt2.Y;

            // 返回两点间距离
            return (int)(Math.Sqrt(w * w + h * h) + 0.5);
        }
    }
}
