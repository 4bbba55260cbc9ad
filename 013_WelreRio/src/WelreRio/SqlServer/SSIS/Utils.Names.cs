namespace WelreRio.SqlServer.SSIS
{
    public static partial class Utils
    {
        // Names the SMTP connection and its manager read and write: connection-string keys, the persisted node and
        // password names, and the OAuth2 sign-in parts. They are the ones the IMAP connection uses for the same things.
        internal const string TAG_CONNECTIONTYPE = "connectionType";
        internal const string TAG_SERVERHOST = "serverHost";
        internal const string TAG_SERVERPORT = "serverPort";
        internal const string TAG_SERVERUSER = "serverUser";
        internal const string TAG_SERVERPASSWORD = "serverPassword";
        internal const string TAG_SERVERTIMEOUT = "serverTimeout";
        internal const string TAG_TOKENSTORETYPE = "tokenStoreType";
        internal const string TAG_TOKENID = "tokenId";
        // with OAuth2 the server user and password hold the token store and its password
        internal const string TAG_TOKENUSER = TAG_SERVERUSER;
        internal const string TAG_TOKENPWD = TAG_SERVERPASSWORD;
        internal const string TAG_AUTHENTICATIONTYPE = "authenticationType";
        internal const string TAG_LOGFILE = "logFile";
        internal const string TAG_PIPELINING = "pipelining";
        internal const string TAG_CHUNKING = "chunking";
        internal const string TAG_RETAINSAMECONNECTION = "retainSameConnection";
        internal const string TAG_PROXYHOST = "proxyHost";
        internal const string TAG_PROXYPORT = "proxyPort";
        internal const string TAG_PROXYUSER = "proxyUser";
        internal const string TAG_PROXYPASSWORD = "proxyPassword";
        // stands for ';' inside a value of the connection string
        internal const string ESCAPE_SEMICOLON = "\u001f";

        internal const string XML_NODE_CONNECTIONMANAGER = "Smtp";
        internal const string XML_NODE_CONNECTIONSTRING = "ConnectionString";

        // token store types, as the REST connection that keeps the token tells them apart
        internal const string TknsFile = WelreRio.Rest.Connection.Consts.TokenStoreFile;
        internal const string TknsSQL = WelreRio.Rest.Connection.Consts.TokenStoreDatabase;

        // token members and the requests that give the signed-in user's address (Gmail, Microsoft Graph)
        internal const string ATTR_ACCESSTOKEN = "access_token";
        internal const string ATTR_EXPIRESAT = "expires_on";
        internal const string GMAIL_EMAIL_URL = "adminsdk/directory/v1/users/me";
        internal const string GMAIL_EMAIL_ATTR = "primaryEmail";
        internal const string MICROSOFT_PROFILE_URL = "v1.0/me";
        internal const string MICROSOFT_PROFILE_ATTR = "userPrincipalName";
        // SASL XOAUTH2 text: user, ^A separator, token
        internal const string TAG_AUTHPLAIN = "user={0}{1}auth=Bearer {2}{1}{1}";

        // The SQL parameter marker: a service value that starts with it is a placeholder, not data (the OpenAir source reads it as NULL).
        internal const string ParameterMarker = "?";

        // The plain type converter: no editor and no value list, for a property that is not in use (EDI Source's
        // input file while it reads a variable, and the other way round).
        internal static readonly string EmptyTypeConverter = typeof(System.ComponentModel.TypeConverter).AssemblyQualifiedName;

        // The editor of a component's table list (AX Source's Tables), named like Utils' other editors.
        public static string GetSchemaUITypeEditor()
        {
            return "WelreRio.SqlServer.SSIS.Editors.SchemaEditor, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea, processorArchitecture=MSIL";
        }
    }
}
