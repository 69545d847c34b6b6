namespace CylaTec {
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "9.0.0.0")]
    internal sealed partial class Settings1 : global::System.Configuration.ApplicationSettingsBase {
        private static Settings1 defaultInstance = ((Settings1)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings1())));
        
        public Settings1() {
        }
        
        private void SettingChangingEventHandler(object sender, global::System.Configuration.SettingChangingEventArgs e) {
        }
        
        private void SettingsSavingEventHandler(object sender, global::System.ComponentModel.CancelEventArgs e) {
        }
        
        public static Settings1 Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public global::CylaTec.SeasonalAdjustment.SAProcessing.CoherenceDiagnosticsConfiguration CoherenceDiagnosticsConfiguration {
            get {
                return ((global::CylaTec.SeasonalAdjustment.SAProcessing.CoherenceDiagnosticsConfiguration)(this["CoherenceDiagnosticsConfiguration"]));
            }
            set {
                this["CoherenceDiagnosticsConfiguration"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public global::CylaTec.SeasonalAdjustment.SAProcessing.ResidualsDiagnosticsConfiguration ResidualsDiagnosticsConfiguration {
            get {
                return ((global::CylaTec.SeasonalAdjustment.SAProcessing.ResidualsDiagnosticsConfiguration)(this["ResidualsDiagnosticsConfiguration"]));
            }
            set {
                this["ResidualsDiagnosticsConfiguration"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public global::CylaTec.SeasonalAdjustment.SAProcessing.ResidualSeasonalityDiagnosticsConfiguration ResidualSeasonalityDiagnosticsConfiguration {
            get {
                return ((global::CylaTec.SeasonalAdjustment.SAProcessing.ResidualSeasonalityDiagnosticsConfiguration)(this["ResidualSeasonalityDiagnosticsConfiguration"]));
            }
            set {
                this["ResidualSeasonalityDiagnosticsConfiguration"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public global::CylaTec.SeasonalAdjustment.SAProcessing.SpectralDiagnosticsConfiguration SpectralDiagnosticsConfiguration {
            get {
                return ((global::CylaTec.SeasonalAdjustment.SAProcessing.SpectralDiagnosticsConfiguration)(this["SpectralDiagnosticsConfiguration"]));
            }
            set {
                this["SpectralDiagnosticsConfiguration"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public global::CylaTec.SeasonalAdjustment.SAProcessing.SeatsDiagnosticsConfiguration SeatsDiagnosticsConfiguration {
            get {
                return ((global::CylaTec.SeasonalAdjustment.SAProcessing.SeatsDiagnosticsConfiguration)(this["SeatsDiagnosticsConfiguration"]));
            }
            set {
                this["SeatsDiagnosticsConfiguration"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public global::CylaTec.SeasonalAdjustment.SAProcessing.MDiagnosticsConfiguration MDiagnosticsConfiguration {
            get {
                return ((global::CylaTec.SeasonalAdjustment.SAProcessing.MDiagnosticsConfiguration)(this["MDiagnosticsConfiguration"]));
            }
            set {
                this["MDiagnosticsConfiguration"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public global::CylaTec.SeasonalAdjustment.SAProcessing.OutliersDiagnosticsConfiguration OutliersDiagnosticsConfiguration {
            get {
                return ((global::CylaTec.SeasonalAdjustment.SAProcessing.OutliersDiagnosticsConfiguration)(this["OutliersDiagnosticsConfiguration"]));
            }
            set {
                this["OutliersDiagnosticsConfiguration"] = value;
            }
        }
    }
}
