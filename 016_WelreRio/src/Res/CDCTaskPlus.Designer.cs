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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(af.S.A.bme(1616587995), typeof(CDCTaskPlus).Assembly);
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
                return ResourceManager.GetString(af.S.A.bme(1616591540), resourceCulture);
            }
        }
        
        internal static string ActionExecuteFailed {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616591715), resourceCulture);
            }
        }
        
        internal static string AutoStoreStateDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616587968), resourceCulture);
            }
        }
        
        internal static string CantInitializeNonTask {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616591762), resourceCulture);
            }
        }
        
        internal static string Connection {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616492616), resourceCulture);
            }
        }
        
        internal static string ConnectionDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616591758), resourceCulture);
            }
        }
        
        internal static string ConnectionIsInvalid {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616587936), resourceCulture);
            }
        }
        
        internal static string Database {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616447768), resourceCulture);
            }
        }
        
        internal static string DatabaseDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616587934), resourceCulture);
            }
        }
        
        internal static string DatabaseIsInvalid {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616588148), resourceCulture);
            }
        }
        
        internal static string DatabaseIsNotCDCEnabled {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616589558), resourceCulture);
            }
        }
        
        internal static string Description {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616490599), resourceCulture);
            }
        }
        
        internal static string ExecutingOperation_1P {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616588140), resourceCulture);
            }
        }
        
        internal static string GeneralTab {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616591349), resourceCulture);
            }
        }
        
        internal static string LogEntryDesc {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616590293), resourceCulture);
            }
        }
        
        internal static string MustInitializeToTask {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616590449), resourceCulture);
            }
        }
        
        internal static string Operation {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616492607), resourceCulture);
            }
        }
        
        internal static string OperationDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616588104), resourceCulture);
            }
        }
        
        internal static string OperationIsInvalid {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616588069), resourceCulture);
            }
        }
        
        internal static string SQLServerLsnDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616588060), resourceCulture);
            }
        }
        
        internal static string StateNameDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616588286), resourceCulture);
            }
        }
        
        internal static string StateNameIsInvalid {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616588251), resourceCulture);
            }
        }
        
        internal static string StateTable {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616492768), resourceCulture);
            }
        }

        internal static string StateTableDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616588210), resourceCulture);
            }
        }
        
        internal static string StateTableIsInvalid {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616588206), resourceCulture);
            }
        }
        
        internal static string Task {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616453566), resourceCulture);
            }
        }
        
        internal static string TaskDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616590493), resourceCulture);
            }
        }
        
        internal static System.Drawing.Icon TaskIcon {
            get {
                object obj = ResourceManager.GetObject(af.S.A.bme(1616590711), resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }
        
        internal static string TaskNotInitialized {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616590688), resourceCulture);
            }
        }
        
        internal static string Title {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616507832), resourceCulture);
            }
        }
        
        internal static string Variable {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616492591), resourceCulture);
            }
        }
        
        internal static string VariableDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616588164), resourceCulture);
            }
        }
        
        internal static string VariableIsInvalid {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616588386), resourceCulture);
            }
        }
    }
}
