/*
 * Renders one edit object's point list onto a Graphics surface as a filled and outlined polygon,
 * an open line or polyline, a curve, or a double line with arrowheads. It can draw either the
 * whole object or one segment of it. DrawShape first picks a scale from the zoom state in tp, for
 * output or for on-screen drawing. It then fills closed shapes with a brush from CreateBrush and
 * sets up a pen's width, caps, joins and dashes from the object's settings and the segment flags.
 * Double lines swap that pen for a compound pen, draw each arrowhead separately as a short capped
 * stub, and pull the band ends back behind them. Curved polylines are handed to DrawLineCurve.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Gartavan.ImageKit.Win;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Runtime.CompilerServices;

namespace Gartavan.ImageKit.Win
{
    public partial class CEdit : IDisposable
    {
        /// <summary>
        /// kind drives the fill and closed-outline decisions, while editObject.Kind drives cap
        /// setup, so the two are tested separately. isOutput selects the output scale path.
        /// isSegment, isFirstSegment and isLastSegment tell which part of a split polyline is being
        /// drawn, so that caps and arrowheads land only on the true ends. objectIndex is passed on
        /// to CreateBrush and compared against xp.
        /// </summary>
        void DrawShape(System.Drawing.Graphics graphics, EDIT_OBJECT editObject, System.Drawing.Point[] points, KindOfEdit kind, float factor, bool isSegment, bool isFirstSegment, bool isLastSegment, bool isOutput, int objectIndex)
        {
            // A single point cannot form a line, and the double-line code below reads points[1]
            // and points[Length - 2], so fewer than two points draws nothing.
            if (points.Length < 2) return;

            // Scale starts at 1:1 and stays there on screen when vx is set; otherwise it follows
            // the zoom ratios in tp. Pen widths and cap sizes are multiplied by it below.
            double scaleX = 1;
            double scaleY = 1;

            if (isOutput)
            {
                // For output with tp.rn set, each axis multiplies its zoom ratio by tp.linkScale,
                // so a zoom of 0.5 with a link scale of 2 gives 1.0. Otherwise both axes use the
                // single pan window ratio.
                if (tp.rn)
                {
                    scaleX = tp.fZoomRatioX * tp.linkScale;
                    scaleY = tp.fZoomRatioY * tp.linkScale;
                }
                else
                {
                    scaleX = scaleY = tp.panWindow.RatioOfSize;
                }
            }
            else 
            {
                if (!vx)
                {
                    scaleX = tp.fZoomRatioX;
                    scaleY = tp.fZoomRatioY;
                }
            }

            // Antialiasing is switched on only when abu is set, and the Graphics keeps this mode
            // after the method returns because it is never reset here.
            if (abu)
            {
                graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            }

            // && binds tighter than ||, so this reads as Polygon, or a closed Pen stroke drawn
            // whole. Closed Pen segments are not filled here, while a Polygon is filled even when
            // drawn as a segment.
            if (kind == KindOfEdit.Polygon || kind == KindOfEdit.Pen && editObject.ClosePenLine && !isSegment)
            {
                if (editObject.Fill)
                {
                    // Opacity is a 0-100 percentage mapped to alpha with truncation: 50 gives 255
                    // * 0.5 = 127.5, stored as 127. This solid back-color brush is kept when adw
                    // is off.
                    System.Drawing.Brush brush = new SolidBrush(Color.FromArgb((int)(255 * editObject.BackColorOpacity / 100d), editObject.BackColor.R, editObject.BackColor.G, editObject.BackColor.B));

                    if (adw)
                    {
                        // Gradient and texture brushes need the shape's bounding box, so they are
                        // built from the points' extent; other brush kinds get a zero box.
                        if (editObject.BrushKind == KindOfBrush.LinearGradientBrush || editObject.BrushKind == KindOfBrush.TextureBrush)
                        {
                            // When uy is set and this is object xp - 1, or when acq is set, a
                            // plain solid brush is used instead: the first custom color for a
                            // gradient, white for a texture.
                            if ((uy && objectIndex == xp - 1) || acq)
                            {
                                if (editObject.BrushKind == KindOfBrush.LinearGradientBrush)
                                {
                                    brush = new SolidBrush(editObject.CustomBrushColor1);
                                }
                                else
                                {
                                    brush = new SolidBrush(Color.White);
                                }
                            }
                            else
                            {
                                try
                    {
                        int left = 0;
                        int top = 0;
                        int right = 0;
                        int bottom = 0;

                        // GetBounds takes its reference arguments in the order left, right, top,
                        // bottom, which differs from the declaration order above; swapping them
                        // would hand CreateBrush a wrong width and height.
                        GetBounds(points, ref left, ref right, ref top, ref bottom);

                        // The box is passed as origin plus size. For example, points spanning x
                        // 10..50 and y 20..80 give left 10, top 20, width 40 and height 60.
                        brush = CreateBrush(editObject.BrushKind, editObject.HatchStyle, editObject.CustomBrushColor1, editObject.CustomBrushColor2, left, top, right - left, bottom - top, editObject.LinearGradientMode, objectIndex, isOutput);

                                    // A null result, or any exception while building the brush,
                                    // falls back to a solid brush in the first custom color so the
                                    // fill still draws.
                                    if (brush == null)
                                    {
                                        brush = new SolidBrush(editObject.CustomBrushColor1);
                                    }
                                }
                                catch
                                {
                                    brush = new SolidBrush(editObject.CustomBrushColor1);
                                }
                            }
                        }
                        else
                        {
                            // Other brush kinds do not depend on geometry, hence the zero box. If
                            // CreateBrush returns null, the back-color brush is built again.
                            brush = CreateBrush(editObject.BrushKind, editObject.HatchStyle, editObject.CustomBrushColor1, editObject.CustomBrushColor2, 0, 0, 0, 0, editObject.LinearGradientMode, objectIndex, isOutput);

                            if (brush == null)
                            {
                                brush = new SolidBrush(Color.FromArgb((int)(255 * editObject.BackColorOpacity / 100d), editObject.BackColor.R, editObject.BackColor.G, editObject.BackColor.B));
                            }	
                        }
                    }

                    // The interior is painted before any outline, so the pen drawn afterwards sits
                    // on top of the fill.
                    graphics.FillPolygon(brush, points);

                    brush.Dispose();
                }
            }

            // Pen width uses the mean of the two axis scales. A zoom of 2 by 1 gives 1.5, so a
            // PenWidth of 4 becomes a 6-pixel pen.
            float scale = (float)((scaleX + scaleY) / 2d);
            System.Drawing.Pen pen = new System.Drawing.Pen(Color.FromArgb((int)(255 * editObject.ForeColorOpacity / 100d), editObject.ForeColor.R, editObject.ForeColor.G, editObject.ForeColor.B), (editObject.PenWidth * scale));

            // Polygons have no open ends, so both caps simply follow the join style: round joins
            // get round caps, and every other join gets flat caps.
            if (editObject.Kind == KindOfEdit.Polygon)
            {
                if (editObject.LineJoin == System.Drawing.Drawing2D.LineJoin.Round)
                {
                    pen.StartCap = System.Drawing.Drawing2D.LineCap.Round;
                }
                else
                {
                    pen.StartCap = System.Drawing.Drawing2D.LineCap.Flat;
                }

                pen.LineJoin = editObject.LineJoin;

                if (editObject.LineJoin == System.Drawing.Drawing2D.LineJoin.Round)
                {
                    pen.EndCap = System.Drawing.Drawing2D.LineCap.Round;
                }
                else
                {
                    pen.EndCap = System.Drawing.Drawing2D.LineCap.Flat;
                }
            }
            else if (editObject.Kind == KindOfEdit.Pen)
            {
                // Freehand Pen strokes take their caps and join straight from the object, with no
                // arrowheads.
                pen.StartCap = editObject.StartLineCap;
                pen.LineJoin = editObject.LineJoin;
                pen.EndCap = editObject.EndLineCap;
            }
            else
            {
                // When wq is Polyline, acu is set, adk is clear and acw is positive, a segment or
                // first segment starts flat, so no cap extends past that end.
                if (wq == KindOfEdit.Polyline && acu && !adk && acw > 0 && (isSegment || isFirstSegment))
                {
                    pen.StartCap = System.Drawing.Drawing2D.LineCap.Flat;
                }
                else if (editObject.Kind == KindOfEdit.Polyline & isSegment && !isFirstSegment)
                {
                    if (editObject.LineJoin == System.Drawing.Drawing2D.LineJoin.Round)
                    {
                        pen.StartCap = System.Drawing.Drawing2D.LineCap.Round;
                    }
                    else
                    {
                        pen.StartCap = System.Drawing.Drawing2D.LineCap.Square;
                    }
                }
                else
                {
                    // Only Line and Polyline get a start arrowhead; other kinds with StartArrowCap
                    // set fall back to the plain start cap.
                    if (editObject.StartArrowCap)
                    {
                        if (editObject.Kind == KindOfEdit.Line || editObject.Kind == KindOfEdit.Polyline)
                        {
                            // Arrow width is twice the tangent of a fixed angle times the size,
                            // about 1.155 times StartArrowCapSize. A size of 10 gives a width near
                            // 11.55 and a height of 10.
                            float startCapWidth = (float)(editObject.StartArrowCapSize * System.Math.Tan(0.5235987755982988) * 2);
                            float startCapHeight = editObject.StartArrowCapSize;

                            // AdjustableArrowCap dimensions are multiples of the pen width. For a
                            // filled arrow on a pen under 2 pixels, the size is halved and scaled
                            // to the zoom. Otherwise it is divided by PenWidth, so size 10 on
                            // PenWidth 5 becomes 2.31 by 2 pen widths, about the nominal size
                            // times the scale.
                            if (editObject.StartArrowCapFilled && pen.Width < 2)
                            {
                                startCapWidth = startCapWidth / 2 * scale;
                                startCapHeight = startCapHeight / 2 * scale;
                            }
                            else
                            {
                                if (editObject.PenWidth > 1)
                                {
                                    startCapWidth /= editObject.PenWidth;
                                    startCapHeight /= editObject.PenWidth;
                                }
                            }

                            pen.CustomStartCap = new AdjustableArrowCap(startCapWidth, startCapHeight, editObject.StartArrowCapFilled);
                        }
                        else
                        {
                            pen.StartCap = editObject.StartLineCap;
                        }
                    }
                    else
                    {
                        pen.StartCap = editObject.StartLineCap;
                    }
                }

                // Only Polyline takes the object's join here; Line and other kinds keep the pen's
                // default join.
                if (editObject.Kind == KindOfEdit.Polyline)
                {
                    pen.LineJoin = editObject.LineJoin;
                }

                // This is the same condition as the flat start cap but without isFirstSegment:
                // with wq Polyline, acu set, adk clear and acw positive, every segment ends flat.
                if (wq == KindOfEdit.Polyline && acu && !adk && acw > 0 && (isSegment))
                {
                    pen.EndCap = System.Drawing.Drawing2D.LineCap.Flat;
                }
                else
                {
                    if (editObject.EndArrowCap)
                    {
                        // The end arrowhead goes on a whole Line or Polyline or on the last
                        // segment. It is also drawn whenever wq is Polyline with acu set and acw
                        // zero, or with adk set.
                        if (((editObject.Kind == KindOfEdit.Line || editObject.Kind == KindOfEdit.Polyline) && (!isSegment || (isSegment & isLastSegment))) || (acu && wq == KindOfEdit.Polyline && acw == 0 || adk && wq == KindOfEdit.Polyline))
                        {
                            float endCapWidth = (float)(editObject.EndArrowCapSize * System.Math.Tan(0.5235987755982988) * 2);
                            float endCapHeight = editObject.EndArrowCapSize;

                            // End arrow sizing mirrors the start arrow: halved and scaled for thin
                            // filled pens, otherwise divided by PenWidth to cancel the pen-width
                            // multiple.
                            if (editObject.EndArrowCapFilled && pen.Width < 2)
                            {
                                endCapWidth = endCapWidth / 2 * scale;
                                endCapHeight = endCapHeight / 2 * scale;
                            }
                            else
                            {
                                if (editObject.PenWidth > 1)
                                {
                                    endCapWidth /= editObject.PenWidth;
                                    endCapHeight /= editObject.PenWidth;
                                }
                            }

                            pen.CustomEndCap = new AdjustableArrowCap(endCapWidth, endCapHeight, editObject.EndArrowCapFilled);
                        }
                        else
                        {
                            // Without an arrow, the end cap still goes only on a real end; inner
                            // segment ends are flat so that adjoining segments do not overlap with
                            // caps.
                            if (wq == KindOfEdit.Polyline && acu && !adk && acw > 0 && (isSegment || isFirstSegment))
                            {
                                pen.EndCap = System.Drawing.Drawing2D.LineCap.Flat;
                            }
                            else
                            {
                                // The object's end cap applies to a whole shape or the last
                                // segment, or when wq is Polyline with acu set and acw zero. Any
                                // other segment end is flat.
                                if (!isSegment || (isSegment & isLastSegment) || (wq == KindOfEdit.Polyline && acu && acw == 0))
                                {
                                    pen.EndCap = editObject.EndLineCap;
                                }
                                else
                                {
                                    pen.EndCap = System.Drawing.Drawing2D.LineCap.Flat;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Same end-cap choice as the branch above, taken when no end arrow is
                        // requested.
                        if (wq == KindOfEdit.Polyline && acu && !adk && acw > 0 && (isSegment || isFirstSegment))
                        {
                            pen.EndCap = System.Drawing.Drawing2D.LineCap.Flat;
                        }
                        else
                        {
                            if (!isSegment || (isSegment & isLastSegment) || (wq == KindOfEdit.Polyline && acu && acw == 0))
                            {
                                pen.EndCap = editObject.EndLineCap;
                            }
                            else
                            {
                                pen.EndCap = System.Drawing.Drawing2D.LineCap.Flat;
                            }
                        }
                    }
                }
            }

            // A custom dash style needs an explicit pattern, so DashPattern is set only in that
            // case.
            pen.DashStyle = editObject.DashStyle;

            if (editObject.DashStyle == DashStyle.Custom)
            {
                pen.DashPattern = editObject.DashPattern;
            }

            // Double lines are drawn with a compound pen that shows two parallel bands. Arrowheads
            // cannot ride on that pen, so each is drawn separately as a short stub with an arrow
            // cap, and the band ends are pulled back behind them.
            if (editObject.DoubleLine)
            {
                // Slope of the first edge; a vertical edge keeps 0 here. Vertical edges are always
                // tested directly from the coordinates before the angle is used, so this 0 never
                // sets a direction.
                double slope = 0;

                if (points[0].X != points[1].X)
                {
                    // For example, (0,0) to (10,5) gives a slope of 0.5. The cast to double keeps
                    // integer division from truncating it to 0.
                    slope = (points[1].Y - points[0].Y) / (double)(points[1].X - points[0].X);

                }

                // The two band widths are percentages of the pen width, and their sum is capped at
                // 90 so a gap of at least 10 percent remains. Widths 30 and 70 sum to 100, so the
                // second becomes 60.
                int secondWidth = editObject.DoubleLineWidth2;

                if (editObject.DoubleLineWidth1 + secondWidth > 90)
                {
                    secondWidth = 90 - editObject.DoubleLineWidth1;
                }

                // Arrowhead stubs use their own pen, sized from the wider band plus 20 percent.
                // PenWidth 10 with bands 30 and 60 gives 10 * 60 / 100 * 1.2 = 7.2.
                float capPenWidth = (float)(editObject.PenWidth * System.Math.Max(editObject.DoubleLineWidth1, secondWidth) / 100d * 1.2);

                // The single-line pen built above is discarded here; a compound pen is created
                // further down.
                if (pen != null)
                {
                    pen.Dispose();
                }

                // These are copies of the first and last edges. Their outer points move inward
                // when arrowheads are drawn, while the other vertices keep their original
                // positions.
                System.Drawing.PointF[] startSegment = new PointF[] {new System.Drawing.Point(points[0].X, points[0].Y),
                    new System.Drawing.Point(points[1].X, points[1].Y)
                };

                System.Drawing.PointF[] endSegment = new PointF[] {new System.Drawing.Point(points[points.Length - 2].X, points[points.Length - 2].Y),
                    new System.Drawing.Point(points[points.Length - 1].X, points[points.Length - 1].Y)
                };

                // Shrink factor for the band pull-back: 0.8 normally, 0.56 when the cap pen is at
                // least 20 wide, and 0.4 when it is at least 40 wide.
                double shrink = 0.8;

                if (capPenWidth >= 40)
                {
                    shrink *= 0.5;
                }
                else if (capPenWidth >= 20)
                {
                    shrink *= 0.7;
                }

                // Initial pull-back distance is half the scaled pen width, divided by the tangent
                // of the fixed angle, times shrink. PenWidth 10 at scale 1 gives 5 / 0.577 * 0.8,
                // about 6.93 pixels.
                double capLength = editObject.PenWidth * 0.5 * scale / System.Math.Tan(0.5235987755982988) * shrink;
                float firstLineEnd;
                float secondLineStart;
                System.Drawing.PointF[] linePoints;

                if (editObject.StartArrowCap || editObject.EndArrowCap)
                {
                    // Angle of the first edge in degrees, between -90 and 90. Only its magnitude
                    // is used below; the direction comes from coordinate comparisons.
                    double startAngle = System.Math.Atan(slope) * 180 / System.Math.PI;
                    double offsetX = 0;
                    double offsetY = 0;

                    if (editObject.StartArrowCap)
                    {
                        // The start arrowhead is drawn only on a whole shape or on the first
                        // segment.
                        if (!isSegment || (isSegment & isFirstSegment))
                        {
                            // The stub runs from points[0] one unit along the first edge. The
                            // arrow is attached as its start cap, so the arrowhead lands at
                            // points[0] pointing outward.
                            System.Drawing.PointF[] startArrowPoints = new PointF[] { new System.Drawing.Point(points[0].X, points[0].Y), new System.Drawing.Point(points[0].X + 1, points[0].Y + 1) };
                            System.Drawing.Pen startArrowPen = new System.Drawing.Pen(Color.FromArgb((int)(255 * editObject.ForeColorOpacity / 100d), editObject.ForeColor.R, editObject.ForeColor.G, editObject.ForeColor.B), (capPenWidth * scale));

                            // Vertical and horizontal edges step one unit straight along the axis,
                            // and the sign flips when the edge runs up or left. The default second
                            // point already steps +1 right and down.
                            if (points[0].X == points[1].X)
                            {
                                startArrowPoints[1].X = points[0].X;

                                if (points[0].Y > points[1].Y)
                                {
                                    startArrowPoints[1].Y = points[0].Y - 1;
                                }
                            }
                            else if (points[0].Y == points[1].Y)
                            {
                                startArrowPoints[1].Y = points[0].Y;

                                if (points[0].X > points[1].X)
                                {
                                    startArrowPoints[1].X = points[0].X - 1;
                                }
                            }
                            else if (System.Math.Abs(startAngle) < 45)
                            {
                                if (points[0].X < points[1].X)
                                {
                                    startArrowPoints[1].X = points[0].X + 1;
                                }
                                else
                                {
                                    startArrowPoints[1].X = points[0].X - 1;
                                }

                                startArrowPoints[0].Y = points[0].Y;
                                // Multiplying by 0.017453292519943295 turns the degree value back
                                // into radians for Math.Tan.
                                offsetY = System.Math.Tan(System.Math.Abs(startAngle * 0.017453292519943295));

                                if (points[0].Y < points[1].Y)
                                {
                                    startArrowPoints[1].Y = (float)(points[0].Y + offsetY);
                                }
                                else
                                {
                                    startArrowPoints[1].Y = (float)(points[0].Y - offsetY);
                                }
                            }
                            else
                            {
                                if (points[0].Y < points[1].Y)
                                {
                                    startArrowPoints[1].Y = points[0].Y + 1;
                                }
                                else
                                {
                                    startArrowPoints[1].Y = points[0].Y - 1;
                                }

                                startArrowPoints[0].X = points[0].X;
                                offsetX = System.Math.Tan(System.Math.Abs((90 - System.Math.Abs(startAngle)) * 0.017453292519943295));

                                if (points[0].X < points[1].X)
                                {
                                    startArrowPoints[1].X = (float)(points[0].X + offsetX);
                                }
                                else
                                {
                                    startArrowPoints[1].X = (float)(points[0].X - offsetX);
                                }
                            }

                            // The stub's arrowhead is sized like the single-line cap. Because the
                            // stub pen is capPenWidth * scale wide, the size is divided by
                            // capPenWidth, unless the arrow is filled and the scaled pen is under
                            // 5.
                            float startArrowWidth = (float)(editObject.StartArrowCapSize * System.Math.Tan(0.5235987755982988) * 2);
                            float startArrowHeight = editObject.StartArrowCapSize;

                            if (editObject.StartArrowCapFilled && editObject.PenWidth * scale < 5)
                            {
                                startArrowWidth = startArrowWidth / 2 * scale;
                                startArrowHeight = startArrowHeight / 2 * scale;
                            }
                            else
                            {
                                if (editObject.PenWidth * scale > 1)
                                {
                                    startArrowWidth /= capPenWidth;
                                    startArrowHeight /= capPenWidth;
                                }
                            }

                            startArrowPen.CustomStartCap = new System.Drawing.Drawing2D.AdjustableArrowCap(startArrowWidth, startArrowHeight, editObject.StartArrowCapFilled);
                            graphics.DrawLines(startArrowPen, startArrowPoints);
                            startArrowPen.Dispose();

                            // For filled arrows, or when the pull-back would exceed the arrow's
                            // scaled size minus 2, the pull-back becomes that size minus 2,
                            // rounded to an integer. Size 8 at scale 1 gives 6.
                            if (editObject.StartArrowCapFilled || capLength > editObject.StartArrowCapSize * scale - 2)
                            {
                                capLength = System.Convert.ToInt32(editObject.StartArrowCapSize * scale - 2);
                            }

                            // The pull-back is split into X and Y along the edge. For (0,0) to
                            // (10,5) with length 6, the angle is about 26.57 degrees, so X is
                            // about 5.37 and Y about 2.68.
                            if (points[0].X == points[1].X)
                            {
                                offsetX = 0;
                                offsetY = capLength;
                            }
                            else if (points[0].Y == points[1].Y)
                            {
                                offsetX = capLength;
                                offsetY = 0;
                            }
                            else
                            {
                                offsetX = capLength * System.Math.Cos(System.Math.Abs(startAngle) * 0.017453292519943295);
                                offsetY = capLength * System.Math.Sin(System.Math.Abs(startAngle) * 0.017453292519943295);
                            }

                            // The start moves inward by the rounded offsets, clamped at points[1]
                            // so it never passes the next point. The example above gives a new
                            // start of (5,3).
                            if (points[0].X < points[1].X)
                            {
                                if (points[0].X + System.Convert.ToInt32(offsetX) > points[1].X)
                                {
                                    startSegment[0].X = points[1].X;
                                }
                                else
                                {
                                    startSegment[0].X = points[0].X + System.Convert.ToInt32(offsetX);
                                }
                            }
                            else
                            {
                                if (points[0].X - System.Convert.ToInt32(offsetX) < points[1].X)
                                {
                                    startSegment[0].X = points[1].X;
                                }
                                else
                                {
                                    startSegment[0].X = points[0].X - System.Convert.ToInt32(offsetX);
                                }
                            }

                            if (points[0].Y < points[1].Y)
                            {
                                if (points[0].Y + System.Convert.ToInt32(offsetY) > points[1].Y)
                                {
                                    startSegment[0].Y = points[1].Y;
                                }
                                else
                                {
                                    startSegment[0].Y = points[0].Y + System.Convert.ToInt32(offsetY);
                                }
                            }
                            else
                            {
                                if (points[0].Y - System.Convert.ToInt32(offsetY) < points[1].Y)
                                {
                                    startSegment[0].Y = points[1].Y;
                                }
                                else
                                {
                                    startSegment[0].Y = points[0].Y - System.Convert.ToInt32(offsetY);
                                }
                            }
                        }
                    }

                    if (editObject.EndArrowCap)
                    {
                        // The end arrowhead uses the same condition as the single-line end arrow:
                        // a whole shape, the last segment, or the wq/acu/acw and adk cases.
                        if (!isSegment || (isSegment & isLastSegment) || (acu && wq == KindOfEdit.Polyline && acw == 0 || adk && wq == KindOfEdit.Polyline))
                        {
                            // The end direction comes from the last edge, from points[Length - 2]
                            // to points[Length - 1].
                            int prevIndex = points.Length - 2;
                            int lastIndex = points.Length - 1;
                            double endSlope = 0;

                            if (points[prevIndex].X != points[lastIndex].X)
                            {
                                endSlope = (points[lastIndex].Y - points[prevIndex].Y) / (double)(points[lastIndex].X - points[prevIndex].X);
                            }

                            double endAngle = System.Math.Atan(endSlope) * 180 / System.Math.PI;
                            // The end stub runs from one unit before the last point to the last
                            // point, with the arrow as its end cap, so the arrowhead sits on
                            // points[lastIndex] pointing forward.
                            System.Drawing.PointF[] endArrowPoints = new PointF[] { new System.Drawing.Point(points[lastIndex].X - 1, points[lastIndex].Y - 1), new System.Drawing.Point(points[lastIndex].X, points[lastIndex].Y) };
                            System.Drawing.Pen endArrowPen = new System.Drawing.Pen(Color.FromArgb((int)(255 * editObject.ForeColorOpacity / 100d), editObject.ForeColor.R, editObject.ForeColor.G, editObject.ForeColor.B), (capPenWidth * scale));

                            // Same axis and 45-degree split as the start stub, but here the first
                            // point is placed one unit back along the edge.
                            if (points[prevIndex].X == points[lastIndex].X)
                            {
                                endArrowPoints[0].X = points[prevIndex].X;

                                if (points[prevIndex].Y > points[lastIndex].Y)
                                {
                                    endArrowPoints[0].Y = points[lastIndex].Y + 1;
                                }
                            }
                            else if (points[prevIndex].Y == points[lastIndex].Y)
                            {
                                endArrowPoints[0].Y = points[prevIndex].Y;

                                if (points[prevIndex].X > points[lastIndex].X)
                                {
                                    endArrowPoints[0].X = points[lastIndex].X + 1;
                                }
                            }
                            else if (System.Math.Abs(endAngle) < 45)
                            {
                                if (points[prevIndex].X < points[lastIndex].X)
                                {
                                    endArrowPoints[0].X = points[lastIndex].X - 1;
                                }
                                else
                                {
                                    endArrowPoints[0].X = points[lastIndex].X + 1;
                                }

                                endArrowPoints[1].Y = points[lastIndex].Y;
                                offsetY = System.Math.Tan(System.Math.Abs(endAngle * 0.017453292519943295));

                                if (points[prevIndex].Y < points[lastIndex].Y)
                                {
                                    endArrowPoints[0].Y = (float)(points[lastIndex].Y - offsetY);
                                }
                                else
                                {
                                    endArrowPoints[0].Y = (float)(points[lastIndex].Y + offsetY);
                                }
                            }
                            else
                            {
                                if (points[prevIndex].Y < points[lastIndex].Y)
                                {
                                    endArrowPoints[0].Y = points[lastIndex].Y - 1;
                                }
                                else
                                {
                                    endArrowPoints[0].Y = points[lastIndex].Y + 1;
                                }

                                endArrowPoints[1].X = points[lastIndex].X;
                                offsetX = System.Math.Tan(System.Math.Abs((90 - System.Math.Abs(endAngle)) * 0.017453292519943295));

                                if (points[prevIndex].X < points[lastIndex].X)
                                {
                                    endArrowPoints[0].X = (float)(points[lastIndex].X - offsetX);
                                }
                                else
                                {
                                    endArrowPoints[0].X = (float)(points[lastIndex].X + offsetX);
                                }
                            }

                            float endArrowWidth = (float)(editObject.EndArrowCapSize * System.Math.Tan(0.5235987755982988) * 2);
                            float endArrowHeight = editObject.EndArrowCapSize;

                            // The end arrowhead is sized as for the start: halved and scaled for
                            // thin filled pens, otherwise divided by capPenWidth.
                            if (editObject.EndArrowCapFilled && editObject.PenWidth * scale < 5)
                            {
                                endArrowWidth = endArrowWidth / 2 * scale;
                                endArrowHeight = endArrowHeight / 2 * scale;
                            }
                            else
                            {
                                if (editObject.PenWidth * scale > 1)
                                {
                                    endArrowWidth /= capPenWidth;
                                    endArrowHeight /= capPenWidth;
                                }
                            }

                            endArrowPen.CustomEndCap = new System.Drawing.Drawing2D.AdjustableArrowCap(endArrowWidth, endArrowHeight, editObject.EndArrowCapFilled);
                            graphics.DrawLines(endArrowPen, endArrowPoints);
                            endArrowPen.Dispose();

                            // capLength may already hold the start arrow's value, so it is checked
                            // again against the end arrow's size here.
                            if (editObject.EndArrowCapFilled || capLength > editObject.EndArrowCapSize * scale - 2)
                            {
                                capLength = System.Convert.ToInt32(editObject.EndArrowCapSize * scale - 2);
                            }

                            if (points[prevIndex].X == points[lastIndex].X)
                            {
                                offsetX = 0;
                                offsetY = capLength;
                            }
                            else if (points[prevIndex].Y == points[lastIndex].Y)
                            {
                                offsetX = capLength;
                                offsetY = 0;
                            }
                            else
                            {
                                offsetX = capLength * System.Math.Cos(System.Math.Abs(endAngle) * 0.017453292519943295);
                                offsetY = capLength * System.Math.Sin(System.Math.Abs(endAngle) * 0.017453292519943295);
                            }

                            // The end point is pulled back toward endSegment[0], the
                            // second-to-last point, and clamped there. A short last edge therefore
                            // collapses to that point instead of reversing.
                            if (points[prevIndex].X < points[lastIndex].X)
                            {
                                if (points[lastIndex].X - System.Convert.ToInt32(offsetX) < endSegment[0].X)
                                {
                                    endSegment[1].X = endSegment[0].X;
                                }
                                else
                                {
                                    endSegment[1].X = points[lastIndex].X - System.Convert.ToInt32(offsetX);
                                }
                            }
                            else
                            {
                                if (points[lastIndex].X + System.Convert.ToInt32(offsetX) > endSegment[0].X)
                                {
                                    endSegment[1].X = endSegment[0].X;
                                }
                                else
                                {
                                    endSegment[1].X = points[lastIndex].X + System.Convert.ToInt32(offsetX);
                                }
                            }

                            if (points[prevIndex].Y < points[lastIndex].Y)
                            {
                                if (points[lastIndex].Y - System.Convert.ToInt32(offsetY) < endSegment[0].Y)
                                {
                                    endSegment[1].Y = endSegment[0].Y;
                                }
                                else
                                {
                                    endSegment[1].Y = points[lastIndex].Y - System.Convert.ToInt32(offsetY);
                                }
                            }
                            else
                            {
                                if (points[lastIndex].Y + System.Convert.ToInt32(offsetY) > endSegment[0].Y)
                                {
                                    endSegment[1].Y = endSegment[0].Y;
                                }
                                else
                                {
                                    endSegment[1].Y = points[lastIndex].Y + System.Convert.ToInt32(offsetY);
                                }
                            }
                        }
                    }
                }

                // The compound pen width is rounded to whole pixels by Convert.ToInt32, which
                // rounds halves to even: PenWidth 3 at scale 1.5 gives 4.5, which becomes 4.
                pen = new System.Drawing.Pen(Color.FromArgb((int)(255 * editObject.ForeColorOpacity / 100d), editObject.ForeColor.R, editObject.ForeColor.G, editObject.ForeColor.B), System.Convert.ToInt32(editObject.PenWidth * scale));
                pen.DashStyle = editObject.DashStyle;
                if (editObject.DashStyle == DashStyle.Custom)
                {
                    pen.DashPattern = editObject.DashPattern;
                }
                pen.LineJoin = editObject.LineJoin;

                // Ends that carry a separately drawn arrowhead are flat, so nothing extends past
                // the arrow; other ends use the object's caps.
                if (editObject.StartArrowCap)
                {
                    pen.StartCap = System.Drawing.Drawing2D.LineCap.Flat;
                }
                else
                {
                    pen.StartCap = editObject.StartLineCap;
                }

                if (editObject.EndArrowCap)
                {
                    pen.EndCap = System.Drawing.Drawing2D.LineCap.Flat;
                }
                else
                {
                    pen.EndCap = editObject.EndLineCap;
                }
                // CompoundArray lists band edges as fractions of the pen width. Bands 30 and 60
                // give {0, 0.3, 0.4, 1}: a 30 percent band, a 10 percent gap and a 60 percent
                // band.
                firstLineEnd = editObject.DoubleLineWidth1 / 100f;
                secondLineStart = 1 - secondWidth / 100f;

                pen.CompoundArray = new float[] { 0, firstLineEnd, secondLineStart, 1 };
                // linePoints matches points except at the arrowhead ends, which take the
                // pulled-back positions computed above.
                linePoints = new PointF[points.Length];

                for (int i = 0; i < points.Length; i++)
                {
                    // The start is replaced only on a whole shape or on the first segment,
                    // matching where the start arrowhead was drawn.
                    if (i == 0 && editObject.StartArrowCap)
                    {
                        if (!isSegment || (isSegment & isFirstSegment))
                        {
                            linePoints[i].X = startSegment[0].X;
                            linePoints[i].Y = startSegment[0].Y;

                            continue;
                        }
                    }

                    // The end is replaced only on a whole shape or on the last segment. In the
                    // extra acu and adk cases that still drew an end arrowhead, the original end
                    // point is kept.
                    if (i == points.Length - 1 && editObject.EndArrowCap)
                    {
                        if (!isSegment || (isSegment & isLastSegment))
                        {
                            linePoints[i].X = endSegment[1].X;
                            linePoints[i].Y = endSegment[1].Y;

                            continue;
                        }
                    }

                    linePoints[i].X = points[i].X;
                    linePoints[i].Y = points[i].Y;
                }

                // Unlike the fill test, this closed-shape check does not exclude segments, so the
                // isSegment test inside decides how the shape is drawn.
                if (kind == KindOfEdit.Polygon || (kind == KindOfEdit.Pen && editObject.ClosePenLine))
                {
                    if (!isSegment)
                    {
                        // Before the outline, a solid back-color pen of the same width traces the
                        // polygon, so the gap between the two compound bands shows the back color.
                        if (editObject.Fill && !isSegment)
                        {
                            System.Drawing.Pen fillPen = new System.Drawing.Pen(Color.FromArgb((int)(255 * editObject.BackColorOpacity / 100d), editObject.BackColor.R, editObject.BackColor.G, editObject.BackColor.B), System.Convert.ToInt32(editObject.PenWidth * scale));
                            fillPen.DashStyle = editObject.DashStyle;
                            if (editObject.DashStyle == DashStyle.Custom)
                            {
                                fillPen.DashPattern = editObject.DashPattern;
                            }
                            fillPen.LineJoin = editObject.LineJoin;
                            graphics.DrawPolygon(fillPen, linePoints);
                            fillPen.Dispose();
                        }

                        // The compound outline is drawn on top, from linePoints.
                        graphics.DrawPolygon(pen, linePoints);
                    }
                    else
                    {
                        // Segments of closed shapes are drawn as open lines from the original
                        // points.
                        if (editObject.Kind == KindOfEdit.Polyline && editObject.CurveTension > 0)
                        {
                            if (!isSegment)
                            {
                                DrawLineCurve(graphics, editObject, points, isOutput);
                            }
                        }
                        else
                        {
                            graphics.DrawLines(pen, points);
                        }
                    }
                }
                else
                {
                    // Open shapes: a Polyline with positive CurveTension is drawn by DrawLineCurve
                    // on whole objects only, and its segments draw nothing here. Everything else
                    // uses the compound pen on linePoints.
                    if (editObject.Kind == KindOfEdit.Polyline && editObject.CurveTension > 0)
                    {
                        if (!isSegment)
                        {
                            DrawLineCurve(graphics, editObject, points, isOutput);
                        }
                    }
                    else
                    {
                        graphics.DrawLines(pen, linePoints);
                    }
                }
            }
            else
            {
                // On the single-line path, drawing errors are caught and ignored, so the method
                // returns normally and the pen below is still disposed.
                try
                {
                        // Closed shapes are outlined with DrawPolygon, which joins the last point
                        // back to the first.
                        if (kind == KindOfEdit.Polygon || (kind == KindOfEdit.Pen && editObject.ClosePenLine))
                        {
                            graphics.DrawPolygon(pen, points);
                        }
                        else
                        {
                            // Curved polylines go to DrawLineCurve on whole objects; a segment of
                            // a curved polyline draws nothing here.
                            if (editObject.Kind == KindOfEdit.Polyline && editObject.CurveTension > 0)
                            {
                                if (!isSegment)
                                {
                                    DrawLineCurve(graphics, editObject, points, isOutput);
                                }
                            }
                            else
                            {
                                graphics.DrawLines(pen, points);
                            }
                        }
                    }
                    catch
                    {
                    }
            }

            // Disposes whichever pen is current: the single-line pen, or the compound pen on the
            // double-line path.
            if (pen != null)
            {
                pen.Dispose();
            }

            pen = null;
        }
    }
}
