/*
 * Builds the WCF channel to the organization service the same way as the discovery client, then
 * adds what organization calls need. Each operation's serializer gets an unlimited object graph,
 * and each message gets extra headers. CreateChannel fills the TokenProxy from the endpoint and
 * credentials, fetches a token, and replaces the address and binding. It then applies timeout,
 * proxy and serializer settings and picks the kind of channel by authentication mode. The handler
 * attached in the constructor runs once per message and adds the bearer token, CallerId,
 * SdkClientVersion and User-Agent where they are set.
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

namespace WelreRio.Dynamics.Crm2011.OrganizationService
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class OrganizationServiceClientWCF : _OrganizationServiceClient
	{
		TokenProxy m_tokenPrx;
		IWebProxy m_proxy;
		int m_timeout;
		bool m_unsafeSharing;
		string m_callerId;
		/// <summary>
		/// Token from the last CreateChannel. It is null until then, and IsValid counts null as
		/// valid.
		/// </summary>
		System.IdentityModel.Tokens.SecurityToken m_token;
		string m_userAgent;

		public OrganizationServiceClientWCF(string deviceTokenFolder, string remoteAddress)
			: base(
				// LiveID/ADFS claims federation provider 
				new WindowsWSTrustBinding(SecurityMode.Transport),

				// Online API endpoint
				new EndpointAddress(new Uri(remoteAddress))
			)
		{
			m_tokenPrx = new TokenProxy(true);
			m_tokenPrx.DeviceFolder = deviceTokenFolder;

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

		public string CallerId
		{
			get { return m_callerId; }
			set { m_callerId = value; }
		}

		public string SdkClientVersion
		{
			// This value is fixed and non-empty, so _RequestHandler adds the SdkClientVersion
			// header to every message.
			get { return "9.0"; }
		}

		public Version ServiceVersion
		{
			get { return m_tokenPrx.ServiceVersion; }
			// Reads and writes the TokenProxy's value; this client keeps no copy of its own.
			set { m_tokenPrx.ServiceVersion = value; }
		}

		public string UserAgent
		{
			get { return m_userAgent; }
			set { m_userAgent = value; }
		}

		protected override IOrganizationService CreateChannel()
		{
			IOrganizationService channel = null;

			m_tokenPrx.ServiceUrl = Endpoint.Address.Uri.ToString();
			m_tokenPrx.User = ClientCredentials.UserName.UserName;
			m_tokenPrx.Password = ClientCredentials.UserName.Password;

			m_token = m_tokenPrx.GetToken();
			Endpoint.Address = m_tokenPrx.GetEndpointAddress();

			// Only the constructor's placeholder binding is replaced, so a second CreateChannel
			// keeps the CustomBinding built by Utils.GetBinding.
			if(Endpoint.Binding is WindowsWSTrustBinding)
			{
				Endpoint.Binding = Utils.GetBinding(m_tokenPrx);
			}

			Endpoint.Binding.SendTimeout = TimeSpan.FromMilliseconds(Timeout);
			if (Proxy != null || UnsafeAuthenticatedConnectionSharing)
			{
				CustomBinding binding = (CustomBinding)Endpoint.Binding;
				HttpTransportBindingElement httpTransport = binding.Elements.Find<HttpTransportBindingElement>();

				Utils.SetProperty(httpTransport, "Proxy", Proxy);
				httpTransport.UnsafeConnectionNtlmAuthentication = UnsafeAuthenticatedConnectionSharing;

				// Cleared once applied to the transport, so later channel creations leave the
				// transport unchanged.
				m_proxy = null;
				m_unsafeSharing = false;
			}

			// enable big queries (before the channel is created: the factory applies behaviors when it opens)
			foreach (OperationDescription operationDescription in this.Endpoint.Contract.Operations)
			{
				DataContractSerializerOperationBehavior serializerBehavior =
					operationDescription.Behaviors.Find<DataContractSerializerOperationBehavior>()
						as DataContractSerializerOperationBehavior;
				if (serializerBehavior != null)
				{
					// Int32.MaxValue lifts the serializer's limit on how many objects one message
					// may hold.
					serializerBehavior.MaxItemsInObjectGraph = Int32.MaxValue;
				}
			}

			if (m_tokenPrx.Authenticate == "ActiveDirectory")
			{
				Utils.SetupWindowsCredentials(ClientCredentials);
				channel = base.CreateChannel();
			}
			else
			{
				// A bearer token is sent by _RequestHandler, so the plain channel is enough.
				// Without one, the channel carries the issued token from GetToken.
				if (!string.IsNullOrEmpty(m_tokenPrx.GetBearerToken()))
					channel = base.CreateChannel();
				else
				{
					ChannelFactoryOperations.ConfigureChannelFactory<IOrganizationService>(ChannelFactory);
					channel = ChannelFactoryOperations.CreateChannelWithIssuedToken<IOrganizationService>(ChannelFactory, m_token);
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

			// add caller id (impersonation) and client version
			// http://msdn.microsoft.com/en-us/library/gg328268.aspx
			if (!string.IsNullOrEmpty(CallerId))
			{
				// CallerId goes into the message as a SOAP header, while the token and User-Agent
				// go into HTTP headers.
				request.Headers.Add(
					MessageHeader.CreateHeader("CallerId", "http://schemas.microsoft.com/xrm/2011/Contracts", CallerId));
			}

			if (!string.IsNullOrEmpty(SdkClientVersion))
			{
				request.Headers.Add(
					MessageHeader.CreateHeader("SdkClientVersion", "http://schemas.microsoft.com/xrm/2011/Contracts", SdkClientVersion));
			}

			if (!string.IsNullOrEmpty(UserAgent))
			{
				httpReq.Headers.Add(
					System.Net.HttpRequestHeader.UserAgent,
					UserAgent);
			}

			// The HTTP property is attached even when it carries no headers.
			request.Properties.Add(HttpRequestMessageProperty.Name, httpReq);
		}
	}
}
