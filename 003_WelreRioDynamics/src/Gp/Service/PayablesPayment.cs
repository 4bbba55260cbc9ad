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
    public class PayablesPayment {
        
        private PayablesCashDetail cashField;
        
        private CheckDetail checkField;
        
        private PaymentCardDetail paymentCardField;
        
        public PayablesCashDetail Cash {
            get {
                return this.cashField;
            }
            set {
                this.cashField = value;
            }
        }
        
        public CheckDetail Check {
            get {
                return this.checkField;
            }
            set {
                this.checkField = value;
            }
        }
        
        public PaymentCardDetail PaymentCard {
            get {
                return this.paymentCardField;
            }
            set {
                this.paymentCardField = value;
            }
        }
    }
}
