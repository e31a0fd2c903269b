/*
 * Collects a company ID, login ID and password, checks them through ServiceUserLoginAPIPost, and
 * keeps a comma-separated history of login IDs in the ScanApp_User ini object. The label texts in
 * the Service ini decide which fields appear: an empty label hides its field. makeComboBoxItems
 * turns UserHist into combo entries, selectLastLoginId selects RecentUser, and chkComboBoxItems
 * enables or disables the delete button. These three run in that order after loading and after
 * each deletion. After the window closes, the caller can read ActionMode and the public myUser.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ScanApp.DataClass;
using ScanApp.IniFile;
using ScanApp.Common;

namespace ScanApp.SubWindow
{
    /// <summary>
    /// Login.xaml の相互作用ロジック
    /// </summary>
    public partial class Login : Window
    {
        /// <summary>
        /// Starts at 0 and is set to 1 when a login is attempted. Each failure branch resets it to
        /// 0, so it is still 1 at close only after a successful login.
        /// </summary>
        public int ActionMode { get; private set; }
        
        /* .ini 関連のクラスを作成 */
        private ScanApp.IniFile.Service myServiceIni = new ScanApp.IniFile.Service();
        private ScanApp.IniFile.ScanApp myScanAppIni = new ScanApp.IniFile.ScanApp();
        private ScanApp.IniFile.ScanApp_User myScanAppUserIni = new ScanApp.IniFile.ScanApp_User();

        /// <summary>
        /// Public so the caller can read the entered credentials. It is cleared on load and
        /// refilled from the fields on each login attempt.
        /// </summary>
        public ScanApp.DataClass.User myUser = new ScanApp.DataClass.User();

        /* コンストラクタ */
        public Login(ScanApp.IniFile.Service setServiceIni, ScanApp.IniFile.ScanApp setScanAppIni, ScanApp.IniFile.ScanApp_User setScanAppUserIni, ScanApp.DataClass.User setUser)
        {
            InitializeComponent();

            ActionMode = 0;
            myServiceIni = setServiceIni;
            myScanAppIni = setScanAppIni;
            myScanAppUserIni = setScanAppUserIni;
            myUser = setUser;
        }
        // Loadedイベント
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // myUser初期化
            myUser.LoginCompanyId = string.Empty;
            myUser.LoginId = string.Empty;
            myUser.LoginPassword = string.Empty;
            myUser.SenderCompanyId = string.Empty;
            myUser.SenderCompanyName = string.Empty;
            myUser.SenderDivisionId = string.Empty;
            myUser.SenderDivisionName = string.Empty;
            myUser.SenderUserId = string.Empty;
            myUser.SenderUserName = string.Empty;

            // ウインドウタイトル
            this.Title = myServiceIni.AppTitle + " - " + ScanApp.Properties.Resources.LoginTitle;

            /* show window element */
            if (myServiceIni.LabelCompanyId.Length == 0)
            {
                // 社員コードを使用しないとき
                lblCompanyId.Visibility = System.Windows.Visibility.Hidden;
                txtCompanyId.Visibility = System.Windows.Visibility.Hidden;
            }
            else
            {
                // Companyラベル
                lblCompanyId.Content = myServiceIni.LabelCompanyId;

                // Company表示
                txtCompanyId.Text = myScanAppIni.CompanyID;
                // When both fields are shown, the later Focus call on the login ID combo box takes
                // focus.
                txtCompanyId.Focus();
            }
            if (myServiceIni.LabelLoginId.Length == 0)
            {
                // IDを使用しないとき
                lblLoginId.Visibility = System.Windows.Visibility.Hidden;
                cmbLoginIdHistory.Visibility = System.Windows.Visibility.Hidden;
                btnDeleteLoginIdHistory.Visibility = System.Windows.Visibility.Hidden;
            }
            else
            {
                // IDラベル
                lblLoginId.Content = myServiceIni.LabelLoginId;
                cmbLoginIdHistory.Focus();
            }
            if (myServiceIni.LabelPassword.Length == 0)
            {
                // パスワードを使用しないとき
                lblPassword.Visibility = System.Windows.Visibility.Hidden;
                passwordBox1.Visibility = System.Windows.Visibility.Hidden;
            }
            else
            {
                // パスワードラベル
                lblPassword.Content = myServiceIni.LabelPassword;
            }

            // コンボボックスの生成
            makeComboBoxItems();

            // IDにデフォルト値
            selectLastLoginId();

            // 削除ボタンのenabledを決定
            btnDeleteLoginIdHistory.IsEnabled = chkComboBoxItems();
        }
        // ログインボタン
        private void btnLogin_Click(object sender, RoutedEventArgs e)
        {
            int apiResult;

            // Set before the API call. Every failure branch below puts it back to 0.
            ActionMode = 1;

            // ログインIDをmyUserクラスへ格納
            myUser.LoginCompanyId = txtCompanyId.Text;
            myUser.LoginId = cmbLoginIdHistory.Text;
            myUser.LoginPassword = passwordBox1.Password;


            // Company登録ありのとき
            if (myServiceIni.LabelCompanyId.Length > 0)
            {
                // ScanApp.iniへCompanyIDを保存
                myScanAppIni.CompanyID = myUser.LoginCompanyId;
            }
            // ログインID照合と設定情報取得
            MessageWindow myMsgWindow = new MessageWindow();
            myMsgWindow.Title = ScanApp.Properties.ResourceMessages.titleLoginauthRunning;
            myMsgWindow.SetMessage(ScanApp.Properties.ResourceMessages.SCANAPP_PROGRESS_LOGINAUTH_RUNNING);
            myMsgWindow.Show();
            //画面再描画
            System.Windows.Forms.Application.DoEvents();
            HTTPSCommunications httpCom = new HTTPSCommunications();
            // 0 means success and 2 means the credentials were refused. Other values are
            // communication errors described by httpCom.ErrMessage.
            apiResult = httpCom.ServiceUserLoginAPIPost(myServiceIni, myScanAppIni, myUser);
            /*ローディング中ダイアログ消去*/
            this.Activate();
            myMsgWindow.Close();

            // エラーコードの判別
            if (apiResult == 0)
            {
                // Company登録ありのとき、ini保存
                if (myServiceIni.LabelCompanyId.Length > 0)
                {
                    myScanAppIni.WriteScanAppIni_CompanyId(myUser.LoginCompanyId);
                }

                // ログイン履歴保存
                recordLoginHistory();

                // ログインに成功
                Close();
            }
            else if (apiResult == 2)
            {
                // ログインに失敗(認証拒否)
                ActionMode = 0;
                Message.InfoMessage(ScanApp.Properties.ResourceMessages.LOGIN_INFO_AUTH_DENIED);
                // Only the password box is cleared. The ID and company fields keep their text for
                // a retry.
                passwordBox1.Password = string.Empty;
                passwordBox1.Focus();
                myUser.LoginCompanyId = string.Empty;
                myUser.LoginId = string.Empty;
                myUser.LoginPassword = string.Empty;
            }
            else
            {
                // ログインに失敗
                ActionMode = 0;
                Message.ErrMessage(httpCom.ErrMessage);
                Message.WriteLog("Login API apiResult = " + apiResult + Environment.NewLine + httpCom.ErrMessage, "ERR");
            }
        }
        private void btnDeleteLoginIdHistory_Click(object sender, RoutedEventArgs e)
        {
            string[] allUserID;
            string writeUserID = string.Empty;

            // Nothing is deleted when no history entry is selected.
            if (cmbLoginIdHistory.SelectedIndex < 0)
            {
                return;
            }

            string warnMsg = string.Format(ScanApp.Properties.ResourceMessages.LOGIN_WARN_DELETELOGINHISTORY_CONFIRM, cmbLoginIdHistory.Items[cmbLoginIdHistory.SelectedIndex]);
            MessageBoxResult result = Message.WarningMessage(warnMsg, MessageBoxButton.OKCancel);
            if (result == MessageBoxResult.Cancel)
            {
                return;
            }

            /* 削除するログインIDを除いて書き込みなおす */
            allUserID = myScanAppUserIni.UserHist.Split(',');
            foreach (string UserID in allUserID)
            {
                if (UserID != cmbLoginIdHistory.Text)
                {
                    // A comma goes before each kept entry except the first, so the result has no
                    // leading or trailing separator.
                    if (writeUserID.Length > 0)
                    {
                        writeUserID += ",";
                    }
                    writeUserID += UserID;
                }
            }
            myScanAppUserIni.UserHist = writeUserID;

            // コンボボックスの生成
            makeComboBoxItems();

            // IDにデフォルト値
            selectLastLoginId();

            // 削除ボタンのenabledを決定
            btnDeleteLoginIdHistory.IsEnabled = chkComboBoxItems();
        }
        // 終了ボタン
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Within this window, the user ini, with history changes, is written to file only on
            // this path. A successful login closes without writing it here.
            myScanAppUserIni.WriteScanAppUserIni(false);
            Close();
        }
        private void makeComboBoxItems()
        {
            /* ログインIDの候補を作る */
            cmbLoginIdHistory.Items.Clear();
            // An empty UserHist splits into one empty string, so the combo box then holds a single
            // blank item.
            string[] allUserID = myScanAppUserIni.UserHist.Split(',');

            // Sorted alphabetically, so the combo order does not reflect the order of use.
            Array.Sort(allUserID);
            foreach (string UserID in allUserID)
            {
                cmbLoginIdHistory.Items.Add(UserID);
            }
        }
        private void selectLastLoginId()
        {
            /* 直近に使ったログインIDをデフォルトでセット */
            int LastIndex;
            // IndexOf searches the sorted items. When RecentUser is not among them, nothing is
            // selected.
            LastIndex = cmbLoginIdHistory.Items.IndexOf(myScanAppUserIni.RecentUser);
            if (LastIndex != -1)
            {
                cmbLoginIdHistory.SelectedIndex = LastIndex;
            }
        }
        private bool chkComboBoxItems()
        {
            bool rtnFlg = false;

            // Returns true as soon as any item is non-empty. A list holding only the blank item
            // from an empty history therefore disables the delete button.
            for (int i = 0; i < cmbLoginIdHistory.Items.Count; i++)
            {
                if (cmbLoginIdHistory.Items[i].ToString().Length > 0)
                {
                    rtnFlg = true;
                    break;
                }
            }

            return rtnFlg;
        }
        private void recordLoginHistory()
        {
            /* ログイン履歴記録 */
            string[] allUserID;
            string SelectedUserID;
            string writeUserID = string.Empty;

            /* ログインIDの直近に使ったIDに書き込む */
            myScanAppUserIni.RecentUser = myUser.LoginId;

            /* ログインIDの履歴に存在したら記録しない */
            bool chk_existed = true;
            SelectedUserID = myUser.LoginId;
            allUserID = myScanAppUserIni.UserHist.Split(',');
            foreach (string UserID in allUserID)
            {
                if (SelectedUserID == UserID)
                {
                    chk_existed = false;
                    break;
                }
            }

            if (chk_existed == true)
            {
                /* ログインIDのヒストリを作る */
                writeUserID = myScanAppUserIni.UserHist;
                // For example, history "a,b" and new ID "c" give "a,b,c". An empty history gives
                // just "c".
                if (writeUserID.Length > 0)
                {
                    writeUserID += ",";
                }
                writeUserID += SelectedUserID;

                /* IniFileに書き込み可能な文字数かの判定 */
                if (writeUserID.Length <= 1000)
                {
                    myScanAppUserIni.UserHist = writeUserID;
                }
                else
                {
                    string warnMsg = string.Format(ScanApp.Properties.ResourceMessages.LOGIN_WARN_USERHIST_LENGTHOVER, 1000, Environment.NewLine);
                    Message.WarningMessage(warnMsg, MessageBoxButton.OK);
                }
            }
        }

        // IME OFF
        private void Ime_Off(object sender, RoutedEventArgs e)
        {
            InputMethod.Current.ImeState = InputMethodState.Off;
        }
        /// <summary>
        /// Re-checked after each key release. The delete button is enabled only while a history
        /// item is selected.
        /// </summary>
        private void cmbLoginIdHistory_KeyUp(object sender, KeyEventArgs e)
        {
            // 削除ボタンのenabledをコンボボックスから決定
            btnDeleteLoginIdHistory.IsEnabled = false;
            if (cmbLoginIdHistory.SelectedIndex >= 0)
            {
                btnDeleteLoginIdHistory.IsEnabled = true;
            }
        }
    }
}
