namespace WelreRio.Intuit.QuickBooks {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.Xml.Schema;
    using System.ComponentModel;
    using System.CodeDom.Compiler;
    using System;

    [Serializable]
    [DesignerCategory("code")]
    [DebuggerStepThrough]
    [GeneratedCode("xsd", "2.0.50727.42")]
    public class CheckAddRqType
    {
        private CheckAdd checkAddField;

        private string[] includeRetElementField;

        private string requestIDField;

        public CheckAdd CheckAdd
        {
            get { return checkAddField; }
            set { checkAddField = value; }
        }

        [XmlElement("IncludeRetElement")]
        public string[] IncludeRetElement
        {
            get { return includeRetElementField; }
            set { includeRetElementField = value; }
        }

        [XmlAttribute]
        public string requestID
        {
            get { return requestIDField; }
            set { requestIDField = value; }
        }
    }
}
