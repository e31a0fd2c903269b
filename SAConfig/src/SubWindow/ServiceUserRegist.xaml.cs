/*
 * Edits the company ID, authentication code and connection URL kept in the ScanApp ini file, in a
 * modal dialog opened by the main window. The owner passes in its own ini objects and current
 * values. Window_Loaded uses the service ini's three flags to show or hide each row and to pick
 * the first focus, and it fills every field whether or not its row is shown. OK runs
 * SaveCompanyData, which requires input only for enabled rows and writes all three trimmed values
 * together when any of them differs from the values given at construction.
 */
using ScanApp.Common;
using System;
using System.Windows;
using System.Windows.Input;


namespace SAConfig.SubWindow
{
    #region Class:ServiceUserRegist
    public partial class ServiceUserRegist : System.Windows.Window
    {
        #region フィールドエリア
        #region 宣言:プライベートフィールド
        /// <summary>
        /// The constructor replaces both of these with the owner's instances, so the flags read
        /// here are the ones the main window last loaded.
        /// </summary>
        ScanApp.IniFile.Service myServiceIni = new ScanApp.IniFile.Service();
        ScanApp.IniFile.ScanApp myScanAppIni = new ScanApp.IniFile.ScanApp();
        #endregion
        #endregion

        #region プロパティエリア
        #region 宣言:プライベートプロパティ
        private string myCompanyId { get; set; }
        private string myAuthCode { get; set; }
        private string myConnectUrl { get; set; }
        #endregion
        #endregion

        #region プロシージャエリア
        #region 宣言:コンストラクタ
        public ServiceUserRegist(ScanApp.IniFile.Service setServiceIni, ScanApp.IniFile.ScanApp setScanAppIni, string setCompanyId, string setAuthCode, string setConnectUrl)
        {
            InitializeComponent();
            myServiceIni = setServiceIni;
            myScanAppIni = setScanAppIni;
            myCompanyId = setCompanyId;
            myAuthCode = setAuthCode;
            myConnectUrl = setConnectUrl;
        }
        #endregion

        #region 宣言:プライベートメソッド

        #region 宣言:Windowイベント
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (myServiceIni.UseCompanyId == ConstData.IniFileConst.ON)
            {
                //企業ID利用あり
                stpCompanyID.Visibility = Visibility.Visible;
                txtCompanyID.Text = myCompanyId;
            }
            else
            {
                //企業ID利用なし
                stpCompanyID.Visibility = Visibility.Hidden;
                // Hidden rows are filled too, so the save writes back the stored value of a
                // disabled field instead of an empty one.
                txtCompanyID.Text = myCompanyId;
            }

            if (myServiceIni.UseCertCode == ConstData.IniFileConst.ON)
            {
                //認証コード利用あり
                stpAuthCode.Visibility = Visibility.Visible;
                psbAuthCode.Password = myAuthCode;
            }
            else
            {
                //認証コード利用なし
                stpAuthCode.Visibility = Visibility.Hidden;
                psbAuthCode.Password = myAuthCode;
            }

            if (myServiceIni.UseConnectUrl == ConstData.IniFileConst.ON)
            {
                //接続URL利用あり
                stpConnectUrl.Visibility = Visibility.Visible;
                txtConnectUrl.Text = myConnectUrl;
            }
            else
            {
                //接続URL利用なし
                stpConnectUrl.Visibility = Visibility.Hidden;
                txtConnectUrl.Text = myConnectUrl;
            }

            // Focus goes to the first shown row in the order company ID, auth code, URL; when all
            // three are hidden, nothing here takes focus.
            if (myServiceIni.UseCompanyId == ConstData.IniFileConst.ON)
            {
                txtCompanyID.Focus();
            }
            else if (myServiceIni.UseCertCode == ConstData.IniFileConst.ON)
            {
                psbAuthCode.Focus();
            }
            else if (myServiceIni.UseConnectUrl == ConstData.IniFileConst.ON)
            {
                txtConnectUrl.Focus();
            }
        }
        #endregion

        #region 宣言:ボタンイベント
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            SaveCompanyData();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion

        #region 宣言:独自メソッド
        private void SaveCompanyData()
        {
            // The checks run in row order and stop at the first empty enabled field, leaving the
            // window open after the message. Each message's {0} is filled with a line break.
            if (myServiceIni.UseCompanyId == ConstData.IniFileConst.ON && txtCompanyID.Text.Trim().Length == 0)
            {
                ScanApp.Common.Message.ErrMessage(String.Format(Properties.ResourceMessages.SACONFIG_ERR_COMPANYID_REQUIRED, Environment.NewLine));
                return;
            }

            if (myServiceIni.UseCertCode == ConstData.IniFileConst.ON && psbAuthCode.Password.Trim().Length == 0)
            {
                ScanApp.Common.Message.ErrMessage(String.Format(Properties.ResourceMessages.SACONFIG_ERR_AUTHCODE_REQUIRED, Environment.NewLine));
                return;
            }

            if (myServiceIni.UseConnectUrl == ConstData.IniFileConst.ON && txtConnectUrl.Text.Trim().Length == 0)
            {
                ScanApp.Common.Message.ErrMessage(String.Format(Properties.ResourceMessages.SACONFIG_ERR_CONNECTURL_REQUIRED, Environment.NewLine));
                return;
            }

            // One trimmed difference is enough to write all three values at once. Example: if only
            // the URL changed, the company ID and auth code are written again with their existing
            // values. With no difference, the dialog closes without touching the file.
            if (!txtCompanyID.Text.Trim().Equals(myCompanyId) || !psbAuthCode.Password.Trim().Equals(myAuthCode) || !txtConnectUrl.Text.Trim().Equals(myConnectUrl))
            {
                //情報をScanApp.iniへ書き込む。
                if (myScanAppIni.WriteScanAppIni_ServiceData(txtCompanyID.Text.Trim(), psbAuthCode.Password.Trim(), txtConnectUrl.Text.Trim()))
                {
                    ScanApp.Common.Message.InfoMessage(Properties.ResourceMessages.SACONFIG_INFO_SERVICEINFO_SAVED);
                    this.Close();
                }
                else
                {
                    // On a failed write the dialog stays open with its input, so the user can
                    // retry or cancel.
                    ScanApp.Common.Message.ErrMessage(Properties.ResourceMessages.SACONFIG_ERR_WRITE_INI);
                }
            }
            else
            {
                this.Close();
            }
        }
        #endregion

        #region 宣言:ime制御イベント
        /// <summary>
        /// This turns the current input method off for whatever control raised the event.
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
