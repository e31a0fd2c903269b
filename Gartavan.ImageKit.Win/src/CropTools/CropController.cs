using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using Gartavan.ImageKit.Win;

namespace CropTools
{
	/// <summary>
	/// control功能扩展：用鼠标框选裁剪图象
	/// </summary>
	internal class CropController : IDisposable
	{
		/// <summary>
		/// 常量：裁剪区拉伸脚标
		/// </summary>
		private const int CAL_IDLeft = 1;
		/// <summary>
		/// Handle ids are compared only within this class. 0 means no handle is chosen.
		/// </summary>
		private const int CAL_IDTop = 2;
		private const int CAL_IDRight = 3;
		private const int CAL_IDBottom = 4;
		private const int CAL_IDTopLeft = 5;
		private const int CAL_IDBottomLeft = 6;
		private const int CAL_IDTopRight = 7;
		private const int CAL_IDBottomRight = 8;

		/// <summary>
		/// 变量：是否需要释放资源
		/// </summary>
		private bool disposed = false;

		/// <summary>
		/// 变量：控件主体
		/// </summary>
		private Gartavan.ImageKit.Win.ImageKit imageKit;
		
		/// <summary>
		/// 变量：显示区位置测算
		/// </summary>
		private CoordinateMapper mapper = null;

		/// <summary>
		/// 变量：拉伸前的裁剪区rectClip
		/// </summary>
		private Rectangle clipBeforeStretch;

		/// <summary>
		/// 变量：裁剪区拉伸脚标
		/// </summary>
		private int stretchHandle;

		//===============================================================
		/// <summary>
		/// Dispose方式实现者：释放资源
		/// </summary>
		/// <param name="disposing">是否释放非托管资源</param>
		protected virtual void Dispose(bool disposing)
		{
			if (!this.disposed)
			{
				if (mapper != null)
					mapper.Dispose();
				this.mapper = null;
				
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
		//----------------------------------------------
		/// <summary>
		/// 构造函数：事件
		/// </summary>
		/// <param name="ik">控件主体</param>
		internal CropController(Gartavan.ImageKit.Win.ImageKit ik)
		{
			this.imageKit = ik;
			this.mapper = new CoordinateMapper(imageKit);
			this.clipBeforeStretch = new Rectangle(0, 0, 0, 0);
			this.stretchHandle = 0;
            roiJumped = false;
		}

		/// <summary>
		/// 析构函数：事件
		/// </summary>
		~CropController()
		{
			// This releases the mapper when Dispose was never called.
			if (mapper != null)
				mapper.Dispose();
			this.mapper = null;
		}

		/// <summary>
		/// 函数：恢复clipRect的设置
		/// </summary>
		internal void ResetCropState()
		{
			imageKit.roiDragStart = new Point(0, 0);
			imageKit.cropLeft = 0;
			imageKit.cropTop = 0;
			imageKit.cropRight = 0;
			imageKit.cropBottom = 0;

			// The state stays ROI only when rn and nw are both set and it is already ROI;
			// otherwise it becomes Free.
			if ((imageKit.rn && imageKit.nw && imageKit.cropState == ImageKitEnumState.ROI) == false)
				imageKit.cropState = ImageKitEnumState.Free;
		}

		/// <summary>
		/// 函数：判断point点是否在images区域内
		/// </summary>
		/// <param name="px">屏幕绝对坐标值x</param>
		/// <param name="py">屏幕绝对坐标值y</param>
		internal bool IsPointWithinImage(int px, int py)
		{
			Rectangle r = imageKit.Panel_rect;
			int temp;

			// A point outside any side returns false after reordering cropLeft/cropRight and cropTop/cropBottom. Sides are
			// tested left, top, right, bottom, and only the first match acts.
			if (px < r.Left)
			{
				if (imageKit.cropRight < imageKit.cropLeft)
				{
					imageKit.cropRight = imageKit.cropLeft;
					imageKit.cropLeft = 0;
				}
				if (imageKit.cropBottom < imageKit.cropTop)
				{
					temp = imageKit.cropTop;
					imageKit.cropTop = imageKit.cropBottom;
					imageKit.cropBottom = temp;
				}

				return false;
			}

			if (py < r.Top)
			{
				if (imageKit.cropBottom < imageKit.cropTop)
				{
					imageKit.cropBottom = imageKit.cropTop;
					imageKit.cropTop = 0;
				}
				if (imageKit.cropRight < imageKit.cropLeft)
				{
					temp = imageKit.cropLeft;
					imageKit.cropLeft = imageKit.cropRight;
					imageKit.cropRight = temp;
				}

				return false;
			}

			if (px > r.Right)
			{
				if (imageKit.cropRight < imageKit.cropLeft)
				{
					temp = imageKit.cropRight;
					imageKit.cropRight = imageKit.cropLeft;
					imageKit.cropLeft = temp;
				}
				if (imageKit.cropBottom < imageKit.cropTop)
				{
					temp = imageKit.cropTop;
					imageKit.cropTop = imageKit.cropBottom;
					imageKit.cropBottom = temp;
				}
				
				return false;
			}

			if (py > r.Bottom)
			{
				if (imageKit.cropBottom < imageKit.cropTop)
				{
					temp = imageKit.cropBottom;
					imageKit.cropBottom = imageKit.cropTop;
					imageKit.cropTop = temp;
				}
				if (imageKit.cropRight < imageKit.cropLeft)
				{
					temp = imageKit.cropLeft;
					imageKit.cropLeft = imageKit.cropRight;
					imageKit.cropRight = temp;
				}

				return false;
			}

			return true;
		}

		/// <summary>
		/// 函数：根据鼠标绝对坐标估算对应显示区的位置坐标
		/// </summary>
		/// <param name="px">屏幕绝对坐标值x</param>
		/// <param name="py">屏幕绝对坐标值y</param>
		/// <param name="x">测算出的images坐标值x</param>
		/// <param name="y">测算出的images坐标值y</param>
		internal void ClampPointToImage(int px, int py, ref int x, ref int y)
		{
			// Each axis is clamped separately, and the result may equal r.Right or r.Bottom.
			// Example: Panel_rect (10,10,100,100) and point (5,200) give (10,110).
			Rectangle r = imageKit.Panel_rect;
			x = px;
			y = py;

			if (px < r.Left)
				x = r.Left;
			else if (px > r.Right)
				x = r.Right;
			if (py < r.Top)
				y = r.Top;
			else if (py > r.Bottom)
				y = r.Bottom;
		}

		/// <summary>
		/// 函数：响应鼠标按下事件
		/// </summary>
		/// <param name="px">屏幕绝对坐标值x</param>
		/// <param name="py">屏幕绝对坐标值y</param>
		internal void HandleMouseDown(int px, int py)
		{
			Rectangle r = imageKit.Panel_rect;
			int x = 0;
			int y = 0;

			if (imageKit.oz && imageKit.ImageState != 0 && imageKit.sizeMode >= ImageKit.SizeMode.FitPage)
			{
				imageKit.Cursor = imageKit.moveCursor;
				return;
			}

			if (imageKit.cropEnabled || imageKit.rn)//设置矩形区
			{
				if (imageKit.oz == false)
				{
					if (imageKit.rn)//ROI区
					{
						// In rn mode, a Panel_rect no larger than rp+1 by rq+1 ends the press unless the
						// state is already ROI.
						if (imageKit.cropState != ImageKitEnumState.ROI && r.Width <= imageKit.rp + 1 && r.Height <= imageKit.rq + 1)
						{
							imageKit.cropState = ImageKitEnumState.Free;
							imageKit.mb = true;
							return;
						}
					}
					else
					{
						if (px < r.Left || py < r.Top || px > r.Right || py > r.Bottom)
						{
							imageKit.cropState = ImageKitEnumState.Free;
							imageKit.mb = true;
							return;
						}
					}

					imageKit.mb = false;
					x = mapper.bu(px);
					y = mapper.bv(py);
					// The grab tolerance is 3/fZoomRatioX and 3/fZoomRatioY, but never below 3. Example: fZoomRatioX=0.5
					// gives 6, fZoomRatioX=2 gives 1.5, which is raised to 3.
					double dx = 3;
					double dy = 3;
					if (imageKit.fZoomRatioX > 0 && imageKit.fZoomRatioY > 0)
					{
						dx = 3 / imageKit.fZoomRatioX;
						if (dx < 3)
							dx = 3;

						dy = 3 / imageKit.fZoomRatioY;
						if (dy < 3)
							dy = 3;
					}
					// With cropSizeLocked or rn set the tolerance is 0, so the inner test is strict on the
					// bounds and handles need exact hits.
					if (imageKit.cropSizeLocked || imageKit.rn)
						dx = dy = 0;


					// A press counts as inside only when it is more than the tolerance past every
					// bound. Example: cropLeft=100, cropRight=200, dx=3 accepts x from 104 to 196.
					if (x > imageKit.cropLeft + dx && y > imageKit.cropTop + dy && x < imageKit.cropRight - dx && y < imageKit.cropBottom - dy)
					{
						imageKit.cropState = ImageKitEnumState.ROI;

						// The rectangle is recorded as origin plus width and height taken from the
						// current bounds.
						this.clipBeforeStretch.X = imageKit.cropLeft;
						this.clipBeforeStretch.Y = imageKit.cropTop;
						this.clipBeforeStretch.Width = imageKit.cropRight - imageKit.cropLeft;
						this.clipBeforeStretch.Height = imageKit.cropBottom - imageKit.cropTop;

						if (imageKit.rn)
						{
							imageKit.Cursor = imageKit.panWindow.RectMouseCursor;
							this.roiJumped = false;
							// The start point is stored in sourceView coordinates. ToRoiX and ToRoiY give
							// 0 when linkScale is not positive or sourceView is null.
							imageKit.sourceView.roiDragStart = new Point(ToRoiX(x), ToRoiY(y));
							imageKit.sourceView.roiDragArea = imageKit.sourceView.Panel_rect;
							imageKit.sourceView.oz = true;
						}
						else
							imageKit.Cursor = imageKit.moveCursor;

					}
					else
					{
						// In rn mode with oa, a press outside the area centres sourceView on it. roiJumped
						// then makes the next hover reset the drag start.
						if (imageKit.rn && imageKit.oa)
						{
							Rectangle imgR = imageKit.sourceView.Panel_rect;
							imageKit.sourceView.oz = true;
							this.roiJumped = true;

							imageKit.sourceView.lr = false;
							// The new offset is the mapped point minus half of Panel_rect scaled by fZoomRatioX,
							// truncated. Example: mapped 400, width 200, fZoomRatioX 1.5 gives 250.
							imageKit.sourceView.PreDisplayPositX = ToRoiX(x) - (int)(imgR.Width / 2d * imageKit.sourceView.fZoomRatioX);
							imageKit.sourceView.PreDisplayPositY = ToRoiY(y) - (int)(imgR.Height / 2d * imageKit.sourceView.fZoomRatioY);
							imageKit.cropState = ImageKitEnumState.ROI;

							imageKit.sourceView.Refresh();
						}
						else if (imageKit.cropSizeLocked == false && x >= imageKit.cropLeft - dx && y >= imageKit.cropTop - dy && x <= imageKit.cropRight + dx && y <= imageKit.cropBottom + dy)		//在拉伸范围内
						{
							imageKit.cropState = ImageKitEnumState.Strich;

							if (x >= (imageKit.cropLeft - dx) && x <= imageKit.cropLeft + dx)
							{
								if (y >= (imageKit.cropTop - dy) && y <= (imageKit.cropTop + dy))
								{
									this.stretchHandle = CAL_IDTopLeft;
									return;
								}

								if (y >= (imageKit.cropBottom - dy) && y <= (imageKit.cropBottom + dy))
								{
									this.stretchHandle = CAL_IDBottomLeft;
									return;
								}

								this.stretchHandle = CAL_IDLeft;
								return;
							}

							if (x >= imageKit.cropRight - dx && x <= imageKit.cropRight + dx)
							{
								if (y >= (imageKit.cropTop - dy) && y <= (imageKit.cropTop + dy))
								{
									this.stretchHandle = CAL_IDTopRight;
									return;
								}
								if (y >= (imageKit.cropBottom - dy) && y <= (imageKit.cropBottom + dy))
								{
									this.stretchHandle = CAL_IDBottomRight;
									return;
								}

								this.stretchHandle = CAL_IDRight;
								return;
							}

							if (y >= (imageKit.cropTop - dy) && y <= (imageKit.cropTop + dy))
							{
								this.stretchHandle = CAL_IDTop;
								return;
							}
							if (y >= imageKit.cropBottom - dy && y <= (imageKit.cropBottom + dy))
							{
								this.stretchHandle = CAL_IDBottom;
								return;
							}
						}
						else if (imageKit.rn == false)//框选一个新截区
						{
							// A new selection anchors cropLeft and cropTop at the pressed point.
							imageKit.cropState = ImageKitEnumState.Select;
							imageKit.mb = false;

							imageKit.cropLeft = mapper.bu(px);
							imageKit.cropTop = mapper.bv(py);
						}
					}
				}
			}
		}

		/// <summary>
		/// 函数：响应鼠标移动事件
		/// </summary>
		/// <param name="px">屏幕绝对坐标值x</param>
		/// <param name="py">屏幕绝对坐标值y</param>
		internal void UpdateHoverCursor(int px, int py)
		{
			Rectangle r = imageKit.Panel_rect;
			int x = 0;
			int y = 0;

			if (imageKit.rn)
			{
				if (imageKit.cropState != ImageKitEnumState.ROI && r.Width <= imageKit.rp + 1 && r.Height <= imageKit.rq + 1)
				{
					imageKit.cropState = ImageKitEnumState.Free;
					imageKit.Cursor = imageKit.defaultCursor;
					return;
				}
			}
			else
			{
				if (px < r.Left || py < r.Top || px > r.Right || py > r.Bottom)
				{
					imageKit.cropState = ImageKitEnumState.Free;
					imageKit.Cursor = imageKit.defaultCursor;
					return;
				}
			}

			// A rectangle with no width or height has no handles, so the state drops to Free and
			// cropDrawn is cleared.
			if (imageKit.cropLeft == imageKit.cropRight || imageKit.cropTop == imageKit.cropBottom)
			{
				imageKit.cropDrawn = false;
				imageKit.cropState = ImageKitEnumState.Free;
				imageKit.Cursor = imageKit.defaultCursor;
				return;
			}

			x = mapper.bu(px);
			y = mapper.bv(py);

			double dx = 3;
			double dy = 3;
			if (imageKit.fZoomRatioX > 0 && imageKit.fZoomRatioY > 0)
			{
				dx = 3 / imageKit.fZoomRatioX;
				if (dx < 3)
					dx = 3;

				dy = 3 / imageKit.fZoomRatioY;
				if (dy < 3)
					dy = 3;
			}
			// Unlike a press, only cropSizeLocked zeroes the tolerance here. The stretch branch below excludes
			// rn anyway.
			if (imageKit.cropSizeLocked)
				dx = dy = 0;

			// During an ROI drag the current point is tracked in sourceView coordinates. The repaint is
			// skipped right after a jump, and that first move resets the start point and clears
			// roiJumped.
			if (imageKit.sourceView != null && imageKit.rj && imageKit.rn && imageKit.cropState == ImageKitEnumState.ROI)				//ROI框区框选
			{
				imageKit.Cursor = imageKit.panWindow.RectMouseCursor;
				imageKit.sourceView.lr = true;

				imageKit.sourceView.mouseDownPoint = new Point(ToRoiX(x), ToRoiY(y));

				if (this.roiJumped == false)
					imageKit.sourceView.Refresh();

				if (imageKit.oa)
				{
					if (this.roiJumped)
					{
						imageKit.sourceView.roiDragStart = new Point(ToRoiX(x), ToRoiY(y));
						imageKit.sourceView.roiDragArea = imageKit.sourceView.Panel_rect;
						this.roiJumped = false;
					}
				}
			}
			else
			{
				// cropState < Strich relies on the declared order of ImageKitEnumState.
				if (imageKit.cropState < ImageKitEnumState.Strich && x > imageKit.cropLeft + dx && y > imageKit.cropTop + dy && x < imageKit.cropRight - dx && y < imageKit.cropBottom - dy)
				{
					if (imageKit.rn)
						imageKit.Cursor = imageKit.panWindow.RectMouseCursor;
					else
						imageKit.Cursor = imageKit.moveCursor;
				}
				else if (imageKit.rn == false && imageKit.cropSizeLocked == false && x >= imageKit.cropLeft - dx && y >= imageKit.cropTop - dy && x <= imageKit.cropRight + dx && y <= imageKit.cropBottom + dy)//在拉伸范围内
				{
					// The cursor choice mirrors the handle order in HandleMouseDown: top-left and
					// bottom-right use NWSE, the other corners NESW.
					if (x >= (imageKit.cropLeft - dx) && x <= imageKit.cropLeft + dx)
					{
						if (y >= (imageKit.cropTop - dy) && y <= (imageKit.cropTop + dy))
						{
							imageKit.Cursor = Cursors.SizeNWSE;
							return;
						}

						if (y >= (imageKit.cropBottom - dy) && y <= (imageKit.cropBottom + dy))
						{
							imageKit.Cursor = Cursors.SizeNESW;
							return;
						}

						imageKit.Cursor = Cursors.SizeWE;
						return;
					}

					if (x >= imageKit.cropRight - dx && x <= imageKit.cropRight + dx)
					{
						if (y >= (imageKit.cropTop - dy) && y <= (imageKit.cropTop + dy))
						{
							imageKit.Cursor = Cursors.SizeNESW;
							return;
						}
						if (y >= (imageKit.cropBottom - dy) && y <= (imageKit.cropBottom + dy))
						{
							imageKit.Cursor = Cursors.SizeNWSE;
							return;
						}

						imageKit.Cursor = Cursors.SizeWE;
						return;
					}

					if (y >= (imageKit.cropTop - dy) && y <= (imageKit.cropTop + dy))
					{
						imageKit.Cursor = Cursors.SizeNS;
						return;
					}
					if (y >= (imageKit.cropBottom - dy) && y <= (imageKit.cropBottom + dy))
					{
						imageKit.Cursor = Cursors.SizeNS;
						return;
					}
				}
				else if (imageKit.cropState == ImageKitEnumState.Free)
				{
					imageKit.Cursor = imageKit.defaultCursor;
				}
			}
		}

		/// <summary>
		/// 函数：绘制裁剪区
		/// </summary>
		/// <param name="g">画布地址</param>
		internal void DrawCropOverlay(Graphics g)
		{
			int x1 = 0;
			int y1 = 0;
			int x2 = 0;
			int y2 = 0;
			int px;
			int py;
			int iw;
			int ih;

			Rectangle r = imageKit.Panel_rect;
			Rectangle image = imageKit.Panel_rect;

			// This repeats the early exit of HandleMouseDown, adding lr; nothing is drawn then.
			if (imageKit.oz && imageKit.ImageState != 0 && imageKit.sizeMode >= ImageKit.SizeMode.FitPage && imageKit.lr)
				return;

			if ((imageKit.cropEnabled || imageKit.rn) && imageKit.cropLeft != imageKit.cropRight && imageKit.cropTop != imageKit.cropBottom)
			{
				x1 = mapper.bw(imageKit.cropLeft);
				y1 = mapper.bx(imageKit.cropTop);
				x2 = mapper.bw(imageKit.cropRight);
				y2 = mapper.bx(imageKit.cropBottom);


				// The far edges are clipped to Panel_rect only when PreDisplayPositX or PreDisplayPositY is at or past the scaled
				// image extent minus canvas.ViewArea.
				if (imageKit.PreDisplayPositX >= ((int)(imageKit.X_LEN * imageKit.fZoomRatioX - imageKit.canvas.ViewArea.Width)))
				{
					if (x2 > r.Right)
						x2 = r.Right;
				}

				if (imageKit.PreDisplayPositY >= ((int)(imageKit.Y_LEN * imageKit.fZoomRatioY - imageKit.canvas.ViewArea.Height)))
				{
					if (y2 > r.Bottom)
						y2 = r.Bottom;	
				}
				

				// Each pair is ordered so the size is never negative, whatever direction the drag
				// took.
				if (x1 > x2)
				{
					iw = x2;
					px = x1;
				}
				else
				{
					iw = x1;
					px = x2;
				}

				if (y1 > y2)
				{
					ih = y2;
					py = y1;
				}
				else
				{
					ih = y1;
					py = y2;
				}

				// One is subtracted because DrawRectangle outlines Width+1 by Height+1 pixels.
				// Example: iw=10, px=50 gives width 39, covering 10..49.
				Rectangle rectClip = new Rectangle(iw, ih, px - iw - 1, py - ih - 1);

				
				if (imageKit.rn && imageKit.sourceView!=null && imageKit.currentImage != null )
				{
					if (imageKit.panWindow.RectReverse == false)
					{
						Pen p = new Pen(imageKit.roiFrameColor, 1);
						g.DrawRectangle(p, rectClip);
						p.Dispose();
					}
				}
				else
				{
					Pen p = new Pen(imageKit.cropDashColor, 1);
					p.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;//设置线虚线样式
					p.DashPattern = new float[] { 5.0f, 5.0f };

					Pen pr = new Pen(imageKit.cropGapColor, 1);
					pr.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
					// The solid pen is drawn first and the 5-on, 5-off dashes over it, so the gaps
					// show the cropGapColor colour.
					if (imageKit.b())
					{
						g.DrawRectangle(pr, rectClip);
						g.DrawRectangle(p, rectClip);
					}
					p.Dispose();
					pr.Dispose();
				}

				// cropDrawn records whether a non-empty rectangle existed on this paint.
				imageKit.cropDrawn = true;
			}
			else
			{
				imageKit.cropDrawn = false;
			}
		}
		
		
		/// <summary>
		/// 函数：为等比缩放截区计算新的坐标
		/// </summary>
		/// <param name="nx">移动至的x</param>
		/// <param name="px">保持不变的x</param>
		///<param name="ny">移动至的y</param>
		/// <param name="py">保持不变的y</param>
		internal void ProjectEdgeToBoundary(int nx, int px, int ny, int py,int temp)
		{
			int tx = 0;
			int ty = 0;
			int dtm = 0;

			// The slope of the cursor from the fixed corner decides which axis leads. At or below
			// cropAspect, x follows the cursor and y is derived; otherwise y leads. A zero horizontal
			// distance gives infinity or NaN in float, which fails the test and takes the y
			// branch.
			if ((float)Math.Abs(ny - mapper.bx(py)) / (float)Math.Abs(nx - mapper.bw(px)) <= imageKit.cropAspect)
			{
				tx = mapper.bu(nx);
				dtm = tx - px;
				// The sign is flipped so the derived offset points the same vertical way as the
				// cursor does relative to the fixed corner.
				if ((ny < mapper.bx(py) && dtm > 0) || (ny > mapper.bx(py) && dtm < 0))
					dtm = -dtm;
				ty = (int)(py + dtm * imageKit.cropAspect);
				// If the derived value leaves 0..Y_LEN, it is pinned and the leading value recomputed
				// to keep the ratio. Example: py=100, cropAspect=0.5, cursor right of px=200 gives ty=0
				// and tx=200+100/0.5=400.
				if (ty < 0)
				{
					ty = 0;
					dtm = ty - py;
					if (nx > mapper.bw(px))
						dtm = -dtm;
					tx = (int)(px + (float)(dtm) / imageKit.cropAspect);
				}
				if (ty > imageKit.Y_LEN)
				{
					ty = imageKit.Y_LEN;
					dtm = ty - py;
					if (nx < mapper.bw(px))
						dtm = -dtm;
					tx = (int)(px + (float)(dtm) / imageKit.cropAspect);
				}
			}
			else
			{
				ty = mapper.bv(ny);
				dtm = ty - py;
				if ((nx < mapper.bw(px) && dtm > 0) || (nx > mapper.bw(px) && dtm < 0))
					dtm = -dtm;
				tx = (int)(px + (float)(dtm) / imageKit.cropAspect);
				if (tx < 0)
				{
					tx = 0;
					dtm = tx - px;
					if (ny > mapper.bx(py))
						dtm = -dtm;
					ty = (int)(py + dtm * imageKit.cropAspect);
				}
				if (tx > imageKit.X_LEN)
				{
					tx = imageKit.X_LEN;
					dtm = tx - px;
					if (ny < mapper.bx(py))
						dtm = -dtm;
					ty = (int)(py + dtm * imageKit.cropAspect);
				}
			}

			// Only upper bounds are rechecked here.
			if (tx > imageKit.X_LEN)
				tx = imageKit.X_LEN;
			if (ty > imageKit.Y_LEN)
				ty = imageKit.Y_LEN;

			// 1 to 4 select the corner written, as passed by HandleMouseDrag for top-left,
			// bottom-left, top-right and bottom-right. Any other value writes nothing.
			switch (temp)
			{
				case 1:
					imageKit.cropLeft = tx;
					imageKit.cropTop = ty;
					break;
				case 2:
					imageKit.cropLeft = tx;
					imageKit.cropBottom = ty;
					break;
				case 3:
					imageKit.cropRight = tx;
					imageKit.cropTop = ty;
					break;
				case 4:
					imageKit.cropRight = tx;
					imageKit.cropBottom = ty;
					break;
			}
		}

		/// <summary>
		/// 函数：响应鼠标点击+拉动
		/// </summary>
		/// <param name="px">屏幕绝对坐标值x</param>
		/// <param name="py">屏幕绝对坐标值y</param>
		internal void HandleMouseDrag(int px, int py)
		{
			int w = 0;
			//当鼠标按钮被点击，且鼠标位置在images上时进行相关操作

			Rectangle r = imageKit.Panel_rect;
			//设置裁剪区大小
			UpdateHoverCursor(px, py);

			// stretchHandle 0, the constructor value, matches no case, so nothing is resized until
			// a press lands on a handle.
			switch (this.stretchHandle)
			{
				// With cropAspect set, each edge handle drives the adjacent side as width times cropAspect. On
				// overflow past Y_LEN (or X_LEN) the derived side is pinned and the dragged side pulled
				// back. Example: cropTop=0, cropAspect=0.75, width 400 gives cropBottom=300; with Y_LEN=250, cropBottom=250 and
				// cropLeft=(int)(cropRight-333.3).
				case CAL_IDLeft:

					imageKit.cropLeft = (int)(mapper.bu(px));
					if (imageKit.cropAspect != 0)
					{
						w = Math.Abs(imageKit.cropRight - imageKit.cropLeft);
						imageKit.cropBottom = (int)(imageKit.cropTop + w * imageKit.cropAspect);
						if (imageKit.cropBottom > imageKit.Y_LEN)
						{
							imageKit.cropBottom = imageKit.Y_LEN;
							w = imageKit.cropBottom - imageKit.cropTop;
							imageKit.cropLeft = (int)(imageKit.cropRight - w / imageKit.cropAspect);
						}
					}

					break;
				case CAL_IDTop:

					imageKit.cropTop = (int)(mapper.bv(py));
					if (imageKit.cropAspect != 0)
					{
						w = Math.Abs(imageKit.cropBottom - imageKit.cropTop);
						imageKit.cropRight = (int)(imageKit.cropLeft + ((float)w) / imageKit.cropAspect);
						if (imageKit.cropRight > imageKit.X_LEN)
						{
							imageKit.cropRight = imageKit.X_LEN;
							w = imageKit.cropRight - imageKit.cropLeft;
							imageKit.cropTop = (int)(imageKit.cropBottom - w * imageKit.cropAspect);
						}
					}

					break;
				case CAL_IDRight:

					imageKit.cropRight = (int)(mapper.bu(px));
					if (imageKit.cropAspect != 0)
					{
						w = Math.Abs(imageKit.cropRight - imageKit.cropLeft);
						imageKit.cropBottom = (int)(imageKit.cropTop + w * imageKit.cropAspect);
						if (imageKit.cropBottom > imageKit.Y_LEN)
						{
							imageKit.cropBottom = imageKit.Y_LEN;
							w = imageKit.cropBottom - imageKit.cropTop;
							imageKit.cropRight = (int)(imageKit.cropLeft + (float)(w) / imageKit.cropAspect);
						}
					}

					break;
				case CAL_IDBottom:

					imageKit.cropBottom = (int)(mapper.bv(py));
					if (imageKit.cropAspect != 0)
					{
						w = Math.Abs(imageKit.cropBottom - imageKit.cropTop);
						imageKit.cropRight = (int)(imageKit.cropLeft + w / imageKit.cropAspect);
						if (imageKit.cropRight > imageKit.X_LEN)
						{
							imageKit.cropRight = imageKit.X_LEN;
							w = imageKit.cropRight - imageKit.cropLeft;
							imageKit.cropBottom = (int)(imageKit.cropTop + w * imageKit.cropAspect);
						}
					}

					break;
				case CAL_IDTopLeft:

					// Each corner passes the opposite corner as the fixed point.
					if (imageKit.cropAspect != 0)
						ProjectEdgeToBoundary(px, imageKit.cropRight, py, imageKit.cropBottom, 1);
					else
					{
						imageKit.cropLeft = (int)(mapper.bu(px));
						imageKit.cropTop = (int)(mapper.bv(py));
					}

					break;
				case CAL_IDBottomLeft:

					if (imageKit.cropAspect != 0)
						ProjectEdgeToBoundary(px, imageKit.cropRight, py, imageKit.cropTop, 2);
					else
					{
						imageKit.cropLeft = (int)(mapper.bu(px));
						imageKit.cropBottom = (int)(mapper.bv(py));
					}

					break;
				case CAL_IDTopRight:

					if (imageKit.cropAspect != 0)
						ProjectEdgeToBoundary(px, imageKit.cropLeft, py, imageKit.cropBottom, 3);
					else
					{
						imageKit.cropRight = (int)(mapper.bu(px));
						imageKit.cropTop = (int)(mapper.bv(py));
					}

					break;
				case CAL_IDBottomRight:

					if (imageKit.cropAspect != 0)
						ProjectEdgeToBoundary(px, imageKit.cropLeft, py, imageKit.cropTop, 4);
					else
					{
						imageKit.cropRight = (int)(mapper.bu(px));
						imageKit.cropBottom = (int)(mapper.bv(py));
					}

					break;
			}

			// A finished selection is normalised so each pair ascends, then returns to Free.
			if (imageKit.cropState == ImageKitEnumState.SelectFinished)
			{
				if (imageKit.cropRight < imageKit.cropLeft)
				{
					int temp = imageKit.cropLeft;
					imageKit.cropLeft = imageKit.cropRight;
					imageKit.cropRight = temp;
				}
				if (imageKit.cropBottom < imageKit.cropTop)
				{
					int temp = imageKit.cropTop;
					imageKit.cropTop = imageKit.cropBottom;
					imageKit.cropBottom = temp;
				}
				imageKit.cropState = ImageKitEnumState.Free;
			}
		}

		/// <summary>
		/// 函数：响应鼠标拉动
		/// </summary>
		/// <param name="px">屏幕绝对坐标值x</param>
		/// <param name="py">屏幕绝对坐标值y</param>
		internal void MoveCropArea(int px, int py)
		{
			var lastPoint = imageKit.mouseDownPoint;
			Rectangle r = imageKit.Panel_rect;

			UpdateHoverCursor(px, py);

			int dxm = imageKit.cropRight - imageKit.cropLeft;
			int dyim = imageKit.cropBottom - imageKit.cropTop;

			// Movement is bounded by the visible area widened by the rectangle size and by dragOffsetX or dragOffsetY,
			// never beyond 0..X_LEN or 0..Y_LEN.
			int iw1 = mapper.bu(r.Left) - (dxm - imageKit.dragOffsetX);
			if (iw1 < 0)
				iw1 = 0;
			int iw2 = mapper.bu(r.Right) + imageKit.dragOffsetX;
			if (iw2 > imageKit.X_LEN)
				iw2 = imageKit.X_LEN;
			int ih1 = mapper.bv(r.Top) - (dyim - imageKit.dragOffsetY);
			if (ih1 < 0)
				ih1 = 0;
			int ih2 = mapper.bv(r.Bottom) + imageKit.dragOffsetY;
			if (ih2 > imageKit.Y_LEN)
				ih2 = imageKit.Y_LEN;

			// The cursor plus dragOffsetX or dragOffsetY gives the far side; the near side is that minus the kept
			// size.
			int nowdx = mapper.bu(px) + imageKit.dragOffsetX;
			int nowx = nowdx - dxm;
			int nowdy = mapper.bv(py) + imageKit.dragOffsetY;
			int nowy = nowdy - dyim;

			// Each axis is handled independently. A blocked rectangle is pinned to the bound with
			// its size kept. Example: dxm=100, iw1=0, nowx=-20 gives cropLeft=0, cropRight=100.
			if (nowx < iw1)
			{
				imageKit.cropLeft = iw1;
				imageKit.cropRight = iw1 + dxm;
			}
			else if (nowdx > iw2)
			{
				imageKit.cropRight = iw2;
				imageKit.cropLeft = iw2 - dxm;
			}
			else
			{
				imageKit.cropLeft = nowx;
				imageKit.cropRight = nowdx;
			}


			if (nowy < ih1)
			{
				imageKit.cropTop = ih1;
				imageKit.cropBottom = ih1 + dyim;
			}
			else if (nowdy > ih2)
			{
				imageKit.cropBottom = ih2;
				imageKit.cropTop = ih2 - dyim;
			}
			else
			{
				imageKit.cropTop = nowy;
				imageKit.cropBottom = nowdy;
			}
		}
		
		/// <summary>
		/// 函数：获取横坐标转换值
		/// </summary>
		/// <returns></returns>
		private int ToRoiX(int px)
		{
			// The value is divided by linkScale and scaled by fZoomRatioX, and Convert.ToInt32 rounds half to
			// even. Example: 300, linkScale=2, fZoomRatioX=1.5 gives 225.
			if (imageKit.linkScale > 0 && imageKit.sourceView!=null)
				return Convert.ToInt32(((float)px * 1 / imageKit.linkScale) * imageKit.sourceView.fZoomRatioX);
			else
				return 0;
		}
			
		/// <summary>
		/// 函数：获取纵坐标转换值
		/// </summary>
		/// <returns></returns>
		private int ToRoiY(int py)
		{

			if (imageKit.linkScale > 0 && imageKit.sourceView != null)
				return Convert.ToInt32(((float)py * 1 / imageKit.linkScale) * imageKit.sourceView.fZoomRatioY);
			else
				return 0;
		}

        private bool roiJumped;
	}
}
