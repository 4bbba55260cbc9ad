// Strongly typed access to the ExcelDestination UI strings and images (Res/ExcelDestination.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class ExcelDestination
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.ExcelDestination", typeof(ExcelDestination).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string DescriptionUI => ResourceManager.GetString("DescriptionUI", Culture);
        internal static string DestinationVariableNotSelected => ResourceManager.GetString("DestinationVariableNotSelected", Culture);
        internal static string GeneralTab => ResourceManager.GetString("GeneralTab", Culture);
        internal static string Title => ResourceManager.GetString("Title", Culture);
    }
}
