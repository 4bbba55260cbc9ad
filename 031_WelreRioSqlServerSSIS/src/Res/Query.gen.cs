// Strongly typed access to the Query UI strings and images (Res/Query.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class Query
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.Query", typeof(Query).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string AvailableQueryTitle => ResourceManager.GetString("AvailableQueryTitle", Culture);
        internal static string ColumnsTab => ResourceManager.GetString("ColumnsTab", Culture);
        internal static string DescriptionUI => ResourceManager.GetString("DescriptionUI", Culture);
        internal static string ErrSpecifyMode => ResourceManager.GetString("ErrSpecifyMode", Culture);
        internal static string ErrSpecifySql => ResourceManager.GetString("ErrSpecifySql", Culture);
        internal static string ErrSpecifyTable => ResourceManager.GetString("ErrSpecifyTable", Culture);
        internal static string ExGetOutputColumns => ResourceManager.GetString("ExGetOutputColumns", Culture);
        internal static string GeneralTab => ResourceManager.GetString("GeneralTab", Culture);
        internal static string LookupTitle => ResourceManager.GetString("LookupTitle", Culture);
        internal static string OutputTitle => ResourceManager.GetString("OutputTitle", Culture);
        internal static string Title => ResourceManager.GetString("Title", Culture);
        internal static string ValidateTT => ResourceManager.GetString("ValidateTT", Culture);
    }
}
