/*
 * Loads Service.ini from the all-users folder into properties: the service identity, endpoint
 * URLs, screen labels, option strings, integer feature flags and numeric limits. ReadServiceId can
 * run on its own, and it is also the first step of ReadServiceIni. ReadServiceIni runs its reads
 * once, inside a do/while(false) block, and breaks out early when the service name is empty or a
 * limit is invalid. Flags that fail validation fall back to IniFileConst.OFF, and option strings
 * fall back to a non-display constant. Limits have no fallback and make the whole read fail.
 * Nothing here writes to the file.
 */
using static global::ScanApp.Common.ConstData;

namespace ScanApp.IniFile
{
    /// <summary>
    /// サービス設定（Service.ini）
    /// </summary>
    public class Service
    {
        /// <summary> セクション（サービス） </summary>
        private const string SECTION_SERVICE = "Service";
        /// <summary> セクション（URL） </summary>
        private const string SECTION_URL = "URL";
        /// <summary> セクション（表示ラベル） </summary>
        private const string SECTION_LABEL = "Label";
        /// <summary> セクション（オプション "0"/"1"/"ALWAYS"） </summary>
        private const string SECTION_OPTION = "Option";
        /// <summary> セクション（表示・機能フラグ 0/1） </summary>
        private const string SECTION_SETTING = "Setting";
        /// <summary> セクション（上限値） </summary>
        private const string SECTION_LIMIT = "Limit";

        /// <summary> Service.iniファイルパス </summary>
        private string FilePath;

        /// <summary> サービスID </summary>
        public string ServiceName { get; set; }
        /// <summary> サービス提供者 </summary>
        public string ServiceProvider { get; set; }
        /// <summary> アプリケーションタイトル </summary>
        public string AppTitle { get; set; }

        /// <summary> ヘルプURL </summary>
        public string HelpURL { get; set; }
        /// <summary> アップデートURL </summary>
        public string UpdateURL { get; set; }
        /// <summary> 企業認証URL </summary>
        public string LoginURL { get; set; }
        /// <summary> ユーザーログインURL </summary>
        public string LoginUserURL { get; set; }
        /// <summary> ユーザー一覧URL </summary>
        public string UserListURL { get; set; }
        /// <summary> ユーザー認証URL </summary>
        public string UserAuthURL { get; set; }
        /// <summary> 送信URL </summary>
        public string SendURL { get; set; }
        /// <summary> キャンペーン一覧URL </summary>
        public string CampaignListURL { get; set; }
        /// <summary> キャンペーン名URL </summary>
        public string CampaignNameURL { get; set; }
        /// <summary> 受取人一覧URL </summary>
        public string GetterListURL { get; set; }
        /// <summary> 区分一覧URL </summary>
        public string KubunListURL { get; set; }
        /// <summary> カテゴリ一覧URL </summary>
        public string CategoryListURL { get; set; }

        /// <summary> 企業IDラベル </summary>
        public string LabelCompanyId { get; set; }
        /// <summary> ログインIDラベル </summary>
        public string LabelLoginId { get; set; }
        /// <summary> パスワードラベル </summary>
        public string LabelPassword { get; set; }

        /// <summary> 英語モード </summary>
        public string EnglishMode { get; set; }
        /// <summary> 漢字チェック </summary>
        public string JapaneseCheck { get; set; }
        /// <summary> ベストエフォート </summary>
        public string BestEffortCheck { get; set; }
        /// <summary> 商談中 </summary>
        public string SalesOnGoing { get; set; }

        /// <summary> ユーザーログイン（1）／企業認証（0） </summary>
        public int LoginUser { get; set; }
        /// <summary> 自動ログインボタン </summary>
        public int AutoLoginButton { get; set; }
        /// <summary> 自動ログイン時ユーザークリア </summary>
        public int AutoLoginClearUser { get; set; }
        /// <summary> ユーザー選択 </summary>
        public int UserSelect { get; set; }
        /// <summary> キャンペーン選択 </summary>
        public int CampaignSelect { get; set; }
        /// <summary> 受取人選択 </summary>
        public int GetterSelect { get; set; }
        /// <summary> 区分選択 </summary>
        public int KubunSelect { get; set; }
        /// <summary> カテゴリ選択 </summary>
        public int CategorySelect { get; set; }
        /// <summary> 名刺交換日 </summary>
        public int CardDate { get; set; }
        /// <summary> 交換日不明 </summary>
        public int CardOldCheck { get; set; }
        /// <summary> メモ </summary>
        public int CardMemo { get; set; }
        /// <summary> リスト名 </summary>
        public int ListName { get; set; }
        /// <summary> リスト名をきっかけとして使用 </summary>
        public int ListNameToKikkake { get; set; }
        /// <summary> 手書きメモ </summary>
        public int FreehandMemo { get; set; }
        /// <summary> デジタイズモード </summary>
        public int DigitalMode { get; set; }
        /// <summary> 名刺共有 </summary>
        public int AutoShareCard { get; set; }
        /// <summary> フォルダ選択 </summary>
        public int SelectFolder { get; set; }
        /// <summary> 企業ID利用 </summary>
        public int UseCompanyId { get; set; }
        /// <summary> 認証コード利用 </summary>
        public int UseCertCode { get; set; }
        /// <summary> 接続URL利用 </summary>
        public int UseConnectUrl { get; set; }
        /// <summary> デバッグログ </summary>
        public int LogDebugMode { get; set; }
        /// <summary> TWAIN用紙サイズ（1:名刺） </summary>
        public int TwainScanPaperSize { get; set; }

        /// <summary> TWAIN解像度 </summary>
        public int TwainDpi { get; set; }
        /// <summary> 読み取り上限枚数 </summary>
        public int CardsLimit { get; set; }
        /// <summary> 1回の送信枚数 </summary>
        public int CardsLimitInSend { get; set; }
        /// <summary> リスト名最大長 </summary>
        public int ListNameMaxLen { get; set; }
        /// <summary> メモ最大長 </summary>
        public int MemoMaxLen { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Service()
        {
            global::ScanApp.Common.FilePathUnique _filepath = new global::ScanApp.Common.FilePathUnique();
            // Same all-users folder as ScanApp.ini; only the file name differs.
            FilePath = _filepath.ScanApp_AllUser_Folder + "\\Service.ini";
        }

        /// <summary>
        /// サービスIDだけを読み込む。
        /// </summary>
        /// <returns></returns>
        public bool ReadServiceId()
        {
            // Whatever GetValueString returns is stored in ServiceName, and the check below reads
            // its Length.
            ServiceName = global::ScanApp.Common.IniFileUtils.GetValueString(SECTION_SERVICE, "ServiceName", "", FilePath);
            // True only when the service name is non-empty, which ReadServiceIni uses as its gate.
            return ServiceName.Length > 0;
        }

        /// <summary>
        /// Service.iniファイルを読み込む。
        /// </summary>
        /// <returns>サービスIDまたは上限値がない場合はfalse</returns>
        public bool ReadServiceIni()
        {
            // Stays false on every break below.
            bool retBool = false;

            // The block runs once; each break jumps straight to the return with false and skips
            // the remaining reads.
            do
            {
                // With no service name, no other property is touched, so a new instance keeps null
                // strings and zero ints.
                if (!ReadServiceId())
                {
                    break;
                }
                // Missing string keys fall back to the "" default through ReadString; none of them
                // is checked, so an empty URL or label still lets the read succeed.
                ServiceProvider = ReadString(SECTION_SERVICE, "ServiceProvider");
                AppTitle = ReadString(SECTION_SERVICE, "AppTitle");

                HelpURL = ReadString(SECTION_URL, "HelpURL");
                UpdateURL = ReadString(SECTION_URL, "UpdateURL");
                LoginURL = ReadString(SECTION_URL, "LoginURL");
                LoginUserURL = ReadString(SECTION_URL, "LoginUserURL");
                UserListURL = ReadString(SECTION_URL, "UserListURL");
                UserAuthURL = ReadString(SECTION_URL, "UserAuthURL");
                SendURL = ReadString(SECTION_URL, "SendURL");
                CampaignListURL = ReadString(SECTION_URL, "CampaignListURL");
                CampaignNameURL = ReadString(SECTION_URL, "CampaignNameURL");
                GetterListURL = ReadString(SECTION_URL, "GetterListURL");
                KubunListURL = ReadString(SECTION_URL, "KubunListURL");
                CategoryListURL = ReadString(SECTION_URL, "CategoryListURL");

                LabelCompanyId = ReadString(SECTION_LABEL, "LabelCompanyId");
                LabelLoginId = ReadString(SECTION_LABEL, "LabelLoginId");
                LabelPassword = ReadString(SECTION_LABEL, "LabelPassword");

                //指定がない場合は非表示
                EnglishMode = global::ScanApp.Common.IniFileUtils.GetValueString(SECTION_OPTION, "EnglishMode", IniFileConst.STR_NON_DISPLAY, FilePath);
                // These option values are not validated here: any text in the file is passed on as
                // is, and only an absent key takes the non-display default.
                JapaneseCheck = global::ScanApp.Common.IniFileUtils.GetValueString(SECTION_OPTION, "JapaneseCheck", IniFileConst.STR_NON_DISPLAY, FilePath);
                BestEffortCheck = global::ScanApp.Common.IniFileUtils.GetValueString(SECTION_OPTION, "BestEffortCheck", IniFileConst.STR_NON_DISPLAY, FilePath);
                SalesOnGoing = global::ScanApp.Common.IniFileUtils.GetValueString(SECTION_OPTION, "SalesOnGoing", IniFileConst.STR_NON_DISPLAY, FilePath);

                // Each flag comes from the Setting section through ReadFlag, so a missing or
                // rejected value becomes IniFileConst.OFF and never fails the read.
                LoginUser = ReadFlag("LoginUser");
                AutoLoginButton = ReadFlag("AutoLoginButton");
                AutoLoginClearUser = ReadFlag("AutoLoginClearUser");
                UserSelect = ReadFlag("UserSelect");
                CampaignSelect = ReadFlag("CampaignSelect");
                GetterSelect = ReadFlag("GetterSelect");
                KubunSelect = ReadFlag("KubunSelect");
                CategorySelect = ReadFlag("CategorySelect");
                CardDate = ReadFlag("CardDate");
                CardOldCheck = ReadFlag("CardOldCheck");
                CardMemo = ReadFlag("CardMemo");
                ListName = ReadFlag("ListName");
                ListNameToKikkake = ReadFlag("ListNameToKikkake");
                FreehandMemo = ReadFlag("FreehandMemo");
                DigitalMode = ReadFlag("DigitalMode");
                AutoShareCard = ReadFlag("AutoShareCard");
                SelectFolder = ReadFlag("SelectFolder");
                UseCompanyId = ReadFlag("UseCompanyId");
                UseCertCode = ReadFlag("UseCertCode");
                UseConnectUrl = ReadFlag("UseConnectUrl");
                LogDebugMode = ReadFlag("LogDebugMode");
                TwainScanPaperSize = ReadFlag("TwainScanPaperSize");

                //上限値は必須
                TwainDpi = global::ScanApp.Common.IniFileUtils.GetValueInt(SECTION_LIMIT, "TwainDpi", FilePath);
                // The limits are read with no fallback; they are validated together only after all
                // five are assigned.
                CardsLimit = global::ScanApp.Common.IniFileUtils.GetValueInt(SECTION_LIMIT, "CardsLimit", FilePath);
                CardsLimitInSend = global::ScanApp.Common.IniFileUtils.GetValueInt(SECTION_LIMIT, "CardsLimitInSend", FilePath);
                ListNameMaxLen = global::ScanApp.Common.IniFileUtils.GetValueInt(SECTION_LIMIT, "ListNameMaxLen", FilePath);
                MemoMaxLen = global::ScanApp.Common.IniFileUtils.GetValueInt(SECTION_LIMIT, "MemoMaxLen", FilePath);
                // DPI and both card limits must be greater than zero. The two maximum lengths must
                // pass chkIniValueInt, the same check ReadFlag applies. For example, CardsLimit =
                // 0 or a negative TwainDpi makes the whole read return false.
                if (TwainDpi <= 0 || CardsLimit <= 0 || CardsLimitInSend <= 0
                    || !global::ScanApp.Common.IniFileUtils.chkIniValueInt(ListNameMaxLen)
                    || !global::ScanApp.Common.IniFileUtils.chkIniValueInt(MemoMaxLen))
                {
                    // By this point every property, including the rejected limits, has already
                    // been assigned, so a false result still leaves the object filled with the
                    // values from the file.
                    break;
                }

                // Reached only when the service name is present and all five limits pass.
                retBool = true;
            } while (false);

            return retBool;
        }

        private string ReadString(string section, string key)
        {
            // "" is passed as the default, as in ReadServiceId.
            return global::ScanApp.Common.IniFileUtils.GetValueString(section, key, "", FilePath);
        }

        /// <summary>
        /// フラグを読み込む。指定がない場合はOFF
        /// </summary>
        private int ReadFlag(string key)
        {
            // All flags live in the Setting section, so only the key varies between calls.
            int value = global::ScanApp.Common.IniFileUtils.GetValueInt(SECTION_SETTING, key, FilePath);
            // A value that chkIniValueInt rejects is replaced, not reported. A bad flag therefore
            // silently turns into IniFileConst.OFF.
            return global::ScanApp.Common.IniFileUtils.chkIniValueInt(value) ? value : IniFileConst.OFF;
        }
    }
}
