/*
 * Tests the Windows Forms ImageKit control hosted on a shown 200x200 form, with a new form,
 * control and temp folder built in the constructor and torn down in Dispose for each test. Test
 * images are made in code: a red and blue pattern with a black corner, a JPEG with a hand-built
 * Exif block, and PPM pages for scanning. Each is written to the temp folder and loaded through
 * kit.File. Results are checked through kit.ErrorStatus, through the control's Image, or by
 * painting the control into a bitmap and sampling or counting its pixels. Mouse input reaches the
 * protected handlers through the MouseKit subclass.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Gartavan.ImageKit;
using Gartavan.ImageKit.Win;
using Xunit;

namespace Win.Tests
{
    // Inside the namespace, so that it wins over the namespace ImageKit.Scan of the scan library.
    using ImageKit = Gartavan.ImageKit.Win.ImageKit;

    /// <summary>
    /// The ImageKit control on a Form (under Xvfb), as a program holds it.
    /// </summary>
    public class ImageKitTests : IDisposable
    {
        // Exposes the mouse handlers, as a form forwarding input would reach them.
        class MouseKit : ImageKit
        {
            /// <summary>
            /// Press and Release pass one click and Drag passes zero, as a real left-button drag
            /// would report them.
            /// </summary>
            public void Press(int x, int y) { OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0)); }
            public void Drag(int x, int y) { OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, x, y, 0)); }
            public void Release(int x, int y) { OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0)); }
        }

        readonly string dir = Path.Combine(Path.GetTempPath(), "iktest" + Guid.NewGuid().ToString("N"));
        readonly Form form = new Form();
        readonly MouseKit kit = new MouseKit();

        public ImageKitTests()
        {
            Directory.CreateDirectory(dir);
            form.ClientSize = new Size(200, 200);
            // Fill makes the control take the whole 200x200 client area, and the centring and crop
            // offsets in the tests rely on that size.
            kit.Dock = DockStyle.Fill;
            form.Controls.Add(kit);
            form.Show();
        }

        public void Dispose()
        {
            form.Dispose();
            Directory.Delete(dir, true);
        }

        // 100x100: left half red, right half blue, a black 10x10 square at the top left.
        string WriteImage(string name, ImageFormat format)
        {
            string path = Path.Combine(dir, name);
            // A 24-bit format has no alpha, so pixels read back from a lossless save compare
            // exactly with Color.Red and Color.Blue.
            using (Bitmap bm = new Bitmap(100, 100, PixelFormat.Format24bppRgb))
            {
                using (Graphics g = Graphics.FromImage(bm))
                {
                    g.FillRectangle(Brushes.Red, 0, 0, 50, 100);
                    g.FillRectangle(Brushes.Blue, 50, 0, 50, 100);
                    // The black square is drawn last, so it covers the top-left corner of the red
                    // half.
                    g.FillRectangle(Brushes.Black, 0, 0, 10, 10);
                }
                bm.Save(path, format);
            }
            return path;
        }

        void Load(string path)
        {
            kit.File.FileName = path;
            // The error status becomes the assertion message, so a failed load shows why it
            // failed.
            Assert.True(kit.File.LoadImageFromFile(), kit.ErrorStatus.ToString());
        }

        Bitmap Paint()
        {
            // The shot has the control's size, 200x200 here, so the sampled coordinates are screen
            // coordinates.
            Bitmap shot = new Bitmap(kit.Width, kit.Height);
            kit.DrawToBitmap(shot, new Rectangle(0, 0, kit.Width, kit.Height));
            return shot;
        }

        static int BlackPixels(Bitmap shot)
        {
            int n = 0;
            for (int y = 0; y < shot.Height; y++)
                for (int x = 0; x < shot.Width; x++)
                {
                    Color c = shot.GetPixel(x, y);
                    // Red and blue each have one channel at 255, so only the black square falls
                    // below 60 in all three channels.
                    if (c.R < 60 && c.G < 60 && c.B < 60) n++;
                }
            return n;
        }

        [Fact]
        public void LoadedImageIsPaintedFittedInTheControl()
        {
            Load(WriteImage("a.png", ImageFormat.Png));
            using (Bitmap shot = Paint())
            {
                // Scale shows the 100x100 image, smaller than the view, centred at (50,50).
                Assert.Equal(Color.Red.ToArgb(), shot.GetPixel(60, 100).ToArgb());
                // With the image drawn from 50 to 150, x=60 is image x 10 (red) and x=140 is image
                // x 90 (blue). y=100 is image y 50, well below the black square.
                Assert.Equal(Color.Blue.ToArgb(), shot.GetPixel(140, 100).ToArgb());
            }
        }

        [Fact]
        public void ZoomChangesThePaintedScale()
        {
            Load(WriteImage("a.png", ImageFormat.Png));
            // Actual size removes the fit to the view, so zoom alone sets how many screen pixels
            // each image pixel covers.
            kit.DisplayModeSize = DisplayMode.ActualSize;
            kit.Zoom = 1;
            int one;
            using (Bitmap shot = Paint()) one = BlackPixels(shot);
            kit.Zoom = 2;
            int two;
            using (Bitmap shot = Paint()) two = BlackPixels(shot);
            // The 10x10 black square covers 100 pixels at zoom 1 and 400 at zoom 2.
            Assert.Equal(100, one);
            Assert.Equal(400, two);
            // Zooming to the top-left quarter must succeed and leave the status at Success.
            Assert.True(kit.ZoomToRectangle(0, 0, 50, 50));
            Assert.Equal(Error.Success, kit.ErrorStatus);
        }

        [Fact]
        public void SavedFileLoadsBackEqual()
        {
            Load(WriteImage("a.png", ImageFormat.Png));
            string saved = Path.Combine(dir, "saved.bmp");
            kit.File.FileName = saved;
            // NOT_DIALOG writes straight to FileName without a prompt. The exact colour checks
            // below depend on the lossless BMP keeping the pixels unchanged.
            Assert.True(kit.File.SaveImageToFile(SaveFileType.NOT_DIALOG, null), kit.ErrorStatus.ToString());
            using (Bitmap back = new Bitmap(saved))
            {
                Assert.Equal(new Size(100, 100), back.Size);
                Assert.Equal(Color.Black.ToArgb(), back.GetPixel(5, 5).ToArgb());
                Assert.Equal(Color.Red.ToArgb(), back.GetPixel(20, 50).ToArgb());
                Assert.Equal(Color.Blue.ToArgb(), back.GetPixel(80, 50).ToArgb());
            }
        }

        [Fact]
        public void EffectChangesTheImage()
        {
            Load(WriteImage("a.png", ImageFormat.Png));
            Assert.True(kit.Effect.SetBrightness(50), kit.ErrorStatus.ToString());
            // (80,50) starts pure blue (0,0,255), so nonzero red and green show that the
            // brightness change reached the control's image.
            Color c = ((Bitmap)kit.Image).GetPixel(80, 50);
            Assert.True(c.R > 0 && c.G > 0, c.ToString());
        }

        [Fact]
        public void ControlKeepsItsImageThroughPlaneFilesAndADetachedEffect()
        {
            Load(WriteImage("a.bmp", ImageFormat.Bmp));
            string r = Path.Combine(dir, "r.bmp"), g = Path.Combine(dir, "g.bmp"), b = Path.Combine(dir, "b.bmp");
            // The image is split into three BMP planes and rebuilt from them, and it must come
            // back unchanged for the red check at the end.
            Assert.True(kit.File.RGBBmpPlaneFileSave(r, g, b, null), kit.ErrorStatus.ToString());
            Assert.True(kit.File.RGBBmpPlaneFileLoad(r, g, b), kit.ErrorStatus.ToString());
            // With the destination off, SetGray must leave the control's image alone. Red
            // (255,0,0) then reverses to cyan (0,255,255). Had gray been applied, the reverse
            // would give a gray result instead.
            kit.Effect.DestinationAsImageKitImage = false;
            Assert.True(kit.Effect.SetGray(), kit.ErrorStatus.ToString());
            kit.Effect.DestinationAsImageKitImage = true;
            Assert.True(kit.Effect.RGBReverse(true, true, true), kit.ErrorStatus.ToString());
            Assert.Equal(Color.Cyan.ToArgb(), ((Bitmap)kit.Image).GetPixel(20, 50).ToArgb());   // red, reversed
        }

        [Fact]
        public void PlaneSaveKeepsTheCallersImageAndReportsAnUnwritablePlane()
        {
            Load(WriteImage("a.bmp", ImageFormat.Bmp));
            using (Bitmap img = (Bitmap)kit.Image)
            {
                // The folder "no" is never created, so writing the blue plane fails and the save
                // must return false.
                string r = Path.Combine(dir, "r.bmp"), g = Path.Combine(dir, "g.bmp"), b = Path.Combine(dir, "no", "b.bmp");
                Assert.False(kit.File.RGBBmpPlaneFileSave(r, g, b, img));
                // The bitmap passed in must still be red at (20,50) after the failed save.
                Assert.Equal(Color.Red.ToArgb(), img.GetPixel(20, 50).ToArgb());
            }
        }

        [Fact]
        public void EffectRunsWithTheSameMaskAssignedTwice()
        {
            Load(WriteImage("a.png", ImageFormat.Png));
            Bitmap mask = new Bitmap(100, 100, PixelFormat.Format1bppIndexed);
            // The same 1-bit mask is assigned twice, and the Resize that follows must still
            // succeed.
            kit.Effect.SourceMask = mask;
            kit.Effect.SourceMask = mask;
            Assert.True(kit.Effect.Resize(50, 50, false), kit.ErrorStatus.ToString());
        }

        [Fact]
        public void PanWindowAndMagnifierOpenOnTheImage()
        {
            Load(WriteImage("a.png", ImageFormat.Png));
            // Paints once so the control has drawn the image before the pan window and magnifier
            // open.
            Paint().Dispose();
            Assert.True(kit.PanWindow.Show(true));
            Assert.True(kit.PanWindow.Visible);
            Assert.True(kit.Magnifier.ShowMagnifier(true, 50, 50, 2f));
            Assert.True(kit.Magnifier.Visible);
        }

        [Fact]
        public void CropSelectionYieldsTheSelectedRectangle()
        {
            Load(WriteImage("a.png", ImageFormat.Png));
            Paint().Dispose();
            kit.CropEnabled = true;
            // The image is drawn at (50,50), so screen (60,70)-(110,100) is image (10,20)-(60,50).
            kit.Press(60, 70);
            kit.Drag(110, 100);
            kit.Release(110, 100);
            // Subtracting the (50,50) offset maps (60,70) to (10,20) and (110,100) to (60,50).
            Assert.Equal(Rectangle.FromLTRB(10, 20, 60, 50), kit.CropRectangle);
        }

        // A JPEG whose APP1 block holds one IFD0 entry: Make (0x010F, ASCII) = "Gartavan".
        string WriteJpegWithMake()
        {
            MemoryStream jpeg = new MemoryStream();
            // The encoder's JPEG supplies a valid image around the inserted block.
            using (Bitmap bm = new Bitmap(16, 16)) bm.Save(jpeg, ImageFormat.Jpeg);
            byte[] main = jpeg.ToArray();
            // The ASCII count includes the terminating NUL, which makes it 9 bytes.
            byte[] make = Encoding.ASCII.GetBytes("Gartavan\0");
            MemoryStream app1 = new MemoryStream();
            BinaryWriter w = new BinaryWriter(app1);
            // This is the Exif identifier, then a TIFF header marked little-endian ("II", 42),
            // followed by the offset 8 to IFD0.
            w.Write(Encoding.ASCII.GetBytes("Exif\0\0II*\0"));
            w.Write(8u);
            w.Write((ushort)1);
            // Tag, type 2 (ASCII), count, then the value offset 26, which is the 8-byte header
            // plus the 2-byte entry count, the 12-byte entry and the 4-byte next-IFD link.
            w.Write((ushort)0x010F); w.Write((ushort)2); w.Write((uint)make.Length); w.Write(26u);
            // A next-IFD offset of 0 ends the chain after IFD0.
            w.Write(0u);
            w.Write(make);
            byte[] block = app1.ToArray();
            string path = Path.Combine(dir, "exif.jpg");
            using (FileStream f = File.Create(path))
            {
                // The first two bytes are the SOI marker, so the APP1 segment goes directly after
                // it.
                f.Write(main, 0, 2);
                f.WriteByte(0xFF); f.WriteByte(0xE1);
                // The big-endian segment length counts its own two bytes but not the FF E1 marker.
                f.WriteByte((byte)((block.Length + 2) >> 8)); f.WriteByte((byte)(block.Length + 2));
                f.Write(block, 0, block.Length);
                f.Write(main, 2, main.Length - 2);
            }
            return path;
        }

        [Fact]
        public void ExifOfTheLoadedFileIsRead()
        {
            Load(WriteJpegWithMake());
            Assert.Equal("Gartavan", kit.Exif.MainMake);
        }

        [Fact]
        public void RefusedLicenceMakesFileAndScanRefuse()
        {
            // At design time the provider wants the registry entry, which is absent here.
            LicenseContext saved = LicenseManager.CurrentContext;
            ImageKit refused;
            // The design-time context is restored in finally, so later tests construct under the
            // original context.
            LicenseManager.CurrentContext = new DesigntimeLicenseContext();
            try { refused = new ImageKit(); }
            finally { LicenseManager.CurrentContext = saved; }
            refused.File.FileName = WriteImage("a.png", ImageFormat.Png);
            Assert.False(refused.File.LoadImageFromFile());
            Assert.Equal(Error.ERROR_LICENSED, refused.ErrorStatus);
            // The call is made on the refused control to check the status that ClearProperty
            // leaves.
            refused.Scan.ClearProperty();
            Assert.Equal(Error.ErrRegNone, refused.ErrorStatus);
            refused.Dispose();
        }

        [Fact]
        public void ScanThroughScanDeliversThePagesToTheControl()
        {
            // The TWAIN stand-in (stubs/twain) scans the files of a folder: two 100 dpi PPM pages.
            string pages = Path.Combine(dir, "pages");
            Directory.CreateDirectory(pages);
            File.WriteAllBytes(Path.Combine(pages, "1.ppm"), Ppm(30, 20));
            File.WriteAllBytes(Path.Combine(pages, "2.ppm"), Ppm(40, 10));
            // An empty TWAIN_32.DLL file is placed in the pages folder, and both environment
            // variables point at that folder.
            File.WriteAllText(Path.Combine(pages, "TWAIN_32.DLL"), "");
            Environment.SetEnvironmentVariable("CommonProgramFiles(x86)", pages);
            Environment.SetEnvironmentVariable("TWAIN_STANDIN_PAGES", pages);
            List<Size> got = new List<Size>();
            // Each delivered page's size is recorded in delivery order.
            kit.AfterScan += (s, e) => got.Add(e.Image.Size);

            kit.Scan.DllFileName = "TWAIN_32.DLL";
            Assert.True(kit.Scan.Initialize(form.Handle, 1, 0, "1.0", "Tests", "Win", "Win.Tests"), kit.ErrorStatus.ToString());
            kit.Scan.DataSourceName = "Stand-in Duplex ADF";
            kit.Scan.Mode = ScanMode.ADFOneSide;
            kit.Scan.UserInterface = ScanUserInterface.Suppress;
            kit.Scan.Transfer = ScanTransfer.Native;
            kit.Scan.PixelType = ScanPixelType.RGB;
            kit.Scan.XResolution = 200;
            kit.Scan.YResolution = 200;
            bool ok = kit.Scan.Execute();
            // The status is read before CloseDataSource and Terminate, so their own results cannot
            // replace it in the assertion message.
            Error status = kit.ErrorStatus;
            kit.Scan.CloseDataSource();
            kit.Scan.Terminate();

            Assert.True(ok, status.ToString());
            // Scanning the 100 dpi pages at 200 dpi doubles both dimensions: 30x20 becomes 60x40
            // and 40x10 becomes 80x20.
            Assert.Equal(new[] { new Size(60, 40), new Size(80, 20) }, got.ToArray());
        }

        static byte[] Ppm(int width, int height)
        {
            MemoryStream m = new MemoryStream();
            // A binary P6 header with maxval 255 is followed by three bytes per pixel, all 128.
            byte[] head = Encoding.ASCII.GetBytes("P6\n" + width + " " + height + "\n255\n");
            m.Write(head, 0, head.Length);
            for (int i = 0; i < width * height * 3; i++) m.WriteByte(128);
            return m.ToArray();
        }

        [Fact]
        public void EmptyControlReportsItsError()
        {
            // With nothing loaded, Display reports ExistsPageEmpty and the pan window reports
            // NoImage.
            Assert.False(kit.Display());
            Assert.Equal(Error.ExistsPageEmpty, kit.ErrorStatus);
            Assert.False(kit.PanWindow.Show(true));
            Assert.Equal(Error.NoImage, kit.ErrorStatus);
        }
    }
}
