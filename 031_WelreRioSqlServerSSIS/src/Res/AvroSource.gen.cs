// Strongly typed access to the AvroSource UI strings and images (Res/AvroSource.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class AvroSource
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.AvroSource", typeof(AvroSource).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string ColumnsPage_HeaderMessage => ResourceManager.GetString("ColumnsPage_HeaderMessage", Culture);
        internal static string DescriptionUI => ResourceManager.GetString("DescriptionUI", Culture);
        internal static string FileExtensions => ResourceManager.GetString("FileExtensions", Culture);
        internal static string NEW_VARIABLE_DESCRIPTION => ResourceManager.GetString("NEW_VARIABLE_DESCRIPTION", Culture);
        internal static string NEW_VARIABLE_NAME => ResourceManager.GetString("NEW_VARIABLE_NAME", Culture);
        internal static string SourceVariableNotSelected => ResourceManager.GetString("SourceVariableNotSelected", Culture);
        internal static string Title => ResourceManager.GetString("Title", Culture);
    }
}
