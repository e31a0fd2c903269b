using System;
using ScanApp.Common;

namespace ScanApp.IniFile
{
    /// <summary>
    /// バージョン
    /// </summary>
    public class Version
    {
        /// <summary> セクション </summary>
        private const string SECTION_VERSION = "Version";
        /// <summary> キー </summary>
        private const string KEY_VERSION_SCANAPPVERSION = "ScanAppVersion";

        /// <summary> Version.ini </summary>
        private string FilePath;
        /// <summary> アプリケーションバージョン </summary>
        public string ScanAppVersion { get; private set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Version()
        {
           // Version.ini is read from the all-users folder supplied by FilePathUnique.
           FilePathUnique _filepath = new FilePathUnique();
           FilePath = _filepath.ScanApp_AllUser_Folder + "\\Version.ini";
        }

        /// <summary>
        /// Version.iniファイルを読み込む。
        /// </summary>
        /// <returns></returns>
        public bool ReadVersionIni()
        {
            bool retBool = false;

            // An empty string is passed as the fallback value for ScanAppVersion.
            ScanAppVersion = IniFileUtils.GetValueString(SECTION_VERSION, KEY_VERSION_SCANAPPVERSION, "", FilePath);

            // This returns true whenever the read call returns, so an empty ScanAppVersion is not
            // treated as a failure here.
            retBool = true;

            return retBool;
        }
    }
}
