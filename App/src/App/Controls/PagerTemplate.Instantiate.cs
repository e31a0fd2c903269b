using System.Web.UI;
using System.Web.UI.WebControls;
using Gartavan.ImageKit.Web;
namespace App.Controls
{
	internal partial class PagerTemplate
	{
		#region InstantiateIn
		/// <summary>
		/// Writes the pager: a previous link, one entry per page (the current page as plain text)
		/// and a next link. Each link raises the DataList's ItemCommand with the page to show.
		/// </summary>
		public void InstantiateIn(Control container)
		{
			container.Controls.Add(PageLink(prevPage, "&lt;"));
			for(int i=1;i<=noOfPages;i++)
			{
				container.Controls.Add(new LiteralControl(" "));
				if(i==currentPage)
				{
					Label current	= new Label();
					current.Text	= i.ToString();
					container.Controls.Add(current);
				}
				else
				{
					container.Controls.Add(PageLink(i, i.ToString()));
				}
			}
			container.Controls.Add(new LiteralControl(" "));
			container.Controls.Add(PageLink(nextPage, "&gt;"));
		}

		private static LinkButton PageLink(int page, string text)
		{
			LinkButton link			= new LinkButton();
			link.Text				= text;
			link.CommandName		= ConstValues.Key.CurrentPage;
			link.CommandArgument	= page.ToString();
			return link;
		}
		#endregion
	}
}
