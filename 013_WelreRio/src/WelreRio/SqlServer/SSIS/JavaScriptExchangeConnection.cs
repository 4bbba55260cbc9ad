/*
 * Publishes an Exchange mail connection to Jurassic scripts, forwarding every script function and
 * property to one ExchangeConnection held by the wrapper. Values crossing the boundary are
 * converted in both directions. Results such as the service, folder lists, mail info, mail lists
 * and streams are wrapped with TypeUtilities.WrapClrValues before reaching the script. Mail-info
 * arguments coming back from the script are unwrapped and cast to IMailInfo before being handed
 * on. As a result, an object obtained from the connection can be passed back to calls such as
 * deleteMail, moveMail or getMail.
 */
namespace WelreRio.SqlServer.SSIS
{
    using System;
    using Jurassic;
    using Jurassic.Library;

    public class JavaScriptExchangeConnectionConstructor : ClrFunction
    {
        /// <summary>
        /// Named exchangeConnection in script. The wrapper instance becomes the instance prototype,
        /// and the engine's Function.prototype is the function's own prototype.
        /// </summary>
        internal JavaScriptExchangeConnectionConstructor(ScriptEngine engine, JavaScriptExchangeConnection exchange)
            : base((engine.Function as FunctionInstance).InstancePrototype, "exchangeConnection", exchange)
        {
        }
    }

    [System.Diagnostics.DebuggerTypeProxy(typeof(ObjectInstanceDebugView))]
    [System.Diagnostics.DebuggerDisplay(@"{DebuggerDisplayValue,nq}", Type = "{DebuggerDisplayType,nq}")]
    public class JavaScriptExchangeConnection : ObjectInstance
    {
        /// <summary>
        /// The only state of the wrapper; every function and accessor delegates to it.
        /// </summary>
        private ExchangeConnection m_exchange;

        internal JavaScriptExchangeConnection(ScriptEngine engine, ExchangeConnection exchange)
            : base(engine)
        {
            m_exchange = exchange;
            // Must follow the base constructor so that the JSFunction-marked methods are installed
            // as script functions on this object.
            PopulateFunctions();
        }

        #region Functions

        [JSFunction(Name = @"connect")]
        public object Connect()
        {
            // Returning the wrapper rather than nothing lets scripts chain calls, e.g.
            // conn.connect().getFolders(parent).
            m_exchange.Connect();
            return this;
        }

        [JSFunction(Name = @"close")]
        public void Close()
        {
            m_exchange.Close();
        }

        [JSFunction(Name = @"isConnected")]
        public bool IsConnected()
        {
            return m_exchange.IsConnected();
        }

        [JSFunction(Name = @"getService")]
        public object GetService()
        {
            // The service object is wrapped so that the script receives a script value rather than
            // a bare CLR object.
            return TypeUtilities.WrapClrValues(Engine, m_exchange.GetService());
        }

        [JSFunction(Name = @"deleteMail")]
        public void DeleteMail(object mi)
        {
            // Unwrapping recovers the CLR object from its script wrapper. If the result is not an
            // IMailInfo, the cast throws InvalidCastException before the connection is reached.
            m_exchange.DeleteMail((IMailInfo)TypeUtilities.UnwrapClrValues(mi));
        }

        [JSFunction(Name = @"copyMail")]
        public void CopyMail(object mi, string destinationFolder)
        {
            // Same unwrap-and-cast as deleteMail; the destination folder string is passed on as
            // given.
            m_exchange.CopyMail((IMailInfo)TypeUtilities.UnwrapClrValues(mi), destinationFolder);
        }

        [JSFunction(Name = @"moveMail")]
        public void MoveMail(object mi, string destinationFolder)
        {
            m_exchange.MoveMail((IMailInfo)TypeUtilities.UnwrapClrValues(mi), destinationFolder);
        }

        [JSFunction(Name = @"createFolder")]
        public void CreateFolder(string folder)
        {
            m_exchange.CreateFolder(folder);
        }

        [JSFunction(Name = @"deleteFolder")]
        public void DeleteFolder(string folder)
        {
            m_exchange.DeleteFolder(folder);
        }

        [JSFunction(Name = @"getFolders")]
        public object GetFolders(string parent)
        {
            // The parent folder name goes through unchanged; the returned collection is wrapped
            // for script use.
            return TypeUtilities.WrapClrValues(Engine, m_exchange.GetFolders(parent));
        }

        [JSFunction(Name = @"getMailInfo")]
        public object GetMailInfo(string id)
        {
            // The id string is passed as given, and the mail info that comes back is wrapped, so
            // it can later be fed to the mail functions that unwrap it again.
            return TypeUtilities.WrapClrValues(Engine, m_exchange.GetMailInfo(id));
        }

        #endregion

        #region Properties

        /// <summary>
        /// The autoDiscover flag and all properties below are direct pass-throughs to the
        /// connection, with no checks in the wrapper.
        /// </summary>
        [JSProperty(Name = @"autoDiscover", IsConfigurable = false)]
        public bool AutoDiscover
        {
            get
            {
                return m_exchange.AutoDiscover;
            }
            set
            {
                m_exchange.AutoDiscover = value;
            }
        }

        [JSProperty(Name = @"serverHost", IsConfigurable = false)]
        public string ServerHost
        {
            get
            {
                return m_exchange.ServerHost;
            }
            set
            {
                m_exchange.ServerHost = value;
            }
        }

        /// <summary>
        /// The token store type and token id are forwarded as plain strings; the wrapper does not
        /// interpret them.
        /// </summary>
        [JSProperty(Name = @"tokenStoreType", IsConfigurable = false)]
        public string TokenStoreType
        {
            get
            {
                return m_exchange.TokenStoreType;
            }
            set
            {
                m_exchange.TokenStoreType = value;
            }
        }

        [JSProperty(Name = @"serverUser", IsConfigurable = false)]
        public string ServerUser
        {
            get
            {
                return m_exchange.ServerUser;
            }
            set
            {
                m_exchange.ServerUser = value;
            }
        }

        [JSProperty(Name = @"tokenId", IsConfigurable = false)]
        public string TokenId
        {
            get
            {
                return m_exchange.TokenId;
            }
            set
            {
                m_exchange.TokenId = value;
            }
        }

        [JSProperty(Name = @"serverPassword", IsConfigurable = false)]
        public string ServerPassword
        {
            get
            {
                return m_exchange.ServerPassword;
            }
            set
            {
                m_exchange.ServerPassword = value;
            }
        }

        [JSProperty(Name = @"mailbox", IsConfigurable = false)]
        public string Mailbox
        {
            get
            {
                return m_exchange.Mailbox;
            }
            set
            {
                m_exchange.Mailbox = value;
            }
        }

        [JSProperty(Name = @"serverTimeout", IsConfigurable = false)]
        public int ServerTimeout
        {
            get
            {
                return m_exchange.ServerTimeout;
            }
            set
            {
                m_exchange.ServerTimeout = value;
            }
        }

        [JSProperty(Name = @"retainSameConnection", IsConfigurable = false)]
        public bool RetainSameConnection
        {
            get
            {
                return m_exchange.RetainSameConnection;
            }
            set
            {
                m_exchange.RetainSameConnection = value;
            }
        }

        [JSProperty(Name = @"compression", IsConfigurable = false)]
        public bool Compression
        {
            get
            {
                return m_exchange.Compression;
            }
            set
            {
                m_exchange.Compression = value;
            }
        }

        /// <summary>
        /// The impersonated user string is stored on the connection as given.
        /// </summary>
        [JSProperty(Name = @"impersonatedUser", IsConfigurable = false)]
        public string ImpersonatedUser
        {
            get
            {
                return m_exchange.ImpersonatedUser;
            }
            set
            {
                m_exchange.ImpersonatedUser = value;
            }
        }

        [JSProperty(Name = @"proxyHost", IsConfigurable = false)]
        public string ProxyHost
        {
            get
            {
                return m_exchange.ProxyHost;
            }
            set
            {
                m_exchange.ProxyHost = value;
            }
        }

        [JSProperty(Name = @"proxyPort", IsConfigurable = false)]
        public int ProxyPort
        {
            get
            {
                return m_exchange.ProxyPort;
            }
            set
            {
                m_exchange.ProxyPort = value;
            }
        }

        [JSProperty(Name = @"proxyUser", IsConfigurable = false)]
        public string ProxyUser
        {
            get
            {
                return m_exchange.ProxyUser;
            }
            set
            {
                m_exchange.ProxyUser = value;
            }
        }

        [JSProperty(Name = @"proxyPassword", IsConfigurable = false)]
        public string ProxyPassword
        {
            get
            {
                return m_exchange.ProxyPassword;
            }
            set
            {
                m_exchange.ProxyPassword = value;
            }
        }

        #endregion

        #region Polymorphic overloaded legacy function emulation

        /// <summary>
        /// The mail-info argument is unwrapped and cast as in deleteMail; fileName reaches the
        /// connection unchanged.
        /// </summary>
        [JSFunction(Name = @"getMail")]
        public void GetMail(object mi, string fileName)
        {
            m_exchange.GetMail((IMailInfo)TypeUtilities.UnwrapClrValues(mi), fileName);
        }

        [JSFunction(Name = @"getMailStream")]
        public object GetMailStream(object mi)
        {
            // Converts in both directions: the argument is unwrapped and cast to IMailInfo, and
            // the stream result is wrapped for the script.
            return TypeUtilities.WrapClrValues(Engine, m_exchange.GetMailStream((IMailInfo)TypeUtilities.UnwrapClrValues(mi)));
        }

        [JSFunction(Name = @"getMails")]
        public object GetMails(string search)
        {
            // The search string is passed unchanged; the result is wrapped before it is returned.
            return TypeUtilities.WrapClrValues(Engine, m_exchange.GetMails(search));
        }

        [JSFunction(Name = @"sendMail")]
        public void SendMail(string mail)
        {
            m_exchange.SendMail(mail);
        }

        /// <summary>
        /// Unlike the mail-info functions, the argument is handed to the connection exactly as
        /// received from the script, without UnwrapClrValues.
        /// </summary>
        [JSFunction(Name = @"sendStream")]
        public void SendStream(object mail)
        {
            m_exchange.SendStream(mail);
        }

        [JSFunction(Name = @"setMailSeen")]
        public void SetMailSeen(object mi, bool seen)
        {
            // The unwrapped mail info and the boolean flag are passed together; a non-IMailInfo
            // argument fails at the cast.
            m_exchange.SetMailSeen((IMailInfo)TypeUtilities.UnwrapClrValues(mi), seen);
        }

        [JSFunction(Name = @"dispose")]
        public void Dispose()
        {
            // Only closes the connection, so dispose and close have the same effect from script.
            m_exchange.Close();
        }

        #endregion
    }
}
