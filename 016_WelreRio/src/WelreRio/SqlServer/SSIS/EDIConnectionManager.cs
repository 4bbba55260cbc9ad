/*
 * Implements an SSIS connection manager for EDI data that keeps all its settings in one Connection
 * object. The public properties and ConnectionString read and write that object. SaveToXML writes
 * its file path, configuration, column length, configuration hash and code page as attributes of a
 * single EDI element. LoadFromXML reads them back, using defaults for missing or bad numbers.
 * AcquireConnection is the runtime entry point: it checks the license and then returns a clone of
 * the connection.
 */
using System.ComponentModel;
using System.IO;
using System.Xml;
using Microsoft.SqlServer.Dts.Runtime;
using WelreRio.EDI;
using static WelreRio.SqlServer.SSIS.EDIConsts;
using static WelreRio.SqlServer.SSIS.GenericExtensions;
using DTS = Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// EDI connection manager.
    /// </summary>
    [DtsConnection(
        ConnectionType = ConnectionTypeName,
        LocalizationType = typeof(EDIConnectionManager),
        ConnectionContact = "WELRERIO LLC",
        IconResource = "Connections.EDI.ico",
        UITypeName = "WelreRio.SqlServer.SSIS.EDIConnectionManagerUI, WelreRio.SSISPlus.UI.2016, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class EDIConnectionManager : ConnectionManagerBase, DTS.IDTSComponentPersist
    {
        #region Constants

        /// <summary>
        /// This is also the name of the XML root element that SaveToXML writes and LoadFromXML
        /// requires.
        /// </summary>
        public const string ConnectionTypeName = "EDI";

        /// <summary>
        /// Built with nameof so each string stays equal to its property name if a property is
        /// renamed.
        /// </summary>
        public const string ConfigurationPropertyName = nameof(Configuration);
        public const string ColumnLengthPropertyName = nameof(ColumnLength);
        public const string HashPropertyName = nameof(Hash);
        public const string CodePagePropertyName = nameof(CodePage);

        /// <summary>
        /// XML attribute definitions
        /// </summary>
        private static class XmlAttributeName
        {
            internal const string FilePath = nameof(FilePath);
            internal const string ColumnLength = nameof(ColumnLength);
            internal const string Hash = nameof(Hash);
            internal const string Configuration = nameof(Configuration);
            internal const string CodePage = nameof(CodePage);
        }

        #endregion

        #region Data members

        /// <summary>
        /// This field is readonly and assigned here, so every property and both XML methods work on
        /// the same instance for the manager's lifetime.
        /// </summary>
        private readonly Connection connection = new Connection();

        #endregion

        #region Public methods implementation

        /// <summary>
        /// Saves connection manager info as DTSConfiguration xml format.
        /// </summary>
        public void SaveToXML(XmlDocument doc, IDTSInfoEvents infoEvents)
        {
            // The element is appended straight to the document, so doc must not have a root
            // element yet, or AppendChild throws.
            var root = doc.CreateElement(string.Empty, ConnectionTypeName, string.Empty);
            doc.AppendChild(root);

            var filePathAttribute = doc.CreateAttribute(XmlAttributeName.FilePath);
            filePathAttribute.Value = connection?.FilePath;
            root.Attributes.Append(filePathAttribute);

            // These attribute names come from EDIConsts and spell the same strings that
            // LoadFromXML reads, so a saved element loads back.
            var map = doc.CreateAttribute(EDIConsts.Configuration);
            map.Value = connection?.ConfigurationAsString();
            root.Attributes.Append(map);

            var columnLength = doc.CreateAttribute(EDIConsts.ColumnLength);
            columnLength.Value = connection?.ColumnLength.ToString();
            root.Attributes.Append(columnLength);

            var mapHash = doc.CreateAttribute(EDIConsts.ConfigurationHash);
            mapHash.Value = connection?.EDIMapConfigurationHash;
            root.Attributes.Append(mapHash);

            var codePageHash = doc.CreateAttribute(XmlAttributeName.CodePage);
            codePageHash.Value = connection?.CodePage.ToString();
            root.Attributes.Append(codePageHash);
        }

        /// <summary>
        /// Loads connection manager info from DTSConfiguration xml format.
        /// </summary>
        public void LoadFromXML(XmlElement node, IDTSInfoEvents infoEvents)
        {
            // A null node leaves the current settings untouched.
            if (node == null) return;
            // Any element not named EDI is rejected with an exception before any setting changes.
            if (node.Name != ConnectionTypeName)
                throw new System.Exception(Res.Connections.EDIInvalidDataNode);

            connection.EDIMapConfigurationHash = node.GetAttribute(EDIConsts.ConfigurationHash, string.Empty);
            connection.FilePath = node.GetAttribute(XmlAttributeName.FilePath, string.Empty);
            // GetAttribute returns an empty string for a missing attribute, so absent or
            // non-numeric text falls back to 250, while 80 gives 80.
            connection.ColumnLength = node.GetAttribute(XmlAttributeName.ColumnLength, string.Empty)
                .Let(a => int.TryParse(a, out var value) ? value : 250);

            // The configuration is parsed only when the attribute has text; when it is empty,
            // parsing is skipped.
            node.GetAttribute(EDIConsts.Configuration, string.Empty)
                .ValueIf(a => !string.IsNullOrEmpty(a))
                ?.Apply(a => connection?.ParseConfiguration(new StringReader(a)));
            // Uses the same fallback rule as column length, with 28591 as the default code page.
            connection.CodePage= node.GetAttribute(XmlAttributeName.CodePage, string.Empty)
                .Let(a => int.TryParse(a, out var value) ? value : 28591);
        }

        #endregion

        #region ConnectionManagerBase overrides

        /// <summary>
        /// Acquire the actual connection object for the caller.
        /// </summary>
        public override object AcquireConnection(object txn)
        {
            // The license check runs on every acquisition, before the connection is cloned.
            License.Check(Res.Connections.EDIDisplayName, null);

            return connection?.Clone();
        }

        /// <summary>
        /// Gets or sets actual connection string.
        /// </summary>
        public override string ConnectionString
        {
            get => connection?.ConnectionString;
            set => connection?.Apply(a => a.ConnectionString = value);
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Connection description
        /// </summary>
        [Browsable(false)]
        public static string ConnectionDescription => Res.Connections.EDIConnectionManagerDescription;

        /// <summary>
        /// Connection displayable name
        /// </summary>
        [Browsable(false)]
        public static string ConnectionDisplayName => Res.Connections.EDIDisplayName;

        /// <summary>
        /// Gets or sets the EDI configuration.
        /// </summary>
        [Browsable(false)]
        public edimap Configuration
        {
            // Hidden from the property grid by Browsable(false), as Hash is.
            get => connection?.Configuration;
            set => connection?.Apply(a => a.Configuration = value);
        }

        /// <summary>
        /// Gets or sets the column length.
        /// </summary>
        public int ColumnLength
        {
            // The 250 fallback matches the LoadFromXML default and applies only when connection is
            // null.
            get => connection?.ColumnLength ?? 250;
            set => connection?.Apply(a => a.ColumnLength = value);
        }

        /// <summary>
        /// Gets or sets the hash key.
        /// </summary>
        [Browsable(false)]
        public string Hash
        {
            get => connection?.EDIMapConfigurationHash;
            set => connection?.Apply(a => a.EDIMapConfigurationHash = value);
        }

        /// <summary>
        /// Gets or sets the code page.
        /// </summary>
        public int CodePage
        {
            // Falls back to 28591 on the same terms as ColumnLength.
            get => connection?.CodePage ?? 28591;
            set => connection?.Apply(a => a.CodePage = value);
        }
        #endregion
    }
}
