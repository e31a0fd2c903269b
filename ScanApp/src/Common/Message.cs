/*
 * Shows WPF message boxes titled from string resources and appends timestamped lines to
 * per-executable log files in the user folder. WriteDebugLog writes only when DebugMode is 1 and
 * passes its text to WriteLog. WriteLog picks the debug or error file by level, deletes the
 * older-named log files, and deletes an oversized log before OutputLogFile appends the line in
 * shift_jis. DebugMode, owner_user_id and sender_user_id are static, so their values are shared by
 * every caller in the process.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.Text;

using ScanApp.Properties;


namespace ScanApp.Common
{
    public static class Message
    {
        /// <summary>
        /// Only the value 1 enables debug logging; the default 0, and any other value, suppresses
        /// WriteDebugLog output.
        /// </summary>
        public static int DebugMode { get; set; }
        public static string owner_user_id { get; set; }
        public static string sender_user_id { get; set; }

        public static MessageBoxResult ErrMessage(string message)
        {
            // System.Windows is written out because System.Windows.Forms is also imported and also
            // has a MessageBox, so the unqualified name would be ambiguous.
            return System.Windows.MessageBox.Show(message, ResourceMessages.titleError, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
        }
        public static MessageBoxResult WarningMessage(string message, System.Windows.MessageBoxButton msgBtn)
        {
            // The caller picks the buttons, and the returned result tells which one was pressed.
            return System.Windows.MessageBox.Show(message, ResourceMessages.titleWarning, msgBtn, System.Windows.MessageBoxImage.Warning);
        }
        public static MessageBoxResult ConfirmMessage(string message, System.Windows.MessageBoxButton msgBtn)
        {
            return System.Windows.MessageBox.Show(message, ResourceMessages.titleConfirmation, msgBtn, System.Windows.MessageBoxImage.Information);
        }
        public static void InfoMessage(string message)
        {
            System.Windows.MessageBox.Show(message, ResourceMessages.titleInformation, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
        }
        public static MessageBoxResult ShowMessageException(Exception e)
        {
            // This overload always shows the dialog.
            return ShowMessageException(e, true);
        }
        public static MessageBoxResult ShowMessageException(Exception e, bool showMessage)
        {
            String exceptionText;                   

            exceptionText = "Message : " + e.Message + Environment.NewLine;                      // 原因となった例外の、スローされた原因
            exceptionText += "Source : " + e.Source + Environment.NewLine;                       // エラーの発生元、エラーを起こしたアプリケーションまたはオブジェクト名
            exceptionText += "TargetSite : " + e.TargetSite + Environment.NewLine;                      // 例外をスローしたメソッド
            exceptionText += "InnerException : " + e.InnerException + Environment.NewLine;               // 発生した例外
            exceptionText += "StackTrace : " + e.StackTrace + Environment.NewLine;               // メソッドが呼び出された順序を表す文字列

            // When showMessage is false, no dialog appears and OK is returned, so callers that
            // branch on the result go on as if the user had acknowledged.
            if (showMessage)
            {
                StringBuilder errorMessage = new StringBuilder();
                // The dialog shows two fixed resource lines, not the exception's details.
                errorMessage.AppendLine(ResourceMessages.UNHANDLED_EXCEPTION1);
                errorMessage.AppendLine(ResourceMessages.UNHANDLED_EXCEPTION2);
                return System.Windows.MessageBox.Show(errorMessage.ToString(), ResourceMessages.titleError, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
            }
            else
            {
                return MessageBoxResult.OK;
            }
        } 


        /// <summary>
        /// デバックメッセージ
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public static void WriteDebugLog(String message)
        {
            if (Message.DebugMode == 1)
            {
                WriteLog(message, "DEBUG");
            }
        }

        /// <summary>
        /// エラーメッセージ
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public static void WriteLog(String message, String error_level = "DEBUG")
        {
            // Line layout: short date, space, long time, a dot, three-digit milliseconds, space,
            // message, newline; the date and time formats follow the current culture.
            StringBuilder sb = new StringBuilder();
            // テキストに追加したい文字列
            sb.Append(DateTime.Now.ToShortDateString());
            sb.Append(" ");
            sb.Append(DateTime.Now.ToLongTimeString() + "." + DateTime.Now.ToString("fff"));
            sb.Append(" ");
            sb.AppendLine(message);

            // Example: for an entry module named ScanApp.exe, the base name is ScanApp, giving old
            // files ScanApp.log and ScanAppErr.log, and new files ScanApplication.log and
            // ScanAppError.log.
            String entryAssemblyName = Assembly.GetEntryAssembly().ManifestModule.Name;
            FilePathUnique v_filepathunique = new FilePathUnique();

            // 旧ログファイルを削除する
            String logFilePath = v_filepathunique.ScanApp_User_Folder + "\\" + entryAssemblyName.Replace(".exe", "") + ".log";          // 旧デバックログファイル
            String errorLogFilePath = v_filepathunique.ScanApp_User_Folder + "\\" + entryAssemblyName.Replace(".exe", "") + "Err.log";          // 旧エラーログファイル

            // If either old file exists, both are deleted; File.Delete does not throw for a
            // missing file, so deleting the absent one is harmless, and since this runs on every
            // write, the old names are removed at the first log call.
            if  (File.Exists(logFilePath) || File.Exists(errorLogFilePath))  
            {
                File.Delete(logFilePath);                   //　削除する
                File.Delete(errorLogFilePath);              //　削除する
            }

            // 新ログを書き込む
            logFilePath = v_filepathunique.ScanApp_User_Folder + "\\" + entryAssemblyName.Replace(".exe", "") + "lication.log";          // デバックログファイル
            errorLogFilePath = v_filepathunique.ScanApp_User_Folder + "\\" + entryAssemblyName.Replace(".exe", "") + "Error.log";          // エラーログファイル

            String filePath;

            // ERR selects the error log; DEBUG, any other level, and null (which matches no case)
            // go to the debug log.
            switch (error_level)
            {
                case "DEBUG":
                    filePath = logFilePath;
                    break;
                case "ERR":
                    filePath = errorLogFilePath;
                    break;
                default:
                    filePath = logFilePath;
                    break;
            }

            // An oversized log is deleted whole, not trimmed, and the comparison is strictly
            // greater, so a file can exceed the limit by one entry until the next write removes
            // it.
            if (File.Exists(filePath))
            {
                FileInfo fi = new FileInfo(filePath);
                long fs = fi.Length;

                if (fs > ConstData.LogFileSize.MAX_FILESIZE)
                {
                    File.Delete(filePath);                   //　削除する
                }
            }

            // デバック行書き込み
            OutputLogFile(filePath, sb.ToString());
        }

        /// <summary>
        /// ログファイル出力
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public static void OutputLogFile(String filePath, String message)
        {
            // ファイルに追記
            // ファイルが存在しない場合は、ファイルを作成
            // shift_jis
            System.IO.StreamWriter sw = new System.IO.StreamWriter(filePath, true, System.Text.Encoding.GetEncoding("shift_jis"));

            sw.Write(message);

            // Close flushes the buffered text and releases the file handle, so the next call can
            // open the same file again.
            sw.Close();
        }
    }
}
