/*
 * Keeps scanner settings in an INI file in the all-users app folder, under the "Scanning" section.
 * Each write goes straight to the file. The read fills ScanningSide and reports whether the value
 * passed chkIniValueInt. The constructor sets FilePath, which every other method needs.
 */
namespace ScanApp.IniFile {
    public class SAScanSnapExtension {
        public int ScanningSide { get; set; }

        private string FilePath;

        const string SECTION_SCANNING = "Scanning";
        const string KEY_SAVEFOLDER = "SaveFolder";
        const string KEY_SCANNINGSIDE = "ScanningSide";

        /// <summary>
        /// SAScanSnapExtension.iniのファイルパス
        /// </summary>
        public SAScanSnapExtension() {
            var filePathUnique = new global::ScanApp.Common.FilePathUnique();
            // The file name is appended to the folder with a literal backslash.
            FilePath = filePathUnique.ScanApp_AllUser_Folder + @"\SAScanSnapExtension.ini";
        }


        /// <summary>
        /// 保存先フォルダを保存する
        /// </summary>
        public void SetSaveFolder(string folderPath) {
            global::ScanApp.Common.IniFileUtils.WritePrivateProfileString(SECTION_SCANNING, KEY_SAVEFOLDER, folderPath, FilePath);
        }

        /// <summary>
        /// 読み取り面を保存する
        /// </summary>
        public void WriteIni_ScanningSide(int side) {
            // The side number is stored as decimal text, for example 2 becomes "2".
            global::ScanApp.Common.IniFileUtils.WritePrivateProfileString(SECTION_SCANNING, KEY_SCANNINGSIDE, side.ToString(), FilePath);
        }


        /// <summary>
        /// INIファイルから取得
        /// </summary>
        /// <returns>INIの項目が存在しない場合はfalse、存在する場合はtrue</returns>
        public bool ReadSAScanSnapExtensionIni() {
            bool result = false;
            do {
                // 読み取り面数
                this.ScanningSide = global::ScanApp.Common.IniFileUtils.GetValueInt(SECTION_SCANNING, KEY_SCANNINGSIDE, this.FilePath);
                // The do/while(false) block lets this break skip to returning false. ScanningSide
                // keeps the value it read even when the check fails.
                if (global::ScanApp.Common.IniFileUtils.chkIniValueInt(this.ScanningSide) == false) {
                    break;
                }

                result = true;
            } while (false);
            return result;
        }
    }
}
