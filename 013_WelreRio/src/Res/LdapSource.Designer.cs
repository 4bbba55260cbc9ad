namespace Res
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.Reflection;
    using System.Resources;

    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0"), DebuggerNonUserCode]
    internal sealed class LdapSource
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal LdapSource()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager(af.S.A.bme(-516342137), typeof(LdapSource).Assembly);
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

        internal static string BatchSizeDescription
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516337803), resourceCulture);
            }
        }

        internal static string BatchSizeInvalid_2P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516342096), resourceCulture);
            }
        }

        internal static string Description
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516213683), resourceCulture);
            }
        }

        internal static string DisplayName
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516306053), resourceCulture);
            }
        }

        internal static string FilterDescription
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516313027), resourceCulture);
            }
        }

        internal static string ObjectDescription
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516352934), resourceCulture);
            }
        }

        internal static string ObjectNotSpecified
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516352958), resourceCulture);
            }
        }

        internal static string OutputName
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516311826), resourceCulture);
            }
        }

        internal static string SearchBaseDescription
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516341926), resourceCulture);
            }
        }
    }
}
