// Strongly typed access to the NetSuiteSource UI strings and images (Res/NetSuiteSource.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class NetSuiteSource
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.NetSuiteSource", typeof(NetSuiteSource).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string SearchBanner => ResourceManager.GetString("SearchBanner", Culture);
    }
}
