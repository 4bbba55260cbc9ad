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
    public class ReceivablesTerms : Terms {
        
        private MoneyAmount discountTakenAmountField;
        
        private MoneyAmount discountAvailableTakenAmountField;
        
        public MoneyAmount DiscountTakenAmount {
            get {
                return this.discountTakenAmountField;
            }
            set {
                this.discountTakenAmountField = value;
            }
        }
        
        public MoneyAmount DiscountAvailableTakenAmount {
            get {
                return this.discountAvailableTakenAmountField;
            }
            set {
                this.discountAvailableTakenAmountField = value;
            }
        }
    }
}
