/*
 * Draws the selection markers and frame for the editable objects in tx, and turns pointer
 * positions into edit states. DrawSelectionState rebuilds the list of selected indices ur from the
 * per-object flags in histObject and the box m_CursorRect. For each kept object it calls
 * IsInsideSelectionBox, which fills m_CursorBounds, and then AddFrameHandles, which reads
 * m_CursorBounds and appends two points to ty. It then draws a dashed frame with eight handles;
 * DrawGroupFrame draws the same frame from ug..uj. EditMouseDown and EditMouseMove go through
 * UpdateCursorAction, which sets the cursor and the state code ux that the other methods branch
 * on.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace Gartavan.ImageKit.Win
{
    public partial class CEdit : IDisposable
    {
        #region Methods
        /// <summary>
        /// Has three paths. In the listed ux states it draws per-object markers. When the source
        /// view is in a matching state it mirrors markers in fast mode. Otherwise, on a full draw,
        /// it recomputes ur, ty and the frame from histObject and the box. Fast draws (fastDraw
        /// true) never change the selection. All paths finish by refreshing acg and ending the
        /// one-shot group states.
        /// </summary>
        internal void DrawSelectionState(Graphics graphics, bool fastDraw)
        {
            // Matches ux values 10 and 20 to 29, 50 to 59, 111 and 234, or any nonzero ux while uy
            // is set. For example ux 25 enters this path, while ux 31 enters it only with uy set.
            if (ux == 10 || ux == 20 || (uy && ux != 0 || (ux >= 20 && ux < 30 || (ux == 234 || (ux >= 50 && ux < 60 || ux == 111)))))
            {
                // ty is emptied before the per-object drawing, so points from an earlier pass are
                // not reused here.
                ty.Clear();
                for (int index = 0; index < ur.Count; index++)
                {
                    // index is a position in ur, not an index into tx. The drawing helpers receive
                    // that position, and the object's kind is looked up through ur.
                    KindOfEdit kind = tx[ur[index]].Kind;
                    // Shape kinds get point markers, and get agt only on full draws. Line-like
                    // kinds get a box, and agt with the caller's fastDraw flag. Any other kind
                    // draws nothing.
                    switch (kind)
                    {
                        case KindOfEdit.Rectangle:
                        case KindOfEdit.Ellipse:
                        case KindOfEdit.RoundRectangle:
                        case KindOfEdit.Image:
                            DrawSelectedPoints(graphics, index, fastDraw);
                            if (!fastDraw)
                            {
                                agt(graphics, index, false);
                            }
                            break;
                        case KindOfEdit.Line:
                        case KindOfEdit.Angle:
                        case KindOfEdit.Pen:
                        case KindOfEdit.Text:
                        case KindOfEdit.Stamp:
                            DrawSelectedBox(graphics, index, fastDraw);
                            agt(graphics, index, fastDraw);
                            break;
                        default:
                            break;
                    }
                }
                // The group frame is drawn only in the group states 59, 111 and 234, and only on a
                // full draw.
                if (ux == 59 || ux == 111 || ux == 234)
                {
                    if (!fastDraw)
                    {
                        DrawGroupFrame(graphics);
                    }
                }
            }
            else
            {
                // Mirrors another view: when tp.sourceView is set, tp.rn is true and that view's
                // mz is in state 10, 20 or a nonzero state with uy, markers are drawn in fast
                // mode. Nothing is recomputed and agt is not called.
                if (tp.sourceView != null && tp.rn && (tp.sourceView.mz.ux == 10 || tp.sourceView.mz.ux == 20 || (tp.sourceView.mz.uy && tp.sourceView.mz.ux != 0)))
                {
                    for (int index = 0; index < ur.Count; index++)
                    {
                        KindOfEdit kind = tx[ur[index]].Kind;
                        switch (kind)
                        {
                            case KindOfEdit.Rectangle:
                            case KindOfEdit.Ellipse:
                            case KindOfEdit.RoundRectangle:
                            case KindOfEdit.Image:
                                // fastDraw is forced to true here whatever the caller passed.
                                DrawSelectedPoints(graphics, index, true);
                                break;
                            case KindOfEdit.Line:
                            case KindOfEdit.Angle:
                            case KindOfEdit.Pen:
                            case KindOfEdit.Text:
                            case KindOfEdit.Stamp:
                                DrawSelectedBox(graphics, index, true);
                                break;
                            default:
                                break;
                        }
                    }
                }
                else
                {
                    // Only full draws recompute the selection; a fast draw in this state leaves
                    // ur, ty and the box as they were.
                    if (!fastDraw)
                    {
                        // ub..ue may come in either order; they are sorted so the box has
                        // non-negative size. For example ub 80 and uc 20 give left 20, right 80
                        // and width 60.
                        float left = ub;
                        float right = uc;
                        float top = ud;
                        float bottom = ue;
                        if (left > right)
                        {
                            float swap = left;
                            left = right;
                            right = swap;
                        }
                        if (top > bottom)
                        {
                            float swap = top;
                            top = bottom;
                            bottom = swap;
                        }
                        // Convert.ToInt32 rounds each float to the nearest integer, with halves
                        // going to the even integer, rather than truncating.
                        m_CursorRect = new System.Drawing.Rectangle(System.Convert.ToInt32(left), System.Convert.ToInt32(top), System.Convert.ToInt32(right - left), System.Convert.ToInt32(bottom - top));
                        // histObject must stay index-aligned with tx; when the count changes every flag is
                        // reset to false rather than kept.
                        if (histObject == null || histObject.Length != tx.Count)
                        {
                            System.Array.Resize(ref histObject, tx.Count);
                            System.Array.Clear(histObject, 0, tx.Count);
                        }
                        // Box-select pass. wn ends as the highest 1-based object number found in
                        // aby, or 0. For example, with aby {3, 5} and four objects, wn becomes 3,
                        // because 5 has no object.
                        if (abx)
                        {
                            wn = 0;
                            for (int objectIndex = 0; objectIndex < tx.Count; objectIndex++)
                            {
                                for (int markIndex = 0; markIndex < aby.Length; markIndex++)
                                {
                                    if (aby[markIndex] == objectIndex + 1)
                                    {
                                        wn = objectIndex + 1;
                                    }
                                }
                                // Flags are only set in this loop, never cleared, so objects
                                // already marked in histObject stay marked.
                                if (HitTestObject(graphics, objectIndex, 0f, 0f, tx[objectIndex].Kind, fastDraw))
                                {
                                    histObject[objectIndex] = true;
                                }
                            }
                            // The selection is rebuilt from scratch; ut records whether at least
                            // one object ended up in ur.
                            ty.Clear();
                            ty.TrimExcess();
                            ur.Clear();
                            ur.TrimExcess();
                            ut = false;
                            for (int objectIndex = 0; objectIndex < tx.Count; objectIndex++)
                            {
                                // The first operand is subsumed by the second, so IsInsideSelectionBox runs only
                                // for its side effects on m_CursorBounds and selectedObject; any object marked in histObject is
                                // kept selected whether or not it lies inside m_CursorRect.
                                if ((histObject[objectIndex] && IsInsideSelectionBox(objectIndex)) || histObject[objectIndex])
                                {
                                    // AddFrameHandles must run after IsInsideSelectionBox has
                                    // filled m_CursorBounds for this object, and it appends that
                                    // object's two points to ty.
                                    AddFrameHandles(graphics);
                                    ur.Add(objectIndex);
                                    ut = true;
                                }
                            }
                            // ty receives two points per selected object from AddFrameHandles, so an empty ty
                            // means nothing was selected and the box is reset to zero.
                            if (ty.Count == 0)
                            {
                                ub = uc = ud = ue = 0;
                                m_CursorRect = new System.Drawing.Rectangle(0, 0, 0, 0);
                            }
                        }
                        else
                        {
                            // Click-select pass, taken when tp.mr is set and either
                            // multiSelectFlag is clear or abo is set.
                            if (tp.mr && (!multiSelectFlag || abo))
                            {
                                ade = false;
                                // The hit point is the mouse position offset by one in each axis
                                // and passed through ts.bw and ts.bx.
                                float pointX = ts.bw(moused_on_control.X + 1);
                                float pointY = ts.bx(moused_on_control.Y + 1);
                                int hitIndex;
                                // The search runs from the last object down, so the highest-index
                                // object under the point wins and only its flag is toggled. For
                                // example, if objects 2 and 5 both hit, only 5 flips. If nothing
                                // hits, no flag changes.
                                for (hitIndex = tx.Count - 1; hitIndex >= 0; hitIndex--)
                                {
                                    if (HitTestObject(graphics, hitIndex, pointX, pointY, tx[hitIndex].Kind, fastDraw))
                                    {
                                        if (histObject[hitIndex])
                                        {
                                            histObject[hitIndex] = false;
                                            break;
                                        }
                                        histObject[hitIndex] = true;
                                        break;
                                    }
                                }
                                // The selection is rebuilt from the updated flags, in the same way
                                // as in the box-select pass.
                                ty.Clear();
                                ty.TrimExcess();
                                ur.Clear();
                                ur.TrimExcess();
                                ut = false;
                                for (int objectIndex = 0; objectIndex < tx.Count; objectIndex++)
                                {
                                    // As in the box-select pass, every object marked in histObject is
                                    // kept, and IsInsideSelectionBox is still called for each one before AddFrameHandles reads
                                    // m_CursorBounds.
                                    if ((histObject[objectIndex] && IsInsideSelectionBox(objectIndex)) || histObject[objectIndex])
                                    {
                                        AddFrameHandles(graphics);
                                        ur.Add(objectIndex);
                                        ut = true;
                                    }
                                }
                                if (ty.Count == 0)
                                {
                                    ub = uc = ud = ue = 0;
                                    m_CursorRect = new System.Drawing.Rectangle(0, 0, 0, 0);
                                }
                                // OnSelectionChanged is raised only when something is selected, ux
                                // is 0 and uz is set. Clearing uz makes it fire once until uz is
                                // set again.
                                if (ur.Count > 0 && ux == 0 && uz)
                                {
                                    System.EventArgs args = new System.EventArgs();
                                    tp.OnSelectionChanged(args);
                                    uz = false;
                                }
                            }
                            else
                            {
                                // ade is kept only when tp.mb is set, or when ade is already true
                                // and ux is 1 or 999; in every other case it ends false.
                                if (!tp.mb && (!ade || ux != 1 && ux != 999))
                                {
                                    ade = false;
                                }
                                ty.Clear();
                                ty.TrimExcess();
                                // With an existing selection (ut), the current ur is revalidated
                                // rather than rebuilt.
                                if (ut)
                                {
                                    // Only the first entry is checked: if it points past the end
                                    // of tx, the whole selection and the box are dropped.
                                    if (ur[0] > tx.Count - 1)
                                    {
                                        ur.Clear();
                                        ur.TrimExcess();
                                        m_CursorRect = System.Drawing.Rectangle.Empty; ut = false;
                                    }
                                    else
                                    {
                                        // After RemoveAt, selIndex is stepped back so the entry
                                        // that moved into this slot is checked next. For example,
                                        // removing 4 from {2, 4, 7} leaves 7 at position 1, which
                                        // is tested on the next turn.
                                        for (int selIndex = 0; selIndex < ur.Count; selIndex++)
                                        {
                                            // uu and the 999 state keep an object selected even
                                            // when IsInsideSelectionBox finds it outside m_CursorRect.
                                            if (IsInsideSelectionBox(ur[selIndex]) || uu || ux == 999)
                                            {
                                                AddFrameHandles(graphics);
                                                histObject[ur[selIndex]] = true;
                                            }
                                            else
                                            {
                                                histObject[ur[selIndex]] = false;
                                                ur.RemoveAt(selIndex);
                                                selIndex--;
                                            }
                                        }
                                        // uu holds only for this one revalidation.
                                        uu = false;
                                        if (ur.Count == 0)
                                        {
                                            ut = false;
                                        }
                                    }
                                }
                                else
                                {
                                    // With no prior selection, every object inside the box is
                                    // selected. When selectOnClick is set, histObject is left
                                    // unchanged here, so click flags survive box drags.
                                    ur.Clear();
                                    for (int objectIndex = 0; objectIndex < tx.Count; objectIndex++)
                                    {
                                        if (IsInsideSelectionBox(objectIndex))
                                        {
                                            AddFrameHandles(graphics);
                                            ur.Add(objectIndex);
                                            if (!selectOnClick)
                                            {
                                                histObject[objectIndex] = true;
                                            }
                                        }
                                        else
                                        {
                                            if (!selectOnClick)
                                            {
                                                histObject[objectIndex] = false;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // The frame is drawn when tp.mr is clear, or when tp.mr is set and at
                        // least one object is selected.
                        if (!tp.mr || tp.mr && ur.Count > 0)
                        {
                            if (ty.Count > 0)
                            {
                                // ty is passed to GetBounds only when some object added points to
                                // it.
                                GetBounds(ty);
                            }
                            // Unless ua is set, a non-empty selection snaps the box to ug..uj
                            // padded by 10 on each side. For example, ug 100, uh 150, ui 40 and uj
                            // 90 give ub 90, uc 160, ud 30, ue 100 and m_CursorRect (90, 30, 70,
                            // 70).
                            if (!ua && ur.Count != 0)
                            {
                                left = ub = ug - 10;
                                right = uc = uh + 10;
                                top = ud = ui - 10;
                                bottom = ue = uj + 10;
                                m_CursorRect = new System.Drawing.Rectangle(System.Convert.ToInt32(left), System.Convert.ToInt32(top), System.Convert.ToInt32(right - left), System.Convert.ToInt32(bottom - top));
                            }
                            // Only the drawn edges go through ts.bw and ts.bx. m_CursorRect and
                            // ub..ue keep the values from before this step.
                            left = ts.bw(left);
                            right = ts.bw(right);
                            top = ts.bx(top);
                            bottom = ts.bx(bottom);
                            // Nothing is drawn when tp.ms is set or no graphics object was
                            // supplied, but the box values above are still updated.
                            if (!tp.ms && graphics != null)
                            {
                                graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.Default;
                                System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Color.Black, 1f);
                                pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
                                // The black solid pass and the white 5-on, 5-off dashed pass trace
                                // the same rectangle, so the outline alternates black and white.
                                // The -1 on width and height keeps the stroke inside right and
                                // bottom.
                                graphics.DrawRectangle(pen, left, top, right - left - 1, bottom - top - 1);
                                pen.Dispose();
                                pen = new System.Drawing.Pen(System.Drawing.Color.White, 1f);
                                pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;
                                pen.DashPattern = new float[] { 5F, 5F };
                                graphics.DrawRectangle(pen, left, top, right - left - 1, bottom - top - 1);
                                pen.Dispose();
                                if (ur.Count > 0)
                                {
                                    // handleSize is half the handle's side. With tp.mp each handle
                                    // is 8 units square, otherwise 10, centred on its corner or
                                    // midpoint; for example left 90 with size 4 gives a handle
                                    // starting at 86.
                                    int handleSize = 4;
                                    if (!tp.mp)
                                    {
                                        handleSize = 5;
                                    }
                                    System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(System.Drawing.Color.White);
                                    pen = new System.Drawing.Pen(System.Drawing.Color.Black, 1f);
                                    pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
                                    // The eight handles are drawn in order: top-left, mid-left,
                                    // bottom-left, mid-bottom, bottom-right, mid-right, top-right,
                                    // mid-top.
                                    System.Drawing.Rectangle handle = new System.Drawing.Rectangle((int)(left - handleSize), (int)(top - handleSize), handleSize * 2, handleSize * 2);
                                    graphics.FillRectangle(brush, handle);
                                    graphics.DrawRectangle(pen, handle);
                                    handle = new System.Drawing.Rectangle((int)(left - handleSize), (int)(top + (bottom - top) / 2f - handleSize), handleSize * 2, handleSize * 2);
                                    graphics.FillRectangle(brush, handle);
                                    graphics.DrawRectangle(pen, handle);
                                    handle = new System.Drawing.Rectangle((int)(left - handleSize), (int)(bottom - handleSize), handleSize * 2, handleSize * 2);
                                    graphics.FillRectangle(brush, handle);
                                    graphics.DrawRectangle(pen, handle);
                                    handle = new System.Drawing.Rectangle((int)(left + (right - left) / 2f - handleSize), (int)(bottom - handleSize), handleSize * 2, handleSize * 2);
                                    graphics.FillRectangle(brush, handle);
                                    graphics.DrawRectangle(pen, handle);
                                    handle = new System.Drawing.Rectangle((int)(right - handleSize), (int)(bottom - handleSize), handleSize * 2, handleSize * 2);
                                    graphics.FillRectangle(brush, handle);
                                    graphics.DrawRectangle(pen, handle);
                                    handle = new System.Drawing.Rectangle((int)(right - handleSize), (int)(top + (bottom - top) / 2f - handleSize), handleSize * 2, handleSize * 2);
                                    graphics.FillRectangle(brush, handle);
                                    graphics.DrawRectangle(pen, handle);
                                    handle = new System.Drawing.Rectangle((int)(right - handleSize), (int)(top - handleSize), handleSize * 2, handleSize * 2);
                                    graphics.FillRectangle(brush, handle);
                                    graphics.DrawRectangle(pen, handle);
                                    handle = new System.Drawing.Rectangle((int)(left + (right - left) / 2f - handleSize), (int)(top - handleSize), handleSize * 2, handleSize * 2);
                                    graphics.FillRectangle(brush, handle);
                                    graphics.DrawRectangle(pen, handle);
                                    brush.Dispose();
                                }
                            }
                        }
                        // With nothing selected, m_CursorBounds is cleared so later cursor tests
                        // see an empty box.
                        if (ur.Count == 0)
                        {
                            m_CursorBounds = System.Drawing.RectangleF.Empty;
                        }
                        // When multiSelectFlag is clear, the text of the first item in wf is
                        // chosen by tp.la.
                        if (!multiSelectFlag)
                        {
                            if (tp.la)
                            {
                                wf.Items[0].Text = aa.ag.bjk();
                            }
                            else
                            {
                                wf.Items[0].Text = aa.ag.bjl();
                            }
                        }
                    }
                }
            }
            // acg is refilled with the FontSize of every object in tx, not only the selected ones,
            // so its positions line up with tx. This happens on every path when ur is non-empty,
            // uy is clear and ux is not 234.
            if (ur.Count != 0 && !uy && ux != 234)
            {
                if (acg != null)
                {
                    acg.Clear();
                    acg.TrimExcess();
                }
                for (int objectIndex = 0; objectIndex < tx.Count; objectIndex++)
                {
                    acg.Add(tx[objectIndex].FontSize);
                }
            }
            // The group states last for a single draw. They become 999, which re-enters the first
            // path only while uy is set.
            if (ux == 59 || ux == 111 || ux == 234)
            {
                ux = 999;
                ach = false;
            }
        }

        /// <summary>
        /// Tests whether object index lies fully within the selection box m_CursorRect, after ComputeSelectionFrame or GetDrawRectangle fill
        /// m_CursorBounds with its bounds. selectedObject is set to the object only while bounds are computed and is reset
        /// to a None object on return.
        /// </summary>
        private bool IsInsideSelectionBox(int index)
        {
            int left = 0;
            int right = 0;
            int top = 0;
            int bottom = 0;

            selectedObject = tx[index];
            // Line-like kinds call GetObjectBounds before their frame is computed.
            if (IsLineKind(tx[index].Kind))
            {
                GetObjectBounds(index);
            }
            // Lines are measured with their pen width and DoubleLine; every other kind also passes
            // Angle and Kind. Both calls read DrawPoints[0] and [1], so each object needs at least
            // two points.
            if (tx[index].Kind == KindOfEdit.Line)
            {
                GetDrawRectangle(tx[index].DrawPoints[0].X, tx[index].DrawPoints[1].X, tx[index].DrawPoints[0].Y, tx[index].DrawPoints[1].Y, tx[index].PenWidth, tx[index].DoubleLine);
            }
            else
            {
                ComputeSelectionFrame(tx[index].DrawPoints[0].X, tx[index].DrawPoints[1].X, tx[index].DrawPoints[0].Y, tx[index].DrawPoints[1].Y, tx[index].PenWidth, tx[index].Angle, tx[index].Kind, false);
            }
            selectedObject = new EDIT_OBJECT();
            selectedObject.Kind = KindOfEdit.None;
            // The bounds are rounded to integers before the comparison with the integer box.
            left = System.Convert.ToInt32(m_CursorBounds.Left);
            right = System.Convert.ToInt32(m_CursorBounds.Right);
            int width = right - left;
            // The bounds are shifted, not clipped, to fit inside tp.currentImage while keeping their width;
            // e.g. left -5 and right 45 in a 100-wide area become 0 and 50.
            if (left < 0)
            {
                left = 0;
                right = width;
            }
            if (right > tp.currentImage.Width)
            {
                right = tp.currentImage.Width;
                left = right - width;
            }
            top = System.Convert.ToInt32(m_CursorBounds.Top);
            bottom = System.Convert.ToInt32(m_CursorBounds.Bottom);
            int height = bottom - top;
            if (top < 0)
            {
                top = 0;
                bottom = height;
            }
            // The same shift applies vertically: top 80 and bottom 130 in a 100-tall area become
            // 50 and 100.
            if (bottom > tp.currentImage.Height)
            {
                bottom = tp.currentImage.Height;
                top = bottom - height;
            }
            // When multiSelectFlag is set every object counts as inside.
            if (multiSelectFlag || (left >= m_CursorRect.Left && right <= m_CursorRect.Right && top >= m_CursorRect.Top && bottom <= m_CursorRect.Bottom))
            {
                return true;
            }
            selectedObject = new EDIT_OBJECT();
            selectedObject.Kind = KindOfEdit.None;
            return false;
        }

        /// <summary>
        /// Adds the current m_CursorBounds to ty as two image-space points (top-left and bottom-right) and,
        /// unless act is set, draws eight 6-unit handles around it.
        /// </summary>
        private void AddFrameHandles(Graphics graphics)
        {
            // With no graphics object nothing is appended to ty either. DrawSelectionState then
            // sees an empty ty and resets the box to zero.
            if (graphics == null)
            {
                return;
            }
            // In the group states, ug..uj only grow to include this object's bounds. For example,
            // ug 50 with minX 30 becomes 30, while minX 70 leaves it at 50.
            if (ux == 59 || ux == 111 || ux == 234)
            {
                System.Drawing.Point[] corners = new System.Drawing.Point[2];
                corners[0].X = System.Convert.ToInt32(m_CursorBounds.Left);
                corners[0].Y = System.Convert.ToInt32(m_CursorBounds.Top);
                corners[1].X = System.Convert.ToInt32(m_CursorBounds.Right);
                corners[1].Y = System.Convert.ToInt32(m_CursorBounds.Bottom);
                int minX = 0;
                int minY = 0;
                int maxX = 0;
                int maxY = 0;
                GetBounds(corners, ref minX, ref maxX, ref minY, ref maxY);
                if (minX < ug)
                {
                    ug = minX;
                }
                if (maxX > uh)
                {
                    uh = maxX;
                }
                if (minY < ui)
                {
                    ui = minY;
                }
                if (maxY > uj)
                {
                    uj = maxY;
                }
            }
            float left = 0f;
            float top = 0f;
            float right = 0f;
            float bottom = 0f;
            // The edges go through ts.bw and ts.bx for drawing. The points stored in ty pass those
            // values back through ts.bu and ts.bv.
            left = ts.bw(m_CursorBounds.Left);
            top = ts.bx(m_CursorBounds.Top);
            right = ts.bw(m_CursorBounds.Right);
            bottom = ts.bx(m_CursorBounds.Bottom);
            ty.Add(new Point(System.Convert.ToInt32(ts.bu(left)), System.Convert.ToInt32(ts.bv(top))));
            ty.Add(new Point(System.Convert.ToInt32(ts.bu(right)), System.Convert.ToInt32(ts.bv(bottom))));
            // With act set the points are still recorded, but no handles are drawn.
            if (act)
            {
                return;
            }
            System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(System.Drawing.Color.White);
            System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Color.Black, 1f);
            pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            // Object handles are a fixed 6 units square, centred by the 3-unit offset. They are
            // drawn in the same order as the frame handles.
            System.Drawing.Rectangle handle = new System.Drawing.Rectangle((int)(left - 3f), (int)(top - 3f), 6, 6);
            graphics.FillRectangle(brush, handle);
            graphics.DrawRectangle(pen, handle);
            handle = new System.Drawing.Rectangle((int)(left - 3f), (int)(top + (bottom - top) / 2f - 3f), 6, 6);
            graphics.FillRectangle(brush, handle);
            graphics.DrawRectangle(pen, handle);
            handle = new System.Drawing.Rectangle((int)(left - 3f), (int)(bottom - 3f), 6, 6);
            graphics.FillRectangle(brush, handle);
            graphics.DrawRectangle(pen, handle);
            handle = new System.Drawing.Rectangle((int)(left + (right - left) / 2f - 3f), (int)(bottom - 3f), 6, 6);
            graphics.FillRectangle(brush, handle);
            graphics.DrawRectangle(pen, handle);
            handle = new System.Drawing.Rectangle((int)(right - 3f), (int)(bottom - 3f), 6, 6);
            graphics.FillRectangle(brush, handle);
            graphics.DrawRectangle(pen, handle);
            handle = new System.Drawing.Rectangle((int)(right - 3f), (int)(top + (bottom - top) / 2f - 3f), 6, 6);
            graphics.FillRectangle(brush, handle);
            graphics.DrawRectangle(pen, handle);
            handle = new System.Drawing.Rectangle((int)(right - 3f), (int)(top - 3f), 6, 6);
            graphics.FillRectangle(brush, handle);
            graphics.DrawRectangle(pen, handle);
            handle = new System.Drawing.Rectangle((int)(left + (right - left) / 2f - 3f), (int)(top - 3f), 6, 6);
            graphics.FillRectangle(brush, handle);
            graphics.DrawRectangle(pen, handle);
            pen.Dispose(); brush.Dispose();
        }

        /// <summary>
        /// Draws the group frame around ug..uj with a 10-unit margin and stores it in ub..ue and m_CursorRect
        /// so later hit tests use the same box.
        /// </summary>
        private void DrawGroupFrame(Graphics graphics)
        {
            // In state 234 the extent is taken from the points collected in ty before ug..uj are
            // read.
            if (ux == 234)
            {
                GetBounds(ty);
            }

            // Pads ug..uj by 10 on each side and writes the result back to ub..ue and
            // m_CursorRect. The hit tests in UpdateCursorAction then use the same box that is
            // drawn.
            float left = ub = ug - 10;
            float right = uc = uh + 10;
            float top = ud = ui - 10;
            float bottom = ue = uj + 10;
            m_CursorRect = new System.Drawing.Rectangle(System.Convert.ToInt32(left), System.Convert.ToInt32(top), System.Convert.ToInt32(right - left), System.Convert.ToInt32(bottom - top));

            // Only the local copies go through ts.bw and ts.bx; the stored box keeps the values
            // from before.
            left = ts.bw(left);
            right = ts.bw(right);
            top = ts.bx(top);
            bottom = ts.bx(bottom);
            graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.Default;
            System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Color.Black, 1);
            pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            graphics.DrawRectangle(pen, left, top, right - left - 1, bottom - top - 1);
            pen.Dispose();
            pen = new System.Drawing.Pen(System.Drawing.Color.White, 1);
            pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;
            pen.DashPattern = new float[] { 5, 5 };
            graphics.DrawRectangle(pen, left, top, right - left - 1, bottom - top - 1);
            pen.Dispose();
            // The handle size and order match the frame drawn in DrawSelectionState: 8 units
            // square with tp.mp, 10 otherwise.
            int handleSize;
            handleSize = 4;
            if (!tp.mp)
            {
                handleSize = 5;
            }
            System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(System.Drawing.Color.White);
            pen = new System.Drawing.Pen(System.Drawing.Color.Black, 1); pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            {
                System.Drawing.Rectangle handle = new System.Drawing.Rectangle((int)(left - handleSize), (int)(top - handleSize), handleSize * 2, handleSize * 2);
                graphics.FillRectangle(brush, handle);
                graphics.DrawRectangle(pen, handle);
                handle = new System.Drawing.Rectangle((int)(left - handleSize), (int)(top + (bottom - top) / 2f - handleSize), handleSize * 2, handleSize * 2);
                graphics.FillRectangle(brush, handle);
                graphics.DrawRectangle(pen, handle);
                handle = new System.Drawing.Rectangle((int)(left - handleSize), (int)(bottom - handleSize), handleSize * 2, handleSize * 2);
                graphics.FillRectangle(brush, handle);
                graphics.DrawRectangle(pen, handle);
                handle = new System.Drawing.Rectangle((int)(left + (right - left) / 2f - handleSize), (int)(bottom - handleSize), handleSize * 2, handleSize * 2);
                graphics.FillRectangle(brush, handle);
                graphics.DrawRectangle(pen, handle);
                handle = new System.Drawing.Rectangle((int)(right - handleSize), (int)(bottom - handleSize), handleSize * 2, handleSize * 2);
                graphics.FillRectangle(brush, handle);
                graphics.DrawRectangle(pen, handle);
                handle = new System.Drawing.Rectangle((int)(right - handleSize), (int)(top + (bottom - top) / 2f - handleSize), handleSize * 2, handleSize * 2);
                graphics.FillRectangle(brush, handle);
                graphics.DrawRectangle(pen, handle);
                handle = new System.Drawing.Rectangle((int)(right - handleSize), (int)(top - handleSize), handleSize * 2, handleSize * 2);
                graphics.FillRectangle(brush, handle);
                graphics.DrawRectangle(pen, handle);
                handle = new System.Drawing.Rectangle((int)(left + (right - left) / 2f - handleSize), (int)(top - handleSize), handleSize * 2, handleSize * 2);
                graphics.FillRectangle(brush, handle);
                graphics.DrawRectangle(pen, handle);
                pen.Dispose(); brush.Dispose();
            }
        }

        /// <summary>
        /// Mouse-down handler: picks the action under the point, then pins the dragged edge for
        /// side resizes (21/22 fix wd, 31/32 fix we) against the area tp.currentImage.
        /// </summary>
        internal void EditMouseDown(int x, int y)
        {
            // With the Highlight tool and hideSelectionBorder set, a press does nothing; ux and
            // the cursor stay as they were.
            if (wq == KindOfEdit.Highlight && hideSelectionBorder)
            {
                return;
            }
            // tp.mk is cleared on press and set again by EditMouseMove.
            tp.mk = false;
            wn = 0;
            // Passing true makes UpdateCursorAction overwrite ux even while it is 99, so each
            // press starts from a fresh state.
            if (afq && wq == KindOfEdit.Highlight)
            {
                SelectObjectAt(x, y, false);
            }
            else
            {
                UpdateCursorAction(x, y, true);
            }
            // Runs after ux has been chosen, so the pinned edge matches the zone the press landed
            // in.
            if (ux == 21)
            {
                wd = 0;
            }else if (ux == 22)
            {
                wd = tp.currentImage.Width;
            }
            if (ux == 31)
            {
                we = 0;
            }else if (ux == 32)
            {
                we = tp.currentImage.Height;
            }
            // Moves (1), resizes and rotations (21..54) and state 99 raise tp.OnAnnotationChanged before the drag
            // starts.
            if (ux == 1 || (ux > 20 && ux < 55) || ux == 99)
            {
                EventArgs args = new EventArgs();
                tp.OnAnnotationChanged(args);
            }
            // For line-like kinds, ub..ue are saved in backScreenRect before GetObjectBounds runs;
            // xp - 1 is used as the object index here and in wk.
            if (IsLineKind(selectedObject.Kind))
            {
                backScreenRect = new System.Drawing.Rectangle(ub, ud, uc - ub, ue - ud);
                GetObjectBounds(xp - 1);
            }
            // tp.mouseDownPoint, passed through ts.bu and ts.bv, is stored as the origin for the
            // move.
            Point location = tp.mouseDownPoint;
            moveOnMouseDownX = ts.bu(location.X);
            moveOnMouseDownY = ts.bv(location.Y);
            // wm is set when an image is resized in states 20 to 49 with xe set and its box ratio
            // differs from the stored AspectRatio at one decimal. For example, a 200 by 100 box
            // gives 20 against 15 for a ratio of 1.5, so wm becomes true.
            if (wq == KindOfEdit.Highlight && selectedObject.Kind == KindOfEdit.Image &&
                ux >= 20 && ux < 50 && 
                xe && System.Convert.ToInt32((uc - ub) * 1.0 / (ue - ud) * 10) != System.Convert.ToInt32(wk[xp - 1].AspectRatio * 10))
            {
                wm = true;
            }
        }

        internal void EditMouseMove(int x, int y)
        {
            // While aft is set, moves are ignored entirely, tp.mk included.
            if (aft)
            {
                return;
            }
            tp.mk = true;
            // Same gate as the press, but with mouseDown false, so a ux of 99 is kept during
            // moves.
            if (!(wq == KindOfEdit.Highlight && hideSelectionBorder))
            {
                if (afq && wq == KindOfEdit.Highlight)
                {
                    SelectObjectAt(x, y, false);
                }
                else
                {
                    UpdateCursorAction(x, y, false);
                }
            }
        }

        private void UpdateCursorAction(int x, int y, bool mouseDown)
        {
            // Only the Highlight, MultiSelect, Text and Stamp tools change the cursor; every other
            // tool leaves ux and the cursor unchanged.
            if (wq != KindOfEdit.Highlight && wq != KindOfEdit.MultiSelect && wq != KindOfEdit.Text && wq != KindOfEdit.Stamp)
            {
                return;
            }
            // The box depends on the tool: m_CursorBounds for a single shape, ub..ue for text and stamps, and
            // m_CursorRect for a multi-selection.
            System.Drawing.Rectangle bounds = tp.Panel_rect; int imageX = 0; int imageY = 0; int left = System.Convert.ToInt32(m_CursorBounds.Left); int right = System.Convert.ToInt32(m_CursorBounds.Right); int top = System.Convert.ToInt32(m_CursorBounds.Top); int bottom = System.Convert.ToInt32(m_CursorBounds.Bottom);
            if (wq == KindOfEdit.Text || wq == KindOfEdit.Stamp)
            {
                left = System.Convert.ToInt32(ub); right = System.Convert.ToInt32(uc); top = System.Convert.ToInt32(ud); bottom = System.Convert.ToInt32(ue);
            }
            else if (wq == KindOfEdit.MultiSelect)
            {
                left = System.Convert.ToInt32(m_CursorRect.Left); right = System.Convert.ToInt32(m_CursorRect.Right); top = System.Convert.ToInt32(m_CursorRect.Top); bottom = System.Convert.ToInt32(m_CursorRect.Bottom);
            }
            int centerX, centerY, outerFactor;
            double toleranceX, toleranceY;
            centerX = System.Convert.ToInt32(left + (right - left) / 2.0);
            centerY = System.Convert.ToInt32(top + (bottom - top) / 2.0);
            // Points more than 6 units outside the view bounds tp.Panel_rect get the default cursor and
            // leave ux unchanged.
            if (x < bounds.Left - 6 || y < bounds.Top - 6 || x > bounds.Right + 6 || y > bounds.Bottom + 6)
            {
                tp.Cursor = tp.defaultCursor;
                return;
            }
            // A box with zero width or height ends here without changing ux or the cursor.
            if (left == right || top == bottom)
            {
                return;
            }
            // The pointer position goes through ts.bu and ts.bv with offsets of 1 and 2 before it
            // is compared with the box.
            imageX = ts.bu(x + 1);
            imageY = ts.bv(y + 2);
            toleranceX = 0; toleranceY = 0;
            // The hit tolerance is 3 units divided by the zoom ratio, or 4 while ade is set. For
            // example, zoom 2 gives 1.5.
            if (tp.fZoomRatioX > 0 && tp.fZoomRatioY > 0)
            {
                toleranceX = 3.0 / tp.fZoomRatioX;
                if (ade)
                {
                    toleranceX = 4.0 / tp.fZoomRatioX;
                }
                toleranceY = 3.0 / tp.fZoomRatioY;
                if (ade)
                {
                    toleranceY = 4.0 / tp.fZoomRatioY;
                }
            }
            // Floor of 0.6: zoom 10 would give 0.3, which is raised to 0.6.
            if (toleranceX < 0.6)
            {
                toleranceX = 0.6;
            }
            if (toleranceY < 0.6)
            {
                toleranceY = 0.6;
            }
            // Without tp.mp the tolerance is a flat 10, enlarged only when zoomed out. For
            // example, zoom 0.5 gives 20, while zoom 2 keeps 10.
            if (!tp.mp)
            {
                toleranceX = 10;
                if (tp.fZoomRatioX < 1)
                {
                    toleranceX = toleranceX / tp.fZoomRatioX;
                }
                toleranceY = 10;
                if (tp.fZoomRatioY < 1)
                {
                    toleranceY = toleranceY / tp.fZoomRatioY;
                }
            }
            // Point editing takes priority over the box zones: the first draw point within
            // tolerance sets state 49 and stores its index in vc. This ignores the 99 rule.
            if (wq == KindOfEdit.Highlight && IsMultiPointKind(selectedObject.Kind) && editByPoint)
            {
                for (int pointIndex = 0; pointIndex < selectedObject.DrawPoints.Length; pointIndex++)
                {
                    if (imageX >= selectedObject.DrawPoints[pointIndex].X - toleranceX && imageX <= selectedObject.DrawPoints[pointIndex].X + toleranceX && imageY >= selectedObject.DrawPoints[pointIndex].Y - toleranceY && imageY <= selectedObject.DrawPoints[pointIndex].Y + toleranceY)
                    {
                        if (mouseDown)
                        {
                            tp.Cursor = vv;
                        }
                        else
                        {
                            tp.Cursor = vu;
                        }
                        ux = 49;
                        vc = pointIndex;
                        return;
                    }
                }
            }
            // The four outer corner zones lie diagonally outside the box, 0.5 to 5 tolerances past
            // both edges. With tolerance 2 and left 100, x must be between 90 and 99. Text and
            // stamps have no such zones.
            outerFactor = 5;
            if (wq != KindOfEdit.Text && wq != KindOfEdit.Stamp && imageX >= left - toleranceX * outerFactor && imageX <= left - toleranceX * 0.5f && imageY >= top - toleranceY * outerFactor && imageY <= top - toleranceY * 0.5f)
            {
                if (tp.mp)
                {
                    tp.Cursor = vm;
                }
                else
                {
                    tp.Cursor = vq;
                }
                // The same rule holds in every branch below: a press always sets ux, but a move
                // does not replace ux while it is 99.
                if (mouseDown || ux != 99)
                {
                    ux = 51;
                }
            }
            else if (wq != KindOfEdit.Text && wq != KindOfEdit.Stamp && imageX >= left - toleranceX * outerFactor && imageX <= left - toleranceX * 0.5f && imageY >= bottom + toleranceY * 0.5f && imageY <= bottom + toleranceY * outerFactor)
            {
                if (tp.mp)
                {
                    tp.Cursor = vn;
                }
                else
                {
                    tp.Cursor = vr;
                }
                if (mouseDown || ux != 99)
                {
                    ux = 52;
                }
            }
            else if (wq != KindOfEdit.Text && wq != KindOfEdit.Stamp && imageX >= right + toleranceX * 0.5f && imageX <= right + toleranceX * outerFactor && imageY >= top - toleranceY * outerFactor && imageY <= top - toleranceY * 0.5f)
            {
                if (tp.mp)
                {
                    tp.Cursor = vo;
                }
                else
                {
                    tp.Cursor = vs;
                }
                if (mouseDown || ux != 99)
                {
                    ux = 53;
                }
            }
            else if (wq != KindOfEdit.Text && wq != KindOfEdit.Stamp && imageX >= right + toleranceX * 0.5f && imageX <= right + toleranceX * outerFactor && imageY >= bottom + toleranceY * 0.5f && imageY <= bottom + toleranceY * outerFactor)
            {
                if (tp.mp)
                {
                    tp.Cursor = vp;
                }
                else
                {
                    tp.Cursor = vt;
                }
                if (mouseDown || ux != 99)
                {
                    ux = 54;
                }
            }
            else if (imageX >= left - toleranceX && imageX <= left + toleranceX && imageY >= top - toleranceY && imageY <= top + toleranceY)
            {
                tp.Cursor = Cursors.SizeNWSE;
                if (mouseDown || ux != 99)
                {
                    ux = 41;
                }
            }
            else if (imageX >= left - toleranceX && imageX <= left + toleranceX && imageY >= bottom - toleranceY && imageY <= bottom + toleranceY)
            {
                tp.Cursor = Cursors.SizeNESW;
                if (mouseDown || ux != 99)
                {
                    ux = 42;
                }
            }
            else if (
                     (imageX >= left - toleranceX && imageX <= left + toleranceX
                     && ((((wq == KindOfEdit.Text || wq == KindOfEdit.Stamp) && imageY >= top + toleranceY && imageY <= bottom - toleranceY) || (imageY >= centerY - toleranceY && imageY <= centerY + toleranceY)))
                     )
                     )
            {
                tp.Cursor = Cursors.SizeWE;
                if (mouseDown || ux != 99)
                {
                    ux = 21;
                }
            }
            else if (imageX >= right - toleranceX && imageX <= right + toleranceX && imageY >= top - toleranceY && imageY <= top + toleranceY)
            {
                tp.Cursor = Cursors.SizeNESW;
                if (mouseDown || ux != 99)
                {
                    ux = 43;
                }
            }

            else if (imageX >= right - toleranceX && imageX <= right + toleranceX && imageY >= bottom - toleranceX && imageY <= bottom + toleranceX)
            {
                tp.Cursor = Cursors.SizeNWSE;
                if (mouseDown || ux != 99)
                {
                    ux = 44;
                }
            }

            else if (

                    (imageX >= right - toleranceX && imageX <= right + toleranceX
                    && ((((wq == KindOfEdit.Text || wq == KindOfEdit.Stamp) && (imageY >= top + toleranceY && imageY <= bottom - toleranceY)) || (imageY >= centerY - toleranceY && imageY <= centerY + toleranceY))))
                    )
            {
                tp.Cursor = Cursors.SizeWE;
                if (mouseDown || ux != 99)
                {
                    ux = 22;
                }
            }
            else if (
                        (imageY >= top - toleranceY && imageY <= top + toleranceY &&
                        (((wq == KindOfEdit.Text || wq == KindOfEdit.Stamp) && (imageX >= left + toleranceX && imageX <= right - toleranceX)) || (imageX >= centerX - toleranceX && imageX <= centerX + toleranceX)))
                    )
            {
                tp.Cursor = Cursors.SizeNS;
                if (mouseDown || ux != 99)
                {
                    ux = 31;
                }
            }

            else if (
                        (imageY >= bottom - toleranceY && imageY <= bottom + toleranceY &&
                        (((wq == KindOfEdit.Text || wq == KindOfEdit.Stamp) && (imageX >= left + toleranceX && imageX <= right - toleranceX)) || (imageX >= centerX - toleranceX && imageX <= centerX + toleranceX)))
                    )
            {
                tp.Cursor = Cursors.SizeNS;
                if (mouseDown || ux != 99)
                {
                    ux = 32;
                }
            }
            else if ((wq != KindOfEdit.Text && wq != KindOfEdit.Stamp && wq == KindOfEdit.MultiSelect && imageX >= left && imageX <= right && imageY >= top && imageY <= bottom) ||
                        (((selectedObject.Kind == KindOfEdit.Rectangle || selectedObject.Kind == KindOfEdit.RoundRectangle || IsLineKind(selectedObject.Kind) || selectedObject.Kind == KindOfEdit.Text || 
                        (selectedObject.Kind == KindOfEdit.Stamp && (selectedObject.BorderShape == Shape.Rectangle || selectedObject.BorderShape == Shape.RoundRectangle)) || selectedObject.Kind == KindOfEdit.Image) &&
                        IsInRectangle(xp - 1, x, y, selectedObject.Kind)) || ((selectedObject.Kind == KindOfEdit.Ellipse || 
                        (selectedObject.Kind == KindOfEdit.Stamp && selectedObject.BorderShape == Shape.Ellipse)) && HitTestRotatedEllipse(xp - 1, x, y)))
                    )
            {
                tp.Cursor = tp.moveCursor;
                if (mouseDown || ux != 99)
                {
                    ux = 1;
                }
            }
            else
            {
                tp.Cursor = tp.defaultCursor;
                if (mouseDown || ux != 99)
                {
                    ux = 0;
                }
            }
        }
        #endregion
    }
}
