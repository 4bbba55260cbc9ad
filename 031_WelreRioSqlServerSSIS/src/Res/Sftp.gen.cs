// Strongly typed access to the Sftp UI strings and images (Res/Sftp.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class Sftp
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.Sftp", typeof(Sftp).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string ActionCreateRemoteDir => ResourceManager.GetString("ActionCreateRemoteDir", Culture);
        internal static string ActionDescription => ResourceManager.GetString("ActionDescription", Culture);
        internal static string ActionGetRemoteFilesList => ResourceManager.GetString("ActionGetRemoteFilesList", Culture);
        internal static string ActionReceiveFiles => ResourceManager.GetString("ActionReceiveFiles", Culture);
        internal static string ActionRemoveRemoteDir => ResourceManager.GetString("ActionRemoveRemoteDir", Culture);
        internal static string ActionRemoveRemoteFiles => ResourceManager.GetString("ActionRemoveRemoteFiles", Culture);
        internal static string ActionRenameRemoteFiles => ResourceManager.GetString("ActionRenameRemoteFiles", Culture);
        internal static string ActionSendFiles => ResourceManager.GetString("ActionSendFiles", Culture);
        internal static string ConnectionDescription => ResourceManager.GetString("ConnectionDescription", Culture);
        internal static string FilterDescription => ResourceManager.GetString("FilterDescription", Culture);
        internal static string FilterVarDescription => ResourceManager.GetString("FilterVarDescription", Culture);
        internal static string IncludeSubfoldersDescription => ResourceManager.GetString("IncludeSubfoldersDescription", Culture);
        internal static string IsFilterDescription => ResourceManager.GetString("IsFilterDescription", Culture);
        internal static string IsLocalDescription => ResourceManager.GetString("IsLocalDescription", Culture);
        internal static string IsNewNameDescription => ResourceManager.GetString("IsNewNameDescription", Culture);
        internal static string IsOldNameDescription => ResourceManager.GetString("IsOldNameDescription", Culture);
        internal static string IsRemoteDescription => ResourceManager.GetString("IsRemoteDescription", Culture);
        internal static string LocalCategory => ResourceManager.GetString("LocalCategory", Culture);
        internal static string LocalDescription => ResourceManager.GetString("LocalDescription", Culture);
        internal static string LocalInvalid => ResourceManager.GetString("LocalInvalid", Culture);
        internal static string LocalVarDescription => ResourceManager.GetString("LocalVarDescription", Culture);
        internal static string MustInitializeToTask => ResourceManager.GetString("MustInitializeToTask", Culture);
        internal static string NewNameInvalid => ResourceManager.GetString("NewNameInvalid", Culture);
        internal static string OldNameInvalid => ResourceManager.GetString("OldNameInvalid", Culture);
        internal static string OverwriteLocalDescription => ResourceManager.GetString("OverwriteLocalDescription", Culture);
        internal static string OverwriteRemoteDescription => ResourceManager.GetString("OverwriteRemoteDescription", Culture);
        internal static string RemoteCategory => ResourceManager.GetString("RemoteCategory", Culture);
        internal static string RemoteDescription => ResourceManager.GetString("RemoteDescription", Culture);
        internal static string RemoteInvalid => ResourceManager.GetString("RemoteInvalid", Culture);
        internal static string RemoteVarDescription => ResourceManager.GetString("RemoteVarDescription", Culture);
        internal static string ResultVariableDescription => ResourceManager.GetString("ResultVariableDescription", Culture);
        internal static string SettingsCategory => ResourceManager.GetString("SettingsCategory", Culture);
        internal static string StopOnFailDescription => ResourceManager.GetString("StopOnFailDescription", Culture);
    }
}
