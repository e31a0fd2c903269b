/*
 * Values HyperButton.Render switches on; None matches no branch, so nothing renders.
 */
namespace Gartavan.ImageKit.Web
{
    public enum ButtonMode
    {
        None,
        Label,
        Hyperlink,
        Button
    }
}
