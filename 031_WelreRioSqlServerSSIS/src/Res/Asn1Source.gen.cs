// Strongly typed access to the Asn1Source UI strings and images (Res/Asn1Source.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class Asn1Source
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.Asn1Source", typeof(Asn1Source).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string ColumnsPage_HeaderMessage => ResourceManager.GetString("ColumnsPage_HeaderMessage", Culture);
        internal static string DescriptionUI => ResourceManager.GetString("DescriptionUI", Culture);
        internal static string Title => ResourceManager.GetString("Title", Culture);
    }
}
