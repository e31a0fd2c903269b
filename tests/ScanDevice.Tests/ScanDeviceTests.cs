/*
 * Runs the Scan class end to end against a TWAIN source that reads its pages from PPM files in a
 * per-test temporary folder. The constructor writes three colored pages of different sizes, points
 * the manager lookup and the page folder at that folder through environment variables, and
 * initializes the scan; Dispose closes the source, terminates and deletes the folder. Suppressed
 * applies a shared no-UI ADF setup that each test then adjusts before Execute, and results are
 * checked through the BeforeScan and AfterScan events and ErrorStatus.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Gartavan.ImageKit;
using Xunit;

namespace ScanDevice.Tests
{
    // Scans through Gartavan.ImageKit.Scan's Scan class against the TWAIN stand-in (stubs/twain): its pages are the files of
    // a temporary folder, three PPM images (no resolution stored: the stand-in reads them at 100 dpi).
    public class ScanDeviceTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets a new folder, so its pages and scanned files are its own.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "scandevice-" + Guid.NewGuid().ToString("N"));
        readonly Scan scan = new Scan();

        public ScanDeviceTests()
        {
            Directory.CreateDirectory(folder);
            // Red 30x20, green 40x10 and blue 10x30 pixels, so each page can be told apart by size
            // and by color.
            Page("1.ppm", 30, 20, 255, 0, 0);
            Page("2.ppm", 40, 10, 0, 255, 0);
            Page("3.ppm", 10, 30, 0, 0, 255);
            // The scan code looks for the manager file TWAIN_32.DLL in CommonProgramFiles(x86).
            File.WriteAllText(Path.Combine(folder, "TWAIN_32.DLL"), "");
            // These must be set before Initialize; they are process-wide and Dispose does not
            // reset them, so they stay set for later tests.
            Environment.SetEnvironmentVariable("CommonProgramFiles(x86)", folder);
            Environment.SetEnvironmentVariable("TWAIN_STANDIN_PAGES", folder);
            scan.DllFileName = "TWAIN_32.DLL";
            Assert.True(scan.Initialize(IntPtr.Zero, 1, 0, "1.0", "Tests", "ScanDevice", "ScanDevice.Tests"), scan.ErrorStatus.ToString());
        }

        public void Dispose()
        {
            // The source is closed before the manager is terminated, and the folder is deleted
            // last.
            scan.CloseDataSource();
            scan.Terminate();
            Directory.Delete(folder, true);
        }

        void Page(string name, int width, int height, byte r, byte g, byte b)
        {
            using (FileStream fs = File.Create(Path.Combine(folder, name)))
            {
                byte[] head = System.Text.Encoding.ASCII.GetBytes("P6\n" + width + " " + height + "\n255\n");
                fs.Write(head, 0, head.Length);
                // Pixel data follows the header as one RGB triple per pixel, row after row, with
                // no padding.
                for (int i = 0; i < width * height; i++)
                {
                    fs.Write(new[] { r, g, b }, 0, 3);
                }
            }
        }

        void Suppressed(ScanTransfer transfer)
        {
            // These are the settings shared by the scan tests: no UI, one-sided ADF, gray at 8
            // bits and 200 dpi; tests change single values after calling this.
            scan.DataSourceName = "Stand-in Duplex ADF";
            scan.Mode = ScanMode.ADFOneSide;
            scan.UserInterface = ScanUserInterface.Suppress;
            scan.Transfer = transfer;
            scan.FileName = Path.Combine(folder, "page.bmp");
            scan.XResolution = 200;
            scan.YResolution = 200;
            scan.PixelType = ScanPixelType.Gray;
            scan.BitDepth = 8;
        }

        [Fact]
        public void GetDataSourcesListsTheStandInSources()
        {
            DataSourceInformation[] sources = scan.GetDataSources();

            Assert.Equal(new[] { "Stand-in Flatbed", "Stand-in Duplex ADF" }, Array.ConvertAll(sources, s => s.ProductName));
            // After listing, the current index is the first source.
            Assert.Equal(0, scan.CurrentIndex);
        }

        [Theory]
        [InlineData(ScanTransfer.Native)]
        [InlineData(ScanTransfer.File)]
        [InlineData(ScanTransfer.Memory)]
        public void ExecuteAcquiresEveryPageAtTheSetResolutionAndPixelType(ScanTransfer transfer)
        {
            Suppressed(transfer);
            var before = new List<BeforeScanEventArgs>();
            var pages = new List<Bitmap>();
            scan.BeforeScan += (s, e) => before.Add(e);
            scan.AfterScan += (s, e) =>
            {
                // The image comes from the event or, failing that, from the file named in it; a
                // copy is kept because the using block disposes the original.
                using (Bitmap image = e.Image ?? e.SecondImage ?? new Bitmap(e.FileName))
                {
                    pages.Add(new Bitmap(image));
                }
            };

            Assert.True(scan.Execute(), scan.ErrorStatus.ToString());

            Assert.Equal(3, before.Count);
            Assert.All(before, e => Assert.Equal(ScanPixelType.Gray, e.PixelType));
            Assert.All(before, e => Assert.Equal(200f, e.XResolution));
            // 100 dpi pages scanned at 200 dpi come out twice as large.
            Assert.Equal(new[] { new Size(60, 40), new Size(80, 20), new Size(20, 60) }, pages.ConvertAll(p => p.Size));
            // Red, green and blue as 8-bit gray (ITU-R 601 weights).
            Assert.Equal(new[] { 76, 150, 29 }, pages.ConvertAll(p => (int)p.GetPixel(5, 5).R));
        }

        // A paper size is the frame of the scan: a 9x15 in page gives the size's millimetres at 200 dpi.
        [Theory]
        [InlineData(ScanPaperSize.BusinessCard, ScanTransfer.Native, 709, 433)]
        [InlineData(ScanPaperSize.A6, ScanTransfer.File, 827, 1165)]
        [InlineData(ScanPaperSize.USLegal, ScanTransfer.Memory, 1700, 2800)]
        public void ThePaperSizeIsTheSizeOfThePage(ScanPaperSize size, ScanTransfer transfer, int width, int height)
        {
            Suppressed(transfer);
            // 1.ppm is replaced by a white 900x1500 page, 9x15 inches at 100 dpi, larger than
            // every paper size tested.
            Page("1.ppm", 900, 1500, 255, 255, 255);
            scan.PaperSize = size;
            var pages = new List<Size>();
            scan.AfterScan += (s, e) => { using (Bitmap image = e.Image ?? new Bitmap(e.FileName)) pages.Add(image.Size); };

            Assert.True(scan.Execute(), scan.ErrorStatus.ToString());

            // For A6, 105 mm is 4.13 in, which at 200 dpi gives 827 pixels, and 148 mm gives 1165;
            // US Legal's 8.5x14 in gives 1700x2800.
            Assert.Equal(new Size(width, height), pages[0]);
        }

        // 16-bit gray and 48-bit RGB pages come to AfterScan reduced to 24-bit bitmaps (GetBmpHandle for
        // native, createDIBSection for memory transfer). The first page is 15 pixels wide at 100 dpi, so
        // the rows of the 16/48-bit data and of the 24-bit result are all padded.
        [Theory]
        [InlineData(ScanTransfer.Native, ScanPixelType.Gray, 16)]
        [InlineData(ScanTransfer.Memory, ScanPixelType.Gray, 16)]
        [InlineData(ScanTransfer.Native, ScanPixelType.RGB, 48)]
        [InlineData(ScanTransfer.Memory, ScanPixelType.RGB, 48)]
        public void ExecuteReducesDeepPagesTo24Bit(ScanTransfer transfer, ScanPixelType pixelType, int bitDepth)
        {
            Suppressed(transfer);
            Page("1.ppm", 15, 20, 255, 0, 0);
            // At 100 dpi the output sizes equal the files' pixel sizes.
            scan.XResolution = scan.YResolution = 100;
            scan.PixelType = pixelType;
            scan.BitDepth = bitDepth;
            var depths = new List<int>();
            var pages = new List<string>();
            // BeforeScan still reports the requested depth; only the delivered bitmap is reduced.
            scan.BeforeScan += (s, e) => depths.Add(e.BitDepth);
            // At 15 pixels a 24-bit row is 45 bytes and pads to 48; the bottom-right pixel is read
            // as well as the first, so a row read with the wrong length would show there.
            scan.AfterScan += (s, e) => pages.Add(e.Image.PixelFormat + " " + e.Image.Size + " " +
                e.Image.GetPixel(0, 0).ToArgb().ToString("x") + " " + e.Image.GetPixel(e.Image.Width - 1, e.Image.Height - 1).ToArgb().ToString("x"));

            Assert.True(scan.Execute(), scan.ErrorStatus.ToString());

            Assert.Equal(new[] { bitDepth, bitDepth, bitDepth }, depths);
            // The gray values are 0x4c=76, 0x96=150 and 0x1d=29, the same as in the 8-bit gray
            // test; both corners of each page carry the page's one color.
            string[] colors = pixelType == ScanPixelType.Gray ? new[] { "ff4c4c4c", "ff969696", "ff1d1d1d" } : new[] { "ffff0000", "ff00ff00", "ff0000ff" };
            Assert.Equal(new[]
            {
                "Format24bppRgb {Width=15, Height=20} " + colors[0] + " " + colors[0],
                "Format24bppRgb {Width=40, Height=10} " + colors[1] + " " + colors[1],
                "Format24bppRgb {Width=10, Height=30} " + colors[2] + " " + colors[2],
            }, pages);
        }

        [Fact]
        public void DuplexDeliversFrontAndBackPairs()
        {
            Suppressed(ScanTransfer.Native);
            // Both sides are fed, so AfterScan also counts backs.
            scan.Mode = ScanMode.ADFBothSide;
            int pages = 0;
            scan.AfterScan += (s, e) => pages++;

            Assert.True(scan.Execute(), scan.ErrorStatus.ToString());

            // Three sheets' fronts, and a blank back after the odd last one.
            Assert.Equal(4, pages);
        }

        [Fact]
        public void TheScanAreaKeepsItsEdgesAcrossAScan()
        {
            Suppressed(ScanTransfer.Native);
            // These fractions are exact in binary, so the exact equality below is not thrown off
            // by rounding of the floats themselves.
            scan.Rect = new RectangleF(0.125f, 0.0625f, 0.125f, 0.0625f);

            Assert.True(scan.Execute(), scan.ErrorStatus.ToString());

            Assert.Equal(new RectangleF(0.125f, 0.0625f, 0.125f, 0.0625f), scan.Rect);
        }

        [Fact]
        public void BeforeScanThatCancelsStopsTheScan()
        {
            Suppressed(ScanTransfer.Native);
            int after = 0;
            scan.BeforeScan += (s, e) => e.Cancel = true;
            scan.AfterScan += (s, e) => after++;

            Assert.False(scan.Execute());

            Assert.Equal(Error.User, scan.ErrorStatus);
            Assert.Equal(0, after);
        }

        // A cancel on the first page resets the pending pages, so the source can be disabled, closed and scan again.
        [Theory]
        [InlineData(ScanTransfer.Native)]
        [InlineData(ScanTransfer.File)]
        [InlineData(ScanTransfer.Memory)]
        public void AScanAfterACancelledFirstPageGetsEveryPage(ScanTransfer transfer)
        {
            Suppressed(transfer);
            bool cancel = true;
            int after = 0;
            // The handler reads cancel each time it runs, so flipping the variable changes it for
            // the second Execute without swapping handlers.
            scan.BeforeScan += (s, e) => e.Cancel = cancel;
            scan.AfterScan += (s, e) => after++;
            Assert.False(scan.Execute());

            cancel = false;
            Assert.True(scan.Execute(), scan.ErrorStatus.ToString());

            // The cancelled run delivered nothing, so all three counts come from the second run.
            Assert.Equal(3, after);
        }

        [Fact]
        public void ExecuteWithAMissingSourceReportsItsError()
        {
            Suppressed(ScanTransfer.Native);
            scan.DataSourceName = "No Such Scanner";

            Assert.False(scan.Execute());

            Assert.Equal(Error.NotFoundScannerDriver, scan.ErrorStatus);
        }
    }
}
