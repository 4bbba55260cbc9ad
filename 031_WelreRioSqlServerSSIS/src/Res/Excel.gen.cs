// Strongly typed access to the Excel UI strings and images (Res/Excel.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class Excel
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.Excel", typeof(Excel).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string ActionClear => ResourceManager.GetString("ActionClear", Culture);
        internal static string ActionCopy => ResourceManager.GetString("ActionCopy", Culture);
        internal static string ActionDelete => ResourceManager.GetString("ActionDelete", Culture);
        internal static string ActionDeleteCols => ResourceManager.GetString("ActionDeleteCols", Culture);
        internal static string ActionDeleteRows => ResourceManager.GetString("ActionDeleteRows", Culture);
        internal static string ActionDescription => ResourceManager.GetString("ActionDescription", Culture);
        internal static string ActionFind => ResourceManager.GetString("ActionFind", Culture);
        internal static string ActionGetCell => ResourceManager.GetString("ActionGetCell", Culture);
        internal static string ActionGetSheets => ResourceManager.GetString("ActionGetSheets", Culture);
        internal static string ActionLoad => ResourceManager.GetString("ActionLoad", Culture);
        internal static string ActionNew => ResourceManager.GetString("ActionNew", Culture);
        internal static string ActionRename => ResourceManager.GetString("ActionRename", Culture);
        internal static string ActionReplace => ResourceManager.GetString("ActionReplace", Culture);
        internal static string ActionSave => ResourceManager.GetString("ActionSave", Culture);
        internal static string ActionSetCell => ResourceManager.GetString("ActionSetCell", Culture);
        internal static string ActionSetPwd => ResourceManager.GetString("ActionSetPwd", Culture);
        internal static string ActionSheetVisible => ResourceManager.GetString("ActionSheetVisible", Culture);
        internal static string CantInitializeNonTask => ResourceManager.GetString("CantInitializeNonTask", Culture);
        internal static string ConnectionInvalid => ResourceManager.GetString("ConnectionInvalid", Culture);
        internal static string CountDescription => ResourceManager.GetString("CountDescription", Culture);
        internal static string CountVarDescription => ResourceManager.GetString("CountVarDescription", Culture);
        internal static string Description => ResourceManager.GetString("Description", Culture);
        internal static string ExcelConnectionDescription => ResourceManager.GetString("ExcelConnectionDescription", Culture);
        internal static string FoundColVarDescription => ResourceManager.GetString("FoundColVarDescription", Culture);
        internal static string FoundRowVarDescription => ResourceManager.GetString("FoundRowVarDescription", Culture);
        internal static string GeneralTab => ResourceManager.GetString("GeneralTab", Culture);
        internal static string IncludeHiddenDescription => ResourceManager.GetString("IncludeHiddenDescription", Culture);
        internal static string IsCountDescription => ResourceManager.GetString("IsCountDescription", Culture);
        internal static string IsModifyPwdDescription => ResourceManager.GetString("IsModifyPwdDescription", Culture);
        internal static string IsNewNameDescription => ResourceManager.GetString("IsNewNameDescription", Culture);
        internal static string IsNewValueDescription => ResourceManager.GetString("IsNewValueDescription", Culture);
        internal static string IsOldNameDescription => ResourceManager.GetString("IsOldNameDescription", Culture);
        internal static string IsOldValueDescription => ResourceManager.GetString("IsOldValueDescription", Culture);
        internal static string IsOpenPwdDescription => ResourceManager.GetString("IsOpenPwdDescription", Culture);
        internal static string IsStartColDescription => ResourceManager.GetString("IsStartColDescription", Culture);
        internal static string IsStartRowDescription => ResourceManager.GetString("IsStartRowDescription", Culture);
        internal static string IsValueDescription => ResourceManager.GetString("IsValueDescription", Culture);
        internal static string IsWorksheetDescription => ResourceManager.GetString("IsWorksheetDescription", Culture);
        internal static string ModifyPwdDescription => ResourceManager.GetString("ModifyPwdDescription", Culture);
        internal static string ModifyPwdVarDescription => ResourceManager.GetString("ModifyPwdVarDescription", Culture);
        internal static string MustInitializeToTask => ResourceManager.GetString("MustInitializeToTask", Culture);
        internal static string NewNameDescription => ResourceManager.GetString("NewNameDescription", Culture);
        internal static string NewNameInvalid => ResourceManager.GetString("NewNameInvalid", Culture);
        internal static string NewNameVarDescription => ResourceManager.GetString("NewNameVarDescription", Culture);
        internal static string NewValueDescription => ResourceManager.GetString("NewValueDescription", Culture);
        internal static string NewValueVarDescription => ResourceManager.GetString("NewValueVarDescription", Culture);
        internal static string OldNameDescription => ResourceManager.GetString("OldNameDescription", Culture);
        internal static string OldNameVarDescription => ResourceManager.GetString("OldNameVarDescription", Culture);
        internal static string OldValueDescription => ResourceManager.GetString("OldValueDescription", Culture);
        internal static string OldValueInvalid => ResourceManager.GetString("OldValueInvalid", Culture);
        internal static string OldValueVarDescription => ResourceManager.GetString("OldValueVarDescription", Culture);
        internal static string OpenPwdDescription => ResourceManager.GetString("OpenPwdDescription", Culture);
        internal static string OpenPwdVarDescription => ResourceManager.GetString("OpenPwdVarDescription", Culture);
        internal static string ReplaceCountVarDescription => ResourceManager.GetString("ReplaceCountVarDescription", Culture);
        internal static string ResultDescription => ResourceManager.GetString("ResultDescription", Culture);
        internal static string ResultInvalid => ResourceManager.GetString("ResultInvalid", Culture);
        internal static string SaveAtEndDescription => ResourceManager.GetString("SaveAtEndDescription", Culture);
        internal static string SettingsCategory => ResourceManager.GetString("SettingsCategory", Culture);
        internal static string SheetCategory => ResourceManager.GetString("SheetCategory", Culture);
        internal static string SourceInvalid => ResourceManager.GetString("SourceInvalid", Culture);
        internal static string SourceVarDescription => ResourceManager.GetString("SourceVarDescription", Culture);
        internal static string StartColDescription => ResourceManager.GetString("StartColDescription", Culture);
        internal static string StartColVarDescription => ResourceManager.GetString("StartColVarDescription", Culture);
        internal static string StartRowDescription => ResourceManager.GetString("StartRowDescription", Culture);
        internal static string StartRowVarDescription => ResourceManager.GetString("StartRowVarDescription", Culture);
        internal static string StopOnFailDescription => ResourceManager.GetString("StopOnFailDescription", Culture);
        internal static string TargetInvalid => ResourceManager.GetString("TargetInvalid", Culture);
        internal static string TargetVarDescription => ResourceManager.GetString("TargetVarDescription", Culture);
        internal static global::System.Drawing.Icon TaskIcon => (global::System.Drawing.Icon)ResourceManager.GetObject("TaskIcon", Culture);
        internal static string TaskNotInitialized => ResourceManager.GetString("TaskNotInitialized", Culture);
        internal static string Title => ResourceManager.GetString("Title", Culture);
        internal static string ValueDescription => ResourceManager.GetString("ValueDescription", Culture);
        internal static string ValueInvalid => ResourceManager.GetString("ValueInvalid", Culture);
        internal static string ValueVarDescription => ResourceManager.GetString("ValueVarDescription", Culture);
        internal static string WorksheetDescription => ResourceManager.GetString("WorksheetDescription", Culture);
        internal static string WorksheetInvalid => ResourceManager.GetString("WorksheetInvalid", Culture);
        internal static string WorksheetVarDescription => ResourceManager.GetString("WorksheetVarDescription", Culture);
    }
}
