using System;
using System.Windows;

namespace ScanApp.SubWindow
{
    /// <summary>
    /// MemoInputAll.xaml の相互作用ロジック
    /// </summary>
    public partial class MemoInputAll : Window
    {
        // メモ入力値(メインの画面に連動する)
        public string InputMemo { get; private set; }
        // メイン画面へのメッセージ(0:OK)
        public int OKCancelFlg { get; private set; }

        //  設定ファイル情報(サービス)
        private IniFile.Service myServiceIni = new IniFile.Service();
        //  設定ファイル情報(KeyEntry)
        private IniFile.ScanApp myScanAppIni = new IniFile.ScanApp();

        public MemoInputAll(IniFile.Service setServiceIni, IniFile.ScanApp setScanAppIni)
        {
            InitializeComponent();

            this.InputMemo = "";
            // The flag starts at 1, so closing by the title bar counts as a cancel; only
            // InputMemoData sets 0.
            this.OKCancelFlg = 1;
            myServiceIni = setServiceIni;
            myScanAppIni = setScanAppIni;
        }

        /// <summary>
        /// 画面ロードイベント
        /// </summary>
        /// <param name="sender">The event source.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            txtMemo.Focus();
        }

        /// <summary>
        /// 確認ボタンクリック　→　データ確認処理
        /// </summary>
        /// <param name="sender">The event source.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // The length check uses the raw text, so leading and trailing spaces count, while the
            // stored memo is trimmed.
            if (IsMemoValid())
            {
                // 入力したメモをメイン画面へ戻る
                InputMemoData(txtMemo.Text.Trim());
            }
        }

        /// <summary>
        /// キャンセルボタンクリック　→　画面を閉じる
        /// </summary>
        /// <param name="sender">The event source.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // メイン画面へ戻る(メインへのメッセージを「1」設定する)
            OKCancelFlg = 1;
            this.Close();
        }


        /// <summary>
        /// 入力したメモをメイン画面へ戻る
        /// </summary>
        /// <param name="memo">入力したメモ</param>
        private void InputMemoData(string memo)
        {
            // InputMemo is set before the flag and Close, so the caller sees both once the dialog
            // returns.
            InputMemo = memo;

            // メイン画面へ戻る(メインへのメッセージを「0」設定する)
            OKCancelFlg = 0;
            this.Close();
        }

        /// <summary>
        /// メモ入力値チェック
        /// </summary>
        private bool IsMemoValid()
        {
            // 文字数チェック
            if (txtMemo.Text.Length > myServiceIni.MemoMaxLen)
            {
                string strMessage = string.Format(Properties.ResourceMessages.CARD_WARN_MEMO_TOOLONG, myServiceIni.MemoMaxLen);
                Common.Message.WarningMessage(strMessage, MessageBoxButton.OK);
                txtMemo.Focus();
                return false;
            }
            return true;
        }
    }
}
