/*
 * A design-time control designer that derives from ControlDesigner and adds no members of its own,
 * so all of its behaviour comes from the base class.
 */
using System.Web;

using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.UI.Design;
using System.ComponentModel.Design;
using System.Web.UI.Design.WebControls;
using Gartavan.ImageKit.Web.Properties;

namespace Gartavan.ImageKit.Web
{
    public class PanWindowDesigner : ControlDesigner
    {
        public PanWindowDesigner()
        {

        }
    }
}
