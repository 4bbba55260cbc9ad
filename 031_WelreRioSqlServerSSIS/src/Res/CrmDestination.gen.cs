// Strongly typed access to the CrmDestination UI strings and images (Res/CrmDestination.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class CrmDestination
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.CrmDestination", typeof(CrmDestination).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string DescriptionUI => ResourceManager.GetString("DescriptionUI", Culture);
        internal static string EntityNotSpecified => ResourceManager.GetString("EntityNotSpecified", Culture);
        internal static string GeneralTab => ResourceManager.GetString("GeneralTab", Culture);
        internal static string NoAlternateKeys => ResourceManager.GetString("NoAlternateKeys", Culture);
        internal static string Title => ResourceManager.GetString("Title", Culture);
    }
}
