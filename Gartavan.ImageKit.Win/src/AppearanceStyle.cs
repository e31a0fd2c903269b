/*
 * Border looks for drawn frames. Flat is zero, so it is the default.
 */
using System.Windows.Forms;

namespace Gartavan.ImageKit.Win
{
    public enum AppearanceStyle
    {
        Flat,
        Lowered,
        Raised,
    }
}
