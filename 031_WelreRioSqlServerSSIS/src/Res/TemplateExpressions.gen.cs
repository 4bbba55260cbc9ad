// Strongly typed access to the TemplateExpressions UI strings and images (Res/TemplateExpressions.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class TemplateExpressions
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.TemplateExpressions", typeof(TemplateExpressions).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string DisplayHeader => ResourceManager.GetString("DisplayHeader", Culture);
        internal static string MandatoryHeader => ResourceManager.GetString("MandatoryHeader", Culture);
        internal static string OptionalHeader => ResourceManager.GetString("OptionalHeader", Culture);
        internal static string TabOutInfo => ResourceManager.GetString("TabOutInfo", Culture);
    }
}
