using System;

namespace ScanApp.DataClass
{
    /// <summary> プロキシ情報 </summary>
    public class Proxy
    {
        /// <summary>
        /// プロキシ設定 アドレス
        /// </summary>
        public string address { get; private set; }
        /// <summary> プロキシ設定 ポート </summary>
        public string port { get; private set; }
        /// <summary> プロキシ設定 ユーザID </summary>
        public string userId { get; private set; }
        /// <summary> プロキシ設定 パスワード </summary>
        public string password { get; private set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="setAddress"></param>
        /// <param name="setPort"></param>
        /// <param name="setUserId"></param>
        /// <param name="setPassword"></param>
        public Proxy(string setAddress, string setPort, string setUserId, string setPassword)
        {
            // Each value is trimmed once here, so the stored settings never keep leading or
            // trailing spaces. A null argument throws, and no object is created.
            address = setAddress.Trim();
            port = setPort.Trim();
            userId = setUserId.Trim();
            password = setPassword.Trim();
        }
    }
}
