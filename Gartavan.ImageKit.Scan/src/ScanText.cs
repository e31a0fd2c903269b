namespace Gartavan.ImageKit
{
    internal static class ScanText
    {
        // A string getter missing from the sources; it answers empty.
        internal static string DefaultExtension()
        {
            return string.Empty;
        }
    }
}
