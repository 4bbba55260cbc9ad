/*
 * Exposes a Dynamics CRM connection object (ConnectionLegacy) to Jurassic scripts as a script
 * object. Its methods and properties forward straight to the wrapped .NET connection. The
 * constructor stores the connection and then calls PopulateFunctions, which registers every member
 * marked JSFunction or JSProperty under its camelCase script name. The only state here is two
 * references to one connection object, so any value a script reads or writes is the connection's
 * own. The wrapper enforces no call order, such as connecting before fetching; that is left to the
 * wrapped connection.
 */
using System;
using Jurassic;
using Jurassic.Library;
using WelreRio.Dynamics.Crm;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Reuses Jurassic's debug view and display text so the wrapper shows up in the debugger like
    /// any other script object.
    /// </summary>
    [System.Diagnostics.DebuggerTypeProxy(typeof(ObjectInstanceDebugView))]
    [System.Diagnostics.DebuggerDisplay("{DebuggerDisplayValue,nq}", Type = "{DebuggerDisplayType,nq}")]
    public class JavaScriptDynamicsCRMConnection : ObjectInstance
    {
        /// <summary>
        /// The wrapped connection; every method and all properties except deploymentType go through
        /// this reference.
        /// </summary>
        private ConnectionLegacy m_DynamicsCRMConnection;
        /// <summary>
        /// Same object as m_DynamicsCRMConnection, held through IConnection; only DeploymentType is
        /// reached through it.
        /// </summary>
        private IConnection m_IConnection;

        /// <summary>
        /// Internal, so scripts cannot build one themselves; host code supplies the connection,
        /// which every member dereferences without a null check.
        /// </summary>
        internal JavaScriptDynamicsCRMConnection(ScriptEngine engine, ConnectionLegacy dynamicsCRMConnection)
            : base(engine)
        {
            this.m_DynamicsCRMConnection = dynamicsCRMConnection;
            m_IConnection = dynamicsCRMConnection;
            // Runs after base(engine) and after the fields are set, because it registers the
            // attributed members on this instance; without it the script object would expose none
            // of them.
            this.PopulateFunctions();
        }

        /// <summary>
        /// Returns nothing, so in script connect() yields undefined and cannot be chained.
        /// </summary>
        [JSFunction(Name = "connect")]
        public void Connect()
        {
            m_DynamicsCRMConnection.Connect();
        }

        [JSFunction(Name = "close")]
        public void Close()
        {
            m_DynamicsCRMConnection.Close();
        }

        [JSFunction(Name = "isConnected")]
        public bool IsConnected()
        {
            return m_DynamicsCRMConnection.IsConnected();
        }

        /// <summary>
        /// The integer service selector is passed through unchanged, and the returned service
        /// object goes back to the script as is.
        /// </summary>
        [JSFunction(Name = "getService")]
        public object GetService(int service)
        {
            return m_DynamicsCRMConnection.GetService(service);
        }

        [JSFunction(Name = "getOrganizations")]
        public object GetOrganizations()
        {
            return m_DynamicsCRMConnection.GetOrganizations();
        }

        /// <summary>
        /// privilege is forwarded untouched; the connection decides what values it accepts.
        /// </summary>
        [JSFunction(Name = "getEntityList")]
        public object GetEntityList(int privilege)
        {
            return m_DynamicsCRMConnection.GetEntityList(privilege);
        }

        /// <summary>
        /// Takes a FetchXML query text and returns the connection's string result, not a parsed
        /// object.
        /// </summary>
        [JSFunction(Name = "fetch")]
        public string Fetch(string fetchXML)
        {
            return m_DynamicsCRMConnection.Fetch(fetchXML);
        }

        /// <summary>
        /// The fetchXML string goes straight to the connection's GetAttributes; the wrapper adds no
        /// parsing.
        /// </summary>
        [JSFunction(Name = "getAttributes")]
        public object GetAttributes(string fetchXML)
        {
            return m_DynamicsCRMConnection.GetAttributes(fetchXML);
        }

        [JSFunction(Name = "getEntity")]
        public object GetEntity(string name)
        {
            return m_DynamicsCRMConnection.GetEntity(name);
        }

        /// <summary>
        /// IsConfigurable = false, used on every property here, stops scripts from deleting or
        /// redefining the property; assignments still reach the setter and change the connection.
        /// </summary>
        [JSProperty(Name = "deploymentType", IsConfigurable = false)]
        public int DeploymentType
        {
            get
            {
                // Read and written through the IConnection view rather than the ConnectionLegacy
                // field, though both refer to the same object.
                return m_IConnection.DeploymentType;
            }
            set
            {
                m_IConnection.DeploymentType = value;
            }
        }

        [JSProperty(Name = "serverHost", IsConfigurable = false)]
        public string ServerHost
        {
            get { return m_DynamicsCRMConnection.ServerHost; }
            set { m_DynamicsCRMConnection.ServerHost = value; }
        }

        [JSProperty(Name = "serverUser", IsConfigurable = false)]
        public string ServerUser
        {
            get { return m_DynamicsCRMConnection.ServerUser; }
            set { m_DynamicsCRMConnection.ServerUser = value; }
        }

        /// <summary>
        /// The getter hands the stored password text to any script that reads serverPassword;
        /// proxyPassword below works the same way.
        /// </summary>
        [JSProperty(Name = "serverPassword", IsConfigurable = false)]
        public string ServerPassword
        {
            get { return m_DynamicsCRMConnection.ServerPassword; }
            set { m_DynamicsCRMConnection.ServerPassword = value; }
        }

        [JSProperty(Name = "organizationName", IsConfigurable = false)]
        public string OrganizationName
        {
            get { return m_DynamicsCRMConnection.OrganizationName; }
            set { m_DynamicsCRMConnection.OrganizationName = value; }
        }

        [JSProperty(Name = "serverTimeout", IsConfigurable = false)]
        public int ServerTimeout
        {
            get { return m_DynamicsCRMConnection.ServerTimeout; }
            set { m_DynamicsCRMConnection.ServerTimeout = value; }
        }

        [JSProperty(Name = "retainSameConnection", IsConfigurable = false)]
        public bool RetainSameConnection
        {
            get { return m_DynamicsCRMConnection.RetainSameConnection; }
            set { m_DynamicsCRMConnection.RetainSameConnection = value; }
        }

        [JSProperty(Name = "compression", IsConfigurable = false)]
        public bool Compression
        {
            get { return m_DynamicsCRMConnection.Compression; }
            set { m_DynamicsCRMConnection.Compression = value; }
        }

        [JSProperty(Name = "connectionSharing", IsConfigurable = false)]
        public bool ConnectionSharing
        {
            get { return m_DynamicsCRMConnection.ConnectionSharing; }
            set { m_DynamicsCRMConnection.ConnectionSharing = value; }
        }

        [JSProperty(Name = "callerId", IsConfigurable = false)]
        public string CallerId
        {
            get { return m_DynamicsCRMConnection.CallerId; }
            set { m_DynamicsCRMConnection.CallerId = value; }
        }

        [JSProperty(Name = "proxyHost", IsConfigurable = false)]
        public string ProxyHost
        {
            get { return m_DynamicsCRMConnection.ProxyHost; }
            set { m_DynamicsCRMConnection.ProxyHost = value; }
        }

        [JSProperty(Name = "proxyPort", IsConfigurable = false)]
        public int ProxyPort
        {
            get { return m_DynamicsCRMConnection.ProxyPort; }
            set { m_DynamicsCRMConnection.ProxyPort = value; }
        }

        [JSProperty(Name = "proxyUser", IsConfigurable = false)]
        public string ProxyUser
        {
            get { return m_DynamicsCRMConnection.ProxyUser; }
            set { m_DynamicsCRMConnection.ProxyUser = value; }
        }

        [JSProperty(Name = "proxyPassword", IsConfigurable = false)]
        public string ProxyPassword
        {
            get { return m_DynamicsCRMConnection.ProxyPassword; }
            set { m_DynamicsCRMConnection.ProxyPassword = value; }
        }

        [JSProperty(Name = "proxyBypassList", IsConfigurable = false)]
        public string ProxyBypassList
        {
            get { return m_DynamicsCRMConnection.ProxyBypassList; }
            set { m_DynamicsCRMConnection.ProxyBypassList = value; }
        }

        [JSProperty(Name = "proxyBypassLocal", IsConfigurable = false)]
        public bool ProxyBypassLocal
        {
            get { return m_DynamicsCRMConnection.ProxyBypassLocal; }
            set { m_DynamicsCRMConnection.ProxyBypassLocal = value; }
        }
    }
}
