namespace Res
{
    [System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCode]
    internal sealed class XmlSource
    {
        private static System.Resources.ResourceManager resourceMan;
        private static System.Globalization.CultureInfo resourceCulture;

        internal XmlSource()
        {
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new System.Resources.ResourceManager(StringTable.Get(1616539167), typeof(XmlSource).Assembly);
                }
                return resourceMan;
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string DateTimeFormat { get { return ResourceManager.GetString(StringTable.Get(1616386394), resourceCulture); } }
        internal static string Description { get { return ResourceManager.GetString(StringTable.Get(1616490599), resourceCulture); } }
        internal static string DescriptionUI { get { return ResourceManager.GetString(StringTable.Get(1616590958), resourceCulture); } }
        internal static string DisplayName { get { return ResourceManager.GetString(StringTable.Get(1616596813), resourceCulture); } }
        internal static string FileExtensions { get { return ResourceManager.GetString(StringTable.Get(1616590660), resourceCulture); } }
        internal static string FormatName { get { return ResourceManager.GetString(StringTable.Get(1616590655), resourceCulture); } }
        internal static string GeneralTab { get { return ResourceManager.GetString(StringTable.Get(1616591349), resourceCulture); } }
        internal static string InitializeXmlModelFromXsd { get { return ResourceManager.GetString(StringTable.Get(1616539140), resourceCulture); } }
        internal static string InitializeXmlModelOptions { get { return ResourceManager.GetString(StringTable.Get(1616539364), resourceCulture); } }
        internal static string InvalidDateTimeFormat { get { return ResourceManager.GetString(StringTable.Get(1616539332), resourceCulture); } }
        internal static string ModelDescription { get { return ResourceManager.GetString(StringTable.Get(1616539296), resourceCulture); } }
        internal static string SourceTypeDescription { get { return ResourceManager.GetString(StringTable.Get(1616588899), resourceCulture); } }
        internal static string SourceVariableDescription { get { return ResourceManager.GetString(StringTable.Get(1616588895), resourceCulture); } }
        internal static string SourceVariableNotSelected { get { return ResourceManager.GetString(StringTable.Get(1616588863), resourceCulture); } }
        internal static string Title { get { return ResourceManager.GetString(StringTable.Get(1616507832), resourceCulture); } }
        internal static string XmlEncoding { get { return ResourceManager.GetString(StringTable.Get(1616539289), resourceCulture); } }
        internal static string XmlFormat { get { return ResourceManager.GetString(StringTable.Get(1616539279), resourceCulture); } }
    }
}
