/*
 * Handles TIFF through LibTiff.NET and writes JPEG through LibJpeg.NET. Every multi-page edit
 * reads all pages of FileName into a list of Images and lets a callback change that list. It then
 * encodes the whole list into a memory stream and writes FileName only after that succeeds, so a
 * failed encode never reaches the file. Reading keeps simple strip layouts in their own GDI+ pixel
 * format and sends the rest through LibTiff's RGBA reader. Writing turns each page into one LZW
 * directory. ErrorStatus is reset at the start of each edit and is set by the step that fails.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using BitMiracle.LibJpeg.Classic;
using BitMiracle.LibTiff.Classic;

namespace Gartavan.ImageKit
{
    /// <summary>
    /// TIFF (LibTiff.NET: libgdiplus cannot write multi-page TIFF) and JPEG writing (LibJpeg.NET:
    /// GDI+ has no subsampling option), and the multi-page TIFF edits.
    /// </summary>
    public partial class IkFile
    {
        #region Multi-page TIFF
        /// <summary>Adds img as the last page of the TIFF FileName (creates the file when missing).</summary>
        public bool AppendTiffImage(SaveFileType saveType, Image img)
        {
            // mustExist is false, so a missing FileName starts from an empty list and the new file
            // gets img as its only page.
            return EditTiff(false, p => { p.Add(img); return true; });
        }

        /// <summary>Inserts img before zero-based page (page = page count appends).</summary>
        public bool InsertPageIntoMultipageTiff(SaveFileType saveType, Image img, int page)
        {
            return EditTiff(true, p =>
            {
                // page may equal Count, which appends; for 3 pages, 0 to 3 are accepted.
                if (page < 0 || page > p.Count) return false;
                p.Insert(page, img);
                return true;
            });
        }

        /// <summary>Replaces zero-based page with img.</summary>
        public bool ModifyPageInMultipageTiff(SaveFileType saveType, Image img, int page)
        {
            return EditTiff(true, p =>
            {
                if (page < 0 || page >= p.Count) return false;
                p[page] = img;
                return true;
            });
        }

        /// <summary>Removes zero-based page. The last page of a file is not removed.</summary>
        public bool DeletePageFromMultipageTiff(int page)
        {
            return EditTiff(true, p =>
            {
                // A one-page file refuses the delete, so the rewritten TIFF keeps at least one
                // page.
                if (page < 0 || page >= p.Count || p.Count == 1) return false;
                p.RemoveAt(page);
                return true;
            });
        }

        /// <summary>
        /// Writes the pages of every TIFF in folderName (by name) into FileName, after the pages
        /// FileName already has when add is true.
        /// </summary>
        public bool MergeTiffImages(string folderName, bool add)
        {
            ErrorStatus = Error.ERROR_NONE;
            List<Image> pages = new List<Image>();
            // With add, the existing pages of FileName come first; a missing FileName is simply
            // skipped.
            if (add && File.Exists(FileName) && !ReadPages(FileName, pages))
            {
                return false;
            }
            List<string> names = new List<string>(Directory.GetFiles(folderName, "*.tif"));
            names.AddRange(Directory.GetFiles(folderName, "*.tiff"));
            // Names are ordered case-insensitively by ordinal value, so page order follows the
            // file names, for example a.tif, B.tiff, c.tif.
            names.Sort(StringComparer.OrdinalIgnoreCase);
            // FileName itself is dropped from the sources, so its pages are not read twice when it
            // sits in folderName.
            names.RemoveAll(n => Path.GetFullPath(n) == Path.GetFullPath(FileName));
            if (names.Count == 0)
            {
                ErrorStatus = Error.FileNotFound;
                return false;
            }
            foreach (string name in names)
            {
                // Any unreadable source ends the whole merge before anything is written.
                if (!ReadPages(name, pages))
                {
                    return false;
                }
            }
            return WritePages(pages);
        }

        /// <summary>
        /// Reads all pages of FileName (none when it does not exist and mustExist is false), lets
        /// edit change the list, and writes the file again. edit returns false for a bad page.
        /// </summary>
        private bool EditTiff(bool mustExist, Func<List<Image>, bool> edit)
        {
            ErrorStatus = Error.ERROR_NONE;
            List<Image> pages = new List<Image>();
            // When mustExist is false and FileName is missing, nothing is read and the edit starts
            // from an empty list.
            if ((mustExist || File.Exists(FileName)) && !ReadPages(FileName, pages))
            {
                return false;
            }
            // The callbacks return false only for an out-of-range page, and that case is reported
            // as InvalidValue.
            if (!edit(pages))
            {
                ErrorStatus = Error.InvalidValue;
                return false;
            }
            // A null img passed to append, insert or modify ends up in the list and is rejected
            // here before anything is written.
            if (pages.Contains(null))
            {
                ErrorStatus = Error.NoImage;
                return false;
            }
            return WritePages(pages);
        }

        private bool ReadPages(string name, List<Image> pages)
        {
            byte[] data = ReadFile(name);
            if (data == null)
            {
                return false;
            }
            // Each file is checked by content, not by extension, before LibTiff opens it.
            if (Detect(data) != TypeOfFile.TIFF)
            {
                ErrorStatus = Error.ERROR_MULTITIFF_OPEN;
                return false;
            }
            using (Tiff t = OpenTiff(data))
            {
                if (t == null)
                {
                    ErrorStatus = Error.ERROR_MULTITIFF_OPEN;
                    return false;
                }
                // The do/while reads the directory that is current after opening, then advances.
                // Every page is therefore appended in file order after the pages already in the
                // list.
                do
                {
                    pages.Add(ReadTiffPage(t));
                } while (t.ReadDirectory());
            }
            return true;
        }

        private bool WritePages(List<Image> pages)
        {
            try
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    WriteTiff(ms, pages);
                    // FileMaxPage follows the new page count as soon as encoding succeeds, before
                    // the file is written.
                    FileMaxPage = pages.Count;
                    return WriteFile(FileName, ms.ToArray());
                }
            }
            catch (Exception)
            {
                // Keeps an error already set by a failing step and falls back to ERROR_IMAGE_SAVE
                // otherwise. This also catches the OperationCanceledException thrown when Report
                // cancels.
                if (ErrorStatus == Error.ERROR_NONE)
                {
                    ErrorStatus = Error.ERROR_IMAGE_SAVE;
                }
                return false;
            }
        }
        #endregion

        #region TIFF reading
        private static Tiff OpenTiff(byte[] data)
        {
            // Reads from an in-memory copy of the bytes; callers treat a null result as an
            // unreadable TIFF.
            return Tiff.ClientOpen("IkFile", "r", new MemoryStream(data), new TiffStream());
        }

        private Image DecodeTiff(byte[] data, int page)
        {
            using (Tiff t = OpenTiff(data))
            {
                if (t == null)
                {
                    return null;
                }
                // FileMaxPage is set before the range check, so callers see the page count even
                // when the page is rejected.
                FileMaxPage = t.NumberOfDirectories();
                // SetDirectory takes a short, so the check against the directory count runs first.
                if (page < 0 || page >= FileMaxPage || !t.SetDirectory((short)page))
                {
                    ErrorStatus = Error.InvalidValue;
                    return null;
                }
                return ReadTiffPage(t);
            }
        }

        private static int Field(Tiff t, TiffTag tag, int def)
        {
            FieldValue[] v = t.GetFieldDefaulted(tag);
            // A null result from GetFieldDefaulted makes the caller's def the value.
            return v == null ? def : v[0].ToInt();
        }

        /// <summary>
        /// Reads the current directory. Strip images of 1-bit or 8-bit grey/palette and 8-bit RGB keep
        /// their pixel format; every other layout goes through LibTiff's RGBA reader to 32bpp ARGB.
        /// </summary>
        private static Bitmap ReadTiffPage(Tiff t)
        {
            int w = Field(t, TiffTag.IMAGEWIDTH, 0), h = Field(t, TiffTag.IMAGELENGTH, 0);
            int bits = Field(t, TiffTag.BITSPERSAMPLE, 1), spp = Field(t, TiffTag.SAMPLESPERPIXEL, 1);
            // A missing PHOTOMETRIC tag is read as MINISWHITE.
            Photometric photo = (Photometric)Field(t, TiffTag.PHOTOMETRIC, (int)Photometric.MINISWHITE);
            bool contig = Field(t, TiffTag.PLANARCONFIG, (int)PlanarConfig.CONTIG) == (int)PlanarConfig.CONTIG;
            bool grey = photo == Photometric.MINISBLACK || photo == Photometric.MINISWHITE;
            PixelFormat pf = PixelFormat.Format32bppArgb;
            // Only untiled, contiguous layouts are read scanline by scanline. A tiled,
            // planar-separate, 16-bit or CMYK page, for example, falls through to 32bpp ARGB.
            if (!t.IsTiled() && contig && spp == 1 && bits == 1 && grey) pf = PixelFormat.Format1bppIndexed;
            else if (!t.IsTiled() && contig && spp == 1 && bits == 8 && (grey || photo == Photometric.PALETTE)) pf = PixelFormat.Format8bppIndexed;
            else if (!t.IsTiled() && contig && spp == 3 && bits == 8 && photo == Photometric.RGB) pf = PixelFormat.Format24bppRgb;

            Bitmap bmp = new Bitmap(w, h, pf);
            BitmapData bd = bmp.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.WriteOnly, pf);
            try
            {
                if (pf == PixelFormat.Format32bppArgb)
                {
                    int[] raster = new int[w * h];
                    // LibTiff's RGBA reader multiplies unassociated alpha into the colours; marked associated,
                    // they come back as stored, as the ARGB bitmap keeps them
                    short[] kinds = t.GetField(TiffTag.EXTRASAMPLES)?[1].ToShortArray();
                    if (kinds != null && kinds[0] == (short)ExtraSample.UNASSALPHA)
                    {
                        kinds[0] = (short)ExtraSample.ASSOCALPHA;
                        t.SetField(TiffTag.EXTRASAMPLES, kinds.Length, kinds);
                    }
                    t.ReadRGBAImageOriented(w, h, raster, Orientation.TOPLEFT);
                    for (int i = 0; i < raster.Length; i++)
                    {
                        // ABGR as packed by LibTiff -> ARGB
                        int v = raster[i];
                        // Red sits in the low byte and blue in bits 16 to 23, so those two swap.
                        // For v = 0xFF112233 (A FF, B 11, G 22, R 33) the result is 0xFF332211,
                        // which is A FF, R 33, G 22, B 11.
                        raster[i] = (int)((v & 0xFF00FF00) | ((v & 0xFF) << 16) | ((v >> 16) & 0xFF));
                    }
                    for (int y = 0; y < h; y++)
                    {
                        // Each run of w ints goes to its own row offset in the bitmap.
                        Marshal.Copy(raster, y * w, bd.Scan0 + y * bd.Stride, w);
                    }
                }
                else
                {
                    // ScanlineSize is the packed row length in the file: 2 bytes for a 10-pixel
                    // 1-bit row, 30 for a 10-pixel RGB row.
                    byte[] row = new byte[t.ScanlineSize()];
                    for (int y = 0; y < h; y++)
                    {
                        t.ReadScanline(row, y);
                        if (pf == PixelFormat.Format24bppRgb)
                        {
                            for (int x = 0; x < w; x++)
                            {
                                byte r = row[x * 3];
                                row[x * 3] = row[x * 3 + 2];
                                row[x * 3 + 2] = r;
                            }
                        }
                        // GDI+ pads rows to 4 bytes, so the copy uses the shorter length: a
                        // 5-pixel 8-bit row copies 5 bytes into an 8-byte stride.
                        Marshal.Copy(row, 0, bd.Scan0 + y * bd.Stride, Math.Min(row.Length, bd.Stride));
                    }
                }
            }
            finally
            {
                bmp.UnlockBits(bd);
            }

            if (pf == PixelFormat.Format1bppIndexed || pf == PixelFormat.Format8bppIndexed)
            {
                // Palette returns a copy, so the edited palette has to be assigned back.
                ColorPalette pal = bmp.Palette;
                // n is 2 for 1-bit bitmaps and 256 for 8-bit bitmaps.
                int n = pal.Entries.Length;
                FieldValue[] map = photo == Photometric.PALETTE ? t.GetField(TiffTag.COLORMAP) : null;
                for (int i = 0; i < n; i++)
                {
                    if (map != null)
                    {
                        ushort[] r = map[0].ToUShortArray(), g = map[1].ToUShortArray(), b = map[2].ToUShortArray();
                        // COLORMAP holds 16-bit values, and the high byte becomes the 8-bit
                        // channel, so 0xFFFF gives 255 and 0x8000 gives 128.
                        pal.Entries[i] = Color.FromArgb(r[i] >> 8, g[i] >> 8, b[i] >> 8);
                    }
                    else
                    {
                        // Builds a grey ramp from 0 to 255: with n = 2 the entries are 0 and 255,
                        // and with n = 256 entry i is i. MINISWHITE reverses it so that index 0 is
                        // white.
                        int v = i * 255 / (n - 1);
                        if (photo == Photometric.MINISWHITE) v = 255 - v;
                        pal.Entries[i] = Color.FromArgb(v, v, v);
                    }
                }
                bmp.Palette = pal;
            }
            FieldValue[] xres = t.GetField(TiffTag.XRESOLUTION), yres = t.GetField(TiffTag.YRESOLUTION);
            // Resolution is taken only when both tags are present and positive; otherwise the
            // bitmap keeps the resolution GDI+ gave it.
            if (xres != null && yres != null && xres[0].ToFloat() > 0 && yres[0].ToFloat() > 0)
            {
                bmp.SetResolution(xres[0].ToFloat(), yres[0].ToFloat());
            }
            return bmp;
        }
        #endregion

        #region TIFF writing
        /// <summary>Writes pages as one TIFF (LZW), reporting progress per page.</summary>
        private void WriteTiff(Stream s, IList<Image> pages)
        {
            // One LibTiff writer covers all pages, and each WriteTiffPage call adds one directory
            // to it.
            using (Tiff t = Tiff.ClientOpen("IkFile", "w", s, new TiffStream()))
            {
                for (int i = 0; i < pages.Count; i++)
                {
                    WriteTiffPage(t, pages[i], i, pages.Count);
                    // Reports progress after each page: for 3 pages Report gets 33, 66 and 100. A
                    // false return cancels, and WritePages turns that into a failed save.
                    if (!Report((i + 1) * 100 / pages.Count))
                    {
                        throw new OperationCanceledException();
                    }
                }
            }
        }

        /// <summary>
        /// One directory: 1-bit pages as bilevel (MinIsBlack chooses the photometric), 8-bit indexed
        /// pages with their palette, others as RGB (RGBA when the image has alpha) or CMYK.
        /// </summary>
        private void WriteTiffPage(Tiff t, Image img, int page, int count)
        {
            // A non-Bitmap image is copied into a new Bitmap so that its pixels can be locked.
            Bitmap bmp = img as Bitmap ?? new Bitmap(img);
            int w = bmp.Width, h = bmp.Height;
            PixelFormat pf = bmp.PixelFormat;
            bool alpha = Image.IsAlphaPixelFormat(pf);
            // CMYK is written only for pages without alpha; an alpha page stays RGBA even when
            // CMYK is asked for.
            bool cmyk = TiffColorSpace == TiffColorSpaceKind.CMYK && !alpha;
            if (pf != PixelFormat.Format1bppIndexed && pf != PixelFormat.Format8bppIndexed)
            {
                // Every other format, 4-bit indexed and 16-bit formats included, is read back by
                // LockBits below as 32bpp ARGB or 24bpp RGB.
                pf = alpha ? PixelFormat.Format32bppArgb : PixelFormat.Format24bppRgb;
            }
            // Samples per pixel are 4 for ARGB or CMYK, 3 for RGB and 1 for the indexed formats.
            int spp = pf == PixelFormat.Format32bppArgb || cmyk ? 4 : pf == PixelFormat.Format24bppRgb ? 3 : 1;

            t.SetField(TiffTag.IMAGEWIDTH, w);
            t.SetField(TiffTag.IMAGELENGTH, h);
            t.SetField(TiffTag.SUBFILETYPE, BitMiracle.LibTiff.Classic.FileType.PAGE);
            // PAGENUMBER holds this page's zero-based index and the total page count.
            t.SetField(TiffTag.PAGENUMBER, page, count);
            t.SetField(TiffTag.BITSPERSAMPLE, pf == PixelFormat.Format1bppIndexed ? 1 : 8);
            t.SetField(TiffTag.SAMPLESPERPIXEL, spp);
            t.SetField(TiffTag.PLANARCONFIG, PlanarConfig.CONTIG);
            t.SetField(TiffTag.COMPRESSION, Compression.LZW);
            // A missing resolution is written as 96 dpi.
            t.SetField(TiffTag.XRESOLUTION, bmp.HorizontalResolution > 0 ? bmp.HorizontalResolution : 96f);
            t.SetField(TiffTag.YRESOLUTION, bmp.VerticalResolution > 0 ? bmp.VerticalResolution : 96f);
            t.SetField(TiffTag.RESOLUTIONUNIT, ResUnit.INCH);
            if (!string.IsNullOrEmpty(Comment))
            {
                t.SetField(TiffTag.IMAGEDESCRIPTION, Comment);
            }

            Color[] pal = pf == PixelFormat.Format32bppArgb || pf == PixelFormat.Format24bppRgb ? null : bmp.Palette.Entries;
            bool invert = false;
            // With pal[0] black, pal[1] white and MinIsBlack true, bit 0 is already black and
            // nothing is inverted. With MinIsBlack false, every byte is inverted so that bit 0
            // becomes white.
            if (pf == PixelFormat.Format1bppIndexed)
            {
                // bit 0 must be black for MINISBLACK and white for MINISWHITE
                invert = (pal[0].GetBrightness() < pal[1].GetBrightness()) != MinIsBlack;
                t.SetField(TiffTag.PHOTOMETRIC, MinIsBlack ? Photometric.MINISBLACK : Photometric.MINISWHITE);
            }
            else if (pf == PixelFormat.Format8bppIndexed)
            {
                // The colour map is written with 256 16-bit entries. Multiplying by 257 maps 255
                // to 65535 and 0 to 0, and entries past the palette stay 0.
                ushort[] r = new ushort[256], g = new ushort[256], b = new ushort[256];
                for (int i = 0; i < pal.Length && i < 256; i++)
                {
                    r[i] = (ushort)(pal[i].R * 257);
                    g[i] = (ushort)(pal[i].G * 257);
                    b[i] = (ushort)(pal[i].B * 257);
                }
                t.SetField(TiffTag.PHOTOMETRIC, Photometric.PALETTE);
                t.SetField(TiffTag.COLORMAP, r, g, b);
            }
            else if (cmyk)
            {
                // SEPARATED with the CMYK ink set marks the four samples as C, M, Y and K.
                t.SetField(TiffTag.PHOTOMETRIC, Photometric.SEPARATED);
                t.SetField(TiffTag.INKSET, InkSet.CMYK);
            }
            else
            {
                t.SetField(TiffTag.PHOTOMETRIC, Photometric.RGB);
                if (alpha)
                {
                    // GDI+ 32bpp ARGB is not premultiplied, so alpha is tagged as unassociated.
                    t.SetField(TiffTag.EXTRASAMPLES, 1, new short[] { (short)ExtraSample.UNASSALPHA });
                }
            }
            // TiffSaveOneStrip puts all h rows in a single strip; otherwise LibTiff picks the rows
            // per strip.
            t.SetField(TiffTag.ROWSPERSTRIP, TiffSaveOneStrip ? h : t.DefaultStripSize(0));

            // Packed row length is (w + 7) / 8 bytes for 1-bit, for example 2 bytes for w = 10,
            // and w * spp bytes otherwise.
            int rowBytes = pf == PixelFormat.Format1bppIndexed ? (w + 7) / 8 : w * spp;
            byte[] row = new byte[rowBytes];
            BitmapData bd = bmp.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, pf);
            byte[] src = new byte[bd.Stride];
            try
            {
                for (int y = 0; y < h; y++)
                {
                    Marshal.Copy(bd.Scan0 + y * bd.Stride, src, 0, src.Length);
                    // Indexed rows are copied as packed indices, with each byte inverted for a
                    // 1-bit page that needs it; invert is never set for 8-bit pages. Only one of
                    // the two loops runs, depending on whether pal is null.
                    for (int x = 0; x < rowBytes && pal != null; x++)
                    {
                        row[x] = invert ? (byte)~src[x] : src[x];
                    }
                    for (int x = 0; x < w && pal == null; x++)
                    {
                        int n = pf == PixelFormat.Format32bppArgb ? 4 : 3;
                        // Locked 24bpp and 32bpp rows store B, G, R, then A for 32bpp.
                        byte b = src[x * n], g = src[x * n + 1], r = src[x * n + 2];
                        if (cmyk)
                        {
                            byte c = (byte)(255 - r), m = (byte)(255 - g), ye = (byte)(255 - b);
                            // K is the part C, M and Y share, and the rest is rescaled by 255 /
                            // (255 - k). For r = 255, g = 128, b = 0 this gives C 0, M 127, Y 255
                            // and K 0; pure black gives C = M = Y = 0 and K 255.
                            byte k = Math.Min(c, Math.Min(m, ye));
                            // Max(1, ...) keeps d above 0 when k is 255.
                            int d = Math.Max(1, 255 - k);
                            row[x * 4] = (byte)((c - k) * 255 / d);
                            row[x * 4 + 1] = (byte)((m - k) * 255 / d);
                            row[x * 4 + 2] = (byte)((ye - k) * 255 / d);
                            row[x * 4 + 3] = k;
                        }
                        else
                        {
                            row[x * spp] = r;
                            row[x * spp + 1] = g;
                            row[x * spp + 2] = b;
                            // Alpha is copied as stored, which matches the unassociated alpha tag.
                            if (spp == 4) row[x * 4 + 3] = src[x * 4 + 3];
                        }
                    }
                    t.WriteScanline(row, y);
                }
            }
            finally
            {
                bmp.UnlockBits(bd);
            }
            // WriteDirectory closes this page, so the next WriteTiffPage call starts a new
            // directory.
            t.WriteDirectory();
        }
        #endregion

        #region JPEG writing
        /// <summary>Baseline JPEG with JpegQuality, JpegSubsamp and Comment (a COM marker).</summary>
        private void WriteJpeg(Stream s, Image img)
        {
            int w = img.Width, h = img.Height;
            using (Bitmap bmp = new Bitmap(w, h, PixelFormat.Format24bppRgb))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    // Flattens transparency onto white, since the JPEG has no alpha.
                    g.Clear(Color.White);
                    g.DrawImage(img, 0, 0, w, h);
                }
                jpeg_compress_struct c = new jpeg_compress_struct(new jpeg_error_mgr());
                c.Image_width = w;
                c.Image_height = h;
                c.Input_components = 3;
                c.In_color_space = J_COLOR_SPACE.JCS_RGB;
                // jpeg_set_defaults resets quality and sampling, so it has to come before the
                // settings that follow.
                c.jpeg_set_defaults();
                c.jpeg_set_quality(JpegQuality, true);
                // Only the luminance factors change, with the chroma left at jpeg_set_defaults' 1
                // x 1. YCbCr444 gives 1 x 1, YCbCr411 gives 2 x 2, and any other value gives 2
                // horizontally by 1 vertically.
                c.Component_info[0].H_samp_factor = JpegSubsamp == JpegSubsamplingKind.YCbCr444 ? 1 : 2;
                c.Component_info[0].V_samp_factor = JpegSubsamp == JpegSubsamplingKind.YCbCr411 ? 2 : 1;
                if (img.HorizontalResolution > 0)
                {
                    c.Density_unit = DensityUnit.DotsInch;
                    // Densities are truncated to whole dots per inch; without a horizontal
                    // resolution, the density values from jpeg_set_defaults stay.
                    c.X_density = (short)img.HorizontalResolution;
                    c.Y_density = (short)img.VerticalResolution;
                }
                c.jpeg_stdio_dest(s);
                c.jpeg_start_compress(true);
                // libjpeg takes markers only between jpeg_start_compress and the first scanline,
                // so the UTF-8 COM marker is written here.
                if (!string.IsNullOrEmpty(Comment))
                {
                    c.jpeg_write_marker((int)JPEG_MARKER.COM, System.Text.Encoding.UTF8.GetBytes(Comment));
                }
                byte[][] row = { new byte[w * 3] };
                BitmapData bd = bmp.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
                try
                {
                    for (int y = 0; y < h; y++)
                    {
                        // Copies w * 3 bytes of the row and skips the Stride padding. The swap
                        // then turns GDI+'s B, G, R into the R, G, B declared in In_color_space.
                        Marshal.Copy(bd.Scan0 + y * bd.Stride, row[0], 0, w * 3);
                        for (int x = 0; x < w; x++)
                        {
                            byte b = row[0][x * 3];
                            row[0][x * 3] = row[0][x * 3 + 2];
                            row[0][x * 3 + 2] = b;
                        }
                        // jpeg_write_scanlines takes an array of rows; here each call passes one
                        // row.
                        c.jpeg_write_scanlines(row, 1);
                    }
                }
                finally
                {
                    bmp.UnlockBits(bd);
                }
                // Writes the remaining compressed data and the end marker to s.
                c.jpeg_finish_compress();
            }
        }
        #endregion
    }
}
