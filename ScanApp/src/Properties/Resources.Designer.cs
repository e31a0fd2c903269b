namespace ScanApp.Properties {
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ScanApp.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての検索リソースの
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
        ///   キャンセル に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ButtonCancel {
            get {
                return ResourceManager.GetString("ButtonCancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   閉じる に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ButtonClose {
            get {
                return ResourceManager.GetString("ButtonClose", resourceCulture);
            }
        }
        
        /// <summary>
        ///   検索 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ButtonSearch {
            get {
                return ResourceManager.GetString("ButtonSearch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   エラー番号:{0} に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ErrorNumber {
            get {
                return ResourceManager.GetString("ErrorNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ログイン履歴削除 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LoginBtnDeleteHistory {
            get {
                return ResourceManager.GetString("LoginBtnDeleteHistory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   次へ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LoginBtnLogin {
            get {
                return ResourceManager.GetString("LoginBtnLogin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   フォルダ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LoginLabel {
            get {
                return ResourceManager.GetString("LoginLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   企業ID に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LoginLabelCompanyId {
            get {
                return ResourceManager.GetString("LoginLabelCompanyId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ログインID に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LoginLabelLoginId {
            get {
                return ResourceManager.GetString("LoginLabelLoginId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   パスワード に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LoginLabelPassword {
            get {
                return ResourceManager.GetString("LoginLabelPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ログイン に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LoginTitle {
            get {
                return ResourceManager.GetString("LoginTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   備考 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MemoLabel {
            get {
                return ResourceManager.GetString("MemoLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   備考 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MemoTitle {
            get {
                return ResourceManager.GetString("MemoTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ( に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string RoundBracketLeft {
            get {
                return ResourceManager.GetString("RoundBracketLeft", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ) に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string RoundBracketRight {
            get {
                return ResourceManager.GetString("RoundBracketRight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   スキャン に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ScannerLabel {
            get {
                return ResourceManager.GetString("ScannerLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   読み取り面切替 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ScannerLabelScanningSide {
            get {
                return ResourceManager.GetString("ScannerLabelScanningSide", resourceCulture);
            }
        }
        
        /// <summary>
        ///   片面 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ScannerLabelSingleSided {
            get {
                return ResourceManager.GetString("ScannerLabelSingleSided", resourceCulture);
            }
        }
        
        /// <summary>
        ///   両面 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ScannerLabelTwoSided {
            get {
                return ResourceManager.GetString("ScannerLabelTwoSided", resourceCulture);
            }
        }
        
        /// <summary>
        ///   保存先の選択 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ScannerTitle {
            get {
                return ResourceManager.GetString("ScannerTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ユーザー に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string UserComboBoxDivision {
            get {
                return ResourceManager.GetString("UserComboBoxDivision", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ID:{0} 名前:{1} に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string UserLabel {
            get {
                return ResourceManager.GetString("UserLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   区分 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string UserLabelDivision {
            get {
                return ResourceManager.GetString("UserLabelDivision", resourceCulture);
            }
        }
        
        /// <summary>
        ///   氏名：{0} と所属事業所名：{1} に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string UserLabelNameDivision {
            get {
                return ResourceManager.GetString("UserLabelNameDivision", resourceCulture);
            }
        }
        
        /// <summary>
        ///   会員情報の参照 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string UserTitle {
            get {
                return ResourceManager.GetString("UserTitle", resourceCulture);
            }
        }
    }
}
