/*
 * Exposes a Kafka connection to SSIS packages by wrapping a single inner connection object that
 * holds all of its settings. Every public property, including ConnectionString, reads or writes
 * that inner object, so editing a property and editing the connection string change the same
 * state. SaveToXML writes the connection string as one XML attribute and the three passwords as
 * separate entries through Utils. LoadFromXML reads them back under the same names. At run time
 * AcquireConnection checks the license and hands out the result of PartialClone rather than the
 * inner object itself.
 */
using System;
using System.Linq;
using System.Xml;
using System.ComponentModel;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
    [DtsConnectionAttribute(
           ConnectionType = ConnectionTypeName,
           LocalizationType = typeof(KafkaConnectionManager),
           ConnectionContact = "WELRERIO LLC",
           IconResource = "Connections.Kafka.ico",
           UITypeName = "WelreRio.SqlServer.SSIS.KafkaConnectionManagerUI, WelreRio.SSISPlus.UI.2016, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class KafkaConnectionManager : ConnectionManagerBase, IDTSComponentPersist
    {
        /// <summary>
        /// Security protocol choices; each Description attribute supplies the text shown for a
        /// member in place of its identifier.
        /// </summary>
        public enum SecurityProtocolType 
        {
            [Description("Plaintext")]
            PlainText,
            [Description("SSL")]
            SSL,
            [Description("SASL Plaintext")]
            SaslPlainText,
            [Description("SASL SSL")]
            SaslSsl
        }

        /// <summary>
        /// SASL mechanism choices, with display text taken from the Description attributes in the
        /// same way as the protocol list.
        /// </summary>
        public enum SaslMechanismType 
        {
            [Description("GSSAPI")]
            Gssapi,
            [Description("Plain")]
            Plain,
            [Description("SCRAM-SHA-256")]
            ScramSha256,
            [Description("SCRAM-SHA-512")]
            ScramSha512,
            [Description("OAuth Bearer")]
            OAuthBearer,
        }

        /// <summary>
        /// Serves both as the connection type key in the attribute above and as a public constant,
        /// so the two always match.
        /// </summary>
        public const string ConnectionTypeName = "KAFKA";
        /// <summary>
        /// Single holder of all settings; every property and both persistence methods go through
        /// this instance.
        /// </summary>
        private WelreRio.Kafka.Connection connection = new WelreRio.Kafka.Connection();

        /// <summary>
        /// Runs once, before the first instance is created or a static member is used, so the
        /// resolver setup happens before any instance code runs.
        /// </summary>
        static KafkaConnectionManager()
        {
            AssemblyResolver.InitLoadingFromInstallFolder();
        }

        public KafkaConnectionManager()
        {

        }

        public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
        {
            // Rejects any element whose name differs from the node SaveToXML writes, so both
            // methods must use the same constant.
            if (rootElement.Name != ConstantsExt.KafkaConnectionNode)
                throw new Exception(Res.Connections.KafkaMQInvalidDataNode);
            // Passwords are not taken from the connection string attribute; they are restored
            // separately after it.
            ConnectionString = rootElement.GetAttribute(ConstantsExt.KafkaConnectionCS, string.Empty);
            connection.Password = Utils.LoadPassword(rootElement, ConstantsExt.KafkaConnectionPassword);
            connection.SslKeyPassword = Utils.LoadPassword(rootElement, ConstantsExt.KafkaConnectionSslKeyPassword);
            connection.SslKeyStorePassword = Utils.LoadPassword(rootElement, ConstantsExt.KafkaConnectionSslKeyStorePassword);
        }

        public void SaveToXML(XmlDocument doc, IDTSInfoEvents infoEvents)
        {
            // The element is appended directly to the document as its root node.
            XmlElement rootElement = doc.CreateElement(string.Empty, ConstantsExt.KafkaConnectionNode, string.Empty);
            doc.AppendChild(rootElement);
            XmlAttribute dataAttrib = doc.CreateAttribute(ConstantsExt.KafkaConnectionCS);
            dataAttrib.Value = ConnectionString;
            rootElement.Attributes.Append(dataAttrib);
            Utils.SavePassword(rootElement, ConstantsExt.KafkaConnectionPassword, connection.Password);
            Utils.SavePassword(rootElement, ConstantsExt.KafkaConnectionSslKeyPassword, connection.SslKeyPassword);
            Utils.SavePassword(rootElement, ConstantsExt.KafkaConnectionSslKeyStorePassword, connection.SslKeyStorePassword);
        }

        public override object AcquireConnection(object txn)
        {
            // The license check comes before every acquisition, so no connection is returned if it
            // throws.
            License.Check(Res.Connections.KafkaMQDisplayName);
			// Callers receive the result of PartialClone, not the inner connection field.
			return connection.PartialClone();
        }

		[Browsable(false)]
		public static string ConnectionDescription
		{
			get
			{
				return Res.Connections.KafkaMQConnectionDescription;
			}
		}

		[Browsable(false)]
		public static string ConnectionDisplayName
		{
			get
			{
				return Res.Connections.KafkaMQDisplayName;
			}
		}

		/// <summary>
		/// Category attributes group these properties under General, SSL and Advanced in a property
		/// grid; each one only forwards to the inner connection.
		/// </summary>
		[Category("General")]
		public string Broker
		{
			get { return connection.Broker; }
			set { connection.Broker = value; }
		}
		[Category("General")]
		public string Username
		{
			get { return connection.Username; }
			set { connection.Username = value; }
		}
		/// <summary>
		/// Setter only, so the value cannot be read back through this property; SaveToXML reads it
		/// from the inner connection directly.
		/// </summary>
		[Category("General")]
		[PasswordPropertyText(true)]
		public string Password
		{
			set { connection.Password = value; }
		}
		[Category("General")]
		public int ServerTimeoutInSeconds
		{
			get { return connection.ServerTimeoutInSeconds; }
			set { connection.ServerTimeoutInSeconds = value; }
		}

		[Category("SSL")]
		public string SslKeyLocation
		{
			get { return connection.SslKeyLocation; }
			set { connection.SslKeyLocation = value; }
		}
		[Category("SSL")]
		[PasswordPropertyText(true)]
		public string SslKeyPassword
		{
			set { connection.SslKeyPassword = value; }
		}
		[Category("SSL")]
		public string SslCertificateLocation
		{
			get { return connection.SslCertificateLocation; }
			set { connection.SslCertificateLocation = value; }
		}
		[Category("SSL")]
		public string SslCaLocation
		{
			get { return connection.SslCaLocation; }
			set { connection.SslCaLocation = value; }
		}
		[Category("SSL")]
		public string SslKeyStoreLocation
		{
			get { return connection.SslKeyStoreLocation; }
			set { connection.SslKeyStoreLocation = value; }
		}
		[Category("SSL")]
		[PasswordPropertyText(true)]
		public string SslKeyStorePassword
		{
			set { connection.SslKeyStorePassword = value; }
		}
		[Category("SSL")]
		public string SslCrlLocation
		{
			get { return connection.SslCrlLocation; }
			set { connection.SslCrlLocation = value; }
		}
		[Category("SSL")]
		public bool CheckClientCertificateRevocation
		{
			get { return connection.CheckClientCertificateRevocation; }
			set { connection.CheckClientCertificateRevocation = value; }
		}

		[Category("Advanced")]
		public string Options
		{
			get { return connection.AdditionalOptions; }
			set { connection.AdditionalOptions = value; }
		}
		/// <summary>
		/// Unlike its neighbours, this property has no Category attribute.
		/// </summary>
		public bool RetainSameConnection
		{
			get { return connection.RetainSameConnection; }
			set { connection.RetainSameConnection = value; }
		}
		[Category("Advanced")]
		public string LogFile
		{
			get { return connection.LogFile; }
			set { connection.LogFile = value; }
		}
		[Category("Advanced")]
		public string LoggingScope
		{
			get { return connection.LoggingScope; }
			set { connection.LoggingScope = value; }
		}

		/// <summary>
		/// Delegates wholly to the inner connection, so assigning it in LoadFromXML updates the
		/// same object that the individual properties expose.
		/// </summary>
		public override string ConnectionString
		{
			get
			{
				return connection.ConnectionString;
			}
			set
			{
				connection.ConnectionString = value;
			}
		}
	}
}
