// Strongly typed access to the General UI strings and images (Res/General.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class General
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.General", typeof(General).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static class SharePointDestination
        {
            internal static string BatchSize => ResourceManager.GetString("SharePointDestination.BatchSize", Culture);
            internal static string ConnectionsN => ResourceManager.GetString("SharePointDestination.ConnectionsN", Culture);
            internal static string ContinueOnError => ResourceManager.GetString("SharePointDestination.ContinueOnError", Culture);
            internal static string List => ResourceManager.GetString("SharePointDestination.List", Culture);
        }
    }
}
