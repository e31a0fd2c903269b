/*
 * Fixed message texts for registering and removing the link settings; the entry-error and success
 * texts each carry one {0} format placeholder, the other two none.
 */
namespace SAScanSnapSetting.Properties
{
    /// <summary>
    /// スキャンスナップ設定モジュールのメッセージ
    /// </summary>
    internal static class ResourceMessages
    {
        public const string SCANSNAPSETTING_ERR_NOTINSTALLED = "ScanSnap Managerがインストールされていません。";
        public const string SCANSNAPSETTING_ERR_ENTRY = "ScanSnap Managerへの連携設定の登録に失敗しました。{0}管理者権限で実行してください。";
        public const string SCANSNAPSETTING_ERR_DELETE = "ScanSnap Managerの連携設定の削除に失敗しました。";
        public const string SCANSNAPSETTING_INFO_SUCCEEDED = "ScanSnap Managerへの連携設定の登録が完了しました。{0}ScanSnap Managerで読み取った名刺はScanAppへ取り込まれます。";
    }
}
