using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using Gartavan.ImageKit;
using Xunit;

public class ExifTests
{
    // One IFD entry: tag, TIFF type (2 ASCII, 3 SHORT, 4 LONG, 5 RATIONAL, 7 UNDEFINED), count, value bytes.
    private class E { public ushort Tag, Type; public uint Count; public byte[] V; }

    private static E Ascii(ushort tag, string s) { byte[] v = Encoding.ASCII.GetBytes(s + "\0"); return new E { Tag = tag, Type = 2, Count = (uint)v.Length, V = v }; }
    /// <summary>
    /// The 4-byte value field is written whole: the SHORT sits little-endian in its first two bytes
    /// and the rest is zero.
    /// </summary>
    private static E Short(ushort tag, ushort s) { return new E { Tag = tag, Type = 3, Count = 1, V = BitConverter.GetBytes((uint)s) }; }
    private static E Long(ushort tag, uint l) { return new E { Tag = tag, Type = 4, Count = 1, V = BitConverter.GetBytes(l) }; }
    private static E Undef(ushort tag, byte[] v) { return new E { Tag = tag, Type = 7, Count = (uint)v.Length, V = v }; }
    private static E Rational(ushort tag, params uint[] nd)
    {
        // Count is the number of numerator/denominator pairs. Each RATIONAL takes 8 bytes, so its
        // value always goes out of line.
        return new E { Tag = tag, Type = 5, Count = (uint)nd.Length / 2, V = nd.SelectMany(BitConverter.GetBytes).ToArray() };
    }

    /// <summary>
    /// Layout is a 2-byte entry count, 12 bytes per entry, a 4-byte next-IFD offset, then the
    /// out-of-line values padded to even length. For ifd1 that is 6 + 12 * 3 = 42.
    /// </summary>
    private static int Size(E[] ifd) { return 6 + 12 * ifd.Length + ifd.Where(e => e.V.Length > 4).Sum(e => (e.V.Length + 1) & ~1); }

    private static void Write(BinaryWriter w, E[] ifd, uint next)
    {
        // Out-of-line values follow the next-IFD offset. The stream starts at the TIFF header, so
        // stream positions are TIFF offsets.
        uint data = (uint)w.BaseStream.Position + 6 + 12 * (uint)ifd.Length;
        List<byte[]> extra = new List<byte[]>();
        w.Write((ushort)ifd.Length);
        foreach (E e in ifd)
        {
            w.Write(e.Tag); w.Write(e.Type); w.Write(e.Count);
            // Advance by the padded length written below, so the offsets agree with Size.
            if (e.V.Length > 4) { w.Write(data); data += (uint)((e.V.Length + 1) & ~1); extra.Add(e.V); }
            else w.Write(e.V.Concat(new byte[4]).Take(4).ToArray());
        }
        w.Write(next);
        foreach (byte[] v in extra) { w.Write(v); if (v.Length % 2 == 1) w.Write((byte)0); }
    }

    // A JPEG with an APP1 EXIF block: IFD0, Exif IFD, GPS IFD and IFD1 with a JPEG thumbnail.
    private static byte[] JpegWithExif()
    {
        byte[] thumb = Jpeg(new Bitmap(8, 6));
        // The UserComment value is an 8-byte character-code field followed by the text.
        E[] exif = { Rational(0x829A, 1, 250), Ascii(0x9003, "2024:01:02 03:04:05"), Undef(0x9286, Encoding.ASCII.GetBytes("ASCII\0\0\0hello")) };
        E[] gps = { Ascii(0x0001, "N"), Rational(0x0002, 35, 1, 40, 1, 3000, 100) };
        E[] ifd1 = { Short(0x0103, 6), Long(0x0201, 0), Long(0x0202, (uint)thumb.Length) };
        E[] ifd0 = { Ascii(0x010F, "Gartavan test"), Short(0x0112, 6), Rational(0x011A, 300, 1), Long(0x8769, 0), Long(0x8825, 0) };
        // Layout order is the 8-byte header, IFD0, Exif IFD, GPS IFD, IFD1, then the thumbnail,
        // and it must match the Write calls below. Pointer entries are inline LONGs, so patching
        // them leaves every size unchanged.
        uint oExif = 8 + (uint)Size(ifd0), oGps = oExif + (uint)Size(exif), o1 = oGps + (uint)Size(gps), oThumb = o1 + (uint)Size(ifd1);
        ifd0[3].V = BitConverter.GetBytes(oExif); ifd0[4].V = BitConverter.GetBytes(oGps); ifd1[1].V = BitConverter.GetBytes(oThumb);

        MemoryStream tiff = new MemoryStream();
        BinaryWriter w = new BinaryWriter(tiff);
        // "II" declares little-endian, which is how BinaryWriter writes. IFD0 starts right after
        // the 8-byte header.
        w.Write(Encoding.ASCII.GetBytes("II*\0")); w.Write(8u);
        // IFD0 links to IFD1 as its next IFD. The Exif and GPS IFDs are reached only through their
        // pointer tags.
        Write(w, ifd0, o1); Write(w, exif, 0); Write(w, gps, 0); Write(w, ifd1, 0); w.Write(thumb);

        byte[] main = Jpeg(IkFileTests.Picture(Color.Red));
        byte[] app1 = Encoding.ASCII.GetBytes("Exif\0\0").Concat(tiff.ToArray()).ToArray();
        // The segment length counts its own two bytes but not the marker, and it must stay below
        // 65536.
        int len = app1.Length + 2;
        // The main JPEG's SOI is dropped because the one written here already precedes APP1.
        return new byte[] { 0xFF, 0xD8, 0xFF, 0xE1, (byte)(len >> 8), (byte)len }.Concat(app1).Concat(main.Skip(2)).ToArray();
    }

    private static byte[] Jpeg(Image img) { MemoryStream ms = new MemoryStream(); img.Save(ms, ImageFormat.Jpeg); return ms.ToArray(); }

    [Fact]
    public void TagsOfAJpegAreReadAndAutoRotateTurnsThePicture()
    {
        IkFile f = new IkFile { RawData = JpegWithExif(), ExifAutoRotate = true };
        Image img = f.LoadImageFromRawData();

        Assert.Equal(new Size(12, 16), img.Size);   // orientation 6: turned 90 degrees
        IkExif x = f.Exif;
        Assert.Equal("Gartavan test", x.MainMake);
        Assert.Equal(6, x.MainOrientation);
        Assert.Equal(300, x.MainXResolution0);
        Assert.Equal(1, x.MainXResolution1);
        Assert.Equal(250, x.ExposureTime1);
        Assert.Equal("2024:01:02 03:04:05", x.DateTimeOriginal);
        Assert.Equal("ASCII", x.UserCommentID);
        Assert.Equal("hello", x.UserComment);
        Assert.Equal("N", x.Latitude);
        Assert.Equal(40, x.LatitudeM0);
        Assert.Equal(3000, x.LatitudeS0);
        Assert.Equal(100, x.LatitudeS1);
        Assert.Equal(6, x.ThumbnailCompression);
        Assert.Equal(8, x.ThumbnailImage.Width);
        Assert.Equal("", x.MainModel);   // absent tag

        f.RawData = Jpeg(new Bitmap(4, 4));   // the next load without EXIF clears the tags
        f.LoadImageFromRawData();
        Assert.Equal("", f.Exif.MainMake);
        Assert.Null(f.Exif.ThumbnailImage);
    }
}
