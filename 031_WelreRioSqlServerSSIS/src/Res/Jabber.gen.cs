// Strongly typed access to the Jabber UI strings and images (Res/Jabber.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class Jabber
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.Jabber", typeof(Jabber).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string ActionDescription => ResourceManager.GetString("ActionDescription", Culture);
        internal static string ActionReceiveMessage => ResourceManager.GetString("ActionReceiveMessage", Culture);
        internal static string ActionSendMessage => ResourceManager.GetString("ActionSendMessage", Culture);
        internal static string BodyDescription => ResourceManager.GetString("BodyDescription", Culture);
        internal static string BodyOrHtmlInvalid => ResourceManager.GetString("BodyOrHtmlInvalid", Culture);
        internal static string BodyVarDescription => ResourceManager.GetString("BodyVarDescription", Culture);
        internal static string CantInitializeNonTask => ResourceManager.GetString("CantInitializeNonTask", Culture);
        internal static string ConnectionDescription => ResourceManager.GetString("ConnectionDescription", Culture);
        internal static string ConnectionInvalid => ResourceManager.GetString("ConnectionInvalid", Culture);
        internal static string Description => ResourceManager.GetString("Description", Culture);
        internal static string GeneralTab => ResourceManager.GetString("GeneralTab", Culture);
        internal static string HtmlDescription => ResourceManager.GetString("HtmlDescription", Culture);
        internal static string HtmlVarDescription => ResourceManager.GetString("HtmlVarDescription", Culture);
        internal static string IsBodyDescription => ResourceManager.GetString("IsBodyDescription", Culture);
        internal static string IsHtmlDescription => ResourceManager.GetString("IsHtmlDescription", Culture);
        internal static string IsRecipientDescription => ResourceManager.GetString("IsRecipientDescription", Culture);
        internal static string IsSenderDescription => ResourceManager.GetString("IsSenderDescription", Culture);
        internal static string IsSubjectDescription => ResourceManager.GetString("IsSubjectDescription", Culture);
        internal static string MTChat => ResourceManager.GetString("MTChat", Culture);
        internal static string MTError => ResourceManager.GetString("MTError", Culture);
        internal static string MTGroupChat => ResourceManager.GetString("MTGroupChat", Culture);
        internal static string MTHeadline => ResourceManager.GetString("MTHeadline", Culture);
        internal static string MTNormal => ResourceManager.GetString("MTNormal", Culture);
        internal static string MessageCategory => ResourceManager.GetString("MessageCategory", Culture);
        internal static string MustInitializeToTask => ResourceManager.GetString("MustInitializeToTask", Culture);
        internal static string RecipientDescription => ResourceManager.GetString("RecipientDescription", Culture);
        internal static string RecipientInvalid => ResourceManager.GetString("RecipientInvalid", Culture);
        internal static string RecipientVarDescription => ResourceManager.GetString("RecipientVarDescription", Culture);
        internal static string ResultInvalid => ResourceManager.GetString("ResultInvalid", Culture);
        internal static string ResultVariableDescription => ResourceManager.GetString("ResultVariableDescription", Culture);
        internal static string SenderDescription => ResourceManager.GetString("SenderDescription", Culture);
        internal static string SenderVarDescription => ResourceManager.GetString("SenderVarDescription", Culture);
        internal static string SettingsCategory => ResourceManager.GetString("SettingsCategory", Culture);
        internal static string SubjectDescription => ResourceManager.GetString("SubjectDescription", Culture);
        internal static string SubjectVarDescription => ResourceManager.GetString("SubjectVarDescription", Culture);
        internal static global::System.Drawing.Icon TaskIcon => (global::System.Drawing.Icon)ResourceManager.GetObject("TaskIcon", Culture);
        internal static string TaskNotInitialized => ResourceManager.GetString("TaskNotInitialized", Culture);
        internal static string ThreadDescription => ResourceManager.GetString("ThreadDescription", Culture);
        internal static string TimeoutDescription => ResourceManager.GetString("TimeoutDescription", Culture);
        internal static string Title => ResourceManager.GetString("Title", Culture);
        internal static string TypeDescription => ResourceManager.GetString("TypeDescription", Culture);
    }
}
