namespace Res
{
    using System.Reflection;
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal sealed class ParquetSource
    {
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal ParquetSource()
        {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Res.ParquetSource", typeof(ParquetSource).Assembly);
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
        
        internal static string FileExtensions {
            get {
                return ResourceManager.GetString("FileExtensions", resourceCulture);
            }
        }
        
        internal static string FormatName {
            get {
                return ResourceManager.GetString("FormatName", resourceCulture);
            }
        }
        
        internal static string NotSupportedField_1P {
            get {
                return ResourceManager.GetString("NotSupportedField_1P", resourceCulture);
            }
        }
        
        internal static string MaxRowsPerBatchDescription {
            get {
                return ResourceManager.GetString("MaxRowsPerBatchDescription", resourceCulture);
            }
        }
        
        internal static string InvalidMaxRowsPerBatch {
            get {
                return ResourceManager.GetString("InvalidMaxRowsPerBatch", resourceCulture);
            }
        }
        
        internal static string NotSupportedParallelReading {
            get {
                return ResourceManager.GetString("NotSupportedParallelReading", resourceCulture);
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
        
        internal static string SupportedOnlyListDataStructFields_1P {
            get {
                return ResourceManager.GetString("SupportedOnlyListDataStructFields_1P", resourceCulture);
            }
        }
        
        internal static string SupportedOnlyMapDataFields_1P {
            get {
                return ResourceManager.GetString("SupportedOnlyMapDataFields_1P", resourceCulture);
            }
        }
        
        internal static string Title {
            get {
                return ResourceManager.GetString("Title", resourceCulture);
            }
        }
        
        internal static string UnsupportedFieldsInFIle_2P {
            get {
                return ResourceManager.GetString("UnsupportedFieldsInFIle_2P", resourceCulture);
            }
        }
    }
}
