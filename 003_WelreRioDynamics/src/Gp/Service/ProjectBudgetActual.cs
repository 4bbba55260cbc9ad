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
    public class ProjectBudgetActual {
        
        private System.Nullable<System.DateTime> beginDateField;
        
        private System.Nullable<System.DateTime> endDateField;
        
        private MoneyAmount costOfEarningsAmountField;
        
        private MoneyAmount lossAmountField;
        
        private MoneyAmount writeoffAmountField;
        
        private MoneyAmount receiptsAmountField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> BeginDate {
            get {
                return this.beginDateField;
            }
            set {
                this.beginDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> EndDate {
            get {
                return this.endDateField;
            }
            set {
                this.endDateField = value;
            }
        }
        
        public MoneyAmount CostOfEarningsAmount {
            get {
                return this.costOfEarningsAmountField;
            }
            set {
                this.costOfEarningsAmountField = value;
            }
        }
        
        public MoneyAmount LossAmount {
            get {
                return this.lossAmountField;
            }
            set {
                this.lossAmountField = value;
            }
        }
        
        public MoneyAmount WriteoffAmount {
            get {
                return this.writeoffAmountField;
            }
            set {
                this.writeoffAmountField = value;
            }
        }
        
        public MoneyAmount ReceiptsAmount {
            get {
                return this.receiptsAmountField;
            }
            set {
                this.receiptsAmountField = value;
            }
        }
    }
}
