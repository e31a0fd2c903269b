using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
namespace App.Controls
{
	/// <summary>
	/// This Class contains the template for the pagination
	/// </summary>
	internal partial class PagerTemplate : ITemplate
	{
		#region Property Declarations
		int noOfPages;
		int currentPage;
		int nextPage;
		int prevPage;		
		string lang;				
		#endregion
		#region Constructor
		/// <summary>
		/// This constructor sets the number of pages, the current page
		/// and the language, and computes the previous and next pages.
		/// </summary>
		public PagerTemplate(int NoOfPages, int currentPage, string lang)
		{
			this.noOfPages			= NoOfPages;
			this.currentPage		= currentPage;
			this.nextPage			= currentPage;
			this.prevPage			= currentPage;
			this.lang				= lang;
			
			// Previous is clamped to 1; for page 1 it stays 1.
			prevPage--;
			if(prevPage<1)
			{
				prevPage=1;
			}
			// Next is clamped to the page count: with 5 pages and page 5 it stays 5. A page count
			// below 1 lets next drop under 1.
			nextPage++;
			if(nextPage>this.noOfPages)
			{
				nextPage=this.noOfPages;
			}
		}
		#endregion
	}
}
