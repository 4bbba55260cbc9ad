// Strongly typed access to the ExcelSource UI strings and images (Res/ExcelSource.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class ExcelSource
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.ExcelSource", typeof(ExcelSource).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string DescriptionUI => ResourceManager.GetString("DescriptionUI", Culture);
        internal static string GeneralTab => ResourceManager.GetString("GeneralTab", Culture);
        internal static string InvalidNamedRange => ResourceManager.GetString("InvalidNamedRange", Culture);
        internal static string SheetNotSpecified => ResourceManager.GetString("SheetNotSpecified", Culture);
        internal static string SourceVariableNotSelected => ResourceManager.GetString("SourceVariableNotSelected", Culture);
        internal static string Title => ResourceManager.GetString("Title", Culture);
    }
}
