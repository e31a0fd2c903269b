/*
 * Five target values; NotSet is zero, the default for unassigned fields.
 */
namespace Gartavan.ImageKit.Web
{
    public enum TargetMode
    {
        NotSet,
        _blank,
        _parent,
        _self,
        _top
    }
}
