namespace ScanApp.DataClass
{
    /// <summary>
    /// スキャナ
    /// </summary>
    public class Scanner
    {
        /// <summary> スキャナ名 </summary>
        public string Name { get; set; }
        /// <summary> カード連番(DB最新) </summary>
        public int CardSeqLatest { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Scanner()
        {
            // CardSeqLatest stays 0 until the latest card number from the database is set.
            Name = string.Empty;
            CardSeqLatest = 0;
        }
    }
}
