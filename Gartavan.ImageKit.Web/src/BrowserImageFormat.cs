namespace Gartavan.ImageKit.Web
{
    /// <summary>
    /// Specifies the type for browser image display.
    /// </summary>
    public enum BrowserImageFormat
    {
        /// <summary>
        /// JPEG format type.
        /// </summary>
        jpg,
        /// <summary>
        /// PNG format type.
        /// </summary>
        png,
        /// <summary>
        /// GIF format type.
        /// </summary>
        gif
    }
}
