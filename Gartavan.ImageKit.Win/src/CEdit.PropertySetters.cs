
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace Gartavan.ImageKit.Win {
	#region class CEdit
	/// <summary>
	/// Implements tools to allow edit on current image. This class is accessed through CEdit property.
	/// Note: Not Thread-Safe
	/// </summary>
	public partial class CEdit : IDisposable
	{
		#region methods
		#region private bool SetDrawPoints(Point[] drawPoints)
		/// <summary>
		/// Applies new draw points to the selected object. Returns false when no edit is active or
		/// the points fail validation. Brush-type kinds keep the whole point list. Other kinds use
		/// only drawPoints[0] and drawPoints[1], so they need at least two points.
		/// </summary>
		private bool SetDrawPoints(Point[] drawPoints)
		{
			if (!CheckSelectedObject()) { // If no editing is active, no settings required (Not an error)
				return false;
			}

			if (!RefineObject(
				drawPoints, selectedObject.Kind, selectedObject.AspectRatio, selectedObject.WordWrap)) {
				// A point set that fails validation is reported as InvalidColor, not as a geometry
				// error.
				tp.ou = Gartavan.ImageKit.Error.InvalidColor;
				return false;
			}

			SaveUndoState();

			RectangleF bounds = new RectangleF();
			float offsetX = 0;
			float offsetY = 0;

			// Brush-type kinds replace the stored point list completely. It is cleared and trimmed
			// first, so no points from the previous shape survive.
			if (IsLineKind(selectedObject.Kind)) {
				ty.Clear();
				ty.TrimExcess();

				// When any of these flags is set, the shape's bounds are moved back inside the
				// image. Every point is shifted by the same offset, so the shape's form stays the
				// same.
				if (yo || movePositionToInsideClip_Move || yr) {
					GetBounds(drawPoints);
					bounds = GetRotatedBounds(
						ug, uh, ui, uj,
						selectedObject.PenWidth, ve, selectedObject.Kind);

					// Only one side per axis is corrected. Left takes precedence over right, and
					// top over bottom. If a shape is larger than the image, only one edge ends up
					// inside.
					if (bounds.Left < 0) {
						// The offset is negative here, and subtracting it moves the points right.
						// Example: bounds.Left = -5 gives offsetX = -5, and X = 10 becomes 15.
						offsetX = bounds.Left;
					}
					else if (bounds.Right > tp.currentImage.Width) {
						// Example: Right = 820 with an image width of 800 gives offsetX = 20, so
						// every X moves 20 pixels left.
						offsetX = bounds.Right - tp.currentImage.Width;
					}

					if (bounds.Top < 0) {
						offsetY = bounds.Y;
					}
					else if (bounds.Bottom > tp.currentImage.Height) {
						offsetY = bounds.Bottom - tp.currentImage.Height;
					}

					for (int i = 0; i < drawPoints.Length; i++) {
						// Convert.ToInt32 rounds half to even. A shifted X of 12.5 becomes 12, and
						// 13.5 becomes 14.
						ty.Add(new Point(
							Convert.ToInt32(drawPoints[i].X - offsetX),
							Convert.ToInt32(drawPoints[i].Y - offsetY)));
					}
				}
				else {
					for (int i = 0; i < drawPoints.Length; i++) {
						ty.Add(drawPoints[i]);
					}
				}
			}
			else {
				// Two-point kinds store their start and end corners in ub/ud (start) and uc/ue
				// (end).
				ub = drawPoints[0].X;
				ud = drawPoints[0].Y;
				uc = drawPoints[1].X;
				ue = drawPoints[1].Y;

				// Images that keep their aspect ratio, and text or stamps without word wrap, have
				// their end point recomputed from the previous points. The drag therefore cannot
				// set the size freely.
				if ((selectedObject.Kind == KindOfEdit.Image && selectedObject.AspectRatio)
					|| ((selectedObject.Kind == KindOfEdit.Text || selectedObject.Kind == KindOfEdit.Stamp)
					&& !selectedObject.WordWrap)) {
					Point point = GetContentBoxEnd(
						selectedObject.DrawPoints, ub, uc, ud, ue);

					uc = point.X;
					ue = point.Y;
				}

				if (yo || movePositionToInsideClip_Move || yr) {
					// Lines have their own bounds calculation that takes the double-line setting
					// into account. Other kinds use the angle ve instead.
					if (selectedObject.Kind == KindOfEdit.Line) {
						bounds = GetStrokeBounds(
							ub, uc, ud, ue,
							selectedObject.PenWidth, selectedObject.DoubleLine);
					}
					else {
						bounds = GetRotatedBounds(
							ub, uc, ud, ue,
							selectedObject.PenWidth, ve, selectedObject.Kind);
					}

					if (bounds.Left < 0) {
						offsetX = bounds.Left;
					}
					else if (bounds.Right > tp.currentImage.Width) {
						offsetX = bounds.Right - tp.currentImage.Width;
					}

					if (bounds.Top < 0) {
						offsetY = bounds.Y;
					}
					else if (bounds.Bottom > tp.currentImage.Height) {
						offsetY = bounds.Bottom - tp.currentImage.Height;
					}

					// The correction shifts the end point held in uc/ue, so an end point adjusted
					// for aspect ratio or text size above is kept.
					if (offsetX != 0 || offsetY != 0) {
						ub = Convert.ToInt32(drawPoints[0].X - offsetX);
						ud = Convert.ToInt32(drawPoints[0].Y - offsetY);
						uc = Convert.ToInt32(uc - offsetX);
						ue = Convert.ToInt32(ue - offsetY);
					}
				}
			}

			// The redraw runs only after all coordinates are final, so a half-shifted shape is
			// never painted.
			UpdateSelectedObject();
			return true;
		}
		#endregion
		#region [EditorBrowsable(EditorBrowsableState.Never)] public bool SetSelectedObjectDoubleLine(bool setDouble)
		/// <summary>
		/// This setter and the ones after it follow one pattern. They return false quietly when no
		/// edit is active. They set tp.ou and return false when the selected kind does not support
		/// the property. Otherwise SaveUndoState() runs before the change, and UpdateSelectedObject() runs only when the value
		/// actually differs.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)] public bool SetSelectedObjectDoubleLine(
			bool setDouble)
		{
			if (!CheckSelectedObject()) { // If no editing is active, no settings required (Not an error)
				return false;
			}

			if (!IsLineKind(
				selectedObject.Kind)) {
				tp.ou = Gartavan.ImageKit.Error.InvalidSetMethod;
				return false;
			}

			SaveUndoState();

			// Setting the same value again returns true but does not redraw.
			if (selectedObject.DoubleLine != setDouble) {
				selectedObject.DoubleLine = setDouble;
				UpdateSelectedObject();
			}
			return true;
		}
		#endregion
		#region private bool SetDashStyle(DashStyle dashStyle)
		private bool SetDashStyle(System.Drawing.Drawing2D.DashStyle dashStyle)
		{
			if (!CheckSelectedObject()) { // If no editing is active, no settings required (Not an error)
				return false;
			}

			if (!IsLineKind(
				selectedObject.Kind)) {
				tp.ou = Gartavan.ImageKit.Error.InvalidSetMethod;
				return false;
			}

			SaveUndoState();

			if (selectedObject.DashStyle != dashStyle) {
				selectedObject.DashStyle = dashStyle;
				UpdateSelectedObject();
			}
			return true;
		}
		#endregion
		#region private bool SetDashPattern(float[] pattern)
		private bool SetDashPattern(float[] pattern)
		{
			if (!CheckSelectedObject()) { // If no editing is active, no settings required (Not an error)
				return false;
			}

			if (!IsLineKind(
				selectedObject.Kind)) {
				tp.ou = Gartavan.ImageKit.Error.InvalidSetMethod;
				return false;
			}

			SaveUndoState();

			// This compares array references, not their contents. Passing the same array after
			// changing it in place skips the redraw.
			if (selectedObject.DashPattern != pattern) {
				selectedObject.DashPattern = pattern;
				UpdateSelectedObject();
			}
			return true;
		}
		#endregion
		#region private bool SetStartLineCap(LineCap lineCap)
		private bool SetStartLineCap(System.Drawing.Drawing2D.LineCap lineCap)
		{
			if (!CheckSelectedObject()) { // If no editing is active, no settings required (Not an error)
				return false;
			}

			if (selectedObject.Kind != KindOfEdit.Line && selectedObject.Kind != KindOfEdit.Polyline
				&& selectedObject.Kind != KindOfEdit.Pen) {
				tp.ou = Gartavan.ImageKit.Error.InvalidSetMethod;
				return false;
			}

			SaveUndoState();

			if (selectedObject.StartLineCap != lineCap) {
				selectedObject.StartLineCap = lineCap;
				UpdateSelectedObject();
			}
			return true;
		}
		#endregion
		#region private bool SetEndLineCap(LineCap lineCap)
		private bool SetEndLineCap(System.Drawing.Drawing2D.LineCap lineCap)
		{
			if (!CheckSelectedObject()) { // If no editing is active, no settings required (Not an error)
				return false;
			}

			if (selectedObject.Kind != KindOfEdit.Line && selectedObject.Kind != KindOfEdit.Polyline
				&& selectedObject.Kind != KindOfEdit.Pen) {
				tp.ou = Gartavan.ImageKit.Error.InvalidSetMethod;
				return false;
			}

			SaveUndoState();

			if (selectedObject.EndLineCap != lineCap) {
				selectedObject.EndLineCap = lineCap;
				UpdateSelectedObject();
			}
			return true;
		}
		#endregion
		#region private bool SetLineJoin(LineJoin lineJoin)
		private bool SetLineJoin(System.Drawing.Drawing2D.LineJoin lineJoin)
		{
			if (!CheckSelectedObject()) { // If no editing is active, no settings required (Not an error)
				return false;
			}

			if (!IsMultiPointKind(
				selectedObject.Kind)) {
				tp.ou = Gartavan.ImageKit.Error.InvalidSetMethod;
				return false;
			}

			SaveUndoState();

			if (selectedObject.LineJoin != lineJoin) {
				selectedObject.LineJoin = lineJoin;
				UpdateSelectedObject();
			}
			return true;
		}
		#endregion
		#region private bool SetStartArrowCap(bool startArrowCap)
		private bool SetStartArrowCap(bool startArrowCap)
		{
			if (!CheckSelectedObject()) { // If no editing is active, no settings required (Not an error)
				return false;
			}

			if (selectedObject.Kind != KindOfEdit.Line && selectedObject.Kind != KindOfEdit.Polyline) {
				tp.ou = Gartavan.ImageKit.Error.InvalidSetMethod;
				return false;
			}

			SaveUndoState();

			// Unlike most setters, the arrow on/off flags always redraw, even when the value does
			// not change.
			selectedObject.StartArrowCap = startArrowCap;
			UpdateSelectedObject();
			return true;
		}
		#endregion
		#region private bool SetStartArrowCapFilled(bool startArrowCapFilled)
		private bool SetStartArrowCapFilled(bool startArrowCapFilled)
		{
			if (!CheckSelectedObject()) { // If no editing is active, no settings required (Not an error)
				return false;
			}

			if (selectedObject.Kind != KindOfEdit.Line && selectedObject.Kind != KindOfEdit.Polyline) {
				tp.ou = Gartavan.ImageKit.Error.InvalidSetMethod;
				return false;
			}

			SaveUndoState();

			if (selectedObject.StartArrowCapFilled != startArrowCapFilled) {
				selectedObject.StartArrowCapFilled = startArrowCapFilled;
				UpdateSelectedObject();
			}
			return true;
		}
		#endregion
		#region private bool SetStartArrowCapSize(int startArrowCapSize)
		private bool SetStartArrowCapSize(int startArrowCapSize)
		{
			if (!CheckSelectedObject()) { // If no editing is active, no settings required (Not an error)
				return false;
			}

			if (selectedObject.Kind != KindOfEdit.Line && selectedObject.Kind != KindOfEdit.Polyline) {
				tp.ou = Gartavan.ImageKit.Error.InvalidSetMethod;
				return false;
			}

			SaveUndoState();

			if (selectedObject.StartArrowCapSize != startArrowCapSize) {
				selectedObject.StartArrowCapSize = startArrowCapSize;
				UpdateSelectedObject();
			}
			return true;
		}
		#endregion
		#region private bool SetEndArrowCap(bool endArrowCap)
		private bool SetEndArrowCap(bool endArrowCap)
		{
			if (!CheckSelectedObject()) { // If no editing is active, no settings required (Not an error)
				return false;
			}

			if (selectedObject.Kind != KindOfEdit.Line && selectedObject.Kind != KindOfEdit.Polyline) {
				tp.ou = Gartavan.ImageKit.Error.InvalidSetMethod;
				return false;
			}

			SaveUndoState();

			selectedObject.EndArrowCap = endArrowCap;
			UpdateSelectedObject();
			return true;
		}
		#endregion
		#region private bool SetEndArrowCapFilled(bool endArrowCapFilled)
		private bool SetEndArrowCapFilled(bool endArrowCapFilled)
		{
			if (!CheckSelectedObject()) { // If no editing is active, no settings required (Not an error)
				return false;
			}

			if (selectedObject.Kind != KindOfEdit.Line && selectedObject.Kind != KindOfEdit.Polyline) {
				tp.ou = Gartavan.ImageKit.Error.InvalidSetMethod;
				return false;
			}

			SaveUndoState();

			if (selectedObject.EndArrowCapFilled != endArrowCapFilled) {
				selectedObject.EndArrowCapFilled = endArrowCapFilled;
				UpdateSelectedObject();
			}
			return true;
		}
		#endregion
		#region private bool SetEndArrowCapSize(int endArrowCapSize)
		private bool SetEndArrowCapSize(int endArrowCapSize)
		{
			if (!CheckSelectedObject()) { // If no editing is active, no settings required (Not an error)
				return false;
			}

			if (selectedObject.Kind != KindOfEdit.Line && selectedObject.Kind != KindOfEdit.Polyline) {
				tp.ou = Gartavan.ImageKit.Error.InvalidSetMethod;
				return false;
			}

			SaveUndoState();

			if (selectedObject.EndArrowCapSize != endArrowCapSize) {
				selectedObject.EndArrowCapSize = endArrowCapSize;
				UpdateSelectedObject();
			}
			return true;
		}
		#endregion
		#region private bool SetClosePenLine(bool closePenLine)
		private bool SetClosePenLine(bool closePenLine)
		{
			if (!CheckSelectedObject()) { // If no editing is active, no settings required (Not an error)
				return false;
			}

			if (selectedObject.Kind != KindOfEdit.Pen) {
				tp.ou = Gartavan.ImageKit.Error.InvalidSetMethod;
				return false;
			}

			SaveUndoState();

			if (selectedObject.ClosePenLine != closePenLine) {
				selectedObject.ClosePenLine = closePenLine;
				UpdateSelectedObject();
			}
			return true;
		}
		#endregion
		#region private bool SetRoundRectangleRadius(int radius)
		private bool SetRoundRectangleRadius(int radius)
		{
			if (!CheckSelectedObject()) { // If no editing is active, no settings required (Not an error)
				return false;
			}

			if (selectedObject.Kind != KindOfEdit.RoundRectangle && selectedObject.Kind != KindOfEdit.Stamp) {
				tp.ou = Gartavan.ImageKit.Error.InvalidSetMethod;
				return false;
			}

			SaveUndoState();

			if (selectedObject.RoundRectangleRadius != radius) {
				selectedObject.RoundRectangleRadius = radius;
				UpdateSelectedObject();
			}
			return true;
		}
		#endregion
		#region [EditorBrowsable(EditorBrowsableState.Never)] public bool SetSelectedObjectFont(Font setFont)
		[EditorBrowsable(EditorBrowsableState.Never)] public bool SetSelectedObjectFont(
			Font setFont)
		{
			// Font parts are applied one at a time and stop at the first failure. A failure
			// partway through leaves the earlier parts applied. A null font throws before any
			// check is made.
			if (!SetFontName(setFont.Name)) {
				return false;
			}

			if (!SetFontSize(setFont.Size)) {
				return false;
			}

			if (!SetFontBold(setFont.Bold)) {
				return false;
			}

			if (!SetFontItalic(setFont.Italic)) {
				return false;
			}

			if (!SetFontStrikeout(setFont.Strikeout)) {
				return false;
			}

			return SetFontUnderline(setFont.Underline)
				;
		}
		#endregion
		#region private bool SetFontBold(bool fontBold)
		private bool SetFontBold(bool fontBold)
		{
			if (!CheckSelectedObject()) { // If no editing is active, no settings required (Not an error)
				return false;
			}

			if (selectedObject.Kind != KindOfEdit.Text && selectedObject.Kind != KindOfEdit.Stamp) {
				tp.ou = Gartavan.ImageKit.Error.InvalidSetMethod;
				return false;
			}

			SaveUndoState();

			if (selectedObject.FontBold != fontBold) {
				selectedObject.FontBold = fontBold;
				UpdateSelectedObject();
			}
			return true;
		}
		#endregion
		#region private bool SetFontItalic(bool fontItalic)
		private bool SetFontItalic(bool fontItalic)
		{
			if (!CheckSelectedObject()) { // If no editing is active, no settings required (Not an error)
				return false;
			}

			if (selectedObject.Kind != KindOfEdit.Text && selectedObject.Kind != KindOfEdit.Stamp) {
				tp.ou = Gartavan.ImageKit.Error.InvalidSetMethod;
				return false;
			}

			SaveUndoState();

			if (selectedObject.FontItalic != fontItalic) {
				selectedObject.FontItalic = fontItalic;
				UpdateSelectedObject();
			}
			return true;
		}
		#endregion
		#region private bool SetFontName(string fontName)
		private bool SetFontName(string fontName)
		{
			if (!CheckSelectedObject()) { // If no editing is active, no settings required (Not an error)
				return false;
			}

			if (selectedObject.Kind != KindOfEdit.Text && selectedObject.Kind != KindOfEdit.Stamp) {
				tp.ou = Gartavan.ImageKit.Error.InvalidSetMethod;
				return false;
			}

			SaveUndoState();

			if (selectedObject.FontName != fontName) {
				selectedObject.FontName = fontName;
				UpdateSelectedObject();
			}
			return true;
		}
		#endregion
		#region private bool SetFontSize(float fontSize)
		private bool SetFontSize(float fontSize)
		{
			if (!CheckSelectedObject()) { // If no editing is active, no settings required (Not an error)
				return false;
			}

			if (selectedObject.Kind != KindOfEdit.Text && selectedObject.Kind != KindOfEdit.Stamp) {
				tp.ou = Gartavan.ImageKit.Error.InvalidSetMethod;
				return false;
			}

			SaveUndoState();

			if (selectedObject.FontSize != fontSize) {
				selectedObject.FontSize = fontSize;
				UpdateSelectedObject();
			}
			return true;
		}
		#endregion
		#region private bool SetFontStrikeout(bool fontStrikeout)
		private bool SetFontStrikeout(bool fontStrikeout)
		{
			if (!CheckSelectedObject()) { // If no editing is active, no settings required (Not an error)
				return false;
			}

			if (selectedObject.Kind != KindOfEdit.Text && selectedObject.Kind != KindOfEdit.Stamp) {
				tp.ou = Gartavan.ImageKit.Error.InvalidSetMethod;
				return false;
			}

			SaveUndoState();

			if (selectedObject.FontStrikeout != fontStrikeout) {
				selectedObject.FontStrikeout = fontStrikeout;
				UpdateSelectedObject();
			}
			return true;
		}
		#endregion
		#region private bool SetFontUnderline(bool fontUnderline)
		private bool SetFontUnderline(bool fontUnderline)
		{
			if (!CheckSelectedObject()) { // If no editing is active, no settings required (Not an error)
				return false;
			}

			if (selectedObject.Kind != KindOfEdit.Text && selectedObject.Kind != KindOfEdit.Stamp) {
				tp.ou = Gartavan.ImageKit.Error.InvalidSetMethod;
				return false;
			}

			SaveUndoState();

			if (selectedObject.FontUnderline != fontUnderline) {
				selectedObject.FontUnderline = fontUnderline;
				UpdateSelectedObject();
			}
			return true;
		}
		#endregion
		#region [EditorBrowsable(EditorBrowsableState.Never)] public bool SetSelectedObjectText(string setText)
		[EditorBrowsable(EditorBrowsableState.Never)] public bool SetSelectedObjectText(
			string setText)
		{
			if (!CheckSelectedObject()) { // If no editing is active, no settings required (Not an error)
				return false;
			}

			if (selectedObject.Kind != KindOfEdit.Text && selectedObject.Kind != KindOfEdit.Stamp) {
				tp.ou = Gartavan.ImageKit.Error.InvalidSetMethod;
				return false;
			}

			SaveUndoState();

			// When afs is set, an unchanged text still redraws so that pending typed changes get
			// rendered.
			if (selectedObject.Text != setText) {
				selectedObject.Text = setText;
				UpdateSelectedObject();
			}
			else if (afs) {
				UpdateSelectedObject();
			}

			return true;
		}
		#endregion
		#region [EditorBrowsable(EditorBrowsableState.Never)] public bool SetSelectedObjectWordWrap(bool setWwrap)
		[EditorBrowsable(EditorBrowsableState.Never)] public bool SetSelectedObjectWordWrap(
			bool setWwrap)
		{
			if (!CheckSelectedObject()) { // If no editing is active, no settings required (Not an error)
				return false;
			}

			if (selectedObject.Kind != KindOfEdit.Text && selectedObject.Kind != KindOfEdit.Stamp) {
				tp.ou = Gartavan.ImageKit.Error.InvalidSetMethod;
				return false;
			}

			SaveUndoState();

			if (selectedObject.WordWrap != setWwrap) {
				selectedObject.WordWrap = setWwrap;
				UpdateSelectedObject();
			}
			return true;
		}
		#endregion
		#region [EditorBrowsable(EditorBrowsableState.Never)] public bool SetSelectedObjectBorder(bool setBorder)
		[EditorBrowsable(EditorBrowsableState.Never)] public bool SetSelectedObjectBorder(
			bool setBorder)
		{
			if (!CheckSelectedObject()) { // If no editing is active, no settings required (Not an error)
				return false;
			}

			if (selectedObject.Kind != KindOfEdit.Text && selectedObject.Kind != KindOfEdit.Stamp) {
				tp.ou = Gartavan.ImageKit.Error.InvalidSetMethod;
				return false;
			}

			SaveUndoState();

			if (selectedObject.Border != setBorder) {
				selectedObject.Border = setBorder;
				UpdateSelectedObject();
			}
			return true;
		}
		#endregion
		#region private bool SetBorderColor(Color borderColor)
		private bool SetBorderColor(Color borderColor)
		{
			if (!CheckSelectedObject()) { // If no editing is active, no settings required (Not an error)
				return false;
			}

			if (selectedObject.Kind != KindOfEdit.Text && selectedObject.Kind != KindOfEdit.Stamp) {
				tp.ou = Gartavan.ImageKit.Error.InvalidSetMethod;
				return false;
			}

			SaveUndoState();

			if (selectedObject.BorderColor != borderColor) {
				selectedObject.BorderColor = borderColor;
				UpdateSelectedObject();
			}
			return true;
		}
		#endregion
		#region private bool SetBorderColorOpacity(int borderColorOpacity)
		private bool SetBorderColorOpacity(int borderColorOpacity)
		{
			if (!CheckSelectedObject()) { // If no editing is active, no settings required (Not an error)
				return false;
			}

			if (selectedObject.Kind != KindOfEdit.Text && selectedObject.Kind != KindOfEdit.Stamp) {
				tp.ou = Gartavan.ImageKit.Error.InvalidSetMethod;
				return false;
			}

			SaveUndoState();

			if (selectedObject.BorderColorOpacity != borderColorOpacity) {
				selectedObject.BorderColorOpacity = borderColorOpacity;
				UpdateSelectedObject();
			}
			return true;
		}
		#endregion
		#region private bool SetBorderShape(Shape borderShape)
		// For Stamp
		private bool SetBorderShape(Shape borderShape)
		{
			if (!CheckSelectedObject()) { // If no editing is active, no settings required (Not an error)
				return false;
			}

			if (selectedObject.Kind != KindOfEdit.Stamp) {
				tp.ou = Gartavan.ImageKit.Error.InvalidSetMethod;
				return false;
			}

			SaveUndoState();

			if (selectedObject.BorderShape != borderShape) {
				selectedObject.BorderShape = borderShape;
				UpdateSelectedObject();
			}
			return true;
		}
		#endregion
		#region private bool SetTextAlign(Align alignment)
		private bool SetTextAlign(Align alignment)
		{
			if (!CheckSelectedObject()) { // If no editing is active, no settings required (Not an error)
				return false;
			}

			if (selectedObject.Kind != KindOfEdit.Stamp) {
				tp.ou = Gartavan.ImageKit.Error.InvalidSetMethod;
				return false;
			}

			SaveUndoState();

			if (selectedObject.TextAlign != alignment) {
				selectedObject.TextAlign = alignment;
				UpdateSelectedObject();
			}
			return true;
		}
		#endregion
		#region private bool SetVerticalText(bool vertical)
		private bool SetVerticalText(bool vertical)
		{
			if (!CheckSelectedObject()) { // If no editing is active, no settings required (Not an error)
				return false;
			}

			if (selectedObject.Kind != KindOfEdit.Text && selectedObject.Kind != KindOfEdit.Stamp) {
				tp.ou = Gartavan.ImageKit.Error.InvalidSetMethod;
				return false;
			}

			SaveUndoState();

			if (selectedObject.VerticalText != vertical) {
				selectedObject.VerticalText = vertical;
				UpdateSelectedObject();
			}
			return true;
		}
		#endregion
		#region private bool SetRightToLeft(bool setRightToLeft)
		private bool SetRightToLeft(bool setRightToLeft)
		{
			if (!CheckSelectedObject()) { // If no editing is active, no settings required (Not an error)
				return false;
			}

			if (selectedObject.Kind != KindOfEdit.Text && selectedObject.Kind != KindOfEdit.Stamp) {
				tp.ou = Gartavan.ImageKit.Error.InvalidSetMethod;
				return false;
			}

			SaveUndoState();

			if (selectedObject.RightToLeft != setRightToLeft) {
				selectedObject.RightToLeft = setRightToLeft;
				UpdateSelectedObject();
			}
			return true;
		}
		#endregion
		#region [EditorBrowsable(EditorBrowsableState.Never)] public bool SetSelectedObjectImage(string setImageFile)
		[EditorBrowsable(EditorBrowsableState.Never)] public bool SetSelectedObjectImage(
			string setImageFile)
		{
			if (!CheckSelectedObject()) { // If no editing is active, no settings required (Not an error)
				return false;
			}

			// This is also allowed for kinds other than Image while adw is set.
			if (selectedObject.Kind != KindOfEdit.Image && !adw) {
				tp.ou = Gartavan.ImageKit.Error.InvalidSetMethod;
				return false;
			}

			SaveUndoState();

			// The file name is always assigned and va is raised, even when the name is the same.
			// This forces the image to reload on the next redraw.
			selectedObject.ImageFileName = setImageFile;

			va = true;

			UpdateSelectedObject();

			return true;
		}
		#endregion
		#region [EditorBrowsable(EditorBrowsableState.Never)] public bool SetSelectedObjectAspectRatio(bool setARatio)
		[EditorBrowsable(EditorBrowsableState.Never)] public bool SetSelectedObjectAspectRatio(
			bool setARatio)
		{
			if (!CheckSelectedObject()) { // If no editing is active, no settings required (Not an error)
				return false;
			}

			if (selectedObject.Kind != KindOfEdit.Image) {
				tp.ou = Gartavan.ImageKit.Error.InvalidSetMethod;
				return false;
			}

			SaveUndoState();

			if (selectedObject.AspectRatio != setARatio) {
				selectedObject.AspectRatio = setARatio;
				UpdateSelectedObject();
			}
			return true;
		}
		#endregion
		#region [EditorBrowsable(EditorBrowsableState.Never)] public bool SetSelectedObjectRefinePasteImage(bool setRefine)
		[EditorBrowsable(EditorBrowsableState.Never)] public bool SetSelectedObjectRefinePasteImage(
			bool setRefine)
		{
			if (!CheckSelectedObject()) { // If no editing is active, no settings required (Not an error)
				return false;
			}

			if (selectedObject.Kind != KindOfEdit.Image) {
				tp.ou = Gartavan.ImageKit.Error.InvalidSetMethod;
				return false;
			}

			SaveUndoState();

			if (selectedObject.RefinePasteImage != setRefine) {
				selectedObject.RefinePasteImage = setRefine;
				UpdateSelectedObject();
			}
			return true;
		}
		#endregion
		#region private bool SetNotes(string notes)
		/// <summary>
		/// Notes apply to every kind, so there is no kind check here.
		/// </summary>
		private bool SetNotes(string notes)
		{
			if (!CheckSelectedObject()) { // If no editing is active, no settings required (Not an error)
				return false;
			}

			SaveUndoState();

			selectedObject.Notes = notes;
			UpdateSelectedObject();
			return true;
		}
		#endregion
		#endregion
		#region private method CEdit

		void ClearEditObject()
		{
			// The default struct is not guaranteed to have Kind None, so Kind is set explicitly
			// after the reset.
			selectedObject = default(EDIT_OBJECT);
			selectedObject.Kind = KindOfEdit.None;

			wo = 0; // textBox or image control tag
		}

		internal void ResetEditState()
		{
			ua = false;

			// reset context menu
			if (wq != KindOfEdit.MultiSelect) {
				// The first context-menu item's text is reset according to tp.la. Multi-select
				// leaves the menu as it is.
				if (tp.la)
				{
					wf.Items[0].Text = aa.ag.bjk();
				}
				else
				{
					wf.Items[0].Text = aa.ag.bjl();
				}
			}

			// End text and image

			if (wq == KindOfEdit.Text || wq == KindOfEdit.Stamp) {
				EndTextEdit();
				vz = false;
			}
			// No tool is active, but a text or stamp object is selected. Its typed text is
			// committed only when a key was pressed, the text changed, and wb exists.
			if (wq == KindOfEdit.None) {
				if (selectedObject.Kind == KindOfEdit.Text || selectedObject.Kind == KindOfEdit.Stamp) {
					if (wz && afs && wb != null)	//Key_Pressed && Set_TextChanged
					{
						EndTextEdit();
					}
				}
			}

			if (IsLineKind(wq)) //TypeIsBrush
			{
				ClearDrawPoints();
			}

			tp.mk = false;
			acy = false;
			acz = false;
			adl = false;
			adm = false;
			// The cursor is restored last, after every flag has been cleared.
			tp.Cursor = tp.defaultCursor;
		}

		internal void ClearTextFileAndPoints()
		{
			xf = ""; // newTextFile
			ub = 0; // newStartPoint.X
			uc = 0; // newEndPoint.X
			ud = 0; // newStartPoint.Y
			ue = 0; // newEndPoint.Y
		}

		internal void ClearPoints()
		{
			ub = 0; // newStartPoint.X
			uc = 0; // newEndPoint.X
			ud = 0; // newStartPoint.Y
			ue = 0; // newEndPoint.Y
		}

		void ClearSelection()
		{
			// -99999 marks that no mouse-down point is recorded.
			moused_on_control = new Point(-99999, -99999); // MouseDownPoint
			m_CursorBounds = new RectangleF(); // imageRectangleF
			m_CursorRect = new Rectangle(); // imageRectangle
			// Pending typed text of a selected text or stamp is ended before Kind is reset to None.
			if (selectedObject.Kind == KindOfEdit.Text || selectedObject.Kind == KindOfEdit.Stamp) {
				if (wz && afs && wb != null)	// Key_Pressed && Set_TextChanged
				{
					EndTextEdit();
				}
			}
			selectedObject.Kind = KindOfEdit.None; // objectSelected
			xp = 0; // count
			// The value 100 is kept. Any other value goes back to 0.
			if (ux != 100) {
				ux = 0; // checkState
			}
			wo = 0; // imgControlTag
			wn = 0; // imgControlTopLeft
			ve = 0; // imgControlAngle
			vf = 0; // savedControlAngle
			// ClearEditObject resets selectedObject again and also clears wo, so the earlier changes to those
			// fields are overwritten.
			ClearEditObject();
			tp.Refresh(); // Refresh
		}

		internal void ResetMouseState()
		{
			moused_on_control = new Point(-99999, -99999); // MouseDownPoint
			// While vy is set, the stored points survive a mouse reset. ClearDrawPoints is the
			// call that clears vy.
			if (!vy) {
				ClearPoints();
			}

			m_CursorBounds = new RectangleF(); // imageRectangleF
			m_CursorRect = new Rectangle(); // imageRectangle
			ur.Clear(); // closedPolyLineStartPointPos
			ur.TrimExcess();
			ut = false; // includeWhenWriting
			abx = false; // Set_Edit_Convert
			tp.Refresh(); // Refresh
		}

		internal void ClearDrawPoints()
		{
			ty.Clear(); // drawPoints
			ty.TrimExcess();
			ClearPoints();
			vy = false;
			acy = false;
			acz = false;
			adl = false;
			adm = false;

			// Refresh errors are swallowed so that clearing the state always completes, even when
			// the control can no longer paint.
			try {
				tp.Refresh();
			} catch {
			}
		}

		void EndTextEdit()
		{
			// ReleaseTextBox() runs before the points are cleared, because it still needs them to render the
			// final text.
			ReleaseTextBox(); // Show_R_Text
			ClearPoints();

			wa = false; // Set_Refresh_Text
			aft = false; // Set_Delete_Text
			agd = 0; // Count_Delete_Text

			try {
				tp.Refresh();
			} catch {
			}
		}
		#endregion
	}
	#endregion
}
