/*
 * Renders the editor's objects onto a GDI+ Graphics, either on the main view or as a preview, and
 * draws the shape a user is drawing or modifying. DrawTextObject and DrawImageObject both save the
 * Graphics transform and build a rotation about the object's box centre. Where TryGetRotation
 * reports a view rotation, they append it to that matrix, draw, then restore the saved transform.
 * Text drawing picks a zoom scale, fills the background, lays out the text as plain GDI+ text, a
 * GraphicsPath or an effect image, then draws the border. AddTrackingPoint collects points into
 * tempCurvePoints, and DrawTrackingPoints converts them to screen coordinates and calls DrawShape.
 * For a new shape, DrawTrackingPoints first calls UpdateCurrentEditObject so the shape uses the
 * current tool settings.
 */
namespace Gartavan.ImageKit.Win
{
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.Drawing.Text;

    public partial class CEdit : IDisposable
    {
        /// <summary>
        /// Draws one text or stamp object inside the box left..right by top..bottom, in this order:
        /// transform, background fill, text, border, then restoring the caller's transform. When
        /// the text goes through the effect renderer, objectIndex says which stored object image
        /// may be reloaded.
        /// </summary>
        private void DrawTextObject(Graphics g, EDIT_OBJECT editObject, float left, float right, float top, float bottom, float angle, bool isPreview, int objectIndex)
        {
            // The scale turns stored sizes (font, pen, radius, outline, shadow) into screen units.
            // With vx set it is 1.0. In a preview with _ik.rn set it is the mean zoom times
            // linkScale: zoom X 1.0, zoom Y 0.5 and linkScale 2 give 0.75 * 2 = 1.5. Otherwise a
            // preview uses the pan window's RatioOfSize, and the main view uses the Y zoom.
            double scale = this._ik.fZoomRatioY;
            if (this.vx)
            {
                scale = 1.0;
            }
            else if (isPreview)
            {
                if (this._ik.rn)
                {
                    scale = (this._ik.fZoomRatioX + this._ik.fZoomRatioY) / 2.0 * this._ik.linkScale;
                }
                else
                {
                    scale = this._ik.panWindow.RatioOfSize;
                }
            }
            // This font is already scaled. It sets the size of plain DrawString output, the family
            // and style used by the path code, and the vertical-text shift.
            Font font = this.CreateScaledFont(editObject.FontName, editObject.FontSize, editObject.FontBold, editObject.FontItalic, editObject.FontStrikeout, editObject.FontUnderline, scale);
            Matrix savedTransform = g.Transform;
            Matrix matrix = new Matrix();
            // The object rotates about its own box centre. ResetTransform drops the caller's
            // transform here, and the saved copy puts it back at the end.
            if (angle != 0f)
            {
                PointF center = new PointF(left + (right - left) / 2f, top + (bottom - top) / 2f);
                g.ResetTransform();
                matrix.RotateAt(angle, center, MatrixOrder.Append);
                g.Transform = matrix;
            }
            PointF viewCenter = PointF.Empty;
            float viewAngle = 0f;
            // The view rotation is appended to the same matrix, so when both apply the object
            // rotation happens first and the view rotation second, each about its own centre.
            if (this.TryGetRotation(isPreview, ref viewAngle, ref viewCenter))
            {
                g.ResetTransform();
                matrix.RotateAt(viewAngle, viewCenter, MatrixOrder.Append);
                g.Transform = matrix;
            }
            float width = right - left;
            float height = bottom - top;
            // Opacity is a percentage that becomes an alpha value: 100 gives 255, and 50 gives
            // (int)(255 * 50 / 100.0) = 127.
            Brush backBrush = new SolidBrush(Color.FromArgb((int)(255 * editObject.BackColorOpacity / 100.0), (int)editObject.BackColor.R, (int)editObject.BackColor.G, (int)editObject.BackColor.B));
            string textureFileName = "";
            // With adw set, CreateBrush builds the brush from the object's brush settings over the
            // unscaled box. A texture brush also records the image file name, which is passed to
            // ReloadObjectImage further down. A null brush falls back to the plain solid back
            // colour.
            if (this.adw)
            {
                backBrush = this.CreateBrush(editObject.BrushKind, editObject.HatchStyle, editObject.CustomBrushColor1, editObject.CustomBrushColor2, left, top, right - left, bottom - top, editObject.LinearGradientMode, objectIndex, isPreview);
                if (editObject.BrushKind == Win.KindOfBrush.TextureBrush)
                {
                    textureFileName = editObject.ImageFileName;
                }
                if (backBrush == null)
                {
                    backBrush = new SolidBrush(Color.FromArgb((int)(255 * editObject.BackColorOpacity / 100.0), (int)editObject.BackColor.R, (int)editObject.BackColor.G, (int)editObject.BackColor.B));
                }
            }
            float fillLeft = left;
            float fillTop = top;
            float fillWidth = width;
            float fillHeight = height;
            // When there is a border thicker than one pixel, the fill rectangle grows by one pixel
            // on every side. A box at 10,10 of size 100x40 fills 9,9 at size 102x42.
            if (editObject.Border && editObject.PenWidth > 1)
            {
                fillLeft = left - 1f;
                fillTop = top - 1f;
                fillWidth = width + 2f;
                fillHeight = height + 2f;
            }
            RectangleF fillRect = new RectangleF(fillLeft, fillTop, fillWidth, fillHeight);
            // Anti-aliasing is turned on here only when abu is set. The effect branches set it on
            // their own.
            if (this.abu)
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
            }
            if (editObject.Fill)
            {
                // Only stamps take their border shape for the fill. Every other kind, and any
                // other shape, fills a plain rectangle.
                if (editObject.Kind == Win.KindOfEdit.Stamp && editObject.BorderShape == Win.Shape.RoundRectangle)
                {
                    // The radius is scaled, but the zero test uses the stored value, so any
                    // positive stored radius builds the rounded path.
                    float radius = (float)(editObject.RoundRectangleRadius * scale);
                    if (editObject.RoundRectangleRadius <= 0)
                    {
                        g.FillRectangle(backBrush, fillRect);
                    }
                    else
                    {
                        // The outline is four quarter arcs, each in a 2r square at one corner,
                        // taken clockwise from the top-left. CloseFigure joins them with straight
                        // edges. With radius 10, fillLeft 0 and width 100, the top-right arc
                        // square starts at x = 80.
                        GraphicsPath roundPath = new GraphicsPath();
                        roundPath.StartFigure();
                        RectangleF arcRect = new RectangleF(fillLeft, fillTop, radius * 2f, radius * 2f);
                        roundPath.AddArc(arcRect, 180f, 90f);
                        arcRect = new RectangleF(fillLeft + fillWidth - radius * 2f, fillTop, radius * 2f, radius * 2f);
                        roundPath.AddArc(arcRect, 270f, 90f);
                        arcRect = new RectangleF(fillLeft + fillWidth - radius * 2f, fillTop + fillHeight - radius * 2f, radius * 2f, radius * 2f);
                        roundPath.AddArc(arcRect, 0f, 90f);
                        arcRect = new RectangleF(fillLeft, fillTop + fillHeight - radius * 2f, radius * 2f, radius * 2f);
                        roundPath.AddArc(arcRect, 90f, 90f);
                        roundPath.CloseFigure();
                        if (editObject.Fill)
                        {
                            g.FillPath(backBrush, roundPath);
                        }
                        if (roundPath != null)
                        {
                            roundPath.Dispose();
                        }
                        roundPath = null;
                    }
                }
                else if (editObject.Kind == Win.KindOfEdit.Stamp && editObject.BorderShape == Win.Shape.Ellipse)
                {
                    g.FillEllipse(backBrush, fillRect);
                }
                else
                {
                    g.FillRectangle(backBrush, fillRect);
                }
                // The background brush is disposed only on this fill path.
                backBrush.Dispose();
            }
            // Both fore colours take their alpha from ForeColorOpacity, so a gradient keeps the
            // same transparency from end to end.
            Color foreColor = Color.FromArgb((int)(255 * editObject.ForeColorOpacity / 100.0), (int)editObject.ForeColor.R, (int)editObject.ForeColor.G, (int)editObject.ForeColor.B);
            Brush textBrush = new SolidBrush(foreColor);
            Color foreColor2 = Color.FromArgb((int)(255 * editObject.ForeColorOpacity / 100.0), (int)editObject.ForeColor2.R, (int)editObject.ForeColor2.G, (int)editObject.ForeColor2.B);
            // A gradient text brush is used only when the two fore colours differ. In a preview,
            // the sync source's aeq setting also counts.
            if ((this.aeq && editObject.ForeColor != editObject.ForeColor2) || (isPreview && this._ik.sourceView != null && this._ik.sourceView.mz.aeq && editObject.ForeColor != editObject.ForeColor2))
            {
                // The gradient spans the fill rectangle, not the text extent, so each glyph's
                // colour depends on where it sits in the box.
                textBrush = new LinearGradientBrush(fillRect, foreColor, foreColor2, editObject.TextLinearGradientMode);
            }
            // Half the pen width, scaled, keeps text off the border line: PenWidth 4 at scale 1.5
            // gives 3.
            float borderOffset = 0f;
            if (editObject.Border)
            {
                borderOffset = (float)(editObject.PenWidth / 2.0 * scale);
            }
            StringFormat stringFormat = new StringFormat();
            float textBorderWidth = 0f;
            float shadowX = 0f;
            float shadowY = 0f;
            // Outline width and shadow extents are scaled only when this editor's aeq is set. A
            // shadow extent adds the blur to the offset, so OffsetX 3 and blur 2 at scale 2 give
            // shadowX 10. In a preview that enters the effect branches through the source's aeq
            // alone, these stay 0.
            if (this.aeq)
            {
                textBorderWidth = (float)(editObject.TextBorderWidth * scale);
                shadowX = (float)((editObject.TextShadowOffsetX + editObject.TextShadowBlur) * scale);
                shadowY = (float)((editObject.TextShadowOffsetY + editObject.TextShadowBlur) * scale);
            }
            // Word-wrapped text is laid out inside a rectangle. Unwrapped text below uses only
            // horizontal alignment.
            if (editObject.WordWrap)
            {
                float offsetX = 0f;
                float offsetY = 0f;
                if (editObject.VerticalText)
                {
                    // The vertical flag is assigned, and right-to-left is OR'd on top of it, so
                    // both can be set together.
                    stringFormat.FormatFlags = StringFormatFlags.DirectionVertical;
                }
                if (editObject.RightToLeft)
                {
                    stringFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
                }
                // Each of the nine stamp alignments maps to a Near, Center or Far pair. The offset
                // moves text inward by borderOffset from whichever edges it hugs. Center and None
                // use no offset. Any value not listed falls back to top-left.
                if (editObject.Kind == Win.KindOfEdit.Stamp)
                {
                    switch (editObject.TextAlign)
                    {
                        case Win.Align.TopLeft:
                            stringFormat.Alignment = StringAlignment.Near;
                            stringFormat.LineAlignment = StringAlignment.Near;
                            offsetX = borderOffset;
                            offsetY = borderOffset;
                            break;
                        case Win.Align.MiddleLeft:
                            stringFormat.Alignment = StringAlignment.Near;
                            stringFormat.LineAlignment = StringAlignment.Center;
                            offsetX = borderOffset;
                            offsetY = 0f;
                            break;
                        case Win.Align.BottomLeft:
                            stringFormat.Alignment = StringAlignment.Near;
                            stringFormat.LineAlignment = StringAlignment.Far;
                            offsetX = borderOffset;
                            offsetY = -borderOffset;
                            break;
                        case Win.Align.TopCenter:
                            stringFormat.Alignment = StringAlignment.Center;
                            stringFormat.LineAlignment = StringAlignment.Near;
                            offsetX = 0f;
                            offsetY = borderOffset;
                            break;
                        case Win.Align.Center:
                        case Win.Align.None:
                            stringFormat.Alignment = StringAlignment.Center;
                            stringFormat.LineAlignment = StringAlignment.Center;
                            offsetX = 0f;
                            offsetY = 0f;
                            break;
                        case Win.Align.BottomCenter:
                            stringFormat.Alignment = StringAlignment.Center;
                            stringFormat.LineAlignment = StringAlignment.Far;
                            offsetX = 0f;
                            offsetY = -borderOffset;
                            break;
                        case Win.Align.TopRight:
                            stringFormat.Alignment = StringAlignment.Far;
                            stringFormat.LineAlignment = StringAlignment.Near;
                            offsetX = -borderOffset;
                            offsetY = borderOffset;
                            break;
                        case Win.Align.MiddleRight:
                            stringFormat.Alignment = StringAlignment.Far;
                            stringFormat.LineAlignment = StringAlignment.Center;
                            offsetX = -borderOffset;
                            offsetY = 0f;
                            break;
                        case Win.Align.BottomRight:
                            stringFormat.Alignment = StringAlignment.Far;
                            stringFormat.LineAlignment = StringAlignment.Far;
                            offsetX = -borderOffset;
                            offsetY = -borderOffset;
                            break;
                        default:
                            stringFormat.Alignment = StringAlignment.Near;
                            stringFormat.LineAlignment = StringAlignment.Near;
                            offsetX = borderOffset;
                            offsetY = borderOffset;
                            break;
                    }
                }
                else
                {
                    // Non-stamp text is always top-left. Its layout rectangle takes borderOffset
                    // straight on both axes.
                    stringFormat.Alignment = StringAlignment.Near;
                    stringFormat.LineAlignment = StringAlignment.Near;
                }
                float verticalShift = 0f;
                // Vertical text with a middle alignment moves left by a fifth of the font height:
                // a 25-pixel font moves 5 pixels.
                if (editObject.VerticalText && (editObject.TextAlign == Win.Align.Center || editObject.TextAlign == Win.Align.MiddleLeft || editObject.TextAlign == Win.Align.MiddleRight))
                {
                    verticalShift = font.Height / 5f;
                }
                // The layout rectangle is 5 pixels wider than the box, which gives the last column
                // a little room before wrapping.
                RectangleF layoutRectangle = new RectangleF(left + borderOffset - verticalShift, top + borderOffset, width + 5f, height);
                if (editObject.Kind == Win.KindOfEdit.Stamp)
                {
                    layoutRectangle = new RectangleF(left + offsetX - verticalShift, top + offsetY, width + 5f, height);
                }
                // The outline, shadow and effect path is taken when this editor's aeq is set, or
                // in a preview whose sync source has aeq set.
                if (this.aeq || (isPreview && this._ik.sourceView != null && this._ik.sourceView.mz.aeq))
                {
                    Color textBorderColor = Color.FromArgb((int)(255 * editObject.TextBorderColorOpacity / 100.0), (int)editObject.TextBorderColor.R, (int)editObject.TextBorderColor.G, (int)editObject.TextBorderColor.B);
                    GraphicsPath textPath = new GraphicsPath();
                    // An unscaled font is used for measuring, and every measurement is multiplied
                    // by scale afterwards.
                    Font baseFont = this.CreateScaledFont(editObject.FontName, editObject.FontSize, editObject.FontBold, editObject.FontItalic, editObject.FontStrikeout, editObject.FontUnderline, 1.0);
                    // For text longer than one character, only the first character is measured
                    // (Remove(1) keeps index 0), and its width sets the width of every column.
                    double charWidth = g.MeasureString(editObject.Text, baseFont).Width;
                    if (editObject.Text.Length > 1)
                    {
                        charWidth = g.MeasureString(editObject.Text.Remove(1), baseFont).Width;
                    }
                    // Worked case: a layout width of 205, an outline of 4, shadowY 6, a character
                    // width of 10 and scale 1.5 give floor((205 - 4 - 6) / 15) = 13 columns, so
                    // textWidth = 10 * 1.5 * 13 = 195.
                    float columns = (float)Math.Floor((layoutRectangle.Width - textBorderWidth - shadowY) / (charWidth * scale));
                    // The 1.2 floor keeps the text box at least 1.2 characters wide even when the
                    // layout is narrower than one character.
                    if (columns < 1.2)
                    {
                        columns = 1.2f;
                    }
                    float textWidth = (float)(charWidth * scale * columns);
                    // Rows are counted the same way: a height of 100, outline 4, shadowY 6, a base
                    // font height of 20 and scale 1.5 give floor(90 / 30) = 3 rows and textHeight
                    // 90. Fewer rows are raised to 1.2.
                    float rows = (float)Math.Floor((layoutRectangle.Height - textBorderWidth - shadowY) / (baseFont.Height * scale));
                    if (rows < 1.2)
                    {
                        rows = 1.2f;
                    }
                    float textHeight = (float)(baseFont.Height * scale * rows);
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    // By default, the rectangle moves in by half the outline width and shrinks by
                    // the same amount.
                    RectangleF textRect = new RectangleF(layoutRectangle.Left + textBorderWidth * 0.5f, layoutRectangle.Top + textBorderWidth * 0.5f, textWidth - textBorderWidth * 0.5f, textHeight - textBorderWidth * 0.5f);
                    // For stamps, the inset grows with the alignment. Horizontally it is 0.5, 1 or
                    // 1.5 outline widths for left, centre or right. Vertically it is 0.5, 1 or 2
                    // for top, middle or bottom, and the height shrinks by 0.5, 1 or 1.5. With an
                    // outline of 4, BottomRight starts 6 to the right and 8 down.
                    if (editObject.Kind == Win.KindOfEdit.Stamp)
                    {
                        switch (editObject.TextAlign)
                        {
                            case Win.Align.TopLeft:
                                textRect = new RectangleF(layoutRectangle.Left + textBorderWidth * 0.5f, layoutRectangle.Top + textBorderWidth * 0.5f, textWidth - textBorderWidth * 0.5f, textHeight - textBorderWidth * 0.5f);
                                break;
                            case Win.Align.TopCenter:
                                textRect = new RectangleF(layoutRectangle.Left + textBorderWidth, layoutRectangle.Top + textBorderWidth * 0.5f, textWidth - textBorderWidth * 0.5f, textHeight - textBorderWidth * 0.5f);
                                break;
                            case Win.Align.TopRight:
                                textRect = new RectangleF(layoutRectangle.Left + textBorderWidth * 1.5f, layoutRectangle.Top + textBorderWidth * 0.5f, textWidth - textBorderWidth * 0.5f, textHeight - textBorderWidth * 0.5f);
                                break;
                            case Win.Align.MiddleLeft:
                                textRect = new RectangleF(layoutRectangle.Left + textBorderWidth * 0.5f, layoutRectangle.Top + textBorderWidth, textWidth - textBorderWidth * 0.5f, textHeight - textBorderWidth);
                                break;
                            case Win.Align.MiddleRight:
                                textRect = new RectangleF(layoutRectangle.Left + textBorderWidth * 1.5f, layoutRectangle.Top + textBorderWidth, textWidth - textBorderWidth * 0.5f, textHeight - textBorderWidth);
                                break;
                            case Win.Align.BottomLeft:
                                textRect = new RectangleF(layoutRectangle.Left + textBorderWidth * 0.5f, layoutRectangle.Top + textBorderWidth * 2f, textWidth - textBorderWidth * 0.5f, textHeight - textBorderWidth * 1.5f);
                                break;
                            case Win.Align.BottomCenter:
                                textRect = new RectangleF(layoutRectangle.Left + textBorderWidth, layoutRectangle.Top + textBorderWidth * 2f, textWidth - textBorderWidth * 0.5f, textHeight - textBorderWidth * 1.5f);
                                break;
                            case Win.Align.BottomRight:
                                textRect = new RectangleF(layoutRectangle.Left + textBorderWidth * 1.5f, layoutRectangle.Top + textBorderWidth * 2f, textWidth - textBorderWidth * 0.5f, textHeight - textBorderWidth * 1.5f);
                                break;
                            default:
                                textRect = new RectangleF(layoutRectangle.Left + textBorderWidth, layoutRectangle.Top + textBorderWidth, textWidth - textBorderWidth * 0.5f, textHeight - textBorderWidth);
                                break;
                        }
                        // A negative height falls back to two scaled base-font lines less 1.5
                        // outline widths: a font height of 20 at scale 1 with an outline of 4
                        // gives 34.
                        if (textRect.Height < 0f)
                        {
                            textRect = new RectangleF(textRect.Left, textRect.Top, textRect.Width, (float)(baseFont.Height * scale * 2.0 - textBorderWidth * 1.5f));
                        }
                    }
                    // Path rendering is used while an object is being modified, when it is forced,
                    // or when drawTextAsPath is set, unless ux is 20. Otherwise the
                    // effect renderer draws the text and its image may be cached.
                    if ((this.drawTextAsPath && this.ux != 20) || this.uy || this.forceTextPath || (isPreview && this._ik.sourceView != null && (this._ik.sourceView.mz.drawTextAsPath || this.uy || this.forceTextPath)))
                    {
                        // The shadow bitmap is drawn only when an offset is non-zero and
                        // drawTextAsPath is off, so on this path only uy or forceTextPath can
                        // bring it in.
                        if (editObject.TextShadowOffsetX != 0 || editObject.TextShadowOffsetY != 0)
                        {
                            if (!this.drawTextAsPath || (isPreview && this._ik.sourceView != null && !this._ik.sourceView.mz.drawTextAsPath))
                            {
                                // The shadow area is the text rectangle moved by the shadow
                                // extents and rounded to whole pixels. The bitmap is then drawn
                                // half an outline width up and to the left. Convert.ToInt32 rounds
                                // halves to even.
                                Rectangle shadowRect = Rectangle.Round(new RectangleF(textRect.Left + shadowX, textRect.Top + shadowY, textRect.Width, textRect.Height));
                                using (Bitmap shadowBitmap = this.RenderTextSilhouette(g, editObject, font, shadowRect, stringFormat, isPreview))
                                {
                                    if (shadowBitmap != null)
                                    {
                                        g.DrawImage(shadowBitmap, Convert.ToInt32(shadowRect.Left - textBorderWidth * 0.5), Convert.ToInt32(shadowRect.Top - textBorderWidth * 0.5));
                                    }
                                }
                            }
                        }
                        // The string becomes glyph outlines laid out in textRect with the wrap
                        // format. The em size is FontSize times scale, and the style is passed as
                        // the int value of FontStyle.
                        textPath.AddString(editObject.Text, font.FontFamily, (int)font.Style, (float)(editObject.FontSize * scale), textRect, stringFormat);
                        // The stroke is centred on the glyph edges and the fill comes after it, so
                        // the fill covers the inner half and only the outer half shows. Round
                        // joins keep sharp corners from spiking.
                        if (editObject.TextBorderWidth > 0)
                        {
                            Pen outlinePen = new Pen(textBorderColor, (float)(editObject.TextBorderWidth * scale));
                            outlinePen.LineJoin = LineJoin.Round;
                            g.DrawPath(outlinePen, textPath);
                            outlinePen.Dispose();
                        }
                        g.FillPath(textBrush, textPath);
                        textPath.Dispose();
                    }
                    else
                    {
                        // The effect area widens the text rectangle by the shadow extents so the
                        // shadow fits in the rendered image.
                        RectangleF effectRect = new RectangleF(textRect.X, textRect.Y, textRect.Width + shadowX, textRect.Height + shadowY);
                        // DrawTextAndKeepCopy reports whether it drew. Outside a preview, a
                        // successful draw reloads the stored object image when wm is set, xp
                        // equals objectIndex + 1, or ux is 999 or 100. A ux of 20 is then cleared
                        // to 0, which lets the drawTextAsPath test above pass again.
                        bool drawn = this.DrawTextAndKeepCopy(g, editObject, font, stringFormat, textRect, effectRect, isPreview);
                        if (!isPreview & drawn)
                        {
                            if (this.wm || this.xp == objectIndex + 1 || this.ux == 999 || this.ux == 100)
                            {
                                this.ReloadObjectImage(objectIndex, textureFileName, 0, 0);
                                if (this.ux == 20)
                                {
                                    this.ux = 0;
                                }
                            }
                        }
                    }
                    // Only the measuring font is disposed here. The scaled font stays in use.
                    baseFont.Dispose();
                }
                else
                {
                    // Without aeq, the text is plain GDI+ text wrapped in the layout rectangle,
                    // with no outline or shadow.
                    g.TextRenderingHint = TextRenderingHint.AntiAlias;
                    g.DrawString(editObject.Text, font, textBrush, layoutRectangle, stringFormat);
                }
            }
            else
            {
                // Unwrapped text always starts at the top. For stamps, only the horizontal
                // alignment follows TextAlign.
                stringFormat.LineAlignment = StringAlignment.Near;
                float alignOffset = 0f;
                if (editObject.Kind == Win.KindOfEdit.Stamp)
                {
                    // The nine alignments fold into three columns. Left (and None) moves right by
                    // borderOffset, centre stays put, and right moves left by borderOffset.
                    switch (editObject.TextAlign)
                    {
                        case Win.Align.TopLeft:
                        case Win.Align.MiddleLeft:
                        case Win.Align.BottomLeft:
                        case Win.Align.None:
                            stringFormat.Alignment = StringAlignment.Near;
                            alignOffset = borderOffset;
                            break;
                        case Win.Align.TopCenter:
                        case Win.Align.Center:
                        case Win.Align.BottomCenter:
                            stringFormat.Alignment = StringAlignment.Center;
                            alignOffset = 0f;
                            break;
                        case Win.Align.TopRight:
                        case Win.Align.MiddleRight:
                        case Win.Align.BottomRight:
                            stringFormat.Alignment = StringAlignment.Far;
                            alignOffset = -borderOffset;
                            break;
                        // For any value not listed, the text is near-aligned and alignOffset stays
                        // 0.
                        default:
                            stringFormat.Alignment = StringAlignment.Near;
                            break;
                    }
                }
                else
                {
                    stringFormat.Alignment = StringAlignment.Near;
                    stringFormat.LineAlignment = StringAlignment.Near;
                }
                // This effect branch sizes its box from the whole string instead of by columns and
                // rows.
                if (this.aeq || (isPreview && this._ik.sourceView != null && this._ik.sourceView.mz.aeq))
                {
                    Font baseFont = this.CreateScaledFont(editObject.FontName, editObject.FontSize, editObject.FontBold, editObject.FontItalic, editObject.FontStrikeout, editObject.FontUnderline, 1.0);
                    SizeF textSize = g.MeasureString(editObject.Text, baseFont);
                    // The line count is the number of newline-separated pieces: "AB\nCD" gives 2,
                    // and so does "AB\n", since the empty piece after the last newline still
                    // counts.
                    int lineCount = editObject.Text.Split(new char[]
                    {
                        '\n'
                    }).Length;
                    // The width is the measured width of the whole text times scale, plus one
                    // outline width. The height is the font height times the line count times
                    // scale, plus one outline width. Two lines of height 20 at scale 1.5 with an
                    // outline of 4 give 64.
                    float textWidth = (float)(textSize.Width * scale + textBorderWidth);
                    float textHeight = (float)(baseFont.Height * lineCount * scale + textBorderWidth);
                    // The box starts inside the border by borderOffset and a further half outline
                    // width.
                    RectangleF textRect = new RectangleF(left + borderOffset + textBorderWidth * 0.5f, top + borderOffset + textBorderWidth * 0.5f, textWidth, textHeight);
                    Color textBorderColor = Color.FromArgb((int)(255 * editObject.TextBorderColorOpacity / 100.0), (int)editObject.TextBorderColor.R, (int)editObject.TextBorderColor.G, (int)editObject.TextBorderColor.B);
                    GraphicsPath textPath = new GraphicsPath();
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    RectangleF effectRect = new RectangleF(textRect.X, textRect.Y, textRect.Width + shadowX, textRect.Height + shadowY);
                    // Unlike the wrapped branch, uy alone does not choose path drawing here
                    // outside a preview. It leads to the cached-image branch below.
                    if ((this.drawTextAsPath && this.ux != 20) || this.forceTextPath || (isPreview && this._ik.sourceView != null && (this._ik.sourceView.mz.drawTextAsPath || this.uy || this.forceTextPath)))
                    {
                        if (editObject.TextShadowOffsetX != 0 || editObject.TextShadowOffsetY != 0)
                        {
                            if (!this.drawTextAsPath || (isPreview && this._ik.sourceView != null && !this._ik.sourceView.mz.drawTextAsPath))
                            {
                                Rectangle shadowRect = Rectangle.Round(new RectangleF(textRect.Left + shadowX, textRect.Top + shadowY, textRect.Width, textRect.Height));
                                using (Bitmap shadowBitmap = this.RenderTextSilhouette(g, editObject, font, shadowRect, stringFormat, isPreview))
                                {
                                    if (shadowBitmap != null)
                                    {
                                        g.DrawImage(shadowBitmap, Convert.ToInt32(shadowRect.Left - textBorderWidth * 0.5), Convert.ToInt32(shadowRect.Top - textBorderWidth * 0.5));
                                    }
                                }
                            }
                        }
                        // Stamps are laid out in the rectangle with the alignment format. Other
                        // kinds start at the rectangle's top-left with the default format, so they
                        // neither wrap nor align.
                        if (editObject.Kind == Win.KindOfEdit.Stamp)
                        {
                            textPath.AddString(editObject.Text, font.FontFamily, (int)font.Style, (float)(editObject.FontSize * scale), textRect, stringFormat);
                        }
                        else
                        {
                            textPath.AddString(editObject.Text, font.FontFamily, (int)font.Style, (float)(editObject.FontSize * scale), new PointF(textRect.X, textRect.Y), StringFormat.GenericDefault);
                        }
                        if (editObject.TextBorderWidth > 0)
                        {
                            Pen outlinePen = new Pen(textBorderColor, (float)(editObject.TextBorderWidth * scale));
                            outlinePen.LineJoin = LineJoin.Round;
                            g.DrawPath(outlinePen, textPath);
                            outlinePen.Dispose();
                        }
                        g.FillPath(textBrush, textPath);
                    }
                    else if (!isPreview && this.uy)
                    {
                        // For an object being modified, wl holds the image kept for each object
                        // index, so objectIndex must be a valid index into wl here. With no image
                        // yet, the text is rendered and the object image is reloaded. Otherwise
                        // the kept image is stretched into the shadow-widened area when there is a
                        // shadow offset, or into the text rectangle when there is none.
                        if (this.wl[objectIndex] == null)
                        {
                            if (this.DrawTextAndKeepCopy(g, editObject, font, stringFormat, textRect, effectRect, isPreview))
                            {
                                this.ReloadObjectImage(objectIndex, textureFileName, 0, 0);
                            }
                        }
                        else if (editObject.TextShadowOffsetX != 0 || editObject.TextShadowOffsetY != 0)
                        {
                            g.DrawImage(this.wl[objectIndex], effectRect);
                        }
                        else
                        {
                            g.DrawImage(this.wl[objectIndex], textRect);
                        }
                    }
                    else
                    {
                        // The same reload rule as in the wrapped branch applies, including
                        // clearing a ux of 20.
                        bool drawn = this.DrawTextAndKeepCopy(g, editObject, font, stringFormat, textRect, effectRect, isPreview);
                        if (!isPreview & drawn && (this.wm || this.xp == objectIndex + 1 || this.ux == 999 || this.ux == 100))
                        {
                            this.ReloadObjectImage(objectIndex, textureFileName, 0, 0);
                            if (this.ux == 20)
                            {
                                this.ux = 0;
                            }
                        }
                    }
                    baseFont.Dispose();
                }
                else
                {
                    // Plain GDI+ text: Text objects are drawn from a point, so they never wrap.
                    // Stamps are drawn into a rectangle with the alignment format.
                    g.TextRenderingHint = TextRenderingHint.AntiAlias;
                    if (editObject.Kind == Win.KindOfEdit.Text)
                    {
                        g.DrawString(editObject.Text, font, textBrush, left + borderOffset, top + borderOffset);
                    }
                    else
                    {
                        // The stamp rectangle sits 2 pixels left of the aligned position and is 2
                        // pixels wider. It also sits 2 pixels below the border offset.
                        float margin = 2f;
                        RectangleF stampRect = new RectangleF(left + alignOffset - margin, top + borderOffset + 2f, width + margin, height);
                        g.DrawString(editObject.Text, font, textBrush, stampRect, stringFormat);
                    }
                }
            }
            // The text brush is disposed whichever text branch drew.
            textBrush.Dispose();
            if (editObject.Border)
            {
                // The pen width is truncated to whole pixels after scaling: PenWidth 3 at scale
                // 1.5 gives 4.
                Pen borderPen = new Pen(Color.FromArgb((int)(255 * editObject.BorderColorOpacity / 100.0), (int)editObject.BorderColor.R, (int)editObject.BorderColor.G, (int)editObject.BorderColor.B), (float)((int)(editObject.PenWidth * scale)));
                if (editObject.Kind == Win.KindOfEdit.Stamp && editObject.BorderShape == Win.Shape.RoundRectangle)
                {
                    // This is the same rounded outline as the fill, but traced on the box itself,
                    // without the one-pixel growth.
                    float radius = (float)(editObject.RoundRectangleRadius * scale);
                    if (editObject.RoundRectangleRadius <= 0)
                    {
                        g.DrawRectangle(borderPen, left, top, width, height);
                    }
                    else
                    {
                        GraphicsPath roundPath = new GraphicsPath();
                        roundPath.StartFigure();
                        RectangleF arcRect = new RectangleF(left, top, radius * 2f, radius * 2f);
                        roundPath.AddArc(arcRect, 180f, 90f);
                        arcRect = new RectangleF(left + width - radius * 2f, top, radius * 2f, radius * 2f);
                        roundPath.AddArc(arcRect, 270f, 90f);
                        arcRect = new RectangleF(left + width - radius * 2f, top + height - radius * 2f, radius * 2f, radius * 2f);
                        roundPath.AddArc(arcRect, 0f, 90f);
                        arcRect = new RectangleF(left, top + height - radius * 2f, radius * 2f, radius * 2f);
                        roundPath.AddArc(arcRect, 90f, 90f);
                        roundPath.CloseFigure();
                        g.DrawPath(borderPen, roundPath);
                        if (roundPath != null)
                        {
                            roundPath.Dispose();
                        }
                        roundPath = null;
                    }
                }
                else if (editObject.Kind == Win.KindOfEdit.Stamp && editObject.BorderShape == Win.Shape.Ellipse)
                {
                    g.DrawEllipse(borderPen, left, top, width, height);
                }
                else
                {
                    g.DrawRectangle(borderPen, left, top, width, height);
                }
                borderPen.Dispose();
            }
            // Putting the saved transform back leaves the caller's Graphics as it was before the
            // rotation.
            matrix.Dispose();
            g.Transform = savedTransform;
        }

        /// <summary>
        /// Draws the image held at wk[imageIndex], stretched into the box left..right by
        /// top..bottom, with the same object and view rotations as text and with ForeColorOpacity
        /// as its transparency.
        /// </summary>
        private void DrawImageObject(Graphics g, EDIT_OBJECT editObject, int imageIndex, float left, float right, float top, float bottom, float angle, bool isPreview)
        {
            Matrix savedTransform = g.Transform;
            Matrix matrix = new Matrix();
            PointF center = new PointF((float)(left + (right - left) / 2.0), (float)(top + (bottom - top) / 2.0));
            if (angle != 0f)
            {
                g.ResetTransform();
                matrix.RotateAt(angle, center, MatrixOrder.Append);
                g.Transform = matrix;
            }
            PointF viewCenter = PointF.Empty;
            float viewAngle = 0f;
            if (this.TryGetRotation(isPreview, ref viewAngle, ref viewCenter))
            {
                g.ResetTransform();
                matrix.RotateAt(viewAngle, viewCenter, MatrixOrder.Append);
                g.Transform = matrix;
            }
            // The colour matrix is the identity except for alpha, which is multiplied by the
            // opacity: ForeColorOpacity 40 scales each pixel's alpha by 0.4.
            ColorMatrix colorMatrix = new ColorMatrix();
            colorMatrix.Matrix00 = 1f;
            colorMatrix.Matrix11 = 1f;
            colorMatrix.Matrix22 = 1f;
            colorMatrix.Matrix33 = editObject.ForeColorOpacity / 100f;
            colorMatrix.Matrix44 = 1f;
            ImageAttributes imageAttributes = new ImageAttributes();
            imageAttributes.SetColorMatrix(colorMatrix);
            // Three destination points give the upper-left, upper-right and lower-left corners,
            // and GDI+ derives the fourth. The image therefore fills the axis-aligned box, and the
            // Graphics transform turns it.
            PointF[] destPoints = new PointF[3];
            destPoints[0].X = left;
            destPoints[0].Y = top;
            destPoints[1].X = right;
            destPoints[1].Y = top;
            destPoints[2].X = left;
            destPoints[2].Y = bottom;
            // Without refinement, pixels are copied as hard-edged blocks when the image is scaled.
            // These modes are set on the Graphics and not reset in this method.
            if (!editObject.RefinePasteImage)
            {
                g.PixelOffsetMode = PixelOffsetMode.Half;
                g.InterpolationMode = InterpolationMode.NearestNeighbor;
            }
            // The whole source image, in pixel units, is mapped onto the three destination points
            // through the opacity attributes.
            g.DrawImage(this.wk[imageIndex].Image, destPoints, new RectangleF(0f, 0f, (float)this.wk[imageIndex].Image.Width, (float)this.wk[imageIndex].Image.Height), GraphicsUnit.Pixel, imageAttributes);
            matrix.Dispose();
            g.Transform = savedTransform;
        }

        /// <summary>
        /// Copies the editor's current tool settings into selectedObject, so a shape that is being
        /// drawn is shown with what the user has chosen.
        /// </summary>
        private void UpdateCurrentEditObject()
        {
            this.selectedObject.Kind = this.editKind;
            this.selectedObject.PenWidth = this.penWidth;
            this.selectedObject.Fill = this.fill;
            this.selectedObject.BrushKind = this.brushKind;
            this.selectedObject.HatchStyle = this.hatchStyle;
            this.selectedObject.CustomBrushColor1 = this.adz;
            this.selectedObject.CustomBrushColor2 = this.aea;
            this.selectedObject.LinearGradientMode = this.gradientMode;
            // The image file name is copied only when adw is set. Otherwise the object keeps
            // whatever name it had.
            if (this.adw)
            {
                this.selectedObject.ImageFileName = this.aec;
            }
            this.selectedObject.ForeColor = this.foreColor;
            this.selectedObject.BackColor = this.backColor;
            this.selectedObject.ForeColorOpacity = this.xt;
            this.selectedObject.BackColorOpacity = this.backAlpha;
            this.selectedObject.DashStyle = this.drawingDashStyle;
            this.selectedObject.DashPattern = this.dashPattern;
            this.selectedObject.DoubleLine = this.doubleLine;
            this.selectedObject.StartLineCap = this.drawingStartCap;
            this.selectedObject.EndLineCap = this.drawingEndCap;
            this.selectedObject.LineJoin = this.drawingJoin;
            // Arrow caps apply only to lines and polylines. Every other kind has both caps turned
            // off and their sizes reset to 10.
            if (this.selectedObject.Kind == Win.KindOfEdit.Line || this.selectedObject.Kind == Win.KindOfEdit.Polyline)
            {
                this.selectedObject.StartArrowCap = this.yf;
                this.selectedObject.StartArrowCapFilled = this.yg;
                this.selectedObject.StartArrowCapSize = this.yh;
                this.selectedObject.EndArrowCap = this.yi;
                this.selectedObject.EndArrowCapFilled = this.yj;
                this.selectedObject.EndArrowCapSize = this.yk;
            }
            else
            {
                this.selectedObject.StartArrowCap = false;
                this.selectedObject.StartArrowCapFilled = false;
                this.selectedObject.StartArrowCapSize = 10;
                this.selectedObject.EndArrowCap = false;
                this.selectedObject.EndArrowCapFilled = false;
                this.selectedObject.EndArrowCapSize = 10;
            }
            // Only a RoundRectangle keeps the radius from ym. Every other kind gets 0, which makes
            // the stamp drawing above use a plain rectangle.
            if (this.selectedObject.Kind == Win.KindOfEdit.RoundRectangle)
            {
                this.selectedObject.RoundRectangleRadius = this.ym;
            }
            else
            {
                this.selectedObject.RoundRectangleRadius = 0;
            }
            this.selectedObject.FontBold = this.fontBold;
            this.selectedObject.FontItalic = this.fontItalic;
            this.selectedObject.FontName = this.fontName;
            this.selectedObject.FontSize = this.fontSize;
            this.selectedObject.FontStrikeout = this.fontStrikeout;
            this.selectedObject.FontUnderline = this.fontUnderline;
            this.selectedObject.Text = this.text;
            this.selectedObject.VerticalText = this._VerticalText;
            this.selectedObject.RightToLeft = this._RightToLeft;
            this.selectedObject.TextAlign = this.align;
            this.selectedObject.WordWrap = this.wordWrap;
            this.selectedObject.Border = this.border;
            this.selectedObject.BorderColor = this.borderColor;
            this.selectedObject.BorderColorOpacity = this._BorderColorOpacity;
            this.selectedObject.BorderShape = this.shape;
            this.selectedObject.DoubleLineWidth1 = this.age;
            this.selectedObject.DoubleLineWidth2 = this.agf;
            this.selectedObject.CurveTension = this.agg;
        }

        /// <summary>
        /// Appends one point to the track being drawn.
        /// </summary>
        internal void AddTrackingPoint()
        {
            // The first call seeds the track with the start position and returns without looking
            // at the current position.
            if (this.tempCurvePoints.Count == 0)
            {
                this.tempCurvePoints.Add(new Point(this.startX, this.startY));
                return;
            }
            // After that, a point is skipped only when it matches the start, not the previous
            // point. With a start of (10,10), (10,10) is skipped, but (12,10) is added again on
            // every call that reports it.
            if (this.currentX != this.startX || this.currentY != this.startY)
            {
                this.tempCurvePoints.Add(new Point(this.currentX, this.currentY));
            }
        }

        /// <summary>
        /// Draws the track being drawn or modified and updates ug, uh, ui and uj from the
        /// image-space points. Returns false when nothing was drawn: the edit is locked, no drawing
        /// or modifying is in progress, or there are fewer than two points. A synchronized view
        /// draws whatever the source editor has.
        /// </summary>
        internal bool DrawTrackingPoints(Graphics g, bool isPreview)
        {
            // There is one screen point per image-space point. The array is rebuilt below if the
            // list is replaced from a sync source.
            Point[] points = new Point[this.tempCurvePoints.Count];
            this.vx = false;
            // A view synced to a source with rn set always draws. Otherwise drawing needs _ik.oz
            // clear, pen drawing, vy or uy in progress, and at least two points.
            if ((this._ik.sourceView != null && this._ik.rn) || (!this._ik.oz && (this.isPenDrawing || this.vy || this.uy) && this.tempCurvePoints.Count >= 2))
            {
                // The synced view takes the source editor's ty list and temp object, then resizes
                // the screen array to match.
                if (this._ik.sourceView != null && this._ik.rn)
                {
                    this.tempCurvePoints = this._ik.sourceView.mz.ty;
                    points = new Point[this.tempCurvePoints.Count];
                    this.tempObject = this._ik.sourceView.mz.tempObject;
                }
                // Each image-space point becomes a view point through ts.bw and ts.bx. A synced
                // preview scales by linkScale first, another preview passes RatioOfSize, and the
                // main view converts directly.
                for (int i = 0; i < this.tempCurvePoints.Count; i++)
                {
                    if (isPreview)
                    {
                        if (this._ik.rn)
                        {
                            // If a synced conversion throws, that screen point stays at its
                            // default (0,0) and the loop goes on.
                            try
                            {
                                points[i].X = this.ts.bw(Convert.ToInt32(this.tempCurvePoints[i].X * this._ik.linkScale));
                                points[i].Y = this.ts.bx(Convert.ToInt32(this.tempCurvePoints[i].Y * this._ik.linkScale));
                            }
                            catch
                            {
                            }
                        }
                        else
                        {
                            points[i].X = this.ts.bw(this.tempCurvePoints[i].X, this._ik.panWindow.RatioOfSize);
                            points[i].Y = this.ts.bx(this.tempCurvePoints[i].Y, this._ik.panWindow.RatioOfSize);
                        }
                    }
                    else
                    {
                        points[i].X = this.ts.bw(this.tempCurvePoints[i].X);
                        points[i].Y = this.ts.bx(this.tempCurvePoints[i].Y);
                    }
                    // The first point starts ug/uh (X) and ui/uj (Y), and the later points widen
                    // them into a bounding box in image space. The points (5,8), (2,12) and (9,3)
                    // give ug 2, uh 9, ui 3 and uj 12.
                    if (i == 0)
                    {
                        this.ug = (this.uh = this.tempCurvePoints[0].X);
                        this.ui = (this.uj = this.tempCurvePoints[0].Y);
                    }
                    if (this.ug > this.tempCurvePoints[i].X)
                    {
                        this.ug = this.tempCurvePoints[i].X;
                    }
                    if (this.uh < this.tempCurvePoints[i].X)
                    {
                        this.uh = this.tempCurvePoints[i].X;
                    }
                    if (this.ui > this.tempCurvePoints[i].Y)
                    {
                        this.ui = this.tempCurvePoints[i].Y;
                    }
                    if (this.uj < this.tempCurvePoints[i].Y)
                    {
                        this.uj = this.tempCurvePoints[i].Y;
                    }
                }
                if (this.uy)
                {
                    // The stored index is 1-based, and DrawShape takes it 0-based. A new,
                    // unsaved object passes -1.
                    this.DrawShape(g, this.tempObject, points, this.tempObject.Kind, this.ve, false, false, false, isPreview, this.xp - 1);
                }
                else
                {
                    // A new shape is drawn with freshly copied tool settings. The Pen tool is
                    // drawn as a pen stroke, and every other tool is shown as a polyline while it
                    // is being tracked, with no rotation.
                    this.UpdateCurrentEditObject();
                    if (this.editKind == Win.KindOfEdit.Pen)
                    {
                        this.DrawShape(g, this.selectedObject, points, Win.KindOfEdit.Pen, 0f, true, true, false, isPreview, -1);
                    }
                    else
                    {
                        this.DrawShape(g, this.selectedObject, points, Win.KindOfEdit.Polyline, 0f, true, true, false, isPreview, -1);
                    }
                }
                // True tells the caller that a track was drawn this time.
                return true;
            }
            return false;
        }
    }
}
