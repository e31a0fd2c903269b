/*
 * Gives CEdit's callers other names for methods written elsewhere in the class. Each wrapper is a
 * one-line forward that holds no state, so both names have the same effect. Any undo, status or
 * redraw behaviour comes entirely from the target. The only logic is argument order: GetFont swaps
 * strikeout and underline, and every other wrapper passes its arguments unchanged.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Gartavan.ImageKit.Win
{
    /// <summary>
    /// Methods called under other names than the ones they are written under: each forwards to its
    /// written body.
    /// </summary>
    public partial class CEdit
    {
        // Fonts and brushes
        // Callers pass strikeout before underline; GetCustomFont takes underline first.
        internal Font GetFont(string family, float size, bool bold, bool italic, bool strikeout, bool underline, double ratio) { return GetCustomFont(family, size, bold, italic, underline, strikeout, ratio); }
        /// <summary>
        /// Arguments reach CreateBrush in the same order, one to one, including the image index and
        /// the test flag. Unlike GetFont, no reordering happens here.
        /// </summary>
        private Brush GetCustomBrush(KindOfBrush kind, HatchStyle hatch, Color c1, Color c2, float x, float y, float w, float h, LinearGradientMode mode, int imageIndex, bool test) { return CreateBrush(kind, hatch, c1, c2, x, y, w, h, mode, imageIndex, test); }

        // Frames and bounds
        private void GetEditObjectRegion(Point[] points, ref int minX, ref int maxX, ref int minY, ref int maxY) { GetBounds(points, ref minX, ref maxX, ref minY, ref maxY); }
        /// <summary>
        /// The List overload forwards to a GetBounds overload that takes a List. This lets a caller
        /// pass a point list it is still collecting without first turning it into an array.
        /// </summary>
        private void GetEditObjectRegion(List<Point> points, ref int minX, ref int maxX, ref int minY, ref int maxY) { GetBounds(points, ref minX, ref maxX, ref minY, ref maxY); }
        /// <summary>
        /// These give the same bounds as GetEditObjectRegion. The four edges come back through ref,
        /// so C# requires callers to assign the four variables before the call.
        /// </summary>
        private void GetObjectSize(Point[] points, ref int minX, ref int maxX, ref int minY, ref int maxY) { GetBounds(points, ref minX, ref maxX, ref minY, ref maxY); }
        private void GetRectanglePoints(Point[] points, ref int minX, ref int maxX, ref int minY, ref int maxY) { GetBounds(points, ref minX, ref maxX, ref minY, ref maxY); }
        /// <summary>
        /// Returns TryGetRotation's bool unchanged. Angle and center are ref, so they carry values
        /// both into and out of the call.
        /// </summary>
        private bool GetFlipHoriPoint(bool scaled, ref float angle, ref PointF center) { return TryGetRotation(scaled, ref angle, ref center); }
        /// <summary>
        /// Forwards the index, the x and y position and the four ref edges to GetTextDrawRectangle
        /// in the same order.
        /// </summary>
        private void rect(int index, int x, int y, ref int left, ref int right, ref int top, ref int bottom) { GetTextDrawRectangle(index, x, y, ref left, ref right, ref top, ref bottom); }

        // Property setters of the selected object
        private bool ApplySelectedObjectForeColor(Color c) { return SetSelectedObjectColor(c); }
        /// <summary>
        /// Each Apply wrapper returns its setter's bool unchanged, so a false result comes straight
        /// from the setter.
        /// </summary>
        private bool ApplySelectedObjectBackColor(Color c) { return SetSelectedObjectBackColor(c); }
        private bool ApplySelectedObjectBorderColor(Color c) { return SetBorderColor(c); }
        private bool ApplySelectedObjectDrawPoints(Point[] p) { return SetDrawPoints(p); }
        private bool ApplySelectedObjectFontBold(bool v) { return SetFontBold(v); }
        private bool ApplySelectedObjectFontItalic(bool v) { return SetFontItalic(v); }
        private bool ApplySelectedObjectFontName(string v) { return SetFontName(v); }
        /// <summary>
        /// Takes the font size as a float, matching SetFontSize. An int argument converts
        /// implicitly.
        /// </summary>
        private bool ApplySelectedObjectFontSize(float v) { return SetFontSize(v); }
        private bool ApplySelectedObjectFontStrikeout(bool v) { return SetFontStrikeout(v); }
        private bool ApplySelectedObjectFontUnderline(bool v) { return SetFontUnderline(v); }

        // CEdit.DrawAndSelect's names for the drawing-from-code bodies of CEdit.BurnInAndMenu
        private bool NotAnnotation3_Line(Point[] points, KindOfEdit kind) { return AddPointsObject(points, kind); }
        /// <summary>
        /// This wrapper takes a Rectangle and returns nothing, while NotAnnotation3_Line takes
        /// explicit points and returns a bool.
        /// </summary>
        private void Annotation3(Rectangle rect, KindOfEdit kind) { AddRectangleObject(rect, kind); }

        // CEdit.cs's names for the text box and selection bodies of CEdit.PropertySetters
        private void TextBoxOff() { EndTextEdit(); }
        /// <summary>
        /// TextBoxOff and Deselect are separate wrappers, and neither calls the other's target. A
        /// caller that needs to end a text edit and clear the selection must call both.
        /// </summary>
        private void Deselect() { ClearSelection(); }
    }
}
