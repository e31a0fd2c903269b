namespace ScanApp.DataClass
{
    /// <summary>
    /// 区分
    /// </summary>
    public class Kubun
    {
        /// <summary> 区分ID </summary>
        public string KubunId { get; set; }
        /// <summary> 区分 </summary>
        public string KubunName { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Kubun()
        {
            // Both fields start as empty strings rather than null.
            KubunId = string.Empty;
            KubunName = string.Empty;
        }
    }
}
