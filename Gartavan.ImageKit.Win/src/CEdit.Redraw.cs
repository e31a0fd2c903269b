/*
 * Draws the editing objects onto a Graphics surface: the shape being dragged, the rubber-band box,
 * the selected objects and every stored object in tx, and also lays out the text-entry box and
 * keeps the undo lists. Each drawing path works in one of two coordinate modes chosen by
 * useOutputScale: values passed through the RatioOfSize overloads of ts.bw/ts.bx, or through
 * linkScale when tp.rn is set, versus the single-argument overloads. DrawAllObjects loops over tx
 * and sends each object to DrawObjectPoints (kinds for which IsLineKind is true) or DrawObjectBox
 * (the rest), which convert DrawPoints and call DrawShape, DrawRectangle, DrawElipse,
 * DrawTextObject or DrawImageObject. When tp.sourceView is set and tp.rn is true, the selection,
 * kind, angle and other state are read from tp.sourceView.mz instead of from this instance.
 * PushUndoState and TrimUndoList keep wh/adh and the redo lists wi/adi in step.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Gartavan.ImageKit.Win
{
    // Editing 클래스
    public partial class CEdit : IDisposable
    {
        // 편집된 이미지에 있는 편집 개체를 다시 그려주는 함수
        internal void DrawDraggedObject(Graphics g, bool useOutputScale)
        {
            // Two endpoints, filled below from (ub, ud) and (uc, ue).
            Point[] pt = new Point[2];

            // Nothing is drawn when tp.oz and tp.lr are set, ImageState is nonzero and sizeMode is
            // FitPage or any later value of the enum; DrawRubberBandBox and DrawSelectedBox start
            // with the same check.
            if (tp.oz && tp.ImageState != 0)
            {
                if (tp.sizeMode >= ImageKit.SizeMode.FitPage && tp.lr)
                    return;
            }


            // Checked before anything else because DrawTrackingPoints also does the drawing setup. Its result is
            // passed through to DrawShape below.
            bool getrw = !DrawTrackingPoints(g, useOutputScale);


            // The drag preview is drawn only while tp.oz is clear and the current kind wq is not
            // Pen.
            if (!tp.oz && wq != KindOfEdit.Pen)
            {
                if (ua || uy)
                {
                    // vx is cleared here; DrawObjectPoints and DrawObjectBox test vx to decide
                    // between subtracting ug/ui and calling ts.bw/ts.bx, so later stored-object
                    // draws take the ts path.
                    vx = false;

                    // Output mode uses the RatioOfSize overloads; screen mode uses the
                    // single-argument overloads. pt[0] comes from (ub, ud) and pt[1] from (uc,
                    // ue).
                    if (useOutputScale)
                    {
                        pt[0].X = ts.bw(ub, tp.panWindow.RatioOfSize);
                        pt[0].Y = ts.bx(ud, tp.panWindow.RatioOfSize);
                        pt[1].X = ts.bw(uc, tp.panWindow.RatioOfSize);
                        pt[1].Y = ts.bx(ue, tp.panWindow.RatioOfSize);
                    }
                    else
                    {
                        pt[0].X = ts.bw(ub);
                        pt[0].Y = ts.bx(ud);
                        pt[1].X = ts.bw(uc);
                        pt[1].Y = ts.bx(ue);
                    }

                    // If both converted endpoints land on the same point, the method returns
                    // before a preview object is built.
                    if (pt[0].X == pt[1].X && pt[0].Y == pt[1].Y)
                        return;

                    // Every branch below reads tempObject.Kind, so this call has to come before
                    // them.
                    BuildPreviewObject();

                    #region Polyline 편집그리기1

                    // Handles the second click of a polyline. If CalculateFanBaseLine() fails, the pending points are
                    // discarded so the next click starts a new line.
                    if (adk && tempObject.Kind == KindOfEdit.Polyline)
                    {
                        // Only applies when exactly two points are collected in ty; with one point
                        // or three or more, the code below is used instead.
                        if (ty.Count == 2)
                        {
                            // adl records that CalculateFanBaseLine has already succeeded for the
                            // current pair, so the calculation runs once and later redraws only
                            // repaint.
                            if (!adl)
                            {
                                if (CalculateFanBaseLine())
                                    adl = true;
                                else
                                {
                                    // Failure path: adl and vy are cleared and ty is emptied and
                                    // shrunk, so ty.Count no longer equals 2 on the next redraw.
                                    adl = false;
                                    vy = false;
                                    ty.Clear();
                                    ty.TrimExcess();
                                }
                            }

                            // Once two points exist, PaintFanPreview and RenderFan draw the line themselves, and the
                            // generic shape path below is skipped.
                            PaintFanPreview(g);
                            // Returning here keeps DrawShape from also drawing the same line.
                            RenderFan(g);
                            return;
                        }
                    }

                    // Second polyline mode: acy is set here, and DrawAllObjects later calls
                    // AddMultiLines only when acu, acy and acz are all set.
                    if (acu && tempObject.Kind == KindOfEdit.Polyline && ty.Count == 2)
                    {
                        acy = true;
                        DrawMultiLinesPreview(g, tempObject, useOutputScale);
                        return;
                    }


                    // With agg above zero, a polyline is drawn as a connected path. With one point
                    // in ty, only the dragged segment pt is drawn; otherwise every stored point is
                    // followed by the live end point.
                    if (tempObject.Kind == KindOfEdit.Polyline && agg > 0)
                    {

                        Point[] ptProc = new Point[2];

                        if (ty.Count == 1)
                        {
                            ptProc = pt;
                        }
                        else
                        {
                            // One slot more than ty holds, for the live end point. Example: ty has
                            // 3 points, so ptProc has 4 entries: indices 0 to 2 from ty and index
                            // 3 from pt[1].
                            ptProc = new Point[ty.Count + 1];

                            for (int i = 0; i < ty.Count; i++)
                            {
                                ptProc[i].X = ts.bw(ty[i].X);
                                ptProc[i].Y = ts.bx(ty[i].Y);
                            }



                            ptProc[ty.Count].X = pt[1].X;     // 마지막  x 
                            ptProc[ty.Count].Y = pt[1].Y;     // 마지막 y 

                        }
                        DrawLineCurve(g, tempObject, ptProc, false);


                        return;
                    }
                    #endregion


                    // Generic path: DrawShape gets the two endpoints, the current kind wq, angle 0
                    // and the getrw value from DrawTrackingPoints. The last argument is -1 here,
                    // while the stored-object callers pass an index into tx.
                    DrawShape(g, tempObject, pt, wq, 0, true, getrw, true, useOutputScale, -1);
                }
            }

        }

        // 화살표 선 끝의 연장 되는 선 길이 계산
        // 화살표 선 그리는 것과 겹치지 않기 위함  
        private Point GetArrowLineStart(EDIT_OBJECT editObject, Point[] points)
        {
            // Returns a point moved from points[0] toward points[1] by an arrow-length distance,
            // clamped so that neither coordinate goes past points[1].
            Point pt = new Point();

            // Mean of the two zoom ratios. Example: 1.0 and 2.0 give fScale 1.5.
            float fScale = (float)(tp.fZoomRatioX + tp.fZoomRatioY) / 2;
            int endDoub = editObject.DoubleLineWidth2;
            // The two double-line percentages are capped at a sum of 90. Example: DoubleLineWidth1
            // 60 and DoubleLineWidth2 50 give endDoub 30.
            if (editObject.DoubleLineWidth1 + endDoub > 90)
            {
                endDoub = 90 - editObject.DoubleLineWidth1;
            }
            // PenWidth times the larger percentage, divided by 100, times 1.2. Example: PenWidth
            // 20 and a maximum of 60 give 20 * 60 / 100 * 1.2 = 14.4.
            float fWidth = (float)(editObject.PenWidth * Math.Max(editObject.DoubleLineWidth1, endDoub) / 100.0 * 1.2);

            // Factor 0.8, lowered to 0.4 when fWidth is 40 or more and to 0.56 when fWidth is 20
            // or more.
            double least = 0.8;
            if (fWidth >= 40)
                least *= 0.5;
            else if (fWidth >= 20)
                least *= 0.7;

            // Half the scaled pen width divided by tan 30° (about 0.577), times least. Example:
            // PenWidth 10, fScale 1, least 0.8 give 5 / 0.577 * 0.8, about 6.93.
            double arrowSize = (editObject.PenWidth * 0.5 * fScale) / Math.Tan(30 * Math.PI / 180) * least;

            double dDeg = 0;
            // Slope of the segment. A vertical segment keeps dDeg at 0 here and is handled by its
            // own branch below.
            if (points[0].X != points[1].X)
                dDeg = ((points[1].Y - points[0].Y) * 1.0 / (points[1].X - points[0].X));

            // Slope converted to an angle in degrees, between -90 and 90.
            double dTan = Math.Atan(dDeg) * 180 / Math.PI;

            double difX = 0;
            double difY = 0;

            // A filled start cap, or an arrow longer than StartArrowCapSize * fScale - 2, is
            // replaced by that value rounded to an integer. Example: cap size 10 at fScale 1 gives
            // 8.
            if (editObject.StartArrowCapFilled || arrowSize > editObject.StartArrowCapSize * fScale - 2)
                arrowSize = Convert.ToInt32(editObject.StartArrowCapSize * fScale - 2);


            // Vertical and horizontal segments put the whole length on one axis. Other segments
            // split it by cos and sin of the absolute angle, so difX and difY are never negative
            // and the direction comes from the comparisons below.
            if (points[0].X == points[1].X)
            {
                difX = 0;
                difY = arrowSize;
            }
            else if (points[0].Y == points[1].Y)
            {
                difX = arrowSize;
                difY = 0;
            }
            else
            {
                difX = arrowSize * Math.Cos(Math.Abs(dTan) * Math.PI / 180);
                difY = arrowSize * Math.Sin(Math.Abs(dTan) * Math.PI / 180);
            }


            // Steps X from points[0] toward points[1] and stops at points[1]. Example: points[0].X
            // 0, points[1].X 5, difX 7 give pt.X 5 rather than 7. Equal X values leave pt.X at
            // points[0].X.
            if (points[0].X < points[1].X)
            {
                if ((points[0].X + Convert.ToInt32(difX)) > points[1].X)
                    pt.X = points[1].X;
                else
                    pt.X = points[0].X + Convert.ToInt32(difX);
            }
            else
            {
                if ((points[0].X - Convert.ToInt32(difX)) < points[1].X)
                    pt.X = points[1].X;
                else
                    pt.X = points[0].X - Convert.ToInt32(difX);
            }


            // Same stepping and clamping for Y, taken on its own, so each axis is clamped
            // separately.
            if (points[0].Y < points[1].Y)
            {
                if ((points[0].Y + Convert.ToInt32(difY)) > points[1].Y)
                    pt.Y = points[1].Y;
                else
                    pt.Y = points[0].Y + Convert.ToInt32(difY);
            }
            else
            {
                if ((points[0].Y - Convert.ToInt32(difY)) < points[1].Y)
                    pt.Y = points[1].Y;
                else
                    pt.Y = points[0].Y - Convert.ToInt32(difY);
            }

            return pt;
        }

        // 편집된 이미지에 있는 편집 개체 중에서 하나의 개체만 다시 그려주는 함수
        internal void DrawSelectedPoints(Graphics g, int index, bool useOutputScale)
        {
            // An empty tz returns at once; otherwise index has to be valid for both tz and ur.
            if (tz.Count == 0)
                return;

            EDIT_OBJECT editObject;
            Point[] pt;

            // ur[index] is used as an index into tx, while tz[index] gives the point list for the
            // same selection slot.
            editObject = tx[ur[index]];

            pt = new Point[tz[index].Count];

            vx = false;

            if (!tp.oz)
            {
                // A point list with fewer than two entries draws nothing.
                if (tz[index].Count >= 2)
                {
                    // Drawn only while uy is set or ux is one of 111, 234 or 59.
                    if (uy || ux == 111 || ux == 234 || ux == 59)
                    {
                        for (int i = 0; i < tz[index].Count; i++)
                        {
                            if (useOutputScale)
                            {
                                // When rn is set, output coordinates are the image coordinates
                                // scaled by linkScale and then converted with bw/bx, not with the RatioOfSize
                                // overloads.
                                if (tp.rn)
                                {
                                    pt[i].X = ts.bw(System.Convert.ToInt32(tz[index][i].X * tp.linkScale));
                                    pt[i].Y = ts.bx(System.Convert.ToInt32(tz[index][i].Y * tp.linkScale));
                                }
                                else
                                {
                                    pt[i].X = ts.bw(tz[index][i].X, tp.panWindow.RatioOfSize);
                                    pt[i].Y = ts.bx(tz[index][i].Y, tp.panWindow.RatioOfSize);
                                }
                            }

                            else
                            {
                                pt[i].X = ts.bw(tz[index][i].X);
                                pt[i].Y = ts.bx(tz[index][i].Y);
                            }
                        }

                        // acq is set true on the two selected-object paths (here and
                        // DrawSelectedBox) and false in DrawRubberBandBox, DrawObjectPoints and
                        // DrawObjectBox before the shared drawing routines are called.
                        acq = true;
                        // Uses the object's own Kind and Angle, and its position ur[index] in tx,
                        // with points from tz rather than from DrawPoints.
                        DrawShape(g, editObject, pt, editObject.Kind, editObject.Angle, false, false, false, useOutputScale, ur[index]);
                    }
                }

            }
        }

        // 편집된 이미지에 있는 편집 개체를 그려줌...
        // 편집 개체를 그려주기 전에 Graphics이 미리 설정되어 있어야 함
        internal void DrawRubberBandBox(Graphics g, KindOfEdit kind, bool useOutputScale)
        {
            // ix/iy and ex/ey hold the two converted corners; bx/by and cx/cy hold the smaller and
            // larger value on each axis after ordering.
            float ix = 0;
            float iy = 0;
            float ex = 0;
            float ey = 0;
            float bx = 0;
            float by = 0;
            float cx = 0;
            float cy = 0;

            if (tp.oz && tp.ImageState != 0)
            {
                if (tp.sizeMode >= ImageKit.SizeMode.FitPage && tp.lr)
                    return;
            }


            // Half-pixel offset when wr is odd, except for MultiSelect. Example: wr 3 adds 0.5 to
            // each corner before conversion; wr 2 adds nothing.
            float offset = 0;
            if (kind != KindOfEdit.MultiSelect)
            {
                if (wr % 2 != 0)
                    offset = 0.5f;
            }

            // Runs when a source view is linked with tp.rn set, or when tp.oz is clear and any of
            // ua, vz or uy is set.
            if ((tp.sourceView != null && tp.rn) || (!tp.oz && (ua || vz || uy)))
            {
                vx = false;

                if (useOutputScale)
                {
                    if (tp.rn)
                    {
                        // linkScale is applied before ts.bw/ts.bx. Example: ub 10, offset 0.5,
                        // linkScale 2 pass 21 to ts.bw.
                        ix = ts.bw((float)((ub + offset) * tp.linkScale));
                        iy = ts.bx((float)((ud + offset) * tp.linkScale));
                        ex = ts.bw((float)((uc + offset) * tp.linkScale));
                        ey = ts.bx((float)((ue + offset) * tp.linkScale));
                    }

                    else
                    {
                        ix = ts.bw(((ub) + offset), tp.panWindow.RatioOfSize);
                        iy = ts.bx(((ud) + offset), tp.panWindow.RatioOfSize);
                        ex = ts.bw(((uc) + offset), tp.panWindow.RatioOfSize);
                        ey = ts.bx(((ue) + offset), tp.panWindow.RatioOfSize);
                    }
                }
                else
                {
                    ix = ts.bw(((ub) + offset));
                    iy = ts.bx(((ud) + offset));
                    ex = ts.bw(((uc) + offset));
                    ey = ts.bx(((ue) + offset));
                }


                // Both corners on the same point: nothing is drawn.
                if (ix == ex && iy == ey)
                    return;

                // Orders the corners. Example: ix 50 and ex 20 give bx 20 and cx 50, and the same
                // is done for Y.
                if (ix > ex)
                {
                    bx = ex;
                    cx = ix;
                }
                else
                {
                    bx = ix;
                    cx = ex;
                }

                if (iy > ey)
                {
                    by = ey;
                    cy = iy;
                }
                else
                {
                    by = iy;
                    cy = ey;
                }

                float angle = 0;

                acq = false;

                // While sourceView is active with rn set, the shape, its angle and its kind all come from
                // sourceView.mz instead of from this instance.
                if ((tp.sourceView != null && tp.rn))
                {
                    angle = tp.sourceView.mz.ve;
                    tempObject = tp.sourceView.mz.uk;

                    // Only Rectangle, RoundRectangle, Ellipse, Text, Stamp and Image draw anything
                    // here. The index passed is xp - 1, and rectangles and ellipses get true in
                    // place of useOutputScale.
                    switch (tp.sourceView.mz.uk.Kind)
                    {
                        case KindOfEdit.Rectangle:
                        case KindOfEdit.RoundRectangle:
                            DrawRectangle(g, tempObject, bx, cx, by, cy, angle, true, xp - 1);
                            break;
                        case KindOfEdit.Ellipse:
                            DrawElipse(g, tempObject, bx, cx, by, cy, angle, true, xp - 1);
                            break;
                        case KindOfEdit.Text:
                        case KindOfEdit.Stamp:
                            DrawTextObject(g, tempObject, bx, cx, by, cy, angle, useOutputScale, xp - 1);
                            break;
                        case KindOfEdit.Image:
                            DrawImageObject(g, tempObject, xp - 1, bx, cx, by, cy, angle, useOutputScale);
                            break;
                    }
                }
                else
                {
                    // With uy set, the stored selectedObject and its angle ve are used; otherwise
                    // a fresh preview object is built and the angle stays 0.
                    if (uy)
                    {
                        tempObject = selectedObject;
                        angle = ve;
                    }
                    else
                        BuildPreviewObject();

                    switch (kind)
                    {
                        case KindOfEdit.Rectangle:
                        case KindOfEdit.RoundRectangle:
                            // With ua set, the index passed is tx.Count, one past the last stored
                            // object; otherwise it is xp - 1. The ellipse case below makes the
                            // same choice.
                            if (ua)
                                DrawRectangle(g, tempObject, bx, cx, by, cy, angle, useOutputScale, tx.Count);
                            else
                                DrawRectangle(g, tempObject, bx, cx, by, cy, angle, useOutputScale, xp - 1);
                            break;
                        case KindOfEdit.Ellipse:
                            if (ua)
                                DrawElipse(g, tempObject, bx, cx, by, cy, angle, useOutputScale, tx.Count);
                            else
                                DrawElipse(g, tempObject, bx, cx, by, cy, angle, useOutputScale, xp - 1);
                            break;
                        case KindOfEdit.Text:
                        case KindOfEdit.Stamp:
                            // Text and Stamp draw no shape here: when wa is set, the text box wb
                            // is placed over the box instead. Convert.ToInt32 rounds halves to the
                            // nearest even integer, so 2.5 becomes 2.
                            if (wa)
                                LayoutTextBox(g, wt, backColor, System.Convert.ToInt32(bx), System.Convert.ToInt32(cx), System.Convert.ToInt32(by), System.Convert.ToInt32(cy), fill, useOutputScale);
                            break;
                        case KindOfEdit.Image:
                            // An Image box draws only a dashed frame, through DrawDashedFrame,
                            // which also stores the rectangle in selectedRect.
                            DrawDashedFrame(g, System.Convert.ToInt32(bx), System.Convert.ToInt32(cx), System.Convert.ToInt32(by), System.Convert.ToInt32(cy), useOutputScale);
                            break;
                    }
                }

            }
        }

        /// <summary>
        /// Like DrawSelectedPoints above, but for two-point shapes, redrawn from the first
        /// two saved points of the selection entry.
        /// </summary>
        private void DrawSelectedBox(Graphics g, int index, bool useOutputScale)
        {
            if (tz.Count == 0)
                return;

            EDIT_OBJECT editObject;

            float ix = 0;
            float iy = 0;
            float ex = 0;
            float ey = 0;

            // As in DrawSelectedPoints, ur[index] picks the object in tx and tz[index] gives its
            // saved points.
            editObject = tx[ur[index]];

            if (tp.oz && tp.ImageState != 0)
            {
                if (tp.sizeMode >= ImageKit.SizeMode.FitPage && tp.lr)
                    return;
            }

            // The half-pixel offset comes from the object's own PenWidth here, not from wr as in
            // DrawRubberBandBox.
            float offset = 0;
            if (editObject.PenWidth % 2 != 0)
                offset = 0.5f;

            if (!tp.oz)
            {
                // Drawn only while tp.oz is clear and any of ua, vz or uy is set or ux is 111, 234
                // or 59.
                if (ua || vz || uy || ux == 111 || ux == 234 || ux == 59)
                {
                    vx = false;

                    if (useOutputScale)
                    {
                        if (tp.rn)
                        {
                            ix = ts.bw((float)((tz[index][0].X + offset) * tp.linkScale));
                            iy = ts.bx((float)((tz[index][0].Y + offset) * tp.linkScale));
                            ex = ts.bw((float)((tz[index][1].X + offset) * tp.linkScale));
                            ey = ts.bx((float)((tz[index][1].Y + offset) * tp.linkScale));
                        }

                        else
                        {
                            ix = ts.bw((tz[index][0].X + offset), tp.panWindow.RatioOfSize);
                            iy = ts.bx((tz[index][0].Y + offset), tp.panWindow.RatioOfSize);
                            ex = ts.bw((tz[index][1].X + offset), tp.panWindow.RatioOfSize);
                            ey = ts.bx((tz[index][1].Y + offset), tp.panWindow.RatioOfSize);
                        }
                    }
                    else
                    {
                        // In screen mode with ux of 111, 234 or 59, the corners come from the
                        // object's own DrawPoints instead of from tz.
                        if (ux == 111 || ux == 234 || ux == 59)
                        {
                            ix = ts.bw(editObject.DrawPoints[0].X + offset);
                            iy = ts.bx(editObject.DrawPoints[0].Y + offset);
                            ex = ts.bw(editObject.DrawPoints[1].X + offset);
                            ey = ts.bx(editObject.DrawPoints[1].Y + offset);
                        }
                        else
                        {
                            ix = ts.bw(tz[index][0].X + offset);
                            iy = ts.bx(tz[index][0].Y + offset);
                            ex = ts.bw(tz[index][1].X + offset);
                            ey = ts.bx(tz[index][1].Y + offset);
                        }
                    }

                    // Selected-object path, as in DrawSelectedPoints.
                    acq = true;

                    switch (editObject.Kind)
                    {
                        case KindOfEdit.Rectangle:
                        case KindOfEdit.RoundRectangle:
                            DrawRectangle(g, editObject, ix, ex, iy, ey, editObject.Angle, useOutputScale, ur[index]);
                            break;
                        case KindOfEdit.Ellipse:
                            DrawElipse(g, editObject, ix, ex, iy, ey, editObject.Angle, useOutputScale, ur[index]);
                            break;
                        case KindOfEdit.Text:
                        case KindOfEdit.Stamp:
                            // Text, Stamp and Image are drawn here only while tp.rn is set;
                            // otherwise this method draws nothing for them.
                            if (tp.rn)
                            {
                                // For ux between 21 and 49 (the resize handles), the font size is
                                // taken from the per-object list acg in sourceView.mz, so text follows the
                                // resized box.
                                if (tp.sourceView.mz.ux > 20 && tp.sourceView.mz.ux < 50)
                                    editObject.FontSize = tp.sourceView.mz.acg[ur[index]];

                                DrawTextObject(g, editObject, ix, ex, iy, ey, editObject.Angle, true, ur[index]);
                            }
                            break;
                        case KindOfEdit.Image:
                            if (tp.rn)
                                DrawImageObject(g, editObject, ur[index], ix, ex, iy, ey, editObject.Angle, true);
                            break;
                    }
                }

            }

        }

        // 편집 텍스트박스를 생성
        internal void CreateTextBox()
        {
            // The text box starts at 10×10. Its real position and size are set later by
            // LayoutTextBox.
            int left = ts.bw(ub);
            int top = ts.bx(ud);

            // The counterpart is ReleaseTextBox, which disposes wb and sets it to null.
            wb = new RichTextBox();
            // The ImeModeChanged handler copies the IME mode back into imeMode, so the next box opens
            // in the same input language.
            wb.ImeModeChanged += TextBoxImeModeChanged;
            // Click is forwarded to tp, and a right-button MouseUp commits the text; TextChanged
            // and MouseMove go to handlers outside this document.
            wb.Click += TextBoxClick;
            wb.MouseUp += NewTextBoxMouseUp;
            wb.TextChanged += TextBoxTextChanged;
            wb.MouseMove += TextBoxMouseMove;
            // No border and no scroll bars, so the box shows only its text area.
            wb.BorderStyle = BorderStyle.None;
            wb.ScrollBars = RichTextBoxScrollBars.None;

            // The text colour is wt, the same colour DrawRubberBandBox passes to LayoutTextBox.
            wb.ForeColor = wt;
            wb.Size = new Size(10, 10);

            wb.ImeMode = imeMode;
            // The box becomes a child control of tp and takes keyboard focus at once.
            tp.Controls.Add(wb);
            wb.Focus();
        }

        // 입력모드에서 한영키 등을 눌러서 한글/영문이 변경되었는지 체크
        private void TextBoxImeModeChanged(object sender, EventArgs e)
        {
            imeMode = wb.ImeMode;
        }

        /// <summary>
        /// Forwards a click on the text box to tp.OnTextBoxClick with a new, empty EventArgs.
        /// </summary>
        private void TextBoxClick(object sender, EventArgs e)
        {
            EventArgs e1 = new EventArgs();
            tp.OnTextBoxClick(e1);
        }

        private void NewTextBoxMouseUp(object sender, MouseEventArgs e)
        {
            // A right click commits the typed text by passing it to AddTextObject() and then resets the handle
            // state ux.
            if (e.Button == MouseButtons.Right)
            {
                // Only while afx is set: the box text is copied to xf before AddTextObject runs.
                if (afx)
                {
                    xf = wb.Text;
                    AddTextObject();
                    ux = 0;
                }
            }
        }

        // 편집 텍스트박스를 해제
        internal void ReleaseTextBox()
        {
            // When wb is already null, only the fields below are reset.
            if (wb != null)
            {
                wb.Dispose();
                wb = null;
            }
            // xf is cleared, and agb and agc are zeroed; LayoutTextBox sets agb and agc from the
            // box width and height.
            xf = "";
            agb = 0;
            agc = 0;
            agd = 0;
        }

        // 텍스트 또는 스탬프 입력용 텍스트박스의 색상, 위치, 크기, 글꼴을 설정
        private void LayoutTextBox(Graphics g, Color foreColor, Color backColor, int x1i, int x2i, int y1i, int y2i, bool useBackColor, bool useOutputScale)
        {
            // Does nothing unless vz is set. Corners are swapped into order and, when yo or movePositionToInsideClip_Draw is
            // set, clamped to the image bounds (tp.X_LEN wide, tp.Y_LEN high).
            if (!this.vz)
                return;

            // Both corners equal: the box is left as it is.
            if (x1i == x2i && y1i == y2i)
                return;

            this.wb.WordWrap = wordWrap;

            // A non-empty afz overrides both colours with afz and aga. Otherwise the background is
            // backColor when useBackColor is set, or the inverted foreColor when it is not, and
            // Transparent becomes White in both cases.
            if (afz != Color.Empty)
            {
                wb.ForeColor = afz;
                wb.BackColor = aga;
            }
            else
            {
                if (useBackColor)
                {
                    if (backColor == Color.Transparent)
                        wb.BackColor = Color.White;
                    else
                        wb.BackColor = backColor;
                }
                else
                {
                    if (foreColor == Color.Transparent)
                        wb.BackColor = Color.White;
                    else
                        wb.BackColor = InvertColor(foreColor);
                }
            }

            // Orders the corners so that x1i/y1i is the top-left and x2i/y2i the bottom-right.
            if (x1i > x2i)
            {
                int tmpi = x1i;
                x1i = x2i;
                x2i = tmpi;
            }

            if (y1i > y2i)
            {
                int tmpi = y1i;
                y1i = y2i;
                y2i = tmpi;
            }

            if (yo || movePositionToInsideClip_Draw)
            {
                // On each axis the low edge is tested first with ts.bu/ts.bv against 0, and the
                // high edge is tested against X_LEN or Y_LEN only when the low edge passes.
                if (ts.bu(x1i) < 0)
                    x1i = ts.bw(0);
                else if (ts.bu(x2i) > tp.X_LEN)
                    x2i = ts.bw(tp.X_LEN);

                if (ts.bv(y1i) < 0)
                    y1i = ts.bx(0);
                else if (ts.bv(y2i) > tp.Y_LEN)
                    y2i = ts.bx(tp.Y_LEN);
            }

            // The box is placed at the ordered top-left, sized to the ordered extent, and its
            // resulting size is stored in agb and agc.
            wb.Location = new Point(x1i, y1i);

            int w = x2i - x1i;
            int h = y2i - y1i;

            wb.Size = new Size(w, h);

            agb = wb.Width;
            agc = wb.Height;


            // The font is scaled by fZoomRatioY on screen and by the output scale RatioOfSize when rendering
            // output.
            double ta = tp.fZoomRatioY;

            if (useOutputScale)
                ta = tp.panWindow.RatioOfSize;
            // The font comes from the font fields, scaled by ta.
            wb.Font = GetFont(fontName, fontSize, fontBold, fontItalic, fontStrikeout, fontUnderline, ta);

            wb.Focus();
        }

        // 편집시 마우스를 움직이는 위치를 기준으로 시작접을 변경
        internal void MoveBoxHandle(int x, int y)
        {
            Point dm = tp.mouseDownPoint;

            // The rectangle as it was before this move, saved in backScreenRect.
            backScreenRect = new Rectangle(ub, ud, uc - ub, ue - ud);

            // Each handle value moves one or two of ub, ud, uc, ue to the mouse position while
            // keeping ub below uc and ud below ue by at least 1. 21 moves ub, 22 uc, 31 ud, 32 ue,
            // 41 ub and ud, 42 ub and ue, 43 uc and ud, 44 uc and ue; any other ux leaves all four
            // unchanged.
            switch (ux)
            {
                case 21:
                    // Clamp example: uc 100 and x 120 give ub 99, so the box never collapses or
                    // turns inside out.
                    if (x < uc - 1)
                        ub = x;
                    else
                        ub = uc - 1;
                    break;
                case 22:
                    if (x > ub + 1)
                        uc = x;
                    else
                        uc = ub + 1;
                    break;
                case 31:
                    if (y < ue - 1)
                        ud = y;
                    else
                        ud = ue - 1;
                    break;
                case 32:
                    if (y > ud + 1)
                        ue = y;
                    else
                        ue = ud + 1;
                    break;
                case 41:
                    if (x < uc - 1)
                        ub = x;
                    else
                        ub = uc - 1;

                    if (y < ue - 1)
                        ud = y;
                    else
                        ud = ue - 1;
                    break;
                case 42:
                    if (x < uc - 1)
                        ub = x;
                    else
                        ub = uc - 1;

                    if (y > ud + 1)
                        ue = y;
                    else
                        ue = ud + 1;
                    break;
                case 43:
                    if (x > ub + 1)
                        uc = x;
                    else
                        uc = ub + 1;

                    if (y < ue - 1)
                        ud = y;
                    else
                        ud = ue - 1;
                    break;
                case 44:
                    if (x > ub + 1)
                        uc = x;
                    else
                        uc = ub + 1;

                    if (y > ud + 1)
                        ue = y;
                    else
                        ue = ud + 1;
                    break;
            }
        }

        // 캡쳐 이미지에 편집 사각형 그려주는 함수
        private void DrawDashedFrame(Graphics g, int x1i, int x2i, int y1i, int y2i, bool useOutputScale)
        {
            // Draws nothing unless uo is set.
            if (!uo)
                return;

            if (x1i == x2i && y1i == y2i)
                return;

            if (x1i > x2i)
            {
                int tmpi = x1i;
                x1i = x2i;
                x2i = tmpi;
            }

            if (y1i > y2i)
            {
                int tmpi = y1i;
                y1i = y2i;
                y2i = tmpi;
            }

            // Same one-edge-per-axis clamp as in LayoutTextBox.
            if (yo || movePositionToInsideClip_Draw)
            {
                if (ts.bu(x1i) < 0)
                    x1i = ts.bw(0);
                else if (ts.bu(x2i) > tp.X_LEN)
                    x2i = ts.bw(tp.X_LEN);

                if (ts.bv(y1i) < 0)
                    y1i = ts.bx(0);
                else if (ts.bv(y2i) > tp.Y_LEN)
                    y2i = ts.bx(tp.Y_LEN);
            }

            // The ordered rectangle is kept in selectedRect after drawing.
            selectedRect = new Rectangle(x1i, y1i, x2i - x1i, y2i - y1i);

            // A solid black rectangle is drawn first, then a white 5-on/5-off dash over it, so the
            // frame alternates white and black segments.
            Pen ot = new Pen(Color.Black, 1);
            ot.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            g.DrawRectangle(ot, selectedRect);
            ot.Dispose();
            ot = new Pen(Color.White, 1);
            ot.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;
            ot.DashPattern = new float[2] { 5, 5 };
            g.DrawRectangle(ot, selectedRect);

            if(ot!=null)
                ot.Dispose();
            ot = null;

            double cm = tp.fZoomRatioY;

            if (useOutputScale)
                cm = tp.panWindow.RatioOfSize;
        }

        // 캡쳐 이미지에 편집 개체를 다시 그려주는 함수
        internal void DrawAllObjects(Graphics g, bool useOutputScale)
        {
            bool sel = false;

            // adw is taken from the source view, and when it is set, wk is also taken from it.
            if (tp.sourceView != null && tp.rn)
            {
                adw = tp.sourceView.mz.adw;
                if (adw)
                    wk = tp.sourceView.mz.wk;
              
            }

            for (int index = 0; index < tx.Count; index++)
            {
                sel = false;

                // sel becomes true when the object's index appears in ur, and this is checked only
                // in MultiSelect mode (this instance's or the source view's).
                if (wq == KindOfEdit.MultiSelect || (tp.sourceView != null && tp.rn && tp.sourceView.mz.wq == KindOfEdit.MultiSelect))
                {
                    for (int i = 0; i < ur.Count; i++)
                    {
                        if (index == ur[i])
                        {
                            sel = true;
                            break;
                        }
                    }
                }

                if (tp.sourceView != null && tp.rn)
                {
                    // The object is skipped when uy is set, ux is nonzero and the object is either
                    // xp - 1 or selected; ux equal to 10 draws it anyway. Values are read from
                    // sourceView.mz here and from this instance in the else branch.
                    if (tp.sourceView.mz.ux == 10 || !(tp.sourceView.mz.uy && tp.sourceView.mz.ux != 0 && (index == tp.sourceView.mz.xp - 1 || sel)))
                    {
                        // IsLineKind decides whether a kind is drawn from its full point list (DrawObjectPoints) or as
                        // a two-point box (DrawObjectBox).
                        if (IsLineKind(tx[index].Kind))
                        {
                            DrawObjectPoints(g, index, tx[index].Kind, useOutputScale);
                        }
                        else
                        {
                            DrawObjectBox(g, index, tx[index].Kind, useOutputScale);
                        }
                    }
                }
                else
                {
                    if (ux == 10 || !(uy && ux != 0 && (index == xp - 1 || sel)))
                    {
                        if (IsLineKind(tx[index].Kind))
                        {
                            DrawObjectPoints(g, index, tx[index].Kind, useOutputScale);
                        }
                        else
                        {
                            DrawObjectBox(g, index, tx[index].Kind, useOutputScale);
                        }
                    }
                }
            }

            // With adk, adl and adm all set, the fan is rendered and the method returns, so
            // AddMultiLines below is not reached.
            if (adk && adl && adm)
            {
                RenderFan(null);
                return;
            }

            // acy is set by DrawDraggedObject when the acu polyline mode has two points.
            if (acu && acy && acz)
            {
                AddMultiLines(g, tempObject);
            }

        }

        // 선택된 개체를 캡쳐 이미지에 다시 그려주는 함수
        private void DrawSelectedObjects(Graphics g, bool useOutputScale)
        {
            // Draws in tx order, once for each matching entry in ur, so an index that appears
            // twice in ur is drawn twice.
            for (int index = 0; index < tx.Count; index++)
            {

                for (int i = 0; i < ur.Count; i++)
                {
                    if (index == ur[i])
                    {
                        if (IsLineKind(tx[index].Kind))
                        {
                            DrawObjectPoints(g, index, tx[index].Kind, useOutputScale);
                        }
                        else
                        {
                            DrawObjectBox(g, index, tx[index].Kind, useOutputScale);
                        }
                    }
                }
            }
        }

        // 캡쳐 이미지에 편집 개체를 다시 그려주는 함수
        private void DrawObjectPoints(Graphics g, int index, KindOfEdit kind, bool useOutputScale)
        {
            // Converts every DrawPoints entry. Output mode uses linkScale (with tp.rn) or
            // RatioOfSize; with vx set, ug and ui are subtracted with no ts call; otherwise
            // ts.bw/ts.bx are used. Example of the vx path: (100, 50) with ug 10 and ui 20 gives
            // (90, 30).
            int count = tx[index].DrawPoints.Length;
            Point[] pt = new Point[count];

            for (int i = 0; i < count; i++)
            {
                if (useOutputScale)
                {
                    if (tp.rn)
                    {
                        pt[i].X = System.Convert.ToInt32(ts.bw((float)(tx[index].DrawPoints[i].X * tp.linkScale)));
                        pt[i].Y = System.Convert.ToInt32(ts.bx((float)(tx[index].DrawPoints[i].Y * tp.linkScale)));
                    }
                    else
                    {
                        pt[i].X = ts.bw(tx[index].DrawPoints[i].X, tp.panWindow.RatioOfSize);
                        pt[i].Y = ts.bx(tx[index].DrawPoints[i].Y, tp.panWindow.RatioOfSize);
                    }

                }
                else if (vx)
                {
                    pt[i].X = tx[index].DrawPoints[i].X - ug;
                    pt[i].Y = tx[index].DrawPoints[i].Y - ui;
                }
                else
                {
                    pt[i].X = ts.bw(tx[index].DrawPoints[i].X);
                    pt[i].Y = ts.bx(tx[index].DrawPoints[i].Y);
                }
            }

            acq = false;

            // Stored-object call: the object's index in tx is passed, not -1.
            DrawShape(g, tx[index], pt, kind, tx[index].Angle, false, false, false, useOutputScale, index);
        }

        // 캡쳐 이미지에 편집 개체를 다시 그려주는 함수
        private void DrawObjectBox(Graphics g, int index, KindOfEdit kind, bool useOutputScale)
        {
            float ix = 0;
            float iy = 0;
            float ex = 0;
            float ey = 0;

            // Half-pixel offset for an odd PenWidth, except for Image. With vx set and PenWidth 1,
            // no offset is applied. Example: PenWidth 3 gives 0.5.
            float short_offset = 0;

            if (tx[index].PenWidth % 2 != 0 && kind != KindOfEdit.Image)
            {
                if (!vx || tx[index].PenWidth != 1)
                    short_offset = 0.5f;
            }

            if (useOutputScale)
            {
                if (tp.rn)
                {
                    ix = ts.bw((float)((tx[index].DrawPoints[0].X + short_offset) * tp.linkScale));
                    iy = ts.bx((float)((tx[index].DrawPoints[0].Y + short_offset) * tp.linkScale));
                    ex = ts.bw((float)((tx[index].DrawPoints[1].X + short_offset) * tp.linkScale));
                    ey = ts.bx((float)((tx[index].DrawPoints[1].Y + short_offset) * tp.linkScale));
                }
                else
                {
                    ix = ts.bw((tx[index].DrawPoints[0].X + short_offset), tp.panWindow.RatioOfSize);
                    iy = ts.bx((tx[index].DrawPoints[0].Y + short_offset), tp.panWindow.RatioOfSize);
                    ex = ts.bw((tx[index].DrawPoints[1].X + short_offset), tp.panWindow.RatioOfSize);
                    ey = ts.bx((tx[index].DrawPoints[1].Y + short_offset), tp.panWindow.RatioOfSize);
                }
            }
            else if (vx)
            {
                ix = tx[index].DrawPoints[0].X + short_offset - ug;
                iy = tx[index].DrawPoints[0].Y + short_offset - ui;
                ex = tx[index].DrawPoints[1].X + short_offset - ug;
                ey = tx[index].DrawPoints[1].Y + short_offset - ui;
            }
            else
            {
                ix = ts.bw(tx[index].DrawPoints[0].X + short_offset);
                iy = ts.bx(tx[index].DrawPoints[0].Y + short_offset);
                ex = ts.bw(tx[index].DrawPoints[1].X + short_offset);
                ey = ts.bx(tx[index].DrawPoints[1].Y + short_offset);
            }

            tempObject = tx[index];

            // On 1-bit images (when wj is not set), each colour is forced to black or white by a
            // threshold above 128 on every channel. Note that tempObject is tx[index] itself.
            if (vx && tp.BitCount == 1 && !wj)
            {
                // Threshold example: a colour of (200, 200, 100) becomes Black, because B is not
                // above 128; (200, 200, 200) becomes White.
                if (tx[index].ForeColor.R > 128 && tx[index].ForeColor.G > 128 && tx[index].ForeColor.B > 128)
                    tempObject.ForeColor = Color.White;
                else
                    tempObject.ForeColor = Color.Black;


                if (tx[index].BackColor.R > 128 && tx[index].BackColor.G > 128 && tx[index].BackColor.B > 128)
                    tempObject.BackColor = Color.White;
                else
                    tempObject.BackColor = Color.Black;

            }

            acq = false;

            switch (kind)
            {
                case KindOfEdit.Rectangle:
                case KindOfEdit.RoundRectangle:
                    DrawRectangle(g, tempObject, ix, ex, iy, ey, tempObject.Angle, useOutputScale, index);
                    break;
                case KindOfEdit.Ellipse:
                    DrawElipse(g, tempObject, ix, ex, iy, ey, tempObject.Angle, useOutputScale, index);
                    break;
                case KindOfEdit.Text:
                case KindOfEdit.Stamp:
                    DrawTextObject(g, tempObject, ix, ex, iy, ey, tempObject.Angle, useOutputScale, index);
                    break;
                case KindOfEdit.Image:
                    // For a linked source view, wk is refreshed from the source view right before
                    // the image is drawn.
                    if (tp.sourceView != null && tp.rn)
                        wk = tp.sourceView.mz.wk;

                    DrawImageObject(g, tempObject, index, ix, ex, iy, ey, tempObject.Angle, useOutputScale);
                    break;
            }
        }

        #region 작업취소+재작업 저장/삭제(되돌리기 리스트에서 정리 : 커맨드 패턴)
        // 되돌리기 리스트가 최대 개수를 넘으면 앞쪽부터 삭제하고 재작업 리스트를 비움
        private void TrimUndoList()
        {
            // Drops the oldest undo entries until at most undoMax remain. Any new action clears the
            // redo list wi.
            int iMax = this.wh.Count - undoMax;
            // Example: 25 entries with undoMax 20 remove the 5 oldest from both wh and adh. With
            // undoMax 0, iMax equals the count and every entry is removed.
            if (iMax > 0)
            {
                for (int i = 0; i < iMax; i++)
                {
                    this.wh.RemoveAt(0);
                    this.adh.RemoveAt(0);
                }
            }
            // Both redo lists are emptied and shrunk.
            this.wi.Clear();
            this.wi.TrimExcess();
            this.adi.Clear();
            this.adi.TrimExcess();
        }

        internal void PushUndoState()// 현재 개체 리스트와 좌표 리스트를 되돌리기 리스트에 저장
        {
            // t1 is a new list holding the current tx entries in order. t2 is a new outer list
            // whose entries are the same List<int> objects as in adg, added by reference and not
            // duplicated.
            List<EDIT_OBJECT> t1 = new List<EDIT_OBJECT>();
            List<List<int>> t2;

            for (int i = 0; i < tx.Count; i++)
                t1.Add(tx[i]);

            t2 = new List<List<int>>();

            for (int i = 0; i < this.adg.Count; i++)
                t2.Add(adg[i]);

            // Once the limit undoMax is reached, the oldest entry of both parallel lists wh and adh is
            // removed, so they stay the same length. With undoMax of 0 there is no limit.
            if (undoMax > 0 && wh.Count >= undoMax)
            {
                // Example: with undoMax 20 and 20 entries, the oldest is removed and the new one
                // added, leaving 20.
                wh.RemoveAt(0);
                adh.RemoveAt(0);
            }

            wh.Add(t1);
            adh.Add(t2);

            // Saving a new state empties the redo lists wi and adi, as TrimUndoList does.
            wi.Clear();
            wi.TrimExcess();

            adi.Clear();
            adi.TrimExcess();
        }
        #endregion
    }
}
