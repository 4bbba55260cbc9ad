using System.Configuration;

namespace WelreRio.Sas.Excel.Properties
{
    /// <summary>
    /// The add-in's user settings: folders and query last used, and the load and save options.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default { get { return defaultInstance; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string LastDirectoryRead
        {
            get { return (string)this["LastDirectoryRead"]; }
            set { this["LastDirectoryRead"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string LastQueryDataLibrary
        {
            get { return (string)this["LastQueryDataLibrary"]; }
            set { this["LastQueryDataLibrary"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string LastQuery
        {
            get { return (string)this["LastQuery"]; }
            set { this["LastQuery"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("True")]
        public bool HeadersInFirstRow
        {
            get { return (bool)this["HeadersInFirstRow"]; }
            set { this["HeadersInFirstRow"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("50")]
        public int NumberOfRowsToScan
        {
            get { return (int)this["NumberOfRowsToScan"]; }
            set { this["NumberOfRowsToScan"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool InsertDataAtCursorLocation
        {
            get { return (bool)this["InsertDataAtCursorLocation"]; }
            set { this["InsertDataAtCursorLocation"] = value; }
        }

        [ApplicationScopedSetting, DefaultSettingValue("mailto:support@welrerio.example")]
        public string WelreRioContact
        {
            get { return (string)this["WelreRioContact"]; }
        }

        [ApplicationScopedSetting, DefaultSettingValue("https://www.welrerio.example/")]
        public string WelreRioWebSite
        {
            get { return (string)this["WelreRioWebSite"]; }
        }

        [ApplicationScopedSetting, DefaultSettingValue("https://www.welrerio.example/help/sas-excel")]
        public string WelreRioHelp
        {
            get { return (string)this["WelreRioHelp"]; }
        }
    }
}
