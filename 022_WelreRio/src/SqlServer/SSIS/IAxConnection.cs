namespace WelreRio.SqlServer.SSIS
{
    using System;
    using System.ComponentModel;
    using System.Runtime.InteropServices;

    /// <summary>
    /// <para>[ATTENTION!] This class is now deprecated.</para>
    /// <para>Microsoft has permanently shut down entire MorphX runtime model as of December 2016.</para>
    /// <para>This class will be kept on the file system until SQL Server 2016 goes out of mainstream support cycle.</para>  
    /// <para>Instead, use the <see cref="WelreRio.Dynamics.AX.IConnection"/> interface which implements entire
    /// X++ APIs by using a managed CLR class implementation.</para>
    /// </summary>
    [Obsolete("Deprecated. Use WelreRio.Dynamics.AX.IConnection interface instead.")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [GuidAttribute("9FA31099-1F3F-464D-8B42-6338F1C663E4")]
    [ComVisibleAttribute(true)]
    public interface IAxConnection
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
        /// Returns list of tables, filtered by access type.
        /// </summary>
        /// <param name="accessType">Table access type.</param>
        /// <returns>List of tables.</returns>
        string[] GetTables(int accessType);

        /// <summary>
        /// Returns list of fields for a table.
        /// </summary>
        /// <param name="name">Table name.</param>
        /// <returns>List of fields.</returns>
        IAxTableField[] GetTableFields(string name);

        /// <summary>
        /// Gets table editor browser table id.
        /// </summary>
        /// <param name="name">Table name.</param>
        /// <returns>Table ID.</returns>
        int GetTableId(string name);

        /// <summary>
        /// Gets or sets server user.
        /// </summary>
        /// <value>Server user.</value>
        string ServerUser
        {
            // Obsolete interface still exposed to COM with a fixed GUID. Its members must stay as
            // they are so existing callers keep binding.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets server domain.
        /// </summary>
        /// <value>Server domain.</value>
        string ServerDomain
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets retain same connection.
        /// </summary>
        /// <value>Retain same connection.</value>
        bool RetainSameConnection
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets connector assembly.
        /// </summary>
        /// <value>Connector assembly.</value>
        string ConnectorAssembly
        {
            // Name of the connector assembly to load, given as a string.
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

        /// <summary>
        /// Gets or sets proxy domain.
        /// </summary>
        /// <value>Proxy domain.</value>
        string ProxyDomain
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets company.
        /// </summary>
        /// <value>Company.</value>
        string Company
        {
            // Company and Language are passed as plain strings.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets language.
        /// </summary>
        /// <value>Language.</value>
        string Language
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets application object server.
        /// </summary>
        /// <value>Object Server.</value>
        string ObjectServer
        {
            // Application object server name.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets application configuration.
        /// </summary>
        /// <value>Configuration.</value>
        string Configuration
        {
            get;
            set;
        }
    }
}
