/*
 * Computes the new top-left and bottom-right corners of a text item in tx while one of its
 * handles, chosen by ux, is dragged toward pointX and pointY, and returns them as a two-point
 * list. Apart from corner codes deferred to GetTextDrawRectangle, each handle code turns the
 * pointer into a clamped edge position and scales the item's DrawPoints linearly about the
 * opposite side of acb. Edge codes 21, 22, 31 and 32 keep the aspect ratio of text without
 * WordWrap, and treat wrapped text differently when it is turned by about a quarter turn. Floors
 * built from ace, acf, the first glyph's width, font height, the border pen and text effects stop
 * the box from collapsing. For text without WordWrap, the height change becomes a new font size
 * stored in acg at the same index, and a bordered item's box is then rebuilt from the text
 * measured at that size.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
namespace Gartavan.ImageKit.Win {
    public partial class CEdit : IDisposable {
        /// <summary>
        /// Reads tx, acb, acc, acd, ace, acf, aeq, ach, ux and ts, and writes uf and acg, so the
        /// result only makes sense once those hold the state of the current drag. index must be
        /// valid for tx, and on the no-wrap path also for acg, whose RemoveAt throws
        /// ArgumentOutOfRangeException otherwise. A ux value not listed in the switch leaves all
        /// four edges at 0, so both returned points are (0,0). On the no-wrap path, with a nonzero
        /// old height, the size stored in acg then falls to the floor of 1.
        /// </summary>
        private List<Point> GetTextResizeCorners (int index, int pointX, int pointY)
        {
            // item is read once here. The geometry below treats DrawPoints[0] as the top-left and
            // DrawPoints[1] as the bottom-right corner of the unrotated box.
            EDIT_OBJECT item = tx[index];
            List<Point> result = new List<Point>();
            // The font is built from the item's stored style at its current size. It feeds the
            // first-glyph width below and the font.Height floors in the wrapped branches.
            Font font = GetFont(item.FontName, item.FontSize, item.FontBold, item.FontItalic, item.FontStrikeout, item.FontUnderline, 1);
            uf = item.FontSize;
            // The 10 is only a starting value. Both branches inside the using block assign
            // charWidth, so the floors always use the measured width.
            double charWidth = 10;
            // The Graphics from tp.CreateGraphics is disposed by the using block as soon as the
            // glyph has been measured.
            using (Graphics graphics = tp.CreateGraphics())
            {
                // Only the first character is measured. It sets the narrowest allowed width for
                // wrapped text, so at least one glyph always fits. An empty Text is measured
                // whole.
                if (item.Text.Length <= 1)
                    charWidth = graphics.MeasureString(item.Text, font).Width;
                else
                    charWidth = graphics.MeasureString(item.Text.Remove(1), font).Width;
            }

            // pts is only read in this method. Every scaled edge below starts from these two
            // stored corners, so repeated calls during one drag scale from the same original box
            // and not from the previous result.
            Point[] pts = item.DrawPoints;
            // Midpoint of the two stored corners, kept as floats so an odd span keeps its half:
            // corners (100,40) and (301,90) give (200.5, 65). The centred floors and the shifts in
            // the vertical branches are measured from this point.
            PointF center = new PointF((float)(pts[0].X + (pts[1].X - pts[0].X) / 2.0), (float)(pts[0].Y + (pts[1].Y - pts[0].Y) / 2.0));
            // Width over height of the current box as a double, used only on the no-wrap edge
            // paths to derive the other side: a 200 by 50 box gives 4. When both Y values match,
            // the floating-point division yields positive infinity, or NaN when the X values match
            // too, and no exception is thrown.
            double aspect = Math.Abs(pts[1].X - pts[0].X) / (Math.Abs(pts[1].Y - pts[0].Y) * 1.0);
            double scaledX = 0, scaledY = 0, shiftX = 0, shiftY = 0;
            bool vertical = false;
            // Marks text turned by roughly a quarter turn: strictly between 45 and 135, or between
            // 225 and 315, after the remainder. The remainder keeps the sign of Angle, and
            // Math.Abs folds it, so -100 gives 100 and counts as vertical, while exactly 45, 135,
            // 225 or 315 does not. On wrapped text this flag swaps which extent a drag resizes.
            if (((Math.Abs(item.Angle % 360) > 45f) && (Math.Abs(item.Angle % 360) < 135f)) || ((Math.Abs(item.Angle % 360) > 225f) && (Math.Abs(item.Angle % 360) < 315f)))
                vertical = true;

            double scaledWidth = 0, scaledHeight = 0;
            int left = 0, right = 0, top = 0, bottom = 0;
            float halfPen = 0;
            // halfPen stays 0 unless a border is drawn with a pen wider than 1, so PenWidth 3
            // gives 1.5 and PenWidth 1 gives nothing. Several branches scale DrawPoints widened by
            // halfPen and then pull the result back in by halfPen. The floors add twice halfPen so
            // both sides of the border are counted.
            if (item.Border && (item.PenWidth > 1))
                halfPen = (float)(item.PenWidth / 2.0);

            float edgeX = 0, edgeY = 0, effectX = 0, effectY = 0;
            // Border and shadow allowances only count when aeq is set. TextBorderWidth applies to
            // both axes, and a shadow adds its offset plus blur only on an axis where the offset
            // is positive. Border 2, shadow offset X 3, offset Y 0 and blur 4 therefore give
            // effectX 9 and effectY 2.
            if (aeq)
            {
                if (item.TextBorderWidth > 0)
                {
                    effectX = item.TextBorderWidth;
                    effectY = item.TextBorderWidth;
                }
                if (item.TextShadowOffsetX > 0)
                    effectX += (item.TextShadowOffsetX + item.TextShadowBlur);
                if (item.TextShadowOffsetY > 0)
                    effectY += (item.TextShadowOffsetY + item.TextShadowBlur);
            }
            // The 2x codes use only edgeX, the 3x codes only edgeY, and the 4x codes both. Codes
            // not listed here fall through with all four edges left at 0.
            switch (ux)
            {
                // Scales about acb.Right, so the right side holds and the left side follows the
                // pointer; edgeX is the pointer after ts.bu, plus 10. The clamps keep acb.Right -
                // edgeX at least the smaller of acb.Width and acc, which floors the factor
                // (acb.Right - edgeX) / acb.Width used below. With acb.Width 400 and acc 50 the
                // factor cannot drop under 0.125. With acb.Width 30 and acc 50 it cannot drop
                // under 1, so such a box can only grow from this side.
                case 21:
                    edgeX = ts.bu(pointX) + 10;
                    if (acb.Width < acc && edgeX >= (acb.Right - acb.Width))
                        edgeX = (acb.Right - acb.Width);
                    else if (acb.Width >= acc && edgeX >= (acb.Right - acc))
                        edgeX = (acb.Right - acc);

                    if (!item.WordWrap)
                    {
                        // Maps each X linearly about acb.Right by that factor. With acb.Right 500,
                        // acb.Width 400 and edgeX 300 the factor is 0.5, so a pts[0].X of 200
                        // becomes 500 - 300 * 0.5 = 350, and a point at acb.Right stays put.
                        left = Convert.ToInt32(acb.Right - ((acb.Right - pts[0].X) / (acb.Width * 1.0) * (acb.Right - edgeX)));
                        // The right edge is scaled with halfPen folded in and then pulled back by
                        // halfPen. Convert.ToInt32 on a double rounds half to even, so 350.5
                        // becomes 350 and 351.5 becomes 352, and each intermediate rounding can
                        // move an edge by a pixel.
                        right = Convert.ToInt32(acb.Right - ((acb.Right - pts[1].X - halfPen) / (acb.Width * 1.0) * (acb.Right - edgeX)));
                        right = Convert.ToInt32(right - halfPen);
                        // Width floor without wrap, which keeps the right edge and moves the left
                        // one. A box already narrower than ace cannot shrink below its current
                        // width: an old width of 15, ace 20 and a scaled width of 12 reset left to
                        // right - 15. Otherwise the floor is ace minus both pen halves.
                        if ((pts[1].X - pts[0].X) < ace)
                        {
                            if ((right - left) <= (pts[1].X - pts[0].X))
                            {
                                left = Convert.ToInt32(right - (pts[1].X - pts[0].X));
                            }
                        }
                        else
                        {
                            if (((right - left) <= (ace - (halfPen * 2))))
                            {
                                left = Convert.ToInt32(right - ace + halfPen * 2);
                            }
                        }
                        // Keeps the aspect ratio: the height follows the new width and is centred
                        // on center.Y. A 200 by 50 box (aspect 4) dragged to width 100 gets height
                        // 25, so with center.Y 65 top is Convert.ToInt32(52.5) = 52 and bottom is
                        // 52 + 25 = 77.
                        scaledHeight = (right - left) / aspect;
                        top = Convert.ToInt32(center.Y - scaledHeight / 2);
                        bottom = Convert.ToInt32(top + scaledHeight);
                    }
                    else
                    {
                        // Wrapped text turned by about a quarter turn: the horizontal drag resizes
                        // the box's Y extent instead, and the X extent is only moved.
                        if (vertical)
                        {
                            // scaledX is where center.X lands under the same scaling about
                            // acb.Right, and shiftX = center.X - scaledX slides both X edges with
                            // it. With acb.Right 500, acb.Width 400, edgeX 300 and center.X 300,
                            // scaledX is 400, shiftX is -100, and both X edges move right by 100.
                            scaledX = acb.Right - (acb.Right - center.X) / (acb.Width * 1.0) * (acb.Right - edgeX);
                            shiftX = (center.X - scaledX);
                            left = Convert.ToInt32(pts[0].X - shiftX);
                            right = Convert.ToInt32(pts[1].X - shiftX);
                            // The Y values go through the same mapping, with acb.Right and
                            // acb.Width as reference, and shiftY then cancels the offset this puts
                            // on center.Y. Worked through, top becomes center.Y - (center.Y -
                            // pts[0].Y + halfPen) * factor, so the Y extent scales about center.Y:
                            // center.Y 100, Y values 80 and 120, factor 0.5 and no pen give 90 and
                            // 110.
                            scaledY = acb.Right - (acb.Right - center.Y) / (acb.Width * 1.0) * (acb.Right - edgeX);
                            shiftY = (center.Y - scaledY);
                            top = Convert.ToInt32(acb.Right - ((acb.Right - pts[0].Y + halfPen) / (acb.Width * 1.0) * (acb.Right - edgeX)) + shiftY);
                            bottom = Convert.ToInt32(acb.Right - ((acb.Right - pts[1].Y - halfPen) / (acb.Width * 1.0) * (acb.Right - edgeX)) + shiftY);
                            top = Convert.ToInt32(top + halfPen);
                            bottom = Convert.ToInt32(bottom - halfPen);
                            // Height floors in this branch keep the extent centred on center.Y
                            // rather than anchored to one side. A box shorter than ace cannot get
                            // shorter than it was; otherwise the floor is ace less the pen halves
                            // and effectY.
                            if ((pts[1].Y - pts[0].Y) < ace)
                            {

                                if ((bottom - top) <= (pts[1].Y - pts[0].Y))
                                {
                                    top = Convert.ToInt32(center.Y - (pts[1].Y - pts[0].Y) / 2);
                                    bottom = Convert.ToInt32(center.Y + (pts[1].Y - pts[0].Y) / 2);
                                }
                            }
                            else
                            {
                                if ((bottom - top) <= (ace - (halfPen * 2 + effectY)))
                                {
                                    top = Convert.ToInt32(center.Y - (ace - (halfPen * 2 + effectY)) / 2);
                                    bottom = Convert.ToInt32(center.Y + (ace - (halfPen * 2 + effectY)) / 2);
                                }
                            }
                            // Last floor, checked after the others so it wins when it applies. At
                            // or under this threshold the extent is reset around center.Y to
                            // font.Height plus twice halfPen plus effectY, which leaves room for
                            // one line at the item's font.
                            if ((bottom - top) <= (font.Height + item.PenWidth * 2 + effectY))
                            {

                                top = Convert.ToInt32(center.Y - ((font.Height + halfPen * 2 + effectY) / 2));
                                bottom = Convert.ToInt32(center.Y + ((font.Height + halfPen * 2 + effectY) / 2));
                            }
                        }
                        else
                        {
                            // Wrapped text in its normal orientation: the drag changes only the
                            // width and the text reflows, so top and bottom are copied unchanged
                            // below. pts[0].X 200, halfPen 1.5, acb.Right 500 and factor 0.5 give
                            // 500 - 301.5 * 0.5 = 349.25, rounded to 349. Adding 1.5 gives 350.5,
                            // which rounds half to even to 350.
                            left = Convert.ToInt32(acb.Right - ((acb.Right - (pts[0].X - halfPen)) / (acb.Width * 1.0) * (acb.Right - edgeX)));
                            right = Convert.ToInt32(acb.Right - ((acb.Right - (pts[1].X + halfPen)) / (acb.Width * 1.0) * (acb.Right - edgeX)));
                            left = Convert.ToInt32(left + halfPen);
                            right = Convert.ToInt32(right - halfPen);
                            // Width floors in order, each keeping right and moving left. The first
                            // one, a glyph of charWidth plus both pen halves plus effectX, is
                            // tested first, so the later ones only act on boxes already wider than
                            // one glyph.
                            if ((right - left) <= (charWidth + halfPen * 2 + effectX))
                            {
                                left = Convert.ToInt32(right - (charWidth + halfPen * 2 + effectX));
                            }
                            else if ((ace <= (halfPen * 2 + effectX)) && ((right - left) <= (halfPen * 2 + effectX)))
                            {
                                left = Convert.ToInt32(right - (halfPen * 2 + effectX));
                            }
                            else if ((pts[1].X - pts[0].X) < ace)
                            {
                                // A box whose current width is under ace cannot be narrowed below
                                // that width; otherwise the floor is ace less the pen halves and
                                // effectX. With ace 40, a current width of at least 40, no pen or
                                // effects, a narrower glyph, and a scaled width of 30, left
                                // becomes right - 40.
                                if ((right - left) <= (pts[1].X - pts[0].X))
                                {
                                    left = Convert.ToInt32(right - (pts[1].X - pts[0].X));
                                }
                            }
                            else
                            {
                                if ((right - left) <= (ace - (halfPen * 2 + effectX)))
                                {
                                    left = Convert.ToInt32(right - ace + (halfPen * 2 + effectX));
                                }
                            }
                            top = Convert.ToInt32(pts[0].Y);
                            bottom = Convert.ToInt32(pts[1].Y);
                        }
                    }
                    break;
                // Mirror of 21 about acb.Left: the left side holds and the right side follows the
                // pointer, with edgeX taken 10 below the converted pointer. The clamps keep edgeX
                // - acb.Left at least the smaller of acb.Width and acc, which puts the same floor
                // on the factor as before.
                case 22:
                    edgeX = ts.bu(pointX) - 10;
                    if (acb.Width < acc && edgeX <= (acb.Left + acb.Width))
                        edgeX = (acb.Left + acb.Width);
                    else if (acb.Width >= acc && edgeX <= (acb.Left + acc))
                        edgeX = (acb.Left + acc);

                    if (!item.WordWrap)
                    {
                        // Maps X linearly about acb.Left. With acb.Left 100, acb.Width 400 and
                        // edgeX 300 the factor is 200 / 400 = 0.5, so an X of 300 becomes 200 *
                        // 0.5 + 100 = 200, and acb.Left itself stays fixed. Here the left edge
                        // carries the halfPen adjustment and the right edge is scaled directly.
                        left = Convert.ToInt32((pts[0].X - acb.Left - halfPen) / (acb.Width * 1.0) * (edgeX - acb.Left) + acb.Left);
                        right = Convert.ToInt32((pts[1].X - acb.Left) / (acb.Width * 1.0) * (edgeX - acb.Left) + acb.Left);
                        left = Convert.ToInt32(left + halfPen);
                        // These are the same floors as in 21, but they hold left and push right
                        // outward.
                        if ((pts[1].X - pts[0].X) < ace)
                        {
                            if ((right - left) <= (pts[1].X - pts[0].X))
                            {
                                right = Convert.ToInt32(left + (pts[1].X - pts[0].X));
                            }
                        }
                        else
                        {
                            if ((right - left) <= (ace - halfPen * 2))
                            {
                                right = Convert.ToInt32(left + (ace - halfPen * 2));
                            }
                        }
                        // The height follows the new width through aspect and is centred on
                        // center.Y, as in 21.
                        scaledHeight = (right - left) / aspect;
                        top = Convert.ToInt32(center.Y - scaledHeight / 2);
                        bottom = Convert.ToInt32(top + scaledHeight);
                    }
                    else
                    {
                        // Quarter-turned wrapped text, mirrored: the X extent only moves, by the
                        // offset that scaling about acb.Left gives center.X, while the Y extent
                        // scales about center.Y by (edgeX - acb.Left) / acb.Width. Here shiftX is
                        // scaledX - center.X and is added, which moves the edges the same way as
                        // subtracting center.X - scaledX in 21.
                        if (vertical)
                        {
                            scaledX = (center.X - acb.Left) / (acb.Width * 1.0) * (edgeX - acb.Left) + acb.Left;
                            shiftX = scaledX - center.X;
                            left = Convert.ToInt32(pts[0].X + shiftX);
                            right = Convert.ToInt32(pts[1].X + shiftX);
                            scaledY = (center.Y - acb.Left) / (acb.Width * 1.0) * (edgeX - acb.Left) + acb.Left;
                            shiftY = (center.Y - scaledY);
                            top = Convert.ToInt32((pts[0].Y - halfPen - acb.Left) / (acb.Width * 1.0) * (edgeX - acb.Left) + acb.Left + shiftY);
                            bottom = Convert.ToInt32((pts[1].Y + halfPen - acb.Left) / (acb.Width * 1.0) * (edgeX - acb.Left) + acb.Left + shiftY);
                            top = Convert.ToInt32(top + halfPen);
                            bottom = Convert.ToInt32(bottom - halfPen);
                            // These floors recentre on center.Y exactly as they do in 21.
                            if ((pts[1].Y - pts[0].Y) < ace)
                            {

                                if ((bottom - top) <= (pts[1].Y - pts[0].Y))
                                {
                                    top = Convert.ToInt32(center.Y - (pts[1].Y - pts[0].Y) / 2);
                                    bottom = Convert.ToInt32(center.Y + (pts[1].Y - pts[0].Y) / 2);
                                }
                            }
                            else
                            {
                                if ((bottom - top) <= (ace - (halfPen * 2 + effectY)))
                                {
                                    top = Convert.ToInt32(center.Y - (ace - (halfPen * 2 + effectY)) / 2);
                                    bottom = Convert.ToInt32(center.Y + (ace - (halfPen * 2 + effectY)) / 2);
                                }
                            }
                            if ((bottom - top) <= (font.Height + item.PenWidth + effectX))
                            {

                                top = Convert.ToInt32(center.Y - (font.Height + halfPen * 2 + effectX) / 2);
                                bottom = Convert.ToInt32(center.Y + (font.Height + halfPen * 2 + effectX) / 2);
                            }

                        }
                        else
                        {
                            // Width-only change for unrotated wrapped text, mirrored. X values are
                            // pen-widened, scaled about acb.Left and trimmed, and each floor keeps
                            // left and moves right, beginning with the one-glyph width.
                            left = Convert.ToInt32((pts[0].X - halfPen - acb.Left) / (acb.Width * 1.0) * (edgeX - acb.Left) + acb.Left);
                            right = Convert.ToInt32((pts[1].X + halfPen - acb.Left) / (acb.Width * 1.0) * (edgeX - acb.Left) + acb.Left);
                            left = Convert.ToInt32(left + halfPen);
                            right = Convert.ToInt32(right - halfPen);
                            if ((right - left) <= (charWidth + halfPen * 2 + effectX))
                            {
                                right = Convert.ToInt32(left + (charWidth + halfPen * 2 + effectX));
                            }
                            else if ((ace <= (halfPen * 2 + effectX)) && ((right - left) <= (halfPen * 2 + effectX)))
                            {
                                right = Convert.ToInt32(left + halfPen * 2 + effectX);
                            }
                            else if ((pts[1].X - pts[0].X) < ace)
                            {
                                if ((right - left) <= (pts[1].X - pts[0].X))
                                {
                                    right = Convert.ToInt32(left + (pts[1].X - pts[0].X));
                                }
                            }
                            else
                            {
                                if ((right - left) <= (ace - (halfPen * 2 + effectX)))
                                {
                                    right = Convert.ToInt32(left + ace - (halfPen * 2 + effectX));
                                }
                            }
                            top = Convert.ToInt32(pts[0].Y);
                            bottom = Convert.ToInt32(pts[1].Y);
                        }
                    }
                    break;
                // Vertical counterpart of 21: edgeY is the pointer after ts.bv, plus 10, and
                // scaling runs about acb.Bottom, so the bottom holds and the top follows.
                // acb.Height, acd and acf take the places of acb.Width, acc and ace. The clamps
                // keep acb.Bottom - edgeY at least the smaller of acb.Height and acd.
                case 31:
                    edgeY = ts.bv(pointY) + 10;
                    if (acb.Height < acd && edgeY >= (acb.Bottom - acb.Height))
                        edgeY = (acb.Bottom - acb.Height);
                    else if (acb.Height >= acd && edgeY >= (acb.Bottom - acd))
                        edgeY = (acb.Bottom - acd);
                    if (!item.WordWrap)
                    {
                        // Y maps linearly about acb.Bottom. acb.Bottom 400, acb.Height 300 and
                        // edgeY 250 give a factor of 150 / 300 = 0.5, so a top at 100 becomes 400
                        // - 300 * 0.5 = 250.
                        top = Convert.ToInt32(acb.Bottom - ((acb.Bottom - pts[0].Y) / (acb.Height * 1.0) * (acb.Bottom - edgeY)));
                        bottom = Convert.ToInt32(acb.Bottom - ((acb.Bottom - pts[1].Y - halfPen) / (acb.Height * 1.0) * (acb.Bottom - edgeY)));
                        bottom = Convert.ToInt32(bottom - halfPen);
                        // Height floor without wrap: a box shorter than acf keeps at least its
                        // current height, and otherwise the floor is acf less both pen halves. In
                        // either case the bottom holds and the top moves.
                        if ((pts[1].Y - pts[0].Y) < acf)
                        {

                            if ((bottom - top) <= (pts[1].Y - pts[0].Y))
                            {
                                top = Convert.ToInt32(bottom - (pts[1].Y - pts[0].Y));
                            }
                        }
                        else if ((bottom - top) <= (acf - halfPen * 2))
                        {
                            top = Convert.ToInt32(bottom - acf + halfPen * 2);
                        }
                        // The width follows the new height through aspect and is centred on
                        // center.X. Aspect 4 with a new height of 25 gives width 100, so center.X
                        // 200 yields left 150 and right 250.
                        scaledWidth = (bottom - top) * aspect;
                        left = Convert.ToInt32(center.X - scaledWidth / 2);
                        right = Convert.ToInt32(left + scaledWidth);
                    }
                    else
                    {
                        // Quarter-turned wrapped text under a vertical drag. The Y extent is only
                        // moved, by the offset that scaling about acb.Bottom gives center.Y. The X
                        // extent is scaled about center.X by (acb.Bottom - edgeY) / acb.Height,
                        // with the same re-centring that 21 applies to the Y extent.
                        if (vertical)
                        {
                            scaledY = acb.Bottom - (acb.Bottom - center.Y) / (acb.Height * 1.0) * (acb.Bottom - edgeY);
                            shiftY = (center.Y - scaledY);
                            top = Convert.ToInt32(pts[0].Y - shiftY);
                            bottom = Convert.ToInt32(pts[1].Y - shiftY);
                            scaledX = acb.Bottom - (acb.Bottom - center.X) / (acb.Height * 1.0) * (acb.Bottom - edgeY);
                            shiftX = (center.X - scaledX);
                            left = Convert.ToInt32(acb.Bottom - ((acb.Bottom - pts[0].X + halfPen) / (acb.Height * 1.0) * (acb.Bottom - edgeY)) + shiftX);
                            right = Convert.ToInt32(acb.Bottom - ((acb.Bottom - pts[1].X - halfPen) / (acb.Height * 1.0) * (acb.Bottom - edgeY)) + shiftX);
                            left = Convert.ToInt32(left + halfPen);
                            right = Convert.ToInt32(right - halfPen);
                            if (ace <= (halfPen * 2) && ((right - left) <= (halfPen * 2 + effectX)))
                            {
                                left = Convert.ToInt32(center.X - (halfPen + effectX));
                                right = Convert.ToInt32(center.X + (halfPen + effectX));
                            }
                            else if ((pts[1].X - pts[0].X) < acf)
                            {
                                if ((right - left) <= (pts[1].X - pts[0].X))
                                {
                                    left = Convert.ToInt32(center.X - (pts[1].X - pts[0].X) / 2);
                                    right = Convert.ToInt32(center.X + (pts[1].X - pts[0].X) / 2);
                                }
                            }
                            else
                            {
                                if ((right - left) <= (acf - (halfPen * 2 + effectX)))
                                {
                                    left = Convert.ToInt32(center.X - (acf - (halfPen * 2 + effectX)) / 2);
                                    right = Convert.ToInt32(center.X + (acf - (halfPen * 2 + effectX)) / 2);
                                }
                            }
                            // The one-glyph floor comes last, so it overrides the earlier ones
                            // when it applies, and it is also centred on center.X.
                            if ((right - left) <= (charWidth + halfPen * 2 + effectX))
                            {
                                left = Convert.ToInt32(center.X - (charWidth + halfPen * 2 + effectX) / 2);
                                right = Convert.ToInt32(center.X + (charWidth + halfPen * 2 + effectX) / 2);
                            }
                        }
                        else
                        {
                            // Unrotated wrapped text under a vertical drag: only the height
                            // changes, and left and right keep their DrawPoints values. The Y
                            // values are pen-widened, scaled about acb.Bottom and trimmed, just as
                            // the X values are in 21.
                            top = Convert.ToInt32(acb.Bottom - ((acb.Bottom - (pts[0].Y - halfPen)) / (acb.Height * 1.0) * (acb.Bottom - edgeY)));
                            bottom = Convert.ToInt32(acb.Bottom - ((acb.Bottom - (pts[1].Y + halfPen)) / (acb.Height * 1.0) * (acb.Bottom - edgeY)));
                            top = Convert.ToInt32(top + halfPen);
                            bottom = Convert.ToInt32(bottom - halfPen);
                            // Floors hold bottom and move top: the current height when it is under
                            // acf, otherwise acf less the pen halves and effectY.
                            if ((pts[1].Y - pts[0].Y) < acf)
                            {

                                if ((bottom - top) <= (pts[1].Y - pts[0].Y))
                                {
                                    top = Convert.ToInt32(bottom - (pts[1].Y - pts[0].Y));
                                }
                            }
                            else if ((bottom - top) <= (acf - (halfPen * 2 + effectY)))
                            {
                                top = Convert.ToInt32(bottom - acf + (halfPen * 2 + effectY));
                            }
                            // One-line floor, checked last: at or under this threshold, top is
                            // reset to bottom minus font.Height, twice halfPen and effectY.
                            if ((bottom - top) <= (font.Height + item.PenWidth + effectY))
                            {
                                top = Convert.ToInt32(bottom - (font.Height + halfPen * 2 + effectY));
                            }
                            left = pts[0].X;
                            right = pts[1].X;
                        }
                    }
                    break;
                // Mirror of 31 about acb.Top: the top holds and the bottom follows, with edgeY
                // taken 10 above the converted pointer. The clamps keep edgeY - acb.Top at least
                // the smaller of acb.Height and acd.
                case 32:
                    edgeY = ts.bv(pointY) - 10;
                    if (acb.Height < acd && edgeY <= (acb.Top + acb.Height))
                        edgeY = (acb.Top + acb.Height);
                    else if (acb.Height >= acd && edgeY <= (acb.Top + acd))
                        edgeY = (acb.Top + acd);
                    if (!item.WordWrap)
                    {
                        // Y maps about acb.Top. acb.Top 100, acb.Height 300 and edgeY 250 give a
                        // factor of 0.5, so a bottom at 400 becomes 300 * 0.5 + 100 = 250.
                        top = Convert.ToInt32((pts[0].Y - acb.Top - halfPen) / (acb.Height * 1.0) * (edgeY - acb.Top) + acb.Top);
                        bottom = Convert.ToInt32((pts[1].Y - acb.Top) / (acb.Height * 1.0) * (edgeY - acb.Top) + acb.Top);
                        top = Convert.ToInt32(top + halfPen);
                        // These height floors hold top and push bottom down.
                        if ((pts[1].Y - pts[0].Y) < acf)
                        {

                            if ((bottom - top) <= (pts[1].Y - pts[0].Y))
                            {
                                bottom = Convert.ToInt32(top + (pts[1].Y - pts[0].Y));
                            }
                        }
                        else if ((bottom - top) <= (acf - halfPen * 2))
                        {
                            bottom = Convert.ToInt32(top + acf - halfPen * 2);
                        }
                        // The width follows the height through aspect and is centred on center.X,
                        // as in 31.
                        scaledWidth = (bottom - top) * aspect;
                        left = Convert.ToInt32(center.X - scaledWidth / 2);
                        right = Convert.ToInt32(left + scaledWidth);
                    }
                    else
                    {
                        // Quarter-turned wrapped text: the Y extent moves by the offset that
                        // scaling about acb.Top gives center.Y, and the X extent scales about
                        // center.X by (edgeY - acb.Top) / acb.Height.
                        if (vertical)
                        {
                            scaledY = (center.Y - acb.Top) / (acb.Height * 1.0) * (edgeY - acb.Top) + acb.Top;
                            shiftY = scaledY - center.Y;
                            top = Convert.ToInt32(pts[0].Y + shiftY);
                            bottom = Convert.ToInt32(pts[1].Y + shiftY);
                            scaledX = (center.X - acb.Top) / (acb.Height * 1.0) * (edgeY - acb.Top) + acb.Top;
                            shiftX = (center.X - scaledX);
                            left = Convert.ToInt32((pts[0].X - halfPen - acb.Top) / (acb.Height * 1.0) * (edgeY - acb.Top) + acb.Top + shiftX);
                            right = Convert.ToInt32((pts[1].X + halfPen - acb.Top) / (acb.Height * 1.0) * (edgeY - acb.Top) + acb.Top + shiftX);
                            left = Convert.ToInt32(left + halfPen);
                            right = Convert.ToInt32(right - halfPen);
                            if (ace <= (halfPen * 2) && ((right - left) <= (halfPen * 2)))
                            {

                                left = Convert.ToInt32(center.X - (halfPen + effectX));
                                right = Convert.ToInt32(center.X + (halfPen + effectX));
                            }
                            else if ((pts[1].X - pts[0].X) < acf && ((right - left) <= (pts[1].X - pts[0].X)))
                            {
                                left = Convert.ToInt32(center.X - (pts[1].X - pts[0].X) / 2);
                                right = Convert.ToInt32(center.X + (pts[1].X - pts[0].X) / 2);
                            }
                            else if ((pts[1].X - pts[0].X) >= acf && ((right - left) <= (acf - (halfPen * 2 + effectX))))
                            {

                                left = Convert.ToInt32(center.X - (acf - (halfPen * 2 + effectX)) / 2);
                                right = Convert.ToInt32(center.X + (acf - (halfPen * 2 + effectX)) / 2);
                            }
                            if ((right - left) <= (charWidth + halfPen * 2 + effectX))
                            {
                                left = Convert.ToInt32(center.X - (charWidth + halfPen * 2 + effectX) / 2);
                                right = Convert.ToInt32(center.X + (charWidth + halfPen * 2 + effectX) / 2);
                            }
                        }
                        else
                        {
                            // Unrotated wrapped text: only the height changes, scaled about
                            // acb.Top, and the floors hold top and move bottom. Left and right
                            // keep their DrawPoints values.
                            top = Convert.ToInt32((pts[0].Y - halfPen - acb.Top) / (acb.Height * 1.0) * (edgeY - acb.Top) + acb.Top);
                            bottom = Convert.ToInt32((pts[1].Y + halfPen - acb.Top) / (acb.Height * 1.0) * (edgeY - acb.Top) + acb.Top);
                            top = Convert.ToInt32(top + halfPen);
                            bottom = Convert.ToInt32(bottom - halfPen);
                            if ((pts[1].Y - pts[0].Y) < acf)
                            {
                                if ((bottom - top) <= (pts[1].Y - pts[0].Y))
                                {
                                    bottom = Convert.ToInt32(top + (pts[1].Y - pts[0].Y));
                                }
                            }
                            else if ((bottom - top) <= (acf - (halfPen * 2 + effectY)))
                            {
                                bottom = Convert.ToInt32(top + acf - (halfPen * 2 + effectY));
                            }
                            if ((bottom - top) <= (font.Height + item.PenWidth + effectY))
                            {
                                bottom = Convert.ToInt32(top + (font.Height + halfPen * 2 + effectY));
                            }
                            left = pts[0].X;
                            right = pts[1].X;
                        }
                    }
                    break;
                case 41:
                    // When ach is set, corner handles defer entirely to GetTextDrawRectangle, which
                    // fills the four edges through ref. The wrap and vertical logic in this branch
                    // is skipped.
                    if (ach)
                        GetTextDrawRectangle(index, pointX, pointY, ref left, ref right, ref top, ref bottom);
                    else
                    {
                        // Corner drag without ach: edgeX and edgeY both come from the pointer,
                        // each 10 past it as in 21 and 31, and are clamped the same way. The box
                        // therefore scales about acb.Right on X and about acb.Bottom on Y. Unlike
                        // the edge codes, there is no separate no-wrap path here, and WordWrap
                        // only matters after the switch.
                        edgeX = ts.bu(pointX) + 10;
                        edgeY = ts.bv(pointY) + 10;

                        if (acb.Width < acc && edgeX >= (acb.Right - acb.Width))
                            edgeX = (acb.Right - acb.Width);
                        else if (acb.Width >= acc && edgeX >= (acb.Right - acc))
                            edgeX = (acb.Right - acc);
                        if (acb.Height < acd && edgeY >= (acb.Bottom - acb.Height))
                            edgeY = (acb.Bottom - acb.Height);
                        else if (acb.Height >= acd && edgeY >= (acb.Bottom - acd))
                            edgeY = (acb.Bottom - acd);

                        // Quarter-turned text: each extent is driven by the other axis. The Y
                        // extent is first scaled about center.Y by the X factor (acb.Right -
                        // edgeX) / acb.Width, then moved by the offset that the Y scaling about
                        // acb.Bottom gives center.Y. The X extent is scaled about center.X by the
                        // Y factor and moved by the X offset. Pen trimming comes only after all
                        // four shifts.
                        if (vertical)
                        {
                            scaledY = acb.Right - (acb.Right - center.Y) / (acb.Width * 1.0) * (acb.Right - edgeX);
                            shiftY = (center.Y - scaledY);
                            top = Convert.ToInt32(acb.Right - ((acb.Right - pts[0].Y + halfPen) / (acb.Width * 1.0) * (acb.Right - edgeX)) + shiftY);
                            bottom = Convert.ToInt32(acb.Right - ((acb.Right - pts[1].Y - halfPen) / (acb.Width * 1.0) * (acb.Right - edgeX)) + shiftY);

                            scaledY = acb.Bottom - (acb.Bottom - center.Y) / (acb.Height * 1.0) * (acb.Bottom - edgeY);
                            shiftY = (center.Y - scaledY);
                            top = Convert.ToInt32(top - shiftY);
                            bottom = Convert.ToInt32(bottom - shiftY);

                            scaledX = acb.Bottom - (acb.Bottom - center.X) / (acb.Height * 1.0) * (acb.Bottom - edgeY);
                            shiftX = (center.X - scaledX);
                            left = Convert.ToInt32(acb.Bottom - ((acb.Bottom - pts[0].X + halfPen) / (acb.Height * 1.0) * (acb.Bottom - edgeY)) + shiftX);
                            right = Convert.ToInt32(acb.Bottom - ((acb.Bottom - pts[1].X - halfPen) / (acb.Height * 1.0) * (acb.Bottom - edgeY)) + shiftX);

                            scaledX = acb.Right - (acb.Right - center.X) / (acb.Width * 1.0) * (acb.Right - edgeX);
                            shiftX = (center.X - scaledX);
                            left = Convert.ToInt32(left - shiftX);
                            right = Convert.ToInt32(right - shiftX);

                            top = Convert.ToInt32(top + halfPen);
                            bottom = Convert.ToInt32(bottom - halfPen);
                            left = Convert.ToInt32(left + halfPen);
                            right = Convert.ToInt32(right - halfPen);

                            // The floors here anchor rather than centre. Height floors hold bottom
                            // and move top, width floors hold right and move left, and each group
                            // ends with the one-glyph or one-line floor.
                            if ((pts[1].Y - pts[0].Y) < ace)
                            {
                                if ((bottom - top) <= (pts[1].Y - pts[0].Y))
                                {
                                    top = Convert.ToInt32(bottom - (pts[1].Y - pts[0].Y));
                                }
                            }
                            else if ((bottom - top) <= (ace - (halfPen * 2 + effectY)))
                            {
                                top = Convert.ToInt32(bottom - Convert.ToInt32(ace - (halfPen * 2 + effectY)));
                            }
                            if (ace <= (halfPen * 2 + effectX) && ((right - left) <= (halfPen * 2 + effectX)))
                            {
                                left = Convert.ToInt32(right - (halfPen * 2 + effectX));
                            }
                            else if ((pts[1].X - pts[0].X) < acf)
                            {
                                if ((right - left) <= (pts[1].X - pts[0].X))
                                {
                                    left = right - (pts[1].X - pts[0].X);
                                }
                            }
                            else if ((right - left) <= (acf - (halfPen * 2 + effectX)))
                            {
                                left = right - Convert.ToInt32(acf - (halfPen * 2 + effectX));
                            }
                            if ((right - left) <= (charWidth + item.PenWidth + effectY))
                            {
                                left = Convert.ToInt32(right - (charWidth + halfPen * 2 + effectX));
                            }
                            if ((bottom - top) <= (font.Height + item.PenWidth + effectX))
                            {
                                top = Convert.ToInt32(bottom - (font.Height + halfPen * 2 + effectY));
                            }
                        }
                        else
                        {
                            // Unrotated text: X is scaled about acb.Right with the width floors of
                            // 21, then Y about acb.Bottom with the height floors of 31, so each
                            // axis behaves as if its edge were dragged alone.
                            left = Convert.ToInt32(acb.Right - ((acb.Right - (pts[0].X - halfPen)) / (acb.Width * 1.0) * (acb.Right - edgeX)));
                            right = Convert.ToInt32(acb.Right - ((acb.Right - (pts[1].X + halfPen)) / (acb.Width * 1.0) * (acb.Right - edgeX)));
                            left = Convert.ToInt32(left + halfPen);
                            right = Convert.ToInt32(right - halfPen);
                            if ((right - left) <= (charWidth + halfPen * 2 + effectX))
                            {
                                left = Convert.ToInt32(right - (charWidth + halfPen * 2 + effectX));
                            }
                            else if ((ace <= (halfPen * 2 + effectX)) && ((right - left) <= (halfPen * 2 + effectX)))
                            {
                                left = Convert.ToInt32(right - (halfPen * 2 + effectX));
                            }
                            else if ((pts[1].X - pts[0].X) < ace)
                            {
                                if ((right - left) <= (pts[1].X - pts[0].X))
                                {
                                    left = Convert.ToInt32(right - (pts[1].X - pts[0].X));
                                }
                            }
                            else
                            {
                                if ((right - left) <= (ace - (halfPen * 2 + effectX)))
                                {
                                    left = Convert.ToInt32(right - ace + (halfPen * 2 + effectX));
                                }
                            }

                            top = Convert.ToInt32(acb.Bottom - ((acb.Bottom - (pts[0].Y - halfPen)) / (acb.Height * 1.0) * (acb.Bottom - edgeY)));
                            bottom = Convert.ToInt32(acb.Bottom - ((acb.Bottom - (pts[1].Y + halfPen)) / (acb.Height * 1.0) * (acb.Bottom - edgeY)));
                            top = Convert.ToInt32(top + halfPen);
                            bottom = Convert.ToInt32(bottom - halfPen);
                            if ((pts[1].Y - pts[0].Y) < acf)
                            {
                                if ((bottom - top) <= (pts[1].Y - pts[0].Y))
                                {
                                    top = Convert.ToInt32(bottom - (pts[1].Y - pts[0].Y));
                                }
                            }
                            else if ((bottom - top) <= (acf - (halfPen * 2 + effectY)))
                            {
                                top = Convert.ToInt32(bottom - acf + (halfPen * 2 + effectY));
                            }
                            if ((bottom - top) <= (font.Height + item.PenWidth + effectY))
                            {
                                top = Convert.ToInt32(bottom - (font.Height + halfPen * 2 + effectY));
                            }
                        }
                    }
                    break;
                case 42:
                    if (ach)
                        GetTextDrawRectangle(index, pointX, pointY, ref left, ref right, ref top, ref bottom);
                    else
                    {
                        // X is taken 10 past the pointer and scaled about acb.Right, as in 41. Y
                        // is taken 10 before it and clamped as in 32, so the box scales about
                        // acb.Right and acb.Top.
                        edgeX = ts.bu(pointX) + 10;
                        edgeY = ts.bv(pointY) - 10;

                        if (acb.Width < acc && edgeX >= (acb.Right - acb.Width))
                            edgeX = (acb.Right - acb.Width);
                        else if (acb.Width >= acc && edgeX >= (acb.Right - acc))
                            edgeX = (acb.Right - acc);
                        if (acb.Height < acd && edgeY <= (acb.Top + acb.Height))
                            edgeY = (acb.Top + acb.Height);
                        else if (acb.Height >= acd && edgeY <= (acb.Top + acd))
                            edgeY = (acb.Top + acd);

                        // The same axis swap as 41, except that the Y extent moves by the scaling
                        // about acb.Top, added as scaledY - center.Y. The height floors below hold
                        // top and move bottom.
                        if (vertical)
                        {
                            scaledY = acb.Right - (acb.Right - center.Y) / (acb.Width * 1.0) * (acb.Right - edgeX);
                            shiftY = (center.Y - scaledY);
                            top = Convert.ToInt32(acb.Right - ((acb.Right - pts[0].Y + halfPen) / (acb.Width * 1.0) * (acb.Right - edgeX)) + shiftY);
                            bottom = Convert.ToInt32(acb.Right - ((acb.Right - pts[1].Y - halfPen) / (acb.Width * 1.0) * (acb.Right - edgeX)) + shiftY);

                            scaledY = (center.Y - acb.Top) / (acb.Height * 1.0) * (edgeY - acb.Top) + acb.Top;
                            shiftY = (scaledY - center.Y);
                            top = Convert.ToInt32(top + shiftY);
                            bottom = Convert.ToInt32(bottom + shiftY);

                            scaledX = (center.X - acb.Top) / (acb.Height * 1.0) * (edgeY - acb.Top) + acb.Top;
                            shiftX = (center.X - scaledX);
                            left = Convert.ToInt32((pts[0].X - halfPen - acb.Top) / (acb.Height * 1.0) * (edgeY - acb.Top) + acb.Top + shiftX);
                            right = Convert.ToInt32((pts[1].X + halfPen - acb.Top) / (acb.Height * 1.0) * (edgeY - acb.Top) + acb.Top + shiftX);

                            scaledX = acb.Right - (acb.Right - center.X) / (acb.Width * 1.0) * (acb.Right - edgeX);
                            shiftX = (center.X - scaledX);
                            left = Convert.ToInt32(left - shiftX);
                            right = Convert.ToInt32(right - shiftX);

                            top = Convert.ToInt32(top + halfPen);
                            bottom = Convert.ToInt32(bottom - halfPen);
                            left = Convert.ToInt32(left + halfPen);
                            right = Convert.ToInt32(right - halfPen);

                            if ((pts[1].Y - pts[0].Y) < ace)
                            {
                                if ((bottom - top) <= (pts[1].Y - pts[0].Y))
                                {
                                    bottom = Convert.ToInt32(top + (pts[1].Y - pts[0].Y));
                                }
                            }
                            else if ((bottom - top) <= (ace - (halfPen * 2 + effectY)))
                            {
                                bottom = Convert.ToInt32(top + Convert.ToInt32(ace - (halfPen * 2 + effectY)));
                            }

                            if (ace <= (halfPen * 2 + effectX) && ((right - left) <= (halfPen * 2 + effectX)))
                            {
                                left = Convert.ToInt32(right - (halfPen * 2 + effectX));
                            }
                            else if ((pts[1].X - pts[0].X) < acf)
                            {
                                if ((right - left) <= (pts[1].X - pts[0].X))
                                {
                                    left = right - (pts[1].X - pts[0].X);
                                }
                            }
                            else if ((right - left) <= (acf - (halfPen * 2 + effectX)))
                            {
                                left = right - Convert.ToInt32(acf - halfPen * 2);
                            }
                            if ((right - left) <= (charWidth + item.PenWidth + effectY))
                            {
                                left = Convert.ToInt32(right - (charWidth + halfPen * 2 + effectX));
                            }
                            if ((bottom - top) <= (font.Height + item.PenWidth + effectX))
                            {
                                bottom = Convert.ToInt32(top + (font.Height + halfPen * 2 + effectY));
                            }
                        }
                        else
                        {
                            // Unrotated text: X is scaled about acb.Right with floors that hold
                            // right, and Y about acb.Top with floors that hold top.
                            left = Convert.ToInt32(acb.Right - ((acb.Right - (pts[0].X - halfPen)) / (acb.Width * 1.0) * (acb.Right - edgeX)));
                            right = Convert.ToInt32(acb.Right - ((acb.Right - (pts[1].X + halfPen)) / (acb.Width * 1.0) * (acb.Right - edgeX)));
                            left = Convert.ToInt32(left + halfPen);
                            right = Convert.ToInt32(right - halfPen);
                            if ((right - left) <= (charWidth + halfPen * 2 + effectX))
                            {
                                left = Convert.ToInt32(right - (charWidth + halfPen * 2 + effectX));
                            }
                            else if ((ace <= (halfPen * 2 + effectX)) && ((right - left) <= (halfPen * 2 + effectX)))
                            {
                                left = Convert.ToInt32(right - halfPen * 2 + effectX);
                            }
                            else if ((pts[1].X - pts[0].X) < ace)
                            {
                                if ((right - left) <= (pts[1].X - pts[0].X))
                                {
                                    left = Convert.ToInt32(right - (pts[1].X - pts[0].X));
                                }
                            }
                            else
                            {
                                if ((right - left) <= (ace - (halfPen * 2 + effectX)))
                                {
                                    left = Convert.ToInt32(right - ace + (halfPen * 2 + effectX));
                                }
                            }

                            top = Convert.ToInt32((pts[0].Y - halfPen - acb.Top) / (acb.Height * 1.0) * (edgeY - acb.Top) + acb.Top);
                            bottom = Convert.ToInt32((pts[1].Y + halfPen - acb.Top) / (acb.Height * 1.0) * (edgeY - acb.Top) + acb.Top);
                            top = Convert.ToInt32(top + halfPen);
                            bottom = Convert.ToInt32(bottom - halfPen);
                            if ((pts[1].Y - pts[0].Y) < acf)
                            {
                                if ((bottom - top) <= (pts[1].Y - pts[0].Y))
                                {
                                    bottom = Convert.ToInt32(top + (pts[1].Y - pts[0].Y));
                                }
                            }
                            else if ((bottom - top) <= (acf - (halfPen * 2 + effectY)))
                            {
                                bottom = Convert.ToInt32(top + acf - (halfPen * 2 + effectY));
                            }
                            if ((bottom - top) <= (font.Height + item.PenWidth + effectY))
                            {
                                bottom = Convert.ToInt32(top + (font.Height + halfPen * 2 + effectY));
                            }
                        }
                    }
                    break;
                // X is taken 10 before the pointer and clamped as in 22, and Y 10 past it and
                // clamped as in 31, so the box scales about acb.Left and acb.Bottom.
                case 43:
                    if (ach)
                        GetTextDrawRectangle(index, pointX, pointY, ref left, ref right, ref top, ref bottom);
                    else
                    {
                        edgeX = ts.bu(pointX) - 10;
                        edgeY = ts.bv(pointY) + 10;

                        if (acb.Width < acc && edgeX <= (acb.Left + acb.Width))
                            edgeX = (acb.Left + acb.Width);
                        else if (acb.Width >= acc && edgeX <= (acb.Left + acc))
                            edgeX = (acb.Left + acc);
                        if (acb.Height < acd && edgeY >= (acb.Bottom - acb.Height))
                            edgeY = (acb.Bottom - acb.Height);
                        else if (acb.Height >= acd && edgeY >= (acb.Bottom - acd))
                            edgeY = (acb.Bottom - acd);

                        // Axis swap as in 41, with the X factor taken about acb.Left. The Y extent
                        // is scaled about center.Y and moved by the acb.Bottom offset, and the X
                        // extent is scaled about center.X and moved by the acb.Left offset. Width
                        // floors hold left and move right; height floors hold bottom and move top.
                        if (vertical)
                        {
                            scaledY = (center.Y - acb.Left) / (acb.Width * 1.0) * (edgeX - acb.Left) + acb.Left;
                            shiftY = (center.Y - scaledY);
                            top = Convert.ToInt32((pts[0].Y - halfPen - acb.Left) / (acb.Width * 1.0) * (edgeX - acb.Left) + acb.Left + shiftY);
                            bottom = Convert.ToInt32((pts[1].Y + halfPen - acb.Left) / (acb.Width * 1.0) * (edgeX - acb.Left) + acb.Left + shiftY);

                            scaledY = acb.Bottom - (acb.Bottom - center.Y) / (acb.Height * 1.0) * (acb.Bottom - edgeY);
                            shiftY = (center.Y - scaledY);
                            top = Convert.ToInt32(top - shiftY);
                            bottom = Convert.ToInt32(bottom - shiftY);

                            scaledX = acb.Bottom - (acb.Bottom - center.X) / (acb.Height * 1.0) * (acb.Bottom - edgeY);
                            shiftX = (center.X - scaledX);
                            left = Convert.ToInt32(acb.Bottom - ((acb.Bottom - pts[0].X + halfPen) / (acb.Height * 1.0) * (acb.Bottom - edgeY)) + shiftX);
                            right = Convert.ToInt32(acb.Bottom - ((acb.Bottom - pts[1].X - halfPen) / (acb.Height * 1.0) * (acb.Bottom - edgeY)) + shiftX);

                            scaledX = (center.X - acb.Left) / (acb.Width * 1.0) * (edgeX - acb.Left) + acb.Left;
                            shiftX = (center.X - scaledX);
                            left = Convert.ToInt32(left - shiftX);
                            right = Convert.ToInt32(right - shiftX);

                            top = Convert.ToInt32(top + halfPen);
                            bottom = Convert.ToInt32(bottom - halfPen);
                            left = Convert.ToInt32(left + halfPen);
                            right = Convert.ToInt32(right - halfPen);

                            if ((pts[1].Y - pts[0].Y) < ace)
                            {
                                if ((bottom - top) <= (pts[1].Y - pts[0].Y))
                                    top = Convert.ToInt32(bottom - (pts[1].Y - pts[0].Y));
                            }
                            else if ((bottom - top) <= (ace - (halfPen * 2 + effectY)))
                                top = Convert.ToInt32(bottom - Convert.ToInt32(ace - (halfPen * 2 + effectY)));

                            if (ace <= (halfPen * 2 + effectX) && ((right - left) <= (halfPen * 2 + effectX)))
                            {
                                right = Convert.ToInt32(left + (halfPen * 2 + effectX));
                            }
                            else if ((pts[1].X - pts[0].X) < acf)
                            {
                                if ((right - left) <= (pts[1].X - pts[0].X))
                                {
                                    right = left + (pts[1].X - pts[0].X);
                                }
                            }
                            else if ((right - left) <= (acf - (halfPen * 2 + effectX)))
                            {
                                right = left + Convert.ToInt32(acf - (halfPen * 2 + effectX));
                            }
                            if ((right - left) <= (charWidth + item.PenWidth + effectX))
                                right = Convert.ToInt32(left + (charWidth + halfPen * 2 + effectX));
                            if ((bottom - top) <= (font.Height + item.PenWidth + effectY))
                                top = Convert.ToInt32(bottom - (font.Height + halfPen * 2 + effectY));
                        }
                        else
                        {
                            // Unrotated text: X is scaled about acb.Left with floors that hold
                            // left, and Y about acb.Bottom with floors that hold bottom.
                            left = Convert.ToInt32((pts[0].X - halfPen - acb.Left) / (acb.Width * 1.0) * (edgeX - acb.Left) + acb.Left);
                            right = Convert.ToInt32((pts[1].X + halfPen - acb.Left) / (acb.Width * 1.0) * (edgeX - acb.Left) + acb.Left);
                            left = Convert.ToInt32(left + halfPen);
                            right = Convert.ToInt32(right - halfPen);
                            if ((right - left) <= (charWidth + halfPen * 2 + effectX))
                            {
                                right = Convert.ToInt32(left + (charWidth + halfPen * 2 + effectX));
                            }
                            else if ((ace <= (halfPen * 2 + effectX)) && ((right - left) <= (halfPen * 2 + effectX)))
                            {
                                right = Convert.ToInt32(left + (halfPen * 2 + effectX));
                            }
                            else if ((pts[1].X - pts[0].X) < ace)
                            {
                                if ((right - left) <= (pts[1].X - pts[0].X))
                                {
                                    right = Convert.ToInt32(left + (pts[1].X - pts[0].X));
                                }
                            }
                            else
                            {
                                if ((right - left) <= (ace - (halfPen * 2 + effectX)))
                                {
                                    right = Convert.ToInt32(left + ace - (halfPen * 2 + effectX));
                                }
                            }

                            top = Convert.ToInt32(acb.Bottom - ((acb.Bottom - (pts[0].Y - halfPen)) / (acb.Height * 1.0) * (acb.Bottom - edgeY)));
                            bottom = Convert.ToInt32(acb.Bottom - ((acb.Bottom - (pts[1].Y + halfPen)) / (acb.Height * 1.0) * (acb.Bottom - edgeY)));
                            top = Convert.ToInt32(top + halfPen);
                            bottom = Convert.ToInt32(bottom - halfPen);
                            if ((pts[1].Y - pts[0].Y) < acf)
                            {
                                if ((bottom - top) <= (pts[1].Y - pts[0].Y))
                                {
                                    top = Convert.ToInt32(bottom - (pts[1].Y - pts[0].Y));
                                }
                            }
                            else if ((bottom - top) <= (acf - (halfPen * 2 + effectY)))
                            {
                                top = Convert.ToInt32(bottom - acf + (halfPen * 2 + effectY));
                            }
                            if ((bottom - top) <= (font.Height + item.PenWidth + effectY))
                            {
                                top = Convert.ToInt32(bottom - (font.Height + halfPen * 2 + effectY));
                            }
                        }
                    }
                    break;
                case 44:
                    if (ach)
                        GetTextDrawRectangle(index, pointX, pointY, ref left, ref right, ref top, ref bottom);
                    else
                    {
                        // Both axes are taken 10 before the pointer, so the box scales about
                        // acb.Left and acb.Top, and every floor below holds left or top and grows
                        // right or bottom.
                        edgeX = ts.bu(pointX) - 10;
                        edgeY = ts.bv(pointY) - 10;

                        if (acb.Width < acc && edgeX <= (acb.Left + acb.Width))
                            edgeX = (acb.Left + acb.Width);
                        else if (acb.Width >= acc && edgeX <= (acb.Left + acc))
                            edgeX = (acb.Left + acc);
                        // edgeY is clamped just like handle 32.
                        if (acb.Height < acd && edgeY <= (acb.Top + acb.Height))
                            edgeY = (acb.Top + acb.Height);
                        else if (acb.Height >= acd && edgeY <= (acb.Top + acd))
                            edgeY = (acb.Top + acd);

                        // Axis swap as in 41, with both offsets taken about acb.Left and acb.Top,
                        // so the sides that grow under the floors are right and bottom.
                        if (vertical)
                        {
                            scaledY = (center.Y - acb.Left) / (acb.Width * 1.0) * (edgeX - acb.Left) + acb.Left;
                            shiftY = (center.Y - scaledY);
                            top = Convert.ToInt32((pts[0].Y - halfPen - acb.Left) / (acb.Width * 1.0) * (edgeX - acb.Left) + acb.Left + shiftY);
                            bottom = Convert.ToInt32((pts[1].Y + halfPen - acb.Left) / (acb.Width * 1.0) * (edgeX - acb.Left) + acb.Left + shiftY);

                            scaledY = (center.Y - acb.Top) / (acb.Height * 1.0) * (edgeY - acb.Top) + acb.Top;
                            shiftY = (scaledY - center.Y);
                            top = Convert.ToInt32(top + shiftY);
                            bottom = Convert.ToInt32(bottom + shiftY);

                            scaledX = (center.X - acb.Top) / (acb.Height * 1.0) * (edgeY - acb.Top) + acb.Top;
                            shiftX = (center.X - scaledX);
                            left = Convert.ToInt32((pts[0].X - halfPen - acb.Top) / (acb.Height * 1.0) * (edgeY - acb.Top) + acb.Top + shiftX);
                            right = Convert.ToInt32((pts[1].X + halfPen - acb.Top) / (acb.Height * 1.0) * (edgeY - acb.Top) + acb.Top + shiftX);

                            scaledX = (center.X - acb.Left) / (acb.Width * 1.0) * (edgeX - acb.Left) + acb.Left;
                            shiftX = (center.X - scaledX);
                            left = Convert.ToInt32(left - shiftX);
                            right = Convert.ToInt32(right - shiftX);

                            top = Convert.ToInt32(top + halfPen);
                            bottom = Convert.ToInt32(bottom - halfPen);
                            left = Convert.ToInt32(left + halfPen);
                            right = Convert.ToInt32(right - halfPen);

                            if ((pts[1].Y - pts[0].Y) < ace)
                            {
                                if ((bottom - top) <= (pts[1].Y - pts[0].Y))
                                    bottom = Convert.ToInt32(top + (pts[1].Y - pts[0].Y));
                            }
                            else if ((bottom - top) <= (ace - (halfPen * 2 + effectY)))
                                bottom = Convert.ToInt32(top + Convert.ToInt32(ace - (halfPen * 2 + effectY)));

                            if (ace <= (halfPen * 2 + effectX) && ((right - left) <= (halfPen * 2 + effectX)))
                            {
                                right = Convert.ToInt32(left + (halfPen * 2 + effectX));
                            }
                            else if ((pts[1].X - pts[0].X) < acf)
                            {
                                if ((right - left) <= (pts[1].X - pts[0].X))
                                {
                                    right = left + (pts[1].X - pts[0].X);
                                }
                            }
                            else if ((right - left) <= (acf - (halfPen * 2 + effectX)))
                            {
                                right = left + Convert.ToInt32(acf - (halfPen * 2 + effectX));
                            }
                            if ((right - left) <= (charWidth + item.PenWidth + effectX))
                                right = Convert.ToInt32(left + (charWidth + halfPen * 2 + effectX));
                            if ((bottom - top) <= (font.Height + item.PenWidth + effectX))
                                bottom = Convert.ToInt32(top + (font.Height + halfPen * 2 + effectY));
                        }
                        else
                        {
                            // Unrotated text: X is scaled about acb.Left as in 22, and Y about
                            // acb.Top as in 32.
                            left = Convert.ToInt32((pts[0].X - halfPen - acb.Left) / (acb.Width * 1.0) * (edgeX - acb.Left) + acb.Left);
                            right = Convert.ToInt32((pts[1].X + halfPen - acb.Left) / (acb.Width * 1.0) * (edgeX - acb.Left) + acb.Left);
                            left = Convert.ToInt32(left + halfPen);
                            right = Convert.ToInt32(right - halfPen);
                            if ((right - left) <= (charWidth + halfPen * 2 + effectX))
                            {
                                right = Convert.ToInt32(left + (charWidth + halfPen * 2 + effectX));
                            }
                            else if ((ace <= (halfPen * 2 + effectX)) && ((right - left) <= (halfPen * 2 + effectX)))
                            {
                                right = Convert.ToInt32(left + (halfPen * 2 + effectX));
                            }
                            else if ((pts[1].X - pts[0].X) < ace)
                            {
                                if ((right - left) <= (pts[1].X - pts[0].X))
                                {
                                    right = Convert.ToInt32(left + (pts[1].X - pts[0].X));
                                }
                            }
                            else
                            {
                                if ((right - left) <= (ace - (halfPen * 2 + effectX)))
                                {
                                    right = Convert.ToInt32(left + ace - (halfPen * 2 + effectX));
                                }
                            }

                            top = Convert.ToInt32((pts[0].Y - halfPen - acb.Top) / (acb.Height * 1.0) * (edgeY - acb.Top) + acb.Top);
                            bottom = Convert.ToInt32((pts[1].Y + halfPen - acb.Top) / (acb.Height * 1.0) * (edgeY - acb.Top) + acb.Top);
                            top = Convert.ToInt32(top + halfPen);
                            bottom = Convert.ToInt32(bottom - halfPen);
                            if ((pts[1].Y - pts[0].Y) < acf)
                            {
                                if ((bottom - top) <= (pts[1].Y - pts[0].Y))
                                {
                                    bottom = Convert.ToInt32(top + (pts[1].Y - pts[0].Y));
                                }
                            }
                            else if ((bottom - top) <= (acf - (halfPen * 2 + effectY)))
                            {
                                bottom = Convert.ToInt32(top + (acf - (halfPen * 2 + effectY)));
                            }
                            if ((bottom - top) <= (font.Height + item.PenWidth + effectY))
                            {
                                bottom = Convert.ToInt32(top + (font.Height + halfPen * 2 + effectY));
                            }
                        }
                    }
                    break;
            }
            // Text without WordWrap is resized through its font rather than reflowed. This step
            // also runs for corner codes and for edges filled by GetTextDrawRectangle, and it uses
            // whatever height the switch left in top and bottom.
            if (!item.WordWrap)
            {
                // The new size is the old FontSize times the new height over the old height:
                // FontSize 12, an old height of 40 and a new height of 60 give 18. A result under
                // 1, such as the 0 from an unlisted ux, is raised to 1.
                float newFontSize = (float)(item.FontSize * ((bottom - top) * 1.0 / Math.Abs(item.DrawPoints[1].Y - item.DrawPoints[0].Y)));
                if (newFontSize < 1)
                    newFontSize = 1;
                // Removing and inserting at index replaces the entry in place, so acg keeps its
                // count and every other index keeps its entry.
                acg.RemoveAt(index);
                acg.Insert(index, newFontSize);
                // With a border, the box is rebuilt from the text at the new size rather than the
                // scaled geometry: width comes from MeasureString and height from font.Height per
                // line. extraWidth and extraHeight start at PenWidth. When aeq is set they add
                // TextBorderWidth, the shadow offset and the blur, without the positive-offset
                // checks used for effectX and effectY.
                if (item.Border)
                {
                    font = GetFont(item.FontName, newFontSize, item.FontBold, item.FontItalic, item.FontStrikeout, item.FontUnderline, 1);
                    SizeF textSize = new SizeF();
                    // MeasureString returns the width of the whole Text; only the width is used,
                    // and the height is rebuilt from font.Height and the line count instead.
                    textSize = tp.CreateGraphics().MeasureString(item.Text, font);
                    int extraWidth = item.PenWidth;
                    int extraHeight = item.PenWidth;
                    if (this.aeq)
                    {
                        extraWidth = item.PenWidth + item.TextBorderWidth + item.TextShadowOffsetX + item.TextShadowBlur;
                        extraHeight = item.PenWidth + item.TextBorderWidth + item.TextShadowOffsetY + item.TextShadowBlur;
                    }
                    // Each code rebuilds the side that was moving and keeps the held one. 21 holds
                    // right, 22 holds left, 31 holds bottom, 32 holds top, and the corner codes
                    // hold the opposite corner. Edge codes centre the other axis on center.
                    switch (ux)
                    {
                        case 21:
                            left = Convert.ToInt32(right - (textSize.Width + extraWidth));
                            // The line count is the number of pieces Split returns on newline, so
                            // two lines joined by one newline count 2, and a trailing newline adds
                            // an empty line. With font.Height 20, three lines, extraHeight 4 and
                            // center.Y 100, top is 100 - 30 - 2 = 68 and bottom is 132.
                            top = Convert.ToInt32(center.Y - font.Height * (item.Text.Split('\n').Length) * 0.5 - extraHeight * 0.5);
                            bottom = Convert.ToInt32(center.Y + font.Height * (item.Text.Split('\n').Length) * 0.5 + extraHeight * 0.5);
                            break;
                        case 22:
                            right = Convert.ToInt32(left + textSize.Width + extraWidth);
                            top = Convert.ToInt32(center.Y - font.Height * (item.Text.Split('\n').Length) * 0.5 - extraHeight * 0.5);
                            bottom = Convert.ToInt32(center.Y + font.Height * (item.Text.Split('\n').Length) * 0.5 + extraHeight * 0.5);
                            break;
                        case 31:
                            // The horizontal size is the measured width plus extraWidth, split
                            // evenly around center.X. The held bottom stays, and top is placed one
                            // text height above it.
                            left = Convert.ToInt32(center.X - (textSize.Width + extraWidth) * 0.5);
                            right = Convert.ToInt32(center.X + (textSize.Width + extraWidth) * 0.5);
                            top = Convert.ToInt32(bottom - (font.Height * (item.Text.Split('\n').Length) + extraHeight));
                            break;
                        case 32:
                            left = Convert.ToInt32(center.X - (textSize.Width + extraWidth) * 0.5);
                            right = Convert.ToInt32(center.X + (textSize.Width + extraWidth) * 0.5);
                            bottom = Convert.ToInt32(top + font.Height * (item.Text.Split('\n').Length) + extraHeight);
                            break;
                        // Corner codes keep the held corner's two coordinates and place the other
                        // two from the measured width and the line-count height.
                        case 41:
                            left = Convert.ToInt32(right - (textSize.Width + extraWidth));
                            top = Convert.ToInt32(bottom - (font.Height * (item.Text.Split('\n').Length) + extraHeight));
                            break;
                        case 42:
                            left = Convert.ToInt32(right - (textSize.Width + extraWidth));
                            bottom = Convert.ToInt32(top + font.Height * (item.Text.Split('\n').Length) + extraHeight);
                            break;
                        case 43:
                            right = Convert.ToInt32(left + textSize.Width + extraWidth);
                            top = Convert.ToInt32(bottom - (font.Height * (item.Text.Split('\n').Length) + extraHeight));
                            break;
                        case 44:
                            right = Convert.ToInt32(left + textSize.Width + extraWidth);
                            bottom = Convert.ToInt32(top + font.Height * (item.Text.Split('\n').Length) + extraHeight);
                            break;
                    }
                }
            }
            // The list always holds two points, left-top first and right-bottom second, both
            // integers after the roundings above.
            result.Add(new Point(left, top));
            result.Add(new Point(right, bottom));
            return result;
        }
    }
}
