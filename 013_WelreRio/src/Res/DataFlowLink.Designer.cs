namespace Res {
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal sealed class DataFlowLink {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal DataFlowLink() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Res.DataFlowLink", typeof(DataFlowLink).Assembly);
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
        
        internal static string ClientsNotRegistered {
            get {
                return ResourceManager.GetString("ClientsNotRegistered", resourceCulture);
            }
        }

        internal static string ConsumersCount {
            get {
                return ResourceManager.GetString("ConsumersCount", resourceCulture);
            }
        }

        internal static string DataFlowDestinationDescription {
            get {
                return ResourceManager.GetString("DataFlowDestinationDescription", resourceCulture);
            }
        }

        internal static string DestinationDescription {
            get {
                return ResourceManager.GetString("DestinationDescription", resourceCulture);
            }
        }

        internal static string DestinationDisplayName {
            get {
                return ResourceManager.GetString("DestinationDisplayName", resourceCulture);
            }
        }

        internal static string DestinationInputName {
            get {
                return ResourceManager.GetString("DestinationInputName", resourceCulture);
            }
        }

        internal static string ErrorOrTruncationOperationConversion {
            get {
                return ResourceManager.GetString("ErrorOrTruncationOperationConversion", resourceCulture);
            }
        }

        internal static string InputHandlingDesc {
            get {
                return ResourceManager.GetString("InputHandlingDesc", resourceCulture);
            }
        }

        internal static string PackageConnectionDescription {
            get {
                return ResourceManager.GetString("PackageConnectionDescription", resourceCulture);
            }
        }

        internal static string SourceDescription {
            get {
                return ResourceManager.GetString("SourceDescription", resourceCulture);
            }
        }

        internal static string SourceDisplayName {
            get {
                return ResourceManager.GetString("SourceDisplayName", resourceCulture);
            }
        }

        internal static string SourceOutputName {
            get {
                return ResourceManager.GetString("SourceOutputName", resourceCulture);
            }
        }
    }
}
