/*
 * Moves, resizes and commits annotation objects and works out the selection frame drawn around
 * them. While dragging, ContinueDraw computes the moved points of one object and appends them to
 * acp. Draw then walks ur and applies the acp entry at the same position through
 * DrawPenAndApproximateFigure, DrawRectangleEllipseAndImage or DrawAndResizeText. EndDraw commits
 * selectedObject from ty, ub..ue and ve through DrawPenAndFigure, DrawRectangleEllipseImage or
 * DrawText. Each of these writes the finished object back into editObjects by removing and
 * reinserting it at the same index, and may refresh the pictures kept in wk and wl through
 * ReloadObjectImage. GetDrawRectangle and ComputeSelectionFrame fill um (and innerRectangle),
 * which the DrawPolyline overloads convert back and pass to DrawSelectionFrame.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace Gartavan.ImageKit.Win
{
    public partial class CEdit: IDisposable
    {

        #region 继续绘制
        /// <summary>
        /// Computes the moved position of one edit object under the cursor and queues it in
        /// acp without changing the object itself.
        /// </summary>
        private void ContinueDraw(int index, int X, int Y)
        {
            // eo is only read here; the moved points go into acp and are written into the object
            // later by Draw.
            EDIT_OBJECT eo = editObjects[index];
            int leftUpMostPointX = 0;
            int rightDownMostPointX = 0;
            int leftUpMostPointY = 0;
            int rightDownMostPointY = 0;

            // The four ref values are filled from eo.DrawPoints; below, the rightDown pair serves
            // as the anchor that follows the cursor, and the differences to the leftUp pair give
            // the box size.
            GetRectanglePoints(eo.DrawPoints, ref leftUpMostPointX, ref rightDownMostPointX, ref leftUpMostPointY, ref rightDownMostPointY);

            // The gap between the anchor and startX/startY is added to the cursor below, so the
            // anchor moves by as much as the cursor has moved since the start. Example: anchor X
            // 100, startX 90, cursor mapped to 95 gives offset 10 and a new anchor X of 105, a
            // move of 5.
            _ik.dragOffsetX = rightDownMostPointX - this.startX;
            _ik.dragOffsetY = rightDownMostPointY - this.startY;

            List<Point> drawPoints = new List<Point>();
            // leftX and leftY are the box width and height; the new top-left corner is the new
            // anchor minus these, so the size does not change during a move.
            int leftX = rightDownMostPointX - leftUpMostPointX;
            int leftY = rightDownMostPointY - leftUpMostPointY;

            // ts.GetWidthX converts the cursor X; adding the offset gives the new right-most X,
            // and the same is done for Y below.
            int left = ts.GetWidthX(X) + _ik.dragOffsetX;

            int leftUpMostNewPoint = left - leftX;
            int rightDownMostNewPoint = left;

            int top = ts.GetHeightY(Y) + _ik.dragOffsetY;

            int leftUpNewPoint = top - leftY;
            int rightDownNewPoint = top;
            int j = 0, k = 0;
            // Line-like kinds keep every vertex: each point's distance j,k from the old anchor is
            // reapplied to the new anchor. Example: anchor (100,50), vertex (80,40) gives j=20,
            // k=10; with a new anchor of (105,55) the vertex becomes (85,45).
            if (IsLineKind(eo.Kind))
            {
                for (int i = 0; i < eo.DrawPoints.Length; i++)
                {
                    j = rightDownMostPointX - eo.DrawPoints[i].X;
                    k = rightDownMostPointY - eo.DrawPoints[i].Y;
                    drawPoints.Add(new Point(rightDownMostNewPoint - j, rightDownNewPoint - k));
                }
            }
            else
            {
                // Other kinds are queued as just two corners, top-left first, which is the order
                // DrawRectangleEllipseAndImage and DrawAndResizeText read.
                drawPoints.Add(new Point(leftUpMostNewPoint, leftUpNewPoint));
                drawPoints.Add(new Point(rightDownMostNewPoint, rightDownNewPoint));
            }

            // One list is appended per call, so acp is expected to line up position by
            // position with ur when Draw later reads it.
            this.acp.Add(drawPoints);
        }
        #endregion


        internal void EndDraw(int index)
        {
            // The helpers are called with index - 1, so index counts from one; an index of 0, or
            // ux at 0, leaves everything unchanged and raises no event.
            if (index == 0 || this.ux == 0)
            {
                return;
            }
            // Refresh runs before the object is rewritten and Invalidate after, so the next paint
            // shows the committed values.
            _ik.Refresh();

            // The branch follows selectedObject.Kind, not the kind stored at index - 1; each
            // helper writes selectedObject's values over that entry.
            switch (selectedObject.Kind)
            {
                case KindOfEdit.Line:
                case KindOfEdit.Polyline:
                case KindOfEdit.Polygon:
                case KindOfEdit.Pen:
                    DrawPenAndFigure(index - 1, selectedObject.Kind);
                    break;

                case KindOfEdit.Rectangle:
                case KindOfEdit.Ellipse:
                case KindOfEdit.Image:
                case KindOfEdit.RoundRectangle:
                    DrawRectangleEllipseImage(index - 1, selectedObject.Kind);
                    break;

                case KindOfEdit.Text:
                case KindOfEdit.Stamp:
                    DrawText(index - 1);
                    break;
            }

            _ik.Invalidate();
            // These flags are cleared even when a helper returned early, so the next mouse action
            // starts fresh.
            isCreating = false;
            isMouseMoved = false;

            EventArgs e = new EventArgs();
            // The change event is raised whenever the early return was passed, including when
            // DrawPenAndFigure found too few points and stored nothing.
            _ik.OnAnnotationChanged(e); 
        }


        #region 绘制钢笔和曲线
        /// <summary>
        /// Stores the collected ty into the current object as a line, polyline, polygon or
        /// pen stroke and sets its angle.
        /// </summary>
        private void DrawPenAndFigure(int index, KindOfEdit kind)
        {
            // eo starts from selectedObject, and whatever it holds at the end replaces editObjects
            // at index.
            EDIT_OBJECT eo = selectedObject;
            isDrawing = false;
            // Fewer than two points cannot make a stroke, so the buffer is emptied and the entry
            // at index stays as it was.
            if (ty.Count < 2)
            {
                ty.Clear();
                ty.TrimExcess();
                return;
            }

            eo.Kind = kind;
            eo.DrawPoints = new Point[ty.Count];

            // With ux at 20 the angle ve is applied through SetLineAngle or RotatePointsToAngle;
            // these calls come before the copy loop, so the points stored are those in ty after
            // the calls.
            if (ux == 20)
            {
                if (kind == KindOfEdit.Line)
                {
                    SetLineAngle(ve);
                }
                else
                {
                    RotatePointsToAngle(ve);
                }
            }

            for (int i = 0; i < ty.Count; i++)
            {
                eo.DrawPoints[i].X = ty[i].X;
                eo.DrawPoints[i].Y = ty[i].Y;
            }

            // Only lines take their angle from their endpoints; every other kind in this method
            // simply takes ve.
            if (kind == KindOfEdit.Line)
            {
                // With ux at 99, ub and uc take the X of the first two points and ud and ue their
                // Y, so frame code that reads ub..ue sees this line.
                if (ux == 99)
                {
                    ub = eo.DrawPoints[0].X;
                    uc = eo.DrawPoints[1].X;
                    ud = eo.DrawPoints[0].Y;
                    ue = eo.DrawPoints[1].Y;
                }

                if (pointsChanged)
                {
                    // Vertical: -90 when point 0 has the larger Y, 90 when it has the smaller Y.
                    // The else branch below then runs as well, because the Y values differ;
                    // 1.0*dy/0 is plus or minus infinity there and Atan gives the same ±90.
                    if (eo.DrawPoints[0].X == eo.DrawPoints[1].X)
                    {
                        if (eo.DrawPoints[0].Y > eo.DrawPoints[1].Y)
                        {
                            eo.Angle = -90;
                        }
                        else if (eo.DrawPoints[0].Y < eo.DrawPoints[1].Y)
                        {
                            eo.Angle = 90;
                        }
                    }

                    // Horizontal: 0 from left to right, 180 from right to left; two equal points
                    // leave Angle as eo already had it.
                    if (eo.DrawPoints[0].Y == eo.DrawPoints[1].Y)
                    {
                        if (eo.DrawPoints[0].X < eo.DrawPoints[1].X)
                        {
                            eo.Angle = 0;
                        }
                        else if (eo.DrawPoints[0].X > eo.DrawPoints[1].X)
                        {
                            eo.Angle = 180;
                        }
                    }
                    else
                    {
                        // Atan only covers -90 to 90, so lines that run leftwards are moved by
                        // 180. Example: (0,0) to (-10,10) gives tan -1, i.e. -45, and then +180 =
                        // 135; (0,0) to (-10,-10) gives 45 and then -180 = -135. The result lies
                        // in (-180, 180].
                        double tanVal = 1.0 * (eo.DrawPoints[1].Y - eo.DrawPoints[0].Y) / (eo.DrawPoints[1].X - eo.DrawPoints[0].X);

                        // The angle is formatted with Constants.AngleFormat() and parsed back, so
                        // only the precision that format keeps is stored.
                        eo.Angle =
                            Convert.ToSingle((Math.Atan(tanVal) * 180 / Math.PI).ToString(Constants.AngleFormat()));


                        if (eo.DrawPoints[0].X > eo.DrawPoints[1].X)
                        {
                            if (eo.DrawPoints[0].Y > eo.DrawPoints[1].Y)
                            {
                                eo.Angle -= 180;
                            }
                            else
                            {
                                eo.Angle += 180;
                            }
                        }
                    }
                }
                else
                {
                    eo.Angle = ve;
                }
            }
            else
            {
                eo.Angle = ve;
            }

            // Non-line objects on a background image get their picture reloaded at width and
            // height 0 when ux is 20 or 80; that call also handles the rendered text picture and
            // afy.
            if (eo.Kind != KindOfEdit.Line)
            {
                if (hasBackgroundImage)
                {
                    if (ux == 20 || ux == 80)
                    {
                        ReloadObjectImage(index, eo.ImageFileName, 0, 0);
                    }
                }
            }

            // Removing and inserting at the same index writes eo back without changing the list's
            // length or order.
            editObjects.RemoveAt(index);
            editObjects.Insert(index, eo);

            // ty is emptied and its capacity released, so the next stroke starts from an empty
            // buffer.
            ty.Clear();
            ty.TrimExcess();
        }
        #endregion


        #region 绘制矩形椭圆图像
        /// <summary>
        /// Commits a rectangle, ellipse, round rectangle or picture from ub..ue and ve into
        /// editObjects at index. It orders the corners, normalises the angle, fits pictures to
        /// their aspect ratio and reloads the picture when needed.
        /// </summary>
        private void DrawRectangleEllipseImage(int index, KindOfEdit kind)
        {
            EDIT_OBJECT eo = selectedObject;
            int tempValue = 0;
            // The fields themselves are swapped, so after this ub <= uc and ud <= ue also for
            // later readers. Example: ub 50, uc 10 become 10 and 50.
            if (ub > uc)
            {
                tempValue = ub;
                ub = uc;
                uc = tempValue;
            }

            if (ud > ue)
            {
                tempValue = ud;
                ud = ue;
                ue = tempValue;
            }

            // Unfilled non-picture shapes turned between 45 and 135 degrees either way are
            // replaced by the box with width and height swapped about the same centre, and ve
            // moves 90 toward zero. Example: ub 0, uc 100, ud 0, ue 40 at ve 90 has centre (50,20)
            // and becomes 30..70 by -30..70 at ve 0. The bounds are exclusive, so exactly 45 or
            // 135 is left alone.
            if (kind != KindOfEdit.Image && eo.BrushKind == KindOfBrush.None)
            {
                PointF p = new PointF((float)(ub + (uc - ub) / 2.0), (float)(ud + (ue - ud) / 2.0));
                double RadiusX = (uc - ub) / 2.0;
                double RadiusY = (ue - ud) / 2.0;
                if (ve < -45 && ve > -135 || ve > 45 && ve < 135)
                {
                    // Convert.ToInt32 rounds halves to the even neighbour, so a corner at 2.5
                    // becomes 2 and one at 3.5 becomes 4.
                    ub = Convert.ToInt32(p.X - RadiusY);
                    uc = Convert.ToInt32(p.X + RadiusY);
                    ud = Convert.ToInt32(p.Y - RadiusX);
                    ue = Convert.ToInt32(p.Y + RadiusX);
                    if (ve < -45 && ve > -135)
                    {
                        ve += 90;
                    }
                    else if (ve > 45 && ve < 135)
                    {
                        ve -= 90;
                    }
                }
            }

            eo.Kind = kind;
            // The C# remainder keeps the sign of ve, so -400 becomes -40 and 400 becomes 40; the
            // value then goes through the same format round-trip as line angles.
            eo.Angle = Convert.ToSingle((ve % 360d).ToString(Constants.AngleFormat()));
            // Only round rectangles keep their corner radius; any other kind has it set to 0.
            if (eo.Kind != KindOfEdit.RoundRectangle)
            {
                eo.RoundRectangleRadius = 0;
            }
            // With AspectRatio on, the ratio stored in wk[index] fixes one side from the other.
            // Example: ub 0, uc 200 with ratio 2 gives ue = ud + 100; ud 0, ue 200 with ratio 0.5
            // gives uc = ub + 100. wk must already hold an entry at index.
            if (kind == KindOfEdit.Image && eo.AspectRatio)
            {
                if (wk[index].AspectRatio >= 1)
                {
                    ue = ud + Convert.ToInt32((uc - ub) / wk[index].AspectRatio);
                }
                else
                {
                    uc = ub + Convert.ToInt32((ue - ud) * wk[index].AspectRatio);
                }
            }

            eo.DrawPoints = new Point[2];
            eo.DrawPoints[0].X = ub;
            eo.DrawPoints[0].Y = ud;
            eo.DrawPoints[1].X = uc;
            eo.DrawPoints[1].Y = ue;

            // && binds tighter than ||: the reload happens for a picture whose points changed, or
            // for any object on a background image when ux is 20 or 80.
            if (eo.Kind == KindOfEdit.Image && pointsChanged
                || (hasBackgroundImage && (ux == 20 || ux == 80)))
            {
                // The image is reloaded with the size of the new corners just stored in DrawPoints.
                ReloadObjectImage(index, eo.ImageFileName, eo.DrawPoints[1].X - eo.DrawPoints[0].X, eo.DrawPoints[1].Y - eo.DrawPoints[0].Y);
            }

            editObjects.RemoveAt(index);
            editObjects.Insert(index, eo);

            // pointsChanged is cleared once the commit has used it, so a later commit does not
            // reload again without a new change.
            pointsChanged = false;
        }
        #endregion


        #region 绘制图片
        /// <summary>
        /// Loads the picture file of an image object into the wk list at index, scaled to the
        /// given size when the object asks for a refined paste.
        /// </summary>
        private void DrawRectangleEllipseImage(int index, string FileName, int drawImageWidth, int drawImageHeight)
        {
            // The entry at index is removed first and a new one is inserted at the same place at
            // the end, so wk keeps its length; index must already exist in wk.
            wk.RemoveAt(index);

            IMAGE_ARRAY ia_temp;
            int FileNameLength = FileName.Length;
            // Only the last four characters are compared, so only a four-character suffix equal to
            // Constants.FileNameSuffix() is cut off before the file is opened.
            if (FileNameLength > 4 && FileName.Remove(0, FileNameLength - 4) == Constants.FileNameSuffix())
            {
                FileName = FileName.Remove(FileNameLength - 4);
            }

            try
            {
                #region Use As Stream
                // GDI+ needs the source stream for as long as an image made by Image.FromStream
                // lives, so the picture is cloned or redrawn inside these blocks and the stored
                // copy outlives the stream.
                using (FileStream fs = System.IO.File.OpenRead(@FileName))
                {
                    using (Image img = Image.FromStream(fs))
                    {
                        // Width over height, e.g. 800×600 gives about 1.333;
                        // DrawRectangleEllipseImage's commit uses this value to fit the box.
                        ia_temp.AspectRatio = img.Width * 1.0 / img.Height;
                        // The scaling choice reads selectedObject, not the object whose file is
                        // being loaded.
                        if (selectedObject.RefinePasteImage == true)
                        {
                            ia_temp.Image = new Bitmap(img, new Size(drawImageWidth, drawImageHeight));
                        }
                        else
                        {
                            ia_temp.Image = (Image)img.Clone();
                        }
                    }
                    fs.Close();
                }
                #endregion



            }
            catch
            {
                // Any failure while opening, decoding or scaling stores Resource.no_image with
                // ratio 1, so wk still gets its entry back at index.
                ia_temp.Image = Resource.no_image;
                ia_temp.AspectRatio = 1;
            }
            wk.Insert(index, ia_temp);
        }
        #endregion


        #region 重新加载图像
        /// <summary>
        /// Replaces the picture for index in wk and, for text and stamps, the rendered text
        /// picture in wl; both lists keep their length.
        /// </summary>
        private void ReloadObjectImage(int index, string fileName, int drawImageWidth, int drawImageHeight)
        {
            // As in the loader above, removal here and insertion after the load keep wk's length;
            // index must already exist.
            wk.RemoveAt(index);

            IMAGE_ARRAY ia_temp = new IMAGE_ARRAY();
            // For a null name the IMAGE_ARRAY is inserted without anything set on it here.
            if (fileName != null)
            {
                int fileNameLength = fileName.Length;
                if (fileNameLength > 4 && fileName.Remove(0, fileNameLength - 4) == Constants.FileNameSuffix())
                {
                    fileName = fileName.Remove(fileNameLength - 4);
                }

                try
                {
                    // Picture objects, unless ux is 999, load through a stream with aspect ratio
                    // and optional scaling; otherwise, with a background image and a non-empty
                    // name, the picture is taken straight from the file with no ratio set.
                    if (selectedObject.Kind == KindOfEdit.Image && ux != 999)
                    {
                        using (FileStream fs = System.IO.File.OpenRead(fileName))
                        {
                            using (Image img = Image.FromStream(fs))
                            {
                                ia_temp.AspectRatio = img.Width * 1.0 / img.Height;
                                if (selectedObject.RefinePasteImage == true)
                                {
                                    ia_temp.Image = new Bitmap(img, new Size(drawImageWidth, drawImageHeight));
                                }
                                else
                                {
                                    ia_temp.Image = (Image)img.Clone();
                                }
                            }
                            fs.Close();
                        }
                    }
                    else if (hasBackgroundImage && fileName != "")
                    {
                        ia_temp.Image = Image.FromFile(fileName);
                    }
                }
                catch
                {
                    // A failed load stores the placeholder with ratio 1 instead of leaving a gap
                    // in wk.
                    ia_temp.Image = Resource.no_image;
                    ia_temp.AspectRatio = 1;
                }
            }
            wk.Insert(index, ia_temp);

            // For a multi-select, the ur entry at the same position as index is
            // checked; otherwise the first one is.
            int selected = 0;
            if (wq == KindOfEdit.MultiSelect)
            {
                selected = index;
            }

            // The first group needs text effects, textAsImage and a text or stamp at index; the
            // second group is any of ux 100 or 999, or a selected or ur-listed text or stamp.
            // Short-circuiting means ur[selected] is read only when everything before it is false,
            // and ur must then hold that position.
            if (textEffectEnabled && textAsImage && (editObjects[index].Kind == KindOfEdit.Text || editObjects[index].Kind == KindOfEdit.Stamp)
                || (ux == 100 || ux == 999
                || selectedObject.Kind == KindOfEdit.Text || selectedObject.Kind == KindOfEdit.Stamp
                || editObjects[ur[selected]].Kind == KindOfEdit.Text || editObjects[ur[selected]].Kind == KindOfEdit.Stamp))
            {
                // wl is handled like wk: the entry at index is removed and exactly one picture is
                // inserted back, even on failure.
                wl.RemoveAt(index);
                try
                {
                    // Without a rendered picture a placeholder is stored so that wl stays
                    // aligned with editObjects.
                    if (afy == null)
                    {
                        wl.Insert(index, Resource.no_image);
                    }
                    else
                    {
                        // A copy is stored because afy is disposed right after this
                        // block.
                        wl.Insert(index, (Image)afy.Clone());
                    }
                }
                catch
                {
                    wl.Insert(index, Resource.no_image);
                }
            }

            // afy is disposed and cleared whether or not wl was updated, so a later call never
            // finds this rendered picture again.
            if (afy != null)
            {
                afy.Dispose();
                afy = null;
            }
        }
        #endregion


        #region 绘制/修改文本
        /// <summary>
        /// Commits the selected text or stamp at index i: the corners are ordered, the box is sized
        /// from the font and text, the angle is stored, and the rendered picture is refreshed when
        /// needed. Empty text skips all of this but still clears isTextEditing and assistantMode.
        /// </summary>
        private void DrawText(int i)
        {
            if (selectedObject.Text.Length > 0)
            {
                EDIT_OBJECT eo = selectedObject;
                Font f_temp;

                // The corners are ordered in the fields themselves, so the sizing below can grow
                // them from ub and ud.
                if (uc < ub)
                {
                    int temp = ub;
                    ub = uc;
                    uc = temp;
                }
                if (ue < ud)
                {
                    int temp = ud;
                    ud = ue;
                    ue = temp;
                }

                eo.Kind = selectedObject.Kind;
                eo.DrawPoints = new Point[2];

                f_temp = GetFont(selectedObject.FontName, selectedObject.FontSize, selectedObject.FontBold, selectedObject.FontItalic, selectedObject.FontStrikeout, selectedObject.FontUnderline, 1);
                // Without word wrap the box is the measured text: its width comes from
                // MeasureString, its height is font height times the number of '\n'-separated
                // lines. Example: Font.Height 20 and "a\nb\nc" give ue = ud + 60.
                if (selectedObject.WordWrap == false)
                {
                    using (Graphics g = _ik.CreateGraphics())
                    {
                        SizeF sf = g.MeasureString(selectedObject.Text, f_temp);
                        uc = (int)(ub + sf.Width);
                    }

                    ue = ud + f_temp.Height * selectedObject.Text.Split('\n').Length;

                    // A border adds the full pen width to both the right and the bottom edge.
                    if (selectedObject.Border == true)
                    {
                        uc += selectedObject.PenWidth;
                        ue += selectedObject.PenWidth;
                    }

                    if (textEffectEnabled)
                    {
                        // These amounts are added as they are; the wrapped branch below adds only
                        // those that are positive. Example: outline 2, shadow offset 3, blur 4
                        // widen the box by 9.
                        uc += selectedObject.TextBorderWidth + selectedObject.TextShadowOffsetX + selectedObject.TextShadowBlur;
                        ue += selectedObject.TextBorderWidth + selectedObject.TextShadowOffsetY + selectedObject.TextShadowBlur;
                    }
                }
                else
                {
                    // Wrapped text keeps the drawn box and only enforces a minimum: one character
                    // wide and one line high, plus the padding.
                    int borderWidth = 0;
                    int borderHeight = 0;
                    if (selectedObject.Border == true)
                    {
                        borderWidth += selectedObject.PenWidth;
                        borderHeight += selectedObject.PenWidth;
                    }
                    using (Graphics g = _ik.CreateGraphics())
                    {
                        g.MeasureString(eo.Text, f_temp);
                        // For text longer than one character the width is that of the first
                        // character only (Remove(1) keeps it), e.g. "Hello" measures "H".
                        Double eachWidth = g.MeasureString(eo.Text, f_temp).Width;
                        if (eo.Text.Length > 1)
                        {
                            eachWidth = g.MeasureString(eo.Text.Remove(1), f_temp).Width;
                        }
                        if (textEffectEnabled)
                        {
                            if (selectedObject.TextBorderWidth > 0)
                            {
                                borderWidth += selectedObject.TextBorderWidth;
                            }
                            if (selectedObject.TextShadowOffsetX > 0)
                            {
                                borderWidth += selectedObject.TextShadowOffsetX;
                            }
                            if (selectedObject.TextShadowBlur > 0)
                            {
                                borderWidth += selectedObject.TextShadowBlur;
                            }
                        }
                        // Example: ub 10, uc 20, character width 14.3, padding 2: 10 < 16.3, so uc
                        // becomes 10 + ToInt32(16.3) = 26.
                        if (uc - ub < eachWidth + borderWidth)
                        {
                            uc = ub + Convert.ToInt32(eachWidth + borderWidth);
                        }
                    }

                    if (textEffectEnabled)
                    {
                        if (selectedObject.TextBorderWidth > 0)
                        {
                            borderHeight += selectedObject.TextBorderWidth;
                        }
                        if (selectedObject.TextShadowOffsetY > 0)
                        {
                            borderHeight += selectedObject.TextShadowOffsetY;
                        }
                        if (selectedObject.TextShadowBlur > 0)
                        {
                            borderHeight += selectedObject.TextShadowBlur;
                        }
                    }

                    // Height is raised to one font line plus border and effect padding when the
                    // drawn box is smaller.
                    if (ue - ud < f_temp.Height + borderHeight)
                    {
                        ue = ud + f_temp.Height + borderHeight;
                    }
                }
                eo.DrawPoints[0].X = ub;
                eo.DrawPoints[0].Y = ud;
                eo.DrawPoints[1].X = uc;
                eo.DrawPoints[1].Y = ue;
                // Same modulo-and-format treatment as in DrawRectangleEllipseImage, so the sign of
                // ve is kept.
                eo.Angle = Convert.ToSingle((ve % 360d).ToString(Constants.AngleFormat()));

                editObjects.RemoveAt(i);
                editObjects.Insert(i, eo);

                // The reload passes size 0 and mainly refreshes the rendered text picture in wl;
                // it also disposes afy.
                if ((hasBackgroundImage && (ux == 20 || ux == 80)) || textEffectEnabled)
                {
                    ReloadObjectImage(i, eo.ImageFileName, 0, 0);
                }
            }

            // Cleared even when the text was empty and nothing was committed.
            isTextEditing = false;

            #region 助手
            assistantMode = 0;
            #endregion
        }
        #endregion


        #region 绘制、修改钢笔
        /// <summary>
        /// Applies the positions queued in acp to every selected object; nothing happens
        /// without a selection, queued points or an active mode.
        /// </summary>
        internal void Draw()
        {
            if (ur.Count == 0 || acp.Count == 0 || ux == 0)
            {
                return;
            }
            // Refresh runs once before any queued positions are applied.
            _ik.Refresh();

            // Each helper takes the position in ur, which is also its position in
            // acp and m_fAnglePrev.
            for (int i = 0; i < ur.Count; i++)
            {
                // The branch follows the kind stored at ur[i], unlike EndDraw, which goes by
                // selectedObject.
                switch (editObjects[ur[i]].Kind)
                {
                    case KindOfEdit.Line:
                    case KindOfEdit.Polyline:
                    case KindOfEdit.Polygon:
                    case KindOfEdit.Pen:
                        DrawPenAndApproximateFigure(i);
                        break;

                    case KindOfEdit.Rectangle:
                    case KindOfEdit.Ellipse:
                    case KindOfEdit.Image:
                    case KindOfEdit.RoundRectangle:
                        DrawRectangleEllipseAndImage(i);
                        break;

                    case KindOfEdit.Text:
                    case KindOfEdit.Stamp:
                        DrawAndResizeText(i);
                        break;
                }
            }
            // pointsChanged is cleared only after the loop, so every picture in the selection sees
            // the value that was set before Draw.
            pointsChanged = false;
            EventArgs e = new EventArgs();
            // One change event for the whole call, however many objects were updated.
            _ik.OnAnnotationChanged(e); 
        }
        #endregion


        #region 绘制钢笔和曲线
        /// <summary>
        /// Copies the queued points acp[index] into the object at ur[index] and recomputes a line's
        /// angle; polylines, polygons and pen strokes get angle 0. Fewer than two queued points
        /// change nothing.
        /// </summary>
        private void DrawPenAndApproximateFigure(int index)
        {
            if (acp[index].Count < 2)
            {
                return;
            }

            EDIT_OBJECT eo = editObjects[ur[index]];
            isDrawing = false;

            #region
            // The object gets a new array sized to the queued list, so its vertex count follows
            // acp.
            eo.DrawPoints = new Point[acp[index].Count];
            for (int j = 0; j < acp[index].Count; j++)
            {
                eo.DrawPoints[j].X = acp[index][j].X;
                eo.DrawPoints[j].Y = acp[index][j].Y;
            }
            #endregion

            #region
            double eAngle = 0;
            if (eo.Kind == KindOfEdit.Line)
            {
                // 180 is added for every leftward line, so results lie between -90 and 270.
                // Example: (10,10) to (0,20) gives -45 + 180 = 135; (10,10) to (0,0) gives 45 +
                // 180 = 225, where the commit in DrawPenAndFigure gives -135.
                if (eo.DrawPoints[1].X != eo.DrawPoints[0].X)
                {
                    eAngle
                        = (Math.Atan((eo.DrawPoints[1].Y - eo.DrawPoints[0].Y) * 1.0 / (eo.DrawPoints[1].X - eo.DrawPoints[0].X)) * 180 / Math.PI);
                    if (eo.DrawPoints[0].X > eo.DrawPoints[1].X)
                    {
                        eAngle += 180;
                    }
                }
                else
                {
                    // Vertical lines pointing up get -90 and downward ones 90, the signs Atan
                    // gives on the screen's downward Y axis and used when a line is first
                    // committed.
                    if (eo.DrawPoints[0].Y > eo.DrawPoints[1].Y)
                    {
                        eAngle = -90;
                    }
                    else
                    {
                        eAngle = 90;
                    }
                }
            }

            // Formatted and parsed back like the other stored angles.
            eo.Angle = Convert.ToSingle(eAngle.ToString(Constants.AngleFormat()));
            #endregion

            // Written back at ur[index], the object's position in editObjects, not at index.
            editObjects.RemoveAt(ur[index]);
            editObjects.Insert(ur[index], eo);

            // ty is emptied here although the points came from acp.
            ty.Clear();
            ty.TrimExcess();
        }
        #endregion

        #region 绘制、修改矩形椭圆
        /// <summary>
        /// Applies the queued corners acp[index] to the box-shaped object at ur[index], reading the
        /// first two points. With ux from 50 up to but not including 60 it also applies
        /// m_fAnglePrev[index], and it reloads a picture at its new size when pointsChanged is set.
        /// </summary>
        private void DrawRectangleEllipseAndImage(int index)
        {
            if (acp[index].Count == 0)
            {
                return;
            }

            EDIT_OBJECT eo = editObjects[ur[index]];
            // The corners are ordered so min <= max on both axes, whatever order ContinueDraw
            // queued them in.
            int minX = acp[index][0].X;
            int maxX = acp[index][1].X;
            if (acp[index][0].X > acp[index][1].X)
            {
                minX = acp[index][1].X;
                maxX = acp[index][0].X;
            }
            int minY = acp[index][0].Y;
            int maxY = acp[index][1].Y;
            if (acp[index][0].Y > acp[index][1].Y)
            {
                minY = acp[index][1].Y;
                maxY = acp[index][0].Y;
            }
            // The same quarter-turn swap as in DrawRectangleEllipseImage, but keyed on
            // m_fAnglePrev[index]; that entry is itself moved toward zero, e.g. 120 becomes 30, so
            // the next call sees the new angle.
            if (ux >= 50 && ux < 60 && eo.Kind != KindOfEdit.Image && eo.BrushKind == KindOfBrush.None)
            {
                PointF p = new PointF((float)(minX + (maxX - minX) / 2.0), (float)(minY + (maxY - minY) / 2.0));
                double RadiusX = (maxX - minX) / 2.0;
                double RadiusY = (maxY - minY) / 2.0;
                if (m_fAnglePrev[index] < -45 && m_fAnglePrev[index] > -135 || m_fAnglePrev[index] > 45 && m_fAnglePrev[index] < 135)
                {
                    minX = Convert.ToInt32(p.X - RadiusY);
                    maxX = Convert.ToInt32(p.X + RadiusY);
                    minY = Convert.ToInt32(p.Y - RadiusX);
                    maxY = Convert.ToInt32(p.Y + RadiusX);
                    if (m_fAnglePrev[index] < -45 && m_fAnglePrev[index] > -135)
                    {
                        m_fAnglePrev[index] += 90;
                    }
                    else if (m_fAnglePrev[index] > 45 && m_fAnglePrev[index] < 135)
                    {
                        m_fAnglePrev[index] -= 90;
                    }
                }
            }

            eo.DrawPoints = new Point[2];
            eo.DrawPoints[0].X = minX;
            eo.DrawPoints[0].Y = minY;
            eo.DrawPoints[1].X = maxX;
            eo.DrawPoints[1].Y = maxY;

            // Outside that ux range the object keeps its existing Angle.
            if (ux >= 50 && ux < 60)
            {
                eo.Angle = Convert.ToSingle(m_fAnglePrev[index].ToString(Constants.AngleFormat()));
            }

            editObjects.RemoveAt(ur[index]);
            editObjects.Insert(ur[index], eo);

            // The loader is given ur[index], the object's position, as the wk index. The picture
            // is scaled to the new corner distances.
            if (eo.Kind == KindOfEdit.Image && pointsChanged)
            {
                DrawRectangleEllipseImage(ur[index], eo.ImageFileName, eo.DrawPoints[1].X - eo.DrawPoints[0].X, eo.DrawPoints[1].Y - eo.DrawPoints[0].Y);
            }
        }
        #endregion


        #region [绘制/修改]文本
        /// <summary>
        /// Applies the queued corners acp[i] to the text or stamp at ur[i]. Without word wrap and
        /// with ux from 20 up to but not including 50, the font size comes from acg and the box is
        /// re-measured and kept inside X_LEN and Y_LEN; wrapped text keeps the queued corners.
        /// </summary>
        private void DrawAndResizeText(int i)
        {
            #region
            if (acp[i].Count == 0)
            {
                return;
            }
            EDIT_OBJECT eo = editObjects[ur[i]];

            if (eo.Text.Length > 0)
            {
                // The queued corners are ordered locally; unlike DrawText, no fields are touched.
                int minX = acp[i][0].X;
                int minY = acp[i][0].Y;
                int maxX = acp[i][1].X;
                int maxY = acp[i][1].Y;

                if (maxX < minX)
                {
                    int temp = minX;
                    minX = maxX;
                    maxX = temp;
                }
                if (maxY < minY)
                {
                    int temp = minY;
                    minY = maxY;
                    maxY = temp;
                }

                eo.DrawPoints = new Point[2];
                if (eo.WordWrap == false && ux >= 20 && ux < 50)
                {
                    // acg is indexed by the object's position in editObjects, not by i.
                    eo.FontSize = acg[ur[i]];
                    Font f_temp = GetFont(eo.FontName, eo.FontSize, eo.FontBold, eo.FontItalic, eo.FontStrikeout, eo.FontUnderline, 1);
                    SizeF sf = (_ik.CreateGraphics()).MeasureString(eo.Text, f_temp);
                    maxX = (int)(minX + sf.Width);
                    maxY = minY + f_temp.Height * eo.Text.Split('\n').Length;

                    // A box that runs past X_LEN or Y_LEN is moved back, keeping its size.
                    // Example: X_LEN 500, minX 450, width 80 gives maxX 500 and minX 420. Only the
                    // right and bottom edges are checked.
                    if (maxX > _ik.X_LEN)
                    {
                        maxX = _ik.X_LEN;
                        minX = (int)(maxX - sf.Width);
                    }
                    if (maxY > _ik.Y_LEN)
                    {
                        maxY = _ik.Y_LEN;
                        minY = maxY - f_temp.Height * eo.Text.Split('\n').Length;
                    }

                    // Border and effect padding come after the clamp, so they are not part of the
                    // X_LEN and Y_LEN check.
                    if (eo.Border == true)
                    {
                        maxX += eo.PenWidth;
                        maxY += eo.PenWidth;
                    }

                    if (textEffectEnabled)
                    {
                        maxX += eo.TextBorderWidth + eo.TextShadowOffsetX + eo.TextShadowBlur;
                        maxY += eo.TextBorderWidth + eo.TextShadowOffsetY + eo.TextShadowBlur;
                    }
                }

                eo.DrawPoints[0].X = minX;
                eo.DrawPoints[0].Y = minY;
                eo.DrawPoints[1].X = maxX;
                eo.DrawPoints[1].Y = maxY;
                // The angle is updated only for ux from 50 up to but not including 60; otherwise
                // it stays as it was.
                if (ux >= 50 && ux < 60)
                {
                    eo.Angle = Convert.ToSingle(m_fAnglePrev[i].ToString(Constants.AngleFormat()));
                }

                // Written back at the object's own position ur[i].
                editObjects.RemoveAt(ur[i]);
                editObjects.Insert(ur[i], eo);
            }
            #endregion

        }
        #endregion
        #region 绘制选中矩形框

        #region 
        /// <summary>
        /// Works out um for a line from its endpoints and pen width, widened across
        /// the line so the frame covers the whole stroke.
        /// </summary>
        private void GetDrawRectangle(int X1, int X2, int Y1, int Y2, int objectWidth, bool isDoubleLine)
        {
            float drawX = 0, drawY = 0, drawWidth = 0, drawHeight = 0;
            float eleft = 0;
            float eright = 0;
            float etop = 0;
            float ebottom = 0;

            // Double lines are framed as if at least 4 wide.
            if (isDoubleLine == true && objectWidth < 4)
            {
                objectWidth = 4;
            }

            // The points are converted with ts.GetLeftX and ts.GetTopY and the result is converted
            // back with GetWidthX and GetHeightY at the end. Only X is ordered here; the Y
            // direction is handled through the sign of eTanVal.
            eleft = ts.GetLeftX(X1);
            eright = ts.GetLeftX(X2);
            etop = ts.GetTopY(Y1);
            ebottom = ts.GetTopY(Y2);
            if (eleft > eright)
            {
                float temp = eleft;
                eleft = eright;
                eright = temp;
            }

            // A vertical line keeps lineAngle at π/2 and eTanVal at 0.
            double lineAngle = Math.PI / 2;
            double eTanVal = 0;
            if (eleft != eright)
            {
                eTanVal = (ebottom - etop) * 1.0 / (eright - eleft);
                lineAngle = Math.Atan(Math.Abs(eTanVal));
            }
            float adjoin = -0.5F;
            float opposite = -0.5F;

            // Odd pen widths shift both ends by half a pixel, split by sin and cos of the angle
            // and scaled by zoom. Example: a horizontal line moves by 0 in X and 0.5·fZoomRatioY
            // in Y.
            if (objectWidth % 2 != 0)
            {
                float opposite1 = 0.5F;
                float adjoin1 = 0.5F;

                eleft += (float)(opposite1 * Math.Sin(lineAngle) * _ik.fZoomRatioX);
                etop += (float)(adjoin1 * Math.Cos(lineAngle) * _ik.fZoomRatioY);
                eright += (float)(opposite1 * Math.Sin(lineAngle) * _ik.fZoomRatioX);
                ebottom += (float)(adjoin1 * Math.Cos(lineAngle) * _ik.fZoomRatioY);
            }

            // Half the pen width is split into a horizontal part (|sin|) and a vertical part
            // (|cos|). Example: width 6 at 45° gives about 2.12 each; a vertical line gets 3 and
            // 0.
            opposite = (float)(objectWidth / 2.0);
            adjoin = 0;
            if (eleft != eright)
            {
                lineAngle = Math.Atan(eTanVal);
                opposite = Math.Abs((float)(Math.Sin(lineAngle) * (objectWidth / 2.0)));
                adjoin = Math.Abs((float)(Math.Cos(lineAngle) * (objectWidth / 2.0)));
            }

            // Both parts are scaled by zoom and kept at least 1, so the frame never lies right on
            // a thin line.
            opposite = (float)(opposite * _ik.fZoomRatioX);
            adjoin = (float)(adjoin * _ik.fZoomRatioY);
            if (opposite < 1)
            {
                opposite = 1;
            }
            if (adjoin < 1)
            {
                adjoin = 1;
            }

            // drawHeight and drawWidth hold bottom and right coordinates here, not sizes; the
            // final conversion subtracts them.
            if (eleft == eright)
            {
                if (etop > ebottom)
                {
                    drawY = ebottom;
                    drawHeight = etop;
                }
                else
                {
                    drawY = etop;
                    drawHeight = ebottom;
                }
            }
            else if (eTanVal > 0)
            {
                drawY = etop - adjoin;
                drawHeight = ebottom + adjoin;
            }
            else
            {
                drawY = ebottom - adjoin;
                drawHeight = etop + adjoin;
            }

            drawX = eleft - opposite;
            drawWidth = eright + opposite;

            // um holds the padded box converted back, with sizes taken as the differences of the
            // converted edges.
            um = new RectangleF(ts.GetWidthX(drawX), ts.GetHeightY(drawY), ts.GetWidthX(drawWidth) - ts.GetWidthX(drawX), ts.GetHeightY(drawHeight) - ts.GetHeightY(drawY));
        }
        #endregion


        #region
        /// <summary>
        /// Draws the frame for the line being drawn, taken from the first two points in ty when
        /// there are any and from ub..ue otherwise.
        /// </summary>
        private void DrawPolyline(Graphics g)
        {
            if (editObjects.Count == 0)
            {
                return;
            }

            if (ty.Count > 0)
            {
                // This reads ty[1], so the buffer must hold at least two points whenever
                // it is not empty.
                GetDrawRectangle(ty[0].X, ty[1].X, ty[0].Y, ty[1].Y, selectedObject.PenWidth, selectedObject.DoubleLine);
            }
            else
            {
                GetDrawRectangle(ub, uc, ud, ue, selectedObject.PenWidth, selectedObject.DoubleLine);
            }
            // um is turned back into view coordinates before DrawSelectionFrame draws it.
            float left = ts.GetLeftX(um.Left);
            float right = ts.GetLeftX(um.Right);
            float top = ts.GetTopY(um.Top);
            float bottom = ts.GetTopY(um.Bottom);

            DrawSelectionFrame(g, KindOfEdit.Line, left, right, top, bottom);
        }
        #endregion


        #region 绘制曲线
        /// <summary>
        /// Computes um from the queued points of the selected object at position index.
        /// DrawPolyline(g) then computes um again from ty or ub..ue before drawing.
        /// </summary>
        private void DrawPolyline(Graphics g, int index)
        {
            if (editObjects.Count == 0)
            {
                return;
            }

            EDIT_OBJECT eo = editObjects[ur[index]];

            GetDrawRectangle(acp[index][0].X, acp[index][1].X, acp[index][0].Y, acp[index][1].Y, eo.PenWidth, eo.DoubleLine);

            DrawPolyline(g);
        }
        #endregion


        #region 绘制矩形框
        /// <summary>
        /// Computes the selection frame for a shape: innerRectangle is the object's own box on
        /// screen, and um is the box around the pen width after turning by Angle.
        /// </summary>
        private void ComputeSelectionFrame(double X1, double X2, double Y1, double Y2, int objectWidth, double Angle, KindOfEdit kind, bool refresh)
        {
            float drawWidth = 0, drawHeight = 0;
            float eleft = 0;
            float eright = 0;
            float etop = 0;
            float ebottom = 0;
            float visionCorrection = 0;

            // The half-pixel correction applies only to odd pen widths on kinds that are not line
            // kinds.
            if (objectWidth % 2 != 0 && !IsLineKind(kind))
            {
                visionCorrection = 0.5F;
            }

            #region
            float opposite = 1;
            float adjoin = 1;

            if (kind == KindOfEdit.Line)
            {
                #region
                if (X1 == X2)
                {
                    opposite = (float)(objectWidth / 2.0 * _ik.fZoomRatioX + 1);
                    adjoin = 0;
                }
                else
                {
                    double lineAngle = Math.Atan((Y2 - Y1) * 1.0 / (X2 - X1));

                    opposite = (float)(Math.Abs((float)(Math.Sin(lineAngle) * (objectWidth / 2.0))) * _ik.fZoomRatioX);
                    adjoin = (float)(Math.Abs((float)(Math.Cos(lineAngle) * (objectWidth / 2.0))) * _ik.fZoomRatioY);
                }
                #endregion
            }
            else if (kind != KindOfEdit.Image)
            {
                // Text and stamps get pen-width padding only when they have a border; wk never
                // do.
                if ((kind != KindOfEdit.Text && kind != KindOfEdit.Stamp) || selectedObject.Border == true)
                {
                    // Other shapes start at 1 and add half the pen width times zoom. Example:
                    // width 4 at zoom 2 gives 5 on each side.
                    opposite += (float)(objectWidth / 2.0 * _ik.fZoomRatioX);
                    adjoin += (float)(objectWidth / 2.0 * _ik.fZoomRatioY);
                }
            }
            #endregion

            // With refresh, the overloads that take _ik.panWindow.RatioOfSize are used instead of
            // the plain ones.
            if (refresh == true)
            {
                eleft = ts.GetLeftX((float)(X1 + visionCorrection), _ik.panWindow.RatioOfSize);
                eright = ts.GetLeftX((float)(X2 + visionCorrection), _ik.panWindow.RatioOfSize);
                etop = ts.GetTopY((float)(Y1 + visionCorrection), _ik.panWindow.RatioOfSize);
                ebottom = ts.GetTopY((float)(Y2 + visionCorrection), _ik.panWindow.RatioOfSize);
            }
            else
            {
                eleft = ts.GetLeftX((float)(X1 + visionCorrection));
                eright = ts.GetLeftX((float)(X2 + visionCorrection));
                etop = ts.GetTopY((float)(Y1 + visionCorrection));
                ebottom = ts.GetTopY((float)(Y2 + visionCorrection));
            }
            if (eleft > eright)
            {
                float temp = eleft;
                eleft = eright;
                eright = temp;
            }
            if (etop > ebottom)
            {
                float temp = etop;
                etop = ebottom;
                ebottom = temp;
            }

            // innerRectangle is the ordered box before padding; DrawPolyline(g, refresh) passes it
            // to text and picture drawing.
            innerRectangle = new RectangleF(eleft, etop, eright - eleft, ebottom - etop);

            if (kind != KindOfEdit.Text && kind != KindOfEdit.Stamp || selectedObject.Border == true)
            {
                eleft -= opposite;
                etop -= adjoin;
                eright += opposite;
                ebottom += adjoin;
            }

            // For everything but lines, the box is replaced by the axis-aligned box around the
            // shape turned by Angle, about the same centre; drawWidth and drawHeight are
            // half-sizes here.
            if (kind != KindOfEdit.Line)
            {
                PointF centerPoint = new PointF((float)(eleft + (eright - eleft) / 2.0), (float)(etop + (ebottom - etop) / 2.0));
                double tanVal = 1;
                double lineAngle = 90;

                double width = 0;
                float drawWidthLeft = 0;
                float drawWidthRight = 0;
                float drawHeightLeft = 0;
                float drawHeightRight = 0;

                // && binds tighter than ||, so text always takes this branch, while stamps do only
                // with a rectangle or round-rectangle border.
                if ((kind == KindOfEdit.Rectangle)
                    || (kind == KindOfEdit.RoundRectangle)
                    || ((kind == KindOfEdit.Text || kind == KindOfEdit.Stamp && selectedObject.BorderShape == Shape.Rectangle) || (kind == KindOfEdit.Stamp && selectedObject.BorderShape == Shape.RoundRectangle)
                    || kind == KindOfEdit.Image))
                {
                    // The half-diagonal width and its angle lineAngle give the two corners at
                    // Angle ± lineAngle. Example: a 80×60 box has half-diagonal 50 at 36.87°; at
                    // Angle 90 the half-extents come out as 30 and 40, i.e. a 60×80 box.
                    if ((eright - eleft) != 0)
                    {
                        tanVal = (ebottom - etop) * 1.0 / (eright - eleft);
                    }

                    lineAngle = (float)(Math.Atan(tanVal) * 180 / Math.PI);

                    #region 右边顶点
                    width = Math.Abs((eright - centerPoint.X) / Math.Cos((lineAngle) * Math.PI / 180));

                    drawWidthRight = Math.Abs((float)(Math.Cos((Angle + lineAngle) * Math.PI / 180) * width));
                    drawWidthLeft = Math.Abs((float)(Math.Cos((Angle - lineAngle) * Math.PI / 180) * width));

                    drawWidth = Math.Max(drawWidthRight, drawWidthLeft);
                    if (drawWidth == drawWidthRight)
                    {
                        // widthAngle and heightAngle record which corner gave the larger extent.
                        widthAngle = Angle + lineAngle;
                    }
                    else
                    {
                        widthAngle = Angle - lineAngle;
                    }

                    drawHeightRight = Math.Abs((float)(Math.Sin((Angle + lineAngle) * Math.PI / 180) * width));
                    drawHeightLeft = Math.Abs((float)(Math.Sin((Angle - lineAngle) * Math.PI / 180) * width));

                    drawHeight = Math.Max(drawHeightRight, drawHeightLeft);
                    if (drawHeight == drawHeightRight)
                    {
                        heightAngle = Angle + lineAngle;
                    }
                    else
                    {
                        heightAngle = Angle - lineAngle;
                    }
                    #endregion
                }
                else if (kind == KindOfEdit.Ellipse || (kind == KindOfEdit.Stamp && selectedObject.BorderShape == Shape.Ellipse))
                {
                    // The ellipse is sampled at each whole j from 0 to the Y radius: y1 is the X
                    // of the edge point at height j, and that point's distance and angle, turned
                    // by Angle, give candidate half-extents whose largest values are kept.
                    double tempr = 90;
                    double trueRadiusX = eright - centerPoint.X;
                    double trueRadiusY = ebottom - centerPoint.Y;

                    width = 0;
                    drawWidth = 0;
                    drawHeight = 0;

                    double y1 = 0;
                    for (int j = 0; j <= trueRadiusY; j++)
                    {
                        y1 = (float)Math.Pow(((1 - Math.Pow(j, 2) / Math.Pow(trueRadiusY, 2)) * Math.Pow(trueRadiusX, 2)), 0.5);
                        // When y1 is 0, tanVal keeps its value from the previous step.
                        if (y1 != 0)
                        {

                            tanVal = j * 1.0 / y1;
                        }
                        lineAngle = (float)(Math.Atan(tanVal) * 180 / Math.PI);


                        width = Math.Abs(y1 / Math.Cos(lineAngle * Math.PI / 180));

                        // Because |Angle| is used, mirrored angles give the same box; inside (-90,
                        // 90) the sample angle is subtracted for width and added for height,
                        // otherwise the other way round.
                        if (Angle > -90 && Angle < 90)
                        {
                            tempr = Math.Abs(Angle) - Math.Abs(lineAngle);
                        }
                        else
                        {
                            tempr = Math.Abs(Angle) + Math.Abs(lineAngle);
                        }
                        drawWidthRight = Math.Abs((float)(Math.Cos(tempr * Math.PI / 180) * width));
                        if (drawWidthRight > drawWidth)
                        {
                            drawWidth = drawWidthRight;
                        }

                        if (Angle > -90 && Angle < 90)
                        {
                            tempr = Math.Abs(Angle) + Math.Abs(lineAngle);
                        }
                        else
                        {
                            tempr = Math.Abs(Angle) - Math.Abs(lineAngle);
                        }
                        drawHeightRight = Math.Abs((float)(Math.Sin(tempr * Math.PI / 180) * width));
                        if (drawHeightRight > drawHeight)
                        {
                            drawHeight = drawHeightRight;
                        }
                    }
                }

                // The turned box is rebuilt from the centre and the half-sizes.
                eleft = centerPoint.X - drawWidth;
                etop = centerPoint.Y - drawHeight;

                eright = eleft + drawWidth * 2;
                ebottom = etop + drawHeight * 2;
            }

            // um is set only when not refreshing; boundary kinds use the stored
            // bounds padded by half the pen width.
            if (refresh == false)
            {
                // Multi-point kinds use boundLeft..boundBottom padded by half the pen width, with
                // no zoom and no ts conversion. Example: bounds 10..50 with pen 4 give X 8 and
                // width 44.
                if (IsMultiPointKind(kind))
                {
                    opposite = (float)(objectWidth / 2.0);
                    adjoin = (float)(objectWidth / 2.0);
                    um = new RectangleF(boundLeft - opposite, boundTop - adjoin, boundRight - boundLeft + opposite * 2, boundBottom - boundTop + adjoin * 2);
                }
                else
                {
                    um = new RectangleF(ts.GetWidthX(eleft), ts.GetHeightY(etop), ts.GetWidthX(eright) - ts.GetWidthX(eleft), ts.GetHeightY(ebottom) - ts.GetHeightY(etop));
                }
            }
        }
        #endregion

        #region
        /// <summary>
        /// Computes the frame of the selected object and, for text, stamps and pictures, draws the
        /// object itself inside innerRectangle. The frame is drawn only when not refreshing and
        /// hideSelectionBorder is false; um is updated only in that same case.
        /// </summary>
        private void DrawPolyline(Graphics g, bool refresh)
        {
            if (editObjects.Count == 0)
            {
                return;
            }

            // A line with ux strictly between 50 and 60 is framed from the first two points in ty;
            // every other case passes ub..ue.
            if (selectedObject.Kind == KindOfEdit.Line && (ux > 50 && ux < 60))
            {
                ComputeSelectionFrame(ty[0].X, ty[1].X, ty[0].Y, ty[1].Y, selectedObject.PenWidth, ve, selectedObject.Kind, refresh);
            }
            else if ((selectedObject.Kind == KindOfEdit.Stamp && selectedObject.BorderShape == Shape.Ellipse) || (selectedObject.Kind == KindOfEdit.Ellipse && selectedObject.BrushKind != KindOfBrush.None))
            {
                ComputeSelectionFrame(ub, uc, ud, ue, selectedObject.PenWidth, ve, selectedObject.Kind, refresh);
            }
            else
            {
                ComputeSelectionFrame(ub, uc, ud, ue, selectedObject.PenWidth, ve, selectedObject.Kind, refresh);
            }

            if (selectedObject.Kind == KindOfEdit.Text || selectedObject.Kind == KindOfEdit.Stamp)
            {
                if (ux != 99 && ux != 10)
                {
                    // Text is drawn into innerRectangle at angle ve, and the object index xp - 1
                    // is passed on; with ux at 99 or 10 nothing is drawn here.
                    DrawTextObject(g, selectedObject, innerRectangle.Left, innerRectangle.Right, innerRectangle.Top, innerRectangle.Bottom, ve, refresh, xp - 1);
                }
            }
            if (selectedObject.Kind == KindOfEdit.Image)
            {
                if (ux != 99 && ux != 10)
                {
                    // Pictures are drawn the same way, with the index passed before the
                    // coordinates.
                    DrawImageObject(g, selectedObject, xp - 1, innerRectangle.Left, innerRectangle.Right, innerRectangle.Top, innerRectangle.Bottom, ve, refresh);
                }
            }

            // um is turned back into view coordinates for DrawSelectionFrame.
            float left = ts.GetLeftX(um.Left);
            float right = ts.GetLeftX(um.Right);
            float top = ts.GetTopY(um.Top);
            float bottom = ts.GetTopY(um.Bottom);

            if (refresh == false && hideSelectionBorder == false)
            {
                DrawSelectionFrame(g, selectedObject.Kind, left, right, top, bottom);
            }
        }
        #endregion

        #endregion

    }
}
