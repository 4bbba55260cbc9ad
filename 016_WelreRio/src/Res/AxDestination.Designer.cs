namespace Res
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class AxDestination {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal AxDestination() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(af.S.A.bme(1616588831), typeof(AxDestination).Assembly);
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
        
        internal static string ActionDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616591499), resourceCulture);
            }
        }
        
        internal static string ConnectionDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616591758), resourceCulture);
            }
        }
        
        internal static string Description {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616490599), resourceCulture);
            }
        }
        
        internal static string DisplayName {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616596813), resourceCulture);
            }
        }
        
        internal static string ErrorOutput {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616588804), resourceCulture);
            }
        }
        
        internal static string InputName {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616589050), resourceCulture);
            }
        }
        
        internal static string RecordNotFound_1P {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616589034), resourceCulture);
            }
        }
        
        internal static string TableDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616588994), resourceCulture);
            }
        }
    }
}
