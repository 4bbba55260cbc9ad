// Strongly typed access to the DatabaseSource UI strings and images (Res/DatabaseSource.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class DatabaseSource
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.DatabaseSource", typeof(DatabaseSource).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string DescriptionUI => ResourceManager.GetString("DescriptionUI", Culture);
        internal static string StatementNotSpecified => ResourceManager.GetString("StatementNotSpecified", Culture);
        internal static string TableOrViewNotSpecified => ResourceManager.GetString("TableOrViewNotSpecified", Culture);
        internal static string Title => ResourceManager.GetString("Title", Culture);
    }
}
