// Strongly typed access to the QbDestination UI strings and images (Res/QbDestination.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class QbDestination
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.QbDestination", typeof(QbDestination).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string DescriptionUI => ResourceManager.GetString("DescriptionUI", Culture);
        internal static string GeneralTab => ResourceManager.GetString("GeneralTab", Culture);
        internal static string ObjectNotSpecified => ResourceManager.GetString("ObjectNotSpecified", Culture);
        internal static string Title => ResourceManager.GetString("Title", Culture);
    }
}
