/*
 * Puts a retrying wrapper around a WCF discovery client. DiscoveryServiceClient holds the
 * connection settings and lazily builds one DiscoveryServiceClientWCF. When that client creates
 * its channel, it gets a token from its TokenProxy, takes the address and binding the proxy
 * dictates, and picks the kind of channel by authentication mode. A message inspector adds the
 * bearer token, when there is one, as an Authorization header on every request. Execute runs calls
 * under a lock on the wrapper; on a retryable fault or an expired token it drops the cached
 * client, and the next pass rebuilds it with a fresh token.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Security;
using System.ServiceModel.Security.Tokens;
using Microsoft.IdentityModel.Protocols.WSTrust;
using Microsoft.IdentityModel.Protocols.WSTrust.Bindings;
using WelreRio.Dynamics.Crm2011;
using DiscoveryServiceFault = WelreRio.Dynamics.Crm2011.OrganizationService.DiscoveryServiceFault;

namespace WelreRio.Dynamics.Crm2011.DiscoveryService
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class DiscoveryServiceClientWCF : _DiscoveryServiceClient
	{
		TokenProxy m_tokenPrx;
		IWebProxy m_proxy;
		bool m_unsafeSharing;
		int m_timeout;
		/// <summary>
		/// Token returned by the last CreateChannel. It is null until the first channel is built,
		/// and IsValid treats null as valid.
		/// </summary>
		System.IdentityModel.Tokens.SecurityToken m_token;

		public DiscoveryServiceClientWCF(string deviceTokenFolder, string remoteAddress)
			: base(
				new WindowsWSTrustBinding(SecurityMode.Transport),
				new EndpointAddress(new Uri(remoteAddress))
			)
		{
			m_tokenPrx = new TokenProxy(false);
			m_tokenPrx.DeviceFolder = deviceTokenFolder;

			// Seeds Timeout from the placeholder binding's default send timeout. If the wrapper
			// leaves Timeout at zero, CreateChannel copies this default onto the replacement
			// binding.
			Timeout = (int)Endpoint.Binding.SendTimeout.TotalMilliseconds;
			Endpoint.Behaviors.Add(new InspectorBehavior(new MessageInspector.Handler(_RequestHandler)));
		}

		public bool IsValid()
		{
			return m_token == null || !TokenProxy.IsTokenExpired(m_token);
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

		protected override IDiscoveryService CreateChannel()
		{
			IDiscoveryService channel = null;

			m_tokenPrx.ServiceUrl = Endpoint.Address.Uri.ToString();
			m_tokenPrx.User = ClientCredentials.UserName.UserName;
			m_tokenPrx.Password = ClientCredentials.UserName.Password;

			m_token = m_tokenPrx.GetToken();
			Endpoint.Address = m_tokenPrx.GetEndpointAddress();


			// The binding is replaced only while it is still the constructor's placeholder
			// WindowsWSTrustBinding, so a later CreateChannel keeps the CustomBinding and its
			// transport settings.
			if(Endpoint.Binding is WindowsWSTrustBinding)
			{
				Endpoint.Binding = Utils.GetBinding(m_tokenPrx);
			}

			Endpoint.Binding.SendTimeout = TimeSpan.FromMilliseconds(Timeout);
			if(Proxy != null || UnsafeAuthenticatedConnectionSharing)
			{
				// The cast holds because Utils.GetBinding returns a CustomBinding.
				CustomBinding binding = (CustomBinding)Endpoint.Binding;
				HttpTransportBindingElement httpTransport = binding.Elements.Find<HttpTransportBindingElement>();

				Utils.SetProperty(httpTransport, "Proxy", Proxy);
				httpTransport.UnsafeConnectionNtlmAuthentication = UnsafeAuthenticatedConnectionSharing;

				// These values are cleared once they are on the transport, so later channel
				// creations skip this block and leave the transport as it is.
				m_proxy = null;
				m_unsafeSharing = false;
			}

			if (m_tokenPrx.Authenticate == "ActiveDirectory")
			{
				Utils.SetupWindowsCredentials(ClientCredentials);
				channel = base.CreateChannel();
			}
			else
			{
				// With a bearer token the plain channel is enough, because _RequestHandler sends
				// the token in the Authorization header. Without one, the channel is bound to the
				// issued token from GetToken.
				if (!string.IsNullOrEmpty(m_tokenPrx.GetBearerToken()))
					channel = base.CreateChannel();
				else
				{
					ChannelFactoryOperations.ConfigureChannelFactory<IDiscoveryService>(ChannelFactory);
					channel = ChannelFactoryOperations.CreateChannelWithIssuedToken<IDiscoveryService>(ChannelFactory, m_token);
				}
			}

			return channel;
		}

		private void _RequestHandler(System.ServiceModel.Channels.Message request)
		{
			HttpRequestMessageProperty httpReq = new HttpRequestMessageProperty();
			string token = m_tokenPrx.GetBearerToken();
			if (!string.IsNullOrEmpty(token))
			{
				httpReq.Headers.Add(
					System.Net.HttpRequestHeader.Authorization,
					token);
			}

			request.Properties.Add(HttpRequestMessageProperty.Name, httpReq);
		}
	}

	public class DiscoveryServiceClient : IDisposable
	{
		string m_deviceFolder;
		string m_url;
		string m_user;
		string m_pwd;
		int m_timeout;
		bool m_unsafeSharing;
		IWebProxy m_proxy;
		bool m_compression;
		DiscoveryServiceClientWCF m_client;

		public DiscoveryServiceClient()
		{
		}

		public DiscoveryResponse Execute(DiscoveryRequest request)
		{
			DiscoveryServiceClientWCF client;
			DiscoveryResponse response;

			while(true)
			{
				try
				{
					lock(this)
					{
						client = _GetClient();
						// An expired token leaves the lock with no response. The Dispose below
						// then drops the client, and the next pass builds one that fetches a new
						// token.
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
					// A timeout waits 30 seconds, then retries with a fresh client; the number of
					// attempts is not limited.
					System.Threading.Thread.Sleep(30000);
				}
				catch(FaultException<DiscoveryServiceFault> ex)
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
					// Removing the prefix lets the next _GetClient register a new decompressing
					// creator, because WebRequest.RegisterPrefix does not replace an entry that
					// already exists for the same prefix.
					if(Compression)
						Utils.UnregisterWebRequestPrefix(Url);

					// Close throws on a faulted communication object, so a faulted client is
					// aborted instead.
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

		private DiscoveryServiceClientWCF _GetClient()
		{
			if(m_client == null)
			{
				DiscoveryServiceClientWCF client = new DiscoveryServiceClientWCF(DeviceFolder, Url);
				client.ClientCredentials.UserName.UserName = Username;
				client.ClientCredentials.UserName.Password = Password;
				// A zero or negative Timeout keeps the value the WCF client took from its binding.
				if (Timeout > 0)
					client.Timeout = Timeout;
				client.UnsafeAuthenticatedConnectionSharing = UnsafeAuthenticatedConnectionSharing;
				client.Proxy = Proxy;

				// The registration is keyed by the full service URL, so only requests whose URI
				// starts with it are decompressed.
				if(Compression)
					WebRequest.RegisterPrefix(Url, new DecompressWebRequest());

				m_client = client;
			}

			return m_client;
		}
	}
}
