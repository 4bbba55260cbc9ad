// Strongly typed access to the GpDestination UI strings (Res/GpDestination.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class GpDestination
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.GpDestination", typeof(GpDestination).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string DescriptionUI => ResourceManager.GetString("DescriptionUI", Culture);
        internal static string GeneralTab => ResourceManager.GetString("GeneralTab", Culture);
        internal static string ObjectNotSpecified => ResourceManager.GetString("ObjectNotSpecified", Culture);
        internal static string Title => ResourceManager.GetString("Title", Culture);
    }
}
