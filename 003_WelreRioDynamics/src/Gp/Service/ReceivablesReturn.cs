namespace WelreRio.Dynamics.Gp.Service {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class ReceivablesReturn : ReceivablesCreditDocument {
        
        private ReceivablesPayment paymentField;
        
        private System.Nullable<CommissionBasedOn> commissionBasedOnField;
        
        private MoneyAmount commissionAmountField;
        
        private ReceivablesCommission[] commissionsField;
        
        public ReceivablesPayment Payment {
            get {
                return this.paymentField;
            }
            set {
                this.paymentField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<CommissionBasedOn> CommissionBasedOn {
            get {
                return this.commissionBasedOnField;
            }
            set {
                this.commissionBasedOnField = value;
            }
        }
        
        public MoneyAmount CommissionAmount {
            get {
                return this.commissionAmountField;
            }
            set {
                this.commissionAmountField = value;
            }
        }
        
        public ReceivablesCommission[] Commissions {
            get {
                return this.commissionsField;
            }
            set {
                this.commissionsField = value;
            }
        }
    }
}
