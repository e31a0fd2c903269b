/*
 * Computes the rectangle a shape from tx should take while one of its edge or corner handles is
 * dragged, and returns it as a top-left point and a bottom-right point. GetShapeResizeCorners
 * picks a case from the value of ux and passes the mouse position through ts.bu or ts.bv, shifted
 * by 10. It clamps the result against the rectangle acb and the limits acc and acd. It then scales
 * the shape's DrawPoints by the ratio of the new span of acb to its old span, anchored on the
 * opposite side of acb. For shapes whose Angle falls in the rotated ranges, the factor from a
 * horizontal drag is applied to the Y extent and the vertical factor to the X extent, and the box
 * is translated so its center follows. When ach is set, the corner cases hand the work to
 * GetTextDrawRectangle.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Gartavan.ImageKit;
namespace Gartavan.ImageKit.Win
{
	public partial class CEdit : IDisposable
        {
            /// <summary>
            /// Returns two points, (left, top) then (right, bottom), for tx[objectIndex] as it
            /// would be if the handle picked by ux were dragged to (mouseX, mouseY). Every case
            /// reads the shape's current DrawPoints together with acb, acc, acd, ace, acf and ach,
            /// so those must already describe the drag in progress. If ux matches none of the
            /// cases, all four edges stay 0 and the list holds two (0,0) points.
            /// </summary>
            private List<Point> GetShapeResizeCorners(int objectIndex, int mouseX, int mouseY)
            {
                // 需要调整的临时对象
                EDIT_OBJECT editObject = tx[objectIndex];
                // Filled only after the switch, so every branch has to deliver its outcome through
                // the four locals left, right, top and bottom.
                List<Point> result = new List<Point>();
                // 真实像素点
                Point[] points = editObject.DrawPoints;
                // Midpoint in floating point, so odd sizes keep their half pixel: points (10,20)
                // and (15,40) give a center of (12.5, 30). The rotated branches scale about this
                // point and re-center their minimum sizes on it.
                PointF center = new PointF((float)(points[0].X + (points[1].X - points[0].X) / 2.0), (float)(points[0].Y + (points[1].Y - points[0].Y) / 2.0));
                // scaledCenterX and scaledCenterY hold where the center lands after scaling toward
                // the fixed side of acb. offsetX and offsetY hold the gap between that point and
                // the current center, and are used to move the box so it follows the scaled center
                // instead of growing about its own middle.
                double scaledCenterX = 0.0;
                double scaledCenterY = 0.0;
                double offsetX = 0.0;
                double offsetY = 0.0;
                bool isRotated = false; // 标记旋转水平还是垂直调整
                // 判断角度是水平还是垂直
                if (Math.Abs(editObject.Angle % 360) > 45 && Math.Abs(editObject.Angle % 360) < 135 || Math.Abs(editObject.Angle % 360) > 225 && Math.Abs(editObject.Angle % 360) < 315)
                {
                    // The ranges are open, so Angle 45, 135, 225 and 315 count as not rotated. The
                    // remainder keeps the sign of Angle and Math.Abs folds it, so -100 gives 100
                    // and is rotated, while 400 gives 40 and is not. && binds tighter than ||, so
                    // the test is two separate intervals.
                    isRotated = true;
                }
                // Each case fills all four. The edge cases copy the axis they leave alone straight
                // from points, while the corner cases compute both axes.
                int left = 0;
                int right = 0;
                int top = 0; //边工具的像素坐标
                int bottom = 0;
                // 边调整单独考虑
                float halfPen = 0;
                // 加上画笔绘制时画笔宽度中心线
                if (editObject.PenWidth > 1)
                {
                    // halfPen stays 0 for PenWidth 1 or less, so thin strokes are scaled by their
                    // centerline alone. For wider pens the formulas push each edge out by halfPen
                    // before scaling and pull it back after. That scales the outer edge of the
                    // stroke while the stroke keeps its width. PenWidth 5 gives 2.5.
                    halfPen = (float)(editObject.PenWidth / 2.0);
                }
                // The dragged edge's position after ts.bu or ts.bv, moved 10 toward the fixed side
                // of acb, then clamped by each case.
                float newX;
                float newY;
                // The value of ux picks which case below runs; each case label carries a comment
                // naming the edge or corner it handles.
                switch (ux)
                {
                    #region 图像在工作区的所有的编辑框工具坐标值
                    // acb.Right stays fixed and the scale factor is k = (acb.Right - newX) /
                    // acb.Width. With acb.Right 200, acb.Width 100 and newX 150, k is 0.5, so the
                    // box is pulled halfway toward x = 200. A zero acb.Width makes every ratio
                    // below non-finite, and Convert.ToInt32 then throws OverflowException.
                    case 21:
                        // 左边工具
                        newX = ts.bu((float)mouseX) + 10;
                        // 调整限制
                        if (acb.Width < acc && newX >= acb.Right - acb.Width)
                        {
                            // newX may not pass acb.Right - min(acb.Width, acc). When acb.Width is
                            // below acc, the limit is acb.Right - acb.Width, so k never drops
                            // below 1 and the box can only grow. A newX left of that limit gives k
                            // above 1 and widens the box.
                            newX = acb.Right - acb.Width;
                        }
                        else if (acb.Width >= acc && newX >= acb.Right - acc)
                        {
                            // Otherwise k bottoms out at acc / acb.Width; width 100 and acc 20
                            // stop newX at 180 and k at 0.2. Without the first branch, a narrow
                            // acb would hit this cap instead, forcing k up to acc / acb.Width and
                            // making the box jump larger as soon as the drag starts.
                            newX = acb.Right - acc;
                        }
                        // k still comes from the horizontal drag, but here it scales the Y extent,
                        // while X is only translated.
                        if (isRotated)
                        {
                            // The center is scaled toward acb.Right by k and the whole box is
                            // shifted by the difference, so left and right keep their spacing.
                            // Example: acb.Right 200, k 0.5 and center.X 150 give scaledCenterX
                            // 175 and offsetX -25, so both X edges move 25 to the right.
                            scaledCenterX = acb.Right - (acb.Right - center.X) / (acb.Width * 1.0) * (acb.Right - newX);
                            offsetX = center.X - scaledCenterX;
                            left = Convert.ToInt32(points[0].X - offsetX);
                            right = Convert.ToInt32(points[1].X - offsetX);
                            // acb.Right appears in the Y formulas but cancels against offsetY. The
                            // next two lines reduce to top = center.Y - (center.Y - points[0].Y +
                            // halfPen) * k and bottom = center.Y + (points[1].Y + halfPen -
                            // center.Y) * k. For example, center.Y 50, points[0].Y 30, halfPen 0
                            // and k 0.5 give top 40.
                            scaledCenterY = acb.Right - (acb.Right - center.Y) / (acb.Width * 1.0) * (acb.Right - newX);
                            offsetY = center.Y - scaledCenterY;
                            top = Convert.ToInt32(acb.Right - (acb.Right - points[0].Y + halfPen) / (acb.Width * 1.0) * (acb.Right - newX) + offsetY);
                            bottom = Convert.ToInt32(acb.Right - (acb.Right - points[1].Y - halfPen) / (acb.Width * 1.0) * (acb.Right - newX) + offsetY);
                            // Moving top down and bottom up by halfPen turns the scaled outer
                            // stroke edges back into centerline coordinates, so the stroke width
                            // is kept while the box scales.
                            top = Convert.ToInt32(top + halfPen);
                            bottom = Convert.ToInt32(bottom - halfPen);
                            // Three minimum-size rules follow, checked in order and all centered
                            // on center.Y. If ace is no more than the pen width and the box has
                            // shrunk to it, the box becomes exactly halfPen either side of center.
                            // If the shape was already shorter than ace, it may not shrink below
                            // its own height. Otherwise it may not go below ace - 2 * halfPen.
                            // Growth is not limited here.
                            if (ace <= halfPen * 2.0 && bottom - top <= halfPen * 2.0)
                            {
                                top = Convert.ToInt32(center.Y - halfPen);
                                bottom = Convert.ToInt32(center.Y + halfPen);
                            }
                            else
                            {
                                // Example: an original height of 20 under ace 30, dragged down to
                                // 12, goes back to 20 around center.Y 50, giving top 40 and bottom
                                // 60.
                                if (points[1].Y - points[0].Y < ace && bottom - top <= points[1].Y - points[0].Y)
                                {
                                    top = Convert.ToInt32(center.Y - (points[1].Y - points[0].Y) / 2.0);
                                    bottom = Convert.ToInt32(center.Y + (points[1].Y - points[0].Y) / 2.0);
                                }
                                else
                                {
                                    // Example: height 60, ace 30 and halfPen 2 set a floor of 26,
                                    // so center.Y 50 gives top 37 and bottom 63.
                                    if (points[1].Y - points[0].Y >= ace && bottom - top <= ace - halfPen * 2.0)
                                    {
                                        top = Convert.ToInt32(center.Y - (ace - halfPen * 2.0) / 2.0);
                                        bottom = Convert.ToInt32(center.Y + (ace - halfPen * 2.0) / 2.0);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Each X edge is scaled toward acb.Right by k from its outer stroke
                            // edge. Example: acb.Right 200, k 0.5, points 120 and 180 and halfPen
                            // 2 give left = 200 - 82 * 0.5 = 159 and right = 200 - 18 * 0.5 = 191.
                            // These become 161 and 189 after the pull-in.
                            left = Convert.ToInt32(acb.Right - (acb.Right - (points[0].X - halfPen)) / (acb.Width * 1.0) * (acb.Right - newX));
                            right = Convert.ToInt32(acb.Right - (acb.Right - (points[1].X + halfPen)) / (acb.Width * 1.0) * (acb.Right - newX));
                            // Convert.ToInt32 rounds halves to even, so with a fractional halfPen
                            // the edge can shift by half a pixel: 159 + 2.5 becomes 162.
                            left = Convert.ToInt32(left + halfPen);
                            right = Convert.ToInt32(right - halfPen);
                            // These rules match the rotated ones but keep right fixed and move
                            // left, because right lies on the acb.Right side. The first rule makes
                            // the width exactly 2 * halfPen.
                            if (ace <= halfPen * 2.0 && right - left <= halfPen * 2.0)
                            {
                                left = Convert.ToInt32(right - halfPen * 2.0);
                            }
                            else
                            {
                                // A shape narrower than ace keeps its width: an original width of
                                // 15 under ace 30, with a computed width of 10, gives left = right
                                // - 15.
                                if (points[1].X - points[0].X < ace && right - left <= points[1].X - points[0].X)
                                {
                                    left = Convert.ToInt32(right - (points[1].X - points[0].X));
                                }
                                else
                                {
                                    // Wider shapes stop at ace - 2 * halfPen: ace 30 and halfPen 2
                                    // force left = right - 26 whenever the computed width is 26 or
                                    // less.
                                    if (points[1].X - points[0].X >= ace && right - left <= ace - halfPen * 2.0)
                                    {
                                        left = Convert.ToInt32(right - ace + halfPen * 2.0);
                                    }
                                }
                            }
                            // A left-edge drag leaves the vertical extent unchanged.
                            top = points[0].Y;
                            bottom = points[1].Y;
                        }
                        break;
                    // The mirror of case 21, with acb.Left fixed and k = (newX - acb.Left) /
                    // acb.Width. With acb.Left 100, acb.Width 100 and newX 150, k is 0.5.
                    case 22:
                        // 右边
                        newX = ts.bu((float)mouseX) - 10;
                        // newX may not go below acb.Left + min(acb.Width, acc). That keeps k at 1
                        // or more when acb is narrower than acc, and at acc / acb.Width or more
                        // otherwise. For example, acb.Left 100, width 100 and acc 20 stop newX at
                        // 120.
                        if (acb.Width < acc && newX <= acb.Left + acb.Width)
                        {
                            newX = acb.Left + acb.Width;
                        }
                        else if (acb.Width >= acc && newX <= acb.Left + acc)
                        {
                            newX = acb.Left + acc;
                        }
                        if (isRotated)
                        {
                            // The center is scaled away from acb.Left and the box is translated.
                            // center.X 150, acb.Left 100 and k 0.5 give scaledCenterX 125 and
                            // offsetX -25, so both X edges move 25 to the left.
                            scaledCenterX = (center.X - acb.Left) / (acb.Width * 1.0) * (newX - acb.Left) + acb.Left;
                            offsetX = scaledCenterX - center.X;
                            left = Convert.ToInt32(points[0].X + offsetX);
                            right = Convert.ToInt32(points[1].X + offsetX);
                            // As in case 21, the anchor cancels: top and bottom reduce to center.Y
                            // + (points[0].Y - halfPen - center.Y) * k and center.Y + (points[1].Y
                            // + halfPen - center.Y) * k, so Y is scaled about center.Y.
                            scaledCenterY = (center.Y - acb.Left) / (acb.Width * 1.0) * (newX - acb.Left) + acb.Left;
                            offsetY = center.Y - scaledCenterY;
                            top = Convert.ToInt32((points[0].Y - halfPen - acb.Left) / (acb.Width * 1.0) * (newX - acb.Left) + acb.Left + offsetY);
                            bottom = Convert.ToInt32((points[1].Y + halfPen - acb.Left) / (acb.Width * 1.0) * (newX - acb.Left) + acb.Left + offsetY);
                            top = Convert.ToInt32(top + halfPen);
                            bottom = Convert.ToInt32(bottom - halfPen);
                            // The height floors are the same as for the rotated left edge, so a
                            // drag on either horizontal side gives the same minimum.
                            if (ace <= halfPen * 2.0 && bottom - top <= halfPen * 2.0)
                            {
                                top = Convert.ToInt32(center.Y - halfPen);
                                bottom = Convert.ToInt32(center.Y + halfPen);
                            }
                            else
                            {
                                if (points[1].Y - points[0].Y < ace && bottom - top <= points[1].Y - points[0].Y)
                                {
                                    top = Convert.ToInt32(center.Y - (points[1].Y - points[0].Y) / 2.0);
                                    bottom = Convert.ToInt32(center.Y + (points[1].Y - points[0].Y) / 2.0);
                                }
                                else
                                {
                                    if (points[1].Y - points[0].Y >= ace && bottom - top <= ace - halfPen * 2f)
                                    {
                                        top = Convert.ToInt32(center.Y - (ace - halfPen * 2.0) / 2.0);
                                        bottom = Convert.ToInt32(center.Y + (ace - halfPen * 2.0) / 2.0);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Each X edge is scaled away from acb.Left by k. Example: acb.Left
                            // 100, k 0.5, points 120 and 180 and halfPen 0 give left 110 and right
                            // 140.
                            left = Convert.ToInt32((points[0].X - halfPen - acb.Left) / (acb.Width * 1.0) * (newX - acb.Left) + acb.Left);
                            right = Convert.ToInt32((points[1].X + halfPen - acb.Left) / (acb.Width * 1.0) * (newX - acb.Left) + acb.Left);
                            left = Convert.ToInt32(left + halfPen);
                            right = Convert.ToInt32(right - halfPen);
                            // Right is the moving side here, so the rules keep left and adjust
                            // right.
                            if (ace <= halfPen * 2.0 && right - left <= halfPen * 2.0)
                            {
                                right = Convert.ToInt32(left + halfPen * 2.0);
                            }
                            else
                            {
                                if (points[1].X - points[0].X < ace && right - left <= points[1].X - points[0].X)
                                {
                                    // An original width of 15 under ace 30 brings right back to
                                    // left + 15.
                                    right = Convert.ToInt32(left + (points[1].X - points[0].X));
                                }
                                else
                                {
                                    if (points[1].X - points[0].X >= ace && right - left <= ace - halfPen * 2.0)
                                    {
                                        // Wider shapes stop at ace - 2 * halfPen; ace 30 and
                                        // halfPen 2 give right = left + 26.
                                        right = Convert.ToInt32(left + ace - halfPen * 2.0);
                                    }
                                }
                            }
                            // A right-edge drag leaves the vertical extent unchanged.
                            top = points[0].Y;
                            bottom = points[1].Y;
                        }
                        break;
                    // The vertical counterpart of case 21: acb.Bottom stays fixed and k =
                    // (acb.Bottom - newY) / acb.Height, with acd in the role of acc and acf in the
                    // role of ace.
                    case 31:
                        // 上边工具
                        newY = ts.bv((float)mouseY) + 10;
                        // newY may not pass acb.Bottom - min(acb.Height, acd). When acb.Height is
                        // below acd, that pins k at 1 or more. Otherwise the floor is acd /
                        // acb.Height.
                        if (acb.Height < acd && newY >= acb.Bottom - acb.Height)
                        {
                            newY = acb.Bottom - acb.Height;
                        }
                        else if (acb.Height >= acd && newY >= acb.Bottom - acd)
                        {
                            newY = acb.Bottom - acd;
                        }
                        if (isRotated)
                        {
                            // Y is only translated so the center follows, and k scales the X
                            // extent. The acb.Bottom anchor cancels, so left and right reduce to
                            // center.X - (center.X - points[0].X + halfPen) * k and center.X +
                            // (points[1].X + halfPen - center.X) * k.
                            scaledCenterY = acb.Bottom - (acb.Bottom - center.Y) / (acb.Height * 1.0) * (acb.Bottom - newY);
                            offsetY = center.Y - scaledCenterY;
                            top = Convert.ToInt32(points[0].Y - offsetY);
                            bottom = Convert.ToInt32(points[1].Y - offsetY);
                            scaledCenterX = acb.Bottom - (acb.Bottom - center.X) / (acb.Height * 1.0) * (acb.Bottom - newY);
                            offsetX = center.X - scaledCenterX;
                            left = Convert.ToInt32(acb.Bottom - (acb.Bottom - points[0].X + halfPen) / (acb.Height * 1.0) * (acb.Bottom - newY) + offsetX);
                            right = Convert.ToInt32(acb.Bottom - (acb.Bottom - points[1].X - halfPen) / (acb.Height * 1.0) * (acb.Bottom - newY) + offsetX);
                            left = Convert.ToInt32(left + halfPen);
                            right = Convert.ToInt32(right - halfPen);
                            // The floors use acf against the X extent and re-center on center.X,
                            // in the same order as the rotated edge cases above.
                            if (acf <= halfPen * 2.0 && right - left <= halfPen * 2.0)
                            {
                                left = Convert.ToInt32(center.X - halfPen);
                                right = Convert.ToInt32(center.X + halfPen);
                            }
                            else
                            {
                                // Example: a width of 20 under acf 30, around center.X 50, comes
                                // back as left 40 and right 60.
                                if (points[1].X - points[0].X < acf && right - left <= points[1].X - points[0].X)
                                {
                                    left = Convert.ToInt32(center.X - (points[1].X - points[0].X) / 2.0);
                                    right = Convert.ToInt32(center.X + (points[1].X - points[0].X) / 2.0);
                                }
                                else
                                {
                                    // Example: acf 30 and halfPen 2 set a floor of 26, giving left
                                    // 37 and right 63 around center.X 50.
                                    if (points[1].X - points[0].X >= acf && right - left <= acf - halfPen * 2.0)
                                    {
                                        left = Convert.ToInt32(center.X - (acf - halfPen * 2.0) / 2.0);
                                        right = Convert.ToInt32(center.X + (acf - halfPen * 2.0) / 2.0);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Both Y edges are scaled toward acb.Bottom from their outer stroke
                            // edges, then pulled in by halfPen. Example: acb.Bottom 200, k 0.5,
                            // points 120 and 180 and halfPen 0 give top 160 and bottom 190.
                            top = Convert.ToInt32(acb.Bottom - (acb.Bottom - (points[0].Y - halfPen)) / (acb.Height * 1.0) * (acb.Bottom - newY));
                            bottom = Convert.ToInt32(acb.Bottom - (acb.Bottom - (points[1].Y + halfPen)) / (acb.Height * 1.0) * (acb.Bottom - newY));
                            top = Convert.ToInt32(top + halfPen);
                            bottom = Convert.ToInt32(bottom - halfPen);
                            // Bottom lies on the fixed side, so the floors move top: to 2 *
                            // halfPen, to the original height, or to acf - 2 * halfPen.
                            if (acf <= halfPen * 2.0 && bottom - top <= halfPen * 2.0)
                            {
                                top = Convert.ToInt32(bottom - halfPen * 2.0);
                            }
                            else
                            {
                                if (points[1].Y - points[0].Y < acf && bottom - top <= points[1].Y - points[0].Y)
                                {
                                    top = Convert.ToInt32(bottom - (points[1].Y - points[0].Y));
                                }
                                else
                                {
                                    if (points[1].Y - points[0].Y >= acf && bottom - top <= acf - halfPen * 2.0)
                                    {
                                        top = Convert.ToInt32(bottom - acf + halfPen * 2.0);
                                    }
                                }
                            }
                            // A top-edge drag leaves the horizontal extent unchanged.
                            left = points[0].X;
                            right = points[1].X;
                        }
                        break;
                    // acb.Top stays fixed and k = (newY - acb.Top) / acb.Height. newY is held at
                    // or beyond acb.Top + min(acb.Height, acd).
                    case 32:
                        // 下边
                        newY = ts.bv((float)mouseY) - 10;
                        if (acb.Height < acd && newY <= acb.Top + acb.Height)
                        {
                            newY = acb.Top + acb.Height;
                        }
                        else if (acb.Height >= acd && newY <= acb.Top + acd)
                        {
                            newY = acb.Top + acd;
                        }
                        if (isRotated)
                        {
                            // Y translates with the center, which is scaled away from acb.Top. k
                            // scales the X extent about center.X, and the acb.Top anchor cancels
                            // as in case 22.
                            scaledCenterY = (center.Y - acb.Top) / (acb.Height * 1.0) * (newY - acb.Top) + acb.Top;
                            offsetY = scaledCenterY - center.Y;
                            top = Convert.ToInt32(points[0].Y + offsetY);
                            bottom = Convert.ToInt32(points[1].Y + offsetY);
                            scaledCenterX = (center.X - acb.Top) / (acb.Height * 1.0) * (newY - acb.Top) + acb.Top;
                            offsetX = center.X - scaledCenterX;
                            left = Convert.ToInt32((points[0].X - halfPen - acb.Top) / (acb.Height * 1.0) * (newY - acb.Top) + acb.Top + offsetX);
                            right = Convert.ToInt32((points[1].X + halfPen - acb.Top) / (acb.Height * 1.0) * (newY - acb.Top) + acb.Top + offsetX);
                            left = Convert.ToInt32(left + halfPen);
                            right = Convert.ToInt32(right - halfPen);
                            // The floors match the rotated top-edge branch and re-center on
                            // center.X.
                            if (acf <= halfPen * 2.0 && right - left <= halfPen * 2.0)
                            {
                                left = Convert.ToInt32(center.X - halfPen);
                                right = Convert.ToInt32(center.X + halfPen);
                            }
                            else
                            {
                                if (points[1].X - points[0].X < acf && right - left <= points[1].X - points[0].X)
                                {
                                    left = Convert.ToInt32(center.X - (points[1].X - points[0].X) / 2.0);
                                    right = Convert.ToInt32(center.X + (points[1].X - points[0].X) / 2.0);
                                }
                                else
                                {
                                    if (points[1].X - points[0].X >= acf && right - left <= acf - halfPen * 2.0)
                                    {
                                        left = Convert.ToInt32(center.X - (acf - halfPen * 2.0) / 2.0);
                                        right = Convert.ToInt32(center.X + (acf - halfPen * 2.0) / 2.0);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // The Y edges scale away from acb.Top. Example: acb.Top 100, k 1.5,
                            // points 120 and 180 and halfPen 0 give top 130 and bottom 220, so
                            // dragging past the old bottom enlarges the shape.
                            top = Convert.ToInt32((points[0].Y - halfPen - acb.Top) / (acb.Height * 1.0) * (newY - acb.Top) + acb.Top);
                            bottom = Convert.ToInt32((points[1].Y + halfPen - acb.Top) / (acb.Height * 1.0) * (newY - acb.Top) + acb.Top);
                            top = Convert.ToInt32(top + halfPen);
                            bottom = Convert.ToInt32(bottom - halfPen);
                            // Top lies on the fixed side, so the floors move bottom.
                            if (acf <= halfPen * 2.0 && bottom - top <= halfPen * 2.0)
                            {
                                bottom = Convert.ToInt32(top + halfPen * 2.0);
                            }
                            else
                            {
                                if (points[1].Y - points[0].Y < acf && bottom - top <= points[1].Y - points[0].Y)
                                {
                                    bottom = Convert.ToInt32(top + (points[1].Y - points[0].Y));
                                }
                                else
                                {
                                    if (points[1].Y - points[0].Y >= acf && bottom - top <= acf - halfPen * 2.0)
                                    {
                                        bottom = Convert.ToInt32(top + acf - halfPen * 2.0);
                                    }
                                }
                            }
                            // A bottom-edge drag leaves the horizontal extent unchanged.
                            left = points[0].X;
                            right = points[1].X;
                        }
                        break;
                    // Top-left corner. When ach is set, GetTextDrawRectangle fills all four edges through ref
                    // parameters and nothing below runs. Otherwise X is scaled toward acb.Right
                    // and Y toward acb.Bottom independently.
                    case 41:
                        // 左上
                        if (ach)
                        {
                            // The raw mouseX and mouseY are passed here, unshifted and unclamped,
                            // because newX and newY are only computed in the else branch.
                            GetTextDrawRectangle(objectIndex, mouseX, mouseY, ref left, ref right, ref top, ref bottom);
                        }
                        else
                        {
                            // Both coordinates move 10 toward the fixed corner and are clamped
                            // separately, using the left-edge and top-edge rules. That gives kh =
                            // (acb.Right - newX) / acb.Width and kv = (acb.Bottom - newY) /
                            // acb.Height.
                            newX = ts.bu((float)mouseX) + 10;
                            newY = ts.bv((float)mouseY) + 10;
                            if (acb.Width < acc && newX >= acb.Right - acb.Width)
                            {
                                newX = acb.Right - acb.Width;
                            }
                            else if (acb.Width >= acc && newX >= acb.Right - acc)
                            {
                                newX = acb.Right - acc;
                            }
                            if (acb.Height < acd && newY >= acb.Bottom - acb.Height)
                            {
                                newY = acb.Bottom - acb.Height;
                            }
                            else if (acb.Height >= acd && newY >= acb.Bottom - acd)
                            {
                                newY = acb.Bottom - acd;
                            }
                            // kh scales the Y extent about center.Y and kv scales the X extent
                            // about center.X. Each axis is then shifted by the center movement
                            // that the other factor causes. The shift lines must come after the
                            // scale lines, because the scale lines set top, bottom, left and right
                            // from scratch.
                            if (isRotated)
                            {
                                // 控制水平调整
                                scaledCenterY = acb.Right - (acb.Right - center.Y) / (acb.Width * 1.0) * (acb.Right - newX);
                                offsetY = center.Y - scaledCenterY;
                                // acb.Right cancels as in case 21, leaving top = center.Y -
                                // (center.Y - points[0].Y + halfPen) * kh.
                                top = Convert.ToInt32(acb.Right - (acb.Right - points[0].Y + halfPen) / (acb.Width * 1.0) * (acb.Right - newX) + offsetY);
                                bottom = Convert.ToInt32(acb.Right - (acb.Right  - points[1].Y - halfPen) / (acb.Width * 1.0) * (acb.Right - newX) + offsetY);
                                // 控制垂直调整
                                scaledCenterY = acb.Bottom - (acb.Bottom - center.Y) / (acb.Height * 1.0) * (acb.Bottom - newY);
                                // offsetY here equals (acb.Bottom - center.Y) * (kv - 1), so
                                // subtracting it moves the box down by (acb.Bottom - center.Y) *
                                // (1 - kv). With acb.Bottom 200, center.Y 100 and kv 0.5, that is
                                // 50 pixels toward acb.Bottom.
                                offsetY = center.Y - scaledCenterY;
                                top = Convert.ToInt32(top - offsetY);
                                bottom = Convert.ToInt32(bottom - offsetY);
                                top = Convert.ToInt32(top + halfPen);
                                bottom = Convert.ToInt32(bottom - halfPen);
                                // The X extent is scaled by kv about center.X; the acb.Bottom
                                // anchor cancels against offsetX.
                                scaledCenterX = acb.Bottom - (acb.Bottom - center.X) / (acb.Height * 1.0) * (acb.Bottom - newY);
                                offsetX = center.X - scaledCenterX;
                                left = Convert.ToInt32(acb.Bottom - (acb.Bottom - points[0].X + halfPen) / (acb.Height * 1.0) * (acb.Bottom - newY) + offsetX);
                                right = Convert.ToInt32(acb.Bottom - (acb.Bottom - points[1].X - halfPen) / (acb.Height * 1.0) * (acb.Bottom - newY) + offsetX);
                                // X is then shifted by (acb.Right - center.X) * (1 - kh), the same
                                // center movement a left-edge drag would cause.
                                scaledCenterX = acb.Right - (acb.Right - center.X) / (acb.Width * 1.0) * (acb.Right - newX);
                                offsetX = center.X - scaledCenterX;
                                left = Convert.ToInt32(left - offsetX);
                                right = Convert.ToInt32(right - offsetX);
                                left = Convert.ToInt32(left + halfPen);
                                right = Convert.ToInt32(right - halfPen);
                                // These floors anchor on the sides nearest the fixed corner
                                // instead of on the center: bottom stays and top moves for Y, and
                                // right stays and left moves for X. The first rule leaves top
                                // halfPen above bottom.
                                if (ace <= halfPen * 2.0 && bottom - top <= halfPen * 2.0)
                                {
                                    top = Convert.ToInt32(bottom - halfPen);
                                }
                                else
                                {
                                    if (points[1].Y - points[0].Y < ace && bottom - top <= points[1].Y - points[0].Y)
                                    {
                                        // Plain int subtraction, so no rounding is involved: a
                                        // height of 20 under ace 30 gives top = bottom - 20.
                                        top = bottom - (points[1].Y - points[0].Y);
                                    }
                                    else
                                    {
                                        if (points[1].Y - points[0].Y >= ace && bottom - top <= ace - halfPen * 2.0)
                                        {
                                            // Example: ace 30 and halfPen 2 give top = bottom -
                                            // 26.
                                            top = bottom - Convert.ToInt32(ace - halfPen * 2.0);
                                        }
                                    }
                                }
                                // The X floors use acf and keep right fixed. A width of 18 under
                                // acf 30, with halfPen 0 and an original width of 60, becomes left
                                // = right - 30.
                                if (acf <= halfPen * 2.0 && right - left <= halfPen * 2.0)
                                {
                                    left = Convert.ToInt32(right - halfPen);
                                }
                                else
                                {
                                    if (points[1].X - points[0].X < acf && right - left <= points[1].X - points[0].X)
                                    {
                                        left = right - (points[1].X - points[0].X);
                                    }
                                    else
                                    {
                                        if (points[1].X - points[0].X >= acf && right - left <= acf - halfPen * 2.0)
                                        {
                                            left = right - Convert.ToInt32(acf - halfPen * 2.0);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // X is handled exactly as in the left-edge case, with kh and ace.
                                left = Convert.ToInt32(acb.Right - (acb.Right - (points[0].X - halfPen)) / (acb.Width * 1.0) * (acb.Right - newX));
                                right = Convert.ToInt32(acb.Right - (acb.Right - (points[1].X + halfPen)) / (acb.Width * 1.0) * (acb.Right - newX));
                                left = Convert.ToInt32(left + halfPen);
                                right = Convert.ToInt32(right - halfPen);
                                if (ace <= halfPen * 2.0 && right - left <= halfPen * 2.0)
                                {
                                    left = Convert.ToInt32(right - halfPen * 2.0);
                                }
                                else
                                {
                                    if (points[1].X - points[0].X < ace && right - left <= points[1].X - points[0].X)
                                    {
                                        left = Convert.ToInt32(right - (points[1].X - points[0].X));
                                    }
                                    else
                                    {
                                        if (points[1].X - points[0].X >= ace && right - left <= ace - halfPen * 2.0)
                                        {
                                            left = Convert.ToInt32(right - ace + halfPen * 2.0);
                                        }
                                    }
                                }
                                // Y is handled exactly as in the top-edge case, with kv and acf.
                                // The axes never interact here, so the box has the X of a
                                // left-edge drag and the Y of a top-edge drag for the same mouse
                                // position.
                                top = Convert.ToInt32(acb.Bottom - (acb.Bottom - (points[0].Y - halfPen)) / (acb.Height * 1.0) * (acb.Bottom - newY));
                                bottom = Convert.ToInt32(acb.Bottom - (acb.Bottom - (points[1].Y + halfPen)) / (acb.Height * 1.0) * (acb.Bottom - newY));
                                top = Convert.ToInt32(top + halfPen);
                                bottom = Convert.ToInt32(bottom - halfPen);
                                // Bottom lies on the fixed side, so the floors move top.
                                if (acf <= halfPen * 2.0 && bottom - top <= halfPen * 2.0)
                                {
                                    top = Convert.ToInt32(bottom - halfPen * 2.0);
                                }
                                else
                                {
                                    if (points[1].Y - points[0].Y < acf && bottom - top <= points[1].Y - points[0].Y)
                                    {
                                        top = Convert.ToInt32(bottom - (points[1].Y - points[0].Y));
                                    }
                                    else
                                    {
                                        if (points[1].Y - points[0].Y >= acf && bottom - top <= acf - halfPen * 2.0)
                                        {
                                            top = Convert.ToInt32(bottom - acf + halfPen * 2.0);
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    // Bottom-left corner. X is anchored at acb.Right and Y at acb.Top. The ach and
                    // GetTextDrawRectangle behaviour is the same as in case 41.
                    case 42:
                        // 左下
                        if (ach)
                        {
                            GetTextDrawRectangle(objectIndex, mouseX, mouseY, ref left, ref right, ref top, ref bottom);
                        }
                        else
                        {
                            // newX moves 10 toward acb.Right and newY moves 10 toward acb.Top.
                            // That gives kh = (acb.Right - newX) / acb.Width and kv = (newY -
                            // acb.Top) / acb.Height, clamped like the left-edge and bottom-edge
                            // cases.
                            newX = ts.bu((float)mouseX) + 10;
                            newY = ts.bv((float)mouseY) - 10;
                            if (acb.Width < acc && newX >= acb.Right - acb.Width)
                            {
                                newX = acb.Right - acb.Width;
                            }
                            else if (acb.Width >= acc && newX >= acb.Right - acc)
                            {
                                newX = acb.Right - acc;
                            }
                            if (acb.Height < acd && newY <= acb.Top + acb.Height)
                            {
                                newY = acb.Top + acb.Height;
                            }
                            else if (acb.Height >= acd && newY <= acb.Top + acd)
                            {
                                newY = acb.Top + acd;
                            }
                            // The Y extent is scaled by kh about center.Y, then moved by (center.Y
                            // - acb.Top) * (kv - 1). The X extent is scaled by kv about center.X,
                            // then moved by (acb.Right - center.X) * (1 - kh). Example for Y:
                            // acb.Top 100, center.Y 200 and kv 0.5 move the box 50 up toward
                            // acb.Top.
                            if (isRotated)
                            {
                                // 控制水平调整
                                scaledCenterY = acb.Right - (acb.Right - center.Y) / (acb.Width * 1.0) * (acb.Right - newX);
                                offsetY = center.Y - scaledCenterY;
                                top = Convert.ToInt32(acb.Right - (acb.Right - points[0].Y + halfPen) / (acb.Width * 1.0) * (acb.Right - newX) +  offsetY);
                                bottom = Convert.ToInt32(acb.Right - (acb.Right - points[1].Y  - halfPen) / (acb.Width * 1.0) * (acb.Right - newX) + offsetY);
                                // 控制垂直调整
                                scaledCenterY = (center.Y - acb.Top) / (acb.Height * 1.0) * (newY - acb.Top) + acb.Top;
                                offsetY = scaledCenterY - center.Y;
                                top = Convert.ToInt32(top + offsetY);
                                bottom = Convert.ToInt32(bottom + offsetY);
                                // The X scale anchors on acb.Top, but that anchor cancels against
                                // offsetX.
                                scaledCenterX = (center.X - acb.Top) / (acb.Height * 1.0) * (newY - acb.Top) + acb.Top;
                                offsetX = center.X - scaledCenterX;
                                left = Convert.ToInt32((points[0].X - halfPen - acb.Top) / (acb.Height * 1.0) * (newY - acb.Top) + acb.Top + offsetX);
                                right = Convert.ToInt32((points[1].X + halfPen - acb.Top) / (acb.Height * 1.0) * (newY - acb.Top) + acb.Top + offsetX);
                                scaledCenterX = acb.Right - (acb.Right - center.X) / (acb.Width * 1.0) * (acb.Right - newX);
                                offsetX = center.X - scaledCenterX;
                                left = Convert.ToInt32(left - offsetX);
                                right = Convert.ToInt32(right - offsetX);
                                // All four pull-ins come after both shifts. The axes are computed
                                // independently, so their order among themselves does not change
                                // the result.
                                top = Convert.ToInt32(top + halfPen);
                                bottom = Convert.ToInt32(bottom - halfPen);
                                left = Convert.ToInt32(left + halfPen);
                                right = Convert.ToInt32(right - halfPen);
                                // The floors keep top fixed for Y, because acb.Top is the fixed
                                // side. They try bottom = top + halfPen first, then the original
                                // height, then ace - 2 * halfPen.
                                if (ace <= halfPen * 2.0 && bottom - top <= halfPen * 2.0)
                                {
                                    bottom = Convert.ToInt32(top + halfPen);
                                }
                                else
                                {
                                    if (points[1].Y - points[0].Y < ace && bottom - top <= points[1].Y - points[0].Y)
                                    {
                                        bottom = top + (points[1].Y - points[0].Y);
                                    }
                                    else
                                    {
                                        if (points[1].Y - points[0].Y >= ace && bottom - top <= ace - halfPen * 2.0)
                                        {
                                            bottom = top + Convert.ToInt32(ace - halfPen * 2.0);
                                        }
                                    }
                                }
                                // The X floors keep right fixed and move left, using acf.
                                if (acf <= halfPen * 2.0 && right - left <= halfPen * 2.0)
                                {
                                    left = Convert.ToInt32(right - halfPen);
                                }
                                else
                                {
                                    if (points[1].X - points[0].X < acf && right - left <= points[1].X - points[0].X)
                                    {
                                        left = right - (points[1].X - points[0].X);
                                    }
                                    else
                                    {
                                        if (points[1].X - points[0].X >= acf && right - left <= acf - halfPen * 2.0)
                                        {
                                            left = right - Convert.ToInt32(acf - halfPen * 2.0);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // X matches the left-edge case for the same mouse position.
                                left = Convert.ToInt32(acb.Right - (acb.Right - (points[0].X - halfPen)) / (acb.Width * 1.0) * (acb.Right - newX));
                                right = Convert.ToInt32(acb.Right - (acb.Right - (points[1].X + halfPen)) / (acb.Width * 1.0) * (acb.Right -newX));
                                left = Convert.ToInt32(left + halfPen);
                                right = Convert.ToInt32(right - halfPen);
                                if (ace <= halfPen * 2.0 && right - left <= halfPen * 2.0)
                                {
                                    left = Convert.ToInt32(right - halfPen * 2.0);
                                }
                                else
                                {
                                    if (points[1].X - points[0].X < ace && right - left <= points[1].X - points[0].X)
                                    {
                                        left = Convert.ToInt32(right - (points[1].X - points[0].X));
                                    }
                                    else
                                    {
                                        if (points[1].X - points[0].X >= ace && right - left <= ace - halfPen * 2.0)
                                        {
                                            left = Convert.ToInt32(right - ace + halfPen * 2.0);
                                        }
                                    }
                                }
                                // Y scales away from acb.Top by kv. Example: acb.Top 0, kv 2,
                                // points 10 and 30 and halfPen 0 give top 20 and bottom 60.
                                top = Convert.ToInt32((points[0].Y - halfPen - acb.Top) / (acb.Height * 1.0) * (newY - acb.Top) + acb.Top);
                                bottom = Convert.ToInt32((points[1].Y + halfPen - acb.Top) / (acb.Height * 1.0) * (newY - acb.Top) + acb.Top);
                                top = Convert.ToInt32(top + halfPen);
                                bottom = Convert.ToInt32(bottom - halfPen);
                                // Top lies on the fixed side, so the floors move bottom.
                                if (acf <= halfPen * 2.0 && bottom - top <= halfPen * 2.0)
                                {
                                    bottom = Convert.ToInt32(top + halfPen * 2.0);
                                }
                                else
                                {
                                    if (points[1].Y - points[0].Y < acf && bottom - top <= points[1].Y - points[0].Y)
                                    {
                                        bottom = Convert.ToInt32(top + (points[1].Y - points[0].Y));
                                    }
                                    else
                                    {
                                        if (points[1].Y - points[0].Y >= acf && bottom - top <= acf - halfPen * 2.0)
                                        {
                                            bottom = Convert.ToInt32(top + acf - halfPen * 2.0);
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    // Top-right corner, whose fixed corner is (acb.Left, acb.Bottom). When ach is
                    // set, the whole rectangle again comes from GetTextDrawRectangle.
                    case 43:
                        // 右上
                        if (ach)
                        {
                            GetTextDrawRectangle(objectIndex, mouseX, mouseY, ref left, ref right, ref top, ref bottom);
                        }
                        else
                        {
                            // newX moves 10 toward acb.Left and newY moves 10 toward acb.Bottom.
                            // That gives kh = (newX - acb.Left) / acb.Width and kv = (acb.Bottom -
                            // newY) / acb.Height, clamped like the right-edge and top-edge cases.
                            newX = ts.bu((float)mouseX) - 10;
                            newY = ts.bv((float)mouseY) + 10;
                            if (acb.Width < acc && newX <= acb.Left + acb.Width)
                            {
                                newX = acb.Left + acb.Width;
                            }
                            else if (acb.Width >= acc && newX <= acb.Left + acc)
                            {
                                newX = acb.Left + acc;
                            }
                            if (acb.Height < acd && newY >= acb.Bottom - acb.Height)
                            {
                                newY = acb.Bottom - acb.Height;
                            }
                            else if (acb.Height >= acd && newY >= acb.Bottom - acd)
                            {
                                newY = acb.Bottom - acd;
                            }
                            // The Y extent is scaled by kh about center.Y, then moved by
                            // (acb.Bottom - center.Y) * (1 - kv). The X extent is scaled by kv
                            // about center.X, then moved by (center.X - acb.Left) * (kh - 1).
                            if (isRotated)
                            {
                                // 控制水平调整
                                scaledCenterY = (center.Y - acb.Left) / (acb.Width * 1.0) * (newX - acb.Left) + acb.Left;
                                offsetY = center.Y - scaledCenterY;
                                top = Convert.ToInt32((points[0].Y - halfPen - acb.Left) / (acb.Width * 1.0) * (newX - acb.Left) + acb.Left + offsetY);
                                bottom = Convert.ToInt32((points[1].Y + halfPen - acb.Left) / (acb.Width * 1.0) * (newX - acb.Left) + acb.Left + offsetY);
                                // 控制垂直调整
                                scaledCenterY = acb.Bottom - (acb.Bottom - center.Y) / (acb.Height * 1.0) * (acb.Bottom - newY);
                                offsetY = center.Y - scaledCenterY;
                                top = Convert.ToInt32(top - offsetY);
                                bottom = Convert.ToInt32(bottom - offsetY);
                                scaledCenterX = acb.Bottom - (acb.Bottom - center.X) / (acb.Height * 1.0) * (acb.Bottom - newY);
                                offsetX = center.X - scaledCenterX;
                                left = Convert.ToInt32(acb.Bottom - (acb.Bottom - points[0].X + halfPen) / (acb.Height * 1.0) * (acb.Bottom - newY) + offsetX);
                                right = Convert.ToInt32(acb.Bottom - (acb.Bottom - points[1].X - halfPen) / (acb.Height * 1.0) * (acb.Bottom - newY) + offsetX);
                                // Example of the X shift: acb.Left 100, center.X 200 and kh 0.5
                                // give offsetX -50, moving the box 50 toward acb.Left.
                                scaledCenterX = (center.X - acb.Left) / (acb.Width * 1.0) * (newX - acb.Left) + acb.Left;
                                offsetX = scaledCenterX - center.X;
                                left = Convert.ToInt32(left + offsetX);
                                right = Convert.ToInt32(right + offsetX);
                                top = Convert.ToInt32(top + halfPen);
                                bottom = Convert.ToInt32(bottom - halfPen);
                                left = Convert.ToInt32(left + halfPen);
                                right = Convert.ToInt32(right - halfPen);
                                // For Y the floors keep bottom and move top, using ace. For X they
                                // keep left and move right, using acf.
                                if (ace <= halfPen * 2.0 && bottom - top <= halfPen * 2.0)
                                {
                                    top = Convert.ToInt32(bottom - halfPen);
                                }
                                else
                                {
                                    if (points[1].Y - points[0].Y < ace && bottom - top <= points[1].Y - points[0].Y)
                                    {
                                        top = bottom - (points[1].Y - points[0].Y);
                                    }
                                    else
                                    {
                                        if (points[1].Y - points[0].Y >= ace && bottom - top <= ace - halfPen * 2.0)
                                        {
                                            top = bottom - Convert.ToInt32(ace - halfPen * 2.0);
                                        }
                                    }
                                }
                                if (acf <= halfPen * 2.0 && right - left <= halfPen * 2.0)
                                {
                                    right = Convert.ToInt32(left + halfPen);
                                }
                                else
                                {
                                    // Example: a width of 10 under acf 30, with an original width
                                    // of 20, becomes right = left + 20.
                                    if (points[1].X - points[0].X < acf && right - left <= points[1].X - points[0].X)
                                    {
                                        right = left + (points[1].X - points[0].X);
                                    }
                                    else
                                    {
                                        if (points[1].X - points[0].X >= acf && right - left <= acf - halfPen * 2.0)
                                        {
                                            right = left + Convert.ToInt32(acf - halfPen * 2.0);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // X matches the right-edge case for the same mouse position.
                                left = Convert.ToInt32((points[0].X - halfPen - acb.Left) / (acb.Width * 1.0) * (newX - acb.Left) + acb.Left);
                                right = Convert.ToInt32((points[1].X + halfPen - acb.Left) / (acb.Width * 1.0) * (newX - acb.Left) + acb.Left);
                                left = Convert.ToInt32(left + halfPen);
                                right = Convert.ToInt32(right - halfPen);
                                if (ace <= halfPen * 2.0 && right - left <= halfPen * 2.0)
                                {
                                    right = Convert.ToInt32(left + halfPen * 2.0);
                                }
                                else
                                {
                                    if (points[1].X - points[0].X < ace && right - left <= points[1].X - points[0].X)
                                    {
                                        right = Convert.ToInt32(left + (points[1].X - points[0].X));
                                    }
                                    else
                                    {
                                        if (points[1].X - points[0].X >= ace && right - left <= ace - halfPen * 2.0)
                                        {
                                            right = Convert.ToInt32(left + ace - halfPen * 2.0);
                                        }
                                    }
                                }
                                // Y scales toward acb.Bottom by kv. Example: acb.Bottom 100, kv
                                // 0.5, points 20 and 80 and halfPen 0 give top 60 and bottom 90.
                                top = Convert.ToInt32(acb.Bottom - (acb.Bottom - (points[0].Y - halfPen)) / (acb.Height * 1.0) * (acb.Bottom - newY));
                                bottom = Convert.ToInt32(acb.Bottom - (acb.Bottom - (points[1].Y + halfPen)) / (acb.Height * 1.0) * (acb.Bottom - newY));
                                top = Convert.ToInt32(top + halfPen);
                                bottom = Convert.ToInt32(bottom - halfPen);
                                // Bottom lies on the fixed side, so the floors move top.
                                if (acf <= halfPen * 2.0 && bottom - top <= halfPen * 2.0)
                                {
                                    top = Convert.ToInt32(bottom - halfPen * 2.0);
                                }
                                else
                                {
                                    if (points[1].Y - points[0].Y < acf && bottom - top <= points[1].Y - points[0].Y)
                                    {
                                        top = Convert.ToInt32(bottom - (points[1].Y - points[0].Y));
                                    }
                                    else
                                    {
                                        if (points[1].Y - points[0].Y >= acf && bottom - top <= acf - halfPen * 2.0)
                                        {
                                            top = Convert.ToInt32(bottom - acf + halfPen * 2.0);
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    // Bottom-right corner, whose fixed corner is (acb.Left, acb.Top), so both
                    // factors grow as the mouse moves right and down.
                    case 44:
                        // 右下
                        if (ach)
                        {
                            GetTextDrawRectangle(objectIndex, mouseX, mouseY, ref left, ref right, ref top, ref bottom);
                        }
                        else
                        {
                            // Both coordinates move 10 toward the fixed corner. kh = (newX -
                            // acb.Left) / acb.Width and kv = (newY - acb.Top) / acb.Height, after
                            // the right-edge and bottom-edge clamps. Example: acb.Top 100,
                            // acb.Height 100 and acd 20 raise a newY of 105 to 120, so kv is 0.2.
                            newX = ts.bu((float)mouseX) - 10;
                            newY = ts.bv((float)mouseY) - 10;
                            if (acb.Width < acc && newX <= acb.Left + acb.Width)
                            {
                                newX = acb.Left + acb.Width;
                            }
                            else if (acb.Width >= acc && newX <= acb.Left + acc)
                            {
                                newX = acb.Left + acc;
                            }
                            if (acb.Height < acd && newY <= acb.Top + acb.Height)
                            {
                                newY = acb.Top + acb.Height;
                            }
                            else if (acb.Height >= acd && newY <= acb.Top + acd)
                            {
                                newY = acb.Top + acd;
                            }
                            // The Y extent is scaled by kh about center.Y, then moved by (center.Y
                            // - acb.Top) * (kv - 1). The X extent is scaled by kv about center.X,
                            // then moved by (center.X - acb.Left) * (kh - 1).
                            if (isRotated)
                            {
                                // 控制水平调整
                                scaledCenterY = (center.Y - acb.Left) / (acb.Width * 1.0) * (newX - acb.Left) + acb.Left;
                                offsetY = center.Y - scaledCenterY;
                                top = Convert.ToInt32((points[0].Y - halfPen - acb.Left) / (acb.Width * 1.0) * (newX - acb.Left) + acb.Left + offsetY);
                                bottom = Convert.ToInt32((points[1].Y + halfPen - acb.Left) / (acb.Width * 1.0) * (newX - acb.Left) + acb.Left + offsetY);
                                // 控制垂直调整
                                scaledCenterY = (center.Y - acb.Top) / (acb.Height * 1.0) * (newY - acb.Top) + acb.Top;
                                offsetY = scaledCenterY - center.Y;
                                top = Convert.ToInt32(top + offsetY);
                                bottom = Convert.ToInt32(bottom + offsetY);
                                scaledCenterX = (center.X - acb.Top) / (acb.Height * 1.0) * (newY - acb.Top) + acb.Top;
                                offsetX = center.X - scaledCenterX;
                                left = Convert.ToInt32((points[0].X - halfPen - acb.Top) / (acb.Height * 1.0) * (newY - acb.Top) + acb.Top + offsetX);
                                right = Convert.ToInt32((points[1].X + halfPen - acb.Top) / (acb.Height * 1.0) * (newY - acb.Top) + acb.Top + offsetX);
                                scaledCenterX = (center.X - acb.Left) / (acb.Width * 1.0) * (newX - acb.Left) + acb.Left;
                                offsetX = scaledCenterX - center.X;
                                left = Convert.ToInt32(left + offsetX);
                                right = Convert.ToInt32(right + offsetX);
                                top = Convert.ToInt32(top + halfPen);
                                bottom = Convert.ToInt32(bottom - halfPen);
                                left = Convert.ToInt32(left + halfPen);
                                right = Convert.ToInt32(right - halfPen);
                                // Because acb.Left and acb.Top are the fixed sides, the floors
                                // keep top and move bottom for Y, and keep left and move right for
                                // X.
                                if (ace <= halfPen * 2.0 && bottom - top <= halfPen * 2.0)
                                {
                                    bottom = Convert.ToInt32(top + halfPen);
                                }
                                else
                                {
                                    if (points[1].Y - points[0].Y < ace && bottom - top <= points[1].Y - points[0].Y)
                                    {
                                        bottom = top + (points[1].Y - points[0].Y);
                                    }
                                    else
                                    {
                                        if (points[1].Y - points[0].Y >= ace && bottom - top <= ace - halfPen * 2.0)
                                        {
                                            bottom = top + Convert.ToInt32(ace - halfPen * 2.0);
                                        }
                                    }
                                }
                                if (acf <= halfPen * 2.0 && right - left <= halfPen * 2.0)
                                {
                                    right = Convert.ToInt32(left + halfPen);
                                }
                                else
                                {
                                    if (points[1].X - points[0].X < acf && right - left <= points[1].X - points[0].X)
                                    {
                                        right = left + (points[1].X - points[0].X);
                                    }
                                    else
                                    {
                                        if (points[1].X - points[0].X >= acf && right - left <= acf - halfPen * 2.0)
                                        {
                                            right = left + Convert.ToInt32(acf - halfPen * 2.0);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // X matches the right-edge case. Example: acb.Left 0, kh 2, points
                                // 10 and 30 and halfPen 1 give left = 9 * 2 = 18, then 19, and
                                // right = 31 * 2 = 62, then 61, so the stroke width stays the
                                // same.
                                left = Convert.ToInt32((points[0].X - halfPen - acb.Left) / (acb.Width * 1.0) * (newX - acb.Left) + acb.Left);
                                right = Convert.ToInt32((points[1].X + halfPen - acb.Left) / (acb.Width * 1.0) * (newX - acb.Left) + acb.Left);
                                left = Convert.ToInt32(left + halfPen);
                                right = Convert.ToInt32(right - halfPen);
                                if (ace <= halfPen * 2.0 && right - left <= halfPen * 2.0)
                                {
                                    right = Convert.ToInt32(left + halfPen * 2.0);
                                }
                                else
                                {
                                    if (points[1].X - points[0].X < ace && right - left <= points[1].X - points[0].X)
                                    {
                                        right = Convert.ToInt32(left + (points[1].X - points[0].X));
                                    }
                                    else
                                    {
                                        if (points[1].X - points[0].X >= ace && right - left <= ace - halfPen * 2.0)
                                        {
                                            right = Convert.ToInt32(left + ace - halfPen * 2.0);
                                        }
                                    }
                                }
                                // Y scales away from acb.Top by kv, as in the bottom-edge case.
                                top = Convert.ToInt32((points[0].Y - halfPen - acb.Top) / (acb.Height * 1.0) * (newY - acb.Top) + acb.Top);
                                bottom = Convert.ToInt32((points[1].Y + halfPen - acb.Top) / (acb.Height * 1.0) * (newY - acb.Top) + acb.Top);
                                top = Convert.ToInt32(top + halfPen);
                                bottom = Convert.ToInt32(bottom - halfPen);
                                // Top lies on the fixed side, so the floors move bottom, with acf
                                // setting the minimum height.
                                if (acf <= halfPen * 2.0 && bottom - top <= halfPen * 2.0)
                                {
                                    bottom = Convert.ToInt32(top + halfPen * 2.0);
                                }
                                else
                                {
                                    if (points[1].Y - points[0].Y < acf && bottom - top <= points[1].Y - points[0].Y)
                                    {
                                        bottom = Convert.ToInt32(top + (points[1].Y - points[0].Y));
                                    }
                                    else
                                    {
                                        if (points[1].Y - points[0].Y >= acf && bottom - top <= acf - halfPen * 2.0)
                                        {
                                            bottom = Convert.ToInt32(top + acf - halfPen * 2.0);
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    #endregion
                }
                // 像素点坐标
                result.Add(new Point(left, top));
                result.Add(new Point(right, bottom));
                return result;
            }
         
        }
}
