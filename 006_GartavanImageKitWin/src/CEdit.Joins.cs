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
        // Per-object painters (CEdit.Redraw paint dispatch)
        private void agr(Graphics g, EDIT_OBJECT eo, float left, float right, float top, float bottom, float angle, bool isLast, int index) { DrawRectangle(g, eo, left, right, top, bottom, angle, isLast, index); }
        private void ags(Graphics g, EDIT_OBJECT eo, float left, float right, float top, float bottom, float angle, bool isLast, int index) { DrawElipse(g, eo, left, right, top, bottom, angle, isLast, index); }
        private void agt(Graphics g, EDIT_OBJECT eo, float left, float right, float top, float bottom, float angle, bool isPreview, int index) { DrawTextObject(g, eo, left, right, top, bottom, angle, isPreview, index); }
        private void agr(Graphics g, EDIT_OBJECT eo, int imageIndex, float left, float right, float top, float bottom, float angle, bool isPreview) { DrawImageObject(g, eo, imageIndex, left, right, top, bottom, angle, isPreview); }
        private void ags(Graphics g, EDIT_OBJECT eo, Point[] points, KindOfEdit kind, float factor, bool isSegment, bool isFirst, bool isLast, bool isOutput, int index) { agr(g, eo, points, kind, factor, isSegment, isFirst, isLast, isOutput, index); }

        // Fonts and brushes
        // Callers pass strikeout before underline; GetCustomFont takes underline first.
        internal Font agr(string family, float size, bool bold, bool italic, bool strikeout, bool underline, double ratio) { return GetCustomFont(family, size, bold, italic, underline, strikeout, ratio); }
        private Font GetFont(string family, float size, bool bold, bool italic, bool strikeout, bool underline, double ratio) { return GetCustomFont(family, size, bold, italic, underline, strikeout, ratio); }
        private Brush agr(KindOfBrush kind, HatchStyle hatch, Color c1, Color c2, float x, float y, float w, float h, LinearGradientMode mode, int imageIndex, bool test) { return CreateBrush(kind, hatch, c1, c2, x, y, w, h, mode, imageIndex, test); }
        private Brush GetCustomBrush(KindOfBrush kind, HatchStyle hatch, Color c1, Color c2, float x, float y, float w, float h, LinearGradientMode mode, int imageIndex, bool test) { return CreateBrush(kind, hatch, c1, c2, x, y, w, h, mode, imageIndex, test); }

        // Hit tests, frames and handles
        private bool agr(int index, float x, float y, KindOfEdit kind) { return IsInRectangle(index, x, y, kind); }
        private bool agt(int index, float x, float y) { return HitTestRotatedEllipse(index, x, y); }
        private bool agr(Graphics g, int index, float x, float y, KindOfEdit kind, bool drawOnly) { return HitTestObject(g, index, x, y, kind, drawOnly); }
        private void agr(Graphics g, KindOfEdit kind, float left, float right, float top, float bottom) { DrawSelectionFrame(g, kind, left, right, top, bottom); }
        private void agr(Graphics g, int index) { DrawPointHandles(g, index); }

        // Objects, frames and bounds
        private void agr(Point[] points, KindOfEdit kind) { AddLineObject(points, kind); }
        private void agr(double x1, double x2, double y1, double y2, int width, double angle, KindOfEdit kind, bool refresh) { DrawPolyline(x1, x2, y1, y2, width, angle, kind, refresh); }
        private void agr(Point[] points, ref int minX, ref int maxX, ref int minY, ref int maxY) { GetBounds(points, ref minX, ref maxX, ref minY, ref maxY); }
        private void GetEditObjectRegion(Point[] points, ref int minX, ref int maxX, ref int minY, ref int maxY) { GetBounds(points, ref minX, ref maxX, ref minY, ref maxY); }
        private void GetEditObjectRegion(List<Point> points, ref int minX, ref int maxX, ref int minY, ref int maxY) { GetBounds(points, ref minX, ref maxX, ref minY, ref maxY); }
        private void GetObjectSize(Point[] points, ref int minX, ref int maxX, ref int minY, ref int maxY) { GetBounds(points, ref minX, ref maxX, ref minY, ref maxY); }
        private void GetRectanglePoints(Point[] points, ref int minX, ref int maxX, ref int minY, ref int maxY) { GetBounds(points, ref minX, ref maxX, ref minY, ref maxY); }
        private void agr(int index, List<Point> corners, float angle) { RotateBounds(index, corners, angle); }
        private bool GetFlipHoriPoint(bool scaled, ref float angle, ref PointF center) { return TryGetRotation(scaled, ref angle, ref center); }
        private void rect(int index, int x, int y, ref int left, ref int right, ref int top, ref int bottom) { agr(index, x, y, ref left, ref right, ref top, ref bottom); }
        private bool brm(KindOfEdit kind) { return IsLineKind(kind); }

        // Group resize by kind (CEdit.Rotate) and single-object resize dispatch (CEdit.BoundsMoveResize A)
        private List<Point> brr(int index, int x, int y) { return AdjustEditObjectPoints(index, x, y); }
        private List<Point> agu(int index, int x, int y) { return GetRectVertex(index, x, y); }
        private void c(int x, int y) { ResizeShape(x, y); }
        private void B(int x, int y) { b(x, y); }
        private void d(int x, int y) { MdModifyEditObj(x, y); }
        private void C(int x, int y) { ResizeAnnotation(x, y); }
        private void e(int x, int y) { RotateSelected(x, y); }

        // Rotation of the selected object (SetSelectedObjectAngle)
        private void bri(float angle) { SetLineAngle(angle); }
        private void ags(float angle) { RotatePointsToAngle(angle); }

        // Property setters of the selected object
        private bool agt(Color borderColor) { return SetBorderColor(borderColor); }
        private bool ApplySelectedObjectForeColor(Color c) { return SetSelectedObjectColor(c); }
        private bool ApplySelectedObjectBackColor(Color c) { return SetSelectedObjectBackColor(c); }
        private bool ApplySelectedObjectBorderColor(Color c) { return SetBorderColor(c); }
        private bool ApplySelectedObjectDrawPoints(Point[] p) { return SetDrawPoints(p); }
        private bool ApplySelectedObjectFontBold(bool v) { return SetFontBold(v); }
        private bool ApplySelectedObjectFontItalic(bool v) { return SetFontItalic(v); }
        private bool ApplySelectedObjectFontName(string v) { return SetFontName(v); }
        private bool ApplySelectedObjectFontSize(float v) { return SetFontSize(v); }
        private bool ApplySelectedObjectFontStrikeout(bool v) { return SetFontStrikeout(v); }
        private bool ApplySelectedObjectFontUnderline(bool v) { return SetFontUnderline(v); }

        // CEdit.DrawAndSelect's names for the drawing-from-code bodies of CEdit.BurnInAndMenu
        private bool NotAnnotation3_Line(Point[] points, KindOfEdit kind) { return brl(points, kind); }
        private void Annotation3(Rectangle rect, KindOfEdit kind) { agr(rect, kind); }

        // Bounds of point sets into ug..uj, of one object, and the line selection frame
        private void brf(Point[] points) { GetBounds(points); }
        private void agr(List<Point> points) { GetBounds(points); }
        private void agr(List<Point> points, ref int minX, ref int maxX, ref int minY, ref int maxY) { GetBounds(points, ref minX, ref maxX, ref minY, ref maxY); }
        private void agz(int index) { GetObjectBounds(index); }
        private void brq(int x1, int x2, int y1, int y2, int width, bool doubleLine) { GetDrawRectangle(x1, x2, y1, y2, width, doubleLine); }

        // Group members: resize by kind, rotate
        private void brs(int index, int x, int y) { ResizeGroupMember(index, x, y); }
        private void brt(int i, int x, int y) { AddRotatedObjectPoints(i, x, y); }

        // Objects from code and from the clipboard
        private void agr(KindOfEdit kind) { AddShapeObject(kind); }
        private bool agr(Point[] points) { return SetDrawPoints(points); }
        private bool agr(int[] indexes) { return SelectMultiObjects(indexes); }
        private void ags(KindOfEdit kind, string fileName, Point[] points) { AddObjectImages(kind, fileName, points); }

        // Tracking points, frames, multi-lines and fan lines in the paint path
        private bool agr(Graphics g, bool isPreview) { return DrawTrackingPoints(g, isPreview); }
        private void agq(Graphics g, bool refresh) { DrawPolyline(g, refresh); }
        private void agr(Graphics g, EDIT_OBJECT eo, bool isPreview) { DrawMultiLinesPreview(g, eo, isPreview); }
        private void agr(Graphics g, EDIT_OBJECT eo) { AddMultiLines(g, eo); }
        private bool E() { return CalculateFanBaseLine(); }
        private void agv(Graphics g) { PaintFanPreview(g); }
        private void agq(Graphics g) { RenderFan(g); }

        // Text box and selection state (CEdit.PropertySetters and CEdit.Redraw bodies)
        private void i() { U(); }
        private void Q() { AddTextObject(); }
        private void n() { EndTextEdit(); }
        private void TextBoxOff() { EndTextEdit(); }
        private void J() { ClearEditObject(); }
        private void L() { ClearSelection(); }
        private void Deselect() { ClearSelection(); }
        private void m() { ClearDrawPoints(); }
        private void M() { ResetMouseState(); }
        private void K() { ResetEditState(); }
        private void CtxtControl() { s(); }
        private Color bre(Color color) { return InvertColor(color); }
        private void agr(List<EDIT_OBJECT> objects, bool includePenWidth) { GetBounds(objects, includePenWidth); }
        private bool agr(Point[] p, KindOfEdit kind, bool pasteImageApplyRefine, bool textApplyRefine) { return RefineObject(p, kind, pasteImageApplyRefine, textApplyRefine); }
        private bool ags(KindOfEdit kind) { return IsMultiPointKind(kind); }
        private bool d() { return ClipboardHasFiles(); }
        private void h() { ClearAllObjects(); }
    }
}
