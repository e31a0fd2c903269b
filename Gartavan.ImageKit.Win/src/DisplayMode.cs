/*
 * Sizing modes for showing an image. Clear is zero, so it is the default.
 */
using System.Windows.Forms;

namespace Gartavan.ImageKit.Win
{
    public enum DisplayMode
    {
        Clear,
        Scale,
        Stretch,
        ActualSize,
        FitToWidth,
        FitToHeight,
    }
}
