using System;
using System.Drawing;

namespace CropTools
{
	/// <summary>
	/// control功能扩展：image自动滚动
	/// </summary>
	internal class ScrollBarController : IDisposable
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
		/// 常量：滚动方向
		/// </summary>
		private const int ScrollDown = -1;
		/// <summary>
		/// These values match the style cases in ScrollVertical and ScrollHorizontal.
		/// </summary>
		private const int ScrollUp = 1;
		private const int PageDown = 2;
		private const int PageUp = 3;

		private const int DirectionCode0 = 0;
		private const int DirectionCode1 = 1;
		private const int DirectionCode2 = 2;
		private const int DirectionCode3 = 3;
		private const int DirectionCode5 = 5;
		private const int DirectionCode6 = 6;
		private const int DirectionCode7 = 7;

		//===============================================================
		/// <summary>
		/// 构造函数：事件
		/// </summary>
		/// <param name="ik">控件主体</param>
		internal ScrollBarController(Gartavan.ImageKit.Win.ImageKit ik)
		{
			this.imageKit = ik;
		}


		/// <summary>
		/// 析构函数：事件
		/// </summary>
		~ScrollBarController()
		{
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


		//===============================================================
		/// <summary>
		/// 函数：滚动条可视化设置
		/// </summary>
		internal void SyncScrollBars()
		{
			Rectangle imageRect = imageKit.canvas.ViewArea;

			// When DrawImgWidth is less than the view width the horizontal bar is hidden and its value reset
			// to 0. The vertical block below follows the same rule with DrawImgHeight.
			if (imageKit.DrawImgWidth < imageRect.Width)
			{
				if (imageKit.HScrollBar_Bol)
					imageKit.hScrollBar.Hide();
				imageKit.HScrollBar_Bol = false;
				imageKit.hScrollBar.Value = 0;
			}

			if (imageKit.DrawImgHeight < imageRect.Height)
			{
				if (imageKit.VScrollBar_Bol)
					imageKit.vScrollBar.Hide();
				imageKit.VScrollBar_Bol = false;
				imageKit.vScrollBar.Value = 0;
			}

			int tempX = imageKit.PreDisplayPositX;
			int tempY = imageKit.PreDisplayPositY;

			if (imageKit.HScrollBar_Bol)
			{
				// Maximum adds hScrollStep*5 - 1 so that, once LargeChange is hScrollStep*5, the highest value a user
				// can reach (Maximum - LargeChange + 1) equals DrawImgWidth minus the view width. Example:
				// DrawImgWidth=1000, width 600, hScrollStep=10 gives Maximum 449, LargeChange 50, top value 400.
				imageKit.hScrollBar.Maximum = imageKit.DrawImgWidth - imageRect.Width + (imageKit.hScrollStep * 5) - 1;
				// PreDisplayPositX is written back and the bar moved only when the old position still fits under
				// the new Maximum. A larger position leaves both PreDisplayPositX and Value as they were.
				if (tempX <= imageKit.hScrollBar.Maximum)
				{
					imageKit.PreDisplayPositX = tempX;
					if (tempX < 0)
						imageKit.hScrollBar.Value = 0;
					else if (tempX > imageKit.hScrollBar.Maximum)
						imageKit.hScrollBar.Value = imageKit.hScrollBar.Maximum;
					else
						imageKit.hScrollBar.Value = tempX;
				}
			}

			// LargeChange is kept between 1 and Maximum. SmallChange falls back to 10 when hScrollStep is
			// not positive.
			imageKit.hScrollBar.LargeChange = imageKit.hScrollStep * 5;
			if (imageKit.hScrollBar.LargeChange <= 0)
				imageKit.hScrollBar.LargeChange = 1;
			if (imageKit.hScrollBar.LargeChange > imageKit.hScrollBar.Maximum)
				imageKit.hScrollBar.LargeChange = imageKit.hScrollBar.Maximum;
			if (imageKit.hScrollStep > 0)
				imageKit.hScrollBar.SmallChange = imageKit.hScrollStep;
			else
				imageKit.hScrollBar.SmallChange = 10;


			if (imageKit.VScrollBar_Bol)
			{
				imageKit.vScrollBar.Maximum = imageKit.DrawImgHeight - imageRect.Height + (imageKit.vScrollStep * 5) - 1;
				if (tempY <= imageKit.vScrollBar.Maximum)
				{
					imageKit.PreDisplayPositY = tempY;
					if (tempY < 0)
						imageKit.vScrollBar.Value = 0;
					else if (tempY > imageKit.vScrollBar.Maximum)
						imageKit.vScrollBar.Value = imageKit.vScrollBar.Maximum;
					else
						imageKit.vScrollBar.Value = tempY;
				}
			}
			imageKit.vScrollBar.LargeChange = imageKit.vScrollStep * 5;
			if (imageKit.vScrollBar.LargeChange <= 0)
				imageKit.vScrollBar.LargeChange = 1;
			if (imageKit.vScrollBar.LargeChange > imageKit.vScrollBar.Maximum)
				imageKit.vScrollBar.LargeChange = imageKit.vScrollBar.Maximum;
			if (imageKit.vScrollStep > 0)
				imageKit.vScrollBar.SmallChange = imageKit.vScrollStep;
			else
				imageKit.vScrollBar.SmallChange = 10;


			// This pulls Value down into the range a user can reach by dragging, which can be
			// smaller than Maximum. PreDisplayPositX and PreDisplayPositY are not updated here.
			if (imageKit.hScrollBar.Value > imageKit.hScrollBar.Maximum - imageKit.hScrollBar.LargeChange + 1)
				imageKit.hScrollBar.Value = imageKit.hScrollBar.Maximum - imageKit.hScrollBar.LargeChange + 1;
			if (imageKit.vScrollBar.Value > imageKit.vScrollBar.Maximum - imageKit.vScrollBar.LargeChange + 1)
				imageKit.vScrollBar.Value = imageKit.vScrollBar.Maximum - imageKit.vScrollBar.LargeChange + 1;
		}

		/// <summary>
		/// 函数：滚动条控制:相对
		/// </summary>
		/// <param name="style">拖动方向</param>
		internal void ScrollVertical(int style)
		{
			int size = 0;
			imageKit.VScrollBar_Bol = true;

			// 1 steps back by vScrollStep and -1 steps forward by vScrollStep. 2 and 3 page forward and back by vScrollPage.
			// Any other value leaves the bar where it is but still syncs PreDisplayPositY and repaints.
			switch (style)
			{
				case 1:
					size = imageKit.vScrollBar.Value - imageKit.vScrollStep;
					// Every step is clamped to Minimum and Maximum because ScrollBar.Value throws
					// ArgumentOutOfRangeException outside that range.
					if (size < imageKit.vScrollBar.Minimum)
						imageKit.vScrollBar.Value = imageKit.vScrollBar.Minimum;
					else
						imageKit.vScrollBar.Value = size;
					break;
				case -1:
					size = imageKit.vScrollBar.Value + imageKit.vScrollStep;
					if (size > imageKit.vScrollBar.Maximum)
						imageKit.vScrollBar.Value = imageKit.vScrollBar.Maximum;
					else
						imageKit.vScrollBar.Value = size;
					break;
				case 2:
					size = imageKit.vScrollBar.Value + imageKit.vScrollPage;
					if (size > imageKit.vScrollBar.Maximum)
						imageKit.vScrollBar.Value = imageKit.vScrollBar.Maximum;
					else
						imageKit.vScrollBar.Value = size;
					break;
				case 3:
					size = imageKit.vScrollBar.Value - imageKit.vScrollPage;
					if (size < imageKit.vScrollBar.Minimum)
						imageKit.vScrollBar.Value = imageKit.vScrollBar.Minimum;
					else
						imageKit.vScrollBar.Value = size;
					break;
			}

			// PreDisplayPositY is copied from the bar after clamping, so it never leaves the bar's range.
			imageKit.PreDisplayPositY = imageKit.vScrollBar.Value;
			imageKit.Refresh();
		}


		/// <summary>
		/// 函数：滚动条控制:相对
		/// </summary>
		/// <param name="style">移动方向</param>
		internal void ScrollHorizontal(int style)
		{
			int size = 0;
			imageKit.HScrollBar_Bol = true;

			// Same step rules as ScrollVertical, using hScrollStep for single steps and hScrollPage for pages.
			switch (style)
			{
				case 1:
					size = imageKit.hScrollBar.Value - imageKit.hScrollStep;
					if (size < imageKit.hScrollBar.Minimum)
						imageKit.hScrollBar.Value = imageKit.hScrollBar.Minimum;
					else
						imageKit.hScrollBar.Value = size;
					break;
				case -1:
					size = imageKit.hScrollBar.Value + imageKit.hScrollStep;
					if (size > imageKit.hScrollBar.Maximum)
						imageKit.hScrollBar.Value = imageKit.hScrollBar.Maximum;
					else
						imageKit.hScrollBar.Value = size;
					break;
				case 2:
					size = imageKit.hScrollBar.Value + imageKit.hScrollPage;
					if (size > imageKit.hScrollBar.Maximum)
						imageKit.hScrollBar.Value = imageKit.hScrollBar.Maximum;
					else
						imageKit.hScrollBar.Value = size;
					break;
				case 3:
					size = imageKit.hScrollBar.Value - imageKit.hScrollPage;
					if (size < imageKit.hScrollBar.Minimum)
						imageKit.hScrollBar.Value = imageKit.hScrollBar.Minimum;
					else
						imageKit.hScrollBar.Value = size;
					break;
			}

			imageKit.PreDisplayPositX = imageKit.hScrollBar.Value;
			imageKit.Refresh();
		}


		/// <summary>
		/// 函数：滚动条控制:沿主对角线同时滚动
		/// </summary>
		/// <param name="accuracy">相应的方向</param>
		internal void ScrollDiagonal(int accuracy)
		{
			int size = 0;
			imageKit.HScrollBar_Bol = true;
			imageKit.VScrollBar_Bol = true;
			// -1 steps both bars forward. Any other value steps both back.
			if (accuracy == -1)
			{
				size = imageKit.vScrollBar.Value + imageKit.vScrollStep;
				if (size > imageKit.vScrollBar.Maximum)
					imageKit.vScrollBar.Value = imageKit.vScrollBar.Maximum;
				else
					imageKit.vScrollBar.Value = size;

				size = imageKit.hScrollBar.Value + imageKit.hScrollStep;
				if (size > imageKit.hScrollBar.Maximum)
					imageKit.hScrollBar.Value = imageKit.hScrollBar.Maximum;
				else
					imageKit.hScrollBar.Value = size;
			}
			else
			{
				size = imageKit.vScrollBar.Value - imageKit.vScrollStep;
				if (size < imageKit.vScrollBar.Minimum)
					imageKit.vScrollBar.Value = imageKit.vScrollBar.Minimum;
				else
					imageKit.vScrollBar.Value = size;

				size = imageKit.hScrollBar.Value - imageKit.hScrollStep;
				if (size < imageKit.hScrollBar.Minimum)
					imageKit.hScrollBar.Value = imageKit.hScrollBar.Minimum;
				else
					imageKit.hScrollBar.Value = size;
			}

			imageKit.PreDisplayPositX = imageKit.hScrollBar.Value;
			imageKit.PreDisplayPositY = imageKit.vScrollBar.Value;
			imageKit.Refresh();
		}


		/// <summary>
		/// 函数：滚动条控制:沿副对角线同时滚动
		/// </summary>
		/// <param name="accuracy">相应的方向</param>
		internal void ScrollAntiDiagonal(int accuracy)
		{
			int size = 0;
			imageKit.HScrollBar_Bol = true;
			imageKit.VScrollBar_Bol = true;

			// -1 steps vertically forward and horizontally back. Any other value does the reverse.
			if (accuracy == -1)
			{
				size = imageKit.vScrollBar.Value + imageKit.vScrollStep;
				if (size > imageKit.vScrollBar.Maximum)
					imageKit.vScrollBar.Value = imageKit.vScrollBar.Maximum;
				else
					imageKit.vScrollBar.Value = size;

				size = imageKit.hScrollBar.Value - imageKit.hScrollStep;
				if (size < imageKit.hScrollBar.Minimum)
					imageKit.hScrollBar.Value = imageKit.hScrollBar.Minimum;
				else
					imageKit.hScrollBar.Value = size;
			}
			else
			{
				size = imageKit.vScrollBar.Value - imageKit.vScrollStep;
				if (size < imageKit.vScrollBar.Minimum)
					imageKit.vScrollBar.Value = imageKit.vScrollBar.Minimum;
				else
					imageKit.vScrollBar.Value = size;

				size = imageKit.hScrollBar.Value + imageKit.hScrollStep;
				if (size > imageKit.hScrollBar.Maximum)
					imageKit.hScrollBar.Value = imageKit.hScrollBar.Maximum;
				else
					imageKit.hScrollBar.Value = size;
			}

			imageKit.PreDisplayPositX = imageKit.hScrollBar.Value;
			imageKit.PreDisplayPositY = imageKit.vScrollBar.Value;
			imageKit.Refresh();
		}

	}//class
}//namespace
