// Strongly typed access to the MongoDbDestination UI strings and images (Res/MongoDbDestination.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class MongoDbDestination
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.MongoDbDestination", typeof(MongoDbDestination).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string CollectionNotSpecified => ResourceManager.GetString("CollectionNotSpecified", Culture);
        internal static string DescriptionUI => ResourceManager.GetString("DescriptionUI", Culture);
        internal static string GeneralTab => ResourceManager.GetString("GeneralTab", Culture);
        internal static string Title => ResourceManager.GetString("Title", Culture);
    }
}
