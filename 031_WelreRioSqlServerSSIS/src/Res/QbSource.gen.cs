// Strongly typed access to the QbSource UI strings and images (Res/QbSource.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class QbSource
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.QbSource", typeof(QbSource).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string ObjectNotSpecified => ResourceManager.GetString("ObjectNotSpecified", Culture);
        internal static string QueryBanner => ResourceManager.GetString("QueryBanner", Culture);
    }
}
