using static ScanApp.Common.ConstData;

namespace ScanApp.DataClass
{
    /// <summary>
    /// 事業所
    /// </summary>
    public class Division
    {
        /// <summary> 事業所ID </summary>
        public string DivisionID { get; set; }
        /// <summary> 事業所連番 </summary>
        public string DivisionSeq { get; set; }
        /// <summary> 事業所名カナ </summary>
        public string DivisionName { get; set; }
        /// <summary> 事業所名 </summary>
        public string DivisionLabelName { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Division()
        {

            DivisionID = string.Empty;
            DivisionSeq = string.Empty;

            DivisionName = string.Empty;
            DivisionLabelName = string.Empty;
        }
    }
}
