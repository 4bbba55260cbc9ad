// Strongly typed access to the AppSettings UI strings and images (Res/AppSettings.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class AppSettings
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.AppSettings", typeof(AppSettings).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string CantInitializeNonTask => ResourceManager.GetString("CantInitializeNonTask", Culture);
        internal static string Description => ResourceManager.GetString("Description", Culture);
        internal static string GeneralTab => ResourceManager.GetString("GeneralTab", Culture);
        internal static global::System.Drawing.Icon TaskIcon => (global::System.Drawing.Icon)ResourceManager.GetObject("TaskIcon", Culture);
        internal static string Title => ResourceManager.GetString("Title", Culture);
    }
}
