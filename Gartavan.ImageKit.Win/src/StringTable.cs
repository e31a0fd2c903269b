namespace Gartavan.ImageKit.Win
{
    /// <summary>
    /// Hidden string of the custom-brush code: the four-character extension of a brush image file.
    /// The string is not part of this code base: the getter returns an empty string.
    /// </summary>
    internal static class StringTable
    {
        internal static string GetBrushImageExtension() { return string.Empty; }
    }
}
