/*
 * Design-time control designer that adds nothing of its own and relies entirely on
 * ControlDesigner's inherited behavior.
 */
namespace Gartavan.ImageKit.Web
{
	using System.ComponentModel.Design;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.Design;
	using System.Web.UI.WebControls;

	public class ImageKitDesigner : System.Web.UI.Design.ControlDesigner
	{
		public ImageKitDesigner()
			: base()
		{
		}
	}
}
