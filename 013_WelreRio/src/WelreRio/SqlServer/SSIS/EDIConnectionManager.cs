using System.ComponentModel;
using System.IO;
using System.Xml;

using Microsoft.SqlServer.Dts.Runtime;

using WelreRio.EDI;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Registered as the "EDI" connection type; the UI type is loaded by its assembly-qualified
    /// name.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DtsConnection(
        ConnectionType = ConnectionTypeName,
        LocalizationType = typeof(EDIConnectionManager),
        ConnectionContact = "WELRERIO LLC",
        IconResource = "Connections." + ConnectionTypeName + ".ico",
        UITypeName = "WelreRio.SqlServer.SSIS.EDIConnectionManagerUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea"
        )]
    public class EDIConnectionManager : ConnectionManagerBase, IDTSComponentPersist
    {
        #region Constants

        public const string ConnectionTypeName = "EDI";
        public const string ConfigurationPropertyName = "Configuration";
        public const string ColumnLengthPropertyName = "ColumnLength";
        public const string HashPropertyName = "Hash";
        public const string CodePagePropertyName = "CodePage";

        #endregion

        /// <summary>
        /// Created once and never replaced, so the null-conditional accesses below always reach it.
        /// </summary>
        private readonly WelreRio.EDI.Connection connection = new WelreRio.EDI.Connection();

        public EDIConnectionManager() : base() {}

        #region Serialization
        /// <summary>
        /// Defines the name of the element and the names of the custom properties.
        /// </summary>
        private static class XmlAttributeName
        {
            internal const string FilePath = "FilePath";
            internal const string ColumnLength = "ColumnLength";
            internal const string Hash = "Hash";
            internal const string Configuration = "Configuration";
            internal const string CodePage = "CodePage";
        }

        /// <summary>
        /// Saves the state of the connection manager as an XML fragment.
        /// </summary>
        /// <param name="doc">The XML document that contains information about the connection manager.</param>
        /// <param name="infoEvents">The events that the connection manager uses to return errors, 
        /// warnings, and informational messages during the save operation.</param>
        public void SaveToXML(XmlDocument doc, IDTSInfoEvents infoEvents)
        {
            // Root element name comes from EDIConsts; LoadFromXML rejects any other node name.
            var rootElement = doc.CreateElement(string.Empty, EDIConsts.EDIConnection, string.Empty);
            // Appends to the document itself, so the passed document must not already have a root
            // element.
            doc.AppendChild(rootElement);

            var filePath = doc.CreateAttribute(XmlAttributeName.FilePath);
            filePath.Value = connection?.FilePath;
            rootElement.Attributes.Append(filePath);

            var config = doc.CreateAttribute(XmlAttributeName.Configuration);
            // The mapping configuration is stored as a string attribute and read back through
            // ParseConfiguration.
            config.Value = connection?.ConfigurationAsString();
            rootElement.Attributes.Append(config);

            var colLen = doc.CreateAttribute(XmlAttributeName.ColumnLength);
            colLen.Value = connection?.ColumnLength.ToString();
            rootElement.Attributes.Append(colLen);

            var hash = doc.CreateAttribute(XmlAttributeName.Hash);
            hash.Value = connection?.EDIMapConfigurationHash;
            rootElement.Attributes.Append(hash);

            var codePage = doc.CreateAttribute(XmlAttributeName.CodePage);
            codePage.Value = connection?.CodePage.ToString();
            rootElement.Attributes.Append(codePage);
        }

        /// <summary>
        /// Loads the state of the connection manager from an XML fragment.
        /// </summary>
        /// <param name="node">The XmlNode that contains information about the connection manager.</param>
        /// <param name="infoEvents">The events that the connection manager uses to return errors, warnings, and informational messages during the load operation.</param>
        public void LoadFromXML(XmlElement node, IDTSInfoEvents infoEvents)
        {
            // A missing node leaves every setting at its current value.
            if (null == node) return;
            if (node.Name != EDIConsts.EDIConnection)
                throw new System.Exception(Res.Connections.EDIInvalidDataNode);

            // Absent attributes read as empty strings, so the hash and file path become empty
            // rather than null.
            connection.EDIMapConfigurationHash = node.GetAttribute(XmlAttributeName.Hash, string.Empty);
            connection.FilePath = node.GetAttribute(XmlAttributeName.FilePath, string.Empty);
            // A missing or non-numeric width falls back to 250, the same default the ColumnLength
            // getter uses.
            connection.ColumnLength = node.GetAttribute(XmlAttributeName.ColumnLength, string.Empty).Let(a => int.TryParse(a, out var v) ? v : 250);
            // An empty configuration is skipped, leaving any existing configuration in place.
            node.GetAttribute(XmlAttributeName.Configuration, string.Empty)
                ?.ValueIf(a => !string.IsNullOrEmpty(a))
                ?.Apply(a => connection?.ParseConfiguration(new StringReader(a)));
            // A missing or invalid code page falls back to 28591, matching the CodePage getter
            // default.
            connection.CodePage = node.GetAttribute(XmlAttributeName.CodePage, string.Empty).Let(a => int.TryParse(a, out var v) ? v : 28591);
        }

        #endregion

        #region IDTSConnectionManager100 Members

        /// <param name="txn">The Transact-SQL transaction being used when creating the Connection object that runs as a Transact-SQL task.</param>
        /// <returns>A connection object, depending on the connection type.</returns>
        public override object AcquireConnection(object txn)
        {
            // The license check runs on every acquire and happens before any connection object is
            // handed out.
            License.Check(Res.Connections.EDIDisplayName);
            // Each caller gets a clone, so changes made by a task do not reach the manager's saved
            // state.
            return connection?.Clone();
        }

        /// <summary>
        /// The connection string of the connection manager.
        /// </summary>
        /// <value>A string containing the connection string.</value>
        public override string ConnectionString
        {
            get => connection?.ConnectionString;
            set => connection?.Apply(a => a.ConnectionString = value);
        }
        #endregion



        [Browsable(false)]
        public static string ConnectionDescription => Res.Connections.EDIConnectionManagerDescription;

        [Browsable(false)]
        public static string ConnectionDisplayName => Res.Connections.EDIDisplayName;

        #region Properties

        [Browsable(false)]
        public edimap Configuration
        {
            get => connection?.Configuration;
            set => connection?.Apply(a => a.Configuration = value);
        }

        public int ColumnLength
        {
            get => connection?.ColumnLength ?? 250;
            set => connection?.Apply(a => a.ColumnLength = value);
        }

        [Browsable(false)]
        public string Hash
        {
            get => connection?.EDIMapConfigurationHash;
            set => connection?.Apply(a => a.EDIMapConfigurationHash = value);
        }

        public int CodePage
        {
            get => connection?.CodePage ?? 28591;
            set => connection?.Apply(a => a.CodePage = value);
        }

        #endregion
    }

    internal sealed class EDIConsts
    {
        public const string Configuration = "Configuration";
        public const string ColumnLength = "ColumnLength";
        public const string EDIConnection = "EDIConnection";
        public const string ConfigurationHash = "ConfigurationHash";
    }
}
