// Strongly typed access to the Forms UI strings and images (Res/Forms.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class Forms
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.Forms", typeof(Forms).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string Cancel => ResourceManager.GetString("Cancel", Culture);
        internal static string GeneralTabHeader => ResourceManager.GetString("GeneralTabHeader", Culture);
        internal static string Help => ResourceManager.GetString("Help", Culture);
        internal static string OK => ResourceManager.GetString("OK", Culture);
        internal static string ServerCredentialsGroup => ResourceManager.GetString("ServerCredentialsGroup", Culture);
    }
}
