namespace ScanApp.DataClass
{
    /// <summary>
    /// 種別
    /// </summary>
    public class Category
    {
        /// <summary> 種別ID </summary>
        public string CategoryId { get; set; }
        /// <summary> 種別 </summary>
        public string CategoryName { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Category()
        {
            // Both fields start as empty strings rather than null.
            CategoryId = string.Empty;
            CategoryName = string.Empty;
        }
    }
}
