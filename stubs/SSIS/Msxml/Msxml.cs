// Stand-in for SSIS: the few MSXML document calls the code makes on a task's persisted XML, over System.Xml.
using System;
using System.Xml;

namespace Microsoft.SqlServer.MSXML6
{
    public interface IXMLDOMNode
    {
        string xml { get; }
        IXMLDOMNode selectSingleNode(string queryString);
    }

    public interface IXMLDOMElement : IXMLDOMNode
    {
        object getAttribute(string name);
        void setAttribute(string name, object value);
    }

    public interface IXMLDOMDocument : IXMLDOMNode
    {
        IXMLDOMElement documentElement { get; }
        bool loadXML(string bstrXML);
    }

    public interface DOMDocument : IXMLDOMDocument { }

    public class DomNode : IXMLDOMElement
    {
        internal readonly XmlNode Node;
        internal DomNode(XmlNode node) { Node = node; }

        public string xml { get { return Node.OuterXml; } }

        public IXMLDOMNode selectSingleNode(string queryString)
        {
            var n = Node.SelectSingleNode(queryString);
            return n == null ? null : new DomNode(n);
        }

        /// <summary>An absent attribute gives DBNull, as the COM call does.</summary>
        public object getAttribute(string name)
        {
            var a = (Node as XmlElement)?.GetAttributeNode(name);
            return a == null ? (object)DBNull.Value : a.Value;
        }

        public void setAttribute(string name, object value) { ((XmlElement)Node).SetAttribute(name, Convert.ToString(value)); }
    }

    public class DOMDocumentClass : DomNode, DOMDocument
    {
        public DOMDocumentClass() : base(new XmlDocument()) { }

        XmlDocument Doc { get { return (XmlDocument)Node; } }

        public IXMLDOMElement documentElement { get { return Doc.DocumentElement == null ? null : new DomNode(Doc.DocumentElement); } }

        public bool loadXML(string bstrXML)
        {
            Doc.LoadXml(bstrXML);
            return true;
        }
    }
}
