namespace Res {
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal sealed class FlatFileSource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal FlatFileSource() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Res.FlatFileSource", typeof(FlatFileSource).Assembly);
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

        internal static string DifferentColumnCodePage_2P {
            get {
                return ResourceManager.GetString("DifferentColumnCodePage_2P", resourceCulture);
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

        internal static string FlatFileRetainNullValuesDescription {
            get {
                return ResourceManager.GetString("FlatFileRetainNullValuesDescription", resourceCulture);
            }
        }

        internal static string FlatFileVariableDescription {
            get {
                return ResourceManager.GetString("FlatFileVariableDescription", resourceCulture);
            }
        }

        internal static string FlatFileVariableNotSelected {
            get {
                return ResourceManager.GetString("FlatFileVariableNotSelected", resourceCulture);
            }
        }

        internal static string NoColumns {
            get {
                return ResourceManager.GetString("NoColumns", resourceCulture);
            }
        }

        internal static string OutputName {
            get {
                return ResourceManager.GetString("OutputName", resourceCulture);
            }
        }

        internal static string SourceTypeDescription {
            get {
                return ResourceManager.GetString("SourceTypeDescription", resourceCulture);
            }
        }
    }
}
