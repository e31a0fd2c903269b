/*
 * Holds the settings of one drawn annotation in a single value: its kind, points, pen, fill, text,
 * font, border, brush and shadow options. Because it carries arrays and strings, copying the
 * struct copies only their references, so two copies share the same DrawPoints and DashPattern
 * contents.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;

namespace Gartavan.ImageKit.Win
{
    //===========================================================================
	//
	//	EDIT_OBJECT 構造体
	//
	//===========================================================================
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct EDIT_OBJECT
    {
        /// <summary>
        /// A default value is zero, which is KindOfEdit.Select, not KindOfEdit.None, which is 99.
        /// </summary>
        internal KindOfEdit    Kind;
		internal Point[]       DrawPoints;
		internal Int32         PenWidth;
		internal Boolean       Fill;
		internal Color         ForeColor;
		internal Color         BackColor;
        /// <summary>
        /// Opacity is stored apart from the matching Color field, which carries its own alpha
        /// channel.
        /// </summary>
        internal Int32         ForeColorOpacity;
        internal Int32         BackColorOpacity;
		internal Single        Angle;
		internal Boolean       DoubleLine;
		internal DashStyle     DashStyle;
		/// <summary>
		/// In GDI+ a pen applies a dash pattern only when its DashStyle is Custom.
		/// </summary>
		internal Single[]      DashPattern;
		internal LineCap       StartLineCap;
		internal LineCap       EndLineCap;
		internal LineJoin      LineJoin;
		/// <summary>
		/// Arrow caps are set for each end separately, each with its own fill flag and size, apart
		/// from StartLineCap and EndLineCap.
		/// </summary>
		internal Boolean       StartArrowCap;
		internal Boolean       StartArrowCapFilled;
		internal Int32         StartArrowCapSize;
		internal Boolean       EndArrowCap;
		internal Boolean       EndArrowCapFilled;
		internal Int32         EndArrowCapSize;
		internal Boolean       ClosePenLine;
		internal Int32         RoundRectangleRadius;
		internal String        ImageFileName;
		internal Boolean       AspectRatio;
		internal Boolean       RefinePasteImage;
		internal String        Text;
		internal Boolean       VerticalText;
        internal Boolean       RightToLeft;
		internal Align         TextAlign;
		internal String        FontName;
		internal Single        FontSize;
		internal Boolean       FontBold;
		internal Boolean       FontItalic;
		internal Boolean       FontStrikeout;
		internal Boolean       FontUnderline;
		internal Boolean       WordWrap;
		internal Boolean       Border;
		internal Color         BorderColor;
        internal Int32         BorderColorOpacity;
		/// <summary>
		/// Takes a Shape value. Zero is Rectangle, so a default border shape is Rectangle.
		/// </summary>
		internal Shape         BorderShape;
		internal String        Notes;
        /// <summary>
        /// Solid is zero, so a default EDIT_OBJECT has a Solid brush.
        /// </summary>
        internal KindOfBrush   BrushKind;
		internal HatchStyle    HatchStyle;
		internal Color         CustomBrushColor1;
		internal Color         CustomBrushColor2;
		internal LinearGradientMode LinearGradientMode;
		internal Int32         TextBorderWidth;
		internal Color         TextBorderColor;
        internal Int32         TextBorderColorOpacity;
        internal Color         ForeColor2;
		internal Color         TextShadowColor;
        internal Int32         TextShadowColorOpacity;
        internal Int32         TextShadowOffsetX;
        internal Int32         TextShadowOffsetY;
        internal LinearGradientMode TextLinearGradientMode;
        internal Int32         TextShadowBlur;
        internal Int32         DoubleLineWidth1;
        internal Int32         DoubleLineWidth2;
        internal Int32         CurveTension;
    }
}
