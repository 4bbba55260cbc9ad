namespace WelreRio.Dynamics.Gp.Service {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.ComponentModel;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VendorCreditLimit))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CustomerCreditLimit))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public abstract class CreditLimit {
        
        private object itemField;
        
        [System.Xml.Serialization.XmlElementAttribute("Amount", typeof(MoneyAmount))]
        [System.Xml.Serialization.XmlElementAttribute("SpecialAmount", typeof(CreditLimitSpecialAmount))]
        public object Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
    }
}
