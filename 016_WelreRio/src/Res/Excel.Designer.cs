namespace Res {
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed class Excel {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Excel() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Res.Excel", typeof(Excel).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string ActionClear {
            get {
                return ResourceManager.GetString("ActionClear", resourceCulture);
            }
        }
        
        internal static string ActionComplete {
            get {
                return ResourceManager.GetString("ActionComplete", resourceCulture);
            }
        }
        
        internal static string ActionCopy {
            get {
                return ResourceManager.GetString("ActionCopy", resourceCulture);
            }
        }
        
        internal static string ActionDelete {
            get {
                return ResourceManager.GetString("ActionDelete", resourceCulture);
            }
        }
        
        internal static string ActionDeleteCols {
            get {
                return ResourceManager.GetString("ActionDeleteCols", resourceCulture);
            }
        }
        
        internal static string ActionDeleteRows {
            get {
                return ResourceManager.GetString("ActionDeleteRows", resourceCulture);
            }
        }
        
        internal static string ActionDescription {
            get {
                return ResourceManager.GetString("ActionDescription", resourceCulture);
            }
        }
        
        internal static string ActionExecuteFailed {
            get {
                return ResourceManager.GetString("ActionExecuteFailed", resourceCulture);
            }
        }
        
        internal static string ActionFind {
            get {
                return ResourceManager.GetString("ActionFind", resourceCulture);
            }
        }
        
        internal static string ActionGetCell {
            get {
                return ResourceManager.GetString("ActionGetCell", resourceCulture);
            }
        }
        
        internal static string ActionGetSheets {
            get {
                return ResourceManager.GetString("ActionGetSheets", resourceCulture);
            }
        }
        
        internal static string ActionLoad {
            get {
                return ResourceManager.GetString("ActionLoad", resourceCulture);
            }
        }
        
        internal static string ActionNew {
            get {
                return ResourceManager.GetString("ActionNew", resourceCulture);
            }
        }
        
        internal static string ActionRename {
            get {
                return ResourceManager.GetString("ActionRename", resourceCulture);
            }
        }
        
        internal static string ActionReplace {
            get {
                return ResourceManager.GetString("ActionReplace", resourceCulture);
            }
        }
        
        internal static string ActionSave {
            get {
                return ResourceManager.GetString("ActionSave", resourceCulture);
            }
        }
        
        internal static string ActionSetCell {
            get {
                return ResourceManager.GetString("ActionSetCell", resourceCulture);
            }
        }
        
        internal static string ActionSetPwd {
            get {
                return ResourceManager.GetString("ActionSetPwd", resourceCulture);
            }
        }
        
        internal static string ActionSheetVisible {
            get {
                return ResourceManager.GetString("ActionSheetVisible", resourceCulture);
            }
        }
        
        internal static string AttemptingToConnectToExcel {
            get {
                return ResourceManager.GetString("AttemptingToConnectToExcel", resourceCulture);
            }
        }
        
        internal static string CantAcquireConnection_1P {
            get {
                return ResourceManager.GetString("CantAcquireConnection_1P", resourceCulture);
            }
        }
        
        internal static string CantInitializeNonTask {
            get {
                return ResourceManager.GetString("CantInitializeNonTask", resourceCulture);
            }
        }
        
        internal static string ColInvalid {
            get {
                return ResourceManager.GetString("ColInvalid", resourceCulture);
            }
        }
        
        internal static string ConnectionInvalid {
            get {
                return ResourceManager.GetString("ConnectionInvalid", resourceCulture);
            }
        }
        
        internal static string CountDescription {
            get {
                return ResourceManager.GetString("CountDescription", resourceCulture);
            }
        }
        
        internal static string CountInvalid {
            get {
                return ResourceManager.GetString("CountInvalid", resourceCulture);
            }
        }
        
        internal static string CountVarDescription {
            get {
                return ResourceManager.GetString("CountVarDescription", resourceCulture);
            }
        }
        
        internal static string Description {
            get {
                return ResourceManager.GetString("Description", resourceCulture);
            }
        }
        
        internal static string ExcelConnectionDescription {
            get {
                return ResourceManager.GetString("ExcelConnectionDescription", resourceCulture);
            }
        }
        
        internal static string ExecutingAction_1P {
            get {
                return ResourceManager.GetString("ExecutingAction_1P", resourceCulture);
            }
        }
        
        internal static string FoundColVarDescription {
            get {
                return ResourceManager.GetString("FoundColVarDescription", resourceCulture);
            }
        }
        
        internal static string FoundRowVarDescription {
            get {
                return ResourceManager.GetString("FoundRowVarDescription", resourceCulture);
            }
        }
        
        internal static string GeneralTab {
            get {
                return ResourceManager.GetString("GeneralTab", resourceCulture);
            }
        }
        
        internal static string IncludeHiddenDescription {
            get {
                return ResourceManager.GetString("IncludeHiddenDescription", resourceCulture);
            }
        }
        
        internal static string IsCountDescription {
            get {
                return ResourceManager.GetString("IsCountDescription", resourceCulture);
            }
        }
        
        internal static string IsModifyPwdDescription {
            get {
                return ResourceManager.GetString("IsModifyPwdDescription", resourceCulture);
            }
        }
        
        internal static string IsNewNameDescription {
            get {
                return ResourceManager.GetString("IsNewNameDescription", resourceCulture);
            }
        }
        
        internal static string IsNewValueDescription {
            get {
                return ResourceManager.GetString("IsNewValueDescription", resourceCulture);
            }
        }
        
        internal static string IsOldNameDescription {
            get {
                return ResourceManager.GetString("IsOldNameDescription", resourceCulture);
            }
        }
        
        internal static string IsOldValueDescription {
            get {
                return ResourceManager.GetString("IsOldValueDescription", resourceCulture);
            }
        }
        
        internal static string IsOpenPwdDescription {
            get {
                return ResourceManager.GetString("IsOpenPwdDescription", resourceCulture);
            }
        }
        
        internal static string IsStartColDescription {
            get {
                return ResourceManager.GetString("IsStartColDescription", resourceCulture);
            }
        }
        
        internal static string IsStartRowDescription {
            get {
                return ResourceManager.GetString("IsStartRowDescription", resourceCulture);
            }
        }
        
        internal static string IsValueDescription {
            get {
                return ResourceManager.GetString("IsValueDescription", resourceCulture);
            }
        }
        
        internal static string IsWorksheetDescription {
            get {
                return ResourceManager.GetString("IsWorksheetDescription", resourceCulture);
            }
        }
        
        internal static string LogEntryDesc {
            get {
                return ResourceManager.GetString("LogEntryDesc", resourceCulture);
            }
        }
        
        internal static string LogExecutedAction_1P {
            get {
                return ResourceManager.GetString("LogExecutedAction_1P", resourceCulture);
            }
        }
        
        internal static string ModifyPwdDescription {
            get {
                return ResourceManager.GetString("ModifyPwdDescription", resourceCulture);
            }
        }
        
        internal static string ModifyPwdVarDescription {
            get {
                return ResourceManager.GetString("ModifyPwdVarDescription", resourceCulture);
            }
        }
        
        internal static string MustInitializeToTask {
            get {
                return ResourceManager.GetString("MustInitializeToTask", resourceCulture);
            }
        }
        
        internal static string NewNameDescription {
            get {
                return ResourceManager.GetString("NewNameDescription", resourceCulture);
            }
        }
        
        internal static string NewNameInvalid {
            get {
                return ResourceManager.GetString("NewNameInvalid", resourceCulture);
            }
        }
        
        internal static string NewNameVarDescription {
            get {
                return ResourceManager.GetString("NewNameVarDescription", resourceCulture);
            }
        }
        
        internal static string NewValueDescription {
            get {
                return ResourceManager.GetString("NewValueDescription", resourceCulture);
            }
        }
        
        internal static string NewValueVarDescription {
            get {
                return ResourceManager.GetString("NewValueVarDescription", resourceCulture);
            }
        }
        
        internal static string NotFound_1P {
            get {
                return ResourceManager.GetString("NotFound_1P", resourceCulture);
            }
        }
        
        internal static string NotRetain {
            get {
                return ResourceManager.GetString("NotRetain", resourceCulture);
            }
        }
        
        internal static string OldNameDescription {
            get {
                return ResourceManager.GetString("OldNameDescription", resourceCulture);
            }
        }
        
        internal static string OldNameVarDescription {
            get {
                return ResourceManager.GetString("OldNameVarDescription", resourceCulture);
            }
        }
        
        internal static string OldValueDescription {
            get {
                return ResourceManager.GetString("OldValueDescription", resourceCulture);
            }
        }
        
        internal static string OldValueInvalid {
            get {
                return ResourceManager.GetString("OldValueInvalid", resourceCulture);
            }
        }
        
        internal static string OldValueVarDescription {
            get {
                return ResourceManager.GetString("OldValueVarDescription", resourceCulture);
            }
        }
        
        internal static string OpenPwdDescription {
            get {
                return ResourceManager.GetString("OpenPwdDescription", resourceCulture);
            }
        }
        
        internal static string OpenPwdVarDescription {
            get {
                return ResourceManager.GetString("OpenPwdVarDescription", resourceCulture);
            }
        }
        
        internal static string ReplaceCountVarDescription {
            get {
                return ResourceManager.GetString("ReplaceCountVarDescription", resourceCulture);
            }
        }
        
        internal static string ResultDescription {
            get {
                return ResourceManager.GetString("ResultDescription", resourceCulture);
            }
        }
        
        internal static string ResultInvalid {
            get {
                return ResourceManager.GetString("ResultInvalid", resourceCulture);
            }
        }
        
        internal static string RowInvalid {
            get {
                return ResourceManager.GetString("RowInvalid", resourceCulture);
            }
        }
        
        internal static string SaveAtEndDescription {
            get {
                return ResourceManager.GetString("SaveAtEndDescription", resourceCulture);
            }
        }
        
        internal static string SettingsCategory {
            get {
                return ResourceManager.GetString("SettingsCategory", resourceCulture);
            }
        }
        
        internal static string SheetCategory {
            get {
                return ResourceManager.GetString("SheetCategory", resourceCulture);
            }
        }
        
        internal static string SourceInvalid {
            get {
                return ResourceManager.GetString("SourceInvalid", resourceCulture);
            }
        }
        
        internal static string SourceVarDescription {
            get {
                return ResourceManager.GetString("SourceVarDescription", resourceCulture);
            }
        }
        
        internal static string StartColDescription {
            get {
                return ResourceManager.GetString("StartColDescription", resourceCulture);
            }
        }
        
        internal static string StartColVarDescription {
            get {
                return ResourceManager.GetString("StartColVarDescription", resourceCulture);
            }
        }
        
        internal static string StartRowDescription {
            get {
                return ResourceManager.GetString("StartRowDescription", resourceCulture);
            }
        }
        
        internal static string StartRowVarDescription {
            get {
                return ResourceManager.GetString("StartRowVarDescription", resourceCulture);
            }
        }
        
        internal static string StopOnFailDescription {
            get {
                return ResourceManager.GetString("StopOnFailDescription", resourceCulture);
            }
        }
        
        internal static string TargetInvalid {
            get {
                return ResourceManager.GetString("TargetInvalid", resourceCulture);
            }
        }
        
        internal static string TargetVarDescription {
            get {
                return ResourceManager.GetString("TargetVarDescription", resourceCulture);
            }
        }
        
        internal static string Task {
            get {
                return ResourceManager.GetString("Task", resourceCulture);
            }
        }
        
        internal static string TaskDescription {
            get {
                return ResourceManager.GetString("TaskDescription", resourceCulture);
            }
        }
        
        internal static System.Drawing.Icon TaskIcon {
            get {
                object obj = ResourceManager.GetObject("TaskIcon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static string TaskNotInitialized {
            get {
                return ResourceManager.GetString("TaskNotInitialized", resourceCulture);
            }
        }
        
        internal static string Title {
            get {
                return ResourceManager.GetString("Title", resourceCulture);
            }
        }
        
        internal static string ValueDescription {
            get {
                return ResourceManager.GetString("ValueDescription", resourceCulture);
            }
        }
        
        internal static string ValueInvalid {
            get {
                return ResourceManager.GetString("ValueInvalid", resourceCulture);
            }
        }
        
        internal static string ValueVarDescription {
            get {
                return ResourceManager.GetString("ValueVarDescription", resourceCulture);
            }
        }
        
        internal static string WorksheetDescription {
            get {
                return ResourceManager.GetString("WorksheetDescription", resourceCulture);
            }
        }
        
        internal static string WorksheetInvalid {
            get {
                return ResourceManager.GetString("WorksheetInvalid", resourceCulture);
            }
        }
        
        internal static string WorksheetVarDescription {
            get {
                return ResourceManager.GetString("WorksheetVarDescription", resourceCulture);
            }
        }
    }
}
