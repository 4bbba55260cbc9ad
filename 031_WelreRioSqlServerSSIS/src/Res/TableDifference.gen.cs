// Strongly typed access to the TableDifference UI strings and images (Res/TableDifference.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class TableDifference
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.TableDifference", typeof(TableDifference).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static global::System.Drawing.Icon Icon => (global::System.Drawing.Icon)ResourceManager.GetObject("Icon", Culture);
        internal static string Name => ResourceManager.GetString("Name", Culture);
        internal static string Check => ResourceManager.GetString("Check", Culture);
        internal static string CheckInput => ResourceManager.GetString("CheckInput", Culture);
        internal static string Value => ResourceManager.GetString("Value", Culture);
        internal static string Message => ResourceManager.GetString("Message", Culture);
        internal static string Description => ResourceManager.GetString("Description", Culture);
        internal static string Enabled => ResourceManager.GetString("Enabled", Culture);
        internal static string Type => ResourceManager.GetString("Type", Culture);
        internal static string Limit => ResourceManager.GetString("Limit", Culture);
        internal static string TabInputDesc => ResourceManager.GetString("TabInputDesc", Culture);
        internal static string TabOutputsDesc => ResourceManager.GetString("TabOutputsDesc", Culture);
        internal static string TabOutColumnsDesc => ResourceManager.GetString("TabOutColumnsDesc", Culture);
        internal static string TabMiscDesc => ResourceManager.GetString("TabMiscDesc", Culture);
        internal static string TabWarnDesc => ResourceManager.GetString("TabWarnDesc", Culture);
    }
}
