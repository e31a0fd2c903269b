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
		int intImageNo;
		int iNextImageNo;
		int iPrevImageNo;		
		string lang;				
		#endregion
		#region Constructor
		/// <summary>
		/// This constructor sets the number of pages, the current image number
		/// and the language, and computes the previous and next image numbers.
		/// </summary>
		public PagerTemplate(int NoOfPages, int intImageNo, string lang)
		{
			this.noOfPages			= NoOfPages;
			this.intImageNo			= intImageNo;
			this.iNextImageNo		= intImageNo;
			this.iPrevImageNo		= intImageNo;
			this.lang				= lang;
			
			// Previous is clamped to 1; for image 1 it stays 1.
			iPrevImageNo--;
			if(iPrevImageNo<1)
			{
				iPrevImageNo=1;
			}
			// Next is clamped to the page count: with 5 pages and image 5 it stays 5. A page count
			// below 1 lets next drop under 1.
			iNextImageNo++;
			if(iNextImageNo>this.noOfPages)
			{
				iNextImageNo=this.noOfPages;
			}
		}
		#endregion
	}
}
