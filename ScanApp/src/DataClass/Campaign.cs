namespace ScanApp.DataClass
{
    /// <summary>
    /// キャンペーン
    /// </summary>
    public class Campaign
    {
        /// <summary> キャンペーンID </summary>
        public string CampaignId { get; set; }
        /// <summary> キャンペーン </summary>
        public string CampaignName { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Campaign()
        {
            // Both fields start as empty strings rather than null.
            CampaignId = string.Empty;
            CampaignName = string.Empty;
        }
    }
}
