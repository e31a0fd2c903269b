/*
 * Supplies the web control's fixed strings through parameterless static methods, so callers fetch
 * each value by name instead of holding the text themselves. Only StartupScriptKey and UrlStateKey
 * return a non-empty literal. Those two literals must stay stable, because a key read on a later
 * request has to match the one written earlier.
 */
namespace Gartavan.ImageKit.Web
{
    /// <summary>
    /// The control's own string table. Its text is hidden and not part of this build: every getter
    /// returns an empty string, and the two keys return an opaque token made of their own name, because
    /// ViewState and the startup-script list need a non-empty key.
    /// </summary>
    internal static class StringTable
    {
        /// <summary>
        /// AssemblyFileName and BinFolderName cover the same location that Settings.BASEPATH and
        /// Settings.RESX spell out as literals. Changing one side does not change the other.
        /// </summary>
        internal static string AssemblyFileName() { return string.Empty; }
        internal static string BinFolderName() { return string.Empty; }
        /// <summary>
        /// The cursor getters have one method per cursor kind, and each takes no argument. Callers
        /// choose a cursor by which method they call.
        /// </summary>
        internal static string CursorAllScroll() { return string.Empty; }
        internal static string CursorAuto() { return string.Empty; }
        internal static string CursorColResize() { return string.Empty; }
        internal static string CursorCrossHair() { return string.Empty; }
        internal static string CursorDefault() { return string.Empty; }
        internal static string CursorEResize() { return string.Empty; }
        internal static string CursorHand() { return string.Empty; }
        internal static string CursorHelp() { return string.Empty; }
        internal static string CursorMove() { return string.Empty; }
        internal static string CursorNEResize() { return string.Empty; }
        internal static string CursorNResize() { return string.Empty; }
        internal static string CursorNWResize() { return string.Empty; }
        internal static string CursorNoDrop() { return string.Empty; }
        internal static string CursorNotAllowed() { return string.Empty; }
        internal static string CursorPointer() { return string.Empty; }
        internal static string CursorProgress() { return string.Empty; }
        internal static string CursorRowResize() { return string.Empty; }
        internal static string CursorSEResize() { return string.Empty; }
        internal static string CursorSResize() { return string.Empty; }
        internal static string CursorSWResize() { return string.Empty; }
        internal static string CursorText() { return string.Empty; }
        internal static string CursorVerticalText() { return string.Empty; }
        internal static string CursorWResize() { return string.Empty; }
        internal static string CursorWait() { return string.Empty; }
        /// <summary>
        /// LocalAssemblyPath is separate from AssemblyFileName and BinFolderName. A caller that
        /// combines them gets only what each getter returns.
        /// </summary>
        internal static string LocalAssemblyPath() { return string.Empty; }
        /// <summary>
        /// The PanScript getters are read one at a time by name. The order in which callers join
        /// them is set by the caller, not by this class.
        /// </summary>
        internal static string PanScriptEnd() { return string.Empty; }
        internal static string PanScriptOffsetX() { return string.Empty; }
        internal static string PanScriptOffsetY() { return string.Empty; }
        internal static string PanScriptRate() { return string.Empty; }
        internal static string PanScriptResetLeft() { return string.Empty; }
        internal static string PanScriptResetTop() { return string.Empty; }
        internal static string PanScriptZeroLeft() { return string.Empty; }
        internal static string PanScriptZeroTop() { return string.Empty; }
        /// <summary>
        /// This literal is non-empty so it can serve as the startup-script key. ASP.NET's
        /// ClientScriptManager treats a second registration with the same type and key as already
        /// registered, so a fixed key keeps the script from being added twice on one page.
        /// </summary>
        internal static string StartupScriptKey() { return "StartupScriptKey"; }
        /// <summary>
        /// The TextAt getters return the same instance on every call. Callers can read them
        /// repeatedly without caching the result.
        /// </summary>
        internal static string TextAt1088Len54() { return string.Empty; }
        internal static string TextAt1242Len198() { return string.Empty; }
        internal static string TextAt1656Len40() { return string.Empty; }
        internal static string TextAt188Len92() { return string.Empty; }
        internal static string TextAt1994Len92() { return string.Empty; }
        internal static string TextAt2086Len326() { return string.Empty; }
        internal static string TextAt2454Len50() { return string.Empty; }
        internal static string TextAt280Len370() { return string.Empty; }
        internal static string TextAt2912Len56() { return string.Empty; }
        internal static string TextAt2968Len82() { return string.Empty; }
        internal static string TextAt66Len38() { return string.Empty; }
        internal static string TextAt756Len164() { return string.Empty; }
        /// <summary>
        /// Used as the ViewState key. A value saved under this key is found on postback only if the
        /// literal is unchanged between the request that saved it and the one that reads it.
        /// </summary>
        internal static string UrlStateKey() { return "UrlStateKey"; }
    }
}
