// Strongly typed access to the CrmSource UI strings and images (Res/CrmSource.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class CrmSource
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.CrmSource", typeof(CrmSource).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string BuilderTT => ResourceManager.GetString("BuilderTT", Culture);
        internal static string DescriptionUI => ResourceManager.GetString("DescriptionUI", Culture);
        internal static string EntityNotSpecified => ResourceManager.GetString("EntityNotSpecified", Culture);
        internal static string FetchXmlBanner => ResourceManager.GetString("FetchXmlBanner", Culture);
        internal static string FetchXmlNotSpecified => ResourceManager.GetString("FetchXmlNotSpecified", Culture);
        internal static global::System.Drawing.Icon FindIcon => (global::System.Drawing.Icon)ResourceManager.GetObject("FindIcon", Culture);
        internal static string GeneralTab => ResourceManager.GetString("GeneralTab", Culture);
        internal static string PreviewTab => ResourceManager.GetString("PreviewTab", Culture);
        internal static string Title => ResourceManager.GetString("Title", Culture);
    }
}
