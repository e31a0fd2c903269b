/*
 * Works out the rectangle that the edit object at mEditIndex in tx should occupy while a corner of
 * acb is dragged, and returns its four edges through ref parameters. The object's width-to-height
 * ratio ik comes from its two draw points, and each branch ends by deriving one side from the
 * other so that ratio holds. The drag point is clamped against acb using acc or acd. A scale
 * factor dd is built from the offset between the drag point and tp.mo, and the object's edges are
 * rescaled about the fixed corner of acb. Text and stamp objects also get border, shadow and
 * font-size minimums before the ratio step, and ux values other than 41–44 return the draw points
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;


namespace Gartavan.ImageKit.Win
{
    /// <summary>
    /// 批注处理类。
    /// </summary>
    public partial class CEdit : IDisposable
    {
        /// <summary>
        /// 返回批注文字绘制矩形。
        /// </summary>
        /// <param name="mEditIndex">批注索引号。</param>
        /// <param name="mX">移动某一点X坐标。</param>
        /// <param name="mY">移动某一点Y坐标。</param>
        /// <param name="mLeft">返回左侧X坐标</param>
        /// <param name="mRight">返回右侧X坐标。</param>
        /// <param name="mTop">返回顶部Y坐标。</param>
        /// <param name="mBottom">返回底部Y坐标。</param>
        private void GetTextDrawRectangle(int mEditIndex, int mX, int mY, ref int mLeft, ref int mRight, ref int mTop, ref int mBottom)
        {
            // The object is read from tx by index; mEditIndex must be a valid index there, since
            // nothing here checks it.
            EDIT_OBJECT eo = tx[mEditIndex];
            // ik is width over height of the box spanned by DrawPoints[0] and DrawPoints[1].
            // Multiplying by 1d makes the division floating-point, so the ratio is not truncated.
            // Example: points (10,20) and (210,120) give 200/100 = 2.0. Every branch later divides
            // a final width by ik to get a height, or multiplies a final height by it to get a
            // width.
            double ik = (eo.DrawPoints[1].X - eo.DrawPoints[0].X) * 1d / (eo.DrawPoints[1].Y - eo.DrawPoints[0].Y);
            // pt refers to the same array as eo.DrawPoints. pt[0] is the left/top reference and
            // pt[1] the right/bottom reference in the scaling formulas below.
            Point[] pt = eo.DrawPoints;
            int xx;
            int yy;
            double fw, gh;

            Font stringFont = null;
            // These defaults stay when aeq is false or the object is neither text nor stamp. The
            // word-wrap clamps check only Kind and WordWrap, not aeq, so with aeq false they use
            // 10 for both font height and font width.
            int fontHeight = 10;
            double fontWidth = 10.0;
            if (aeq)
            {
                if (eo.Kind == KindOfEdit.Text || eo.Kind == KindOfEdit.Stamp)
                {
                    // The font is built from the object's own font settings at factor 1.0. Its
                    // Height becomes the one-line minimum used by the word-wrap clamps.
                    stringFont = GetFont(eo.FontName, eo.FontSize, eo.FontBold, eo.FontItalic, eo.FontStrikeout, eo.FontUnderline, 1.0);
                    fontHeight = stringFont.Height;
                    // The Graphics object is used only to measure the first character and is
                    // disposed when the using block ends.
                    using (Graphics gs = this.tp.CreateGraphics())
                    {
                        // Only the first character is measured, so the minimum width is one
                        // character. Remove(1) is only used when Text is longer than one
                        // character.
                        if (eo.Text.Length <= 1)
                        {
                            fontWidth = gs.MeasureString(eo.Text, stringFont).Width;
                        }
                        else
                        {

                            fontWidth = gs.MeasureString(eo.Text.Remove(1), stringFont).Width;
                        }

                    }

                }
            }
            // offsetborder is half the pen width. It is added or subtracted once per moving edge,
            // and counted twice (both sides) in the minimum-size checks.
            float offsetborder = 0f;

            // Text and stamp get the half pen width only when Border is set. Every other kind
            // except Image gets it only when PenWidth exceeds 1, and Image never gets it. Example:
            // a kind other than Image, Text or Stamp with PenWidth 4 gives offsetborder 2.
            if (((eo.Kind == KindOfEdit.Text || eo.Kind == KindOfEdit.Stamp) && eo.Border == true) || ((((eo.Kind != KindOfEdit.Image && eo.Kind != KindOfEdit.Text) && eo.Kind != KindOfEdit.Stamp) && (eo.PenWidth > 1D))))
            {
                offsetborder = (float)(eo.PenWidth / 2D);

            }
            // ff is the extra horizontal margin and ff2 the vertical one. Both stay 0 unless aeq
            // is set and the object is word-wrapped text or stamp.
            float ff = 0f;
            float ff2 = 0f;
            if (aeq)
            {
                if (eo.Kind == KindOfEdit.Text || eo.Kind == KindOfEdit.Stamp)
                {
                    if (eo.WordWrap)
                    {
                        // Border width counts on both axes. A shadow adds to an axis only when its
                        // offset on that axis is positive, and its blur is added along with that
                        // offset. Example: border 2, shadow X 3, Y 0, blur 1 gives ff = 6 and ff2
                        // = 2.
                        if (eo.TextBorderWidth > 0)
                        {
                            ff = eo.TextBorderWidth;
                            ff2 = eo.TextBorderWidth;
                        }
                        if (eo.TextShadowOffsetX > 0)
                        {
                            ff += eo.TextShadowOffsetX + eo.TextShadowBlur;

                        }
                        if (eo.TextShadowOffsetY > 0)
                        {
                            ff2 += eo.TextShadowOffsetY + eo.TextShadowBlur;

                        }
                    }

                }
            }

            // Both cp and the mouse position pass through ts.bu and ts.bv before they are
            // subtracted, so dx and dy are measured in the same coordinates.
            Point cp = tp.mo;
            bool sign = false;
            // sign is true when the angle, taken modulo 360 and made positive, lies strictly
            // between 45 and 135 or between 225 and 315. When it is true, every minimum-size clamp
            // below is skipped and only the scaled edges and the ratio step apply. Example: Angle
            // 100 or -100 gives true, and exactly 45 or 135 gives false.
            if ((Math.Abs(eo.Angle % 360) > 45 && Math.Abs(eo.Angle % 360) < 135) || (Math.Abs(eo.Angle % 360) > 225 && Math.Abs(eo.Angle % 360) < 315))
            {
                sign = true;
            }
            // ux decides which corner of acb stays fixed: 41 fixes Right and Bottom, 42 fixes
            // Right and Top, 43 fixes Left and Bottom, and 44 fixes Left and Top.
            switch (this.ux)
            {
                // When aci >= 1 the branch is width-driven: dd is the new width and the height
                // follows from dd / aci. Otherwise dd is a height and the width follows from dd *
                // aci.
                case 41:
                    // The ±10 on each axis points away from the fixed corner. The matching −10 or
                    // +10 in dx and dy cancels it, so for an unclamped point the offset is just cp
                    // minus the mouse position; the 10 matters only once a clamp has moved xx or
                    // yy.
                    xx = ts.bu(mX) + 10;
                    yy = ts.bv(mY) + 10;
                    if (aci >= 1)
                    {

                        // Keeps the drag point at least min(acb.Width, acc) left of acb.Right.
                        // When the clamp fires, yy moves to the paired point at that width divided
                        // by aci above Bottom. Example: Right 300, Width 200, acc 50: xx 280 is
                        // clamped to 250.
                        if (acb.Width < acc && xx >= acb.Right - acb.Width)
                        {
                            xx = acb.Right - acb.Width;
                            yy = Convert.ToInt32(acb.Bottom - acb.Width * 1d / aci);
                        }
                        else if (acb.Width >= acc && xx >= acb.Right - acc)
                        {
                            xx = acb.Right - acc;
                            yy = Convert.ToInt32(acb.Bottom - acc * 1d / aci);
                        }


                        // The same limit on the vertical axis, using the width bound divided by
                        // aci. When it is hit, both coordinates are reset to the clamp corner.
                        if (acb.Width < acc && yy >= acb.Bottom - acb.Width * 1d / aci)
                        {
                            yy = acb.Bottom - acb.Height;
                            xx = acb.Right - acb.Width;
                        }
                        else if (acb.Width >= acc && yy >= acb.Bottom - acc * 1d / aci)
                        {
                            yy = acb.Bottom - acd;
                            xx = acb.Right - acc;
                        }
                        // dx and dy are the offsets from the drag point to cp, each weighted by
                        // its axis's share of acb.Width + acb.Height so the two add up to one size
                        // change. Example: acb 200×100 with both offsets 10 gives dx = 2000/300 ≈
                        // 6.67 and dy = 1000/300 ≈ 3.33.
                        double dx = (ts.bu(cp.X) - (xx - 10)) * (acb.Width * 1d / (acb.Width + acb.Height));
                        double dy = (ts.bv(cp.Y) - (yy - 10)) * (acb.Height * 1d / (acb.Width + acb.Height));
                        // dd is the new width of acb; continuing the example, 200 + 6.67 + 3.33 =
                        // 210. df turns that into the matching height by dividing by aci.
                        double dd = acb.Width + dx + dy;
                        float df = (float)(dd / aci);

                        // Each moving edge is rescaled about the fixed edge: its distance from
                        // acb.Right, or from acb.Bottom, is multiplied by dd / acb.Width, or by df
                        // / acb.Height.
                        mRight = Convert.ToInt32(acb.Right - (acb.Right - pt[1].X - (offsetborder + ff)) / (acb.Width * 1d) * dd);
                        mBottom = Convert.ToInt32(acb.Bottom - (acb.Bottom - pt[1].Y - (offsetborder + ff)) / (acb.Height * 1d) * df);
                        // The margin is removed from the distance before scaling and subtracted
                        // again afterwards, so it is never scaled itself. With dd equal to
                        // acb.Width, mRight comes back exactly to pt[1].X.
                        mRight = Convert.ToInt32(mRight - (offsetborder + ff));
                        mBottom = Convert.ToInt32(mBottom - (offsetborder + ff2));
                        // Example: Right 300, pt[0].X 150, dd 210 gives 300 − 150 × 1.05 = 142.5.
                        // Convert.ToInt32 rounds that half to even, giving 142.
                        mLeft = Convert.ToInt32(acb.Right - (acb.Right - pt[0].X) / (acb.Width * 1d) * dd);
                        // The minimum-width clamps below run only when sign is false. Each one
                        // moves only mLeft, so the fixed right edge stays where it is.
                        if (!sign)
                        {
                            if (eo.Kind == KindOfEdit.Text || eo.Kind == KindOfEdit.Stamp)
                            {
                                if (eo.WordWrap)
                                {
                                    // For word-wrapped text the width must cover one line height,
                                    // turned into a width through ik, plus both borders and the
                                    // margin. Example: fontHeight 16, offsetborder 1, ff2 0, ik 2
                                    // gives a width of at least (16 + 2) × 2 = 36.
                                    if (mLeft >= mRight - (fontHeight + offsetborder * 2d + ff2) * ik)
                                    {
                                        mLeft = Convert.ToInt32(mRight - (fontHeight + offsetborder * 2d + ff2) * ik);
                                    }
                                    // This check runs after the line-height one, so it can only
                                    // widen the result further, up to one measured character plus
                                    // borders and margin.
                                    if (mRight - mLeft <= fontWidth + offsetborder * 2d + ff)
                                        mLeft = Convert.ToInt32(mRight - (fontWidth + offsetborder * 2d + ff));
                                }
                            }

                            // Exactly one of three ace rules applies. If ace is no larger than the
                            // doubled border plus margin, that sum is the minimum width. If the
                            // object's original width is below ace, the original width is the
                            // minimum. Otherwise ace less that sum is the minimum. Example: ace
                            // 20, sum 4, original width 50 holds the width at 16 or more.
                            if (ace <= offsetborder * 2d + ff && mRight - mLeft <= offsetborder * 2d + ff)
                                mLeft = Convert.ToInt32(mRight - (offsetborder * 2d + ff));
                            else if (pt[1].X - pt[0].X < ace && mRight - mLeft <= pt[1].X - pt[0].X)
                                mLeft = Convert.ToInt32(mRight - (pt[1].X - pt[0].X));
                            else if (pt[1].X - pt[0].X >= ace && mRight - mLeft <= ace - (offsetborder * 2d + ff))
                                mLeft = Convert.ToInt32(mRight - ace + (offsetborder * 2d + ff));
                        }

                        // The height is derived from the final width through ik, so the original
                        // ratio holds whichever clamp fired. mTop moves and mBottom stays.
                        gh = (mRight - mLeft) / ik;
                        mTop = Convert.ToInt32(mBottom - gh);

                    }
                    else
                    {

                        // In the height-driven branch the drag point is limited to min(acb.Height,
                        // acd) above Bottom. xx moves to the paired point, that height times aci
                        // left of Right.
                        if (acb.Height < acd && xx >= Convert.ToInt32(acb.Right - acb.Height * aci))
                        {
                            xx = Convert.ToInt32(acb.Right - acb.Height * aci);
                            yy = acb.Bottom - acb.Height;
                        }
                        else if (acb.Height >= acd && xx >= Convert.ToInt32(acb.Right - acd * aci))
                        {
                            xx = Convert.ToInt32(acb.Right - acd * aci);
                            yy = acb.Bottom - acd;
                        }

                        if (acb.Height < acd && yy >= acb.Bottom - acb.Height)
                        {
                            yy = acb.Bottom - acb.Height;
                            xx = Convert.ToInt32(acb.Right - acb.Height * aci);
                        }
                        else if (acb.Height >= acd && yy >= acb.Bottom - acd)
                        {
                            yy = acb.Bottom - acd;
                            xx = Convert.ToInt32(acb.Right - acd * aci);
                        }
                        double dx = (ts.bu(cp.X) - (xx - 10)) * (acb.Width * 1d / (acb.Width + acb.Height));
                        double dy = (ts.bv(cp.Y) - (yy - 10)) * (acb.Height * 1d / (acb.Width + acb.Height));
                        // Here dd is the new height of acb and df = dd × aci the matching width,
                        // the reverse of the width-driven branch.
                        double dd = acb.Height + dx + dy;
                        float df = (float)(dd * aci);
                        // mBottom and mRight are rescaled from the fixed Bottom and Right edges as
                        // in the width-driven branch, this time with dd over acb.Height and df
                        // over acb.Width.
                        mBottom = Convert.ToInt32(acb.Bottom - (acb.Bottom - pt[1].Y - (offsetborder + ff2)) / (acb.Height * 1d) * dd);
                        mRight = Convert.ToInt32(acb.Right - (acb.Right - pt[1].X - (offsetborder + ff2)) / (acb.Width * 1d) * df);
                        mRight = Convert.ToInt32(mRight - (offsetborder + ff));
                        mBottom = Convert.ToInt32(mBottom - (offsetborder + ff2));
                        // mTop is scaled without a margin. The clamps that follow move only mTop,
                        // and mLeft is derived last.
                        mTop = Convert.ToInt32(acb.Bottom - (acb.Bottom - pt[0].Y) / (acb.Height * 1d) * dd);

                        if (!sign)
                        {
                            if (eo.Kind == KindOfEdit.Text || eo.Kind == KindOfEdit.Stamp)
                            {
                                if (eo.WordWrap)
                                {
                                    // The height minimums mirror the width ones: one character
                                    // width turned into a height through ik, then one line height,
                                    // then the acf rules.
                                    if (mTop >= mBottom - (fontWidth + offsetborder * 2d + ff) / ik)
                                    {
                                        mTop = Convert.ToInt32(mBottom - (fontWidth + offsetborder * 2d + ff) / ik);
                                    }
                                    if (mBottom - mTop <= fontHeight + offsetborder * 2d + ff2)
                                    {
                                        mTop = Convert.ToInt32(mBottom - (fontHeight + offsetborder * 2d + ff2));
                                    }
                                }
                            }


                            // acf plays the role of ace on the vertical axis, with ff2 as the
                            // margin.
                            if (acf <= offsetborder * 2d + ff2 && mBottom - mTop <= offsetborder * 2d + ff2)
                                mTop = Convert.ToInt32(mBottom - (offsetborder * 2d + ff2));
                            else if (pt[1].Y - pt[0].Y < acf && mBottom - mTop < pt[1].Y - pt[0].Y)
                                mTop = Convert.ToInt32(mBottom - (pt[1].Y - pt[0].Y));
                            else if (pt[1].Y - pt[0].Y >= acf && mBottom - mTop <= acf - (offsetborder * 2d + ff2))
                                mTop = Convert.ToInt32(mBottom - acf + (offsetborder * 2d + ff2));
                        }
                        // The width follows from the final height times ik, and mLeft is placed
                        // that far left of mRight.
                        fw = (mBottom - mTop) * ik;
                        mLeft = Convert.ToInt32(mRight - fw);
                    }
                    break;

                // Case 42 fixes acb.Right and acb.Top. yy gets −10 and must stay at least the
                // bound below Top, the top edge is scaled down from acb.Top, and the bottom is
                // derived.
                case 42:
                    xx = ts.bu(mX) + 10;
                    yy = ts.bv(mY) - 10;
                    if (aci >= 1)
                    {

                        if (acb.Width < acc && xx >= acb.Right - acb.Width)
                        {
                            xx = acb.Right - acb.Width;
                            yy = Convert.ToInt32(acb.Top + acb.Width * 1d / aci);
                        }
                        else if (acb.Width >= acc && xx >= acb.Right - acc)
                        {
                            xx = acb.Right - acc;
                            yy = Convert.ToInt32(acb.Top + acc * 1d / aci);
                        }

                        if (acb.Width < acc && yy <= Convert.ToInt32(acb.Top + acb.Width / aci))
                        {

                            yy = Convert.ToInt32(acb.Top + acb.Width * 1d / aci);
                            xx = acb.Right - acb.Width;
                        }
                        else if (acb.Width >= acc && yy <= Convert.ToInt32(acb.Top + acc / aci))
                        {
                            yy = Convert.ToInt32(acb.Top + acc * 1d / aci);
                            xx = acb.Right - acc;
                        }
                        double dx = (ts.bu(cp.X) - (xx - 10)) * (acb.Width * 1d / (acb.Width + acb.Height));
                        // dy is reversed compared with case 41, so a drag point whose yy lies
                        // beyond cp now increases dd.
                        double dy = (yy + 10 - ts.bv(cp.Y)) * (acb.Height * 1d / (acb.Width + acb.Height));
                        double dd = acb.Width + dx + dy;
                        float df = (float)(dd / aci);

                        mRight = Convert.ToInt32(acb.Right - (acb.Right - pt[1].X - (offsetborder + ff)) / (acb.Width * 1d) * dd);
                        // mTop is scaled away from acb.Top with df and then shifted down by the
                        // margin, mirroring how mRight is handled.
                        mTop = Convert.ToInt32(acb.Top + (pt[0].Y - acb.Top - (offsetborder + ff)) / (acb.Height * 1d) * df);
                        mRight = Convert.ToInt32(mRight - (offsetborder + ff));
                        mTop = Convert.ToInt32(mTop + (offsetborder + ff));
                        mLeft = Convert.ToInt32(acb.Right - (acb.Right - pt[0].X) / (acb.Width * 1d) * dd);
                        if (!sign)
                        {
                            if (eo.Kind == KindOfEdit.Text || eo.Kind == KindOfEdit.Stamp)
                            {
                                if (eo.WordWrap)
                                {
                                    if (mLeft >= mRight - (fontHeight + offsetborder * 2d + ff2) * ik)
                                        mLeft = Convert.ToInt32(mRight - (fontHeight + offsetborder * 2d + ff2) * ik);
                                    if (mRight - mLeft <= fontWidth + offsetborder * 2d + ff)
                                        mLeft = Convert.ToInt32(mRight - (fontWidth + offsetborder * 2d + ff));
                                }
                            }
                            if (ace <= offsetborder * 2d + ff && mRight - mLeft <= offsetborder * 2d + ff)
                                mLeft = Convert.ToInt32(mRight - (offsetborder * 2d + ff));
                            else if (pt[1].X - pt[0].X < ace && mRight - mLeft <= pt[1].X - pt[0].X)
                                mLeft = Convert.ToInt32(mRight - (pt[1].X - pt[0].X));
                            else if (pt[1].X - pt[0].X >= ace && mRight - mLeft <= ace - (offsetborder * 2d + ff))
                                mLeft = Convert.ToInt32(mRight - ace + (offsetborder * 2d + ff));
                        }



                        // mBottom is the moving vertical edge in this case, so it is derived from
                        // the final width to keep the ik ratio.
                        gh = (mRight - mLeft) / ik;
                        mBottom = Convert.ToInt32(mTop + gh);

                    }
                    else
                    {

                        if (acb.Height < acd && xx >= Convert.ToInt32(acb.Right - acb.Height * aci))
                        {
                            xx = Convert.ToInt32(acb.Right - acb.Height * aci);
                            yy = acb.Top + acb.Height;
                        }
                        else if (acb.Height >= acd && xx >= Convert.ToInt32(acb.Right - acd * aci))
                        {
                            xx = Convert.ToInt32(acb.Right - acd * aci);
                            yy = acb.Top + acd;
                        }

                        if (acb.Height < acd && yy <= acb.Top + acb.Height)
                        {
                            yy = acb.Top + acb.Height;
                            xx = Convert.ToInt32(acb.Right - acb.Height * aci);
                        }
                        else if (acb.Height >= acd && yy <= acb.Top + acd)
                        {
                            yy = acb.Top + acd;
                            xx = Convert.ToInt32(acb.Right - acd * aci);
                        }
                        double dx = (ts.bu(cp.X) - (xx - 10)) * (acb.Width * 1d / (acb.Width + acb.Height));
                        double dy = (yy + 10 - ts.bv(cp.Y)) * (acb.Height * 1d / (acb.Width + acb.Height));
                        double dd = acb.Height + dx + dy;
                        float df = (float)(dd * aci);
                        // In the height-driven branch mTop is scaled from the fixed Top with dd
                        // and mRight from the fixed Right with df. Both use ff2 as their margin.
                        mTop = Convert.ToInt32(acb.Top + (pt[0].Y - acb.Top - (offsetborder + ff2)) / (acb.Height * 1d) * dd);
                        mRight = Convert.ToInt32(acb.Right - (acb.Right - pt[1].X - (offsetborder + ff2)) / (acb.Width * 1d) * df);
                        mRight = Convert.ToInt32(mRight - (offsetborder + ff2));
                        mTop = Convert.ToInt32(mTop + (offsetborder + ff2));
                        // mBottom is scaled from acb.Top without a margin.
                        mBottom = Convert.ToInt32(acb.Top + (pt[1].Y - acb.Top) / (acb.Height * 1d) * dd);
                        if (!sign)
                        {
                            if (eo.Kind == KindOfEdit.Text || eo.Kind == KindOfEdit.Stamp)
                            {
                                if (eo.WordWrap)
                                {
                                    // Since Top is fixed here, every height clamp pushes mBottom
                                    // down instead of raising mTop.
                                    if (mBottom <= mTop + (fontWidth + offsetborder * 2d + ff) / ik)
                                    {
                                        mBottom = Convert.ToInt32(mTop + (fontWidth + offsetborder * 2d + ff) / ik);
                                    }
                                    if (mBottom - mTop <= fontHeight + offsetborder * 2d + ff2)
                                        mBottom = Convert.ToInt32(mTop + (fontHeight + offsetborder * 2d + ff2));
                                }
                            }

                            if (acf <= offsetborder * 2d + ff2 && mBottom - mTop <= offsetborder * 2d + ff2)
                                mBottom = Convert.ToInt32(mTop + (offsetborder * 2d + ff2));
                            else if (pt[1].Y - pt[0].Y < acf && mBottom - mTop <= pt[1].Y - pt[0].Y)
                                mBottom = Convert.ToInt32(mTop + (pt[1].Y - pt[0].Y));
                            else if (pt[1].Y - pt[0].Y >= acf && mBottom - mTop <= acf - (offsetborder * 2d + ff2))
                                mBottom = Convert.ToInt32(mTop + acf - (offsetborder * 2d + ff2));

                        }
                        fw = (mBottom - mTop) * ik;
                        mLeft = Convert.ToInt32(mRight - fw);
                    }
                    break;


                // Case 43 fixes acb.Left and acb.Bottom. xx gets −10 and must stay at least the
                // bound right of Left, and mRight and mTop are the edges that move.
                case 43:
                    xx = ts.bu(mX) - 10;
                    yy = ts.bv(mY) + 10;
                    if (aci >= 1)
                    {

                        if (acb.Width < acc && xx <= acb.Left + acb.Width)
                        {
                            xx = acb.Left + acb.Width;
                            yy = Convert.ToInt32(acb.Bottom - acb.Width * 1d / aci);
                        }
                        else if (acb.Width >= acc && xx <= acb.Left + acc)
                        {
                            xx = acb.Left + acc;
                            yy = Convert.ToInt32(acb.Bottom - acc * 1d / aci);
                        }


                        if (acb.Width < acc && yy >= Convert.ToInt32(acb.Bottom - acb.Width / aci))
                        {
                            yy = Convert.ToInt32(acb.Bottom - acb.Width * 1d / aci);
                            xx = acb.Left + acb.Width;
                        }
                        else if (acb.Width >= acc && yy >= Convert.ToInt32(acb.Bottom - acc / aci))
                        {
                            yy = Convert.ToInt32(acb.Bottom - acc * 1d / aci);
                            xx = acb.Left + acc;
                        }
                        // dx is reversed compared with case 41, so a drag point whose xx lies
                        // beyond cp now increases dd.
                        double dx = (xx + 10 - ts.bu(cp.X)) * (acb.Width * 1d / (acb.Width + acb.Height));
                        double dy = (ts.bv(cp.Y) - (yy - 10)) * (acb.Height * 1d / (acb.Width + acb.Height));
                        double dd = acb.Width + dx + dy;
                        float df = (float)(dd / aci);

                        // mLeft is scaled from the fixed Left edge and then moved right by the
                        // margin. With dd equal to acb.Width it returns exactly to pt[0].X.
                        mLeft = Convert.ToInt32(acb.Left + (pt[0].X - acb.Left - (offsetborder + ff)) / (acb.Width * 1d) * dd);
                        mBottom = Convert.ToInt32(acb.Bottom - (acb.Bottom - pt[1].Y - (offsetborder + ff)) / (acb.Height * 1d) * df);
                        mLeft = Convert.ToInt32(mLeft + (offsetborder + ff));
                        mBottom = Convert.ToInt32(mBottom - (offsetborder + ff));
                        // mRight is scaled without a margin, and the clamps that follow only ever
                        // widen it to the right.
                        mRight = Convert.ToInt32(acb.Left + (pt[1].X - acb.Left) / (acb.Width * 1d) * dd);
                        if (!sign)
                        {
                            if (eo.Kind == KindOfEdit.Text || eo.Kind == KindOfEdit.Stamp)
                            {
                                if (eo.WordWrap)
                                {
                                    // With the left edge fixed, the word-wrap and ace minimums are
                                    // applied by moving mRight rightward.
                                    if (mRight <= mLeft + (fontHeight + offsetborder * 2d + ff2) * ik)
                                        mRight = Convert.ToInt32(mLeft + (fontHeight + offsetborder * 2d + ff2) * ik);
                                    if (mRight - mLeft <= fontWidth + offsetborder * 2d + ff)
                                        mRight = Convert.ToInt32(mLeft + (fontWidth + offsetborder * 2d + ff));
                                }
                            }
                            if (ace <= offsetborder * 2d + ff && mRight - mLeft <= offsetborder * 2d + ff)
                                mRight = Convert.ToInt32(mLeft + (offsetborder * 2d + ff));
                            else if (pt[1].X - pt[0].X < ace && mRight - mLeft <= pt[1].X - pt[0].X)
                                mRight = Convert.ToInt32(mLeft + (pt[1].X - pt[0].X));
                            else if (pt[1].X - pt[0].X >= ace && mRight - mLeft <= ace - (offsetborder * 2d + ff))
                                mRight = Convert.ToInt32(mLeft + ace - (offsetborder * 2d + ff));
                        }
                        // The height is derived from the final width, and mTop is placed that far
                        // above the fixed mBottom.
                        gh = (mRight - mLeft) / ik;
                        mTop = Convert.ToInt32(mBottom - gh);



                    }
                    else
                    {

                        if (acb.Height < acd && xx <= Convert.ToInt32(acb.Left + acb.Height * aci))
                        {
                            xx = Convert.ToInt32(acb.Left + acb.Height * aci);
                            yy = acb.Bottom - acb.Height;
                        }
                        else if (acb.Height >= acd && xx <= Convert.ToInt32(acb.Left + acd * aci))
                        {
                            xx = Convert.ToInt32(acb.Left + acd * aci);
                            yy = acb.Bottom - acd;
                        }

                        if (acb.Height < acd && yy >= acb.Bottom - acb.Height)
                        {
                            yy = acb.Bottom - acb.Height;
                            xx = Convert.ToInt32(acb.Left + acb.Height * aci);
                        }
                        else if (acb.Height >= acd && yy >= acb.Bottom - acd)
                        {
                            yy = acb.Bottom - acd;
                            xx = Convert.ToInt32(acb.Left + acd * aci);
                        }
                        // The same weighting as in the other cases, written as two statements.
                        double dx = (xx + 10 - ts.bu(cp.X));
                        dx *= (acb.Width * 1d / (acb.Width + acb.Height));
                        double dy = (ts.bv(cp.Y) - (yy - 10)) * (acb.Height * 1d / (acb.Width + acb.Height));
                        double dd = acb.Height + dx + dy;
                        float df = (float)(dd * aci);
                        mBottom = Convert.ToInt32(acb.Bottom - (acb.Bottom - pt[1].Y - (offsetborder + ff2)) / (acb.Height * 1d) * dd);
                        // mLeft is scaled from Left using df, with ff2 as its margin.
                        mLeft = Convert.ToInt32(acb.Left + (pt[0].X - acb.Left - (offsetborder + ff2)) / (acb.Width * 1d) * df);
                        mLeft = Convert.ToInt32(mLeft + (offsetborder + ff2));
                        mBottom = Convert.ToInt32(mBottom - (offsetborder + ff2));
                        mTop = Convert.ToInt32(acb.Bottom - (acb.Bottom - pt[0].Y) / (acb.Height * 1d) * dd);
                        if (!sign)
                        {
                            if (eo.Kind == KindOfEdit.Text || eo.Kind == KindOfEdit.Stamp)
                            {
                                if (eo.WordWrap)
                                {
                                    if (mTop >= mBottom - (fontWidth + offsetborder * 2d + ff) / ik)
                                        mTop = Convert.ToInt32(mBottom - (fontWidth + offsetborder * 2d + ff) / ik);
                                    if (mBottom - mTop <= fontHeight + offsetborder * 2d + ff2)
                                        mTop = Convert.ToInt32(mBottom - (fontHeight + offsetborder * 2d + ff2));
                                }
                            }
                            if (acf <= offsetborder * 2d + ff2 && mBottom - mTop <= offsetborder * 2d + ff2)
                                mTop = Convert.ToInt32(mBottom - (offsetborder * 2d + ff2));
                            else if (pt[1].Y - pt[0].Y < acf && mBottom - mTop <= pt[1].Y - pt[0].Y)
                                mTop = Convert.ToInt32(mBottom - (pt[1].Y - pt[0].Y));
                            else if (pt[1].Y - pt[0].Y >= acf && mBottom - mTop <= acf - (offsetborder * 2d + ff2))
                                mTop = Convert.ToInt32(mBottom - acf + (offsetborder * 2d + ff2));
                        }
                        // The width follows from the final height, and mRight is placed that far
                        // right of mLeft.
                        fw = (mBottom - mTop) * ik;
                        mRight = Convert.ToInt32(mLeft + fw);

                    }
                    break;

                // Case 44 fixes acb.Left and acb.Top. Both offsets use the +10 form, and the edges
                // that move are mRight and mBottom, which the clamps only push outward.
                case 44:
                    xx = ts.bu(mX) - 10;
                    yy = ts.bv(mY) - 10;
                    if (aci >= 1)
                    {

                        if (acb.Width < acc && xx <= acb.Left + acb.Width)
                        {
                            xx = acb.Left + acb.Width;
                            yy = Convert.ToInt32(acb.Top + acb.Width * 1d / aci);
                        }
                        else if (acb.Width >= acc && xx <= acb.Left + acc)
                        {
                            xx = acb.Left + acc;
                            yy = Convert.ToInt32(acb.Top + acc * 1d / aci);
                        }


                        if (acb.Width < acc && yy <= Convert.ToInt32(acb.Top + acb.Width / aci))
                        {
                            yy = Convert.ToInt32(acb.Top + acb.Width * 1d / aci);
                            xx = acb.Left + acb.Width;
                        }
                        else if (acb.Width >= acc && yy <= Convert.ToInt32(acb.Top + acc / aci))
                        {
                            yy = Convert.ToInt32(acb.Top + acc * 1d / aci);
                            xx = acb.Left + acc;
                        }
                        // Both offsets run from cp to the drag point, so larger xx and yy both
                        // enlarge dd.
                        double dx = (xx + 10 - ts.bu(cp.X)) * (acb.Width * 1d / (acb.Width + acb.Height));
                        double dy = (yy + 10 - ts.bv(cp.Y)) * (acb.Height * 1d / (acb.Width + acb.Height));
                        double dd = acb.Width + dx + dy;
                        float df = (float)(dd / aci);
                        // mLeft and mTop are scaled from the fixed corner and then moved inward by
                        // the margin.
                        mLeft = Convert.ToInt32(acb.Left + (pt[0].X - acb.Left - (offsetborder + ff)) / (acb.Width * 1d) * dd);
                        mTop = Convert.ToInt32(acb.Top + (pt[0].Y - acb.Top - (offsetborder + ff)) / (acb.Height * 1d) * df);
                        mLeft = Convert.ToInt32(mLeft + (offsetborder + ff));
                        mTop = Convert.ToInt32(mTop + (offsetborder + ff));
                        mRight = Convert.ToInt32(acb.Left + (pt[1].X - acb.Left) / (acb.Width * 1d) * dd);
                        if (!sign)
                        {
                            if (eo.Kind == KindOfEdit.Text || eo.Kind == KindOfEdit.Stamp)
                            {
                                if (eo.WordWrap)
                                {
                                    if (mRight <= mLeft + (fontHeight + offsetborder * 2d + ff2) * ik)
                                        mRight = Convert.ToInt32(mLeft + (fontHeight + offsetborder * 2d + ff2) * ik);
                                    if (mRight - mLeft <= fontWidth + offsetborder * 2d + ff)
                                        mRight = Convert.ToInt32(mLeft + (fontWidth + offsetborder * 2d + ff));
                                }
                            }
                            if (ace <= offsetborder * 2d + ff && mRight - mLeft <= offsetborder * 2d + ff)
                                mRight = Convert.ToInt32(mLeft + (offsetborder * 2d + ff));
                            else if (pt[1].X - pt[0].X < ace && mRight - mLeft <= pt[1].X - pt[0].X)
                                mRight = Convert.ToInt32(mLeft + (pt[1].X - pt[0].X));
                            else if (pt[1].X - pt[0].X >= ace && mRight - mLeft <= ace - (offsetborder * 2d + ff))
                                mRight = Convert.ToInt32(mLeft + ace - (offsetborder * 2d + ff));
                        }
                        // mBottom is derived from the final width so the ik ratio holds.
                        gh = (mRight - mLeft) / ik;
                        mBottom = Convert.ToInt32(mTop + gh);

                    }
                    else
                    {

                        if (acb.Height < acd && xx <= Convert.ToInt32(acb.Left + acb.Height * aci))
                        {
                            xx = Convert.ToInt32(acb.Left + acb.Height * aci);
                            yy = acb.Top + acb.Height;
                        }
                        else if (acb.Height >= acd && xx <= Convert.ToInt32(acb.Left + acd * aci))
                        {
                            xx = Convert.ToInt32(acb.Left + acd * aci);
                            yy = acb.Top + acd;
                        }

                        if (acb.Height < acd && yy <= acb.Top + acb.Height)
                        {
                            yy = acb.Top + acb.Height;
                            xx = Convert.ToInt32(acb.Left + acb.Height * aci);
                        }
                        else if (acb.Height >= acd && yy <= acb.Top + acd)
                        {
                            yy = acb.Top + acd;
                            xx = Convert.ToInt32(acb.Left + acd * aci);
                        }
                        // The height-driven mirror of this case: dd is the new height and df the
                        // matching width.
                        double dx = (xx + 10 - ts.bu(cp.X)) * (acb.Width * 1d / (acb.Width + acb.Height));
                        double dy = (yy + 10 - ts.bv(cp.Y)) * (acb.Height * 1d / (acb.Width + acb.Height));
                        double dd = acb.Height + dx + dy;
                        float df = (float)(dd * aci);
                        mTop = Convert.ToInt32(acb.Top + (pt[0].Y - acb.Top - (offsetborder + ff2)) / (acb.Height * 1d) * dd);
                        mLeft = Convert.ToInt32(acb.Left + (pt[0].X - acb.Left - (offsetborder + ff2)) / (acb.Width * 1d) * df);
                        mLeft = Convert.ToInt32(mLeft + (offsetborder + ff2));
                        mTop = Convert.ToInt32(mTop + (offsetborder + ff2));
                        mBottom = Convert.ToInt32(acb.Top + (pt[1].Y - acb.Top) / (acb.Height * 1d) * dd);
                        if (!sign)
                        {
                            if (eo.Kind == KindOfEdit.Text || eo.Kind == KindOfEdit.Stamp)
                            {
                                if (eo.WordWrap)
                                {
                                    // The height minimums grow mBottom downward from the fixed
                                    // mTop.
                                    if (mBottom <= mTop + (fontWidth + offsetborder * 2d + ff) / ik)
                                        mBottom = Convert.ToInt32(mTop + (fontWidth + offsetborder * 2d + ff) / ik);
                                    if (mBottom - mTop <= fontHeight + offsetborder * 2d + ff2)
                                        mBottom = Convert.ToInt32(mTop + (fontHeight + offsetborder * 2d + ff2));
                                }
                            }
                            if (acf <= offsetborder * 2d + ff2 && mBottom - mTop <= offsetborder * 2d + ff2)
                                mBottom = Convert.ToInt32(mTop + (offsetborder * 2d + ff2));
                            else if (pt[1].Y - pt[0].Y < acf && mBottom - mTop <= pt[1].Y - pt[0].Y)
                                mBottom = Convert.ToInt32(mTop + (pt[1].Y - pt[0].Y));
                            else if (pt[1].Y - pt[0].Y >= acf && mBottom - mTop <= acf - (offsetborder * 2d + ff2))
                                mBottom = Convert.ToInt32(mTop + acf - (offsetborder * 2d + ff2));
                        }
                        // mRight follows from the final height times ik.
                        fw = (mBottom - mTop) * ik;
                        mRight = Convert.ToInt32(mLeft + fw);
                    }
                    break;

                // Any other ux value returns the object's two draw points as they are, with no
                // scaling, margins or clamps.
                default:
                    mLeft = eo.DrawPoints[0].X;
                    mRight = eo.DrawPoints[1].X;
                    mTop = eo.DrawPoints[0].Y;
                    mBottom = eo.DrawPoints[1].Y;
                    break;
            }

        }
    }

}
