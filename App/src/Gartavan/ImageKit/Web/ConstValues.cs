/*
 * Holds string constants shared by the gallery's parts, so a value written under one key is read
 * back under the same string. Key.CurrentPage does two jobs. ShowThumbnailPage stores the page
 * number under it, and PagerTemplate uses it as each link's CommandName. OnItemCommand compares
 * the command name with it before turning the argument into a page.
 */
namespace Gartavan.ImageKit.Web
{
    /// <summary>
    /// Names the Thumbnail control keeps its state under: the ViewState keys (each the name of its
    /// own member), the gallery's XML files and the default extension filter.
    /// </summary>
    internal static class ConstValues
    {
        internal static class Key
        {
            internal const string BevelDepth = "BevelDepth";
            internal const string BevelWidth = "BevelWidth";
            internal const string Column = "Column";
            /// <summary>
            /// Changing this value changes both the ViewState key and the pager command name, so
            /// the two stay matched; a separate pager constant could drift from what OnItemCommand
            /// tests.
            /// </summary>
            internal const string CurrentPage = "CurrentPage";
            internal const string EnableHyperlink = "EnableHyperlink";
            internal const string EnablePaging = "EnablePaging";
            internal const string EnvLang = "EnvLang";
            internal const string ErrorState = "ErrorState";
            internal const string FileName = "FileName";
            internal const string FileNameSetText = "FileNameSetText";
            internal const string Height = "Height";
            internal const string HyperlinkTarget = "HyperlinkTarget";
            internal const string HyperlinkURL = "HyperlinkURL";
            internal const string ImageDirectory = "ImageDirectory";
            internal const string ImageFileExtension = "ImageFileExtension";
            internal const string LocalThumbnailDirectory = "LocalThumbnailDirectory";
            internal const string PageOfMultiPageImage = "PageOfMultiPageImage";
            internal const string Row = "Row";
            internal const string ShowFileName = "ShowFileName";
            internal const string ShowFileNameText = "ShowFileNameText";
            internal const string SortDirection = "SortDirection";
            internal const string ThumbnailImageDirectory = "ThumbnailImageDirectory";
            internal const string TotalPage = "TotalPage";
            internal const string Width = "Width";
        }

        internal static class File
        {
            internal const string Config = "Config.xml";
            internal const string Url = "URL.xml";
            internal const string FileNameExt = "FileNameText.xml";
        }

        internal static class Extension
        {
            /// <summary>
            /// The entries are upper-case and separated by semicolons, with no dots or spaces.
            /// ShowThumbnailPage splits its extension filter on ';' before counting images, so
            /// another type is added as one more ';'-separated entry.
            /// </summary>
            internal const string All = "BMP;JPG;TIF;PNG;GIF;WMF;EMF;ICO;PCX;FPX;JP2;JPC;J2K;DXF;SVG;P21;SFC";
        }
    }
}
