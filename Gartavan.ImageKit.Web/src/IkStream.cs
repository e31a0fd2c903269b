/*
 * Serves one image per request by reading size, page, vector size, background colour and output
 * format from request values keyed by names in Settings. The source is either bytes left in the
 * session, which are taken out once read, or a file path in the request, and IkFile decodes it.
 * The result is stretched to the requested width and height, may get a text banner at the top
 * left, and is written to the response as GIF, PNG or JPEG.
 */
using Gartavan.ImageKit.Web.Properties;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.SessionState;
using System.Drawing;

namespace Gartavan.ImageKit.Web
{
    public class IkStream : IHttpHandler, IRequiresSessionState
    {
        /// <summary>
        /// False keeps ASP.NET from reusing an instance, which matters because every request value
        /// is held in instance fields.
        /// </summary>
        public bool IsReusable
        {
            get { return false; }
        }

        /// <summary>
        /// Made once per handler by the constructor, filled in by ProcessRequest and then asked to
        /// decode the source image.
        /// </summary>
        private IkFile _ikFile;

        private Int32 _width;
        private Int32 _height;
        private Int32 _page;
        /// <summary>
        /// _vw and _vh are passed on as VectorWidth and VectorHeight and are 0 when the request
        /// leaves them out.
        /// </summary>
        private Int32 _vw;

        private Int32 _vh;

        private Boolean _isFile;
        private Boolean _backgroundPaint;
        /// <summary>
        /// True only when the CType value reduces to Settings.Default.PNG, and when true no banner
        /// is drawn.
        /// </summary>
        private Boolean _imgType;
        private Boolean _liceAlert;

        private Byte _r;
        private Byte _g;
        private Byte _b;
        private String _format;

        private String _path;

        private Bitmap img;
        private byte[] _rawData;

        public void ProcessRequest(HttpContext context)
        {
            HttpRequest request = context.Request;
            HttpResponse response = context.Response;

            // These two values have no defaults, because Convert.ToInt32 of a null string gives 0,
            // and they fix the size of the output bitmap.
            _width = Convert.ToInt32(request[Settings.Default.HPN]);
            _height = Convert.ToInt32(request[Settings.Default.TPN]);

            //output format: jpg, png or gif
            if (request[Settings.Default.FPN] == null)
                _format = Settings.Default.FPND;
            else
                _format = request[Settings.Default.FPN];

            //GOSTERILECEK SAYFA
            if (request[Settings.Default.PPN] == null)
                _page = 0;
            else
                _page = Convert.ToInt32(request[Settings.Default.PPN]);

            //VEKTOR GENISLIK
            if (request[Settings.Default.VWPN] == null)
                _vw = 0;
            else
                _vw = Convert.ToInt32(request[Settings.Default.VWPN]);

            //VEKTOR YUKSEKLIK
            if (request[Settings.Default.VHPN] == null)
                _vh = 0;
            else
                _vh = Convert.ToInt32(request[Settings.Default.VHPN]);

            //TARAMA VARMI 
            if (request[Settings.Default.FPNC] == null)
                _isFile = true;
            else
                _isFile = Convert.ToBoolean(request[Settings.Default.FPNC]);

            //ARKA PLAN OLUSTURMA
            if (request[Settings.Default.BG] == null)
                _backgroundPaint = true;
            else
                _backgroundPaint = Convert.ToBoolean(request[Settings.Default.BG]);

            // Convert.ToBoolean of a null string gives false, so when this value is missing the
            // banner is drawn unless _imgType is true.
            _liceAlert = Convert.ToBoolean(request[Settings.Default.LIC]);

            //RENK R
            if (request[Settings.Default.R] == null)
                _r = 255;
            else
                _r = Convert.ToByte(request[Settings.Default.R]);

            //RENK G
            if (request[Settings.Default.G] == null)
                _g = 255;
            else
                _g = Convert.ToByte(request[Settings.Default.G]);

            //RENK B
            if (request[Settings.Default.B] == null)
                _b = 255;
            else
                _b = Convert.ToByte(request[Settings.Default.B]);

            #region ImageType
            //BMP - PNG - JPEG 
            if (request[Settings.Default.CType] == null)
                _imgType = false;
            else
            {
                // Only a 7-character value is checked, and any other length leaves _imgType false.
                string s = request[Settings.Default.CType];
                if (s.Length == 7)
                {
                    // The first Remove drops three leading characters and the second drops the
                    // last three, so "abcdefg" becomes "defg" and then "d", leaving one character
                    // to compare.
                    s = s.Remove(0, 3);
                    s = s.Remove(1, 3);
                    if (s == Settings.Default.PNG)
                        _imgType = true;
                    else
                        _imgType = false;
                }
                else
                    _imgType = false;
            }
            #endregion

            // The bytes are removed from the session right after reading, so a later request in
            // the same session falls back to the file path; IRequiresSessionState is what allows
            // that write.
            _rawData = (byte[])HttpContext.Current.Session[Settings.Default.SSN];
            HttpContext.Current.Session.Remove(Settings.Default.SSN);

            _path = request[Settings.Default.PPT];

            String assemblyPath = HttpContext.Current.Request.MapPath(Settings.Default.BASEPATH);
            // CurrentPath becomes the mapped current folder if BASEPATH maps to an existing file,
            // otherwise the current folder plus BASEPATH if the RESX file exists there, and
            // otherwise it stays empty.
            _ikFile.CurrentPath = "";
            if (System.IO.File.Exists(assemblyPath))
            {
                _ikFile.CurrentPath = HttpContext.Current.Request.MapPath("");
            }
            else
            {
                assemblyPath = HttpContext.Current.Request.MapPath("") + Settings.Default.RESX;
                if (System.IO.File.Exists(assemblyPath))
                {
                    _ikFile.CurrentPath = HttpContext.Current.Request.MapPath("") + Settings.Default.BASEPATH;
                }
            }

            // FileName is set even when session bytes are used.
            _ikFile.FileName = HttpContext.Current.Request.MapPath(_path);
            _ikFile.LoadPage = _page;
            _ikFile.VectorWidth = _vw;
            _ikFile.VectorHeight = _vh;
            _ikFile.BackgroundPaint = _backgroundPaint;
            _ikFile.BackgroundRed = _r;
            _ikFile.BackgroundGreen = _g;
            _ikFile.BackgroundBlue = _b;

            _ikFile.WebIk = true;

            // Session bytes take priority over the file, and both loads pass LoadFileType.RawData.
            if (_rawData != null)
            {
                _ikFile.RawData = _rawData;
                img = (Bitmap)_ikFile.LoadImageFromRawData(LoadFileType.RawData);
                _rawData = null;
            }
            else
                img = (Bitmap)_ikFile.LoadImageFromFile(LoadFileType.RawData);

            // DrawImage with an explicit width and height stretches the source to fill the bitmap,
            // so its aspect ratio is not kept.
            using (Bitmap b = new Bitmap(_width, _height))
            {
                using (Graphics g1 = Graphics.FromImage(b))
                {
                    g1.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                    g1.DrawImage(img, 0, 0, _width, _height);
                    // The source is disposed as soon as it is drawn, since only the scaled bitmap
                    // is saved.
                    img.Dispose();
                    img = null;
                    // The banner is a white 210 by 20 rectangle at the top left with black text of
                    // size 12 in the Settings._2 font.
                    if (!_imgType)
                    {
                        if (!_liceAlert)
                        {
                            string p = Settings.Default._1;
                            using (Font font = new Font(Settings.Default._2, 12))
                            using (SolidBrush b1 = new SolidBrush(System.Drawing.Color.Black))
                            using (SolidBrush b2 = new SolidBrush(System.Drawing.Color.White))
                            {
                                Rectangle r = new Rectangle(0, 0, 210, 20);
                                g1.FillRectangle(b2, r);
                                g1.DrawString(p, font, b1, (System.Drawing.RectangleF)r);
                            }
                        }
                    }
                }
                // GIF is chosen when the format equals Settings._3 and PNG when it equals
                // Settings.PNG, and any other value, the default included, becomes JPEG.
                if (_format == Settings.Default._3)
                {
                    response.ContentType = Settings.Default._4;
                    using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                    {
                        b.Save(ms, System.Drawing.Imaging.ImageFormat.Gif);
                        ms.WriteTo(response.OutputStream);
                    }
                    // Returning here keeps the later branches from writing a second image to the
                    // response.
                    return;
                }
                if (_format == Settings.Default.PNG)
                {
                    response.ContentType = Settings.Default._5;
                    using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                    {
                        b.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                        ms.WriteTo(response.OutputStream);
                    }
                    return;
                }
                response.ContentType = Settings.Default._6;
                using (System.IO.MemoryStream ms2 = new System.IO.MemoryStream())
                {
                    b.Save(ms2, System.Drawing.Imaging.ImageFormat.Jpeg);
                    ms2.WriteTo(response.OutputStream);
                }
            }
        }

        /// <summary>
        /// Each handler instance gets its own IkFile, which ProcessRequest configures.
        /// </summary>
        public IkStream()
        {
            _ikFile = new IkFile();
        }
    }
}
