namespace Res {
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal sealed class CrmSource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal CrmSource() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Res.CrmSource", typeof(CrmSource).Assembly);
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

        internal static string DisplayName {
            get {
                return ResourceManager.GetString("DisplayName", resourceCulture);
            }
        }

        internal static string EntityDescription {
            get {
                return ResourceManager.GetString("EntityDescription", resourceCulture);
            }
        }

        internal static string EntityNotSpecified {
            get {
                return ResourceManager.GetString("EntityNotSpecified", resourceCulture);
            }
        }

        internal static string FailedToProcess_2P {
            get {
                return ResourceManager.GetString("FailedToProcess_2P", resourceCulture);
            }
        }

        internal static string FetchXmlDescription {
            get {
                return ResourceManager.GetString("FetchXmlDescription", resourceCulture);
            }
        }

        internal static string FetchXmlNotSpecified {
            get {
                return ResourceManager.GetString("FetchXmlNotSpecified", resourceCulture);
            }
        }

        internal static string InputTypeDescription {
            get {
                return ResourceManager.GetString("InputTypeDescription", resourceCulture);
            }
        }

        internal static string OutputName {
            get {
                return ResourceManager.GetString("OutputName", resourceCulture);
            }
        }
    }
}
