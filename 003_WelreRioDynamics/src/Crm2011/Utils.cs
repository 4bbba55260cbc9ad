using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Security;
using System.ServiceModel.Security.Tokens;
using Microsoft.IdentityModel.Protocols.WSTrust.Bindings;

namespace WelreRio.Dynamics.Crm2011
{
	internal static class Utils
	{
		public static System.ServiceModel.Channels.Binding GetBinding(TokenProxy prx)
		{
			// Picks the element list in this order: bearer token present, then Federation, then
			// ActiveDirectory, then the default issued-token setup. Each list must hold an HTTP
			// transport and a text encoder, because both are looked up and their limits raised
			// below before the list is wrapped in a CustomBinding.
			List<System.ServiceModel.Channels.BindingElement> elements = null;
			if (!string.IsNullOrEmpty(prx.GetBearerToken()))
			{
				BasicHttpBinding binding = new BasicHttpBinding(BasicHttpSecurityMode.Transport);
				elements = new List<BindingElement>(binding.CreateBindingElements());
			}
			else if (prx.Authenticate == "Federation")
			{
				// ADFS Claims Federation based support
				System.ServiceModel.Channels.Binding binding = new IssuedTokenWSTrustBinding(
						new System.ServiceModel.WSHttpBinding(),
						new EndpointAddress(prx.ServiceUrl),
						SecurityMode.TransportWithMessageCredential,
						System.ServiceModel.Security.TrustVersion.WSTrust13,
						null);

				elements = new List<BindingElement>(binding.CreateBindingElements());
			}
			else if(prx.Authenticate == "ActiveDirectory")
			{
				elements = new List<BindingElement>();

				// An https URL gets SSPI negotiation over transport security; any other URL gets
				// message-level SSPI negotiation over plain HTTP. StartsWith is case-sensitive, so
				// an upper-case scheme takes the plain branch.
				if (prx.ServiceUrl.StartsWith("https"))
				{
					elements.Add(SecurityBindingElement.CreateSspiNegotiationOverTransportBindingElement());
					elements.Add(new TextMessageEncodingBindingElement());
					elements.Add(new HttpsTransportBindingElement());
				}
				else
				{
					elements.Add(SecurityBindingElement.CreateSspiNegotiationBindingElement());
					elements.Add(new TextMessageEncodingBindingElement());
					elements.Add(new HttpTransportBindingElement());
				}
			}
			else
			{
				// default IFD setup
				var rpBinding = new System.ServiceModel.WSHttpBinding(SecurityMode.Transport);
				// The issued token is a signed supporting token obtained from ServiceUrl, with a
				// 192-bit key and no derived keys.
				var spToken = new IssuedSecurityTokenParameters();
				spToken.RequireDerivedKeys = false;
				spToken.KeySize = 192;
				spToken.IssuerAddress = new EndpointAddress(prx.ServiceUrl);

				var botstrapSecurity = new TransportSecurityBindingElement();
				botstrapSecurity.DefaultAlgorithmSuite = SecurityAlgorithmSuite.TripleDes;
				botstrapSecurity.MessageSecurityVersion = MessageSecurityVersion.WSSecurity11WSTrust13WSSecureConversation13WSSecurityPolicy12BasicSecurityProfile10;
				botstrapSecurity.EndpointSupportingTokenParameters.Signed.Add(spToken);

				elements = new List<BindingElement>();
				elements.Add(botstrapSecurity);
				elements.AddRange(rpBinding.CreateBindingElements());
			}

			// The is test also matches HttpsTransportBindingElement, which derives from
			// HttpTransportBindingElement.
			HttpTransportBindingElement transport = (HttpTransportBindingElement)elements.Find(
				delegate(BindingElement item){ return (item is HttpTransportBindingElement);}
				);
			transport.MaxReceivedMessageSize = int.MaxValue;
			transport.MaxBufferSize = Int32.MaxValue;

			TextMessageEncodingBindingElement encoding = (TextMessageEncodingBindingElement)elements.Find(
				delegate(BindingElement item){ return (item is TextMessageEncodingBindingElement);}
			);
			encoding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
			encoding.ReaderQuotas.MaxArrayLength = Int32.MaxValue;
			encoding.ReaderQuotas.MaxBytesPerRead = Int32.MaxValue;
			encoding.ReaderQuotas.MaxNameTableCharCount = Int32.MaxValue;


			return new CustomBinding(elements);
		}


		// the transport's proxy property is not public

		public static void SetProperty(object obj, string property, object value)
		{
			// Only non-public instance properties are searched.
			obj.GetType().InvokeMember(
				property,
				BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.SetProperty,
				null,
				obj,
				new object[1] {value});
		}

		public static object GetField(object o, string field)
		{
			object result = null;
			// Reads an instance field by name, whether public or not.
			result = o.GetType().InvokeMember(
				field,
				BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetField,
				null,
				o,
				new object[0]
			);
			return result;
		}

		public static void UnregisterWebRequestPrefix(string prefix)
		{
			// PrefixList is the framework's non-public static list of registered prefixes; each
			// entry holds its prefix in a field named Prefix.
			ArrayList prefixList = (ArrayList)typeof(WebRequest).InvokeMember(
				"PrefixList",
				BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.GetProperty,
				null,
				null,
				new object[0]);

			int count;
			object item;
			string itemPrefix;
			// Walks the list backwards under its lock and removes only the last entry whose prefix
			// equals the argument exactly. If nothing matches, the list is unchanged.
			lock (prefixList)
			{
				count = prefixList.Count;
				for (int i = count - 1; i >= 0; i--)
				{
					item = prefixList[i];
					itemPrefix = (string)GetField(item, "Prefix");
					if (itemPrefix.Equals(prefix))
					{
						prefixList.RemoveAt(i);
						break;
					}
				}
			}
		}


		public static void SetupWindowsCredentials(ClientCredentials credentials)
		{
			// .Net out of the box implementation for WindowsClientCredential is not setting
			// the domain correctly therefore we process it ourselfs

			if (credentials.Windows.ClientCredential != null && !string.IsNullOrEmpty(credentials.Windows.ClientCredential.UserName))
				return;

			string[] parts = credentials.UserName.UserName.Split(new string[] { "\\" }, StringSplitOptions.None);
			if (parts.Length > 1)
				credentials.Windows.ClientCredential = new NetworkCredential(parts[1], credentials.UserName.Password, parts[0]);
			else
				credentials.Windows.ClientCredential = new NetworkCredential(parts[0], credentials.UserName.Password);

			// Clearing the user name credentials leaves only the Windows credential for SSPI
			// negotiation.
			credentials.UserName.UserName = null;
			credentials.UserName.Password = null;
		}

		public static bool ShouldRetry(MessageSecurityException mse)
		{
			FaultException fe = mse.InnerException as FaultException;
			// True only for a sender fault inside the security exception whose subcode is
			// BadContextToken.
			return fe != null && fe.Code.IsSenderFault && fe.Code.SubCode.Name == "BadContextToken";
		}

		public static bool ShouldRetry(int errorCode)
		{
			// Matches one specific service error code; no other code is retried.
			return errorCode == unchecked(((int)0x8004B065));
		}
	}
}
