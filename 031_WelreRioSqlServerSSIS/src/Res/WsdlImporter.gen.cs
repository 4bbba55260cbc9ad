// Strongly typed access to the WsdlImporter UI strings and images (Res/WsdlImporter.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class WsdlImporter
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.WsdlImporter", typeof(WsdlImporter).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string ImportBtn => ResourceManager.GetString("ImportBtn", Culture);
        internal static string ImportWSDLTitle => ResourceManager.GetString("ImportWSDLTitle", Culture);
    }
}
