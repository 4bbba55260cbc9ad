// Strongly typed access to the OpenApiImporter UI strings and images (Res/OpenApiImporter.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class OpenApiImporter
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.OpenApiImporter", typeof(OpenApiImporter).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string ImportBtn => ResourceManager.GetString("ImportBtn", Culture);
        internal static string ImportOpenApiTitle => ResourceManager.GetString("ImportOpenApiTitle", Culture);
    }
}
