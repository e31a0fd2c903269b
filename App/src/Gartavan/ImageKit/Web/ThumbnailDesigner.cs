/*
 * Builds a static HTML preview of the Thumbnail control for the design surface. The preview is a
 * table whose spacing, padding, width and height come from the control's own properties. It has
 * one row of three fixed sample images and a caption row whose content depends on ShowFileName.
 * The designer reads the control through Component, so it must be attached to a Thumbnail
 * instance. GetDesignTimeHtml assembles the whole markup in a single StringBuilder and returns it.
 */
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.UI.Design;
using System.Text;
namespace Gartavan.ImageKit.Web
{
	/// <summary>
	/// Designer class for Thumbnail control
	///	Will display sample images in DesignTime mode
	/// </summary>
	internal class ThumbnailDesigner : ControlDesigner
	{
		#region Constructor
		public ThumbnailDesigner() : base()
		{
		}
		#endregion

		#region GetDesignTimeHtml
		/// <summary>
		/// Renders some sample Images
		/// </summary>
		/// <returns>HTML to be used Control</returns>
		public override string GetDesignTimeHtml()
		{
			// The cast throws InvalidCastException if the designer is attached to any component
			// other than a Thumbnail.
			Thumbnail thumbnail			= (Thumbnail)Component;
			StringBuilder	sbHTML		= new StringBuilder();
			
			sbHTML.Append("<table cellspacing='"+thumbnail.CellSpacing.ToString()+ "' cellpadding='"+thumbnail.CellPadding.ToString()+ "' width='"+thumbnail.Width.ToString()+ "' height='"+thumbnail.Height.ToString()+ "' >");
			sbHTML.Append("<tr>");
			sbHTML.Append("<td align='center' bgvalign='middle'><img src='http://gallery.example/images/logo.png' alt='Gartavan' border='0'></td>");
			sbHTML.Append("<td align='center' bgvalign='middle'><img src='http://gallery.example/images/posters/09a1c51f-893b-4d14-aceb-ab6ed29c2e4c.jpg' alt='Gartavan' border='0'></td>");
			sbHTML.Append("<td align='center' bgvalign='middle'><img src='http://gallery.example/images/posters/07c189ca-9c71-4bcc-a5fb-afdfe3d0eb02.jpg' alt='Gartavan' border='0'></td>");
			sbHTML.Append("</tr>");
			sbHTML.Append("<tr>");
			// Label and Button share the longer caption format and Hyperlink shows only the short
			// names. Any other mode, such as None, writes three empty cells so the table keeps two
			// rows of three cells.
			if((thumbnail.ShowFileName==ButtonMode.Label) || (thumbnail.ShowFileName==ButtonMode.Button))	
			{
				sbHTML.Append("<td align='center'>09a1c51f-893b-4d14-aceb-ab6ed29c2e4c.jpg - Next.jpg - 12</td>");
				sbHTML.Append("<td align='center'>d0341b33-9729-4898-bfb3-dffa5f12cf9c.jpg - SampleLogo.jpg - 403</td>");
				sbHTML.Append("<td align='center'>31d33697-34b8-4e89-9923-e7dcc42ce16b.jpg - Prev.jpg - 23</td>");
			}
			else if(thumbnail.ShowFileName==ButtonMode.Hyperlink)	
			{
				sbHTML.Append("<td align='center'>Next.jpg</td>");
				sbHTML.Append("<td align='center'>SampleLogo.jpg</td>");
				sbHTML.Append("<td align='center'>Prev.jpg</td>");
			}
			else
			{
				sbHTML.Append("<td></td>");
				sbHTML.Append("<td></td>");
				sbHTML.Append("<td></td>");
			}
			sbHTML.Append("</tr>");
			sbHTML.Append("</table>");
			return sbHTML.ToString();
		}
		#endregion
	}
}
