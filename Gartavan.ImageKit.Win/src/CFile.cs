/*
 * Gives an ImageKit instance its file, raw-data, multipage TIFF, colour-plane, HTTP and FTP
 * operations by wrapping an IkFile, an Effect, an Http and an Ftp object, which the constructor
 * creates and routes to the kit's progress event. Most public operations follow one pattern:
 * return ERROR_LICENSED at once when kit.mb_Licensed is set, call the helper, copy the helper's
 * ErrorStatus into kit.er_ErrorStatus, and raise kit.OnError when the result is false. Loads put
 * the decoded image into the kit's single buffer when kit.m_nIndex is negative. Otherwise they use
 * the page slot at that index, after allocating the slot array if it is shorter than mc_MaxTiff.
 * Saves given a null image write the kit's current page, rescaled through ScaleImage and sometimes
 * flipped. Most properties pass straight through to the IkFile, and a few clamp or reject values
 * first.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.Windows.Forms;
using Gartavan.ImageKit.Win;

namespace Gartavan.ImageKit.Win
{
    /// <summary>
    /// One CFile is bound to the ImageKit passed to its constructor. Its methods read and write
    /// that kit's internal fields directly: error status, image buffers, page index, cursor and
    /// events. Every call here therefore changes the kit's state as a side effect.
    /// </summary>
    public class CFile : IDisposable
    {
        #region "Variables"
        /// <summary>
        /// Set once Dispose(bool) has run Release. A second Dispose call then returns without
        /// touching the fields that Release already nulled.
        /// </summary>
        private bool mb_Disposed;
        
        /// <summary>
        /// Length that the kit's multipage array mi_Image must reach before its slots are used.
        /// When kit.m_nIndex &gt;= 0, loads call kit.AllocMultiImageMem if mi_Image.Length is below
        /// 100. Saves and CheckImage treat a shorter array as no open multipage image and report
        /// ERROR_MULTITIFF_OPEN.
        /// </summary>
        private const int mc_MaxTiff = 100;

        /// <summary>
        /// Owning control. The operations use its error status, buffers, page index, cursor and
        /// events directly, and the three progress handlers forward to its OnProgress.
        /// </summary>
        internal ImageKit kit;
        /// <summary>
        /// Does the decoding, encoding, dialogs and raw-data I/O. Most properties read and write
        /// its members directly, and its ErrorStatus is copied into the kit after each call.
        /// </summary>
        internal IkFile nativeFile;
        
        /// <summary>
        /// Converts plugin-decoded images in the two load methods and splits or combines colour
        /// planes for the *BmpPlaneFile* methods. Its ErrorStatus becomes the kit's status after a
        /// split or combine.
        /// </summary>
        private Effect m_Effect;
        /// <summary>
        /// Transfer helpers for the Http* and Ftp* wrappers. Their settings are exposed through the
        /// Http* and Ftp* properties, and their progress events are forwarded to the kit.
        /// </summary>
        private Http m_Http;
        private Ftp m_Ftp;

        private OpenFileDialog mi_OpenFileDialog;
        private SaveFileDialog mi_SaveFileDialog;
        /// <summary>
        /// Chooses the source for FileXdpi and FileYdpi. It is false after an image load, so the
        /// kit image's resolution is used when kit.Image exists. It is true after raw data is
        /// loaded or saved, so the IkFile's own values are returned instead.
        /// </summary>
        private bool m_NotSaveorLoad;
        /// <summary>
        /// Cached copy of BackgroundPaint. When it is true, ScaleImage fills its canvas with the
        /// three cached background bytes below instead of white.
        /// </summary>
        private bool m_BackImage;

        /// <summary>
        /// Cached channels written by the Background* setters. ScaleImage combines them as red,
        /// green and blue with full alpha.
        /// </summary>
        private byte m_BackgroundBlue;
        private byte m_BackgroundGreen;
        private byte m_BackgroundRed;
		
		/// <summary>
		/// Both helpers are created in the constructor with this instance as their argument, and
		/// Release disposes them.
		/// </summary>
		private CExif m_Exif;
		private PdfFile  m_Pdf;
        #endregion

        #region "Method & constructor"
        /// <summary>
        /// nativeFile, Effect, Http and Ftp are created first, and their progress events are routed
        /// to the kit. CExif and PdfFile are built last, so they receive this instance after
        /// nativeFile already exists.
        /// </summary>
        public CFile(ImageKit ik)
        {
            nativeFile = new IkFile();
            m_Effect = new Effect();
            m_Http = new Http();
            m_Ftp = new Ftp();
            kit = ik;

            nativeFile.Progress += new ProgressEventHandler(OnIkFileProgress);
            m_Http.Progress += new ProgressEventHandler(OnHttpProgress);
            m_Ftp.Progress += new ProgressEventHandler(OnFtpProgress);
            m_Exif = new CExif(this);
            m_Pdf = new PdfFile(this);

            // The open dialog is set to an empty name, to existing files only and to a single
            // selection. The save dialog only gets an empty name.
            mi_OpenFileDialog = new OpenFileDialog();
            mi_OpenFileDialog.FileName = "";
            mi_OpenFileDialog.CheckFileExists = true;
            mi_OpenFileDialog.Multiselect = false;

            mi_SaveFileDialog = new SaveFileDialog();
            mi_SaveFileDialog.FileName = "";

            // FileXdpi and FileYdpi prefer the kit image's resolution until a raw-data load or
            // save sets this flag. WebIk starts off in the native object.
            m_NotSaveorLoad = false;
            nativeFile.WebIk = false;
        }

        /// <summary>
        /// Finalizer path. It is reached only when Dispose was never called, because Dispose
        /// suppresses finalization, so Release does not run twice through this route.
        /// </summary>
        ~CFile()
        {
            Release();
        }

        /// <summary>
        /// Runs Release the first time and then marks the instance, so later calls return at the
        /// guard.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (mb_Disposed)
            {
                return;
            }
            else
            {
                Release();
                mb_Disposed = true;
            }
        }

        /// <summary>
        /// Releases through Dispose(true) and then removes the object from finalization, so the
        /// finalizer does not repeat Release.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }


        /// <summary>
        /// Disposes the Exif and PDF helpers behind null checks and then drops every helper
        /// reference. After this, members that dereference nativeFile, m_Http or m_Ftp throw
        /// NullReferenceException, and Exif and Pdf return null.
        /// </summary>
        private void Release()
        {            
			if(m_Pdf != null){
				m_Pdf.Dispose();
			}
			m_Pdf = null;
			if(m_Exif != null){
				m_Exif.Dispose();
			}
			m_Exif = null;
            nativeFile = null;
            m_Effect = null;
            m_Http = null;
            m_Ftp = null;
        }

		/// <summary>
		/// Hidden from the property grid. It returns the CExif built in the constructor, or null
		/// after Release.
		/// </summary>
		[Browsable(false)]
        public CExif Exif
        {
            get
            {
                return m_Exif;
            }
        }
		[Browsable(false)]
        public PdfFile Pdf
        {
            get
            {
                return m_Pdf;
            }
        }
        #endregion

        #region "Properties"
        public bool MinIsBlack
        {
            get
            {
                return nativeFile.MinIsBlack;
            }
            set
            {
                nativeFile.MinIsBlack = value;
            }
        }
        /// <summary>
        /// Write-only. The value goes to the IkFile and is cached in m_BackImage, because
        /// ScaleImage reads the cached copy. A chained assignment stores the assigned value itself
        /// in both places, whatever the native getter would return later.
        /// </summary>
        public bool BackgroundPaint
        {
            set
            {
                m_BackImage = nativeFile.BackgroundPaint = value;
            }
        }
        /// <summary>
        /// Same write-through caching as BackgroundPaint. The green and red setters below do the
        /// same, and ScaleImage builds its fill colour from the three cached bytes.
        /// </summary>
        public byte BackgroundBlue
        {
            set
            {
                m_BackgroundBlue = nativeFile.BackgroundBlue = value;
            }
        }
        public byte BackgroundGreen
        {
            set
            {
                m_BackgroundGreen = nativeFile.BackgroundGreen = value;
            }
        }
        public byte BackgroundRed
        {
            set
            {
                m_BackgroundRed = nativeFile.BackgroundRed = value;
            }
        }
        public string Comment
        {
            get
            {
                return nativeFile.Comment;
            }
            set
            {
                nativeFile.Comment = value;
            }
        }
        /// <summary>
        /// The creation, last-access and last-write time parts are read-only values taken from the
        /// IkFile. CFile never writes them, so they change only through the native object.
        /// </summary>
        public int CreationTimeDay
        {
            get
            {
                return nativeFile.CreationTimeDay;
            }
        }
        public int CreationTimeHour
        {
            get
            {
                return nativeFile.CreationTimeHour;
            }
        }
        public int CreationTimeMinute
        {
            get
            {
                return nativeFile.CreationTimeMinute;
            }
        }
        public int CreationTimeMonth
        {
            get
            {
                return nativeFile.CreationTimeMonth;
            }
        }
        public int CreationTimeSecond
        {
            get
            {
                return nativeFile.CreationTimeSecond;
            }
        }
        public int CreationTimeYear
        {
            get
            {
                return nativeFile.CreationTimeYear;
            }
        }
        public int FileBitCount
        {
            get
            {
                return nativeFile.FileBitCount;
            }
        }
        public string FileExtension
        {
            // Extension name of file
            get
            {
                return nativeFile.FileExtension;
            }
            set
            {
                nativeFile.FileExtension = value;
            }
        }
        public int FileHeight
        {
            get
            {
                return nativeFile.FileHeight;
            }
        }
        public int FileImageSize
        {
            get
            {
                return nativeFile.FileImageSize;
            }
        }
        public int FileMaxPage
        {
            get
            {
                return nativeFile.FileMaxPage;
            }
            set
            {
                nativeFile.FileMaxPage = value;
            }
        }
        public string FileName
        {
            // File Name of being served
            get
            {
                return nativeFile.FileName;
            }
            set
            {
                // The value is assigned first and then normalised. If the native object reports
                // null or an empty string, it is set to "", so LoadImageFromFile's comparison with
                // "" sees one form for "no file".
                nativeFile.FileName = value;

                if ((nativeFile.FileName == null) || (nativeFile.FileName.Length == 0))
                {
                    nativeFile.FileName = "";
                }
            }
        }
        public string FilePath
        {
            get
            {
                return nativeFile.FilePath;
            }
            set
            {
                nativeFile.FilePath = value;
            }
        }
        public int FileSize
        {
            get
            {
                return nativeFile.FileSize;
            }
        }
        /// <summary>
        /// The native file type is cast to TypeOfFile. A native value with no named member still
        /// casts, because C# enums allow any underlying value.
        /// </summary>
        public TypeOfFile FileType
        {
            // FileType being served
            get
            {
                return (TypeOfFile)nativeFile.FileType;
            }
        }
        public int FileWidth
        {
            get
            {
                return nativeFile.FileWidth;
            }
        }
        public int FileWidthByte
        {
            get
            {
                return nativeFile.FileWidthByte;
            }
        }
        /// <summary>
        /// Uses the kit's in-memory image resolution unless there is no image or the last transfer
        /// was raw data. The float resolution is truncated toward zero, so 96.9 dpi reads as 96 and
        /// 299.5 as 299.
        /// </summary>
        public int FileXdpi
        {
            get
            {
                if ((kit.Image == null) || m_NotSaveorLoad)
                {
                    return nativeFile.FileXdpi;
                }
                else
                {
                    return (int)kit.Image.HorizontalResolution;
                }
            }
        }
        /// <summary>
        /// Same source choice as FileXdpi, using the vertical resolution.
        /// </summary>
        public int FileYdpi
        {
            get
            {
                if ((kit.Image == null) || m_NotSaveorLoad)
                {
                    return nativeFile.FileYdpi;
                }
                else
                {
                    return (int)kit.Image.VerticalResolution;
                }
            }
        }
        /// <summary>
        /// The FTP settings live on the Ftp helper, and each accessor forwards to it. Changes apply
        /// to the later Ftp* calls made through this instance.
        /// </summary>
        public ICredentials FtpCredentials
        {
            get
            {
                return m_Ftp.Credentials;
            }
            set
            {
                m_Ftp.Credentials = value;
            }
        }
        public IWebProxy FtpProxy
        {
            get
            {
                return m_Ftp.Proxy;
            }
            set
            {
                m_Ftp.Proxy = value;
            }
        }
        public bool FtpPassive
        {
            get
            {
                return m_Ftp.Passive;
            }
            set
            {
                m_Ftp.Passive = value;
            }
        }
        public FtpStatusCode FtpStatusCode
        {
            get
            {
                return m_Ftp.StatusCode;
            }
        }
        public int FtpTimeout
        {
            get
            {
                return m_Ftp.Timeout;
            }
            set
            {
                m_Ftp.Timeout = value;
            }
        }
        public bool GifAnimation
        {
            get
            {
                return nativeFile.GifAnimation;
            }
            set
            {
                nativeFile.GifAnimation = value;
            }
        }
        public int GifAnimationDelay
        {
            get
            {
                return nativeFile.GifAnimationDelay;
            }
            set
            {
                // Negative delays are clamped before they reach the IkFile: -40 is stored as 0,
                // and 0 or above passes unchanged.
                if (value < 0)
                {
                    value = 0;
                }

                nativeFile.GifAnimationDelay = value;
            }
        }
        /// <summary>
        /// The HTTP settings forward to the Http helper that the Http* wrapper methods below call.
        /// </summary>
        public ICredentials HttpCredentials
        {
            get
            {
                return m_Http.Credentials;
            }
            set
            {
                m_Http.Credentials = value;
            }
        }
        public WebHeaderCollection HttpHeaders
        {
            get
            {
                return m_Http.Headers;
            }
            set
            {
                m_Http.Headers = value;
            }
        }
        public string HttpMethod
        {
            get
            {
                return m_Http.Method;
            }
            set
            {
                m_Http.Method = value;
            }
        }

        public IWebProxy HttpProxy
        {
            get
            {
                return m_Http.Proxy;
            }
            set
            {
                m_Http.Proxy = value;
            }
        }

        public HttpStatusCode HttpStatusCode
        {
            // Server Return Status
            get
            {
                return m_Http.StatusCode;
            }
        }
        public int HttpTimeout
        {
            get
            {
                return m_Http.Timeout;
            }
            set
            {
                m_Http.Timeout = value;
            }
        }
        public string HttpUserAgent
        {
            get
            {
                return m_Http.UserAgent;
            }
            set
            {
                m_Http.UserAgent = value;
            }
        }
        public bool Interlace
        {
            get
            {
                return nativeFile.Interlace;
            }
            set
            {
                nativeFile.Interlace = value;
            }
        }
        /// <summary>
        /// The JPEG 2000 encoder settings pass through unchanged. CFile checks none of them, so any
        /// range rules belong to the IkFile.
        /// </summary>
        public int JPEG2000CodeBlockHeight
        {
            get
            {
                return nativeFile.JPEG2000CodeBlockHeight;
            }
            set
            {
                nativeFile.JPEG2000CodeBlockHeight = value;
            }
        }
        public int JPEG2000CodeBlockWidth
        {
            get
            {
                return nativeFile.JPEG2000CodeBlockWidth;
            }
            set
            {
                nativeFile.JPEG2000CodeBlockWidth = value;
            }
        }
        public int JPEG2000NumResLevel
        {
            get
            {
                return nativeFile.JPEG2000NumResLevel;
            }
            set
            {
                nativeFile.JPEG2000NumResLevel = value;
            }
        }
        public int JPEG2000PrecinctHeight
        {
            get
            {
                return nativeFile.JPEG2000PrecinctHeight;
            }
            set
            {
                nativeFile.JPEG2000PrecinctHeight = value;
            }
        }
        public int JPEG2000PrecinctWidth
        {
            get
            {
                return nativeFile.JPEG2000PrecinctWidth;
            }
            set
            {
                nativeFile.JPEG2000PrecinctWidth = value;
            }
        }
        public bool JPEG2000Reversible
        {
            get
            {
                return nativeFile.JPEG2000Reversible;
            }
            set
            {
                nativeFile.JPEG2000Reversible = value;
            }
        }
        public double JPEG2000Size
        {
            get
            {
                return nativeFile.JPEG2000Size;
            }
            set
            {
                nativeFile.JPEG2000Size = value;
            }
        }
        public int JPEG2000TileHeight
        {
            get
            {
                return nativeFile.JPEG2000TileHeight;
            }
            set
            {
                nativeFile.JPEG2000TileHeight = value;
            }
        }
        public int JPEG2000TileWidth
        {
            get
            {
                return nativeFile.JPEG2000TileWidth;
            }
            set
            {
                nativeFile.JPEG2000TileWidth = value;
            }
        }
        public int JpegQuality
        {
            get
            {
                return nativeFile.JpegQuality;
            }
            set
            {
                // Values outside 0..100 are dropped rather than clamped. Setting 150 or -1 leaves
                // the previous quality in place and sets no error status.
                if ((value >= 0) && (value <= 100))
                {
                    nativeFile.JpegQuality = value;
                }
            }
        }
        public JpegSubsamplingKind JpegSubsampling
        {
            get
            {
                return nativeFile.JpegSubsamp;
            }
            set
            {
                // Unlike JpegQuality, out-of-range subsampling values are clamped. Values below 0
                // become 0 and values above 2 become 2, so (JpegSubsamplingKind)5 is stored as 2.
                if (value < (JpegSubsamplingKind)0)
                {
                    value = (JpegSubsamplingKind)0;
                }

                if (value > (JpegSubsamplingKind)2)
                {
                    value = (JpegSubsamplingKind)2;
                }

                nativeFile.JpegSubsamp = value;
            }
        }
        public int LastAccessTimeDay
        {
            get
            {
                return nativeFile.LastAccessTimeDay;
            }
        }
        public int LastAccessTimeHour
        {
            get
            {
                return nativeFile.LastAccessTimeHour;
            }
        }
        public int LastAccessTimeMinute
        {
            get
            {
                return nativeFile.LastAccessTimeMinute;
            }
        }
        public int LastAccessTimeMonth
        {
            get
            {
                return nativeFile.LastAccessTimeMonth;
            }
        }
        public int LastAccessTimeSecond
        {
            get
            {
                return nativeFile.LastAccessTimeSecond;
            }
        }
        public int LastAccessTimeYear
        {
            get
            {
                return nativeFile.LastAccessTimeYear;
            }
        }
        public int LastWriteTimeDay
        {
            get
            {
                return nativeFile.LastWriteTimeDay;
            }
        }
        public int LastWriteTimeHour
        {
            get
            {
                return nativeFile.LastWriteTimeHour;
            }
        }
        public int LastWriteTimeMinute
        {
            get
            {
                return nativeFile.LastWriteTimeMinute;
            }
        }
        public int LastWriteTimeMonth
        {
            get
            {
                return nativeFile.LastWriteTimeMonth;
            }
        }
        public int LastWriteTimeSecond
        {
            get
            {
                return nativeFile.LastWriteTimeSecond;
            }
        }
        public int LastWriteTimeYear
        {
            get
            {
                return nativeFile.LastWriteTimeYear;
            }
        }
        public int LoadPage
        {
            // Page No of Loaded From Multipage Tiff
            get
            {
                return nativeFile.LoadPage;
            }
            set
            {
                // Negative page numbers are ignored and the previous page is kept.
                // GetImageFileType and GetImageFileTypeFromRawData also pass this value to the
                // native type check.
                if (value >= 0)
                {
                    nativeFile.LoadPage = value;
                }
            }
        }
        public bool PngAlphaChannel
        {
            get
            {
                return nativeFile.PngAlphaChannel;
            }
            set
            {
                nativeFile.PngAlphaChannel = value;
            }
        }
        /// <summary>
        /// Byte buffer shared by the raw-data operations. LoadImageFromRawData decodes it,
        /// GetImageFileTypeFromRawData inspects it, and SaveImageToRawData sets it to null when its
        /// encode fails.
        /// </summary>
        public byte[] RawData
        {
            // Raw data buffer
            get
            {
                return nativeFile.RawData;
            }
            set
            {
                nativeFile.RawData = value;
            }
        }
        public bool TiffAppend
        {
            get
            {
                return false;
            }
            set
            {
            }
        }
        public TiffColorSpaceKind TiffColorSpace
        {
            get
            {
                return nativeFile.TiffColorSpace;
            }
            set
            {
                nativeFile.TiffColorSpace = value;
            }
        }
        public bool TiffSaveOneStrip
        {
            get
            {
                return nativeFile.TiffSaveOneStrip;
            }
            set
            {
                nativeFile.TiffSaveOneStrip = value;
            }
        }
        public bool Transparent
        {
            get
            {
                return nativeFile.Transparent;
            }
            set
            {
                nativeFile.Transparent = value;
            }
        }
        public byte TransparentBlue
        {
            get
            {
                return nativeFile.TransparentBlue;
            }
            set
            {
                if (value < 0)
                {
                    value = 0;
                }

                if (value > 255)
                {
                    value = 255;
                }

                nativeFile.TransparentBlue = value;
            }
        }
        public byte TransparentGreen
        {
            get
            {
                return nativeFile.TransparentGreen;
            }
            set
            {
                if (value < 0)
                {
                    value = 0;
                }

                if (value > 255)
                {
                    value = 255;
                }

                nativeFile.TransparentGreen = value;
            }
        }
        public byte TransparentRed
        {
            get
            {
                return nativeFile.TransparentRed;
            }
            set
            {
                if (value < 0)
                {
                    value = 0;
                }

                if (value > 255)
                {
                    value = 255;
                }

                nativeFile.TransparentRed = value;
            }
        }
        public int VectorHeight
        {
            get
            {
                return nativeFile.VectorHeight;
            }
            set
            {
                // Negative sizes are clamped to 0, so -10 is stored as 0. VectorWidth below does
                // the same.
                if (value < 0)
                {
                    value = 0;
                }

                nativeFile.VectorHeight = value;
            }
        }
        public int VectorWidth
        {
            get
            {
                return nativeFile.VectorWidth;
            }
            set
            {
                if (value < 0)
                {
                    value = 0;
                }

                nativeFile.VectorWidth = value;
            }
        }
        
        public bool ExifAutoRotate
        {
            get
            {
                return nativeFile.ExifAutoRotate;
            }
            set
            {
                nativeFile.ExifAutoRotate = value;
            }
        }
        #endregion

        #region "File Dialog"
        /// <summary>
        /// Shows the IkFile's open dialog. The kit's m_nPage is reset to 0 before the dialog opens,
        /// whatever its outcome. A non-empty path becomes FileName and sets kit.mb_FileChagned. An
        /// empty path copies the native status and raises OnError.
        /// </summary>
        public bool OpenFileDialog()
        {
            bool tb_OpenFileDialog = false;

            if (kit.mb_Licensed)
            {
                kit.er_ErrorStatus = Error.ERROR_LICENSED;
                return false;
            }

            kit.m_nPage = 0;

            string tsz_Path = nativeFile.OpenFileDialog();
            if (tsz_Path == "")
            {
                kit.er_ErrorStatus = nativeFile.ErrorStatus;
                kit.OnError(kit.er_ErrorStatus);
            }
            else
            {
                nativeFile.FileName = tsz_Path;
                tb_OpenFileDialog = true;
                kit.mb_FileChagned = true;
            }

            return tb_OpenFileDialog;
        }

        /// <summary>
        /// Same flow as OpenFileDialog, but a chosen path only sets FileName and leaves
        /// kit.mb_FileChagned alone.
        /// </summary>
        public bool SaveFileDialog()
        {
            bool tb_SaveFileDialog = false;

            if (kit.mb_Licensed)
            {
                kit.er_ErrorStatus = Error.ERROR_LICENSED;
                return false;
            }

            kit.m_nPage = 0;

            string tsz_Path = nativeFile.SaveFileDialog();
            if (tsz_Path == "")
            {
                kit.er_ErrorStatus = nativeFile.ErrorStatus;
                kit.OnError(kit.er_ErrorStatus);
            }
            else
            {
                nativeFile.FileName = tsz_Path;
                tb_SaveFileDialog = true;
            }

            return tb_SaveFileDialog;
        }
        #endregion

        #region "File IO"

        /// <summary>
        /// Hidden from the editor. The LoadType argument is not used, and the parameterless load
        /// runs.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool LoadImageFromFile(LoadFileType LoadType)
        {
            return LoadImageFromFile();
        }
        /// <summary>
        /// Loads FileName through the IkFile and stores the result in the kit's current buffer. It
        /// returns true only when a non-null image was decoded and the kit's store call accepted
        /// it. Every failure after the two gates raises OnError with kit.er_ErrorStatus.
        /// </summary>
        public bool LoadImageFromFile()
        {
            bool tb_LoadImageFromFile = false;
            bool tb_ImageServed = false;
            Image ti_Image = null;

            if (kit.mb_Licensed)
            {
                kit.er_ErrorStatus = Error.ERROR_LICENSED;
                return false;
            }

            // A running background operation is refused with the same ERROR_LICENSED status as the
            // gate above, and no event is raised.
            if (kit.mb_RunWorkerAsync)
            {
                kit.er_ErrorStatus = Error.ERROR_LICENSED;
                return false;
            }

            // The wait cursor and a cleared status are set here. The cursor is set back to
            // kit.mr_IconCursor near the end, but the two early returns above leave it unchanged.
            kit.mb_OperationDone = false;
            kit.Cursor = Cursors.WaitCursor;
            kit.er_ErrorStatus = Error.ERROR_NONE;

            // The same FileEventArgs, built from FileName before loading, goes to both FileLoad
            // and FileLoaded. FileLoad is raised before the empty-name check.
            FileEventArgs args = new FileEventArgs(nativeFile.FileName);
            kit.OnFileLoad(args);

            // With an empty FileName nothing is decoded or stored. ti_Image stays null, FileLoaded
            // is not raised, and the method ends in the failure branch with the ERROR_NONE status
            // set above.
            if (nativeFile.FileName != "")
            {
                // 파일을 읽음...
                try
                {
                    ti_Image = nativeFile.LoadImageFromFile();
                    
                    // Copied before the plugin conversion, so a native error status is kept even
                    // if the conversion below throws.
                    kit.er_ErrorStatus = nativeFile.ErrorStatus;
                    
                    // 이미지 변환 Effect 를 위한 코드
                    if (nativeFile.UsingPlugin)
                    {
                        // Images decoded through a plugin are normalised. An 8bpp indexed image is
                        // copied into a new Bitmap and run through Effect.ConvertColor with the
                        // fixed arguments shown, and the Effect's destination image becomes the
                        // result.
                        if (ti_Image.PixelFormat == System.Drawing.Imaging.PixelFormat.Format8bppIndexed)
                        {
                            ti_Image = new Bitmap(ti_Image);
                            m_Effect.SourceImage = ti_Image;
                            m_Effect.ConvertColor(80, false, true, 0);
                            ti_Image = m_Effect.DestinationImage;
                        }
                        else
                        {
                            // Any other format is drawn at the origin onto a new 24bpp RGB bitmap,
                            // which has no alpha channel. The new bitmap starts as all zero bytes,
                            // so transparent pixels end up blended over black.
                            using (Bitmap tb_BackImage = new Bitmap(ti_Image.Width, ti_Image.Height,
                                System.Drawing.Imaging.PixelFormat.Format24bppRgb))
                            {
                                using (Graphics tg_Graphics = Graphics.FromImage(tb_BackImage))
                                {
                                    tg_Graphics.DrawImage(ti_Image, 0, 0);
                                    // Cloned before the using blocks dispose tb_BackImage, so the
                                    // result outlives them.
                                    ti_Image = (Image)tb_BackImage.Clone();
                                }
                            }
                        }
                    }
                    // Records in a kit flag whether the result is 16bpp RGB 5-6-5. A null decode
                    // result throws here at the latest, so the catch below also covers a native
                    // load that returned null without throwing.
                    if (ti_Image.PixelFormat == System.Drawing.Imaging.PixelFormat.Format16bppRgb565)
                    {
                        kit.mb_Format16bpp565Enabled = true;
                    }
                    else
                    {
                        kit.mb_Format16bpp565Enabled = false;
                    }
                }
                catch
                {
                    // Any exception discards the image. ERROR_FILE_OPEN is set only while
                    // kit.ErrorStatus still reads ERROR_NONE, so a status copied from the IkFile
                    // before the throw is kept.
                    ti_Image = null;
                    if (kit.ErrorStatus == Error.ERROR_NONE)
                    {
                        kit.er_ErrorStatus = Error.ERROR_FILE_OPEN;
                    }
                }

                // Buffer 에 Image 를 저장
                kit.mb_VectorEnabled = false;
                // Runs even when decoding failed, so the flags are reset and a null image is
                // passed to the store calls below.
                kit.mb_ImageMemLocated = true;
                
                // Switches FileXdpi and FileYdpi back to the kit image's resolution.
                m_NotSaveorLoad = false;
                // A negative kit.m_nIndex selects the single image buffer. Otherwise the page slot
                // at that index is written, after the slot array is allocated if it is shorter
                // than mc_MaxTiff.
                if (kit.m_nIndex < 0)
                {
                    tb_ImageServed = kit.StoreMemImage(ti_Image);
                }
                else
                {
                    if (kit.mi_Image.Length < mc_MaxTiff)
                    {
                        kit.AllocMultiImageMem();
                    }
                    tb_ImageServed = kit.StoreMultiImage(ti_Image, kit.m_nIndex);
                }

                // Raised whenever a file name was present, whether or not the decode or the store
                // succeeded.
                kit.OnFileLoaded(args);
            }

            // The non-short-circuit & gives the same result as && for two bools. On success the
            // kit's mi_PointX and mi_PointY are reset to 0, and on failure OnError carries the
            // status gathered above.
            if ((ti_Image != null) & tb_ImageServed)
            {
                kit.mi_PointX = 0;
                kit.mi_PointY = 0;
                tb_LoadImageFromFile = true;
            }
            else
            {
                tb_LoadImageFromFile = false;
                kit.OnError(kit.er_ErrorStatus);
            }
            kit.Cursor = kit.mr_IconCursor;

            return tb_LoadImageFromFile;
        }

        /// <summary>
        /// Same forwarding as the hidden LoadImageFromFile overload: LoadType is not used.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool LoadImageFromRawData(LoadFileType LoadType)
        {
            return LoadImageFromRawData();
        }
        /// <summary>
        /// Decodes RawData instead of a file, with the same gates, plugin normalisation and storage
        /// as LoadImageFromFile. It sets no wait cursor, leaves kit.mb_ImageMemLocated and the
        /// 16bpp-565 flag alone, and does not reset mi_PointX or mi_PointY.
        /// </summary>
        public bool LoadImageFromRawData()
        {
            bool tb_LoadImageFromRawData = false;
            bool tb_ImageServed = false;
            Image ti_Image = null;

            if (kit.mb_Licensed)
            {
                kit.er_ErrorStatus = Error.ERROR_LICENSED;
                return false;
            }

            if (kit.mb_RunWorkerAsync)
            {
                kit.er_ErrorStatus = Error.ERROR_LICENSED;
                return false;
            }

            kit.mb_OperationDone = false;
            kit.er_ErrorStatus = Error.ERROR_NONE;

            FileEventArgs args = new FileEventArgs(nativeFile.FileName);
            kit.OnFileLoad(args);

            // Only null is rejected here. An empty but non-null array still goes to the decoder,
            // and its failure is handled by the catch.
            if (RawData != null)
            {
                // 파일을 읽음...
                m_NotSaveorLoad = false;
                try
                {
                    ti_Image = nativeFile.LoadImageFromRawData();
                    
                    // Copied before the conversion for the same reason as in LoadImageFromFile: a
                    // native status survives an exception thrown by the plugin branch.
                    kit.er_ErrorStatus = nativeFile.ErrorStatus;
                    
                    // 이미지 변환 Effect 를 위한 코드
                    if (nativeFile.UsingPlugin)
                    {
                        if (ti_Image.PixelFormat == System.Drawing.Imaging.PixelFormat.Format8bppIndexed)
                        {
                            ti_Image = new Bitmap(ti_Image);
                            m_Effect.SourceImage = ti_Image;
                            m_Effect.ConvertColor(80, false, true, 0);
                            ti_Image = m_Effect.DestinationImage;
                        }
                        else
                        {
                            // The two stacked using statements dispose the Graphics first and the
                            // bitmap second. The clone is taken before either is released.
                            using (Bitmap tb_BackImage = new Bitmap(ti_Image.Width, ti_Image.Height,
                                System.Drawing.Imaging.PixelFormat.Format24bppRgb))
                            using (Graphics tg_Graphics = Graphics.FromImage(tb_BackImage))
                            {
                                tg_Graphics.DrawImage(ti_Image, 0, 0);
                                ti_Image = (Image)tb_BackImage.Clone();
                            }
                        }
                    }
                }
                catch
                {
                    // Discards the image. As in LoadImageFromFile, ERROR_FILE_OPEN replaces only
                    // an ERROR_NONE status.
                    ti_Image = null;
                    if (kit.ErrorStatus == Error.ERROR_NONE)
                    {
                        kit.er_ErrorStatus = Error.ERROR_FILE_OPEN;
                    }
                }

                // Buffer 에 Image 를 저장
                kit.mb_VectorEnabled = false;

                if (kit.m_nIndex < 0)
                {
                    tb_ImageServed = kit.StoreMemImage(ti_Image);
                }
                else
                {
                    if (kit.mi_Image.Length < mc_MaxTiff)
                    {
                        kit.AllocMultiImageMem();
                    }
                    tb_ImageServed = kit.StoreMultiImage(ti_Image, kit.m_nIndex);
                }

                kit.OnFileLoaded(args);
            }
            else
            {
                // With RawData null, the current slot is cleared instead of decoded. The single
                // buffer receives null, or the page slot is set to null and then stored as null.
                // The method then fails with OnError, and FileLoaded is not raised.
                if (kit.m_nIndex < 0)
                {
                    kit.StoreMemImage(null);
                }
                else
                {
                    if (kit.mi_Image.Length < mc_MaxTiff)
                    {
                        kit.AllocMultiImageMem();
                    }
                    kit.mi_Image[kit.m_nIndex] = null;
                    kit.StoreMultiImage(null, kit.m_nIndex);
                }
                tb_ImageServed = false;
            }

            // A decode that returned null without throwing also fails here, because ti_Image is
            // checked together with tb_ImageServed.
            if ((ti_Image != null) & tb_ImageServed)
            {
                tb_LoadImageFromRawData = true;
            }
            else
            {
                tb_LoadImageFromRawData = false;
                kit.OnError(kit.er_ErrorStatus);
            }

            return tb_LoadImageFromRawData;
        }

        /// <summary>
        /// Resolves the image that a save should write. A non-null argument is returned as is. With
        /// null, the kit's current page is used: the single buffer, taken directly at mi_Scale 1
        /// and rescaled otherwise, or the page slot, taken directly when mi_ImageMemLocated marks
        /// it with 1 and rescaled otherwise. It returns null, with er_ErrorStatus set, when no
        /// usable page exists.
        /// </summary>
        private Image CheckImage(Image Img)
        {
            Image lpImg = null;

            if (Img == null)
            {
                try
                {
                    if (kit.m_nIndex < 0)
                    {
                        if (kit.mi_Scale == 1)
                        {
                            lpImg = kit.mi_MemImage;
                        }
                        else
                        {
                            // Height is passed before width, matching ScaleImage's parameter
                            // order. ScaleImage returns a new bitmap, so the stored image is not
                            // altered.
                            lpImg = ScaleImage(kit.mi_MemImage, kit.mi_PageHeight, kit.mi_PageWidth);
                        }
                    }
                    else if (kit.mi_Image.Length < mc_MaxTiff)
                    {
                        // A page index with a slot array shorter than mc_MaxTiff means no
                        // multipage image is allocated, so there is nothing to save.
                        kit.er_ErrorStatus = Error.ERROR_MULTITIFF_OPEN;
                        lpImg = null;
                    }
                    else if (kit.mi_ImageMemLocated[kit.m_nIndex] == 1)
                    {
                        // A slot flagged 1 is written at its stored size. Any other flag value
                        // rescales it with that page's entries in the per-page height and width
                        // arrays.
                        lpImg = kit.mi_Image[kit.m_nIndex];
                    }
                    else
                    {
                        lpImg = ScaleImage(kit.mi_Image[kit.m_nIndex],
                            kit.mi_MultiPageHeight[kit.m_nIndex],
                            kit.mi_MultiPageWidth[kit.m_nIndex]);
                    }
                    
                    // Rotate180FlipX is the same as a flip about the horizontal axis: pixel (x, y)
                    // moves to (x, H-1-y). RotateFlip works in place, so a stored page that was not
                    // scaled is copied first and the kit's stored page stays as it is. The cast
                    // throws for an image that is not a Bitmap, and the catch below reports that as
                    // ERROR_IMAGE_SAVE.
                    if ((kit.mi_Scale >= 2) && kit.mb_HalfScaleDraftEnabled)
                    {
                        if ((kit.m_nIndex >= 0) && (lpImg == kit.mi_Image[kit.m_nIndex]))
                        {
                            lpImg = (Image)lpImg.Clone();
                        }
                        ((Bitmap) lpImg).RotateFlip(RotateFlipType.Rotate180FlipX);
                    }
                }
                catch
                {
                    // Failures while picking or scaling the page, such as an index outside the
                    // arrays, end here as well, and the null result makes the caller return false.
                    kit.er_ErrorStatus = Error.ERROR_IMAGE_SAVE;
                    lpImg = null;
                }
            }
            else
            {
                lpImg = Img;
            }

            return lpImg;
        }

        /// <summary>
        /// Writes img to FileName through the IkFile, or writes the kit's current page when img is
        /// null. FileSaved follows only when the native call returns without throwing. OnError is
        /// raised only when the native call returns false.
        /// </summary>
        public bool SaveImageToFile(SaveFileType saveType, Image img)
        {
            bool tb_SaveImageToFile = false;

            if (kit.mb_Licensed)
            {
                kit.er_ErrorStatus = Error.ERROR_LICENSED;
                return false;
            }

            // Raise the event with the same parameters
            FileEventArgs args = new FileEventArgs(nativeFile.FileName);
            // FileSave is raised before CheckImage, so it fires even when no image can be resolved
            // and the method returns false.
            kit.OnFileSave(args);

            Image lpImg = CheckImage(img);

            // CheckImage has already set er_ErrorStatus. This path raises neither FileSaved nor
            // OnError.
            if (lpImg == null)
            {
                return false;
            }

            nativeFile.CurrentPath = "";

            try
            {
                // The native result and status are taken together. When the native call throws,
                // neither is assigned, and the catch decides the status.
                tb_SaveImageToFile = nativeFile.SaveImageToFile(saveType, lpImg);
                kit.er_ErrorStatus = nativeFile.ErrorStatus;
            }
            catch
            {
                // An existing ERROR_NONENOTIFY status is kept, and any other status becomes
                // ERROR_IMAGE_SAVE. This path returns false without FileSaved or OnError.
                if (kit.er_ErrorStatus != Error.ERROR_NONENOTIFY)
                {
                    kit.er_ErrorStatus = Error.ERROR_IMAGE_SAVE;
                }
                return false;
            }

            // Raised after any native return, successful or not, and before OnError.
            kit.OnFileSaved(args);

            if (!tb_SaveImageToFile)
            {
                kit.OnError(kit.er_ErrorStatus);
            }

            return tb_SaveImageToFile;
        }

        /// <summary>
        /// Same event and error flow as SaveImageToFile, with the resolved image passed to the
        /// IkFile's AppendTiffImage together with saveType.
        /// </summary>
        public bool AppendTiffImage(SaveFileType saveType, Image img)
        {
            bool tb_AppendTiffImage = false;

            if (kit.mb_Licensed)
            {
                kit.er_ErrorStatus = Error.ERROR_LICENSED;
                return false;
            }

            // Raise the event with the same parameters
            FileEventArgs args = new FileEventArgs(nativeFile.FileName);
            kit.OnFileSave(args);

            Image lpImg = CheckImage(img);

            if (lpImg == null)
            {
                return false;
            }

            nativeFile.CurrentPath = "";
            try
            {
                tb_AppendTiffImage = nativeFile.AppendTiffImage(saveType, lpImg);
                kit.er_ErrorStatus = nativeFile.ErrorStatus;
            }
            catch
            {
                if (kit.er_ErrorStatus != Error.ERROR_NONENOTIFY)
                {
                    kit.er_ErrorStatus = Error.ERROR_IMAGE_SAVE;
                }
                return false;
            }

            kit.OnFileSaved(args);

            if (!tb_AppendTiffImage)
            {
                kit.OnError(kit.er_ErrorStatus);
            }

            return tb_AppendTiffImage;
        }

        /// <summary>
        /// Same flow again. The page argument reaches the IkFile unchecked, so any range rule for
        /// page is applied there.
        /// </summary>
        public bool InsertPageIntoMultipageTiff(SaveFileType saveType, Image img, int page)
        {
            bool tb_InsertPageIntoMultipageTiff = false;

            if (kit.mb_Licensed)
            {
                kit.er_ErrorStatus = Error.ERROR_LICENSED;
                return false;
            }

            // Raise the event with the same parameters
            FileEventArgs args = new FileEventArgs(nativeFile.FileName);
            kit.OnFileSave(args);

            Image lpImg = CheckImage(img);

            if (lpImg == null)
            {
                return false;
            }

            nativeFile.CurrentPath = "";
            try
            {
                tb_InsertPageIntoMultipageTiff = nativeFile.InsertPageIntoMultipageTiff(saveType, lpImg, page);
                kit.er_ErrorStatus = nativeFile.ErrorStatus;
            }
            catch
            {
                if (kit.er_ErrorStatus != Error.ERROR_NONENOTIFY)
                {
                    kit.er_ErrorStatus = Error.ERROR_IMAGE_SAVE;
                }
                return false;
            }

            kit.OnFileSaved(args);

            if (!tb_InsertPageIntoMultipageTiff)
            {
                kit.OnError(kit.er_ErrorStatus);
            }

            return tb_InsertPageIntoMultipageTiff;
        }

        /// <summary>
        /// Same flow as InsertPageIntoMultipageTiff, calling the IkFile's modify operation with the
        /// same three arguments.
        /// </summary>
        public bool ModifyPageInMultipageTiff(SaveFileType saveType, Image img, int page)
        {
            bool tb_ModifyPageInMultipageTiff = false;

            if (kit.mb_Licensed)
            {
                kit.er_ErrorStatus = Error.ERROR_LICENSED;
                return false;
            }

            // Raise the event with the same parameters
            FileEventArgs args = new FileEventArgs(nativeFile.FileName);
            kit.OnFileSave(args);

            Image lpImg = CheckImage(img);

            if (lpImg == null)
            {
                return false;
            }

            nativeFile.CurrentPath = "";
            try
            {
                tb_ModifyPageInMultipageTiff = nativeFile.ModifyPageInMultipageTiff(saveType, lpImg, page);
                kit.er_ErrorStatus = nativeFile.ErrorStatus;
            }
            catch
            {
                if (kit.er_ErrorStatus != Error.ERROR_NONENOTIFY)
                {
                    kit.er_ErrorStatus = Error.ERROR_IMAGE_SAVE;
                }
                return false;
            }

            kit.OnFileSaved(args);

            if (!tb_ModifyPageInMultipageTiff)
            {
                kit.OnError(kit.er_ErrorStatus);
            }

            return tb_ModifyPageInMultipageTiff;
        }

        /// <summary>
        /// Works on a folder instead of an image, so CheckImage is not used. FileSave is raised
        /// before the folder check.
        /// </summary>
        public bool MergeTiffImages(string folderName, bool add)
        {
            bool tb_MergeTiffImages = false;

            if (kit.mb_Licensed)
            {
                kit.er_ErrorStatus = Error.ERROR_LICENSED;
                return false;
            }

            // Raise the event with the same parameters
            FileEventArgs args = new FileEventArgs(nativeFile.FileName);
            kit.OnFileSave(args);

            // A missing folder returns false before any native call. It sets the status shown and
            // raises neither FileSaved nor OnError.
            if (!Directory.Exists(folderName))
            {
                kit.er_ErrorStatus = Error.ERROR_LICENSED;
                return false;
            }

            nativeFile.CurrentPath = "";
            try
            {
                tb_MergeTiffImages = nativeFile.MergeTiffImages(folderName, add);
                kit.er_ErrorStatus = nativeFile.ErrorStatus;
            }
            catch
            {
                if (kit.er_ErrorStatus != Error.ERROR_NONENOTIFY)
                {
                    kit.er_ErrorStatus = Error.ERROR_IMAGE_SAVE;
                }
                return false;
            }

            kit.OnFileSaved(args);

            if (!tb_MergeTiffImages)
            {
                kit.OnError(kit.er_ErrorStatus);
            }

            return tb_MergeTiffImages;
        }

        /// <summary>
        /// Same event and error flow as the other multipage edits, with no image to resolve. The
        /// page index goes to the IkFile unchecked.
        /// </summary>
        public bool DeletePageFromMultipageTiff(int page)
        {
            bool tb_DeletePageFromMultipageTiff = false;

            if (kit.mb_Licensed)
            {
                kit.er_ErrorStatus = Error.ERROR_LICENSED;
                return false;
            }

            // Raise the event with the same parameters
            FileEventArgs args = new FileEventArgs(nativeFile.FileName);
            kit.OnFileSave(args);

            nativeFile.CurrentPath = "";
            try
            {
                tb_DeletePageFromMultipageTiff = nativeFile.DeletePageFromMultipageTiff(page);
                kit.er_ErrorStatus = nativeFile.ErrorStatus;
            }
            catch
            {
                if (kit.er_ErrorStatus != Error.ERROR_NONENOTIFY)
                {
                    kit.er_ErrorStatus = Error.ERROR_IMAGE_SAVE;
                }
                return false;
            }

            kit.OnFileSaved(args);

            if (!tb_DeletePageFromMultipageTiff)
            {
                kit.OnError(kit.er_ErrorStatus);
            }

            return tb_DeletePageFromMultipageTiff;
        }
        
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool CloseMultiTiff()
        {
            return (false);
        }

        /// <summary>
        /// Encodes an image into the IkFile's RawData buffer. The image is chosen as in CheckImage,
        /// except that a missing multipage array returns false at once. FileSave is raised, but
        /// FileSaved never is.
        /// </summary>
        public bool SaveImageToRawData(SaveFileType SaveType, Image Img)
        {
            bool tb_SaveImageToRawData = false;
            Image ti_Image = null;

            if (kit.mb_Licensed)
            {
                kit.er_ErrorStatus = Error.ERROR_LICENSED;
                return false;
            }

            // Raise the event with the same parameters
            FileEventArgs args = new FileEventArgs(nativeFile.FileName);
            kit.OnFileSave(args);

            try
            {
                if (Img == null)
                {
                    if (kit.m_nIndex < 0)
                    {
                        if (kit.mi_Scale == 1)
                        {
                            ti_Image = kit.mi_MemImage;
                        }
                        else
                        {
                            ti_Image = ScaleImage(kit.mi_MemImage, kit.mi_PageHeight, kit.mi_PageWidth);
                        }
                    }
                    else
                    {
                        // Array shorter than mc_MaxTiff: there is no multipage image, so the
                        // method returns false with ERROR_MULTITIFF_OPEN and raises no OnError.
                        if (kit.mi_Image.Length < mc_MaxTiff)
                        {
                            kit.er_ErrorStatus = Error.ERROR_MULTITIFF_OPEN;
                            ti_Image = null;
                            return false;
                        }

                        if (kit.mi_ImageMemLocated[kit.m_nIndex] == 1)
                        {
                            ti_Image = kit.mi_Image[kit.m_nIndex];
                        }
                        else
                        {
                            ti_Image = ScaleImage(kit.mi_Image[kit.m_nIndex],
                                kit.mi_MultiPageHeight[kit.m_nIndex],
                                kit.mi_MultiPageWidth[kit.m_nIndex]);
                        }
                    }
                    // Same vertical flip as in CheckImage, on a copy of a stored page that was
                    // not scaled.
                    if ((kit.mi_Scale >= 2) && kit.mb_HalfScaleDraftEnabled)
                    {
                        if ((kit.m_nIndex >= 0) && (ti_Image == kit.mi_Image[kit.m_nIndex]))
                        {
                            ti_Image = (Image)ti_Image.Clone();
                        }
                        ((Bitmap)ti_Image).RotateFlip(RotateFlipType.Rotate180FlipX);
                    }
                }
                else
                {
                    ti_Image = Img;
                }
            }
            catch
            {
                // Failure while choosing, scaling or flipping the page. No native encode is
                // attempted.
                kit.er_ErrorStatus = Error.ERROR_IMAGE_SAVE;
                ti_Image = null;
                return false;
            }

            // 파일을 씀...
            nativeFile.CurrentPath = "";
            try
            {
                tb_SaveImageToRawData = nativeFile.SaveImageToRawData(SaveType, ti_Image);
                kit.er_ErrorStatus = nativeFile.ErrorStatus;
            }
            catch
            {
                if (kit.er_ErrorStatus != Error.ERROR_NONENOTIFY)
                {
                    kit.er_ErrorStatus = Error.ERROR_IMAGE_SAVE;
                }
                return false;
            }
            
            // RawData is set to null, so no earlier buffer remains after a failed encode, and then
            // OnError is raised.
            if (!tb_SaveImageToRawData)
            {
                RawData = null;
                kit.OnError(kit.er_ErrorStatus);
            }

            return tb_SaveImageToRawData;
        }

        /// <summary>
        /// Runs the IkFile's raw-data load without decoding or storing an image in the kit. On
        /// success m_NotSaveorLoad becomes true, so FileXdpi and FileYdpi report the IkFile's
        /// values even while the kit holds an image. On failure OnError is raised.
        /// </summary>
        public bool LoadRawDataFromFile()
        {
            bool tb_LoadRawDataFromFile = false;

            if (kit.mb_Licensed)
            {
                kit.er_ErrorStatus = Error.ERROR_LICENSED;
                return false;
            }

            // 파일을 읽음...
            nativeFile.CurrentPath = "";
            tb_LoadRawDataFromFile = nativeFile.LoadRawDataFromFile();
            kit.er_ErrorStatus = nativeFile.ErrorStatus;

            if (tb_LoadRawDataFromFile)
            {
                m_NotSaveorLoad = true;
                return (tb_LoadRawDataFromFile);
            }

            kit.OnError(kit.er_ErrorStatus);
            return tb_LoadRawDataFromFile;
        }

        /// <summary>
        /// Same flow and the same m_NotSaveorLoad effect as LoadRawDataFromFile, in the writing
        /// direction.
        /// </summary>
        public bool SaveRawDataToFile()
        {
            bool tb_SaveRawDataToFile = false;

            if (kit.mb_Licensed)
            {
                kit.er_ErrorStatus = Error.ERROR_LICENSED;
                return false;
            }

            nativeFile.CurrentPath = "";
            tb_SaveRawDataToFile = nativeFile.SaveRawDataToFile();
            kit.er_ErrorStatus = nativeFile.ErrorStatus;

            if (tb_SaveRawDataToFile)
            {
                m_NotSaveorLoad = true;
                return (tb_SaveRawDataToFile);
            }
            
            kit.OnError(kit.er_ErrorStatus);
            return tb_SaveRawDataToFile;
        }

        /// <summary>
        /// Asks the IkFile to examine FileName at page LoadPage without loading anything into the
        /// kit. OnError is raised only when the check returns false.
        /// </summary>
        public bool GetImageFileType()
        {
            bool tb_GetImageFileType = false;
            
            if (kit.mb_Licensed)
            {
                kit.er_ErrorStatus = Error.ERROR_LICENSED;
                return false;
            }

            nativeFile.CurrentPath = "";
            tb_GetImageFileType = nativeFile.GetImageFileType(nativeFile.FileName, nativeFile.LoadPage);
            kit.er_ErrorStatus = nativeFile.ErrorStatus;

            if (tb_GetImageFileType == false)
            {
                kit.OnError(kit.er_ErrorStatus);
            }
            return tb_GetImageFileType;
        }

        /// <summary>
        /// Same check run on the RawData buffer instead of the file, again at page LoadPage.
        /// </summary>
        public bool GetImageFileTypeFromRawData()
        {
            bool tb_GetImageFileTypeFromRawData = false;
            
            if (kit.mb_Licensed)
            {
                kit.er_ErrorStatus = Error.ERROR_LICENSED;
                return false;
            }

            nativeFile.CurrentPath = "";
            tb_GetImageFileTypeFromRawData = nativeFile.GetImageFileTypeFromRawData(nativeFile.RawData, nativeFile.LoadPage);
            kit.er_ErrorStatus = nativeFile.ErrorStatus;

            if (tb_GetImageFileTypeFromRawData == false)
            {
                kit.OnError(kit.er_ErrorStatus);
            }
            return tb_GetImageFileTypeFromRawData;
        }

        /// <summary>
        /// Loads three single-plane files through the IkFile directly, so LoadImageFromFile's
        /// events, plugin normalisation and background-work gate do not apply. FileName is left as
        /// BlueFileName. Every plane goes to Effect.CombineRgbImage, including a null from a plane
        /// that failed to load, and the Effect's status becomes the kit's status.
        /// </summary>
        public bool RGBBmpPlaneFileLoad(string RedFileName, string GreenFileName, string BlueFileName)
        {
            bool tb_RGBBmpPlaneFileLoad = false;

            if (kit.mb_Licensed)
            {
                kit.er_ErrorStatus = Error.ERROR_LICENSED;
                return false;
            }

            Image ti_Image = null;

            nativeFile.FileName = RedFileName;
            Image ti_ImageRed = nativeFile.LoadImageFromFile(LoadFileType.NOT_DIALOG);
            nativeFile.FileName = GreenFileName;
            Image ti_ImageGreen = nativeFile.LoadImageFromFile(LoadFileType.NOT_DIALOG);
            nativeFile.FileName = BlueFileName;
            Image ti_ImageBlue = nativeFile.LoadImageFromFile(LoadFileType.NOT_DIALOG);

            tb_RGBBmpPlaneFileLoad = m_Effect.CombineRgbImage(ti_ImageRed, ti_ImageGreen, ti_ImageBlue, ref ti_Image);
            kit.er_ErrorStatus = m_Effect.ErrorStatus;

            // After a successful combine, kit.mb_ImageMemLocated is cleared, while
            // LoadImageFromFile sets it. The result goes to the single buffer or the page slot
            // like any load. A failed store keeps the Effect's status, because the store result
            // does not bring its own status.
            if (tb_RGBBmpPlaneFileLoad)
            {
                kit.mb_ImageMemLocated = false;

                if (kit.m_nIndex < 0)
                {
                    tb_RGBBmpPlaneFileLoad = kit.StoreMemImage(ti_Image);
                }
                else
                {
                    if (kit.mi_Image.Length < mc_MaxTiff)
                    {
                        kit.AllocMultiImageMem();
                    }
                    tb_RGBBmpPlaneFileLoad = kit.StoreMultiImage(ti_Image, kit.m_nIndex);
                }
            }

            // The plane images and the combined image are disposed whether or not storing
            // succeeded.
            if (ti_ImageRed != null)
            {
                ti_ImageRed.Dispose();
            }

            if (ti_ImageGreen != null)
            {
                ti_ImageGreen.Dispose();
            }

            if (ti_ImageBlue != null)
            {
                ti_ImageBlue.Dispose();
            }

            if (ti_Image != null)
            {
                ti_Image.Dispose();
            }

            if (tb_RGBBmpPlaneFileLoad == false)
            {
                kit.OnError(kit.er_ErrorStatus);
            }
            return tb_RGBBmpPlaneFileLoad;
        }

        /// <summary>
        /// Splits an image into three planes and writes each plane to its own file. With a null
        /// Img, the kit's current page is used at its stored size, without the scaling and flip
        /// that CheckImage applies. A missing multipage array returns false without OnError. No
        /// FileSave or FileSaved events are raised.
        /// </summary>
        public bool RGBBmpPlaneFileSave(string RedFileName, string GreenFileName, string BlueFileName, Image Img)
        {
            if (kit.mb_Licensed)
            {
                kit.er_ErrorStatus = Error.ERROR_LICENSED;
                return false;
            }

            Image ti_Image = null;
            Image ti_ImageRed = null;
            Image ti_ImageGreen = null;
            Image ti_ImageBlue = null;

            bool tb_RGBBmpPlaneFileSave = false;

            if (Img == null)
            {
                if (kit.m_nIndex < 0)
                {
                    ti_Image = kit.mi_MemImage;
                }
                else
                {
                    if (kit.mi_Image.Length < mc_MaxTiff)
                    {
                        kit.er_ErrorStatus = Error.ERROR_MULTITIFF_OPEN;
                        ti_Image = null;
                        return false;
                    }

                    ti_Image = kit.mi_Image[kit.m_nIndex];
                }
            }
            else
            {
                ti_Image = Img;
            }

            tb_RGBBmpPlaneFileSave = m_Effect.SplitRgbImage(ti_Image, ref ti_ImageRed, ref ti_ImageGreen, ref ti_ImageBlue);
            // Taken from the split. A plane that cannot be written replaces it below with that
            // save's status.
            kit.er_ErrorStatus = m_Effect.ErrorStatus;

            if (tb_RGBBmpPlaneFileSave)
            {
                // FileName is reassigned for each plane before its save is tried. After a
                // successful split, FileName therefore ends as BlueFileName even when an earlier
                // plane failed.
                nativeFile.FileName = RedFileName;
                // Writing stops at the first plane that cannot be saved, and the return value and
                // status then come from that save.
                tb_RGBBmpPlaneFileSave = nativeFile.SaveImageToFile(SaveFileType.NOT_DIALOG, ti_ImageRed);
                nativeFile.FileName = GreenFileName;
                tb_RGBBmpPlaneFileSave = tb_RGBBmpPlaneFileSave && nativeFile.SaveImageToFile(SaveFileType.NOT_DIALOG, ti_ImageGreen);
                nativeFile.FileName = BlueFileName;
                tb_RGBBmpPlaneFileSave = tb_RGBBmpPlaneFileSave && nativeFile.SaveImageToFile(SaveFileType.NOT_DIALOG, ti_ImageBlue);

                if (!tb_RGBBmpPlaneFileSave)
                {
                    kit.er_ErrorStatus = nativeFile.ErrorStatus;
                }
            }

            // Planes created by the split are disposed on every path past the split, including a
            // failed split that returned some planes.
            if (ti_ImageRed != null)
            {
                ti_ImageRed.Dispose();
            }

            if (ti_ImageGreen != null)
            {
                ti_ImageGreen.Dispose();
            }

            if (ti_ImageBlue != null)
            {
                ti_ImageBlue.Dispose();
            }

            // mi_MemImage hands out a copy, and only that copy is disposed here. A stored page or
            // the caller's image is left to its owner.
            if ((Img == null) && (kit.m_nIndex < 0) && (ti_Image != null))
            {
                ti_Image.Dispose();
            }

            if (tb_RGBBmpPlaneFileSave == false)
            {
                kit.OnError(kit.er_ErrorStatus);
            }

            return tb_RGBBmpPlaneFileSave;
        }

        /// <summary>
        /// Four-plane counterpart of RGBBmpPlaneFileLoad. The C, M, Y and K files are loaded in
        /// that order, combined by Effect.CombineCmykImage and stored the same way. FileName ends
        /// as KFileName.
        /// </summary>
        public bool CMYKBmpPlaneFileLoad(string CFileName, string MFileName, string YFileName, string KFileName)
        {
            if (kit.mb_Licensed)
            {
                kit.er_ErrorStatus = Error.ERROR_LICENSED;
                return false;
            }

            bool tb_RGBBmpPlaneFileLoad = false;
            Image ti_Image = null;

            nativeFile.FileName = CFileName;
            Image ti_ImageCyan = nativeFile.LoadImageFromFile(LoadFileType.NOT_DIALOG);
            nativeFile.FileName = MFileName;
            Image ti_ImageMagenta = nativeFile.LoadImageFromFile(LoadFileType.NOT_DIALOG);
            nativeFile.FileName = YFileName;
            Image ti_ImageYellow = nativeFile.LoadImageFromFile(LoadFileType.NOT_DIALOG);
            nativeFile.FileName = KFileName;
            Image ti_ImageBlack = nativeFile.LoadImageFromFile(LoadFileType.NOT_DIALOG);

            tb_RGBBmpPlaneFileLoad = m_Effect.CombineCmykImage(ti_ImageCyan, ti_ImageMagenta, ti_ImageYellow, ti_ImageBlack, ref ti_Image);
            kit.er_ErrorStatus = m_Effect.ErrorStatus;

            if (tb_RGBBmpPlaneFileLoad)
            {
                kit.mb_ImageMemLocated = false;

                if (kit.m_nIndex < 0)
                {
                    tb_RGBBmpPlaneFileLoad = kit.StoreMemImage(ti_Image);
                }
                else
                {
                    if (kit.mi_Image.Length < mc_MaxTiff)
                    {
                        kit.AllocMultiImageMem();
                    }
                    tb_RGBBmpPlaneFileLoad = kit.StoreMultiImage(ti_Image, kit.m_nIndex);
                }
            }

            if (ti_ImageCyan != null)
            {
                ti_ImageCyan.Dispose();
            }

            if (ti_ImageMagenta != null)
            {
                ti_ImageMagenta.Dispose();
            }

            if (ti_ImageYellow != null)
            {
                ti_ImageYellow.Dispose();
            }

            if (ti_ImageBlack != null)
            {
                ti_ImageBlack.Dispose();
            }

            if (ti_Image != null)
            {
                ti_Image.Dispose();
            }

            if (tb_RGBBmpPlaneFileLoad == false)
            {
                kit.OnError(kit.er_ErrorStatus);
            }

            return tb_RGBBmpPlaneFileLoad;
        }

        /// <summary>
        /// Four-plane version of RGBBmpPlaneFileSave. The plane saves are checked the same way,
        /// and FileName ends as KFileName.
        /// </summary>
        public bool CMYKBmpPlaneFileSave(string CFileName, string MFileName, string YFileName, string KFileName, Image Img)
        {
            if (kit.mb_Licensed)
            {
                kit.er_ErrorStatus = Error.ERROR_LICENSED;
                return false;
            }

            Image ti_Image = null;
            Image ti_ImageCyan = null;
            Image ti_ImageMagenta = null;
            Image ti_ImageYellow = null;
            Image ti_ImageBlack = null;

            bool tb_RGBBmpPlaneFileSave = false;

            if (Img == null)
            {
                if (kit.m_nIndex < 0)
                {
                    ti_Image = kit.mi_MemImage;
                }
                else
                {
                    if (kit.mi_Image.Length < mc_MaxTiff)
                    {
                        kit.er_ErrorStatus = Error.ERROR_MULTITIFF_OPEN;
                        ti_Image = null;
                        return false;
                    }

                    ti_Image = kit.mi_Image[kit.m_nIndex];
                }
            }
            else
            {
                ti_Image = Img;
            }

            tb_RGBBmpPlaneFileSave = m_Effect.SplitCmykImage(ti_Image, ref ti_ImageCyan, ref ti_ImageMagenta, ref ti_ImageYellow, ref ti_ImageBlack);
            kit.er_ErrorStatus = m_Effect.ErrorStatus;

            if (tb_RGBBmpPlaneFileSave)
            {
                nativeFile.FileName = CFileName;
                tb_RGBBmpPlaneFileSave = nativeFile.SaveImageToFile(SaveFileType.NOT_DIALOG, ti_ImageCyan);
                nativeFile.FileName = MFileName;
                tb_RGBBmpPlaneFileSave = tb_RGBBmpPlaneFileSave && nativeFile.SaveImageToFile(SaveFileType.NOT_DIALOG, ti_ImageMagenta);
                nativeFile.FileName = YFileName;
                tb_RGBBmpPlaneFileSave = tb_RGBBmpPlaneFileSave && nativeFile.SaveImageToFile(SaveFileType.NOT_DIALOG, ti_ImageYellow);
                nativeFile.FileName = KFileName;
                tb_RGBBmpPlaneFileSave = tb_RGBBmpPlaneFileSave && nativeFile.SaveImageToFile(SaveFileType.NOT_DIALOG, ti_ImageBlack);

                if (!tb_RGBBmpPlaneFileSave)
                {
                    kit.er_ErrorStatus = nativeFile.ErrorStatus;
                }
            }

            if (ti_ImageCyan != null)
            {
                ti_ImageCyan.Dispose();
            }

            if (ti_ImageMagenta != null)
            {
                ti_ImageMagenta.Dispose();
            }

            if (ti_ImageYellow != null)
            {
                ti_ImageYellow.Dispose();
            }

            if (ti_ImageBlack != null)
            {
                ti_ImageBlack.Dispose();
            }

            // mi_MemImage hands out a copy, and only that copy is disposed here. A stored page or
            // the caller's image is left to its owner.
            if ((Img == null) && (kit.m_nIndex < 0) && (ti_Image != null))
            {
                ti_Image.Dispose();
            }

            if (tb_RGBBmpPlaneFileSave == false)
            {
                kit.OnError(kit.er_ErrorStatus);
            }

            return tb_RGBBmpPlaneFileSave;
        }

        /// <summary>
        /// Three-plane YCC counterpart. The files are read as Y, Cr, Cb and passed to
        /// CombineYccImage in that order, so the Cr file must hold the plane that CombineYccImage
        /// takes second. FileName ends as CbFileName.
        /// </summary>
        public bool YCCBmpPlaneFileLoad(string YFileName, string CrFileName, string CbFileName)
        {
            if (kit.mb_Licensed)
            {
                kit.er_ErrorStatus = Error.ERROR_LICENSED;
                return false;
            }

            bool tb_RGBBmpPlaneFileLoad = false;
            Image ti_Image = null;

            nativeFile.FileName = YFileName;
            Image ti_ImageY = nativeFile.LoadImageFromFile(LoadFileType.NOT_DIALOG);
            nativeFile.FileName = CrFileName;
            Image ti_ImageCr = nativeFile.LoadImageFromFile(LoadFileType.NOT_DIALOG);
            nativeFile.FileName = CbFileName;
            Image ti_ImageCb = nativeFile.LoadImageFromFile(LoadFileType.NOT_DIALOG);

            tb_RGBBmpPlaneFileLoad = m_Effect.CombineYccImage(ti_ImageY, ti_ImageCr, ti_ImageCb, ref ti_Image);
            kit.er_ErrorStatus = m_Effect.ErrorStatus;

            if (tb_RGBBmpPlaneFileLoad)
            {
                kit.mb_ImageMemLocated = false;

                if (kit.m_nIndex < 0)
                {
                    tb_RGBBmpPlaneFileLoad = kit.StoreMemImage(ti_Image);
                }
                else
                {
                    if (kit.mi_Image.Length < mc_MaxTiff)
                    {
                        kit.AllocMultiImageMem();
                    }
                    tb_RGBBmpPlaneFileLoad = kit.StoreMultiImage(ti_Image, kit.m_nIndex);
                }
            }

            if (ti_ImageY != null)
            {
                ti_ImageY.Dispose();
            }

            if (ti_ImageCr != null)
            {
                ti_ImageCr.Dispose();
            }

            if (ti_ImageCb != null)
            {
                ti_ImageCb.Dispose();
            }

            if (ti_Image != null)
            {
                ti_Image.Dispose();
            }

            if (tb_RGBBmpPlaneFileLoad == false)
            {
                kit.OnError(kit.er_ErrorStatus);
            }
            return tb_RGBBmpPlaneFileLoad;
        }

        /// <summary>
        /// YCC version of RGBBmpPlaneFileSave. Planes are written in the order Y, Cr, Cb, and the
        /// saves are checked the same way.
        /// </summary>
        public bool YCCBmpPlaneFileSave(string YFileName, string CrFileName, string CbFileName, Image Img)
        {
            if (kit.mb_Licensed)
            {
                kit.er_ErrorStatus = Error.ERROR_LICENSED;
                return false;
            }

            Image ti_Image = null;
            Image ti_ImageY = null;
            Image ti_ImageCr = null;
            Image ti_ImageCb = null;

            bool tb_YCCBmpPlaneFileSave = false;

            if (Img == null)
            {
                if (kit.m_nIndex < 0)
                {
                    ti_Image = kit.mi_MemImage;
                }
                else
                {
                    if (kit.mi_Image.Length < mc_MaxTiff)
                    {
                        kit.er_ErrorStatus = Error.ERROR_MULTITIFF_OPEN;
                        ti_Image = null;
                        return false;
                    }

                    ti_Image = kit.mi_Image[kit.m_nIndex];
                }
            }
            else
            {
                ti_Image = Img;
            }

            tb_YCCBmpPlaneFileSave = m_Effect.SplitYccImage(ti_Image, ref ti_ImageY, ref ti_ImageCr, ref ti_ImageCb);
            kit.er_ErrorStatus = m_Effect.ErrorStatus;

            if (tb_YCCBmpPlaneFileSave)
            {
                nativeFile.FileName = YFileName;
                tb_YCCBmpPlaneFileSave = nativeFile.SaveImageToFile(SaveFileType.NOT_DIALOG, ti_ImageY);
                nativeFile.FileName = CrFileName;
                tb_YCCBmpPlaneFileSave = tb_YCCBmpPlaneFileSave && nativeFile.SaveImageToFile(SaveFileType.NOT_DIALOG, ti_ImageCr);
                nativeFile.FileName = CbFileName;
                tb_YCCBmpPlaneFileSave = tb_YCCBmpPlaneFileSave && nativeFile.SaveImageToFile(SaveFileType.NOT_DIALOG, ti_ImageCb);

                if (!tb_YCCBmpPlaneFileSave)
                {
                    kit.er_ErrorStatus = nativeFile.ErrorStatus;
                }
            }

            if (ti_ImageY != null)
            {
                ti_ImageY.Dispose();
            }

            if (ti_ImageCr != null)
            {
                ti_ImageCr.Dispose();
            }

            if (ti_ImageCb != null)
            {
                ti_ImageCb.Dispose();
            }

            // mi_MemImage hands out a copy, and only that copy is disposed here. A stored page or
            // the caller's image is left to its owner.
            if ((Img == null) && (kit.m_nIndex < 0) && (ti_Image != null))
            {
                ti_Image.Dispose();
            }

            if (tb_YCCBmpPlaneFileSave == false)
            {
                kit.OnError(kit.er_ErrorStatus);
            }

            return tb_YCCBmpPlaneFileSave;
        }

		/// <summary>
		/// Returns the IkFile's raw-data stream, or null at the gate. Unlike the bool-returning
		/// operations, OnError is raised after every call that passes the gate, with whatever
		/// status the IkFile reports.
		/// </summary>
		public MemoryStream SaveRawDataToStream()
		{
			MemoryStream tb_SaveRawDataToStream = null;

			if (kit.mb_Licensed)
			{
				kit.er_ErrorStatus = Error.ERROR_LICENSED;
				return null;
			}

			tb_SaveRawDataToStream = nativeFile.SaveRawDataToStream();
			kit.er_ErrorStatus = nativeFile.ErrorStatus;

            kit.OnError(kit.er_ErrorStatus);

			return (tb_SaveRawDataToStream);
		}

        /// <summary>
        /// Hands the stream to the IkFile and sets m_NotSaveorLoad before looking at the status, so
        /// FileXdpi and FileYdpi switch to the IkFile's values whatever the outcome. There is no
        /// return value, so er_ErrorStatus is the only result, and OnError is raised
        /// unconditionally.
        /// </summary>
        public void LoadRawDataFromStream(MemoryStream Strm)
        {
            if (kit.mb_Licensed)
            {
                kit.er_ErrorStatus = Error.ERROR_LICENSED;
                return;
            }

            nativeFile.LoadRawDataFromStream(Strm);
            m_NotSaveorLoad = true;
            kit.er_ErrorStatus = nativeFile.ErrorStatus;

            kit.OnError(kit.er_ErrorStatus);
        }
        #endregion

        #region "HTTP"
        /// <summary>
        /// Each HTTP wrapper clears the status to ERROR_NONE, delegates to the Http helper, copies
        /// its ErrorStatus and raises OnError only when the helper returns false. The overloads
        /// differ only in how the address is given: one string, a Uri, or separate scheme, host and
        /// path.
        /// </summary>
        public bool HttpDownloadFile(string remoteAddress, string localFileName)
        {
            bool retVal;

            if (kit.mb_Licensed)
            {
                kit.er_ErrorStatus = Error.ERROR_LICENSED;
                return false;
            }

            kit.er_ErrorStatus = Error.ERROR_NONE;
            retVal = m_Http.DownloadFile(remoteAddress, localFileName);
            kit.er_ErrorStatus = m_Http.ErrorStatus;

            if (retVal == false)
            {
                kit.OnError(kit.er_ErrorStatus);
            }
            return retVal;
        }

        /// <summary>
        /// Uri overload. The Uri goes to the helper unchanged, with the same status handling.
        /// </summary>
        public bool HttpDownloadFile(Uri remoteAddress, string localFileName)
        {
            bool retVal;

            if (kit.mb_Licensed)
            {
                kit.er_ErrorStatus = Error.ERROR_LICENSED;
                return false;
            }

            kit.er_ErrorStatus = Error.ERROR_NONE;
            retVal = m_Http.DownloadFile(remoteAddress, localFileName);
            kit.er_ErrorStatus = m_Http.ErrorStatus;

            if (retVal == false)
            {
                kit.OnError(kit.er_ErrorStatus);
            }
            return retVal;
        }

        /// <summary>
        /// Scheme, host and path are passed separately, and building the address from them is left
        /// to Http.DownloadFile.
        /// </summary>
        public bool HttpDownloadFile(string scheme, string remoteHost, string remotePath, string localFileName)
        {
            bool retVal;

            if (kit.mb_Licensed)
            {
                kit.er_ErrorStatus = Error.ERROR_LICENSED;
                return false;
            }

            kit.er_ErrorStatus = Error.ERROR_NONE;
            retVal = m_Http.DownloadFile(scheme, remoteHost, remotePath, localFileName);
            kit.er_ErrorStatus = m_Http.ErrorStatus;

            if (retVal == false)
            {
                kit.OnError(kit.er_ErrorStatus);
            }
            return retVal;
        }

        /// <summary>
        /// Same status handling as the downloads. Request settings such as HttpMethod, HttpHeaders,
        /// HttpCredentials and HttpTimeout are kept on the same helper instance that performs this
        /// upload.
        /// </summary>
        public bool HttpUploadFile(string remoteAddress, string localFileName)
        {
            bool retVal;

            if (kit.mb_Licensed)
            {
                kit.er_ErrorStatus = Error.ERROR_LICENSED;
                return false;
            }

            kit.er_ErrorStatus = Error.ERROR_NONE;
            retVal = m_Http.UploadFile(remoteAddress, localFileName);
            kit.er_ErrorStatus = m_Http.ErrorStatus;

            if (retVal == false)
            {
                kit.OnError(kit.er_ErrorStatus);
            }
            return retVal;
        }

        public bool HttpUploadFile(Uri remoteAddress, string localFileName)
        {
            bool retVal;

            if (kit.mb_Licensed)
            {
                kit.er_ErrorStatus = Error.ERROR_LICENSED;
                return false;
            }

            kit.er_ErrorStatus = Error.ERROR_NONE;
            retVal = m_Http.UploadFile(remoteAddress, localFileName);
            kit.er_ErrorStatus = m_Http.ErrorStatus;

            if (retVal == false)
            {
                kit.OnError(kit.er_ErrorStatus);
            }
            return retVal;
        }

        public bool HttpUploadFile(string scheme, string remoteHost, string remotePath, string localFileName)
        {
            bool retVal;

            if (kit.mb_Licensed)
            {
                kit.er_ErrorStatus = Error.ERROR_LICENSED;
                return false;
            }

            kit.er_ErrorStatus = Error.ERROR_NONE;
            retVal = m_Http.UploadFile(scheme, remoteHost, remotePath, localFileName);
            kit.er_ErrorStatus = m_Http.ErrorStatus;

            if (retVal == false)
            {
                kit.OnError(kit.er_ErrorStatus);
            }
            return retVal;
        }

        /// <summary>
        /// Delete requests follow the same pattern and take no local file name.
        /// </summary>
        public bool HttpDeleteFile(string remoteAddress)
        {
            bool retVal;

            if (kit.mb_Licensed)
            {
                kit.er_ErrorStatus = Error.ERROR_LICENSED;
                return false;
            }

            kit.er_ErrorStatus = Error.ERROR_NONE;
            retVal = m_Http.DeleteFile(remoteAddress);
            kit.er_ErrorStatus = m_Http.ErrorStatus;

            if (retVal == false)
            {
                kit.OnError(kit.er_ErrorStatus);
            }
            return retVal;
        }

        public bool HttpDeleteFile(Uri remoteAddress)
        {
            bool retVal;

            if (kit.mb_Licensed)
            {
                kit.er_ErrorStatus = Error.ERROR_LICENSED;
                return false;
            }

            kit.er_ErrorStatus = Error.ERROR_NONE;
            retVal = m_Http.DeleteFile(remoteAddress);
            kit.er_ErrorStatus = m_Http.ErrorStatus;

            if (retVal == false)
            {
                kit.OnError(kit.er_ErrorStatus);
            }
            return retVal;
        }

        public bool HttpDeleteFile(string scheme, string remoteHost, string remotePath)
        {
            bool retVal;

            if (kit.mb_Licensed)
            {
                kit.er_ErrorStatus = Error.ERROR_LICENSED;
                return false;
            }

            kit.er_ErrorStatus = Error.ERROR_NONE;
            retVal = m_Http.DeleteFile(scheme, remoteHost, remotePath);
            kit.er_ErrorStatus = m_Http.ErrorStatus;

            if (retVal == false)
            {
                kit.OnError(kit.er_ErrorStatus);
            }
            return retVal;
        }
        #endregion

        #region "FTP"
        /// <summary>
        /// The FTP wrappers mirror the HTTP ones but take their status from the Ftp helper. That
        /// helper also holds FtpCredentials, FtpProxy, FtpPassive and FtpTimeout.
        /// </summary>
        public bool FtpDownloadFile(string remoteAddress, string localFileName)
        {
            bool retVal;

            if (kit.mb_Licensed)
            {
                kit.er_ErrorStatus = Error.ERROR_LICENSED;
                return false;
            }

            kit.er_ErrorStatus = Error.ERROR_NONE;
            retVal = m_Ftp.DownloadFile(remoteAddress, localFileName);
            kit.er_ErrorStatus = m_Ftp.ErrorStatus;

            if (retVal == false)
            {
                kit.OnError(kit.er_ErrorStatus);
            }
            return retVal;
        }

        public bool FtpDownloadFile(Uri remoteAddress, string localFileName)
        {
            bool retVal;

            if (kit.mb_Licensed)
            {
                kit.er_ErrorStatus = Error.ERROR_LICENSED;
                return false;
            }

            kit.er_ErrorStatus = Error.ERROR_NONE;
            retVal = m_Ftp.DownloadFile(remoteAddress, localFileName);
            kit.er_ErrorStatus = m_Ftp.ErrorStatus;

            if (retVal == false)
            {
                kit.OnError(kit.er_ErrorStatus);
            }
            return retVal;
        }

        /// <summary>
        /// Host and path without a port. The next overload adds remotePort before the local file
        /// name.
        /// </summary>
        public bool FtpDownloadFile(string remoteHost, string remotePath, string localFileName)
        {
            bool retVal;

            if (kit.mb_Licensed)
            {
                kit.er_ErrorStatus = Error.ERROR_LICENSED;
                return false;
            }

            kit.er_ErrorStatus = Error.ERROR_NONE;
            retVal = m_Ftp.DownloadFile(remoteHost, remotePath, localFileName);
            kit.er_ErrorStatus = m_Ftp.ErrorStatus;

            if (retVal == false)
            {
                kit.OnError(kit.er_ErrorStatus);
            }
            return retVal;
        }

        /// <summary>
        /// Explicit-port overload. The port reaches the Ftp helper unchanged.
        /// </summary>
        public bool FtpDownloadFile(string remoteHost, string remotePath, int remotePort, string localFileName)
        {
            bool retVal;

            if (kit.mb_Licensed)
            {
                kit.er_ErrorStatus = Error.ERROR_LICENSED;
                return false;
            }

            kit.er_ErrorStatus = Error.ERROR_NONE;
            retVal = m_Ftp.DownloadFile(remoteHost, remotePath, remotePort, localFileName);
            kit.er_ErrorStatus = m_Ftp.ErrorStatus;

            if (retVal == false)
            {
                kit.OnError(kit.er_ErrorStatus);
            }
            return retVal;
        }

        /// <summary>
        /// Uploads use the same pattern, with localFileName as the source and the address as the
        /// target.
        /// </summary>
        public bool FtpUploadFile(string remoteAddress, string localFileName)
        {
            bool retVal;

            if (kit.mb_Licensed)
            {
                kit.er_ErrorStatus = Error.ERROR_LICENSED;
                return false;
            }

            kit.er_ErrorStatus = Error.ERROR_NONE;
            retVal = m_Ftp.UploadFile(remoteAddress, localFileName);
            kit.er_ErrorStatus = m_Ftp.ErrorStatus;

            if (retVal == false)
            {
                kit.OnError(kit.er_ErrorStatus);
            }
            return retVal;
        }

        public bool FtpUploadFile(Uri remoteAddress, string localFileName)
        {
            bool retVal;

            if (kit.mb_Licensed)
            {
                kit.er_ErrorStatus = Error.ERROR_LICENSED;
                return false;
            }

            kit.er_ErrorStatus = Error.ERROR_NONE;
            retVal = m_Ftp.UploadFile(remoteAddress, localFileName);
            kit.er_ErrorStatus = m_Ftp.ErrorStatus;

            if (retVal == false)
            {
                kit.OnError(kit.er_ErrorStatus);
            }
            return retVal;
        }

        public bool FtpUploadFile(string remoteHost, string remotePath, string localFileName)
        {
            bool retVal;

            if (kit.mb_Licensed)
            {
                kit.er_ErrorStatus = Error.ERROR_LICENSED;
                return false;
            }

            kit.er_ErrorStatus = Error.ERROR_NONE;
            retVal = m_Ftp.UploadFile(remoteHost, remotePath, localFileName);
            kit.er_ErrorStatus = m_Ftp.ErrorStatus;

            if (retVal == false)
            {
                kit.OnError(kit.er_ErrorStatus);
            }
            return retVal;
        }

        public bool FtpUploadFile(string remoteHost, string remotePath, int remotePort, string localFileName)
        {
            bool retVal;

            if (kit.mb_Licensed)
            {
                kit.er_ErrorStatus = Error.ERROR_LICENSED;
                return false;
            }

            kit.er_ErrorStatus = Error.ERROR_NONE;
            retVal = m_Ftp.UploadFile(remoteHost, remotePath, remotePort, localFileName);
            kit.er_ErrorStatus = m_Ftp.ErrorStatus;

            if (retVal == false)
            {
                kit.OnError(kit.er_ErrorStatus);
            }
            return retVal;
        }

        /// <summary>
        /// Deletes through the Ftp helper and raises OnError only when it returns false.
        /// </summary>
        public bool FtpDeleteFile(string remoteAddress)
        {
            bool retVal;

            if (kit.mb_Licensed)
            {
                kit.er_ErrorStatus = Error.ERROR_LICENSED;
                return false;
            }

            kit.er_ErrorStatus = Error.ERROR_NONE;
            retVal = m_Ftp.DeleteFile(remoteAddress);
            kit.er_ErrorStatus = m_Ftp.ErrorStatus;

            if (retVal == false)
            {
                kit.OnError(kit.er_ErrorStatus);
            }
            return retVal;
        }

        public bool FtpDeleteFile(Uri remoteAddress)
        {
            bool retVal;

            if (kit.mb_Licensed)
            {
                kit.er_ErrorStatus = Error.ERROR_LICENSED;
                return false;
            }

            kit.er_ErrorStatus = Error.ERROR_NONE;
            retVal = m_Ftp.DeleteFile(remoteAddress);
            kit.er_ErrorStatus = m_Ftp.ErrorStatus;

            if (retVal == false)
            {
                kit.OnError(kit.er_ErrorStatus);
            }
            return retVal;
        }

        public bool FtpDeleteFile(string remoteHost, string remotePath)
        {
            bool retVal;

            if (kit.mb_Licensed)
            {
                kit.er_ErrorStatus = Error.ERROR_LICENSED;
                return false;
            }

            kit.er_ErrorStatus = Error.ERROR_NONE;
            retVal = m_Ftp.DeleteFile(remoteHost, remotePath);
            kit.er_ErrorStatus = m_Ftp.ErrorStatus;

            if (retVal == false)
            {
                kit.OnError(kit.er_ErrorStatus);
            }
            return retVal;
        }

        public bool FtpDeleteFile(string remoteHost, string remotePath, int remotePort)
        {
            bool retVal;

            if (kit.mb_Licensed)
            {
                kit.er_ErrorStatus = Error.ERROR_LICENSED;
                return false;
            }

            kit.er_ErrorStatus = Error.ERROR_NONE;
            retVal = m_Ftp.DeleteFile(remoteHost, remotePath, remotePort);
            kit.er_ErrorStatus = m_Ftp.ErrorStatus;

            if (retVal == false)
            {
                kit.OnError(kit.er_ErrorStatus);
            }
            return retVal;
        }

        /// <summary>
        /// remoteAddress and newRemotePath go to Ftp.RenameFile as given, and the helper's result
        /// decides whether OnError is raised.
        /// </summary>
        public bool FtpRenameFile(string remoteAddress, string newRemotePath)
        {
            bool retVal;

            if (kit.mb_Licensed)
            {
                kit.er_ErrorStatus = Error.ERROR_LICENSED;
                return false;
            }

            kit.er_ErrorStatus = Error.ERROR_NONE;
            retVal = m_Ftp.RenameFile(remoteAddress, newRemotePath);
            kit.er_ErrorStatus = m_Ftp.ErrorStatus;

            if (retVal == false)
            {
                kit.OnError(kit.er_ErrorStatus);
            }
            return retVal;
        }

        public bool FtpRenameFile(Uri remoteAddress, string newRemotePath)
        {
            bool retVal;

            if (kit.mb_Licensed)
            {
                kit.er_ErrorStatus = Error.ERROR_LICENSED;
                return false;
            }

            kit.er_ErrorStatus = Error.ERROR_NONE;
            retVal = m_Ftp.RenameFile(remoteAddress, newRemotePath);
            kit.er_ErrorStatus = m_Ftp.ErrorStatus;

            if (retVal == false)
            {
                kit.OnError(kit.er_ErrorStatus);
            }
            return retVal;
        }

        /// <summary>
        /// Host plus old and new paths. The port overload below places remotePort between the old
        /// and the new path.
        /// </summary>
        public bool FtpRenameFile(string remoteHost, string oldRemotePath, string newRemotePath)
        {
            bool retVal;

            if (kit.mb_Licensed)
            {
                kit.er_ErrorStatus = Error.ERROR_LICENSED;
                return false;
            }

            kit.er_ErrorStatus = Error.ERROR_NONE;
            retVal = m_Ftp.RenameFile(remoteHost, oldRemotePath, newRemotePath);
            kit.er_ErrorStatus = m_Ftp.ErrorStatus;

            if (retVal == false)
            {
                kit.OnError(kit.er_ErrorStatus);
            }
            return retVal;
        }

        public bool FtpRenameFile(string remoteHost, string oldRemotePath, int remotePort, string newRemotePath)
        {
            bool retVal;

            if (kit.mb_Licensed)
            {
                kit.er_ErrorStatus = Error.ERROR_LICENSED;
                return false;
            }

            kit.er_ErrorStatus = Error.ERROR_NONE;
            retVal = m_Ftp.RenameFile(remoteHost, oldRemotePath, remotePort, newRemotePath);
            kit.er_ErrorStatus = m_Ftp.ErrorStatus;

            if (retVal == false)
            {
                kit.OnError(kit.er_ErrorStatus);
            }
            return retVal;
        }

        /// <summary>
        /// Returns the downloaded bytes, or null at the gate. As with the stream methods, OnError
        /// is raised after every call that passes the gate, so handlers also receive the status of
        /// a download that succeeded.
        /// </summary>
        public byte[] HttpDownloadFileToByteArray(string scheme, string remoteHost, string remotePath)
        {
            if (kit.mb_Licensed)
            {
                kit.er_ErrorStatus = Error.ERROR_LICENSED;
                return null;
            }

            kit.er_ErrorStatus = Error.ERROR_NONE;
            byte[] retVal = m_Http.DownloadFileToByteArray(scheme, remoteHost, remotePath);
            kit.er_ErrorStatus = m_Http.ErrorStatus;

            kit.OnError(kit.er_ErrorStatus);

            return retVal;
        }

        /// <summary>
        /// Single-string address variant of the byte download, with the same unconditional OnError.
        /// </summary>
        public byte[] HttpDownloadFileToByteArray(string remoteAddress)
        {
            if (kit.mb_Licensed)
            {
                kit.er_ErrorStatus = Error.ERROR_LICENSED;
                return null;
            }

            kit.er_ErrorStatus = Error.ERROR_NONE;
            byte[] retVal = m_Http.DownloadFileToByteArray(remoteAddress);
            kit.er_ErrorStatus = m_Http.ErrorStatus;

            kit.OnError(kit.er_ErrorStatus);

            return retVal;
        }

        public byte[] HttpDownloadFileToByteArray(Uri remoteAddress)
        {
            if (kit.mb_Licensed)
            {
                kit.er_ErrorStatus = Error.ERROR_LICENSED;
                return null;
            }

            kit.er_ErrorStatus = Error.ERROR_NONE;
            byte[] retVal = m_Http.DownloadFileToByteArray(remoteAddress);
            kit.er_ErrorStatus = m_Http.ErrorStatus;

            kit.OnError(kit.er_ErrorStatus);

            return retVal;
        }

        /// <summary>
        /// Uploads the caller's byte array instead of a local file. Here OnError is raised only
        /// when the helper returns false.
        /// </summary>
        public bool HttpUploadByteArrayToFile(string scheme, string remoteHost, string remotePath, byte[] data)
        {
            bool retVal;

            if (kit.mb_Licensed)
            {
                kit.er_ErrorStatus = Error.ERROR_LICENSED;
                return false;
            }

            kit.er_ErrorStatus = Error.ERROR_NONE;
            retVal = m_Http.UploadByteArrayToFile(scheme, remoteHost, remotePath, data);
            kit.er_ErrorStatus = m_Http.ErrorStatus;

            if (retVal == false)
            {
                kit.OnError(kit.er_ErrorStatus);
            }
            return retVal;
        }

        public bool HttpUploadByteArrayToFile(string remoteAddress, byte[] data)
        {
            bool retVal;

            if (kit.mb_Licensed)
            {
                kit.er_ErrorStatus = Error.ERROR_LICENSED;
                return false;
            }

            kit.er_ErrorStatus = Error.ERROR_NONE;
            retVal = m_Http.UploadByteArrayToFile(remoteAddress, data);
            kit.er_ErrorStatus = m_Http.ErrorStatus;

            if (retVal == false)
            {
                kit.OnError(kit.er_ErrorStatus);
            }
            return retVal;
        }

        public bool HttpUploadByteArrayToFile(Uri remoteAddress, byte[] data)
        {
            bool retVal;

            if (kit.mb_Licensed)
            {
                kit.er_ErrorStatus = Error.ERROR_LICENSED;
                return false;
            }

            kit.er_ErrorStatus = Error.ERROR_NONE;
            retVal = m_Http.UploadByteArrayToFile(remoteAddress, data);
            kit.er_ErrorStatus = m_Http.ErrorStatus;

            if (retVal == false)
            {
                kit.OnError(kit.er_ErrorStatus);
            }
            return retVal;
        }

        /// <summary>
        /// FTP byte downloads follow the HTTP byte-download pattern, including the OnError raised
        /// after every call that passes the gate.
        /// </summary>
        public byte[] FtpDownloadFileToByteArray(string remoteAddress)
        {
            if (kit.mb_Licensed)
            {
                kit.er_ErrorStatus = Error.ERROR_LICENSED;
                return null;
            }

            kit.er_ErrorStatus = Error.ERROR_NONE;
            byte[] retVal = m_Ftp.DownloadFileToByteArray(remoteAddress);
            kit.er_ErrorStatus = m_Ftp.ErrorStatus;

            kit.OnError(kit.er_ErrorStatus);

            return retVal;
        }

        public byte[] FtpDownloadFileToByteArray(Uri remoteAddress)
        {
            if (kit.mb_Licensed)
            {
                kit.er_ErrorStatus = Error.ERROR_LICENSED;
                return null;
            }

            kit.er_ErrorStatus = Error.ERROR_NONE;
            byte[] retVal = m_Ftp.DownloadFileToByteArray(remoteAddress);
            kit.er_ErrorStatus = m_Ftp.ErrorStatus;

            kit.OnError(kit.er_ErrorStatus);

            return retVal;
        }

        public byte[] FtpDownloadFileToByteArray(string remoteHost, string remotePath)
        {
            if (kit.mb_Licensed)
            {
                kit.er_ErrorStatus = Error.ERROR_LICENSED;
                return null;
            }

            kit.er_ErrorStatus = Error.ERROR_NONE;
            byte[] retVal = m_Ftp.DownloadFileToByteArray(remoteHost, remotePath);
            kit.er_ErrorStatus = m_Ftp.ErrorStatus;

            kit.OnError(kit.er_ErrorStatus);

            return retVal;
        }

        /// <summary>
        /// Port variant. remotePort is passed to the Ftp helper unchanged.
        /// </summary>
        public byte[] FtpDownloadFileToByteArray(string remoteHost, string remotePath, int remotePort)
        {
            if (kit.mb_Licensed)
            {
                kit.er_ErrorStatus = Error.ERROR_LICENSED;
                return null;
            }

            kit.er_ErrorStatus = Error.ERROR_NONE;
            byte[] retVal = m_Ftp.DownloadFileToByteArray(remoteHost, remotePath, remotePort);
            kit.er_ErrorStatus = m_Ftp.ErrorStatus;

            kit.OnError(kit.er_ErrorStatus);

            return retVal;
        }

        /// <summary>
        /// FTP byte uploads raise OnError only on false, like the HTTP byte uploads.
        /// </summary>
        public bool FtpUploadByteArrayToFile(string remoteAddress, byte[] data)
        {
            bool retVal;

            if (kit.mb_Licensed)
            {
                kit.er_ErrorStatus = Error.ERROR_LICENSED;
                return false;
            }

            kit.er_ErrorStatus = Error.ERROR_NONE;
            retVal = m_Ftp.UploadByteArrayToFile(remoteAddress, data);
            kit.er_ErrorStatus = m_Ftp.ErrorStatus;

            if (retVal == false)
            {
                kit.OnError(kit.er_ErrorStatus);
            }
            return retVal;
        }

        public bool FtpUploadByteArrayToFile(Uri remoteAddress, byte[] data)
        {
            bool retVal;

            if (kit.mb_Licensed)
            {
                kit.er_ErrorStatus = Error.ERROR_LICENSED;
                return false;
            }

            kit.er_ErrorStatus = Error.ERROR_NONE;
            retVal = m_Ftp.UploadByteArrayToFile(remoteAddress, data);
            kit.er_ErrorStatus = m_Ftp.ErrorStatus;

            if (retVal == false)
            {
                kit.OnError(kit.er_ErrorStatus);
            }
            return retVal;
        }

        public bool FtpUploadByteArrayToFile(string remoteHost, string remotePath, byte[] data)
        {
            bool retVal;

            if (kit.mb_Licensed)
            {
                kit.er_ErrorStatus = Error.ERROR_LICENSED;
                return false;
            }

            kit.er_ErrorStatus = Error.ERROR_NONE;
            retVal = m_Ftp.UploadByteArrayToFile(remoteHost, remotePath, data);
            kit.er_ErrorStatus = m_Ftp.ErrorStatus;

            if (retVal == false)
            {
                kit.OnError(kit.er_ErrorStatus);
            }
            return retVal;
        }

        public bool FtpUploadByteArrayToFile(string remoteHost, string remotePath, int remotePort, byte[] data)
        {
            bool retVal;

            if (kit.mb_Licensed)
            {
                kit.er_ErrorStatus = Error.ERROR_LICENSED;
                return false;
            }

            kit.er_ErrorStatus = Error.ERROR_NONE;
            retVal = m_Ftp.UploadByteArrayToFile(remoteHost, remotePath, remotePort, data);
            kit.er_ErrorStatus = m_Ftp.ErrorStatus;

            if (retVal == false)
            {
                kit.OnError(kit.er_ErrorStatus);
            }
            return retVal;
        }
        #endregion
        #region "Progress Event"
        /// <summary>
        /// Progress from the IkFile, the Http helper and the Ftp helper all reaches kit.OnProgress
        /// with the original ProgressEventArgs. The sender is dropped, so kit listeners cannot tell
        /// which helper reported.
        /// </summary>
        private void OnIkFileProgress(object sender, ProgressEventArgs e)
        {
            kit.OnProgress(e);
        }
        private void OnHttpProgress(object sender, ProgressEventArgs e)
        {
            kit.OnProgress(e);
        }
        private void OnFtpProgress(object sender, ProgressEventArgs e)
        {
            kit.OnProgress(e);
        }
        #endregion

        #region "Supporter of internal function"
        /// <summary>
        /// Produces a new 24bpp image whose size kit.GetDestImageSize derives from the page size
        /// (lpSrcH, lpSrcW) and the image's own size. The canvas is filled first and then the whole
        /// image is stretched over it, so the fill shows only where the image has transparent
        /// pixels.
        /// </summary>
        internal Image ScaleImage(Image image, int lpSrcH, int lpSrcW )
        {
            int lpDstW = 0;
            int lpDstH = 0;

            kit.GetDestImageSize(lpSrcH, lpSrcW, image.Width, image.Height,
                ref lpDstW, ref lpDstH);

            using (Bitmap tb_DestBitmap = new Bitmap(lpDstW, lpDstH, System.Drawing.Imaging.PixelFormat.Format24bppRgb))
            {
                using (Graphics tg_Graphics = Graphics.FromImage(tb_DestBitmap))
                {
                    // Opaque white by default. With BackgroundPaint true and background bytes red
                    // 0, green 0, blue 128, the fill becomes opaque navy instead.
                    Color td_BKColor = Color.FromArgb(255, 255, 255);
                    
                    if (m_BackImage)
                    {
                        td_BKColor = Color.FromArgb(m_BackgroundRed, m_BackgroundGreen, m_BackgroundBlue);
                    }

                    tg_Graphics.FillRectangle(new SolidBrush(td_BKColor), 0, 0, lpDstW, lpDstH);
                    // DrawImage with a destination width and height stretches the whole source to
                    // lpDstW by lpDstH, whatever the image's resolution.
                    tg_Graphics.DrawImage(image, 0, 0, lpDstW, lpDstH);
                }
                // Cloned because the using block disposes tb_DestBitmap on return. The caller owns
                // the clone.
                return (Image)tb_DestBitmap.Clone();
            }
        }
        #endregion

    }
}
