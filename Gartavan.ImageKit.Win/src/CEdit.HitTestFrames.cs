/*
 * Hit-tests one annotation from tx against a point and draws selection decorations. The three hit
 * tests follow the same path. They build a frame from the item's two draw points, or from
 * GetObjectBounds for line kinds, and pad it by the pen width scaled by the zoom ratios. Next they
 * grow the frame to enclose the item's rotation and check the point against it. On a hit they
 * write m_CursorBounds, ub..ue and selectedObject, which later code reads. The two drawing methods
 * paint a dotted frame with eight square handles, or round handles on each point.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Gartavan.ImageKit.Win
{
	public partial class CEdit : IDisposable
	{
		/// <summary>
		/// Tests whether (x, y), in canvas coordinates, falls inside annotation index's bounds,
		/// widened by half the pen width. On a hit it stores the screen-space frame in m_CursorBounds, the raw
		/// draw points in ub..ue and the annotation in selectedObject. An empty list or a negative index gives
		/// false.
		/// </summary>
		private bool IsInRectangle(int index, float x, float y, KindOfEdit kind)
		{
			bool result;
			if (this.tx.Count == 0 || index < 0)
			{
				result = false;
			}
			else
			{
				bool hit = false;
				float left = 0f;
				float top = 0f;
				float right = 0f;
				float bottom = 0f;
				float offset = 0f;
				// An odd pen width moves both draw points by half a unit before ts.bw/bx. For
				// example, PenWidth 3 adds 0.5 to each coordinate, while PenWidth 4 leaves them
				// unshifted.
				if (this.tx[index].PenWidth % 2 != 0)
				{
					offset = 0.5f;
				}
				// For kinds accepted by IsLineKind the bounds come from ug..uj, which GetObjectBounds fills for this
				// index, and no rotation handling is applied below.
				if (this.IsLineKind(kind))
				{
					this.GetObjectBounds(index);
					left = this.ts.bw((float)this.ug);
					top = this.ts.bx((float)this.ui);
					right = this.ts.bw((float)this.uh);
					bottom = this.ts.bx((float)this.uj);
				}
				else
				{
					left = this.ts.bw((float)(this.tx[index].DrawPoints[0].X + offset));
					top = this.ts.bx((float)(this.tx[index].DrawPoints[0].Y + offset));
					right = this.ts.bw((float)(this.tx[index].DrawPoints[1].X + offset));
					bottom = this.ts.bx((float)(this.tx[index].DrawPoints[1].Y + offset));
				}
				float padX = 0f;
				float padY = 0f;
				// Padding depends on kind. A vertical line (equal X at both points) with a
				// positive fZoomRatioX is padded only sideways. PenWidth 4 and fZoomRatioX 2 give
				// padX = 4 / 2 * 2 + 1 = 5 and padY = 0.
				if (kind == KindOfEdit.Line)
				{
					if (this.tp.fZoomRatioX > 0.0 && this.tx[index].DrawPoints[0].X == this.tx[index].DrawPoints[1].X)
					{
						padX = (float)(this.tx[index].PenWidth / 2.0 * this.tp.fZoomRatioX + 1.0);
						padY = 0f;
					}
					else
					{
						// For any other line, the angle comes from its two points, and half the
						// pen width is split into an x part (sine) and a y part (cosine), each
						// scaled by its zoom. A horizontal line has angle 0, so padX = 0 and padY
						// = PenWidth / 2 * fZoomRatioY.
						double lineAngle = Math.Atan((this.tx[index].DrawPoints[1].Y - this.tx[index].DrawPoints[0].Y) * 1.0 / (this.tx[index].DrawPoints[1].X - this.tx[index].DrawPoints[0].X));
						padX = (float)((double)Math.Abs((float)(Math.Sin(lineAngle) * (this.tx[index].PenWidth / 2.0))) * this.tp.fZoomRatioX);
						padY = (float)((double)Math.Abs((float)(Math.Cos(lineAngle) * (this.tx[index].PenWidth / 2.0))) * this.tp.fZoomRatioY);
					}
				}
				else if (kind != KindOfEdit.Image && this.tp.fZoomRatioX > 0.0 && this.tp.fZoomRatioY > 0.0 && ((kind != KindOfEdit.Text && kind != KindOfEdit.Stamp) || this.tx[index].Border))
				{
					// Other kinds get half the scaled pen width plus 1 on both axes. There is no
					// pad for images, for text and stamps without Border, or when either zoom
					// ratio isn't positive.
					padX = (float)(this.tx[index].PenWidth / 2.0 * this.tp.fZoomRatioX + 1.0);
					padY = (float)(this.tx[index].PenWidth / 2.0 * this.tp.fZoomRatioY + 1.0);
				}
				left -= padX;
				top -= padY;
				right += padX;
				bottom += padY;
				// width and height keep the padded, unrotated size; the corner formulas below use
				// them after left..bottom have been replaced by the rotated box.
				float width = right - left;
				float height = bottom - top;
				if (!this.IsLineKind(kind))
				{
					// The new box is the extent of the frame turned by Angle degrees about its
					// centre. radius is half the diagonal and diagonalAngle is the diagonal's
					// slope in degrees. Each half extent is the larger projection of the two
					// diagonals at Angle ± diagonalAngle. For a 4 × 2 frame at 90°: diagonalAngle
					// ≈ 26.57 and radius ≈ 2.236, which gives halfWidth 1 and halfHeight 2, so
					// width and height swap.
					PointF center = new PointF((float)((double)left + ((double)right - (double)left) / 2.0), (float)((double)top + ((double)bottom - (double)top) / 2.0));
					double diagonalAngle = (float)(Math.Atan(((double)bottom - (double)top) * 1.0 / ((double)right - (double)left)) * 57.29577951308232);
					double radius = Math.Abs(((double)right - (double)center.X * 1.0) / Math.Cos(diagonalAngle * 0.017453292519943295));
					double rotatedAngle = diagonalAngle + (double)this.tx[index].Angle;
					float cosA = Math.Abs((float)(Math.Cos(rotatedAngle * 0.017453292519943295) * radius));
					float cosB = Math.Abs((float)(Math.Cos((rotatedAngle - diagonalAngle * 2.0) * 0.017453292519943295) * radius));
					float halfWidth = Math.Max(cosA, cosB);
					float sinA = Math.Abs((float)(Math.Sin(rotatedAngle * 0.017453292519943295) * radius));
					float sinB = Math.Abs((float)(Math.Sin((rotatedAngle - diagonalAngle * 2.0) * 0.017453292519943295) * radius));
					float halfHeight = Math.Max(sinA, sinB);
					left = center.X - halfWidth;
					top = center.Y - halfHeight;
					right = center.X + halfWidth;
					bottom = center.Y + halfHeight;
				}
				PointF[] corners = new PointF[4];
				// At 0° or a multiple of 90° the box computed above matches the turned frame
				// exactly, so a plain rectangle test is enough; line kinds take this test too.
				if (this.IsLineKind(kind) || this.tx[index].Angle == 0f || (int)this.tx[index].Angle % 90 == 0)
				{
					// For the last item (wn - 1), the test point is moved onto the frame's
					// top-left and moused_on_control gets its screen position, so the check always hits and the
					// selection is taken. Clearing ml limits this to one pass.
					if ((!this.tp.mk || this.tp.ml) && index == this.wn - 1)
					{
						x = left;
						y = top;
						this.moused_on_control = new Point((int)this.ts.bu(x), (int)this.ts.bv(y));
						this.tp.ml = false;
					}
					if (x >= left && x <= right && y >= top && y <= bottom)
					{
						hit = true;
					}
				}
				else if (this.tx[index].Angle > 0f)
				{
					// For a positive angle, the turned frame's corners lie on the box edges: 0 on
					// the top, 1 on the left, 2 on the bottom and 3 on the right. Each is offset
					// from a box corner by sin(Angle) times the unrotated height or width.
					corners[0].X = left + (float)(Math.Abs(Math.Sin((double)this.tx[index].Angle * 0.017453292519943295)) * (double)height);
					corners[0].Y = top;
					corners[1].X = left;
					corners[1].Y = bottom - (float)(Math.Abs(Math.Sin((double)this.tx[index].Angle * 0.017453292519943295)) * (double)width);
					corners[2].X = right - (float)(Math.Abs(Math.Sin((double)this.tx[index].Angle * 0.017453292519943295)) * (double)height);
					corners[2].Y = bottom;
					corners[3].X = right;
					corners[3].Y = top + (float)(Math.Abs(Math.Sin((double)this.tx[index].Angle * 0.017453292519943295)) * (double)width);
					if ((!this.tp.mk || this.tp.ml) && index == this.wn - 1)
					{
						// Here the forced point is the middle of the turned frame: the x midway
						// between the left and right corners, and the y midway between the top and
						// bottom corners.
						x = (corners[1].X + corners[3].X) / 2f;
						y = (corners[0].Y + corners[2].Y) / 2f;
						this.moused_on_control = new Point(Convert.ToInt32(this.ts.bu(x)), Convert.ToInt32(this.ts.bv(y)));
						this.tp.ml = false;
					}
					// Each clause compares y with the line through two adjacent corners at the
					// same x. Together they hold the point on the inner side of all four edges of
					// the turned frame.
					if (y - corners[1].Y >= (corners[0].Y - corners[1].Y) * 1.0 / (corners[0].X - corners[1].X) * (x - corners[1].X) && y - corners[1].Y <= (corners[2].Y - corners[1].Y) * 1.0 / (corners[2].X - corners[1].X) * (x - corners[1].X) && y - corners[2].Y <= (corners[3].Y - corners[2].Y) * 1.0 / (corners[3].X - corners[2].X) * (x - corners[2].X) && y - corners[0].Y >= (corners[3].Y - corners[0].Y) * 1.0 / (corners[3].X - corners[0].X) * (x - corners[0].X))
					{
						hit = true;
					}
				}
				else if (this.tx[index].Angle < 0f)
				{
					// For a negative angle the corners are mirrored: 0 on the left edge, 1 on the
					// bottom, 2 on the right and 3 on the top, again offset by sin(Angle) times
					// the height or width.
					corners[0].X = left;
					corners[0].Y = top + (float)Math.Abs(Math.Sin((double)this.tx[index].Angle * 0.017453292519943295) * (double)width);
					corners[1].X = left + (float)Math.Abs(Math.Sin((double)this.tx[index].Angle * 0.017453292519943295) * (double)height);
					corners[1].Y = bottom;
					corners[2].X = right;
					corners[2].Y = bottom - (float)Math.Abs(Math.Sin((double)this.tx[index].Angle * 0.017453292519943295) * (double)width);
					corners[3].X = right - (float)Math.Abs(Math.Sin((double)this.tx[index].Angle * 0.017453292519943295) * (double)height);
					corners[3].Y = top;
					if ((!this.tp.mk || this.tp.ml) && index == this.wn - 1)
					{
						x = (corners[0].X + corners[2].X) / 2f;
						y = (corners[1].Y + corners[3].Y) / 2f;
						this.moused_on_control = new Point(Convert.ToInt32(this.ts.bu(x)), Convert.ToInt32(this.ts.bv(y)));
						this.tp.ml = false;
					}
					if (y - corners[0].Y <= (corners[1].Y - corners[0].Y) * 1.0 / (corners[1].X - corners[0].X) * (x - corners[0].X) && y - corners[1].Y <= (corners[2].Y - corners[1].Y) * 1.0 / (corners[2].X - corners[1].X) * (x - corners[1].X) && y - corners[3].Y >= (corners[2].Y - corners[3].Y) * 1.0 / (corners[2].X - corners[3].X) * (x - corners[3].X) && y - corners[0].Y >= (corners[3].Y - corners[0].Y) * 1.0 / (corners[3].X - corners[0].X) * (x - corners[0].X))
					{
						hit = true;
					}
				}
				// m_CursorBounds is in screen units via bu/bv, while ub..ue keep the unscaled draw points for
				// later resizing.
				if (hit)
				{
					this.m_CursorBounds = new RectangleF(this.ts.bu(left), this.ts.bv(top), this.ts.bu(right) - this.ts.bu(left), this.ts.bv(bottom) - this.ts.bv(top));
					if (this.IsLineKind(kind))
					{
						// For line kinds ub..ue are taken from ug..uj in the same order as the
						// other branch: first X, second X, first Y, second Y.
						this.ub = this.ug;
						this.uc = this.uh;
						this.ud = this.ui;
						this.ue = this.uj;
					}
					else
					{
						this.ub = this.tx[index].DrawPoints[0].X;
						this.uc = this.tx[index].DrawPoints[1].X;
						this.ud = this.tx[index].DrawPoints[0].Y;
						this.ue = this.tx[index].DrawPoints[1].Y;
					}
					this.selectedObject = this.tx[index];
					result = true;
				}
				else
				{
					result = false;
				}
			}
			return result;
		}

		/// <summary>
		/// Hit-tests an item by the bounding box of the ellipse inscribed in its padded frame,
		/// turned by the item's Angle. On a hit it sets the same fields as IsInRectangle's non-line
		/// path. An empty list or a negative index gives false.
		/// </summary>
		private bool HitTestRotatedEllipse(int index, float x, float y)
		{
			bool result;
			if (this.tx.Count == 0 || index < 0)
			{
				result = false;
			}
			else
			{
				float left = 0f;
				float top = 0f;
				float right = 0f;
				float bottom = 0f;
				float offset = 0f;
				if (this.tx[index].PenWidth % 2 != 0)
				{
					offset = 0.5f;
				}
				left = this.ts.bw((float)(this.tx[index].DrawPoints[0].X + offset));
				top = this.ts.bx((float)(this.tx[index].DrawPoints[0].Y + offset));
				right = this.ts.bw((float)(this.tx[index].DrawPoints[1].X + offset));
				bottom = this.ts.bx((float)(this.tx[index].DrawPoints[1].Y + offset));
				float padX = 0f;
				float padY = 0f;
				if (this.tp.fZoomRatioX > 0.0 && this.tp.fZoomRatioY > 0.0)
				{
					padX = (float)(this.tx[index].PenWidth / 2.0 * this.tp.fZoomRatioX + 1.0);
					padY = (float)(this.tx[index].PenWidth / 2.0 * this.tp.fZoomRatioY + 1.0);
				}
				// Stamps get the pen pad only with Border, otherwise none. Every other kind keeps
				// at least 3 units on each side, even with a thin pen or a zoom ratio that isn't
				// positive.
				if (this.tx[index].Kind == KindOfEdit.Stamp)
				{
					if (this.tx[index].Border)
					{
						padX = (float)(this.tx[index].PenWidth / 2.0 * this.tp.fZoomRatioX + 1.0);
						padY = (float)(this.tx[index].PenWidth / 2.0 * this.tp.fZoomRatioY + 1.0);
					}
					else
					{
						padX = 0f;
						padY = 0f;
					}
				}
				else
				{
					if (padX < 3f)
					{
						padX = 3f;
					}
					if (padY < 3f)
					{
						padY = 3f;
					}
				}
				left -= padX;
				right += padX;
				top -= padY;
				bottom += padY;
				// radiusX and radiusY are half the padded width and height, measured from the
				// frame's centre.
				PointF center = new PointF((float)((double)left + ((double)right - (double)left) / 2.0), (float)((double)top + ((double)bottom - (double)top) / 2.0));
				double radiusX = (double)right - (double)center.X;
				double radiusY = (double)bottom - (double)center.Y;
				double slope = 1.0;
				double pointAngle = 90.0;
				double angle = 90.0;
				double distance = 0.0;
				float halfWidth = 0f;
				float projX = 0f;
				float halfHeight = 0f;
				float projY = 0f;
				double ellipseX = 0.0;
				// Samples one quadrant of the axis-aligned ellipse at each whole y step i from 0
				// to radiusY. ellipseX is the matching x, pointAngle is the sample's angle in
				// degrees and distance is its length from the centre. Turning each sample by Angle
				// and keeping the largest |x| and |y| projections gives the half extents. For a
				// circle of radius 10 at Angle 0, i = 0 yields projX 10 and projY 0, and i = 10
				// yields distance 0.
				for (int i = 0; i <= radiusY; i++)
				{
					ellipseX = (float)Math.Pow((1.0 - Math.Pow((double)i, 2.0) / Math.Pow(radiusY, 2.0)) * Math.Pow(radiusX, 2.0), 0.5);
					// At i = radiusY, ellipseX is 0 and slope keeps the previous value. distance
					// is then 0, so that sample changes neither maximum.
					if (ellipseX != 0.0)
					{
						slope = (double)i * 1.0 / ellipseX;
					}
					pointAngle = (float)(Math.Atan(slope) * 57.29577951308232);
					distance = Math.Abs(ellipseX / Math.Cos(pointAngle * 0.017453292519943295));
					// Angles inside (-90, 90) subtract the sample angle for the x projection and
					// add it for the y projection; wider angles do the reverse.
					if (this.tx[index].Angle > -90f && this.tx[index].Angle < 90f)
					{
						angle = Math.Abs((double)this.tx[index].Angle) - Math.Abs(pointAngle);
					}
					else
					{
						angle = Math.Abs((double)this.tx[index].Angle) + Math.Abs(pointAngle);
					}
					projX = Math.Abs((float)(Math.Cos(angle * 0.017453292519943295) * distance));
					if (projX > halfWidth)
					{
						halfWidth = projX;
					}
					if (this.tx[index].Angle > -90f && this.tx[index].Angle < 90f)
					{
						angle = Math.Abs((double)this.tx[index].Angle) + Math.Abs(pointAngle);
					}
					else
					{
						angle = Math.Abs((double)this.tx[index].Angle) - Math.Abs(pointAngle);
					}
					projY = Math.Abs((float)(Math.Sin(angle * 0.017453292519943295) * distance));
					if (projY > halfHeight)
					{
						halfHeight = projY;
					}
				}
				// The box is rebuilt around the unchanged centre from the sampled half extents, so
				// its size ignores where the draw points sat, apart from their midpoint.
				left = center.X - halfWidth;
				top = center.Y - halfHeight;
				right = left + halfWidth * 2f;
				bottom = top + halfHeight * 2f;
				bool hit = false;
				// This is the same forced hit as in IsInRectangle: the point moves to the box's
				// top-left and ml is cleared.
				if ((!this.tp.mk || this.tp.ml) && index == this.wn - 1)
				{
					x = left;
					y = top;
					this.moused_on_control = new Point((int)this.ts.bu(x), (int)this.ts.bv(y));
					this.tp.ml = false;
				}
				if (x >= left && x <= right && y >= top && y <= bottom)
				{
					hit = true;
				}
				if (hit)
				{
					this.m_CursorBounds = new RectangleF(this.ts.bu(left), this.ts.bv(top), this.ts.bu(right) - this.ts.bu(left), this.ts.bv(bottom) - this.ts.bv(top));
					this.ub = this.tx[index].DrawPoints[0].X;
					this.uc = this.tx[index].DrawPoints[1].X;
					this.ud = this.tx[index].DrawPoints[0].Y;
					this.ue = this.tx[index].DrawPoints[1].Y;
					this.selectedObject = this.tx[index];
					result = true;
				}
				else
				{
					result = false;
				}
			}
			return result;
		}

		/// <summary>
		/// Works like HitTestRotatedEllipse, except for the pad rule and for folding angles beyond
		/// a half turn before the same quadrant sampling.
		/// </summary>
		private bool HitTestRotatedShape(int index, float x, float y)
		{
			bool result;
			if (this.tx.Count == 0 || index < 0)
			{
				result = false;
			}
			else
			{
				float left = 0f;
				float top = 0f;
				float right = 0f;
				float bottom = 0f;
				float offset = 0f;
				if (this.tx[index].PenWidth % 2 != 0)
				{
					offset = 0.5f;
				}
				left = this.ts.bw((float)(this.tx[index].DrawPoints[0].X + offset));
				top = this.ts.bx((float)(this.tx[index].DrawPoints[0].Y + offset));
				right = this.ts.bw((float)(this.tx[index].DrawPoints[1].X + offset));
				bottom = this.ts.bx((float)(this.tx[index].DrawPoints[1].Y + offset));
				float padX = 0f;
				float padY = 0f;
				if (this.tp.fZoomRatioX > 0.0 && this.tp.fZoomRatioY > 0.0)
				{
					padX = (float)(this.tx[index].PenWidth / 2.0 * this.tp.fZoomRatioX + 1.0);
					padY = (float)(this.tx[index].PenWidth / 2.0 * this.tp.fZoomRatioY + 1.0);
				}
				// Stamps with Border and filled ellipses (BrushKind not None) get half the scaled
				// pen width plus 1. Stamps without Border get no pad, and every other kind keeps
				// at least 3 units per side.
				if (this.tx[index].Kind == KindOfEdit.Stamp || (this.tx[index].Kind == KindOfEdit.Ellipse && this.tx[index].BrushKind != KindOfBrush.None))
				{
					if (this.tx[index].Border || (this.tx[index].Kind == KindOfEdit.Ellipse && this.tx[index].BrushKind != KindOfBrush.None))
					{
						padX = (float)(this.tx[index].PenWidth / 2.0 * this.tp.fZoomRatioX + 1.0);
						padY = (float)(this.tx[index].PenWidth / 2.0 * this.tp.fZoomRatioY + 1.0);
					}
					else
					{
						padX = 0f;
						padY = 0f;
					}
				}
				else
				{
					if (padX < 3f)
					{
						padX = 3f;
					}
					if (padY < 3f)
					{
						padY = 3f;
					}
				}
				left -= padX;
				top -= padY;
				right += padX;
				bottom += padY;
				PointF center = new PointF((float)((double)left + ((double)right - (double)left) / 2.0), (float)((double)top + ((double)bottom - (double)top) / 2.0));
				double radiusX = (double)right - (double)center.X;
				double radiusY = (double)bottom - (double)center.Y;
				double slope = 1.0;
				double pointAngle = 90.0;
				double angle = 90.0;
				double distance = 0.0;
				float halfWidth = 0f;
				float projX = 0f;
				float halfHeight = 0f;
				float projY = 0f;
				double ellipseX = 0.0;
				float shapeAngle = this.tx[index].Angle;
				// For stamps and filled ellipses, angles in (180, 270] become (0, 90], and angles
				// in [-270, -180) become [-90, 0). A half turn leaves the box's extents unchanged.
				if (this.tx[index].Kind == KindOfEdit.Stamp || (this.tx[index].Kind == KindOfEdit.Ellipse && this.tx[index].BrushKind != KindOfBrush.None))
				{
					if (shapeAngle > 180f && shapeAngle <= 270f)
					{
						shapeAngle -= 180f;
					}
					else if (shapeAngle < -180f && shapeAngle >= -270f)
					{
						shapeAngle += 180f;
					}
				}
				// This is the same sampling as HitTestRotatedEllipse, but it uses the folded
				// shapeAngle in place of the item's Angle.
				for (int i = 0; i <= radiusY; i++)
				{
					ellipseX = (float)Math.Pow((1.0 - Math.Pow((double)i, 2.0) / Math.Pow(radiusY, 2.0)) * Math.Pow(radiusX, 2.0), 0.5);
					if (ellipseX != 0.0)
					{
						slope = (double)i * 1.0 / ellipseX;
					}
					pointAngle = (float)(Math.Atan(slope) * 57.29577951308232);
					distance = Math.Abs(ellipseX / Math.Cos(pointAngle * 0.017453292519943295));
					if (shapeAngle > -90f && shapeAngle < 90f)
					{
						angle = Math.Abs((double)shapeAngle) - Math.Abs(pointAngle);
					}
					else
					{
						angle = Math.Abs((double)shapeAngle) + Math.Abs(pointAngle);
					}
					projX = Math.Abs((float)(Math.Cos(angle * 0.017453292519943295) * distance));
					if (projX > halfWidth)
					{
						halfWidth = projX;
					}
					if (shapeAngle > -90f && shapeAngle < 90f)
					{
						angle = Math.Abs((double)shapeAngle) + Math.Abs(pointAngle);
					}
					else
					{
						angle = Math.Abs((double)shapeAngle) - Math.Abs(pointAngle);
					}
					projY = Math.Abs((float)(Math.Sin(angle * 0.017453292519943295) * distance));
					if (projY > halfHeight)
					{
						halfHeight = projY;
					}
				}
				left = center.X - halfWidth;
				top = center.Y - halfHeight;
				right = left + halfWidth * 2f;
				bottom = top + halfHeight * 2f;
				bool hit = false;
				// As in the other tests, the last item with mk clear or ml set moves the point to
				// the box's top-left, giving a hit and clearing ml.
				if ((!this.tp.mk || this.tp.ml) && index == this.wn - 1)
				{
					x = left;
					y = top;
					this.moused_on_control = new Point((int)this.ts.bu(x), (int)this.ts.bv(y));
					this.tp.ml = false;
				}
				if (x >= left && x <= right && y >= top && y <= bottom)
				{
					hit = true;
				}
				if (hit)
				{
					this.m_CursorBounds = new RectangleF(this.ts.bu(left), this.ts.bv(top), this.ts.bu(right) - this.ts.bu(left), this.ts.bv(bottom) - this.ts.bv(top));
					this.ub = this.tx[index].DrawPoints[0].X;
					this.uc = this.tx[index].DrawPoints[1].X;
					this.ud = this.tx[index].DrawPoints[0].Y;
					this.ue = this.tx[index].DrawPoints[1].Y;
					this.selectedObject = this.tx[index];
					result = true;
				}
				else
				{
					result = false;
				}
			}
			return result;
		}

		/// <summary>
		/// Paints a selection frame between left..right and top..bottom, then eight square handles.
		/// The coordinates are used as given.
		/// </summary>
		private void DrawSelectionFrame(Graphics graphics, KindOfEdit kind, float left, float right, float top, float bottom)
		{
			graphics.SmoothingMode = SmoothingMode.Default;
			Pen pen = new Pen(Color.Black, 1f);
			SolidBrush brush = new SolidBrush(Color.White);
			// Handles are squares of side 2 × handleSize: 6 units when tp.mp is set, 10 otherwise.
			int handleSize = 3;
			if (!this.tp.mp)
			{
				handleSize = 5;
			}
			// The outline is skipped in multi-select mode. Otherwise gray dots are drawn over a
			// white solid line, so the gaps between the dots show white.
			if (this.wq != KindOfEdit.MultiSelect)
			{
				if (pen != null)
				{
					pen.Dispose();
				}
				pen = new Pen(Color.White, 1f);
				pen.DashStyle = DashStyle.Solid;
				graphics.DrawRectangle(pen, left, top, right - left, bottom - top);
				pen.Dispose();
				pen = new Pen(Color.Gray, 1f);
				pen.DashStyle = DashStyle.Dot;
				graphics.DrawRectangle(pen, left, top, right - left, bottom - top);
			}
			// Whichever branch ran, the previous pen is released here before the black pen is made
			// for the handle borders.
			pen.Dispose();
			pen = new Pen(Color.Black, 1f);
			pen.DashStyle = DashStyle.Solid;
			// The handles go counter-clockwise from the top-left: mid-left, bottom-left,
			// bottom-middle, bottom-right, mid-right, top-right, top-middle. Each is filled white
			// and then outlined black. The int casts truncate: left 10.7 with handleSize 5 gives x
			// 5.
			Rectangle handle = new Rectangle((int)(left - handleSize), (int)(top - handleSize), handleSize * 2, handleSize * 2);
			graphics.FillRectangle(brush, handle);
			graphics.DrawRectangle(pen, handle);
			handle = new Rectangle((int)(left - handleSize), (int)(top + (bottom - top) / 2f - handleSize), handleSize * 2, handleSize * 2);
			graphics.FillRectangle(brush, handle);
			graphics.DrawRectangle(pen, handle);
			handle = new Rectangle((int)(left - handleSize), (int)(bottom - handleSize), handleSize * 2, handleSize * 2);
			graphics.FillRectangle(brush, handle);
			graphics.DrawRectangle(pen, handle);
			handle = new Rectangle((int)(left + (right - left) / 2f - handleSize), (int)(bottom - handleSize), handleSize * 2, handleSize * 2);
			graphics.FillRectangle(brush, handle);
			graphics.DrawRectangle(pen, handle);
			handle = new Rectangle((int)(right - handleSize), (int)(bottom - handleSize), handleSize * 2, handleSize * 2);
			graphics.FillRectangle(brush, handle);
			graphics.DrawRectangle(pen, handle);
			handle = new Rectangle((int)(right - handleSize), (int)(top + (bottom - top) / 2f - handleSize), handleSize * 2, handleSize * 2);
			graphics.FillRectangle(brush, handle);
			graphics.DrawRectangle(pen, handle);
			handle = new Rectangle((int)(right - handleSize), (int)(top - handleSize), handleSize * 2, handleSize * 2);
			graphics.FillRectangle(brush, handle);
			graphics.DrawRectangle(pen, handle);
			handle = new Rectangle((int)(left + (right - left) / 2f - handleSize), (int)(top - handleSize), handleSize * 2, handleSize * 2);
			graphics.FillRectangle(brush, handle);
			graphics.DrawRectangle(pen, handle);
			if (pen != null)
			{
				pen.Dispose();
			}
			pen = null;
			if (brush != null)
			{
				brush.Dispose();
			}
			brush = null;
		}

		/// <summary>
		/// Paints a round handle centred on each point of one item, or of ty, sized like the frame
		/// handles: diameter 6 with tp.mp set, 10 otherwise.
		/// </summary>
		private void DrawPointHandles(Graphics graphics, int index)
		{
			SolidBrush brush = new SolidBrush(Color.White);
			int x = 0;
			int y = 0;
			int count = 0;
			int handleSize = 3;
			if (!this.tp.mp)
			{
				handleSize = 5;
			}
			Pen pen = new Pen(Color.Black, 1f);
			pen.DashStyle = DashStyle.Solid;
			// ty supplies the points when ux is 10 or 20, or when uy is set and ux is non-zero.
			// Otherwise the item's own DrawPoints do, and both the count and the coordinates in
			// the loop follow the same choice.
			if (this.ux == 10 || this.ux == 20 || (this.uy && this.ux != 0))
			{
				count = this.ty.Count;
			}
			else
			{
				count = this.tx[index].DrawPoints.Length;
			}
			for (int i = 0; i < count; i++)
			{
				if (this.ux == 10 || this.ux == 20 || (this.uy && this.ux != 0))
				{
					x = this.ts.bw(this.ty[i].X);
					y = this.ts.bx(this.ty[i].Y);
				}
				else
				{
					x = this.ts.bw(this.tx[index].DrawPoints[i].X);
					y = this.ts.bx(this.tx[index].DrawPoints[i].Y);
				}
				// The circle's bounding square is centred on the converted point: with handleSize
				// 5, a point at (40, 30) gives the square (35, 25, 10, 10).
				Rectangle rectangle = new Rectangle(x - handleSize, y - handleSize, handleSize * 2, handleSize * 2);
				graphics.FillEllipse(brush, rectangle);
				graphics.DrawEllipse(pen, rectangle);
			}
			pen.Dispose();
			brush.Dispose();
		}
	}
}
