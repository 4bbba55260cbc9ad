/*
 * Connects to an Exchange mailbox through the EWS managed API and exposes it as a mail client that
 * lists, reads, sends, copies, moves and deletes messages and creates or deletes folders. Settings
 * come from the properties or from a semicolon-separated connection string. Connect builds an
 * ExchangeService from them: on-premise with Windows credentials and optional autodiscover, or
 * online with a REST connection that supplies the Authorization header. It then loads the
 * configured mailbox path into the shared folders table. Folder operations reload that table, and
 * GetMails reads from whichever folder was loaded last.
 */
#region Using Directives

using System;
using System.IO;
using System.Xml;
using System.Collections;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.IO.Compression;
using System.Net.Security;
using System.Net;

using RestSharp;

using Rebex.Mail;
using Microsoft.Exchange.WebServices.Data;
using Microsoft.Exchange.WebServices.Autodiscover;
using System.Collections.Generic;

using WelreRio.Rest;
using Res;
using Stream = System.IO.Stream;

#endregion

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Connect and Dispose share lock(this) around the service field, and IsConnected only tests
	/// that field, so most public operations need a successful Connect first.
	/// </summary>
	sealed class ExchangeConnection : BaseConnection, IMailClient, IExchangeConnection
	{

		/// <summary>
		/// Wraps an item returned by FindItems. Size, dates, subject and the attachment flag come
		/// straight from the item; sender, recipients, body, headers and attachments need the full
		/// message, which GetEmailMessage binds on first use and keeps in email.
		/// </summary>
		private sealed class MailInfo : IMailInfo
		{
			private ExchangeService service;
			private Item item;
			private EmailMessage email;
			private IDictionary headers;
			
			public MailInfo(ExchangeService service, Item item)
			{
				this.service = service;
				this.item = item;
			}

			#region IMailInfo Members

			public string ID
			{
				get { return item.Id.UniqueId; }
			}

			public DateTime Date
			{
				// Date is the sent date, not the received date.
				get { return SentDate; }
			}

			public DateTime SentDate
			{
				get { return item.DateTimeSent; }
			}

			public DateTime ReceivedDate
			{
				get { return item.DateTimeReceived; }
			}

			public long Size
			{
				get { return item.Size; }
			}

			public string From
			{
				get { return GetEmailMessage().From.ToString(); }
			}
			
			/// <summary>
			/// Each address is followed by ';', so recipients a and b give "a;b;" and no recipients
			/// give an empty string; CC and ReplyTo build their strings the same way.
			/// </summary>
			public string To
			{
				get 
				{ 
					string to = string.Empty;
					foreach(EmailAddress email in GetEmailMessage().ToRecipients)
					{
						to += email.Address + ";";
					}
					return to;
				}
			}

			public string CC
			{
				get 
				{
					string cc = string.Empty;
					foreach(EmailAddress email in GetEmailMessage().CcRecipients)
					{
						cc += email.Address + ";";
					}
					return cc;
				}
			}

			public string ReplyTo
			{
				get 
				{
					string replyTo = string.Empty;
					foreach(EmailAddress email in GetEmailMessage().ReplyTo)
					{
						replyTo += email.Address + ";";
					}
					return replyTo;
				}
			}

			public string Subject
			{
				get { return item.Subject; }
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
				get { return item.HasAttachments; }
			}

			public IDictionary Headers
			{
				get
				{
					// Built once per instance and cached; when a header name repeats, the last
					// value wins because the indexer overwrites.
					if(headers == null)
					{
						EmailMessage email = GetEmailMessage();
						Hashtable hash = new Hashtable();
						if(email.InternetMessageHeaders != null)
						{
							foreach(InternetMessageHeader header in email.InternetMessageHeaders)
							{
								hash[header.Name] = header.Value;
							}
						}
						headers = hash;
					}
					return headers;
				}    
			}

			public string[] Attachments
			{
				get 
				{ 
					// The MIME content is parsed again with Rebex on every read of this property,
					// since nothing is cached.
					MailMessage mail = new MailMessage();
					mail.Load(GetEmailMessage().MimeContent.Content);
					return (string[])MailUtils.GetAttachmentsName(mail).ToArray(typeof(string));
				}
			}

			public void GetAttachments(string folder, bool flat)
			{
				MailMessage mail = new MailMessage();
				mail.Load(GetEmailMessage().MimeContent.Content);
				MailUtils.GetAttachments(mail, folder, flat);
			}
			
			#endregion IMailInfo Members

			#region Private Methods

			/// <summary>
			/// Binds through the static helper by this item's unique ID, so only the first lazy
			/// property costs a server call.
			/// </summary>
			private EmailMessage GetEmailMessage()
			{
				if(email == null)
				{
					email = ExchangeConnection.GetEmailMessage(service, ID);
				}
				return email;
			}

			#endregion
		}

		#region Constants
		private static class Consts
		{
			public const string DefaultMailbox = @"\Inbox";
			/// <summary>
			/// In seconds; CreateConnection multiplies it by 1000, so 100 becomes a 100000 ms
			/// timeout.
			/// </summary>
			public const int DefaultServerTimeout = 100;
			/// <summary>
			/// Page size for both FindItems and FindFolders; callers keep paging until
			/// MoreAvailable is false.
			/// </summary>
			public const int DefaultBatchSize = 1000;
			public const int DefaultProxyPort = 0;

			/// <summary>
			/// Key under which the folders table stores the id of the folder whose children it
			/// lists.
			/// </summary>
			public const string TopFolder = "";

			/// <summary>
			/// Display name compared with a message's or folder's parent to choose a hard delete
			/// over a move to Deleted Items.
			/// </summary>
			public const string DeletedItemsFolderName = "Deleted Items";
		}
		#endregion

		#region Fields

		private ExchangeConnectionManager.DeploymentTypes deploymentType;
		private bool autoDiscover = true;
		private string serverHost = string.Empty;
		private string tkStoreType = string.Empty;
		private string serverUser = string.Empty;
		private string tkId = string.Empty;
		private string serverPassword = string.Empty;
		private string mailbox = Consts.DefaultMailbox;
		private int serverTimeout = Consts.DefaultServerTimeout;
		private bool compression = true;
		private string impersonatedUser = string.Empty;
		private string proxyHost = string.Empty;
		private int proxyPort = Consts.DefaultProxyPort;
		private string proxyUser = string.Empty;
		private string proxyPassword = string.Empty;
		/// <summary>
		/// Holds the full connection string, including user and passwords; the ConnectionString
		/// getter rewrites it on every read.
		/// </summary>
		internal string m_connectionString = string.Empty;

		private ExchangeService service;
		/// <summary>
		/// Maps child display names of the last loaded folder to their FolderId, plus the TopFolder
		/// key for that folder itself.
		/// </summary>
		private Hashtable folders;
		/// <summary>
		/// Set only for Online deployments in CreateConnection and closed in Dispose.
		/// </summary>
		private Connection restConn;

		#endregion

		#region Construction / Destructrion
		public ExchangeConnection()
		{
			Utils.EnableStrongTls();
		}

		public override void Dispose()
		{
			// Shares the lock with Connect; clearing service makes IsConnected false, so later
			// calls throw the not-connected error.
			lock(this)
			{
				service = null;
				if(null != restConn)
				{
					restConn.Close();
					restConn = null;
				}
			}	
		}
		#endregion

		#region Public Methods

		#region IMailClient Members
		public void GetMail(IMailInfo mailInfo, string mailPath)
		{
			// Has no IsConnected check of its own; GetEmailMessage throws the same not-connected
			// error when service is null, and File.WriteAllBytes overwrites any existing file.
			EmailMessage emailMessage = GetEmailMessage(service, mailInfo.ID);
			File.WriteAllBytes(mailPath, emailMessage.MimeContent.Content);
		}

		public object GetMailStream(IMailInfo mailInfo)
		{
			// The whole message is written and flushed into the pipe before it is returned, so the
			// caller only reads from it.
			PipeStream ps = new PipeStream();
			byte[] data = GetEmailMessage(service, mailInfo.ID).MimeContent.Content;
			ps.Write(data, 0, data.Length);
			ps.Flush();
			return ps;
		}

		public void DeleteMail(IMailInfo mailInfo)
		{
			if(false == IsConnected())
			{
				throw new Exception(Connections.ErrNotConnected);
			}

			EmailMessage emailMessage = EmailMessage.Bind(service, new ItemId(mailInfo.ID));
			// The parent folder is bound only to read its display name: a message already in
			// Deleted Items is removed for good, any other is moved there.
			Folder folder = Folder.Bind(service, emailMessage.ParentFolderId);

			emailMessage.Delete(folder.DisplayName == Consts.DeletedItemsFolderName ? DeleteMode.HardDelete : DeleteMode.MoveToDeletedItems);
		}

		//NOTE: To allow Exchange Schedule this needs to be an array and not IEnumerator
		public IMailInfo[] GetMails(string mailFilter)
		{
			// Reads from folders[TopFolder], which Connect sets to the configured mailbox, but
			// CopyMail, MoveMail, CreateFolder, DeleteFolder and GetFolders replace it. mailFilter
			// is passed as the FindItems query string. With 2500 items, pages start at offsets 0,
			// 1000 and 2000, and the last page reports no more results.
			ArrayList mails = new ArrayList();

			if(false == IsConnected())
			{
				throw new Exception(Connections.ErrNotConnected);
			}
			
			// We want to get emails from top folder
			FolderId inboxFolderId = (FolderId)folders[Consts.TopFolder];

			int startIndex = 0;
			while(true)
			{
				FindItemsResults<Item> findResults = service.FindItems(inboxFolderId, mailFilter, new ItemView(Consts.DefaultBatchSize, startIndex));

				foreach(Item item in findResults)
				{
					MailInfo mi = new MailInfo(service, item);
					mails.Add(mi);
				}
				if(false == findResults.MoreAvailable)
				{
					break;
				}
				startIndex = findResults.NextPageOffset.Value;
			}

			// MailInfoComparer decides the order of the returned array.
			mails.Sort(new MailInfoComparer());
			return (IMailInfo[])mails.ToArray(typeof(IMailInfo));
		}

		public void SendMail(string mailPath)
		{
			if(false == IsConnected())
			{
				throw new Exception(Connections.ErrNotConnected);
			}
			
			// The file stays open until SendStream has copied all of it.
			using(FileStream fs = File.OpenRead(mailPath))
			{
				SendStream(fs);
			}
		}

		public void SendStream(object stream)
		{
			if(false == IsConnected())
			{
				throw new Exception(Connections.ErrNotConnected);
			}

			// A caller object that is not a Stream fails here with an InvalidCastException.
			SendStream((Stream)stream);
		}
		#endregion

		#region IConnection Members
		/// <summary>
		/// Returns at once when already connected. If loading the mailbox folders fails, service is
		/// cleared again so IsConnected stays false and a later Connect retries from scratch.
		/// </summary>
		public override object Connect()
		{
			lock(this)
			{
				if(IsConnected())
				{
					return this;
				}

				service = CreateConnection();

				try
				{
					GetFolders(Mailbox);
				}
				catch
				{
					service = null;
					throw;
				}

				return this;
			}
		}

		public bool IsConnected()
		{
			return service != null;
		}

		/// <summary>
		/// Returns null while not connected.
		/// </summary>
		public object GetService()
		{
			return service;
		}
		#endregion

		#region Basic Operations
		public void CopyMail(IMailInfo src, string dstFolder)
		{
			if(false == IsConnected())
			{
				throw new Exception(Connections.ErrNotConnected);
			}
			
			string folderID;
			string folderName;

			// A path such as "Inbox\Archive" splits into parent "Inbox" and name "Archive"; the
			// parent's children are loaded, and an unknown name throws ObjectNotFound.
			SplitFolder(dstFolder, out folderID, out folderName);
			
			GetFolders(folderID);

			FolderId fid = (FolderId)folders[folderName];
			if(null == fid)
			{
				throw new Exception(string.Format(Res.Common.ObjectNotFound_1P, dstFolder));
			}
			service.CopyItems(new ItemId[] { new ItemId(src.ID) }, fid);
		}
	
		public void MoveMail(IMailInfo src, string dstFolder)
		{
			if(false == IsConnected())
			{
				throw new Exception(Connections.ErrNotConnected);
			}
			
			string folderID;
			string folderName;

			SplitFolder(dstFolder, out folderID, out folderName);
			
			GetFolders(folderID);

			FolderId fid = (FolderId)folders[folderName];
			if(null == fid)
			{
				throw new Exception(string.Format(Res.Common.ObjectNotFound_1P, dstFolder));
			}
			service.MoveItems(new ItemId[] { new ItemId(src.ID) }, fid);
		}

		/// <summary>
		/// The new folder is saved under folders[TopFolder], the parent just loaded, and its id is
		/// added to the table so lookups at that level find it without a reload.
		/// </summary>
		public void CreateFolder(string folderName)
		{
			if(false == IsConnected())
			{
				throw new Exception(Connections.ErrNotConnected);
			}
			
			string parentFolderID;
			string topFolder;

			SplitFolder(folderName, out parentFolderID, out topFolder);
			
			GetFolders(parentFolderID);

			Folder folder = new Folder(service);
			folder.DisplayName = topFolder;
			folder.Save((FolderId)folders[Consts.TopFolder]);

			folders[folder.DisplayName] = folder.Id;
		}

		public void DeleteFolder(string folderName)
		{
			if(false == IsConnected())
			{
				throw new Exception(Connections.ErrNotConnected);
			}
			
			string parentFolderID;
			string topFolder;

			SplitFolder(folderName, out parentFolderID, out topFolder);
			
			GetFolders(parentFolderID);

			FolderId fid = (FolderId)folders[topFolder];
			if(null == fid)
			{
				throw new Exception(string.Format(Res.Common.ObjectNotFound_1P, folderName));
			}

			Folder folder = Folder.Bind(service, fid);
			Folder parent = Folder.Bind(service, folder.ParentFolderId);

			// Uses the same rule as DeleteMail: inside Deleted Items the folder is hard-deleted,
			// otherwise moved there; the entry is then dropped from the table.
			folder.Delete(parent.DisplayName == Consts.DeletedItemsFolderName ? DeleteMode.HardDelete : DeleteMode.MoveToDeletedItems);
		
			folders.Remove(topFolder);
		}

		/// <summary>
		/// Walks the path level by level from the message root. For "\Inbox", the empty first
		/// segment selects the root and "Inbox" is then looked up among its children. For "Inbox",
		/// the segment is not yet known, so the root is loaded and i-- repeats the step against it.
		/// A first segment that Utils.CheckEmail accepts selects that mailbox's root instead. The
		/// returned names include the empty TopFolder key.
		/// </summary>
		public string[] GetFolders(string masterFolder)
		{
			Hashtable newFolders = new Hashtable();
			string[] foldersList = NormalizeFolder(masterFolder).Split(new string[] { "\\" }, StringSplitOptions.None);
			int foldersCount = foldersList.Length;

			for(int i = 0; i < foldersCount; i++)
			{
				FolderId folderId = (FolderId)newFolders[foldersList[i]];
				if(null == folderId)
				{
					// After the first level the table always has at least the TopFolder entry, so
					// an unknown later segment throws instead of looping.
					if(newFolders.Count > 0)
					{
						throw new Exception(String.Format("The mailbox folder '{0}' couldn't be found.", masterFolder));
					}

					if(Utils.CheckEmail(foldersList[i]))
					{
						folderId = new FolderId(WellKnownFolderName.MsgFolderRoot, new Mailbox(foldersList[i]));
					}
					else
					{
						folderId = new FolderId(WellKnownFolderName.MsgFolderRoot);
						if(false == string.IsNullOrEmpty(foldersList[i]))
						{
							i--;
						}
					}
				}

				newFolders = GetFolders(folderId);
				newFolders[Consts.TopFolder] = folderId;
			}

			folders = newFolders;
			return (string[])new ArrayList(folders.Keys).ToArray(typeof(string));
		}
		#endregion

		#region Advance Operations
		public IMailInfo GetMailInfo(string mailId)
		{
			if(false == IsConnected())
			{
				throw new Exception(Connections.ErrNotConnected);
			}

			EmailMessage emailMessage = GetEmailMessage(service, mailId);
			// The fully bound message becomes the MailInfo item; its lazy properties still bind
			// the message once more on first use.
			return new MailInfo(service, emailMessage);
		}

		public void SetMailSeen(IMailInfo mailId, bool status)
		{
			EmailMessage email = GetEmailMessage(service, mailId.ID);
			email.IsRead = status;
			// AutoResolve lets the update go through even if the item changed on the server since
			// it was bound.
			email.Update(ConflictResolutionMode.AutoResolve);
		}
		#endregion

		#region Properties

		int IExchangeConnection.DeploymentType
		{
			get { return (int)deploymentType; }
			set { deploymentType = (ExchangeConnectionManager.DeploymentTypes)value; }
		}

		public bool AutoDiscover
		{
			get { return autoDiscover; }
			set { autoDiscover = value; }
		}

		public string ServerHost
		{
			get { return serverHost; }
			set { serverHost = value; }
		}

		public string TokenStoreType
		{
			get { return tkStoreType; }
			set { tkStoreType = value; }
		}

		public string ServerUser
		{
			get { return serverUser; }
			set { serverUser = value; }
		}

		public string TokenId
		{
			get { return tkId; }
			set { tkId = value; }
		}

		public string ServerPassword
		{
			get { return serverPassword; }
			set { serverPassword = value; }
		}

		public string Mailbox
		{
			get { return mailbox; }
			set { mailbox = value; }
		}

		public int ServerTimeout
		{
			get { return serverTimeout; }
			set { serverTimeout = value; }
		}

		public bool Compression
		{
			get { return compression; }
			set { compression = value; }
		}

		public string ImpersonatedUser
		{
			get { return impersonatedUser; }
			set { impersonatedUser = value; }
		}

		public string ProxyHost
		{
			get { return proxyHost; }
			set { proxyHost = value; }
		}

		public int ProxyPort
		{
			get { return proxyPort; }
			set { proxyPort = value; }
		}

		public string ProxyUser
		{
			get { return proxyUser; }
			set { proxyUser = value; }
		}

		public string ProxyPassword
		{
			get { return proxyPassword; }
			set { proxyPassword = value; }
		}
		
		public string ConnectionString
		{
			get 
			{
				// Each setting becomes "key=value;" with the key names taken from resources. The
				// returned string leaves out the user and the passwords.
				string cs = Connections.ExchangeDeploymentType + "=" + DeploymentType + ";";
				cs = cs + Connections.AutoServerHost + "=" + AutoDiscover.ToString() + ";";
				cs = cs + Connections.ExchangeServerHost + "=" + ServerHost + ";";
				cs = cs + Connections.TokenStoreType + "=" + TokenStoreType + ";";
				cs = cs + Connections.TokenId + "=" + TokenId + ";";
				cs = cs + Connections.ExchangeMailbox + "=" + Mailbox + ";";
				cs = cs + Connections.ServerTimeout + "=" + ServerTimeout + ";";
				cs = cs + RetainSameConnectionPropName + "=" + RetainSameConnection.ToString() + ";";
				cs = cs + Connections.Compression + "=" + Compression.ToString() + ";";
				cs = cs + Connections.ExchangeImpersonatedUser + "=" + ImpersonatedUser + ";";
				cs = cs + Connections.ProxyHost + "=" + ProxyHost + ";";
				cs = cs + Connections.ProxyPort + "=" + ProxyPort + ";";
				cs = cs + Connections.ProxyUser + "=" + ProxyUser + ";";
				
				// m_connectionString also carries the passwords and the user. The string returned
				// to callers leaves them out. ';' in the user and passwords is escaped as "\;" so the parameter
				// parser does not end the value early, and InitConnectionProperties undoes it.
				m_connectionString = cs
					+ Connections.ServerPassword + "=" + ServerPassword.Replace(";", "\\;") + ";"
					+ Connections.ProxyPassword + "=" + ProxyPassword.Replace(";", "\\;") + ";"
					+ Connections.ServerUser +"=" + ServerUser.Replace(";", "\\;") + ";";
				return cs;
			}
			set
			{
				// A null value is stored as empty. With an empty string, InitConnectionProperties
				// takes its argument branch with these defaults, which sets DeploymentType to
				// Premise and Mailbox to "\Inbox" and leaves every other property as it was.
				m_connectionString = value;
				if(m_connectionString == null)
				{
					m_connectionString = string.Empty;
				}

				InitConnectionProperties(
					ExchangeConnectionManager.DeploymentTypes.Premise,
					true,
					string.Empty,
					string.Empty,
					string.Empty,
					Consts.DefaultMailbox,
					Consts.DefaultServerTimeout,
					true, 
					true, 
					string.Empty, 
					string.Empty, 
					0, 
					string.Empty, 
					string.Empty);
			}
		}

		public ExchangeConnectionManager.DeploymentTypes DeploymentType
		{
			get { return deploymentType; }
			set { deploymentType = value; }
		}

		#endregion

		#endregion Public methods

		#region Private methods
		// Reads a value whose ';' is written as "\;": it runs to the first ';' that is not escaped.
		private static string GetEscapedParameter(string connectionString, string parameter, object defaultValue)
		{
			// Example: "...Password=a\;b;Next=1" captures "a\;b", which becomes "a;b". Matching
			// ignores case, and a missing key yields defaultValue as a string.
			System.Text.RegularExpressions.Match match = System.Text.RegularExpressions.Regex.Match(connectionString,
				System.Text.RegularExpressions.Regex.Escape(parameter) + @"=((?:\\;|[^;])*)", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
			return match.Success ? match.Groups[1].Value.Replace("\\;", ";") : Convert.ToString(defaultValue);
		}

		private void InitConnectionProperties(ExchangeConnectionManager.DeploymentTypes deploymentType, bool autoDiscover, string serverHost, string serverUser, string serverPassword, string mailbox, int serverTimeout, bool retainSameConnection, bool compression, string impersonatedUser, string proxyHost, int proxyPort, string proxyUser, string proxyPassword)
		{
			// With a non-empty string, each property is read with its current value as the
			// default, so absent keys keep it. Bad booleans or integers throw FormatException, and
			// an unknown deployment name makes Enum.Parse throw.
			if(false == string.IsNullOrEmpty(m_connectionString))
			{
				DeploymentType = (ExchangeConnectionManager.DeploymentTypes)Enum.Parse(
					typeof(ExchangeConnectionManager.DeploymentTypes), 
					Utils.GetParameter(m_connectionString, Connections.ExchangeDeploymentType, DeploymentType));

				AutoDiscover = Convert.ToBoolean(Utils.GetParameter(m_connectionString, Connections.AutoServerHost, AutoDiscover));
				ServerHost = Utils.GetParameter(m_connectionString, Connections.ExchangeServerHost, ServerHost);

				TokenStoreType = Utils.GetParameter(m_connectionString, Connections.TokenStoreType, TokenStoreType);
				if(string.IsNullOrEmpty(TokenStoreType))
				{
					TokenStoreType = Connections.TokenStoreTypeFile;
				}

				ServerUser = GetEscapedParameter(m_connectionString, Connections.ServerUser, ServerUser);
				TokenId = Utils.GetParameter(m_connectionString, Connections.TokenId, TokenId);
				ServerPassword = GetEscapedParameter(m_connectionString, Connections.ServerPassword, ServerPassword);
				Mailbox = Utils.GetParameter(m_connectionString, Connections.ExchangeMailbox, Mailbox);
				ServerTimeout = Convert.ToInt32(Utils.GetParameter(m_connectionString, Connections.ServerTimeout, ServerTimeout));
				RetainSameConnection = Convert.ToBoolean(Utils.GetParameter(m_connectionString, RetainSameConnectionPropName, RetainSameConnection));
				Compression = Convert.ToBoolean(Utils.GetParameter(m_connectionString, Connections.Compression, Compression));
				ImpersonatedUser = Utils.GetParameter(m_connectionString, Connections.ExchangeImpersonatedUser, ImpersonatedUser);
				ProxyHost = Utils.GetParameter(m_connectionString, Connections.ProxyHost, ProxyHost);
				ProxyPort = Convert.ToInt32(Utils.GetParameter(m_connectionString, Connections.ProxyPort, ProxyPort));
				ProxyUser = Utils.GetParameter(m_connectionString, Connections.ProxyUser, ProxyUser);
				ProxyPassword = GetEscapedParameter(m_connectionString, Connections.ProxyPassword, ProxyPassword);
			}
			else
			{
				// Each argument overrides the property only when it differs from its unset marker:
				// Unknown, false, empty, the default timeout or port 0.
				DeploymentType = deploymentType == ExchangeConnectionManager.DeploymentTypes.Unknown ? DeploymentType : deploymentType;
				AutoDiscover = autoDiscover == false ? autoDiscover : AutoDiscover;
				ServerHost = string.IsNullOrEmpty(serverHost) ? ServerHost : serverHost;
				ServerUser = string.IsNullOrEmpty(serverUser) ? ServerUser : serverUser;
				ServerPassword = string.IsNullOrEmpty(serverPassword) ? ServerPassword : serverPassword;
				Mailbox = string.IsNullOrEmpty(mailbox) ? Mailbox : mailbox;
				ServerTimeout = serverTimeout == Consts.DefaultServerTimeout ? ServerTimeout : serverTimeout;
				RetainSameConnection = retainSameConnection == false ? retainSameConnection : RetainSameConnection;
				Compression = compression == false ? compression : Compression;
				ImpersonatedUser = string.IsNullOrEmpty(impersonatedUser) ? ImpersonatedUser : impersonatedUser;
				ProxyHost = string.IsNullOrEmpty(proxyHost) ? ProxyHost : proxyHost;
				ProxyPort = proxyPort == Consts.DefaultProxyPort ? ProxyPort : proxyPort;
				ProxyUser = string.IsNullOrEmpty(proxyUser) ? ProxyUser : proxyUser;
				ProxyPassword = string.IsNullOrEmpty(proxyPassword) ? ProxyPassword : proxyPassword;
			}
		}
		
		/// <summary>
		/// Premise needs a server host only when autodiscover is off. Online needs a host, the
		/// token store in ServerUser and the password. Any other type returns false and leaves
		/// error as passed in.
		/// </summary>
		private bool CheckDeploymentParams(ref string error)
		{
			bool res = false;

			switch(DeploymentType)
			{
				case ExchangeConnectionManager.DeploymentTypes.Premise:
					if(false == autoDiscover && string.IsNullOrEmpty(serverHost))
					{
						error = Connections.InvalidServerHost;
					}
					else
					{
						res = true;
					}
					break;
				case ExchangeConnectionManager.DeploymentTypes.Online:
					if(string.IsNullOrEmpty(serverHost))
					{
						error = Connections.InvalidServerHost;
					}
					else if(string.IsNullOrEmpty(serverUser))
					{
						// For Online, ServerUser holds the token store, so the message depends on
						// whether that store is a file.
						error = TokenStoreType == Connections.TokenStoreTypeFile ? Connections.InvalidTokenFile : Connections.InvalidTokenConnectionString;
					}
					else if(string.IsNullOrEmpty(serverPassword))
					{
						error = Connections.InvalidTokenPwd;
					}
					else
					{
						res = true;
					}
					break;
			}

			return res;
		}

		private string NormalizeURL(string url)
		{
			string workText = url;

			if(false == workText.StartsWith("https://"))
			{
				workText = "https://" + workText;
			}

			if(false == workText.EndsWith("/"))
			{
				workText += "/";
			}

			return workText;
		}

		/// <summary>
		/// Lists only the direct children, paging in batches of DefaultBatchSize; when two children
		/// share a display name, the later one wins.
		/// </summary>
		private Hashtable GetFolders(FolderId folderId)
		{
			Hashtable folders = new Hashtable();
			int startIndex = 0;
			while(true)
			{
				FindFoldersResults findResults = service.FindFolders(folderId, new FolderView(Consts.DefaultBatchSize, startIndex));

				foreach(Folder folder in findResults)
				{
					folders[folder.DisplayName] = folder.Id;
				}

				if(false == findResults.MoreAvailable)
				{
					break;
				}
				startIndex = findResults.NextPageOffset.Value;
			}
			return folders;
		}

		private static EmailMessage GetEmailMessage(ExchangeService service, string uniqueID)
		{
			if(null == service)
			{
				throw new Exception(Connections.ErrNotConnected);
			}
			// Requests every property MailInfo and the MIME helpers read, so one bind serves all
			// of them.
			return EmailMessage.Bind(service, new ItemId(uniqueID), new PropertySet(
				BasePropertySet.IdOnly, 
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
				EmailMessageSchema.IsRead));
		}

		private void SendStream(Stream mainStream)
		{
			byte[] data = null;
			// The whole stream is buffered in memory because MimeContent takes a byte array.
			using(MemoryStream ms = new MemoryStream())
			{
				Utils.CopyStream(mainStream, ms);
				data = ms.ToArray();
			}

			EmailMessage email = new EmailMessage(service);
			email.IsRead = true;
			email.MimeContent = new MimeContent("UTF-8", data);

			ExtendedPropertyDefinition	extendedPropertyDefinition = new ExtendedPropertyDefinition(3591, MapiPropertyType.Integer);
			email.SetExtendedProperty(extendedPropertyDefinition, "7");
			// Sends the message and saves a copy in Sent Items.
			email.SendAndSaveCopy();
		}

		private ExchangeService CreateConnection()
		{
			ExchangeService service = null;

			string error = string.Empty;
			// Invalid settings throw before any service object exists, so a failed Connect leaves
			// nothing half configured.
			if(false == CheckDeploymentParams(ref error))
			{
				throw new Exception(error);
			}

			service = new ExchangeService();

			// This will change only in Premise when communicate with Exchange 2007
			service.GetType().BaseType.InvokeMember("requestedServerVersion", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.SetField, null, service, new object[] { ExchangeVersion.Exchange2010 });

			service.AcceptGzipEncoding = Compression;

			// Without this header Godaddy will refuse to accept requests
			service.UserAgent = "Microsoft Office/14.0 (Windows NT 6.1; Microsoft Outlook 14.0.7145; Pro)"; 

			// ServerTimeout is in seconds; the service expects milliseconds.
			service.Timeout = ServerTimeout * 1000;
			service.PreAuthenticate = true;

			if(false == string.IsNullOrEmpty(ImpersonatedUser))
			{
				// Requests run as the given SMTP address rather than as the signed-in user.
				service.ImpersonatedUserId = new ImpersonatedUserId(ConnectingIdType.SmtpAddress, ImpersonatedUser);
			}

			if(false == string.IsNullOrEmpty(ProxyHost))
			{
				WebProxy webProxy = new WebProxy(ProxyHost, ProxyPort);
				// With no proxy user, the proxy gets the process's default credentials.
				if(string.IsNullOrEmpty(ProxyUser))
				{
					webProxy.UseDefaultCredentials = true;
				}
				else
				{
					webProxy.Credentials = new NetworkCredential(ProxyUser, ProxyPassword);
				}
				service.WebProxy = webProxy;
			}

			switch(DeploymentType)
			{
				case ExchangeConnectionManager.DeploymentTypes.Premise:
					if(false == string.IsNullOrEmpty(ServerUser))
					{
						string user = ServerUser;
						// user is passed by reference and may come back changed; the returned
						// value is used as the domain of the credentials.
						string domain = Utils.GetDomainFromUser(ref user);
						service.Credentials = new WebCredentials(user, ServerPassword, domain);
					}

					if(AutoDiscover)
					{
						// ServerUser serves as the address for autodiscovery, and the callback
						// accepts a redirection only when its URL uses https.
						service.AutodiscoverUrl(ServerUser, delegate(string url)
						{
							bool result = false;

							Uri redirectionUri = new Uri(url);
							if(redirectionUri.Scheme == "https")
							{
								result = true;
							}

							return result;
						});
					}
					else
					{
						service.Url = new Uri(NormalizeURL(ServerHost));
					}
					break;
				case ExchangeConnectionManager.DeploymentTypes.Online:
					service.Url = new Uri(NormalizeURL(ServerHost));

					restConn = GetRestConnection(service.Url.GetLeftPart(UriPartial.Authority));
					restConn.TokenStoreType = TokenStoreType;
					restConn.TokenStore = ServerUser;
					restConn.TokenId = TokenId;
					restConn.TokenPassword = ServerPassword;
					restConn.Connect();

					// Replaces the service's internal header dictionary with an
					// AuthenticationHeader seeded from the current headers, so every request reads
					// a fresh Authorization value.
					service.GetType().BaseType.InvokeMember("httpHeaders", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.SetField, null, service, new object[] { new AuthenticationHeader(service.HttpHeaders, restConn) });
					break;
			}

			return service;
		}

		#region Juxta class
		/// <summary>
		/// On each enumeration, asks the REST authenticator to fill an empty request and copies the
		/// value of that request's first parameter into Authorization before handing out the
		/// entries.
		/// </summary>
		private sealed class AuthenticationHeader : Dictionary<string, string>, IDictionary<string, string>, ICollection<KeyValuePair<string, string>>, IEnumerable<KeyValuePair<string, string>>, IEnumerable
		{
			private Rest.Connection.Authenticator authenticator;

			public AuthenticationHeader(IDictionary<string, string> headers, Rest.Connection rc) : base(headers)
			{
				// The key exists from the start with an empty value until the first enumeration
				// fills it.
				Add("Authorization", string.Empty);

				var client = (RestClient)rc.GetService();
				authenticator = (Rest.Connection.Authenticator)client.Authenticator;
			}

			public new IEnumerator<KeyValuePair<string, string>> GetEnumerator()
			{
				RestRequest request = new RestRequest();
				authenticator.Authenticate(null, request);
				this["Authorization"] = (string)request.Parameters[0].Value;

				return base.GetEnumerator();
			}
		}
		#endregion

		private static string NormalizeFolder(string masterFolder)
		{
			// Lets callers use either separator, so "Inbox/Archive" becomes "Inbox\Archive".
			return masterFolder.Replace('/', '\\');
		}

		private void SplitFolder(string folderName, out string parentFolderID, out string topFolder)
		{
			// "A\B\C" gives parent "A\B" and name "C"; "C" and "\Inbox" give an empty parent,
			// which GetFolders resolves to the message root.
			string[] foldersList = NormalizeFolder(folderName).Split(new char[] { '\\' });
			parentFolderID = string.Empty;
			topFolder = foldersList[foldersList.Length - 1];
			if(foldersList.Length > 1)
			{
				for(int i = 0; i < foldersList.Length - 1; i++)
				{
					if(i > 0)
					{
						parentFolderID += "\\";
					}
					parentFolderID += foldersList[i];
				}
			}
		}
		
		internal static Connection GetRestConnection(string serverHost)
		{
			// The REST endpoint is the given authority plus "/api/v2.0/", with the rest of its
			// settings loaded from the ExchangeRcm XML.
			var rc = new Rest.Connection(true)
			{
				ServerHost = serverHost + "/api/v2.0/",
			};

			rc.InitConfigurationFromXml(Connections.ExchangeRcm);

			return rc;
		}
		#endregion
	}
}
