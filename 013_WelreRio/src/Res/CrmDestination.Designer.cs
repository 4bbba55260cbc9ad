namespace Res {
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal sealed class CrmDestination {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal CrmDestination() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Res.CrmDestination", typeof(CrmDestination).Assembly);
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
        
        internal static string ActionDescription {
            get {
                return ResourceManager.GetString("ActionDescription", resourceCulture);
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

        internal static string DetectDuplicateDescription {
            get {
                return ResourceManager.GetString("DetectDuplicateDescription", resourceCulture);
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

        internal static string ErrorOutput {
            get {
                return ResourceManager.GetString("ErrorOutput", resourceCulture);
            }
        }

        internal static string IgnoreMissingIdDescription {
            get {
                return ResourceManager.GetString("IgnoreMissingIdDescription", resourceCulture);
            }
        }

        internal static string IgnoreNullValueDescription {
            get {
                return ResourceManager.GetString("IgnoreNullValueDescription", resourceCulture);
            }
        }

        internal static string IgnoreUnchangedDescription {
            get {
                return ResourceManager.GetString("IgnoreUnchangedDescription", resourceCulture);
            }
        }

        internal static string InputName {
            get {
                return ResourceManager.GetString("InputName", resourceCulture);
            }
        }

        internal static string InputOperation {
            get {
                return ResourceManager.GetString("InputOperation", resourceCulture);
            }
        }

        internal static string MultiMatchDescription {
            get {
                return ResourceManager.GetString("MultiMatchDescription", resourceCulture);
            }
        }

        internal static string NoAlternateKeys {
            get {
                return ResourceManager.GetString("NoAlternateKeys", resourceCulture);
            }
        }

        internal static string UpsertKeysDescription {
            get {
                return ResourceManager.GetString("UpsertKeysDescription", resourceCulture);
            }
        }

        internal static string UpsertMatchDescription {
            get {
                return ResourceManager.GetString("UpsertMatchDescription", resourceCulture);
            }
        }
    }
}
