// Strongly typed access to the Pgp UI strings and images (Res/Pgp.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class Pgp
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.Pgp", typeof(Pgp).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string ActionCreateSignature => ResourceManager.GetString("ActionCreateSignature", Culture);
        internal static string ActionDecryptFile => ResourceManager.GetString("ActionDecryptFile", Culture);
        internal static string ActionDescription => ResourceManager.GetString("ActionDescription", Culture);
        internal static string ActionEncryptFile => ResourceManager.GetString("ActionEncryptFile", Culture);
        internal static string ActionVerifySignature => ResourceManager.GetString("ActionVerifySignature", Culture);
        internal static string CantInitializeNonTask => ResourceManager.GetString("CantInitializeNonTask", Culture);
        internal static string Description => ResourceManager.GetString("Description", Culture);
        internal static string EncryptionAlgorithmDescription => ResourceManager.GetString("EncryptionAlgorithmDescription", Culture);
        internal static string GeneralTab => ResourceManager.GetString("GeneralTab", Culture);
        internal static string IncludeDataDescription => ResourceManager.GetString("IncludeDataDescription", Culture);
        internal static string IsPublicKeyRingDescription => ResourceManager.GetString("IsPublicKeyRingDescription", Culture);
        internal static string IsSecretKeyRingDescription => ResourceManager.GetString("IsSecretKeyRingDescription", Culture);
        internal static string IsSignatureDescription => ResourceManager.GetString("IsSignatureDescription", Culture);
        internal static string IsSourceDescription => ResourceManager.GetString("IsSourceDescription", Culture);
        internal static string IsSourceSignedDescription => ResourceManager.GetString("IsSourceSignedDescription", Culture);
        internal static string IsTargetDescription => ResourceManager.GetString("IsTargetDescription", Culture);
        internal static string KeyDescription => ResourceManager.GetString("KeyDescription", Culture);
        internal static string KeyInvalid => ResourceManager.GetString("KeyInvalid", Culture);
        internal static string MustInitializeToTask => ResourceManager.GetString("MustInitializeToTask", Culture);
        internal static string OldFormatDescription => ResourceManager.GetString("OldFormatDescription", Culture);
        internal static string OutputASCIIDescription => ResourceManager.GetString("OutputASCIIDescription", Culture);
        internal static string OverwriteDescription => ResourceManager.GetString("OverwriteDescription", Culture);
        internal static string PasswordDescription => ResourceManager.GetString("PasswordDescription", Culture);
        internal static string PasswordInvalid => ResourceManager.GetString("PasswordInvalid", Culture);
        internal static string PublicKeyRingDescription => ResourceManager.GetString("PublicKeyRingDescription", Culture);
        internal static string PublicKeyRingInvalid => ResourceManager.GetString("PublicKeyRingInvalid", Culture);
        internal static string PublicKeyRingVarDescription => ResourceManager.GetString("PublicKeyRingVarDescription", Culture);
        internal static string RemoveFileDescription => ResourceManager.GetString("RemoveFileDescription", Culture);
        internal static string ResultInvalid => ResourceManager.GetString("ResultInvalid", Culture);
        internal static string ResultVariableDescription => ResourceManager.GetString("ResultVariableDescription", Culture);
        internal static string SecretKeyRingDescription => ResourceManager.GetString("SecretKeyRingDescription", Culture);
        internal static string SecretKeyRingInvalid => ResourceManager.GetString("SecretKeyRingInvalid", Culture);
        internal static string SecretKeyRingVarDescription => ResourceManager.GetString("SecretKeyRingVarDescription", Culture);
        internal static string SettingsCategory => ResourceManager.GetString("SettingsCategory", Culture);
        internal static string SignatureCategory => ResourceManager.GetString("SignatureCategory", Culture);
        internal static string SignatureDescription => ResourceManager.GetString("SignatureDescription", Culture);
        internal static string SignatureVarDescription => ResourceManager.GetString("SignatureVarDescription", Culture);
        internal static string SourceCategory => ResourceManager.GetString("SourceCategory", Culture);
        internal static string SourceDescription => ResourceManager.GetString("SourceDescription", Culture);
        internal static string SourceInvalid => ResourceManager.GetString("SourceInvalid", Culture);
        internal static string SourceVarDescription => ResourceManager.GetString("SourceVarDescription", Culture);
        internal static string TargetCategory => ResourceManager.GetString("TargetCategory", Culture);
        internal static string TargetDescription => ResourceManager.GetString("TargetDescription", Culture);
        internal static string TargetInvalid => ResourceManager.GetString("TargetInvalid", Culture);
        internal static string TargetVarDescription => ResourceManager.GetString("TargetVarDescription", Culture);
        internal static string Task => ResourceManager.GetString("Task", Culture);
        internal static global::System.Drawing.Icon TaskIcon => (global::System.Drawing.Icon)ResourceManager.GetObject("TaskIcon", Culture);
        internal static string TaskNotInitialized => ResourceManager.GetString("TaskNotInitialized", Culture);
        internal static string Title => ResourceManager.GetString("Title", Culture);
        internal static string VerifySignatureDescription => ResourceManager.GetString("VerifySignatureDescription", Culture);
    }
}
