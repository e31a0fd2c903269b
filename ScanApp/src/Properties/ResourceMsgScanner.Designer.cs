namespace ScanApp.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class ResourceMsgScanner {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ResourceMsgScanner() {
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ScanApp.Properties.ResourceMsgScanner", typeof(ResourceMsgScanner).Assembly);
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
        
        public static string MAIN_ERR_SCANSNAP_NOTRUNNING {
            get {
                return ResourceManager.GetString("MAIN_ERR_SCANSNAP_NOTRUNNING", resourceCulture);
            }
        }
        
        public static string SCANNER_PFU_SCANNER_NAME {
            get {
                return SCANNER_TELDANEX_SCANNER_NAME;
            }
        }
        
        public static string SCANNER_TELDANEX_SCANNER_NAME {
            get {
                return ResourceManager.GetString("SCANNER_TELDANEX_SCANNER_NAME", resourceCulture);
            }
        }
        
        public static string SCANSNAP_ERR_RELEASE_ERR1 {
            get {
                return ResourceManager.GetString("SCANSNAP_ERR_RELEASE_ERR1", resourceCulture);
            }
        }
        
        public static string SCANSNAP_ERR_RELEASE_ERR2 {
            get {
                return ResourceManager.GetString("SCANSNAP_ERR_RELEASE_ERR2", resourceCulture);
            }
        }
        
        public static string SCANSNAP_ERR_RELEASE_ERR4 {
            get {
                return ResourceManager.GetString("SCANSNAP_ERR_RELEASE_ERR4", resourceCulture);
            }
        }
        
        public static string SCANSNAP_ERR_RELEASE_ERR5 {
            get {
                return ResourceManager.GetString("SCANSNAP_ERR_RELEASE_ERR5", resourceCulture);
            }
        }
        
        public static string SCANSNAP_ERR_RELEASE_ERR99 {
            get {
                return ResourceManager.GetString("SCANSNAP_ERR_RELEASE_ERR99", resourceCulture);
            }
        }
        
        public static string SCANSNAP_ERR_RESERVE_ERR1 {
            get {
                return ResourceManager.GetString("SCANSNAP_ERR_RESERVE_ERR1", resourceCulture);
            }
        }
        
        public static string SCANSNAP_ERR_RESERVE_ERR2 {
            get {
                return ResourceManager.GetString("SCANSNAP_ERR_RESERVE_ERR2", resourceCulture);
            }
        }
        
        public static string SCANSNAP_ERR_RESERVE_ERR99 {
            get {
                return ResourceManager.GetString("SCANSNAP_ERR_RESERVE_ERR99", resourceCulture);
            }
        }
        
        public static string SCANSNAP_ERR_STARTSCAN_ERR1 {
            get {
                return ResourceManager.GetString("SCANSNAP_ERR_STARTSCAN_ERR1", resourceCulture);
            }
        }
        
        public static string SCANSNAP_ERR_STARTSCAN_ERR5 {
            get {
                return ResourceManager.GetString("SCANSNAP_ERR_STARTSCAN_ERR5", resourceCulture);
            }
        }
        
        public static string SCANSNAP_ERR_STARTSCAN_ERR6 {
            get {
                return ResourceManager.GetString("SCANSNAP_ERR_STARTSCAN_ERR6", resourceCulture);
            }
        }
        
        public static string SCANSNAP_ERR_STARTSCAN_ERR99 {
            get {
                return ResourceManager.GetString("SCANSNAP_ERR_STARTSCAN_ERR99", resourceCulture);
            }
        }
        
        public static string TWAIN_ERR_SCAN_CANCEL {
            get {
                return ResourceManager.GetString("TWAIN_ERR_SCAN_CANCEL", resourceCulture);
            }
        }
        
        public static string TWAIN_ERR_SCAN_NOPAPER {
            get {
                return ResourceManager.GetString("TWAIN_ERR_SCAN_NOPAPER", resourceCulture);
            }
        }
        
        public static string TWAIN_ERR_SCAN_UNSUPPORTED1 {
            get {
                return ResourceManager.GetString("TWAIN_ERR_SCAN_UNSUPPORTED1", resourceCulture);
            }
        }
        
        public static string TWAIN_ERR_SCAN_UNSUPPORTED2 {
            get {
                return ResourceManager.GetString("TWAIN_ERR_SCAN_UNSUPPORTED2", resourceCulture);
            }
        }
        
        public static string TWAIN_ERR_SCAN_UNSUPPORTED3 {
            get {
                return ResourceManager.GetString("TWAIN_ERR_SCAN_UNSUPPORTED3", resourceCulture);
            }
        }
        
        public static string TWAIN_ERR_SCAN_UNSUPPORTED4 {
            get {
                return ResourceManager.GetString("TWAIN_ERR_SCAN_UNSUPPORTED4", resourceCulture);
            }
        }
    }
}
