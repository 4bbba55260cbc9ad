namespace Res
{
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(af.S.A.bme(1616588987), typeof(AxSource).Assembly);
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
        
        internal static string OutputName {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616588960), resourceCulture);
            }
        }
        
        internal static string StatementDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616588951), resourceCulture);
            }
        }
        
        internal static string StatementNotSpecified {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616588940), resourceCulture);
            }
        }
        
        internal static string StatementTitle {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616589160), resourceCulture);
            }
        }
        
        internal static string TablesDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616589123), resourceCulture);
            }
        }
        
        internal static string TablesNotSpecified {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616589115), resourceCulture);
            }
        }
    }
}
