/*
 * Three ordering values; None is zero and so the default for fields.
 */
namespace Gartavan.ImageKit.Web
{
    public enum SortOrder
    {
        None,
        Ascending,
        Descending
    }
}
