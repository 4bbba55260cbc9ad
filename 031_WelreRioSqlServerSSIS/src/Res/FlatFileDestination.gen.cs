// Strongly typed access to the FlatFileDestination UI strings and images (Res/FlatFileDestination.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class FlatFileDestination
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.FlatFileDestination", typeof(FlatFileDestination).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string DescriptionUI => ResourceManager.GetString("DescriptionUI", Culture);
        internal static string DestinationVariableNotSelected => ResourceManager.GetString("DestinationVariableNotSelected", Culture);
        internal static string FileSplittingNotSupportedWithAppend => ResourceManager.GetString("FileSplittingNotSupportedWithAppend", Culture);
        internal static string FileSplittingSupportedWithStringVariableOnly => ResourceManager.GetString("FileSplittingSupportedWithStringVariableOnly", Culture);
        internal static string GeneralTab => ResourceManager.GetString("GeneralTab", Culture);
        internal static string OutputSplitColumnNotSelected => ResourceManager.GetString("OutputSplitColumnNotSelected", Culture);
        internal static string Title => ResourceManager.GetString("Title", Culture);
    }
}
