/*
 * Exposes an AMQP connection as an SSIS connection manager. Every configurable property reads and
 * writes straight through to one private AmqpClient connection object, which holds all of the
 * manager's state. The package persists the manager through SaveToXML and LoadFromXML: the
 * connection string is stored as an attribute and the two passwords are stored separately through
 * Utils. At run time AcquireConnection runs a license check and then hands the component the
 * result of PartialClone on that object.
 */
using Microsoft.SqlServer.Dts.Runtime;
using System;
using System.ComponentModel;
using System.Xml;

namespace WelreRio.SqlServer.SSIS
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DtsConnection(ConnectionType = "AMQP",
        LocalizationType = typeof(AmqpConnectionManager),
        ConnectionContact = "WELRERIO LLC",
        IconResource = "Connections.Amqp.ico",
        UITypeName = "WelreRio.SqlServer.SSIS.AmqpConnectionManagerUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
    public class AmqpConnectionManager : ConnectionManagerBase, IDTSComponentPersist
    {
        public enum Schemes
        {
            [Description("AMQP")] Amqp,
            [Description("AMQPS")] Amqps
        }

        /// <summary>
        /// Besides matching the DtsConnection attribute, this name prefixes the XML root element
        /// name, so changing it makes previously saved packages fail the check in LoadFromXML.
        /// </summary>
        public const string ConnectionTypeName = "AMQP"; //ensure this matches connection type

        /// <summary>
        /// The manager's only state. Every property below, the XML persistence and
        /// AcquireConnection all go through this one instance, which is created together with the
        /// manager.
        /// </summary>
        readonly WelreRio.AmqpClient.Connection connection = new WelreRio.AmqpClient.Connection();

        public AmqpConnectionManager()
        {
        }

        // for IDTSComponentPersist
        public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
        {
            // The root element must be named the connection type followed by the shared suffix,
            // which is the same name SaveToXML writes. Any other node is rejected before anything
            // is read.
            if (rootElement.Name != ConnectionTypeName + Res.Connections.XML_xxxConnectionManager)
            {
                throw new Exception(Res.Connections.AmqpInvalidDataNode);
            }

            // load persisted properties
            ConnectionString = rootElement.GetAttribute(Res.Connections.XML_ConnectionString, string.Empty);
            // The passwords are not part of the saved connection string attribute, so they are
            // read back separately and assigned after the connection string has been applied.
            connection.Password = Utils.LoadPassword(rootElement, Res.Connections.XML_Password);
            connection.ClientCertificatePassword = Utils.LoadPassword(rootElement, Res.Connections.XML_ClientCertificatePassword);
        }

        // for IDTSComponentPersist
        public void SaveToXML(XmlDocument doc, IDTSInfoEvents infoEvents)
        {
            // create <ConnectionManager>
            XmlElement rootNode = doc.CreateElement(
                string.Empty, ConnectionTypeName + Res.Connections.XML_xxxConnectionManager, string.Empty);
            // The element is appended to the document itself, so doc must not already have a root
            // element, because an XmlDocument allows only one.
            doc.AppendChild(rootNode);

            // save properties that define the connection
            XmlAttribute attribute = doc.CreateAttribute(Res.Connections.XML_ConnectionString);
            attribute.Value = ConnectionString;
            rootNode.Attributes.Append(attribute);

            // Both passwords go through Utils under their own names, mirroring how LoadFromXML
            // reads them back.
            Utils.SavePassword(rootNode, Res.Connections.XML_Password, connection.Password);
            Utils.SavePassword(rootNode,
                Res.Connections.XML_ClientCertificatePassword, connection.ClientCertificatePassword);
        }

        public override object AcquireConnection(object txn)
        {
            // The license check comes first; the connection is handed out only once that call
            // returns.
            License.Check(Res.Connections.AmqpDisplayName);
            return connection.PartialClone();
        }

        [Browsable(false)]
        public static string ConnectionDescription { get { return Res.Connections.AmqpConnectionDescription; } }

        [Browsable(false)]
        public static string ConnectionDisplayName { get { return Res.Connections.AmqpDisplayName; } }

        [Category("General")]
        public string HostAndPort
        {
            get { return connection.HostAndPort; }
            set { connection.HostAndPort = value; }
        }

        [Category("General")]
        public string Host
        {
            get { return connection.Host; }
            set { connection.Host = value; }
        }

        [Category("General")]
        public int Port
        {
            get { return connection.Port; }
            set { connection.Port = value; }
        }

        [Category("General")]
        public string Path
        {
            get { return connection.Path; }
            set { connection.Path = value; }
        }

        [Category("Scheme")]
        public string Scheme
        {
            get { return connection.Scheme; }
            set { connection.Scheme = value; }
        }
        
        [Category("General")]
        public string Username
        {
            get { return connection.Username; }
            set { connection.Username = value; }
        }

        /// <summary>
        /// This property has no getter, so the password can be set but not read back through the
        /// manager. It still reaches the XML through SaveToXML, which reads it from the connection.
        /// </summary>
        [Category("General")]
        [PasswordPropertyText(true)]
        public string Password { set { connection.Password = value; } }

        [Category("General")]
        public int ServerTimeoutInSeconds
        {
            get { return connection.ServerTimeoutInSeconds; }
            set { connection.ServerTimeoutInSeconds = value; }
        }

        [Category("SSL")]
        public string ClientCertificatePath
        {
            get { return connection.ClientCertificatePath; }
            set { connection.ClientCertificatePath = value; }
        }

        [Category("SSL")]
        [PasswordPropertyText(true)]
        public string ClientCertificatePassword {set { connection.ClientCertificatePassword = value; }}

        [Category("SSL")]
        public bool CheckClientCertificateRevocation
        {
            get { return connection.CheckClientCertificateRevocation; }
            set { connection.CheckClientCertificateRevocation = value; }
        }

        /// <summary>
        /// If you enable this then the connection will not close when the destination or source finish using it even if the connection is created and managed within the destination or source.
        /// </summary>
        public bool RetainSameConnection
        {
            get { return connection.RetainSameConnection; }
            set { connection.RetainSameConnection = value; }
        }

        /// <summary>
        /// The whole connection is configured through this setter, and LoadFromXML restores a saved
        /// package's settings through it as well.
        /// </summary>
        public override string ConnectionString
        {
            get { return connection.ConnectionString; }
            set { connection.ConnectionString = value; }
        }
    }
}
