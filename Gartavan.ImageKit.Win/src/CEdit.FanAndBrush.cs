using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;
using System.IO;
using System.Windows.Forms;
using System.ComponentModel;

namespace Gartavan.ImageKit.Win
{
    public partial class CEdit : IDisposable
    {
        /// <summary>
        /// Calculate the base line and the angles of the fan from the two input points.
        /// </summary>
        /// <returns>true if the fan can be built from the input points.</returns>
        private bool CalculateFanBaseLine()
        {
            // Fewer than two lines cannot form a fan, and the step in DrawFanLines and AddFanLines
            // divides by m_FanLineCount - 1, so a count of 1 would divide by zero.
            if (m_FanLineCount < 2)
            {
                return false;
            }
            // A vertical base line makes the slope below divide by zero, and a horizontal one
            // gives a base angle of 0, so both are rejected before any geometry is stored.
            if (tempCurvePoints[0].X == tempCurvePoints[1].X || tempCurvePoints[0].Y == tempCurvePoints[1].Y)
            {
                return false;
            }
            int startX, endX, startY, endY;
            // The base line is always stored top to bottom (smaller Y first). m_FanReversed
            // records that the input points were swapped, so the created lines can be given back
            // in the user's drawing direction.
            if (tempCurvePoints[0].Y < tempCurvePoints[1].Y)
            {
                startX = tempCurvePoints[0].X;
                startY = tempCurvePoints[0].Y;
                endX = tempCurvePoints[1].X;
                endY = tempCurvePoints[1].Y;
                m_FanReversed = false;
            }
            else
            {
                startX = tempCurvePoints[1].X;
                startY = tempCurvePoints[1].Y;
                endX = tempCurvePoints[0].X;
                endY = tempCurvePoints[0].Y;
                m_FanReversed = true;
            }
            m_FanBaseLine = new Point[] { new Point(startX, startY), new Point(endX, endY) };
            // The slope is taken in double so that integer division does not truncate it.
            double slope = (endY - startY) * 1d / (endX - startX);
            // For example, points (0,0) and (100,50) give slope 0.5, so the base angle is about
            // 26.57 degrees. Abs keeps it in 0..90 whatever the direction of the line.
            m_FanBaseAngle = Math.Abs(Math.Atan(slope) * (180d / Math.PI));
            // The sweep is twice the complement of the base angle. A 45-degree base gives a
            // 90-degree sweep, and a 26.57-degree base gives about 126.87 degrees.
            m_FanSweepAngle = (90d - m_FanBaseAngle) * 2d;
            return true;
        }
        /// <summary>
        /// Paint the preview of the fan on the given graphics.
        /// </summary>
        private void PaintFanPreview(Graphics graphics)
        {
            // This uses the same guard as CalculateFanBaseLine, so the preview never reaches the
            // step division with fewer than two lines.
            if (m_FanLineCount < 2)
            {
                return;
            }
            RenderFan(graphics);
        }
        /// <summary>
        /// Create the fan lines for the given end point.
        /// </summary>
        internal void CommitFanLines(int x, int y)
        {
            // The finally block clears the pending flag even if the geometry or line creation
            // throws, so a failed commit does not leave the fan waiting for a second point.
            try
            {
                CalculateFanGeometry(x, y);
                AddFanLines();
            }
            finally
            {
                m_FanPending = false;
            }
        }
        /// <summary>
        /// Create the fan lines for the current mouse position.
        /// </summary>
        private void CommitFanLines()
        {
            // With no input points there is no base line to build from, so both fan flags are
            // cleared and nothing is created.
            if (tempCurvePoints == null || tempCurvePoints.Count == 0)
            {
                m_FanPending = false;
                m_FanPreviewing = false;
                return;
            }
            if (m_FanLineCount < 2)
            {
                m_FanPending = false;
                m_FanPreviewing = false;
                return;
            }
            // Both flags are cleared in finally, so the fan mode ends whether or not creation
            // succeeds.
            try
            {
                CalculateFanGeometry(m_MouseX, m_MouseY);
                AddFanLines();
            }
            finally
            {
                m_FanPending = false;
                m_FanPreviewing = false;
            }
        }
        /// <summary>
        /// Paint the fan on the graphics, or create its lines when graphics is null.
        /// </summary>
        private void RenderFan(Graphics graphics)
        {
            // A null graphics means commit rather than preview. The early exits clear the flags so
            // the fan mode does not stay active with unusable input.
            if (tempCurvePoints == null || tempCurvePoints.Count == 0)
            {
                m_FanPending = false;
                m_FanPreviewing = false;
                return;
            }
            if (m_FanLineCount < 2)
            {
                m_FanPending = false;
                m_FanPreviewing = false;
                return;
            }
            try
            {
                CalculateFanGeometry(m_MouseX, m_MouseY);
                DrawFanLines(graphics);
            }
            finally
            {
                // The flags are cleared only for a commit (null graphics). A preview paint must
                // leave them set so later mouse moves keep redrawing the fan.
                if (graphics == null)
                {
                    m_FanPending = false;
                    m_FanPreviewing = false;
                }
            }
        }
        /// <summary>
        /// Calculate the center and the radii of the fan for the given point.
        /// </summary>
        private void CalculateFanGeometry(int x, int y)
        {
            // The base angle is converted from degrees to radians for Math.Tan and Math.Sin.
            double angle = m_FanBaseAngle / 180d * Math.PI;
            Point start = m_FanBaseLine[0];
            Point end = m_FanBaseLine[1];
            double slope = (end.Y - start.Y) * 1d / (end.X - start.X);
            int startY = start.Y;
            int endY = end.Y;
            int centerX = 0;
            int centerY = 0;
            // The four branches pick the side of the base line that the point (x, y) is on and the
            // direction the base line leans. Each places the center halfway in X between the point
            // and one end of the base line, then moves Y along the base angle from that end. If no
            // branch matches, the center stays at (0,0).
            if (end.X < start.X && (x > start.X || (x > end.X && x <= start.X && end.Y - y <= (x - end.X) * -slope)))
            {
                m_FanOnLeft = false;
                m_FanInverted = false;
                centerX = Convert.ToInt32(end.X + (x - end.X) / 2d);
                centerY = Convert.ToInt32(end.Y - (centerX - end.X) * Math.Tan(angle));
            }
            else if (end.X > start.X && (x > end.X || (x > start.X && x <= end.X && y - start.Y <= (x - start.X) * slope)))
            {
                m_FanOnLeft = false;
                m_FanInverted = true;
                centerX = Convert.ToInt32(start.X + (x - start.X) / 2d);
                centerY = Convert.ToInt32(start.Y + (centerX - start.X) * Math.Tan(angle));
            }
            else if (end.X < start.X && x < start.X)
            {
                m_FanOnLeft = true;
                m_FanInverted = true;
                centerX = Convert.ToInt32(x + (start.X - x) / 2d);
                centerY = Convert.ToInt32(start.Y + (start.X - centerX) * Math.Tan(angle));
            }
            else if (end.X > start.X && x < end.X)
            {
                m_FanOnLeft = true;
                m_FanInverted = false;
                centerX = Convert.ToInt32(x + (end.X - x) / 2d);
                centerY = Convert.ToInt32(end.Y - (end.X - centerX) * Math.Tan(angle));
            }
            m_FanCenter = new Point(centerX, centerY);
            // A radius is the vertical distance from the center to an end of the base line divided
            // by the sine of the base angle. The sign is flipped for an inverted fan so the radii
            // come out positive. For example, with a base angle of 30 degrees and a vertical
            // distance of 50, the radius is 100.
            if (m_FanInverted)
            {
                m_FanRadius1 = Convert.ToInt32((centerY - startY) / Math.Sin(angle));
                m_FanRadius2 = Convert.ToInt32((centerY - endY) / Math.Sin(angle));
            }
            else
            {
                m_FanRadius1 = Convert.ToInt32((startY - centerY) / Math.Sin(angle));
                m_FanRadius2 = Convert.ToInt32((endY - centerY) / Math.Sin(angle));
            }
        }
        /// <summary>
        /// Get the angle of the first fan line and the direction of the step.
        /// </summary>
        private double GetFanStartAngle(ref double step)
        {
            if (!m_FanOnLeft)
            {
                if (!m_FanInverted)
                {
                    step *= -1d;
                    return 90d + (90d - m_FanBaseAngle);
                }
                return -90d - (90d - m_FanBaseAngle);
            }
            if (m_FanInverted)
            {
                step *= -1d;
                return -90d + (90d - m_FanBaseAngle);
            }
            return 90d - (90d - m_FanBaseAngle);
        }
        /// <summary>
        /// Add the base line and the fan lines as line objects.
        /// </summary>
        private void AddFanLines()
        {
            // The sweep is split into count - 1 equal steps. For example, a 90-degree sweep with 5
            // lines gives 22.5 degrees per step.
            double step = m_FanSweepAngle * 1d / (m_FanLineCount - 1);
            // The base line is added first from the raw input points, in the order the user drew
            // it.
            DrawLine(new Point[] { new Point(tempCurvePoints[0].X, tempCurvePoints[0].Y), new Point(tempCurvePoints[1].X, tempCurvePoints[1].Y) });
            double startAngle = GetFanStartAngle(ref step);
            // The loop starts at 1 because index 0 would repeat the base line added above.
            // Together they make m_FanLineCount lines.
            for (int i = 1; i < m_FanLineCount; i++)
            {
                double angle = (startAngle + i * step) / 180d * Math.PI;
                // Each fan line runs along the same ray from radius 1 to radius 2, so all lines
                // start and end on two concentric arcs.
                int x1 = Convert.ToInt32(m_FanRadius1 * Math.Cos(angle)) + m_FanCenter.X;
                int y1 = Convert.ToInt32(m_FanRadius1 * Math.Sin(angle)) + m_FanCenter.Y;
                int x2 = Convert.ToInt32(m_FanRadius2 * Math.Cos(angle)) + m_FanCenter.X;
                int y2 = Convert.ToInt32(m_FanRadius2 * Math.Sin(angle)) + m_FanCenter.Y;
                Point[] line;
                // Points are swapped back when the base line was reversed, so every fan line keeps
                // the direction the user drew.
                if (m_FanReversed)
                {
                    line = new Point[] { new Point(x2, y2), new Point(x1, y1) };
                }
                else
                {
                    line = new Point[] { new Point(x1, y1), new Point(x2, y2) };
                }
                DrawLine(line);
            }
        }
        /// <summary>
        /// Draw the fan lines on the graphics, or add them as a line group when graphics is null.
        /// </summary>
        private void DrawFanLines(Graphics graphics)
        {
            // This uses the same step and start angle as AddFanLines, so the preview matches the
            // lines that are later committed.
            double step = m_FanSweepAngle * 1d / (m_FanLineCount - 1);
            List<int> lineNumbers = new List<int>();
            // Opacity 0..100 is mapped to alpha 0..255 (50 gives 127), and the pen width follows
            // the horizontal zoom so the preview looks like the final line.
            using (Pen pen = new Pen(Color.FromArgb((int)(255 * xt / 100d), (int)wt.R, (int)wt.G, (int)wt.B), (float)Convert.ToInt32(wr * this.tp.fZoomRatioX)))
            {
                pen.DashStyle = drawingDashStyle;
                pen.StartCap = drawingStartCap;
                pen.EndCap = drawingEndCap;
                pen.LineJoin = drawingJoin;
                if (graphics == null)
                {
                    // When committing, the preview lines are removed before the real line objects
                    // are added.
                    ClearPreviewLines();
                    DrawLine(new Point[] { new Point(tempCurvePoints[0].X, tempCurvePoints[0].Y), new Point(tempCurvePoints[1].X, tempCurvePoints[1].Y) });
                    // After DrawLine the object count equals the 1-based number of the new base
                    // line, so it is recorded as the first member of the group.
                    lineNumbers.Add(tx.Count);
                }
                double startAngle = GetFanStartAngle(ref step);
                // This is read after the base line is added, so the fan lines are numbered from
                // the next object. It assumes each DrawLine adds exactly one object.
                int lineNumber = tx.Count + 1;
                for (int i = 1; i < m_FanLineCount; i++)
                {
                    double angle = (startAngle + i * step) / 180d * Math.PI;
                    int x1 = Convert.ToInt32(m_FanRadius1 * Math.Cos(angle)) + m_FanCenter.X;
                    int y1 = Convert.ToInt32(m_FanRadius1 * Math.Sin(angle)) + m_FanCenter.Y;
                    int x2 = Convert.ToInt32(m_FanRadius2 * Math.Cos(angle)) + m_FanCenter.X;
                    int y2 = Convert.ToInt32(m_FanRadius2 * Math.Sin(angle)) + m_FanCenter.Y;
                    // Geometry is in image coordinates. Only the on-screen preview converts to
                    // screen coordinates, while committed lines stay in image space.
                    if (graphics != null)
                    {
                        x1 = ts.bw(x1);
                        y1 = ts.bx(y1);
                        x2 = ts.bw(x2);
                        y2 = ts.bx(y2);
                    }
                    Point[] line;
                    if (m_FanReversed)
                    {
                        line = new Point[] { new Point(x2, y2), new Point(x1, y1) };
                    }
                    else
                    {
                        line = new Point[] { new Point(x1, y1), new Point(x2, y2) };
                    }
                    if (graphics == null)
                    {
                        DrawLine(line);
                        lineNumbers.Add(lineNumber);
                        lineNumber++;
                    }
                    else
                    {
                        graphics.DrawLine(pen, line[0], line[1]);
                    }
                }
                if (graphics == null)
                {
                    // The group lists the object numbers of the base line and its fan lines, so
                    // they can be handled together later.
                    m_FanLineGroups.Add(lineNumbers);
                }
            }
        }
        /// <summary>
        /// Get or set whether the custom brush properties are to apply or not.
        /// </summary>
        /// <returns>true if the custom brush properties are applied and false for otherwise.</returns>
        public bool CustomBrushEnabled
        {
            get { return adw; }
            set
            {
                adw = value;
                // This repaints at once so a change in brush use shows without further input.
                this.tp.Refresh();
            }
        }
        /// <summary>
        /// Specify the kind of the CustomBrush properties' value in the CEdit object.
        /// </summary>
        public KindOfBrush BrushKind
        {
            get { return brushKind; }
            set { brushKind = value; }
        }
        /// <summary>
        /// Specify the HatchStyle property's value in the CEdit object.
        /// </summary>
        public HatchStyle HatchStyle
        {
            get { return hatchStyle; }
            set { hatchStyle = value; }
        }
        /// <summary>
        /// Specify the CustomBrushColor1 property's value in the CEdit object.
        /// </summary>
        public Color CustomBrushColor1
        {
            get { return adz; }
            set { adz = value; }
        }
        /// <summary>
        /// Specify the CustomBrushColor2 property's value in the CEdit object.
        /// </summary>
        public Color CustomBrushColor2
        {
            get { return aea; }
            set { aea = value; }
        }
        /// <summary>
        /// Specify the LinearGradientMode property's value in the CEdit object.
        /// </summary>
        public LinearGradientMode LinearGradientMode
        {
            get { return gradientMode; }
            set { gradientMode = value; }
        }
        /// <summary>
        /// Get or set the path and name of the custombrush image file. The Path of the 
        /// attache file should be set to use together with this property setting.
        /// </summary>
        /// <returns>the path and name of the custombrush image file.</returns>
        public string CustomBrushImageFileName
        {
            get { return aec; }
            set { aec = value; }
        }
        /// <summary>
        /// Specify the kind of the CustomBrush properties' value in the selected object.
        /// </summary>
        public KindOfBrush SelectedObjectBrushKind
        {
            get
            {
                // The selected-object getters read selectedObject directly with no selection
                // check, while the setters go through CheckSelectedObject.
                return selectedObject.BrushKind;
            }
            set
            {
                SetSelectedBrushKind(value);
            }
        }
        /// <summary>
        /// Specify the HatchStyle property in the selected object.
        /// </summary>
        public HatchStyle SelectedObjectHatchStyle
        {
            get
            {
                return selectedObject.HatchStyle;
            }
            set
            {
                SetSelectedHatchStyle(value);
            }
        }
        /// <summary>
        /// Specify the CustomBrushColor1 property value in the selected object.
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public Color SelectedObjectCustomeBrushColor1
        {
            get
            {
                return selectedObject.CustomBrushColor1;
            }
            set
            {
                SetSelectedCustomBrushColor1(value);
            }
        }
        /// <summary>
        /// Specify the CustomBrushColor2 property value in the selected object.
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public Color SelectedObjectCustomeBrushColor2
        {
            get
            {
                return selectedObject.CustomBrushColor2;
            }
            set
            {
                SetSelectedCustomBrushColor2(value);
            }
        }
        /// <summary>
        /// Specify the CustomBrushColor1 property value in the selected object.
        /// </summary>
        public Color SelectedObjectCustomBrushColor1
        {
            get
            {
                return selectedObject.CustomBrushColor1;
            }
            set
            {
                SetSelectedCustomBrushColor1(value);
            }
        }
        /// <summary>
        /// Specify the CustomBrushColor2 property value in the selected object.
        /// </summary>
        public Color SelectedObjectCustomBrushColor2
        {
            get
            {
                return selectedObject.CustomBrushColor2;
            }
            set
            {
                SetSelectedCustomBrushColor2(value);
            }
        }
        /// <summary>
        /// Specify the LinearGradientMode property's value in the selected object.
        /// </summary>
        public LinearGradientMode SelectedObjectLinearGradientMode
        {
            get
            {
                return selectedObject.LinearGradientMode;
            }
            set
            {
                SetSelectedLinearGradientMode(value);
            }
        }
        /// <summary>
        /// Get or set the path and name of the custombrush image file in selected object. 
        /// The Path of the attache file should be set to use together with this 
        /// property setting.
        /// </summary>
        /// <returns>the path and name of the customBrush image file.</returns>
        public string SelectedObjectCustomBrushImageFileName
        {
            get
            {
                // xp is 1-based, so 1 is subtracted to index tx.
                string fileName = tx[xp - 1].ImageFileName;

                int length = fileName.Length;
                // If the stored name ends in the 4-character brush image extension, the extension
                // and directory are stripped and only the bare name is returned. Other names are
                // returned as stored on the selected object.
                if (length > 4)
                {
                    if (fileName.Remove(0, length - 4) == StringTable.GetBrushImageExtension())
                    {
                        return Path.GetFileName(fileName.Remove(length - 4));
                    }
                }
                return selectedObject.ImageFileName;
            }
            set
            {
                ux = 80;
                this.SetSelectedObjectImage(value);
            }
        }
        /// <summary>
        /// Get or Set the Visible property in the dialog.
        /// </summary>
        public bool DialogCustomBrushVisible
        {
            get { return m_DialogCustomBrushVisible; }
            set { m_DialogCustomBrushVisible = value; }
        }
        /// <summary>
        /// Get or Set the IsBrushKindVisible property in the dialog.
        /// </summary>
        public bool DialogBrushKindVisible
        {
            get { return m_DialogBrushKindVisible; }
            set { m_DialogBrushKindVisible = value; }
        }
        /// <summary>
        /// Get or Set the BrushKindEnabled property in the dialog.
        /// </summary>
        public bool DialogBrushKindEnabled
        {
            get { return m_DialogBrushKindEnabled; }
            set { m_DialogBrushKindEnabled = value; }
        }
        /// <summary>
        /// Get or Set the IsHatchStyleVisible property in the dialog.
        /// </summary>
        public bool DialogHatchStyleVisible
        {
            get { return m_DialogHatchStyleVisible; }
            set { m_DialogHatchStyleVisible = value; }
        }
        /// <summary>
        /// Get or Set the HatchStyleEnabled property in the dialog.
        /// </summary>
        public bool DialogHatchStyleEnabled
        {
            get { return m_DialogHatchStyleEnabled; }
            set { m_DialogHatchStyleEnabled = value; }
        }
        /// <summary>
        /// Get or Set the IsCustomBrushColor1Visible property in the dialog.
        /// </summary>
        public bool DialogCustomBrushColor1Visible
        {
            get { return m_DialogCustomBrushColor1Visible; }
            set { m_DialogCustomBrushColor1Visible = value; }
        }
        /// <summary>
        /// Get or Set the CustomBrushColor1Enabled property in the dialog.
        /// </summary>
        public bool DialogCustomBrushColor1Enabled
        {
            get { return m_DialogCustomBrushColor1Enabled; }
            set { m_DialogCustomBrushColor1Enabled = value; }
        }
        /// <summary>
        /// Get or Set the IsCustomBrushColor2Visible property in the dialog.
        /// </summary>
        public bool DialogCustomBrushColor2Visible
        {
            get { return m_DialogCustomBrushColor2Visible; }
            set { m_DialogCustomBrushColor2Visible = value; }
        }
        /// <summary>
        /// Get or Set the CustomBrushColor2Enabled property in the dialog.
        /// </summary>
        public bool DialogCustomBrushColor2Enabled
        {
            get { return m_DialogCustomBrushColor2Enabled; }
            set { m_DialogCustomBrushColor2Enabled = value; }
        }
        /// <summary>
        /// Get or Set the IsLinearGradientModeVisible property in the dialog.
        /// </summary>
        public bool DialogLinearGradientModeVisible
        {
            get { return m_DialogLinearGradientModeVisible; }
            set { m_DialogLinearGradientModeVisible = value; }
        }
        /// <summary>
        /// Get or Set the LinearGradientModeEnabled property in the dialog.
        /// </summary>
        public bool DialogLinearGradientModeEnabled
        {
            get { return m_DialogLinearGradientModeEnabled; }
            set { m_DialogLinearGradientModeEnabled = value; }
        }
        /// <summary>
        /// Get or Set the IsCustomBrushImageFileNameVisible property in the dialog.
        /// </summary>
        public bool DialogCustomBrushImageFileNameVisible
        {
            get { return m_DialogCustomBrushImageFileNameVisible; }
            set { m_DialogCustomBrushImageFileNameVisible = value; }
        }
        /// <summary>
        /// Get or Set the CustomBrushImageFileNameEnabled property in the dialog.
        /// </summary>
        public bool DialogCustomBrushImageFileNameEnabled
        {
            get { return m_DialogCustomBrushImageFileNameEnabled; }
            set { m_DialogCustomBrushImageFileNameEnabled = value; }
        }
        /// <summary>
        /// Each SetSelected* method returns false when no object is selected. Otherwise it records
        /// an undo state before comparing, so an undo entry is pushed even when the value is
        /// unchanged. The object is updated only when the value really differs.
        /// </summary>
        private bool SetSelectedBrushKind(KindOfBrush brushKind)
        {
            if (!CheckSelectedObject())
            {
                return false;
            }
            SaveUndoState();
            if (selectedObject.BrushKind != brushKind)
            {
                selectedObject.BrushKind = brushKind;
                UpdateSelectedObject();
            }
            return true;
        }
        private bool SetSelectedHatchStyle(HatchStyle hatchStyle)
        {
            if (!CheckSelectedObject())
            {
                return false;
            }
            SaveUndoState();
            if (selectedObject.HatchStyle != hatchStyle)
            {
                selectedObject.HatchStyle = hatchStyle;
                UpdateSelectedObject();
            }
            return true;
        }
        private bool SetSelectedCustomBrushColor1(Color color)
        {
            if (!CheckSelectedObject())
            {
                return false;
            }
            SaveUndoState();
            if (selectedObject.CustomBrushColor1 != color)
            {
                selectedObject.CustomBrushColor1 = color;
                UpdateSelectedObject();
            }
            return true;
        }
        private bool SetSelectedCustomBrushColor2(Color color)
        {
            if (!CheckSelectedObject())
            {
                return false;
            }
            SaveUndoState();
            if (selectedObject.CustomBrushColor2 != color)
            {
                selectedObject.CustomBrushColor2 = color;
                UpdateSelectedObject();
            }
            return true;
        }
        private bool SetSelectedLinearGradientMode(LinearGradientMode gradientMode)
        {
            if (!CheckSelectedObject())
            {
                return false;
            }
            SaveUndoState();
            if (selectedObject.LinearGradientMode != gradientMode)
            {
                selectedObject.LinearGradientMode = gradientMode;
                UpdateSelectedObject();
            }
            return true;
        }
        /// <summary>
        /// Create a Brush object which match to the relevant filling type.
        /// </summary>
        /// <param name="brushKind">The type of the filling brush.</param>
        /// <param name="hatch">HatchStyle for creating a new HatchBrush.</param>
        /// <param name="color1">The first Color object to be used in the filling.</param>
        /// <param name="color2">The second Color object to be used in the filling.</param>
        /// <param name="x">The x-coordinate of the upper-left corner of the brush.</param>
        /// <param name="y">The y-coordinate of the upper-left corner of the brush.</param>
        /// <param name="width">The width of the region filled with the brush. The brush is tiled if the rendering operation exceeds the bounds provided.</param>
        /// <param name="height">The height of the region filled with the brush. The brush is tiled if the rendering operation exceeds the bounds provided.</param>
        /// <param name="gradientMode">LinearGradientMode for creating a new LinearGradientBrush.</param>
        /// <param name="imageIndex">The index of the image used to create a new TextureBrush. If a custom brush image file is in use and the index equals the number of objects, that file is used; otherwise the image in the listed images is used. If the index is negative, NULL brush will be returned.</param>
        /// <param name="isForTestFillMode">Indicate whether the filling mode is for testing or not.</param>
        /// <returns>Brush object matching to inputs.</returns>
        private Brush CreateBrush(KindOfBrush brushKind, HatchStyle hatch, Color color1, Color color2, float x, float y, float width, float height, LinearGradientMode gradientMode, int imageIndex, bool isForTestFillMode)
        {
            try
            {
                switch (brushKind)
                {
                    // Solid gives no brush here and falls through to the final null. The caller is
                    // expected to use a solid fill itself.
                    case KindOfBrush.Solid:
                        break;
                    case KindOfBrush.HatchBrush:
                        return new HatchBrush(hatch, color1, color2);
                    case KindOfBrush.LinearGradientBrush:
                        return new LinearGradientBrush(new RectangleF((float)x, (float)y, (float)width, (float)height), color1, color2, gradientMode);
                    case KindOfBrush.TextureBrush:
                        TextureBrush textureBrush = null;
                        // An index equal to the object count stands for an object not yet added,
                        // so the custom image file is used for it. Lower non-negative indexes
                        // select wk, and a negative index gives null.
                        if (adw && imageIndex == tx.Count)
                        {
                            // The brush keeps its own copy, so the loaded file image is disposed here.
                            using (Image image = Image.FromFile(aec))
                            {
                                textureBrush = new TextureBrush(image);
                            }
                        }
                        else
                        {
                            if (imageIndex >= 0)
                            {
                                textureBrush = new TextureBrush(wk[Convert.ToInt32(imageIndex)].Image);
                            }
                            else
                            {
                                textureBrush = null;
                            }
                        }
                        // The texture is anchored at (x, y) and scaled, so the tiles follow the
                        // object and the zoom. Test fill uses the layout or adaptive zoom, output
                        // rendering uses 1:1, and on-screen drawing uses the picture box scales.
                        if (textureBrush != null)
                        {
                            float w = (float)this.tp.fZoomRatioX;
                            float w2 = (float)this.tp.fZoomRatioY;
                            if (isForTestFillMode)
                            {
                                if (this.tp.rn)
                                {
                                    w = (w2 = (float)(this.tp.fZoomRatioX * this.tp.linkScale));
                                }
                                else
                                {
                                    w = (w2 = (float)this.tp.panWindow.RatioOfSize);
                                }
                            }
                            else
                            {
                                if (vx)
                                {
                                    w = (w2 = 1f);
                                }
                            }
                            textureBrush.TranslateTransform((float)x, (float)y);
                            textureBrush.ScaleTransform(w, w2);
                        }
                        return textureBrush;
                    default:
                        return null;
                }
            }
            catch
            {
            }
            return null;
        }
        /// <summary>
        /// Get or set whether the designed text properties will apply or not.
        /// </summary>
        /// <returns>true if the designed properties are applied and false for otherwise.</returns>
        public bool DesignedTextEnabled
        {
            get { return aeq; }
            set
            {
                aeq = value;
                // This repaints so a change in text styling use shows immediately.
                this.tp.Refresh();
            }
        }
        /// <summary>
        /// Specify the TextBorderWitdh property in the CEditorKit object.
        /// </summary>
        public int TextBorderWidth
        {
            get { return aer; }
            set { aer = value; }
        }
        /// <summary>
        /// Specify the TextBorderColor property in the CEditKit object.
        /// </summary>
        public Color TextBorderColor
        {
            get { return aes; }
            set { aes = value; }
        }
        /// <summary>
        /// Specify the color opacity(0～100) applied to the border of the text of the CEditKit object.
        /// </summary>
        public int TextBorderColorOpacity
        {
            get { return aet; }
            // Opacity is clamped to 0..100, so -5 becomes 0 and 150 becomes 100.
            set { aet = value < 0 ? 0 : (value > 100 ? 100 : value); }
        }
        /// <summary>
        /// Specify the TextShadowColor property in the CEditKit object.
        /// </summary>
        public Color TextShadowColor
        {
            get
            {
                return aeu;
            }
            set
            {
                aeu = value;
            }
        }
        /// <summary>
        /// Specify the color opacity(0～100) which to be used in the CEditorKit.TextShadowColor property.
        /// </summary>
        public int TextShadowColorOpacity
        {
            get
            {
                return aev;
            }
            set
            {
                aev = value < 0 ? 0 : (value > 100 ? 100 : value);
            }
        }
        /// <summary>
        /// Specify the TextShadowOffsetX property in the CEditorKit object.
        /// </summary>
        public int TextShadowOffsetX
        {
            get { return aew; }
            // Negative offsets become 0, so the shadow is never placed up or left of the text.
            set { aew = (value < 0 ? 0 : value); }
        }
        /// <summary>
        /// Specify the TextShadowOffsetY property in the CEditorKit object.
        /// </summary>
        public int TextShadowOffsetY
        {
            get { return aex; }
            set { aex = value < 0 ? 0 : value; }
        }
        /// <summary>
        /// Specify the TextShadowBlur property in the CEditorKit object.
        /// </summary>
        public int TextShadowBlur
        {
            get
            {
                return afa;
            }
            set
            {
                // Blur is capped by the smaller of the two offsets at the time of setting. Set the
                // offsets first: with offsets 3 and 5, a blur of 8 is stored as 3, and with
                // offsets of 0 any blur becomes 0.
                if (value < 0)
                {
                    afa = 0;
                }
                else
                {
                    afa = value > Math.Min(aew, aex) ? Math.Min(aew, aex) : value;
                }
            }
        }
        /// <summary>
        /// Specify the Forecolor2 property in the CEditKit object.
        /// </summary>
        public Color ForeColor2
        {
            get
            {
                return aey;
            }
            set
            {
                aey = value;
            }
        }
        /// <summary>
        /// Specify the TextLinearGradientMode property in the CEditorKit object.
        /// </summary>
        public LinearGradientMode TextLinearGradientMode
        {
            get
            {
                return gradientMode2;
            }
            set
            {
                gradientMode2 = value;
            }
        }
        /// <summary>
        /// Specify the TextBorderWidth property in the selected object.
        /// </summary>
        public int SelectedObjectTextBorderWidth
        {
            get
            {
                return selectedObject.TextBorderWidth;
            }
            set
            {
                SetSelectedTextBorderWidth(value);
            }
        }
        /// <summary>
        /// Specify the TextBorderColorproperty in the selected object.
        /// </summary>
        public Color SelectedObjectTextBorderColor
        {
            get
            {
                return selectedObject.TextBorderColor;
            }
            set
            {
                SetSelectedTextBorderColor(value);
            }
        }
        /// <summary>
        /// Specify the color opacity(0～100) applied to the border of the text in the selected object.
        /// </summary>
        public int SelectedObjectTextBorderColorOpacity
        {
            get
            {
                return selectedObject.TextBorderColorOpacity;
            }
            set
            {
                SetSelectedTextBorderColorOpacity(value);
            }
        }
        /// <summary>
        /// Specify the TextShadowColor property in the selected object.
        /// </summary>
        public Color SelectedObjectTextShadowColor
        {
            get
            {
                return selectedObject.TextShadowColor;
            }
            set
            {
                SetSelectedTextShadowColor(value);
            }
        }
        /// <summary>
        /// Specify the color opacity(0～100) used in the selected object.TextShadowColor property.
        /// </summary>
        public int SelectedObjectTextShadowColorOpacity
        {
            get
            {
                return selectedObject.TextShadowColorOpacity;
            }
            set
            {
                SetSelectedTextShadowColorOpacity(value);
            }
        }
        /// <summary>
        /// Specify the TextShadowOffsetX property in the selected object.
        /// </summary>
        public int SelectedObjectTextShadowOffsetX
        {
            get
            {
                return selectedObject.TextShadowOffsetX;
            }
            set
            {
                SetSelectedTextShadowOffsetX(value);
            }
        }
        /// <summary>
        /// Specify the TextShadowOffsetY property in the selected object.
        /// </summary>
        public int SelectedObjectTextShadowOffsetY
        {
            get
            {
                return selectedObject.TextShadowOffsetY;
            }
            set
            {
                SetSelectedTextShadowOffsetY(value);
            }
        }
        /// <summary>
        /// Specify the TextShadowBlur property in the selected object.
        /// </summary>
        public int SelectedObjectTextShadowBlur
        {
            get
            {
                return selectedObject.TextShadowBlur;
            }
            set
            {
                SetSelectedTextShadowBlur(value);
            }
        }
        /// <summary>
        /// Specify the Forecolor2 property in the selected object.
        /// </summary>
        public Color SelectedObjectForeColor2
        {
            get
            {
                return selectedObject.ForeColor2;
            }
            set
            {
                SetSelectedForeColor2(value);
            }
        }
        /// <summary>
        /// Specify the TextLinearGradientMode property in the selected object.
        /// </summary>
        public LinearGradientMode SelectedObjectTextLinearGradientMode
        {
            get
            {
                return selectedObject.TextLinearGradientMode;
            }
            set
            {
                SetSelectedTextLinearGradientMode(value);
            }
        }
        /// <summary>
        /// Get or Set the DesignedTextVisible property in the dialog.
        /// </summary>
        public bool DialogDesignedTextVisible
        {
            get { return m_DialogDesignedTextVisible; }
            set { m_DialogDesignedTextVisible = value; }
        }
        /// <summary>
        /// Get or Set the IsTextBorderWidthVisible property in the dialog.
        /// </summary>
        public bool DialogTextBorderWidthVisible
        {
            get { return m_DialogTextBorderWidthVisible; }
            set { m_DialogTextBorderWidthVisible = value; }
        }
        /// <summary>
        /// Get or Set the TextBorderWidthEnabled property in the dialog.
        /// </summary>
        public bool DialogTextBorderWidthEnabled
        {
            get { return m_DialogTextBorderWidthEnabled; }
            set { m_DialogTextBorderWidthEnabled = value; }
        }
        /// <summary>
        /// Get or Set the IsTextBorderColorVisible property in the dialog.
        /// </summary>
        public bool DialogTextBorderColorVisible
        {
            get { return m_DialogTextBorderColorVisible; }
            set { m_DialogTextBorderColorVisible = value; }
        }
        /// <summary>
        /// Get or Set the TextBorderColorEnabled property in the dialog.
        /// </summary>
        public bool DialogTextBorderColorEnabled
        {
            get { return m_DialogTextBorderColorEnabled; }
            set { m_DialogTextBorderColorEnabled = value; }
        }
        /// <summary>
        /// Get or Set the IsTextShadowColorVisible property in the dialog.
        /// </summary>
        public bool DialogTextShadowColorVisible
        {
            get { return m_DialogTextShadowColorVisible; }
            set { m_DialogTextShadowColorVisible = value; }
        }
        /// <summary>
        /// Get or Set the TextShadowColorEnabled property in the dialog.
        /// </summary>
        public bool DialogTextShadowColorEnabled
        {
            get { return m_DialogTextShadowColorEnabled; }
            set { m_DialogTextShadowColorEnabled = value; }
        }
        /// <summary>
        /// Get or Set the IsTextShadowOffsetVisible property in the dialog.
        /// </summary>
        public bool DialogTextShadowOffsetVisible
        {
            get { return m_DialogTextShadowOffsetVisible; }
            set { m_DialogTextShadowOffsetVisible = value; }
        }
        /// <summary>
        /// Get or Set the TextShadowOffsetEnabled property in the dialog.
        /// </summary>
        public bool DialogTextShadowOffsetEnabled
        {
            get { return m_DialogTextShadowOffsetEnabled; }
            set { m_DialogTextShadowOffsetEnabled = value; }
        }
        /// <summary>
        /// Get or Set the IsForecolor2Visible property in the dialog.
        /// </summary>
        public bool DialogForeColor2Visible
        {
            get { return m_DialogForeColor2Visible; }
            set { m_DialogForeColor2Visible = value; }
        }
        /// <summary>
        /// Get or Set the DialogForecolor2Enabled property in the dialog.
        /// </summary>
        public bool DialogForeColor2Enabled
        {
            get { return m_DialogForeColor2Enabled; }
            set { m_DialogForeColor2Enabled = value; }
        }
        /// <summary>
        /// Get or Set the IsTextLinearGradientModeVisible property in the dialog.
        /// </summary>
        public bool DialogTextLinearGradientModeVisible
        {
            get { return m_DialogTextLinearGradientModeVisible; }
            set { m_DialogTextLinearGradientModeVisible = value; }
        }
        /// <summary>
        /// Get or Set the TextLinearGradientModeEnabled property in the dialog.
        /// </summary>
        public bool DialogTextLinearGradientModeEnabled
        {
            get { return m_DialogTextLinearGradientModeEnabled; }
            set { m_DialogTextLinearGradientModeEnabled = value; }
        }
        /// <summary>
        /// 设置或获取 是否启用鼠标滑过对象选择对象功能
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public bool SelectableOnMouseHover
        {
            get
            {
                return m_SelectableOnMouseHover;
            }
            set
            {
                m_SelectableOnMouseHover = value;
            }
        }
        /// <summary>
        /// Set or get whether to show the default TextBox to edit text on Clicking
        /// (Click and move mouse) the image.
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public bool ShowTextBoxOnClick
        {
            get
            {
                return m_ShowTextBoxOnClick;
            }
            set
            {
                m_ShowTextBoxOnClick = value;
            }
        }
        /// <summary>
        /// Set or get whether to hide the text shadow to enhance highlight of the selected 
        /// text object on EditRendering event.
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public bool HideShadowInEditing
        {
            get
            {
                return m_HideTextShadow;
            }
            set
            {
                m_HideTextShadow = value;
                this.tp.Refresh();
            }
        }
        /// <summary>
        /// Get or set whether the Text Shadow will be hide when EditRendering.
        /// </summary>
        public bool HideTextShadow
        {
            get
            {
                return m_HideTextShadow;
            }
            set
            {
                m_HideTextShadow = value;
                this.tp.Refresh();
            }
        }

        /// <summary>
        /// The default width of the text box.
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public int TextBoxDefaultWidth
        {
            get
            {
                return m_TextBoxDefaultWidth;
            }
            set
            {
                // Values below 10 are raised to 10, so the text box always has a usable minimum
                // size.
                this.m_TextBoxDefaultWidth = (value < 10) ? 10 : value;
            }
        }

        /// <summary>
        /// The default height of the text box.
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public int TextBoxDefaultHeight
        {
            get
            {
                return m_TextBoxDefaultHeight;
            }
            set
            {
                this.m_TextBoxDefaultHeight = (value < 10) ? 10 : value;
            }
        }

        /// <summary>
        /// Set or get whether show edit textbox when double click on invalid area
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public bool ShowEditTextBoxOnDoubleClick
        {
            get
            {
                return m_ShowEditTextBoxOnDoubleClick;
            }
            set
            {
                m_ShowEditTextBoxOnDoubleClick = value;
            }
        }

        /// <summary>
        /// If this value is true then double or left click in the image text will be created;
        /// otherwise it will be hidden.
        /// </summary>
        public bool SetTextOnInvalidAreaClick
        {
            get
            {
                return m_SetTextOnInvalidAreaClick;
            }
            set
            {
                m_SetTextOnInvalidAreaClick = value;
            }
        }

        /// <summary>
        /// If this value is true then double or right click in the image text will be created;
        /// otherwise it will be hidden.
        /// </summary>
        public bool SetTextOnRightClick
        {
            get
            {
                return m_SetTextOnRightClick;
            }
            set
            {
                m_SetTextOnRightClick = value;
            }
        }

        private bool SetSelectedTextBorderWidth(int width)
        {
            if (!CheckSelectedObject())
            {
                return false;
            }
            // Text styling applies only to text and stamp objects. Any other kind sets LastError
            // and leaves the object and the undo state untouched.
            if (selectedObject.Kind != KindOfEdit.Text && selectedObject.Kind != KindOfEdit.Stamp)
            {
                this.tp.ou = Error.CannotPerformThisOperation;
                return false;
            }
            SaveUndoState();
            if (selectedObject.TextBorderWidth != width)
            {
                // The clamp to 0 sits inside the change check, so a negative width is compared
                // before it is clamped.
                if (width < 0)
                {
                    width = 0;
                }
                selectedObject.TextBorderWidth = width;
                UpdateSelectedObject();
            }
            return true;
        }
        private bool SetSelectedTextBorderColor(Color color)
        {
            if (!CheckSelectedObject())
            {
                return false;
            }
            if (selectedObject.Kind != KindOfEdit.Text && selectedObject.Kind != KindOfEdit.Stamp)
            {
                this.tp.ou = Error.CannotPerformThisOperation;
                return false;
            }
            SaveUndoState();
            if (selectedObject.TextBorderColor != color)
            {
                selectedObject.TextBorderColor = color;
                UpdateSelectedObject();
            }
            return true;
        }
        private bool SetSelectedTextBorderColorOpacity(int opacity)
        {
            if (!CheckSelectedObject())
            {
                return false;
            }
            if (selectedObject.Kind != KindOfEdit.Text && selectedObject.Kind != KindOfEdit.Stamp)
            {
                this.tp.ou = Error.CannotPerformThisOperation;
                return false;
            }
            SaveUndoState();
            if (selectedObject.TextBorderColorOpacity != opacity)
            {
                // Opacity is clamped to 0..100 after the change check, in the same way as the
                // TextBorderColorOpacity property.
                if (opacity < 0)
                {
                    opacity = 0;
                }
                else
                {
                    if (opacity > 100)
                    {
                        opacity = 100;
                    }
                }
                selectedObject.TextBorderColorOpacity = opacity;
                UpdateSelectedObject();
            }
            return true;
        }
        private bool SetSelectedTextShadowColor(Color color)
        {
            if (!CheckSelectedObject())
            {
                return false;
            }
            if (selectedObject.Kind != KindOfEdit.Text && selectedObject.Kind != KindOfEdit.Stamp)
            {
                this.tp.ou = Error.CannotPerformThisOperation;
                return false;
            }
            SaveUndoState();
            if (selectedObject.TextShadowColor != color)
            {
                selectedObject.TextShadowColor = color;
                UpdateSelectedObject();
            }
            return true;
        }
        private bool SetSelectedTextShadowColorOpacity(int opacity)
        {
            if (!CheckSelectedObject())
            {
                return false;
            }
            if (selectedObject.Kind != KindOfEdit.Text && selectedObject.Kind != KindOfEdit.Stamp)
            {
                this.tp.ou = Error.CannotPerformThisOperation;
                return false;
            }
            SaveUndoState();
            if (selectedObject.TextShadowColorOpacity != opacity)
            {
                if (opacity < 0)
                {
                    opacity = 0;
                }
                else
                {
                    if (opacity > 100)
                    {
                        opacity = 100;
                    }
                }
                selectedObject.TextShadowColorOpacity = opacity;
                UpdateSelectedObject();
            }
            return true;
        }
        private bool SetSelectedTextShadowOffsetX(int offset)
        {
            if (!CheckSelectedObject())
            {
                return false;
            }
            if (selectedObject.Kind != KindOfEdit.Text && selectedObject.Kind != KindOfEdit.Stamp)
            {
                this.tp.ou = Error.CannotPerformThisOperation;
                return false;
            }
            SaveUndoState();
            if (selectedObject.TextShadowOffsetX != offset)
            {
                // Negative offsets are stored as 0, matching the TextShadowOffsetX property. The
                // blur of the selected object is not re-capped here.
                if (offset < 0)
                {
                    offset = 0;
                }
                selectedObject.TextShadowOffsetX = offset;
                UpdateSelectedObject();
            }
            return true;
        }
        private bool SetSelectedTextShadowOffsetY(int offset)
        {
            if (!CheckSelectedObject())
            {
                return false;
            }
            if (selectedObject.Kind != KindOfEdit.Text && selectedObject.Kind != KindOfEdit.Stamp)
            {
                this.tp.ou = Error.CannotPerformThisOperation;
                return false;
            }
            SaveUndoState();
            if (selectedObject.TextShadowOffsetY != offset)
            {
                if (offset < 0)
                {
                    offset = 0;
                }
                selectedObject.TextShadowOffsetY = offset;
                UpdateSelectedObject();
            }
            return true;
        }
        private bool SetSelectedForeColor2(Color color)
        {
            if (!CheckSelectedObject())
            {
                return false;
            }
            if (selectedObject.Kind != KindOfEdit.Text && selectedObject.Kind != KindOfEdit.Stamp)
            {
                this.tp.ou = Error.CannotPerformThisOperation;
                return false;
            }
            SaveUndoState();
            if (selectedObject.ForeColor2 != color)
            {
                selectedObject.ForeColor2 = color;
                UpdateSelectedObject();
            }
            return true;
        }
    }
}
