using System;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Security;

namespace WelreRio.Dynamics.Crm2011.OrganizationService
{
	/// <summary>
	/// Builds the WCF organization client on first use, like the discovery client. Settings changed
	/// afterwards take effect only once Dispose drops the client and the next call rebuilds it.
	/// </summary>
	public class OrganizationServiceClient : IDisposable
	{
		string m_deviceFolder;
		string m_url;
		string m_user;
		string m_pwd;
		int m_timeout;
		bool m_unsafeSharing;
		IWebProxy m_proxy;
		bool m_compression;
		string m_callerId;
		Version m_serviceVersion;
		string m_userAgent;
		OrganizationServiceClientWCF m_client;

		public OrganizationServiceClient()
		{
		}

		public OrganizationResponse Execute(OrganizationRequest request)
		{
			OrganizationServiceClientWCF client;
			OrganizationResponse response;

			// Same retry rules as the discovery client: an expired token, a timeout or a
			// retriable fault drops the client, and the next pass builds one with a fresh token.
			while(true)
			{
				try
				{
					lock(this)
					{
						client = _GetClient();
						if (client.IsValid())
						{
							response = client.Execute(request);
							break;
						}
					}
				}
				catch(MessageSecurityException ex)
				{
					if(!Utils.ShouldRetry(ex))
						throw;
				}
				catch(System.TimeoutException)
				{
					System.Threading.Thread.Sleep(30000);
				}
				catch(FaultException<OrganizationServiceFault> ex)
				{
					if (!Utils.ShouldRetry(ex.Detail.ErrorCode))
						throw;
				}

				Dispose();
			}
			return response;
		}

		public void Dispose()
		{
			lock(this)
			{
				if (m_client != null)
				{
					if(Compression)
						Utils.UnregisterWebRequestPrefix(Url);

					if (m_client.State == CommunicationState.Faulted)
						m_client.Abort();
					else
						m_client.Close();

					m_client = null;
				}
			}
		}

		public string DeviceFolder
		{
			get { return m_deviceFolder; }
			set { m_deviceFolder = value; }
		}

		public string Url
		{
			get { return m_url; }
			set { m_url = value; }
		}

		public string Username
		{
			get { return m_user; }
			set { m_user = value; }
		}

		public string Password
		{
			get { return m_pwd; }
			set { m_pwd = value; }
		}

		public int Timeout
		{
			get { return m_timeout; }
			set { m_timeout = value; }
		}

		public bool UnsafeAuthenticatedConnectionSharing
		{
			get { return m_unsafeSharing; }
			set { m_unsafeSharing = value; }
		}

		public IWebProxy Proxy
		{
			get { return m_proxy; }
			set { m_proxy = value; }
		}

		public bool Compression
		{
			get { return m_compression; }
			set { m_compression = value; }
		}

		public string CallerId
		{
			get { return m_callerId; }
			set
			{
				m_callerId = value;
				if (m_client != null)
					m_client.CallerId = value;
			}
		}

		public Version ServiceVersion
		{
			get { return m_serviceVersion; }
			set { m_serviceVersion = value; }
		}

		public string UserAgent
		{
			get { return m_userAgent; }
			set { m_userAgent = value; }
		}

		private OrganizationServiceClientWCF _GetClient()
		{
			if(m_client == null)
			{
				OrganizationServiceClientWCF client = new OrganizationServiceClientWCF(DeviceFolder, Url);
				client.ClientCredentials.UserName.UserName = Username;
				client.ClientCredentials.UserName.Password = Password;
				if (Timeout > 0)
					client.Timeout = Timeout;
				client.UnsafeAuthenticatedConnectionSharing = UnsafeAuthenticatedConnectionSharing;
				client.Proxy = Proxy;
				client.CallerId = CallerId;
				if (ServiceVersion != null)
					client.ServiceVersion = ServiceVersion;
				client.UserAgent = UserAgent;

				if(Compression)
					WebRequest.RegisterPrefix(Url, new DecompressWebRequest());

				m_client = client;
			}

			return m_client;
		}
	}
}
