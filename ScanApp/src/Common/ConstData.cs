/*
 * Gathers the application's fixed values as nested static classes and two enums. They cover ini
 * flag values, API result codes, request parameter names, endpoint names and the success code,
 * command-line switches, image and log size limits, registry key paths, executable names and
 * scanner settings. Nothing here has behaviour; other code reads the members by qualified name, as
 * Message.WriteLog does with ConstData.LogFileSize.MAX_FILESIZE. Each Result member has an
 * APIResult constant of the same number, so an API result integer can be cast straight to Result.
 */
using System;

namespace ScanApp.Common
{
    public static class ConstData
    {
        /// <summary>
        /// Each flag has an int form and a string form, so a setting can be compared after parsing
        /// or as raw text; DISPLAY and ON are both 1, and NON_DISPLAY and OFF are both 0.
        /// </summary>
        public static class IniFileConst
        {
            public static int DISPLAY = 1;                 // 表示
            public static int NON_DISPLAY = 0;             // 非表示

            public static String STR_DISPLAY = "1";        // 表示
            public static String STR_NON_DISPLAY = "0";    // 非表示

            public static String STR_ALWAYS = "ALWAYS";    // 常にアップデートする

            public static int ON = 1;                      // ON
            public static int OFF = 0;                     // OFF
        }

        /// <summary>
        /// Result codes of the API calls; the values are the same as APIResult.
        /// </summary>
        public enum Result
        {
            /// <summary>
            /// Example: APIResult.RESULT_TIMEOUT is 6, so (Result)6 gives NG_TIMEOUT; RESULT_USER_0
            /// (3) maps to NG_ERRORMSG, and both campaign constants (8) map to
            /// NG_ERRORMSGNOCONTINUE.
            /// </summary>
            OK = 0,                         // 正常終了
            OK_UPDATE = 1,                  // アップデート有り
            NG_AUTH = 2,                    // 認証エラー
            NG_ERRORMSG = 3,                // エラーメッセージ表示（ユーザー 0 件）
            NG_IMGSEND = 4,                 // 名刺画像送信不可
            NG_PROTOCOL_API = 5,            // APIエラー
            NG_TIMEOUT = 6,                 // タイムアウト
            NG_OTHER = 7,                   // その他エラー
            NG_ERRORMSGNOCONTINUE = 8,      // キャンペーン 0 件
            NG_NOGETTER = 9,                // 受取人 0 件
            NG_NOKUBUN = 10,                // 区分 0 件
            NG_NOCATEGORY = 11,             // カテゴリ 0 件
        }

        /// <summary>
        /// Authentication type, compared with the LoginUser flag of the service ini.
        /// </summary>
        public enum AuthType
        {
            /// <summary>
            /// A LoginUser flag of 1 corresponds to USER and 0 to COMPANY; casting any other
            /// integer to this enum still succeeds but matches neither member.
            /// </summary>
            COMPANY = 0,                    // 企業認証
            USER = 1,                       // ユーザーログイン
        }

        #region API Const Value
        public static class APIErrCode
        {
            /// <summary>
            /// Success is reported with an ERR-prefixed code, so testing only for the ERR prefix
            /// cannot tell success from failure; the whole string has to be compared.
            /// </summary>
            public const String NOERROR_CODE = "ERR0000";                  // ERR0000:正常終了
        }

        public static class APIOptionValue                            // API::Option Value
        {
            public const String ENGLISH_MODE = "English";             // 言語指定
            public const String JAPANESE_CHECK = "Japanese";          // 文字チェック
            public const String BEST_EFFORT_CHECK = "BestEffort";     // データ精度
        }

        public static class APIParameter                              // API::Parameter
        {
            /// <summary>
            /// Constant names and their string values differ in places (SENDER_USER_ID is
            /// env_scan_user_id, LOGIN_PASSWORD is password), so search by value when matching a
            /// field name.
            /// </summary>
            public const String SERVICE_ID = "service_id";                          // サービスID
            public const String SERVICE_CLIENT_ID = "service_client_id";            // サービス提供クライアントID
            public const String SERVICE_DIVISION_ID = "service_division_id";        // サービス提供区分ID
            public const String SERVICE_USER_ID = "service_user_id";                // サービス提供ユーザID
            public const String AUTOH_CODE = "auth_code";                           // 認証キー
            public const String LOGIN_ID = "login_id";                              // ログインID
            public const String LOGIN_PASSWORD = "password";                        // ログインパスワード
            public const String SENDER_USER_ID = "env_scan_user_id";                // スキャンユーザーID
            public const String LIST_NAME = "list_name";                            // リスト名
            public const String CARD_COUNT = "card_count";                          // 枚数
            public const String OPEN_FLAG = "open_flag";                            // 公開を許可する
            public const String FREEHANDMEMO_FLAG = "freehandmemo_flag";            // 手書きメモをマスクする
            public const String DIGITALIZE_MODE = "digitalize_mode";                // スキャンモード
            public const String PAST_CARD_FLAG = "past_card_flag";                  // スキャン後の名刺交換日
            public const String PROXY_FLAG = "proxy_flag";                          // プロキシーフラグ
            public const String SCAN_APP_OPTION = "scan_app_option";                // オプションメニュー ON OFF
            public const String SCANNER_NAME = "scanner_name";                      // スキャナ名
            public const String ENV_MACHINE_NAME = "env_machine_name";              // マシン名
            public const String ENV_USER_NAME = "env_user_name";                    // Windowsユーザー名
            public const String ENV_LOCAL_IP_ADDRESS = "env_local_ip_address";      // ローカルIP
            public const String SEND_ID = "send_id";                                // 送信ID
            public const String CARD_ID = "card_id";                                // カードID
            public const String CARD_EXCHANGE_DATE = "card_exchange_date";          // 名刺交換日
            public const String MEMO = "memo";                                      // 名刺交換：メモ
            public const String CARD_FILE1 = "card_file1";                          // JPEG-1
            public const String CARD_FILE2 = "card_file2";                          // JPEG-2
            public const String VERSION = "version";                                // 現行バージョン
        }
        
        public static class APIResult                                // API::Result
        {
            // CardScanAppOption
            public const int RESULT_OK = 0;                       // 正常終了
            /// <summary>
            /// The constants are not in numeric order: 4 to 7 come after 11 below, so check values
            /// rather than positions when adding a code.
            /// </summary>
            public const int RESULT_UPDATE = 1;                   // アップデートチェック
            public const int RESULT_AUTH_ERR = 2;                 // 認証判定
            public const int RESULT_USER_0 = 3;                   // ユーザー数 0 件エラー
            /// <summary>
            /// RESULT_CAMPAIGN_0 and RESULT_CAMPAIGN_NAME_0 are both 8, so a result of 8 equals
            /// either constant, and the value alone cannot tell the two cases apart.
            /// </summary>
            public const int RESULT_CAMPAIGN_0 = 8;               // IDのキャンペーン　0　件エラー
            public const int RESULT_CAMPAIGN_NAME_0 = 8;          // キャンペーン 0件取得エラー
            public const int RESULT_GETTER_0 = 9;                 // アイコンの数 0 件エラー
            public const int RESULT_KUBUN_0 = 10;                 // IDの区分　0　件エラー
            public const int RESULT_CATEGORY_0 = 11;              // 機能 0 件エラー
            public const int RESULT_IMGSEND_ERR = 4;              // 読み取り名刺画像送信不可
            public const int RESULT_API_ERR = 5;                  // APIエラー
            public const int RESULT_TIMEOUT = 6;                  // タイムアウト
            public const int RESULT_OTHER_ERR = 7;                // その他エラー
        }

        public static class APIURL                                    // API::Url
        {
            /// <summary>
            /// Endpoint names are bare relative segments with no slash or host, so a base address
            /// must be joined to them to form a request address.
            /// </summary>
            public const String VERSIONCHECK = "versioncheck";               // バージョンチェック
            
            public const String SENDSCANLOTDATA = "sendscanlotdata";         // スキャンロット情報
            public const String SENDCARDDATA = "sendcarddata";               // 名刺情報
            public const String SENDBACKCARDDATA = "sendbackcarddata";       // 裏面情報
            
            public const String SENDEND = "sendend";                         // 送信完了確認情報
        }
        #endregion

        public static class ArgumentCommand                         // 起動引数
        {
            /// <summary>
            /// Every switch starts with a slash; DEBUG_MODE is lowercase while the others are mixed
            /// case, so a case-sensitive comparison accepts only these exact spellings.
            /// </summary>
            public const String UPDATESKIP = "/UpdateSkip";         // アップデートスキップ
            public const String INSTALLER_STARTUP = "/Installer";   // ScanSnap インストーラからの起動
            public const String AUTHERROR_STARTUP = "/AuthError";   // 認証エラー時の起動
            /// <summary>
            /// Same string as INSTALLER_STARTUP, so an argument of /Installer equals both
            /// constants.
            /// </summary>
            public const String SCANSNAPSETTING_INSTALLER = "/Installer";   // ScanSnapインストーラからの引数/アップデート版ScanSnapインストール後 ※PfuSsMon.exe起動
            public const String SCANSNAPSETTING_UNINSTALL = "/UnInstall";   // ScanSnapアンインストーラからの引数/アップデート版ScanSnap 削除 ※PfuSsMon.exe起動
            public const String DEBUG_MODE = "/debug";
        }

        public static class ImageFileSize
        {
            /// <summary>
            /// A decimal limit in bytes: 1,000,000 bytes is about 976.6 KiB.
            /// </summary>
            public const long MAX_FILESIZE = 1000000;               // 画像ファイルサイズ上限 JPEGファイルの容量が「1000000」バイト(約1000KB)以内であること
        }

        public static class ImagePixelCount
        {
            public const long MAX_PIXELCOUNT = 2000;                // 画像ピクセル数上限 JPEGファイルの縦、横の最大ピクセル数が「2000」以内であること
        }

        public static class IniFileCrypt
        {
            public const string PASSWORD = "<INI_FILE_PASSWORD>";          // iniファイルのパスワード
        }

        public static class LogFileSize
        {
            /// <summary>
            /// Message.WriteLog deletes a log only when its length is strictly greater than this,
            /// so a file of exactly 1,000,000 bytes is kept and the next entry is appended to it.
            /// </summary>
            public const long MAX_FILESIZE = 1000000;               // ログファイルサイズ上限 ログファイルの容量が「1000000」バイト(約1000KB)以内であること
        }

        /// <summary>
        /// The executable names include the .exe extension, unlike the base name Message.WriteLog
        /// gets by stripping .exe from the entry module name.
        /// </summary>
        public static class ProgramName                              // アプリケーション名
        {
            // 前半 <ユーザー毎 ProductName 名刺>
            public const string SCANAPP_PRODUCT_NAME_HEAD = "CardScanApp";  // CardScanApp

            public const string SCANAPP = "ScanApp.exe";
            public const string SACONFIG = "SAConfig.exe";
            public const string SAUPDATE = "SAUpdate.exe";
            public const string SASCANSNAPEXTENSION = "SAScanSnapExtension.exe";
        }

        public static class Registry
        {
            /// <summary>
            /// Neither key path has a hive prefix, so the hive is chosen where the keys are opened;
            /// App Paths is where Windows records an executable's location, so that key existing
            /// serves as the install check.
            /// </summary>
            public const String SCANSNAP_INSTALL_CHECK = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\PfuSsMon.exe";             // ScanSnapインストール有無RegistryKey
            public const String SCANSNAP_ENTRY_EXTENSION = @"SOFTWARE\PFU\ScanSnap Extension";                                          // ScanSnap Extension名前登録RegistryKey
        }

        public static class ScannerName                              // スキャナ名
        {
            /// <summary>
            /// Used as the scanner name when none is selected, so a scanner that reported this
            /// exact name could not be told apart from no selection.
            /// </summary>
            public const string SCANNER_NOSELECT = "Not Detected";  // 選択なし
        }

        public static class ScannerSurface                           // サーフェスタイプ
        {
            /// <summary>
            /// Single-sided is 1 and double-sided is 0, so the value is a flag, not a count of
            /// sides.
            /// </summary>
            public const int SINGLE_SURFACE = 1;                     // 片面
            public const int DOUBLE_SURFACE = 0;                     // 両面
        }

        public static class UserHist
        {
            public const int MAX_USER_HIST = 1000;       // ユーザー履歴最大個数
        }

    }
}
