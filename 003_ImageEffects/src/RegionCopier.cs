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
            this.effect = effect;
            this.pixelAccessor = new BitmapPixelAccessor(this.effect);
            this.imageResizer = new ImageResizer(this.effect);
            this.imageRotator = new ImageRotator(this.effect);
            this.progress.Start = 0;
            this.progress.iEnd = 100;
        }

        /// <summary>
        /// 过象素还原位图
        /// </summary>
        /// <param name="pSrcBit">原图象</param>
        /// <param name="pDesBit">模板图象</param>
        /// <param name="param1">返回模式</param>
        /// <param name="param2">原点 X </param>
        /// <param name="param3">原点 Y </param>
        /// <param name="param4">决定终点 X </param>
        /// <param name="param5">决定终点 Y </param>
        /// <param name="param6">模板原点X </param>
        /// <param name="param7">模板原点Y </param>
        /// <param name="param8">模板第二点X </param>
        /// <param name="param9">模板第二点Y </param>
        /// <param name="param10">填充颜色红</param>
        /// <param name="param11">填充颜色绿</param>
        /// <param name="param12">填充颜色蓝</param>
        /// <returns>还原位图结果</returns>
        internal bool CopyRegionWithMask(Image pSrcBit, Image pDesBit, int param1, int param2, int param3, int param4, int param5, int param6, int param7, int param8, int param9, byte param10, byte param11, byte param12)
        {
            // CopyRegionWithMask scales and rotates the template pDesBit so that its line from
            // (param6,param7) to (param8,param9) matches the source line from (param2,param3) to
            // (param4,param5), then pastes it onto pSrcBit. Mode 0 pastes the whole template;
            // modes 1 and 2 keep only one side of the template line.
            Bitmap bmpOldBit = null;
            Bitmap bmpModBit = null;
            Bitmap bmpModifed = null;
            Bitmap bmpModInvs = null;
            BMPINFO ciInf = new BMPINFO();
            BMPINFO cdInf = new BMPINFO();
            BMPINFO cpInf = new BMPINFO();
            BMPINFO cqInf = new BMPINFO();
            Point[] cdPnts = new Point[5];

            // 参数错误
            bool bResult = false;

            try
            {
                // 获取原图象文件的相关信息
                if (!pixelAccessor.LockBitmapData(bmpOldBit = (Bitmap)pSrcBit, ref ciInf, APIECE_BLUE))
                    return bResult;

                // 获取模板图象文件的相关信息
                if (!pixelAccessor.LockBitmapData(bmpModBit = (Bitmap)pDesBit, ref cdInf, APIECE_BLUE))
                    return bResult;

                // 起终点相同
                if ((param2 == param4 && param3 == param5) || (param6 == param8 && param7 == param9))
                    { effect.errorStatus = Error.PAR_ERR; return bResult; }

                // 校验给定模式
                if (param1 != 0
                      && param1 != 1
                      && param1 != 2)
                    { effect.errorStatus = Error.PAR_ERR; return bResult; }

                // 防止位置越界
                param2 = param2 < 0 ? 0 : param2 > ciInf.cxPixMax ? ciInf.cxPixMax : param2;
                // Every point is clamped into its own image, so the two lines are always measured
                // inside the bitmaps.
                param3 = param3 < 0 ? 0 : param3 > ciInf.cyPixMax ? ciInf.cyPixMax : param3;
                param4 = param4 < 0 ? 0 : param4 > ciInf.cxPixMax ? ciInf.cxPixMax : param4;
                param5 = param5 < 0 ? 0 : param5 > ciInf.cyPixMax ? ciInf.cyPixMax : param5;
                param6 = param6 < 0 ? 0 : param6 > cdInf.cxPixMax ? cdInf.cxPixMax : param6;
                param7 = param7 < 0 ? 0 : param7 > cdInf.cyPixMax ? cdInf.cyPixMax : param7;
                param8 = param8 < 0 ? 0 : param8 > cdInf.cxPixMax ? cdInf.cxPixMax : param8;
                param9 = param9 < 0 ? 0 : param9 > cdInf.cyPixMax ? cdInf.cyPixMax : param9;

                // 目的象指针
                param3 = ciInf.cyPixMax - param3;
                // The Y values are flipped to a bottom-up frame, so GetLineAngle measures angles
                // counter-clockwise; the mask code below flips them back where it needs image
                // rows.
                param5 = ciInf.cyPixMax - param5;

                // 模板象指针
                param7 = cdInf.cyPixMax - param7;
                param9 = cdInf.cyPixMax - param9;

                // 计算图象方向对角线
                double fOldX = Math.Sqrt((param4 - param2) * (param4 - param2) + (param5 - param3) * (param5 - param3));
                double fModX = Math.Sqrt((param8 - param6) * (param8 - param6) + (param9 - param7) * (param9 - param7));
                // fScale is the source line length divided by the template line length; the two
                // points of each line were checked to differ above.
                double fScale = fOldX / fModX;

                int ccOffsetX, ccOffsetY, cdMatchX, cdMatchY;

                // 还原图象的渲染象素
                int cdDesCX = (int)(cdInf.PixelWidth * fScale);
                // For example a 100 by 80 template with fScale 1.5 is scaled to 150 by 120.
                int cdDesCY = (int)(cdInf.PixelHeight * fScale);

                // 计算模板图象的方向与修复图象的方向夹角
                double cdOldAngel = this.GetLineAngle(param2, param3, param4, param5);
                double cdModAngel;

                cdModAngel = this.GetLineAngle(param6, param7, param8, param9);
                // The rotation is truncated to hundredths of a degree, and the same value is used
                // both for the offsets here and for the Rotate call, so the two stay consistent.
                int cdRotAngle = (int)((cdOldAngel - cdModAngel) * 100);
                cdModAngel = cdRotAngle / 100.0 * PI / 180.0;


                // 计算覆盖偏移值
                ccOffsetX = (int)(param6 * fScale);
                ccOffsetY = (int)(param7 * fScale);
                int ccOffsetCX = cdDesCX / 2;
                int ccOffsetCY = cdDesCY / 2;
                cdMatchX = (int)(Math.Cos(cdModAngel) * (ccOffsetX - ccOffsetCX) - Math.Sin(cdModAngel) * (ccOffsetY - ccOffsetCY));
                // The template start point is taken relative to the centre of the scaled template
                // and rotated, which gives where it lands in the rotated output.
                cdMatchY = (int)(Math.Sin(cdModAngel) * (ccOffsetX - ccOffsetCX) + Math.Cos(cdModAngel) * (ccOffsetY - ccOffsetCY));
                int cdOffsetX = param2 - cdMatchX;
                // The offset puts the rotated template start point onto the source start point,
                // and the Y is turned back into image rows.
                int cdOffsetY = ciInf.cyPixMax - (param3 - cdMatchY);

                // 新建模板图象遮罩
                if (param1 != 0)
                {
                    // The corners lie 50 pixels outside the template, so the filled polygon covers
                    // the edges fully despite rounding.
                    Point ptsA = new Point(-50, -50);
                    Point ptsB = new Point(cdInf.cxPixMax + 50, -50);
                    Point ptsC = new Point(cdInf.cxPixMax + 50, cdInf.cyPixMax + 50);
                    Point ptsD = new Point(-50, cdInf.cyPixMax + 50);

                    // 建立临时的 24 位位图
                    try { bmpModInvs = new Bitmap(cdInf.PixelWidth, cdInf.PixelHeight, System.Drawing.Imaging.PixelFormat.Format24bppRgb); }
                    catch { effect.errorStatus = Error.LOW_MEM; return bResult; }

                    // 取得渲染图象方向勾股线
                    if (param6 == param8)
                    {
                        // 绝对垂直方向
                        cdPnts[0].X = param6;
                        // For a vertical line the cut runs 10 pixels past the top and bottom
                        // edges.
                        cdPnts[0].Y = cdInf.cyPixMax - -10;
                        cdPnts[1].X = param6;
                        cdPnts[1].Y = cdInf.cyPixMax - (cdInf.cyPixMax + 10);
                    }
                    else if (param7 == param9)
                    {
                        // 绝对水平方向
                        cdPnts[0].X = -10;
                        cdPnts[0].Y = cdInf.cyPixMax - param7;
                        cdPnts[1].X = cdInf.cxPixMax + 10;
                        cdPnts[1].Y = cdInf.cyPixMax - param7;
                    }
                    else
                    {
                        double gb, gc;
                        int paa, pab, pac, pad, cegz, cez, egz, ez;
                        // gc and gb are the slope and intercept of the template line; if the line
                        // crosses both the left and right edges inside the image those crossings
                        // are used, otherwise its crossings with the bottom and top.
                        gc = (param9 - param7) * 1.0 / (param8 - param6);
                        gb = param7 - gc * param6;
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
                            cdPnts[0].X = paa - 1;
                            cdPnts[0].Y = cdInf.cyPixMax - pab;
                            cdPnts[1].X = pac + 1;
                            cdPnts[1].Y = cdInf.cyPixMax - pad;
                        }
                        else
                        {
                            cdPnts[0].X = cegz;
                            cdPnts[0].Y = cdInf.cyPixMax - cez - 1;
                            cdPnts[1].X = egz;
                            cdPnts[1].Y = cdInf.cyPixMax - ez + 1;
                        }
                    }

                    int egy, egx;

                    // 计算四边形模板图象的方向与
                    // 存储半重叠区的整幅矩形模板图象的最近顶点
                    if (param7 < param9)
                    {
                        if (param6 < param8)
                        {
                            // 右下刺向
                            egy = this.GetPointDistance(ptsB, cdPnts[0]) + this.GetPointDistance(ptsD, cdPnts[1]);
                            egx = this.GetPointDistance(ptsB, cdPnts[1]) + this.GetPointDistance(ptsD, cdPnts[0]);
                            // Of the two corners across the line, the one nearer the first
                            // crossing goes beside it, so the polygon edges do not cross; the mode
                            // picks the corner that decides which side of the line is filled.
                            cdPnts[2] = egy < egx ? ptsD : ptsB;
                            cdPnts[4] = egy < egx ? ptsB : ptsD;
                            cdPnts[3] = param1 == 1 ? ptsA : ptsC;
                        }
                        else
                        {
                            // 左下刺向
                            egy = this.GetPointDistance(ptsA, cdPnts[0]) + this.GetPointDistance(ptsC, cdPnts[1]);
                            egx = this.GetPointDistance(ptsA, cdPnts[1]) + this.GetPointDistance(ptsC, cdPnts[0]);
                            cdPnts[2] = egy < egx ? ptsC : ptsA;
                            cdPnts[4] = egy < egx ? ptsA : ptsC;
                            cdPnts[3] = param1 == 1 ? ptsD : ptsB;
                        }
                    }
                    else
                    {
                        if (param6 < param8)
                        {
                            // 右上刺向
                            egy = this.GetPointDistance(ptsA, cdPnts[0]) + this.GetPointDistance(ptsC, cdPnts[1]);
                            egx = this.GetPointDistance(ptsA, cdPnts[1]) + this.GetPointDistance(ptsC, cdPnts[0]);
                            cdPnts[2] = egy < egx ? ptsC : ptsA;
                            cdPnts[4] = egy < egx ? ptsA : ptsC;
                            cdPnts[3] = param1 == 1 ? ptsB : ptsD;
                        }
                        else
                        {
                            // 左上刺向
                            egy = this.GetPointDistance(ptsB, cdPnts[0]) + this.GetPointDistance(ptsD, cdPnts[1]);
                            egx = this.GetPointDistance(ptsB, cdPnts[1]) + this.GetPointDistance(ptsD, cdPnts[0]);
                            cdPnts[2] = egy < egx ? ptsD : ptsB;
                            cdPnts[4] = egy < egx ? ptsB : ptsD;
                            cdPnts[3] = param1 == 1 ? ptsC : ptsA;
                        }
                    }


                    // 提取模板图象遮罩和属性覆盖填充模式
                    System.Drawing.Graphics gh = System.Drawing.Graphics.FromImage(bmpModInvs);
                    System.Drawing.Brush br = new System.Drawing.SolidBrush(System.Drawing.Color.White);
                    // The polygon is drawn white on the black new bitmap; white marks the part of
                    // the template that is pasted.
                    gh.FillPolygon(br, cdPnts);

                    // 强制更新所有的图形
                    gh.Dispose();

                    // 建立临时的 1 位位图作为覆盖模板
                    try { bmpModifed = new Bitmap(cdInf.PixelWidth, cdInf.PixelHeight, System.Drawing.Imaging.PixelFormat.Format1bppIndexed); }
                    catch { effect.errorStatus = Error.LOW_MEM; return bResult; }

                    int cq, cp;

                    // 取得临时 24 位位图和临时 1 位位图的指针
                    bool np, nn;
                    np = pixelAccessor.LockBitmapData(bmpModInvs, ref cpInf, APIECE_BLUE);
                    nn = pixelAccessor.LockBitmapData(bmpModifed, ref cqInf, AVALUE_RED);

                    // 提取模板图象遮罩和属性覆盖填充模式
                    if (np && nn)
                    {
                        // Any non-zero red becomes mask index 1, so anti-aliased edge pixels count
                        // as inside the mask.
                        cpInf.bPalRgb = cqInf.bPalRgb = false;
                        for (cq = 0; cq < bmpModifed.Height; cq++)
                        {
                            for (cp = 0; cp < bmpModifed.Width; cp++)
                            {
                                // 读取覆盖模板图象遮罩指针
                                pixelAccessor.ReadPixelIndex(cp, cq, ref cpInf);

                                // 复制提取到的模板图象遮罩指针到修改过的遮罩层
                                cqInf.PaletteIndex = (byte)(cpInf.byRed != 0 ? 1 : 0);
                                pixelAccessor.WritePixel(cp, cq, ref cqInf);
                            }
                        }
                    }

                    // 提交遮罩
                    pixelAccessor.UnlockBitmapData(bmpModifed, ref cqInf);
                    pixelAccessor.UnlockBitmapData(bmpModInvs, ref cpInf);

                    // 没有效地取得图像指针
                    if (!np || !nn)
                        { effect.errorStatus = Error.NOT_SUPPORT; return bResult; }
                }

                // 释放原图象和模板图象
                pixelAccessor.UnlockBitmapData(bmpOldBit, ref ciInf);
                // Both images are unlocked before resizing, since the resizer and rotator read
                // them by themselves; the finally block unlocks them again.
                pixelAccessor.UnlockBitmapData(bmpModBit, ref cdInf);

                // 计算变换项目占总进度的大小
                this.imageResizer.progress.Start = 0;
                // Resizing reports progress from 0 to 50 and rotation from 51 to 100, so together
                // they form one progress run.
                this.imageResizer.progress.iEnd = 50;
                this.imageRotator.progress.Start = 51;
                this.imageRotator.progress.iEnd = 100;

                // 以模板图象作为缩放的原图
                effect.sourceImage = pDesBit;

                // 设置模板图象遮罩
                effect.sourceMask = bmpModifed;

                // 缩放模板图像
                if (this.imageResizer.Resize(cdDesCX, cdDesCY, true))
                {
                    // 缩放成功后读取缩放图象，然后写入到修改过的
                    // 位图中以便用来覆盖原图进行显示
                    effect.sourceImage = effect.destinationImage;

                    // 修改遮罩
                    if (param1 != 0)
                        effect.sourceMask = effect.destinationMask;

                    // 旋转位图
                    bResult = imageRotator.Rotate(pSrcBit, cdRotAngle, false, false, 255, false, 0, 0, 0, param10, param11, param12, cdOffsetX, cdOffsetY, false);
                }
            }
            finally
            {
                // 释放中间对象
                pixelAccessor.UnlockBitmapData(bmpOldBit, ref ciInf);
                pixelAccessor.UnlockBitmapData(bmpModBit, ref cdInf);
                pixelAccessor.UnlockBitmapData(bmpModifed, ref cqInf);
                pixelAccessor.UnlockBitmapData(bmpModInvs, ref cpInf);
            }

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
            // cosin is the quadrant of the direction, 0 to 3, counter-clockwise, in the bottom-up
            // frame used here.
            int cosin;
            if (dx >= sx)
                cosin = dy >= sy ? 0 : 3;
            else
                cosin = dy >= sy ? 1 : 2;

            double operng;
            // In quadrants 1 and 3 the axes are swapped, so each quadrant's angle grows from its
            // starting axis; for example (0,0) to (-3,3) gives 45 plus 90, so 135 degrees.
            if (cosin == 0 || cosin == 2)
                operng = Math.Abs(dx - sx) == 0 ? Math.PI / 2 : Math.Atan2(Math.Abs(dy - sy), Math.Abs(dx - sx));
            else
                operng = Math.Abs(dy - sy) == 0 ? Math.PI / 2 : Math.Atan2(Math.Abs(dx - sx), Math.Abs(dy - sy));

            operng += cosin * Math.PI / 2;
            operng = operng / Math.PI * 180;
            // The result is kept in [0, 360).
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
