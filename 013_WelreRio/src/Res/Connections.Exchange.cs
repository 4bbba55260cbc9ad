namespace Res
{
    /// <summary>
    /// Keywords of the Exchange connection string: each property is written and read back under its
    /// own name, the same names ImapConnection uses for the properties both have.
    /// </summary>
    internal sealed partial class Connections
    {
        internal const string ExchangeDeploymentType = "deploymentType";
        internal const string AutoServerHost = "autoDiscover";
        internal const string ExchangeServerHost = "serverHost";
        internal const string TokenStoreType = "tokenStoreType";
        internal const string TokenId = "tokenId";
        internal const string ServerUser = "serverUser";
        internal const string ServerPassword = "serverPassword";
        internal const string ExchangeMailbox = "mailbox";
        internal const string ServerTimeout = "serverTimeout";
        internal const string Compression = "compression";
        internal const string ExchangeImpersonatedUser = "impersonatedUser";
        internal const string ProxyHost = "proxyHost";
        internal const string ProxyPort = "proxyPort";
        internal const string ProxyUser = "proxyUser";
        internal const string ProxyPassword = "proxyPassword";

        /// <summary>The token store kept in a file (the REST connection's name for it).</summary>
        internal const string TokenStoreTypeFile = WelreRio.SqlServer.SSIS.Utils.TknsFile;
    }
}
