/*
 * Converts the kit's current image between raster and vector form through a private IkFile
 * instance, then stores the result back into the ImageKit. Each public method hands off to a
 * private one that raises the kit's start event, runs the conversion and, on a non-null image,
 * writes it to kit.Image when kit.m_nIndex is negative or otherwise into kit.mi_Image at that
 * index. The constructor subscribes to the converter's progress, which is relayed to the kit.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace Gartavan.ImageKit.Win
{
	public class CVector
	{
		private ImageKit kit;
		private IkFile converter = new IkFile();	// its own, so that no report also reaches the kit through CFile



		public CVector(ImageKit ik)
		{
			kit=ik;
            converter.Progress += new ProgressEventHandler(file_Progress);
		}

		#region - 成员 -
		#endregion

		#region + 属性 +
		#endregion

		#region # 方法 #

		#region 公共

        /// <summary>
        /// 栅格图到矢量图
        /// </summary>
        /// <param name="BlackOnWhite">输出是否黑底白线</param>
        /// <param name="Tolerance">信号噪音容差 [0-255] 值越小图像细节越清晰，值越大图像越锐利 推荐：10</param>
        /// <param name="TimeOutSeconds">超时时间</param>
        /// <returns>成功/失败</returns>
		public bool RasterToVector(bool BlackOnWhite,int Tolerance,int TimeOutSeconds)
		{
            return DoRasterToVector(BlackOnWhite, Tolerance, TimeOutSeconds);
		}

        /// <summary>
        /// 矢量图到栅格图
        /// </summary>
        /// <param name="BitCount">输出图像位深，1，4，8，24，32 可选</param>
        /// <param name="DxfBlack">是否输出背景全黑的图</param>
        /// <param name="BackRed">No-Data-Value 用于存储无信息粒元</param>
        /// <param name="BackGreen">No-Data-Value 用于存储无信息粒元</param>
        /// <param name="BackBlue">No-Data-Value 用于存储无信息粒元</param>
        /// <returns>成功/失败</returns>
        public bool VectorToRaster(int BitCount, bool DxfBlack, int BackRed, int BackGreen, int BackBlue)
		{
			return DoVectorToRaster(BitCount,DxfBlack,BackRed,BackGreen,BackBlue);
		}

		#endregion

		#region 私有

        //栅格图到矢量图
        private bool DoRasterToVector(bool BlackOnWhite, int Tolerance, int TimeOutSeconds)
        {
            EventArgs e = new EventArgs();
            kit.OnStartRasterToVector(e);

            Image bm = converter.RasterToVector(IntPtr.Zero, BlackOnWhite, Tolerance, TimeOutSeconds);

            // A null image means the conversion failed; the kit's images are left untouched and
            // false is returned.
            if (bm != null)
            {
                if (kit.m_nIndex < 0)
                {
                    kit.Image = bm;
                }
                else
                {
                    kit.mi_Image[kit.m_nIndex] = bm;
                }
                // The flag is set only after a conversion has produced an image.
                converter.m_IkDllExist = true;
                return true;
            }
            else
            {
                return false;
            }
        }
        //矢量图到栅格图
        private bool DoVectorToRaster(int BitCount, bool DxfBlack, int BackRed, int BackGreen, int BackBlue)
        {
            EventArgs e = new EventArgs();
            kit.OnStartVectorToRaster(e);

            // The background channels are narrowed with unchecked casts, so values outside 0-255
            // wrap: 256 becomes 0 and -1 becomes 255.
            Image bm = converter.VectorToRaster(IntPtr.Zero, BitCount, DxfBlack, (byte)BackRed, (byte)BackGreen, (byte)BackBlue);

            if (bm != null)
            {
                // For an int this is the same test as m_nIndex < 0, so any negative index targets
                // the single kit.Image.
                if (kit.m_nIndex <= -1)
                {
                    kit.Image = bm;
                }
                else
                {
                    kit.mi_Image[kit.m_nIndex] = bm;
                }
                // Fired only on success, with the same EventArgs instance passed to the start
                // event.
                kit.OnEndVectorToRaster(e);
                return true;
            }
            else
            {
                return false;
            }
        }

        //进度
        private void file_Progress(object sender, ProgressEventArgs e)
        {
            // The converter's ProgressEventArgs are passed to the kit unchanged.
            kit.OnProgress(e);
        }
		#endregion

		#endregion

    }
}
