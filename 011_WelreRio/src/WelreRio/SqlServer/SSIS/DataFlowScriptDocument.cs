/*
 * An XmlDocument whose AppendChild puts each new node under the document's existing first child
 * rather than at document level.
 */
using System.Xml;

namespace WelreRio.SqlServer.SSIS
{
    class DataFlowScriptDocument : XmlDocument
    {
        public DataFlowScriptDocument()
            : base()
        {
        }

        public override XmlNode AppendChild(XmlNode newChild)
        {
            return FirstChild.AppendChild(newChild);
        }
    }
}
