/*
 * Estimates the skew angle of a 1-bit work bitmap with a Hough transform, then rotates the image
 * by that angle through RotationEffect. Each dark pixel with a light pixel below it votes for the
 * lines through it at 200 angles from -20 to 19.8 degrees, and the angles of the 20 strongest
 * accumulator cells are averaged. The bitmap must stay locked through BitmapPixelAccessor while
 * GetSkewAngle runs, since voting reads pixels through the shared m_bmpinfo. Progress runs on a 0
 * to 100 scale, the first half for voting and the second for ranking, and a cancel stops the work.
 */
using System;
using System.Drawing;
using Gartavan.ImageKit;

namespace ImageEffects
{
    class SkewDetector
    {
        /// <summary>
        /// Angle grid: index i means -20 + 0.2*i degrees, for 200 indexes. Distances are binned in
        /// steps of 1 pixel.
        /// </summary>
        private const double LowlimitAlpha = -20;
        private const double Stepangle = 0.2;
        private const int Maxangle = 200;
        private const double Steplength = 1;

        private const byte AREA_EFFECT = 1;		//model for area
        private const byte AREA_TRACK = 2;		//model for area
        private const byte AREA_MASK = 4;		//mode for area
        private const byte AREA_SELECTING = 8;		//mode for area
        private const byte AREA_RECTING = 16;		//mode for area
        private const byte AREA_ELLIPSING = 32;		//mode for area
        private const byte AREA_POLYGONING = 64;		//mode for area
        private const byte SEL_METHOD = (byte)(AREA_EFFECT | AREA_TRACK | AREA_MASK);
        private const byte MASK_METHOD = (byte)(AREA_SELECTING | AREA_RECTING | AREA_ELLIPSING | AREA_POLYGONING);
        private const byte AcceptAllFormats = 127;


        private Effect m_ImageKit = null;
        private Bitmap m_Bmp;
        private double[] m_dsin;
        private double[] m_dcos;
        /// <summary>
        /// d_min is the smallest distance value, the negative image width; subtracting it makes
        /// distance bins start at 0. m_countarr is laid out as distance bin * Maxangle + angle
        /// index.
        /// </summary>
        private double d_min;
        private int m_width;
        private int[] m_countarr;
        private BitmapPixelAccessor m_Image;
        private BMPINFO m_bmpinfo;

        internal SkewDetector(Effect p)
        {
            m_ImageKit = p;
        }

        /// <param name="bFill">是否填补图像得空白内容(true填补, false不填补</param>
        internal bool DeskewImage(bool bFill)
        {
            // Returns false with Work_BitDepthNotSupport for anything other than 1 bit per pixel.
            // The angle goes to the rotation in truncated hundredths of a degree, so 1.37 becomes
            // 137. With bFill the three fill values passed are 255, otherwise 0. A failed rotation
            // disposes and clears ResultBitmap.
            m_ImageKit.IsWorking = true;

            m_bmpinfo = new BMPINFO();
            m_Image = new BitmapPixelAccessor(m_ImageKit);
            if (!m_Image.LockBitmapData(m_Bmp = (Bitmap)m_ImageKit.WorkBitmap, ref m_bmpinfo, AcceptAllFormats))
            {
                m_Image.UnlockBitmapData(m_Bmp, ref m_bmpinfo);
                return false;
            }

            if (m_bmpinfo.iPixBit != 1)
            {
                m_Image.UnlockBitmapData(m_Bmp, ref m_bmpinfo);
                m_ImageKit.ErrorStatus = Error.Work_BitDepthNotSupport;
                return false;
            }

            double DerectorAngle = GetSkewAngle();

            m_Image.UnlockBitmapData(m_Bmp, ref m_bmpinfo);

            // GetSkewAngle signals failure with 10000, which no average of angles in -20..19.8 can
            // reach. A cancel keeps its UserCanceled status; other failures become
            // Inner_ErrorData.
            if (DerectorAngle > 9999)
            {
                if (m_ImageKit.ErrorStatus != Error.UserCanceled)
                {
                    m_ImageKit.ErrorStatus = Error.Inner_ErrorData;
                }
                return false;
            }

            byte yellowvalue = 0, gridvalue = 0, redvalue = 0;
            if (bFill)
            {
                yellowvalue = 255;
                gridvalue = 255;
                redvalue = 255;
            }

            m_ImageKit.IsWorking = false;
            RotationEffect geo = new RotationEffect(m_ImageKit);
            bool bRet = geo.RotatePixelData((int)(DerectorAngle * 100), false, false, true, redvalue, gridvalue, yellowvalue, false);
            m_ImageKit.IsWorking = true;

            if (!bRet && m_ImageKit.ResultBitmap != null)
            {
                m_ImageKit.ResultBitmap.Dispose();
                m_ImageKit.ResultBitmap = null;
            }

            return bRet;

        }


        /// <summary>
        /// Averages the angles of the 20 highest-voted cells, or returns 10000 when voting or
        /// ranking is cancelled.
        /// </summary>
        public double GetSkewAngle()
        {
            int i, j;
            HoughCandidate[] arrSel;		//用于角度统计的数组

            double sum = 0; int count = 0;


            if (HoughProcess() == false)		//Hough变换参数返回布尔值
            {
                return 10000;
            }

            arrSel = FindMaxValue(20);

            if (arrSel == null)
            {
                return 10000;
            }

            for (i = 0; i <= 19; i++)
            {

                sum += arrSel[i].Alpha;
                count++;
            }
            // A sum of -400 arises when all 20 candidates sit at angle index 0 (20 times -20).
            // That includes the case where no cell got any votes, since untouched candidates keep
            // Index 0. Any sum from -400.1 to -399 is returned as 0.
            if (sum >= -400.1 && sum <= -399) return 0;
            return (1.0 * sum / count);
        }

        #region 内部过程
        /// <summary>
        /// Keeps the TopN largest counts in descending order by insertion: a count larger than the
        /// last slot replaces it and is swapped upward past smaller counts. Only a strictly larger
        /// count enters, so among equal counts the lowest index wins. Returns null if the user
        /// cancels.
        /// </summary>
        private HoughCandidate[] FindMaxValue(int TopN)
        {
            HoughCandidate[] arrSel;
            int i, j;
            int tmp = 0;

            arrSel = new HoughCandidate[TopN];
            for (i = 0; i < TopN; i++)
            {
                arrSel[i] = new HoughCandidate();
            }
            for (i = 0; i < m_countarr.Length; i++)
            {
                if (m_countarr[i] > (arrSel[TopN - 1].Count))
                {
                    arrSel[TopN - 1].Count = m_countarr[i];
                    arrSel[TopN - 1].Index = i;
                    for (j = TopN - 1; (j > 0 && arrSel[j].Count > (arrSel[j - 1].Count)); j--)
                    {
                        HoughCandidate tmpswap = arrSel[j]; arrSel[j] = arrSel[j - 1]; arrSel[j - 1] = tmpswap;
                    }
                }
                if (!m_ImageKit.DoEvents(i, m_countarr.Length, 50, 100))
                {
                    m_ImageKit.ErrorStatus = Error.UserCanceled;
                    return (null);
                }
            }

            for (i = 0; i < TopN; i++)
            {
                // Decodes a cell index: the quotient by Maxangle is the distance bin and the
                // remainder is the angle index. Index 40217 gives bin 201 and angle index 17, so
                // alpha is -16.6 degrees and rho is d_min + 201.
                int theta = (int)arrSel[i].Index / Maxangle;

                tmp = arrSel[i].Index - (theta * Maxangle);


                arrSel[i].Alpha = GetAlpha(tmp);

                arrSel[i].Rho = d_min + theta;

            }

            return arrSel;
        }


        private bool HoughProcess()	//变换后返回布尔变量
        {

            int i, j;
            int lowlimit = 0;
            int height = m_Bmp.Height;
            InitHoughTable();
            // Rows stop one short of the bottom because each test also reads the row below;
            // columns skip the first and last.
            for (i = lowlimit; i < height - 1; i++) //calculating transform 
            {
                for (j = 1; j <= m_Bmp.Width - 2; j++)
                {
                    if (IsColorBlack(j, i) && !IsColorBlack(j, i + 1))
                        CalculateOnePoint(j, i);

                }
                if (!m_ImageKit.DoEvents(i, height, 0, 50))
                {
                    m_ImageKit.ErrorStatus = Error.UserCanceled;
                    return false;
                }
            }
            return true;
        }

        //对过程中的点进行Hough变换
        private void CalculateOnePoint(int x, int y)
        {
            // Adds one vote per angle for the line through (x, y). Its distance y*cos(a) -
            // x*sin(a) has d_min subtracted and is rounded to the nearest bin by Convert.ToInt32.
            // An index outside the accumulator throws; the exception is written to the console and
            // that vote is skipped.
            int i;
            double d;
            for (i = 0; i < Maxangle; i++)
            {
                d = (y * m_dcos[i] - x * m_dsin[i]);
                int index = (int)GetIndex(d) * Maxangle + i;
                try
                {
                    m_countarr[index]++;
                }
                catch (Exception E)
                {
                    Console.WriteLine(E.ToString());
                }
            }
        }

        private double GetIndex(double d)		//求索引
        {
            int index;
            index = Convert.ToInt32(d - d_min);
            return index;

        }

        //判断某点颜色是否为黑色
        private bool IsColorBlack(int x, int y)
        {
            // Reads the pixel into the shared m_bmpinfo, so the bitmap must be locked. A gray
            // value below 140 counts as black.
            m_Image.ReadPixelIndex(x, y, ref m_bmpinfo);
            double lightintense = m_bmpinfo.byRed * 0.299 + m_bmpinfo.GreenValue * 0.587 + m_bmpinfo.BlueValue * 0.114;

            return (lightintense >= 140) ? false : true;
        }

        /// <summary>
        /// 初始化Hough参数空间
        /// </summary>		
        private void InitHoughTable()	//初始化Hough所有的变量
        {
            // Precomputes sine and cosine in radians for each angle index. It then allocates a
            // fresh, zeroed accumulator with 2*(width+height) distance bins per angle, plus one
            // cell.
            int i;
            m_dsin = null; m_dcos = null;

            m_dsin = new double[Maxangle];
            m_dcos = new double[Maxangle];

            for (i = 0; i < Maxangle; i++)
            {
                double alpha = (GetAlpha(i)) * Math.PI / 180;
                m_dsin[i] = Math.Sin(alpha);
                m_dcos[i] = Math.Cos(alpha);
            }

            d_min = -m_Bmp.Width;
            m_width = (int)(2.0 * (m_Bmp.Width + m_Bmp.Height) / Steplength);
            m_countarr = null; m_countarr = new Int32[m_width * Maxangle + 1];		//the counter

        }
        /// <summary>
        /// 通过索引值求对应的角度值
        /// </summary>
        public double GetAlpha(int Index)
        {
            return LowlimitAlpha + Index * Stepangle;
        }
        #endregion

        /// <summary>
        /// One ranked accumulator cell: its vote count, its flat index into m_countarr, and the
        /// angle and distance decoded from that index.
        /// </summary>
        public class HoughCandidate
        {
            public int Count;
            public int Index;
            public double Alpha;
            public double Rho;
            public HoughCandidate()
            {
                Count = 0;
                Index = 0;
                Alpha = 0;
                Rho = 0;
            }
        }
    }
}
