namespace Res {
    using System.Reflection;
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal sealed class ParallelLoop {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal ParallelLoop() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Res.ParallelLoop", typeof(ParallelLoop).Assembly);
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
        
        internal static string AttemptingToConnectToPackage {
            get {
                return ResourceManager.GetString("AttemptingToConnectToPackage", resourceCulture);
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
        
        internal static string ConnectionInvalid {
            get {
                return ResourceManager.GetString("ConnectionInvalid", resourceCulture);
            }
        }
        
        internal static string Description {
            get {
                return ResourceManager.GetString("Description", resourceCulture);
            }
        }

        internal static string DisableLoop {
            get {
                return ResourceManager.GetString("DisableLoop", resourceCulture);
            }
        }
        
        internal static string ExecutingAction {
            get {
                return ResourceManager.GetString("ExecutingAction", resourceCulture);
            }
        }
        
        internal static string ForEachLoopDescription {
            get {
                return ResourceManager.GetString("ForEachLoopDescription", resourceCulture);
            }
        }
        
        internal static string GeneralTab {
            get {
                return ResourceManager.GetString("GeneralTab", resourceCulture);
            }
        }
        
        internal static string InvalidDataNode {
            get {
                return ResourceManager.GetString("InvalidDataNode", resourceCulture);
            }
        }
        
        internal static string LogEntryDesc {
            get {
                return ResourceManager.GetString("LogEntryDesc", resourceCulture);
            }
        }
        
        internal static string LoopEnumNotInitialized {
            get {
                return ResourceManager.GetString("LoopEnumNotInitialized", resourceCulture);
            }
        }
        
        internal static string LoopInvalid {
            get {
                return ResourceManager.GetString("LoopInvalid", resourceCulture);
            }
        }
        
        internal static string MaxExecsDescription {
            get {
                return ResourceManager.GetString("MaxExecsDescription", resourceCulture);
            }
        }
        
        internal static string MaxExecsInvalid {
            get {
                return ResourceManager.GetString("MaxExecsInvalid", resourceCulture);
            }
        }
        
        internal static string MustInitializeToTask {
            get {
                return ResourceManager.GetString("MustInitializeToTask", resourceCulture);
            }
        }
        
        internal static string PackageContentEditorSubtitle {
            get {
                return ResourceManager.GetString("PackageContentEditorSubtitle", resourceCulture);
            }
        }
        
        internal static string PackageContentEditorTitle {
            get {
                return ResourceManager.GetString("PackageContentEditorTitle", resourceCulture);
            }
        }
        
        internal static string PkgConnectionDescription {
            get {
                return ResourceManager.GetString("PkgConnectionDescription", resourceCulture);
            }
        }
        
        internal static string SettingsCategory {
            get {
                return ResourceManager.GetString("SettingsCategory", resourceCulture);
            }
        }
        
        internal static string StopOnFailDescription {
            get {
                return ResourceManager.GetString("StopOnFailDescription", resourceCulture);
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
        
        internal static string UnhandledLoopItemType {
            get {
                return ResourceManager.GetString("UnhandledLoopItemType", resourceCulture);
            }
        }
    
        internal static string PackageResetInformation {
            get {
                return ResourceManager.GetString("PackageResetInformation", resourceCulture);
            }
        }
    }
}
