// Strongly typed access to the Zip UI strings and images (Res/Zip.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class Zip
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.Zip", typeof(Zip).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string ActionDescription => ResourceManager.GetString("ActionDescription", Culture);
        internal static string CantInitializeNonTask => ResourceManager.GetString("CantInitializeNonTask", Culture);
        internal static string CompressionLevelDescription => ResourceManager.GetString("CompressionLevelDescription", Culture);
        internal static string CompressionLevelInvalid => ResourceManager.GetString("CompressionLevelInvalid", Culture);
        internal static string CompressionTypeDescription => ResourceManager.GetString("CompressionTypeDescription", Culture);
        internal static string Description => ResourceManager.GetString("Description", Culture);
        internal static string EncryptionTypeDescription => ResourceManager.GetString("EncryptionTypeDescription", Culture);
        internal static string ExtractFullPathDescription => ResourceManager.GetString("ExtractFullPathDescription", Culture);
        internal static string GeneralTab => ResourceManager.GetString("GeneralTab", Culture);
        internal static string IncludeSubDescription => ResourceManager.GetString("IncludeSubDescription", Culture);
        internal static string IsSourceDescription => ResourceManager.GetString("IsSourceDescription", Culture);
        internal static string IsTargetDescription => ResourceManager.GetString("IsTargetDescription", Culture);
        internal static string MustInitializeToTask => ResourceManager.GetString("MustInitializeToTask", Culture);
        internal static string OverwriteDescription => ResourceManager.GetString("OverwriteDescription", Culture);
        internal static string PasswordDescription => ResourceManager.GetString("PasswordDescription", Culture);
        internal static string RemoveFileDescription => ResourceManager.GetString("RemoveFileDescription", Culture);
        internal static string SettingsCategory => ResourceManager.GetString("SettingsCategory", Culture);
        internal static string SourceCategory => ResourceManager.GetString("SourceCategory", Culture);
        internal static string SourceDescription => ResourceManager.GetString("SourceDescription", Culture);
        internal static string SourceInvalid => ResourceManager.GetString("SourceInvalid", Culture);
        internal static string SourceVarDescription => ResourceManager.GetString("SourceVarDescription", Culture);
        internal static string TargetCategory => ResourceManager.GetString("TargetCategory", Culture);
        internal static string TargetDescription => ResourceManager.GetString("TargetDescription", Culture);
        internal static string TargetInvalid => ResourceManager.GetString("TargetInvalid", Culture);
        internal static string TargetVarDescription => ResourceManager.GetString("TargetVarDescription", Culture);
        internal static global::System.Drawing.Icon TaskIcon => (global::System.Drawing.Icon)ResourceManager.GetObject("TaskIcon", Culture);
        internal static string TaskNotInitialized => ResourceManager.GetString("TaskNotInitialized", Culture);
        internal static string Title => ResourceManager.GetString("Title", Culture);
    }
}
