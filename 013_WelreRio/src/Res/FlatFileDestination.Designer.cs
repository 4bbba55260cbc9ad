namespace Res {
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal sealed class FlatFileDestination {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal FlatFileDestination() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Res.FlatFileDestination", typeof(FlatFileDestination).Assembly);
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

        internal static string FileSplittingNotSupportedWithAppend {
            get {
                return ResourceManager.GetString("FileSplittingNotSupportedWithAppend", resourceCulture);
            }
        }

        internal static string FileSplittingSupportedWithStringVariableOnly {
            get {
                return ResourceManager.GetString("FileSplittingSupportedWithStringVariableOnly", resourceCulture);
            }
        }

        internal static string FlatFileNotSpecified {
            get {
                return ResourceManager.GetString("FlatFileNotSpecified", resourceCulture);
            }
        }

        internal static string InputName {
            get {
                return ResourceManager.GetString("InputName", resourceCulture);
            }
        }

        internal static string InvalidOutputSplitArgument {
            get {
                return ResourceManager.GetString("InvalidOutputSplitArgument", resourceCulture);
            }
        }

        internal static string LongerColumnName_1P {
            get {
                return ResourceManager.GetString("LongerColumnName_1P", resourceCulture);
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

        internal static string OutputSplitTriggerDescription {
            get {
                return ResourceManager.GetString("OutputSplitTriggerDescription", resourceCulture);
            }
        }

        internal static string SupportedOnlyObjectOrStringVariable {
            get {
                return ResourceManager.GetString("SupportedOnlyObjectOrStringVariable", resourceCulture);
            }
        }

        internal static string WriteModeDescription {
            get {
                return ResourceManager.GetString("WriteModeDescription", resourceCulture);
            }
        }
    }
}
