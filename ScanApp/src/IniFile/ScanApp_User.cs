/*
 * Loads and saves the per-user ScanApp_User.ini, with its AppSettings and AutoLogin sections,
 * through IniFileUtils. If the per-user file does not exist yet, constructing the object copies
 * the all-user file into place first. ReadScanAppUserIni fills the public properties, and
 * WriteScanAppUserIni writes them back to the per-user file only. The auto-login user ID and
 * password are stored as Base64 text of Rijndael ciphertext, with the key and IV derived by
 * Rfc2898DeriveBytes (PBKDF2) from a fixed password and salt. Read sets two private flags that
 * decide whether Write stores the Japanese-check and best-effort keys, so calling Read before
 * Write matters for those keys.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using ScanApp.Common;
using static ScanApp.Common.ConstData;

namespace ScanApp.IniFile
{
    /// <summary>
    /// 共通部品
    /// </summary>
    public class ScanApp_User
    {
        /// <summary> セクション（共通） </summary>
        private const string SECTION_APPSETTING = "AppSettings";
        /// <summary> セクション（自動ログイン） </summary>
        private const string SECTION_AUTOLOGIN = "AutoLogin";
        /// <summary> キー </summary>
        private const string KEY_APPSETTING_DEFAULTUSERFLAG = "DefaultUserFlag";
        /// <summary> キー </summary>
        private const string KEY_APPSETTING_DEFAULTUSERID = "DefaultUserID";
        /// <summary> キー </summary>
        private const string KEY_APPSETTING_DEFAULTUSERPOSTID = "DefaultUserPostID";
        /// <summary> キー </summary>
        private const string KEY_APPSETTING_DEFAULTUSER = "DefaultUser";
        /// <summary> キー </summary>
        private const string KEY_APPSETTING_DEFAULTOCR = "DefaultOCR";
        /// <summary> キー </summary>
        private const string KEY_APPSETTING_DEFAULTSCANNER = "DefaultScanner";
        /// <summary> キー </summary>
        private const string KEY_APPSETTING_SELECTFOLDERCHECKED = "SelectFolderChecked";
        /// <summary> キー </summary>
        private const string KEY_APPSETTING_USERHIST = "UserHist";
        /// <summary> キー </summary>
        private const string KEY_APPSETTING_RECENTUSER = "RecentUser";
        /// <summary> キー </summary>
        private const string KEY_APPSETTING_DEFAULTJAPANESECHECK = "DefaultJapaneseCheck";
        /// <summary> キー </summary>
        private const string KEY_APPSETTING_DEFAULTBESTEFFORTCHECK = "DefaultBestEffortCheck";
        /// <summary> キー </summary>
        private const string KEY_AUTOLOGIN_AUTOLOGIN = "AutoLogin";
        /// <summary> キー </summary>
        private const string KEY_AUTOLOGIN_USERID = "UserID";
        /// <summary> キー </summary>
        private const string KEY_AUTOLOGIN_PASSWORD = "Password";

        /// <summary> ScanApp_User.iniファイルパス </summary>
        private string FilePath;
        /// <summary> 全ユーザー共通のScanApp_User.iniファイルパス </summary>
        private string FilePathAllUser;
        /// <summary> 既定値取得フラグ </summary>
        private Boolean readDefaultJapaneseCheckSucceeded;
        /// <summary> 既定値取得フラグ </summary>
        private Boolean readDefaultBestEffortCheckSucceeded;

        /// <summary> 既定ユーザー記憶フラグ </summary>
        public int DefaultUserFlag { get; set; }
        /// <summary> 既定ユーザーID </summary>
        public string DefaultUserID { get; set; }
        /// <summary> 既定ユーザー所属ID </summary>
        public string DefaultUserPostID { get; set; }
        /// <summary> 既定ユーザー </summary>
        public string DefaultUser { get; set; }
        /// <summary> 既定OCR </summary>
        public int DefaultOCR { get; set; }
        /// <summary> 既定スキャナ </summary>
        public string DefaultScanner { get; set; }
        /// <summary> フォルダ選択状態 </summary>
        public int SelectFolderChecked { get; set; }
        /// <summary> ユーザー履歴 </summary>
        public string UserHist { get; set; }
        /// <summary> 直近利用ユーザー </summary>
        public string RecentUser { get; set; }
        /// <summary> 既定漢字OCR状態 </summary>
        public int DefaultJapaneseCheck { get; set; }
        /// <summary> 既定ベストエフォート状態 </summary>
        public int DefaultBestEffortCheck { get; set; }
        /// <summary> 自動ログイン </summary>
        public int AutoLogin { get; set; }
        /// <summary> 自動ログイン ユーザーID </summary>
        public string UserID { get; set; }
        /// <summary> 自動ログイン パスワード </summary>
        public string Password { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ScanApp_User()
        {
            // Both paths use the same file name and differ only in their root folder;
            // FilePathAllUser is used only as the copy source.
            FilePathUnique _filepath = new FilePathUnique();
            FilePath = _filepath.ScanApp_User_Folder + "\\ScanApp_User.ini";
            FilePathAllUser =_filepath.ScanApp_AllUser_Folder + "\\ScanApp_User.ini";

            // These start as empty strings so that Write works before Read: EncryptString reads
            // Length, which would throw on null.
            UserID = "";
            Password = "";

            // Only the per-user file is checked. If the all-user file is also missing,
            // FileInfo.CopyTo throws FileNotFoundException out of this constructor.
            if (!File.Exists(FilePath))
            {
                //現在ログイン中のユーザーフォルダに、ScanApp_User.iniが作成されていない
                //場合、初期化する。

                CreateScanApp_UserIni();
            }
        }

        /// <summary>
        /// ScanApp_User.iniファイルを読み込む。
        /// </summary>
        /// <returns></returns>
        public bool ReadScanAppUserIni()
        {
            // The method returns true only when both DefaultUserFlag and DefaultOCR pass
            // IniFileUtils.chkIniValueInt. If either fails, the remaining properties keep their
            // earlier values; for example, UserID and Password stay "" from the constructor.
            bool retBool = false;

            // First gate: if this value fails the check, nothing else is read and the method
            // returns false.
            DefaultUserFlag = IniFileUtils.GetValueInt(SECTION_APPSETTING, KEY_APPSETTING_DEFAULTUSERFLAG, FilePath);
            if (IniFileUtils.chkIniValueInt(DefaultUserFlag))
            {
                DefaultUserID = IniFileUtils.GetValueString(SECTION_APPSETTING, KEY_APPSETTING_DEFAULTUSERID, "",FilePath);
                DefaultUserPostID = IniFileUtils.GetValueString(SECTION_APPSETTING, KEY_APPSETTING_DEFAULTUSERPOSTID, "",FilePath);
                DefaultUser = IniFileUtils.GetValueString(SECTION_APPSETTING, KEY_APPSETTING_DEFAULTUSER, "",FilePath);
                // Second gate: scanner, folder, history, check and auto-login values are read only
                // if DefaultOCR also passes.
                DefaultOCR = IniFileUtils.GetValueInt(SECTION_APPSETTING, KEY_APPSETTING_DEFAULTOCR, FilePath);
                if (IniFileUtils.chkIniValueInt(DefaultOCR))
                {
                    DefaultScanner = IniFileUtils.GetValueString(SECTION_APPSETTING, KEY_APPSETTING_DEFAULTSCANNER, "",FilePath);
                    SelectFolderChecked = IniFileUtils.GetValueInt(SECTION_APPSETTING, KEY_APPSETTING_SELECTFOLDERCHECKED, FilePath);
                    // Negative values are clamped to 0, so a stored -1 becomes 0.
                    if (SelectFolderChecked < 0)
                    {
                        SelectFolderChecked = 0;
                    }

                    UserHist = IniFileUtils.GetValueString(SECTION_APPSETTING, KEY_APPSETTING_USERHIST, "",FilePath);

                    RecentUser = IniFileUtils.GetValueString(SECTION_APPSETTING, KEY_APPSETTING_RECENTUSER, "",FilePath);

                    //読込に失敗していたら、その変数だけOFFにして、
                    //処理続行。
                    DefaultJapaneseCheck = IniFileUtils.GetValueInt(SECTION_APPSETTING, KEY_APPSETTING_DEFAULTJAPANESECHECK, FilePath);
                    // A failed check here does not fail the whole read. Only this value falls back
                    // to OFF, and the flag is cleared so Write leaves the stored key untouched.
                    if (!IniFileUtils.chkIniValueInt(DefaultJapaneseCheck))
                    {
                        //iniファイルの指定がない場合は、OFFに。
                        DefaultJapaneseCheck = IniFileConst.OFF;
                        readDefaultJapaneseCheckSucceeded = false;
                    }
                    else
                    {
                        readDefaultJapaneseCheckSucceeded = true;
                    }

                    // Handled the same way as DefaultJapaneseCheck, using its own flag.
                    DefaultBestEffortCheck = IniFileUtils.GetValueInt(SECTION_APPSETTING, KEY_APPSETTING_DEFAULTBESTEFFORTCHECK, FilePath);
                    if (!IniFileUtils.chkIniValueInt(DefaultBestEffortCheck))
                    {
                        DefaultBestEffortCheck = IniFileConst.OFF;
                        readDefaultBestEffortCheckSucceeded = false;
                    }
                    else
                    {
                        readDefaultBestEffortCheckSucceeded = true;
                    }

                    //自動ログイン
                    AutoLogin = IniFileUtils.GetValueInt(SECTION_AUTOLOGIN, KEY_AUTOLOGIN_AUTOLOGIN, FilePath);
                    // Clamped the same way as SelectFolderChecked.
                    if (AutoLogin < 0)
                    {
                        AutoLogin = 0;
                    }

                    UserID = IniFileUtils.GetValueString(SECTION_AUTOLOGIN, KEY_AUTOLOGIN_USERID, "", FilePath);
                    // An empty value comes back as "" without decryption. Non-Base64 text makes
                    // Convert.FromBase64String throw FormatException, and that exception is not
                    // caught here.
                    UserID = DecryptString(UserID, "<ENCRYPTION_PASSWORD>");

                    Password = IniFileUtils.GetValueString(SECTION_AUTOLOGIN, KEY_AUTOLOGIN_PASSWORD, "",FilePath);
                    Password = DecryptString(Password, "<ENCRYPTION_PASSWORD>");

                    // This line is reached only when both gates have passed.
                    retBool = true;
                }
            }

            return retBool;
        }

        /// <summary>
        /// ScanApp_User.iniファイルを書き込む。
        /// </summary>
        /// <param name="initFlag"></param>
        /// <returns></returns>
        public bool WriteScanAppUserIni(
            Boolean initFlag = false
            )
        {
            // The result is always true; initFlag is not read in this method.
            bool retBool = false;

            // Every key is written to FilePath, the per-user file, and never to the all-user file.
            IniFileUtils.WritePrivateProfileString(SECTION_APPSETTING, KEY_APPSETTING_DEFAULTUSERFLAG, DefaultUserFlag.ToString(), FilePath);

            IniFileUtils.WritePrivateProfileString(SECTION_APPSETTING, KEY_APPSETTING_DEFAULTUSERID, DefaultUserID, FilePath);
            IniFileUtils.WritePrivateProfileString(SECTION_APPSETTING, KEY_APPSETTING_DEFAULTUSERPOSTID, DefaultUserPostID, FilePath);
            IniFileUtils.WritePrivateProfileString(SECTION_APPSETTING, KEY_APPSETTING_DEFAULTUSER, DefaultUser, FilePath);
            IniFileUtils.WritePrivateProfileString(SECTION_APPSETTING, KEY_APPSETTING_DEFAULTOCR, DefaultOCR.ToString(), FilePath);
            IniFileUtils.WritePrivateProfileString(SECTION_APPSETTING, KEY_APPSETTING_DEFAULTSCANNER, DefaultScanner, FilePath);
            IniFileUtils.WritePrivateProfileString(SECTION_APPSETTING, KEY_APPSETTING_SELECTFOLDERCHECKED, SelectFolderChecked.ToString(), FilePath);
            IniFileUtils.WritePrivateProfileString(SECTION_APPSETTING, KEY_APPSETTING_USERHIST, UserHist, FilePath);
            IniFileUtils.WritePrivateProfileString(SECTION_APPSETTING, KEY_APPSETTING_RECENTUSER, RecentUser, FilePath);

            //前回値を読んでいない場合は、日本語、ベストエフォート
            //フラグを上書きしない。
            if (readDefaultJapaneseCheckSucceeded)
            {
                IniFileUtils.WritePrivateProfileString(SECTION_APPSETTING, KEY_APPSETTING_DEFAULTJAPANESECHECK, DefaultJapaneseCheck.ToString(), FilePath);
            }
            if (readDefaultBestEffortCheckSucceeded)
            {
                IniFileUtils.WritePrivateProfileString(SECTION_APPSETTING, KEY_APPSETTING_DEFAULTBESTEFFORTCHECK, DefaultBestEffortCheck.ToString(), FilePath);
            }

            //自動ログイン
            IniFileUtils.WritePrivateProfileString(SECTION_AUTOLOGIN, KEY_AUTOLOGIN_AUTOLOGIN, AutoLogin.ToString(), FilePath);
            // EncryptString returns an empty value unchanged, so an empty UserID or Password is
            // stored as an empty string and reads back as "".
            IniFileUtils.WritePrivateProfileString(SECTION_AUTOLOGIN, KEY_AUTOLOGIN_USERID, EncryptString(UserID, "<ENCRYPTION_PASSWORD>"), FilePath);
            IniFileUtils.WritePrivateProfileString(SECTION_AUTOLOGIN, KEY_AUTOLOGIN_PASSWORD, EncryptString(Password, "<ENCRYPTION_PASSWORD>"), FilePath);

            retBool = true;

            return retBool;
        }

        /// <summary>
        /// ScanApp_User.iniファイル作成
        /// </summary>
        private void CreateScanApp_UserIni()
        {
            // This is a separate FilePathUnique instance; it yields the same user folder the
            // constructor used to build FilePath.
            FilePathUnique _filepath = new FilePathUnique();

            if (!Directory.Exists(_filepath.ScanApp_User_Folder))
            {
                // Directory.CreateDirectory also creates any missing parent folders.
                Directory.CreateDirectory(_filepath.ScanApp_User_Folder);
            }

            FileInfo _info = new FileInfo(FilePathAllUser);
            // Overwrite is enabled, but this method runs only from the constructor, when the
            // per-user file is absent.
            _info.CopyTo(FilePath, true);
        }

        //EncryptStringメソッドは文字列を暗号化するメソッド
        //引数passwordが、暗号化と復号化を行うためのキー
        /// <summary>
        /// 文字列を暗号化
        /// </summary>
        /// <param name="sourceString"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public static string EncryptString(string sourceString, string password)
        {
            // Empty input is returned as-is without encryption, and DecryptString mirrors this at
            // the matching check. A null input would throw NullReferenceException here.
            if (sourceString.Length == 0)
            {
                return sourceString;
            }
            //RijndaelManagedオブジェクトを作成
            RijndaelManaged rijndael = new RijndaelManaged();

            //パスワードから共有キーと初期化ベクタを作成
            byte[] key, iv;
            // RijndaelManaged defaults to a 256-bit key and a 128-bit block, so this yields a
            // 32-byte key and a 16-byte IV. The default mode is CBC with PKCS7 padding: a 5-byte
            // UTF-8 string pads to one 16-byte block, which becomes 24 Base64 characters.
            GenerateKeyFromPassword(password, rijndael.KeySize, out key, rijndael.BlockSize, out iv);
            rijndael.Key = key;
            rijndael.IV = iv;

            //文字列をバイト型配列に変換する
            byte[] strBytes = Encoding.UTF8.GetBytes(sourceString);

            //対称暗号化オブジェクトの作成
            ICryptoTransform encryptor = rijndael.CreateEncryptor();

            //バイト型配列を暗号化する
            byte[] encBytes = encryptor.TransformFinalBlock(strBytes, 0, strBytes.Length);

            //閉じる
            encryptor.Dispose();

            //バイト型配列を文字列に変換して返す
            return Convert.ToBase64String(encBytes);
        }

        //DecryptStringメソッドは、文字列を復号化するメソッド
        //引数passwordが、暗号化と復号化を行うためのキー
        /// <summary>
        /// 文字列を復号化
        /// </summary>
        /// <param name="sourceString"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public static string DecryptString(string sourceString, string password)
        {
            // This must match EncryptString: empty text was stored without encryption, so it is
            // returned directly.
            if (sourceString.Length == 0)
            {
                return sourceString;
            }
            //RijndaelManagedオブジェクトを作成
            RijndaelManaged rijndael = new RijndaelManaged();

            //パスワードから共有キーと初期化ベクタを作成
            byte[] key, iv;
            // The same password and the same derivation order, key first and then IV, reproduce
            // the exact bytes EncryptString used. Changing either side alone makes every stored
            // value unreadable.
            GenerateKeyFromPassword(password, rijndael.KeySize, out key, rijndael.BlockSize, out iv);
            rijndael.Key = key;
            rijndael.IV = iv;

            //文字列をバイト型配列に戻す
            byte[] strBytes = System.Convert.FromBase64String(sourceString);

            //対称暗号化オブジェクトの作成
            ICryptoTransform decryptor = rijndael.CreateDecryptor();

            //バイト型配列を復号化する
            //復号化に失敗すると例外CryptographicExceptionが発生
            byte[] decBytes = decryptor.TransformFinalBlock(strBytes, 0, strBytes.Length);

            //閉じる
            decryptor.Dispose();

            //バイト型配列を文字列に変換して返す
            return Encoding.UTF8.GetString(decBytes);
        }

        //GenerateKeyFromPasswordメソッドは、
        //パスワードから共有キーと初期化ベクタを生成するメソッド
        private static void GenerateKeyFromPassword(string password, int keySize, out byte[] key, int blockSize, out byte[] iv)
        {
            //パスワードから共有キーと初期化ベクタを作成する
            //saltを決める（ランダム文字列8Bytes（64bits）以上）
            byte[] salt = Encoding.UTF8.GetBytes("<ENCRYPTION_SALT>");

            //Rfc2898DeriveBytesオブジェクトを作成する
            Rfc2898DeriveBytes deriveBytes = new Rfc2898DeriveBytes(password, salt);
            //反復処理回数を指定する デフォルトで1000回
            deriveBytes.IterationCount = 1000;

            //共有キーを作成する
            key = deriveBytes.GetBytes(keySize / 8);
            //初期化ベクタを作成する
            iv = deriveBytes.GetBytes(blockSize / 8);
        }
    }
}
