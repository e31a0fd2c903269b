/*
 * Resolves two CardScanApp folder paths: one under Program Files shared by all users, and one
 * under the current user's roaming AppData. Neither folder is created or checked for existence
 * here.
 */
namespace SAUpdate.Common
{
    using System;

    /// <summary>
    /// ファイル格納パスクラス
    /// </summary>
    public class FilePathUnique
    {
        public string ScanApp_AllUser_Folder { get; private set; }
        public string ScanApp_User_Folder { get; private set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FilePathUnique()
        {
            this.ScanApp_AllUser_Folder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFiles) + @"\CardScanApp";
            // Message.WriteLog builds its log file paths from this folder.
            this.ScanApp_User_Folder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + @"\CardScanApp";
        }
    }
}
