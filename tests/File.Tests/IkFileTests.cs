using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Gartavan.ImageKit;
using Xunit;

public class IkFileTests : IDisposable
{
    private readonly string dir = Path.Combine(Path.GetTempPath(), "ikfile-" + Guid.NewGuid().ToString("N"));

    public IkFileTests() { Directory.CreateDirectory(dir); }
    public void Dispose() { Directory.Delete(dir, true); }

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
        Bitmap b = new Bitmap(loaded);
        Assert.Equal(a.Size, b.Size);
        for (int y = 0; y < a.Height; y++)
            for (int x = 0; x < a.Width; x++)
            {
                Color p = a.GetPixel(x, y), q = b.GetPixel(x, y);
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
    public void RoundTripThroughAFileKeepsThePixels(string name, int tolerance)
    {
        Bitmap src = Picture(Color.Red);
        IkFile f = new IkFile { FileName = PathOf(name), JpegQuality = 95 };
        Assert.True(f.SaveImageToFile(SaveFileType.NOT_DIALOG, src), f.ErrorStatus.ToString());

        IkFile g = new IkFile { FileName = PathOf(name) };
        Image img = g.LoadImageFromFile();
        Assert.Equal(Error.ERROR_NONE, g.ErrorStatus);
        SamePixels(src, img, tolerance);
        Assert.Equal(16, g.FileWidth);
        Assert.Equal(1, g.FileMaxPage);
    }

    [Fact]
    public void RawDataRoundTripAndOneBitTiffKeepsItsFormat()
    {
        Bitmap mono = new Bitmap(16, 12, PixelFormat.Format1bppIndexed);
        BitmapData bd = mono.LockBits(new Rectangle(0, 0, 16, 12), ImageLockMode.WriteOnly, mono.PixelFormat);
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
        SamePixels(mono, img, 0);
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

        Assert.Equal(0x11, LumaSampling(fine));
        Assert.Equal(0x22, LumaSampling(f.RawData));
        Assert.True(f.RawData.Length < fine.Length);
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
        Assert.True(f.InsertPageIntoMultipageTiff(SaveFileType.NOT_DIALOG, Picture(Color.Yellow), 1));
        Assert.True(f.DeletePageFromMultipageTiff(0));
        Assert.True(f.ModifyPageInMultipageTiff(SaveFileType.NOT_DIALOG, Picture(Color.Cyan), 1));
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

        File.WriteAllBytes(PathOf("junk.bmp"), new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9 });
        f.FileName = PathOf("junk.bmp");
        Assert.Null(f.LoadImageFromFile());
        Assert.Equal(Error.InvalidImageFile, f.ErrorStatus);

        f.RawData = System.Text.Encoding.ASCII.GetBytes("%PDF-1.4 no renderer here");
        Assert.Null(f.LoadImageFromRawData());
        Assert.Equal(Error.NotSupported, f.ErrorStatus);
        Assert.Equal((int)TypeOfFile.PDF, f.FileType);

        f.FileName = PathOf("out.xyz");
        Assert.False(f.SaveImageToFile(SaveFileType.NOT_DIALOG, Picture(Color.Red)));
        Assert.Equal(Error.NotSupported, f.ErrorStatus);
        Assert.False(File.Exists(PathOf("out.xyz")));
    }
}
