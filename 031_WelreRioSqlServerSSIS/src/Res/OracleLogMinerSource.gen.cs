// Strongly typed access to the OracleLogMinerSource UI strings and images (Res/OracleLogMinerSource.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class OracleLogMinerSource
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.OracleLogMinerSource", typeof(OracleLogMinerSource).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string DescriptionUI => ResourceManager.GetString("DescriptionUI", Culture);
        internal static string SCNVariableNotSpecified => ResourceManager.GetString("SCNVariableNotSpecified", Culture);
        internal static string TableNotSpecified => ResourceManager.GetString("TableNotSpecified", Culture);
        internal static string Title => ResourceManager.GetString("Title", Culture);
        internal static string UnsupportedDatabase => ResourceManager.GetString("UnsupportedDatabase", Culture);
    }
}
