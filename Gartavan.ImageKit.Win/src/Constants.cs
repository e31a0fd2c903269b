namespace Gartavan.ImageKit.Win
{
    /// <summary>
    /// CEdit.ContinueDraw's names for two hidden strings that the other editor files read from aa.ag: the
    /// angle format and the four-character file-name suffix.
    /// </summary>
    internal static class Constants
    {
        internal static string AngleFormat() { return aa.ag.bjh(); }
        internal static string FileNameSuffix() { return aa.ag.ayv(); }
    }
}
