namespace ScanApp.Common
{
    /// <summary>
    /// MessageWindow のボタン操作情報
    /// </summary>
    public enum ButtonActionMode
    {
        NONE = 0,       // 操作なし
        CANCEL = 1,     // オプション（中止）ボタン
    }
}
