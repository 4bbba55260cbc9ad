// Strongly typed access to the DatabaseDestination UI strings and images (Res/DatabaseDestination.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class DatabaseDestination
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.DatabaseDestination", typeof(DatabaseDestination).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string AskInputColumnMapped => ResourceManager.GetString("AskInputColumnMapped", Culture);
        internal static string DescriptionUI => ResourceManager.GetString("DescriptionUI", Culture);
        internal static string DisplayName => ResourceManager.GetString("DisplayName", Culture);
        internal static string GeneralTab => ResourceManager.GetString("GeneralTab", Culture);
        internal static string NotAllowedSameMappingUpdateMatch => ResourceManager.GetString("NotAllowedSameMappingUpdateMatch", Culture);
        internal static string ObjectColumnsWarning_1P => ResourceManager.GetString("ObjectColumnsWarning_1P", Culture);
        internal static string PrePostScriptsTab => ResourceManager.GetString("PrePostScriptsTab", Culture);
        internal static string TeradataSettings => ResourceManager.GetString("TeradataSettings", Culture);
        internal static string Title => ResourceManager.GetString("Title", Culture);
        internal static string TraceFileDescription => ResourceManager.GetString("TraceFileDescription", Culture);
        // the general page's action names (the runtime's ActionTypes) and connection creation names (its Consts.*ConnectionType)
        internal static string GeneralPage_ActionType_Insert => ResourceManager.GetString("GeneralPage_ActionType_Insert", Culture);
        internal static string GeneralPage_ActionType_Update => ResourceManager.GetString("GeneralPage_ActionType_Update", Culture);
        internal static string GeneralPage_ActionType_Upsert => ResourceManager.GetString("GeneralPage_ActionType_Upsert", Culture);
        internal static string GeneralPage_ActionType_Increment_Update => ResourceManager.GetString("GeneralPage_ActionType_Increment_Update", Culture);
        internal static string GeneralPage_ActionType_Merge => ResourceManager.GetString("GeneralPage_ActionType_Merge", Culture);
        internal static string GeneralPage_ContextMenu_AdoNetConnection => ResourceManager.GetString("GeneralPage_ContextMenu_AdoNetConnection", Culture);
        internal static string GeneralPage_ContextMenu_OleDbConnection => ResourceManager.GetString("GeneralPage_ContextMenu_OleDbConnection", Culture);
        internal static string GeneralPage_ContextMenu_OdbcConnection => ResourceManager.GetString("GeneralPage_ContextMenu_OdbcConnection", Culture);
        internal static string GeneralPage_ContextMenu_UserConnection => ResourceManager.GetString("GeneralPage_ContextMenu_UserConnection", Culture);
    }
}
