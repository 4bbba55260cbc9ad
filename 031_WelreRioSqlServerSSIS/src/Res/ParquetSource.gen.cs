// Strongly typed access to the ParquetSource UI strings and images (Res/ParquetSource.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class ParquetSource
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.ParquetSource", typeof(ParquetSource).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string DescriptionUI => ResourceManager.GetString("DescriptionUI", Culture);
        internal static string DisplayName => ResourceManager.GetString("DisplayName", Culture);
        internal static string DtsProperty_SourceType => ResourceManager.GetString("DtsProperty_SourceType", Culture);
        internal static string DtsProperty_SourceVariable => ResourceManager.GetString("DtsProperty_SourceVariable", Culture);
        internal static string DtsProperty_Variables => ResourceManager.GetString("DtsProperty_Variables", Culture);
        internal static string FileExtensions => ResourceManager.GetString("FileExtensions", Culture);
        internal static string SourceVariableNotSelected => ResourceManager.GetString("SourceVariableNotSelected", Culture);
        internal static string Title => ResourceManager.GetString("Title", Culture);
    }
}
