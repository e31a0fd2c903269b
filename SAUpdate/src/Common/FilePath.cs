/*
 * Builds two fixed paths used by the updater: the update archive in the user's temp folder and an
 * executable inside the all-users application folder. The folder comes from FilePathUnique.
 */
namespace SAUpdate.Common
{
    /// <summary>
    /// ファイル格納パスクラス
    /// </summary>
    public class FilePath
    {
        public string ScanApp_Update_File { get; private set; }
        public string ScanApp_UpdateIni_File { get; private set; }
        
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FilePath()
        {
            FilePathUnique myFilePath = new FilePathUnique();

            // GetTempPath returns the path with a trailing separator, so the file name is appended
            // directly.
            this.ScanApp_Update_File = System.IO.Path.GetTempPath() + "SAUpdate.zip";
            // FilePathUnique folders have no trailing separator, hence the explicit backslash.
            this.ScanApp_UpdateIni_File = myFilePath.ScanApp_AllUser_Folder + "\\SAUpdateIni.exe";
        }
    }
}
