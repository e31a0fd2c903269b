using System;
using System.Drawing;
using System.Web.UI;
using Gartavan.ImageKit.Web.Properties;

namespace Gartavan.ImageKit.Web
{
    public partial class PanWindow
    {
        private int vectorWidth, vectorHeight;

        /// <summary>Size of the linked view, set by ImageKit.ShowPanWindow before its call.</summary>
        internal int viewWidth, viewHeight;

        /// <summary>
        /// Lays out the overview of the image at Url (DispWidth by DispHeight pixels): the overview is
        /// the image scaled to fit this control, centred, and not enlarged unless ShowFullView is set.
        /// The viewer box is the part of the overview that the linked view covers.
        /// Returns false when there is no image to show.
        /// </summary>
        public bool ShowPanWindow(string Url, int DispWidth, int DispHeight, int LoadPage, int VectorWidth, int VectorHeight, bool ShowFullView, bool BackgroundPaint, byte BackgroundRed, byte BackgroundGreen, byte BackgroundBlue)
        {
            if (Url == null || Url.Length < 1 || DispWidth < 1 || DispHeight < 1) return false;
            urlText = Url;
            dispWidth = DispWidth;
            dispHeight = DispHeight;
            loadPage = LoadPage;
            vectorWidth = VectorWidth;
            vectorHeight = VectorHeight;
            showFullView = ShowFullView;
            backgroundPaint = BackgroundPaint;
            backgroundRed = BackgroundRed;
            backgroundGreen = BackgroundGreen;
            backgroundBlue = BackgroundBlue;

            panWidth = (int)Width.Value;
            panHeight = (int)Height.Value;
            double rate = Math.Min((double)panWidth / DispWidth, (double)panHeight / DispHeight);
            if (!ShowFullView && rate > 1) rate = 1;
            panImageWidth = Math.Max(1, (int)(DispWidth * rate));
            panImageHeight = Math.Max(1, (int)(DispHeight * rate));
            panDivWidth = Math.Min(panImageWidth, (int)(viewWidth * rate));
            panDivHeight = Math.Min(panImageHeight, (int)(viewHeight * rate));
            return true;
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
            writer.AddStyleAttribute(HtmlTextWriterStyle.BackgroundColor, ColorTranslator.ToHtml(backColor));
            writer.AddStyleAttribute(HtmlTextWriterStyle.Position, "relative");
            writer.AddStyleAttribute(HtmlTextWriterStyle.Overflow, "hidden");
        }

        /// <summary>
        /// Writes the overview image, fetched through IkStream, and the viewer box over it.
        /// Nothing is written before ShowPanWindow has run.
        /// </summary>
        protected override void RenderContents(HtmlTextWriter writer)
        {
            if (urlText.Length < 1) return;
            int left = (panWidth - panImageWidth) / 2;
            int top = (panHeight - panImageHeight) / 2;
            writer.AddAttribute(HtmlTextWriterAttribute.Src, StreamUrl.Build(this, urlText, panImageWidth, panImageHeight, Settings.Default.FPND, loadPage, vectorWidth, vectorHeight, backgroundPaint, backgroundRed, backgroundGreen, backgroundBlue, TrialLicense.CheckLicenseWeb()));
            writer.AddAttribute(HtmlTextWriterAttribute.Width, panImageWidth.ToString());
            writer.AddAttribute(HtmlTextWriterAttribute.Height, panImageHeight.ToString());
            writer.AddStyleAttribute(HtmlTextWriterStyle.Position, "absolute");
            writer.AddStyleAttribute(HtmlTextWriterStyle.Left, left + "px");
            writer.AddStyleAttribute(HtmlTextWriterStyle.Top, top + "px");
            writer.RenderBeginTag(HtmlTextWriterTag.Img);
            writer.RenderEndTag();
            if (!enableViewer) return;
            writer.AddStyleAttribute(HtmlTextWriterStyle.Position, "absolute");
            writer.AddStyleAttribute(HtmlTextWriterStyle.Left, left + "px");
            writer.AddStyleAttribute(HtmlTextWriterStyle.Top, top + "px");
            writer.AddStyleAttribute(HtmlTextWriterStyle.Width, panDivWidth + "px");
            writer.AddStyleAttribute(HtmlTextWriterStyle.Height, panDivHeight + "px");
            writer.AddStyleAttribute("border", "1px solid " + ColorTranslator.ToHtml(viewerBorderColor));
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            writer.RenderEndTag();
        }
    }
}
