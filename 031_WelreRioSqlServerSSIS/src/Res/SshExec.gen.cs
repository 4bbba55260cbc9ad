// Strongly typed access to the SshExec UI strings and images (Res/SshExec.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class SshExec
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.SshExec", typeof(SshExec).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string CantInitializeNonTask => ResourceManager.GetString("CantInitializeNonTask", Culture);
        internal static string CommandDirect => ResourceManager.GetString("CommandDirect", Culture);
        internal static string CommandDirectDescription => ResourceManager.GetString("CommandDirectDescription", Culture);
        internal static string CommandFile => ResourceManager.GetString("CommandFile", Culture);
        internal static string CommandFileDescription => ResourceManager.GetString("CommandFileDescription", Culture);
        internal static string CommandInvalid => ResourceManager.GetString("CommandInvalid", Culture);
        internal static string CommandTypeDescription => ResourceManager.GetString("CommandTypeDescription", Culture);
        internal static string CommandVar => ResourceManager.GetString("CommandVar", Culture);
        internal static string CommandVarDescription => ResourceManager.GetString("CommandVarDescription", Culture);
        internal static string ConnectionDescription => ResourceManager.GetString("ConnectionDescription", Culture);
        internal static string ConnectionInvalid => ResourceManager.GetString("ConnectionInvalid", Culture);
        internal static string Description => ResourceManager.GetString("Description", Culture);
        internal static string ErrorVarDescription => ResourceManager.GetString("ErrorVarDescription", Culture);
        internal static string GeneralTab => ResourceManager.GetString("GeneralTab", Culture);
        internal static string MustInitializeToTask => ResourceManager.GetString("MustInitializeToTask", Culture);
        internal static string OutputVarDescription => ResourceManager.GetString("OutputVarDescription", Culture);
        internal static string SettingsCategory => ResourceManager.GetString("SettingsCategory", Culture);
        internal static string StopOnFailDescription => ResourceManager.GetString("StopOnFailDescription", Culture);
        internal static global::System.Drawing.Icon TaskIcon => (global::System.Drawing.Icon)ResourceManager.GetObject("TaskIcon", Culture);
        internal static string TaskNotInitialized => ResourceManager.GetString("TaskNotInitialized", Culture);
        internal static string Title => ResourceManager.GetString("Title", Culture);
    }
}
