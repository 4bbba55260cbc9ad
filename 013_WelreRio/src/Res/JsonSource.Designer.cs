namespace Res
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.Reflection;
    using System.Resources;

    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0"), DebuggerNonUserCode]
    internal sealed class JsonSource
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal JsonSource()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager(af.S.A.bme(-516342649), typeof(JsonSource).Assembly);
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

        internal static string CompleteJsonObjectColumnDescription
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516342608), resourceCulture);
            }
        }

        internal static string CompleteJsonOutputName
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516342454), resourceCulture);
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

        internal static string GeneralTab
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516309709), resourceCulture);
            }
        }

        internal static string JsonEncodingCodePageDescription
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516342423), resourceCulture);
            }
        }

        internal static string JsonFileDescription
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516342513), resourceCulture);
            }
        }

        internal static string JsonFileFormatDescription
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516342487), resourceCulture);
            }
        }

        internal static string JsonFileNotSpecified
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516342327), resourceCulture);
            }
        }

        internal static string JsonSourceDescription
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516342286), resourceCulture);
            }
        }

        internal static string JsonStringDescription
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516342370), resourceCulture);
            }
        }

        internal static string JsonStringNotSpecified
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516342342), resourceCulture);
            }
        }

        internal static string JsonStringVariableDescription
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516342183), resourceCulture);
            }
        }

        internal static string JsonStringVariableNotSelected
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516342147), resourceCulture);
            }
        }

        internal static string LegacyFileDeprecated
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516342255), resourceCulture);
            }
        }

        internal static string OutputName
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516311826), resourceCulture);
            }
        }

        internal static string Title
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516196462), resourceCulture);
            }
        }

        internal static string UnexpectedDataTypeWarning_2P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516342214), resourceCulture);
            }
        }

        internal static string WrongJSONString
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516342049), resourceCulture);
            }
        }
    }
}
