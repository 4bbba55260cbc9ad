namespace WelreRio.Dynamics.Gp.Service {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.ComponentModel;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class CustomerCreditLimit : CreditLimit {
        
        private System.Nullable<int> periodField;
        
        private MoneyAmount periodAmountField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> Period {
            get {
                return this.periodField;
            }
            set {
                this.periodField = value;
            }
        }
        
        public MoneyAmount PeriodAmount {
            get {
                return this.periodAmountField;
            }
            set {
                this.periodAmountField = value;
            }
        }
    }
}
