/*
 * Reads XML text like XmlTextReader but reports one namespace URI as another: any non-attribute
 * node whose namespace equals sourceNamespace appears in destinationNamespace, while attribute
 * namespaces and all other URIs pass through unchanged.
 */
namespace WelreRio.SqlServer.SSIS
{
    using global::System;
    using global::System.IO;
    using global::System.Xml;

    internal sealed class XmlNamespaceUpgradeReader : XmlTextReader
    {
        private readonly string sourceNamespace;

        private readonly string destinationNamespace;

        public XmlNamespaceUpgradeReader(TextReader input, string sourceNamespace, string destinationNamespace) : base(input)
        {
            this.sourceNamespace = sourceNamespace;
            this.destinationNamespace = destinationNamespace;
        }

        public override string NamespaceURI => this.NodeType != XmlNodeType.Attribute && base.NamespaceURI == this.sourceNamespace ? this.destinationNamespace : base.NamespaceURI;
    }
}
