/*
 * An ASP.NET control that loads one image, from a virtual path or from a byte buffer, through a
 * shared IkFile helper. It keeps the resulting Bitmap and its native handle, can save that image
 * in several formats, and renders a div holding an img that fetches the image through a StreamUrl.
 * Every load and save first resolves the helper's CurrentPath by probing for the assembly file. It
 * then copies the control's settings onto the same _ikFile and calls it, recording failures in
 * _error. A load must come before saving, ShowPanWindow or rendering. ShowPanWindow must run
 * before OnPreRender for the pan script to be emitted.
 */
using System;
using System.Web;
using System.Drawing;
using System.Drawing.Imaging;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Globalization;
using System.IO;
using System.Web.Hosting;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.Design.WebControls;
using Gartavan.ImageKit.Web.Properties;

namespace Gartavan.ImageKit.Web
{
    #region ImageKit Control

    /// <summary>
	/// ImageKit control
	/// </summary>
    [ToolboxData("<{0}:ImageKit runat=server></{0}:ImageKit>"),Designer(typeof(ImageKitDesigner))]
    public class ImageKit : WebControl
    {
        #region fields
        /// <summary>
        /// Its ToString() is sent in the stream URL as the format the browser receives; unset, it
        /// holds the enum's zero value.
        /// </summary>
        private BrowserImageFormat _browserImageFormat;
        /// <summary>
        /// Stored and returned by EnableImagePopupMenu; no method here reads it.
        /// </summary>
        private bool _enableImagePopupMenu;
        private bool _gifAnimation = false;
        /// <summary>
        /// Last failure code. SaveImageToFile and SaveRawDataToFile/Stream reset it to Error.OK
        /// first, while the load methods only write it on failure, so after a successful load it
        /// still holds whatever an earlier call left.
        /// </summary>
        private Error _error;
        /// <summary>
        /// Passed to IkFile on every load, to the pan window and into the stream URL; starts at 800
        /// even though the property's DefaultValue attribute says 0.
        /// </summary>
        private int _vectorHeight = 800;
        private int _vectorWidth = 800;
        private bool _transparent = false;
        /// <summary>
        /// Kept at zero or above by the GifAnimationDelay setter and copied to IkFile on every
        /// save.
        /// </summary>
        private int _GifAnimationDelay = 0;
        private bool _interlace;
        /// <summary>
        /// Always within 0..100, because the JpegQuality setter ignores anything outside that
        /// range.
        /// </summary>
        private int _jpegQuality = 75;
        /// <summary>
        /// Kept between zero and JpegSubsamplingKind.YCbCr444 by the JpegSubsampling setter.
        /// </summary>
        private JpegSubsamplingKind _jpegSubsampling = 0;
        /// <summary>
        /// Pan window linked to this control; the Link setter disposes the one it replaces, and
        /// ShowPanWindow reads its sizes, ClientID and cursor.
        /// </summary>
        private PanWindow _linkpanel;
        /// <summary>
        /// Set only by a successful ShowPanWindow; OnPreRender emits the pan script only while this
        /// is true and DisplayMode is ActualSize.
        /// </summary>
        private bool _renderPanel;
        /// <summary>
        /// Each JPEG 2000 setting below is copied to IkFile just before every save and is not
        /// checked here; zero is the unset value of the numeric ones.
        /// </summary>
        private bool _JPEG2000Reversible = true;
        private double _JPEG2000Size = 0;
        private int _JPEG2000TileWidth = 0;
        private int _JPEG2000TileHeight = 0;
        private int _JPEG2000NumResLevel = 0;
        private int _JPEG2000PrecinctWidth = 0;
        private int _JPEG2000PrecinctHeight = 0;
        private int _JPEG2000CodeBlockWidth = 0;
        private int _JPEG2000CodeBlockHeight = 0;
        /// <summary>
        /// Copied to IkFile.TiffSaveOneStrip on each save.
        /// </summary>
        private bool _SaveOneStrip = false;

        /// <summary>
        /// Copied to IkFile on each save together with the green and blue parts and the Transparent
        /// flag.
        /// </summary>
        private byte _transparentRed = 0;
        private byte _transparentGreen = 0;
        private byte _transparentBlue = 0;

        /// <summary>
        /// CSS background of the outer div, written in AddAttributesToRender; this is separate from
        /// the BackgroundRed/Green/Blue bytes, which go to IkFile and the stream URL.
        /// </summary>
        private Color _backgroundColor = System.Drawing.Color.Gainsboro;

        /// <summary>
        /// Sent to IkFile on load, to the pan window and into the stream URL together with the
        /// three background bytes below.
        /// </summary>
        private bool _backgroundPaint = true;
        private byte _backgroundRed = 255;
        private byte _backgroundGreen = 255;
        private byte _backgroundBlue = 255;
        /// <summary>
        /// Copied to IkFile.Comment on each save.
        /// </summary>
        private string _comment = "";
        /// <summary>
        /// Never changed here, so ShowPanWindow always passes true for this argument.
        /// </summary>
        private bool _showFullView = true;
        /// <summary>
        /// Offsets of the pan image inside the pan window, computed in ShowPanWindow and written
        /// into the pan script by OnPreRender.
        /// </summary>
        private int _panLeft;
        private int _panTop;
        /// <summary>
        /// Pan window div size taken from Link; OnPreRender uses half of each to centre the
        /// script's offset.
        /// </summary>
        private int _panDivWidth;
        private int _panDivHeight;
        /// <summary>
        /// Client id and CSS cursor string of the linked pan window, filled in ShowPanWindow for
        /// the script.
        /// </summary>
        private string _panClientId;
        private string _panCursor;
        /// <summary>
        /// Chooses overflow auto or hidden on the outer div.
        /// </summary>
        private bool _ScrollBars = true;
        /// <summary>
        /// The loaded image. Null means nothing is loaded, and save, pan and render all check it
        /// first; a failed load resets it to null.
        /// </summary>
        private Bitmap _img;
        /// <summary>
        /// Native handle reported by IkFile after a load and handed back to IkFile before each
        /// save.
        /// </summary>
        private IntPtr _imgHandle;
        /// <summary>
        /// Sizes of the pan window and of the pan image in it, copied from Link in ShowPanWindow.
        /// </summary>
        private int _panWidth;
        private int _panHeight;
        private int _panImgWidth;
        private int _panImgHeight;
        /// <summary>
        /// Pan image size divided by drawn size, in each direction, used by the script to move
        /// between the two scales.
        /// </summary>
        private double _panImgRateY;
        private double _panImgRateX;
        /// <summary>
        /// The image's own pixel size and the size it is drawn at, both set by SetDrawSize.
        /// </summary>
        private int _imageWidth;
        private int _imageHeight;
        private int _drawWidth;
        private int _drawHeight;
        /// <summary>
        /// Controls SetDrawSize, and ShowPanWindow works only in ActualSize.
        /// </summary>
        private DisplayMode _displayMode;
        /// <summary>
        /// Set from the licence check at the start of each load or raw-data read and passed as the
        /// last argument to StreamUrl.Build.
        /// </summary>
        private bool _xpsBrowser;
        /// <summary>
        /// Scratch string reused for probe paths and the session id; it carries no state between
        /// calls.
        /// </summary>
        private string _structTmp = "";
        /// <summary>
        /// Page index passed to IkFile on load, to the pan window and into the stream URL.
        /// </summary>
        private int _loadPage = 0;
        /// <summary>
        /// Byte buffer shared by the raw-data methods: it is filled by LoadRawDataFromFile/Stream
        /// and SaveImageToRawData, and read by LoadImageFromRawData, SaveRawDataToFile/Stream and
        /// RenderContents.
        /// </summary>
        private byte[] _RawData;
        /// <summary>
        /// True after LoadImageFromRawData and false after LoadImageFromFile; RenderContents uses
        /// it to serve the image from the session instead of the Url.
        /// </summary>
        private bool _rawLoaded;

        /// <summary>
        /// Copied to IkFile on each save; after appending saves, CloseMultiTiff finishes the
        /// multi-page file.
        /// </summary>
        private bool _TiffAppend;
        private TiffColorSpaceKind _TiffColorSpace;
        private bool _PNGAlpha;
        /// <summary>
        /// Single helper instance reused by every load and save, so a setting copied onto it, such
        /// as FileName, stays there until a later call overwrites it.
        /// </summary>
        private IkFile _ikFile;
        #endregion

        #region constructor
        /// <summary>
        /// Gives the control a 100 by 100 default size and creates the helper that every load and
        /// save uses.
        /// </summary>
        public ImageKit()
        {
            this.Width = 100;
            this.Height = 100;
            this._ikFile = new IkFile();
        }
        #endregion

        #region properties

        /// <summary>
        /// Overrides BackColor to keep the colour in _backgroundColor, which AddAttributesToRender
        /// writes as the div's CSS background. Like every property here except Url, it lives in a
        /// plain field and not in ViewState, so it must be set again on each request.
        /// </summary>
        [
        Category("ImageKit"),
        DefaultValue(typeof(System.Drawing.Color), "Gainsboro"),
        Bindable(true),
        TypeConverter(typeof(WebColorConverter))
        ]
        public override Color BackColor
        {
            get
            {
                return _backgroundColor;
            }
            set
            {
                _backgroundColor = value;
            }
        }

        /// <summary>
        /// Blue part of the background that IkFile paints when BackgroundPaint is on; the value is
        /// also sent in the stream URL and to the pan window.
        /// </summary>
        [
        Category("ImageKit"),
        DefaultValue(255),
        Bindable(true)
        ]
        public byte BackgroundBlue
        {
            get
            {
                return _backgroundBlue;
            }
            set
            {
                _backgroundBlue = value;
            }
        }

        [
        Category("ImageKit"),
        DefaultValue(255),
        Bindable(true)
        ]
        public byte BackgroundGreen
        {
            get
            {
                return _backgroundGreen;
            }
            set
            {
                _backgroundGreen = value;
            }
        }

        /// <summary>
        /// Passed to IkFile on load, to the pan window and to the stream handler, together with the
        /// three background bytes.
        /// </summary>
        [
        Category("ImageKit"),
        DefaultValue(true),
        Bindable(true)
        ]
        public bool BackgroundPaint
        {
            get
            {
                return _backgroundPaint;
            }
            set
            {
                _backgroundPaint = value;
            }
        }

        [
        Category("ImageKit"),
        DefaultValue(255),
        Bindable(true)
        ]
        public byte BackgroundRed
        {
            get
            {
                return _backgroundRed;
            }
            set
            {
                _backgroundRed = value;
            }
        }

        /// <summary>
        /// The format the browser receives from the stream handler; only its enum name travels,
        /// inside the URL.
        /// </summary>
        [
        Category("ImageKit"),
        DefaultValue(typeof(BrowserImageFormat), "jpg"),
        Bindable(true)
        ]
        public BrowserImageFormat BrowserImageFormat
        {
            get
            {
                return _browserImageFormat;
            }
            set
            {
                _browserImageFormat = value;
            }
        }

        /// <summary>
        /// Stretch, Scale, Clear and ActualSize pick the drawn size in SetDrawSize, and a pan
        /// window is shown only for ActualSize.
        /// </summary>
        [
        Category("ImageKit"),
        DefaultValue(typeof(DisplayMode), "Clear"),
        Bindable(true)
        ]
        public DisplayMode DisplayMode
        {
            get
            {
                return _displayMode;
            }
            set
            {
                _displayMode = value;
            }
        }

        /// <summary>
        /// Copied into IkFile.Comment before each save.
        /// </summary>
        [
        Category("ImageKit"),
        DefaultValue(""),
        Bindable(true)
        ]
        public string Comment
        {
            get
            {
                return _comment;
            }
            set
            {
                _comment = value;
            }
        }
        
        [
        Category("ImageKit"),
        DefaultValue(true),
        Bindable(true)
        ]
        public bool DXFBlack
        {
            get
            {
                return false;
            }
            set
            {
                return;
            }
        }

        [
        Category("ImageKit"),
        DefaultValue(false),
        Bindable(true)
        ]
        public bool EnableImagePopupMenu
        {
            get
            {
                return _enableImagePopupMenu;
            }
            set
            {
                _enableImagePopupMenu = value;
            }
        }

        /// <summary>
        /// Read-only view of _error; check it after a method returns false, and after
        /// LoadRawDataFromStream, which returns nothing.
        /// </summary>
        [
        Browsable(false),
        Category("ImageKit")
        ]
        public Error ErrorStatus
        {
            get
            {
                return _error;
            }
        }

        [
        Category("ImageKit"),
        DefaultValue(false),
        Bindable(true)
        ]
        public bool GifAnimation
        {
            get
            {
                return _gifAnimation;
            }
            set
            {
                _gifAnimation = value;
            }
        }

        /// <summary>
        /// Negative delays are stored as zero, so setting -5 gives 0.
        /// </summary>
        [
        Category("ImageKit"),
        DefaultValue(0),
        Bindable(true)
        ]
        public int GifAnimationDelay
        {
            get
            {
                return _GifAnimationDelay;
            }
            set
            {
                if (value < 0) value = 0;
                _GifAnimationDelay = value;
                return;
            }
        }

        [
        Category("ImageKit"),
        DefaultValue(false),
        Bindable(true)
        ]
        public bool Interlace
        {
            get
            {
                return _interlace;
            }
            set
            {
                _interlace = value;
            }
        }

        [
        Category("ImageKit"),
        DefaultValue(0),
        Bindable(true)
        ]
        public int JPEG2000CodeBlockHeight
        {
            get
            {
                return _JPEG2000CodeBlockHeight;
            }
            set
            {
                _JPEG2000CodeBlockHeight = value;
            }
        }

        [
        Category("ImageKit"),
        DefaultValue(0),
        Bindable(true)
        ]
        public int JPEG2000CodeBlockWidth
        {
            get
            {
                return _JPEG2000CodeBlockWidth;
            }
            set
            {
                _JPEG2000CodeBlockWidth = value;
            }
        }

        [
        Category("ImageKit"),
        DefaultValue(0),
        Bindable(true)
        ]
        public int JPEG2000NumResLevel
        {
            get
            {
                return _JPEG2000NumResLevel;
            }
            set
            {
                _JPEG2000NumResLevel = value;
            }
        }

        [
        Category("ImageKit"),
        DefaultValue(0),
        Bindable(true)
        ]
        public int JPEG2000PrecinctHeight
        {
            get
            {
                return _JPEG2000PrecinctHeight;
            }
            set
            {
                _JPEG2000PrecinctHeight = value;
            }
        }

        [
        Category("ImageKit"),
        DefaultValue(0),
        Bindable(true)
        ]
        public int JPEG2000PrecinctWidth
        {
            get
            {
                return _JPEG2000PrecinctWidth;
            }
            set
            {
                _JPEG2000PrecinctWidth = value;
            }
        }

        [
        Category("ImageKit"),
        DefaultValue(true),
        Bindable(true)
        ]
        public bool JPEG2000Reversible
        {
            get
            {
                return _JPEG2000Reversible;
            }
            set
            {
                _JPEG2000Reversible = value;
            }
        }

        [
        Category("ImageKit"),
        DefaultValue((double)0),
        Bindable(true)
        ]
        public double JPEG2000Size
        {
            get
            {
                return _JPEG2000Size;
            }
            set
            {
                _JPEG2000Size = value;
            }
        }

        [
        Category("ImageKit"),
        DefaultValue(0),
        Bindable(true)
        ]
        public int JPEG2000TileHeight
        {
            get
            {
                return _JPEG2000TileHeight;
            }
            set
            {
                _JPEG2000TileHeight = value;
            }
        }

        [
        Category("ImageKit"),
        DefaultValue(0),
        Bindable(true)
        ]
        public int JPEG2000TileWidth
        {
            get
            {
                return _JPEG2000TileWidth;
            }
            set
            {
                _JPEG2000TileWidth = value;
            }
        }

        /// <summary>
        /// Values outside 0..100 are dropped and the previous quality stays, so setting 120 leaves
        /// the default 75 in place.
        /// </summary>
        [
        Category("ImageKit"),
        DefaultValue(75),
        Bindable(true)
        ]
        public int JpegQuality
        {
            get
            {
                return _jpegQuality;
            }
            set
            {
                if (value < 0 || value > 100) return;
                _jpegQuality = value;
                return;
            }
        }

        /// <summary>
        /// Clamped at both ends: a negative cast stores zero, and anything above YCbCr444 is stored
        /// as YCbCr444.
        /// </summary>
        [
        Category("ImageKit"),
        DefaultValue(0),
        Bindable(true)
        ]
        public JpegSubsamplingKind JpegSubsampling
        {
            get
            {
                return _jpegSubsampling;
            }
            set
            {
                if ((int)value < 0) value = 0;
                if (value > JpegSubsamplingKind.YCbCr444) value = JpegSubsamplingKind.YCbCr444;
                _jpegSubsampling = value;
                return;
            }
        }

        /// <summary>
        /// Setting a new panel disposes the one held before; ShowPanWindow returns false while this
        /// is null.
        /// </summary>
        [
        DefaultValue(null),
        Browsable(false)
        ]
        public PanWindow Link
        {
            get
            {
                return _linkpanel;
            }
            set
            {
                if (this._linkpanel != null)
                {
                    _linkpanel.Dispose();
                }
                _linkpanel = value;
            }
        }

        /// <summary>
        /// Page to load from a multi-page source; it is sent to IkFile, to the pan window and into
        /// the stream URL, so the rendered image shows the same page.
        /// </summary>
        [
        Category("ImageKit"),
        DefaultValue(0),
        Bindable(true)
        ]
        public int LoadPage
        {
            get
            {
                return _loadPage;
            }
            set
            {
                _loadPage = value;
            }
        }

        [
        Category("ImageKit"),
        DefaultValue(false),
        Bindable(true)
        ]
        public bool PngAlphaChannel
        {
            get
            {
                return _PNGAlpha;
            }
            set
            {
                _PNGAlpha = value;
            }
        }

        /// <summary>
        /// Buffer for the raw-data methods: set it before LoadImageFromRawData or
        /// SaveRawDataToFile, or read it after SaveImageToRawData or a raw-data load.
        /// </summary>
        [
        DefaultValue(null),
        Browsable(false)
        ]
        public byte[] RawData
        {
            get
            {
                return this._RawData;
            }
            set
            {
                this._RawData = value;
            }
        }

        [
        Category("ImageKit"),
        DefaultValue(true),
        Bindable(true)
        ]
        public bool ScrollBars
        {
            get
            {
                return _ScrollBars;
            }
            set
            {
                _ScrollBars = value;
            }
        }

        /// <summary>
        /// Reads the current request's session id through the scratch field and returns an empty
        /// string when the id is null.
        /// </summary>
        [
        Browsable(false)
        ]
        public string SessionID
        {
            get
            {
                _structTmp = HttpContext.Current.Session.SessionID;
                if (_structTmp != null)
                {
                    return _structTmp;
                }
                else
                {
                    return String.Empty;
                }
            }
        }

        /// <summary>
        /// When set, saves append pages to one TIFF, which CloseMultiTiff then closes.
        /// </summary>
        [
        Category("ImageKit"),
        DefaultValue(false),
        Bindable(true)
        ]
        public bool TiffAppend
        {
            get
            {
                return this._TiffAppend;
            }
            set
            {
                _TiffAppend = value;
            }
        }

        [
        Category("ImageKit"),
        DefaultValue(0),
        Bindable(true)
        ]
        public TiffColorSpaceKind TiffColorSpace
        {
            get
            {
                return this._TiffColorSpace;
            }
            set
            {
                _TiffColorSpace = value;
            }
        }

        [
        Category("ImageKit"),
        DefaultValue(false),
        Bindable(true)
        ]
        public bool TiffSaveOneStrip
        {
            get
            {
                return _SaveOneStrip;
            }
            set
            {
                _SaveOneStrip = value;
            }
        }

        [
        Category("ImageKit"),
        DefaultValue(false),
        Bindable(true)
        ]
        public bool Transparent
        {
            get
            {
                return false;
            }
            set
            {
                _transparent = false;
            }
        }

        [
        Category("ImageKit"),
        DefaultValue(0),
        Bindable(true)
        ]
        public byte TransparentBlue
        {
            get
            {
                return _transparentBlue;
            }
            set
            {
                if (value < 0) value = 0;
                if (value > 255) value = 255;
                _transparentBlue = value;
            }
        }

        [
        Category("ImageKit"),
        DefaultValue(0),
        Bindable(true)
        ]
        public byte TransparentGreen
        {
            get
            {
                return _transparentGreen;
            }
            set
            {
                if (value < 0) value = 0;
                if (value > 255) value = 255;
                _transparentGreen = value;
            }
        }

        [
        Category("ImageKit"),
        DefaultValue(0),
        Bindable(true)
        ]
        public byte TransparentRed
        {
            get
            {
                return _transparentRed;
            }
            set
            {
                if (value < 0) value = 0;
                if (value > 255) value = 255;
                _transparentRed = value;
            }
        }

        /// <summary>
        /// Virtual path of the source image, kept in ViewState under a key from StringTable so it
        /// survives postbacks; the getter turns a missing value into an empty string, so callers
        /// never get null.
        /// </summary>
        [
        Category("ImageKit"),
        DefaultValue(""),
        Bindable(true)
        ]
        public string Url
        {
            get
            {
                string url = (string)ViewState[StringTable.UrlStateKey()];
                if (url != null)
                {
                    return url;
                }
                else
                {
                    return String.Empty;
                }

            }
            set
            {
                ViewState[StringTable.UrlStateKey()] = value;
            }
        }

        /// <summary>
        /// Stored and passed to IkFile, the pan window and the stream URL along with VectorWidth.
        /// </summary>
        [
        Category("ImageKit"),
        DefaultValue(0),
        Bindable(true)
        ]
        public int VectorHeight
        {
            get
            {
                return _vectorHeight;
            }
            set
            {
                _vectorHeight = value;
            }
        }

        [
        Category("ImageKit"),
        DefaultValue(0),
        Bindable(true)
        ]
        public int VectorWidth
        {
            get
            {
                return _vectorWidth;
            }
            set
            {
                _vectorWidth = value;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Load an image from a file.
        /// </summary>
        /// <param name="LoadFormat">the format to load an image as</param>
        /// <returns></returns>
        public bool LoadImageFromFile(LoadFileType LoadFormat)
        {
            // An empty Url makes the method return false without touching _error.
            if (Url == null) return false;
            if (Url.Length < 1) return false;
            try
            {
                // The licence result is stored for the stream URL that RenderContents builds
                // later.
                if (!TrialLicense.CheckLicenseWeb()) _xpsBrowser = false;
                else _xpsBrowser = true;
                // Probes for the assembly. If it exists at the mapped local-assembly path,
                // CurrentPath is the page's physical folder. Otherwise, if the assembly file sits
                // in that folder, CurrentPath is the folder with BinFolderName appended; if
                // neither file exists, it stays empty.
                _structTmp = HttpContext.Current.Request.MapPath(StringTable.LocalAssemblyPath());
                // Cleared first so a path from an earlier call does not remain when neither probe
                // matches.
                _ikFile.CurrentPath = "";
                if (File.Exists(_structTmp))
                {
                    _ikFile.CurrentPath = HttpContext.Current.Request.MapPath(".");
                }
                else
                {
                    _structTmp = HttpContext.Current.Request.MapPath(".") + StringTable.AssemblyFileName();
                    if (File.Exists(_structTmp))
                    {
                        _ikFile.CurrentPath = HttpContext.Current.Request.MapPath(".") + StringTable.BinFolderName();
                    }
                }
                if (Url != null)
                {
                    if (Url.Length > 0)
                    {
                        // MapPathSecure turns the virtual Url into a physical path relative to
                        // this control.
                        _ikFile.FileName = MapPathSecure(Url);
                    }
                }
                // These settings are copied before the call because IkFile uses them while it
                // decodes.
                _ikFile.LoadPage = LoadPage;
                _ikFile.VectorWidth = this.VectorWidth;
                _ikFile.VectorHeight = this.VectorHeight;
                _ikFile.BackgroundPaint = BackgroundPaint;
                _ikFile.BackgroundRed = BackgroundRed;
                _ikFile.BackgroundGreen = BackgroundGreen;
                _ikFile.BackgroundBlue = BackgroundBlue;
                _ikFile.WebIk = true;
                // The result is cast to Bitmap, so any other Image type throws here and the catch
                // records LoadFailed.
                _img = (Bitmap)_ikFile.LoadImageFromFile(LoadFormat);
                // Marks a file load, so RenderContents points the img at the Url instead of the
                // session.
                _rawLoaded = false;
                // The handle is kept so that later saves can hand it back to IkFile.
                _imgHandle = _ikFile.ImageHandle;
                // A null image without an exception means IkFile reported the failure, and its
                // error code is copied.
                if (_img == null)
                {
                    _error = _ikFile.ErrorStatus;
                    return false;
                }
            }
            catch (Exception)
            {
                // Clearing the image makes later saves, pans and renders see that nothing is
                // loaded.
                _img = null;
                _error = Error.LoadFailed;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Load an image from raw data.
        /// </summary>
        /// <param name="LoadFormat">the format to load an image as</param>
        /// <returns></returns>
        public bool LoadImageFromRawData(LoadFileType LoadFormat)
        {
            // Decodes _RawData, so RawData or one of the raw-data readers must have filled it
            // first; unlike the file load, it does not check Url.
            try
            {
                if (!TrialLicense.CheckLicenseWeb()) _xpsBrowser = false;
                else _xpsBrowser = true;
                _structTmp = HttpContext.Current.Request.MapPath(StringTable.LocalAssemblyPath());
                _ikFile.CurrentPath = "";
                if (File.Exists(_structTmp))
                {
                    _ikFile.CurrentPath = HttpContext.Current.Request.MapPath(".");
                }
                else
                {
                    _structTmp = HttpContext.Current.Request.MapPath(".") + StringTable.AssemblyFileName();
                    if (File.Exists(_structTmp))
                    {
                        _ikFile.CurrentPath = HttpContext.Current.Request.MapPath(".") + StringTable.BinFolderName();
                    }
                }
                _ikFile.LoadPage = LoadPage;
                _ikFile.VectorWidth = this.VectorWidth;
                _ikFile.VectorHeight = this.VectorHeight;
                _ikFile.BackgroundPaint = BackgroundPaint;
                _ikFile.BackgroundRed = BackgroundRed;
                _ikFile.BackgroundGreen = BackgroundGreen;
                _ikFile.BackgroundBlue = BackgroundBlue;
                // The helper decodes from this buffer instead of a file name.
                _ikFile.RawData = _RawData;
                _ikFile.WebIk = true;
                _img = (Bitmap)_ikFile.LoadImageFromRawData(LoadFormat);
                // Marks a raw-data load, so RenderContents puts _RawData into the session and
                // sends an empty path to the handler.
                _rawLoaded = true;
                _imgHandle = _ikFile.ImageHandle;
                if (_img == null)
                {
                    _error = _ikFile.ErrorStatus;
                    return false;
                }
            }
            catch (Exception)
            {
                _img = null;
                _error = Error.LoadFailed;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Load raw data from a file.
        /// </summary>
        /// <returns></returns>
        public bool LoadRawDataFromFile()
        {
            // Reads the file at Url into _RawData without decoding it. When Url is empty, FileName
            // keeps whatever an earlier call on this control set.
            try
            {
                if (!TrialLicense.CheckLicenseWeb()) _xpsBrowser = false;
                else _xpsBrowser = true;
                _structTmp = HttpContext.Current.Request.MapPath(StringTable.LocalAssemblyPath());
                _ikFile.CurrentPath = "";
                if (File.Exists(_structTmp))
                {
                    _ikFile.CurrentPath = HttpContext.Current.Request.MapPath(".");
                }
                else
                {
                    _structTmp = HttpContext.Current.Request.MapPath(".") + StringTable.AssemblyFileName();
                    if (File.Exists(_structTmp))
                    {
                        _ikFile.CurrentPath = HttpContext.Current.Request.MapPath(".") + StringTable.BinFolderName();
                    }
                }
                if (Url != null)
                {
                    if (Url.Length > 0)
                    {
                        _ikFile.FileName = MapPathSecure(Url);
                    }
                }

                // The helper fills its own RawData, which is then copied into this control's
                // buffer.
                _ikFile.LoadRawDataFromFile();
                this._RawData = _ikFile.RawData;
            }
            catch (Exception)
            {
                // Any exception is recorded as FileCopyError and the method returns false.
                _error = Error.FileCopyError;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Load raw data from a stream.
        /// </summary>
        /// <param name="strm">the stream to read the raw data from</param>
        public void LoadRawDataFromStream(MemoryStream strm)
        {
            // Copies the stream's bytes into _RawData through the helper. It returns nothing, so a
            // failure shows only as SaveFailed in ErrorStatus.
            try
            {
                if (!TrialLicense.CheckLicenseWeb()) _xpsBrowser = false;
                else _xpsBrowser = true;
                _structTmp = HttpContext.Current.Request.MapPath(StringTable.LocalAssemblyPath());
                _ikFile.CurrentPath = "";
                if (File.Exists(_structTmp))
                {
                    _ikFile.CurrentPath = HttpContext.Current.Request.MapPath(".");
                }
                else
                {
                    _structTmp = HttpContext.Current.Request.MapPath(".") + StringTable.AssemblyFileName();
                    if (File.Exists(_structTmp))
                    {
                        _ikFile.CurrentPath = HttpContext.Current.Request.MapPath(".") + StringTable.BinFolderName();
                    }
                }
                _ikFile.LoadRawDataFromStream(strm);
                this._RawData = _ikFile.RawData;
            }
            catch (Exception)
            {
                _error = Error.SaveFailed;
            }
        }

        
        /// <summary>
        /// Save image to a file.
        /// </summary>
        /// <param name="SaveFormat">the format to save an image as</param>
        /// <param name="SaveUrl">The virtual path of the saved image</param>
        /// <returns></returns>
        public bool SaveImageToFile(SaveFileType SaveFormat, string SaveUrl)
        {
            // Writes the loaded image to the physical path mapped from SaveUrl, using every
            // encoder setting held by this control.
            try
            {
                // Returns false without setting _error when no image is loaded.
                if (_img == null) return false;
                // Reset first so that ErrorStatus reflects this save only.
                _error = Error.OK;
                _structTmp = HttpContext.Current.Request.MapPath(StringTable.LocalAssemblyPath());
                _ikFile.CurrentPath = "";
                if (File.Exists(_structTmp))
                {
                    _ikFile.CurrentPath = HttpContext.Current.Request.MapPath(".");
                }
                else
                {
                    _structTmp = HttpContext.Current.Request.MapPath(".") + StringTable.AssemblyFileName();
                    if (File.Exists(_structTmp))
                    {
                        _ikFile.CurrentPath = HttpContext.Current.Request.MapPath(".") + StringTable.BinFolderName();
                    }
                }
                // Hands back the handle from the last load along with the file name and every
                // format option, since the helper reads them all during the save.
                _ikFile.ImageHandle = _imgHandle;
                _ikFile.FileName = MapPathSecure(SaveUrl);
                _ikFile.Comment = _comment;
                _ikFile.GifAnimation = _gifAnimation;
                _ikFile.GifAnimationDelay = _GifAnimationDelay;
                _ikFile.Interlace = _interlace;
                _ikFile.JpegQuality = _jpegQuality;
                _ikFile.JpegSubsamp = _jpegSubsampling;
                _ikFile.TransparentRed = _transparentRed;
                _ikFile.TransparentGreen = _transparentGreen;
                _ikFile.TransparentBlue = _transparentBlue;
                _ikFile.PngAlphaChannel = _PNGAlpha;
                _ikFile.TiffAppend = _TiffAppend;
                _ikFile.TiffColorSpace = _TiffColorSpace;
                _ikFile.TiffSaveOneStrip = _SaveOneStrip;
                _ikFile.Transparent = _transparent;
                _ikFile.JPEG2000Reversible = _JPEG2000Reversible;
                _ikFile.JPEG2000Size = _JPEG2000Size;
                _ikFile.JPEG2000TileWidth = _JPEG2000TileWidth;
                _ikFile.JPEG2000TileHeight = _JPEG2000TileHeight;
                _ikFile.JPEG2000NumResLevel = _JPEG2000NumResLevel;
                _ikFile.JPEG2000PrecinctWidth = _JPEG2000PrecinctWidth;
                _ikFile.JPEG2000PrecinctHeight = _JPEG2000PrecinctHeight;
                _ikFile.JPEG2000CodeBlockWidth = _JPEG2000CodeBlockWidth;
                _ikFile.JPEG2000CodeBlockHeight = _JPEG2000CodeBlockHeight;
               
                bool res = _ikFile.SaveImageToFile(SaveFormat, _img);
                
                // On failure IkFile's error code replaces OK; an exception returns false and
                // leaves _error at OK.
                if (!res) _error = _ikFile.ErrorStatus;
                return res;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Close the multi-Tiff after calling the function SaveImageToFile appending TIFF images.
        /// </summary>
        /// <returns></returns>
        public bool CloseMultiTiff()
        {
            // Completes a TIFF built by SaveImageToFile calls made while TiffAppend was true, and
            // returns the helper's result.
            return _ikFile.CloseMultiTiff();
        }

        /// <summary>
        /// Save an image to a raw data.
        /// </summary>
        /// <param name="SaveFormat">the format to save an image as</param>
        /// <param name="SaveImg">the Image to save</param>
        /// <returns></returns>
        public bool SaveImageToRawData(SaveFileType SaveFormat, System.Drawing.Image SaveImg)
        {
            // Encodes an image into bytes in _RawData; passing null encodes the loaded image, and
            // if none is loaded either, the method records NullBitmap.
            try
            {
                if (SaveImg == null)
                {
                    if (_img == null)
                    {
                        _error = Error.NullBitmap;
                        return false;
                    }
                    SaveImg = _img;
                }
                _structTmp = HttpContext.Current.Request.MapPath(StringTable.LocalAssemblyPath());
                _ikFile.CurrentPath = "";
                if (File.Exists(_structTmp))
                {
                    _ikFile.CurrentPath = HttpContext.Current.Request.MapPath(".");
                }
                else
                {
                    _structTmp = HttpContext.Current.Request.MapPath(".") + StringTable.AssemblyFileName();
                    if (File.Exists(_structTmp))
                    {
                        _ikFile.CurrentPath = HttpContext.Current.Request.MapPath(".") + StringTable.BinFolderName();
                    }
                }
                _ikFile.ImageHandle = _imgHandle;
                // FileName is taken from Url, even though the output goes to the buffer and not to
                // a file.
                if (Url != null)
                {
                    if (Url.Length > 0)
                    {
                        _ikFile.FileName = MapPathSecure(Url);
                    }
                }
                _ikFile.Comment = _comment;
                _ikFile.GifAnimation = _gifAnimation;
                _ikFile.GifAnimationDelay = _GifAnimationDelay;
                _ikFile.Interlace = _interlace;
                _ikFile.JpegQuality = _jpegQuality;
                _ikFile.JpegSubsamp = _jpegSubsampling;
                _ikFile.TransparentRed = _transparentRed;
                _ikFile.TransparentGreen = _transparentGreen;
                _ikFile.TransparentBlue = _transparentBlue;
                _ikFile.PngAlphaChannel = _PNGAlpha;
                _ikFile.TiffAppend = _TiffAppend;
                _ikFile.TiffColorSpace = _TiffColorSpace;
                _ikFile.TiffSaveOneStrip = _SaveOneStrip;
                _ikFile.Transparent = _transparent;
                _ikFile.JPEG2000Reversible = _JPEG2000Reversible;
                _ikFile.JPEG2000Size = _JPEG2000Size;
                _ikFile.JPEG2000TileWidth = _JPEG2000TileWidth;
                _ikFile.JPEG2000TileHeight = _JPEG2000TileHeight;
                _ikFile.JPEG2000NumResLevel = _JPEG2000NumResLevel;
                _ikFile.JPEG2000PrecinctWidth = _JPEG2000PrecinctWidth;
                _ikFile.JPEG2000PrecinctHeight = _JPEG2000PrecinctHeight;
                _ikFile.JPEG2000CodeBlockWidth = _JPEG2000CodeBlockWidth;
                _ikFile.JPEG2000CodeBlockHeight = _JPEG2000CodeBlockHeight;
               
                bool res = _ikFile.SaveImageToRawData(SaveFormat, SaveImg);

                // The helper's buffer is copied before res is checked, so _RawData changes even
                // when the save fails.
                this._RawData = _ikFile.RawData;
                if (!res) _error = _ikFile.ErrorStatus;
                return res;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Save raw data to a file.
        /// </summary>
        /// <returns></returns>
        public bool SaveRawDataToFile()
        {
            // Writes _RawData unchanged to the file mapped from Url; a null buffer returns false
            // without touching _error.
            try
            {
                if (this._RawData == null) return false;
                _error = Error.OK;
                _structTmp = HttpContext.Current.Request.MapPath(StringTable.LocalAssemblyPath());
                _ikFile.CurrentPath = "";
                if (File.Exists(_structTmp))
                {
                    _ikFile.CurrentPath = HttpContext.Current.Request.MapPath(".");
                }
                else
                {
                    _structTmp = HttpContext.Current.Request.MapPath(".") + StringTable.AssemblyFileName();
                    if (File.Exists(_structTmp))
                    {
                        _ikFile.CurrentPath = HttpContext.Current.Request.MapPath(".") + StringTable.BinFolderName();
                    }
                }
                if (Url != null)
                {
                    if (Url.Length > 0)
                    {
                        _ikFile.FileName = MapPathSecure(Url);
                    }
                }
                  // Passes this control's buffer to the helper, which writes it to the file.
                  _ikFile.RawData = this._RawData;
                  _ikFile.SaveRawDataToFile();
                }
                catch (Exception)
                {
                    // An exception is recorded as LoadFailed and the method returns false.
                    _error = Error.LoadFailed;
                    return false;
                }
                return true;
        }

        /// <summary>
        /// Save raw data to a stream.
        /// </summary>
        /// <returns></returns>
        public bool SaveRawDataToStream()
        {
            // Hands _RawData to the helper's stream save; a null buffer returns false, and an
            // exception records SaveFailed.
            try
            {
                if (this._RawData == null) return false;
                _error = Error.OK;
                _structTmp = HttpContext.Current.Request.MapPath(StringTable.LocalAssemblyPath());
                _ikFile.CurrentPath = "";
                if (File.Exists(_structTmp))
                {
                    _ikFile.CurrentPath = HttpContext.Current.Request.MapPath(".");
                }
                else
                {
                    _structTmp = HttpContext.Current.Request.MapPath(".") + StringTable.AssemblyFileName();
                    if (File.Exists(_structTmp))
                    {
                        _ikFile.CurrentPath = HttpContext.Current.Request.MapPath(".") + StringTable.BinFolderName();
                    }
                }
                _ikFile.RawData = this._RawData;
                _ikFile.SaveRawDataToStream();
                return true;
            }
            catch (Exception)
            {
                _error = Error.SaveFailed;
                return false;
            }
        }

        /// <summary>
        /// Display a Pan Window.
        /// </summary>
        /// <returns></returns>
        public bool ShowPanWindow()
        {
            // Needs a loaded image and a linked pan window; otherwise it returns false and
            // OnPreRender keeps the plain script.
            if (_img == null) return false;
            if (_linkpanel == null) return false;
            // Refreshes the image and drawn sizes, which the rates below divide by.
            SetDrawSize();
            // Only ActualSize sets up panning, and there the drawn size equals the image size.
            if (_displayMode == DisplayMode.ActualSize)
            {
                // The pan window is told the control's visible size, so it can size its marker for
                // the part of the image in view.
                Link.viewWidth = (int)Width.Value;
                Link.viewHeight = (int)Height.Value;
                Link.ShowPanWindow(Url, _imageWidth, _imageHeight, LoadPage, VectorWidth, VectorHeight, _showFullView, BackgroundPaint, BackgroundRed, BackgroundGreen, BackgroundBlue);
                _panWidth = Link.PanWidth;
                _panHeight = Link.PanHeight;
                _panImgWidth = Link.PanImageWidth;
                _panImgHeight = Link.PanImageHeight;
                // Rates convert drawn pixels to pan pixels: a 1600x1200 image with a 200x150 pan
                // image gives 0.125 in both directions.
                _panImgRateX = (double)_panImgWidth / (double)_drawWidth;
                _panImgRateY = (double)_panImgHeight / (double)_drawHeight;
                // Centres the pan image in the pan window by integer division: a 240x180 window
                // with a 200x150 image gives left 20 and top 15.
                _panLeft = (_panWidth - _panImgWidth) / 2;
                _panTop = (_panHeight - _panImgHeight) / 2;
                _panDivWidth = Link.PanDivWidth;
                _panDivHeight = Link.PanDivHeight;
                _panClientId = Link.ClientID;
                // Maps the pan window's cursor enum to the CSS cursor text used by the script; a
                // value with no case leaves _panCursor unchanged.
                switch (Link.Cursor)
                {
                    case PanCursor.Default:
                        _panCursor = StringTable.CursorDefault();
                        break;
                    case PanCursor.AllScroll:
                        _panCursor = StringTable.CursorAllScroll();
                        break;
                    case PanCursor.Auto:
                        _panCursor = StringTable.CursorAuto();
                        break;
                    case PanCursor.ColResize:
                        _panCursor = StringTable.CursorColResize();
                        break;
                    case PanCursor.CrossHair:
                        _panCursor = StringTable.CursorCrossHair();
                        break;
                    case PanCursor.Hand:
                        _panCursor = StringTable.CursorHand();
                        break;
                    case PanCursor.Help:
                        _panCursor = StringTable.CursorHelp();
                        break;
                    case PanCursor.Move:
                        _panCursor = StringTable.CursorMove();
                        break;
                    case PanCursor.NoDrop:
                        _panCursor = StringTable.CursorNoDrop();
                        break;
                    case PanCursor.NotAllowed:
                        _panCursor = StringTable.CursorNotAllowed();
                        break;
                    case PanCursor.Pointer:
                        _panCursor = StringTable.CursorPointer();
                        break;
                    case PanCursor.Progress:
                        _panCursor = StringTable.CursorProgress();
                        break;
                    case PanCursor.RowResize:
                        _panCursor = StringTable.CursorRowResize();
                        break;
                    case PanCursor.Text:
                        _panCursor = StringTable.CursorText();
                        break;
                    case PanCursor.VerticalText:
                        _panCursor = StringTable.CursorVerticalText();
                        break;
                    case PanCursor.Wait:
                        _panCursor = StringTable.CursorWait();
                        break;
                    case PanCursor.NResize:
                        _panCursor = StringTable.CursorNResize();
                        break;
                    case PanCursor.NEResize:
                        _panCursor = StringTable.CursorNEResize();
                        break;
                    case PanCursor.NWResize:
                        _panCursor = StringTable.CursorNWResize();
                        break;
                    case PanCursor.SResize:
                        _panCursor = StringTable.CursorSResize();
                        break;
                    case PanCursor.SEResize:
                        _panCursor = StringTable.CursorSEResize();
                        break;
                    case PanCursor.SWResize:
                        _panCursor = StringTable.CursorSWResize();
                        break;
                    case PanCursor.EResize:
                        _panCursor = StringTable.CursorEResize();
                        break;
                    case PanCursor.WResize:
                        _panCursor = StringTable.CursorWResize();
                        break;
                }
                // Tells OnPreRender to emit the pan script for this request.
                _renderPanel = true;
                return true;
            }
            return false;
        }


        /// <summary>
        /// Find the first HtmlForm in a control collection, searching child controls recursively.
        /// </summary>
        /// <param name="objCC">the controls to search</param>
        /// <returns>
        /// The form found, or a new HtmlForm if there is none.
        /// </returns>
        private HtmlForm GetForm(ControlCollection objCC)
        {
            foreach (Control objC in objCC)
            {
                // Matches the exact type, so a class derived from HtmlForm is not returned here.
                if (objC.GetType() == typeof(HtmlForm))
                {
                    return (HtmlForm)objC;
                }
                else if (objC.HasControls())
                {
                    return GetForm(objC.Controls);
                }
            }
            return new HtmlForm();
        }



        /// <summary>
        /// Registers a startup script on every request: a fixed default script, or, after
        /// ShowPanWindow in ActualSize, a pan script built from StringTable pieces and values
        /// computed there.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            string strFunc;
            // With no pan window prepared, the default script is used.
            if (!_renderPanel) strFunc = StringTable.TextAt280Len370();
            else
            {
                // Checked again because DisplayMode can change after ShowPanWindow has set
                // _renderPanel.
                if (_displayMode != DisplayMode.ActualSize)
                {
                    strFunc = StringTable.TextAt280Len370();
                }
                else
                {
                    // Joins the control's and pan window's client ids, offsets, rates and cursor.
                    // Rates use the invariant culture so 0.125 never becomes 0,125 on a server set
                    // to a comma-decimal culture. The offsets are negated half div sizes plus
                    // centring: a div width of 40 with left 20 gives -40.
                    strFunc = StringTable.TextAt2086Len326() + this.ClientID + StringTable.TextAt188Len92() +
                          _panClientId + StringTable.TextAt2968Len82() + _panLeft + StringTable.TextAt1656Len40() + _panImgRateX.ToString(CultureInfo.InvariantCulture) +
                          StringTable.TextAt1088Len54() + _panTop + StringTable.TextAt66Len38() + _panImgRateY.ToString(CultureInfo.InvariantCulture) +
                          StringTable.TextAt2912Len56() + 0 + StringTable.TextAt1656Len40() + _panImgRateX.ToString(CultureInfo.InvariantCulture) +
                          StringTable.TextAt2454Len50() + 0 + StringTable.TextAt66Len38() + _panImgRateY.ToString(CultureInfo.InvariantCulture) +
                          StringTable.TextAt1242Len198() + this.ClientID + StringTable.TextAt1994Len92() + _panClientId +
                          StringTable.TextAt188Len92() + _panClientId + StringTable.TextAt756Len164() + _panCursor +
                          StringTable.PanScriptOffsetX() + ((_panDivWidth / 2 + _panLeft) * -1) + StringTable.PanScriptRate() + _panImgRateX.ToString(CultureInfo.InvariantCulture) +
                          StringTable.PanScriptOffsetY() + ((_panDivHeight / 2 + _panTop) * -1) + StringTable.PanScriptRate() + _panImgRateY.ToString(CultureInfo.InvariantCulture) +
                          StringTable.PanScriptResetLeft() + _panLeft + StringTable.TextAt1656Len40() + _panImgRateX.ToString(CultureInfo.InvariantCulture) +
                          StringTable.PanScriptResetTop() + _panTop + StringTable.TextAt66Len38() + _panImgRateY.ToString(CultureInfo.InvariantCulture) +
                          StringTable.PanScriptZeroLeft() + 0 + StringTable.TextAt1656Len40() + _panImgRateX.ToString(CultureInfo.InvariantCulture) +
                          StringTable.PanScriptZeroTop() + 0 + StringTable.TextAt66Len38() + _panImgRateY.ToString(CultureInfo.InvariantCulture) +
                          StringTable.PanScriptEnd();
                }
            }
            // The script is registered under a fixed key from StringTable, and the page emits it
            // once per key.
            this.Page.RegisterStartupScript(StringTable.StartupScriptKey(), strFunc);
        }

        /// <summary>
        /// Renders the control as a div, so the img inside sits in a block whose overflow style
        /// comes from AddAttributesToRender.
        /// </summary>
        protected override HtmlTextWriterTag TagKey
        {
            get
            {
                return HtmlTextWriterTag.Div;
            }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            base.Render(writer);
        }

        /// <summary>
        /// The image size and the size it is drawn at: Stretch fills the control, Scale fits it
        /// keeping the aspect ratio, Clear and ActualSize keep the image's own size.
        /// </summary>
        private void SetDrawSize()
        {
            // Leaves the previous sizes untouched when nothing is loaded.
            if (_img == null) return;
            _imageWidth = _img.Width;
            _imageHeight = _img.Height;
            _drawWidth = _imageWidth;
            _drawHeight = _imageHeight;
            if (_displayMode == DisplayMode.Stretch)
            {
                // Stretch uses the control's Width and Height values as pixels, truncated,
                // whatever their Unit type.
                _drawWidth = (int)Width.Value;
                _drawHeight = (int)Height.Value;
            }
            else if (_displayMode == DisplayMode.Scale)
            {
                // The smaller ratio fits both sides: a 400x300 control and a 1600x800 image give
                // ratios 0.25 and 0.375, so the image is drawn at 400x200.
                double rate = Math.Min(Width.Value / _imageWidth, Height.Value / _imageHeight);
                // At least 1 pixel is kept: a 1x5000 image in a 100x100 control has rate 0.02, and
                // its width 0.02 truncates to 0, which becomes 1.
                _drawWidth = Math.Max(1, (int)(_imageWidth * rate));
                _drawHeight = Math.Max(1, (int)(_imageHeight * rate));
            }
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            // The base attributes are written first, then the background and overflow styles are
            // added to the div.
            base.AddAttributesToRender(writer);
            // ColorTranslator.ToHtml gives a name for a named colour, so the Gainsboro default is
            // written as Gainsboro, and #rrggbb for other colours.
            writer.AddStyleAttribute(HtmlTextWriterStyle.BackgroundColor, ColorTranslator.ToHtml(_backgroundColor));
            writer.AddStyleAttribute(HtmlTextWriterStyle.Overflow, _ScrollBars ? "auto" : "hidden");
        }

        /// <summary>
        /// Writes the loaded image as an img element that fetches it through IkStream: by its Url,
        /// or, when it was loaded from RawData, from the bytes put into the session for the handler.
        /// The handler's trial box is left out only when the licence check passed.
        /// </summary>
        protected override void RenderContents(HtmlTextWriter writer)
        {
            // With nothing loaded, the div is rendered empty.
            if (_img == null) return;
            // Recomputed here because Width, Height or DisplayMode may have changed since the load
            // or since ShowPanWindow.
            SetDrawSize();
            string path = Url;
            if (_rawLoaded)
            {
                // The handler reads the bytes from the session key in Settings, so the path sent
                // in the URL is empty.
                HttpContext.Current.Session[Settings.Default.SSN] = _RawData;
                path = String.Empty;
            }
            // Every load setting travels in the URL, so the handler can decode the same page with
            // the same background and size.
            writer.AddAttribute(HtmlTextWriterAttribute.Src, StreamUrl.Build(this, path, _drawWidth, _drawHeight, _browserImageFormat.ToString(), LoadPage, VectorWidth, VectorHeight, BackgroundPaint, BackgroundRed, BackgroundGreen, BackgroundBlue, _xpsBrowser));
            // The width and height attributes match the size encoded in the URL, so the browser
            // draws the image at that size.
            writer.AddAttribute(HtmlTextWriterAttribute.Width, _drawWidth.ToString());
            writer.AddAttribute(HtmlTextWriterAttribute.Height, _drawHeight.ToString());
            writer.RenderBeginTag(HtmlTextWriterTag.Img);
            writer.RenderEndTag();
        }
        #endregion
    }
    #endregion
}
