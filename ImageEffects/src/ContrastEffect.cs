/*
 * Changes the contrast of the owner's SourceImage by drawing it through a GDI+ color matrix that
 * scales every colour channel around mid grey, and stores the new bitmap as the owner's
 * ResultImage. Apply guards the input and maps a null result or an exception to false.
 * CreateContrastImage reports progress at 30, 65, 80 and 100 and returns null with LastError set
 * as soon as a report comes back false.
 */
using System.Drawing;
using System.Drawing.Imaging;
using Gartavan.ImageKit;

namespace ImageEffects
{
    /// <summary>
    /// ContrastEffect 클래스 선언
    /// </summary>
    internal class ContrastEffect
    {
        #region 초기화
        private Effect effect;

        internal ContrastEffect(Effect owner)
        {
            effect = owner;
        }
        #endregion

        /// <summary>
        /// 원하는 콘트라스트 값으로 비트맵을 변경해 주는 함수
        /// </summary>
        /// <param name="iDegree">조절하고자 하는 콘트라스트 값 (-100 ~ 100)</param>
        /// <returns>변경에 성공하면 true, 실패하면 false</returns>
        internal bool Apply(int iDegree)
        {
            // A null or 1-bit indexed source fails at once, and any previous ResultImage is
            // disposed and cleared.
            if (effect.SourceImage == null || effect.SourceImage.PixelFormat == PixelFormat.Format1bppIndexed)
            {
                if (effect.ResultImage != null)
                {
                    effect.ResultImage.Dispose();
                }

                effect.ResultImage = null;

                return false;
            }

            try
            {
                effect.ResultImage = CreateContrastImage(iDegree);

                if (effect.ResultImage == null)
                {
                    // Progress returns to 0 on failure; its own return value is ignored.
                    effect.ReportProgress(0, 100, 0, 100);

                    return false;
                }
            }
            catch
            {
                effect.ReportProgress(0, 100, 0, 100);

                return false;
            }

            return true;
        }

        /// <summary>
        /// 현재 이미지에 대해서 콘트라스트 값을 조절하여 변경 시켜 주는 함수
        /// </summary>
        /// <param name="iDegree">조절하고자 하는 콘트라스트 값 -100 ~ 100</param>
        /// <returns>성공시에 bitmap, 실패시에 null</returns>
        private System.Drawing.Image CreateContrastImage(int iDegree)
        {
            System.Drawing.Bitmap bitmap = null;

            //Create the work image.
            switch (effect.SourceImage.PixelFormat)
            {
                // Deep formats keep their own layout; the rest, indexed formats included, are
                // drawn onto a 24-bit RGB canvas that a Graphics object can target.
                case System.Drawing.Imaging.PixelFormat.Format32bppRgb:
                case System.Drawing.Imaging.PixelFormat.Format32bppPArgb:
                case System.Drawing.Imaging.PixelFormat.Format48bppRgb:
                case System.Drawing.Imaging.PixelFormat.Format64bppPArgb:
				case System.Drawing.Imaging.PixelFormat.Format32bppArgb:
                case System.Drawing.Imaging.PixelFormat.Format64bppArgb:
                    bitmap = new System.Drawing.Bitmap(effect.SourceImage.Width, effect.SourceImage.Height, effect.SourceImage.PixelFormat);
                    break;
                default:
                    bitmap = new System.Drawing.Bitmap(effect.SourceImage.Width, effect.SourceImage.Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                    break;
            }

            // A false progress report means cancel: LastError is set and null makes Apply return
            // false.
            if (!effect.ReportProgress(30, 100, 0, 100))
            {
                effect.LastError = Error.this_dll_progress_return_false;
                return null;
            }

            //Set the contrast effect matrix.
            System.Drawing.Graphics gr = System.Drawing.Graphics.FromImage(bitmap);

            // The scale factor is the squared ratio of (100 + iDegree) to 100, so 0 gives 1 (no
            // change), 50 gives 2.25, -50 gives 0.25 and -100 gives 0.
            float fCF = ((100f + iDegree) / 100f);
            fCF *= fCF;

            // The offset keeps mid grey 0.5 fixed, since output = c * fCF + 0.5 * (1 - fCF). With
            // fCF 2.25 the offset is -0.625, so 0.5 stays 0.5 while 0.7 becomes 0.95; at iDegree
            // -100 every channel becomes 0.5. Alpha passes through unchanged.
            float fTrans = 0.5f * (1f - fCF);
            System.Drawing.Imaging.ColorMatrix cmx = new System.Drawing.Imaging.ColorMatrix(new float[][]
												{
                                                    new float[] {fCF, 0f, 		0f, 	 0f, 0f},
													new float[] {0f, 	fCF, 	0f, 	 0f, 0f},
													new float[] {0f, 	0f, 	fCF,	 0f, 0f},
													new float[] {0f, 	0f, 	0f, 	 1f, 0f},
													new float[] {fTrans, fTrans, fTrans, 0f, 1f}
												});

            //Set the contrast effect attributes.
            System.Drawing.Imaging.ImageAttributes ia = new System.Drawing.Imaging.ImageAttributes();
            ia.SetColorMatrix(cmx);

            // A cancel here returns before anything is drawn.
            if (!effect.ReportProgress(65, 100, 0, 100))
            {
                effect.LastError = Error.this_dll_progress_return_false;
                return null;
            }

            //Apply the contrast effect.
            gr.DrawImage(effect.SourceImage,
                new System.Drawing.Rectangle(0, 0, effect.SourceImage.Width, effect.SourceImage.Height),
                0, 0,
                effect.SourceImage.Width, effect.SourceImage.Height,
                System.Drawing.GraphicsUnit.Pixel,
                ia);

            if (!effect.ReportProgress(80, 100, 0, 100))
            {
                effect.LastError = Error.this_dll_progress_return_false;
                return null;
            }

            //Free the work image.
            gr.Dispose();

            // At this final checkpoint a cancel still throws away the finished bitmap by returning
            // null.
            if (!effect.ReportProgress(100, 100, 0, 100))
            {
                effect.LastError = Error.this_dll_progress_return_false;
                return null;
            }

            return bitmap;
        }
    }
}
