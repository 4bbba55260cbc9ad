/*
 * Exposes an IMAP mail connection to Jurassic scripts as a JavaScript object. Every script
 * function and property forwards straight to one wrapped connection, so all state lives in that
 * connection and not in this class: host, port, credentials, token settings, proxy, mailbox,
 * timeout, log file and the open session. This class enforces no call order of its own. Functions
 * that take a message first unwrap the script value to its CLR object and cast it to IMailInfo.
 * Results such as folder lists, mail lists and streams are handed back as the connection returns
 * them.
 */
using Jurassic;
using Jurassic.Library;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// The debugger attributes make a debugger show this object through Jurassic's
    /// ObjectInstanceDebugView and display strings, rather than as raw CLR fields.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{DebuggerDisplayValue,nq}", Type = "{DebuggerDisplayType,nq}")]
    [System.Diagnostics.DebuggerTypeProxy(typeof(ObjectInstanceDebugView))]
    public class JavaScriptIMAPConnection : ObjectInstance
    {
        /// <summary>
        /// Typed as the concrete connection; nearly every member forwards through this field.
        /// </summary>
        private ImapConnection imapConnection;
        /// <summary>
        /// Holds the same object as imapConnection, viewed through the IImapConnection interface.
        /// Only connectionType and authenticationType read and write through it.
        /// </summary>
        private IImapConnection _this;

        /// <summary>
        /// Both fields are set from the one argument, so they refer to the same connection.
        /// PopulateFunctions runs last and registers the JSFunction and JSProperty members on this
        /// script object; without it scripts would see none of them.
        /// </summary>
        internal JavaScriptIMAPConnection(ScriptEngine engine, ImapConnection varIMAPConnection) : base(engine)
        {
            imapConnection = varIMAPConnection; _this = varIMAPConnection; this.PopulateFunctions();
        }


        /// <summary>
        /// Returns this wrapper instead of undefined, so a script can chain calls, e.g.
        /// conn.connect().getFolders(parent).
        /// </summary>
        [JSFunction(Name = "connect")]
        public object Connect()
        {
            imapConnection.Connect();
            return this;
        }

        [JSFunction(Name = "close")]
        public void Close()
        {
            imapConnection.Close();
        }

        [JSFunction(Name = "isConnected")]
        public bool IsConnected()
        {
            return imapConnection.IsConnected();
        }

        /// <summary>
        /// The argument is unwrapped and cast to IMailInfo. A script value that does not unwrap to
        /// an IMailInfo makes the cast throw InvalidCastException before the connection is called.
        /// copyMail, moveMail, getMail, getMailStream and setMailSeen handle their message argument
        /// the same way.
        /// </summary>
        [JSFunction(Name = "deleteMail")]
        public void DeleteMail(object mi)
        {
            imapConnection.DeleteMail((IMailInfo)Jurassic.TypeUtilities.UnwrapClrValues(mi));
        }
        /// <summary>
        /// destinationFolder is passed to the connection unchanged; this wrapper does no checking
        /// or normalising of folder names.
        /// </summary>
        [JSFunction(Name = "copyMail")]
        public void CopyMail(object mi, string destinationFolder)
        {
            imapConnection.CopyMail((IMailInfo)Jurassic.TypeUtilities.UnwrapClrValues(mi), destinationFolder);
        }
        [JSFunction(Name = "moveMail")]
        public void MoveMail(object mi, string destinationFolder)
        {
            imapConnection.MoveMail((IMailInfo)Jurassic.TypeUtilities.UnwrapClrValues(mi), destinationFolder);
        }
        [JSFunction(Name = "createFolder")]
        public void CreateFolder(string folder)
        {
            imapConnection.CreateFolder(folder);
        }
        [JSFunction(Name = "deleteFolder")]
        public void DeleteFolder(string folder)
        {
            imapConnection.DeleteFolder(folder);
        }
        /// <summary>
        /// The connection's result is returned as an object, with no wrapping or conversion in this
        /// class.
        /// </summary>
        [JSFunction(Name = "getFolders")]
        public object GetFolders(string parent)
        {
            return imapConnection.GetFolders(parent);
        }
        [JSFunction(Name = "getMailInfo")]
        public object GetMailInfo(string id)
        {
            return imapConnection.GetMailInfo(id);
        }
        /// <summary>
        /// IsConfigurable = false stops scripts from deleting or redefining the property. Every
        /// property in this class is declared this way. This one reads and writes through the
        /// interface field _this rather than imapConnection.
        /// </summary>
        [JSProperty(Name = "connectionType", IsConfigurable = false)]
        public int ConnectionType
        {
            get
            {
                return _this.ConnectionType;
            }
            set
            {
                _this.ConnectionType = value;
            }
        }
        /// <summary>
        /// Each of the following properties is a plain pass-through: a script read returns the
        /// connection's current value, and a script write stores the value on the connection with
        /// no validation here.
        /// </summary>
        [JSProperty(Name = "serverPort", IsConfigurable = false)]
        public int ServerPort
        {
            get
            {
                return imapConnection.ServerPort;
            }
            set
            {
                imapConnection.ServerPort = value;
            }
        }
        [JSProperty(Name = "serverHost", IsConfigurable = false)]
        public string ServerHost
        {
            get
            {
                return imapConnection.ServerHost;
            }
            set
            {
                imapConnection.ServerHost = value;
            }
        }
        [JSProperty(Name = "tokenStoreType", IsConfigurable = false)]
        public string TokenStoreType
        {
            get
            {
                return imapConnection.TokenStoreType;
            }
            set
            {
                imapConnection.TokenStoreType = value;
            }
        }
        [JSProperty(Name = "serverUser", IsConfigurable = false)]
        public string ServerUser
        {
            get
            {
                return imapConnection.ServerUser;
            }
            set
            {
                imapConnection.ServerUser = value;
            }
        }
        [JSProperty(Name = "tokenId", IsConfigurable = false)]
        public string TokenId
        {
            get
            {
                return imapConnection.TokenId;
            }
            set
            {
                imapConnection.TokenId = value;
            }
        }
        [JSProperty(Name = "serverPassword", IsConfigurable = false)]
        public string ServerPassword
        {
            get
            {
                return imapConnection.ServerPassword;
            }
            set
            {
                imapConnection.ServerPassword = value;
            }
        }
        [JSProperty(Name = "mailbox", IsConfigurable = false)]
        public string Mailbox
        {
            get
            {
                return imapConnection.Mailbox;
            }
            set
            {
                imapConnection.Mailbox = value;
            }
        }
        [JSProperty(Name = "serverTimeout", IsConfigurable = false)]
        public int ServerTimeout
        {
            get
            {
                return imapConnection.ServerTimeout;
            }
            set
            {
                imapConnection.ServerTimeout = value;
            }
        }
        /// <summary>
        /// Like connectionType, this goes through the IImapConnection view of the connection and
        /// carries a plain int.
        /// </summary>
        [JSProperty(Name = "authenticationType", IsConfigurable = false)]
        public int AuthenticationType
        {
            get
            {
                return _this.AuthenticationType;
            }
            set
            {
                _this.AuthenticationType = value;
            }
        }
        [JSProperty(Name = "logFile", IsConfigurable = false)]
        public string LogFile
        {
            get
            {
                return imapConnection.LogFile;
            }
            set
            {
                imapConnection.LogFile = value;
            }
        }

        [JSProperty(Name = "retainSameConnection", IsConfigurable = false)]
        public bool RetainSameConnection
        {
            get
            {
                return imapConnection.RetainSameConnection;
            }
            set
            {
                imapConnection.RetainSameConnection = value;
            }
        }
        [JSProperty(Name = "proxyHost", IsConfigurable = false)]
        public string ProxyHost
        {
            get
            {
                return imapConnection.ProxyHost;
            }
            set
            {
                imapConnection.ProxyHost = value;
            }
        }
        [JSProperty(Name = "proxyPort", IsConfigurable = false)]
        public int ProxyPort
        {
            get
            {
                return imapConnection.ProxyPort;
            }
            set
            {
                imapConnection.ProxyPort = value;
            }
        }
        [JSProperty(Name = "proxyUser", IsConfigurable = false)]
        public string ProxyUser
        {
            get
            {
                return imapConnection.ProxyUser;
            }
            set
            {
                imapConnection.ProxyUser = value;
            }
        }
        [JSProperty(Name = "proxyPassword", IsConfigurable = false)]
        public string ProxyPassword
        {
            get
            {
                return imapConnection.ProxyPassword;
            }
            set
            {
                imapConnection.ProxyPassword = value;
            }
        }
        /// <summary>
        /// The unwrapped message and fileName are both passed to the connection as given.
        /// </summary>
        [JSFunction(Name = "getMail")]
        public void GetMail(object mi, string fileName)
        {
            imapConnection.GetMail((IMailInfo)Jurassic.TypeUtilities.UnwrapClrValues(mi), fileName);
        }
        [JSFunction(Name = "getMailStream")]
        public object GetMailStream(object mi)
        {
            return imapConnection.GetMailStream((IMailInfo)Jurassic.TypeUtilities.UnwrapClrValues(mi));
        }
        /// <summary>
        /// The search string goes to the connection unchanged, and its result is returned as is.
        /// </summary>
        [JSFunction(Name = "getMails")]
        public object GetMails(string search)
        {
            return imapConnection.GetMails(search);
        }
        [JSFunction(Name = "setMailSeen")]
        public void SetMailSeen(object mi, bool seen)
        {
            imapConnection.SetMailSeen((IMailInfo)Jurassic.TypeUtilities.UnwrapClrValues(mi), seen);
        }
        /// <summary>
        /// Only calls Close, so dispose() and close() have the same effect from script.
        /// </summary>
        [JSFunction(Name = "dispose")]
        public void Dispose()
        {
            imapConnection.Close();
        }
        [JSFunction(Name = "selectFolder")]
        public void SelectFolder(string folder)
        {
            imapConnection.SelectFolder(folder);
        }
    }
}
