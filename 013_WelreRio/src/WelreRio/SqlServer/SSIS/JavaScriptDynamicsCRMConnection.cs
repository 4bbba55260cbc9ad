/*
 * Exposes a Dynamics CRM connection to Jurassic scripts through a wrapper object that forwards
 * each script function and property to one ConnectionLegacy instance. The constructor function
 * publishes the wrapper under the script name DynamicsCRMConnection, with the wrapper itself as
 * the instance prototype. The wrapper keeps no state of its own, so a script that sets serverHost
 * or serverTimeout writes straight into the underlying connection, and later calls such as connect
 * act on those values. Methods marked JSFunction become script functions only through the
 * PopulateFunctions call in the wrapper's constructor.
 */
namespace WelreRio.SqlServer.SSIS
{
    using System;
    using WelreRio.Dynamics.Crm;
    using Jurassic;
    using Jurassic.Library;

    public class JavaScriptDynamicsCRMConnectionConstructor : ClrFunction
    {
        /// <summary>
        /// The wrapper instance passed here becomes the instance prototype, so objects reached
        /// through this constructor share the wrapper's functions and accessors. The function's own
        /// prototype is the engine's Function.prototype.
        /// </summary>
        internal JavaScriptDynamicsCRMConnectionConstructor(ScriptEngine engine, JavaScriptDynamicsCRMConnection dynamicsCRM)
            : base((engine.Function as FunctionInstance).InstancePrototype, "DynamicsCRMConnection", dynamicsCRM)
        {
        }
    }

    [System.Diagnostics.DebuggerTypeProxy(typeof(ObjectInstanceDebugView))]
    [System.Diagnostics.DebuggerDisplay(@"{DebuggerDisplayValue,nq}", Type = "{DebuggerDisplayType,nq}")]
    public class JavaScriptDynamicsCRMConnection : ObjectInstance
    {
        /// <summary>
        /// Refers to the same object as m_dynamicsCRM. All forwarding goes through this field
        /// except deploymentType.
        /// </summary>
        private ConnectionLegacy m_nativeDynamicsCRM;
        /// <summary>
        /// The same connection, typed as IConnection; only the DeploymentType accessor uses this
        /// view.
        /// </summary>
        private IConnection m_dynamicsCRM;

        internal JavaScriptDynamicsCRMConnection(ScriptEngine engine,
                                                 ConnectionLegacy dynamicsCRM)
            : base(engine)
        {
            m_nativeDynamicsCRM = dynamicsCRM;
            m_dynamicsCRM = dynamicsCRM;
            // Must run after the base constructor so that the JSFunction-marked methods below
            // become callable properties of this object; without it, scripts would see none of
            // them.
            PopulateFunctions();
        }

        #region Functions

        [JSFunction(Name = @"connect")]
        public void Connect()
        {
            m_nativeDynamicsCRM.Connect();
        }

        [JSFunction(Name = @"close")]
        public void Close()
        {
            m_nativeDynamicsCRM.Close();
        }

        [JSFunction(Name = @"isConnected")]
        public bool IsConnected()
        {
            return m_nativeDynamicsCRM.IsConnected();
        }

        /// <summary>
        /// The numeric service selector is passed to the connection unchanged, and its result is
        /// returned to the script without any wrapping.
        /// </summary>
        [JSFunction(Name = @"getService")]
        public object GetService(int service)
        {
            return m_nativeDynamicsCRM.GetService(service);
        }

        [JSFunction(Name = @"getOrganizations")]
        public object GetOrganizations()
        {
            return m_nativeDynamicsCRM.GetOrganizations();
        }

        /// <summary>
        /// The privilege number goes through untouched; whatever list the connection returns is
        /// handed back as is.
        /// </summary>
        [JSFunction(Name = @"getEntityList")]
        public object GetEntityList(int privilege)
        {
            return m_nativeDynamicsCRM.GetEntityList(privilege);
        }

        /// <summary>
        /// The FetchXML text is passed as a string, and the connection's string result is returned
        /// unchanged; any error the connection throws propagates to the script.
        /// </summary>
        [JSFunction(Name = @"fetch")]
        public string Fetch(string fetchXML)
        {
            return m_nativeDynamicsCRM.Fetch(fetchXML);
        }

        /// <summary>
        /// Takes the same fetch text as fetch, but returns whatever attribute object the connection
        /// produces instead of a string.
        /// </summary>
        [JSFunction(Name = @"getAttributes")]
        public object GetAttributes(string fetchXML)
        {
            return m_nativeDynamicsCRM.GetAttributes(fetchXML);
        }

        [JSFunction(Name = @"getEntity")]
        public object GetEntity(string name)
        {
            return m_nativeDynamicsCRM.GetEntity(name);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Reads and writes through the IConnection view, which reaches the same object set in the
        /// constructor. IsConfigurable false, here and on every property below, stops scripts from
        /// deleting or redefining the property.
        /// </summary>
        [JSProperty(Name = @"deploymentType", IsConfigurable = false)]
        public int DeploymentType
        {
            get
            {
                return m_dynamicsCRM.DeploymentType;
            }
            set
            {
                m_dynamicsCRM.DeploymentType = value;
            }
        }

        /// <summary>
        /// The server and credential properties pass values straight to the connection, with no
        /// validation or conversion in the wrapper.
        /// </summary>
        [JSProperty(Name = @"serverHost", IsConfigurable = false)]
        public string ServerHost
        {
            get
            {
                return m_nativeDynamicsCRM.ServerHost;
            }
            set
            {
                m_nativeDynamicsCRM.ServerHost = value;
            }
        }

        [JSProperty(Name = @"serverUser", IsConfigurable = false)]
        public string ServerUser
        {
            get
            {
                return m_nativeDynamicsCRM.ServerUser;
            }
            set
            {
                m_nativeDynamicsCRM.ServerUser = value;
            }
        }

        [JSProperty(Name = @"serverPassword", IsConfigurable = false)]
        public string ServerPassword
        {
            get
            {
                return m_nativeDynamicsCRM.ServerPassword;
            }
            set
            {
                m_nativeDynamicsCRM.ServerPassword = value;
            }
        }

        [JSProperty(Name = @"organizationName", IsConfigurable = false)]
        public string OrganizationName
        {
            get
            {
                return m_nativeDynamicsCRM.OrganizationName;
            }
            set
            {
                m_nativeDynamicsCRM.OrganizationName = value;
            }
        }

        /// <summary>
        /// The timeout integer is stored on the connection as given; its unit and range are decided
        /// there.
        /// </summary>
        [JSProperty(Name = @"serverTimeout", IsConfigurable = false)]
        public int ServerTimeout
        {
            get
            {
                return m_nativeDynamicsCRM.ServerTimeout;
            }
            set
            {
                m_nativeDynamicsCRM.ServerTimeout = value;
            }
        }

        /// <summary>
        /// The three boolean switches (retainSameConnection, compression and connectionSharing) are
        /// plain pass-throughs.
        /// </summary>
        [JSProperty(Name = @"retainSameConnection", IsConfigurable = false)]
        public bool RetainSameConnection
        {
            get
            {
                return m_nativeDynamicsCRM.RetainSameConnection;
            }
            set
            {
                m_nativeDynamicsCRM.RetainSameConnection = value;
            }
        }

        [JSProperty(Name = @"compression", IsConfigurable = false)]
        public bool Compression
        {
            get
            {
                return m_nativeDynamicsCRM.Compression;
            }
            set
            {
                m_nativeDynamicsCRM.Compression = value;
            }
        }

        [JSProperty(Name = @"connectionSharing", IsConfigurable = false)]
        public bool ConnectionSharing
        {
            get
            {
                return m_nativeDynamicsCRM.ConnectionSharing;
            }
            set
            {
                m_nativeDynamicsCRM.ConnectionSharing = value;
            }
        }

        [JSProperty(Name = @"callerId", IsConfigurable = false)]
        public string CallerId
        {
            get
            {
                return m_nativeDynamicsCRM.CallerId;
            }
            set
            {
                m_nativeDynamicsCRM.CallerId = value;
            }
        }

        /// <summary>
        /// The proxy settings (host, port, user, password, bypass list and bypass-local flag) are
        /// forwarded one to one, like the server settings.
        /// </summary>
        [JSProperty(Name = @"proxyHost", IsConfigurable = false)]
        public string ProxyHost
        {
            get
            {
                return m_nativeDynamicsCRM.ProxyHost;
            }
            set
            {
                m_nativeDynamicsCRM.ProxyHost = value;
            }
        }


        [JSProperty(Name = @"proxyPort", IsConfigurable = false)]
        public int ProxyPort
        {
            get
            {
                return m_nativeDynamicsCRM.ProxyPort;
            }
            set
            {
                m_nativeDynamicsCRM.ProxyPort = value;
            }
        }

        [JSProperty(Name = @"proxyUser", IsConfigurable = false)]
        public string ProxyUser
        {
            get
            {
                return m_nativeDynamicsCRM.ProxyUser;
            }
            set
            {
                m_nativeDynamicsCRM.ProxyUser = value;
            }
        }

        [JSProperty(Name = @"proxyPassword", IsConfigurable = false)]
        public string ProxyPassword
        {
            get
            {
                return m_nativeDynamicsCRM.ProxyPassword;
            }
            set
            {
                m_nativeDynamicsCRM.ProxyPassword = value;
            }
        }

        [JSProperty(Name = @"proxyBypassList", IsConfigurable = false)]
        public string ProxyBypassList
        {
            get
            {
                return m_nativeDynamicsCRM.ProxyBypassList;
            }
            set
            {
                m_nativeDynamicsCRM.ProxyBypassList = value;
            }
        }

        [JSProperty(Name = @"proxyBypassLocal", IsConfigurable = false)]
        public bool ProxyBypassLocal
        {
            get
            {
                return m_nativeDynamicsCRM.ProxyBypassLocal;
            }
            set
            {
                m_nativeDynamicsCRM.ProxyBypassLocal = value;
            }
        }

        #endregion
    }
}
