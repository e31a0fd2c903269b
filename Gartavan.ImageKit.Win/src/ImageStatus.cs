namespace Gartavan.ImageKit.Win
{
    /// <summary>
    /// Values of the control's image state (ImageKit.v): 1 when an image is loaded.
    /// </summary>
    internal static class ImageStatus
    {
        internal const int Loaded = 1;
    }
}
