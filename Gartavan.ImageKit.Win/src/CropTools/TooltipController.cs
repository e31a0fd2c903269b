using System;
using System.Drawing;

namespace CropTools
{
	/// <summary>
	/// control功能扩展：图象显示区鼠标文本提示
	/// </summary>
	internal class TooltipController : IDisposable
	{
		/// <summary>
		/// 变量：是否需要释放资源
		/// </summary>
		private bool disposed;

		/// <summary>
		/// 变量：控件主体
		/// </summary>
		private Gartavan.ImageKit.Win.ImageKit imageKit;

		/// <summary>
		/// 变量：显示区位置测算
		/// </summary>
		private CoordinateMapper mapper = null;
		
		/// <summary>
		/// 变量：文本提示
		/// </summary>
		private System.Windows.Forms.ToolTip toolTip = null;


		//===============================================================
		/// <summary>
		/// 构造函数：事件
		/// </summary>
		/// <param name="ik">控件主体</param>
		internal TooltipController(Gartavan.ImageKit.Win.ImageKit ik)
		{
			this.imageKit = ik;
			this.mapper = new CoordinateMapper(imageKit);
		}


		/// <summary>
		/// 析构函数：事件
		/// </summary>
		~TooltipController()
		{
			// Dispose suppresses finalization, so ReleaseObjects runs from only one of these two
			// paths.
			this.ReleaseObjects();
		}


		//===============================================================
		/// <summary>
		/// Dispose方式实现者：释放资源
		/// </summary>
		/// <param name="disposing">是否释放非托管资源</param>
		protected virtual void Dispose(bool disposing)
		{
			if (!this.disposed)
			{
				this.ReleaseObjects();
				this.disposed = true;
			}
		}


		/// <summary>
		/// Dispose方式实现：释放资源
		/// </summary>
		public void Dispose()
		{
			// 释放非托管资源
			Dispose(true);
			// 释放后不再调用析构
			GC.SuppressFinalize(this);
		}


		//---------------------------------------------------------------
		/// <summary>
		/// 函数：释放私有对象
		/// </summary>
		private void ReleaseObjects()
		{
			if (toolTip != null)
				toolTip.Dispose();
			
			if (mapper != null)
				mapper.Dispose();
			
			this.mapper = null;
		}


		//===============================================================
		/// <summary>
		/// 函数：按需开启文本提示
		/// </summary>
		internal void EnsureToolTip()
		{

			// Reading Control.Handle creates the window handle if none exists yet.
			if (imageKit.Handle == System.IntPtr.Zero || imageKit.ImageState==0)
				return;
			

			// The tooltip is created only once. Later calls do nothing until DisposeToolTip clears
			// it.
			if (this.toolTip != null)
				return;
			
			if (imageKit.toolTipUnit == Gartavan.ImageKit.Win.LengthUnit.Undefine)
				return;
			
			toolTip = new System.Windows.Forms.ToolTip();
			return;
		}

		/// <summary>
		/// 函数：注销文本提示
		/// </summary>
		internal void DisposeToolTip()
		{
			if (toolTip != null)
			{
				toolTip.Dispose();
				toolTip = null;
			}
		}

		/// <summary>
		/// 函数：更新文本提示信息
		/// </summary>
		/// <param name="px">鼠标所在的x坐标</param>
		/// <param name="py">鼠标所在的y坐标</param>
		internal void ShowCoordinateTip(int px, int py)
		{
			int x, y;
			double dx, dy;
			string str = "";

			Rectangle r = imageKit.Panel_rect;

			if (toolTip == null || imageKit.ImageState==0)
				return;

			if (imageKit.toolTipUnit == Gartavan.ImageKit.Win.LengthUnit.Undefine)
				return;

			//屏幕转换系数：保证鼠标在显示区时才计算
			if (px < r.Left || px > r.Right || py < r.Top || py > r.Bottom)
			{
				// Outside Panel_rect the tooltip is only deactivated, so the same instance is reused when
				// the cursor comes back.
				toolTip.Active = false;
				return;
			}

			x = mapper.bu(px);
			y = mapper.bv(py);

			// Coordinates are clamped to 0..X_LEN-1 and 0..Y_LEN-1. Example: with X_LEN=640 the shown x never
			// exceeds 639.
			if (x < 0)
				x = 0;
			if (y < 0)
				y = 0;
			if (x > imageKit.X_LEN - 1)
				x = imageKit.X_LEN - 1;
			if (y > imageKit.Y_LEN - 1)
				y = imageKit.Y_LEN - 1;

			if (imageKit.toolTipUnit == Gartavan.ImageKit.Win.LengthUnit.Pixel)
			{
				str = Convert.ToString(x) + UiStrings.bqb() + Convert.ToString(y) + UiStrings.bqc();
			}
			else if (imageKit.toolTipUnit == Gartavan.ImageKit.Win.LengthUnit.mm)
			{
				dx = imageKit.mapper.PixelsToMillimetres(x, imageKit.DpiX);
				dy = imageKit.mapper.PixelsToMillimetres(y, imageKit.DpiY);
				str = dx.ToString(UiStrings.bqd()) + UiStrings.bqb() + dy.ToString(UiStrings.bqd()) + UiStrings.bqe();
			}
			else if (imageKit.toolTipUnit == Gartavan.ImageKit.Win.LengthUnit.Inch)
			{
				dx = imageKit.mapper.PixelsToInches(x, imageKit.DpiX);
				dy = imageKit.mapper.PixelsToInches(y, imageKit.DpiY);
				str = dx.ToString(UiStrings.bqd()) + UiStrings.bqb() + dy.ToString(UiStrings.bqd()) + UiStrings.bqf();
			}

			toolTip.Active = true;
			try
			{
				toolTip.SetToolTip(imageKit, str);
			}
			catch
			{
				toolTip.Dispose();
				toolTip = null;
			}
		}
	}
}
