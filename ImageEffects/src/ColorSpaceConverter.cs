/*
 * Fills 256-entry lookup tables that map an 8-bit channel value to a weighted or power-curve
 * value, and evaluates a cubic spline for tone curves. The three table builders check that every
 * table has at least 256 entries; otherwise they set ErrorStatus on the shared Effect and return
 * false. They write indexes 0 to 255 in place. BuildSplineCurveLut fits a spline through control
 * points and samples it with EvaluateSpline into a byte table.
 */
using System;
using System.Drawing;
using Gartavan.ImageKit;

namespace ImageEffects
{
    class ColorSpaceConverter
    {
        // Constant
        private const double GRAY_RED_RATE = 0.299;		//灰度模式红色比例
        private const double GRAY_GREEN_RATE = 0.587;		//灰度模式绿色比例
        private const double GRAY_BLUE_RATE = 0.114;		//灰度模式蓝色比例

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

        private const Byte MIN_COLOR = 0;						//色彩表最小值
        private const Byte MAX_COLOR = 255;					//色彩表最大值

        private Effect m_ImageKit;

        internal ColorSpaceConverter(Effect p)
        {
            m_ImageKit = p;
        }

        /// <summary>
        /// Entry i of each table is i times the red, green or blue gray weight, so a gray level is
        /// lngRed[r] + lngGreen[g] + lngBlue[b]; for (255,255,255) the sum is 255.
        /// </summary>
        internal bool BuildLumaComponentTables(ref double[] lngRed, ref double[] lngGreen, ref double[] lngBlue)
        {
            bool ret = false;

            if (lngRed.Length < 256 || lngGreen.Length < 256 || lngBlue.Length < 256)
            {
                m_ImageKit.ErrorStatus = Error.UnkownError;
            }
            else
            {
                for (int i = 0; i < 256; i++)
                {
                    lngRed[i] = GRAY_RED_RATE * i;
                    lngGreen[i] = GRAY_GREEN_RATE * i;
                    lngBlue[i] = GRAY_BLUE_RATE * i;
                }
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// The first three tables hold the gray weights, as in BuildLumaComponentTables. The other
        /// six hold i times YER, USR, UGR, UBR, VSR and VGR in that order; callers sum them three
        /// at a time and add 128 to get two weighted color values.
        /// </summary>
        internal bool BuildYCbCrTables(ref double[] lngRed, ref double[] lngGreen, ref double[] lngBlue, ref double[] lngRedRate, ref double[] lngGreenRate, ref double[] lngBlueRate, ref double[] lngRedURate, ref double[] lngGreenURate, ref double[] lngBlueURate)
        {
            bool ret = false;

            if ((lngRed.Length < 256) || (lngGreen.Length < 256) || (lngBlue.Length < 256) ||
                (lngRedRate.Length < 256) || (lngGreenRate.Length < 256) || (lngBlueRate.Length < 256) ||
                (lngRedURate.Length < 256) || (lngGreenURate.Length < 256) || (lngBlueURate.Length < 256))
            {
                m_ImageKit.ErrorStatus = Error.UnkownError;
            }
            else
            {
                for (int i = 0; i < 256; i++)
                {
                    lngRed[i] = GRAY_RED_RATE * i;
                    lngGreen[i] = GRAY_GREEN_RATE * i;
                    lngBlue[i] = GRAY_BLUE_RATE * i;

                    lngRedRate[i] = (YER * i);
                    lngGreenRate[i] = (USR * i);
                    lngBlueRate[i] = (UGR * i);
                    lngRedURate[i] = (UBR * i);
                    lngGreenURate[i] = (VSR * i);
                    lngBlueURate[i] = (VGR * i);
                }
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Builds power-curve tables where table[i] = (i/255)^e * 255, with exponent e derived from
        /// each channel's coefficient.
        /// </summary>
        internal bool BuildGammaTables(ref double[] lngRed, ref double[] lngGreen, ref double[] lngBlue, double dblRedC, double dblGreenC, double dblBlueC)
        {
            bool ret = false;

            if ((lngRed.Length < 256) || (lngGreen.Length < 256) || (lngBlue.Length < 256))
            {
                m_ImageKit.ErrorStatus = Error.UnkownError;
            }
            else
            {
                // A non-negative coefficient c gives exponent c + 1, and a negative one gives 1 /
                // (1 - c). So c = 0 maps each value to itself, c = 1 gives exponent 2 (128 becomes
                // about 64.3), and c = -1 gives exponent 0.5 (64 becomes about 127.7).
                dblRedC = (dblRedC < 0) ? 1.0 / Math.Abs(dblRedC - 1) : (dblRedC + 1);
                dblGreenC = (dblGreenC < 0) ? 1.0 / Math.Abs(dblGreenC - 1) : (dblGreenC + 1);
                dblBlueC = (dblBlueC < 0) ? 1.0 / Math.Abs(dblBlueC - 1) : (dblBlueC + 1);

                double dblValue;
                for (int i = 0; i < 256; i++)
                {
                    dblValue = i * 1.0 / 255;
                    lngRed[i] = (Math.Pow(dblValue, dblRedC) * 255);
                    lngGreen[i] = (Math.Pow(dblValue, dblGreenC) * 255);
                    lngBlue[i] = (Math.Pow(dblValue, dblBlueC) * 255);
                }
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Builds a byte lookup table from 3 to 10 control points whose X values must be
        /// non-decreasing; otherwise it sets Para_Invalidate. Inputs from the lowest to the highest
        /// control X follow a cubic spline through the points, clamped to 0..255, and inputs
        /// outside that span map to themselves. bytPoint must have at least 256 entries.
        /// </summary>
        internal bool BuildSplineCurveLut(ref byte[] bytPoint, Point[] point)
        {
            bool ret = false;

            if ((point.Length < 3) || (point.Length > 10))
            {
                m_ImageKit.ErrorStatus = Error.Para_Invalidate;
            }
            else
            {
                int i, iMax = 0, iMin = 255;
                double[] x = new double[32];
                double[] y = new double[32];
                double[] d2y = new double[32];
                double[] h = new double[32];
                double[] q = new double[32];

                for (i = 0; i < point.Length - 1; i++)
                {
                    if (point[i].X > point[i + 1].X)
                    {
                        m_ImageKit.ErrorStatus = Error.Para_Invalidate;
                        goto L_End;
                    }
                }
                // A point on the same X as the one before it takes that point's place, so no
                // interval has zero width. Fewer than 3 distinct X are refused, like fewer than 3
                // points.
                int n = 0;
                for (i = 0; i < point.Length; i++)
                {
                    if (n > 0 && point[i].X == x[n - 1]) n--;
                    x[n] = point[i].X;
                    y[n] = point[i].Y;

                    if (x[n] > iMax) iMax = (int)x[n];
                    if (x[n] < iMin) iMin = (int)x[n];
                    n++;
                }
                if (n < 3)
                {
                    m_ImageKit.ErrorStatus = Error.Para_Invalidate;
                    goto L_End;
                }
                // d2y holds one sixth of the curve's second derivative at each knot, with both
                // ends zero, which gives a natural spline. h holds interval widths; q first holds
                // interval slopes, then the reduced diagonal.
                d2y[0] = d2y[n - 1] = 0;

                for (i = 0; i < n - 1; i++)
                {
                    h[i] = x[i + 1] - x[i];
                    q[i + 1] = (y[i + 1] - y[i]) / h[i];
                }
                // Forward elimination of the tridiagonal system h[i-1]*d[i-1] +
                // 2*(x[i+1]-x[i-1])*d[i] + h[i]*d[i+1] = q[i+1] - q[i]. q[i] is overwritten with
                // the eliminated diagonal as the loop goes, so each slope is read before its slot
                // is reused.
                d2y[1] = q[2] - q[1] - h[0] * d2y[0];
                q[1] = 2 * (x[2] - x[0]);

                for (i = 1; i < n - 2; i++)
                {
                    double t = h[i] / q[i];
                    d2y[i + 1] = q[i + 2] - q[i + 1] - d2y[i] * t;
                    q[i + 1] = 2 * (x[i + 2] - x[i]) - h[i] * t;
                }
                d2y[n - 2] -= h[n - 2] * d2y[n - 1];

                // Back substitution from the last interior knot down to the first.
                for (i = n - 2; i > 0; i--)
                {
                    d2y[i] = (d2y[i] - h[i] * d2y[i + 1]) / q[i];
                }

                for (i = 0; i < 256; i++)
                {
                    if (i >= iMin && i <= iMax)
                    {
                        double value = EvaluateSpline(i, x, y, d2y, n);
                        bytPoint[i] = (byte)((value > MAX_COLOR) ? MAX_COLOR : ((value < MIN_COLOR) ? MIN_COLOR : value));
                    }
                    else
                    {
                        bytPoint[i] = (byte)i;
                    }
                }
                ret = true;
            }
        L_End:
            return ret;
        }

        /// <summary>
        /// Returns the spline value at x. The binary search finds the first knot with tx &gt;= x,
        /// and the step back makes lo the left end of the interval holding x: with knots 0, 128 and
        /// 255, x = 200 finds index 2 and uses the interval 128 to 255. td must be in the one-sixth
        /// scaling BuildSplineCurveLut produces, and pointCount is the number of distinct knots.
        /// </summary>
        internal double EvaluateSpline(int x, double[] tx, double[] ty, double[] td, int pointCount)
        {
            int lo = 0, hi = pointCount - 1, mid;

            for (; lo < hi; )
            {
                mid = (lo + hi) / 2;
                if (tx[mid] < x)
                {
                    lo = mid + 1;
                }
                else
                {
                    hi = mid;
                }
            }
            if (lo > 0) lo--;

            double h = tx[lo + 1] - tx[lo];
            double qx = x - tx[lo];

            return (((((td[lo + 1] - td[lo]) * qx / h + td[lo] * 3) * qx) + ((ty[lo + 1] - ty[lo]) / h - (td[lo] * 2 + td[lo + 1]) * h)) * qx + ty[lo]);
        }
    }
}
