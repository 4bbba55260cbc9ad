using System.Xml.Serialization;

namespace WelreRio.Intuit.QuickBooks.qbXML
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class LeadRet
    {
        public string ListID
        {
            get;
            set;
        }

        public string TimeCreated
        {
            get;
            set;
        }

        public string TimeModified
        {
            get;
            set;
        }

        public string EditSequence
        {
            get;
            set;
        }

        public string FullName
        {
            get;
            set;
        }

        public Status Status
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool StatusSpecified
        {
            get;
            set;
        }

        public string CompanyName
        {
            get;
            set;
        }

        public string MainPhone
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElementAttribute("AdditionalContactRef")]
        public AdditionalContactRef[] AdditionalContactRef
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElementAttribute("LocationsRet")]
        public LocationsRet[] LocationsRet
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElementAttribute("LeadContactsRet")]
        public LeadContactsRet[] LeadContactsRet
        {
            get;
            set;
        }
    }
}
