namespace ScanApp.DataClass
{
    /// <summary>
    /// 取得元
    /// </summary>
    public class Getter
    {
        /// <summary> 取得元ID </summary>
        public string GetterId { get; set; }
        /// <summary> 取得元 </summary>
        public string GetterName { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Getter()
        {
            // Both fields start as empty strings rather than null.
            GetterId = string.Empty;
            GetterName = string.Empty;
        }
    }
}
