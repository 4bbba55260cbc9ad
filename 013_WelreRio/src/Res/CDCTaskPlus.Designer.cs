namespace Res {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class CDCTaskPlus {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal CDCTaskPlus() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Res.CDCTaskPlus", typeof(CDCTaskPlus).Assembly);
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
        
        internal static string ActionComplete {
            get {
                return ResourceManager.GetString("ActionComplete", resourceCulture);
            }
        }
        
        internal static string ActionExecuteFailed {
            get {
                return ResourceManager.GetString("ActionExecuteFailed", resourceCulture);
            }
        }
        
        internal static string AutoStoreStateDescription {
            get {
                return ResourceManager.GetString("AutoStoreStateDescription", resourceCulture);
            }
        }
        
        internal static string CantInitializeNonTask {
            get {
                return ResourceManager.GetString("CantInitializeNonTask", resourceCulture);
            }
        }
        
        internal static string Connection {
            get {
                return ResourceManager.GetString("Connection", resourceCulture);
            }
        }
        
        internal static string ConnectionDescription {
            get {
                return ResourceManager.GetString("ConnectionDescription", resourceCulture);
            }
        }
        
        internal static string ConnectionIsInvalid {
            get {
                return ResourceManager.GetString("ConnectionIsInvalid", resourceCulture);
            }
        }
        
        internal static string Database {
            get {
                return ResourceManager.GetString("Database", resourceCulture);
            }
        }
        
        internal static string DatabaseDescription {
            get {
                return ResourceManager.GetString("DatabaseDescription", resourceCulture);
            }
        }
        
        internal static string DatabaseIsInvalid {
            get {
                return ResourceManager.GetString("DatabaseIsInvalid", resourceCulture);
            }
        }
        
        internal static string DatabaseIsNotCDCEnabled {
            get {
                return ResourceManager.GetString("DatabaseIsNotCDCEnabled", resourceCulture);
            }
        }
        
        internal static string Description {
            get {
                return ResourceManager.GetString("Description", resourceCulture);
            }
        }
        
        internal static string ExecutingOperation_1P {
            get {
                return ResourceManager.GetString("ExecutingOperation_1P", resourceCulture);
            }
        }
        
        internal static string GeneralTab {
            get {
                return ResourceManager.GetString("GeneralTab", resourceCulture);
            }
        }
        
        internal static string LogEntryDesc {
            get {
                return ResourceManager.GetString("LogEntryDesc", resourceCulture);
            }
        }
        
        internal static string MustInitializeToTask {
            get {
                return ResourceManager.GetString("MustInitializeToTask", resourceCulture);
            }
        }
        
        internal static string Operation {
            get {
                return ResourceManager.GetString("Operation", resourceCulture);
            }
        }
        
        internal static string OperationDescription {
            get {
                return ResourceManager.GetString("OperationDescription", resourceCulture);
            }
        }
        
        internal static string OperationIsInvalid {
            get {
                return ResourceManager.GetString("OperationIsInvalid", resourceCulture);
            }
        }
        
        internal static string SQLServerLsnDescription {
            get {
                return ResourceManager.GetString("SQLServerLsnDescription", resourceCulture);
            }
        }
        
        internal static string StateNameDescription {
            get {
                return ResourceManager.GetString("StateNameDescription", resourceCulture);
            }
        }
        
        internal static string StateNameIsInvalid {
            get {
                return ResourceManager.GetString("StateNameIsInvalid", resourceCulture);
            }
        }
        
        internal static string StateTable {
            get {
                return ResourceManager.GetString("StateTable", resourceCulture);
            }
        }
        
        internal static string StateTableDescription {
            get {
                return ResourceManager.GetString("StateTableDescription", resourceCulture);
            }
        }
        
        internal static string StateTableIsInvalid {
            get {
                return ResourceManager.GetString("StateTableIsInvalid", resourceCulture);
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
        
        internal static string Variable {
            get {
                return ResourceManager.GetString("Variable", resourceCulture);
            }
        }
        
        internal static string VariableDescription {
            get {
                return ResourceManager.GetString("VariableDescription", resourceCulture);
            }
        }
        
        internal static string VariableIsInvalid {
            get {
                return ResourceManager.GetString("VariableIsInvalid", resourceCulture);
            }
        }
    
        internal static string CeLsn_1P {
            get {
                return ResourceManager.GetString("CeLsn_1P", resourceCulture);
            }
        }

        internal static string CsLsn_1P {
            get {
                return ResourceManager.GetString("CsLsn_1P", resourceCulture);
            }
        }

        internal static string InsertRow_4P {
            get {
                return ResourceManager.GetString("InsertRow_4P", resourceCulture);
            }
        }

        internal static string IrsLsn_2P {
            get {
                return ResourceManager.GetString("IrsLsn_2P", resourceCulture);
            }
        }

        internal static string RedoLsn_1P {
            get {
                return ResourceManager.GetString("RedoLsn_1P", resourceCulture);
            }
        }

        internal static string SqlGetState {
            get {
                return ResourceManager.GetString("SqlGetState", resourceCulture);
            }
        }

        internal static string SqlStateExists {
            get {
                return ResourceManager.GetString("SqlStateExists", resourceCulture);
            }
        }

        internal static string StateSeparator {
            get {
                return ResourceManager.GetString("StateSeparator", resourceCulture);
            }
        }

        internal static string TimestampString_1P {
            get {
                return ResourceManager.GetString("TimestampString_1P", resourceCulture);
            }
        }

        internal static string UpdateToExistingRow_3P {
            get {
                return ResourceManager.GetString("UpdateToExistingRow_3P", resourceCulture);
            }
        }
    }
}
