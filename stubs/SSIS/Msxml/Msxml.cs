// Stand-in for SSIS: the few MSXML document calls the code makes on a task's persisted XML, over System.Xml.
using System;
using System.Xml;

namespace Microsoft.SqlServer.MSXML6
{
    public interface IXMLDOMNode
    {
        string xml { get; }
        IXMLDOMNode selectSingleNode(string queryString);
        IXMLDOMNodeList selectNodes(string queryString);
        IXMLDOMNode firstChild { get; }
        IXMLDOMNode removeChild(IXMLDOMNode childNode);
        IXMLDOMNode appendChild(IXMLDOMNode newChild);
    }

    public interface IXMLDOMNodeList : System.Collections.IEnumerable
    {
        int length { get; }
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
        bool load(object xmlSource);
        IXMLDOMElement createElement(string tagName);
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

        public IXMLDOMNodeList selectNodes(string queryString) { return new DomNodeList(Node.SelectNodes(queryString)); }

        public IXMLDOMNode firstChild { get { return Node.FirstChild == null ? null : new DomNode(Node.FirstChild); } }

        public IXMLDOMNode removeChild(IXMLDOMNode childNode)
        {
            Node.RemoveChild(((DomNode)childNode).Node);
            return childNode;
        }

        public IXMLDOMNode appendChild(IXMLDOMNode newChild)
        {
            Node.AppendChild(((DomNode)newChild).Node);
            return newChild;
        }
    }

    /// <summary>The nodes a query selected; each is handed out as an element node.</summary>
    public class DomNodeList : IXMLDOMNodeList
    {
        readonly XmlNodeList nodes;
        internal DomNodeList(XmlNodeList nodes) { this.nodes = nodes; }

        public int length { get { return nodes.Count; } }

        public System.Collections.IEnumerator GetEnumerator()
        {
            foreach (XmlNode n in nodes)
                yield return new DomNode(n);
        }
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

        /// <summary>Loads the document from a file path or URL.</summary>
        public bool load(object xmlSource)
        {
            Doc.Load(Convert.ToString(xmlSource));
            return true;
        }

        public IXMLDOMElement createElement(string tagName) { return new DomNode(Doc.CreateElement(tagName)); }
    }
}
