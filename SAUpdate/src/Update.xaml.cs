/*
 * Runs an in-place update of ScanApp from this window's Loaded handler on the UI thread. The
 * handler shows a progress window, waits for every running ScanApp process to exit, then extracts
 * the update archive to the temp folder. It copies the extracted CardScanApp tree over the install
 * folder, restoring from a temp backup if any copy fails, and runs the ini update file only on
 * success. It then starts ScanApp with /UpdateSkip and closes itself. A window-message hook greys
 * the system-menu Close item and swallows the close system command, so the user cannot close the
 * window while this sequence runs.
 */
namespace SAUpdate
{
    using SAUpdate.Common;
    using SAUpdate.SubWindow;
    using Ionic.Zip;
    using System;
    using System.Collections;
    using System.Diagnostics;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Threading;
    using System.Windows;
    using System.Windows.Interop;

    /// <summary>
    /// Update.xaml の相互作用ロジック
    /// </summary>
    public partial class Update : Window
    {
        // 閉じるボタンの活性／非活性を制御するために、user32.dllよりimport
        [DllImport("user32.dll")]
        private static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);
        /// <summary>
        /// Used together with GetSystemMenu to grey the Close item of this window's system menu.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool EnableMenuItem(IntPtr hMenu, uint uIDEnableItem, uint uEnable);
        /// <summary>
        /// MF_BYCOMMAND is zero, so passing MF_GRAYED alone already means "grey the item whose
        /// command id is SC_CLOSE".
        /// </summary>
        private const uint MF_BYCOMMAND = 0x00000000;
        private const uint MF_GRAYED = 0x00000001;
        private const uint MF_ENABLED = 0x00000000;
        private const uint SC_CLOSE = 0xF060;
        private const int WM_SHOWWINDOW = 0x00000018;
        private const int WM_SYSCOMMAND = 0x112;
        private const int WM_CLOSE = 0x10;

        /// <summary>
        /// ウィンドウソースの初期化
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSourceInitialized(EventArgs e)
        {
            // The base call runs first so the HWND exists and PresentationSource.FromVisual can
            // return its HwndSource for the hook.
            base.OnSourceInitialized(e);
            HwndSource hwndSource = PresentationSource.FromVisual(this) as HwndSource;
            if (hwndSource != null) hwndSource.AddHook(hwndSourceHook);
        }

        /// <summary>
        /// hwndSourceリフック
        /// </summary>
        /// <param name="hwnd"></param>
        /// <param name="msg"></param>
        /// <param name="wParam"></param>
        /// <param name="lParam"></param>
        /// <param name="handled"></param>
        /// <returns></returns>
        private IntPtr hwndSourceHook(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // The Close item is greyed again each time the window is shown, so it stays disabled
            // however the window is displayed.
            if (msg == WM_SHOWWINDOW)
            {
                // 閉じるボタンの活性／非活性を制御する
                IntPtr hMenu = GetSystemMenu(hwnd, false);

                if (hMenu != IntPtr.Zero) EnableMenuItem(hMenu, SC_CLOSE, MF_GRAYED);
            }
            else if (msg == WM_SYSCOMMAND && (wParam.ToInt32() & 0xFFF0) == SC_CLOSE)
            {
                // タスクバーを右クリックして「閉じる」を選択した場合
                // アプリケーションが終了しなおせばいいということでここに処理を入れておく
                handled = true;
            }
            // System command ids keep their low four bits for internal use, hence the 0xFFF0 mask
            // in the SC_CLOSE test. Setting handled for that command stops WPF from passing it on,
            // so Alt+F4 and the taskbar Close do nothing. Every other message returns zero with
            // handled left false and continues normally.
            return IntPtr.Zero;
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Update()
        {
            // デバッグモード初期化
            Message.DebugMode = 0;

            // コマンドラインにて、/debugを入力した場合、デバッグモードに移行する
            if (this.GetArgumentCommand().Equals(ConstData.ArgumentCommand.DEBUG_MODE))
            {
                // GetArgumentCommand returns an empty string rather than null when there is no
                // argument, so this Equals call cannot fail. The comparison is ordinal and
                // case-sensitive.
                Message.DebugMode = 1;
            }

            InitializeComponent();
        }

        /// <summary>
        /// Windowの読み込みイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Everything below runs on the UI thread and blocks it, so the message window is shown
            // first. DoEvents then lets it paint before the waits start.
            MessageWindow messageWindow = new MessageWindow();
            messageWindow.Title = Message.Title.SAUPDATE_RUNNING;
            messageWindow.SetMessage(Message.ProgressMessage.SAUPDATE_MESSAGE);
            messageWindow.Show();
            // 再描画
            System.Windows.Forms.Application.DoEvents();
            // The one-second pause keeps the message visible before any blocking work begins.
            Thread.Sleep(1000);

            //ScanAppが起動中なら、終了を待機する
            System.Diagnostics.Process[] ps = System.Diagnostics.Process.GetProcessesByName("ScanApp");
            // WaitForExit has no timeout, so the update waits as long as any process named ScanApp
            // keeps running. This keeps the install folder's files out of use during the copy.
            foreach (System.Diagnostics.Process p in ps)
            {
                p.WaitForExit();
            }

            // Whether the update succeeds or fails, ScanApp is started afterwards and this window
            // closes. The ini update runs only after a successful file update.
            if (ExecUpdate() == true )
            {
                this.UpdateIni();
                messageWindow.Close();
            }
            else
            {
                messageWindow.Close();                
                Message.WriteLog("ExecUpdate() failed.", "ERR");
                Message.ErrMessage(Message.Err.SAUPDATE_UPDATE_FAILED);
            }
            

            //ScanAppを起動する
            StartupScanApp();

            //自身を閉じる
            this.Close();
        }

        /// <summary>
        /// 更新処理
        /// </summary>
        /// <returns></returns>
        private bool ExecUpdate()
        {
            // Stays false unless extraction and the full overwrite both succeed.
            bool blResult = false;

            //一時フォルダに展開する。　名刺スキャンアプリケーションフォルダへはすぐに展開できない。
            String tempPath = "";
            FilePath myFilePath = new FilePath();
            // Without the update archive nothing is extracted or copied; the failure is only
            // logged here and reported by the caller.
            if (File.Exists(myFilePath.ScanApp_Update_File))
            {
                try
                {
                    //更新ファイルを一時フォルダに展開する。
                    using (ZipFile zip = ZipFile.Read(myFilePath.ScanApp_Update_File, new ReadOptions { Encoding = Encoding.GetEncoding("shift_jis") }))
                    {
                        // Entry names are decoded as shift_jis. Overwriting silently keeps
                        // leftovers from an earlier extraction in the temp folder from raising an
                        // error.
                        zip.ExtractExistingFile = ExtractExistingFileAction.OverwriteSilently;
                        // GetTempPath ends with a directory separator, which is why "CardScanApp"
                        // is later appended without one.
                        tempPath = System.IO.Path.GetTempPath();
                        // The archive is expected to hold a top-level CardScanApp folder;
                        // OverwriteExeFiles looks only for that folder.
                        zip.ExtractAll(tempPath);
                    }

                    //一時フォルダから名刺スキャンアプリケーションフォルダに実行ファイルを上書きコピーする。
                    bool result = OverwriteExeFiles(tempPath);
                    if(result == false)
                    {
                        blResult = false;
                        Message.WriteLog("OverwriteExeFiles() failed.", "ERR");
                    }
                    else
                    {
                        blResult = true;
                    }
                    
                }
                catch (Exception exp)
                {
                    // Any exception from reading, extracting or copying turns into a false result
                    // instead of leaving Window_Loaded.
                    blResult = false;
                    Message.ShowMessageExeption(exp ,false);
                }
                finally
                {
                    // The archive is deleted on success and on failure, so a failed update is not
                    // retried on the next start.
                    File.Delete(myFilePath.ScanApp_Update_File);
                    
                    if (Directory.Exists(tempPath + "CardScanApp"))
                        Directory.Delete(tempPath + "CardScanApp", true);

                    // After a failure the ini update file is removed as well, so it is not left
                    // behind without the files it belongs with.
                    if (blResult == false && File.Exists(myFilePath.ScanApp_UpdateIni_File))
                        File.Delete(myFilePath.ScanApp_UpdateIni_File);
                }
            }
            else
            {
                blResult = false;
                Message.WriteLog("myFilePath.ScanApp_Update_File does not exist.", "ERR");
            }
            
            return blResult;
        }

        /// <summary>
        /// 実行ファイルを上書きコピーする
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private bool OverwriteExeFiles(String path)
        {
            bool blResult = false;
            // With the separator from GetTempPath this gives, for example, "C:\Temp\" becoming
            // "C:\Temp\CardScanApp".
            path += "CardScanApp";
            if (Directory.Exists(path))
            {
                // All files at every depth are collected before any copying starts.
                string[] copyfiles = Directory.GetFiles(path, "*.*", SearchOption.AllDirectories);
                FilePathUnique myFilePath = new FilePathUnique ();

                //上書き失敗した場合の復旧用にバックアップをとる
                string copyPath = System.IO.Path.GetTempPath() + "tmpCardScanApp";
                // With bOverwrite false, a new backup folder gets a full copy, because
                // CopyDirectory switches to overwrite when it creates the destination. If the
                // backup folder already exists, only files missing from it are added.
                CopyDirectory(myFilePath.ScanApp_AllUser_Folder, copyPath, false);

                try
                {
                    //ファイルを上書きコピーする
                    foreach (string copyck in copyfiles)
                    {
                        FileInfo file = new FileInfo(copyck);
                        // Stripping the extraction root leaves a path relative to it. For example
                        // "C:\Temp\CardScanApp\bin\a.dll" becomes "\bin\a.dll", and with an
                        // install folder of "D:\App" the target is "D:\App\bin\a.dll".
                        string p = copyck.Replace(path, "");
                        //パッケージにだけあるサブフォルダはコピー先に作成する
                        Directory.CreateDirectory(System.IO.Path.GetDirectoryName(myFilePath.ScanApp_AllUser_Folder + p));
                        // Existing files are replaced; the directory for the target was created
                        // just before, so the copy does not fail on a missing folder.
                        file.CopyTo(myFilePath.ScanApp_AllUser_Folder + p, true);
                    }
                    // Reached only if every file was copied.
                    blResult = true;
                }
                catch (Exception e)
                {
                    // The first failed copy stops the loop. The backup is then copied back with
                    // overwrite, which returns files already replaced to their old content; files
                    // that exist only in the package stay in place.
                    Message.ShowMessageExeption(e, false);
                    System.Windows.Forms.Application.DoEvents();
                    Thread.Sleep(1000);

                    //再度、上書きコピーして復旧する
                    CopyDirectory(copyPath, myFilePath.ScanApp_AllUser_Folder, true);
                    blResult = false;
                }
                finally
                {
                    // 再描画
                    System.Windows.Forms.Application.DoEvents();
                    // The backup is removed whether or not a restore happened. A failed delete is
                    // shown but does not change the result.
                    Thread.Sleep(1000);

                    //バックアップファイルを削除する
                    if (Directory.Exists(copyPath) == true)
                    {
                        try
                        {
                            Directory.Delete(copyPath, true);
                        }
                        catch (Exception e)
                        {
                            Message.ShowMessageExeption(e, false);
                        }
                    }
                }
                
            }
            else
            {
                blResult = false;
                Message.WriteLog("C:\\Users\\～\\AppData\\Local\\Temp\\CardScanApp does not exist.", "ERR");
            }
            return blResult;
        }

        /// <summary>
        /// ユーザデータのレジストリを上書き更新する
        /// </summary>
        private void UpdateIni()
        {
            // The update and ini file locations come from FilePath, while the install folder comes
            // from FilePathUnique.
            FilePath myFilePath = new FilePath();
            if (File.Exists(myFilePath.ScanApp_UpdateIni_File))
            {
                try
                {
                    // Process.Start with only a path opens the file through the shell. WaitForExit
                    // makes sure it has finished before the file is deleted.
                    Process p = System.Diagnostics.Process.Start(myFilePath.ScanApp_UpdateIni_File);
                    p.WaitForExit();
                    p.Close();
                    p.Dispose();

                    //削除処理
                    File.Delete(myFilePath.ScanApp_UpdateIni_File);
                }
                catch
                {
                    // The error is shown and not rethrown, so Window_Loaded still goes on to start
                    // ScanApp.
                    Message.ErrMessage(Message.Err.SAUPDATE_UPDATEINI_FAILED);
                }
            }
        }

        /// <summary>
        /// ScanAppを起動する
        /// </summary>
        private void StartupScanApp()
        {            
            FilePathUnique myFilePath = new FilePathUnique();
            // The install folder path has no trailing separator, so one is added here.
            string sFilePath = myFilePath.ScanApp_AllUser_Folder + "\\ScanApp.exe";
            try
            {
                // WaitForInputIdle blocks until the new process is idle for input before this
                // window closes. If the start fails, or the process has no message loop, it throws
                // and the error message is shown.
                Process process = System.Diagnostics.Process.Start(sFilePath, "/UpdateSkip");
                process.WaitForInputIdle();
            }
            catch
            {
                Message.ErrMessage(Message.Err.SAUPDATE_EXECSCANAPP_FAILED);
            }
        }

        /// <summary>
        /// フォルダコピー（サブフォルダ含む）
        /// </summary>
        /// <param name="stSourcePath"></param>
        /// <param name="stDestPath"></param>
        /// <param name="bOverwrite"></param>
        public static void CopyDirectory(string stSourcePath, string stDestPath, bool bOverwrite)
        {
            //コピー先のディレクトリがなければ作成する
            if (System.IO.Directory.Exists(stDestPath) == false)
            {
                // A destination that did not exist takes the source folder's attributes. It is
                // then always filled completely, and because the flag is passed down, so are all
                // its subfolders.
                System.IO.Directory.CreateDirectory(stDestPath);
                System.IO.File.SetAttributes(stDestPath, System.IO.File.GetAttributes(stSourcePath));
                bOverwrite = true;
            }

            // In overwrite mode each failed file is shown and skipped, so one locked file does not
            // stop the rest. In the other mode only missing files are copied, and exceptions reach
            // the caller.
            if (bOverwrite)
            {
                //コピー先のディレクトリにファイルをコピーする
                foreach (string stSrcFile in System.IO.Directory.GetFiles(stSourcePath))
                {
                    try
                    {
                        string stDestFile;
                        //コピー先、コピー元のファイルパスを結合し、ファイルをコピーする
                        stDestFile = System.IO.Path.Combine(stDestPath, System.IO.Path.GetFileName(stSrcFile));
                        System.IO.File.Copy(stSrcFile, stDestFile, true);
                    }
                    catch (Exception e)
                    {
                        Common.Message.ShowMessageExeption(e,false);
                    }
                }
            }
            else
            {
                //コピー先のディレクトリにファイルをコピーする
                foreach (string stSrcFile in System.IO.Directory.GetFiles(stSourcePath))
                {
                    string stDestFile;
                    //コピー先、コピー元のファイルパスを結合し、ファイルをコピーする
                    stDestFile = System.IO.Path.Combine(stDestPath, System.IO.Path.GetFileName(stSrcFile));

                    if (System.IO.File.Exists(stDestFile) == false)
                    {
                        System.IO.File.Copy(stSrcFile, stDestFile, false);
                    }
                }
            }

            //コピー先のディレクトリにあるディレクトリで再帰する
            foreach (string stSrcDir in System.IO.Directory.GetDirectories(stSourcePath))
            {
                // Each subfolder is copied recursively with the current flag; a subfolder missing
                // at the destination switches to overwrite on its own.
                String stDestDir;
                //コピー先、コピー元のディレクトリパスを結合する
                stDestDir = System.IO.Path.Combine(stDestPath, System.IO.Path.GetFileName(stSrcDir));

                //結合先のフォルダの有無により上書きを可能にさせる
                CopyDirectory(stSrcDir, stDestDir, bOverwrite);
            }
        }

        /// <summary>
        /// コンソールから起動された場合の引数取得処理
        /// </summary>
        /// <returns></returns>
        private String GetArgumentCommand()
        {
            // Stays empty when the program was started without arguments.
            string ret = "";

            //オプション情報格納変数
            Hashtable ht = new Hashtable();

            int count = 0;

            // 引数を取得します。            
            foreach (string arg in Environment.GetCommandLineArgs())
            {
                // Index 0 holds the program path that GetCommandLineArgs puts first; each argument
                // is stored trimmed.
                ht[count] = arg.Trim();                          //引数内容をHashtableに格納

                count++;                                                    //件数カウント
            }

            // With the program path plus one argument the loop counts 2, which becomes 1 here, so
            // the first real argument at index 1 is returned. Any further arguments are ignored.
            count--;                                                        //exeが起動した引数もカウントするため、引数は見た目上、1つ減ってしまうので調整。
            if (count >= 1)
            {
                //オプション情報がある場合のみオプション設定階
                ret = ht[1].ToString();
            }
            

            return ret;
        }
    }
}
