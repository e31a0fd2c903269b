namespace Gartavan.ImageKit.Web.Resources
{
    /// <summary>
    /// Resources of the thumbnail templates. _1 is the page number of a thumbnail whose cache name
    /// carries no page suffix (a single-page image); pages are numbered from 1.
    /// </summary>
    internal static class Resource
    {
        internal static string _1 { get { return "1"; } }
    }
}
