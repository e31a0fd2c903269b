/*
 * Edits the proxy address, port, user ID and password in a modal dialog opened by the main
 * settings window. The constructor keeps the values it receives, Window_Loaded copies them into
 * the controls, and OK compares the trimmed input against them. A change is written through a new
 * ScanApp ini object, and the dialog closes only after a successful write or when nothing changed.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace SAConfig.SubWindow
{
    #region Class:ProxyServerSetting
    public partial class ProxyServerSetting : System.Windows.Window
    {
        #region プロパティエリア
        #region 宣言:プライベートプロパティ
        private string myAdress { get; set; }
        private string myPort { get; set; }
        private string myUserId { get; set; }
        private string myPassword { get; set; }
        #endregion
        #endregion

        #region プロシージャエリア
        #region 宣言:コンストラクタ
        public ProxyServerSetting(string setAdress, string setPort, string setUserId, string setPassword)
        {
            InitializeComponent();
            // These originals stay unchanged for the whole dialog so that IsInputDataChanged can
            // compare the input against them.
            myAdress = setAdress;
            myPort = setPort;
            myUserId = setUserId;
            myPassword = setPassword;
        }
        #endregion

        #region 宣言:プライベートメソッド

        #region 宣言:Windowイベント
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            txtAddress.Text = myAdress;
            txtPort.Text = myPort;
            txtUserID.Text = myUserId;
            psbPassword.Password = myPassword;

            txtAddress.Focus();
        }
        #endregion

        #region 宣言:ボタンイベント
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (IsInputDataChanged())
            {
                ScanApp.IniFile.ScanApp myScanAppIni = new ScanApp.IniFile.ScanApp();

                //プロキシサーバ情報をScanApp.iniへ書き込む。
                if (myScanAppIni.WriteScanAppIni_ProxyData(txtAddress.Text.Trim(), txtPort.Text.Trim(), txtUserID.Text.Trim(), psbPassword.Password.Trim()))
                {
                    ScanApp.Common.Message.InfoMessage(Properties.ResourceMessages.SACONFIG_INFO_PROXYINFO_SAVED);
                    // The dialog closes only after a successful write; on failure it stays open
                    // with the input intact, so the user can retry or cancel.
                    this.Close();
                }
                else
                {
                    ScanApp.Common.Message.ErrMessage(Properties.ResourceMessages.SACONFIG_ERR_WRITE_INI);
                }
            }
            else
            {
                this.Close();
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion

        #region 宣言:独自メソッド
        /// <summary>
        /// All four checks run, and any difference makes the result true. The input is trimmed but
        /// the originals are not: a stored "8080" against a typed " 8080 " counts as unchanged,
        /// while a stored " 8080" counts as changed even when retyped exactly.
        /// </summary>
        private bool IsInputDataChanged()
        {
            bool isChanged = false;

            if (!txtAddress.Text.Trim().Equals(myAdress))
            {
                isChanged = true;
            }

            if (!txtPort.Text.Trim().Equals(myPort))
            {
                isChanged = true;
            }

            if (!txtUserID.Text.Trim().Equals(myUserId))
            {
                isChanged = true;
            }

            if (!psbPassword.Password.Trim().Equals(myPassword))
            {
                isChanged = true;
            }

            return isChanged;
        }
        #endregion

        #region 宣言:ime制御イベント
        /// <summary>
        /// This switches the current input method off; it does not depend on which control raised
        /// the event.
        /// </summary>
        void Ime_Off(object sender, RoutedEventArgs e)
        {
            InputMethod.Current.ImeState = InputMethodState.Off;
        }
        #endregion
        #endregion
        #endregion
    }
    #endregion
}
