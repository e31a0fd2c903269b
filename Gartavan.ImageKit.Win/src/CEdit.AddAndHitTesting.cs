/*
 * Builds EDIT_OBJECT values from the control's current style fields, appends them to tx and then,
 * through AddObjectImages, adds one entry to wk and one to wl for the new object before raising
 * tp.OnAnnotationChanged with the new count. The corner fields ub, uc, ud and ue are shared state:
 * AddShapeObject and AddTextObject read, reorder and rewrite them, while the hit tests overwrite
 * them with the bounds of what they hit or zero them on a miss. SelectObjectAt either redraws an
 * active selection or walks tx from its end, calling HitTestObject, which dispatches to a
 * per-shape test that also sets m_CursorBounds.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;

namespace Gartavan.ImageKit.Win
{
    public partial class CEdit : System.IDisposable
    {
        /// <summary>
        /// Builds a multi-point object such as a Line, Polyline, Polygon or Pen stroke. With points
        /// null the vertices come from ty; otherwise the caller's array is used. Once an object is
        /// added, ty is always emptied.
        /// </summary>
        internal void AddLineObject(System.Drawing.Point[] points, KindOfEdit kind)
        {
            // editObject is filled field by field below, so any field not assigned keeps its
            // default value.
            EDIT_OBJECT editObject = default(EDIT_OBJECT);
            // ua and vy are cleared on every call, including the calls that return early below.
            ua = false;
            vy = false;

            // With no points passed and fewer than two collected in ty there is nothing to draw.
            // ty is emptied and its storage released, and nothing is added or pushed to undo.
            if (points == null && ty.Count < 2)
            {
                ty.Clear();
                ty.TrimExcess();
                return;
            }

            // A caller's array with fewer than two points is ignored, and unlike the branch above,
            // ty is left as it is.
            if (points != null && points.Length < 2)
                return;

            // The undo snapshot is taken before anything changes, and it is skipped when either
            // acy or adl is set.
            if (acy == false && adl == false)
                PushUndoState();

            ClearMultiSelection();

            editObject.Kind = kind;
            // Caps and arrow settings are read into locals up front. The arrow flags are applied
            // only to kinds that allow arrows, but the arrow sizes are copied for every kind.
            LineCap startCap = drawingStartCap;
            LineCap endCap = drawingEndCap;
            bool startArrow = yf;
            int startArrowSize = yh;
            bool startArrowFilled = yg;
            bool endArrow = yi;
            int endArrowSize = yk;
            bool endArrowFilled = yj;

            // Points from ty are copied one by one into a new array, so clearing ty afterwards
            // leaves the object intact. A caller's array is stored as the same reference, not a
            // copy.
            if (points == null)
            {
                editObject.DrawPoints = new Point[ty.Count];
                for (int index = 0; index < ty.Count; index++)
                {
                    editObject.DrawPoints[index].X = ty[index].X;
                    editObject.DrawPoints[index].Y = ty[index].Y;
                }
            }
            else
                editObject.DrawPoints = points;

            editObject.PenWidth = wr;

            // ClosePenLine can be true only for Pen objects. Every other kind gets false whatever
            // yl holds.
            if (kind == KindOfEdit.Pen && yl == true)
                editObject.ClosePenLine = yl;
            else
                editObject.ClosePenLine = false;

            // Only Polygon and Pen objects can be filled. Line and Polyline objects get false even
            // when fill is set.
            if ((kind == KindOfEdit.Polygon || kind == KindOfEdit.Pen) && fill == true)
                editObject.Fill = true;
            else
                editObject.Fill = false;


            double angle;

            angle = 0;


            // The angle is computed only for Line objects, and only from their first two points.
            // It is measured in degrees.
            if (editObject.Kind == KindOfEdit.Line)
            {
                if (editObject.DrawPoints[1].X != editObject.DrawPoints[0].X)
                {
                    // Atan returns values from -90 to 90 only, so 180 is added when the line runs
                    // right to left. Example: (0,0) to (10,10) gives atan(1) = 45. (10,0) to
                    // (0,10) gives atan(10 / -10) = -45, plus 180 = 135.
                    angle = System.Math.Atan((editObject.DrawPoints[1].Y - editObject.DrawPoints[0].Y) * 1D / (editObject.DrawPoints[1].X - editObject.DrawPoints[0].X)) * 180 / System.Math.PI;
                    if (editObject.DrawPoints[0].X > editObject.DrawPoints[1].X)
                        angle += 180;
                }
                else
                {
                    // A vertical line would divide by zero in Atan, so it is set directly to -90
                    // when it points up or +90 when it points down, as Atan gives on the screen's
                    // downward Y axis.
                    if (editObject.DrawPoints[0].Y > editObject.DrawPoints[1].Y)
                        angle = -90;
                    else
                        angle = 90;
                }
            }
            else
                editObject.Angle = 0;

            // The degree value makes a text round trip through the format returned by aa.ag.bjh()
            // and double.Parse, so it keeps only the precision that format preserves. It is then
            // stored as a float. For kinds other than Line, angle is still 0 at this point.
            editObject.Angle = System.Convert.ToSingle(double.Parse(angle.ToString(aa.ag.bjh())));

            editObject.ForeColor = wt;
            editObject.BackColor = backColor;
            editObject.ForeColorOpacity = xt;
            editObject.BackColorOpacity = backAlpha;
            editObject.DashStyle = drawingDashStyle;
            editObject.DashPattern = dashPattern;
            editObject.StartLineCap = startCap;
            editObject.EndLineCap = endCap;
            editObject.LineJoin = drawingJoin;

            // For a Polyline under these mode flags, both caps are forced flat whatever drawingStartCap and drawingEndCap
            // hold.
            if (wq == KindOfEdit.Polyline && acu && !adk && acw > 0)
            {
                // The condition above tests wq, the current tool, not the kind argument.
                editObject.StartLineCap = LineCap.Flat;
                editObject.EndLineCap = LineCap.Flat;
            }

            editObject.DoubleLine = doubleLine;

            // Arrow flags are kept for every Polyline. A Line keeps them unless acu is set, adk is
            // clear and acw is nonzero; every other kind gets no arrows. Example: acu true, adk
            // false and acw 3 leaves a Line without arrows.
            if ((kind == KindOfEdit.Line && (!acu || (acu && (adk || (!adk && acw == 0))))) || kind == KindOfEdit.Polyline)
            {
                editObject.StartArrowCap = startArrow;
                editObject.StartArrowCapFilled = startArrowFilled;
                editObject.EndArrowCap = endArrow;
                editObject.EndArrowCapFilled = endArrowFilled;
            }
            else
            {
                editObject.StartArrowCap = false;
                editObject.StartArrowCapFilled = false;
                editObject.EndArrowCap = false;
                editObject.EndArrowCapFilled = false;
            }

            editObject.StartArrowCapSize = startArrowSize;
            editObject.EndArrowCapSize = endArrowSize;

            // A line object carries no text, so the font, text and border fields get neutral
            // values.
            editObject.FontName = "";
            editObject.FontSize = 0;
            editObject.FontBold = false;
            editObject.FontItalic = false;
            editObject.FontStrikeout = false;
            editObject.FontUnderline = false;
            editObject.Text = "";
            editObject.VerticalText = false;
            editObject.RightToLeft = false;
            editObject.TextAlign = Align.TopLeft;
            editObject.WordWrap = false;
            editObject.Border = false;
            editObject.BorderColor = borderColor;
            editObject.BorderColorOpacity = 100;
            editObject.BorderShape = Shape.Rectangle;

            editObject.RoundRectangleRadius = 0;

            editObject.ImageFileName = "";
            editObject.AspectRatio = xe;

            editObject.RefinePasteImage = true;

            editObject.Notes = abq;

            // With adw set, brushKind is stored and aec becomes ImageFileName, which
            // AddObjectImages then loads. Otherwise the brush is Solid and no file is named.
            if (adw)
            {
                editObject.BrushKind = brushKind;
                editObject.ImageFileName = aec;
            }
            else
            {
                editObject.BrushKind = KindOfBrush.Solid;
                editObject.ImageFileName = "";
            }

            editObject.HatchStyle = hatchStyle;
            editObject.CustomBrushColor1 = adz;
            editObject.CustomBrushColor2 = aea;
            editObject.LinearGradientMode = gradientMode;

            editObject.TextBorderWidth = 2;
            editObject.TextBorderColor = Color.Black;
            editObject.TextBorderColorOpacity = 100;
            editObject.TextShadowColor = Color.Black;
            editObject.TextShadowColorOpacity = Convert.ToInt32(100D);
            editObject.TextShadowOffsetX = 0;
            editObject.TextShadowOffsetY = 0;
            editObject.TextLinearGradientMode = LinearGradientMode.Horizontal;
            editObject.ForeColor2 = wt;
            editObject.TextShadowBlur = 0;

            editObject.DoubleLineWidth1 = age;
            editObject.DoubleLineWidth2 = agf;

            // Curve tension is kept only for Polyline objects; every other kind gets 0.
            if (kind == KindOfEdit.Polyline)
                editObject.CurveTension = agg;
            else
                editObject.CurveTension = 0;

            // The object is appended before ty is cleared and before AddObjectImages runs, so that
            // call adds its wk and wl entries after the object is already in tx.
            tx.Add(editObject);

            ty.Clear();
            ty.TrimExcess();

            AddObjectImages(editObject.Kind, editObject.ImageFileName, editObject.DrawPoints);

            AnnotationDrawEventArgs drawArgs;
            // tx.Count is read after the add, so it equals the new object's zero-based index plus
            // one.
            drawArgs = new AnnotationDrawEventArgs(tx.Count, editObject.DrawPoints);
            tp.OnAnnotationChanged(drawArgs);
        }

        /// <summary>
        /// Builds a two-corner object of the given kind from ub, uc, ud and ue. It reorders these
        /// fields in place, so the stored DrawPoints[0] has the smaller X and the smaller Y.
        /// </summary>
        internal void AddShapeObject(KindOfEdit kind)
        {
            EDIT_OBJECT editObject = default(EDIT_OBJECT);

            // Unlike AddLineObject, this method always pushes an undo state.
            PushUndoState();

            // When the drag went leftward, X is swapped after the square constraint so ub stays
            // the left edge. With tp.constrainDrag set, the shorter side is matched to the longer one.
            // Example: width 50 and height 30 makes the height 50 in the direction of the drag.
            if (uc < ub)
            {

                if (tp.constrainDrag == true)
                {
                    // Example: ub 100, uc 50, ud 10, ue 40. The width 50 is at least the height
                    // 30, so ue becomes 10 + 50 = 60. The swap that follows leaves ub 50 and uc
                    // 100.
                    if (ub - uc >= System.Math.Abs(ue - ud))
                    {
                        if (ue > ud)
                            ue = ud + (ub - uc);
                        else
                            ue = ud - (ub - uc);
                    }
                    else
                        uc = ub - System.Math.Abs(ue - ud);
                }

                int temp = ub;
                ub = uc;
                uc = temp;
            }
            else
            {
                if (tp.constrainDrag == true)
                {
                    // Example: ub 0, uc 20, ud 0, ue -50. The width 20 is less than the height 50,
                    // so uc becomes 0 + 50 = 50. ue stays -50 and is swapped with ud further down.
                    if (uc - ub >= System.Math.Abs(ue - ud))
                    {
                        if (ue > ud)
                            ue = ud + (uc - ub);
                        else
                            ue = ud - (uc - ub);
                    }
                    else
                        uc = ub + System.Math.Abs(ue - ud);
                }
            }

            // Only an Image object with xe set and no square constraint is fitted to the file's
            // proportions. The longer side of the drag shrinks equally at both ends, so the box
            // keeps the image's width-to-height ratio and stays centred on the drag.
            if (kind == KindOfEdit.Image && xe && tp.constrainDrag == false)
            {
                //image size changing...
                double imageRatio = 0;

                double offset = 0;


                int width = System.Math.Abs(uc - ub);
                int height = System.Math.Abs(ue - ud);

                double selectionRatio = width * 1D / height;

                // The file named in drawingImage is opened here only to read its width and height,
                // and image data validation is turned off for this load.
                using (FileStream stream = File.OpenRead(drawingImage))
                {
                    using (Image image = Image.FromStream(stream, false, false))
                    {
                        imageRatio = image.Width * 1D / image.Height;


                        // Example: a 200 by 100 box has a ratio of 2. A 400 by 100 image (ratio 4)
                        // gives offset (100 - 200 / 4) / 2 = 25, taken off the top and the bottom.
                        // A 100 by 100 image (ratio 1) gives offset (200 - 100) / 2 = 50, taken
                        // off each side.
                        if (imageRatio >= selectionRatio)
                        {
                            offset = height - width / imageRatio;
                            offset = offset / 2;

                            // ud and ue are each moved toward the other whichever order they are
                            // in, because the Y order is put right only afterwards. The X branch
                            // can assume ub <= uc, since the swap above already ensured it.
                            if (ue > ud)
                            {
                                ud = System.Convert.ToInt32(ud + offset);
                                ue = System.Convert.ToInt32(ue - offset);
                            }
                            else
                            {
                                ud = System.Convert.ToInt32(ud - offset);
                                ue = System.Convert.ToInt32(ue + offset);
                            }
                        }
                        else
                        {
                            offset = width - height * imageRatio;
                            offset = offset / 2;
                            ub = System.Convert.ToInt32(ub + offset);
                            uc = System.Convert.ToInt32(uc - offset);
                        }
                    }
                }
            }

            // Y is ordered only after the aspect step, so DrawPoints[0] ends up with the smaller
            // Y.
            if (ue < ud)
            {
                int swap = ud;
                ud = ue;
                ue = swap;
            }

            editObject.Kind = kind;
            editObject.DrawPoints = new Point[2];
            editObject.DrawPoints[0].X = ub;
            editObject.DrawPoints[0].Y = ud;
            editObject.DrawPoints[1].X = uc;
            editObject.DrawPoints[1].Y = ue;
            editObject.PenWidth = wr;

            editObject.Fill = fill;
            editObject.Angle = 0;
            editObject.ForeColor = wt;
            editObject.BackColor = backColor;
            editObject.ForeColorOpacity = xt;
            editObject.BackColorOpacity = backAlpha;

            // The radius ym is used only for RoundRectangle; every other kind gets 0.
            if (kind == KindOfEdit.RoundRectangle)
                editObject.RoundRectangleRadius = ym;
            else
                editObject.RoundRectangleRadius = 0;

            // An Image object stores drawingImage and records showProperty in RefinePasteImage.
            // AddObjectImages reads showProperty itself, not this field, to decide whether to
            // resize the image.
            if (kind == KindOfEdit.Image)
            {
                editObject.ImageFileName = drawingImage;
                editObject.RefinePasteImage = showProperty;
            }
            else
            {
                editObject.ImageFileName = "";
                editObject.RefinePasteImage = true;
            }

            editObject.AspectRatio = xe;
            editObject.FontName = "";
            editObject.FontSize = 0;
            editObject.FontBold = false;
            editObject.FontItalic = false;
            editObject.FontStrikeout = false;
            editObject.FontUnderline = false;
            editObject.Text = "";
            editObject.VerticalText = false;
            editObject.RightToLeft = false;
            editObject.TextAlign = Align.TopLeft;
            editObject.WordWrap = false;
            editObject.Border = false;
            editObject.BorderColor = borderColor;
            editObject.BorderShape = Shape.Rectangle;
            editObject.BorderColorOpacity = 100;
            editObject.DoubleLine = false;
            // Box objects get fixed line styling: solid dashes, flat caps, bevel joins and no
            // arrows, whatever the current drawing settings hold.
            editObject.DashStyle = DashStyle.Solid;
            editObject.DashPattern = new float[1] { 0 };
            editObject.StartLineCap = LineCap.Flat;
            editObject.EndLineCap = LineCap.Flat;
            editObject.LineJoin = LineJoin.Bevel;

            editObject.StartArrowCap = false;
            editObject.StartArrowCapFilled = false;
            editObject.StartArrowCapSize = 10;
            editObject.EndArrowCap = false;
            editObject.EndArrowCapFilled = false;
            editObject.EndArrowCapSize = 10;
            editObject.ClosePenLine = false;


            editObject.Notes = abq;

            // An Image object keeps drawingImage as its file name even when adw is set. Any other
            // kind replaces ImageFileName with aec when adw is set, and otherwise keeps the empty
            // name set above.
            if (kind != KindOfEdit.Image && adw)
            {
                editObject.BrushKind = brushKind;
                editObject.ImageFileName = aec;
            }
            else
            {
                editObject.BrushKind = KindOfBrush.Solid;
            }

            editObject.HatchStyle = hatchStyle;
            editObject.CustomBrushColor1 = adz;
            editObject.CustomBrushColor2 = aea;
            editObject.LinearGradientMode = gradientMode;

            editObject.TextBorderWidth = 2;
            editObject.TextBorderColor = Color.Black;
            editObject.TextBorderColorOpacity = 100;
            editObject.TextShadowColor = Color.Black;
            editObject.TextShadowColorOpacity = Convert.ToInt32(100D);
            editObject.TextShadowOffsetX = 0;
            editObject.TextShadowOffsetY = 0;
            editObject.TextLinearGradientMode = LinearGradientMode.Horizontal;
            editObject.ForeColor2 = wt;
            editObject.TextShadowBlur = 0;

            // Double-line widths are fixed at 33 here, while AddLineObject takes them from age and
            // agf.
            editObject.DoubleLineWidth1 = 33;
            editObject.DoubleLineWidth2 = 33;

            editObject.CurveTension = 0;

            tx.Add(editObject);

            // ClearMultiSelection() runs after the object is stored, whereas AddLineObject calls it before building
            // the object.
            ClearMultiSelection();

            // For an Image object this loads drawingImage into wk. If the file cannot be opened
            // there, the placeholder image is used.
            AddObjectImages(editObject.Kind, editObject.ImageFileName, editObject.DrawPoints);

            AnnotationDrawEventArgs drawArgs;
            drawArgs = new AnnotationDrawEventArgs(tx.Count, editObject.DrawPoints);
            tp.OnAnnotationChanged(drawArgs);
        }

        /// <summary>
        /// Creates a Text or Stamp object (kind taken from wq) for the string xf. Empty text adds
        /// nothing. The box is grown to fit the text and, when yo or movePositionToInsideClip_Draw is set, moved to stay
        /// inside the image bounds tp.X_LEN by tp.Y_LEN.
        /// </summary>
        internal void AddTextObject()
        {
            EDIT_OBJECT editObject = default(EDIT_OBJECT);
            // This check comes before PushUndoState, so empty text also leaves the undo history
            // unchanged.
            if (xf.Length <= 0)
                return;

            PushUndoState();

            editObject.Kind = wq;
            editObject.DrawPoints = new Point[2];

            bool swappedX = false;
            bool swappedY = false;

            // The corners are ordered first, so that ub and ud are the anchor the box grows from.
            // swappedX and swappedY record whether each swap happened.
            if (uc < ub)
            {
                swappedX = true;
                int temp = ub;
                ub = uc;
                uc = temp;
            }

            if (ue < ud)
            {
                swappedY = true;
                int temp = ud;
                ud = ue;
                ue = temp;
            }

            Font font;
            int offset;

            font = GetFont(fontName, fontSize, fontBold, fontItalic, fontStrikeout, fontUnderline, 1);
            offset = 0;

            if (swappedX == false)
                ub = ub + offset;

            if (swappedY == false)
                ud = ud + offset;


            // With word wrap on, the dragged box is kept but made at least wide enough for one
            // character and tall enough for one line, plus the border and text effects.
            if (wordWrap)
            {
                using (Graphics graphics = tp.CreateGraphics())
                {
                    // wc holds the width of the first character only, measured on xf.Remove(1)
                    // when the text is longer than one character, and serves as the minimum box
                    // width.
                    if (xf.Length == 1)
                        wc = graphics.MeasureString(xf, font).Width;
                    else
                        wc = graphics.MeasureString(xf.Remove(1), font).Width;
                }

                int boxWidth;
                int boxHeight;

                boxWidth = uc - ub;
                boxHeight = ue - ud;
                int borderWidth;


                borderWidth = 0;

                if (xn == true)
                    borderWidth = wr;

                int textBorder, extraX, extraY;

                textBorder = 0;
                extraX = 0;
                extraY = 0;
                if (aeq)
                {
                    textBorder = aer;
                    extraX = aew + afa;
                    extraY = aex + afa;
                }

                // Example: wc 12.4 with a border of wr 2 and no text effects needs a width of
                // 14.4. A narrower box becomes Convert.ToInt32(14.4) = 14 wide, extended rightward
                // from ub.
                if (boxWidth < (wc + borderWidth + textBorder + extraX))
                {
                    boxWidth = System.Convert.ToInt32(wc + borderWidth + textBorder + extraX);
                    uc = ub + boxWidth;
                }

                // The height grows the same way downward from ud, using one line's font.Height
                // plus the border, the text border and the Y shadow amount in extraY.
                if (boxHeight < (font.Height + borderWidth + textBorder + extraY))
                {
                    boxHeight = System.Convert.ToInt32(font.Height + borderWidth + textBorder + extraY);
                    ue = ud + boxHeight;
                }

                // Clamping moves the whole box without resizing it: first against the right edge
                // X_LEN, then against 0. Example: X_LEN 100, boxWidth 120, ub 30 gives uc 100 and
                // ub -20 at first, then ub 0 and uc 120.
                if (yo || movePositionToInsideClip_Draw)
                {
                    if (uc + offset > tp.X_LEN)
                    {
                        uc = tp.X_LEN - offset;
                        ub = uc - boxWidth;
                    }

                    if ((ub - offset) < 0)
                    {
                        ub = 0 + offset;
                        uc = boxWidth + offset;
                    }

                    // The bottom edge is tested only when xn is set, and then against half the pen
                    // width wr; a box with no border is not moved up here.
                    if (xn == true && System.Convert.ToSingle(ue + wr * 0.5) > tp.Y_LEN)
                    {
                        ue = System.Convert.ToInt32(tp.Y_LEN - wr * 0.5);
                        ud = ue - boxHeight;
                    }

                    if ((ud - offset) < 0)
                    {
                        ud = 0 + offset;
                        ue = boxHeight + offset;
                    }
                }
            }
            else
            {
                // Without word wrap, the box is the measured size of the whole text, anchored at
                // ub and ud.
                SizeF textSize;
                textSize = new SizeF();

                using (Graphics graphics = tp.CreateGraphics())
                {
                    textSize = graphics.MeasureString(xf, font);
                    uc = (int)(ub + textSize.Width);
                }

                // The height is font.Height times the number of lines, counted as pieces split on
                // '\n'. Example: "ab\ncd" splits into 2, so with font.Height 15 the box is 30
                // tall; a trailing newline counts as one more line.
                ue = System.Convert.ToInt32(ud + font.Height * xf.Split(new char[1] { '\n' }).Length);

                // A border adds the full pen width wr to both the right and the bottom edges, and
                // the anchor stays where it is.
                if (xn == true)
                {
                    uc += wr;
                    ue += wr;
                }

                if (yo || movePositionToInsideClip_Draw)
                {
                    // When the right edge passes X_LEN it is pulled back to X_LEN, or to half the
                    // pen width inside it when xn is set. The left edge is then placed the text
                    // width plus wr to the left of it.
                    if (uc > tp.X_LEN)
                    {
                        uc = tp.X_LEN;
                        if (xn == true)
                            uc = System.Convert.ToInt32(uc - wr * 0.5);
                        ub = System.Convert.ToInt32(uc - textSize.Width - wr);
                    }

                    // A negative left edge is moved to 0, or to wr with a border, and the right
                    // edge is rebuilt from the text width.
                    if (ub < 0)
                    {
                        ub = 0;
                        if (xn == true)
                            ub += wr;
                        uc = (int)(ub + textSize.Width) + (xn == true ? wr : 0);
                    }

                    // The bottom edge is handled like the right edge, with the text height
                    // recomputed from the line count.
                    if (ue > tp.Y_LEN)
                    {
                        ue = tp.Y_LEN;
                        if (xn == true)
                            ue = System.Convert.ToInt32(ue - wr * 0.5);
                        ud = System.Convert.ToInt32(ue - font.Height * xf.Split(new char[1] { '\n' }).Length - wr);
                    }

                    // A negative top edge is moved to 0, and the bottom edge becomes the text
                    // height plus wr when xn is set.
                    if (ud < 0)
                    {
                        ud = 0;
                        ue = System.Convert.ToInt32(font.Height * xf.Split(new char[1] { '\n' }).Length) + (xn == true ? wr : 0);
                    }
                }

                // The text border and shadow amounts widen the right and bottom edges only after
                // the clamping above.
                if (aeq)
                {
                    uc += aer + aew + afa;
                    ue += aer + aex + afa;
                }
            }

            editObject.DrawPoints[0].X = ub;
            editObject.DrawPoints[0].Y = ud;
            editObject.DrawPoints[1].X = uc;
            editObject.DrawPoints[1].Y = ue;

            editObject.PenWidth = wr;

            editObject.Fill = fill;
            editObject.Angle = 0;
            editObject.ForeColor = wt;
            editObject.BackColor = backColor;
            editObject.ForeColorOpacity = xt;
            editObject.BackColorOpacity = backAlpha;

            editObject.Text = xf;
            editObject.VerticalText = xy;
            editObject.RightToLeft = xz;
            editObject.FontName = fontName;
            editObject.FontSize = fontSize;
            editObject.FontBold = fontBold;
            editObject.FontItalic = fontItalic;
            editObject.FontStrikeout = fontStrikeout;
            editObject.FontUnderline = fontUnderline;
            editObject.WordWrap = wordWrap;
            editObject.Border = xn;
            editObject.BorderColor = borderColor;
            editObject.BorderColorOpacity = xv;

            // Only a Stamp uses the align and shape settings. A Text object is always top-left
            // with a rectangular border.
            if (editObject.Kind == KindOfEdit.Stamp)
            {
                editObject.TextAlign = align;
                editObject.BorderShape = shape;
            }
            else
            {
                editObject.TextAlign = Align.TopLeft;
                editObject.BorderShape = Shape.Rectangle;
            }

            editObject.DoubleLine = false;
            editObject.DashStyle = DashStyle.Solid;
            editObject.DashPattern = new float[1] { 0 };
            editObject.StartLineCap = LineCap.Flat;
            editObject.EndLineCap = LineCap.Flat;
            editObject.LineJoin = LineJoin.Bevel;
            editObject.StartArrowCap = false;
            editObject.StartArrowCapFilled = false;
            editObject.StartArrowCapSize = 10;
            editObject.EndArrowCap = false;
            editObject.EndArrowCapFilled = false;
            editObject.EndArrowCapSize = 10;
            editObject.ImageFileName = "";
            editObject.AspectRatio = true;
            // Every text object stores ym as its radius, whereas AddShapeObject stores it only for
            // RoundRectangle.
            editObject.RoundRectangleRadius = ym;
            editObject.ClosePenLine = false;
            editObject.RefinePasteImage = true;
            editObject.Notes = abq;

            // As in the other Add methods, adw decides whether the brush kind and the aec file are
            // stored.
            if (adw)
            {
                editObject.BrushKind = brushKind;
                editObject.ImageFileName = aec;
            }
            else
            {
                editObject.BrushKind = KindOfBrush.Solid;
                editObject.ImageFileName = "";
            }


            editObject.HatchStyle = hatchStyle;
            editObject.CustomBrushColor1 = adz;
            editObject.CustomBrushColor2 = aea;
            editObject.LinearGradientMode = gradientMode;
            // Text effects are copied from the fields when tp.mz.aeq is set. Otherwise they get
            // neutral values, with a text border width of 0 where the line and shape objects use
            // 2.
            if (tp.mz.aeq)
            {
                editObject.TextBorderWidth = aer;
                editObject.TextBorderColor = aes;
                editObject.TextBorderColorOpacity = aet;
                editObject.TextShadowColor = aeu;
                editObject.TextShadowColorOpacity = aev;
                editObject.TextShadowOffsetX = aew;
                editObject.TextShadowOffsetY = aex;
                editObject.ForeColor2 = aey;
                editObject.TextLinearGradientMode = gradientMode2;
                editObject.TextShadowBlur = afa;
            }
            else
            {
                editObject.TextBorderWidth = 0;
                editObject.TextBorderColor = Color.Black;
                editObject.TextBorderColorOpacity = 100;
                editObject.TextShadowColor = Color.Black;
                editObject.TextShadowColorOpacity = Convert.ToInt32(100D);
                editObject.TextShadowOffsetX = 0;
                editObject.TextShadowOffsetY = 0;
                editObject.ForeColor2 = wt;
                editObject.TextLinearGradientMode = LinearGradientMode.Horizontal;
                editObject.TextShadowBlur = 0;
            }
            editObject.DoubleLineWidth1 = 33;
            editObject.DoubleLineWidth2 = 33;

            editObject.CurveTension = 0;

            tx.Add(editObject);

            // ResetEditState() and EndTextEdit() run only when wb exists, and they run after the object has been added to
            // tx.
            if (wb != null)
            {
                ResetEditState();
                EndTextEdit();
            }

            // For a Text or Stamp object with aeq set, this call also puts a clone of afy into wl.
            AddObjectImages(editObject.Kind, editObject.ImageFileName, editObject.DrawPoints);
            vz = false;

            AnnotationDrawEventArgs drawArgs;
            drawArgs = new AnnotationDrawEventArgs(tx.Count, editObject.DrawPoints);
            tp.OnAnnotationChanged(drawArgs);
        }

        /// <summary>
        /// Adds one entry to wk for any kind. Only Image objects get a loaded image, and unlike
        /// AddObjectImages this method never touches wl or afy.
        /// </summary>
        internal void AddImageEntry(KindOfEdit kind, string fileName, Point[] points)
        {
            IMAGE_ARRAY entry = default(IMAGE_ARRAY);

            // Non-image kinds add a default entry, so that every call still adds exactly one entry
            // to wk.
            if (kind != KindOfEdit.Image)
            {
                wk.Add(entry);
                return;
            }

            // The size comes straight from the two points. With showProperty set, a zero or
            // negative size makes the Bitmap constructor throw, which falls into the catch below.
            int width = points[1].X - points[0].X;
            int height = points[1].Y - points[0].Y;

            int length = fileName.Length;

            // If the last four characters equal the string from aa.ag.ayv(), they are stripped and
            // the shorter name is opened. Names of four characters or fewer are used as they are.
            if (length > 4 && fileName.Remove(0, length - 4) == aa.ag.ayv())
                fileName = fileName.Remove(length - 4);
            
            try
            {
                using (FileStream stream = File.OpenRead(fileName))
                {
                    using (Image image = Image.FromStream(stream))
                    {
                        // The aspect ratio is taken from the file's own size, before any resizing.
                        entry.AspectRatio = image.Width * 1D / image.Height;

                        if (showProperty)
                        {
                            entry.Image = new Bitmap(image, new System.Drawing.Size(width, height));
                        }
                        else
                        {
                            // The clone is taken inside the using blocks, because an Image loaded
                            // with FromStream needs its stream to stay open for its whole life.
                            entry.Image = (Image)image.Clone();
                        }
                    }

                    stream.Close();
                }
            }
            catch
            {
                // Any failure to open, decode or resize the file gives the no_image placeholder
                // with ratio 1, so an entry is still added.
                entry.Image = Resource.no_image;
                entry.AspectRatio = 1;
            }

            wk.Add(entry);
        }

        /// <summary>
        /// Does the same as AddImageEntry, and also loads the brush file for any kind when adw is
        /// set and fileName is not empty. It then adds one entry to wl and releases afy.
        /// </summary>
        internal void AddObjectImages(KindOfEdit kind, string fileName, Point[] points)
        {
            IMAGE_ARRAY entry = default(IMAGE_ARRAY);

            if (kind == KindOfEdit.Image || (adw == true && fileName != null && fileName != ""))
            {

                int width = points[1].X - points[0].X;
                int height = points[1].Y - points[0].Y;

                int length = fileName.Length;

                if (length > 4 && fileName.Remove(0, length - 4) == aa.ag.ayv())
                    fileName = fileName.Remove(length - 4);

                try
                {
                    // Only Image objects read their size and ratio and may be resized. A brush
                    // file is loaded as it is.
                    if (kind == KindOfEdit.Image)
                    {
                        using (FileStream stream = File.OpenRead(fileName))
                        {
                            using (Image image = Image.FromStream(stream))
                            {
                                entry.AspectRatio = image.Width * 1D / image.Height;

                                if (kind == KindOfEdit.Image && showProperty)
                                {
                                    entry.Image = new Bitmap(image, new System.Drawing.Size(width, height));
                                }
                                else
                                {
                                    entry.Image = (Image)image.Clone();
                                }
                            }

                            stream.Close();
                        }
                    }
                    else
                    { 
                        // Image.FromFile keeps the file open for as long as the image lives.
                        // AspectRatio is left at its default of 0 for brush images.
                        entry.Image = Image.FromFile(fileName);
                    }
                }
                catch
                {
                    entry.Image = Resource.no_image;
                    entry.AspectRatio = 1;
                }
            }

            // wk gains one entry on every call: a default entry when neither an image nor a brush
            // file applies.
            wk.Add(entry);

            // wl gains a clone of afy for a Text or Stamp object when aeq is set, the placeholder
            // when afy is null, and null for every other case.
            if ((kind == KindOfEdit.Text || kind == KindOfEdit.Stamp) && aeq)
            {
                if (afy == null)
                    wl.Add((Image)Resource.no_image);
                else
                    wl.Add((Image)afy.Clone());
            }
            else
            {
                wl.Add(null);
            }

            // afy is disposed only after it has been cloned above, so each afy serves at most one
            // call.
            if (afy != null)
            {
                afy.Dispose();
                afy = null;
            }
        }

        /// <summary>
        /// Either redraws the current selection or, when nothing is active, finds the topmost
        /// object under the pointer moused_on_control and selects it. When drawOnly is false and nothing is hit,
        /// the selection state is reset.
        /// </summary>
        internal void SelectObjectAt(Graphics graphics, bool drawOnly)
        {
            float x, y;
            // The pointer position is offset by one in each axis before ts.bw and ts.bx are
            // applied. HitTestObject applies the same functions to m_CursorBounds.
            x = ts.bw(moused_on_control.X + 1);
            y = ts.bx(moused_on_control.Y + 1);

            KindOfEdit kind;

            // An active selection is recognised by ux being 10, 99 or 20, or by uy being set with
            // ux nonzero. In that case nothing is hit-tested; the current selection is drawn and
            // the method returns.
            if (ux == 10 || ux == 99 || ux == 20 || (uy && ux != 0))
            {
                kind = selectedObject.Kind;

                // For multi-point kinds, tracking points are always drawn. When drawOnly is false
                // and the border is shown, the polyline is drawn too, along with point handles for
                // xp - 1 when editByPoint is set and the object is not a Line.
                if (kind == KindOfEdit.Line || kind == KindOfEdit.Polyline || kind == KindOfEdit.Polygon || kind == KindOfEdit.Pen)
                {
                    DrawTrackingPoints(graphics, drawOnly);

                    if (drawOnly == false && hideSelectionBorder == false)
                    {
                        DrawPolyline(graphics, false);

                        if (editByPoint && selectedObject.Kind != KindOfEdit.Line)
                            DrawPointHandles(graphics, xp - 1);
                    }

                    return;
                }
                else if (kind == KindOfEdit.Rectangle || kind == KindOfEdit.RoundRectangle || kind == KindOfEdit.Ellipse || kind == KindOfEdit.Image || kind == KindOfEdit.Text || kind == KindOfEdit.Stamp)
                {
                    // For box kinds, the rubber band and the outline are drawn, both using
                    // drawOnly as given.
                    DrawRubberBandBox(graphics, selectedObject.Kind, drawOnly);

                    DrawPolyline(graphics, drawOnly);

                    return;
                }
            }
            else if (tp.sourceView != null && tp.rn && (tp.sourceView.mz.ux == 10 || tp.sourceView.mz.ux == 20 || (tp.sourceView.mz.uy && tp.sourceView.mz.ux != 0)))
            {
                // When tp.sourceView is set with tp.rn and its own editor passes the same ux and
                // uy test, its selection is mirrored here with drawOnly forced to true, and no hit
                // testing happens.
                kind = tp.sourceView.mz.uk.Kind;

                if (kind == KindOfEdit.Line || kind == KindOfEdit.Polyline || kind == KindOfEdit.Polygon || kind == KindOfEdit.Pen)
                {
                    DrawTrackingPoints(graphics, true);
                    return;
                }
                else if (kind == KindOfEdit.Rectangle || kind == KindOfEdit.RoundRectangle || kind == KindOfEdit.Ellipse || kind == KindOfEdit.Image || kind == KindOfEdit.Text || kind == KindOfEdit.Stamp)
                {
                    DrawRubberBandBox(graphics, selectedObject.Kind, true);
                    return;
                }
            }
            else if (drawOnly == false)
            {
                // ty is emptied before hit testing starts.
                ty.Clear();
                ty.TrimExcess();

                // The walk goes from the last object in tx to the first, so among overlapping
                // objects the most recently added one wins. With wn nonzero, only index wn - 1 is
                // tested.
                for (int index = tx.Count - 1; index >= 0; index--)
                {
                    if (wn == 0 || (wn != 0 && index == wn - 1))
                    {
                        if (HitTestObject(graphics, index, x, y, tx[index].Kind, drawOnly) == true)
                        {
                            selectedObject.Kind = tx[index].Kind;
                            // xp is index plus one, so that 0 can stand for no selection, as the
                            // reset below sets it.
                            xp = index + 1;

                            // ReleaseTextBox() runs only when the selection moves to a different object than
                            // the one in agd.
                            if (xp != agd)
                                ReleaseTextBox();

                            agd = xp;
                            // ur is reduced to the single zero-based index of the hit object.
                            ur.Clear();
                            ur.TrimExcess();
                            ur.Add(xp - 1);

                            // uf is copied from selectedObject.FontSize before
                            // OpenTextBoxOnSelected runs.
                            uf = selectedObject.FontSize;
                            OpenTextBoxOnSelected();
                            return;
                        }
                    }
                }
            }

            // Reached on a miss, or when an active or mirrored selection has a kind in neither
            // list. With drawOnly false, all selection state is reset.
            if (drawOnly == false)
            {
                m_CursorBounds = RectangleF.Empty;
                xp = 0;
                ur.Clear();
                ur.TrimExcess();

                ux = 0;
                uy = false;
                ve = 0f;
                vf = 0;
                agd = 0;
                ClearEditObject();
            }
        }

        /// <summary>
        /// Dispatches to the shape-specific hit test. On a hit, the selection frame may be drawn;
        /// on a miss, the working rectangle and m_CursorBounds are cleared so no stale bounds remain.
        /// </summary>
        private bool HitTestObject(Graphics graphics, int index, float x, float y, KindOfEdit kind, bool drawOnly)
        {
            // When tp.oz is set, the method returns before the miss branch, so ub to ue and
            // m_CursorBounds keep their earlier values.
            if (tp.oz)
            {
                return false;
            }
            bool hit = false;


            // With uz clear, no shape is tested and the call counts as a miss.
            if (uz)
            {
                // Line and the other multi-point kinds are tested with IsInRectangle here. Ellipse
                // uses the rotated-ellipse test, and a Stamp picks its test by its BorderShape.
                switch (kind)
                {
                    case KindOfEdit.Line:
                    case KindOfEdit.Polyline:
                    case KindOfEdit.Polygon:
                    case KindOfEdit.Pen:
                    case KindOfEdit.Rectangle:
                    case KindOfEdit.Text:
                    case KindOfEdit.Image:
                    case KindOfEdit.RoundRectangle:
                        if (IsInRectangle(index, x, y, kind) == true)
                            hit = true;

                        break;
                    case KindOfEdit.Ellipse:
                        if (HitTestRotatedEllipse(index, x, y) == true)
                            hit = true;

                        break;
                    case KindOfEdit.Stamp:
                        if (tx[index].BorderShape == Shape.Ellipse)
                        {
                            if (HitTestRotatedEllipse(index, x, y) == true)
                                hit = true;
                        }
                        else
                        {
                            if (IsInRectangle(index, x, y, kind) == true)
                                hit = true;
                        }
                        break;
                }
            }

            if (hit == true)
            {
                // The frame is drawn only when wq is the default tool, or when it is MultiSelect
                // with these flags. A hit returns true either way.
                if (wq == default(KindOfEdit) || (wq == KindOfEdit.MultiSelect && tp.mr == false && abx == false && selectOnClick && afq == false))
                {
                    // m_CursorBounds holds the bounds set by the shape test. They are converted to the same
                    // space as the pointer.
                    float left = ts.bw(m_CursorBounds.Left);
                    float right = ts.bw(m_CursorBounds.Right);
                    float top = ts.bx(m_CursorBounds.Top);
                    float bottom = ts.bx(m_CursorBounds.Bottom);

                    if (drawOnly == false && hideSelectionBorder == false && graphics != null)
                    {
                        DrawSelectionFrame(graphics, kind, left, right, top, bottom);

                        // Point handles depend on selectedObject.Kind, not on the kind passed in.
                        if (IsMultiPointKind(selectedObject.Kind) && editByPoint)
                        {
                            DrawPointHandles(graphics, index);
                        }
                    }
                }
                return true;
            }
            else
            {
                // On a miss the corner fields are zeroed, which overwrites whatever an earlier
                // drag or hit left in them.
                ub = 0;
                uc = 0;
                ud = 0;
                ue = 0;
                m_CursorBounds = RectangleF.Empty;
                return false;
            }
        }

        /// <summary>
        /// Tests whether (x, y) lies within the pen-width band around line object index, which is
        /// treated as a rotated quadrilateral. On a hit it sets m_CursorBounds, ub..ue and selectedObject.PenWidth.
        /// </summary>
        private bool HitTestLine(int index, float x, float y)
        {
            // An empty tx or a negative index returns false without changing any state.
            if (tx.Count == 0 || index < 0)
            {
                return false;
            }

            PointF[] corners = new PointF[4] { new PointF(), new PointF(), new PointF(), new PointF() };

            float left = 0;
            float right = 0;
            float top = 0;
            float bottom = 0;
            float x1 = 0;
            float y1 = 0;
            float x2 = 0;
            float y2 = 0;
            int offsetX = 0;
            int offsetY = 0;

            x1 = ts.bw(Convert.ToSingle(tx[index].DrawPoints[0].X));
            x2 = ts.bw(Convert.ToSingle((tx[index].DrawPoints[1].X + offsetX)));
            y1 = ts.bx(Convert.ToSingle(tx[index].DrawPoints[0].Y));
            y2 = ts.bx(Convert.ToSingle((tx[index].DrawPoints[1].Y + offsetY)));

            // angle starts at PI/2 for a vertical line, where slope stays 0. Otherwise it is the
            // angle of the absolute slope, between 0 and PI/2.
            double angle = System.Math.PI / 2;
            double slope = 0;

            if (x1 != x2)
            {
                slope = (y2 - y1) * 1D / (x2 - x1);
                angle = System.Math.Atan(System.Math.Abs(slope));
            }

            float halfX, halfY;
            halfX = 0.5f;
            halfY = 0.5f;

            // Odd pen widths are shifted half a unit perpendicular to the line, scaled by tp.fZoomRatioX
            // and tp.fZoomRatioY, matching how an odd-width pen centres on a pixel.
            if (tx[index].PenWidth % 2 != 0)
            {
                // Example: a horizontal line has angle 0, so sin is 0 and cos is 1. Both Y values
                // move down by 0.5 times fZoomRatioY, while a vertical line moves X by 0.5 times
                // fZoomRatioX instead.
                x1 += Convert.ToSingle(halfX * System.Math.Sin(angle) * tp.fZoomRatioX);
                y1 += Convert.ToSingle(halfY * System.Math.Cos(angle) * tp.fZoomRatioY);
                x2 += Convert.ToSingle(halfX * System.Math.Sin(angle) * tp.fZoomRatioX);
                y2 += Convert.ToSingle(halfY * System.Math.Cos(angle) * tp.fZoomRatioY);
            }

            // Half the pen width is split into X and Y parts using the signed slope angle.
            // Example: PenWidth 4 at slope 1 gives 45 degrees and halfX = halfY = 2 times 0.707,
            // about 1.41, before zoom. A vertical line keeps halfX at PenWidth / 2 and halfY at 0.
            halfX = Convert.ToSingle(tx[index].PenWidth / 2D);
            halfY = 0;

            if (x1 != x2)
            {
                angle = System.Math.Atan(slope);

                halfX = System.Math.Abs(Convert.ToSingle(System.Math.Sin(angle) * (tx[index].PenWidth / 2D)));
                halfY = System.Math.Abs(Convert.ToSingle(System.Math.Cos(angle) * (tx[index].PenWidth / 2D)));
            }

            halfX = Convert.ToSingle(halfX * tp.fZoomRatioX);
            halfY = Convert.ToSingle(halfY * tp.fZoomRatioY);

            // Both halves are raised to at least 1 after zoom, so even a thin line has a band one
            // unit wide on each side.
            if (halfX < 1) halfX = 1;
            if (halfY < 1) halfY = 1;

            bool hit;
            hit = false;

            // For a vertical line, the band is X within halfX of x1 and Y between the endpoints,
            // inclusive. If y1 also equals y2, neither ordering matches, so a single point never
            // hits.
            if (x1 == x2)
            {
                if (tp.mk == false || tp.ml == true)
                {
                    // For the object selected through wn, the pointer moused_on_control is snapped to a point on
                    // the line, so the test then hits at that point.
                    if (index == wn - 1)
                    {
                        x = x1;
                        y = y1;
                        // Clearing tp.ml means that a later call with tp.mk set no longer snaps
                        // the pointer.
                        moused_on_control = new Point((int)ts.bu(x), (int)ts.bv(y));
                        tp.ml = false;
                    }
                }

                if (x >= x1 - halfX && x <= x1 + halfX && ((y1 > y2 && y <= y1 && y >= y2) || (y1 < y2 && y >= y1 && y <= y2)))
                {
                    hit = true;

                    if (y1 > y2)
                    {
                        top = y2;
                        bottom = y1;
                    }
                    else
                    {
                        top = y1;
                        bottom = y2;
                    }
                }
            }
            else if (slope > 0)
            {
                // For a positive slope, corners [0] and [1] straddle the first end and [2] and [3]
                // the second. Each corner is pushed one extra unit outward along one axis.
                corners[0].X = x1 + halfX;
                corners[0].Y = y1 - halfY - 1;

                corners[1].X = x1 - halfX - 1;
                corners[1].Y = y1 + halfY;

                corners[2].X = x2 - halfX;
                corners[2].Y = y2 + halfY + 1;

                corners[3].X = x2 + halfX + 1;
                corners[3].Y = y2 - halfY;

                if (tp.mk == false || tp.ml == true)
                {
                    if (index == wn - 1)
                    {
                        // The snap point is the midpoint of the two opposite corners' coordinates.
                        x = (corners[1].X + corners[3].X) / 2;
                        y = (corners[0].Y + corners[2].Y) / 2;
                        moused_on_control = new Point(Convert.ToInt32(ts.bu(x)), Convert.ToInt32(ts.bv(y)));
                        tp.ml = false;
                    }
                }

                // The pointer is compared against each of the four edges, written as a
                // rise-over-run line through a corner, and must lie on the inner side of all four.
                if ((y - corners[1].Y) >= (corners[0].Y - corners[1].Y) * 1D / (corners[0].X - corners[1].X) * (x - corners[1].X) && (y - corners[1].Y) <= (corners[2].Y - corners[1].Y) * 1D / (corners[2].X - corners[1].X) * (x - corners[1].X) && (y - corners[2].Y) <= (corners[3].Y - corners[2].Y) * 1D / (corners[3].X - corners[2].X) * (x - corners[2].X) && (y - corners[0].Y) >= (corners[3].Y - corners[0].Y) * 1D / (corners[3].X - corners[0].X) * (x - corners[0].X))
                {
                    hit = true;
                    top = y1 - halfY;
                    bottom = y2 + halfY;
                }
            }
            else
            {
                // A horizontal line has slope 0 and is handled by this branch, with the corners
                // laid out for a falling band.
                corners[0].X = x1 - halfX - 1;
                corners[0].Y = y1 - halfY;

                corners[1].X = x1 + halfX;
                corners[1].Y = y1 + halfY + 1;

                corners[2].X = x2 + halfX + 1;
                corners[2].Y = y2 + halfY;

                corners[3].X = x2 - halfX;
                corners[3].Y = y2 - halfY - 1;

                if (tp.mk == false || tp.ml == true)
                {
                    if (index == wn - 1)
                    {
                        x = (corners[0].X + corners[2].X) / 2;
                        y = (corners[1].Y + corners[3].Y) / 2;
                        moused_on_control = new Point(Convert.ToInt32(ts.bu(x)), Convert.ToInt32(ts.bv(y)));
                        tp.ml = false;
                    }
                }

                if ((y - corners[0].Y) <= (corners[1].Y - corners[0].Y) * 1D / (corners[1].X - corners[0].X) * (x - corners[0].X) && (y - corners[1].Y) <= (corners[2].Y - corners[1].Y) * 1D / (corners[2].X - corners[1].X) * (x - corners[1].X) && (y - corners[3].Y) >= (corners[2].Y - corners[3].Y) * 1D / (corners[2].X - corners[3].X) * (x - corners[3].X) && (y - corners[0].Y) >= (corners[3].Y - corners[0].Y) * 1D / (corners[3].X - corners[0].X) * (x - corners[0].X))
                {
                    hit = true;
                    top = y2 - halfY;
                    bottom = y1 + halfY;
                }
            }

            if (hit)
            {
                // left and right assume x1 <= x2. For a line drawn right to left, m_CursorBounds gets a
                // negative width.
                left = x1 - halfX;
                right = x2 + halfX;

                // The band is passed back through ts.bu and ts.bv and stored as a top-left point
                // with a width and a height.
                m_CursorBounds = new RectangleF(ts.bu(left), ts.bv(top), ts.bu(right) - ts.bu(left), ts.bv(bottom) - ts.bv(top));
                // ub and uc are copied in point order, while ud and ue are ordered so that ud
                // holds the smaller Y.
                ub = tx[index].DrawPoints[0].X;
                uc = tx[index].DrawPoints[1].X;

                if (tx[index].DrawPoints[0].Y > tx[index].DrawPoints[1].Y)
                {
                    ud = tx[index].DrawPoints[1].Y;
                    ue = tx[index].DrawPoints[0].Y;
                }
                else
                {
                    ud = tx[index].DrawPoints[0].Y;
                    ue = tx[index].DrawPoints[1].Y;
                }

                // selectedObject takes the hit line's pen width, so later drawing of the selection
                // uses the same width.
                selectedObject.PenWidth = tx[index].PenWidth;

                return true;
            }

            return false;
        }
    }
}
