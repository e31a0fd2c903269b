/*
 * Builds a 1-bit selection mask and its bounding rectangle from the selection settings held on the
 * shared Effect object: a supplied mask bitmap, a polygon, an ellipse, or the whole work bitmap.
 * CreateSelectionMask checks those settings and works out the rectangle, clamped to the work
 * bitmap. For shapes it draws a white fill with DrawSelectionShape onto a 24-bit scratch bitmap,
 * then copies that pixel by pixel into a 1-bit bitmap through the BitmapPixelAccessor.
 * InvertMonoPixels flips every bit of a 1-bit bitmap in place; it runs on a cloned mask whose
 * palette entry 0 has no zero channel, and as the last step for untracked selections other than
 * the full image. Failures set ErrorStatus on the shared Effect and return false.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;

using System.Drawing.Imaging;
using Gartavan.ImageKit;

namespace ImageEffects
{
    class AreaSelector
    {
        private const byte AREA_EFFECT = 1;		//model for area
        private const byte AREA_TRACK = 2;		//model for area
        private const byte AREA_MASK = 4;		//mode for area
        private const byte AREA_SELECTING = 8;		//mode for area
        private const byte AREA_RECTING = 16;		//mode for area
        private const byte AREA_ELLIPSING = 32;		//mode for area
        private const byte AREA_POLYGONING = 64;		//mode for area

        /// <summary>
        /// The Effect passed in carries every input (SelectMode, MaskBitmap, PointS, Ellipse,
        /// IsTracking, WorkBitmap) and receives ErrorStatus; this class keeps no selection state of
        /// its own.
        /// </summary>
        private Effect m_ImageKit = null;
        private BitmapPixelAccessor m_Image = null;
        internal AreaSelector(Effect p)
        {
            m_ImageKit = p;
            m_Image = new BitmapPixelAccessor(m_ImageKit);
        }

        //创建区域掩模位图
        //返回类型为布尔型，返回TRUE表明此功能执行成功，返回FALSE表示出错。
        internal bool CreateSelectionMask(ref Bitmap pBitmap, ref Rectangle rectEffect)
        {
            // On success pBitmap receives a new 1-bit mask sized to rectEffect and true is
            // returned. On failure pBitmap is disposed and set to null, and false is returned. In
            // EffectAll mode m_ImageKit.PointS is overwritten with the four corners of the work
            // bitmap.
            Bitmap pTempBitmap = null;
            bool Process = false;
            int i, left, top, right, bottom;

            // Per-mode preconditions: a mask mode needs a mask bitmap, a polygon needs at least
            // two points, and an ellipse needs non-zero width and height. EffectAll needs nothing.
            switch (m_ImageKit.SelectMode)
            {
                case AreaSelectMode.EffectMask:
                    if (m_ImageKit.MaskBitmap == null)
                    {
                        m_ImageKit.ErrorStatus = Error.Para_Invalidate;
                        goto L_End;
                    }
                    break;
                case AreaSelectMode.EffectPolygon:
                    if (m_ImageKit.PointS == null || m_ImageKit.PointS.Length < 2)
                    {
                        m_ImageKit.ErrorStatus = Error.Para_Invalidate;
                        goto L_End;
                    }
                    break;
                case AreaSelectMode.EffectEllipse:
                    if (m_ImageKit.Ellipse.Width == 0 || m_ImageKit.Ellipse.Height == 0)
                    {
                        m_ImageKit.ErrorStatus = Error.Para_Invalidate;
                        goto L_End;
                    }
                    break;
            }

            // The default rectangle is the whole work bitmap; only tracked polygon and ellipse
            // selections replace it with the shape's bounds.
            rectEffect.X = 0;
            rectEffect.Y = 0;
            rectEffect.Width = m_ImageKit.WorkBitmap.Width;
            rectEffect.Height = m_ImageKit.WorkBitmap.Height;

            if (m_ImageKit.IsTracking)
            {
                switch (m_ImageKit.SelectMode)
                {
                    case AreaSelectMode.EffectPolygon:
                        // The bounding box includes both extremes, so points (3,5) and (10,8) give
                        // X=3, Y=5, Width=8, Height=4.
                        left = right = m_ImageKit.PointS[0].X;
                        top = bottom = m_ImageKit.PointS[0].Y;

                        for (i = 0; i < m_ImageKit.PointS.Length; i++)
                        {
                            left = left > m_ImageKit.PointS[i].X ? m_ImageKit.PointS[i].X : left;
                            top = top > m_ImageKit.PointS[i].Y ? m_ImageKit.PointS[i].Y : top;
                            right = right < m_ImageKit.PointS[i].X ? m_ImageKit.PointS[i].X : right;
                            bottom = bottom < m_ImageKit.PointS[i].Y ? m_ImageKit.PointS[i].Y : bottom;
                        }
                        rectEffect.X = left;
                        rectEffect.Y = top;
                        rectEffect.Width = (Math.Abs(right - left) + 1);
                        rectEffect.Height = (Math.Abs(bottom - top) + 1);
                        break;
                    case AreaSelectMode.EffectEllipse:
                        rectEffect = m_ImageKit.Ellipse;
                        break;
                }
            }

            //全图的情况
            if (m_ImageKit.SelectMode == AreaSelectMode.EffectAll)
            {
                // The full-image case is turned into a four-corner polygon so it goes through the
                // same polygon drawing below.
                m_ImageKit.PointS = new Point[4];

                m_ImageKit.PointS[0].X = rectEffect.Left;
                m_ImageKit.PointS[0].Y = rectEffect.Top;
                m_ImageKit.PointS[1].X = rectEffect.Right;
                m_ImageKit.PointS[1].Y = rectEffect.Top;
                m_ImageKit.PointS[2].X = rectEffect.Right;
                m_ImageKit.PointS[2].Y = rectEffect.Bottom;
                m_ImageKit.PointS[3].X = rectEffect.Left;
                m_ImageKit.PointS[3].Y = rectEffect.Bottom;
            }
            else
            {
                // Left and top are floored at 0; right and bottom become the last covered pixel,
                // capped at width-1 or height-1. On a 100-pixel-wide image, X=10, Width=20 gives
                // right=29 and Width 20; X=90, Width=30 has Right=120, capped to 99, so Width
                // becomes 10.
                left = rectEffect.Left < 0 ? 0 : rectEffect.Left;
                top = rectEffect.Top < 0 ? 0 : rectEffect.Top;
                right = rectEffect.Right > (m_ImageKit.WorkBitmap.Width - 1) ? (m_ImageKit.WorkBitmap.Width - 1) : (rectEffect.Right - 1);
                bottom = rectEffect.Bottom > (m_ImageKit.WorkBitmap.Height - 1) ? (m_ImageKit.WorkBitmap.Height - 1) : (rectEffect.Bottom - 1);

                rectEffect.X = left;
                rectEffect.Y = top;
                rectEffect.Width = (Math.Abs(right - left) + 1);
                rectEffect.Height = (Math.Abs(bottom - top) + 1);
            }

            if (m_ImageKit.SelectMode == AreaSelectMode.EffectMask)	//处理掩模区域情况
            {
                // Working on a clone leaves the caller's mask bitmap unchanged by the inversion
                // below. Only 1-bit indexed masks are accepted.
                pBitmap = (Bitmap)m_ImageKit.MaskBitmap.Clone();
                if (pBitmap.PixelFormat != PixelFormat.Format1bppIndexed)
                {
                    m_ImageKit.ErrorStatus = Error.Para_Invalidate;
                    goto L_End;
                }

                // When none of the red, green or blue values of palette entry 0 is zero, the bits
                // are flipped, which reverses the index values relative to that palette.
                if (!(pBitmap.Palette.Entries[0].R == 0 || pBitmap.Palette.Entries[0].G == 0 || pBitmap.Palette.Entries[0].B == 0))
                {
                    if (!InvertMonoPixels(ref pBitmap))
                        goto L_End;
                }
            }
            else	//绘制多边形掩模
            {
                BMPINFO bmpInfo = new BMPINFO();
                BMPINFO maskInfo = new BMPINFO();

                try
                {
                    // Scratch 24-bit canvas the size of the rectangle; the shape is drawn into it
                    // in white and read back below.
                    pTempBitmap = new Bitmap(rectEffect.Width, rectEffect.Height, PixelFormat.Format24bppRgb);
                }
                catch
                {
                    m_ImageKit.ErrorStatus = Error.MemNotEnought;
                    goto L_End;
                }

                switch (m_ImageKit.SelectMode)
                {
                    case AreaSelectMode.EffectAll:
                    case AreaSelectMode.EffectPolygon:
                        if (!DrawSelectionShape(ref pTempBitmap, m_ImageKit.PointS, rectEffect)) goto L_End;
                        break;
                    case AreaSelectMode.EffectEllipse:
                        // Passing null points makes DrawSelectionShape fill m_ImageKit.Ellipse
                        // instead of a polygon.
                        if (!DrawSelectionShape(ref pTempBitmap, null, rectEffect)) goto L_End;
                        break;
                }

                try
                {
                    pBitmap = new Bitmap(rectEffect.Width, rectEffect.Height, PixelFormat.Format1bppIndexed);
                }
                catch
                {
                    m_ImageKit.ErrorStatus = Error.MemNotEnought;
                    goto L_End;
                }

                // Both bitmaps are locked before copying. If either lock fails, the copy is
                // skipped, both are still unlocked, and the method fails with UnkownError.
                bool bFlagBmpInfo = m_Image.LockBitmapData(pTempBitmap, ref bmpInfo, BitmapPixelAccessor.Accept24Bpp);
                bool bFlagMaskInfo = m_Image.LockBitmapData(pBitmap, ref maskInfo, BitmapPixelAccessor.Accept1Bpp);
                if (bFlagBmpInfo && bFlagMaskInfo)
                {
                    bmpInfo.bPalRgb = maskInfo.bPalRgb = false;
                    for (int y = 0; y < rectEffect.Height; y++)
                    {
                        for (int x = 0; x < rectEffect.Width; x++)
                        {
                            m_Image.ReadPixelIndex(x, y, ref bmpInfo);
                            // A pixel with non-zero red (the white fill) becomes index 1 in the
                            // mask; every other pixel becomes index 0.
                            maskInfo.PaletteIndex = (bmpInfo.byRed != 0) ? (byte)1 : (byte)0;
                            m_Image.WritePixel(x, y, ref maskInfo);
                        }
                    }
                }

                m_Image.UnlockBitmapData(pBitmap, ref maskInfo);
                m_Image.UnlockBitmapData(pTempBitmap, ref bmpInfo);

                if (!bFlagBmpInfo || !bFlagMaskInfo)
                {
                    m_ImageKit.ErrorStatus = Error.UnkownError;
                    goto L_End;
                }
            }			//多边形处理结束

            // Short-circuit evaluation means InvertMonoPixels runs only for untracked, non-full
            // selections with a mask, and its result then decides success. Full-image and tracked
            // selections keep the mask as built.
            if (m_ImageKit.SelectMode == AreaSelectMode.EffectAll || m_ImageKit.IsTracking || pBitmap == null || InvertMonoPixels(ref pBitmap))
            {
                Process = true;
            }
        // Single exit point: each failure path jumps here with Process false, and any partly built
        // mask is released so the caller never receives it.
        L_End:
            if (!Process && pBitmap != null)
            {
                pBitmap.Dispose();
                pBitmap = null;
            }

            return Process;
        }

        //绘制颜色掩模图像
        //返回类型为布尔型，返回TRUE表明此功能执行成功，返回FALSE表示出错。
        internal bool DrawSelectionShape(ref Bitmap pBitmap, Point[] PointS, Rectangle rectangle)
        {
            // The transform shifts image coordinates by the rectangle's origin, so a point at
            // (rect.X, rect.Y) lands on pixel (0,0) of the rectangle-sized bitmap. The ellipse
            // branch fills m_ImageKit.Ellipse, not the rectangle argument. Every path that
            // completes returns true.
            Graphics pg = Graphics.FromImage(pBitmap);
            pg.TranslateTransform(-rectangle.X, -rectangle.Y);
            if (PointS != null)
            {
                pg.FillPolygon(new SolidBrush(Color.White), PointS);
            }
            else
            {
                pg.FillEllipse(new SolidBrush(Color.White), m_ImageKit.Ellipse);
            }
            return true;
        }

        //反选
        //返回类型为布尔型，返回TRUE表明此功能执行成功，返回FALSE表示出错。
        //参数 黑白位图指针
        internal bool InvertMonoPixels(ref Bitmap pBitmap)
        {
            // Inverts every pixel of a 1-bit indexed bitmap in place by complementing whole 32-bit
            // words of each row. It returns false with Inner_ErrorData for any other pixel format,
            // or with MemNotEnought if LockBits throws. The lock is released at L_End whenever it
            // was taken.
            BitmapData pBmpData = null;
            IntPtr pByBits;
            bool bRet = false;

            if (pBitmap.PixelFormat != PixelFormat.Format1bppIndexed)
            {
                m_ImageKit.ErrorStatus = Error.Inner_ErrorData;
                return bRet;
            }

            try
            {
                pBmpData = pBitmap.LockBits(new Rectangle(0, 0, pBitmap.Width, pBitmap.Height), ImageLockMode.ReadWrite, pBitmap.PixelFormat);
            }
            catch
            {
                m_ImageKit.ErrorStatus = Error.MemNotEnought;
                bRet = false;
                goto L_End;
            }

            pByBits = pBmpData.Scan0;

            int i, j;
            int iOffset = 0;
            int tmpValue = 0;

            for (j = 0; j < pBitmap.Height; j++)
            {
                // Each row starts at its own Stride offset, since rows may be padded. One 32-bit
                // word holds 32 one-bit pixels, so the inner loop steps by 32 pixels and 4 bytes;
                // a 40-pixel row takes two words, at i = 0 and i = 32, covering 64 bits.
                iOffset = pBmpData.Stride * j;
                for (i = 0; i < pBitmap.Width; i += 32)
                {
                    tmpValue = Marshal.ReadInt32(pByBits, iOffset);
                    Marshal.WriteInt32(pByBits, iOffset, ~tmpValue);
                    iOffset += 4;
                }
            }
            bRet = true;
        L_End:
            if (pBmpData != null)
                pBitmap.UnlockBits(pBmpData);

            return bRet;
        }

    }
}
