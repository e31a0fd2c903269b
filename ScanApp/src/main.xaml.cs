/*
 * Runs the main window of a business-card scanning client. The constructor reads the settings
 * files, can fetch a connection URL, checks for a newer version and can run company authentication
 * over HTTPS, and it ends the process on fatal failures. Once the window is shown, the user logs
 * in, the default getter is fetched, and dialogs fill the shared selection objects (owner,
 * campaign, getter, kubun, category). Cards come from ScanSnap Manager, from TWAIN or from a
 * folder of JPEG files, and each new image file becomes a CardData control in wrapCardsList.
 * Sending checks the files against that list, then SendImage posts the cards lot by lot under one
 * session per lot and calls itself until no cards remain.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

using Forms = System.Windows.Forms;
using System.Drawing;

using ScanApp.IniFile;
using ScanApp.DataClass;
using ScanApp.Common;
using ScanApp.UserContorol;
using ScanApp.SubWindow;
using ScanApp.Properties;
using Microsoft.Win32;

namespace ScanApp
{
    /// <summary>
    /// Main.xaml の相互作用ロジック
    /// </summary>
    public partial class Main : Window
    {
        /// <summary>
        /// Win32 lookup of a top-level window by class name, with a null window title matching any
        /// title. It returns IntPtr.Zero when no such window exists, and that is the test the scan
        /// path uses to see whether ScanSnap Manager is running.
        /// </summary>
        [DllImport("USER32.DLL", EntryPoint = "FindWindow")]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        /// <summary>
        /// Native entry points of ScanSnapControl.dll. Each returns an int status. The
        /// ScanSnapManagerReserve, ScanSnapManagerStartScan and ScanSnapManagerRelease wrappers
        /// store that status in SendMsgResult and turn it into ErrMessage, with 0 meaning success.
        /// </summary>
        [DllImport("ScanSnapControl.dll", EntryPoint = "ScanSnapReserve")]
        private static extern int ScanSnapReserve();

        [DllImport("ScanSnapControl.dll", EntryPoint = "ScanSnapRelease")]
        private static extern int ScanSnapRelease();

        /// <summary>
        /// The both-side or one-side variant is picked in ScanSnapManagerStartScan from
        /// mySAScanSnapExtensionIni.ScanningSide, so that value must be set before a ScanSnap scan
        /// starts.
        /// </summary>
        [DllImport("ScanSnapControl.dll", EntryPoint = "ScanSnapStartScanBothSide")]
        private static extern int ScanSnapStartScanBothSide();

        [DllImport("ScanSnapControl.dll", EntryPoint = "ScanSnapStartScanOneSide")]
        private static extern int ScanSnapStartScanOneSide();

        // ライブラリで使用するエラーメッセージ用文字列
        public string ErrMessage { get; private set; }

        /// <summary>
        /// ActionMode is 1 while a change comes from the user and 0 while code is setting controls.
        /// The option checkbox handlers show their info message only at 1. ControlSetting sets 0
        /// before it ticks the saved defaults, and the constructor sets 1 again afterwards.
        /// </summary>
        public int ActionMode { get; private set; }

        /// <summary>
        /// Settings objects are filled by ReadAllIniFile before anything else uses them. They are
        /// then handed to the sub-windows and the HTTPS calls. myScanAppUserIni is also written
        /// back on close by WriteScanAppUserIni.
        /// </summary>
        private Service myServiceIni = new Service();
        private ScanApp.IniFile.ScanApp myScanAppIni = new ScanApp.IniFile.ScanApp();
        private ScanApp_User myScanAppUserIni = new ScanApp_User();
        private ScanApp.IniFile.Version myVersionIni = new ScanApp.IniFile.Version();
        private SAScanSnapExtension mySAScanSnapExtensionIni = new SAScanSnapExtension();

        /// <summary>
        /// These hold the current selections. The Set*Info helpers and the login methods write
        /// them, and LotDataSet and the HTTPS calls read them at send time, so they carry the
        /// user's choices from the dialogs through to the send.
        /// </summary>
        public Scanner myScanner = new Scanner();
        public User myUser = new User();
        public Campaign myCampaign = new Campaign();
        public CampaignName myCampaignName = new CampaignName();
        public Getter myGetter = new Getter();
        public Kubun myKubun = new Kubun();
        public Category myCategory = new Category();

        /// <summary>
        /// Status of the most recent ScanSnap native call. Each wrapper overwrites it and then maps
        /// it to ErrMessage.
        /// </summary>
        private int SendMsgResult = 0;
        /// <summary>
        /// A WinForms timer runs on this UI thread, so its Tick can safely touch WPF controls.
        /// RefreshCardCount uses it to copy the card count into txtCards.
        /// </summary>
        private Forms.Timer myTimer = new Forms.Timer();

        /// <summary>
        /// Runs the whole start-up sequence before the window is shown. A fatal failure calls
        /// Environment.Exit(-1) instead of returning, so a Main that finishes constructing has its
        /// settings loaded and, when company authentication applies, has passed it.
        /// </summary>
        public Main()
        {
            bool bRet = false;
            int ret;

            // Set up user interface
            InitializeComponent();
            // Button images come from embedded resources. The named Image controls exist only
            // after InitializeComponent has built the XAML, so this call must come after it.
            SetImageSource();

            // The timer starts at 100 ms so that txtCards follows wrapCardsList whichever path
            // adds or removes cards.
            myTimer.Interval = 100;
            myTimer.Tick += new EventHandler(RefreshCardCount);
            myTimer.Enabled = true;

            // Read ini files
            bRet = ReadAllIniFile();
            // If any settings file fails to read, start-up cannot go on, because every later step
            // reads those objects.
            if (!bRet)
            {
                Message.ErrMessage(ResourceMessages.MAIN_ERR_READ_INIFILE);
                // The process ends here with exit code -1 instead of showing the window.
                Environment.Exit(-1);
            }

            // Delete logs.
            string processName = System.Reflection.Assembly.GetEntryAssembly().ManifestModule.Name;
            FilePathUnique uniqueFile = new FilePathUnique();
            // Log names come from the entry module name with ".exe" removed. For example, an entry
            // module App.exe gives App.log and AppErr.log in the per-user folder.
            string logFilePath = uniqueFile.ScanApp_User_Folder + @"\" + processName.Replace(".exe", "") + ".log";
            string errLogFilePath = uniqueFile.ScanApp_User_Folder + @"\" + processName.Replace(".exe", "") + "Err.log";
            // Both logs are deleted when either one exists. File.Delete does not throw for a file
            // that is missing, so it does no harm when only one of them is present.
            if (File.Exists(logFilePath) || File.Exists(errLogFilePath))
            {
                File.Delete(logFilePath);
                File.Delete(errLogFilePath);
            }

            HTTPSCommunications objHTTPS = new HTTPSCommunications();

            // Debug logging starts off. It is turned on either by a first command-line argument of
            // exactly "/debug" (case-sensitive Equals) or by the LogDebugMode setting, and either
            // one alone is enough.
            Message.DebugMode = 0;
            if (GetArgumentCommand().Equals("/debug"))
            {	// デバッグモード(SAConfigからのUpdate以外）
                Message.DebugMode = 1;
            }

            if (myServiceIni.LogDebugMode == ConstData.IniFileConst.ON)
            {
                Message.DebugMode = 1;
            }

            Message.WriteDebugLog("■接続先情報取得開始");
            // 接続先URL取得処理の実施
            if (myServiceIni.UseConnectUrl == ConstData.IniFileConst.ON)
            {
                // A MessageWindow opened without ShowDialog acts as a progress notice while the
                // blocking HTTPS call runs on the UI thread. It is closed as soon as the call
                // returns.
                MessageWindow pi = new MessageWindow();
                pi.Title = ResourceMessages.titleMainRunning;
                pi.SetMessage(ResourceMessages.MAIN_CONNECTURL_GETTING);
                pi.Show();
                ret = objHTTPS.ConnectUrlAPIPost(myServiceIni, myScanAppIni);
                pi.Close();
                // Any non-zero result from the connection URL call ends start-up, after the error
                // is shown and logged.
                if (ret != 0)
                {
                    Message.ErrMessage(objHTTPS.ErrMessage);
                    Message.WriteLog("Connect URL API apiResult = " + ret + Environment.NewLine + objHTTPS.ErrMessage, "ERR");
                    Environment.Exit(-1);
                }
            }
            Message.WriteDebugLog("■接続先情報取得完了");

            // アップデートチェック（SAUpdateからの再起動時は行わない）
            if (!GetArgumentCommand().Equals(ConstData.ArgumentCommand.UPDATESKIP))
            {
                // The version check is skipped when the first argument is the UPDATESKIP command.
                // Otherwise a progress notice is shown around VersionCheckAPIPost.
                MessageWindow pu = new MessageWindow();
                pu.Title = ResourceMessages.titleMainRunning;
                pu.SetMessage(ResourceMessages.MAIN_UPDATECHECK);
                pu.Show();
                ret = objHTTPS.VersionCheckAPIPost(myServiceIni, myScanAppIni, myVersionIni);
                pu.Close();
                // Only OK_UPDATE leads to a prompt. Any other result that is not OK is logged and
                // start-up carries on, so a failed version check does not stop the application.
                if (ret == (int)ConstData.Result.OK_UPDATE)
                {
                    if (Message.ConfirmMessage(ResourceMessages.MAIN_CONFIRM_VERSIONUP, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                    {	// SAUpdateが%TEMP%\SAUpdate.zipを展開し、ScanApp /UpdateSkip で再起動する
                        // Accepting starts the updater from the all-users folder and ends this
                        // process with code 0 straight away. Declining carries on with the current
                        // version.
                        Process.Start(uniqueFile.ScanApp_AllUser_Folder + @"\" + ConstData.ProgramName.SAUPDATE);
                        Environment.Exit(0);
                    }
                }
                else if (ret != (int)ConstData.Result.OK)
                {
                    Message.WriteLog("Version check API apiResult = " + ret + Environment.NewLine + objHTTPS.ErrMessage, "ERR");
                }
            }

            // Company authentication runs only when LoginUser is COMPANY and ServiceProvider is
            // not one specific provider value. Per-user login is handled later in Window_Loaded
            // when LoginUser is USER.
            if (myServiceIni.LoginUser == (int)ConstData.AuthType.COMPANY && myServiceIni.ServiceProvider != "DORBENIX")
            {	//ログイン認証を使用しない設定とする。かつ　INNOV様以外
                //企業認証処理の実施
                Message.WriteDebugLog("■企業認証開始");

                MessageWindow pi = new MessageWindow();
                pi.Title = ResourceMessages.titleMainRunning;
                pi.SetMessage(ResourceMessages.MAIN_CLIENTAUTH);
                pi.Show();

                // Every non-zero result from the client auth call ends the process further down.
                // Result 2 first offers to open the configuration tool; other results show and log
                // the API error.
                ret = objHTTPS.ServiceClientAuthAPIPost(myServiceIni, myScanAppIni);
                pi.Close();
                if (ret != 0)
                {
                    if (ret == 2)
                    {
                        MessageWindow mw = new MessageWindow();
                        mw.Title = ResourceMessages.titleMainRunning;
                        mw.SetMessage(ResourceMessages.MAIN_CLIENTAUTH_DENIED01, ResourceMessages.MAIN_CLIENTAUTH_DENIED02);
                        mw.ShowButton(ResourceMessages.BUTTON_AUTHINFO_CONFIGURATION);
                        mw.btnOption.Width = 120d;
                        mw.ShowDialog();

                        if (mw.ActionMode == 1)
                        {	//認証情報設定ツールの立ち上げ none = 0, cancel = 1
                            String configToolPath = uniqueFile.ScanApp_AllUser_Folder + @"\SAConfig.exe";
                            Process sa = Process.Start(configToolPath, "/AuthError");
                            // WaitForInputIdle blocks until the configuration tool is ready for
                            // input, and only then does this process exit.
                            sa.WaitForInputIdle();
                        }
                    }
                    else
                    {
                        Message.ErrMessage(objHTTPS.ErrMessage);
                        Message.WriteLog("Service client auth API apiResult = " + ret + Environment.NewLine + objHTTPS.ErrMessage, "ERR");
                    }
                    Environment.Exit(-1);
                }

                Message.WriteDebugLog("■企業認証完了");
            }

            // Delete capture images.
            ImageUtils.DeleteAllImage();

            // Leftover captured images are deleted before the window is set up. WindowSetting has
            // to run after ReadAllIniFile because every title, logo and visibility choice reads
            // the settings objects.
            WindowSetting();

            // Set at the very end, so the checkbox events raised while ControlSetting applied the
            // defaults stayed silent and later user clicks show their messages.
            ActionMode = 1; // 自分の操作による動き
        }

        /// <summary>
        /// Runs once the window is loaded. When LoginUser is USER it logs in, either through the
        /// dialog or with stored credentials. If a getter list URL is configured it then fetches
        /// the getters, and this must come after login because the call receives myUser.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (myServiceIni.LoginUser == (int)ConstData.AuthType.USER)
            {
                // AutoLogin 0 shows the login dialog. Any other value logs in with the stored ID
                // and password, and falls back to the dialog if those are rejected.
                if (myScanAppUserIni.AutoLogin == 0)
                {
                    login();
                }
                else
                {
                    AutoLogin();
                }
            }

            // An empty GetterListURL skips the fetch, and the getter stays as ControlSetting and
            // the dialogs left it.
            if (myServiceIni.GetterListURL.Length > 0)
            {
                MessageWindow pi = new MessageWindow();
                pi.Title = ResourceMsgCustomize.titleGetterlistGetting;
                pi.SetMessage(ResourceMsgCustomize.SCANAPP_PROGRESS_GETTERLIST_GETTING);
                pi.Show();
                // DoEvents lets the progress window paint before the blocking HTTPS call takes
                // over the UI thread.
                System.Windows.Forms.Application.DoEvents();

                HTTPSCommunications objHTTPS = new HTTPSCommunications();
                int ret = objHTTPS.GetterListAPIPost(myServiceIni, myScanAppIni, myUser, myGetter);
                // Activate brings the main window back to the front after the progress window,
                // before it is closed.
                this.Activate();
                pi.Close();

                if (ret == 0)
                {
                    // On success the first entry of myGetterList becomes the current getter, with
                    // its name trimmed. Any other choice needs the getter dialog.
                    SetGetterInfo(objHTTPS.myGetterList[0].GetterId,
                        objHTTPS.myGetterList[0].GetterName.Trim());
                }
                else if (ret == 9)
                {	// アカウントには有効な受取人が登録されていませんでした。
                    Message.InfoMessage(objHTTPS.ErrMessage);
                    // Closing the window leads to Window_Closed, which ends the process. That
                    // happens for result 9 and for any other non-zero result, so the application
                    // cannot run without a getter list when one is configured.
                    this.Close();
                }
                else
                {
                    Message.ErrMessage(objHTTPS.ErrMessage);
                    Message.WriteLog("Getter list API apiResult = " + ret + Environment.NewLine + objHTTPS.ErrMessage, "ERR");
                    this.Close();
                }
            }
        }

        /// <summary>
        /// Asks for confirmation before closing while cards are still listed. Cancelling sets
        /// e.Cancel and keeps the window open. With an empty list the window closes without a
        /// prompt.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (wrapCardsList.Children.Count != 0)
            {
                MessageBoxResult result = Message.WarningMessage(ResourceMessages.MAIN_WARN_IMGLEFT_EXIT, MessageBoxButton.OKCancel);
                if (result == MessageBoxResult.Cancel)
                {
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// After closing, captured images are deleted, the per-user defaults are saved from the
        /// current checkbox and selection states, and the process ends with code 0.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            // Delete captured images
            ImageUtils.DeleteAllImage();

            WriteScanAppUserIni();

            Environment.Exit(0);
        }

        /// <summary>
        /// Trims the list name when the box loses focus and warns if the trimmed text is longer
        /// than ListNameMaxLen. The text is not shortened; btnSendImage_Click repeats the check and
        /// blocks the send instead.
        /// </summary>
        private void txtListName_LostFocus(object sender, RoutedEventArgs e)
        {
            txtListName.Text = txtListName.Text.Trim();

            if (txtListName.Text.Length > myServiceIni.ListNameMaxLen)
            {
                string errMessage = string.Format(ResourceMessages.MAIN_WARN_LISTNAME_TOOLONG, myServiceIni.ListNameMaxLen);
                Message.WarningMessage(errMessage, MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// Logs out and back in. While cards are listed the user must confirm: OK deletes every
        /// image and empties the list, Cancel returns with nothing changed. After that the title,
        /// owner, list name, campaign name and two checkboxes are reset, the login dialog runs
        /// again and the getter list is fetched again.
        /// </summary>
        private void btnLogout_Click(object sender, RoutedEventArgs e)
        {
            if (wrapCardsList.Children.Count != 0)
            {
                MessageBoxResult result = Message.WarningMessage(ResourceMessages.MAIN_WARN_IMGLEFT_LOGOUT, MessageBoxButton.OKCancel);
                if (result == MessageBoxResult.OK)
                {
                    // 画像ファイルを削除
                    ImageUtils.DeleteAllImage();

                    wrapCardsList.Children.Clear();
                    txtCards.Text = "";
                }
                else
                {
                    return;
                }
            }

            // The title loses the company and user part that setWindowTitle added. The version
            // suffix is added only for one specific ServiceName value, as in WindowSetting.
            Title = myServiceIni.AppTitle;
            if (myServiceIni.ServiceName == "GarviRia")
            {
                Title = Title + "  （ Ver " + myVersionIni.ScanAppVersion + " ）";
            }

            // Called with null event arguments, which the clear handler does not read; it clears
            // the owner through SetUserInfo with empty strings.
            btnOwnerClear_Click(this, null);

            txtListName.Text = string.Empty;

            txtCampaignName.Text = string.Empty;

            chkPastCardFlag.IsChecked = false;
            chkFreehandMemo.IsChecked = false;

            // login ends the process if its dialog does not finish with ActionMode 1, so the code
            // after this line runs only for a logged-in user.
            login();

            // Same getter fetch as in Window_Loaded, so the new login gets its first getter
            // preselected, or the window closes on failure.
            if (myServiceIni.GetterListURL.Length > 0)
            {
                MessageWindow pi = new MessageWindow();
                pi.Title = ResourceMsgCustomize.titleGetterlistGetting;
                pi.SetMessage(ResourceMsgCustomize.SCANAPP_PROGRESS_GETTERLIST_GETTING);
                pi.Show();
                System.Windows.Forms.Application.DoEvents();

                HTTPSCommunications objHTTPS = new HTTPSCommunications();
                int ret = objHTTPS.GetterListAPIPost(myServiceIni, myScanAppIni, myUser, myGetter);
                this.Activate();
                pi.Close();

                if (ret == 0)
                {
                    SetGetterInfo(objHTTPS.myGetterList[0].GetterId,
                        objHTTPS.myGetterList[0].GetterName.Trim());
                }
                else if (ret == 9)
                {	// アカウントには有効な受取人が登録されていませんでした。
                    Message.InfoMessage(objHTTPS.ErrMessage);
                    this.Close();
                }
                else
                {
                    Message.ErrMessage(objHTTPS.ErrMessage);
                    Message.WriteLog("Getter list API apiResult = " + ret + Environment.NewLine + objHTTPS.ErrMessage, "ERR");
                    this.Close();
                }
            }
        }

        /// <summary>
        /// Changing the scanner is refused while any card is listed. An empty name from the dialog
        /// keeps the previous myScanner.Name.
        /// </summary>
        private void btnScannerSelect_Click(object sender, RoutedEventArgs e)
        {
            if (IsScanData() == false)
            {
                ScannerSelect subWindow = new ScannerSelect(myServiceIni, myScanAppUserIni, mySAScanSnapExtensionIni);
                subWindow.Owner = this;
                subWindow.ShowDialog();
                if (!subWindow.myScannerName.Equals(""))
                {
                    // The name chosen here decides the scan path in btnScanStart_Click: an exact
                    // match with the resource scanner name goes to ScanSnap, and any other name
                    // goes to TWAIN.
                    myScanner.Name = subWindow.myScannerName;
                }
            }
            else
            {
                Message.ErrMessage(ResourceMessages.MAIN_ERR_IMGLEFT_SCANNERSELECT);
            }
        }

        private void btnAutoLoginSetting_Click(object sender, RoutedEventArgs e)
        {
            AutoLoginSetting subWindow = new AutoLoginSetting(myServiceIni, myScanAppUserIni, myUser);
            subWindow.Owner = this;
            subWindow.ShowDialog();
        }

        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            Help subWindow = new Help(myServiceIni, myScanAppIni, myVersionIni);
            subWindow.Owner = this;
            subWindow.ShowDialog();
        }

        private void btnOwnerSelect_Click(object sender, RoutedEventArgs e)
        {
            UserSelect subWindow = new UserSelect(myServiceIni, myScanAppIni, myUser);
            subWindow.Owner = this;
            subWindow.ShowDialog();

            // SetUserInfo skips null arguments, so a null from the dialog keeps that field's old
            // value, while an empty string clears it.
            SetUserInfo(subWindow.OwnerUserID, subWindow.OwnerUserName, subWindow.OwnerDivisonID);

            // Message.owner_user_id is set from the dialog even when SetUserInfo kept the old ID
            // because the dialog returned null.
            Message.owner_user_id = subWindow.OwnerUserID;
            Message.WriteDebugLog("ユーザー選択完了");
        }

        /// <summary>
        /// Empty strings, not nulls, are passed so that SetUserInfo really clears the owner fields.
        /// The other clear handlers follow the same rule.
        /// </summary>
        private void btnOwnerClear_Click(object sender, RoutedEventArgs e)
        {
            SetUserInfo("", "", "");
        }

        private void btnCampaignSelect_Click(object sender, RoutedEventArgs e)
        {
            var subWindow = new CampaignSelect(myServiceIni, myScanAppIni, myUser, myCampaign);
            subWindow.Owner = this;
            subWindow.ShowDialog();

            // The dialog's ID and name go through SetCampaignInfo, where null keeps the stored
            // value and the text box always shows the stored name.
            SetCampaignInfo(subWindow.CampaignID, subWindow.CampaignName);
        }

        private void btnCampaignClear_Click(object sender, RoutedEventArgs e)
        {
            SetCampaignInfo("", "");
        }

        private void btnGetterSelect_Click(object sender, RoutedEventArgs e)
        {
            var subWindow = new GetterSelect(myServiceIni, myScanAppIni, myUser, myGetter);
            subWindow.Owner = this;
            subWindow.ShowDialog();

            // The getter set here is what btnScanStart_Click and btnSelectFolder_Click check and
            // confirm when the getter is shown on screen.
            SetGetterInfo(subWindow.GetterID, subWindow.GetterName);
        }

        private void btnGetterClear_Click(object sender, RoutedEventArgs e)
        {
            SetGetterInfo("", "");
        }

        private void btnKubunSelect_Click(object sender, RoutedEventArgs e)
        {
            KubunSelect subWindow = new KubunSelect(myServiceIni, myScanAppIni, myUser, myKubun);
            subWindow.Owner = this;
            subWindow.ShowDialog();

            SetKubunInfo(subWindow.KubunID, subWindow.KubunName);
        }

        private void btnKubunClear_Click(object sender, RoutedEventArgs e)
        {
            SetKubunInfo("", "");
        }

        private void btnCategorySelect_Click(object sender, RoutedEventArgs e)
        {
            CategorySelect subWindow = new CategorySelect(myServiceIni, myScanAppIni, myUser, myCategory);
            subWindow.Owner = this;
            subWindow.ShowDialog();

            SetCategoryInfo(subWindow.CategoryID, subWindow.CategoryName);
        }

        private void btnCategoryClear_Click(object sender, RoutedEventArgs e)
        {
            SetCategoryInfo("", "");
        }

        /// <summary>
        /// Starts a capture. When folder selection is set, the button runs the folder import
        /// instead. Otherwise it needs a scanner name, confirms the getter if it is shown, checks
        /// the card limit, scans through ScanSnap Manager or TWAIN, adds the new images as cards,
        /// and finally deletes the raw scan files whatever the outcome.
        /// </summary>
        private void btnScanStart_Click(object sender, RoutedEventArgs e)
        {
            // With SelectFolderChecked at 1 the scan button acts as the import button, and no
            // scanner is used.
            if (myScanAppUserIni.SelectFolderChecked == 1)
            {
                btnSelectFolder_Click(this, null);
            }
            else if (myScanner.Name != null && !myScanner.Name.Equals(""))
            {
                Message.WriteDebugLog("スキャナ = " + myScanner.Name);

                // 受取人機能が画面表示の場合は、確認する。
                if (myServiceIni.GetterSelect == ConstData.IniFileConst.DISPLAY)
                {
                    // A missing getter stops the scan. Answering No to the confirmation opens the
                    // getter dialog and returns without scanning, so the user has to press scan
                    // again.
                    if (myGetter.GetterName.Equals(""))
                    {
                        Message.ErrMessage(ResourceMsgCustomize.MAIN_ERR_SCAN_GETTERNOTSELECTED);
                        return;
                    }
                    else
                    {
                        MessageBoxResult getterConfirm = MessageBox.Show(
                            string.Format(ResourceMsgCustomize.GETTER_CONFIRM, myGetter.GetterName)
                            , ResourceMessages.titleConfirmation, MessageBoxButton.YesNo, MessageBoxImage.Question);
                        if (getterConfirm == MessageBoxResult.No)
                        {
                            btnGetterSelect_Click(this, null);
                            return;
                        }
                    }
                }

                // スキャン名刺用格納フォルダをチェック
                CheckCardImageFolder();
                // CheckCardImageFolder has created any missing image folders, so the scan has
                // somewhere to put its files.
                Message.WriteDebugLog("名刺画像保存用フォルダのチェック完了");

                // txtCards is empty when no cards are listed, so the number is parsed only when
                // text is present. With CardsLimit 100 and 100 cards listed, 100 >= 100 refuses
                // the scan.
                if (txtCards.Text.Length > 0)
                {
                    if (Int32.Parse(txtCards.Text) >= myServiceIni.CardsLimit)
                    {
                        // スキャン済名刺が一定以上あるので、スキャンしない
                        Message.ErrMessage(ResourceMessages.MAIN_WARN_CARDCOUNT_TOOMANY);
                        return;
                    }
                }
                Message.WriteDebugLog("スキャン済名刺枚数のチェック完了");

                // スキャン処理を実行
                if (myScanner.Name.Equals(ResourceMsgScanner.SCANNER_PFU_SCANNER_NAME))
                {   // ScanSnap の場合
                    Message.WriteDebugLog("PFU ScanSnap の処理開始");

                    // Finding ScanSnap Manager relies on the window class name alone. When no such
                    // window exists an error is shown and no scan is attempted.
                    IntPtr WND_Handle = FindWindow("ScanSnap Manager MainWndClass", null);
                    Message.WriteDebugLog("ScanSnap Managerの起動をチェック");
                    if (WND_Handle != IntPtr.Zero)
                    {	// SCANSNAP_MANAGER_RUNNING 起動済みなのでスキャン可能
                        Message.WriteDebugLog("ScanSnap Managerの起動を確認");

                        MessageWindow pi = new MessageWindow();
                        pi.Title = ResourceMessages.titleMainScanning;
                        pi.SetMessage(ResourceMessages.SCANAPP_PROGRESS_MAIN_SCANNING);
                        pi.Owner = this;
                        pi.Show();

                        // Disabling the window blocks new clicks while DoEvents pumps messages
                        // during the scan. The 200 ms sleep and DoEvents give the progress window
                        // time to paint.
                        AllContorolEnable(false);
                        System.Threading.Thread.Sleep(200);
                        System.Windows.Forms.Application.DoEvents();

                        // SCANSNAP_MANAGERを予約された状態にする。
                        Message.WriteDebugLog("ScanSnapManagerReserve() 前");
                        // Reserve, start and release run in that order. The failure path below
                        // also releases before it re-enables the window.
                        ScanSnapManagerReserve();
                        Message.WriteDebugLog("ScanSnapManagerReserve() 後");

                        // SCANSNAP_MANAGERに対して、読み取りを開始させる。
                        if (ScanSnapManagerStartScan() != 0)
                        {
                            // ErrMessage now holds the text that ScanSnapManagerStartScan mapped
                            // from its status. It is shown and logged before the release call
                            // overwrites it.
                            Message.WriteDebugLog("ScanSnapManagerStartScan() 失敗");
                            // スキャスナップ呼び出しでエラー発生
                            pi.Close();
                            Message.ErrMessage(this.ErrMessage);
                            Message.WriteLog("ScanSnapManagerStartScan" + Environment.NewLine + this.ErrMessage, "ERR");
                            ScanSnapManagerRelease();
                            AllContorolEnable(true);
                            return;
                        }

                        //SCANSNAP_MANAGERを予約開放する
                        Message.WriteDebugLog("ScanSnapManagerRelease() 前");
                        ScanSnapManagerRelease();
                        Message.WriteDebugLog("ScanSnapManagerRelease() 後");
                        System.Windows.Forms.Application.DoEvents();

                        // ScanSnap.ScanStart is given the extension settings, whose ScanningSide
                        // also decides which folder CardsDataDisplay reads the new images from.
                        ScanSnap scanSnap = new ScanSnap(mySAScanSnapExtensionIni); //==== ScanSnapのインスタンスを作成
                        Message.WriteDebugLog("ScanStart() 前");
                        bool bRet = scanSnap.ScanStart();                   //==== スキャン開始
                        Message.WriteDebugLog("ScanStart() 後");
                        System.Windows.Forms.Application.DoEvents();

                        if (bRet == true)
                        {	// 正常終了
                            Message.WriteDebugLog("ScanStart() = True");
                            // CardsDataDisplay returns false when more new files were found than
                            // CardsLimit allows. The files within the limit are still added and
                            // the rest are deleted, so the too-many message follows a partial
                            // success.
                            if (CardsDataDisplay() == true)
                            {
                                Message.WriteDebugLog("CardDataDisplay() = True");
                                System.Windows.Forms.Application.DoEvents();

                                pi.Close();
                                this.Activate();
                                Message.InfoMessage(ResourceMessages.MAIN_INFO_SCAN_SUCCEEDED);
                            }
                            else
                            {
                                Message.WriteDebugLog("CardDataDisplay() = False");
                                System.Windows.Forms.Application.DoEvents();

                                pi.Close();
                                this.Activate();
                                Message.ErrMessage(ResourceMessages.MAIN_WARN_CARDCOUNT_TOOMANY);
                            }
                        }
                        else
                        {	// スキャン処理自体でエラー発生
                            Message.WriteDebugLog("ScanStart() = False");

                            pi.Close();
                            this.Activate();
                            // エラーメッセージ表示は、ScanSnapClassの方でしている
                        }
                        // The window is enabled again on both the success and failure paths of
                        // ScanStart.
                        AllContorolEnable(true);
                    }
                    else
                    {	// SCANSNAP_MANAGER_NOTRUNNING
                        // No ScanSnap Manager window was found, so only an error is shown. The
                        // raw-file cleanup after this branch still runs.
                        Message.WriteDebugLog("ScanSnap Managerが起動していない");
                        Message.ErrMessage(ResourceMsgScanner.MAIN_ERR_SCANSNAP_NOTRUNNING);
                    }
                }
                else
                {	// ScanSnap 以外の場合
                    MessageWindow pi = new MessageWindow();
                    pi.Title = ResourceMessages.titleMainScanning;
                    pi.SetMessage(ResourceMessages.SCANAPP_PROGRESS_MAIN_SCANNING);
                    pi.Show();

                    AllContorolEnable(false);
                    System.Threading.Thread.Sleep(200);
                    System.Windows.Forms.Application.DoEvents();

                    // TWAIN receives this window's Win32 handle, obtained through
                    // WindowInteropHelper, along with the chosen scanner name.
                    IntPtr WND_Handle = new System.Windows.Interop.WindowInteropHelper(this).Handle;

                    TWAIN scanTWAIN = new TWAIN(myServiceIni);
                    System.Windows.Forms.Application.DoEvents();
                    bool bRet = scanTWAIN.ScanStart(WND_Handle, myScanner.Name);
                    System.Windows.Forms.Application.DoEvents();
                    if (bRet)
                    {
                        // The side TWAIN actually scanned is stored in ScanningSide.
                        // CardsDataDisplay, CanScanImageSend, IsImagesCheck and SendImage all use
                        // this value to choose between the single-sided and double-sided folders.
                        mySAScanSnapExtensionIni.ScanningSide = scanTWAIN.ScannerSurface;

                        if (CardsDataDisplay() == true)
                        {
                            System.Windows.Forms.Application.DoEvents();

                            pi.Close();
                            this.Activate();
                            Message.InfoMessage(ResourceMessages.MAIN_INFO_SCAN_SUCCEEDED);
                        }
                        else
                        {
                            System.Windows.Forms.Application.DoEvents();

                            pi.Close();
                            this.Activate();
                            Message.ErrMessage(ResourceMessages.MAIN_WARN_CARDCOUNT_TOOMANY);
                        }
                    }
                    else
                    {
                        // On TWAIN failure no cards are added, and the TWAIN object's ErrMessage
                        // is shown and logged.
                        pi.Close();
                        this.Activate();
                        Message.ErrMessage(scanTWAIN.ErrMessage);
                        Message.WriteLog("ScanStart() of TWAIN" + Environment.NewLine + scanTWAIN.ErrMessage, "ERR");
                    }
                    AllContorolEnable(true);
                }

                // スキャン機能に失敗しても、途中まで取り込んでいる場合があるので、
                // いったん成功・失敗に関わらず、スキャンしたファイルは削除する。
                Message.WriteDebugLog("スキャンした画像ファイルの削除開始");
                // スキャンした画像ファイルの削除
                ImageUtils.DeleteAllScanImage();
                // The files in the cards folders are not affected by this cleanup, so the listed
                // cards keep their images.
                Message.WriteDebugLog("スキャンした画像ファイルの削除完了");
            }
            else
            {	// スキャナを選択していない
                Message.WriteDebugLog("スキャナが選択されていない");
                Message.ErrMessage(ResourceMessages.MAIN_ERR_SCANNER_NOTSELECTED);
            }
        }

        /// <summary>
        /// Imports a folder of JPEG files as front-only cards. Every top-level *.jpg must load as
        /// an image, the getter is confirmed when shown, and the card limit is checked. The files
        /// are then copied into the cards folder under new numbers and shown as cards.
        /// </summary>
        private void btnSelectFolder_Click(object sender, RoutedEventArgs e)
        {
            // フォルダダイアログを表示し、取得対象となるリストイメージが格納されているフォルダを選択する
            var folderBrowserDialog1 = new Forms.FolderBrowserDialog();
            folderBrowserDialog1.ShowNewFolderButton = false;

            // Cancelling the folder dialog does nothing; the existing list and files stay.
            if (folderBrowserDialog1.ShowDialog() != Forms.DialogResult.OK)
            {
                // なにもしない
            }
            else
            {
                // 名刺画像保存用フォルダのパスを取得
                var myFilePath = new FilePath();

                // 選択したフォルダ内に、JPEGファイルが存在するかを確認する
                var myFolderFiles = Directory.GetFiles(folderBrowserDialog1.SelectedPath, "*.jpg", SearchOption.TopDirectoryOnly);
                // Each file is opened with Image.FromFile only to prove it is an image. The first
                // file that fails stops the import, shows its name, deletes every existing card
                // image and empties the list, so the existing cards are lost too.
                foreach (var filename in myFolderFiles)
                {   // jpg形式であってもJPEGファイルではない場合があるので、チェックする
                    try
                    {
                        var bmpTest = System.Drawing.Image.FromFile(filename);
                    }
                    catch (Exception exception)
                    {
                        Message.WriteLog("フォルダ選択で例外発生。例外 = " + exception.Message, "ERR");
                        string fn = Path.GetFileName(filename);
                        // 選択されたフォルダにファイル名.jpgのファイルがありました。\r\nJPEGファイルではありません。
                        this.ErrMessage = string.Format(ResourceMessages.MAIN_ERR_FOLDER_HAS_BAD_JPEG, fn, Environment.NewLine);
                        Message.ErrMessage(ErrMessage);

                        ImageUtils.DeleteAllImage();

                        wrapCardsList.Children.Clear();
                        txtCards.Text = "";
                        return;
                    }
                }

                // 受取人機能が画面表示の場合は、確認する。
                if (myServiceIni.GetterSelect == ConstData.IniFileConst.DISPLAY)
                {
                    // Same getter rule as the scan button: no getter stops the import, and
                    // answering No opens the getter dialog and returns.
                    if (myGetter.GetterName.Equals(""))
                    {
                        Message.ErrMessage(ResourceMsgCustomize.MAIN_ERR_SCAN_GETTERNOTSELECTED);
                        return;
                    }
                    else
                    {
                        MessageBoxResult getterConfirm = MessageBox.Show(
                            string.Format(ResourceMsgCustomize.GETTER_CONFIRM, myGetter.GetterName)
                            ,"確認", MessageBoxButton.YesNo, MessageBoxImage.Question);
                        if (getterConfirm == MessageBoxResult.No)
                        {
                            btnGetterSelect_Click(this, null);
                            return;
                        }
                    }
                }

                // スキャン名刺用格納フォルダをチェック
                CheckCardImageFolder();

                // The limit is checked against the cards already listed. A large folder can still
                // go past it, and then CardsDataDisplay drops the extra files and deletes them.
                if (txtCards.Text.Length > 0)
                {
                    if (Int32.Parse(txtCards.Text) >= myServiceIni.CardsLimit)
                    {	// スキャン済名刺が一定以上あるので、読み込まない
                        Message.ErrMessage(ResourceMessages.MAIN_WARN_CARDCOUNT_TOOMANY);
                        return;
                    }
                }

                // 処理を実行
                var subWindow = new MessageWindow();
                subWindow.Title = ResourceMessages.titleMainLoadingImages;
                subWindow.SetMessage(ResourceMsgCustomize.SCANAPP_PROGRESS_MAIN_LOADING_IMAGES);
                subWindow.Show();

                AllContorolEnable(false);
                System.Threading.Thread.Sleep(200);
                System.Windows.Forms.Application.DoEvents();

                // Scanフォルダ内の最新シーケンスを取得し、選択したフォルダ内のシーケンスを足し合わせる
                myScanner.CardSeqLatest = ImageCopy_SingleSurface(folderBrowserDialog1.SelectedPath);

                // シーケンス・ファイル名をもとに、表面のみのカードとカード情報を特定する
                mySAScanSnapExtensionIni.ScanningSide = ConstData.ScannerSurface.SINGLE_SURFACE;  // Front only.

                // Before display the side is forced to single-sided, so CardsDataDisplay reads
                // Scan_Cards_Folder, where the copies went, whatever side the last scan used.
                if (CardsDataDisplay() == true)
                {
                    System.Windows.Forms.Application.DoEvents();

                    subWindow.Close();
                    this.Activate();
                    Message.InfoMessage(ResourceMessages.MAIN_INFO_LOAD_IMAGE_SUCCEEDED);
                }
                else
                {
                    System.Windows.Forms.Application.DoEvents();

                    subWindow.Close();
                    this.Activate();
                    // A false result here means some imported files went past CardsLimit and were
                    // deleted. The cards within the limit stay listed.
                    Message.ErrMessage(ResourceMsgCustomize.MAIN_WARN_IMAGECOUNT_TOOMANY);
                }

                AllContorolEnable(true);
            }
        }

        /// <summary>
        /// 表面のみの画像取り込み。CardsXXXフォルダの画像をCards\ImportedFile_XXXX.jpgの形式でSrcフォルダからコピーする。
        /// </summary>
        /// <param name="srcFolder">コピー元となる取り込みファイルが入ったフォルダのパス</param>
        /// <returns>コピー後の最後のカード番号</returns>
        private int ImageCopy_SingleSurface(String srcFolder)
        {
            // Starts from the highest number already in the cards folder, so the imported files
            // continue after it. For example, if the sorted last file is X_0007.jpg, the first
            // import becomes ImportedFile_0008.jpg.
            int orgFileNo = 0;  // 前回の途中まで取り込んでいる最大のカード。

            var myFilePath = new FilePath();

            // 既にCardsフォルダにファイルが存在するかチェックする(元々のカードの番号
            string[] cardFiles = Directory.GetFiles(myFilePath.Scan_Cards_Folder, "*.jpg", SearchOption.TopDirectoryOnly);
            if (cardFiles.Length != 0)
            {	// 取込されてる名刺ファイルがあるとき
                // FileNoComparer sorts by the number after the first underscore, so 10 comes after
                // 9. Every file name in the folder must have that number, or int.Parse throws.
                System.Collections.IComparer comparer = new FileNoComparer();
                System.Array.Sort(cardFiles, comparer);
                string[] wkStrs = Path.GetFileNameWithoutExtension(cardFiles[cardFiles.Length - 1]).Split('_');
                orgFileNo = int.Parse(wkStrs[1]);
            }

            // 選択した画像の名称を変更して、Cardsフォルダにコピーする
            string[] srcFiles = Directory.GetFiles(srcFolder, "*.jpg", SearchOption.TopDirectoryOnly);
            int imgNo = orgFileNo;
            // Files are numbered in the order Directory.GetFiles returns them, which is not
            // guaranteed to be name order.
            foreach (var filename in srcFiles)
            {
                imgNo += 1;
                // Numbers are padded to four digits, so 8 gives 0008. Numbers above 9999 just get
                // more digits, and FileNoComparer still sorts them by value because it parses
                // them.
                string distFileName = myFilePath.Scan_Cards_Folder + @"\" + "ImportedFile_" + string.Format("{0:0000}", imgNo) + ".jpg";
                FileInfo finfo = new FileInfo(filename);
                // CopyTo with overwrite set to true replaces an existing target of the same name
                // instead of throwing.
                finfo.CopyTo(distFileName, true);
            }

            // Returns the last number used. When the source folder has no JPEG files, that is the
            // previous maximum unchanged, or 0 for an empty cards folder.
            return imgNo;
        }

        /// <summary>
        /// Keeps DisplayDate and the text in step and copies the date to every listed card. With no
        /// selection the text is reset from DisplayDate; with a selection DisplayDate follows it.
        /// The "u" format writes the date as yyyy-MM-dd HH:mm:ssZ.
        /// </summary>
        private void dpkCardExchangeDate_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            // カード交換日付が無効をチェック
            if (dpkCardExchangeDate.SelectedDate == null)
            {   // ユーザがカレンダーコントロールをクリックしなかった場合
                // 値をコントロールの表示日付で上書きする
                dpkCardExchangeDate.Text = dpkCardExchangeDate.DisplayDate.ToString("u");
            }
            else
            {   // クリックされた場合、選択された日付値に変更
                dpkCardExchangeDate.DisplayDate = (DateTime)dpkCardExchangeDate.SelectedDate;
            }

            // 選択した「カード交換日付」を下に表示されている各カードにも反映する。
            foreach (CardData dcard in wrapCardsList.Children)
            {
                // Every card's own date picker gets the main date, overwriting dates that were set
                // on individual cards.
                dcard.dpkCardExchangeDate.Text = dpkCardExchangeDate.DisplayDate.ToString("u");
            }
        }

        /// <summary>
        /// Moves the calendar view to the selected date when the drop-down opens.
        /// </summary>
        private void dpkCardExchangeDate_CalendarOpened(object sender, RoutedEventArgs e)
        {
            dpkCardExchangeDate.DisplayDate = (DateTime)dpkCardExchangeDate.SelectedDate;
        }

        /// <summary>
        /// Ticking the flag disables the date picker on the main window and on each card in the
        /// list. Cards added later get the flag through their CardData constructor.
        /// </summary>
        private void chkPastCardFlag_Checked(object sender, RoutedEventArgs e)
        {
            dpkCardExchangeDate.IsEnabled = false;

            // 全てのカードリストの「カード交換日付」入力不可とする。
            foreach (CardData dcard in wrapCardsList.Children)
            {
                dcard.dpkCardExchangeDate.IsEnabled = false;
            }
        }

        private void chkPastCardFlag_Unchecked(object sender, RoutedEventArgs e)
        {
            dpkCardExchangeDate.IsEnabled = true;

            // 全てのカードリストの「カード交換日付」入力可とする。
            foreach (CardData dcard in wrapCardsList.Children)
            {
                dcard.dpkCardExchangeDate.IsEnabled = true;
            }
        }

        /// <summary>
        /// Opens the bulk memo dialog only when cards are listed. Only when OKCancelFlg is 0 is the
        /// entered text written into every card's memo, replacing any memo already typed.
        /// </summary>
        private void btnMemoBulkInput_Click(object sender, RoutedEventArgs e)
        {
            if (IsScanData() == true)
            {
                MemoInputAll subWindow = new MemoInputAll(myServiceIni, myScanAppIni);
                subWindow.Owner = this;
                subWindow.ShowDialog();

                if (subWindow.OKCancelFlg == 0)
                {
                    foreach (CardData dcard in wrapCardsList.Children)
                    {
                        dcard.txtMemo.Text = subWindow.InputMemo;
                    }
                }
            }
        }

        /// <summary>
        /// Deletes every card image file and empties the list after confirmation. With no cards
        /// listed nothing happens.
        /// </summary>
        private void btnAllDelete_Click(object sender, RoutedEventArgs e)
        {
            if (IsScanData() == true)
            {   // 下に表示されている画像を全て削除する
                MessageBoxResult result = Message.WarningMessage(ResourceMessages.MAIN_WARN_DELETEALL_CONFIRM, MessageBoxButton.OKCancel);
                if (result == MessageBoxResult.OK)
                {
                    // 画像ファイルを削除
                    ImageUtils.DeleteAllImage();

                    wrapCardsList.Children.Clear();
                    txtCards.Text = "";
                }
            }
        }

        private void btnCampaignNameSelect_Click(object sender, RoutedEventArgs e)
        {
            CampaignNameSelect subWindow = new CampaignNameSelect(myServiceIni, myScanAppIni, myUser, myCampaignName);
            subWindow.Owner = this;
            subWindow.ShowDialog();

            // Null values from the dialog keep the stored campaign name fields, as in the other
            // Set*Info helpers.
            SetCampaignNameInfo(subWindow.CampaignNameID, subWindow.CampaignNameName);
        }

        private void btnCampaignNameClear_Click(object sender, RoutedEventArgs e)
        {
            SetCampaignNameInfo("", "");
        }

        /// <summary>
        /// Option checkboxes only inform the user what the option does. Each handler checks
        /// ActionMode, so defaults set by code while ActionMode is 0 do not open message boxes.
        /// </summary>
        private void chkEnglishMode_Checked(object sender, RoutedEventArgs e)
        {
            if (ActionMode == 1)
            {
                Message.InfoMessage(
                    string.Format(ResourceMessages.MAIN_INFO_OPTION_ENGLISHMODE_ON,
                                  Environment.NewLine));
            }
        }

        private void chkFreehandMemo_Checked(object sender, RoutedEventArgs e)
        {
            if (ActionMode == 1)
            {
                Message.InfoMessage(
                    string.Format(ResourceMessages.MAIN_INFO_OPTION_FREEHANDMEMO_ON,
                                  Environment.NewLine));
            }
        }

        private void chkJapaneseSide_Checked(object sender, RoutedEventArgs e)
        {
            if (ActionMode == 1)
            {
                Message.InfoMessage(
                    string.Format(ResourceMessages.MAIN_INFO_OPTION_JAPANESESIDE_ON,
                                  Environment.NewLine));
            }
        }

        private void chkBestEffort_Checked(object sender, RoutedEventArgs e)
        {
            if (ActionMode == 1)
            {
                Message.InfoMessage(
                    string.Format(ResourceMessages.MAIN_INFO_OPTION_BESTEFFORT_ON,
                                  Environment.NewLine));
            }
        }

        /// <summary>
        /// Unticking is reported only for best effort and digital mode; the other options have no
        /// unchecked handler here.
        /// </summary>
        private void chkBestEffort_Unchecked(object sender, RoutedEventArgs e)
        {
            if (ActionMode == 1)
            {
                Message.InfoMessage(
                    string.Format(ResourceMessages.MAIN_INFO_OPTION_BESTEFFORT_OFF,
                                  Environment.NewLine));
            }
        }

        private void chkDigitalMode_Checked(object sender, RoutedEventArgs e)
        {
            if (ActionMode == 1)
            {
                Message.InfoMessage(
                    string.Format(ResourceMessages.MAIN_INFO_OPTION_OCRMODE_ON,
                                  Environment.NewLine));
            }
        }

        private void chkDigitalMode_Unchecked(object sender, RoutedEventArgs e)
        {
            if (ActionMode == 1)
            {
                Message.InfoMessage(
                    string.Format(ResourceMessages.MAIN_INFO_OPTION_OCRMODE_OFF,
                                  Environment.NewLine));
            }
        }

        /// <summary>
        /// Checks and sends all listed cards. It trims and length-checks the list name, checks
        /// every memo against MemoMaxLen, runs a list name check for one provider, asks for
        /// confirmation, and then runs the file check, the owner check and SendImage with the
        /// window disabled. The progress panel is hidden at the end whatever the result.
        /// </summary>
        private void btnSendImage_Click(object sender, RoutedEventArgs e)
        {
            if (IsScanData() == false)
            {	// 一枚も名刺がスキャンされていなければ、処理をしない
                Message.ErrMessage(ResourceMessages.MAIN_ERR_NOIMG_TOSEND);
            }
            else
            {
                // リスト名が制限以上に長くないかチェック
                txtListName.Text = txtListName.Text.Trim();
                // An overlong list name stops the send and puts focus in the box; the text is not
                // shortened.
                if (txtListName.Text.Length > myServiceIni.ListNameMaxLen)
                {
                    string errMessage = string.Format(ResourceMessages.MAIN_WARN_LISTNAME_TOOLONG, myServiceIni.ListNameMaxLen);
                    Message.WarningMessage(errMessage, MessageBoxButton.OK);
                    txtListName.Focus();
                    return;
                }

                // メモ文字列が制限以上に長くないかチェック
                foreach (CardData dcard in wrapCardsList.Children)
                {
                    // The first memo longer than MemoMaxLen stops the send and puts focus in that
                    // card's memo box.
                    if (dcard.txtMemo.Text.Length > myServiceIni.MemoMaxLen)
                    {
                        string errMessage = string.Format(ResourceMessages.CARD_WARN_MEMO_TOOLONG, myServiceIni.MemoMaxLen);
                        Message.WarningMessage(errMessage, MessageBoxButton.OK);
                        dcard.txtMemo.Focus();
                        return;
                    }
                }

                // メニュー画面にてリスト名に使用できない文字が含まれているかチェックを実施。
                // INIFILE.INFで指定。当該の指定がない場合は、小文字を使用できないチェックを実施。
                if (myServiceIni.ServiceProvider == "DORBENIX")
                {
                    // Only for one ServiceProvider value is the list name passed to
                    // Customize.checkListName. A false result puts focus in the box and stops the
                    // send without a message from this method.
                    Customize objCustomize = new Customize(myScanAppIni);
                    if (!objCustomize.checkListName(txtListName.Text))
                    {
                        txtListName.Focus();
                        return;
                    }
                }

                MessageBoxResult result = Message.ConfirmMessage(string.Format(ResourceMessages.MAIN_WARN_SENDIMG_CONFIRM, Environment.NewLine), MessageBoxButton.OKCancel);
                if (result == MessageBoxResult.OK)
                {
                    // Disabling the window blocks new clicks while the send pumps messages through
                    // DoEvents to update the progress bar.
                    AllContorolEnable(false);

                    // The progress bar is reset to 0. CanScanImageSend adds 20, CanUserUsing adds
                    // 10, the first SendImage call adds 10, and the cards add 50 between them
                    // before the bar is set to 100.
                    ProgressInitilaize();

                    // If either check fails nothing is sent, and the images and list stay for
                    // another attempt.
                    if (CanScanImageSend() == true)
                    {	// 送ろうとしている画像がチェックのOK条件に合致する
                        if (CanUserUsing() == true)
                        {	// 指定されているユーザが使用可能
                            // SendImage(0, 0) marks a fresh send. Non-zero totals are used only by
                            // its own recursive calls for later lots.
                            SendImage(0, 0);
                        }
                    }

                    AllContorolEnable(true);
                }
            }

            if (stpProgress.Visibility == Visibility.Visible)
            {
                stpProgress.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// An empty text stands for zero cards. The scan and import limit checks parse txtCards
        /// only when it is not empty, and LotDataSet sends Cards 0 when it is empty.
        /// </summary>
        private void RefreshCardCount(Object obj, EventArgs arg)
        {
            int CardCount = wrapCardsList.Children.Count;

            if (CardCount == 0)
            {
                txtCards.Text = "";
            }
            else
            {
                txtCards.Text = CardCount.ToString();
            }
        }

        /// <summary>
        /// Reads the settings files in a fixed order and stops at the first one that fails. The
        /// while (true) loop with breaks serves as an early exit, and bRet becomes true only after
        /// every required read has succeeded.
        /// </summary>
        private bool ReadAllIniFile()
        {
            bool bRet = false;
            while (true)
            {
                bool bBuff = false;
                bBuff = myServiceIni.ReadServiceIni();
                if (!bBuff)
                {
                    break;
                }

                bBuff = myScanAppIni.ReadScanAppIni();
                if (!bBuff)
                {
                    break;
                }

                bBuff = myScanAppUserIni.ReadScanAppUserIni();
                if (!bBuff)
                {
                    break;
                }

                bBuff = myVersionIni.ReadVersionIni();
                if (!bBuff)
                {
                    break;
                }

                // ScanSnap Managerがインストールされていた場合は、当該設定を読み込む
                var subkey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\PfuSsMon.exe", false);
                // The extension settings are read only when the App Paths registry key opened
                // above exists. Without it mySAScanSnapExtensionIni is left unread and its missing
                // file is not an error.
                if (subkey != null)
                {
                    bBuff = mySAScanSnapExtensionIni.ReadSAScanSnapExtensionIni();
                    if (!bBuff)
                    {
                        break;
                    }
                }

                // この行まで来たら、ファイル読み込み完了している
                bRet = true;
                break;
            }
            return bRet;
        }

        /// <summary>
        /// 起動時の引数を取得するメソッド
        /// </summary>
        /// <returns>引数がない場合は空文字を返却</returns>
        private string GetArgumentCommand()
        {
            // Returns the first command-line argument, trimmed, or "" when there is none. Callers
            // compare it with case-sensitive Equals.
            string rtnCommand = "";

            Hashtable cmds = new Hashtable();
            int argNum = 0;
            foreach (string str in Environment.GetCommandLineArgs())
            {
                cmds[argNum] = str.Trim();
                argNum++;
            }
            // GetCommandLineArgs puts the program path at index 0, so argNum minus one is the
            // number of real arguments. For example, "app.exe /debug x" gives 2 and returns
            // "/debug".
            argNum--;
            if (argNum >= 1)
            {
                rtnCommand = cmds[1].ToString();
            }
            return rtnCommand;
        }

        private void SetImageSource()
        {
            // Each embedded bitmap is turned into a WPF ImageSource by
            // ImageUtils.Bitmap2ImageSource and assigned to the matching Image control. The clear
            // bitmap is used for both clear buttons.
            System.Drawing.Bitmap bmpBuff = new System.Drawing.Bitmap(ResourceImages.StartScanning);
            imgScanStart.Source = ImageUtils.Bitmap2ImageSource(bmpBuff);

            bmpBuff = new System.Drawing.Bitmap(ResourceImages.logout);
            imgLogout.Source = ImageUtils.Bitmap2ImageSource(bmpBuff);

            bmpBuff = new System.Drawing.Bitmap(ResourceImages.scanner);
            imgScanner.Source = ImageUtils.Bitmap2ImageSource(bmpBuff);

            bmpBuff = new System.Drawing.Bitmap(ResourceImages.settings);
            imgSettings.Source = ImageUtils.Bitmap2ImageSource(bmpBuff);

            bmpBuff = new System.Drawing.Bitmap(ResourceImages.CardOwner);
            imgCardOwner.Source = ImageUtils.Bitmap2ImageSource(bmpBuff);

            bmpBuff = new System.Drawing.Bitmap(ResourceImages.clear);
            imgClearCardOwner.Source = ImageUtils.Bitmap2ImageSource(bmpBuff);

            bmpBuff = new System.Drawing.Bitmap(ResourceImages.StartScanning);
            imgScanStart.Source = ImageUtils.Bitmap2ImageSource(bmpBuff);

            bmpBuff = new System.Drawing.Bitmap(ResourceImages.cards);
            imgCards.Source = ImageUtils.Bitmap2ImageSource(bmpBuff);

            bmpBuff = new System.Drawing.Bitmap(ResourceImages.DateExchanged);
            imgDateExchanged.Source = ImageUtils.Bitmap2ImageSource(bmpBuff);

            bmpBuff = new System.Drawing.Bitmap(ResourceImages.DateUnknown);
            imgDateUnknown.Source = ImageUtils.Bitmap2ImageSource(bmpBuff);

            bmpBuff = new System.Drawing.Bitmap(ResourceImages.BatchInputOfNote);
            imgBatchInputOfNote.Source = ImageUtils.Bitmap2ImageSource(bmpBuff);

            bmpBuff = new System.Drawing.Bitmap(ResourceImages.DeleteAll);
            imgDeleteAll.Source = ImageUtils.Bitmap2ImageSource(bmpBuff);

            bmpBuff = new System.Drawing.Bitmap(ResourceImages.ListName);
            imgListName.Source = ImageUtils.Bitmap2ImageSource(bmpBuff);

            bmpBuff = new System.Drawing.Bitmap(ResourceImages.options);
            imgOptions.Source = ImageUtils.Bitmap2ImageSource(bmpBuff);

            bmpBuff = new System.Drawing.Bitmap(ResourceImages.DigitizeFrontSide);
            imgDigitizeFrontSide.Source = ImageUtils.Bitmap2ImageSource(bmpBuff);

            bmpBuff = new System.Drawing.Bitmap(ResourceImages.DigitizeHardwrittenNotes);
            imgDigitizeHardwrittenNotes.Source = ImageUtils.Bitmap2ImageSource(bmpBuff);

            bmpBuff = new System.Drawing.Bitmap(ResourceImages.campaignname);
            imgCampaignName.Source = ImageUtils.Bitmap2ImageSource(bmpBuff);

            bmpBuff = new System.Drawing.Bitmap(ResourceImages.select);
            imgSelect.Source = ImageUtils.Bitmap2ImageSource(bmpBuff);

            bmpBuff = new System.Drawing.Bitmap(ResourceImages.clear);
            imgClearCampaignName.Source = ImageUtils.Bitmap2ImageSource(bmpBuff);

            bmpBuff = new System.Drawing.Bitmap(ResourceImages.SendImages);
            imgSendImages.Source = ImageUtils.Bitmap2ImageSource(bmpBuff);
        }

        /// <summary>
        /// Gives the button and label images fixed pixel sizes, plus small margins on three of
        /// them.
        /// </summary>
        private void SetImageSize()
        {
            imgScanStart.Width = 128;
            imgScanStart.Height = 40;

            imgLogout.Width = 55;
            imgLogout.Height = 40;

            imgScanner.Width = 55;
            imgScanner.Height = 40;

            imgSettings.Width = 55;
            imgSettings.Height = 40;

            imgCardOwner.Width = 128;
            imgCardOwner.Height = 40;

            imgClearCardOwner.Width = 50;
            imgClearCardOwner.Height = 26;

            imgScanStart.Width = 128;
            imgScanStart.Height = 40;

            imgCards.Width = 31;
            imgCards.Height = 10;

            imgDateExchanged.Width = 86;
            imgDateExchanged.Height = 12;

            imgDateUnknown.Width = 76;
            imgDateUnknown.Height = 9;

            imgBatchInputOfNote.Width = 130;
            imgBatchInputOfNote.Height = 26;

            imgDeleteAll.Width = 110;
            imgDeleteAll.Height = 26;

            imgDigitizeFrontSide.Width = 119;
            imgDigitizeFrontSide.Height = 12;

            imgDigitizeHardwrittenNotes.Width = 231;
            imgDigitizeHardwrittenNotes.Height = 12;

            imgSelect.Width = 50;
            imgSelect.Height = 26;

            imgClearCampaignName.Width = 50;
            imgClearCampaignName.Height = 26;

            imgSendImages.Width = 128;
            imgSendImages.Height = 40;

            imgCards.Margin = new Thickness(-6, 2, 0, 0);
            imgDateExchanged.Margin = new Thickness(8, 4, 0, 0);
            imgDateUnknown.Margin = new Thickness(0, 1, 0, 0);
        }

        private void WindowSetting()
        {
            // ウィンドウのタイトルを設定
            Title = myServiceIni.AppTitle;

            // 正味のバージョンを表記してもらう
            if (myServiceIni.ServiceName == "GarviRia")
            {
                // The version suffix is added only for one specific ServiceName value.
                // setWindowTitle and btnLogout_Click apply the same rule when they rebuild the
                // title.
                Title = Title + "  （ Ver " + myVersionIni.ScanAppVersion + " ）";
            }

            // ロゴ画像を表示
            BitmapImage bmi = new BitmapImage();
            FilePath myFilePath = new FilePath();
            // The logo is optional. When Logo.gif is not in the logo folder, imgServiceLogo keeps
            // whatever the XAML gave it.
            string logoFilePath = myFilePath.Scan_Logo_Folder + @"\" + "Logo.gif";

            if (File.Exists(logoFilePath))
            {
                bmi = ImageUtils.SetData(logoFilePath, false);
                imgServiceLogo.Source = bmi;
            }

            // カード交換日付を今日の日付に設定
            dpkCardExchangeDate.Text = dpkCardExchangeDate.DisplayDate.ToString("u");

            // ControlSetting runs after the date picker text is set to DisplayDate, which defaults
            // to today.
            ControlSetting();
        }

        /// <summary>
        /// Hides the controls the settings turn off and sizes the option row to fit what is still
        /// shown. It then loads the per-user defaults into the owner, the option checkboxes and the
        /// scanner.
        /// </summary>
        private void ControlSetting()
        {
            GridLengthConverter gridLengthConverter = new GridLengthConverter();

            if (myServiceIni.LoginUser == ConstData.IniFileConst.NON_DISPLAY)
            {	// ログアウトボタンを削除
                btnLogout.Visibility = Visibility.Collapsed;
            }

            if (myServiceIni.AutoLoginButton == ConstData.IniFileConst.NON_DISPLAY)
            {
                btnAutoLoginSetting.Visibility = Visibility.Collapsed;
            }

            if (myServiceIni.HelpURL.Length == 0)
            {
                btnHelp.Visibility = Visibility.Collapsed;
            }

            if (myServiceIni.UserSelect == ConstData.IniFileConst.NON_DISPLAY)
            {
                // Each hidden section also gets its row height and the height of its divider row
                // set to 0, so collapsing the canvases leaves no empty gap in the grid.
                rdfUser.Height = (GridLength)gridLengthConverter.ConvertFromString("0");
                rdfDown01.Height = (GridLength)gridLengthConverter.ConvertFromString("0");
                cvsUser.Visibility = Visibility.Collapsed;
                cvsDown01.Visibility = Visibility.Collapsed;
            }

            if (myServiceIni.CampaignSelect == ConstData.IniFileConst.NON_DISPLAY)
            {
                rdfCampaign.Height = (GridLength)gridLengthConverter.ConvertFromString("0");
                rdfDown02.Height = (GridLength)gridLengthConverter.ConvertFromString("0");
                cvsCampaign.Visibility = Visibility.Collapsed;
                cvsDown02.Visibility = Visibility.Collapsed;
            }

            if (myServiceIni.GetterSelect == ConstData.IniFileConst.NON_DISPLAY)
            {
                rdfGetter.Height = (GridLength)gridLengthConverter.ConvertFromString("0");
                rdfDown03.Height = (GridLength)gridLengthConverter.ConvertFromString("0");
                cvsGetter.Visibility = Visibility.Collapsed;
                cvsDown03.Visibility = Visibility.Collapsed;
            }

            if (myServiceIni.KubunSelect == ConstData.IniFileConst.NON_DISPLAY)
            {
                rdfKubun.Height = (GridLength)gridLengthConverter.ConvertFromString("0");
                rdfDown04.Height = (GridLength)gridLengthConverter.ConvertFromString("0");
                cvsKubun.Visibility = Visibility.Collapsed;
                cvsDown04.Visibility = Visibility.Collapsed;
            }

            if (myServiceIni.CategorySelect == ConstData.IniFileConst.NON_DISPLAY)
            {
                rdfCategory.Height = (GridLength)gridLengthConverter.ConvertFromString("0");
                rdfDown05.Height = (GridLength)gridLengthConverter.ConvertFromString("0");
                cvsCategory.Visibility = Visibility.Collapsed;
                cvsDown05.Visibility = Visibility.Collapsed;
            }

            // Hiding the card date also hides chkPastCardFlag. CardOldCheck can hide that checkbox
            // on its own as well.
            if (myServiceIni.CardDate == ConstData.IniFileConst.NON_DISPLAY)
            {
                lblCardExchangeDate.Visibility = Visibility.Collapsed;
                dpkCardExchangeDate.Visibility = Visibility.Collapsed;
                chkPastCardFlag.Visibility = Visibility.Collapsed;
            }

            if (myServiceIni.CardOldCheck == ConstData.IniFileConst.NON_DISPLAY)
            {
                chkPastCardFlag.Visibility = Visibility.Collapsed;
            }

            if (myServiceIni.CardMemo == ConstData.IniFileConst.NON_DISPLAY)
            {
                btnMemoBulkInput.Visibility = Visibility.Collapsed;
            }

            // The campaign name panel starts collapsed. login and AutoLogin show it when
            // myUser.CampaignNameVisible is DISPLAY.
            splCampaignName.Visibility = Visibility.Collapsed;
            if (myServiceIni.ListName == ConstData.IniFileConst.NON_DISPLAY)
            {
                splListName.Visibility = Visibility.Collapsed;
            }
            else
            {
                // With ListNameToKikkake ON, lblKikkake is shown in place of lblListName for the
                // same text box.
                if (myServiceIni.ListNameToKikkake == ConstData.IniFileConst.ON)
                {
                    lblListName.Visibility = Visibility.Collapsed;
                    lblKikkake.Visibility = Visibility.Visible;
                }
            }

            if (myServiceIni.FreehandMemo == ConstData.IniFileConst.NON_DISPLAY)
            {
                chkFreehandMemo.Visibility = Visibility.Collapsed;
            }

            // These four settings are compared with the string constants STR_*, while the other
            // settings above use the numeric constants.
            if (myServiceIni.EnglishMode == ConstData.IniFileConst.STR_NON_DISPLAY)
            {
                chkEnglishMode.Visibility = Visibility.Collapsed;
            }

            if (myServiceIni.JapaneseCheck == ConstData.IniFileConst.STR_NON_DISPLAY)
            {
                chkJapaneseSide.Visibility = Visibility.Collapsed;
            }

            if (myServiceIni.BestEffortCheck == ConstData.IniFileConst.STR_NON_DISPLAY)
            {
                chkBestEffort.Visibility = Visibility.Collapsed;
            }

            if (myServiceIni.SalesOnGoing == ConstData.IniFileConst.STR_NON_DISPLAY)
            {
                chkSalesOnGoing.Visibility = Visibility.Collapsed;
            }

            if (myServiceIni.DigitalMode == ConstData.IniFileConst.NON_DISPLAY)
            {
                chkDigitalMode.Visibility = Visibility.Collapsed;
            }

            if (myServiceIni.AutoShareCard == ConstData.IniFileConst.NON_DISPLAY)
            {
                chkOpenFlag.Visibility = Visibility.Collapsed;
            }

            // When none of the five first-row options is visible, the whole first option panel is
            // collapsed and lblOption_yobi is shown in its place.
            if (chkEnglishMode.Visibility == Visibility.Collapsed &&
                chkFreehandMemo.Visibility == Visibility.Collapsed &&
                chkJapaneseSide.Visibility == Visibility.Collapsed &&
                chkBestEffort.Visibility == Visibility.Collapsed &&
                chkSalesOnGoing.Visibility == Visibility.Collapsed)
            {
                splOption.Visibility = Visibility.Collapsed;
                lblOption_yobi.Visibility = Visibility.Visible;
            }

            if (chkDigitalMode.Visibility == Visibility.Collapsed &&
                chkOpenFlag.Visibility == Visibility.Collapsed)
            {
                splOption2.Visibility = Visibility.Collapsed;
            }

            // The option row height depends on which of the three panels are visible. For example,
            // list name and option panel 1 shown with panel 2 hidden gives 56; all three shown
            // gives 80; none shown gives 0.
            if (splListName.Visibility != Visibility.Collapsed)
            {	// リスト名を表示している場合
                if (splOption.Visibility != Visibility.Collapsed)
                {	// オプション１を表示している場合
                    if (splOption2.Visibility != Visibility.Collapsed)
                    {	// オプション２を表示している場合
                        rdfOption.Height = (GridLength)gridLengthConverter.ConvertFromString("80");
                    }
                    else
                    {	// オプション２を表示していない場合
                        rdfOption.Height = (GridLength)gridLengthConverter.ConvertFromString("56");
                    }
                }
                else
                {	// オプション１を表示していない場合
                    if (splOption2.Visibility != Visibility.Collapsed)
                    {	// オプション２を表示している場合
                        rdfOption.Height = (GridLength)gridLengthConverter.ConvertFromString("56");
                    }
                    else
                    {	// オプション２を表示していない場合
                        rdfOption.Height = (GridLength)gridLengthConverter.ConvertFromString("32");
                    }
                }
            }
            else
            {	// リスト名を表示していない場合
                if (splOption.Visibility != Visibility.Collapsed)
                {	// オプション１を表示している場合
                    if (splOption2.Visibility != Visibility.Collapsed)
                    {	// オプション２を表示している場合
                        rdfOption.Height = (GridLength)gridLengthConverter.ConvertFromString("56");
                    }
                    else
                    {	// オプション２を表示していない場合
                        rdfOption.Height = (GridLength)gridLengthConverter.ConvertFromString("30");
                    }
                }
                else
                {	// オプション１を表示していない場合
                    if (splOption2.Visibility != Visibility.Collapsed)
                    {	// オプション２を表示している場合
                        rdfOption.Height = (GridLength)gridLengthConverter.ConvertFromString("30");
                    }
                    else
                    {	// オプション２を表示していない場合
                        rdfOption.Height = (GridLength)gridLengthConverter.ConvertFromString("0");
                    }
                }
            }

            // When the user logs in every time, the default-user checkbox is hidden. Otherwise the
            // saved default owner is restored from the per-user settings, or the owner is cleared.
            if (myServiceIni.LoginUser == ConstData.IniFileConst.DISPLAY)
            {	// 毎回ログインする場合
                chkDefaultUser.Visibility = Visibility.Collapsed;
                imgDefaultUser.Visibility = Visibility.Collapsed;
            }
            else
            {
                if (myScanAppUserIni.DefaultUserFlag == ConstData.IniFileConst.ON)
                {	// デフォルトユーザとするチェックがされていた場合
                    chkDefaultUser.IsChecked = true;

                    SetUserInfo(myScanAppUserIni.DefaultUserID, myScanAppUserIni.DefaultUser, myScanAppUserIni.DefaultUserPostID);
                    // Message.owner_user_id is kept in step with the restored default owner, as
                    // btnOwnerSelect_Click does after a dialog choice.
                    Message.owner_user_id = myScanAppUserIni.DefaultUserID;
                }
                else
                {	// デフォルトユーザとするチェックがされていなかった場合
                    chkDefaultUser.IsChecked = false;

                    SetUserInfo("", "", "");
                }
            }

            // With ActionMode at 0, ticking the defaults below triggers the Checked handlers
            // without showing their messages.
            ActionMode = 0; // システムによる動き
            chkEnglishMode.IsChecked = false;
            if (myScanAppUserIni.DefaultJapaneseCheck == ConstData.IniFileConst.ON)
            {
                chkJapaneseSide.IsChecked = true;
            }
            else
            {
                chkJapaneseSide.IsChecked = false;
            }
            if (myScanAppUserIni.DefaultBestEffortCheck == ConstData.IniFileConst.ON)
            {
                chkBestEffort.IsChecked = true;
            }
            else
            {
                chkBestEffort.IsChecked = false;
            }
            chkSalesOnGoing.IsChecked = false;
            // DefaultOCR can only tick chkDigitalMode here. When it is OFF the checkbox keeps its
            // XAML state.
            if (myScanAppUserIni.DefaultOCR == ConstData.IniFileConst.ON)
            {
                chkDigitalMode.IsChecked = true;
            }

            // A saved default scanner is used straight away, so a scan can start without opening
            // the scanner dialog.
            if (!myScanAppUserIni.DefaultScanner.Equals(""))
            {
                myScanner.Name = myScanAppUserIni.DefaultScanner;
            }
        }

        /// <summary>
        /// For each argument, null keeps the stored field and an empty string clears it.
        /// Backslashes are replaced with a full-width dash only in txtUser; myUser.OwnerUserName
        /// keeps the original text.
        /// </summary>
        private void SetUserInfo(string userId, string userName, string divisionId)
        {
            if (divisionId != null)
            {
                myUser.OwnerDivisionId = divisionId;
            }

            if (userId != null)
            {
                myUser.OwnerUserId = userId;
            }

            if (userName != null)
            {
                myUser.OwnerUserName = userName;
            }

            string userName2 = myUser.OwnerUserName.Replace("\\", "－");

            txtUser.Text = userName2;
        }

        /// <summary>
        /// Same null rule as SetUserInfo. The text box shows the stored name, so passing null
        /// leaves the display unchanged.
        /// </summary>
        private void SetCampaignInfo(string campaignId, string campaignName)
        {
            if (campaignId != null)
            {
                myCampaign.CampaignId = campaignId;
            }

            if (campaignName != null)
            {
                myCampaign.CampaignName = campaignName;
            }

            txtCampaign.Text = myCampaign.CampaignName;
        }

        private void SetCampaignNameInfo(string campaignNameId, string campaignName)
        {
            if (campaignNameId != null)
            {
                myCampaignName.CampaignNameId = campaignNameId;
            }

            if (campaignName != null)
            {
                myCampaignName.CampaignNameName = campaignName;
            }

            txtCampaignName.Text = myCampaignName.CampaignNameName;
        }

        /// <summary>
        /// Same null rule. The getter name shown here is the one the scan and import confirmations
        /// use.
        /// </summary>
        private void SetGetterInfo(string getterId, string getterName)
        {
            if (getterId != null)
            {
                myGetter.GetterId = getterId;
            }

            if (getterName != null)
            {
                myGetter.GetterName = getterName;
            }

            txtGetter.Text = myGetter.GetterName;
        }

        private void SetKubunInfo(string kubunId, string kubunName)
        {
            if (kubunId != null)
            {
                myKubun.KubunId = kubunId;
            }

            if (kubunName != null)
            {
                myKubun.KubunName = kubunName;
            }

            txtKubun.Text = myKubun.KubunName;
        }

        private void SetCategoryInfo(string categoryId, string categoryName)
        {
            if (categoryId != null)
            {
                myCategory.CategoryId = categoryId;
            }

            if (categoryName != null)
            {
                myCategory.CategoryName = categoryName;
            }

            txtCategory.Text = myCategory.CategoryName;
        }

        /// <summary>
        /// Shows the modal login dialog, which fills myUser. Any result other than ActionMode 1
        /// ends the process. The sender becomes the owner, with the division appended for display,
        /// and the title and campaign name panel are then updated from the new login.
        /// </summary>
        private void login()
        {
            string userName = string.Empty;

            Login subWindow = new Login(myServiceIni, myScanAppIni, myScanAppUserIni, myUser);
            subWindow.Owner = this;
            subWindow.ShowDialog();

            if (subWindow.ActionMode != 1)
            {
                Environment.Exit(0);
            }

            userName = myUser.SenderUserName;

            // ユーザ名に利用権限文言を付加している場合があるのでユーザ名だけを表示するようにする
            //　利用権限文言はカスタマイズにより、[[[＊＊＊]]]の形でセットされる
            if (userName.IndexOf("[[[") >= 0 && userName.IndexOf("]]]") >= 0)
            {
                // Removes everything from the first "[[[" through the first "]]]". For "AB[[[x]]]"
                // the start is 2, the end index is 6, and 6 - 2 + 3 = 7 characters are removed,
                // leaving "AB". "]]]" must come after "[[[", or the count is negative and Remove
                // throws.
                userName = userName.Remove(userName.IndexOf("[[["), userName.IndexOf("]]]") - userName.IndexOf("[[[") + 3);
            }

            myUser.SenderUserName = userName;

            // The bracketed division name is added only to the displayed owner name;
            // myUser.SenderUserName keeps the plain name.
            if (myUser.SenderDivisionName.Length > 0)
            {
                userName = userName + Properties.Resources.RoundBracketLeft + myUser.SenderDivisionName + Properties.Resources.RoundBracketRight;
            }

            SetUserInfo(myUser.SenderUserId, userName, myUser.SenderDivisionId);

            // Message.sender_user_id is set from the login's sender ID.
            Message.sender_user_id = myUser.SenderUserId;

            //ユーザ名に$$が先頭付けてテナント名がドロップダウンで表示NG対応
            string tenantName = string.Empty;
            tenantName = myUser.SenderCompanyName;
            // A company name starting with "$$" loses those two characters, so "$$Abc" becomes
            // "Abc" and a name of exactly "$$" becomes empty.
            if ((tenantName.Length >= 2) && (tenantName.Substring(0, 2) == "$$"))
            {
                myUser.SenderCompanyName = tenantName.Substring(2, (tenantName.Length - 2));
            }

            // The title is built after the tag and "$$" cleanup, so it shows the cleaned names.
            setWindowTitle();

            if (myUser.CampaignNameVisible == ConstData.IniFileConst.DISPLAY)
            {
                splCampaignName.Visibility = Visibility.Visible;
                splListName.Margin = new Thickness(30, 0, 0, 0);
            }
            else
            {
                splCampaignName.Visibility = Visibility.Collapsed;
                splListName.Margin = new Thickness(0, 0, 0, 0);
            }
        }

        /// <summary>
        /// Logs in with the ID and password stored in the per-user settings. Every login and sender
        /// field of myUser is cleared first, so values from an earlier login cannot reach the title
        /// or the send.
        /// </summary>
        private void AutoLogin()
        {
            string userName = string.Empty;

            myUser.LoginCompanyId = string.Empty;
            myUser.LoginId = string.Empty;
            myUser.LoginPassword = string.Empty;
            myUser.SenderCompanyId = string.Empty;
            myUser.SenderCompanyName = string.Empty;
            myUser.SenderDivisionId = string.Empty;
            myUser.SenderDivisionName = string.Empty;
            myUser.SenderUserId = string.Empty;
            myUser.SenderUserName = string.Empty;

            int ret = 0;

            myUser.LoginId = myScanAppUserIni.UserID;
            myUser.LoginPassword = myScanAppUserIni.Password;

            MessageWindow pi = new MessageWindow();
            pi.Title = ResourceMessages.titleLoginauthRunning;
            pi.SetMessage(ResourceMessages.SCANAPP_PROGRESS_LOGINAUTH_RUNNING);
            pi.Show();
            System.Windows.Forms.Application.DoEvents();

            HTTPSCommunications objHTTPS = new HTTPSCommunications();
            ret = objHTTPS.ServiceUserLoginAPIPost(myServiceIni, myScanAppIni, myUser);

            this.Activate();

            pi.Close();

            // Result 2 opens the login dialog, which can end the process. Other failures are shown
            // and logged, but the method still goes on to build the title and owner from whatever
            // myUser holds, which can be the cleared values.
            if (ret == 0)
            {
                //既知: 特に処理はないが、処理分岐の都合上、空記述
            }
            else if (ret == 2)
            {
                // ログインID、パスワードが合致しなかった場合（ユーザー認証）：再度ログインを行う
                Message.InfoMessage(ResourceMessages.LOGIN_INFO_AUTH_DENIED);
                login();
            }
            else
            {
                // サーバ側のエラー
                Message.ErrMessage(objHTTPS.ErrMessage);
                Message.WriteLog("Login API apiResult = " + ret + Environment.NewLine + objHTTPS.ErrMessage, "ERR");
            }

            //ユーザ名に$$が先頭付けてテナント名がドロップダウンで表示NG対応
            string tenantName = string.Empty;
            tenantName = myUser.SenderCompanyName;
            if ((tenantName.Length >= 2) && (tenantName.Substring(0, 2) == "$$"))
            {
                myUser.SenderCompanyName = tenantName.Substring(2, (tenantName.Length - 2));
            }

            setWindowTitle();

            // With AutoLoginClearUser OFF the logged-in sender becomes the owner, as in login.
            // Otherwise the owner is cleared and has to be chosen through the owner dialog.
            if (myServiceIni.AutoLoginClearUser == ConstData.IniFileConst.OFF)
            {   // オートログイン時にログインした人を送信者として扱う場合
                userName = myUser.SenderUserName;
                if (myUser.SenderDivisionName.Length > 0)
                {
                    userName = userName + Properties.Resources.RoundBracketLeft + myUser.SenderDivisionName + Properties.Resources.RoundBracketRight;
                }

                SetUserInfo(myUser.SenderUserId, userName, myUser.SenderDivisionId);

                Message.sender_user_id = myUser.SenderUserId;
            }
            else
            {
                //送信者をクリア
                SetUserInfo("", "", "");
            }

            // The campaign name panel follows myUser.CampaignNameVisible here as it does in login.
            if (myUser.CampaignNameVisible == ConstData.IniFileConst.DISPLAY)
            {
                splCampaignName.Visibility = Visibility.Visible;
                splListName.Margin = new Thickness(30, 0, 0, 0);
            }
            else
            {
                splCampaignName.Visibility = Visibility.Collapsed;
                splListName.Margin = new Thickness(0, 0, 0, 0);
            }
        }

        /// <summary>
        /// Builds AppTitle followed by " -" and whichever of company, user and bracketed login ID
        /// are not empty. For example, company "A", user "B" and login "c" give AppTitle + " - A B"
        /// + "c" in brackets. With all three empty the title is AppTitle alone.
        /// </summary>
        private void setWindowTitle()
        {
            string title = string.Empty;

            if (myUser.SenderCompanyName.Length > 0 || myUser.SenderUserName.Length > 0 || myUser.LoginId.Length > 0)
            {
                title += " -";
                if (myUser.SenderCompanyName.Length > 0)
                {
                    title = title + " " + myUser.SenderCompanyName;
                }
                if (myUser.SenderUserName.Length > 0)
                {
                    title = title + " " + myUser.SenderUserName;
                }
                if (myUser.LoginId.Length > 0)
                {
                    title = title + Properties.Resources.RoundBracketLeft + myUser.LoginId + Properties.Resources.RoundBracketRight;
                }
            }

            Title = myServiceIni.AppTitle + title;

            if (myServiceIni.ServiceName == "GarviRia")
            {
                Title = Title + "  （ Ver " + myVersionIni.ScanAppVersion + " ）";
            }
        }

        /// <summary>
        /// Reads ocr_mode and share from a [[[...]]] tag in SenderUserName and sets chkDigitalMode
        /// and chkOpenFlag. Both start enabled and checked, and then particular values disable or
        /// untick them. For example, "[[[ocr_mode=4,share=2]]]" disables and unticks digital mode,
        /// and leaves the open flag enabled but unticked.
        /// </summary>
        private void ControlSettingByUserInfo()
        {
            string buf = myUser.SenderUserName;
            if (buf.IndexOf("[[[") >= 0 && buf.IndexOf("]]]") >= 0)
            {
                // 文字列から利用権限情報を切り出し
                string ocr = string.Empty;
                int ocrVal = 0;
                int shareVal = 0;
                // The substring runs from "[[[" up to but not including "]]]". With "[[[" removed,
                // only the key=value pairs remain, for example "ocr_mode=4,share=2".
                ocr = buf.Substring(buf.IndexOf("[[["), buf.IndexOf("]]]") - buf.IndexOf("[[["));
                ocr = ocr.Replace("[[[", "");
                string[] vals = ocr.Split(',');
                for (int i = 0; i < vals.Length; i++)
                {
                    string[] vals2 = vals[i].Split('=');
                    // Keys are matched by prefix through IndexOf == 0, and unknown keys are
                    // ignored. A matching part must contain "=" followed by an integer, or the
                    // index or int.Parse throws.
                    if (vals2[0].IndexOf("ocr_mode") == 0)
                    {
                        ocrVal = int.Parse(vals2[1]);
                    }
                    else if (vals2[0].IndexOf("share") == 0)
                    {
                        shareVal = int.Parse(vals2[1]);
                    }
                }

                // ActionMode 0 keeps the checkbox changes below from opening option messages.
                ActionMode = 0; // システムによる動き

                chkDigitalMode.IsEnabled = true;
                chkDigitalMode.IsChecked = true;

                if (ocrVal == 3 || ocrVal == 4)
                {
                    // 画面・画像送信 アウトプット画面非表示
                    // チェックボックスを押せない状態とする
                    chkDigitalMode.IsEnabled = false;
                }
                if (ocrVal == 2 || ocrVal == 4)
                {
                    // 送信時チェックOFF
                    chkDigitalMode.IsChecked = false;
                }

                chkOpenFlag.IsEnabled = true;
                chkOpenFlag.IsChecked = true;
                if (shareVal == 3)
                {
                    // チェックボックスを押せない状態とする
                    chkOpenFlag.IsEnabled = false;
                }
                if (shareVal == 2)
                {
                    // 送信時チェックOFF
                    chkOpenFlag.IsChecked = false;
                }
            }
        }

        /// <summary>
        /// Copies the current form state into the per-user settings and writes them. When the
        /// service setting is STR_ALWAYS, the Japanese and best-effort defaults are saved as ON
        /// even if the checkbox is unticked.
        /// </summary>
        public void WriteScanAppUserIni()
        {
            // The saved default owner is the current owner fields of myUser. Unticking the box
            // clears all three saved fields.
            if (chkDefaultUser.IsChecked == true)
            {	// デフォルトユーザとしてチェックされている場合
                myScanAppUserIni.DefaultUserFlag = ConstData.IniFileConst.ON;
                myScanAppUserIni.DefaultUserID = myUser.OwnerUserId;
                myScanAppUserIni.DefaultUserPostID = myUser.OwnerDivisionId;
                myScanAppUserIni.DefaultUser = myUser.OwnerUserName;
            }
            else
            {	// デフォルトユーザとしてチェックされていない場合
                myScanAppUserIni.DefaultUserFlag = ConstData.IniFileConst.OFF;
                myScanAppUserIni.DefaultUserID = "";
                myScanAppUserIni.DefaultUserPostID = "";
                myScanAppUserIni.DefaultUser = "";
            }

            if (chkJapaneseSide.IsChecked == true)
            {
                myScanAppUserIni.DefaultJapaneseCheck = ConstData.IniFileConst.ON;
            }
            else
            {
                myScanAppUserIni.DefaultJapaneseCheck = ConstData.IniFileConst.OFF;
            }
            if (myServiceIni.JapaneseCheck == ConstData.IniFileConst.STR_ALWAYS)
            {
                myScanAppUserIni.DefaultJapaneseCheck = ConstData.IniFileConst.ON;
            }

            if (chkBestEffort.IsChecked == true)
            {
                myScanAppUserIni.DefaultBestEffortCheck = ConstData.IniFileConst.ON;
            }
            else
            {
                myScanAppUserIni.DefaultBestEffortCheck = ConstData.IniFileConst.OFF;
            }
            if (myServiceIni.BestEffortCheck == ConstData.IniFileConst.STR_ALWAYS)
            {
                myScanAppUserIni.DefaultBestEffortCheck = ConstData.IniFileConst.ON;
            }

            if (chkDigitalMode.IsChecked == true)
            {
                myScanAppUserIni.DefaultOCR = ConstData.IniFileConst.ON;
            }
            else
            {
                myScanAppUserIni.DefaultOCR = ConstData.IniFileConst.OFF;
            }

            // The current scanner name is saved even when it is null or empty; ControlSetting
            // restores it at the next start only if it is non-empty.
            myScanAppUserIni.DefaultScanner = myScanner.Name;

            myScanAppUserIni.WriteScanAppUserIni(false);    // リリース版は常に false で使用する事
        }

        private bool IsScanData()
        {
            bool bRet = true;

            // スキャンされた名刺があるかをチェック
            if (wrapCardsList.Children.Count == 0)
            {
                bRet = false;
            }

            return bRet;
        }
        
        // スキャン名刺用格納フォルダをチェック
        private void CheckCardImageFolder()
        {
            // Creates the per-user folder, then Scan_Cards_Folder, Scan_Cards_Omote_Folder and
            // Scan_Cards_Ura_Folder if they are missing. Directory.CreateDirectory also creates
            // any missing parent directories.
            FilePath myFilePath = new FilePath();
            FilePathUnique uniqueFile = new FilePathUnique();

            if (!Directory.Exists(uniqueFile.ScanApp_User_Folder))
            {
                Directory.CreateDirectory(uniqueFile.ScanApp_User_Folder);
            }

            if (!Directory.Exists(myFilePath.Scan_Cards_Folder))
            {
                Directory.CreateDirectory(myFilePath.Scan_Cards_Folder);
            }

            if (!Directory.Exists(myFilePath.Scan_Cards_Omote_Folder))
            {
                Directory.CreateDirectory(myFilePath.Scan_Cards_Omote_Folder);
            }

            if (!Directory.Exists(myFilePath.Scan_Cards_Ura_Folder))
            {
                Directory.CreateDirectory(myFilePath.Scan_Cards_Ura_Folder);
            }
        }

        // コントロールを有効・無効を切り替える
        private void AllContorolEnable(bool res)
        {
            // Setting IsEnabled on the window disables or enables every child control through
            // WPF's IsEnabled inheritance, so this one assignment blocks or restores all input.
            this.IsEnabled = res;
        }

        /// <summary>
        /// Calls the native reserve and maps its status: 0 leaves ErrMessage empty, 1 and 2 get
        /// formatted messages with the code and a line break, and any other value gets a generic
        /// message with the code. The status is returned unchanged.
        /// </summary>
        private int ScanSnapManagerReserve()
        {
            SendMsgResult = ScanSnapReserve();  // SCANSNAP_MANAGERに対して、SCANSNAP_MANAGERを予約された状態にする。

            ErrMessage = string.Empty;

            switch (SendMsgResult)
            {
                case 0:     // Successfully completed
                    break;
                case 1:     // Error (command messages could not be sent to ScanSnap Manager.) (-01)
                    ErrMessage = string.Format(ResourceMsgScanner.SCANSNAP_ERR_RESERVE_ERR1, SendMsgResult, Environment.NewLine);
                    break;
                case 2:     // Error (ScanSnap Manager could not be activated.) (-02)
                    ErrMessage = string.Format(ResourceMsgScanner.SCANSNAP_ERR_RESERVE_ERR2, SendMsgResult, Environment.NewLine);
                    break;
                default:
                    ErrMessage = string.Format(ResourceMsgScanner.SCANSNAP_ERR_RESERVE_ERR99, SendMsgResult);
                    break;
            }

            return SendMsgResult;
        }

        /// <summary>
        /// Starts a two-sided or one-sided scan according to ScanningSide and maps the status to
        /// ErrMessage. The caller treats any non-zero return as failure and shows this message.
        /// </summary>
        public int ScanSnapManagerStartScan()
        {
            switch (mySAScanSnapExtensionIni.ScanningSide)
            {
                case ConstData.ScannerSurface.DOUBLE_SURFACE:     // Scan both sides,
                    SendMsgResult = ScanSnapStartScanBothSide();            // SCANSNAP_MANAGERに対して、読み取りを開始させる。
                    break;
                case ConstData.ScannerSurface.SINGLE_SURFACE:     // Scan one side
                    SendMsgResult = ScanSnapStartScanOneSide();
                    break;
            }

            ErrMessage = string.Empty;

            switch (SendMsgResult)
            {
                case 0:     // Notification of successful scan completion
                    break;
                case 1:     // Error (command messages could not be sent to ScanSnap Manager.)  (-01)
                    ErrMessage = string.Format(ResourceMsgScanner.SCANSNAP_ERR_STARTSCAN_ERR1, SendMsgResult, Environment.NewLine);
                    break;
                case 5:     // Error (ScanSnap Manager could not be activated.)  (-05)
                    ErrMessage = ResourceMsgScanner.SCANSNAP_ERR_STARTSCAN_ERR5;
                    break;
                case 6:     // Scan error - Notification of paper jam occurred while capturing images (-06)
                    ErrMessage = string.Format(ResourceMsgScanner.SCANSNAP_ERR_STARTSCAN_ERR6, SendMsgResult);
                    break;
                default:
                    ErrMessage = string.Format(ResourceMsgScanner.SCANSNAP_ERR_STARTSCAN_ERR99, SendMsgResult);
                    break;
            }

            return SendMsgResult;
        }

        /// <summary>
        /// Calls the native release and maps its status the same way. Codes 4 and 5 have their own
        /// messages here, and code 5 uses a fixed text without the code.
        /// </summary>
        private int ScanSnapManagerRelease()
        {
            SendMsgResult = ScanSnapRelease();   // SCANSNAP_MANAGERを予約開放する

            ErrMessage = string.Empty;

            switch (SendMsgResult)
            {
                case 0:     // Successfully completed
                    break;
                case 1:     // Error (command messages could not be sent to ScanSnap Manager.) (-01)
                    ErrMessage = string.Format(ResourceMsgScanner.SCANSNAP_ERR_RELEASE_ERR1, SendMsgResult, Environment.NewLine);
                    break;
                case 2:     // Error (ScanSnap Manager could not be activated.) (-02)
                    ErrMessage = string.Format(ResourceMsgScanner.SCANSNAP_ERR_RELEASE_ERR2, SendMsgResult, Environment.NewLine);
                    break;
                case 4:     // Error (ScanSnap Manager was not reserved with ScanSnapReserve command.) (-04)
                    ErrMessage = string.Format(ResourceMsgScanner.SCANSNAP_ERR_RELEASE_ERR4, SendMsgResult, Environment.NewLine);
                    break;
                case 5:     // Scan error (-05)
                    ErrMessage = ResourceMsgScanner.SCANSNAP_ERR_RELEASE_ERR5;
                    break;
                default:
                    ErrMessage = string.Format(ResourceMsgScanner.SCANSNAP_ERR_RELEASE_ERR99, SendMsgResult);
                    break;
            }

            return SendMsgResult;
        }

        /// <summary>
        /// Adds as cards only the image files numbered above the highest number already listed, so
        /// calling it after each scan or import picks up just the new files. A running position
        /// over all sorted folder files caps the list at CardsLimit and deletes files beyond it.
        /// For example, with limit 100, files 1 to 60 listed and 61 to 110 new, files 61 to 100 are
        /// added, 101 to 110 are deleted, and false is returned.
        /// </summary>
        private bool CardsDataDisplay()
        {
            bool ret = true;

            // 直近のスキャンによって取得されたカードファイルのパスを全てを読みだして、カードリストに追加する
            FilePath myFilePath = new FilePath();
            string cardsPath = "";
            // The single-sided path reads Scan_Cards_Folder, used by front-only scans and imports,
            // and the double-sided path reads Scan_Cards_Omote_Folder.
            if (mySAScanSnapExtensionIni.ScanningSide == ConstData.ScannerSurface.SINGLE_SURFACE)
            {	// 表面のみの場合
                cardsPath = myFilePath.Scan_Cards_Folder;
            }
            else if (mySAScanSnapExtensionIni.ScanningSide == ConstData.ScannerSurface.DOUBLE_SURFACE)
            {	// 表面・裏面の場合
                cardsPath = myFilePath.Scan_Cards_Omote_Folder;
            }

            string[] myFolderFiles = Directory.GetFiles(cardsPath, "*.jpg", SearchOption.TopDirectoryOnly);
            if (myFolderFiles.Length != 0)
            {	// 名刺の取り込みが成功している場合
                int idx = 0;
                int maxFileOrgNo = 0;
                // The cut-off is the highest number among the listed cards' CardsOmoteFilePath
                // values, or 0 when the list is empty, so every file in the folder then counts as
                // new.
                string[] strsCardFilePath = new string[wrapCardsList.Children.Count];
                string[] wkStrs = new string[2];
                foreach (CardData tmpCard in wrapCardsList.Children)
                {
                    strsCardFilePath[idx] = tmpCard.CardsOmoteFilePath;
                    idx += 1;
                }
                System.Collections.IComparer comparer = new FileNoComparer();
                if (strsCardFilePath.Length != 0)
                {
                    System.Array.Sort(strsCardFilePath, comparer);
                    wkStrs = Path.GetFileNameWithoutExtension(strsCardFilePath[strsCardFilePath.Length - 1]).Split('_');
                    maxFileOrgNo = int.Parse(wkStrs[1]);
                }

                idx = 0;
                string[] strsTmpCardFilePath = new string[myFolderFiles.Length];
                foreach (var filename in myFolderFiles)
                {
                    strsTmpCardFilePath[idx] = filename;
                    idx += 1;
                }

                if (strsTmpCardFilePath.Length != 0)
                {
                    // Sorting the folder files by number makes the positions counted below follow
                    // the file numbers, so the cards that go past the limit are the ones with the
                    // highest numbers.
                    System.Array.Sort(strsTmpCardFilePath, comparer);
                }

                int newFileCounter = 0;
                foreach (var filename in strsTmpCardFilePath)
                {
                    newFileCounter += 1;
                    wkStrs = Path.GetFileNameWithoutExtension(filename).Split('_');
                    int fileNo = int.Parse(wkStrs[1]);
                    if (fileNo > maxFileOrgNo)
                    {
                        // newFileCounter counts every file in the folder, including those already
                        // listed, so the limit applies to the folder's total and not just to this
                        // batch.
                        if (newFileCounter <= myServiceIni.CardsLimit)
                        {
                            // The exchange date is the first ten characters of the "u" form with
                            // dashes replaced by slashes, so yyyy-MM-dd becomes yyyy/MM/dd. New
                            // cards also take the current past-card flag.
                            CardData myCard = new CardData(filename, chkPastCardFlag.IsChecked.Value, dpkCardExchangeDate.DisplayDate.ToString("u").Substring(0, 10).Replace('-', '/'), false, myServiceIni, myScanAppIni);
                            wrapCardsList.Children.Add(myCard);
                            ret = true;
                        }
                        else
                        {   // 上限枚数を超えた分はカードリストに追加しない
                            if (mySAScanSnapExtensionIni.ScanningSide == ConstData.ScannerSurface.SINGLE_SURFACE)
                            {	// 表面のみの場合
                                ImageUtils.DeleteImageFile(filename);
                                //ファイル削除
                            }
                            else if (mySAScanSnapExtensionIni.ScanningSide == ConstData.ScannerSurface.DOUBLE_SURFACE)
                            {	// 表面・裏面の場合
                                // For double-sided scans the back image with the same file name in
                                // Scan_Cards_Ura_Folder is deleted as well, so the two folders
                                // stay the same size for CanScanImageSend.
                                ImageUtils.DeleteImageFile(filename);
                                //ファイル削除
                                string fname = Path.GetFileName(filename);
                                //ファイル削除(裏)
                                string filenameUra = myFilePath.Scan_Cards_Ura_Folder + @"\" + fname;
                                ImageUtils.DeleteImageFile(filenameUra);
                            }

                            ret = false;
                        }
                    }
                }

                // The count is updated at once here instead of waiting for the next timer tick.
                txtCards.Text = wrapCardsList.Children.Count.ToString();
            }
            else
            {	// 名刺の取り込みが失敗している場合
                // An empty folder counts as success with zero cards, so the caller reports a
                // successful scan with nothing added.
                ret = true; //0枚カード処理
            }

            Forms.Application.DoEvents();

            return ret;
        }

        /// <summary>
        /// Rebuilds the list after the first cardCountInLot cards were sent and their files
        /// deleted. It saves the date, memo and reverse flag of the remaining cards by position,
        /// clears the list, rereads the folder in number order and recreates the cards, giving the
        /// i-th file the i-th saved values. This pairing relies on the remaining files sorting in
        /// the same order as their cards were listed.
        /// </summary>
        private bool CardsDataRefresh(int cardCountInLot, int cardCountRest)
        {
            bool ret = true;
            int cardsCounter = 0;

            DateTime[] oldCardExchangeDate = new DateTime[wrapCardsList.Children.Count];
            string[] oldMemo = new string[wrapCardsList.Children.Count];
            bool[] oldReverseFlag = new bool[wrapCardsList.Children.Count];
            foreach (CardData tmpCard in wrapCardsList.Children)
            {
                cardsCounter += 1;
                // Cards within the sent lot are skipped. With 7 cards and a lot of 5, cards 6 and
                // 7 are saved at index 0 and 1. The date is cut to the day and rebuilt at 00:00,
                // so any time of day is dropped.
                if (cardsCounter <= cardCountInLot)
                {	// 既にサーバに送った名刺はスキップする
                    continue;
                }
                // 残りの名刺を覚えておく
                oldCardExchangeDate[cardsCounter - cardCountInLot - 1] = DateTime.Parse(tmpCard.dpkCardExchangeDate.DisplayDate.ToString("u").Substring(0, 10) + " 00:00");
                oldMemo[cardsCounter - cardCountInLot - 1] = tmpCard.txtMemo.Text;
                oldReverseFlag[cardsCounter - cardCountInLot - 1] = tmpCard.CardReverseFlag;
            }

            // カードリストを消去する
            wrapCardsList.Children.Clear();

            // 残りの名刺を戻す
            FilePath myFilePath = new FilePath();
            string cardsPath = "";
            if (mySAScanSnapExtensionIni.ScanningSide == ConstData.ScannerSurface.SINGLE_SURFACE)
            {	// 表面のみの場合
                cardsPath = myFilePath.Scan_Cards_Folder;
            }
            else if (mySAScanSnapExtensionIni.ScanningSide == ConstData.ScannerSurface.DOUBLE_SURFACE)
            {	// 表面・裏面の場合
                cardsPath = myFilePath.Scan_Cards_Omote_Folder;
            }

            string[] myFolderFiles = Directory.GetFiles(cardsPath, "*.jpg", SearchOption.TopDirectoryOnly);
            cardsCounter = 0;
            if (myFolderFiles.Length != 0)
            {	// 名刺の取り込みが成功している場合
                string[] strsTmpCardFilePath = new string[myFolderFiles.Length];
                foreach (var filename in myFolderFiles)
                {
                    strsTmpCardFilePath[cardsCounter] = filename;
                    cardsCounter += 1;
                }

                if (strsTmpCardFilePath.Length != 0)
                {
                    System.Collections.IComparer comparer = new FileNoComparer();
                    System.Array.Sort(strsTmpCardFilePath, comparer);
                }

                cardsCounter = 0;
                foreach (var filename in strsTmpCardFilePath)
                {
                    string arrFileName = filename;
                    if (oldReverseFlag[cardsCounter] == true)
                    {	// 裏面にする場合は、ファイル名の参照先を変える
                        // A card saved as reversed gets its path switched from
                        // Scan_Cards_Omote_Folder to Scan_Cards_Ura_Folder by a plain string
                        // replace on the path.
                        arrFileName = filename.Replace(myFilePath.Scan_Cards_Omote_Folder, myFilePath.Scan_Cards_Ura_Folder);
                    }
                    CardData myCard = new CardData(arrFileName, chkPastCardFlag.IsChecked.Value, oldCardExchangeDate[cardsCounter].ToString(), oldReverseFlag[cardsCounter], myServiceIni, myScanAppIni);
                    wrapCardsList.Children.Add(myCard);
                    // The memo is restored after the card is added, because CardData's constructor
                    // takes no memo.
                    myCard.txtMemo.Text = oldMemo[cardsCounter];

                    cardsCounter += 1;

                    ret = true;
                }
                txtCards.Text = wrapCardsList.Children.Count.ToString();
            }

            // Returns false when the number of files found differs from cardCountRest. For
            // example, 2 cards expected but 3 files present fails, and the caller shows a count
            // mismatch and stops sending.
            if (cardsCounter != cardCountRest)
            {
                ret = false;
            }

            Forms.Application.DoEvents();

            return ret;
        }

        private void ProgressInitilaize()
        {
            lblProgressMessage.Content = "";
            pgbSendImage.Value = 0;
            stpProgress.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Checks that the image files on disk match the listed cards before anything is sent. The
        /// counts must equal the list count, in both folders for double-sided scans, and then each
        /// folder must pass IsImagesCheck. A ScanningSide that is neither constant skips every
        /// check and returns true.
        /// </summary>
        private bool CanScanImageSend()
        {
            bool bRet = true;
            FilePath myFilePath = new FilePath();

            lblProgressMessage.Content = ResourceMessages.LABEL_PROGRESS_SCANIMAGE_CHECK;
            Forms.Application.DoEvents();

            if (mySAScanSnapExtensionIni.ScanningSide == ConstData.ScannerSurface.SINGLE_SURFACE)
            {	// 表面のみの場合
                int listCardCount = wrapCardsList.Children.Count;

                int scanFolderCardFileCount = Directory.GetFiles(myFilePath.Scan_Cards_Folder, "*.jpg", SearchOption.TopDirectoryOnly).Length;
                // A mismatch means files and cards are out of step, for example after files were
                // changed outside the application, and the send stops with both images and list
                // kept.
                if (listCardCount != scanFolderCardFileCount)
                {
                    // スキャン画像をサーバに送る前に画像のチェックを行う。\r\n名刺数が一致しない
                    Message.ErrMessage(string.Format(ResourceMessages.MAIN_ERR_SCANIMAGESEND_DIFFER, Environment.NewLine));
                    return false;
                }
                else if (IsImagesCheck(myFilePath.Scan_Cards_Folder) == false)
                {	// 送ろうとしている画像がチェックのOK条件に合致しない
                    return false;
                }
            }
            else if (mySAScanSnapExtensionIni.ScanningSide == ConstData.ScannerSurface.DOUBLE_SURFACE)
            {	// 表面・裏面の場合
                int listCardCount = wrapCardsList.Children.Count;

                int scanFolderCardFileCount = Directory.GetFiles(myFilePath.Scan_Cards_Omote_Folder, "*.jpg", SearchOption.TopDirectoryOnly).Length;
                int scanOmoteFolderCardFileCount = Directory.GetFiles(myFilePath.Scan_Cards_Ura_Folder, "*.jpg", SearchOption.TopDirectoryOnly).Length;

                // The message gets the list count and the two folder counts, so the user can see
                // which folder differs.
                if ((listCardCount != scanFolderCardFileCount) || (listCardCount != scanOmoteFolderCardFileCount))
                {
                    // スキャン画像をサーバに送る前に画像のチェックを行う。\r\n名刺数が一致しない
                    Message.ErrMessage(string.Format(ResourceMessages.MAIN_ERR_SCANIMAGESEND_DIFFER_DOUBLE_SURFACE, Environment.NewLine, listCardCount, scanFolderCardFileCount, scanOmoteFolderCardFileCount));
                    return false;
                }
                else if (IsImagesCheck(myFilePath.Scan_Cards_Omote_Folder) == false)
                {	// 送ろうとしている画像がチェックのOK条件に合致しない(表面)
                    return false;
                }
                else if (IsImagesCheck(myFilePath.Scan_Cards_Ura_Folder) == false)
                {	// 送ろうとしている画像がチェックのOK条件に合致しない(裏面)
                    return false;
                }
            }

            return bRet;
        }

        /// <summary>
        /// Runs the size and pixel checks on every JPEG in the folder and stops at the first
        /// failure, reporting its 1-based position in folder order. For one specific ServiceName
        /// the checks are skipped and only progress is added. With 4 files in a single-sided run,
        /// each file adds 20 / 4 = 5 to the bar.
        /// </summary>
        private bool IsImagesCheck(string targetFolder)
        {
            bool bRet = true;
            int imgCounter = 0;
            var myFolderFiles = Directory.GetFiles(targetFolder, "*.jpg", SearchOption.TopDirectoryOnly);
            int folderFilesCount = myFolderFiles.Length;

            Message.WriteDebugLog("IsImageCheck開始");
            foreach (var filename in myFolderFiles)
            {
                imgCounter += 1;
                if (myServiceIni.ServiceName == "SFDCAPEX") {   // 画像サイズチェックを除外する
                }else{
                    if (IsFileSizeValid(filename) == false)
                    {
                        Message.ErrMessage(string.Format(ResourceMessages.MAIN_ERR_SCANIMAGESEND_FILESIZECHECK, imgCounter, Environment.NewLine));
                        bRet = false;
                        break;
                    }

                    if (IsPixelCountValid(filename) == false)
                    {
                        Message.ErrMessage(string.Format(ResourceMessages.MAIN_ERR_SCANIMAGESEND_PIXELCHECK, imgCounter, Environment.NewLine));
                        bRet = false;
                        break;
                    }
                }

                // Double-sided runs call this twice, once per folder, at 10 each, so both cases
                // add 20 in total when every file passes.
                if (mySAScanSnapExtensionIni.ScanningSide == ConstData.ScannerSurface.DOUBLE_SURFACE)
                { // 表・裏両面のスキャン
                    // 表・裏それぞれのフォルダで、合計10%をプログレスバーに付与するようにする。
                    pgbSendImage.Value += (10.0 / folderFilesCount);
                    Forms.Application.DoEvents();
                }
                else
                {   // 表面だけ、あるいは画像取り込みのパターンは合計20%をプログレスバーに付与するようにする
                    pgbSendImage.Value += (20.0 / folderFilesCount);
                    Forms.Application.DoEvents();
                }
            }
            Message.WriteDebugLog("IsImageCheck完了");

            return bRet;
        }

        /// <summary>
        /// The limit is 1,000,000 bytes inclusive: exactly 1,000,000 passes and 1,000,001 fails.
        /// </summary>
        private bool IsFileSizeValid(string targetFile)
        {
            bool bRet = true;

            FileInfo fi = new FileInfo(targetFile);
            long byteSize = fi.Length;

            if (byteSize > 1000000)
            {
                bRet = false;
            }
            return bRet;
        }

        /// <summary>
        /// The longer side must be at most 2000 pixels, so a 1800 × 2100 image fails on its height.
        /// The bitmap is disposed before returning, which releases the file lock that
        /// Image.FromFile holds.
        /// </summary>
        private bool IsPixelCountValid(string targetFile)
        {
            bool bRet = true;

            int imgLengthComp = 0;
            Bitmap bmp = System.Drawing.Image.FromFile(targetFile) as Bitmap;
            imgLengthComp = bmp.Width;
            if(bmp.Height > imgLengthComp){
                imgLengthComp = bmp.Height;
            }
            bmp.Dispose();

            if (imgLengthComp > 2000)
            {
                bRet = false;
            }
            return bRet;
        }

        /// <summary>
        /// When the owner selection is shown, an owner must be chosen and the user auth API must
        /// accept them. Result 2 names the owner in the message; other failures show and log the
        /// API error. When the selection is hidden the check is skipped and true is returned.
        /// </summary>
        private bool CanUserUsing()
        {
            bool bRet = true;

            if (myServiceIni.UserSelect == ConstData.IniFileConst.DISPLAY)
            {   // ユーザーの確認するかをチェック
                lblProgressMessage.Content = ResourceMessages.LABEL_PROGRESS_USERVALID_CHECK;
                if (myUser.OwnerUserId != null && !myUser.OwnerUserId.Equals(""))
                {
                    HTTPSCommunications objHTTPS = new HTTPSCommunications();
                    int ret = objHTTPS.UserAuthApiPost(myServiceIni, myScanAppIni, myUser);
                    if (ret != 0)
                    {
                        if (ret == 2)
                        {	// 指定したユーザが使用できない
                            Message.ErrMessage(string.Format(ResourceMessages.MAIN_ERR_SCANIMAGESEND_USER_INVALID, myUser.OwnerUserName, Environment.NewLine));
                            bRet = false;
                        }
                        else
                        {
                            Message.ErrMessage(objHTTPS.ErrMessage);
                            Message.WriteLog("User auth API apiResult = " + ret + Environment.NewLine + objHTTPS.ErrMessage, "ERR");
                            bRet = false;
                        }
                    }
                }
                else
                {
                    // ユーザーが選択されていないため、画像送信は行わない。\r\nスキャン画像はそのまま残されている。
                    Message.ErrMessage(ResourceMessages.MAIN_ERR_SCANIMAGESEND_USERNOTSELECTED);
                    bRet = false;
                }
            }
            // The 10 is added to the progress bar whether the check passed, failed or was skipped.
            pgbSendImage.Value += 10;
            Forms.Application.DoEvents();

            return bRet;
        }

        /// <summary>
        /// Sends the listed cards lot by lot. A lot starts with SendScanLotDataApiPost, then the
        /// front and back of each card are sent with the lot's session, then SendEnd reports how
        /// many cards of the lot arrived. If cards remain after a successful lot, the sent files
        /// are deleted, the list is rebuilt and the method calls itself with the running totals.
        /// </summary>
        private void SendImage(int cardCountTotal, int sentCountTotal)
        {
            // CardsLimitInSend sets the lot size and is used as a divisor below, so it must not be
            // zero.
            int eachNumber = myServiceIni.CardsLimitInSend;
            int countToSend;
            int countSentInThisProcedure = 0;
            int cardCountInLot = 0;
            int apiResult = 0;
            int sendEndResult = 0;
            // ひとつのスキャン結果に対して「送信基本情報」「画像送信」「送信完了通知」のAPIで1つのSessionIdの組みになるように保存する必要がある
            Session oldSession = new Session();

            // Separate HTTPS objects are used for the lot data call and the image calls, so each
            // ErrMessage belongs to its own step.
            HTTPSCommunications objHTTPS_LotDataSend = new HTTPSCommunications();
            HTTPSCommunications objHTTPS_ImageSend = new HTTPSCommunications();

            // 送信途中では、送ろうとしている名刺枚数とスキャン済名刺一覧の数は不一致になり、
            // 最終データの送信で枚数が一致し、送信後に画像をクリアするように仕様になっている。
            // つまり、送信途中では、送信済みの枚数を見ることはできない。
            if (cardCountTotal == 0)
            {
                // On the first call the total and the remaining count are the whole list, and the
                // first 10 of progress is added. Recursive calls work out the remaining count as
                // the total minus the cards sent so far.
                cardCountTotal = wrapCardsList.Children.Count;
                countToSend = cardCountTotal;

                pgbSendImage.Value += 10;
                Forms.Application.DoEvents();
            }
            else
            {
                Message.WriteDebugLog("SendImage() started. cardCountTotal = " + cardCountTotal.ToString()
                                      + ", sentCountTotal = " + sentCountTotal.ToString());
                countToSend = cardCountTotal - sentCountTotal;
            }

            Message.WriteDebugLog("start SendImage() loop");
            // On a recursive call the list holds only unsent cards, because CardsDataRefresh
            // rebuilt it, while sentCountTotal keeps counting from the earlier lots.
            foreach (CardData dcard in wrapCardsList.Children)
            {
                sentCountTotal += 1;
                countSentInThisProcedure += 1;

                // 送信単位枚数ごとに一回のタイミングで、送信基本情報APIを送る
                if (countSentInThisProcedure - (countSentInThisProcedure / eachNumber) * eachNumber == 1)
                {
                    // The condition is countSentInThisProcedure mod eachNumber == 1, which is true
                    // for the first card of a lot; with eachNumber 5 that is cards 1, 6 and 11.
                    // The lot size is the smaller of what remains and eachNumber, so 12 remaining
                    // with a limit of 5 gives a lot of 5.
                    cardCountInLot = countToSend;
                    if (cardCountInLot > eachNumber)
                    {
                        cardCountInLot = eachNumber;
                    }

                    if (sentCountTotal == 1)
                    {
                        lblProgressMessage.Content = ResourceMessages.LABEL_PROGRESS_BASICINFOMATION_SEND;
                        Forms.Application.DoEvents();
                    }
                    // 送信基本情報にパラメータを入れて送りましょう
                    LotDataSet(cardCountInLot);
                    Session scannedSession = new Session();
                    apiResult = objHTTPS_LotDataSend.SendScanLotDataApiPost(myServiceIni, myScanAppIni, myUser, myCampaign, myCampaignName, myGetter, myKubun, myCategory, scannedSession);     // 送信できる枚数に制限があるので、その枚数を送るたびにこのメソッドを呼ぶ
                    // scannedSession and oldSession are passed to CopySessionData, and oldSession
                    // is what every image call and the SendEnd call of this lot receive.
                    scannedSession.CopySessionData(scannedSession, oldSession);
                }

                // A failed lot data call skips this card's images and leaves the loop through the
                // else branch.
                if (apiResult == 0)
                {	// 送信基本情報APIでエラーが発生しなかったら
                    lblProgressMessage.Content = string.Format(ResourceMessages.LABEL_PROGRESS_CARDINFOMATION_SEND, sentCountTotal, cardCountTotal);
                    Forms.Application.DoEvents();

                    string omoteFilename = "";

                    // 表・裏の両面読み取りのケースのみ
                    if (mySAScanSnapExtensionIni.ScanningSide == ConstData.ScannerSurface.DOUBLE_SURFACE)
                    {
                        // For double-sided scans omoteFilename holds the path of the same file
                        // name in Scan_Cards_Ura_Folder. For single-sided scans it stays empty.
                        string fname = Path.GetFileName(dcard.CardsOmoteFilePath);
                        FilePath myFilePath = new FilePath();
                        omoteFilename = myFilePath.Scan_Cards_Ura_Folder + @"\" + fname;
                    }
                    // A normal card sends the listed file as the front and the
                    // Scan_Cards_Ura_Folder file as the back. A reversed card swaps the two paths.
                    // A failure in either call sets countSentInThisProcedure to 0, which closes
                    // the lot below.
                    if (dcard.CardReverseFlag == false)
                    {
                        if (objHTTPS_ImageSend.SendCardData_omote(myServiceIni, myScanAppIni, dcard.CardsOmoteFilePath, myUser, dcard, oldSession) != 0)
                        {   // 名刺情報送信でエラーが発生したら、このロットの送信枚数を0とする
                            Message.ErrMessage(objHTTPS_ImageSend.ErrMessage);
                            Message.WriteLog(objHTTPS_ImageSend.ErrMessage, "ERR");
                            countSentInThisProcedure = 0;
                        }
                        else if (objHTTPS_ImageSend.SendCardData_ura(myServiceIni, myScanAppIni, omoteFilename, oldSession) != 0)
                        {   // 名刺情報送信でエラーが発生したら、このロットの送信枚数を0とする
                            Message.ErrMessage(objHTTPS_ImageSend.ErrMessage);
                            Message.WriteLog(objHTTPS_ImageSend.ErrMessage, "ERR");
                            countSentInThisProcedure = 0;
                        }
                    }
                    else
                    {
                        if (objHTTPS_ImageSend.SendCardData_omote(myServiceIni, myScanAppIni, omoteFilename, myUser, dcard, oldSession) != 0)
                        {   // 名刺情報送信でエラーが発生したら、このロットの送信枚数を0とする
                            Message.ErrMessage(objHTTPS_ImageSend.ErrMessage);
                            Message.WriteLog(objHTTPS_ImageSend.ErrMessage, "ERR");
                            countSentInThisProcedure = 0;
                        }
                        else if (objHTTPS_ImageSend.SendCardData_ura(myServiceIni, myScanAppIni, dcard.CardsOmoteFilePath, oldSession) != 0)
                        {   // 名刺情報送信でエラーが発生したら、このロットの送信枚数を0とする
                            Message.ErrMessage(objHTTPS_ImageSend.ErrMessage);
                            Message.WriteLog(objHTTPS_ImageSend.ErrMessage, "ERR");
                            countSentInThisProcedure = 0;
                        }
                    }

                    // countToSend goes down for every card processed, whether it failed or not,
                    // and each card adds 50 / total to the progress bar.
                    countToSend -= 1;
                    pgbSendImage.Value += (50.0 / cardCountTotal);
                    Forms.Application.DoEvents();

                    // A lot is closed when its last card has been processed, or straight after a
                    // failed card because the counter was set to 0.
                    if (countSentInThisProcedure == cardCountInLot || countSentInThisProcedure == 0)
                    {
                        if (sentCountTotal == cardCountTotal || countSentInThisProcedure == 0)
                        {
                            lblProgressMessage.Content = ResourceMessages.LABEL_PROGRESS_SENDENDINFOMATION_SEND;
                            Forms.Application.DoEvents();
                        }

                        // myUser.Cards holds the count LotDataSet announced for this lot. A
                        // different number of cards actually sent is logged and the count reported
                        // to SendEnd is set to 0.
                        if (myUser.Cards != countSentInThisProcedure && countSentInThisProcedure != 0)
                        {	// 名刺情報送信で送信できなかった名刺が出たらエラー：送信基本情報送信APIで送信した枚数と、名刺情報送信APIで実際に送信した枚数が一致しているかをチェック
                            Message.WriteLog("送信枚数不一致 基本情報送信で送った枚数 = " + myUser.Cards.ToString()
                                             + ", 実際送信した枚数 = " + countSentInThisProcedure.ToString(), "ERR");
                            countSentInThisProcedure = 0;
                        }
                        // oldSessionを使い、ひとつのスキャン結果に対して「送信基本情報」「画像送信」「送信完了通知」のAPIで1つのSessionIdの組みになるようにする
                        // スキャンAPPログ出力 Start
                        Message.WriteDebugLog("■送信完了通知API開始");
                        // スキャンAPPログ出力 End
                        sendEndResult = objHTTPS_ImageSend.SendEnd(myServiceIni, myScanAppIni, countSentInThisProcedure, oldSession);
                        // SendEnd receives the lot's actual count, which is 0 after any error in
                        // the lot, and the lot's session.
                        if (sendEndResult == 0)
                        {	// サーバへの送信が成功したら
                            Message.WriteDebugLog("RESULT_OK の場合");

                            // The success message appears once, when sentCountTotal reaches the
                            // total. In auto-login mode, any answer other than Yes to the continue
                            // question clears the owner.
                            if (sentCountTotal == cardCountTotal)
                            {	// 画像送信完了メッセージ表示
                                Message.InfoMessage(ResourceMessages.MAIN_INFO_SCANIMAGESEND_SUCCEEDED);

                                if (myScanAppUserIni.AutoLogin == 1)
                                {
                                    // 連続送信の場合、処理を継続するか確認する。
                                    MessageBoxResult result = MessageBox.Show(ResourceMsgCustomize.MAIN_CONFIRM_CONTINUE_SCAN, ResourceMessages.titleConfirmation, MessageBoxButton.YesNo, MessageBoxImage.Question);
                                    if (result != MessageBoxResult.Yes)
                                    {	// オートログインでユーザを保持していて、ユーザー情報をクリアする場合
                                        SetUserInfo("", "", "");
                                    }
                                }
                            }
                            // When cards remain, the first cardCountInLot images are deleted, the
                            // list is rebuilt with the unsent cards at the front, and the loop is
                            // left so the recursive call below sends the next lot.
                            if (countToSend > 0)
                            {	// 送信済み名刺のカードは削除する

                                // スキャンで読み込んだ取込画像の削除
                                ImageUtils.DeleteCardImages(cardCountInLot);

                                // まだカードファイルがあるとき
                                if (CardsDataRefresh(cardCountInLot, countToSend) == false)
                                {	// 残りの名刺の枚数が合っていない
                                    // Returning here skips the recursion and the final cleanup.
                                    // The remaining files and the rebuilt list stay, and
                                    // btnSendImage_Click hides the progress panel afterwards.
                                    Message.ErrMessage(string.Format(ResourceMessages.MAIN_ERR_CARDCOUNT_DIFFER, Environment.NewLine));
                                    return;
                                }

                                // 残りの名刺は次の呼び出しで送る
                                break; // foreach(CardData
                            }
                        }
                        else
                        {	// サーバへの送信でエラーが発生したら、終了する
                            // A failed end notice stops the loop. sendEndResult is non-zero, so
                            // neither the recursion nor the cleanup below runs, and the images and
                            // list stay for a retry.
                            Message.ErrMessage(objHTTPS_ImageSend.ErrMessage);
                            Message.WriteLog("Send end API apiResult = " + sendEndResult + Environment.NewLine + objHTTPS_ImageSend.ErrMessage, "ERR");
                            // ループを抜ける
                            break;
                        }
                        Message.WriteDebugLog("■送信完了通知API完了");
                        // 送信完了通知API End
                    }
                }
                else
                {	// 送信基本情報送信APIでエラーが発生したら、終了する
                    // A failed lot data call stops the loop in the same way, with nothing deleted.
                    Message.ErrMessage(objHTTPS_LotDataSend.ErrMessage);
                    Message.WriteLog("Scan lot data API apiResult = " + apiResult + Environment.NewLine + objHTTPS_LotDataSend.ErrMessage, "ERR");
                    break;
                }
            }
            Message.WriteDebugLog("SendImage() loop finished.");
            // The method goes on only when both API results are 0. It calls itself while cards
            // remain; otherwise it finishes the bar, deletes every image, empties the list, resets
            // CardSeqLatest and hides the progress panel.
            if (apiResult == 0 && sendEndResult == 0)
            {
                if (countToSend > 0)
                {	// 送ろうとしている名刺が残っている場合
                    SendImage(cardCountTotal, sentCountTotal);
                }
                else
                {
                    pgbSendImage.Value = 100;
                    Forms.Application.DoEvents();

                    this.Activate();

                    ImageUtils.DeleteAllImage();

                    wrapCardsList.Children.Clear();
                    txtCards.Text = "";
                    myScanner.CardSeqLatest = 0;
                    stpProgress.Visibility = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Fills myUser with the per-lot send parameters taken from the form and the settings. An
        /// option hidden by the settings gets a fixed value instead of the checkbox state; for
        /// example, hidden DigitalMode gives DigitalizeMode 9 whatever the checkbox shows. Cards is
        /// 0 when txtCards is empty, and otherwise the lot size passed in.
        /// </summary>
        private void LotDataSet(int CountToSend)
        {
            if (txtListName.Text == null)
            {   // 新設したリスト名の入力欄で、nullの場合は、空文字をセットする。
                myUser.ListName = "";
            }
            else
            {
                myUser.ListName = txtListName.Text;
            }

            if ((txtCards.Text == null) || (txtCards.Text.Equals("")))
            {
                myUser.Cards = 0;
            }
            else
            {
                myUser.Cards = CountToSend;
            }

            // OpneFlag is 0 when sharing is hidden, 1 when the box is ticked and 2 when it is
            // unticked.
            if (myServiceIni.AutoShareCard == ConstData.IniFileConst.NON_DISPLAY)
            {
                myUser.OpneFlag = 0;
            }
            else
            {
                if (chkOpenFlag.IsChecked.Value)
                {
                    myUser.OpneFlag = 1;
                }
                else
                {
                    myUser.OpneFlag = 2;
                }
            }

            if (myServiceIni.FreehandMemo == ConstData.IniFileConst.NON_DISPLAY)
            {
                myUser.FreeHandMemoFlag = 0;
            }
            else
            {
                // The freehand memo flag is 1 only when the option is shown and ticked; otherwise
                // it is 0.
                if (chkFreehandMemo.IsChecked.Value)
                {	// フリーハンドメモ抽出モード = 1:抽出する
                    myUser.FreeHandMemoFlag = 1;
                }
                else
                {
                    myUser.FreeHandMemoFlag = 0;
                }
            }

            if (myServiceIni.DigitalMode == ConstData.IniFileConst.NON_DISPLAY)
            {
                myUser.DigitalizeMode = 9; // 9はアウトプットなしの画像送信
            }
            else
            {
                if (chkDigitalMode.IsChecked.Value)
                {
                    myUser.DigitalizeMode = 0; // デジタル化モード = 0:デジタル化する
                }
                else
                {
                    myUser.DigitalizeMode = 9;
                }
            }

            // The past-card flag is 1 only when the option is shown and ticked; otherwise it is 0.
            if (myServiceIni.CardOldCheck == ConstData.IniFileConst.NON_DISPLAY)
            {
                myUser.PastCardFlag = 0;
            }
            else
            {
                if (chkPastCardFlag.IsChecked.Value)
                {
                    myUser.PastCardFlag = 1;
                }
                else
                {
                    myUser.PastCardFlag = 0;
                }
            }

            // English mode and sales-ongoing read their checkbox only for STR_DISPLAY. Japanese
            // and best effort also read it for STR_ALWAYS, and otherwise each stays OFF.
            myUser.EnglishMode = ConstData.IniFileConst.OFF;
            if (myServiceIni.EnglishMode == ConstData.IniFileConst.STR_DISPLAY)
            {	// 画面表示の場合はチェックボックスの状態を読む
                if (chkEnglishMode.IsChecked.Value)
                {
                    myUser.EnglishMode = ConstData.IniFileConst.ON;
                }
            }

            myUser.JapaneseCheck = ConstData.IniFileConst.OFF;
            if (myServiceIni.JapaneseCheck == ConstData.IniFileConst.STR_DISPLAY ||
                myServiceIni.JapaneseCheck == ConstData.IniFileConst.STR_ALWAYS)
            {	// 画面表示と固定の場合はチェックボックスの状態を読む
                if (chkJapaneseSide.IsChecked.Value)
                {
                    myUser.JapaneseCheck = ConstData.IniFileConst.ON;
                }
            }

            myUser.BestEffortCheck = ConstData.IniFileConst.OFF;
            if (myServiceIni.BestEffortCheck == ConstData.IniFileConst.STR_DISPLAY ||
                myServiceIni.BestEffortCheck == ConstData.IniFileConst.STR_ALWAYS)
            {	// 画面表示と固定の場合はチェックボックスの状態を読む
                if (chkBestEffort.IsChecked.Value)
                {
                    myUser.BestEffortCheck = ConstData.IniFileConst.ON;
                }
            }

            myUser.SalesOnGoing = ConstData.IniFileConst.OFF;
            if (myServiceIni.SalesOnGoing == ConstData.IniFileConst.STR_DISPLAY)
            {	// 画面表示の場合はチェックボックスの状態を読む
                if (chkSalesOnGoing.IsChecked.Value)
                {
                    myUser.SalesOnGoing = ConstData.IniFileConst.ON;
                }
            }

            // An empty or null scanner name, as in a folder import without a chosen scanner, is
            // sent as "Not Detected".
            if (myScanner.Name == null || myScanner.Name.Equals(""))
            {
                myUser.ScannerName = "Not Detected";
            }
            else
            {
                myUser.ScannerName = myScanner.Name;
            }

            // 送信元の端末情報
            myUser.EnvMachineName = Environment.MachineName;
            myUser.EnvUserName = Environment.UserName;
            // The first address without ":" is taken as the IPv4 address, because IPv6 text always
            // contains colons. If every address has a colon, EnvLocalIpAddress keeps its earlier
            // value.
            string hostName = Dns.GetHostName();
            IPAddress[] addresses = Dns.GetHostAddresses(hostName);
            foreach (IPAddress address in addresses)
            {
                if (address.ToString().IndexOf(":") < 0)
                {	// IPv4アドレスのみ
                    myUser.EnvLocalIpAddress = address.ToString();
                    break;
                }
            }
        }

        /// <summary>
        /// Orders file paths by the integer in the file name, so ImportedFile_0010.jpg sorts after
        /// ImportedFile_0009.jpg by value, not by text. A name without "_" or with a non-integer
        /// second part makes int.Parse or the index throw.
        /// </summary>
        public class FileNoComparer : System.Collections.IComparer
        {
            /// <summary>
            /// ファイル名の番号を数値として比較して、
            /// 新しいファイルが目的のファイル名リストの最後の順にする。
            /// </summary>
            /// <param name="x">比較するファイルパス</param>
            /// <param name="y">比較するファイルパス</param>
            /// <returns>番号の差</returns>
            public int Compare(Object x, Object y)
            {
                // Split('_')[1] is the part between the first and the second underscore, so
                // "A_12_B.jpg" gives 12. The extension is removed first, so "A_12.jpg" also gives
                // 12.
                String[] wkStr = System.IO.Path.GetFileNameWithoutExtension((String)x).Split('_');
                int xFileNo = int.Parse(wkStr[1]);
                wkStr = System.IO.Path.GetFileNameWithoutExtension((String)y).Split('_');
                int yFileNo = int.Parse(wkStr[1]);

                // A negative, zero or positive difference puts x before, level with or after y, as
                // IComparer expects.
                return xFileNo - yFileNo;
            }
        }
    }
}
