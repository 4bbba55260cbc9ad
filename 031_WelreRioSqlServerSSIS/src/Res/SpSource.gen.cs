// Strongly typed access to the SpSource UI strings and images (Res/SpSource.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class SpSource
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.SpSource", typeof(SpSource).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string DescriptionUI => ResourceManager.GetString("DescriptionUI", Culture);
        internal static string GeneralTab => ResourceManager.GetString("GeneralTab", Culture);
        internal static string ListNotSpecified => ResourceManager.GetString("ListNotSpecified", Culture);
        internal static string Title => ResourceManager.GetString("Title", Culture);
    }
}
