using System.Text;
using System.Web;
using System.Web.UI;
using Gartavan.ImageKit.Web.Properties;

namespace Gartavan.ImageKit.Web
{
    /// <summary>
    /// Builds the address of the IkStream handler for one image, with the query names the handler
    /// reads (Settings). The image comes from the virtual path, or, with an empty path, from the bytes
    /// the control has put into the session.
    /// </summary>
    internal static class StreamUrl
    {
        internal static string Build(Control control, string path, int width, int height, string format, int page, int vectorWidth, int vectorHeight, bool backgroundPaint, byte red, byte green, byte blue, bool licensed)
        {
            Settings s = Settings.Default;
            StringBuilder url = new StringBuilder(control.ResolveUrl("~/" + s.Handler));
            url.Append('?').Append(s.HPN).Append('=').Append(width);
            url.Append('&').Append(s.TPN).Append('=').Append(height);
            url.Append('&').Append(s.FPN).Append('=').Append(format);
            url.Append('&').Append(s.PPN).Append('=').Append(page);
            url.Append('&').Append(s.VWPN).Append('=').Append(vectorWidth);
            url.Append('&').Append(s.VHPN).Append('=').Append(vectorHeight);
            url.Append('&').Append(s.BG).Append('=').Append(backgroundPaint);
            url.Append('&').Append(s.R).Append('=').Append(red);
            url.Append('&').Append(s.G).Append('=').Append(green);
            url.Append('&').Append(s.B).Append('=').Append(blue);
            url.Append('&').Append(s.LIC).Append('=').Append(licensed);
            // The handler maps the path relative to its own address, so it is made absolute here.
            if (path != null && path.Length > 0)
            {
                url.Append('&').Append(s.PPT).Append('=').Append(HttpUtility.UrlEncode(control.ResolveUrl(path)));
            }
            return url.ToString();
        }
    }
}
