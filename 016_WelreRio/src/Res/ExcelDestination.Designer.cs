namespace Res {
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed class ExcelDestination {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal ExcelDestination() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Res.ExcelDestination", typeof(ExcelDestination).Assembly);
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
        
        internal static string ConnectionDescription {
            get {
                return ResourceManager.GetString("ConnectionDescription", resourceCulture);
            }
        }
        
        internal static string Description {
            get {
                return ResourceManager.GetString("Description", resourceCulture);
            }
        }
        
        internal static string DescriptionUI {
            get {
                return ResourceManager.GetString("DescriptionUI", resourceCulture);
            }
        }
        
        internal static string DestinationTypeDescription {
            get {
                return ResourceManager.GetString("DestinationTypeDescription", resourceCulture);
            }
        }
        
        internal static string DestinationVariableDescription {
            get {
                return ResourceManager.GetString("DestinationVariableDescription", resourceCulture);
            }
        }
        
        internal static string DestinationVariableNotSelected {
            get {
                return ResourceManager.GetString("DestinationVariableNotSelected", resourceCulture);
            }
        }
        
        internal static string DisplayName {
            get {
                return ResourceManager.GetString("DisplayName", resourceCulture);
            }
        }
        
        internal static string ErrorOutput {
            get {
                return ResourceManager.GetString("ErrorOutput", resourceCulture);
            }
        }
        
        internal static string ExistingDataDescription {
            get {
                return ResourceManager.GetString("ExistingDataDescription", resourceCulture);
            }
        }
        
        internal static string FirstRowHasColNameDescription {
            get {
                return ResourceManager.GetString("FirstRowHasColNameDescription", resourceCulture);
            }
        }
        
        internal static string FormatDescription {
            get {
                return ResourceManager.GetString("FormatDescription", resourceCulture);
            }
        }
        
        internal static string GeneralTab {
            get {
                return ResourceManager.GetString("GeneralTab", resourceCulture);
            }
        }
        
        internal static string InputName {
            get {
                return ResourceManager.GetString("InputName", resourceCulture);
            }
        }
        
        internal static string InputTypeDescription {
            get {
                return ResourceManager.GetString("InputTypeDescription", resourceCulture);
            }
        }
        
        internal static string LogFileDestination_2P {
            get {
                return ResourceManager.GetString("LogFileDestination_2P", resourceCulture);
            }
        }
        
        internal static string LogObjectVariableDestination_2P {
            get {
                return ResourceManager.GetString("LogObjectVariableDestination_2P", resourceCulture);
            }
        }
        
        internal static string LogStringVariableDestination_3P {
            get {
                return ResourceManager.GetString("LogStringVariableDestination_3P", resourceCulture);
            }
        }
        
        internal static string SaveAtEndDescription {
            get {
                return ResourceManager.GetString("SaveAtEndDescription", resourceCulture);
            }
        }
        
        internal static string SheetDescription {
            get {
                return ResourceManager.GetString("SheetDescription", resourceCulture);
            }
        }
        
        internal static string SheetNotSpecifed {
            get {
                return ResourceManager.GetString("SheetNotSpecifed", resourceCulture);
            }
        }
        
        internal static string StartColDescription {
            get {
                return ResourceManager.GetString("StartColDescription", resourceCulture);
            }
        }
        
        internal static string StartRowDescription {
            get {
                return ResourceManager.GetString("StartRowDescription", resourceCulture);
            }
        }
        
        internal static string Title {
            get {
                return ResourceManager.GetString("Title", resourceCulture);
            }
        }
    }
}
