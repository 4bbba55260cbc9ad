// Strongly typed access to the XmlSource UI strings and images (Res/XmlSource.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class XmlSource
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.XmlSource", typeof(XmlSource).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string DescriptionUI => ResourceManager.GetString("DescriptionUI", Culture);
        internal static string DisplayName => ResourceManager.GetString("DisplayName", Culture);
        internal static string GeneralTab => ResourceManager.GetString("GeneralTab", Culture);
        internal static string InitializeXmlModelFromXsd => ResourceManager.GetString("InitializeXmlModelFromXsd", Culture);
        internal static string InitializeXmlModelOptions => ResourceManager.GetString("InitializeXmlModelOptions", Culture);
        internal static string SourceVariableNotSelected => ResourceManager.GetString("SourceVariableNotSelected", Culture);
        internal static string Title => ResourceManager.GetString("Title", Culture);
    }
}
