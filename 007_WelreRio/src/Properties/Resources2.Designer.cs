namespace Properties
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources2 {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources2() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("WelreRio.Sas.Properties.Resources", typeof(Resources2).Assembly);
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
        
        internal static string LicenseComponent_1P {
            get {
                return ResourceManager.GetString("LicenseComponent_1P", resourceCulture);
            }
        }
        
        internal static string LicenseExpired {
            get {
                return ResourceManager.GetString("LicenseExpired", resourceCulture);
            }
        }
        
        internal static string LicenseFile_1P {
            get {
                return ResourceManager.GetString("LicenseFile_1P", resourceCulture);
            }
        }

        internal static byte[] LicenseKey {
            get {
                object obj = ResourceManager.GetObject("LicenseKey", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static string LicenseMachine_1P {
            get {
                return ResourceManager.GetString("LicenseMachine_1P", resourceCulture);
            }
        }
        
        internal static string LicenseSignature_1P {
            get {
                return ResourceManager.GetString("LicenseSignature_1P", resourceCulture);
            }
        }
        
        internal static string RegistryValue_1P {
            get {
                return ResourceManager.GetString("RegistryValue_1P", resourceCulture);
            }
        }
        
        internal static string TrialExpired {
            get {
                return ResourceManager.GetString("TrialExpired", resourceCulture);
            }
        }
    }
}
