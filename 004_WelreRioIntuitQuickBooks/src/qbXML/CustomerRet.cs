using System.Xml.Serialization;

namespace WelreRio.Intuit.QuickBooks.qbXML
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class CustomerRet
    {
        public string ListID
        {
            get;
            set;
        }

        public string EditSequence
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }

        public string FullName
        {
            get;
            set;
        }

        public string IsActive
        {
            get;
            set;
        }

        public string Balance
        {
            get;
            set;
        }
    }
}
