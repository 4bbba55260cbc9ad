// Strongly typed access to the AxSource UI strings and images (Res/AxSource.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class AxSource
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.AxSource", typeof(AxSource).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string StatementTitle => ResourceManager.GetString("StatementTitle", Culture);
    }
}
