// Strongly typed access to the AvroDestination UI strings and images (Res/AvroDestination.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class AvroDestination
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.AvroDestination", typeof(AvroDestination).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string DefaultDestVariable => ResourceManager.GetString("DefaultDestVariable", Culture);
        internal static string Description => ResourceManager.GetString("Description", Culture);
        internal static string DestinationVariableNotSelected => ResourceManager.GetString("DestinationVariableNotSelected", Culture);
        internal static string FileExtensions => ResourceManager.GetString("FileExtensions", Culture);
        internal static string Page_Mappings => ResourceManager.GetString("Page_Mappings", Culture);
        internal static string Title => ResourceManager.GetString("Title", Culture);
    }
}
