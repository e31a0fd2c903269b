/*
 * Loads, probes and saves images for the controls, and reports each failure through ErrorStatus
 * instead of throwing. A load reads bytes from FileName or RawData, Detect picks the format from
 * its leading signature bytes, and Decode turns the chosen page into an Image. Along the way
 * Decode redraws metafiles onto a bitmap, applies the EXIF orientation and fills the File*
 * properties. A probe runs the same decode and frees the picture, so only those properties remain.
 * A save resolves a SaveFileType from the argument or a file extension, Encode writes the image
 * into memory with the option properties set beforehand, and the bytes then go to FileName or
 * RawData.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Gartavan.ImageKit
{
    /// <summary>
    /// The file layer of the Win and Web controls: loads images from files or bytes, probes file
    /// information, saves with the format options the controls set, and edits multi-page TIFF files.
    /// Failures are reported in ErrorStatus, not thrown. GDI+ reads BMP/JPEG/GIF/PNG/ICO/WMF/EMF and
    /// writes BMP/PNG/GIF; LibTiff.NET reads and writes TIFF; LibJpeg.NET writes JPEG; Svg draws SVG;
    /// ImageSharp writes animated GIF and interlaced PNG; Docnet.Core (PDFium) draws PDF pages;
    /// OpenJPEG (PdfPig.Filters.Jpx.OpenJpeg) reads and writes JPEG 2000.
    /// The other formats the callers name answer NotSupported.
    /// </summary>
    public partial class IkFile
    {
        /// <summary>
        /// Raised only through Report, with a percent; a handler that sets Cancel on the arguments
        /// makes Report return false and sets ErrorStatus to Cancelled.
        /// </summary>
        public event ProgressEventHandler Progress;

        /// <summary>Set by CVector after a conversion; kept for that caller only.</summary>
        public bool m_IkDllExist;

        private string m_FileName = "";
        /// <summary>
        /// Filled only by ReadFile from the file's FileInfo. Loads and probes from raw bytes keep
        /// the values of the last file read, and before any read these hold the default DateTime,
        /// so the year properties answer 1.
        /// </summary>
        private DateTime m_Created, m_Written, m_Accessed;
        /// <summary>
        /// Decode passes every buffer to Read before choosing a decoder, so the tags describe the
        /// last data decoded, and MainOrientation drives the rotation when ExifAutoRotate is set.
        /// </summary>
        private readonly IkExif m_Exif = new IkExif();

        #region Properties
        /// <summary>
        /// Most public operations set ERROR_NONE on entry and a specific code on failure, so check
        /// it after each call: a false or null result alone does not tell which step failed.
        /// </summary>
        public Error ErrorStatus { get; private set; }
        /// <summary>Folder of the plug-ins of the native build (the web bin folder); kept, not used.</summary>
        public string CurrentPath { get; set; } = "";
        public bool WebIk { get; set; }
        /// <summary>
        /// The native build's plug-in decoders had their output redrawn by CFile. No plug-ins exist
        /// here: every decoder hands back a bitmap CFile keeps as it is, so this stays false.
        /// </summary>
        public bool UsingPlugin { get { return false; } }
        public IntPtr ImageHandle { get; set; }
        public IkExif Exif { get { return m_Exif; } }

        public string FileName
        {
            get { return m_FileName; }
            // Null becomes "", so the Length tests in ReadFile and WriteFile never meet a null
            // name.
            set { m_FileName = value ?? ""; }
        }
        public string FilePath { get; set; } = "";
        public string FileExtension { get; set; } = "";
        public byte[] RawData { get; set; }
        /// <summary>Zero-based page of a multi-page file to load.</summary>
        public int LoadPage { get; set; }
        /// <summary>
        /// Target pixel size for pictures drawn by DrawVector; 0 keeps the picture's own size on
        /// that axis.
        /// </summary>
        public int VectorWidth { get; set; }
        public int VectorHeight { get; set; }
        /// <summary>
        /// When false, vector pictures are drawn on white and the three colour bytes are ignored.
        /// </summary>
        public bool BackgroundPaint { get; set; }
        public byte BackgroundRed { get; set; }
        public byte BackgroundGreen { get; set; }
        public byte BackgroundBlue { get; set; }
        /// <summary>
        /// When set, Decode rotates or flips the decoded picture by the EXIF orientation before it
        /// takes the dimensions, so FileWidth and FileHeight describe the turned picture.
        /// </summary>
        public bool ExifAutoRotate { get; set; }

        // save options
        public string Comment { get; set; } = "";
        public bool GifAnimation { get; set; }
        public int GifAnimationDelay { get; set; }
        /// <summary>
        /// For PNG saves, Encode takes the interlacing writer when this is set.
        /// </summary>
        public bool Interlace { get; set; }
        public int JpegQuality { get; set; } = 75;
        public JpegSubsamplingKind JpegSubsamp { get; set; }
        /// <summary>
        /// Read by Prepare: when false, a PNG is flattened onto white at 24 bits per pixel.
        /// </summary>
        public bool PngAlphaChannel { get; set; } = true;
        /// <summary>
        /// Read by Prepare for PNG and plain GIF saves: pixels of the TransparentRed/Green/Blue
        /// colour become fully transparent.
        /// </summary>
        public bool Transparent { get; set; }
        public byte TransparentRed { get; set; }
        public byte TransparentGreen { get; set; }
        public byte TransparentBlue { get; set; }
        /// <summary>SaveImageToFile appends a page when the target TIFF exists.</summary>
        public bool TiffAppend { get; set; }
        public TiffColorSpaceKind TiffColorSpace { get; set; }
        public bool TiffSaveOneStrip { get; set; }
        public bool MinIsBlack { get; set; }
        public bool JPEG2000Reversible { get; set; }
        public double JPEG2000Size { get; set; }
        public int JPEG2000TileWidth { get; set; }
        public int JPEG2000TileHeight { get; set; }
        public int JPEG2000NumResLevel { get; set; }
        public int JPEG2000PrecinctWidth { get; set; }
        public int JPEG2000PrecinctHeight { get; set; }
        public int JPEG2000CodeBlockWidth { get; set; }
        public int JPEG2000CodeBlockHeight { get; set; }

        // file information, filled by a load or a probe
        /// <summary>A TypeOfFile value.</summary>
        public int FileType { get; private set; }
        public int FileWidth { get; private set; }
        public int FileHeight { get; private set; }
        public int FileBitCount { get; private set; }
        public int FileXdpi { get; private set; }
        public int FileYdpi { get; private set; }
        /// <summary>
        /// Decode sets it to 1 for the formats it reads through GDI+, and for JPEG 2000 and SVG.
        /// </summary>
        public int FileMaxPage { get; set; }
        /// <summary>
        /// Length in bytes of the data last read or handed in, not of the decoded pixels.
        /// </summary>
        public int FileSize { get; private set; }
        /// <summary>
        /// Row length of an uncompressed bitmap, padded to a 4-byte boundary: 10 pixels at 24 bits
        /// give (240 + 31) / 32 = 8 words, so 32 bytes.
        /// </summary>
        public int FileWidthByte { get { return ((FileWidth * FileBitCount + 31) / 32) * 4; } }
        /// <summary>
        /// Bytes of the whole uncompressed pixel area; for example, 32-byte rows times 5 rows give
        /// 160.
        /// </summary>
        public int FileImageSize { get { return FileWidthByte * FileHeight; } }
        /// <summary>
        /// Local times taken from FileInfo in ReadFile, split into their parts.
        /// </summary>
        public int CreationTimeYear { get { return m_Created.Year; } }
        public int CreationTimeMonth { get { return m_Created.Month; } }
        public int CreationTimeDay { get { return m_Created.Day; } }
        public int CreationTimeHour { get { return m_Created.Hour; } }
        public int CreationTimeMinute { get { return m_Created.Minute; } }
        public int CreationTimeSecond { get { return m_Created.Second; } }
        public int LastWriteTimeYear { get { return m_Written.Year; } }
        public int LastWriteTimeMonth { get { return m_Written.Month; } }
        public int LastWriteTimeDay { get { return m_Written.Day; } }
        public int LastWriteTimeHour { get { return m_Written.Hour; } }
        public int LastWriteTimeMinute { get { return m_Written.Minute; } }
        public int LastWriteTimeSecond { get { return m_Written.Second; } }
        public int LastAccessTimeYear { get { return m_Accessed.Year; } }
        public int LastAccessTimeMonth { get { return m_Accessed.Month; } }
        public int LastAccessTimeDay { get { return m_Accessed.Day; } }
        public int LastAccessTimeHour { get { return m_Accessed.Hour; } }
        public int LastAccessTimeMinute { get { return m_Accessed.Minute; } }
        public int LastAccessTimeSecond { get { return m_Accessed.Second; } }
        #endregion

        #region Dialogs
        /// <summary>Returns the chosen path, or "" on cancel (ErrorStatus Cancelled).</summary>
        public string OpenFileDialog()
        {
            // The using disposes the dialog whatever ShowDialog returns.
            using (var dlg = new System.Windows.Forms.OpenFileDialog())
            {
                // Only an existing file can be chosen for opening.
                dlg.CheckFileExists = true;
                return ShowDialog(dlg);
            }
        }

        public string SaveFileDialog()
        {
            using (var dlg = new System.Windows.Forms.SaveFileDialog())
            {
                return ShowDialog(dlg);
            }
        }

        /// <summary>
        /// The chosen path is returned but not stored, so a caller has to assign FileName itself
        /// before loading or saving.
        /// </summary>
        private string ShowDialog(System.Windows.Forms.FileDialog dlg)
        {
            ErrorStatus = Error.ERROR_NONE;
            // Seeds the dialog with the name part of FileName only; the folder is left to the
            // dialog.
            dlg.FileName = Path.GetFileName(FileName);
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                return dlg.FileName;
            }
            ErrorStatus = Error.Cancelled;
            return "";
        }
        #endregion

        #region Load
        public Image LoadImageFromFile()
        {
            return LoadImageFromFile(LoadFileType.NOT_DIALOG);
        }

        /// <summary>
        /// Reads the whole file into memory first. When ReadFile returns null, its ErrorStatus
        /// (FileNotFound or FileOpenError) stands and Decode is never reached.
        /// </summary>
        public Image LoadImageFromFile(LoadFileType loadType)
        {
            byte[] data = ReadFile(FileName);
            return data == null ? null : Decode(data, LoadPage);
        }

        public Image LoadImageFromRawData()
        {
            return LoadImageFromRawData(LoadFileType.RawData);
        }

        /// <summary>
        /// The bytes are decoded as they are; file times, FilePath and FileExtension keep whatever
        /// an earlier ReadFile left.
        /// </summary>
        public Image LoadImageFromRawData(LoadFileType loadType)
        {
            ErrorStatus = Error.ERROR_NONE;
            if (RawData == null || RawData.Length == 0)
            {
                ErrorStatus = Error.NoImage;
                return null;
            }
            // FileSize is set here because ReadFile, which sets it for files, is skipped.
            FileSize = RawData.Length;
            return Decode(RawData, LoadPage);
        }

        /// <summary>Reads the file named name and takes its size, times, folder and extension.</summary>
        private byte[] ReadFile(string name)
        {
            ErrorStatus = Error.ERROR_NONE;
            // An empty name and a missing file both report FileNotFound; a file that exists but
            // cannot be read falls to the catch as FileOpenError.
            if (name.Length == 0 || !File.Exists(name))
            {
                ErrorStatus = Error.FileNotFound;
                return null;
            }
            try
            {
                // File information is assigned only after the bytes were read, so a read failure
                // leaves the earlier values in place.
                byte[] data = File.ReadAllBytes(name);
                FileInfo fi = new FileInfo(name);
                m_Created = fi.CreationTime;
                m_Written = fi.LastWriteTime;
                m_Accessed = fi.LastAccessTime;
                FilePath = fi.DirectoryName;
                // Stored without its dot and in the file's own case, so "photo.JPG" gives "JPG";
                // SaveImageToRawData adds the dot back.
                FileExtension = fi.Extension.TrimStart('.');
                FileSize = data.Length;
                return data;
            }
            catch (Exception)
            {
                ErrorStatus = Error.FileOpenError;
                return null;
            }
        }

        /// <summary>
        /// Decodes page of data, fills the File* information and the Exif tags. Returns null with
        /// ErrorStatus set when the data is no image, a format no decoder here reads, or a bad page.
        /// </summary>
        private Image Decode(byte[] data, int page)
        {
            // Detection goes by content, not by the name's extension, so a PNG named .jpg still
            // decodes as PNG.
            TypeOfFile type = Detect(data);
            FileType = (int)type;
            m_Exif.Read(data);
            Image img = null;
            try
            {
                switch (type)
                {
                    // Unknown content answers InvalidImageFile. A recognised kind with no decoder
                    // below (FPX, PCX, SXF, DXF) falls to default and answers NotSupported.
                    case TypeOfFile.Unknown:
                        ErrorStatus = Error.InvalidImageFile;
                        return null;
                    case TypeOfFile.TIFF:
                        img = DecodeTiff(data, page);
                        break;
                    case TypeOfFile.BMP:
                    case TypeOfFile.JPEG:
                    case TypeOfFile.chiGIF:
                    case TypeOfFile.PNG:
                    case TypeOfFile.chiAPNG:
                    case TypeOfFile.ICO:
                    case TypeOfFile.WMF:
                    case TypeOfFile.EMF:
                        // The stream is left open because a GDI+ image may read from its source
                        // stream for as long as the image lives.
                        img = Image.FromStream(new MemoryStream(data));
                        FileMaxPage = 1;
                        break;
                    case TypeOfFile.PDF:
                        img = DecodePdf(data, page);
                        break;
                    case TypeOfFile.JPEG2000:
                        img = DecodeJpeg2000(data);
                        FileMaxPage = 1;
                        break;
                    case TypeOfFile.SVG:
                        Svg.SvgDocument doc = Svg.SvgDocument.Open<Svg.SvgDocument>(new MemoryStream(data));
                        // The SVG's own dimensions give the size that DrawVector scales to
                        // VectorWidth x VectorHeight, and doc.Draw paints into the scaled
                        // Graphics.
                        img = DrawVector(doc.GetDimensions(), doc.Draw);
                        FileMaxPage = 1;
                        break;
                    default:
                        ErrorStatus = Error.NotSupported;
                        return null;
                }
            }
            catch (Exception)
            {
                // Any decoder exception ends as a null picture and is reported just below.
                img = null;
            }
            if (img == null)
            {
                // A status that a decoder set before failing is kept; only a failure with no
                // status becomes InvalidImageFile.
                if (ErrorStatus == Error.ERROR_NONE)
                {
                    ErrorStatus = Error.InvalidImageFile;
                }
                return null;
            }
            // GDI+ hands back WMF and EMF as a Metafile. It is redrawn onto a 24-bit bitmap at
            // VectorWidth x VectorHeight and then freed, so the caller gets a bitmap in its place.
            if (img is Metafile)
            {
                Image meta = img;
                // The lambda captures meta, so meta must outlive the DrawVector call and is
                // disposed only after it.
                img = DrawVector(meta.Size, g => g.DrawImage(meta, 0, 0, meta.Width, meta.Height));
                meta.Dispose();
            }
            if (ExifAutoRotate && m_Exif.MainOrientation > 1)
            {
                // For example, orientation 6 maps to Rotate90FlipNone, a clockwise quarter turn,
                // so a 4000x3000 picture becomes 3000x4000.
                img.RotateFlip(OrientationFlip(m_Exif.MainOrientation));
            }
            if (img.HorizontalResolution <= 0 || img.VerticalResolution <= 0)
            {
                // libgdiplus gives 0 dpi where the file holds none and skips a BMP's pixels per metre:
                // the file's resolution, else 96 dpi as the Windows decoder gives
                bool bmpRes = type == TypeOfFile.BMP && BitConverter.ToInt32(data, 14) >= 40 && BitConverter.ToInt32(data, 38) > 0 && BitConverter.ToInt32(data, 42) > 0;
                ((Bitmap)img).SetResolution(bmpRes ? BitConverter.ToInt32(data, 38) * 0.0254f : 96f, bmpRes ? BitConverter.ToInt32(data, 42) * 0.0254f : 96f);
            }
            FileWidth = img.Width;
            FileHeight = img.Height;
            // Bits per pixel of the decoded pixel format. For SVG and metafiles this is the 24 of
            // the drawn bitmap, not a value from the file.
            FileBitCount = Image.GetPixelFormatSize(img.PixelFormat);
            // Truncated toward zero: 72.009 dpi is stored as 72.
            FileXdpi = (int)img.HorizontalResolution;
            FileYdpi = (int)img.VerticalResolution;
            return img;
        }

        /// <summary>
        /// Draws a vector picture of the given size at VectorWidth x VectorHeight (its own size when
        /// 0) on the background colour (white unless BackgroundPaint).
        /// </summary>
        private Image DrawVector(SizeF size, Action<Graphics> draw)
        {
            // Example: a 200.4 x 100 picture with VectorWidth 400 and VectorHeight 0 gives a 400 x
            // 100 bitmap; Ceiling keeps a fractional edge instead of cutting it off.
            int w = VectorWidth > 0 ? VectorWidth : (int)Math.Ceiling(size.Width);
            int h = VectorHeight > 0 ? VectorHeight : (int)Math.Ceiling(size.Height);
            Bitmap bmp = new Bitmap(w, h, PixelFormat.Format24bppRgb);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                // Cleared before drawing so the background lies under the picture, not over it.
                g.Clear(BackgroundPaint ? Color.FromArgb(BackgroundRed, BackgroundGreen, BackgroundBlue) : Color.White);
                // Maps the picture's own units onto the bitmap: in the example, x is stretched by
                // 400 / 200.4 and y by 1.
                g.ScaleTransform(w / size.Width, h / size.Height);
                draw(g);
            }
            return bmp;
        }

        /// <summary>
        /// Maps EXIF orientations 2 to 8 onto the GDI+ rotate/flip that undoes them; any other
        /// value, including 1, leaves the picture as it is.
        /// </summary>
        private static RotateFlipType OrientationFlip(int orientation)
        {
            switch (orientation)
            {
                case 2: return RotateFlipType.RotateNoneFlipX;
                case 3: return RotateFlipType.Rotate180FlipNone;
                case 4: return RotateFlipType.RotateNoneFlipY;
                case 5: return RotateFlipType.Rotate90FlipX;
                case 6: return RotateFlipType.Rotate90FlipNone;
                case 7: return RotateFlipType.Rotate270FlipX;
                case 8: return RotateFlipType.Rotate270FlipNone;
                default: return RotateFlipType.RotateNoneFlipNone;
            }
        }

        /// <summary>Kind of file from its first bytes.</summary>
        internal static TypeOfFile Detect(byte[] d)
        {
            // Fewer than 8 bytes count as Unknown, which also keeps the fixed-offset tests below,
            // reaching up to d[6], inside the array.
            if (d == null || d.Length < 8) return TypeOfFile.Unknown;
            // Takes up to the first 256 bytes as ASCII for the text signatures; bytes above 127
            // become '?' and cannot match a letter.
            string head = System.Text.Encoding.ASCII.GetString(d, 0, Math.Min(d.Length, 256));
            // The tests run in order and the first match wins, so a buffer starting with BM is a
            // BMP whatever follows.
            if (d[0] == 'B' && d[1] == 'M') return TypeOfFile.BMP;
            if (d[0] == 0xFF && d[1] == 0xD8 && d[2] == 0xFF) return TypeOfFile.JPEG;
            if (head.StartsWith("GIF8")) return TypeOfFile.chiGIF;
            if (d[0] == 0x89 && head.Substring(1, 3) == "PNG")
            {
                int idat = IndexOf(d, "IDAT"), actl = IndexOf(d, "acTL");
                // An acTL chunk ahead of the first IDAT marks an animated PNG; with no IDAT, idat
                // is -1 and the result is plain PNG.
                return actl > 0 && actl < idat ? TypeOfFile.chiAPNG : TypeOfFile.PNG;
            }
            if (head.StartsWith("II*\0") || head.StartsWith("MM\0*")) return TypeOfFile.TIFF;
            if (head.StartsWith("%PDF")) return TypeOfFile.PDF;
            if (d[0] == 0 && d[1] == 0 && d[2] == 1 && d[3] == 0) return TypeOfFile.ICO;
            if ((d[0] == 0xD7 && d[1] == 0xCD && d[2] == 0xC6 && d[3] == 0x9A) || (d[0] == 1 && d[1] == 0 && d[2] == 9 && d[3] == 0)) return TypeOfFile.WMF;
            // The length test keeps Substring(41, 3) inside head, which then holds at least 45
            // characters.
            if (d[0] == 1 && d[1] == 0 && d[2] == 0 && d[3] == 0 && d.Length > 44 && head.Substring(41, 3) == "EMF") return TypeOfFile.EMF;
            // Matches either the JPEG 2000 signature box, whose type follows the 4-byte box
            // length, or a bare codestream start marker.
            if ((d[4] == 'j' && d[5] == 'P' && d[6] == ' ') || (d[0] == 0xFF && d[1] == 0x4F && d[2] == 0xFF && d[3] == 0x51)) return TypeOfFile.JPEG2000;
            if (d[0] == 0xD0 && d[1] == 0xCF && d[2] == 0x11 && d[3] == 0xE0) return TypeOfFile.FPX;
            if (d[0] == 0x0A && d[1] <= 5 && d[2] == 1) return TypeOfFile.PCX;
            if (head.StartsWith("ISO-10303-21")) return TypeOfFile.SXF;
            // Only the first 256 bytes are searched for the root tag.
            if (head.Contains("<svg")) return TypeOfFile.SVG;
            // DXF text opens with group code 0 ahead of its first SECTION.
            if (head.TrimStart().StartsWith("0") && head.Contains("SECTION")) return TypeOfFile.DXF;
            return TypeOfFile.Unknown;
        }

        /// <summary>
        /// Plain byte search from the start: returns the first offset where every byte equals the
        /// tag's character codes, or -1 when none does or the data is shorter than the tag.
        /// </summary>
        private static int IndexOf(byte[] d, string tag)
        {
            for (int i = 0; i + tag.Length <= d.Length; i++)
            {
                int k = 0;
                while (k < tag.Length && d[i + k] == tag[k]) k++;
                if (k == tag.Length) return i;
            }
            return -1;
        }
        #endregion

        #region Probe
        /// <summary>Probes the file: type, size, dimensions, bits, dpi, pages and dates.</summary>
        public bool GetImageFileType(string fileName, int page)
        {
            // A null name becomes "", so ReadFile reports FileNotFound.
            byte[] data = ReadFile(fileName ?? "");
            return data != null && Probe(data, page);
        }

        public bool GetImageFileTypeFromRawData(byte[] data, int page)
        {
            ErrorStatus = Error.ERROR_NONE;
            if (data == null || data.Length == 0)
            {
                ErrorStatus = Error.NoImage;
                return false;
            }
            FileSize = data.Length;
            return Probe(data, page);
        }

        /// <summary>
        /// Runs the full decode only for what it leaves in FileType, the other File* properties and
        /// Exif, then frees the picture.
        /// </summary>
        private bool Probe(byte[] data, int page)
        {
            Image img = Decode(data, page);
            if (img == null)
            {
                return false;
            }
            img.Dispose();
            return true;
        }
        #endregion

        #region Raw data
        /// <summary>Reads the bytes of FileName into RawData without decoding them.</summary>
        public bool LoadRawDataFromFile()
        {
            // Goes through ReadFile, so FileSize, the dates, FilePath and FileExtension are
            // refreshed even though nothing is decoded.
            byte[] data = ReadFile(FileName);
            if (data == null)
            {
                return false;
            }
            RawData = data;
            return true;
        }

        public bool SaveRawDataToFile()
        {
            ErrorStatus = Error.ERROR_NONE;
            if (RawData == null)
            {
                ErrorStatus = Error.NoImage;
                return false;
            }
            return WriteFile(FileName, RawData);
        }

        public MemoryStream SaveRawDataToStream()
        {
            ErrorStatus = Error.ERROR_NONE;
            if (RawData == null)
            {
                ErrorStatus = Error.NoImage;
                return null;
            }
            // The MemoryStream wraps RawData without copying it and cannot grow past its length.
            return new MemoryStream(RawData);
        }

        public void LoadRawDataFromStream(MemoryStream strm)
        {
            ErrorStatus = Error.ERROR_NONE;
            if (strm == null)
            {
                ErrorStatus = Error.InvalidValue;
                return;
            }
            // ToArray copies the stream's whole content, whatever its Position.
            RawData = strm.ToArray();
        }

        private bool WriteFile(string name, byte[] data)
        {
            // name must not be null; callers pass FileName, which its setter keeps non-null.
            if (name.Length == 0)
            {
                ErrorStatus = Error.FileNotFound;
                return false;
            }
            try
            {
                // Creates the file or overwrites it whole.
                File.WriteAllBytes(name, data);
                return true;
            }
            catch (Exception)
            {
                ErrorStatus = Error.FileWriteError;
                return false;
            }
        }
        #endregion

        #region Save
        /// <summary>Writes img to FileName in the format of saveType (or of the name's extension).</summary>
        public bool SaveImageToFile(SaveFileType saveType, Image img)
        {
            ErrorStatus = Error.ERROR_NONE;
            SaveFileType fmt = SaveFormat(saveType, FileName);
            // Appending is chosen only for TIFF with TiffAppend set and an existing target;
            // otherwise an existing file is replaced by the new encoding.
            if (fmt == SaveFileType.TIFF && TiffAppend && File.Exists(FileName))
            {
                return AppendTiffImage(saveType, img);
            }
            // Encoding happens fully in memory before writing, so an encoder failure leaves an
            // existing target file untouched.
            byte[] data = Encode(fmt, img);
            return data != null && WriteFile(FileName, data);
        }

        /// <summary>Encodes img into RawData. RawData is null after a failure.</summary>
        public bool SaveImageToRawData(SaveFileType saveType, Image img)
        {
            ErrorStatus = Error.ERROR_NONE;
            // FileExtension is stored without its dot, so one is added for Path.GetExtension:
            // "png" becomes ".png" and picks PNG when saveType is NOT_DIALOG.
            SaveFileType fmt = SaveFormat(saveType, FileExtension.Length > 0 ? "." + FileExtension : FileName);
            RawData = Encode(fmt, img);
            return RawData != null;
        }

        /// <summary>Does nothing: every append is complete on disk. Kept for the web control.</summary>
        public bool CloseMultiTiff()
        {
            ErrorStatus = Error.ERROR_NONE;
            return true;
        }

        /// <summary>
        /// NOT_DIALOG means the format comes from the name; an explicit type wins. An unknown
        /// extension yields NOT_DIALOG again, which Encode answers with NotSupported.
        /// </summary>
        private static SaveFileType SaveFormat(SaveFileType type, string name)
        {
            if (type != SaveFileType.NOT_DIALOG)
            {
                return type;
            }
            // The extension is compared in lower case, so ".TIF" and ".tif" both give TIFF.
            switch (Path.GetExtension(name).ToLowerInvariant())
            {
                case ".bmp": case ".dib": return SaveFileType.BMP;
                case ".jpg": case ".jpeg": case ".jpe": case ".jfif": return SaveFileType.JPEG;
                case ".gif": return SaveFileType.GIF;
                case ".tif": case ".tiff": return SaveFileType.TIFF;
                case ".png": return SaveFileType.PNG;
                case ".jp2": case ".j2k": case ".jpc": return SaveFileType.JPEG2000;
                default: return SaveFileType.NOT_DIALOG;
            }
        }

        private byte[] Encode(SaveFileType fmt, Image img)
        {
            if (img == null)
            {
                ErrorStatus = Error.NoImage;
                return null;
            }
            try
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    switch (fmt)
                    {
                        case SaveFileType.BMP:
                            img.Save(ms, ImageFormat.Bmp);
                            break;
                        case SaveFileType.JPEG:
                            WriteJpeg(ms, img);
                            break;
                        case SaveFileType.TIFF:
                            WriteTiff(ms, new[] { img });
                            break;
                        case SaveFileType.JPEG2000:
                            WriteJpeg2000(ms, img);
                            break;
                        // Cases with guards are tried in order, so this one must stay above the
                        // plain GIF case: a multi-frame image with GifAnimation set takes the
                        // animated writer, and every other GIF goes through Prepare.
                        case SaveFileType.GIF when GifAnimation && FrameCount(img) > 1:
                            WriteAnimatedGif(ms, img);
                            break;
                        case SaveFileType.PNG:
                        case SaveFileType.GIF:
                            // Prepare works on a copy that is disposed after writing, so img
                            // itself is never made transparent or flattened.
                            using (Image tmp = Prepare(img, fmt))
                            {
                                if (fmt == SaveFileType.PNG && Interlace) WriteInterlacedPng(ms, tmp);
                                else tmp.Save(ms, fmt == SaveFileType.PNG ? ImageFormat.Png : ImageFormat.Gif);
                            }
                            break;
                        default:
                            ErrorStatus = Error.NotSupported;
                            return null;
                    }
                    // Copied out before the using disposes the stream.
                    return ms.ToArray();
                }
            }
            catch (Exception)
            {
                // A status set before the exception is kept; otherwise the failure reports
                // FileWriteError.
                if (ErrorStatus == Error.ERROR_NONE)
                {
                    ErrorStatus = Error.FileWriteError;
                }
                return null;
            }
        }

        /// <summary>
        /// Copy of img for PNG/GIF: the transparent colour made transparent when Transparent is set,
        /// and the alpha channel dropped for PNG when PngAlphaChannel is off.
        /// </summary>
        private Image Prepare(Image img, SaveFileType fmt)
        {
            // a one-frame indexed picture keeps its palette for GIF; the encoder would reduce a 32bpp copy again
            bool keep = fmt == SaveFileType.GIF && (img.PixelFormat & PixelFormat.Indexed) != 0 && FrameCount(img) == 1;
            // new Bitmap(img) makes a 32-bit ARGB copy, which MakeTransparent and the flattening
            // below can change without touching img.
            Bitmap bmp = keep ? (Bitmap)img.Clone() : new Bitmap(img);
            if (Transparent)
            {
                bmp.MakeTransparent(Color.FromArgb(TransparentRed, TransparentGreen, TransparentBlue));
            }
            if (fmt == SaveFileType.PNG && !PngAlphaChannel)
            {
                // Drawing onto white at 24 bits removes alpha: a half-transparent red pixel comes
                // out pink, and a fully transparent one comes out white.
                Bitmap rgb = new Bitmap(bmp.Width, bmp.Height, PixelFormat.Format24bppRgb);
                using (Graphics g = Graphics.FromImage(rgb))
                {
                    g.Clear(Color.White);
                    g.DrawImage(bmp, 0, 0, bmp.Width, bmp.Height);
                }
                bmp.Dispose();
                bmp = rgb;
            }
            return bmp;
        }

        /// <summary>Raises Progress; false when a handler asked to cancel (ErrorStatus Cancelled).</summary>
        private bool Report(int percent)
        {
            // The handler list is copied first, so a handler removed between the null test and the
            // call cannot leave a null delegate.
            ProgressEventHandler h = Progress;
            if (h == null)
            {
                return true;
            }
            ProgressEventArgs e = new ProgressEventArgs(percent);
            h(this, e);
            // All handlers share one arguments object, so the Cancel value left after the last
            // handler ran decides.
            if (e.Cancel)
            {
                ErrorStatus = Error.Cancelled;
            }
            return !e.Cancel;
        }
        #endregion

        #region Vector
        /// <summary>No raster-to-vector tracer exists here: answers null with NotSupported.</summary>
        public Image RasterToVector(IntPtr image, bool blackOnWhite, int tolerance, int timeOutSeconds)
        {
            ErrorStatus = Error.NotSupported;
            return null;
        }

        /// <summary>No vector (DXF) renderer exists here: answers null with NotSupported.</summary>
        public Image VectorToRaster(IntPtr image, int bitCount, bool dxfBlack, byte backRed, byte backGreen, byte backBlue)
        {
            ErrorStatus = Error.NotSupported;
            return null;
        }
        #endregion
    }
}
