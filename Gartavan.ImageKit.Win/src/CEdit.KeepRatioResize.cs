/*
 * Resizes a text edit object while keeping the width-to-height ratio of backScreenRect, and scales
 * its font by the same factor as the height. MdModifyEditObj reads the pointer position and picks
 * the handle from ux. It moves one side or corner, derives the other dimension from the ratio,
 * and, when Border or aeq is set, refits the box to the measured text plus border and shadow
 * extras. TextChangeRoutePointer builds the box from a length along an angle, centred on
 * workPointF1. Both methods save ub, uc, ud and ue first and restore them when yo or yr is set and
 * the rotated bounds leave 0..tp.X_LEN or 0..tp.Y_LEN. Both end by copying uf into
 * selectedObject.FontSize.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Gartavan.ImageKit.Win
{
    public partial class CEdit:IDisposable
    {
        /// <summary>
        /// Computes the new box for a drag of handle ux to (_nMovePointX, _nMovePointY). The box is
        /// built in locals first, and ub, ud, uc and ue are overwritten only if the rotated result
        /// passes the picture check at the end.
        /// </summary>
        void MdModifyEditObj(int _nMovePointX, int _nMovePointY)
        {
            // These four locals become the new left (dMdLeft), top (dLinePointY), right (dMdRight)
            // and bottom (dBottom); every listed case of the switch sets all four.
            double dModify_mdWidth = 0.0f;
            double dLinePointY = 0.0f;
            double dModify_mdHeight = 0.0f;
            double dBottom = 0.0f;
            double dMdRight = 0.0f;
            double dMdLeft = 0.0f;

            // Start point of the drag; the relative branches measure the pointer delta from it
            // rather than using the pointer position directly.
            Point mpPointOut = tp.mouseDownPoint;
            // Width over height of backScreenRect, which every branch uses to turn one new side
            // into the other. The multiplication by 1.0 makes the division floating-point, so a
            // zero height yields Infinity or NaN instead of throwing. For example, 300 by 100
            // gives 3.0; values of 1.0 or more mean the box is at least as wide as it is tall.
            double mdLineRate = Math.Abs(backScreenRect.Right - backScreenRect.Left) / (Math.Abs(backScreenRect.Bottom - backScreenRect.Top) * 1.0);
            // The current edges are saved here so the picture check near the end can put them
            // back.
            int nSaveStartX = ub;
            int nSaveEndX = uc;
            int nSaveStartY = ud;
            int nSaveEndY = ue;

            // Font size at the start of the drag; the new size is this value times the ratio of
            // new height to backScreenRect height.
            vh = selectedObject.FontSize;
            float dDiffX = 0.0F;
            float dDiffY = 0.0F;

            double dModify_mdDistance = 0.0;
            bool bOnly2Out = false;

            // Gap between the handle-side edge and the bounds held in m_CursorBounds, taken from whichever of
            // ub/uc is the larger, so the mouse position can be turned back into an edge
            // coordinate in the absolute-position branches.
            double dEditStartCorner = (ub - m_CursorBounds.Left);
                if (ub > uc)
                    dEditStartCorner = (m_CursorBounds.Right - ub);

                // Same gap in the vertical direction, measured from the top of m_CursorBounds, or
                // from its bottom when ud is greater than ue.
                double dEditEndCorner = (ud - m_CursorBounds.Top);
                if (ud > ue)
                    dEditEndCorner = (m_CursorBounds.Bottom - ud);
           
            //reduce the angle to one turn

            double dModify_mdAngle_New = (double)(ve % 360);

            // True only when the reduced angle lies strictly within 45 degrees of 90 or 270, of
            // either sign, since % keeps the sign of ve. For example, ve = 100 or -260 sets it,
            // while 45, 135 or 370 do not, because the bounds are exclusive and 370 reduces to 10.
            if ((dModify_mdAngle_New > 45 && dModify_mdAngle_New < 135) ||
                (dModify_mdAngle_New > 225 && dModify_mdAngle_New < 315) ||
                (dModify_mdAngle_New < (-45) && dModify_mdAngle_New > (-135)) ||
                (dModify_mdAngle_New < (-225) && dModify_mdAngle_New > (-315)))
                    bOnly2Out = true;

            // Handles 21 and 22 move one vertical side, 31 and 32 one horizontal side, and 41 to
            // 44 a corner. Side handles keep the opposite side fixed and centre the derived
            // dimension on workPointF1; corner handles keep the opposite corner fixed.
            switch (ux)
            {
                case 21:   //left
                    {
                             
                        // The right edge stays at uc. With mdLineRate of 1.0 or more and bOnly2Out
                        // set, the left edge moves by the full pointer delta from
                        // backScreenRect.Left; with mdLineRate below 1.0 it moves by half the
                        // delta; otherwise it is placed at the pointer X after ts.bu plus
                        // dEditStartCorner.
                        dMdRight = (double)uc;
                        if(mdLineRate >= 1.0f)
                        {
                            if (bOnly2Out)
                            {
                                // Positive when the pointer is left of the start point, so
                                // subtracting it pushes the left edge outward. For example, if
                                // ts.bu gives 200 for the start X and 170 for the current X,
                                // dDiffX is 30 and a Left of 100 becomes 70.
                                dDiffX = ts.bu((float)mpPointOut.X) - ts.bu((float)_nMovePointX);
                                dMdLeft = backScreenRect.Left - dDiffX;
                            }
                            else
                                dMdLeft = (double)ts.bu((float)_nMovePointX) + dEditStartCorner;
                        }
                        else if ( bOnly2Out )
                        {
                            dDiffX = ts.bu((float)mpPointOut.X) - ts.bu((float)_nMovePointX) ;
                            dMdLeft = backScreenRect.Left - dDiffX/2.0;
                        }
                        else
                            dMdLeft = (double)ts.bu((float)_nMovePointX) + dEditStartCorner;

                        // Keeps at least 2 units between left and right so the width, and the
                        // height derived from it, stay positive.
                        if (dMdLeft >= (dMdRight))
                            dMdLeft = dMdRight - 2;
                  
                        // For example, uc = 300, a new left of 100 and mdLineRate = 2 give a
                        // height of 100; with workPointF1.Y = 200 the top is 150 and the bottom
                        // 250.
                        dModify_mdHeight = (uc - dMdLeft) / mdLineRate;
                        // The height is split evenly above and below the centre workPointF1.Y, so a side
                        // handle scales the box about its vertical middle.
                        dLinePointY = workPointF1.Y - dModify_mdHeight/2;
                        dBottom = dLinePointY + dModify_mdHeight;

                        break;
                    }
                case 22:   //right
                    {
                        // Mirrors the left handle: the left edge stays at ub and the right edge
                        // follows the pointer, with the delta added because moving right grows the
                        // box.
                        dMdLeft = (double)ub;
                        if (mdLineRate >= 1.0f)
                        {
                            if (bOnly2Out)
                            {
                                dDiffX = ts.bu((float)_nMovePointX) - ts.bu((float)mpPointOut.X);
                                dMdRight = backScreenRect.Right + dDiffX;
                            }
                            else
                            {
                                dMdRight = (double)ts.bu((float)_nMovePointX) - dEditStartCorner;
                            }
                        }
                        else if(bOnly2Out)
	                    {
		                    dDiffX = ts.bu((float)_nMovePointX) - ts.bu((float)mpPointOut.X);
                            dMdRight = backScreenRect.Right + dDiffX / 2.0;
	                    }
                        else
                        {
                            dMdRight = (double)ts.bu((float)_nMovePointX) - dEditStartCorner;
                        }

                        // Keeps the right edge at least 2 units past the left.
                        if (dMdRight <= dMdLeft)
                            dMdRight = dMdLeft + 2;
                    
                        dModify_mdHeight = (dMdRight - ub) / mdLineRate;
                        dLinePointY = workPointF1.Y - dModify_mdHeight/2;
                        dBottom = dLinePointY + dModify_mdHeight;

                        break;
                    }
                case 31:   //top
                    {


                            // With mdLineRate of 1.0 or more and bOnly2Out set, the top moves by
                            // half the vertical delta. With mdLineRate below 1.0 and bOnly2Out
                            // set, it is placed at the pointer Y after ts.bv plus dEditEndCorner;
                            // otherwise it moves by the full delta from backScreenRect.Top.
                            if (mdLineRate >= 1.0f)
                            {
                                if (bOnly2Out)
                                {
                                    // Positive when the pointer is above the start point, so
                                    // subtracting it raises the top edge.
                                    dDiffY = ts.bv((float)mpPointOut.Y) - ts.bv((float)_nMovePointY);
                                    dLinePointY = backScreenRect.Top - dDiffY / 2.0;
                                }
                                else
                                {
                                    dLinePointY = (double)ts.bv((float)_nMovePointY) + dEditEndCorner;
                                }
                            }
                            else if (bOnly2Out)
                                dLinePointY = (double)ts.bv((float)_nMovePointY) + dEditEndCorner;
                            else
                            {
                                dDiffY = ts.bv((float)mpPointOut.Y) - ts.bv((float)_nMovePointY);
                                dLinePointY = backScreenRect.Top - dDiffY;
                            }

                            // The bottom stays at ue, and the top is then kept at least 2 units
                            // above it.
                            dBottom = ue;

                            if (dLinePointY >= (ue))
                                dLinePointY = ue - 2;

                            // For example, a bottom of 250, a top of 150 and mdLineRate = 3 give a
                            // width of 300, centred on workPointF1.X.
                            dModify_mdWidth = (dBottom - dLinePointY) * mdLineRate;
                            // The width is centred on workPointF1.X, so a top or bottom drag scales
                            // symmetrically left and right.
                            dMdLeft = workPointF1.X - dModify_mdWidth / 2;

                            dMdRight = dMdLeft + dModify_mdWidth;
                        
                            break;
                    }
                case 32:   //bottom
                    {
                            // The top stays at ud and the bottom follows the pointer; branches are
                            // chosen as for the top handle, with deltas added because moving down
                            // grows the box.
                            dLinePointY = (double)ud;

                            //minus the DiffY ,it will not extend when move
                          

                                if (mdLineRate >= 1.0f)
                                {
                                    if (bOnly2Out)
                                    {
                                        dDiffY = ts.bv((float)_nMovePointY) - ts.bv((float)mpPointOut.Y);
                                        dBottom = backScreenRect.Bottom + dDiffY / 2.0;
                                    }
                                    else
                                    {
                                        dBottom = (double)ts.bv((float)_nMovePointY) - dEditEndCorner;
                                    }
                                }
                                else if (bOnly2Out)
                                    dBottom = (double)ts.bv((float)_nMovePointY) - dEditEndCorner;
                                else
                                {
                                    dDiffY = ts.bv((float)_nMovePointY) - ts.bv((float)mpPointOut.Y);

                                    dBottom = backScreenRect.Bottom + dDiffY;
                                }

                                // Keeps the bottom at least 2 units below the top.
                                if (dBottom <= dLinePointY)
                                    dBottom = dLinePointY + 2;

                                dModify_mdWidth = (dBottom - dLinePointY) * mdLineRate;
                                dMdLeft = workPointF1.X - dModify_mdWidth / 2;

                                dMdRight = dMdLeft + dModify_mdWidth;
                            break;
                    }
                case 41:   //left top
                    {
                        // The opposite corner (uc, ue) stays fixed while the left and top edges
                        // move.
                        dMdRight = uc;
                        dBottom = ue;

                        //The first,we need to calculate the real move distance(pixel)
                        dDiffX = ts.bu((float)mpPointOut.X) - ts.bu((float)_nMovePointX);
                        // Both deltas are positive when the pointer moves up and left, outward
                        // from this corner.
                        dDiffY = ts.bv((float)mpPointOut.Y) - ts.bv((float)_nMovePointY);

                        //choose max move distance(pixel)
                        if(dDiffX < 0 && dDiffY < 0)
                        {
                            // When both deltas are negative the box shrinks by the larger
                            // magnitude; otherwise the larger value wins, so outward movement on
                            // either axis grows the box. For example, (-10, -4) gives -10, (6, -3)
                            // gives 6 and (2, 8) gives 8.
                            dModify_mdDistance = Math.Max(Math.Abs(dDiffX),Math.Abs(dDiffY));
                            dModify_mdDistance *= -1;
                        }
                        else
                            dModify_mdDistance = Math.Max(dDiffX,dDiffY);

                        // Only one side is driven by the distance: the horizontal side when the
                        // box is at least as wide as tall, the vertical side otherwise. The other
                        // side comes from mdLineRate. Corner handles enforce a minimum of 5 units
                        // instead of 2.
                        if (mdLineRate >= 1.0f)
                        {
                            //change left or top corner,so as to make long or high
                            dMdLeft = backScreenRect.Left - dModify_mdDistance;
                            if (dMdLeft >= (dMdRight - 5))
                                dMdLeft = dMdRight - 5;

                            // For example, a right of 400, a new left of 100 and mdLineRate = 1.5
                            // give a height of 200, so the top sits 200 above the fixed bottom.
                            dModify_mdHeight = (dMdRight - dMdLeft) / mdLineRate;
                            dLinePointY = dBottom - dModify_mdHeight;
                        }
                        else
                        {
                            dLinePointY = backScreenRect.Top - dModify_mdDistance;
                            if (dLinePointY >= (dBottom - 5))
                                dLinePointY = dBottom - 5;

                            dModify_mdWidth = (dBottom - dLinePointY) * mdLineRate;
                            dMdLeft = dMdRight - dModify_mdWidth;
                        }
             
                        break;
                    }
                case 42:   //left bottom
                    {
                        // The right edge uc and top ud stay fixed. dDiffY is taken current minus
                        // start, the reverse of the top-left case, because moving down grows the
                        // box from this corner.
                        dMdRight = uc;
                        dLinePointY = ud;

                        
                        //The first,we need to calculate the real move distance(pixel)
                        dDiffX =  ts.bu((float)mpPointOut.X) - ts.bu((float)_nMovePointX);
                        dDiffY =  ts.bv((float)_nMovePointY) - ts.bv((float)mpPointOut.Y) ;

                        //choose max move distance(pixel)
                        if(dDiffX < 0 && dDiffY < 0)
                        {
                            dModify_mdDistance = Math.Max(Math.Abs(dDiffX),Math.Abs(dDiffY));
                            dModify_mdDistance *= -1;
                        }
                        else
                            dModify_mdDistance = Math.Max(dDiffX,dDiffY);

                        if (mdLineRate >= 1.0f)
                        {
                            // Same width-driven update as the top-left case, but the derived
                            // height extends down from the fixed top.
                            dMdLeft = backScreenRect.Left - dModify_mdDistance;
                            if (dMdLeft >= (dMdRight - 5))
                                dMdLeft = dMdRight - 5;

                            dModify_mdHeight = (dMdRight - dMdLeft) / mdLineRate;
                            dBottom = dLinePointY + dModify_mdHeight;
                        }
                        else
                        {
                            // When the box is taller than wide, the bottom moves by the distance
                            // and the derived width grows leftward from the fixed right edge.
                            dBottom = backScreenRect.Bottom + dModify_mdDistance;
                            if (dBottom <= (dLinePointY + 5))
                                dBottom = dLinePointY + 5;
                        
                            dModify_mdWidth = (dBottom - dLinePointY) * mdLineRate;
                            dMdLeft = dMdRight - dModify_mdWidth;
                        }

                        break;
                    }
                case 43:   //right top
                    {

                        // The left edge ub and bottom ue stay fixed; dDiffX is positive when
                        // moving right and dDiffY when moving up, both outward from this corner.
                        dMdLeft = ub;
                        dBottom = ue;

                        //The first,we need to calculate the real move distance(pixel)
                         dDiffX = ts.bu((float)_nMovePointX) - ts.bu((float)mpPointOut.X);
                         dDiffY = ts.bv((float)mpPointOut.Y) - ts.bv((float)_nMovePointY);

                        //choose max move distance(pixel)
                        if(dDiffX < 0 && dDiffY < 0)
                        {
                            dModify_mdDistance = Math.Max(Math.Abs(dDiffX),Math.Abs(dDiffY));
                            dModify_mdDistance *= -1;
                        }
                        else
                            dModify_mdDistance = Math.Max(dDiffX,dDiffY);


                        if (mdLineRate >= 1.0f)
                        {
                            // The right edge moves by the distance and must stay at least 5 units
                            // past the left; the derived height rises from the fixed bottom.
                            dMdRight = backScreenRect.Right + dModify_mdDistance;
                            if (dMdRight <= (dMdLeft + 5))
                                dMdRight = dMdLeft + 5;

                            dModify_mdHeight = (dMdRight - dMdLeft) / mdLineRate;
                            dLinePointY = dBottom - dModify_mdHeight;
                        }
                        else
                        {
                            dLinePointY = backScreenRect.Top - dModify_mdDistance;
                            if (dLinePointY >= (dBottom - 5))
                                dLinePointY = dBottom - 5;

                            dModify_mdWidth = (dBottom - dLinePointY) * mdLineRate;
                            dMdRight = dMdLeft + dModify_mdWidth;
                        }

                        break;
                    }
                case 44:   //right bottom
                    {
                        // The top-left corner (ub, ud) stays fixed; both deltas are positive when
                        // the pointer moves down and right.
                        dMdLeft = ub;
                        dLinePointY = ud;

                         //The first,we need to calculate the real move distance(pixel)
                         dDiffX = ts.bu((float)_nMovePointX) - ts.bu((float)mpPointOut.X);
                         dDiffY = ts.bv((float)_nMovePointY) - ts.bv((float)mpPointOut.Y);

                        //choose max move distance(pixel)
                        if(dDiffX < 0 && dDiffY < 0)
                        {
                            dModify_mdDistance = Math.Max(Math.Abs(dDiffX),Math.Abs(dDiffY));
                            dModify_mdDistance *= -1;
                        }
                        else
                            dModify_mdDistance = Math.Max(dDiffX,dDiffY);

                        if (mdLineRate >= 1.0f)
                        {
                            dMdRight = backScreenRect.Right + dModify_mdDistance;

                            if (dMdRight <= (dMdLeft + 5))
                                dMdRight = dMdLeft + 5;
                            dModify_mdHeight = (dMdRight - dMdLeft) / mdLineRate;
                            dBottom = dLinePointY + dModify_mdHeight;
                        }
                        else
                        {
                            dBottom = backScreenRect.Bottom + dModify_mdDistance;
                            if (dBottom <= (dLinePointY + 5))
                                dBottom = dLinePointY + 5;

                            dModify_mdWidth = (dBottom - dLinePointY) * mdLineRate;
                            dMdRight = dMdLeft + dModify_mdWidth;
                        }
                        break;
                    }
                // Any other ux leaves all four locals at 0.
                default:
                    break;
            }

            ComputeSelectionFrame(dMdLeft, dMdRight, dLinePointY, dBottom, 1, ve, KindOfEdit.Text, false);

            if (ve != 0)
            {
                dEditStartCorner = dMdLeft - m_CursorBounds.Left;
                dEditEndCorner = dLinePointY - m_CursorBounds.Top;
            }

         

            //calculate font size
            float FModify_NewFontSize = (float)(vh * ((dBottom - dLinePointY) * 1.0f / Math.Abs(backScreenRect.Bottom - backScreenRect.Top)));
            // The size computed above is vh scaled by new height over backScreenRect height, and
            // values under 1 are raised to 1. For example, vh = 24 with the height going from 60
            // to 90 gives 36.
            if (FModify_NewFontSize < 1.0f)
                FModify_NewFontSize = 1.0f;



            //make the edit line beyond the picture,then roll back
            RectangleF scrNewLine;

            // With Border or aeq set, the ratio-based box is replaced by one fitted to the text
            // measured with the new font. The fit adds the pen width and, for aeq, the text
            // border, shadow offsets and blur. Each handle keeps the same fixed edge or centre it
            // kept in the first switch.
            if (selectedObject.Border || aeq)
            {
                Font ModifyFont = GetFont(selectedObject.FontName, FModify_NewFontSize, selectedObject.FontBold, selectedObject.FontItalic, selectedObject.FontStrikeout, selectedObject.FontUnderline, 1.0f);
                SizeF mdModify_TextSize = new Size();
                // A Graphics object from tp is created only to measure the string and is disposed
                // by the using block.
                using (Graphics g = this.tp.CreateGraphics())
                {
                    // Only the width of this measurement is used below; heights come from
                    // ModifyFont.Height times the number of lines instead.
                    mdModify_TextSize = g.MeasureString(selectedObject.Text, ModifyFont);
                }

                double FModify_BorderWidth = 0;
                if (selectedObject.Border)
                {
                    FModify_BorderWidth = selectedObject.PenWidth;
                }

                // The text border width is added to both sizes, each positive shadow offset to its
                // own axis, and a positive blur to both. For example, border 2, offsets 3 and 1,
                // and blur 4 add 9 to the width and 7 to the height.
                double FModify_AppendWidth = 0;
                double FModify_AppendHeight = 0;
                if (aeq)
                {
                    if (selectedObject.TextBorderWidth > 0)
                    {
                        FModify_AppendWidth = selectedObject.TextBorderWidth;
                        FModify_AppendHeight = selectedObject.TextBorderWidth;
                    }
                    if (selectedObject.TextShadowOffsetX > 0)
                    {
                        FModify_AppendWidth += selectedObject.TextShadowOffsetX;
                    }
                    if (selectedObject.TextShadowOffsetY > 0)
                    {
                        FModify_AppendHeight += selectedObject.TextShadowOffsetY;
                    }
                    if (selectedObject.TextShadowBlur > 0)
                    {
                        FModify_AppendWidth += selectedObject.TextShadowBlur;
                        FModify_AppendHeight += selectedObject.TextShadowBlur;
                    }


                }

                // Each handle rebuilds the free edges from the padded text width and from the font
                // line height times the number of '\n'-separated lines.
                switch (ux)
                {
                    case 21:   //left
                        {
                            dMdLeft = dMdRight - (mdModify_TextSize.Width + FModify_BorderWidth + FModify_AppendWidth);
                            // The height is the font line height times the number of lines in the
                            // text, plus the extra widths, split evenly about workPointF1.Y. For example, 3
                            // lines at 20 px with 4 px of extras give 64, which is 32 above and 32
                            // below.
                            dLinePointY = workPointF1.Y - ModifyFont.Height * selectedObject.Text.Split('\n').Length * 0.5 - (FModify_BorderWidth + FModify_AppendHeight) / 2;
                            dBottom = workPointF1.Y + ModifyFont.Height * selectedObject.Text.Split('\n').Length * 0.5 + (FModify_BorderWidth + FModify_AppendHeight) / 2;
                            break;
                        }
                    case 22:  //right
                        {

                            // The left edge from the first switch stays and the right is set from
                            // the padded text width; the vertical extent is centred on
                            // workPointF1.Y as for the left handle.
                            dMdRight = dMdLeft + mdModify_TextSize.Width + FModify_BorderWidth + FModify_AppendWidth;
                            dLinePointY = workPointF1.Y - ModifyFont.Height * selectedObject.Text.Split('\n').Length * 0.5 - (FModify_BorderWidth + FModify_AppendHeight) / 2;
                            dBottom = workPointF1.Y + ModifyFont.Height * selectedObject.Text.Split('\n').Length * 0.5 + (FModify_BorderWidth + FModify_AppendHeight) / 2;
                            break;
                        }
                    case 31://top 
                        {

                            dMdLeft = workPointF1.X - (mdModify_TextSize.Width + FModify_BorderWidth + FModify_AppendWidth) / 2;
                            dMdRight = workPointF1.X + (mdModify_TextSize.Width + FModify_BorderWidth + FModify_AppendWidth) / 2;

                            // The bottom kept at ue by the first switch stays fixed, and the top
                            // is placed the full padded text height above it.
                            dLinePointY = dBottom - (ModifyFont.Height * selectedObject.Text.Split('\n').Length + FModify_BorderWidth + FModify_AppendHeight);
                            break;
                        }
                    case 32://bottom                        
                        {

                            // The width is centred on workPointF1.X, and the bottom is placed the
                            // full padded text height below the fixed top.
                            dMdLeft = workPointF1.X - (mdModify_TextSize.Width + FModify_BorderWidth + FModify_AppendWidth) / 2;
                            dMdRight = workPointF1.X + (mdModify_TextSize.Width + FModify_BorderWidth + FModify_AppendWidth) / 2;

                            dBottom = dLinePointY + ModifyFont.Height * selectedObject.Text.Split('\n').Length + FModify_BorderWidth + FModify_AppendHeight;
                            break;
                        }
                    case 41://left top offset 
                        {

                            // Corner refits keep the fixed corner from the first switch and extend
                            // the padded text size away from it.
                            dMdLeft = dMdRight - (mdModify_TextSize.Width + FModify_BorderWidth + FModify_AppendWidth);
                            dLinePointY = dBottom - (ModifyFont.Height * selectedObject.Text.Split('\n').Length + FModify_BorderWidth + FModify_AppendHeight);
                            break;
                        }
                    case 42://left bottom offset 
                        {


                            dMdLeft = dMdRight - (mdModify_TextSize.Width + FModify_BorderWidth + FModify_AppendWidth);
                            dBottom = dLinePointY + ModifyFont.Height * selectedObject.Text.Split('\n').Length + FModify_BorderWidth + FModify_AppendHeight;
                            break;
                        }
                    case 43://right top offset 
                        {

                            dMdRight = dMdLeft + mdModify_TextSize.Width + FModify_BorderWidth + FModify_AppendWidth;
                            dLinePointY = dBottom - (ModifyFont.Height * selectedObject.Text.Split('\n').Length + FModify_BorderWidth + FModify_AppendHeight);
                            break;
                        }
                    case 44://right bottom offset 
                        {

                            dMdRight = dMdLeft + mdModify_TextSize.Width + FModify_BorderWidth + FModify_AppendWidth;
                            dBottom = dLinePointY + ModifyFont.Height * selectedObject.Text.Split('\n').Length + FModify_BorderWidth + FModify_AppendHeight;
                            break;
                        }
                    default:
                        break;
                }
                ModifyFont.Dispose();
            }

            // Convert.ToInt32 rounds each edge to the nearest integer, with halves going to the
            // even neighbour; the same rounded values are stored in ub, ud, uc and ue below.
            scrNewLine = GetRotatedBounds(Convert.ToInt32(dMdLeft), Convert.ToInt32(dMdRight), Convert.ToInt32(dLinePointY), Convert.ToInt32(dBottom), selectedObject.PenWidth, ve, selectedObject.Kind);

            bool bRollBack = false;

            // The picture check runs only when yo or yr is set; otherwise any result is accepted.
            if (yo || yr)
            {
                // tp.X_LEN and tp.Y_LEN are the limits that Right and Bottom are compared with. Crossing
                // any edge rejects the whole change.
                if (scrNewLine.Left < 0 || scrNewLine.Top < 0 || scrNewLine.Right > tp.X_LEN || scrNewLine.Bottom > tp.Y_LEN)
                {
                    // Puts back the edges saved before the switch and skips the update below, so
                    // uf also keeps its previous value.
                    ub = nSaveStartX;
                    uc = nSaveEndX;
                    ud = nSaveStartY;
                    ue = nSaveEndY;

                    bRollBack = true;

                }

            }

            // Only an accepted change stores the new edges and the new font size in uf.
            if (!bRollBack)
            {
                ub = Convert.ToInt32(dMdLeft);
                ud = Convert.ToInt32(dLinePointY);
                uc = Convert.ToInt32(dMdRight);
                ue = Convert.ToInt32(dBottom);
                uf = FModify_NewFontSize;
            }

            // selectedObject.FontSize is always written, even after a rollback, so the object matches the
            // stored size.
            selectedObject.FontSize = uf;
        }

        /// <summary>
        /// Resizes the text object around its center along the rotation angle and scales its font to the new height.
        /// If the result leaves the picture, the previous size is kept.
        /// </summary>
        /// <param name="_nRoutePointLong">distance from the original point along the rotation angle</param>
        void TextChangeRoutePointer(double _nRoutePointLong)
        {
            // The length along the rotation axis is split into half-width (cosine) and half-height
            // (sine) about the centre workPointF1. For example, at 0 degrees, a length of 80 gives a box
            // 160 wide and 0 high.
            double dDiffX = Math.Abs(Math.Cos(vj * (Math.PI / 180)) * _nRoutePointLong);
            double dDiffY = Math.Abs(Math.Sin(vj * (Math.PI / 180)) * _nRoutePointLong);
            // The current edges are kept for both rollback paths: the picture check and the catch
            // block.
            int nTempStartX = ub;
            int nTempEndX = uc;
            int nTempStartY = ud;
            int nTempEndY = ue;
            float dFontSize = 1.0f;

            // Centre of the current box, rounded to whole units. The Border and aeq branch
            // rebuilds the box around this point rather than workPointF1. For example, edges
            // 100..301 and 50..150 give (200, 100), since 200.5 rounds to the even 200.
            Point change_LineCenterPoint = new Point(Convert.ToInt32(nTempStartX + (nTempEndX - nTempStartX) / 2.0), Convert.ToInt32(nTempStartY + (nTempEndY - nTempStartY) / 2.0));


            try
            {
                //change the width
                ub = Convert.ToInt32(workPointF1.X - dDiffX);
                uc = Convert.ToInt32(ub + dDiffX * 2);
                //change the height
                ud = Convert.ToInt32(workPointF1.Y - dDiffY);
                ue = Convert.ToInt32(ud + dDiffY * 2);

                //change the font size
                dFontSize = (float)(vh * (dDiffY * 2 / Math.Abs(backScreenRect.Bottom - backScreenRect.Top)));

                // The size is vh scaled by the new full height over backScreenRect height, then
                // raised to at least 1.2. For example, vh = 20 and dDiffY = 30 with a
                // backScreenRect height of 40 give 30; when vj is 0, dDiffY is 0 and the size
                // becomes 1.2.
                if (dFontSize < 1.2)
                    dFontSize = 1.2f;

                // The text is measured with the candidate font so the box can be widened or
                // refitted below.
                Font font = GetFont(selectedObject.FontName, dFontSize, selectedObject.FontBold, selectedObject.FontItalic, selectedObject.FontStrikeout, selectedObject.FontUnderline, 1.0f);
                SizeF ModifyFontSize = new Size();
                using (Graphics g = tp.CreateGraphics())
                {
                    ModifyFontSize = g.MeasureString(selectedObject.Text, font);
                }

                //if we don't use auto wrap ,we should keep the text in one line
                if (!selectedObject.WordWrap && dDiffX * 2 < ModifyFontSize.Width)
                {
                    // The box is widened to the measured text width about workPointF1.X; a box
                    // that is already wider is left as it is.
                    dDiffX = ModifyFontSize.Width / 2;
                    ub = Convert.ToInt32(workPointF1.X - dDiffX);
                    uc = Convert.ToInt32(ub + dDiffX * 2);
                }

                RectangleF NewLine;
                //make the edit line bigger,so that have place for border and text border and text shadow
                if (selectedObject.Border || aeq)
                {
                    // The box is rebuilt from the measured width and the font line height times
                    // the line count, plus the pen width when Border is set and the same aeq
                    // extras as in MdModifyEditObj. It is centred on change_LineCenterPoint,
                    // replacing the edges set from dDiffX and dDiffY.
                    double dModify_Width = ModifyFontSize.Width;
                    int nModify_Height = font.Height * selectedObject.Text.Split('\n').Length;

                    if (selectedObject.Border)
                    {
                        dModify_Width += selectedObject.PenWidth;
                        nModify_Height += selectedObject.PenWidth;
                    }

                    if (aeq)
                    {
                        if (selectedObject.TextBorderWidth > 0)
                        {
                            dModify_Width += selectedObject.TextBorderWidth;
                            nModify_Height += selectedObject.TextBorderWidth;
                        }
                        if (selectedObject.TextShadowOffsetX > 0)
                        {
                            dModify_Width += selectedObject.TextShadowOffsetX;
                        }
                        if (selectedObject.TextShadowOffsetY > 0)
                        {
                            nModify_Height += selectedObject.TextShadowOffsetY;
                        }
                        if (selectedObject.TextShadowBlur > 0)
                        {
                            dModify_Width += selectedObject.TextShadowBlur;
                            nModify_Height += selectedObject.TextShadowBlur;
                        }

                    }



                    ub = Convert.ToInt32(change_LineCenterPoint.X - dModify_Width / 2);
                    uc = Convert.ToInt32(change_LineCenterPoint.X + dModify_Width / 2);
                    // The height is an int, so it is halved with 2.0 to keep the half unit before
                    // rounding. For example, a height of 61 about a centre Y of 100 gives 69.5 and
                    // 130.5, which round to 70 and 130.
                    ud = Convert.ToInt32(change_LineCenterPoint.Y - nModify_Height / 2.0);
                    ue = Convert.ToInt32(change_LineCenterPoint.Y + nModify_Height / 2.0);
                }
                font.Dispose();

                NewLine = GetRotatedBounds(ub, uc, ud, ue, selectedObject.PenWidth, ve, selectedObject.Kind);

                bool bRollBack = false;

                // When yo or yr is set and any side of the rotated bounds leaves 0..tp.X_LEN or
                // 0..tp.Y_LEN, the saved edges are restored.
                if (yo || yr)
                {
                    if (NewLine.Left < 0 || NewLine.Top < 0 || NewLine.Right > tp.X_LEN || NewLine.Bottom > tp.Y_LEN)
                    {
                        ub = nTempStartX;
                        uc = nTempEndX;
                        ud = nTempStartY;
                        ue = nTempEndY;

                        dDiffX = Convert.ToInt32(workPointF1.X - ub);
                        dDiffY = Convert.ToInt32(workPointF1.Y - ud);

                        bRollBack = true;
                    }
                }


                // uf keeps its old value after a rollback, so the candidate size is dropped along
                // with the edges.
                if (!bRollBack)
                    uf = dFontSize;

            }
            catch
            {
                // Any exception in the block above restores the saved edges and leaves uf
                // unchanged; for example, Convert.ToInt32 throws OverflowException on NaN or on
                // values outside the int range.
                ub = nTempStartX;
                uc = nTempEndX;
                ud = nTempStartY;
                ue = nTempEndY;

                dDiffX = Convert.ToInt32(workPointF1.X - ub);
                dDiffY = Convert.ToInt32(workPointF1.Y - ud);
            }


            // Written on every path that reaches here, so after a rollback or an exception the
            // object gets the previous uf.
            selectedObject.FontSize = uf;

        }
    }

}
