/*
 * Holds the shared constants: the command-line switch text for debug mode and the log size limit.
 */
namespace SAUpdate.Common
{
    public static class ConstData
    {
        /// <summary>
        /// 引数コマンド定義
        /// </summary>
        public static class ArgumentCommand
        {
            public const string DEBUG_MODE = "/debug";
        }

        /// <summary>
        /// ログファイル書き込みサイズ上限
        /// </summary>
        public static class LogFileSize
        {
            /// <summary>
            /// Measured in bytes. Message.WriteLog deletes a log file that is larger than this
            /// before it writes the next entry.
            /// </summary>
            public const long MAX_FILESIZE = 1000000;
        }        
    }
}
