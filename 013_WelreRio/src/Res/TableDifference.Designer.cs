namespace Res {
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal sealed class TableDifference {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal TableDifference() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Res.TableDifference", typeof(TableDifference).Assembly);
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

        internal static string DisplayName {
            get {
                return ResourceManager.GetString("DisplayName", resourceCulture);
            }
        }

        internal static string ErrColumnDiffLength_1P {
            get {
                return ResourceManager.GetString("ErrColumnDiffLength_1P", resourceCulture);
            }
        }

        internal static string ErrColumnDiffPage_1P {
            get {
                return ResourceManager.GetString("ErrColumnDiffPage_1P", resourceCulture);
            }
        }

        internal static string ErrColumnDiffPrec_1P {
            get {
                return ResourceManager.GetString("ErrColumnDiffPrec_1P", resourceCulture);
            }
        }

        internal static string ErrColumnDiffScale_1P {
            get {
                return ResourceManager.GetString("ErrColumnDiffScale_1P", resourceCulture);
            }
        }

        internal static string ErrColumnDiffType_1P {
            get {
                return ResourceManager.GetString("ErrColumnDiffType_1P", resourceCulture);
            }
        }

        internal static string ErrColumnNotFoundNew_1P {
            get {
                return ResourceManager.GetString("ErrColumnNotFoundNew_1P", resourceCulture);
            }
        }

        internal static string ErrColumnNotFoundOld_1P {
            get {
                return ResourceManager.GetString("ErrColumnNotFoundOld_1P", resourceCulture);
            }
        }

        internal static string ErrColumnOutOfDate_1P {
            get {
                return ResourceManager.GetString("ErrColumnOutOfDate_1P", resourceCulture);
            }
        }

        internal static string ErrGetFields {
            get {
                return ResourceManager.GetString("ErrGetFields", resourceCulture);
            }
        }

        internal static string ErrInputsNotAttached {
            get {
                return ResourceManager.GetString("ErrInputsNotAttached", resourceCulture);
            }
        }

        internal static string ErrInternal {
            get {
                return ResourceManager.GetString("ErrInternal", resourceCulture);
            }
        }

        internal static string FailedToProcess_2P {
            get {
                return ResourceManager.GetString("FailedToProcess_2P", resourceCulture);
            }
        }
    }
}
