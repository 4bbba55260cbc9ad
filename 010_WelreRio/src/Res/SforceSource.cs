namespace Res {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class SforceSource {
         private static System.Resources.ResourceManager resourceMan;
        private static System.Globalization.CultureInfo resourceCulture;
        internal SforceSource() {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    System.Resources.ResourceManager temp = new System.Resources.ResourceManager("Sforce.Source.SforceSource", typeof(SforceSource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        internal static string BatchSizeDescription {
            get {
                return ResourceManager.GetString("BatchSizeDescription", resourceCulture);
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
        internal static string FilterDescription {
            get {
                return ResourceManager.GetString("FilterDescription", resourceCulture);
            }
        }
        internal static string GeneralTab {
            get {
                return ResourceManager.GetString("GeneralTab", resourceCulture);
            }
        }
        internal static string GetTablesNull {
            get {
                return ResourceManager.GetString("GetTablesNull", resourceCulture);
            }
        }
        internal static string IncludeDeletedDescription {
            get {
                return ResourceManager.GetString("IncludeDeletedDescription", resourceCulture);
            }
        }
        internal static string InputTypeDescription {
            get {
                return ResourceManager.GetString("InputTypeDescription", resourceCulture);
            }
        }
        internal static string MissingExtColumn_1P {
            get {
                return ResourceManager.GetString("MissingExtColumn_1P", resourceCulture);
            }
        }
        internal static string ModeDescription {
            get {
                return ResourceManager.GetString("ModeDescription", resourceCulture);
            }
        }
        internal static string ObjectDescription {
            get {
                return ResourceManager.GetString("ObjectDescription", resourceCulture);
            }
        }
        internal static string ObjectNotSpecified {
            get {
                return ResourceManager.GetString("ObjectNotSpecified", resourceCulture);
            }
        }
        internal static string OutputName {
            get {
                return ResourceManager.GetString("OutputName", resourceCulture);
            }
        }
        internal static string PreviewTab {
            get {
                return ResourceManager.GetString("PreviewTab", resourceCulture);
            }
        }
        internal static string StatementDescription {
            get {
                return ResourceManager.GetString("StatementDescription", resourceCulture);
            }
        }
        internal static string StatementNotSpecified {
            get {
                return ResourceManager.GetString("StatementNotSpecified", resourceCulture);
            }
        }
        internal static string StatementTitle {
            get {
                return ResourceManager.GetString("StatementTitle", resourceCulture);
            }
        }
        internal static string Title {
            get {
                return ResourceManager.GetString("Title", resourceCulture);
            }
        }
    }
}
