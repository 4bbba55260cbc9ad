namespace Res {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class AxSource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal AxSource() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Res.AxSource", typeof(AxSource).Assembly);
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
        
        internal static string DisplayName {
            get {
                return ResourceManager.GetString("DisplayName", resourceCulture);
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
        
        internal static string StatementTitle {
            get {
                return ResourceManager.GetString("StatementTitle", resourceCulture);
            }
        }
        
        internal static string TablesDescription {
            get {
                return ResourceManager.GetString("TablesDescription", resourceCulture);
            }
        }
        
        internal static string TablesNotSpecified {
            get {
                return ResourceManager.GetString("TablesNotSpecified", resourceCulture);
            }
        }
    
        internal static string SelectAllFrom {
            get {
                return ResourceManager.GetString("SelectAllFrom", resourceCulture);
            }
        }

        internal static string SelectAm {
            get {
                return ResourceManager.GetString("SelectAm", resourceCulture);
            }
        }

        internal static string SelectPm {
            get {
                return ResourceManager.GetString("SelectPm", resourceCulture);
            }
        }

        internal static string SelectWildcard {
            get {
                return ResourceManager.GetString("SelectWildcard", resourceCulture);
            }
        }

        internal static string StatementProperty {
            get {
                return ResourceManager.GetString("StatementProperty", resourceCulture);
            }
        }

        internal static string TablesProperty {
            get {
                return ResourceManager.GetString("TablesProperty", resourceCulture);
            }
        }
    }
}
