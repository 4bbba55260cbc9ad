/*
 * Wraps an Exchange Web Services mailbox behind a generic mail-client interface, so that a caller
 * can list, read, send, copy, move and delete mail and manage folders. Settings arrive as
 * properties or a semicolon-separated connection string, and Connect turns them into an
 * ExchangeService. Connect then loads a starting folder into a shared table. GetMails, CopyMail,
 * MoveMail, CreateFolder and DeleteFolder all read that table, and each folder lookup replaces it,
 * so the folder GetMails searches is whichever folder was loaded last. For online deployments,
 * requests are authorised with tokens from a REST connection; the service's header dictionary is
 * replaced with one that refreshes the Authorization value each time it is enumerated.
 */
namespace WelreRio.SqlServer.SSIS
{
    using Microsoft.Exchange.WebServices.Autodiscover;
    using Microsoft.Exchange.WebServices.Data;
    using WelreRio.Rest;
    using Rebex.Mail;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Net;
    using System.Reflection;

    /// <summary>
    /// Most operations first check IsConnected and throw ErrNotConnected, so Connect must run
    /// before them.
    /// </summary>
    internal sealed class ExchangeConnection : BaseConnection, IMailClient, IExchangeConnection
    {
        private static class Consts
        {
            public const string DefaultMailbox = @"\Inbox";
            /// <summary>
            /// Seconds; ConnectToService multiplies it by 1000 for the service timeout.
            /// </summary>
            public const int DefaultServerTimeout = 100;
            /// <summary>
            /// Page size for every FindItems and FindFolders loop.
            /// </summary>
            public const int DefaultBatchSize = 1000;
            public const int DefaultProxyPort = 0;
            /// <summary>
            /// Key in m_Folders that holds the id of the folder whose children the table currently
            /// lists.
            /// </summary>
            public const string TopFolder = "";
            /// <summary>
            /// Deleted items or folders whose parent has this display name are removed permanently
            /// instead of moved.
            /// </summary>
            public const string DeletedItemsFolderName = "Deleted Items";
        }

        /// <summary>
        /// Holds the full string, secrets included, while the ConnectionString property returns a
        /// reduced copy.
        /// </summary>
        internal string m_connectionString = string.Empty;
        private ExchangeConnectionManager.DeploymentTypes m_DeploymentType;
        private bool m_AutoDiscover = true;
        private string m_ServerHost = string.Empty;
        private string m_TokenStoreType = string.Empty;
        private string m_ServerUser = string.Empty;
        private string m_TokenId = string.Empty;
        private string m_ServerPassword = string.Empty;
        private string m_Mailbox = Consts.DefaultMailbox;
        private int m_ServerTimeout = Consts.DefaultServerTimeout;
        private bool m_Compression = true;
        private string m_ImpersonatedUser = string.Empty;
        private string m_ProxyHost = string.Empty;
        private int m_ProxyPort = Consts.DefaultProxyPort;
        private string m_ProxyUser = string.Empty;
        private string m_ProxyPassword = string.Empty;
        /// <summary>
        /// Null means not connected; Connect sets it and Dispose clears it.
        /// </summary>
        private ExchangeService m_Service = null;
        /// <summary>
        /// Maps child display names to FolderIds for the folder GetFolders loaded last, plus the
        /// TopFolder entry for that folder itself; a later child with the same display name
        /// overwrites an earlier one.
        /// </summary>
        private Hashtable m_Folders = null;

        /// <summary>
        /// Set only for online deployments; its token authenticator signs every request the service
        /// sends.
        /// </summary>
        private Rest.Connection m_MsGraphService = null;

        public ExchangeConnection()
        {
            Utils.EnableStrongTls();
        }

        /// <summary>
        /// Locks the same object as Connect, so disposal cannot interleave with a connection in
        /// progress.
        /// </summary>
        public override void Dispose()
        {
            lock (this)
            {
                m_Service = null;
                if (m_MsGraphService != null) m_MsGraphService.Close();
                m_MsGraphService = null;
            }
        }

        /// <summary>
        /// Writes the message's raw MIME bytes to the given path, replacing any existing file
        /// there.
        /// </summary>
        public void GetMail(IMailInfo mailInfo, string localFolder)
        {
            EmailMessage mail = GetMailMsg(m_Service, mailInfo.ID);
            File.WriteAllBytes(localFolder, mail.MimeContent.Content);
        }

        /// <summary>
        /// The whole MIME content is loaded and written into the pipe before it is returned, so the
        /// caller reads a complete message.
        /// </summary>
        public object GetMailStream(IMailInfo mailInfo)
        {
            PipeStream pipe = new PipeStream();
            byte[] content = GetMailMsg(m_Service, mailInfo.ID).MimeContent.Content;
            pipe.Write(content, 0, content.Length);
            pipe.Flush();
            return pipe;
        }

        /// <summary>
        /// Binds the message, then its parent folder, to choose the delete mode from the folder's
        /// display name.
        /// </summary>
        public void DeleteMail(IMailInfo mailInfo)
        {
            if (!IsConnected())
                throw new Exception(Res.Connections.ErrNotConnected);

            EmailMessage message = EmailMessage.Bind(m_Service, new ItemId(mailInfo.ID));
            Folder folder = Folder.Bind(m_Service, message.ParentFolderId);

            message.Delete(folder.DisplayName == Consts.DeletedItemsFolderName ?
                DeleteMode.HardDelete : DeleteMode.MoveToDeletedItems);
        }

        /// <summary>
        /// The search runs in the folder last loaded by GetFolders, not necessarily the configured
        /// Mailbox.
        /// </summary>
        public IMailInfo[] GetMails(string seachFilter)
        {
            ArrayList mailInfos = new ArrayList();

            if (!IsConnected())
                throw new Exception(Res.Connections.ErrNotConnected);

            FolderId folderId = (FolderId)m_Folders[Consts.TopFolder];

            // Pages of DefaultBatchSize items, advancing by NextPageOffset until the server
            // reports no more; for example 2500 matches take pages at offsets 0, 1000 and 2000.
            int offset = 0;
            while (true)
            {
                FindItemsResults<Item> items = m_Service.FindItems(folderId, seachFilter, new ItemView(Consts.DefaultBatchSize, offset));
                foreach (Item item in items)
                {
                    // MailInfo keeps the item from the search and binds the full message only when
                    // a property needs it.
                    MailInfo mi = new MailInfo(m_Service, item);
                    mailInfos.Add(mi);
                }

                if (!items.MoreAvailable)
                    break;

                offset = items.NextPageOffset.Value;
            }

            mailInfos.Sort(new MailInfoComparer());
            
            // An empty folder or a search with no matches yields an empty array, not null.
            return (IMailInfo[])mailInfos.ToArray(typeof(IMailInfo));
        }

        public void SendMail(string mailPath)
        {
            if (!IsConnected())
                throw new Exception(Res.Connections.ErrNotConnected);

            // SendMailStream copies the whole file into memory before the using block closes it.
            using (FileStream fs = File.OpenRead(mailPath))
                SendMailStream(fs);
        }

        public void SendStream(object mailStream)
        {
            if (!IsConnected())
                throw new Exception(Res.Connections.ErrNotConnected);

            SendMailStream((Stream)mailStream);
        }

        #region Connection methods

        /// <summary>
        /// The lock plus the IsConnected check makes repeated calls return the existing connection
        /// instead of building a new service.
        /// </summary>
        public override object Connect()
        {
            lock (this)
            {
                if (IsConnected())
                    return this;

                m_Service = ConnectToService();
                try
                {
                    // Loading the configured mailbox folder doubles as a connection test; if it
                    // fails, m_Service is cleared so IsConnected stays false and the error is
                    // rethrown.
                    GetFolders(Mailbox);
                }
                catch
                {
                    m_Service = null;
                    throw;
                }
                return this;
            }
        }

        public bool IsConnected()
        {
            return m_Service != null;
        }

        public object GetService()
        {
            return m_Service;
        }

        /// <summary>
        /// SplitPath separates the destination into parent path and name; GetFolders then loads the
        /// parent's children so the name can be looked up. For example "Inbox/Archive" loads Inbox
        /// and finds Archive.
        /// </summary>
        public void CopyMail(IMailInfo mailInfo, string folderName)
        {
            if (!IsConnected())
                throw new Exception(Res.Connections.ErrNotConnected);

            string folderPath;
            string baseName;
            SplitPath(folderName, out folderPath, out baseName);

            GetFolders(folderPath);
            FolderId folderId = (FolderId)m_Folders[baseName];
            if (folderId == null)
                throw new Exception(string.Format(Res.Common.ObjectNotFound_1P, folderName));

            // Copies one item by the ID taken from the IMailInfo.
            m_Service.CopyItems(new ItemId[] { new ItemId(mailInfo.ID) }, folderId);
        }

        /// <summary>
        /// Resolves the destination folder exactly as CopyMail does, so a name with no path is
        /// looked up among the mailbox root's children.
        /// </summary>
        public void MoveMail(IMailInfo mailInfo, string folderName)
        {
            if (!IsConnected())
                throw new Exception(Res.Connections.ErrNotConnected);

            string folderPath;
            string baseName;
            SplitPath(folderName, out folderPath, out baseName);

            GetFolders(folderPath);
            FolderId folderId = (FolderId)m_Folders[baseName];
            if (folderId == null)
                throw new Exception(string.Format(Res.Common.ObjectNotFound_1P, folderName));

            m_Service.MoveItems(new ItemId[] { new ItemId(mailInfo.ID) }, folderId);
        }

        public void CreateFolder(string folderName)
        {
            if (!IsConnected())
                throw new Exception(Res.Connections.ErrNotConnected);

            string folderPath;
            string baseName;
            SplitPath(folderName, out folderPath, out baseName);

            // After GetFolders, the TopFolder entry is the parent named by the path, so the new
            // folder is saved under it.
            GetFolders(folderPath);
            Folder folder = new Folder(m_Service);
            folder.DisplayName = baseName;
            folder.Save((FolderId)m_Folders[Consts.TopFolder]);
            // Adds the new folder to the cached table so a later CopyMail or MoveMail to the same
            // parent finds it without reloading.
            m_Folders[folder.DisplayName] = folder.Id;
        }

        public void DeleteFolder(string folderName)
        {
            if (!IsConnected())
                throw new Exception(Res.Connections.ErrNotConnected);

            string folderPath;
            string baseName;
            SplitPath(folderName, out folderPath, out baseName);

            GetFolders(folderPath);
            FolderId folderId = (FolderId)m_Folders[baseName];
            if (folderId == null)
                throw new Exception(string.Format(Res.Common.ObjectNotFound_1P, folderName));

            // Binds the folder and its parent; a folder already under a parent named Deleted Items
            // is hard-deleted, otherwise it is moved there.
            Folder folder = Folder.Bind(m_Service, folderId);
            Folder folderDelItems = Folder.Bind(m_Service, folder.ParentFolderId);
            folder.Delete(folderDelItems.DisplayName == Consts.DeletedItemsFolderName ?
                DeleteMode.HardDelete : DeleteMode.MoveToDeletedItems);
            // Keeps the cached table in step with the server after the delete.
            m_Folders.Remove(baseName);
        }

        /// <summary>
        /// Walks a backslash or slash path one segment at a time; each step replaces the table with
        /// the children of the folder reached and stores that folder under TopFolder.
        /// </summary>
        public string[] GetFolders(string folderName)
        {
            Hashtable folders = new Hashtable();
            // A leading separator gives an empty first segment, as in the default "\Inbox", which
            // splits into an empty segment and "Inbox".
            string[] path = CleanupPath(folderName).Split(new string[] { @"\" }, StringSplitOptions.None);
            for (int i = 0, iCount = path.Length; i < iCount; i++)
            {
                // Looks the segment up among the children loaded by the previous step; on the
                // first step the table is empty, so this is always null.
                FolderId parentId = (FolderId)folders[path[i]];
                if (parentId == null)
                {
                    // A missing segment after the first step means the path names a folder that
                    // does not exist.
                    if (folders.Count > 0)
                        throw new Exception(string.Format("Invalid directory '{0}'", folderName));

                    // A first segment that Utils.CheckEmail accepts selects the message root of
                    // that other mailbox.
                    if (Utils.CheckEmail(path[i]))
                        parentId = new FolderId(WellKnownFolderName.MsgFolderRoot, new Mailbox(path[i]));
                    else
                    {
                        // Otherwise the walk starts at the connected user's message root; a
                        // non-empty segment is not consumed, so the decrement makes the next pass
                        // look it up among the root's children. Tracing "Inbox\Sub": root is
                        // loaded, then Inbox, then Sub, ending with Sub's children in the table.
                        parentId = new FolderId(WellKnownFolderName.MsgFolderRoot);
                        if (!string.IsNullOrEmpty(path[i]))
                            --i;
                    }
                }
                folders = GetFolders(parentId);
                folders[Consts.TopFolder] = parentId;
            }
            // Replaces the shared table only after the whole path resolved, so a failing path
            // leaves the previous table in place.
            m_Folders = folders;

            // The returned names include the TopFolder key along with the child folder names.
            return (string[])(new System.Collections.ArrayList(m_Folders.Keys)).ToArray(typeof(string));
        }

        #endregion

        /// <summary>
        /// Returns a MailInfo over a fully bound message, so its later property reads need no
        /// second bind.
        /// </summary>
        public IMailInfo GetMailInfo(string mailId)
        {
            if (!IsConnected())
                throw new Exception(Res.Connections.ErrNotConnected);

            EmailMessage mail = GetMailMsg(m_Service, mailId);
            return new MailInfo(m_Service, mail);
        }

        /// <summary>
        /// Binds the message, changes only its read flag and saves it, letting the server resolve
        /// conflicting edits automatically.
        /// </summary>
        public void SetMailSeen(IMailInfo mailInfo, bool bSeen)
        {
            EmailMessage mail = GetMailMsg(m_Service, mailInfo.ID);
            mail.IsRead = bSeen;
            mail.Update(ConflictResolutionMode.AutoResolve);
        }

        #region IExchangeConnection Members

        /// <summary>
        /// Exposes the enum as an int through the interface; the cast does not check that the
        /// number is a defined member.
        /// </summary>
        int IExchangeConnection.DeploymentType
        {
            get { return (int)m_DeploymentType; }
            set { m_DeploymentType = (ExchangeConnectionManager.DeploymentTypes)value; }
        }

        public bool AutoDiscover
        {
            get { return m_AutoDiscover; }
            set { m_AutoDiscover = value; }
        }
        public string ServerHost
        {
            get { return m_ServerHost; }
            set { m_ServerHost = value; }
        }
        public string TokenStoreType
        {
            get { return m_TokenStoreType; }
            set { m_TokenStoreType = value; }
        }
        public string ServerUser
        {
            get { return m_ServerUser; }
            set { m_ServerUser = value; }
        }
        public string TokenId
        {
            get { return m_TokenId; }
            set { m_TokenId = value; }
        }
        public string ServerPassword
        {
            get { return m_ServerPassword; }
            set { m_ServerPassword = value; }
        }
        public string Mailbox
        {
            get { return m_Mailbox; }
            set { m_Mailbox = value; }
        }
        public int ServerTimeout
        {
            get { return m_ServerTimeout; }
            set { m_ServerTimeout = value; }
        }
        public bool Compression
        {
            get { return m_Compression; }
            set { m_Compression = value; }
        }
        public string ImpersonatedUser
        {
            get { return m_ImpersonatedUser; }
            set { m_ImpersonatedUser = value; }
        }
        public string ProxyHost
        {
            get { return m_ProxyHost; }
            set { m_ProxyHost = value; }
        }
        public int ProxyPort
        {
            get { return m_ProxyPort; }
            set { m_ProxyPort = value; }
        }
        public string ProxyUser
        {
            get { return m_ProxyUser; }
            set { m_ProxyUser = value; }
        }
        public string ProxyPassword
        {
            get { return m_ProxyPassword; }
            set { m_ProxyPassword = value; }
        }
        /// <summary>
        /// Builds the string in the same key=value; form that InitConnectionString parses, with
        /// TokenStoreType written under the TokenStoreRootPath key.
        /// </summary>
        public string ConnectionString
        {
            get
            {
                string s = "DeploymentType=" + DeploymentType;
                s += ";AutoDiscover=" + AutoDiscover;

                s += ";ServerHost=" + ServerHost;
                s += ";TokenStoreRootPath=" + TokenStoreType;
                s += ";TokenId=" + TokenId;

                s += ";Mailbox=" + Mailbox;
                s += ";ServerTimeout=" + ServerTimeout + ";";

                s += "RetainSameConnection=" + RetainSameConnection;

                s += ";Compression=" + Compression;
                s += ";ImpersonatedUser=" + ImpersonatedUser + ";";

                s += "ProxyHost=" + ProxyHost;
                s += ";ProxyPort=" + ProxyPort;
                s += ";ProxyUser=" + ProxyUser + ";";

                // The full string, including both passwords and the user name with every ";"
                // doubled, is kept only in the field; the returned value leaves out the secrets
                // and the user. The setter parses the field, undoing the escape.
                m_connectionString = s + "ServerPassword=" + ServerPassword.Replace(";", ";;")
                    + ";ProxyPassword=" + ProxyPassword.Replace(";", ";;")
                    + ";ServerUser=" + ServerUser.Replace(";", ";;") + ";";
                return s;
            }
            // A null value is treated as empty; the arguments passed along are the defaults, so
            // they change nothing when the string is empty.
            set
            {
                m_connectionString = value;
                if (m_connectionString == null)
                    m_connectionString = string.Empty;

                InitConnectionString(ExchangeConnectionManager.DeploymentTypes.Premise, true, string.Empty, string.Empty,
                    string.Empty, Consts.DefaultMailbox, Consts.DefaultServerTimeout, true, true,
                    string.Empty, string.Empty, 0, string.Empty, string.Empty);
            }
        }

        #endregion

        #region Class Properties

        public ExchangeConnectionManager.DeploymentTypes DeploymentType
        {
            get { return m_DeploymentType; }
            set { m_DeploymentType = value; }
        }

        #endregion

        /// <summary>
        /// With a stored connection string, each setting is parsed from it, with the property's
        /// current value passed as the fallback; with an empty string, each argument replaces the
        /// current value only when it differs from its default.
        /// </summary>
        private void InitConnectionString(
            ExchangeConnectionManager.DeploymentTypes deploymentType,
            bool autoDiscover,
            string serverHost,
            string serverUser,
            string serverPwd,
            string mailbox,
            int serverTimeout,
            bool retainSameConnection,
            bool compression,
            string impersonated,
            string proxyHost,
            int proxyPort,
            string proxyUser,
            string proxyPwd)
        {
            if (!string.IsNullOrEmpty(m_connectionString))
            {
                // Enum.Parse accepts the member name written by the ConnectionString getter and
                // throws on an unknown name.
                DeploymentType =
                    (ExchangeConnectionManager.DeploymentTypes)Enum.Parse(typeof(ExchangeConnectionManager.DeploymentTypes),
                    Utils.GetParameter(m_connectionString, "DeploymentType", this.DeploymentType));
                AutoDiscover = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "AutoDiscover", this.AutoDiscover));

                ServerHost = Utils.GetParameter(m_connectionString, "ServerHost", this.ServerHost);
                TokenStoreType = Utils.GetParameter(m_connectionString, "TokenStoreRootPath", this.TokenStoreType);
                // An empty token store type falls back to the REST default so CheckParameters can
                // choose its error message.
                if (string.IsNullOrEmpty(TokenStoreType))
                    TokenStoreType = Rest.ConnectionManager.TokenStore.Default;

                // The user and both passwords go through GetEscapedParameter because the getter
                // doubled their semicolons; the other values are read unescaped.
                ServerUser = GetEscapedParameter(m_connectionString, "ServerUser", this.ServerUser);
                TokenId = Utils.GetParameter(m_connectionString, "TokenId", this.TokenId);
                ServerPassword = GetEscapedParameter(m_connectionString, "ServerPassword", this.ServerPassword);

                Mailbox = Utils.GetParameter(m_connectionString, "Mailbox", this.Mailbox);
                // Convert throws FormatException on non-numeric text here and for ProxyPort.
                ServerTimeout = Convert.ToInt32(Utils.GetParameter(m_connectionString, "ServerTimeout", this.ServerTimeout));

                RetainSameConnection = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "RetainSameConnection", this.RetainSameConnection));

                Compression = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "Compression", this.Compression));
                ImpersonatedUser = Utils.GetParameter(m_connectionString, "ImpersonatedUser", this.ImpersonatedUser);

                ProxyHost = Utils.GetParameter(m_connectionString, "ProxyHost", this.ProxyHost);
                ProxyPort = Convert.ToInt32(Utils.GetParameter(m_connectionString, "ProxyPort", this.ProxyPort));
                ProxyUser = Utils.GetParameter(m_connectionString, "ProxyUser", this.ProxyUser);
                ProxyPassword = GetEscapedParameter(m_connectionString, "ProxyPassword", this.ProxyPassword);
            }
            else
            {
                // Each argument equal to its default keeps the current property; for example, the
                // setter passes ServerTimeout 100, which matches DefaultServerTimeout, so the
                // current timeout stays.
                DeploymentType = ((int)deploymentType == 0) ? this.DeploymentType : deploymentType;
                AutoDiscover = (autoDiscover == true) ? this.AutoDiscover : autoDiscover;
                ServerHost = string.IsNullOrEmpty(serverHost) ? this.ServerHost : serverHost;
                ServerUser = string.IsNullOrEmpty(serverUser) ? this.ServerUser : serverUser;
                ServerPassword = string.IsNullOrEmpty(serverPwd) ? this.ServerPassword : serverPwd;
                Mailbox = string.IsNullOrEmpty(mailbox) ? this.Mailbox : mailbox;
                ServerTimeout = (serverTimeout == Consts.DefaultServerTimeout) ? this.ServerTimeout : serverTimeout;
                RetainSameConnection = (retainSameConnection == true) ? this.RetainSameConnection : retainSameConnection;
                Compression = (compression == true) ? this.Compression : compression;
                ImpersonatedUser = string.IsNullOrEmpty(impersonated) ? this.ImpersonatedUser : impersonated;
                ProxyHost = string.IsNullOrEmpty(proxyHost) ? this.ProxyHost : proxyHost;
                ProxyPort = (proxyPort == (int)Consts.DefaultProxyPort) ? this.ProxyPort : proxyPort;
                ProxyUser = string.IsNullOrEmpty(proxyUser) ? this.ProxyUser : proxyUser;
                ProxyPassword = string.IsNullOrEmpty(proxyPwd) ? this.ProxyPassword : proxyPwd;
            }
        }

        /// <summary>
        /// Returns true only when the settings needed by the deployment type are present; any other
        /// type leaves check false and error unchanged.
        /// </summary>
        private bool CheckParameters(ref string error)
        {
            bool check = false;
            switch (DeploymentType)
            {
                case ExchangeConnectionManager.DeploymentTypes.Premise:
                    // On premises a host is required only when autodiscovery is off, because
                    // autodiscovery finds the URL from ServerUser.
                    if (!AutoDiscover && string.IsNullOrEmpty(ServerHost))
                        error = Res.Connections.InvalidServerHost;
                    else
                        check = true;
                    break;
                case ExchangeConnectionManager.DeploymentTypes.Online:
                    // Online, ServerUser holds the token store and ServerPassword its password, so
                    // both must be set along with the host.
                    if (string.IsNullOrEmpty(ServerHost))
                        error = Res.Connections.InvalidServerHost;
                    else if (string.IsNullOrEmpty(ServerUser))
                        error = TokenStoreType == Rest.ConnectionManager.TokenStore.Default ?
                            Res.Connections.InvalidTokenFile : Res.Connections.InvalidTokenConnectionString;
                    else if (string.IsNullOrEmpty(ServerPassword))
                        error = Res.Connections.InvalidTokenPwd;
                    else
                        check = true;
                    break;
            }
            return check;
        }

        private string EnsureUrl(string s)
        {
            string url = s;
            if (!url.StartsWith("https://"))
                url = "https://" + url;
            if (!url.EndsWith("/"))
                url += "/";
            return url;
        }

        /// <summary>
        /// Returns one level of children keyed by display name, paging by DefaultBatchSize; a
        /// folder with no children gives an empty table.
        /// </summary>
        private Hashtable GetFolders(FolderId folderId)
        {
            Hashtable folders = new Hashtable();
            int offset = 0;
            while (true)
            {
                FindFoldersResults results = m_Service.FindFolders(folderId, new FolderView(Consts.DefaultBatchSize, offset));
                foreach (Folder folder in results)
                    folders[folder.DisplayName] = folder.Id;

                if (!results.MoreAvailable)
                    break;

                offset = results.NextPageOffset.Value;
            }
            return folders;
        }

        // Reads a value whose ';' is written as ";;": it runs to the first single ';'.
        private static string GetEscapedParameter(string connectionString, string parameter, object defaultValue)
        {
            // The value runs from the key to the first single semicolon, with ";;" counted as part
            // of it; for example "ServerPassword=a;;b;" gives "a;b". The key match ignores case.
            System.Text.RegularExpressions.Match match = System.Text.RegularExpressions.Regex.Match(connectionString,
                System.Text.RegularExpressions.Regex.Escape(parameter) + "=((?:;;|[^;])*)", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            return match.Success ? match.Groups[1].Value.Replace(";;", ";") : Convert.ToString(defaultValue);
        }

        /// <summary>
        /// The property set includes MimeContent, body, headers, recipients and the read flag, so
        /// callers can use any of them after this one bind.
        /// </summary>
        private static EmailMessage GetMailMsg(ExchangeService exch, string mailId)
        {
            if (exch == null)
                throw new Exception(Res.Connections.ErrNotConnected);

            return EmailMessage.Bind(exch, new ItemId(mailId),
                new PropertySet(BasePropertySet.IdOnly,
                new PropertyDefinitionBase[] {
                    ItemSchema.Subject,
                    ItemSchema.Body,
                    ItemSchema.MimeContent,
                    ItemSchema.DateTimeSent,
                    ItemSchema.DateTimeReceived,
                    ItemSchema.Size,
                    ItemSchema.HasAttachments,
                    ItemSchema.Attachments,
                    ItemSchema.InternetMessageHeaders,
                    EmailMessageSchema.From,
                    EmailMessageSchema.ToRecipients,
                    EmailMessageSchema.CcRecipients,
                    EmailMessageSchema.ReplyTo,
                    EmailMessageSchema.IsRead
                }));
        }

        /// <summary>
        /// The stream is read fully into memory because MimeContent takes a byte array.
        /// </summary>
        private void SendMailStream(Stream mailStream)
        {
            byte[] binMail = null;
            using (MemoryStream ms = new MemoryStream())
            {
                Utils.CopyStream(mailStream, ms);
                binMail = ms.ToArray();
            }

            // Email message ...
            EmailMessage message = new EmailMessage(m_Service);
            // We require Read status.
            message.IsRead = true;
            // The raw bytes are sent as the message's MIME content, with UTF-8 as the declared
            // character set.
            message.MimeContent = new MimeContent("UTF-8", binMail);

            ExtendedPropertyDefinition extendedPropertyDefinition =
                  new ExtendedPropertyDefinition(0x0E07, MapiPropertyType.Integer);
            message.SetExtendedProperty(extendedPropertyDefinition, "1");

            // Sends the message and keeps a copy in the sender's Sent Items.
            message.SendAndSaveCopy();
        }

        /// <summary>
        /// Validates settings, builds the service with compression, timeout, impersonation and
        /// proxy options, then sets credentials and URL for the deployment type.
        /// </summary>
        private ExchangeService ConnectToService()
        {
            ExchangeService service = null;
            string error = string.Empty;
            if (!CheckParameters(ref error))
                throw new Exception(error);

            // Requests the Exchange 2010 server version through the public constructor.
            service = new ExchangeService(ExchangeVersion.Exchange2010);

            service.AcceptGzipEncoding = Compression;
            service.UserAgent = "Ketchup";
            // ServerTimeout is in seconds and the service takes milliseconds: the default 100
            // becomes 100000.
            service.Timeout = ServerTimeout * 1000;
            service.PreAuthenticate = true;

            // If we're impersonating another user, set the impersonated user ID.
            if (!string.IsNullOrEmpty(ImpersonatedUser))
                service.ImpersonatedUserId = new ImpersonatedUserId(ConnectingIdType.SmtpAddress, ImpersonatedUser);

            if (!string.IsNullOrEmpty(ProxyHost))
            {
                WebProxy proxy = new WebProxy(ProxyHost, ProxyPort);
                // Without a proxy user the proxy gets the process's default credentials; otherwise
                // it gets the configured user and password.
                if (string.IsNullOrEmpty(ProxyUser))
                    proxy.UseDefaultCredentials = true;
                else
                    proxy.Credentials = new NetworkCredential(ProxyUser, ProxyPassword);
                service.WebProxy = proxy;
            }

            switch (DeploymentType)
            {
                case ExchangeConnectionManager.DeploymentTypes.Premise:

                    if (!string.IsNullOrEmpty(ServerUser))
                    {
                        string user = ServerUser;
                        // Utils.GetDomainFromUser returns the domain and may rewrite user through
                        // the ref argument before the credentials are built.
                        string domain = Utils.GetDomainFromUser(ref user);
                        service.Credentials = new WebCredentials(user, ServerPassword, domain);
                    }

                    // Autodiscovery starts from ServerUser; the callback accepts a redirect only
                    // when its scheme is https.
                    if (AutoDiscover)
                        service.AutodiscoverUrl(ServerUser, delegate(string url)
                        {
                            bool bRedirect = false;
                            Uri redirectUri = new Uri(url);
                            if (redirectUri.Scheme == "https")
                                bRedirect = true;
                            return bRedirect;
                        });
                    else
                        service.Url = new Uri(EnsureUrl(ServerHost));
                    break;

                case ExchangeConnectionManager.DeploymentTypes.Online:
                    service.Url = new Uri(EnsureUrl(ServerHost));
                    // The REST connection uses only the scheme and host of the service URL;
                    // GetRestConnection appends the API version path.
                    m_MsGraphService = GetRestConnection(service.Url.GetLeftPart(UriPartial.Authority));
                    m_MsGraphService.TokenStoreType = TokenStoreType;
                    m_MsGraphService.TokenStore = ServerUser;
                    m_MsGraphService.TokenId = TokenId;
                    m_MsGraphService.TokenPassword = ServerPassword;
                    m_MsGraphService.Connect();
                    // Replaces the service's non-public header field with an AuthenticationHeader
                    // that copies the existing headers, so each request's headers carry a current
                    // token.
                    service.GetType().BaseType.InvokeMember("httpHeaders_",
                            BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.SetField, null,
                            service, new object[] { new AuthenticationHeader(service.HttpHeaders, m_MsGraphService) });
                    break;
            }
            return service;
        }

        /// <summary>
        /// Re-listing IEnumerable&lt;KeyValuePair&lt;string, string&gt;&gt; makes the new
        /// GetEnumerator the one used through that interface, even though the base method is not
        /// virtual.
        /// </summary>
        private sealed class AuthenticationHeader : Dictionary<string, string>, IDictionary<string, string>,
            ICollection<KeyValuePair<string, string>>, IEnumerable<KeyValuePair<string, string>>, IEnumerable
        {
            private Connection.Authenticator m_Auth;

            public AuthenticationHeader(IDictionary<string, string> dictionary, Connection connection)
                : base(dictionary)
            {
                // The placeholder ensures the key exists before the indexer overwrites it during
                // enumeration.
                this.Add("Authorization", string.Empty);
                RestSharp.RestClient client = (RestSharp.RestClient)connection.GetService();
                m_Auth = (Connection.Authenticator)client.Authenticator;
            }

            /// <summary>
            /// Each enumeration asks the authenticator to sign a blank request and copies the first
            /// parameter it added into Authorization, so the header reflects the authenticator's
            /// current token.
            /// </summary>
            public new IEnumerator<KeyValuePair<string, string>> GetEnumerator()
            {
                RestSharp.RestRequest req = new RestSharp.RestRequest();
                m_Auth.Authenticate(null, req);
                base["Authorization"] = (string)req.Parameters[0].Value;
                return base.GetEnumerator();
            }
        }

        private static string CleanupPath(string path)
        {
            // Lets callers use forward slashes; both separators become backslashes.
            return path.Replace('/', '\\');
        }

        /// <summary>
        /// Splits "A/B/C" into folderPath "A\B" and baseName "C"; a name with no separator gives an
        /// empty folderPath, which GetFolders resolves to the mailbox root.
        /// </summary>
        private void SplitPath(string path, out string folderPath, out string baseName)
        {
            string[] parts = CleanupPath(path).Split('\\');
            folderPath = string.Empty;
            baseName = parts[parts.Length - 1];
            if (parts.Length > 1)
            {
                for (int i = 0; i < parts.Length - 1; i++)
                {
                    if (i > 0)
                        folderPath += @"\";
                    folderPath += parts[i];
                }
            }
        }

        /// <summary>
        /// Wraps a search result; cheap fields come from the found item, while sender, recipients,
        /// body, headers and attachments bind the full message once and reuse it.
        /// </summary>
        private sealed class MailInfo : IMailInfo
        {
            private ExchangeService m_exchService;
            private Item m_item;
            private EmailMessage m_emailMessage;
            private IDictionary m_headers;

            public MailInfo(ExchangeService exchService, Item item)
            {
                m_exchService = exchService;
                m_item = item;
            }

            public string ID
            {
                get { return m_item.Id.UniqueId; }
            }
            /// <summary>
            /// Date is the sent time, not the received time.
            /// </summary>
            public DateTime Date
            {
                get { return SentDate; }
            }
            public DateTime SentDate
            {
                get { return m_item.DateTimeSent; }
            }
            public DateTime ReceivedDate
            {
                get { return m_item.DateTimeReceived; }
            }
            public long Size
            {
                get { return m_item.Size; }
            }
            public string From
            {
                get { return (GetEmailMessage().From).ToString(); }
            }
            public string To
            {
                get
                {
                    // Each address gets a trailing semicolon, so two recipients give "a;b;" and
                    // none gives an empty string.
                    string recepients = string.Empty;
                    foreach (EmailAddress emailAddress in GetEmailMessage().ToRecipients)
                        recepients += emailAddress.Address + ";";
                    return recepients;
                }
            }
            public string CC
            {
                get
                {
                    string recepients = string.Empty;
                    foreach (EmailAddress emailAddress in GetEmailMessage().CcRecipients)
                        recepients += emailAddress.Address + ";";
                    return recepients;
                }
            }
            public string ReplyTo
            {
                get
                {
                    string recepients = string.Empty;
                    foreach (EmailAddress emailAddress in GetEmailMessage().ReplyTo)
                        recepients += emailAddress.Address + ";";
                    return recepients;
                }
            }
            public string Subject
            {
                get { return m_item.Subject; }
            }
            public string BodyText
            {
                get { return GetEmailMessage().Body.Text; }
            }
            public string BodyHtml
            {
                get { return BodyText; }
            }
            public bool HasAttachments
            {
                get { return m_item.HasAttachments; }
            }
            public IDictionary Headers
            {
                get
                {
                    // Built once from the bound message's headers; a repeated header name keeps
                    // its last value.
                    if (m_headers == null)
                    {
                        EmailMessage msg = GetEmailMessage();
                        Hashtable headers = new Hashtable();
                        if (msg.InternetMessageHeaders != null)
                        {
                            foreach (InternetMessageHeader header in msg.InternetMessageHeaders)
                                headers[header.Name] = header.Value;
                        }
                        m_headers = headers;
                    }
                    return m_headers;
                }
            }
            public string[] Attachments
            {
                get
                {
                    // The MIME content is parsed again on each read, with Rebex's MailMessage used
                    // to list attachment names.
                    MailMessage msg = new MailMessage();
                    msg.Load(GetEmailMessage().MimeContent.Content);
                    return (string[])MailUtils.GetAttachmentsName(msg).ToArray(typeof(string));
                }
            }
            public void GetAttachments(string localFolder, bool skipAlternative)
            {
                // Parses the MIME content and passes it to MailUtils to write the attachments into
                // localFolder.
                MailMessage msg = new MailMessage();
                msg.Load(GetEmailMessage().MimeContent.Content);
                MailUtils.GetAttachments(msg, localFolder, skipAlternative);
            }

            /// <summary>
            /// Lazily binds the full message by ID and caches it for this MailInfo's later property
            /// reads.
            /// </summary>
            private EmailMessage GetEmailMessage()
            {
                if (m_emailMessage == null)
                    m_emailMessage = GetMailMsg(m_exchService, ID);
                return m_emailMessage;
            }
        }

        /// <summary>
        /// Creates a REST connection rooted at the given address plus "/v1.0/" and loads its
        /// settings from the ExchangeRcm resource; callers set token values and connect afterwards.
        /// </summary>
        internal static Rest.Connection GetRestConnection(string account)
        {
            Rest.Connection msGraphService = new Rest.Connection(true);
            msGraphService.ServerHost = account + "/v1.0/";
            msGraphService.InitConfigurationFromXml(Res.Connections.ExchangeRcm);
            return msGraphService;
        }
    }
}
