/*
 * Rotates, moves and resizes CEdit's edit objects in response to mouse drags. Single-object
 * rotation measures the drag from tp.mouseDownPoint to the current mouse position as an angle
 * delta in vf. Shape-like kinds add that delta to ve; line-like kinds go to RotatePoints, which
 * writes rotated points into ty. SetLineAngle and RotatePointsToAngle set an absolute angle
 * instead of a drag delta. TransformSelection drives group edits over the indices in ur, chooses
 * the operation from ux, and collects move and resize results in tz through ResizeGroupMember.
 * When yo or the matching movePositionToInsideClip flag is set, results are held within
 * 0..tp.X_LEN by 0..tp.Y_LEN.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Gartavan.ImageKit.Win
{
    public partial class CEdit : IDisposable
    {
        /// <summary>
        /// Computes the angle swept about the selected object's center between mouse-down and the
        /// current mouse position, and stores the delta in vf. Each angle comes from Math.Atan of a
        /// slope, so it lies in (-90, 90) degrees. The 90 defaults cover a point level in X with
        /// the center, where the slope is undefined. Example: an Image with center (100,100),
        /// ts.bu/ts.bv start (150,100) and current point (100,150) gives startAngle 0, currentAngle
        /// 90 and vf 90.
        /// </summary>
        private void RotateSelected(int mouseX, int mouseY)
        {
            Point start = tp.mouseDownPoint;
            // Kept so that a rotation rejected by the bounds check below can fall back to the
            // delta from the previous call.
            double previousDelta = vf;
            double startAngle = 90D;
            double currentAngle = 90D;
            PointF center;
            if (IsLineKind(selectedObject.Kind))
            {
                // Objects handled by IsLineKind are centred on the bounding box ub..uc by ud..ue. The
                // rest are centred on the midpoint of their first two draw points.
                center = new PointF(Convert.ToSingle(ub + (uc - ub) / 2), Convert.ToSingle(ud + (ue - ud) / 2));
            }
            else
            {
                // DrawPoints[1] is read unconditionally here, so non-line objects need at least
                // two draw points.
                center = new PointF(Convert.ToSingle(Convert.ToDouble(selectedObject.DrawPoints[0].X) + (Convert.ToDouble(selectedObject.DrawPoints[1].X) - Convert.ToDouble(selectedObject.DrawPoints[0].X)) / 2D), Convert.ToSingle(Convert.ToDouble(selectedObject.DrawPoints[0].Y) + (Convert.ToDouble(selectedObject.DrawPoints[1].Y) - Convert.ToDouble(selectedObject.DrawPoints[0].Y)) / 2D));
            }
            // The start angle is only computed when the start point is not level in X with the
            // center, which avoids a zero divisor in the slope.
            if (center.X != ts.bu(start.X))
            {
                startAngle = (float)(Math.Atan((Convert.ToDouble(ts.bv(start.Y)) - Convert.ToDouble(center.Y)) / (Convert.ToDouble(ts.bu(start.X)) - Convert.ToDouble(center.X))) * 180D / Math.PI);
            }
            if (center.X != ts.bu(mouseX))
            {
                currentAngle = (float)(Math.Atan((Convert.ToDouble(ts.bv(mouseY)) - Convert.ToDouble(center.Y)) / (Convert.ToDouble(ts.bu(mouseX)) - Convert.ToDouble(center.X))) * 180D / Math.PI);
                // Atan cannot tell opposite quadrants apart. For images, text, stamps and filled
                // shapes other than polygons and pen strokes, 180 degrees is added when the mouse
                // is on the other side of the center in X from mouse-down. Example: center
                // (100,100), start (150,100), mouse (50,100): Atan gives 0, the signs of 50 and
                // -50 differ, so currentAngle becomes 180 and vf 180.
                if ((selectedObject.Kind == KindOfEdit.Image || selectedObject.Kind == KindOfEdit.Text || selectedObject.Kind == KindOfEdit.Stamp || (selectedObject.BrushKind != KindOfBrush.None && selectedObject.Kind != KindOfEdit.Polygon && selectedObject.Kind != KindOfEdit.Pen)) && Math.Sign(Convert.ToDouble(ts.bu(start.X)) - Convert.ToDouble(center.X)) != Math.Sign(Convert.ToDouble(ts.bu(mouseX)) - Convert.ToDouble(center.X)))
                {
                    currentAngle += 180D;
                }
            }
            else if (selectedObject.Kind == KindOfEdit.Image || selectedObject.Kind == KindOfEdit.Text || selectedObject.Kind == KindOfEdit.Stamp || selectedObject.BrushKind != KindOfBrush.None)
            {
                // With the mouse level in X with the center, the angle is 270 when the start is
                // left of center and the mouse Y is greater than the center Y, or the start is
                // right of center and the mouse Y is smaller. Every other arrangement gives 90.
                if (ts.bu(start.X) < center.X && ts.bv(mouseY) > center.Y || ts.bu(start.X) > center.X && ts.bv(mouseY) < center.Y)
                {
                    currentAngle = 270D;
                }
                else
                {
                    currentAngle = 90D;
                }
            }
            // vf is measured from the mouse-down angle, not from the previous mouse position.
            vf = currentAngle - startAngle;
            if (IsLineKind(selectedObject.Kind))
            {
                // Line-like kinds rotate their individual points instead of accumulating an angle
                // in ve. RotatePoints reads the vf just stored.
                RotatePoints(mouseX, mouseY);
                return;
            }
            // The rotated bounds are only tested when yo or movePositionToInsideClip_Rotate is
            // set; otherwise any angle is accepted.
            if (yo || movePositionToInsideClip_Rotate)
            {
                RectangleF bounds = new RectangleF(0, 0, 0, 0);
                // Elliptical stamps and filled ellipses are tested with vg, a folded copy of ve.
                // Values in (180, 270] lose 180, values in [-270, -180) gain 180, and the result
                // is taken modulo 360. Example: ve 200 gives vg 20, ve -200 gives -20, and ve 400
                // gives 40.
                if (selectedObject.Kind == KindOfEdit.Stamp && selectedObject.BorderShape == Shape.Ellipse || selectedObject.Kind == KindOfEdit.Ellipse && selectedObject.BrushKind != KindOfBrush.None)
                {
                    if (ve > 180 && ve <= 270)
                    {
                        vg = ve - 180;
                    }
                    else if (ve < -180 && ve >= -270)
                    {
                        vg = ve + 180;
                    }
                    else
                    {
                        vg = ve;
                    }
                    vg = vg % 360;
                    // GetRotatedBounds is given the angle the object would have after this delta,
                    // so the test sees the candidate position and not the current one.
                    bounds = GetRotatedBounds(ub, uc, ud, ue, selectedObject.PenWidth, vg + Convert.ToSingle(vf), selectedObject.Kind);
                }
                else
                {
                    bounds = GetRotatedBounds(ub, uc, ud, ue, selectedObject.PenWidth, ve + Convert.ToSingle(vf), selectedObject.Kind);
                }
                // tp.X_LEN and tp.Y_LEN are used as the right and bottom image limits.
                if (bounds.Left < 0f || bounds.Top < 0f || bounds.Right > tp.X_LEN || bounds.Bottom > tp.Y_LEN)
                {
                    // An out-of-image result swaps the new delta for the previous call's vf, and
                    // that value is still added to ve below.
                    vf = previousDelta;
                }
            }
            // ve changes only after the check, so a rejected delta never reaches it.
            ve += (float)vf;
            // Repeats the folding of ve into vg, so vg matches the angle just stored.
            if (selectedObject.Kind == KindOfEdit.Stamp && selectedObject.BorderShape == Shape.Ellipse || selectedObject.Kind == KindOfEdit.Ellipse && selectedObject.BrushKind != KindOfBrush.None)
            {
                if (ve > 180 && ve <= 270)
                {
                    vg = ve - 180;
                }
                else if (ve < -180 && ve >= -270)
                {
                    vg = ve + 180;
                }
                else
                {
                    vg = ve;
                }
                vg = vg % 360;
            }
        }
        /// <summary>
        /// Rotates every draw point of the selected object by vf degrees about the center of ub..uc
        /// by ud..ue and writes the results into ty. Each point is expressed as an angle and a
        /// signed distance from the center, then placed at pointAngle + vf. The running bounds ug,
        /// uh, ui and uj are only widened here, never reset, so they keep the extreme coordinates
        /// reached.
        /// </summary>
        private void RotatePoints(int mouseX, int mouseY)
        {
            // When ty already holds points, it must hold at least DrawPoints.Length of them,
            // because it is indexed by the same i. This copy is what ty reverts to if the rotation
            // is rejected.
            List<Point> original = new List<Point>();
            for (int i = 0; i < selectedObject.DrawPoints.Length; i++)
            {
                if (ty.Count > 0)
                {
                    original.Add(new Point(ty[i].X, ty[i].Y));
                }
                else
                {
                    original.Add(new Point(selectedObject.DrawPoints[i].X, selectedObject.DrawPoints[i].Y));
                }
            }
            Point start = tp.mouseDownPoint;
            double distance = 0D;
            double pointAngle = 90D;
            float newX = 0F;
            float newY = 0F;
            PointF center = new PointF(Convert.ToSingle(ub + (uc - ub) / 2), Convert.ToSingle(ud + (ue - ud) / 2));
            ty.Clear();
            if (selectedObject.DrawPoints.Length != 0)
            {
                for (int i = 0; i < selectedObject.DrawPoints.Length; i++)
                {
                    // A point level in X with the center gets angle 90 and its signed Y offset as
                    // distance, because the slope would divide by zero.
                    if (selectedObject.DrawPoints[i].X == center.X)
                    {
                        pointAngle = 90D;
                        distance = Convert.ToDouble(selectedObject.DrawPoints[i].Y) - Convert.ToDouble(center.Y);
                    }
                    else
                    {
                        // distance is the X offset divided by the cosine, so it is negative for
                        // points left of the center, and that sign keeps the rotated point on the
                        // correct side. Example without the mirroring branch: center (100,100),
                        // point (50,100) and vf 90 give pointAngle 0, distance -50 and offsets (0,
                        // -50), so the point moves to (100, 50).
                        pointAngle = (float)(Math.Atan((Convert.ToDouble(selectedObject.DrawPoints[i].Y) - Convert.ToDouble(center.Y)) / (Convert.ToDouble(selectedObject.DrawPoints[i].X) - Convert.ToDouble(center.X))) * 180D / Math.PI);
                        distance = (Convert.ToDouble(selectedObject.DrawPoints[i].X) - Convert.ToDouble(center.X)) / Math.Cos(pointAngle * (Math.PI / 180D));
                    }
                    float offsetX = (float)(Math.Cos((vf + pointAngle) * (Math.PI / 180D)) * distance);
                    float offsetY = (float)(Math.Sin((vf + pointAngle) * (Math.PI / 180D)) * distance);
                    // Uses the same side test as RotateSelected. If the mouse has crossed the
                    // center in X from the mouse-down side, or is level with it on the opposite
                    // side in Y, the offsets are subtracted, which turns every point a further 180
                    // degrees.
                    if (ts.bu(mouseX) == center.X && (ts.bu(start.X) < center.X && ts.bv(mouseY) > center.Y || ts.bu(start.X) > center.X && ts.bv(mouseY) < center.Y) || (ts.bu(mouseX) != center.X && Math.Sign(Convert.ToDouble(ts.bu(start.X)) - Convert.ToDouble(center.X)) != Math.Sign(Convert.ToDouble(ts.bu(mouseX)) - Convert.ToDouble(center.X))))
                    {
                        newX = center.X - offsetX;
                        newY = center.Y - offsetY;
                    }
                    else
                    {
                        newX = center.X + offsetX;
                        newY = center.Y + offsetY;
                    }
                    // Convert.ToInt32 rounds halves to even, so a coordinate of 2.5 becomes 2 and
                    // 3.5 becomes 4.
                    ty.Add(new Point(Convert.ToInt32(newX), Convert.ToInt32(newY)));
                    // The running bounds start from whatever ug..uj held on entry and only move
                    // outward.
                    if (newX < ug)
                    {
                        ug = Convert.ToInt32(newX);
                    }
                    if (newX > uh)
                    {
                        uh = Convert.ToInt32(newX);
                    }
                    if (newY < ui)
                    {
                        ui = Convert.ToInt32(newY);
                    }
                    if (newY > uj)
                    {
                        uj = Convert.ToInt32(newY);
                    }
                }
            }
            // selectedObject.PenWidth / 2 is computed before it is stored as a double, so an integer pen width
            // loses its half. For example, a width of 3 gives 1.
            double halfPen = selectedObject.PenWidth / 2;
            if (yo || movePositionToInsideClip_Rotate)
            {
                // Tests the widened running bounds, grown by half the pen width, against the
                // image. On failure ty reverts to the copy taken at entry.
                if (Convert.ToDouble(ug) - halfPen < 0D || Convert.ToDouble(ui) - halfPen < 0D || Convert.ToDouble(uh) + halfPen > tp.X_LEN || Convert.ToDouble(uj) + halfPen > tp.Y_LEN)
                {
                    ty.Clear();
                    ty = original;
                }
            }
            // For a single line, ve records vf plus the angle of the last point processed. The
            // value is passed through ToString with the argument from aa.ag.bjh() and parsed back.
            // Vertical results snap to -90 or 90 and horizontal ones to 0 or 180, depending on the
            // order of the two points. Other lines move ve by 180 when its sign disagrees with the
            // Y order of the points. ty[0] and ty[1] are read, so the line needs two points.
            if (selectedObject.Kind == KindOfEdit.Line)
            {
                ve = Convert.ToSingle(Convert.ToDouble((vf + pointAngle).ToString(aa.ag.bjh())));
                if (ty[0].X == ty[1].X)
                {
                    if (ty[0].Y > ty[1].Y)
                    {
                        ve = -90f;
                        return;
                    }
                    if (ty[0].Y < ty[1].Y && ve < 0f)
                    {
                        ve = 90f;
                        return;
                    }
                }
                else if (ty[0].Y == ty[1].Y)
                {
                    if (ty[0].X < ty[1].X)
                    {
                        ve = 0f;
                        return;
                    }
                    if (ty[0].X > ty[1].X)
                    {
                        ve = 180f;
                        return;
                    }
                }
                else
                {
                    if (ty[0].Y > ty[1].Y && ve > 0f)
                    {
                        ve -= 180f;
                        return;
                    }
                    if (ty[0].Y < ty[1].Y && ve < 0f)
                    {
                        ve += 180f;
                        return;
                    }
                }
            }
            else
            {
                // Every other kind carries its rotation in the points themselves, so ve is reset
                // to 0.
                ve = 0f;
            }
        }
        /// <summary>
        /// Places the selected line's two endpoints in ty at an absolute angle, keeping the line's
        /// midpoint and half-length, and stores the angle in ve. Example: draw points (0,0) and
        /// (100,0) give center (50,0) and radius 50. Angle 90 then gives halfWidth near 0 and
        /// halfHeight 50, so ty becomes (50,-50) and (50,50).
        /// </summary>
        private void SetLineAngle(float angle)
        {
            double radius = 0D;
            double lineAngle = 90D;
            float halfWidth = 0F;
            float halfHeight = 0F;
            float x1 = 0F;
            float y1 = 0F;
            float x2 = 0F;
            float y2 = 0F;
            PointF center = new PointF(Convert.ToSingle(Convert.ToDouble(selectedObject.DrawPoints[0].X) + (Convert.ToDouble(selectedObject.DrawPoints[1].X) - Convert.ToDouble(selectedObject.DrawPoints[0].X)) / 2D), Convert.ToSingle(Convert.ToDouble(selectedObject.DrawPoints[0].Y) + (Convert.ToDouble(selectedObject.DrawPoints[1].Y) - Convert.ToDouble(selectedObject.DrawPoints[0].Y)) / 2D));
            if (selectedObject.DrawPoints[1].X != selectedObject.DrawPoints[0].X)
            {
                lineAngle = (float)(Math.Atan((Convert.ToDouble(selectedObject.DrawPoints[1].Y) - Convert.ToDouble(selectedObject.DrawPoints[0].Y)) / (Convert.ToDouble(selectedObject.DrawPoints[1].X) - Convert.ToDouble(selectedObject.DrawPoints[0].X))) * 180D / Math.PI);
            }
            if (selectedObject.DrawPoints[0].X == selectedObject.DrawPoints[1].X)
            {
                // A vertical line's half-length is the Y distance from point 1 to the center. Any
                // other line uses the X offset divided by the cosine of its slope angle.
                radius = Math.Abs(Convert.ToDouble(selectedObject.DrawPoints[1].Y) - Convert.ToDouble(center.Y));
            }
            else
            {
                radius = Math.Abs((Convert.ToDouble(selectedObject.DrawPoints[1].X) - Convert.ToDouble(center.X)) / Math.Cos(lineAngle * (Math.PI / 180D)));
            }
            // The remainder keeps the sign of angle, so it lies in (-360, 360), and the range
            // tests below cover both signs.
            angle = (float)(angle % 360D);
            halfWidth = Math.Abs((float)(Math.Cos(angle * (Math.PI / 180D)) * radius));
            halfHeight = Math.Abs((float)(Math.Sin(angle * (Math.PI / 180D)) * radius));
            // Where the cosine is positive, point 0 takes the smaller X; otherwise it takes the
            // larger. Exactly ±90 and ±270 take the second branch, where halfWidth is near zero.
            if (angle > -90f && angle < 90f || (angle > 270f && angle < 360f || (angle < -270f && angle > -360f)))
            {
                x1 = Convert.ToInt32(center.X - halfWidth);
                x2 = x1 + Convert.ToInt32(halfWidth * 2f);
            }
            else
            {
                x1 = Convert.ToInt32(center.X + halfWidth);
                x2 = x1 - Convert.ToInt32(halfWidth * 2f);
            }
            // Where the sine is positive, point 0 takes the smaller Y. x2 and y2 are built from
            // the rounded x1 and y1 plus the rounded full span, so the span is rounded once.
            if (angle > 0f && angle < 180f || (angle < -180f && angle > -360f))
            {
                y1 = Convert.ToInt32(center.Y - halfHeight);
                y2 = y1 + Convert.ToInt32(halfHeight * 2f);
            }
            else
            {
                y1 = Convert.ToInt32(center.Y + halfHeight);
                y2 = y1 - Convert.ToInt32(halfHeight * 2f);
            }
            ty.Clear();
            ty.Add(new Point(Convert.ToInt32(x1), Convert.ToInt32(y1)));
            ty.Add(new Point(Convert.ToInt32(x2), Convert.ToInt32(y2)));
            // Goes through the same ToString and parse round trip with aa.ag.bjh() as RotatePoints
            // uses for ve.
            ve = Convert.ToSingle(Convert.ToDouble(angle.ToString(aa.ag.bjh())));
        }
        /// <summary>
        /// Rotates the draw points by an absolute angle about the center of ub..uc by ud..ue and
        /// writes them into ty. It starts from DrawPoints rather than ty, so two calls with the
        /// same angle give the same points. Unlike RotatePoints, it has no mouse side test, so
        /// offsets are always added, and its bounds test ignores pen width. A rejected result
        /// reverts ty to its content at entry, which may be empty. ve is always reset to 0 because
        /// the angle lives in the points.
        /// </summary>
        private void RotatePointsToAngle(float angle)
        {
            List<Point> original = new List<Point>();
            for (int i = 0; i < ty.Count; i++)
            {
                original.Add(new Point(ty[i].X, ty[i].Y));
            }
            double distance = 0D;
            double pointAngle = 90D;
            float newX = 0F;
            float newY = 0F;
            angle = (float)(angle % 360D);
            PointF center = new PointF(Convert.ToSingle(ub + (uc - ub) / 2), Convert.ToSingle(ud + (ue - ud) / 2));
            ty.Clear();
            if (selectedObject.DrawPoints.Length != 0)
            {
                for (int i = 0; i < selectedObject.DrawPoints.Length; i++)
                {
                    if (selectedObject.DrawPoints[i].X == center.X)
                    {
                        pointAngle = 90D;
                        distance = Convert.ToDouble(selectedObject.DrawPoints[i].Y) - Convert.ToDouble(center.Y);
                    }
                    else
                    {
                        // Same angle and signed-distance decomposition as RotatePoints. The sign
                        // of distance keeps points left of the center on their side.
                        pointAngle = (float)(Math.Atan((Convert.ToDouble(selectedObject.DrawPoints[i].Y) - Convert.ToDouble(center.Y)) / (Convert.ToDouble(selectedObject.DrawPoints[i].X) - Convert.ToDouble(center.X))) * 180D / Math.PI);
                        distance = (Convert.ToDouble(selectedObject.DrawPoints[i].X) - Convert.ToDouble(center.X)) / Math.Cos(pointAngle * (Math.PI / 180D));
                    }
                    float offsetX = (float)(Math.Cos((angle + pointAngle) * (Math.PI / 180D)) * distance);
                    float offsetY = (float)(Math.Sin((angle + pointAngle) * (Math.PI / 180D)) * distance);
                    newX = center.X + offsetX;
                    newY = center.Y + offsetY;
                    ty.Add(new Point(Convert.ToInt32(newX), Convert.ToInt32(newY)));
                    if (newX < ug)
                    {
                        ug = Convert.ToInt32(newX);
                    }
                    if (newX > uh)
                    {
                        uh = Convert.ToInt32(newX);
                    }
                    if (newY < ui)
                    {
                        ui = Convert.ToInt32(newY);
                    }
                    if (newY > uj)
                    {
                        uj = Convert.ToInt32(newY);
                    }
                }
            }
            if (yo || movePositionToInsideClip_Rotate)
            {
                // The running bounds are compared with 0 and tp.X_LEN/tp.Y_LEN without any
                // allowance for pen width.
                if (ug < 0 || ui < 0 || uh > tp.X_LEN || uj > tp.Y_LEN)
                {
                    ty.Clear();
                    ty = original;
                }
            }
            ve = 0f;
        }
        /// <summary>
        /// The setter keeps the value at least ace and at least 10. Example: with ace 20, setting
        /// 15 stores 20. With ace 10, setting 5 stores 10 and setting 30 stores 30. If ace held 5,
        /// setting 7 would still store 10.
        /// </summary>
        public int MultiResizeMinWidth
        {
            get
            {
                return acc;
            }
            set
            {
                if (value < ace)
                {
                    acc = ace;
                    return;
                }
                if (value > 10)
                {
                    acc = value;
                    return;
                }
                acc = 10;
            }
        }
        /// <summary>
        /// Unlike the width, the minimum height is not tied to acf. Any value of 10 or less stores
        /// 10.
        /// </summary>
        public int MultiResizeMinHeight
        {
            get
            {
                return acd;
            }
            set
            {
                if (value > 10)
                {
                    acd = value;
                    return;
                }
                acd = 10;
            }
        }
        /// <summary>
        /// Values of 10 or less store 10. MultiResizeMinWidth reads this field as its lower bound,
        /// but setting it here does not raise an acc that is already stored.
        /// </summary>
        public int MultiResizeMinWidthEachObject
        {
            get
            {
                return ace;
            }
            set
            {
                if (value > 10)
                {
                    ace = value;
                    return;
                }
                ace = 10;
            }
        }
        /// <summary>
        /// Values of 10 or less store 10. No other property shown here reads acf.
        /// </summary>
        public int MultiResizeMinHeightEachObject
        {
            get
            {
                return acf;
            }
            set
            {
                if (value > 10)
                {
                    acf = value;
                    return;
                }
                acf = 10;
            }
        }
        /// <summary>
        /// Applies the group operation chosen by ux to every object index in ur. Mode 1 moves;
        /// modes 21, 22, 31, 32 and 41 to 44 resize against a frame cached in acb; modes 51 to 54
        /// rotate about the group box. Any other mode does nothing beyond the resets at the top.
        /// Move and resize results go into tz as one list per member through ResizeGroupMember.
        /// Rotation fills a fresh acp through AddRotatedObjectPoints. va ends true only on the
        /// resize path.
        /// </summary>
        internal void TransformSelection(int mouseX, int mouseY)
        {
            // When tp.sourceView is active and tp.rn is set, the selection and points are copied from it
            // instead of being computed.
            if (tp.sourceView != null && tp.rn)
            {
                ur = tp.sourceView.mz.ur;
                tz = tp.sourceView.mz.tz;
                return;
            }
            Point start = tp.mouseDownPoint;
            // tz is cleared for every mode except 59, 111 and 234, which keep the lists already
            // collected.
            if (ux != 59 && ux != 111 && ux != 234)
            {
                tz.Clear();
            }
            va = false;
            int offsetX, offsetY, width, height;
            PointF center;
            double startAngle, currentAngle;
            int mode = ux;
            switch (mode)
            {
                // Mode 1 moves the group. The mouse is clamped so that the group's box, offset
                // from the grab point moveOnMouseDownX,moveOnMouseDownY, stays inside the image.
                case 1:
                    // Example: ug 100, uh 300 and moveOnMouseDownX 250 give offsetX 50 and width
                    // 200. mouseX is then held between ts.bw(150) and ts.bw(X_LEN - 50). Y is
                    // handled the same way with ui, uj, moveOnMouseDownY and Y_LEN.
                    offsetX = Convert.ToInt32(Convert.ToDouble(uh) - Convert.ToDouble(moveOnMouseDownX));
                    offsetY = Convert.ToInt32(Convert.ToDouble(uj) - Convert.ToDouble(moveOnMouseDownY));
                    width = Convert.ToInt32(Convert.ToDouble(uh) - Convert.ToDouble(ug));
                    height = Convert.ToInt32(Convert.ToDouble(uj) - Convert.ToDouble(ui));
                    if (yo || movePositionToInsideClip_Move)
                    {
                        // ClampXToDisplay runs first and the box limits after it, so the box
                        // limits win when the two disagree.
                        mouseX = ClampXToDisplay(mouseX, Convert.ToDouble(0));
                        if (mouseX < ts.bw(width - offsetX))
                        {
                            mouseX = ts.bw(width - offsetX);
                        }
                        if (mouseX > ts.bw((int)Convert.ToDouble(tp.X_LEN - offsetX)))
                        {
                            mouseX = ts.bw((int)Convert.ToDouble(tp.X_LEN - offsetX));
                        }
                        mouseY = ClampYToDisplay(mouseY, Convert.ToDouble(0));
                        if (mouseY < ts.bx(height - offsetY))
                        {
                            mouseY = ts.bx(height - offsetY);
                        }
                        if (mouseY > ts.bx((int)Convert.ToDouble(tp.Y_LEN - offsetY)))
                        {
                            mouseY = ts.bx((int)Convert.ToDouble(tp.Y_LEN - offsetY));
                        }
                    }
                    for (int i = 0; i < ur.Count; i++)
                    {
                        ResizeGroupMember(ur[i], mouseX, mouseY);
                    }
                    break;
                default:
                    if (!(mode == 21 || mode == 22 || mode == 31 || mode == 32 || mode == 41 || mode == 42 || mode == 43 || mode == 44))
                    {
                        if (mode == 51 || mode == 52 || mode == 53 || mode == 54)
                        {
                            // Uses the same angle logic as RotateSelected, but about the center of
                            // the group box ug..uh by ui..uj. Here the 180-degree correction
                            // applies whatever the member kinds. Example: a box 0..200 by 0..100
                            // has center (100,50). A start of (200,50) and a mouse at (0,50) both
                            // give Atan 0, the signs differ, so 180 is added and acm becomes 180.
                            center = new PointF(Convert.ToSingle(Convert.ToDouble(ug) + (Convert.ToDouble(uh) - Convert.ToDouble(ug)) / 2), Convert.ToSingle(Convert.ToDouble(ui) + (Convert.ToDouble(uj) - Convert.ToDouble(ui)) / 2));
                            startAngle = 90D;
                            currentAngle = 90D;
                            if (center.X != ts.bu(start.X))
                            {
                                startAngle = (float)(Math.Atan((Convert.ToDouble(ts.bv(start.Y)) - Convert.ToDouble(center.Y)) / (Convert.ToDouble(ts.bu(start.X)) - Convert.ToDouble(center.X))) * 180D / Math.PI);
                            }
                            if (center.X != ts.bu(mouseX))
                            {
                                currentAngle = (float)(Math.Atan((Convert.ToDouble(ts.bv(mouseY)) - Convert.ToDouble(center.Y)) / (Convert.ToDouble(ts.bu(mouseX)) - Convert.ToDouble(center.X))) * 180D / Math.PI);
                                if (Math.Sign(Convert.ToDouble(ts.bu(start.X)) - Convert.ToDouble(center.X)) != Math.Sign(Convert.ToDouble(ts.bu(mouseX)) - Convert.ToDouble(center.X)))
                                {
                                    currentAngle += 180D;
                                }
                            }
                            else if (ts.bu(start.X) < center.X && ts.bv(mouseY) > center.Y || ts.bu(start.X) > center.X && ts.bv(mouseY) < center.Y)
                            {
                                currentAngle = 270D;
                            }
                            else
                            {
                                currentAngle = 90D;
                            }
                            // acp is recreated so that AddRotatedObjectPoints starts from an empty list for each
                            // move.
                            acm = currentAngle - startAngle;
                            acp = new List<List<Point>>();
                            for (int i = 0; i < ur.Count; i++)
                            {
                                AddRotatedObjectPoints(i, mouseX, mouseY);
                            }
                        }
                    }
                    else
                    {
                        va = true;
                        // The group frame is taken once per drag from m_CursorRect, inset by 10 on each
                        // side, and its aspect ratio is cached. ach turns on if any member must
                        // keep its proportions.
                        if (acb == Rectangle.Empty)
                        {
                            acb = new Rectangle(m_CursorRect.Left + 10, m_CursorRect.Top + 10, m_CursorRect.Width - 20, m_CursorRect.Height - 20);
                            // Multiplying by 1D makes this a floating division. Example: a 200 by
                            // 100 frame gives aci 2.0. A frame of height 0 gives Infinity or NaN
                            // rather than an exception.
                            aci = acb.Width * 1D / acb.Height;
                            int objectIndex = 0;
                            for (int i = 0; i < ur.Count; i++)
                            {
                                objectIndex = ur[i];
                                // ach is only ever set to true in this method, never back to
                                // false. xe alone is enough to set it.
                                if (ach == false)
                                {
                                    if (xe || (tx[objectIndex].Kind == KindOfEdit.Image && tx[objectIndex].AspectRatio == true || ((tx[objectIndex].Kind == KindOfEdit.Text || tx[objectIndex].Kind == KindOfEdit.Stamp) && tx[objectIndex].WordWrap == false)))
                                    {
                                        ach = true;
                                    }
                                }
                            }
                        }
                        // This path clamps when yr is set, rather than
                        // movePositionToInsideClip_Move, and it applies only the display clamps,
                        // not the box limits of mode 1.
                        if (yo || yr)
                        {
                            mouseX = ClampXToDisplay(mouseX, Convert.ToDouble(0));
                            mouseY = ClampYToDisplay(mouseY, Convert.ToDouble(0));
                        }
                        try
                        {
                            for (int i = 0; i < ur.Count; i++)
                            {
                                ResizeGroupMember(ur[i], mouseX, mouseY);
                            }
                        }
                        catch
                        {
                            // Any exception from a member resize clears the draw points and resets
                            // acb to Empty. The next call therefore rebuilds the frame and aspect
                            // ratio from m_CursorRect.
                            ClearDrawPoints();
                            acb = Rectangle.Empty;
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// Computes new points for one object, found by index in tx, and appends them to tz, so tz
        /// gains one list per call in the order of ur. Before dispatching, it records in
        /// tp.dragOffsetX/Y the distance from the grab point to the object's right and bottom
        /// bounds. Example: if GetBounds reports right 120 and moveOnMouseDownX is 100, dragOffsetX
        /// is 20. The position of the default label among the cases does not affect which case
        /// matches.
        /// </summary>
        private void ResizeGroupMember(int index, int mouseX, int mouseY)
        {
            EDIT_OBJECT editObject = tx[index];
            List<Point> points = new List<Point>();
            int left = 0;
            int right = 0;
            int top = 0;
            int bottom = 0;
            GetBounds(editObject.DrawPoints, ref left, ref right, ref top, ref bottom);
            tp.dragOffsetX = right - moveOnMouseDownX;
            tp.dragOffsetY = bottom - moveOnMouseDownY;
            switch (editObject.Kind)
            {
                case KindOfEdit.Line:
                case KindOfEdit.Polyline:
                case KindOfEdit.Polygon:
                case KindOfEdit.Pen:
                    points = AdjustEditObjectPoints(index, mouseX, mouseY);
                    break;
                default:
                    points = GetShapeResizeCorners(index, mouseX, mouseY);
                    break;
                case KindOfEdit.Text:
                case KindOfEdit.Stamp:
                    points = GetTextResizeCorners(index, mouseX, mouseY);
                    break;
                case KindOfEdit.Image:
                    points = GetRectVertex(index, mouseX, mouseY);
                    break;
            }
            tz.Add(points);
        }
    }
}
