namespace Res {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal sealed class ParquetDestination {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal ParquetDestination() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Res.ParquetDestination", typeof(ParquetDestination).Assembly);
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
        
        internal static string CompressionLevelDescription {
            get {
                return ResourceManager.GetString("CompressionLevelDescription", resourceCulture);
            }
        }
        
        internal static string CompressionMethodDescription {
            get {
                return ResourceManager.GetString("CompressionMethodDescription", resourceCulture);
            }
        }
        
        internal static string Description {
            get {
                return ResourceManager.GetString("Description", resourceCulture);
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
        
        internal static string FileSplittingNotSupportedWithObjectVariable {
            get {
                return ResourceManager.GetString("FileSplittingNotSupportedWithObjectVariable", resourceCulture);
            }
        }
        
        internal static string InvalidOutputSplitArgument {
            get {
                return ResourceManager.GetString("InvalidOutputSplitArgument", resourceCulture);
            }
        }
        
        internal static string OutputSplitArgumentDescription {
            get {
                return ResourceManager.GetString("OutputSplitArgumentDescription", resourceCulture);
            }
        }
        
        internal static string OutputSplitColumnNotExist_1P {
            get {
                return ResourceManager.GetString("OutputSplitColumnNotExist_1P", resourceCulture);
            }
        }
        
        internal static string OutputSplitColumnNotSelected {
            get {
                return ResourceManager.GetString("OutputSplitColumnNotSelected", resourceCulture);
            }
        }
        
        internal static string OutputSplitFileAlreadyExists {
            get {
                return ResourceManager.GetString("OutputSplitFileAlreadyExists", resourceCulture);
            }
        }
        
        internal static string OutputSplitMethodDescription {
            get {
                return ResourceManager.GetString("OutputSplitMethodDescription", resourceCulture);
            }
        }
        
        internal static string OutputSplitTriggerDescription {
            get {
                return ResourceManager.GetString("OutputSplitTriggerDescription", resourceCulture);
            }
        }
        
        internal static string Title {
            get {
                return ResourceManager.GetString("Title", resourceCulture);
            }
        }
        
        internal static string UseDeltaBinaryPackedEncodingDescription {
            get {
                return ResourceManager.GetString("UseDeltaBinaryPackedEncodingDescription", resourceCulture);
            }
        }
        
        internal static string UseDictionaryEncodingDescription {
            get {
                return ResourceManager.GetString("UseDictionaryEncodingDescription", resourceCulture);
            }
        }
    }
}
