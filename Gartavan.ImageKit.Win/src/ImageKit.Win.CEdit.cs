using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;


namespace Gartavan.ImageKit.Win
{
    public partial class CEdit : IDisposable
    {
#if CEDIT_POLYGON_COPY // Same routine as CEdit.DrawShape.cs DrawShape(Graphics, EDIT_OBJECT, Point[], KindOfEdit, ...), which is the one built.
        /// <summary>
        /// Draws a polygon, polyline, line or freehand pen stroke through keyPointArray. It also
        /// handles fill, custom brushes, caps, arrowheads, dashes and double lines. IsFirstPoints,
        /// IsLastPointsForPolyline and IsLastPointsForPen choose which caps and arrowheads apply to
        /// this call.
        /// </summary>
        private void DrawPolygonAndPolyline(Graphics gr, EDIT_OBJECT editObject, Point[] keyPointArray, KindOfEdit kind, float ratio, bool IsFirstPoints, bool IsLastPointsForPolyline, bool IsLastPointsForPen, bool IsLastPoints, int EditIndex)
        {
            // A single point has no segment to draw, and the double-line code reads indices 0 and
            // 1 as well as the last two points.
            if (keyPointArray.Length < 2)
                return;
            double xRatio = 1;
            double yRatio = 1;
            // Pen width is scaled by the average of these two ratios. With ratios 1.0 and 0.5 the
            // average is 0.75, so a PenWidth of 4 draws 3 pixels wide.
            if (IsLastPoints)
            {
                if (tp.m_bolChangeSpinRatio)
                {
                    xRatio = tp.m_dxRatio * tp.m_dSpinRatio;
                    yRatio = tp.m_dyRatio * tp.m_dSpinRatio;
                }
                else
                    xRatio = yRatio = tp.panWindow.m_dSpinRatio;
            }
            else
            {
                if (!vx)
                {
                    xRatio = tp.m_dxRatio;
                    yRatio = tp.m_dyRatio;
                }
            }

            if (abu)
                gr.SmoothingMode = SmoothingMode.AntiAlias;

            Pen pen;
            if (kind == KindOfEdit.Polygon || (kind == KindOfEdit.Pen && editObject.ClosePenLine && !IsFirstPoints))
            {
                if (editObject.Fill)
                {
                    // Opacity is a percentage mapped onto the 0 to 255 alpha range. For example,
                    // 50 gives (int)127.5 = 127.
                    Brush brush = new SolidBrush(Color.FromArgb((int)(255.0 * editObject.BackColorOpacity / 100.0), (int)(editObject.BackColor.R), (int)(editObject.BackColor.G), (int)(editObject.BackColor.B)));
                    if (adw)
                    {
                        if (editObject.BrushKind == KindOfBrush.LinearGradientBrush || editObject.BrushKind == KindOfBrush.TextureBrush)
                        {
                            // In this state a gradient or texture brush is not built. A solid
                            // colour is drawn instead: the first gradient colour, or white for a
                            // texture.
                            if ((uy && EditIndex == xp - 1) || acq)
                            {
                                if (editObject.BrushKind == KindOfBrush.LinearGradientBrush)
                                    brush = new SolidBrush(editObject.CustomBrushColor1);
                                else
                                    brush = new SolidBrush(Color.White);

                            }
                            else
                            {
                                // Gradient and texture brushes are sized to the bounding box of
                                // the points. Any failure, or a null brush, falls back to a solid
                                // first colour so the fill is still drawn.
                                try
                                {
                                    int MinX = 0;
                                    int MaxX = 0;
                                    int MinY = 0;
                                    int MaxY = 0;

                                    GetObjectSize(keyPointArray, ref MinX, ref MaxX, ref MinY, ref MaxY);
                                    brush = GetCustomBrush(editObject.BrushKind, editObject.HatchStyle, editObject.CustomBrushColor1, editObject.CustomBrushColor2, (float)MinX, (float)MinY, (float)(MaxX - MinX), (float)(MaxY - MinY), editObject.LinearGradientMode, EditIndex, IsLastPoints);
                                    if (brush == null)
                                        brush = new SolidBrush(editObject.CustomBrushColor1);
                                }
                                catch
                                {
                                    brush = new SolidBrush(editObject.CustomBrushColor1);
                                }
                            }
                        }
                        else
                        {
                            // Brushes that do not depend on the shape's bounds get an empty
                            // rectangle. A null result falls back to the plain back colour with
                            // its opacity.
                            brush = GetCustomBrush(editObject.BrushKind, editObject.HatchStyle, editObject.CustomBrushColor1, editObject.CustomBrushColor2, 0f, 0f, 0f, 0f, editObject.LinearGradientMode, EditIndex, IsLastPoints);
                            if (brush == null)
                                brush = new SolidBrush(Color.FromArgb((int)(255.0 * editObject.BackColorOpacity / 100.0), (int)(editObject.BackColor.R), (int)(editObject.BackColor.G), (int)(editObject.BackColor.B)));
                        }
                    }
                    gr.FillPolygon(brush, keyPointArray);
                    brush.Dispose();
                }
            }
            // This average is reused for every width and arrow size below, so the whole stroke
            // scales evenly.
            float curXRatio = (float)((xRatio + yRatio) / 2.0);
            pen = new Pen(Color.FromArgb((int)(255.0 * editObject.ForeColorOpacity / 100.0), (int)(editObject.ForeColor.R), (int)(editObject.ForeColor.G), (int)(editObject.ForeColor.B)),
                editObject.PenWidth * curXRatio);
            if (editObject.Kind == KindOfEdit.Polygon)
            {
                // A polygon has no open ends. The caps only matter at the closing join, so they
                // follow the join style to avoid a visible notch.
                if (editObject.LineJoin == LineJoin.Round)
                    pen.StartCap = LineCap.Round; 
                else
                    pen.StartCap = LineCap.Flat;

                pen.LineJoin = editObject.LineJoin;

                if (editObject.LineJoin == LineJoin.Round)
                    pen.EndCap = LineCap.Round;
                else
                    pen.EndCap = LineCap.Flat;
            }
            else if (editObject.Kind == KindOfEdit.Pen)
            {
                pen.StartCap = editObject.StartLineCap;
                pen.LineJoin = editObject.LineJoin;
                pen.EndCap = editObject.EndLineCap;
            }
            else
            {
                // Under this state both caps are forced flat for the first and last segments. Then
                // no cap or arrow is drawn onto an unfinished polyline.
                if (wq == KindOfEdit.Polyline && acu && !adk && acw > 0 && (IsFirstPoints | IsLastPointsForPolyline))
                    pen.StartCap = LineCap.Flat;
                else
                {
                    if (editObject.Kind == KindOfEdit.Polyline && IsFirstPoints && !IsLastPointsForPolyline)
                    {
                        if (editObject.LineJoin == LineJoin.Round)
                            pen.StartCap = LineCap.Round;
                        else
                            pen.StartCap = LineCap.Square;
                    }
                    else
                    {
                        if (editObject.StartArrowCap)
                        {
                            if (editObject.Kind == KindOfEdit.Line || (editObject.Kind == KindOfEdit.Polyline))
                            {
                                // The arrowhead is an isosceles triangle with a 60 degree tip. Its
                                // base is 2 × tan 30° × length, so a size of 10 gives a width of
                                // about 11.55.
                                float arrowWidth = (float)(editObject.StartArrowCapSize * Math.Tan(30.0 * Math.PI / 180.0) * 2.0);
                                float arrowHeight = editObject.StartArrowCapSize;
                                // AdjustableArrowCap measures in multiples of the pen width.
                                // Dividing by PenWidth keeps the arrow's pixel size fixed. Thin
                                // filled arrows are halved and scaled instead, because a width
                                // under 2 would blow them up.
                                if (editObject.StartArrowCapFilled && pen.Width < 2.0)
                                {
                                    arrowWidth = (float)(arrowWidth / 2f * curXRatio);
                                    arrowHeight = (float)(arrowHeight / 2f * curXRatio);
                                }
                                else if (editObject.PenWidth > 1)
                                {
                                    arrowWidth = arrowWidth / editObject.PenWidth;
                                    arrowHeight = arrowHeight / editObject.PenWidth;
                                }

                                AdjustableArrowCap arrowCap = new AdjustableArrowCap(arrowWidth, arrowHeight, editObject.StartArrowCapFilled);
                                pen.CustomStartCap = arrowCap;
                            }
                            else
                            {
                                pen.StartCap = editObject.StartLineCap;
                            }
                        }
                        else
                            pen.StartCap = editObject.StartLineCap;
                    }
                }

                if (editObject.Kind == KindOfEdit.Polyline)
                {
                    pen.LineJoin = editObject.LineJoin;
                }

                if ((wq == KindOfEdit.Polyline && acu && !adk && acw > 0) & IsFirstPoints)
                    pen.EndCap = LineCap.Flat;
                else
                {
                    // b1 puts the end arrow on finished lines and polylines. b2 puts it on a
                    // polyline that is still being drawn, in the states the flags describe.
                    bool b1 = editObject.EndArrowCap && (editObject.Kind == KindOfEdit.Line || editObject.Kind == KindOfEdit.Polyline) && (!IsFirstPoints || (IsFirstPoints && IsLastPointsForPen));
                    bool b2 = editObject.EndArrowCap && ((acu && wq == KindOfEdit.Polyline && acw == 0) || (adk && wq == KindOfEdit.Polyline));
                    if (b1 || b2)
                    {
                        float arrowWidth = (float)(editObject.EndArrowCapSize * Math.Tan(30.0 * Math.PI / 180.0) * 2.0);
                        float arrowHeight = editObject.EndArrowCapSize;
                        if (editObject.EndArrowCapFilled && pen.Width < 2.0)
                        {
                            arrowWidth = (float)(arrowWidth / 2f * curXRatio);
                            arrowHeight = (float)(arrowHeight / 2f * curXRatio);
                        }
                        else if (editObject.PenWidth > 1)
                        {
                            arrowWidth = (float)(arrowWidth / editObject.PenWidth);
                            arrowHeight = (float)(arrowHeight / editObject.PenWidth);
                        }
                        AdjustableArrowCap arrowCap = new AdjustableArrowCap(arrowWidth, arrowHeight, editObject.EndArrowCapFilled);
                        pen.CustomEndCap = arrowCap;

                    }
                    else
                    {

                        if ((wq == KindOfEdit.Polyline && acu && !adk && acw > 0) & (IsFirstPoints | IsLastPointsForPolyline))
                            pen.EndCap = LineCap.Flat;
                        else if (!IsFirstPoints || (IsFirstPoints && IsLastPointsForPen) || (acu && wq == KindOfEdit.Polyline && acw == 0))
                            pen.EndCap = editObject.EndLineCap;
                        else
                            pen.EndCap = LineCap.Flat;
                    }
                }
            }

            pen.DashStyle = editObject.DashStyle;
            if (editObject.DashStyle == DashStyle.Custom)
            {
                pen.DashPattern = editObject.DashPattern;
            }
            // Double lines are drawn with a compound pen. Arrowheads are drawn separately as
            // short, wide strokes, and the main line is shortened so it does not poke through the
            // arrow tip.
            if (editObject.DoubleLine)
            {

                double tiltAngleR = 0;

                // The slope of the first segment. A vertical segment leaves it at 0; the X == X
                // branches below handle that case.
                if (keyPointArray[0].X != keyPointArray[1].X)
                {
                    tiltAngleR = (keyPointArray[1].Y - keyPointArray[0].Y) * 1.0 / (keyPointArray[1].X - keyPointArray[0].X);
                }
                int DoubleLineWidth2 = editObject.DoubleLineWidth2;
                // Limits the two outer bands to 90 percent of the stroke, so at least 10 percent
                // stays as the visible gap. For example, 60 and 50 become 60 and 30.
                if (editObject.DoubleLineWidth1 + DoubleLineWidth2 > 90)
                    DoubleLineWidth2 = 90 - editObject.DoubleLineWidth1;

                // The width of the arrow stroke. For example, PenWidth 10 with a larger band of 30
                // gives 10 × 30 / 100 × 1.2 = 3.6.
                float doubleLineGapFlow = (float)(editObject.PenWidth * Math.Max(editObject.DoubleLineWidth1, DoubleLineWidth2) / 100.0 * 1.2);
                // The single-line pen is not used in this branch. A new pen with an integer width
                // is created once the endpoints are adjusted.
                if (pen != null)
                    pen.Dispose();

                PointF[] startKeyPointArray = new PointF[] { keyPointArray[0], keyPointArray[1] };
                PointF[] endKeyPointArray = new PointF[] { keyPointArray[keyPointArray.Length - 2], keyPointArray[keyPointArray.Length - 1] };
                double multipleNumber = 0.8;
                // Wider arrow strokes get a smaller pullback factor, so the line is not cut back
                // too far from the tip.
                if (doubleLineGapFlow >= 40.0)
                    multipleNumber *= 0.5;
                else if (doubleLineGapFlow >= 20.0)
                    multipleNumber *= 0.7;
                // How far the line end is pulled back from the arrow tip. PenWidth 10 at ratio 1
                // gives 5 / 0.577 × 0.8 ≈ 6.93.
                double doubleLineGap = editObject.PenWidth*0.5 * curXRatio / Math.Tan(30.0 * Math.PI / 180.0) * multipleNumber;
                float compoundStart;
                float compoundEnd;
                PointF[] compoundKeyPointArray;
                if (editObject.StartArrowCap || editObject.EndArrowCap)
                {
                    double tiltAngleT = Math.Atan(tiltAngleR) * 180 / Math.PI;
                    double addWidth = 0;
                    double addHeight = 0;
                    if (editObject.StartArrowCap)
                    {
                        if (IsLastPointsForPolyline || !(IsFirstPoints && IsLastPointsForPen))
                        {
                            // A segment about one pixel long at the start point, aimed along the
                            // first segment. Its only job is to carry the custom arrow cap, which
                            // the wide pen renders at full size.
                            PointF[] arrowPointArray = new PointF[] { keyPointArray[0], new PointF((float)keyPointArray[0].X + 1, keyPointArray[0].Y + 1) };
                            Pen arrowPen = new Pen(Color.FromArgb((int)(255.0 * editObject.ForeColorOpacity / 100.0), (int)(editObject.ForeColor.R), (int)(editObject.ForeColor.G), (int)(editObject.ForeColor.B)), doubleLineGapFlow * curXRatio);
                            if (keyPointArray[0].X == keyPointArray[1].X)
                            {
                                arrowPointArray[1].X = keyPointArray[0].X;
                                if (keyPointArray[0].Y > keyPointArray[1].Y)
                                {
                                    arrowPointArray[1].Y = keyPointArray[0].Y - 1;
                                }
                            }
                            else if (keyPointArray[0].Y == keyPointArray[1].Y)
                            {
                                arrowPointArray[1].Y = keyPointArray[0].Y;
                                if (keyPointArray[0].X > keyPointArray[1].X)
                                {
                                    arrowPointArray[1].X = keyPointArray[0].X - 1;
                                }
                            }
                            else if (Math.Abs(tiltAngleT) < 45)
                            {
                                if (keyPointArray[0].X < keyPointArray[1].X)
                                    arrowPointArray[1].X = keyPointArray[0].X + 1;
                                else
                                    arrowPointArray[1].X = keyPointArray[0].X - 1;
                                arrowPointArray[0].Y = keyPointArray[0].Y;
                                addHeight = Math.Tan(Math.Abs(tiltAngleT * Math.PI / 180));
                                if (keyPointArray[0].Y < keyPointArray[1].Y)
                                    arrowPointArray[1].Y = (float)(keyPointArray[0].Y + addHeight);
                                else
                                    arrowPointArray[1].Y = (float)(keyPointArray[0].Y - addHeight);

                            }
                            else
                            {
                                if (keyPointArray[0].Y < keyPointArray[1].Y)
                                    arrowPointArray[1].Y = keyPointArray[0].Y + 1;
                                else
                                    arrowPointArray[1].Y = keyPointArray[0].Y - 1;
                                arrowPointArray[0].X = keyPointArray[0].X;
                                addWidth = Math.Tan(Math.Abs((90 - Math.Abs(tiltAngleT)) * Math.PI / 180));
                                if (keyPointArray[0].X < keyPointArray[1].X)
                                    arrowPointArray[1].X = (float)(keyPointArray[0].X + addWidth);
                                else
                                    arrowPointArray[1].X = (float)(keyPointArray[0].X - addWidth);

                            }

                            float arrowWidth = (float)(editObject.StartArrowCapSize * Math.Tan(30.0 * Math.PI / 180.0) * 2.0);
                            float arrowHeight = editObject.StartArrowCapSize;
                            if (editObject.StartArrowCapFilled && editObject.PenWidth * curXRatio < 5.0)
                            {
                                arrowWidth = (float)(arrowWidth / 2f * curXRatio);
                                arrowHeight = (float)(arrowHeight / 2f * curXRatio);
                            }
                            else if (editObject.PenWidth * curXRatio > 1.0)
                            {
                                arrowWidth = arrowWidth / doubleLineGapFlow;
                                arrowHeight = arrowHeight / doubleLineGapFlow;
                            }

                            AdjustableArrowCap arrowCap = new AdjustableArrowCap(arrowWidth, arrowHeight, editObject.StartArrowCapFilled);
                            arrowPen.CustomStartCap = arrowCap;

                            gr.DrawLines(arrowPen, arrowPointArray);
                            // Filled arrows, or a gap larger than the arrow, pull back to two
                            // pixels short of the scaled arrow length. The line then ends inside
                            // the arrow body.
                            if (editObject.StartArrowCapFilled || doubleLineGap > editObject.StartArrowCapSize * curXRatio - 2.0)
                                doubleLineGap = Convert.ToInt32(editObject.StartArrowCapSize * curXRatio - 2.0);
                            if (keyPointArray[0].X == keyPointArray[1].X)
                            {
                                addHeight = 0;
                                addWidth = doubleLineGap;
                            }
                            else if (keyPointArray[0].Y == keyPointArray[1].Y)
                            {
                                addHeight = doubleLineGap;
                                addWidth = 0;
                            }
                            else
                            {
                                // Splits the pullback along the segment direction. addHeight is
                                // applied to X and addWidth to Y, using the cosine and sine of the
                                // absolute slope angle.
                                addHeight = doubleLineGap * Math.Cos(Math.Abs(tiltAngleT) * Math.PI / 180);
                                addWidth = doubleLineGap * Math.Sin(Math.Abs(tiltAngleT) * Math.PI / 180);
                            }

                            // The new start point is clamped so it never moves past the second
                            // point. That keeps very short segments from reversing direction.
                            if (keyPointArray[0].X < keyPointArray[1].X)
                            {
                                if ((keyPointArray[0].X + Convert.ToInt32(addHeight)) > keyPointArray[1].X)
                                    startKeyPointArray[0].X = keyPointArray[1].X;
                                else
                                    startKeyPointArray[0].X = (keyPointArray[0].X + Convert.ToInt32(addHeight));
                            }
                            else
                            {
                                if ((keyPointArray[0].X - Convert.ToInt32(addHeight)) < keyPointArray[1].X)
                                    startKeyPointArray[0].X = keyPointArray[1].X;
                                else
                                    startKeyPointArray[0].X = (keyPointArray[0].X - Convert.ToInt32(addHeight));

                            }
                            if (keyPointArray[0].Y < keyPointArray[1].Y)
                            {
                                if ((keyPointArray[0].Y + Convert.ToInt32(addWidth)) > keyPointArray[1].Y)
                                    startKeyPointArray[0].Y = keyPointArray[1].Y;
                                else
                                    startKeyPointArray[0].Y = (keyPointArray[0].Y + Convert.ToInt32(addWidth));
                            }
                            else
                            {
                                if ((keyPointArray[0].Y - Convert.ToInt32(addWidth)) < keyPointArray[1].Y)
                                    startKeyPointArray[0].Y = keyPointArray[1].Y;
                                else
                                    startKeyPointArray[0].Y = (keyPointArray[0].Y - Convert.ToInt32(addWidth));
                            }
                        }
                    }

                    // Resets the gap, because the start-arrow code above may have overwritten it.
                    doubleLineGap = editObject.PenWidth * 0.5 * curXRatio / Math.Tan(30.0 * Math.PI / 180) * multipleNumber;
                    if (editObject.EndArrowCap)
                    {
                        if (!IsFirstPoints || (IsFirstPoints && IsLastPointsForPen) || (acu && wq == KindOfEdit.Polyline && acw == 0) || (adk && wq == KindOfEdit.Polyline))
                        {
                            int EndPointIndex = keyPointArray.Length - 2;
                            int EndPointIndex1 = keyPointArray.Length - 1;
                            double tiltAngleEndR = 0;
                            if (keyPointArray[EndPointIndex].X != keyPointArray[EndPointIndex1].X)
                            {
                                tiltAngleEndR = (keyPointArray[EndPointIndex1].Y - keyPointArray[EndPointIndex].Y) * 1.0 / (keyPointArray[EndPointIndex1].X - keyPointArray[EndPointIndex].X);
                            }
                            double tiltAngleEndT = Math.Atan(tiltAngleEndR) * 180 / Math.PI;
                            // This mirrors the start arrow. The tiny segment ends at the last
                            // point, so the custom end cap sits on the tip.
                            PointF[] arrowPointArray = new PointF[] { new PointF((float)keyPointArray[EndPointIndex1].X - 1, (float)keyPointArray[EndPointIndex1].Y - 1), new PointF((float)keyPointArray[EndPointIndex1].X, (float)keyPointArray[EndPointIndex1].Y) };
                            Pen arrowPen = new Pen(Color.FromArgb((int)(255.0 * editObject.ForeColorOpacity / 100.0), (int)(editObject.ForeColor.R), (int)(editObject.ForeColor.G), (int)(editObject.ForeColor.B)),  doubleLineGapFlow * curXRatio);
                            if (keyPointArray[EndPointIndex].X == keyPointArray[EndPointIndex1].X)
                            {
                                arrowPointArray[0].X = keyPointArray[EndPointIndex].X;
                                if (keyPointArray[EndPointIndex].Y > keyPointArray[EndPointIndex1].Y)
                                {
                                    arrowPointArray[0].Y = keyPointArray[EndPointIndex1].Y + 1;
                                }
                            }
                            else if (keyPointArray[EndPointIndex].Y == keyPointArray[EndPointIndex1].Y)
                            {
                                arrowPointArray[0].Y = keyPointArray[EndPointIndex].Y;
                                if (keyPointArray[EndPointIndex].X > keyPointArray[EndPointIndex1].X)
                                {
                                    arrowPointArray[0].X = keyPointArray[EndPointIndex1].X + 1;
                                }
                            }
                            else if (Math.Abs(tiltAngleEndT) < 45)
                            {
                                if (keyPointArray[EndPointIndex].X < keyPointArray[EndPointIndex1].X)
                                    arrowPointArray[0].X = keyPointArray[EndPointIndex1].X - 1;
                                else
                                    arrowPointArray[0].X = keyPointArray[EndPointIndex1].X + 1;
                                arrowPointArray[1].Y = keyPointArray[EndPointIndex1].Y;

                                addHeight = Math.Tan(Math.Abs(tiltAngleEndT * Math.PI / 180));
                                if (keyPointArray[EndPointIndex].Y < keyPointArray[EndPointIndex1].Y)
                                    arrowPointArray[0].Y = (float)(keyPointArray[EndPointIndex1].Y - addHeight);
                                else
                                    arrowPointArray[0].Y = (float)(keyPointArray[EndPointIndex1].Y + addHeight);
                            }
                            else
                            {
                                if (keyPointArray[EndPointIndex].Y < keyPointArray[EndPointIndex1].Y)
                                    arrowPointArray[0].Y = keyPointArray[EndPointIndex1].Y - 1;
                                else
                                    arrowPointArray[0].Y = keyPointArray[EndPointIndex1].Y + 1;
                                arrowPointArray[1].X = keyPointArray[EndPointIndex1].X;

                                addWidth = Math.Tan(Math.Abs((90 - Math.Abs(tiltAngleEndT)) * Math.PI / 180));
                                if (keyPointArray[EndPointIndex].X < keyPointArray[EndPointIndex1].X)
                                    arrowPointArray[0].X = (float)(keyPointArray[EndPointIndex1].X - addWidth);
                                else
                                    arrowPointArray[0].X = (float)(keyPointArray[EndPointIndex1].X + addWidth);
                            }

                            float arrowWidth = (float)(editObject.EndArrowCapSize * Math.Tan(30.0 * Math.PI / 180.0) * 2.0);
                            float arrowHeight = editObject.EndArrowCapSize;
                            if (editObject.EndArrowCapFilled && editObject.PenWidth * curXRatio < 5.0)
                            {
                                arrowWidth = (float)(arrowWidth / 2f * curXRatio);
                                arrowHeight = (float)(arrowHeight / 2f * curXRatio);
                            }
                            else if (editObject.PenWidth * curXRatio > 1.0)
                            {
                                arrowWidth = (float)(arrowWidth / doubleLineGapFlow);
                                arrowHeight = (float)(arrowHeight / doubleLineGapFlow);
                            }

                            AdjustableArrowCap arrowCap = new AdjustableArrowCap(arrowWidth, arrowHeight, editObject.EndArrowCapFilled);
                            arrowPen.CustomEndCap = arrowCap;

                            gr.DrawLines(arrowPen, arrowPointArray);
                            if (editObject.EndArrowCapFilled || doubleLineGap > editObject.EndArrowCapSize * curXRatio - 2.0)
                                doubleLineGap = Convert.ToInt32(editObject.EndArrowCapSize * curXRatio - 2.0);
                            if (keyPointArray[EndPointIndex].X == keyPointArray[EndPointIndex1].X)
                            {
                                addHeight = 0;
                                addWidth = doubleLineGap;
                            }
                            else if (keyPointArray[EndPointIndex].Y == keyPointArray[EndPointIndex1].Y)
                            {
                                addHeight = doubleLineGap;
                                addWidth = 0;
                            }
                            else
                            {
                                addHeight = doubleLineGap * Math.Cos(Math.Abs(tiltAngleEndT) * Math.PI / 180);
                                addWidth = doubleLineGap * Math.Sin(Math.Abs(tiltAngleEndT) * Math.PI / 180);
                            }

                            // Clamped against the second-to-last point, so the shortened end never
                            // passes it.
                            if (keyPointArray[EndPointIndex].X < keyPointArray[EndPointIndex1].X)
                            {
                                if ((keyPointArray[EndPointIndex1].X - Convert.ToInt32(addHeight)) < endKeyPointArray[0].X)
                                    endKeyPointArray[1].X = endKeyPointArray[0].X;
                                else
                                    endKeyPointArray[1].X = (keyPointArray[EndPointIndex1].X - Convert.ToInt32(addHeight));
                            }
                            else
                            {
                                if ((keyPointArray[EndPointIndex1].X + Convert.ToInt32(addHeight)) > endKeyPointArray[0].X)
                                    endKeyPointArray[1].X = endKeyPointArray[0].X;
                                else
                                    endKeyPointArray[1].X = (keyPointArray[EndPointIndex1].X + Convert.ToInt32(addHeight));

                            }
                            if (keyPointArray[EndPointIndex].Y < keyPointArray[EndPointIndex1].Y)
                            {
                                if ((keyPointArray[EndPointIndex1].Y - Convert.ToInt32(addWidth)) < endKeyPointArray[0].Y)
                                    endKeyPointArray[1].Y = endKeyPointArray[0].Y;
                                else
                                    endKeyPointArray[1].Y = (keyPointArray[EndPointIndex1].Y - Convert.ToInt32(addWidth));
                            }
                            else
                            {
                                if ((keyPointArray[EndPointIndex1].Y + Convert.ToInt32(addWidth)) > endKeyPointArray[0].Y)
                                    endKeyPointArray[1].Y = endKeyPointArray[0].Y;
                                else
                                    endKeyPointArray[1].Y = (keyPointArray[EndPointIndex1].Y + Convert.ToInt32(addWidth));
                            }
                        }
                    }
                }
                // The width is rounded to a whole number for the compound pen. Polygons and
                // arrowed ends get flat caps so nothing sticks out past the adjusted endpoints.
                pen = new Pen(Color.FromArgb((int)(255.0 * editObject.ForeColorOpacity / 100.0), (int)(editObject.ForeColor.R), (int)(editObject.ForeColor.G), (int)(editObject.ForeColor.B)),
                Convert.ToInt32(editObject.PenWidth * curXRatio));
                pen.DashStyle = editObject.DashStyle;
                if (editObject.DashStyle == DashStyle.Custom)
                    pen.DashPattern = editObject.DashPattern;
                pen.LineJoin = editObject.LineJoin;
                if (editObject.Kind == KindOfEdit.Polygon || editObject.StartArrowCap)
                    pen.StartCap = LineCap.Flat;
                else
                    pen.StartCap = editObject.StartLineCap;

                if (editObject.Kind == KindOfEdit.Polygon || editObject.EndArrowCap)
                    pen.EndCap = LineCap.Flat;
                else
                    pen.EndCap = editObject.EndLineCap;


                // The compound array draws two bands with a gap between them. Widths 30 and 30
                // give {0, 0.3, 0.7, 1}.
                compoundStart = editObject.DoubleLineWidth1 / 100f;
                compoundEnd = (100 - DoubleLineWidth2) / 100f;
                pen.CompoundArray = new float[] { 0f, compoundStart, compoundEnd, 1f };
                compoundKeyPointArray = new PointF[keyPointArray.Length];
                for (int i = 0; i < keyPointArray.Length; i++)
                {
                    if (i == 0)
                    {
                        // Only the endpoints that received an arrow use the shortened coordinates.
                        // All other points are copied unchanged.
                        if (editObject.StartArrowCap && (IsLastPointsForPolyline || !(IsFirstPoints && IsLastPointsForPen)))
                        {
                            compoundKeyPointArray[i].X = startKeyPointArray[0].X;
                            compoundKeyPointArray[i].Y = startKeyPointArray[0].Y;
                            continue;
                        }
                    }
                    if (i == keyPointArray.Length - 1)
                    {
                        if (editObject.EndArrowCap && (!IsFirstPoints || (IsFirstPoints && IsLastPointsForPen)))
                        {
                            compoundKeyPointArray[i].X = endKeyPointArray[1].X;
                            compoundKeyPointArray[i].Y = endKeyPointArray[1].Y;
                            continue;
                        }
                    }
                    compoundKeyPointArray[i].X = (float)keyPointArray[i].X;
                    compoundKeyPointArray[i].Y = (float)keyPointArray[i].Y;

                }


                if ((kind == KindOfEdit.Polygon || (kind == KindOfEdit.Pen && editObject.ClosePenLine)) && !IsFirstPoints)
                {
                    if (editObject.Fill && !IsFirstPoints)
                    {
                        // A solid back-colour outline is drawn under the compound stroke. The gap
                        // between the two bands then shows the fill colour rather than the picture
                        // beneath it.
                        Pen polygonPen = new Pen(Color.FromArgb((int)(255.0 * editObject.BackColorOpacity / 100.0), (int)(editObject.BackColor.R), (int)(editObject.BackColor.G), (int)(editObject.BackColor.B)),
                        Convert.ToInt32(editObject.PenWidth * curXRatio));
                        polygonPen.DashStyle = editObject.DashStyle;
                        polygonPen.LineJoin = editObject.LineJoin;
                        gr.DrawPolygon(polygonPen, compoundKeyPointArray);
                        polygonPen.Dispose();
                    }
                    gr.DrawPolygon(pen, compoundKeyPointArray);
                }
                else if (editObject.Kind == KindOfEdit.Polyline && editObject.CurveTension > 0)
                {
                    if (!IsFirstPoints)
                    {
                        // CurveTension is stored in tenths. For example, 5 gives a GDI+ tension of
                        // 0.5. No curve is drawn on the first-points pass.
                        float curveTension = editObject.CurveTension / 10f;
                        gr.DrawCurve(pen, compoundKeyPointArray, curveTension);
                    }
                }
                else
                    gr.DrawLines(pen, compoundKeyPointArray);
            }
            else
            {
                // Any drawing exception is swallowed, so one bad shape does not stop the rest of
                // the picture from painting.
                try
                {
                    if (kind == KindOfEdit.Polygon || (kind == KindOfEdit.Pen && editObject.ClosePenLine))
                        gr.DrawPolygon(pen, keyPointArray); //닫혀있음.
                    else if (editObject.Kind == KindOfEdit.Polyline && editObject.CurveTension > 0)
                    {
                        if (!IsFirstPoints)
                        {
                            float curveTension = editObject.CurveTension / 10f;
                            gr.DrawCurve(pen, keyPointArray, curveTension);
                        }
                    }
                    else
                        gr.DrawLines(pen, keyPointArray); //열려있음.
                }
                catch
                {
                }
            }

            if (pen != null)
                pen.Dispose();
            pen = null;
        }
#endif

        /// <summary>
        /// Draws an axis-aligned rectangle, plain or rounded, between left/right/top/bottom,
        /// optionally rotated about its centre and flipped. The graphics transform is replaced
        /// while drawing and restored before returning.
        /// </summary>
        private void DrawRectangle(Graphics gr, EDIT_OBJECT editObject, float left, float right, float top, float bottom, float rotateAngle, bool IsLastPoints, int EditIndex)
        {
            double xRatio = 1;
            double yRatio = 1;
            if (IsLastPoints)
            {
                if (tp.m_bolChangeSpinRatio)
                {
                    xRatio = tp.m_dxRatio * tp.m_dSpinRatio;
                    yRatio = tp.m_dyRatio * tp.m_dSpinRatio;
                }
                else
                    xRatio = yRatio = tp.panWindow.m_dSpinRatio;
            }
            else
            {
                if (!vx)
                {
                    xRatio = tp.m_dxRatio;
                    yRatio = tp.m_dyRatio;
                }
            }

            // Rotation resets the graphics transform and rotates about the shape centre. The
            // original transform is restored at the end of the method.
            Matrix matrixOld = gr.Transform;
            Matrix matrixNew = new Matrix();
            PointF CenterPoint = new PointF((float)(left + (right - left) / 2.0), (float)(top + (bottom - top) / 2.0));
            
            if (rotateAngle != 0)
            {
                gr.ResetTransform();
                matrixNew.RotateAt(rotateAngle, CenterPoint, MatrixOrder.Append);
                gr.Transform = matrixNew;
            }
            
            PointF flipPoint;
            flipPoint = new PointF();
            float flipAngle = 0;
            // The flip rotation is appended after any rotation, so both apply. ResetTransform
            // drops whatever transform the caller had set until it is restored.
            if (GetFlipHoriPoint(IsLastPoints, ref flipAngle, ref flipPoint) == true)
            {
                gr.ResetTransform();
                matrixNew.RotateAt(flipAngle, flipPoint, MatrixOrder.Append);
                gr.Transform = matrixNew;
            }

            // Fill brush. A custom brush is sized to the rectangle's bounds, and a null result
            // falls back to the solid back colour.
            Brush brush = new SolidBrush(Color.FromArgb((int)(255.0 * editObject.BackColorOpacity / 100.0), (int)(editObject.BackColor.R), (int)(editObject.BackColor.G), (int)(editObject.BackColor.B)));
            if (adw)
            {
                brush = GetCustomBrush(editObject.BrushKind, editObject.HatchStyle, editObject.CustomBrushColor1, editObject.CustomBrushColor2, left, top, right - left, bottom - top, editObject.LinearGradientMode, EditIndex, IsLastPoints);
                if (brush == null)
                    brush = new SolidBrush(Color.FromArgb((int)(255.0 * editObject.BackColorOpacity / 100.0), (int)(editObject.BackColor.R), (int)(editObject.BackColor.G), (int)(editObject.BackColor.B)));
            }

            // Only xRatio scales the pen here. Uneven x and y zoom therefore does not change this
            // outline's width along y.
            Pen pen = new Pen(Color.FromArgb((int)(255.0 * editObject.ForeColorOpacity / 100.0), (int)(editObject.ForeColor.R),
                           (int)(editObject.ForeColor.G), (int)(editObject.ForeColor.B)), (float)(editObject.PenWidth * xRatio));
            if (abu)
                gr.SmoothingMode = SmoothingMode.AntiAlias;
            if (editObject.RoundRectangleRadius == 0)
            {
                if (editObject.Fill)
                    gr.FillRectangle(brush, left, top, right - left, bottom - top);
                gr.DrawRectangle(pen, left, top, right - left, bottom - top);
            }
            else
            {
                // Four corner arcs of diameter 2r, added clockwise from the top-left at 180°,
                // 270°, 0° and 90°. CloseFigure joins them with the straight sides. A radius above
                // half the width or height makes the arcs overlap.
                float radius = (float)(editObject.RoundRectangleRadius * xRatio);
                float tWidth = right - left;
                float tHeight = bottom - top;

                GraphicsPath drawPath = new GraphicsPath();
                RectangleF circle = new RectangleF(left, top, radius * 2f, radius * 2f);
                // call StartFigure to draw an unconnected arc
                drawPath.StartFigure();

                // add the arcs that compose the rectangle

                drawPath.AddArc(circle, 180, 90);

                circle = new RectangleF(left + tWidth - radius * 2f, top, radius * 2f, radius * 2f);
                drawPath.AddArc(circle, 270, 90);

                circle = new RectangleF(left + tWidth - radius * 2f, top + tHeight - radius * 2f, radius * 2f, radius * 2f);
                drawPath.AddArc(circle, 0, 90);

                circle = new RectangleF(left, top + tHeight - radius * 2f, radius * 2f, radius * 2f);
                drawPath.AddArc(circle, 90, 90);

                // call CloseFigure to complete the arc
                drawPath.CloseFigure();

                // draw it to the display...
                if (editObject.Fill)
                    gr.FillPath(brush, drawPath);
                gr.DrawPath(pen, drawPath);
                if (drawPath != null)
                    drawPath.Dispose();
                drawPath = null;
            }

            pen.Dispose();
            brush.Dispose();
            matrixNew.Dispose();
            gr.Transform = matrixOld;
        }

        /// <summary>
        /// Draws an ellipse inside the given bounds, optionally rotated about its centre and
        /// flipped. It follows the same transform handling as DrawRectangle.
        /// </summary>
        private void DrawElipse(Graphics gr, EDIT_OBJECT editObject, float left, float right, float top, float bottom, float rotateAngle, bool IsLastPoints, int EditIndex)
        {

            double xRatio = 1;
            double yRatio = 1;
            double curXRatio = 1;
            if (IsLastPoints)
            {
                if (tp.m_bolChangeSpinRatio)
                {
                    xRatio = tp.m_dxRatio * tp.m_dSpinRatio;
                    yRatio = tp.m_dyRatio * tp.m_dSpinRatio;
                }
                else
                    xRatio = yRatio = tp.panWindow.m_dSpinRatio;
            }
            else
            {
                if (!vx)
                {
                    xRatio = tp.m_dxRatio;
                    yRatio = tp.m_dyRatio;
                }
            }

            Matrix matrixOld = gr.Transform;
            Matrix matrixNew = new Matrix();
            if (rotateAngle != 0)
            {
                PointF CenterPoint = new PointF((float)(left + (right - left) / 2.0), (float)(top + (bottom - top) / 2.0));
                gr.ResetTransform();
                matrixNew.RotateAt(rotateAngle, CenterPoint, MatrixOrder.Append);
                gr.Transform = matrixNew;
            }

            PointF flipPoint;
            flipPoint = new PointF();
            float flipAngle = 0;
            if (GetFlipHoriPoint(IsLastPoints, ref flipAngle, ref flipPoint) == true)
            {
                gr.ResetTransform();
                matrixNew.RotateAt(flipAngle, flipPoint, MatrixOrder.Append);
                gr.Transform = matrixNew;
            }

            Brush brush = new SolidBrush(Color.FromArgb((int)(255.0 * editObject.BackColorOpacity / 100.0), (int)(editObject.BackColor.R), (int)(editObject.BackColor.G), (int)(editObject.BackColor.B)));
            if (adw)
            {
                brush = GetCustomBrush(editObject.BrushKind, editObject.HatchStyle, editObject.CustomBrushColor1, editObject.CustomBrushColor2, left, top, right - left, bottom - top, editObject.LinearGradientMode, EditIndex, IsLastPoints);
                if (brush == null)
                    brush = new SolidBrush(Color.FromArgb((int)(255.0 * editObject.BackColorOpacity / 100.0), (int)(editObject.BackColor.R), (int)(editObject.BackColor.G), (int)(editObject.BackColor.B)));
            }

            if (abu)
                gr.SmoothingMode = SmoothingMode.AntiAlias;

            if (editObject.Fill)
                gr.FillEllipse(brush, left, top, right - left, bottom - top);

            // The outline uses the smaller of the two ratios, so a stretched zoom does not thicken
            // the ellipse edge. Otherwise the width stays at ratio 1.
            if (!vx)
            {
                if (xRatio <= yRatio)
                {
                    curXRatio = xRatio;
                }
                else if (xRatio > yRatio)
                {
                    curXRatio = yRatio;

                }
            }

            Pen pen = new Pen(Color.FromArgb((int)(255.0 * editObject.ForeColorOpacity / 100.0), (int)(editObject.ForeColor.R), (int)(editObject.ForeColor.G), (int)(editObject.ForeColor.B)), (float)(editObject.PenWidth * curXRatio));
            gr.DrawEllipse(pen, left, top, right - left, bottom - top);

            pen.Dispose();
            brush.Dispose();
            matrixNew.Dispose();
            gr.Transform = matrixOld;

        }

        /// <summary>
        /// Builds a pixel-sized font scaled by dSpinRaio. Bold replaces Regular, and the other
        /// styles are OR-ed in.
        /// </summary>
        internal Font GetCustomFont(string szFamilyName, float szSize, bool isBold, bool isItalic, bool underline, bool strikeout, double dSpinRaio)
        {
            FontStyle style = FontStyle.Regular;
            if (isBold)
                style = FontStyle.Bold;
            if (isItalic)
                style = style | FontStyle.Italic;
            if (strikeout)
                style = style | FontStyle.Strikeout;
            if (underline)
                style = style | FontStyle.Underline;
            Font font;
            try
            {
                // For example, size 12 with a ratio of 1.5 gives an 18-pixel font.
                font = new Font(szFamilyName, (float)(szSize * dSpinRaio), style, GraphicsUnit.Pixel);
            }
            catch
            {
                // If the family or size is rejected, the default family at 16 pixels is used,
                // scaled the same way and keeping the style.
                font = new Font(aa.MenuText.Ү(), (float)(16 * dSpinRaio), style, GraphicsUnit.Pixel);
            }

            return font;
        }
    }
}
