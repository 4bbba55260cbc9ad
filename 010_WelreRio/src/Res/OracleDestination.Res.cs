namespace Res
{
    /// <summary>
    /// Strongly typed accessor over the resource set for this component's messages and property
    /// descriptions; each property fetches its string by key at call time.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class OracleDestination {
        
        /// <summary>
        /// Created lazily on first use. Two threads racing on first access may each build a
        /// manager, and the last one stored is kept; both read the same resources, so either
        /// serves.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// When null, lookups use the current thread's UI culture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal OracleDestination() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name must match the embedded resource's name in this assembly, or
                    // every lookup below throws MissingManifestResourceException.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("OracleDestination.OracleDestination", typeof(OracleDestination).Assembly);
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
        
        /// <summary>
        ///   Looks up a localized string similar to The number of rows in a batch..
        /// </summary>
        internal static string BatchSizeDescription {
            get {
                // Returns null if the key is absent in every culture, including the neutral one.
                return ResourceManager.GetString("BatchSizeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Column &apos;{0}&apos; cannot convert to type &apos;{1}&apos;..
        /// </summary>
        internal static string ColumnCannotConvert {
            get {
                // Format string with two slots: {0} the column identification string and {1} the
                // target type name.
                return ResourceManager.GetString("ColumnCannotConvert", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A Oracle connection..
        /// </summary>
        internal static string ConnectionDescription {
            get {
                return ResourceManager.GetString("ConnectionDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Write data to Oracle database..
        /// </summary>
        internal static string Description {
            get {
                return ResourceManager.GetString("Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Oracle Destination..
        /// </summary>
        internal static string DisplayName {
            get {
                return ResourceManager.GetString("DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Oracle Destination Input..
        /// </summary>
        internal static string InputName {
            get {
                return ResourceManager.GetString("InputName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No Input Columns..
        /// </summary>
        internal static string NoInputColumns {
            get {
                return ResourceManager.GetString("NoInputColumns", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Oracle destination table partition name (optional)..
        /// </summary>
        internal static string PartitionDescription {
            get {
                return ResourceManager.GetString("PartitionDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Oracle destination table name..
        /// </summary>
        internal static string TableDescription {
            get {
                return ResourceManager.GetString("TableDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Operation timeout in seconds. Value 0 indicates no limit..
        /// </summary>
        internal static string TimeoutDescription {
            get {
                // The timeout value is in seconds, and 0 means no limit.
                return ResourceManager.GetString("TimeoutDescription", resourceCulture);
            }
        }
    }
}
