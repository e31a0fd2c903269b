/*
 * Collects the user-facing strings, the message-box helpers and file logging. ShowMessageExeption
 * shows a fixed two-sentence error notice, or skips the dialog and returns OK. WriteDebugLog
 * passes messages to WriteLog only when DebugMode is 1. WriteLog removes logs with older names,
 * chooses the debug or error file from the level, discards a file over the size limit, and appends
 * through OutputLogFile in Shift_JIS.
 */
namespace SAUpdate.Common
{
    using System;
    using System.Diagnostics;
    using System.Reflection;
    using System.Text;
    using System.Windows;

    /// <summary>
    /// メッセージ
    /// </summary>
    public static class Message
    {
        /// <summary>
        /// タイトル
        /// </summary>
        public static class Title
        {
            /// <summary>
            /// 共通処理
            /// </summary>
            public const string SAUPDATE_RUNNING = "プログラム更新中・・・";
            public const string SAUPDATE_TITLE_INFORMATION = "情報";
            public const string SAUPDATE_TITLE_WARNING = "警告";
            public const string SAUPDATE_TITLE_ERROR = "エラー";
        }

        /// <summary>
        /// 進捗メッセージ表示
        /// </summary>
        public static class ProgressMessage
        {
            /// <summary>
            /// 更新処理画面
            /// </summary>
            public const string SAUPDATE_MESSAGE = "名刺スキャンアプリケーションを最新バージョンへアップデート中です・・・";

        }

        /// <summary>
        /// エラーメッセージ
        /// </summary>
        public static class Err
        {
            /// <summary>
            /// 更新処理画面
            /// </summary>
            public const string SAUPDATE_UPDATE_FAILED = "アップデートに失敗しました。";
            public const string SAUPDATE_UPDATEINI_FAILED = "定義ファイルの更新に失敗しました。";
            public const string SAUPDATE_EXECSCANAPP_FAILED = "スキャンアプリケーションの起動に失敗しました。";
            public const string SAUPDATE_EXCEPTION1 = "予期せぬエラーが発生したため、アプリケーションを終了します。";
            public const string SAUPDATE_EXCEPTION2 = "同じエラーが繰り返して発生する場合は、Windowsを再起動後に実行してください。";
        }


        /// <summary>
        /// デバッグモード管理
        /// </summary>
        public static int DebugMode { get; set; }

        /// <summary>
        /// エラーメッセージ表示
        /// </summary>
        /// <param name="message"></param>
        public static void ErrMessage(string message)
        {
            // MessageBoxImage.Hand is the same value as Error and Stop.
            MessageBox.Show(message, Title.SAUPDATE_TITLE_ERROR, MessageBoxButton.OK, MessageBoxImage.Hand);
        }

        /// <summary>
        /// 警告メッセージ表示
        /// </summary>
        /// <param name="message"></param>
        /// <param name="msgBtn"></param>
        /// <returns></returns>
        public static MessageBoxResult WarningMessage(string message, MessageBoxButton msgBtn)
        {
            // The caller chooses the buttons and gets back the one pressed, so it can branch on
            // the answer.
            return MessageBox.Show(message, Title.SAUPDATE_TITLE_WARNING, msgBtn, MessageBoxImage.Warning);
        }

        /// <summary>
        /// 情報メッセージ表示
        /// </summary>
        /// <param name="message"></param>
        public static void InfoMessage(string message)
        {
            MessageBox.Show(message, Title.SAUPDATE_TITLE_INFORMATION,  MessageBoxButton.OK, MessageBoxImage.Information);
        }

        /// <summary>
        /// 例外メッセージ表示
        /// </summary>
        /// <param name="e"></param>
        public static MessageBoxResult ShowMessageExeption(Exception e)
        {
            // This shortcut always displays the dialog.
            return Common.Message.ShowMessageExeption(e, true);
        }

        /// <summary>
        /// 例外メッセージ表示
        /// </summary>
        /// <param name="e"></param>
        /// <param name="showMessage"></param>
        public static MessageBoxResult ShowMessageExeption(Exception e, bool showMessage)
        {
            string logMessage = "Message : " + e.Message + Environment.NewLine;
            logMessage += "Source : " + e.Source + Environment.NewLine;
            logMessage += "TargetSite : " + e.TargetSite + Environment.NewLine;
            logMessage += "InnerException : " + e.InnerException + Environment.NewLine;
            logMessage += "StackTrace : " + e.StackTrace + Environment.NewLine;

            // With showMessage false no dialog appears and OK is returned. A caller such as App
            // then reacts as if the user had acknowledged the dialog.
            if (showMessage == true)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(Common.Message.Err.SAUPDATE_EXCEPTION1);
                sb.AppendLine(Common.Message.Err.SAUPDATE_EXCEPTION2);
                // The user sees only the two fixed sentences, never the exception details.
                return MessageBox.Show(sb.ToString(), Title.SAUPDATE_TITLE_ERROR, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            else
            {
                return MessageBoxResult.OK;
            }
        }

        /// <summary>
        /// デバッグ用ログ出力
        /// </summary>
        /// <param name="message"></param>
        public static void WriteDebugLog(String message)
        {
            // Only the exact value 1 enables output; 0 or any other value drops the message
            // silently.
            if (DebugMode == 1)
            {
                WriteLog(message, "DEBUG");
            }
        }

        /// <summary>
        /// ログ出力処理
        /// </summary>
        /// <param name="message"></param>
        /// <param name="error_level"></param>
        public static void WriteLog(String message, String error_level = "DEBUG")
        {
            StringBuilder sb = new StringBuilder();
            // Date and time come from two separate reads of Now and use current-culture formats.
            // Two spaces then separate the timestamp from the message.
            sb.Append(System.DateTime.Now.ToShortDateString());
            sb.Append(" ");
            sb.Append(System.DateTime.Now.ToLongTimeString());
            sb.Append("  ");
            sb.AppendLine(message);

            // For example, "SAUpdate.exe" gives the base name "SAUpdate" after the Replace calls
            // below.
            String module = Assembly.GetEntryAssembly().ManifestModule.Name;

            //バージョンアップ前のファイルを削除する
            FilePathUnique myFilePath = new FilePathUnique();
            String oldDbgFilePath = myFilePath.ScanApp_User_Folder + "\\" + module.Replace(".exe", "") + ".log";
            String oldErrFilePath = myFilePath.ScanApp_User_Folder + "\\" + module.Replace(".exe", "") + "Err.log";
            // If either file exists, both are deleted. File.Delete does not throw for a missing
            // file, and the folder is known to exist at this point.
            if (System.IO.File.Exists(oldDbgFilePath) == true || System.IO.File.Exists(oldErrFilePath) == true)
            {
                System.IO.File.Delete(oldDbgFilePath);
                System.IO.File.Delete(oldErrFilePath);
            }

            //出力するファイルパスを決定する
            String dbgFilePath = myFilePath.ScanApp_User_Folder + "\\" + module.Replace(".exe", "") + "lication.log";
            String errFilePath = myFilePath.ScanApp_User_Folder + "\\" + module.Replace(".exe", "") + "Error.log";
            String locFilePath;
            // Only the exact text "ERR" selects the error file. "DEBUG", any other level and null
            // all fall through to the debug file.
            switch (error_level)
            {
                case "DEBUG":
                    locFilePath = dbgFilePath;
                    break;

                case "ERR":
                    locFilePath = errFilePath;
                    break;

                default:
                    locFilePath = dbgFilePath;
                    break;
            }

            //サイズが大きくなったらオーバーライトで出力する
            if (System.IO.File.Exists(locFilePath)==true)
            {
                System.IO.FileInfo fecScanAppLog = new System.IO.FileInfo(locFilePath);
                long fileSize = fecScanAppLog.Length;
                // The test is strictly greater, so a file of exactly 1,000,000 bytes is kept. The
                // check runs before the write, so a file can exceed the limit by one entry before
                // it is removed.
                if (fileSize > ConstData.LogFileSize.MAX_FILESIZE)
                {
                    System.IO.File.Delete(locFilePath);
                }                
            }

            //出力する
            OutputLogFile(locFilePath, sb.ToString());            
        }

        /// <summary>
        /// ログファイル出力処理
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="message"></param>
        public static void OutputLogFile(String filePath, String message)
        {
            // Appending creates the file if it is missing, but StreamWriter does not create
            // directories. The user CardScanApp folder must therefore already exist.
            System.IO.StreamWriter sw = new System.IO.StreamWriter(filePath, true, Encoding.GetEncoding("shift_jis"));
            sw.Write(message);
            // Closing flushes and releases the file so the next WriteLog can read its size or
            // delete it.
            sw.Close();
        }
    }
}
