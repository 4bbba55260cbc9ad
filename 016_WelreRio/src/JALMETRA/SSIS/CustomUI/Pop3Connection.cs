#if STANDALONE
namespace JALMETRA.SSIS.CustomUI
#else
namespace WelreRio.SqlServer.SSIS
#endif
{
	using System;
	using System.Diagnostics;
	using System.Xml;

	using Microsoft.SqlServer.Dts.Runtime;

	using Rebex.Mime;
	using Rebex.Net;
	using Rebex.Mail;
	using System.Collections;

	/// <summary>
	/// Implementation of POP3 connection
	/// </summary>
	internal sealed class Pop3Connection : BaseConnection, IMailClient, IPop3Connection
	{
		#region MailInfo

		private sealed class MailInfo : IMailInfo
		{
			private Pop3 m_pop3;

			private int m_sequenceNumber = -1;
			private string m_id = string.Empty;
			private Pop3MessageInfo m_pop3MessageInfo;
			private long m_size = -1;
			private IDictionary m_headers;
			private MailMessage m_mailMessage;

			public MailInfo(Rebex.Net.Pop3 pop3)
			{
				m_pop3 = pop3;
			}

			public string ID
			{
				set
				{
					m_id = value;
				}
				get
				{
					return m_id;
				}
			}

			public DateTime Date
			{
				get
				{
					return SentDate;
				}
			}

			public DateTime SentDate
			{
				get
				{
					return GetMailInfo().Date.LocalTime;
				}
			}

			public DateTime ReceivedDate
			{
				get
				{
					Pop3MessageInfo mailInfo = GetMailInfo();
					return mailInfo.ReceivedDate == null ? DateTime.MinValue : mailInfo.ReceivedDate.LocalTime;
				}
			}

			public long Size
			{
			    set
			    {
			        m_size = value;
			    }
				get
				{
					return m_size;
				}
			}

			public string From
			{
				get
				{
					return GetMailInfo().From.ToString();
				}
			}

			public string To
			{
				get
				{
					return GetMailInfo().To.ToString();
				}
			}

			public string CC
			{
				get
				{
					return GetMailInfo().CC.ToString();
				}
			}

			public string ReplyTo
			{
				get
				{
					return GetMailInfo().ReplyTo.ToString();
				}
			}

			public string Subject
			{
				get
				{
					return GetMailInfo().Subject;
				}
			}

			public string BodyText
			{
				get
				{
					return GetMailMessage().BodyText;
				}
			}

			public string BodyHtml
			{
				get
				{
					return GetMailMessage().BodyHtml;
				}
			}

			public bool HasAttachments
			{
				get
				{
					MailMessage msg = GetMailMessage();
					return msg.Attachments.Count > 0 || msg.Resources.Count > 0;
				}
			}

			public IDictionary Headers
			{
				get
				{
					if (m_headers == null)
					{
						Pop3MessageInfo info = GetMailInfo();
						Hashtable retval = new Hashtable();
						foreach (MimeHeader mh in info.Headers)
							retval[mh.Name] = mh.Raw;
						m_headers = retval;
					}
					return m_headers;
				}
			}

			public string[] Attachments
			{
				get
				{
					return (string[])MailUtils.GetAttachmentsName(GetMailMessage()).ToArray(typeof(string));
				}
			}

			public void GetAttachments(string directoryName, bool withInlineAttachments)
			{
				MailUtils.GetAttachments(GetMailMessage(), directoryName, withInlineAttachments);
			}

			public int SequenceNumber
			{
				get
				{
					return m_sequenceNumber;
				}
				set
				{
					m_sequenceNumber = value;
				}
			}

			private Pop3MessageInfo GetMailInfo()
			{
				lock (m_pop3)
				{
					if (m_pop3MessageInfo == null)
						m_pop3MessageInfo = m_pop3.GetMessageInfo(SequenceNumber, Pop3ListFields.FullHeaders);
				}
				return m_pop3MessageInfo;
			}

			private MailMessage GetMailMessage()
			{
				lock (m_pop3)
				{
					if (m_mailMessage == null)
						m_mailMessage = m_pop3.GetMailMessage(SequenceNumber);
				}
				return m_mailMessage;
			}
		}


		#endregion

		#region Constants

		static class Consts
		{
			public const int DefaultServerTimeout = 100;
			public const int DefaultProxyPort = 0;
		}
		#endregion

		#region Fields

		private Pop3ConnectionManager.ConnectionTypes m_connectionType = Pop3ConnectionManager.ConnectionTypes.ExplicitSSL;
		private string m_serverHost = string.Empty;
		private int m_serverPort = 110;
		private string m_serverUser = string.Empty;
		private string m_serverPassword = string.Empty;
		private int m_serverTimeout = Pop3Connection.Consts.DefaultServerTimeout;
		private Pop3ConnectionManager.AuthenticationTypes m_authenticationType;
		private string m_logFile = string.Empty;
		private Pop3 m_pop3;


		private string m_proxyHost = string.Empty;
		private int m_proxyPort = Pop3Connection.Consts.DefaultProxyPort;
		private string m_proxyUser = string.Empty;
		private string m_proxyPassword = string.Empty;

		internal string m_connectionString = string.Empty;

		#endregion

		#region Constructors

		public Pop3Connection()
		{
		}

		#endregion

		#region Methods

		#region IMailClient Members

		public void GetMail(IMailInfo mi, string fileName)
		{
			lock (m_pop3)
			{
				m_pop3.GetMessage(ToMailInfo(mi).SequenceNumber,
					fileName
					);
			}
		}

		public object GetMailStream(IMailInfo mi)
		{
			PipeStream ps = new PipeStream();
			lock (m_pop3)
			{
				m_pop3.GetMessage(ToMailInfo(mi).SequenceNumber, ps);
			}
			ps.Flush();
			return ps;
		}

		public void DeleteMail(IMailInfo mi)
		{
			lock (m_pop3)
			{
				m_pop3.Delete(ToMailInfo(mi).SequenceNumber);
			}
		}

		public IMailInfo[] GetMails(string whereClause)
		{
			ArrayList l = new ArrayList();
			Ciloci.Flee.IGenericExpression<bool> expression = null;
			if (!string.IsNullOrEmpty(whereClause))
				expression = Utils.GetFLEEContext(new MailInfo(null)).CompileGeneric<bool>(whereClause);

			Rebex.Net.Pop3MessageCollection messages = null;
			lock (m_pop3)
			{
				messages = m_pop3.GetMessageList();
			}

			foreach (Rebex.Net.Pop3MessageInfo message in messages)
			{
				MailInfo mi = new MailInfo(m_pop3);
				mi.SequenceNumber = message.SequenceNumber;
				mi.ID = message.UniqueId;
				mi.Size = message.Length;
				bool o = true;
				if (expression != null)
				{
					expression.Owner = mi;
					o = expression.Evaluate();
				}
				if (o)
					l.Add(mi);	
			}
			return (IMailInfo[])l.ToArray(typeof(IMailInfo));
		}

		public void SendMail(string fileName)
		{
			throw new NotSupportedException();
		}

		public void SendStream(object stream)
		{
			throw new NotSupportedException();
		}

		public void CopyMail(IMailInfo mi, string folder)
		{
			throw new NotSupportedException();
		}

		public void MoveMail(IMailInfo mi, string folder)
		{
			throw new NotSupportedException();
		}

		public void CreateFolder(string folder)
		{
			throw new NotSupportedException();
		}

		public void DeleteFolder(string folder)
		{
			throw new NotSupportedException();
		}

		public string[] GetFolders(string folder)
		{
			throw new NotSupportedException();
		}

		public IMailInfo GetMailInfo(string path)
		{
			throw new NotSupportedException();
		}

		public void SetMailSeen(IMailInfo mi, bool seen)
		{
			throw new NotSupportedException();
		}

		#endregion

		#region BaseConnection Members

		public override object Connect()
		{
			lock (this)
			{
				if (!this.IsConnected())
					m_pop3 = GetPop3();
				return this;
			}
		}


		public override void Dispose()
		{
			lock (this)
			{
				if (IsConnected())
				{
					m_pop3.Disconnect();
					m_pop3.Dispose();
					if (m_pop3.LogWriter != null)
					{
						((IDisposable)m_pop3.LogWriter).Dispose();
						m_pop3.LogWriter = null;
					}
					m_pop3 = null;
				}
			}
		}

		public bool IsConnected()
		{
			return m_pop3 != null;
		}

		#endregion

		#region IPop3Connection Members

		int IPop3Connection.ConnectionType
		{
			get
			{
				return (int)m_connectionType;
			}
			set
			{
				m_connectionType = (Pop3ConnectionManager.ConnectionTypes)value;
			}
		}

		public string ServerHost
		{
			get
			{
				return m_serverHost;
			}
			set
			{
				m_serverHost = value;
			}
		}

		public int ServerPort
		{
			get
			{
				return m_serverPort;
			}
			set
			{
				m_serverPort = value;
			}
		}

		public string ServerUser
		{
			get
			{
				return m_serverUser;
			}
			set
			{
				m_serverUser = value;
			}
		}

		public string ServerPassword
		{
			get
			{
				return m_serverPassword;
			}
			set
			{
				m_serverPassword = value;
			}
		}

		public int ServerTimeout
		{
			get
			{
				return m_serverTimeout;
			}
			set
			{
				m_serverTimeout = value;
			}
		}

		int IPop3Connection.AuthenticationType
		{
			get
			{
				return (int)m_authenticationType;
			}
			set
			{
				m_authenticationType = (Pop3ConnectionManager.AuthenticationTypes)value;
			}
		}

		string IPop3Connection.LogFile
		{
			get
			{
				return m_logFile;
			}
			set
			{
				m_logFile = value;
			}
		}

		public string ProxyHost
		{
			get
			{
				return m_proxyHost;
			}
			set
			{
				m_proxyHost = value;
			}
		}

		public int ProxyPort
		{
			get
			{
				return m_proxyPort;
			}
			set
			{
				m_proxyPort = value;
			}
		}

		public string ProxyUser
		{
			get
			{
				return m_proxyUser;
			}
			set
			{
				m_proxyUser = value;
			}
		}

		public string ProxyPassword
		{
			get
			{
				return m_proxyPassword;
			}
			set
			{
				m_proxyPassword = value;
			}
		}
		#endregion

		#endregion

		#region Properties

		public string ConnectionString
		{
			get
			{
				// write all properties to a connection string
				string s = string.Concat(
					"ConnectionType=", this.ConnectionType,
					";ServerHost=", this.ServerHost,
					";ServerPort=", this.ServerPort,
					";ServerUser=", this.ServerUser);
				s += ";ServerTimeout=" + this.ServerTimeout + ";AuthenticationType=" + this.AuthenticationType +
					";LogFile=" + this.LogFile;

				s += ";RetainSameConnection=" + this.RetainSameConnection;

				s += ";ProxyHost=" + this.ProxyHost + ";ProxyPort=" + this.ProxyPort + ";ProxyUser=" +
					this.ProxyUser;

				m_connectionString =  s + ";ServerPassword=" + this.ServerPassword + ";ProxyPassword=" + this.ProxyPassword;

				return (s);
			}
			set
			{
				m_connectionString = value;
				if (m_connectionString == null)
					m_connectionString = string.Empty;
				SetParameters(Pop3ConnectionManager.ConnectionTypes.Unsecure, string.Empty, 110, string.Empty,
					string.Empty, Pop3Connection.Consts.DefaultServerTimeout, Pop3ConnectionManager.AuthenticationTypes.Auto, string.Empty, true, string.Empty, Pop3Connection.Consts.DefaultProxyPort, string.Empty, string.Empty);
			}
		}

		public Pop3ConnectionManager.ConnectionTypes ConnectionType
		{
			get
			{
				return m_connectionType;
			}
			set
			{
				m_connectionType = value;
			}
		}

		public Pop3ConnectionManager.AuthenticationTypes AuthenticationType
		{
			get
			{
				return m_authenticationType;
			}
			set
			{
				m_authenticationType = value;
			}
		}

		public string LogFile
		{
			get
			{
				return m_logFile;
			}
			set
			{
				m_logFile = value;
			}
		}
		#endregion

		#region Helpers

		/// <summary>
		/// Sets connection object parameters
		/// </summary>
		/// <param name="connectionTypeStorage"></param>
		/// <param name="serverHostStorage"></param>
		/// <param name="serverPortStorage"></param>
		/// <param name="serverUserStorage"></param>
		/// <param name="serverPasswordStorage"></param>
		/// <param name="serverTimeoutStorage"></param>
		/// <param name="authenticationTypeStorage"></param>
		/// <param name="logFileStorage"></param>
		/// <param name="retainSameConnectionStorage"></param>
		/// <param name="proxyHostStorage"></param>
		/// <param name="proxyPortStorage"></param>
		/// <param name="proxyUserStorage"></param>
		/// <param name="proxyPasswordStorage"></param>
		private void SetParameters(Pop3ConnectionManager.ConnectionTypes connectionTypeStorage,
			string serverHostStorage,
			int serverPortStorage,
			string serverUserStorage,
			string serverPasswordStorage,
			int serverTimeoutStorage,
			Pop3ConnectionManager.AuthenticationTypes authenticationTypeStorage,
			string logFileStorage,
			bool retainSameConnectionStorage,
			string proxyHostStorage,
			int proxyPortStorage,
			string proxyUserStorage,
			string proxyPasswordStorage)
		{
			if (!string.IsNullOrEmpty(m_connectionString))
			{
				// get values from connection string
				this.ConnectionType = (Pop3ConnectionManager.ConnectionTypes)Enum.Parse(typeof(Pop3ConnectionManager.ConnectionTypes), Utils.GetParameter(m_connectionString, "ConnectionType", this.ConnectionType));
				this.ServerHost = Utils.GetParameter(m_connectionString, "ServerHost", this.ServerHost);
				this.ServerPort = Convert.ToInt32(Utils.GetParameter(m_connectionString, "ServerPort", this.ServerPort));
				this.ServerUser = Utils.GetParameter(m_connectionString, "ServerUser", this.ServerUser);
				this.ServerPassword = Utils.GetParameter(m_connectionString, "ServerPassword", this.ServerPassword);
				this.ServerTimeout = Convert.ToInt32(Utils.GetParameter(m_connectionString, "ServerTimeout", this.ServerTimeout));
				this.AuthenticationType =
					(Pop3ConnectionManager.AuthenticationTypes)Enum.Parse(typeof(Pop3ConnectionManager.AuthenticationTypes), Utils.GetParameter(m_connectionString, "AuthenticationType", this.AuthenticationType));
				this.LogFile = Utils.GetParameter(m_connectionString, "LogFile", this.LogFile);

				this.RetainSameConnection = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "RetainSameConnection", this.RetainSameConnection));

				this.ProxyHost = Utils.GetParameter(m_connectionString, "ProxyHost", this.ProxyHost);
				this.ProxyPort = Convert.ToInt32(Utils.GetParameter(m_connectionString, "ProxyPort", this.ProxyPort));
				this.ProxyUser = Utils.GetParameter(m_connectionString, "ProxyUser", this.ProxyUser);
				this.ProxyPassword = Utils.GetParameter(m_connectionString, "ProxyPassword", this.ProxyPassword);
			}
			else
			{
				this.ConnectionType = connectionTypeStorage == Pop3ConnectionManager.ConnectionTypes.Unsecure ? this.ConnectionType : connectionTypeStorage;
				this.ServerHost = string.IsNullOrEmpty(serverHostStorage) ? this.ServerHost : serverHostStorage;
				this.ServerPort = serverPortStorage == 110 ? this.ServerPort : serverPortStorage;
				this.ServerUser = string.IsNullOrEmpty(serverUserStorage) ? this.ServerUser : serverUserStorage;
				this.ServerPassword = string.IsNullOrEmpty(serverPasswordStorage) ? this.ServerPassword : serverPasswordStorage;
				this.ServerTimeout = serverTimeoutStorage == 100 ? this.ServerTimeout : serverTimeoutStorage;
				this.AuthenticationType = authenticationTypeStorage == Pop3ConnectionManager.AuthenticationTypes.Auto
					? this.AuthenticationType
					: authenticationTypeStorage;
				this.LogFile = string.IsNullOrEmpty(logFileStorage) ? this.LogFile : logFileStorage;

				this.RetainSameConnection = retainSameConnectionStorage ? this.RetainSameConnection : retainSameConnectionStorage;

				this.ProxyHost = string.IsNullOrEmpty(proxyHostStorage) ? this.ProxyHost : proxyHostStorage;
				this.ProxyPort = proxyPortStorage == 0 ? this.ProxyPort : proxyPortStorage;
				this.ProxyUser = string.IsNullOrEmpty(proxyUserStorage) ? this.ProxyUser : proxyUserStorage;
				this.ProxyPassword = string.IsNullOrEmpty(proxyPasswordStorage) ? this.ProxyPassword : proxyPasswordStorage;
			}
		}

		/// <summary>
		/// Checks mandatory parameters
		/// </summary>
		/// <returns></returns>
		private bool CheckMandatoryParameters(ref string error)
		{
			bool result = false;
			if (string.IsNullOrEmpty(this.ServerHost))
			{
				error = Res.Connections.InvalidServerHost;
				return result;
			}
			result = true;
			return result;
		}

		/// <summary>
		/// Checks if mail info is native
		/// </summary>
		/// <param name="mailInfo">Info object of the mail message</param>
		/// <returns>Mail info object</returns>
		private MailInfo ToMailInfo(IMailInfo mailInfo)
		{
			MailInfo tempInfo = mailInfo as MailInfo;

			if (!(mailInfo is MailInfo))
				throw new ArgumentException(Res.Connections.InvalidPop3MailInfo, "mailInfo");
			return tempInfo;
		}

		/// <summary>
		/// Returns initialized POP3 session
		/// </summary>
		/// <returns>Initialized POP3 session</returns>
		private Pop3 GetPop3()
		{
			// create POP3 client
			Pop3 pop3 = new Pop3();
			string error = string.Empty;
			// check parameters
			if (!CheckMandatoryParameters(ref error))
				throw new Exception(error);

			// set timeout
			pop3.Timeout = ServerTimeout * 1000;

			// set proxy
			if (!string.IsNullOrEmpty(ProxyHost))
			{
				System.Net.NetworkCredential netCredential = null;
				if (!string.IsNullOrEmpty(ProxyUser))
					netCredential = new System.Net.NetworkCredential(ProxyUser, ProxyPassword);
				pop3.Proxy = new Proxy
				{
					ProxyType = ProxyType.HttpConnect,
					AuthenticationMethod = ProxyAuthentication.Basic,
					Host = ProxyHost,
					Port = ProxyPort,
					Credentials = netCredential
				};
			}

			// set ssl version
			SslMode sslMode = SslMode.None;
			switch (ConnectionType)
			{
				case Pop3ConnectionManager.ConnectionTypes.ExplicitSSL:

					pop3.Settings.SslAllowedVersions = TlsVersion.SSL30 | TlsVersion.TLS10 | TlsVersion.TLS11 | TlsVersion.TLS12 | TlsVersion.TLS13;
					sslMode = SslMode.Explicit;
					goto case Pop3ConnectionManager.ConnectionTypes.Unsecure;
				case Pop3ConnectionManager.ConnectionTypes.ImplicitSSL:
					pop3.Settings.SslAllowedVersions = TlsVersion.SSL30 | TlsVersion.TLS10 | TlsVersion.TLS11 | TlsVersion.TLS12 | TlsVersion.TLS13;
					sslMode = SslMode.Implicit;
					goto case Pop3ConnectionManager.ConnectionTypes.Unsecure;
				case Pop3ConnectionManager.ConnectionTypes.ExplicitTLS:
					pop3.Settings.SslAllowedVersions = TlsVersion.TLS10 | TlsVersion.TLS11 | TlsVersion.TLS12 | TlsVersion.TLS13;
					sslMode = SslMode.Explicit;
					goto case Pop3ConnectionManager.ConnectionTypes.Unsecure;
				case Pop3ConnectionManager.ConnectionTypes.ImplicitTLS:
					pop3.Settings.SslAllowedVersions = TlsVersion.TLS10 | TlsVersion.TLS11 | TlsVersion.TLS12 | TlsVersion.TLS13;
					sslMode = SslMode.Implicit;
					goto case Pop3ConnectionManager.ConnectionTypes.Unsecure;

				case Pop3ConnectionManager.ConnectionTypes.Unsecure:
					// set authentication
					Pop3Authentication pop3Authentication = Pop3Authentication.Auto;
					switch (AuthenticationType)
					{
						case Pop3ConnectionManager.AuthenticationTypes.Plain:
							pop3Authentication = Pop3Authentication.Plain;
							goto case Pop3ConnectionManager.AuthenticationTypes.Auto;
						case Pop3ConnectionManager.AuthenticationTypes.DigestMD5:
							pop3Authentication = Pop3Authentication.DigestMD5;
							goto case Pop3ConnectionManager.AuthenticationTypes.Auto;
						case Pop3ConnectionManager.AuthenticationTypes.CramMD5:
							pop3Authentication = Pop3Authentication.CramMD5;
							goto case Pop3ConnectionManager.AuthenticationTypes.Auto;
						case Pop3ConnectionManager.AuthenticationTypes.Login:
							pop3Authentication = Pop3Authentication.Login;
							goto case Pop3ConnectionManager.AuthenticationTypes.Auto;
						case Pop3ConnectionManager.AuthenticationTypes.ClearText:
							pop3Authentication = Pop3Authentication.ClearText;
							goto case Pop3ConnectionManager.AuthenticationTypes.Auto;
						case Pop3ConnectionManager.AuthenticationTypes.APop:
							pop3Authentication = Pop3Authentication.APop;
							goto case Pop3ConnectionManager.AuthenticationTypes.Auto;
						case Pop3ConnectionManager.AuthenticationTypes.Ntlm:
							pop3Authentication = Pop3Authentication.Ntlm;
							goto case Pop3ConnectionManager.AuthenticationTypes.Auto;
						case Pop3ConnectionManager.AuthenticationTypes.GssApi:
							pop3Authentication = Pop3Authentication.Gssapi;
							goto case Pop3ConnectionManager.AuthenticationTypes.Auto;
						case Pop3ConnectionManager.AuthenticationTypes.Auto:

							// create log file
							try
							{
								if (!string.IsNullOrEmpty(LogFile))
									pop3.LogWriter = new Rebex.FileLogWriter(LogFile, Rebex.LogLevel.Debug);

								// connect and log in
								pop3.Connect(ServerHost, ServerPort, sslMode);
								if (string.IsNullOrEmpty(ServerUser))
									pop3.Login(pop3Authentication);
								else
									pop3.Login(ServerUser, ServerPassword, pop3Authentication);
							}
							catch
							{
								pop3.Dispose();
								if (pop3.LogWriter != null)
								{
									((IDisposable)pop3.LogWriter).Dispose();
									pop3.LogWriter = null;
								}
								throw;
							}
							return pop3;

						default:
							throw new Exception(Res.Connections.Pop3InvalidAuthenticationType);
					}

				default:
					throw new Exception(Res.Connections.Pop3InvalidConnectionType);
			}
		}
		#endregion
	}
}
