namespace WelreRio.Sage
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Interface for a generic access to Sage data
    /// </summary>
    [GuidAttribute("041F3C48-2DFA-48DB-9050-BCB40C2EE31E")]
    [ComVisibleAttribute(true)]
    public interface IConnection
    {
        /// <summary>
        /// Opens connection.
        /// </summary>
        object Connect();

        /// <summary>
        /// Closes connection.
        /// </summary>
        void Close();

        /// <summary>
        /// Detects if the connection is open.
        /// </summary>
        bool IsConnected();

        /// <summary>
        /// Returns list of entity names of the selected operation model (IhFiles.FullOperations).
        /// </summary>
        /// <returns>List of entity names</returns>
        string[] GetEntityList(uint operation);

        /// <summary>
        /// Returns list of entity names of the selected composite root.
        /// </summary>
        /// <param name="root">Root entity name</param>
        /// <returns>List of entity names</returns>
        string[] GetCompositeEntityList(string root);

        /// <summary>
        /// Gets entity object by name.
        /// </summary>
        IEntity GetEntity(string name);

        #region Windows Client

        /// <summary>
        /// Gets or sets server host.
        /// </summary>
        /// <value>Server host.</value>
        string ServerHost
        {
            // Host of the Sage server. It and the members below are part of the COM-visible
            // interface with a fixed GUID, so COM clients depend on their order and signatures.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets application name.
        /// </summary>
        /// <value>Application name.</value>
        string ApplicationName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets contract name.
        /// </summary>
        /// <value>Contract name.</value>
        string ContractName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets data set name.
        /// </summary>
        /// <value>Data set name.</value>
        string DataSet
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets server user.
        /// </summary>
        /// <value>Server user.</value>
        string ServerUser
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets server password.
        /// </summary>
        /// <value>Server password.</value>
        string ServerPassword
        {
            // Password is exchanged as a plain string through this interface.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets server timeout.
        /// </summary>
        /// <value>Server timeout.</value>
        int ServerTimeout
        {
            // Timeout as an int. The unit is set by the implementation.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets retain same connection flag.
        /// </summary>
        /// <value>Retain same connection flag.</value>
        bool RetainSameConnection
        {
            // When true, the same connection is meant to be reused rather than reopened.
            get;
            set;
        }

        #endregion

        #region Server

        /// <summary>
        /// Gets or sets virtual directory.
        /// </summary>
        /// <value>Virtual directory.</value>
        string VirtualDirectory
        {
            // Server-mode setting, grouped apart from the Windows client settings.
            get;
            set;
        }

        #endregion

        #region Proxy

        /// <summary>
        /// Gets or sets proxy host.
        /// </summary>
        /// <value>Proxy host.</value>
        string ProxyHost
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets proxy port.
        /// </summary>
        /// <value>Proxy port.</value>
        int ProxyPort
        {
            // Proxy port as an int. It is used together with ProxyHost.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets proxy user.
        /// </summary>
        /// <value>Proxy user.</value>
        string ProxyUser
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets proxy password.
        /// </summary>
        /// <value>Proxy password.</value>
        string ProxyPassword
        {
            get;
            set;
        }

        #endregion
    }
}
