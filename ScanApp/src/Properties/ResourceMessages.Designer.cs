namespace ScanApp.Properties {
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder により、ResGen
    // または Visual Studio のようなツールを使用して生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class ResourceMessages {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ResourceMessages() {
        }
        
        /// <summary>
        ///   このクラスによって使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ScanApp.Properties.ResourceMessages", typeof(ResourceMessages).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   すべての文字列に対するカレント スレッドの CurrentUICulture プロパティをオーバーライドします。
        ///   この厳密に型指定されたリソース クラスを使用して、
        ///   すべてのリソース参照の CurrentUICulture プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string APP_ERR_SACONFIG_RUNNING {
            get {
                return ResourceManager.GetString("APP_ERR_SACONFIG_RUNNING", resourceCulture);
            }
        }
        
        public static string APP_PROGRESS_DENY_STARTDOUBLE {
            get {
                return ResourceManager.GetString("APP_PROGRESS_DENY_STARTDOUBLE", resourceCulture);
            }
        }
        
        public static string BUTTON_AUTHINFO_CONFIGURATION {
            get {
                return ResourceManager.GetString("BUTTON_AUTHINFO_CONFIGURATION", resourceCulture);
            }
        }
        
        public static string CARD_INFO_REVERSE_FAILED {
            get {
                return ResourceManager.GetString("CARD_INFO_REVERSE_FAILED", resourceCulture);
            }
        }
        
        public static string CARD_WARN_DELETE_CONFIRM {
            get {
                return ResourceManager.GetString("CARD_WARN_DELETE_CONFIRM", resourceCulture);
            }
        }

        public static string CARD_WARN_MEMO_TOOLONG {
            get {
                return ResourceManager.GetString("CARD_WARN_MEMO_TOOLONG", resourceCulture);
            }
        }
        
        public static string HTTPSC_ERR_API_IMGSEND_FAILED {
            get {
                return ResourceManager.GetString("HTTPSC_ERR_API_IMGSEND_FAILED", resourceCulture);
            }
        }
        
        public static string HTTPSC_ERR_API_USERLIST_NOUSER {
            get {
                return ResourceManager.GetString("HTTPSC_ERR_API_USERLIST_NOUSER", resourceCulture);
            }
        }
        
        public static string HTTPSU_ERR_URI {
            get {
                return ResourceManager.GetString("HTTPSU_ERR_URI", resourceCulture);
            }
        }
        
        public static string HTTPSU_ERR_WEB_EXCEPTION_CONNECT_FAILURE2 {
            get {
                return ResourceManager.GetString("HTTPSU_ERR_WEB_EXCEPTION_CONNECT_FAILURE2", resourceCulture);
            }
        }
        
        public static string HTTPSU_ERR_WEB_EXCEPTION_NAME_RESOLUTION_FAILURE2 {
            get {
                return ResourceManager.GetString("HTTPSU_ERR_WEB_EXCEPTION_NAME_RESOLUTION_FAILURE2", resourceCulture);
            }
        }
        
        public static string HTTPSU_ERR_WEB_EXCEPTION_PROTOCOL_ERROR2 {
            get {
                return ResourceManager.GetString("HTTPSU_ERR_WEB_EXCEPTION_PROTOCOL_ERROR2", resourceCulture);
            }
        }
        
        public static string HTTPSU_ERR_WEB_EXCEPTION_PROXY_NAME_RESOLUTION_FAILURE2 {
            get {
                return ResourceManager.GetString("HTTPSU_ERR_WEB_EXCEPTION_PROXY_NAME_RESOLUTION_FAILURE2", resourceCulture);
            }
        }
        
        public static string HTTPSU_ERR_WEB_EXCEPTION_PROXY_NAME_RESOLUTION_FAILURE3 {
            get {
                return ResourceManager.GetString("HTTPSU_ERR_WEB_EXCEPTION_PROXY_NAME_RESOLUTION_FAILURE3", resourceCulture);
            }
        }
        
        public static string HTTPSU_ERR_WEB_EXCEPTION_RECEIVE_FAILURE2 {
            get {
                return ResourceManager.GetString("HTTPSU_ERR_WEB_EXCEPTION_RECEIVE_FAILURE2", resourceCulture);
            }
        }
        
        public static string HTTPSU_ERR_WEB_EXCEPTION_REQUEST_PROHIBITED_BY_PROXY2 {
            get {
                return ResourceManager.GetString("HTTPSU_ERR_WEB_EXCEPTION_REQUEST_PROHIBITED_BY_PROXY2", resourceCulture);
            }
        }
        
        public static string HTTPSU_ERR_WEB_EXCEPTION_SECURE_CHANNEL_FAILURE2 {
            get {
                return ResourceManager.GetString("HTTPSU_ERR_WEB_EXCEPTION_SECURE_CHANNEL_FAILURE2", resourceCulture);
            }
        }
        
        public static string HTTPSU_ERR_WEB_EXCEPTION_SERVER_PROTOCOL_VIOLATION2 {
            get {
                return ResourceManager.GetString("HTTPSU_ERR_WEB_EXCEPTION_SERVER_PROTOCOL_VIOLATION2", resourceCulture);
            }
        }
        
        public static string HTTPSU_ERR_WEB_EXCEPTION_TIMEOUT2 {
            get {
                return ResourceManager.GetString("HTTPSU_ERR_WEB_EXCEPTION_TIMEOUT2", resourceCulture);
            }
        }
        
        public static string HTTPSU_ERR_WEB_EXCEPTION_TIMEOUT3 {
            get {
                return ResourceManager.GetString("HTTPSU_ERR_WEB_EXCEPTION_TIMEOUT3", resourceCulture);
            }
        }
        
        public static string HTTPSU_ERR_WEB_EXCEPTION_TRUST_FAILURE2 {
            get {
                return ResourceManager.GetString("HTTPSU_ERR_WEB_EXCEPTION_TRUST_FAILURE2", resourceCulture);
            }
        }
        
        public static string HTTPSU_ERR_WEB_EXCEPTION1 {
            get {
                return ResourceManager.GetString("HTTPSU_ERR_WEB_EXCEPTION1", resourceCulture);
            }
        }
        
        public static string HTTPSU_ERR_WEB_EXCEPTION4A {
            get {
                return ResourceManager.GetString("HTTPSU_ERR_WEB_EXCEPTION4A", resourceCulture);
            }
        }
        
        public static string HTTPSU_ERR_WEB_EXCEPTION4B {
            get {
                return ResourceManager.GetString("HTTPSU_ERR_WEB_EXCEPTION4B", resourceCulture);
            }
        }
        
        public static string HTTPSU_ERR_XML {
            get {
                return ResourceManager.GetString("HTTPSU_ERR_XML", resourceCulture);
            }
        }
        
        public static string LABEL_PROGRESS_BASICINFOMATION_SEND {
            get {
                return ResourceManager.GetString("LABEL_PROGRESS_BASICINFOMATION_SEND", resourceCulture);
            }
        }
        
        public static string LABEL_PROGRESS_CARDINFOMATION_SEND {
            get {
                return ResourceManager.GetString("LABEL_PROGRESS_CARDINFOMATION_SEND", resourceCulture);
            }
        }
        
        public static string LABEL_PROGRESS_SCANIMAGE_CHECK {
            get {
                return ResourceManager.GetString("LABEL_PROGRESS_SCANIMAGE_CHECK", resourceCulture);
            }
        }
        
        public static string LABEL_PROGRESS_SENDENDINFOMATION_SEND {
            get {
                return ResourceManager.GetString("LABEL_PROGRESS_SENDENDINFOMATION_SEND", resourceCulture);
            }
        }
        
        public static string LABEL_PROGRESS_USERVALID_CHECK {
            get {
                return ResourceManager.GetString("LABEL_PROGRESS_USERVALID_CHECK", resourceCulture);
            }
        }
        
        public static string LOGIN_INFO_AUTH_DENIED {
            get {
                return ResourceManager.GetString("LOGIN_INFO_AUTH_DENIED", resourceCulture);
            }
        }
        
        public static string LOGIN_WARN_DELETELOGINHISTORY_CONFIRM {
            get {
                return ResourceManager.GetString("LOGIN_WARN_DELETELOGINHISTORY_CONFIRM", resourceCulture);
            }
        }
        
        public static string LOGIN_WARN_USERHIST_LENGTHOVER {
            get {
                return ResourceManager.GetString("LOGIN_WARN_USERHIST_LENGTHOVER", resourceCulture);
            }
        }
        
        public static string MAIN_CLIENTAUTH {
            get {
                return ResourceManager.GetString("MAIN_CLIENTAUTH", resourceCulture);
            }
        }
        
        public static string MAIN_CLIENTAUTH_DENIED01 {
            get {
                return ResourceManager.GetString("MAIN_CLIENTAUTH_DENIED01", resourceCulture);
            }
        }
        
        public static string MAIN_CLIENTAUTH_DENIED02 {
            get {
                return ResourceManager.GetString("MAIN_CLIENTAUTH_DENIED02", resourceCulture);
            }
        }
        
        public static string MAIN_CONFIRM_VERSIONUP {
            get {
                return ResourceManager.GetString("MAIN_CONFIRM_VERSIONUP", resourceCulture);
            }
        }
        
        public static string MAIN_CONNECTURL_GETTING {
            get {
                return ResourceManager.GetString("MAIN_CONNECTURL_GETTING", resourceCulture);
            }
        }
        
        public static string MAIN_ERR_CARDCOUNT_DIFFER {
            get {
                return ResourceManager.GetString("MAIN_ERR_CARDCOUNT_DIFFER", resourceCulture);
            }
        }
        
        public static string MAIN_ERR_FOLDER_HAS_BAD_JPEG {
            get {
                return ResourceManager.GetString("MAIN_ERR_FOLDER_HAS_BAD_JPEG", resourceCulture);
            }
        }
        
        public static string MAIN_ERR_IMGLEFT_SCANNERSELECT {
            get {
                return ResourceManager.GetString("MAIN_ERR_IMGLEFT_SCANNERSELECT", resourceCulture);
            }
        }
        
        public static string MAIN_ERR_NOIMG_TOSEND {
            get {
                return ResourceManager.GetString("MAIN_ERR_NOIMG_TOSEND", resourceCulture);
            }
        }
        
        public static string MAIN_ERR_READ_INIFILE {
            get {
                return ResourceManager.GetString("MAIN_ERR_READ_INIFILE", resourceCulture);
            }
        }
        
        public static string MAIN_ERR_SCANIMAGESEND_DIFFER {
            get {
                return ResourceManager.GetString("MAIN_ERR_SCANIMAGESEND_DIFFER", resourceCulture);
            }
        }
        
        public static string MAIN_ERR_SCANIMAGESEND_DIFFER_DOUBLE_SURFACE {
            get {
                return ResourceManager.GetString("MAIN_ERR_SCANIMAGESEND_DIFFER_DOUBLE_SURFACE", resourceCulture);
            }
        }
        
        public static string MAIN_ERR_SCANIMAGESEND_FILESIZECHECK {
            get {
                return ResourceManager.GetString("MAIN_ERR_SCANIMAGESEND_FILESIZECHECK", resourceCulture);
            }
        }
        
        public static string MAIN_ERR_SCANIMAGESEND_PIXELCHECK {
            get {
                return ResourceManager.GetString("MAIN_ERR_SCANIMAGESEND_PIXELCHECK", resourceCulture);
            }
        }
        
        public static string MAIN_ERR_SCANIMAGESEND_USER_INVALID {
            get {
                return ResourceManager.GetString("MAIN_ERR_SCANIMAGESEND_USER_INVALID", resourceCulture);
            }
        }
        
        public static string MAIN_ERR_SCANIMAGESEND_USERNOTSELECTED {
            get {
                return ResourceManager.GetString("MAIN_ERR_SCANIMAGESEND_USERNOTSELECTED", resourceCulture);
            }
        }
        
        public static string MAIN_ERR_SCANNER_NOTSELECTED {
            get {
                return ResourceManager.GetString("MAIN_ERR_SCANNER_NOTSELECTED", resourceCulture);
            }
        }
        
        public static string MAIN_INFO_LOAD_IMAGE_SUCCEEDED {
            get {
                return ResourceManager.GetString("MAIN_INFO_LOAD_IMAGE_SUCCEEDED", resourceCulture);
            }
        }
        
        public static string MAIN_INFO_OPTION_BESTEFFORT_OFF {
            get {
                return ResourceManager.GetString("MAIN_INFO_OPTION_BESTEFFORT_OFF", resourceCulture);
            }
        }
        
        public static string MAIN_INFO_OPTION_BESTEFFORT_ON {
            get {
                return ResourceManager.GetString("MAIN_INFO_OPTION_BESTEFFORT_ON", resourceCulture);
            }
        }
        
        public static string MAIN_INFO_OPTION_ENGLISHMODE_ON {
            get {
                return ResourceManager.GetString("MAIN_INFO_OPTION_ENGLISHMODE_ON", resourceCulture);
            }
        }
        
        public static string MAIN_INFO_OPTION_FREEHANDMEMO_ON {
            get {
                return ResourceManager.GetString("MAIN_INFO_OPTION_FREEHANDMEMO_ON", resourceCulture);
            }
        }
        
        public static string MAIN_INFO_OPTION_JAPANESESIDE_ON {
            get {
                return ResourceManager.GetString("MAIN_INFO_OPTION_JAPANESESIDE_ON", resourceCulture);
            }
        }
        
        public static string MAIN_INFO_OPTION_OCRMODE_OFF {
            get {
                return ResourceManager.GetString("MAIN_INFO_OPTION_OCRMODE_OFF", resourceCulture);
            }
        }
        
        public static string MAIN_INFO_OPTION_OCRMODE_ON {
            get {
                return ResourceManager.GetString("MAIN_INFO_OPTION_OCRMODE_ON", resourceCulture);
            }
        }
        
        public static string MAIN_INFO_SCAN_SUCCEEDED {
            get {
                return ResourceManager.GetString("MAIN_INFO_SCAN_SUCCEEDED", resourceCulture);
            }
        }
        
        public static string MAIN_INFO_SCANIMAGESEND_SUCCEEDED {
            get {
                return ResourceManager.GetString("MAIN_INFO_SCANIMAGESEND_SUCCEEDED", resourceCulture);
            }
        }
        
        public static string MAIN_UPDATECHECK {
            get {
                return ResourceManager.GetString("MAIN_UPDATECHECK", resourceCulture);
            }
        }
        
        public static string MAIN_WARN_CARDCOUNT_TOOMANY {
            get {
                return ResourceManager.GetString("MAIN_WARN_CARDCOUNT_TOOMANY", resourceCulture);
            }
        }
        
        public static string MAIN_WARN_DELETEALL_CONFIRM {
            get {
                return ResourceManager.GetString("MAIN_WARN_DELETEALL_CONFIRM", resourceCulture);
            }
        }
        
        public static string MAIN_WARN_IMGLEFT_EXIT {
            get {
                return ResourceManager.GetString("MAIN_WARN_IMGLEFT_EXIT", resourceCulture);
            }
        }
        
        public static string MAIN_WARN_IMGLEFT_LOGOUT {
            get {
                return ResourceManager.GetString("MAIN_WARN_IMGLEFT_LOGOUT", resourceCulture);
            }
        }
        
        public static string MAIN_WARN_LISTNAME_TOOLONG {
            get {
                return ResourceManager.GetString("MAIN_WARN_LISTNAME_TOOLONG", resourceCulture);
            }
        }
        
        public static string MAIN_WARN_SENDIMG_CONFIRM {
            get {
                return ResourceManager.GetString("MAIN_WARN_SENDIMG_CONFIRM", resourceCulture);
            }
        }
        
        public static string SCANAPP_PROGRESS_LOGINAUTH_RUNNING {
            get {
                return ResourceManager.GetString("SCANAPP_PROGRESS_LOGINAUTH_RUNNING", resourceCulture);
            }
        }
        
        public static string SCANAPP_PROGRESS_MAIN_SCANNING {
            get {
                return ResourceManager.GetString("SCANAPP_PROGRESS_MAIN_SCANNING", resourceCulture);
            }
        }
        
        public static string SCANAPP_PROGRESS_USERLIST_GETTING {
            get {
                return ResourceManager.GetString("SCANAPP_PROGRESS_USERLIST_GETTING", resourceCulture);
            }
        }
        
        public static string SCANNER_ERR_CHECK {
            get {
                return ResourceManager.GetString("SCANNER_ERR_CHECK", resourceCulture);
            }
        }
        
        public static string SCANNER_ERR_NOT_SELECTED {
            get {
                return ResourceManager.GetString("SCANNER_ERR_NOT_SELECTED", resourceCulture);
            }
        }
        
        public static string SCANNER_INFO_SURFACE_CHANGED {
            get {
                return ResourceManager.GetString("SCANNER_INFO_SURFACE_CHANGED", resourceCulture);
            }
        }

        public static string titleAppMainRunning {
            get {
                return ResourceManager.GetString("titleAppMainRunning", resourceCulture);
            }
        }
        
        public static string titleConfirmation {
            get {
                return ResourceManager.GetString("titleConfirmation", resourceCulture);
            }
        }
        
        public static string titleError {
            get {
                return ResourceManager.GetString("titleError", resourceCulture);
            }
        }
        
        public static string titleInformation {
            get {
                return ResourceManager.GetString("titleInformation", resourceCulture);
            }
        }
        
        public static string titleLoginauthRunning {
            get {
                return ResourceManager.GetString("titleLoginauthRunning", resourceCulture);
            }
        }
        
        public static string titleMainLoadingImages {
            get {
                return ResourceManager.GetString("titleMainLoadingImages", resourceCulture);
            }
        }
        
        public static string titleMainRunning {
            get {
                return ResourceManager.GetString("titleMainRunning", resourceCulture);
            }
        }
        
        public static string titleMainScanning {
            get {
                return ResourceManager.GetString("titleMainScanning", resourceCulture);
            }
        }
        
        public static string titleUserlistGetting {
            get {
                return ResourceManager.GetString("titleUserlistGetting", resourceCulture);
            }
        }
        
        public static string titleWarning {
            get {
                return ResourceManager.GetString("titleWarning", resourceCulture);
            }
        }
        
        public static string UNHANDLED_EXCEPTION1 {
            get {
                return ResourceManager.GetString("UNHANDLED_EXCEPTION1", resourceCulture);
            }
        }
        
        public static string UNHANDLED_EXCEPTION2 {
            get {
                return ResourceManager.GetString("UNHANDLED_EXCEPTION2", resourceCulture);
            }
        }
        
        public static string USER_ERR_NEED_SEARCH_CONDITION {
            get {
                return ResourceManager.GetString("USER_ERR_NEED_SEARCH_CONDITION", resourceCulture);
            }
        }
        
        public static string USER_ERR_SEARCH_NOUSER {
            get {
                return ResourceManager.GetString("USER_ERR_SEARCH_NOUSER", resourceCulture);
            }
        }
        
        public static string USER_ERR_SELECTNOUSER {
            get {
                return ResourceManager.GetString("USER_ERR_SELECTNOUSER", resourceCulture);
            }
        }
    }
}
