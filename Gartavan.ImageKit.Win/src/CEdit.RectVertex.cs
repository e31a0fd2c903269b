/*
 * Computes the two opposite corners an image rectangle takes while one of its edge or corner
 * handles is dragged, and returns them as a new two-point list. The handle code in ux picks an
 * anchor side or corner of acb. The mouse coordinate goes through ts.bu or ts.bv, moves 10 units
 * toward that anchor, is clamped with acc or acd, and becomes a scale factor s: the distance from
 * the anchor to that position divided by acb's width or height. Coordinates then map as anchor +
 * (coordinate - anchor) * s and are held to a minimum span through acf or ace. When the object
 * keeps its aspect ratio, the other axis is rebuilt from the stored ratio around the centre. When
 * the object's Angle lies within 45 degrees of 90 or 270, a rotated branch scales the other axis
 * about the centre and slides the box instead.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;

namespace Gartavan.ImageKit.Win
{
   public partial class CEdit:IDisposable
   {
       /// <summary>
       /// 获得调整图像矩形尺寸时矩形的顶点
       /// </summary>
       /// <param name="p_EditObjectIndex">图像矩形Edit</param>
       /// <param name="_mousePointX">鼠标坐标X</param>
       /// <param name="_mousePointY">鼠标坐标Y</param>
       /// <returns></returns>
       private List<Point> GetRectVertex(int p_EditObjectIndex, int _mousePointX, int _mousePointY)
       {
           // The object is looked up by index in tx. Its DrawPoints, AspectRatio and Angle drive
           // every branch below, and this method writes nothing back to it.
           EDIT_OBJECT _eo = tx[p_EditObjectIndex];
           List<Point> pts_list = new List<Point>();
           // Only entries 0 and 1 are read, so the array must hold at least two points or the
           // indexing throws IndexOutOfRangeException. Point 0 serves as the first corner and
           // point 1 as the opposite one throughout.
           Point[] _pts = _eo.DrawPoints;

           // This is width over height of the original rectangle; 300 by 200 gives 1.5. The *1.0
           // makes the division double, so a zero height yields infinity or NaN here rather than
           // an exception. Only the aspect-locked branches read this value.
           var aspectRatio = (_eo.DrawPoints[1].X - _eo.DrawPoints[0].X)*1.0/
                             (_eo.DrawPoints[1].Y - _eo.DrawPoints[0].Y);
           // These are scratch values for the rotated branches: where the centre lands under an
           // anchor mapping, and how far it moved from where it was.
           double _dx = 0.0d;
           double _dy = 0.0d;
           double _dw = 0.0d;
           double _dh = 0.0d;
           // This is the midpoint of the two stored corners; (150,200) and (450,400) give
           // (300,300). It comes from the original points, so every span rebuilt around it stays
           // centred where the rectangle was before the drag.
           PointF _centerPoint = new PointF((float)(_pts[0].X + (_pts[1].X - _pts[0].X) / 2.0), (float)(_pts[0].Y + (_pts[1].Y - _pts[0].Y) / 2.0));
           bool _wh = false;

           // The flag is set when the angle, reduced modulo 360 and made positive, lies strictly
           // between 45 and 135 or between 225 and 315. Angles of 90, -90 and 450 all qualify,
           // while 0, 45 and 180 do not. The rotated branches then treat a horizontal drag as
           // changing the height and a vertical drag as changing the width.
           if (Math.Abs(_eo.Angle % 360) > 45 && Math.Abs(_eo.Angle % 360) < 135 || Math.Abs(_eo.Angle % 360) > 225 && Math.Abs(_eo.Angle % 360) < 315)
           {
               _wh = true;
           }

           // In the aspect-locked branches, _offsetX1 holds the rebuilt width and _offsetX2 the
           // rebuilt height. _x1, _y1 and _x2, _y2 become the two returned corners.
           double _offsetX1 = 0.0;
           double _offsetX2 = 0.0;
           int _x1 = 0;
           int _x2 = 0;
           int _y1 = 0;
           int _y2 = 0;
           float _curX, _curY;
           // ux selects the handle. Cases 21 and 22 scale horizontally about acb.Right and
           // acb.Left. Cases 31 and 32 scale vertically about acb.Bottom and acb.Top. Cases 41 to
           // 44 combine both, anchored at Right-Bottom, Right-Top, Left-Bottom and Left-Top in
           // that order.
           switch (ux)
           {
               case 21:
                   // The mouse X goes through ts.bu and then moves 10 units toward acb.Right, the
                   // anchor this case scales about.
                   _curX = ts.bu(_mousePointX) + 10;
                   // Clamps the dragged position so the scale factor can't fall below the minimum.
                   // When the panel is narrower than acc, the limit is Right - Width, which
                   // is the panel's left edge. Otherwise the limit keeps at least acc
                   // between curX and the right edge.
                   if (acb.Width < acc && _curX >= acb.Right - acb.Width)
                   {
                       // After this clamp, Right - curX equals Width, so the scale factor below is
                       // exactly 1 and the rectangle keeps its size instead of shrinking.
                       _curX = acb.Right - acb.Width;
                   }
                   else if (acb.Width >= acc && _curX >= acb.Right - acc)
                   {
                       // Here the factor becomes acc / Width, the smallest this case allows; a
                       // Width of 400 and an acc of 100 give 0.25.
                       _curX = acb.Right - acc;
                   }


                   // With _eo.AspectRatio set, only the X span is scaled directly and the height
                   // is rebuilt from aspectRatio. The rotated flag _wh plays no part in this
                   // branch.
                   if (_eo.AspectRatio)
                   {
                       // Each X maps as Right - (Right - x) * s, with s = (Right - curX) / Width.
                       // Right 500, Width 400 and curX 180 give s 0.8, so x 150 becomes 220 and x
                       // 450 becomes 460, a width of 240 from 300. Convert.ToInt32 rounds halves
                       // to even. A zero Width hands it an infinity or NaN, which throws
                       // OverflowException.
                       _x1 = Convert.ToInt32((acb.Right) - ((acb.Right - _pts[0].X) / ((acb.Width) * 1.0)) * ((acb.Right) - _curX));
                       _x2 = Convert.ToInt32((acb.Right) - ((acb.Right - _pts[1].X) / ((acb.Width) * 1.0)) * ((acb.Right) - _curX));
                       // This is the minimum-width rule, keeping x2, the corner nearer the anchor.
                       // A rectangle already narrower than acf cannot get narrower than it was;
                       // otherwise the width cannot go below acf. With acf 50, a 30-wide box
                       // shrunk to 25 is reset to 30, and a 300-wide box shrunk to 40 is set to
                       // 50. Growth is not limited here.
                       if ((_pts[1].X - _pts[0].X) < acf && (_x2 - _x1) <= (_pts[1].X - _pts[0].X))
                       {
                           _x1 = _x2 - (_pts[1].X - _pts[0].X);
                       }
                       else if ((_pts[1].X - _pts[0].X) >= acf && (_x2 - _x1) <= acf)
                       {
                           _x1 = _x2 - acf;
                       }

                       // The new height is width / ratio, laid out so the vertical centre stays
                       // put. A width of 240 with ratio 1.5 gives 160, and centre Y 300 puts y1 at
                       // 220 and y2 at 380. Because y1 is already an integer, y2 - y1 equals the
                       // height rounded.
                       _offsetX2 = (_x2 - _x1) / aspectRatio;
                       _y1 = Convert.ToInt32(_centerPoint.Y - (_offsetX2 / 2.0));
                       _y2 = Convert.ToInt32(_y1 + _offsetX2);


                   }
                   else
                   {

                       // This is the rotated case, where a horizontal drag changes the rectangle's
                       // height instead. The X span keeps its width and only slides with the
                       // scaled centre, while the Y span is scaled by the same s about the centre.
                       if (_wh)
                       {
                           // _dx is where the centre X lands under the same Right mapping, and _dw
                           // is minus that movement, so subtracting _dw moves both X values by the
                           // centre's shift. With Right 500, s 0.8 and centre X 300, the centre
                           // maps to 340, so the box slides right by 40 at unchanged width.
                           _dx = (acb.Right - (acb.Right - _centerPoint.X) / ((acb.Width) * 1.0) * ((acb.Right) - _curX));
                           _dw = _centerPoint.X - _dx;

                           _x1 = Convert.ToInt32((_pts[0].X) - _dw);
                           _x2 = Convert.ToInt32((_pts[1].X) - _dw);

                           // The Y values go through the same Right-anchored mapping, and adding
                           // _dh cancels the anchor out, leaving centreY + (y - centreY) * s. With
                           // s 0.8 and centre 300, y 200 and 400 become 220 and 380.
                           _dy = (acb.Right - (acb.Right - _centerPoint.Y) / ((acb.Width) * 1.0) * ((acb.Right) - _curX));
                           _dh = _centerPoint.Y - _dy;

                           _y1 = Convert.ToInt32((acb.Right) - ((acb.Right - _pts[0].Y) / ((acb.Width) * 1.0)) * ((acb.Right) - _curX) + _dh);
                           _y2 = Convert.ToInt32((acb.Right) - ((acb.Right - _pts[1].Y) / ((acb.Width) * 1.0)) * ((acb.Right) - _curX) + _dh);

                           // The minimum here applies to the Y span and uses acf, the limit paired
                           // with the horizontal drag. A clamped span is rebuilt symmetrically
                           // around the centre, so this branch keeps the vertical centre, up to
                           // rounding.
                           if ((_pts[1].Y - _pts[0].Y) < acf && (_y2 - _y1) <= (_pts[1].Y - _pts[0].Y))
                           {
                               _y1 = Convert.ToInt32(_centerPoint.Y - ((_pts[1].Y - _pts[0].Y) / 2.0));
                               _y2 = Convert.ToInt32(_centerPoint.Y + ((_pts[1].Y - _pts[0].Y) / 2.0));
                           }
                           else if ((_pts[1].Y - _pts[0].Y) >= acf && (_y2 - _y1) <= acf)
                           {
                               _y1 = Convert.ToInt32(_centerPoint.Y - (acf / 2.0));
                               _y2 = Convert.ToInt32(_centerPoint.Y + (acf / 2.0));
                           }
                       }
                       else
                       {
                           // This is the unrotated, unlocked case. X scales about acb.Right
                           // exactly as in the aspect-locked branch, with the same minimum-width
                           // rule keeping x2.
                           _x1 = Convert.ToInt32((acb.Right) - ((acb.Right - _pts[0].X) / ((acb.Width) * 1.0)) * ((acb.Right) - _curX));
                           _x2 = Convert.ToInt32((acb.Right) - ((acb.Right - _pts[1].X) / ((acb.Width) * 1.0)) * ((acb.Right) - _curX));

                           if ((_pts[1].X - _pts[0].X) < acf && (_x2 - _x1) <= (_pts[1].X - _pts[0].X))
                           {
                               _x1 = _x2 - (_pts[1].X - _pts[0].X);
                           }
                           else if ((_pts[1].X - _pts[0].X) >= acf && (_x2 - _x1) <= acf)
                           {
                               _x1 = _x2 - acf;
                           }


                           // The Y span is copied unchanged, so this handle never moves the top or
                           // bottom in this branch.
                           _y1 = Convert.ToInt32(_pts[0].Y);
                           _y2 = Convert.ToInt32(_pts[1].Y);
                       }
                   }


                   break;
               case 22:
                   // The mirror of the left-edge case, with the panel's left edge as the anchor.
                   // The offset is -10 and the clamp keeps curX at least acc, or the panel
                   // width, to the right of Left.
                   _curX = ts.bu(_mousePointX) - 10;
                   // This clamp mirrors the earlier one on the Left side. Clamping to Left + Width
                   // makes s exactly 1, and clamping to Left + acc gives s = acc / Width.
                   if (acb.Width < acc && _curX <= acb.Left + acb.Width)
                   {
                       _curX = acb.Left + acb.Width;
                   }
                   else if (acb.Width >= acc && _curX <= acb.Left + acc)
                   {
                       _curX = acb.Left + acc;
                   }


                   if (_eo.AspectRatio)
                   {
                       // Each X maps as Left + (x - Left) * s, with s = (curX - Left) / Width.
                       // Left 100, Width 400 and curX 420 give s 0.8, so x 150 becomes 140 and x
                       // 450 becomes 380, a width of 240.
                       _x1 = Convert.ToInt32(((((_pts[0].X) - (acb.Left)) / ((acb.Width) * 1.0)) * ((_curX) - (acb.Left))) + (acb.Left));
                       _x2 = Convert.ToInt32(((((_pts[1].X) - (acb.Left)) / ((acb.Width) * 1.0)) * ((_curX) - (acb.Left))) + (acb.Left));
                       // This is the same minimum-width rule as case 21, but here x1, the corner
                       // nearer the Left anchor, is kept and x2 is moved.
                       if ((_pts[1].X - _pts[0].X) < acf && (_x2 - _x1) <= (_pts[1].X - _pts[0].X))
                       {
                           _x2 = Convert.ToInt32(_x1 + (_pts[1].X - _pts[0].X));
                       }
                       else if ((_pts[1].X - _pts[0].X) >= acf && (_x2 - _x1) <= acf)
                       {
                           _x2 = Convert.ToInt32(_x1 + acf);
                       }

                       // The height is rebuilt from the ratio around the original centre Y,
                       // exactly as in case 21.
                       _offsetX2 = (_x2 - _x1) / aspectRatio;
                       _y1 = Convert.ToInt32(_centerPoint.Y - (_offsetX2 / 2.0));
                       _y2 = Convert.ToInt32(_y1 + _offsetX2);



                   }
                   else
                   {
                       // This is the rotated case with the Left anchor: X slides by the centre's
                       // shift, and Y scales about the centre by s.
                       if (_wh)
                       {
                           // Here _dw is the centre's movement itself, so it is added. With Left
                           // 100, s 0.8 and centre X 300, the centre maps to 260 and the box
                           // slides left by 40.
                           _dx = ((_centerPoint.X - (acb.Left)) / ((acb.Width) * 1.0)) * ((_curX) - (acb.Left)) + (acb.Left);
                           _dw = _dx - _centerPoint.X;

                           _x1 = Convert.ToInt32((_pts[0].X) + _dw);
                           _x2 = Convert.ToInt32((_pts[1].X) + _dw);

                           // As in case 21, the Left anchor cancels out of the Y mapping once _dh
                           // is added, leaving centreY + (y - centreY) * s.
                           _dy = ((_centerPoint.Y - (acb.Left)) / ((acb.Width) * 1.0)) * ((_curX) - (acb.Left)) + (acb.Left);
                           _dh = (_centerPoint.Y) - _dy;
                           _y1 = Convert.ToInt32((((_pts[0].Y) - (acb.Left)) / ((acb.Width) * 1.0)) * ((_curX) - (acb.Left)) + (acb.Left) + _dh);
                           _y2 = Convert.ToInt32((((_pts[1].Y) - (acb.Left)) / ((acb.Width) * 1.0)) * ((_curX) - (acb.Left)) + (acb.Left) + _dh);

                           // The Y minimum again uses acf and recentres the span on the centre Y,
                           // as in case 21's rotated branch.
                           if ((_pts[1].Y - _pts[0].Y) < acf && (_y2 - _y1) <= (_pts[1].Y - _pts[0].Y))
                           {
                               _y1 = Convert.ToInt32(_centerPoint.Y - ((_pts[1].Y - _pts[0].Y) / 2.0));
                               _y2 = Convert.ToInt32(_centerPoint.Y + ((_pts[1].Y - _pts[0].Y) / 2.0));
                           }
                           else if ((_pts[1].Y - _pts[0].Y) >= acf && (_y2 - _y1) <= acf)
                           {
                               _y1 = Convert.ToInt32(_centerPoint.Y - (acf / 2.0));
                               _y2 = Convert.ToInt32(_centerPoint.Y + (acf / 2.0));
                           }
                       }
                       else
                       {
                           // In the unrotated case, X scales about acb.Left with the minimum
                           // keeping x1, and Y is left as it was.
                           _x1 = Convert.ToInt32(((((_pts[0].X) - (acb.Left)) / ((acb.Width) * 1.0)) * ((_curX) - (acb.Left))) + (acb.Left));
                           _x2 = Convert.ToInt32(((((_pts[1].X) - (acb.Left)) / ((acb.Width) * 1.0)) * ((_curX) - (acb.Left))) + (acb.Left));

                           if ((_pts[1].X - _pts[0].X) < acf && (_x2 - _x1) <= (_pts[1].X - _pts[0].X))
                           {
                               _x2 = Convert.ToInt32(_x1 + (_pts[1].X - _pts[0].X));
                           }
                           else if ((_pts[1].X - _pts[0].X) >= acf && (_x2 - _x1) <= acf)
                           {
                               _x2 = Convert.ToInt32(_x1 + acf);
                           }


                           _y1 = _pts[0].Y;
                           _y2 = _pts[1].Y;
                       }

                   }
                   break;
               case 31:
                   // The vertical counterpart of the left-edge case, with the panel bottom as the
                   // anchor and curY clamped against acd. The panel height is now the
                   // divisor, so a zero height fails the same way a zero width does.
                   _curY = ts.bv(_mousePointY) + 10;

                   // Clamping to Bottom - Height gives s of exactly 1, and clamping to Bottom -
                   // acd gives s = acd / Height.
                   if (acb.Height < acd && _curY >= acb.Bottom - acb.Height)
                   {
                       _curY = acb.Bottom - acb.Height;
                   }
                   else if (acb.Height >= acd && _curY >= acb.Bottom - acd)
                   {
                       _curY = acb.Bottom - acd;
                   }


                   if (_eo.AspectRatio)
                   {
                       // Each Y maps as Bottom - (Bottom - y) * s, with s = (Bottom - curY) /
                       // Height. Bottom 600, Height 400 and curY 280 give s 0.8, so y 250 becomes
                       // 320 and y 550 becomes 560, a height of 240 from 300.
                       _y1 = Convert.ToInt32(acb.Bottom - (acb.Bottom - _pts[0].Y) / ((acb.Height) * 1.0) * (acb.Bottom - _curY));
                       _y2 = Convert.ToInt32(acb.Bottom - (acb.Bottom - _pts[1].Y) / ((acb.Height) * 1.0) * (acb.Bottom - _curY));
                       // Vertical spans are checked against ace and horizontal ones
                       // against acf. The pairing is used consistently across all
                       // the non-corner cases, so keep it when editing.
                       if ((_pts[1].Y - _pts[0].Y) < ace && (_y2 - _y1) <= (_pts[1].Y - _pts[0].Y))
                       {
                           // y2 is kept because it lies nearer the Bottom anchor, and y1 moves to
                           // restore the minimum height.
                           _y1 = Convert.ToInt32(_y2 - (_pts[1].Y - _pts[0].Y));
                       }
                       else if ((_pts[1].Y - _pts[0].Y) >= ace && (_y2 - _y1) <= ace)
                       {
                           _y1 = Convert.ToInt32(_y2 - ace);
                       }
                       // The width is height times the ratio, centred on the original centre X. A
                       // height of 240 with ratio 1.5 gives 360, so centre X 300 puts x1 at 120
                       // and x2 at 480.
                       _offsetX1 = (_y2 - _y1) * aspectRatio;

                       _x1 = Convert.ToInt32(_centerPoint.X - (_offsetX1 / 2.0));
                       _x2 = Convert.ToInt32(_x1 + _offsetX1);


                   }
                   else
                   {
                       // This is the rotated case for a vertical drag. The Y span slides with the
                       // centre's shift under the Bottom mapping, while the X span is scaled about
                       // the centre X by s.
                       if (_wh)
                       {
                           // _dh is minus the centre's vertical movement, so subtracting it slides
                           // both Y values by that amount without changing the height. With Bottom
                           // 600, s 0.8 and centre Y 300, the centre maps to 360, so Y shifts by
                           // +60.
                           _dy = acb.Bottom - (acb.Bottom - _centerPoint.Y) / ((acb.Height) * 1.0) * (acb.Bottom - _curY);
                           _dh = _centerPoint.Y - _dy;

                           _y1 = Convert.ToInt32((_pts[0].Y) - _dh);
                           _y2 = Convert.ToInt32((_pts[1].Y) - _dh);


                           // The X values go through the Bottom mapping, and _dw cancels the
                           // anchor, giving centreX + (x - centreX) * s; the value of Bottom does
                           // not affect the result.
                           _dx = (acb.Bottom - ((acb.Bottom - _centerPoint.X) / ((acb.Height) * 1.0)) * ((acb.Bottom - _curY)));
                           _dw = (_centerPoint.X) - _dx;
                           _x1 = Convert.ToInt32((acb.Bottom - ((acb.Bottom - _pts[0].X) / ((acb.Height) * 1.0)) * ((acb.Bottom - _curY)) + _dw));
                           _x2 = Convert.ToInt32((acb.Bottom - ((acb.Bottom - _pts[1].X) / ((acb.Height) * 1.0)) * ((acb.Bottom - _curY)) + _dw));


                           // The X minimum uses ace here, the limit paired with the vertical drag,
                           // and rebuilds the span symmetrically about the centre X.
                           if ((_pts[1].X - _pts[0].X) < ace && (_x2 - _x1) <= (_pts[1].X - _pts[0].X))
                           {
                               _x1 = Convert.ToInt32(_centerPoint.X - ((_pts[1].X - _pts[0].X) / 2.0));
                               _x2 = Convert.ToInt32(_centerPoint.X + ((_pts[1].X - _pts[0].X) / 2.0));
                           }
                           else if ((_pts[1].X - _pts[0].X) >= ace && (_x2 - _x1) <= ace)
                           {
                               _x1 = Convert.ToInt32(_centerPoint.X - (ace / 2.0));
                               _x2 = Convert.ToInt32(_centerPoint.X + (ace / 2.0));
                           }

                       }
                       else
                       {
                           // In the unrotated case, Y scales about acb.Bottom with y2 held by the
                           // minimum, and X is copied unchanged.
                           _y1 = Convert.ToInt32(acb.Bottom - (acb.Bottom - _pts[0].Y) / ((acb.Height) * 1.0) * (acb.Bottom - _curY));
                           _y2 = Convert.ToInt32(acb.Bottom - (acb.Bottom - _pts[1].Y) / ((acb.Height) * 1.0) * (acb.Bottom - _curY));

                           if ((_pts[1].Y - _pts[0].Y) < ace && (_y2 - _y1) <= (_pts[1].Y - _pts[0].Y))
                           {
                               _y1 = Convert.ToInt32(_y2 - (_pts[1].Y - _pts[0].Y));
                           }
                           else if ((_pts[1].Y - _pts[0].Y) >= ace && (_y2 - _y1) <= ace)
                           {
                               _y1 = Convert.ToInt32(_y2 - ace);
                           }
                           _x1 = _pts[0].X;
                           _x2 = _pts[1].X;
                       }
                   }
                   break;
               case 32:
                   // The position moves 10 units toward acb.Top, this case's anchor. The clamp
                   // below mirrors case 31: Top + Height gives s of 1, and Top + acd gives acd /
                   // Height.
                   _curY = ts.bv(_mousePointY) - 10;
                   if (acb.Height < acd && _curY <= acb.Top + acb.Height)
                   {
                       _curY = acb.Top + acb.Height;
                   }
                   else if (acb.Height >= acd && _curY <= acb.Top + acd)
                   {
                       _curY = acb.Top + acd;
                   }

                   if (_eo.AspectRatio)
                   {
                       // Each Y maps as Top + (y - Top) * s, with s = (curY - Top) / Height. Top
                       // 200, Height 400 and curY 520 give s 0.8, so y 250 becomes 240 and y 550
                       // becomes 480.
                       _y1 = Convert.ToInt32((((_pts[0].Y) - (acb.Top)) / ((acb.Height) * 1.0)) * ((_curY) - (acb.Top)) + (acb.Top));
                       _y2 = Convert.ToInt32((((_pts[1].Y) - (acb.Top)) / ((acb.Height) * 1.0)) * ((_curY) - (acb.Top)) + (acb.Top));
                       // For the minimum height, y1, the corner nearer the Top anchor, is kept and
                       // y2 is moved.
                       if ((_pts[1].Y - _pts[0].Y) < ace && (_y2 - _y1) <= (_pts[1].Y - _pts[0].Y))
                       {
                           _y2 = Convert.ToInt32(_y1 + (_pts[1].Y - _pts[0].Y));
                       }
                       else if ((_pts[1].Y - _pts[0].Y) >= ace && (_y2 - _y1) <= ace)
                       {
                           _y2 = Convert.ToInt32(_y1 + ace);
                       }

                       // The width is rebuilt as height times the ratio, centred on the original
                       // centre X as in case 31.
                       _offsetX1 = (_y2 - _y1) * aspectRatio;


                       _x1 = Convert.ToInt32(_centerPoint.X - (_offsetX1 / 2.0));
                       _x2 = Convert.ToInt32(_x1 + _offsetX1);



                   }
                   else
                   {




                       // This rotated case mirrors case 31: Y slides by the centre's shift under
                       // the Top mapping, and X scales about the centre by s.
                       if (_wh)
                       {
                           // Here _dh is the centre's movement itself and is added. Top 200, s 0.8
                           // and centre Y 300 map the centre to 280, so Y shifts by -20.
                           _dy = ((_centerPoint.Y - (acb.Top)) / ((acb.Height) * 1.0)) * ((_curY) - (acb.Top)) + (acb.Top);
                           _dh = _dy - _centerPoint.Y;
                           _y1 = Convert.ToInt32((_pts[0].Y) + _dh);
                           _y2 = Convert.ToInt32((_pts[1].Y) + _dh);


                           // The Top value cancels out once _dw is added, leaving centreX + (x -
                           // centreX) * s.
                           _dx = ((_centerPoint.X - (acb.Top)) / ((acb.Height) * 1.0)) * ((_curY) - (acb.Top)) + (acb.Top);
                           _dw = _centerPoint.X - _dx;
                           _x1 = Convert.ToInt32(((_pts[0].X) - (acb.Top)) / ((acb.Height) * 1.0) * ((_curY) - (acb.Top)) + (acb.Top) + _dw);
                           _x2 = Convert.ToInt32(((_pts[1].X) - (acb.Top)) / ((acb.Height) * 1.0) * ((_curY) - (acb.Top)) + (acb.Top) + _dw);

                           // The X minimum is checked against ace and recentred on the centre X,
                           // as in case 31.
                           if ((_pts[1].X - _pts[0].X) < ace && (_x2 - _x1) <= (_pts[1].X - _pts[0].X))
                           {
                               _x1 = Convert.ToInt32(_centerPoint.X - ((_pts[1].X - _pts[0].X) / 2.0));
                               _x2 = Convert.ToInt32(_centerPoint.X + ((_pts[1].X - _pts[0].X) / 2.0));
                           }
                           else if ((_pts[1].X - _pts[0].X) >= ace && (_x2 - _x1) <= ace)
                           {
                               _x1 = Convert.ToInt32(_centerPoint.X - (ace / 2.0));
                               _x2 = Convert.ToInt32(_centerPoint.X + (ace / 2.0));
                           }

                       }
                       else
                       {
                           // In the unrotated case, Y scales about acb.Top with y1 kept by the
                           // minimum, and X is copied from the original points.
                           _y1 = Convert.ToInt32((((_pts[0].Y) - (acb.Top)) / ((acb.Height) * 1.0)) * ((_curY) - (acb.Top)) + (acb.Top));
                           _y2 = Convert.ToInt32((((_pts[1].Y) - (acb.Top)) / ((acb.Height) * 1.0)) * ((_curY) - (acb.Top)) + (acb.Top));

                           if ((_pts[1].Y - _pts[0].Y) < ace && (_y2 - _y1) <= (_pts[1].Y - _pts[0].Y))
                           {
                               _y2 = Convert.ToInt32(_y1 + (_pts[1].Y - _pts[0].Y));
                           }
                           else if ((_pts[1].Y - _pts[0].Y) >= ace && (_y2 - _y1) <= ace)
                           {
                               _y2 = Convert.ToInt32(_y1 + ace);
                           }

                           _x1 = _pts[0].X;
                           _x2 = _pts[1].X;
                       }
                   }
                   break;
               case 41:

                   // For corner handles, ach hands the whole computation to rect.
                   // rect writes all four coordinates through the ref arguments, and none of the
                   // code below runs.
                   if (ach)
                   {
                       // rect receives the raw mouse coordinates, not the values from ts.bu or
                       // ts.bv.
                       rect(p_EditObjectIndex, _mousePointX, _mousePointY, ref _x1, ref _x2, ref _y1, ref _y2);
                   }
                   else
                   {
                       // Both axes move 10 units toward their anchors, Right and Bottom, and each
                       // is clamped on its own. This gives separate factors sx = (Right - curX) /
                       // Width and sy = (Bottom - curY) / Height.
                       _curX = ts.bu(_mousePointX) + 10;
                       _curY = ts.bv(_mousePointY) + 10;
                       if (acb.Width < acc && _curX >= acb.Right - acb.Width)
                       {
                           _curX = acb.Right - acb.Width;
                       }
                       else if (acb.Width >= acc && _curX >= acb.Right - acc)
                       {
                           _curX = acb.Right - acc;
                       }

                       if (acb.Height < acd && _curY >= acb.Bottom - acb.Height)
                       {
                           _curY = acb.Bottom - acb.Height;
                       }
                       else if (acb.Height >= acd && _curY >= acb.Bottom - acd)
                       {
                           _curY = acb.Bottom - acd;
                       }

                       // In the rotated corner case, each span is scaled about the centre by the
                       // factor of the other drag direction: Y by sx and X by sy. The whole box
                       // then slides by the centre's movement, under sy vertically and under sx
                       // horizontally. The steps reuse _dy, _dh, _dx and _dw in pairs, so each
                       // value is consumed before it is reassigned.
                       if (_wh)
                       {

                           // The first pass scales Y by sx about the centre, with the Right anchor
                           // cancelling out as in case 21's rotated branch.
                           _dy = (acb.Right - (acb.Right - _centerPoint.Y) / (acb.Width * 1.0) * ((acb.Right) - _curX));
                           _dh = _centerPoint.Y - _dy;

                           _y1 = Convert.ToInt32(acb.Right - (acb.Right - _pts[0].Y) / (acb.Width * 1.0) * (acb.Right - _curX) + _dh);
                           _y2 = Convert.ToInt32(acb.Right - (acb.Right - _pts[1].Y) / (acb.Width * 1.0) * (acb.Right - _curX) + _dh);

                           // The second pass sets _dh to minus the centre's movement under the
                           // Bottom mapping, and subtracting it slides the scaled span. With sx
                           // 0.8, sy 0.5, Bottom 600, Height 400 and centre Y 300, y 200..400
                           // first becomes 220..380, and then, with the centre mapped to 450,
                           // becomes 370..530.
                           _dy = (acb.Bottom - (acb.Bottom - _centerPoint.Y) / (acb.Height * 1.0) * ((acb.Bottom) - _curY));
                           _dh = _centerPoint.Y - _dy;

                           _y1 = Convert.ToInt32(_y1 - _dh);
                           _y2 = Convert.ToInt32(_y2 - _dh);


                           // X is scaled about the centre by sy through the Bottom mapping first,
                           // then slid by the centre's movement under the Right mapping with sx.
                           _dx = (acb.Bottom - (acb.Bottom - _centerPoint.X) / (acb.Height * 1.0) * ((acb.Bottom) - _curY));
                           _dw = (_centerPoint.X) - _dx;

                           _x1 = Convert.ToInt32((acb.Bottom) - (((acb.Bottom) - _pts[0].X) / (acb.Height * 1.0)) * ((acb.Bottom) - _curY) + _dw);
                           _x2 = Convert.ToInt32((acb.Bottom) - (((acb.Bottom) - _pts[1].X) / (acb.Height * 1.0)) * ((acb.Bottom) - _curY) + _dw);
                           _dx = (acb.Right - (acb.Right - _centerPoint.X) / (acb.Width * 1.0) * ((acb.Right) - _curX));
                           _dw = (_centerPoint.X) - _dx;
                           _x1 = Convert.ToInt32(_x1 - _dw);
                           _x2 = Convert.ToInt32(_x2 - _dw);

                           // Here the Y span, which the horizontal drag scales, is held by acf and
                           // the X span by ace, the reverse of the unrotated corner below. y2 and
                           // x2 are the values kept.
                           if ((_pts[1].Y - _pts[0].Y) < acf && (_y2 - _y1) <= (_pts[1].Y - _pts[0].Y))
                           {
                               _y1 = _y2 - (_pts[1].Y - _pts[0].Y);
                           }
                           else if ((_pts[1].Y - _pts[0].Y) >= acf && (_y2 - _y1) <= acf)
                           {
                               _y1 = _y2 - acf;
                           }
                           if ((_pts[1].X - _pts[0].X) < ace && (_x2 - _x1) <= (_pts[1].X - _pts[0].X))
                           {
                               _x1 = _x2 - (_pts[1].X - _pts[0].X);
                           }
                           else if ((_pts[1].X - _pts[0].X) >= ace && (_x2 - _x1) <= ace)
                           {
                               _x1 = _x2 - ace;
                           }
                       }
                       else
                       {
                           // In the unrotated corner case, X scales about Right by sx and Y about
                           // Bottom by sy. Each has its own minimum, acf for X and ace for Y,
                           // keeping x2 and y2.
                           _x1 = Convert.ToInt32(acb.Right - (acb.Right - _pts[0].X) / (acb.Width * 1.0) * (acb.Right - _curX));
                           _x2 = Convert.ToInt32(acb.Right - (acb.Right - _pts[1].X) / (acb.Width * 1.0) * (acb.Right - _curX));

                           if ((_pts[1].X - _pts[0].X) < acf && (_x2 - _x1) <= (_pts[1].X - _pts[0].X))
                           {
                               _x1 = _x2 - (_pts[1].X - _pts[0].X);
                           }
                           else if ((_pts[1].X - _pts[0].X) >= acf && (_x2 - _x1) <= acf)
                           {
                               _x1 = _x2 - acf;
                           }
                           _y1 = Convert.ToInt32(acb.Bottom - (acb.Bottom - _pts[0].Y) / (acb.Height * 1.0) * (acb.Bottom - _curY));
                           _y2 = Convert.ToInt32(acb.Bottom - (acb.Bottom - _pts[1].Y) / (acb.Height * 1.0) * (acb.Bottom - _curY));
                           if ((_pts[1].Y - _pts[0].Y) < ace && (_y2 - _y1) <= (_pts[1].Y - _pts[0].Y))
                           {
                               _y1 = Convert.ToInt32(_y2 - (_pts[1].Y - _pts[0].Y));
                           }
                           else if ((_pts[1].Y - _pts[0].Y) >= ace && (_y2 - _y1) <= ace)
                           {
                               _y1 = Convert.ToInt32(_y2 - ace);
                           }
                       }
                   }

                   break;
               case 42:

                   if (ach)
                   {
                       rect(p_EditObjectIndex, _mousePointX, _mousePointY, ref _x1, ref _x2, ref _y1, ref _y2);
                   }
                   else
                   {


                       // These are the Right and Top anchors. After the clamps, sx = (Right -
                       // curX) / Width and sy = (curY - Top) / Height.
                       _curX = ts.bu(_mousePointX) + 10;
                       _curY = ts.bv(_mousePointY) - 10;
                       if (acb.Width < acc && _curX >= acb.Right - acb.Width)
                       {
                           _curX = acb.Right - acb.Width;
                       }
                       else if (acb.Width >= acc && _curX >= acb.Right - acc)
                       {
                           _curX = acb.Right - acc;
                       }


                       if (acb.Height < acd && _curY <= acb.Top + acb.Height)
                       {
                           _curY = acb.Top + acb.Height;
                       }
                       else if (acb.Height >= acd && _curY <= acb.Top + acd)
                       {
                           _curY = acb.Top + acd;
                       }



                       // This is the same two-pass rotated scheme as case 41, with the vertical
                       // slide taken from the Top mapping instead of the Bottom one.
                       if (_wh)
                       {
                           _dy = (acb.Right - (acb.Right - _centerPoint.Y) / (acb.Width * 1.0) * ((acb.Right) - _curX));
                           _dh = _centerPoint.Y - _dy;

                           _y1 = Convert.ToInt32(acb.Right - (acb.Right - _pts[0].Y) / (acb.Width * 1.0) * (acb.Right - _curX) + _dh);
                           _y2 = Convert.ToInt32(acb.Right - (acb.Right - _pts[1].Y) / (acb.Width * 1.0) * (acb.Right - _curX) + _dh);

                           // _dh is the Top-mapped centre subtracted from the centre, so
                           // subtracting it again moves Y by the centre's vertical shift.
                           _dy = ((_centerPoint.Y - acb.Top) / (acb.Height * 1.0) * (_curY - acb.Top) + acb.Top);
                           _dh = _centerPoint.Y - _dy;

                           _y1 = Convert.ToInt32(_y1 - _dh);
                           _y2 = Convert.ToInt32(_y2 - _dh);

                           _dx = ((_centerPoint.X - acb.Top) / (acb.Height * 1.0) * (_curY - acb.Top) + acb.Top);
                           _dw = _centerPoint.X - _dx;

                           _x1 = Convert.ToInt32((((_pts[0].X) - acb.Top) / (acb.Height * 1.0)) * (_curY - acb.Top) + acb.Top + _dw);
                           _x2 = Convert.ToInt32((((_pts[1].X) - acb.Top) / (acb.Height * 1.0)) * (_curY - acb.Top) + acb.Top + _dw);
                           _dx = (acb.Right - (acb.Right - _centerPoint.X) / (acb.Width * 1.0) * ((acb.Right) - _curX));
                           _dw = (_centerPoint.X) - _dx;
                           _x1 = Convert.ToInt32(_x1 - _dw);
                           _x2 = Convert.ToInt32(_x2 - _dw);

                           // The rotated minimums check Y against acf keeping y1, and X against
                           // ace keeping x2, matching the Top and Right anchors.
                           if ((_pts[1].Y - _pts[0].Y) < acf && (_y2 - _y1) <= (_pts[1].Y - _pts[0].Y))
                           {
                               _y2 = _y1 + (_pts[1].Y - _pts[0].Y);
                           }
                           else if ((_pts[1].Y - _pts[0].Y) >= acf && (_y2 - _y1) <= acf)
                           {
                               _y2 = _y1 + acf;
                           }
                           if ((_pts[1].X - _pts[0].X) < ace && (_x2 - _x1) <= (_pts[1].X - _pts[0].X))
                           {
                               _x1 = _x2 - (_pts[1].X - _pts[0].X);
                           }
                           else if ((_pts[1].X - _pts[0].X) >= ace && (_x2 - _x1) <= ace)
                           {
                               _x1 = _x2 - ace;
                           }
                       }
                       else
                       {
                           // In the unrotated case, X scales about Right keeping x2 under acf,
                           // then Y scales about Top keeping y1 under ace.
                           _x1 = Convert.ToInt32((acb.Right - (acb.Right - (_pts[0].X)) / (acb.Width * 1.0) * ((acb.Right) - _curX)));
                           _x2 = Convert.ToInt32((acb.Right - (acb.Right - (_pts[1].X)) / (acb.Width * 1.0) * ((acb.Right) - _curX)));
                           if ((_pts[1].X - _pts[0].X) < acf && (_x2 - _x1) <= (_pts[1].X - _pts[0].X))
                           {
                               _x1 = _x2 - (_pts[1].X - _pts[0].X);
                           }
                           else if ((_pts[1].X - _pts[0].X) >= acf && (_x2 - _x1) <= acf)
                           {
                               _x1 = _x2 - acf;
                           }
                           _y1 = Convert.ToInt32(((_pts[0].Y - acb.Top) / (acb.Height * 1.0) * (_curY - acb.Top) + acb.Top));
                           _y2 = Convert.ToInt32((_pts[1].Y - acb.Top) / (acb.Height * 1.0) * (_curY - acb.Top) + acb.Top);

                           if ((_pts[1].Y - _pts[0].Y) < ace && (_y2 - _y1) <= (_pts[1].Y - _pts[0].Y))
                           {


                               _y2 = Convert.ToInt32(_y1 + (_pts[1].Y - _pts[0].Y));

                           }
                           else if ((_pts[1].Y - _pts[0].Y) >= ace && (_y2 - _y1) <= ace)
                           {
                               _y2 = Convert.ToInt32(_y1 + ace);

                           }
                       }

                   }



                   break;
               case 43:


                   if (ach)
                   {
                       rect(p_EditObjectIndex, _mousePointX, _mousePointY, ref _x1, ref _x2, ref _y1, ref _y2);
                   }
                   else
                   {

                       // These are the Left and Bottom anchors. Once clamped, sx = (curX - Left) /
                       // Width and sy = (Bottom - curY) / Height.
                       _curX = ts.bu(_mousePointX) - 10;
                       _curY = ts.bv(_mousePointY) + 10;
                       if (acb.Width < acc && _curX <= acb.Left + acb.Width)
                       {
                           _curX = acb.Left + acb.Width;
                       }
                       else if (acb.Width >= acc && _curX <= acb.Left + acc)
                       {
                           _curX = acb.Left + acc;
                       }
                       if (acb.Height < acd && _curY >= acb.Bottom - acb.Height)
                       {

                           _curY = acb.Bottom - acb.Height;

                       }
                       else if (acb.Height >= acd && _curY >= acb.Bottom - acd)
                       {
                           _curY = acb.Bottom - acd;
                       }


                       // The rotated two-pass scheme runs again. Y is scaled by sx about the
                       // centre through the Left mapping, then slid under the Bottom mapping. X is
                       // scaled by sy through the Bottom mapping, then slid under the Left
                       // mapping.
                       if (_wh)
                       {

                           _dy = ((_centerPoint.Y - acb.Left) / (acb.Width * 1.0) * (_curX - acb.Left) + acb.Left);
                           _dh = _centerPoint.Y - _dy;

                           _y1 = Convert.ToInt32((_pts[0].Y - acb.Left) / (acb.Width * 1.0) * (_curX - acb.Left) + acb.Left + _dh);
                           _y2 = Convert.ToInt32((_pts[1].Y - acb.Left) / (acb.Width * 1.0) * (_curX - acb.Left) + acb.Left + _dh);

                           _dy = (acb.Bottom - (acb.Bottom - _centerPoint.Y) / (acb.Height * 1.0) * ((acb.Bottom) - _curY));
                           _dh = _centerPoint.Y - _dy;

                           _y1 = Convert.ToInt32(_y1 - _dh);
                           _y2 = Convert.ToInt32(_y2 - _dh);


                           _dx = (acb.Bottom - (acb.Bottom - _centerPoint.X) / (acb.Height * 1.0) * ((acb.Bottom) - _curY));
                           _dw = (_centerPoint.X) - _dx;

                           _x1 = Convert.ToInt32((acb.Bottom) - (((acb.Bottom) - _pts[0].X) / (acb.Height * 1.0)) * ((acb.Bottom) - _curY) + _dw);
                           _x2 = Convert.ToInt32((acb.Bottom) - (((acb.Bottom) - _pts[1].X) / (acb.Height * 1.0)) * ((acb.Bottom) - _curY) + _dw);
                           _dx = ((_centerPoint.X - acb.Left) / (acb.Width * 1.0) * (_curX - acb.Left) + acb.Left);
                           _dw = (_centerPoint.X) - _dx;
                           _x1 = Convert.ToInt32(_x1 - _dw);
                           _x2 = Convert.ToInt32(_x2 - _dw);

                           // The Y minimum under acf keeps y2, and the X minimum under ace keeps
                           // x1.
                           if ((_pts[1].Y - _pts[0].Y) < acf && (_y2 - _y1) <= (_pts[1].Y - _pts[0].Y))
                           {
                               _y1 = _y2 - (_pts[1].Y - _pts[0].Y);
                           }
                           else if ((_pts[1].Y - _pts[0].Y) >= acf && (_y2 - _y1) <= acf)
                           {
                               _y1 = _y2 - acf;
                           }
                           if ((_pts[1].X - _pts[0].X) < ace && (_x2 - _x1) <= (_pts[1].X - _pts[0].X))
                           {
                               _x2 = _x1 + (_pts[1].X - _pts[0].X);
                           }
                           else if ((_pts[1].X - _pts[0].X) >= ace && (_x2 - _x1) <= ace)
                           {
                               _x2 = _x1 + ace;
                           }
                       }
                       else
                       {

                           // In the unrotated case, X scales about Left keeping x1 under acf, and
                           // Y scales about Bottom keeping y2 under ace.
                           _x1 = Convert.ToInt32(((_pts[0].X - acb.Left) / (acb.Width * 1.0) * (_curX - acb.Left) + acb.Left));
                           _x2 = Convert.ToInt32(((_pts[1].X - acb.Left) / (acb.Width * 1.0) * (_curX - acb.Left) + acb.Left));
                           if ((_pts[1].X - _pts[0].X) < acf && (_x2 - _x1) <= (_pts[1].X - _pts[0].X))
                           {
                               _x2 = Convert.ToInt32(_x1 + (_pts[1].X - _pts[0].X));
                           }
                           else if ((_pts[1].X - _pts[0].X) >= acf && (_x2 - _x1) <= acf)
                           {
                               _x2 = Convert.ToInt32(_x1 + acf);
                           }
                           _y1 = Convert.ToInt32(acb.Bottom - (acb.Bottom - _pts[0].Y) / (acb.Height * 1.0) * (acb.Bottom - _curY));
                           _y2 = Convert.ToInt32(acb.Bottom - (acb.Bottom - _pts[1].Y) / (acb.Height * 1.0) * (acb.Bottom - _curY));

                           if ((_pts[1].Y - _pts[0].Y) < ace && (_y2 - _y1) <= (_pts[1].Y - _pts[0].Y))
                           {
                               _y1 = Convert.ToInt32(_y2 - (_pts[1].Y - _pts[0].Y));

                           }
                           else if ((_pts[1].Y - _pts[0].Y) >= ace && (_y2 - _y1) <= ace)
                           {
                               _y1 = Convert.ToInt32(_y2 - ace);



                           }
                       }


                   }


                   break;
               case 44:

                   if (ach)
                   {
                       rect(p_EditObjectIndex, _mousePointX, _mousePointY, ref _x1, ref _x2, ref _y1, ref _y2);
                   }
                   else
                   {
                       // Both anchors are on the near sides, Left and Top. After the clamps, sx =
                       // (curX - Left) / Width and sy = (curY - Top) / Height.
                       _curX = ts.bu(_mousePointX) - 10;
                       _curY = ts.bv(_mousePointY) - 10;
                       if (acb.Width < acc && _curX <= acb.Left + acb.Width)
                       {
                           _curX = acb.Left + acb.Width;
                       }
                       else if (acb.Width >= acc && _curX <= acb.Left + acc)
                       {
                           _curX = acb.Left + acc;
                       }

                       if (acb.Height < acd && _curY <= acb.Top + acb.Height)
                       {

                           _curY = acb.Top + acb.Height;

                       }
                       else if (acb.Height >= acd && _curY <= acb.Top + acd)
                       {
                           _curY = acb.Top + acd;
                       }


                       // In this rotated two-pass scheme, Y is scaled by sx through the Left
                       // mapping and slid under the Top mapping, and X is scaled by sy through the
                       // Top mapping and slid under the Left mapping.
                       if (_wh)
                       {

                           _dy = ((_centerPoint.Y - acb.Left) / (acb.Width * 1.0) * (_curX - acb.Left) + acb.Left);
                           _dh = _centerPoint.Y - _dy;

                           _y1 = Convert.ToInt32((_pts[0].Y - acb.Left) / (acb.Width * 1.0) * (_curX - acb.Left) + acb.Left + _dh);
                           _y2 = Convert.ToInt32((_pts[1].Y - acb.Left) / (acb.Width * 1.0) * (_curX - acb.Left) + acb.Left + _dh);

                           _dy = ((_centerPoint.Y - acb.Top) / (acb.Height * 1.0) * (_curY - acb.Top) + acb.Top);
                           _dh = _centerPoint.Y - _dy;

                           _y1 = Convert.ToInt32(_y1 - _dh);
                           _y2 = Convert.ToInt32(_y2 - _dh);

                           _dx = ((_centerPoint.X - acb.Top) / (acb.Height * 1.0) * (_curY - acb.Top) + acb.Top);
                           _dw = _centerPoint.X - _dx;

                           _x1 = Convert.ToInt32(((_pts[0].X - acb.Top) / (acb.Height * 1.0) * (_curY - acb.Top) + acb.Top + _dw));
                           _x2 = Convert.ToInt32(((_pts[1].X - acb.Top) / (acb.Height * 1.0) * (_curY - acb.Top) + acb.Top + _dw));

                           _dx = ((_centerPoint.X - acb.Left) / (acb.Width * 1.0) * (_curX - acb.Left) + acb.Left);
                           _dw = (_centerPoint.X) - _dx;
                           _x1 = Convert.ToInt32((_x1 - _dw));
                           _x2 = Convert.ToInt32((_x2 - _dw));

                           // Both minimums keep the first corner: y1 under acf and x1 under ace.
                           if ((_pts[1].Y - _pts[0].Y) < acf && (_y2 - _y1) <= (_pts[1].Y - _pts[0].Y))
                           {
                               _y2 = _y1 + (_pts[1].Y - _pts[0].Y);
                           }
                           else if ((_pts[1].Y - _pts[0].Y) >= acf && (_y2 - _y1) <= acf)
                           {
                               _y2 = _y1 + acf;
                           }
                           if ((_pts[1].X - _pts[0].X) < ace && (_x2 - _x1) <= (_pts[1].X - _pts[0].X))
                           {
                               _x2 = _x1 + (_pts[1].X - _pts[0].X);
                           }
                           else if ((_pts[1].X - _pts[0].X) >= ace && (_x2 - _x1) <= ace)
                           {
                               _x2 = _x1 + ace;
                           }
                       }
                       else
                       {
                           // In the unrotated case, X scales about Left and Y about Top, each
                           // keeping its first corner, x1 under acf and y1 under ace.
                           _x1 = Convert.ToInt32(((_pts[0].X - acb.Left) / (acb.Width * 1.0) * (_curX - acb.Left) + acb.Left));
                           _x2 = Convert.ToInt32(((_pts[1].X - acb.Left) / (acb.Width * 1.0) * (_curX - acb.Left) + acb.Left));
                           if ((_pts[1].X - _pts[0].X) < acf && (_x2 - _x1) <= (_pts[1].X - _pts[0].X))
                           {
                               _x2 = Convert.ToInt32(_x1 + (_pts[1].X - _pts[0].X));
                           }
                           else if ((_pts[1].X - _pts[0].X) >= acf && (_x2 - _x1) <= acf)
                           {
                               _x2 = Convert.ToInt32(_x1 + acf);
                           }
                           _y1 = Convert.ToInt32(((_pts[0].Y - acb.Top) / (acb.Height * 1.0) * (_curY - acb.Top) + acb.Top));
                           _y2 = Convert.ToInt32(((_pts[1].Y - acb.Top) / (acb.Height * 1.0) * (_curY - acb.Top) + acb.Top));

                           if ((_pts[1].Y - _pts[0].Y) < ace && (_y2 - _y1) <= (_pts[1].Y - _pts[0].Y))
                           {
                               _y2 = Convert.ToInt32(_y1 + (_pts[1].Y - _pts[0].Y));

                           }
                           else if ((_pts[1].Y - _pts[0].Y) >= ace && (_y2 - _y1) <= ace)
                           {
                               _y2 = Convert.ToInt32(_y1 + ace);
                           }
                       }
                   }

                   break;
           }
           // The result is always two points, the first corner and the opposite corner, in _pts
           // order. If ux matches no case, both points are (0, 0).
           pts_list.Add(new Point(_x1, _y1));
           pts_list.Add(new Point(_x2, _y2));



           // Every call that does not throw returns a new list with exactly two entries.
           return pts_list;
       }
   }
}
