/*
 * Keeps the user-scoped default configurations of the CSV, ODBC, spreadsheet and text outputs in
 * one shared settings object, reached through Default. Each property reads or writes the settings
 * indexer under a key equal to its own name and casts the stored object to its configuration type.
 */
namespace TSOutputs {
    /// <summary>
    /// User settings of the outputs: the default configuration of each output factory, saved when the shared
    /// factory is disposed.
    /// </summary>
    internal sealed partial class Settings2 : global::System.Configuration.ApplicationSettingsBase {
        /// <summary>
        /// Synchronized wraps the instance so that calls from several threads are serialized; every
        /// caller of Default gets this same object.
        /// </summary>
        private static Settings2 defaultInstance = ((Settings2)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings2())));
        
        public static Settings2 Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>
        /// User scope lets the value be changed at run time and saved per user, whereas
        /// application-scoped settings are read-only.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        public global::CylaTec.TSOutputs.CsvSAOutputConfiguration DefaultCsvSAOutputConfiguration {
            get {
                // The indexer looks the setting up by property name, so the key must match the
                // property; the cast fails if the stored object has another type.
                return ((global::CylaTec.TSOutputs.CsvSAOutputConfiguration)(this["DefaultCsvSAOutputConfiguration"]));
            }
            set {
                this["DefaultCsvSAOutputConfiguration"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        public global::CylaTec.TSOutputs.ODBCSAOutputConfiguration DefaultODBCSAOutputConfiguration {
            get {
                return ((global::CylaTec.TSOutputs.ODBCSAOutputConfiguration)(this["DefaultODBCSAOutputConfiguration"]));
            }
            set {
                this["DefaultODBCSAOutputConfiguration"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        public global::CylaTec.TSOutputs.SpreadsheetOutputConfiguration DefaultSpreadsheetOutputConfiguration {
            get {
                return ((global::CylaTec.TSOutputs.SpreadsheetOutputConfiguration)(this["DefaultSpreadsheetOutputConfiguration"]));
            }
            set {
                this["DefaultSpreadsheetOutputConfiguration"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        public global::CylaTec.TSOutputs.TxtSAOutputConfiguration DefaultTxtSAOutputConfiguration {
            get {
                return ((global::CylaTec.TSOutputs.TxtSAOutputConfiguration)(this["DefaultTxtSAOutputConfiguration"]));
            }
            set {
                this["DefaultTxtSAOutputConfiguration"] = value;
            }
        }
    }
}
