// Stand-in for WIF 3.5 (Microsoft.IdentityModel, not served): the WS-Trust bindings, built from the framework's binding elements.
namespace Microsoft.IdentityModel.Protocols.WSTrust.Bindings
{
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.ServiceModel.Security;
    using System.ServiceModel.Security.Tokens;

    /// <summary>Windows (Kerberos/NTLM) credentials over HTTPS transport, or over plain HTTP with message security.</summary>
    public class WindowsWSTrustBinding : Binding
    {
        private readonly SecurityMode securityMode;

        public WindowsWSTrustBinding(SecurityMode securityMode)
        {
            this.securityMode = securityMode;
        }

        public override string Scheme
        {
            get { return securityMode == SecurityMode.Message ? "http" : "https"; }
        }

        public override BindingElementCollection CreateBindingElements()
        {
            BindingElementCollection elements = new BindingElementCollection();
            if (securityMode == SecurityMode.Message)
            {
                elements.Add(SecurityBindingElement.CreateSspiNegotiationBindingElement());
                elements.Add(new TextMessageEncodingBindingElement());
                elements.Add(new HttpTransportBindingElement());
            }
            else
            {
                elements.Add(SecurityBindingElement.CreateSspiNegotiationOverTransportBindingElement());
                elements.Add(new TextMessageEncodingBindingElement());
                elements.Add(new HttpsTransportBindingElement());
            }
            return elements;
        }
    }

    /// <summary>A token issued by the given issuer, presented over HTTPS transport.</summary>
    public class IssuedTokenWSTrustBinding : Binding
    {
        private readonly Binding issuerBinding;
        private readonly EndpointAddress issuerAddress;
        private readonly SecurityMode securityMode;
        private readonly TrustVersion trustVersion;
        private readonly EndpointAddress issuerMetadataAddress;

        public IssuedTokenWSTrustBinding(Binding issuerBinding, EndpointAddress issuerAddress, SecurityMode securityMode, TrustVersion trustVersion, EndpointAddress issuerMetadataAddress)
        {
            this.issuerBinding = issuerBinding;
            this.issuerAddress = issuerAddress;
            this.securityMode = securityMode;
            this.trustVersion = trustVersion;
            this.issuerMetadataAddress = issuerMetadataAddress;
        }

        public override string Scheme
        {
            get { return "https"; }
        }

        public override BindingElementCollection CreateBindingElements()
        {
            IssuedSecurityTokenParameters token = new IssuedSecurityTokenParameters();
            token.IssuerAddress = issuerAddress;
            token.IssuerBinding = issuerBinding;
            token.IssuerMetadataAddress = issuerMetadataAddress;
            token.RequireDerivedKeys = false;

            TransportSecurityBindingElement security = new TransportSecurityBindingElement();
            security.MessageSecurityVersion = trustVersion == TrustVersion.WSTrust13
                ? MessageSecurityVersion.WSSecurity11WSTrust13WSSecureConversation13WSSecurityPolicy12BasicSecurityProfile10
                : MessageSecurityVersion.WSSecurity11WSTrustFebruary2005WSSecureConversationFebruary2005WSSecurityPolicy11BasicSecurityProfile10;
            security.EndpointSupportingTokenParameters.Endorsing.Add(token);

            BindingElementCollection elements = new BindingElementCollection();
            elements.Add(security);
            elements.Add(new TextMessageEncodingBindingElement());
            elements.Add(new HttpsTransportBindingElement());
            return elements;
        }
    }
}
