using System.Xml.Serialization;

namespace WelreRio.Intuit.QuickBooks.qbXML
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class LocationsRet
    {
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string LocationID
        {
            get;
            set;
        }

        public string MainAddress
        {
            get;
            set;
        }

        public string Location
        {
            get;
            set;
        }

        public LeadAddress LeadAddress
        {
            get;
            set;
        }
    }
}
