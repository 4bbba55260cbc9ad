// Strongly typed access to the EDIDestination UI strings and images (Res/EDIDestination.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class EDIDestination
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.EDIDestination", typeof(EDIDestination).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string DescriptionUI => ResourceManager.GetString("DescriptionUI", Culture);
        internal static string GeneralTab => ResourceManager.GetString("GeneralTab", Culture);
        internal static string LoadConfigDescription => ResourceManager.GetString("LoadConfigDescription", Culture);
        internal static string Title => ResourceManager.GetString("Title", Culture);
    }
}
