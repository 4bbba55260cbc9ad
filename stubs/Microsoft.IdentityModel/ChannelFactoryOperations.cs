// Stand-in for WIF 3.5 (Microsoft.IdentityModel, not served): channel helpers, handing on to the framework's own issued-token channels.
namespace Microsoft.IdentityModel.Protocols.WSTrust
{
    using System.IdentityModel.Tokens;
    using System.ServiceModel;

    public static class ChannelFactoryOperations
    {
        /// <summary>The framework's channel factory presents issued tokens itself: nothing to configure.</summary>
        public static void ConfigureChannelFactory<T>(ChannelFactory<T> channelFactory)
        {
        }

        /// <summary>A channel that presents the given issued token with each request.</summary>
        public static T CreateChannelWithIssuedToken<T>(ChannelFactory<T> channelFactory, SecurityToken issuedToken)
        {
            return channelFactory.CreateChannelWithIssuedToken(issuedToken);
        }
    }
}
