/*
 * Magnifier shapes. The value 1 is skipped because EllipseMagnifier is 2.
 */
using System.Windows.Forms;

namespace Gartavan.ImageKit.Win
{
    public enum MagnifierType
    {
        RectangleMagnifier,
        EllipseMagnifier = 2,
    }
}
