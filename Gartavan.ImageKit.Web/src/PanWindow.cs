/*
 * Defines an ASP.NET server control that renders as a div and exposes its settings as
 * designer-bindable properties under the ImageKit category. Read-only integer properties report
 * pan window and image sizes held in private fields. The short ShowPanWindow overload forwards to
 * a longer overload, adding one fixed true argument.
 */
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Gartavan.ImageKit;
using System.Drawing;
using System.Drawing.Imaging;

namespace Gartavan.ImageKit.Web 
{
    [
    ToolboxData("<{0}:PanWindow runat=server></{0}:PanWindow>"),
    Designer(typeof(PanWindowDesigner))
    ]
    public partial class PanWindow : WebControl
    {
        /// <summary>
        /// The BackColor override reads and writes this field instead of the base WebControl style,
        /// so the control's background colour starts as Gainsboro.
        /// </summary>
        private Color backColor = Color.Gainsboro;
        private PanCursor cursor;
        private bool enableViewer = true;
        private Color viewerBorderColor = Color.Black;
        private int dispWidth, dispHeight, loadPage;
        private bool showFullView = true, backgroundPaint = true;
        private byte backgroundRed = 255, backgroundGreen = 255, backgroundBlue = 255;
        /// <summary>
        /// The PanDiv*, PanImage* and Pan* properties return these values and have no setters, so
        /// code outside the class can read them but never change them.
        /// </summary>
        private int panDivHeight, panDivWidth, panImageHeight, panImageWidth, panHeight, panWidth, layoutValue1, layoutValue2, layoutValue3, layoutValue4, layoutValue5;
        private int layoutValue6;
        private Bitmap panBitmap = null;
        private string urlText = "", pathText = "";
        private string fileText;
        private IkFile ikFile;

        public PanWindow()
        {
            // Each control instance gets its own IkFile, created before any property or method can
            // use it.
            ikFile = new IkFile();
            // The int converts implicitly to a pixel Unit, so a new control is 100 by 100 pixels
            // until the page sets other values.
            Width = 100;
            Height = 100;
        }
    
        [
        Category("ImageKit"),
        Bindable(true),
        DefaultValue(typeof(Color), "Gainsboro"),
        TypeConverterAttribute(typeof(WebColorConverter))
        ]
        public override Color BackColor
        {
            get { return backColor; }
            set { backColor = value; }
        }
        
        [
        Category("ImageKit"),
        Bindable(true),
        DefaultValue(typeof(PanCursor), "Hand")
        ]
        public PanCursor Cursor
        {
            get { return cursor; }
            set { cursor = value;}
        }
        
        [
        Category("ImageKit"),
        Bindable(true),
        DefaultValue(true)
        ]
        public bool EnableViewer
        {
        get { return enableViewer; }
        set { enableViewer = value;}
        }

        [
        Category("ImageKit"),
        Bindable(true),
        DefaultValue(typeof(Color), "Black"),
        TypeConverterAttribute(typeof(WebColorConverter))
        ]
        public Color ViewerBorderColor
        {
            get { return viewerBorderColor; }
            set { viewerBorderColor = value; }
        }
        
        /// <summary>
        /// Browsable(false) keeps this and the other size properties out of the designer's property
        /// grid.
        /// </summary>
        [Browsable(false)]
        public int PanDivHeight 
        {
            get { return panDivHeight; } 
        }
    
        [Browsable(false)]
        public int PanDivWidth
        {
            get { return panDivWidth; }
        }
    
        [Browsable(false)]
        public int PanImageHeight
        {
            get { return panImageHeight; }
        }

        [Browsable(false)]
        public int PanImageWidth
        {
            get 
                { return panImageWidth; }
        }

        [Browsable(false)]
        public int PanHeight
        {
            get { return panHeight; }
        }

        [Browsable(false)]
        public int PanWidth
        {
            get { return panWidth; }
        }

        [Browsable(false)]
        public PanWindow Link
        {
            // Returns the control itself, so a binding or caller that reads Link gets this same
            // instance.
            get { return this; }
        }

        public bool ShowPanWindow(string Url, int DispWidth, int DispHeight, int LoadPage, int VectorWidth, int VectorHeight, bool BackgroundPaint, byte BackgroundRed, byte BackgroundGreen, byte BackgroundBlue)
        {
            // Passes true as the extra argument between VectorHeight and BackgroundPaint, forwards
            // every other argument unchanged, and returns that overload's result.
            return ShowPanWindow(Url, DispWidth, DispHeight, LoadPage, VectorWidth, VectorHeight, true, BackgroundPaint, BackgroundRed, BackgroundGreen, BackgroundBlue);
        }

        /// <summary>
        /// WebControl renders a span by default, so this override makes the control's outer tag a
        /// div.
        /// </summary>
        protected override System.Web.UI.HtmlTextWriterTag TagKey { get { return HtmlTextWriterTag.Div; } }
    }
}
