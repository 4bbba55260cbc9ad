using System.Xml;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class DataFlowScriptDocument : XmlDocument
    {
        /// <summary>
        /// Override method to append child.
        /// </summary>
        /// <param name="newChild">Xml node.</param>
        /// <returns>Return xml node.</returns>
        public override XmlNode AppendChild(XmlNode newChild)
        {
            // Nodes appended to the document go under the first child, so the document must
            // already have a root element before anything is appended.
            return FirstChild.AppendChild(newChild);
        }
    }
}
