// Strongly typed access to the RestDestination UI strings and images (Res/RestDestination.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class RestDestination
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.RestDestination", typeof(RestDestination).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string DescriptionUI => ResourceManager.GetString("DescriptionUI", Culture);
        internal static string GeneralTab => ResourceManager.GetString("GeneralTab", Culture);
        internal static string ResourceNotSpecified => ResourceManager.GetString("ResourceNotSpecified", Culture);
        internal static string Title => ResourceManager.GetString("Title", Culture);
    }
}
