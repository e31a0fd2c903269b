/*
 * Recomputes the integer frame edges ub, uc, ud and ue while the pointer at (x, y) drags one of
 * the resize handles chosen by ux. Each handle has up to three regimes. The first is a free drag
 * of an image turned near 90 or 270 degrees, which grows the frame about its centre from
 * backScreenRect. The second is a fixed-ratio drag that first puts the frame back on ratio. The
 * third is a plain drag that follows the pointer. Candidate edges are tested by IsXInImage and
 * IsYInImage and pulled back by ClampXToImage and ClampYToImage. ComputeSelectionFrame runs before
 * m_CursorBounds is read, and a rejected move leaves the fields at their last accepted values.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Resources;
using Gartavan.ImageKit;
namespace Gartavan.ImageKit.Win
{
    public partial class CEdit : IDisposable
    {
        /// <summary>
        /// Takes the current pointer position, returns nothing, and reports its result only by
        /// writing some or all of ub, uc, ud and ue. Drag distances are measured from
        /// tp.mouseDownPoint. The rotated branches rebuild the edges from backScreenRect, so apart
        /// from the margins their new edges do not depend on what the previous call wrote.
        /// </summary>
        private void DragFrameHandle(int x, int y)
        {
            // Scratch values for the candidate frame. They are doubles, so halved drag distances
            // and ratio products keep their fractions until Convert.ToInt32 rounds them on the
            // write to the integer fields.
            double width = 0.0D;
            double height = 0.0D;
            double left = 0.0D;
            double right = 0.0D;
            double top = 0.0D;
            double bottom = 0.0D;
            // origin is compared with (x, y) in raw pixels for the constrainDrag and start-of-drag
            // tests, and through ts.bu and ts.bv for the distances that move edges.
            Point origin = tp.mouseDownPoint;
            // ratio is read once per call from wk at index xp - 1. The resync code treats it as
            // width over height: height is width divided by ratio. It picks the minimum-size rule
            // and which axis drives the fixed-ratio corner drags.
            double ratio = wk[xp - 1].AspectRatio;
            bool isRotated = false;
            // Math.Abs after % folds negative angles onto the same windows as positive ones,
            // because C# keeps the sign of the dividend. Example: ve = -100 gives -100 % 360 =
            // -100, absolute 100, inside the first window, so isRotated is true. ve = 200 lies in
            // neither window and stays false. Kinds other than Image never count as rotated.
            if (selectedObject.Kind == KindOfEdit.Image && (Math.Abs(ve % 360.0F) > 45.0F && Math.Abs(ve % 360.0F) < 135.0F || Math.Abs(ve % 360.0F) > 225.0F && Math.Abs(ve % 360.0F) < 315.0F))
            {
                isRotated = true;
            }
            // delta is used only by the fixed-ratio corner cases, where it holds the larger of the
            // two drag components.
            double delta = 0.0D;
            double marginX = 0.0D;
            double marginY = 0.0D;
            // These margins are only measured when ve is not zero. Each one is taken from the side
            // of m_CursorBounds that lies nearer to the current ub/uc or ud/ue, depending on which of the pair
            // is greater. With ve at zero they stay 0, and the bound checks below then test
            // against zero margins.
            if (ve != 0.0F)
            {
                // Example: with ub = 100, uc = 300 and m_CursorBounds.Left = 80, ub is not greater
                // than uc, so marginX stays at 20.
                marginX = ub - m_CursorBounds.Left;
                if (ub > uc)
                {
                    marginX = m_CursorBounds.Right - ub;
                }
                // Same choice on the vertical axis: marginY is ud - m_CursorBounds.Top unless ud
                // exceeds ue, in which case it is measured from m_CursorBounds.Bottom.
                marginY = ud - m_CursorBounds.Top;
                if (ud > ue)
                {
                    marginY = m_CursorBounds.Bottom - ud;
                }
            }
            // In the plain branches, 21 writes ub, 22 writes uc, 31 writes ud and 32 writes ue.
            // Corner 41 writes ub and ud, 42 writes ub and ue, 43 writes uc and ud, and 44 writes
            // uc and ue. The rotated and fixed-ratio branches may rewrite other edges too. There
            // is no default, so any other ux value leaves the frame untouched.
            switch (ux)
            {
                // The three regimes of this case are tried in order and each ends in return, so
                // only one runs per call. In the two non-rotated regimes the new left is measured
                // against uc.
                case 21:
                    // Needs both a rotated image and no fixed ratio. A rotated image with a fixed
                    // ratio falls through to the ratio branch below, which does not swap axes.
                    if ((isRotated && !selectedObject.AspectRatio))
                    {
                        // Free drag of a rotated frame from this handle. The horizontal drag
                        // distance is split in half between top and bottom, so the frame grows
                        // symmetrically. Dragging 20 units left moves top up by 10 and bottom down
                        // by 10. ub then shifts left by the same 10 and uc follows it, keeping
                        // backScreenRect.Width.
                        top = backScreenRect.Top - (ts.bu(origin.X) - ts.bu(x)) / 2.0D;
                        bottom = backScreenRect.Bottom + (ts.bu(origin.X) - ts.bu(x)) / 2.0D;
                        // Keeps at least 5 units between the two moving edges. Once the drag would
                        // collapse them, the else branch pins them to a band 5 units tall centred
                        // on workPointF1.Y: 2.5 above it and 2.5 below.
                        if (top < bottom - 5.0D)
                        {
                            // At exact multiples of 90 degrees, one axis check via IsXInImage decides. At
                            // other angles both new vertical edges must pass IsYInImage against marginY.
                            // If this test fails, nothing is written and the frame keeps its last
                            // accepted edges.
                            if ((ve % 90.0F == 0.0F && IsXInImage(left, 0.0D, yr) || ve % 90.0F != 0.0F && IsYInImage(top, marginY, yr) && IsYInImage(bottom, marginY, yr)))
                            {
                                // Convert.ToInt32 rounds to the nearest integer, with halves going
                                // to the even one, so 97.5 is stored as 98 and 102.5 as 102.
                                ud = System.Convert.ToInt32(top);
                                ue = System.Convert.ToInt32(bottom);
                                ub = backScreenRect.Left - System.Convert.ToInt32((ts.bu(origin.X) - ts.bu(x)) / 2.0D);
                                uc = ub + backScreenRect.Width;
                                return;
                            }
                        }
                        else
                        {
                            // Only ud and ue are rewritten here. ub and uc keep their values, so
                            // the width does not follow a collapse.
                            ud = System.Convert.ToInt32(workPointF1.Y - 2.5D);
                            ue = System.Convert.ToInt32(workPointF1.Y + 2.5D);
                            return;
                        }
                        return;
                    }
                    if (selectedObject.AspectRatio)
                    {
                        // The ue > ud guard keeps the width-to-height division from running on a
                        // zero or negative height. When it fails, the resync is skipped and the
                        // margins from the top of the method stay in use.
                        if (ue > ud)
                        {
                            // The frame and the ratio are compared to one decimal place after
                            // rounding. Example: uc - ub = 160 and ue - ud = 90 give 17.8, rounded
                            // to 18, and a ratio of 16/9 also gives 18, so no resync happens. With
                            // ue - ud = 100 the frame gives 16 and is rebuilt.
                            if (System.Convert.ToInt32((uc - ub) * 1.0D / (ue - ud) * 10.0D) != System.Convert.ToInt32(ratio * 10.0D))
                            {
                                // The frame has drifted from the ratio, so the height is rebuilt
                                // from the current width and centred on workPointF1.Y. The call to ComputeSelectionFrame
                                // refreshes m_CursorBounds, and the margins are then re-read from it. This
                                // keeps later bound checks in step with the corrected frame.
                                height = (uc - ub) / ratio;
                                // Example: uc - ub = 200 and ratio = 2 give height 100. With
                                // workPointF1.Y = 300, top is 250 and bottom 350. ub and uc are
                                // not touched here.
                                top = workPointF1.Y - height / 2.0D;
                                bottom = workPointF1.Y + height / 2.0D;

                                ComputeSelectionFrame((double)ub, (double)uc, top, bottom, 1, ve, Gartavan.ImageKit.Win.KindOfEdit.Image, false);

                                // marginX becomes the gap from uc to the right side of the bounds.
                                // marginY becomes half the extra height of the bounds over the
                                // frame: a bounds height of 140 over a frame height of 100 gives
                                // 20.
                                marginX = m_CursorBounds.Right - uc;
                                marginY = (m_CursorBounds.Height - height) / 2.0D;
                            }
                        }
                        // When IsXInImage rejects the right side of m_CursorBounds, uc is pulled in by marginX
                        // through ClampXToImage. Height and the vertical centring are then rebuilt so the
                        // ratio still holds before the drag itself is applied.
                        if (!IsXInImage(System.Convert.ToInt32(m_CursorBounds.Right), 0.0D, yr))
                        {
                            // uc is written to the field here, before the drag is tested, so this
                            // pull-in stays even if the move below is rejected.
                            uc = ClampXToImage(uc, marginX);
                            height = (uc - ub) * 1.0D / ratio;
                            top = workPointF1.Y - height / 2.0D;
                            bottom = workPointF1.Y + height / 2.0D;

                            ComputeSelectionFrame((double)ub, (double)uc, top, bottom, 1, ve, Gartavan.ImageKit.Win.KindOfEdit.Image, false);


                            marginX = m_CursorBounds.Right - uc;
                            marginY = (m_CursorBounds.Height - height) / 2.0D;
                        }
                    }
                    // left is an absolute position taken from the pointer and offset by marginX,
                    // not the previous ub plus a step.
                    left = ts.bu(x) + marginX;
                    // With a fixed ratio above 1, the minimum width is scaled so the derived
                    // height is still at least 5. Example: ratio 2 gives a minimum width of 10,
                    // and (uc - left) / 2 is then 5. Ratios of 1 or less use the plain 5-unit
                    // minimum.
                    if ((selectedObject.AspectRatio && ratio > 1.0D))
                    {
                        if (left >= uc - 5.0D * ratio)
                        {
                            left = uc - 5.0D * ratio;
                        }
                    }
                    else
                    {
                        // Covers free drags and fixed ratios of 1 or less. A pointer dragged past
                        // uc pins left at uc - 5.
                        if (left >= uc - 5)
                        {
                            left = uc - 5;
                        }
                    }
                    if (selectedObject.AspectRatio)
                    {
                        // Under a fixed ratio, moving this edge changes the height too, and the
                        // height stays centred on workPointF1.Y. If the new top or bottom fails IsYInImage, that
                        // edge is clamped by ClampYToImage. The height is then rebuilt from the unchanged uc
                        // - ub, so ub is not moved in those branches. Only when both pass is the
                        // new left accepted.
                        height = (uc - left) / ratio;
                        top = workPointF1.Y - height / 2.0D;
                        bottom = top + height;
                        // Only the first failing edge is corrected. When top is clamped, bottom is
                        // rebuilt from it and not tested again, and the bottom test runs only if
                        // top passed.
                        if (!IsYInImage(top, marginY, yr))
                        {
                            top = ClampYToImage(top, marginY);
                            width = uc - ub;
                            height = width / ratio;
                            bottom = top + height;
                        }
                        else if (!IsYInImage(bottom, marginY, yr))
                        {
                            bottom = ClampYToImage(bottom, marginY);
                            width = uc - ub;
                            height = width / ratio;
                            top = bottom - height;
                        }
                        else
                        {
                            // The only path in this branch that moves ub. A clamped drag can shift
                            // the frame vertically, but it keeps ub, uc and the ratio-derived
                            // height.
                            ub = System.Convert.ToInt32(left);
                        }
                        // ud and ue are written on every path through this branch, the clamped
                        // ones included.
                        ud = System.Convert.ToInt32(top);
                        ue = System.Convert.ToInt32(bottom);
                        return;
                    }
                    // At angles that are multiples of 180 the plain IsXInImage check suffices. At any
                    // other angle, ComputeSelectionFrame is first called with the prospective frame so that m_CursorBounds
                    // reflects it, and then marginY is taken from m_CursorBounds.Bottom. Both vertical edges
                    // must pass before ub moves.
                    if (ve % 180.0F == 0.0F)
                    {
                        // IsXInImage gets a zero margin here. If left fails, control reaches the
                        // final return and ub keeps its value.
                        if (IsXInImage(left, 0.0D, yr))
                        {
                            ub = System.Convert.ToInt32(left);
                            return;
                        }
                    }
                    else
                    {
                        ComputeSelectionFrame(left, (double)uc, (double)ud, (double)ue, 1, ve, Gartavan.ImageKit.Win.KindOfEdit.Image, false);
                        // The refreshed bottom-side margin is applied to both ud and ue.
                        marginY = m_CursorBounds.Bottom - ue;
                        if (IsYInImage(ud, marginY, yr) && IsYInImage(ue, marginY, yr))
                        {
                            ub = System.Convert.ToInt32(left);
                            return;
                        }
                    }
                    // Reached only when a bound test rejected the new left, and nothing has been
                    // written on that path.
                    return;
                // Mirror of case 21 for uc. The drag is taken as pointer minus origin, so a
                // rightward move is positive and grows the frame.
                case 22:
                    if ((isRotated && !selectedObject.AspectRatio))
                    {
                        // Mirror of the left-handle rotated case with the drag sign reversed. A
                        // rightward drag grows the frame, and ub is rebuilt from uc so the width
                        // stays backScreenRect.Width.
                        top = backScreenRect.Top - (ts.bu(x) - ts.bu(origin.X)) / 2.0D;
                        bottom = backScreenRect.Bottom + (ts.bu(x) - ts.bu(origin.X)) / 2.0D;
                        if (top < bottom - 5.0D)
                        {
                            if ((ve % 90.0F == 0.0F && IsXInImage(right, 0.0D, yr) || ve % 90.0F != 0.0F && IsYInImage(top, marginY, yr) && IsYInImage(bottom, marginY, yr)))
                            {
                                ud = System.Convert.ToInt32(top);
                                ue = System.Convert.ToInt32(bottom);
                                uc = backScreenRect.Right + System.Convert.ToInt32((ts.bu(x) - ts.bu(origin.X)) / 2.0F);
                                // Rebuilding ub from the new uc keeps the width at
                                // backScreenRect.Width, so the frame slides sideways by half the
                                // drag while it grows vertically.
                                ub = uc - backScreenRect.Width;
                                return;
                            }
                        }
                        else
                        {
                            // Same band around workPointF1.Y as the other horizontal handle; ub
                            // and uc are unchanged.
                            ud = System.Convert.ToInt32(workPointF1.Y - 2.5D);
                            ue = System.Convert.ToInt32(workPointF1.Y + 2.5D);
                            return;
                        }
                        return;
                    }
                    if (selectedObject.AspectRatio)
                    {
                        if (ue > ud)
                        {
                            if (System.Convert.ToInt32((uc - ub) * 1.0D / (ue - ud) * 10.0D) != System.Convert.ToInt32(ratio * 10.0D))
                            {
                                // Same resync as case 21. Example: width 90 and ratio 1.5 give
                                // height 60, so with workPointF1.Y = 100 the frame spans 70 to
                                // 130.
                                height = (uc - ub) / ratio;
                                top = workPointF1.Y - height / 2.0D;
                                bottom = workPointF1.Y + height / 2.0D;

                                ComputeSelectionFrame((double)ub, (double)uc, top, bottom, 1, ve, Gartavan.ImageKit.Win.KindOfEdit.Image, false);

                                marginX = m_CursorBounds.Right - uc;
                                marginY = (m_CursorBounds.Height - height) / 2.0D;
                            }
                        }
                        // Mirrors the right-side check of the left handle, but tests m_CursorBounds.Left and
                        // pulls ub in through ClampXToImage.
                        if (!IsXInImage(System.Convert.ToInt32(m_CursorBounds.Left), 0.0D, yr))
                        {
                            // ub is written to the field at this point, before the drag itself is
                            // checked, so the pull-in survives a rejected move.
                            ub = ClampXToImage(ub, marginX);
                            height = (uc - ub) * 1.0D / ratio;
                            top = workPointF1.Y - height / 2.0D;
                            bottom = workPointF1.Y + height / 2.0D;

                            ComputeSelectionFrame((double)ub, (double)uc, top, bottom, 1, ve, Gartavan.ImageKit.Win.KindOfEdit.Image, false);

                            marginX = m_CursorBounds.Right - uc;
                            marginY = (m_CursorBounds.Height - height) / 2.0D;
                        }
                    }
                    // marginX is subtracted here, the reverse of the left-edge case, and the
                    // result is an absolute candidate for uc.
                    right = ts.bu(x) - marginX;
                    // Under a ratio above 1 the minimum width is 5 * ratio. With ratio 3, right
                    // stays at least 15 units from ub, giving a derived height of 5.
                    if ((selectedObject.AspectRatio && ratio > 1.0D))
                    {
                        if (right <= ub + 5.0D * ratio)
                        {
                            right = ub + 5.0D * ratio;
                        }
                    }
                    else
                    {
                        // Otherwise right stops 5 units past ub.
                        if (right <= ub + 5)
                        {
                            right = ub + 5;
                        }
                    }
                    if (selectedObject.AspectRatio)
                    {
                        // Height follows the new right edge and stays centred on workPointF1.Y. If top or
                        // bottom is clamped, the width used is the current uc - ub, so uc keeps
                        // its old value.
                        height = (right - ub) / ratio;
                        top = workPointF1.Y - height / 2.0D;
                        bottom = top + height;
                        // As in case 21, only the first failing edge is clamped. The height then
                        // comes from the current uc - ub, so uc does not move.
                        if (!IsYInImage(top, marginY, yr))
                        {
                            top = ClampYToImage(top, marginY);
                            width = uc - ub;
                            height = width / ratio;
                            bottom = top + height;
                        }
                        else if (!IsYInImage(bottom, marginY, yr))
                        {
                            bottom = ClampYToImage(bottom, marginY);
                            width = uc - ub;
                            height = width / ratio;
                            top = bottom - height;
                        }
                        else
                        {
                            // The only path here that moves uc. ud and ue are written just below
                            // on every path.
                            uc = System.Convert.ToInt32(right);
                        }
                        ud = System.Convert.ToInt32(top);
                        ue = System.Convert.ToInt32(bottom);
                        return;
                    }
                    // Zero-margin test at multiples of 180 degrees; a failing right leaves uc
                    // unchanged.
                    if (ve % 180.0F == 0.0F)
                    {
                        if (IsXInImage(right, 0.0D, yr))
                        {
                            uc = System.Convert.ToInt32(right);
                            return;
                        }
                    }
                    else
                    {
                        // The prospective right edge goes into ComputeSelectionFrame, so the
                        // marginY read next reflects the widened frame before ud and ue are
                        // tested.
                        ComputeSelectionFrame((double)ub, right, (double)ud, (double)ue, 1, ve, Gartavan.ImageKit.Win.KindOfEdit.Image, false);
                        marginY = m_CursorBounds.Bottom - ue;
                        if (IsYInImage(ud, marginY, yr) && IsYInImage(ue, marginY, yr))
                        {
                            uc = System.Convert.ToInt32(right);
                            return;
                        }
                    }
                    // Rejected move; no field has been written on the way here.
                    return;
                // Vertical counterpart of case 21 for ud. Distances come from ts.bv on the y
                // coordinates, and the new top is measured against ue.
                case 31:
                    if ((isRotated && !selectedObject.AspectRatio))
                    {
                        // Rotated free drag from this handle. The vertical drag distance is split
                        // between left and right, so the frame widens about its centre while ud
                        // shifts and ue keeps backScreenRect.Height.
                        left = backScreenRect.Left - (ts.bv(origin.Y) - ts.bv(y)) / 2.0D;
                        right = backScreenRect.Right + (ts.bv(origin.Y) - ts.bv(y)) / 2.0D;
                        // Minimum 5 units between left and right. On collapse the else branch pins
                        // them to a band 5 units wide around workPointF1.X.
                        if (left < right - 5.0D)
                        {
                            // At angles that are not multiples of 90, both new horizontal edges
                            // must pass IsXInImage with marginX, otherwise nothing is written.
                            if ((ve % 90.0F == 0.0F && IsYInImage(top, 0.0D, yr) || ve % 90.0F != 0.0F && IsXInImage(left, marginX, yr) && IsXInImage(right, marginX, yr)))
                            {
                                ub = System.Convert.ToInt32(left);
                                uc = System.Convert.ToInt32(right);
                                ud = backScreenRect.Top - System.Convert.ToInt32((ts.bv(origin.Y) - ts.bv(y)) / 2.0F);
                                // ue is rebuilt from the new ud to keep backScreenRect.Height, so
                                // the frame slides vertically by half the drag.
                                ue = ud + backScreenRect.Height;
                                return;
                            }
                        }
                        else
                        {
                            // ud and ue are left as they were, so only the width collapses.
                            ub = System.Convert.ToInt32(workPointF1.X - 2.5D);
                            uc = System.Convert.ToInt32(workPointF1.X + 2.5D);
                            return;
                        }
                        return;
                    }
                    if (selectedObject.AspectRatio)
                    {
                        if (ue > ud)
                        {
                            // Example: ue - ud = 100 and ratio 1.5 give width 150. With
                            // workPointF1.X = 400 the frame runs from 325 to 475.
                            if (System.Convert.ToInt32((uc - ub) * 1.0D / (ue - ud) * 10.0D) != System.Convert.ToInt32(ratio * 10.0D))
                            {
                                // Vertical handles resync the ratio from the height: width =
                                // height times ratio, centred on workPointF1.X.
                                width = (ue - ud) * ratio;
                                left = workPointF1.X - width / 2.0D;
                                right = workPointF1.X + width / 2.0D;

                                ComputeSelectionFrame(left, right, (double)ud, (double)ue, 1, ve, Gartavan.ImageKit.Win.KindOfEdit.Image, false);

                                // marginX becomes half the extra width of the bounds over the
                                // frame, and marginY the gap from ue to the bounds' bottom.
                                marginX = (m_CursorBounds.Width - width) / 2.0D;
                                marginY = m_CursorBounds.Bottom - ue;
                            }
                        }
                        // When the bottom of m_CursorBounds fails IsYInImage, ue is pulled in by marginY through ClampYToImage.
                        // The width is then rebuilt so the ratio holds before the drag is applied.
                        if (!IsYInImage(System.Convert.ToInt32(m_CursorBounds.Bottom), 0.0D, yr))
                        {
                            // ue is written to the field here, before the drag is tested.
                            ue = ClampYToImage(ue, marginY);
                            width = (ue - ud) * 1.0D * ratio;
                            left = workPointF1.X - width / 2.0D;
                            right = workPointF1.X + width / 2.0D;

                            ComputeSelectionFrame(left, right, (double)ud, (double)ue, 1, ve, Gartavan.ImageKit.Win.KindOfEdit.Image, false);

                            marginX = (m_CursorBounds.Width - width) / 2.0D;
                            marginY = m_CursorBounds.Bottom - ue;
                        }
                    }
                    // Absolute candidate for ud, taken from the pointer and offset by marginY.
                    top = ts.bv(y) + marginY;
                    // With a ratio below 1, the minimum height is 5 / ratio so the derived width
                    // is at least 5. Example: ratio 0.5 keeps top at least 10 units above ue, and
                    // 10 * 0.5 is 5.
                    if ((selectedObject.AspectRatio && ratio < 1.0D))
                    {
                        if (top >= ue - 5.0D / ratio)
                        {
                            top = ue - 5.0D / ratio;
                        }
                    }
                    else
                    {
                        if (top >= ue - 5)
                        {
                            top = ue - 5;
                        }
                    }
                    if (selectedObject.AspectRatio)
                    {
                        // Width follows the new top edge, centred on workPointF1.X. A side that fails IsXInImage
                        // is clamped by ClampXToImage, and the width is then rebuilt from the unchanged ue -
                        // ud, so ud is not moved in that case.
                        width = (ue - top) * ratio;
                        left = workPointF1.X - width / 2.0D;
                        right = left + width;
                        // Only the first failing side is clamped. The other side is then derived
                        // from it and from the unchanged ue - ud height.
                        if (!IsXInImage(left, marginX, yr))
                        {
                            left = ClampXToImage(left, marginX);
                            height = ue - ud;
                            width = height * ratio;
                            right = left + width;
                        }
                        else if (!IsXInImage(right, marginX, yr))
                        {
                            right = ClampXToImage(right, marginX);
                            height = ue - ud;
                            width = height * ratio;
                            left = right - width;
                        }
                        else
                        {
                            // ud moves only when both sides pass; ub and uc are written on every
                            // path.
                            ud = System.Convert.ToInt32(top);
                        }
                        ub = System.Convert.ToInt32(left);
                        uc = System.Convert.ToInt32(right);
                        return;
                    }
                    // Same angle split as the horizontal handles: a direct IsYInImage check at multiples
                    // of 180 degrees. At other angles m_CursorBounds is refreshed first and both horizontal
                    // edges must pass.
                    if (ve % 180.0F == 0.0F)
                    {
                        // Zero-margin test at multiples of 180 degrees; a failing top leaves ud
                        // alone.
                        if (IsYInImage(top, 0.0D, yr))
                        {
                            ud = System.Convert.ToInt32(top);
                            return;
                        }
                    }
                    else
                    {
                        // The frame with the new top is measured first. marginX from the refreshed
                        // right side is then applied to both ub and uc.
                        ComputeSelectionFrame((double)ub, (double)uc, top, (double)ue, 1, ve, Gartavan.ImageKit.Win.KindOfEdit.Image, false);
                        marginX = m_CursorBounds.Right - uc;
                        if (IsXInImage(ub, marginX, yr) && IsXInImage(uc, marginX, yr))
                        {
                            ud = System.Convert.ToInt32(top);
                            return;
                        }
                    }
                    // Rejected move; nothing written.
                    return;
                // Counterpart of case 31 for ue. The drag is pointer minus origin, so a downward
                // move is positive and the new bottom is measured against ud.
                case 32:
                    if ((isRotated && !selectedObject.AspectRatio))
                    {
                        // Rotated free drag from this handle. The vertical drag is split between
                        // left and right, so the frame widens about its centre.
                        left = backScreenRect.Left - (ts.bv(y) - ts.bv(origin.Y)) / 2.0D;
                        right = backScreenRect.Right + (ts.bv(y) - ts.bv(origin.Y)) / 2.0D;
                        if (left < right - 5.0D)
                        {
                            if ((ve % 90.0F == 0.0F && IsYInImage(bottom, 0.0D, yr) || ve % 90.0F != 0.0F && IsXInImage(left, marginX, yr) && IsXInImage(right, marginX, yr)))
                            {
                                ub = System.Convert.ToInt32(left);
                                uc = System.Convert.ToInt32(right);
                                ue = backScreenRect.Bottom + System.Convert.ToInt32((ts.bv(y) - ts.bv(origin.Y)) / 2.0F);
                                // ud is rebuilt from the new ue to keep backScreenRect.Height, so
                                // the frame slides down by half the drag.
                                ud = ue - backScreenRect.Height;
                                return;
                            }
                        }
                        else
                        {
                            // Collapse pins ub and uc around workPointF1.X and leaves ud and ue.
                            ub = System.Convert.ToInt32(workPointF1.X - 2.5D);
                            uc = System.Convert.ToInt32(workPointF1.X + 2.5D);
                            return;
                        }
                        return;
                    }
                    if (selectedObject.AspectRatio)
                    {
                        if (ue > ud)
                        {
                            if (System.Convert.ToInt32((uc - ub) * 1.0D / (ue - ud) * 10.0D) != System.Convert.ToInt32(ratio * 10.0D))
                            {
                                // Resync rebuilds the width from the height, centred on
                                // workPointF1.X, as in case 31.
                                width = (ue - ud) * ratio;
                                left = workPointF1.X - width / 2.0D;
                                right = workPointF1.X + width / 2.0D;

                                ComputeSelectionFrame(left, right, (double)ud, (double)ue, 1, ve, Gartavan.ImageKit.Win.KindOfEdit.Image, false);

                                marginX = (m_CursorBounds.Width - width) / 2.0D;
                                marginY = m_CursorBounds.Bottom - ue;
                            }
                        }
                        // Tests the top of m_CursorBounds and pulls ud in through ClampYToImage when it fails.
                        if (!IsYInImage(System.Convert.ToInt32(m_CursorBounds.Top), 0.0D, yr))
                        {
                            // ud is written to the field here, before the drag is tested.
                            ud = ClampYToImage(ud, marginY);
                            width = (ue - ud) * 1.0D * ratio;
                            left = workPointF1.X - width / 2.0D;
                            right = workPointF1.X + width / 2.0D;

                            ComputeSelectionFrame(left, right, (double)ud, (double)ue, 1, ve, Gartavan.ImageKit.Win.KindOfEdit.Image, false);

                            marginX = (m_CursorBounds.Width - width) / 2.0D;
                            marginY = m_CursorBounds.Bottom - ue;
                        }
                    }
                    // Absolute candidate for ue: the pointer position less marginY.
                    bottom = ts.bv(y) - marginY;
                    // Same minimum as case 31. With ratio 0.25, bottom stays at least 20 units
                    // below ud, so the derived width is 5.
                    if ((selectedObject.AspectRatio && ratio < 1.0D))
                    {
                        if (bottom <= ud + 5.0D / ratio)
                        {
                            bottom = ud + 5.0D / ratio;
                        }
                    }
                    else
                    {
                        if (bottom <= ud + 5)
                        {
                            bottom = ud + 5;
                        }
                    }
                    if (selectedObject.AspectRatio)
                    {
                        // Width follows the new bottom, centred on workPointF1.X. A failing side
                        // is clamped and the width is rebuilt from the unchanged ue - ud, so ue
                        // does not move on that path.
                        width = (bottom - ud) * ratio;
                        left = workPointF1.X - width / 2.0D;
                        right = left + width;
                        if (!IsXInImage(left, marginX, yr))
                        {
                            left = ClampXToImage(left, marginX);
                            height = ue - ud;
                            width = height * ratio;
                            right = left + width;
                        }
                        else if (!IsXInImage(right, marginX, yr))
                        {
                            right = ClampXToImage(right, marginX);
                            height = ue - ud;
                            width = height * ratio;
                            left = right - width;
                        }
                        else
                        {
                            // ue moves only when both sides pass; ub and uc are written on every
                            // path.
                            ue = System.Convert.ToInt32(bottom);
                        }
                        ub = System.Convert.ToInt32(left);
                        uc = System.Convert.ToInt32(right);
                        return;
                    }
                    // Zero-margin test at multiples of 180 degrees.
                    if (ve % 180.0F == 0.0F)
                    {
                        if (IsYInImage(bottom, 0.0D, yr))
                        {
                            ue = System.Convert.ToInt32(bottom);
                            return;
                        }
                    }
                    else
                    {
                        // Measures the frame with the new bottom before both horizontal edges are
                        // tested with marginX.
                        ComputeSelectionFrame((double)ub, (double)uc, (double)ud, bottom, 1, ve, Gartavan.ImageKit.Win.KindOfEdit.Image, false);
                        marginX = m_CursorBounds.Right - uc;
                        if (IsXInImage(ub, marginX, yr) && IsXInImage(uc, marginX, yr))
                        {
                            ue = System.Convert.ToInt32(bottom);
                            return;
                        }
                    }
                    // Rejected move; nothing written.
                    return;
                // Corner case for ub and ud. In the fixed-ratio branch, uc and ue stay fixed as
                // the opposite corner.
                case 41:
                    // Rotated free corner drag, rebuilt from backScreenRect on every call.
                    if ((isRotated && !selectedObject.AspectRatio))
                    {
                        // When tp.constrainDrag is true the corner drag forces a square. The larger of the
                        // horizontal and vertical drag distances is applied to both top and left,
                        // and right is set from left plus the height.
                        if (tp.constrainDrag == true)
                        {
                            // The choice compares raw pixel distances before ts.bu or ts.bv is
                            // applied. Example: origin (200, 200) and pointer (180, 190) give 20
                            // against 10, so the horizontal part moves both top and left. right =
                            // left + height then makes the width equal to the height.
                            if (origin.X - x >= origin.Y - y)
                            {
                                top = backScreenRect.Top - (ts.bu(origin.X) - ts.bu(x));
                                bottom = backScreenRect.Bottom;
                                height = bottom - top;
                                left = backScreenRect.Left - (ts.bu(origin.X) - ts.bu(x));
                                right = left + height;
                            }
                            else
                            {
                                top = backScreenRect.Top - (ts.bv(origin.Y) - ts.bv(y));
                                bottom = backScreenRect.Bottom;
                                height = bottom - top;
                                left = backScreenRect.Left - (ts.bv(origin.Y) - ts.bv(y));
                                right = left + height;
                            }
                        }
                        else
                        {
                            // Without tp.constrainDrag, each drag component is split in half across both
                            // opposite edges, so the frame grows about its centre on both axes.
                            top = backScreenRect.Top - (ts.bu(origin.X) - ts.bu(x)) / 2.0D;
                            bottom = backScreenRect.Bottom + (ts.bu(origin.X) - ts.bu(x)) / 2.0D;
                            height = bottom - top;
                            left = backScreenRect.Left - (ts.bu(origin.X) - ts.bu(x)) / 2.0D;
                            right = left + backScreenRect.Width;
                            // Example: with a horizontal drag of 10 and a vertical drag of 6 in ts
                            // units, height grows by 10 and width by 6. left moves by -8 and right
                            // by -2, top by -8 and bottom by +2.
                            left = left - (ts.bv(origin.Y) - ts.bv(y)) / 2.0D;
                            right = right + (ts.bv(origin.Y) - ts.bv(y)) / 2.0D;
                            top = top - (ts.bv(origin.Y) - ts.bv(y)) / 2.0D;
                            bottom = top + height;
                        }
                        // All six conditions must hold together: at least 5 units on each axis and
                        // every edge inside the image by its margin. Otherwise none of the four
                        // fields change.
                        if (top < bottom - 5.0D && IsYInImage(top, marginY, yr) && IsYInImage(bottom, marginY, yr) && left < right - 5.0D && IsXInImage(left, marginX, yr) && IsXInImage(right, marginX, yr))
                        {
                            ud = System.Convert.ToInt32(top);
                            ue = System.Convert.ToInt32(bottom);
                            ub = System.Convert.ToInt32(left);
                            uc = System.Convert.ToInt32(right);
                            return;
                        }
                        return;
                    }
                    // Fixed-ratio corner drag. The larger drag component drives the width when
                    // ratio is 1 or more, and the height when it is below 1.
                    if (selectedObject.AspectRatio)
                    {
                        // The resync runs only while the pointer is within 3 pixels of origin on
                        // both axes, which limits it to the opening moves of a drag.
                        if (ue > ud && Math.Abs(x - origin.X) < 3 && Math.Abs(y - origin.Y) < 3)
                        {
                            if (System.Convert.ToInt32((uc - ub) * 1.0D / (ue - ud) * 10.0D) != System.Convert.ToInt32(ratio * 10.0D))
                            {
                                // Ratios of 1 or more keep the width and rebuild the height below
                                // ud. Smaller ratios keep the height and rebuild the width from
                                // ub. Example: uc - ub = 160 and ratio 2 give height 80 and bottom
                                // ud + 80.
                                if (ratio >= 1.0D)
                                {
                                    height = (uc - ub) / ratio;
                                    bottom = ud + height;
                                    right = uc;
                                }
                                else
                                {
                                    width = (ue - ud) * ratio;
                                    right = ub + width;
                                    bottom = ue;
                                }

                                ComputeSelectionFrame((double)ub, right, (double)ud, bottom, 1, ve, Gartavan.ImageKit.Win.KindOfEdit.Image, false);

                                // The right and bottom computed in this block only feed
                                // ComputeSelectionFrame and these margins, because they are reset
                                // to uc and ue just below.
                                marginX = m_CursorBounds.Right - right;
                                marginY = m_CursorBounds.Bottom - bottom;
                            }
                        }
                        right = uc;
                        bottom = ue;
                        // delta is the larger outward component. Example: if ts.bu(origin.X) -
                        // ts.bu(x) is 12 and ts.bv(origin.Y) - ts.bv(y) is 4, delta is 12. Moving
                        // inward on both axes makes it negative, which shrinks the frame.
                        delta = Math.Max(ts.bu(origin.X) - ts.bu(x), ts.bv(origin.Y) - ts.bv(y));
                        if (ratio >= 1.0D)
                        {
                            // When wm is true the edge is measured from the pointer origin plus
                            // the margin. Otherwise it is measured from backScreenRect minus the drag
                            // distance.
                            if (wm == true)
                            {
                                // Measured from the pointer-down column rather than the frame,
                                // with marginX added back.
                                left = ts.bu(origin.X) - delta + marginX;
                            }
                            else
                            {
                                // Example: backScreenRect.Left = 100 and delta 12 give left 88.
                                left = backScreenRect.Left - delta;
                            }
                            // Minimum width 5 * ratio keeps the derived height at least 5.
                            if (left >= right - 5.0D * ratio)
                            {
                                left = right - 5.0D * ratio;
                            }
                            // Example: right 300, left 100 and ratio 2 give height 100.
                            height = (right - left) / ratio;
                            // The same start-of-drag resync condition is repeated here. In that
                            // case the frame is re-anchored at the origin and refitted inside m_CursorBounds
                            // on the right and bottom before any further clamping.
                            if (ue > ud && Math.Abs(x - origin.X) < 3 && Math.Abs(y - origin.Y) < 3 && System.Convert.ToInt32((uc - ub) * 1.0D / (ue - ud) * 10.0D) != System.Convert.ToInt32(ratio * 10.0D))
                            {
                                // Example: ts.bv(origin.Y) = 200, marginY 6 and height 50 give top
                                // 206 and bottom 256.
                                top = ts.bv(origin.Y) + marginY;
                                bottom = top + height;

                                ComputeSelectionFrame(left, right, top, bottom, 1, ve, Gartavan.ImageKit.Win.KindOfEdit.Image, false);

                                marginX = m_CursorBounds.Right - right;
                                marginY = m_CursorBounds.Bottom - bottom;
                                if (!IsXInImage(m_CursorBounds.Right, 0.0D, yr))
                                {
                                    right = ClampXToImage(right, marginX);
                                    width = (bottom - top) * ratio;
                                    left = right - width;
                                }
                                if (!IsYInImage(m_CursorBounds.Bottom, 0.0D, yr))
                                {
                                    bottom = ClampYToImage(bottom, marginY);
                                    height = (right - left) / ratio;
                                    top = bottom - height;
                                }
                            }
                            else
                            {
                                // Normal path: bottom stays at ue and top sits the height above
                                // it.
                                top = bottom - height;
                            }
                        }
                        else
                        {
                            // Ratios below 1 let the height drive the drag, mirroring the branch
                            // above with top in place of left.
                            if (wm == true)
                            {
                                top = ts.bv(origin.Y) - delta + marginY;
                            }
                            else
                            {
                                top = backScreenRect.Top - delta;
                            }
                            // Minimum height 5 / ratio keeps the derived width at least 5; ratio
                            // 0.5 gives 10.
                            if (top >= bottom - 5.0D / ratio)
                            {
                                top = bottom - 5.0D / ratio;
                            }
                            if (ue > ud && Math.Abs(x - origin.X) < 3 && Math.Abs(y - origin.Y) < 3 && System.Convert.ToInt32((uc - ub) * 1.0D / (ue - ud) * 10.0D) != System.Convert.ToInt32(ratio * 10.0D))
                            {
                                width = (bottom - top) * ratio;
                                // Resync for the height-driven case: left is re-anchored at the
                                // pointer-down column plus marginX and the width laid to its
                                // right.
                                left = ts.bu(origin.X) + marginX;
                                right = left + width;

                                ComputeSelectionFrame(left, right, top, bottom, 1, ve, Gartavan.ImageKit.Win.KindOfEdit.Image, false);


                                marginX = m_CursorBounds.Right - right;
                                marginY = m_CursorBounds.Bottom - bottom;
                                if (!IsXInImage(m_CursorBounds.Right, 0.0D, yr))
                                {
                                    right = ClampXToImage(right, marginX);
                                    width = (bottom - top) * ratio;
                                    left = right - width;
                                }
                                if (!IsYInImage(m_CursorBounds.Bottom, 0.0D, yr))
                                {
                                    bottom = ClampYToImage(bottom, marginY);
                                    height = (right - left) / ratio;
                                    top = bottom - height;
                                }
                            }
                            else
                            {
                                // Normal path: right stays at uc and left is the width to its
                                // left.
                                width = (bottom - top) * ratio;
                                left = right - width;
                            }

                        }
                        // The free sides are clamped in order, left then top. A left clamp
                        // shortens the height and moves top down. A top clamp afterwards narrows
                        // the width and moves left again. The ratio holds with right and bottom
                        // unchanged.
                        if (!IsXInImage(left, marginX, yr))
                        {
                            left = ClampXToImage(left, marginX);
                            height = (right - left) / ratio;
                            top = bottom - height;
                        }
                        if (!IsYInImage(top, marginY, yr))
                        {
                            top = ClampYToImage(top, marginY);
                            width = (bottom - top) * ratio;
                            left = right - width;
                        }

                        // Measures the final candidate so the margins re-read below and the
                        // acceptance test work on it.
                        ComputeSelectionFrame(left, right, top, bottom, 1, ve, Gartavan.ImageKit.Win.KindOfEdit.Image, false);


                        // With rotation, the margins are re-read from m_CursorBounds after ComputeSelectionFrame has seen the
                        // final frame, so the last acceptance test uses current bounds.
                        if (ve != 0.0F)
                        {
                            marginX = m_CursorBounds.Right - right;
                            marginY = m_CursorBounds.Bottom - bottom;
                        }
                        // All four candidate edges must pass. Only then are all four fields
                        // written; otherwise the frame keeps its last accepted edges.
                        if (IsXInImage(left, marginX, yr) && IsXInImage(right, marginX, yr) && IsYInImage(top, marginY, yr) && IsYInImage(bottom, marginY, yr))
                        {
                            ub = System.Convert.ToInt32(left);
                            ud = System.Convert.ToInt32(top);
                            uc = System.Convert.ToInt32(right);
                            ue = System.Convert.ToInt32(bottom);
                            return;
                        }
                        return;
                    }
                    // Plain corner drag: both edges come straight from the pointer, offset by the
                    // margins, and each is held at least 5 units from its opposite edge.
                    left = ts.bu(x) + marginX;
                    top = ts.bv(y) + marginY;
                    if (left >= uc - 5)
                    {
                        left = uc - 5;
                    }
                    if (top >= ue - 5)
                    {
                        top = ue - 5;
                    }
                    // The two writes are gated by separate tests, so one edge can move while the
                    // other is refused.
                    if (IsXInImage(left, marginX, yr) && IsXInImage(uc, marginX, yr))
                    {
                        ud = System.Convert.ToInt32(top);
                    }
                    if (IsYInImage(top, marginY, yr) && IsYInImage(ue, marginY, yr))
                    {
                        ub = System.Convert.ToInt32(left);
                        return;
                    }
                    return;
                // Corner case for ub and ue; uc and ud stay fixed in the fixed-ratio branch.
                // Vertical distances here are pointer minus origin, so a downward move is
                // positive.
                case 42:
                    if ((isRotated && !selectedObject.AspectRatio))
                    {
                        if (tp.constrainDrag == true)
                        {
                            // Raw pixel comparison of the leftward and downward components. The
                            // larger one is applied to bottom and left, and right = left + height
                            // squares the frame.
                            if (origin.X - x >= y - origin.Y)
                            {
                                top = backScreenRect.Top;
                                bottom = backScreenRect.Bottom + (ts.bu(origin.X) - ts.bu(x));
                                height = bottom - top;
                                left = backScreenRect.Left - (ts.bu(origin.X) - ts.bu(x));
                                right = left + height;
                            }
                            else
                            {
                                top = backScreenRect.Top;
                                bottom = backScreenRect.Bottom + (ts.bv(y) - ts.bv(origin.Y));
                                height = bottom - top;
                                left = backScreenRect.Left - (ts.bv(y) - ts.bv(origin.Y));
                                right = left + height;
                            }
                        }
                        else
                        {
                            // Unconstrained: the leftward component grows the height and the
                            // downward component grows the width. Each also shifts the frame by
                            // half its own amount.
                            top = backScreenRect.Top - (ts.bu(origin.X) - ts.bu(x)) / 2.0D;
                            bottom = backScreenRect.Bottom + (ts.bu(origin.X) - ts.bu(x)) / 2.0D;
                            height = bottom - top;
                            left = backScreenRect.Left - (ts.bu(origin.X) - ts.bu(x)) / 2.0D;
                            right = left + backScreenRect.Width;
                            left = left - (ts.bv(y) - ts.bv(origin.Y)) / 2.0D;
                            right = right + (ts.bv(y) - ts.bv(origin.Y)) / 2.0D;
                            bottom = bottom + (ts.bv(y) - ts.bv(origin.Y)) / 2.0D;
                            top = bottom - height;
                        }
                        // Same six-part test as case 41; on failure nothing is written.
                        if ((bottom > top + 5.0D) && IsYInImage(top, marginY, yr) && IsYInImage(bottom, marginY, yr) && (left < right - 5.0D) && IsXInImage(left, marginX, yr) && IsXInImage(right, marginX, yr))
                        {
                            ud = System.Convert.ToInt32(top);
                            ue = System.Convert.ToInt32(bottom);
                            ub = System.Convert.ToInt32(left);
                            uc = System.Convert.ToInt32(right);
                            return;
                        }
                        return;
                    }
                    // Fixed-ratio drag with uc and ud as the fixed corner; delta drives the width
                    // for ratios of 1 or more and the height otherwise.
                    if (selectedObject.AspectRatio)
                    {
                        if (ue > ud && Math.Abs(x - origin.X) < 3 && Math.Abs(y - origin.Y) < 3)
                        {
                            if (System.Convert.ToInt32((uc - ub) * 1.0D / (ue - ud) * 10.0D) != System.Convert.ToInt32(ratio * 10.0D))
                            {
                                if (ratio >= 1.0D)
                                {
                                    height = (uc - ub) / ratio;
                                    top = ue - height;
                                    right = uc;
                                }
                                else
                                {
                                    width = (ue - ud) * ratio;
                                    right = ub + width;
                                    top = ud;
                                }
                                ComputeSelectionFrame((double)ub, right, top, (double)ue, 1, ve, Gartavan.ImageKit.Win.KindOfEdit.Image, false);
                                marginX = m_CursorBounds.Right - right;
                                // Margins come from the sides of the bounds next to the fixed
                                // corner, right and top.
                                marginY = top - m_CursorBounds.Top;
                            }
                        }
                        right = uc;
                        top = ud;
                        // delta is the larger of the leftward and downward components. Moving up
                        // and right makes both negative and shrinks the frame.
                        delta = Math.Max(ts.bu(origin.X) - ts.bu(x), ts.bv(y) - ts.bv(origin.Y));
                        if (ratio >= 1.0D)
                        {
                            if (wm == true)
                            {
                                left = ts.bu(origin.X) - delta + marginX;
                            }
                            else
                            {
                                left = backScreenRect.Left - delta;
                            }
                            if (left >= right - 5.0D * ratio)
                            {
                                left = right - 5.0D * ratio;
                            }
                            height = (right - left) / ratio;
                            if (ue > ud && Math.Abs(x - origin.X) < 3 && Math.Abs(y - origin.Y) < 3 && System.Convert.ToInt32((uc - ub) * 1.0D / (ue - ud) * 10.0D) != System.Convert.ToInt32(ratio * 10.0D))
                            {
                                // Resync re-anchors bottom at the pointer-down row less marginY
                                // and places top the height above it.
                                bottom = ts.bv(origin.Y) - marginY;
                                top = bottom - height;
                                ComputeSelectionFrame(left, right, top, bottom, 1, ve, Gartavan.ImageKit.Win.KindOfEdit.Image, false);

                                marginX = m_CursorBounds.Right - right;
                                marginY = top - m_CursorBounds.Top;
                                // When the measured bounds leave the image, right is pulled in and
                                // then top. Each step rebuilds the other axis from the ratio.
                                if (!IsXInImage(m_CursorBounds.Right, 0.0D, yr))
                                {
                                    right = ClampXToImage(right, marginX);
                                    width = (bottom - top) * ratio;
                                    left = right - width;
                                }
                                if (!IsYInImage(m_CursorBounds.Top, 0.0D, yr))
                                {
                                    top = ClampYToImage(top, marginY);
                                    height = (right - left) / ratio;
                                    bottom = top + height;
                                }
                            }
                            else
                            {
                                // Normal path: top stays at ud and the height hangs below it.
                                bottom = top + height;
                            }
                        }
                        else
                        {
                            if (wm == true)
                            {
                                // Height-driven branch for ratios below 1: bottom moves out by
                                // delta from the pointer-down row, or from backScreenRect.Bottom
                                // when wm is false.
                                bottom = ts.bv(origin.Y) + delta - marginY;
                            }
                            else
                            {
                                bottom = backScreenRect.Bottom + delta;
                            }
                            // Minimum height 5 / ratio below top.
                            if (bottom <= top + 5.0D / ratio)
                            {
                                bottom = top + 5.0D / ratio;
                            }
                            width = (bottom - top) * ratio;
                            if (ue > ud && Math.Abs(x - origin.X) < 3 && Math.Abs(y - origin.Y) < 3 && System.Convert.ToInt32((uc - ub) * 1.0D / (ue - ud) * 10.0D) != System.Convert.ToInt32(ratio * 10.0D))
                            {
                                // Resync re-anchors left at the pointer-down column plus marginX.
                                left = ts.bu(origin.X) + marginX;
                                right = left + width;
                                ComputeSelectionFrame(left, right, top, bottom, 1, ve, Gartavan.ImageKit.Win.KindOfEdit.Image, false);

                                marginX = m_CursorBounds.Right - right;
                                marginY = top - m_CursorBounds.Top;
                                if (!IsXInImage(m_CursorBounds.Right, 0.0D, yr))
                                {
                                    right = ClampXToImage(right, marginX);
                                    width = (bottom - top) * ratio;
                                    left = right - width;
                                }
                                if (!IsYInImage(m_CursorBounds.Top, 0.0D, yr))
                                {
                                    top = ClampYToImage(top, marginY);
                                    height = (right - left) / ratio;
                                    bottom = top + height;
                                }
                            }
                            else
                            {
                                // Normal path: left is the width to the left of the fixed right
                                // edge.
                                left = right - width;
                            }
                        }
                        // Clamps run left then bottom. Each rebuilds the other from the ratio,
                        // leaving right and top fixed.
                        if (!IsXInImage(left, marginX, yr))
                        {
                            left = ClampXToImage(left, marginX);
                            height = (right - left) / ratio;
                            bottom = top + height;
                        }
                        if (!IsYInImage(bottom, marginY, yr))
                        {
                            bottom = ClampYToImage(bottom, marginY);
                            width = (bottom - top) * ratio;
                            left = right - width;
                        }

                        ComputeSelectionFrame(left, right, top, bottom, 1, ve, Gartavan.ImageKit.Win.KindOfEdit.Image, false);

                        if (ve != 0.0F)
                        {
                            marginX = m_CursorBounds.Right - right;
                            marginY = top - m_CursorBounds.Top;
                        }
                        // All four must pass for any field to change.
                        if (IsXInImage(left, marginX, yr) && IsXInImage(right, marginX, yr) && IsYInImage(top, marginY, yr) && IsYInImage(bottom, marginY, yr))
                        {
                            ub = (System.Convert.ToInt32(left));
                            ud = (System.Convert.ToInt32(top));
                            uc = (System.Convert.ToInt32(right));
                            ue = (System.Convert.ToInt32(bottom));
                            return;
                        }
                        return;
                    }
                    // Plain corner drag: left comes from the pointer plus marginX and bottom from
                    // the pointer less marginY. Each is held at least 5 units from its opposite
                    // edge.
                    left = ts.bu(x) + marginX;
                    bottom = ts.bv(y) - marginY;
                    if (left >= uc - 5)
                    {
                        left = uc - 5;
                    }
                    if (bottom <= ud + 5)
                    {
                        bottom = ud + 5;
                    }
                    if (IsXInImage(left, marginX, yr) && IsXInImage(uc, marginX, yr))
                    {
                        ue = System.Convert.ToInt32(bottom);
                    }
                    if (IsYInImage(bottom, marginY, yr) && IsYInImage(ud, marginY, yr))
                    {
                        ub = System.Convert.ToInt32(left);
                        return;
                    }

                    return;
                // Corner case for uc and ud; ub and ue stay fixed in the fixed-ratio branch. The
                // horizontal component is pointer minus origin, so a rightward move is positive.
                case 43:
                    if ((isRotated && !selectedObject.AspectRatio))
                    {
                        if (tp.constrainDrag == true)
                        {
                            // Raw pixel comparison of the rightward and upward components.
                            // Example: origin (100, 100) and pointer (130, 90) compare 30 with 10,
                            // so the rightward part moves top and right, and left = right - height
                            // squares the frame.
                            if (x - origin.X >= origin.Y - y)
                            {
                                top = backScreenRect.Top - (ts.bu(x) - ts.bu(origin.X));
                                bottom = backScreenRect.Bottom;
                                height = bottom - top;
                                right = backScreenRect.Right + (ts.bu(x) - ts.bu(origin.X));
                                left = right - height;
                            }
                            else
                            {
                                top = backScreenRect.Top - (ts.bv(origin.Y) - ts.bv(y));
                                bottom = backScreenRect.Bottom;
                                height = bottom - top;
                                right = backScreenRect.Right + (ts.bv(origin.Y) - ts.bv(y));
                                left = right - height;
                            }
                        }
                        else
                        {
                            // Unconstrained: the rightward component grows the height about its
                            // centre and the upward component grows the width. Each shifts the
                            // frame by half its own amount.
                            top = backScreenRect.Top - (ts.bu(x) - ts.bu(origin.X)) / 2.0D;
                            bottom = backScreenRect.Bottom + (ts.bu(x) - ts.bu(origin.X)) / 2.0D;
                            height = bottom - top;
                            right = backScreenRect.Right + (ts.bu(x) - ts.bu(origin.X)) / 2.0D;
                            left = right - backScreenRect.Width;
                            left = left - (ts.bv(origin.Y) - ts.bv(y)) / 2.0D;
                            right = right + (ts.bv(origin.Y) - ts.bv(y)) / 2.0D;
                            top = top - (ts.bv(origin.Y) - ts.bv(y)) / 2.0D;
                            bottom = top + height;
                        }
                        // Same acceptance test; nothing is written on failure.
                        if (top < bottom - 5.0D && IsYInImage(top, marginY, yr) && IsYInImage(bottom, marginY, yr) && right > left + 5.0D && IsXInImage(left, marginX, yr) && IsXInImage(right, marginX, yr))
                        {
                            ud = System.Convert.ToInt32(top);
                            ue = System.Convert.ToInt32(bottom);
                            ub = System.Convert.ToInt32(left);
                            uc = System.Convert.ToInt32(right);
                            return;
                        }
                        return;
                    }
                    if (selectedObject.AspectRatio)
                    {
                        // Start-of-drag resync within 3 pixels of origin.
                        if (ue > ud && Math.Abs(x - origin.X) < 3 && Math.Abs(y - origin.Y) < 3)
                        {
                            if (System.Convert.ToInt32((uc - ub) * 1.0D / (ue - ud) * 10.0D) != System.Convert.ToInt32(ratio * 10.0D))
                            {
                                // Ratios of 1 or more rebuild the height below ud. Smaller ratios
                                // rebuild the width leftward from uc.
                                if (ratio >= 1.0D)
                                {
                                    height = (uc - ub) / ratio;
                                    bottom = ud + height;
                                    left = ub;
                                }
                                else
                                {
                                    width = (ue - ud) * ratio;
                                    left = uc - width;
                                    bottom = ue;
                                }
                                ComputeSelectionFrame(left, (double)uc, (double)ud, bottom, 1, ve, Gartavan.ImageKit.Win.KindOfEdit.Image, false);
                                // Margins come from the left and bottom of the measured bounds,
                                // the sides next to the fixed ub and ue.
                                marginX = left - m_CursorBounds.Left;
                                marginY = m_CursorBounds.Bottom - bottom;
                            }
                        }
                        left = ub;
                        bottom = ue;
                        // delta is the larger of the rightward and upward components.
                        delta = Math.Max(ts.bu(x) - ts.bu(origin.X), ts.bv(origin.Y) - ts.bv(y));
                        if (ratio >= 1.0D)
                        {
                            if (wm == true)
                            {
                                // With wm true, right is measured from the pointer-down column
                                // plus delta, less marginX.
                                right = ts.bu(origin.X) + delta - marginX;
                            }
                            else
                            {
                                right = backScreenRect.Right + delta;
                            }
                            // Minimum width 5 * ratio to the right of left.
                            if (right <= left + 5.0D * ratio)
                            {
                                right = left + 5.0D * ratio;
                            }
                            height = (right - left) / ratio;
                            if (ue > ud && Math.Abs(x - origin.X) < 3 && Math.Abs(y - origin.Y) < 3 && System.Convert.ToInt32((uc - ub) * 1.0D / (ue - ud) * 10.0D) != System.Convert.ToInt32(ratio * 10.0D))
                            {
                                // Resync re-anchors top at the pointer-down row plus marginY.
                                top = ts.bv(origin.Y) + marginY;
                                bottom = top + height;
                                ComputeSelectionFrame(left, right, top, bottom, 1, ve, Gartavan.ImageKit.Win.KindOfEdit.Image, false);

                                marginX = left - m_CursorBounds.Left;
                                marginY = m_CursorBounds.Bottom - bottom;
                                // The pull-in checks use the measured bounds' left and bottom,
                                // matching the margins.
                                if (!IsXInImage(m_CursorBounds.Left, 0.0D, yr))
                                {
                                    left = ClampXToImage(left, marginX);
                                    width = (bottom - top) * ratio;
                                    right = left + width;
                                }
                                if (!IsYInImage(m_CursorBounds.Bottom, 0.0D, yr))
                                {
                                    bottom = ClampYToImage(bottom, marginY);
                                    height = (right - left) / ratio;
                                    top = bottom - height;
                                }
                            }
                            else
                            {
                                // Normal path: bottom stays at ue and top sits the height above
                                // it.
                                top = bottom - height;
                            }
                        }
                        else
                        {
                            // Height-driven branch for ratios below 1: top moves out by delta.
                            if (wm == true)
                            {
                                top = ts.bv(origin.Y) - delta + marginY;
                            }
                            else
                            {
                                top = backScreenRect.Top - delta;
                            }
                            if (top >= bottom - 5.0D / ratio)
                            {
                                top = bottom - 5.0D / ratio;
                            }
                            width = (bottom - top) * ratio;
                            if (ue > ud && Math.Abs(x - origin.X) < 3 && Math.Abs(y - origin.Y) < 3 && System.Convert.ToInt32((uc - ub) * 1.0D / (ue - ud) * 10.0D) != System.Convert.ToInt32(ratio * 10.0D))
                            {
                                // Resync re-anchors right at the pointer-down column less marginX
                                // and lays the width to its left.
                                right = ts.bu(origin.X) - marginX;
                                left = right - width;
                                ComputeSelectionFrame(left, right, top, bottom, 1, ve, Gartavan.ImageKit.Win.KindOfEdit.Image, false);

                                marginX = left - m_CursorBounds.Left;
                                marginY = m_CursorBounds.Bottom - bottom;
                                if (!IsXInImage(m_CursorBounds.Left, 0.0D, yr))
                                {
                                    left = ClampXToImage(left, marginX);
                                    width = (bottom - top) * ratio;
                                    right = left + width;
                                }
                                if (!IsYInImage(m_CursorBounds.Bottom, 0.0D, yr))
                                {
                                    bottom = ClampYToImage(bottom, marginY);
                                    height = (right - left) / ratio;
                                    top = bottom - height;
                                }
                            }
                            else
                            {
                                // Normal path: right is the width past the fixed left edge.
                                right = left + width;
                            }
                        }
                        // Clamps run right then top. Each rebuilds the other from the ratio, with
                        // left and bottom fixed.
                        if (!IsXInImage(right, marginX, yr))
                        {
                            right = ClampXToImage(right, marginX);
                            height = (right - left) / ratio;
                            top = bottom - height;
                        }
                        if (!IsYInImage(top, marginY, yr))
                        {
                            top = ClampYToImage(top, marginY);
                            width = (bottom - top) * ratio;
                            right = left + width;
                        }

                        ComputeSelectionFrame(left, right, top, bottom, 1, ve, Gartavan.ImageKit.Win.KindOfEdit.Image, false);


                        if (ve != 0.0F)
                        {
                            marginX = left - m_CursorBounds.Left;
                            marginY = m_CursorBounds.Bottom - bottom;
                        }
                        // All four must pass for any field to change.
                        if (IsXInImage(left, marginX, yr) && IsXInImage(right, marginX, yr) && IsYInImage(top, marginY, yr) && IsYInImage(bottom, marginY, yr))
                        {
                            ub = System.Convert.ToInt32(left);
                            ud = System.Convert.ToInt32(top);
                            uc = System.Convert.ToInt32(right);
                            ue = System.Convert.ToInt32(bottom);
                            return;
                        }
                        return;
                    }
                    // Plain corner drag: right comes from the pointer less marginX and top from
                    // the pointer plus marginY.
                    right = ts.bu(x) - marginX;
                    top = ts.bv(y) + marginY;
                    if (right <= ub + 5)
                    {
                        right = ub + 5;
                    }
                    if (top >= ue - 5)
                    {
                        top = ue - 5;
                    }
                    if (IsXInImage(ub, marginX, yr) && IsXInImage(right, marginX, yr))
                    {
                        ud = System.Convert.ToInt32(top);
                    }
                    if (IsYInImage(top, marginY, yr) && IsYInImage(ue, marginY, yr))
                    {
                        uc = System.Convert.ToInt32(right);
                        return;
                    }
                    return;
                // Corner case for uc and ue; ub and ud stay fixed in the fixed-ratio branch. Both
                // components are pointer minus origin, so a move down and right is positive on
                // both axes.
                case 44:
                    if ((isRotated && !selectedObject.AspectRatio))
                    {
                        if (tp.constrainDrag == true)
                        {
                            // Raw pixel comparison of the rightward and downward components. The
                            // larger is applied to bottom and right, and left = right - height
                            // squares the frame.
                            if (x - origin.X >= y - origin.Y)
                            {
                                top = backScreenRect.Top;
                                bottom = backScreenRect.Bottom + (ts.bu(x) - ts.bu(origin.X));
                                height = bottom - top;
                                right = backScreenRect.Right + (ts.bu(x) - ts.bu(origin.X));
                                left = right - height;
                            }
                            else
                            {
                                top = backScreenRect.Top;
                                bottom = backScreenRect.Bottom + (ts.bv(y) - ts.bv(origin.Y));
                                height = bottom - top;
                                right = backScreenRect.Right + (ts.bv(y) - ts.bv(origin.Y));
                                left = right - height;
                            }
                        }
                        else
                        {
                            // Unconstrained: the rightward component grows the height and the
                            // downward component grows the width, each shifting the frame by half
                            // its own amount.
                            top = backScreenRect.Top - (ts.bu(x) - ts.bu(origin.X)) / 2.0D;
                            bottom = backScreenRect.Bottom + (ts.bu(x) - ts.bu(origin.X)) / 2.0D;
                            height = bottom - top;
                            right = backScreenRect.Right + (ts.bu(x) - ts.bu(origin.X)) / 2.0D;
                            left = right - backScreenRect.Width;
                            left = left - (ts.bv(y) - ts.bv(origin.Y)) / 2.0D;
                            right = right + (ts.bv(y) - ts.bv(origin.Y)) / 2.0D;
                            bottom = bottom + (ts.bv(y) - ts.bv(origin.Y)) / 2.0D;
                            top = bottom - height;
                        }
                        // Same acceptance test; nothing is written on failure.
                        if ((bottom > top + 5.0D) && IsYInImage(top, marginY, yr) && IsYInImage(bottom, marginY, yr) && (right > left + 5.0D) && IsXInImage(left, marginX, yr) && IsXInImage(right, marginX, yr))
                        {
                            ud = System.Convert.ToInt32(top);
                            ue = System.Convert.ToInt32(bottom);
                            ub = System.Convert.ToInt32(left);
                            uc = System.Convert.ToInt32(right);
                            return;
                        }
                        return;
                    }
                    if (selectedObject.AspectRatio)
                    {
                        // Start-of-drag resync within 3 pixels of origin, as in the other corners.
                        if (ue > ud && Math.Abs(x - origin.X) < 3 && Math.Abs(y - origin.Y) < 3)
                        {
                            if (System.Convert.ToInt32((uc - ub) * 1.0D / (ue - ud) * 10.0D) != System.Convert.ToInt32(ratio * 10.0D))
                            {
                                if (ratio >= 1.0D)
                                {
                                    height = (uc - ub) / ratio;
                                    top = ue - height;
                                    left = ub;
                                }
                                else
                                {
                                    width = (ue - ud) * ratio;
                                    left = uc - width;
                                    top = ud;
                                }
                                ComputeSelectionFrame(left, (double)uc, top, (double)ue, 1, ve, Gartavan.ImageKit.Win.KindOfEdit.Image, false);
                                marginX = left - m_CursorBounds.Left;
                                // Margins come from the left and top of the measured bounds, next
                                // to the fixed ub and ud.
                                marginY = top - m_CursorBounds.Top;
                            }
                        }
                        left = ub;
                        top = ud;
                        // delta is the larger of the rightward and downward components.
                        delta = Math.Max(ts.bu(x) - ts.bu(origin.X), ts.bv(y) - ts.bv(origin.Y));
                        if (ratio >= 1.0D)
                        {
                            if (wm == true)
                            {
                                right = ts.bu(origin.X) + delta - marginX;
                            }
                            else
                            {
                                right = backScreenRect.Right + delta;
                            }
                            // Minimum width 5 * ratio past left.
                            if (right <= left + 5.0D * ratio)
                            {
                                right = left + 5.0D * ratio;
                            }

                            height = (right - left) / ratio;
                            if (ue > ud && Math.Abs(x - origin.X) < 3 && Math.Abs(y - origin.Y) < 3 && System.Convert.ToInt32((uc - ub) * 1.0D / (ue - ud) * 10.0D) != System.Convert.ToInt32(ratio * 10.0D))
                            {
                                // Resync re-anchors bottom at the pointer-down row less marginY
                                // and places top the height above it.
                                bottom = ts.bv(origin.Y) - marginY;
                                top = bottom - height;
                                ComputeSelectionFrame(left, right, top, bottom, 1, ve, Gartavan.ImageKit.Win.KindOfEdit.Image, false);

                                marginX = left - m_CursorBounds.Left;
                                marginY = top - m_CursorBounds.Top;
                                if (!IsXInImage(m_CursorBounds.Left, 0.0D, yr))
                                {
                                    left = ClampXToImage(left, marginX);
                                    width = (bottom - top) * ratio;
                                    right = left + width;
                                }
                                if (!IsYInImage(m_CursorBounds.Top, 0.0D, yr))
                                {
                                    top = ClampYToImage(top, marginY);
                                    height = (right - left) / ratio;
                                    bottom = top + height;
                                }
                            }
                            else
                            {
                                // Normal path: top stays at ud and bottom sits the height below
                                // it.
                                bottom = top + height;
                            }
                        }
                        else
                        {
                            if (wm == true)
                            {
                                bottom = ts.bv(origin.Y) + delta - marginY;
                            }
                            else
                            {
                                // With wm false, bottom is backScreenRect.Bottom plus delta.
                                bottom = backScreenRect.Bottom + delta;
                            }
                            if (bottom <= top + 5.0D / ratio)
                            {
                                bottom = top + 5.0D / ratio;
                            }

                            width = (bottom - top) * ratio;
                            if (ue > ud && Math.Abs(x - origin.X) < 3 && Math.Abs(y - origin.Y) < 3 && System.Convert.ToInt32((uc - ub) * 1.0D / (ue - ud) * 10.0D) != System.Convert.ToInt32(ratio * 10.0D))
                            {
                                // Resync re-anchors right at the pointer-down column less marginX.
                                right = ts.bu(origin.X) - marginX;
                                left = right - width;
                                ComputeSelectionFrame(left, right, top, bottom, 1, ve, Gartavan.ImageKit.Win.KindOfEdit.Image, false);

                                marginX = left - m_CursorBounds.Left;
                                marginY = top - m_CursorBounds.Top;
                                if (!IsXInImage(m_CursorBounds.Left, 0.0D, yr))
                                {
                                    left = ClampXToImage(left, marginX);
                                    width = (bottom - top) * ratio;
                                    right = left + width;
                                }
                                if (!IsYInImage(m_CursorBounds.Top, 0.0D, yr))
                                {
                                    top = ClampYToImage(top, marginY);
                                    height = (right - left) / ratio;
                                    bottom = top + height;
                                }
                            }
                            else
                            {
                                right = left + width;
                            }
                        }
                        // Clamps run right then bottom. Each rebuilds the other from the ratio,
                        // with left and top fixed.
                        if (!IsXInImage(right, marginX, yr))
                        {
                            right = ClampXToImage(right, marginX);
                            height = (right - left) / ratio;
                            bottom = top + height;
                        }
                        if (!IsYInImage(bottom, marginY, yr))
                        {
                            bottom = ClampYToImage(bottom, marginY);
                            width = (bottom - top) * ratio;
                            right = left + width;
                        }

                        ComputeSelectionFrame(left, right, top, bottom, 1, ve, Gartavan.ImageKit.Win.KindOfEdit.Image, false);

                        if (ve != 0.0F)
                        {
                            marginX = left - m_CursorBounds.Left;
                            marginY = top - m_CursorBounds.Top;
                        }
                        // All four must pass for any field to change.
                        if (IsXInImage(left, marginX, yr) && IsXInImage(right, marginX, yr) && IsYInImage(top, marginY, yr) && IsYInImage(bottom, marginY, yr))
                        {
                            ub = System.Convert.ToInt32(left);
                            ud = System.Convert.ToInt32(top);
                            uc = System.Convert.ToInt32(right);
                            ue = System.Convert.ToInt32(bottom);
                            return;
                        }
                        return;
                    }
                    // Plain corner drag: right and bottom come from the pointer less the margins,
                    // each held at least 5 units past ub and ud.
                    right = ts.bu(x) - marginX;
                    bottom = ts.bv(y) - marginY;
                    if (right <= ub + 5)
                    {
                        right = ub + 5;
                    }
                    if (bottom <= ud + 5)
                    {
                        bottom = ud + 5;
                    }
                    if (IsXInImage(ub, marginX, yr) && IsXInImage(right, marginX, yr))
                    {
                        ue = System.Convert.ToInt32(bottom);
                    }
                    // uc is written under its own test, and control reaches the closing return
                    // either way.
                    if (IsYInImage(bottom, marginY, yr) && IsYInImage(ud, marginY, yr))
                    {
                        uc = System.Convert.ToInt32(right);
                    }
                    return;
            }
        }
    }
}
