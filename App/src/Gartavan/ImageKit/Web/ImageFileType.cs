namespace Gartavan.ImageKit.Web
{
    /// <summary>
    /// File types of the thumbnail cache: every cached thumbnail is a JPEG file.
    /// </summary>
    internal static class ImageFileType
    {
        internal const string CacheExtension = ".jpg";
        internal const string Cache = "*" + CacheExtension;
    }
}
