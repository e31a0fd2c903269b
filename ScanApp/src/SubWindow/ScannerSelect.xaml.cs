/*
 * Lets the user choose a scanner and hands its name back through myScannerName. On load the list
 * is filled with TWAIN data sources, leaving out those whose product name starts with "WIA-". One
 * extra entry is added when a registry App Paths key exists, and the entry equal to the saved
 * DefaultScanner is preselected. The scan-side radio panel is shown only while that extra entry is
 * selected and the folder-select box is unchecked. OK and double-click both go through
 * SetScannerInfo, which lets the window close only when a scanner is selected; Cancel closes with
 * an empty name.
 */
using Microsoft.Win32;
using Gartavan.ImageKit;
using ScanApp.Common;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;

namespace ScanApp.SubWindow
{
    /// <summary>
    /// ScannerSelect.xaml の相互作用ロジック
    /// </summary>
    public partial class ScannerSelect : Window
    {
        /// <summary>
        /// The caller reads this after the window closes; it stays empty unless SetScannerInfo
        /// succeeded, and Cancel clears it again.
        /// </summary>
        public string myScannerName { get; private set; }
        /// <summary>
        /// These defaults are replaced in the constructor, so reads and writes here go to the ini
        /// instances passed in.
        /// </summary>
        IniFile.Service myServiceIni = new IniFile.Service();
        IniFile.ScanApp_User myScanAppUserIni = new IniFile.ScanApp_User();
        IniFile.SAScanSnapExtension myScanSnapExtIni = new IniFile.SAScanSnapExtension();

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="setServiceIni">ServiceIniクラス</param>
        /// <param name="setScanApp_UserIni">ScanApp_UserIniクラス</param>
        /// <param name="setScanSnapExtIni">SAScanSnapExtensionIniクラス</param>
        public ScannerSelect(IniFile.Service setServiceIni, IniFile.ScanApp_User setScanApp_UserIni, IniFile.SAScanSnapExtension setScanSnapExtIni)
        {
            InitializeComponent();
            myScannerName = "";
            myServiceIni = setServiceIni;
            myScanAppUserIni = setScanApp_UserIni;
            myScanSnapExtIni = setScanSnapExtIni;
        }

        /// <summary>
        /// Window_Loaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded runs after the window has its native handle, which the TWAIN source
            // enumeration below is given.
            WindowInteropHelper windowHelper = new WindowInteropHelper(this);
            IntPtr windowHundle = windowHelper.Handle;
            TWAIN myTua = new TWAIN(myServiceIni);
            // A null result skips the TWAIN entries entirely, leaving at most the extra entry
            // added below.
            DataSourceInformation[] sourceList = myTua.GetTwainScannerList(windowHundle);

            // スキャナ一覧取得
            if (sourceList != null) {
                lbxScannerList.Items.Clear();
                foreach (DataSourceInformation obj in sourceList) {
                    // WIA情報を取り除く
                    if (obj.ProductName.Substring(0, 4) != "WIA-") {
                        _ = lbxScannerList.Items.Add(obj.ProductName);
                    }
                }
            }

            // レジストリからPfuSsMon.exeの存在を確認する
            RegistryKey key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\App Paths\\PfuSsMon.exe", false);
            // A non-null key only signals that the App Paths entry exists; nothing is read from
            // it. The extra entry is appended after the TWAIN sources, and the radio buttons are
            // set from the stored ScanningSide; a value matching neither constant leaves them as
            // they were.
            if (key != null) {
                _ = lbxScannerList.Items.Add(Properties.ResourceMsgScanner.SCANNER_PFU_SCANNER_NAME);
                if (myScanSnapExtIni.ScanningSide == ConstData.ScannerSurface.DOUBLE_SURFACE) {
                    rbnDoubleSurface.IsChecked = true;
                    rbnSingleSurface.IsChecked = false;
                }
                else if (myScanSnapExtIni.ScanningSide == ConstData.ScannerSurface.SINGLE_SURFACE) {
                    rbnDoubleSurface.IsChecked = false;
                    rbnSingleSurface.IsChecked = true;
                }
            }

            // スキャナが一件も存在しない場合は終了
            if (lbxScannerList.Items.Count == 0) {
                Message.ErrMessage(Properties.ResourceMessages.SCANNER_ERR_CHECK);
                Message.WriteLog("ScannerSelect - Window_Loaded - lbxScannerList.Items.Count = 0", "ERR");
                Close();
            }

            // 起動時の選択を復元
            for (int i = 0; i < lbxScannerList.Items.Count; i++) {
                if (lbxScannerList.Items[i].ToString() == myScanAppUserIni.DefaultScanner) {
                    lbxScannerList.SelectedIndex = i;
                    _ = lbxScannerList.Focus();
                    break;
                }
            }

            // 保存先フォルダ選択が非表示なら、該当部位を非表示にする
            if (myServiceIni.SelectFolder == Common.ConstData.IniFileConst.NON_DISPLAY) {
                stpSelectFolder.Visibility = Visibility.Hidden;
            }
            else {
                stpSelectFolder.Visibility = Visibility.Visible;
                // チェックボックスの初期値はユーザー情報から
                if (myScanAppUserIni.SelectFolderChecked == 1) {
                    chkboxSelectFolder.IsChecked = true;
                    lbxScannerList.IsEnabled = false;
                    stpScansurface.Visibility = Visibility.Hidden;
                }
                else {
                    chkboxSelectFolder.IsChecked = false;
                }
            }
        }

        /// <summary>
        /// 選択変更したタイミングでスキャン面を表示する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lbxScannerList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The selection can be cleared (for example by Ctrl+click), so a null item falls back
            // to an empty string.
            string SelectedScanner = lbxScannerList.SelectedItem?.ToString().Trim() ?? "";
            // The trimmed item text must equal the resource string exactly, so only the extra
            // entry added on load shows the panel.
            if (SelectedScanner.Equals(Properties.ResourceMsgScanner.SCANNER_PFU_SCANNER_NAME)) {
                stpScansurface.Visibility = Visibility.Visible;
            }
            else {
                stpScansurface.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// スキャナのダブルクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lbxScannerList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (SetScannerInfo(lbxScannerList.SelectedItem)) {
                Close();
            }
        }

        /// <summary>
        /// 保存先フォルダ選択チェック時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkboxSelectFolder_Checked(object sender, RoutedEventArgs e)
        {
            // Only the list is disabled and its selection is kept, so OK still passes the
            // highlighted scanner to SetScannerInfo.
            _ = lbxScannerList.IsEnabled = false;
            stpScansurface.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// 保存先フォルダ選択チェック解除時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkboxSelectFolder_Unchecked(object sender, RoutedEventArgs e)
        {
            _ = lbxScannerList.IsEnabled = true;
            // The radio buttons are reloaded from the stored ScanningSide, so a side picked but
            // not confirmed with OK is dropped when the box is unchecked.
            string SelectedScanner = lbxScannerList.SelectedItem?.ToString().Trim() ?? "";
            if (SelectedScanner.Equals(Properties.ResourceMsgScanner.SCANNER_PFU_SCANNER_NAME)) {
                stpScansurface.Visibility = Visibility.Visible;
                // スキャン面の値をiniファイルから復元
                if (myScanSnapExtIni.ScanningSide == ConstData.ScannerSurface.DOUBLE_SURFACE) {
                    rbnDoubleSurface.IsChecked = true;
                    rbnSingleSurface.IsChecked = false;
                }
                else if (myScanSnapExtIni.ScanningSide == ConstData.ScannerSurface.SINGLE_SURFACE) {
                    rbnDoubleSurface.IsChecked = false;
                    rbnSingleSurface.IsChecked = true;
                }
            }
        }

        /// <summary>
        /// OKボタンのClick
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // チェックボックスを記録する
            if (myServiceIni.SelectFolder == Common.ConstData.IniFileConst.DISPLAY) {
                // 保存先のフォルダ選択の状態を保持しておく
                if (chkboxSelectFolder.IsChecked == true) {
                    myScanAppUserIni.SelectFolderChecked = 1;
                }
                else {
                    myScanAppUserIni.SelectFolderChecked = 0;
                }
            }
            // スキャナ情報を渡す
            if (SetScannerInfo(lbxScannerList.SelectedItem)) {
                Close();
            }
        }

        /// <summary>
        /// キャンセルボタンのClick
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Clearing the name tells the caller that no scanner was chosen; this handler writes
            // no ini value.
            myScannerName = "";
            Close();
        }

        /// <summary>
        /// スキャナ情報のセット
        /// </summary>
        /// <param name="scannerInfo"></param>
        private bool SetScannerInfo(object scannerInfo)
        {
            // A null item means nothing is selected: an error is shown and false keeps the window
            // open. Otherwise the trimmed text becomes myScannerName and DefaultScanner, and true
            // lets the caller close.
            bool retBool = false;
            if (scannerInfo == null) {
                Message.ErrMessage(Properties.ResourceMessages.SCANNER_ERR_NOT_SELECTED);
                retBool = false;
            }
            else {
                myScannerName = scannerInfo.ToString().Trim();
                // PFUの場合はスキャン面が変わっていた場合に、メッセージを表示する
                if (myScannerName.Equals(Properties.ResourceMsgScanner.SCANNER_PFU_SCANNER_NAME)) {
                    // The value stays 0 when neither radio button is checked. Example: if
                    // DOUBLE_SURFACE is stored and the single-side button is checked, the value is
                    // SINGLE_SURFACE, which differs, so it is written and the change message
                    // shown. An unchanged side writes nothing.
                    int scanningSidePreference = 0;
                    // 両面スキャン
                    if (rbnDoubleSurface.IsChecked.Value == true) {
                        scanningSidePreference = ConstData.ScannerSurface.DOUBLE_SURFACE;
                    }
                    //片面スキャン
                    else if (rbnSingleSurface.IsChecked.Value == true) {
                        scanningSidePreference = ConstData.ScannerSurface.SINGLE_SURFACE; // 片面
                    }
                    if (scanningSidePreference != myScanSnapExtIni.ScanningSide) {
                        // The file is written first and then the in-memory copy, so later
                        // comparisons here and the restore in chkboxSelectFolder_Unchecked use the
                        // new side.
                        myScanSnapExtIni.WriteIni_ScanningSide(scanningSidePreference);
                        myScanSnapExtIni.ScanningSide = scanningSidePreference;
                        Message.InfoMessage(Properties.ResourceMessages.SCANNER_INFO_SURFACE_CHANGED);
                    }
                }
                // DefaultScanner is only set on the ini object; nothing in this window writes it
                // to file.
                myScanAppUserIni.DefaultScanner = myScannerName;
                retBool = true;
            }
            return retBool;
        }
    }
}
