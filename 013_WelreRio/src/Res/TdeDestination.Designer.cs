namespace Res {
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal sealed class TdeDestination {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal TdeDestination() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Res.TdeDestination", typeof(TdeDestination).Assembly);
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

        internal static string CollationDescription {
            get {
                return ResourceManager.GetString("CollationDescription", resourceCulture);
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

        internal static string HyperApiNotSupportedIn32Bit {
            get {
                return ResourceManager.GetString("HyperApiNotSupportedIn32Bit", resourceCulture);
            }
        }

        internal static string InputName {
            get {
                return ResourceManager.GetString("InputName", resourceCulture);
            }
        }

        internal static string NoPrimaryKeys {
            get {
                return ResourceManager.GetString("NoPrimaryKeys", resourceCulture);
            }
        }

        internal static string PrimaryKeysDescription {
            get {
                return ResourceManager.GetString("PrimaryKeysDescription", resourceCulture);
            }
        }

        internal static string SupportedOnlyInNETApiDriver {
            get {
                return ResourceManager.GetString("SupportedOnlyInNETApiDriver", resourceCulture);
            }
        }

        internal static string TableDescription {
            get {
                return ResourceManager.GetString("TableDescription", resourceCulture);
            }
        }
    }
}
