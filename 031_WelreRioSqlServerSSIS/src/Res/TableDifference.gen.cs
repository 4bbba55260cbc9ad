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
    }
}
