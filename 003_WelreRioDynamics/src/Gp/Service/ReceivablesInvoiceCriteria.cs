namespace WelreRio.Dynamics.Gp.Service {
    using System.Xml.Serialization;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class ReceivablesInvoiceCriteria : ReceivablesDocumentCriteriaBase {
    }
}
