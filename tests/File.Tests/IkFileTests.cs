using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Gartavan.ImageKit;
using Xunit;

public class IkFileTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance per test, so each test gets its own folder, and Dispose removes
    /// it with its contents.
    /// </summary>
    private readonly string dir = Path.Combine(Path.GetTempPath(), "ikfile-" + Guid.NewGuid().ToString("N"));

    public IkFileTests() { Directory.CreateDirectory(dir); }
    public void Dispose() { Directory.Delete(dir, true); }

    /// <summary>
    /// Top-left quarter blue, bottom-right white, the rest c, so a flip or rotation changes pixels.
    /// </summary>
    internal static Bitmap Picture(Color c, int w = 16, int h = 12)
    {
        Bitmap b = new Bitmap(w, h, PixelFormat.Format24bppRgb);
        using (Graphics g = Graphics.FromImage(b))
        {
            g.Clear(c);
            g.FillRectangle(Brushes.Blue, 0, 0, w / 2, h / 2);
            g.FillRectangle(Brushes.White, w / 2, h / 2, w / 2, h / 2);
        }
        return b;
    }

    private static void SamePixels(Bitmap a, Image loaded, int tolerance)
    {
        // Copying gives a bitmap GetPixel can read whatever format was loaded. Sizes are compared
        // first so the loops stay inside both.
        Bitmap b = new Bitmap(loaded);
        Assert.Equal(a.Size, b.Size);
        for (int y = 0; y < a.Height; y++)
            for (int x = 0; x < a.Width; x++)
            {
                Color p = a.GetPixel(x, y), q = b.GetPixel(x, y);
                // Each channel may differ by tolerance. Alpha is not compared.
                Assert.True(Math.Abs(p.R - q.R) <= tolerance && Math.Abs(p.G - q.G) <= tolerance && Math.Abs(p.B - q.B) <= tolerance,
                    $"pixel {x},{y}: {p} vs {q}");
            }
    }

    private string PathOf(string name) { return Path.Combine(dir, name); }

    [Theory]
    [InlineData("a.bmp", 0)]
    [InlineData("a.png", 0)]
    [InlineData("a.gif", 8)]     // GDI+ maps true colour to its halftone palette
    [InlineData("a.tif", 0)]
    [InlineData("a.jpg", 40)]
    [InlineData("a.jp2", 0)]
    public void RoundTripThroughAFileKeepsThePixels(string name, int tolerance)
    {
        Bitmap src = Picture(Color.Red);
        // Quality and reversibility only affect jpg and jp2. Reversible JPEG 2000 is lossless,
        // hence tolerance 0.
        IkFile f = new IkFile { FileName = PathOf(name), JpegQuality = 95, JPEG2000Reversible = true };
        // ErrorStatus is the failure message so a failed save shows its reason.
        Assert.True(f.SaveImageToFile(SaveFileType.NOT_DIALOG, src), f.ErrorStatus.ToString());

        IkFile g = new IkFile { FileName = PathOf(name) };
        Image img = g.LoadImageFromFile();
        Assert.Equal(Error.ERROR_NONE, g.ErrorStatus);
        SamePixels(src, img, tolerance);
        Assert.Equal(16, g.FileWidth);
        Assert.Equal(1, g.FileMaxPage);
        Assert.Equal(96, g.FileXdpi);   // the file's resolution, or 96 where it holds none; the effects copy it
    }

    [Fact]
    public void TiffAlphaAndCmykAndAPaletteGifKeepTheirColours()
    {
        Bitmap alpha = new Bitmap(4, 4, PixelFormat.Format32bppArgb);
        alpha.SetPixel(1, 1, Color.FromArgb(75, 200, 60, 10));
        IkFile f = new IkFile { FileName = PathOf("a.tif") };
        Assert.True(f.SaveImageToFile(SaveFileType.NOT_DIALOG, alpha));
        // The whole colour including alpha must match exactly.
        Assert.Equal(alpha.GetPixel(1, 1), ((Bitmap)f.LoadImageFromFile()).GetPixel(1, 1));

        Bitmap src = Picture(Color.FromArgb(60, 195, 77));
        f = new IkFile { FileName = PathOf("c.tif"), TiffColorSpace = TiffColorSpaceKind.CMYK };
        Assert.True(f.SaveImageToFile(SaveFileType.NOT_DIALOG, src));
        // Tolerance 1 allows rounding in the RGB-CMYK conversion.
        SamePixels(src, f.LoadImageFromFile(), 1);

        Bitmap indexed = new Bitmap(4, 4, PixelFormat.Format8bppIndexed);   // every pixel index 0
        ColorPalette pal = indexed.Palette;
        pal.Entries[0] = Color.FromArgb(0, 255, 0);
        indexed.Palette = pal;
        f = new IkFile { FileName = PathOf("p.gif") };
        Assert.True(f.SaveImageToFile(SaveFileType.NOT_DIALOG, indexed));
        Assert.Equal(Color.FromArgb(0, 255, 0), ((Bitmap)f.LoadImageFromFile()).GetPixel(1, 1));
    }

    [Fact]
    public void RawDataRoundTripAndOneBitTiffKeepsItsFormat()
    {
        Bitmap mono = new Bitmap(16, 12, PixelFormat.Format1bppIndexed);
        BitmapData bd = mono.LockBits(new Rectangle(0, 0, 16, 12), ImageLockMode.WriteOnly, mono.PixelFormat);
        // Only each row's first byte is set, 0x0F, 0x1E, 0x3C, 0x78 repeating, so swapped or
        // shifted rows show.
        for (int y = 0; y < 12; y++) System.Runtime.InteropServices.Marshal.WriteByte(bd.Scan0 + y * bd.Stride, (byte)(0x0F << (y % 4)));
        mono.UnlockBits(bd);
        IkFile f = new IkFile();
        Assert.True(f.SaveImageToRawData(SaveFileType.TIFF, mono));
        MemoryStream ms = f.SaveRawDataToStream();

        IkFile g = new IkFile();
        g.LoadRawDataFromStream(ms);
        Image img = g.LoadImageFromRawData();
        Assert.Equal(PixelFormat.Format1bppIndexed, img.PixelFormat);
        Assert.Equal((int)TypeOfFile.TIFF, g.FileType);
        Assert.Equal(1, g.FileBitCount);
        Assert.Equal(4, g.FileWidthByte);   // 16 pixels of 1 bit, rows padded to 4 bytes
        // 4 bytes per row times 12 rows.
        Assert.Equal(48, g.FileImageSize);
        SamePixels(mono, img, 0);
    }

    [Fact]
    public void SvgIsDrawnAtTheVectorSizeOnTheBackground()
    {
        IkFile f = new IkFile { VectorWidth = 40, VectorHeight = 20, BackgroundPaint = true, BackgroundGreen = 255 };
        f.RawData = System.Text.Encoding.ASCII.GetBytes(
            "<svg xmlns='http://www.w3.org/2000/svg' width='20' height='10'><rect width='10' height='10' fill='red'/></svg>");
        Bitmap img = (Bitmap)f.LoadImageFromRawData(LoadFileType.RawData);
        Assert.Equal(new Size(40, 20), img.Size);
        Assert.Equal(Color.Red.ToArgb(), img.GetPixel(19, 5).ToArgb());   // the 10-wide rect drawn twice as wide
        // Column 21 lies past the scaled rect, so it shows the background.
        Assert.Equal(Color.Lime.ToArgb(), img.GetPixel(21, 5).ToArgb());
        Assert.Equal((int)TypeOfFile.SVG, f.FileType);
    }

    [Fact]
    public void GifAnimationWritesEveryFrameAndInterlaceMakesAdam7Png()
    {
        SixLabors.ImageSharp.Image<SixLabors.ImageSharp.PixelFormats.Rgba32> two =
            new SixLabors.ImageSharp.Image<SixLabors.ImageSharp.PixelFormats.Rgba32>(8, 6, new SixLabors.ImageSharp.PixelFormats.Rgba32(255, 0, 0));
        two.Frames.AddFrame(new SixLabors.ImageSharp.Image<SixLabors.ImageSharp.PixelFormats.Rgba32>(8, 6, new SixLabors.ImageSharp.PixelFormats.Rgba32(0, 0, 255)).Frames.RootFrame);
        MemoryStream src = new MemoryStream();
        two.Save(src, new SixLabors.ImageSharp.Formats.Gif.GifEncoder());

        IkFile f = new IkFile { RawData = src.ToArray() };
        Image anim = f.LoadImageFromRawData();
        Assert.Equal((int)TypeOfFile.chiGIF, f.FileType);
        f.GifAnimation = true;
        f.GifAnimationDelay = 30;
        f.FileName = PathOf("anim.gif");
        Assert.True(f.SaveImageToFile(SaveFileType.NOT_DIALOG, anim));
        Image back = Image.FromFile(PathOf("anim.gif"));
        Assert.Equal(2, back.GetFrameCount(FrameDimension.Time));
        // Frame delay property, in hundredths of a second, 4 bytes per frame. Byte 0 is the low
        // byte of the first frame's delay.
        Assert.Equal(30, back.GetPropertyItem(0x5100).Value[0]);
        back.SelectActiveFrame(FrameDimension.Time, 1);
        Assert.Equal(Color.Blue.ToArgb(), ((Bitmap)back).GetPixel(2, 2).ToArgb());
        f.GifAnimation = false;
        f.SaveImageToRawData(SaveFileType.GIF, anim);
        Image still = Image.FromStream(new MemoryStream(f.RawData));
        // The first listed dimension is used, since a single-frame GIF need not list Time.
        Assert.Equal(1, still.GetFrameCount(new FrameDimension(still.FrameDimensionsList[0])));

        f.Interlace = true;
        Assert.True(f.SaveImageToRawData(SaveFileType.PNG, Picture(Color.Red)));
        // 8-byte signature, IHDR length and type (8), width and height (8), then bit depth, colour
        // type, compression, filter, interlace: 8 + 8 + 12 = 28.
        Assert.Equal(1, f.RawData[28]);   // IHDR interlace method
        SamePixels(Picture(Color.Red), f.LoadImageFromRawData(), 0);
    }

    [Fact]
    public void PdfPageIsDrawnOnTheBackground()
    {
        // Minimal PDF without an xref table. Length 25 is the byte count of "1 0 0 rg 0 0 100 100
        // re f". The 200 by 100 MediaBox is half covered by the red square.
        string pdf = "%PDF-1.4\n1 0 obj<</Type/Catalog/Pages 2 0 R>>endobj\n2 0 obj<</Type/Pages/Kids[3 0 R]/Count 1>>endobj\n"
            + "3 0 obj<</Type/Page/Parent 2 0 R/MediaBox[0 0 200 100]/Contents 4 0 R>>endobj\n"
            + "4 0 obj<</Length 25>>stream\n1 0 0 rg 0 0 100 100 re f\nendstream endobj\ntrailer<</Root 1 0 R>>\n%%EOF";
        IkFile f = new IkFile { RawData = System.Text.Encoding.ASCII.GetBytes(pdf), BackgroundPaint = true, BackgroundGreen = 255 };
        Bitmap img = (Bitmap)f.LoadImageFromRawData();
        Assert.Equal((int)TypeOfFile.PDF, f.FileType);
        Assert.Equal(1, f.FileMaxPage);
        // Only the aspect ratio is checked, to one decimal, because the pixel size depends on the
        // rendering resolution.
        Assert.Equal(2.0, img.Width / (double)img.Height, 1);
        // The square spans the full page height, so the pixel row does not matter.
        Assert.Equal(Color.Red.ToArgb(), img.GetPixel(img.Width / 4, img.Height / 2).ToArgb());
        Assert.Equal(Color.Lime.ToArgb(), img.GetPixel(img.Width * 3 / 4, img.Height / 2).ToArgb());
        // Pages are zero-based, so page 1 is past the end of a one-page document.
        f.LoadPage = 1;
        Assert.Null(f.LoadImageFromRawData());
        Assert.Equal(Error.InvalidValue, f.ErrorStatus);
    }

    [Fact]
    public void Jpeg2000WriterTakesRateAndTileSize()
    {
        Bitmap src = Picture(Color.Green, 64, 64);
        IkFile f = new IkFile { JPEG2000Reversible = true };
        Assert.True(f.SaveImageToRawData(SaveFileType.JPEG2000, src));
        byte[] lossless = f.RawData;
        f.JPEG2000Reversible = false;
        f.JPEG2000Size = 50;
        f.JPEG2000TileWidth = f.JPEG2000TileHeight = 32;
        Assert.True(f.SaveImageToRawData(SaveFileType.JPEG2000, src));

        Assert.True(f.RawData.Length < lossless.Length);
        // SIZ follows SOC directly in the main header, so the first FF 51 is the SIZ marker.
        int siz = IndexOfMarker(f.RawData, 0x51);
        // After the marker come Lsiz, Rsiz (2 each) and four 4-byte fields, so XTsiz spans +22 to
        // +25, big-endian.
        Assert.Equal(32, f.RawData[siz + 25]);   // XTsiz, low byte
        Assert.Equal((int)TypeOfFile.JPEG2000, IkFileProbe(f.RawData));
    }

    private static int IkFileProbe(byte[] data)
    {
        IkFile g = new IkFile();
        Assert.True(g.GetImageFileTypeFromRawData(data, 0));
        return g.FileType;
    }

    private static int IndexOfMarker(byte[] d, byte marker)
    {
        // The bound keeps i + 1 inside the array. -1 means the marker is absent.
        for (int i = 0; i < d.Length - 1; i++)
            if (d[i] == 0xFF && d[i + 1] == marker) return i;
        return -1;
    }

    [Fact]
    public void JpegWriterTakesSubsamplingQualityAndComment()
    {
        Bitmap src = Picture(Color.Green, 64, 64);
        IkFile f = new IkFile { JpegSubsamp = JpegSubsamplingKind.YCbCr444, JpegQuality = 90, Comment = "ikfile note" };
        Assert.True(f.SaveImageToRawData(SaveFileType.JPEG, src));
        byte[] fine = f.RawData;
        f.JpegSubsamp = JpegSubsamplingKind.YCbCr411;
        f.JpegQuality = 10;
        f.SaveImageToRawData(SaveFileType.JPEG, src);

        // High nibble is the horizontal factor, low nibble the vertical.
        Assert.Equal(0x11, LumaSampling(fine));
        Assert.Equal(0x22, LumaSampling(f.RawData));
        Assert.True(f.RawData.Length < fine.Length);
        // The comment is stored as plain ASCII in the JPEG.
        Assert.Contains("ikfile note", System.Text.Encoding.ASCII.GetString(fine));
    }

    // The sampling byte of the first component in the SOF0 segment.
    private static int LumaSampling(byte[] jpeg)
    {
        for (int i = 2; i < jpeg.Length - 1; i++)
            if (jpeg[i] == 0xFF && jpeg[i + 1] == 0xC0) return jpeg[i + 11];
        return -1;
    }

    [Fact]
    public void MultiPageTiffAppendInsertDeleteAndPageCount()
    {
        string name = PathOf("pages.tif");
        IkFile f = new IkFile { FileName = name };
        Assert.True(f.AppendTiffImage(SaveFileType.NOT_DIALOG, Picture(Color.Red)));
        Assert.True(f.AppendTiffImage(SaveFileType.NOT_DIALOG, Picture(Color.Green)));
        // Pages go red, green, then red, yellow, green. After the delete they are yellow, green,
        // and after the modify yellow, cyan.
        Assert.True(f.InsertPageIntoMultipageTiff(SaveFileType.NOT_DIALOG, Picture(Color.Yellow), 1));
        Assert.True(f.DeletePageFromMultipageTiff(0));
        Assert.True(f.ModifyPageInMultipageTiff(SaveFileType.NOT_DIALOG, Picture(Color.Cyan), 1));
        // Page 5 is out of range, so the call fails and reports InvalidValue.
        Assert.False(f.DeletePageFromMultipageTiff(5));
        Assert.Equal(Error.InvalidValue, f.ErrorStatus);

        IkFile g = new IkFile { FileName = name };
        Assert.True(g.GetImageFileType(name, 0));
        Assert.Equal(2, g.FileMaxPage);
        SamePixels(Picture(Color.Yellow), g.LoadImageFromFile(), 0);
        g.LoadPage = 1;
        SamePixels(Picture(Color.Cyan), g.LoadImageFromFile(), 0);
        g.LoadPage = 2;
        Assert.Null(g.LoadImageFromFile());

        // the web control's way: SaveImageToFile with TiffAppend adds a page, CloseMultiTiff ends
        IkFile web = new IkFile { FileName = name, TiffAppend = true };
        Assert.True(web.SaveImageToFile(SaveFileType.NOT_DIALOG, Picture(Color.Red)));
        Assert.True(web.CloseMultiTiff());
        Assert.True(g.GetImageFileType(name, 2));
        Assert.Equal(3, g.FileMaxPage);
    }

    [Fact]
    public void MergeJoinsTheTiffsOfAFolderAfterTheTargetsPages()
    {
        string parts = PathOf("parts");
        Directory.CreateDirectory(parts);
        new IkFile { FileName = Path.Combine(parts, "1.tif") }.SaveImageToFile(SaveFileType.NOT_DIALOG, Picture(Color.Red));
        new IkFile { FileName = Path.Combine(parts, "2.tif") }.SaveImageToFile(SaveFileType.NOT_DIALOG, Picture(Color.Green));
        IkFile f = new IkFile { FileName = PathOf("all.tif") };
        f.SaveImageToFile(SaveFileType.NOT_DIALOG, Picture(Color.Yellow));

        // Target yellow first, then the folder's TIFFs; page 2 being green means 1.tif comes
        // before 2.tif.
        Assert.True(f.MergeTiffImages(parts, true));
        f.LoadPage = 2;
        SamePixels(Picture(Color.Green), f.LoadImageFromFile(), 0);
        Assert.Equal(3, f.FileMaxPage);
        Assert.False(f.MergeTiffImages(dir, false));   // no TIFF besides the target itself
        Assert.Equal(Error.FileNotFound, f.ErrorStatus);
    }

    [Fact]
    public void ProgressHandlerCancelsAMultiPageWrite()
    {
        IkFile f = new IkFile { FileName = PathOf("c.tif") };
        // The first append happens before the handler is attached, so only the second is
        // cancelled.
        f.AppendTiffImage(SaveFileType.NOT_DIALOG, Picture(Color.Red));
        f.Progress += (s, e) => e.Cancel = true;
        Assert.False(f.AppendTiffImage(SaveFileType.NOT_DIALOG, Picture(Color.Red)));
        Assert.Equal(Error.Cancelled, f.ErrorStatus);
    }

    [Fact]
    public void ErrorPathsMissingFileUnknownTypeAndFormatsWithoutCodec()
    {
        IkFile f = new IkFile { FileName = PathOf("none.png") };
        Assert.Null(f.LoadImageFromFile());
        Assert.Equal(Error.FileNotFound, f.ErrorStatus);
        Assert.False(f.LoadRawDataFromFile());

        // An existing file that is not an image gives InvalidImageFile, not FileNotFound.
        File.WriteAllBytes(PathOf("junk.bmp"), new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9 });
        f.FileName = PathOf("junk.bmp");
        Assert.Null(f.LoadImageFromFile());
        Assert.Equal(Error.InvalidImageFile, f.ErrorStatus);

        f.RawData = new byte[] { 0x0A, 5, 1, 8, 0, 0, 0, 0, 15, 0, 15, 0 };   // a PCX header
        // The type is recognised but has no decoder, so the error is NotSupported rather than
        // InvalidImageFile.
        Assert.Null(f.LoadImageFromRawData());
        Assert.Equal(Error.NotSupported, f.ErrorStatus);

        f.FileName = PathOf("out.xyz");
        Assert.False(f.SaveImageToFile(SaveFileType.NOT_DIALOG, Picture(Color.Red)));
        Assert.Equal(Error.NotSupported, f.ErrorStatus);
        // A refused save must leave no file behind.
        Assert.False(File.Exists(PathOf("out.xyz")));
    }
}
