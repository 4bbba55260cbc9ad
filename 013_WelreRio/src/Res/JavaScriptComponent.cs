namespace Res
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Globalization;
    using System.Reflection;
    using System.Resources;

    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0"), DebuggerNonUserCode]
    internal sealed class JavaScriptComponent
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal JavaScriptComponent()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager(af.S.A.bme(-516343489), typeof(JavaScriptComponent).Assembly);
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

        internal static string BlobColumnOnlyColumnTypes
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516343512), resourceCulture);
            }
        }

        internal static string BlobColumnValueTypes
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516343352), resourceCulture);
            }
        }

        internal static string BreakpointsDescription
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516343307), resourceCulture);
            }
        }

        internal static string CannotFindLinkedComponentWithName_1P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516343408), resourceCulture);
            }
        }

        internal static string CantAcquireConnection_1P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516331943), resourceCulture);
            }
        }

        internal static string CantFindConnection_1P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516355439), resourceCulture);
            }
        }

        internal static string ColumnDoesntExists_1P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516343379), resourceCulture);
            }
        }

        internal static string ColumnDoesntExistsIndex_1P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516343223), resourceCulture);
            }
        }

        internal static string ColumnPropertiesPageDescription
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516343192), resourceCulture);
            }
        }

        internal static string ConnectionsPageName
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516343282), resourceCulture);
            }
        }

        internal static string DebuggerConfigured
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516355247), resourceCulture);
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

        internal static string ErrorOutputNotAttached_1P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516343256), resourceCulture);
            }
        }

        internal static string ExceptionWindowTitle
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516355019), resourceCulture);
            }
        }

        internal static string GetColumnsByNameOrIndexOnly
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516343096), resourceCulture);
            }
        }

        internal static string GetOutputsByNameOrIndexOnly
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516343062), resourceCulture);
            }
        }

        internal static Icon Icon
        {
            get
            {
                return (Icon) ResourceManager.GetObject(af.S.A.bme(-516332556), resourceCulture);
            }
        }

        internal static string InputColumnsPageName
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516343156), resourceCulture);
            }
        }

        internal static string InputName_1P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516340643), resourceCulture);
            }
        }

        internal static string InputOutputPageName
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516343127), resourceCulture);
            }
        }

        internal static string JavaScriptCodeDescription
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516342957), resourceCulture);
            }
        }

        internal static string JavaScriptLinkDescription
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516354800), resourceCulture);
            }
        }

        internal static string JavaScriptLinkedComponentDescription
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516342925), resourceCulture);
            }
        }

        internal static string MetadataPageName
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516343028), resourceCulture);
            }
        }

        internal static string NewComponentPopupTitle_1P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516342987), resourceCulture);
            }
        }

        internal static string NoProcessDataExpression
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516342827), resourceCulture);
            }
        }

        internal static string OnlyInputBufferRowRedirection
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516342797), resourceCulture);
            }
        }

        internal static string OriginalTaskShouldBeDirect
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516354490), resourceCulture);
            }
        }

        internal static string OutputDoesntExists_1P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516342889), resourceCulture);
            }
        }

        internal static string OutputDoesntExistsIndex_1P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516342861), resourceCulture);
            }
        }

        internal static string OutputName_1P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516339997), resourceCulture);
            }
        }

        internal static string PackageConnectionDescription
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516336045), resourceCulture);
            }
        }

        internal static string PackageContentEditorSubtitle
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516354502), resourceCulture);
            }
        }

        internal static string PackageContentEditorTitle
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516354337), resourceCulture);
            }
        }

        internal static string ParametersValuesDescription
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516342702), resourceCulture);
            }
        }

        internal static string PkgConnectionDescription
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516354197), resourceCulture);
            }
        }

        internal static string ScriptCategory
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516328018), resourceCulture);
            }
        }

        internal static string ScriptCategoryLinked
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516357342), resourceCulture);
            }
        }

        internal static string ScriptChangedCancelQuestion
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516342668), resourceCulture);
            }
        }

        internal static string ScriptNameIntoDebugger
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516357237), resourceCulture);
            }
        }

        internal static string ScriptPageName
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516342762), resourceCulture);
            }
        }

        internal static string ShowMappingsDescription
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516342723), resourceCulture);
            }
        }

        internal static string Template
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516185233), resourceCulture);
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
