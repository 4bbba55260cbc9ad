// Strongly typed access to the SageDestination UI strings and images (Res/SageDestination.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class SageDestination
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.SageDestination", typeof(SageDestination).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string DescriptionUI => ResourceManager.GetString("DescriptionUI", Culture);
        internal static string EntityNotSpecified => ResourceManager.GetString("EntityNotSpecified", Culture);
        internal static string GeneralTab => ResourceManager.GetString("GeneralTab", Culture);
        internal static string Title => ResourceManager.GetString("Title", Culture);
    }
}
