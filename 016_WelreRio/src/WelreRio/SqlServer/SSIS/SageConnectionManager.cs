/*
 * An SSIS connection manager that holds one backing connection object and forwards every property
 * to it. It saves the connection string and both passwords to package XML and restores them from
 * it. On acquire it hands out either that shared object or a fresh copy, depending on
 * RetainSameConnection. LoadFromXML expects the root element that SaveToXML writes. Passwords are
 * read and written through Utils.LoadPassword and Utils.SavePassword rather than inline.
 * ReleaseConnection disposes copies but never the shared instance, so it stays usable across
 * acquires.
 */
using System;
using System.ComponentModel;
using System.Xml;

using Microsoft.SqlServer.Dts.Runtime;

using af = Assembly;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Registers the class with SSIS under the given connection type and ties it to its designer UI
    /// type and icon resource. The static display name and description come from the type named in
    /// LocalizationType.
    /// </summary>
    [DtsConnection(
        ConnectionType = "SAGE",
        UITypeName = "WelreRio.SqlServer.SSIS.SageConnectionManagerUI, WelreRio.SSISPlus.UI.2016, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea",
        IconResource = "Connections.Sage.ico",
        LocalizationType = typeof(SageConnectionManager),
        ConnectionContact = "WELRERIO LLC")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class SageConnectionManager : ConnectionManagerBase, IDTSComponentPersist
    {
        /// <summary>
        /// The single backing object. Every property below reads or writes it, and
        /// AcquireConnection may return it directly.
        /// </summary>
        private WelreRio.Sage.Connection _sage = new WelreRio.Sage.Connection();

        #region IDTSComponentPersist

        public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
        {
            // Any element other than the one SaveToXML writes is rejected with a localized
            // message.
            if (rootElement.Name != af.S.A.bme(1616505711)) // 'SageConnectionManager'
            {
                throw new Exception(Res.Connections.SageInvalidDataNode);
            }

            // A missing attribute reads as an empty string.
            this.ConnectionString = rootElement.GetAttribute(af.S.A.bme(1616505671), string.Empty); // 'ConnectionString'

            // Passwords are set on the backing object directly because the public password
            // properties are write-only and have no getters.
            _sage.ServerPassword = Utils.LoadPassword(rootElement, af.S.A.bme(1616463115)); // 'ServerPassword'
            _sage.ProxyPassword = Utils.LoadPassword(rootElement, af.S.A.bme(1616464091)); // 'ProxyPassword'
        }

        public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
        {
            // The element is appended as the document's root, and XmlDocument allows only one root
            // element, so doc must be empty on entry.
            XmlElement rootElement = doc.CreateElement(string.Empty, af.S.A.bme(1616505711), string.Empty); // 'SageConnectionManager'
            doc.AppendChild(rootElement);

            XmlAttribute attrConnectionString = doc.CreateAttribute(af.S.A.bme(1616505671)); // 'ConnectionString'
            attrConnectionString.Value = this.ConnectionString;
            rootElement.Attributes.Append(attrConnectionString);

            Utils.SavePassword(rootElement, af.S.A.bme(1616463115), _sage.ServerPassword); // 'ServerPassword'
            Utils.SavePassword(rootElement, af.S.A.bme(1616464091), _sage.ProxyPassword); // 'ProxyPassword'
        }

        #endregion

        #region ConnectionManagerBase

        public override object AcquireConnection(object txn)
        {
            // License.Check runs on every acquire, before any object is returned.
            License.Check(Res.Connections.SageDisplayName);

            WelreRio.Sage.Connection sage = _sage;

            // Clone sage for new connection instance.
            if (!this.RetainSameConnection)
            {
                // The copy receives only the connection string and the two passwords from the
                // backing object.
                sage = new WelreRio.Sage.Connection();
                string connectionString = _sage.ConnectionString;
                sage.ConnectionString = this.ConnectionString;
                sage.ServerPassword = _sage.ServerPassword;
                sage.ProxyPassword = _sage.ProxyPassword;
            }
            // When RetainSameConnection is true, every caller gets the same shared object.
            return sage;
        }

        /// <summary>
        /// Disposes whatever was handed back, except the shared instance, which later acquires
        /// return again when connections are retained.
        /// </summary>
        public override void ReleaseConnection(object connection)
        {
            IDisposable disposable = connection as IDisposable;
            // Objects that are not disposable are ignored, and the shared instance is skipped by
            // reference identity.
            if (disposable != null && !ReferenceEquals(connection, _sage))
            {
                disposable.Dispose();
            }
        }

        /// <summary>
        /// Hidden from the property grid. The text comes from localized resources.
        /// </summary>
        [Browsable(false)]
        public static string ConnectionDescription
        {
            get
            {
                return Res.Connections.SageConnectionDescription;
            }
        }

        [Browsable(false)]
        public static string ConnectionDisplayName
        {
            get
            {
                return Res.Connections.SageDisplayName;
            }
        }

        #endregion

        /// <summary>
        /// Reads and writes go straight to the backing object, so this property and the individual
        /// ones such as ServerHost see the same state.
        /// </summary>
        public override string ConnectionString
        {
            get { return _sage.ConnectionString; }
            set { _sage.ConnectionString = value; }
        }
        // ServerHost
        public string ServerHost { get { return _sage.ServerHost; } set { _sage.ServerHost = value; } }
        // ServerUser
        public string ServerUser { get { return _sage.ServerUser; } set { _sage.ServerUser = value; } }
        // ServerPassword
        [PasswordPropertyText(true)]
        public string ServerPassword { set { _sage.ServerPassword = value; } }
        // ServerTimeout
        public int ServerTimeout { get { return _sage.ServerTimeout; } set { _sage.ServerTimeout = value; } }
        // ApplicationName
        public string ApplicationName { get { return _sage.ApplicationName; } set { _sage.ApplicationName = value; } }
        // ContractName
        public string ContractName { get { return _sage.ContractName; } set { _sage.ContractName = value; } }
        // DataSet
        public string DataSet { get { return _sage.DataSet; } set { _sage.DataSet = value; } }
        // RetainSameConnection
        public bool RetainSameConnection { get { return _sage.RetainSameConnection; } set { _sage.RetainSameConnection = value; } }
        // VirtualDirectory
        public string VirtualDirectory { get { return _sage.VirtualDirectory; } set { _sage.VirtualDirectory = value; } }
        // ProxyHost
        public string ProxyHost { get { return _sage.ProxyHost; } set { _sage.ProxyHost = value; } }
        // ProxyPort
        public int ProxyPort { get { return _sage.ProxyPort; } set { _sage.ProxyPort = value; } }
        // ProxyUser
        public string ProxyUser { get { return _sage.ProxyUser; } set { _sage.ProxyUser = value; } }
        // ProxyPassword
        [PasswordPropertyText(true)]
        public string ProxyPassword { set { _sage.ProxyPassword = value; } }
    }
}
