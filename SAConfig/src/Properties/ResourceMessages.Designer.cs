namespace SAConfig.Properties {
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder が StronglyTypedResourceBuilder
    // クラスを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class ResourceMessages {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ResourceMessages() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SAConfig.Properties.ResourceMessages", typeof(ResourceMessages).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての検索リソースに対し、
        ///   現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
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
        
        /// <summary>
        ///   {0}
        ///  認証コードが未入力です。
        /// </summary>
        public static string SACONFIG_ERR_AUTHCODE_REQUIRED {
            get {
                return ResourceManager.GetString("SACONFIG_ERR_AUTHCODE_REQUIRED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   {0}
        ///  企業IDが未入力です。
        /// </summary>
        public static string SACONFIG_ERR_COMPANYID_REQUIRED {
            get {
                return ResourceManager.GetString("SACONFIG_ERR_COMPANYID_REQUIRED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   {0}
        ///  接続URLが未入力です。
        /// </summary>
        public static string SACONFIG_ERR_CONNECTURL_REQUIRED {
            get {
                return ResourceManager.GetString("SACONFIG_ERR_CONNECTURL_REQUIRED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ScanApp設定ファイルが開けません。
        /// </summary>
        public static string SACONFIG_ERR_READ_INI {
            get {
                return ResourceManager.GetString("SACONFIG_ERR_READ_INI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ScanAppサービスが起動しています。
        /// </summary>
        public static string SACONFIG_ERR_SCANAPP_RUNNING {
            get {
                return ResourceManager.GetString("SACONFIG_ERR_SCANAPP_RUNNING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ScanApp設定ファイルの更新に失敗しました。
        /// </summary>
        public static string SACONFIG_ERR_WRITE_INI {
            get {
                return ResourceManager.GetString("SACONFIG_ERR_WRITE_INI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   プロキシサーバ設定情報を保存しました。
        /// </summary>
        public static string SACONFIG_INFO_PROXYINFO_SAVED {
            get {
                return ResourceManager.GetString("SACONFIG_INFO_PROXYINFO_SAVED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   サービス情報を保存しました。
        /// </summary>
        public static string SACONFIG_INFO_SERVICEINFO_SAVED {
            get {
                return ResourceManager.GetString("SACONFIG_INFO_SERVICEINFO_SAVED", resourceCulture);
            }
        }
    }
}
