/*
 * Finds pixels of the work bitmap that lie inside the current selection and are close to a target
 * color. It leaves two results on the shared Effect: ResultBitmap, a copy of the selected
 * rectangle's pixels, and ResultMask, a 1-bit bitmap with index 1 wherever a pixel matched.
 * ReplaceColor gets the selection mask and rectangle from AreaSelector and per-channel lookup
 * tables from ColorSpaceConverter. It reads and writes pixels through BitmapPixelAccessor, whose
 * lock calls bracket all pixel access. iMode chooses matching by RGB channel difference, by two
 * weighted sums, or by gray level; progress and cancellation go through Effect.DoEvents.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using Gartavan.ImageKit;

namespace ImageEffects
{
    internal class ColorReplacer
    {
        /// <summary>
        /// Shared Effect: supplies WorkBitmap and the selection settings, and receives
        /// ResultBitmap, ResultMask and ErrorStatus.
        /// </summary>
        private Effect m_ImageKit;

        //Const
        #region Area Filter
        private const Byte AREA_EFFECT = 1;				//Model for Area
        private const Byte AREA_TRACK = 2;				//Model for Area
        private const Byte AREA_MASK = 4;				//Mode for Area
        private const Byte AREA_SELECTING = 8;				//Mode for Area
        private const Byte AREA_RECTING = 16;				//Mode for Area
        private const Byte AREA_ELLIPSING = 32;				//Mode for Area
        private const Byte AREA_POLYGONING = 64;				//Mode for Area
        private const Byte SEL_METHOD = (byte)(AREA_EFFECT | AREA_TRACK | AREA_MASK);
        private const Byte MASK_METHOD = (byte)(AREA_SELECTING | AREA_RECTING | AREA_ELLIPSING | AREA_POLYGONING);
        #endregion

        private const Byte TAG_MASK = 127;

        private const double GRAY_RED_RATE = 0.299;					//灰度模式红色比例
        private const double GRAY_GREEN_RATE = 0.587;					//灰度模式绿色比例
        private const double GRAY_BLUE_RATE = 0.114;					//灰度模式蓝色比例

        private const double YER = 0.5;
        private const double USR = (-0.41869);
        private const double UGR = (-0.08131);
        private const double UBR = (-0.16874);
        private const double VSR = (-0.33126);
        private const double VGR = 0.5;
        private const double VBR = 1.402;

        private const double YES = 0.34414;
        private const double UES = 0.71414;
        private const double VES = 1.772;

        private const Byte MIN_COLOR = 0;								//色彩表最小值
        private const Byte MAX_COLOR = 255;							//色彩表最大值

        private BitmapPixelAccessor m_Image;
        private AreaSelector m_Geometry;
        private ColorSpaceConverter m_Converter;

        internal ColorReplacer(Effect p)
        {
            m_ImageKit = p;
            m_Image = new BitmapPixelAccessor(m_ImageKit);
            m_Geometry = new AreaSelector(m_ImageKit);
            m_Converter = new ColorSpaceConverter(m_ImageKit);
        }

        /// <summary>
        /// iMode 0 compares each RGB channel, 1 compares the two weighted sums built from the rate
        /// tables, and 2 compares gray level; any other value fails with Para_Invalidate. iRange is
        /// the largest allowed absolute difference, inclusive. Returns true with both results set,
        /// or false with both cleared.
        /// </summary>
        internal bool ReplaceColor(Byte ucColorRed, Byte ucColorGreen, Byte ucColorBlue, int iMode, int iRange)
        {
            Bitmap pSrcBmp = null;
            Bitmap pMaskBitmap = null;
            Bitmap pMaskAreaBmp = null;
            Bitmap pDestBmp = null;

            BMPINFO bmpInfo, maskAreaInfo, destInfo, maskInfo;
            bmpInfo = new BMPINFO(); maskAreaInfo = new BMPINFO(); destInfo = new BMPINFO(); maskInfo = new BMPINFO();
            Rectangle rtEffect = new Rectangle();

            bool Process = false;
            Byte orgColorRed, orgColorGreen, orgColorBlue;
            Byte maskArea;
            int i, j, DValueRed, DValueGreen, DValueBlue;
            // Nine 256-entry lookup tables filled by BuildYCbCrTables; each entry is a channel
            // value times a fixed weight, so per-pixel sums need only additions.
            double[] colorRedValuePreTable = new double[256];
            double[] colorGreenValuePreTable = new double[256];
            double[] colorBlueValuePreTable = new double[256];
            double[] colorRedRateValuePreTable = new double[256];
            double[] colorGreenRateValuePreTable = new double[256];
            double[] colorBlueRateValuePreTable = new double[256];
            double[] colorRedUValuePreTable = new double[256];
            double[] colorGreenUValuePreTable = new double[256];
            double[] colorBlueUValuePreTable = new double[256];

            int grayValue, uValue, vValue;

            if ((iMode != 0) && (iMode != 1) && (iMode != 2))
            {
                m_ImageKit.ErrorStatus = Error.Para_Invalidate;
                goto L_End;
            }

            // Mask-bitmap selections are refused here, although AreaSelector can build them.
            if (m_ImageKit.SelectMode == AreaSelectMode.EffectMask)
            {
                m_ImageKit.ErrorStatus = Error.Para_Invalidate;
                goto L_End;
            }

            // The source stays locked for the whole scan; pSrcBmp is assigned inside the call so
            // the unlock at L_End can reach it.
            if (!m_Image.LockBitmapData(pSrcBmp = (Bitmap)m_ImageKit.WorkBitmap, ref bmpInfo, 0x7f))
                goto L_End;

            //创建mask区域的位图
            if (!m_Geometry.CreateSelectionMask(ref pMaskAreaBmp, ref rtEffect))
                goto L_End;

            if (pMaskAreaBmp != null && !m_Image.LockBitmapData(pMaskAreaBmp, ref maskAreaInfo, BitmapPixelAccessor.Accept1Bpp))
                goto L_End;

            try
            {
                // ResultBitmap takes the source's pixel format so colors and palette indexes can
                // be written across directly.
                m_ImageKit.ResultBitmap = new Bitmap(rtEffect.Width, rtEffect.Height, m_ImageKit.WorkBitmap.PixelFormat);
            }
            catch
            {
                m_ImageKit.ErrorStatus = Error.MemNotEnought;
                goto L_End;
            }

            if (!m_Image.LockBitmapData(pMaskBitmap = (Bitmap)m_ImageKit.ResultBitmap, ref maskInfo, 0x7f))
                goto L_End;

            // Keeps the copy's resolution equal to the source's.
            pMaskBitmap.SetResolution(pSrcBmp.HorizontalResolution, pSrcBmp.VerticalResolution);

            try
            {
                m_ImageKit.ResultMask = new Bitmap(rtEffect.Width, rtEffect.Height, PixelFormat.Format1bppIndexed);
            }
            catch
            {
                m_ImageKit.ErrorStatus = Error.MemNotEnought;
                goto L_End;
            }

            if (!m_Image.LockBitmapData(pDestBmp = (Bitmap)m_ImageKit.ResultMask, ref destInfo, BitmapPixelAccessor.Accept1Bpp))
                goto L_End;

            //对有调色板位图进行复制
            maskInfo.bPalRgb = false;
            destInfo.bPalRgb = false;
            // For indexed formats, the result's palette is copied from the source entry by entry,
            // and entries beyond the source palette become black, so written palette indexes keep
            // their colors.
            if (maskInfo.iPixBit <= 8)
            {
                for (i = 0; i < maskInfo.iPalCnt; i++)
                {
                    if (i < bmpInfo.iPalCnt)
                    {
                        maskInfo.rgbPal[i].byRed = bmpInfo.rgbPal[i].byRed;
                        maskInfo.rgbPal[i].byGre = bmpInfo.rgbPal[i].byGre;
                        maskInfo.rgbPal[i].byBlu = bmpInfo.rgbPal[i].byBlu;
                    }
                    else
                    {
                        maskInfo.rgbPal[i].byRed = 0;
                        maskInfo.rgbPal[i].byGre = 0;
                        maskInfo.rgbPal[i].byBlu = 0;
                    }
                }
            }

            // The 1-bit result mask takes its palette entries from the selection mask's palette,
            // with missing entries set to black.
            if (destInfo.iPixBit <= 8)
            {
                for (i = 0; i < destInfo.iPalCnt; i++)
                {
                    if (i < maskAreaInfo.iPalCnt)
                    {
                        destInfo.rgbPal[i].byRed = maskAreaInfo.rgbPal[i].byRed;
                        destInfo.rgbPal[i].byGre = maskAreaInfo.rgbPal[i].byGre;
                        destInfo.rgbPal[i].byBlu = maskAreaInfo.rgbPal[i].byBlu;
                    }
                    else
                    {
                        destInfo.rgbPal[i].byRed = 0;
                        destInfo.rgbPal[i].byGre = 0;
                        destInfo.rgbPal[i].byBlu = 0;
                    }
                }
            }

            m_Converter.BuildYCbCrTables(ref colorRedValuePreTable, ref colorGreenValuePreTable, ref colorBlueValuePreTable,
                            ref colorRedRateValuePreTable, ref colorGreenRateValuePreTable, ref colorBlueRateValuePreTable,
                            ref colorRedUValuePreTable, ref colorGreenUValuePreTable, ref colorBlueUValuePreTable);

            // The target color is converted once with the same tables used for each pixel. For
            // target (200,100,50): gray = 59.8 + 58.7 + 5.7 = 124.2, truncated to 124; uValue =
            // 100 - 41.869 - 4.0655 + 128 = 182.07, truncated to 182.
            grayValue = (int)(colorRedValuePreTable[ucColorRed]	+ colorGreenValuePreTable[ucColorGreen]	+ colorBlueValuePreTable[ucColorBlue]);
            uValue = (int)(colorRedRateValuePreTable[ucColorRed] + colorGreenRateValuePreTable[ucColorGreen] + colorBlueRateValuePreTable[ucColorBlue] + 128);
            vValue = (int)(colorRedUValuePreTable[ucColorRed] + colorGreenUValuePreTable[ucColorGreen] + colorBlueUValuePreTable[ucColorBlue] + 128);

            // The loops run in work-bitmap coordinates over the clamped rectangle; every write to
            // the results subtracts its origin.
            for (j = rtEffect.Top; j < rtEffect.Bottom; j++)
            {
                for (i = rtEffect.Left; i < rtEffect.Right; i++)
                {
                    // With no selection mask bitmap every pixel counts as selected. Pixels with
                    // mask index 0 are skipped, so they stay unwritten in both results.
                    maskArea = 1;
                    if (pMaskAreaBmp != null)
                    {
                        m_Image.ReadPixelIndex(i - rtEffect.Left, j - rtEffect.Top, ref maskAreaInfo);
                        maskArea = maskAreaInfo.PaletteIndex;
                    }

                    if (maskArea == 0)
                        continue;
                    m_Image.ReadPixelIndex(i, j, ref bmpInfo);
                    orgColorRed = maskInfo.byRed = bmpInfo.byRed;
                    orgColorGreen = maskInfo.GreenValue = bmpInfo.GreenValue;
                    orgColorBlue = maskInfo.BlueValue = bmpInfo.BlueValue;

                    maskInfo.PaletteIndex = bmpInfo.PaletteIndex;
                    // Each selected pixel is copied to ResultBitmap before the match test, so the
                    // copy holds the whole selection whether or not a pixel matches.
                    m_Image.WritePixel(i - rtEffect.Left, j - rtEffect.Top, ref maskInfo);

                    switch (iMode)
                    {
                        case 0:
                            // Mode 0 with iRange 10 and target (200,100,50): pixel (205,90,50)
                            // gives differences 5, 10 and 0, none above 10, so its mask bit is
                            // set; pixel (200,100,61) fails on blue.
                            DValueRed = (Byte)Math.Abs(orgColorRed - ucColorRed);
                            DValueGreen = (Byte)Math.Abs(orgColorGreen - ucColorGreen);
                            DValueBlue = (Byte)Math.Abs(orgColorBlue - ucColorBlue);

                            if ((DValueRed > iRange) || (DValueGreen > iRange) || (DValueBlue > iRange)) continue;
                            destInfo.PaletteIndex = 1;
                            m_Image.WritePixel(i - rtEffect.Left, j - rtEffect.Top, ref destInfo);
                            break;
                        case 1:
                            // The pixel's two sums are built exactly like uValue and vValue. Only
                            // these two are compared, so mode 1 ignores gray level.
                            int orgU = (int)(colorRedRateValuePreTable[orgColorRed] + colorGreenRateValuePreTable[orgColorGreen] + colorBlueRateValuePreTable[orgColorBlue] + 128);
                            int orgV = (int)(colorRedUValuePreTable[orgColorRed] + colorGreenUValuePreTable[orgColorGreen] + colorBlueUValuePreTable[orgColorBlue] + 128);

                            int orgUDValue = Math.Abs(orgU - uValue);
                            int orgVDValue = Math.Abs(orgV - vValue);

                            if ((orgUDValue > iRange) || (orgVDValue > iRange))
                                continue;
                            destInfo.PaletteIndex = 1;
                            m_Image.WritePixel(i - rtEffect.Left, j - rtEffect.Top, ref destInfo);
                            break;
                        case 2:
                            // Mode 2 matches by gray level alone: with target gray 124 and iRange
                            // 5, any pixel whose truncated gray is 119 to 129 is marked, whatever
                            // its hue.
                            int orgGray = (int)(colorRedValuePreTable[orgColorRed] + colorGreenValuePreTable[orgColorGreen] + colorBlueValuePreTable[orgColorBlue]);
                            DValueRed = Math.Abs(orgGray - grayValue);

                            if (DValueRed <= iRange)
                            {
                                destInfo.PaletteIndex = 1;
                                m_Image.WritePixel(i - rtEffect.Left, j - rtEffect.Top, ref destInfo);
                            }
                            break;
                    }
                }
                // Reports row progress on a 0 to 100 scale once per row. A false return means the
                // user cancelled, which fails the whole call and clears both results.
                if (!m_ImageKit.DoEvents(j - rtEffect.Top, rtEffect.Height - 1, 0, 100))
                {
                    m_ImageKit.ErrorStatus = Error.UserCanceled;
                    goto L_End;
                }
            }
            Process = true;

        // All four locks are released here on every path, including early failures.
        L_End:
            m_Image.UnlockBitmapData(pDestBmp, ref destInfo);
            m_Image.UnlockBitmapData(pMaskAreaBmp, ref maskAreaInfo);
            m_Image.UnlockBitmapData(pMaskBitmap, ref maskInfo);
            m_Image.UnlockBitmapData(pSrcBmp, ref bmpInfo);

            // Results are kept only on full success; otherwise they are disposed and the Effect
            // properties set back to null.
            if (!Process)
            {
                if (m_ImageKit.ResultMask != null)
                {
                    m_ImageKit.ResultMask.Dispose();
                    m_ImageKit.ResultMask = null;
                }
                if (m_ImageKit.ResultBitmap != null)
                {
                    m_ImageKit.ResultBitmap.Dispose();
                    m_ImageKit.ResultBitmap = null;
                }
            }
            return Process;
        }
    }
}
