// Strongly typed access to the JsonSource UI strings and images (Res/JsonSource.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class JsonSource
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.JsonSource", typeof(JsonSource).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string DescriptionUI => ResourceManager.GetString("DescriptionUI", Culture);
        internal static string EnterSchema => ResourceManager.GetString("EnterSchema", Culture);
        internal static string GeneralTab => ResourceManager.GetString("GeneralTab", Culture);
        internal static string GenerateJsonSchemaFromSample => ResourceManager.GetString("GenerateJsonSchemaFromSample", Culture);
        internal static string JsonStringNotSpecified => ResourceManager.GetString("JsonStringNotSpecified", Culture);
        internal static string JsonString => ResourceManager.GetString("JsonString", Culture);
        internal static string JsonStringVariableNotSelected => ResourceManager.GetString("JsonStringVariableNotSelected", Culture);
        internal static string LegacyFileDeprecated => ResourceManager.GetString("LegacyFileDeprecated", Culture);
        internal static string Title => ResourceManager.GetString("Title", Culture);
    }
}
