namespace ScanApp.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class ResourceMsgCustomize {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ResourceMsgCustomize() {
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ScanApp.Properties.ResourceMsgCustomize", typeof(ResourceMsgCustomize).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string AUTOLOGIN_WARN_LOGINID_BLANK {
            get {
                return ResourceManager.GetString("AUTOLOGIN_WARN_LOGINID_BLANK", resourceCulture);
            }
        }
        
        public static string AUTOLOGIN_WARN_PASSWORD_BLANK {
            get {
                return ResourceManager.GetString("AUTOLOGIN_WARN_PASSWORD_BLANK", resourceCulture);
            }
        }

        public static string AutoLoginLabel {
            get {
                return ResourceManager.GetString("AutoLoginLabel", resourceCulture);
            }
        }
        
        public static string AutoLoginLabelLoginId {
            get {
                return ResourceManager.GetString("AutoLoginLabelLoginId", resourceCulture);
            }
        }
        
        public static string AutoLoginTitle {
            get {
                return ResourceManager.GetString("AutoLoginTitle", resourceCulture);
            }
        }
        
        public static string CAMPAIGN_ERR_SEARCH_NOCAMPAIGN {
            get {
                return ResourceManager.GetString("CAMPAIGN_ERR_SEARCH_NOCAMPAIGN", resourceCulture);
            }
        }
        
        public static string CAMPAIGN_ERR_SELECTNOCAMPAIGN {
            get {
                return ResourceManager.GetString("CAMPAIGN_ERR_SELECTNOCAMPAIGN", resourceCulture);
            }
        }
        
        public static string CampaignNameLabel {
            get {
                return ResourceManager.GetString("CampaignNameLabel", resourceCulture);
            }
        }
        
        public static string CATEGORY_CONFIRM {
            get {
                return ResourceManager.GetString("CATEGORY_CONFIRM", resourceCulture);
            }
        }
        
        public static string CATEGORY_ERR_SELECTNOCATEGORY {
            get {
                return ResourceManager.GetString("CATEGORY_ERR_SELECTNOCATEGORY", resourceCulture);
            }
        }
        
        public static string GETTER_CONFIRM {
            get {
                return ResourceManager.GetString("GETTER_CONFIRM", resourceCulture);
            }
        }
        
        public static string GETTER_INFO_SELECTNOGETTER {
            get {
                return ResourceManager.GetString("GETTER_INFO_SELECTNOGETTER", resourceCulture);
            }
        }
        
        public static string HTTPS_ERR_API_CAMPAIGNLIST_NOCAMPAIGN {
            get {
                return ResourceManager.GetString("HTTPS_ERR_API_CAMPAIGNLIST_NOCAMPAIGN", resourceCulture);
            }
        }
        
        public static string HTTPS_ERR_API_CAMPAIGNNAME_NOCAMPAIGN {
            get {
                return ResourceManager.GetString("HTTPS_ERR_API_CAMPAIGNNAME_NOCAMPAIGN", resourceCulture);
            }
        }
        
        public static string HTTPS_ERR_API_CATEGORYLIST_NOCATEGORY {
            get {
                return ResourceManager.GetString("HTTPS_ERR_API_CATEGORYLIST_NOCATEGORY", resourceCulture);
            }
        }
        
        public static string HTTPS_ERR_API_GETTERLIST_NOGETTER {
            get {
                return ResourceManager.GetString("HTTPS_ERR_API_GETTERLIST_NOGETTER", resourceCulture);
            }
        }
        
        public static string HTTPS_ERR_API_KUBUNLIST_NOKUBUN {
            get {
                return ResourceManager.GetString("HTTPS_ERR_API_KUBUNLIST_NOKUBUN", resourceCulture);
            }
        }
        
        public static string KUBUN_CONFIRM {
            get {
                return ResourceManager.GetString("KUBUN_CONFIRM", resourceCulture);
            }
        }
        
        public static string KUBUN_ERR_SELECTNOKUBUN {
            get {
                return ResourceManager.GetString("KUBUN_ERR_SELECTNOKUBUN", resourceCulture);
            }
        }
        
        public static string MAIN_CONFIRM_CONTINUE_SCAN {
            get {
                return ResourceManager.GetString("MAIN_CONFIRM_CONTINUE_SCAN", resourceCulture);
            }
        }
        
        public static string MAIN_ERR_LISTNAME_BLANK {
            get {
                return ResourceManager.GetString("MAIN_ERR_LISTNAME_BLANK", resourceCulture);
            }
        }
        
        public static string MAIN_ERR_LISTNAME_INSUFFICIENT {
            get {
                return ResourceManager.GetString("MAIN_ERR_LISTNAME_INSUFFICIENT", resourceCulture);
            }
        }
        
        public static string MAIN_ERR_LISTNAME_INVALID {
            get {
                return ResourceManager.GetString("MAIN_ERR_LISTNAME_INVALID", resourceCulture);
            }
        }
        
        public static string MAIN_ERR_SCAN_GETTERNOTSELECTED {
            get {
                return ResourceManager.GetString("MAIN_ERR_SCAN_GETTERNOTSELECTED", resourceCulture);
            }
        }
        
        public static string MAIN_WARN_IMAGECOUNT_TOOMANY {
            get {
                return ResourceManager.GetString("MAIN_WARN_IMAGECOUNT_TOOMANY", resourceCulture);
            }
        }
        
        public static string SCANAPP_PROGRESS_CAMPAIGNLIST_GETTING {
            get {
                return ResourceManager.GetString("SCANAPP_PROGRESS_CAMPAIGNLIST_GETTING", resourceCulture);
            }
        }
        
        public static string SCANAPP_PROGRESS_CAMPAIGNNAME_GETTING {
            get {
                return ResourceManager.GetString("SCANAPP_PROGRESS_CAMPAIGNNAME_GETTING", resourceCulture);
            }
        }
        
        public static string SCANAPP_PROGRESS_CATEGORYLIST_GETTING {
            get {
                return ResourceManager.GetString("SCANAPP_PROGRESS_CATEGORYLIST_GETTING", resourceCulture);
            }
        }
        
        public static string SCANAPP_PROGRESS_GETTERLIST_GETTING {
            get {
                return ResourceManager.GetString("SCANAPP_PROGRESS_GETTERLIST_GETTING", resourceCulture);
            }
        }
        
        public static string SCANAPP_PROGRESS_KUBUNLIST_GETTING {
            get {
                return ResourceManager.GetString("SCANAPP_PROGRESS_KUBUNLIST_GETTING", resourceCulture);
            }
        }
        
        public static string SCANAPP_PROGRESS_MAIN_LOADING_IMAGES {
            get {
                return ResourceManager.GetString("SCANAPP_PROGRESS_MAIN_LOADING_IMAGES", resourceCulture);
            }
        }
        
        public static string ScannerLabelSelectFolder {
            get {
                return ResourceManager.GetString("ScannerLabelSelectFolder", resourceCulture);
            }
        }
        
        public static string titleCampaignlistGetting {
            get {
                return ResourceManager.GetString("titleCampaignlistGetting", resourceCulture);
            }
        }
        
        public static string titleCampaignname {
            get {
                return ResourceManager.GetString("titleCampaignname", resourceCulture);
            }
        }
        
        public static string titleCampaignnameGetting {
            get {
                return ResourceManager.GetString("titleCampaignnameGetting", resourceCulture);
            }
        }
        
        public static string titleCategorylistGetting {
            get {
                return ResourceManager.GetString("titleCategorylistGetting", resourceCulture);
            }
        }
        
        public static string titleGetterlistGetting {
            get {
                return ResourceManager.GetString("titleGetterlistGetting", resourceCulture);
            }
        }
        
        public static string titleKubunlistGetting {
            get {
                return ResourceManager.GetString("titleKubunlistGetting", resourceCulture);
            }
        }
        
        public static string UserLabelBu {
            get {
                return ResourceManager.GetString("UserLabelBu", resourceCulture);
            }
        }
    }
}
