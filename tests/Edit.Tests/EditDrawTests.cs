using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Gartavan.ImageKit;
using Gartavan.ImageKit.Win;
using Xunit;

// The WinForms tests of this assembly share one message loop: its test classes run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Edit.Tests
{
    // Inside the namespace, so that it wins over the namespace ImageKit.Scan of the scan library.
    using ImageKit = Gartavan.ImageKit.Win.ImageKit;

    /// <summary>
    /// Drawing, resizing and property dialogs of the annotation editor of an ImageKit control on a
    /// Form (under Xvfb).
    /// </summary>
    public class EditDrawTests : IDisposable
    {
        // Exposes the mouse handlers, as a form forwarding input would reach them.
        class MouseKit : ImageKit
        {
            public void Press(int x, int y) { OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0)); }
            public void Drag(int x, int y) { OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, x, y, 0)); }
            public void Release(int x, int y) { OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0)); }
            public void Hover(int x, int y) { OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, x, y, 0)); }
            public void Click(int x, int y) { Press(x, y); Release(x, y); }
            public void DragFromTo(int x1, int y1, int x2, int y2)
            {
                Hover(x1, y1);
                Press(x1, y1);
                Drag((x1 + x2) / 2, (y1 + y2) / 2);
                Drag(x2, y2);
                Release(x2, y2);
            }
        }

        readonly Form form = new Form();
        readonly MouseKit kit = new MouseKit();

        public EditDrawTests()
        {
            form.ClientSize = new Size(200, 200);
            kit.Dock = DockStyle.Fill;
            form.Controls.Add(kit);
            form.Show();
            kit.Image = WhiteImage();
            kit.Edit.EditEnabled = true;
        }

        public void Dispose()
        {
            form.Dispose();
        }

        static Bitmap WhiteImage()
        {
            Bitmap bm = new Bitmap(200, 200);
            using (Graphics g = Graphics.FromImage(bm)) g.Clear(Color.White);
            return bm;
        }

        // Runs ShowPropertyDialog and, once the dialog T is open, works it through act.
        static bool ShowPropertyDialog<T>(CEdit ed, Action<T> act) where T : Form
        {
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

        [Fact]
        public void WrappedTextWithEmptyTextCanBeResized()
        {
            CEdit ed = kit.Edit;
            ed.WordWrap = true;
            ed.Text = "abc";
            Assert.True(ed.DrawText(new RectangleF(40, 40, 80, 40)));
            string file = Path.GetTempFileName();
            ed.AnnotationFileName = file;
            Assert.True(ed.SaveAnnotationFile());
            File.WriteAllText(file, File.ReadAllText(file).Replace(">abc<", "><"));
            ed.SelectObject(1);
            Assert.True(ed.DeleteSelectedObjects());
            Assert.True(ed.LoadAnnotationFile());
            File.Delete(file);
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
            Assert.Equal(-90f, ed.SelectedObjectAngle);
            ed.SelectObject(2);
            Assert.Equal(90f, ed.SelectedObjectAngle);
        }

        [Fact]
        public void TextDialogWithTheCustomBrushColumnHiddenKeepsTheSecondBrushColor()
        {
            CEdit ed = kit.Edit;
            ed.CustomBrushColor1 = Color.Blue;
            ed.CustomBrushColor2 = Color.Green;
            ed.Text = "abc";
            Assert.True(ed.DrawText(new Point(40, 40)));
            ed.DialogCustomBrushVisible = false;
            ed.SelectObject(1);
            Assert.True(ShowPropertyDialog<IkTextPropertyDialog>(ed, dialog =>
                ((Button)dialog.Controls.Find("button2", true)[0]).PerformClick()));
            ed.SelectObject(1);
            Assert.Equal(Color.Blue.ToArgb(), ed.SelectedObjectCustomBrushColor1.ToArgb());
            Assert.Equal(Color.Green.ToArgb(), ed.SelectedObjectCustomBrushColor2.ToArgb());
        }
    }
}
