namespace Res
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.Reflection;
    using System.Resources;

    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0"), DebuggerNonUserCode]
    internal sealed class LdapDestination
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal LdapDestination()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager(af.S.A.bme(-516342075), typeof(LdapDestination).Assembly);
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

        internal static string ActionDescription
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516309371), resourceCulture);
            }
        }

        internal static string ColumnNotSpecified_1P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516342018), resourceCulture);
            }
        }

        internal static string Description
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516213683), resourceCulture);
            }
        }

        internal static string DescriptionUI
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516309928), resourceCulture);
            }
        }

        internal static string DisplayName
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516306053), resourceCulture);
            }
        }

        internal static string ErrorOutput
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516312062), resourceCulture);
            }
        }

        internal static string InputName
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516312012), resourceCulture);
            }
        }

        internal static string KeyColumnDescription
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516342118), resourceCulture);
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
    }
}
