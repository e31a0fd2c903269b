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
			imageKit.lp = new Point(0, 0);
			imageKit.X = 0;
			imageKit.y = 0;
			imageKit.Y = 0;
			imageKit.z = 0;

			// The state stays ROI only when rn and nw are both set and it is already ROI;
			// otherwise it becomes Free.
			if ((imageKit.rn && imageKit.nw && imageKit.p == ImageKitEnumState.ROI) == false)
				imageKit.p = ImageKitEnumState.Free;
		}

		/// <summary>
		/// 函数：判断point点是否在images区域内
		/// </summary>
		/// <param name="px">屏幕绝对坐标值x</param>
		/// <param name="py">屏幕绝对坐标值y</param>
		internal bool IsPointWithinImage(int px, int py)
		{
			Rectangle r = imageKit.ln;
			int temp;

			// A point outside any side returns false after reordering X/Y and y/z. Sides are
			// tested left, top, right, bottom, and only the first match acts.
			if (px < r.Left)
			{
				if (imageKit.Y < imageKit.X)
				{
					imageKit.Y = imageKit.X;
					imageKit.X = 0;
				}
				if (imageKit.z < imageKit.y)
				{
					temp = imageKit.y;
					imageKit.y = imageKit.z;
					imageKit.z = temp;
				}

				return false;
			}

			if (py < r.Top)
			{
				if (imageKit.z < imageKit.y)
				{
					imageKit.z = imageKit.y;
					imageKit.y = 0;
				}
				if (imageKit.Y < imageKit.X)
				{
					temp = imageKit.X;
					imageKit.X = imageKit.Y;
					imageKit.Y = temp;
				}

				return false;
			}

			if (px > r.Right)
			{
				if (imageKit.Y < imageKit.X)
				{
					temp = imageKit.Y;
					imageKit.Y = imageKit.X;
					imageKit.X = temp;
				}
				if (imageKit.z < imageKit.y)
				{
					temp = imageKit.y;
					imageKit.y = imageKit.z;
					imageKit.z = temp;
				}
				
				return false;
			}

			if (py > r.Bottom)
			{
				if (imageKit.z < imageKit.y)
				{
					temp = imageKit.z;
					imageKit.z = imageKit.y;
					imageKit.y = temp;
				}
				if (imageKit.Y < imageKit.X)
				{
					temp = imageKit.X;
					imageKit.X = imageKit.Y;
					imageKit.Y = temp;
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
			// Example: ln (10,10,100,100) and point (5,200) give (10,110).
			Rectangle r = imageKit.ln;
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
			Rectangle r = imageKit.ln;
			int x = 0;
			int y = 0;

			if (imageKit.oz && imageKit.ImageState != 0 && (int)imageKit.om >= 3)
			{
				imageKit.Cursor = imageKit.pg;
				return;
			}

			if (imageKit.pb || imageKit.rn)//设置矩形区
			{
				if (imageKit.oz == false)
				{
					if (imageKit.rn)//ROI区
					{
						// In rn mode, an ln no larger than rp+1 by rq+1 ends the press unless the
						// state is already ROI.
						if (imageKit.p != ImageKitEnumState.ROI && r.Width <= imageKit.rp + 1 && r.Height <= imageKit.rq + 1)
						{
							imageKit.p = ImageKitEnumState.Free;
							imageKit.mb = true;
							return;
						}
					}
					else
					{
						if (px < r.Left || py < r.Top || px > r.Right || py > r.Bottom)
						{
							imageKit.p = ImageKitEnumState.Free;
							imageKit.mb = true;
							return;
						}
					}

					imageKit.mb = false;
					x = mapper.bu(px);
					y = mapper.bv(py);
					// The grab tolerance is 3/ll and 3/lm, but never below 3. Example: ll=0.5
					// gives 6, ll=2 gives 1.5, which is raised to 3.
					double dx = 3;
					double dy = 3;
					if (imageKit.ll > 0 && imageKit.lm > 0)
					{
						dx = 3 / imageKit.ll;
						if (dx < 3)
							dx = 3;

						dy = 3 / imageKit.lm;
						if (dy < 3)
							dy = 3;
					}
					// With pc or rn set the tolerance is 0, so the inner test is strict on the
					// bounds and handles need exact hits.
					if (imageKit.pc || imageKit.rn)
						dx = dy = 0;


					// A press counts as inside only when it is more than the tolerance past every
					// bound. Example: X=100, Y=200, dx=3 accepts x from 104 to 196.
					if (x > imageKit.X + dx && y > imageKit.y + dy && x < imageKit.Y - dx && y < imageKit.z - dy)
					{
						imageKit.p = ImageKitEnumState.ROI;

						// The rectangle is recorded as origin plus width and height taken from the
						// current bounds.
						this.clipBeforeStretch.X = imageKit.X;
						this.clipBeforeStretch.Y = imageKit.y;
						this.clipBeforeStretch.Width = imageKit.Y - imageKit.X;
						this.clipBeforeStretch.Height = imageKit.z - imageKit.y;

						if (imageKit.rn)
						{
							imageKit.Cursor = imageKit.mx.RectMouseCursor;
							this.roiJumped = false;
							// The start point is stored in rl coordinates. ToRoiX and ToRoiY give
							// 0 when ro is not positive or rl is null.
							imageKit.rl.lp = new Point(ToRoiX(x), ToRoiY(y));
							imageKit.rl.lq = imageKit.rl.lf.ch;
							imageKit.rl.oz = true;
						}
						else
							imageKit.Cursor = imageKit.pg;

					}
					else
					{
						// In rn mode with oa, a press outside the area centres rl on it. roiJumped
						// then makes the next hover reset the drag start.
						if (imageKit.rn && imageKit.oa)
						{
							Rectangle imgR = imageKit.rl.lf.ch;
							imageKit.rl.oz = true;
							this.roiJumped = true;

							imageKit.rl.lr = false;
							// The new offset is the mapped point minus half of lf.ch scaled by fZoomRatioX,
							// truncated. Example: mapped 400, width 200, fZoomRatioX 1.5 gives 250.
							imageKit.rl.PreDisplayPositX = ToRoiX(x) - (int)(imgR.Width / 2d * imageKit.rl.fZoomRatioX);
							imageKit.rl.PreDisplayPositY = ToRoiY(y) - (int)(imgR.Height / 2d * imageKit.rl.fZoomRatioY);
							imageKit.p = ImageKitEnumState.ROI;

							imageKit.rl.Refresh();
						}
						else if (imageKit.pc == false && x >= imageKit.X - dx && y >= imageKit.y - dy && x <= imageKit.Y + dx && y <= imageKit.z + dy)		//在拉伸范围内
						{
							imageKit.p = ImageKitEnumState.Strich;

							if (x >= (imageKit.X - dx) && x <= imageKit.X + dx)
							{
								if (y >= (imageKit.y - dy) && y <= (imageKit.y + dy))
								{
									this.stretchHandle = CAL_IDTopLeft;
									return;
								}

								if (y >= (imageKit.z - dy) && y <= (imageKit.z + dy))
								{
									this.stretchHandle = CAL_IDBottomLeft;
									return;
								}

								this.stretchHandle = CAL_IDLeft;
								return;
							}

							if (x >= imageKit.Y - dx && x <= imageKit.Y + dx)
							{
								if (y >= (imageKit.y - dy) && y <= (imageKit.y + dy))
								{
									this.stretchHandle = CAL_IDTopRight;
									return;
								}
								if (y >= (imageKit.z - dy) && y <= (imageKit.z + dy))
								{
									this.stretchHandle = CAL_IDBottomRight;
									return;
								}

								this.stretchHandle = CAL_IDRight;
								return;
							}

							if (y >= (imageKit.y - dy) && y <= (imageKit.y + dy))
							{
								this.stretchHandle = CAL_IDTop;
								return;
							}
							if (y >= imageKit.z - dy && y <= (imageKit.z + dy))
							{
								this.stretchHandle = CAL_IDBottom;
								return;
							}
						}
						else if (imageKit.rn == false)//框选一个新截区
						{
							// A new selection anchors X and y at the pressed point.
							imageKit.p = ImageKitEnumState.Select;
							imageKit.mb = false;

							imageKit.X = mapper.bu(px);
							imageKit.y = mapper.bv(py);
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
			Rectangle r = imageKit.ln;
			int x = 0;
			int y = 0;

			if (imageKit.rn)
			{
				if (imageKit.p != ImageKitEnumState.ROI && r.Width <= imageKit.rp + 1 && r.Height <= imageKit.rq + 1)
				{
					imageKit.p = ImageKitEnumState.Free;
					imageKit.Cursor = imageKit.oo;
					return;
				}
			}
			else
			{
				if (px < r.Left || py < r.Top || px > r.Right || py > r.Bottom)
				{
					imageKit.p = ImageKitEnumState.Free;
					imageKit.Cursor = imageKit.oo;
					return;
				}
			}

			// A rectangle with no width or height has no handles, so the state drops to Free and
			// mc is cleared.
			if (imageKit.X == imageKit.Y || imageKit.y == imageKit.z)
			{
				imageKit.mc = false;
				imageKit.p = ImageKitEnumState.Free;
				imageKit.Cursor = imageKit.oo;
				return;
			}

			x = mapper.bu(px);
			y = mapper.bv(py);

			double dx = 3;
			double dy = 3;
			if (imageKit.ll > 0 && imageKit.lm > 0)
			{
				dx = 3 / imageKit.ll;
				if (dx < 3)
					dx = 3;

				dy = 3 / imageKit.lm;
				if (dy < 3)
					dy = 3;
			}
			// Unlike a press, only pc zeroes the tolerance here. The stretch branch below excludes
			// rn anyway.
			if (imageKit.pc)
				dx = dy = 0;

			// During an ROI drag the current point is tracked in rl coordinates. The repaint is
			// skipped right after a jump, and that first move resets the start point and clears
			// roiJumped.
			if (imageKit.rl != null && imageKit.rj && imageKit.rn && imageKit.p == ImageKitEnumState.ROI)				//ROI框区框选
			{
				imageKit.Cursor = imageKit.mx.RectMouseCursor;
				imageKit.rl.lr = true;

				imageKit.rl.lo = new Point(ToRoiX(x), ToRoiY(y));

				if (this.roiJumped == false)
					imageKit.rl.Refresh();

				if (imageKit.oa)
				{
					if (this.roiJumped)
					{
						imageKit.rl.lp = new Point(ToRoiX(x), ToRoiY(y));
						imageKit.rl.lq = imageKit.rl.lf.ch;
						this.roiJumped = false;
					}
				}
			}
			else
			{
				// p < Strich relies on the declared order of ImageKitEnumState.
				if (imageKit.p < ImageKitEnumState.Strich && x > imageKit.X + dx && y > imageKit.y + dy && x < imageKit.Y - dx && y < imageKit.z - dy)
				{
					if (imageKit.rn)
						imageKit.Cursor = imageKit.mx.RectMouseCursor;
					else
						imageKit.Cursor = imageKit.pg;
				}
				else if (imageKit.rn == false && imageKit.pc == false && x >= imageKit.X - dx && y >= imageKit.y - dy && x <= imageKit.Y + dx && y <= imageKit.z + dy)//在拉伸范围内
				{
					// The cursor choice mirrors the handle order in HandleMouseDown: top-left and
					// bottom-right use NWSE, the other corners NESW.
					if (x >= (imageKit.X - dx) && x <= imageKit.X + dx)
					{
						if (y >= (imageKit.y - dy) && y <= (imageKit.y + dy))
						{
							imageKit.Cursor = Cursors.SizeNWSE;
							return;
						}

						if (y >= (imageKit.z - dy) && y <= (imageKit.z + dy))
						{
							imageKit.Cursor = Cursors.SizeNESW;
							return;
						}

						imageKit.Cursor = Cursors.SizeWE;
						return;
					}

					if (x >= imageKit.Y - dx && x <= imageKit.Y + dx)
					{
						if (y >= (imageKit.y - dy) && y <= (imageKit.y + dy))
						{
							imageKit.Cursor = Cursors.SizeNESW;
							return;
						}
						if (y >= (imageKit.z - dy) && y <= (imageKit.z + dy))
						{
							imageKit.Cursor = Cursors.SizeNWSE;
							return;
						}

						imageKit.Cursor = Cursors.SizeWE;
						return;
					}

					if (y >= (imageKit.y - dy) && y <= (imageKit.y + dy))
					{
						imageKit.Cursor = Cursors.SizeNS;
						return;
					}
					if (y >= (imageKit.z - dy) && y <= (imageKit.z + dy))
					{
						imageKit.Cursor = Cursors.SizeNS;
						return;
					}
				}
				else if (imageKit.p == ImageKitEnumState.Free)
				{
					imageKit.Cursor = imageKit.oo;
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

			Rectangle r = imageKit.ln;
			Rectangle image = imageKit.lf.ch;

			// This repeats the early exit of HandleMouseDown, adding lr; nothing is drawn then.
			if (imageKit.oz && imageKit.ImageState != 0 && (int)imageKit.om >= 3 && imageKit.lr)
				return;

			if ((imageKit.pb || imageKit.rn) && imageKit.X != imageKit.Y && imageKit.y != imageKit.z)
			{
				x1 = mapper.bw(imageKit.X);
				y1 = mapper.bx(imageKit.y);
				x2 = mapper.bw(imageKit.Y);
				y2 = mapper.bx(imageKit.z);


				// The far edges are clipped to ln only when PreDisplayPositX or PreDisplayPositY is at or past the scaled
				// image extent minus lf.cg.
				if (imageKit.PreDisplayPositX >= ((int)(imageKit.i * imageKit.fZoomRatioX - imageKit.lf.cg.Width)))
				{
					if (x2 > r.Right)
						x2 = r.Right;
				}

				if (imageKit.PreDisplayPositY >= ((int)(imageKit.I * imageKit.fZoomRatioY - imageKit.lf.cg.Height)))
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

				
				if (imageKit.rn && imageKit.rl!=null && imageKit.ow != null )
				{
					if (imageKit.mx.RectReverse == false)
					{
						Pen p = new Pen(imageKit.nx, 1);
						g.DrawRectangle(p, rectClip);
						p.Dispose();
					}
				}
				else
				{
					Pen p = new Pen(imageKit.pe, 1);
					p.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;//设置线虚线样式
					p.DashPattern = new float[] { 5.0f, 5.0f };

					Pen pr = new Pen(imageKit.pf, 1);
					pr.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
					// The solid pen is drawn first and the 5-on, 5-off dashes over it, so the gaps
					// show the pf colour.
					if (imageKit.b())
					{
						g.DrawRectangle(pr, rectClip);
						g.DrawRectangle(p, rectClip);
					}
					p.Dispose();
					pr.Dispose();
				}

				// mc records whether a non-empty rectangle existed on this paint.
				imageKit.mc = true;
			}
			else
			{
				imageKit.mc = false;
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
			// pd, x follows the cursor and y is derived; otherwise y leads. A zero horizontal
			// distance gives infinity or NaN in float, which fails the test and takes the y
			// branch.
			if ((float)Math.Abs(ny - mapper.bx(py)) / (float)Math.Abs(nx - mapper.bw(px)) <= imageKit.pd)
			{
				tx = mapper.bu(nx);
				dtm = tx - px;
				// The sign is flipped so the derived offset points the same vertical way as the
				// cursor does relative to the fixed corner.
				if ((ny < mapper.bx(py) && dtm > 0) || (ny > mapper.bx(py) && dtm < 0))
					dtm = -dtm;
				ty = (int)(py + dtm * imageKit.pd);
				// If the derived value leaves 0..I, it is pinned and the leading value recomputed
				// to keep the ratio. Example: py=100, pd=0.5, cursor right of px=200 gives ty=0
				// and tx=200+100/0.5=400.
				if (ty < 0)
				{
					ty = 0;
					dtm = ty - py;
					if (nx > mapper.bw(px))
						dtm = -dtm;
					tx = (int)(px + (float)(dtm) / imageKit.pd);
				}
				if (ty > imageKit.I)
				{
					ty = imageKit.I;
					dtm = ty - py;
					if (nx < mapper.bw(px))
						dtm = -dtm;
					tx = (int)(px + (float)(dtm) / imageKit.pd);
				}
			}
			else
			{
				ty = mapper.bv(ny);
				dtm = ty - py;
				if ((nx < mapper.bw(px) && dtm > 0) || (nx > mapper.bw(px) && dtm < 0))
					dtm = -dtm;
				tx = (int)(px + (float)(dtm) / imageKit.pd);
				if (tx < 0)
				{
					tx = 0;
					dtm = tx - px;
					if (ny > mapper.bx(py))
						dtm = -dtm;
					ty = (int)(py + dtm * imageKit.pd);
				}
				if (tx > imageKit.i)
				{
					tx = imageKit.i;
					dtm = tx - px;
					if (ny < mapper.bx(py))
						dtm = -dtm;
					ty = (int)(py + dtm * imageKit.pd);
				}
			}

			// Only upper bounds are rechecked here.
			if (tx > imageKit.i)
				tx = imageKit.i;
			if (ty > imageKit.I)
				ty = imageKit.I;

			// 1 to 4 select the corner written, as passed by HandleMouseDrag for top-left,
			// bottom-left, top-right and bottom-right. Any other value writes nothing.
			switch (temp)
			{
				case 1:
					imageKit.X = tx;
					imageKit.y = ty;
					break;
				case 2:
					imageKit.X = tx;
					imageKit.z = ty;
					break;
				case 3:
					imageKit.Y = tx;
					imageKit.y = ty;
					break;
				case 4:
					imageKit.Y = tx;
					imageKit.z = ty;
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

			Rectangle r = imageKit.ln;
			//设置裁剪区大小
			UpdateHoverCursor(px, py);

			// stretchHandle 0, the constructor value, matches no case, so nothing is resized until
			// a press lands on a handle.
			switch (this.stretchHandle)
			{
				// With pd set, each edge handle drives the adjacent side as width times pd. On
				// overflow past I (or i) the derived side is pinned and the dragged side pulled
				// back. Example: y=0, pd=0.75, width 400 gives z=300; with I=250, z=250 and
				// X=(int)(Y-333.3).
				case CAL_IDLeft:

					imageKit.X = (int)(mapper.bu(px));
					if (imageKit.pd != 0)
					{
						w = Math.Abs(imageKit.Y - imageKit.X);
						imageKit.z = (int)(imageKit.y + w * imageKit.pd);
						if (imageKit.z > imageKit.I)
						{
							imageKit.z = imageKit.I;
							w = imageKit.z - imageKit.y;
							imageKit.X = (int)(imageKit.Y - w / imageKit.pd);
						}
					}

					break;
				case CAL_IDTop:

					imageKit.y = (int)(mapper.bv(py));
					if (imageKit.pd != 0)
					{
						w = Math.Abs(imageKit.z - imageKit.y);
						imageKit.Y = (int)(imageKit.X + ((float)w) / imageKit.pd);
						if (imageKit.Y > imageKit.i)
						{
							imageKit.Y = imageKit.i;
							w = imageKit.Y - imageKit.X;
							imageKit.y = (int)(imageKit.z - w * imageKit.pd);
						}
					}

					break;
				case CAL_IDRight:

					imageKit.Y = (int)(mapper.bu(px));
					if (imageKit.pd != 0)
					{
						w = Math.Abs(imageKit.Y - imageKit.X);
						imageKit.z = (int)(imageKit.y + w * imageKit.pd);
						if (imageKit.z > imageKit.I)
						{
							imageKit.z = imageKit.I;
							w = imageKit.z - imageKit.y;
							imageKit.Y = (int)(imageKit.X + (float)(w) / imageKit.pd);
						}
					}

					break;
				case CAL_IDBottom:

					imageKit.z = (int)(mapper.bv(py));
					if (imageKit.pd != 0)
					{
						w = Math.Abs(imageKit.z - imageKit.y);
						imageKit.Y = (int)(imageKit.X + w / imageKit.pd);
						if (imageKit.Y > imageKit.i)
						{
							imageKit.Y = imageKit.i;
							w = imageKit.Y - imageKit.X;
							imageKit.z = (int)(imageKit.y + w * imageKit.pd);
						}
					}

					break;
				case CAL_IDTopLeft:

					// Each corner passes the opposite corner as the fixed point.
					if (imageKit.pd != 0)
						ProjectEdgeToBoundary(px, imageKit.Y, py, imageKit.z, 1);
					else
					{
						imageKit.X = (int)(mapper.bu(px));
						imageKit.y = (int)(mapper.bv(py));
					}

					break;
				case CAL_IDBottomLeft:

					if (imageKit.pd != 0)
						ProjectEdgeToBoundary(px, imageKit.Y, py, imageKit.y, 2);
					else
					{
						imageKit.X = (int)(mapper.bu(px));
						imageKit.z = (int)(mapper.bv(py));
					}

					break;
				case CAL_IDTopRight:

					if (imageKit.pd != 0)
						ProjectEdgeToBoundary(px, imageKit.X, py, imageKit.z, 3);
					else
					{
						imageKit.Y = (int)(mapper.bu(px));
						imageKit.y = (int)(mapper.bv(py));
					}

					break;
				case CAL_IDBottomRight:

					if (imageKit.pd != 0)
						ProjectEdgeToBoundary(px, imageKit.X, py, imageKit.y, 4);
					else
					{
						imageKit.Y = (int)(mapper.bu(px));
						imageKit.z = (int)(mapper.bv(py));
					}

					break;
			}

			// A finished selection is normalised so each pair ascends, then returns to Free.
			if (imageKit.p == ImageKitEnumState.SelectFinished)
			{
				if (imageKit.Y < imageKit.X)
				{
					int temp = imageKit.X;
					imageKit.X = imageKit.Y;
					imageKit.Y = temp;
				}
				if (imageKit.z < imageKit.y)
				{
					int temp = imageKit.y;
					imageKit.y = imageKit.z;
					imageKit.z = temp;
				}
				imageKit.p = ImageKitEnumState.Free;
			}
		}

		/// <summary>
		/// 函数：响应鼠标拉动
		/// </summary>
		/// <param name="px">屏幕绝对坐标值x</param>
		/// <param name="py">屏幕绝对坐标值y</param>
		internal void MoveCropArea(int px, int py)
		{
			var lastPoint = imageKit.lo;
			Rectangle r = imageKit.ln;

			UpdateHoverCursor(px, py);

			int dxm = imageKit.Y - imageKit.X;
			int dyim = imageKit.z - imageKit.y;

			// Movement is bounded by the visible area widened by the rectangle size and by P or q,
			// never beyond 0..i or 0..I.
			int iw1 = mapper.bu(r.Left) - (dxm - imageKit.P);
			if (iw1 < 0)
				iw1 = 0;
			int iw2 = mapper.bu(r.Right) + imageKit.P;
			if (iw2 > imageKit.i)
				iw2 = imageKit.i;
			int ih1 = mapper.bv(r.Top) - (dyim - imageKit.q);
			if (ih1 < 0)
				ih1 = 0;
			int ih2 = mapper.bv(r.Bottom) + imageKit.q;
			if (ih2 > imageKit.I)
				ih2 = imageKit.I;

			// The cursor plus P or q gives the far side; the near side is that minus the kept
			// size.
			int nowdx = mapper.bu(px) + imageKit.P;
			int nowx = nowdx - dxm;
			int nowdy = mapper.bv(py) + imageKit.q;
			int nowy = nowdy - dyim;

			// Each axis is handled independently. A blocked rectangle is pinned to the bound with
			// its size kept. Example: dxm=100, iw1=0, nowx=-20 gives X=0, Y=100.
			if (nowx < iw1)
			{
				imageKit.X = iw1;
				imageKit.Y = iw1 + dxm;
			}
			else if (nowdx > iw2)
			{
				imageKit.Y = iw2;
				imageKit.X = iw2 - dxm;
			}
			else
			{
				imageKit.X = nowx;
				imageKit.Y = nowdx;
			}


			if (nowy < ih1)
			{
				imageKit.y = ih1;
				imageKit.z = ih1 + dyim;
			}
			else if (nowdy > ih2)
			{
				imageKit.z = ih2;
				imageKit.y = ih2 - dyim;
			}
			else
			{
				imageKit.y = nowy;
				imageKit.z = nowdy;
			}
		}
		
		/// <summary>
		/// 函数：获取横坐标转换值
		/// </summary>
		/// <returns></returns>
		private int ToRoiX(int px)
		{
			// The value is divided by ro and scaled by fZoomRatioX, and Convert.ToInt32 rounds half to
			// even. Example: 300, ro=2, fZoomRatioX=1.5 gives 225.
			if (imageKit.ro > 0 && imageKit.rl!=null)
				return Convert.ToInt32(((float)px * 1 / imageKit.ro) * imageKit.rl.fZoomRatioX);
			else
				return 0;
		}
			
		/// <summary>
		/// 函数：获取纵坐标转换值
		/// </summary>
		/// <returns></returns>
		private int ToRoiY(int py)
		{

			if (imageKit.ro > 0 && imageKit.rl != null)
				return Convert.ToInt32(((float)py * 1 / imageKit.ro) * imageKit.rl.fZoomRatioY);
			else
				return 0;
		}

        private bool roiJumped;
	}
}
