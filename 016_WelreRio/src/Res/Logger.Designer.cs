#pragma warning disable 1591

namespace Res {
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed class Logger {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Logger() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(af.S.A.bme(1616622797), typeof(Logger).Assembly);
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
        
        internal static string ErrInvalidConfigString_1P {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616622778), resourceCulture);
            }
        }
        
        internal static string ErrInvalidConnectionManagerPath_1P {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616622746), resourceCulture);
            }
        }
        
        internal static string ErrInvalidConnectionManagerType_1P {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616622945), resourceCulture);
            }
        }
        
        internal static string ErrStreamWriterCreationFailed_1P {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616622920), resourceCulture);
            }
        }
    }
}
#pragma warning restore 1591
