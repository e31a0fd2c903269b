using System;

namespace ScanApp.DataClass
{
    /// <summary>
    /// セッション
    /// </summary>
    public class Session
    {
        /// <summary> セッションKey </summary>
        public string SessionKey { get; private set; }
        /// <summary> セッションID </summary>
        public string SessionID { get; private set; }
        /// <summary> 送信ID </summary>
        public string SendID { get; private set; }
        /// <summary> カードID </summary>
        public string CardID { get; set; }

        /// <summary>
        /// スキャナ用セッション情報設定
        /// </summary>
        /// <param name="setId"></param>
        /// <param name="setValue"></param>
        /// <param name="setSendId"></param>
        public void SetSessionData(
            string setId,
            string setValue,
            string setSendId)
        {
            // Values are trimmed, and a null argument throws. CardID is reset, so an earlier card
            // is not carried into the new session.
            SessionKey = setId.Trim();
            SessionID = setValue.Trim();
            SendID = setSendId.Trim();
            CardID = "";
        }

        /// <summary>
        /// This copies only the key, the session ID and the send ID. The destination's CardID is
        /// left as it was. The instance it is called on is not used, and the private setters can be
        /// written here because both objects are Sessions.
        /// </summary>
        public void CopySessionData(
            Session SessionSource, 
            Session SessionDest)
        {
            SessionDest.SessionKey = SessionSource.SessionKey;
            SessionDest.SessionID = SessionSource.SessionID;
            SessionDest.SendID = SessionSource.SendID;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Session()
        {
        }
    }
}
