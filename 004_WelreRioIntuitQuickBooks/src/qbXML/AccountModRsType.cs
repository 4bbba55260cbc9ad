using System.Xml.Serialization;

namespace WelreRio.Intuit.QuickBooks.qbXML
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class AccountModRsType
    {
        public AccountRet AccountRet
        {
            get;
            set;
        }

        public ErrorRecovery ErrorRecovery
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
    }
}
