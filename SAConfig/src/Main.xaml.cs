/*
 * Shows the current service and proxy settings read from two ini files, and opens modal dialogs
 * that edit them. On load, when started with no command-line argument, it shows an error and
 * closes if a process named ScanApp exists. It then reads both ini files through SAconfigDisplay,
 * which copies the values into private properties and hands them to ControlSetting to fill the
 * controls and show or hide them. Each dialog is modal, so SAconfigDisplay runs again only after
 * it closes, and the window then shows what the dialog wrote. When the first argument is
 * /Installer, closing the window starts ScanApp.exe.
 */
using ScanApp.Common;
using System;
using System.Collections;
using System.Diagnostics;
using System.Windows;

namespace SAConfig
{
    #region Class:Main
    public partial class Main : System.Windows.Window
    {
        #region フィールドエリア
        #region 宣言:プライベートフィールド
        /// <summary>
        /// The ServiceUserRegist dialog receives these same instances, and SAconfigDisplay calls
        /// their read methods on every refresh.
        /// </summary>
        ScanApp.IniFile.Service myServiceIni = new ScanApp.IniFile.Service();
        ScanApp.IniFile.ScanApp myScanAppIni = new ScanApp.IniFile.ScanApp();
        #endregion
        #endregion

        #region プロパティエリア
        #region 宣言:プライベートプロパティ
        /// <summary>
        /// These three flags are compared against ConstData.IniFileConst.ON and OFF in
        /// ControlSetting to decide which service rows and the register button are shown.
        /// </summary>
        private int myUseCompanyId { get; set; }
        private int myUseCertCode { get; set; }
        private int myUseConnectUrl { get; set; }
        private string myConnectUrl { get; set; }
        private string myServiceId { get; set; }
        private string myCompanyId { get; set; }
        private string myAuthCode { get; set; }
        private string myAddress { get; set; }
        private string myPort { get; set; }
        private string myUserId { get; set; }
        private string myPassword { get; set; }
        #endregion
        #endregion

        #region プロシージャエリア
        #region 宣言:コンストラクタ
        public Main()
        {
            InitializeComponent();
        }
        #endregion

        #region 宣言:プライベートメソッド

        #region 宣言:Windowイベント
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The running-process check happens only with no argument; any argument, such as
            // /Installer, skips it.
            if (GetArgumentCommand().Equals(""))
            {
                Process[] processes = Process.GetProcessesByName("ScanApp");

                // The break ends the loop after its first pass, so this works as a check for any
                // matching process: one error message, then the window closes.
                for (int i = 0; i < processes.Length; i++)
                {
                    ScanApp.Common.Message.ErrMessage(Properties.ResourceMessages.SACONFIG_ERR_SCANAPP_RUNNING);
                    this.Close();
                    break;
                }
            }

            // A failed ini read has already shown its error inside SAconfigDisplay, so here the
            // window only closes.
            if (!SAconfigDisplay())
            {
                this.Close();
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // The argument is trimmed by GetArgumentCommand before this exact comparison, and
            // ScanApp.exe is started from the all-users folder that FilePathUnique reports.
            if (GetArgumentCommand().Equals("/Installer"))
            {
                ScanApp.Common.FilePathUnique myFilePathUnique = new ScanApp.Common.FilePathUnique();
                System.Diagnostics.Process.Start(myFilePathUnique.ScanApp_AllUser_Folder + @"\ScanApp.exe");
            }
        }
        #endregion

        #region 宣言:ボタンイベント
        private void btnRegist_Click(object sender, RoutedEventArgs e)
        {
            SubWindow.ServiceUserRegist sub = new SubWindow.ServiceUserRegist(myServiceIni, myScanAppIni, myCompanyId, myAuthCode, myConnectUrl);
            sub.Owner = this;
            sub.ShowDialog();
            // This re-reads both ini files after the modal dialog returns, whether it saved or
            // not, so the shown and masked values match what is stored now.
            SAconfigDisplay();
        }

        private void btnProxy_Click(object sender, RoutedEventArgs e)
        {
            // Only the current proxy values are passed; the dialog writes through its own new
            // ScanApp ini object, not through myScanAppIni.
            SubWindow.ProxyServerSetting sub = new SubWindow.ProxyServerSetting(myAddress, myPort, myUserId, myPassword);
            sub.Owner = this;
            sub.ShowDialog();
            SAconfigDisplay();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion

        #region 宣言:独自メソッド
        private string GetArgumentCommand()
        {
            string ret = "";
            Hashtable GetCommandLine = new Hashtable();
            int i = 0;

            foreach (string Command_Line in Environment.GetCommandLineArgs())
            {
                GetCommandLine[i] = Command_Line.Trim();
                i++;
            }

            // After the loop, i equals the argument count, with the program path at index 0, and
            // decrementing makes it the last index. Example: "SAConfig.exe /Installer" gives i =
            // 2, then 1, so index 1 ("/Installer") is returned. With no arguments, i ends at 0 and
            // the empty string is returned.
            i--;

            if (i >= 1)
            {
                ret = GetCommandLine[1].ToString();
            }
            
            return ret;
        }
        /// <summary>
        /// Because &amp;&amp; short-circuits, a failed service read skips the ScanApp read. On
        /// failure it returns false after the error message, leaving the properties and controls as
        /// they were.
        /// </summary>
        private bool SAconfigDisplay()
        {
            //サービス設定情報（ScanApp.ini）の読込
            if (myServiceIni.ReadServiceIni() && myScanAppIni.ReadScanAppIni())
            {
                myUseCompanyId = myServiceIni.UseCompanyId;
                myUseCertCode = myServiceIni.UseCertCode;
                myUseConnectUrl = myServiceIni.UseConnectUrl;
                myServiceId = myServiceIni.ServiceName;
                myCompanyId = myScanAppIni.CompanyID;
                myAuthCode = myScanAppIni.CertificationCode;
                myAddress = myScanAppIni.ProxyServer;
                myPort = myScanAppIni.ProxyPort;
                myUserId = myScanAppIni.ProxyUserID;
                myPassword = myScanAppIni.ProxyPassword;
                myConnectUrl = myScanAppIni.ConnectURL;

                ControlSetting();
                
                return true;
            }
            else
            {
                ScanApp.Common.Message.ErrMessage(Properties.ResourceMessages.SACONFIG_ERR_READ_INI);
                return false;
            }
        }

        private void ControlSetting()
        {
            //①サービス設定
            //  ・StackPanel/TextBox
            txtServiceID.Text = myServiceId;

            // Hidden, unlike Collapsed, keeps the panel's layout space, so the other rows do not
            // move when a row is turned off.
            if (myUseCompanyId == ConstData.IniFileConst.ON)
            {
                //企業ID利用あり
                stpCompanyID.Visibility = Visibility.Visible;
                txtCompanyID.Text = myCompanyId;
            }
            else
            {
                //企業ID利用なし
                stpCompanyID.Visibility = Visibility.Hidden;
            }

            if (myUseCertCode == ConstData.IniFileConst.ON)
            {
                //認証コード利用あり
                stpAuthCode.Visibility = Visibility.Visible;

                // The stored code never goes into the text box: a non-empty value shows as ten
                // asterisks, and an empty one shows as empty.
                if (myAuthCode.Equals(""))
                {
                    txtAuthCode.Text = "";
                }
                else
                {
                    txtAuthCode.Text = "**********";
                }
            }
            else
            {
                //認証コード利用なし
                stpAuthCode.Visibility = Visibility.Hidden;
            }

            if (myUseConnectUrl == ConstData.IniFileConst.ON)
            {
                //接続URL利用あり
                stpConnectUrl.Visibility = Visibility.Visible;
                txtConnectUrl.Text = myConnectUrl;
            }
            else
            {
                //接続URL利用なし
                stpConnectUrl.Visibility = Visibility.Hidden;
            }

            // The register button is hidden only when all three flags equal OFF. A flag holding
            // neither ON nor OFF hides its own row but leaves the button shown.
            if (myUseCompanyId == ConstData.IniFileConst.OFF && myUseCertCode == ConstData.IniFileConst.OFF && myUseConnectUrl == ConstData.IniFileConst.OFF)
            {
                btnRegist.Visibility = Visibility.Hidden;
            }

            //②プロキシサーバー設定
            //  ・StackPanel/TextBox
            txtAddress.Text = myAddress;
            txtPort.Text = myPort;
            txtUserID.Text = myUserId;

            // This uses the same masking as the auth code, so the real proxy password reaches only
            // the proxy dialog, never this window's text.
            if (myPassword.Equals(""))
            {
                txtPassword.Text = "";
            }
            else
            {
                txtPassword.Text = "**********";
            }
        }
        #endregion
        #endregion
        #endregion
    }
    #endregion
}
