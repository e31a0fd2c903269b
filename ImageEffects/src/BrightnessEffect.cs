/*
 * Brightens or darkens the owner's SourceImage by drawing it through a GDI+ color matrix into a
 * new bitmap that becomes the owner's ResultImage. Apply rejects unusable input and turns a null
 * result or any exception into false. CreateBrightnessImage builds the work bitmap, the matrix and
 * the draw, reporting progress at 30, 65, 80 and 100 and stopping with LastError set whenever
 * ReportProgress returns false.
 */
using System.Drawing;
using System.Drawing.Imaging;
using Gartavan.ImageKit;

namespace ImageEffects
{
    /// <summary>
    /// BrightnessEffect 클래스 선언
    /// </summary>
    internal class BrightnessEffect
    {
        #region 초기화
        /// <summary>
        /// The owning Effect supplies SourceImage and receives ResultImage, LastError and the
        /// progress reports.
        /// </summary>
        private Effect effect;

       internal BrightnessEffect(Effect owner)
        {
            effect = owner;
        }
        #endregion

        /// <summary>
        /// 원하는밝기 값으로 비트맵을 변경해 주는 함수
        /// </summary>
        /// <param name="iDegree">조절하고자 하는 밝기 값 (-100 ~ 100)</param>
        /// <returns>변경에 성공하면 true, 실패하면 false</returns>
       internal bool Apply(int iDegree)
        {
            // A missing source or a 1-bit indexed source is rejected before any drawing, and any
            // earlier ResultImage is disposed and cleared, so a false return here leaves no stale
            // result behind.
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
                effect.ResultImage = CreateBrightnessImage(iDegree);

                if (effect.ResultImage == null)
                {
                    // Progress is reported back to 0 on failure; its return value is ignored
                    // because the result is already false.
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
        /// 현재 이미지에 대해서 밝기 값을 조절하여 변경 시켜 주는 함수
        /// </summary>
        /// <param name="iDegree">조절하고자 하는 밝기 값 -100 ~ 100</param>
        /// <returns>성공시에 bitmap, 실패시에 null</returns>
        private System.Drawing.Image CreateBrightnessImage(float iDegree)
        {            
            System.Drawing.Bitmap bitmap = null;

            //Create the work image.
			switch (effect.SourceImage.PixelFormat)
			{
				// Formats of 32 bits or more keep their own layout, so any alpha or extra depth is
				// kept; every other format, including indexed ones that a Graphics object cannot
				// draw onto, gets a 24-bit RGB canvas.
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

            // A false return from ReportProgress stops the run: LastError is set and null goes
            // back to Apply, which then returns false; each later checkpoint works the same way.
            if (!effect.ReportProgress(30, 100, 0, 100))
            {
                effect.LastError = Error.this_dll_progress_return_false;
                return null;
            }

            //Set the brightness effect matrix.
            System.Drawing.Graphics gr = System.Drawing.Graphics.FromImage(bitmap);

            // iDegree is a float, so this division does not truncate. The last matrix row adds
            // fBright to each colour channel on the 0..1 scale GDI+ uses, which is iDegree levels
            // on an 8-bit channel: 51 gives 0.2 and lifts red 100 to 151, while -51 lowers it to
            // 49. Alpha is not changed.
            float fBright = (iDegree / 255);
            float[][] bpArray ={
                   new float[] {1.0f, 0f, 0f, 0f, 0f},
                   new float[] {0f, 1.0f, 0f, 0f, 0f},
                   new float[] {0f, 0f, 1.0f, 0f, 0f},
                   new float[] {0f, 0f, 0f, 1.0f, 0f},
                   new float[] {fBright, fBright, fBright, 0f, 1f}
             };
            System.Drawing.Imaging.ColorMatrix cmx = new System.Drawing.Imaging.ColorMatrix(bpArray);

            //Set the brightness effect attributes.
            System.Drawing.Imaging.ImageAttributes ia = new System.Drawing.Imaging.ImageAttributes();
            ia.SetColorMatrix(cmx);

            if (!effect.ReportProgress(65, 100, 0, 100))
            {
                effect.LastError = Error.this_dll_progress_return_false;
                return null;
            }

            //Apply the brightness effect.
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

            if (!effect.ReportProgress(100, 100, 0, 100))
            {
                effect.LastError = Error.this_dll_progress_return_false;
                return null;
            }

            return bitmap;
        }
    }
}
