namespace Res {
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed class ExcelSource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal ExcelSource() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Res.ExcelSource", typeof(ExcelSource).Assembly);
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
        
        internal static string InvalidHeight {
            get {
                return ResourceManager.GetString("InvalidHeight", resourceCulture);
            }
        }
        
        internal static string InvalidNamedRange {
            get {
                return ResourceManager.GetString("InvalidNamedRange", resourceCulture);
            }
        }
        
        internal static string InvalidStartCol {
            get {
                return ResourceManager.GetString("InvalidStartCol", resourceCulture);
            }
        }
        
        internal static string InvalidStartRow {
            get {
                return ResourceManager.GetString("InvalidStartRow", resourceCulture);
            }
        }
        
        internal static string InvalidWidth {
            get {
                return ResourceManager.GetString("InvalidWidth", resourceCulture);
            }
        }
        
        internal static string OutputName {
            get {
                return ResourceManager.GetString("OutputName", resourceCulture);
            }
        }
        
        internal static string OutputTypeDescription {
            get {
                return ResourceManager.GetString("OutputTypeDescription", resourceCulture);
            }
        }
        
        internal static string RegionDescription {
            get {
                return ResourceManager.GetString("RegionDescription", resourceCulture);
            }
        }
        
        internal static string SheetDescription {
            get {
                return ResourceManager.GetString("SheetDescription", resourceCulture);
            }
        }
        
        internal static string SheetNotFound_1P {
            get {
                return ResourceManager.GetString("SheetNotFound_1P", resourceCulture);
            }
        }
        
        internal static string SheetNotSpecified {
            get {
                return ResourceManager.GetString("SheetNotSpecified", resourceCulture);
            }
        }
        
        internal static string SourceTypeDescription {
            get {
                return ResourceManager.GetString("SourceTypeDescription", resourceCulture);
            }
        }
        
        internal static string SourceVariableDescription {
            get {
                return ResourceManager.GetString("SourceVariableDescription", resourceCulture);
            }
        }
        
        internal static string SourceVariableNotSelected {
            get {
                return ResourceManager.GetString("SourceVariableNotSelected", resourceCulture);
            }
        }
        
        internal static string Title {
            get {
                return ResourceManager.GetString("Title", resourceCulture);
            }
        }
        
        internal static string TrimColumnNamesDescription {
            get {
                return ResourceManager.GetString("TrimColumnNamesDescription", resourceCulture);
            }
        }
    }
}
