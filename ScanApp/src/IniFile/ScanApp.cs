/*
 * Keeps the service registration (company ID, auth code, connect URL) and proxy settings in
 * ScanApp.ini under the all-users folder, mapping each property to a fixed section and key. The
 * constructor fixes the file path, ReadScanAppIni fills all seven properties, and the three write
 * methods set the properties first and then write only their own keys. The auth code and proxy
 * password are stored encrypted: ScanApp_User.EncryptString runs before each write and
 * DecryptString after each read, both with IniFileCrypt.PASSWORD, while the properties always hold
 * plain text.
 */
using static global::ScanApp.Common.ConstData;

namespace ScanApp.IniFile
{
    /// <summary>
    /// ScanApp設定ファイル（ScanApp.ini：企業ID、認証コード、接続URL、プロキシー）
    /// 認証コードとプロキシーパスワードは暗号化して保存する。
    /// </summary>
    public class ScanApp
    {
        /// <summary> セクション（サービス） </summary>
        private const string SECTION_SERVICE = "Service";
        /// <summary> セクション（プロキシー） </summary>
        private const string SECTION_PROXY = "Proxy";
        /// <summary> キー </summary>
        private const string KEY_SERVICE_COMPANYID = "CompanyID";
        /// <summary> キー </summary>
        private const string KEY_SERVICE_CERTIFICATIONCODE = "CertificationCode";
        /// <summary> キー </summary>
        private const string KEY_SERVICE_CONNECTURL = "ConnectURL";
        /// <summary> キー </summary>
        private const string KEY_PROXY_SERVER = "ProxyServer";
        /// <summary> キー </summary>
        private const string KEY_PROXY_PORT = "ProxyPort";
        /// <summary> キー </summary>
        private const string KEY_PROXY_USERID = "ProxyUserID";
        /// <summary> キー </summary>
        private const string KEY_PROXY_PASSWORD = "ProxyPassword";

        /// <summary> ScanApp.iniファイルパス </summary>
        private string FilePath;

        /// <summary> 企業ID </summary>
        public string CompanyID { get; set; }
        /// <summary> 認証コード </summary>
        public string CertificationCode { get; set; }
        /// <summary> 接続URL </summary>
        public string ConnectURL { get; set; }
        /// <summary> プロキシーサーバー </summary>
        public string ProxyServer { get; set; }
        /// <summary> プロキシーポート </summary>
        public string ProxyPort { get; set; }
        /// <summary> プロキシーユーザーID </summary>
        public string ProxyUserID { get; set; }
        /// <summary> プロキシーパスワード </summary>
        public string ProxyPassword { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ScanApp()
        {
            global::ScanApp.Common.FilePathUnique _filepath = new global::ScanApp.Common.FilePathUnique();
            // The path is fixed once per instance by appending the file name with a Windows
            // backslash, so every read and write of this object uses the same file.
            FilePath = _filepath.ScanApp_AllUser_Folder + "\\ScanApp.ini";
        }

        /// <summary>
        /// ScanApp.iniファイルを読み込む。
        /// </summary>
        /// <returns>暗号化された値が読めない場合はfalse</returns>
        public bool ReadScanAppIni()
        {
            bool retBool = false;

            // Only these two exception types are caught. Any other exception reaches the caller.
            // The reads run in order, so on a failure the properties assigned before the throw
            // keep their new values and the later ones keep their old values. For example, if the
            // auth code cannot be decrypted, CompanyID is already updated but ConnectURL and all
            // proxy fields are not.
            try
            {
                CompanyID = Read(SECTION_SERVICE, KEY_SERVICE_COMPANYID);
                CertificationCode = ScanApp_User.DecryptString(Read(SECTION_SERVICE, KEY_SERVICE_CERTIFICATIONCODE), IniFileCrypt.PASSWORD);
                ConnectURL = Read(SECTION_SERVICE, KEY_SERVICE_CONNECTURL);
                ProxyServer = Read(SECTION_PROXY, KEY_PROXY_SERVER);
                ProxyPort = Read(SECTION_PROXY, KEY_PROXY_PORT);
                ProxyUserID = Read(SECTION_PROXY, KEY_PROXY_USERID);
                ProxyPassword = ScanApp_User.DecryptString(Read(SECTION_PROXY, KEY_PROXY_PASSWORD), IniFileCrypt.PASSWORD);

                // Reached only when all seven reads, including both decryptions, have completed.
                retBool = true;
            }
            catch (System.FormatException)
            {
            }
            catch (System.Security.Cryptography.CryptographicException)
            {
            }

            return retBool;
        }

        /// <summary>
        /// 企業IDを書き込む。
        /// </summary>
        public bool WriteScanAppIni_CompanyId(string companyId)
        {
            CompanyID = companyId;
            // Only the CompanyID key is written, and the other keys in the file are left
            // untouched.
            return Write(SECTION_SERVICE, KEY_SERVICE_COMPANYID, companyId);
        }

        /// <summary>
        /// サービス登録情報（企業ID、認証コード、接続URL）を書き込む。
        /// </summary>
        public bool WriteScanAppIni_ServiceData(string companyId, string authCode, string connectUrl)
        {
            // The properties are set before any write, so they show the new values even when a
            // write below fails.
            CompanyID = companyId;
            CertificationCode = authCode;
            ConnectURL = connectUrl;
            // The && chain stops at the first failed write, which can leave the file partly
            // updated. If the company ID write fails, the old auth code and URL stay in the file.
            // The auth code is encrypted only on its way to the file.
            return Write(SECTION_SERVICE, KEY_SERVICE_COMPANYID, companyId)
                && Write(SECTION_SERVICE, KEY_SERVICE_CERTIFICATIONCODE, ScanApp_User.EncryptString(authCode, IniFileCrypt.PASSWORD))
                && Write(SECTION_SERVICE, KEY_SERVICE_CONNECTURL, connectUrl);
        }

        /// <summary>
        /// プロキシー情報を書き込む。
        /// </summary>
        public bool WriteScanAppIni_ProxyData(string address, string port, string userId, string password)
        {
            ProxyServer = address;
            ProxyPort = port;
            ProxyUserID = userId;
            ProxyPassword = password;
            // Same order and short-circuit as the service data: a failed write leaves the later
            // proxy keys unchanged in the file, and only the password is encrypted.
            return Write(SECTION_PROXY, KEY_PROXY_SERVER, address)
                && Write(SECTION_PROXY, KEY_PROXY_PORT, port)
                && Write(SECTION_PROXY, KEY_PROXY_USERID, userId)
                && Write(SECTION_PROXY, KEY_PROXY_PASSWORD, ScanApp_User.EncryptString(password, IniFileCrypt.PASSWORD));
        }

        private string Read(string section, string key)
        {
            // Passes "" as the default argument for a key that is absent.
            return global::ScanApp.Common.IniFileUtils.GetValueString(section, key, "", FilePath);
        }

        private bool Write(string section, string key, string value)
        {
            // The bool from the ini helper is the result that each write method chains with &&.
            return global::ScanApp.Common.IniFileUtils.WritePrivateProfileString(section, key, value, FilePath);
        }
    }
}
