/*
 * Recomputes the selected object's geometry from the cursor position x, y, with the case chosen by
 * ux. ResizeShape sets ub, uc, ud or ue through ts.bu and ts.bv, keeps each a minimum distance
 * from its partner, and rebuilds ty from the points of tx[xp - 1] scaled inside backScreenRect.
 * ResizeAnnotation moves the same four values for text, or, with resizeTextOnCenter and no word
 * wrap, refits the font through FitFontSizeToLength. Both store these values in fields, so each
 * call starts from what the previous call left. ResizeAnnotation puts back the values it read on
 * entry when yo or yr is set and GetRotatedBounds overflows.
 */
using System;
using System.Drawing;

namespace Gartavan.ImageKit.Win
{
	public partial class CEdit : IDisposable
	{
		/// <summary>
		/// Fills ty with one point for each entry of tx[xp - 1].DrawPoints. For codes 21 to 44, the
		/// chosen values among ub, uc, ud and ue follow the cursor and are held at least minWidth
		/// or minHeight from their partner. The other points are then mapped in proportion within
		/// backScreenRect. The fields keep the new values, so the next call clamps against them.
		/// </summary>
		private void ResizeShape(int x, int y)
		{
			var pointX = 0;
			var pointY = 0;
			var limit = 0;
			var limitX = 0;
			var limitY = 0;
			// minWidth and minHeight are the smallest gap kept between ub and uc and between ud
			// and ue. They stay 1 unless the object is a line, where the angle ve sets them below.
			var minWidth = 1;
			var minHeight = 1;

			var handle = ux;

			int i;

			// Only read here: every new position goes into ty, and drawPoints itself is left as it
			// is.
			var drawPoints = tx[xp - 1].DrawPoints;

			float istx = 0;
			float isty = 0;

			// The half pen width is added only when both tp.fZoomRatioX and tp.fZoomRatioY are positive; otherwise
			// the cursor is used unshifted. Example: PenWidth 4 and tp.fZoomRatioX 1.5 give istx = 3.
			if (tp.fZoomRatioX > 0 && tp.fZoomRatioY > 0)
			{
				istx = (float)(selectedObject.PenWidth / 2.0 * tp.fZoomRatioX);
				isty = (float)(selectedObject.PenWidth / 2.0 * tp.fZoomRatioY);
			}

			// Cleared first, so ty holds only this call's points. For codes 45 to 48, or any code
			// the switch does not list, it stays empty.
			ty.Clear();

			if (selectedObject.Kind == KindOfEdit.Line)
			{
				// For a line the gap is the pen width, and each axis keeps it only at some angles.
				// Examples: ve 0 keeps minWidth and zeroes minHeight, ve 90 zeroes minWidth and
				// keeps minHeight, and ve 45 zeroes both.
				minWidth = selectedObject.PenWidth;
				minHeight = selectedObject.PenWidth;

				// minWidth survives only within 3 degrees of a multiple of 180. Example: for ve
				// 179, 179 % 180 is 179, but |(179 - 180) % 180| is 1, so the test fails and
				// minWidth stays.
				if ((System.Math.Abs(ve) % 180 >= 3) && (System.Math.Abs((System.Math.Abs(ve) - 180) % 180) >= 3))
				{
					minWidth = 0;
				}

				// minHeight survives only when ve is less than 3 degrees from an odd multiple of
				// 90, such as 88 to 92 or 270. Example: ve 93 gives |(93 - 90) % 90| = 3, which
				// already zeroes it, and ve 182 is zeroed by the second test.
				if ((System.Math.Abs((System.Math.Abs(ve) - 90) % 90) >= 3) || (System.Math.Abs((System.Math.Abs(ve)) - 180) % 180 <= 3))
				{
					minHeight = 0;
				}
			}

			// The value of ux chooses what changes: 21 and 22 change ub or uc alone, 31 and 32
			// change ud or ue alone, 41 to 44 change one of each pair, and 49 moves a single
			// point.
			switch (handle)
			{
				case 21:
					// The cursor is taken with the pen offset on both sides, x + istx for ub and x
					// - istx for limit. Example with uc 100 and minWidth 4: if ts.bu gives 98 and
					// 92, ub is held at 96. If it gives 115 and 109, limit passes 104 and ub
					// becomes 109.
					ub = Convert.ToInt32((ts.bu(x + istx)));
					limit = Convert.ToInt32((ts.bu(x - istx)));
					if (ub >= uc - minWidth && limit <= uc + minWidth)
					{
						ub = uc - minWidth;
					}
					else if (limit > uc + minWidth)
					{
						ub = limit;
					}
					// A zero-width backScreenRect would make the scaling divide by zero, so only
					// point 0 takes ub and the others keep their X.
					for (i = 0; i < drawPoints.Length; i++)
					{
						if (backScreenRect.Width == 0)
						{
							if (i == 0)
							{
								pointX = ub;
							}
							else
							{
								pointX = drawPoints[i].X;
							}
						}
						else
						{
							// Points are scaled about backScreenRect.Right, which stays fixed. Example: Right
							// 100, Width 50, point X 75 and ub 20 give 100 - 25/50*80 = 60.
							pointX = Convert.ToInt32(backScreenRect.Right - (backScreenRect.Right - drawPoints[i].X) / (backScreenRect.Width * 1.0) * (backScreenRect.Right - ub));
						}

						// For a line with tp.constrainDrag set, every point gets the mean Y of the first two
						// points, which keeps it level; this needs at least two points.
						if ((selectedObject.Kind == KindOfEdit.Line) && tp.constrainDrag)
						{
							ty.Add(new System.Drawing.Point(pointX, Convert.ToInt32((drawPoints[0].Y + drawPoints[1].Y) / 2.0)));
						}
						else
						{
							ty.Add(new System.Drawing.Point(pointX, drawPoints[i].Y));
						}
					}
					break;
				case 22:
					// Mirror of code 21. uc uses x - istx and limit uses x + istx. uc is kept at
					// ub + minWidth or above until limit falls below ub - minWidth, and then uc
					// takes limit.
					uc = Convert.ToInt32((ts.bu(x - istx)));
					limit = Convert.ToInt32((ts.bu(x + istx)));
					if (uc <= ub + minWidth && limit >= ub - minWidth)
					{
						uc = ub + minWidth;
					}
					else if (limit < ub - minWidth)
					{
						uc = limit;
					}
					for (i = 0; i < drawPoints.Length; i++)
					{
						if (backScreenRect.Width == 0)
						{
							if (i == 0)
							{
								pointX = uc;
							}
							else
							{
								pointX = drawPoints[i].X;
							}
						}
						else
						{
							// Scaled about backScreenRect.Left. Example: Left 0, Width 50, X 25 and uc 80 give
							// 40.
							pointX = Convert.ToInt32((drawPoints[i].X - backScreenRect.Left) / (backScreenRect.Width * 1.0) * (uc - backScreenRect.Left) + backScreenRect.Left);
						}
						if ((selectedObject.Kind == KindOfEdit.Line) && tp.constrainDrag)
						{
							ty.Add(new System.Drawing.Point(pointX, Convert.ToInt32((drawPoints[0].Y + drawPoints[1].Y) / 2.0)));
						}
						else
						{
							ty.Add(new System.Drawing.Point(pointX, drawPoints[i].Y));
						}
					}
					break;
				case 31:
					// Vertical form of code 21, using ts.bv, ud, ue and minHeight. ud is held at
					// ue - minHeight until limit, taken from y - isty, passes ue + minHeight.
					ud = Convert.ToInt32((ts.bv(y + isty)));
					limit = Convert.ToInt32((ts.bv(y - isty)));
					if (ud >= ue - minHeight && limit <= ue + minHeight)
					{
						ud = ue - minHeight;
					}
					else if (limit > ue + minHeight)
					{
						ud = limit;
					}
					for (i = 0; i < drawPoints.Length; i++)
					{
						if (backScreenRect.Height == 0)
						{
							if (i == 0)
							{
								pointY = ud;
							}
							else
							{
								pointY = drawPoints[i].Y;
							}
						}
						else
						{
							// Scaled about backScreenRect.Bottom, which stays fixed. Example:
							// Bottom 100, Height 50, point Y 75 and ud 20 give 100 - 25/50*80 =
							// 60.
							pointY = Convert.ToInt32(backScreenRect.Bottom - (backScreenRect.Bottom - drawPoints[i].Y) / (backScreenRect.Height * 1.0) * (backScreenRect.Bottom - ud));
						}

						// A tp.constrainDrag line keeps every X at the mean of the first two points, so it
						// stays vertical.
						if ((selectedObject.Kind == KindOfEdit.Line) && tp.constrainDrag)
						{
							ty.Add(new System.Drawing.Point(Convert.ToInt32((drawPoints[0].X + drawPoints[1].X) / 2.0), pointY));
						}
						else
						{
							ty.Add(new System.Drawing.Point(drawPoints[i].X, pointY));
						}
					}
					break;
				case 32:
					// ue is kept at ud + minHeight or more until limit, taken from y + isty, falls
					// below ud - minHeight, and then ue takes limit.
					ue = Convert.ToInt32((ts.bv(y - isty)));
					limit = Convert.ToInt32((ts.bv(y + isty)));
					if (ue <= ud + minHeight && limit >= ud - minHeight)
					{
						ue = ud + minHeight;
					}
					else if (limit < ud - minHeight)
					{
						ue = limit;
					}
					for (i = 0; i < drawPoints.Length; i++)
					{
						if (backScreenRect.Height == 0)
						{
							if (i == 0)
							{
								pointY = ue;
							}
							else
							{
								pointY = drawPoints[i].Y;
							}
						}
						else
						{
							// Scaled about backScreenRect.Top. Example: Top 0, Height 50, Y 25 and
							// ue 80 give 40.
							pointY = Convert.ToInt32((drawPoints[i].Y - backScreenRect.Top) / (backScreenRect.Height * 1.0) * (ue - backScreenRect.Top) + backScreenRect.Top);
						}
						if ((selectedObject.Kind == KindOfEdit.Line) && tp.constrainDrag)
						{
							ty.Add(new System.Drawing.Point(Convert.ToInt32((drawPoints[0].X + drawPoints[1].X) / 2.0), pointY));
						}
						else
						{
							ty.Add(new System.Drawing.Point(drawPoints[i].X, pointY));
						}
					}
					break;
				case 41:
					// Codes 41 to 44 apply an X rule from code 21 or 22 and a Y rule from code 31
					// or 32, each on its own. Code 41 moves ub and ud.
					ub = Convert.ToInt32((ts.bu(x + istx)));
					ud = Convert.ToInt32((ts.bv(y + isty)));
					limitX = Convert.ToInt32((ts.bu(x - istx)));
					if (ub >= uc - minWidth && limitX <= uc + minWidth)
					{
						ub = uc - minWidth;
					}
					else if (limitX > uc + minWidth)
					{
						ub = limitX;
					}
					limitY = Convert.ToInt32((ts.bv(y - isty)));
					if (ud >= ue - minHeight && limitY <= ue + minHeight)
					{
						ud = ue - minHeight;
					}
					else if (limitY > ue + minHeight)
					{
						ud = limitY;
					}
					for (i = 0; i < drawPoints.Length; i++)
					{
						if (backScreenRect.Width == 0)
						{
							// With zero width, the line point with the smaller Y takes ub: point 0
							// if its Y is less than point 1's, point 1 if greater, and neither if
							// they are equal. Any other kind moves point 0. For a line this reads
							// drawPoints[1].
							if (((selectedObject.Kind == KindOfEdit.Line) && (((drawPoints[0].Y < drawPoints[1].Y) && (i == 0)) || ((drawPoints[0].Y > drawPoints[1].Y) && (i == 1)))) || ((selectedObject.Kind != KindOfEdit.Line) && i == 0))
							{
								pointX = ub;
							}
							else
							{
								pointX = drawPoints[i].X;
							}
						}
						else
						{
							// Same scaling about backScreenRect.Right as code 21.
							pointX = Convert.ToInt32(backScreenRect.Right - (backScreenRect.Right - drawPoints[i].X) / (backScreenRect.Width * 1.0) * (backScreenRect.Right - ub));
						}

						if (backScreenRect.Height == 0)
						{
							// The zero-height case chooses by X instead: the line point with the
							// smaller X takes ud.
							if (((selectedObject.Kind == KindOfEdit.Line) && (((drawPoints[0].X < drawPoints[1].X) && (i == 0)) || ((drawPoints[0].X > drawPoints[1].X) && (i == 1)))) || ((selectedObject.Kind != KindOfEdit.Line) && i == 0))
							{
								pointY = ud;
							}
							else
							{
								pointY = drawPoints[i].Y;
							}
						}
						else
						{
							pointY = Convert.ToInt32(backScreenRect.Bottom - (backScreenRect.Bottom - drawPoints[i].Y) / (backScreenRect.Height * 1.0) * (backScreenRect.Bottom - ud));
						}
						ty.Add(new System.Drawing.Point(pointX, pointY));
					}
					break;
				case 42:
					// ub follows the code 21 rule and ue the code 32 rule.
					ub = Convert.ToInt32((ts.bu(x + istx)));
					ue = Convert.ToInt32((ts.bv(y - isty)));
					limitX = Convert.ToInt32((ts.bu(x - istx)));
					if (ub >= uc - minWidth && limitX <= uc + minWidth)
					{
						ub = uc - minWidth;
					}
					else if (limitX > uc + minWidth)
					{
						ub = limitX;
					}
					limitY = Convert.ToInt32((ts.bv(y + isty)));
					if (ue <= ud + minHeight && limitY >= ud - minHeight)
					{
						ue = ud + minHeight;
					}
					else if (limitY < ud - minHeight)
					{
						ue = limitY;
					}
					for (i = 0; i < drawPoints.Length; i++)
					{
						if (backScreenRect.Width == 0)
						{
							// With zero width, the line point with the larger Y takes ub here, the
							// reverse of code 41.
							if (((selectedObject.Kind == KindOfEdit.Line) && (((drawPoints[0].Y > drawPoints[1].Y) && (i == 0)) || ((drawPoints[0].Y < drawPoints[1].Y) && (i == 1)))) || ((selectedObject.Kind != KindOfEdit.Line) && i == 0))
							{
								pointX = ub;
							}
							else
							{
								pointX = drawPoints[i].X;
							}
						}
						else
						{
							pointX = Convert.ToInt32(backScreenRect.Right - (backScreenRect.Right - drawPoints[i].X) / (backScreenRect.Width * 1.0) * (backScreenRect.Right - ub));
						}

						if (backScreenRect.Height == 0)
						{
							// With zero height, the line point with the smaller X takes ue, as in
							// code 41.
							if (((selectedObject.Kind == KindOfEdit.Line) && (((drawPoints[0].X < drawPoints[1].X) && (i == 0)) || ((drawPoints[0].X > drawPoints[1].X) && (i == 1)))) || ((selectedObject.Kind != KindOfEdit.Line) && i == 0))
							{
								pointY = ue;
							}
							else
							{
								pointY = drawPoints[i].Y;
							}
						}
						else
						{
							pointY = Convert.ToInt32((drawPoints[i].Y - backScreenRect.Top) / (backScreenRect.Height * 1.0) * (ue - backScreenRect.Top) + backScreenRect.Top);
						}

						ty.Add(new System.Drawing.Point(pointX, pointY));
					}
					break;
				case 43:
					// uc follows the code 22 rule and ud the code 31 rule.
					uc = Convert.ToInt32((ts.bu(x - istx)));
					ud = Convert.ToInt32((ts.bv(y + isty)));
					limitX = Convert.ToInt32((ts.bu(x + istx)));
					if (uc <= ub + minWidth && limitX >= ub - minWidth)
					{
						uc = ub + minWidth;
					}
					else if (limitX < ub - minWidth)
					{
						uc = limitX;
					}
					limitY = Convert.ToInt32((ts.bv(y - isty)));
					if (ud >= ue - minHeight && limitY <= ue + minHeight)
					{
						ud = ue - minHeight;
					}
					else if (limitY > ue + minHeight)
					{
						ud = limitY;
					}
					for (i = 0; i < drawPoints.Length; i++)
					{
						if (backScreenRect.Width == 0)
						{
							// With zero width, the line point with the smaller Y takes uc.
							if (((selectedObject.Kind == KindOfEdit.Line) && (((drawPoints[0].Y < drawPoints[1].Y) && (i == 0)) || ((drawPoints[0].Y > drawPoints[1].Y) && (i == 1)))) || ((selectedObject.Kind != KindOfEdit.Line) && i == 0))
							{
								pointX = uc;
							}
							else
							{
								pointX = drawPoints[i].X;
							}
						}
						else
						{
							// Scaled about backScreenRect.Left, as in code 22.
							pointX = Convert.ToInt32((drawPoints[i].X - backScreenRect.Left) / (backScreenRect.Width * 1.0) * (uc - backScreenRect.Left) + backScreenRect.Left);
						}

						if (backScreenRect.Height == 0)
						{
							// With zero height, the line point with the larger X takes ud.
							if (((selectedObject.Kind == KindOfEdit.Line) && (((drawPoints[0].X > drawPoints[1].X) && (i == 0)) || ((drawPoints[0].X < drawPoints[1].X) && (i == 1)))) || ((selectedObject.Kind != KindOfEdit.Line) && i == 0))
							{
								pointY = ud;
							}
							else
							{
								pointY = drawPoints[i].Y;
							}
						}
						else
						{
							pointY = Convert.ToInt32(backScreenRect.Bottom - (backScreenRect.Bottom - drawPoints[i].Y) / (backScreenRect.Height * 1.0) * (backScreenRect.Bottom - ud));
						}

						ty.Add(new System.Drawing.Point(pointX, pointY));
					}
					break;
				case 44:
					// uc follows the code 22 rule and ue the code 32 rule.
					uc = Convert.ToInt32((ts.bu(x - istx)));
					ue = Convert.ToInt32((ts.bv(y - isty)));
					limitX = Convert.ToInt32((ts.bu(x + istx)));
					if (uc <= ub + minWidth && limitX >= ub - minWidth)
					{
						uc = ub + minWidth;
					}
					else if (limitX < ub - minWidth)
					{
						uc = limitX;
					}
					limitY = Convert.ToInt32((ts.bv(y + isty)));
					if (ue <= ud + minHeight && limitY >= ud - minHeight)
					{
						ue = ud + minHeight;
					}
					else if (limitY < ud - minHeight)
					{
						ue = limitY;
					}
					for (i = 0; i < drawPoints.Length; i++)
					{
						if (backScreenRect.Width == 0)
						{
							// With zero width, the line point with the larger Y takes uc.
							if (((selectedObject.Kind == KindOfEdit.Line) && (((drawPoints[0].Y > drawPoints[1].Y) && (i == 0)) || ((drawPoints[0].Y < drawPoints[1].Y) && (i == 1)))) || ((selectedObject.Kind != KindOfEdit.Line) && i == 0))
							{
								pointX = uc;
							}
							else
							{
								pointX = drawPoints[i].X;
							}
						}
						else
						{
							pointX = Convert.ToInt32((drawPoints[i].X - backScreenRect.Left) / (backScreenRect.Width * 1.0) * (uc - backScreenRect.Left) + backScreenRect.Left);
						}

						if (backScreenRect.Height == 0)
						{
							// With zero height, the line point with the larger X takes ue.
							if (((selectedObject.Kind == KindOfEdit.Line) && (((drawPoints[0].X > drawPoints[1].X) && (i == 0)) || ((drawPoints[0].X < drawPoints[1].X) && (i == 1)))) || ((selectedObject.Kind != KindOfEdit.Line) && i == 0))
							{
								pointY = ue;
							}
							else
							{
								pointY = drawPoints[i].Y;
							}
						}
						else
						{
							pointY = Convert.ToInt32((drawPoints[i].Y - backScreenRect.Top) / (backScreenRect.Height * 1.0) * (ue - backScreenRect.Top) + backScreenRect.Top);
						}
						ty.Add(new System.Drawing.Point(pointX, pointY));
					}
					break;
				// Codes 45 to 48 add no points, so ty stays empty after the Clear above.
				case 45:
					break;
				case 46:
					break;
				case 47:
					break;
				case 48:
					break;
				case 49:
					// Only the point at index vc moves to the cursor, with no pen offset and no
					// minimum gap. If vc matches no index, every point is copied unchanged.
					for (i = 0; i < drawPoints.Length; i++)
					{
						if (i == vc)
						{
							pointX = Convert.ToInt32((ts.bu((float)x)));
							pointY = Convert.ToInt32((ts.bv((float)y)));
						}
						else
						{
							pointX = drawPoints[i].X;
							pointY = drawPoints[i].Y;
						}
						ty.Add(new System.Drawing.Point(pointX, pointY));
					}
					break;
			}
		}

		/// <summary>
		/// Calculate Annotation relative coordinate and assign.
		/// </summary>
		/// <param name="x">X1</param>
		/// <param name="y">Y1</param>
		private void ResizeAnnotation(int x, int y)
		{
			// The four values are read before any case changes them, so the bounds check at the
			// end can restore them.
			var oldLeft = ub;
			var oldRight = uc;
			var oldTop = ud;
			var oldBottom = ue;

			// vh takes the font size on every call. At ve 0, vk and vl are both reset to vj; the
			// centre-mode cases use vk with Cos and vl with Sin.
			vh = selectedObject.FontSize;
			if (ve == 0)
			{
				vk = vl = vj;
			}

			float borderX = 0;
			float borderY = 0;
			var startPoint = tp.mouseDownPoint;
			double textLength = 0;

			// A border reserves the full pen width per axis when wrapping and half of it
			// otherwise. Example: PenWidth 4 gives 4 or 2.
			if (selectedObject.Border)
			{
				if (selectedObject.WordWrap)
				{
					borderX = selectedObject.PenWidth;
					borderY = selectedObject.PenWidth;
				}
				else
				{
					borderX = (float)(selectedObject.PenWidth * 0.5);
					borderY = (float)(selectedObject.PenWidth * 0.5);
				}
			}

			float effectX = 0;
			float effectY = 0;
			// With aeq set, the effect allowance starts at TextBorderWidth and adds shadow offset
			// plus blur on each axis whose offset is positive. Example: border 2, X offset 3 and
			// blur 1 give effectX 6, while a Y offset of -3 leaves effectY at 2.
			if (aeq)
			{
				if (selectedObject.TextBorderWidth > 0)
				{
					effectX = selectedObject.TextBorderWidth;
					effectY = selectedObject.TextBorderWidth;
				}
				if (selectedObject.TextShadowOffsetX > 0)
				{
					effectX += selectedObject.TextShadowOffsetX + selectedObject.TextShadowBlur;
				}
				if (selectedObject.TextShadowOffsetY > 0)
				{
					effectY += selectedObject.TextShadowOffsetY + selectedObject.TextShadowBlur;
				}
			}

			double marginX = 0;
			double marginY = 0;
			if (selectedObject.Border)
			{
				// A rotated box keeps only one border axis: borderY drops to 0 if |uc - ub| is at
				// least |ue - ud|, and otherwise borderX does. Every later use in the cases sees
				// the reduced value.
				if (ve != 0)
				{
					if (System.Math.Abs(uc - ub) >= System.Math.Abs(ue - ud))
					{
						borderY = 0;
					}
					else
					{
						borderX = 0;
					}
				}
				// Without a border both margins stay 0. Example: ub 120, m_CursorBounds.Left 100
				// and borderX 2 give marginX 18.
				marginX = ub - (m_CursorBounds.Left + borderX);
				marginY = ud - (m_CursorBounds.Top + borderY);
				// Without wrap and with resizeTextOnCenter, the margin is halved and made non-negative before it
				// is used as an offset.
				if (!selectedObject.WordWrap && resizeTextOnCenter)
				{
					marginX = (float)System.Math.Abs(marginX / 2.0);
					marginY = (float)System.Math.Abs(marginY / 2.0);
				}
			}

			double distance = 0;
			var lineHeight = 1;
			// Without word wrap, lineHeight stays 1 and wc keeps whatever value it already held.
			if (selectedObject.WordWrap)
			{
				var font = GetFont(selectedObject.FontName, selectedObject.FontSize, selectedObject.FontBold, selectedObject.FontItalic, selectedObject.FontStrikeout, selectedObject.FontUnderline, 1.0);
				using (var graphics = tp.CreateGraphics())
				{
					// wc is the width of the first character only, which sets the narrowest the
					// box may become. An empty Text is measured whole.
					if (selectedObject.Text.Length <= 1)
					{
						wc = graphics.MeasureString(selectedObject.Text, font).Width;
					}
					else
					{
						wc = graphics.MeasureString(selectedObject.Text.Remove(1), font).Width;
					}
				}
				// lineHeight, the font's Height, is the smallest box height the non-centre cases
				// allow, together with border and effects.
				lineHeight = font.Height;
			}

			double left = 0;
			double right = 0;
			double top = 0;
			double bottom = 0;
			double height = 0;
			var sideways = false;
			// Set when |ve % 360| lies strictly between 45 and 135 or between 225 and 315.
			// Example: ve -100 gives 100, so it is set, while ve 45 exactly is not.
			if (System.Math.Abs(ve % 360) > 45 && System.Math.Abs(ve % 360) < 135 || System.Math.Abs(ve % 360) > 225 && System.Math.Abs(ve % 360) < 315)
			{
				sideways = true;
			}

			// Each code has three modes. Centre resizing without wrap refits the font. A sideways
			// box turns the drag along one axis into growth along the other. Otherwise the chosen
			// values follow the cursor, with a minimum size.
			switch (ux)
			{
				case 21:
					if (!selectedObject.WordWrap && resizeTextOnCenter)
					{
						// Without wrap and with resizeTextOnCenter, the handle sets the text length, not the box.
						// The distance from workPointF1 to the cursor is floored at 1.2 and projected along
						// the baseline angle vk. Example: distance 50 at vk 60 gives length 100.
						distance = workPointF1.X - ts.bu(x + borderX) - marginX;
						if (distance < 1.2)
						{
							distance = 1.2;
						}
						textLength = distance / System.Math.Cos(vk * System.Math.PI / 180);
						FitFontSizeToLength(textLength);
					}
					else if (sideways)
					{
						top = backScreenRect.Top - (ts.bu((float)startPoint.X) - ts.bu((float)x)) / 2.0;
						bottom = backScreenRect.Bottom + (ts.bu((float)startPoint.X) - ts.bu((float)x)) / 2.0;
						// The change applies only if the height stays above one line plus border
						// and effects. Otherwise the box collapses to exactly that height, centred
						// on workPointF1.Y.
						if (top < bottom - (lineHeight + borderY + effectY))
						{
							if (ve % 90 == 0 && IsXInImage(left, 0.0) || ve % 90 != 0 && IsYInImage(top, marginY) && IsYInImage(bottom, marginY))
							{
								ud = Convert.ToInt32(top);
								ue = Convert.ToInt32(bottom);
								// ub shifts by half the drag in the same direction as top, and uc
								// keeps backScreenRect.Width after it.
								ub = backScreenRect.Left - Convert.ToInt32((ts.bu((float)startPoint.X) - ts.bu((float)x)) / 2.0);
								uc = ub + backScreenRect.Width;
							}
						}
						else
						{
							ud = Convert.ToInt32(workPointF1.Y - (lineHeight + borderY + effectY) / 2.0);
							ue = Convert.ToInt32(workPointF1.Y + (lineHeight + borderY + effectY) / 2.0);
						}
					}
					else
					{
						// ub follows the cursor plus border and margin and may come no closer to
						// uc than wc + borderX + effectX. Example: uc 200, wc 12, borderX 2 and
						// effectX 0 keep ub at or below 186.
						ub = Convert.ToInt32(ts.bu((float)x) + borderX + marginX);
						if (uc - ub <= wc + borderX + effectX)
						{
							ub = Convert.ToInt32(uc - (wc + borderX + effectX));
						}
					}
					break;
				case 22:
					if (!selectedObject.WordWrap && resizeTextOnCenter)
					{
						// Measured from workPointF1.X toward the cursor on the other side. A
						// cursor on the wrong side of workPointF1.X still gives a distance of 1.2.
						distance = ts.bu(x - borderX) - workPointF1.X - marginX;
						if (distance < 1.2)
						{
							distance = 1.2;
						}
						textLength = distance / System.Math.Cos(vk * System.Math.PI / 180);
						FitFontSizeToLength(textLength);
					}
					else if (sideways)
					{
						// With d = ts.bu(x) - ts.bu(startPoint.X), the height grows by d, split
						// evenly above and below, and ub and uc shift by d/2 with the width
						// unchanged. Example: d 20 adds 20 to the height and moves uc 10 to the
						// right.
						top = backScreenRect.Top - (ts.bu((float)x) - ts.bu((float)startPoint.X)) / 2.0;
						bottom = backScreenRect.Bottom + (ts.bu((float)x) - ts.bu((float)startPoint.X)) / 2.0;
						if (top < bottom - (lineHeight + borderY + effectY))
						{
							if (ve % 90 == 0 && IsXInImage(right, 0.0) || ve % 90 != 0 && IsYInImage(top, marginY) && IsYInImage(bottom, marginY))
							{
								ud = Convert.ToInt32(top);
								ue = Convert.ToInt32(bottom);
								uc = backScreenRect.Right + Convert.ToInt32((ts.bu((float)x) - ts.bu((float)startPoint.X)) / 2f);
								ub = uc - backScreenRect.Width;
							}
						}
						else
						{
							ud = Convert.ToInt32(workPointF1.Y - (lineHeight + borderY + effectY) / 2.0);
							ue = Convert.ToInt32(workPointF1.Y + (lineHeight + borderY + effectY) / 2.0);
						}
					}
					else
					{
						// uc follows the cursor less border and margin and is pushed out to ub +
						// wc + borderX + effectX if it comes closer.
						uc = Convert.ToInt32(ts.bu((float)x) - borderX - marginX);
						if (uc - ub < wc + borderX + effectX)
						{
							uc = Convert.ToInt32(ub + (wc + borderX + effectX));
						}
					}
					break;
				case 31:
					if (!selectedObject.WordWrap && resizeTextOnCenter)
					{
						// The distance from the cursor to workPointF1.Y is divided by the sine of
						// vl. Example: distance 30 at vl 30 gives textLength 60.
						distance = workPointF1.Y - ts.bv(y + borderY) - marginY;
						if (distance < 1.2)
						{
							distance = 1.2;
						}
						textLength = distance / System.Math.Sin(vl * System.Math.PI / 180);
						FitFontSizeToLength(textLength);
					}
					else if (sideways)
					{
						// With d = ts.bv(startPoint.Y) - ts.bv(y), the width grows by d, half on
						// each side, and ud and ue both decrease by d/2. Below wc + borderX +
						// effectX of width, the box collapses to that width, centred on
						// workPointF1.X.
						left = backScreenRect.Left - (ts.bv((float)startPoint.Y) - ts.bv((float)y)) / 2.0;
						right = backScreenRect.Right + (ts.bv((float)startPoint.Y) - ts.bv((float)y)) / 2.0;
						if (left < right - (wc + borderX + effectX))
						{
							if (ve % 90 == 0 && IsYInImage(top, 0.0) || ve % 90 != 0 && IsXInImage(left, marginX) && IsXInImage(right, marginX))
							{
								ub = Convert.ToInt32(left);
								uc = Convert.ToInt32(right);
								ud = backScreenRect.Top - Convert.ToInt32((ts.bv((float)startPoint.Y) - ts.bv((float)y)) / 2f);
								ue = ud + backScreenRect.Height;
							}
						}
						else
						{
							ub = Convert.ToInt32(workPointF1.X - (wc + borderX + effectX) / 2.0);
							uc = Convert.ToInt32(workPointF1.X + (wc + borderX + effectX) / 2.0);
						}
					}
					else
					{
						// ud follows the cursor plus border and margin and is pulled back to ue -
						// (lineHeight + borderY + effectY) when the box would be shorter than
						// that.
						ud = Convert.ToInt32(ts.bv((float)y) + borderY + marginY);
						if (ue - ud < lineHeight + borderY + effectY)
						{
							ud = Convert.ToInt32(ue - (lineHeight + borderY + effectY));
						}
					}
					break;
				case 32:
					if (!selectedObject.WordWrap && resizeTextOnCenter)
					{
						distance = ts.bv(y - borderY) - workPointF1.Y - marginY;
						if (distance < 1.2)
						{
							distance = 1.2;
						}
						textLength = distance / System.Math.Sin(vl * System.Math.PI / 180);
						FitFontSizeToLength(textLength);
					}
					else if (sideways)
					{
						// Mirror of code 31 with d = ts.bv(y) - ts.bv(startPoint.Y), which
						// increases ue and ud by d/2.
						left = backScreenRect.Left - (ts.bv((float)y) - ts.bv((float)startPoint.Y)) / 2.0;
						right = backScreenRect.Right + (ts.bv((float)y) - ts.bv((float)startPoint.Y)) / 2.0;
						if (left < right - (wc + borderX + effectX))
						{
							if (ve % 90 == 0 && IsYInImage(bottom, 0.0) || ve % 90 != 0 && IsXInImage(left, marginX) && IsXInImage(right, marginX))
							{
								ub = Convert.ToInt32(left);
								uc = Convert.ToInt32(right);
								ue = backScreenRect.Bottom + Convert.ToInt32((ts.bv((float)y) - ts.bv((float)startPoint.Y)) / 2f);
								ud = ue - backScreenRect.Height;
							}
						}
						else
						{
							ub = Convert.ToInt32(workPointF1.X - (wc + borderX + effectX) / 2.0);
							uc = Convert.ToInt32(workPointF1.X + (wc + borderX + effectX) / 2.0);
						}
					}
					else
					{
						ue = Convert.ToInt32(ts.bv((float)y) - borderY - marginY);
						if (ue - ud < lineHeight + borderY + effectY)
						{
							ue = Convert.ToInt32(ud + (lineHeight + borderY + effectY));
						}
					}
					break;
				case 41:
					if (!selectedObject.WordWrap && resizeTextOnCenter)
					{
						// The larger drag component picks the axis, and ties go to X. Example:
						// start (100, 100) and cursor (70, 90) give 30 >= 10, so the X distance
						// and the cosine of vk are used. Both sides are raw x, y values, before
						// ts.bu or ts.bv.
						if (startPoint.X - x >= startPoint.Y - y)
						{
							distance = workPointF1.X - ts.bu(x + borderX) - marginX;
							if (distance < 1.2)
							{
								distance = 1.2;
							}
							textLength = distance / System.Math.Cos(vk * System.Math.PI / 180);
						}
						else
						{
							distance = workPointF1.Y - ts.bv(y + borderY) - marginY;
							if (distance < 1.2)
							{
								distance = 1.2;
							}
							textLength = distance / System.Math.Sin(vl * System.Math.PI / 180);
						}
						FitFontSizeToLength(textLength);
					}
					else if (sideways)
					{
						// The horizontal drag grows the height and shifts the box. The vertical
						// drag then widens it and moves the top, with height preserved. All four
						// edges are committed only if both minimum sizes and the IsYInImage/IsXInImage margin
						// checks pass.
						top = backScreenRect.Top - (ts.bu((float)startPoint.X) - ts.bu((float)x)) / 2.0;
						bottom = backScreenRect.Bottom + (ts.bu((float)startPoint.X) - ts.bu((float)x)) / 2.0;
						height = bottom - top;
						left = backScreenRect.Left - (ts.bu((float)startPoint.X) - ts.bu((float)x)) / 2.0;
						right = left + backScreenRect.Width;
						left -= (ts.bv((float)startPoint.Y) - ts.bv((float)y)) / 2.0;
						right += (ts.bv((float)startPoint.Y) - ts.bv((float)y)) / 2.0;
						top -= (ts.bv((float)startPoint.Y) - ts.bv((float)y)) / 2.0;
						bottom = top + height;
						if (top < bottom - (lineHeight + borderY + effectY) && IsYInImage(top, marginY) && IsYInImage(bottom, marginY) && left < right - (wc + borderX + effectX) && IsXInImage(left, marginX) && IsXInImage(right, marginX))
						{
							ud = Convert.ToInt32(top);
							ue = Convert.ToInt32(bottom);
							ub = Convert.ToInt32(left);
							uc = Convert.ToInt32(right);
						}
					}
					else
					{
						// Each value moves on its own with its own minimum, as in codes 21 and 31.
						ub = Convert.ToInt32(ts.bu((float)x) + borderX + marginX);
						if (uc - ub < wc + borderX + effectX)
						{
							ub = Convert.ToInt32(uc - (wc + borderX + effectX));
						}
						ud = Convert.ToInt32(ts.bv((float)y) + borderY + marginY);
						if (ue - ud < lineHeight + borderY + effectY)
						{
							ud = Convert.ToInt32(ue - (lineHeight + borderY + effectY));
						}
					}
					break;
				case 42:
					if (!selectedObject.WordWrap && resizeTextOnCenter)
					{
						// Here the X drag is startPoint.X - x and the Y drag is y - startPoint.Y.
						// Each is positive when the cursor moves toward smaller x or larger y.
						if (startPoint.X - x >= y - startPoint.Y)
						{
							distance = workPointF1.X - ts.bu(x + borderX) - marginX;
							if (distance < 1.2)
							{
								distance = 1.2;
							}
							textLength = distance / System.Math.Cos(vk * System.Math.PI / 180);
						}
						else
						{
							distance = ts.bv(y - borderY) - workPointF1.Y - marginY;
							if (distance < 1.2)
							{
								distance = 1.2;
							}
							textLength = distance / System.Math.Sin(vl * System.Math.PI / 180);
						}
						FitFontSizeToLength(textLength);
					}
					else if (sideways)
					{
						// As in code 41, but with the Y drag d = ts.bv(y) - ts.bv(startPoint.Y):
						// bottom moves by d/2 and top follows at the same height, while left and
						// right each spread by d/2.
						top = backScreenRect.Top - (ts.bu((float)startPoint.X) - ts.bu((float)x)) / 2.0;
						bottom = backScreenRect.Bottom + (ts.bu((float)startPoint.X) - ts.bu((float)x)) / 2.0;
						height = bottom - top;
						left = backScreenRect.Left - (ts.bu((float)startPoint.X) - ts.bu((float)x)) / 2.0;
						right = left + backScreenRect.Width;
						left -= (ts.bv((float)y) - ts.bv((float)startPoint.Y)) / 2.0;
						right += (ts.bv((float)y) - ts.bv((float)startPoint.Y)) / 2.0;
						bottom += (ts.bv((float)y) - ts.bv((float)startPoint.Y)) / 2.0;
						top = bottom - height;
						if (bottom > top + (lineHeight + borderY + effectY) && IsYInImage(top, marginY) && IsYInImage(bottom, marginY) && left < right - (wc + borderX + effectX) && IsXInImage(left, marginX) && IsXInImage(right, marginX))
						{
							ud = Convert.ToInt32(top);
							ue = Convert.ToInt32(bottom);
							ub = Convert.ToInt32(left);
							uc = Convert.ToInt32(right);
						}
					}
					else
					{
						ub = Convert.ToInt32(ts.bu((float)x) + borderX + marginX);
						if (uc - ub < wc + borderX + effectX)
						{
							ub = Convert.ToInt32(uc - (wc + borderX + effectX));
						}
						ue = Convert.ToInt32(ts.bv((float)y) - borderY - marginY);
						if (ue - ud < lineHeight + borderY + effectY)
						{
							ue = Convert.ToInt32(ud + (lineHeight + borderY + effectY));
						}
					}
					break;
				case 43:
					if (!selectedObject.WordWrap && resizeTextOnCenter)
					{
						// The X drag x - startPoint.X is compared with the Y drag startPoint.Y -
						// y.
						if (x - startPoint.X >= startPoint.Y - y)
						{
							distance = ts.bu(x - borderX) - workPointF1.X - marginX;
							if (distance < 1.2)
							{
								distance = 1.2;
							}
							textLength = distance / System.Math.Cos(vk * System.Math.PI / 180);
						}
						else
						{
							distance = workPointF1.Y - ts.bv(y + borderY) - marginY;
							if (distance < 1.2)
							{
								distance = 1.2;
							}
							textLength = distance / System.Math.Sin(vl * System.Math.PI / 180);
						}
						FitFontSizeToLength(textLength);
					}
					else if (sideways)
					{
						// The X drag moves right by half and sets left from the old width. The Y
						// drag then spreads left and right and moves top, as in code 41.
						top = backScreenRect.Top - (ts.bu((float)x) - ts.bu((float)startPoint.X)) / 2.0;
						bottom = backScreenRect.Bottom + (ts.bu((float)x) - ts.bu((float)startPoint.X)) / 2.0;
						height = bottom - top;
						right = backScreenRect.Right + (ts.bu((float)x) - ts.bu((float)startPoint.X)) / 2.0;
						left = right - backScreenRect.Width;
						left -= (ts.bv((float)startPoint.Y) - ts.bv((float)y)) / 2.0;
						right += (ts.bv((float)startPoint.Y) - ts.bv((float)y)) / 2.0;
						top -= (ts.bv((float)startPoint.Y) - ts.bv((float)y)) / 2.0;
						bottom = top + height;
						if (top < bottom - (lineHeight + borderY + effectY) && IsYInImage(top, marginY) && IsYInImage(bottom, marginY) && right > left + (wc + borderX + effectX) && IsXInImage(left, marginX) && IsXInImage(right, marginX))
						{
							ud = Convert.ToInt32(top);
							ue = Convert.ToInt32(bottom);
							ub = Convert.ToInt32(left);
							uc = Convert.ToInt32(right);
						}
					}
					else
					{
						// uc is clamped to ub + wc + borderX + effectX, the same bound code 22
						// uses.
						uc = Convert.ToInt32(ts.bu((float)x) - borderX - marginX);
						if (uc - ub < wc + borderX + effectX)
						{
							uc = Convert.ToInt32(ub + wc + borderX + effectX);
						}
						ud = Convert.ToInt32(ts.bv((float)y) + borderY + marginY);
						if (ue - ud < lineHeight + borderY + effectY)
						{
							ud = Convert.ToInt32(ue - (lineHeight + borderY + effectY));
						}
					}
					break;
				case 44:
					if (!selectedObject.WordWrap && resizeTextOnCenter)
					{
						// Both drags are measured as cursor minus start, and ties go to the X
						// axis.
						if (x - startPoint.X >= y - startPoint.Y)
						{
							distance = ts.bu(x - borderX) - workPointF1.X - marginX;
							if (distance < 1.2)
							{
								distance = 1.2;
							}
							textLength = distance / System.Math.Cos(vk * System.Math.PI / 180);
						}
						else
						{
							distance = ts.bv(y - borderY) - workPointF1.Y - marginY;
							if (distance < 1.2)
							{
								distance = 1.2;
							}
							textLength = distance / System.Math.Sin(vl * System.Math.PI / 180);
						}
						FitFontSizeToLength(textLength);
					}
					else if (sideways)
					{
						// Combines the right-side X shift of code 43 with the bottom-side Y
						// handling of code 42.
						top = backScreenRect.Top - (ts.bu((float)x) - ts.bu((float)startPoint.X)) / 2.0;
						bottom = backScreenRect.Bottom + (ts.bu((float)x) - ts.bu((float)startPoint.X)) / 2.0;
						height = bottom - top;
						right = backScreenRect.Right + (ts.bu((float)x) - ts.bu((float)startPoint.X)) / 2.0;
						left = right - backScreenRect.Width;
						left -= (ts.bv((float)y) - ts.bv((float)startPoint.Y)) / 2.0;
						right += (ts.bv((float)y) - ts.bv((float)startPoint.Y)) / 2.0;
						bottom += (ts.bv((float)y) - ts.bv((float)startPoint.Y)) / 2.0;
						top = bottom - height;
						if (bottom > top + (lineHeight + borderY + effectY) && IsYInImage(top, marginY) && IsYInImage(bottom, marginY) && right > left + (wc + borderX + effectX) && IsXInImage(left, marginX) && IsXInImage(right, marginX))
						{
							ud = Convert.ToInt32(top);
							ue = Convert.ToInt32(bottom);
							ub = Convert.ToInt32(left);
							uc = Convert.ToInt32(right);
						}
					}
					else
					{
						uc = Convert.ToInt32(ts.bu((float)x) - borderX - marginX);
						if (uc - ub < wc + borderX + effectX)
						{
							uc = Convert.ToInt32(ub + wc + borderX + effectX);
						}
						ue = Convert.ToInt32(ts.bv((float)y) - borderY - marginY);
						if (ue - ud < lineHeight + borderY + effectY)
						{
							ue = Convert.ToInt32(ud + (lineHeight + borderY + effectY));
						}
					}
					break;
				// Codes 45 to 49 change nothing here, but the bounds check below still runs.
				case 45:
					break;
				case 46:
					break;
				case 47:
					break;
				case 48:
					break;
				case 49:
					break;
			}

			// With yo or yr set, the new bounds from GetRotatedBounds must stay within 0..tp.X_LEN and 0..tp.Y_LEN. At
			// multiples of 180 degrees each overflowing edge reverts by itself, and its partner
			// reverts too if they would cross. At any other angle, any overflow restores all four
			// edges.
			if (yo || yr)
			{
				// GetRotatedBounds gets the new values together with the pen width, ve and the
				// kind, so the check applies to the box as rotated.
				var bounds = GetRotatedBounds(ub, uc, ud, ue, selectedObject.PenWidth, ve, selectedObject.Kind);

				if (ve % 180 == 0)
				{
					if (bounds.Left < 0)
					{
						// Example: ub was 10 and is now -5 with bounds.Left below 0, so ub returns
						// to 10. If uc is now below 10, uc also takes its old value.
						ub = oldLeft;
						if (uc < ub)
							uc = oldRight;
					}

					if (bounds.Right > tp.X_LEN)
					{
						uc = oldRight;
						if (ub > uc)
							ub = oldLeft;
					}

					if (bounds.Top < 0)
					{
						ud = oldTop;
						if (ue < ud)
							ue = oldBottom;
					}

					if (bounds.Bottom > tp.Y_LEN)
					{
						ue = oldBottom;
						if (ud > ue)
							ud = oldTop;
					}
				}
				else
				{

					// Example: at ve 30, a bounds.Right past tp.X_LEN restores all four values,
					// including those that did not overflow.
					if (bounds.Left < 0 || bounds.Top < 0 || bounds.Right > tp.X_LEN || bounds.Bottom > tp.Y_LEN)
					{
						ub = oldLeft;
						uc = oldRight;
						ud = oldTop;
						ue = oldBottom;
					}
				}
			}
		}
	}
}
