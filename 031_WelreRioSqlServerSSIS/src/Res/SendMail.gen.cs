// Strongly typed access to the SendMail UI strings and images (Res/SendMail.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class SendMail
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.SendMail", typeof(SendMail).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string AttachmentDescription => ResourceManager.GetString("AttachmentDescription", Culture);
        internal static string AttachmentVarDescription => ResourceManager.GetString("AttachmentVarDescription", Culture);
        internal static string BodyHtmlDirectDescription => ResourceManager.GetString("BodyHtmlDirectDescription", Culture);
        internal static string BodyHtmlFileDescription => ResourceManager.GetString("BodyHtmlFileDescription", Culture);
        internal static string BodyHtmlSourceDescription => ResourceManager.GetString("BodyHtmlSourceDescription", Culture);
        internal static string BodyHtmlVarDescription => ResourceManager.GetString("BodyHtmlVarDescription", Culture);
        internal static string BodyTextDirectDescription => ResourceManager.GetString("BodyTextDirectDescription", Culture);
        internal static string BodyTextFileDescription => ResourceManager.GetString("BodyTextFileDescription", Culture);
        internal static string BodyTextSourceDescription => ResourceManager.GetString("BodyTextSourceDescription", Culture);
        internal static string BodyTextVarDescription => ResourceManager.GetString("BodyTextVarDescription", Culture);
        internal static string CantInitializeNonTask => ResourceManager.GetString("CantInitializeNonTask", Culture);
        internal static string CertificateDescription => ResourceManager.GetString("CertificateDescription", Culture);
        internal static string CertificateInvalid => ResourceManager.GetString("CertificateInvalid", Culture);
        internal static string CertificateVarDescription => ResourceManager.GetString("CertificateVarDescription", Culture);
        internal static string ConnectionDescription => ResourceManager.GetString("ConnectionDescription", Culture);
        internal static string DeliveryCategory => ResourceManager.GetString("DeliveryCategory", Culture);
        internal static string Description => ResourceManager.GetString("Description", Culture);
        internal static string EmailDirectDescription => ResourceManager.GetString("EmailDirectDescription", Culture);
        internal static string EmailFileDescription => ResourceManager.GetString("EmailFileDescription", Culture);
        internal static string EmailSourceDescription => ResourceManager.GetString("EmailSourceDescription", Culture);
        internal static string EmailVarDescription => ResourceManager.GetString("EmailVarDescription", Culture);
        internal static string EncryptCategory => ResourceManager.GetString("EncryptCategory", Culture);
        internal static string FromDescription => ResourceManager.GetString("FromDescription", Culture);
        internal static string FromInvalid => ResourceManager.GetString("FromInvalid", Culture);
        internal static string GeneralTab => ResourceManager.GetString("GeneralTab", Culture);
        internal static string HeadersDirectDescription => ResourceManager.GetString("HeadersDirectDescription", Culture);
        internal static string HeadersFileDescription => ResourceManager.GetString("HeadersFileDescription", Culture);
        internal static string HeadersSourceDescription => ResourceManager.GetString("HeadersSourceDescription", Culture);
        internal static string HeadersVarDescription => ResourceManager.GetString("HeadersVarDescription", Culture);
        internal static string IsAttachmentDescription => ResourceManager.GetString("IsAttachmentDescription", Culture);
        internal static string IsCertificateDescription => ResourceManager.GetString("IsCertificateDescription", Culture);
        internal static string IsDeliveryDescription => ResourceManager.GetString("IsDeliveryDescription", Culture);
        internal static string IsEncryptedDescription => ResourceManager.GetString("IsEncryptedDescription", Culture);
        internal static string IsNewMailDescription => ResourceManager.GetString("IsNewMailDescription", Culture);
        internal static string IsPrivateKeyDescription => ResourceManager.GetString("IsPrivateKeyDescription", Culture);
        internal static string IsSignedDescription => ResourceManager.GetString("IsSignedDescription", Culture);
        internal static string IsSourceDescription => ResourceManager.GetString("IsSourceDescription", Culture);
        internal static string IsSubjectDescription => ResourceManager.GetString("IsSubjectDescription", Culture);
        internal static string IsTargetDescription => ResourceManager.GetString("IsTargetDescription", Culture);
        internal static string MailCategory => ResourceManager.GetString("MailCategory", Culture);
        internal static string MustInitializeToTask => ResourceManager.GetString("MustInitializeToTask", Culture);
        internal static string OverwriteDescription => ResourceManager.GetString("OverwriteDescription", Culture);
        internal static string PasswordDescription => ResourceManager.GetString("PasswordDescription", Culture);
        internal static string PasswordInvalid => ResourceManager.GetString("PasswordInvalid", Culture);
        internal static string PriorityDescription => ResourceManager.GetString("PriorityDescription", Culture);
        internal static string PrivateKeyDescription => ResourceManager.GetString("PrivateKeyDescription", Culture);
        internal static string PrivateKeyInvalid => ResourceManager.GetString("PrivateKeyInvalid", Culture);
        internal static string PrivateKeyVarDescription => ResourceManager.GetString("PrivateKeyVarDescription", Culture);
        internal static string RemoveFileDescription => ResourceManager.GetString("RemoveFileDescription", Culture);
        internal static string SignatureCategory => ResourceManager.GetString("SignatureCategory", Culture);
        internal static string SourceDescription => ResourceManager.GetString("SourceDescription", Culture);
        internal static string SourceInvalid => ResourceManager.GetString("SourceInvalid", Culture);
        internal static string SourceTypeDirect => ResourceManager.GetString("SourceTypeDirect", Culture);
        internal static string SourceTypeFile => ResourceManager.GetString("SourceTypeFile", Culture);
        internal static string SourceTypeVariable => ResourceManager.GetString("SourceTypeVariable", Culture);
        internal static string SourceVarDescription => ResourceManager.GetString("SourceVarDescription", Culture);
        internal static string SubjectDescription => ResourceManager.GetString("SubjectDescription", Culture);
        internal static string SubjectVarDescription => ResourceManager.GetString("SubjectVarDescription", Culture);
        internal static string TargetDescription => ResourceManager.GetString("TargetDescription", Culture);
        internal static string TargetInvalid => ResourceManager.GetString("TargetInvalid", Culture);
        internal static string TargetVarDescription => ResourceManager.GetString("TargetVarDescription", Culture);
        internal static global::System.Drawing.Icon TaskIcon => (global::System.Drawing.Icon)ResourceManager.GetObject("TaskIcon", Culture);
        internal static string TaskNotInitialized => ResourceManager.GetString("TaskNotInitialized", Culture);
        internal static string Title => ResourceManager.GetString("Title", Culture);
    }
}
