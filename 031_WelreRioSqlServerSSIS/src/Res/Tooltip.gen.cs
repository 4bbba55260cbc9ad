// Strongly typed access to the Tooltip UI strings and images (Res/Tooltip.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class Tooltip
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.Tooltip", typeof(Tooltip).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string AVRO_SCHEMA => ResourceManager.GetString("AVRO_SCHEMA", Culture);
    }
}
