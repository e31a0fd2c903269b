using static ScanApp.Common.ConstData;

namespace ScanApp.DataClass
{
    /// <summary>
    /// ユーザー
    /// </summary>
    public class User
    {
        #region 所属者情報

        /// <summary> 所属者所属事業所ID </summary>
        public string OwnerDivisionId { get; set; }
        /// <summary> 所属者所属事業所連番 </summary>
        public string OwnerDivisionSeq { get; set; }
        /// <summary> 所属者所属事業所名(リスト名称付き) </summary>
        public string OwnerDivisionName { get; set; }
        /// <summary> 所属者ユーザーID </summary>
        public string OwnerUserId { get; set; }
        /// <summary> 所属者ユーザー名 </summary>
        public string OwnerUserName { get; set; }
        /// <summary> 事業所リスト名称 </summary>
        public string ListName { get; set; }
        /// <summary> ユーザーのカード枚数(他ユーザ含む) </summary>
        public int Cards { get; set; }
        /// <summary> 表裏自動判別状態 </summary>
        public int OpneFlag { get; set; }
        /// <summary> 自由記入切出し状態 </summary>
        public int FreeHandMemoFlag { get; set; }
        /// <summary> デジタル化モード </summary>
        public int DigitalizeMode { get; set; }
        /// <summary> 過去カード状態 </summary>
        public int PastCardFlag { get; set; }
        /// <summary> 補正処理モード </summary>
        public int EnglishMode { get; set; }
        /// <summary> 漢字OCR状態 </summary>
        public int JapaneseCheck { get; set; }
        /// <summary> ベストエフォート状態 </summary>
        public int BestEffortCheck { get; set; }
        /// <summary> 営業状態 </summary>
        public int SalesOnGoing { get; set; }
        /// <summary> スキャナ名称 </summary>
        public string ScannerName { get; set; }
        /// <summary> 環境情報コンピュータ名 </summary>
        public string EnvMachineName { get; set; }
        /// <summary> 環境情報ユーザー名 </summary>
        public string EnvUserName { get; set; }
        /// <summary> 環境情報IPアドレス </summary>
        public string EnvLocalIpAddress { get; set; }

        /// <summary> ログイン情報企業ID </summary>
        public string LoginCompanyId { get; set; }
        /// <summary> ログイン情報会員ID </summary>
        public string LoginId { get; set; }
        /// <summary> ログイン情報パスワード </summary>
        public string LoginPassword { get; set; }

        #endregion

        #region 送信者情報

        /// <summary> 送信者ユーザー名 </summary>
        public string SenderUserName { get; set; }
        /// <summary> 送信者ユーザーID </summary>
        public string SenderUserId { get; set; }
        /// <summary> 送信者所属事業所名(リスト名称付き) </summary>
        public string SenderDivisionName { get; set; }
        /// <summary> 送信者所属事業所ID </summary>
        public string SenderDivisionId { get; set; }
        /// <summary> 送信者所属企業名 </summary>
        public string SenderCompanyName { get; set; }
        /// <summary> 送信者所属企業ID </summary>
        public string SenderCompanyId { get; set; }

        #endregion

        #region その他情報

        public int CampaignNameVisible { get; set; }

        #endregion


        /// <summary>
        /// コンストラクタ
        /// </summary>
        public User()
        {
            OwnerDivisionId = string.Empty;
            OwnerDivisionName = string.Empty;
            OwnerUserId = string.Empty; 
            OwnerUserName = string.Empty;
            ListName = string.Empty;
            Cards = 0;
            OpneFlag = 0;
            FreeHandMemoFlag = 0;
            DigitalizeMode = 0;
            PastCardFlag = 0;
            ScannerName = string.Empty;  
            EnvMachineName = string.Empty;
            EnvUserName = string.Empty;
            EnvLocalIpAddress = string.Empty;
            LoginCompanyId = string.Empty;
            LoginId = string.Empty;
            LoginPassword = string.Empty;
            SenderUserName = string.Empty;
            SenderUserId = string.Empty;
            SenderDivisionName = string.Empty;
            SenderDivisionId = string.Empty;
            SenderCompanyName = string.Empty;
            SenderCompanyId = string.Empty;
            CampaignNameVisible = 0;
        }
    }
}
