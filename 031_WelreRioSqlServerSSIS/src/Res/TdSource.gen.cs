// Strongly typed access to the TdSource UI strings and images (Res/TdSource.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class TdSource
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.TdSource", typeof(TdSource).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string StatementTitle => ResourceManager.GetString("StatementTitle", Culture);
    }
}
