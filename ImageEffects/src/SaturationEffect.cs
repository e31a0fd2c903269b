/*
 * Scales colour saturation by splitting each colour into Y, Cr and Cb, multiplying Cr and Cb by a
 * factor taken from iDegree and converting back to RGB. Apply locks the source, gets a selection
 * mask and its bounds, clones the source into ResultImage and locks that clone, and it changes no
 * colour unless all of these steps succeed. Images of 8 bits per pixel or less have only their
 * palette entries rewritten. Deeper images are processed pixel by pixel inside the selection
 * rectangle, skipping pixels whose mask index is 0. A false progress report cancels the run, and
 * on any failure or cancel the clone is disposed and ResultImage is cleared.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using Gartavan.ImageKit;

namespace ImageEffects
{
    /// <summary>
    /// SaturationEffect 클래스 선언
    /// </summary>
    internal class SaturationEffect
    {
        #region 상수
        /// <summary>
        /// 비트맵 잠금 옵션 상수
        /// </summary>
        private const byte LockFlag01 = 0x1;
        private const byte LockFlag02 = 0x2;
        private const byte LockFlag04 = 0x4;
        private const byte LockFlag08 = 0x8;
        private const byte LockFlag10 = 0x10;
        private const byte LockFlag20 = 0x20;
        private const byte LockFlag40 = 0x40;
        /// <summary>
        /// LockFlag07 combines the three lowest single-bit flags and LockFlag78 the other four;
        /// LockFlagAll, 0x7f, is their union. Source and result are locked with LockFlagAll and the
        /// mask only with LockFlag01.
        /// </summary>
        private const byte LockFlag07 = 0x7;
        private const byte LockFlag78 = 0x78;
        private const byte LockFlagAll = 0x7f;
        /// <summary>
        /// RGB에서 Y, Cr, Cb성분의 변환에 추가되는 계산 상수
        /// </summary>
        private const double YRed = 0.299;
        private const double YGreen = 0.587;
        private const double YBlue = 0.114;
        private const double CrRed = 0.5;
        private const double CrGreen = (-0.41869);
        private const double CrBlue = (-0.08131);
        private const double CbRed = (-0.16874);
        private const double CbGreen = (-0.33126);
        private const double CbBlue = 0.5;
        /// <summary>
        /// These inverse constants turn Y, Cr and Cb back into RGB: R = Y + 1.402 Cr, G = Y -
        /// 0.34414 Cb - 0.71414 Cr, B = Y + 1.772 Cb.
        /// </summary>
        private const double RedFromCr = 1.402;
        private const double GreenFromCb = 0.34414;
        private const double GreenFromCr = 0.71414;
        private const double BlueFromCb = 1.772;
        /// <summary>
        /// 0과 255값 상수
        /// </summary>
        private const byte MinValue = 0;
        private const byte MaxValue = 255;
        #endregion

        #region 변수
        private Effect effect;
        /// <summary>
        /// Helpers built on the same owner: pixelAccessor locks bitmaps and reads or writes pixels,
        /// areaSelector supplies the mask and its rectangle, and colorConverter fills the lookup
        /// tables.
        /// </summary>
        private BitmapPixelAccessor pixelAccessor;
        private AreaSelector areaSelector;
        private ColorSpaceConverter colorConverter;
        #endregion

        #region 생성자
        internal SaturationEffect(Effect effect)
        {
            this.effect = effect;

            this.pixelAccessor = new BitmapPixelAccessor(this.effect);
            this.areaSelector = new AreaSelector(this.effect);
            this.colorConverter = new ColorSpaceConverter(this.effect);
        }
        #endregion

        /// <summary>
        /// 채도 변경을 수행한다.
        /// </summary>
        /// <param name="iDegree">조절하고자 하는 채도 값 (-100 ~ 1000)</param>
        /// <returns>변경에 성공하면 true, 실패하면 false</returns>
        internal bool Apply(int iDegree)
        {
            #region 변수
            // bitmapScr and bitmapDes are assigned inside the lock calls, so the shared cleanup
            // after the nested checks can release whichever bitmaps were reached.
            System.Drawing.Bitmap bitmapScr = null, bitmapDes = null, bitmapM = null;
            BMPINFO scrInfo = new BMPINFO();
            BMPINFO desInfo = new BMPINFO();
            BMPINFO MInfo = new BMPINFO();

            System.Drawing.Rectangle rectOri = new System.Drawing.Rectangle();	//원본 이미지 크기
            bool bReturn = false;	//반환 값
            bool bCanceled = false;	//진행 취소 여부
            #endregion

            #region 변수 초기화
            // Starts at 1 so that, when no mask bitmap is produced, every pixel in the selection
            // rectangle passes the mask test.
            byte byMaskIndex = 1;

            byte byRed, byGreen, byBlue;
            int i, x, y;

            // Nine 256-entry tables, indexed by a channel value; below, three of them are summed
            // to get each of Y, Cr and Cb for a colour.
            double[] dRedYValue = new double[256];
            double[] dGreenYValue = new double[256];
            double[] dBlueYValue = new double[256];
            double[] dRedCrValue = new double[256];
            double[] dGreenCrValue = new double[256];
            double[] dBlueCrValue = new double[256];
            double[] dRedCbValue = new double[256];
            double[] dGreenCbValue = new double[256];
            double[] dBlueCbValue = new double[256];
            #endregion

            // Because && short-circuits, the mask is requested only after the source lock
            // succeeds; CreateSelectionMask also sets rectOri, the area the pixel path covers.
            if (pixelAccessor.LockBitmapData(
                    bitmapScr = (System.Drawing.Bitmap)effect.SourceImage,
                    ref scrInfo,
                    (byte)(LockFlagAll)) &&
                areaSelector.CreateSelectionMask(ref bitmapM, ref rectOri))
            {
                // A null mask means no per-pixel mask is used; otherwise the mask must lock as
                // well.
                if ((bitmapM == null) ||
                    (pixelAccessor.LockBitmapData(bitmapM, ref MInfo, (byte)(LockFlag01))))
                {
                    // The result starts as a clone of the source, so pixels outside the rectangle
                    // or masked out keep their original values.
                    effect.ResultImage = (System.Drawing.Image)effect.SourceImage.Clone();
                    if (pixelAccessor.LockBitmapData(
                            bitmapDes = (System.Drawing.Bitmap)effect.ResultImage,
                            ref desInfo,
                            (byte)(LockFlagAll)))
                    {
                        #region 채도 조정 값 범위 제한
                        // Clamped to -100..1000, which gives dDegree from 0 to 11: -100 sets Cr
                        // and Cb to 0 so R = G = B = Y (grey), 0 leaves colours as they are, and
                        // 100 doubles the chroma.
                        iDegree = (iDegree > 1000) ? 1000 : ((iDegree < -100) ? -100 : iDegree);
                        #endregion

                        #region 채도 계산
                        double dDegree = ((double)iDegree + 100.0) / 100.0;

                        this.colorConverter.BuildYCbCrTables(ref dRedYValue, ref dGreenYValue, ref dBlueYValue,
                            ref dRedCrValue, ref dGreenCrValue, ref dBlueCrValue,
                            ref dRedCbValue, ref dGreenCbValue, ref dBlueCbValue);


                        // Palette images are changed by rewriting each palette entry once for the
                        // whole image; the mask and rectangle are not used here.
                        if (scrInfo.iPixBit <= 8)
                        {
                            for (i = 0; i < scrInfo.iPalCnt; i++)
                            {
                                // At factor 1 the entry keeps its cloned value.
                                if (dDegree != 1.0)
                                {
                                    byRed = scrInfo.rgbPal[i].byRed;
                                    byGreen = scrInfo.rgbPal[i].byGre;
                                    byBlue = scrInfo.rgbPal[i].byBlu;
                                    int iAdd = (int)(dRedYValue[byRed] + dGreenYValue[byGreen] + dBlueYValue[byBlue]);
                                    int iCr = (int)(dRedCrValue[byRed] + dGreenCrValue[byGreen] + dBlueCrValue[byBlue]);
                                    int iCb = (int)(dRedCbValue[byRed] + dGreenCbValue[byGreen] + dBlueCbValue[byBlue]);

                                    // Example with Y 120, Cr 40, Cb -20 and dDegree 2: Cr becomes
                                    // 80 and Cb -40, giving red 232, green 76 and blue 49 after
                                    // the int casts truncate; values outside 0..255 are clamped on
                                    // the next lines.
                                    int iResultCr = (int)Math.Round(iCr * dDegree);
                                    int iResultCb = (int)Math.Round(iCb * dDegree);
                                    int iRed = (int)(iAdd + RedFromCr * iResultCr);
                                    int iGreen = (int)(iAdd - GreenFromCb * iResultCb - GreenFromCr * iResultCr);
                                    int iBlue = (int)(iAdd + BlueFromCb * iResultCb);

                                    iRed = (iRed > 255) ? 255 : ((iRed < 0) ? 0 : iRed);
                                    iGreen = (iGreen > 255) ? 255 : ((iGreen < 0) ? 0 : iGreen);
                                    iBlue = (iBlue > 255) ? 255 : ((iBlue < 0) ? 0 : iBlue);

                                    desInfo.rgbPal[i].byRed = (byte)iRed;
                                    desInfo.rgbPal[i].byGre = (byte)iGreen;
                                    desInfo.rgbPal[i].byBlu = (byte)iBlue;
                                }

                                // Progress counts palette entries from 0 to iPalCnt - 1; a false
                                // return sets LastError and ends the loop as a cancel.
                                if (!effect.ReportProgress(i, scrInfo.iPalCnt - 1, 0, 100))
                                {
                                    effect.LastError = Error.this_dll_progress_return_false;
                                    bCanceled = true;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // The loops cover only the selection rectangle, and mask coordinates
                            // are taken from the rectangle's top-left corner.
                            for (y = rectOri.Top; y < rectOri.Bottom; y++)
                            {
                                for (x = rectOri.Left; x < rectOri.Right; x++)
                                {
                                    if (bitmapM != null)
                                    {
                                        pixelAccessor.ReadPixelIndex(
                                            x - rectOri.Left,
                                            y - rectOri.Top,
                                            ref MInfo);

                                        byMaskIndex = MInfo.PaletteIndex;
                                    }

                                    // A mask index of 0 leaves the pixel as cloned; any other
                                    // value processes it.
                                    if (byMaskIndex != 0)
                                    {
                                        pixelAccessor.ReadPixelIndex(x, y, ref scrInfo);

                                        byRed = scrInfo.byRed;
                                        byGreen = scrInfo.GreenValue;
                                        byBlue = scrInfo.BlueValue;

                                        if (dDegree != 1.0)
                                        {
                                            int iAdd = (int)(dRedYValue[byRed] + dGreenYValue[byGreen] + dBlueYValue[byBlue]);
                                            int iCr = (int)(dRedCrValue[byRed] + dGreenCrValue[byGreen] + dBlueCrValue[byBlue]);
                                            int iCb = (int)(dRedCbValue[byRed] + dGreenCbValue[byGreen] + dBlueCbValue[byBlue]);

                                            int iResultCr = (int)Math.Round(iCr * dDegree);
                                            int iResultCb = (int)Math.Round(iCb * dDegree);
                                            int iRed = (int)(iAdd + RedFromCr * iResultCr);
                                            int iGreen = (int)(iAdd - GreenFromCb * iResultCb - GreenFromCr * iResultCr);
                                            int iBlue = (int)(iAdd + BlueFromCb * iResultCb);

                                            iRed = (iRed > 255) ? 255 : ((iRed < 0) ? 0 : iRed);
                                            iGreen = (iGreen > 255) ? 255 : ((iGreen < 0) ? 0 : iGreen);
                                            iBlue = (iBlue > 255) ? 255 : ((iBlue < 0) ? 0 : iBlue);

                                            byRed = (byte)iRed;
                                            byGreen = (byte)iGreen;
                                            byBlue = (byte)iBlue;
                                        }

                                        // The pixel is written even when dDegree is 1, and then it
                                        // keeps its original value.
                                        desInfo.byRed = byRed;
                                        desInfo.GreenValue = byGreen;
                                        desInfo.BlueValue = byBlue;

                                        pixelAccessor.WritePixel(x, y, ref desInfo);
                                    }
                                }

                                // Progress is reported once per finished row, from 0 to the
                                // rectangle height minus 1.
                                if (!effect.ReportProgress(y - rectOri.Top, rectOri.Height - 1, 0, 100))
                                {
                                    effect.LastError = Error.this_dll_progress_return_false;
                                    bCanceled = true;
                                    break;
                                }
                            }
                        }

                        // True only when the selected branch finished without a cancel.
                        bReturn = !bCanceled;
                        #endregion
                    }
                }
            }

            // This cleanup runs on every path: both locks are released, and the temporary mask is
            // unlocked and disposed because Apply created it.
            pixelAccessor.UnlockBitmapData(bitmapDes, ref desInfo);
            pixelAccessor.UnlockBitmapData(bitmapScr, ref scrInfo);
            if (bitmapM != null)
            {
                pixelAccessor.UnlockBitmapData(bitmapM, ref MInfo);
                bitmapM.Dispose();
            }

            // On failure or cancel the partly built clone is disposed, so the owner keeps no
            // partial result.
            if (!bReturn)
            {
                if (effect.ResultImage != null)
                {
                    effect.ResultImage.Dispose();
                    effect.ResultImage = null;
                }
            }

            return bReturn;
        }
    }
}
