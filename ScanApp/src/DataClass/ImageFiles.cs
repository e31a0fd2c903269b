namespace ScanApp.DataClass
{
    /// <summary>
    /// 画像ファイル
    /// </summary>
    public class ImageFiles
    {
        /// <summary> ID </summary>
        public int Id { get; set; }
        /// <summary> ファイルパス </summary>
        public string filePath { get; set; }
        /// <summary> 状態 </summary>
        public string status { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ImageFiles()
        {
            // Id starts at 0 and both text fields start as empty strings, so an unfilled record
            // holds no null.
            Id = 0;
            filePath = string.Empty;
            status = string.Empty;
        }
    }
}
