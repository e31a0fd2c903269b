/*
 * Computes axis-aligned bounds for the selected shape and applies pointer drags that move or
 * resize it. DragSelectedTo is the entry point. Unless it copies state from tp.sourceView.mz, it
 * loads tx[xp - 1] into selectedObject and derives center, slope and angle fields. It then routes
 * on ux to MoveShapeTo, to AdjustDragPoint plus ResizeByKind, or to RotateSelected. MoveShapeTo
 * and ResizeTwoPointObject read ub, uc, ud and ue as the current left, right, top and bottom edges
 * and overwrite them. ResizeTwoPointObject then checks the new edges through GetRotatedBounds,
 * which also writes vk and vl.
 */
namespace Gartavan.ImageKit.Win
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using Gartavan.ImageKit;
	using Gartavan.ImageKit.Win;

	public partial class CEdit : IDisposable
	{
		// 根据图元定界矩形的旋转角度按第一或第二种方法求出定界矩形。
		// 以旋转中心为锚，对图元区域定界矩形做适当的旋转和平移，
		// 该定界矩形的两边均与坐标轴平行。

		//第一种方法
		private RectangleF GetRotatedBounds(int x1, int x2, int y1, int y2, int penWidth, double angle, KindOfEdit kind)
		{
			float left = 0f;
			float top = 0f;
			float right = 0f;
			float bottom = 0f;
			//考虑到当DC映射模式位MM_TEXT时图元区域定界矩形会出现半像素的偏差问题
			//图元绘制函数会给出一定的图元区域的修正措施，编辑函数需特别处理
			float halfPixel = 0.0f;
			// With an odd pen width the stroke sits half a pixel off the integer coordinates, so
			// the corners are shifted by 0.5 first. Shapes for which IsLineKind(kind) is true are not
			// shifted.
			if ((penWidth % 2) != 0 && IsLineKind(kind) == false)
				halfPixel = 0.5f;
			// Padding starts at 1 and grows by half the pen width scaled by the zoom ratios; for
			// example penWidth 3 with tp.fZoomRatioX 2 gives padX = 1 + 1.5 * 2 = 4. If either
			// ratio is not positive, the pen part is skipped and padX and padY stay 1.
			float padX = 1.0f;
			float padY = 1.0f;
			//考虑笔宽，定界矩形加上笔宽
			if (tp.fZoomRatioX > 0 && tp.fZoomRatioY > 0)
			{
				// Image kinds never get the pen part of the padding. They still pass the test
				// before the outward shift below, so they are widened by the base 1 on each side.
				if (kind != KindOfEdit.Image)//不是封包图元
				{
					// && binds tighter than ||, so this reads (not Text and not Stamp) or Border;
					// Text and Stamp get pen padding only when selectedObject.Border is true,
					// every other non-Image kind always gets it.
					if (kind != KindOfEdit.Text && kind != KindOfEdit.Stamp || selectedObject.Border == true)
					{
						padX += (float)(penWidth / 2.0 * tp.fZoomRatioX);
						padY += (float)(penWidth / 2.0 * tp.fZoomRatioY);
					}
				}
			}

			//获取原始定界矩形4个坐标值
			left = ts.bw(x1 + halfPixel);
			// The same halfPixel is added to both corners before ts.bw and ts.bx are applied, so
			// an odd pen width moves the whole box rather than resizing it.
			right = ts.bw(x2 + halfPixel);
			top = ts.bx(y1 + halfPixel);
			bottom = ts.bx(y2 + halfPixel);

			//确保左坐标小于右坐标
			if (left > right)
			{
				// Callers may pass the corners in either order, for example when a shape has been
				// dragged past its opposite edge, so the pairs are ordered here and the later
				// width and center arithmetic can assume left <= right and top <= bottom.
				float swap = left;
				left = right;
				right = swap;
			}
			//确保上坐标小于下坐标
			if (top > bottom)
			{
				float swap = top;
				top = bottom;
				bottom = swap;
			}

			//考虑到笔画的向外延伸，扩大定界矩形范围
			//无边框的文字图元、图章图元不考虑该问题
			if (kind != KindOfEdit.Text && kind != KindOfEdit.Stamp || selectedObject.Border == true)
			{
				// The padding is applied outward on all four sides under the same precedence rule
				// as above, so a 10-unit-wide box with padX 4 becomes 18 units wide.
				left -= padX;
				right += padX;
				top -= padY;
				bottom += padY;
			}

			//原始定界矩形的中心作为旋转中心，不考虑笔宽
			PointF center = new PointF((float)left + (float)((right - left) / 2.0), (float)top + (float)((bottom - top) / 2.0));
			//根据角度angle，求出旋转后的定界矩形

			double slope = 1;
			// These defaults matter only when neither branch below runs; then halfWidth and
			// halfHeight stay 0 and the rebuilt rectangle collapses onto center, unless the kind
			// is a line kind, which returns from the pin branch instead.
			double slopeAngle = 90;
			double radius = 0;
			float halfWidth = 0;
			float cosPlus = 0;
			float cosMinus = 0;
			float sinPlus = 0;
			float sinMinus = 0;
			float halfHeight = 0;
			//矩形、圆角矩形、文字、封包图元及矩形边框的图章按对角线计算
			bool byDiagonal = kind == KindOfEdit.Rectangle || kind == KindOfEdit.RoundRectangle || kind == KindOfEdit.Text || kind == KindOfEdit.Image
				|| (kind == KindOfEdit.Stamp && (selectedObject.BorderShape == Shape.Rectangle || selectedObject.BorderShape == Shape.RoundRectangle));
			// The diagonal method treats a corner as a point at angle slopeAngle and distance
			// radius from the center; after rotating by angle the corners sit at angle ±
			// slopeAngle, so the half extents are the larger |cos| and |sin| times radius. For a 4
			// by 2 box rotated 90, slopeAngle is about 26.57 and radius about 2.236, giving
			// halfWidth 1 and halfHeight 2, a 2 by 4 box.
			if (byDiagonal)
			{
				// With zero width slope keeps its default 1, so slopeAngle is 45, but right equals
				// center.X and radius becomes 0, so the result collapses to the center point.
				if (right - left != 0)
				{
					slope = (bottom - top) * 1.0 / (right - left);
				};
				slopeAngle = (float)(Math.Atan(slope) * 180 / Math.PI);
				// radius is half the diagonal: the horizontal half width divided by the cosine of
				// the diagonal's angle.
				radius = Math.Abs((right - center.X) / Math.Cos(slopeAngle * Math.PI / 180.0));
				cosPlus = Math.Abs((float)(Math.Cos((angle + slopeAngle) * Math.PI / 180.0) * radius));
				cosMinus = Math.Abs((float)(Math.Cos((angle - slopeAngle) * Math.PI / 180.0) * radius));
				halfWidth = Math.Max(cosPlus, cosMinus);
				// Besides the extent, the angle that produced it is kept in vk (and in vl for the
				// vertical extent below), so calling this method changes those fields as a side
				// effect.
				if (halfWidth == cosPlus)
				{
					vk = angle + slopeAngle;
				}
				else
				{
					vk = angle - slopeAngle;
				};
				sinPlus = Math.Abs((float)(Math.Sin(((angle + slopeAngle) * (Math.PI) / 180)) * radius));
				sinMinus = Math.Abs((float)(Math.Sin(((angle - slopeAngle) * (Math.PI) / 180)) * radius));
				halfHeight = Math.Max(sinPlus, sinMinus);
				if (halfHeight == sinPlus)
				{
					vl = angle + slopeAngle;
				}
				else
				{
					vl = angle - slopeAngle;
				}
			}
			//椭圆
			else if (kind == KindOfEdit.Ellipse || (kind == KindOfEdit.Stamp && selectedObject.BorderShape == Shape.Ellipse))
			{
				// An ellipse has no corners, so its edge is sampled: for each whole step yStep
				// from 0 to semiY, the point (xAtY, yStep) on the quarter arc is turned into a
				// polar angle and distance, rotated, and the largest horizontal and vertical reach
				// found so far is kept. Sampling in whole steps makes the result approximate.
				double sweep = 90;
				double semiX = right - center.X;
				double semiY = bottom - center.Y;
				radius = 0;
				halfWidth = 0;
				halfHeight = 0;
				double xAtY = 0;
				for (int yStep = 0; yStep <= semiY; yStep++)
				{
					// xAtY is semiX * sqrt(1 - yStep² / semiY²); for semiX 4, semiY 2 and yStep 1
					// that is sqrt(0.75 * 16), about 3.46.
					xAtY = (float)Math.Pow(((1 - Math.Pow(yStep, 2) / Math.Pow(semiY, 2)) * Math.Pow(semiX, 2)), 0.5);
					if (xAtY != 0)
					{
						slope = yStep * 1.0 / xAtY;
					};
					slopeAngle = (float)(Math.Atan(slope) * 180 / Math.PI);
					radius = Math.Abs(xAtY / Math.Cos(slopeAngle * Math.PI / 180.0));

					// Only absolute values of angle and slopeAngle are used. Inside (-90, 90) the
					// horizontal test uses their difference and the vertical test their sum;
					// outside that range the two swap.
					if (angle > -90 && angle < 90)
					{
						sweep = Math.Abs(angle) - Math.Abs(slopeAngle);
					}
					else
					{
						sweep = Math.Abs(angle) + Math.Abs(slopeAngle);
					}
					cosPlus = Math.Abs((float)(Math.Cos(sweep * Math.PI / 180.0) * radius));
					// halfWidth starts at 0 and only grows, so it ends as the largest |cos(sweep)|
					// * radius over all samples, and vk keeps the sweep of that sample.
					if (cosPlus > halfWidth)
					{
						halfWidth = cosPlus;
						vk = sweep;
					};
					if (angle > -90 && angle < 90)
					{
						sweep = Math.Abs(angle) + Math.Abs(slopeAngle);
					}
					else
					{
						sweep = Math.Abs(angle) - Math.Abs(slopeAngle);
					};
					sinPlus = Math.Abs((float)(Math.Sin(sweep * Math.PI / 180.0) * radius));
					// Running maximum for the vertical reach, recorded in halfHeight with its
					// sweep in vl.
					if (sinPlus > halfHeight)
					{
						halfHeight = sinPlus;
						vl = sweep;
					};
				}
			}
			//重新计算图元定界定矩形
			left = center.X - halfWidth;
			// The box is rebuilt around the same center, so rotation widens or narrows it
			// symmetrically; right and bottom are derived from left and top plus the full extents.
			top = center.Y - halfHeight;
			right = left + halfWidth * 2;
			bottom = top + halfHeight * 2;
			//图元Pin柱定位
			if (IsLineKind(kind) == true)
			{
				// Line kinds discard the box computed above and return one built from ug, ui, uh
				// and uj, padded by half the pen width on each side without zoom scaling and
				// without ts.bu or ts.bv; penWidth 3 adds 1.5 per side, 3 in total.
				padX = (float)(penWidth / 2.0);
				padY = (float)(penWidth / 2.0);
				return new RectangleF((float)ug - padX, (float)ui - padY, (float)uh - ug + padX * 2, (float)uj - ui + padY * 2);
			};
			//图元图元区域定界矩形标准化并转化单位
			return new RectangleF(ts.bu(left),
									ts.bv(top),
							         ts.bu(right) - ts.bu(left),
							         ts.bv(bottom) - ts.bv(top));
		}
		//第二种方法
		private RectangleF GetStrokeBounds(int x1, int x2, int y1, int y2, int penWidth, bool forPin)
		{
			//考虑到笔宽
			float left = 0;
			// Builds the box around one straight stroke from (x1, y1) to (x2, y2). It orders the
			// ends by x and nudges them for odd pen widths, then widens the box by the pen's half
			// width projected on each axis, with at least 1 unit per side.
			float right = 0;
			float top = 0;
			float bottom = 0;
			float startX = 0;
			float startY = 0;
			float endX = 0;
			float endY = 0;
			// penWidth is a value parameter, so raising it to 4 affects only this call; a 1-wide
			// stroke then gets a half width of 2 before zoom scaling.
			if (forPin == true && penWidth < 4)//满足Pin柱大小
			{
				penWidth = 4;
			};
			startX = ts.bw((float)x1);
			endX = ts.bw((float)x2);
			startY = ts.bx((float)y1);
			endY = ts.bx((float)y2);
			//确保起点横坐标小于终点横坐标
			if (startX > endX)
			{
				float swap = startX;
				startX = endX;
				endX = swap;
			};
			// lineAngle defaults to a right angle for a vertical stroke; otherwise it is
			// atan(|slope|), which lies in [0, π/2).
			double lineAngle = Math.PI / 2;
			double slope = 0;
			if (startX != endX)
			{
				slope = (endY - startY) * 1.0 / (endX - (startX));
				lineAngle = Math.Atan(Math.Abs(slope));
			};
			// 笔画宽度作用下的定界矩形
			float offsetX = (float)0.5;
			float offsetY = (float)0.5;
			// Odd pen widths move both ends half a unit across the line, scaled by tp.fZoomRatioX and
			// tp.fZoomRatioY, to match the half-pixel placement of the stroke.
			if (penWidth % 2 != 0)
			{
				// For a horizontal stroke lineAngle is 0, so only the Y values move, by 0.5 *
				// tp.fZoomRatioY; for a vertical one only the X values move, by 0.5 *
				// tp.fZoomRatioX.
				startX += (float)(offsetX * Math.Sin(lineAngle) * tp.fZoomRatioX);
				startY += (float)(offsetY * Math.Cos(lineAngle) * tp.fZoomRatioY);
				endX += (float)(offsetX * Math.Sin(lineAngle) * tp.fZoomRatioX);
				endY += (float)(offsetY * Math.Cos(lineAngle) * tp.fZoomRatioY);
			};
			// A vertical stroke is widened only in x by half the pen width. Otherwise the half
			// width is projected with the signed atan(slope) and made positive; a horizontal
			// stroke with penWidth 6 gets offsetX 0 and offsetY 3 before zoom.
			offsetX = (float)(penWidth / 2.0);
			offsetY = 0;
			if (startX != endX)
			{
				lineAngle = Math.Atan(slope);
				offsetX = Math.Abs((float)(Math.Sin(lineAngle) * (penWidth / 2.0)));
				offsetY = Math.Abs((float)(Math.Cos(lineAngle) * (penWidth / 2.0)));
			};
			offsetX = (float)(offsetX * tp.fZoomRatioX);
			offsetY = (float)(offsetY * tp.fZoomRatioY);
			// After zoom scaling each offset is raised to at least 1, so even an axis-aligned
			// stroke or a tiny zoom leaves one unit of margin across its thin side.
			if (offsetX < 1)
			{
				offsetX = 1;
			};
			if (offsetY < 1)
			{
				offsetY = 1;
			};
			// For a vertical stroke top and bottom are just the ordered end Y values with no
			// offsetY added; only left and right are widened.
			if (startX == endX)
			{
				if (startY > endY)
				{
					top = endY;
					bottom = startY;
				}
				else
				{
					top = startY;
					bottom = endY;
				}
			}
			else if (slope > 0)
			{
				// A positive slope treats startY as the upper end and endY as the lower one; zero
				// or negative slope takes the other order, and offsetY is added outward in both
				// cases.
				top = startY - offsetY;
				bottom = endY + offsetY;
			}
			else
			{
				top = endY - offsetY;
				bottom = startY + offsetY;
			};
			left = startX - offsetX;
			right = endX + offsetX;

			// The width and height are the differences of the converted edges, not converted
			// widths, so the result stays consistent with ts.bu and ts.bv applied to each edge.
			return new RectangleF(ts.bu(left),
							    ts.bv(top),
			                    ts.bu(right) - ts.bu(left),
			                   ts.bv(bottom) - ts.bv(top));
		}

		/// <summary>
		/// Entry point for a pointer position. When tp.sourceView is set and tp.rn is true, the edit state
		/// is copied from tp.sourceView.mz and nothing is recomputed; otherwise the selected shape's state
		/// is rebuilt and the work is routed on ux.
		/// </summary>
		internal void DragSelectedTo(int x, int y )
		{
			// In the copy path only xp, the four edge fields and ve are taken from
			// tp.sourceView.mz; selectedObject is not reloaded and no move, resize or rotate runs.
			if (tp.sourceView != null && tp.rn == true) {
				//EO对象的属性值
				xp = tp.sourceView.mz.xp;
				ub = tp.sourceView.mz.ub;
				uc = tp.sourceView.mz.uc;
				ud = tp.sourceView.mz.ud;
				ue = tp.sourceView.mz.ue;
				ve = tp.sourceView.mz.ve;
			} else {
				//未建立图元，以下代码仍有必要，许多与编辑相关的对象需初始化
				if (xp == 0) { return;}
				int index = xp - 1;
				double slope = 0;
				// selectedObject is set here and read by MoveShapeTo, ResizeByKind,
				// ResizeTwoPointObject and GetRotatedBounds, so those must run after this
				// assignment.
				selectedObject = tx[index];
				ve = tx[index].Angle;
				//椭圆图元和椭圆图章的定界矩形角度
				if ((selectedObject.Kind == KindOfEdit.Stamp && selectedObject.BorderShape == Shape.Ellipse) || (selectedObject.Kind == KindOfEdit.Ellipse && selectedObject.BrushKind != KindOfBrush.None))
				{
					// vg folds ve only for bordered-ellipse stamps and filled ellipses: 181 to 270
					// lose 180 (200 becomes 20), -181 to -270 gain 180, others are kept, and % 360
					// then keeps the sign of the left operand, so 400 becomes 40 and -300 stays
					// -300.
					if (ve > 180 && ve <= 270) {
						vg = ve - 180;}
					else if (ve < -180 && ve >= -270) {
						vg = ve + 180;}
					else {
						vg = ve;}
					vg = vg % 360;
				}
				
				// backScreenRect is rebuilt here only for non-line kinds and may get a negative
				// width or height when DrawPoints[1] lies left of or above DrawPoints[0]; for line
				// kinds it keeps whatever it held before this call.
				if (IsLineKind(selectedObject.Kind) == false) {
					//直接使用图元坐标系中的坐标值，可不经单位转化
					backScreenRect = new Rectangle(selectedObject.DrawPoints[0].X,selectedObject.DrawPoints[0].Y,selectedObject.DrawPoints[1].X-selectedObject.DrawPoints[0].X,selectedObject.DrawPoints[1].Y - selectedObject.DrawPoints[0].Y);
					 
					// slope stays 0 for line kinds and for shapes whose two points share an X
					// value.
					if (selectedObject.DrawPoints[0].X != selectedObject.DrawPoints[1].X) {
						slope = (selectedObject.DrawPoints[1].Y - selectedObject.DrawPoints[0].Y) * 1.0 / (selectedObject.DrawPoints[1].X - selectedObject.DrawPoints[0].X);	
					}
				}
				//图元中心锚
				workPointF1 = new PointF((float)selectedObject.DrawPoints[0].X + (float)(selectedObject.DrawPoints[1].X - selectedObject.DrawPoints[0].X) / 2,
								(float)selectedObject.DrawPoints[0].Y + (float)(selectedObject.DrawPoints[1].Y - selectedObject.DrawPoints[0].Y) / 2);

				// workPointF1 above is the midpoint of DrawPoints[0] and DrawPoints[1]. For Text
				// and Stamp, vj gets the diagonal's angle in degrees from |slope|; points (0,0)
				// and (40,30) give slope 0.75 and vj about 36.87.
				if (selectedObject.Kind == KindOfEdit.Text || selectedObject.Kind == KindOfEdit.Stamp) {
					vj = (float)(Math.Atan(Math.Abs(slope)) * 180 / Math.PI);
				}

				//通过Pin柱序号判断图元区域大小
				va = false;
				// va is true only for the resize codes; a ux outside the listed codes rebuilds the
				// state above and then does nothing else.
				switch (ux) {
					case 1 : 
						MoveShapeTo(x, y, slope);
						return;
					//改变图元宽度
					case 21: 
					case 22: 
					//改变图元高度
					case 31:
					case 32: 
					//同时改变图元宽度和高度
					case 41 : 
					case 42:
					case 43:
					case 44:
					//移动图元（鼠标在内部） 
					case 49:

						// Codes 21 to 49, including 49, share one path: the pointer goes through
						// AdjustDragPoint first, and ResizeByKind sees only the adjusted values.
						va = true;
						int adjustedX = 0;
						int adjustedY = 0;
						AdjustDragPoint(x, y, ref adjustedX, ref adjustedY);
						ResizeByKind(adjustedX, adjustedY);
						return;
					//批量创建图元 
					case 51: 
					case 52: 
					case 53:
					case 54:
						// Codes 51 to 54 pass the raw pointer to RotateSelected without
						// adjustment.
						RotateSelected(x, y);
						return;
					
				}
			}
		}

		//更改图元区域
		private void MoveShapeTo(int x, int y, double slope)
		{
			//确定编辑视区即原始定界矩形的范围
			Rectangle viewport = tp.Panel_rect;

			// ty is emptied on every call and refilled only for line kinds, so for other kinds it
			// is left empty after a move.
			ty.Clear();

			int offsetX = 0;
			int offsetY = 0;

			// offsetX and offsetY hold the gap between the shape edge and m_CursorBounds at the start of the
			// drag. The range limits below are raised by this gap so the margin is kept.
			offsetX = ub - System.Convert.ToInt32(m_CursorBounds.Left);
			// For example ub = 120 and m_CursorBounds.Left = 100 give offsetX = 20.
			offsetY = ud - System.Convert.ToInt32(m_CursorBounds.Top);
			//图元宽度
			int width = uc - ub;
			//图元高度
			int height = ue - ud;

			//允许鼠标拖动图元区域在视口范围内下移一个图元高度和横移一个图元宽度的空间
			//因单位是逻辑单位，所以有可能是小数
			int minLeft = ts.bu(viewport.Left) - (width - tp.dragOffsetX);
			// minLeft lets the shape slide left past the viewport until only tp.dragOffsetX of its
			// width remains inside; with width 80 and dragOffsetX 10 it lies 70 below
			// ts.bu(viewport.Left). maxRight allows dragOffsetX past the right side.
			int maxRight = ts.bu(viewport.Right) + tp.dragOffsetX;
			int minTop = ts.bv(viewport.Top) - (height - tp.dragOffsetY);
			int maxBottom = ts.bv(viewport.Bottom) + tp.dragOffsetY;
			// These four checks are separate ifs even where they share a line with a closing
			// brace; each tightens one limit so the shape stays at least offsetX or offsetY from 0
			// and from tp.X_LEN or tp.Y_LEN.
			if (minLeft < offsetX)
			{
				minLeft = System.Convert.ToInt32(offsetX);
			} if (maxRight > tp.X_LEN - offsetX)
			{
				maxRight = System.Convert.ToInt32(tp.X_LEN - offsetX);
			} if (minTop < offsetY)
			{
				minTop = System.Convert.ToInt32(offsetY);
			} if (maxBottom > tp.Y_LEN - offsetY)
			{
				maxBottom = System.Convert.ToInt32(tp.Y_LEN - offsetY);
			}

			//允许图元区域稍稍位于视口边缘之外
			int newRight = ts.bu(x) + tp.dragOffsetX;
			int newLeft = newRight - width;
			int newBottom = ts.bv(y) + tp.dragOffsetY;
			int newTop = newBottom - height;
			//考虑放大图元，不能超出视口的边界，并且图元区域大小不能变换过快看不出图元变化端倪
			//批量修改与单个修改区域处理方式略有不同
			if (yo == true || movePositionToInsideClip_Move == true)
			{
				//限制更改后的图元位于视口之内使定界矩形刚好位于限制范围内
				if (newLeft < minLeft)
				{
					// Clamping runs only when yo or movePositionToInsideClip_Move is set and
					// shifts the shape without resizing it; newLeft 50 with minLeft 60 and width
					// 80 gives 60 to 140. The left limit is tested before the right, so it wins
					// when the range is narrower than the shape.
					newLeft = minLeft;
					newRight = minLeft + width;
				}
				else if (newRight > maxRight)
				{
					newRight = maxRight;
					newLeft = maxRight - width;
				} if (newTop < minTop)
				{
					newTop = minTop;
					newBottom = minTop + height;
				}
				else if (newBottom > maxBottom)
				{
					newBottom = maxBottom;
					newTop = maxBottom - height;
				}
			};
			//多边形和折线需更改图元的每个角点以达到更改区域的目的
			//存储最初图元的每个角点对于定界矩形的右下角的差值
			if (IsLineKind(selectedObject.Kind))
			{
				int dx = 0;
				int dy = 0;
				// Each point is stored by its distance from backScreenRect's bottom-right corner, so the whole
				// shape moves rigidly. For example, with backScreenRect.Right = 200 and a point at X 150, dx =
				// 50, so with newRight = 300 the point lands at 250.
				for (int i = 0; i < tx[xp - 1].DrawPoints.Length; i++)
				{
					// This method changes neither backScreenRect nor the points in tx, so every
					// call places the points from the same reference and successive moves do not
					// add up.
					dx = backScreenRect.Right - tx[xp - 1].DrawPoints[i].X;
					dy = backScreenRect.Bottom - tx[xp - 1].DrawPoints[i].Y;
					//求出实际值还要取决于本次的移动量
					ty.Add(new Point(newRight - dx, newBottom - dy));
				}
			};
			// The new edges replace ub, uc, ud and ue, keeping uc - ub and ue - ud equal to the
			// width and height read at the start.
			ub = newLeft;
			uc = newRight;
			ud = newTop;
			ue = newBottom;
		}
        /// <summary>
        /// Dispatches the resize by shape kind. Text and Stamp go to MdModifyEditObj only when they neither wrap
        /// words nor have resizeTextOnCenter set; otherwise they go to ResizeAnnotation.
        /// </summary>
        private void ResizeByKind(int x, int y)
        {
            // C# matches case labels regardless of order, so the default in the middle still
            // catches only kinds not listed: line kinds go to ResizeShape, Image to
            // DragFrameHandle, and Rectangle, Ellipse and the rest to ResizeTwoPointObject.
            switch (selectedObject.Kind)
            {
                case KindOfEdit.Line:
                case KindOfEdit.Polyline:
                case KindOfEdit.Polygon:
                case KindOfEdit.Pen:
                    ResizeShape(x, y);
                    break;
                default:
                    ResizeTwoPointObject(x, y);
                    break;
                case KindOfEdit.Text:
                case KindOfEdit.Stamp:
                    // The Text and Stamp case ends with return instead of break, which leaves the
                    // switch and the method just the same since nothing follows it.
                    if (selectedObject.WordWrap==false && resizeTextOnCenter==false)
                    {
                        MdModifyEditObj(x, y);
                    }
                    else
                    {
                        ResizeAnnotation(x, y);
                    };
                    return;
                case KindOfEdit.Image:
                    DragFrameHandle(x, y);
                    break;
            }
        }

        //更改图元端点：两点画图元	
        private void ResizeTwoPointObject(int x, int y)
        {
            //在一维方向拖动图元改变图元大小
            int oldLeft = ub;
            // The edges before this drag step are kept so the checks at the end can restore them
            // when the rotated box would leave 0..tp.X_LEN or 0..tp.Y_LEN.
            int oldRight = uc;
            int oldTop = ud;
            int oldBottom = ue;
            // Half the pen width scaled by zoom on each axis; both stay 0 when either zoom ratio
            // is not positive.
            float penHalfX = 0;
            float penHalfY = 0;
            //考虑笔宽，定界矩形加上笔宽
            if (tp.fZoomRatioX > 0 && tp.fZoomRatioY > 0)
            {
                //宽度
                penHalfX = (float)(selectedObject.PenWidth / 2.0 * tp.fZoomRatioX);
                //高度
                penHalfY = (float)(selectedObject.PenWidth / 2.0 * tp.fZoomRatioY);
            }
            //修改宽度左右鼠标拖动产生的量
            double dragX = ub - (m_CursorBounds.Left + penHalfX);
            // dragX and dragY record how far the grabbed edge sits from the pointer, so the edge
            // does not jump to the cursor on the first move. When ub > uc, the offset is taken
            // from m_CursorBounds's right side instead.
            if (ub > uc)
            {
                // For example ub = 120, m_CursorBounds.Left = 100 and penHalfX = 2 give dragX =
                // 18; for a flipped shape with m_CursorBounds.Right = 130 it is 130 - 2 - 120 = 8.
                dragX = m_CursorBounds.Right - penHalfX - ub;
            }
            //修改高度上下鼠标拖动产生的量
            double dragY = ud - (m_CursorBounds.Top + penHalfY);
            // Same rule for the vertical offset: when ud > ue, dragY is measured from
            // m_CursorBounds.Bottom.
            if (ud > ue)
            {
                dragY = m_CursorBounds.Bottom - penHalfY - ud;
            };
            //越过对边时的坐标
            int mirrored = 0;
            int mirroredX = 0;
            int mirroredY = 0;
            // Ratio-locked corner drags measure the pointer against the press point
            // tp.mouseDownPoint rather than against the current edges.
            Point anchor = tp.mouseDownPoint;
            //按宽高比计算时使用的中间值
            double projection = 0;
            double widthByRatio = 0;
            double heightByRatio = 0;
            // 21 and 22 move the left and right edge, 31 and 32 the top and bottom, and 41 to 44 a
            // corner: 41 changes ub and ud, 42 ub and ue, 43 uc and ud, 44 uc and ue.
            switch (ux)
            {
                //--------左右调整图形------------
                case 21:
                    //处理拖动左右边界（左边拖动）
                    ub = System.Convert.ToInt32(ts.bu((float)x) + penHalfX + dragX);
                    // mirrored is where the edge lands once it has crossed the opposite edge, with
                    // pen and drag offsets reversed. With uc 200, penHalfX 2, dragX 18 and
                    // ts.bu(x) 190, ub is 210 and mirrored 170, so ub is held at 199; at ts.bu(x)
                    // 230 mirrored is 210, past 201, so ub becomes 210 and the shape flips.
                    mirrored = System.Convert.ToInt32(ts.bu((float)x) - penHalfX - dragX);
                    if (ub >= uc - 1 && mirrored <= uc + 1)
                    {
                        ub = uc - 1;
                    }
                    else if (mirrored > uc + 1)
                    {
                        ub = mirrored;
                    };
                    // Only one vertical edge is corrected per step: ue is checked only when ud
                    // already passes IsYInImage.
                    if (!IsYInImage((double)ud, dragY, yr))
                    {
                        ud = ClampYToImage(ud, dragY);
                    }
                    else if (!IsYInImage((double)ue, dragY, yr))
                    {
                        ue = ClampYToImage(ue, dragY);
                    };
                    break;
                case 22:
                    // Mirror of case 21 for the right edge: the direct value subtracts the
                    // offsets, mirrored adds them, and uc is held at ub + 1 until mirrored passes
                    // ub - 1.
                    uc = System.Convert.ToInt32(ts.bu((float)x) - penHalfX - dragX);
                    mirrored = System.Convert.ToInt32(ts.bu((float)x) + penHalfX + dragX);
                    if (uc <= ub + 1 && mirrored >= ub - 1)
                    {
                        uc = ub + 1;
                    }
                    else if (mirrored < ub - 1)
                    {
                        uc = mirrored;
                    };
                    if (!IsYInImage((double)ud, dragY, yr))
                    {
                        ud = ClampYToImage(ud, dragY);
                    }
                    else if (!IsYInImage((double)ue, dragY, yr))
                    {
                        ue = ClampYToImage(ue, dragY);
                    };
                    break;
                //上下调整图形
                case 31:
                    // Case 21's rule applied to the top edge with y, pinning ud at ue - 1 until
                    // the pointer crosses the bottom edge; the horizontal edges are then checked
                    // with IsXInImage.
                    ud = System.Convert.ToInt32(ts.bv((float)y) + penHalfY + dragY);
                    mirrored = System.Convert.ToInt32(ts.bv((float)y) - penHalfY - dragY);
                    if (ud >= ue - 1 && mirrored <= ue + 1)
                    {
                        ud = ue - 1;
                    }
                    else if (mirrored > ue + 1)
                    {
                        ud = mirrored;
                    };
                    if (!IsXInImage((double)ub, dragX, yr))
                    {
                        ub = ClampXToImage(ub, dragX);
                    }
                    else if (!IsXInImage((double)uc, dragX, yr))
                    {
                        uc = ClampXToImage(uc, dragX);
                    };
                    break;
                case 32:
                    // Mirror of case 31 for the bottom edge, held at ud + 1 until mirrored drops
                    // below ud - 1.
                    ue = System.Convert.ToInt32(ts.bv((float)y) - penHalfY - dragY);
                    mirrored = System.Convert.ToInt32(ts.bv((float)y) + penHalfY + dragY);
                    if (ue <= ud + 1 && mirrored >= ud - 1)
                    {
                        ue = ud + 1;
                    }
                    else if (mirrored < ud - 1)
                    {
                        ue = mirrored;
                    };
                    if (!IsXInImage((double)ub, dragX, yr))
                    {
                        ub = ClampXToImage(ub, dragX);
                    }
                    else if (!IsXInImage((double)uc, dragX, yr))
                    {
                        uc = ClampXToImage(uc, dragX);
                    };
                    break;
                //既上下调整图形又左右调整图形
                case 41:
                    //对角点是点击时所觉得一个点,来画矩形
                    if (xe == true && tp.constrainDrag == true)
                    {
                        //cross of point X = point P + (tangent of point P * point X)
                        projection = (ts.bu((float)anchor.X) - ts.bu((float)x)) * (abz / (abz + 1)) + (ts.bv((float)anchor.Y) - ts.bv((float)y)) * (1 - abz / (abz + 1));
                        // Lines below use abz as width over height; when it is at least 1 the
                        // width is driven by the pointer and the height follows, so uc - ub = 100
                        // with abz 2 gives height 50. The flip gap here is 5 instead of 1.
                        if (abz >= 1)
                        {
                            ub = System.Convert.ToInt32(ts.bu((float)anchor.X) - projection + penHalfX + dragX);
                            mirroredX = System.Convert.ToInt32(ts.bu((float)x) - penHalfX - dragX);
                            if (ub >= uc - 5 && mirroredX <= uc + 5)
                            {
                                ub = uc - 5;
                            }
                            else if (mirroredX > uc + 5)
                            {
                                ub = mirroredX;
                            };
                            heightByRatio = System.Math.Abs(uc - ub) / abz;
                            //宽度固定，视线上方收缩，视线下方伸展
                            if (ts.bv((float)y) <= ue)
                            {
                                // The new top is placed above or below ue depending on which side
                                // of ue the pointer is, so dragging past the bottom edge flips the
                                // shape vertically.
                                ud = System.Convert.ToInt32(ue - heightByRatio);
                            }
                            else
                            {
                                ud = System.Convert.ToInt32(ue + heightByRatio);
                            };
                        }
                        else
                        {
                            // When abz is below 1 the height is driven by the pointer and the
                            // width follows as height times abz, placed on the pointer's side of
                            // uc.
                            ud = System.Convert.ToInt32(ts.bv((float)anchor.Y) - projection + penHalfY + dragY);
                            mirroredY = System.Convert.ToInt32(ts.bv((float)y) - penHalfY - dragY);
                            if (ud >= ue - 5 && mirroredY <= ue + 5)
                            {
                                ud = ue - 5;
                            }
                            else if (mirroredY > ue + 5)
                            {
                                ud = mirroredY;
                            };
                            widthByRatio = System.Math.Abs(ue - ud) * abz;
                            //高度固定
                            if (ts.bu((float)x) <= uc)
                            {
                                ub = System.Convert.ToInt32(uc - widthByRatio);
                            }
                            else
                            {
                                ub = System.Convert.ToInt32(uc + widthByRatio);
                            };
                        };

                    }
                    else
                    {
                        //让上下左右调整拖动更自然：向左扩张至图元区域之外
                        ub = System.Convert.ToInt32(ts.bu((float)x) + penHalfX + dragX);
                        // Without the ratio lock the corner combines the case 21 and case 31 rules
                        // independently; unlike the single-edge cases no IsXInImage or IsYInImage
                        // check follows.
                        ud = System.Convert.ToInt32(ts.bv((float)y) + penHalfY + dragY);
                        mirroredX = System.Convert.ToInt32(ts.bu((float)x) - penHalfX - dragX);
                        if (ub >= uc - 1 && mirroredX <= uc + 1)
                        {
                            ub = uc - 1;
                        }
                        else if (mirroredX > uc + 1)
                        {
                            ub = mirroredX;
                        };
                        mirroredY = System.Convert.ToInt32(ts.bv((float)y) - penHalfY - dragY);
                        if (ud >= ue - 1 && mirroredY <= ue + 1)
                        {
                            ud = ue - 1;
                        }
                        else if (mirroredY > ue + 1)
                        {
                            ud = mirroredY;
                        };
                    }
                    break;
                case 42:
                    if (xe == true && tp.constrainDrag == true)
                    {
                        //cross of point X = point P + (tangent of point P * point X)
                        projection = (ts.bu((float)anchor.X) - ts.bu((float)x)) * (abz / (abz + 1)) + (ts.bv((float)y) - ts.bv((float)anchor.Y)) * (1 - abz / (abz + 1));
                        // Case 42 moves the bottom edge, so its y distance is pointer minus anchor
                        // and a downward drag grows projection; in the height-driven branch ue is
                        // anchor.Y plus projection.
                        if (abz >= 1)
                        {
                            ub = System.Convert.ToInt32(ts.bu((float)anchor.X) - projection + penHalfX + dragX);
                            mirroredX = System.Convert.ToInt32(ts.bu((float)x) - penHalfX - dragX);
                            if (ub >= uc - 5 && mirroredX <= uc + 5)
                            {
                                ub = uc - 5;
                            }
                            else if (mirroredX > uc + 5)
                            {
                                ub = mirroredX;
                            };
                            heightByRatio = System.Math.Abs(uc - ub) / abz;
                            //宽度固定，视线上方收缩，视线下方伸展
                            if (ts.bv((float)y) >= ud)
                            {
                                ue = System.Convert.ToInt32(ud + heightByRatio);
                            }
                            else
                            {
                                ue = System.Convert.ToInt32(ud - heightByRatio);
                            };
                        }
                        else
                        {
                            ue = System.Convert.ToInt32(ts.bv((float)anchor.Y) + projection - penHalfY - dragY);
                            mirroredY = System.Convert.ToInt32(ts.bv((float)y) + penHalfY + dragY);
                            if (ue <= ud + 5 && mirroredY >= ud - 5)
                            {
                                ue = ud + 5;
                            }
                            else if (mirroredY < ud - 5)
                            {
                                ue = mirroredY;
                            };
                            widthByRatio = System.Math.Abs(ue - ud) * abz;
                            //高度固定
                            if (ts.bu((float)x) <= uc)
                            {
                                ub = System.Convert.ToInt32(uc - widthByRatio);
                            }
                            else
                            {
                                ub = System.Convert.ToInt32(uc + widthByRatio);
                            };
                        };
                    }
                    else
                    {
                        // Unlocked case 42 combines the case 21 rule for the left edge with the
                        // case 32 rule for the bottom edge.
                        ub = System.Convert.ToInt32(ts.bu((float)x) + penHalfX + dragX);
                        ue = System.Convert.ToInt32(ts.bv((float)y) - penHalfY - dragY);
                        mirroredX = System.Convert.ToInt32(ts.bu((float)x) - penHalfX - dragX);
                        if (ub >= uc - 1 && mirroredX <= uc + 1)
                        {
                            ub = uc - 1;
                        }
                        else if (mirroredX > uc + 1)
                        {
                            ub = mirroredX;
                        };
                        mirroredY = System.Convert.ToInt32(ts.bv((float)y) + penHalfY + dragY);
                        if (ue <= ud + 1 && mirroredY >= ud - 1)
                        {
                            ue = ud + 1;
                        }
                        else if (mirroredY < ud - 1)
                        {
                            ue = mirroredY;
                        };
                    }
                    break;
                case 43:
                    if (xe == true && tp.constrainDrag == true)
                    {
                        //cross of point X = point P + (tangent of point P * point X)
                        projection = (ts.bu((float)x) - ts.bu((float)anchor.X)) * (abz / (abz + 1)) + (ts.bv((float)anchor.Y) - ts.bv((float)y)) * (1 - abz / (abz + 1));
                        // Case 43 moves the right edge, so its x distance is pointer minus anchor
                        // and uc is anchor.X plus projection; the derived height is placed
                        // relative to ue as in case 41.
                        if (abz >= 1)
                        {
                            uc = System.Convert.ToInt32(ts.bu((float)anchor.X) + projection - penHalfX - dragX);
                            mirroredX = System.Convert.ToInt32(ts.bu((float)x) + penHalfX + dragX);
                            if (uc <= ub + 5 && mirroredX >= ub - 5)
                            {
                                uc = ub + 5;
                            }
                            else if (mirroredX < ub - 5)
                            {
                                uc = mirroredX;
                            };
                            heightByRatio = System.Math.Abs(uc - ub) / abz;
                            //宽度固定，视线上方收缩，视线下方伸展
                            if (ts.bv((float)y) <= ue)
                            {
                                ud = System.Convert.ToInt32(ue - heightByRatio);
                            }
                            else
                            {
                                ud = System.Convert.ToInt32(ue + heightByRatio);
                            };
                        }
                        else
                        {
                            ud = System.Convert.ToInt32(ts.bv((float)anchor.Y) - projection + penHalfY + dragY);
                            mirroredY = System.Convert.ToInt32(ts.bv((float)y) - penHalfY - dragY);
                            if (ud >= ue - 5 && mirroredY <= ue + 5)
                            {
                                ud = ue - 5;
                            }
                            else if (mirroredY > ue + 5)
                            {
                                ud = mirroredY;
                            };
                            widthByRatio = System.Math.Abs(ue - ud) * abz;
                            //高度固定
                            if (ts.bu((float)x) >= ub)
                            {
                                uc = System.Convert.ToInt32(ub + widthByRatio);
                            }
                            else
                            {
                                uc = System.Convert.ToInt32(ub - widthByRatio);
                            };
                        };
                    }
                    else
                    {
                        // Unlocked case 43 combines the case 22 rule for the right edge with the
                        // case 31 rule for the top edge.
                        uc = System.Convert.ToInt32(ts.bu((float)x) - penHalfX - dragX);
                        ud = System.Convert.ToInt32(ts.bv((float)y) + penHalfY + dragY);
                        mirroredX = System.Convert.ToInt32(ts.bu((float)x) + penHalfX + dragX);
                        if (uc <= ub + 1 && mirroredX >= ub - 1)
                        {
                            uc = ub + 1;
                        }
                        else if (mirroredX < ub - 1)
                        {
                            uc = mirroredX;
                        };
                        mirroredY = System.Convert.ToInt32(ts.bv((float)y) - penHalfY - dragY);
                        if (ud >= ue - 1 && mirroredY <= ue + 1)
                        {
                            ud = ue - 1;
                        }
                        else if (mirroredY > ue + 1)
                        {
                            ud = mirroredY;
                        };
                    }
                    break;
                case 44:
                    if (xe == true && tp.constrainDrag == true)
                    {
                        //cross of point X = point P + (tangent of point P * point X)
                        projection = (ts.bu((float)x) - ts.bu((float)anchor.X)) * (abz / (abz + 1)) + (ts.bv((float)y) - ts.bv((float)anchor.Y)) * (1 - abz / (abz + 1));
                        // Case 44 moves the right and bottom edges, so both distances are pointer
                        // minus anchor and both edges grow with projection.
                        if (abz >= 1)
                        {
                            uc = System.Convert.ToInt32(ts.bu((float)anchor.X) + projection - penHalfX - dragX);
                            mirroredX = System.Convert.ToInt32(ts.bu((float)x) + penHalfX + dragX);
                            if (uc <= ub + 5 && mirroredX >= ub - 5)
                            {
                                uc = ub + 5;
                            }
                            else if (mirroredX < ub - 5)
                            {
                                uc = mirroredX;
                            };
                            heightByRatio = System.Math.Abs(uc - ub) / abz;
                            //宽度固定，视线上方收缩，视线下方伸展
                            if (ts.bv((float)y) >= ud)
                            {
                                ue = System.Convert.ToInt32(ud + heightByRatio);
                            }
                            else
                            {
                                ue = System.Convert.ToInt32(ud - heightByRatio);
                            };
                        }
                        else
                        {
                            ue = System.Convert.ToInt32(ts.bv((float)anchor.Y) + projection - penHalfY - dragY);
                            mirroredY = System.Convert.ToInt32(ts.bv((float)y) + penHalfY + dragY);
                            if (ue <= ud + 5 && mirroredY >= ud - 5)
                            {
                                ue = ud + 5;
                            }
                            else if (mirroredY < ud - 5)
                            {
                                ue = mirroredY;
                            };
                            widthByRatio = System.Math.Abs(ue - ud) * abz;
                            //高度固定
                            if (ts.bu((float)x) >= ub)
                            {
                                uc = System.Convert.ToInt32(ub + widthByRatio);
                            }
                            else
                            {
                                uc = System.Convert.ToInt32(ub - widthByRatio);
                            };
                        };
                    }
                    else
                    {
                        // Unlocked case 44 combines the case 22 and case 32 rules.
                        uc = System.Convert.ToInt32(ts.bu((float)x) - penHalfX - dragX);
                        ue = System.Convert.ToInt32(ts.bv((float)y) - penHalfY - dragY);
                        mirroredX = System.Convert.ToInt32(ts.bu((float)x) + penHalfX + dragX);
                        if (uc <= ub + 1 && mirroredX >= ub - 1)
                        {
                            uc = ub + 1;
                        }
                        else if (mirroredX < ub - 1)
                        {
                            uc = mirroredX;
                        };
                        mirroredY = System.Convert.ToInt32(ts.bv((float)y) + penHalfY + dragY);
                        if (ue <= ud + 1 && mirroredY >= ud - 1)
                        {
                            ue = ud + 1;
                        }
                        else if (mirroredY < ud - 1)
                        {
                            ue = mirroredY;
                        };
                    }
                    break;
            }
            //图元区域的旋转标准化
            if (yo == true || yr == true)
            {
                //使用旋转后的定界矩形判断图元是否超出视口，
                //超出视口的编辑恢复到编辑前的定界矩形
                RectangleF bounds = GetRotatedBounds(ub, uc, ud, ue, selectedObject.PenWidth, ve, selectedObject.Kind);
                //90度倍数的角度逐边处理
                if (ve % 90 == 0 && (xe == false || tp.constrainDrag == false))
                {
                    // With an angle that is a multiple of 90 and no ratio lock, each side is
                    // checked on its own and only the offending edge is restored; if that leaves
                    // the pair inverted, the opposite edge is restored too.
                    if (bounds.Left < 0)
                    {
                        ub = oldLeft;
                        if (uc < ub)
                        { uc = oldRight; }
                    }
                    if (bounds.Right > tp.X_LEN)
                    {
                        uc = oldRight;
                        if (ub > uc)
                        { ub = oldLeft; }
                    }
                    if (bounds.Top < 0)
                    {
                        ud = oldTop;
                        if (ue < ud)
                        { ue = oldBottom; }
                    }
                    if (bounds.Bottom > tp.Y_LEN)
                    {
                        ue = oldBottom;
                        if (ud > ue)
                        { ud = oldTop; }
                    }
                }
                else
                {
                    // At any other angle, or with the ratio lock, one side out of range restores
                    // all four edges, so a locked drag never keeps one edge without its partner.
                    if (bounds.Left < 0 || bounds.Top < 0 || bounds.Right > tp.X_LEN || bounds.Bottom > tp.Y_LEN)
                    {
                        ub = oldLeft; uc = oldRight; ud = oldTop; ue = oldBottom;
                    }
                }
            }
        }
	}
}
