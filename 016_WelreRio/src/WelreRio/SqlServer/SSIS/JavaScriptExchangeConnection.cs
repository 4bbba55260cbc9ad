/*
 * Exposes an Exchange mailbox connection to Jurassic scripts, forwarding each script method and
 * property to the wrapped ExchangeConnection. PopulateFunctions in the constructor registers the
 * attributed members, so scripts see names such as getMails, moveMail and serverHost. Methods that
 * take a mail-info argument first unwrap the script value back to its .NET object and cast it to
 * IMailInfo before forwarding. The wrapper holds only the connection reference, so all
 * configuration set from script lives on that connection. Both dispose and close end in the same
 * Close call.
 */
using System;
using Jurassic;
using Jurassic.Library;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Shows the wrapper in the debugger through Jurassic's standard object view.
    /// </summary>
    [System.Diagnostics.DebuggerTypeProxy(typeof(ObjectInstanceDebugView))]
    [System.Diagnostics.DebuggerDisplay("{DebuggerDisplayValue,nq}", Type = "{DebuggerDisplayType,nq}")]
    public class JavaScriptExchangeConnection : ObjectInstance
    {
        /// <summary>
        /// The single wrapped connection shared by every member; no member checks it for null.
        /// </summary>
        private ExchangeConnection m_Conn;

        /// <summary>
        /// Internal, so only host code creates the wrapper; PopulateFunctions follows the field
        /// assignment so the registered members have a connection to call.
        /// </summary>
        internal JavaScriptExchangeConnection(ScriptEngine engine, ExchangeConnection managedConnection)
            : base(engine)
        {
            this.m_Conn = managedConnection;
            this.PopulateFunctions();
        }

        [JSFunction(Name = "connect")]
        public object Connect()
        {
            m_Conn.Connect();
            // Returning the wrapper itself lets a script chain calls, for example
            // conn.connect().getMails(query).
            return this;
        }

        [JSFunction(Name = "close")]
        public void Close()
        {
            m_Conn.Close();
        }

        [JSFunction(Name = "isConnected")]
        public bool IsConnected()
        {
            return m_Conn.IsConnected();
        }

        [JSFunction(Name = "getService")]
        public object GetService()
        {
            return m_Conn.GetService();
        }

        /// <summary>
        /// UnwrapClrValues turns the script value back into the .NET object it wraps; the cast then
        /// throws InvalidCastException when that object is not an IMailInfo, so the argument has to
        /// be a wrapped IMailInfo.
        /// </summary>
        [JSFunction(Name = "deleteMail")]
        public void DeleteMail(object mi)
        {
            m_Conn.DeleteMail((IMailInfo)TypeUtilities.UnwrapClrValues(mi));
        }

        /// <summary>
        /// Uses the same unwrap-and-cast as deleteMail; the destination folder name is passed
        /// through unchanged.
        /// </summary>
        [JSFunction(Name = "copyMail")]
        public void CopyMail(object mi, string destinationFolder)
        {
            m_Conn.CopyMail((IMailInfo)TypeUtilities.UnwrapClrValues(mi), destinationFolder);
        }

        [JSFunction(Name = "moveMail")]
        public void MoveMail(object mi, string destinationFolder)
        {
            m_Conn.MoveMail((IMailInfo)TypeUtilities.UnwrapClrValues(mi), destinationFolder);
        }

        [JSFunction(Name = "createFolder")]
        public void CreateFolder(string folder)
        {
            m_Conn.CreateFolder(folder);
        }

        [JSFunction(Name = "deleteFolder")]
        public void DeleteFolder(string folder)
        {
            m_Conn.DeleteFolder(folder);
        }

        /// <summary>
        /// The parent string is forwarded unchanged, and the connection's result is returned to the
        /// script without conversion.
        /// </summary>
        [JSFunction(Name = "getFolders")]
        public object GetFolders(string parent)
        {
            return m_Conn.GetFolders(parent);
        }

        [JSFunction(Name = "getMailInfo")]
        public object GetMailInfo(string id)
        {
            return m_Conn.GetMailInfo(id);
        }

        /// <summary>
        /// Every property here is non-configurable: scripts cannot delete or redefine it, but an
        /// assignment still calls the setter and changes the connection.
        /// </summary>
        [JSProperty(Name = "autoDiscover", IsConfigurable = false)]
        public bool AutoDiscover
        {
            get { return m_Conn.AutoDiscover; }
            set { m_Conn.AutoDiscover = value; }
        }

        [JSProperty(Name = "serverHost", IsConfigurable = false)]
        public string ServerHost
        {
            get { return m_Conn.ServerHost; }
            set { m_Conn.ServerHost = value; }
        }

        /// <summary>
        /// tokenStoreType and tokenId are plain strings stored on the connection; this wrapper does
        /// not validate them.
        /// </summary>
        [JSProperty(Name = "tokenStoreType", IsConfigurable = false)]
        public string TokenStoreType
        {
            get { return m_Conn.TokenStoreType; }
            set { m_Conn.TokenStoreType = value; }
        }

        [JSProperty(Name = "serverUser", IsConfigurable = false)]
        public string ServerUser
        {
            get { return m_Conn.ServerUser; }
            set { m_Conn.ServerUser = value; }
        }

        [JSProperty(Name = "tokenId", IsConfigurable = false)]
        public string TokenId
        {
            get { return m_Conn.TokenId; }
            set { m_Conn.TokenId = value; }
        }

        [JSProperty(Name = "serverPassword", IsConfigurable = false)]
        public string ServerPassword
        {
            get { return m_Conn.ServerPassword; }
            set { m_Conn.ServerPassword = value; }
        }

        [JSProperty(Name = "mailbox", IsConfigurable = false)]
        public string Mailbox
        {
            get { return m_Conn.Mailbox; }
            set { m_Conn.Mailbox = value; }
        }

        [JSProperty(Name = "serverTimeout", IsConfigurable = false)]
        public int ServerTimeout
        {
            get { return m_Conn.ServerTimeout; }
            set { m_Conn.ServerTimeout = value; }
        }

        [JSProperty(Name = "retainSameConnection", IsConfigurable = false)]
        public bool RetainSameConnection
        {
            get { return m_Conn.RetainSameConnection; }
            set { m_Conn.RetainSameConnection = value; }
        }

        [JSProperty(Name = "compression", IsConfigurable = false)]
        public bool Compression
        {
            get { return m_Conn.Compression; }
            set { m_Conn.Compression = value; }
        }

        [JSProperty(Name = "impersonatedUser", IsConfigurable = false)]
        public string ImpersonatedUser
        {
            get { return m_Conn.ImpersonatedUser; }
            set { m_Conn.ImpersonatedUser = value; }
        }

        [JSProperty(Name = "proxyHost", IsConfigurable = false)]
        public string ProxyHost
        {
            get { return m_Conn.ProxyHost; }
            set { m_Conn.ProxyHost = value; }
        }

        [JSProperty(Name = "proxyPort", IsConfigurable = false)]
        public int ProxyPort
        {
            get { return m_Conn.ProxyPort; }
            set { m_Conn.ProxyPort = value; }
        }

        [JSProperty(Name = "proxyUser", IsConfigurable = false)]
        public string ProxyUser
        {
            get { return m_Conn.ProxyUser; }
            set { m_Conn.ProxyUser = value; }
        }

        [JSProperty(Name = "proxyPassword", IsConfigurable = false)]
        public string ProxyPassword
        {
            get { return m_Conn.ProxyPassword; }
            set { m_Conn.ProxyPassword = value; }
        }

        /// <summary>
        /// Unwraps the mail info as deleteMail does and forwards it with the target file name;
        /// nothing is returned to the script.
        /// </summary>
        [JSFunction(Name = "getMail")]
        public void GetMail(object mi, string fileName)
        {
            m_Conn.GetMail((IMailInfo)TypeUtilities.UnwrapClrValues(mi), fileName);
        }

        /// <summary>
        /// Same unwrap-and-cast as getMail, but takes no file name and returns the connection's
        /// result object to the script.
        /// </summary>
        [JSFunction(Name = "getMailStream")]
        public object GetMailStream(object mi)
        {
            return m_Conn.GetMailStream((IMailInfo)TypeUtilities.UnwrapClrValues(mi));
        }

        [JSFunction(Name = "getMails")]
        public object GetMails(string search)
        {
            return m_Conn.GetMails(search);
        }

        [JSFunction(Name = "sendMail")]
        public void SendMail(string mail)
        {
            m_Conn.SendMail(mail);
        }

        /// <summary>
        /// The mail argument is forwarded as received, with no unwrapping; sendMail, by contrast,
        /// takes a string.
        /// </summary>
        [JSFunction(Name = "sendStream")]
        public void SendStream(object mail)
        {
            m_Conn.SendStream(mail);
        }

        /// <summary>
        /// seen is the flag passed along with the unwrapped mail info; the cast rule of deleteMail
        /// applies.
        /// </summary>
        [JSFunction(Name = "setMailSeen")]
        public void SetMailSeen(object mi, bool seen)
        {
            m_Conn.SetMailSeen((IMailInfo)TypeUtilities.UnwrapClrValues(mi), seen);
        }

        /// <summary>
        /// Gives scripts a dispose name that does the same as close: it calls Close on the
        /// connection.
        /// </summary>
        [JSFunction(Name = "dispose")]
        public void Dispose()
        {
            m_Conn.Close();
        }
    }
}
