// Strongly typed access to the FlatFileSource UI strings and images (Res/FlatFileSource.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class FlatFileSource
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.FlatFileSource", typeof(FlatFileSource).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string DescriptionUI => ResourceManager.GetString("DescriptionUI", Culture);
        internal static string FlatFileVariableNotSelected => ResourceManager.GetString("FlatFileVariableNotSelected", Culture);
        internal static string GeneralTab => ResourceManager.GetString("GeneralTab", Culture);
        internal static string Title => ResourceManager.GetString("Title", Culture);
    }
}
