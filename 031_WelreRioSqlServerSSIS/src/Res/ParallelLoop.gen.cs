// Strongly typed access to the ParallelLoop UI strings and images (Res/ParallelLoop.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class ParallelLoop
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.ParallelLoop", typeof(ParallelLoop).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string CantInitializeNonTask => ResourceManager.GetString("CantInitializeNonTask", Culture);
        internal static string ConnectionInvalid => ResourceManager.GetString("ConnectionInvalid", Culture);
        internal static string Description => ResourceManager.GetString("Description", Culture);
        internal static string ForEachLoopDescription => ResourceManager.GetString("ForEachLoopDescription", Culture);
        internal static string GeneralTab => ResourceManager.GetString("GeneralTab", Culture);
        internal static string LoopInvalid => ResourceManager.GetString("LoopInvalid", Culture);
        internal static string MaxExecsDescription => ResourceManager.GetString("MaxExecsDescription", Culture);
        internal static string MaxExecsInvalid => ResourceManager.GetString("MaxExecsInvalid", Culture);
        internal static string MustInitializeToTask => ResourceManager.GetString("MustInitializeToTask", Culture);
        internal static string PkgConnectionDescription => ResourceManager.GetString("PkgConnectionDescription", Culture);
        internal static string SettingsCategory => ResourceManager.GetString("SettingsCategory", Culture);
        internal static string StopOnFailDescription => ResourceManager.GetString("StopOnFailDescription", Culture);
        internal static global::System.Drawing.Icon TaskIcon => (global::System.Drawing.Icon)ResourceManager.GetObject("TaskIcon", Culture);
        internal static string TaskNotInitialized => ResourceManager.GetString("TaskNotInitialized", Culture);
        internal static string Title => ResourceManager.GetString("Title", Culture);
    }
}
