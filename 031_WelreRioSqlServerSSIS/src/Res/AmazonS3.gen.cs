// Strongly typed access to the AmazonS3 UI strings and images (Res/AmazonS3.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class AmazonS3
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.AmazonS3", typeof(AmazonS3).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string AccessPolicyDescription => ResourceManager.GetString("AccessPolicyDescription", Culture);
        internal static string ActionCreateRemoteDir => ResourceManager.GetString("ActionCreateRemoteDir", Culture);
        internal static string ActionDescription => ResourceManager.GetString("ActionDescription", Culture);
        internal static string ActionGetRemoteFilesList => ResourceManager.GetString("ActionGetRemoteFilesList", Culture);
        internal static string ActionReceiveFile => ResourceManager.GetString("ActionReceiveFile", Culture);
        internal static string ActionRemoveRemoteDir => ResourceManager.GetString("ActionRemoveRemoteDir", Culture);
        internal static string ActionRemoveRemoteFile => ResourceManager.GetString("ActionRemoveRemoteFile", Culture);
        internal static string ActionRenameRemoteFiles => ResourceManager.GetString("ActionRenameRemoteFiles", Culture);
        internal static string ActionSendFile => ResourceManager.GetString("ActionSendFile", Culture);
        internal static string CantInitializeNonTask => ResourceManager.GetString("CantInitializeNonTask", Culture);
        internal static string ConnectionDescription => ResourceManager.GetString("ConnectionDescription", Culture);
        internal static string ConnectionInvalid => ResourceManager.GetString("ConnectionInvalid", Culture);
        internal static string ContentTypeDescription => ResourceManager.GetString("ContentTypeDescription", Culture);
        internal static string ContentTypeInvalid => ResourceManager.GetString("ContentTypeInvalid", Culture);
        internal static string Description => ResourceManager.GetString("Description", Culture);
        internal static string FilterDescription => ResourceManager.GetString("FilterDescription", Culture);
        internal static string FilterVarDescription => ResourceManager.GetString("FilterVarDescription", Culture);
        internal static string GeneralTab => ResourceManager.GetString("GeneralTab", Culture);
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
        internal static string RemoteCategory => ResourceManager.GetString("RemoteCategory", Culture);
        internal static string RemoteDescription => ResourceManager.GetString("RemoteDescription", Culture);
        internal static string RemoteInvalid => ResourceManager.GetString("RemoteInvalid", Culture);
        internal static string RemoteVarDescription => ResourceManager.GetString("RemoteVarDescription", Culture);
        internal static string ResultInvalid => ResourceManager.GetString("ResultInvalid", Culture);
        internal static string ResultVariableDescription => ResourceManager.GetString("ResultVariableDescription", Culture);
        internal static string SettingsCategory => ResourceManager.GetString("SettingsCategory", Culture);
        internal static global::System.Drawing.Icon TaskIcon => (global::System.Drawing.Icon)ResourceManager.GetObject("TaskIcon", Culture);
        internal static string TaskNotInitialized => ResourceManager.GetString("TaskNotInitialized", Culture);
        internal static string Title => ResourceManager.GetString("Title", Culture);
    }
}
