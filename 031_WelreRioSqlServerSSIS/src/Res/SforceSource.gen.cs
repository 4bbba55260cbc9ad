// Strongly typed access to the SforceSource UI strings and images (Res/SforceSource.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class SforceSource
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.SforceSource", typeof(SforceSource).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string BulkStatementNotSupported_1P => ResourceManager.GetString("BulkStatementNotSupported_1P", Culture);
        internal static string DescriptionUI => ResourceManager.GetString("DescriptionUI", Culture);
        internal static string GeneralTab => ResourceManager.GetString("GeneralTab", Culture);
        internal static string ObjectNotSpecified => ResourceManager.GetString("ObjectNotSpecified", Culture);
        internal static string PreviewTab => ResourceManager.GetString("PreviewTab", Culture);
        internal static string StatementNotSpecified => ResourceManager.GetString("StatementNotSpecified", Culture);
        internal static string StatementTitle => ResourceManager.GetString("StatementTitle", Culture);
        internal static string Title => ResourceManager.GetString("Title", Culture);
    }
}
