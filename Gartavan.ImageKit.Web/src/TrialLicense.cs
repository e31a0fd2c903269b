namespace Gartavan.ImageKit.Web
{
    /// <summary>
    /// Licence check of the web controls. No licence is installed with this build, so the check
    /// reports the trial state, and the handler draws its trial box on every image it serves.
    /// </summary>
    internal static class TrialLicense
    {
        internal static bool CheckLicenseWeb()
        {
            return false;
        }
    }
}
