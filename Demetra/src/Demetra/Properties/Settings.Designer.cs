namespace Demetra.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "9.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("MdiStandard")]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::Nevron.UI.WinForm.Docking.DocumentViewStyle DocumentViewStyle {
            get {
                return ((global::Nevron.UI.WinForm.Docking.DocumentViewStyle)(this["DocumentViewStyle"]));
            }
            set {
                this["DocumentViewStyle"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string LogThreshold {
            get {
                return ((string)(this["LogThreshold"]));
            }
            set {
                this["LogThreshold"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string ConversionPattern {
            get {
                return ((string)(this["ConversionPattern"]));
            }
            set {
                this["ConversionPattern"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0, 0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Drawing.Point Location {
            get {
                return ((global::System.Drawing.Point)(this["Location"]));
            }
            set {
                this["Location"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string DefaultSkin {
            get {
                return ((string)(this["DefaultSkin"]));
            }
            set {
                this["DefaultSkin"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string LayoutStream {
            get {
                return ((string)(this["LayoutStream"]));
            }
            set {
                this["LayoutStream"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::Demetra.WorkSpaceSettings WKSSetting {
            get {
                return ((global::Demetra.WorkSpaceSettings)(this["WKSSetting"]));
            }
            set {
                this["WKSSetting"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::Demetra.BrowsersSettings BrowsersSettings {
            get {
                return ((global::Demetra.BrowsersSettings)(this["BrowsersSettings"]));
            }
            set {
                this["BrowsersSettings"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::Demetra.ExcelFormatterSettings ExcelFormatterSettings {
            get {
                return ((global::Demetra.ExcelFormatterSettings)(this["ExcelFormatterSettings"]));
            }
            set {
                this["ExcelFormatterSettings"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::Demetra.TxtFormatterSettings TxtFormatterSettings {
            get {
                return ((global::Demetra.TxtFormatterSettings)(this["TxtFormatterSettings"]));
            }
            set {
                this["TxtFormatterSettings"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Collections.Specialized.StringCollection WKSMRU {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["WKSMRU"]));
            }
            set {
                this["WKSMRU"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::Demetra.DefaultDirectories DefaultDirectories {
            get {
                return ((global::Demetra.DefaultDirectories)(this["DefaultDirectories"]));
            }
            set {
                this["DefaultDirectories"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::Demetra.DefaultSpecifications DefaultSpecifications {
            get {
                return ((global::Demetra.DefaultSpecifications)(this["DefaultSpecifications"]));
            }
            set {
                this["DefaultSpecifications"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool UpgradeSettings {
            get {
                return ((bool)(this["UpgradeSettings"]));
            }
            set {
                this["UpgradeSettings"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Undefined")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::CylaTec.SeasonalAdjustment.SAProcessing.SAMethod DefaultMethod {
            get {
                return ((global::CylaTec.SeasonalAdjustment.SAProcessing.SAMethod)(this["DefaultMethod"]));
            }
            set {
                this["DefaultMethod"] = value;
            }
        }
        	
		[global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::Demetra.DefaultDisabledSAResult DefaultDisabledResults {
            get {
                return ((global::Demetra.DefaultDisabledSAResult)(this["DefaultDisabledResults"]));
            }
            set {
                this["DefaultDisabledResults"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.String ExcelDataSourceId {
            get {
                return ((global::System.String)(this["ExcelDataSourceId"]));
            }
            set {
                this["ExcelDataSourceId"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.String OdbcDataSourceId {
            get {
                return ((global::System.String)(this["OdbcDataSourceId"]));
            }
            set {
                this["OdbcDataSourceId"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.String SdmxDataSourceId {
            get {
                return ((global::System.String)(this["SdmxDataSourceId"]));
            }
            set {
                this["SdmxDataSourceId"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Boolean ExcelSimplifyTree {
            get {
                return ((global::System.Boolean)(this["ExcelSimplifyTree"]));
            }
            set {
                this["ExcelSimplifyTree"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Boolean OdbcSimplifyTree {
            get {
                return ((global::System.Boolean)(this["OdbcSimplifyTree"]));
            }
            set {
                this["OdbcSimplifyTree"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Boolean SdmxSimplifyTree {
            get {
                return ((global::System.Boolean)(this["SdmxSimplifyTree"]));
            }
            set {
                this["SdmxSimplifyTree"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Collections.Specialized.StringCollection ExcelStarredIds {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["ExcelStarredIds"]));
            }
            set {
                this["ExcelStarredIds"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Collections.Specialized.StringCollection OdbcStarredIds {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["OdbcStarredIds"]));
            }
            set {
                this["OdbcStarredIds"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Collections.Specialized.StringCollection SdmxStarredIds {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["SdmxStarredIds"]));
            }
            set {
                this["SdmxStarredIds"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.String RESTfulWSDataSourceId {
            get {
                return ((global::System.String)(this["RESTfulWSDataSourceId"]));
            }
            set {
                this["RESTfulWSDataSourceId"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Collections.Specialized.StringCollection RESTfulWSStarredIds {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["RESTfulWSStarredIds"]));
            }
            set {
                this["RESTfulWSStarredIds"] = value;
            }
        }
    }
}
