namespace Res
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.Reflection;
    using System.Resources;

    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0"), DebuggerNonUserCode]
    internal sealed class JsonDestination
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal JsonDestination()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager(af.S.A.bme(-516342565), typeof(JsonDestination).Assembly);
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

        internal static string DestinationTypeDescription
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516312262), resourceCulture);
            }
        }

        internal static string DestinationVariableDescription
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516312099), resourceCulture);
            }
        }

        internal static string DestinationVariableNotSelected
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516312080), resourceCulture);
            }
        }

        internal static string DisplayName
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516306053), resourceCulture);
            }
        }

        internal static string GeneralTab
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516309709), resourceCulture);
            }
        }

        internal static string InputName
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516312012), resourceCulture);
            }
        }

        internal static string MissingArrayPathProperty_2P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516313157), resourceCulture);
            }
        }

        internal static string OutputFormatDescription
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516342572), resourceCulture);
            }
        }

        internal static string SampleDescription
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516342542), resourceCulture);
            }
        }

        internal static string SkipNullsDescription
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516342630), resourceCulture);
            }
        }

        internal static string Title
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516196462), resourceCulture);
            }
        }
    }
}
