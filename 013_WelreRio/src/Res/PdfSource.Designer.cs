namespace Res
{
    using System.Reflection;
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal sealed class PdfSource
    {
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal PdfSource()
        {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Res.PdfSource", typeof(PdfSource).Assembly);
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
        
        internal static string ContainsColumnNamesDescription {
            get {
                return ResourceManager.GetString("ContainsColumnNamesDescription", resourceCulture);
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
        
        internal static string ErrorOutput {
            get {
                return ResourceManager.GetString("ErrorOutput", resourceCulture);
            }
        }
        
        internal static string GeneralTab {
            get {
                return ResourceManager.GetString("GeneralTab", resourceCulture);
            }
        }
        
        internal static string LastRowsToSkipDescription {
            get {
                return ResourceManager.GetString("LastRowsToSkipDescription", resourceCulture);
            }
        }
        
        internal static string MergeTablesDescription {
            get {
                return ResourceManager.GetString("MergeTablesDescription", resourceCulture);
            }
        }
        
        internal static string MismatchHeaderColumnsCount_2P {
            get {
                return ResourceManager.GetString("MismatchHeaderColumnsCount_2P", resourceCulture);
            }
        }
        
        internal static string OutputName {
            get {
                return ResourceManager.GetString("OutputName", resourceCulture);
            }
        }
        
        internal static string PasswordDescription {
            get {
                return ResourceManager.GetString("PasswordDescription", resourceCulture);
            }
        }
        
        internal static string PreviewTab {
            get {
                return ResourceManager.GetString("PreviewTab", resourceCulture);
            }
        }
        
        internal static string SkipIncompleteRowsDescription {
            get {
                return ResourceManager.GetString("SkipIncompleteRowsDescription", resourceCulture);
            }
        }
        
        internal static string TableFindDescription {
            get {
                return ResourceManager.GetString("TableFindDescription", resourceCulture);
            }
        }
        
        internal static string TableFindTypeDescription {
            get {
                return ResourceManager.GetString("TableFindTypeDescription", resourceCulture);
            }
        }
        
        internal static string TableIndexOutOfRange_2P {
            get {
                return ResourceManager.GetString("TableIndexOutOfRange_2P", resourceCulture);
            }
        }
        
        internal static string TableLocatorSettingsNotSpecified {
            get {
                return ResourceManager.GetString("TableLocatorSettingsNotSpecified", resourceCulture);
            }
        }
        
        internal static string TableStartRegexMatchedNoRows {
            get {
                return ResourceManager.GetString("TableStartRegexMatchedNoRows", resourceCulture);
            }
        }
        
        internal static string Title {
            get {
                return ResourceManager.GetString("Title", resourceCulture);
            }
        }
    }
}
