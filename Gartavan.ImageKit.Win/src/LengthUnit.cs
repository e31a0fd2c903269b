/*
 * Length units. None and its alias Undefine are both zero.
 */
using System.Windows.Forms;

namespace Gartavan.ImageKit.Win
{
    public enum LengthUnit
    {
        None,
        Pixel,
        mm,
        Inch,
        Undefine = None,
    }
}
