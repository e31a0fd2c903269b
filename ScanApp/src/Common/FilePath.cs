/*
 * Builds the application's fixed file and folder paths once, at construction, from the per-user
 * and all-user root folders that FilePathUnique supplies. The logo and scanner folders, the update
 * helper, the extension program and its ini file sit under the all-user root. The cards folder,
 * its omote/ura subfolders and the link marker file sit under the per-user root. The update
 * archive goes in the system temp directory. Every property has a private setter, so the paths
 * cannot change after construction.
 */
using System.IO;

namespace ScanApp.Common
{
    /// <summary>
    /// ファイルパス
    /// </summary>
    public class FilePath
    {
        /// <summary> スキャンフォルダロゴ </summary>
        public string Scan_Logo_Folder { get; private set; }
        /// <summary> スキャンフォルダ </summary>
        public string Scan_Image_Folder { get; private set; }
        /// <summary> カードフォルダ </summary>
        public string Scan_Cards_Folder { get; private set; }
        /// <summary> カード表フォルダ </summary>
        public string Scan_Cards_Omote_Folder{ get; private set; }
        /// <summary> カード裏フォルダ </summary>
        public string Scan_Cards_Ura_Folder { get; private set; }

        /// <summary> ソフトウェア資産更新用圧縮ファイル </summary>
        public string ScanApp_Update_File { get; private set; }
        /// <summary> バージョン情報アップデート用ファイル </summary>
        public string ScanApp_UpdateIni_File { get; private set; }
        /// <summary> ScanSnap拡張（取り込み日付変更、指定背景名） </summary>
        public string ScanSnap_Extension_File { get; private set; }
        /// <summary> 拡張iniファイル </summary>
        public string ScanSnap_Extension_IniFIle { get; private set; }
        /// <summary> ScanSnap連携済みファイル </summary>
        public string ScanSnap_linkFilePath { get; private set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FilePath()
        {
            // A fresh FilePathUnique is created here and supplies both root folders; the instance
            // is not kept.
            FilePathUnique _filepath = new FilePathUnique();
            Scan_Logo_Folder = _filepath.ScanApp_AllUser_Folder + "\\Logo";
            Scan_Image_Folder = _filepath.ScanApp_AllUser_Folder + "\\Scanner";
            // Cards live under the per-user root, unlike the logo and scanner folders, which are
            // shared by all users.
            Scan_Cards_Folder = _filepath.ScanApp_User_Folder + "\\Cards";
            // The front and back folders are built from Scan_Cards_Folder, so it must be assigned
            // before them.
            Scan_Cards_Omote_Folder = Scan_Cards_Folder + "\\omote";
            Scan_Cards_Ura_Folder = Scan_Cards_Folder + "\\ura";

            // Path.GetTempPath already ends with a directory separator, so the file name is
            // appended without adding "\\".
            ScanApp_Update_File = Path.GetTempPath() + "SAUpdate.zip";
            ScanApp_UpdateIni_File = _filepath.ScanApp_AllUser_Folder + "\\SAUpdateIni.exe";
            ScanSnap_Extension_File = _filepath.ScanApp_AllUser_Folder + "\\ScanApp.exe";
            ScanSnap_Extension_IniFIle = _filepath.ScanApp_AllUser_Folder + "\\SAScanSnapExtension.ini";
            // The marker name has no extension and sits directly in the per-user cards folder.
            ScanSnap_linkFilePath = Scan_Cards_Folder + "\\" + "linkScanSnap_OK";
        }
    }
}
