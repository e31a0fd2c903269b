namespace Gartavan.ImageKit.Win
{
    using Gartavan.ImageKit;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Windows.Forms;

    public partial class CEdit : IDisposable
    {
        private void agt(Graphics graphics, int index, bool skipHandles)
        {
            if ((this.tx != null) && (this.tx.Count != 0))
            {
                if ((this.tz != null) && (this.tz.Count != 0))
                {
                    // ur maps a selection slot to an index into tx, so tz[index] holds the points
                    // of tx[ur[index]]. editObject and selectedObject refer to the same element.
                    EDIT_OBJECT editObject = this.tx[this.ur[index]];
                    this.selectedObject = this.tx[this.ur[index]];
                    int minX = 0;
                    int maxX = 0;
                    int minY = 0;
                    int maxY = 0;
                    // For kinds accepted by IsLineKind the frame is the bounding box of all points, grown
                    // by half the pen width on every side so the stroke is inside it. Example:
                    // points spanning x 10..50 with PenWidth 4 give Left 8 and Width 44.
                    if (IsLineKind(editObject.Kind))
                    {
                        float halfPen = (float) (editObject.PenWidth / 2.0);
                        this.GetBounds(this.tz[index], ref minX, ref maxX, ref minY, ref maxY);
                        this.m_CursorBounds = new RectangleF((float) (((float) minX) - halfPen), (float) (((float) minY) - halfPen), (float) ((((float) maxX) - ((float) minX)) + (halfPen * 2f)), (float) ((((float) maxY) - ((float) minY)) + (halfPen * 2f)));
                    }
                    else
                    {
                        // Other kinds are framed from the two corner points, the pen width and the
                        // rotation angle. This call sets m_CursorBounds and ux.
                        this.ComputeSelectionFrame(this.tz[index][0].X, this.tz[index][1].X, this.tz[index][0].Y, (double) this.tz[index][1].Y, editObject.PenWidth, (double) editObject.Angle, editObject.Kind, skipHandles);
                        // For ux from 0x32 up to 59 the frame is rebuilt from the acp points
                        // instead, using the same half-pen padding.
                        if ((this.ux >= 0x32) && (this.ux < 60))
                        {
                            float halfPenWidth = (float) (editObject.PenWidth / 2.0);
                            minX = 0;
                            maxX = 0;
                            minY = 0;
                            maxY = 0;
                            this.GetBounds(this.acp[index], ref minX, ref maxX, ref minY, ref maxY);
                            this.m_CursorBounds = new RectangleF((float) (((float) minX) - halfPenWidth), (float) (((float) minY) - halfPenWidth), (float) ((((float) maxX) - ((float) minX)) + (halfPenWidth * 2f)), (float) ((((float) maxY) - ((float) minY)) + (halfPenWidth * 2f)));
                        }
                    }
                    // Grows the union box ug..uj. Callers must seed it before the first object,
                    // because the comparisons only ever widen it.
                    if ((this.ux == 0x3b) || (this.ux == 0xea))
                    {
                        if (minX < this.ug)
                        {
                            this.ug = minX;
                        }
                        if (maxX > this.uh)
                        {
                            this.uh = maxX;
                        }
                        if (minY < this.ui)
                        {
                            this.ui = minY;
                        }
                        if (maxY > this.uj)
                        {
                            this.uj = maxY;
                        }
                    }
                    if ((editObject.Kind == KindOfEdit.Text) || (editObject.Kind == KindOfEdit.Stamp))
                    {
                        // Text and stamps are not redrawn when ux is 0x63 or 10.
                        if ((this.ux != 0x63) && (this.ux != 10))
                        {
                            // A zero-height reference box or a zero-height object would divide by
                            // zero, so the font size falls back to 1.
                            if ((this.backScreenRect.Bottom == this.backScreenRect.Top) || (this.tz[index][1].Y == this.tz[index][0].Y))
                            {
                                this.selectedObject.FontSize = 1f;
                            }
                            else
                            {
                                // Scales the base font size vh by the ratio of the object height
                                // to the reference height. Example: vh 12, object height 40 and
                                // reference height 20 give 24.
                                this.selectedObject.FontSize = (float) (this.vh * (Math.Abs((double) (this.tz[index][1].Y - this.tz[index][0].Y)) / Math.Abs((double) (this.backScreenRect.Bottom - this.backScreenRect.Top))));
                            }
                            // Rounding can still give 0 here, and a font size of 0 is replaced
                            // with 1.
                            if (this.selectedObject.FontSize == 0f)
                            {
                                this.selectedObject.FontSize = 1f;
                            }
                            // Drawing uses the stored per-object size in acg, not the scaled size
                            // written to selectedObject above.
                            editObject.FontSize = this.acg[this.ur[index]];
                            this.DrawTextObject(graphics, editObject, this.cropDefaultRect.Left, this.cropDefaultRect.Right, this.cropDefaultRect.Top, this.cropDefaultRect.Bottom, editObject.Angle, skipHandles, this.ur[index]);
                        }
                    }
                    else if (((editObject.Kind == KindOfEdit.Image) && (this.ux != 0x63)) && (this.ux != 10))
                    {
                        this.DrawImageObject(graphics, editObject, this.ur[index], this.cropDefaultRect.Left, this.cropDefaultRect.Right, this.cropDefaultRect.Top, this.cropDefaultRect.Bottom, editObject.Angle, skipHandles);
                    }
                    if (!skipHandles)
                    {
                        this.AddFrameHandles(graphics);
                    }
                }
            }
        }

        /// <summary>
        /// Burns objects into the image: the selected ones when acj is set, otherwise all of them.
        /// Returns false and sets tp.ou on failure, and tp.m_nIndex is restored on every exit except the
        /// outer catch. Images of 8 bits or less are drawn on a cropped true-colour copy, then
        /// converted back and layered in at (ug, ui).
        /// </summary>
        private bool BurnInObjects(bool keepSelection)
        {
            this.tp.ou = Error.Success;
            if (!keepSelection)
            {
                // Unless the caller keeps the selection, objects are deselected before drawing, so
                // the burned result carries no selection handles.
                this.DeselectObjects();
            }
            if (this.tp.ImageState != ImageStatus.Loaded)
            {
                this.tp.ou = Error.ImageNotLoaded;
                return false;
            }
            int savedW = this.tp.m_nIndex;
            // tp.m_nIndex is set to -1 while drawing and is put back to savedW on every return path
            // listed below.
            this.tp.m_nIndex = -1;
            this.vx = true;
            this.wj = false;
            int bitCount = this.tp.BitCount;
            // Images of 8 bits or less are flagged (wj) so drawing happens on a full-colour crop
            // that is converted back afterwards.
            if (bitCount <= 8)
            {
                this.wj = true;
            }
            if ((bitCount > 1) && this.tp.Gray)
            {
                // Grey images with more than 1 bit pass the bit count multiplied by 10 to
                // ConvertColor, for example 8 becomes 80. ConvertColor seems to use this to tell
                // grey targets apart.
                bitCount *= 10;
            }
            this.ug = 0;
            this.uh = 0;
            this.ui = 0;
            this.uj = 0;
            Image original = this.tp.Image;
            try
            {
                if (this.wj)
                {
                    this.ty.Clear();
                    this.ty.TrimExcess();
                    int margin = 0;
                    bool included = false;
                    // First pass: collects the frame corners of every object to burn into ty and
                    // finds the widest border or arrow cap, which is used as an extra margin.
                    for (int i = 0; i < this.tx.Count; i++)
                    {
                        if (this.acj)
                        {
                            // When acj is set, only objects whose tx index appears in ur count.
                            // included is reset for each object by the inner loop.
                            for (int k = 0; k < this.ur.Count; k++)
                            {
                                if (i == this.ur[k])
                                {
                                    included = true;
                                    break;
                                }
                                included = false;
                            }
                        }
                        else
                        {
                            included = true;
                        }
                        if (included)
                        {
                            for (int m = 0; m < this.tx[i].DrawPoints.Length; m++)
                            {
                                if (this.IsLineKind(this.tx[i].Kind))
                                {
                                    this.GetObjectBounds(i);
                                }
                                this.ComputeSelectionFrame(this.tx[i].DrawPoints[0].X, this.tx[i].DrawPoints[1].X, this.tx[i].DrawPoints[0].Y, this.tx[i].DrawPoints[1].Y, this.tx[i].PenWidth, this.tx[i].Angle, this.tx[i].Kind, false);
                                this.ty.Add(new Point(Convert.ToInt32(this.m_CursorBounds.Left), Convert.ToInt32(this.m_CursorBounds.Top)));
                                this.ty.Add(new Point(Convert.ToInt32(this.m_CursorBounds.Right), Convert.ToInt32(this.m_CursorBounds.Bottom)));
                            }
                            if (((this.tx[i].Kind == KindOfEdit.Text) || (this.tx[i].Kind == KindOfEdit.Stamp)) && this.tx[i].Border)
                            {
                                if (this.tx[i].PenWidth > margin)
                                {
                                    margin = this.tx[i].PenWidth;
                                }
                            }
                            if (((this.tx[i].Kind == KindOfEdit.Line) || (this.tx[i].Kind == KindOfEdit.Polyline)) && (((this.tx[i].StartArrowCap || this.tx[i].EndArrowCap) && (Math.Max(this.tx[i].StartArrowCapSize, this.tx[i].EndArrowCapSize) > margin)) && (Math.Max(this.tx[i].StartArrowCapSize, this.tx[i].EndArrowCapSize) > margin)))
                            {
                                margin = Math.Max(this.tx[i].StartArrowCapSize, this.tx[i].EndArrowCapSize);
                            }
                        }
                    }
                    // The union of all frames, grown by the margin and clipped to the image size,
                    // becomes the crop rectangle.
                    int minX = 0;
                    int maxX = 0;
                    int minY = 0;
                    int maxY = 0;
                    this.GetBounds(this.ty, ref minX, ref maxX, ref minY, ref maxY);
                    this.ty.Clear();
                    this.ty.TrimExcess();
                    this.ug = minX - margin;
                    this.uh = maxX + margin;
                    this.ui = minY - margin;
                    this.uj = maxY + margin;
                    if (this.ug < 0)
                    {
                        this.ug = 0;
                    }
                    if (this.uh > this.tp.currentImage.Width)
                    {
                        this.uh = this.tp.currentImage.Width;
                    }
                    if (this.ui < 0)
                    {
                        this.ui = 0;
                    }
                    if (this.uj > this.tp.currentImage.Height)
                    {
                        this.uj = this.tp.currentImage.Height;
                    }
                    this.tp.Effect.Rect = new Rectangle(this.ug, this.ui, this.uh - this.ug, this.uj - this.ui);
                    if (!this.tp.Effect.CutRectImage())
                    {
                        // When the crop fails, the original image is put back and the error is
                        // taken from the cropper.
                        this.tp.Image = original;
                        this.tp.ou = this.tp.Effect.effect.ErrorStatus;
                        this.tp.m_nIndex = savedW;
                        return false;
                    }
                    this.tp.Effect.SourceMask = null;
                    // The crop is round-tripped through a JPEG stream, so tp.currentImage is replaced with a
                    // decoded JPEG copy.
                    MemoryStream stream = new MemoryStream();
                    this.tp.currentImage.Save(stream, ImageFormat.Jpeg);
                    this.tp.currentImage = Image.FromStream(stream);
                    if (this.tp.currentImage == null)
                    {
                        this.tp.Image = original;
                        this.tp.ou = Error.MemoryLacked;
                        this.tp.m_nIndex = savedW;
                        this.tp.Refresh();
                        return false;
                    }
                }
                // Objects are drawn straight onto the current image, and the using block disposes
                // the image afterwards.
                using (Image image = this.tp.Image)
                {
                    using (Graphics graphics = Graphics.FromImage(image))
                    {
                        if (this.acj)
                        {
                            this.DrawSelectedObjects(graphics, false);
                        }
                        else
                        {
                            this.DrawAllObjects(graphics, false);
                        }
                    }
                    this.tp.Image = image;
                }
                // vx is cleared once drawing is done, before the colour conversion.
                this.vx = false;
                if (this.wj)
                {
                    // The drawn result is converted back to the original bit count. On failure the
                    // original image is restored.
                    if (!this.tp.Effect.ConvertColor(bitCount, false, false, 0x80))
                    {
                        try
                        {
                            this.tp.Image = original;
                        }
                        catch
                        {
                            this.tp.Image = null;
                        }
                        if (original != null)
                        {
                            original.Dispose();
                        }
                        this.tp.m_nIndex = savedW;
                        return false;
                    }
                    // The converted image is pasted over the original at the crop offset (ug, ui).
                    using (Image layerImage = this.tp.Image)
                    {
                        try
                        {
                            this.tp.Image = original;
                        }
                        catch
                        {
                            this.tp.Image = null;
                        }
                        if (!this.tp.Effect.Layer(this.tp.currentImage, layerImage, 0xff, false, 0, 0, 0, 0, 0, 0, this.ug, this.ui, false, false))
                        {
                            try
                            {
                                this.tp.Image = original;
                            }
                            catch
                            {
                                this.tp.Image = null;
                            }
                            if (original != null)
                            {
                                original.Dispose();
                            }
                            if (layerImage != null)
                            {
                                layerImage.Dispose();
                            }
                            this.tp.m_nIndex = savedW;
                            return false;
                        }
                    }
                }
            }
            catch
            {
                try
                {
                    this.tp.Image = original;
                }
                catch
                {
                    this.tp.Image = null;
                }
                if (original != null)
                {
                    original.Dispose();
                }
                return false;
            }
            if (original != null)
            {
                original.Dispose();
            }
            this.tp.m_nIndex = savedW;
            return true;
        }

        /// <summary>
        /// Unhooks the twelve context-menu handlers and disposes the menu and its items. It does
        /// nothing when the menu is missing or has no SourceControl.
        /// </summary>
        private void UnhookContextMenu()
        {
            if ((this.wf != null) && (this.wf.SourceControl != null))
            {
                // Items 0 to 11 are bound in this order: select all, delete, cut, copy, paste, to
                // front, forward, back, to back, undo, redo, properties.
                this.wf.Items[0].Click -= new EventHandler(this.SelectAllClick);
                this.wf.Items[1].Click -= new EventHandler(this.DeleteClick);
                this.wf.Items[2].Click -= new EventHandler(this.CutClick);
                this.wf.Items[3].Click -= new EventHandler(this.CopyClick);
                this.wf.Items[4].Click -= new EventHandler(this.PasteClick);
                this.wf.Items[5].Click -= new EventHandler(this.ToFrontClick);
                this.wf.Items[6].Click -= new EventHandler(this.ForwardOneClick);
                this.wf.Items[7].Click -= new EventHandler(this.BackOneClick);
                this.wf.Items[8].Click -= new EventHandler(this.ToBackClick);
                this.wf.Items[9].Click -= new EventHandler(this.UndoClick);
                this.wf.Items[10].Click -= new EventHandler(this.RedoClick);
                this.wf.Items[11].Click -= new EventHandler(this.PropertiesClick);
                for (int i = 0; i < this.wf.Items.Count; i++)
                {
                    if (this.wf.Items[i] != null)
                    {
                        this.wf.Items[i].Dispose();
                    }
                }
                this.wf.Dispose();
                this.wf = null;
            }
        }

        /// <summary>
        /// Enables or disables the context-menu items for the current state. When tp.oz is set,
        /// every item is disabled.
        /// </summary>
        internal void CtxtControl()
        {
            bool hasSelection = false;
            if (this.tp.oz)
            {
                this.wf.Items[0].Enabled = false;
                this.wf.Items[1].Enabled = false;
                this.wf.Items[2].Enabled = false;
                this.wf.Items[3].Enabled = false;
                this.wf.Items[4].Enabled = false;
                this.wf.Items[5].Enabled = false;
                this.wf.Items[6].Enabled = false;
                this.wf.Items[7].Enabled = false;
                this.wf.Items[8].Enabled = false;
                this.wf.Items[9].Enabled = false;
                this.wf.Items[10].Enabled = false;
                this.wf.Items[11].Enabled = false;
            }
            else
            {
                if (this.xp > 0)
                {
                    hasSelection = true;
                }
                // Paste (item 4) is enabled whenever ClipboardHasFiles() returns true, in every mode.
                if (this.ClipboardHasFiles())
                {
                    this.wf.Items[4].Enabled = true;
                }
                else
                {
                    this.wf.Items[4].Enabled = false;
                }
                // In MultiSelect mode, ordering and properties are always off, and delete, cut and
                // copy need at least one entry in ur.
                if (this.wq == KindOfEdit.MultiSelect)
                {
                    if (this.tx.Count == 0)
                    {
                        this.wf.Items[0].Enabled = false;
                    }
                    else
                    {
                        this.wf.Items[0].Enabled = true;
                    }
                    this.wf.Items[5].Enabled = false;
                    this.wf.Items[6].Enabled = false;
                    this.wf.Items[7].Enabled = false;
                    this.wf.Items[8].Enabled = false;
                    this.wf.Items[11].Enabled = false;
                    if (this.ur.Count != 0)
                    {
                        this.wf.Items[1].Enabled = true;
                        this.wf.Items[2].Enabled = true;
                        this.wf.Items[3].Enabled = true;
                    }
                    else
                    {
                        this.wf.Items[1].Enabled = false;
                        this.wf.Items[2].Enabled = false;
                        this.wf.Items[3].Enabled = false;
                    }
                }
                else
                {
                    // When ago is set, only Undo stays enabled, and the method returns early so
                    // the undo and redo checks below are skipped.
                    if (this.ago)
                    {
                        this.wf.Items[0].Enabled = false;
                        this.wf.Items[1].Enabled = false;
                        this.wf.Items[2].Enabled = false;
                        this.wf.Items[3].Enabled = false;
                        this.wf.Items[4].Enabled = false;
                        this.wf.Items[5].Enabled = false;
                        this.wf.Items[6].Enabled = false;
                        this.wf.Items[7].Enabled = false;
                        this.wf.Items[8].Enabled = false;
                        this.wf.Items[9].Enabled = true;
                        this.wf.Items[10].Enabled = false;
                        this.wf.Items[11].Enabled = false;
                        return;
                    }
                    if (((this.tx.Count > 0) && this.selectOnClick) && (!this.afq && this.wq.Equals(KindOfEdit.Edit)))
                    {
                        this.wf.Items[0].Enabled = true;
                    }
                    else
                    {
                        this.wf.Items[0].Enabled = false;
                    }
                    if ((this.xp > 0) && hasSelection)
                    {
                        this.wf.Items[1].Enabled = true;
                        this.wf.Items[2].Enabled = true;
                        this.wf.Items[3].Enabled = true;
                        this.wf.Items[11].Enabled = true;
                    }
                    else
                    {
                        this.wf.Items[1].Enabled = false;
                        this.wf.Items[2].Enabled = false;
                        this.wf.Items[3].Enabled = false;
                        this.wf.Items[11].Enabled = false;
                    }
                    // The ordering commands need a selection and at least two objects.
                    if (((this.xp > 0) && hasSelection) && (this.tx.Count > 1))
                    {
                        this.wf.Items[5].Enabled = true;
                        this.wf.Items[6].Enabled = true;
                        this.wf.Items[7].Enabled = true;
                        this.wf.Items[8].Enabled = true;
                    }
                    else
                    {
                        this.wf.Items[5].Enabled = false;
                        this.wf.Items[6].Enabled = false;
                        this.wf.Items[7].Enabled = false;
                        this.wf.Items[8].Enabled = false;
                    }
                }
                // Undo is enabled when the undo list wh is non-empty, or when vy is set and ty
                // holds points.
                if ((this.wh.Count > 0) || (this.vy && (this.ty.Count > 0)))
                {
                    this.wf.Items[9].Enabled = true;
                }
                else
                {
                    this.wf.Items[9].Enabled = false;
                }
                if (this.wi.Count > 0)
                {
                    this.wf.Items[10].Enabled = true;
                }
                else
                {
                    this.wf.Items[10].Enabled = false;
                }
            }
        }

        private void SelectAllClick(object sender, EventArgs e)
        {
            this.SelectAllObjects();
        }

        private void DeleteClick(object sender, EventArgs e)
        {
            this.DeleteSelectedObjects();
        }

        private void CutClick(object sender, EventArgs e)
        {
            this.CutSelectedObjects();
        }

        private void CopyClick(object sender, EventArgs e)
        {
            this.CopySelectedObjects();
        }

        /// <summary>
        /// Pastes at the point stored in tp.contextMenuPoint, then clears mouseBlockPoint so later pastes do not reuse that
        /// position.
        /// </summary>
        private void PasteClick(object sender, EventArgs e)
        {
            this.mouseBlockPoint = this.tp.contextMenuPoint;
            this.PasteCopiedObjects();
            this.mouseBlockPoint = Point.Empty;
        }

        private void ToFrontClick(object sender, EventArgs e)
        {
            this.MoveToFront();
        }

        private void ForwardOneClick(object sender, EventArgs e)
        {
            this.MoveForwardOne();
        }

        private void BackOneClick(object sender, EventArgs e)
        {
            this.MoveBackOne();
        }

        private void ToBackClick(object sender, EventArgs e)
        {
            this.MoveToBack();
        }

        private void UndoClick(object sender, EventArgs e)
        {
            this.Undo();
        }

        private void RedoClick(object sender, EventArgs e)
        {
            this.Redo();
        }

        private void PropertiesClick(object sender, EventArgs e)
        {
            this.ShowPropertyDialog();
        }

        /// <summary>
        /// Tests an x value against 0..tp.X_LEN shrunk by margin on each side. When neither yo nor
        /// force is set, every value passes.
        /// </summary>
        private bool IsXInImage(double value, double margin, bool force)
        {
            if (!this.yo && !force)
            {
                return true;
            }
            if ((value >= margin) && (value <= (this.tp.X_LEN - margin)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The same test for y against tp.Y_LEN.
        /// </summary>
        private bool IsYInImage(double value, double margin, bool force)
        {
            if (!this.yo && !force)
            {
                return true;
            }
            if ((value >= margin) && (value <= (this.tp.Y_LEN - margin)))
            {
                return true;
            }
            return false;
        }

        private bool IsXInImage(double value, double margin)
        {
            if ((value >= margin) && (value <= (this.tp.X_LEN - margin)))
            {
                return true;
            }
            return false;
        }

        private bool IsYInImage(double value, double margin)
        {
            if ((value >= margin) && (value <= (this.tp.Y_LEN - margin)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Clamps x into margin..tp.X_LEN-margin. If the margin is wider than half the range, the lower
        /// bound is returned.
        /// </summary>
        private int ClampXToImage(int value, double margin)
        {
            if (value < margin)
            {
                return Convert.ToInt32(margin);
            }
            if (value > (this.tp.X_LEN - margin))
            {
                return Convert.ToInt32((double) (this.tp.X_LEN - margin));
            }
            return value;
        }

        private int ClampYToImage(int value, double margin)
        {
            if (value < margin)
            {
                return Convert.ToInt32(margin);
            }
            if (value > (this.tp.Y_LEN - margin))
            {
                return Convert.ToInt32((double) (this.tp.Y_LEN - margin));
            }
            return value;
        }

        private double ClampXToImage(double value, double margin)
        {
            if (value < margin)
            {
                return margin;
            }
            if (value > (this.tp.X_LEN - margin))
            {
                return (this.tp.X_LEN - margin);
            }
            return value;
        }

        private double ClampYToImage(double value, double margin)
        {
            if (value < margin)
            {
                return margin;
            }
            if (value > (this.tp.Y_LEN - margin))
            {
                return (this.tp.Y_LEN - margin);
            }
            return value;
        }

        /// <summary>
        /// These overloads test and clamp against the display rectangle tp.Panel_rect rather than against
        /// the image size.
        /// </summary>
        private bool IsXInDisplay(int value, double margin)
        {
            Rectangle bounds = this.tp.Panel_rect;
            if ((value >= (bounds.Left + margin)) && (value <= (bounds.Right - margin)))
            {
                return true;
            }
            return false;
        }

        private bool IsYInDisplay(int value, double margin)
        {
            Rectangle bounds = this.tp.Panel_rect;
            if ((value >= (bounds.Top + margin)) && (value <= (bounds.Bottom - margin)))
            {
                return true;
            }
            return false;
        }

        private int ClampXToDisplay(int value, double margin)
        {
            Rectangle bounds = this.tp.Panel_rect;
            if (value < (bounds.Left + margin))
            {
                return Convert.ToInt32((double) (bounds.Left + margin));
            }
            if (value > (bounds.Right - margin))
            {
                return Convert.ToInt32((double) (bounds.Right - margin));
            }
            return value;
        }

        private int ClampYToDisplay(int value, double margin)
        {
            Rectangle bounds = this.tp.Panel_rect;
            if (value < (bounds.Top + margin))
            {
                return Convert.ToInt32((double) (bounds.Top + margin));
            }
            if (value > (bounds.Bottom - margin))
            {
                return Convert.ToInt32((double) (bounds.Bottom - margin));
            }
            return value;
        }

        /// <summary>
        /// Adjusts a dragged point (x, y): it is clamped inside the display rectangle, inset by
        /// half the pen width, and for constrained drags (tp.constrainDrag) it is snapped so the shape stays
        /// square or the line stays at 0, 45 or 90 degrees.
        /// </summary>
        internal void AdjustDragPoint(int x, int y, ref int adjustedX, ref int adjustedY)
        {
            int penWidth = this.wr;
            if (this.wq == KindOfEdit.Edit)
            {
                penWidth = this.selectedObject.PenWidth;
            }
            double marginX = 0.0;
            double marginY = 0.0;
            // The half-pen inset is converted to display units by the scale factors fZoomRatioX and fZoomRatioY. If
            // either factor is not positive, no inset is used.
            if ((this.tp.fZoomRatioX > 0.0) && (this.tp.fZoomRatioY > 0.0))
            {
                marginX = ((penWidth / 2.0) * this.tp.fZoomRatioX);
                marginY = ((penWidth / 2.0) * this.tp.fZoomRatioY);
            }
            // When drawing a new line, the inset is split by the line's slope, so only the part of
            // the stroke perpendicular to the line is kept inside.
            if ((this.wq == KindOfEdit.Line) && (this.ux == 0))
            {
                // A vertical line would divide by zero in the slope, so no inset is used for it.
                if (this.ub == this.uc)
                {
                    marginX = 0.0;
                    marginY = 0.0;
                }
                else
                {
                    double angle = Math.Atan((double) ((1.0 * (this.ue - this.ud)) / ((double) (this.uc - this.ub))));
                    marginX = Math.Abs((float) (Math.Sin(angle) * (this.wr / 2.0))) * this.tp.fZoomRatioX;
                    marginY = Math.Abs((float) (Math.Cos(angle) * (this.wr / 2.0))) * this.tp.fZoomRatioY;
                }
            }
            else if ((((this.EditKind == KindOfEdit.Text) || (this.EditKind == KindOfEdit.Stamp)) && !this.xn) || ((this.EditKind == KindOfEdit.Image) || (this.selectedObject.Kind == KindOfEdit.Image) || ((this.ux >= 20) && (this.ux < 50))))
            {
                marginX = this.tp.canvas.BorderWidth;
                marginY = this.tp.canvas.BorderWidth;
            }
            else if ((this.EditKind == KindOfEdit.Text) || (this.EditKind == KindOfEdit.Stamp))
            {
                if (this.xn)
                {
                    marginX = ((penWidth / 2.0) * this.tp.fZoomRatioX);
                    marginY = ((penWidth / 2.0) * this.tp.fZoomRatioY);
                }
            }
            Rectangle bounds = this.tp.Panel_rect;
            // Clamping is skipped when no bound applies to the current mode, or when a handle
            // moves an object that is neither a picture nor a kind accepted by IsLineKind.
            if ((!this.yo && ((((this.ux == 0) && !this.movePositionToInsideClip_Draw) || ((this.ux == 1) && !this.movePositionToInsideClip_Move)) || ((((this.ux > 0x32) && (this.ux < 0x37)) && !this.movePositionToInsideClip_Rotate) || (((this.ux > 20) && (this.ux < 0x2d)) && !this.yr)))) || ((this.ux != 0) && ((this.selectedObject.Kind != KindOfEdit.Image) && !this.IsLineKind(this.selectedObject.Kind))))
            {
                adjustedX = x;
                adjustedY = y;
            }
            else
            {
                adjustedX = this.ClampXToDisplay(x, marginX);
                adjustedY = this.ClampYToDisplay(y, marginY);
            }
            int x1 = 0;
            int x2 = 0;
            int y1 = 0;
            int y2 = 0;
            bool rotated = false;
            // A shape rotated near 90 or 270 degrees swaps its axes, so it is not given the square
            // constraint below.
            if ((((this.selectedObject.Kind == KindOfEdit.Image) || (this.selectedObject.Kind == KindOfEdit.Ellipse)) || ((this.selectedObject.Kind == KindOfEdit.Rectangle) || (this.selectedObject.Kind == KindOfEdit.RoundRectangle))) && (((Math.Abs((float) (this.ve % 360f)) > 45f) && (Math.Abs((float) (this.ve % 360f)) < 135f)) || ((Math.Abs((float) (this.ve % 360f)) > 225f) && (Math.Abs((float) (this.ve % 360f)) < 315f))))
            {
                rotated = true;
            }
            if (this.tp.constrainDrag && ((this.ua && ((((this.wq == KindOfEdit.Line) || (this.wq == KindOfEdit.Ellipse)) || (((this.wq == KindOfEdit.Rectangle) || (this.wq == KindOfEdit.RoundRectangle)) || (this.wq == KindOfEdit.Image))) || ((this.acu && this.wq.Equals(KindOfEdit.Polyline)) && !this.acy) || (this.wordWrap && ((this.wq == KindOfEdit.Text) || (this.wq == KindOfEdit.Stamp))))) || (((this.ux >= 0x29) && (this.ux <= 0x2c)) && ((this.selectedObject.Kind == KindOfEdit.Line) || ((((this.selectedObject.Kind == KindOfEdit.Ellipse) || (this.selectedObject.Kind == KindOfEdit.Rectangle)) || (this.selectedObject.Kind == KindOfEdit.RoundRectangle)) && (!this.xe && !rotated)) || ((this.selectedObject.Kind == KindOfEdit.Image) && !rotated) || (this.selectedObject.WordWrap && ((this.selectedObject.Kind == KindOfEdit.Text) || (this.selectedObject.Kind == KindOfEdit.Stamp)))))))
            {
                if (this.wq.Equals(KindOfEdit.Edit))
                {
                    switch (this.ux)
                    {
                        // Cases 0x29 to 0x2c move one corner while the opposite corner stays
                        // fixed. The moved corner is placed at an equal distance on both axes, and
                        // if that leaves the bounds, the clamped axis decides the size.
                        case 0x29:
                        {
                            x1 = adjustedX;
                            x2 = this.ts.bw(this.uc);
                            y1 = adjustedY;
                            y2 = this.ts.bx(this.ue);
                            if (x1 > x2)
                            {
                                // The larger of the two sides wins. Example: fixed corner (100,
                                // 100) and drag to (160, 130) gives y1 = 40, a 60 by 60 square.
                                if ((x1 - x2) >= Math.Abs((int) (y2 - y1)))
                                {
                                    if (y2 > y1)
                                    {
                                        y1 = y2 - (x1 - x2);
                                    }
                                    else
                                    {
                                        y1 = y2 + (x1 - x2);
                                    }
                                    if (!this.IsYInDisplay(y1, marginY))
                                    {
                                        y1 = this.ClampYToDisplay(y1, marginY);
                                        x1 = x2 + Math.Abs((int) (y2 - y1));
                                    }
                                }
                                else
                                {
                                    x1 = x2 + Math.Abs((int) (y2 - y1));
                                    if (x1 > (bounds.Right - marginX))
                                    {
                                        x1 = Convert.ToInt32((double) (bounds.Right - marginX));
                                        if (y2 > y1)
                                        {
                                            y1 = y2 - (x1 - x2);
                                        }
                                        else
                                        {
                                            y1 = y2 + (x1 - x2);
                                        }
                                    }
                                }
                            }
                            else if ((x2 - x1) >= Math.Abs((int) (y2 - y1)))
                            {
                                if (y2 > y1)
                                {
                                    y1 = y2 - (x2 - x1);
                                }
                                else
                                {
                                    y1 = y2 + (x2 - x1);
                                }
                                if (!this.IsYInDisplay(y1, marginY))
                                {
                                    y1 = this.ClampYToDisplay(y1, marginY);
                                    x1 = x2 - Math.Abs((int) (y2 - y1));
                                }
                            }
                            else
                            {
                                x1 = x2 - Math.Abs((int) (y2 - y1));
                                if (x1 < (bounds.Left + marginX))
                                {
                                    x1 = Convert.ToInt32((double) (bounds.Left + marginX));
                                    if (y2 > y1)
                                    {
                                        y1 = y2 - (x2 - x1);
                                    }
                                    else
                                    {
                                        y1 = y2 + (x2 - x1);
                                    }
                                }
                            }
                            adjustedX = x1;
                            adjustedY = y1;
                            return;
                        }
                        case 0x2a:
                        {
                            x1 = adjustedX;
                            x2 = this.ts.bw(this.uc);
                            y1 = this.ts.bx(this.ud);
                            y2 = adjustedY;
                            if (x1 > x2)
                            {
                                if ((x1 - x2) >= Math.Abs((int) (y2 - y1)))
                                {
                                    if (y2 > y1)
                                    {
                                        y2 = y1 + (x1 - x2);
                                    }
                                    else
                                    {
                                        y2 = y1 - (x1 - x2);
                                    }
                                    if (!this.IsYInDisplay(y2, marginY))
                                    {
                                        y2 = this.ClampYToDisplay(y2, marginY);
                                        x1 = x2 + Math.Abs((int) (y2 - y1));
                                    }
                                }
                                else
                                {
                                    x1 = x2 + Math.Abs((int) (y2 - y1));
                                    if (x1 > (bounds.Right - marginX))
                                    {
                                        x1 = Convert.ToInt32((double) (bounds.Right - marginX));
                                        if (y2 > y1)
                                        {
                                            y2 = y1 + (x1 - x2);
                                        }
                                        else
                                        {
                                            y2 = y1 - (x1 - x2);
                                        }
                                    }
                                }
                            }
                            else if ((x2 - x1) >= Math.Abs((int) (y2 - y1)))
                            {
                                if (y2 > y1)
                                {
                                    y2 = y1 + (x2 - x1);
                                }
                                else
                                {
                                    y2 = y1 - (x2 - x1);
                                }
                                if (!this.IsYInDisplay(y2, marginY))
                                {
                                    y2 = this.ClampYToDisplay(y2, marginY);
                                    x1 = x2 - Math.Abs((int) (y2 - y1));
                                }
                            }
                            else
                            {
                                x1 = x2 - Math.Abs((int) (y2 - y1));
                                if (x1 < (bounds.Left + marginX))
                                {
                                    x1 = Convert.ToInt32((double) (bounds.Left + marginX));
                                    if (y2 > y1)
                                    {
                                        y2 = y1 + (x2 - x1);
                                    }
                                    else
                                    {
                                        y2 = y1 - (x2 - x1);
                                    }
                                }
                            }
                            adjustedX = x1;
                            adjustedY = y2;
                            return;
                        }
                        case 0x2b:
                        {
                            x1 = this.ts.bw(this.ub);
                            x2 = adjustedX;
                            y1 = adjustedY;
                            y2 = this.ts.bx(this.ue);
                            if (x1 > x2)
                            {
                                if ((x1 - x2) >= Math.Abs((int) (y2 - y1)))
                                {
                                    if (y2 > y1)
                                    {
                                        y1 = y2 - (x1 - x2);
                                    }
                                    else
                                    {
                                        y1 = y2 + (x1 - x2);
                                    }
                                    if (!this.IsYInDisplay(y1, marginY))
                                    {
                                        y1 = this.ClampYToDisplay(y1, marginY);
                                        x2 = x1 - Math.Abs((int) (y2 - y1));
                                    }
                                }
                                else
                                {
                                    x2 = x1 - Math.Abs((int) (y2 - y1));
                                    if (x2 < (bounds.Left + marginX))
                                    {
                                        x2 = Convert.ToInt32((double) (bounds.Left + marginX));
                                        if (y2 > y1)
                                        {
                                            y1 = y2 - (x1 - x2);
                                        }
                                        else
                                        {
                                            y1 = y2 + (x1 - x2);
                                        }
                                    }
                                }
                            }
                            else if ((x2 - x1) >= Math.Abs((int) (y2 - y1)))
                            {
                                if (y2 > y1)
                                {
                                    y1 = y2 - (x2 - x1);
                                }
                                else
                                {
                                    y1 = y2 + (x2 - x1);
                                }
                                if (!this.IsYInDisplay(y1, marginY))
                                {
                                    y1 = this.ClampYToDisplay(y1, marginY);
                                    x2 = x1 + Math.Abs((int) (y2 - y1));
                                }
                            }
                            else
                            {
                                x2 = x1 + Math.Abs((int) (y2 - y1));
                                if (x2 > (bounds.Right - marginX))
                                {
                                    x2 = Convert.ToInt32((double) (bounds.Right - marginX));
                                    if (y2 > y1)
                                    {
                                        y1 = y2 - (x2 - x1);
                                    }
                                    else
                                    {
                                        y1 = y2 + (x2 - x1);
                                    }
                                }
                            }
                            adjustedX = x2;
                            adjustedY = y1;
                            return;
                        }
                        case 0x2c:
                        {
                            x1 = this.ts.bw(this.ub);
                            x2 = adjustedX;
                            y1 = this.ts.bx(this.ud);
                            y2 = adjustedY;
                            if (x1 > x2)
                            {
                                if ((x1 - x2) >= Math.Abs((int) (y2 - y1)))
                                {
                                    if (y2 > y1)
                                    {
                                        y2 = y1 + (x1 - x2);
                                    }
                                    else
                                    {
                                        y2 = y1 - (x1 - x2);
                                    }
                                    if (!this.IsYInDisplay(y2, marginY))
                                    {
                                        y2 = this.ClampYToDisplay(y2, marginY);
                                        x2 = x1 - Math.Abs((int) (y2 - y1));
                                    }
                                }
                                else
                                {
                                    x2 = x1 - Math.Abs((int) (y2 - y1));
                                    if (x2 < (bounds.Left + marginX))
                                    {
                                        x2 = Convert.ToInt32((double) (bounds.Left + marginX));
                                        if (y2 > y1)
                                        {
                                            y2 = y1 + (x1 - x2);
                                        }
                                        else
                                        {
                                            y2 = y1 - (x1 - x2);
                                        }
                                    }
                                }
                            }
                            else if ((x2 - x1) >= Math.Abs((int) (y2 - y1)))
                            {
                                if (y2 > y1)
                                {
                                    y2 = y1 + (x2 - x1);
                                }
                                else
                                {
                                    y2 = y1 - (x2 - x1);
                                }
                                if (!this.IsYInDisplay(y2, marginY))
                                {
                                    y2 = this.ClampYToDisplay(y2, marginY);
                                    x2 = x1 + Math.Abs((int) (y2 - y1));
                                }
                            }
                            else
                            {
                                x2 = x1 + Math.Abs((int) (y2 - y1));
                                if (x2 > (bounds.Right - marginX))
                                {
                                    x2 = Convert.ToInt32((double) (bounds.Right - marginX));
                                    if (y2 > y1)
                                    {
                                        y2 = y1 + (x2 - x1);
                                    }
                                    else
                                    {
                                        y2 = y1 - (x2 - x1);
                                    }
                                }
                            }
                            adjustedX = x2;
                            adjustedY = y2;
                            return;
                        }
                        default:
                        {
                            return;
                        }
                    }
                }
                else
                {
                    x1 = this.ts.bw(this.ub);
                    x2 = adjustedX;
                    y1 = this.ts.bx(this.ud);
                    y2 = adjustedY;
                    if (this.wq.Equals(KindOfEdit.Line) || ((this.acu && this.wq.Equals(KindOfEdit.Polyline)) && !this.acy))
                    {
                        // Lines snap by slope: above 1.7 (about 60 degrees) they become vertical,
                        // below 0.57 (about 30 degrees) horizontal, and in between exactly
                        // diagonal.
                        if ((x1 != x2) && ((Math.Abs((int) (y2 - y1)) * 1.0) / ((double) Math.Abs((int) (x1 - x2))) > 1.7))
                        {
                            x2 = x1;
                        }
                        else if ((x1 != x2) && ((Math.Abs((int) (y2 - y1)) * 1.0) / ((double) Math.Abs((int) (x1 - x2))) < 0.57))
                        {
                            y2 = y1;
                        }
                        else
                        {
                            if (Math.Abs((int) (y2 - y1)) < Math.Abs((int) (x1 - x2)))
                            {
                                if (y2 > y1)
                                {
                                    y2 = y1 + Math.Abs((int) (x1 - x2));
                                }
                                else
                                {
                                    y2 = y1 - Math.Abs((int) (x1 - x2));
                                }
                            }
                            else if (x2 > x1)
                            {
                                x2 = x1 + Math.Abs((int) (y1 - y2));
                            }
                            else
                            {
                                x2 = x1 - Math.Abs((int) (y1 - y2));
                            }
                            // After clamping one axis, the other is recomputed so the line stays
                            // at 45 degrees inside the bounds.
                            if (this.yo || this.movePositionToInsideClip_Draw)
                            {
                                double left = bounds.Left;
                                double right = bounds.Right;
                                if ((((double) (x2 - marginX)) < left) || (((double) (x2 + marginX)) > right))
                                {
                                    x2 = this.ClampXToDisplay(x2, marginX);
                                }
                                if (y2 > y1)
                                {
                                    y2 = y1 + Math.Abs((int) (x1 - x2));
                                }
                                else
                                {
                                    y2 = y1 - Math.Abs((int) (x1 - x2));
                                }
                                double top = bounds.Top;
                                double bottom = bounds.Bottom;
                                if ((((double) (y2 - marginY)) < top) || (((double) (y2 + marginY)) > bottom))
                                {
                                    y2 = this.ClampYToDisplay(y2, marginY);
                                }
                                if (x2 > x1)
                                {
                                    x2 = x1 + Math.Abs((int) (y1 - y2));
                                }
                                else
                                {
                                    x2 = x1 - Math.Abs((int) (y1 - y2));
                                }
                            }
                        }
                    }
                    else if (x1 > x2)
                    {
                        if ((x1 - x2) >= Math.Abs((int) (y2 - y1)))
                        {
                            if (y2 > y1)
                            {
                                y2 = y1 + (x1 - x2);
                            }
                            else
                            {
                                y2 = y1 - (x1 - x2);
                            }
                            if (!this.IsYInDisplay(y2, marginY))
                            {
                                y2 = this.ClampYToDisplay(y2, marginY);
                                x2 = x1 - Math.Abs((int) (y2 - y1));
                            }
                        }
                        else
                        {
                            x2 = x1 - Math.Abs((int) (y2 - y1));
                            if (x2 < (bounds.Left + marginX))
                            {
                                x2 = Convert.ToInt32((double) (bounds.Left + marginX));
                                if (y2 > y1)
                                {
                                    y2 = y1 + (x1 - x2);
                                }
                                else
                                {
                                    y2 = y1 - (x1 - x2);
                                }
                            }
                        }
                    }
                    else if ((x2 - x1) >= Math.Abs((int) (y2 - y1)))
                    {
                        if (y2 > y1)
                        {
                            y2 = y1 + (x2 - x1);
                        }
                        else
                        {
                            y2 = y1 - (x2 - x1);
                        }
                        if (!this.IsYInDisplay(y2, marginY))
                        {
                            y2 = this.ClampYToDisplay(y2, marginY);
                            x2 = x1 + Math.Abs((int) (y2 - y1));
                        }
                    }
                    else
                    {
                        x2 = x1 + Math.Abs((int) (y2 - y1));
                        if (x2 > (bounds.Right - marginX))
                        {
                            x2 = Convert.ToInt32((double) (bounds.Right - marginX));
                            if (y2 > y1)
                            {
                                y2 = y1 + (x2 - x1);
                            }
                            else
                            {
                                y2 = y1 - (x2 - x1);
                            }
                        }
                    }
                    adjustedX = x2;
                    adjustedY = y2;
                }
            }
        }

        /// <summary>
        /// Adds a one-point line at (x, y). If the licence check tp.b() fails, it calls the tp
        /// handler and returns false.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        private bool bro(int x, int y)
        {
            if (!this.tp.b())
            {
                this.tp.__n4b227777d4dd1fc61c6f884f();
                return false;
            }
            return this.AddPointsObject(new Point[] { new Point(x, y), new Point(x, y) }, KindOfEdit.Line);
        }

        /// <summary>
        /// Adds an object from points. Needs editEnabled to be set, at least 2 points, and 3 for a polygon;
        /// otherwise it sets BadArguments. When bounds apply, the points are shifted, and the
        /// caller's array is changed in place, so they lie in the image.
        /// </summary>
        private bool AddPointsObject(Point[] points, KindOfEdit kind)
        {
            this.tp.ou = Error.Success;
            if (!this.editEnabled)
            {
                this.tp.ou = Error.BadArguments;
                return false;
            }
            if (((kind == KindOfEdit.Polygon) && (points.Length < 3)) || (points.Length < 2))
            {
                this.tp.ou = Error.BadArguments;
                return false;
            }
            KindOfEdit previousKind = this.wq;
            this.vx = false;
            this.wq = kind;
            int minX = 0;
            int maxX = 0;
            int minY = 0;
            int maxY = 0;
            int offsetX = 0;
            int offsetY = 0;
            this.GetBounds(points, ref minX, ref maxX, ref minY, ref maxY);
            if (this.yo || this.movePositionToInsideClip_Draw)
            {
                if (minX < 0)
                {
                    offsetX = -minX;
                }
                // If the points stick out on both sides, the shift for the high edge wins.
                if (maxX > this.tp.X_LEN)
                {
                    offsetX = this.tp.X_LEN - maxX;
                }
                if (minY < 0)
                {
                    offsetY = -minY;
                }
                if (maxY > this.tp.Y_LEN)
                {
                    offsetY = this.tp.Y_LEN - maxY;
                }
                if ((offsetX != 0) || (offsetY != 0))
                {
                    for (int i = 0; i < points.Length; i++)
                    {
                        points[i].X += offsetX;
                        points[i].Y += offsetY;
                    }
                }
            }
            this.AddLineObject(points, kind);
            // wq is set to kind only for the add and is restored afterwards.
            this.wq = previousKind;
            if (!this.adm)
            {
                this.tp.Refresh();
            }
            return true;
        }

        /// <summary>
        /// Creates an object from a rectangle. When bounds apply, the rectangle is moved, keeping
        /// its size, so it lies within the image inset by half the pen. Pictures get no inset.
        /// </summary>
        private void AddRectangleObject(Rectangle rect, KindOfEdit kind)
        {
            this.vx = false;
            this.ub = rect.Left;
            this.uc = rect.Right;
            this.ud = rect.Top;
            this.ue = rect.Bottom;
            if (this.yo || this.movePositionToInsideClip_Draw)
            {
                double halfPen = 0.0;
                if (!kind.Equals(KindOfEdit.Image))
                {
                    halfPen = this.wr / 2.0;
                }
                if ((this.ub - halfPen) < 0.0)
                {
                    this.ub = Convert.ToInt32(halfPen);
                    this.uc = this.ub + rect.Width;
                }
                if (this.uc > this.tp.X_LEN)
                {
                    this.uc = Convert.ToInt32((double) (this.tp.X_LEN - halfPen));
                    this.ub = this.uc - rect.Width;
                }
                if ((this.ud - halfPen) < 0.0)
                {
                    this.ud = Convert.ToInt32(halfPen);
                    this.ue = this.ud + rect.Height;
                }
                if (this.ue > this.tp.Y_LEN)
                {
                    this.ue = Convert.ToInt32((double) (this.tp.Y_LEN - halfPen));
                    this.ud = this.ue - rect.Height;
                }
            }
            // Objects with zero width or height are not created.
            if ((this.ub != this.uc) && (this.ud != this.ue))
            {
                this.AddShapeObject(kind);
            }
        }

        public bool EmbedSelectedObjects
        {
            get
            {
                return this.acj;
            }
            set
            {
                this.acj = value;
            }
        }

        /// <summary>
        /// Stored in ack, which BurnInObjects itself never reads.
        /// </summary>
        public bool DeleteEmbededObjects
        {
            get
            {
                return this.ack;
            }
            set
            {
                this.ack = value;
            }
        }
    }
}
