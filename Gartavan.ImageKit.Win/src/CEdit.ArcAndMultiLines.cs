/*
 * Adds arc drawing, rotation helpers and a multi-line tool to CEdit. DrawArc samples points along
 * a circle and hands them to DrawPolygon or DrawPolyline. The multi-line tool starts from a base
 * line, ty[0] to ty[1], and a drag point (uc, ue). ComputeLineSpacing derives the spacing ada and
 * the side flag adb. DrawMultiLinesPreview paints the set, and AddMultiLines turns it into objects
 * whose 1-based indices it stores as one group in adg. FindMultiLinesAt maps a hit point to such a
 * group, SelectMultiLines selects a group by number, and RotateBounds and TryGetRotation supply
 * rotated bounds and a rotation angle and center.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.IO.Compression;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Gartavan.ImageKit.Win
{
	public partial class CEdit : IDisposable
	{
		/// <summary>
		/// Rotates each corner about the midpoint of corners[0] and corners[2] by angle degrees. It
		/// then stores in tz[index] a two-point box whose X and Y spans are forced back to
		/// acr[index] and acs[index]. Needs at least three corners, with corners[0] and corners[2]
		/// opposite each other.
		/// </summary>
		private void RotateBounds(int index, List<Point> corners, float angle)
		{
			double distance = 0.0;
			double pointAngle = 90.0;
			float rotatedX = 0f;
			float rotatedY = 0f;
			PointF center = new PointF((float)(corners[0].X + (corners[2].X - corners[0].X) / 2.0), (float)(corners[0].Y + (corners[2].Y - corners[0].Y) / 2.0));
			List<Point> rotated = new List<Point>();
			// On first use the outer list is created; otherwise the previous box for this index is
			// emptied so only the two new points remain.
			if (this.tz == null)
			{
				this.tz = new List<List<Point>>();
			}
			else
			{
				this.tz[index].Clear();
			}
			if (corners.Count > 0)
			{
				for (int i = 0; i < corners.Count; i++)
				{
					// A corner straight above or below the center would divide by zero in the
					// slope, so its angle is fixed at 90 degrees and its signed Y offset serves as
					// the distance.
					if (corners[i].X == center.X)
					{
						pointAngle = 90.0;
						distance = (double)(corners[i].Y - center.Y);
					}
					else
					{
						// Atan only returns angles between -90 and 90 degrees, so a corner left of
						// the center gets the same angle as its mirror on the right. Dividing the
						// signed X offset by the cosine then gives a negative distance, which
						// points the rotated offset the other way. Example: offset (-10, 0) gives
						// angle 0 and distance -10; rotated by 90 degrees it lands at offset (0,
						// -10).
						pointAngle = (float)(Math.Atan((double)((float)(corners[i].Y - center.Y) / (float)(corners[i].X - center.X))) * 180.0 / 3.1415926535897931);
						distance = ((double)corners[i].X - (double)center.X * 1.0) / Math.Cos(pointAngle * 3.1415926535897931 / 180.0);
					}
					// The rotation adds angle to the corner's polar angle; because Y grows
					// downward, positive angles turn clockwise on screen.
					float offsetX = (float)(Math.Cos(((double)angle + pointAngle) * 3.1415926535897931 / 180.0) * distance);
					float offsetY = (float)(Math.Sin(((double)angle + pointAngle) * 3.1415926535897931 / 180.0) * distance);
					rotatedX = center.X + offsetX;
					rotatedY = center.Y + offsetY;
					rotated.Add(new Point(Convert.ToInt32(rotatedX), Convert.ToInt32(rotatedY)));
				}
			}
			int widthDelta = 0;
			int heightDelta = 0;
			int left = 0;
			int right = 0;
			int top = 0;
			int bottom = 0;
			// Rounding can change the rotated span, so each delta is the stored size minus the
			// span's magnitude. Example: acr[index] 100 and a rotated X span of -80 give
			// widthDelta 20.
			if (rotated[2].X - rotated[0].X != this.acr[index])
			{
				widthDelta = this.acr[index] - Math.Abs(rotated[2].X - rotated[0].X);
			}
			if (rotated[2].Y - rotated[0].Y != this.acs[index])
			{
				heightDelta = this.acs[index] - Math.Abs(rotated[2].Y - rotated[0].Y);
			}
			// The delta goes on whichever end makes the pair span acr[index] in X. With span -80
			// and delta 20, left is rotated[0].X + 20 and right is rotated[2].X, which puts them
			// 100 apart.
			if (rotated[2].X > rotated[0].X)
			{
				left = rotated[0].X;
				right = rotated[2].X + widthDelta;
			}
			else
			{
				left = rotated[0].X + widthDelta;
				right = rotated[2].X;
			}
			if (rotated[2].Y > rotated[0].Y)
			{
				top = rotated[0].Y;
				bottom = rotated[2].Y + heightDelta;
			}
			else
			{
				top = rotated[0].Y + heightDelta;
				bottom = rotated[2].Y;
			}
			this.tz[index].Add(new Point(left, top));
			this.tz[index].Add(new Point(right, bottom));
		}

		/// <summary>
		/// Reports whether a rotation applies and, if so, writes its angle and center. It needs acq
		/// set and a nonzero acm on an object whose ux is from 50 up to but not including 60,
		/// either this one or, when tp.rn is set, tp.sourceView.mz. When it returns false, angle
		/// and center keep the values the caller passed in.
		/// </summary>
		private bool TryGetRotation(bool scaled, ref float angle, ref PointF center)
		{
			bool result;
			if (this.acq && ((this.ux >= 50 && this.ux < 60 && this.acm != 0.0) || (this.tp.sourceView != null && this.tp.rn && this.tp.sourceView.mz.ux >= 50 && this.tp.sourceView.mz.ux < 60 && this.tp.sourceView.mz.acm != 0.0)))
			{
				// Whenever tp.sourceView is set and tp.rn is true, the source's center, multiplied
				// by tp.linkScale, and its angle are used, even if only this object passed the
				// test above.
				if (this.tp.sourceView != null && this.tp.rn)
				{
					center = new PointF(this.ts.bw((float)((double)this.tp.sourceView.mz.acn.X * this.tp.linkScale)), this.ts.bx((float)((double)this.tp.sourceView.mz.acn.Y * this.tp.linkScale)));
					angle = (float)this.tp.sourceView.mz.acm;
				}
				else
				{
					// When scaled, tp.panWindow.RatioOfSize is passed to ts.bw and ts.bx as an
					// extra argument.
					if (scaled)
					{
						center = new PointF(this.ts.bw(this.acn.X, this.tp.panWindow.RatioOfSize), this.ts.bx(this.acn.Y, this.tp.panWindow.RatioOfSize));
					}
					else
					{
						center = new PointF(this.ts.bw(this.acn.X), this.ts.bx(this.acn.Y));
					}
					angle = (float)this.acm;
				}
				result = true;
			}
			else
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Approximates an arc of radius around center with numPts points, starting at stAngle and
		/// sweeping drawAngle degrees. It draws a polygon when close is true and a polyline
		/// otherwise; with pie, the center is added so the shape reaches back to it. Returns false
		/// with tp.ou set to Err_Value when tp.rn is set, radius is below 1, the sweep is zero,
		/// numPts is below 2, or any exception occurs while drawing.
		/// </summary>
		public bool DrawArc(Point center, int radius, int stAngle, int drawAngle, int numPts, bool pie, bool close)
		{
			bool result;
			if (this.tp.rn)
			{
				this.tp.ou = Error.Err_Value;
				result = false;
			}
			else if (!this.tp.b())
			{
				this.tp.__n4b227777d4dd1fc61c6f884f();
				result = false;
			}
			else if (radius < 1 || drawAngle == 0 || numPts < 2)
			{
				this.tp.ou = Error.Err_Value;
				result = false;
			}
			else
			{
				try
				{
					// Angles are reduced modulo 360; a sweep of whole turns stays one full turn.
					// Subtracting 90 makes 0 point up, because screen Y grows downward.
					stAngle %= 360;
					// Examples: 720 becomes 360, -360 stays -360, 450 becomes 90 and -450 becomes
					// -90.
					drawAngle = (drawAngle % 360 == 0) ? Math.Sign(drawAngle) * 360 : drawAngle % 360;
					stAngle -= 90;
					Point[] points = new Point[numPts];
					double angleRad = 0.0;
					// The sweep is spread over numPts - 1 gaps so the first and last points sit
					// exactly on its two ends; numPts 5 with a 180-degree sweep gives steps of 45
					// degrees.
					double step = (double)drawAngle * 1.0 / (double)(numPts - 1);
					int offset = 0;
					// Pie with close needs one extra slot for the center at the end, and
					// DrawPolygon joins it back to the first arc point. Pie without close needs
					// two slots, with the center at both ends, so the open polyline runs center,
					// arc, center.
					if (pie)
					{
						if (close)
						{
							Array.Resize<Point>(ref points, numPts + 1);
						}
						else
						{
							Array.Resize<Point>(ref points, numPts + 2);
							offset = 1;
							points[0] = center;
						}
					}
					// offset moves the arc points past a leading center while i - offset still
					// drives their angle. Positive sweeps run clockwise on screen, and stAngle 0
					// starts at (center.X, center.Y - radius).
					for (int i = offset; i < numPts + offset; i++)
					{
						angleRad = ((double)stAngle + (double)(i - offset) * step) / 180.0 * 3.1415926535897931;
						points[i].X = Convert.ToInt32((double)radius * Math.Cos(angleRad)) + center.X;
						points[i].Y = Convert.ToInt32((double)radius * Math.Sin(angleRad)) + center.Y;
					}
					if (pie)
					{
						// numPts + offset is the last slot in both pie layouts.
						points[numPts + offset] = center;
					}
					if (close)
					{
						result = this.DrawPolygon(points);
						return result;
					}
					result = this.DrawPolyline(points);
					return result;
				}
				catch
				{
					// Any exception from the geometry or drawing calls is reported as Err_Value
					// instead of being thrown.
					this.tp.ou = Error.Err_Value;
					return false;
				}
			}
			// Only the validation branches reach this point; the try block returns on its own.
			return result;
		}

		private void AdjustBounds(RectangleF bounds, int x, int y, bool flag)
		{
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool DrawBaseLineByDrag
		{
			get
			{
				return this.adc;
			}
			set
			{
				this.adc = value;
			}
		}

		/// <summary>
		/// Selects every object of group num, a 1-based position in adg, through
		/// SelectMultiObjects. adj is reset to 0 first and set to num only on success, so a failed
		/// call leaves no group recorded. ade is set before the range check and cleared on each
		/// later failure.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool SelectMultiLines(int num)
		{
			this.adj = 0;
			bool result;
			if (!this.tp.b())
			{
				this.tp.__n4b227777d4dd1fc61c6f884f();
				result = false;
			}
			else if (this.tp.rn)
			{
				this.tp.ou = Error.Err_Value;
				result = false;
			}
			else if (this.selectOnClick && !this.afq)
			{
				this.tp.ou = Error.Err_Value;
				result = false;
			}
			else
			{
				this.tp.ou = Error.Err_None;
				if (!this.editEnabled)
				{
					this.tp.ou = Error.Err_Value;
					result = false;
				}
				else
				{
					this.ade = true;
					// num must lie within adg.Count, so with two groups num 3 fails. An
					// out-of-range num also clears the current selection through DeselectObjects.
					if (num <= 0 || num > this.adg.Count)
					{
						this.ade = false;
						this.tp.ou = Error.Err_Value;
						this.DeselectObjects();
						result = false;
					}
					else
					{
						// The stored object indices are copied to an array for SelectMultiObjects.
						int[] indices = new int[this.adg[num - 1].Count];
						for (int i = 0; i < this.adg[num - 1].Count; i++)
						{
							indices[i] = this.adg[num - 1][i];
						}
						if (this.SelectMultiObjects(indices))
						{
							this.adj = num;
							result = true;
						}
						else
						{
							this.ade = false;
							this.tp.ou = Error.Err_Unknown;
							result = false;
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Returns the 1-based adg group holding the highest-index object whose Polyline rectangle
		/// test contains (x, y), or 0. It first clears ty, ut, abx, ur and ub through ue, so any
		/// points and state those hold are discarded whether or not a group is found.
		/// </summary>
		internal int FindMultiLinesAt(int x, int y)
		{
			int group = 0;
			int hitIndex = 0;
			this.ty.Clear();
			this.ty.TrimExcess();
			this.ut = false;
			this.abx = false;
			this.ur.Clear();
			this.ub = 0;
			this.uc = 0;
			this.ud = 0;
			this.ue = 0;
			// Scanning from the end picks the highest-index hit. hitIndex is 1-based to match the
			// values stored in adg, and 0 means no hit.
			for (int i = this.tx.Count - 1; i >= 0; i--)
			{
				if (this.IsInRectangle(i, (float)x, (float)y, KindOfEdit.Polyline))
				{
					hitIndex = i + 1;
					break;
				}
			}
			if (hitIndex > 0)
			{
				for (int j = 0; j < this.adg.Count; j++)
				{
					for (int k = 0; k < this.adg[j].Count; k++)
					{
						// break leaves only the inner loop, so the outer loop keeps searching; if
						// an index appears in several groups, the last of them is returned.
						if (this.adg[j][k] == hitIndex)
						{
							group = j + 1;
							break;
						}
					}
				}
			}
			if (group == 0)
			{
				// With no group found the state is cleared again, and ur's capacity is also
				// released.
				this.ut = false;
				this.abx = false;
				this.ur.Clear();
				this.ur.TrimExcess();
				this.ub = 0;
				this.uc = 0;
				this.ud = 0;
				this.ue = 0;
			}
			return group;
		}

		/// <summary>
		/// Changing this setting first clears acy and acz, the same flags AddMultiLines clears when
		/// it finishes, and then stores acu.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool MultiLinesEnabled
		{
			get
			{
				return this.acu;
			}
			set
			{
				this.acy = false;
				this.acz = false;
				this.acu = value;
			}
		}

		/// <summary>
		/// Values below 1 are stored as 1 because acv is a divisor in ComputeLineSpacing and in the
		/// step formulas of the preview and add methods; the acv - 1 array sizes are then 0, never
		/// negative.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public int NumberOfMultiLines
		{
			get
			{
				return this.acv;
			}
			set
			{
				if (value < 1)
				{
					this.acv = 1;
				}
				else
				{
					this.acv = value;
				}
			}
		}

		/// <summary>
		/// Values below 0 become 0. At 0 the preview and add methods skip the enclosing frame, at 1
		/// the frame has no dividers, and above 1 acw - 1 dividers are spaced evenly along the base
		/// line.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public int NumberOfGrateColumns
		{
			get
			{
				return this.acw;
			}
			set
			{
				if (value < 0)
				{
					this.acw = 0;
				}
				else
				{
					this.acw = value;
				}
			}
		}

		/// <summary>
		/// acx, like tp.constrainDrag, offsets the lines perpendicular to the base line by ada
		/// instead of along the edge from ty[1] to the drag point (uc, ue).
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool MultiLinesRectangular
		{
			get
			{
				return this.acx;
			}
			set
			{
				this.acx = value;
			}
		}

		/// <summary>
		/// Paints the pending multi-line set onto g with obj's pen and fill settings, without
		/// adding objects; every coordinate passes through ts.bw and ts.bx. ty must hold the two
		/// base points, and nothing is drawn when acv is below 1. The step and corner formulas
		/// match those in AddMultiLines.
		/// </summary>
		private void DrawMultiLinesPreview(Graphics g, EDIT_OBJECT obj, bool scaled)
		{
			if (this.acv >= 1)
			{
				double scaleX = 1.0;
				double scaleY = 1.0;
				// The pen is scaled by the mean of two ratios. Those are zoom times tp.linkScale
				// when scaled on a linked view, tp.panWindow.RatioOfSize when scaled otherwise,
				// the zoom ratios when not scaled and vx is clear, and 1 when vx is set.
				if (scaled)
				{
					if (this.tp.rn)
					{
						scaleX = this.tp.fZoomRatioX * this.tp.linkScale;
						scaleY = this.tp.fZoomRatioY * this.tp.linkScale;
					}
					else
					{
						scaleX = (scaleY = (double)this.tp.panWindow.RatioOfSize);
					}
				}
				else if (!this.vx)
				{
					scaleX = this.tp.fZoomRatioX;
					scaleY = this.tp.fZoomRatioY;
				}
				float scale = (float)((scaleX + scaleY) / 2.0);
				// Opacity is a percentage turned into alpha, so 50 gives 127. Width is rounded to
				// a whole number after scaling, half to even, so width 3 at scale 1.5 becomes 4.
				Pen pen = new Pen(Color.FromArgb((int)(255.0 * (double)obj.ForeColorOpacity / 100.0), (int)obj.ForeColor.R, (int)obj.ForeColor.G, (int)obj.ForeColor.B), (float)Convert.ToInt32((float)obj.PenWidth * scale));
				pen.DashStyle = obj.DashStyle;
				pen.StartCap = obj.StartLineCap;
				pen.EndCap = obj.EndLineCap;
				pen.LineJoin = obj.LineJoin;
				// With acw above 0 the lines sit inside an outlined, optionally filled, four-sided
				// frame, and flat caps replace obj's caps.
				if (this.acw > 0)
				{
					pen.StartCap = LineCap.Flat;
					pen.EndCap = LineCap.Flat;
					Point farCorner = Point.Empty;
					if (this.acx || this.tp.constrainDrag)
					{
						// A vertical base line keeps slope 0 and an angle of 90 degrees in
						// radians; ComputeLineSpacing tells it apart from a horizontal one by
						// comparing X values.
						double angle = 1.5707963267948966;
						double slope = 0.0;
						if (this.ty[0].X != this.ty[1].X)
						{
							slope = (double)(this.ty[1].Y - this.ty[0].Y) * 1.0 / (double)(this.ty[1].X - this.ty[0].X);
							angle = Math.Atan(Math.Abs(slope));
						}
						this.ComputeLineSpacing(this.ty, new Point(this.uc, this.ue), slope, angle);
						float stepX = this.ada;
						float stepY = 0f;
						// For a non-vertical base the step is perpendicular with length ada: |sin|
						// along X and |cos| along Y. Y is subtracted below, so with adb clear the
						// lines move toward smaller Y; adb flips both signs, and a negative slope
						// flips X to keep the step perpendicular. Example: base (0,100)-(200,100),
						// drag (50,160) and acv 3 give ada 20, adb set, and lines at Y 120, 140
						// and 160.
						if (this.ty[0].X != this.ty[1].X)
						{
							angle = Math.Atan(slope);
							stepX = Math.Abs((float)(Math.Sin(angle) * (double)this.ada));
							stepY = Math.Abs((float)(Math.Cos(angle) * (double)this.ada));
						}
						if (this.adb)
						{
							stepX *= -1f;
							stepY *= -1f;
						}
						if (slope < 0.0)
						{
							stepX *= -1f;
						}
						// farCorner is ty[0] moved acv steps, the frame corner opposite ty[1]; the
						// frame runs ty[0], ty[1], ty[1] moved acv steps, then farCorner.
						farCorner = new Point(Convert.ToInt32((float)this.ty[0].X + stepX * (float)this.acv), Convert.ToInt32((float)this.ty[0].Y - stepY * (float)this.acv));
						Point[] points = new Point[4];
						points[0] = new Point(this.ts.bw(this.ty[0].X), this.ts.bx(this.ty[0].Y));
						points[1] = new Point(this.ts.bw(this.ty[1].X), this.ts.bx(this.ty[1].Y));
						points[2] = new Point(this.ts.bw(Convert.ToInt32((float)this.ty[1].X + stepX * (float)this.acv)), this.ts.bx(Convert.ToInt32((float)this.ty[1].Y - stepY * (float)this.acv)));
						points[3] = new Point(this.ts.bw(farCorner.X), this.ts.bx(farCorner.Y));
						if (obj.Fill)
						{
							SolidBrush brush = new SolidBrush(Color.FromArgb((int)(255.0 * (double)obj.BackColorOpacity / 100.0), (int)obj.BackColor.R, (int)obj.BackColor.G, (int)obj.BackColor.B));
							g.FillPolygon(brush, points);
							brush.Dispose();
						}
						g.DrawPolygon(pen, points);
						points = new Point[2];
						// The loop runs from 1 to acv, so the last line lies on the frame's far
						// edge.
						for (int i = 1; i <= this.acv; i++)
						{
							points[0] = new Point(this.ts.bw(Convert.ToInt32((float)this.ty[0].X + stepX * (float)i)), this.ts.bx(Convert.ToInt32((float)this.ty[0].Y - stepY * (float)i)));
							points[1] = new Point(this.ts.bw(Convert.ToInt32((float)this.ty[1].X + stepX * (float)i)), this.ts.bx(Convert.ToInt32((float)this.ty[1].Y - stepY * (float)i)));
							g.DrawLine(pen, new Point(points[0].X, points[0].Y), new Point(points[1].X, points[1].Y));
						}
					}
					else
					{
						// Without the perpendicular rule the frame is a parallelogram: the drag
						// point (uc, ue) is the corner after ty[1], and farCorner sits the base
						// offset back from it.
						int dx = this.ty[1].X - this.ty[0].X;
						int dy = this.ty[1].Y - this.ty[0].Y;
						farCorner = new Point(this.uc - dx, this.ue - dy);
						Point[] points = new Point[4];
						points[0] = new Point(this.ts.bw(this.ty[0].X), this.ts.bx(this.ty[0].Y));
						points[1] = new Point(this.ts.bw(this.ty[1].X), this.ts.bx(this.ty[1].Y));
						points[2] = new Point(this.ts.bw(this.uc), this.ts.bx(this.ue));
						points[3] = new Point(this.ts.bw(farCorner.X), this.ts.bx(farCorner.Y));
						if (obj.Fill)
						{
							SolidBrush brush = new SolidBrush(Color.FromArgb((int)(255.0 * (double)obj.BackColorOpacity / 100.0), (int)obj.BackColor.R, (int)obj.BackColor.G, (int)obj.BackColor.B));
							g.FillPolygon(brush, points);
							brush.Dispose();
						}
						g.DrawPolygon(pen, points);
						// The edge from ty[1] to the drag point is split into acv equal parts, and
						// only the acv - 1 inner lines are drawn because the frame supplies the
						// outer ones; acv 4 gives lines at 1/4, 2/4 and 3/4.
						double stepX = (double)(this.uc - this.ty[1].X) * 1.0 / (double)this.acv;
						double stepY = (double)(this.ue - this.ty[1].Y) * 1.0 / (double)this.acv;
						int[] startX = new int[this.acv - 1];
						int[] endX = new int[this.acv - 1];
						int[] startY = new int[this.acv - 1];
						int[] endY = new int[this.acv - 1];
						points = new Point[2];
						for (int i = 1; i < this.acv; i++)
						{
							startX[i - 1] = Convert.ToInt32((double)this.ty[0].X + stepX * (double)i);
							startY[i - 1] = Convert.ToInt32((double)this.ty[0].Y + stepY * (double)i);
							endX[i - 1] = Convert.ToInt32((double)this.ty[1].X + stepX * (double)i);
							endY[i - 1] = Convert.ToInt32((double)this.ty[1].Y + stepY * (double)i);
							points[0] = new Point(this.ts.bw(startX[i - 1]), this.ts.bx(startY[i - 1]));
							points[1] = new Point(this.ts.bw(endX[i - 1]), this.ts.bx(endY[i - 1]));
							g.DrawLine(pen, new Point(points[0].X, points[0].Y), new Point(points[1].X, points[1].Y));
						}
					}
					// Dividers split the base line into acw parts and run parallel to the side
					// from ty[0] to farCorner; acw 3 gives two, at one third and two thirds.
					if (this.acw > 1)
					{
						double columnStepX = (double)(this.ty[1].X - this.ty[0].X) * 1.0 / (double)this.acw;
						double columnStepY = (double)(this.ty[1].Y - this.ty[0].Y) * 1.0 / (double)this.acw;
						int[] topX = new int[this.acw - 1];
						int[] topY = new int[this.acw - 1];
						int[] bottomX = new int[this.acw - 1];
						int[] bottomY = new int[this.acw - 1];
						Point[] column = new Point[2];
						for (int i = 1; i < this.acw; i++)
						{
							topX[i - 1] = Convert.ToInt32((double)this.ty[0].X + columnStepX * (double)i);
							topY[i - 1] = Convert.ToInt32((double)this.ty[0].Y + columnStepY * (double)i);
							bottomX[i - 1] = Convert.ToInt32((double)farCorner.X + columnStepX * (double)i);
							bottomY[i - 1] = Convert.ToInt32((double)farCorner.Y + columnStepY * (double)i);
							column[0] = new Point(this.ts.bw(topX[i - 1]), this.ts.bx(topY[i - 1]));
							column[1] = new Point(this.ts.bw(bottomX[i - 1]), this.ts.bx(bottomY[i - 1]));
							g.DrawLine(pen, new Point(column[0].X, column[0].Y), new Point(column[1].X, column[1].Y));
						}
					}
				}
				else
				{
					// Without columns obj's arrow caps apply. The base width is twice tan(30
					// degrees) times the size, so size 10 gives about 11.55 by 10.
					// AdjustableArrowCap sizes scale with pen width, so they are divided by
					// PenWidth above 1, while a filled cap on a pen under 2 wide is halved and
					// multiplied by scale instead.
					if (obj.StartArrowCap)
					{
						float capWidth = (float)((double)obj.StartArrowCapSize * Math.Tan(0.5235987755982988) * 2.0);
						float capHeight = (float)obj.StartArrowCapSize;
						if (obj.StartArrowCapFilled && pen.Width < 2f)
						{
							capWidth = capWidth / 2f * scale;
							capHeight = capHeight / 2f * scale;
						}
						else if (obj.PenWidth > 1)
						{
							capWidth /= (float)obj.PenWidth;
							capHeight /= (float)obj.PenWidth;
						}
						pen.CustomStartCap = new AdjustableArrowCap(capWidth, capHeight, obj.StartArrowCapFilled);
					}
					if (obj.EndArrowCap)
					{
						float capWidth = (float)((double)obj.EndArrowCapSize * Math.Tan(0.5235987755982988) * 2.0);
						float capHeight = (float)obj.EndArrowCapSize;
						if (obj.EndArrowCapFilled && pen.Width < 2f)
						{
							capWidth = capWidth / 2f * scale;
							capHeight = capHeight / 2f * scale;
						}
						else if (obj.PenWidth > 1)
						{
							capWidth /= (float)obj.PenWidth;
							capHeight /= (float)obj.PenWidth;
						}
						pen.CustomEndCap = new AdjustableArrowCap(capWidth, capHeight, obj.EndArrowCapFilled);
					}
					double angle = 1.5707963267948966;
					double slope = 0.0;
					if (this.ty[0].X != this.ty[1].X)
					{
						slope = (double)(this.ty[1].Y - this.ty[0].Y) * 1.0 / (double)(this.ty[1].X - this.ty[0].X);
						angle = Math.Atan(Math.Abs(slope));
					}
					this.ComputeLineSpacing(this.ty, new Point(this.uc, this.ue), slope, angle);
					// The perpendicular branch draws acv lines spaced ada apart, starting one step
					// from the base line, which this method does not draw.
					if (this.acx || this.tp.constrainDrag)
					{
						float stepX = this.ada;
						float stepY = 0f;
						if (this.ty[0].X != this.ty[1].X)
						{
							angle = Math.Atan(slope);
							stepX = Math.Abs((float)(Math.Sin(angle) * (double)this.ada));
							stepY = Math.Abs((float)(Math.Cos(angle) * (double)this.ada));
						}
						if (this.adb)
						{
							stepX *= -1f;
							stepY *= -1f;
						}
						if (slope < 0.0)
						{
							stepX *= -1f;
						}
						Point[] points = new Point[2];
						for (int i = 1; i <= this.acv; i++)
						{
							points[0] = new Point(this.ts.bw(Convert.ToInt32((float)this.ty[0].X + stepX * (float)i)), this.ts.bx(Convert.ToInt32((float)this.ty[0].Y - stepY * (float)i)));
							points[1] = new Point(this.ts.bw(Convert.ToInt32((float)this.ty[1].X + stepX * (float)i)), this.ts.bx(Convert.ToInt32((float)this.ty[1].Y - stepY * (float)i)));
							g.DrawLine(pen, new Point(points[0].X, points[0].Y), new Point(points[1].X, points[1].Y));
						}
					}
					else
					{
						// Here the acv lines split the offset from ty[1] to the drag point evenly,
						// so the last line ends exactly at (uc, ue).
						double stepX = (double)(this.uc - this.ty[1].X) * 1.0 / (double)this.acv;
						double stepY = (double)(this.ue - this.ty[1].Y) * 1.0 / (double)this.acv;
						int[] startX = new int[this.acv];
						int[] endX = new int[this.acv];
						int[] startY = new int[this.acv];
						int[] endY = new int[this.acv];
						Point[] points = new Point[2];
						for (int i = 1; i <= this.acv; i++)
						{
							startX[i - 1] = Convert.ToInt32((double)this.ty[0].X + stepX * (double)i);
							startY[i - 1] = Convert.ToInt32((double)this.ty[0].Y + stepY * (double)i);
							endX[i - 1] = Convert.ToInt32((double)this.ty[1].X + stepX * (double)i);
							endY[i - 1] = Convert.ToInt32((double)this.ty[1].Y + stepY * (double)i);
							points[0] = new Point(this.ts.bw(startX[i - 1]), this.ts.bx(startY[i - 1]));
							points[1] = new Point(this.ts.bw(endX[i - 1]), this.ts.bx(endY[i - 1]));
							g.DrawLine(pen, new Point(points[0].X, points[0].Y), new Point(points[1].X, points[1].Y));
						}
					}
				}
				pen.Dispose();
			}
		}

		/// <summary>
		/// Turns the previewed multi-lines into real objects. Each AddLineObject(null, kind) call takes the
		/// points now in ty, which is why ty is cleared and refilled before every call. The new
		/// 1-based object indices are stored as one group in adg.
		/// </summary>
		private void AddMultiLines(Graphics g, EDIT_OBJECT obj)
		{
			// One undo state is pushed before all of the objects below are added, not one per
			// object.
			this.PushUndoState();
			// Indices are 1-based and are predicted from the current tx count. This assumes each
			// AddLineObject call adds exactly one object.
			int nextIndex = this.tx.Count + 1;
			List<int> group = new List<int>();
			if (this.ty != null && this.ty.Count != 0)
			{
				// With acv below 1 nothing is added and no group is stored; as on every exit, acy
				// and acz are cleared.
				if (this.acv < 1)
				{
					this.acy = false;
					this.acz = false;
				}
				else
				{
					if (this.acw > 0)
					{
						List<Point> corners = new List<Point>();
						if (this.acx || this.tp.constrainDrag)
						{
							double angle = 1.5707963267948966;
							double slope = 0.0;
							if (this.ty[0].X != this.ty[1].X)
							{
								slope = (double)(this.ty[1].Y - this.ty[0].Y) * 1.0 / (double)(this.ty[1].X - this.ty[0].X);
								angle = Math.Atan(Math.Abs(slope));
							}
							this.ComputeLineSpacing(this.ty, new Point(this.uc, this.ue), slope, angle);
							float stepX = this.ada;
							float stepY = 0f;
							if (this.ty[0].X != this.ty[1].X)
							{
								angle = Math.Atan(slope);
								stepX = Math.Abs((float)(Math.Sin(angle) * (double)this.ada));
								stepY = Math.Abs((float)(Math.Cos(angle) * (double)this.ada));
							}
							if (this.adb)
							{
								stepX *= -1f;
								stepY *= -1f;
							}
							if (slope < 0.0)
							{
								stepX *= -1f;
							}
							// ty is extended in place to the four frame corners, matching the
							// preview, and copied into corners because ty is overwritten for each
							// later object.
							this.ty.Add(new Point(Convert.ToInt32((float)this.ty[1].X + stepX * (float)this.acv), Convert.ToInt32((float)this.ty[1].Y - stepY * (float)this.acv)));
							this.ty.Add(new Point(Convert.ToInt32((float)this.ty[0].X + stepX * (float)this.acv), Convert.ToInt32((float)this.ty[0].Y - stepY * (float)this.acv)));
							for (int i = 0; i < this.ty.Count; i++)
							{
								corners.Add(this.ty[i]);
							}
							// The frame polygon comes first in the group, then acv lines, then any
							// dividers: 1 + acv + (acw - 1 when acw > 1) objects, so acv 3 and acw
							// 2 store five indices.
							this.AddLineObject((Point[])null, KindOfEdit.Polygon);
							group.Add(nextIndex);
							nextIndex++;
							for (int i = 1; i <= this.acv; i++)
							{
								this.ty.Clear();
								this.ty.TrimExcess();
								this.ty.Add(new Point(Convert.ToInt32((float)corners[0].X + stepX * (float)i), Convert.ToInt32((float)corners[0].Y - stepY * (float)i)));
								this.ty.Add(new Point(Convert.ToInt32((float)corners[1].X + stepX * (float)i), Convert.ToInt32((float)corners[1].Y - stepY * (float)i)));
								this.AddLineObject((Point[])null, KindOfEdit.Line);
								group.Add(nextIndex);
								nextIndex++;
							}
						}
						else
						{
							int dx = this.ty[1].X - this.ty[0].X;
							int dy = this.ty[1].Y - this.ty[0].Y;
							// The parallelogram frame gets the drag point and its counterpart as
							// corners 2 and 3, followed by only acv - 1 interior lines, matching
							// the preview.
							this.ty.Add(new Point(this.uc, this.ue));
							this.ty.Add(new Point(this.uc - dx, this.ue - dy));
							for (int i = 0; i < this.ty.Count; i++)
							{
								corners.Add(this.ty[i]);
							}
							this.AddLineObject((Point[])null, KindOfEdit.Polygon);
							group.Add(nextIndex);
							nextIndex++;
							double stepX = (double)(corners[2].X - corners[1].X) * 1.0 / (double)this.acv;
							double stepY = (double)(corners[2].Y - corners[1].Y) * 1.0 / (double)this.acv;
							int[] startX = new int[this.acv - 1];
							int[] endX = new int[this.acv - 1];
							int[] startY = new int[this.acv - 1];
							int[] endY = new int[this.acv - 1];
							for (int i = 1; i < this.acv; i++)
							{
								this.ty.Clear();
								this.ty.TrimExcess();
								startX[i - 1] = Convert.ToInt32((double)corners[0].X + stepX * (double)i);
								startY[i - 1] = Convert.ToInt32((double)corners[0].Y + stepY * (double)i);
								endX[i - 1] = Convert.ToInt32((double)corners[1].X + stepX * (double)i);
								endY[i - 1] = Convert.ToInt32((double)corners[1].Y + stepY * (double)i);
								this.ty.Add(new Point(startX[i - 1], startY[i - 1]));
								this.ty.Add(new Point(endX[i - 1], endY[i - 1]));
								this.AddLineObject((Point[])null, KindOfEdit.Line);
								group.Add(nextIndex);
								nextIndex++;
							}
						}
						// Dividers run from the base line to the side from corners[0] to
						// corners[3]; acw 3 adds two.
						if (this.acw > 1)
						{
							double columnStepX = (double)(corners[1].X - corners[0].X) * 1.0 / (double)this.acw;
							double columnStepY = (double)(corners[1].Y - corners[0].Y) * 1.0 / (double)this.acw;
							int[] topX = new int[this.acw - 1];
							int[] topY = new int[this.acw - 1];
							int[] bottomX = new int[this.acw - 1];
							int[] bottomY = new int[this.acw - 1];
							for (int i = 1; i < this.acw; i++)
							{
								this.ty.Clear();
								this.ty.TrimExcess();
								topX[i - 1] = Convert.ToInt32((double)corners[0].X + columnStepX * (double)i);
								topY[i - 1] = Convert.ToInt32((double)corners[0].Y + columnStepY * (double)i);
								bottomX[i - 1] = Convert.ToInt32((double)corners[3].X + columnStepX * (double)i);
								bottomY[i - 1] = Convert.ToInt32((double)corners[3].Y + columnStepY * (double)i);
								this.ty.Add(new Point(topX[i - 1], topY[i - 1]));
								this.ty.Add(new Point(bottomX[i - 1], bottomY[i - 1]));
								this.AddLineObject((Point[])null, KindOfEdit.Line);
								group.Add(nextIndex);
								nextIndex++;
							}
						}
					}
					else
					{
						// Without columns no frame is made: the base line still in ty is added as
						// the first Line, followed by acv offset lines.
						List<Point> basePoints = new List<Point>();
						if (this.acx || this.tp.constrainDrag)
						{
							double angle = 1.5707963267948966;
							double slope = 0.0;
							if (this.ty[0].X != this.ty[1].X)
							{
								slope = (double)(this.ty[1].Y - this.ty[0].Y) * 1.0 / (double)(this.ty[1].X - this.ty[0].X);
								angle = Math.Atan(Math.Abs(slope));
							}
							this.ComputeLineSpacing(this.ty, new Point(this.uc, this.ue), slope, angle);
							float stepX = this.ada;
							float stepY = 0f;
							if (this.ty[0].X != this.ty[1].X)
							{
								angle = Math.Atan(slope);
								stepX = Math.Abs((float)(Math.Sin(angle) * (double)this.ada));
								stepY = Math.Abs((float)(Math.Cos(angle) * (double)this.ada));
							}
							if (this.adb)
							{
								stepX *= -1f;
								stepY *= -1f;
							}
							if (slope < 0.0)
							{
								stepX *= -1f;
							}
							for (int i = 0; i < this.ty.Count; i++)
							{
								basePoints.Add(this.ty[i]);
							}
							this.AddLineObject((Point[])null, KindOfEdit.Line);
							group.Add(nextIndex);
							nextIndex++;
							for (int i = 1; i <= this.acv; i++)
							{
								this.ty.Clear();
								this.ty.TrimExcess();
								this.ty.Add(new Point(Convert.ToInt32((float)basePoints[0].X + stepX * (float)i), Convert.ToInt32((float)basePoints[0].Y - stepY * (float)i)));
								this.ty.Add(new Point(Convert.ToInt32((float)basePoints[1].X + stepX * (float)i), Convert.ToInt32((float)basePoints[1].Y - stepY * (float)i)));
								this.AddLineObject((Point[])null, KindOfEdit.Line);
								group.Add(nextIndex);
								nextIndex++;
							}
						}
						else
						{
							int dx = this.ty[1].X - this.ty[0].X;
							int dy = this.ty[1].Y - this.ty[0].Y;
							for (int i = 0; i < this.ty.Count; i++)
							{
								basePoints.Add(this.ty[i]);
							}
							// The drag corners go into basePoints, not ty, so the first
							// AddLineObject sees only the two base points; the last of the acv
							// lines then ends at the drag point.
							basePoints.Add(new Point(this.uc, this.ue));
							basePoints.Add(new Point(this.uc - dx, this.ue - dy));
							this.AddLineObject((Point[])null, KindOfEdit.Line);
							group.Add(nextIndex);
							nextIndex++;
							double stepX = (double)(basePoints[2].X - basePoints[1].X) * 1.0 / (double)this.acv;
							double stepY = (double)(basePoints[2].Y - basePoints[1].Y) * 1.0 / (double)this.acv;
							int[] startX = new int[this.acv];
							int[] endX = new int[this.acv];
							int[] startY = new int[this.acv];
							int[] endY = new int[this.acv];
							for (int i = 1; i <= this.acv; i++)
							{
								this.ty.Clear();
								this.ty.TrimExcess();
								startX[i - 1] = Convert.ToInt32((double)basePoints[0].X + stepX * (double)i);
								startY[i - 1] = Convert.ToInt32((double)basePoints[0].Y + stepY * (double)i);
								endX[i - 1] = Convert.ToInt32((double)basePoints[1].X + stepX * (double)i);
								endY[i - 1] = Convert.ToInt32((double)basePoints[1].Y + stepY * (double)i);
								this.ty.Add(new Point(startX[i - 1], startY[i - 1]));
								this.ty.Add(new Point(endX[i - 1], endY[i - 1]));
								this.AddLineObject((Point[])null, KindOfEdit.Line);
								group.Add(nextIndex);
								nextIndex++;
							}
						}
					}
					// The group's 1-based position in adg is the number that FindMultiLinesAt
					// returns and SelectMultiLines accepts.
					this.adg.Add(group);
					this.acy = false;
					this.acz = false;
				}
			}
			else
			{
				this.acy = false;
				this.acz = false;
			}
		}

		/// <summary>
		/// Sets adb and ada; callers use ada as the step between lines. adb is set when dragPoint
		/// has the larger Y, or for a vertical base when it is not right of it. ada is the distance
		/// from the base line to dragPoint divided by acv. When acv is below 1 both keep their
		/// previous values.
		/// </summary>
		private void ComputeLineSpacing(List<Point> baseLine, Point dragPoint, double slope, double angle)
		{
			if (this.acv >= 1)
			{
				// intercept is the base line's Y at X = 0, rounded; for a vertical base the tests
				// below do not use it.
				int intercept = Convert.ToInt32((double)baseLine[0].Y - slope * (double)baseLine[0].X);
				if (slope == 0.0)
				{
					if (baseLine[0].X == baseLine[1].X)
					{
						if (dragPoint.X > baseLine[0].X)
						{
							this.adb = false;
						}
						else
						{
							this.adb = true;
						}
					}
					else if (dragPoint.Y > baseLine[0].Y)
					{
						this.adb = true;
					}
					else
					{
						this.adb = false;
					}
				}
				else if ((double)dragPoint.Y > (double)dragPoint.X * slope + (double)intercept)
				{
					this.adb = true;
				}
				else
				{
					this.adb = false;
				}
				if (baseLine[0].X == baseLine[1].X)
				{
					this.ada = (float)((double)Math.Abs(dragPoint.X - baseLine[0].X) / (double)this.acv * 1.0);
				}
				else if (baseLine[0].Y == baseLine[1].Y)
				{
					this.ada = (float)((double)Math.Abs(dragPoint.Y - baseLine[0].Y) / (double)this.acv * 1.0);
				}
				else
				{
					// The vertical gap between dragPoint and the line times the cosine of the
					// line's angle is the perpendicular distance. Example: slope 1 through (0,0)
					// and drag (0,10) give gap 10, about 7.07 after the cosine, and acv 2 makes
					// ada about 3.54.
					int distance = Math.Abs(Convert.ToInt32((double)dragPoint.Y - slope * (double)dragPoint.X) - intercept);
					this.ada = (float)((double)distance * Math.Abs(Math.Cos(angle)) / (double)this.acv);
				}
			}
		}

		/// <summary>
		/// Like MultiLinesEnabled, changing this setting clears adl and adm before storing adk.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool RadialLinesEnabled
		{
			get
			{
				return this.adk;
			}
			set
			{
				this.adl = false;
				this.adm = false;
				this.adk = value;
			}
		}
	}
}
