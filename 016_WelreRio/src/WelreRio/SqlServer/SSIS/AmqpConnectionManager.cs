/*
 * Exposes an AMQP endpoint to SSIS as a connection manager whose settings all live in one private
 * Connection object. Each designer property forwards straight to that object, and ConnectionString
 * is the single value through which the whole configuration is set or read. LoadFromXML and
 * SaveToXML persist the connection string plus the plain and client certificate passwords as
 * separate attributes through Utils helpers. AcquireConnection runs a license check before handing
 * anything out.
 */
namespace WelreRio.SqlServer.SSIS
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Xml;
    using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
    using Microsoft.SqlServer.Dts.Runtime;
    using WelreRio.AmqpClient;

    [EditorBrowsable(EditorBrowsableState.Never)]
    [
        DtsConnection
        (
            ConnectionType = "AMQP",
            LocalizationType = typeof(AmqpConnectionManager),
            ConnectionContact = "WELRERIO LLC",
            IconResource = "Connections.Amqp.ico",
            UITypeName = "WelreRio.SqlServer.SSIS.AmqpConnectionManagerUI, WelreRio.SSISPlus.UI.2016, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea"
        )
    ]
    public class AmqpConnectionManager : ConnectionManagerBase, IDTSComponentPersist
    {
        public const string ConnectionTypeName = "AMQP";

        public enum Schemes
        {
            [Description("AMQP")]  Amqp,
            [Description("AMQPS")] Amqps,
        }

        /// <summary>
        /// Single backing store shared by every property, both persistence methods and
        /// AcquireConnection, created once per manager instance.
        /// </summary>
        Connection connection = new Connection();

        public AmqpConnectionManager()
        {

        }

        public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
        {
            // Only the element name that SaveToXML writes is accepted; any other node aborts
            // loading with a localized error.
            if (rootElement.Name != Constants.PersistTag)
                throw new Exception(Res.Connections.AmqpInvalidDataNode);

            // GetAttribute returns an empty string when the attribute is absent, so a missing
            // value clears the connection string instead of failing.
            ConnectionString = rootElement.GetAttribute(Constants.AttributeName_ConnectionString, String.Empty);

            // Passwords are read from their own attributes and assigned after ConnectionString, so
            // they are the last values written to the connection.
            connection.Password = Utils.LoadPassword(rootElement, Constants.AttributeNameAmqpPassword);

            //client certificate password
            connection.ClientCertificatePassword = Utils.LoadPassword(rootElement, Constants.AttributeNameAmqpClientCertificatePassword);
        }

        public void SaveToXML(XmlDocument doc, IDTSInfoEvents infoEvents)
        {
            XmlElement rootElement = doc.CreateElement(string.Empty, Constants.PersistTag, string.Empty);

            // The element becomes the document root, so doc must not already have a root element.
            doc.AppendChild(rootElement);

            XmlAttribute xmlAttributeConnectionString = doc.CreateAttribute(Constants.AttributeName_ConnectionString);
            xmlAttributeConnectionString.Value = this.ConnectionString;
            rootElement.Attributes.Append(xmlAttributeConnectionString);

            // Both passwords go through Utils.SavePassword as attributes distinct from the
            // connection string attribute, mirroring the reads in LoadFromXML.
            Utils.SavePassword(rootElement, Constants.AttributeNameAmqpPassword, connection.Password);

            //client certificate password
            Utils.SavePassword(rootElement, Constants.AttributeNameAmqpClientCertificatePassword, connection.ClientCertificatePassword);
        }

        public override object AcquireConnection(object txn)
        {

            // The license check runs on every acquisition; what callers then receive is the
            // PartialClone result of the shared connection.
            License.Check(Res.Connections.AmqpDisplayName, null);

            return connection.PartialClone();

        }

        [Browsable(false)]
        public static string ConnectionDescription
        {
            get { return Res.Connections.AmqpConnectionDescription; }
        }

        [Browsable(false)]
        public static string ConnectionDisplayName
        {
            get { return Res.Connections.AmqpDisplayName; }
        }

        /// <summary>
        /// HostAndPort, Host and Port each forward separately to the connection object; how they
        /// stay consistent is up to Connection.
        /// </summary>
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
        public string ClientCertificatePassword { set { connection.ClientCertificatePassword = value; } }

        [Category("SSL")]
        public bool CheckClientCertificateRevocation
        {
            get { return connection.CheckClientCertificateRevocation; }
            set { connection.CheckClientCertificateRevocation = value; }
        }

        public bool RetainSameConnection
        {
            get { return connection.RetainSameConnection; }
            set { connection.RetainSameConnection = value; }
        }

        /// <summary>
        /// Overrides the base connection string so SSIS reads and writes the whole configuration
        /// through the connection object.
        /// </summary>
        public override string ConnectionString
        {
            get { return connection.ConnectionString; }
            set { connection.ConnectionString = value; }
        }

    }

}
