namespace Res {
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal sealed class TdSource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal TdSource() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Res.TdSource", typeof(TdSource).Assembly);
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
        
        internal static string BlockSizeDescription {
            get {
                return ResourceManager.GetString("BlockSizeDescription", resourceCulture);
            }
        }

        internal static string ConnectionDescription {
            get {
                return ResourceManager.GetString("ConnectionDescription", resourceCulture);
            }
        }

        internal static string DataEncryptionDescription {
            get {
                return ResourceManager.GetString("DataEncryptionDescription", resourceCulture);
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

        internal static string InputTypeDescription {
            get {
                return ResourceManager.GetString("InputTypeDescription", resourceCulture);
            }
        }

        internal static string MaxSessionsDescription {
            get {
                return ResourceManager.GetString("MaxSessionsDescription", resourceCulture);
            }
        }

        internal static string MinSessionsDescription {
            get {
                return ResourceManager.GetString("MinSessionsDescription", resourceCulture);
            }
        }

        internal static string OutputName {
            get {
                return ResourceManager.GetString("OutputName", resourceCulture);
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

        internal static string TableDescription {
            get {
                return ResourceManager.GetString("TableDescription", resourceCulture);
            }
        }

        internal static string TableNotSpecified {
            get {
                return ResourceManager.GetString("TableNotSpecified", resourceCulture);
            }
        }

        internal static string TenacityHoursDescription {
            get {
                return ResourceManager.GetString("TenacityHoursDescription", resourceCulture);
            }
        }

        internal static string TenacitySleepDescription {
            get {
                return ResourceManager.GetString("TenacitySleepDescription", resourceCulture);
            }
        }

        internal static string TraceFileDescription {
            get {
                return ResourceManager.GetString("TraceFileDescription", resourceCulture);
            }
        }
    }
}
