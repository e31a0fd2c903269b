/*
 * Turns a drag of one of an edit object's resize handles into a new outline for that object. The
 * handle is chosen by ux, and the drag point is converted with ts.bu and ts.bv. Unless BeyondBound
 * is set, the dragged edge is clamped against the acb rectangle, with acc and acd as size limits.
 * Every point of DrawPoints is then scaled linearly about the edge or corner that stays fixed. A
 * second pass may rescale the stretch so a shrinking side keeps its starting length or reaches ace
 * or acf. When ach is set on a corner, aci ties width to height and the size change is measured
 * from tp.mouseDownPoint; the method assigns no field and returns a new list.
 */
using System;
using System.Drawing;
using System.Collections.Generic;


namespace Gartavan.ImageKit.Win
{
    /// <summary>
    /// OCX编辑WIN接口辅助类(编辑图片专用)
    /// </summary>
    public partial class CEdit
        : IDisposable
    {

        #region 选中图片区域调整结果集和控件位置坐标的处理逻辑
        /// <summary>
        /// Computes the outline of edit object ID after its resize handle is dragged to the canvas
        /// point (X, Y). The result has one point per entry of DrawPoints, in the same order. Each
        /// point is stretched from the edge or corner opposite the handle, so that edge stays
        /// fixed. ux selects the handle: 21/22 are left/right middle, 31/32 are
        /// top/bottom middle, and 41..44 are the corners. Any other value returns an empty list.
        /// </summary>
        private List<System.Drawing.Point> AdjustEditObjectPoints(int ID, int X, int Y)
        {

            // The edit object is looked up once by ID. All later steps use only its DrawPoints
            // array, which this method reads by index and never writes to.
            EDIT_OBJECT editObj = this.tx[ID];
            // ctrlPoints is the list handed back to the caller. It stays empty when ux matches no
            // case, and that is how the empty result for an unknown handle arises.
            List<System.Drawing.Point> ctrlPoints = new List<System.Drawing.Point>();
            // adjustedPoints holds the first stretch of every point, in DrawPoints order. The
            // minimum-size pass reads it by the same index i as PointArray, so the two must stay
            // the same length and order.
            List<System.Drawing.Point> adjustedPoints = new List<System.Drawing.Point>();

            // PointArray refers to the same array as editObj.DrawPoints. Each loop below walks it
            // from 0 to Length - 1 and produces exactly one point per entry.
            System.Drawing.Point[] PointArray = editObj.DrawPoints;

            // pointerX and pointerY are scratch values shared by every loop. In each loop they are
            // assigned before they are added, because the branch tests cover every case.
            int pointerX = 0;
            int pointerY = 0;
            // calcX and calcY hold the new position of the dragged edge in acb's units, after the
            // shift of 10 and any clamp. In the proportional branches they feed only sideX and
            // sideY.
            float calcX = 0;
            float calcY = 0;
            //选中区域的最左，最右，最顶，最底
            int CurrLeft = 0;
            int CurrRight = 0;
            int CurrTop = 0;
            int CurrBottom = 0;
            // CurrWidth and CurrHeight come from the object's own DrawPoints. The scaling below
            // uses the acb rectangle instead, so the two must describe the same object
            // for the minimum-size checks to match the stretch.
            GetEditObjectRegion(editObj.DrawPoints, ref CurrLeft, ref CurrRight, ref CurrTop, ref CurrBottom);

            // CurrWidth and CurrHeight measure the outline before the drag. The minimum-size pass
            // compares the stretched size with them to decide whether a shrinking side is held at
            // its starting length or at ace or acf.
            int CurrWidth = CurrRight - CurrLeft;
            int CurrHeight = CurrBottom - CurrTop;

            //调整后的图片位置
            int AdjustLeft = 0;
            int AdjustRight = 0;
            int AdjustTop = 0;
            int AdjustBottom = 0;

            int AdjustWidth = 0;
            int AdjustHeight = 0;

            // Only the proportional corner branches read the mouse-down point. There the size
            // change is the distance from this point to the current handle position, not the
            // absolute position of the new edge.
            System.Drawing.Point oldCtrlPoint = tp.mouseDownPoint;
            // sideX and sideY are the clamped handle position passed back through ts.bw and ts.bx,
            // so that it can be subtracted from oldCtrlPoint.
            double sideX = 0;
            double sideY = 0;
            // calcOffSetX and calcOffSetY are the horizontal and vertical shares of the drag. They
            // are summed into a single change of the driving side.
            double calcOffSetX = 0;
            double calcOffSetY = 0;
            // adjdtedWdith is the new length of the driving side: the width when aci is 1 or more,
            // and the height otherwise. adjustHeightTmp is the other side, derived from it through
            // aci.
            double adjdtedWdith = 0;
            float adjustHeightTmp = 0;

            // Each case builds adjustedPoints first, then ctrlPoints, and ends in break, so one
            // case at most runs per call.
            switch (this.ux)
            {
                case 21://左中
                    // The converted X is shifted 10 toward the fixed right edge and is then taken
                    // as the new left edge.
                    calcX = this.ts.bu((float)X) + 10;
                    // Without BeyondBound, the left edge may not pass Right minus the smaller of
                    // Width and acc. So the width never falls below min(current width,
                    // acc). For example, with Right=300, Width=100 and
                    // acc=150, calcX is capped at 200, the current Left.
                    if (!this.BeyondBound)
                    {
                        if (acb.Width < acc && calcX >= acb.Right - acb.Width)
                        {
                            calcX = acb.Right - acb.Width;
                        }
                        else if (acb.Width >= acc && calcX >= acb.Right - acc)
                        {
                            // Example with Width=200, acc=150, Right=400: calcX is capped at 250,
                            // so the width can shrink from 200 to 150 and no further.
                            calcX = acb.Right - acc;
                        }
                    }

                    for (int i = 0; i < PointArray.Length; i++)
                    {
                        // Each X keeps its distance from Right in proportion, scaled by (Right -
                        // calcX)/Width. With Right=300, Width=100 and calcX=150, X=200 maps to 300
                        // - 100/100*150 = 150 and X=250 maps to 225. Convert.ToInt32 rounds halves
                        // to the even integer.
                        pointerX = Convert.ToInt32(acb.Right - (acb.Right - PointArray[i].X) / ((acb.Width * 1.0)) * (acb.Right - calcX));//可以设置参数
                        adjustedPoints.Add(new System.Drawing.Point(pointerX, PointArray[i].Y));
                    }
                    // The bounds are measured again from the rounded points instead of being taken
                    // from calcX, so the check below sees the outline exactly as it will be
                    // returned.
                    GetEditObjectRegion(adjustedPoints, ref AdjustLeft, ref AdjustRight, ref AdjustTop, ref AdjustBottom);
                    AdjustWidth = AdjustRight - AdjustLeft;
                    // A width of 0 or less, for example when every point rounds to the same X, is
                    // raised to 1 so the rescale below never divides by zero.
                    if (AdjustWidth <= 0)
                    {
                        AdjustWidth = 1;
                    }
                    // The stretch is accepted as is in three cases: BeyondBound is set, the object
                    // is at least ace and stays so, or the object was already narrower
                    // than ace and does not shrink further.
                    if (this.BeyondBound || (CurrWidth >= this.ace && AdjustWidth >= this.ace) || (CurrWidth < this.ace && AdjustWidth >= CurrWidth))
                    {
                        for (int i = 0; i < PointArray.Length; i++)
                        {
                            // Only X comes from the stretch. Y is copied from DrawPoints, which
                            // for this handle equals adjustedPoints[i].Y anyway.
                            ctrlPoints.Add(new System.Drawing.Point(adjustedPoints[i].X, PointArray[i].Y));
                        }
                    }
                    else
                    {
                        // Otherwise the stretched points are rescaled about AdjustRight, either
                        // back to the starting width or up to ace.
                        for (int i = 0; i < PointArray.Length; i++)
                        {
                            // The acceptance test failed, so exactly one of these two branches
                            // applies: either a side already under ace shrank, or a side of at
                            // least ace fell below it. Example of the first: CurrWidth=15, ace=20,
                            // AdjustWidth=10, AdjustRight=100, X=90 gives 100 - 10/10*15 = 85,
                            // which puts the outline back to 15 wide.
                            if (CurrWidth < this.ace && AdjustWidth <= CurrWidth)
                            {
                                pointerX = Convert.ToInt32(AdjustRight - (AdjustRight - adjustedPoints[i].X) / ((AdjustWidth * 1.0)) * CurrWidth);
                            }
                            else if (CurrWidth >= this.ace && AdjustWidth <= this.ace)
                            {
                                // The result is exactly ace wide, keeping each point's
                                // relative position. Example: ace=20, AdjustWidth=10,
                                // AdjustRight=100, X=95. The result is 100 - 5/10*20 = 90.
                                pointerX = Convert.ToInt32(AdjustRight - (AdjustRight - adjustedPoints[i].X) / ((AdjustWidth * 1.0)) * this.ace);
                            }
                            // Y stays as in DrawPoints. Only the horizontal extent is corrected,
                            // and it pivots on AdjustRight, which is the side that did not move.
                            ctrlPoints.Add(new System.Drawing.Point(pointerX, PointArray[i].Y));
                        }
                    }
                    break;
                case 22://右中
                    // This mirrors the left handle. The converted X is shifted 10 back toward the
                    // fixed left edge and is taken as the new right edge.
                    calcX = this.ts.bu((float)X) - 10;
                    // The right edge may not go below Left plus the smaller of Width and
                    // acc.
                    if (!this.BeyondBound)
                    {
                        if (acb.Width < acc && calcX <= acb.Left + acb.Width)
                        {
                            calcX = acb.Left + acb.Width;
                        }
                        else if (acb.Width >= acc && calcX <= acb.Left + acc)
                        {
                            // Example with Left=100, Width=200, acc=150: calcX is held at 250 or
                            // more, so the width can drop to 150 at the least.
                            calcX = acb.Left + acc;
                        }
                    }

                    for (int i = 0; i < PointArray.Length; i++)
                    {
                        // Each X keeps its offset from Left in proportion, scaled by (calcX -
                        // Left)/Width. With Left=100, Width=100 and calcX=250, X=200 maps to
                        // 100/100*150 + 100 = 250 and X=150 maps to 175.
                        pointerX = Convert.ToInt32((PointArray[i].X - acb.Left) / ((acb.Width * 1.0)) * (calcX - acb.Left) + acb.Left);//可以设置参数
                        adjustedPoints.Add(new System.Drawing.Point(pointerX, PointArray[i].Y));
                    }
                    // The rounded outline is measured the same way as for the left handle, and a
                    // width of 0 or less is raised to 1 below.
                    GetEditObjectRegion(adjustedPoints, ref AdjustLeft, ref AdjustRight, ref AdjustTop, ref AdjustBottom);
                    AdjustWidth = AdjustRight - AdjustLeft;
                    if (AdjustWidth <= 0)
                    {
                        AdjustWidth = 1;
                    }
                    // Acceptance uses the same three cases as the left handle. Only the pivot of
                    // the rescale differs.
                    if (this.BeyondBound || (CurrWidth >= this.ace && AdjustWidth >= this.ace) || (CurrWidth < this.ace && AdjustWidth >= CurrWidth))
                    {
                        for (int i = 0; i < PointArray.Length; i++)
                        {
                            ctrlPoints.Add(new System.Drawing.Point(adjustedPoints[i].X, PointArray[i].Y));
                        }
                    }
                    else
                    {
                        for (int i = 0; i < PointArray.Length; i++)
                        {
                            if (CurrWidth < this.ace && AdjustWidth <= CurrWidth)
                            {
                                // The rescale pivots on AdjustLeft, so the left side stays put and
                                // the right side moves back out to CurrWidth. With AdjustLeft=100,
                                // AdjustWidth=10 and CurrWidth=15, X=110 becomes 115.
                                pointerX = Convert.ToInt32(AdjustLeft + (adjustedPoints[i].X - AdjustLeft) / ((AdjustWidth * 1.0)) * CurrWidth);
                            }
                            else if (CurrWidth >= this.ace && AdjustWidth <= this.ace)
                            {
                                // The result is exactly ace wide, about AdjustLeft. With ace=20,
                                // AdjustWidth=10 and AdjustLeft=100, X=105 becomes 110.
                                pointerX = Convert.ToInt32(AdjustLeft + (adjustedPoints[i].X - AdjustLeft) / ((AdjustWidth * 1.0)) * this.ace);
                            }
                            ctrlPoints.Add(new System.Drawing.Point(pointerX, PointArray[i].Y));
                        }
                    }
                    break;
                case 31://上中
                    // Vertical counterpart of the left handle. Height is clamped against
                    // acd, and Bottom is the fixed edge.
                    calcY = this.ts.bv((float)Y) + 10;
                    // Bottom stays fixed and calcY is capped at Bottom - min(Height, acd).
                    // Example: Bottom=500, Height=120 and acd=100 cap calcY at 400, so the height
                    // can fall to 100.
                    if (!this.BeyondBound)
                    {
                        if (acb.Height < acd && calcY >= acb.Bottom - acb.Height)
                        {
                            calcY = acb.Bottom - acb.Height;
                        }
                        else if (acb.Height >= acd && calcY >= acb.Bottom - acd)
                        {
                            calcY = acb.Bottom - acd;
                        }
                    }
                    for (int i = 0; i < PointArray.Length; i++)
                    {
                        // Each Y is scaled about Bottom by (Bottom - calcY)/Height. With
                        // Bottom=500, Height=100 and calcY=350, Y=400 becomes 500 - 100/100*150 =
                        // 350 and Y=450 becomes 425.
                        pointerY = Convert.ToInt32(acb.Bottom - (acb.Bottom - PointArray[i].Y) / ((acb.Height * 1.0)) * (acb.Bottom - calcY));//可以设置参数
                        adjustedPoints.Add(new System.Drawing.Point(PointArray[i].X, pointerY));
                    }
                    GetEditObjectRegion(adjustedPoints, ref AdjustLeft, ref AdjustRight, ref AdjustTop, ref AdjustBottom);
                    // The height is raised to 1 when it is 0 or less, for the same divide-by-zero
                    // reason as the width.
                    AdjustHeight = AdjustBottom - AdjustTop;
                    if (AdjustHeight <= 0)
                    {
                        AdjustHeight = 1;
                    }
                    // The same three acceptance cases as for width, applied to height against
                    // acf.
                    if (this.BeyondBound || (CurrHeight >= this.acf && AdjustHeight >= this.acf) || (CurrHeight < this.acf && AdjustHeight >= CurrHeight))
                    {

                        for (int i = 0; i < PointArray.Length; i++)
                        {
                            // X is copied from DrawPoints, because only Y changes for this handle.
                            ctrlPoints.Add(new System.Drawing.Point(PointArray[i].X, adjustedPoints[i].Y));
                        }
                    }
                    else
                    {
                        for (int i = 0; i < PointArray.Length; i++)
                        {
                            if (CurrHeight < this.acf && AdjustHeight <= CurrHeight)
                            {
                                // The rescale about AdjustBottom restores CurrHeight. With
                                // AdjustBottom=500, AdjustHeight=10 and CurrHeight=15, Y=490
                                // becomes 485.
                                pointerY = Convert.ToInt32(AdjustBottom - (AdjustBottom - adjustedPoints[i].Y) / ((AdjustHeight * 1.0)) * CurrHeight);
                            }
                            else if (CurrHeight >= this.acf && AdjustHeight <= this.acf)
                            {
                                // The result is exactly acf high, pivoting on AdjustBottom so the
                                // fixed bottom does not move.
                                pointerY = Convert.ToInt32(AdjustBottom - (AdjustBottom - adjustedPoints[i].Y) / ((AdjustHeight * 1.0)) * this.acf);
                            }
                            ctrlPoints.Add(new System.Drawing.Point(PointArray[i].X, pointerY));
                        }
                    }

                    break;
                case 32://下中
                    // For the bottom handle, the converted Y is shifted 10 back and treated as the
                    // new bottom edge, while Top stays fixed.
                    calcY = this.ts.bv((float)Y) - 10;
                    if (!this.BeyondBound)
                    {
                        // calcY is held at Top + min(Height, acd) or more, so the height cannot
                        // shrink below the smaller of its current value and acd.
                        if (acb.Height < acd && calcY <= acb.Top + acb.Height)
                        {
                            calcY = acb.Top + acb.Height;
                        }
                        else if (acb.Height >= acd && calcY <= acb.Top + acd)
                        {
                            calcY = acb.Top + acd;
                        }
                    }

                    for (int i = 0; i < PointArray.Length; i++)
                    {
                        // Each Y is scaled about Top by (calcY - Top)/Height. With Top=100,
                        // Height=100 and calcY=180, Y=200 becomes 180 and Y=150 becomes 140.
                        pointerY = Convert.ToInt32((PointArray[i].Y - acb.Top) / ((acb.Height * 1.0)) * (calcY - acb.Top) + acb.Top);//可以设置参数
                        adjustedPoints.Add(new System.Drawing.Point(PointArray[i].X, pointerY));
                    }
                    GetEditObjectRegion(adjustedPoints, ref AdjustLeft, ref AdjustRight, ref AdjustTop, ref AdjustBottom);
                    AdjustHeight = AdjustBottom - AdjustTop;
                    if (AdjustHeight <= 0)
                    {
                        AdjustHeight = 1;
                    }
                    // Acceptance uses the same three cases as the top handle, tested against acf.
                    if (this.BeyondBound || (CurrHeight >= this.acf && AdjustHeight >= this.acf) || (CurrHeight < this.acf && AdjustHeight >= CurrHeight))
                    {

                        for (int i = 0; i < PointArray.Length; i++)
                        {
                            ctrlPoints.Add(new System.Drawing.Point(PointArray[i].X, adjustedPoints[i].Y));
                        }
                    }
                    else
                    {
                        for (int i = 0; i < PointArray.Length; i++)
                        {
                            if (CurrHeight < this.acf && AdjustHeight <= CurrHeight)
                            {
                                // The rescale pivots on AdjustTop, so the top stays and the bottom
                                // goes back down until the height equals CurrHeight.
                                pointerY = Convert.ToInt32(AdjustTop + (adjustedPoints[i].Y - AdjustTop) / ((AdjustHeight * 1.0)) * CurrHeight);
                            }
                            else if (CurrHeight >= this.acf && AdjustHeight <= this.acf)
                            {
                                // The result is exactly acf high about AdjustTop. With acf=20,
                                // AdjustHeight=10 and AdjustTop=100, Y=105 becomes 110.
                                pointerY = Convert.ToInt32(AdjustTop + (adjustedPoints[i].Y - AdjustTop) / ((AdjustHeight * 1.0)) * this.acf);
                            }
                            ctrlPoints.Add(new System.Drawing.Point(PointArray[i].X, pointerY));
                        }
                    }
                    break;
                case 41://左上
                    // For the top-left handle, both converted coordinates are shifted 10 toward
                    // the fixed bottom-right corner and are taken as the new left and top edges.
                    calcX = this.ts.bu((float)X) + 10;
                    calcY = this.ts.bv((float)Y) + 10;
                    // With Shift held, width and height change together so that width/height stays
                    // aci. A ratio of 1 or more is driven by width, and a
                    // smaller ratio by height.
                    if (this.ach)
                    {
                        // The clamps in this proportional branch run whether or not BeyondBound is
                        // set.
                        if (this.aci >= 1)
                        {
                            // Each clamp moves calcX and calcY together, so the capped corner
                            // still lies on the ratio line. Here the new width is min(Width,
                            // acc) and the height is that width divided by the ratio.
                            if (acb.Width < acc && calcX >= acb.Right - acb.Width)
                            {
                                calcX = acb.Right - acb.Width;
                                calcY = (float)(acb.Bottom - acb.Width / this.aci);
                            }
                            else if (acb.Width >= acc && calcX >= acb.Right - acc)
                            {
                                calcX = acb.Right - acc;
                                calcY = (float)(acb.Bottom - acc / this.aci);
                            }
                            // The Y test runs after the X test, so a pointer past both limits ends
                            // at the Y-based corner, which lies on the same ratio line. The bound
                            // is rounded with Convert.ToInt32 for the comparison, but the value
                            // assigned is not rounded.
                            if (acb.Width < acc && calcY >= Convert.ToInt32(acb.Bottom - acb.Width / this.aci))
                            {
                                calcY = (float)(acb.Bottom - acb.Width / this.aci);
                                calcX = acb.Right - acb.Width;
                            }
                            else if (acb.Width >= acc && calcY >= Convert.ToInt32(acb.Bottom - acc / this.aci))
                            {
                                calcY = (float)(acb.Bottom - acc / this.aci);
                                calcX = acb.Right - acc;
                            }
                            // Subtracting 10 takes back the shift applied at the start of the
                            // case. The result is then passed through ts.bw and ts.bx so it can be
                            // compared with oldCtrlPoint.
                            sideX = this.ts.bw(calcX - 10);
                            sideY = this.ts.bx(calcY - 10);
                            // When sideX is less than oldCtrlPoint.X the offset is positive and
                            // the width grows. The move on each axis is divided by its zoom ratio
                            // and weighted by Width/(Width+Height) or Height/(Width+Height).
                            calcOffSetX = (oldCtrlPoint.X - sideX) / tp.fZoomRatioX * (acb.Width * 1.0 / (acb.Width + acb.Height));

                            calcOffSetY = (oldCtrlPoint.Y - sideY) / tp.fZoomRatioY * (acb.Height * 1.0 / (acb.Width + acb.Height));

                            // Example: Width=200, Height=100, both zoom ratios 1, and sideX and
                            // sideY lie 30 and 15 below the mouse-down point. The offsets are
                            // 30*200/300 = 20 and 15*100/300 = 5, so adjdtedWdith is 225, and with
                            // aci=2 the height is 112.5.
                            adjdtedWdith = acb.Width + calcOffSetX + calcOffSetY;

                            adjustHeightTmp = (float)(adjdtedWdith / this.aci);

                            for (int i = 0; i < PointArray.Length; i++)
                            {
                                // X scales about Right to adjdtedWdith, and Y scales about Bottom
                                // to adjustHeightTmp. Because each divides by the old side, the
                                // new box measures adjdtedWdith by adjdtedWdith/aci whatever the
                                // old height was.
                                pointerX = Convert.ToInt32(acb.Right - (acb.Right - PointArray[i].X) / ((acb.Width * 1.0)) * (adjdtedWdith));//可以设置参数
                                pointerY = Convert.ToInt32(acb.Bottom - (acb.Bottom - PointArray[i].Y) / ((acb.Height * 1.0)) * adjustHeightTmp);//可以设置参数
                                adjustedPoints.Add(new System.Drawing.Point(pointerX, pointerY));
                            }
                        }
                        else
                        {
                            // With a ratio below 1, height drives the resize: the limit is
                            // min(Height, acd) and the matching X is that height times
                            // the ratio.
                            if (acb.Height < acd && calcX >= Convert.ToInt32(acb.Right - acb.Height * this.aci))
                            {
                                calcX = (float)(acb.Right - acb.Height * this.aci);
                                calcY = acb.Bottom - acb.Height;
                            }
                            else if (acb.Height >= acd && calcX >= Convert.ToInt32(acb.Right - acd * this.aci))
                            {
                                calcX = (float)(acb.Right - acd * this.aci);
                                calcY = acb.Bottom - acd;
                            }

                            // The height test runs after the X test. Either path leaves calcX at
                            // Right - height*aci, so the clamped corner stays on the ratio line.
                            if (acb.Height < acd && calcY >= acb.Bottom - acb.Height)
                            {
                                calcY = acb.Bottom - acb.Height;
                                calcX = (float)(acb.Right - acb.Height * this.aci);
                            }
                            else if (acb.Height >= acd && calcY >= acb.Bottom - acd)
                            {
                                calcY = acb.Bottom - acd;
                                calcX = (float)(acb.Right - acd * this.aci);
                            }

                            // The shift of 10 is undone as in the width-driven branch, and the two
                            // offsets are weighted the same way.
                            sideX = this.ts.bw(calcX - 10);
                            sideY = this.ts.bx(calcY - 10);
                            calcOffSetX = (oldCtrlPoint.X - sideX) / tp.fZoomRatioX * (acb.Width * 1.0 / (acb.Width + acb.Height));

                            calcOffSetY = (oldCtrlPoint.Y - sideY) / tp.fZoomRatioY * (acb.Height * 1.0 / (acb.Width + acb.Height));

                            // Here adjdtedWdith holds the new height, and adjustHeightTmp on the
                            // next line holds the new width. Example: Height=100, aci=0.5, offsets
                            // summing to 20 give a height of 120 and a width of 60.
                            adjdtedWdith = acb.Height + calcOffSetX + calcOffSetY;

                            adjustHeightTmp = (float)(adjdtedWdith * this.aci);
                            for (int i = 0; i < PointArray.Length; i++)
                            {
                                // Y is scaled about Bottom to the new height, and X about Right to
                                // the derived width.
                                pointerY = Convert.ToInt32(acb.Bottom - (acb.Bottom - PointArray[i].Y) / ((acb.Height * 1.0)) * (adjdtedWdith));//可以设置参数
                                pointerX = Convert.ToInt32(acb.Right - (acb.Right - PointArray[i].X) / ((acb.Width * 1.0)) * adjustHeightTmp);//可以设置参数
                                adjustedPoints.Add(new System.Drawing.Point(pointerX, pointerY));
                            }
                        }
                    }
                    else
                    {
                        // In the free corner drag the two axes are clamped independently, exactly
                        // as for the left handle and the top handle.
                        if (!this.BeyondBound)
                        {
                            if (acb.Width < acc && calcX >= acb.Right - acb.Width)
                            {
                                calcX = acb.Right - acb.Width;
                            }
                            else if (acb.Width >= acc && calcX >= acb.Right - acc)
                            {
                                calcX = acb.Right - acc;
                            }
                        }

                        if (!this.BeyondBound)
                        {
                            if (acb.Height < acd && calcY >= acb.Bottom - acb.Height)
                            {
                                calcY = acb.Bottom - acb.Height;
                            }
                            else if (acb.Height >= acd && calcY >= acb.Bottom - acd)
                            {
                                calcY = acb.Bottom - acd;
                            }
                        }
                        for (int i = 0; i < PointArray.Length; i++)
                        {
                            // X scales about Right and Y about Bottom, so only the top-left corner
                            // moves. A point at (Left, Top) lands at (calcX, calcY).
                            pointerX = Convert.ToInt32(acb.Right - (acb.Right - PointArray[i].X) / ((acb.Width * 1.0)) * (acb.Right - calcX));//可以设置参数
                            pointerY = Convert.ToInt32(acb.Bottom - (acb.Bottom - PointArray[i].Y) / ((acb.Height * 1.0)) * (acb.Bottom - calcY));//可以设置参数
                            adjustedPoints.Add(new System.Drawing.Point(pointerX, pointerY));
                        }
                    }

                    // From here on, the proportional and free branches of this corner share the
                    // same flow.
                    GetEditObjectRegion(adjustedPoints, ref AdjustLeft, ref AdjustRight, ref AdjustTop, ref AdjustBottom);
                    AdjustWidth = AdjustRight - AdjustLeft;
                    if (AdjustWidth <= 0)
                    {
                        AdjustWidth = 1;
                    }

                    AdjustHeight = AdjustBottom - AdjustTop;
                    if (AdjustHeight <= 0)
                    {
                        AdjustHeight = 1;
                    }
                    // For the corner handles, the points pass through unchanged when BeyondBound
                    // is clear, after the clamps above have run. Only when BeyondBound is set does
                    // each axis get the minimum-size test.
                    if (!this.BeyondBound)
                    {
                        for (int i = 0; i < PointArray.Length; i++)
                        {
                            ctrlPoints.Add(new System.Drawing.Point(adjustedPoints[i].X, adjustedPoints[i].Y));
                        }
                    }
                    else
                    {
                        for (int i = 0; i < PointArray.Length; i++)
                        {
                            // Width is tested here and height separately below. The three branches
                            // cover every case, so pointerX is always set for this point. The
                            // rescale pivots on AdjustRight.
                            if ((CurrWidth >= this.ace && AdjustWidth >= this.ace) || (CurrWidth < this.ace && AdjustWidth >= CurrWidth))
                            {
                                pointerX = adjustedPoints[i].X;
                            }
                            else if (CurrWidth < this.ace && AdjustWidth <= CurrWidth)
                            {
                                pointerX = Convert.ToInt32(AdjustRight - (AdjustRight - adjustedPoints[i].X) / ((AdjustWidth * 1.0)) * CurrWidth);
                            }
                            else if (CurrWidth >= this.ace && AdjustWidth <= this.ace)
                            {
                                pointerX = Convert.ToInt32(AdjustRight - (AdjustRight - adjustedPoints[i].X) / ((AdjustWidth * 1.0)) * this.ace);
                            }
                            // The height test pivots on AdjustBottom, so the bottom edge stays
                            // where the stretch left it.
                            if ((CurrHeight >= this.acf && AdjustHeight >= this.acf) || (CurrHeight < this.acf && AdjustHeight >= CurrHeight))
                            {
                                pointerY = adjustedPoints[i].Y;
                            }
                            else if (CurrHeight < this.acf && AdjustHeight <= CurrHeight)
                            {
                                pointerY = Convert.ToInt32(AdjustBottom - (AdjustBottom - adjustedPoints[i].Y) / ((AdjustHeight * 1.0)) * CurrHeight);
                            }
                            else if (CurrHeight >= this.acf && AdjustHeight <= this.acf)
                            {
                                pointerY = Convert.ToInt32(AdjustBottom - (AdjustBottom - adjustedPoints[i].Y) / ((AdjustHeight * 1.0)) * this.acf);
                            }
                            // Each axis is decided on its own, so one point can keep its stretched
                            // X while its Y is rescaled.
                            ctrlPoints.Add(new System.Drawing.Point(pointerX, pointerY));
                        }
                    }
                    break;
                case 42://右上
                    // This case holds Right and Top fixed. calcX, shifted 10 forward, becomes the
                    // new left edge, and calcY, shifted 10 back, becomes the new bottom edge, so
                    // the bottom-left corner moves.
                    calcX = this.ts.bu((float)X) + 10;
                    calcY = this.ts.bv((float)Y) - 10;

                    if (this.ach)
                    {
                        if (this.aci >= 1)
                        {
                            // Width drives here. The left edge is clamped as in the free branch,
                            // and calcY is set to Top + width/aci to keep the ratio; the Y test
                            // then enforces the same limit from the other axis.
                            if (acb.Width < acc && calcX >= acb.Right - acb.Width)
                            {
                                calcX = acb.Right - acb.Width;
                                calcY = (float)(acb.Top + acb.Width / this.aci);
                            }
                            else if (acb.Width >= acc && calcX >= acb.Right - acc)
                            {
                                calcX = acb.Right - acc;
                                calcY = (float)(acb.Top + acc / this.aci);
                            }
                            if (acb.Width < acc && calcY <= Convert.ToInt32(acb.Top + acb.Width / this.aci))
                            {
                                calcY = (float)(acb.Top + acb.Width / this.aci);
                                calcX = acb.Right - acb.Width;
                            }
                            else if (acb.Width >= acc && calcY <= Convert.ToInt32(acb.Top + acc / this.aci))
                            {
                                calcY = (float)(acb.Top + acc / this.aci);
                                calcX = acb.Right - acc;
                            }
                            // X had +10 and Y had -10 at the start of the case, and these two
                            // lines undo that.
                            sideX = this.ts.bw(calcX - 10);
                            sideY = this.ts.bx(calcY + 10);
                            calcOffSetX = (oldCtrlPoint.X - sideX) / tp.fZoomRatioX * (acb.Width * 1.0 / (acb.Width + acb.Height));

                            // Moving below the mouse-down point grows the box here, so the Y
                            // offset is sideY - oldCtrlPoint.Y, while X still counts moves to the
                            // left.
                            calcOffSetY = (sideY - oldCtrlPoint.Y) / tp.fZoomRatioY * (acb.Height * 1.0 / (acb.Width + acb.Height));

                            adjdtedWdith = acb.Width + calcOffSetX + calcOffSetY;

                            adjustHeightTmp = (float)(adjdtedWdith / this.aci);

                            for (int i = 0; i < PointArray.Length; i++)
                            {
                                // X scales about Right and Y about Top, which are the two fixed
                                // sides of this case.
                                pointerX = Convert.ToInt32(acb.Right - (acb.Right - PointArray[i].X) / ((acb.Width * 1.0)) * (adjdtedWdith));//可以设置参数
                                pointerY = Convert.ToInt32(acb.Top + (PointArray[i].Y - acb.Top) / ((acb.Height * 1.0)) * adjustHeightTmp);//可以设置参数
                                adjustedPoints.Add(new System.Drawing.Point(pointerX, pointerY));
                            }

                        }
                        else
                        {
                            // Height drives here. The bottom edge is limited to Top + min(Height,
                            // acd), and calcX is kept at Right - height*aci.
                            if (acb.Height < acd && calcX >= Convert.ToInt32(acb.Right - acb.Height * this.aci))
                            {
                                calcX = (float)(acb.Right - acb.Height * this.aci);
                                calcY = acb.Top + acb.Height;
                            }
                            else if (acb.Height >= acd && calcX >= Convert.ToInt32(acb.Right - acd * this.aci))
                            {
                                calcX = (float)(acb.Right - acd * this.aci);
                                calcY = acb.Top + acd;
                            }

                            if (acb.Height < acd && calcY <= acb.Top + acb.Height)
                            {
                                calcY = acb.Top + acb.Height;
                                calcX = (float)(acb.Right - acb.Height * this.aci);
                            }
                            else if (acb.Height >= acd && calcY <= acb.Top + acd)
                            {
                                calcY = acb.Top + acd;
                                calcX = (float)(acb.Right - acd * this.aci);
                            }
                            sideX = this.ts.bw(calcX - 10);
                            sideY = this.ts.bx(calcY + 10);
                            calcOffSetX = (oldCtrlPoint.X - sideX) / tp.fZoomRatioX * (acb.Width * 1.0 / (acb.Width + acb.Height));

                            calcOffSetY = (sideY - oldCtrlPoint.Y) / tp.fZoomRatioY * (acb.Height * 1.0 / (acb.Width + acb.Height));

                            // adjdtedWdith is again the new height, and adjustHeightTmp is the
                            // width derived as height*aci.
                            adjdtedWdith = acb.Height + calcOffSetX + calcOffSetY;

                            adjustHeightTmp = (float)(adjdtedWdith * this.aci);
                            for (int i = 0; i < PointArray.Length; i++)
                            {
                                pointerY = Convert.ToInt32(acb.Top + (PointArray[i].Y - acb.Top) / ((acb.Height * 1.0)) * (adjdtedWdith));//可以设置参数
                                pointerX = Convert.ToInt32(acb.Right - (acb.Right - PointArray[i].X) / ((acb.Width * 1.0)) * (adjustHeightTmp));//可以设置参数
                                adjustedPoints.Add(new System.Drawing.Point(pointerX, pointerY));

                            }
                        }
                    }
                    else
                    {
                        // In the free drag, the left edge and the bottom edge are each clamped on
                        // their own, and only when BeyondBound is clear.
                        if (!this.BeyondBound)
                        {
                            if (acb.Width < acc && calcX >= acb.Right - acb.Width)
                            {
                                calcX = acb.Right - acb.Width;
                            }
                            else if (acb.Width >= acc && calcX >= acb.Right - acc)
                            {
                                calcX = acb.Right - acc;
                            }
                        }

                        if (!this.BeyondBound)
                        {
                            // Y may not go below Top plus min(Height, acd). This is
                            // the same rule as for the bottom handle.
                            if (acb.Height < acd && calcY <= acb.Top + acb.Height)
                            {
                                calcY = acb.Top + acb.Height;
                            }
                            else if (acb.Height >= acd && calcY <= acb.Top + acd)
                            {
                                calcY = acb.Top + acd;
                            }
                        }

                        for (int i = 0; i < PointArray.Length; i++)
                        {
                            // X scales about Right and Y about Top. A point at (Left, Bottom) maps
                            // to (calcX, calcY).
                            pointerX = Convert.ToInt32(acb.Right - (acb.Right - PointArray[i].X) / ((acb.Width * 1.0)) * (acb.Right - calcX));//可以设置参数
                            pointerY = Convert.ToInt32((PointArray[i].Y - acb.Top) / ((acb.Height * 1.0)) * (calcY - acb.Top) + acb.Top);//可以设置参数
                            adjustedPoints.Add(new System.Drawing.Point(pointerX, pointerY));
                        }
                    }
                    GetEditObjectRegion(adjustedPoints, ref AdjustLeft, ref AdjustRight, ref AdjustTop, ref AdjustBottom);
                    AdjustWidth = AdjustRight - AdjustLeft;
                    if (AdjustWidth <= 0)
                    {
                        AdjustWidth = 1;
                    }

                    AdjustHeight = AdjustBottom - AdjustTop;
                    if (AdjustHeight <= 0)
                    {
                        AdjustHeight = 1;
                    }
                    // The points pass through unchanged when BeyondBound is clear, as for the
                    // top-left corner.
                    if (!this.BeyondBound)
                    {
                        for (int i = 0; i < PointArray.Length; i++)
                        {
                            ctrlPoints.Add(new System.Drawing.Point(adjustedPoints[i].X, adjustedPoints[i].Y));
                        }
                    }
                    else
                    {
                        for (int i = 0; i < PointArray.Length; i++)
                        {
                            // The width rescale pivots on AdjustRight, which matches the fixed
                            // right side.
                            if ((CurrWidth >= this.ace && AdjustWidth >= this.ace) || (CurrWidth < this.ace && AdjustWidth >= CurrWidth))
                            {
                                pointerX = adjustedPoints[i].X;
                            }
                            else if (CurrWidth < this.ace && AdjustWidth <= CurrWidth)
                            {
                                pointerX = Convert.ToInt32(AdjustRight - (AdjustRight - adjustedPoints[i].X) / ((AdjustWidth * 1.0)) * CurrWidth);
                            }
                            else if (CurrWidth >= this.ace && AdjustWidth <= this.ace)
                            {
                                pointerX = Convert.ToInt32(AdjustRight - (AdjustRight - adjustedPoints[i].X) / ((AdjustWidth * 1.0)) * this.ace);
                            }
                            // The height rescale pivots on AdjustTop, which matches the fixed top.
                            if ((CurrHeight >= this.acf && AdjustHeight >= this.acf) || (CurrHeight < this.acf && AdjustHeight >= CurrHeight))
                            {
                                pointerY = adjustedPoints[i].Y;
                            }
                            else if (CurrHeight < this.acf && AdjustHeight <= CurrHeight)
                            {
                                pointerY = Convert.ToInt32(AdjustTop + (adjustedPoints[i].Y - AdjustTop) / ((AdjustHeight * 1.0)) * CurrHeight);
                            }
                            else if (CurrHeight >= this.acf && AdjustHeight <= this.acf)
                            {
                                pointerY = Convert.ToInt32(AdjustTop + (adjustedPoints[i].Y - AdjustTop) / ((AdjustHeight * 1.0)) * this.acf);
                            }
                            ctrlPoints.Add(new System.Drawing.Point(pointerX, pointerY));
                        }
                    }
                    break;
                case 43://左下
                    // This case holds Left and Bottom fixed. calcX, shifted 10 back, is the new
                    // right edge, and calcY, shifted 10 forward, is the new top edge, so the
                    // top-right corner moves.
                    calcX = this.ts.bu((float)X) - 10;
                    calcY = this.ts.bv((float)Y) + 10;

                    if (this.ach)
                    {
                        if (this.aci >= 1)
                        {
                            // The right edge is limited to Left + min(Width, acc), with calcY set
                            // to Bottom - width/aci to keep the ratio.
                            if (acb.Width < acc && calcX <= acb.Left + acb.Width)
                            {
                                calcX = acb.Left + acb.Width;
                                calcY = (float)(acb.Bottom - acb.Width / this.aci);
                            }
                            else if (acb.Width >= acc && calcX <= acb.Left + acc)
                            {
                                calcX = acb.Left + acc;
                                calcY = (float)(acb.Bottom - acc / this.aci);
                            }
                            if (acb.Width < acc && calcY >= Convert.ToInt32(acb.Bottom - acb.Width / this.aci))
                            {
                                calcY = (float)(acb.Bottom - acb.Width / this.aci);
                                calcX = acb.Left + acb.Width;
                            }
                            else if (acb.Width >= acc && calcY >= Convert.ToInt32(acb.Bottom - acc / this.aci))
                            {
                                calcY = (float)(acb.Bottom - acc / this.aci);
                                calcX = acb.Left + acc;
                            }
                            // X had -10 and Y had +10 at the start of the case, and adding 10 and
                            // subtracting 10 undo that.
                            sideX = this.ts.bw(calcX + 10);
                            sideY = this.ts.bx(calcY - 10);

                            // Moving right of the mouse-down point and moving up from it both give
                            // positive offsets and grow the box.
                            calcOffSetX = (sideX - oldCtrlPoint.X) / tp.fZoomRatioX * (acb.Width * 1.0 / (acb.Width + acb.Height));

                            calcOffSetY = (oldCtrlPoint.Y - sideY) / tp.fZoomRatioY * (acb.Height * 1.0 / (acb.Width + acb.Height));

                            adjdtedWdith = acb.Width + calcOffSetX + calcOffSetY;

                            adjustHeightTmp = (float)(adjdtedWdith / this.aci);
                            for (int i = 0; i < PointArray.Length; i++)
                            {
                                // X scales about Left and Y about Bottom, which are the fixed
                                // sides.
                                pointerX = Convert.ToInt32(acb.Left + (PointArray[i].X - acb.Left) / ((acb.Width * 1.0)) * (adjdtedWdith));//可以设置参数
                                pointerY = Convert.ToInt32(acb.Bottom - (acb.Bottom - PointArray[i].Y) / ((acb.Height * 1.0)) * (adjustHeightTmp));//可以设置参数
                                adjustedPoints.Add(new System.Drawing.Point(pointerX, pointerY));

                            }
                        }
                        else
                        {
                            // Height drives here. The top edge is limited to Bottom - min(Height,
                            // acd), and calcX is kept at Left + height*aci.
                            if (acb.Height < acd && calcX <= Convert.ToInt32(acb.Left + acb.Height * this.aci))
                            {
                                calcX = (float)(acb.Left + acb.Height * this.aci);
                                calcY = acb.Bottom - acb.Height;
                            }
                            else if (acb.Height >= acd && calcX <= Convert.ToInt32(acb.Left + acd * this.aci))
                            {
                                calcX = (float)(acb.Left + acd * this.aci);
                                calcY = acb.Bottom - acd;
                            }

                            if (acb.Height < acd && calcY >= acb.Bottom - acb.Height)
                            {
                                calcY = acb.Bottom - acb.Height;
                                calcX = (float)(acb.Left + acb.Height * this.aci);
                            }
                            else if (acb.Height >= acd && calcY >= acb.Bottom - acd)
                            {
                                calcY = acb.Bottom - acd;
                                calcX = (float)(acb.Left + acd * this.aci);
                            }
                            sideX = this.ts.bw(calcX + 10);
                            sideY = this.ts.bx(calcY - 10);

                            calcOffSetX = (sideX - oldCtrlPoint.X) / tp.fZoomRatioX * (acb.Width * 1.0 / (acb.Width + acb.Height));

                            calcOffSetY = (oldCtrlPoint.Y - sideY) / tp.fZoomRatioY * (acb.Height * 1.0 / (acb.Width + acb.Height));

                            // adjdtedWdith is the new height, and the width is derived as
                            // height*aci.
                            adjdtedWdith = acb.Height + calcOffSetX + calcOffSetY;
                            adjustHeightTmp = (float)(adjdtedWdith * this.aci);
                            for (int i = 0; i < PointArray.Length; i++)
                            {
                                pointerY = Convert.ToInt32(acb.Bottom - (acb.Bottom - PointArray[i].Y) / ((acb.Height * 1.0)) * (adjdtedWdith));//可以设置参数
                                pointerX = Convert.ToInt32(acb.Left + (PointArray[i].X - acb.Left) / ((acb.Width * 1.0)) * (adjustHeightTmp));//可以设置参数
                                adjustedPoints.Add(new System.Drawing.Point(pointerX, pointerY));

                            }
                        }
                    }
                    else
                    {
                        // The free drag clamps the right edge and the top edge independently, and
                        // only when BeyondBound is clear.
                        if (!this.BeyondBound)
                        {
                            if (acb.Width < acc && calcX <= acb.Left + acb.Width)
                            {
                                calcX = acb.Left + acb.Width;
                            }
                            else if (acb.Width >= acc && calcX <= acb.Left + acc)
                            {
                                calcX = acb.Left + acc;
                            }
                        }

                        if (!this.BeyondBound)
                        {
                            if (acb.Height < acd && calcY >= acb.Bottom - acb.Height)
                            {
                                calcY = acb.Bottom - acb.Height;
                            }
                            else if (acb.Height >= acd && calcY >= acb.Bottom - acd)
                            {
                                calcY = acb.Bottom - acd;
                            }
                        }

                        for (int i = 0; i < PointArray.Length; i++)
                        {
                            // A point at (Right, Top) maps to (calcX, calcY), while points on Left
                            // and Bottom keep their place.
                            pointerX = Convert.ToInt32((PointArray[i].X - acb.Left) / ((acb.Width * 1.0)) * (calcX - acb.Left) + acb.Left);//可以设置参数
                            pointerY = Convert.ToInt32(acb.Bottom - (acb.Bottom - PointArray[i].Y) / ((acb.Height * 1.0)) * (acb.Bottom - calcY));//可以设置参数
                            adjustedPoints.Add(new System.Drawing.Point(pointerX, pointerY));

                        }
                    }
                    GetEditObjectRegion(adjustedPoints, ref AdjustLeft, ref AdjustRight, ref AdjustTop, ref AdjustBottom);
                    AdjustWidth = AdjustRight - AdjustLeft;
                    if (AdjustWidth <= 0)
                    {
                        AdjustWidth = 1;
                    }

                    AdjustHeight = AdjustBottom - AdjustTop;
                    if (AdjustHeight <= 0)
                    {
                        AdjustHeight = 1;
                    }
                    // The points are copied as they are when BeyondBound is clear. Otherwise each
                    // axis is tested below.
                    if (!this.BeyondBound)
                    {
                        for (int i = 0; i < PointArray.Length; i++)
                        {
                            ctrlPoints.Add(new System.Drawing.Point(adjustedPoints[i].X, adjustedPoints[i].Y));
                        }
                    }
                    else
                    {
                        for (int i = 0; i < PointArray.Length; i++)
                        {
                            // The width rescale pivots on AdjustLeft here, and the height rescale
                            // below pivots on AdjustBottom, which matches the fixed corner.
                            if ((CurrWidth >= this.ace && AdjustWidth >= this.ace) || (CurrWidth < this.ace && AdjustWidth >= CurrWidth))
                            {
                                pointerX = adjustedPoints[i].X;
                            }
                            else if (CurrWidth < this.ace && AdjustWidth <= CurrWidth)
                            {
                                pointerX = Convert.ToInt32(AdjustLeft + (adjustedPoints[i].X - AdjustLeft) / ((AdjustWidth * 1.0)) * CurrWidth);
                            }
                            else if (CurrWidth >= this.ace && AdjustWidth <= this.ace)
                            {
                                pointerX = Convert.ToInt32(AdjustLeft + (adjustedPoints[i].X - AdjustLeft) / ((AdjustWidth * 1.0)) * this.ace);
                            }
                            if ((CurrHeight >= this.acf && AdjustHeight >= this.acf) || (CurrHeight < this.acf && AdjustHeight >= CurrHeight))
                            {
                                pointerY = adjustedPoints[i].Y;
                            }
                            else if (CurrHeight < this.acf && AdjustHeight <= CurrHeight)
                            {
                                pointerY = Convert.ToInt32(AdjustBottom - (AdjustBottom - adjustedPoints[i].Y) / ((AdjustHeight * 1.0)) * CurrHeight);
                            }
                            else if (CurrHeight >= this.acf && AdjustHeight <= this.acf)
                            {
                                pointerY = Convert.ToInt32(AdjustBottom - (AdjustBottom - adjustedPoints[i].Y) / ((AdjustHeight * 1.0)) * this.acf);
                            }
                            ctrlPoints.Add(new System.Drawing.Point(pointerX, pointerY));
                        }
                    }
                    break;
                case 44://右下
                    // Left and Top stay fixed. Both converted coordinates are shifted 10 back and
                    // are taken as the new right and bottom edges.
                    calcX = this.ts.bu((float)X) - 10;
                    calcY = this.ts.bv((float)Y) - 10;

                    if (this.ach)
                    {
                        if (this.aci >= 1)
                        {
                            // Width drives here. The right edge is limited to Left + min(Width,
                            // acc), and calcY follows as Top + width/aci.
                            if (acb.Width < acc && calcX <= acb.Left + acb.Width)
                            {
                                calcX = acb.Left + acb.Width;
                                calcY = (float)(acb.Top + acb.Width / this.aci);
                            }
                            else if (acb.Width >= acc && calcX <= acb.Left + acc)
                            {
                                calcX = acb.Left + acc;
                                calcY = (float)(acb.Top + acc / this.aci);
                            }
                            if (acb.Width < acc && calcY <= Convert.ToInt32(acb.Top + acb.Width / this.aci))
                            {
                                calcY = (float)(acb.Top + acb.Width / this.aci);
                                calcX = acb.Left + acb.Width;
                            }
                            else if (acb.Width >= acc && calcY <= Convert.ToInt32(acb.Top + acc / this.aci))
                            {
                                calcY = (float)(acb.Top + acc / this.aci);
                                calcX = acb.Left + acc;
                            }
                            // Both shifts of -10 are undone by adding 10 before the conversion.
                            sideX = this.ts.bw(calcX + 10);
                            sideY = this.ts.bx(calcY + 10);

                            // Moving right and moving down from the mouse-down point both grow the
                            // box, so both offsets subtract oldCtrlPoint.
                            calcOffSetX = (sideX - oldCtrlPoint.X) / tp.fZoomRatioX * (acb.Width * 1.0 / (acb.Width + acb.Height));

                            calcOffSetY = (sideY - oldCtrlPoint.Y) / tp.fZoomRatioY * (acb.Height * 1.0 / (acb.Width + acb.Height));

                            // Example: Width=120, Height=80, both zoom ratios 2, and sideX and
                            // sideY lie 40 and 20 beyond the mouse-down point. The offsets are
                            // 40/2*120/200 = 12 and 20/2*80/200 = 4, so the new width is 136, and
                            // with aci=1.5 the height is about 90.67.
                            adjdtedWdith = acb.Width + calcOffSetX + calcOffSetY;

                            adjustHeightTmp = (float)(adjdtedWdith / this.aci);

                            for (int i = 0; i < PointArray.Length; i++)
                            {
                                // X scales about Left and Y about Top.
                                pointerX = Convert.ToInt32(acb.Left + (PointArray[i].X - acb.Left) / ((acb.Width * 1.0)) * (adjdtedWdith));//可以设置参数
                                pointerY = Convert.ToInt32(acb.Top + (PointArray[i].Y - acb.Top) / ((acb.Height * 1.0)) * adjustHeightTmp);//可以设置参数
                                adjustedPoints.Add(new System.Drawing.Point(pointerX, pointerY));

                            }

                        }
                        else
                        {
                            // Height drives here. The bottom edge is limited to Top + min(Height,
                            // acd), and calcX is kept at Left + height*aci.
                            if (acb.Height < acd && calcX <= Convert.ToInt32(acb.Left + acb.Height * this.aci))
                            {
                                calcX = (float)(acb.Left + acb.Height * this.aci);
                                calcY = acb.Top + acb.Height;
                            }
                            else if (acb.Height >= acd && calcX <= Convert.ToInt32(acb.Left + acd * this.aci))
                            {
                                calcX = (float)(acb.Left + acd * this.aci);
                                calcY = acb.Top + acd;
                            }

                            if (acb.Height < acd && calcY <= acb.Top + acb.Height)
                            {
                                calcY = acb.Top + acb.Height;
                                calcX = (float)(acb.Left + acb.Height * this.aci);
                            }
                            else if (acb.Height >= acd && calcY <= acb.Top + acd)
                            {
                                calcY = acb.Top + acd;
                                calcX = (float)(acb.Left + acd * this.aci);
                            }
                            sideX = this.ts.bw(calcX + 10);
                            sideY = this.ts.bx(calcY + 10);

                            calcOffSetX = (sideX - oldCtrlPoint.X) / tp.fZoomRatioX * (acb.Width * 1.0 / (acb.Width + acb.Height));

                            calcOffSetY = (sideY - oldCtrlPoint.Y) / tp.fZoomRatioY * (acb.Height * 1.0 / (acb.Width + acb.Height));

                            // adjdtedWdith is the new height, and adjustHeightTmp on the next line
                            // is the width derived as height*aci.
                            adjdtedWdith = acb.Height + calcOffSetX + calcOffSetY;

                            adjustHeightTmp = (float)(adjdtedWdith * this.aci);
                            for (int i = 0; i < PointArray.Length; i++)
                            {
                                pointerY = Convert.ToInt32(acb.Top + (PointArray[i].Y - acb.Top) / ((acb.Height * 1.0)) * (adjdtedWdith));//可以设置参数
                                pointerX = Convert.ToInt32(acb.Left + (PointArray[i].X - acb.Left) / ((acb.Width * 1.0)) * (adjustHeightTmp));//可以设置参数
                                adjustedPoints.Add(new System.Drawing.Point(pointerX, pointerY));

                            }
                        }
                    }
                    else
                    {
                        // The free drag clamps the right edge and the bottom edge on their own,
                        // and only when BeyondBound is clear.
                        if (!this.BeyondBound)
                        {
                            if (acb.Width < acc && calcX <= acb.Left + acb.Width)
                            {
                                calcX = acb.Left + acb.Width;
                            }
                            else if (acb.Width >= acc && calcX <= acb.Left + acc)
                            {
                                calcX = acb.Left + acc;
                            }
                        }

                        if (!this.BeyondBound)
                        {
                            if (acb.Height < acd && calcY <= acb.Top + acb.Height)
                            {
                                calcY = acb.Top + acb.Height;
                            }
                            else if (acb.Height >= acd && calcY <= acb.Top + acd)
                            {
                                calcY = acb.Top + acd;
                            }
                        }

                        for (int i = 0; i < PointArray.Length; i++)
                        {
                            // A point at (Right, Bottom) maps to (calcX, calcY). Points on Left
                            // and Top stay put.
                            pointerX = Convert.ToInt32((PointArray[i].X - acb.Left) / ((acb.Width * 1.0)) * (calcX - acb.Left) + acb.Left);//可以设置参数
                            pointerY = Convert.ToInt32((PointArray[i].Y - acb.Top) / ((acb.Height * 1.0)) * (calcY - acb.Top) + acb.Top);//可以设置参数
                            adjustedPoints.Add(new System.Drawing.Point(pointerX, pointerY));
                        }
                    }

                    GetEditObjectRegion(adjustedPoints, ref AdjustLeft, ref AdjustRight, ref AdjustTop, ref AdjustBottom);
                    AdjustWidth = AdjustRight - AdjustLeft;
                    if (AdjustWidth <= 0)
                    {
                        AdjustWidth = 1;
                    }
                    AdjustHeight = AdjustBottom - AdjustTop;
                    if (AdjustHeight <= 0)
                    {
                        AdjustHeight = 1;
                    }
                    // As for the other corners, the points are copied unchanged when BeyondBound
                    // is clear.
                    if (!this.BeyondBound)
                    {
                        for (int i = 0; i < PointArray.Length; i++)
                        {
                            ctrlPoints.Add(new System.Drawing.Point(adjustedPoints[i].X, adjustedPoints[i].Y));
                        }
                    }
                    else
                    {
                        for (int i = 0; i < PointArray.Length; i++)
                        {
                            // Both rescales pivot on AdjustLeft and AdjustTop, so the fixed
                            // top-left corner stays where it is.
                            if ((CurrWidth >= this.ace && AdjustWidth >= this.ace) || (CurrWidth < this.ace && AdjustWidth >= CurrWidth))
                            {
                                pointerX = adjustedPoints[i].X;
                            }
                            else if (CurrWidth < this.ace && AdjustWidth <= CurrWidth)
                            {
                                pointerX = Convert.ToInt32(AdjustLeft + (adjustedPoints[i].X - AdjustLeft) / ((AdjustWidth * 1.0)) * CurrWidth);
                            }
                            else if (CurrWidth >= this.ace && AdjustWidth <= this.ace)
                            {
                                pointerX = Convert.ToInt32(AdjustLeft + (adjustedPoints[i].X - AdjustLeft) / ((AdjustWidth * 1.0)) * this.ace);
                            }
                            if ((CurrHeight >= this.acf && AdjustHeight >= this.acf) || (CurrHeight < this.acf && AdjustHeight >= CurrHeight))
                            {
                                pointerY = adjustedPoints[i].Y;
                            }
                            else if (CurrHeight < this.acf && AdjustHeight <= CurrHeight)
                            {
                                pointerY = Convert.ToInt32(AdjustTop + (adjustedPoints[i].Y - AdjustTop) / ((AdjustHeight * 1.0)) * CurrHeight);
                            }
                            else if (CurrHeight >= this.acf && AdjustHeight <= this.acf)
                            {
                                pointerY = Convert.ToInt32(AdjustTop + (adjustedPoints[i].Y - AdjustTop) / ((AdjustHeight * 1.0)) * this.acf);
                            }
                            ctrlPoints.Add(new System.Drawing.Point(pointerX, pointerY));
                        }
                    }
                    break;
                // Any other ux value leaves both lists empty.
                default:
                    break;
            }
            // When a case ran, the list holds PointArray.Length points in DrawPoints order.
            // Otherwise it holds none.
            return ctrlPoints;
        }
        #endregion
    }
}
