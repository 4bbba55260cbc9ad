namespace Res
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.Reflection;
    using System.Resources;

    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0"), DebuggerNonUserCode]
    internal sealed class License
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal License()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager(af.S.A.bme(-516341946), typeof(License).Assembly);
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string LicenseComponent_1P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516341901), resourceCulture);
            }
        }

        internal static string LicenseContact
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516341987), resourceCulture);
            }
        }

        internal static string LicenseExpired
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516342016), resourceCulture);
            }
        }

        internal static string LicenseExternalId
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516341961), resourceCulture);
            }
        }

        internal static string LicenseFile_2P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516341793), resourceCulture);
            }
        }

        internal static string LicenseFileBusy_1P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516341822), resourceCulture);
            }
        }

        internal static string LicenseFilePermissions_1P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516341779), resourceCulture);
            }
        }

        internal static string LicenseHardwareIdError
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516341875), resourceCulture);
            }
        }

        internal static byte[] LicenseKey
        {
            get
            {
                return (byte[]) ResourceManager.GetObject(af.S.A.bme(-516341848), resourceCulture);
            }
        }

        internal static string LicenseMachine_1P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516345765), resourceCulture);
            }
        }

        internal static string LicenseSignature_1P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516345789), resourceCulture);
            }
        }

        internal static string LicenseVersion_1P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516345747), resourceCulture);
            }
        }

        internal static string NotSupportedHardwareIDZero
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516345835), resourceCulture);
            }
        }

        internal static string SubscriptionLicenseRequired
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516345804), resourceCulture);
            }
        }

        internal static string TrialExpired
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516345642), resourceCulture);
            }
        }
    }
}
