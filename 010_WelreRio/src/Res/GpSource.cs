namespace Res
{
    [System.Diagnostics.DebuggerNonUserCode]
    [System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    internal class GpSource
    {
        private static System.Resources.ResourceManager resourceMan;
        private static System.Globalization.CultureInfo resourceCulture;

        internal GpSource()
        {
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    System.Resources.ResourceManager temp = new System.Resources.ResourceManager(
                        "Dynamics.GpSource.GpSource", typeof(GpSource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture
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

        internal static string ConnectionDescription
        {
            get
            {
                return ResourceManager.GetString("ConnectionDescription", resourceCulture);
            }
        }

        internal static string CriteriaBanner
        {
            get
            {
                return ResourceManager.GetString("CriteriaBanner", resourceCulture);
            }
        }

        internal static string CriteriaDescription
        {
            get
            {
                return ResourceManager.GetString("CriteriaDescription", resourceCulture);
            }
        }

        internal static string Description
        {
            get
            {
                return ResourceManager.GetString("Description", resourceCulture);
            }
        }

        internal static string DisplayName
        {
            get
            {
                return ResourceManager.GetString("DisplayName", resourceCulture);
            }
        }

        internal static string ObjectDescription
        {
            get
            {
                return ResourceManager.GetString("ObjectDescription", resourceCulture);
            }
        }

        internal static string ObjectNotSpecified
        {
            get
            {
                return ResourceManager.GetString("ObjectNotSpecified", resourceCulture);
            }
        }

        internal static string SummaryOnlyDescription
        {
            get
            {
                return ResourceManager.GetString("SummaryOnlyDescription", resourceCulture);
            }
        }
    }
}
