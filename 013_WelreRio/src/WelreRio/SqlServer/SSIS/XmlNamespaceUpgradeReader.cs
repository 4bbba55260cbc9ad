/*
 * XmlTextReader that reports one namespace URI as another, so a document using the older namespace
 * reads as if it used the newer one.
 */
using System.IO;
using System.Xml;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class XmlNamespaceUpgradeReader : XmlTextReader
    {
        private readonly string originalNamespace;
        private readonly string upgradedNamespace;

        public XmlNamespaceUpgradeReader(TextReader reader, string originalNamespace, string upgradedNamespace)
            : base(reader)
        {
            this.originalNamespace = originalNamespace;
            this.upgradedNamespace = upgradedNamespace;
        }

        /// <summary>
        /// Only non-attribute nodes are remapped, and only on an exact string match; attributes
        /// always report their real namespace.
        /// </summary>
        public override string NamespaceURI
        {
            get
            {
                if (this.NodeType != XmlNodeType.Attribute && base.NamespaceURI == originalNamespace)
                    return upgradedNamespace;
                else
                    return base.NamespaceURI;
            }
        }
    }
}
