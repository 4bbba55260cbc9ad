// Strongly typed access to the Common UI strings and images (Res/Common.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class Common
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.Common", typeof(Common).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string AllFilesFilter => ResourceManager.GetString("AllFilesFilter", Culture);
        internal static string CONNECTION_NAME_LABEL => ResourceManager.GetString("CONNECTION_NAME_LABEL", Culture);
        internal static string CONTENT_EXPRESSION => ResourceManager.GetString("CONTENT_EXPRESSION", Culture);
        internal static string CancelEdit => ResourceManager.GetString("CancelEdit", Culture);
        internal static string CantAccess => ResourceManager.GetString("CantAccess", Culture);
        internal static string CantInitializeToNull => ResourceManager.GetString("CantInitializeToNull", Culture);
        internal static string ColumnsTab => ResourceManager.GetString("ColumnsTab", Culture);
        internal static string Connection => ResourceManager.GetString("Connection", Culture);
        internal static string ConnectionDescription => ResourceManager.GetString("ConnectionDescription", Culture);
        internal static string ConnectionFailed => ResourceManager.GetString("ConnectionFailed", Culture);
        internal static string ConnectionNotSpecified => ResourceManager.GetString("ConnectionNotSpecified", Culture);
        internal static string ConnectionTypeDesc => ResourceManager.GetString("ConnectionTypeDesc", Culture);
        internal static string DatabaseCategory => ResourceManager.GetString("DatabaseCategory", Culture);
        internal static string DatabaseDesc => ResourceManager.GetString("DatabaseDesc", Culture);
        internal static string DefaultPackageNamespace => ResourceManager.GetString("DefaultPackageNamespace", Culture);
        internal static string DescDescription => ResourceManager.GetString("DescDescription", Culture);
        internal static string EmptyVariable => ResourceManager.GetString("EmptyVariable", Culture);
        internal static string EnterPrompt => ResourceManager.GetString("EnterPrompt", Culture);
        internal static string EnterTitle => ResourceManager.GetString("EnterTitle", Culture);
        internal static string ErrorEditingServices => ResourceManager.GetString("ErrorEditingServices", Culture);
        internal static string ErrorOutput => ResourceManager.GetString("ErrorOutput", Culture);
        internal static string ExtResPrefix => ResourceManager.GetString("ExtResPrefix", Culture);
        internal static string FailedGetField_1P => ResourceManager.GetString("FailedGetField_1P", Culture);
        internal static string FailedGetProperty_1P => ResourceManager.GetString("FailedGetProperty_1P", Culture);
        internal static string FailedListMethod_1P => ResourceManager.GetString("FailedListMethod_1P", Culture);
        internal static string FailedResultMethod_1P => ResourceManager.GetString("FailedResultMethod_1P", Culture);
        internal static string FailedSetField_1P => ResourceManager.GetString("FailedSetField_1P", Culture);
        internal static string FailedSetProperty_1P => ResourceManager.GetString("FailedSetProperty_1P", Culture);
        internal static string FollowOnTwitterTT => ResourceManager.GetString("FollowOnTwitterTT", Culture);
        internal static string GeneralCategory => ResourceManager.GetString("GeneralCategory", Culture);
        internal static string HelpToolTip => ResourceManager.GetString("HelpToolTip", Culture);
        internal static string HostIsNotComponent => ResourceManager.GetString("HostIsNotComponent", Culture);
        internal static string HostNameCannotBeEmpty => ResourceManager.GetString("HostNameCannotBeEmpty", Culture);
        internal static string InfoNoDocumentation => ResourceManager.GetString("InfoNoDocumentation", Culture);
        internal static string InvalidConnection => ResourceManager.GetString("InvalidConnection", Culture);
        internal static string InvalidConnectionType => ResourceManager.GetString("InvalidConnectionType", Culture);
        internal static string InvalidDBConnection => ResourceManager.GetString("InvalidDBConnection", Culture);
        internal static string InvalidDatabase => ResourceManager.GetString("InvalidDatabase", Culture);
        internal static string JsonFileFilter => ResourceManager.GetString("JsonFileFilter", Culture);
        internal static string MailQuestionTT => ResourceManager.GetString("MailQuestionTT", Culture);
        internal static string MappingTab => ResourceManager.GetString("MappingTab", Culture);
        internal static string MenuDelete => ResourceManager.GetString("MenuDelete", Culture);
        internal static string NEW_LABEL => ResourceManager.GetString("NEW_LABEL", Culture);
        internal static string NEW_VARIABLE => ResourceManager.GetString("NEW_VARIABLE", Culture);
        internal static string NEW_VARIABLE_NAME => ResourceManager.GetString("NEW_VARIABLE_NAME", Culture);
        internal static string NameDescription => ResourceManager.GetString("NameDescription", Culture);
        internal static string New => ResourceManager.GetString("New", Culture);
        internal static string NewConnection_1P => ResourceManager.GetString("NewConnection_1P", Culture);
        internal static string NewConnection_Generic => ResourceManager.GetString("NewConnection_Generic", Culture);
        internal static string NewConnection_OleDb => ResourceManager.GetString("NewConnection_OleDb", Culture);
        internal static string NewConnection_PostgreSql => ResourceManager.GetString("NewConnection_PostgreSql", Culture);
        internal static string NewConnection_Snowflake => ResourceManager.GetString("NewConnection_Snowflake", Culture);
        internal static string NotLoadedAddin => ResourceManager.GetString("NotLoadedAddin", Culture);
        internal static string PasteErrorsTitle => ResourceManager.GetString("PasteErrorsTitle", Culture);
        internal static string RemovingAttachedInputsDuringEditDetected => ResourceManager.GetString("RemovingAttachedInputsDuringEditDetected", Culture);
        internal static string ServiceProviderRequired => ResourceManager.GetString("ServiceProviderRequired", Culture);
        internal static string ShowExpressionsEditor => ResourceManager.GetString("ShowExpressionsEditor", Culture);
        internal static string SpecifyParameter_1P => ResourceManager.GetString("SpecifyParameter_1P", Culture);
        internal static string TreeSelectionBanner => ResourceManager.GetString("TreeSelectionBanner", Culture);
        internal static string UnhandledType_1P => ResourceManager.GetString("UnhandledType_1P", Culture);
        internal static string UnnamedColumn_n => ResourceManager.GetString("UnnamedColumn_n", Culture);
        internal static string ValueEnter => ResourceManager.GetString("ValueEnter", Culture);
    }
}
