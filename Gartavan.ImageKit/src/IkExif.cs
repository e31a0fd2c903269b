using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using MetadataExtractor;
using MetadataExtractor.Formats.Exif;
using Directory = MetadataExtractor.Directory;

namespace Gartavan.ImageKit
{
    /// <summary>
    /// EXIF tags of the image IkFile loaded last (IkFile.Exif), read with MetadataExtractor. Absent
    /// tags read as 0 or "". Members ending in 0 and 1 are the numerator and denominator of a
    /// rational; Main* come from IFD0, Thumbnail* from IFD1, the GPS members from the GPS IFD.
    /// </summary>
    public class IkExif
    {
        private ExifIfd0Directory m_Main;
        private ExifThumbnailDirectory m_Thumb;
        private ExifSubIfdDirectory m_Sub;
        private GpsDirectory m_Gps;
        private byte[] m_Data;
        private int m_TiffStart;

        /// <summary>Takes the tags of data (no tags when it has none or is no image).</summary>
        internal void Read(byte[] data)
        {
            m_Main = null; m_Thumb = null; m_Sub = null; m_Gps = null;
            m_Data = data;
            try
            {
                var dirs = ImageMetadataReader.ReadMetadata(new MemoryStream(data));
                m_Main = dirs.OfType<ExifIfd0Directory>().FirstOrDefault();
                m_Thumb = dirs.OfType<ExifThumbnailDirectory>().FirstOrDefault();
                m_Sub = dirs.OfType<ExifSubIfdDirectory>().FirstOrDefault();
                m_Gps = dirs.OfType<GpsDirectory>().FirstOrDefault();
            }
            catch (Exception)
            {
                return;
            }
            int app1 = IndexOf(data, "Exif\0\0");
            m_TiffStart = data.Length > 1 && data[0] == 0xFF && data[1] == 0xD8 && app1 >= 0 ? app1 + 6 : 0;
        }

        private static int IndexOf(byte[] d, string s)
        {
            for (int i = 0; i + s.Length <= d.Length && i < 65536; i++)
            {
                int k = 0;
                while (k < s.Length && d[i + k] == s[k]) k++;
                if (k == s.Length) return i;
            }
            return -1;
        }

        private static int I(Directory d, int tag)
        {
            object o = d?.GetObject(tag);
            if (o is Rational r) return (int)r.ToDouble();
            if (o is Array a) return a.Length == 0 ? 0 : Convert.ToInt32(a.GetValue(0));
            return o is IConvertible ? Convert.ToInt32(o) : 0;
        }

        /// <summary>Part 0 (numerator) or 1 (denominator) of rational number index of tag.</summary>
        private static int R(Directory d, int tag, int part, int index = 0)
        {
            object o = d?.GetObject(tag);
            Rational[] all = o as Rational[];
            if (o is Rational one) all = new[] { one };
            if (all == null || index >= all.Length) return 0;
            return (int)(part == 0 ? all[index].Numerator : all[index].Denominator);
        }

        private static string S(Directory d, int tag)
        {
            object o = d?.GetObject(tag);
            if (o == null) return "";
            if (o is byte[] b) return Encoding.ASCII.GetString(b).TrimEnd('\0', ' ');
            return (d.GetString(tag) ?? "").TrimEnd('\0', ' ');
        }

        /// <summary>Bytes of an UNDEFINED tag as their decimal values joined by sep.</summary>
        private static string Join(Directory d, int tag, string sep)
        {
            byte[] b = d?.GetObject(tag) as byte[];
            return b == null ? "" : string.Join(sep, b.Select(x => x.ToString()));
        }

        private byte[] UserCommentBytes
        {
            get { return m_Sub?.GetObject(0x9286) as byte[] ?? new byte[0]; }
        }

        #region IFD0
        public int MainOrientation => I(m_Main, 0x0112);
        public int MainYCbCrPositioning => I(m_Main, 0x0213);
        public int MainXResolution0 => R(m_Main, 0x011A, 0);
        public int MainXResolution1 => R(m_Main, 0x011A, 1);
        public int MainYResolution0 => R(m_Main, 0x011B, 0);
        public int MainYResolution1 => R(m_Main, 0x011B, 1);
        public int MainResolutionUnit => I(m_Main, 0x0128);
        public string MainDateTime => S(m_Main, 0x0132);
        public string MainImageDescription => S(m_Main, 0x010E);
        public string MainMake => S(m_Main, 0x010F);
        public string MainModel => S(m_Main, 0x0110);
        public string MainSoftware => S(m_Main, 0x0131);
        public string MainArtist => S(m_Main, 0x013B);
        public string MainCopyright => S(m_Main, 0x8298);
        #endregion

        #region IFD1 (thumbnail)
        public int ThumbnailCompression => I(m_Thumb, 0x0103);
        public int ThumbnailOrientation => I(m_Thumb, 0x0112);
        public int ThumbnailYCbCrPositioning => I(m_Thumb, 0x0213);
        public int ThumbnailXResolution0 => R(m_Thumb, 0x011A, 0);
        public int ThumbnailXResolution1 => R(m_Thumb, 0x011A, 1);
        public int ThumbnailYResolution0 => R(m_Thumb, 0x011B, 0);
        public int ThumbnailYResolution1 => R(m_Thumb, 0x011B, 1);
        public int ThumbnailResolutionUnit => I(m_Thumb, 0x0128);
        public string ThumbnailDateTime => S(m_Thumb, 0x0132);
        public string ThumbnailImageDescription => S(m_Thumb, 0x010E);
        public string ThumbnailMake => S(m_Thumb, 0x010F);
        public string ThumbnailModel => S(m_Thumb, 0x0110);
        public string ThumbnailSoftware => S(m_Thumb, 0x0131);
        public string ThumbnailArtist => S(m_Thumb, 0x013B);
        public string ThumbnailCopyright => S(m_Thumb, 0x8298);

        /// <summary>The JPEG thumbnail of IFD1, a new Image on each read; null when there is none.</summary>
        public Image ThumbnailImage
        {
            get
            {
                int off = I(m_Thumb, 0x0201), len = I(m_Thumb, 0x0202);
                if (len <= 0) return null;
                foreach (int start in new[] { m_TiffStart + off, off })
                {
                    if (start >= 0 && start + len <= m_Data.Length && m_Data[start] == 0xFF && m_Data[start + 1] == 0xD8)
                    {
                        try { return Image.FromStream(new MemoryStream(m_Data, start, len)); }
                        catch (Exception) { return null; }
                    }
                }
                return null;
            }
        }
        #endregion

        #region Exif IFD
        public string Version => S(m_Sub, 0x9000);
        public string FlashPixVersion => S(m_Sub, 0xA000);
        public int ColorSpace => I(m_Sub, 0xA001);
        public int PixelXDimension => I(m_Sub, 0xA002);
        public int PixelYDimension => I(m_Sub, 0xA003);
        /// <summary>The component codes as digits, e.g. "1230" for Y, Cb, Cr.</summary>
        public string ComponentsConfiguration => Join(m_Sub, 0x9101, "");
        public int CompressedBitsPerPixel0 => R(m_Sub, 0x9102, 0);
        public int CompressedBitsPerPixel1 => R(m_Sub, 0x9102, 1);
        public string MakerNote => S(m_Sub, 0x927C);
        /// <summary>The comment after its 8-byte character-code header.</summary>
        public string UserComment
        {
            get
            {
                byte[] b = UserCommentBytes;
                if (b.Length <= 8) return "";
                Encoding enc = UserCommentID == "UNICODE" ? Encoding.BigEndianUnicode : Encoding.ASCII;
                return enc.GetString(b, 8, b.Length - 8).TrimEnd('\0', ' ');
            }
        }
        /// <summary>The character code of UserComment: ASCII, UNICODE, JIS or "" (undefined).</summary>
        public string UserCommentID
        {
            get
            {
                byte[] b = UserCommentBytes;
                return Encoding.ASCII.GetString(b, 0, Math.Min(8, b.Length)).TrimEnd('\0', ' ');
            }
        }
        public string DateTimeOriginal => S(m_Sub, 0x9003);
        public string DateTimeDigitized => S(m_Sub, 0x9004);
        public string SubSecTime => S(m_Sub, 0x9290);
        public string SubSecTimeOriginal => S(m_Sub, 0x9291);
        public string SubSecTimeDigitized => S(m_Sub, 0x9292);
        public int ExposureTime0 => R(m_Sub, 0x829A, 0);
        public int ExposureTime1 => R(m_Sub, 0x829A, 1);
        public int ShutterSpeedValue0 => R(m_Sub, 0x9201, 0);
        public int ShutterSpeedValue1 => R(m_Sub, 0x9201, 1);
        public int ApertureValue0 => R(m_Sub, 0x9202, 0);
        public int ApertureValue1 => R(m_Sub, 0x9202, 1);
        public int BrightnessValue0 => R(m_Sub, 0x9203, 0);
        public int BrightnessValue1 => R(m_Sub, 0x9203, 1);
        public int ExposureBiasValue0 => R(m_Sub, 0x9204, 0);
        public int ExposureBiasValue1 => R(m_Sub, 0x9204, 1);
        public int MaxApertureValue0 => R(m_Sub, 0x9205, 0);
        public int MaxApertureValue1 => R(m_Sub, 0x9205, 1);
        public int SubjectDistance0 => R(m_Sub, 0x9206, 0);
        public int SubjectDistance1 => R(m_Sub, 0x9206, 1);
        public int MeteringMode => I(m_Sub, 0x9207);
        public int LightSource => I(m_Sub, 0x9208);
        public int Flash => I(m_Sub, 0x9209);
        public int FocalLength0 => R(m_Sub, 0x920A, 0);
        public int FocalLength1 => R(m_Sub, 0x920A, 1);
        public int FNumber0 => R(m_Sub, 0x829D, 0);
        public int FNumber1 => R(m_Sub, 0x829D, 1);
        public int ExposureProgram => I(m_Sub, 0x8822);
        public string SpectralSensitivity => S(m_Sub, 0x8824);
        public int ISOSpeedRatings => I(m_Sub, 0x8827);
        public int FlashEnergy0 => R(m_Sub, 0xA20B, 0);
        public int FlashEnergy1 => R(m_Sub, 0xA20B, 1);
        public int FocalPlaneXResolution0 => R(m_Sub, 0xA20E, 0);
        public int FocalPlaneXResolution1 => R(m_Sub, 0xA20E, 1);
        public int FocalPlaneYResolution0 => R(m_Sub, 0xA20F, 0);
        public int FocalPlaneYResolution1 => R(m_Sub, 0xA20F, 1);
        public int FocalPlaneResolutionUnit => I(m_Sub, 0xA210);
        public int SubjectLocationX => I(m_Sub, 0xA214);
        public int SubjectLocationY => (m_Sub?.GetObject(0xA214) as ushort[])?.Skip(1).FirstOrDefault() ?? 0;
        public int ExposureIndex0 => R(m_Sub, 0xA215, 0);
        public int ExposureIndex1 => R(m_Sub, 0xA215, 1);
        public int SensingMethod => I(m_Sub, 0xA217);
        public int FileSource => I(m_Sub, 0xA300);
        public int SceneType => I(m_Sub, 0xA301);
        #endregion

        #region GPS IFD
        /// <summary>The four version bytes, e.g. "2.2.0.0".</summary>
        public string GPSVersion => Join(m_Gps, 0x0000, ".");
        public string MapDatum => S(m_Gps, 0x0012);
        /// <summary>N or S.</summary>
        public string Latitude => S(m_Gps, 0x0001);
        public int LatitudeD0 => R(m_Gps, 0x0002, 0, 0);
        public int LatitudeD1 => R(m_Gps, 0x0002, 1, 0);
        public int LatitudeM0 => R(m_Gps, 0x0002, 0, 1);
        public int LatitudeM1 => R(m_Gps, 0x0002, 1, 1);
        public int LatitudeS0 => R(m_Gps, 0x0002, 0, 2);
        public int LatitudeS1 => R(m_Gps, 0x0002, 1, 2);
        /// <summary>E or W.</summary>
        public string Longitude => S(m_Gps, 0x0003);
        public int LongitudeD0 => R(m_Gps, 0x0004, 0, 0);
        public int LongitudeD1 => R(m_Gps, 0x0004, 1, 0);
        public int LongitudeM0 => R(m_Gps, 0x0004, 0, 1);
        public int LongitudeM1 => R(m_Gps, 0x0004, 1, 1);
        public int LongitudeS0 => R(m_Gps, 0x0004, 0, 2);
        public int LongitudeS1 => R(m_Gps, 0x0004, 1, 2);
        public int Altitude0 => R(m_Gps, 0x0006, 0);
        public int Altitude1 => R(m_Gps, 0x0006, 1);
        #endregion
    }
}
