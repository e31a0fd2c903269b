namespace Gartavan.ImageKit.Web.Properties
{
    /// <summary>
    /// Settings of the IkStream handler and the controls that build its URL: the query-string
    /// parameter names, the session key of the image bytes, the output format tokens and their
    /// content types. The trial text (_1) and its font name (_2) are hidden and not part of this build.
    /// </summary>
    internal sealed class Settings
    {
        private static readonly Settings defaultInstance = new Settings();

        public static Settings Default { get { return defaultInstance; } }

        // query-string parameter names
        public string HPN { get { return "w"; } }
        public string TPN { get { return "h"; } }
        public string FPN { get { return "fmt"; } }
        public string PPN { get { return "page"; } }
        public string VWPN { get { return "vw"; } }
        public string VHPN { get { return "vh"; } }
        public string FPNC { get { return "file"; } }
        public string BG { get { return "bg"; } }
        public string LIC { get { return "lic"; } }
        public string R { get { return "r"; } }
        public string G { get { return "g"; } }
        public string B { get { return "b"; } }
        public string CType { get { return "ct"; } }
        public string PPT { get { return "path"; } }

        // the handler's address, relative to the application root (registered in web.config)
        public string Handler { get { return "IkStream.axd"; } }

        // session key of image bytes handed to the handler; read once, then removed
        public string SSN { get { return "IkStreamRawData"; } }

        // where the assembly lives: the bin folder, and the assembly file inside it
        public string BASEPATH { get { return "/bin"; } }
        public string RESX { get { return "/bin/Gartavan.ImageKit.Web.dll"; } }

        // output format tokens (the names of BrowserImageFormat) and their content types
        public string FPND { get { return "jpg"; } }
        public string PNG { get { return "png"; } }
        public string _3 { get { return "gif"; } }
        public string _4 { get { return "image/gif"; } }
        public string _5 { get { return "image/png"; } }
        public string _6 { get { return "image/jpeg"; } }

        public string _1 { get { return string.Empty; } }
        public string _2 { get { return string.Empty; } }
    }
}
