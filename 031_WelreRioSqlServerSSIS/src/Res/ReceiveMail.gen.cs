// Strongly typed access to the ReceiveMail UI strings and images (Res/ReceiveMail.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class ReceiveMail
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.ReceiveMail", typeof(ReceiveMail).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string ActionDelete => ResourceManager.GetString("ActionDelete", Culture);
        internal static string ActionGet => ResourceManager.GetString("ActionGet", Culture);
        internal static string ActionGetList => ResourceManager.GetString("ActionGetList", Culture);
        internal static string ActionOpen => ResourceManager.GetString("ActionOpen", Culture);
        internal static string CantInitializeNonTask => ResourceManager.GetString("CantInitializeNonTask", Culture);
        internal static string CertificateInvalid => ResourceManager.GetString("CertificateInvalid", Culture);
        internal static string Description => ResourceManager.GetString("Description", Culture);
        internal static string GeneralTab => ResourceManager.GetString("GeneralTab", Culture);
        internal static string LocalInvalid => ResourceManager.GetString("LocalInvalid", Culture);
        internal static string MailInvalid => ResourceManager.GetString("MailInvalid", Culture);
        internal static string MustInitializeToTask => ResourceManager.GetString("MustInitializeToTask", Culture);
        internal static string PasswordInvalid => ResourceManager.GetString("PasswordInvalid", Culture);
        internal static string PrivateKeyInvalid => ResourceManager.GetString("PrivateKeyInvalid", Culture);
        internal static string ResultInvalid => ResourceManager.GetString("ResultInvalid", Culture);
        internal static global::System.Drawing.Icon TaskIcon => (global::System.Drawing.Icon)ResourceManager.GetObject("TaskIcon", Culture);
        internal static string TaskNotInitialized => ResourceManager.GetString("TaskNotInitialized", Culture);
        internal static string Title => ResourceManager.GetString("Title", Culture);
    }
}
