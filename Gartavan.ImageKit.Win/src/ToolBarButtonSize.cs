/*
 * Toolbar button sizes. Small is zero and the default.
 */
using System.Windows.Forms;

namespace Gartavan.ImageKit.Win
{
    public enum ToolBarButtonSize
    {
        Small,
        Middle,
        Large,
    }
}
