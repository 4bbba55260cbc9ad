// Strongly typed access to the DataFileSource UI strings and images (Res/DataFileSource.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class DataFileSource
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.DataFileSource", typeof(DataFileSource).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string GeneralTab => ResourceManager.GetString("GeneralTab", Culture);
    }
}
