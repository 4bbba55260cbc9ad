namespace Res {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Logger {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Logger() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Res.Logger", typeof(Logger).Assembly);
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
        ///   Looks up a localized string similar to Invalid configuration string &apos;&apos;{0}&apos;&apos;..
        /// </summary>
        internal static string ErrInvalidConfigString_1P {
            get {
                return ResourceManager.GetString("ErrInvalidConfigString_1P", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File path &apos;&apos;{0}&apos;&apos; not supported as connection manager path; only package is supported..
        /// </summary>
        internal static string ErrInvalidConnectionManagerPath_1P {
            get {
                return ResourceManager.GetString("ErrInvalidConnectionManagerPath_1P", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Connection manager &apos;&apos;{0}&apos;&apos; of type &apos;&apos;{1}&apos;&apos; not supported..
        /// </summary>
        internal static string ErrInvalidConnectionManagerType_1P {
            get {
                return ResourceManager.GetString("ErrInvalidConnectionManagerType_1P", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Could not initialize log file to write..
        /// </summary>
        internal static string ErrStreamWriterCreationFailed_1P {
            get {
                return ResourceManager.GetString("ErrStreamWriterCreationFailed_1P", resourceCulture);
            }
        }
    }
}
