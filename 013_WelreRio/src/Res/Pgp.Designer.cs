namespace Res
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal sealed class Pgp
    {
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Pgp()
        {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Res.Pgp", typeof(Pgp).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string ActionComplete {
            get {
                return ResourceManager.GetString("ActionComplete", resourceCulture);
            }
        }
        
        internal static string ActionCreateSignature {
            get {
                return ResourceManager.GetString("ActionCreateSignature", resourceCulture);
            }
        }
        
        internal static string ActionDecryptFile {
            get {
                return ResourceManager.GetString("ActionDecryptFile", resourceCulture);
            }
        }
        
        internal static string ActionDescription {
            get {
                return ResourceManager.GetString("ActionDescription", resourceCulture);
            }
        }
        
        internal static string ActionEncryptFile {
            get {
                return ResourceManager.GetString("ActionEncryptFile", resourceCulture);
            }
        }
        
        internal static string ActionExecuteFailed {
            get {
                return ResourceManager.GetString("ActionExecuteFailed", resourceCulture);
            }
        }
        
        internal static string ActionVerifySignature {
            get {
                return ResourceManager.GetString("ActionVerifySignature", resourceCulture);
            }
        }

        internal static string CantInitializeNonTask {
            get {
                return ResourceManager.GetString("CantInitializeNonTask", resourceCulture);
            }
        }
        
        internal static string Description {
            get {
                return ResourceManager.GetString("Description", resourceCulture);
            }
        }
        
        internal static string ExecutingAction_1P {
            get {
                return ResourceManager.GetString("ExecutingAction_1P", resourceCulture);
            }
        }
        
        internal static string GeneralTab {
            get {
                return ResourceManager.GetString("GeneralTab", resourceCulture);
            }
        }
        
        internal static string IncludeDataDescription {
            get {
                return ResourceManager.GetString("IncludeDataDescription", resourceCulture);
            }
        }
        
        internal static string InvalidDataNode {
            get {
                return ResourceManager.GetString("InvalidDataNode", resourceCulture);
            }
        }
        
        internal static string IsPublicKeyRingDescription {
            get {
                return ResourceManager.GetString("IsPublicKeyRingDescription", resourceCulture);
            }
        }
        
        internal static string IsSecretKeyRingDescription {
            get {
                return ResourceManager.GetString("IsSecretKeyRingDescription", resourceCulture);
            }
        }
        
        internal static string IsSignatureDescription {
            get {
                return ResourceManager.GetString("IsSignatureDescription", resourceCulture);
            }
        }
        
        internal static string IsSourceDescription {
            get {
                return ResourceManager.GetString("IsSourceDescription", resourceCulture);
            }
        }
        
        internal static string IsSourceSignedDescription {
            get {
                return ResourceManager.GetString("IsSourceSignedDescription", resourceCulture);
            }
        }
        
        internal static string IsTargetDescription {
            get {
                return ResourceManager.GetString("IsTargetDescription", resourceCulture);
            }
        }
        
        internal static string KeyDescription {
            get {
                return ResourceManager.GetString("KeyDescription", resourceCulture);
            }
        }

        internal static string KeyInvalid {
            get {
                return ResourceManager.GetString("KeyInvalid", resourceCulture);
            }
        }
        
        internal static string KeyNotFound_1P {
            get {
                return ResourceManager.GetString("KeyNotFound_1P", resourceCulture);
            }
        }
        
        internal static string LiteralDataError {
            get {
                return ResourceManager.GetString("LiteralDataError", resourceCulture);
            }
        }
        
        internal static string LogCompressedData {
            get {
                return ResourceManager.GetString("LogCompressedData", resourceCulture);
            }
        }
        
        internal static string LogEntryDesc {
            get {
                return ResourceManager.GetString("LogEntryDesc", resourceCulture);
            }
        }
        
        internal static string LogExecutedAction_1P {
            get {
                return ResourceManager.GetString("LogExecutedAction_1P", resourceCulture);
            }
        }
        
        internal static string LogIncludedPublicKeys {
            get {
                return ResourceManager.GetString("LogIncludedPublicKeys", resourceCulture);
            }
        }
        
        internal static string LogSecretKeyFound {
            get {
                return ResourceManager.GetString("LogSecretKeyFound", resourceCulture);
            }
        }
        
        internal static string LogSignatureFound {
            get {
                return ResourceManager.GetString("LogSignatureFound", resourceCulture);
            }
        }
        
        internal static string LogSkippedFileOverwrite_1P {
            get {
                return ResourceManager.GetString("LogSkippedFileOverwrite_1P", resourceCulture);
            }
        }
        
        internal static string MustInitializeToTask {
            get {
                return ResourceManager.GetString("MustInitializeToTask", resourceCulture);
            }
        }
        
        internal static string OldFormatDescription {
            get {
                return ResourceManager.GetString("OldFormatDescription", resourceCulture);
            }
        }
        
        internal static string EncryptionAlgorithmDescription {
            get {
                return ResourceManager.GetString("EncryptionAlgorithmDescription", resourceCulture);
            }
        }
        
        internal static string OutputASCIIDescription {
            get {
                return ResourceManager.GetString("OutputASCIIDescription", resourceCulture);
            }
        }
        
        internal static string OverwriteDescription {
            get {
                return ResourceManager.GetString("OverwriteDescription", resourceCulture);
            }
        }
        
        internal static string PasswordDescription {
            get {
                return ResourceManager.GetString("PasswordDescription", resourceCulture);
            }
        }
        
        internal static string PasswordInvalid {
            get {
                return ResourceManager.GetString("PasswordInvalid", resourceCulture);
            }
        }
        
        internal static string PublicKeyRingDescription {
            get {
                return ResourceManager.GetString("PublicKeyRingDescription", resourceCulture);
            }
        }
        
        internal static string PublicKeyRingInvalid {
            get {
                return ResourceManager.GetString("PublicKeyRingInvalid", resourceCulture);
            }
        }
        
        internal static string PublicKeyRingVarDescription {
            get {
                return ResourceManager.GetString("PublicKeyRingVarDescription", resourceCulture);
            }
        }
        
        internal static string RemoveFileDescription {
            get {
                return ResourceManager.GetString("RemoveFileDescription", resourceCulture);
            }
        }
        
        internal static string ResultInvalid {
            get {
                return ResourceManager.GetString("ResultInvalid", resourceCulture);
            }
        }
        
        internal static string ResultVariableDescription {
            get {
                return ResourceManager.GetString("ResultVariableDescription", resourceCulture);
            }
        }
        
        internal static string SecretKeyNotFound {
            get {
                return ResourceManager.GetString("SecretKeyNotFound", resourceCulture);
            }
        }
        
        internal static string SecretKeyRingDescription {
            get {
                return ResourceManager.GetString("SecretKeyRingDescription", resourceCulture);
            }
        }
        
        internal static string SecretKeyRingInvalid {
            get {
                return ResourceManager.GetString("SecretKeyRingInvalid", resourceCulture);
            }
        }
        
        internal static string SecretKeyRingVarDescription {
            get {
                return ResourceManager.GetString("SecretKeyRingVarDescription", resourceCulture);
            }
        }
        
        internal static string SettingsCategory {
            get {
                return ResourceManager.GetString("SettingsCategory", resourceCulture);
            }
        }
        
        internal static string SignatureCategory {
            get {
                return ResourceManager.GetString("SignatureCategory", resourceCulture);
            }
        }
        
        internal static string SignatureDescription {
            get {
                return ResourceManager.GetString("SignatureDescription", resourceCulture);
            }
        }
        
        internal static string SignatureVarDescription {
            get {
                return ResourceManager.GetString("SignatureVarDescription", resourceCulture);
            }
        }
        
        internal static string SourceCategory {
            get {
                return ResourceManager.GetString("SourceCategory", resourceCulture);
            }
        }
        
        internal static string SourceDescription {
            get {
                return ResourceManager.GetString("SourceDescription", resourceCulture);
            }
        }

        internal static string SourceInvalid {
            get {
                return ResourceManager.GetString("SourceInvalid", resourceCulture);
            }
        }
        
        internal static string SourceVarDescription {
            get {
                return ResourceManager.GetString("SourceVarDescription", resourceCulture);
            }
        }
        
        internal static string TargetCategory {
            get {
                return ResourceManager.GetString("TargetCategory", resourceCulture);
            }
        }
        
        internal static string TargetDescription {
            get {
                return ResourceManager.GetString("TargetDescription", resourceCulture);
            }
        }
        
        internal static string TargetInvalid {
            get {
                return ResourceManager.GetString("TargetInvalid", resourceCulture);
            }
        }
        
        internal static string TargetVarDescription {
            get {
                return ResourceManager.GetString("TargetVarDescription", resourceCulture);
            }
        }
        
        internal static string Task {
            get {
                return ResourceManager.GetString("Task", resourceCulture);
            }
        }
        
        internal static string TaskDescription {
            get {
                return ResourceManager.GetString("TaskDescription", resourceCulture);
            }
        }
        
        internal static System.Drawing.Icon TaskIcon {
            get {
                object obj = ResourceManager.GetObject("TaskIcon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static string TaskNotInitialized {
            get {
                return ResourceManager.GetString("TaskNotInitialized", resourceCulture);
            }
        }
        
        internal static string Title {
            get {
                return ResourceManager.GetString("Title", resourceCulture);
            }
        }
        
        internal static string VerifySignatureDescription {
            get {
                return ResourceManager.GetString("VerifySignatureDescription", resourceCulture);
            }
        }
        
        internal static string VerifySignatureError {
            get {
                return ResourceManager.GetString("VerifySignatureError", resourceCulture);
            }
        }
    }
}
