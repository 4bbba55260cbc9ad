namespace Res {
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal sealed class DataFileSource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal DataFileSource() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Res.DataFileSource", typeof(DataFileSource).Assembly);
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
        
        internal static string Description_1P {
            get {
                return ResourceManager.GetString("Description_1P", resourceCulture);
            }
        }

        internal static string ErrorOutput_1P {
            get {
                return ResourceManager.GetString("ErrorOutput_1P", resourceCulture);
            }
        }

        internal static string FileFormatError_2P {
            get {
                return ResourceManager.GetString("FileFormatError_2P", resourceCulture);
            }
        }

        internal static string FileOrMultiFile {
            get {
                return ResourceManager.GetString("FileOrMultiFile", resourceCulture);
            }
        }

        internal static string IncorrectSchemaString_1P {
            get {
                return ResourceManager.GetString("IncorrectSchemaString_1P", resourceCulture);
            }
        }

        internal static string InvalidMaxConcurentReaders_1P {
            get {
                return ResourceManager.GetString("InvalidMaxConcurentReaders_1P", resourceCulture);
            }
        }

        internal static string MaxConcurrentReadersDescription {
            get {
                return ResourceManager.GetString("MaxConcurrentReadersDescription", resourceCulture);
            }
        }

        internal static string MultiFileNoFiles {
            get {
                return ResourceManager.GetString("MultiFileNoFiles", resourceCulture);
            }
        }

        internal static string OutputName_1P {
            get {
                return ResourceManager.GetString("OutputName_1P", resourceCulture);
            }
        }

        internal static string SchemaDescription {
            get {
                return ResourceManager.GetString("SchemaDescription", resourceCulture);
            }
        }

        internal static string SchemaNotSpecifiedMessage {
            get {
                return ResourceManager.GetString("SchemaNotSpecifiedMessage", resourceCulture);
            }
        }

        internal static string UsingFastMethod {
            get {
                return ResourceManager.GetString("UsingFastMethod", resourceCulture);
            }
        }
    
        internal static string DuplicatedNodeName_2P {
            get {
                return ResourceManager.GetString("DuplicatedNodeName_2P", resourceCulture);
            }
        }

        internal static string EmptyName {
            get {
                return ResourceManager.GetString("EmptyName", resourceCulture);
            }
        }

        internal static string EmptyNamePropertyInSchema_1P {
            get {
                return ResourceManager.GetString("EmptyNamePropertyInSchema_1P", resourceCulture);
            }
        }

        internal static string ExceedingLengthPropertyInSchema_2P {
            get {
                return ResourceManager.GetString("ExceedingLengthPropertyInSchema_2P", resourceCulture);
            }
        }

        internal static string ExceedingPrecisionPropertyInSchema_2P {
            get {
                return ResourceManager.GetString("ExceedingPrecisionPropertyInSchema_2P", resourceCulture);
            }
        }

        internal static string ExceedingScalePropertyInSchema_2P {
            get {
                return ResourceManager.GetString("ExceedingScalePropertyInSchema_2P", resourceCulture);
            }
        }

        internal static string InvalidLengthPropertyInSchema_1P {
            get {
                return ResourceManager.GetString("InvalidLengthPropertyInSchema_1P", resourceCulture);
            }
        }

        internal static string InvalidPrecisionPropertyInSchema_1P {
            get {
                return ResourceManager.GetString("InvalidPrecisionPropertyInSchema_1P", resourceCulture);
            }
        }

        internal static string InvalidScalePropertyInSchema_1P {
            get {
                return ResourceManager.GetString("InvalidScalePropertyInSchema_1P", resourceCulture);
            }
        }

        internal static string InvalidTypePropertyInSchema_1P {
            get {
                return ResourceManager.GetString("InvalidTypePropertyInSchema_1P", resourceCulture);
            }
        }

        internal static string ListStructTypeNotAllowed_1P {
            get {
                return ResourceManager.GetString("ListStructTypeNotAllowed_1P", resourceCulture);
            }
        }

        internal static string NotSupportedTypePropertyInSchema_2P {
            get {
                return ResourceManager.GetString("NotSupportedTypePropertyInSchema_2P", resourceCulture);
            }
        }

        internal static string Root {
            get {
                return ResourceManager.GetString("Root", resourceCulture);
            }
        }
    }
}
