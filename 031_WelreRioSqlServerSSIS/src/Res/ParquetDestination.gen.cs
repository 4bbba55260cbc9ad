// Strongly typed access to the ParquetDestination UI strings and images (Res/ParquetDestination.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class ParquetDestination
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.ParquetDestination", typeof(ParquetDestination).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string Description => ResourceManager.GetString("Description", Culture);
        internal static string DestinationVariableNotSelected => ResourceManager.GetString("DestinationVariableNotSelected", Culture);
        internal static string DisplayName => ResourceManager.GetString("DisplayName", Culture);
        internal static string NEW_VARIABLE_DESCRIPTION => ResourceManager.GetString("NEW_VARIABLE_DESCRIPTION", Culture);
        internal static string OutputSplitColumnNotSelected => ResourceManager.GetString("OutputSplitColumnNotSelected", Culture);
        internal static string Title => ResourceManager.GetString("Title", Culture);
    }
}
