using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Gartavan.ImageKit.Win
{
    /// <summary>
    /// Helpers that the editor files call and that no file writes, written from their callers.
    /// </summary>
    public partial class CEdit
    {
        #region selected-object guard trio (CEdit.4, CEdit.24; CEdit.23 names them CheckSelectedObject, SaveUndoState, UpdateSelectedObject)

        /// <summary>
        /// True when editing is on and an object is selected. No editing active is not an error, so
        /// the status is left as success.
        /// </summary>
        private bool D()
        {
            tp.ou = Error.Success;
            return wp && xp > 0 && xp <= tx.Count;
        }

        /// <summary>
        /// Saves the undo state, then loads the selected object's angle and points into the working
        /// fields the setters change.
        /// </summary>
        private void I()
        {
            q();
            SetEditKind();
        }

        /// <summary>
        /// Commits the changed selected object and redraws it.
        /// </summary>
        private void j()
        {
            EditObjectChanged();
        }

        private bool CheckSelectedObject() { return D(); }
        private void SaveUndoState() { I(); }
        private void UpdateSelectedObject() { j(); }

        #endregion

        /// <summary>
        /// Commits the selected object (one-based index) from the working fields.
        /// </summary>
        private void brg(int index) { EndDraw(index); }

        #region CEdit.cs context menu (twelve edit items, three crop items)

        /// <summary>Item 0: select all objects.</summary>
        private void CtxtRedTopMenu(object sender, EventArgs e) { SelectAllObjects(); }
        private void CtxtRedraw(object sender, EventArgs e) { tp.Refresh(); }
        private void CtxtCopyAll(object sender, EventArgs e)
        {
            SelectAllObjects();
            CopySelectedObjects();
        }
        private void CtxtClearAll(object sender, EventArgs e) { ClearAllObjects(); }
        private void CtxtDelete(object sender, EventArgs e) { DeleteSelectedObjects(); }
        private void CtxtCut(object sender, EventArgs e) { CutSelectedObjects(); }
        private void CtxtCopy(object sender, EventArgs e) { CopySelectedObjects(); }
        /// <summary>Pastes at the point where the menu was opened (as CEdit.20's paste handler).</summary>
        private void CtxtPaste(object sender, EventArgs e) { K(sender, e); }
        private void CtxtUndo(object sender, EventArgs e) { Undo(); }
        private void CtxtRedo(object sender, EventArgs e) { Redo(); }
        private void CtxtProperty(object sender, EventArgs e) { ShowPropertyDialog(); }
        /// <summary>Ends the polyline or polygon being drawn.</summary>
        private void CtxtEnd(object sender, EventArgs e) { CtxtDrawFinish(); }

        private void CtxtResetCrop(object sender, EventArgs e) { ResetCrop(); }
        /// <summary>Cuts the image to the crop rectangle, then ends cropping.</summary>
        private void CtxtApplyCrop(object sender, EventArgs e)
        {
            Rectangle rect = Rectangle.FromLTRB(Math.Min(tp.X, tp.Y), Math.Min(tp.y, tp.z), Math.Max(tp.X, tp.Y), Math.Max(tp.y, tp.z));
            if (rect.Width > 0 && rect.Height > 0)
            {
                tp.mt.Rect = rect;
                tp.mt.CutRectImage();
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
        private void CtxtDrawFinish()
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
        /// shown and editable.
        /// </summary>
        private void DefaultPropertyValues()
        {
            V = w = W = x = X = y = true;
        }

        /// <summary>Drops the copied objects (the clipboard file and the clipboard).</summary>
        private void ClearCopied() { ClearCopiedObjects(); }

        private void ResetUndoRedo()
        {
            wh.Clear();
            wh.TrimExcess();
            wi.Clear();
            wi.TrimExcess();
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
        private void l()
        {
            ur.Clear();
            ur.TrimExcess();
            if (us != null) Array.Clear(us, 0, us.Length);
        }

        /// <summary>
        /// Builds the preview object aca for the shape being drawn from the current drawing
        /// settings.
        /// </summary>
        private void N()
        {
            EDIT_OBJECT eo = default(EDIT_OBJECT);
            eo.Kind = wq;
            eo.DrawPoints = ty.ToArray();
            eo.PenWidth = wr;
            eo.Fill = ws;
            eo.ForeColor = wt;
            eo.BackColor = wu;
            eo.ForeColorOpacity = xt;
            eo.BackColorOpacity = xu;
            eo.DoubleLine = xa;
            eo.DashStyle = ya;
            eo.DashPattern = abv;
            eo.StartLineCap = yc;
            eo.EndLineCap = yd;
            eo.LineJoin = ye;
            eo.Text = xf;
            eo.FontName = xi;
            eo.FontSize = xj;
            eo.FontBold = xg;
            eo.FontItalic = xh;
            eo.FontStrikeout = xk;
            eo.FontUnderline = xl;
            eo.WordWrap = xm;
            eo.Border = xn;
            eo.BorderColor = xo;
            eo.BorderShape = xw;
            eo.TextAlign = align;
            eo.ImageFileName = xb;
            eo.AspectRatio = xe;
            eo.BrushKind = adx;
            eo.HatchStyle = ady;
            eo.CustomBrushColor1 = adz;
            eo.CustomBrushColor2 = aea;
            eo.LinearGradientMode = aeb;
            eo.Angle = 0;
            aca = eo;
        }

        /// <summary>Commits the moved or rotated points of the group (CEdit.19 Draw).</summary>
        private void r() { Draw(); }

        /// <summary>
        /// End point for a box whose shape follows its content: an image keeping its aspect ratio
        /// or unwrapped text. The width from left to right is kept; the height follows the ratio
        /// of the previous points' box.
        /// </summary>
        private Point agr(Point[] previous, int left, int right, int top, int bottom)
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
        private void agr(double textLength)
        {
            if (string.IsNullOrEmpty(selectedObject.Text) || selectedObject.FontSize <= 0) return;
            using (Graphics g = tp.CreateGraphics())
            using (Font font = GetCustomFont(selectedObject.FontName, selectedObject.FontSize, selectedObject.FontBold, selectedObject.FontItalic, selectedObject.FontUnderline, selectedObject.FontStrikeout, 1))
            {
                SizeF size = g.MeasureString(selectedObject.Text, font);
                if (size.Width > 0) selectedObject.FontSize = (float)(selectedObject.FontSize * textLength / size.Width);
            }
        }
    }
}
