/*
 * Edits the auto-login choice and the saved login ID and password held in the ScanApp_User ini
 * object that the caller passes in. On load it fills the check box and fields from that object.
 * When no ID is stored, it shows the current user's login ID instead. OK validates the input,
 * copies the values back into the same object and writes the ini. Cancel closes without touching
 * it.
 */
using System;
using System.Windows;
using System.Windows.Input;
using ScanApp.DataClass;
using ScanApp.IniFile;
using ScanApp.Common;

namespace ScanApp.SubWindow
{
    /// <summary>
    /// AutoLoginSetting.xaml の相互作用ロジック
    /// </summary>
    public partial class AutoLoginSetting : Window
    {
        /* .ini 関連のクラスを作成 */
        private ScanApp.IniFile.Service myServiceIni = new ScanApp.IniFile.Service();
        private ScanApp.IniFile.ScanApp_User myScanAppUserIni = new ScanApp.IniFile.ScanApp_User();

        private ScanApp.DataClass.User myUser = new ScanApp.DataClass.User();

        /* コンストラクタ */
        public AutoLoginSetting(ScanApp.IniFile.Service setServiceIni,
            ScanApp.IniFile.ScanApp_User setScanAppUserIni,
            ScanApp.DataClass.User setUser)
        {
            InitializeComponent();

            myServiceIni = setServiceIni;
            myScanAppUserIni = setScanAppUserIni;
            myUser = setUser;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // 自動ログインの有無のチェック状態を適用
            if (myScanAppUserIni.AutoLogin == 1)
            {
                chkBoxAutoLogin.IsChecked = true;
            }
            else
            {
                chkBoxAutoLogin.IsChecked = false;
            }

            // ログインID
            lblLoginId.Content = myServiceIni.LabelLoginId;
            // A stored ID wins over the session's ID. For example, an empty UserID with LoginId
            // "abc" shows "abc".
            if (myScanAppUserIni.UserID.Length > 0)
            {
                txtLoginId.Text = myScanAppUserIni.UserID;
            }
            else
            {
                txtLoginId.Text = myUser.LoginId;
            }

            // パスワード
            lblPassword.Content = myServiceIni.LabelPassword;
            // With no stored password the box is left empty.
            if (myScanAppUserIni.Password.Length > 0)
            {
                passwordBox1.Password = myScanAppUserIni.Password;
            }
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            string msgText;

            if (chkBoxAutoLogin.IsChecked == true)
            {
                // 自動ログインする

                // ログインID
                txtLoginId.Text = txtLoginId.Text.Trim();
                if (txtLoginId.Text.Length == 0)
                {
                    msgText = ScanApp.Properties.ResourceMsgCustomize.AUTOLOGIN_WARN_LOGINID_BLANK;
                    Message.WarningMessage(msgText, MessageBoxButton.OK);
                    txtLoginId.Focus();
                    return;
                }

                // パスワード
                passwordBox1.Password = passwordBox1.Password.Trim();
                if (passwordBox1.Password.Length == 0)
                {
                    msgText = ScanApp.Properties.ResourceMsgCustomize.AUTOLOGIN_WARN_PASSWORD_BLANK;
                    Message.WarningMessage(msgText, MessageBoxButton.OK);
                    passwordBox1.Focus();
                    return;
                }

                myScanAppUserIni.AutoLogin = 1;
            }
            else
            {
                // 自動ログインしない
                myScanAppUserIni.AutoLogin = 0;
            }
            // The ID and password are saved in both branches. When auto-login is off, whatever is
            // in the fields is still stored, untrimmed in that case.
            myScanAppUserIni.UserID = txtLoginId.Text;
            myScanAppUserIni.Password = passwordBox1.Password;
            myScanAppUserIni.WriteScanAppUserIni(false);

            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        // IME OFF
        private void Ime_Off(object sender, RoutedEventArgs e)
        {
            // Switches the input method off so the ID and password are typed directly rather than
            // through IME composition.
            InputMethod.Current.ImeState = InputMethodState.Off;
        }
    }
}
