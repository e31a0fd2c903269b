namespace ScanApp.DataClass
{
    /// <summary>
    /// キャンペーン名称
    /// </summary>
    public class CampaignName
    {
        /// <summary> キャンペーン名称ID </summary>
        public string CampaignNameId { get; set; }
        /// <summary> キャンペーン名称 </summary>
        public string CampaignNameName { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CampaignName()
        {
            // Both fields start as empty strings, so callers get a non-null value.
            CampaignNameId = string.Empty;
            CampaignNameName = string.Empty;
        }
    }
}
