// Strongly typed access to the JsonDestination UI strings and images (Res/JsonDestination.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class JsonDestination
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.JsonDestination", typeof(JsonDestination).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string DescriptionUI => ResourceManager.GetString("DescriptionUI", Culture);
        internal static string DestinationVariableNotSelected => ResourceManager.GetString("DestinationVariableNotSelected", Culture);
        internal static string GeneralTab => ResourceManager.GetString("GeneralTab", Culture);
        internal static string Title => ResourceManager.GetString("Title", Culture);
    }
}
