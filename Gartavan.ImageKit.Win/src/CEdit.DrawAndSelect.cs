using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using aa;
using System.IO;
using System.ComponentModel;
using System.CodeDom.Compiler;
using System.Collections.Specialized;
using System.Xml.Serialization;

namespace Gartavan.ImageKit.Win
{
    /// <summary>
    /// Annotation Editor for WinForm
    /// </summary>
    public partial class CEdit : System.IDisposable
    {
        #region Method Name : Methods

			#region Method Name :

        #region Method Name : LimitPastePosition

        /// <summary>
        /// Get/Set LimitPastePosition boolean value
        /// Limit paste position
        /// </summary>
        public bool LimitPastePosition
        {
            get
            {
                return _LimitPastePosition;
            }
            set
            {
                _LimitPastePosition = value;
            }
        }
        #endregion
        #region Method Name : PastePoint
        /// <summary>
        /// Get/Set PastePoint
        /// Paste point
        /// </summary>
        public Point PastePoint
        {
            get
            {
                return _PastePoint;
            }
            set
            {
                _PastePoint = value;
            }
        }
        #endregion

        #region Method Name : CopiedObjectsExists

        /// <summary>
        /// Get CopiedObjectsExists boolean value
        /// Determine exists of copied objects
        /// </summary>
        public bool CopiedObjectsExists
        {
            get
            {
                // Computed on every read; nothing is cached.
                return ClipboardHasFiles();
            }
        }
        #endregion

        #region Method Name : ForeColorOpacity
        /// <summary>
        /// Get/Set ForeColorOpacity
        /// Opacity of forecolor.  0 ~ 100
        /// </summary>
        public int ForeColorOpacity
        {
            get
            {
                return xt;
            }
            set
            {
                // The value is clamped to 0 through 100. For example, 150 is stored as 100 and -5
                // as 0.
                xt = value;
                if (xt < 0)
                {
                    xt = 0;
                }
                else
                {
                    if (xt > 100)
                    {
                        xt = 100;
                    }
                }
            }
        }
        #endregion

        #region Method Name : BackColorOpacity
        /// <summary>
        /// Get/Set BackColorOpacity
        /// Opacity of Backcolor.  0 ~ 100
        /// </summary>
        public int BackColorOpacity
        {
            get
            {
                return backAlpha;
            }
            set
            {
                // The value is clamped to 0 through 100, like ForeColorOpacity.
                backAlpha = value;
                if (backAlpha < 0)
                {
                    backAlpha = 0;
                }
                else
                {
                    if (backAlpha > 100)
                    {
                        backAlpha = 100;
                    }
                }
            }
        }
        #endregion

        #region Method Name : DashStyle
        /// <summary>
        /// Get/Set DashStyle
        /// </summary>
        public System.Drawing.Drawing2D.DashStyle DashStyle
        {
            get
            {
                return drawingDashStyle;
            }
            set
            {
                drawingDashStyle = value;
            }
        }
        #endregion

        #region Method Name : DashPattern
        /// <summary>
        /// Get/Set DashPattern
        /// </summary>
        public float[] DashPattern
        {
            get
            {
                return dashPattern;
            }
            set
            {
                // The array is stored by reference, so a caller changing it afterwards changes
                // this default pattern too.
                dashPattern = value;
            }
        }
        #endregion

        #region Method Name : StartLineCap
        /// <summary>
        /// Get/Set StartLineCap
        /// </summary>
        public System.Drawing.Drawing2D.LineCap StartLineCap
        {
            get
            {
                return drawingStartCap;
            }
            set
            {
                drawingStartCap = value;
            }
        }
        #endregion

        #region Method Name : EndLineCap
        /// <summary>
        /// Get/Set EndLineCap
        /// </summary>
        public System.Drawing.Drawing2D.LineCap EndLineCap
        {
            get
            {
                return drawingEndCap;
            }
            set
            {
                drawingEndCap = value;
            }
        }
        #endregion

        #region Method Name : LineJoin
        /// <summary>
        /// Get/Set LineJoin
        /// </summary>
        public System.Drawing.Drawing2D.LineJoin LineJoin
        {
            get
            {
                return drawingJoin;
            }
            set
            {
                drawingJoin = value;
            }
        }
        #endregion

        #region Method Name : StartArrowCap

        /// <summary>
        /// Get/Set StartArrowCap
        /// </summary>
        public bool StartArrowCap
        {
            get
            {
                return yf;
            }
            set
            {
                yf = value;
            }
        }
        #endregion

        #region Method Name : StartArrowCapFilled

        /// <summary>
        /// Get/Set StartArrowCapFilled
        /// </summary>
        public bool StartArrowCapFilled
        {
            get
            {
                return yg;
            }
            set
            {
                yg = value;
            }
        }
        #endregion

        #region Method Name : StartArrowCapSize

        /// <summary>
        /// Get/Set StartArrowCapSize
        /// </summary>
        public int StartArrowCapSize
        {
            get
            {
                return yh;
            }
            set
            {
                yh = value;
            }
        }
        #endregion

        #region Method Name : EndArrowCap

        /// <summary>
        /// Get/Set EndArrowCap
        /// </summary>
        public bool EndArrowCap
        {
            get
            {
                return yi;
            }
            set
            {
                yi = value;
            }
        }
        #endregion

        #region Method Name : EndArrowCapFilled

        /// <summary>
        /// Get/Set EndArrowCapFilled
        /// </summary>
        public bool EndArrowCapFilled
        {
            get
            {
                return yj;
            }
            set
            {
                yj = value;
            }
        }
        #endregion

        #region Method Name : EndArrowCapSize

        /// <summary>
        /// Get/Set EndArrowCapSize
        /// </summary>
        public int EndArrowCapSize
        {
            get
            {
                return yk;
            }
            set
            {
                yk = value;
            }
        }
        #endregion

        #region Method Name : ClosePenLine

        /// <summary>
        /// Get/Set ClosePenLine
        /// </summary>
        public bool ClosePenLine
        {
            get
            {
                return yl;
            }
            set
            {
                yl = value;
            }
        }
        #endregion

        #region Method Name : RoundRectangleRadius
        /// <summary>
        /// Get/Set RoundRectangleRadius
        /// </summary>
        public int RoundRectangleRadius
        {
            get
            {
                return ym;
            }
            set
            {
                ym = value;
            }
        }
        #endregion

        #region Method Name : VerticalText
        /// <summary>
        /// Get/Set VerticalText
        /// </summary>
        public bool VerticalText
        {
            get
            {
                return _VerticalText;
            }
            set
            {
                _VerticalText = value;
            }
        }
        #endregion

        #region Method Name : RightToLeft
        /// <summary>
        /// Get/Set RightToLeft
        /// </summary>
        public bool RightToLeft
        {
            get
            {
                return _RightToLeft;
            }
            set
            {
                _RightToLeft = value;
            }
        }
        #endregion

        #region Method Name : BorderColorOpacity
        /// <summary>
        /// Get/Set BorderColorOpacity
        /// Opacity of Border color.  0 ~ 100
        /// </summary>
        public int BorderColorOpacity
        {
            get
            {
                return _BorderColorOpacity;
            }
            set
            {
                // The value is clamped to 0 through 100. Out-of-range values are corrected
                // silently, not rejected.
                _BorderColorOpacity = value;
                if (_BorderColorOpacity < 0)
                {
                    _BorderColorOpacity = 0;
                }
                else
                {
                    if (_BorderColorOpacity > 100)
                    {
                        _BorderColorOpacity = 100;
                    }
                }
            }
        }
        #endregion

        #region Method Name : BorderShape
        /// <summary>
        /// Get/Set BorderShape
        /// Style of border.
        /// </summary>
        public Shape BorderShape
        {
            get
            {
                return shape;
            }
            set
            {
                shape = value;
            }
        }
        #endregion
	
        #region Method Name : TextAlign
        /// <summary>
        /// Get/Set TextAlign
        /// Alignment value of text
        /// </summary>
        public Align TextAlign
        {
            get
            {
                return align;
            }
            set
            {
                align = value;
            }
        }
        #endregion
        #endregion
        #region Method Name : Multi-selection objects

        #region Method Name :MultiSelectedObjectsNumbers

        /// <summary>
        /// Get MultiSelectedObjectsNumbers
        /// When it has more than 1 objects,
        /// Get the object numbers that are multi-selected.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public List<int> MultiSelectedObjectsNumbers
        {
            get
            {
                // The live list is returned, not a copy, and its entries are 0-based, unlike
                // MultiSelectedObjectsArray.
                return ur;
            }
        }


        #endregion


        #region Method Name : MultiSelectedObjectsArray

        /// <summary>
        /// Get MultiSelectedObjectsArray
        /// When it has more than 1 objects,
        /// Get the object numbers that are multi-selected.
        /// The first object is 1.
        /// </summary>
        public int[] MultiSelectedObjectsArray
        {
            get
            {
                // Internal numbers are 0-based and are shifted to 1-based here. For example, the
                // stored list [0, 2] is returned as [1, 3].
                int[] Integers = new int[ur.Count];
                for (int J = 0; J < ur.Count; J++)
                {
                    Integers[J] = ur[J] + 1;
                }
                // A new array is returned on every call, so changing it does not affect the
                // selection.
                return Integers;
            }

        }


        #endregion
        #endregion
        #region Method Name : Selected objects

              
        #region Method Name : SelectedObjectBackColorOpacity
        /// <summary>
        /// Get/Set SelectedObjectBackColorOpacity
        /// Get/Set a selected object's opacity of backcolor
        /// </summary>
        public int SelectedObjectBackColorOpacity
        {
            get
            {
                // Reads from selectedObject, the selected object's style, not from the default styles
                // above.
                return selectedObject.BackColorOpacity;
            }
            set
            {
                // The setter goes through the annotation update method rather than writing selectedObject
                // directly.
                Annotation_Backcolor_Image(value);
            }
        }
        #endregion

        #region Method Name : SelectedObjectForeColorOpacity
        /// <summary>
        /// Get/Set SelectedObjectForeColorOpacity
        /// Get/Set a selected object's opacity of forecolor
        /// </summary>
        public int SelectedObjectForeColorOpacity
        {
            get
            {
                return selectedObject.ForeColorOpacity;
            }
            set
            {
                Annotation_Forecolor_Image(value);
            }
        }
        #endregion

        #region Method Name : SelectedObjectDashStyle
        /// <summary>
        /// Get/Set SelectedObjectDashStyle
        /// Get/Set a selected object's dash style
        /// </summary>
        public System.Drawing.Drawing2D.DashStyle SelectedObjectDashStyle
        {
            get
            {
                return selectedObject.DashStyle;
            }
            set
            {
                Annotation_DrawingLineStyle_Image(value);
            }
        }
        #endregion

        #region Method Name : SelectedObjectDashPattern
        /// <summary>
        /// Get/Set SelectedObjectDashPattern
        /// Get/Set a selected object's dash pattern
        /// </summary>
        public float[] SelectedObjectDashPattern
        {
            get
            {
                return selectedObject.DashPattern;
            }
            set
            {
                Annotation_DrawingLineStyle_Image(value);
            }
        }
        #endregion

        #region Method Name : SelectedObjectStartLineCap
        /// <summary>
        /// Get/Set SelectedObjectStartLineCap
        /// Get/Set a selected object's start line cap
        /// </summary>
        public System.Drawing.Drawing2D.LineCap SelectedObjectStartLineCap
        {
            get
            {
                return selectedObject.StartLineCap;
            }
            set
            {
                Annotation_DrawingLineStyle_Image(value);
            }
        }
        #endregion

        #region Method Name : SelectedObjectEndLineCap
        /// <summary>
        /// Get/Set SelectedObjectEndLineCap
        /// Get/Set a selected object's end line cap
        /// </summary>
        public System.Drawing.Drawing2D.LineCap SelectedObjectEndLineCap
        {
            get
            {
                return selectedObject.EndLineCap;
            }
            set
            {
                Annotation_Forecolor_Image(value);
            }
        }
        #endregion

        #region Method Name : SelectedObjectLineJoin
        /// <summary>
        /// Get/Set SelectedObjectLineJoin
        /// Get/Set a selected object's line join
        /// </summary>
        public System.Drawing.Drawing2D.LineJoin SelectedObjectLineJoin
        {
            get
            {
                return selectedObject.LineJoin;
            }
            set
            {
                Annotation_DrawingLineStyle_Image(value);
            }
        }
        #endregion

        #region Method Name : SelectedObjectStartArrowCap
        /// <summary>
        /// Get/Set SelectedObjectStartArrowCap
        /// Get/Set a selected object's start arrow cap
        /// </summary>
        public bool SelectedObjectStartArrowCap
        {
            get
            {
                return selectedObject.StartArrowCap;
            }
            set
            {
                Annotation_Backcolor_Image(value);
            }
        }
        #endregion

        #region Method Name : SelectedObjectStartArrowCapFilled
        /// <summary>
        /// Get/Set SelectedObjectStartArrowCapFilled
        /// Get/Set a selected object's start arrow cap filled style
        /// </summary>
        public bool SelectedObjectStartArrowCapFilled
        {
            get
            {
                return selectedObject.StartArrowCapFilled;
            }
            set
            {
                Annotation_Linewidth_Image(value);
            }
        }
        #endregion

        #region Method Name : SelectedObjectStartArrowCapSize
        /// <summary>
        /// Get/Set SelectedObjectStartArrowCapSize
        /// Get/Set a selected object's start arrow cap size
        /// </summary>
        public int SelectedObjectStartArrowCapSize
        {
            get
            {
                return selectedObject.StartArrowCapSize;
            }
            set
            {
                Annotation_Linewidth_Image(value);
            }
        }
        #endregion

        #region Method Name : SelectedObjectEndArrowCap
        /// <summary>
        /// Get/Set SelectedObjectEndArrowCap
        /// Get/Set a selected object's end arrow cap
        /// </summary>
        public bool SelectedObjectEndArrowCap
        {
            get
            {
                return selectedObject.EndArrowCap;
            }
            set
            {
                Annotation_Angle_Image(value);
            }
        }
        #endregion

        #region Method Name : SelectedObjectEndArrowCapFilled
        /// <summary>
        /// Get/Set SelectedObjectEndArrowCapFilled
        /// Get/Set a selected object's end arrow cap filled style
        /// </summary>
        public bool SelectedObjectEndArrowCapFilled
        {
            get
            {
                return selectedObject.EndArrowCapFilled;
            }
            set
            {
                Annotation_RoundNess_Image(value);
            }
        }
        #endregion

        #region Method Name : SelectedObjectEndArrowCapSize
        /// <summary>
        /// Get/Set SelectedObjectEndArrowCapSize
        /// Get/Set a selected object's end arrow cap size
        /// </summary>
        public int SelectedObjectEndArrowCapSize
        {
            get
            {
                return selectedObject.EndArrowCapSize;
            }
            set
            {
                Annotation_Angle_Image(value);
            }
        }
        #endregion

        #region Method Name : SelectedObjectClosePenLines

        /// <summary>
        /// Get/Set SelectedObjectClosePenLines
        /// Get/Set a selected object's 2line pen style.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool SelectedObjectClosePenLines
        {
            get
            {
                return selectedObject.ClosePenLine;
            }
            set
            {
                Annotation_1st_Pen_Image(value);
            }
        }
        #endregion

        #region Method Name : SelectedObjectClosePenLine

        /// <summary>
        /// Get/Set SelectedObjectClosePenLine
        /// Get/Set a selected object's close pen line.
        /// </summary>
        public bool SelectedObjectClosePenLine
        {
            get
            {
                return selectedObject.ClosePenLine;
            }
            set
            {
                Annotation_1st_Pen_Image(value);
            }
        }
        #endregion

        #region Method Name : SelectedObjectRoundRectangleRadius
        /// <summary>
        /// Get/Set SelectedObjectRoundRectangleRadius
        /// Get/Set a selected object's round rectangle radius
        /// </summary>
        public int SelectedObjectRoundRectangleRadius
        {
            get
            {
                return selectedObject.RoundRectangleRadius;
            }
            set
            {
                Annotation_RoundNess_Image(value);
            }
        }
        #endregion

        #region Method Name : SelectedObjectBorderColorOpacity
        /// <summary>
        /// Get/Set SelectedObjectBorderColorOpacity
        /// Get/Set a selected object's opacity of border color
        /// </summary>
        public int SelectedObjectBorderColorOpacity
        {
            get
            {
                return selectedObject.BorderColorOpacity;
            }
            set
            {
                Annotation_Fontsize_Image(value);
            }
        }
        #endregion

        #region Method Name : SelectedObjectVerticalText
        /// <summary>
        /// Get/Set SelectedObjectVerticalText
        /// Get/Set a selected object's vertical text
        /// </summary>
        public bool SelectedObjectVerticalText
        {
            get
            {
                return selectedObject.VerticalText;
            }
            set
            {
                SetVerticalText(value);
            }
        }
        #endregion

        #region Method Name : SelectedObjectRightToLeft
        /// <summary>
        /// Get/Set SelectedObjectRightToLeft
        /// Get/Set a selected object's right to left text
        /// </summary>
        public bool SelectedObjectRightToLeft
        {
            get
            {
                return selectedObject.RightToLeft;
            }
            set
            {
                SetRightToLeft(value);
            }
        }
        #endregion

        #region Method Name : SelectedObjectTextAlign
        /// <summary>
        /// Get/Set SelectedObjectTextAlign
        /// Get/Set a selected object's text align
        /// </summary>
        public Align SelectedObjectTextAlign
        {
            get
            {
                return selectedObject.TextAlign;
            }
            set
            {
                Annotation_DrawingLineStyle_Image(value);
            }
        }
        #endregion

        #region Method Name : SelectedObjectBorderShape
        /// <summary>
        /// Get/Set SelectedObjectBorderShape
        /// Get/Set a selected object's border shape
        /// </summary>
        public Shape SelectedObjectBorderShape
        {
            get
            {
                return selectedObject.BorderShape;
            }
            set
            {
                Annotation_DrawingLineStyle_Image(value);
            }
        }
        #endregion

        #region Method Name : SelectedObjectRefinePasteImage
        /// <summary>
        /// Get/Set SelectedObjectRefinePasteImage
        /// Get/Set a selected object's refine paste image value
        /// </summary>
        public bool SelectedObjectRefinePasteImage
        {
            get
            {
                return selectedObject.RefinePasteImage;
            }
            set
            {
                SetSelectedObjectRefinePasteImage(value);
            }
        }
        #endregion


        #endregion


        #region Method Name : Dialog


        #region Method Name : DialogPenWidthVisible
        /// <summary>
        /// Get/Set DialogPenWidthVisible
        /// Visibility of linewidth combobox panel
        /// </summary>
        public bool DialogPenWidthVisible
        {
            get
            {
                return _DialogPenWidthVisible;
            }
            set
            {
                _DialogPenWidthVisible = value;
            }
        }
        #endregion

        #region Method Name : DialogPenWidthEnabled
        /// <summary>
        /// Get/Set DialogPenWidthEnabled
        /// Enabled state of linewidth combobox panel
        /// </summary>
        public bool DialogPenWidthEnabled
        {
            get
            {
                return _DialogPenWidthEnabled;
            }
            set
            {
                _DialogPenWidthEnabled = value;
            }
        }
        #endregion

        #region Method Name : DialogAngleVisible
        /// <summary>
        /// Get/Set DialogAngleVisible
        /// Visibility of angle combobox panel
        /// </summary>
        public bool DialogAngleVisible
        {
            get
            {
                return _DialogAngleVisible;
            }
            set
            {
                _DialogAngleVisible = value;
            }
        }
        #endregion

        #region Method Name : DialogAngleEnabled
        /// <summary>
        /// Get/Set DialogAngleEnabled
        /// Enabled state of angle combobox panel
        /// </summary>
        public bool DialogAngleEnabled
        {
            get
            {
                return _DialogAngleEnabled;
            }
            set
            {
                _DialogAngleEnabled = value;
            }
        }
        #endregion

        #region Method Name : DialogFillVisible
        /// <summary>
        /// Get/Set DialogFillVisible
        /// Visibility of fill checkbox panel
        /// </summary>
        public bool DialogFillVisible
        {
            get
            {
                return _DialogFillVisible;
            }
            set
            {
                _DialogFillVisible = value;
            }
        }
        #endregion

        #region Method Name : DialogFillEnabled
        /// <summary>
        /// Get/Set DialogFillEnabled
        /// Enabled state of fill checkbox panel
        /// </summary>
        public bool DialogFillEnabled
        {
            get
            {
                return _DialogFillEnabled;
            }
            set
            {
                _DialogFillEnabled = value;
            }
        }
        #endregion

        #region Method Name : DialogForeColorVisible
        /// <summary>
        /// Get/Set DialogForeColorVisible
        /// Visibility of forecolor button panel
        /// </summary>
        public bool DialogForeColorVisible
        {
            get
            {
                return _DialogForeColorVisible;
            }
            set
            {
                _DialogForeColorVisible = value;
            }
        }
        #endregion

        #region Method Name : DialogForeColorEnabled
        /// <summary>
        /// Get/Set DialogForeColorEnabled
        /// Enabled state of forecolor button panel
        /// </summary>
        public bool DialogForeColorEnabled
        {
            get
            {
                return _DialogForeColorEnabled;
            }
            set
            {
                _DialogForeColorEnabled = value;
            }
        }
        #endregion

        #region Method Name : DialogForeColorOpacityVisible
        /// <summary>
        /// Get/Set DialogForeColorOpacityVisible
        /// Visibility of forecolor opacity combobox panel
        /// </summary>
        public bool DialogForeColorOpacityVisible
        {
            get
            {
                return _DialogForeColorOpacityVisible;
            }
            set
            {
                _DialogForeColorOpacityVisible = value;
            }
        }
        #endregion

        #region Method Name : DialogForeColorOpacityEnabled
        /// <summary>
        /// Get/Set DialogForeColorOpacityEnabled
        /// Enabled state of forecolor opacity combobox panel
        /// </summary>
        public bool DialogForeColorOpacityEnabled
        {
            get
            {
                return _DialogForeColorOpacityEnabled;
            }
            set
            {
                _DialogForeColorOpacityEnabled = value;
            }
        }
        #endregion

        #region Method Name : DialogBackColorVisible
        /// <summary>
        /// Get/Set DialogBackColorVisible
        /// Visibility of backcolor button panel
        /// </summary>
        public bool DialogBackColorVisible
        {
            get
            {
                return _DialogBackColorVisible;
            }
            set
            {
                _DialogBackColorVisible = value;
            }
        }
        #endregion

        #region Method Name : DialogBackColorEnabled
        /// <summary>
        /// Get/Set DialogBackColorEnabled
        /// Enabled state of backcolor button panel
        /// </summary>
        public bool DialogBackColorEnabled
        {
            get
            {
                return _DialogBackColorEnabled;
            }
            set
            {
                _DialogBackColorEnabled = value;
            }
        }
        #endregion

        #region Method Name : DialogBackColorOpacityVisible
        /// <summary>
        /// Get/Set DialogBackColorOpacityVisible
        /// Visibility of backcolor opacity combobox panel
        /// </summary>
        public bool DialogBackColorOpacityVisible
        {
            get
            {
                return _DialogBackColorOpacityVisible;
            }
            set
            {
                _DialogBackColorOpacityVisible = value;
            }
        }
        #endregion

        #region Method Name : DialogBackColorOpacityEnabled
        /// <summary>
        /// Get/Set DialogBackColorOpacityEnabled
        /// Enabled state of backcolor opacity combobox panel
        /// </summary>
        public bool DialogBackColorOpacityEnabled
        {
            get
            {
                return _DialogBackColorOpacityEnabled;
            }
            set
            {
                _DialogBackColorOpacityEnabled = value;
            }
        }
        #endregion

        #region Method Name : DialogDoubleLineVisible
        /// <summary>
        /// Get/Set DialogDoubleLineVisible
        /// Visibility of doubleline checkbox panel
        /// </summary>
        public bool DialogDoubleLineVisible
        {
            get
            {
                return _DialogDoubleLineVisible;
            }
            set
            {
                _DialogDoubleLineVisible = value;
            }
        }
        #endregion

        #region Method Name : DialogDoubleLineEnabled
        /// <summary>
        /// Get/Set DialogDoubleLineEnabled
        /// Enabled state of doubleline checkbox panel
        /// </summary>
        public bool DialogDoubleLineEnabled
        {
            get
            {
                return _DialogDoubleLineEnabled;
            }
            set
            {
                _DialogDoubleLineEnabled = value;
            }
        }
        #endregion

        #region Method Name : DialogClosePenLineVisible
        /// <summary>
        /// Get/Set DialogClosePenLineVisible
        /// Visibility of closepenline checkbox panel
        /// </summary>
        public bool DialogClosePenLineVisible
        {
            get
            {
                return _DialogClosePenLineVisible;
            }
            set
            {
                _DialogClosePenLineVisible = value;
            }
        }
        #endregion

        #region Method Name : DialogClosePenLineEnabled
        /// <summary>
        /// Get/Set DialogClosePenLineEnabled
        /// Enabled state of closepenline checkbox panel
        /// </summary>
        public bool DialogClosePenLineEnabled
        {
            get
            {
                return _DialogClosePenLineEnabled;
            }
            set
            {
                _DialogClosePenLineEnabled = value;
            }
        }
        #endregion

        #region Method Name : DialogDashStyleVisible
        /// <summary>
        /// Get/Set DialogDashStyleVisible
        /// Visibility of dash style combobox panel
        /// </summary>
        public bool DialogDashStyleVisible
        {
            get
            {
                return _DialogDashStyleVisible;
            }
            set
            {
                _DialogDashStyleVisible = value;
            }
        }
        #endregion

        #region Method Name : DialogDashStyleEnabled
        /// <summary>
        /// Get/Set DialogDashStyleEnabled
        /// Enabled state of dash style combobox panel
        /// </summary>
        public bool DialogDashStyleEnabled
        {
            get
            {
                return _DialogDashStyleEnabled;
            }
            set
            {
                _DialogDashStyleEnabled = value;
            }
        }
        #endregion

        #region Method Name : DialogStartLineCapVisible
        /// <summary>
        /// Get/Set DialogStartLineCapVisible
        /// Visibility of startline cap style combobox panel
        /// </summary>
        public bool DialogStartLineCapVisible
        {
            get
            {
                return _DialogStartLineCapVisible;
            }
            set
            {
                _DialogStartLineCapVisible = value;
            }
        }
        #endregion

        #region Method Name : DialogStartLineCapEnabled
        /// <summary>
        /// Get/Set DialogStartLineCapEnabled
        /// Enabled state of startline cap style combobox panel
        /// </summary>
        public bool DialogStartLineCapEnabled
        {
            get
            {
                return _DialogStartLineCapEnabled;
            }
            set
            {
                _DialogStartLineCapEnabled = value;
            }
        }
        #endregion

        #region Method Name : DialogEndLineCapVisible
        /// <summary>
        /// Get/Set DialogEndLineCapVisible
        /// Visibility of endline cap style combobox panel
        /// </summary>
        public bool DialogEndLineCapVisible
        {
            get
            {
                return _DialogEndLineCapVisible;
            }
            set
            {
                _DialogEndLineCapVisible = value;
            }
        }
        #endregion

        #region Method Name : DialogEndLineCapEnabled
        /// <summary>
        /// Get/Set DialogEndLineCapEnabled
        /// Enabled state of endline cap style combobox panel
        /// </summary>
        public bool DialogEndLineCapEnabled
        {
            get
            {
                return _DialogEndLineCapEnabled;
            }
            set
            {
                _DialogEndLineCapEnabled = value;
            }
        }
        #endregion

        #region Method Name : DialogLineJoinVisible
        /// <summary>
        /// Get/Set DialogLineJoinVisible
        /// Visibility of line join style combobox panel
        /// </summary>
        public bool DialogLineJoinVisible
        {
            get
            {
                return _DialogLineJoinVisible;
            }
            set
            {
                _DialogLineJoinVisible = value;
            }
        }
        #endregion

        #region Method Name : DialogLineJoinEnabled
        /// <summary>
        /// Get/Set DialogLineJoinEnabled
        /// Enabled state of line join style combobox panel
        /// </summary>
        public bool DialogLineJoinEnabled
        {
            get
            {
                return _DialogLineJoinEnabled;
            }
            set
            {
                _DialogLineJoinEnabled = value;
            }
        }
        #endregion

        #region Method Name : DialogStartArrowCapVisible
        /// <summary>
        /// Get/Set DialogStartArrowCapVisible
        /// Visibility of startarrow cap checkbox panel
        /// </summary>
        public bool DialogStartArrowCapVisible
        {
            get
            {
                return _DialogStartArrowCapVisible;
            }
            set
            {
                _DialogStartArrowCapVisible = value;
            }
        }
        #endregion

        #region Method Name : DialogStartArrowCapEnabled
        /// <summary>
        /// Get/Set DialogStartArrowCapEnabled
        /// Enabled state of startarrow cap checkbox panel
        /// </summary>
        public bool DialogStartArrowCapEnabled
        {
            get
            {
                return _DialogStartArrowCapEnabled;
            }
            set
            {
                _DialogStartArrowCapEnabled = value;
            }
        }
        #endregion

        #region Method Name : DialogEndArrowCapVisible
        /// <summary>
        /// Get/Set DialogEndArrowCapVisible
        /// Visibility of endarrow cap checkbox panel
        /// </summary>
        public bool DialogEndArrowCapVisible
        {
            get
            {
                return _DialogEndArrowCapVisible;
            }
            set
            {
                _DialogEndArrowCapVisible = value;
            }
        }
        #endregion

        #region Method Name : DialogEndArrowCapEnabled
        /// <summary>
        /// Get/Set DialogEndArrowCapEnabled
        /// Enabled state of endarrow cap checkbox panel
        /// </summary>
        public bool DialogEndArrowCapEnabled
        {
            get
            {
                return _DialogEndArrowCapEnabled;
            }
            set
            {
                _DialogEndArrowCapEnabled = value;
            }
        }
        #endregion

        #region Method Name : DialogStartArrowCapFilledVisible
        /// <summary>
        /// Get/Set DialogStartArrowCapFilledVisible
        /// Visibility of startarrow cap filled style checkbox panel
        /// </summary>
        public bool DialogStartArrowCapFilledVisible
        {
            get
            {
                return _DialogStartArrowCapFilledVisible;
            }
            set
            {
                _DialogStartArrowCapFilledVisible = value;
            }
        }
        #endregion

        #region Method Name : DialogStartArrowCapFilledEnabled
        /// <summary>
        /// Get/Set DialogStartArrowCapFilledEnabled
        /// Enabled state of startarrow cap filled style checkbox panel
        /// </summary>
        public bool DialogStartArrowCapFilledEnabled
        {
            get
            {
                return _DialogStartArrowCapFilledEnabled;
            }
            set
            {
                _DialogStartArrowCapFilledEnabled = value;
            }
        }
        #endregion

        #region Method Name : DialogEndArrowCapFilledVisible

        /// <summary>
        /// Get/Set DialogEndArrowCapFilledVisible
        /// Visibility of endarrow cap filled style checkbox panel
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool DialogEndArrowCapFilledVisible
        {
            get
            {
                return _DialogEndArrowCapFilledVisible;
            }
            set
            {
                _DialogEndArrowCapFilledVisible = value;
            }
        }
        #endregion

        #region Method Name : DialogEndArrowCapFilledEnabled
        /// <summary>
        /// Get/Set DialogEndArrowCapFilledEnabled
        /// Enabled state of endarrow cap filled style checkbox panel
        /// </summary>
        public bool DialogEndArrowCapFilledEnabled
        {
            get
            {
                return _DialogEndArrowCapFilledEnabled;
            }
            set
            {
                _DialogEndArrowCapFilledEnabled = value;
            }
        }
        #endregion
		
        #region Method Name : DialogStartArrowCapSizeVisible
        /// <summary>
        /// Get/Set DialogStartArrowCapSizeVisible
        /// Visibility of startarrow cap size combobox panel
        /// </summary>
        public bool DialogStartArrowCapSizeVisible
        {
            get
            {
                return _DialogStartArrowCapSizeVisible;
            }
            set
            {
                _DialogStartArrowCapSizeVisible = value;
            }
        }
        #endregion

        #region Method Name : DialogStartArrowCapSizeEnabled
        /// <summary>
        /// Get/Set DialogStartArrowCapSizeEnabled
        /// Enabled state of startarrow cap size combobox panel
        /// </summary>
        public bool DialogStartArrowCapSizeEnabled
        {
            get
            {
                return _DialogStartArrowCapSizeEnabled;
            }
            set
            {
                _DialogStartArrowCapSizeEnabled = value;
            }
        }
        #endregion
		
        #region Method Name : DialogEndArrowCapSizeVisible
        /// <summary>
        /// Get/Set DialogEndArrowCapSizeVisible
        /// Visibility of endarrow cap size combobox panel
        /// </summary>
        public bool DialogEndArrowCapSizeVisible
        {
            get
            {
                return _DialogEndArrowCapSizeVisible;
            }
            set
            {
                _DialogEndArrowCapSizeVisible = value;
            }
        }
        #endregion

        #region Method Name : DialogEndArrowCapSizeEnabled
        /// <summary>
        /// Get/Set DialogEndArrowCapSizeEnabled
        /// Enabled state of endarrow cap size combobox panel
        /// </summary>
        public bool DialogEndArrowCapSizeEnabled
        {
            get
            {
                return _DialogEndArrowCapSizeEnabled;
            }
            set
            {
                _DialogEndArrowCapSizeEnabled = value;
            }
        }
        #endregion
	
        #region Method Name : DialogImageFileNameVisible
        /// <summary>
        /// Get/Set DialogImageFileNameVisible
        /// Visibility of imagefilename buttonedit panel
        /// </summary>
        public bool DialogImageFileNameVisible
        {
            get
            {
                return _DialogImageFileNameVisible;
            }
            set
            {
                _DialogImageFileNameVisible = value;
            }
        }
        #endregion

        #region Method Name : DialogImageFileNameEnabled
        /// <summary>
        /// Get/Set DialogImageFileNameEnabled
        /// Enabled state of imagefilename buttonedit panel
        /// </summary>
        public bool DialogImageFileNameEnabled
        {
            get
            {
                return _DialogImageFileNameEnabled;
            }
            set
            {
                _DialogImageFileNameEnabled = value;
            }
        }
        #endregion
		
        #region Method Name : DialogAspectRatioVisible
        /// <summary>
        /// Get/Set DialogAspectRatioVisible
        /// Visibility of aspectratio checkbox panel
        /// </summary>
        public bool DialogAspectRatioVisible
        {
            get
            {
                return _DialogAspectRatioVisible;
            }
            set
            {
                _DialogAspectRatioVisible = value;
            }
        }
        #endregion

        #region Method Name : DialogAspectRatioEnabled
        /// <summary>
        /// Get/Set DialogAspectRatioEnabled
        /// Enabled state of aspectratio checkbox panel
        /// </summary>
        public bool DialogAspectRatioEnabled
        {
            get
            {
                return _DialogAspectRatioEnabled;
            }
            set
            {
                _DialogAspectRatioEnabled = value;
            }
        }
        #endregion
		
        #region Method Name : DialogRoundRectangleRadiusVisible
        /// <summary>
        /// Get/Set DialogRoundRectangleRadiusVisible
        /// Visibility of round rectangle radius combobox panel
        /// </summary>
        public bool DialogRoundRectangleRadiusVisible
        {
            get
            {
                return _DialogRoundRectangleRadiusVisible;
            }
            set
            {
                _DialogRoundRectangleRadiusVisible = value;
            }
        }
        #endregion

        #region Method Name : DialogRoundRectangleRadiusEnabled
        /// <summary>
        /// Get/Set DialogRoundRectangleRadiusEnabled
        /// Enabled state of round rectangle radius combobox panel
        /// </summary>
        public bool DialogRoundRectangleRadiusEnabled
        {
            get
            {
                return _DialogRoundRectangleRadiusEnabled;
            }
            set
            {
                _DialogRoundRectangleRadiusEnabled = value;
            }
        }
        #endregion

        #region Method Name : DialogFontNameVisible
        /// <summary>
        /// Get/Set DialogFontNameVisible
        /// Visibility of fontname combobox panel
        /// </summary>
        public bool DialogFontNameVisible
        {
            get
            {
                return _DialogFontNameVisible;
            }
            set
            {
                _DialogFontNameVisible = value;
            }
        }
        #endregion

        #region Method Name : DialogFontNameEnabled
        /// <summary>
        /// Get/Set DialogFontNameEnabled
        /// Enabled state of fontname combobox panel
        /// </summary>
        public bool DialogFontNameEnabled
        {
            get
            {
                return _DialogFontNameEnabled;
            }
            set
            {
                _DialogFontNameEnabled = value;
            }
        }
        #endregion

        #region Method Name : DialogFontSizeVisible
        /// <summary>
        /// Get/Set DialogFontSizeVisible
        /// Visibility of fontsize combobox panel
        /// </summary>
        public bool DialogFontSizeVisible
        {
            get
            {
                return _DialogFontSizeVisible;
            }
            set
            {
                _DialogFontSizeVisible = value;
            }
        }
        #endregion

        #region Method Name : DialogFontSizeEnabled
        /// <summary>
        /// Get/Set DialogFontSizeEnabled
        /// Enabled state of fontsize combobox panel
        /// </summary>
        public bool DialogFontSizeEnabled
        {
            get
            {
                return _DialogFontSizeEnabled;
            }
            set
            {
                _DialogFontSizeEnabled = value;
            }
        }
        #endregion

        #region Method Name : DialogFontBoldVisible
        /// <summary>
        /// Get/Set DialogFontBoldVisible
        /// Visibility of fontbold checkbox panel
        /// </summary>
        public bool DialogFontBoldVisible
        {
            get
            {
                return _DialogFontBoldVisible;
            }
            set
            {
                _DialogFontBoldVisible = value;
            }
        }
        #endregion

        #region Method Name : DialogFontBoldEnabled
        /// <summary>
        /// Get/Set DialogFontBoldEnabled
        /// Enabled state of fontbold checkbox panel
        /// </summary>
        public bool DialogFontBoldEnabled
        {
            get
            {
                return _DialogFontBoldEnabled;
            }
            set
            {
                _DialogFontBoldEnabled = value;
            }
        }
        #endregion

        #region Method Name : DialogFontItalicVisible
        /// <summary>
        /// Get/Set DialogFontItalicVisible
        /// Visibility of fontitalic checkbox panel
        /// </summary>
        public bool DialogFontItalicVisible
        {
            get
            {
                return _DialogFontItalicVisible;
            }
            set
            {
                _DialogFontItalicVisible = value;
            }
        }
        #endregion

        #region Method Name : DialogFontItalicEnabled
        /// <summary>
        /// Get/Set DialogFontItalicEnabled
        /// Enabled state of fontitalic checkbox panel
        /// </summary>
        public bool DialogFontItalicEnabled
        {
            get
            {
                return _DialogFontItalicEnabled;
            }
            set
            {
                _DialogFontItalicEnabled = value;
            }
        }
        #endregion

        #region Method Name : DialogFontStrikeoutVisible
        /// <summary>
        /// Get/Set DialogFontStrikeoutVisible
        /// Visibility of fontstrikeout checkbox panel
        /// </summary>
        public bool DialogFontStrikeoutVisible
        {
            get
            {
                return _DialogFontStrikeoutVisible;
            }
            set
            {
                _DialogFontStrikeoutVisible = value;
            }
        }
        #endregion

        #region Method Name : DialogFontStrikeoutEnabled
        /// <summary>
        /// Get/Set DialogFontStrikeoutEnabled
        /// Enabled state of fontstrikeout checkbox panel
        /// </summary>
        public bool DialogFontStrikeoutEnabled
        {
            get
            {
                return _DialogFontStrikeoutEnabled;
            }
            set
            {
                _DialogFontStrikeoutEnabled = value;
            }
        }
        #endregion

        #region Method Name : DialogFontUnderlineVisible
        /// <summary>
        /// Get/Set DialogFontUnderlineVisible
        /// Visibility of fontunderline checkbox panel
        /// </summary>
        public bool DialogFontUnderlineVisible
        {
            get
            {
                return _DialogFontUnderlineVisible;
            }
            set
            {
                _DialogFontUnderlineVisible = value;
            }
        }
        #endregion

        #region Method Name : DialogFontUnderlineEnabled
        /// <summary>
        /// Get/Set DialogFontUnderlineEnabled
        /// Enabled state of fontunderline checkbox panel
        /// </summary>
        public bool DialogFontUnderlineEnabled
        {
            get
            {
                return _DialogFontUnderlineEnabled;
            }
            set
            {
                _DialogFontUnderlineEnabled = value;
            }
        }
        #endregion

        #region Method Name : DialogBorderColorVisible
        /// <summary>
        /// Get/Set DialogBorderColorVisible
        /// Visibility of border color button panel
        /// </summary>
        public bool DialogBorderColorVisible
        {
            get
            {
                return _DialogBorderColorVisible;
            }
            set
            {
                _DialogBorderColorVisible = value;
            }
        }
        #endregion

        #region Method Name : DialogBorderColorEnabled
        /// <summary>
        /// Get/Set DialogBorderColorEnabled
        /// Enabled state of border color button panel
        /// </summary>
        public bool DialogBorderColorEnabled
        {
            get
            {
                return _DialogBorderColorEnabled;
            }
            set
            {
                _DialogBorderColorEnabled = value;
            }
        }
        #endregion
		
        #region Method Name : DialogBorderColorOpacityVisible
        /// <summary>
        /// Get/Set DialogBorderColorOpacityVisible
        /// Visibility of border color opacity combobox panel
        /// </summary>
        public bool DialogBorderColorOpacityVisible
        {
            get
            {
                return _DialogBorderColorOpacityVisible;
            }
            set
            {
                _DialogBorderColorOpacityVisible = value;
            }
        }
        #endregion

        #region Method Name : DialogBorderColorOpacityEnabled
        /// <summary>
        /// Get/Set DialogBorderColorOpacityEnabled
        /// Enabled state of border color opacity combobox panel
        /// </summary>
        public bool DialogBorderColorOpacityEnabled
        {
            get
            {
                return _DialogBorderColorOpacityEnabled;
            }
            set
            {
                _DialogBorderColorOpacityEnabled = value;
            }
        }
        #endregion

        #region Method Name : DialogWordWrapVisible
        /// <summary>
        /// Get/Set DialogWordWrapVisible
        /// Visibility of wordwrap checkbox panel
        /// </summary>
        public bool DialogWordWrapVisible
        {
            get
            {
                return _DialogWordWrapVisible;
            }
            set
            {
                _DialogWordWrapVisible = value;
            }
        }
        #endregion

        #region Method Name : DialogWordWrapEnabled
        /// <summary>
        /// Get/Set DialogWordWrapEnabled
        /// Enabled state of wordwrap checkbox panel
        /// </summary>
        public bool DialogWordWrapEnabled
        {
            get
            {
                return _DialogWordWrapEnabled;
            }
            set
            {
                _DialogWordWrapEnabled = value;
            }
        }
        #endregion
	
        #region Method Name : DialogVerticalTextVisible
        /// <summary>
        /// Get/Set DialogVerticalTextVisible
        /// Visibility of vertical text checkbox panel
        /// </summary>
        public bool DialogVerticalTextVisible
        {
            get
            {
                return _DialogVerticalTextVisible;
            }
            set
            {
                _DialogVerticalTextVisible = value;
            }
        }
        #endregion

        #region Method Name : DialogVerticalTextEnabled
        /// <summary>
        /// Get/Set DialogVerticalTextEnabled
        /// Enabled state of vertical text checkbox panel
        /// </summary>
        public bool DialogVerticalTextEnabled
        {
            get
            {
                return _DialogVerticalTextEnabled;
            }
            set
            {
                _DialogVerticalTextEnabled = value;
            }
        }
        #endregion

        #region Method Name : DialogRightToLeftVisible
        /// <summary>
        /// Get/Set DialogRightToLeftVisible
        /// Visibility of righttoleft checkbox panel
        /// </summary>
        public bool DialogRightToLeftVisible
        {
            get
            {
                return _DialogRightToLeftVisible;
            }
            set
            {
                _DialogRightToLeftVisible = value;
            }
        }
        #endregion

        #region Method Name : DialogRightToLeftEnabled
        /// <summary>
        /// Get/Set DialogRightToLeftEnabled
        /// Enabled state of righttoleft checkbox panel
        /// </summary>
        public bool DialogRightToLeftEnabled
        {
            get
            {
                return _DialogRightToLeftEnabled;
            }
            set
            {
                _DialogRightToLeftEnabled = value;
            }
        }
        #endregion
	
        #region Method Name : DialogTextVisible
        /// <summary>
        /// Get/Set DialogTextVisible
        /// Visibility of text textbox panel
        /// </summary>
        public bool DialogTextVisible
        {
            get
            {
                return _DialogTextVisible;
            }
            set
            {
                _DialogTextVisible = value;
            }
        }
        #endregion

        #region Method Name : DialogTextEnabled
        /// <summary>
        /// Get/Set DialogTextEnabled
        /// Enabled state of text textbox panel
        /// </summary>
        public bool DialogTextEnabled
        {
            get
            {
                return _DialogTextEnabled;
            }
            set
            {
                _DialogTextEnabled = value;
            }
        }
        #endregion
		
        #region Method Name : DialogBorderVisible
        /// <summary>
        /// Get/Set DialogBorderVisible
        /// Visibility of border checkbox panel
        /// </summary>
        public bool DialogBorderVisible
        {
            get
            {
                return _DialogBorderVisible;
            }
            set
            {
                _DialogBorderVisible = value;
            }
        }
        #endregion

        #region Method Name : DialogBorderEnabled
        /// <summary>
        /// Get/Set DialogBorderEnabled
        /// Enabled state of border checkbox panel
        /// </summary>
        public bool DialogBorderEnabled
        {
            get
            {
                return _DialogBorderEnabled;
            }
            set
            {
                _DialogBorderEnabled = value;
            }
        }
        #endregion

        #region Method Name : DialogBorderShapeVisible
        /// <summary>
        /// Get/Set DialogBorderShapeVisible
        /// Visibility of border shape combobox panel
        /// </summary>
        public bool DialogBorderShapeVisible
        {
            get
            {
                return _DialogBorderShapeVisible;
            }
            set
            {
                _DialogBorderShapeVisible = value;
            }
        }
        #endregion

        #region Method Name : DialogBorderShapeEnabled
        /// <summary>
        /// Get/Set DialogBorderShapeEnabled
        /// Enabled state of border shape combobox panel
        /// </summary>
        public bool DialogBorderShapeEnabled
        {
            get
            {
                return _DialogBorderShapeEnabled;
            }
            set
            {
                _DialogBorderShapeEnabled = value;
            }
        }
        #endregion

        #region Method Name : DialogTextAlignVisible
        /// <summary>
        /// Get/Set DialogTextAlignVisible
        /// Visibility of text align checkbox panel
        /// </summary>
        public bool DialogTextAlignVisible
        {
            get
            {
                return _DialogTextAlignVisible;
            }
            set
            {
                _DialogTextAlignVisible = value;
            }
        }
        #endregion

        #region Method Name : DialogTextAlignEnabled
        /// <summary>
        /// Get/Set DialogTextAlignEnabled
        /// Enabled state of text align checkbox panel
        /// </summary>
        public bool DialogTextAlignEnabled
        {
            get
            {
                return _DialogTextAlignEnabled;
            }
            set
            {
                _DialogTextAlignEnabled = value;
            }
        }
        #endregion
        #region Method Name : DialogRefinePasteImageVisible
        /// <summary>
        /// Get/Set DialogRefinePasteImageVisible
        /// Visibility of Refine Paste Image checkbox panel
        /// </summary>
        public bool DialogRefinePasteImageVisible
        {
            get
            {
                return _DialogRefinePasteImageVisible;
            }
            set
            {
                _DialogRefinePasteImageVisible = value;
            }
        }
        #endregion

        #region Method Name : DialogRefinePasteImageEnabled
        /// <summary>
        /// Get/Set DialogRefinePasteImageEnabled
        /// Enabled state of Refine Paste Image checkbox panel
        /// </summary>
        public bool DialogRefinePasteImageEnabled
        {
            get
            {
                return _DialogRefinePasteImageEnabled;
            }
            set
            {
                _DialogRefinePasteImageEnabled = value;
            }
        }
        #endregion
        #endregion

        #region Method Name : Miscellaneous


        #region Method Name : RefinePasteImage
        /// <summary>
        /// Get/Set RefinePasteImage
        /// Paste image will be refined.
        /// </summary>
        public bool RefinePasteImage
        {
            get
            {
                return showProperty;
            }
            set
            {
                showProperty = value;
            }
        }
        #endregion
        #region Method Name : CanDeselectAllSelect
        /// <summary>
        /// Get/Set CanDeselectAllSelect
        /// Whether all selecting objects can be deselected or not
        /// </summary>
        public bool CanDeselectAllSelect
        {
            get
            {
                return _CanDeselectAllSelect;
            }
            set
            {
                _CanDeselectAllSelect = value;
            }
        }
        #endregion
        #region Method Name : SaveAnnotationSelectedObjects
        /// <summary>
        /// Get/Set SaveAnnotationSelectedObjects
        /// Only selected objects are saved.
        /// </summary>
        public bool SaveAnnotationSelectedObjects
        {
            get
            {
                return abp;
            }
            set
            {
                abp = value;
            }
        }
        #endregion
		
        #region Method Name : Notes
        /// <summary>
        /// Get/Set Notes
        /// Notes for all objects
        /// </summary>
        public string Notes
        {
            get
            {
                return abq;
            }
            set
            {
                abq = value;
            }
        }
        #endregion

        #region Method Name : SelectedObjectNotes
        /// <summary>
        /// Get/Set SelectedObjectNotes
        /// Notes for a selected object
        /// </summary>
        public string SelectedObjectNotes
        {
            get
            {
                // Reads the selected object's notes, not the editor-wide Notes.
                return selectedObject.Notes;
            }
            set
            {
                Annotation_EndArrowCap_Image(value);
            }
        }
        #endregion
		
        #region Method Name : DialogNotesVisible
        /// <summary>
        /// Get/Set DialogNotesVisible
        /// Visibility of notes textbox panel
        /// </summary>
        public bool DialogNotesVisible
        {
            get
            {
                return _DialogNotesVisible;
            }
            set
            {
                _DialogNotesVisible = value;
            }
        }
        #endregion

        #region Method Name : DialogNotesEnabled
        /// <summary>
        /// Get/Set DialogNotesEnabled
        /// Enabled state of notes textbox panel
        /// </summary>
        public bool DialogNotesEnabled
        {
            get
            {
                return _DialogNotesEnabled;
            }
            set
            {
                _DialogNotesEnabled = value;
            }
        }
        #endregion
        #region Method Name : AdjustIKN2AnnotationElements
        /// <summary>
        /// Get/Set AdjustAnnotationElements
        /// </summary>
        public bool AdjustIKN2AnnotationElements
        {
            get
            {
                return _AdjustAnnotationElements;
            }
            set
            {
                _AdjustAnnotationElements = value;
            }
        }
        #endregion
        #endregion




        #region Method Name : AddTextObject mode

        #region Method Name : IsWritingText
        /// <summary>
        /// Get IsWritingText boolean value
        /// Return true if writing text
        /// </summary>
        public bool IsWritingText
        {
            get
            {
                // Text counts as being written either while a text box is open or while a
                // confirm-and-write step is pending; both flags must be true for the second case.
                return _WritingText || (_IfConfirm && _IfWriting);
            }
        }
		
		
        #endregion
        #endregion
		
        #region Method Name : AntiAlias
        /// <summary>
        /// Get/Set abu
        /// Anti-alias annotation elements (dots, polygons, polylines, texts, stamps)
        /// when they are painted on the editing box.
        /// </summary>
        public bool AntiAlias
        {
            get
            {
                return abu;
            }
            set
            {
                abu = value;
                // The edit panel is repainted at once so the new smoothing setting is visible
                // immediately.
                _ik.Refresh();
            }
        }
        #endregion
        #region Method Name : ClearEditHistory

        /// <summary>
        /// Clear edit history
        /// </summary>
        public void ClearEditHistory()
        {
            // History cannot be cleared during a transaction; the request is refused and the error
            // is left in _MsgBox_OK.
            if (_ik.rn)
            {
                _ik.ou = Error.ERR_35_CANNOT_PROCESS_USER_REQUEST;
                return;
            }

            wh.Clear();
            // TrimExcess releases the list storage as well, not just the entries.
            wh.TrimExcess();
            wi.Clear();
            wi.TrimExcess();

            EventArgs EventT = new System.EventArgs();
            // Raised so the UI can update its undo and redo state after the stacks are emptied.
            _ik.OnUndoLimitChanged(EventT);
        }

        #endregion

        #region Method Name : Clear_Annotation

        /// <summary>
        /// Clear all objects and reset the editing state
        /// </summary>
        private void Clear_Annotation()
        {
            // Resets every piece of editing state to "nothing drawn, nothing selected". Callers
            // rely on this leaving the editor as if it were freshly opened.
            _PanelOffset = new Point(0, 0);
            _IfDrawing = false;

            // The count is recorded before clearing, so the forced collection at the end runs only
            // when objects actually existed.
            bool HadObjects = false;
            if (tx.Count > 0)
            {
                HadObjects = true;
            }

            tx.Clear();
            tx.TrimExcess();
            // This far off-canvas point marks "no last point" so that it never matches a real
            // click.
            ul = new Point(-99999, -99999);
            ub = 0;
            uc = 0;
            ud = 0;
            ue = 0;
            um = RectangleF.Empty;
            selectedObject.Kind = KindOfEdit.None;
            // xp is 1-based, so 0 means no single object is selected.
            xp = 0;
            ur.Clear();
            _IfMultiMoving = false;
            // The flag array is kept at length 1 rather than emptied, so code indexing element 0
            // still works.
            Array.Resize<bool>(ref histObject, 1);
            Array.Clear(histObject, 0, 1);
            _OldPreKind = 0;
            _CurIndex = 0;
            _DragAngle = 0f;
            _DragRatio = 0d;

            if (_TempNotes != null)
            {
                _TempNotes.Clear();
                _TempNotes.TrimExcess();
            }

            if (_TempNotesBackup != null)
            {
                _TempNotesBackup.Clear();
                _TempNotesBackup.TrimExcess();
            }

            // Undo and redo history is dropped as well, because it refers to objects that no
            // longer exist.
            wh.Clear();
            wh.TrimExcess();
            wi.Clear();
            wi.TrimExcess();
            _ProcessCancel = false;

            // The menu goes back to "Select All", matching the cleared _ProcessCancel toggle
            // above.
            if (_ik.la)
            {
                wf.Items[0].Text = MenuText.SelectAllEnglish();
            }
            else
            {
                wf.Items[0].Text = MenuText.SelectAllLocal();
            }

            ResetEditState();
            ResetPasteState();
            EndTextEdit();
            _WritingText = false;

            // Each image held by an item or in the cache is disposed of before the lists are
            // cleared, to release GDI+ bitmap handles; null entries are skipped.
            if (wk.Count > 0)
            {
                for (int J = 0; J < wk.Count; J++)
                {
                    if (wk[J].Image != null)
                    {
                        wk[J].Image.Dispose();
                    }
                }
            }

            wk.Clear();
            wk.TrimExcess();

            if (wl.Count > 0)
            {
                for (int K = 0; K < wl.Count; K++)
                {
                    if (wl[K] != null)
                    {
                        wl[K].Dispose();
                    }
                }
            }

            wl.Clear();
            wl.TrimExcess();
            _CachedObjects.Clear();

            // A full collection is forced only after real objects were removed, so that large
            // bitmaps are reclaimed promptly.
            if (HadObjects)
            {
                GC.Collect();
            }
        }

        #endregion

        #region Method Name : ClearAllObjects

        /// <summary>
        /// Clear All Objects
        /// </summary>
        public void ClearAllObjects()
        {
            // The checks run in this order: transaction, then target file, then editability. Each
            // failure leaves its own error in _MsgBox_OK.
            if (_ik.rn)
            {
                _ik.ou = Error.ERR_35_CANNOT_PROCESS_USER_REQUEST;
                return;
            }

            if (!_ik.b())
            {
                _ik.__n4b227777d4dd1fc61c6f884f();
                return;
            }

            // The error is reset to success before the editability check, so a stale error does
            // not survive a successful clear.
            _ik.ou = Error.ERR_0_No_Error;

            if (_Editable == false)
            {
                _ik.ou = Error.ERR_35_CANNOT_PROCESS_USER_REQUEST;
                return;
            }


            Clear_Annotation();

            // History was emptied by Clear_Annotation, so the undo state must be re-published.
            EventArgs EventT = new System.EventArgs();
            _ik.OnUndoLimitChanged(EventT);
			_ik.Refresh();
        }
        #endregion

        #region Method Name : DrawLine

        /// <summary>
        /// Draw line
        /// </summary>
        /// <param name="draw_pt">Point array</param>
        /// <returns>Flag of success</returns>
        public bool DrawLine(Point[] draw_pt)
        {
            if (_ik.rn)
            {
                _ik.ou = Error.ERR_35_CANNOT_PROCESS_USER_REQUEST;
                return false;
            }

            if (!_ik.b())
            {
                _ik.__n4b227777d4dd1fc61c6f884f();
                return false;
            }

            // Line, polyline and polygon share one path and differ only in the kind passed. The
            // editability check and refresh for these three are left to that path.
            return NotAnnotation3_Line(draw_pt, KindOfEdit.Line);
        }
        #endregion

        #region Method Name : DrawPolyline

        /// <summary>
        /// Draw polyline
        /// </summary>
        /// <param name="draw_pt">Point array</param>
        /// <returns>Flag of success</returns>
        public bool DrawPolyline(Point[] draw_pt)
        {
            if (_ik.rn)
            {
                _ik.ou = Error.ERR_35_CANNOT_PROCESS_USER_REQUEST;
                return false;
            }

            if (!_ik.b())
            {
                _ik.__n4b227777d4dd1fc61c6f884f();
                return false;
            }

            return NotAnnotation3_Line(draw_pt, KindOfEdit.Polyline);
        }
        #endregion

        #region Method Name : DrawPolygon

        /// <summary>
        /// Draw polygon
        /// </summary>
        /// <param name="draw_pt">Point array</param>
        /// <returns>Flag of success</returns>
        public bool DrawPolygon(Point[] draw_pt)
        {
            if (_ik.rn)
            {
                _ik.ou = Error.ERR_35_CANNOT_PROCESS_USER_REQUEST;
                return false;
            }

            if (!_ik.b())
            {
                _ik.__n4b227777d4dd1fc61c6f884f();
                return false;
            }

            return NotAnnotation3_Line(draw_pt, KindOfEdit.Polygon);
        }
        #endregion

        #region Method Name : DrawRectangle

        /// <summary>
        /// Draw rectangle
        /// </summary>
        /// <param name="draw_rect">Rectangle</param>
        /// <returns>Flag of success</returns>
        public bool DrawRectangle(Rectangle draw_rect)
        {
            if (_ik.rn)
            {
                _ik.ou = Error.ERR_35_CANNOT_PROCESS_USER_REQUEST;
                return false;
            }

            if (!_ik.b())
            {
                _ik.__n4b227777d4dd1fc61c6f884f();
                return false;
            }

            _ik.ou = Error.ERR_0_No_Error;

            if (_Editable == false)
            {
                _ik.ou = Error.ERR_35_CANNOT_PROCESS_USER_REQUEST;
                return false;
            }

            // The current tool kind is saved and restored around the call, so drawing through the
            // API does not change the user's selected tool.
            KindOfEdit TempKind = editKind;
            editKind = KindOfEdit.Rectangle;
            // Annotation3 reads editKind, so it must be set before this call.
            Annotation3(draw_rect, editKind);
            editKind = TempKind;
            _ik.Refresh();
            return true;
        }
        #endregion

        #region Method Name : DrawRoundRectangle

        /// <summary>
        /// Draw round rectangle
        /// </summary>
        /// <param name="draw_rect">Rectangle</param>
        /// <returns>Flag of success</returns>
        public bool DrawRoundRectangle(Rectangle draw_rect)
        {
            if (_ik.rn)
            {
                _ik.ou = Error.ERR_35_CANNOT_PROCESS_USER_REQUEST;
                return false;
            }

            if (!_ik.b())
            {
                _ik.__n4b227777d4dd1fc61c6f884f();
                return false;
            }

            _ik.ou = Error.ERR_0_No_Error;

            if (_Editable == false)
            {
                _ik.ou = Error.ERR_35_CANNOT_PROCESS_USER_REQUEST;
                return false;
            }

            KindOfEdit TempKind = editKind;
            editKind = KindOfEdit.RoundRectangle;
            Annotation3(draw_rect, editKind);
            editKind = TempKind;
            _ik.Refresh();
            return true;
        }
        #endregion

        #region Method Name : DrawEllipse

        /// <summary>
        /// Draw ellipse
        /// </summary>
        /// <param name="draw_rect">Rectangle</param>
        /// <returns>Flag of success</returns>
        public bool DrawEllipse(Rectangle draw_rect)
        {
            if (_ik.rn)
            {
                _ik.ou = Error.ERR_35_CANNOT_PROCESS_USER_REQUEST;
                return false;
            }

            if (!_ik.b())
            {
                _ik.__n4b227777d4dd1fc61c6f884f();
                return false;
            }

            _ik.ou = Error.ERR_0_No_Error;

            if (_Editable == false)
            {
                _ik.ou = Error.ERR_35_CANNOT_PROCESS_USER_REQUEST;
                return false;
            }

            KindOfEdit TempKind = editKind;
            editKind = KindOfEdit.Ellipse;
            Annotation3(draw_rect, editKind);
            editKind = TempKind;
            _ik.Refresh();
            return true;
        }
        #endregion

        #region Method Name : DrawText

        /// <summary>
        /// overload method
        /// Draw text
        /// </summary>
        /// <param name="txt_pt">Point</param>
        /// <returns>Flag of success</returns>
        public bool DrawText(Point txt_pt)
        {
            if (_ik.rn)
            {
                _ik.ou = Error.ERR_35_CANNOT_PROCESS_USER_REQUEST;
                return false;
            }

            if (!_ik.b())
            {
                _ik.__n4b227777d4dd1fc61c6f884f();
                return false;
            }

            _ik.ou = Error.ERR_0_No_Error;

            if (_Editable == false)
            {
                _ik.ou = Error.ERR_35_CANNOT_PROCESS_USER_REQUEST;
                return false;
            }

            // The tool kind and the auto-notes flag are both saved and restored around AddTextObject().
            KindOfEdit TempKind = editKind;
            bool TempAutoNotes = _AutoEditingNotes;

            // _IfWritable is not restored afterwards and stays false after this call.
            _IfWritable = false;
            editKind = KindOfEdit.Text;
            // A point is stored as a zero-size box with begin and end set to the same coordinates.
            ub = uc = txt_pt.X;
            ud = ue = txt_pt.Y;
            // Auto-notes are forced off for the point overload, but on for the rectangle overload.
            _AutoEditingNotes = false;
            AddTextObject();
            editKind = TempKind;
            _AutoEditingNotes = TempAutoNotes;
            _ik.Refresh();
            return true;
        }
        #endregion

        #region Method Name : DrawText

        /// <summary>
        /// overload method
        /// Draw text
        /// </summary>
        /// <param name="txt_rct">Rectangle</param>
        /// <returns>Flag of success</returns>
        public bool DrawText(RectangleF txt_rct)
        {
            if (_ik.rn)
            {
                _ik.ou = Error.ERR_35_CANNOT_PROCESS_USER_REQUEST;
                return false;
            }

            if (!_ik.b())
            {
                _ik.__n4b227777d4dd1fc61c6f884f();
                return false;
            }

            _ik.ou = Error.ERR_0_No_Error;

            if (_Editable == false)
            {
                _ik.ou = Error.ERR_35_CANNOT_PROCESS_USER_REQUEST;
                return false;
            }

            KindOfEdit TempKind = editKind;
            bool TempAutoNotes = _AutoEditingNotes;

            _IfWritable = false;
            editKind = KindOfEdit.Text;
            // Convert.ToInt32 rounds half to even, so 2.5 becomes 2 and 3.5 becomes 4. Fractional
            // edges can therefore shift by one pixel.
            ub = Convert.ToInt32(txt_rct.Left);
            uc = Convert.ToInt32(txt_rct.Right);
            ud = Convert.ToInt32(txt_rct.Top);
            ue = Convert.ToInt32(txt_rct.Bottom);
            // The rectangle overload turns auto-notes on for this call only.
            _AutoEditingNotes = true;
            AddTextObject();
            editKind = TempKind;
            _AutoEditingNotes = TempAutoNotes;
            _ik.Refresh();
            return true;
        }
        #endregion

        #region Method Name : DrawStamp

        /// <summary>
        /// overload method
        /// Draw stamp
        /// </summary>
        /// <param name="txt_pt">Point</param>
        /// <returns>Flag of success</returns>
        public bool DrawStamp(Point txt_pt)
        {
            if (_ik.rn)
            {
                _ik.ou = Error.ERR_35_CANNOT_PROCESS_USER_REQUEST;
                return false;
            }

            if (!_ik.b())
            {
                _ik.__n4b227777d4dd1fc61c6f884f();
                return false;
            }

            _ik.ou = Error.ERR_0_No_Error;

            if (_Editable == false)
            {
                _ik.ou = Error.ERR_35_CANNOT_PROCESS_USER_REQUEST;
                return false;
            }

            KindOfEdit TempKind = editKind;
            bool TempAutoNotes = _AutoEditingNotes;

            _IfWritable = false;
            editKind = KindOfEdit.Stamp;
            ub = uc = txt_pt.X;
            ud = ue = txt_pt.Y;
            _AutoEditingNotes = false;
            AddTextObject();
            editKind = TempKind;
            _AutoEditingNotes = TempAutoNotes;
            _ik.Refresh();
            return true;
        }
        #endregion

        #region Method Name : DrawStamp

        /// <summary>
        /// overload method
        /// Draw stamp
        /// </summary>
        /// <param name="txt_rct">Rectangle</param>
        /// <returns>Flag of success</returns>
        public bool DrawStamp(RectangleF txt_rct)
        {
            if (_ik.rn)
            {
                _ik.ou = Error.ERR_35_CANNOT_PROCESS_USER_REQUEST;
                return false;
            }

            if (!_ik.b())
            {
                _ik.__n4b227777d4dd1fc61c6f884f();
                return false;
            }

            _ik.ou = Error.ERR_0_No_Error;

            if (_Editable == false)
            {
                _ik.ou = Error.ERR_35_CANNOT_PROCESS_USER_REQUEST;
                return false;
            }

            KindOfEdit TempKind = editKind;
            bool TempAutoNotes = _AutoEditingNotes;

            _IfWritable = false;
            editKind = KindOfEdit.Stamp;
            ub = Convert.ToInt32(txt_rct.Left);
            uc = Convert.ToInt32(txt_rct.Right);
            ud = Convert.ToInt32(txt_rct.Top);
            ue = Convert.ToInt32(txt_rct.Bottom);
            // As with text, the rectangle form turns auto-notes on and the point form turns them
            // off.
            _AutoEditingNotes = true;
            AddTextObject();
            editKind = TempKind;
            _AutoEditingNotes = TempAutoNotes;
            _ik.Refresh();
            return true;
        }
        #endregion

        #region Method Name : PasteImage

				
        /// <summary>
        /// Paste image
        /// </summary>
        /// <param name="fname">(Bitmap) file name</param>
        /// <param name="draw_rect">Rectangle</param>
        /// <returns></returns>
        public bool PasteImage(string fname, System.Drawing.Rectangle draw_rect)
        {
			if (_ik.rn)
			{
				_ik.ou = Error.ERR_35_CANNOT_PROCESS_USER_REQUEST;
				return false;
			}

			if (!_ik.b())
			{
				_ik.__n4b227777d4dd1fc61c6f884f();
				return false;
			}

			_ik.ou = Error.ERR_0_No_Error;

			if (_Editable == false)
			{
				_ik.ou = Error.ERR_35_CANNOT_PROCESS_USER_REQUEST;
				return false;
			}

			// The file type is checked before any state changes, so an unreadable file leaves the
			// current kind and _Bmpfile untouched.
			bool IfGetFormatType = _ik.ImageFile.nativeFile.GetImageFileType(fname, 0);

			_ik.OnError(_ik.ImageFile.nativeFile.ErrorStatus);

			if (!IfGetFormatType)
			{
				// Error_48 is reported when the image file type cannot be determined.
				_ik.ou = Error.Error_48;
				return false;
			}

			KindOfEdit TempKind = editKind;
			editKind = KindOfEdit.Image;
			// _Bmpfile must be set before Annotation3, which loads the image from it; it is not
			// reset afterwards.
			_Bmpfile = fname;
			Annotation3(draw_rect, editKind);
			editKind = TempKind;
			_ik.Refresh();
			return true;
        }
        #endregion

        #region Method Name : SelectObject

        /// <summary>
        /// Select a object
        /// </summary>
        /// <param name="index">index</param>
        /// <returns>Flag of success</returns>
        public bool SelectObject(int index)
        {
            if (!_ik.b())
            {
                _ik.__n4b227777d4dd1fc61c6f884f();
                return false;
            }

            if (_ik.rn)
            {
                _ik.ou = Error.ERR_35_CANNOT_PROCESS_USER_REQUEST;
                return false;
            }

            _ik.ou = Error.ERR_0_No_Error;

            if (_Editable == false)
            {
                _ik.ou = Error.ERR_35_CANNOT_PROCESS_USER_REQUEST;
                return false;
            }

            // index is 1-based and valid from 1 to tx.Count. For example, with 3 objects, 1 to
            // 3 are accepted and 0 or 4 are rejected.
            if (index > 0 && index <= tx.Count)
            {
                _ProcessBar = false;
                EditKind = KindOfEdit.Select;
                ul = Point.Empty;
                xp = index;
                _CurIndex = index;

                // _OldPreKind is kept only while a text or stamp object is being edited and its
                // value is 20; in every other case it is reset.
                if ((selectedObject.Kind != KindOfEdit.Text && selectedObject.Kind != KindOfEdit.Stamp) || (_IfTextEditing != true || _OldPreKind != 20))
                {
                    _OldPreKind = 0;
                }

                _IfClickActive = true;
                ur.Clear();
                // Single selection clears any multi-selection first; the refresh below may
                // repopulate the list.
                ur.TrimExcess();
                _ik.Refresh();

                // The count is checked after Refresh because painting can repopulate the
                // multi-selection list.
                if (ur.Count < 1)
                {
                    Annotation_Forecolor_Rect(null, false);
                }

                RefreshInfo();

                // The change event fires only when the selection really changes, so selecting the
                // same object again is silent.
                if (xp != _BackupCount)
                {
                    _BackupCount = xp;
                    EventArgs EventT = new System.EventArgs();
                    _ik.OnSelectionChanged(EventT);
                }

                return true;
            }
            else
            {
                // An out-of-range index deselects everything and still reports failure.
                xp = 0;
                _CurIndex = 0;
                _IfClickActive = false;
                _ik.Refresh();
                Refresh_Info_IfNoClickActive();
                _ik.ou = Error.ERR_35_CANNOT_PROCESS_USER_REQUEST;
                return false;
            }
        }
        #endregion

        #region Method Name : SelectMultiObjects

        /// <summary>
        /// Select multi objects
        /// </summary>
        /// <param name="indexes">Object indexes to be selected.
        /// The first object is 1.
        /// If it is null, IKEdit deselect any selected objects.
        /// </param>
        /// <returns>
        /// Flag of success.
        /// When any of the indexes is invalid, this method returns false and deselect any
        /// selected objects.
        /// </returns>
        private bool Select_Multi_objects(int[] indexes)
        {
            if (!_ik.b())
            {
                _ik.__n4b227777d4dd1fc61c6f884f();
                return false;
            }

            if (_ik.rn)
            {
                _ik.ou = Error.ERR_35_CANNOT_PROCESS_USER_REQUEST;
                return false;
            }

            _ik.ou = Error.ERR_0_No_Error;

            if (_Editable == false)
            {
                _ik.ou = Error.ERR_35_CANNOT_PROCESS_USER_REQUEST;
                return false;
            }

            // Single selection is cleared, because multi-select mode uses _SelA and the numbers
            // list instead.
            xp = 0;

            if (indexes != null && indexes.Length != 0)
            {
                EditKind = KindOfEdit.MultiSelect;
                _ProcessBar = false;
                ul = Point.Empty;
                // The new array is replaced at once by the caller's array, so _SelA shares the
                // caller's array; later changes the caller makes to it are seen here.
                _SelA = new int[indexes.Length];
                _SelA = indexes;
                _OldPreKind = 0;
                _IfClickActive = true;
                _IfNoClickActive = true;
                ur.Clear();
                ur.TrimExcess();
                // The selection list is rebuilt from _SelA during this refresh. If it stays empty,
                // none of the indexes was valid.
                _ik.Refresh();
                if (ur.Count < 1)
                {
                    Annotation_1st_Pen_Rect(null, false);
                }

                // If no index matched, everything is deselected and failure is reported.
                if (ur.Count == 0)
                {
                    _CurIndex = 0;
                    _IfClickActive = false;
                    _IfNoClickActive = false;
                    Refresh_Info_IfNoClickActive();
                    _ik.ou = Error.ERR_35_CANNOT_PROCESS_USER_REQUEST;
                    return false;
                }

                EventArgs EventT = new System.EventArgs();
                // The event fires only when at least one object ended up selected.
                _ik.OnSelectionChanged(EventT);
                return true;
            }
            else
            {
                _CurIndex = 0;
                _IfClickActive = false;
                _ik.Refresh();
                _IfNoClickActive = false;
                Refresh_Info_IfNoClickActive();
                _ik.ou = Error.ERR_35_CANNOT_PROCESS_USER_REQUEST;
                return false;
            }
        }

        /// <summary>
        /// Select multi objects.
        /// </summary>
        /// <param name="indexes">Object indexes to be selected.
        /// The first object is 1.
        /// If it is null, IKEdit deselect any selected objects.
        /// </param>
        /// <returns>
        /// Flag of success.
        /// When any of the indexes is invalid, this method returns false and deselect any
        /// selected objects.
        /// </returns>
        public bool SelectMultiObjects(int[] indexes)
        {
            // Public selection resets this flag, so _Copied is not set by a later copy.
            _WmfOCXMultipleSELWithFIRSTFIRSTOBJ = false;
            return Select_Multi_objects(indexes);
        }
        #endregion

        #region Method Name : DeselectObjects

        /// <summary>
        /// Deselect objects
        /// </summary>
        public void DeselectObjects()
        {
            if (_ik.rn)
            {
                _ik.ou = Error.ERR_35_CANNOT_PROCESS_USER_REQUEST;
                return;
            }

            _ik.ou = Error.ERR_0_No_Error;

            if (_Editable == false)
            {
                _ik.ou = Error.ERR_35_CANNOT_PROCESS_USER_REQUEST;
                return;
            }

            // Deselection also resets the Select All/Deselect All toggle to its "Select All"
            // state.
            ClearMultiSelection();
            _ProcessCancel = false;

            if (_ik.la)
            {
                wf.Items[0].Text = MenuText.SelectAllEnglish();
            }
            else
            {
                wf.Items[0].Text = MenuText.SelectAllLocal();
            }
			
			RefreshSelectedObjectInfo();
        }
        #endregion

        #region Method Name : SelectAllObjects

        /// <summary>
        /// Select all objects
        /// </summary>
        /// <returns>process's result</returns>
        public bool SelectAllObjects()
        {
            if (_ik.rn)
            {
                _ik.ou = Error.ERR_35_CANNOT_PROCESS_USER_REQUEST;
                return false;
            }

            if (!_ik.b())
            {
                _ik.__n4b227777d4dd1fc61c6f884f();
                return false;
            }

            // The edit kind is switched to multi-select before the editability check, so it
            // changes even when the call then fails.
            EditKind = KindOfEdit.MultiSelect;
            _ik.ou = Error.ERR_0_No_Error;

            if (_Editable == false)
            {
                _ik.ou = Error.ERR_35_CANNOT_PROCESS_USER_REQUEST;
                return false;
            }

            // If switching did not take effect, the selection is cleared and failure is reported.
            if (editKind != KindOfEdit.MultiSelect)
            {
                _ik.ou = Error.ERR_35_CANNOT_PROCESS_USER_REQUEST;
                ClearMultiSelection();
                RefreshSelectedObjectInfo();
                return false;
            }

            // _ProcessCancel works as a toggle: true means the last call selected all, so this
            // call deselects. The menu text is changed to offer the opposite action next time.
            if (_ProcessCancel == true)
            {
                _ProcessCancel = false;

                if (_ik.la)
                {
                    wf.Items[0].Text = MenuText.SelectAllEnglish();
                }
                else
                {
                    wf.Items[0].Text = MenuText.SelectAllLocal();
                }
            }
            else
            {
                _ProcessCancel = true;

                if (_ik.la)
                {
                    wf.Items[0].Text = MenuText.DeselectAllEnglish();
                }
                else
                {
                    wf.Items[0].Text = MenuText.DeselectAllLocal();
                }
            }

            // Selection is cleared in both branches. The toggle state is applied during the
            // refresh that follows.
            ClearMultiSelection();
            RefreshSelectedObjectInfo();
            _ik.Refresh();
            return true;
        }
        #endregion

        #region Method Name : SaveSelectedObjectsToClipBoard

        /// <summary>
        /// Save selected objects to clipboard
        /// </summary>
        /// <returns>Copied successfully or not.</returns>
        private bool SaveSelectedObjectsToClipBoard()
        {
            _Copied = false;
            TempFileCollection TempDir = new TempFileCollection(System.IO.Path.GetTempPath());

            try
            {
                // The clipboard file name is rebuilt from the temp folder on every copy. A file
                // left by an earlier copy is deleted only when its path differs from the new one,
                // so the current clipboard file is not removed before it is rewritten.
                if (wg != TempDir.TempDir + _EditTempFile)
                {
                    // A failed delete (file missing, locked or null path) is swallowed so that
                    // copying still goes ahead.
                    File.Delete(wg);
                }
            }
            catch
            {
            }

            // The same path is reused on every copy, so each copy overwrites the file the
            // clipboard refers to.
            wg = TempDir.TempDir + _EditTempFile;

            if (!_ik.b())
            {
                _ik.__n4b227777d4dd1fc61c6f884f();
                return false;
            }

            _ik.ou = Error.ERR_0_No_Error;

            if (tx.Count == 0)
            {
                _ik.ou = Error.ERR_10_NO_ANNOTATION;
                return false;
            }

            // In multi-select mode an empty selection list means there is nothing to copy, even
            // when annotations exist.
            if (editKind == KindOfEdit.MultiSelect && ur.Count == 0)
            {
                _ik.ou = Error.ERR_10_NO_ANNOTATION;
                return false;
            }

            // In single-select mode xp is a 1-based object number: 0 means nothing is selected,
            // and a number above tx.Count is out of range.
            if (editKind != KindOfEdit.MultiSelect)
            {
                if (xp == 0 || xp > tx.Count)
                {
                    _ik.ou = Error.ERR_10_NO_ANNOTATION;
                    return false;
                }
            }

            // Save the annotation to a temporary file.
            bool result = tr.WriteDocument(wg, true);

            // The clipboard holds a file-drop list pointing at the temporary file rather than the
            // data itself. The file must therefore stay on disk for a later paste to read it.
            if (result)
            {
                // Copy the temporary file to the clipboard.
                Clipboard.SetFileDropList(new StringCollection() { wg });

                // _Copied is set only when this flag is on; SelectMultiObjects always clears the
                // flag before selecting.
                if (_WmfOCXMultipleSELWithFIRSTFIRSTOBJ)
                {
                    _Copied = true;
                }
            }

            // Only the TempFileCollection's own files are deleted here; wg was never added
            // to it, so the clipboard file is kept.
            TempDir.Delete();
            return result;
        }
        #endregion
        #region Method Name : CopySelectedObjects

        /// <summary>
        /// Copy selected objects
        /// </summary>
        /// <returns>
        /// Object is copied to clip board or not.
        /// </returns>
        public bool CopySelectedObjects()
        {
            if (_ik.rn)
            {
                _ik.ou = Error.ERR_35_CANNOT_PROCESS_USER_REQUEST;
                return false;
            }

            bool result = SaveSelectedObjectsToClipBoard();

            // The undo-limit event is raised on failure as well as success.
            EventArgs EventT = new System.EventArgs();
            _ik.OnUndoLimitChanged(EventT);
            return result;
        }

        #endregion

        #region Method Name : CutSelectedObjects

        /// <summary>
        /// Cut selected objects
        /// </summary>
        /// <returns>
        /// Result of the object(s) removed from the image and saved to clip board.
        /// </returns>
        public bool CutSelectedObjects()
        {
            if (_ik.rn)
            {
                _ik.ou = Error.ERR_35_CANNOT_PROCESS_USER_REQUEST;
                return false;
            }

            // The copy runs first, and objects are deleted only if it succeeded, so a failed cut
            // leaves the annotations in place.
            bool Copied = SaveSelectedObjectsToClipBoard();

            // An open writing box is dealt with before deletion whether or not the copy succeeded.
            if (wb != null)
            {
                EndTextEdit();
            }

            if (Copied)
            {
                // The info refresh runs before the delete, while the selected objects still exist.
                Update_Info_IfNoClickActive();
                DeleteSelectedObjects();
            }

            // Listeners are told the undo limit changed even when the cut failed.
            EventArgs EventT = new System.EventArgs();
            _ik.OnUndoLimitChanged(EventT);
            return Copied;
        }
        #endregion
        #endregion
    }
}
