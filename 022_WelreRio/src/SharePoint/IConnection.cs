namespace WelreRio.SharePoint
{
    using System.Runtime.InteropServices;

    /// <remarks>
    /// Interface for SharePoint integration.
    /// </remarks>
    [GuidAttribute("87E00710-6E0E-4742-B3F8-8E5537E1B987")]
    [ComVisibleAttribute(true)]
    public interface IConnection
    {
        /// <summary>
        /// Open connection.
        /// </summary>
        object Connect();

        /// <summary>
        /// Close connection.
        /// </summary>
        void Close();

        /// <summary>
        /// Detect if the connection is open.
        /// </summary>
        bool IsConnected();

        /// <summary>
        /// service is an int selector. The returned object has to be cast by the caller.
        /// </summary>
        object GetService(int service);

        /// <summary>
        /// Returns the authentication token cookie as a string.
        /// </summary>
        string GetTokenCookie();

        /// <summary>
        /// Gets/sets server deployment type.
        /// </summary>
        int DeploymentType
        {
            // Deployment type is an int code. Its meaning is defined by the implementation.
            get;
            set;
        }

        /// <summary>
        /// Gets/sets server host name.
        /// </summary>
        string ServerHost
        {
            get;
            set;
        }

        /// <summary>
        /// Gets/sets user name.
        /// </summary>
        string ServerUser
        {
            get;
            set;
        }

        /// <summary>
        /// Gets/sets user password.
        /// </summary>
        string ServerPassword
        {
            get;
            set;
        }

        /// <summary>
        /// Gets/sets timeout value.
        /// </summary>
        int ServerTimeout
        {
            get;
            set;
        }

        /// <summary>
        /// Gets/sets re-use same connection flag.
        /// </summary>
        bool RetainSameConnection
        {
            get;
            set;
        }

        /// <summary>
        /// Gets/sets compression flag.
        /// </summary>
        bool Compression
        {
            get;
            set;
        }

        /// <summary>
        /// Gets/sets connection sharing flag.
        /// </summary>
        bool ConnectionSharing
        {
            get;
            set;
        }

        /// <summary>
        /// Gets/sets token.
        /// </summary>
        string Token
        {
            // Token can be set directly, alongside the user and password settings.
            get;
            set;
        }

        /// <summary>
        /// Gets/sets proxy host name.
        /// </summary>
        string ProxyHost
        {
            get;
            set;
        }

        /// <summary>
        /// Gets/sets proxy port.
        /// </summary>
        int ProxyPort
        {
            get;
            set;
        }

        /// <summary>
        /// Gets/sets proxy user name.
        /// </summary>
        string ProxyUser
        {
            get;
            set;
        }

        /// <summary>
        /// Gets/sets proxy password.
        /// </summary>
        string ProxyPassword
        {
            get;
            set;
        }

        /// <summary>
        /// Gets/sets proxy bypass.
        /// </summary>
        string ProxyBypassList
        {
            // Bypass list is a single string, not a collection.
            get;
            set;
        }

        /// <summary>
        /// Gets/sets proxy local bypass flag.
        /// </summary>
        bool ProxyBypassLocal
        {
            // When true, local addresses skip the proxy.
            get;
            set;
        }
    }
}
