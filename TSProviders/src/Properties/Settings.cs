/*
 * Strongly typed user settings kept by ApplicationSettingsBase. Each property reads and writes the
 * base indexer under its own name, and Default hands out one shared instance. The string settings
 * fall back to an empty string when no saved value exists.
 */
namespace TSProviders.Properties {
    using System.Collections.Specialized;
    using System.Configuration;

    /// <summary>
    /// User settings of the providers: the folders and formats they start with, saved back when
    /// they are disposed.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase {

        /// <summary>
        /// Synchronized marks this single instance as synchronized, so the base class serializes
        /// access when several threads use Default.
        /// </summary>
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default {
            get { return defaultInstance; }
        }

        [UserScopedSetting]
        public StringCollection ExcelPaths {
            // The key must match the property name exactly. This setting has no default value
            // attribute, so it can read as null before anything is saved.
            get { return (StringCollection)this["ExcelPaths"]; }
            set { this["ExcelPaths"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string LORSAVANFolder {
            get { return (string)this["LORSAVANFolder"]; }
            set { this["LORSAVANFolder"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string TSWFolder {
            get { return (string)this["TSWFolder"]; }
            set { this["TSWFolder"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string TxtFolder {
            get { return (string)this["TxtFolder"]; }
            set { this["TxtFolder"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string TxtDateFormat {
            get { return (string)this["TxtDateFormat"]; }
            set { this["TxtDateFormat"] = value; }
        }
    }
}
