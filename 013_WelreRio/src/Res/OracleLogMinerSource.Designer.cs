namespace Res
{
    using System.Reflection;
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal sealed class OracleLogMinerSource
    {
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal OracleLogMinerSource()
        {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Res.OracleLogMinerSource", typeof(OracleLogMinerSource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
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
        
        internal static string DeleteOutputName {
            get {
                return ResourceManager.GetString("DeleteOutputName", resourceCulture);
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
        
        internal static string EmptyStartSCN {
            get {
                return ResourceManager.GetString("EmptyStartSCN", resourceCulture);
            }
        }
        
        internal static string ErrorOutput {
            get {
                return ResourceManager.GetString("ErrorOutput", resourceCulture);
            }
        }
        
        internal static string InsertOutputName {
            get {
                return ResourceManager.GetString("InsertOutputName", resourceCulture);
            }
        }
        
        internal static string InvalidStartSCN {
            get {
                return ResourceManager.GetString("InvalidStartSCN", resourceCulture);
            }
        }
        
        internal static string SCNVariableDescription {
            get {
                return ResourceManager.GetString("SCNVariableDescription", resourceCulture);
            }
        }
        
        internal static string SCNVariableNotSpecified {
            get {
                return ResourceManager.GetString("SCNVariableNotSpecified", resourceCulture);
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
        
        internal static string TimeoutDescription {
            get {
                return ResourceManager.GetString("TimeoutDescription", resourceCulture);
            }
        }
        
        internal static string Title {
            get {
                return ResourceManager.GetString("Title", resourceCulture);
            }
        }
        
        internal static string UnsupportedDatabase {
            get {
                return ResourceManager.GetString("UnsupportedDatabase", resourceCulture);
            }
        }
        
        internal static string UpdateOutputName {
            get {
                return ResourceManager.GetString("UpdateOutputName", resourceCulture);
            }
        }
    }
}
