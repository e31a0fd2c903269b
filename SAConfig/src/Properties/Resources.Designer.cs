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
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SAConfig.Properties.Resources", typeof(Resources).Assembly);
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
        ///   キャンセル の類似文字列を検索します。
        /// </summary>
        public static string buttonCancel {
            get {
                return ResourceManager.GetString("buttonCancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   閉じる の類似文字列を検索します。
        /// </summary>
        public static string buttonMainClose {
            get {
                return ResourceManager.GetString("buttonMainClose", resourceCulture);
            }
        }
        
        /// <summary>
        ///   プロキシサーバ設定 の類似文字列を検索します。
        /// </summary>
        public static string buttonMainConfiguration {
            get {
                return ResourceManager.GetString("buttonMainConfiguration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   サービス登録情報設定... の類似文字列を検索します。
        /// </summary>
        public static string buttonMainServiceRegistration {
            get {
                return ResourceManager.GetString("buttonMainServiceRegistration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   アドレス の類似文字列を検索します。
        /// </summary>
        public static string labelAddress {
            get {
                return ResourceManager.GetString("labelAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ： の類似文字列を検索します。
        /// </summary>
        public static string labelColon {
            get {
                return ResourceManager.GetString("labelColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   認証コード の類似文字列を検索します。
        /// </summary>
        public static string labelMainAuthCode {
            get {
                return ResourceManager.GetString("labelMainAuthCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   企業ID の類似文字列を検索します。
        /// </summary>
        public static string labelMainCompanyId {
            get {
                return ResourceManager.GetString("labelMainCompanyId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   接続URL の類似文字列を検索します。
        /// </summary>
        public static string labelMainConnectUrl {
            get {
                return ResourceManager.GetString("labelMainConnectUrl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ScanAppの動作に必要な各種設定を行います。 の類似文字列を検索します。
        /// </summary>
        public static string labelMainDescription1 {
            get {
                return ResourceManager.GetString("labelMainDescription1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   サービス登録情報の設定を行ってください。 の類似文字列を検索します。
        /// </summary>
        public static string labelMainDescription2 {
            get {
                return ResourceManager.GetString("labelMainDescription2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   サービスID の類似文字列を検索します。
        /// </summary>
        public static string labelMainServiceId {
            get {
                return ResourceManager.GetString("labelMainServiceId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   パスワード の類似文字列を検索します。
        /// </summary>
        public static string labelPassword {
            get {
                return ResourceManager.GetString("labelPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ポート番号 の類似文字列を検索します。
        /// </summary>
        public static string labelPort {
            get {
                return ResourceManager.GetString("labelPort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   プロキシサーバを使用時のみ設定してください。 の類似文字列を検索します。
        /// </summary>
        public static string labelProxyDescription {
            get {
                return ResourceManager.GetString("labelProxyDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   認証コード の類似文字列を検索します。
        /// </summary>
        public static string labelUserAuthCode {
            get {
                return ResourceManager.GetString("labelUserAuthCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   企業ID の類似文字列を検索します。
        /// </summary>
        public static string labelUserCompanyId {
            get {
                return ResourceManager.GetString("labelUserCompanyId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   接続URL の類似文字列を検索します。
        /// </summary>
        public static string labelUserConnectUrl {
            get {
                return ResourceManager.GetString("labelUserConnectUrl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   御社へ登録された情報を設定してください。 の類似文字列を検索します。
        /// </summary>
        public static string labelUserDescription {
            get {
                return ResourceManager.GetString("labelUserDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ユーザID の類似文字列を検索します。
        /// </summary>
        public static string labelUserId {
            get {
                return ResourceManager.GetString("labelUserId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ScanAppサービス設定 の類似文字列を検索します。
        /// </summary>
        public static string titleMain {
            get {
                return ResourceManager.GetString("titleMain", resourceCulture);
            }
        }
        
        /// <summary>
        ///   プロキシサーバ設定 の類似文字列を検索します。
        /// </summary>
        public static string titleProxy {
            get {
                return ResourceManager.GetString("titleProxy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   サービス登録情報設定 の類似文字列を検索します。
        /// </summary>
        public static string titleUser {
            get {
                return ResourceManager.GetString("titleUser", resourceCulture);
            }
        }
    }
}
