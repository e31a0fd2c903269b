/*
 * Exercises the annotation editor of an ImageKit control through its CEdit object. xUnit builds a
 * new instance for each test, so every test starts from the same setup: a 200 by 200 form filled
 * by a MouseKit that shows a white 200 by 200 image with editing on, plus its own temporary
 * folder. Tests either call CEdit directly or feed synthetic mouse and key events through
 * MouseKit. They read results back by selecting objects by their 1-based number and checking the
 * SelectedObject properties. Helpers build a fixed set of five objects, list the object kinds,
 * drive modal property dialogs from a timer, and round-trip an annotation file to inject values.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Gartavan.ImageKit;
using Gartavan.ImageKit.Win;
using Xunit;

namespace Edit.Tests
{
    // Inside the namespace, so that it wins over the namespace ImageKit.Scan of the scan library.
    using ImageKit = Gartavan.ImageKit.Win.ImageKit;

    /// <summary>
    /// The annotation editor of an ImageKit control on a Form (under Xvfb), driven through the
    /// control's Edit object.
    /// </summary>
    public class EditTests : IDisposable
    {
        /// <summary>
        /// The GUID in "N" format is 32 hex digits with no hyphens, so every fixture gets a folder
        /// of its own; Dispose deletes it together with everything the test wrote into it.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "ikedit" + Guid.NewGuid().ToString("N"));
        // Exposes the mouse handlers, as a form forwarding input would reach them.
        class MouseKit : ImageKit
        {
            public void Press(int x, int y) { OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0)); }
            public void RightPress(int x, int y) { OnMouseDown(new MouseEventArgs(MouseButtons.Right, 1, x, y, 0)); }
            public void Drag(int x, int y) { OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, x, y, 0)); }
            public void Release(int x, int y) { OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0)); }
            /// <summary>
            /// A move with no button held, as a real pointer makes before pressing; DragFromTo and
            /// the handle tests send it ahead of the press.
            /// </summary>
            public void Hover(int x, int y) { OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, x, y, 0)); }
            /// <summary>
            /// Follows the order Windows uses for a double click: a full press and release, a
            /// second press, the DoubleClick event, then the release, all at one spot.
            /// </summary>
            public void DoubleClickAt(int x, int y) { Click(x, y); Press(x, y); OnDoubleClick(EventArgs.Empty); Release(x, y); }
            public void Click(int x, int y) { Press(x, y); Release(x, y); }
            public void Key(Keys keys) { OnKeyDown(new KeyEventArgs(keys)); }
            /// <summary>
            /// Sends one move at the integer midpoint before the end point, so the control sees a
            /// real drag; from 20,20 to 70,60 the pointer passes 45,40.
            /// </summary>
            public void DragFromTo(int x1, int y1, int x2, int y2)
            {
                Hover(x1, y1);
                Press(x1, y1);
                Drag((x1 + x2) / 2, (y1 + y2) / 2);
                Drag(x2, y2);
                Release(x2, y2);
            }
        }

        /// <summary>
        /// Each test gets its own form and control, which Dispose frees along with any control a
        /// test adds to the form.
        /// </summary>
        readonly Form form = new Form();
        readonly MouseKit kit = new MouseKit();

        /// <summary>
        /// The client area matches the 200 by 200 image, which lets tests compare mouse positions
        /// directly with stored draw points.
        /// </summary>
        public EditTests()
        {
            Directory.CreateDirectory(dir);
            form.ClientSize = new Size(200, 200);
            kit.Dock = DockStyle.Fill;
            form.Controls.Add(kit);
            form.Show();
            kit.Image = WhiteImage();
            kit.Edit.EditEnabled = true;
        }

        /// <summary>
        /// Disposing the form also disposes the controls on it, including the second ImageKit that
        /// the XML test adds.
        /// </summary>
        public void Dispose()
        {
            form.Dispose();
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// A new Bitmap starts as transparent black, with a red channel of 0, so without Clear
        /// DarkPixels would count all 40000 pixels as dark.
        /// </summary>
        static Bitmap WhiteImage()
        {
            Bitmap bm = new Bitmap(200, 200);
            using (Graphics g = Graphics.FromImage(bm)) g.Clear(Color.White);
            return bm;
        }

        /// <summary>
        /// Counts pixels whose red channel is below 128: 0 for the white image and at most 40000
        /// for 200 by 200. The cast fails if the image is not a Bitmap.
        /// </summary>
        static int DarkPixels(Image image)
        {
            Bitmap bm = (Bitmap)image;
            int n = 0;
            for (int y = 0; y < bm.Height; y++)
                for (int x = 0; x < bm.Width; x++)
                    if (bm.GetPixel(x, y).R < 128) n++;
            return n;
        }

        // One object of each kind, in this order: line, rectangle, ellipse, polyline, text.
        void DrawAll(CEdit ed)
        {
            // Each Draw call must return true. The objects get numbers 1 to 5 in this order, which
            // the tests rely on: 1 is the line, 2 the rectangle, 4 the polyline, 5 the text. The
            // text object takes ed.Text, which stays "abc" afterwards.
            Assert.True(ed.DrawLine(new[] { new Point(10, 10), new Point(100, 50) }));
            Assert.True(ed.DrawRectangle(new Rectangle(20, 20, 50, 40)));
            Assert.True(ed.DrawEllipse(new Rectangle(60, 60, 50, 40)));
            Assert.True(ed.DrawPolyline(new[] { new Point(10, 100), new Point(50, 150), new Point(90, 110) }));
            ed.Text = "abc";
            Assert.True(ed.DrawText(new Point(120, 120)));
        }

        // Runs ShowPropertyDialog and, once the dialog T is open, works it through act.
        static bool ShowPropertyDialog<T>(CEdit ed, Action<T> act) where T : Form
        {
            // The WinForms timer ticks on the UI thread, and the modal loop inside
            // ShowPropertyDialog keeps pumping messages, so the tick runs while the call is
            // blocked. It checks every 200 ms until a T is open, then stops so act runs only once.
            // The dialog's result is passed back to the caller.
            using (Timer timer = new Timer { Interval = 200 })
            {
                timer.Tick += delegate
                {
                    T dialog = Application.OpenForms.OfType<T>().FirstOrDefault();
                    if (dialog == null) return;
                    timer.Stop();
                    act(dialog);
                };
                timer.Start();
                return ed.ShowPropertyDialog();
            }
        }

        static KindOfEdit[] Kinds(CEdit ed)
        {
            // Objects are numbered from 1, so index i reads object i+1. The last object stays
            // selected afterwards, and with no objects the result is an empty array.
            KindOfEdit[] kinds = new KindOfEdit[ed.NumberOfObjects];
            for (int i = 0; i < kinds.Length; i++)
            {
                ed.SelectObject(i + 1);
                kinds[i] = ed.SelectedObjectKind;
            }
            return kinds;
        }

        [Fact]
        public void DrawsLineRectangleEllipsePolylineAndText()
        {
            DrawAll(kit.Edit);
            Assert.Equal(new[] { KindOfEdit.Line, KindOfEdit.Rectangle, KindOfEdit.Ellipse, KindOfEdit.Polyline, KindOfEdit.Text }, Kinds(kit.Edit));
            // The drawing calls must leave ErrorStatus at Success, not only return true.
            Assert.Equal(Gartavan.ImageKit.Error.Success, kit.ErrorStatus);
        }

        [Fact]
        public void DrawsByMouse()
        {
            CEdit ed = kit.Edit;
            ed.EditKind = KindOfEdit.Rectangle;
            kit.DragFromTo(20, 20, 70, 60);
            ed.EditKind = KindOfEdit.Line;
            kit.DragFromTo(100, 100, 150, 120);
            ed.EditKind = KindOfEdit.Ellipse;
            kit.DragFromTo(100, 20, 150, 60);
            ed.EditKind = KindOfEdit.Polyline;
            // Two clicks add the first two vertices, and the double click adds the third and ends
            // the line; the test expects exactly three points, so the click and double click at
            // 90,160 give one vertex.
            kit.Click(10, 150);
            kit.Click(50, 190);
            kit.DoubleClickAt(90, 160);
            Assert.Equal(new[] { KindOfEdit.Rectangle, KindOfEdit.Line, KindOfEdit.Ellipse, KindOfEdit.Polyline }, Kinds(ed));
            ed.SelectObject(1);
            // A rectangle drawn by dragging stores its two corners, the press point and the
            // release point.
            Assert.Equal(new[] { new Point(20, 20), new Point(70, 60) }, ed.SelectedObjectDrawPoints);
            ed.SelectObject(4);
            Assert.Equal(new[] { new Point(10, 150), new Point(50, 190), new Point(90, 160) }, ed.SelectedObjectDrawPoints);
        }

        [Fact]
        public void DrawsTextByMouseAndTyping()
        {
            CEdit ed = kit.Edit;
            ed.EditKind = KindOfEdit.Text;
            // Dragging in Text mode opens a RichTextBox child on the control; Refresh makes the
            // control paint before the box is looked up.
            kit.DragFromTo(20, 20, 120, 60);
            kit.Refresh();
            RichTextBox box = kit.Controls.OfType<RichTextBox>().Single();
            Assert.True(box.Width > 50);
            box.Text = "typed";
            // Clicking outside the box commits its text and removes it, which leaves a Text object
            // holding what was typed.
            kit.Click(150, 150);
            Assert.Empty(kit.Controls.OfType<RichTextBox>());
            ed.SelectObject(1);
            Assert.Equal(KindOfEdit.Text, ed.SelectedObjectKind);
            Assert.Equal("typed", ed.SelectedObjectText);
            Assert.Equal(new Point(20, 20), ed.SelectedObjectDrawPoints[0]);
        }

        [Fact]
        public void DeleteKeyRemovesTheSelectedObjectAndCtrlZBringsItBack()
        {
            CEdit ed = kit.Edit;
            DrawAll(ed);
            ed.SelectObject(1);
            kit.Key(Keys.Delete);
            Assert.Equal(4, ed.NumberOfObjects);
            // Ctrl+Z is sent as a single key value with the Control modifier flag set.
            kit.Key(Keys.Control | Keys.Z);
            Assert.Equal(5, ed.NumberOfObjects);
        }

        [Fact]
        public void SelectsMovesResizesAndRotatesByMouse()
        {
            CEdit ed = kit.Edit;
            Assert.True(ed.DrawRectangle(new Rectangle(20, 20, 50, 40)));
            ed.EditKind = KindOfEdit.Highlight;
            // 45,20 is the middle of the rectangle's top edge, which runs from 20,20 to 70,20, so
            // clicking there selects object 1.
            kit.Click(45, 20);
            Assert.Equal(1, ed.SelectedObjectNumber);
            // Dragging from inside by 20,20 moves the rectangle to 40,40 to 90,80. The next drag
            // grabs the bottom edge at y 80 and pulls it to 100. The last starts at 28,28, outside
            // the corner, and is expected to rotate.
            kit.DragFromTo(30, 45, 50, 65);
            kit.DragFromTo(40, 80, 40, 100);
            kit.DragFromTo(28, 28, 50, 20);
            ed.SelectObject(1);
            Point[] points = ed.SelectedObjectDrawPoints;
            // The move must leave the top at 40; the resize may end within 2 pixels of 100 and the
            // turn anywhere from 10 to 40 degrees.
            Assert.Equal(40, points[0].Y);
            Assert.InRange(points[1].Y, 98, 100);
            Assert.InRange(ed.SelectedObjectAngle, 10f, 40f);
        }

        [Fact]
        public void LeftHandleResizeFollowsThePointer()
        {
            CEdit ed = kit.Edit;
            // The rectangle's left edge is x 60 and its vertical middle is y 40, so 60,40 is the
            // left handle; 85,20 is the middle of the top edge and selects it.
            Assert.True(ed.DrawRectangle(new Rectangle(60, 20, 50, 40)));
            ed.EditKind = KindOfEdit.Highlight;
            kit.Click(85, 20);
            kit.Hover(60, 40);
            kit.Press(60, 40);
            // Moves in 4-pixel steps through 56, 52, 48, 44 and 40; the left edge must end within
            // 1 pixel of the release point.
            for (int x = 56; x >= 40; x -= 4) kit.Drag(x, 40);
            kit.Release(40, 40);
            ed.SelectObject(1);
            Assert.InRange(ed.SelectedObjectDrawPoints[0].X, 39, 41);
        }

        [Fact]
        public void BorderedTextMovedInsideTheImageKeepsItsSize()
        {
            CEdit ed = kit.Edit;
            ed.Border = true;
            ed.PenWidth = 6;
            ed.WordWrap = false;
            ed.Text = "abc";
            Assert.True(ed.DrawText(new Point(50, 50)));
            // The second text starts at -20,-20, partly outside the image, while the first lies
            // fully inside; both must get the same width and height.
            Assert.True(ed.DrawText(new Point(-20, -20)));
            Size[] sizes = new Size[2];
            for (int i = 0; i < 2; i++)
            {
                ed.SelectObject(i + 1);
                Point[] p = ed.SelectedObjectDrawPoints;
                sizes[i] = new Size(p[1].X - p[0].X, p[1].Y - p[0].Y);
            }
            Assert.Equal(sizes[0], sizes[1]);
        }

        [Fact]
        public void PastesAnImageFileWithSuccess()
        {
            string path = Path.Combine(dir, "p.png");
            WhiteImage().Save(path, System.Drawing.Imaging.ImageFormat.Png);
            int errors = 0;
            // Counts ImageError events so that a paste that returns true but still raises an error
            // fails the test.
            kit.ImageError += delegate { errors++; };
            Assert.True(kit.Edit.PasteImage(path, new Rectangle(10, 10, 40, 30)));
            Assert.Equal(Gartavan.ImageKit.Error.Success, kit.ErrorStatus);
            Assert.Equal(0, errors);
        }

        [Fact]
        public void CopiesAndPastesTheSelectedObject()
        {
            CEdit ed = kit.Edit;
            DrawAll(ed);
            ed.SelectObject(2);
            Assert.True(ed.CopySelectedObjects());
            // Copies the rectangle, object 2; the paste adds it at the end as object 6.
            Assert.True(ed.PasteCopiedObjects());
            Assert.Equal(6, ed.NumberOfObjects);
            ed.SelectObject(6);
            Assert.Equal(KindOfEdit.Rectangle, ed.SelectedObjectKind);
        }

        [Fact]
        public void DeletesThenUndoesAndRedoes()
        {
            CEdit ed = kit.Edit;
            DrawAll(ed);
            ed.SelectObject(1);
            Assert.True(ed.DeleteSelectedObjects());
            Assert.Equal(4, ed.NumberOfObjects);
            Assert.True(ed.Undo());
            Assert.Equal(5, ed.NumberOfObjects);
            // After Undo the deleted line is back as object 1, not appended at the end.
            ed.SelectObject(1);
            Assert.Equal(KindOfEdit.Line, ed.SelectedObjectKind);
            Assert.True(ed.Redo());
            Assert.Equal(4, ed.NumberOfObjects);
        }

        [Fact]
        public void ContextMenuDeleteRemovesTheSelectedObject()
        {
            DrawAll(kit.Edit);
            kit.Edit.SelectObject(1);
            kit.RightPress(45, 20);
            // The test relies on the second item of the context menu deleting the selected object.
            kit.ContextMenuStrip.Items[1].PerformClick();
            Assert.Equal(4, kit.Edit.NumberOfObjects);
        }

        [Fact]
        public void UndoAndRedoWithNothingToGoBackToReport()
        {
            Assert.False(kit.Edit.Undo());
            Assert.False(kit.Edit.Redo());
            // On a fresh editor both calls return false, and ErrorStatus after Redo is
            // NoAnnotationFound.
            Assert.Equal(Gartavan.ImageKit.Error.NoAnnotationFound, kit.ErrorStatus);
        }

        [Fact]
        public void PropertyDialogAppliesAChange()
        {
            CEdit ed = kit.Edit;
            Assert.True(ed.DrawRectangle(new Rectangle(20, 20, 50, 40)));
            ed.SelectObject(1);
            // Controls.Find with true searches nested containers, so the named pen width box and
            // OK button are found wherever they sit in the dialog.
            Assert.True(ShowPropertyDialog<IkShapePropertyDialog>(ed, dialog =>
            {
                ((NumericUpDown)dialog.Controls.Find("_NumericUpDown_PenWidth", true)[0]).Value = 7;
                ((Button)dialog.Controls.Find("_Button_OK", true)[0]).PerformClick();
            }));
            ed.SelectObject(1);
            Assert.Equal(7, ed.SelectedObjectPenWidth);
        }

        [Fact]
        public void ImagePropertyDialogAppliesAChange()
        {
            CEdit ed = kit.Edit;
            string file = Path.Combine(dir, "p.bmp");
            WhiteImage().Save(file);
            Assert.True(ed.PasteImage(file, new Rectangle(20, 20, 50, 40)));
            ed.SelectObject(1);
            Assert.True(ShowPropertyDialog<IkImagePropertyDialog>(ed, dialog =>
            {
                // OfType looks only at the dialog's direct children; Single requires exactly one
                // NumericUpDown and one button with an OK result there.
                dialog.Controls.OfType<NumericUpDown>().Single().Value = 40;
                dialog.Controls.OfType<Button>().Single(b => b.DialogResult == DialogResult.OK).PerformClick();
            }));
            ed.SelectObject(1);
            Assert.Equal(40, ed.SelectedObjectForeColorOpacity);
        }

        [Fact]
        public void SavesXmlAndLoadsTheSameObjectsIntoAnEmptyControl()
        {
            CEdit ed = kit.Edit;
            DrawAll(ed);
            string file = Path.Combine(dir, "a.xml");
            ed.AnnotationFileName = file;
            Assert.True(ed.SaveAnnotationFile());

            // The second control has its own editor; it is added to the form so the fixture
            // disposes it.
            ImageKit other = new ImageKit();
            form.Controls.Add(other);
            other.Image = WhiteImage();
            other.Edit.EditEnabled = true;
            other.Edit.AnnotationFileName = file;
            Assert.True(other.Edit.LoadAnnotationFile());
            // Compares the kinds of all five objects, the points of the polyline (object 4) and
            // the text of object 5.
            Assert.Equal(Kinds(ed), Kinds(other.Edit));
            ed.SelectObject(4);
            other.Edit.SelectObject(4);
            Assert.Equal(ed.SelectedObjectDrawPoints, other.Edit.SelectedObjectDrawPoints);
            ed.SelectObject(5);
            other.Edit.SelectObject(5);
            Assert.Equal(ed.SelectedObjectText, other.Edit.SelectedObjectText);
        }

        [Fact]
        public void SavingSameNamedImagesFromSeveralFoldersKeepsEveryCopy()
        {
            foreach (string folder in new[] { "a", "b", "c", "d", "e", "f" })
            {
                // CompareTo is above zero only for "d", "e" and "f", so folders a to c hold p.bmp
                // and d to f hold q.bmp: two names shared by three files each.
                string file = Path.Combine(dir, folder, folder.CompareTo("c") > 0 ? "q.bmp" : "p.bmp");
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                WhiteImage().Save(file);
                Assert.True(kit.Edit.PasteImage(file, new Rectangle(10, 10, 40, 30)));
            }
            Directory.CreateDirectory(Path.Combine(dir, "doc"));
            kit.Edit.AnnotationFileName = Path.Combine(dir, "doc", "a.xml");
            Assert.True(kit.Edit.SaveAnnotationFile());
            // Six pictures and a copy of each, none written over another.
            Assert.Equal(12, Directory.GetFiles(dir, "*.bmp", SearchOption.AllDirectories).Length);
        }

        [Fact]
        public void SaveIsRefusedWhileEditingIsOff()
        {
            kit.Edit.EditEnabled = false;
            kit.Edit.AnnotationFileName = Path.Combine(dir, "b.xml");
            // With editing off, saving must fail and must not even create the file.
            Assert.False(kit.Edit.SaveAnnotationFile());
            Assert.False(File.Exists(kit.Edit.AnnotationFileName));
        }

        [Fact]
        public void BurnsTheObjectsIntoTheImage()
        {
            CEdit ed = kit.Edit;
            DrawAll(ed);
            // Drawn objects do not change the image until they are burned in, so it still has no
            // dark pixels.
            Assert.Equal(0, DarkPixels(kit.Image));
            Assert.True(ed.DrawEditedObjectsToImage());
            Assert.True(DarkPixels(kit.Image) > 100);
        }

        [Fact]
        public void ClickingAnEllipseSelectsItsOwnObject()
        {
            CEdit ed = kit.Edit;
            Assert.True(ed.DrawRectangle(new Rectangle(20, 20, 50, 40)));
            // The ellipse's bounding box is 100,100 to 160,140, and 130,120 is its center;
            // clicking there must pick object 2, not the rectangle.
            Assert.True(ed.DrawEllipse(new Rectangle(100, 100, 60, 40)));
            ed.EditKind = KindOfEdit.Highlight;
            kit.Click(45, 20);
            Assert.Equal(1, ed.SelectedObjectNumber);
            kit.Click(130, 120);
            Assert.Equal(2, ed.SelectedObjectNumber);
            Assert.Equal(new[] { new Point(100, 100), new Point(160, 140) }, ed.SelectedObjectDrawPoints);
        }

        [Fact]
        public void AspectLockedImageSetPastTheEdgeKeepsItsProportions()
        {
            CEdit ed = kit.Edit;
            string file = Path.Combine(dir, "tall.bmp");
            using (Bitmap tall = new Bitmap(100, 200)) tall.Save(file);
            // The 100 by 200 picture is pasted into 40 by 80, the same 1:2 ratio.
            Assert.True(ed.PasteImage(file, new Rectangle(20, 20, 40, 80)));
            ed.SelectObject(1);
            Point[] before = ed.SelectedObjectDrawPoints;
            // The new points give a 40 by 10 box whose right side at 210 lies past the image's
            // 200; the stored box must keep its 40 by 80 size.
            ed.SelectedObjectDrawPoints = new[] { new Point(170, 20), new Point(210, 30) };
            ed.SelectObject(1);
            Point[] after = ed.SelectedObjectDrawPoints;
            Assert.Equal(before[1].X - before[0].X, after[1].X - after[0].X);
            Assert.Equal(before[1].Y - before[0].Y, after[1].Y - after[0].Y);
        }

        // Draws unwrapped text on a fresh control, turns it by angle and drags its left handle
        // 19 pixels further left; returns the points before and after.
        static Point[][] ResizeTurnedText(float angle)
        {
            // Builds its own form and control inside a using block, so each call starts fresh and
            // is independent of the fixture and of the other call.
            using (Form f = new Form { ClientSize = new Size(200, 200) })
            {
                MouseKit k = new MouseKit { Dock = DockStyle.Fill };
                f.Controls.Add(k);
                f.Show();
                k.Image = WhiteImage();
                CEdit ed = k.Edit;
                ed.EditEnabled = true;
                ed.ResizeTextOnCenter = false;
                ed.WordWrap = false;
                ed.Text = "abc";
                Assert.True(ed.DrawText(new Point(60, 60)));
                ed.SelectObject(1);
                Point[] drawn = ed.SelectedObjectDrawPoints;
                ed.SelectedObjectAngle = angle;
                ed.EditKind = KindOfEdit.Highlight;
                // Clicking 78,72 selects the text; the drag from 59,72 to 40,72 is the 19-pixel
                // pull on the left handle.
                k.Click(78, 72);
                k.DragFromTo(59, 72, 40, 72);
                ed.SelectObject(1);
                return new[] { drawn, ed.SelectedObjectDrawPoints };
            }
        }

        [Fact]
        public void TextTurnedTo300DegreesResizesAsAtMinus60()
        {
            Point[][] minus60 = ResizeTurnedText(-60f);
            Assert.NotEqual(minus60[0], minus60[1]);
            // 300 degrees is -60 plus 360, so the same turn; the first assert makes sure the drag
            // changed something, and the second requires both angles to end at equal points.
            Assert.Equal(minus60[1], ResizeTurnedText(300f)[1]);
        }

        // Saves the one drawn object to name in the fixture's folder, replaces from with to in the
        // file, and loads it back in place of the object: values the editor itself never stores.
        void ReloadEdited(CEdit ed, string name, string from, string to)
        {
            string file = Path.Combine(dir, name);
            ed.AnnotationFileName = file;
            Assert.True(ed.SaveAnnotationFile());
            // Replace changes every match in the file, so from must occur only where the value is
            // meant to change.
            File.WriteAllText(file, File.ReadAllText(file).Replace(from, to));
            ed.SelectObject(1);
            // Deleting the original before loading leaves the loaded object as the only one,
            // numbered 1.
            Assert.True(ed.DeleteSelectedObjects());
            Assert.True(ed.LoadAnnotationFile());
        }

        [Fact]
        public void WrappedTextWithEmptyTextCanBeResized()
        {
            CEdit ed = kit.Edit;
            ed.WordWrap = true;
            ed.Text = "abc";
            // The box spans x 40 to 120 and y 40 to 80, so 80,40 is the middle of the top edge and
            // 120,60 the right handle used below.
            Assert.True(ed.DrawText(new RectangleF(40, 40, 80, 40)));
            ReloadEdited(ed, "empty.xml", ">abc<", "><");
            Assert.Equal(1, ed.NumberOfObjects);
            ed.SelectObject(1);
            Assert.Equal("", ed.SelectedObjectText);
            ed.EditKind = KindOfEdit.Highlight;
            kit.Click(80, 40);
            // Dragging the right handle threw when the first character was cut off the empty text.
            kit.DragFromTo(120, 60, 150, 60);
            Assert.Equal(1, ed.NumberOfObjects);
        }

        [Fact]
        public void VerticalLinesGetTheAtanSignOfTheirAngle()
        {
            CEdit ed = kit.Edit;
            // Atan on the downward Y axis: a line pointing up is at -90, one pointing down at 90.
            Assert.True(ed.DrawLine(new[] { new Point(50, 150), new Point(50, 50) }));
            Assert.True(ed.DrawLine(new[] { new Point(150, 50), new Point(150, 150) }));
            ed.SelectObject(1);
            // The angles are compared as exact floats, so vertical lines must give exactly -90 and
            // 90.
            Assert.Equal(-90f, ed.SelectedObjectAngle);
            ed.SelectObject(2);
            Assert.Equal(90f, ed.SelectedObjectAngle);
        }

        [Fact]
        public void TextDialogWithTheCustomBrushColumnHiddenKeepsTheSecondBrushColor()
        {
            CEdit ed = kit.Edit;
            // Both brush colors are set before drawing so the text object takes them; the dialog
            // then runs with the custom brush column hidden.
            ed.CustomBrushColor1 = Color.Blue;
            ed.CustomBrushColor2 = Color.Green;
            ed.Text = "abc";
            Assert.True(ed.DrawText(new Point(40, 40)));
            ed.DialogCustomBrushVisible = false;
            ed.SelectObject(1);
            Assert.True(ShowPropertyDialog<IkTextPropertyDialog>(ed, dialog =>
                ((Button)dialog.Controls.Find("button2", true)[0]).PerformClick()));
            ed.SelectObject(1);
            // Compares ARGB values because Color equality also checks whether a color is a named
            // one, and a color read back may not be.
            Assert.Equal(Color.Blue.ToArgb(), ed.SelectedObjectCustomBrushColor1.ToArgb());
            Assert.Equal(Color.Green.ToArgb(), ed.SelectedObjectCustomBrushColor2.ToArgb());
        }

        [Fact]
        public void ShadowBlurOfATextLoadedWithANegativeOffsetIsNotNegative()
        {
            CEdit ed = kit.Edit;
            ed.DesignedTextEnabled = true;
            // The X offset 37 differs from the Y offset 5, so the replace of ">37<" targets the X
            // value rather than Y.
            ed.TextShadowOffsetX = 37;
            ed.TextShadowOffsetY = 5;
            ed.Text = "abc";
            Assert.True(ed.DrawText(new Point(40, 40)));
            ReloadEdited(ed, "shadow.xml", ">37<", ">-37<");
            ed.SelectObject(1);
            Assert.Equal(-37, ed.SelectedObjectTextShadowOffsetX);
            // Setting a blur of 2 on a text with a -37 X offset must store 0, not a negative
            // value.
            ed.SelectedObjectTextShadowBlur = 2;
            ed.SelectObject(1);
            Assert.Equal(0, ed.SelectedObjectTextShadowBlur);
        }
    }
}
