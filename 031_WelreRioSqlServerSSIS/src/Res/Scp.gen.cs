// Strongly typed access to the Scp UI strings and images (Res/Scp.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class Scp
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.Scp", typeof(Scp).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string ActionDescription => ResourceManager.GetString("ActionDescription", Culture);
        internal static string ActionReceiveFiles => ResourceManager.GetString("ActionReceiveFiles", Culture);
        internal static string ActionSendFiles => ResourceManager.GetString("ActionSendFiles", Culture);
        internal static string CantInitializeNonTask => ResourceManager.GetString("CantInitializeNonTask", Culture);
        internal static string ConnectionDescription => ResourceManager.GetString("ConnectionDescription", Culture);
        internal static string ConnectionInvalid => ResourceManager.GetString("ConnectionInvalid", Culture);
        internal static string Description => ResourceManager.GetString("Description", Culture);
        internal static string GeneralTab => ResourceManager.GetString("GeneralTab", Culture);
        internal static string IsLocalDescription => ResourceManager.GetString("IsLocalDescription", Culture);
        internal static string IsRemoteDescription => ResourceManager.GetString("IsRemoteDescription", Culture);
        internal static string LocalCategory => ResourceManager.GetString("LocalCategory", Culture);
        internal static string LocalDescription => ResourceManager.GetString("LocalDescription", Culture);
        internal static string LocalInvalid => ResourceManager.GetString("LocalInvalid", Culture);
        internal static string LocalVarDescription => ResourceManager.GetString("LocalVarDescription", Culture);
        internal static string MustInitializeToTask => ResourceManager.GetString("MustInitializeToTask", Culture);
        internal static string RemoteCategory => ResourceManager.GetString("RemoteCategory", Culture);
        internal static string RemoteDescription => ResourceManager.GetString("RemoteDescription", Culture);
        internal static string RemoteInvalid => ResourceManager.GetString("RemoteInvalid", Culture);
        internal static string RemoteVarDescription => ResourceManager.GetString("RemoteVarDescription", Culture);
        internal static string SettingsCategory => ResourceManager.GetString("SettingsCategory", Culture);
        internal static string StopOnFailDescription => ResourceManager.GetString("StopOnFailDescription", Culture);
        internal static global::System.Drawing.Icon TaskIcon => (global::System.Drawing.Icon)ResourceManager.GetObject("TaskIcon", Culture);
        internal static string TaskNotInitialized => ResourceManager.GetString("TaskNotInitialized", Culture);
        internal static string Title => ResourceManager.GetString("Title", Culture);
    }
}
