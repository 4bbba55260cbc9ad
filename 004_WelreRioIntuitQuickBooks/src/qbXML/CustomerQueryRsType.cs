using System.Xml.Serialization;

namespace WelreRio.Intuit.QuickBooks.qbXML
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class CustomerQueryRsType
    {
        [System.Xml.Serialization.XmlElementAttribute("CustomerRet")]
        public CustomerRet[] CustomerRet
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string requestID
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlAttributeAttribute(DataType="integer")]
        public string statusCode
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string statusSeverity
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string statusMessage
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlAttributeAttribute(DataType="integer")]
        public string retCount
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlAttributeAttribute(DataType="integer")]
        public string iteratorRemainingCount
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string iteratorID
        {
            get;
            set;
        }
    }
}
