using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Gartavan.ImageKit.Win
{
    /// <summary>
    /// Helpers that the editor files call and that no file writes, written from their callers.
    /// </summary>
    public partial class CEdit
    {
        #region selected-object guard trio (CEdit.PropertySetters, CEdit.TextRenderAndHitTesting, CEdit.FanAndBrush)

        /// <summary>
        /// True when editing is on and an object is selected. No editing active is not an error, so
        /// the status is left as success.
        /// </summary>
        private bool CheckSelectedObject()
        {
            tp.ou = Error.Success;
            return editEnabled && xp > 0 && xp <= tx.Count;
        }

        /// <summary>
        /// Saves the undo state, then loads the selected object's angle and points into the working
        /// fields the setters change.
        /// </summary>
        private void SaveUndoState()
        {
            PushUndoState();
            SetEditKind();
        }

        /// <summary>
        /// Commits the changed selected object and redraws it.
        /// </summary>
        private void UpdateSelectedObject()
        {
            EditObjectChanged();
        }

        #endregion

        #region CEdit.cs context menu (twelve edit items, three crop items)

        // Items by position as CEdit.BurnInAndMenu's CtxtControl() enables them; each forwards to CEdit.BurnInAndMenu's handler.
        private void CtxtRedTopMenu(object sender, EventArgs e) { SelectAllClick(sender, e); }
        private void CtxtRedraw(object sender, EventArgs e) { DeleteClick(sender, e); }
        private void CtxtCopyAll(object sender, EventArgs e) { CutClick(sender, e); }
        private void CtxtClearAll(object sender, EventArgs e) { CopyClick(sender, e); }
        private void CtxtDelete(object sender, EventArgs e) { PasteClick(sender, e); }
        private void CtxtCut(object sender, EventArgs e) { ToFrontClick(sender, e); }
        private void CtxtCopy(object sender, EventArgs e) { ForwardOneClick(sender, e); }
        private void CtxtPaste(object sender, EventArgs e) { BackOneClick(sender, e); }
        private void CtxtUndo(object sender, EventArgs e) { ToBackClick(sender, e); }
        private void CtxtRedo(object sender, EventArgs e) { UndoClick(sender, e); }
        private void CtxtProperty(object sender, EventArgs e) { RedoClick(sender, e); }
        private void CtxtEnd(object sender, EventArgs e) { PropertiesClick(sender, e); }

        private void CtxtResetCrop(object sender, EventArgs e) { ResetCrop(); }
        /// <summary>Cuts the image to the crop rectangle, then ends cropping.</summary>
        private void CtxtApplyCrop(object sender, EventArgs e)
        {
            Rectangle rect = Rectangle.FromLTRB(Math.Min(tp.cropLeft, tp.cropRight), Math.Min(tp.cropTop, tp.cropBottom), Math.Max(tp.cropLeft, tp.cropRight), Math.Max(tp.cropTop, tp.cropBottom));
            if (rect.Width > 0 && rect.Height > 0)
            {
                tp.Effect.Rect = rect;
                tp.Effect.CutRectImage();
            }
            ResetCrop();
            tp.Refresh();
        }
        private void CtxtEndCrop(object sender, EventArgs e)
        {
            ResetCrop();
            tp.Refresh();
        }

        /// <summary>
        /// Finishes the polyline or polygon in progress: two or more collected points become an
        /// object, then the collected points are dropped.
        /// </summary>
        internal void CtxtDrawFinish()
        {
            if (vy && ty.Count >= 2 && (wq == KindOfEdit.Polyline || wq == KindOfEdit.Polygon))
            {
                AddLineObject(null, wq);
            }
            ClearDrawPoints();
        }

        #endregion

        #region reset routines of CEdit.cs

        /// <summary>
        /// The dialog flags start on: every Dialog*Visible/Enabled item of the property dialogs is
        /// shown and editable. The drawing modes (multi-lines, fan lines, custom brush, designed
        /// text, kept ratio, embed selected only, delete after embed) and the pending-operation
        /// flags start off; the brush image file, notes and text start empty.
        /// </summary>
        private void DefaultPropertyValues()
        {
            acu = adk = adw = aeq = ach = acj = ack = false;
            acq = acy = acz = adl = adm = ago = aft = afq = afs = afx = ade = abx = adc = adf = false;
            aec = string.Empty;
            abq = string.Empty;
            V = w = W = x = X = y = true;
            aaa = aab = aac = aad = zh = zj = zk = zl = zm = zn = zp = zq = zt = Y = Z = z = true;
            m_DialogBrushKindEnabled = true;
            m_DialogBrushKindVisible = true;
            m_DialogCustomBrushColor1Enabled = true;
            m_DialogCustomBrushColor1Visible = true;
            m_DialogCustomBrushColor2Enabled = true;
            m_DialogCustomBrushColor2Visible = true;
            m_DialogCustomBrushImageFileNameEnabled = true;
            m_DialogCustomBrushImageFileNameVisible = true;
            m_DialogCustomBrushVisible = true;
            m_DialogDesignedTextVisible = true;
            m_DialogForeColor2Enabled = true;
            m_DialogForeColor2Visible = true;
            m_DialogHatchStyleEnabled = true;
            m_DialogHatchStyleVisible = true;
            m_DialogLinearGradientModeEnabled = true;
            m_DialogLinearGradientModeVisible = true;
            m_DialogTextBorderColorEnabled = true;
            m_DialogTextBorderColorVisible = true;
            m_DialogTextBorderWidthEnabled = true;
            m_DialogTextBorderWidthVisible = true;
            m_DialogTextLinearGradientModeEnabled = true;
            m_DialogTextLinearGradientModeVisible = true;
            m_DialogTextShadowColorEnabled = true;
            m_DialogTextShadowColorVisible = true;
            m_DialogTextShadowOffsetEnabled = true;
            m_DialogTextShadowOffsetVisible = true;
            _DialogAngleEnabled = true;
            _DialogAngleVisible = true;
            _DialogAspectRatioEnabled = true;
            _DialogAspectRatioVisible = true;
            _DialogBackColorEnabled = true;
            _DialogBackColorOpacityEnabled = true;
            _DialogBackColorOpacityVisible = true;
            _DialogBackColorVisible = true;
            _DialogBorderColorEnabled = true;
            _DialogBorderColorOpacityEnabled = true;
            _DialogBorderColorOpacityVisible = true;
            _DialogBorderColorVisible = true;
            _DialogBorderEnabled = true;
            _DialogBorderShapeEnabled = true;
            _DialogBorderShapeVisible = true;
            _DialogBorderVisible = true;
            _DialogClosePenLineEnabled = true;
            _DialogClosePenLineVisible = true;
            _DialogDashStyleEnabled = true;
            _DialogDashStyleVisible = true;
            _DialogDoubleLineEnabled = true;
            _DialogDoubleLineVisible = true;
            _DialogEndArrowCapEnabled = true;
            _DialogEndArrowCapFilledEnabled = true;
            _DialogEndArrowCapFilledVisible = true;
            _DialogEndArrowCapSizeEnabled = true;
            _DialogEndArrowCapSizeVisible = true;
            _DialogEndArrowCapVisible = true;
            _DialogEndLineCapEnabled = true;
            _DialogEndLineCapVisible = true;
            _DialogFillEnabled = true;
            _DialogFillVisible = true;
            _DialogFontBoldEnabled = true;
            _DialogFontBoldVisible = true;
            _DialogFontItalicEnabled = true;
            _DialogFontItalicVisible = true;
            _DialogFontNameEnabled = true;
            _DialogFontNameVisible = true;
            _DialogFontSizeEnabled = true;
            _DialogFontSizeVisible = true;
            _DialogFontStrikeoutEnabled = true;
            _DialogFontStrikeoutVisible = true;
            _DialogFontUnderlineEnabled = true;
            _DialogFontUnderlineVisible = true;
            _DialogForeColorEnabled = true;
            _DialogForeColorOpacityEnabled = true;
            _DialogForeColorOpacityVisible = true;
            _DialogForeColorVisible = true;
            _DialogImageFileNameEnabled = true;
            _DialogImageFileNameVisible = true;
            _DialogLineJoinEnabled = true;
            _DialogLineJoinVisible = true;
            _DialogNotesEnabled = true;
            _DialogNotesVisible = true;
            _DialogPenWidthEnabled = true;
            _DialogPenWidthVisible = true;
            _DialogRefinePasteImageEnabled = true;
            _DialogRefinePasteImageVisible = true;
            _DialogRightToLeftEnabled = true;
            _DialogRightToLeftVisible = true;
            _DialogRoundRectangleRadiusEnabled = true;
            _DialogRoundRectangleRadiusVisible = true;
            _DialogStartArrowCapEnabled = true;
            _DialogStartArrowCapFilledEnabled = true;
            _DialogStartArrowCapFilledVisible = true;
            _DialogStartArrowCapSizeEnabled = true;
            _DialogStartArrowCapSizeVisible = true;
            _DialogStartArrowCapVisible = true;
            _DialogStartLineCapEnabled = true;
            _DialogStartLineCapVisible = true;
            _DialogTextAlignEnabled = true;
            _DialogTextAlignVisible = true;
            _DialogTextEnabled = true;
            _DialogTextVisible = true;
            _DialogVerticalTextEnabled = true;
            _DialogVerticalTextVisible = true;
            _DialogWordWrapEnabled = true;
            _DialogWordWrapVisible = true;
        }

        /// <summary>Drops the copied objects (the clipboard file and the clipboard).</summary>
        private void ClearCopied() { ClearCopiedObjects(); }

        /// <summary>Empties the undo and redo stacks (ClearEditHistory) and the group history.</summary>
        private void ResetUndoRedo()
        {
            ClearEditHistory();
            adh.Clear();
            adi.Clear();
        }

        /// <summary>Empties every object, image, point and undo list.</summary>
        private void ClearEditData()
        {
            if (editObjects != null) editObjects.Clear();
            if (imageList != null) imageList.Clear();
            if (thumbList != null) thumbList.Clear();
            if (tempCurvePoints != null) tempCurvePoints.Clear();
            if (curvePointsList != null) curvePointsList.Clear();
            if (multiSelected != null) multiSelected.Clear();
            if (undoStack != null) ResetUndoRedo();
            adg.Clear();
            xp = 0;
        }

        /// <summary>Deletes the temporary annotation file used for copy and paste.</summary>
        private void deleteEditTempBmp()
        {
            try
            {
                if (!string.IsNullOrEmpty(wg) && System.IO.File.Exists(wg)) System.IO.File.Delete(wg);
            }
            catch
            {
            }
        }

        private void ResetCrop()
        {
            if (_ik.cropController != null) _ik.cropController.ResetCropState();
        }

        #endregion

        /// <summary>Clears the multi-selection and its per-object flags.</summary>
        private void ClearMultiSelection()
        {
            ur.Clear();
            ur.TrimExcess();
            if (histObject != null) Array.Clear(histObject, 0, histObject.Length);
        }

        /// <summary>
        /// Builds the preview object tempObject for the shape being drawn from the current drawing
        /// settings.
        /// </summary>
        private void BuildPreviewObject()
        {
            EDIT_OBJECT eo = default(EDIT_OBJECT);
            eo.Kind = wq;
            eo.DrawPoints = ty.ToArray();
            eo.PenWidth = wr;
            eo.Fill = fill;
            eo.ForeColor = wt;
            eo.BackColor = backColor;
            eo.ForeColorOpacity = xt;
            eo.BackColorOpacity = backAlpha;
            eo.DoubleLine = doubleLine;
            eo.DashStyle = drawingDashStyle;
            eo.DashPattern = dashPattern;
            eo.StartLineCap = drawingStartCap;
            eo.EndLineCap = drawingEndCap;
            eo.LineJoin = drawingJoin;
            eo.Text = xf;
            eo.FontName = fontName;
            eo.FontSize = fontSize;
            eo.FontBold = fontBold;
            eo.FontItalic = fontItalic;
            eo.FontStrikeout = fontStrikeout;
            eo.FontUnderline = fontUnderline;
            eo.WordWrap = wordWrap;
            eo.Border = xn;
            eo.BorderColor = borderColor;
            eo.BorderShape = shape;
            eo.TextAlign = align;
            eo.ImageFileName = drawingImage;
            eo.AspectRatio = xe;
            eo.BrushKind = brushKind;
            eo.HatchStyle = hatchStyle;
            eo.CustomBrushColor1 = adz;
            eo.CustomBrushColor2 = aea;
            eo.LinearGradientMode = gradientMode;
            eo.Angle = 0;
            tempObject = eo;
        }

        /// <summary>
        /// End point for a box whose shape follows its content: an image keeping its aspect ratio
        /// or unwrapped text. The width from left to right is kept; the height follows the ratio
        /// of the previous points' box.
        /// </summary>
        private Point GetContentBoxEnd(Point[] previous, int left, int right, int top, int bottom)
        {
            int minX = 0, maxX = 0, minY = 0, maxY = 0;
            GetBounds(previous, ref minX, ref maxX, ref minY, ref maxY);
            if (maxX - minX == 0) return new Point(right, bottom);
            double ratio = (maxY - minY) * 1d / (maxX - minX);
            return new Point(right, top + Convert.ToInt32((right - left) * ratio));
        }

        /// <summary>
        /// Sets the font size of the selected unwrapped text so that its line is textLength image
        /// pixels long.
        /// </summary>
        private void FitFontSizeToLength(double textLength)
        {
            if (string.IsNullOrEmpty(selectedObject.Text) || selectedObject.FontSize <= 0) return;
            using (Graphics g = tp.CreateGraphics())
            using (Font font = GetCustomFont(selectedObject.FontName, selectedObject.FontSize, selectedObject.FontBold, selectedObject.FontItalic, selectedObject.FontUnderline, selectedObject.FontStrikeout, 1))
            {
                SizeF size = g.MeasureString(selectedObject.Text, font);
                if (size.Width > 0) selectedObject.FontSize = (float)(selectedObject.FontSize * textLength / size.Width);
            }
        }

        #region CEdit.DrawAndSelect's setters of the selected object's style (each forwards to its CEdit.PropertySetters setter)

        private void Annotation_Backcolor_Image(int v) { SetSelectedObjectBackColorOpacity(v); }
        private void Annotation_Forecolor_Image(int v) { SetSelectedObjectColorOpacity(v); }
        private void Annotation_DrawingLineStyle_Image(DashStyle v) { SetDashStyle(v); }
        private void Annotation_DrawingLineStyle_Image(float[] v) { SetDashPattern(v); }
        private void Annotation_DrawingLineStyle_Image(LineCap v) { SetStartLineCap(v); }
        private void Annotation_Forecolor_Image(LineCap v) { SetEndLineCap(v); }
        private void Annotation_DrawingLineStyle_Image(LineJoin v) { SetLineJoin(v); }
        private void Annotation_Backcolor_Image(bool v) { SetStartArrowCap(v); }
        private void Annotation_Linewidth_Image(bool v) { SetStartArrowCapFilled(v); }
        private void Annotation_Linewidth_Image(int v) { SetStartArrowCapSize(v); }
        private void Annotation_Angle_Image(bool v) { SetEndArrowCap(v); }
        private void Annotation_RoundNess_Image(bool v) { SetEndArrowCapFilled(v); }
        private void Annotation_Angle_Image(int v) { SetEndArrowCapSize(v); }
        private void Annotation_1st_Pen_Image(bool v) { SetClosePenLine(v); }
        private void Annotation_RoundNess_Image(int v) { SetRoundRectangleRadius(v); }
        private void Annotation_Fontsize_Image(int v) { SetBorderColorOpacity(v); }
        private void Annotation_DrawingLineStyle_Image(Align v) { SetTextAlign(v); }
        private void Annotation_DrawingLineStyle_Image(Shape v) { SetBorderShape(v); }
        private void Annotation_EndArrowCap_Image(string v) { SetNotes(v); }

        #endregion

        #region CEdit.DrawAndSelect's selection refresh

        /// <summary>
        /// Makes the object xp (one-based) the selected object: loads it into the working fields,
        /// its box into ub..ue and the selection list.
        /// </summary>
        private void Annotation_Forecolor_Rect(Graphics g, bool drawOnly)
        {
            if (xp < 1 || xp > tx.Count) return;
            SetContextParameters();
            int left = 0, right = 0, top = 0, bottom = 0;
            GetBounds(tx[xp - 1].DrawPoints, ref left, ref right, ref top, ref bottom);
            ub = left;
            uc = right;
            ud = top;
            ue = bottom;
            ur.Clear();
            ur.Add(xp - 1);
            tp.Refresh();
        }

        /// <summary>Loads every selected object of the multi-selection; the last one becomes xp.</summary>
        private void Annotation_1st_Pen_Rect(Graphics g, bool drawOnly)
        {
            if (ur.Count == 0) return;
            xp = ur[ur.Count - 1] + 1;
            SetContextParameters();
            tp.Refresh();
        }

        private void RefreshInfo() { SetContextParameters(); }
        private void Update_Info_IfNoClickActive() { if (xp > 0) SetContextParameters(); }
        private void Refresh_Info_IfNoClickActive() { if (!_IfClickActive) ClearEditObject(); }
        private void RefreshSelectedObjectInfo()
        {
            if (xp > 0 && xp <= tx.Count) SetContextParameters();
            else ClearEditObject();
        }

        /// <summary>Forgets the position of the last paste.</summary>
        private void ResetPasteState()
        {
            mouseBlockPoint = Point.Empty;
            _PastePoint = Point.Empty;
        }

        #endregion

        /// <summary>CEdit.DrawObjects's font: GetCustomFont with strikeout and underline in its own order.</summary>
        private Font CreateScaledFont(string family, float size, bool bold, bool italic, bool strikeout, bool underline, double scale)
        {
            return GetCustomFont(family, size, bold, italic, underline, strikeout, scale);
        }

        #region CEdit.FanAndBrush's missing setters of the selected text

        /// <summary>
        /// Sets the shadow blur of the selected text or stamp, capped like TextShadowBlur by the
        /// smaller of the object's two shadow offsets.
        /// </summary>
        private bool SetSelectedTextShadowBlur(int blur)
        {
            if (!CheckSelectedObject())
            {
                return false;
            }
            if (selectedObject.Kind != KindOfEdit.Text && selectedObject.Kind != KindOfEdit.Stamp)
            {
                this.tp.ou = Error.CannotPerformThisOperation;
                return false;
            }
            SaveUndoState();
            int cap = Math.Min(selectedObject.TextShadowOffsetX, selectedObject.TextShadowOffsetY);
            if (blur > cap) blur = cap;
            if (blur < 0) blur = 0;
            if (selectedObject.TextShadowBlur != blur)
            {
                selectedObject.TextShadowBlur = blur;
                UpdateSelectedObject();
            }
            return true;
        }

        private bool SetSelectedTextLinearGradientMode(LinearGradientMode mode)
        {
            if (!CheckSelectedObject())
            {
                return false;
            }
            if (selectedObject.Kind != KindOfEdit.Text && selectedObject.Kind != KindOfEdit.Stamp)
            {
                this.tp.ou = Error.CannotPerformThisOperation;
                return false;
            }
            SaveUndoState();
            if (selectedObject.TextLinearGradientMode != mode)
            {
                selectedObject.TextLinearGradientMode = mode;
                UpdateSelectedObject();
            }
            return true;
        }

        /// <summary>Ends the fan preview before the fan's real lines are added.</summary>
        private void ClearPreviewLines()
        {
            m_FanPreviewing = false;
        }

        #endregion

        /// <summary>
        /// Recomputes the selection frame of the selected object (xp) as the burn-in does, so the
        /// control can pick the move, resize or rotate action under the pointer.
        /// </summary>
        internal void UpdateSelectionFrame()
        {
            if (xp < 1 || xp > tx.Count) return;
            int index = xp - 1;
            if (IsLineKind(tx[index].Kind))
            {
                GetObjectBounds(index);
            }
            ComputeSelectionFrame(tx[index].DrawPoints[0].X, tx[index].DrawPoints[1].X, tx[index].DrawPoints[0].Y, tx[index].DrawPoints[1].Y, tx[index].PenWidth, tx[index].Angle, tx[index].Kind, false);
        }
    }
}
